/*
 * The check-in calendar's gifts: one daily gift per day of the 30-day calendar, and three extra
 * blocks granted on day indexes 4, 14 and 29. A gift's type is a GIFT_TYPE code.
 */
using System.Collections.Generic;

[System.Serializable]
public class CheckinGiftData {
	public List<NormalGiftItem> dailyGifts;
	public List<ExtraGift> extraGifts;
}

[System.Serializable]
public class ExtraGift {
	public List<ExtraGiftItem> gifts;
}

[System.Serializable]
public class NormalGiftItem {
	public int type;
	public int quantity;
}

[System.Serializable]
public class ExtraGiftItem {
	public int type;
	public int quantity;
}
