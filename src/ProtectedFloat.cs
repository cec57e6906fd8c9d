/*
 * A float kept inside a serializable object, read with get().
 */
[System.Serializable]
public class ProtectedFloat {
	public float value;

	public ProtectedFloat(float value){
		this.value = value;
	}
	public float get(){
		return value;
	}
}
