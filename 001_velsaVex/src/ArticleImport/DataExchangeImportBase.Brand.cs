/*
 * Imports article connections for one brand from a DataTable by resolving each selected row's
 * article code to an article, first in the cached article list and then among the brand's own
 * articles, and passing the row and a preloaded connection dictionary to ImportArticleConnection.
 * Before the loop it calls UpdateExternalIds and DisableCache on the same context. It loads the
 * brand's articles and all connections once, without change tracking, so each row needs only
 * dictionary lookups. Row failures are logged and counted instead of stopping the import, and the
 * method returns 2 if any error was counted and 0 otherwise.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    partial class ArticleDescriptionImportController
    {
        /// <summary>
        /// errorCount is passed by ref into ImportArticleConnection, so errors counted there also
        /// decide the returned status.
        /// </summary>
        internal int ImportArticles(DataTable table, Brand brand, IQuoteContext context, Guid? importId)
        {
            var errorCount = 0;
            try
            {
                // A missing brand or context is logged twice, once under importId and once without
                // an import id.
                if (brand == null || context == null)
                {
                    new DataExchangeWriteLog(importId)
                    {
                        ErrorID = 2000,
                        ProcessName = StringTable.GetParameterName(1025316),
                        ErrorMessage = StringTable.GetParameterName(968555),
                        parameters = $"{(brand?.Descrizione == null ? StringTable.GetParameterName(932553) : brand.Descrizione)}",
                    }.Write();

                    new DataExchangeWriteLog(importId)
                    {
                        ProcessName = StringTable.GetParameterName(1025316),
                        ErrorID = 5959,
                        ErrorMessage = StringTable.GetParameterName(1016905) + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString(),
                    };

                    new DataExchangeWriteLog(importId)
                    {
                        ErrorID = 20000,
                        ProcessName = StringTable.GetParameterName(1025316),
                        ErrorMessage = StringTable.GetParameterName(968594),
                    }.Write();

                    new DataExchangeWriteLog()
                    {
                        ErrorID = 2000,
                        ProcessName = StringTable.GetParameterName(1025316),
                        ErrorMessage = StringTable.GetParameterName(968555),
                        parameters = $"{(brand?.Descrizione == null ? StringTable.GetParameterName(932553) : brand.Descrizione)}",
                    }.Write();

                    new DataExchangeWriteLog()
                    {
                        ProcessName = StringTable.GetParameterName(1025316),
                        ErrorID = 5959,
                        ErrorMessage = StringTable.GetParameterName(1016905) + (brand == null).ToString() + StringTable.GetParameterName(1016936) + (context == null).ToString(),
                    };

                    new DataExchangeWriteLog()
                    {
                        ErrorID = 20000,
                        ProcessName = StringTable.GetParameterName(1025316),
                        ErrorMessage = StringTable.GetParameterName(968594),
                    }.Write();
                }

                var parentDescription = "";
                // parentDescription stays empty when the brand has no parent.
                if (brand.Parent != null)
                {
                    parentDescription = brand.Parent?.Descrizione;
                }

                // The trace line records the current UTC time and the brand description.
                new DataExchangeWriteLog().WriteTrace(string.Format(StringTable.GetParameterName(971140), DateTime.UtcNow, StringTable.GetParameterName(971267), brand.Descrizione));
                if (brand == null)
                {
                    new DataExchangeWriteLog()
                    {
                        ProcessName = StringTable.GetParameterName(20627),
                        RowNumber = -1,
                        ErrorMessage = string.Format(StringTable.GetParameterName(970006), brand.Descrizione)
                    }.Write();
                    
                    new DataExchangeWriteLog().WriteTrace(string.Format(StringTable.GetParameterName(971284), DateTime.UtcNow));
                }

                UpdateExternalIds(context);

                var cacheDisabled = DisableCache(context);

                var articles = context.Articoli;
                // Only articles of this brand with Type Articolo are loaded, keyed by CodArticolo.
                // If two of them share a code, ToDictionary throws, and the outer catch counts one
                // error and imports no rows.
                var brandArticles = (from filteredOption in articles
                              where filteredOption.RifBrand_Id == brand.Id
                                 && filteredOption.Type == TipoArticolo.Articolo
                              select filteredOption)
                    .AsNoTracking()
                    .ToDictionary(x => x.CodArticolo, x => x);

                //all relationships
                var connections = context.Allacciamenti.AsNoTracking().ToDictionary(x => x.CodAllacciamento, x => x);

                // Only rows matching the filter expression from the string table are processed.
                foreach (DataRow row in table.Select(StringTable.GetParameterName(1052845)))
                {
                    
                    try
                    {
                        var articleCode = row.Field<string>(StringTable.GetParameterName(1052746));

                        //check that there is a code
                        if (string.IsNullOrEmpty(articleCode))
                        {
                            // Rows without a code are skipped and are not counted as errors.
                            continue;
                        }
                        // Only trailing spaces are trimmed, so a padded "AB12  " matches "AB12",
                        // while a leading space would still make the lookup miss.
                        articleCode = articleCode.TrimEnd(' ');

                        // The cached list is searched first and matches on code alone, whatever
                        // the brand. The brand dictionary is used only when the cache has no
                        // match.
                        var article = CachedData.Articolo.Lista.Where(a => a.CodArticolo == articleCode).FirstOrDefault();
                        if (article == null)
                        {
                            brandArticles.TryGetValue(articleCode, out article);

                            // A code found in neither source throws, and the per-row catch counts
                            // it as an error before moving on to the next row.
                            if(article == null)
                                throw new Exception(string.Format(StringTable.GetParameterName(970657), articleCode, brand.Id));

                        }

                        var connectionResult = ImportArticleConnection(row, StringTable.GetParameterName(1015521),
                                connections, article, brand, context, ref errorCount, CurrentExchange
                            );
                    }
                    catch (Exception ex)
                    {
                        // Each row error is written under importId when one is given and always
                        // written without it, then counted, so one bad row does not stop the
                        // others.
                        if (importId.HasValue)
                        {
                            (new DataExchangeWriteLog(importId) { ProcessName = StringTable.GetParameterName(1025851), ErrorID = 5960, ErrorMessage = ex.Message }).Write();
                        }
                        (new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(1025851), ErrorID = 5960, ErrorMessage = ex.Message }).Write();

                        errorCount++;
                    }
                }
            }
            catch (Exception)
            {
                // A failure outside the row loop, such as during setup, ends the import and adds
                // one error.
                errorCount++;
            }

            // For example, three row errors return 2 and no errors return 0.
            if (errorCount > 0)
                return 2;
            else 
                return errorCount;
        }
    }
}
