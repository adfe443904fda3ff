/*
 * Imports a table of item and connection code pairs for one brand into the current exchange as
 * AllacciamentoArticolo links. Each row's item and connection are looked up first among the
 * records already queued in CurrentExchange, then among copies loaded from the context. A new link
 * is created with its properties, or an existing link has its properties synced and is
 * reactivated. Afterwards, every stored link of the brand whose code pair is missing from the
 * table is marked Cancellato. Changed records are only added to the CurrentExchange lists, not
 * saved here.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class SytavioDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 2 when brand or context is null, 0 when every row was handled, and 1 when at
        /// least one row threw.
        /// </summary>
        internal int ImportSytavioRows(DataTable dataTable, Brand brand, IQuoteContext context, Guid? threadId)
        {
            // A null argument is logged as a job error and nothing is read or queued.
            if (brand == null || context == null)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog(threadId, null, isJob: true);
                log.ProcessName = "DataExchangeLogger.UpdateAllacciamenti";
                log.ErrorID = (int)DataExchangeError.BrandCouldNotBeFound;
                log.ErrorMessage = "UpdateAllacciamenti - Metodo chiamato con parametri null - brand null? " + (brand == null) + "  -  context null? " + (context == null);
                log.Write();
                return 2;
            }

            ThreadManagerController.LogThreadError(threadId, "Preload  Items and Allacciamenti for Update");
            var preventDuplicated = ThreadManagerController.GetAttemptDuplicated(threadId, 0d);

            bool autoDetectChanges = IsAutoDetectChangesEnabled(context);
            // Change detection is switched off before the bulk reads and the loops that set many
            // properties below.
            DisableAutoDetectChanges(context);

            // Only items of this brand with Type 0 are loaded, untracked, then keyed by Codice.
            var itemsQuery = context.Articoli
                .AsNoTracking()
                .Where(item => item.RifBrand_Id == brand.Id && item.Type == 0)
                .ToList();
            var itemsData = GroupToDictionaryWithLog(itemsQuery, r => r.Codice, threadId, "UpdateAllacciamenti -> controller31");

            // Connections are loaded for all brands, not only this one.
            var allacciamentiListQuery = context.Allacciamenti.AsNoTracking().ToList();
            var allacciamentiList = GroupToDictionaryWithLog(allacciamentiListQuery, r => r.Codice, threadId, "UpdateAllacciamenti -> controller32");

            int notDone = 0;
            // An empty table, with no columns or no rows, skips the import and the deletion pass
            // and returns 0.
            if (dataTable.Columns.Count > 0 && dataTable.Rows.Count > 0)
            {
                // This is the progress share per row, e.g. 200 rows give 0.5 for each call to
                // CheckThreadCancelled.
                double fract = 100.0 / dataTable.Rows.Count;
                int iRow = 0;

                // The first queued item wins for a code, and the ordinal comparer keeps lookups
                // case-sensitive. Queued items take priority over database copies in the lookup
                // below.
                var itemsById = new Dictionary<string, Articolo>(StringComparer.Ordinal);
                foreach (var item in this.CurrentExchange.Articolo.Lista)
                    if (!itemsById.ContainsKey(item.Codice))
                        itemsById[item.Codice] = item;

                var allacciamentiById = new Dictionary<string, Allacciamento>(StringComparer.Ordinal);
                foreach (var allacciamento in this.CurrentExchange.Allacciamento.Lista)
                    if (!allacciamentiById.ContainsKey(allacciamento.Codice))
                        allacciamentiById[allacciamento.Codice] = allacciamento;

                // These are the brand's existing links with their properties and StrValue, keyed
                // as "ArticoloId$AllacciamentoId" to match the key built per row.
                var appliancesQuery = context.AllacciamentoArticolo
                    .Include(r => r.Proprieta.Select(p => p.StrValue))
                    .Where(r => r.Articolo.RifBrand_Id == brand.Id) //Filtro di Sicurezza sul brand
                    .AsNoTracking()
                    .ToList();
                var allAppliances = GroupToDictionaryWithLog(appliancesQuery,
                                                             r => string.Concat(r.Articolo_Id, "$", r.Allacciamento_Id),
                                                             threadId,
                                                             "UpdateAllacciamenti -> controller34");

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    ThreadManagerController.CheckThreadCancelled(threadId, fract);

                    try
                    {
                        // This is counted before any work, so the logged RowNumber is the 1-based
                        // position of the failing row.
                        iRow++;

                        // A null CodArticolo throws here; the catch below logs it and counts the
                        // row as not done.
                        string itemCode = dataRow.Field<string>("CodArticolo").ToUpper();

                        Articolo updateItem;
                        if (!itemsById.TryGetValue(itemCode, out updateItem))
                        {
                            if (!itemsData.TryGetValue(itemCode, out updateItem))
                                continue; // skip if item doesn't exist

                        }

                        // Recuperiamo le proprietà dei complessi a questo punto:
                        var propAllacciamentoArticolo = ImportRowProprieta(dataRow);
                        // Rows whose properties cannot be built are skipped without being counted
                        // as failures.
                        if (propAllacciamentoArticolo == null)
                            continue;

                        Allacciamento updateAllacciamento;
                        // The connection code is matched exactly as read, while the item code was
                        // upper-cased.
                        if (!allacciamentiById.TryGetValue(dataRow.Field<string>("CodAllacciamento"), out updateAllacciamento))
                        {
                            if (!allacciamentiList.TryGetValue(dataRow.Field<string>("CodAllacciamento"), out updateAllacciamento))
                                continue; // skip if allacciamento doesn't exist
                        }

                        var key = updateItem.Id + "$" + updateAllacciamento.Id;
                        AllacciamentoArticolo currAll;
                        bool updated = false;
                        // When the pair has no link, currAll stays null and a new link is created.
                        allAppliances.TryGetValue(key, out currAll);

                        if (currAll == null)
                        {
                            // The new link gets a fresh Guid so its properties can point at it
                            // before anything is saved.
                            currAll = new AllacciamentoArticolo
                            {
                                Allacciamento_Id = updateAllacciamento.Id,
                                Articolo_Id = updateItem.Id,
                                Id = Guid.NewGuid()
                            };

                            foreach (var prop in propAllacciamentoArticolo)
                            {
                                prop.AllacciamentoArticolo_Id = currAll.Id;
                                prop.LastUpdateVersion = brand.LastUpdateVersion;
                                this.CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(prop);
                            }

                            currAll.Proprieta = propAllacciamentoArticolo;

                            currAll.LastUpdateVersion = brand.LastUpdateVersion;
                            this.CurrentExchange.AllacciamentoArticolo.Lista.Add(currAll);
                            // Registering the new link makes a later row with the same pair update
                            // this link instead of creating a second one.
                            allAppliances[key] = currAll;
                        }
                        else
                        { 
                            // The link counts as updated if syncing changed its properties or if
                            // it was not Attivo; either way it ends up Attivo.
                            updated |= SyncProprietaIstanze(currAll, propAllacciamentoArticolo, brand);
                            updated |= (currAll.Stato != Stato.Attivo);
                            currAll.Stato = Stato.Attivo;

                            // Unchanged existing links are not queued.
                            if (updated)
                            {
                                currAll.LastUpdateVersion = brand.LastUpdateVersion;
                                this.CurrentExchange.AllacciamentoArticolo.Lista.Add(currAll);
                            }
                        }
                    }
                    catch (Exception rowEx)
                    {
                        // A failing row is logged and counted, and the loop goes on with the next
                        // row.
                        DataExchangeWriteLog log = new DataExchangeWriteLog(threadId, null, isJob: true);
                        log.ProcessName = "DataExchangeLogger.UpdateAllacciamenti";
                        log.ErrorID = (int)DataExchangeError.UpdateAllacciamentiRow;
                        log.RowNumber = iRow;
                        log.ErrorMessage = rowEx.Message;
                        log.Write();
                        notDone++;
                    }
                }

                //DELETE NOT PRESENT ROWS
                HashSet<string> fileKeys = new HashSet<string>(
                    dataTable.Rows.Cast<DataRow>().Select(row => (row.Field<string>("CodArticolo") ?? string.Empty).ToUpper() + "$" + (row.Field<string>("CodAllacciamento") ?? string.Empty).ToUpper())
                );

                // Unlike the earlier reads, this query has no AsNoTracking. It includes Articolo
                // and Allacciamento to rebuild each link's code pair.
                IList<AllacciamentoArticolo> delAllacciamentoArticolo = context.AllacciamentoArticolo.Include(p => p.Articolo).Include(p => p.Allacciamento).Where(r => r.Articolo.RifBrand_Id == brand.Id).ToList();

                foreach (var allacciamentoArt in delAllacciamentoArticolo)
                {
                    // For example, if the table holds only "A1$C1", a stored link for A1 and C2
                    // gives "A1$C2", which is missing and is marked Cancellato.
                    var delRowKey = allacciamentoArt.Articolo.Codice.ToUpper() + "$" + allacciamentoArt.Allacciamento.Codice.ToUpper();
                    if (!fileKeys.Contains(delRowKey))
                    {
                        allacciamentoArt.LastUpdateVersion = brand.LastUpdateVersion;
                        allacciamentoArt.Stato = Stato.Cancellato;
                        this.CurrentExchange.AllacciamentoArticolo.Lista.Add(allacciamentoArt);
                    }
                }
            }

            // Any failed row turns the result into 1, even if the other rows were queued.
            if (notDone == 0)
                return notDone;
            else //Non riusccito a scrivere tutto il file
                return 1;
        }
    }
}
