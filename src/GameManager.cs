/*
 * Holds the player's data across scenes: gold, diamonds, owned and equipped arms, items, the sword,
 * spells, the lucky wheel, the maps and the check-in calendar. Awake loads them from PlayerPrefs,
 * or builds the first-play set from DataManager's defaults, and every change is saved at once.
 * Start runs the daily check-in rule. Objects subscribed to gold or diamond changes get
 * OnUpdateGoldText or OnUpdateDiamondText after each change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using GameSupport;

public class GameManager : MonoBehaviour {
	public static GameManager Instance { get; private set; }

	public int gold;
	public int diamond;
	public GAME_STATE gameState = GAME_STATE.NONE;

	public ModelSword modelSword;
	public ModelPlayerArm MODELPLAYERARM;
	public ModelPlayerItem MODELPLAYERITEM;
	public ModelPlayerSpell modelPlayerSpell;
	public ModelLuckyWheel modelLuckyWheel;
	public ModelGameMap modelGameMap;

	public CheckinGiftData checkinGiftData;
	/// <summary>
	/// One mark per day of the calendar: 0 not yet, 1 done (claimed), 2 missed.
	/// </summary>
	public List<int> StatusCheckin;

	const int DAYS_CHECKIN = 30;
	const string DATE_FORMAT = "yyyy-MM-dd";
	private int currentDayCheckin;

	private List<GameObject> listGoldText = new List<GameObject>();
	private List<GameObject> listDiamondText = new List<GameObject>();

	void Awake(){
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
			onLoadData();
		} else {
			Destroy(gameObject);
		}
	}

	void Start(){
		if (Instance == this)
			onCheckDailyCheckin(DateTime.Today);
	}

	private void onLoadData(){
		GameData data = DataManager.OnGetGameData();
		gold = PlayerPrefs.GetInt("Gold", data.startGold);
		diamond = PlayerPrefs.GetInt("Diamond", data.startDiamond);
		modelSword = DataManager.OnLoadData<ModelSword>("ModelSword") ?? DataManager.OnGetModelSwordDefault();
		MODELPLAYERARM = DataManager.OnLoadData<ModelPlayerArm>("ModelPlayerArm") ?? new ModelPlayerArm("");
		MODELPLAYERITEM = DataManager.OnLoadData<ModelPlayerItem>("ModelPlayerItem") ?? new ModelPlayerItem();
		modelPlayerSpell = DataManager.OnLoadData<ModelPlayerSpell>("ModelPlayerSpell") ?? new ModelPlayerSpell("");
		modelLuckyWheel = DataManager.OnLoadDataLuckyWheel();

		modelGameMap = DataManager.OnLoadData<ModelGameMap>("ModelGameMap") ?? DataManager.OnGetModelGameMapDefault();
		modelGameMap.OnCountStar();

		checkinGiftData = data.checkinGiftData;
		StatusCheckin = new List<int>();
		foreach (string status in PlayerPrefs.GetString("StatusCheckin").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			StatusCheckin.Add(int.Parse(status));
		currentDayCheckin = PlayerPrefs.GetInt("CurrentDayCheckin", 0);
	}

	#region check-in
	/// <summary>
	/// On the first launch of a day: today's index is the days since the calendar began, a new
	/// calendar (all marks cleared) begins at 0 when there is none or after day 29, skipped days are
	/// marked missed, today done, and GameAnalys is told to grant today's gift. A second launch the
	/// same day changes nothing.
	/// </summary>
	private void onCheckDailyCheckin(DateTime today){
		if (PlayerPrefs.GetString("LastDayCheckin") == today.ToString(DATE_FORMAT, CultureInfo.InvariantCulture))
			return;
		DateTime start;
		bool hasCalendar = DateTime.TryParseExact(PlayerPrefs.GetString("StartDayCheckin"), DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out start);
		int day = (today - start).Days;
		if (!hasCalendar || day < 0 || day >= DAYS_CHECKIN || StatusCheckin.Count != DAYS_CHECKIN) {
			start = today;
			day = 0;
			StatusCheckin = new List<int>(new int[DAYS_CHECKIN]);
		}
		for (int i = 0; i < day; i++) {
			if (StatusCheckin[i] == 0)
				StatusCheckin[i] = 2;
		}
		StatusCheckin[day] = 1;
		GameAnalys.Instance.isDailyReward = true;

		PlayerPrefs.SetString("StartDayCheckin", start.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
		PlayerPrefs.SetString("LastDayCheckin", today.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
		PlayerPrefs.SetString("StatusCheckin", string.Join(",", StatusCheckin));
		OnSaveCurrentDayCheckIn(day);
	}

	public int OnGetCurrentDayCheckIn(){
		return currentDayCheckin;
	}

	public void OnSaveCurrentDayCheckIn(int day){
		currentDayCheckin = day;
		PlayerPrefs.SetInt("CurrentDayCheckin", day);
	}
	#endregion

	#region gold and diamond
	public void OnSaveGameGold(int value){
		gold += value;
		PlayerPrefs.SetInt("Gold", gold);
		onSendMessage(listGoldText, "OnUpdateGoldText");
	}

	public void OnSaveGameDiamond(int value){
		diamond += value;
		PlayerPrefs.SetInt("Diamond", diamond);
		onSendMessage(listDiamondText, "OnUpdateDiamondText");
	}

	public void OnSubcribeGoldText(GameObject obj){
		if (!listGoldText.Contains(obj))
			listGoldText.Add(obj);
	}

	public void OnSubcribeDiamondText(GameObject obj){
		if (!listDiamondText.Contains(obj))
			listDiamondText.Add(obj);
	}

	public void OnUnSubcribeGoldText(GameObject obj){
		listGoldText.Remove(obj);
	}

	public void OnUnSubcribeDiamondText(GameObject obj){
		listDiamondText.Remove(obj);
	}

	private void onSendMessage(List<GameObject> list, string message){
		foreach (GameObject obj in list.ToArray()) {
			if (obj != null)
				obj.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion

	#region arms
	/// <summary>
	/// The owned gun's model, or DataManager's default for an arm not owned.
	/// </summary>
	public ModelGun OnGetPlayerGun(PLAYER_ARMS type){
		int index = MODELPLAYERARM.ListGunType.IndexOf(type);
		if (index < 0)
			return DataManager.OnGetModelGunDefault(type);
		return MODELPLAYERARM.ListModelGun[index];
	}

	public ModelBullet OnGetModelBullet(PLAYER_ARMS type){
		return OnGetPlayerGun(type).modelBullet;
	}

	/// <summary>
	/// SWORD first, then the arms in the two weapon slots.
	/// </summary>
	public List<PLAYER_ARMS> OnGetListArmEquiped(){
		List<PLAYER_ARMS> list = new List<PLAYER_ARMS>();
		list.Add(PLAYER_ARMS.SWORD);
		for (int i = 1; i < MODELPLAYERARM.IDArmEquiped.Length; i++) {
			if (MODELPLAYERARM.IDArmEquiped[i] != (int)PLAYER_ARMS.NONE)
				list.Add((PLAYER_ARMS)MODELPLAYERARM.IDArmEquiped[i]);
		}
		return list;
	}

	/// <summary>
	/// Puts an owned gun into the first free weapon slot; false when it is the sword, not owned,
	/// already equipped or both slots are full.
	/// </summary>
	public bool OnEquipArm(PLAYER_ARMS type){
		int[] slots = MODELPLAYERARM.IDArmEquiped;
		if (type == PLAYER_ARMS.SWORD || !MODELPLAYERARM.ListGunType.Contains(type) || Array.IndexOf(slots, (int)type) > 0)
			return false;
		for (int i = 1; i < slots.Length; i++) {
			if (slots[i] == (int)PLAYER_ARMS.NONE) {
				slots[i] = (int)type;
				OnGetPlayerGun(type).OnSetEquipState((int)TYPE_USE_ITEM.USED);
				onSaveArm();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Takes a gun out of its weapon slot; the sword is never unequipped.
	/// </summary>
	public bool OnUnEquipArm(PLAYER_ARMS type){
		int[] slots = MODELPLAYERARM.IDArmEquiped;
		int index = Array.IndexOf(slots, (int)type);
		if (type == PLAYER_ARMS.SWORD || index <= 0)
			return false;
		slots[index] = (int)PLAYER_ARMS.NONE;
		OnGetPlayerGun(type).OnSetEquipState((int)TYPE_USE_ITEM.BOUGHT);
		onSaveArm();
		return true;
	}

	public void OnAddNewArm(PLAYER_ARMS type){
		if (type == PLAYER_ARMS.SWORD || MODELPLAYERARM.ListGunType.Contains(type))
			return;
		ModelGun model = DataManager.OnGetModelGunDefault(type);
		model.OnSetEquipState((int)TYPE_USE_ITEM.BOUGHT);
		MODELPLAYERARM.ListGunType.Add(type);
		MODELPLAYERARM.ListModelGun.Add(model);
		onSaveArm();
	}

	public void OnSaveArm(){
		onSaveArm();
	}

	private void onSaveArm(){
		DataManager.OnSaveData("ModelPlayerArm", MODELPLAYERARM);
		DataManager.OnSaveData("ModelSword", modelSword);
	}
	#endregion

	#region items
	/// <summary>
	/// The bought item's model, or DataManager's default for an item not bought.
	/// </summary>
	public ModelItem OnGetModelItem(ITEM_TYPE type){
		ModelItem model = MODELPLAYERITEM.ListItemBoughtModel.Find(item => item.type == type);
		if (model != null)
			return model;
		return type == ITEM_TYPE.NONE ? new ModelItem() : DataManager.OnGetModelItemDefault(type);
	}

	/// <summary>
	/// The item in slot 0 or 1, or an empty NONE model when the slot is empty.
	/// </summary>
	public ModelItem OnGetModelItems(int slot){
		return OnGetModelItem(slot == 0 ? MODELPLAYERITEM.itemEquip : MODELPLAYERITEM.itemEquip2);
	}

	public void OnAddItem(ITEM_TYPE type, int quantity){
		ModelItem model = MODELPLAYERITEM.ListItemBoughtModel.Find(item => item.type == type);
		if (model == null) {
			model = DataManager.OnGetModelItemDefault(type);
			model.state = (int)TYPE_USE_ITEM.BOUGHT;
			model.quantity = new ProtectedInteger(0);
			MODELPLAYERITEM.ListItemBoughtID.Add(type);
			MODELPLAYERITEM.ListItemBoughtModel.Add(model);
		}
		model.quantity = new ProtectedInteger(model.quantity.get() + quantity);
		onSaveItem();
	}

	/// <summary>
	/// Puts a bought item into the first empty item slot; false when not bought, already equipped
	/// or both slots are taken.
	/// </summary>
	public bool OnEquipItem(ITEM_TYPE type){
		ModelItem model = MODELPLAYERITEM.ListItemBoughtModel.Find(item => item.type == type);
		if (model == null || model.state == (int)TYPE_USE_ITEM.USED)
			return false;
		if (MODELPLAYERITEM.itemEquip == ITEM_TYPE.NONE)
			MODELPLAYERITEM.itemEquip = type;
		else if (MODELPLAYERITEM.itemEquip2 == ITEM_TYPE.NONE)
			MODELPLAYERITEM.itemEquip2 = type;
		else
			return false;
		model.state = (int)TYPE_USE_ITEM.USED;
		onSaveItem();
		return true;
	}

	/// <summary>
	/// Empties the slot holding the item; the other slot keeps its place.
	/// </summary>
	public bool OnUnEquipedItem(ITEM_TYPE type){
		if (type == ITEM_TYPE.NONE)
			return false;
		if (MODELPLAYERITEM.itemEquip == type)
			MODELPLAYERITEM.itemEquip = ITEM_TYPE.NONE;
		else if (MODELPLAYERITEM.itemEquip2 == type)
			MODELPLAYERITEM.itemEquip2 = ITEM_TYPE.NONE;
		else
			return false;
		OnGetModelItem(type).state = (int)TYPE_USE_ITEM.BOUGHT;
		onSaveItem();
		return true;
	}

	private void onSaveItem(){
		DataManager.OnSaveData("ModelPlayerItem", MODELPLAYERITEM);
	}
	#endregion

	public ModelMap OnGetModelMap(MAP_TYPES type){
		return modelGameMap.listMap.Find(map => map.type == type);
	}
}
