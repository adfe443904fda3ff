/*
 * A flat record of a user's Id and name, with account, dealer, status, opportunity stage,
 * destination and creation date.
 */
using System;

namespace velsaVex.DataExchange
{
    public class SFQuoteUser
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string iQuote_User_Id__c { get; set; }
        public string Account_Name { get; set; }
        public string SOLDENIX_Dealer { get; set; }
        public string Status { get; set; }
        public string Opportunity_StageName { get; set; }
        public string SOLDENIX_Destination__c { get; set; }
        /// <summary>
        /// Nullable, so a missing creation date stays null.
        /// </summary>
        public DateTime? OpportunityCreationDate { get; set; }
    }

}
