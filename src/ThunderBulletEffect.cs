/*
 * The thunder gun's bolt: it discharges while shown at the muzzle, facing the attack side.
 */
using UnityEngine;

public class ThunderBulletEffect : MonoBehaviour {
	public bool isDischarging;

	public void OnAttack(bool isLeft, Vector3 startPos){
		transform.position = startPos;
		transform.localScale = new Vector3(isLeft ? -1 : 1, 1, 1);
		isDischarging = true;
	}

	void OnDisable(){
		isDischarging = false;
	}
}
