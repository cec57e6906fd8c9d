/*
 * Reports game statistics. Each Post method passes itself to NetworkManager as the handler, along
 * with the matching API id and the event's values. The paired Ok and Fail callbacks, which
 * APIServerRequest invokes, only log the result. Instance finds the APIController in the scene on
 * first use and caches it, so one must exist in the scene.
 */
using UnityEngine;

public class APIController : MonoBehaviour ,INetworkHandler{
	private static APIController instance;	
	public static APIController Instance
	{
		get{
			// The scene is searched only while the cached reference is null, for example on first
			// access or after the cached object has been destroyed.
			if(instance == null){
				instance = GameObject.FindObjectOfType<APIController>();
			}
			return instance;
		}
	}
	public void PostGameResult(int map, int level, bool isWin)
	{	
		NetworkManager.Instance.PostWinLoseTracking(this, APIConstant.API.Win_Lose_Tracking,map, level, isWin);
	}
		
	public void OnWinLoseTrackingOk (object data)
	{
		// data is the finished request's WWW object, passed through by APIServerRequest.
		Debug.Log ("OnWinLoseTrackingOk" + data.ToString ());
	}

	public void OnWinLoseTrackingFail (object data)
	{
		Debug.Log ("OnWinLoseTrackingFail" + data.ToString ());
	}

	public void PostWeaponUsedTracking(int map, int level, string weapon)
	{
		NetworkManager.Instance.PostWeaponUsedTracking(this, APIConstant.API.Weapon_Used_Tracking, map, level, weapon);
	}


	public void OnWeaponUsedTrackingOk (object data)
	{
		Debug.Log ("OnWeaponUsedTrackingOk" + data.ToString ());
	}

	public void OnWeaponUsedTrackingFail (object data)
	{
		Debug.Log ("OnWeaponUsedTrackingFail" + data.ToString ());
	}


	public void PostGoldpackBoughtTracking(string pack)
	{
		NetworkManager.Instance.PostGoldpackBoughtTraking(this, APIConstant.API.Goldpack_Bought_Tracking, pack);
	}


	public void OnGoldpackBoughtTrackingOk (object data)
	{
		Debug.Log ("OnGoldpackBoughtTrakingOk" + data.ToString ());
	}

	public void OnGoldpackBoughtTrackingFail (object data)
	{
		Debug.Log ("OnGoldpackBoughtTrakingFail" + data.ToString ());
	}

	public void PostWeaponBoughtTracking(bool isSale, int weapon)
	{
		// The API id passed here decides which of this class's callbacks receives the response.
		NetworkManager.Instance.PostWeaponBoughtTracking(this, APIConstant.API.Weapon_Bought_Tracking, isSale, weapon);
	}


	public void OnWeaponBoughtTrackingOk (object data)
	{
		Debug.Log ("OnWeaponBoughtTrackingOk" + data.ToString ());
	}

	public void OnWeaponBoughtTrackingFail (object data)
	{
		Debug.Log ("OnWeaponBoughtTrackingFail" + data.ToString ());
	}

}
