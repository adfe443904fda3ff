/*
 * Handles creating, updating, listing, checking and deleting ProprietaAnagrafica records through
 * the db context that each constructor hands to the base controller. Post and Put swap the
 * client-sent Proprieta for the one loaded by Id, and handle the localized StrValue before saving.
 * Put then copies the incoming values onto a tracked entity. Each non-constructor method wraps its
 * work in a catch-all that logs through DataExchangeWriteLog with its own error number, or returns
 * false. DeleteById removes the record first, then its ValoreLocalizzato and descriptions through
 * their own controllers built for the same tenant.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class ProprietaAnagraficaController : velsaVex.Controllers.ControllerBase<ProprietaAnagrafica>
    {
        public ProprietaAnagraficaController()
        {
        }

        /// <summary>
        /// Passes the tenant name to the base class, which supplies the db context used by every
        /// query here.
        /// </summary>
        public ProprietaAnagraficaController(string tenantName) : base(tenantName)
        {
        }

        /// <summary>
        /// Hands an existing IQuoteContext to the base class, so this controller works on that
        /// context.
        /// </summary>
        public ProprietaAnagraficaController(IQuoteContext db) : base(db)
        {
        }

        public IHttpActionResult PostProprietaAnagrafica(Guid id, ProprietaAnagrafica record)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // Loads the referenced Proprieta from the context so the record points at the
                // tracked row rather than the client's copy, and keeps Proprieta_Id in step with
                // it.
                if (record.Proprieta != null)
                {
                    record.Proprieta = db.Proprieta.FirstOrDefault(p => p.Id == record.Proprieta.Id);
                    record.Proprieta_Id = record.Proprieta.Id;
                }

                if (record.StrValue != null)
                {
                    // A new StrValue is queued for insert, so it is written by the same
                    // SaveChanges as the record.
                    db.ValoriLocalizzati.Add(record.StrValue);
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // Attach followed by setting the state to Added makes EF insert this record, while
                // related entities already tracked keep their own state.
                db.Set<ProprietaAnagrafica>().Attach(record);
                db.Entry(record).State = System.Data.Entity.EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A DbUpdateException for an Id that already exists becomes 409 Conflict. Any
                    // other failure is rethrown to the outer catch and logged as 3378.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }

                db.SaveChanges();
                // Returns 201 with a DefaultApi route to the new record's Id.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the client receives 500 with the bare
                // number 3378 as content.
                DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 3378, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3378);
            }
        }

        public IHttpActionResult PutProprietaAnagrafica(Guid id, ProprietaAnagrafica record)
        {
            try
            {
                // The route id must equal the body's Id, otherwise the result is 400 with no model
                // state.
                if (id != record.Id)
                {
                    return BadRequest();
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                if (record.Proprieta != null)
                {
                    record.Proprieta = db.Proprieta.FirstOrDefault(p => p.Id == record.Proprieta.Id);
                    record.Proprieta_Id = record.Proprieta.Id;
                }

                if (record.StrValue != null)
                {
                    // If StrValue already exists, the tracked instance replaces the client's and
                    // takes only DescrizioneBase from the request. For example, a request with
                    // StrValue Id X and description "A" updates stored X to "A" and drops the
                    // other fields sent. An unknown Id is added as a new row.
                    string description = record.StrValue.DescrizioneBase;
                    ValoreLocalizzato currentStrValue = db.ValoriLocalizzati.FirstOrDefault(i => i.Id == record.StrValue.Id);
                    if (currentStrValue != null)
                    {
                        record.StrValue = currentStrValue;
                        record.StrValue_Id = record.StrValue.Id;
                        record.StrValue.DescrizioneBase = description;
                    }
                    else
                    {
                        db.ValoriLocalizzati.Add(record.StrValue);
                    }
                }

                System.Data.Entity.Infrastructure.DbEntityEntry<ProprietaAnagrafica> Dbrecord = db.Entry(record);
                // When the incoming object is not tracked, the stored row, with its Proprieta and
                // StrValue loaded, becomes the entry to update. If no row has this id, the result
                // is 404.
                if (Dbrecord.State == System.Data.Entity.EntityState.Detached)
                {
                    if (db.ProprietaAnagrafiche.Include(i => i.Proprieta).Include(i => i.StrValue).Where(i => i.Id == id).Count() > 0)
                    {
                        Dbrecord = db.Entry(db.ProprietaAnagrafiche.Include(i => i.Proprieta).Include(i => i.StrValue).Where(i => i.Id == id).First());
                    }
                    else
                    {
                        return NotFound();
                    }
                }

                // SetValues copies scalar properties, including the foreign keys, by name but not
                // navigation properties, so those two are assigned explicitly.
                Dbrecord.CurrentValues.SetValues(record);
                Dbrecord.Entity.Proprieta = record.Proprieta;
                Dbrecord.Entity.StrValue = record.StrValue;

                try
                {
                    // Any error from this first save is ignored; the save runs again after the
                    // state change below.
                    db.SaveChanges();
                }
                catch { }

                // Marking the entry Modified makes the next save write every scalar column, not
                // only those the change tracker saw differ.
                Dbrecord.State = System.Data.Entity.EntityState.Modified;
                try
                {
                    db.SaveChanges();
                }
                catch (Exception) { throw; }

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 3379, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3379);
            }
        }

        /// <summary>
        /// Used by Post's conflict check. A query failure is logged as 3380 and counts as not
        /// existing.
        /// </summary>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                return db.Set<ProprietaAnagrafica>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 3380, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return false;
            }
        }

        internal List<ProprietaAnagrafica> GetAll()
        {
            try
            {
                List<ProprietaAnagrafica> records = db.ProprietaAnagrafiche.Include(i => i.Proprieta).Include(i => i.StrValue).ToList();
                // Sorting by Proprieta.InternalName happens only when every record has a
                // Proprieta. If any one of three records lacks it, the list keeps the order in
                // which it was loaded. On error the method returns null after logging 3381.
                if (!records.Where(i => i.Proprieta == null).Any())
                {
                    records = records.OrderBy(i => i.Proprieta.InternalName).ToList();
                }
                return records;
            }
            catch (Exception tex)
            {
                DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 3381, ErrorMessage = tex.Message };
                log.WriteLogEntry();
                return null;
            }
        }

        internal bool DeleteById(Guid id)
        {
            try
            {
                // Including StrValue.Descrizioni loads the descriptions now, while the record can
                // still be followed to them after it is deleted.
                ProprietaAnagrafica record = db.ProprietaAnagrafiche.Where(i => i.Id == id).Include(i => i.StrValue.Descrizioni).FirstOrDefault();
                if (record != null)
                {
                    ValoreLocalizzato valore = record.StrValue;

                    try //Elimino prima il record di proprietàAnagrafica per togliere qualsiasi tipo di dipendenza su StrValue
                    {
                        // DeleteRecord is inherited; if it throws, the method returns false
                        // without logging and leaves StrValue in place.
                        DeleteRecord(id);
                    }
                    catch (Exception) { return false; }

                    //Poi posso disfarmi di StrValue
                    if(valore != null)
                    {
                        if (valore.Descrizioni != null)
                        {
                            if (valore.Descrizioni.Count > 0)
                            {
                                // The tenant's Descrizione, or null when there is no current
                                // tenant, builds a separate controller that deletes each
                                // description by Id before the ValoreLocalizzato itself is removed
                                // with DeleteQuietly.
                                ValoreLocalizzatoDescrizioneController newValoreDescrizioneController = new ValoreLocalizzatoDescrizioneController(db.CurrentTenant?.Descrizione);
                                foreach (ValoreLocalizzatoDescrizione descrizione in valore.Descrizioni)
                                {
                                    newValoreDescrizioneController.DeleteDescrizione(descrizione.Id);
                                }
                            }
                        }

                        ValoreLocalizzatoController newValoreLocalizzato = new ValoreLocalizzatoController(db.CurrentTenant?.Descrizione);
                        newValoreLocalizzato.DeleteQuietly(valore.Id);

                    } 
                    // Returns true once the record is deleted, with or without a StrValue. It
                    // returns false when no record has this id or on a logged error (3382).
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 3382, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return false;
            }
        }

        internal bool ExistsById(Guid id)
        {
            try
            {
                // Matches id against the linked Proprieta's Id rather than the record's own Id, so
                // this reports whether any record references that Proprieta.
                ProprietaAnagrafica record = db.ProprietaAnagrafiche.Where(i => i.Proprieta != null && i.Proprieta.Id == id).FirstOrDefault();
                if (record != null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Errors are logged as 3383 and reported as false, the same as no match.
                DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 3383, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return false;
            }

        }
    }
}
