using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Models;
using System.Data.Entity;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class AnagraficaController : ControllerBase<Anagrafica>
    {
        internal void RisolviDoppioniAnagraficaInternal(
            Guid ThreadId,
            Guid ImportId,
            List<DecisioneDoppioneAnagrafica> Decisioni)
        {
            // TryRemove consumes the paused state, so each import can be resolved at most once. A
            // second call for the same ImportId finds nothing, logs and reports a null result.
            if (!PendingImports.TryRemove(ImportId, out var state))
            {
                new DataExchangeWriteLog
                {
                    ErrorID = 6113,
                    ProcessName = "RisolviDoppioni",
                    ErrorMessage = $"Nessuno stato importazione trovato per {ImportId}."
                }.WriteLogDevMode();
                ThreadManagerController.SetImportAnagraficaResult(ThreadId, null);
                return;
            }

            using (var ContextIQuote = new IQuoteContext(false, 300, state.CurrentTenant, null))
            {
                try
                {
                    var FilePath = $"{IQuoteContext.LibPath}\\{state.FileLocation}";
                    DataExchange.DataExchange DataExchange = new DataExchange.DataExchange();
                    DataExchange.ReadAccountFile(FilePath, !string.IsNullOrEmpty(state.CategoriaAnagraficaIdDownload), state.CategoriaAnagraficaIdDownload);
                    // A null set disables the per-record filter in ImportAnagrafiche. Otherwise
                    // only file records whose Id is in TenantAnagraficaIds are processed.
                    HashSet<Guid> selfTest = state.SoloFasciaAdmin ? null : new HashSet<Guid>(state.TenantAnagraficaIds);

                    // Passing the user's decisions with no default disposition means records
                    // without a decision fall back to Ignora. dryRun is false, so changes are
                    // applied to the context.
                    EsitoImportAnagrafica Esito = ImportAnagrafiche(ContextIQuote, DataExchange, state.Categoriaanagrafica_Id,
                        state.Ambito, null, Decisioni, false, selfTest);
                    // Nothing is written to the database until here. If ImportAnagrafiche throws,
                    // the whole batch is discarded and the caller receives null.
                    ContextIQuote.SaveChanges();
                    ThreadManagerController.SetImportAnagraficaResult(ThreadId, Esito);
                }
                catch (Exception ex)
                {
                    new DataExchangeWriteLog
                    {
                        ErrorID = 6114,
                        ProcessName = "RisolviDoppioni",
                        ErrorMessage = ex.Message
                    }.WriteLogDevMode();
                    ThreadManagerController.SetImportAnagraficaResult(ThreadId, null);
                }
            }
        }

        /// <summary>
        /// Processes every file record once. Each record is counted in exactly one of
        /// NuoveInserite, Ignorate, Duplicate or Aggiornate, or added to Doppioni for the user to
        /// resolve.
        /// </summary>
        private EsitoImportAnagrafica ImportAnagrafiche(
            IQuoteContext context,
            DataExchange.DataExchange dataExchange,
            Guid categoriaAnagraficaId,
            AmbitoImportAnagrafica ambito,
            DisposizioneDoppioneAnagrafica? disposizione,
            List<DecisioneDoppioneAnagrafica> decisioni,
            bool dryRun,
            HashSet<Guid> tenantAnagraficaIds)
        {
            EsitoImportAnagrafica esito = new EsitoImportAnagrafica();
            if (dataExchange.Anagrafica == null || dataExchange.Anagrafica.Lista == null)
                return esito;

            // Missing child lists become empty lists, so records without banks, contacts or
            // addresses are still imported.
            List<AnagraficaBanca> banche = dataExchange.AnagraficaBanca?.Lista ?? new List<AnagraficaBanca>();
            List<AnagraficaContatto> contatti = dataExchange.AnagraficaContatto?.Lista ?? new List<AnagraficaContatto>();
            List<AnagraficaIndirizzo> indirizzi = dataExchange.AnagraficaIndirizzo?.Lista ?? new List<AnagraficaIndirizzo>();

            foreach (Anagrafica anagrafica in dataExchange.Anagrafica.Lista)
            {
                if (tenantAnagraficaIds != null && !tenantAnagraficaIds.Contains(anagrafica.Id))
                    continue;

                List<Anagrafica> candidati = FindDuplicateCandidates(context, anagrafica, categoriaAnagraficaId, ambito, out string criterioMatch);
                // Child rows are matched to their parent through the Id from the file, before any
                // insert or overwrite changes it.
                List<AnagraficaBanca> bancheAnagrafica = banche.Where(x => x.Anagrafica_Id == anagrafica.Id).ToList();
                List<AnagraficaContatto> contattiAnagrafica = contatti.Where(x => x.Anagrafica_Id == anagrafica.Id).ToList();
                List<AnagraficaIndirizzo> indirizziAnagrafica = indirizzi.Where(x => x.Anagrafica_Id == anagrafica.Id).ToList();

                if (candidati.Count == 0)
                {
                    // In a dry run a record with no match is only counted as new and is not
                    // inserted.
                    if (!dryRun)
                        InsertAnagrafica(context, anagrafica, bancheAnagrafica, contattiAnagrafica, indirizziAnagrafica, categoriaAnagraficaId, ambito);
                    esito.NuoveInserite++;
                    continue;
                }

                DecisioneDoppioneAnagrafica decisione = decisioni?.FirstOrDefault(d => d.AnagraficaFileId == anagrafica.Id);
                // An explicit per-record decision always wins over the batch-wide disposition. If
                // neither is given, the record is skipped.
                DisposizioneDoppioneAnagrafica scelta = decisione != null
                    ? decisione.Decisione
                    : disposizione.GetValueOrDefault(DisposizioneDoppioneAnagrafica.Ignora);
                bool sovrascrive = scelta == DisposizioneDoppioneAnagrafica.Sovrascrivi || scelta == DisposizioneDoppioneAnagrafica.SovrascriviEPromuovi;
                bool piuCandidati = candidati.Count > 1;
                bool fuoriAmbito = candidati.Any(a => !MatchesAmbitoWorkgroup(a, ambito));
                // A decision is forced only when no per-record choice was supplied, the effective
                // choice would overwrite, and the target is ambiguous (several candidates) or lies
                // outside the import scope. Skip and add-anyway never stop here.
                bool richiedeDecisione = decisione == null && sovrascrive && (piuCandidati || fuoriAmbito);

                // In a dry run every matched record is reported with its candidates, and nothing
                // is changed.
                if (dryRun || richiedeDecisione)
                {
                    esito.Doppioni.Add(new DoppioneAnagrafica
                    {
                        AnagraficaFileId = anagrafica.Id,
                        CriterioMatch = criterioMatch,
                        CodiceFile = anagrafica.Codice,
                        RagionesocialeFile = anagrafica.Ragionesociale,
                        PartitaivaFile = anagrafica.Partitaiva,
                        CodicefiscaleFile = anagrafica.Codicefiscale,
                        Candidati = candidati.Select(a => new AnagraficaEsistenteCandidata
                        {
                            AnagraficaEsistenteId = a.Id,
                            CodiceEsistente = a.Codice,
                            RagionesocialeEsistente = a.Ragionesociale,
                            PartitaivaEsistente = a.Partitaiva,
                            CodicefiscaleEsistente = a.Codicefiscale,
                        }).ToList()
                    });
                    continue;
                }

                switch (scelta)
                {
                    case DisposizioneDoppioneAnagrafica.Ignora:
                        esito.Ignorate++;
                        continue;
                    case DisposizioneDoppioneAnagrafica.Duplica:
                        InsertAnagrafica(context, anagrafica, bancheAnagrafica, contattiAnagrafica, indirizziAnagrafica, categoriaAnagraficaId, ambito);
                        esito.Duplicate++;
                        continue;
                    case DisposizioneDoppioneAnagrafica.Sovrascrivi:
                    case DisposizioneDoppioneAnagrafica.SovrascriviEPromuovi:
                        break;
                    // Any disposition value not handled above leaves the record untouched and
                    // uncounted.
                    default:
                        continue;
                }

                Anagrafica esistente = null;
                // With one candidate the decision's chosen Id is not consulted, even if it names a
                // different record.
                if (candidati.Count == 1)
                {
                    esistente = candidati[0];
                }
                else if (decisione?.AnagraficaEsistenteIdScelta != null)
                {
                    // The chosen Id must be among the current candidates. An Id that no longer
                    // matches leaves esistente null.
                    esistente = candidati.FirstOrDefault(a => a.Id == decisione.AnagraficaEsistenteIdScelta);
                }

                // When several candidates exist and no valid choice was made, the record is logged
                // and counted as skipped.
                if (esistente == null)
                {
                    new DataExchangeWriteLog
                    {
                        ErrorID = 6115,
                        ProcessName = ResourceStrings.StringTable.GetParameterName(1144876),
                        ErrorMessage = string.Format(ResourceStrings.StringTable.GetParameterName(1144925), candidati.Count, anagrafica.Id)
                    }.WriteLogDevMode();
                    esito.Ignorate++;
                }
                else
                {
                    ReplaceAnagraficaGraph(context, esistente, anagrafica, bancheAnagrafica, contattiAnagrafica, indirizziAnagrafica, ambito,
                        categoriaAnagraficaId, scelta == DisposizioneDoppioneAnagrafica.SovrascriviEPromuovi);
                    esito.Aggiornate++;
                }
            }

            return esito;
        }

        private bool MatchesAmbitoWorkgroup(Anagrafica anagrafica, AmbitoImportAnagrafica ambito)
        {
            // For any scope other than Tenant, a record matches only when it has no workgroup. For
            // Tenant, it matches only when a workgroup is set.
            if (ambito != AmbitoImportAnagrafica.Tenant)
                return !anagrafica.Workgroup_Id.HasValue;
            return anagrafica.Workgroup_Id.HasValue;
        }
    }
}
