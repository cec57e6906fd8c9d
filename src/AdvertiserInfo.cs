/*
 * One house ad: the address of its picture and the link a tap opens.
 */
[System.Serializable]
public class AdvertiserInfo {
	public string Image;
	public string Link;
}
