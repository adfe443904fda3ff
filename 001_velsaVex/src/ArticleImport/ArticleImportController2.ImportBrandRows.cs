/*
 * Imports the rows of a DataTable for one brand, linking each row's article to connection records
 * through ImportLinkRow. It loads the brand's articles and all connection records into
 * dictionaries keyed by Codice, then walks the rows and resolves each row's code against the
 * current exchange list first and the dictionary second. Each failure is written to the database
 * log and counted in a single running total. The method returns that total as-is when it is zero
 * or less, and 2 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleImportController2 : DataExchangeBaseController
    {
        /// <summary>
        /// Returns zero when no row or setup step failed; ImportLinkRow receives the counter by
        /// reference and may also change it.
        /// </summary>
        internal int ImportBrandRows(DataTable table, Brand brand, IQuoteContext context, Guid? parentProcessId)
        {
            int result = 0;
            try
            {
                // This block only writes log entries and does not return, so execution goes on to
                // the lines below.
                if (brand == null || context == null)
                {
                    // Entries built with parentProcessId are tied to the calling process; the ones
                    // built further down without it are saved again as standalone entries.
                    DataExchangeWriteLog exceptionLog = new DataExchangeWriteLog(parentProcessId) { ErrorID = 2000, ProcessName = "E.EXPORT_ARTCOMP", ErrorMessage = "DbContext istance is null. ", parameters = brand?.Descrizione ?? "" };
                    exceptionLog.SaveToDatabase();
                    DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog(parentProcessId) { ProcessName = "E.EXPORT_ARTCOMP", ErrorID = 5959, ErrorMessage = "DB CONTEXT IS NULL => SUPPLIED: " + (brand == null) + " - CONTEXT: " + (context == null) };
                    DataExchangeWriteLog dataExchangeLogErrors = new DataExchangeWriteLog(parentProcessId) { ErrorID = 20000, ProcessName = "E.EXPORT_ARTCOMP", ErrorMessage = "DB CONTEXT IS NULL" };
                    dataExchangeLogErrors.SaveToDatabase();

                    exceptionLog = new DataExchangeWriteLog();
                    exceptionLog.ErrorID = 2000;
                    exceptionLog.ProcessName = "E.EXPORT_ARTCOMP";
                    exceptionLog.ErrorMessage = "DbContext istance is null. ";
                    exceptionLog.parameters = brand?.Descrizione ?? "";
                    exceptionLog.SaveToDatabase();
                    dataExchangeWriteLog = new DataExchangeWriteLog();
                    dataExchangeWriteLog.ProcessName = "E.EXPORT_ARTCOMP";
                    dataExchangeWriteLog.ErrorID = 5959;
                    dataExchangeWriteLog.ErrorMessage = "DB CONTEXT IS NULL => SUPPLIED: " + (brand == null) + " - CONTEXT: " + (context == null);
                    dataExchangeLogErrors = new DataExchangeWriteLog();
                    dataExchangeLogErrors.ErrorID = 20000;
                    dataExchangeLogErrors.ProcessName = "E.EXPORT_ARTCOMP";
                    dataExchangeLogErrors.ErrorMessage = "DB CONTEXT IS NULL";
                    dataExchangeLogErrors.SaveToDatabase();
                }

                // With a null brand this dereference throws, and the outer catch logs it and
                // counts one failure.
                string parentBrandDescription = brand.Parent != null ? brand.Parent.Descrizione : "";
                DataExchangeWriteLog dataExchangeWriteLog2 = new DataExchangeWriteLog();
                dataExchangeWriteLog2.WriteLine($"{DateTime.UtcNow} - BEGIN DATA COMPONENTS EXPORT - MARCHIO {brand.Descrizione} -");
                if (brand == null)
                {
                    var exceptionLog = new DataExchangeWriteLog() { ProcessName = "E.EXPORT_ARTCOMP", RowNumber = -1, ErrorMessage = $"Brand identification fails. MagazzinoVenditaId: {brand.Descrizione}" };
                    exceptionLog.SaveToDatabase();
                    DataExchangeWriteLog dataExchangeLog = new DataExchangeWriteLog();
                    dataExchangeLog.WriteLine($"{DateTime.UtcNow} - PROCESS ABORTED!  -");
                }

                // Both preparation steps run before the dictionaries are loaded and before any row
                // is read.
                PrepareImport(context);
                PrepareLinks(context);

                // Only the brand's items of type Articolo are loaded, untracked. A duplicate
                // Codice makes ToDictionary throw, and the outer catch then ends the whole import.
                var articoliDict = context.Articoli
                    .Where(x => x.RifBrand.Id == brand.Id 
                        && x.Type == TipoArticolo.Articolo)
                    .AsNoTracking()
                    .ToDictionary(b => b.Codice, b => b);

                // All connection records are loaded regardless of brand, so the same duplicate-key
                // rule applies to them.
                var allacciamentiDict = context.Allacciamenti.AsNoTracking()
                    .ToDictionary(b => b.Codice, b => b);

                // Lista delle colonne che si potrebbero leggere
                List<string> listOfColumn = new List<string>()
                {
                    "Rifmodello",
                    "Anno",
                    "TipoAllacciamento",
                    "Allacciamento",
                    "Quantita",
                    "Note",
                    "Owner"
                };

                foreach (DataRow row in table.Rows)
                {
                    try
                    {                        
                        // Rows with a null or empty Codice are skipped without being counted as
                        // failures.
                        string desArticolo = row.Field<string>("Codice");

                        if (string.IsNullOrEmpty(desArticolo))
                        {
                            continue;
                        }
                        // Only trailing spaces are removed: "AB12  " becomes "AB12", while leading
                        // spaces stay and still have to match.
                        desArticolo = desArticolo.TrimEnd(' ');

                        // Articles already in the current exchange list take priority over the
                        // ones loaded from the database.
                        Articolo o = CurrentExchange.Articolo.Lista.Where(k => k.Codice == desArticolo).FirstOrDefault();

                        if (o == null)
                        {
                            articoliDict.TryGetValue(desArticolo, out o);
                            
                            if (o == null)
                            {
                                // The throw is caught by the per-row catch, so only this row is
                                // counted as failed and the loop continues.
                                throw new Exception($"Articolo non trovato! ({desArticolo}, IDMARCA={brand.Id})");
                            }                            
                        }

                        // Iterazione su tutte le colonne
                        foreach (var c in listOfColumn)
                        {
                            // Each of the seven column names is handled separately for the same
                            // article, with the shared counter passed by reference.
                            ImportLinkRow(row, c, allacciamentiDict, o, brand, context, ref result, CurrentExchange);
                        }
                    }
                    catch (Exception ex)
                    {
                        // With a parent process the error is saved twice, once linked to the
                        // parent and once standalone; each failing row adds exactly one to the
                        // count.
                        if (parentProcessId != null)
                        {
                            var exceptionLog = new DataExchangeWriteLog(parentProcessId) { ProcessName = "E.EXPORT_ARTCOMP.PRE.1", ErrorID = 5960, ErrorMessage = ex.Message };
                            exceptionLog.SaveToDatabase();
                        }
                            
                        var exceptionLogError = new DataExchangeWriteLog() { ProcessName = "E.EXPORT_ARTCOMP.PRE.1", ErrorID = 5960, ErrorMessage = ex.Message };
                        exceptionLogError.SaveToDatabase();
                        result++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error outside the row loop, including one from setup, stops all remaining
                // rows and is logged with its full stack text.
                var exceptionLog = new DataExchangeWriteLog(parentProcessId) { ProcessName = "E.EXPORT_ARTCOMP", ErrorMessage = ex.ToString() };
                exceptionLog.SaveToDatabase();
                result++;
            }

            // A positive count collapses to 2. For example, three failed rows give a result of 3,
            // and the method returns 2.
            if (result <= 0)
                return result;

            return 2;                    
        }
    }
}
