/*
 * Keeps one running total for a single tracked property, changed by ModifyValue and stored in
 * PlayerPrefs under "total" plus the property name.
 */
using System;
using UnityEngine;

public enum ModifyType {
	ADD,
	SET,
	HIGHEST,
	LOWEST,
}

// identify all total value have been tracking
[Serializable]
public class PropertyTotalValueTracking {
	public TrackingPropertyName name;

	private int currentValue;

	public void ModifyValue(TrackingPropertyName p, ModifyType t, int v) {
		// Calls for other properties are ignored, so every tracker can subscribe to one shared
		// broadcast.
		if(name != p) return ;

		switch(t) {
			case ModifyType.ADD:	currentValue += v; break;
			case ModifyType.SET:	currentValue = v; break;

			case ModifyType.HIGHEST:
				if(currentValue < v)
					currentValue = v;
				break;

			case ModifyType.LOWEST:
				if(currentValue > v)
					currentValue = v;
				break;
		}
	}

	public void SaveData() {
		PlayerPrefs.SetInt("total" + name, currentValue);
	}

	public void GetData() {
		currentValue = PlayerPrefs.GetInt("total" + name);
	}

	public void ClearData() {
		PlayerPrefs.SetInt("total" + name, 0);
	}
}
