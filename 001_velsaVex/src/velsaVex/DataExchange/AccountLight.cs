/*
 * A plain container for an account's name, billing address, contact details and Id; every property
 * is a settable string that stays null until assigned.
 */
namespace velsaVex.DataExchange
{
    public class AccountLight
    {
        public string Name { get; set; }
        public string BillingStreet { get; set; }
        public string BillingCity { get; set; }
        public string BillingStateCode { get; set; }
        public string BillingPostalCode { get; set; }
        /// <summary>
        /// Independent of BillingStateCode, and nothing keeps the two in step.
        /// </summary>
        public string BillingState { get; set; }
        public string BillingCountryCode { get; set; }
        public string Website { get; set; }
        public string SOLDENIX_Email__c { get; set; }
        public string Phone { get; set; }

        public  string Id { get; set; }
    }




}
