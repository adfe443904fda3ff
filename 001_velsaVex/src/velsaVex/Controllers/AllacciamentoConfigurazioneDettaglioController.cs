/*
 * Data controller for configuration detail rows. The constructors pass the base class either
 * nothing, a tenant name or a supplied IQuoteContext. DeleteDettaglio wraps DeleteRecord, discards
 * its result and logs any exception with its own error ID instead of throwing.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public class AllacciamentoConfigurazioneDettaglioController : ControllerBase<AllacciamentoConfigurazioneDettaglio>
    {
        public AllacciamentoConfigurazioneDettaglioController() : base() { }
        public AllacciamentoConfigurazioneDettaglioController(string tenantName) : base(tenantName) { }
        public AllacciamentoConfigurazioneDettaglioController(IQuoteContext db) : base(db) { }

        #region [ DeleteDettaglio ]

        internal void DeleteDettaglio(Guid Id)
        {
            try { var result = DeleteRecord(Id); }
            catch (Exception err) { DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 5252, ErrorMessage = err.Message }; log.WriteLogEntry(); }
        }

        #endregion [ DeleteDettaglio ]


    }
}
