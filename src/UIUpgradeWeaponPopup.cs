/*
 * Raises an arm's damage level by one for gold, up to level 10 (levelDamage 9), then redraws the
 * weapon panel's details. Too little gold upgrades nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSupport;

public class UIUpgradeWeaponPopup : MonoBehaviour {
	public WeaponPanel weaponPanel;
	public Text txtInfo;

	/// <summary>
	/// levelDamage counts from zero and is shown plus one, so the cap of 9 reads as Level 10.
	/// </summary>
	const int MAX_LEVEL_DAMAGE = 9;
	private PLAYER_ARMS playerArm;

	public void OnShow(PLAYER_ARMS playerArm){
		this.playerArm = playerArm;
		gameObject.SetActive(true);
		onSetData();
	}

	public void OnHide(){
		gameObject.SetActive(false);
	}

	public void OnUpgrade(){
		ModelArm model = onGetModelArm();
		int price = DataManager.OnGetGameData().upgradeGold;
		// From levelDamage 8 with enough gold, one upgrade reaches 9, and any later upgrade is
		// refused here.
		if (model.levelDamage >= MAX_LEVEL_DAMAGE || GameManager.Instance.gold < price) {
			Debug.Log("Upgrade refused: " + playerArm);
			return;
		}
		// Gold is spent and the level raised before OnSaveArm stores the arms; then the weapon
		// panel and this popup redraw.
		GameManager.Instance.OnSaveGameGold(-price);
		model.OnIncrementLevelDamage();
		GameManager.Instance.OnSaveArm();
		weaponPanel.OnClickToWeapon(playerArm);
		onSetData();
	}

	private ModelArm onGetModelArm(){
		// The sword is kept apart in modelSword, and every other arm comes from OnGetPlayerGun.
		if (playerArm == PLAYER_ARMS.SWORD)
			return GameManager.Instance.modelSword;
		return GameManager.Instance.OnGetPlayerGun(playerArm);
	}

	private void onSetData(){
		ModelArm model = onGetModelArm();
		txtInfo.text = model.name + " Level : " + (model.levelDamage + 1) + " (" + DataManager.OnGetGameData().upgradeGold + " gold)";
	}
}
