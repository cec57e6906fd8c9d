/*
 * The fire gun's flame: it takes the bullet model whose damage the flame deals, and burns while
 * shown at the muzzle, facing the attack side.
 */
using UnityEngine;

public class FireBulletEffect : MonoBehaviour {
	public ModelBullet modelBullet = new ModelBullet();
	public bool isBurning;

	public void OnSetData(ModelBullet modelBullet){
		this.modelBullet = modelBullet;
	}

	public void OnAttack(bool isLeft, Vector3 startPos){
		transform.position = startPos;
		transform.localScale = new Vector3(isLeft ? -1 : 1, 1, 1);
		isBurning = true;
	}

	void OnDisable(){
		isBurning = false;
	}
}
