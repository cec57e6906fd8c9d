/*
 * The stickman tab of the equipment popup: the stickman's stats and a preview holding the arm
 * picked in the weapon tab.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSupport;

public class StickmanPanel : MonoBehaviour {
	public Text txtHP;
	public Text txtSpeed;
	public Text txtStrong;
	public PlayerUIAnimation playerAnimation;

	public void OnShow(PLAYER_ARMS playerArm){
		gameObject.SetActive(true);
		ModelPlayer model = DataManager.OnGetModelPlayerDefault();
		txtHP.text = "HP : " + model.hp.get();
		txtSpeed.text = "Speed : " + model.speed.get();
		txtStrong.text = "Strong : " + model.strong.get();
		playerAnimation.OnUseNewArm(playerArm, playerArm);
	}
}
