// Stand-in for the mobile billing store asset (Android Native, iOS Native, Ultimate Mobile):
// lists the products of the native settings found in a catalogue the host gives, answers every
// purchase unpaid unless a test's own call TestPayNextPurchase() was made, and keeps the inventory.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
}

public class GoogleProductTemplate
{
	public string SKU;
	public string Title;
	public string Description;
	public string LocalizedPrice;
	public float Price;
}

public class GooglePurchaseTemplate
{
	public string SKU;
	public string originalJson;
}

public class BillingResult
{
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public BillingResult(int code, string msg, GooglePurchaseTemplate p = null)
	{
		response = code;
		message = msg;
		purchase = p;
	}

	public bool isSuccess { get { return response == 0; } }
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
	public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();

	public bool IsProductPurchased(string SKU)
	{
		return Purchases.Exists(p => p.SKU == SKU);
	}
}

public class AndroidNativeSettings
{
	public static AndroidNativeSettings Instance = new AndroidNativeSettings();
	public List<GoogleProductTemplate> InAppProducts = new List<GoogleProductTemplate>();
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	/// <summary>
	/// What the store sells, given by the host or a test.
	/// </summary>
	public static List<GoogleProductTemplate> Catalogue = new List<GoogleProductTemplate>();

	public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
	public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
	public static event Action<BillingResult> ActionProductPurchased = delegate { };

	public AndroidInventory Inventory = new AndroidInventory();
	bool _payNextPurchase;

	public void TestPayNextPurchase()
	{
		_payNextPurchase = true;
	}

	/// <summary>
	/// Reports setup success at once, inside the call, without any store connection; the real asset
	/// answers later, after connecting to Google Play billing.
	/// </summary>
	public void LoadStore()
	{
		ActionBillingSetupFinished(new BillingResult(0, "Setup successful"));
	}

	public void RetrieveProducDetails()
	{
		foreach (var wanted in AndroidNativeSettings.Instance.InAppProducts)
		{
			var product = Catalogue.Find(p => p.SKU == wanted.SKU);
			if (product != null && !Inventory.Products.Contains(product))
				Inventory.Products.Add(product);
		}
		ActionRetrieveProducsFinished(new BillingResult(0, "Products retrieved"));
	}

	public void AddProduct(string SKU)
	{
		if (!AndroidNativeSettings.Instance.InAppProducts.Exists(p => p.SKU == SKU))
			AndroidNativeSettings.Instance.InAppProducts.Add(new GoogleProductTemplate { SKU = SKU });
	}

	/// <summary>
	/// Answers inside the call and shows no purchase screen, while the real asset raises
	/// ActionProductPurchased later, after the Google Play purchase flow. An unpaid answer adds
	/// nothing to the inventory.
	/// </summary>
	public void Purchase(string SKU)
	{
		if (!_payNextPurchase)
		{
			ActionProductPurchased(new BillingResult(1, "Purchase not paid"));
			return;
		}
		_payNextPurchase = false;
		var purchase = new GooglePurchaseTemplate { SKU = SKU };
		purchase.originalJson = string.Format("{{\"orderId\":\"{0}\",\"productId\":\"{1}\",\"purchaseTime\":{2},\"purchaseState\":0,\"purchaseToken\":\"{3}\"}}",
			Guid.NewGuid(), SKU, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), Guid.NewGuid());
		Inventory.Purchases.Add(purchase);
		ActionProductPurchased(new BillingResult(0, "Purchase successful", purchase));
	}

	/// <summary>
	/// Removes every purchase with this SKU at once and raises no event, whereas the real consume
	/// goes through Google Play and reports back later.
	/// </summary>
	public void Consume(string SKU)
	{
		Inventory.Purchases.RemoveAll(p => p.SKU == SKU);
	}
}

public class IOSProductTemplate
{
	public string Id;
	public string Description;
	public string LocalizedPrice;
	public float Price;
}

public class IOSNativeSettings
{
	public static IOSNativeSettings Instance = new IOSNativeSettings();
	public List<IOSProductTemplate> InAppProducts = new List<IOSProductTemplate>();
}

public class IOSInAppPurchaseManager : SA_Singleton<IOSInAppPurchaseManager>
{
	public List<IOSProductTemplate> Products = new List<IOSProductTemplate>();
}

public class ISN_Result
{
	public bool IsSucceeded;
}

public class IOSStoreKitResult : ISN_Result
{
	public string ProductIdentifier;
	public string Receipt;
}

public class UM_InAppProduct
{
	public GoogleProductTemplate AndroidTemplate { get; private set; }
	public IOSProductTemplate IOSTemplate { get; private set; }

	public void SetTemplate(GoogleProductTemplate template)
	{
		AndroidTemplate = template;
	}

	public void SetTemplate(IOSProductTemplate template)
	{
		IOSTemplate = template;
	}

	public string LocalizedPrice { get { return AndroidTemplate != null ? AndroidTemplate.LocalizedPrice : IOSTemplate.LocalizedPrice; } }
	public float ActualPriceValue { get { return AndroidTemplate != null ? AndroidTemplate.Price : IOSTemplate.Price; } }
	public string ActualPrice { get { return ActualPriceValue.ToString("0.00"); } }
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
	public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();
}
