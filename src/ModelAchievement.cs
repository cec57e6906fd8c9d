/*
 * One achievement: its id (also the PlayerPrefs key of its claim), texts, progress toward
 * totalSteps, gold reward, and the condition its steps count: "weapons" owned, "stars" earned or
 * "checkin" days done.
 */
[System.Serializable]
public class ModelAchievement {
	public string id;
	public string name;
	public string description;
	public bool isUnlocked;
	public ProtectedInteger currentSteps = new ProtectedInteger(0);
	public int totalSteps;
	public ProtectedInteger gold = new ProtectedInteger(0);
	public string condition;
}
