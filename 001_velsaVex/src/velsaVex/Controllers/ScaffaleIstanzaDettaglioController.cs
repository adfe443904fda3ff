/*
 * Holds the controller for ScaffaleIstanzaDettaglio records, built on ControllerBase, whose one
 * added method removes a record from a chain linked through Next.
 */
using Newtonsoft.Json;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Data.Entity.Infrastructure;

namespace velsaVex.Controllers
{
    public class ScaffaleIstanzaDettaglioController : ControllerBase<ScaffaleIstanzaDettaglio>
    {
        #region "Costruttori"

        public ScaffaleIstanzaDettaglioController() : base()
        {
        }

        public ScaffaleIstanzaDettaglioController(string tenantName) : base(tenantName)
        {
        }

        public ScaffaleIstanzaDettaglioController(IQuoteContext db) : base(db) { }

        #endregion

        internal void UnlinkAndDeleteRecord(Guid id)
        {
            // Any exception is logged with ErrorID 3496 and not rethrown, so callers get no
            // failure signal.
            try
            {
                // Finds the record whose Next is id; FirstOrDefault unlinks only the first one,
                // and null means none points at id.
                var record = db.ScaffaliIstanzeDettagli.FirstOrDefault(s => s.Next != null && s.Next.Id == id);

                if (record != null)
                {
                    record.Next = null;
                }

                // Runs after the link is cleared, so the preceding record no longer points at the
                // removed one.
                DeleteRecord(id);
            }
            catch (Exception ex)
            { new DataExchangeWriteLog() { ErrorID = 3496, ErrorMessage = ex.Message }.WriteLogEntry(); }
        }
    }
}
