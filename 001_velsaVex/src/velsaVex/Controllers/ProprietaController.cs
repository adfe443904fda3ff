/*
 * Serves the Proprieta records of one tenant over a Web API route and builds on
 * ControllerBase<Proprieta> and its db context. Queries eager-load the linked unit of measure and
 * localized value data. The POST and PUT actions first resolve the posted unit of measure and
 * localized value against the database, then insert or update the record and save. Internal
 * helpers list records with their units, look one up, add one if it is absent, and run a cascading
 * delete that hands the descriptions and the localized value to other controllers built for the
 * same tenant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using velsaVex.Models;
using velsaVex.DataExchange;
using velsaVex.DAL;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Net;

namespace velsaVex.Controllers
{
    /// <summary>
    /// The tenant route segment defaults to iQuote when the URL omits it.
    /// </summary>
    [RoutePrefix("api/{tenant=iQuote}/proprieta")]
    public class ProprietaController : ControllerBase<Proprieta>
    {
        //=====================================================================
        //
        // Costruttori
        //
        //=====================================================================

        #region Costruttori

        public ProprietaController()
        {

        }
        
        /// <summary>
        /// Passes the tenant name to the base class; the cascading delete below builds its sibling
        /// controllers this way, from db.CurrentTenant?.Descrizione.
        /// </summary>
        public ProprietaController(string tenantName) : base(tenantName)
        {

        }

        public ProprietaController(IQuoteContext db) : base(db)
        {

        }
        #endregion


        //=====================================================================
        //
        // Interfaccia pubblica
        //
        //=====================================================================
        
        #region Interfaccia pubblica

        public override IQueryable<Proprieta> GetRecords()
        {
            try
            {
                // The IQueryable is returned without running. Um and its Grandezza are
                // eager-loaded each time it is enumerated, and the caller can still add filters to
                // it.
                return db.Proprieta
                         .Include(o => o.Um.Grandezza)
                         .AsQueryable();
            }
            catch (Exception Ex)
            {
                // On failure the error is logged under a number used only by this method, and null
                // is returned, so callers must handle a null query.
                DataExchangeWriteLog log = new DataExchangeWriteLog();

                log.ErrorID = 3391;
                log.ErrorMessage = Ex.Message;

                log.WriteLogEntry();

                return null;
            }
        }

        /// <summary>
        /// The key that is saved and returned is record.Id; the route id plays no part in this
        /// method.
        /// </summary>
        public IHttpActionResult PostProprieta(Guid id, Proprieta record)
        {
            try
            {
                if (!ModelState.IsValid)
                    return BadRequest(ModelState);

                // Only the Id of a posted Um is used. It is swapped for the stored unit with its
                // Grandezza, and Um_Id is set to match so that the foreign key and the navigation
                // agree.
                if (record.Um != null)
                {
                    // If no unit of measure has the posted Id, the request is rejected as bad.
                    record.Um = db.UnitaMisura.Include(o => o.Grandezza).Where(x => x.Id == record.Um.Id).FirstOrDefault();
                    if (record.Um == null)
                        return BadRequest("Unit of measure not found.");
                    record.Um_Id = record.Um.Id; 
                }

                // A posted localized value is always queued for insertion along with the property,
                // so it is never matched to an existing row here.
                if (record.StrValue != null)
                {
                    db.ValoriLocalizzati.Add(record.StrValue);
                }

                // Verifico che siano tutti ok
                if (!ModelState.IsValid)
                    return BadRequest(ModelState);

                // Prima correggo le chiavi, poi provo a salvare
                db.Proprieta.Attach(record);
                // Attach tracks untracked parts of the graph as Unchanged. Setting the record to
                // Added then makes the property itself an insert, while the unit loaded above
                // stays Unchanged.
                db.Entry(record).State = EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A failed insert whose Id is already stored becomes 409 Conflict. Any other
                    // update error is rethrown and ends in the outer catch as a 500.
                    if (RecordExists(record.Id))
                        return Conflict();

                    throw;
                }

                db.SaveChanges();

                // Answers 201 with a location built from the DefaultApi route and the new record's
                // Id.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception Ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();

                log.ErrorID = 3392;
                log.ErrorMessage = Ex.Message;

                log.WriteLogEntry();

                // The 500 body carries only the error number; the exception message goes to the
                // log.
                return Content(HttpStatusCode.InternalServerError, 3392);
            }
        }

        /// <summary>
        /// The route id must equal record.Id, or the result is 400. The unit and localized value
        /// are then resolved, the stored entity is overwritten and saved. The result is 204 on
        /// success and 404 when no property has that id.
        /// </summary>
        public IHttpActionResult PutProprieta(Guid id, Proprieta record)
        {
            try
            {
                if (id != record.Id)
                {
                    return BadRequest();
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                if (record.Um != null)
                {
                    record.Um = db.UnitaMisura.Include(o => o.Grandezza).Where(x => x.Id == record.Um.Id).FirstOrDefault();
                    if (record.Um == null)
                        return BadRequest("Unit of measure not found.");
                    record.Um_Id = record.Um.Id; 
                }

                if (record.StrValue != null)
                {
                    // Aggiorno la descrizione per default nel campo descrizioneBase
                    string descrBase = record.StrValue.DescrizioneBase;

                    // When the localized value already exists, the stored one is reused and only
                    // its DescrizioneBase takes the posted text, so its other posted fields are
                    // dropped. Otherwise the posted value is inserted.
                    ValoreLocalizzato entity = db.ValoriLocalizzati.
                                                  Where(x => x.Id == record.StrValue.Id).
                                                  FirstOrDefault();
                    // Esistono giŕ le descrizioni
                    if (entity != null)
                    {
                        record.StrValue = entity;
                        record.StrValue_Id = record.StrValue.Id;
                        record.StrValue.DescrizioneBase = descrBase;
                    }
                    else
                    {
                        db.ValoriLocalizzati.Add(record.StrValue);
                    }
                }

                // Prima correggo le chiavi, poi provo a salvare
                var entry = db.Entry(record);
                // A record deserialized from the request is normally untracked, so the stored row
                // is loaded and its entry is updated instead of attaching the request object.
                if (entry.State == EntityState.Detached)
                {
                    var proprieta = db.Proprieta.
                                       Include(o => o.Um).
                                      Where(x => x.Id == id).
                                      ToList();

                    // With no stored property for this Id, the method returns not found.
                    if (proprieta.Count != 0)
                        entry = db.Entry(proprieta.First());
                    else
                        return NotFound();
                }

                // SetValues copies scalar properties only, foreign keys included; the Um and
                // StrValue navigations are set by hand on the tracked entity.
                entry.CurrentValues.SetValues(record);
                entry.Entity.Um = record.Um;
                entry.Entity.StrValue = record.StrValue;

                // Salvo correggendo le chiavi
                try
                {
                    db.SaveChanges();
                }
                catch
                {
                    throw;
                }

                // Marking the entry Modified flags every scalar column, so the next save writes
                // the whole row.
                entry.State = EntityState.Modified;

                try
                {
                    db.SaveChanges();
                }
                catch (Exception)
                {
                    throw;
                    
                }

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception Ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();

                log.ErrorID = 3393;
                log.ErrorMessage = Ex.Message;

                log.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3393);
            }
        }

        #endregion

        //=====================================================================
        //
        // Interfaccia privata
        //
        //==================================================================== 

        #region Interfaccia privata

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // The count runs in the database, so the row itself is not loaded. A failed lookup
                // yields false, which POST reads as no conflict and so rethrows its error.
                return db.Set<Proprieta>().
                          Count(o => o.Id == id) > 0;
            }
            catch (Exception Ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();

                log.ErrorID = 3394;
                log.ErrorMessage = Ex.Message;

                log.WriteLogEntry();

                return false;
            }
        }

        /// <summary>
        /// Loads every property into memory with StrValue, its Descrizioni and Um. Unlike
        /// GetRecords, it does not load the unit's Grandezza.
        /// </summary>
        internal List<Proprieta> GetRecordsWithUnit()
        {
            try
            {
                return db.Proprieta.
                          Include(o => o.StrValue.
                                       Descrizioni).
                          Include(o => o.Um).
                          ToList();
            }
            catch (Exception Ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();

                log.ErrorID = 3395;
                log.ErrorMessage = Ex.Message;

                log.WriteLogEntry();

                return null;
            }
        }

        /// <summary>
        /// Returns true only when the property existed and its own delete and each
        /// ProprietaDescrizione delete completed without throwing. It returns false when no
        /// property has the id or when any step throws.
        /// </summary>
        internal bool DeleteProprietaAndDescriptions(Guid id)
        {
            try
            {
                var proprieta = db.Proprieta.
                                   Where(x => x.Id == id).
                                   Include(o => o.StrValue.
                                                  Descrizioni).
                                   Include(o => o.Descrizioni).
                                   FirstOrDefault();

                // Se esiste la proprietŕ la cancello
                if (proprieta != null)
                {
                    // The localized value and its loaded Descrizioni are kept in locals before the
                    // property is deleted, because they are still needed after DeleteRecord.
                    ValoreLocalizzato vl = proprieta.StrValue;

                    // The descriptions that point at this property are queried into a list now,
                    // before the property row is deleted.
                    List<ProprietaDescrizione> descrizioni = db.ProprietaDescrizioni.
                                                                Where(x => x.Proprieta != null && x.Proprieta.Id == proprieta.Id).
                                                                ToList();

                    // Prima cancello le proprietŕ. Se non sono riuscito
                    // non posso cancellare la proprietŕ.
                    try
                    {
                        // DeleteRecord comes from the base class. If it throws, nothing else is
                        // deleted and false is returned.
                        DeleteRecord(id);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    // Elimino l'oggetto aggregato
                    if (descrizioni != null &&
                        descrizioni.Count != 0)
                    {
                        // The sibling controller gets the current tenant's Descrizione, or null
                        // when the context has no current tenant.
                        ProprietaDescrizioneController controller = new ProprietaDescrizioneController(db.CurrentTenant?.Descrizione);

                        foreach (ProprietaDescrizione entity in descrizioni)
                        {
                            try
                            {
                                // The first delete that throws stops the loop and returns false,
                                // and later descriptions are left in place.
                                controller.DeleteById(entity.Id);
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                        }
                    }

                    // Elimino i valori per default
                    if (vl != null)
                    {
                        if (vl.Descrizioni != null)
                        {
                            if (vl.Descrizioni.Count() > 0)
                            {
                                ValoreLocalizzatoDescrizioneController contrDescr = new ValoreLocalizzatoDescrizioneController(db.CurrentTenant?.Descrizione);

                                // Cancello il valore per default
                                foreach (ValoreLocalizzatoDescrizione descr in vl.Descrizioni)
                                {
                                    // Unlike the loop above, a throw here is not caught locally.
                                    // It reaches the outer catch, which logs error 3396 and
                                    // returns false.
                                    contrDescr.DeleteDescrizione(descr.Id);
                                }
                            }
                        }

                        ValoreLocalizzatoController controller = new ValoreLocalizzatoController(db.CurrentTenant?.Descrizione);

                        // The localized value itself is removed only after its descriptions.
                        controller.DeleteQuietly(vl.Id);
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception Ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();

                log.ErrorID = 3396;
                log.ErrorMessage = Ex.Message;

                log.WriteLogEntry();

                return false;
            }
        }

        /// <summary>
        /// Returns the property with StrValue loaded but not StrValue's Descrizioni or Um. It
        /// returns null when no property has the id or when the query fails.
        /// </summary>
        internal Proprieta FindWithStrValue(Guid id)
        {
            try
            {
                return db.Proprieta.
                          Where(o => o.Id == id).
                          Include(o => o.StrValue).
                          FirstOrDefault();
            }
            catch (Exception Ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();

                log.ErrorID = 3397;
                log.ErrorMessage = Ex.Message;

                log.WriteLogEntry();

                return null;
            }
        }

        /// <summary>
        /// Inserts and saves the record only when its Id is not stored yet. In both cases the
        /// object passed in is returned, so when the Id already exists the caller gets its own copy
        /// and not the stored row. Exceptions are not caught here and reach the caller.
        /// </summary>
        internal Proprieta AddOrGetProprieta(Proprieta record)
        {
            if (db.Proprieta.Any(x => x.Id == record.Id))
                return record;

            db.Proprieta.Add(record);

            db.SaveChanges();

            return record;
        }

        #endregion
    }
}
