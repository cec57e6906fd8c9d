/*
 * Player weapon inventory: owned gun models, their type ids, and three equip slots holding ids.
 * The string constructor builds the first-play inventory, which holds only the default bow with
 * equip state 1 and slots {0, 1, -1]. The copy constructor forces slot 0 back to 0 and keeps the
 * other two.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSupport;
[System.Serializable]
public class ModelPlayerArm {
	public List<ModelGun> ListModelGun;		//vu khi, dung datamanager xml>listview
	public List<PLAYER_ARMS> ListGunType;	//id vu khi, dung datamanager xml truoc va phat sinh ListModelGun

	public int[] IDArmEquiped;				//vu khi equip theo id

	public ModelPlayerArm(){
	}
	public ModelPlayerArm(string strDefault){		//ngay bat dau choi
		ListModelGun = new List<ModelGun>();
		ListGunType = new List<PLAYER_ARMS>();
		IDArmEquiped = new int[3];
		IDArmEquiped [0] = (int)PLAYER_ARMS.SWORD;
		IDArmEquiped [1] = (int)PLAYER_ARMS.BOW;
		IDArmEquiped [2] = (int)PLAYER_ARMS.NONE;

		ListGunType.Add(PLAYER_ARMS.BOW);					//ngay bat dau choi, mo khoa sung cung
		ModelGun model = DataManager.OnGetModelGunDefault(PLAYER_ARMS.BOW);	//ngay bat dau choi, dat sung equipstate la nhat

		model.OnSetEquipState((int)TYPE_USE_ITEM.USED);
		ListModelGun.Add(model);
		return;
	}
	public ModelPlayerArm(ModelPlayerArm mpa){
		// Both lists are shared by reference, so a change made through either object shows in
		// both.
		ListModelGun = mpa.ListModelGun;
		ListGunType = mpa.ListGunType;
		IDArmEquiped = new int[3];
		IDArmEquiped [0] = (int)PLAYER_ARMS.SWORD;
		IDArmEquiped [1] = mpa.IDArmEquiped[1];
		IDArmEquiped [2] = mpa.IDArmEquiped[2];
	}
}
