/*
 * Boot screen. After waiting for one end of frame, it asks SceneLoadingHandle to load "2.Home"
 * when the saved "Story" int is nonzero, or "5.Story" otherwise, with a callback that calls
 * OnSwitchScene.
 */
using UnityEngine;
using System.Collections;
using GameSupport;

public class UILoadingHandle : MonoBehaviour {
	public static UILoadingHandle Instance { get; private set; }
	void Awake()
    {
		if(Instance == null)
			Instance = this;
	}
	IEnumerator Start(){
		yield return new WaitForEndOfFrame ();
		if (GameSupportUI.OnGetIntPlayerPrefs("Story") != 0)
		{
			SceneLoadingHandle.Instance.OnLoadingSceneAsync ("2.Home", () => {
				SceneLoadingHandle.Instance.OnSwitchScene ();
			});
		}else{
			SceneLoadingHandle.Instance.OnLoadingSceneAsync ("5.Story", () => {
				SceneLoadingHandle.Instance.OnSwitchScene ();
			});
		}
	}

}
