/*
 * Serves article-property records through a Web API controller built on a generic ControllerBase,
 * loading each one with its property, the property's descriptions, allowed values and unit of
 * measure. Create and update swap the linked property and localized value in the request for rows
 * already in the context, so saving links to stored entities instead of inserting copies.
 * DeleteCascade removes a record, then its localized value with its descriptions, then one
 * offer-line property for the same property, each through another controller built from the
 * current tenant's description. Each method apart from the constructors and CanDelete catches
 * exceptions, logs a fixed error id and returns null, false or a 500 carrying that id.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public class ProprietaArticoloController : ControllerBase<ProprietaArticolo>
    {
        public ProprietaArticoloController() : base() { }
        public ProprietaArticoloController(string tenantName) : base(tenantName) { }
        public ProprietaArticoloController(IQuoteContext db) : base(db) { }

        /// <summary>
        /// The query is deferred: the Include chain only describes which related data to load, and
        /// it runs when the caller enumerates it.
        /// </summary>
        public override IQueryable<ProprietaArticolo> GetRecords()
        {
            try
            {
                return db.ProprietaArticoli.Include(a => a.Proprieta)
                                           .Include(a => a.Proprieta.Descrizioni.Select(d => d.Lingua))
                                           .Include(a => a.Proprieta.ValoriAmmissibiliProprieta.Select(b => b.StrValue.Descrizioni.Select(d => d.Lingua)))
                                           .Include(a => a.Proprieta.Um).AsQueryable();
            }
            catch (Exception Ex)
            {
                // Logs 3384 and returns null, so callers must allow for a null query.
                new DataExchangeWriteLog() { ErrorID = 3384, ErrorMessage = Ex.Message }.WriteLogEntry();
                return null;
            }
        }



        public IHttpActionResult PostProprietaArticolo(Guid id, ProprietaArticolo record)
        {
            try
            {
                if (!ModelState.IsValid) return BadRequest(ModelState);

                // Replaces the property sent by the client with the stored row of the same id and
                // copies its id into the foreign key, so attaching the record does not insert a
                // second copy of the property.
                if (record.Proprieta != null)
                {
                    record.Proprieta = db.Proprieta.Where(f => f.Id == record.Proprieta.Id).FirstOrDefault();
                    record.Proprieta_Id = record.Proprieta.Id;
                }

                // A localized value sent with the record is always added as a new row and inserted
                // in the same save.
                if (record.StrValue != null)
                    db.ValoriLocalizzati.Add(record.StrValue);

                if (!ModelState.IsValid) return BadRequest(ModelState);

                // Attaching and then marking the entry Added makes EF insert this record while the
                // property fetched above stays Unchanged.
                db.Set<ProprietaArticolo>().Attach(record);
                db.Entry(record).State = System.Data.Entity.EntityState.Added;

                try
                {
                    db.SaveChanges();
                }

                catch (DbUpdateException)
                {
                    // A failed save is answered with 409 Conflict when a record with this id
                    // already exists; any other update failure is rethrown to the outer catch and
                    // logged as 3385.
                    if (RecordExists(record.Id)) return Conflict();
                    else throw;
                }

                db.SaveChanges();


                // Answers 201 with a location built from the DefaultApi route and the record id.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception Ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3385, ErrorMessage = Ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3385);
            }
        }


        public IHttpActionResult PutProprietaArticolo(Guid id, ProprietaArticolo record)
        {
            try
            {
                // The route id and the body id must match, otherwise the request gets 400.
                if (id != record.Id) return BadRequest();
                if (!ModelState.IsValid) return BadRequest(ModelState);


                if (record.Proprieta != null)
                {
                    record.Proprieta = db.Proprieta.Where(f => f.Id == record.Proprieta.Id).FirstOrDefault();
                    record.Proprieta_Id = record.Proprieta.Id;
                }

                if (record.StrValue != null)
                {

                    // The edited text is kept before the stored value replaces the incoming one,
                    // then copied onto it. For example, if the client sends value X with text "B"
                    // and the database holds "A", the tracked X gets "B" and that is what is
                    // saved.
                    var descrizioneBase = record.StrValue.DescrizioneBase;

                    ValoreLocalizzato valore = db.ValoriLocalizzati.Where(x => x.Id == record.StrValue.Id).FirstOrDefault();

                    // When no stored value has the sent id, the sent value is inserted as a new
                    // row.
                    if (valore != null)
                    {
                        record.StrValue = valore;
                        record.StrValue_Id = record.StrValue.Id;
                        record.StrValue.DescrizioneBase = descrizioneBase;
                    }
                    else
                        db.ValoriLocalizzati.Add(record.StrValue);

                }

                var entry = db.Entry(record);


                // The record from the request body is not tracked, so the stored record with the
                // same id is loaded with its property and value, and that entry receives the
                // changes; if there is no stored match the answer is 404.
                if (entry.State == System.Data.Entity.EntityState.Detached)
                {
                    var attachedEntity = db.ProprietaArticoli.Include(a => a.Proprieta).Include(a => a.StrValue).Where(a => a.Id == id);
                    if (attachedEntity.Count() != 0)
                    {
                        entry = db.Entry(attachedEntity.First());
                    }
                    else return NotFound();
                }

                // SetValues copies only scalar properties, foreign keys included; the navigation
                // references are set by hand on the next two lines so the tracked entity points at
                // the resolved property and value.
                entry.CurrentValues.SetValues(record);
                entry.Entity.Proprieta = record.Proprieta;
                entry.Entity.StrValue = record.StrValue;


                try
                {
                    db.SaveChanges();
                }

                catch (Exception Ex)
                { throw; }

                // Marking the entry Modified makes the second save write every scalar column of
                // the row, not only the ones EF found changed.
                entry.State = System.Data.Entity.EntityState.Modified;

                try { db.SaveChanges(); }
                catch (Exception Ex) { throw; }

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception Ex)
            {
                // Logs 3386 and answers 500 with that id as the body.
                new DataExchangeWriteLog() { ErrorID = 3386, ErrorMessage = Ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3386);
            }
        }


        protected override bool RecordExists(Guid id)
        {
            try
            {
                // True when at least one row has the id. A query error is logged as 3387 and
                // counts as not existing, so in Post the original update exception is rethrown
                // instead of turning into a Conflict.
                return db.Set<ProprietaArticolo>().Count(e => e.Id == id) > 0;
            }
            catch (Exception Ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3387, ErrorMessage = Ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Returns false when the record is missing, when DeleteRecord throws (not logged) or on
        /// any later error (logged 3388). It returns true once the record itself is deleted, even
        /// if nothing else was removed.
        /// </summary>
        internal bool DeleteCascade(Guid ProprietaArticolo_Id)
        {
            try
            {
                var record = db.ProprietaArticoli.Include(a => a.Proprieta).Where(a => a.Id == ProprietaArticolo_Id).Include(a => a.StrValue.Descrizioni).FirstOrDefault();

                if (record != null)
                {

                    // The property id and the value are read before the record is deleted, because
                    // the later cleanup steps need them.
                    Guid? proprietaId = record.Proprieta?.Id;
                    ValoreLocalizzato valLoc = record.StrValue;

                    try
                    {
                        DeleteRecord(ProprietaArticolo_Id);
                    }
                    catch (Exception Ex)
                    {
                        return false;
                    }

                    if (valLoc != null)
                    {
                        if (valLoc.Descrizioni != null)
                        {
                            if (valLoc.Descrizioni.Count > 0)
                            {
                                // The descriptions are deleted one by one through their own
                                // controller, before the value that owns them.
                                var valLocDescrizioneController = new ValoreLocalizzatoDescrizioneController(db.CurrentTenant?.Descrizione);

                                foreach (ValoreLocalizzatoDescrizione item in valLoc.Descrizioni)
                                    valLocDescrizioneController.DeleteDescrizione(item.Id);
                            }
                        }

                        var valLocController = new ValoreLocalizzatoController(db.CurrentTenant?.Descrizione);
                        valLocController.DeleteQuietly(valLoc.Id);
                    }

                    // Only the first offer-line property that refers to the same property is
                    // removed, together with its values.
                    var proprRiga = db.ProprietaRigheOfferte.Where(a => a.Proprieta != null && a.Proprieta.Id == proprietaId).FirstOrDefault();

                    if (proprRiga != null)
                    {
                        var proprRigaController = new ProprietaRigaOffertaController(db.CurrentTenant?.Descrizione);
                        proprRigaController.DeleteRecordWithValues(proprRiga.Id);
                    }

                    return true;
                }

                return false;
            }
            catch (Exception Ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3388, ErrorMessage = Ex.Message }.WriteLogEntry();
                return false;
            }
        }


        internal List<ProprietaArticolo> GetRecordList()
        {
            try
            {
                // Loads every record with its property and value into memory, or returns null
                // after logging 3389.
                return db.ProprietaArticoli.Include(a => a.Proprieta).Include(a => a.StrValue).ToList();
            }
            catch (Exception Ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3389, ErrorMessage = Ex.Message }.WriteLogEntry();
                return null;
            }
        }

        internal bool HasArticleWithProprieta(Guid ProprietaId)
        {
            try
            {
                // True as soon as any record links to the given property; a query error is logged
                // as 3390 and read as false.
                var attachedEntity = db.ProprietaArticoli.Where(a => a.Proprieta != null && a.Proprieta.Id == ProprietaId).FirstOrDefault();

                if (attachedEntity != null)
                {
                    return true;
                }

                return false;
            }
            catch (Exception Ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3390, ErrorMessage = Ex.Message }.WriteLogEntry();
                return false;
            }
        }

        internal bool CanDelete(Guid ProprietaArticolo_Id)
        {
            // Deletion is refused only when the record's property is still used by an article
            // property instance or an offer-line property instance. A missing record, or one with
            // no property, is reported as deletable. There is no try block here, so database
            // errors reach the caller.
            var proprietaArticoloDetached = db.ProprietaArticoli.Include(a => a.Proprieta).Where(a => a.Id == ProprietaArticolo_Id).FirstOrDefault();

            if (proprietaArticoloDetached != null)
            {
                if (proprietaArticoloDetached.Proprieta != null)
                {
                    if (db.ProprietaIstanzeArticoli.Any(a => a.Proprieta != null && a.Proprieta.Id == proprietaArticoloDetached.Proprieta.Id)) return false;

                    if (db.ProprietaIstanzeRigheOfferte.Any(a => a.Proprieta != null && a.Proprieta.Id == proprietaArticoloDetached.Proprieta.Id)) return false;

                    return true;
                }
            }

            return true;
        }
    }
}
