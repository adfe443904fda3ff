/*
 * Reads, inserts, updates and deletes offer-header property records through the Entity Framework
 * context `db` held by the base controller. GetRecords and LoadRecordsOrdered build eager-loaded
 * queries. Post and Put swap the client-sent property for the tracked database entity and handle
 * the localized string value before saving. DeleteById removes the record, then its localized
 * value and that value's descriptions, through other controllers built for the same tenant. Each
 * non-constructor method catches exceptions, logs them with its own error code and returns null,
 * false or a 500 result carrying that code.
 */
using iQuoteSQLiteManager;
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
    /// <summary>
    /// Controller per la gestione delle proprietà delle testate delle offerte
    /// </summary>
    public class ProprietaTestataOffertaController : ControllerBase<ProprietaTestataOfferta>
    {
        #region Constructors

        /// <summary>
        /// Costruttore di default
        /// </summary>
        public ProprietaTestataOffertaController() : base() { }

        /// <summary>
        /// Costruttore con nome del tenant
        /// </summary>
        /// <param name="tenantName">Nome del tenant</param>
        public ProprietaTestataOffertaController(string tenantName) : base(tenantName) { }

        /// <summary>
        /// Costruttore con contesto del database
        /// </summary>
        /// <param name="db">Contesto del database</param>
        public ProprietaTestataOffertaController(IQuoteContext db) : base(db) { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Recupera tutti i record con le relative relazioni caricate
        /// </summary>
        /// <returns>Query delle proprietà delle testate delle offerte</returns>
        public override IQueryable<ProprietaTestataOfferta> GetRecords()
        {
            // The query is only composed here and runs when the caller enumerates it, so this
            // catch covers errors while building it, not errors raised while executing it.
            try
            {
                // Each nested Include also loads the navigation steps along its path, so the
                // property's allowed values and their strings are loaded together with their
                // descriptions.
                return db.ProprietaTestateOfferte
                    .Include(item => item.Proprieta)
                    .Include(item => item.Proprieta.Descrizioni)
                    .Include(item => item.Proprieta.ValoriAmmissibiliProprieta)
                    .Include(item => item.Proprieta.ValoriAmmissibiliProprieta.Select(valore => valore.StrValue))
                    .Include(item => item.Proprieta.ValoriAmmissibiliProprieta.Select(valore => valore.StrValue.Descrizioni))
                    .Include(item => item.Proprieta.Um)
                    .Include(item => item.StrValue.Descrizioni);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                {
                    ErrorID = (int)Errori.Errore_Caricamento_Proprieta_Testata_Offerta,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();

                // A null result means the query could not be built, so callers must check for null
                // before enumerating.
                return null;
            }
        }

        #endregion

        #region HTTP Request

        /// <summary>
        /// Metodo chiamato per creare una proprietà di testata nel database
        /// </summary>
        /// <param name="id">ID della proprietà da creare</param>
        /// <param name="record">Proprietà della testata da creare</param>
        /// <returns>Risultato dell'operazione</returns>
        public IHttpActionResult PostProprietaTestataOfferta(Guid id, ProprietaTestataOfferta record)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                if (record.Proprieta != null)
                {
                    // Replaces the deserialized property with the tracked row that has the same
                    // Id, so saving links to the existing property instead of inserting a copy. If
                    // no row matches, the next line throws, and the outer catch turns that into
                    // the logged 500 response.
                    record.Proprieta = db.Proprieta.Where(item => item.Id == record.Proprieta.Id).FirstOrDefault();

                    record.Proprieta_Id = record.Proprieta.Id;
                }

                if (record.StrValue != null)
                {
                    // Unlike Put, Post always adds the localized value as a new entity, even when
                    // it carries an Id.
                    db.ValoriLocalizzati.Add(record.StrValue);
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // The value must already be tracked as Added before Attach. Attach marks untracked
                // related entities Unchanged, but entities it already tracks keep their state.
                // Setting the root to Added then makes SaveChanges insert the record, insert its
                // new string value and only reference the loaded property.
                db.Set<ProprietaTestataOfferta>().Attach(record);
                db.Entry(record).State = EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A failed insert whose Id now exists is treated as a duplicate key and
                    // answered with 409. Any other failure is rethrown, logged by the outer catch
                    // and answered with 500.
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

                // Answers 201 with a Location built from the "DefaultApi" route and the new
                // record's Id.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                {
                    ErrorID = (int)Errori.Errore_Inserimento_Proprieta_Testata_Offerta,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();

                // The response body is the numeric error code, not the exception message.
                return Content(HttpStatusCode.InternalServerError, (int)Errori.Errore_Inserimento_Proprieta_Testata_Offerta);
            }
        }

        /// <summary>
        /// Metodo chiamato per la modifica di una proprietà di testata nel database
        /// </summary>
        /// <param name="id">ID della proprietà da modificare</param>
        /// <param name="record">Proprietà della testata da modificare</param>
        /// <returns>Risultato dell'operazione</returns>
        public IHttpActionResult PutProprietaTestataOfferta(Guid id, ProprietaTestataOfferta record)
        {
            try
            {
                // The route Id must match the body's Id, otherwise the request gets a bare 400.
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
                    record.Proprieta = db.Proprieta.Where(item => item.Id == record.Proprieta.Id).FirstOrDefault();

                    record.Proprieta_Id = record.Proprieta.Id;
                }

                if (record.StrValue != null)
                {
                    // The incoming text is kept before the tracked entity replaces StrValue, then
                    // copied onto it. Example: the client sends Id X with "new" while the database
                    // holds X with "old". After this block the tracked X holds "new", and change
                    // detection saves that text.
                    string descrizioneBase = record.StrValue.DescrizioneBase;

                    ValoreLocalizzato stringa = db.ValoriLocalizzati.Where(item => item.Id == record.StrValue.Id).FirstOrDefault();

                    if (stringa != null)
                    {
                        record.StrValue = stringa;
                        record.StrValue_Id = record.StrValue.Id;
                        record.StrValue.DescrizioneBase = descrizioneBase;
                    }
                    else
                    {
                        // A localized value whose Id is not in the database is inserted as new.
                        db.ValoriLocalizzati.Add(record.StrValue);
                    }
                }

                DbEntityEntry<ProprietaTestataOfferta> entryRecord = db.Entry(record);

                // A record deserialized from the request is usually untracked, so the existing row
                // is loaded and edited in its place. If no row has the id, the result is 404.
                if (entryRecord.State == EntityState.Detached)
                {
                    IQueryable<ProprietaTestataOfferta> proprietaTestataDB = db.ProprietaTestateOfferte.Include(item => item.Proprieta).Include(item => item.StrValue).Where(item => item.Id == id);

                    if (proprietaTestataDB.Count() > 0)
                    {
                        entryRecord = db.Entry(proprietaTestataDB.First());
                    }
                    else
                    {
                        return NotFound();
                    }
                }

                // SetValues copies only scalar properties, including the foreign-key columns, onto
                // the tracked entity. The navigation properties are therefore assigned separately
                // on the next two lines.
                entryRecord.CurrentValues.SetValues(record);

                entryRecord.Entity.Proprieta = record.Proprieta;
                entryRecord.Entity.StrValue = record.StrValue;

                // Salvataggio per effettuare ciascuale relazioni
                try
                {
                    // The first save writes the relation changes and any newly added localized
                    // value.
                    db.SaveChanges();
                }
                catch { throw; }

                // Marking the entry Modified flags every scalar column, so the second save sends a
                // full UPDATE even when change detection found nothing changed.
                entryRecord.State = EntityState.Modified;

                try
                {
                    db.SaveChanges();
                }
                catch (Exception) { throw; }

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                {
                    ErrorID = (int)Errori.Errore_Modifica_Proprieta_Testata_Offerta,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, (int)Errori.Errore_Modifica_Proprieta_Testata_Offerta);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Restituisce la lista delle proprietà delle testate delle offerte con le relative relazioni caricate
        /// </summary>
        /// <returns>Lista delle proprietà delle testate delle offerte con le relative relazioni caricate</returns>
        internal List<ProprietaTestataOfferta> LoadRecordsOrdered()
        {
            try
            {
                // Loads all rows into memory with their property and localized value, so the
                // sorting below runs in memory.
                List<ProprietaTestataOfferta> list = db.ProprietaTestateOfferte
                    .Include(item => item.Proprieta)
                    .Include(item => item.StrValue)
                    .ToList();

                // Sorting uses Proprieta.InternalName only when every row has a property. Example:
                // with three rows, one of them without a property, the list comes back unsorted in
                // database order, because that row's sort key could not be read.
                var testNull = list.Where(item => item.Proprieta == null);
                if (!testNull.Any())
                {
                    list = list.OrderBy(item => item.Proprieta.InternalName).ToList();
                }

                return list;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                {
                    ErrorID = (int)Errori.Errore_Caricamento_Lista_Proprieta_Testata_Offerta,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();

                return null;
            }
        }

        /// <summary>
        /// Metodo chiamato per la cancellazione di una proprietà di testata
        /// </summary>
        /// <param name="idProprietaOfferta">ID della proprietà da cancellare</param>
        /// <returns>L'ok o il KO per effettuare o meno la cancellazione</returns>
        internal bool DeleteById(Guid idProprietaOfferta)
        {
            try
            {
                // The localized value and its descriptions are loaded before deletion so they can
                // still be reached after the record itself is removed.
                ProprietaTestataOfferta proprietaOfferta = db.ProprietaTestateOfferte
                    .Include(item => item.StrValue.Descrizioni)
                    .Where(item => item.Id == idProprietaOfferta)
                    .FirstOrDefault();

                if (proprietaOfferta != null)
                {
                    ValoreLocalizzato valoreLocalizzatoProprieta = proprietaOfferta.StrValue;

                    try
                    {
                        // If the base DeleteRecord throws, false is returned without a log entry,
                        // and the localized value is left untouched.
                        DeleteRecord(idProprietaOfferta);
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    // Cancellazione del valore localizzato e delle relative descrizioni
                    if (valoreLocalizzatoProprieta != null)
                    {
                        if (valoreLocalizzatoProprieta.Descrizioni != null)
                        {
                            if (valoreLocalizzatoProprieta.Descrizioni.Count > 0)
                            {
                                // Descriptions and the value are deleted through their own
                                // controllers, built from the current tenant's Descrizione, or
                                // from null when there is no current tenant.
                                ValoreLocalizzatoDescrizioneController descrizioneController = new ValoreLocalizzatoDescrizioneController(db.CurrentTenant?.Descrizione);

                                foreach (ValoreLocalizzatoDescrizione descrizione in valoreLocalizzatoProprieta.Descrizioni)
                                {
                                    descrizioneController.DeleteDescrizione(descrizione.Id);
                                }
                            }
                        }

                        ValoreLocalizzatoController valoreLocalizzatoController = new ValoreLocalizzatoController(db.CurrentTenant?.Descrizione);

                        // The outcome of DeleteQuietly is not checked, so true is returned once
                        // the record itself was deleted.
                        valoreLocalizzatoController.DeleteQuietly(valoreLocalizzatoProprieta.Id);
                    }

                    return true;
                }
                else
                {
                    // No record with this Id exists, so nothing is deleted.
                    return false;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                {
                    ErrorID = (int)Errori.Errore_Cancellazione_Proprieta_Testata_Offerta,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();

                return false;
            }
        }

        /// <summary>
        /// Verifica se una proprietà di testata esiste nel database
        /// </summary>
        /// <param name="id">ID della proprietà da cercare</param>
        /// <returns>True se il record esiste, altrimenti false</returns>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // A query error is logged and reported as false. In Post this makes a failed
                // insert rethrow instead of returning 409.
                return db.Set<ProprietaTestataOfferta>()
                    .Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                {
                    ErrorID = (int)Errori.Errore_Ricerca_Proprieta_Testata_Offerta,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();

                return false;
            }
        }

        /// <summary>
        /// Metodo chiamato per verificare se la proprietà è agganciata a testata
        /// </summary>
        /// <param name="idProprieta">ID della proprietà da verificare</param>
        /// <returns>Risultato dell'operazione</returns>
        internal bool HasProprieta(Guid idProprieta)
        {
            try
            {
                // True as soon as any header row references the property. A query error also
                // returns false, so a false result can mean "not linked" or "could not check".
                if (db.ProprietaTestateOfferte.Where(item => item.Proprieta != null && item.Proprieta.Id == idProprieta).FirstOrDefault() != null)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                {
                    ErrorID = (int)Errori.Errore_Verifica_Proprieta_Testata_Offerta,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();

                return false;
            }
        }

        #endregion
    }
}
