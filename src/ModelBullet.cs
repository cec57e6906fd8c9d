/*
 * Serializable bullet stats: travel distance, damage, speed and hit count. The parameterless
 * constructor gives 20, 50, 25 and 1 hit.
 */
using UnityEngine;
using System;
using GameSupport;
[System.Serializable]
public class ModelBullet{
	public float  distance;	//khoang cach
	public int  damage;	//sat thuong
	public int   speed;	//van toc
	public int countHit;
	public ModelBullet(){
		distance = 20f;
		damage = 50;
		speed = 25;
		countHit = 1;
	}
	public ModelBullet(float distance, int damage, int speed, int countHit){
		this.distance = distance;
		this.damage = damage;
		this.speed = speed;
		this.countHit = countHit;
	}
}
