/*
 * Fills one shop entry every time it is enabled, showing the reward, pack name, icon and a price
 * that comes from the store's product info or, when the store has none, from GameSupportUI.
 * Tapping the buy trigger passes idProduct to the store's purchase call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;
public class UIStoreItem : MonoBehaviour {
    public Image imgIconPack;
    public Text txtPackName;
    public Text txtGold;
    public Image imgButtonBuy;
    public EventTrigger btnBuy;
    public Text txtPrice;
    public Text txtCurrencyCode;
    public Image imgHot;
    /// <summary>
    /// Every lookup in OnSetData and the purchase call use this id, so it must be set before the
    /// entry is enabled.
    /// </summary>
    public string idProduct = string.Empty;
    void Start() {
        GameSupport.GameSupportUI.OnInitButton (this.btnBuy, onClickButtonBuy, "click_button");
    }
    public void OnLockButtons() {
        this.btnBuy.enabled = false;
    }
    public void OnEnable()
    {
        OnSetData();
    }
    public void OnSetData() {
        Debug.Log("OnSetDataOnSetDataOnSetDataOnSetDataOnSetData");
        this.txtGold.gameObject.SetActive(true);
        // Shows the reward with thousands separators, so 1500 becomes "+1,500" under a culture
        // that groups with commas.
        this.txtGold.text = "+" + GameSupport.GameSupportUI.OnGetDiamondReward(idProduct).ToString("#,##0");
        var product = StoreManager.Instance.OnGetProductInfo(idProduct);
        if (product != null) {
            txtPrice.text = product.metadata.localizedPrice.ToString("#,##0");
            txtCurrencyCode.text = product.metadata.isoCurrencyCode;
            // A non-consumable that already has a receipt is owned, so its buy trigger is hidden.
            // Consumables always keep it, and nothing in this method shows a hidden trigger again.
            if (product.definition.type == ProductType.NonConsumable) {
                if (product.hasReceipt) {
                    this.btnBuy.gameObject.SetActive(false);
                }
            }
        } else {
            // When the store returns no product, the price and currency code come from
            // GameSupportUI instead.
            txtPrice.text = GameSupport.GameSupportUI.OnGetPrice(idProduct);
            txtCurrencyCode.text = GameSupport.GameSupportUI.OnGetCurrencyCode();
        }
        txtPackName.text = GameSupport.GameSupportUI.OnGetNamePackPurchase(idProduct);
        this.imgIconPack.sprite = UIStoreHandle.Instance.OnGetIconPack(this.idProduct);
    }
    public void OnUnlockButtons() {
        this.btnBuy.enabled = true;
    }
    void onClickButtonBuy() {
        Debug.Log("onClickButtonBuy");
        StoreManager.Instance.OnPurchaseProduct(idProduct);
    }
}
