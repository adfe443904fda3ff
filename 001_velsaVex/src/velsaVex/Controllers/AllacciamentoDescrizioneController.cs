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
    /// AllacciamentoDescrizioneController - REST API per CRUD di AllacciamentoDescrizione
    /// </summary>
    public class AllacciamentoDescrizioneController : ControllerBase<AllacciamentoDescrizione>
    {
        #region Constructor

        public AllacciamentoDescrizioneController() : base() { }

        public AllacciamentoDescrizioneController(String tenantName) : base(tenantName) { }

        public AllacciamentoDescrizioneController(IQuoteContext db) : base(db) { }

        #endregion

        #region Helper

        /// <summary>
        /// The description of the connection in the language; null when there is none. With
        /// tracking false it is read without being attached to the context.
        /// </summary>
        internal AllacciamentoDescrizione GetAllacciamentoDescrizioneFromAllacciamentoId(Guid allacciamentoId, Guid? linguaId, bool tracking, IQuoteContext context)
        {
            IQueryable<AllacciamentoDescrizione> query = context.Set<AllacciamentoDescrizione>().Include(d => d.RifLanguage)
                .Where(d => d.RifId_Id == allacciamentoId && d.RifLanguage_Id == linguaId);
            return (tracking ? query : query.AsNoTracking()).FirstOrDefault();
        }

        /// <summary>
        /// GetAllacciamentoDescrizioneFromAllacciamentoId on this controller's context.
        /// </summary>
        internal AllacciamentoDescrizione FindDescriptionInDefaultContext(Guid allacciamentoId, Guid? linguaId, bool tracking)
        {
            return GetAllacciamentoDescrizioneFromAllacciamentoId(allacciamentoId, linguaId, tracking, db);
        }

        /// <summary>
        /// The descriptions in the language of many connections, by connection id.
        /// </summary>
        internal Dictionary<Guid, AllacciamentoDescrizione> FindDescriptionsByIds(List<Guid> allacciamentiId, Guid? linguaId, bool tracking, IQuoteContext context)
        {
            IQueryable<AllacciamentoDescrizione> query = context.Set<AllacciamentoDescrizione>().Include(d => d.RifLanguage)
                .Where(d => d.RifId_Id.HasValue && allacciamentiId.Contains(d.RifId_Id.Value) && d.RifLanguage_Id == linguaId);
            return (tracking ? query : query.AsNoTracking()).ToList()
                .GroupBy(d => d.RifId_Id.Value).ToDictionary(g => g.Key, g => g.First());
        }

        #endregion
    }
}
