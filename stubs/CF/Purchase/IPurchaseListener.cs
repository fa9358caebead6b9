// Replacement for the maker's CF framework: CF.Purchase.IPurchaseListener, what the game hears from billing.
using UnityEngine.Purchasing;

namespace CF.Purchase
{
    public interface IPurchaseListener
    {
        void OnInitializeSeccess(ProductJson json);
        void OnInitializeFailed(string error);
        void OnProcessPurchase(PurchaseEventArgs purchaseEventArgs);
        void OnPurchaseSeccess(PurchaseJson purchaseJson);
        void OnPurchaseFailed(string error);
        void OnRegisterPurchaseDeferred(Product product);
        void OnRestoreTransactionsSuccess(bool result);
        void OnRestoreTransactionsFailed(string error);
    }
}
