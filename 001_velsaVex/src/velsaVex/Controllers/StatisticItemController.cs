using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// StatisticItemController - REST API per CRUD di StatisticItem (the sold items of the offers)
    /// </summary>
    public class StatisticItemController : ControllerBase<StatisticItem>
    {
        public StatisticItemController() : base() { }

        public StatisticItemController(String tenantName) : base(tenantName) { }

        public StatisticItemController(IQuoteContext db) : base(db) { }

        /// <summary>
        /// The statistic rows in the given currency, of the brand, item and country when given,
        /// whose date of the chosen kind falls in the range; with the brand name, item code,
        /// currency code and the item's descriptions in the given language filled in.
        /// </summary>
        internal List<StatisticItem> RetrieveStatisticItems(Guid loginUserId, Guid currencyId, string currentLanguage, Guid? brandId, Guid? itemId, Guid? countryId,
            DateTime? startDate, DateTime? endDate, FilterDateType filterDateType)
        {
            Func<StatisticItem, DateTime> data = filterDateType == FilterDateType.OfferCreateDate ? s => s.OfferCreateDate
                : filterDateType == FilterDateType.OfferModDate ? s => s.OfferModDate
                : filterDateType == FilterDateType.RowCreateDate ? (s => s.RowCreateDate) : s => s.RowModDate;
            var items = db.StatisticItems.Where(s => s.CurrencyId == currencyId && (brandId == null || s.BrandId == brandId)
                    && (itemId == null || s.ItemId == itemId) && (countryId == null || s.CountryId == countryId)).ToList()
                .Where(s => (startDate == null || data(s) >= startDate) && (endDate == null || data(s) <= endDate)).ToList();
            string sigla = db.Valute.Find(currencyId)?.Sigla;
            foreach (var item in items)
            {
                item.CurrencyCode = sigla;
                item.BrandName = db.Brands.Find(item.BrandId)?.Descrizione;
                var articolo = db.Articoli.Find(item.ItemId);
                item.ItemCode = articolo?.Codice;
                item.Picture = articolo?.Filephoto;
                var descrizione = db.ArticoliDescrizione.FirstOrDefault(d => d.RifArticolo_Id == item.ItemId && d.RifLanguage.DescrizioneBreve == currentLanguage);
                item.ShortDescr = descrizione?.DescrizBreve;
                item.LongDescr = descrizione?.DescrizCompleta;
            }
            return items;
        }
    }
}
