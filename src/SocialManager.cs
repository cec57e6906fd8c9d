/*
 * Holds the achievements of the game data and counts their progress from what the game already
 * keeps: weapons owned (the sword counts), stars earned, or check-in days done. An achievement is
 * unlocked once its steps reach the total.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocialManager : MonoBehaviour {
	public static SocialManager Instance { get; private set; }

	public List<ModelAchievement> ListModelAchievement;

	void Awake(){
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
			ListModelAchievement = JsonUtility.FromJson<GameData>(JsonUtility.ToJson(DataManager.OnGetGameData())).achievements;
		} else {
			Destroy(gameObject);
		}
	}

	public void OnUpdateAchievement(){
		foreach (ModelAchievement model in ListModelAchievement) {
			int steps = onGetSteps(model.condition);
			model.currentSteps = new ProtectedInteger(steps);
			model.isUnlocked = steps >= model.totalSteps;
		}
	}

	private int onGetSteps(string condition){
		switch (condition) {
		case "weapons":
			return GameManager.Instance.MODELPLAYERARM.ListGunType.Count + 1;
		case "stars":
			return GameManager.Instance.modelGameMap.totalStar;
		case "checkin":
			return GameManager.Instance.StatusCheckin.FindAll(status => status == 1).Count;
		}
		return 0;
	}
}
