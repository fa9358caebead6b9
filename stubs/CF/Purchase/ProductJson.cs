// Replacement for the maker's CF framework: CF.Purchase.ProductJson, the products the server sells.
namespace CF.Purchase
{
    // The reply of Url.Purchase("GetMstProduct"), the same reply the game's shop reads: its list is
    // mstProduct, each with the product's number (id) and its store id (productId).
    public class ProductJson
    {
        public class Product
        {
            public int id;
            public string productId;
        }

        public Product[] mstProduct;

        public Product[] productList { get { return mstProduct; } }
    }
}
