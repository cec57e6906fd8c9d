/*
 * Runs one sword sweep each time the object is enabled. A ray from the sword's position starts
 * pointing up and turns 9 degrees per frame toward the attack side, and whatever it crosses within
 * reach and close in height is damaged and pushed back. OnEnable reads the side and reach from the
 * controller's body state and skin, Update turns the ray, and onCastObject applies hits and may
 * end the sweep early by deactivating the object.
 */
using UnityEngine;

public class PlayerSword : MonoBehaviour
{
    public LayerMask layerCast;
    Ray2D ray;
    /// <summary>
    /// Turn per frame and the angle that ends the sweep. Starting from 0, the angle runs 9, 18, ...
    /// 90, and on the eleventh frame, at 99, it passes the limit.
    /// </summary>
    const float SPEED_ROTATION = 9f;
    const float MAX_DEGREE = 90f;
    /// <summary>
    /// Set back to 0 on each activation, so a sweep cut short by a hit still starts upright.
    /// </summary>
    float degree;
    float deltaY;
    bool isAttackRight = true;
    float RAY_LENGHT = 2f;

    void OnEnable()
    {
        degree = 0f;
        // If the body state is neither attack state, the position and side from the last sweep are
        // kept.
        if (PlayerController.Instance.playerBodyState == GameSupport.PLAYER_BODY_STATE.ATTACK_LEFT)
        {
            transform.localPosition = new Vector3(-0.5f, 0f, 0f);
            isAttackRight = false;
        }
        else if (PlayerController.Instance.playerBodyState == GameSupport.PLAYER_BODY_STATE.ATTACK_RIGHT)
        {
            transform.localPosition = new Vector3(+0.5f, 0f, 0f);
            isAttackRight = true;
        }

        // Reach and height tolerance depend on the skin: NARUTO gets a 2-unit ray and 0.75
        // tolerance, other skins get 4 units and 1.3.
        if (PlayerController.Instance.playerSkin == GameSupport.PLAYER_SKIN.NARUTO)
        {
            RAY_LENGHT = 2f;
            deltaY = 0.75f;
        }
        else
        {
            RAY_LENGHT = 4f;
            deltaY = 1.3f;
        }
    }

    void Update()
    {
        if(GameManager.Instance.gameState == GameSupport.GAME_STATE.PLAYING)
        {
            ray = new Ray2D(transform.position, Vector3.up);

            if (isAttackRight)
            {
                degree += SPEED_ROTATION;
            }
            else
            {
                degree += -SPEED_ROTATION;
            }
            // Rotating about Vector3.back turns a positive angle clockwise, so up swings toward +x
            // for a right attack and toward -x for a negative angle; at 90 degrees the ray lies
            // flat along the attack side.
            ray.direction = Quaternion.AngleAxis(degree, Vector3.back) * ray.direction;

            Debug.DrawRay(ray.origin, ray.direction * RAY_LENGHT, Color.red);
            // The cast still runs on the frame that ends the sweep.
            if (Mathf.Abs(degree) > MAX_DEGREE)
            {
                degree = 0f;
                gameObject.SetActive(false);
            }

            onCastObject(ray);
        }
    }

    void onCastObject(Ray2D ray)
    {
        // Any hit on layerCast ends the sweep at the bottom of this block, unless a living monster
        // returns first.
        RaycastHit2D[] results = Physics2D.RaycastAll(ray.origin, ray.direction * RAY_LENGHT, RAY_LENGHT, layerCast);
        if (results.Length > 0)
        {
            for (int i = 0; i < results.Length; i++)
            {
                if (results[i].collider != null)
                {
                    Vector3 pos = results[i].transform.position;
                    // Hits whose position differs from the sword's in height by deltaY or more are
                    // skipped, monsters and bosses alike.
                    if (Mathf.Abs(pos.y - transform.position.y) < deltaY)
                    {
                        MonsterHandle monster = results[i].transform.GetComponent<MonsterHandle>();
                        // Only a monster with hp above 0 is handled here; a dead one falls through
                        // to the boss check.
                        if (monster != null && monster.modelMonster.hp.get() > 0)
                        {
                            // The knockback side comes from the controller's isAttackLeft, not
                            // from this sweep's own isAttackRight.
                            if (PlayerController.Instance.isAttackLeft)
                            {
                                int damage = 0;
                                // NARUTO damage is the sword model's damage plus the player's
                                // strong value, truncated to int. Other skins deal ten times the
                                // sword base damage, so a base of 5 gives 50.
                                if (PlayerController.Instance.playerSkin == GameSupport.PLAYER_SKIN.NARUTO)
                                {
                                    damage = (int)(GameManager.Instance.modelSword.damage + PlayerController.Instance.modelPlayer.strong.get());
                                }
                                else
                                {
                                    damage = (DataManager.OnGetBaseDamage(GameSupport.PLAYER_ARMS.SWORD) * 10);
                                }

                                // Bats and monsters still in an appear state take no damage or
                                // push, but they still end the cast below.
                                if(monster.modelMonster.type != GameSupport.MONSTER_TYPE.BAT && monster.monsterState != GameSupport.MONSTER_STATE.APPEAR_LEFT && monster.monsterState != GameSupport.MONSTER_STATE.APPEAR_RIGHT)
                                {
                                    monster.OnHit(damage, false, GameSupport.PLAYER_ARMS.SWORD);
                                    // Damaged monsters are pushed 0.25 units toward the attack
                                    // side; bosses below move only 0.1.
                                    monster.transform.position = monster.transform.position + Vector3.left * 0.25f;
                                    EffectManager.Instance.OnExplosion(GameSupport.BULLET_TYPE.BOW, monster.transform.position, PlayerController.Instance.OnGetSortingLayerBody());
                                }
                                
                            }
                            else
                            {
                                int damage = 0;
                                if (PlayerController.Instance.playerSkin == GameSupport.PLAYER_SKIN.NARUTO)
                                {
                                    damage = (int)(GameManager.Instance.modelSword.damage + PlayerController.Instance.modelPlayer.strong.get());
                                }
                                else {
                                    damage = (DataManager.OnGetBaseDamage(GameSupport.PLAYER_ARMS.SWORD) * 10);
                                }

                                if (monster.modelMonster.type != GameSupport.MONSTER_TYPE.BAT && monster.monsterState != GameSupport.MONSTER_STATE.APPEAR_LEFT && monster.monsterState != GameSupport.MONSTER_STATE.APPEAR_RIGHT)
                                {
                                    monster.OnHit(damage, true, GameSupport.PLAYER_ARMS.SWORD);
                                    monster.transform.position = monster.transform.position + Vector3.right * 0.25f;
                                    EffectManager.Instance.OnExplosion(GameSupport.BULLET_TYPE.BOW, monster.transform.position, PlayerController.Instance.OnGetSortingLayerBody());
                                }
                                    
                            }
                            // A living monster ends this frame's cast without deactivating the
                            // sword, so the sweep keeps turning and casting on later frames.
                            return;
                        }

                        BossHandle boss = results[i].transform.GetComponent<BossHandle>();
                        if (boss != null && boss.modelMonster.hp.get() > 0)
                        {
                            if (PlayerController.Instance.isAttackLeft)
                            {
                                int damage = 0;
                                if (PlayerController.Instance.playerSkin == GameSupport.PLAYER_SKIN.NARUTO)
                                {
                                    damage = (int)(GameManager.Instance.modelSword.damage + PlayerController.Instance.modelPlayer.strong.get());
                                }
                                else {
                                    damage = (DataManager.OnGetBaseDamage(GameSupport.PLAYER_ARMS.SWORD) * 10);
                                }
                                boss.OnHit(damage, false, GameSupport.PLAYER_ARMS.SWORD);
                                boss.transform.position = boss.transform.position + Vector3.left * 0.1f;
                                EffectManager.Instance.OnExplosion(GameSupport.BULLET_TYPE.BOW, boss.transform.position, PlayerController.Instance.OnGetSortingLayerBody());
                            }
                            else
                            {
                                int damage = 0;
                                if (PlayerController.Instance.playerSkin == GameSupport.PLAYER_SKIN.NARUTO)
                                {
                                    damage = (int)(GameManager.Instance.modelSword.damage + PlayerController.Instance.modelPlayer.strong.get());
                                }
                                else {
                                    damage = (DataManager.OnGetBaseDamage(GameSupport.PLAYER_ARMS.SWORD) * 10);
                                }
                                boss.OnHit(damage, true, GameSupport.PLAYER_ARMS.SWORD);
                                boss.transform.position = boss.transform.position + Vector3.right * 0.1f;
                                EffectManager.Instance.OnExplosion(GameSupport.BULLET_TYPE.BOW, boss.transform.position, PlayerController.Instance.OnGetSortingLayerBody());
                            }
                        }
                    }
                }
            }
            // Reached once the loop finds no living monster among the hits, after any bosses in
            // them have been damaged, so the sweep ends here.
            gameObject.SetActive(false);
        }
    }
}
