/*
 * Reads the game data once from Resources/GameData.json and hands out fresh copies of its default
 * models, so a change to one copy never reaches the data. Saves go through PlayerPrefs as JSON
 * under a key per model.
 */
using UnityEngine;
using GameSupport;

public static class DataManager {
	private static GameData gameData;

	public static GameData OnGetGameData(){
		if (gameData == null)
			gameData = JsonUtility.FromJson<GameData>(Resources.Load<TextAsset>("GameData").text);
		return gameData;
	}

	public static ModelGun OnGetModelGunDefault(PLAYER_ARMS type){
		return onCopy(onGetArmData(type).gun);
	}

	public static int OnGetBaseDamage(PLAYER_ARMS type){
		return onGetArmData(type).baseDamage;
	}

	public static int OnGetPriceArm(PLAYER_ARMS type){
		return onGetArmData(type).gold;
	}

	public static ModelSword OnGetModelSwordDefault(){
		return onCopy(OnGetGameData().sword);
	}

	public static ModelPlayer OnGetModelPlayerDefault(){
		return onCopy(OnGetGameData().player);
	}

	public static ModelItem OnGetModelItemDefault(ITEM_TYPE type){
		return onCopy(OnGetGameData().items.Find(item => item.type == type));
	}

	public static ModelSpell OnGetModelSpellDefault(SPELL_TYPE type, int state){
		ModelSpell model = onCopy(OnGetGameData().spells.Find(spell => spell.type == type));
		model.OnSetEquipState(state);
		return model;
	}

	public static ModelGameMap OnGetModelGameMapDefault(){
		return onCopy(new ModelGameMap { listMap = OnGetGameData().maps });
	}

	public static PackData OnGetPack(string idProduct){
		return OnGetGameData().packs.Find(pack => pack.id == idProduct);
	}

	/// <summary>
	/// The saved wheel, or the pools of the game data with nothing spun yet.
	/// </summary>
	public static ModelLuckyWheel OnLoadDataLuckyWheel(){
		return OnLoadData<ModelLuckyWheel>("LuckyWheel") ?? onCopy(OnGetGameData().luckyWheel);
	}

	public static void OnSaveDataLuckyWheel(ModelLuckyWheel model){
		OnSaveData("LuckyWheel", model);
	}

	public static void OnSaveData(string key, object model){
		PlayerPrefs.SetString(key, JsonUtility.ToJson(model));
	}

	public static T OnLoadData<T>(string key) where T : class {
		if (!PlayerPrefs.HasKey(key))
			return null;
		return JsonUtility.FromJson<T>(PlayerPrefs.GetString(key));
	}

	private static ArmData onGetArmData(PLAYER_ARMS type){
		return OnGetGameData().arms.Find(arm => arm.type == type);
	}

	private static T onCopy<T>(T model){
		return JsonUtility.FromJson<T>(JsonUtility.ToJson(model));
	}
}
