/*
 * Creates and updates PermessoUtenteOfferta records over HTTP, saves a batch of them in one
 * transaction, and deletes them by offer id. Single posts and puts go to the base class's
 * _PostRecord and _PutRecord. GenericPutElements opens a database transaction and passes each item
 * to the private PutPermessoUtenteOfferta overload. That overload inserts when the id is
 * Guid.Empty and updates otherwise. Failures are logged through DataExchangeWriteLog under a fixed
 * numeric id, and the public actions return that id in a 500 response.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Results;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class PermessoUtenteOffertaController : ControllerBase<PermessoUtenteOfferta>
    {
        public PermessoUtenteOffertaController() : base()
        {
        }

        public PermessoUtenteOffertaController(string tenantName) : base(tenantName)
        {
        }

        public PermessoUtenteOffertaController(IQuoteContext db) : base(db)
        {
        }

        #region Transazionale/Abstract

        public IHttpActionResult PostPermessoUtenteOfferta(Guid id, PermessoUtenteOfferta record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                // Any exception becomes a 500 whose body is 3341, the same id that is logged, so a
                // client's error can be matched to its log entry.
                new DataExchangeWriteLog { ErrorID = 3341, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3341);
            }
        }

        public IHttpActionResult PutPermessoUtenteOfferta(Guid id, PermessoUtenteOfferta record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3342, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3342);
            }
        }

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Counts the matching rows without loading the entity. If the query fails, it logs
                // 3343 and reports the record as absent.
                return db.Set<PermessoUtenteOfferta>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3343, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Each item is an insert when its id is Guid.Empty and an update otherwise. The
        /// transaction commits only if every item succeeds.
        /// </summary>
        [ActionName("GenericPutElements")]
        public IHttpActionResult GenericPutElements([FromBody] ObservableCollection<PermessoUtenteOfferta> Elements)
        {
            try
            {
                ObservableCollection<PermessoUtenteOfferta> elementsUpdated = new ObservableCollection<PermessoUtenteOfferta>();

                using (var transaction = db.Database.BeginTransaction())
                {
                    foreach (var item in Elements)
                    {
                        // The offer is loaded from this context so the saved record points to a
                        // tracked entity rather than the copy sent in the body. If no offer
                        // matches, the reference stays null.
                        OffertaTestata offerta = null;
                        if (item.Offerta != null)
                            offerta = db.OfferteTestata.Where(t => t.Id == item.Offerta.Id).FirstOrDefault();
                        // Each item is saved with its own SaveChanges. One that fails stops the
                        // request, and the items saved before it are rolled back.
                        PermessoUtenteOfferta updated = PutPermessoUtenteOfferta(item.Id, item, offerta);
                        // The overload returns null for invalid model state, an id mismatch, a
                        // duplicate insert, a missing row on update, or any logged exception. Each
                        // of these becomes a 404, and the transaction is disposed without
                        // committing.
                        if (updated == null)
                        {
                            return NotFound();
                        }
                        elementsUpdated.Add(updated);
                    }
                    transaction.Commit();
                }

                if (elementsUpdated == null) return null;
                return CreatedAtRoute("DefaultApi", null, elementsUpdated);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3345, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3345);
            }
        }

        /// <summary>
        /// Example: with id Guid.Empty the record is inserted. With id X and record.Id X, the
        /// values are copied onto stored row X. With id X and record.Id Y, it returns null and
        /// never touches the database.
        /// </summary>
        private PermessoUtenteOfferta PutPermessoUtenteOfferta(Guid id, PermessoUtenteOfferta record, OffertaTestata offerta)
        {
            try
            {
                if (!ModelState.IsValid) return null;

                if (id == Guid.Empty)
                {
                    record.Offerta = offerta;
                    if (record.Permesso != null)
                    {
                        record.Permesso = db.Permessi.Where(t => t.Id == record.Permesso.Id).FirstOrDefault();
                    }
                    if (record.Utente != null)
                    {
                        record.Utente = db.LoginUsers.Where(t => t.Id == record.Utente.Id).FirstOrDefault();
                    }
                    // Attach brings in the looked-up Permesso and Utente as unchanged entities.
                    // Setting only the root to Added means only this record is inserted.
                    db.Set<PermessoUtenteOfferta>().Attach(record);
                    db.Entry(record).State = EntityState.Added;
                    try
                    {
                        _ = db.SaveChanges();
                    }
                    catch (DbUpdateException)
                    {
                        // If an insert fails and the id already exists, the record is treated as a
                        // duplicate and null is returned. Any other failure is rethrown to the
                        // outer catch, which logs 3344.
                        if (RecordExists(record.Id))
                        {
                            return null;
                        }
                        else
                        {
                            throw;
                        }
                    }
                    return record;
                }
                else
                {
                    if (id != record.Id)
                    {
                        return null;
                    }

                    // Find returns null for an unknown id, and then Entry throws, so the outer
                    // catch logs 3344 and returns null.
                    var entityToUpdate = db.Set<PermessoUtenteOfferta>().Find(id);
                    var valuesEntity = db.Entry(entityToUpdate);
                    // SetValues copies only scalar properties, so changes to Offerta, Permesso or
                    // Utente in the body are not applied on update.
                    valuesEntity.CurrentValues.SetValues(record);
                    valuesEntity.State = EntityState.Modified;
                    try
                    {
                        _ = db.SaveChanges();
                    }
                    catch (DbUpdateConcurrencyException)
                    {
                        if (!RecordExists(id))
                        {
                            return null;
                        }
                        else
                        {
                            throw;
                        }
                    }
                    return valuesEntity.Entity;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3344, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }

        #endregion

        #region Transazionale/Specific

        /// <summary>
        /// Marks every record linked to the offer id as removed and deletes them all with one
        /// SaveChanges. No exception is caught here, so failures reach the caller.
        /// </summary>
        internal void DeleteByOffertaId(Guid offertaId)
        {
            foreach (var entity in db.PermessiUtentiOfferte.Where(t => t.Offerta != null && t.Offerta.Id == offertaId))
            {
                db.Set<PermessoUtenteOfferta>().Remove(entity);
            }
            db.SaveChanges();
        }

        #endregion
    }
}
