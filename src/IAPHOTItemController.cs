/*
 * Fills a hot-pack store card each time it is enabled. Its tag comes from a player-prefs value
 * stored under the product id, and its price comes from store product data or local fallbacks. The
 * buy button sends that same id to the store.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPHOTItemController : MonoBehaviour
{
    public Text txtTag;
    public Text txtCounter;
    public Text txtPrice;
    public Text txtCurrency;

    public Button btnBuy;

    public string idProduct = string.Empty;

    public void OnEnable()
    {
        OnSetData();
    }
    public void OnSetData()
    {
        if (GameSupport.GameSupportUI.OnGetIntPlayerPrefs(idProduct) == 0)
        {
            txtTag.text = "Hot Pack";
        }
        else
        {
            txtTag.text = "Sold";
            // Disables only the Button component, so the card stays visible but ignores clicks;
            // nothing in this class re-enables it.
            OnLockButtons();

            // Set only in the sold branch, so an unsold card keeps whatever counter text it
            // already had.
            txtCounter.text = GameSupport.GameSupportUI.OnGetIntPlayerPrefs("SpecialPackRecieveCounter").ToString() + " Days left";
        }
        Product product = StoreManager.Instance.OnGetProductInfo(idProduct);
        if (product != null)
        {
            txtPrice.text = product.metadata.localizedPrice.ToString("#,##0");
            txtCurrency.text = product.metadata.isoCurrencyCode;
        }
        else
        {
            txtPrice.text = GameSupport.GameSupportUI.OnGetPrice(idProduct);
            txtCurrency.text = GameSupport.GameSupportUI.OnGetCurrencyCode();
        }
    }
    public void OnLockButtons()
    {
        btnBuy.enabled = false;
    }
    public void OnClickButtonBuy()
    {
        Debug.Log("onClickButtonBuy");
        StoreManager.Instance.OnPurchaseProduct(idProduct);
    }
}
