/*
 * Exposes Web API operations for item-instance properties over the shared data context. Reading
 * returns the context's set as a query. Creating and updating a record first replace the
 * client-sent Proprieta, Articolo and StrValue references with entities loaded from the context by
 * Id, so that saving links existing rows. Updating also merges the localized text's descriptions
 * in place, adding new ones and dropping those the client no longer sends. Each operation catches
 * any exception and writes a log entry with its own error number (3420 to 3424), then returns
 * null, a 500 response carrying that number, false, or nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using System.Net;
using velsaVex.Models;
using velsaVex.DAL;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    /// <summary>
    /// API per le proprietà delle istanze degli articoli.
    /// </summary>
    public class ProprietaIstanzaArticoloController : ControllerBase<ProprietaIstanzaArticolo>
    {
        /// <summary>
        /// Inizializzazione.
        /// </summary>
        public ProprietaIstanzaArticoloController()
            : base()
        {
        }

        /// <summary>
        /// Inizializzazione, imposta il <see cref="ControllerBase.CurrentTenant"/> con il tenant indicato.
        /// </summary>
        /// <param name="tenantName">Nome del tenant.</param>
        public ProprietaIstanzaArticoloController(string tenantName)
            : base(tenantName)
        {
        }

        /// <summary>
        /// Inizializzazione, <see cref="ControllerBase.db"/> sarà un'istanza di <see cref="IQuoteContext"/>.
        /// </summary>
        /// <param name="db">Connessione al database che sarà usata dal controllo per accedere ai dati.</param>
        public ProprietaIstanzaArticoloController(IQuoteContext db)
            : base(db)
        {
        }

        /// <summary>
        /// Ottiene i dati.
        /// </summary>
        /// <returns>Query restituente i dati.</returns>
        public override IQueryable<ProprietaIstanzaArticolo> GetRecords()
        {
            // The query is deferred, so this catch only sees failures from reaching the set
            // itself; errors raised while the caller enumerates it are not caught here.
            try
            {
                return db.ProprietaIstanzeArticoli;
            }
            catch (Exception ex)
            {
                // On failure the caller gets null rather than an empty query and must check for
                // it.
                new DataExchangeWriteLog { ErrorID = 3420, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// Aggiunge un record.
        /// </summary>
        /// <param name="id">Chiave del record da aggiungere, se il valore non è valido sarà ignorata e generato un nuovo valore.</param>
        /// <param name="record">Dati del record da aggiungere.</param>
        /// <returns>Risultato dell'operazione, 3421 se errore.</returns>
        public IHttpActionResult PostProprietaIstanzaArticolo(Guid id, ProprietaIstanzaArticolo record)
        {
            // References are resolved before the validation check and the attach, so the record
            // that gets attached points at entities loaded from the context instead of the
            // client's copies.
            try
            {
                // Proprieta
                ValoreLocalizzatoController valoreLocalizzato = new ValoreLocalizzatoController(this.db.CurrentTenant?.Descrizione );
                // If no stored property has that Id, FirstOrDefault yields null and the link is
                // silently dropped.
                if (record.Proprieta != null)
                    record.Proprieta = db.Proprieta.Where(x => x.Id == record.Proprieta.Id).FirstOrDefault();

                //ValoreTesto
                if (record.StrValue != null)
                {
                    // The localized value is first posted through its own controller, built for
                    // the current tenant's Descrizione; any exception there is swallowed so the
                    // property itself can still be saved.
                    try
                    {
                        IHttpActionResult actionResult = valoreLocalizzato.PostValoreLocalizzato(record.StrValue.Id, record.StrValue);
                        // Only a CreatedAtRoute result carries the created value; any other result
                        // leaves the client's StrValue unchanged.
                        var resp = actionResult as System.Web.Http.Results.CreatedAtRouteNegotiatedContentResult<ValoreLocalizzato>;
                        if (resp != null && resp.Content != null)
                            record.StrValue = resp.Content;
                    }
                    catch
                    {
                    }

                    // Whether or not the post succeeded, the value is reloaded by Id from this
                    // controller's context; if no row has that Id, StrValue becomes null.
                    if (record.StrValue != null)
                        record.StrValue = db.ValoriLocalizzati.Where(x => x.Id == record.StrValue.Id).FirstOrDefault();
                }
                
                //Articolo
                Articolo articolo = null;
                // Articolo is always reassigned: it becomes null when the client sent none or when
                // its Id matches no stored item.
                if (record.Articolo != null)
                    articolo = db.Articoli.Where(x => x.Id == record.Articolo.Id).FirstOrDefault();
                record.Articolo = articolo;

                // Binding errors return 400 before anything is tracked by the context.
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                //Necessario per lo stato "Detached" in caso di oggetto nullo
                db.Set<ProprietaIstanzaArticolo>().Attach(record);
                // Forcing the Added state makes SaveChanges insert the root record even though
                // Attach first tracked it as existing.
                db.Entry(record).State = EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A failed insert whose Id already exists becomes 409 Conflict; any other
                    // failure is rethrown to the outer catch and reported as 3421.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }
                ProprietaIstanzaAllacciamentoArticolo allac = db.ProprietaIstanzeAllacciamentiArticoli.Where(x => x.Id == record.Id).FirstOrDefault();

                // Responds 201 with a location built from the "DefaultApi" route and the new Id,
                // returning the saved record as the body.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                // Only the error number reaches the client; the exception message goes to the log.
                new DataExchangeWriteLog { ErrorID = 3421, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3421);
            }
        }

        /// <summary>
        /// Modifica un record.
        /// </summary>
        /// <param name="id">Chiave del record da modificare.</param>
        /// <param name="record">Dati del record da modificare.</param>
        /// <returns>Risultato dell'operazione, 3422 se errore.</returns>
        public IHttpActionResult PutProprietaIstanzaArticolo(Guid id, ProprietaIstanzaArticolo record)
        {
            try
            {
                //T_P_007
                if (id != record.Id)
                {
                    // A mismatch between the route key and the body key is rejected before the
                    // context is touched.
                    return BadRequest();
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // If the context already tracks this exact instance, its entry is used directly;
                // otherwise the stored row is loaded with its descriptions, which the merge below
                // compares against.
                var original = db.Entry(record);

                IQueryable<ProprietaIstanzaArticolo> queryIQ = null;

                if (original.State == EntityState.Detached)
                {
                    queryIQ = db.ProprietaIstanzeArticoli
                            .Include(x => x.Articolo.Descrizioni)
                            .Include(x => x.Proprieta.ValoriAmmissibiliProprieta)
                            .Include(x => x.Proprieta.Descrizioni)
                            .Include(x => x.Proprieta.StrValue.Descrizioni)
                            .Include(x => x.StrValue.Descrizioni)
                            .Where(x => x.Id == id);
                    // When no row has the id, the request ends with 404.
                    if (queryIQ.Count() > 0)
                        original = db.Entry(queryIQ.First()); // !!!Nonostante l'elemento sia già stato cancellato (ed il codice termina correttamente) Find e Where restituiscono l'oggetto
                    else
                        return NotFound();
                }

                //Articolo
                if (record.Articolo != null)
                    record.Articolo = db.Articoli.Where(x => x.Id == record.Articolo.Id).FirstOrDefault();

                //Proprieta
                if (record.Proprieta != null)
                    record.Proprieta = db.Proprieta.Where(x => x.Id == record.Proprieta.Id).FirstOrDefault();

                ProprietaIstanzaArticolo norg = original.Entity;
                // SetValues copies only scalar values onto the tracked entity, so the navigation
                // properties are assigned by hand right after.
                original.CurrentValues.SetValues(record);
                norg.Articolo = record.Articolo;
                norg.Proprieta = record.Proprieta;

                //ValoreTesto
                if (record.StrValue != null)
                {
                    // The stored localized value is kept and only its base text changes; its
                    // descriptions are then merged by Id.
                    norg.StrValue.DescrizioneBase = record.StrValue.DescrizioneBase;
                    List<ValoreLocalizzatoDescrizione> newDesR = new List<ValoreLocalizzatoDescrizione>();
                    List<ValoreLocalizzatoDescrizione> remDesR = new List<ValoreLocalizzatoDescrizione>();

                    //Descrizioni
                    if (record.StrValue.Descrizioni != null)
                    {
                        // Example: the stored descriptions have Ids A and B, and the client sends
                        // A with new text plus C. A is updated in place with its language
                        // reloaded, C is linked to the stored value and queued for adding, and B
                        // is queued for removal by the next loop.
                        foreach (ValoreLocalizzatoDescrizione descR in record.StrValue.Descrizioni)
                        {
                            if (descR != null)
                            {
                                if (norg.StrValue.Descrizioni != null && norg.StrValue.Descrizioni.Where(x => x.Id == descR.Id).Count() > 0)
                                {
                                    var tmp = norg.StrValue.Descrizioni.Where(x => x.Id == descR.Id).First();
                                    tmp.Descrizione = descR.Descrizione;
                                    if (descR.Lingua != null)
                                        tmp.Lingua = db.Lingue.Where(x => x.Id == descR.Lingua.Id).FirstOrDefault();
                                    else
                                        tmp.Lingua = null;
                                }
                                else
                                {
                                    // New descriptions point back to the stored value and take
                                    // their language from the context, or keep null when none was
                                    // sent.
                                    descR.Valore = norg.StrValue;
                                    if (descR.Lingua != null)
                                        descR.Lingua = db.Lingue.Where(x => x.Id == descR.Lingua.Id).FirstOrDefault();
                                    newDesR.Add(descR);
                                }
                            }
                        }
                    }

                    // Removal runs only when the client sent a description list: a null list
                    // leaves all stored descriptions untouched, while an empty list removes them
                    // all.
                    if (record.StrValue.Descrizioni != null && norg.StrValue.Descrizioni != null)
                    {
                        foreach (ValoreLocalizzatoDescrizione descR in norg.StrValue.Descrizioni)
                        {
                            if (descR != null)
                            {
                                if (record.StrValue.Descrizioni.Where(x => x.Id == descR.Id).Count() == 0)
                                {
                                    remDesR.Add(descR);
                                }
                            }
                        }
                    }

                    // The second loop enumerates the stored collection, so it is changed only
                    // after both loops finish.
                    foreach (ValoreLocalizzatoDescrizione newAllD in newDesR)
                        norg.StrValue.Descrizioni.Add(newAllD);

                    foreach (ValoreLocalizzatoDescrizione remAllD in remDesR)
                        norg.StrValue.Descrizioni.Remove(remAllD);
                }

                // Marking the root entry Modified makes SaveChanges write its scalar columns.
                original.State = EntityState.Modified;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateConcurrencyException)
                {
                    // A concurrency failure becomes 404 when the row is gone; otherwise it is
                    // rethrown and reported as 3422.
                    if (!RecordExists(id))
                    {
                        return NotFound();
                    }
                    else
                    {
                        throw;
                    }
                }                

                // Success returns 204 with no body.
                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3422, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3422);
            }
        }

        /// <summary>
        /// Controlla l'esistenza di un record.
        /// </summary>
        /// <param name="id">Chiave da controllare.</param>
        /// <returns>True se il record esiste, false altrimenti.</returns>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Counts matching rows in the database. If the query fails, false is returned, so
                // the post path rethrows its update error and the put path answers 404.
                return db.Set<ProprietaIstanzaArticolo>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3423, ErrorMessage = ex.Message}.WriteLogEntry();
                return false;
            }            
        }

        /// <summary>
        /// Cancella un record.
        /// </summary>
        /// <param name="id">Chiave del record da cancellare.</param>
        internal void DeleteById(Guid id)
        {
            try
            {
                // Errors are only logged with 3424 and not passed on, so the caller cannot tell
                // whether the deletion happened.
                DeleteRecord(id);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3424, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }
    }
}
