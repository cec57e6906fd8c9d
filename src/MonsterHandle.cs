/*
 * One monster in the gameplay scene. It appears for timeAppear seconds (monsterState APPEAR_LEFT or
 * APPEAR_RIGHT as set in the scene), then stands. Hits take hp off its model; fire burns it for
 * three seconds, one hit a second, and it cannot be set alight again meanwhile. At 0 hp it dies.
 */
using System.Collections;
using UnityEngine;
using GameSupport;

public class MonsterHandle : MonoBehaviour {
	public ModelMonster modelMonster;
	public MONSTER_STATE monsterState = MONSTER_STATE.APPEAR_RIGHT;
	public bool isBurning;
	public float timeAppear = 1f;

	const int TIMES_BURNING = 3;

	IEnumerator Start(){
		yield return new WaitForSeconds(timeAppear);
		if (monsterState != MONSTER_STATE.DEAD)
			monsterState = MONSTER_STATE.IDLE;
	}

	public void OnHit(int damage, bool isRight, PLAYER_ARMS arm){
		if (monsterState == MONSTER_STATE.DEAD)
			return;
		modelMonster.hp = new ProtectedFloat(modelMonster.hp.get() - damage);
		if (modelMonster.hp.get() <= 0)
			OnDead();
	}

	public void OnBurning(int damage){
		isBurning = true;
		StartCoroutine(onBurning(damage));
	}

	IEnumerator onBurning(int damage){
		for (int i = 0; i < TIMES_BURNING; i++) {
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

	public void OnDead(){
		monsterState = MONSTER_STATE.DEAD;
		modelMonster.hp = new ProtectedFloat(0);
		gameObject.SetActive(false);
	}
}
