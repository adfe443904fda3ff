/*
 * Synchronises accessory links between a brand's articles from spreadsheet rows, each pairing a
 * main code (Art_Principale) with a linked code (Art_Legato) and a quantity field (opz). Codes are
 * looked up first among articles already queued in CurrentExchange, then among the brand's stored
 * articles, and rows that resolve to neither are skipped. New or changed links are appended to
 * CurrentExchange.ArticoloLegameAccessorio.Lista instead of being written to the context here. So
 * are stored links of a main article that the file no longer lists, marked as cancelled. Per-row
 * failures are logged and counted, and the result is reported as 0, 1 or 2.
 */
using DevExpress.Web.Internal;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace velsaVex.DataExchange
{
    public partial class SytavioDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 2 when the brand or context is null, 1 when at least one row threw, and
        /// otherwise 0, which includes a table with no columns or no rows.
        /// </summary>
        internal int ImportBrandArticles(DataTable dtExcel, Brand _Brand, IQuoteContext _db, Guid? _ProcessId)
        {
            if (_Brand == null || _db == null)
            {
                DataExchangeWriteLog logHeader = new DataExchangeWriteLog(_ProcessId) { ProcessName = "Legami Accessori", ErrorID = 4307 };
                logHeader.ErrorMessage = "_Brand: " + (_Brand == null) + " _dbMU: " + (_db == null);
                logHeader.WriteLogDB();
                return 2;
            }

            ThreadManagerController.LogThreadError(_ProcessId, "Legami Accessori");
            ThreadManagerController.SetProcessValue(_ProcessId, 0);

            double percentage = 0;
            int errorCounter = 0;
            if (dtExcel.Columns.Count > 0)
            {
                if (dtExcel.Rows.Count > 0)
                {
                    // Each row's share of progress: 400 rows give 0.25, passed to the cancellation
                    // check on every row, skipped ones included.
                    percentage = 100.0 / dtExcel.Rows.Count;
                    ThreadManagerController.LogThreadError(_ProcessId, "Elaboro " + _Brand.Descrizione + " File dati");

                    // Sorting by main code keeps all rows of one main article together; the switch
                    // check further down depends on this, because it cancels the previous
                    // article's unlisted links as soon as a different main article appears.
                    DataRow[] rows = dtExcel.Select("", "Art_Principale");
                    int row = 0;
                    // Holds the Ids of links the file confirms for the current main article; that
                    // article's stored links missing from it get cancelled.
                    var LegamiDacancellare = new List<Guid>();
                    Articolo currentArticoloPrincipale = null;
                    Articolo articolotemp = null;
                    // lastRecordPART remembers a main code that resolved to no article, and
                    // lastRecordLEG remembers a pair with several rows that was already handled.
                    string lastRecordPART = "";
                    string lastRecordLEG = "";
                    // Stored brand articles of Type 0 keyed by code, loaded with AsNoTracking, so
                    // the context does not track edits made to these objects.
                    var articoliExisting = GroupToDictionaryWithLog(
                        _db.Articoli
                            .Where(a => a.RifBrand_Id == _Brand.Id && a.Type == 0)
                            .AsNoTracking()
                            .ToList(),
                        a => a.Codice,
                        _ProcessId,
                        "Articoli");
                    var articoliPending = new Dictionary<string, Articolo>(StringComparer.Ordinal);
                    // For a code queued more than once, the first queued article is kept.
                    foreach (var row1 in CurrentExchange.Articolo.Lista)
                    {
                        if (!articoliPending.ContainsKey(row1.Codice))
                        {
                            articoliPending[row1.Codice] = row1;
                        }
                    }
                    // Groups every row by its upper-cased "MAIN-LINKED" pair, so a pair listed on
                    // several rows can be handled once, from its last row.
                    var dataRowsByArticleKey = dtExcel.Rows.Cast<DataRow>()
                        .GroupBy(r => string.Format("{0}-{1}", r.Field<string>("Art_Principale").ToUpper(), r.Field<string>("Art_Legato").ToUpper()))
                        .ToDictionary(g => g.Key, g => g.ToList());
                    // Stored links are keyed by article Ids ("mainId-accessoryId"), not by codes,
                    // in the same format as dbKey below.
                    var existingLinks = GroupToDictionaryWithLog(
                        _db.ArticoliLegamiAccessori
                            .Where(l => l.RifArticolo.RifBrand_Id == _Brand.Id)
                            .AsNoTracking()
                            .ToList(),
                        l => string.Format("{0}-{1}", l.RifArticolo_Id, l.RifAccessorio_Id),
                        _ProcessId,
                        "Legami Accessori");
                    // Built once from the stored links, so links created during the loop are never
                    // in it and never cancelled; a null RifArticolo_Id groups under Guid.Empty.
                    var linksByArticolo = existingLinks.Values.ToLookup(l => l.RifArticolo_Id.GetValueOrDefault());
                    foreach (DataRow dr in rows)
                    {
                        try
                        {
                            ThreadManagerController.CheckThreadCancelled(_ProcessId, percentage);
                            row++;
                            var currentRow = dr;
                            String t5Art_Principale = dr.Field<String>("Art_Principale").ToUpper();
                            String t5Art_Legato = dr.Field<String>("Art_Legato").ToUpper();
                            // This value is only set when a main code failed to resolve, and
                            // thanks to the sort the remaining rows with that code follow directly
                            // and are skipped without lookups.
                            if (lastRecordPART == t5Art_Principale)
                            {
                                continue;
                            }

                            bool? allowAdd = null;
                            Articolo articoloPrincipale;
                            // Queued articles take precedence over stored ones with the same code.
                            if (!articoliPending.TryGetValue(t5Art_Principale, out articoloPrincipale) &&
                                !articoliExisting.TryGetValue(t5Art_Principale, out articoloPrincipale))
                            {
                                lastRecordPART = t5Art_Principale;
                                continue;
                            }

                            Articolo articolo;
                            if (!articoliPending.TryGetValue(t5Art_Legato, out articolo) &&
                                !articoliExisting.TryGetValue(t5Art_Legato, out articolo))
                            {
                                // An unresolved linked code skips only this row, not the rest of
                                // its main article.
                                continue;
                            }

                            articolotemp = articoloPrincipale;
                            var currentKey = string.Format("{0}-{1}", t5Art_Principale, t5Art_Legato);
                            // A pair with several rows was already handled from its last row, so
                            // its other rows are skipped.
                            if (currentKey == lastRecordLEG)
                            {
                                continue;
                            }

                            List<DataRow> linkRows;
                            if (!dataRowsByArticleKey.TryGetValue(currentKey, out linkRows))
                            {
                                linkRows = new List<DataRow>();
                            }
                            // Several rows for the pair: the last one supplies the quantity and
                            // allowAdd becomes true. One row: allowAdd becomes false unless its
                            // opz is "*", in which case it stays null and later counts as true.
                            if (linkRows.Count > 1)
                            {
                                currentRow = linkRows[linkRows.Count - 1];
                                lastRecordLEG = currentKey;
                                allowAdd = true;
                            }
                            else if (linkRows.Count == 1)
                            {
                                if (!linkRows[0].Field<string>("opz").Equals("*"))
                                {
                                    allowAdd = false;
                                }
                            }

                            // Compared by reference, so the main article counts as changed
                            // whenever a different object is reached. The previous article's
                            // stored links whose Ids were not confirmed are marked Cancellato,
                            // stamped with the brand version and queued, and then tracking
                            // restarts with an empty confirmed list.
                            if (currentArticoloPrincipale != null && currentArticoloPrincipale != articolotemp)
                            {
                                foreach (var linkSchedaCompleta in linksByArticolo[currentArticoloPrincipale.Id])
                                {
                                    if (!LegamiDacancellare.Contains(linkSchedaCompleta.Id))
                                    {
                                        linkSchedaCompleta.Status = Stato.Cancellato;
                                        linkSchedaCompleta.LastUpdateVersion = _Brand.LastUpdateVersion;
                                        CurrentExchange.ArticoloLegameAccessorio.Lista.Add(linkSchedaCompleta);
                                    }
                                }

                                currentArticoloPrincipale = articolotemp;
                                LegamiDacancellare.Clear();
                            }

                            // First resolved row: tracking starts without any cancellation pass.
                            if (currentArticoloPrincipale == null) {
                                currentArticoloPrincipale = articolotemp;
                            }
                            
                            var dbKey = articoloPrincipale.Id + "-" + articolo.Id;
                            ArticoloLegameAccessorio linkModel;
                            bool IsModifyed = false;

                            if (!existingLinks.TryGetValue(dbKey, out linkModel))
                            {
                                linkModel = new ArticoloLegameAccessorio
                                {
                                    Quantita = ParseQuantity(currentRow.Field<string>("opz")),
                                    Status = Stato.Attivo,
                                    Dataupdate = DateTime.UtcNow,
                                    RifArticolo_Id = articoloPrincipale.Id,
                                    RifAccessorio_Id = articolo.Id,
                                    Id = Guid.NewGuid()
                                };
                                // Quantity 0 always allows adding; otherwise allowAdd decides,
                                // with null as true. For example, a single row with opz other than
                                // "*" gives true only if ParseQuantity yields 0.
                                linkModel.AllowAddQty = linkModel.Quantita == 0 || allowAdd.GetValueOrDefault(true);
                                LegamiDacancellare.Add(linkModel.Id);
                                linkModel.LastUpdateVersion = _Brand.LastUpdateVersion;
                                CurrentExchange.ArticoloLegameAccessorio.Lista.Add(linkModel);
                                // Registering the new link under its key makes a later row for the
                                // same pair update it instead of creating a second link.
                                existingLinks[dbKey] = linkModel;
                            }
                            else {
                                // Each field is compared before being overwritten. Dataupdate is
                                // refreshed every time, but only a change in quantity, AllowAddQty
                                // or status stamps the brand version and queues the link. The Id
                                // is recorded either way, so the link escapes the cancellation
                                // pass.
                                IsModifyed = false;
                                IsModifyed = IsModifyed || linkModel.Quantita != ParseQuantity(currentRow.Field<string>("opz"));
                                linkModel.Quantita = ParseQuantity(currentRow.Field<string>("opz"));

                                IsModifyed = IsModifyed || linkModel.AllowAddQty != (linkModel.Quantita == 0 || allowAdd.GetValueOrDefault(true));
                                linkModel.AllowAddQty = (linkModel.Quantita == 0 || allowAdd.GetValueOrDefault(true));

                                IsModifyed = IsModifyed || linkModel.Status != Stato.Attivo;
                                linkModel.Status = Stato.Attivo;
                                linkModel.Dataupdate = DateTime.UtcNow;
                                LegamiDacancellare.Add(linkModel.Id);
                                if (IsModifyed)
                                {
                                    linkModel.LastUpdateVersion = _Brand.LastUpdateVersion;
                                    CurrentExchange.ArticoloLegameAccessorio.Lista.Add(linkModel);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The failing row is logged with the current value of row, which
                            // counts the rows reached so far, and counted; the loop then moves on
                            // to the next row.
                            DataExchangeWriteLog logThreadManager = new DataExchangeWriteLog(_ProcessId) { ProcessName = "Legami Articoli", ErrorID = 4338 };
                            logThreadManager.RowNumber = row;
                            logThreadManager.ErrorMessage = ex.Message;
                            logThreadManager.WriteLogDB();
                            errorCounter++;
                        }
                    }
                    // The last main article is not followed by a switch that would trigger its
                    // cancellation pass, so the pass runs here once more.
                    if (currentArticoloPrincipale != null)
                    {
                        foreach (var linkSchedaCompleta in linksByArticolo[currentArticoloPrincipale.Id])
                        {
                            if (!LegamiDacancellare.Contains(linkSchedaCompleta.Id))
                            {
                                linkSchedaCompleta.Status = Stato.Cancellato;
                                linkSchedaCompleta.LastUpdateVersion = _Brand.LastUpdateVersion;
                                CurrentExchange.ArticoloLegameAccessorio.Lista.Add(linkSchedaCompleta);
                            }
                        }
                    }
                }
            }
            // Any row error yields 1; otherwise errorCounter is still 0 and is returned as
            // success.
            if (errorCounter != 0)
            {
                return 1;
            }
            return errorCounter;
        }
    }
}
