/*
 * Synchronises one brand's articles with an imported DataTable by queuing new, changed and
 * vanished articles on CurrentExchange, not by saving through the context. ImportArticles first
 * resolves a supplier record, then loads the brand's stored articles into a dictionary keyed by
 * code. It walks every row to create or update an article, then marks each stored article whose
 * code appears in no row as Cancellato. The supplier, new and changed articles and cancelled
 * articles all go into CurrentExchange lists shared with the rest of the exchange run. Failures
 * are caught per row, in the cancellation pass and for the whole method, logged and counted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using velsaVex.DAL;
using velsaVex.Models;
using EntityState = System.Data.Entity.EntityState;
using velsaVex.Controllers;

namespace ArticleImport
{
    internal partial class ArticleImportController3 : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Returns 0 when no exception was caught and 2 otherwise; the error count itself is not
        /// returned. Stored articles are loaded with AsNoTracking, so the objects edited here are
        /// not tracked by context and are passed on only by queuing them.
        /// </summary>
        internal int ImportArticles(DataTable table, IQuoteContext context, Brand brand, Guid? threadId)
        {
            var isMatch = true;
            // Each catch below adds one; three failing rows give 3, and the method then returns 2.
            var errorCount = 0;
            try
            {
                string supplierName;
                Anagrafica supplier;
                ThreadManagerController.LogThreadError(threadId, StringTable.GetParameterName(1017744) + brand.Descrizione + StringTable.GetParameterName(944260));

                ThreadManagerController.SetProgress(threadId, 0.0);
                // Every log event is written twice: to the thread's log when a thread id exists,
                // and to the general log in every case.
                if (threadId != null)
                {
                    new velsaVex.DataExchange.DataExchangeWriteLog(threadId, null, true)
                    {
                        ErrorID = 2000,
                        ProcessName = StringTable.GetParameterName(1025060),
                        ErrorMessage = StringTable.GetParameterName(968555),
                        parameters = brand.Descrizione
                    }.Write();
                }


                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = StringTable.GetParameterName(1025060),
                    ErrorMessage = StringTable.GetParameterName(968555),
                    parameters = brand.Descrizione
                }.Write();


                // An empty table makes this index throw, so the outer catch logs 5378 and the
                // method returns 2 before any supplier or article is touched.
                DataRow firstRow = table.Rows[0];

                supplierName = StringTable.GetParameterName(1052145);
                // The supplier is looked up by name in the exchange list first, then in the
                // database, and is created with a fresh Guid only if both fail.
                supplier = CurrentExchange.Anagrafica.Lista.FirstOrDefault(a => a.Type == velsaVex.Models.TipoAnagrafica.Fornitore && a.Ragionesociale == supplierName);
                if (supplier == null)
                {
                    supplier = context.Anagrafiche.FirstOrDefault(a => a.Type == velsaVex.Models.TipoAnagrafica.Fornitore && a.Ragionesociale == supplierName);
                    if (supplier == null)
                    {
                        supplier = new Anagrafica() { Ragionesociale = supplierName, Id = Guid.NewGuid(), Type = velsaVex.Models.TipoAnagrafica.Fornitore };
                    }
                    // Checked by Id so a supplier already in the exchange list is not added a
                    // second time.
                    if (CurrentExchange.Anagrafica.Lista.FirstOrDefault(a => a.Id == supplier.Id) == null)
                    {
                        CurrentExchange.Anagrafica.Lista.Add(supplier);
                    }
                }

                // Only this brand's articles of type Articolo are loaded, so other types are
                // neither updated nor cancelled. ToDictionary throws on two stored articles with
                // the same code, which ends the whole import in the outer catch.
                IDictionary<string, Articolo> existingArticles = context.Articoli.AsNoTracking().Where(a => a.RifBrand_Id == brand.Id && a.Type == velsaVex.Models.TipoArticolo.Articolo).ToDictionary(a => a.Codice, a => a);
                var rowNumber = 0;
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        string code;
                        // Counted before any skip, so the logged row number is the 1-based
                        // position of the row in the table.
                        rowNumber++;
                        var changed = false;
                        code = row.Field<string>(StringTable.GetParameterName(1052170));
                        // Only an empty string is skipped; a null code throws at TrimEnd and is
                        // logged as a row error.
                        if (code == "") continue;

                        // Only trailing spaces are removed: "AB12  " becomes "AB12", leading
                        // spaces stay.
                        code = code.TrimEnd(new char[] { ' ' });
                        var alreadyQueued = CurrentExchange.Articolo.Lista.Any(a => a.Codice == code);
                        // A code already queued, for example by an earlier row of this table, is
                        // skipped, so the first queued row for a code wins.
                        if (alreadyQueued) continue;

                        Articolo article = null;
                        // TryGetValue leaves article null for an unknown code, which selects the
                        // create branch.
                        existingArticles.TryGetValue(code, out article);
                        if (article == null)
                        { // Prima verifica di avere il dato, se è null lo crea
                            article = new Articolo() { Id = Guid.NewGuid(), RifBrand_Id = brand.Id, RefRevisione = null, RifFornitore_Id = null, };
                            article.Codice = code;
                            var model = row.Field<string>(StringTable.GetParameterName(925866));
                            article.Modello = model;
                            article.Status = velsaVex.Models.Stato.Attivo;
                            article.Dataupdate = DateTime.UtcNow;
                            article.Type = velsaVex.Models.TipoArticolo.Articolo;

                            // Width, depth and height are parsed from the cell text; the column
                            // name is passed along with the value.
                            article.Larghezza = ParseDouble(row.Field<string>(StringTable.GetParameterName(1052201)), StringTable.GetParameterName(1052201));


                            article.Profondita = ParseDouble(row.Field<string>(StringTable.GetParameterName(1052238)), StringTable.GetParameterName(1052238));


                            article.Altezza = ParseDouble(row.Field<string>(StringTable.GetParameterName(1052275)), StringTable.GetParameterName(1052275));
                            // Weight, volume, power and packaging values are not imported and
                            // start at zero.
                            article.Peso = 0.0;
                            article.Volume = 0.0;
                            article.KwGas = 0.0;
                            article.KwElettrico = 0.0;
                            article.KwVapore = 0.0;
                            article.LarghezzaImballo = 0.0;
                            article.ProfonditaImballo = 0.0;
                            article.AltezzaImballo = 0.0;
                            article.PesoImballo = 0.0;
                            article.VolumeImballo = 0.0;
                            article.CodPnc = code;
                            article.KwRefrigerante = 0.0;

                            // An empty photo cell counts the same as a missing one.
                            var filephoto = String.IsNullOrEmpty(row.Field<string>(StringTable.GetParameterName(10615)))
                                ? null
                                : row.Field<string>(StringTable.GetParameterName(10615));
                            if (filephoto != null)
                            {
                                // When the path contains the marker text, only its file-name part
                                // is kept; otherwise the cell is stored as it is.
                                if (filephoto.Contains(StringTable.GetParameterName(921167)))
                                    article.Filephoto = System.IO.Path.GetFileName(filephoto);
                                else
                                    article.Filephoto = filephoto;
                            }
                            var filedwg = "";

                            // The drawing name is always built from the code plus a fixed suffix,
                            // never read from the row.
                            filedwg = code + StringTable.GetParameterName(927023);
                            article.Filedwg = filedwg;
                            article.FileRfa = null;
                            article.RifFornitore_Id = supplier?.Id;
                            article.TipoAccessorio = null; //Non ha senso questa informazione
                            // Stamped one above the brand's version, e.g. 7 gives 8; updated and
                            // cancelled articles get the same value, so one import shares one
                            // version.
                            article.LastUpdateVersion = (brand.LastUpdateVersion + 1);
                            // New articles are always queued.
                            CurrentExchange.Articolo.Lista.Add(article);

                        }
                        else
                        {
                            var model = row.Field<string>(StringTable.GetParameterName(925866));
                            article.Modello = model;
                            article.Dataupdate = DateTime.UtcNow;
                            article.Type = velsaVex.Models.TipoArticolo.Articolo;
                            // An article that was not Attivo, such as one cancelled by an earlier
                            // import, counts as changed when it reappears.
                            changed |= article.Status != velsaVex.Models.Stato.Attivo;
                            article.Status = velsaVex.Models.Stato.Attivo;
                            // Only status, dimensions, weight, volume, CodPnc, a photo that is present,
                            // and the drawing set the changed flag. Model, date, supplier and
                            // version are still written on the object, but they are queued only
                            // when a tracked field differs.
                            changed |= article.Larghezza != ParseDouble(row.Field<string>(StringTable.GetParameterName(1052201)), StringTable.GetParameterName(1052201));
                            article.Larghezza = ParseDouble(row.Field<string>(StringTable.GetParameterName(1052201)), StringTable.GetParameterName(1052201));
                            double depth = ParseDouble(row.Field<string>(StringTable.GetParameterName(1052238)), StringTable.GetParameterName(1052238));
                            changed |= article.Profondita != depth;
                            article.Profondita = depth;
                            double height = ParseDouble(row.Field<string>(StringTable.GetParameterName(1052275)), StringTable.GetParameterName(1052275));
                            changed |= article.Altezza != height;
                            article.Altezza = height;
                            // The import always zeroes weight and volume, so a stored nonzero
                            // value forces a change.
                            changed |= article.Peso != 0.0;
                            article.Peso = 0.0;
                            changed |= article.Volume != 0.0;
                            article.Volume = 0.0;
                            changed |= article.CodPnc != code;
                            article.CodPnc = code;

                            var filephoto = String.IsNullOrEmpty(row.Field<string>(StringTable.GetParameterName(10615)))
                                ? null
                                : row.Field<string>(StringTable.GetParameterName(10615));
                            if (filephoto != null)
                            {
                                if (filephoto.Contains(StringTable.GetParameterName(921167)))
                                    filephoto = System.IO.Path.GetFileName(filephoto);
                                changed |= article.Filephoto != filephoto;
                                article.Filephoto = filephoto;
                            }
                            else
                            {
                                // Clearing the photo does not set changed, so a photo removed from
                                // the file alone does not queue the article.
                                article.Filephoto = null;
                            }
                            var filedwg = "";
                            filedwg = code + StringTable.GetParameterName(927023);
                            changed |= article.Filedwg != filedwg;
                            article.Filedwg = filedwg;
                            article.RifFornitore_Id = supplier?.Id;
                            article.LastUpdateVersion = (brand.LastUpdateVersion + 1);
                            // An unchanged article stays out of the queue, so a later row with the
                            // same code is not caught by the queue check and is processed again.
                            if (changed)
                            {
                                CurrentExchange.Articolo.Lista.Add(article);
                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        // The failing row is logged with its row number and the loop goes on with
                        // the next row.
                        if (threadId != null)
                        {
                            new velsaVex.DataExchange.DataExchangeWriteLog(threadId, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(1025227),
                                ErrorID = 5377,
                                RowNumber = rowNumber,
                                ErrorMessage = ex.Message
                            }.Write();
                        }
                        new velsaVex.DataExchange.DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(1025227),
                            ErrorID = 5377,
                            RowNumber = rowNumber,
                            ErrorMessage = ex.Message
                        }.Write();
                        errorCount++;
                    }
                }
                // Cancellation pass: each stored code is looked for among all rows, costing stored
                // articles times rows comparisons.
                try
                {
                    bool found = false;
                    foreach ( KeyValuePair<string, Articolo> existing in existingArticles){
                        found = false;
                        foreach (DataRow row in table.Rows)
                        {
                            // Trimmed the same way as in the row loop so "AB12 " in the file
                            // matches stored "AB12"; a null cell gives null and matches nothing.
                            String rowCode = row.Field<string>(StringTable.GetParameterName(1052170))?.TrimEnd(new char[] { ' ' });
                            if (existing.Key.Equals(rowCode)) { 
                                // isMatch is set true at the start and never changed, so any match
                                // sets found.
                                found |= isMatch;
                            }
                        }
                        // Presence in the table is enough: an article whose row failed above still
                        // counts as found and is not cancelled.
                        if (!found) { 
                        // Cancelled articles are queued like any change, with the new version
                        // number.
                        existing.Value.Status = velsaVex.Models.Stato.Cancellato;
                            existing.Value.LastUpdateVersion = (brand.LastUpdateVersion + 1);
                            CurrentExchange.Articolo.Lista.Add(existing.Value);
                        }
                    }
              
                }
                catch (Exception ex)
                {
                    // Errors in this pass are logged without a row number.
                    if (threadId != null)
                    {
                        new velsaVex.DataExchange.DataExchangeWriteLog(threadId, null, true)
                        {
                            ProcessName = StringTable.GetParameterName(1025227),
                            ErrorID = 5177,
                            ErrorMessage = ex.Message
                        }.Write();
                    }
                    new velsaVex.DataExchange.DataExchangeWriteLog()
                    {
                        ProcessName = StringTable.GetParameterName(1025227),
                        ErrorID = 5177,
                        ErrorMessage = ex.Message
                    }.Write();
                    errorCount++;
                }


            }
            catch (Exception ex)
            {
                // Catches anything outside the row and cancellation handlers, such as the
                // first-row index or the dictionary build.
                if (threadId != null)
                {
                    new velsaVex.DataExchange.DataExchangeWriteLog(threadId, null, true)
                    {
                        ProcessName = StringTable.GetParameterName(1025227),
                        ErrorID = 5378,
                        ErrorMessage = ex.Message
                    }.Write();
                }
                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ProcessName = StringTable.GetParameterName(1025227),
                    ErrorID = 5378,
                    ErrorMessage = ex.Message
                }.Write();
                errorCount++;
            }

            // The end message is written even after errors.
            if (threadId != null)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog(threadId, null, true)
                {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1025060),
                    ErrorMessage = StringTable.GetParameterName(968594)
                }.Write();
            }
            new velsaVex.DataExchange.DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = StringTable.GetParameterName(1025060),
                ErrorMessage = StringTable.GetParameterName(968594)
            }.Write();


            // Maps any error count above zero to 2; a clean run returns 0.
            return errorCount == 0 ? errorCount : 2;
        }
    }
}
