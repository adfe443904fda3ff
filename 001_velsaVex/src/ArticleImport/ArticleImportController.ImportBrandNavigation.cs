/*
 * Builds a brand's navigation tree from the first table of an import DataSet and queues the
 * brand's navigation header on the current exchange. ImportBrandNavigation checks its inputs, then
 * loads or creates the header without change tracking. It groups the rows by ARTICO and passes
 * them, with a lookup of the brand's articles by code, to ProcessNavigationGroups. That method
 * walks up to three levels: for each group it creates a node through CreateArticleNavigation,
 * imports the group's rows through ImportNavigationRows, and recurses into sub-groups with the
 * imported node as parent. Errors are counted in a shared ref counter and logged through
 * DataExchangeWriteLog.
 */
using DevExpress.XtraReports.UI;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteResources;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Web;
using System.Web.Hosting;
using System.Windows.Forms;
using Path = System.IO.Path;

namespace ArticleImport {
    internal partial class ArticleImportController : DataExchangeBaseController
    {

        /// <summary>
        /// Returns 2 on invalid input or when any error was counted here or during the recursion,
        /// otherwise 0.
        /// </summary>
        internal int ImportBrandNavigation(DataSet ds, IQuoteContext db, Brand br, Guid? newId)
        {



            DataExchangeWriteLog objlog;

            // Passed by ref into ProcessNavigationGroups, so an error caught at any recursion
            // level also makes this method return 2.
            int cntErrori = 0;
            try
            {


                // On a missing brand or context, three entries (2000 start, 6033 bad parameters,
                // 20000 end) are written first to the logger built with newId and then to the
                // default logger. The method then returns 2 without touching the exchange.
                if (br == null || db == null)
                {

                    objlog = new DataExchangeWriteLog(newId, null, true);
                    objlog.ErrorID = 2000;
                    objlog.ProcessName = C.ImportDoubleSeries;
                    objlog.ErrorMessage = $"NavigazioneImport ";
                    objlog.parameters = $"{(br?.Descrizione == null ? "NULL" : br.Descrizione)}";
                    objlog.WriteLogEntry();

                    objlog = new DataExchangeWriteLog(newId, null, true);
                    objlog.ProcessName = C.ImportDoubleSeries;
                    objlog.ErrorID = 6033;
                    objlog.ErrorMessage = $"NavigazioneImport - Parametri non corretti: {br == null} - {db == null}";
                    objlog.WriteLogEntry();

                    objlog = new DataExchangeWriteLog(newId, null, true);
                    objlog.ErrorID = 20000;
                    objlog.ProcessName = C.ImportDoubleSeries;
                    objlog.ErrorMessage = $"fine processo";
                    objlog.WriteLogEntry();

                    objlog = new DataExchangeWriteLog();
                    objlog.ErrorID = 2000;
                    objlog.ProcessName = C.ImportDoubleSeries;
                    objlog.ErrorMessage = $"NavigazioneImport ";
                    objlog.parameters = $"{(br?.Descrizione == null ? "NULL" : br.Descrizione)}";
                    objlog.WriteLogEntry();

                    objlog = new DataExchangeWriteLog();
                    objlog.ProcessName = C.ImportDoubleSeries;
                    objlog.ErrorID = 6033;
                    objlog.ErrorMessage = $"NavigazioneImport - Parametri non corretti: {br == null} - {db == null}";
                    objlog.WriteLogEntry();

                    objlog = new DataExchangeWriteLog();
                    objlog.ErrorID = 20000;
                    objlog.ProcessName = C.ImportDoubleSeries;
                    objlog.ErrorMessage = $"fine processo";
                    objlog.WriteLogEntry();
                    return 2;
                }

                // AsNoTracking means the context does not track this entity, so the version update
                // below is not seen by db's change tracker. The header is carried forward only by
                // adding it to CurrentExchange.
                NavigazioneTestata newNavigazioneTestata = db.NavigazioniTestate
                .AsNoTracking()
                .FirstOrDefault(m => m.Brand_Id == br.Id);

                if (newNavigazioneTestata == null)
                {
                    newNavigazioneTestata = new NavigazioneTestata
                    {
                        Id = Guid.NewGuid(),
                        Brand_Id = br.Id,
                        LastUpdateVersion = br.LastUpdateVersion
                    };
                }
                else
                {
                    // Aggiorna la versione se esiste
                    newNavigazioneTestata.LastUpdateVersion = br.LastUpdateVersion;
                }

                // Aggiungi la testata all'elenco indipendentemente dal fatto che esista o sia nuova
                CurrentExchange.NavigazioneTestata.Lista.Add(newNavigazioneTestata);

                // Creiamo dei dizionari per una consultazioni veloce.                
                DataTable dtNavigazioni = ds.Tables[0];

                //processa prima home-prodotto e poi home-prodotto-articolo
                var gruppiFiltrati = dtNavigazioni.AsEnumerable()
                    .GroupBy(row => row.Field<string>("ARTICO"))  // Raggruppa per articolo
                    .OrderBy(g => g.Key)                          // Ordina per articolo
                    .ToList();

                // Groups whose ARTICO is empty or null are dropped.
                gruppiFiltrati.RemoveAll(m => string.IsNullOrEmpty(m.Key));
                // After the ascending sort by ARTICO the list is reversed, so groups are processed
                // in descending code order, e.g. "B20", then "B10", then "A05".
                gruppiFiltrati.Reverse();


                // ToDictionary throws if two articles share a CodArticolo, because Distinct
                // compares whole rows, not codes. That exception lands in the catch below as one
                // error with code 6034, and ProcessNavigationGroups is then never called.
                IDictionary<string, Articolo> dizArticoli = db.Articoli
                    .AsNoTracking()
                    .Distinct() // Optional: Removes duplicates if needed //
                    .Where(m => m.RifBrand_Id == br.Id && m.Type == TipoArticolo.Articolo)
                    .ToDictionary(m => m.CodArticolo, m => m);

                //Processo dedicato a riempire le colonne parent per la csotruzione dell'albero
                ProcessNavigationGroups(gruppiFiltrati, ds, dtNavigazioni, CurrentExchange, newNavigazioneTestata, db, br.LastUpdateVersion.GetValueOrDefault(), dizArticoli, 1, null, null, ref cntErrori, newId);



            }
            catch (Exception ex)
            {
                // Any exception, including one from building the dictionary, ends the import for
                // this brand. It is logged under 6034 to the newId logger when an id is given, and
                // always to the default logger.
                cntErrori++;
                if (newId != null)
                {
                    objlog = new DataExchangeWriteLog(newId, null, true);
                    objlog.ProcessName = C.ImportDoubleSeries;
                    objlog.ErrorID = 6034;
                    objlog.ErrorMessage = ex.Message;
                    objlog.WriteLogEntry();
                }
                objlog = new DataExchangeWriteLog();
                objlog.ProcessName = C.ImportDoubleSeries;
                objlog.ErrorID = 6034;
                objlog.ErrorMessage = ex.Message;
                objlog.WriteLogEntry();
            }
            // The end entry 20000 is written on both the success and the failure path.
            if (newId != null)
            {
                objlog = new DataExchangeWriteLog(newId, null, true);
                objlog.ProcessName = C.ImportDoubleSeries;
                objlog.ErrorID = 20000;
                objlog.ErrorMessage = $"fine processo";
                objlog.WriteLogEntry();
            }
            objlog = new DataExchangeWriteLog();
            objlog.ProcessName = C.ImportDoubleSeries;
            objlog.ErrorID = 20000;
            objlog.ErrorMessage = $"fine processo";
            objlog.WriteLogEntry();
            // Callers see only 0 or 2; the actual number of errors is not returned.
            if (cntErrori > 0)
            {
                return 2;
            }
            else
            return cntErrori;
        }


        /// <summary>
        /// Metodo per la costruzione ricorsiva dell'albero di navigazione.
        /// </summary>
        /// <param name="gruppiFiltrati">elenco delle righe di navigazione raggruppate per articolo</param>
        /// <param name="ds"></param>
        /// <param name="dtNavigazioni">tabella di navigazione</param>
        /// <param name="dataExchange"></param>
        /// <param name="navigazioneTestata"></param>
        /// <param name="db">iquote context</param>
        /// <param name="idDati">versione di aggiornamento del brand</param>
        /// <param name="dizArticoli"></param>
        /// <param name="livello">livello di ricorsione (1=sub categoria, 2=prodotto)</param>
        /// <param name="precNavigazione"></param>
        /// <param name="parent"></param>
        /// <param name="cntErrori"></param>
        ///  <param name="newId"></param>
        private void ProcessNavigationGroups(List<IGrouping<string, DataRow>> gruppiFiltrati, DataSet ds, DataTable dtNavigazioni, velsaVex.DataExchange.DataExchange dataExchange, NavigazioneTestata navigazioneTestata, IQuoteContext db, int idDati, IDictionary<string, Articolo> dizArticoli, int livello, Navigazione precNavigazione, Navigazione parent, ref int cntErrori, Guid? newId)
        {

            try
            {
                // currparent carries over between iterations. Each group's new node becomes the
                // parent passed to CreateArticleNavigation for the next group at the same level.
                // When creation returns null, the previous parent is kept.
                Navigazione currparent = parent;
                foreach (var gruppo in gruppiFiltrati)
                {

                    Navigazione newParent = CreateArticleNavigation(precNavigazione, currparent, navigazioneTestata, gruppo.FirstOrDefault(), idDati, db, livello, ref cntErrori, ds, newId);
                    if (newParent == null)
                    {
                        newParent = currparent;
                    }

                    currparent = newParent;

                    List<DataRow> gruppoConFiltro = null;
                    var fieldPrefix = "";
                    var fieldPrefix_LBC = "";
                    // The level picks the columns. At level 1, rows are matched on CODFAM with an
                    // empty ARTICO and sub-grouped by ARTICO. At level 2, rows are matched on
                    // ARTICO with an empty ID_PARENT and sub-grouped by ID_PARENT. At level 3 both
                    // prefixes stay empty and only the group's own rows are used.
                    if (livello == 1)
                    {
                        fieldPrefix = "CODFAM";
                        fieldPrefix_LBC = "ARTICO";
                    }
                    else if (livello == 2)
                    {
                        fieldPrefix = "ARTICO";
                        fieldPrefix_LBC = "ID_PARENT";
                    }

                    if (livello<3)
                    {

                        // In DataTable.Select, LIKE '%key' is a suffix match, and single quotes
                        // are doubled to keep the expression valid. For example, key "O'NE"
                        // becomes 'O''NE', and key "123" matches CODFAM "123" and "A123" but not
                        // "1234".
                        gruppoConFiltro = dtNavigazioni.Select($"{fieldPrefix} LIKE '%{gruppo.Key?.Replace("'", "''")}' AND ({fieldPrefix_LBC} = '' OR {fieldPrefix_LBC} IS NULL)").ToList();
                    }
                    else
                        {
                        gruppoConFiltro = gruppo.Select(m => m).ToList();
                    }
                    // Rows are handed to ImportNavigationRows in the reverse of the order that
                    // Select or the group returned them.
                    gruppoConFiltro.Reverse();


                    Navigazione Navigazione = null;


                    // The node returned here becomes the parent for the next level's recursion,
                    // while currparent is passed as precNavigazione.
                    Navigazione = ImportNavigationRows(gruppoConFiltro, dizArticoli, dataExchange, currparent, idDati, navigazioneTestata, ref cntErrori, newId);

                    ///recupero in automatico series e collezioni
                    if (livello < 3)
                    {
                        // CopyToDataTable throws when no row matches. The catch below then counts
                        // one error, and the remaining groups at this level are skipped.
                        DataTable dtProdotti = dtNavigazioni.Select($"{fieldPrefix} LIKE '%{gruppo.Key?.Replace("'", "''")}'").CopyToDataTable();
                        // livello is raised only for the recursive call and lowered again
                        // afterwards, so the next group at this level keeps its own column choice.
                        livello = livello + 1;
                        var gruppiFiltratiProdotti = gruppo.GroupBy(row => row.Field<string>(fieldPrefix_LBC)).OrderBy(g => g.Key).ToList();
                        // Only empty-string keys are removed here; rows whose column is null still
                        // form a group with a null key.
                        var cntGruppiProdotti = gruppiFiltratiProdotti.RemoveAll(m => m.Key == "");
                        if (gruppiFiltratiProdotti.Count() > 0)
                        {
                            gruppiFiltratiProdotti.Reverse();
                            // The recursion receives the narrowed dtProdotti as its navigation
                            // table, so deeper Select calls search only rows that matched this
                            // group's key.
                            ProcessNavigationGroups(gruppiFiltratiProdotti, ds, dtProdotti, dataExchange, navigazioneTestata, db, idDati, dizArticoli, livello, currparent, Navigazione, ref cntErrori, newId);
                        }
                        livello = livello - 1;

                    }






                }


            }
            catch (Exception ex)
            {
                // An exception stops this call's loop but not the caller's loop. It is counted
                // through the shared ref counter and logged under 6035, to the newId logger only
                // when an id is given and always to the default logger.
                cntErrori++;
                if (newId != null)
                {
                    DataExchangeWriteLog objlog = new DataExchangeWriteLog(newId, null, true);
                    objlog.ProcessName = C.ImportDoubleSeries;
                    objlog.ErrorID = 6035;
                    objlog.ErrorMessage = ex.Message;
                    objlog.WriteLogEntry();
                }
                DataExchangeWriteLog Staticobjlog = new DataExchangeWriteLog();
                Staticobjlog.ProcessName = C.ImportDoubleSeries;
                Staticobjlog.ErrorID = 6035;
                Staticobjlog.ErrorMessage = ex.Message;
                Staticobjlog.WriteLogEntry();
            }

        }


    }
}
