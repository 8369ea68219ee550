/*
 * Connects the game to Unity IAP and relays the store's answers through static actions. Awake
 * registers each gem pack id as consumable and one non-consumable id per NonComsumableItemName,
 * then starts initialization with itself as listener. Once OnInitialized has stored the
 * controller, purchases, prices and ownership checks go through it. The result of a purchase
 * reaches the rest of the game only through onBuySuccess and onBuyFailed.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace GameScripts {
    public class InappController : PersistentSingleton<InappController>, IStoreListener {
        public static Action onInitSuccess;
        public static Action<Product> onBuySuccess;
        public static Action<Product, PurchaseFailureReason> onBuyFailed;

        public ShopConfig shopConfig;

        IStoreController _storeController;
        IExtensionProvider _storeExtensions;

        // starts the store with every in-app id of the shop
        protected override void Awake() {
            base.Awake();

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var gemPack in shopConfig.listGemPack)
                builder.AddProduct(gemPack.inAppId, ProductType.Consumable);
            // Each enum name becomes an id; remove_ads, for example, gives com.runner.remove_ads
            // with the default prefix, so renaming a member changes its store id.
            foreach (NonComsumableItemName item in Enum.GetValues(typeof(NonComsumableItemName)))
                builder.AddProduct(shopConfig.GetNonComsumableInAppId(item), ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized() {
            // Stays false after OnInitializeFailed, which only logs.
            return _storeController != null;
        }

        public void BuyProduct(string productId) {
            // Before initialization the request is dropped, with no failure callback.
            if (IsInitialized()) _storeController.InitiatePurchase(productId);
        }

        public string GetPrice(string productId) {
            // This and IsOwned need IsInitialized() to be true first, because they use the
            // controller without checking it.
            return _storeController.products.WithID(productId).metadata.localizedPriceString;
        }

        public bool IsOwned(string productId) {
            return _storeController.products.WithID(productId).hasReceipt;
        }

        public void RestorePurchases() {
            _storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(null);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
            _storeController = controller;
            _storeExtensions = extensions;
            if (onInitSuccess != null) onInitSuccess();
        }

        public void OnInitializeFailed(InitializationFailureReason error) {
            Debug.Log("store init failed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
            if (onBuySuccess != null) onBuySuccess(e.purchasedProduct);
            // Complete tells the store that the purchase is finished as soon as the subscribers
            // have been called.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
            if (onBuyFailed != null) onBuyFailed(product, reason);
        }
    }
}
