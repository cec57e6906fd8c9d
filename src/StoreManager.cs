/*
 * The in-app store. Start initializes Unity IAP with the pack ids of the game data. A paid
 * purchase grants the pack's diamonds, marks a "left" pack or the hot pack sold, and starts the
 * hot pack's days (the pack with days), then redraws the open store's cards; a failed one is
 * only logged.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class StoreManager : MonoBehaviour, IStoreListener {
	public static StoreManager Instance { get; private set; }

	private IStoreController storeController;

	void Awake(){
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	void Start(){
		if (Instance != this)
			return;
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (PackData pack in DataManager.OnGetGameData().packs)
			builder.AddProduct(pack.id, pack.type);
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// The store's product, or null while the store is not initialized.
	/// </summary>
	public Product OnGetProductInfo(string idProduct){
		if (storeController == null)
			return null;
		return storeController.products.WithID(idProduct);
	}

	public void OnPurchaseProduct(string idProduct){
		if (storeController == null) {
			Debug.Log("Purchase failed: the store is not initialized, " + idProduct);
			return;
		}
		storeController.InitiatePurchase(idProduct);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions){
		storeController = controller;
		Debug.Log("Store initialized");
	}

	public void OnInitializeFailed(InitializationFailureReason error){
		Debug.Log("Store initialization failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e){
		string idProduct = e.purchasedProduct.definition.id;
		PackData pack = DataManager.OnGetPack(idProduct);
		GameManager.Instance.OnSaveGameDiamond(pack.diamond);
		if (idProduct.Contains("left"))
			GameSupport.GameSupportUI.OnSetIntPlayerPrefs(idProduct, 1);
		if (pack.days > 0) {
			GameSupport.GameSupportUI.OnSetIntPlayerPrefs(idProduct, 1);
			GameSupport.GameSupportUI.OnSetIntPlayerPrefs("SpecialPackRecieveCounter", pack.days);
		}
		Debug.Log("Purchase complete: " + idProduct);
		// The cards fill when enabled: showing the open store again redraws the sold marks.
		if (UIStoreHandle.Instance != null && UIStoreHandle.Instance.panelStore.activeSelf) {
			UIStoreHandle.Instance.OnHide();
			UIStoreHandle.Instance.OnShow();
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason){
		Debug.Log("Purchase failed: " + product.definition.id + ", " + reason);
	}
}
