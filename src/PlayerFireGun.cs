/*
 * Runs the flamethrower's hit detection while this object is active. Each frame it casts a 3-unit
 * ray from a point just ahead of the holder, in the facing direction, and sets alight every
 * monster or boss it crosses that is not already burning, using the bullet model's damage.
 * OnAttack shows both this object and the visual effect and records the facing. OnCancleAttack
 * hides both again, which stops the per-frame checks.
 */
using UnityEngine;

public class PlayerFireGun : MonoBehaviour
{
    public FireBulletEffect bulletEffect;

    public LayerMask layerCast;
    public bool isAttackLeft = false;
    /// <summary>
    /// Local offsets of the ray origin: 0.65 units to either side and 0.2 up. TransformPoint turns
    /// them into world space every frame, so the origin follows the holder's position and scale.
    /// </summary>
    Vector3 startPosRight = new Vector3(0.65f, 0.2f, 0);
    Vector3 startPosLeft = new Vector3(-0.65f, 0.2f, 0);
    float distance = 3f;

    /// <summary>
    /// Passes through the effect's own burning flag; nothing in this class writes it.
    /// </summary>
    public bool isBurning
    {
        get
        {
            return bulletEffect.isBurning;
        }
    }

    void Update()
    {
        if (isAttackLeft)
        {
            Ray2D ray = new Ray2D(transform.TransformPoint(startPosLeft), Vector2.left);
            // RaycastAll does not stop at the first hit, so every target on the layer mask within
            // 3 units is ignited, not only the nearest.
            RaycastHit2D[] results = Physics2D.RaycastAll(ray.origin, ray.direction, distance, layerCast);
            if (results.Length > 0)
            {
                for (int i = 0; i < results.Length; i++)
                {
                    if (results[i].collider != null)
                    {
                        MonsterHandle monster = results[i].transform.GetComponent<MonsterHandle>();
                        if (monster != null)
                        {
                            // The burning check stops a target that is already alight from being
                            // ignited again on every frame the ray touches it.
                            if (!monster.isBurning)
                            {
                                monster.OnBurning(bulletEffect.modelBullet.damage);
                            }
                        }
                        BossHandle boss = results[i].transform.GetComponent<BossHandle>();
                        if (boss != null)
                        {
                            if (!boss.isBurning)
                            {
                                boss.OnBurning(bulletEffect.modelBullet.damage);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            Ray2D ray = new Ray2D(transform.TransformPoint(startPosRight), Vector2.right);
            RaycastHit2D[] results = Physics2D.RaycastAll(ray.origin, ray.direction, distance, layerCast);
            if (results.Length > 0)
            {
                for (int i = 0; i < results.Length; i++)
                {
                    if (results[i].collider != null)
                    {
                        MonsterHandle monster = results[i].transform.GetComponent<MonsterHandle>();
                        if (monster != null)
                        {
                            if (!monster.isBurning)
                            {
                                monster.OnBurning(bulletEffect.modelBullet.damage);
                            }
                        }
                        BossHandle boss = results[i].transform.GetComponent<BossHandle>();
                        if (boss != null)
                        {
                            if (!boss.isBurning)
                            {
                                boss.OnBurning(bulletEffect.modelBullet.damage);
                            }
                        }
                    }
                }
            }
        }
    }

    public void OnSetData(ModelBullet modelBullet)
    {
        bulletEffect.OnSetData(modelBullet);
    }

    /// <summary>
    /// startPos goes only to the effect; the ray origin always comes from the fixed local offsets
    /// above.
    /// </summary>
    public void OnAttack(bool isLeft, Vector3 startPos)
    {
        gameObject.SetActive(true);
        bulletEffect.gameObject.SetActive(true);
        bulletEffect.OnAttack(isLeft, startPos);
        isAttackLeft = isLeft;
    }

    public void OnCancleAttack()
    {
        bulletEffect.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
