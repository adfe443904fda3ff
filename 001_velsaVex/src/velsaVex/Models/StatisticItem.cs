/*
 * Entity row of the statistics table: one offer line with its creation and change dates, related
 * ids, prices and quantity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.Eventing.Reader;

namespace velsaVex.Models
{
    /// <summary>
    ///		TABELLA delle statistiche      
    /// </summary>
    public class StatisticItem : TabellaBase
    {
        public StatisticItem() { }

        public DateTime OfferCreateDate { get; set; }
        public DateTime OfferModDate { get; set; }
        public DateTime RowCreateDate { get; set; }
        public DateTime RowModDate { get; set; }

        /// <summary>
        /// Related records are kept here as bare Guid values, with no navigation properties
        /// declared. CountryId is the only one that may be null.
        /// </summary>
        public Guid ServerId { get; set; }
        public Guid OfferMasterId { get; set; }
        public Guid BrandId { get; set; }
        public Guid ItemId { get; set; }
        public Guid CurrencyId { get; set; }
        public Guid? CountryId { get; set; }

        public double ListPrice { get; set; }
        public double UnitPrice { get; set; }
        public int Quantity { get; set; }

        /// <summary>
        /// Entity Framework does not store the NotMapped members. They stay null after loading
        /// unless code assigns them.
        /// </summary>
        [NotMapped]
        public String CurrencyCode { get; set; }
        [NotMapped]
        public String CountryIso { get; set; }

		[NotMapped]
		public String BrandName { get; set; }
		[NotMapped]
		public String ItemCode { get; set; }
		[NotMapped]
		public String ShortDescr { get; set; }
		[NotMapped]
		public String LongDescr { get; set; }
		[NotMapped]
		public string Picture { get; set; }
	}

}
