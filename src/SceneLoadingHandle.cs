/*
 * Loads a scene in the background: OnLoadingSceneAsync starts the load held back from activation
 * and calls back once the scene is ready, and OnSwitchScene then makes it the active scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoadingHandle : MonoBehaviour {
	public static SceneLoadingHandle Instance { get; private set; }

	private AsyncOperation asyncOperation;

	void Awake(){
		if (Instance == null)
			Instance = this;
	}

	public void OnLoadingSceneAsync(string sceneName, Action onLoaded){
		StartCoroutine(onLoadingScene(sceneName, onLoaded));
	}

	IEnumerator onLoadingScene(string sceneName, Action onLoaded){
		asyncOperation = SceneManager.LoadSceneAsync(sceneName);
		asyncOperation.allowSceneActivation = false;
		// Unity stops the progress at 0.9 while activation is held back.
		while (asyncOperation.progress < 0.9f)
			yield return null;
		onLoaded();
	}

	public void OnSwitchScene(){
		asyncOperation.allowSceneActivation = true;
	}
}
