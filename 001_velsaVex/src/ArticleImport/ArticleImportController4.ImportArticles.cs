/*
 * Imports one brand's article sheet from a DataTable into the current exchange, creating new
 * articles, updating known ones and marking missing ones as Cancellato. It resolves a single
 * supplier from the first row, then loads the brand's existing articles and non-cancelled blocks
 * once, before any row is read. The first pass walks the rows, skips blank and repeated codes, and
 * either builds a new Articolo or compares the sheet against the cached copy. Only new or changed
 * articles are added to CurrentExchange.Articolo.Lista, and SyncArticoloBlocks runs for each
 * processed article. A second pass marks stored articles absent from the sheet as Cancellato, and
 * the method returns 0 or 2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleImportController4 : velsaVex.DataExchange.DataExchangeBaseController
    {
        // ImportaArticoli
        internal int ImportArticles(DataTable table, IQuoteContext context, Brand brand, Nullable<Guid> threadId)
        {
            #region Variabili

            // errorCount adds up failed rows, the counts returned by SyncArticoloBlocks, and
            // failures of the setup and of the deletion pass. Only whether it ends above zero
            // affects the return value.
            int errorCount = 0;
            #endregion

            #region Try-Catch liste oggetti
            // The outer try covers the setup and both passes. An exception here, such as one from
            // Rows[0] on an empty table or from ToDictionary on duplicate codes, skips the rest of
            // the import and logs ErrorID 5156. The closing log entries still run afterwards.
            try
            {
                #region Variabili-locali

                // Variabili Anagrafiche
                string supplierName = "";
                // The supplier is resolved once from the first row. Every article in the sheet,
                // new or existing, gets this same RifFornitore_Id.
                Anagrafica supplier = null;

                // Variabili Articoli
                string articleCode = "";
                string articleModel = "";
                // articolo is reused across rows. TryGetValue overwrites it with null when a code
                // is unknown, so no value carries over from the previous row.
                Articolo articolo = null;

                // Keyed by Codice. The deletion pass after the row loop walks this same dictionary
                // to find articles the sheet no longer lists.
                IDictionary<string, Articolo> existingArticles = null;

                #endregion

                ThreadManagerController.LogThreadError(threadId, StringTable.GetParameterName(1017744) + brand.Descrizione + StringTable.GetParameterName(944260));
                bool abortThread = ThreadManagerController.UpdateMainProgress(threadId, 0);
                // Each log point in this method writes the same message up to three times: a
                // thread entry, a second thread entry built with the extra true flag only when
                // threadId has a value, and an entry with no thread.
                new DataExchangeWriteLog(threadId)
                {
                    ProcessName = StringTable.GetParameterName(1026961),
                    ErrorMessage = StringTable.GetParameterName(968555),
                    parameters = brand.Descrizione
                }.WriteLogEntry();
                if (threadId.HasValue)
                {
                    new DataExchangeWriteLog(threadId, null, true)
                    {
                        ErrorID = 2000,
                        ProcessName = StringTable.GetParameterName(1025060),
                        ErrorMessage = StringTable.GetParameterName(968555),
                        parameters = brand.Descrizione
                    }.WriteLogEntry();
                }
                new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = StringTable.GetParameterName(1025060),
                    ErrorMessage = StringTable.GetParameterName(968555),
                    parameters = brand.Descrizione
                }.WriteLogEntry();
                // Reading Rows[0] throws on a table with no rows. That exception lands in the
                // outer catch, counts one error and makes the method return 2. Only this row's
                // supplier cell is read, so all articles in the sheet get the supplier named in
                // the first row.
                DataRow firstRow = table.Rows[0];
                supplierName = firstRow.Field<string>(StringTable.GetParameterName(22077));

                // The lookup order is the exchange's in-memory list first, so a supplier created
                // earlier in the same exchange is reused. The database context comes second. Only
                // when both miss is a new supplier built with a fresh Guid.
                supplier = CurrentExchange.Anagrafica.Lista.FirstOrDefault(x => x.Type == TipoAnagrafica.Fornitore && x.Ragionesociale == supplierName);
                if (supplier == null)
                {
                    // da qui, vedere se un'anagrafica esiste nel DB
                    supplier = context.Anagrafiche.FirstOrDefault(x => x.Type == TipoAnagrafica.Fornitore && x.Ragionesociale == supplierName);
                    if (supplier == null)
                    {
                        #region Anagrafica

                        supplier = new Anagrafica
                        {
                            Ragionesociale = supplierName,
                            Id = Guid.NewGuid(),
                            Type = TipoAnagrafica.Fornitore
                        };

                        #endregion
                    }
                    // A supplier found in the database or newly built is put into the exchange
                    // list, so later lookups against that list find it.
                    if (CurrentExchange.Anagrafica.Lista.FirstOrDefault(x => x.Type == TipoAnagrafica.Fornitore && x.Ragionesociale == supplierName) == null)
                    {
                        CurrentExchange.Anagrafica.Lista.Add(supplier);
                    }
                }

                // AsNoTracking returns entities the context does not track, so edits made to them
                // below are not picked up by the context's change tracking. The method hands
                // changed articles on by adding them to CurrentExchange.Articolo.Lista.
                // ToDictionary throws if two of the brand's articles share a Codice, which aborts
                // the import through the outer catch.
                existingArticles = context.Articoli.AsNoTracking()
                    .Where(x => x.RifBrand_Id == brand.Id && x.Type == TipoArticolo.Articolo)
                    .ToDictionary(x => x.Codice, x => x);

                // rowNumber is 1-based and counts every table row, including blank and repeated
                // codes that are skipped. The row numbers in the logs therefore match positions in
                // the table.
                Int32 rowNumber = 0;

                // Chiavi della sorgente evase nel primo passaggio
                HashSet<string> processedCodes = new HashSet<string>();

                // Rows whose grouping cell is null or empty are dropped, and the rest are grouped
                // by that cell's value. The whole dictionary is passed unchanged to
                // SyncArticoloBlocks for every processed article.
                var rowsByGroup = table.AsEnumerable()
                    .Where(x => !string.IsNullOrEmpty(x.Field<string>(StringTable.GetParameterName(4441))))
                    .GroupBy(x => x.Field<string>(StringTable.GetParameterName(4441)))
                    .ToDictionary(g => g.Key, g => g.ToList());

                // Computed once and handed to SyncArticoloBlocks. The per-row RFA reading below
                // repeats the same Columns.Contains check itself.
                bool hasFileRfaColumn = table.Columns.Contains(StringTable.GetParameterName(1036741));
                // The packing volume has its own column; a sheet without it (validation does not
                // require it) keeps the volume as the packing volume.
                int packingVolumeColumn = table.Columns.Contains(StringTable.GetParameterName(970461)) ? 970461 : 970292;

                // Both branches of the filter require the block's own Status not to be Cancellato,
                // and together they cover every article status. The effect is every non-cancelled
                // block of the brand's articles. The grouping by RifArticolo_Id runs in memory
                // after ToList.
                var blocksByArticle = context.ArticoliBlocchi.Include(x => x.Articolo)
                    .Where(x => x.Articolo.RifBrand_Id == brand.Id &&
                                ((x.Articolo.Status == Stato.Cancellato && x.Status != Stato.Cancellato) ||
                                 (x.Articolo.Status != Stato.Cancellato && x.Status != Stato.Cancellato)))
                    .AsNoTracking()
                    .ToList()
                    .GroupBy(x => x.RifArticolo_Id)
                    .ToDictionary(grp => grp.Key, grp => grp.ToList());

                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        rowNumber++;

                        // A null cell becomes an empty string, and codes longer than 50 characters
                        // are cut to their first 50. For example, a 60-character code is looked up
                        // and deduplicated by its first 50 characters.
                        articleCode = row.Field<string>(StringTable.GetParameterName(6454)) ?? "";
                        articleCode = articleCode.Length > 50 ? articleCode.Substring(0, 50) : articleCode;
                        if (articleCode == "")
                        {
                            continue;
                        }

                        // HashSet.Add returns false for a code already seen, so only the first row
                        // carrying a code creates or updates the article. Later rows with the same
                        // truncated code are skipped without an error or a log entry, and
                        // SyncArticoloBlocks is not called again for them.
                        if (!processedCodes.Add(articleCode))
                        {
                            continue;
                        }

                        // When the code is absent, articolo becomes null, which selects the
                        // creation branch below.
                        existingArticles.TryGetValue(articleCode, out articolo);
                        if (articolo == null)
                        {
                            #region New Articolo

                            #region Articolo

                            // A new article gets a fresh Guid and the brand's Id. RifFornitore_Id
                            // is filled from the supplier further down.
                            articolo = new Articolo
                            {
                                Id = Guid.NewGuid(),
                                RifBrand_Id = brand.Id,
                                RefRevisione = null,
                                RifFornitore_Id = null
                            };

                            articolo.Codice = articleCode;
                            // For the model value, a null or empty cell gives an empty string, and
                            // text longer than 50 characters keeps only its first 50.
                            articleModel = string.IsNullOrEmpty(row.Field<string>(StringTable.GetParameterName(15319))) ? "" : row.Field<string>(StringTable.GetParameterName(15319)).Length > 50
                                ? row.Field<string>(StringTable.GetParameterName(15319)).Substring(0, 50)
                                : row.Field<string>(StringTable.GetParameterName(15319));
                            articolo.Modello = articleModel;

                            var statusValue = row.Field<string>(StringTable.GetParameterName(1036760));
                            // An empty cell, an exact match with the first string, or a
                            // case-insensitive match with the second string gives Attivo. Any
                            // other text gives Bloccato. IsNullOrEmpty is tested first, so Equals
                            // is never called on null.
                            if (string.IsNullOrEmpty(statusValue) || statusValue == StringTable.GetParameterName(27727) ||
                                statusValue.Equals(StringTable.GetParameterName(941387), StringComparison.OrdinalIgnoreCase))
                            {
                                articolo.Status = Stato.Attivo;
                            }
                            else
                            {
                                articolo.Status = Stato.Bloccato;
                            }

                            articolo.Dataupdate = DateTime.UtcNow;
                            articolo.Type = TipoArticolo.Articolo;

                            // Every measurement cell goes through ParseDouble. The Kw fields,
                            // including KwRefrigerante below, are not read from the sheet and
                            // start at 0 for new articles.
                            articolo.Larghezza = ParseDouble(row.Field<string>(StringTable.GetParameterName(970244)));
                            articolo.Profondita = ParseDouble(row.Field<string>(StringTable.GetParameterName(970255)));
                            articolo.Altezza = ParseDouble(row.Field<string>(StringTable.GetParameterName(970266)));
                            articolo.Peso = ParseDouble(row.Field<string>(StringTable.GetParameterName(970279)));
                            articolo.Volume = ParseDouble(row.Field<string>(StringTable.GetParameterName(970292)));
                            articolo.KwGas = 0;
                            articolo.KwElettrico = 0;
                            articolo.KwVapore = 0;
                            articolo.LarghezzaImballo = ParseDouble(row.Field<string>(StringTable.GetParameterName(970357)));
                            articolo.ProfonditaImballo = ParseDouble(row.Field<string>(StringTable.GetParameterName(970382)));
                            articolo.AltezzaImballo = ParseDouble(row.Field<string>(StringTable.GetParameterName(970407)));
                            articolo.PesoImballo = ParseDouble(row.Field<string>(StringTable.GetParameterName(970434)));
                            // packingVolumeColumn points at the volume column when the sheet has
                            // no packing-volume column. In that case Volume and VolumeImballo are
                            // parsed from the same cell.
                            articolo.VolumeImballo = ParseDouble(row.Field<string>(StringTable.GetParameterName(packingVolumeColumn)));

                            // A null or empty CodPnc is kept as it is, so it can stay null, unlike
                            // the model value. Longer text is cut to 25 characters; for example, a
                            // 30-character value keeps its first 25.
                            articolo.CodPnc = string.IsNullOrEmpty(row.Field<string>(StringTable.GetParameterName(1036787))) || row.Field<string>(StringTable.GetParameterName(1036787)).Length <= 25
                                ? row.Field<string>(StringTable.GetParameterName(1036787))
                                : row.Field<string>(StringTable.GetParameterName(1036787)).Substring(0, 25);
                            articolo.KwRefrigerante = 0;
                            articolo.Filephoto = row.Field<string>(StringTable.GetParameterName(1036810));
                            articolo.Filedwg = row.Field<string>(StringTable.GetParameterName(929386));

                            // When the sheet lacks the RFA column, fileRfa is an empty string and
                            // is handled exactly like an empty cell.
                            var fileRfa = table.Columns.Contains(StringTable.GetParameterName(1036741))
                                ? row.Field<string>(StringTable.GetParameterName(1036741))
                                : "";

                            var rfaTypeName =
                                "";

                            // For a new article with no RFA value, FileRfa is never assigned and
                            // keeps whatever the Articolo constructor leaves there.
                            if (string.IsNullOrEmpty(fileRfa))
                            {
                                fileRfa =
                                    null;
                            }
                            else
                            {
                                // The form "file,type" is split on commas: the first part becomes
                                // FileRfa and the second becomes the configuration's TypeName, and
                                // any further parts are ignored. For example, "a,b,c" gives
                                // FileRfa "a" and TypeName "b", while "a," gives FileRfa "a" and
                                // no configuration object.
                                if (fileRfa.Contains(','))
                                {
                                    var rfaParts = string.IsNullOrWhiteSpace(fileRfa) ? null :
                                        fileRfa.Split(',');

                                    if (rfaParts != null)
                                    {
                                        fileRfa = rfaParts[0];
                                        rfaTypeName = rfaParts[1];
                                    }
                                    else
                                    {
                                        fileRfa = null;
                                    }

                                    articolo.FileRfa =
                                        string.IsNullOrEmpty(fileRfa) ? null : fileRfa;
                                    if (!string.IsNullOrEmpty(rfaTypeName))
                                    {
                                        articolo.FileRfaConfigurationObject = new FileRfaConfiguration()
                                        {
                                            TypeName = rfaTypeName,
                                        };
                                    }

                                }
                                else
                                {
                                    // Without a comma, the cell is stored as FileRfa unchanged,
                                    // and no configuration object is created.
                                    if (string.IsNullOrEmpty(fileRfa))
                                        fileRfa = null;
                                    articolo.FileRfa = fileRfa;
                                }
                            }

                            // The supplier is resolved before the loop, so every new article
                            // points at the same supplier Id.
                            articolo.RifFornitore_Id = supplier?.Id;
                            articolo.TipoAccessorio = null;

                            var accessoryType = 0;
                            // The accessory column is optional. A missing column, a blank cell or
                            // a non-integer value leaves TipoAccessorio null. An integer is cast
                            // straight to the enum, and C# does not check that the value is a
                            // defined member.
                            if (table.Columns.Contains(StringTable.GetParameterName(1036821)))
                            {
                                if (!string.IsNullOrWhiteSpace(row.Field<string>(StringTable.GetParameterName(1036821))))
                                {
                                    if (Int32.TryParse(row.Field<string>(StringTable.GetParameterName(1036821)), out accessoryType))
                                    {
                                        articolo.TipoAccessorio = (TipoAccessorio)accessoryType;
                                    }
                                }
                            }

                            // The version is one above the brand's current value; for example, a
                            // brand at 7 stamps 8. The same number goes on every article created,
                            // updated or cancelled in this run.
                            articolo.LastUpdateVersion = brand.LastUpdateVersion + 1;

                            #endregion

                            // New articles are always added to the exchange list, with no change
                            // check.
                            CurrentExchange.Articolo.Lista.Add(articolo);

                            #endregion
                        }
                        else
                        {
                            #region Update Articolo
                            // changed becomes true as soon as any compared field differs from the
                            // cached article. Only then is the article added to the exchange list.
                            Boolean changed = false;

                            articleModel = string.IsNullOrEmpty(row.Field<string>(StringTable.GetParameterName(15319))) ? "" : row.Field<string>(StringTable.GetParameterName(15319)).Length > 50
                                ? row.Field<string>(StringTable.GetParameterName(15319)).Substring(0, 50)
                                : row.Field<string>(StringTable.GetParameterName(15319));
                            articolo.Modello = articleModel;

                            // The old status is captured before it is overwritten, so a switch
                            // between Attivo and Bloccato counts as a change.
                            var previousStatus = articolo.Status;
                            var statusValue = row.Field<string>(StringTable.GetParameterName(1036760));
                            if (string.IsNullOrEmpty(statusValue) || statusValue == StringTable.GetParameterName(27727) ||
                                    statusValue.Equals(StringTable.GetParameterName(941387), StringComparison.OrdinalIgnoreCase))
                            {
                                articolo.Status = Stato.Attivo;
                            }
                            else
                            {
                                articolo.Status = Stato.Bloccato;
                            }
                            changed = changed || articolo.Status != previousStatus;

                            articolo.Dataupdate = DateTime.UtcNow;
                            articolo.Type = TipoArticolo.Articolo;

                            // Each field is compared first and then assigned. Once changed is
                            // true, || skips the later comparisons, but every assignment still
                            // runs, so the cached article always ends up holding the sheet's
                            // values.
                            changed = changed || articolo.Larghezza != ParseDouble(row.Field<string>(StringTable.GetParameterName(970244)));
                            articolo.Larghezza = ParseDouble(row.Field<string>(StringTable.GetParameterName(970244)));

                            changed = changed || articolo.Profondita != ParseDouble(row.Field<string>(StringTable.GetParameterName(970255)));
                            articolo.Profondita = ParseDouble(row.Field<string>(StringTable.GetParameterName(970255)));

                            changed = changed || articolo.Altezza != ParseDouble(row.Field<string>(StringTable.GetParameterName(970266)));
                            articolo.Altezza = ParseDouble(row.Field<string>(StringTable.GetParameterName(970266)));

                            changed = changed || articolo.Peso != ParseDouble(row.Field<string>(StringTable.GetParameterName(970279)));
                            articolo.Peso = ParseDouble(row.Field<string>(StringTable.GetParameterName(970279)));

                            changed = changed || articolo.Volume != ParseDouble(row.Field<string>(StringTable.GetParameterName(970292)));
                            articolo.Volume = ParseDouble(row.Field<string>(StringTable.GetParameterName(970292)));

                            changed = changed || articolo.LarghezzaImballo != ParseDouble(row.Field<string>(StringTable.GetParameterName(970357)));
                            articolo.LarghezzaImballo = ParseDouble(row.Field<string>(StringTable.GetParameterName(970357)));

                            changed = changed || articolo.ProfonditaImballo != ParseDouble(row.Field<string>(StringTable.GetParameterName(970382)));
                            articolo.ProfonditaImballo = ParseDouble(row.Field<string>(StringTable.GetParameterName(970382)));

                            changed = changed || articolo.AltezzaImballo != ParseDouble(row.Field<string>(StringTable.GetParameterName(970407)));
                            articolo.AltezzaImballo = ParseDouble(row.Field<string>(StringTable.GetParameterName(970407)));

                            changed = changed || articolo.PesoImballo != ParseDouble(row.Field<string>(StringTable.GetParameterName(970434)));
                            articolo.PesoImballo = ParseDouble(row.Field<string>(StringTable.GetParameterName(970434)));

                            // When the packing-volume column is missing, the stored VolumeImballo
                            // is compared against the volume cell, the same fallback used for new
                            // articles.
                            changed = changed || articolo.VolumeImballo != ParseDouble(row.Field<string>(StringTable.GetParameterName(packingVolumeColumn)));
                            articolo.VolumeImballo = ParseDouble(row.Field<string>(StringTable.GetParameterName(packingVolumeColumn)));

                            // The value is truncated before the comparison. A 30-character cell
                            // whose first 25 characters equal the stored CodPnc therefore does not
                            // count as a change.
                            string codPnc = string.IsNullOrEmpty(row.Field<string>(StringTable.GetParameterName(1036787))) || row.Field<string>(StringTable.GetParameterName(1036787)).Length <= 25
                                ? row.Field<string>(StringTable.GetParameterName(1036787))
                                : row.Field<string>(StringTable.GetParameterName(1036787)).Substring(0, 25);
                            changed = changed || articolo.CodPnc != codPnc;
                            articolo.CodPnc = codPnc;

                            // The photo and drawing values are compared exactly as read. A DBNull
                            // cell yields null, so a stored empty string against an empty cell
                            // counts as a change.
                            changed = changed || articolo.Filephoto != row.Field<string>(StringTable.GetParameterName(1036810));
                            articolo.Filephoto = row.Field<string>(StringTable.GetParameterName(1036810));

                            changed = changed || articolo.Filedwg != row.Field<string>(StringTable.GetParameterName(929386));
                            articolo.Filedwg = row.Field<string>(StringTable.GetParameterName(929386));

                            var fileRfa = table.Columns.Contains(StringTable.GetParameterName(1036741))
                                ? row.Field<string>(StringTable.GetParameterName(1036741))
                                : "";

                            var rfaTypeName =
                                "";

                            // An empty or missing RFA cell leaves the stored FileRfa and its
                            // configuration untouched and does not set changed.
                            if (string.IsNullOrEmpty(fileRfa))
                            {
                                fileRfa =
                                    null;
                            }
                            else if (fileRfa.Contains(','))
                            {
                                var rfaParts = string.IsNullOrWhiteSpace(fileRfa) ? null :
                                    fileRfa.Split(',');

                                if (rfaParts != null)
                                {
                                    fileRfa = rfaParts[0];
                                    rfaTypeName = rfaParts[1];
                                }
                                else
                                {
                                    fileRfa = null;
                                }
                                changed = changed || articolo.FileRfa != fileRfa;
                                articolo.FileRfa =
                                    fileRfa;

                                // When the article has no configuration object, the left side
                                // evaluates to null, and null never equals the string from Split.
                                // For example, a stored null configuration with the cell "a,"
                                // compares null with "" and sets changed.
                                changed = changed || articolo.FileRfaConfigurationObject?.TypeName != rfaTypeName;

                                if (articolo.FileRfaConfigurationObject == null)
                                {
                                    articolo.FileRfaConfigurationObject = new FileRfaConfiguration();
                                }
                                // In the comma case TypeName is always overwritten, even with an
                                // empty string when nothing follows the comma.
                                articolo.FileRfaConfigurationObject
                                    .TypeName = rfaTypeName;
                            }
                            else
                            {
                                // Without a comma, only FileRfa is compared and replaced, and an
                                // existing configuration object is left as it was.
                                if (string.IsNullOrEmpty(fileRfa))
                                    fileRfa = null;

                                changed = changed || articolo.FileRfa != fileRfa;
                                articolo.FileRfa = fileRfa;
                            }

                            // newTipoAccessorio stays null unless the cell parses as an integer. A
                            // blank or non-numeric cell therefore clears a stored accessory type
                            // and counts as a change.
                            Nullable<TipoAccessorio> newTipoAccessorio = null;

                            var paTipoAccessorio = 0;
                            if (table.Columns.Contains(StringTable.GetParameterName(1036821)))
                            {
                                if (!string.IsNullOrWhiteSpace(row.Field<string>(StringTable.GetParameterName(1036821))))
                                {
                                    if (Int32.TryParse(row.Field<string>(StringTable.GetParameterName(1036821)), out paTipoAccessorio))
                                    {
                                        newTipoAccessorio = (TipoAccessorio)paTipoAccessorio;
                                    }
                                }
                            }
                            changed = changed || articolo.TipoAccessorio != newTipoAccessorio;
                            articolo.TipoAccessorio = newTipoAccessorio;

                            // The supplier and the version below are assigned to every existing
                            // article. The article still reaches the exchange list only when
                            // changed is true.
                            articolo.RifFornitore_Id = supplier?.Id;

                            articolo.LastUpdateVersion = brand.LastUpdateVersion + 1;

                            if (changed)
                            {
                                CurrentExchange.Articolo.Lista.Add(articolo);
                            }

                            #endregion
                        }

                        // Block synchronisation runs for every processed article, new or existing,
                        // changed or not, and its return value is added to errorCount. An
                        // exception inside it is caught by this row's catch.
                        errorCount += SyncArticoloBlocks(rowsByGroup, articolo,
                            brand, blocksByArticle, hasFileRfaColumn, threadId);
                    }
                    catch (Exception ex)
                    {
                        // A failing row is logged with its rowNumber under ErrorID 5155 and
                        // counted, and the loop continues with the next row. If the exception came
                        // after the article was added to the exchange list, the article stays in
                        // the list.
                        new DataExchangeWriteLog(threadId)
                        {
                            ProcessName = StringTable.GetParameterName(1026961),
                            RowNumber = rowNumber,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                        if (threadId.HasValue)
                        {
                            new DataExchangeWriteLog(threadId, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(1025227),
                                ErrorID = 5155,
                                RowNumber = rowNumber,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        }
                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(1025227),
                            ErrorID = 5155,
                            RowNumber = rowNumber,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                        errorCount++;
                    }
                }


                // The deletion pass has its own try, so a failure there is logged as 5177 without
                // affecting the articles the first pass already queued.
                try
                {
                    // --- Articoli assenti nella sorgente nuova -> CANCELLATO ---
                    HashSet<string> sourceCodes = new HashSet<string>();

                    // The set of codes is rebuilt from every row, using the same 50-character
                    // truncation so the keys compare with Codice. Unlike the first pass, it
                    // includes rows that failed or repeated a code. An article whose row threw an
                    // error is therefore not marked cancelled. Null cells are skipped, and empty
                    // cells add an empty string.
                    foreach (DataRow rowNew in table.Rows)
                    {
                        string chiaveFile = rowNew.Field<string>(StringTable.GetParameterName(6454));
                        if (chiaveFile == null)
                        {
                            continue;
                        }
                        bool added = sourceCodes.Add(chiaveFile.Length > 50 ? chiaveFile.Substring(0, 50) : chiaveFile);
                    }

                    // Trova articoli Type=0 assenti nel file sorgente nuovo
                    foreach (var kvp in existingArticles)
                    {
                        // kvp.Key dovrebbe essere la chiave usata in existingArticles (Codice)
                        if (!sourceCodes.Contains(kvp.Key))
                        {
                            // marca come CANCELLATO in cache
                            kvp.Value.Status = Stato.Cancellato;
                            // The detached cached article is changed directly and queued with the
                            // new version. The dictionary holds the brand's articles of every
                            // status, so an article already cancelled is queued again with the new
                            // version.
                            kvp.Value.LastUpdateVersion = brand.LastUpdateVersion + 1;

                            CurrentExchange.Articolo.Lista.Add(kvp.Value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    new DataExchangeWriteLog(threadId)
                    {
                        ProcessName = StringTable.GetParameterName(1026961),
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                    if (threadId.HasValue)
                    {
                        new DataExchangeWriteLog(threadId, null, true)
                        {
                            ProcessName = StringTable.GetParameterName(1025227),
                            ErrorID = 5177,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }
                    new DataExchangeWriteLog()
                    {
                        ProcessName = StringTable.GetParameterName(1025227),
                        ErrorID = 5177,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                    errorCount++;
                }
            }
            catch (Exception ex)
            {
                // A setup failure lands here with ErrorID 5156. In that case neither the deletion
                // pass nor any further rows run.
                new DataExchangeWriteLog(threadId)
                {
                    ProcessName = StringTable.GetParameterName(1026961),
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                if (threadId.HasValue)
                {
                    new DataExchangeWriteLog(threadId, null, true)
                    {
                        ProcessName = StringTable.GetParameterName(1025227),
                        ErrorID = 5156,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = StringTable.GetParameterName(1025227),
                    ErrorID = 5156,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                errorCount++;
            }

            // The closing log entries run whether or not an exception was caught, because both
            // catches fall through to this point.
            new DataExchangeWriteLog(threadId)
            {
                ProcessName = StringTable.GetParameterName(1026961),
                ErrorMessage = StringTable.GetParameterName(968594),
                parameters = brand.Descrizione
            }.WriteLogEntry();
            if (threadId.HasValue)
            {
                new DataExchangeWriteLog(threadId, null, true)
                {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1025060),
                    ErrorMessage = StringTable.GetParameterName(968594)
                }.WriteLogEntry();
            }
            new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = StringTable.GetParameterName(1025060),
                ErrorMessage = StringTable.GetParameterName(968594)
            }.WriteLogEntry();

            #endregion
            // The method returns 2 when any error was counted and 0 otherwise. For example, three
            // failing rows still return 2, never 1 or the count itself.
            return errorCount > 0 ? 2 : errorCount;
        }
    }
}
