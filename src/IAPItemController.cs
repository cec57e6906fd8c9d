/*
 * Fills a diamond-pack store card whenever it is enabled, with reward, tag, price, name and icon
 * all looked up by idProduct. Ids containing "left" show "1 Left", or a locked "Sold" state taken
 * from a player-prefs value. One fixed id shows "Best Sale", and owned non-consumables hide the
 * buy button.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPItemController : MonoBehaviour
{
    public Image imgIconPack;
    public Text txtPackName;

    public Text txtGold;
    public Image imgButtonBuy;

    public Button btnBuy;
    public Text txtPrice;
    public Text txtCurrencyCode;

    public GameObject ItemTag;
    public Text txtItemTag;

    public string idProduct = string.Empty;

    void Start()
    {
        btnBuy.onClick.AddListener(onClickButtonBuy);
    }
    public void OnLockButtons()
    {
        btnBuy.enabled = false;
    }

    public void OnEnable()
    {
        OnSetData();
    }

    public void OnSetData()
    {
        txtGold.gameObject.SetActive(true);

        txtGold.text = "+" + GameSupport.GameSupportUI.OnGetDiamondReward(idProduct).ToString("#,##0") + " Diamonds";
        // Hidden first so a reused card does not keep a tag from an earlier refresh.
        ItemTag.SetActive(false);
        // This is a case-sensitive substring match, so an id containing "Left" would not take this
        // branch.
        if (idProduct.Contains("left"))
        {

            ItemTag.SetActive(true);
            if (GameSupport.GameSupportUI.OnGetIntPlayerPrefs(idProduct) == 0)
            {
                txtItemTag.text = "1 Left";
            }
            else
            {
                txtItemTag.text = "Sold";
                OnLockButtons();
            }
        }
        // Checked after the "left" branch, so if both match, "Best Sale" overwrites the tag text.
        if (idProduct == "com.solritra.stickman.diamond.hugepack")
        {
            ItemTag.SetActive(true);
            txtItemTag.text = "Best Sale";
        }

        Product product = StoreManager.Instance.OnGetProductInfo(idProduct);
        if (product != null)
        {
            // Rounds to whole units with grouping, e.g. 1234.56 becomes "1,235" in a culture that
            // uses comma separators.
            txtPrice.text = product.metadata.localizedPrice.ToString("#,##0");
            txtCurrencyCode.text = product.metadata.isoCurrencyCode;
            // An owned non-consumable is hidden, not just disabled, so a repeat purchase cannot be
            // started from this card.
            if (product.definition.type == ProductType.NonConsumable && product.hasReceipt == true)
            {
                btnBuy.gameObject.SetActive(false);
            }
        }
        else
        {
            txtPrice.text = GameSupport.GameSupportUI.OnGetPrice(idProduct);
            txtCurrencyCode.text = GameSupport.GameSupportUI.OnGetCurrencyCode();
        }
        txtPackName.text = GameSupport.GameSupportUI.OnGetNamePackPurchase(idProduct);
        imgIconPack.sprite = UIStoreHandle.Instance.OnGetIconPack(idProduct);
    }

    public void OnUnlockButtons()
    {
        btnBuy.enabled = true;
    }

    private void onClickButtonBuy()
    {
        Debug.Log("onClickButtonBuy");
        StoreManager.Instance.OnPurchaseProduct(idProduct);
    }
}
