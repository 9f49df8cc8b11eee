/*
 * Unity IAP wrapper. Init registers every non-Free StoreItems entry and starts asynchronous
 * initialization; OnInitialized stores the controller and raises InitedEvent. Lookups and BuyGoods
 * work only after that. Completed purchases and rewarded ads both end in BuyComplite, which grants
 * goods to PlayerData, logs analytics and plays a feedback sound. A failed initialization is
 * retried after a delay.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using DG.Tweening;

public class Store : IStoreListener {
    /// <summary>
    /// Both are set only in OnInitialized, and IsInitialized tests them.
    /// </summary>
    static IStoreController m_StoreController;
    static IExtensionProvider m_StoreExtensionProvider;
    public static Action InitedEvent;
    static Store _current;
    // FX
    public static string SoundFine;
    public static string SoundFatal;

    public static void Init() {
        if (IsInitialized())
            return;

        _current = new Store();
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for (int i = 0; i < StoreItems.GetCountItems; i++) {
            StoreItems.StoreItem item = StoreItems.Get(i);
            if (item.productType != MyProductType.Free) {
                // Maps MyProductType to IAP's ProductType by name, so each non-Free value must
                // share its name with a ProductType member, or Enum.Parse throws
                // ArgumentException.
                var type = (ProductType)System.Enum.Parse(typeof(ProductType), item.productType.ToString());
                builder.AddProduct(item.key, type);
            }
        }
        // Returns at once. The result arrives later through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(_current, builder);
    }

    public static bool IsInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    #region Initialize
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        if (InitedEvent != null)
            InitedEvent();
    }
    #endregion 
    #region For Sell
    public static void BuyGoods(string key) {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(key);
            // Does nothing when the store is not ready or the product is unknown or unavailable.
            // No failure callback follows in those cases.
            if (product != null && product.availableToPurchase)
                m_StoreController.InitiatePurchase(product);
        }
    }

    public static string GetProductLocalizedPriceByID(string productId) {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase) {
                return product.metadata.localizedPriceString;
            }
        }
        // An empty string covers not ready, unknown and unavailable. GoodsItem's Buy treats an
        // empty price as not purchasable.
        return string.Empty;
    }

    public static string GetProductLocalizedTitleByID(string productId) {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase) {
                return product.metadata.localizedTitle;
            }
        }
        return string.Empty;
    }

    public static string GetProductLocalizedDescriptionByID(string productId) {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase) {
                return product.metadata.localizedDescription;
            }
        }
        return string.Empty;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        bool validPurchase = true;
        if (validPurchase) {
            // BuyComplite grants the goods. Returning Complete tells Unity IAP the purchase is
            // finished, so it is not reported again.
            BuyComplite(args.purchasedProduct.definition.id);
        } else {
            Sounder.Play2D(SoundFatal);
        }

        return PurchaseProcessingResult.Complete;
    }

    public static void BuyComplite(string key) {
        var itemSell = StoreItems.Get(key);
        if (itemSell != null) {
            Sounder.Play2D(SoundFine);
            if (itemSell.productType == MyProductType.Free) {
                if (itemSell.typeGoods == TypeGoods.Manikin) {

                    // Analytics records whether the player had none left before this reward.
                    if (PlayerData.GetNowManikin() == 0)
                        Analitics.WathchedAdsManikinIfZero();
                    else
                        Analitics.WathchedAdsManikin();
                    // The reward is capped so it does not push the total past MaxManikinAds. With
                    // 7 held and countGoods 5, Clamp(5,0,3) adds 3, giving 10. With 12 held the
                    // cap is negative and 0 is added, though AddMoney still raises its event.
                    PlayerData.AddMoney(Mathf.Clamp(itemSell.countGoods, 0, MagicNumbers.MaxManikinAds - PlayerData.GetNowManikin()), itemSell.typeGoods);
                } else if (itemSell.typeGoods ==TypeGoods.Money) {
                    Analitics.WathchedAdsCoins();
                    PlayerData.AddMoney(itemSell.countGoods, itemSell.typeGoods);
                } else {
                    Analitics.WathchedAdsDiamonds();
                    PlayerData.AddMoney(itemSell.countGoods, itemSell.typeGoods);
                }
            } else {
                Analitics.BuyGoods(key);
                PlayerData.AddMoney(itemSell.countGoods, itemSell.typeGoods);
            }
        } else {
            // For an unknown key only the failure sound plays and nothing is granted.
            Sounder.Play2D(SoundFatal);
        }
    }
    #endregion

    public void OnInitializeFailed(InitializationFailureReason error) {
        // Retries Init after one second of real time (the third argument ignores timeScale).
        // IsInitialized is still false, so each try creates a new Store and builder.
        DOVirtual.DelayedCall(1, () => Init(), true);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
    }
}
