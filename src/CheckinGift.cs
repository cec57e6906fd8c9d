/*
 * Fills one gift tile with a "+quantity" label using thousands separators and a sprite from
 * ResourceHomeHandle chosen by the gift's type code. The calendar uses SetupNormalData for daily
 * gifts and SetupExtraData for milestone gifts. The two methods match the type code against
 * different enums, ITEM_TYPE and GIFT_TYPE. objDone and objUnDone are not touched here; the
 * calendar switches them.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSupport;

public class CheckinGift : MonoBehaviour
{
    public Text txtQuantity;
    public Image imgIcon;
    public GameObject objDone;
    public GameObject objUnDone;

    private NormalGiftItem _normalItemData;
    private ExtraGiftItem _extraItemData;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetupNormalData(NormalGiftItem itemData)
    {
        _normalItemData = itemData;
        // The format "#,##0" groups digits and drops decimals, so a quantity of 1500 shows as
        // "+1,500". The group separator follows the current culture.
        txtQuantity.text = "+" + _normalItemData.quantity.ToString("#,##0");

        // Compared against ITEM_TYPE values; a type with no case keeps the sprite the image
        // already had.
        switch (_normalItemData.type)
        {
            case (int)ITEM_TYPE.IRON:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteItemIron;
                break;
            case (int)ITEM_TYPE.GOLD:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteGold;
                break;
            case (int)ITEM_TYPE.SHOE_SPEED:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteItemShoeSpeed;
                break;
            case (int)ITEM_TYPE.POWER_DRINK:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteItemPowerDrink;
                break;
            case (int)ITEM_TYPE.BLOOD_BOX:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteItemBloodBox;
                break;
            case (int)ITEM_TYPE.DIAMOND:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteDiamond;
                break;
            case (int)ITEM_TYPE.WHEEL_NORMAL:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteWheelNormal;
                break;
            case (int)ITEM_TYPE.WHEEL_GOLD:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteWheelAdvance;
                break;
        }

        // The icon is shown and resized to the sprite's own size on every call, whatever the type.
        imgIcon.gameObject.SetActive(true);
        imgIcon.SetNativeSize();
    }

    public void SetupExtraData(ExtraGiftItem extraItemData)
    {
        _extraItemData = extraItemData;
        txtQuantity.text = "+" + _extraItemData.quantity.ToString("#,##0");

        // Compared against GIFT_TYPE values, the same codes Checkin.onClaimReward grants by; an
        // unknown code keeps the previous sprite.
        switch (_extraItemData.type)
        {
            case (int)GIFT_TYPE.GIFT_TYPE_IRON:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteItemIron;
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_GOLD:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteGold;
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_SHOES_SPEED:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteItemShoeSpeed;
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_POWER_DRINK:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteItemPowerDrink;
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_BLOOD_BOX:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteItemBloodBox;
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_DIAMOND:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteDiamond;
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_WHEEL_NORMAL:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteWheelNormal;
                break;
            case (int)GIFT_TYPE.GIFT_TYPE_ARM_GATLING_GUN:
                imgIcon.sprite = ResourceHomeHandle.Instance.spriteItemArmGaltingGun;
                break;
        }

        imgIcon.gameObject.SetActive(true);
        imgIcon.SetNativeSize();
    }
}
