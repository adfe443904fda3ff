/*
 * Serves Web API actions for AllacciamentoArticolo records, which link an Articolo to an
 * Allacciamento and carry a list of property instances, all read and written through the tenant's
 * db context inherited from ControllerBase. POST saves the link first and then creates each
 * property instance through a ProprietaIstanzaAllacciamentoArticoloController built for the same
 * tenant. PUT loads the stored link with its properties and localized strings, merges the request
 * into that graph by Id, and saves once. Related Articolo, Allacciamento, Proprieta and Lingua
 * objects sent by the client are swapped for entities looked up by Id before saving. Every method
 * except GetByArticolo catches exceptions, logs them with its own code from 2906 to 2910, and
 * returns null, false, nothing, or a 500 carrying that code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.Models;
using velsaVex.DataExchange;
using velsaVex.DAL;

namespace velsaVex.Controllers
{
    public class AllacciamentoArticoloController : ControllerBase<AllacciamentoArticolo>
    {
        /// <summary>
        /// All three constructors pass straight to ControllerBase: one takes no arguments, one
        /// takes a tenant name (the form this class uses for its helper controllers), and one takes
        /// a context directly.
        /// </summary>
        public AllacciamentoArticoloController() : base() { }
        public AllacciamentoArticoloController(string tenantName) : base(tenantName) { }
        public AllacciamentoArticoloController(IQuoteContext db): base(db) { }

        /// <summary>
        /// Returns the set as a query that has not yet run, so callers can add filters before it
        /// executes; on an exception it logs code 2906 and returns null.
        /// </summary>
        public override IQueryable<AllacciamentoArticolo> GetRecords()
        {
            try {
                return db.AllacciamentoArticolo;
            }
            catch (Exception ex) {

                DataExchangeWriteLog log = new DataExchangeWriteLog() {
                    ErrorID = 2906,
                    ErrorMessage = ex.Message
                };

                log.WriteLogEntry();
                return null;
            }
        }

        // POST: api/AllacciamentoArticolo/5
        public IHttpActionResult PostAllacciamentoArticolo(Guid id, AllacciamentoArticolo record)
        {

            try {

                // Built from the current tenant's Descrizione so the property instances are
                // written for the same tenant; the name is null when no tenant is set.
                ProprietaIstanzaAllacciamentoArticoloController c_Proprieta = new ProprietaIstanzaAllacciamentoArticoloController(db.CurrentTenant?.Descrizione);
                // Client-sent Articolo and Allacciamento objects are replaced by entities loaded
                // by Id, so marking the record Added below does not insert them again; an unknown
                // Id leaves the reference null.
                if (record.Articolo != null) record.Articolo = db.Articoli.Where(o => o.Id == record.Articolo.Id).FirstOrDefault();
                if (record.Allacciamento != null) record.Allacciamento = db.Allacciamenti.Where(o => o.Id == record.Allacciamento.Id).FirstOrDefault();
                // Properties are set aside and cleared so the link row is inserted alone. For
                // example, a request with two properties causes one insert for the link and then
                // two separate property posts.
                List<ProprietaIstanzaAllacciamentoArticolo> NewProp = new List<ProprietaIstanzaAllacciamentoArticolo>();
                if (record.Proprieta != null) foreach(ProprietaIstanzaAllacciamentoArticolo p in record.Proprieta) NewProp.Add(p);
                record.Proprieta = null;

                if (!ModelState.IsValid) {
                    return BadRequest(ModelState);
                }

                // Attaching and then setting Added makes SaveChanges insert the record as a new
                // row, while the looked-up related entities stay as they are.
                db.Set<AllacciamentoArticolo>().Attach(record);
                db.Entry(record).State = EntityState.Added;

                try {
                    db.SaveChanges();
                }
                catch (DbUpdateException) {
                    // A DbUpdateException while a row with this Id already exists becomes 409
                    // Conflict; otherwise it is rethrown to the outer catch and ends as 500 with
                    // code 2907.
                    if (RecordExists(record.Id)) {
                        return Conflict();
                    }
                    else {
                        throw;
                    }
                }
                // Reloads the saved link so each new property points at the stored instance rather
                // than the request object. A property that is not created (its own failure is
                // logged by its controller) ends the call with 500 and 2907 instead of 201.
                AllacciamentoArticolo rec = db.AllacciamentoArticolo.Where(a => a.Id == record.Id).FirstOrDefault();
                foreach(ProprietaIstanzaAllacciamentoArticolo p in NewProp) {
                    p.AllacciamentoArticolo = rec;
                    // Only a CreatedAtRoute result counts as success; properties posted before the
                    // failing one remain stored together with the link.
                    if (!(c_Proprieta.PostProprietaIstanzaAllacciamentoArticolo(p.Id, p) is System.Web.Http.Results.CreatedAtRouteNegotiatedContentResult<ProprietaIstanzaAllacciamentoArticolo>))
                        return Content(HttpStatusCode.InternalServerError, 2907);
                }
                // The 201 body is the request object whose Proprieta list was cleared above, so it
                // returns the link without its properties.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex) {

                DataExchangeWriteLog log = new DataExchangeWriteLog() {
                    ErrorID = 2907,
                    ErrorMessage = ex.Message
                };

                log.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 2907);
            }


            
        }

        
        public IHttpActionResult PutAllacciamentoArticolo(Guid id, AllacciamentoArticolo record)
        {
            try {

                // The route id must equal the body's Id, otherwise the response is 400 with no
                // details.
                if (id != record.Id) return BadRequest();

                if (!ModelState.IsValid) {
                    return BadRequest(ModelState);
                }

                // If the request object is already tracked, it is edited directly. If not, the
                // stored record is loaded with its properties and their descriptions, and every
                // later change goes to that loaded entity.
                DbEntityEntry<AllacciamentoArticolo> exd = db.Entry(record);

                if (exd.State == EntityState.Detached) {

                    var existingRecords = db.AllacciamentoArticolo
                       .Include(a => a.Allacciamento)
                       .Include(a => a.Allacciamento.Simboli)
                       .Include(a => a.Allacciamento.Descrizioni)
                       .Include(a => a.Articolo.Descrizioni)
                       .Include(a => a.Proprieta.Select(p => p.Proprieta.ValoriAmmissibiliProprieta))
                       .Include(a => a.Proprieta.Select(p => p.Proprieta.Descrizioni))
                       .Include(a => a.Proprieta.Select(p => p.Proprieta.StrValue.Descrizioni))
                       .Include(a => a.Proprieta.Select(p => p.StrValue.Descrizioni))
                       .Where(p => p.Id == id);

                    // An Id with no stored row gives 404 before anything is changed.
                    if (existingRecords.Count() == 0) return NotFound();

                    exd = db.Entry(existingRecords.First());
                }

                if (record.Allacciamento != null) record.Allacciamento = db.Allacciamenti.Where(o => o.Id == record.Allacciamento.Id).FirstOrDefault();
                if (record.Articolo != null) record.Articolo = db.Articoli.Where(o => o.Id == record.Articolo.Id).FirstOrDefault();

                AllacciamentoArticolo currentRecord = exd.Entity;
                currentRecord.Allacciamento = record.Allacciamento;
                currentRecord.Articolo = record.Articolo;

                // Removals and additions are collected in these lists and applied after the loops,
                // so the Proprieta collection is never changed while it is being enumerated.
                List<ProprietaIstanzaAllacciamentoArticolo> PropDelete = new List<ProprietaIstanzaAllacciamentoArticolo>();
                List<ProprietaIstanzaAllacciamentoArticolo> PropNotRemove = new List<ProprietaIstanzaAllacciamentoArticolo>();

                // Merges stored properties with the request by Id. Stored {A,B} with request {B,C}
                // deletes A, updates B's values and adds C. A request with a null Proprieta list
                // deletes every stored property.
                foreach(ProprietaIstanzaAllacciamentoArticolo cur_p in currentRecord.Proprieta) {
                    if(cur_p != null) {
                        if(record.Proprieta != null) {
                            if(record.Proprieta.Where(a => a.Id == cur_p.Id).Count() > 0) {
                                ProprietaIstanzaAllacciamentoArticolo p = record.Proprieta.Where(a => a.Id == cur_p.Id).First();
                                cur_p.DblValue = p.DblValue;
                                cur_p.IntValue = p.IntValue;
                                cur_p.DateValue = p.DateValue;
                                // StrValue has three cases: a null in the request clears it; no
                                // stored value takes the request's object whole; both present
                                // merges the base text and the descriptions.
                                if (p.StrValue != null) {
                                    if (cur_p.StrValue != null) {
                                        cur_p.StrValue.DescrizioneBase = p.StrValue.DescrizioneBase;

                                        List<ValoreLocalizzatoDescrizione> NewDesc = new List<ValoreLocalizzatoDescrizione>();
                                        List<ValoreLocalizzatoDescrizione> DelDesc = new List<ValoreLocalizzatoDescrizione>();

                                        // A stored description matched by Id gets the request's
                                        // text and a freshly looked-up language; one with no
                                        // match, or any description when the request sends none,
                                        // is queued for removal.
                                        if(cur_p.StrValue.Descrizioni != null) foreach(ValoreLocalizzatoDescrizione vald in cur_p.StrValue.Descrizioni) {
                                            if (vald != null) {
                                                if(p.StrValue.Descrizioni != null) {
                                                    if(p.StrValue.Descrizioni.Where(a => a.Id == vald.Id).Count() > 0) {
                                                        ValoreLocalizzatoDescrizione vr = p.StrValue.Descrizioni.Where(a => a.Id == vald.Id).First();
                                                        vald.Descrizione = vr.Descrizione;
                                                        vald.Lingua = vr.Lingua != null ? db.Lingue.Where(a => a.Id == vr.Lingua.Id).FirstOrDefault() : null;
                                                    }
                                                    else DelDesc.Add(vald);
                                                }
                                                else DelDesc.Add(vald);
                                            }
                                        }

                                        // Request descriptions with an Id not yet stored are
                                        // attached to the stored string value and queued for
                                        // adding.
                                        if (p.StrValue.Descrizioni != null) foreach(ValoreLocalizzatoDescrizione vald in p.StrValue.Descrizioni) {
                                            if(vald != null) {
                                                if(cur_p.StrValue.Descrizioni.Where(a => a.Id == vald.Id).Count() == 0) {
                                                    vald.Valore = cur_p.StrValue;
                                                    vald.Lingua = vald.Lingua != null ? db.Lingue.Where(a=>a.Id == vald.Lingua.Id).FirstOrDefault() : null;
                                                    NewDesc.Add(vald);
                                                }
                                            }
                                        }

                                        // Additions are applied before removals; both lists hold
                                        // different descriptions, so this order does not change
                                        // the result.
                                        foreach (ValoreLocalizzatoDescrizione d in NewDesc) cur_p.StrValue.Descrizioni.Add(d);
                                        foreach (ValoreLocalizzatoDescrizione d in DelDesc) cur_p.StrValue.Descrizioni.Remove(d);

                                    }
                                    else {
                                        cur_p.StrValue = p.StrValue;
                                        if (cur_p.StrValue.Descrizioni != null) foreach(ValoreLocalizzatoDescrizione d in cur_p.StrValue.Descrizioni) d.Lingua = db.Lingue.Where(a => a.Id == d.Lingua.Id).FirstOrDefault();
                                    }
                                }
                                else {
                                    cur_p.StrValue = null;
                                }
                            }
                            else {
                                PropDelete.Add(cur_p);
                            }
                        }
                        else {
                            PropDelete.Add(cur_p);
                        }
                    }
                }

                // A request property whose Id is not stored becomes new: it is tied to the loaded
                // link, and its Proprieta definition and description languages are replaced by
                // stored entities looked up by Id.
                if (record.Proprieta != null) foreach(ProprietaIstanzaAllacciamentoArticolo p in record.Proprieta) {
                    if (p != null) {
                        if (currentRecord.Proprieta.Where(a => a.Id == p.Id).Count() == 0) {
                            p.AllacciamentoArticolo = currentRecord;
                            p.Proprieta = db.Proprieta.Where(a => a.Id == p.Proprieta.Id).FirstOrDefault();
                            if (p.StrValue != null && p.StrValue.Descrizioni != null) foreach(ValoreLocalizzatoDescrizione d in p.StrValue.Descrizioni) if (d != null) d.Lingua = d.Lingua != null ? db.Lingue.Where(a => a.Id == d.Lingua.Id).FirstOrDefault() : null;
                            PropNotRemove.Add(p);
                        }
                    }
                }

                foreach (ProprietaIstanzaAllacciamentoArticolo p in PropNotRemove) currentRecord.Proprieta.Add(p);
                foreach (ProprietaIstanzaAllacciamentoArticolo p in PropDelete) currentRecord.Proprieta.Remove(p);

                // Setting Modified marks every scalar column of the link for update, so the row is
                // written even when only its references or properties changed.
                exd.State = EntityState.Modified;

                try {
                    db.SaveChanges();
                }
                catch (DbUpdateConcurrencyException) {
                    // If the row vanished during the save, the response is 404; any other
                    // concurrency failure is rethrown and ends as 500 with code 2908.
                    if (!RecordExists(id)) {
                        return NotFound();
                    }
                    else {
                        throw;
                    }
                }

                // A successful update returns 204 with no body.
                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex) {

                DataExchangeWriteLog log = new DataExchangeWriteLog() {
                    ErrorID = 2908,
                    ErrorMessage = ex.Message
                };

                log.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 2908);
            }

            
        }

        

        /// <summary>
        /// Counts rows with the given Id in the database. A failing query logs code 2909 and
        /// returns false, which makes POST rethrow and PUT answer 404.
        /// </summary>
        protected override bool RecordExists(Guid id)
        {
            try {
                return db.Set<AllacciamentoArticolo>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex) {

                DataExchangeWriteLog log = new DataExchangeWriteLog() {
                    ErrorID = 2909,
                    ErrorMessage = ex.Message
                };

                log.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Deletes every property instance of the link and each one's string value through their
        /// own controllers, then deletes the link itself; any exception is only logged with code
        /// 2910 and is not reported to the caller.
        /// </summary>
        internal void DeleteWithProperties(Guid id) {

            try {

                ProprietaIstanzaAllacciamentoArticoloController c_Proprieta = new ProprietaIstanzaAllacciamentoArticoloController(db.CurrentTenant?.Descrizione);
                ValoreLocalizzatoController c_VL = new ValoreLocalizzatoController(db.CurrentTenant?.Descrizione);

                // Loaded without tracking because only the Ids of each instance and its StrValue
                // are needed for the deletes.
                var existingRecords = db.ProprietaIstanzeAllacciamentiArticoli
                   .Include(p => p.AllacciamentoArticolo)
                   .Include(p => p.StrValue)
                   .Where(p => p.AllacciamentoArticolo.Id == id)
                   .AsNoTracking()
                   .ToList();

                foreach (ProprietaIstanzaAllacciamentoArticolo p in existingRecords) {
                    c_Proprieta.DeleteRecord(p.Id);
                    if(p.StrValue != null) c_VL.DeleteRecord(p.StrValue.Id);
                }

                DeleteRecord(id); // cancello il record
            }
            catch (Exception ex) {

                DataExchangeWriteLog log = new DataExchangeWriteLog() {
                    ErrorID = 2910,
                    ErrorMessage = ex.Message
                };

                log.WriteLogEntry();
            }
        }

        /// <summary>
        /// Returns null when no article id is given. Otherwise it returns an untracked list,
        /// possibly empty, of the article's links with the connection type, symbols, descriptions
        /// with language, property definitions, values and units loaded. Exceptions are not caught
        /// here and reach the caller.
        /// </summary>
        internal List<AllacciamentoArticolo> GetByArticolo(Guid? idArticolo)
        {
            if (!idArticolo.HasValue) return null;

            return db.AllacciamentoArticolo.Include(a => a.Allacciamento.Type)
                                           .Include(a => a.Allacciamento.Simboli)
                                           .Include(a => a.Allacciamento.Descrizioni.Select(d => d.RifLanguage))
                                           .Include(a => a.Proprieta.Select(vl => vl.Proprieta.Descrizioni.Select(d => d.Lingua)))
                                           .Include(a => a.Proprieta.Select(vl => vl.StrValue.Descrizioni.Select(d => d.Lingua)))
                                           .Include(a => a.Proprieta.Select(vl => vl.Proprieta.StrValue.Descrizioni.Select(d => d.Lingua)))
                                           .Include(a => a.Proprieta.Select(vl => vl.Proprieta.Um.Grandezza))
                                           .Where(a => ((Guid?)a.Articolo.Id) == idArticolo)
                                           .AsNoTracking()
                                           .ToList();
        }
    }
}
