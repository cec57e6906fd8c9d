/*
 * Serializable base weapon data: a name, a description and a damage level that starts at zero and
 * is raised one step per OnIncrementLevelDamage call.
 */
using UnityEngine;

[System.Serializable]
public class ModelArm {
	public string name;					//ten> storeview
	public int levelDamage;				//level current>edit
	public string description;			//mo ta>storeview

	public ModelArm(){
		levelDamage = 0;
		name = string.Empty;
		description = string.Empty;
	}
	public void OnIncrementLevelDamage(){
		levelDamage ++;
	}
}
