/*
 * Holds one stored row of offer statistics per brand, without item detail: summed list and unit
 * price per server, offer master, brand and currency, with an optional country.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class StatisticGeneral : TabellaBase
    {   
        public StatisticGeneral()
            : base()
        { }

        public DateTime OfferCreateDate { get; set; }
        public DateTime OfferModDate { get; set; }
        public Guid ServerId { get; set; }
        public Guid OfferMasterId { get; set; }
        public Guid BrandId { get; set; }
        public Guid CurrencyId { get; set; }
        public Guid? CountryId { get; set; }
        public double TotalListPrice { get; set; }
        public double TotalUnitPrice { get; set; }


        /// <summary>
        /// Display-only text that Entity Framework does not store, so it stays null until set.
        /// </summary>
        [NotMapped]
        public string CurrencyCode { get; set; }
        [NotMapped]
        public string CountryIso { get; set; }
        [NotMapped]
        public string BrandName { get; set; }
    }
}
