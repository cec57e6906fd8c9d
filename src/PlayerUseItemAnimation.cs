/*
 * Plays a one-shot Spine item-use animation (HP, speed, strong or bullet) and hides the object
 * when it ends. OnSetLayer activates the object and draws it just above the given sorting order,
 * and the completion listener added in Start deactivates it again once the animation has run.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class PlayerUseItemAnimation : MonoBehaviour {
	[SpineAnimation]
	public string animationNameUseHP;
	[SpineAnimation]
	public string animationNameUseSpeed;
	[SpineAnimation]
	public string animationNameUseStrong;
	[SpineAnimation]
	public string animationNameUseBullet;
	[SpineAnimation]
	public string animationNameNone;
	SkeletonAnimation skeletonAnimation;
	MeshRenderer meshRenderer;

	void Awake(){
		skeletonAnimation = GetComponent<SkeletonAnimation> ();
		meshRenderer = GetComponent<MeshRenderer> ();
	}

	void Start () {
		// The listener is added once, when the object first becomes active, so it stays attached
		// across later hide and show cycles.
		skeletonAnimation.state.Complete += onCompleteEvent;
	}

	/// <summary>
	/// Set layer an show.
	/// </summary>
	/// <param name="_sortingOrder">Sorting order.</param>
	public void OnSetLayer(int _sortingOrder){
		gameObject.SetActive (true);
		meshRenderer.sortingOrder = _sortingOrder + 1;
	}

	public void OnPlayUseBullet(){
		onPlayAnimation (animationNameUseBullet);
	}

	public void OnPlayUseHP(){
		onPlayAnimation (animationNameUseHP);
	}

	public void OnPlayUseSpeed(){
		onPlayAnimation (animationNameUseSpeed);
	}

	public void OnPlayUseStrong(){
		onPlayAnimation (animationNameUseStrong);
	}

	void onCompleteEvent(Spine.TrackEntry trackEntry){
		// The object is hidden only when nothing is queued after the finished animation.
		if (trackEntry.Next == null) {
			gameObject.SetActive (false);
		}
	}

	void onPlayAnimation(string animationName){
		// Track 0 without looping replaces whatever is playing there, so Complete fires once at
		// the end.
		skeletonAnimation.state.SetAnimation (0, animationName, false);
	}
}
