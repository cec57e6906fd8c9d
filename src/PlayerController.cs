/*
 * The player in the gameplay scene. It keeps the held arm and the body and leg states, the attack
 * side, flags and press counts that the animations read and write, and routes every state change
 * to whichever animation is shown: the stickman (PlayerAnimation) or the iron mech
 * (PlayerIronAnimation). The animations call back here to fire: bullets are cast along the facing
 * side and hit the first monsters or bosses in their way; the sword, fire gun and thunder gun work
 * through their own objects. The attack button, the HUD's arm slots and the mech button are its
 * input.
 */
using UnityEngine;
using GameSupport;

public class PlayerController : MonoBehaviour {
	public static PlayerController Instance { get; private set; }

	public PLAYER_ARMS playerArms = PLAYER_ARMS.SWORD;
	public PLAYER_BODY_STATE playerBodyState = PLAYER_BODY_STATE.APPEAR;
	public PLAYER_LEG_STATE playerLegState = PLAYER_LEG_STATE.APPEAR;
	public PLAYER_SKIN playerSkin = PLAYER_SKIN.NARUTO;
	public ModelPlayer modelPlayer;

	public bool isAttacking;
	public bool isAttackLeft;
	public bool isAttackRight;
	/// <summary>
	/// Presses made while an attack of that side is playing; the sword's combo goes on to hit2 from
	/// 1 and to hit3 from 2.
	/// </summary>
	public int countAttackLeft;
	public int countAttackRight;

	public PlayerAnimation playerAnimation;
	public PlayerIronAnimation playerIronAnimation;
	public PlayerSword playerSword;
	public PlayerFireGun playerFireGun;
	public PlayerThunderGun playerThunderGun;
	public GameObject prefabCartouche;
	/// <summary>
	/// Layers the bullets hit.
	/// </summary>
	public LayerMask layerCast;

	const float DISTANCE_MOVE_SWORD = 0.2f;
	private bool isIronMan;

	void Awake(){
		Instance = this;
		modelPlayer = DataManager.OnGetModelPlayerDefault();
		GameManager.Instance.gameState = GAME_STATE.NONE;
	}

	private bool isLeft {
		get { return isIronMan ? playerIronAnimation.isLeft : playerAnimation.isLeft; }
	}

	#region input
	/// <summary>
	/// The attack button's press: starts the attack of that side, or, while it is playing, counts
	/// the press. Ignored until the game is playing and while control is locked.
	/// </summary>
	public void OnPressAttack(bool isLeft){
		if (GameManager.Instance.gameState != GAME_STATE.PLAYING || GamePlayUIHandle.Instance.isLockControl)
			return;
		isAttacking = true;
		PLAYER_BODY_STATE state = isLeft ? PLAYER_BODY_STATE.ATTACK_LEFT : PLAYER_BODY_STATE.ATTACK_RIGHT;
		if (playerBodyState == state) {
			if (isLeft)
				countAttackLeft++;
			else
				countAttackRight++;
			return;
		}
		isAttackLeft = isLeft;
		isAttackRight = !isLeft;
		countAttackLeft = 0;
		countAttackRight = 0;
		OnSetAnimationLeg(isLeft ? PLAYER_LEG_STATE.ATTACK_LEFT : PLAYER_LEG_STATE.ATTACK_RIGHT);
		OnSetAnimationBody(state);
	}

	/// <summary>
	/// The attack button's release; looping attacks stop at the end of their pass.
	/// </summary>
	public void OnReleaseAttack(){
		isAttacking = false;
	}

	/// <summary>
	/// A HUD arm slot's tap: the old arm's drop plays, then the new arm's pickup; control stays
	/// locked until the pickup ends. The mech holds only the sword and the gatling gun.
	/// </summary>
	public void OnChangeArm(PLAYER_ARMS arm){
		if (arm == PLAYER_ARMS.NONE || arm == playerArms || GameManager.Instance.gameState != GAME_STATE.PLAYING || GamePlayUIHandle.Instance.isLockControl)
			return;
		if (isIronMan && arm != PLAYER_ARMS.SWORD && arm != PLAYER_ARMS.GATLING_GUN)
			return;
		GamePlayUIHandle.Instance.OnLockJoyStick();
		OnCancelBurningMonster();
		OnCancelDisChargingMonster();
		PLAYER_ARMS oldArm = playerArms;
		playerArms = arm;
		if (isIronMan)
			playerIronAnimation.OnDropArm(arm);
		else
			playerAnimation.OnDropArm(oldArm);
	}

	/// <summary>
	/// The mech button: the stickman hides and the mech comes in facing the same way, holding the
	/// sword unless the gatling gun is in hand.
	/// </summary>
	public void OnShowPlayerIronAnimation(){
		if (isIronMan || GameManager.Instance.gameState != GAME_STATE.PLAYING)
			return;
		isIronMan = true;
		OnCancelBurningMonster();
		OnCancelDisChargingMonster();
		if (playerArms != PLAYER_ARMS.GATLING_GUN)
			playerArms = PLAYER_ARMS.SWORD;
		playerAnimation.OnHide();
		playerIronAnimation.OnShow(playerAnimation.OnGetSortingLayerBody(), playerAnimation.OnGetSortingLayerLeg(), playerAnimation.isLeft);
	}
	#endregion

	#region animation
	public void OnSetAnimationBody(PLAYER_BODY_STATE state){
		playerBodyState = state;
		if (isIronMan)
			playerIronAnimation.OnSetAnimationBody(state);
		else
			playerAnimation.OnSetAnimationBody(state);
	}

	public void OnSetAnimationLeg(PLAYER_LEG_STATE state){
		playerLegState = state;
		if (isIronMan)
			playerIronAnimation.OnSetAnimationLeg(state);
		else
			playerAnimation.OnSetAnimationLeg(state);
	}

	public int OnGetSortingLayerBody(){
		return isIronMan ? playerIronAnimation.OnGetSortingLayerBody() : playerAnimation.OnGetSortingLayerBody();
	}

	/// <summary>
	/// The mech is gone: the stickman shows again, facing the way the mech faced. The mech's death
	/// states are not his: he comes back idle, even with the attack button held.
	/// </summary>
	public void OnShowPlayerAnimation(){
		isIronMan = false;
		bool left = playerIronAnimation.isLeft;
		playerLegState = left ? PLAYER_LEG_STATE.IDE_LEFT : PLAYER_LEG_STATE.IDE_RIGHT;
		playerBodyState = left ? PLAYER_BODY_STATE.IDE_LEFT : PLAYER_BODY_STATE.IDE_RIGHT;
		playerAnimation.OnShow(playerAnimation.OnGetSortingLayerBody(), playerAnimation.OnGetSortingLayerLeg(), left);
	}

	public void OnUseNewArmSuccess(bool isLeft){
		OnSetAnimationLeg(isLeft ? PLAYER_LEG_STATE.IDE_LEFT : PLAYER_LEG_STATE.IDE_RIGHT);
		OnSetAnimationBody(isLeft ? PLAYER_BODY_STATE.IDE_LEFT : PLAYER_BODY_STATE.IDE_RIGHT);
		GamePlayUIHandle.Instance.OnUnLockControl();
	}
	#endregion

	#region attack
	public void OnCreateBullet(Vector3 position){
		onShoot(position, GameManager.Instance.OnGetModelBullet(playerArms), playerArms);
	}

	public void OnCreateBulletIron(Vector3 position){
		onShoot(position, GameManager.Instance.OnGetModelBullet(PLAYER_ARMS.GATLING_GUN), PLAYER_ARMS.GATLING_GUN);
	}

	/// <summary>
	/// A bullet flies along the facing side up to its distance and hits the first living monsters
	/// or bosses in its way, up to its countHit, each with an explosion where it hits.
	/// </summary>
	private void onShoot(Vector3 position, ModelBullet modelBullet, PLAYER_ARMS arm){
		bool left = isLeft;
		RaycastHit2D[] hits = Physics2D.RaycastAll(position, left ? Vector2.left : Vector2.right, modelBullet.distance, layerCast);
		int countHit = 0;
		for (int i = 0; i < hits.Length && countHit < modelBullet.countHit; i++) {
			MonsterHandle monster = hits[i].transform.GetComponent<MonsterHandle>();
			BossHandle boss = hits[i].transform.GetComponent<BossHandle>();
			if (monster != null && monster.modelMonster.hp.get() > 0)
				monster.OnHit(modelBullet.damage, !left, arm);
			else if (boss != null && boss.modelMonster.hp.get() > 0)
				boss.OnHit(modelBullet.damage, !left, arm);
			else
				continue;
			countHit++;
			EffectManager.Instance.OnExplosion(BULLET_TYPE.BOW, hits[i].point, OnGetSortingLayerBody());
		}
	}

	/// <summary>
	/// An empty casing thrown out toward the facing side, gone after a second.
	/// </summary>
	public void OnCreateBuletCartouche(bool isLeft){
		GameObject cartouche = Instantiate(prefabCartouche, transform.position, Quaternion.identity);
		cartouche.transform.localScale = new Vector3(isLeft ? -1 : 1, 1, 1);
		Destroy(cartouche, 1f);
	}

	/// <summary>
	/// The sword's step toward the attack side.
	/// </summary>
	public void OnMoveSword(){
		transform.position = transform.position + (isAttackLeft ? Vector3.left : Vector3.right) * DISTANCE_MOVE_SWORD;
	}

	/// <summary>
	/// Starts the sword's sweep, which damages what it crosses.
	/// </summary>
	public void OnDetectMonster(){
		playerSword.gameObject.SetActive(true);
	}

	public void OnBurningMonster(Vector3 position){
		playerFireGun.OnSetData(GameManager.Instance.OnGetModelBullet(PLAYER_ARMS.FIRE_GUN));
		playerFireGun.OnAttack(isLeft, position);
	}

	public void OnCancelBurningMonster(){
		playerFireGun.OnCancleAttack();
	}

	public void OnDisChargingMonster(Vector3 position){
		playerThunderGun.OnAttack(isLeft, position);
	}

	public void OnCancelDisChargingMonster(){
		playerThunderGun.OnCancelAttack();
	}

	/// <summary>
	/// The butcher's hook caught the player: it pulls the player to the hook.
	/// </summary>
	public void OnGetButcherHook(Transform hook){
		transform.position = new Vector3(hook.position.x, transform.position.y, transform.position.z);
	}
	#endregion

	#region game
	public void OnStartGame(){
		GameManager.Instance.gameState = GAME_STATE.PLAYING;
		GamePlayUIHandle.Instance.OnUnLockControl();
	}

	public void OnGameWin(){
		GameManager.Instance.gameState = GAME_STATE.WIN;
	}

	public void OnGameOver(){
		GameManager.Instance.gameState = GAME_STATE.GAMEOVER;
		Debug.Log("Game over");
	}
	#endregion
}
