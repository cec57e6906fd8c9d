/*
 * An int kept inside a serializable object, read with get() and raised by one with increment().
 */
[System.Serializable]
public class ProtectedInteger {
	public int value;

	public ProtectedInteger(int value){
		this.value = value;
	}
	public int get(){
		return value;
	}
	public void increment(){
		value ++;
	}
}
