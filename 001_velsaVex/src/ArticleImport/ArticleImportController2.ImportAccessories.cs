/*
 * Reconciles accessory links for the current brand against a table of support/accessory code
 * pairs. ImportAccessories loads the brand's existing links and stored articles, walks the table
 * rows grouped by support code, resolves both codes to articles, and creates or updates one link
 * per row, adding new or changed links to CurrentExchange.ArticoloLegameAccessorio.Lista. For each
 * support article reached in the table, its existing links that no row matched are marked
 * Cancellato and added to that list, when the loop moves to another support article and once more
 * at the end. Progress and errors are written through DataExchangeWriteLog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace ArticleImport {
    internal partial class ArticleImportController2 : global::velsaVex.DataExchange.DataExchangeBaseController {
        /// <summary>
        /// Returns 2, without reading the table, when the brand or the context is null; otherwise
        /// returns 0, even when rows or the whole import failed, so failures show only in the
        /// written log entries. The table must have string columns CodiceArticoloSupporto,
        /// CodiceArticoloAccessorio and QtaAccessorio.
        /// </summary>
        internal int ImportAccessories(System.Data.DataTable table, global::velsaVex.DAL.IQuoteContext context, System.Nullable<System.Guid> logId) {
            // Everything after this guard dereferences CurrentExchange.Brand and context, so both
            // must be present.
            if (CurrentExchange.Brand == null || context == null) {
                new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, true) {
                    ErrorID = 2000,
                    ProcessName = "ExportLegameAccessori",
                    ErrorMessage = "Impossibile determinare il Brand",
                    parameters = (CurrentExchange.Brand?.Descrizione ?? "null")
                }.Write();
                new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, true) {
                    ProcessName = "ExportLegameAccessori",
                    ErrorID = 5483,
                    ErrorMessage = $"Functions.CheckBrand -> Parameters: Controller != null: {(CurrentExchange.Brand == null)}, Db != null: {(context == null)}"
                };
                new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, true) {
                    ErrorID = 20000,
                    ProcessName = "ExportLegameAccessori",
                    ErrorMessage = "File di export generato con errori"
                }.Write();
                new global::velsaVex.DataExchange.DataExchangeWriteLog {
                    ErrorID = 2000,
                    ProcessName = "ExportLegameAccessori",
                    ErrorMessage = "Impossibile determinare il Brand",
                    parameters = (CurrentExchange.Brand?.Descrizione ?? "null")
                }.Write();
                new global::velsaVex.DataExchange.DataExchangeWriteLog {
                    ProcessName = "ExportLegameAccessori",
                    ErrorID = 5483,
                    ErrorMessage = $"Functions.CheckBrand -> Parameters: Controller != null: {(CurrentExchange.Brand == null)}, Db != null: {(context == null)}"
                };
                new global::velsaVex.DataExchange.DataExchangeWriteLog {
                    ErrorID = 20000,
                    ProcessName = "ExportLegameAccessori",
                    ErrorMessage = "File di export generato con errori"
                }.Write();
                // The caller gets 2 only from this branch.
                return 2;
            }
            // The same event is written in up to three forms: through the constructor with logId
            // and false, through the constructor with logId and true only when logId is set, and
            // through the parameterless constructor.
            new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, false) {
                ProcessName = "ExportLegameAccessori",
                ErrorMessage = global::velsaVex.DataExchange.DataExchangeWriteLog.START_LOG,
                parameters = CurrentExchange.Brand.Label
            }.Write();
            if (logId != null) {
                new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, true) {
                    ErrorID = 2000,
                    ProcessName = "ExportLegameAccessori",
                    ErrorMessage = global::velsaVex.DataExchange.DataExchangeWriteLog.START_LOG,
                    parameters = CurrentExchange.Brand.Descrizione
                }.Write();
            }
            new global::velsaVex.DataExchange.DataExchangeWriteLog {
                ErrorID = 2000,
                ProcessName = "ExportLegameAccessori",
                ErrorMessage = global::velsaVex.DataExchange.DataExchangeWriteLog.START_LOG,
                parameters = CurrentExchange.Brand.Descrizione
            }.Write();
            // Exceptions raised outside the per-row try (loading links or articles, grouping, the
            // final sweep) land in the outer catch; the closing log entries are still written and
            // 0 is returned.
            try {
                // currentArticle is the support article whose rows are being processed, and
                // processedLinkIds holds the ids of links matched or created for it; both are
                // reset together when the support article changes.
                global::velsaVex.Models.Articolo currentArticle = null;
                int rowCount = 0;
                // startRow is never changed, so the missing-code entry always reports this value
                // as its row number, while other entries use rowCount.
                int startRow = 2;
                var processedLinkIds = new global::System.Collections.Generic.List<System.Guid>();
                global::velsaVex.Models.Articolo selectedArticle = null;
                // Loaded with AsNoTracking, so the context does not track edits to these link
                // objects; the changes below take effect only through the objects added to
                // CurrentExchange.ArticoloLegameAccessorio.Lista.
                var existingLinks = context.ArticoliLegamiAccessori.Include(x => x.RifArticolo).Include(x => x.RifAccessorio).Where(x => x.RifArticolo.RifBrand.Id == CurrentExchange.Brand.Id).AsNoTracking().ToList();
                // ToDictionary throws if two stored Articolo entries of the brand share a Codice,
                // which ends the import in the outer catch before any row is read. Lookups here
                // use the default string comparer, so they are exact and case-sensitive: a row
                // code "abc" does not find a stored "ABC".
                var storedArticles = context.Articoli.Where(x => x.RifBrand.Id == CurrentExchange.Brand.Id && x.Type == global::velsaVex.Models.TipoArticolo.Articolo).AsNoTracking().ToDictionary(e => e.Codice, e => e);
                // Grouping keeps rows with the same raw support code together, and groups come in
                // order of first appearance: codes A, B, A are processed as A, A, B. This is what
                // lets the sweep on an article change treat an article's rows as finished.
                foreach (var group in (from dr in table.Select()
                                       group dr by dr.Field<string>("CodiceArticoloSupporto"))) {
                    foreach (var row in group) {
                        try {
                            string supportCode;
                            string accessoryCode;
                            global::velsaVex.Models.Articolo supportArticle;
                            global::velsaVex.Models.Articolo accessoryArticle;
                            // Counts every row visited, skipped ones included, so it is a position
                            // in grouped order, not in table order.
                            rowCount++;
                            supportCode = row.Field<string>("CodiceArticoloSupporto");
                            // Null and empty support codes both fall into one group and are
                            // skipped one row at a time.
                            if (string.IsNullOrEmpty(supportCode)) {
                                new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, false) {
                                    ProcessName = "ExportLegameAccessori",
                                    RowNumber = startRow,
                                    ErrorMessage = "Codice Articolo Supporto mancante. Riga saltata"
                                }.Write();
                                continue;
                            }
                            // Only trailing spaces are removed; a leading space stays and prevents
                            // a match, because the comparison below trims only the stored code.
                            supportCode = supportCode.TrimEnd(' ');
                            // A null accessory code throws here and is handled by the row catch as
                            // error 5484.
                            accessoryCode = row.Field<string>("CodiceArticoloAccessorio").TrimEnd(' ');
                            // The exchange's in-memory list is searched first, ignoring case and
                            // trimming the stored code; only entries of the current brand and of
                            // type Articolo match, and one found here is used even if a stored
                            // entry has the same code.
                            supportArticle = CurrentExchange.Articolo.Lista.FirstOrDefault(e => string.Equals(e.Codice.Trim(), supportCode, StringComparison.InvariantCultureIgnoreCase) && e.RifBrand?.Id == CurrentExchange.Brand.Id && e.Type == global::velsaVex.Models.TipoArticolo.Articolo);
                            if (supportArticle == null) {
                                // Falls back to the stored articles loaded above with an exact key
                                // match.
                                storedArticles.TryGetValue(supportCode, out supportArticle);
                                if (supportArticle == null) {
                                    new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, false) {
                                        ProcessName = "ExportLegameAccessori",
                                        ErrorMessage = "Articolo non trovato: " + supportCode
                                    }.Write();
                                    new global::velsaVex.DataExchange.DataExchangeWriteLog {
                                        ProcessName = "Articolo non trovato: " + supportCode,
                                        RowNumber = rowCount,
                                        ErrorMessage = ""
                                    }.Write();
                                    // The row is skipped without touching currentArticle, so it
                                    // does not trigger the sweep.
                                    continue;
                                }
                            }
                            // The accessory is resolved the same way and must also be of type
                            // Articolo.
                            accessoryArticle = CurrentExchange.Articolo.Lista.FirstOrDefault(e => string.Equals(e.Codice.Trim(), accessoryCode, StringComparison.InvariantCultureIgnoreCase) && e.RifBrand?.Id == CurrentExchange.Brand.Id && e.Type == global::velsaVex.Models.TipoArticolo.Articolo);
                            if (accessoryArticle == null) {
                                storedArticles.TryGetValue(accessoryCode, out accessoryArticle);
                                if (accessoryArticle == null) {
                                    new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, false) {
                                        ProcessName = "ExportLegameAccessori",
                                        ErrorMessage = "Accessorio non trovato: " + accessoryCode
                                    }.Write();
                                    new global::velsaVex.DataExchange.DataExchangeWriteLog {
                                        ProcessName = "Accessorio non trovato: " + accessoryCode,
                                        RowNumber = rowCount,
                                        ErrorMessage = ""
                                    }.Write();
                                    continue;
                                }
                            }
                            selectedArticle = supportArticle;
                            // Moving to a different support article closes the previous one: its
                            // snapshot links that no processed row matched are marked deleted.
                            // Example: article X had links to accessories P and Q and its rows
                            // named only P, so Q's link is added to the list with status
                            // Cancellato.
                            if ((currentArticle != null) && (currentArticle != selectedArticle)) {
                                foreach (var staleLink in existingLinks.Where(e => e.RifArticolo_Id == currentArticle.Id).ToList())
                                    if (!processedLinkIds.Contains(staleLink.Id)) {
                                        staleLink.Status = global::velsaVex.Models.Stato.Cancellato;
                                        staleLink.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                                        staleLink.Dataupdate = System.DateTime.UtcNow;
                                        CurrentExchange.ArticoloLegameAccessorio.Lista.Add(staleLink);
                                    }
                                // Reset after the sweep so the new article starts with an empty
                                // set of matched ids.
                                currentArticle = selectedArticle;
                                processedLinkIds.Clear();
                            }
                            // Set on the first resolved row, when there is no previous article to
                            // sweep.
                            if (currentArticle == null)
                                currentArticle = selectedArticle;
                            // Matched by article and accessory ids against the snapshot loaded
                            // before the loop, so links created earlier in this run are not found
                            // here.
                            var link = existingLinks.FirstOrDefault(e => e.RifArticolo_Id == supportArticle.Id && e.RifAccessorio_Id == accessoryArticle.Id);
                            var changed = false;
                            if (link == null) {
                                // Quantita comes from StringTable.GetParameterName(27727) through
                                // ConvertToByte, not from the row, while Ordine is taken from the
                                // QtaAccessorio column through ConvertToInt.
                                var quantityText = StringTable.GetParameterName(27727);
                                var orderText = row.Field<string>("QtaAccessorio");
                                var isBase = false;
                                link = new global::velsaVex.Models.ArticoloLegameAccessorio() {
                                    Quantita = ConvertToByte(quantityText),
                                    Status = global::velsaVex.Models.Stato.Attivo,
                                    Dataupdate = System.DateTime.UtcNow,
                                    RifArticolo_Id = supportArticle.Id,
                                    RifAccessorio_Id = accessoryArticle.Id,
                                    DeltaX = 0,
                                    DeltaY = 0,
                                    DeltaZ = 0,
                                    Rotazione = 0,
                                    Base = isBase,
                                    Ordine = ConvertToInt(orderText),
                                    Id = global::System.Guid.NewGuid()
                                };
                                // Recorded like an existing link, although a new id never occurs
                                // in the snapshot the sweep reads.
                                processedLinkIds.Add(link.Id);
                                link.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                                CurrentExchange.ArticoloLegameAccessorio.Lista.Add(link);
                            }
                            else {
                                var quantityText = StringTable.GetParameterName(27727);
                                // changed accumulates whether any compared field differs, and
                                // decides below whether the link is added to the list.
                                changed |= (link.Quantita != ConvertToByte(quantityText));
                                link.Quantita = ConvertToByte(quantityText);
                                changed |= ((link.Status != supportArticle.Status) || (link.Status != accessoryArticle.Status));
                                // Status follows the two articles: a deleted support gives the
                                // support's status, else a deleted accessory gives the accessory's
                                // status, else Attivo. Example: support Attivo and accessory
                                // Cancellato give Cancellato; both Attivo give Attivo.
                                link.Status = supportArticle.Status.GetValueOrDefault() != global::velsaVex.Models.Stato.Cancellato ? (accessoryArticle.Status.GetValueOrDefault() == global::velsaVex.Models.Stato.Cancellato ? accessoryArticle.Status : global::velsaVex.Models.Stato.Attivo) : supportArticle.Status;
                                var isBase = false;
                                changed |= (link.Base != isBase);
                                link.Base = isBase;
                                var orderText = row.Field<string>("QtaAccessorio");
                                changed |= (link.Ordine != ConvertToInt(orderText));
                                link.Ordine = ConvertToInt(orderText);
                                // Dataupdate is set even when nothing changed, but that edit
                                // reaches the list only if changed is true.
                                link.Dataupdate = System.DateTime.UtcNow;
                                // Recorded for every matched link, changed or not, so the sweep
                                // does not delete a link the table still lists.
                                processedLinkIds.Add(link.Id);
                                if (changed) {
                                    link.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                                    CurrentExchange.ArticoloLegameAccessorio.Lista.Add(link);
                                }
                            }
                        }
                        catch (System.Exception rowException) {
                            // A failing row is logged with error 5484 and its rowCount, and the
                            // loop goes on with the next row.
                            if (logId != null) {
                                new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, true) {
                                    ProcessName = "ExportLegameAccessori",
                                    ErrorID = 5484,
                                    RowNumber = rowCount,
                                    ErrorMessage = rowException.Message
                                }.Write();
                            }
                            new global::velsaVex.DataExchange.DataExchangeWriteLog {
                                ProcessName = "ExportLegameAccessori",
                                ErrorID = 5484,
                                RowNumber = rowCount,
                                ErrorMessage = rowException.Message
                            }.Write();
                        }
                    }
                }
                // The last support article reached never sees an article change, so its unmatched
                // links are swept here. An empty table or one with no resolvable rows leaves
                // currentArticle null and sweeps nothing.
                if (currentArticle != null) {
                    foreach (var staleLink in existingLinks.Where(e => e.RifArticolo_Id == currentArticle.Id).ToList())
                        if (!processedLinkIds.Contains(staleLink.Id)) {
                            staleLink.Status = global::velsaVex.Models.Stato.Cancellato;
                            staleLink.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                            staleLink.Dataupdate = System.DateTime.UtcNow;
                            CurrentExchange.ArticoloLegameAccessorio.Lista.Add(staleLink);
                        }
                }
            }
            catch (System.Exception ex) {
                if (logId != null) {
                    new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, true) {
                        ProcessName = "ExportLegameAccessori",
                        ErrorID = 5485,
                        ErrorMessage = ex.Message
                    }.Write();
                }
                new global::velsaVex.DataExchange.DataExchangeWriteLog {
                    ProcessName = "ExportLegameAccessori",
                    ErrorID = 5485,
                    ErrorMessage = ex.Message
                }.Write();
            }
            // These closing entries are written on every path past the guard, with the same
            // message whether or not errors occurred.
            new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, false) {
                ProcessName = "ExportLegameAccessori",
                ErrorMessage = "File di export generato con errori",
                parameters = CurrentExchange.Brand.Label
            }.Write();
            if (logId != null) {
                new global::velsaVex.DataExchange.DataExchangeWriteLog(logId, null, true) {
                    ErrorID = 20000,
                    ProcessName = "ExportLegameAccessori",
                    ErrorMessage = "File di export generato con errori"
                }.Write();
            }
            new global::velsaVex.DataExchange.DataExchangeWriteLog {
                ErrorID = 20000,
                ProcessName = "ExportLegameAccessori",
                ErrorMessage = "File di export generato con errori"
            }.Write();
            // Reached after both clean and failed imports.
            return 0;
        }
    }
}
