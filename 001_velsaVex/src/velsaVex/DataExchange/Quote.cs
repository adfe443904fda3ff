/*
 * Carries one quote's identifiers, revision, amounts, discounts, currency and expiry as settable
 * properties with no logic, so totals such as totalAmount, totalDiscount and totalDiscountValue
 * are stored as given, never computed from the other fields.
 */
using System;
using System.Collections.Generic;

namespace velsaVex.DataExchange
{
    public class Quote
    {
        public string opportunityId { get; set; }
        public int revisionNumber { get; set; }
        public string offerNumber { get; set; }
        public string offerName { get; set; }
        public double totalAmount { get; set; }
        /// <summary>
        /// This is a non-nullable DateTime, so it stays DateTime.MinValue unless it is assigned.
        /// </summary>
        public DateTime expirationDate { get; set; }
        public string annotation { get; set; }
        public string destinationCountry { get; set; }
        public string iQuoteLastCheckinBy { get; set; } 
        public double tax { get; set; }
        public string Quotation_documents__c { get; set; }
        public double totalDiscount { get; set; }
        public double discount1 { get; set; }
        public double discount2 { get; set; }
        public double discount3 { get; set; }
        public double cashDiscount { get; set; }
        public string currency { get; set; }
        public double additionalCosts { get; set; }
        public double totalDiscountValue { get; set; }
        /// <summary>
        /// The setter is internal, so only code in this assembly can assign it; it has no
        /// initializer and is null until set.
        /// </summary>
        public List<Object> Additional_Costs { get; internal set; }
    }
}
