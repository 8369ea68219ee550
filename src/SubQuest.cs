/*
 * Tracks progress towards one goal and tells QuestManager the moment the goal is reached.
 * ModifyValue changes the value only for its own property and only until the goal is complete;
 * GetData, SaveData and ClearData load, store and reset the value under a key made from the quest
 * name and index.
 */
using System;
using UnityEngine;

public enum QuestName {
	Quest1,
	Quest2,
}

// one goal of a quest: a tracked value to reach, its progress kept in PlayerPrefs
[Serializable]
public class SubQuest {
	public TrackingPropertyName propertyName;
	public int targetValue;

	public int currentValue { get; private set; }
	public bool isComplete { get; private set; }

	public void ModifyValue(TrackingPropertyName p, ModifyType t, int v) {
		if(isComplete || propertyName != p) return ;

		switch(t) {
			case ModifyType.ADD:	currentValue += v; break;
			case ModifyType.SET:	currentValue = v; break;
			case ModifyType.HIGHEST:	currentValue = Math.Max(currentValue, v); break;
			case ModifyType.LOWEST:	currentValue = Math.Min(currentValue, v); break;
		}

		// Example: with target 10, three ADD 4 calls give 4, 8 and 12; at 12 the goal completes
		// and QuestManager is told once, as later calls return early.
		if(currentValue >= targetValue) {
			isComplete = true;
			QuestManager.OnSubQuestComplete(this);
		}
	}

	public bool IsComplete() {
		return isComplete;
	}

	public void GetData(QuestName q, int index) {
		currentValue = PlayerPrefs.GetInt(Key(q, index));
		// A goal that is already met when loaded completes without notifying QuestManager.
		isComplete = currentValue >= targetValue;
	}

	public void SaveData(QuestName q, int index, bool saveImmediately) {
		// Only the value is stored; GetData rebuilds the complete flag from it.
		PlayerPrefs.SetInt(Key(q, index), currentValue);

		if(saveImmediately) PlayerPrefs.Save();
	}

	public void ClearData(QuestName q, int index) {
		currentValue = 0;
		isComplete = false;
		PlayerPrefs.SetInt(Key(q, index), 0);
	}

	static string Key(QuestName q, int index) {
		// Quest1 with index 2, for example, gives questQuest1_2.
		return "quest" + q + "_" + index;
	}
}
