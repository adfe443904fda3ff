// Stand-in for the CRM data exchange services the offer routes call (the Salesforce check and
// account sync, and the data mining job that updates an offer from its opportunity), which
// cannot be had here: each call fails with "not available", which the routes log and answer as
// a failure.
namespace velsaVex.DataExchange
{
    using System;
    using System.Threading.Tasks;

    public static class DataExchangeSalesForceSvc
    {
        public static Task<string> DataExchangeOverrideCheckSfOffer(Guid offerId)
        {
            throw new NotSupportedException("CRM service not available");
        }

        public static Task DataExchangeGetAccountDataFromSF(string accountId)
        {
            throw new NotSupportedException("CRM service not available");
        }
    }

    public class DataExchangeDatamine
    {
        public string CurrentConnectiongString { get; set; }
        public string Paramenters { get; set; }

        public void SetUpdateOfferDataFromSalesForce()
        {
            throw new NotSupportedException("Data mining service not available");
        }
    }
}
