/*
 * Groups sub-quests into one quest that, after StartTracking subscribes it to QuestManager's
 * property broadcast, forwards each change to every sub-quest until it is complete. Completion is
 * counted here: QuestManager.OnSubQuestComplete calls OnSubQuestComplete on the tracked quest, and
 * when the count reaches the sub-quest total the quest marks itself complete and raises
 * QuestManager.OnQuestComplete. GetData rebuilds the count from saved sub-quest state.
 */
using UnityEngine;

[System.Serializable]
public class Quest {
    public QuestName questName;
    public bool isComplete {get; private set;}
	
    public int bonus;

    public SubQuest[] listSubQuest;
	private int _subQuestCompletedCount;


    public void StartTracking() {
		// start tracking
		QuestManager.modifyPropertyValue += ModifyValue;
	}

	public void StopTracking() {
		// stop tracking
		QuestManager.modifyPropertyValue -= ModifyValue;
	}

    public void ModifyValue(TrackingPropertyName p, ModifyType type, int v) {
		// A complete quest drops every later property change.
		if(isComplete) return ;

		for(var i = 0; i < listSubQuest.Length; ++ i) listSubQuest[i].ModifyValue(p, type, v);
	}

	public void OnSubQuestComplete() {
		++ _subQuestCompletedCount;

		// Uses == so completion fires once; with two sub-quests the second call completes the
		// quest, and any later call pushes the count past the length without firing again.
		if(_subQuestCompletedCount == listSubQuest.Length) {
			isComplete = true;
			QuestManager.OnQuestComplete(this);
		}
	}

	public void GetData() {
		isComplete = false;
		_subQuestCompletedCount = 0;

		for(var i = 0; i < listSubQuest.Length; ++ i) {
			listSubQuest[i].GetData(questName, i);

			if(listSubQuest[i].isComplete) _subQuestCompletedCount ++;
		}

		// An empty sub-quest array counts as complete, since 0 equals 0.
		if(_subQuestCompletedCount == listSubQuest.Length) isComplete = true;
	}

	public void SaveData(bool saveImmediately = false) {
		for(int i = 0; i < listSubQuest.Length; i ++ )
			listSubQuest[i].SaveData(questName, i, false);

		if(saveImmediately) PlayerPrefs.Save();
	}

	public void ClearData(bool saveImmediately = false) {
		isComplete = false;
		_subQuestCompletedCount = 0;
		for(int i = 0; i < listSubQuest.Length; i ++ )
			listSubQuest[i].ClearData(questName, i);

		if(saveImmediately) PlayerPrefs.Save();
	}

    public bool IsCompleted() {
        for(int i = 0; i < listSubQuest.Length; i ++ )
            if(!listSubQuest[i].IsComplete())
                return false;
        return true;
    }
}
