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
    /// ProprietaAllacciamentoController - REST API per CRUD di ProprietaAllacciamento
    /// </summary>
    public class ProprietaAllacciamentoController : ControllerBase<ProprietaAllacciamento>
    {
        #region Constructor

        public ProprietaAllacciamentoController() : base() { }

        public ProprietaAllacciamentoController(String tenantName) : base(tenantName) { }

        public ProprietaAllacciamentoController(IQuoteContext db) : base(db) { }

        #endregion

        #region Helper

        /// <summary>
        /// The description in the language of the property of the connection type's property
        /// proprietaTipoAllacciamentoId; null when there is none.
        /// </summary>
        internal ProprietaDescrizione FindDescrizione(Guid proprietaTipoAllacciamentoId, Guid? linguaId, bool tracking)
        {
            Guid? proprietaId = db.Set<ProprietaTipoAllacciamento>().Where(p => p.Id == proprietaTipoAllacciamentoId).Select(p => p.Proprieta_Id).FirstOrDefault();
            IQueryable<ProprietaDescrizione> query = db.ProprietaDescrizioni.Include(d => d.Lingua)
                .Where(d => d.Proprieta_Id == proprietaId && d.Lingua_Id == linguaId);
            return (tracking ? query : query.AsNoTracking()).FirstOrDefault();
        }

        #endregion
    }
}
