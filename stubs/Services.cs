// Stand-ins for the outside services the scripts call; none of them reaches a network.
// Firebase, Firebase.Analytics: dependencies are Available; LogEvent logs the event.
// Polymer (PolyBaseApi, UPSDK): the ad SDK. Ads are always ready; an interstitial calls its show and
// close callbacks; a rewarded video calls open, reward-given and close, as a player who watches to
// the end; the banner logs.
// UnityEngine.Purchasing: the store. It answers unpaid: every purchase fails unless a test makes it pay.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => Debug.Log("Firebase Analytics event " + name);
        public static void LogEvent(string name, string parameterName, float parameterValue) => Debug.Log($"Firebase Analytics event {name} {parameterName}={parameterValue}");
        public static void LogEvent(string name, string parameterName, string parameterValue) => Debug.Log($"Firebase Analytics event {name} {parameterName}={parameterValue}");
    }
}

namespace Polymer
{
    public static class UPSDK
    {
        public static Action<bool, string> UPSDKInitFinishedCallback;
        public static Action<string, string> UPInterstitialDidClickCallback, UPInterstitialDidCloseCallback, UPInterstitialDidShowCallback;
        public static Action<string, string> UPBannerDidShowCallback, UPBannerDidClickCallback, UPBannerDidRemoveCallback;
        public static Action<string, string> UPRewardDidOpenCallback, UPRewardDidClickCallback, UPRewardDidCloseCallback, UPRewardDidGivenCallback, UPRewardDidAbandonCallback;
        public static Action<string> UPExitAdDidShowCallback, UPExitAdDidClickCallback, UPExitAdDidClickMoreCallback, UPExitAdOnExitCallback, UPExitAdOnCancelCallback;
    }

    public static class PolyBaseApi
    {
        /// <summary>A test may set it false: the player then closes rewarded videos before their end.</summary>
        public static bool watchesToEnd = true;

        public static string initPolyAdSDK(int zone) => "ad stand-in ready";
        public static bool isInterstitialReady(string placeId) => true;
        public static bool isRewardReady() => true;

        public static void showIntersitialAd(string placeId)
        {
            Debug.Log("interstitial shown: " + placeId);
            UPSDK.UPInterstitialDidShowCallback?.Invoke(placeId, string.Empty);
            UPSDK.UPInterstitialDidCloseCallback?.Invoke(placeId, string.Empty);
        }

        public static void showRewardAd(string placeId)
        {
            Debug.Log("rewarded video shown: " + placeId);
            UPSDK.UPRewardDidOpenCallback?.Invoke(placeId, string.Empty);
            (watchesToEnd ? UPSDK.UPRewardDidGivenCallback : UPSDK.UPRewardDidAbandonCallback)?.Invoke(placeId, string.Empty);
            UPSDK.UPRewardDidCloseCallback?.Invoke(placeId, string.Empty);
        }

        public static void showBannerAdAtBottom(string placeId) => Debug.Log("banner shown at bottom: " + placeId);
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ConfigurationBuilder
    {
        internal List<string> products = new List<string>();
        public static ConfigurationBuilder Instance() => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool pays;

        /// <summary>Only a test calls this: from then on the store takes the payment.</summary>
        public static void PayFromTest(bool value) => pays = value;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            listener.OnInitialized(new Store { listener = listener, products = builder.products });

        class Store : IStoreController
        {
            internal IStoreListener listener;
            internal List<string> products;

            public void InitiatePurchase(string productId)
            {
                var product = new Product { definition = new ProductDefinition { id = productId } };
                if (pays && products.Contains(productId))
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
