using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// ArticoloDescrizioneController - REST API per CRUD di ArticoloDescrizione
    /// </summary>
    public partial class ArticoloDescrizioneController : ControllerBase<ArticoloDescrizione>
    {
        #region Constructor

        public ArticoloDescrizioneController() : base() { }

        public ArticoloDescrizioneController(String tenantName) : base(tenantName) { }

        public ArticoloDescrizioneController(IQuoteContext db) : base(db) { }

        #endregion

        #region Helper

        /// <summary>
        /// The descriptions of the article in the language, leaving out cancelled ones; with
        /// useDefaultLanguage, those in the default language when the language has none. With
        /// noTracking they are read without being attached to db.
        /// </summary>
        internal static List<ArticoloDescrizione> GetByArticoloAndLanguage(Guid articoloId, Guid? linguaId, bool useDefaultLanguage, IQuoteContext db, bool noTracking)
        {
            IQueryable<ArticoloDescrizione> query = db.ArticoliDescrizione.Include(d => d.RifLanguage)
                .Where(d => d.RifArticolo_Id == articoloId && d.Status != Stato.Cancellato);
            if (noTracking)
            {
                query = query.AsNoTracking();
            }
            List<ArticoloDescrizione> descrizioni = query.ToList();
            List<ArticoloDescrizione> inLingua = descrizioni.Where(d => linguaId.HasValue && d.RifLanguage_Id == linguaId).ToList();
            if (inLingua.Count == 0 && useDefaultLanguage)
            {
                inLingua = descrizioni.Where(d => d.RifLanguage != null && d.RifLanguage.ValoreDefault).ToList();
            }
            return inLingua;
        }

        /// <summary>
        /// The description of the article in exactly that language; null when there is none.
        /// </summary>
        internal ArticoloDescrizione Get_DescrizioniArticolo(Guid articoloId, Guid linguaId, IQuoteContext db)
        {
            return GetByArticoloAndLanguage(articoloId, linguaId, false, db, true).FirstOrDefault();
        }

        /// <summary>
        /// The technical sheet of the article in the language (default language when it has
        /// none), by language id.
        /// </summary>
        internal Dictionary<Guid, string> BuildDescriptionMap(Guid articoloId, Guid linguaId, IQuoteContext db)
        {
            var result = new Dictionary<Guid, string>();
            ArticoloDescrizione descrizione = GetByArticoloAndLanguage(articoloId, linguaId, true, db, true).FirstOrDefault(d => d.Filetechnics != null);
            if (descrizione != null)
            {
                result[linguaId] = descrizione.Filetechnics;
            }
            return result;
        }

        #endregion
    }
}
