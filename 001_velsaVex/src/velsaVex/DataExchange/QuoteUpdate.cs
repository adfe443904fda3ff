/*
 * Groups the values of a quote update with the related Quote and its Quotelineitem list.
 */
using System;
using System.Collections.Generic;

namespace velsaVex.DataExchange
{
    public class QuoteUpdate
    {
        /// <summary>
        /// Nullable, like Last_update_date__c, so an unset value stays null instead of zero.
        /// </summary>
        public double? Total_Amount__c { get; set; }
        public string Last_Update_By__c { get; set; }
        public DateTime? Last_update_date__c { get; set; }
        public string Quotation_documents__c { get; set; }
        public string Quotation_number__c { get; set; }
        public  Quote quote { get; set; }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public List<Quotelineitem> quoteLineItems { get; set; }

    }
}
