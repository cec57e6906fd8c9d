/*
 * Receives the result of each stats request: APIServerRequest calls the Ok callback of its API, or
 * the Fail one when the request reported an error, passing the finished WWW.
 */
public interface INetworkHandler {
	void OnWinLoseTrackingOk(object data);
	void OnWinLoseTrackingFail(object data);
	void OnWeaponUsedTrackingOk(object data);
	void OnWeaponUsedTrackingFail(object data);
	void OnGoldpackBoughtTrackingOk(object data);
	void OnGoldpackBoughtTrackingFail(object data);
	void OnWeaponBoughtTrackingOk(object data);
	void OnWeaponBoughtTrackingFail(object data);
}
