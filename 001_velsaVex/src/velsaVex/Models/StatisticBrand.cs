/*
 * Holds one stored row of offer statistics per brand and item: summed list price, unit price and
 * quantity, keyed by server, offer master, brand, item and currency, with the offer's dates. The
 * [NotMapped] text properties are not stored and stay null until set outside the mapping.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class StatisticBrand : TabellaBase
    {   
        public StatisticBrand()
            : base()
        { }

        public DateTime OfferCreateDate { get; set; }
        public DateTime OfferModDate { get; set; }
        public Guid ServerId { get; set; }
        public Guid OfferMasterId { get; set; }
        public Guid BrandId { get; set; }
        public Guid ItemId { get; set; }
        public Guid CurrencyId { get; set; }
        /// <summary>
        /// Nullable, so a row can carry no country.
        /// </summary>
        public Guid? CountryId { get; set; }
        public double TotalListPrice { get; set; }
        public double TotalUnitPrice { get; set; }
        public int TotalQuantity { get; set; }


        [NotMapped]
        public string CurrencyCode { get; set; }
        [NotMapped]
        public string CountryIso { get; set; }
        [NotMapped]
        public string BrandName { get; set; }
        [NotMapped]
        public string ItemCode { get; set; }
        [NotMapped]
        public string ShortDescr { get; set; }
        [NotMapped]
        public string LongDescr { get; set; }
        [NotMapped]
        public string Picture { get; set; }
    }
}
