/*
 * Acts as the hub between trackers and quests through static delegates. Awake loads every total
 * tracker and subscribes it to modifyPropertyValue, loads every quest, and chooses the quest after
 * the last completed one to track. That quest subscribes itself to property changes. Sub-quest
 * completion reaches it through the static OnSubQuestComplete. SaveData writes the totals and the
 * tracked quest. ClearData resets every quest.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void ModifyPropertyValue(TrackingPropertyName name, ModifyType type, int value);
public delegate void OnSubQuestComplete(SubQuest sq);
public delegate void OnQuestComplete(Quest q);

public enum TrackingPropertyName {
    KillEnemyScore,
    EnemyDeath,
    JumpOnHead,
    BigJumpOnHead,
    ComboOnHead,
    Flower,
    Mushroom,
    Jump,
    CaughtByEnemy,
    DistanceRunning,
    WakeUpBossSlenderCount,
}

public class QuestManager : MonoBehaviour {
	public static QuestManager instance;

    public Quest currentTrackingQuest{ get; private set; }
    private int _currentQuestIndex;

	public static ModifyPropertyValue modifyPropertyValue { get; set; }
    public static OnSubQuestComplete onSubQuestComplete { get; set; }
    public static OnQuestComplete onQuestComplete { get; set; }
	public List <PropertyTotalValueTracking> listTotalValueTracking = new List<PropertyTotalValueTracking>();

    public List <Quest> listQuest = new List<Quest>();

	void Awake () {
		instance = this;

		onQuestComplete += OnQuestCompleteListener;
		onSubQuestComplete += OnSubQuestCompleteListener;

		for(var i = 0; i < listTotalValueTracking.Count; ++ i) {
			listTotalValueTracking[i].GetData();

			// identify total value track to update value
			modifyPropertyValue += listTotalValueTracking[i].ModifyValue;
		}

        for(var i = 0; i < listQuest.Count; ++ i) {
            listQuest[i].GetData();
            // With quests 0 and 1 complete out of three, the index ends at 2. It is one past the
            // last complete quest in list order, even if an earlier one is incomplete.
            if(listQuest[i].isComplete) _currentQuestIndex = i + 1; 
        }

        // last quest is complete, restart and create data for player
		if(_currentQuestIndex >= listQuest.Count) {
            _currentQuestIndex = 0;
			ClearData();
		}


		if(listQuest.Count > 0) 
			currentTrackingQuest = listQuest[_currentQuestIndex];
		

 		// start tracking
		currentTrackingQuest.StartTracking();
	}

	void OnDestroy() {
		// The static delegates outlive this component, so clearing them here drops the handlers of
		// the trackers and quests it set up.
		modifyPropertyValue = null;
        onSubQuestComplete = null;
        onQuestComplete = null;
        instance = null;
	}

	public void SaveData() {
		for(int i = 0; i < listTotalValueTracking.Count; i ++ )
			listTotalValueTracking[i].SaveData();

		if(currentTrackingQuest != null)
            currentTrackingQuest.SaveData();

		PlayerPrefs.Save();
	}

	public void ClearData() {
		for(int i = 0; i < listQuest.Count; i ++ )
            listQuest[i].ClearData();

		PlayerPrefs.Save();
	}

    public static void OnSubQuestComplete(SubQuest sq) {
        // Awake adds a listener to onSubQuestComplete, so the delegate has a handler while this
        // manager exists.
        onSubQuestComplete(sq);
		instance.currentTrackingQuest.OnSubQuestComplete();
	}
	public static void OnQuestComplete(Quest q) {		onQuestComplete(q);	}
	private void OnSubQuestCompleteListener(SubQuest sq) {
	}

	private void OnQuestCompleteListener(Quest q) {
		// callback from quest
	}
}
