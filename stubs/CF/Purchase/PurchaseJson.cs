// Replacement for the maker's CF framework: CF.Purchase.PurchaseJson, one paid purchase.
namespace CF.Purchase
{
    public class PurchaseJson
    {
        public string productId;
    }
}
