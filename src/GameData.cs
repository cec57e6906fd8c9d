/*
 * The game data read from Resources/GameData.json: starting balances, the player, the sword and
 * the guns with their prices, items, spells, check-in gifts, the lucky wheel's pools,
 * achievements, maps, the store's diamond packs and the gold packs sold for diamonds.
 */
using System.Collections.Generic;
using GameSupport;

[System.Serializable]
public class GameData {
	public int startGold;
	public int startDiamond;
	public string currencyCode;
	public ModelPlayer player;
	public ModelSword sword;
	public List<ArmData> arms;
	public int upgradeGold;					//gold for one damage level
	public List<ModelItem> items;
	public List<ModelSpell> spells;
	public CheckinGiftData checkinGiftData;
	public ModelLuckyWheel luckyWheel;
	public List<ModelAchievement> achievements;
	public List<ModelMap> maps;
	public List<PackData> packs;
	public List<GoldPackData> goldPacks;
}

/// <summary>
/// One arm: its price in gold, the base damage the sword's non-NARUTO sweep multiplies, and the gun
/// model a new owner gets.
/// </summary>
[System.Serializable]
public class ArmData {
	public PLAYER_ARMS type;
	public int gold;
	public int baseDamage;
	public ModelGun gun;
}

/// <summary>
/// A store pack: its product id, name, fallback price text, diamonds granted, for the hot pack
/// the days it keeps giving, and its product type in the store (the one-time starter pack is a
/// non-consumable).
/// </summary>
[System.Serializable]
public class PackData {
	public string id;
	public string name;
	public string price;
	public int diamond;
	public int days;
	public UnityEngine.Purchasing.ProductType type;
}

[System.Serializable]
public class GoldPackData {
	public string id;
	public int gold;
	public int diamond;
}
