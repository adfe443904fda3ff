/*
 * Holds the values for an opportunity update: an amount, a currency code, three Soldenix_ fields,
 * and the last-update user and date.
 */
using System;

namespace velsaVex.DataExchange
{
    public class OpportunityUpdate
    {
        public double SOLDENIX_Amount_Custom__c { get; set; }
        public string CurrencyIsoCode { get; set; }
        public string Soldenix_Numero_offerta__c { get; set; }
        /// <summary>
        /// Non-nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime Soldenix_Data_offerta__c { get; set; }
        public string Soldenix_Documenti_link__c { get; set; }
        public string Last_Update_By__c { get; set; }
        public DateTime Last_update_date__c { get; set; }
    }

}
