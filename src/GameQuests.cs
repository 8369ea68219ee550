/*
 * Returns new lists on each call: two quests that both count WakeUpBossSlenderCount, the first
 * complete at 1 for a bonus of 100 and the second at 3 for 300, plus one running total for that
 * same property.
 */
using System.Collections.Generic;

// the quests the game tracks, in order, and the totals it keeps
public static class GameQuests {
	public static List<Quest> CreateQuests() {
		return new List<Quest> {
			new Quest { questName = QuestName.Quest1, bonus = 100, listSubQuest = new[] { new SubQuest { propertyName = TrackingPropertyName.WakeUpBossSlenderCount, targetValue = 1 } } },
			new Quest { questName = QuestName.Quest2, bonus = 300, listSubQuest = new[] { new SubQuest { propertyName = TrackingPropertyName.WakeUpBossSlenderCount, targetValue = 3 } } },
		};
	}

	public static List<PropertyTotalValueTracking> CreateTotals() {
		return new List<PropertyTotalValueTracking> {
			new PropertyTotalValueTracking { name = TrackingPropertyName.WakeUpBossSlenderCount },
		};
	}
}
