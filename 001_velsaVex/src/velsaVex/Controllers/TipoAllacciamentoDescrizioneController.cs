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
    /// TipoAllacciamentoDescrizioneController - REST API per CRUD di TipoAllacciamentoDescrizione
    /// </summary>
    public class TipoAllacciamentoDescrizioneController : ControllerBase<TipoAllacciamentoDescrizione>
    {
        #region Constructor

        public TipoAllacciamentoDescrizioneController() : base() { }

        public TipoAllacciamentoDescrizioneController(String tenantName) : base(tenantName) { }

        public TipoAllacciamentoDescrizioneController(IQuoteContext db) : base(db) { }

        #endregion

        #region API Actions Override

        public IHttpActionResult PostTipoAllacciamentoDescrizione(Guid id, TipoAllacciamentoDescrizione record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7301, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7301);
            }
        }

        public IHttpActionResult PutTipoAllacciamentoDescrizione(Guid id, TipoAllacciamentoDescrizione record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7302, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7302);
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// The description of the connection type in the language; null when there is none.
        /// With tracking false it is read without being attached to the context.
        /// </summary>
        internal TipoAllacciamentoDescrizione FindByIdAndLingua(Guid tipoAllacciamentoId, Guid? linguaId, bool tracking)
        {
            IQueryable<TipoAllacciamentoDescrizione> query = db.Set<TipoAllacciamentoDescrizione>().Include(d => d.RifLanguage)
                .Where(d => d.RifTipoAllacciamento_Id == tipoAllacciamentoId && d.RifLanguage_Id == linguaId);
            return (tracking ? query : query.AsNoTracking()).FirstOrDefault();
        }

        /// <summary>
        /// The descriptions of the connection type with their languages.
        /// </summary>
        internal List<TipoAllacciamentoDescrizione> GetByTipoAllacciamento(Guid tipoAllacciamentoId)
        {
            return db.Set<TipoAllacciamentoDescrizione>().Include(d => d.RifLanguage).Where(d => d.RifTipoAllacciamento_Id == tipoAllacciamentoId).ToList();
        }

        /// <summary>
        /// The description with its connection type and language; null when there is none.
        /// </summary>
        internal TipoAllacciamentoDescrizione FindWithRelations(Guid id)
        {
            return db.Set<TipoAllacciamentoDescrizione>().Include(d => d.RifLanguage).Include(d => d.RifTipoAllacciamento).FirstOrDefault(d => d.Id == id);
        }

        /// <summary>
        /// True when the connection type has a description in the language.
        /// </summary>
        internal bool ExistsForTipoAndLingua(Guid tipoAllacciamentoId, Guid linguaId)
        {
            return db.Set<TipoAllacciamentoDescrizione>().Any(d => d.RifTipoAllacciamento_Id == tipoAllacciamentoId && d.RifLanguage_Id == linguaId);
        }

        #endregion
    }
}
