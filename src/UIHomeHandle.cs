/*
 * The home screen. currentUI stacks the panels open over it. It refreshes the achievement rows,
 * shows the quest notice while an achievement is unlocked and not yet claimed, and closes the
 * equipment screen when its back button is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSupport;

public class UIHomeHandle : MonoBehaviour {
	public static UIHomeHandle Instance { get; private set; }

	public Stack<HOME_PANEL_UI> currentUI = new Stack<HOME_PANEL_UI>();

	public UIQuestAchievementController uiQuestAchievement;
	public GameObject imgNotificationQuest;
	public UIEquip uiEquip;

	void Awake(){
		if (Instance == null)
			Instance = this;
	}

	void Start(){
		SetUpNotificationQuest();
	}

	public void OnUpdateAchievement(){
		uiQuestAchievement.OnUpdateAchievement();
		SetUpNotificationQuest();
	}

	public void SetUpNotificationQuest(){
		SocialManager.Instance.OnUpdateAchievement();
		bool isNotification = false;
		foreach (ModelAchievement model in SocialManager.Instance.ListModelAchievement) {
			if (model.isUnlocked && GameSupportUI.OnGetIntPlayerPrefs(model.id) == 0)
				isNotification = true;
		}
		imgNotificationQuest.SetActive(isNotification);
	}

	public void BackFromEquipPanel(){
		uiEquip.gameObject.SetActive(false);
	}
}
