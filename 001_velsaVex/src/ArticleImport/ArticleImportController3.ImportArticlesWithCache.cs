/*
 * Imports article rows from a DataTable for one brand. Each row's code is matched first against
 * articles already held by the current exchange, then against the brand's stored articles, and the
 * match is passed to ImportArticoloRow with a lookup of Allacciamenti keyed by trimmed Progetto. A
 * failing row is logged and counted without stopping the loop, and a failure outside the loop is
 * counted by the outer catch. The result is a status code, not a count.
 */
#pragma warning disable 1591
namespace ArticleImport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;
    using System.Web;
    using System.Web.Http;
    using velsaVex.Models;
    using velsaVex.DAL;
    
    using velsaVex.DataExchange;
    using System.Linq.Expressions;
    using System.Data.Entity;
    
    internal partial class ArticleImportController3 : global::velsaVex.DataExchange.DataExchangeBaseController
{
    internal int ImportArticles(System.Data.DataTable table,global::velsaVex.Models.Brand brand,velsaVex.DAL.IQuoteContext context,System.Nullable<System.Guid> exchangeId) 
    {
        int errors = 0;
        try
        {
#pragma warning restore 1591

            // The same two entries are written twice, once tied to exchangeId and once to the
            // general log, and execution then carries on.
            if (brand == null || context == null)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog(exchangeId) { ErrorID = 2000, ProcessName = StringTable.GetParameterName(1025316), ErrorMessage = StringTable.GetParameterName(968555), parameters = brand?.Descrizione ?? StringTable.GetParameterName(932553) }.Write();
                new velsaVex.DataExchange.DataExchangeWriteLog(exchangeId) { ErrorID = 20000, ProcessName = StringTable.GetParameterName(1025316), ErrorMessage = StringTable.GetParameterName(968594) }.Write();

                new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 2000, ProcessName = StringTable.GetParameterName(1025316), ErrorMessage = StringTable.GetParameterName(968555), parameters = brand?.Descrizione ?? StringTable.GetParameterName(932553) }.Write();
                new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 20000, ProcessName = StringTable.GetParameterName(1025316), ErrorMessage = StringTable.GetParameterName(968594) }.Write();
            }

            // The start message carries a UTC timestamp and the brand description.
            new velsaVex.DataExchange.DataExchangeWriteLog().WriteMessage(string.Format(StringTable.GetParameterName(971140), System.DateTime.UtcNow, StringTable.GetParameterName(971267), brand.Descrizione));

            if (brand == null)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(20627),    RowNumber = -1, ErrorMessage = string.Format(StringTable.GetParameterName(970006), brand.Descrizione) }.Write();
                new velsaVex.DataExchange.DataExchangeWriteLog().WriteMessage(string.Format(StringTable.GetParameterName(971284), System.DateTime.UtcNow));
            }

            InitializeCache(context);


            
            var useTrim = IsTrimEnabled(context);
            // Only Type 0 articles of this brand are loaded, untracked and keyed by Codice.
            // ToDictionary throws on a duplicate or null code, which lands in the outer catch
            // before any row is processed.
            var cachedArticoliLists = context.Articoli.Where(x => x.RifBrand_Id == brand.Id && x.Type == 0).AsNoTracking().ToDictionary(x => x.Codice, x => x);

						
            // A null Progetto becomes an empty key. Two projects that match after trimming, such
            // as "A " and "A", collide and throw ArgumentException.
            var cachedAllacciamenti = context.Allacciamenti
            .AsNoTracking().ToDictionary(x => x.Progetto == null? string.Empty: x.Progetto.Trim(), x => x);
            
            var alreadyDone = new System.Collections.Generic.List<string>();
            alreadyDone.Add(StringTable.GetParameterName(1052308));

            // DataTable.Select applies the filter expression, so only matching rows are visited.
            foreach (var dr in table.Select(StringTable.GetParameterName(1052335)))
            {
                try
                {
                    string code = dr.Field<System.String>(StringTable.GetParameterName(1052170));
                    // Rows with a null or empty code are skipped without counting an error.
                    if (string.IsNullOrEmpty(code)) continue;
                    code = code.TrimEnd(' ');

                    // Articles already in the current exchange take precedence over the database
                    // snapshot loaded above.
                    global::velsaVex.Models.Articolo oldArticolo = CurrentExchange.Articolo.Lista.FirstOrDefault(x => x.Codice == code);

                    if (oldArticolo == null)
                    {
                        cachedArticoliLists.TryGetValue(code, out oldArticolo);
                        // This exception is caught just below, so an unknown code costs one error
                        // and the loop moves on.
                        if (oldArticolo == null) throw new System.Exception(string.Format(StringTable.GetParameterName(970657), code, brand.Id));
                    }

                    // Errors are passed by ref, so ImportArticoloRow can add its own failures to
                    // the same counter.
                    ImportArticoloRow(dr, StringTable.GetParameterName(1052308), cachedAllacciamenti, oldArticolo, brand, context, ref errors, CurrentExchange);
                }
                catch (System.Exception exDetail1)
                {
                    // The exchange-specific entry is written only when an exchangeId was given.
                    // The general entry below is always written.
                    if (exchangeId != null) new velsaVex.DataExchange.DataExchangeWriteLog(exchangeId){ ProcessName = StringTable.GetParameterName(1025851), ErrorID = 5960, ErrorMessage = exDetail1.Message }.Write();
                    new velsaVex.DataExchange.DataExchangeWriteLog(){ProcessName = StringTable.GetParameterName(1025851), ErrorID = 5960, ErrorMessage = exDetail1.Message }.Write();
                    errors++;
                }
            }

            


        }
        catch (System.Exception)
        {
            errors++;
        }

        // Any number of errors collapses to 2. For example, three failed rows return 2, and a
        // clean run returns 0.
        if (errors > 0) return 2;
        else return errors;
    }
    }
}
