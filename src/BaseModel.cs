/*
 * Shared base for monsters and the player: a name, plus hp and speed as ProtectedFloat values
 * created with 0.
 */
using UnityEngine;

[System.Serializable]
public class BaseModel{
	public string name;
	public ProtectedFloat hp = new ProtectedFloat(0);
	public ProtectedFloat speed = new ProtectedFloat(0);
}
