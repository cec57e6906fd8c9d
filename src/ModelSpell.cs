/*
 * Spell data: type, name, price, level, mana cost, cooldown, description and ownership state, with
 * the numeric stats wrapped in ProtectedInteger or ProtectedFloat.
 */
using System;
using GameSupport;
[System.Serializable]
public class ModelSpell  {
	public SPELL_TYPE type;					//loai item
	public string spellName;							//ten
	public ProtectedInteger gold;			//gia tien
	public ProtectedInteger spellLevel;					//level vat pham ///hien fix so mak spell level max = 1
	public ProtectedFloat manaCost;					//so mana dung
	public ProtectedFloat coolDown;					//thoi gian hoi chieu
	public string description;				//mo ta
	public int state;						//state. equiped = 1, bought = 0, not yet = -1
	
	/// <summary>
	/// An empty spell has type NONE, is not yet owned, and has every number at zero.
	/// </summary>
	public ModelSpell(){
		spellName = string.Empty;
		gold = new ProtectedInteger(0);
		description = string.Empty;
		state = (int)TYPE_USE_ITEM.NOT_YET;
		spellLevel = new ProtectedInteger(0);
		manaCost = new ProtectedFloat(0);
		coolDown = new ProtectedFloat(0);
		type = SPELL_TYPE.NONE;
	}
	/// <summary>
	/// Each numeric argument is wrapped in a new protected instance. State defaults to NOT_YET unless
	/// given, so a spell built without it starts not owned.
	/// </summary>
	public ModelSpell(SPELL_TYPE type, string name, int gold, string description,
	                  int spellLevel, float manaCost, float coolDown, int state = (int)TYPE_USE_ITEM.NOT_YET){
		this.gold = new ProtectedInteger(gold);
		this.spellName = name;
		this.description = description;
		this.state = state;
		this.spellLevel = new ProtectedInteger(spellLevel);
		this.manaCost = new ProtectedFloat(manaCost);
		this.type = type;
		this.coolDown = new ProtectedFloat(coolDown);
	}
	/// <summary>
	/// Stores the state as given; ModelPlayerSpell passes 1 to mark its starting spells equipped.
	/// </summary>
	public void OnSetEquipState(int state){
		this.state = state;
	}
}
