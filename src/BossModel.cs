/// <summary>
/// Boss stats extending the monster model with a skill's distance, cooldown, damage and
/// percentDohitAnimation.
/// </summary>
[System.Serializable]
public class BossModel:ModelMonster{
	public float skillDistance;
	public float skillCoolDown;
	public float skillDamage;
	public float percentDohitAnimation;
}
