/*
 * Holds one line's product codes, description, brand, list names, prices, quantity and three
 * discount and three increase values as plain settable properties, with no validation or
 * computation.
 */
namespace velsaVex.DataExchange
{
    public class Quotelineitem
    {
        public string productCode { get; set; }
        public string productBaseCode { get; set; }
        public string productDescription { get; set; }
        public string brand { get; set; }
        public string companyCostList { get; set; }
        public string companyPriceList { get; set; }
        public double unitSalesPrice { get; set; }
        public int quantity { get; set; }
        /// <summary>
        /// Stored as given, never derived here from unitSalesPrice and quantity; the int quantity
        /// defaults to 0.
        /// </summary>
        public double totalAmount { get; set; } 
        public double unitListPrice { get; set; } 
        public double realDiscount { get; set; }
        public double discount1 { get; set; }
        public double discount2 { get; set; }
        public double discount3 { get; set; }
        public double increase1 { get; set; }
        public double increase2 { get; set; }
        public double increase3 { get; set; }
        public string type { get; set; }
    }
}
