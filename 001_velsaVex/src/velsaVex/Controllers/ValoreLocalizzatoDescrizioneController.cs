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
    /// ValoreLocalizzatoDescrizioneController - REST API per CRUD delle descrizioni per lingua dei
    /// valori localizzati
    /// </summary>
    public partial class ValoreLocalizzatoDescrizioneController : ControllerBase<ValoreLocalizzatoDescrizione>
    {
        #region Constructor

        public ValoreLocalizzatoDescrizioneController() : base() { }

        public ValoreLocalizzatoDescrizioneController(String tenantName) : base(tenantName) { }

        public ValoreLocalizzatoDescrizioneController(IQuoteContext db) : base(db) { }

        #endregion

        #region API Actions Override

        public IHttpActionResult PostValoreLocalizzatoDescrizione(Guid id, ValoreLocalizzatoDescrizione record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7211, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7211);
            }
        }

        public IHttpActionResult PutValoreLocalizzatoDescrizione(Guid id, ValoreLocalizzatoDescrizione record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7212, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7212);
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// Deletes the description; a failure is logged, not thrown.
        /// </summary>
        internal void DeleteDescrizione(Guid id)
        {
            try
            {
                DeleteRecord(id);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7213, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        /// <summary>
        /// The description of the value in the language; with useDefaultLanguage, the one in the
        /// default language when that language has none. Null when there is none. With tracking
        /// false the description is read without being attached to db.
        /// </summary>
        internal static ValoreLocalizzatoDescrizione FindDescrizione(Guid valoreId, Guid? linguaId, bool tracking, bool useDefaultLanguage, IQuoteContext db)
        {
            IQueryable<ValoreLocalizzatoDescrizione> query = db.ValoriLocalizzatiDescrizioni.Include(d => d.Lingua).Where(d => d.Valore_Id == valoreId);
            if (!tracking)
            {
                query = query.AsNoTracking();
            }
            List<ValoreLocalizzatoDescrizione> descrizioni = query.ToList();
            return descrizioni.FirstOrDefault(d => d.Lingua_Id == linguaId)
                ?? (useDefaultLanguage ? descrizioni.FirstOrDefault(d => d.Lingua != null && d.Lingua.ValoreDefault) : null);
        }

        /// <summary>
        /// FindDescrizione for many values at once, by value id.
        /// </summary>
        internal Dictionary<Guid, ValoreLocalizzatoDescrizione> GetDescrizioniByIds(List<Guid> valoriId, Guid? linguaId, bool tracking, bool useDefaultLanguage, IQuoteContext db)
        {
            IQueryable<ValoreLocalizzatoDescrizione> query = db.ValoriLocalizzatiDescrizioni.Include(d => d.Lingua).Where(d => d.Valore_Id.HasValue && valoriId.Contains(d.Valore_Id.Value));
            if (!tracking)
            {
                query = query.AsNoTracking();
            }
            var result = new Dictionary<Guid, ValoreLocalizzatoDescrizione>();
            foreach (var gruppo in query.ToList().GroupBy(d => d.Valore_Id.Value))
            {
                var descrizione = gruppo.FirstOrDefault(d => d.Lingua_Id == linguaId)
                    ?? (useDefaultLanguage ? gruppo.FirstOrDefault(d => d.Lingua != null && d.Lingua.ValoreDefault) : null);
                if (descrizione != null)
                {
                    result[gruppo.Key] = descrizione;
                }
            }
            return result;
        }

        /// <summary>
        /// Puts the value's description in the language into its base text, which the caller
        /// then shows; a value with none keeps its base text.
        /// </summary>
        internal void CopyIQFieldToFillWithLanguage(ValoreLocalizzato valore, Lingua lingua)
        {
            if (valore == null || lingua == null)
            {
                return;
            }
            var descrizione = FindDescrizione(valore.Id, lingua.Id, false, false, db);
            if (descrizione != null)
            {
                valore.DescrizioneBase = descrizione.Descrizione;
            }
        }

        /// <summary>
        /// FindDescrizione on this controller's context, falling back to the default language.
        /// </summary>
        internal ValoreLocalizzatoDescrizione GetValoreLocalizzatoDescrizioneFromTenant(Guid valoreId, Guid? linguaId, bool tracking)
        {
            return FindDescrizione(valoreId, linguaId, tracking, true, db);
        }

        /// <summary>
        /// Loads into the value its descriptions in the language (all of them when lingua is null).
        /// </summary>
        internal void LoadDescrizioni(ValoreLocalizzato valore, Lingua lingua)
        {
            Guid? linguaId = lingua?.Id;
            valore.Descrizioni = db.ValoriLocalizzatiDescrizioni.Where(d => d.Valore_Id == valore.Id && (linguaId == null || d.Lingua_Id == linguaId)).ToList();
        }

        /// <summary>
        /// The descriptions of the value with their languages.
        /// </summary>
        internal List<ValoreLocalizzatoDescrizione> GetDescrizioniByValoreId(Guid valoreId)
        {
            return db.ValoriLocalizzatiDescrizioni.Include(d => d.Lingua).Where(d => d.Valore_Id == valoreId).ToList();
        }

        /// <summary>
        /// The description with its value and language; null when there is none.
        /// </summary>
        internal ValoreLocalizzatoDescrizione GetDescrizioneById(Guid id)
        {
            return db.ValoriLocalizzatiDescrizioni.Include(d => d.Lingua).Include(d => d.Valore).FirstOrDefault(d => d.Id == id);
        }

        /// <summary>
        /// True when the value has a description in the language.
        /// </summary>
        internal bool ExistsForValoreAndLingua(Guid valoreId, Guid linguaId)
        {
            return db.ValoriLocalizzatiDescrizioni.Any(d => d.Valore_Id == valoreId && d.Lingua_Id == linguaId);
        }

        #endregion
    }
}
