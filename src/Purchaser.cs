/*
 * Connects the game's donation products to Unity IAP and reports completed purchases to the
 * server. Start reads the product list from a DonationManager on the same object and registers
 * each product with the store. Unity IAP then calls OnInitialized, which stores the controller and
 * extensions in static fields that the static Buy methods use. When a purchase arrives,
 * ProcessPurchase checks the receipt on the device and passes the product ID and transaction ID to
 * DonationService.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

public class Purchaser : MonoBehaviour, IStoreListener {

	/// <summary>
	/// The field is static so every caller shares one store connection; a second Purchaser skips
	/// initialization once it is set.
	/// </summary>
	public static IStoreController m_StoreController;
	static IExtensionProvider m_StoreExtensionProvider;
	static string productIDConsumable;
	static string productIDNonConsumable;
	static string productIDSubscription;

	private static readonly string productNameAppleSubscription = "com.unity3d.subscription.new";
	private static readonly string productNameGooglePlaySubscription = "com.unity3d.subscription.original";



	private DonationManager _dm;
	private DonationService _ds;

	void Start(){
		_dm = GetComponent<DonationManager>();
		_ds = GetComponent<DonationService>();

		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null) {
			// Begin to configure our connection to Purchasing
			InitializePurchasing ();
		}

	}

	public void InitializePurchasing() {
		if (IsInitialized ())
		{
			return;
		}

		// Without a DonationManager or product list nothing is initialized, and later purchases
		// log "Not initialized".
		if (_dm == null || _dm.donationProducts == null) {
			return;
		}


		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		for (int i = 0; i < _dm.donationProducts.Length; i++) {

			switch (_dm.donationProducts [i].type) {

			case ProductType.Consumable:
				{
					builder.AddProduct(_dm.donationProducts[i].idMarket, ProductType.Consumable);
					break;
				}
			case ProductType.NonConsumable:
				{
					builder.AddProduct(_dm.donationProducts[i].idMarket, ProductType.NonConsumable);
					break;
				}
			case ProductType.Subscription: 
				{

					// Subscriptions also map store-specific product IDs for the Apple and Google
					// Play stores.
					builder.AddProduct (_dm.donationProducts [i].idMarket, ProductType.Subscription, 
						new IDs {
							{productNameAppleSubscription, AppleAppStore.Name},
							{productNameGooglePlaySubscription, GooglePlay.Name},
						});
					break;
				}
			default: 
				{
				
					// Products of any other type are logged and left out, so buying one later
					// finds no product.
					Debug.LogError("ShopProduct type invalid!!");
					break;
				}
			}
				
		}
		// Initialization is asynchronous; the result arrives in OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	static bool IsInitialized()
	{
		// Both fields are set together, and only in OnInitialized.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}


	public static void BuyConsumable(string IDConsumable){
		// Records the most recent ID requested for this product type.
		productIDConsumable = IDConsumable;
		BuyProductID(productIDConsumable);
	}

	public static void BuyNonConsumable(string IDNonConsumable){
		productIDNonConsumable = IDNonConsumable;
		BuyProductID(productIDNonConsumable);
	}

	public static void BuySubscription(string IDSuscription){
		productIDSubscription = IDSuscription;
		BuyProductID(productIDSubscription);
	}
		



	private static void BuyProductID(string productId)
	{
		if (IsInitialized()) 
		{
			Product product = m_StoreController.products.WithID(productId);

			// An unknown or unavailable product is only logged, and nothing reports back to the
			// caller.
			if (product != null && product.availableToPurchase) 
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
		}

		else
			Debug.Log("BuyProductID FAIL. Not initialized.");
	}

	public void RestorePurchases() 
	{
		if (!IsInitialized()) 
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Restoring is offered only on Apple platforms; elsewhere it is logged and skipped.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) 
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

			apple.RestoreTransactions(
				(bool result) => {
					Debug.Log("RestorePurchases continuing: " + result.ToString() +
						". If no further messages, no purchases available to restore.");
				}
			);

		} 
		else 
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform); 
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error){
		Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args){

		// Validate checks the receipt signature against the embedded store data and the app
		// identifier, and throws IAPSecurityException on failure.
		var validator = new CrossPlatformValidator (GooglePlayTangle.Data (), AppleTangle.Data (), Application.identifier);


		try {
			
			var result = validator.Validate (args.purchasedProduct.receipt);
				
			Debug.Log ("Receipt is valid!!!");
			foreach (IPurchaseReceipt productReceipt in result) {

				// Only the first receipt in the result is sent, because the loop returns on its
				// first pass.
				_ds.StoreDontation (args.purchasedProduct.definition.id, productReceipt.transactionID, _dm.StoreDontationCallback);
				return PurchaseProcessingResult.Pending;
			}

		} catch (IAPSecurityException) {
			Debug.Log ("Invalid receipt, not unlocking content");
		}

		// Pending leaves the transaction open in Unity IAP until it is confirmed. An invalid
		// receipt also ends here.
		return PurchaseProcessingResult.Pending;

			
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
