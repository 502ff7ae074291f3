/*
 * Button that buys one in-app product through Purchaser and can label itself with that product's
 * localized price. It can also hide itself once the product is owned, either at start or when a
 * matching purchase completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Promises;
using System;

[RequireComponent(typeof(Button))]
public class IAPButton : MonoBehaviour 
{
	public ProductId ProductId;
	public bool HideOnBuy;
	public string TextKey;
	public bool AutoSetText = true;

	void Start()
	{
		var text = GetComponentInChildren<Text>();
        
		if(AutoSetText && text != null)
		{
			text.text = Localization.Get("loading_product");
		}

		UpdateTextFromDescription();

		GetComponent<Button>().onClick.AddListener(OnClick);

		if(HideOnBuy)
		{
			if(Dependencies.Get<Persistent>().SavedData.HasProduct(ProductId))
			{
				gameObject.SetActive(false);
			}
			else
			{
				// This only subscribes while the product is not owned; removing a handler that was
				// never added, as OnDestroy may, has no effect.
				Dependencies.Get<Purchaser>().OnPurchaseCompleted += OnPurchaseCompleted;
			}
		}
	}
	
	void OnDestroy()
	{
		Dependencies.Get<Purchaser>().OnPurchaseCompleted -= OnPurchaseCompleted;
	}

	void OnPurchaseCompleted(UnityEngine.Purchasing.PurchaseEventArgs args)
	{
		// Store product ids are ProductId names, so parsing maps the purchase back to the enum.
		ProductId id = (ProductId)Enum.Parse(typeof(ProductId), args.purchasedProduct.definition.id);
		if(id == this.ProductId) 
		{
			gameObject.SetActive(false);
		}
	}

	public void UpdateTextFromDescription()
	{
		if(!AutoSetText) return;

		var text = GetComponentInChildren<Text>();

		var promise = 
			Dependencies.Get<Purchaser>().GetProductInfo(ProductId);

 		promise.Done( (product) => 
		{			
			// TextKey's localized text is formatted with the price.
			if(text != null) text.text = Localization.Get(TextKey, product.localizedPriceString);
		});

		promise.Fail( () => 
		{
			if(text != null) text.text = "Product not found";
		});
	}

	void OnClick()
	{
		Dependencies.Get<Purchaser>().BuyProduct(ProductId);
	}
}
