/*
 * Web API actions that create offers, insert area rows into an offer, and read back modification
 * dates and reloaded rows. The three CreaNuovaOfferta overloads differ only in their trailing
 * route segments. Each turns an empty segment or the ConstStrings.NullString placeholder into null
 * and passes everything on to CreateOffer. InsertNewArea, which takes a POST body, and
 * InserimentoNuovaZona, which takes GET route values, share the same steps: create an Area row
 * through CreateOffertaRiga, set its name or linked Informazione, apply the position fields, then
 * call SaveChanges. Every action catches all exceptions and logs them with an EXCEPTION code, then
 * returns either a 500 carrying that code or null.
 */
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Six-segment route, so it passes no CRM id and no scope to CreateOffer. Web API picks
        /// among the three overloads by how many segments the URL has.
        /// </summary>
        [ResponseType(typeof(OffertaTestata))]
        [Route("api/OffertaTestata/CreaNuovaOfferta/{UserId}/{PrefissoCodice}/{ProgettoDaDuplicareId}/{autoCheckOut}/{FromTemplate}/{NomeTemplateDuplicato}")]
        [HttpGet]
        public IHttpActionResult CreaNuovaOfferta(Guid UserId, string PrefissoCodice, Guid? ProgettoDaDuplicareId, bool autoCheckOut, bool FromTemplate, string NomeTemplateDuplicato)
        {
            try
            {
                // A route segment cannot be left empty, so callers send the
                // ConstStrings.NullString placeholder to mean "no template". Only that exact value
                // and null or empty are mapped to null. Any other text, including a
                // whitespace-only name, is kept.
                if (!string.IsNullOrEmpty(NomeTemplateDuplicato))
                {
                    switch (NomeTemplateDuplicato)
                    {
                        case ConstStrings.NullString:
                            NomeTemplateDuplicato = null;
                            break;
                    }
                }
                else
                {
                    NomeTemplateDuplicato = null;
                }
                // The fifth argument is derived from the name rather than sent by the caller. For
                // example, " " stays non-null after the switch above, but IsNullOrWhiteSpace makes
                // this flag false, while "ModelloA" makes it true.
                return Ok(CreateOffer(UserId, PrefissoCodice, ProgettoDaDuplicareId, autoCheckOut, !string.IsNullOrWhiteSpace(NomeTemplateDuplicato), FromTemplate, NomeTemplateDuplicato, null, true, null, null));
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace. The caller receives
                // just the numeric CreaNuovaOffertaController code in the 500 body.
                DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog();
                dataExchangeWriteLog.ErrorID = (int)EXCEPTION.CreaNuovaOffertaController;
                dataExchangeWriteLog.ErrorMessage = ex.Message;
                dataExchangeWriteLog.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, (int)EXCEPTION.CreaNuovaOffertaController);
            }
        }

        [ResponseType(typeof(OffertaTestata))]
        [HttpGet]
        [Route("api/OffertaTestata/CreaNuovaOfferta/{UserId}/{PrefissoCodice}/{ProgettoDaDuplicareId}/{autoCheckOut}/{FromTemplate}/{NomeTemplateDuplicato}/{CRMId}")]
        public IHttpActionResult
        CreaNuovaOfferta(Guid UserId, string PrefissoCodice, Guid? ProgettoDaDuplicareId, bool autoCheckOut, bool FromTemplate, string NomeTemplateDuplicato, string CRMId)
        {
            try
            {
                if (!string.IsNullOrEmpty(NomeTemplateDuplicato))
                {
                    switch (NomeTemplateDuplicato)
                    {
                        case ConstStrings.NullString:
                            NomeTemplateDuplicato = null;
                            break;
                    }
                }
                else
                {
                    NomeTemplateDuplicato = null;
                }
                // CRMId follows the same placeholder rule as the template name, but it is written
                // as a single condition instead of a switch.
                if (string.IsNullOrEmpty(CRMId) || CRMId == ConstStrings.NullString) CRMId = null;

                return Ok(CreateOffer(UserId, PrefissoCodice, ProgettoDaDuplicareId, autoCheckOut, !string.IsNullOrWhiteSpace(NomeTemplateDuplicato), FromTemplate, NomeTemplateDuplicato, null, true, CRMId, null));
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog();
                dataExchangeWriteLog.ErrorID = (int)EXCEPTION.CreaNuovaOffertaController;
                dataExchangeWriteLog.ErrorMessage = ex.Message;
                dataExchangeWriteLog.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, (int)EXCEPTION.CreaNuovaOffertaController);
            }
        }

        /// <summary>
        /// Same as the seven-segment overload, plus the Scope segment. Web API binds that segment
        /// to the AccessScope enum before the method runs.
        /// </summary>
        [ResponseType(typeof(OffertaTestata))]
        [Route("api/OffertaTestata/CreaNuovaOfferta/{UserId}/{PrefissoCodice}/{ProgettoDaDuplicareId}/{autoCheckOut}/{FromTemplate}/{NomeTemplateDuplicato}/{CRMId}/{Scope}")]
        [HttpGet]
        public IHttpActionResult
        CreaNuovaOfferta(Guid UserId, string PrefissoCodice, Guid? ProgettoDaDuplicareId, bool autoCheckOut, bool FromTemplate, string NomeTemplateDuplicato, string CRMId, AccessScope Scope)
        {
            try
            {
                if (!string.IsNullOrEmpty(NomeTemplateDuplicato))
                {
                    switch (NomeTemplateDuplicato)
                    {
                        case ConstStrings.NullString:
                            NomeTemplateDuplicato = null;
                            break;
                    }
                }
                else
                {
                    NomeTemplateDuplicato = null;
                }
                if (string.IsNullOrEmpty(CRMId) || CRMId == ConstStrings.NullString) CRMId = null;

                return Ok(CreateOffer(UserId, PrefissoCodice, ProgettoDaDuplicareId, autoCheckOut, !string.IsNullOrWhiteSpace(NomeTemplateDuplicato), FromTemplate, NomeTemplateDuplicato, null, true, CRMId, Scope));
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog();
                dataExchangeWriteLog.ErrorID = (int)EXCEPTION.CreaNuovaOffertaController;
                dataExchangeWriteLog.ErrorMessage = ex.Message;
                dataExchangeWriteLog.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, (int)EXCEPTION.CreaNuovaOffertaController);
            }
        }

        /// <summary>
        /// The area data comes in the request body, so nothing here goes through
        /// TranslateNullTokens. On any failure the method returns null rather than an error status.
        /// </summary>
        [HttpPost]
        [Route("api/OffertaTestata/InsertNewArea/{OffertaRigaId}/{BeforeAfterChild}")]
        public OffertaRiga InsertNewArea([FromBody] OffertaRiga ZonaProp, Guid? OffertaRigaId, int BeforeAfterChild)
        {
            try
            {
                // A body without an offer reference passes Guid.Empty on to CreateOffertaRiga
                // instead of failing at this line.
                var RifIdOfferta = ZonaProp.RifIdOfferta_Id ?? Guid.Empty;
                // RifUtenteCreazione is dereferenced without a check. A body without it throws
                // here and ends in the catch, which returns null.
                var UserId = ZonaProp.RifUtenteCreazione.Id;
                var FileDwg = ZonaProp.FileDwgProgetto;
                var NomeZona = ZonaProp.DescrizBreve;
                var ZonaInformazioneId = ZonaProp.DescrizBreve_Informazione?.Id;
                var PosizionePrefisso = ZonaProp.PosizionePrefisso;
                var PosizioneValore = ZonaProp.PosizioneValore;
                var PosizioneSuffisso = ZonaProp.PosizioneSuffisso;
                // The incoming values are copied into locals first because ZonaProp is only a
                // carrier. The row that is saved and returned is the new one built by
                // CreateOffertaRiga.
                var zona_nuova = this.CreateOffertaRiga(RifIdOfferta, UserId, RowType.Area, OffertaRigaId, BeforeAfterChild, FileDwg, false);

                //Questa dovrebbe essere la modifica corretta, per prevenire la sovrascrittura di descrizbreve
                //se NUlla non dovrebbe esserci proprio property stessa
                if (ZonaInformazioneId == null)
                {
                    zona_nuova.DescrizBreve = NomeZona;
                }
                else
                {
                    // The Informazione is looked up by id. If no row matches, both the navigation
                    // property and the foreign key end up null, and DescrizBreve is left as
                    // CreateOffertaRiga set it.
                    zona_nuova.DescrizBreve_Informazione = this.db.Informazioni.FirstOrDefault(x => x.Id == ZonaInformazioneId);
                    zona_nuova.DescrizBreve_Informazione_Id = zona_nuova.DescrizBreve_Informazione?.Id;
                }

                //Se i parametri sono vuoti vanno ereditati quelli di default gi in fase di creazione
                if (zona_nuova != null)
                {
                    // Position fields are touched only if at least one of the three has text. Once
                    // inside, prefix and suffix are overwritten even when they are null or empty.
                    // For example, prefix "A" with an empty suffix sets the prefix to "A" and the
                    // suffix to "".
                    if (!string.IsNullOrEmpty(PosizionePrefisso) || !string.IsNullOrEmpty(PosizioneValore) || !string.IsNullOrEmpty(PosizioneSuffisso))
                    {
                        zona_nuova.PosizionePrefisso = PosizionePrefisso;
                        // The value is kept from creation only when zone auto-numbering is on and
                        // the incoming value is exactly "". A null value is not equal to "", so it
                        // is assigned.
                        if (zona_nuova.RifIdOfferta.AutoNumZone == AutoNum.Spento || PosizioneValore != "")
                        {
                            zona_nuova.PosizioneValore = PosizioneValore;
                        }
                        zona_nuova.PosizioneSuffisso = PosizioneSuffisso;
                    }
                }

                // All changes to the new row, including the description and position fields set
                // above, are persisted in this single SaveChanges call.
                this.db.SaveChanges();
                return zona_nuova;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog();
                dataExchangeWriteLog.ErrorID = (int)EXCEPTION.AreaCreator;
                dataExchangeWriteLog.ErrorMessage = ex.Message;
                dataExchangeWriteLog.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// Every field travels as a route segment. Guid? segments are bound by Web API, while the
        /// string segments are normalized by TranslateNullTokens first.
        /// </summary>
        [Route("api/OffertaTestata/InserimentoNuovaZona/{OffertaTestataId}/{UserId}/{FileDwg}/{OffertaRigaId}/{BeforeAfterChild}/{NomeZona}/{ZonaInformazioneId}/{PosizionePrefisso}/{PosizioneValore}/{PosizioneSuffisso}")]
        [ResponseType(typeof(OffertaRiga))]
        [HttpGet]
        public IHttpActionResult InserimentoNuovaZona(Guid OffertaTestataId, Guid UserId, string FileDwg, Guid? OffertaRigaId, int BeforeAfterChild, string NomeZona, Guid? ZonaInformazioneId, string PosizionePrefisso, string PosizioneValore, string PosizioneSuffisso)
        {
            try
            {
                // The five string segments are normalized before use, so the later IsNullOrEmpty
                // and != "" checks see the translated values.
                FileDwg = TranslateNullTokens(FileDwg, true);
                NomeZona = TranslateNullTokens(NomeZona, true);
                PosizionePrefisso = TranslateNullTokens(PosizionePrefisso, true);
                PosizioneValore = TranslateNullTokens(PosizioneValore, true);
                PosizioneSuffisso = TranslateNullTokens(PosizioneSuffisso, true);

                // From here on the steps match InsertNewArea: the description or Informazione is
                // set, then the position rules apply, then a single SaveChanges runs.
                var zona_nuova = this.CreateOffertaRiga(OffertaTestataId, UserId, RowType.Area, OffertaRigaId, BeforeAfterChild, FileDwg, false);

                //Questa dovrebbe essere la modifica corretta, per prevenire la sovrascrittura di descrizbreve
                //se NUlla non dovrebbe esserci proprio property stessa
                if (ZonaInformazioneId == null)
                {
                    zona_nuova.DescrizBreve = NomeZona;
                }
                else
                {
                    zona_nuova.DescrizBreve_Informazione = this.db.Informazioni.FirstOrDefault(x => x.Id == ZonaInformazioneId);
                    zona_nuova.DescrizBreve_Informazione_Id = zona_nuova.DescrizBreve_Informazione?.Id;
                }

                //Se i parametri sono vuoti vanno ereditati quelli di default gi in fase di creazione
                if (zona_nuova != null)
                {
                    if (!string.IsNullOrEmpty(PosizionePrefisso) || !string.IsNullOrEmpty(PosizioneValore) || !string.IsNullOrEmpty(PosizioneSuffisso))
                    {
                        zona_nuova.PosizionePrefisso = PosizionePrefisso;
                        if (zona_nuova.RifIdOfferta.AutoNumZone == AutoNum.Spento || PosizioneValore != "")
                        {
                            zona_nuova.PosizioneValore = PosizioneValore;
                        }
                        zona_nuova.PosizioneSuffisso = PosizioneSuffisso;
                    }
                }

                this.db.SaveChanges();
                return Ok(zona_nuova);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog();
                dataExchangeWriteLog.ErrorID = (int)EXCEPTION.AreaCreator;
                dataExchangeWriteLog.ErrorMessage = ex.Message;
                dataExchangeWriteLog.WriteLogEntry();
                // Unlike InsertNewArea, a failure here is reported as a 500 whose body is the
                // AreaCreator code.
                return Content(HttpStatusCode.InternalServerError, (int)EXCEPTION.AreaCreator);
            }
        }

        /// <summary>
        /// POST is used because the id list comes in the body. The result maps each requested id to
        /// its DataModifica, or to null when no offer has that id.
        /// </summary>
        [HttpPost]
        [Route("api/OffertaTestata/GetLastModifiedDates")]
        public Dictionary<Guid, DateTime?> GetLastModifiedDates([FromBody] List<Guid> offerteId)
        {
            try
            {
                // A missing body returns null without querying the database.
                if (offerteId == null)
                    return null;

                // Entries 4366 and 4367 are written at VeryHigh level before and after the loop,
                // bracketing the per-id lookups.
                new DataExchangeWriteLog() {ErrorID = 4366, LivelloLogMessaggio = LivelloLog.VeryHigh, ProcessName = ".INFO_DataModifica iterazione.", ErrorMessage = "" }.WriteLogEntry();
                Dictionary<Guid, DateTime?> datenewlista = new Dictionary<Guid, DateTime?>();
                // The loop runs one query per id. The indexer is used instead of Add, so a
                // repeated id overwrites its own key and does not throw. For example, [a, a, b]
                // yields two entries.
                foreach (var item in offerteId)
                {
                    var offertadata = db.OfferteTestata.FirstOrDefault(x => x.Id == item);
                    // An id with no matching offer is still returned as a key, with a null date.
                    datenewlista[item] = offertadata?.DataModifica;
                }
                new DataExchangeWriteLog() {ErrorID = 4367, LivelloLogMessaggio = LivelloLog.VeryHigh, ProcessName = ".INFO_DataModifica iterazione.", ErrorMessage = "" }.WriteLogEntry();
                return datenewlista;
            }
            catch (Exception ex)
            {
                // Any exception, including a database failure, is logged under
                // OffertaTestataNotFound, and the caller gets null instead of partial results.
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = (int)EXCEPTION.OffertaTestataNotFound;
                log.ErrorMessage = ex.Message;
                log.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// Each row of the offer is reloaded through LoadRiga, and the rows as LoadRiga returns
        /// them are sent back.
        /// </summary>
        [ResponseType(typeof(List<OffertaRiga>))]
        [Route("api/OffertaTestata/UpdateRowsRifPriceList/{OffertaTestataId}")]
        [HttpGet]
        public IHttpActionResult UpdateRowsRifPriceList(Guid OffertaTestataId)
        {
            try
            {
                List<OffertaRiga> listarighetornata = new List<OffertaRiga>();
                var listarighe = db.OfferteRighe.Where(x => x.RifIdOfferta.Id == OffertaTestataId);
                
                if (listarighe != null)
                {
                    // ToList runs the query once and fixes the row set before the loop starts, so
                    // the later LoadRiga calls do not run while this query is still being
                    // enumerated.
                    List<OffertaRiga> listarighe_pr_update = listarighe.ToList();
                    listarighe = null;

                    foreach (var r in listarighe_pr_update)
                    {
                        var riga_found = LoadRiga(r.Id, OffertaTestataId);
                        // Rows for which LoadRiga returns null are dropped, so the result can be
                        // shorter than the offer's row count. An offer with no rows returns an
                        // empty list.
                        if (riga_found != null) listarighetornata.Add(riga_found);
                    }
                }
                return Ok(listarighetornata);

            }
            catch (Exception ex)
            {
                // Failures are logged and returned under the NumeratoreOffertaTestata code, the
                // same code that is sent as the 500 body.
                DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog();
                dataExchangeWriteLog.ErrorID = (int)EXCEPTION.NumeratoreOffertaTestata;
                dataExchangeWriteLog.ErrorMessage = ex.Message;
                dataExchangeWriteLog.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, (int)EXCEPTION.NumeratoreOffertaTestata);
            }
        }
    }
}
