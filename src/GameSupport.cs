/*
 * Shared game enums and the UI helpers the screens call: button wiring on an EventTrigger, int
 * player prefs, and the store pack texts read from the game data.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GameSupport
{
	public enum PLAYER_ARMS
	{
		NONE = -1,
		SWORD = 0,
		BOW,
		PISTOL,
		AK47,
		SHOTGUN,
		GATLING_GUN,
		AWM_GUN,
		BAZOOKA,
		FIRE_GUN,
		THUNDER_GUN,
		DUAL_PISTOL,
		NUCLEAR_GUN
	}

	public enum PLAYER_BODY_STATE
	{
		APPEAR,
		IDE_LEFT,
		IDE_RIGHT,
		ATTACK_LEFT,
		ATTACK_RIGHT,
		DEAD
	}

	public enum PLAYER_LEG_STATE
	{
		APPEAR,
		IDE_LEFT,
		IDE_RIGHT,
		RUN_LEFT,
		RUN_RIGHT,
		ATTACK_LEFT,
		ATTACK_RIGHT,
		DEAD,
		STUN
	}

	public enum PLAYER_SKIN
	{
		NARUTO
	}

	public enum GAME_STATE
	{
		NONE,
		PLAYING,
		WIN,
		GAMEOVER
	}

	public enum MONSTER_TYPE
	{
		ZOMBIE,
		BAT
	}

	public enum MONSTER_STATE
	{
		APPEAR_LEFT,
		APPEAR_RIGHT,
		IDLE,
		DEAD
	}

	public enum MONSTER_HAT
	{
		NONE
	}

	public enum BULLET_TYPE
	{
		BOW
	}

	public enum ITEM_TYPE
	{
		NONE = -1,
		IRON,
		GOLD,
		SHOE_SPEED,
		POWER_DRINK,
		BLOOD_BOX,
		DIAMOND,
		WHEEL_NORMAL,
		WHEEL_GOLD
	}

	/// <summary>
	/// Same order as ITEM_TYPE, so a daily gift's code names the same reward in its tile and its grant.
	/// </summary>
	public enum GIFT_TYPE
	{
		GIFT_TYPE_IRON,
		GIFT_TYPE_GOLD,
		GIFT_TYPE_SHOES_SPEED,
		GIFT_TYPE_POWER_DRINK,
		GIFT_TYPE_BLOOD_BOX,
		GIFT_TYPE_DIAMOND,
		GIFT_TYPE_WHEEL_NORMAL,
		GIFT_TYPE_ARM_GATLING_GUN
	}

	/// <summary>
	/// equiped = 1, bought = 0, not yet = -1, as ModelItem's state.
	/// </summary>
	public enum TYPE_USE_ITEM
	{
		NOT_YET = -1,
		BOUGHT = 0,
		USED = 1
	}

	public enum SPELL_TYPE
	{
		NONE = -1,
		FLASH,
		ROCKET_DROP
	}

	public enum MAP_TYPES
	{
		GRAY_1,
		GRAY_2,
		GRAY_3
	}

	public enum ENERGY_CONTAINER_STATE
	{
		IDLE_100
	}

	public enum HOME_PANEL_UI
	{
		Checkin,
		LookCheckinPopup,
		Equip,
		Quest
	}

	public enum ITEM_LUCKY_WHEEL
	{
		GOLD1, GOLD2, GOLD3, GOLD4, GOLD5, GOLD6, GOLD7, GOLD8, GOLD9, GOLD10, GOLD11,
		DIAMON1, DIAMON2, DIAMON3, DIAMON4, DIAMON5, DIAMON6,
		SHOE_SPEED1, SHOE_SPEED2, SHOE_SPEED3, SHOE_SPEED4, SHOE_SPEED5, SHOE_SPEED10,
		POWER_DRINK1, POWER_DRINK2, POWER_DRINK3, POWER_DRINK4, POWER_DRINK5, POWER_DRINK10,
		BLOOD_BOX1, BLOOD_BOX2, BLOOD_BOX3, BLOOD_BOX4, BLOOD_BOX5, BLOOD_BOX10,
		IRON1, IRON2, IRON5,
		AK47, SHOTGUN, GATLING_GUN, AWM_GUN, BAZOOKA, FIRE_GUN, THUNDER_GUN, NUCLEAR_GUN
	}

	public class GameSupportUI
	{
		/// <summary>
		/// Adds a PointerClick entry to the trigger that plays the sound and then calls the action.
		/// </summary>
		public static void OnInitButton(EventTrigger trigger, UnityAction action, string sound)
		{
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerClick;
			entry.callback.AddListener((data) => {
				SoundManager.Instance.OnPlaySFX(sound);
				action();
			});
			trigger.triggers.Add(entry);
		}

		public static int OnGetIntPlayerPrefs(string key)
		{
			return PlayerPrefs.GetInt(key, 0);
		}

		public static void OnSetIntPlayerPrefs(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static string OnGetPrice(string idProduct)
		{
			return DataManager.OnGetPack(idProduct).price;
		}

		public static string OnGetCurrencyCode()
		{
			return DataManager.OnGetGameData().currencyCode;
		}

		public static int OnGetDiamondReward(string idProduct)
		{
			return DataManager.OnGetPack(idProduct).diamond;
		}

		public static string OnGetNamePackPurchase(string idProduct)
		{
			return DataManager.OnGetPack(idProduct).name;
		}
	}
}
