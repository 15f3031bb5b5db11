using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Purchaser implements portion of IStoreListener,
/// which is the main callback handler for notifications about purchasing.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Generic ids used in the builder, in purchase lookups and in ProcessPurchase. Each one maps
    /// to one id per store below.
    /// </summary>
    public static string coinsProductId1 = "inapp.coins1";
    public static string coinsProductId2 = "inapp.coins2";
    public static string coinsProductId3 = "inapp.coins3";
    public static string coinsProductId4 = "inapp.coins4";
    public static string adFreeProductId = "inapp.adfree";

    public static string googleCoinsProductId1 = "by.elvaria.wordalchemy.coins1";
    public static string googleCoinsProductId2 = "by.elvaria.wordalchemy.coins2";
    public static string googleCoinsProductId3 = "by.elvaria.wordalchemy.coins3";
    public static string googleCoinsProductId4 = "by.elvaria.wordalchemy.coins4";
    public static string googleAdFreeProductId = "by.elvaria.wordalchemy.adfree";

    public static string appleCoinsProductId1 = "wordalchemy.coins1";
    public static string appleCoinsProductId2 = "wordalchemy.coins2";
    public static string appleCoinsProductId3 = "wordalchemy.coins3";
    public static string appleCoinsProductId4 = "wordalchemy.coins4";
    public static string appleAdFreeProductId = "wordalchemy.adfree";

    public static string amazonCoinsProductId1 = "amazon.coins1";
    public static string amazonCoinsProductId2 = "amazon.coins20";
    public static string amazonCoinsProductId3 = "amazon.coins3";
    public static string amazonCoinsProductId4 = "amazon.coins4";
    public static string amazonAdFreeProductId = "amazon.adfree";

    /// <summary>
    /// Coins credited per pack by ProcessPurchase and shown in the dialog rows.
    /// </summary>
    public static int COINS_PACK_1 = 100;

    public static int COINS_PACK_2 = 300;

    public static int COINS_PACK_3 = 5000;

    public static int COINS_PACK_4 = 20000;

    /// <summary>
    /// Fallback display prices, used until the store reports localized ones. ProcessPurchase logs
    /// matching float amounts, so a price change needs both updated.
    /// </summary>
    public static string COINS_PACK_1_PRICE = "$ 0.99";

    public static string COINS_PACK_2_PRICE = "$ 1.99";

    public static string COINS_PACK_3_PRICE = "$ 9.99";

    public static string COINS_PACK_4_PRICE = "$ 19.99";

    public static string AD_FREE_PRICE = "$ 0.99";

    // Create the StoreController which defines 
    // the controller object for communication with Unity Purchasing 
    private static IStoreController m_StoreController; 

    // Providers include:  
    // Apple App Store - IAppleExtensions  
    // Google Play Store - IGoogleExtensions  
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Shared holders: OnInitialized overwrites priceAndCurrency in place, and the dialog reads the
    /// new text through these same objects.
    /// </summary>
    public static Purchaser.LocalizedPrice localizedCoinsPack1Price = new Purchaser.LocalizedPrice(COINS_PACK_1_PRICE);

    public static Purchaser.LocalizedPrice localizedCoinsPack2Price = new Purchaser.LocalizedPrice(COINS_PACK_2_PRICE);

    public static Purchaser.LocalizedPrice localizedCoinsPack3Price = new Purchaser.LocalizedPrice(COINS_PACK_3_PRICE);

    public static Purchaser.LocalizedPrice localizedCoinsPack4Price = new Purchaser.LocalizedPrice(COINS_PACK_4_PRICE);

    public class LocalizedPrice
    {
        public string priceAndCurrency;

        public LocalizedPrice(string defaultPriceAndCurrency)
        {
            this.priceAndCurrency = defaultPriceAndCurrency;
        }
    }

    public interface PurchaserListener
    {
        void OnCoinsCountChanged();
    }

    /// <summary>
    /// Static, so the last listener set wins across all instances. Null is allowed and is checked
    /// before each notification.
    /// </summary>
    private static Purchaser.PurchaserListener sPurchaserListener;

    public void SetPurchaserListener(Purchaser.PurchaserListener purchaserListener)
    {
        Debug.Log("Purchased: SetPurchaseListener - " + purchaserListener);
        sPurchaserListener = purchaserListener;
    }

    public Purchaser.PurchaserListener GetPurchaserListener()
    {
        return sPurchaserListener;
    }

    /// <summary>
    /// The store references are static, so once they are set a later Purchaser instance skips
    /// setup.
    /// </summary>
    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            this.InitializePurchasing();
        }
    }

    /// <summary>
    /// Registers four consumable coin packs and one non-consumable ad-free product. The outcome
    /// arrives asynchronously in OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its Product ID.
        builder.AddProduct(coinsProductId1, ProductType.Consumable, new IDs
        {
            { googleCoinsProductId1, GooglePlay.Name },
            { appleCoinsProductId1, AppleAppStore.Name },
            { amazonCoinsProductId1, AmazonApps.Name }
        });
        builder.AddProduct(coinsProductId2, ProductType.Consumable, new IDs
        {
            { googleCoinsProductId2, GooglePlay.Name },
            { appleCoinsProductId2, AppleAppStore.Name },
            { amazonCoinsProductId2, AmazonApps.Name }
        });
        builder.AddProduct(coinsProductId3, ProductType.Consumable, new IDs
        {
            { googleCoinsProductId3, GooglePlay.Name },
            { appleCoinsProductId3, AppleAppStore.Name },
            { amazonCoinsProductId3, AmazonApps.Name }
        });
        builder.AddProduct(coinsProductId4, ProductType.Consumable, new IDs
        {
            { googleCoinsProductId4, GooglePlay.Name },
            { appleCoinsProductId4, AppleAppStore.Name },
            { amazonCoinsProductId4, AmazonApps.Name }
        });
        builder.AddProduct(adFreeProductId, ProductType.NonConsumable, new IDs
        {
            { googleAdFreeProductId, GooglePlay.Name },
            { appleAdFreeProductId, AppleAppStore.Name },
            { amazonAdFreeProductId, AmazonApps.Name }
        });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class's instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// OnInitialized sets both references together. Until then every purchase and restore request
    /// is only logged and dropped.
    /// </summary>
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyCoinsPack1()
    {
        // Buy the consumable product 1 using its general identifier. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
        this.BuyProductID(coinsProductId1);
    }

    public void BuyCoinsPack2()
    {
        //Coins2
        this.BuyProductID(coinsProductId2);
    }

    public void BuyCoinsPack3()
    {
        this.BuyProductID(coinsProductId3);
    }

    public void BuyCoinsPack4()
    {
        this.BuyProductID(coinsProductId4);
    }

    public void BuyAdFree()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        this.BuyProductID(adFreeProductId);
    }

    /// <summary>
    /// Failures here are only logged. Callers get no return value or callback, and the dialog has
    /// already started closing.
    /// </summary>
    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // Asynchronously buy (this is non-blocking)
                // If the wiring is correct this will continue with 
                // ProcessPurchase when the purchase succeeds
                // or OnPurchaseFailed when there is a problem,
                // for example, if the user cancels the purchase or there is no internet connection
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        if (controller.products != null)
        {
            Product adFreeProduct = controller.products.WithID(adFreeProductId);

            // A receipt for the ad-free product at startup turns ads off on every launch; nothing
            // here turns them back on.
            if (adFreeProduct != null && adFreeProduct.hasReceipt)
            {
                Debug.Log("Purchaser: OnInitialized, ad free was purchased");
                PlayerStats.SetAdEnabled(false);
            } else
            {
                Debug.Log("Purchaser: OnInitialized, no ad free was purchased");
            }

            Product product1 = controller.products.WithID(coinsProductId1);
            Product product2 = controller.products.WithID(coinsProductId2);
            Product product3 = controller.products.WithID(coinsProductId3);
            Product product4 = controller.products.WithID(coinsProductId4);
            Product[] products = new Product[]{ product1, product2, product3, product4 };
            Purchaser.LocalizedPrice[] prices = new Purchaser.LocalizedPrice[]{ localizedCoinsPack1Price, localizedCoinsPack2Price, localizedCoinsPack3Price, localizedCoinsPack4Price };
            // products and prices are paired by index. A missing product or price string keeps the
            // fallback dollar text.
            for (int i = 0; i < products.Length; i++)
            {
                Product product = products[i];
                Purchaser.LocalizedPrice price = prices[i];
                if (product != null && product.metadata != null && product.metadata.localizedPriceString != null)
                {
                    price.priceAndCurrency = product.metadata.localizedPriceString;
                }
            }
        } else
        {
            Debug.Log("Purchaser: OnInitialized, no products");
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Set for every delivered purchase, including ad-free and unrecognized products.
        PlayerStats.SetIAPEverPurchased(true);
        // A consumable product has been purchased by this user.
        if (args != null && args.purchasedProduct != null && args.purchasedProduct.definition != null)
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }

        int coins = PlayerStats.GetCoins();
        int coinsTotal = coins;

        // Stays -1 for an unrecognized id, which skips the Facebook log.
        float price = -1;

        if (String.Equals(args.purchasedProduct.definition.id, Purchaser.coinsProductId1))
        {
            coinsTotal += Purchaser.COINS_PACK_1;
            price = 0.99f;
        } else if (String.Equals(args.purchasedProduct.definition.id, Purchaser.coinsProductId2))
        {
            coinsTotal += Purchaser.COINS_PACK_2;
            price = 1.99f;
        } else if (String.Equals(args.purchasedProduct.definition.id, Purchaser.coinsProductId3))
        {
            coinsTotal += Purchaser.COINS_PACK_3;
            price = 9.99f;
        } else if (String.Equals(args.purchasedProduct.definition.id, Purchaser.coinsProductId4))
        {
            coinsTotal += Purchaser.COINS_PACK_4;
            // The largest pack also removes ads, like the ad-free product does.
            PlayerStats.SetAdEnabled(false);
            price = 19.99f;
        } else if (String.Equals(args.purchasedProduct.definition.id, Purchaser.adFreeProductId))
        {
            PlayerStats.SetAdEnabled(false);
            price = 0.99f;
        } else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        
        // Only coin packs raise the total, so ad-free and unknown purchases neither save coins nor
        // notify the listener. For example, 120 coins plus pack 2 saves 420.
        if (coinsTotal > coins)
        {
            PlayerStats.SetCoins(coinsTotal);
            if (sPurchaserListener != null)
            {
                sPurchaserListener.OnCoinsCountChanged();
                Debug.Log("Purchaser: purchase listener notified - " + sPurchaserListener);
            } else
            {
                Debug.Log("Purchaser: No purchase listener");
            }
        }

        // Logs the fixed dollar amount, not the localized store price.
        if (price > 0 && FB.IsInitialized)
        {
            StartCoroutine(this.LogPurchaseFacebook(price));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    private System.Collections.IEnumerator LogPurchaseFacebook(float price)
    {
        // Logged one frame later, and FB.IsInitialized is checked again at that point.
        yield return new WaitForEndOfFrame();
        if (price > 0 && FB.IsInitialized)
        {
            FB.LogPurchase(price);
        }
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
