/*
 * Player stats that extend the base hp and speed with strength, upgrade levels for HP, speed and
 * strength, bonus deltas, a mana pool starting at 100 and a gainManaPerSec of 1.
 */
using UnityEngine;
using System;
[Serializable]
public class ModelPlayer : BaseModel{							//GetModelPlayer>player model @playercontroller.SetModelPlayer()
	public ProtectedFloat strong;							//see GameSupport.SKILL//core dam

	public ProtectedInteger levelHP;						//Update Skill> HERE & @ GameSupport.SKILL
	public ProtectedInteger levelSpeed;
	public ProtectedInteger levelStrong;

	public ProtectedFloat deltaSpeedSaliva;				//keo nhay> GameManager > playercontroller.SetModelPlayer>modelplayer
	public ProtectedFloat deltaSpeedItem;					// save
	public ProtectedFloat deltaStrong;						//dam up> GameManager > playercontroller.SetModelPlayer>modelplayer
	public ProtectedInteger deltaStrongRecovery;			//heal save

	public ProtectedFloat manaPool;						//mana pd
	public ProtectedFloat gainManaPerSec;					//bom mana

	/// <summary>
	/// Each field gets its own ProtectedFloat or ProtectedInteger instance. All of them start at
	/// zero except the two mana fields.
	/// </summary>
	public ModelPlayer(){
		strong = new ProtectedFloat(0);
		levelHP = new ProtectedInteger(0);
		levelSpeed = new ProtectedInteger(0);
		levelStrong = new ProtectedInteger(0);
		deltaSpeedSaliva = new ProtectedFloat(0);
		deltaStrong = new ProtectedFloat(0);
		deltaSpeedItem = new ProtectedFloat(0);
		deltaStrongRecovery = new ProtectedInteger(0);
		manaPool = new ProtectedFloat(100);
		gainManaPerSec = new ProtectedFloat(1);
	}
	/// <summary>
	/// Each upgrade call raises one level through ProtectedInteger.increment; the stat values
	/// themselves are not changed here.
	/// </summary>
	public void OnIncrementLevelHP(){
		levelHP.increment();
	}
	public void OnIncrementLevelStrong(){
		levelStrong.increment();
	}
	public void OnIncrementLevelSpeed(){
		levelSpeed.increment();
	}
}
