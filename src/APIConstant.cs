/*
 * Holds the stats server's base address and the request identifiers. API values choose which
 * response handler APIServerRequest calls, and CMD_CODE gives each tracking type a separate
 * numeric code.
 */
using UnityEngine;

public class APIConstant : MonoBehaviour {
	public const string PROTOCOL = "http://stats.game.example/api/StickmanAndZombie";
	public const string GET_CONFIG = "getConfig";
	public const string ENCRYPT_KEY = "YOUR_ENCRYPT_KEY";

	public enum API
	{
		get_config = 1,
		Win_Lose_Tracking = 2,
		Weapon_Used_Tracking = 3,
		Goldpack_Bought_Tracking = 4,
		Weapon_Bought_Tracking = 5,
	}

	public enum CMD_CODE
	{
		Unknown = 0,
		WinLoseTracking = 5,
		WeaponUsedTracking = 10,
		GoldpackBoughtTracking =15,
		WeaponBoughtTracking = 20,
		
	}
}
