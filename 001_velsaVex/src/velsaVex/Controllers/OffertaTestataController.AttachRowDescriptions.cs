using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Net;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        #region Internal Method

        /// <summary>
        /// Loads descriptions for every row in three bulk lookups, one per kind, then attaches
        /// them, so the number of lookups does not grow with the number of rows. Each reached
        /// Descrizioni is replaced in place with a list holding at most one description, or an
        /// empty list. Rows whose Allacciamenti or DescrizBreve_Informazione is null are left
        /// untouched.
        /// </summary>
        internal void AttachRowDescriptions(List<OffertaRiga> ListOffertaRiga, Guid? LanguageID, bool LoadNavigationProperty)
        {
            #region Decostruzione centroide allaciati

            // --- INIZIO BLOCCO DI PRE-CARICAMENTO MASSIVO PER ALLACCIAMENTI ---

            var idAllacciamenti = ListOffertaRiga
                    .Where(el => el.Allacciamenti != null)
                    .SelectMany(el => el.Allacciamenti)
                    .Where(x => x.Allacciamento != null)
                    .Select(x => x.Allacciamento.Id)
                    .Distinct();

            // Materialized once so the deferred query is not re-enumerated. Distinct makes a
            // connection shared by several rows fetched only once.
            List<Guid> idAllacciamentiList = idAllacciamenti.ToList();

            // Crea un'istanza del controller per i nuovi servizi di accesso ai metadati!
            AllacciamentoDescrizioneController allacciamentoDescrizioneController = new AllacciamentoDescrizioneController(db);

            // The result is looked up by connection Id below, so it holds at most one description
            // per Id.
            var descrizioniAllacciamento = allacciamentoDescrizioneController.FindDescriptionsByIds(idAllacciamentiList, LanguageID, false, db);

            // --- FINE BLOCCO DI PRE-CARICAMENTO MASSIVO PER ALLACCIAMENTI ---
            #endregion

            #region Decostruzione centroide Proprietà correlate

            // --- INIZIO BLOCCO DI PRE-CARICAMENTO MASSIVO PER PROPRIETÀ ---

            var idProprieta = ListOffertaRiga
                    .Where(el => el.Allacciamenti != null)
                    .SelectMany(el => el.Allacciamenti)
                    .Where(x => x.Proprieta != null)
                    .SelectMany(x => x.Proprieta) // 'Proprieta' in minuscolo è la lista delle ProprietaIstanzaAllacciamentoRigaOfferta
                    .Where(x => x.Proprieta != null) // 'Proprieta' in maiuscolo è il modello Proprieta
                    .Select(x => x.Proprieta.Id)
                    .Distinct();

            // Ids come from the Proprieta model nested in each property instance, not from the
            // instance itself.
            List<Guid> idProprietaList = idProprieta.ToList();

            // Crea un'istanza del controller per i nuovi servizi di accesso ai metadati!
            ProprietaDescrizioneController proprietaDescrizioneController = new ProprietaDescrizioneController(db);

            var descrizioniProprieta = proprietaDescrizioneController.GetDictionaryByProprietaIds(idProprietaList, LanguageID, false, db);

            // --- FINE BLOCCO DI PRE-CARICAMENTO MASSIVO PER PROPRIETÀ ---

            #endregion

            #region Decostruzione centroide Valore Localizzato della riga

            // --- INIZIO BLOCCO DI PRE-CARICAMENTO MASSIVO PER VALORI LOCALIZZATI ---

            var idValoriLocalizzati = ListOffertaRiga
                    .Where(el => el.DescrizBreve_Informazione != null && el.DescrizBreve_Informazione.Descrizione != null)
                    .Select(el => el.DescrizBreve_Informazione.Descrizione.Id)
                    .Distinct();

            List<Guid> idValoriLocalizzatiList = idValoriLocalizzati.ToList();

            // Crea un'istanza del controller per i nuovi servizi di accesso ai metadati!
            ValoreLocalizzatoDescrizioneController valoreLocalizzatoDescrizioneController = new ValoreLocalizzatoDescrizioneController(db);

            var descrizioniValoriLocalizzati = valoreLocalizzatoDescrizioneController.GetDescrizioniByIds(idValoriLocalizzatiList, LanguageID, false, true, db);
            // --- FINE BLOCCO DI PRE-CARICAMENTO MASSIVO PER VALORI LOCALIZZATI ---
            #endregion

            #region Ciclo per iniettare e assegnare informazioni raggruppate

            // Ora itera sugli elementi esistenti e assegnane le descrizioni dal dizionario pre-popolato

            foreach (var el in ListOffertaRiga)
            {

                #region Assaegnazione Primo gruppo centroide (Allacciamenti)
                // alllacciamenti entità correlate:
                //Allacciamano
                if (el.Allacciamenti != null)
                {
                    // Assegnazione Descrizioni per Allacciamenti
                    foreach (var allacciamentoRigaOfferta in el.Allacciamenti.Where(x => x.Allacciamento != null))
                    {
                        // Both loops skip null Allacciamento and null Proprieta, the same filters
                        // the id queries use. This means every entity reached here had its Id
                        // included in the bulk lookup.
                        Allacciamento currentAllacciamento = allacciamentoRigaOfferta.Allacciamento;
                        if (descrizioniAllacciamento.TryGetValue(allacciamentoRigaOfferta.Allacciamento.Id, out AllacciamentoDescrizione preLoadedAllacciamento))
                        {
                            // Assigning a new list discards any descriptions already loaded on the
                            // entity. An Allacciamento shared by several rows is reached once per
                            // row and gets the same single description each time.
                            currentAllacciamento.Descrizioni = new List<AllacciamentoDescrizione> { preLoadedAllacciamento };
                        }
                        else
                            currentAllacciamento.Descrizioni = new List<AllacciamentoDescrizione> { };
                    }
                }
                #endregion

                #region Assaegnazione Secondo gruppo centroide (Proprietà)

                // Proprietà
                if (el.Allacciamenti != null)
                {
                    // Assegnazione Descrizioni per Proprietà
                    foreach (var allacciamentoRigaOfferta in el.Allacciamenti.Where(x => x.Proprieta != null))
                    {
                        // Accedi alla lista di ProprietaIstanzaAllacciamentoRigaOfferta
                        foreach (var proprietaIstanza in allacciamentoRigaOfferta.Proprieta.Where(x => x.Proprieta != null))
                        {
                            // 'proprietaIstanza.Proprieta' è il modello Proprieta effettivo, non ancora pronto per le descrizioni.
                            Proprieta currentProprieta = proprietaIstanza.Proprieta;

                            // La condizione è che ci sia un elemento nel dizionario per l'ID di questa Proprieta
                            if (descrizioniProprieta.TryGetValue(proprietaIstanza.Proprieta.Id, out ProprietaDescrizione preLoadedProprieta))
                            {
                                // Assegna l'oggetto ProprietaDescrizione PRE-CARICATO alla lista Descrizioni.
                                currentProprieta.Descrizioni = new List<ProprietaDescrizione> { preLoadedProprieta };
                            }
                            else
                                currentProprieta.Descrizioni = new List<ProprietaDescrizione> { };
                        }
                    }
                }

                #endregion

                #region Assaegnazione Secondo gruppo centroide (Valore localizzato della riga a priori)
                // Valore localizzato
                if (el.DescrizBreve_Informazione != null)
                {
                    // Both levels must be non-null, matching the filter that collected the ids.
                    if (el.DescrizBreve_Informazione.Descrizione != null)
                    {
                        ValoreLocalizzato currentValoreLocalizzato = el.DescrizBreve_Informazione.Descrizione;

                        if (descrizioniValoriLocalizzati.TryGetValue(el.DescrizBreve_Informazione.Descrizione.Id, out ValoreLocalizzatoDescrizione preLoadedLocalizzato))
                        {
                            // When no description was found, an empty list is assigned instead, so
                            // callers never see null or stale descriptions.
                            currentValoreLocalizzato.Descrizioni = new List<ValoreLocalizzatoDescrizione> { preLoadedLocalizzato };
                        }
                        else
                            currentValoreLocalizzato.Descrizioni = new List<ValoreLocalizzatoDescrizione> { };
                    }
                }

                #endregion

            }

            #endregion
        }

        #endregion Internal Method

        #region API from backoffice
        /// <summary>
        /// Returns 200 with the header when one is loaded. Both a null result and a thrown
        /// exception give 500 with code 3158, so a caller cannot tell them apart from the response.
        /// </summary>
        internal IHttpActionResult GetOffertaTestata(Guid IdOfferta, Guid idLingua, bool reloadAll,
           Guid? ExcludeRowDeleted, string ProjectionProperties, bool LoadNavigationProperty, bool SearchIn_RowDeleted,
           List<TenantValuta> listaValuteTenant, Guid? LanguageAlternative = null)
        {
            try
            {
                OffertaTestata ot = LoadOffertaTestata(IdOfferta, idLingua, reloadAll, ExcludeRowDeleted, ProjectionProperties, LoadNavigationProperty, SearchIn_RowDeleted, listaValuteTenant, LanguageAlternative);

                if (ot != null)
                    return Ok(ot);

                // A null header is reported with the same code as a failure but is not logged.
                return Content(HttpStatusCode.InternalServerError, 3158);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, so the stack trace is lost.
                DataExchangeWriteLog Log = new DataExchangeWriteLog() { ErrorID = 3158, ErrorMessage = ex.Message };
                Log.WriteLogEntry();

                return Content(HttpStatusCode.InternalServerError, 3158);
            }
        }
        #endregion
    }
}
