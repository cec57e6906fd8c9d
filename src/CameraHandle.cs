/*
 * The gameplay camera: minCameraX and maxCameraX bound what it shows, halfWidth either side of it.
 */
using UnityEngine;

public class CameraHandle : MonoBehaviour {
	public static CameraHandle Instance { get; private set; }

	public float halfWidth = 6f;
	public float minCameraX;
	public float maxCameraX;

	void Awake(){
		Instance = this;
		Update();
	}

	void Update(){
		minCameraX = transform.position.x - halfWidth;
		maxCameraX = transform.position.x + halfWidth;
	}
}
