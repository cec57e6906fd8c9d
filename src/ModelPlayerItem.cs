/*
 * Player item inventory: two equip slots that start as NONE, plus lists of bought item types and
 * their models, both starting empty.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSupport;
[System.Serializable]
public class ModelPlayerItem {
	public ITEM_TYPE itemEquip;			//Luc dau nhan vat k mang item nao
	public ITEM_TYPE itemEquip2;		//Luc dau nhan vat k mang item nao
	public List<ITEM_TYPE> ListItemBoughtID;
	public List<ModelItem> ListItemBoughtModel;

	public ModelPlayerItem(){
		ListItemBoughtID = new List<ITEM_TYPE>();
		ListItemBoughtModel = new List<ModelItem>();
		itemEquip = ITEM_TYPE.NONE;
		itemEquip2 = ITEM_TYPE.NONE;
	}
}
