/*
 * Starts with its collider off; on collision with a Player-tagged object it hands its transform to
 * PlayerController, disables itself and flags the catch until ResetIsGetPlayer clears it.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class HookController : MonoBehaviour {

	private Collider2D _collider2D;

	private BoneFollower boneFollower;

	private bool isGetPlayer = false;

	// Use this for initialization
	void Start () {
		_collider2D = GetComponent<Collider2D> ();
		boneFollower = GetComponent<BoneFollower> ();
		boneFollower.followBoneRotation = false;
		_collider2D.enabled = false;
	}

	void OnTriggerEnter2D(Collider2D other){
		if (other.tag == "Player") {
			_collider2D.enabled = false;
			PlayerController.Instance.OnGetButcherHook (this.gameObject.transform);
		}
	}

	void OnCollisionEnter2D(Collision2D other){
		if (other.collider.tag == "Player") {
			PlayerController.Instance.OnGetButcherHook (this.gameObject.transform);
			// Turning the collider off keeps further contacts from handing the hook over again.
			_collider2D.enabled = false;
			isGetPlayer = true;
		}
	}

	public bool IsGetPlayer(){
		return isGetPlayer;
	}

	public void ResetIsGetPlayer(){
		isGetPlayer = false;
		// Zero local rotation is the neutral pose, since bone rotation and skeleton flip are no
		// longer followed.
		this.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		boneFollower.followBoneRotation = false;
		boneFollower.followSkeletonFlip = false;
	}
}
