// Stand-in for Unity IAP: UnityEngine.Purchasing.Product, ProductDefinition and PurchaseEventArgs, plain
// data handed to the game's purchase listener.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }

    public class Product
    {
        public Product(string id) { definition = new ProductDefinition(id); }
        public ProductDefinition definition { get; }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }
}
