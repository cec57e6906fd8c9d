/*
 * Sends the game's tracking reports to the stats server. Each Post builds an APIServerRequest for
 * its API with the report's values and its CMD_CODE in Inputs, posts them as a form to the base
 * address, marks the request complete and lets it route the finished WWW to the handler.
 */
using System.Collections;
using UnityEngine;

public class NetworkManager : MonoBehaviour {
	public static NetworkManager Instance { get; private set; }

	/// <summary>
	/// The stats server's address, set on the component in the scene.
	/// </summary>
	[SerializeField] string url = APIConstant.PROTOCOL;

	void Awake(){
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	public void PostWinLoseTracking(INetworkHandler handler, APIConstant.API api, int map, int level, bool isWin){
		APIServerRequest request = onCreateRequest(handler, api, APIConstant.CMD_CODE.WinLoseTracking);
		request.Inputs["map"] = map;
		request.Inputs["level"] = level;
		request.Inputs["isWin"] = isWin;
		onSendRequest(request);
	}

	public void PostWeaponUsedTracking(INetworkHandler handler, APIConstant.API api, int map, int level, string weapon){
		APIServerRequest request = onCreateRequest(handler, api, APIConstant.CMD_CODE.WeaponUsedTracking);
		request.Inputs["map"] = map;
		request.Inputs["level"] = level;
		request.Inputs["weapon"] = weapon;
		onSendRequest(request);
	}

	public void PostGoldpackBoughtTraking(INetworkHandler handler, APIConstant.API api, string pack){
		APIServerRequest request = onCreateRequest(handler, api, APIConstant.CMD_CODE.GoldpackBoughtTracking);
		request.Inputs["pack"] = pack;
		onSendRequest(request);
	}

	public void PostWeaponBoughtTracking(INetworkHandler handler, APIConstant.API api, bool isSale, int weapon){
		APIServerRequest request = onCreateRequest(handler, api, APIConstant.CMD_CODE.WeaponBoughtTracking);
		request.Inputs["isSale"] = isSale;
		request.Inputs["weapon"] = weapon;
		onSendRequest(request);
	}

	private APIServerRequest onCreateRequest(INetworkHandler handler, APIConstant.API api, APIConstant.CMD_CODE cmd){
		APIServerRequest request = new APIServerRequest(api, APIServerRequest.TypeRequest.POST, handler);
		request.Inputs["cmd"] = (int)cmd;
		return request;
	}

	private void onSendRequest(APIServerRequest request){
		request.Url = url;
		StartCoroutine(onSend(request));
	}

	IEnumerator onSend(APIServerRequest request){
		WWW www;
		if (request.Type == APIServerRequest.TypeRequest.POST) {
			WWWForm form = new WWWForm();
			foreach (DictionaryEntry input in request.Inputs)
				form.AddField(input.Key.ToString(), input.Value.ToString());
			www = new WWW(request.Url, form);
		} else {
			www = new WWW(request.Url);
		}
		yield return www;
		request.IsComplete = true;
		request.HandleResponse(www);
	}
}
