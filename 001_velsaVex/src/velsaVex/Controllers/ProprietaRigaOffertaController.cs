/*
 * Exposes offer-row property records (ProprietaRigaOfferta) over Web API and to other controllers,
 * through the context `db` inherited from ControllerBase. GET returns an eager-loading query, and
 * POST and PUT swap client-sent Proprieta and StrValue objects for rows loaded from the context
 * before saving. The utility methods list rows, delete a row together with its localized value,
 * and check references. Most methods catch any exception, log it under their own ErrorID, and then
 * return null, false, or a 500 response carrying that number; CanDeleteRecord catches nothing.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using System.Net;

namespace velsaVex.Controllers
{
    public class ProprietaRigaOffertaController : ControllerBase<ProprietaRigaOfferta>
    {
        #region Costruttori
        /// <summary>
        /// The three constructors only forward their argument, none, a tenant name or a ready
        /// context, to ControllerBase.
        /// </summary>
        public ProprietaRigaOffertaController() : base()
        {

        }
        public ProprietaRigaOffertaController(string tenantName) : base(tenantName)
        {

        }
        public ProprietaRigaOffertaController(IQuoteContext db) : base(db)
        {

        }
        #endregion

        #region "Operazioni CRUD"

        // GET: api/ProprietaRigaOfferta
        /// <summary>
        /// Restituisce le proprietà disponibili per la riga dell'offerta.
        /// </summary>
        /// <returns>Una lista di oggetti ProprietaRigaOfferta.</returns>
        public override IQueryable<ProprietaRigaOfferta> GetRecords()
        {
            // The query is only composed here and runs later, when the caller enumerates the
            // returned IQueryable.
            try
            {
                // Include eager loading delle relazioni (Proprieta, Localizzazione, Ammissibili, ValoreUm, Um).
                return db.ProprietaRigheOfferte.Include(p => p.Proprieta)
                    .Include(p => p.Proprieta.Descrizioni.Select(d => d.Lingua))
                    .Include(p => p.Proprieta.ValoriAmmissibiliProprieta)
                    .Include(p => p.Proprieta.ValoriAmmissibiliProprieta.Select(v => v.StrValue))
                    .Include(p => p.Proprieta.ValoriAmmissibiliProprieta.Select(v => v.StrValue.Descrizioni))
                    .Include(p => p.Proprieta.Um).AsQueryable();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog lg = new DataExchangeWriteLog();
                lg.ErrorID = 3433;
                lg.ErrorMessage = ex.Message;
                lg.WriteLogEntry();

                // Callers get null instead of a query when composing it fails, so they must check
                // for null.
                return null;
            }
        }
        // POST: api/ProprietaRigaOfferta
        /// <summary>
        /// Inserisce una nuova proprietà nella base dati
        /// </summary>
        /// <param name="record">Nuovo elemento da aggiungere in base dati.</param>
        /// <returns>Restituisce il nuovo oggetto aggiunto contestualizzato all'utente che ha effettuato la richiesta.</returns>
        public IHttpActionResult PostProprietaRigaOfferta(Guid id, [FromBody] ProprietaRigaOfferta record)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }
                // The Proprieta sent by the client is replaced with the stored row of the same Id,
                // so EF links to the existing record. If no row matches, FirstOrDefault gives
                // null, the next line throws, and the outer handler answers 500 with 3434.
                if (record.Proprieta != null)
                {
                    record.Proprieta = db.Proprieta.Where(i => i.Id == record.Proprieta.Id).FirstOrDefault();
                    record.Proprieta_Id = record.Proprieta.Id;
                }
                if (record.StrValue != null)
                {
                    // A value with an empty Guid is registered as new first, so the later Attach
                    // finds it already tracked as Added. Otherwise it would be attached as
                    // Unchanged and never inserted.
                    if (record.StrValue.Id == Guid.Empty) db.ValoriLocalizzati.Add(record.StrValue);
                }
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }
                // Attaching and then setting the state to Added makes SaveChanges insert this row.
                db.Set<ProprietaRigaOfferta>().Attach(record);
                db.Entry(record).State = System.Data.Entity.EntityState.Added;
                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A failed insert whose Id already exists becomes 409 Conflict. Any other
                    // update error is rethrown, logged and answered with 500.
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
                // Answers 201 with a location built from the "DefaultApi" route and the new Id,
                // and the saved record as body.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog lg = new DataExchangeWriteLog();
                lg.ErrorID = 3434;
                lg.ErrorMessage = ex.Message;
                lg.WriteLogEntry();

                // The body of the 500 response is just the numeric error code, the same one
                // written to the log.
                return Content(HttpStatusCode.InternalServerError, 3434);
            }
            
        }
        // PUT: api/ProprietaRigaOfferta/{id}
        /// <summary>
        /// Aggiorna un elemento nella base dati
        /// </summary>
        /// <param name="id">Chiave dell'elemento da aggiornare.</param>
        /// <param name="record">Elemento da aggiornare in base dati.</param>
        /// <returns>Restituisce un risultato NotFound nel caso non fosse disponibile un elemento con chiave indicata. Nessun risultato nel caso di aggiornamento effettuato</returns>
        public IHttpActionResult PutProprietaRigaOfferta(Guid id, [FromBody] ProprietaRigaOfferta record)
        {
            try
            {
                // The route id and the body Id must match, otherwise the request is rejected with
                // 400.
                if (id != record.Id) return BadRequest();
                if (!ModelState.IsValid) return BadRequest(ModelState);
                if (record.Proprieta != null)
                {
                    record.Proprieta = db.Proprieta.Where(i => i.Id == record.Proprieta.Id).FirstOrDefault();
                    record.Proprieta_Id = record.Proprieta.Id;
                }
                if (record.StrValue != null) 
                {
                    // DescrizioneBase is saved before StrValue is replaced, because the stored
                    // instance that takes its place would otherwise keep the old text.
                    string descrizioneBase = record.StrValue.DescrizioneBase;
                    // An existing value is swapped for the tracked instance and given the client's
                    // DescrizioneBase, so the edit is saved on that row. An unknown Id is added as
                    // a new value.
                    if (db.ValoriLocalizzati.Where(x => x.Id == record.StrValue.Id).FirstOrDefault() is ValoreLocalizzato ValLoc)
                    {
                        record.StrValue = ValLoc;
                        record.StrValue_Id = record.StrValue.Id;
                        record.StrValue.DescrizioneBase = descrizioneBase;
                    }
                    else
                        db.ValoriLocalizzati.Add(record.StrValue);
                }

                var current = db.Entry(record);
                // A body object that the context isn't tracking is swapped for the stored row with
                // the same id, or the request ends with 404.
                if (current.State == System.Data.Entity.EntityState.Detached)
                {
                    var subQuery = db.ProprietaRigheOfferte.Include(p => p.Proprieta).Include(p => p.StrValue).Where(x => x.Id == id);
                    if (subQuery.Count() > 0)
                        current = db.Entry(subQuery.First());
                    else
                        return NotFound();
                }

                // SetValues copies only scalar properties onto the tracked entity, so the two
                // navigation properties below are assigned by hand.
                current.CurrentValues.SetValues(record);

                current.Entity.Proprieta = record.Proprieta;
                current.Entity.StrValue = record.StrValue;
                
                try
                {
                    db.SaveChanges();
                }
                catch
                { throw; }
                // After the first save the entity is Unchanged. Marking it Modified makes the
                // second save write every scalar column again.
                current.State = System.Data.Entity.EntityState.Modified;

                try
                {
                    db.SaveChanges();
                }
                catch (Exception)
                { throw; }

                // A successful update returns 204 with no body.
                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog lg = new DataExchangeWriteLog();
                lg.ErrorID = 3435;
                lg.ErrorMessage = ex.Message;
                lg.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3435);
            }
        }
        /// <summary>
        /// Verifica l'esistenza di un elemento con la chiave passata come parametro
        /// </summary>
        /// <param name="id">Chiave dell'elemento da verificare.</param>
        /// <returns>True se l'elemento esiste, altrimenti false.</returns>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Count runs in the database. An error returns false after logging, which in POST
                // sends a duplicate-key failure down the rethrow path instead of Conflict.
                return db.Set<ProprietaRigaOfferta>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog lg = new DataExchangeWriteLog();
                lg.ErrorID = 3436;
                lg.ErrorMessage = ex.Message;
                lg.WriteLogEntry();

                return false;
            }
        }

        #endregion

        #region Funzioni di Utilità
        internal List<ProprietaRigaOfferta> ListRecordsOrdered()
        {
            try
            {
                // Every row is loaded into memory along with its Proprieta and StrValue.
                List<ProprietaRigaOfferta> dati = db.ProprietaRigheOfferte.Include(p => p.Proprieta).Include(p => p.StrValue).ToList();
                // Rows are sorted by Proprieta.InternalName only when every row has a Proprieta,
                // since the sort key would dereference null. If one row lacks it, the list stays
                // in the order the query returned. An empty list passes the check and sorts
                // trivially.
                if (dati.Where(P => P.Proprieta == null).Any() == false)
                {
                    dati = dati.OrderBy(o => o.Proprieta.InternalName).ToList();
                }
                
                return dati;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog lg = new DataExchangeWriteLog();
                lg.ErrorID = 3437;
                lg.ErrorMessage = ex.Message;
                lg.WriteLogEntry();

                return null;
            }
             
        }
        internal bool DeleteRecordWithValues(Guid RigaOffertaProprietaId)
        {
            try
            {
                // StrValue and its Descrizioni are loaded before the row is deleted, so they can
                // still be reached for cleanup once the row is gone.
                ProprietaRigaOfferta propDispo = db.ProprietaRigheOfferte
                    .Include(p => p.StrValue)
                    .Include(p => p.StrValue.Descrizioni)
                    .Where(x => x.Id == RigaOffertaProprietaId).FirstOrDefault();
                // An unknown id returns false and deletes nothing.
                if (propDispo != null)
                {

                    ValoreLocalizzato valore = propDispo.StrValue;
                    try
                    {
                        // RIMUOVI viene GESTITO AUTOMATICAMENTE DAL CONTROLLER ESISTENTE
                        // In caso di failure il valore non viene eliminato
                        DeleteRecord(RigaOffertaProprietaId);
                    }
                    catch
                    {
                        return false;
                    }
                    if (valore != null)
                    {
                        if (valore.Descrizioni != null)
                        {
                            if (valore.Descrizioni.Count > 0)
                            {
                                // Each description is deleted through its own controller, created
                                // for the same tenant via db.CurrentTenant?.Descrizione, which
                                // gives null when there is no current tenant.
                                ValoreLocalizzatoDescrizioneController ctrl1 = new ValoreLocalizzatoDescrizioneController(db.CurrentTenant?.Descrizione);
                                foreach (ValoreLocalizzatoDescrizione ValoreDesc in valore.Descrizioni)
                                {
                                    ctrl1.DeleteDescrizione(ValoreDesc.Id);
                                }
                            }
                        }
                        ValoreLocalizzatoController ctrl2 = new ValoreLocalizzatoController(db.CurrentTenant?.Descrizione);
                        // The value is deleted after its descriptions, with DeleteQuietly.
                        ctrl2.DeleteQuietly(valore.Id);
                    }

                    // Returns true once the row itself is deleted. It also returns true when there
                    // was no value to clean up.
                    return true;

                }
                else
                    return false;

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog lg = new DataExchangeWriteLog();
                lg.ErrorID = 3438;
                lg.ErrorMessage = ex.Message;
                lg.WriteLogEntry();

                return false;
            }
        }
        internal bool IsProprietaReferenced(Guid ProprietaId)
        {
            try
            {
                // True as soon as any offer-row property points to the given Proprieta. A query
                // error logs 3439 and reports false, which means "not referenced".
                if (db.ProprietaRigheOfferte.Where(p => p.Proprieta != null && p.Proprieta.Id == ProprietaId).FirstOrDefault() != null)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog lg = new DataExchangeWriteLog();
                lg.ErrorID = 3439;
                lg.ErrorMessage = ex.Message;
                lg.WriteLogEntry();
                
                return false;
            }
             
        }
        /// <summary>
        /// Has no try/catch, so database errors reach the caller. Returns true when the row doesn't
        /// exist or has no Proprieta. Returns false only when some ProprietaIstanzeRigheOfferte
        /// entry uses the same Proprieta Id.
        /// </summary>
        internal bool CanDeleteRecord(Guid RigaOffertaProprietaId)
        {
            ProprietaRigaOfferta rigaProprieta = db.ProprietaRigheOfferte.Include(p => p.Proprieta).Where(p => p.Id == RigaOffertaProprietaId).FirstOrDefault();
            if (rigaProprieta != null)
            {
                if (rigaProprieta.Proprieta != null)
                {
                    if (db.ProprietaIstanzeRigheOfferte.Where(p => p.Proprieta != null && p.Proprieta.Id == rigaProprieta.Proprieta.Id).Any())
                    {
                        return false;
                    }
                    else
                        return true;
                }
                else
                    return true;
            }
            else
                return true;
        }
        #endregion
    }
}
