/*
 * Creates and updates Ruolo records together with their PermessoRuolo link rows over Web API, and
 * offers internal helpers for tenant-scoped listing, description lookup, cascade deletion and
 * loading a Ruolo with its tenant. Every method works through the db context inherited from
 * ControllerBase. POST detaches the incoming link list and re-adds it after saving, while PUT
 * diffs the list against the stored one. Both resolve each referenced Permesso, Ruolo and Tenant
 * to the tracked entity with the same Id and save in steps. Link deletions are passed to a
 * PermessoRuoloController built from the current tenant's Descrizione. Each method catches its own
 * errors and logs them through DataExchangeWriteLog with a fixed error ID; the API methods then
 * answer 500 with that ID, and the helpers return false or null or return nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class RuoloController : ControllerBase<Ruolo>
    {
        #region ... Costructors ...

        /// <summary>
        /// The three constructors only pass their argument to ControllerBase, which decides which
        /// context and tenant are used.
        /// </summary>
        public RuoloController() : base()
        {
            
        }

        public RuoloController(string tenantName) : base(tenantName)
        {

        }

        public RuoloController(DAL.IQuoteContext db) : base(db)
        {

        }

        #endregion

        #region ... Custom Methods ...

        // POST: api/Ruolo
        public IHttpActionResult PostRuolo(Guid id, Ruolo record)
        {
            List<PermessoRuolo> myDetails;

            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // The links are taken off the record before Attach, which would otherwise bring
                // the whole graph into the context, including client-built Permesso objects. They
                // are re-added once the Ruolo row has been saved.
                myDetails = record.Permessi;
                record.Permessi = null;
                // Every link must carry a Permesso whose Id exists in db.Permessi. A null or empty
                // list passes this check.
                if (myDetails != null && myDetails.Any(e => e.Permesso == null || !db.Permessi.Any(t => t.Id == e.Permesso.Id)))
                {
                    return BadRequest();
                }
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                if (record.Tenant != null)
                {
                    // Swaps the client's Tenant for the stored one with the same Id and copies its
                    // Id into the foreign key.
                    record.Tenant = db.Tenants.FirstOrDefault(t => t.Id == record.Tenant.Id);
                    record.Tenant_Id = record.Tenant.Id;
                }

                db.Ruoli.Attach(record);
                // Attach tracks the record as Unchanged, so its state is raised to Added to insert
                // it with the Id the client sent.
                db.Entry(record).State = EntityState.Added;
                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A failed insert whose Id is already stored becomes 409 Conflict. Any other
                    // failure is rethrown to the outer catch, which answers 500 with code 3476.
                    if (RecordExists(record.Id))
                        return Conflict();
                    else
                        throw;
                }

                if (myDetails != null)
                {
                    foreach (PermessoRuolo e in myDetails)
                    {
                        // Each link is pointed at the saved Ruolo, and its Permesso is replaced by
                        // the tracked entity before it is added. The second SaveChanges then
                        // inserts all the links.
                        e.Ruolo = record;
                        e.Ruolo_Id = record.Id;

                        e.Permesso = db.Permessi.Where(t => t.Id == e.Permesso.Id).FirstOrDefault();
                        e.Permesso_Id = e.Permesso.Id;

                        db.PermessiRuoli.Add(e);

                    }
                }

                // Puts the links back on the record so that the 201 response body includes them.
                record.Permessi = myDetails;

                db.SaveChanges();

                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dbLog = new DataExchangeWriteLog() { ErrorID = 3476, ErrorMessage = ex.Message };
                dbLog.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3476);
            }
        }

        // PUT: api/Ruolo/5
        public IHttpActionResult PutRuolo(Guid id, Ruolo record)
        {
            List<PermessoRuolo> LastDetails = new List<PermessoRuolo>();

            List<PermessoRuolo> toRemove = new List<PermessoRuolo>();

            try
            {
                // The route id and the body Id must match, or the request gets 400.
                if (id != record.Id)
                {
                    return BadRequest();
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                if (record.Tenant != null)
                {
                    record.Tenant = db.Tenants.FirstOrDefault(t => t.Id == record.Tenant.Id);
                }

                var LastDetail = db.Entry(record);

                // An untracked record is not used directly. The stored Ruolo is loaded with its
                // links and each link's Permesso and Ruolo, and LastDetail then refers to that
                // stored entity; if no row has this id, the answer is 404.
                if (LastDetail.State == EntityState.Detached)
                {
                    var query = from p in db.Ruoli.Include(t => t.Permessi.Select(g => g.Permesso)).Include(t => t.Permessi.Select(g => g.Ruolo))
                                where p.Id == id
                                select p;

                    if (query.Count() > 0)
                        LastDetail = db.Entry(query.First());
                    else
                        return NotFound();
                }

                // Rejects the request when any link names a Permesso that is not stored. Null
                // links and links without a Permesso are not checked here.
                if (record.Permessi != null && record.Permessi.Any(p => p != null && p.Permesso != null && !db.Permessi.Any(t => t.Id == p.Permesso.Id)))
                {
                    return BadRequest();
                }

                // SetValues copies only scalar properties onto the tracked entity; Tenant and
                // Permessi are not copied this way. Any failure of the following save is ignored
                // and processing goes on.
                LastDetail.CurrentValues.SetValues(record);
                try
                {

                    db.SaveChanges();
                }
                catch { }

                // faccio lista con l'aggiunta degli elementi non ancora collegati e poi eliminando quelli che non ci sono più (in questo modo non li
                // eliminerò se ci sono riferimenti aggiuntivi
                if (record.Permessi != null)
                {
                    // This diff runs only when the request carries a list, so a null list leaves
                    // stored links untouched. A stored link is kept when exactly one incoming link
                    // has its Id; otherwise it goes to toRemove. For example, stored A,B and
                    // incoming B,C gives A removed, B kept and C added. If B appears twice in the
                    // request, B is removed and neither copy is added.
                    foreach (var myItem in LastDetail.Entity.Permessi)
                    {
                        if (myItem != null)
                        {
                            var myMatches = record.Permessi.Where(l => l.Id == myItem.Id);
                            if (myMatches != null && myMatches.Count() == 1)
                            {
                                PermessoRuolo myMatch = myMatches.First();
                                if (myMatch.Permesso != null)
                                {
                                    myMatch.Permesso = db.Permessi.Where(t => t.Id == myMatch.Permesso.Id).FirstOrDefault();
                                    myMatch.Permesso_Id = myMatch.Permesso.Id;
                                }

                                if (myMatch.Ruolo != null)
                                {
                                    myMatch.Ruolo = db.Ruoli.Where(t => t.Id == myMatch.Ruolo.Id).FirstOrDefault();
                                    myMatch.Ruolo_Id = myMatch.Ruolo.Id;
                                }

                                continue;
                            }

                            toRemove.Add(myItem);
                        }
                    }

                    // Incoming links whose Id is not among the stored links have their Permesso
                    // and Ruolo resolved to tracked entities, and are then queued in LastDetails
                    // to be added.
                    foreach (var myItem in record.Permessi)
                    {
                        if (myItem != null) {  // 12/02/2021 aggiunto per protezione nel caso di problemi dal frontend
                            if (LastDetail.Entity.Permessi.Where(l => l.Id == myItem.Id).Count() == 0)
                            {
                                if (myItem.Permesso != null)
                                {
                                    myItem.Permesso = db.Permessi.Where(t => t.Id == myItem.Permesso.Id).FirstOrDefault();
                                    myItem.Permesso_Id = myItem.Permesso.Id;
                                }

                                if (myItem.Ruolo != null)
                                {
                                    myItem.Ruolo = db.Ruoli.Where(t => t.Id == myItem.Ruolo.Id).FirstOrDefault();
                                    myItem.Ruolo_Id = myItem.Ruolo.Id;
                                }

                                LastDetails.Add(myItem);

                            }

                        }
                    }

                    // collego la lista
                    foreach (PermessoRuolo myItem in LastDetails)
                        LastDetail.Entity.Permessi.Add(myItem);


                    // Links are only detached from the collection here; their rows are deleted
                    // after the save below.
                    foreach (PermessoRuolo myItem in toRemove)
                        LastDetail.Entity.Permessi.Remove(myItem);
                }


                // The entity is marked Modified and saved. A failure is rethrown and reaches the
                // outer catch as code 3477.
                LastDetail.State = EntityState.Modified;
                try
                {
                    db.SaveChanges();
                }
                catch (Exception)
                {
                    throw;
                }

                // elimino i dettagli rimossi
                if (toRemove != null  && toRemove.Count > 0)
                {
                    // Each removed link is deleted through a PermessoRuoloController created from
                    // the current tenant's Descrizione.
                    PermessoRuoloController myController = new PermessoRuoloController(db?.CurrentTenant?.Descrizione);
                    foreach(var myItem in toRemove)
                        myController.DeleteRecordLogged(myItem.Id);
                }


                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dbLog = new DataExchangeWriteLog() { ErrorID = 3477, ErrorMessage = ex.Message };
                dbLog.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3477);
            }
        }

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Counts rows with this Id. If the count fails, the error is logged and false is
                // returned, so PostRuolo rethrows its insert error instead of answering 409.
                return db.Set<Ruolo>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dbLog = new DataExchangeWriteLog() { ErrorID = 3478, ErrorMessage = ex.Message };
                dbLog.WriteLogEntry();

                return false;
            }
        }

        internal List<Ruolo> GetAll()
        {
            List < Ruolo > myRes;
            try
            {
                // Loads the current tenant's Ruoli with their Tenant, their links and each link's
                // Permesso and Ruolo. The result is sorted by Descrizione in memory; null is
                // returned on error.
                var query = from p in db.Ruoli.Include(t => t.Permessi.Select(g => g.Permesso)).Include(t => t.Permessi.Select(g => g.Ruolo))
                            .Include(t => t.Tenant)
                            where p.Tenant.Id == db.CurrentTenant.Id
                            select p;

                // ordino
                myRes = query.ToList();
                if (myRes != null)
                    myRes = myRes.OrderBy(b => b.Descrizione).ToList();


                return myRes;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dbLog = new DataExchangeWriteLog() { ErrorID = 3480, ErrorMessage = ex.Message };
                dbLog.WriteLogEntry();

                return null;
            }

        }

        internal bool DescriptionExists(string desRuolo)
        {
            try
            {
                // Compares descriptions case-insensitively by upper-casing both sides, within the
                // current tenant only. Rows with a null Descrizione are skipped. An error is
                // logged and read as "not found".
                var query = from p in db.Ruoli
                            where p.Tenant.Id == db.CurrentTenant.Id &&
                            p.Descrizione != null &&
                            p.Descrizione.ToUpper() == desRuolo.ToUpper()
                            select p;

                return query.Any();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dbLog = new DataExchangeWriteLog() { ErrorID = 3481, ErrorMessage = ex.Message };
                dbLog.WriteLogEntry();

                return false;
            }

        }

        internal void DeleteRuoloCascade(Guid id)
        {
            try
            {
                var query = from p in db.Ruoli
                            where p.Id == id
                            select p;

                // The links are loaded with the Ruolo because they must be deleted before the
                // Ruolo itself. An unknown id returns without doing anything.
                Ruolo myRecord = query.Include(n => n.Permessi).FirstOrDefault();
                if (myRecord == null)
                    return;

                // prima devo avere eliminato tutti i permessi
                if (myRecord.Permessi != null && myRecord.Permessi.Count > 0)
                {
                    PermessoRuoloController myController = new PermessoRuoloController(db?.CurrentTenant?.Descrizione);
                    foreach (var myItem in myRecord.Permessi)
                        myController.DeleteRecordLogged(myItem.Id);
                }

                // A fresh context for the same tenant description replaces db, so DeleteRecord
                // does not work on the context that loaded myRecord and its links.
                db = new DAL.IQuoteContext(false, 300, db?.CurrentTenant?.Descrizione, default(Guid?)); // per resettare la sessione e non far div. errore
                this.DeleteRecord(myRecord.Id);

            }
            catch (Exception ex)
            {
                // Errors are logged with code 3482 and not rethrown, so callers cannot tell
                // whether the delete succeeded.
                DataExchangeWriteLog dbLog = new DataExchangeWriteLog() { ErrorID = 3482, ErrorMessage = ex.Message };
                dbLog.WriteLogEntry();
            }
        }

        internal Ruolo GetByIdWithTenant(Guid id)
        {
            try
            {
                // Loads only the Tenant navigation, not the links. It returns null both when the
                // id is unknown and on error.
                var query = from p in db.Ruoli.Include(t => t.Tenant)
                            where p.Id == id
                            select p;

                return query.FirstOrDefault();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dbLog = new DataExchangeWriteLog() { ErrorID = 3483, ErrorMessage = ex.Message };
                dbLog.WriteLogEntry();

                return null;
            }

        }

        #endregion

    }
}
