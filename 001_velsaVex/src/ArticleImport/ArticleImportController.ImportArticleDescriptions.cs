/*
 * Imports per-language article descriptions for one brand from the tables of a DataSet into the
 * cached description list. It first loads the brand's articles from the context once. It then
 * walks each table, picks a language code and column names from the table name, and resolves the
 * language from cached data. For each row it finds the article (cache first, then the loaded
 * dictionary) and any stored description for that article and language. New descriptions that have
 * text, and stored ones whose fields differ, are added to CachedData.ArticoloDescrizione.Lista and
 * stamped with the brand's LastUpdateVersion; nothing is saved through the context here.
 */
using velsaVex.Controllers;
using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace ArticleImport
{
    internal partial class ArticleImportController : velsaVex.DataExchange.DataExchangeBaseController
    {
        internal int ImportArticleDescriptions(DataSet dataSet, Brand brand, IQuoteContext context, Guid? exchangeId)
        {
            // Guard clause: with no brand or context nothing can be resolved. The method writes
            // log entries both scoped to the exchange and unscoped, then returns 2 before any data
            // access.
            if (brand == null || context == null)
            {
                new DataExchangeWriteLog(exchangeId)
                {
                    ErrorID = 2000,
                    ProcessName = StringTable.GetParameterName(1025316),
                    ErrorMessage = StringTable.GetParameterName(968555),
                    parameters = (brand?.Descrizione ?? StringTable.GetParameterName(932553)) + StringTable.GetParameterName(1049810)
                }.WriteLogEntry();

                new DataExchangeWriteLog(exchangeId)
                {
                    ProcessName = StringTable.GetParameterName(1025316),
                    ErrorID = 6027,
                    ErrorMessage = StringTable.GetParameterName(1016905) + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString()
                };

                new DataExchangeWriteLog(exchangeId)
                {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1025316),
                    ErrorMessage = StringTable.GetParameterName(968594)
                }.WriteLogEntry();

                new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = StringTable.GetParameterName(1025316),
                    ErrorMessage = StringTable.GetParameterName(968555),
                    parameters = (brand?.Descrizione ?? StringTable.GetParameterName(932553)) + StringTable.GetParameterName(1049810)
                }.WriteLogEntry();

                new DataExchangeWriteLog()
                {
                    ProcessName = StringTable.GetParameterName(1025316),
                    ErrorID = 6027,
                    ErrorMessage = StringTable.GetParameterName(1016905) + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString()
                };

                new DataExchangeWriteLog()
                {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1025316),
                    ErrorMessage = StringTable.GetParameterName(968594)
                }.WriteLogEntry();

                return 2;
            }
            // Past the guard, brand is non-null, so its Descrizione can be read for the start
            // message; main progress is reset to 0.
            ThreadManagerController.LogThreadError(exchangeId, StringTable.GetParameterName(1018605) + brand.Descrizione + StringTable.GetParameterName(944260));
            ThreadManagerController.UpdateMainProgress(exchangeId, 0);
            // Loaded once per call without change tracking, limited to this brand's plain articles
            // and keyed by Codice. ToDictionary throws if two such articles share a code or one
            // has a null code, and because this runs outside the per-row try block, the whole call
            // fails instead of returning a code.
            var articlesByCode = context.Articoli
                .AsNoTracking()
                .Where(a => a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)
                .ToDictionary(d => d.Codice, d => d);
            int errorCount = 0;
            foreach (DataTable table in dataSet.Tables)
            {
                // Tables whose upper-cased name contains either of these markers are skipped
                // entirely and produce no log entry.
                if (table.TableName.ToUpper().Contains(StringTable.GetParameterName(1050258))) continue;
                if (table.TableName.ToUpper().Contains(StringTable.GetParameterName(1050267))) continue;

                // Counted per table and incremented before each row is processed, so the first row
                // is 1; it appears only in error log entries.
                int rowNumber = 0;
                // These defaults hold for any table whose name matches none of the markers below.
                string languageCode = StringTable.GetParameterName(929709);
                string codeColumn = StringTable.GetParameterName(6454);
                string shortDescriptionColumn = StringTable.GetParameterName(1028314);
                string fullDescriptionColumn = StringTable.GetParameterName(8879);
                string fileColumn = StringTable.GetParameterName(1050282);

                // Markers are tested in this order against the upper-cased name and the first hit
                // wins, so a name containing two markers takes the earlier branch. Only the first
                // two branches change the column names; the rest change only the language code.
                if (table.TableName.ToUpper().Contains(StringTable.GetParameterName(1050309)))
                {
                    languageCode = StringTable.GetParameterName(918253);
                    codeColumn = StringTable.GetParameterName(1050322);
                    shortDescriptionColumn = StringTable.GetParameterName(1050335);
                    fullDescriptionColumn = StringTable.GetParameterName(1050370);
                    fileColumn = StringTable.GetParameterName(1050393);
                }
                else if (table.TableName.ToUpper().Contains(StringTable.GetParameterName(1038683)))
                {
                    languageCode = StringTable.GetParameterName(918264);
                    codeColumn = StringTable.GetParameterName(1050420);
                    shortDescriptionColumn = StringTable.GetParameterName(1050439);
                    fullDescriptionColumn = StringTable.GetParameterName(8879);
                    fileColumn = StringTable.GetParameterName(1050474);
                }
                else if (table.TableName.ToUpper().Contains(StringTable.GetParameterName(1038665)))
                {
                    languageCode = StringTable.GetParameterName(918209);
                }
                else if (table.TableName.ToUpper().Contains(StringTable.GetParameterName(1050505)))
                {
                    languageCode = StringTable.GetParameterName(1050514);
                }
                else if (table.TableName.ToUpper().Contains(StringTable.GetParameterName(1050525)))
                {
                    languageCode = StringTable.GetParameterName(1026816);
                }
                else if (table.TableName.ToUpper().Contains(StringTable.GetParameterName(1050534)))
                {
                    languageCode = StringTable.GetParameterName(918220);
                }
                else if (table.TableName.ToUpper().Contains(StringTable.GetParameterName(1050543)))
                {
                    languageCode = StringTable.GetParameterName(1050552);
                }

                // Exact match on Sigla among cached languages; a code with different casing finds
                // nothing.
                Lingua language = CachedData.Lingua.Lista.FirstOrDefault(l => l.Sigla == languageCode);

                // An unknown language skips the whole table with one log entry, and its rows are
                // not added to errorCount.
                if (language == null)
                {
                    new DataExchangeWriteLog(exchangeId)
                    {
                        ProcessName = StringTable.GetParameterName(1025316),
                        ErrorMessage = string.Format(StringTable.GetParameterName(1050559), languageCode, table.TableName)
                    }.WriteLogEntry();
                    continue;
                }

                foreach (DataRow row in table.Rows)
                {
                    rowNumber++;
                    // Each row is handled in its own try block, so a failing row is logged and
                    // counted without stopping the remaining rows or tables.
                    try
                    {

                        // The cached article list is searched first, and that search is not
                        // limited to this brand. Only if it misses is the brand dictionary
                        // consulted. A null code makes TryGetValue throw ArgumentNullException,
                        // which the catch below counts as a row error.
                        var article = CachedData.Articolo.Lista.FirstOrDefault(a => a.Codice == row.Field<string>(codeColumn));
                        if (article == null)
                        {
                            if (!articlesByCode.TryGetValue(row.Field<string>(codeColumn), out article) || article == null)
                            {
                                throw new Exception(string.Format(StringTable.GetParameterName(1025387), row.Field<string>(codeColumn)));
                            }
                        }

                        // One query per row. AsNoTracking means the returned entity is not
                        // attached to the context, so edits to it only take effect through the
                        // cache list it may be added to.
                        var description = context.ArticoliDescrizione.AsNoTracking().Where(a => a.RifArticolo_Id == article.Id && a.RifLanguage_Id == language.Id).FirstOrDefault();
                        if (description == null)
                        {
                            description = new ArticoloDescrizione()
                            {
                                DescrizBreve = row.Field<string>(shortDescriptionColumn),
                                DescrizCompleta = row.Field<string>(fullDescriptionColumn),
                                Filetechnics = row.Field<string>(fileColumn),
                                Status = article.Status,
                                Dataupdate = DateTime.UtcNow,
                                RifLanguage_Id = language.Id,
                                RifArticolo_Id = article.Id,
                                Id = Guid.NewGuid()
                            };
                            description.LastUpdateVersion = brand.LastUpdateVersion;

                            // A new description is kept only if it has a short or a full text. A
                            // row carrying only a file value is dropped silently and is not
                            // counted as an error.
                            if (!string.IsNullOrEmpty(description.DescrizBreve) || !string.IsNullOrEmpty(description.DescrizCompleta))
                            {
                                CachedData.ArticoloDescrizione.Lista.Add(description);
                            }
                        }
                        else
                        {
                            // changed becomes true if any field differs. A null stored value
                            // always counts as a change, even when the row value is also null.
                            bool changed = false;
                            // Only the short description is compared ignoring case: stored "Bolt"
                            // against row "BOLT" is no change, though the row's casing is still
                            // written back.
                            changed |= description.DescrizBreve == null
                                        || !description.DescrizBreve.Equals(row.Field<string>(shortDescriptionColumn), StringComparison.OrdinalIgnoreCase);
                            description.DescrizBreve = row.Field<string>(shortDescriptionColumn);

                            // This comparison and the file comparison are case-sensitive. For
                            // example, stored "x" against a null row value gives Equals false, so
                            // the row counts as changed.
                            changed |= description.DescrizCompleta == null
                                        || !description.DescrizCompleta.Equals(row.Field<string>(fullDescriptionColumn));
                            description.DescrizCompleta = row.Field<string>(fullDescriptionColumn);

                            changed |= description.Filetechnics == null
                                        || !description.Filetechnics.Equals(row.Field<string>(fileColumn));
                            description.Filetechnics = row.Field<string>(fileColumn);

                            // Status is not taken from the row. It is copied from the resolved
                            // article, so a status change on the article marks the description
                            // changed.
                            changed |= description.Status != article.Status;
                            description.Status = article.Status;

                            // Set even when nothing changed, but an unchanged description is not
                            // added anywhere, so that timestamp is discarded with the untracked
                            // object.
                            description.Dataupdate = DateTime.UtcNow;

                            // Only changed descriptions receive the brand's LastUpdateVersion and
                            // join the cache list.
                            if (changed)
                            {
                                description.LastUpdateVersion = brand.LastUpdateVersion;
                                CachedData.ArticoloDescrizione.Lista.Add(description);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Row errors are logged under the exchange when an id exists. An unscoped
                        // entry is also written for every failing row, and errorCount counts each
                        // one.
                        if (exchangeId.HasValue)
                        {
                            new DataExchangeWriteLog(exchangeId)
                            {
                                ProcessName = string.Format(StringTable.GetParameterName(1049879), table.TableName),
                                ErrorID = 6028,
                                RowNumber = rowNumber,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();
                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = string.Format(StringTable.GetParameterName(1049879), table.TableName),
                            ErrorID = 6028,
                            RowNumber = rowNumber,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                        errorCount++;
                        continue;
                    }
                }
            }
            // Completion entries are written only after all tables are processed, scoped when an
            // id exists and always unscoped.
            if (exchangeId.HasValue)
            {
                new DataExchangeWriteLog(exchangeId)
                {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1025316),
                    ErrorMessage = StringTable.GetParameterName(968594)
                }.WriteLogEntry();
            }

            new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = StringTable.GetParameterName(1025316),
                ErrorMessage = StringTable.GetParameterName(968594)
            }.WriteLogEntry();

            // Collapses the count into a status: 0 when every row succeeded and 1 when at least
            // one row failed, e.g. 5 failures return 1. Together with the guard's 2, the method
            // yields 0, 1 or 2.
            return errorCount > 0 ? 1 : errorCount;
        }
    }
}
