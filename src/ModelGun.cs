/*
 * Gun data that extends the base arm with bullet stats, current and full ammo counts, an ammo
 * level, an equip state, and a required map and level.
 */
using UnityEngine;
using GameSupport;
[System.Serializable]
public class ModelGun : ModelArm {
	public ModelBullet modelBullet;			//thong so dan		>datamanager xml
	public int numberBullet;				//so luong dan		>gameballcontroller.listball
	public int numberBulletFullAmmo;		//so luong dan max	>datamanager xml
	public int levelAmmo;
	public int equipState;

	public MAP_TYPES mapRequire;
	public int levelRequire;				//yeu cau vu khi de mo khoa

	public ModelGun() : base(){
		modelBullet = new ModelBullet();
		levelAmmo = 0;
		// A new gun starts NOT_YET; ModelPlayerArm sets the starting bow to USED.
		equipState = (int)TYPE_USE_ITEM.NOT_YET;
		numberBullet = 0;
		numberBulletFullAmmo = 0;
	}
	public void OnIncrementLevelAmmo(){
		levelAmmo ++;
	}
	public void OnSetEquipState(int state){
		equipState = state;
	}
}
