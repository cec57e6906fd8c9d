/*
 * Draws one lucky-wheel prize tile from a ModelItemLuckyWheel and animates its highlight.
 * SetupData decides from the prize type whether the count label is shown. It then takes the count,
 * background and icon from ResourceHomeHandle when its instance exists, and from GamePlayResources
 * otherwise. OnHighLight and OnUnHighLight toggle the highlight object and slide the content up
 * and back.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSupport;
using DG.Tweening;

public class ItemLuckyWheelController : MonoBehaviour
{
    /// <summary>
    /// The prize last passed to SetupData.
    /// </summary>
    public ModelItemLuckyWheel mil;
    public Image imgBackground, imgIcon;
    public Text number;
    public GameObject HighLight, Content;

    public void SetupData(ModelItemLuckyWheel mil)
    {
        this.mil = mil;

        // Stackable prizes (gold, diamonds, consumables, iron) show their count; weapons and any
        // type not listed hide it.
        switch (mil.type)
        {
            case ITEM_LUCKY_WHEEL.GOLD1:
            case ITEM_LUCKY_WHEEL.GOLD2:
            case ITEM_LUCKY_WHEEL.GOLD3:
            case ITEM_LUCKY_WHEEL.GOLD4:
            case ITEM_LUCKY_WHEEL.GOLD5:
            case ITEM_LUCKY_WHEEL.GOLD6:
            case ITEM_LUCKY_WHEEL.GOLD7:
            case ITEM_LUCKY_WHEEL.GOLD8:
            case ITEM_LUCKY_WHEEL.GOLD9:
            case ITEM_LUCKY_WHEEL.GOLD10:
            case ITEM_LUCKY_WHEEL.GOLD11:
            case ITEM_LUCKY_WHEEL.DIAMON1:
            case ITEM_LUCKY_WHEEL.DIAMON2:
            case ITEM_LUCKY_WHEEL.DIAMON3:
            case ITEM_LUCKY_WHEEL.DIAMON4:
            case ITEM_LUCKY_WHEEL.DIAMON5:
            case ITEM_LUCKY_WHEEL.DIAMON6:
            case ITEM_LUCKY_WHEEL.SHOE_SPEED1:
            case ITEM_LUCKY_WHEEL.SHOE_SPEED2:
            case ITEM_LUCKY_WHEEL.SHOE_SPEED3:
            case ITEM_LUCKY_WHEEL.SHOE_SPEED4:
            case ITEM_LUCKY_WHEEL.SHOE_SPEED5:
            case ITEM_LUCKY_WHEEL.SHOE_SPEED10:
            case ITEM_LUCKY_WHEEL.POWER_DRINK1:
            case ITEM_LUCKY_WHEEL.POWER_DRINK2:
            case ITEM_LUCKY_WHEEL.POWER_DRINK3:
            case ITEM_LUCKY_WHEEL.POWER_DRINK4:
            case ITEM_LUCKY_WHEEL.POWER_DRINK5:
            case ITEM_LUCKY_WHEEL.POWER_DRINK10:
            case ITEM_LUCKY_WHEEL.BLOOD_BOX1:
            case ITEM_LUCKY_WHEEL.BLOOD_BOX2:
            case ITEM_LUCKY_WHEEL.BLOOD_BOX3:
            case ITEM_LUCKY_WHEEL.BLOOD_BOX4:
            case ITEM_LUCKY_WHEEL.BLOOD_BOX5:
            case ITEM_LUCKY_WHEEL.BLOOD_BOX10:
            case ITEM_LUCKY_WHEEL.IRON1:
            case ITEM_LUCKY_WHEEL.IRON2:
            case ITEM_LUCKY_WHEEL.IRON5:
                number.gameObject.SetActive(true);
                break;
            case ITEM_LUCKY_WHEEL.AK47:
            case ITEM_LUCKY_WHEEL.SHOTGUN:
            case ITEM_LUCKY_WHEEL.GATLING_GUN:
            case ITEM_LUCKY_WHEEL.AWM_GUN:
            case ITEM_LUCKY_WHEEL.BAZOOKA:
            case ITEM_LUCKY_WHEEL.FIRE_GUN:
            case ITEM_LUCKY_WHEEL.THUNDER_GUN:
            case ITEM_LUCKY_WHEEL.NUCLEAR_GUN:
                number.gameObject.SetActive(false);
                break;
            default:
                number.gameObject.SetActive(false);
                break;

        }
        // When ResourceHomeHandle.Instance is null, the same three lookups go to
        // GamePlayResources.Instance instead, which must then exist.
        if (ResourceHomeHandle.Instance != null)

        {
            // The text is set even when the label is hidden, for example "X5" for a prize whose
            // count is 5.
            number.text = "X" + ResourceHomeHandle.Instance.OnGetNumberOfItemLuckyWheel(mil.type).ToString();
            imgBackground.sprite = ResourceHomeHandle.Instance.OnGetItemBGLuckyWheel(mil.type);
            imgIcon.sprite = ResourceHomeHandle.Instance.OnGetIconItemLuckyWheel(mil.type);
        }
        else
        {
            number.text = "X" + GamePlayResources.Instance.OnGetNumberOfItemLuckyWheel(mil.type).ToString();
            imgBackground.sprite = GamePlayResources.Instance.OnGetItemBGLuckyWheel(mil.type);
            imgIcon.sprite = GamePlayResources.Instance.OnGetIconItemLuckyWheel(mil.type);

        }
    }

    public void OnHighLight()
    {
        HighLight.SetActive(true);
        // Tweens the content's local Y to 15 over 0.05 seconds. OnUnHighLight tweens it back to 0,
        // so the content's resting local Y is 0. Each call starts a new tween.
        Content.transform.DOLocalMoveY(15, 0.05f);
    }

    public void OnUnHighLight()
    {
        HighLight.SetActive(false);
        Content.transform.DOLocalMoveY(0, 0.05f);
    }
}
