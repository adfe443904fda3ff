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
    /// ProprietaDescrizioneController - REST API per CRUD di ProprietaDescrizione
    /// </summary>
    public class ProprietaDescrizioneController : ControllerBase<ProprietaDescrizione>
    {
        #region Constructor

        public ProprietaDescrizioneController() : base() { }

        public ProprietaDescrizioneController(String tenantName) : base(tenantName) { }

        public ProprietaDescrizioneController(IQuoteContext db) : base(db) { }

        #endregion

        #region API Actions Override

        public IHttpActionResult PostProprietaDescrizione(Guid id, ProprietaDescrizione record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7291, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7291);
            }
        }

        public IHttpActionResult PutProprietaDescrizione(Guid id, ProprietaDescrizione record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7292, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7292);
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// Deletes the description; a failure is thrown to the caller.
        /// </summary>
        internal void DeleteById(Guid id)
        {
            DeleteRecord(id);
        }

        /// <summary>
        /// The description of the property in the language; null when there is none. With
        /// tracking false it is read without being attached to the context.
        /// </summary>
        internal ProprietaDescrizione GetProprietaDescrizioneFromProprietaId(Guid proprietaId, Guid? linguaId, bool tracking)
        {
            IQueryable<ProprietaDescrizione> query = db.ProprietaDescrizioni.Include(d => d.Lingua)
                .Where(d => d.Proprieta_Id == proprietaId && d.Lingua_Id == linguaId);
            return (tracking ? query : query.AsNoTracking()).FirstOrDefault();
        }

        /// <summary>
        /// The descriptions in the language of many properties, by property id.
        /// </summary>
        internal Dictionary<Guid, ProprietaDescrizione> GetDictionaryByProprietaIds(List<Guid> proprietaIds, Guid? linguaId, bool tracking, IQuoteContext context)
        {
            IQueryable<ProprietaDescrizione> query = context.ProprietaDescrizioni.Include(d => d.Lingua)
                .Where(d => d.Proprieta_Id.HasValue && proprietaIds.Contains(d.Proprieta_Id.Value) && d.Lingua_Id == linguaId);
            return (tracking ? query : query.AsNoTracking()).ToList()
                .GroupBy(d => d.Proprieta_Id.Value).ToDictionary(g => g.Key, g => g.First());
        }

        /// <summary>
        /// The descriptions of the property with their languages.
        /// </summary>
        internal List<ProprietaDescrizione> GetByProprietaWithLingua(Guid proprietaId)
        {
            return db.ProprietaDescrizioni.Include(d => d.Lingua).Where(d => d.Proprieta_Id == proprietaId).ToList();
        }

        /// <summary>
        /// The description with its property and language; null when there is none.
        /// </summary>
        internal ProprietaDescrizione GetByIdWithRelated(Guid id)
        {
            return db.ProprietaDescrizioni.Include(d => d.Lingua).Include(d => d.Proprieta).FirstOrDefault(d => d.Id == id);
        }

        /// <summary>
        /// True when the property has a description in the language.
        /// </summary>
        internal bool ExistsForProprietaAndLingua(Guid proprietaId, Guid linguaId)
        {
            return db.ProprietaDescrizioni.Any(d => d.Proprieta_Id == proprietaId && d.Lingua_Id == linguaId);
        }

        #endregion
    }
}
