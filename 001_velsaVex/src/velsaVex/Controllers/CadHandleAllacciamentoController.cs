/*
 * Serves Web API actions for CadHandleAllacciamento records, where deletion sets Status to
 * Stato.Cancellato instead of removing rows. Create and update hand the record to the _PostRecord
 * and _PutRecord helpers of ControllerBase. Before that, create swaps any referenced
 * AllacciamentoRigaOfferta for the instance loaded from the context. Single and bulk deletion look
 * records up by id and change only Status before saving. Every caught exception is logged with an
 * error number, and that number is also returned with status 500.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public class CadHandleAllacciamentoController : velsaVex.Controllers.ControllerBase<CadHandleAllacciamento>
    {
        #region Class constructors

        public CadHandleAllacciamentoController(string tenantName) : base(tenantName)
        {
        }

        public CadHandleAllacciamentoController(velsaVex.DAL.IQuoteContext db) : base(db)
        {
        }

        public CadHandleAllacciamentoController() : base()
        {
        }

        #endregion

        /// <summary>
        /// Always reports true, telling callers that this type is deleted through the SoftDelete
        /// override below.
        /// </summary>
        public override bool CanSoftDelete()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                var exLog = new DataExchangeWriteLog
                {
                    ErrorID = 3022,
                    ErrorMessage = ex.Message
                };
                exLog.WriteLogEntry();

                return false;
            }
        }

        protected override IHttpActionResult SoftDelete(Guid id)
        {
            try
            {
                // The lookup is by id alone. A missing id returns 404; otherwise the status change
                // is saved and the updated record is returned with 200.
                var CadHandleAllacciamento = db.CadHandlesAllacciamento.Where(x => x.Id == id).FirstOrDefault();
                if (CadHandleAllacciamento == null)
                    return NotFound();

                CadHandleAllacciamento.Status = Stato.Cancellato;
                db.SaveChanges();

                return Ok(CadHandleAllacciamento);
            }
            catch (Exception ex)
            {
                var exLog = new DataExchangeWriteLog
                {
                    ErrorID = 3023,
                    ErrorMessage = ex.Message
                };
                exLog.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3023);
            }
        }

        // POST: api/CadHandleAllacciamento
        public IHttpActionResult PostCadHandleAllacciamento(Guid id, CadHandleAllacciamento record)
        {
            try
            {
                if (record != null)
                {
                    // When the record references an AllacciamentoRigaOfferta, the reference is
                    // replaced with the entity stored under that id, so the record points at the
                    // context's instance rather than the deserialized copy. If no match is found,
                    // the posted reference is kept.
                    if (record.AllacciamentoRigaOfferta != null)
                    {
                        var query = db.AllacciamentiRigheOfferte.Where(x => x.Id == record.AllacciamentoRigaOfferta.Id);

                        if (query.Count() > 0)
                            record.AllacciamentoRigaOfferta = query.First();
                    }
                }

                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                var exLog = new DataExchangeWriteLog
                {
                    ErrorID = 3025,
                    ErrorMessage = ex.Message
                };
                exLog.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3025);
            }
        }

        // PUT: api/CadHandleAllacciamento
        public IHttpActionResult PutCadHandleAllacciamento(Guid id, CadHandleAllacciamento record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                var exLog = new DataExchangeWriteLog
                {
                    ErrorID = 3026,
                    ErrorMessage = ex.Message
                };
                exLog.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3026);
            }
        }

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Counts across all tenants; on a query error it logs 3027 and reports the record
                // as absent.
                return db.Set<CadHandleAllacciamento>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                var exLog = new DataExchangeWriteLog
                {
                    ErrorID = 3027,
                    ErrorMessage = ex.Message
                };
                exLog.WriteLogEntry();

                return false;
            }
        }

        [HttpPost]
        [Route("api/CadHandleAllacciamento/DeleteElements/")]
        public IHttpActionResult DeleteElements([FromBody] List<Guid> idList)
        {
            try
            {
                // A null list changes nothing and still answers 200.
                if (idList != null)
                {
                    foreach (Guid curId in idList)
                    {
                        // Ids with no matching record are skipped, and a repeated id just sets the
                        // same status again. For example, with [a, b, a] where b is missing, a is
                        // cancelled and b is ignored.
                        var CadHandleAllacciamento = db.CadHandlesAllacciamento.Where(x => x.Id == curId).FirstOrDefault();

                        if (CadHandleAllacciamento != null)
                            CadHandleAllacciamento.Status = Stato.Cancellato;
                    }

                    // One SaveChanges after the loop writes all status changes together, so a
                    // failure saves none of them and returns 4057.
                    this.db.SaveChanges();
                }

                return Ok();
            }
            catch (Exception ex)
            {
                var exLog = new DataExchangeWriteLog
                {
                    ErrorID = 4057,
                    ErrorMessage = ex.Message
                };
                exLog.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 4057);
            }
        }
    }
}
