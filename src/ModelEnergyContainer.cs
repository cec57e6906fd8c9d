/*
 * Energy container data with hp defaulting to 1000 and the state starting at IDLE_100.
 */
using UnityEngine;
using GameSupport;
[System.Serializable]
public class ModelEnergyContainer {
	public float hp;													// mau
	public ENERGY_CONTAINER_STATE state;								/*trang thai nang luong @ idle*/
	public ModelEnergyContainer(){
		hp = 1000;
		state = ENERGY_CONTAINER_STATE.IDLE_100;
	}
}
