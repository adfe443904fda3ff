/*
 * Records a quote tied to a user. It holds quote and opportunity identifiers and status strings,
 * customer and dealer names, a destination country and a Stato value. ForeignKey attributes pair
 * the nullable user and country Guid columns with their navigation properties.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class QuoteUser : TabellaBase
    {
        public QuoteUser()
        {

        }

        public string QuoteId
        {
            get;
            set;
        }
        public string QuoteName
        {
            get;
            set;
        }
        [ForeignKey("RifUser")]
        public Guid? RifUser_Id
        {
            get;
            set;
        }
        public virtual LoginUser RifUser
        {
            get;
            set;
        }
        public string CustomerName
        {
            get;
            set;
        }
        public string Dealer
        {
            get;
            set;
        }
        public string QuoteStatus
        {
            get;
            set;
        }
        /// <summary>
        /// Set to local time when the object is constructed, so a new record gets its creation
        /// moment unless a value is assigned.
        /// </summary>
        public DateTime? OpportunityCreationDate
        {
            get;
            set;
        } = DateTime.Now;

        [ForeignKey("DestinationCountry")]
        public Guid? DestinationCountry_Id
        {
            get;
            set;
        }
        public virtual Country DestinationCountry
        {
            get;
            set;
        }
        public Stato Status 
        { 
            get; 
            set; 
        }
        public string OpportunityId
        {
            get; set;
        }
        public string OpportunityStatus
        {
            get; set;
        }
    }
}
