/*
 * Monster stats on top of the base name, hp and speed: type, attack range, offsets, attack delay,
 * skin, and a hat with its own hp, starting with no hat.
 */
using System;
using GameSupport;
[Serializable]
public class ModelMonster : BaseModel{
	public MONSTER_TYPE type;
	public float timeBeginFind;
	public float distance;/*khoang cach tan cong*/
	public float deltaY;/*hieu do cao*/
	public float deltaX;/*hieu do x*/
	public float timeDelayAttack;/*khoang tg delay tan cong*/
	public string skinName;/*mau cua quai vat*/
	public MONSTER_HAT hat;
	public float hpHat;
	public ModelMonster(){
		this.hat = MONSTER_HAT.NONE;
		this.hpHat = 0;
	}
	public void OnParseData(JSONObject data){
	}
}
