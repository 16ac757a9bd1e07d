using UnityEngine;
using System;

public class GPAchievement {

	public string id;
	public string name;
	public string description;
	public int type;
	public int state;
	public int currentSteps;
	public int totalSteps;

	/// <summary>
	/// Takes the seven payload fields as text; non-numeric type, state or steps throw FormatException.
	/// </summary>
	public GPAchievement(string aId, string aName, string aDescription, string aType, string aState, string aCurrentSteps, string aTotalSteps) {
		id = aId;
		name = aName;
		description = aDescription;
		type = Convert.ToInt32(aType);
		state = Convert.ToInt32(aState);
		currentSteps = Convert.ToInt32(aCurrentSteps);
		totalSteps = Convert.ToInt32(aTotalSteps);
	}
}
