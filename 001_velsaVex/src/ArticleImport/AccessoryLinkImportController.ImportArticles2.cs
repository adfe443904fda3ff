/*
 * Imports one brand's articles from a DataTable into the current data exchange and syncs them
 * against the articles already stored for that brand. A single supplier is resolved from the first
 * row. Each row then either builds a new article or is compared with, and written over, the stored
 * one, and new or changed articles are added to CurrentExchange.Articolo.Lista. Stored articles
 * whose code appears in no row are marked deleted and added the same way. Row failures are logged
 * and counted without stopping the loop, and the result is 0 when nothing failed and 2 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Data.Entity;
using velsaVex.Models;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Controllers;

namespace ArticleImport
{
    internal partial class AccessoryLinkImportController : DataExchangeBaseController
    {
        /// <summary>
        /// resultDataTable must hold at least one row because the supplier is read from row 0. An
        /// empty table throws there, ends in the outer catch with error 5378 and imports nothing.
        /// When outThreadId is null, only the log entries not tied to a thread are written.
        /// </summary>
        internal int ImportArticles2(DataTable resultDataTable, IQuoteContext db, Brand brand, Guid? outThreadId = null)
        {
            // Always true here. In the deletion pass a matching row sets found only through this
            // flag, so with false every stored article of the brand would be marked deleted.
            var deleteSoftFL = true;

            int nErrors = 0;
            // Besides the supplier lookup, this outer try covers building the code lookup of
            // stored articles. ToDictionary throws if two stored articles of the brand share a
            // code, which also ends with error 5378 before any row is read.
            try
            {
                ThreadManagerController.LogThreadError(outThreadId, StringTable.GetParameterName(1017744) + brand.Descrizione + StringTable.GetParameterName(944260));
                // This is the method's only progress update, so the thread stays at 0 for the
                // whole import.
                ThreadManagerController.UpdateThreadProgress(outThreadId, 0d);
                // Each log message is written twice: once tied to the thread when an id is given,
                // and once through the parameterless constructor. The same pattern repeats in
                // every catch and at the end.
                if (outThreadId.HasValue)
                {
                    new DataExchangeWriteLog(outThreadId.Value, null, true)
                    {
                        ErrorID = 2000,
                        ProcessName = StringTable.GetParameterName(1025060),
                        ErrorMessage = StringTable.GetParameterName(968555),
                        parameters = brand.Descrizione,
                    }.Insert();
                }
                new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = StringTable.GetParameterName(1025060),
                    ErrorMessage = StringTable.GetParameterName(968555),
                    parameters = brand.Descrizione,
                }.Insert();

                //Fornitore indicato nella prima riga del file
                DataRow firstRow = resultDataTable.Rows[0];
                // Only the first row supplies the supplier name, so every article created or
                // updated in this call gets this one supplier.
                string supplierName = firstRow.Field<string>(StringTable.GetParameterName(1017887));
                // The supplier is looked up first in the exchange's own list, then in the
                // database, and only then created with a fresh Guid. Repeated imports in the same
                // exchange therefore reuse the same instance.
                Anagrafica supplier = CurrentExchange.Anagrafica.Lista
                    .Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == supplierName)
                    .FirstOrDefault();
                if (supplier == null)
                {
                    supplier = db.Anagrafiche
                        .Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == supplierName)
                        .FirstOrDefault();
                    if (supplier == null)
                    {
                        supplier = new Anagrafica()
                        {
                            Ragionesociale = supplierName,
                            Id = Guid.NewGuid(),
                            Type = TipoAnagrafica.Fornitore
                        };
                    }
                    // This guard keeps the list free of a second copy of the same supplier id when
                    // the database result is already present there.
                    if (CurrentExchange.Anagrafica.Lista.FirstOrDefault(a => a.Id == supplier.Id) == null)
                    {
                        CurrentExchange.Anagrafica.Lista.Add(supplier);
                    }
                }

                //Articoli del brand già presenti, per il sincronismo
                IDictionary<string, Articolo> existingArticles = db.Articoli
                    .Where(a => a.RifBrand_Id == brand.Id && a.Type == TipoArticolo.Articolo)
                    .AsNoTracking()
                    .ToDictionary(a => a.Codice, a => a);

                // Counts every row, skipped ones included, starting at 1 because it is incremented
                // before any skip. A failure on the third row of the table is logged as row 3.
                int rowNumber = 0;
                foreach (DataRow row in resultDataTable.Rows)
                {
                    try
                    {
                        rowNumber++;
                        bool changed = false;
                        string code = row.Field<string>(StringTable.GetParameterName(1025095));
                        // Only an exact empty string is skipped. A code made only of spaces passes
                        // this check and becomes empty after the trim.
                        if (code == "")
                            continue;
                        // Trailing spaces are removed so that "A1  " matches the stored key "A1".
                        // The deletion pass trims the same way.
                        code = code.TrimEnd(' ');
                        // If the code was already added to the exchange list, the row is ignored,
                        // so the first of several rows with one code wins. An existing article
                        // that was unchanged is not in the list, so a later duplicate row for it
                        // is processed again.
                        if (CurrentExchange.Articolo.Lista.Any(a => a.Codice == code))
                            continue;

                        Articolo article;
                        // When the code is not among the stored articles, TryGetValue leaves
                        // article null and a new article is built.
                        existingArticles.TryGetValue(code, out article);
                        if (article == null)
                        {
                            article = new Articolo()
                            {
                                Id = Guid.NewGuid(),
                                RifBrand_Id = brand.Id,
                                RefRevisione = null,
                                RifFornitore_Id = null
                            };
                            article.Codice = code;
                            article.Modello = row.Field<string>(StringTable.GetParameterName(925902));
                            article.Status = Stato.Attivo;
                            article.Dataupdate = DateTime.UtcNow;
                            article.Type = TipoArticolo.Articolo;
                            article.Larghezza = ParseDouble(row.Field<string>(StringTable.GetParameterName(1025116)));
                            article.Profondita = ParseDouble(row.Field<string>(StringTable.GetParameterName(1025135)));
                            article.Altezza = ParseDouble(row.Field<string>(StringTable.GetParameterName(1017973)));
                            article.Peso = ParseDouble(row.Field<string>(StringTable.GetParameterName(1017988)));
                            article.Volume = ParseDouble(row.Field<string>(StringTable.GetParameterName(970292)));
                            // Electric and gas power are read from the row only for the one brand
                            // named by this parameter. Articles of any other brand get 0 for both.
                            if (brand.Descrizione.Equals(StringTable.GetParameterName(1025156), StringComparison.OrdinalIgnoreCase))
                            {
                                article.KwElettrico = ParseDouble(row.Field<string>(StringTable.GetParameterName(1025169)));
                                article.KwGas = ParseDouble(row.Field<string>(StringTable.GetParameterName(1025180)));
                            }
                            else
                            {
                                article.KwGas = 0d;
                                article.KwElettrico = 0d;
                            }
                            article.KwVapore = 0d;
                            article.LarghezzaImballo = 0d;
                            article.ProfonditaImballo = 0d;
                            article.AltezzaImballo = 0d;
                            article.PesoImballo = 0d;
                            article.VolumeImballo = 0d;
                            article.CodPnc = code;
                            article.KwRefrigerante = 0d;
                            article.Filephoto = string.IsNullOrEmpty(row.Field<string>(StringTable.GetParameterName(10615)))
                                ? null
                                : Path.GetFileName(row.Field<string>(StringTable.GetParameterName(10615)));
                            string drawing = "";
                            // The drawing file name comes from the first drawing column, or from
                            // the second one if the first is blank. Path.GetFileName removes any
                            // directory part.
                            drawing = string.IsNullOrWhiteSpace(row.Field<string>(StringTable.GetParameterName(1025189)))
                                ? null
                                : Path.GetFileName(row.Field<string>(StringTable.GetParameterName(1025189)));
                            if (string.IsNullOrWhiteSpace(drawing))
                            {
                                drawing = string.IsNullOrWhiteSpace(row.Field<string>(StringTable.GetParameterName(1025208)))
                                    ? null
                                    : Path.GetFileName(row.Field<string>(StringTable.GetParameterName(1025208)));
                            }
                            if (!string.IsNullOrWhiteSpace(drawing))
                            {
                                // Only the second segment after splitting on '_' is kept.
                                // "dir/ABC_123_x.dwg" becomes "ABC_123_x.dwg" and then "123". A
                                // name without '_' stays whole.
                                string[] parts = drawing.Split('_');
                                if (parts.Length > 1)
                                    drawing = parts[1];
                            }
                            article.Filedwg = drawing;
                            article.FileRfa = null;
                            article.RifFornitore_Id = supplier.Id;
                            article.TipoAccessorio = null;
                            // Created and updated articles are stamped with the brand's version
                            // plus one. Articles marked deleted below get the same version.
                            article.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            // A new article is always added to the list, unlike an existing one,
                            // which is added only when a compared field differs.
                            CurrentExchange.Articolo.Lista.Add(article);
                        }
                        else
                        {
                            // The update time is overwritten without setting the changed flag. A
                            // row where only it differs is therefore not queued, and the new value
                            // is not saved through this path.
                            changed |= article.Modello != row.Field<string>(StringTable.GetParameterName(925902));
                            article.Modello = row.Field<string>(StringTable.GetParameterName(925902));
                            article.Dataupdate = DateTime.UtcNow;
                            // Stored articles were loaded filtered on this type, so this
                            // assignment never differs and needs no changed check.
                            article.Type = TipoArticolo.Articolo;
                            // A previously deleted article that appears in the file again counts
                            // as changed and is made active.
                            changed |= article.Status != Stato.Attivo;
                            article.Status = Stato.Attivo;
                            changed |= article.Larghezza != ParseDouble(row.Field<string>(StringTable.GetParameterName(1025116)));
                            article.Larghezza = ParseDouble(row.Field<string>(StringTable.GetParameterName(1025116)));
                            changed |= article.Profondita != ParseDouble(row.Field<string>(StringTable.GetParameterName(1025135)));
                            article.Profondita = ParseDouble(row.Field<string>(StringTable.GetParameterName(1025135)));
                            changed |= article.Altezza != ParseDouble(row.Field<string>(StringTable.GetParameterName(1017973)));
                            article.Altezza = ParseDouble(row.Field<string>(StringTable.GetParameterName(1017973)));
                            changed |= article.Peso != ParseDouble(row.Field<string>(StringTable.GetParameterName(1017988)));
                            article.Peso = ParseDouble(row.Field<string>(StringTable.GetParameterName(1017988)));
                            changed |= article.Volume != ParseDouble(row.Field<string>(StringTable.GetParameterName(970292)));
                            article.Volume = ParseDouble(row.Field<string>(StringTable.GetParameterName(970292)));
                            changed |= article.CodPnc != code;
                            article.CodPnc = code;
                            // For other brands the stored power values are left as they are, while
                            // new articles of those brands get 0.
                            if (brand.Descrizione.Equals(StringTable.GetParameterName(1025156), StringComparison.OrdinalIgnoreCase))
                            {
                                changed |= article.KwElettrico != ParseDouble(row.Field<string>(StringTable.GetParameterName(1025169)));
                                article.KwElettrico = ParseDouble(row.Field<string>(StringTable.GetParameterName(1025169)));
                                changed |= article.KwGas != ParseDouble(row.Field<string>(StringTable.GetParameterName(1025180)));
                                article.KwGas = ParseDouble(row.Field<string>(StringTable.GetParameterName(1025180)));
                            }
                            // Photo and drawing are derived exactly as for a new article. Each is
                            // compared with the stored value before it is overwritten.
                            string photo = string.IsNullOrEmpty(row.Field<string>(StringTable.GetParameterName(10615)))
                                ? null
                                : Path.GetFileName(row.Field<string>(StringTable.GetParameterName(10615)));
                            changed |= article.Filephoto != photo;
                            article.Filephoto = photo;
                            string drawing = "";
                            drawing = string.IsNullOrWhiteSpace(row.Field<string>(StringTable.GetParameterName(1025189)))
                                ? null
                                : Path.GetFileName(row.Field<string>(StringTable.GetParameterName(1025189)));
                            if (string.IsNullOrWhiteSpace(drawing))
                            {
                                drawing = string.IsNullOrWhiteSpace(row.Field<string>(StringTable.GetParameterName(1025208)))
                                    ? null
                                    : Path.GetFileName(row.Field<string>(StringTable.GetParameterName(1025208)));
                            }
                            if (!string.IsNullOrWhiteSpace(drawing))
                            {
                                string[] parts = drawing.Split('_');
                                if (parts.Length > 1)
                                    drawing = parts[1];
                            }
                            changed |= article.Filedwg != drawing;
                            article.Filedwg = drawing;
                            changed |= article.RifFornitore_Id != supplier.Id;
                            article.RifFornitore_Id = supplier.Id;
                            // The version is stamped even when nothing changed, but an unchanged
                            // article is not added to the list below.
                            article.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            if (changed)
                                CurrentExchange.Articolo.Lista.Add(article);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the current row is abandoned. The loop moves on, and the row number
                        // tells which row failed.
                        if (outThreadId.HasValue)
                        {
                            new DataExchangeWriteLog(outThreadId.Value, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(1025227),
                                ErrorID = 5377,
                                RowNumber = rowNumber,
                                ErrorMessage = ex.Message
                            }.Insert();
                        }
                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(1025227),
                            ErrorID = 5377,
                            RowNumber = rowNumber,
                            ErrorMessage = ex.Message
                        }.Insert();
                        // One error is counted per failed row, no matter how far the row got.
                        nErrors++;
                    }
                }

                //Articoli non più presenti nel file: cancellati
                try
                {
                    // Every stored code is compared with the code of every row, so the cost is
                    // stored articles times rows; 500 stored articles and 2000 rows mean 1,000,000
                    // comparisons. Rows that failed or were skipped as duplicates still count as
                    // present, so their articles are not deleted.
                    bool found = false;
                    foreach (KeyValuePair<string, Articolo> pair in existingArticles)
                    {
                        found = false;
                        foreach (DataRow row in resultDataTable.Rows)
                        {
                            string rowCode = row.Field<string>(StringTable.GetParameterName(1025095));
                            if (rowCode != null)
                                rowCode = rowCode.TrimEnd(' ');
                            // A match sets found only through deleteSoftFL. After the inner loop,
                            // found is true if any row carried this code.
                            if (pair.Key.Equals(rowCode))
                                found |= deleteSoftFL;
                        }
                        if (!found)
                        {
                            // Articles missing from the file are marked deleted, not removed.
                            // Their stored data stays and a later import can reactivate them.
                            pair.Value.Status = Stato.Cancellato;
                            pair.Value.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            CurrentExchange.Articolo.Lista.Add(pair.Value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception here ends the deletion pass. Articles marked before it stay
                    // marked and listed, and the remaining ones are not checked.
                    if (outThreadId.HasValue)
                    {
                        new DataExchangeWriteLog(outThreadId.Value, null, true)
                        {
                            ProcessName = StringTable.GetParameterName(1025227),
                            ErrorID = 5177,
                            ErrorMessage = ex.Message
                        }.Insert();
                    }
                    new DataExchangeWriteLog()
                    {
                        ProcessName = StringTable.GetParameterName(1025227),
                        ErrorID = 5177,
                        ErrorMessage = ex.Message
                    }.Insert();
                    nErrors++;
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the row loop and the deletion pass, such as an
                // empty table, duplicate stored codes or a failed supplier lookup.
                if (outThreadId.HasValue)
                {
                    new DataExchangeWriteLog(outThreadId.Value, null, true)
                    {
                        ProcessName = StringTable.GetParameterName(1025227),
                        ErrorID = 5378,
                        ErrorMessage = ex.Message
                    }.Insert();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = StringTable.GetParameterName(1025227),
                    ErrorID = 5378,
                    ErrorMessage = ex.Message
                }.Insert();
                nErrors++;
            }

            // The end message is written whether or not errors occurred, after every catch has
            // finished.
            if (outThreadId.HasValue)
            {
                new DataExchangeWriteLog(outThreadId.Value, null, true)
                {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1025060),
                    ErrorMessage = StringTable.GetParameterName(968594),
                }.Insert();
            }
            new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = StringTable.GetParameterName(1025060),
                ErrorMessage = StringTable.GetParameterName(968594),
            }.Insert();

            // Any error count above zero becomes 2, so the result is only ever 0 or 2. Callers
            // learn whether something failed, not how many times.
            return nErrors > 0 ? 2 : nErrors;
        }
    }
}
