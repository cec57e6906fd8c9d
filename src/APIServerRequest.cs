/*
 * Describes one request to the stats server and routes its result back to an INetworkHandler. The
 * constructor sets the base address, API id and GET or POST type, creates an empty Inputs table,
 * and then subscribes the handler's eight Ok and Fail methods to private callbacks. When the
 * request finishes, HandleResponse chooses the callback by ApiName and by whether the WWW reported
 * an error, and passes the WWW itself as the data. Url, Type and Inputs are exposed to whoever
 * builds and sends the request.
 */
using System.Collections;
using UnityEngine;

public class APIServerRequest {
	private string url;
	private APIConstant.API apiName;
	private bool isComplete = false;
	private INetworkHandler handler;
	private TypeRequest type;
	/// <summary>
	/// Starts empty and is reachable only through Inputs, so any request parameters are added by
	/// the code holding the request.
	/// </summary>
	private Hashtable inputs;

	public enum TypeRequest
	{
		GET,
		POST
	}

	public APIServerRequest(APIConstant.API api, TypeRequest typeRequest, INetworkHandler handler)
	{
		apiName = api;
		// Every request starts at the base PROTOCOL address; the Url setter can replace it
		// afterwards.
		url = APIConstant.PROTOCOL;
		type = typeRequest;
		this.handler = handler;
		inputs = new Hashtable ();
		// The callbacks must be bound before any response arrives, because the Handle_ methods
		// invoke them directly, and a null delegate would throw.
		RegisterHandler ();
	}
	#region Propeties
	public string Url{
		set{ url = value;}
		get{ return url;}
	}
	public APIConstant.API ApiName
	{
		get { return this.apiName; }
	}
	public bool IsComplete{
		set{ isComplete = value;}
		get{ return isComplete ;}
	}
	public TypeRequest Type{
		get { return this.type; }
	}

	public INetworkHandler Handler{
		get { return this.handler; }
	}
	public Hashtable Inputs{
		get { return inputs; }

	}
	#endregion

	#region Register function to handle respone and error
	public delegate void EventCallback(object data);

	private EventCallback HandleWinLoseTrackingOk;
	private EventCallback HandleWinLoseTrackingFail;

	private EventCallback HandleWeaponUsedTrackingOk;
	private EventCallback HandleWeaponUsedTrackingFail;

	private EventCallback HandleGoldpackBoughtTrackingOk;
	private EventCallback HandleGoldpackBoughtTrackingFail;

	private EventCallback HandleWeaponBoughtTrackingOk;
	private EventCallback HandleWeaponBoughtTrackingFail;

	/// <summary>
	/// Each call adds another subscription, so calling this again after the constructor makes every
	/// handler method run once more per response.
	/// </summary>
	public void RegisterHandler ()
	{
		//Reg Handle Win Lose CMD
		HandleWinLoseTrackingOk += handler.OnWinLoseTrackingOk;
		HandleWinLoseTrackingFail += handler.OnWinLoseTrackingFail;

		//Reg Handle Weapon Used CMD
		HandleWeaponUsedTrackingFail += handler.OnWeaponUsedTrackingFail;
		HandleWeaponUsedTrackingOk += handler.OnWeaponUsedTrackingOk;

		//Reg Handle Goldpack Bought CMD
		HandleGoldpackBoughtTrackingFail += handler.OnGoldpackBoughtTrackingFail;
		HandleGoldpackBoughtTrackingOk += handler.OnGoldpackBoughtTrackingOk;

		//Reg Handle Weapon Bought CMD
		HandleWeaponBoughtTrackingFail += handler.OnWeaponBoughtTrackingFail;
		HandleWeaponBoughtTrackingOk += handler.OnWeaponBoughtTrackingOk;

	}

	public void UnRegisterHandler ()
	{
	}

	#endregion
	public void TimeOut ()
	{
	}



	/// <summary>
	/// Handles the response.
	/// </summary>
	//Handle response from server
	public void HandleResponse (WWW www)
	{

		// get_config has no case, so its response reaches no handler method.
		switch (this.ApiName) {
		case APIConstant.API.Goldpack_Bought_Tracking:
			{
				Handle_Goldpack_Bought_Tracking (www);
				break;
			}
		case APIConstant.API.Weapon_Bought_Tracking:
			{
				Handl_Weapon_Bought_Tracking (www);
				break;
			}
		case APIConstant.API.Weapon_Used_Tracking:
			{
				Handle_Weapon_Used_Tracking (www);
				break;
			}
		case APIConstant.API.Win_Lose_Tracking:
			{
				Handle_Win_Lose_Tracking (www);
				break;
			}
		}
	}

	public void Handle_Weapon_Used_Tracking (WWW www)
	{
		// A null or empty error string counts as success; in both cases the handler gets the whole
		// WWW, so it can read either the body or the error text.
		if (string.IsNullOrEmpty (www.error)) {
			HandleWeaponUsedTrackingOk (www);
		} else {
			HandleWeaponUsedTrackingFail (www);
		}
	}

	public void Handle_Win_Lose_Tracking (WWW www)
	{
		if (string.IsNullOrEmpty (www.error)) {
			HandleWinLoseTrackingOk (www);
		} else {
			HandleWinLoseTrackingFail (www);
		}
	}

	public void Handle_Goldpack_Bought_Tracking (WWW www)
	{
		if (string.IsNullOrEmpty (www.error)) {
			HandleGoldpackBoughtTrackingOk (www);
		} else {
			HandleGoldpackBoughtTrackingFail (www);
		}
	}

	public void Handl_Weapon_Bought_Tracking (WWW www)
	{
		if (string.IsNullOrEmpty (www.error)) {
			HandleWeaponBoughtTrackingOk (www);
		} else {
			HandleWeaponBoughtTrackingFail (www);
		}
	}
}
