/*
 * Shop item data: type, name, price, description, ownership state and quantity, with price and
 * quantity held as ProtectedInteger.
 */
using UnityEngine;
using GameSupport;
[System.Serializable]
public class ModelItem  {
	public ITEM_TYPE type;					//loai item
	public string name;						//ten
	public ProtectedInteger gold;							//gia tien
	public string description;				//mo ta
	public int state;						//state. equiped = 1, bought = 0, not yet = -1
	public ProtectedInteger quantity;						//so luong

	public ModelItem(){
		name = string.Empty;
		gold = new ProtectedInteger(0);
		description = string.Empty;
		state = (int)TYPE_USE_ITEM.NOT_YET;
		quantity = new ProtectedInteger(0);
		type = ITEM_TYPE.NONE;
	}
	public ModelItem(ITEM_TYPE type, string name, int gold, string description, int state = (int)TYPE_USE_ITEM.NOT_YET){
		this.gold = new ProtectedInteger(gold);
		this.name = name;
		this.description = description;
		this.state = state;
		// An item built from values starts with quantity 1; the empty constructor starts it at 0
		// with type NONE.
		this.quantity = new ProtectedInteger(1);
		this.type = type;
	}
}
