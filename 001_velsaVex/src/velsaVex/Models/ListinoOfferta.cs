/*
 * Links an offer to a sale price list and a cost price list, each with its own exchange rate. It
 * also stores three discounts, three markups, a margin, a sort order and a calculation type.
 * Read-only properties that are not mapped to the database pull the brand and currency codes from
 * the loaded lists. The Brand properties prefer the sale list and fall back to the cost list.
 * Clone copies an entry under a new Id.
 */
using velsaVex.DAL;
using velsaVex.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace velsaVex.Models
{
    public class ListinoOfferta : TabellaBase
    {
        public ListinoOfferta()
        {
        }

        [ForeignKey("Listino")]
        public Guid? Listino_Id { get; set; }
        public virtual Listino Listino { get; set; }
        public double? CambioValutaListino { get; set; }

        //base price
        [ForeignKey("ListinoCosto")]
        public Guid? ListinoCosto_Id { get; set; }
        public virtual Listino ListinoCosto { get; set; }
        public double? CambioValutaListinoCosto { get; set; }
        /// <summary>Cambio fisso della valuta di default, annullato quando il CRM aggiorna l'offerta.</summary>
        public double? CambioValutaDefault { get; set; }

        [ForeignKey("Offerta")]
        public Guid? Offerta_Id { get; set; }
        public virtual OffertaTestata Offerta { get; set; }

        /// <summary>
        /// The discounts, markups and margin are only stored here and are not applied by this
        /// class.
        /// </summary>
        public double? Sconto1 { get; set; }
        public double? Sconto2 { get; set; }
        public double? Sconto3 { get; set; }

        public double? Maggiorazione1 { get; set; }
        public double? Maggiorazione2 { get; set; }
        public double? Maggiorazione3 { get; set; }

        public double? Margine { get; set; }
        public int? Sort { get; set; }

        public CalculationType CalcType { get; set; }

        /// <summary>
        /// Creo un nuovo ListinoOfferta,
        /// con lo stesso valore delle proprietà dell'attuale oggetto
        /// e con un nuovo Guid
        /// </summary>
        /// <returns>istanza della classe clonata</returns>
        public ListinoOfferta Clone()
        {
            // MemberwiseClone is shallow. The clone shares the Listino, ListinoCosto and Offerta
            // objects and their foreign keys, and only Id is replaced. Saving it therefore adds a
            // second row that points at the same lists and offer.
            var res = (ListinoOfferta)this.MemberwiseClone();
            res.Id = Guid.NewGuid();

            return res;
        }

        [NotMapped]
        public string Brand
        {
            get
            {
                // The cost list is consulted only when Listino is null. If the sale list is
                // present but has no brand, the result is empty even when the cost list has one.
                var listino = Listino ?? ListinoCosto;

                if (listino != null && listino.RifIdBrand != null)
                {
                    return listino.RifIdBrand.Descrizione;
                }

                return string.Empty;
            }
        }

        /// <summary>The name callers use for Brand (the brand's description).</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string BrandName => Brand;

        [NotMapped]
        public string BrandLabel
        {
            get
            {
                // Uses the same list choice as Brand but returns the brand's Label instead of its
                // Descrizione.
                var listino = Listino ?? ListinoCosto;

                if (listino != null && listino.RifIdBrand != null)
                {
                    return listino.RifIdBrand.Label;
                }

                return string.Empty;
            }
        }

        [NotMapped]
        public string ValutaListinoCosto
        {
            get
            {
                // Reads only the cost list, with no fallback to the sale list, and gives an empty
                // string when the list or its currency is not loaded.
                if (ListinoCosto != null && ListinoCosto.Valuta != null)
                {
                    return ListinoCosto.Valuta.Sigla;
                }
                return string.Empty;

            }
        }

        [NotMapped]
        public string ValutaListino
        {
            get
            {
                // Reads only the sale list, and gives an empty string when it or its currency is
                // not loaded.
                if (Listino != null && Listino.Valuta != null)
                {
                    return Listino.Valuta.Sigla;
                }
                return string.Empty;

            }
        }

        /// <summary>
        /// Neither of these previous rates is stored by Entity Framework, and both default to 0
        /// rather than null on a new or reloaded entity.
        /// </summary>
        [NotMapped]
        public double PreviousCambioValutaListino { get; set; }

        [NotMapped]
        public double PreviousCambioValutaListinoCosto { get; set; }
    }
}
