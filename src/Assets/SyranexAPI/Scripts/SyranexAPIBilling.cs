/*
 * Drives in-app purchases through the Android and iOS store plugins and forwards store receipts to
 * the SyranexAPI server. After SyranexAPI raises InitializedEvent with the network up, the product
 * list is built from the API's freemium settings and the Android store is loaded. Setup completion
 * then requests product details, and their result either picks the full-game purchase target or
 * registers and consumes custom products before BillingReady fires. Each purchase subscribes a
 * one-shot result handler. Successful receipts are posted by coroutines running on
 * SyranexAPI.Instance, and AppFreemiumType chooses the follow-up: trial types notify the user
 * panel, custom in-apps record ownership, and currency spends a wallet token.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Assets.SyranexAPI.Scripts.UI;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    public class SyranexAPIBilling : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; later copies remove their own component instead of
        /// replacing it.
        /// </summary>
        public static SyranexAPIBilling Instance;
        /// <summary>
        /// Store product that the full-game purchase buys. It stays null until product details for
        /// the FullGameInApp ID arrive from Google or StoreKit, and FullGamePurchase does nothing
        /// while it is null.
        /// </summary>
        public UM_InAppProduct PurchaseTarget;
        /// <summary>
        /// Set true once Android product details arrive or StoreKit init succeeds; this class only
        /// ever sets it to true.
        /// </summary>
        public Boolean IsInitialized = false;

        /// <summary>
        /// Raised after product handling finishes on either platform. It is not raised when
        /// StoreKit init fails, or on Android when a trial type has an empty FullGameInApp.
        /// </summary>
        public static event EventHandler BillingReady;
        /// <summary>
        /// Raised each time PurchaseTarget is replaced with a product whose ID equals
        /// FullGameInApp.
        /// </summary>
        public static event EventHandler FullGamePurchaseTargetUpdated;

        void Awake()
        {
            // The first instance becomes the singleton; a second copy destroys its own component
            // of the same type.
            if (Instance == null)
                Instance = this;
            else if (Instance != this)
            {
                Destroy(gameObject.GetComponent(Instance.GetType()));
            }
            // Keeps the billing object alive across scene loads so its subscriptions and
            // PurchaseTarget survive.
            DontDestroyOnLoad(gameObject);
            // Billing setup waits for the API, because Connect relies on FullGameInApp,
            // InAppProductIDs and AppFreemiumType coming from SyranexAPI.
            SyranexAPI.InitializedEvent += OnAPIInitialized;
            // Empties both plugins' configured product lists so that only IDs added later by
            // AddInAppProducts are used.
            AndroidNativeSettings.Instance.InAppProducts.Clear();
            IOSNativeSettings.Instance.InAppProducts.Clear();
        }

        /// <summary>
        /// Purchases currently held in the Android plugin's inventory; Restore reads this list to
        /// resend receipts.
        /// </summary>
        public List<GooglePurchaseTemplate> AndroidInventory
        {
            get
            {
                return SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Purchases;
            }
        }

        /// <summary>
        /// Runs when Android billing setup finishes, whatever the result, and asks for product
        /// details, which arrive in OnRetrieveProducsFinished.
        /// </summary>
        private void OnActionBillingSetupFinished(BillingResult result)
        {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
        }

        /// <summary>
        /// Buys the full game on Android using the SKU of PurchaseTarget; while no target has been
        /// found it only logs and returns.
        /// </summary>
        public void FullGamePurchase()
        {
            SyranexAPIDebug.LogMessage(this, "Purchase target found:" + (PurchaseTarget != null));
            if (PurchaseTarget != null)
            {
                // Subscribed before Purchase so the result is caught; OnActionProductPurchased
                // removes itself, so each subscription handles one result.
                AndroidInAppPurchaseManager.ActionProductPurchased +=
                    OnActionProductPurchased;
                SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(PurchaseTarget.AndroidTemplate.SKU);
                SyranexAPIDebug.LogMessage(this, "PurchaseTarget: " + PurchaseTarget.AndroidTemplate.SKU);
            }
        }

        /// <summary>
        /// Buys any SKU on Android with the same one-shot result subscription as FullGamePurchase;
        /// the ID is not checked against the loaded product list.
        /// </summary>
        public void PurchaseSelected(string inappID)
        {
            SyranexAPIDebug.LogMessage(this, "Purchasing inapp:" + inappID);
            AndroidInAppPurchaseManager.ActionProductPurchased +=
                OnActionProductPurchased;
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(inappID);
            SyranexAPIDebug.LogMessage(this, "Trying purchase inapp: " + inappID);
        }

        /// <summary>
        /// Re-registers the full-game SKU and reloads the Android store. With an empty
        /// FullGameInApp it logs and stops before touching the store.
        /// </summary>
        public void UpdateFullGameInAppProduct()
        {
            if (String.IsNullOrEmpty(SyranexAPI.Instance.FullGameInApp))
            {
                Debug.Log("Full game inapp is null or empty!");
                return;
            }
            AddInAppProducts();
        }

        /// <summary>
        /// Starts the setup chain only when the network is up. This class calls it only from
        /// OnAPIInitialized, so being offline at that moment leaves billing unset.
        /// </summary>
        private void Connect()
        {
            if (SyranexAPI.NetworkAvailable)
            {
                // Handlers are attached before AddInAppProducts loads the store so the setup and
                // product-detail results are not missed.
                AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnActionBillingSetupFinished;
                AndroidInAppPurchaseManager.ActionRetrieveProducsFinished +=
                        OnRetrieveProducsFinished;
                AddInAppProducts();
            }
        }

        /// <summary>
        /// Handles a StoreKit transaction result. Only a success with a non-empty receipt is sent
        /// to the server, and what follows the server's acceptance depends on AppFreemiumType.
        /// </summary>
        private void OnTransactionComplete(IOSStoreKitResult obj)
        {
            if (obj.IsSucceeded)
            {
                SyranexAPIDebug.LogMessage(this, "Purchase OK: " + obj.Receipt);
                if (!string.IsNullOrEmpty(obj.Receipt))
                {
                    SyranexAPIDebug.LogMessage(this, "iOS process buying");
                    switch (SyranexAPI.Instance.AppFreemiumType)
                    {
                        case SyranexAPI.FreemiumType.TriesCount:
                        case SyranexAPI.FreemiumType.TrialLevel:
                            // Trial modes hand success to the user panel's OnBillingBuy; a server
                            // failure is ignored.
                            SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.SendIOSPurchase(obj.Receipt,
                                FNUIUserPanel.Instance.OnBillingBuy,
                                () =>
                                {
                                })
                            );
                            break;
                        case SyranexAPI.FreemiumType.CustomInApps:
                            // Custom in-apps mark the bought product identifier as owned in the
                            // API's stored product data once the server accepts the receipt.
                            SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.SendIOSPurchase(obj.Receipt,
                                () =>
                                {
                                    Debug.Log("Successfuly purchased: " + obj.ProductIdentifier);
                                    SyranexAPI.Instance.WriteInAppProductsData(obj.ProductIdentifier, true);
                                },
                                () =>
                                {
                                    Debug.Log("Failed purchasing: " + obj.ProductIdentifier);
                                })
                            );
                            break;
                        case SyranexAPI.FreemiumType.Currency:
                            // For currency, the wallet token spend starts only after the server
                            // accepts the receipt.
                            SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.SendIOSPurchase(obj.Receipt,
                                () =>
                                {
                                    Debug.Log("Successfuly buy currencyToken for : " + obj.ProductIdentifier);
                                    SyranexAPI.Instance.InitWalletAndSpendPurchaseToken();
                                },
                                () =>
                                {
                                    Debug.Log("Failed buy currencyToken: " + obj.ProductIdentifier);
                                })
                            );
                            break;
                    }
                }
            }
            else
            {
                SyranexAPIDebug.LogMessage(this, "Purchase failed");
            }
        }

        /// <summary>
        /// A failed StoreKit init returns early, leaving IsInitialized false and BillingReady
        /// unraised. Otherwise every product is logged, and for trial types the product whose Id
        /// equals FullGameInApp is adopted.
        /// </summary>
        private void OnStoreKitInitComplete(ISN_Result obj)
        {
            if (!obj.IsSucceeded)
                return;
            IsInitialized = true;
            switch (SyranexAPI.Instance.AppFreemiumType)
            {
                case SyranexAPI.FreemiumType.TriesCount:
                case SyranexAPI.FreemiumType.TrialLevel:
                    foreach (IOSProductTemplate tpl in IOSInAppPurchaseManager.Instance.Products)
                    {
                        string products_str = string.Format("Product Description: {0}, ID: {1}, Price: {2}",
                            tpl.Description,
                            tpl.Id, tpl.LocalizedPrice);

                        Debug.Log(products_str);

                        if (tpl.Id == SyranexAPI.Instance.FullGameInApp)
                        {
                            Debug.Log("Setting Purchase Target:" + tpl.Id);
                            Debug.Log("Purchase Target LocalizedPrice:" + tpl.LocalizedPrice);

                            // PurchaseTarget and the restore entry are two separate
                            // UM_InAppProduct objects built from the same template.
                            PurchaseTarget = new UM_InAppProduct();
                            PurchaseTarget.SetTemplate(tpl);

                            //Adding IOS products to use during restore.
                            UM_InAppProduct product = new UM_InAppProduct();
                            product.SetTemplate(tpl);
                            SA_Singleton<UM_InAppPurchaseManager>.Instance.InAppProducts.Add(product);

                            OnFullGamePurchaseTargetUpdated();
                        }
                    }
                    break;
                case SyranexAPI.FreemiumType.CustomInApps:
                case SyranexAPI.FreemiumType.Currency:
                    // Custom and currency products are only logged here; no purchase target is set
                    // for them on iOS.
                    foreach (IOSProductTemplate tpl in IOSInAppPurchaseManager.Instance.Products)
                    {
                        string products_str = string.Format("Product Description: {0}, ID: {1}, Price: {2}",
                            tpl.Description,
                            tpl.Id, tpl.LocalizedPrice);

                        Debug.Log(products_str);
                        
                        Debug.Log("Setting Purchase:" + tpl.Id);
                    }
                    break;
            }
            OnBillingReady();
        }

        /// <summary>
        /// The null check skips raising when nothing is subscribed, which avoids a
        /// NullReferenceException.
        /// </summary>
        void OnBillingReady()
        {
            if (BillingReady != null)
                BillingReady(this, new EventArgs());
        }

        /// <summary>
        /// Fills the Android plugin's product list from API settings, then loads the store. Trial
        /// types add only FullGameInApp: an ID "full" is added once, and a second call returns
        /// early on the Any check without calling LoadStore again. Custom and currency types add
        /// one template per entry in InAppProductIDs, and any other freemium type adds nothing but
        /// still loads the store.
        /// </summary>
        void AddInAppProducts()
        {
            switch (SyranexAPI.Instance.AppFreemiumType)
            {
                case SyranexAPI.FreemiumType.TriesCount:
                case SyranexAPI.FreemiumType.TrialLevel:
                    if (AndroidNativeSettings.Instance.InAppProducts.Any(
                        a => a.SKU == SyranexAPI.Instance.FullGameInApp
                        ))
                    {
                        return;
                    }
                    GoogleProductTemplate fullGameProduct = new GoogleProductTemplate();
                    fullGameProduct.SKU = SyranexAPI.Instance.FullGameInApp;
                    AndroidNativeSettings.Instance.InAppProducts.Add(fullGameProduct);
                    break;

                case SyranexAPI.FreemiumType.CustomInApps:
                case SyranexAPI.FreemiumType.Currency:
                    foreach (string inAppProductID in SyranexAPI.Instance.InAppProductIDs)
                    {
                        GoogleProductTemplate gp = new GoogleProductTemplate();
                        gp.SKU = inAppProductID;
                        AndroidNativeSettings.Instance.InAppProducts.Add(gp);
                    }
                    break;
            }

            // Called after the list is complete so the store is loaded with every SKU added above.
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore();
        }
        

        /// <summary>
        /// Starts billing once the API reports it has initialised.
        /// </summary>
        private void OnAPIInitialized(object sender, EventArgs e)
        {
            SyranexAPIDebug.LogMessage(this, "API Initialized, starting");
            Connect();
        }

        void OnFullGamePurchaseTargetUpdated()
        {
            Debug.Log("APIBilling:OnFullGamePurchaseTargetUpdated");
            if (FullGamePurchaseTargetUpdated != null)
                FullGamePurchaseTargetUpdated(this, new EventArgs());
        }

        /// <summary>
        /// Sends each Android purchase's original JSON to the server in turn, waiting for each
        /// coroutine before starting the next. Success marks that SKU as owned; failure only logs.
        /// </summary>
        IEnumerator RestoreMultiplePurchases()
        {
            foreach (var googlePurchaseTemplate in AndroidInventory)
            {
                // Copied into a per-iteration local so each callback logs and records its own SKU.
                string inappID = googlePurchaseTemplate.SKU;
                yield return SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.SendAndroidPurchase(googlePurchaseTemplate.originalJson,
                       () =>
                       {
                           Debug.Log("Successfuly restored purchase: " + inappID);
                           SyranexAPI.Instance.WriteInAppProductsData(inappID, true);
                       },
                       () =>
                       {
                           Debug.Log("Failed restoring purchase: " + inappID);
                       })
                   );
            }
        }

        /// <summary>
        /// Resends stored Android purchases to the server. An empty inventory does nothing, trial
        /// types resend only the first purchase, custom in-apps resend all of them, and Currency
        /// has no case, so it restores nothing.
        /// </summary>
        public void Restore()
        {

            Debug.Log("Restoring purchases");
            Debug.Log("AndroidInventory is null:" + (AndroidInventory == null));

            if (AndroidInventory.Count > 0)
            {
                switch (SyranexAPI.Instance.AppFreemiumType)
                {
                    case SyranexAPI.FreemiumType.TrialLevel:
                    case SyranexAPI.FreemiumType.TriesCount:
                        // Only inventory entry 0 is used, and only when it carries JSON; success
                        // goes to the user panel's OnBillingRestore.
                        if (!string.IsNullOrEmpty(AndroidInventory[0].originalJson))
                        {
                            SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.SendAndroidPurchase(AndroidInventory[0].originalJson,
                                   FNUIUserPanel.Instance.OnBillingRestore,
                                   () =>
                                   {
                                   })
                               );
                        }
                        break;
                    case SyranexAPI.FreemiumType.CustomInApps:
                        // The outer coroutine runs on this component, while each send inside it
                        // runs on the SyranexAPI object.
                        StartCoroutine(RestoreMultiplePurchases());
                        break;
                }
            }
        }

        /// <summary>
        /// Handles Android product details. IsInitialized is set first; trial types look for
        /// FullGameInApp to make it PurchaseTarget, and custom or currency types register each
        /// product and consume any already owned. For trial types an empty FullGameInApp returns
        /// before BillingReady fires.
        /// </summary>
        private void OnRetrieveProducsFinished(BillingResult obj)
        {
            IsInitialized = true;
            switch (SyranexAPI.Instance.AppFreemiumType)
            {
                case SyranexAPI.FreemiumType.TriesCount:
                case SyranexAPI.FreemiumType.TrialLevel:
                    if (String.IsNullOrEmpty(SyranexAPI.Instance.FullGameInApp))
                        return;
                    Debug.Log("OnRetrieveProducsFinished:Listing products");
                    foreach (GoogleProductTemplate tpl in AndroidInAppPurchaseManager.Instance.Inventory.Products)
                    {
                        string products_str = string.Format("Product Description: {0}, ID: {1}, Price: {2}",
                            tpl.Description,
                            tpl.SKU, tpl.LocalizedPrice);
                        Debug.Log(products_str);
                        if (tpl.SKU == SyranexAPI.Instance.FullGameInApp)
                        {
                            Debug.Log("Setting Purchase Target:" + tpl.SKU);
                            Debug.Log("Purchase Target LocalizedPrice:" + tpl.LocalizedPrice);
                            PurchaseTarget = new UM_InAppProduct();
                            PurchaseTarget.SetTemplate(tpl);
                            // Here the target object itself is also added to the UM manager's
                            // product list.
                            SA_Singleton<UM_InAppPurchaseManager>.Instance.InAppProducts.Add(PurchaseTarget);
                            OnFullGamePurchaseTargetUpdated();
                        }
                    }
                    break;
                case SyranexAPI.FreemiumType.CustomInApps:
                case SyranexAPI.FreemiumType.Currency:
                    Debug.Log("OnRetrieveProducsFinished:Listing products");
                    foreach (GoogleProductTemplate tpl in AndroidInAppPurchaseManager.Instance.Inventory.Products)
                    {
                        string products_str = string.Format("Product Description: {0}, ID: {1}, Price: {2}",
                                                 tpl.Description,
                                                 tpl.SKU, tpl.LocalizedPrice);
                        Debug.Log(products_str);
                        Debug.Log("Setting Purchase:" + tpl.SKU);
                        // Each SKU is registered with the Android manager, and one already
                        // purchased is consumed so it can be bought again.
                        SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(tpl.SKU);
                        if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.IsProductPurchased(tpl.SKU))
                            SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(tpl.SKU);
                    }
                    break;
            }
            
            OnBillingReady();
        }

        /// <summary>
        /// Removes itself first so each subscription made in FullGamePurchase or PurchaseSelected
        /// handles one result; a failed or JSON-less result only logs.
        /// </summary>
        private void OnActionProductPurchased(BillingResult obj)
        {
            AndroidInAppPurchaseManager.ActionProductPurchased -=
                OnActionProductPurchased;
            if (obj.isSuccess)
            {
                SyranexAPIDebug.LogMessage(this, "Purchase OK: " + obj.purchase.originalJson);
                if (!string.IsNullOrEmpty(obj.purchase.originalJson))
                {
                    SyranexAPIDebug.LogMessage(this, "Android process buying");
                    switch (SyranexAPI.Instance.AppFreemiumType)
                    {
                        case SyranexAPI.FreemiumType.TriesCount:
                        case SyranexAPI.FreemiumType.TrialLevel:
                            // Trial modes pass success to the user panel's OnBillingBuy and ignore
                            // a server failure.
                            SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.SendAndroidPurchase(obj.purchase.originalJson,
                                FNUIUserPanel.Instance.OnBillingBuy,
                                () =>
                                {
                                })
                            );
                            break;
                        case SyranexAPI.FreemiumType.CustomInApps:
                            SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.SendAndroidPurchase(obj.purchase.originalJson,
                                () =>
                                {
                                    Debug.Log("Successfuly purchased: " + obj.purchase.SKU);
                                    SyranexAPI.Instance.WriteInAppProductsData(obj.purchase.SKU, true);
                                },
                                () =>
                                {
                                    Debug.Log("Failed purchasing: " + obj.purchase.SKU);
                                })
                            );
                            break;
                        case SyranexAPI.FreemiumType.Currency:
                            SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.SendAndroidPurchase(obj.purchase.originalJson,
                                () =>
                                {
                                    Debug.Log("Successfuly buy currencyToken for : " + obj.purchase.SKU);
                                    // The token SKU is consumed only after the server accepts the
                                    // receipt, and then the wallet spends the token; on server
                                    // failure the purchase stays unconsumed.
                                    SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(obj.purchase.SKU);
                                    SyranexAPI.Instance.InitWalletAndSpendPurchaseToken();
                                },
                                () =>
                                {
                                    Debug.Log("Failed buy currencyToken: " + obj.purchase.SKU);
                                })
                            );
                            break;
                    }
                }
            }
            else
            {
                SyranexAPIDebug.LogMessage(this, "Purchase failed");
            }
        }
    }
}
