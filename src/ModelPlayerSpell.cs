/*
 * Player spell inventory with two equip slots and lists of bought spell types and models. The
 * string constructor builds the first-play set: FLASH and ROCKET_DROP are bought and fill both
 * slots, and their default models are set to state 1. The copy constructor reuses the source lists
 * by reference and copies both slots.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSupport;
[System.Serializable]
public class ModelPlayerSpell {
	public SPELL_TYPE spellEquip1;			//skill mang trong nguoi 1
	public SPELL_TYPE spellEquip2;			//skill mang trong nguoi 2
	public List<SPELL_TYPE> ListSpellBoughtID;	//		Save
	public List<ModelSpell> ListSpellBoughtModel;	//Save
	
	public ModelPlayerSpell(){
	}
	public ModelPlayerSpell(string strDefault){
		ListSpellBoughtID = new List<SPELL_TYPE>();
		ListSpellBoughtModel = new List<ModelSpell>();
		spellEquip1 = SPELL_TYPE.FLASH;		//Luc dau nhan vat mang Scone FLASH
		spellEquip2 = SPELL_TYPE.ROCKET_DROP;		//Luc dau nhan vat mang Scone ROCKET_DROP
		
		ListSpellBoughtID.Add(SPELL_TYPE.FLASH);
		ListSpellBoughtID.Add(SPELL_TYPE.ROCKET_DROP);
		
		ModelSpell model = DataManager.OnGetModelSpellDefault(SPELL_TYPE.FLASH, (int)TYPE_USE_ITEM.NOT_YET);
		
		model.OnSetEquipState((int)TYPE_USE_ITEM.USED);
		ListSpellBoughtModel.Add(model);
		
		ModelSpell model2 = DataManager.OnGetModelSpellDefault(SPELL_TYPE.ROCKET_DROP, (int)TYPE_USE_ITEM.NOT_YET);
		
		model2.OnSetEquipState((int)TYPE_USE_ITEM.USED);
		ListSpellBoughtModel.Add(model2);
		return;
	}
	public ModelPlayerSpell(ModelPlayerSpell mps){
		ListSpellBoughtID = mps.ListSpellBoughtID;
		ListSpellBoughtModel = mps.ListSpellBoughtModel;
		spellEquip1 = mps.spellEquip1;
		spellEquip2 = mps.spellEquip2;
	}
}
