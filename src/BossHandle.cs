/*
 * The boss of the gameplay scene: hits take hp off its model, fire burns it for three seconds, and
 * at 0 hp it is gone.
 */
using System.Collections;
using UnityEngine;
using GameSupport;

public class BossHandle : MonoBehaviour {
	public BossModel modelMonster;
	public bool isBurning;

	public void OnHit(int damage, bool isRight, PLAYER_ARMS arm){
		if (modelMonster.hp.get() <= 0)
			return;
		modelMonster.hp = new ProtectedFloat(Mathf.Max(0f, modelMonster.hp.get() - damage));
		if (modelMonster.hp.get() <= 0)
			gameObject.SetActive(false);
	}

	public void OnBurning(int damage){
		isBurning = true;
		StartCoroutine(onBurning(damage));
	}

	IEnumerator onBurning(int damage){
		for (int i = 0; i < 3; i++) {
			OnHit(damage, true, PLAYER_ARMS.FIRE_GUN);
			yield return new WaitForSeconds(1f);
		}
		isBurning = false;
	}

	public void OnElectricShocking(int damage, bool isRight){
		OnHit(damage, isRight, PLAYER_ARMS.THUNDER_GUN);
	}

	public void OnHitNuclearGun(int damage, bool isRight){
		OnHit(damage, isRight, PLAYER_ARMS.NUCLEAR_GUN);
	}
}
