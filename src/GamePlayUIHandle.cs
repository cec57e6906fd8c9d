/*
 * The gameplay HUD. Its slots show the equipped arms with the level's ammo, filled at Start from
 * each gun's full ammo; an attack spends one shot of the arm (the sword never runs out). Control
 * stays locked until the game starts, while an arm is changed and from the win on. The result
 * panel shows the rank.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSupport;

public class GamePlayUIHandle : MonoBehaviour {
	public static GamePlayUIHandle Instance { get; private set; }

	public List<GamePlayUIGunEquiped> listGunEquiped;
	public GameObject panelResult;
	public Text txtRank;
	public bool isLockControl = true;

	void Awake(){
		Instance = this;
	}

	void Start(){
		List<PLAYER_ARMS> arms = GameManager.Instance.OnGetListArmEquiped();
		for (int i = 0; i < listGunEquiped.Count; i++) {
			if (i < arms.Count)
				listGunEquiped[i].OnSetData(arms[i], GameManager.Instance.OnGetPlayerGun(arms[i]).numberBulletFullAmmo);
			else
				listGunEquiped[i].OnSetData(PLAYER_ARMS.NONE, 0);
		}
		panelResult.SetActive(false);
	}

	public int OnGetNumberBullet(PLAYER_ARMS arm){
		if (arm == PLAYER_ARMS.SWORD)
			return 1;
		GamePlayUIGunEquiped slot = onGetSlot(arm);
		return slot == null ? 0 : slot.numberBullet;
	}

	/// <summary>
	/// One attack of the arm spends one shot; the mech's attacks spend none.
	/// </summary>
	public void OnAttack(PLAYER_ARMS arm, bool isIronMan){
		GamePlayUIGunEquiped slot = onGetSlot(arm);
		if (isIronMan || arm == PLAYER_ARMS.SWORD || slot == null || slot.numberBullet <= 0)
			return;
		slot.numberBullet--;
		slot.OnUpdateBullet(slot.numberBullet);
	}

	/// <summary>
	/// A HUD slot's button: the player takes the arm of that slot.
	/// </summary>
	public void OnClickGunEquiped(int index){
		if (listGunEquiped[index].IsEquiped)
			PlayerController.Instance.OnChangeArm(listGunEquiped[index].type);
	}

	public void OnUnLockControl(){
		isLockControl = false;
	}

	public void OnLockJoyStick(){
		isLockControl = true;
	}

	public void OnGameWin(int rank){
		panelResult.SetActive(true);
		txtRank.text = rank + "/3 STARS";
	}

	private GamePlayUIGunEquiped onGetSlot(PLAYER_ARMS arm){
		return listGunEquiped.Find(slot => slot.IsEquiped && slot.type == arm);
	}
}
