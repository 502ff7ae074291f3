/*
 * Wraps Unity IAP. Awake starts store initialization unless the static controller is already set,
 * and registers this object with Dependencies. The store's callbacks fill the static controller
 * and extension provider that the other methods check. GetProductInfo waits for initialization
 * before resolving product metadata. BuyProduct and RestorePurchases show a loading spinner that
 * each outcome removes, and ProcessPurchase records the product in Persistent and raises
 * OnPurchaseCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

using Promises;

using fenladex;
#pragma warning disable 618

public class Purchaser : MonoBehaviour, IStoreListener
{
	public GameObject LoadingSpinnerPrefab;

	public event Action<PurchaseEventArgs> OnPurchaseCompleted;

	/// <summary>
	/// These are static, so a controller from an earlier instance is reused and Awake can skip
	/// reinitializing.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	private GameObject loadingSpinner;

	void Awake()
	{
		if (m_StoreController == null)
		{
			InitializePurchasing ();
		}

		Dependencies.Set<Purchaser>(this);
	}

	public void InitializePurchasing() 
	{
		if (IsInitialized())
		{
			return;
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Registers one non-consumable product per ProductId value, named by the enum name, with
		// its per-store ids from IAPHelper.
		foreach(ProductId productName in Enum.GetValues(typeof(ProductId)))
		{
			var productNames = IAPHelper.GetId(productName);
			builder.AddProduct(productName.ToString(), ProductType.NonConsumable, new IDs{
				{ productNames.Apple, AppleAppStore.Name }, 
				{ productNames.Google, GooglePlay.Name }			
			});
		}

		UnityPurchasing.Initialize (this, builder);
	}

	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public Promise<ProductMetadata> GetProductInfo(ProductId productId)
	{
		Deferred<ProductMetadata> def = new Deferred<ProductMetadata>();

		StartCoroutine(GetProductInfoDo(productId, def));

		return def.Promise();
	}

	private IEnumerator GetProductInfoDo(ProductId productId, Deferred<ProductMetadata> def)
	{		
		// Polls each frame until OnInitialized has stored the controller; if initialization never
		// succeeds, the promise stays pending.
		yield return new WaitWhile(() => {return !IsInitialized();});

		Product product = m_StoreController.products.WithID(productId.ToString ());
        
		// Rejects when the store has no product with this enum name.
		if (product == null) 
		{
			def.Reject();
		}
		else 
		{
			def.Resolve(product.metadata);
		}
	}

	public void BuyProduct(ProductId productId)
	{
		BuyProductID(productId.ToString());
	}

	void BuyProductID(string productId)
	{
		// The spinner is hidden on every failure path here; after InitiatePurchase it stays until
		// ProcessPurchase or OnPurchaseFailed runs.
		ShowLoadingSpinner(true);

		try
		{
			if (IsInitialized())
			{
				Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					Debug.Log (string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

					m_StoreController.InitiatePurchase(product);
				}
				else
				{
					Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
					ShowLoadingSpinner(false); 
					ShowMessage("Purchase Failed\nNot purchasing product, either is not found or is not available for purchase");
				}
			}
			else
			{
				Debug.Log ("BuyProductID FAIL. Not initialized.");
				ShowLoadingSpinner(false);
				ShowMessage("Purchase Failed\nBuy Product failed. Not initialized.");
			}
		}
		catch (Exception e) 
		{
			Debug.Log ("BuyProductID: FAIL. Exception during purchase. " + e);
			ShowLoadingSpinner(false);
			ShowMessage("Purchase Failed\nException during purchase. " + e);
		}
	}

	public void RestorePurchases()
	{
		ShowLoadingSpinner(true);

		if (!IsInitialized())
		{
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			ShowLoadingSpinner(false); 
			ShowMessage("Purchase Failed\nBuy Product failed. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log ("RestorePurchases started ...");

			IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			
			apple.RestoreTransactions((result) => 
				{
					ShowLoadingSpinner(false);
					Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			ShowLoadingSpinner(false);
		}
	}        

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log ("IAP OnInitialized: PASS");

		// Filling both fields makes IsInitialized true, which releases pending GetProductInfo
		// waits and enables buying.
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error) 
	{
		Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
		// Purchased product ids are ProductId names, as registered in InitializePurchasing, so
		// Enum.Parse recovers the enum value.
		ProductId id = (ProductId)Enum.Parse(typeof(ProductId), args.purchasedProduct.definition.id);
		// Saved before listeners are told, so a listener reading SavedData sees the product.
		Dependencies.Get<Persistent>().SavedData.AddIAPProduct(id);
		Dependencies.Get<Persistent>().Save();
		Debug.Log("Product bought: " + id);
		Debug.Log("Product transactionID: " + args.purchasedProduct.transactionID);

		ShowLoadingSpinner(false);

		if(OnPurchaseCompleted != null) OnPurchaseCompleted(args);

		// Complete tells the store the purchase is fully handled.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
	{
		Debug.Log (
			string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

		ShowLoadingSpinner(false); 
		// The failure reason's enum name is split at capitals for display.
		ShowMessage(string.Format ("Purchase Failed\nPurchase Failure Reason: {0}", failureReason.ToString().SplitCamelCase()));
	}

	private void ShowLoadingSpinner(bool show)
	{
		if(show)
		{
			// At most one spinner exists: repeated show calls reuse it, and hide destroys it so
			// the next show creates a new one.
			if(loadingSpinner == null)
			{
				loadingSpinner = Instantiate(LoadingSpinnerPrefab);
				loadingSpinner.transform.SetParent(Dependencies.Get<GenericDialogManager>().Canvas.transform, false);
			}
		}
		else
		{
			Destroy(loadingSpinner);
		}
	}

	private void ShowMessage(string message)
	{
		Dependencies.Get<GenericDialogManager>().AddMessage(message);
	}
}
