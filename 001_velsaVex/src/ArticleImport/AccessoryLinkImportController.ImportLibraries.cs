/*
 * Writes one library file per article for a brand, built from the rows of an imported data table.
 * ImportLibraries checks its inputs, loads the exchange data, and builds lookups of the brand's
 * articles and of all links. Each row's code is matched to an article, first in the current
 * exchange list and then in the lookup. Each of seven suffixed columns that holds a value becomes
 * a line through BuildArticleLinkValue. A failing row is logged and counted without stopping the
 * others, and the method returns 0 when nothing failed or 2 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class AccessoryLinkImportController : DataExchangeBaseController
    {
        internal int ImportLibraries(DataTable dataTable, Brand brand, IQuoteContext context, Guid? logId)
        {
            // Passed by ref to BuildArticleLinkValue, so that call can raise it too; at the end
            // only whether it is above zero matters.
            int errors = 0;
            try
            {
                // When brand or context is null, the main and closing entries are written twice,
                // once under logId and once to the default log, and execution then goes on; any
                // exception raised afterwards reaches the outer catch.
                if (brand == null || context == null)
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog(logId, null, true);
                    log.ErrorID = 2000;
                    log.ProcessName = StringTable.GetParameterName(1025316);
                    log.ErrorMessage = StringTable.GetParameterName(968555);
                    log.parameters = brand?.Descrizione ?? StringTable.GetParameterName(932553);
                    log.Write();
                    DataExchangeWriteLog detailLog = new DataExchangeWriteLog(logId, null, true);
                    detailLog.ProcessName = StringTable.GetParameterName(1025316);
                    detailLog.ErrorID = 5393;
                    detailLog.ErrorMessage = StringTable.GetParameterName(1016905) + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString();
                    new DataExchangeWriteLog(logId, null, true) { ErrorID = 20000, ProcessName = StringTable.GetParameterName(1025316), ErrorMessage = StringTable.GetParameterName(968594) }.Write();
                    log = new DataExchangeWriteLog();
                    log.ErrorID = 2000;
                    log.ProcessName = StringTable.GetParameterName(1025316);
                    log.ErrorMessage = StringTable.GetParameterName(968555);
                    log.parameters = brand?.Descrizione ?? StringTable.GetParameterName(932553);
                    log.Write();
                    DataExchangeWriteLog localDetailLog = new DataExchangeWriteLog();
                    localDetailLog.ProcessName = StringTable.GetParameterName(1025316);
                    localDetailLog.ErrorID = 5393;
                    localDetailLog.ErrorMessage = StringTable.GetParameterName(1016905) + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString();
                    new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = StringTable.GetParameterName(1025316), ErrorMessage = StringTable.GetParameterName(968594) }.Write();
                }
                // Writes a trace line with the current UTC time and the brand description before
                // any data is loaded.
                new DataExchangeWriteLog().WriteTrace(string.Format(StringTable.GetParameterName(971140), DateTime.UtcNow, StringTable.GetParameterName(971267), brand.Descrizione));
                CheckContext(context);
                LoadExchangeData(context);
                // Only articles of this brand of type Articolo are candidates. ToDictionary throws on a
                // duplicate key, which aborts the whole import through the outer catch.
                IDictionary<string, Articolo> articles = context.Articoli
                    .Where(a => a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)
                    .AsNoTracking()
                    .ToDictionary(DelegateCache.articoloKeySelector ?? (DelegateCache.articoloKeySelector = new Func<Articolo, string>(DelegateCache.Selectors.GetArticoloKey)), DelegateCache.articoloSelector ?? (DelegateCache.articoloSelector = new Func<Articolo, Articolo>(DelegateCache.Selectors.SelectArticolo)));
                // Holds links of every brand, not just this one, read without tracking; a
                // duplicate key throws here and ends the whole import through the outer catch,
                // which returns 2.
                IDictionary<string, Allacciamento> links = context.Allacciamenti.AsNoTracking().ToDictionary(DelegateCache.allacciamentoKeySelector ?? (DelegateCache.allacciamentoKeySelector = new Func<Allacciamento, string>(DelegateCache.Selectors.GetAllacciamentoKey)), DelegateCache.allacciamentoSelector ?? (DelegateCache.allacciamentoSelector = new Func<Allacciamento, Allacciamento>(DelegateCache.Selectors.SelectAllacciamento)));
                // Seven suffixes, each naming one optional link column per row; each is formatted
                // into a column name in the loop below.
                List<string> suffixes = new List<string>()
                {
                    StringTable.GetParameterName(1015494),
                    StringTable.GetParameterName(1025660),
                    StringTable.GetParameterName(1025689),
                    StringTable.GetParameterName(1025710),
                    StringTable.GetParameterName(1025733),
                    StringTable.GetParameterName(1025750),
                    StringTable.GetParameterName(10258)
                };
                foreach (DataRow row in dataTable.Rows)
                {
                    try
                    {
                        LibraryRow libraryRow = new LibraryRow();
                        // Starts with a single header entry, so a count above one later means at
                        // least one link value was added.
                        List<string> lines = new List<string>() { StringTable.GetParameterName(1025767) };
                        libraryRow.Code = row.Field<string>(StringTable.GetParameterName(1025095));
                        // Rows with a null or empty code are skipped and not counted as errors.
                        if (string.IsNullOrEmpty(libraryRow.Code)) continue;
                        // Only trailing spaces are removed; the trimmed code is the key for both
                        // lookups below.
                        libraryRow.Code = libraryRow.Code.TrimEnd(new char[] { ' ' });
                        // An article in the current exchange list takes precedence over the one
                        // loaded from the database.
                        Articolo article = CurrentExchange.Articolo.Lista.Where(libraryRow.MatchesCode).FirstOrDefault();
                        if (article == null)
                        {
                            articles.TryGetValue(libraryRow.Code, out article);
                            if (article == null)
                            {
                                // Caught by the row catch below, so an unknown code costs one
                                // error and the loop moves to the next row.
                                throw new Exception(string.Format(StringTable.GetParameterName(970657), libraryRow.Code, brand.Id));
                            }
                        }
                        foreach (string suffix in suffixes)
                        {
                            if (!string.IsNullOrEmpty(row.Field<string>(string.Format(StringTable.GetParameterName(1025828), suffix))))
                            {
                                // The link lookup, the article and the running error count go in;
                                // an empty result adds no line.
                                string value = BuildArticleLinkValue(row, suffix, links, article, brand, context, ref errors, CurrentExchange);
                                if (!string.IsNullOrEmpty(value))
                                {
                                    lines.Add(value);
                                }
                            }
                        }
                        if (lines.Count > 1)
                        {
                            // Creates the brand's library folder if it is missing; an existing
                            // folder is left as it is.
                            Directory.CreateDirectory(Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(5945), brand.LibraryFolder));
                            // The file is named after the article's drawing file without its
                            // extension, and an existing file of that name is overwritten.
                            File.WriteAllLines(Path.Combine(IQuoteContext.LibPath, StringTable.GetParameterName(5945), brand.LibraryFolder, Path.GetFileNameWithoutExtension(article.Filedwg) + StringTable.GetParameterName(1017389)), lines);
                        }
                    }
                    catch (Exception ex)
                    {
                        // With a log id the row error is written twice, once under that id and
                        // once to the default log.
                        if (logId.HasValue)
                        {
                            new DataExchangeWriteLog(logId, null, true) { ProcessName = StringTable.GetParameterName(1025851), ErrorID = 5398, ErrorMessage = ex.Message }.Write();
                        }
                        new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(1025851), ErrorID = 5398, ErrorMessage = ex.Message }.Write();
                        errors++;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure outside the row loop counts as one error; files written for earlier
                // rows stay on disk.
                errors++;
            }
            // For example, three failed rows leave errors at 3 and the method returns 2; with no
            // failures it returns 0.
            if (errors <= 0) { return errors; }
            return 2;
        }
    }
}
