/*
 * Web API actions on the offer-header controller that add configurator rows to an offer, save
 * favorite locations, act on an offer's rows, list datasheet files per row and start an offer
 * update from SalesForce. The actions that need a database connection string read it from the
 * request's auth headers through ReadAuthHeaders. They hand it either to a synchronous helper or
 * to a background job started by ThreadManagerController. Every action catches all exceptions,
 * writes a DataExchangeWriteLog entry with a fixed ErrorID, and returns a fallback value such as
 * null, Guid.Empty, false or an HTTP 500 with that ID, instead of letting the exception reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.Models;
using velsaVex.DataExchange;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Core;
using System.Data.Entity;
using velsaVex.DAL;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Controller per la gestione delle testate offerta con funzionalità avanzate per importazione, tecniche e integrazione.
    /// Fornisce API complete per la gestione del ciclo di vita delle offerte, dalla creazione/configurazione all'esportazione.
    /// </summary>
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Synchronous import: the rows are created within this request, and the created rows are
        /// returned rather than a job identifier.
        /// </summary>
        [Route("api/OffertaTestata/ImportConfiguration/{OffertaTestataId}/{UserId}/{FileDwg}/{SezioneId}/{BeforeAfterChild}")]
        [HttpPost]
        public List<OffertaRiga> ImportConfiguration(
            [FromBody]ConfiguratorsIO ListaRighe,
            Guid OffertaTestataId,
            Guid UserId,
            string FileDwg, Guid? SezioneId, int BeforeAfterChild
        )
        {
            try
            {
                var sources = ReadAuthHeaders();
                // Indexing the header dictionary throws if the default connection-string entry is
                // missing; the catch below then turns that into a null result.
                string ConnectionString = sources[Helpers.ConnectionStringHelper.DefaultStringConnectionName];
                // The first argument is passed as null here, while the remaining arguments match
                // the route values and the request body one for one.
                List<OffertaRiga> lo = CreazioneRigheDaCodiciArticoloInternalNew(null, ConnectionString,
                    ListaRighe, OffertaTestataId, UserId, FileDwg, SezioneId, BeforeAfterChild);
                // Clearing each row's parent-offer reference means the returned rows are
                // serialized without their offer header. The projection changes the same row
                // objects and does not copy them.
                if (lo != null)
                    lo = lo.Select(x =>
                    {
                        x.RifOffertaTestata = null;
                        return x;
                    }).ToList();
                return lo;
            }
            catch (Exception ex)
            {
                // ErrorID 5725 is also used by CreazioneRigheDaCodiciArticoloNew and
                // UpdateOfferDataFromSalesForce, so a log entry with this ID does not by itself
                // tell which action failed.
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 5725, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return null;
            }
       
        }
        /// <summary>
        /// Asynchronous form of ImportConfiguration: it queues the row creation as a background job
        /// and returns at once with the job's Guid, or Guid.Empty if starting the job failed.
        /// </summary>
        [HttpPost]
        [Route("api/OffertaTestata/CreazioneRigheDaCodiciArticoloNew/{OffertaTestataId}/{UserId}/{FileDwg}/{SezioneId}")]
        public Guid CreazioneRigheDaCodiciArticoloNew(
            [FromBody]ConfiguratorsIO ListaRighe,
            Guid OffertaTestataId,
            Guid UserId,
            string FileDwg, Guid? SezioneId
        )
        {
            try
            {
                var sources = ReadAuthHeaders();
                string ConnectionString = sources[Helpers.ConnectionStringHelper.DefaultStringConnectionName];
                // The thread manager is created for the current tenant's description, which may be
                // null when there is no tenant.
                ThreadManagerController threadmanager = new ThreadManagerController(db.CurrentTenant?.Descrizione);
                // The background method is chosen by the string name of the enum value, and its
                // arguments are passed positionally in this object array. A null SezioneId is sent
                // as Guid.Empty, and the final slot carries the Upsert action as an int where the
                // synchronous call passes BeforeAfterChild.
                return threadmanager.StartBackgroundMethod(db.CurrentTenant?.Descrizione,
                        ThreadManagerController.ThreadInfo.ThreadMethods.CreazioneRigheDaCodiciArticoloInternalNew.ToString(),
                        this, new object[] {ConnectionString, ListaRighe, OffertaTestataId, UserId, 
                            FileDwg, SezioneId ?? Guid.Empty, (int)DataExchangeAzioneCampo.Upsert });
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 5725, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Older entry point that takes plain strings instead of a ConfiguratorsIO body and queues
        /// a different background method.
        /// </summary>
        [HttpPost]
        [Route("api/OffertaTestata/CreazioneRigheDaCodiciArticolo/{OffertaTestataId}/{UserId}/{FileDwg}/{SezioneId}")]
        [Obsolete("This method is no longer in use, use CreazioneRigheDaCodiciArticoloNew")]
        public Guid CreazioneRigheDaCodiciArticolo(
            [FromBody]List<string> ListaRighe,
            Guid OffertaTestataId,
            Guid UserId,
            string FileDwg,
            Guid? SezioneId
        )
        {
            try
            {
                var sources = ReadAuthHeaders();
                string ConnectionString = sources[Helpers.ConnectionStringHelper.DefaultStringConnectionName];
                ThreadManagerController threadmanager = new ThreadManagerController(db.CurrentTenant?.Descrizione);
                // Unlike the newer action, SezioneId is passed still nullable and no action code
                // is appended, so the argument array has one element fewer.
                return threadmanager.StartBackgroundMethod(db.CurrentTenant?.Descrizione,
                        ThreadManagerController.ThreadInfo.ThreadMethods.CreazioneRigheDaCodiciArticoloInternal.ToString(),
                        this, new object[] {ConnectionString, ListaRighe, OffertaTestataId, UserId, FileDwg, SezioneId });
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 4947, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return Guid.Empty;
            }
        }
        /// <summary>
        /// Copies only LocationsParse from each posted offer onto the stored offer with the same
        /// Id; no other posted fields are used.
        /// </summary>
        [Route("api/OffertaTestata/SaveFavoritesExtension/")]
        [HttpPost]
        public bool SaveFavoritesExtension([FromBody] List<OffertaTestata> favoritesTestate)
        {
            try
            {
                // A null or empty list skips the database work, and the action still returns true.
                if (favoritesTestate != null)
                    if (favoritesTestate.Count > 0)
                    {
                        foreach (var favorite in favoritesTestate)
                            db.OfferteTestata.FirstOrDefault(m => m.Id == favorite.Id).LocationsParse = favorite.LocationsParse;
                        // One SaveChanges commits all of the assignments together after the loop.
                        db.SaveChanges();
                    }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 5001, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears all rows from an offer
        /// </summary>
        /// <param name="OffertaTestataId">Identifier of the offer to clear</param>
        [Route("api/OffertaTestata/ClearOffer/{OffertaTestataId}")]
        [HttpGet]
        [ResponseType(typeof(bool))]
        public IHttpActionResult ClearOffer(Guid OffertaTestataId)
        {
            try
            {
                // Offers in the cancelled status are treated as not found, and Include loads the
                // rows in the same query so the count check below needs no further round trip.
                var offertaTestata = db.OfferteTestata.Include(x => x.Righe).FirstOrDefault(m => m.Id == OffertaTestataId && m.Status != Stato.Cancellato);
                // The OffertaRigaController work runs only when the offer exists and has at least
                // one row. A missing, cancelled or empty offer still returns true.
                if (offertaTestata != null)
                    if (offertaTestata.Righe != null)
                        if (offertaTestata.Righe.Count > 0)
                        {
                            // The row controller is built for the same tenant description as this
                            // controller, and LoadOfferRowTree is called with the offer's Id.
                            OffertaRigaController offertaRigaController = new OffertaRigaController(db.CurrentTenant?.Descrizione);
                            offertaRigaController.LoadOfferRowTree(OffertaTestataId);
                        }
                return Ok<bool>(true);
        }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 5008, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                // The response body is the ErrorID itself, so clients can match a 500 from this
                // action to its log entry.
                return Content(HttpStatusCode.InternalServerError, 5008);
            }

        }

        /// <summary>
        /// Retrieves technical datasheet information for all articles in a specific quote
        /// Returns a dictionary mapping each quote row ID to its corresponding datasheet filename
        /// </summary>
        /// <param name="OffertaTestataId">Quote identifier</param>
        /// <param name="LinguaId">Preferred language identifier for datasheet selection</param>
        /// <param name="UseDefaultLanguage">True = use the default language if no data sheet is found for the specified language</param>
        /// <returns>Dictionary with key as QuoteRowID and value as datasheet filename (null if not found)</returns>
        [Route("api/OffertaTestata/GetTechnicsData/{OffertaTestataId}/{LinguaId}/{UseDefaultLanguage}")]
        [HttpGet]
        [ResponseType(typeof(Dictionary<Guid, Tuple<string, string>>))]
        public IHttpActionResult GetTechnicsData(Guid OffertaTestataId, Guid LinguaId, bool UseDefaultLanguage)
        {
            try
            {
                // Each row Id maps to a list of exactly four entries: a name and directory for the
                // article or custom datasheet, then a name and directory for the manual override.
                // Any pair that is not found is stored as two nulls, so a client can index
                // positions 0 to 3 without checking the count.
                Dictionary<Guid, List<string>> TechnicsData = new Dictionary<Guid, List<string>>(); // result return the name and the location
                // An unknown LinguaId leaves language null. The first row that has an article then
                // throws on currLanguage.Id, and the action answers 500 with 5036.
                Lingua language = db.Lingue.FirstOrDefault(l => l.Id == LinguaId);
                // Eager loading reaches article, brand and parent brand for every row, because
                // each article row's brand LibraryFolder is needed below.
                var offer = db.OfferteTestata.Include(o => o.Righe.Select(r => r.RifArticolo.RifBrand.Parent)).FirstOrDefault(
                                    m => m.Id == OffertaTestataId && m.Status != Stato.Cancellato);
                if (offer != null)
                    if (offer.Righe != null)
                        if (offer.Righe.Count > 0)
                        {
                            // One MediaController and one ArticoloDescrizioneController serve
                            // every row, and both are disposed when the loop ends.
                            using (MediaController mediaController = new MediaController())
                            {
                                using (ArticoloDescrizioneController articoloDesContr = new ArticoloDescrizioneController(db))
                                {
                                    foreach (OffertaRiga rig in offer.Righe)
                                    {
                                        // Reset for each row, so a value found for one row never
                                        // carries over to the next.
                                        string technicsValue = null;

                                        // Copied per row because the default-language fallback
                                        // replaces it for that row only.
                                        Lingua currLanguage = language;
                                        var OffertaRigaTechnicsValues = new List<string> { };

                                        if (rig.RifArticolo != null)
                                        {
                                            // The description map is keyed by language Id. The
                                            // value found for the requested language is used as
                                            // the datasheet file name.
                                            Dictionary<Guid, string> articoloDescrizione = articoloDesContr.BuildDescriptionMap(rig.RifArticolo.Id, currLanguage.Id, db);
                                            if (articoloDescrizione != null)
                                                if (articoloDescrizione.ContainsKey(currLanguage.Id))
                                                {
                                                    technicsValue = articoloDescrizione[currLanguage.Id];
                                                }
                                            if (!string.IsNullOrEmpty(technicsValue))
                                            {
                                                // The name is the language's short description and
                                                // the file, for example "it" and "DS01.pdf" giving
                                                // "it/DS01.pdf". It is then combined with the
                                                // brand's LibraryFolder to form the storage path.
                                                string fileName = string.Format("{0}/{1}", currLanguage.DescrizioneBreve, technicsValue);
                                                var fileInfo = new FileInformations()
                                                {
                                                    FileName = Path.Combine(rig.RifArticolo.RifBrand.LibraryFolder, fileName),
                                                    FileCategory = Enums.FileCategory.Technics
                                                };
                                                // A name counts only if the media store confirms the
                                                // file exists for the current tenant. A description
                                                // that points to a missing file adds nothing.
                                                if (mediaController.FileExists(fileInfo, db?.CurrentTenant?.Descrizione))
                                                {
                                                    // The stored name is the language-relative name,
                                                    // without the library folder, and it is paired with
                                                    // the directory of the location the existence check
                                                    // filled in.
                                                    OffertaRigaTechnicsValues.Add(fileName); // Data sheet name - spot or technics - article location
                                                    OffertaRigaTechnicsValues.Add(Path.GetDirectoryName(fileInfo.Location));
                                                }
                                            }

                                            // The fallback runs only when the requested language
                                            // produced no existing file, and only if the caller
                                            // asked for it.
                                            if (OffertaRigaTechnicsValues.Count == 0)
                                            {
                                                if (UseDefaultLanguage)
                                                {
                                                    // If the default language has no entry in the map,
                                                    // technicsValue keeps the name found for the
                                                    // requested language. The lookup below then tries
                                                    // that name inside the default language's folder.
                                                    currLanguage = velsaVex.DAL.IQuoteContext.LangDefault;
                                                    if (articoloDescrizione != null)
                                                    {
                                                        if (articoloDescrizione.ContainsKey(currLanguage.Id))
                                                        {
                                                            technicsValue = articoloDescrizione[currLanguage.Id];
                                                        }
                                                        if (!string.IsNullOrEmpty(technicsValue))
                                                        {
                                                            string fileName = string.Format("{0}/{1}", currLanguage.DescrizioneBreve, technicsValue);
                                                            var fileInfo = new FileInformations()
                                                            {
                                                                FileName = Path.Combine(rig.RifArticolo.RifBrand.LibraryFolder, fileName),
                                                                FileCategory = Enums.FileCategory.Technics
                                                            };
                                                            if (mediaController.FileExists(fileInfo, db?.CurrentTenant?.Descrizione))
                                                            {
                                                                OffertaRigaTechnicsValues.Add(fileName); // Data sheet name - spot or technic - article location
                                                                OffertaRigaTechnicsValues.Add(Path.GetDirectoryName(fileInfo.Location));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Reached with an empty list when neither language
                                            // gave an existing file. Two nulls fill the first pair
                                            // so the four-entry layout holds.
                                            if (OffertaRigaTechnicsValues.Count == 0) // If no specific Technics, spot or Data sheet for this article was found
                                            {
                                                OffertaRigaTechnicsValues.Add(null);
                                                OffertaRigaTechnicsValues.Add(null);
                                            }
                                        }
                                        else
                                        {
                                            // Custom row
                                            if (rig.RifArticolo == null)
                                            {
                                                // Rows without an article take their datasheet from
                                                // the row's own Filetechnics field, looked up under
                                                // the fixed "Tecniche" folder and not under a brand
                                                // library.
                                                if (!string.IsNullOrEmpty(rig.Filetechnics))
                                                {
                                                    string fileName = string.Format("{0}", rig.Filetechnics);
                                                    var fileInfo = new FileInformations()
                                                    {
                                                        FileName = Path.Combine("Tecniche", fileName),
                                                        FileCategory = Enums.FileCategory.Technics
                                                    };
                                                    // As with articles, a name is returned only when the
                                                    // file exists. Otherwise the pair is two nulls.
                                                    if (mediaController.FileExists(fileInfo, db?.CurrentTenant?.Descrizione))
                                                    {
                                                        OffertaRigaTechnicsValues.Add(fileName); // Data sheet name - spot or technics - article location
                                                        OffertaRigaTechnicsValues.Add(Path.GetDirectoryName(fileInfo.Location));
                                                    }
                                                    else // no filename
                                                    {
                                                        OffertaRigaTechnicsValues.Add(null);
                                                        OffertaRigaTechnicsValues.Add(null);
                                                    }
                                                }
                                                else // no filename
                                                {
                                                    OffertaRigaTechnicsValues.Add(null);
                                                    OffertaRigaTechnicsValues.Add(null);
                                                }
                                            }
                                            else // no filename
                                            {
                                                OffertaRigaTechnicsValues.Add(null);
                                                OffertaRigaTechnicsValues.Add(null);
                                            }
                                        }
                                        // Check manual data sheet
                                        if (!string.IsNullOrEmpty(rig.FiletechnicsOverride))
                                        {
                                            // The manual override is checked for every row,
                                            // article or custom, and its value is used as the full
                                            // file name with no folder prefix added.
                                            var fileName = string.Format("{0}", rig.FiletechnicsOverride);
                                            var fileInfo = new FileInformations()
                                            {
                                                FileName = fileName,
                                                FileCategory = Enums.FileCategory.Technics
                                            };
                                            // A missing override file yields nulls for the second
                                            // pair, not an error, so clients can see that an
                                            // override is set but cannot be found only by
                                            // comparing with the row data.
                                            if (mediaController.FileExists(fileInfo, db?.CurrentTenant?.Descrizione))
                                            {
                                                OffertaRigaTechnicsValues.Add(fileName); // Data sheet name - spot or technics - article location
                                                OffertaRigaTechnicsValues.Add(Path.GetDirectoryName(fileInfo.Location));
                                            }
                                            else // no filename
                                            {
                                                OffertaRigaTechnicsValues.Add(null);
                                                OffertaRigaTechnicsValues.Add(null);
                                            }
                                        }
                                        else // no filename
                                        {
                                            OffertaRigaTechnicsValues.Add(null);
                                            OffertaRigaTechnicsValues.Add(null);
                                        }
                                        // Add throws if two rows share an Id, and that would end
                                        // the whole action with the 5036 error.
                                        TechnicsData.Add(rig.Id, OffertaRigaTechnicsValues);
                                    }
                                }
                            }
                        }
                // An offer that is missing, cancelled or has no rows gives an empty dictionary
                // with 200, not an error.
                return Ok<Dictionary<Guid, List<string>>>(TechnicsData);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 5036, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                // Any exception on any row discards all results already collected for the other
                // rows.
                return Content(HttpStatusCode.InternalServerError, 5036);
            }
        }
        /// <summary>
        /// Updates the offer data from SalesForce
        /// </summary>
        [Route("api/offertaTestata/UpdateOfferDataFromSalesForce/{Opportunity_Id}/{Offer_Id}")]
        [HttpGet]
        public async Task<bool> UpdateOfferDataFromSalesForce(string Opportunity_Id, Guid Offer_Id)
        {
            // The method is declared async but awaits nothing, so all of its work runs
            // synchronously on the calling request.
            try
            {
                var sources = ReadAuthHeaders();
                string ConnectionString = sources[Helpers.ConnectionStringHelper.DefaultStringConnectionName];
                // Parameters is built as a query-string style pair list. For example,
                // Opportunity_Id "ABC" gives "Opportunity_Id=ABC&Offer_Id=" followed by the Guid
                // in its default hyphenated format. The opportunity value is inserted as received,
                // with no escaping.
                var o = new DataExchangeDatamine
                {
                    CurrentConnectiongString = ConnectionString,
                    Paramenters = string.Format("Opportunity_Id={0}&Offer_Id={1}", Opportunity_Id, Offer_Id)
            };

                // The update runs inside this call, and only an exception thrown from it makes the
                // action return false.
                o.SetUpdateOfferDataFromSalesForce();
        // True means SetUpdateOfferDataFromSalesForce returned without throwing; the action does
        // not read back any data to confirm the update.
        return true;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog() { ErrorID = 5725, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return false;
            }
          }

    }
}
