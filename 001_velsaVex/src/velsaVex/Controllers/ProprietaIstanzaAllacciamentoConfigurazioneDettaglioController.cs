/*
 * Exposes Web API actions that read, insert, update and check records of
 * ProprietaIstanzaAllacciamentoConfigurazioneDettaglio through the db context inherited from
 * ControllerBase. Before inserting, Post replaces the record's Proprieta and
 * AllacciamentoConfigurazioneDettaglio references with the entities stored in db under the same
 * Id. It also first stores StrValue through a ValoreLocalizzatoController built for the current
 * tenant and then reloads it, so the new row refers to rows already in db. Every action catches
 * exceptions, writes the message through DataExchangeWriteLog with its own error number, and turns
 * the failure into null, false, nothing or a 500 response carrying that number.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Gestisce le proprietà dei dettagli degli allacciamenti delle istanze nella base dati
    /// </summary>
    public class ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController : ControllerBase<ProprietaIstanzaAllacciamentoConfigurazioneDettaglio>
    {
        /// <summary>
        /// Crea un ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController
        /// </summary>
        public ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController() : base() { }

        /// <summary>
        /// Crea un ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController con un nome di Tenant
        /// </summary>
        /// <param name="tenantName"></param>
        public ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController(String tenantName) : base(tenantName) { }

        /// <summary>
        /// Crea un ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController con un contesto
        /// </summary>
        /// <param name="db"></param>
        public ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController(IQuoteContext db) : base(db) { }

        /// <summary>
        /// Restituisce i dati dalla base dati
        /// </summary>
        /// <returns></returns>
        override public IQueryable<ProprietaIstanzaAllacciamentoConfigurazioneDettaglio> GetRecords()
        {
            // The query is only built here and runs when the caller enumerates it, so database
            // errors mostly surface later. If building it throws, the error is logged and null is
            // returned, so callers must handle a null query.
            try
            {
                return db.ProprietaIstanzeAllacciamentiConfigurazioniDettaglio.AsQueryable();
            }
            catch (Exception exc)
            {
                DataExchange.DataExchangeWriteLog dw = new DataExchange.DataExchangeWriteLog();
                dw.ErrorID = 3409;
                dw.ErrorMessage = exc.Message;
                dw.WriteLogEntry();

                return null;
            }
        }

        // POST: api/ProprietaIstanzaAllacciamentoConfigurazioneDettaglio
        /// <summary>
        /// Con il metodo Post inserisco un nuovo record nella tabella ProprietaIstanzaAllacciamentoConfigurazioneDettaglio
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        [ResponseType(typeof(ProprietaIstanzaAllacciamentoConfigurazioneDettaglio))]
        [HttpPost]
        public IHttpActionResult PostProprietaIstanzaAllacciamentoConfigurazioneDettaglio(Guid id, ProprietaIstanzaAllacciamentoConfigurazioneDettaglio record)
        {
            try
            {
                // The localized-value controller is created with the current tenant's Descrizione.
                // If db.CurrentTenant is null, the null-conditional passes null as the tenant
                // name.
                ValoreLocalizzatoController vl = new ValoreLocalizzatoController(db.CurrentTenant?.Descrizione );

                // Replaces the Proprieta sent by the client with the entity stored under the same
                // Id. If no row matches, FirstOrDefault leaves the reference null.
                if(record.Proprieta != null)
                    record.Proprieta = db.Proprieta.Where(r => r.Id == record.Proprieta.Id).FirstOrDefault();
                if (record.StrValue != null)
                {
                    // StrValue is first posted to ValoreLocalizzatoController under its own Id.
                    // Only an Ok result with non-null content replaces it. Any other result type
                    // leaves the client's object in place.
                    IHttpActionResult res = vl.PostValoreLocalizzato(record.StrValue.Id, record.StrValue);
                    if (res is System.Web.Http.Results.OkNegotiatedContentResult<ValoreLocalizzato>)
                    {
                        var x = (System.Web.Http.Results.OkNegotiatedContentResult<ValoreLocalizzato>)res;
                        if (x.Content != null)
                        {
                            record.StrValue = x.Content;
                        }

                    }
                    // Whatever the post returned, the value is reloaded from ValoriLocalizzati by
                    // Id. The record then points to the stored row, or to null if none is found.
                    if (record.StrValue != null)
                        record.StrValue = db.ValoriLocalizzati.Where(r => r.Id == record.StrValue.Id).FirstOrDefault();
                }
                // Same lookup as for Proprieta. A missing Id turns the reference into null instead
                // of a new entity.
                if (record.AllacciamentoConfigurazioneDettaglio != null)
                    record.AllacciamentoConfigurazioneDettaglio = db.AllacciamentoConfigurazioneDettagli.Where(r => r.Id == record.AllacciamentoConfigurazioneDettaglio.Id).FirstOrDefault();

                // Validation runs after the lookups above, so an invalid body has already caused
                // the StrValue post before 400 is returned.
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // Attach puts the record and its resolved references in the Unchanged state.
                // Marking only the record Added makes SaveChanges insert it without inserting the
                // referenced entities again.
                db.Set<ProprietaIstanzaAllacciamentoConfigurazioneDettaglio>().Attach(record);
                db.Entry(record).State = EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // If a DbUpdateException occurs and a row with this Id already exists, the
                    // action returns 409 Conflict. Any other update failure is rethrown to the
                    // outer catch.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }

                var currentProprietaIstanzaAllacciamentoConfigurazioneDettaglio = db.ProprietaIstanzeAllacciamentiConfigurazioniDettaglio.Where(x => x.Id == record.Id).FirstOrDefault();

                // Responds 201 with a location built from the DefaultApi route and the new Id. The
                // body is the record with its references replaced as above.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                // Any failure, including the rethrow above, is logged and answered with status 500
                // whose body is the error number.
                DataExchange.DataExchangeWriteLog dw = new DataExchange.DataExchangeWriteLog();
                dw.ErrorID = 3410;
                dw.ErrorMessage = ex.Message;
                dw.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3410);
            }
        }

        // PUT: api/ProprietaIstanzaAllacciamentoConfigurazioneDettaglio/5
        /// <summary>
        /// Con il metodo Put memorizzo un record nella tabella ProprietaIstanzaAllacciamentoConfigurazioneDettaglio
        /// </summary>
        /// <param name="id"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        [ResponseType(typeof(ProprietaIstanzaAllacciamentoConfigurazioneDettaglio))]
        [HttpPut]
        public IHttpActionResult PutProprietaIstanzaAllacciamentoConfigurazioneDettaglio(Guid id, ProprietaIstanzaAllacciamentoConfigurazioneDettaglio record)
        {
            try
            {
                // The update is done by the inherited _PutRecord. This action only adds logging
                // and the 500 response when it throws.
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dw = new DataExchange.DataExchangeWriteLog();
                dw.ErrorID = 3411;
                dw.ErrorMessage = ex.Message;
                dw.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3411);
            }
        }

        /// <summary>
        /// Controlla se esiste un record nella tabella ProprietaIstanzaAllacciamentoConfigurazioneDettaglio
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Counts matching rows rather than loading them. A query failure is logged and
                // reported as false, so inside Post a failing save is then rethrown instead of
                // returning Conflict.
                return db.Set<ProprietaIstanzaAllacciamentoConfigurazioneDettaglio>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dw = new DataExchange.DataExchangeWriteLog();
                dw.ErrorID = 3412;
                dw.ErrorMessage = ex.Message;
                dw.WriteLogEntry();

                return false;
            }
        }

        /// <summary>
        /// Callable only within this assembly. Deletes through the base DeleteRecord and, on
        /// failure, only logs, so the caller gets no signal that the delete did not happen.
        /// </summary>
        internal void DeleteRecordById(Guid id)
        {
            try
            {
                base.DeleteRecord(id);
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dw = new DataExchange.DataExchangeWriteLog();
                dw.ErrorID = 3413;
                dw.ErrorMessage = ex.Message;
                dw.WriteLogEntry();
            }
        }
    }
}
