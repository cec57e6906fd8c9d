/*
 * Plays the game's sound effects by name through one AudioSource, and stops the background music
 * of another when asked. Sounds are loaded from Resources/Sounds.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public static SoundManager Instance { get; private set; }

	public AudioSource sfxSource;
	public AudioSource bgmSource;

	void Awake(){
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	public void OnPlaySFX(string name, float volume = 1f){
		sfxSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + name), volume);
	}

	/// <summary>
	/// Stops the music only when the named track is the one playing.
	/// </summary>
	public void OnStopBGM(string name){
		if (bgmSource.isPlaying && bgmSource.clip == Resources.Load<AudioClip>("Sounds/" + name))
			bgmSource.Stop();
	}
}
