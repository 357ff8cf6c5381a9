// Stand-in for the JalneLio in-app product: a store product with its price.
namespace JalneLio
{
    public class InAppProduct
    {
        public string id;
        public string priceString;
        public string currencyCode;
        public double price;

        public InAppProduct(string id, string priceString, string currencyCode, double price)
        {
            this.id = id;
            this.priceString = priceString;
            this.currencyCode = currencyCode;
            this.price = price;
        }
    }
}
