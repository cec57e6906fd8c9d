/*
 * Fires the thunder gun. OnAttack shows this object and its bullet effect, then casts a
 * fixed-length 2D ray left or right from a point in front of the player and gives electric-shock
 * damage to the first monster or boss it hits. OnCancelAttack hides both again, and isDischarging
 * reports the effect's state. The gun model is fetched from GameManager in Start and again on
 * every attack, so the damage always comes from the current gun data.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerThunderGun : MonoBehaviour {
	public ThunderBulletEffect bulletEffect;
	public ModelGun modelGun;
	public LayerMask layerCast;
	bool isAttackLeft;
	/// <summary>
	/// Ray origins in local space, one unit ahead and 0.3 up, mirrored for the left side;
	/// TransformPoint maps them through this object's position, rotation and scale.
	/// </summary>
	Vector3 startPosRight = new Vector3(1f, 0.3f, 0f);
	Vector3 startPosLeft = new Vector3(-1f, 0.3f, 0f);
	/// <summary>
	/// Ray length in world units, so targets further than 4 units away are never shocked.
	/// </summary>
	float distance = 4f;

	void Start () {
		modelGun = GameManager.Instance.OnGetPlayerGun (GameSupport.PLAYER_ARMS.THUNDER_GUN);
	}

	public bool isDischarging{
		get {
			return bulletEffect.isDischarging;
		}
	}

	public void OnAttack(bool isLeft, Vector3 startPos){
		isAttackLeft = isLeft;
		gameObject.SetActive (true);
		modelGun = GameManager.Instance.OnGetPlayerGun (GameSupport.PLAYER_ARMS.THUNDER_GUN);
		bulletEffect.gameObject.SetActive (true);
		bulletEffect.OnAttack (isLeft, startPos);
		if (isLeft) {
			Ray2D ray = new Ray2D (transform.TransformPoint(startPosLeft), Vector2.left);
			RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, distance, layerCast);
			// Only the first collider on layerCast within range counts; a MonsterHandle is checked
			// before a BossHandle, and any other hit deals no damage.
			if (hit.collider != null) {
				MonsterHandle monster = hit.transform.GetComponent<MonsterHandle> ();
				if (monster != null) {
					monster.OnElectricShocking (modelGun.modelBullet.damage, true);
				} else {
					BossHandle boss = hit.transform.GetComponent<BossHandle> ();
					if (boss != null) {
						boss.OnElectricShocking (modelGun.modelBullet.damage, true);
					}
				}
			}
		} else {
			Ray2D ray = new Ray2D (transform.TransformPoint(startPosRight), Vector2.right);
			RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction, distance, layerCast);
			if (hit.collider != null) {
				MonsterHandle monster = hit.transform.GetComponent<MonsterHandle> ();
				if (monster != null) {
					monster.OnElectricShocking (modelGun.modelBullet.damage, true);
				} else {
					BossHandle boss = hit.transform.GetComponent<BossHandle> ();
					if (boss != null) {
						boss.OnElectricShocking (modelGun.modelBullet.damage, true);
					}
				}
			}
		}
	}
	public void OnCancelAttack(){
		bulletEffect.gameObject.SetActive (false);
		gameObject.SetActive (false);
	}
}
