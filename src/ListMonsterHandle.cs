/*
 * The monsters of the gameplay scene; at the win every one still standing dies.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSupport;

public class ListMonsterHandle : MonoBehaviour {
	public static ListMonsterHandle Instance { get; private set; }

	public List<MonsterHandle> listMonster;

	void Awake(){
		Instance = this;
	}

	public void OnPlayAnimationDead(){
		foreach (MonsterHandle monster in listMonster) {
			if (monster != null && monster.monsterState != MONSTER_STATE.DEAD)
				monster.OnDead();
		}
	}
}
