// Replacement for the maker's CF framework: CF.Purchase.PurchaseManager, billing: it lists the products the server sends, and no purchase is ever paid here.
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CF.Purchase
{
    public static class PurchaseManager
    {
        public enum InitializeStatus
        {
            None,
            Initializing,
            Complete,
            Failed,
        }

        public static InitializeStatus IsInitialized { get; private set; }

        // For tests only: when a test sets it, the next purchase counts as paid (and it goes back to
        // false). Nothing in the game sets it.
        public static bool NextPurchasePaid;

        static IPurchaseListener listener;
        static ProductJson products;

        // Asks the server for the product list (POST deviceId to Url.Purchase("GetMstProduct")); on
        // the frame loop the listener hears OnInitializeSeccess with the list, or OnInitializeFailed
        // when the server cannot be reached or sends no list.
        public static void Initialize(IPurchaseListener purchaseListener, string deviceId)
        {
            listener = purchaseListener;
            IsInitialized = InitializeStatus.Initializing;
            WWWForm form = new WWWForm();
            form.AddField("deviceId", deviceId ?? "");
            Runner.Run(Connect(new WWW(Url.Purchase("GetMstProduct"), form)));
        }

        static IEnumerator Connect(WWW www)
        {
            while (!www.isDone) yield return null;
            ProductJson json = string.IsNullOrEmpty(www.error) ? Json.JsonText.Parse<ProductJson>(www.text) : null;
            if (json == null || json.productList == null)
            {
                IsInitialized = InitializeStatus.Failed;
                if (listener != null) listener.OnInitializeFailed(string.IsNullOrEmpty(www.error) ? "no product list" : www.error);
                yield break;
            }
            products = json;
            IsInitialized = InitializeStatus.Complete;
            if (listener != null) listener.OnInitializeSeccess(json);
        }

        // Buys the product whose number (id) is mstProductId. The store of this machine takes no
        // payment, so the listener hears OnPurchaseFailed, unless a test set NextPurchasePaid.
        public static void Purchase(int mstProductId)
        {
            if (listener == null) return;
            if (IsInitialized != InitializeStatus.Complete)
            {
                listener.OnPurchaseFailed("not initialized");
                return;
            }
            ProductJson.Product product = null;
            foreach (ProductJson.Product p in products.productList)
                if (p != null && p.id == mstProductId) { product = p; break; }
            if (product == null)
            {
                listener.OnPurchaseFailed("unknown product " + mstProductId);
                return;
            }
            if (!NextPurchasePaid)
            {
                Debug.Log("[purchase] " + product.productId + ": not paid");
                listener.OnPurchaseFailed("not paid");
                return;
            }
            NextPurchasePaid = false;
            Debug.Log("[purchase] " + product.productId + ": paid (set by a test)");
            listener.OnProcessPurchase(new PurchaseEventArgs(new Product(product.productId)));
            listener.OnPurchaseSeccess(new PurchaseJson { productId = product.productId });
        }
    }
}
