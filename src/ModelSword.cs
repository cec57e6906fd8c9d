/*
 * Sword data that adds damage and stamina to the base arm; stamina defaults to 200.
 */
using System;

[Serializable]
public class ModelSword :  ModelArm{
    public float damage;
    public float stamina;
	public ModelSword() : base(){
		stamina = 200;
	}
}
