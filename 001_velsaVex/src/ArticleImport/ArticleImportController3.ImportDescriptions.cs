/*
 * Imports article descriptions for one brand from a table of rows, one article code per row with
 * per-language description columns. Each row's article is resolved from the shared article cache
 * list or from a dictionary of the brand's articles. The row's descriptions are compared with
 * stored records, and new or changed records are queued in CachedData.ArticoloDescrizione.Lista.
 * When the article code changes between rows, stored descriptions of the previous article in
 * languages the import did not touch are queued as deleted. Failures are logged and counted, and
 * the method returns 0 on full success or 2 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange.Lapis;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleImportController3 : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Relies on rows for one article being next to each other: the set of touched languages is
        /// kept only while consecutive rows resolve to the same article. Nothing is saved through
        /// context here; the only output besides logs is what is added to
        /// CachedData.ArticoloDescrizione.Lista.
        /// </summary>
        internal int ImportDescriptions(
          DataTable dataTable,
          IQuoteContext context,
          Brand brand,
          Guid? processId)
        {
            BrandScope2 brandScope = new BrandScope2() { Brand2 = brand };
            // A missing brand or context stops the import before any row is read, and returns 2,
            // the same code used when rows fail.
            if (brandScope.Brand2 == null || context == null)
            {
                // In this branch both log forms are written whether or not processId has a value,
                // unlike the logging further down.
                velsaVex.DataExchange.DataExchangeWriteLog exchangeWriteLog = new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true);
                exchangeWriteLog.ErrorID = 2000;
                exchangeWriteLog.ProcessName = StringTable.GetParameterName(1025316);
                exchangeWriteLog.ErrorMessage = StringTable.GetParameterName(968555);
                exchangeWriteLog.parameters = (brandScope.Brand2?.Descrizione == null ? StringTable.GetParameterName(932553) : brandScope.Brand2.Descrizione);
                exchangeWriteLog.Write();
                velsaVex.DataExchange.DataExchangeWriteLog exchangeWriteLog2 = new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true);
                exchangeWriteLog2.ProcessName = StringTable.GetParameterName(1025316);
                exchangeWriteLog2.ErrorID = 5391;
                exchangeWriteLog2.ErrorMessage = StringTable.GetParameterName(1016905) + (brandScope.Brand2 == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString();
                new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true)
                {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1025316),
                    ErrorMessage = StringTable.GetParameterName(968594)
                }.Write();
                velsaVex.DataExchange.DataExchangeWriteLog exchangeWriteLog3 = new velsaVex.DataExchange.DataExchangeWriteLog();
                exchangeWriteLog3.ErrorID = 2000;
                exchangeWriteLog3.ProcessName = StringTable.GetParameterName(1025316);
                exchangeWriteLog3.ErrorMessage = StringTable.GetParameterName(968555);
                exchangeWriteLog3.parameters = (brandScope.Brand2?.Descrizione == null ? StringTable.GetParameterName(932553) : brandScope.Brand2.Descrizione);
                exchangeWriteLog3.Write();
                velsaVex.DataExchange.DataExchangeWriteLog exchangeWriteLog4 = new velsaVex.DataExchange.DataExchangeWriteLog();
                exchangeWriteLog4.ProcessName = StringTable.GetParameterName(1025316);
                exchangeWriteLog4.ErrorID = 5391;
                exchangeWriteLog4.ErrorMessage = StringTable.GetParameterName(1016905) + (brandScope.Brand2 == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString();
                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ErrorID = 20000,
                    ProcessName = StringTable.GetParameterName(1025316),
                    ErrorMessage = StringTable.GetParameterName(968594)
                }.Write();
                // No rows are processed and nothing is queued on this path.
                return 2;
            }
            // Error counter: one per failed row plus one if the whole import fails; it decides the
            // return value at the end.
            int num1 = 0;
            try
            {
                // Holds the article whose rows are currently being read, so the method can tell
                // when the code moves on to a new article.
                ArticleScope lastCachedArticle = new ArticleScope();
                // The process-bound log entry needs a process id, so it is written only when one
                // is given; the plain entry below is always written.
                if (processId.HasValue)
                {
                    velsaVex.DataExchange.DataExchangeWriteLog exchangeWriteLog = new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true);
                    exchangeWriteLog.ErrorID = 2000;
                    exchangeWriteLog.ProcessName = StringTable.GetParameterName(1025316);
                    exchangeWriteLog.ErrorMessage = StringTable.GetParameterName(968555);
                    exchangeWriteLog.parameters = brandScope.Brand2.Descrizione;
                    exchangeWriteLog.Write();
                }
                velsaVex.DataExchange.DataExchangeWriteLog exchangeWriteLog1 = new velsaVex.DataExchange.DataExchangeWriteLog();
                exchangeWriteLog1.ErrorID = 2000;
                exchangeWriteLog1.ProcessName = StringTable.GetParameterName(1025316);
                exchangeWriteLog1.ErrorMessage = StringTable.GetParameterName(968555);
                exchangeWriteLog1.parameters = brandScope.Brand2.Descrizione;
                exchangeWriteLog1.Write();
                ThreadManagerController.LogThreadError(processId, StringTable.GetParameterName(1018605) + brandScope.Brand2.Descrizione + StringTable.GetParameterName(944260));
                bool exitProcess = ThreadManagerController.CheckProcess(processId, 0d);
                // Loads the brand's articles of Type 0 once, keyed by Controll, as the fallback
                // lookup for row codes. Two articles sharing a Controll value make ToDictionary
                // throw, which ends the import through the outer catch before any row is read.
                IDictionary<string, Articolo> dictionary1 = context.Articoli.Where<Articolo>(x => x.RifBrand_Id == brandScope.Brand2.Id && x.Type == 0).AsNoTracking<Articolo>().ToDictionary(x => x.Controll, x => x);
                // Row number counted from 1 and including skipped rows, so logged row numbers
                // match positions in the table.
                int num2 = 0;
                // Ids of the languages that received a description for the current article; any
                // stored description outside this set is marked deleted when the article is
                // closed.
                List<Guid> guidList = new List<Guid>();
                lastCachedArticle.Article2 = (Articolo)null;
                Articolo articolo = (Articolo)null;
                bool flag = false;
                // Each row runs inside its own try, so a failing row is logged and counted while
                // the loop goes on to the next one.
                foreach (DataRow row in dataTable.Rows)
                {
                    try
                    {
                        RowScope rowScope = new RowScope();
                        ++num2;
                        flag = false;
                        // A DBNull cell gives null, which passes the empty check below and then
                        // throws at TrimEnd, so the row is logged as an error.
                        rowScope.Code = row.Field<string>(StringTable.GetParameterName(1052170));
                        // Rows with an empty code are skipped without being counted as errors.
                        if (rowScope.Code == "")
                        {
                            continue;
                        }
                        else
                        {
                            // Only trailing spaces are removed, so leading spaces remain part of
                            // the code used for matching.
                            rowScope.Code = rowScope.Code.TrimEnd(' ');

                            // The shared cache list is searched first; the brand dictionary is
                            // used only when the cache has no match.
                            rowScope.Article2 = CachedData.Articolo.Lista.FirstOrDefault(rowScope.MatchesArticle);
                            if (rowScope.Article2 == null)
                            {
                                // Dictionary keys must match the trimmed code exactly; an unknown
                                // code throws and is counted as a failed row.
                                bool encontrado = dictionary1.TryGetValue(rowScope.Code, out rowScope.Article2);
                                if (rowScope.Article2 == null)
                                {
                                    throw new Exception(string.Format(StringTable.GetParameterName(1025387), (object)rowScope.Code));
                                }
                            }
                            articolo = rowScope.Article2;
                            // Articles are compared by reference. Repeated lookups of one code
                            // return the same instance from the cache list or the dictionary, so
                            // consecutive rows of one article do not trigger this block.
                            if (lastCachedArticle.Article2 != null && lastCachedArticle.Article2 != articolo)
                            {
                                // Closing the previous article: its stored descriptions with a
                                // non-empty short text are read fresh, untracked, from the
                                // database. For example, rows A, A, B where A's rows filled en and
                                // it: when B arrives, a stored de description of A is marked
                                // Cancellato, and with brand version 7 it gets version 8.
                                foreach (ArticoloDescrizione articoloDescrizione in context.ArticoliDescrizione.Where<ArticoloDescrizione>(x => x.RifArticolo_Id == lastCachedArticle.Article2.Id && !string.IsNullOrEmpty(x.DescrizBreve)).AsNoTracking<ArticoloDescrizione>().ToList<ArticoloDescrizione>())
                                {
                                    if (!guidList.Contains(articoloDescrizione.RifLanguage_Id.Value))
                                    {
                                        // The version is one above the brand's, or null when the
                                        // brand has none; the same rule is used for every queued
                                        // record.
                                        articoloDescrizione.LastUpdateVersion = brandScope.Brand2.LastUpdateVersion == null ? new int?() : new int?(brandScope.Brand2.LastUpdateVersion.Value + 1);
                                        articoloDescrizione.Status = new Stato?(Stato.Cancellato);
                                        CachedData.ArticoloDescrizione.Lista.Add(articoloDescrizione);
                                    }
                                }

                                // Move to the new article and start its language set empty.
                                lastCachedArticle.Article2 = articolo;
                                guidList.Clear();
                            }
                            // Only true for the first resolved row, which starts tracking without
                            // closing anything.
                            if (lastCachedArticle.Article2 == null)
                                lastCachedArticle.Article2 = articolo;
                            // Each key of languageColumns selects the columns read by
                            // GetDescriptionText, and each string in its list is a language code
                            // matched against the cached languages.
                            foreach (KeyValuePair<string, List<string>> dictionaryItem in languageColumns)
                            {
                                foreach (string tipoJsonObject in dictionaryItem.Value)
                                {
                                    LanguageScope languageScope = new LanguageScope()
                                    {
                                        Row = rowScope,
                                        LanguageCode = tipoJsonObject
                                    };

                                    DescriptionScope descriptionScope = new DescriptionScope() { Scope = languageScope };

                                    // The change flag is reset for each language, so one changed
                                    // language does not cause an unchanged one to be queued.
                                    flag = false;
                                    // A language code with no match leaves Language null, and the
                                    // query below then throws, failing the whole row.
                                    descriptionScope.Language = CachedData.Lingua.Lista.FirstOrDefault(descriptionScope.Scope.MatchesLanguage);
                                    // The stored description for this article and language, read
                                    // untracked; edits to it reach other code only through the
                                    // shared queue list.
                                    ArticoloDescrizione articoloDescrizione = context.ArticoliDescrizione.Where<ArticoloDescrizione>(x => x.RifArticolo_Id == descriptionScope.Scope.Row.Article2.Id && x.RifLanguage_Id == descriptionScope.Language.Id).AsNoTracking<ArticoloDescrizione>().FirstOrDefault<ArticoloDescrizione>();
                                    string str = GetDescriptionText(TipoDescrizione.DescrizioneBreve, row, dictionaryItem.Key, (string)null);
                                    string HTMLDescriptionForField = GetDescriptionText(TipoDescrizione.DescrizioneLunga, row, dictionaryItem.Key, (string)null);
                                    // The technical sheet text only decides whether the language
                                    // has content; it is not written to the record.
                                    string targetDescription = GetDescriptionText(TipoDescrizione.SchedaTecnica, row, dictionaryItem.Key, (string)null);
                                    // If all three texts are blank the language is left out of
                                    // guidList, so an existing description in that language is
                                    // marked deleted when the article is closed.
                                    if (!string.IsNullOrWhiteSpace(str) || !string.IsNullOrWhiteSpace(HTMLDescriptionForField) || !string.IsNullOrWhiteSpace(targetDescription))
                                    {
                                        if (articoloDescrizione == null)
                                        {
                                            // A new record takes the article's status and a fresh
                                            // Guid.
                                            articoloDescrizione = new ArticoloDescrizione()
                                            {
                                                DescrizBreve = str,
                                                DescrizCompleta = HTMLDescriptionForField,
                                                Status = descriptionScope.Scope.Row.Article2.Status,
                                                Dataupdate = new DateTime?(DateTime.UtcNow),
                                                RifLanguage_Id = new Guid?(descriptionScope.Language.Id),
                                                RifArticolo_Id = new Guid?(descriptionScope.Scope.Row.Article2.Id),
                                                Id = Guid.NewGuid()
                                            };
                                            // The language counts as touched even if the record is
                                            // not queued below.
                                            guidList.Add(descriptionScope.Language.Id);
                                            articoloDescrizione.LastUpdateVersion = brand.LastUpdateVersion == null ? new int?() : new int?(brand.LastUpdateVersion.Value + 1);
                                            // New records with an empty short text are counted as
                                            // touched but not queued.
                                            if (!articoloDescrizione.DescrizBreve.Equals(""))
                                                CachedData.ArticoloDescrizione.Lista.Add(articoloDescrizione);
                                        }
                                        else
                                        {
                                            // A null stored value always counts as a change; the
                                            // short text is compared with invariant-culture rules,
                                            // the long text with the default ordinal Equals.
                                            flag |= articoloDescrizione.DescrizBreve == null || !articoloDescrizione.DescrizBreve.Equals(str, StringComparison.InvariantCulture);
                                            articoloDescrizione.DescrizBreve = str;
                                            flag |= articoloDescrizione.DescrizCompleta == null || !articoloDescrizione.DescrizCompleta.Equals(HTMLDescriptionForField);
                                            articoloDescrizione.DescrizCompleta = HTMLDescriptionForField;
                                            // A status change on the article alone is enough to
                                            // queue an update even when the texts are equal.
                                            flag |= articoloDescrizione.Status != descriptionScope.Scope.Row.Article2.Status;
                                            articoloDescrizione.Status = descriptionScope.Scope.Row.Article2.Status;
                                            articoloDescrizione.Dataupdate = new DateTime?(DateTime.UtcNow);
                                            // An existing record counts as touched whether or not
                                            // it changed, which keeps it from being marked
                                            // deleted.
                                            guidList.Add(descriptionScope.Language.Id);
                                            // Unchanged records are not queued, so only real
                                            // differences get a new version.
                                            if (flag)
                                            {
                                                articoloDescrizione.LastUpdateVersion = brand.LastUpdateVersion == null ? new int?() : new int?(brand.LastUpdateVersion.Value + 1);
                                                CachedData.ArticoloDescrizione.Lista.Add(articoloDescrizione);
                                            }
                                        }
                                    }
                                }
                            }
                            continue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The row error carries the row number from num2, giving the position in
                        // the table.
                        if (processId.HasValue)
                        {
                            new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true)
                            {
                                ProcessName = StringTable.GetParameterName(1025450),
                                ErrorID = 5379,
                                RowNumber = new int?(num2),
                                ErrorMessage = ex.Message
                            }.Write();
                        }
                        new velsaVex.DataExchange.DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(1025450),
                            ErrorID = 5379,
                            RowNumber = new int?(num2),
                            ErrorMessage = ex.Message
                        }.Write();
                        // Each failed row adds one error, and any error makes the final result 2.
                        ++num1;
                        continue;
                    }
                }
                // The last article is closed the same way once all rows have been read.
                if (lastCachedArticle.Article2 != null)
                {
                    // Stored descriptions with a non-empty short text for the last article, in
                    // languages its rows did not touch, are queued as deleted. This runs only if
                    // at least one row resolved to an article.
                    foreach (ArticoloDescrizione articoloDescrizione in context.ArticoliDescrizione.Where<ArticoloDescrizione>(x => x.RifArticolo_Id == lastCachedArticle.Article2.Id && !string.IsNullOrEmpty(x.DescrizBreve)).AsNoTracking<ArticoloDescrizione>().ToList<ArticoloDescrizione>())
                    {
                        if (!guidList.Contains(articoloDescrizione.RifLanguage_Id.Value))
                        {
                            // Same version rule as when an article is closed inside the loop.
                            articoloDescrizione.LastUpdateVersion = brandScope.Brand2.LastUpdateVersion == null ? new int?() : new int?(brandScope.Brand2.LastUpdateVersion.Value + 1);
                            articoloDescrizione.Status = new Stato?(Stato.Cancellato);
                            CachedData.ArticoloDescrizione.Lista.Add(articoloDescrizione);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached by failures outside the per-row handling, such as the dictionary load;
                // rows not yet read are then left unprocessed.
                if (processId.HasValue)
                {
                    new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true)
                    {
                        ProcessName = StringTable.GetParameterName(1025513),
                        ErrorID = 5380,
                        ErrorMessage = ex.Message
                    }.Write();
                }
                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ProcessName = StringTable.GetParameterName(1025513),
                    ErrorID = 5380,
                    ErrorMessage = ex.Message
                }.Write();
                // The outer failure adds one error so the result becomes 2, even if no row failed.
                ++num1;
            }
            // The closing log entry is written on both the success and the failure path.
            if (processId.HasValue)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog(processId, null, true)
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
            // num1 never drops below zero, so this returns 0 only when nothing failed; any count
            // of errors returns 2.
            if (num1 <= 0)
                return num1;
            return 2;
        }
    }
}
