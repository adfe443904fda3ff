/*
 * Copies five in-memory exchange lists into the local SQL Server database and, on an ApiceServer
 * set to transfer to the cloud, into a second cloud database as well. The lists are handled in a
 * fixed order: Lingua, NavigazioneTestata, Articolo, ArticoloDescrizione, Navigazione. Each phase
 * first loads the Ids already stored, read through the IQuoteContext, so each row is routed to one
 * of two commands built by CreateCommand, and UpdateDatabase runs that command per row. A failure
 * stops the current phase and the method returns 1 without starting later phases. It also returns
 * 1 when the cloud probe never succeeds, and returns 0 only after all five phases finish cleanly.
 * Progress is reported through ThreadManagerController, and milestones are written with
 * DataExchangeWriteLog.
 */
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using iQuoteSQLiteManager;
using Newtonsoft.Json;
using System;
using System.CodeDom;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using System.Data.SqlClient;
using System.Runtime.ConstrainedExecution;
using System.Data.Entity.SqlServer;
using velsaVex.Controllers;
using System.Web.UI.WebControls;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeUpdateDb : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 0 when every phase succeeds and 1 when the cloud is unreachable or any phase
        /// records an error. Exceptions thrown outside the per-row handlers propagate to the
        /// caller, for example from opening the local connection or from the Id queries on context.
        /// </summary>
        private int UpdateAllTables(Guid? processId, bool skipProgressUpdate, IQuoteContext context)
        {
            // cntTot and cntErr are reset at the start of each phase. Only cntErr decides whether
            // the method goes on to the next phase.
            int cntTot = 0;
            int cntErr = 0;
            // This is the progress increment passed to CheckThreadCancelled after each successful
            // row. It stays 0 when there is no processId.
            double passo = 0;
            if (processId.HasValue)
            {
                var dbLingueLen = CurrentExchange.Lingua.Lista.Count;
                var dbArticoliLen = CurrentExchange.Articolo.Lista.Count;
                var dbArticoliDescrizioneLen = CurrentExchange.ArticoloDescrizione.Lista.Count;
                var dbNavigazioneTestateLen = CurrentExchange.NavigazioneTestata.Lista.Count;
                var dbNavigazioneLen = CurrentExchange.Navigazione.Lista.Count;
                var totLen = dbLingueLen + dbArticoliLen + dbArticoliDescrizioneLen + dbNavigazioneTestateLen + dbNavigazioneLen;
                // Spreads 99 units of progress over every row in the five lists. For example, 10 +
                // 50 + 40 + 5 + 95 = 200 rows gives passo = 99 / 200 = 0.495 per row. With all
                // lists empty, 1d / 0 is double division and yields positive infinity rather than
                // throwing.
                passo = (1d / totLen) * 99d;
            }
            var lg = new DataExchangeWriteLog(processId);
            lg.ProcessName = "DataExchange.Update";
            lg.ErrorID = 999999;
            lg.ErrorMessage = "Inizio del RunSync";
            lg.WriteLogError();

            // This connection is created here but opened only after the cloud check. On the early
            // return for an unreachable cloud it is never opened.
            SqlConnection cmSql = new SqlConnection(ConfigurationManager.ConnectionStrings["QuoteNetConnectionString"].ConnectionString);
            SqlConnection cmSqlCloud = null;
            // A cloud connection exists only when TipoServer is ApiceServer and TransferToCloud is
            // set. In every other case cmSqlCloud stays null, and each cloud step below is
            // skipped.
            if (IQuoteContext.TipoServer == TipoServer.ApiceServer)
            {
                if (IQuoteContext.TransferToCloud)
                {
                    cmSqlCloud = new SqlConnection(ConfigurationManager.ConnectionStrings["QuoteCloudNetConnectionString"].ConnectionString);
                    bool isConnected = false;
                    // The loop makes up to 10 attempts. Each attempt opens the connection if it is
                    // not open and then runs a probe query. The loop ends at the first attempt
                    // where the probe counts at least one row.
                    for (int i = 0; i < 10; i++)
                    {
                        // If Open fails, the probe below then runs on a closed connection and
                        // throws. That failed attempt is therefore logged twice, first as 5766 and
                        // then as 5683.
                        if (cmSqlCloud.State != System.Data.ConnectionState.Open)
                        {
                            try
                            {
                                cmSqlCloud.Open();
                            }
                            catch (Exception ex)
                            {
                                // Each failure is written once without a process id and, when
                                // processId is set, a second time under that process.
                                var lgT = new DataExchangeWriteLog();
                                lgT.ErrorID = 5766;
                                lgT.ErrorMessage = ex.Message;
                                lgT.WriteLogError();
                                if (processId != null)
                                {
                                    var lgTp = new DataExchangeWriteLog(processId);
                                    lgTp.ErrorID = 5766;
                                    lgTp.ErrorMessage = ex.Message;
                                    lgTp.WriteLogError();
                                }
                            }
                        }
                        // The probe counts BrandUsers rows with one fixed Email value. The cloud
                        // counts as reachable only when that count is above zero, so a database
                        // that answers but lacks this row still fails the check.
                        using (var cmd = new SqlCommand("SELECT COUNT(1) AS \"SampleValue\" from BrandUsers where Email = 'test@sample.example'", cmSqlCloud))
                        {
                            try
                            {
                                int cnt = 0;
                                var cntReader = cmd.ExecuteReader();
                                while (cntReader.Read())
                                {
                                    cnt = (int)cntReader["SampleValue"];
                                }
                                // Example: a probe returning 0 leaves isConnected false, and the
                                // loop moves straight to the next attempt. Attempts follow one
                                // another with no wait, so ten quick failures end the check.
                                isConnected = cnt > 0;
                                var lgT = new DataExchangeWriteLog();
                                lgT.ErrorID = 5683;
                                // The count itself is logged on every attempt, whether it is zero
                                // or not.
                                lgT.ErrorMessage = cnt.ToString();
                                lgT.WriteLogError();
                                if (isConnected)
                                {
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                var lgT = new DataExchangeWriteLog();
                                lgT.ErrorID = 5683;
                                lgT.ErrorMessage = ex.Message;
                                lgT.WriteLogError();
                                if (processId != null)
                                {
                                    var lgTp = new DataExchangeWriteLog(processId);
                                    lgTp.ErrorID = 5683;
                                    lgTp.ErrorMessage = ex.Message;
                                    lgTp.WriteLogError();
                                }
                                continue;
                            }
                        }
                    }
                    // The cloud connection is closed whether or not the probe succeeded. It is
                    // opened again inside the try below.
                    cmSqlCloud.Close();
                    // This return comes before the try block, so neither connection goes through
                    // the finally disposal on this path.
                    if (!isConnected)
                    {
                        var lgT = new DataExchangeWriteLog();
                        lgT.ErrorID = 5683;
                        lgT.ErrorMessage = "Cloud isConnected False";
                        lgT.WriteLogError();
                        if (processId != null)
                        {
                            var lgTp = new DataExchangeWriteLog(processId);
                            lgTp.ErrorID = 5683;
                            lgTp.ErrorMessage = "Cloud isConnected False";
                            lgTp.WriteLogError();
                        }
                        cmSqlCloud = null;
                        return 1;
                    }
                }
            }
            else
            {
                cmSqlCloud = null;
            }
            var lg2 = new DataExchangeWriteLog(processId);
            lg2.ProcessName = "DataExchange.Update";
            lg2.ErrorID = 999999;
            lg2.ErrorMessage = "Apro il cmSql";
            lg2.WriteLogError();
            // Both connections stay open for the whole run and are released when the method
            // leaves, whether it returns early or an exception escapes.
            cmSql.Open();
            try
            {
            // Reopens the cloud connection that the probe closed. Every cloud command in the
            // phases below needs it open.
            if (cmSqlCloud != null)
            {
                cmSqlCloud.Open();
            }
            // cmdLn and cmdLo hold CreateCommand's results with the flag true and false on the
            // local connection. cmdUslLn and cmdUlotLn hold the same pair on the cloud connection.
            // Each phase rebuilds and disposes all four.
            SqlCommand cmdLn = null;
            SqlCommand cmdLo = null;
            SqlCommand cmdUslLn = null;
            SqlCommand cmdUlotLn = null;
            cntTot = 0;
            cntErr = 0;
            // Lingua
            var LingueIds = context.Lingue.Select(x => x.Id).ToDictionary(k => k, v => v);
            if (CurrentExchange.Lingua.Lista.Count > 0)
            {
                // The commands are built from the list's first element and reused for every row of
                // the list. They are created only when the list is non-empty, which is why the
                // Dispose calls sit inside the same if.
                cmdLn = CreateCommand(CurrentExchange.Lingua.Lista.ElementAt(0), cmSql, true);
                cmdLo = CreateCommand(CurrentExchange.Lingua.Lista.ElementAt(0), cmSql, false);
                if (cmSqlCloud != null)
                {
                    cmdUslLn = CreateCommand(CurrentExchange.Lingua.Lista.ElementAt(0), cmSqlCloud, true);
                    cmdUlotLn = CreateCommand(CurrentExchange.Lingua.Lista.ElementAt(0), cmSqlCloud, false);
                }
                else
                {
                    cmdUslLn = null;
                    cmdUlotLn = null;
                }
                foreach (var tbl in CurrentExchange.Lingua.Lista)
                {
                    try
                    {
                        // Rows whose Id is already stored use the false-flag command, and new Ids
                        // use the true-flag one. Example: with stored Ids {3}, a row with Id 3
                        // goes to cmdLo and a row with Id 7 goes to cmdLn.
                        if (!UpdateDatabase(tbl, LingueIds.ContainsKey(tbl.Id) ? cmdLo : cmdLn, processId))
                        {
                            throw new Exception("Lingua: Errore in UpdateDatabase");
                        }
                        if (cmSqlCloud != null)
                        {
                            // The cloud write for a row runs right after its local write. A cloud
                            // failure therefore leaves that row written locally but not in the
                            // cloud.
                            if (!UpdateDatabase(tbl, LingueIds.ContainsKey(tbl.Id) ? cmdUlotLn : cmdUslLn, processId))
                            {
                                throw new Exception("Lingua: Errore in UpdateDatabase");
                            }
                        }
                        cntTot += 1;
                        if (!skipProgressUpdate)
                        {
                            // The return value is discarded. When skipProgressUpdate is true no
                            // progress is reported at all.
                            var resProg = ThreadManagerController.CheckThreadCancelled(processId, passo);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failing row is counted and the error is logged only when processId
                        // is set. The break then abandons the rest of the list, and rows already
                        // written stay in both databases.
                        cntTot += 1;
                        cntErr += 1;
                        if (processId != null)
                        {
                            if (!skipProgressUpdate)
                            {
                                ThreadManagerController.LogThreadError(processId, "Si sono verificati errori");
                            }
                            else
                            {
                                //Writelog
                                var lgErr = new DataExchangeWriteLog(processId);
                                lgErr.ProcessName = "Update.GUID_LINGUA";
                                lgErr.ErrorMessage = ex.Message;
                                lgErr.WriteLogError();
                            }
                        }
                        break;
                    }
                }
                cmdLn.Dispose();
                cmdLo.Dispose();
                if (cmSqlCloud != null)
                {
                    cmdUslLn.Dispose();
                    cmdUlotLn.Dispose();
                }
            }
            var lg3 = new DataExchangeWriteLog(processId);
            lg3.ProcessName = "DataExchange.Update";
            lg3.ErrorID = 999999;
            lg3.ErrorMessage = "Fine elaborazione lingue";
            lg3.WriteLogError();
            // One error is enough to skip every later phase. The finally block still disposes both
            // connections.
            if (cntErr != 0) { return 1; };
            // NavigazioneTestata
            cntTot = 0;
            cntErr = 0;
            // Only headers of the current brand are loaded. The Ids are read before the deletes
            // below, which remove child rows but not the headers, so the routing stays valid.
            var NavigazioniTestateIds = context.NavigazioniTestate.Where(x => x.Brand_Id == CurrentExchange.Brand.Id).Select(x => new { Id = x.Id }).ToDictionary(k => k.Id, v => v.Id);
            if (CurrentExchange.NavigazioneTestata.Lista.Count > 0)
            {
                cmdLn = CreateCommand(CurrentExchange.NavigazioneTestata.Lista.ElementAt(0), cmSql, true);
                cmdLo = CreateCommand(CurrentExchange.NavigazioneTestata.Lista.ElementAt(0), cmSql, false);
                if (cmSqlCloud != null)
                {
                    cmdUslLn = CreateCommand(CurrentExchange.NavigazioneTestata.Lista.ElementAt(0), cmSqlCloud, true);
                    cmdUlotLn = CreateCommand(CurrentExchange.NavigazioneTestata.Lista.ElementAt(0), cmSqlCloud, false);
                }
                else
                {
                    cmdUslLn = null;
                    cmdUlotLn = null;
                }
                foreach (var tbl in CurrentExchange.NavigazioneTestata.Lista)
                {
                    try
                    {
                        // Before each header is rewritten, its language rows, its Navigazioni and
                        // its article links are removed locally. This goes through the context's
                        // own connection rather than cmSql.
                        int resulLingDel = context.Database.ExecuteSqlCommand("Delete from NavigazioniTestateLinguas where NavigazioneTestata_Id=@p0", tbl.Id);
                        context.Database.ExecuteSqlCommand("Delete from Navigazioni where RadiceNavigazione_Id=@p0", tbl.Id);
                        context.Database.ExecuteSqlCommand("Delete from ArticoliNavigazioneTestatas where NavigazioniTestate_Id=@p0", tbl.Id);
                        if (cmSqlCloud != null)
                        {
                            // On the cloud only the article links are removed, with a 600-second
                            // command timeout.
                            using (SqlCommand cmdDel = new SqlCommand("Delete from ArticoliNavigazioneTestatas where NavigazioniTestate_Id=@Id", cmSqlCloud))
                            {
                                cmdDel.Parameters.AddWithValue("@Id", tbl.Id);
                                cmdDel.CommandTimeout = 600; // 10 minuti di timeout
                                int resulDel = cmdDel.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        //Writelog
                        var lgErr = new DataExchangeWriteLog(processId);
                        // A failed delete is logged and swallowed, and the header's UpdateDatabase
                        // below still runs.
                        lgErr.ProcessName = "Update.GUID_LINGUA";
                        lgErr.ErrorMessage = ex.Message;
                        lgErr.WriteLogError();
                    };
                    try
                    {
                        // Routing and error handling follow the same rules as the Lingua phase.
                        if (!UpdateDatabase(tbl, NavigazioniTestateIds.ContainsKey(tbl.Id) ? cmdLo : cmdLn, processId))
                        {
                            throw new Exception("NavigazioneTestata: Errore in UpdateDatabase");
                        }
                        if (cmSqlCloud != null)
                        {
                            if (!UpdateDatabase(tbl, NavigazioniTestateIds.ContainsKey(tbl.Id) ? cmdUlotLn : cmdUslLn, processId))
                            {
                                throw new Exception("NavigazioneTestata: Errore in UpdateDatabaseCloud");
                            }
                        }
                        cntTot += 1;
                        if (!skipProgressUpdate)
                        {
                            var resProg = ThreadManagerController.CheckThreadCancelled(processId, passo);
                        }
                    }
                    catch (Exception ex)
                    {
                        cntTot += 1;
                        cntErr += 1;
                        if (processId != null)
                        {
                            if (!skipProgressUpdate)
                            {
                                ThreadManagerController.LogThreadError(processId, "Si sono verificati errori");
                            }
                            else
                            {
                                //Writelog
                                var lgErr = new DataExchangeWriteLog(processId);
                                lgErr.ProcessName = "Update.GUID_LINGUA";
                                lgErr.ErrorMessage = ex.Message;
                                lgErr.WriteLogError();
                            }
                        }
                        break;
                    }
                }
                cmdLn.Dispose();
                cmdLo.Dispose();
                if (cmSqlCloud != null)
                {
                    cmdUslLn.Dispose();
                    cmdUlotLn.Dispose();
                }
            }
            var lg4 = new DataExchangeWriteLog(processId);
            lg4.ProcessName = "DataExchange.Update";
            lg4.ErrorID = 999999;
            lg4.ErrorMessage = "Fine elaborazione GUID_NAVIGAZIONETESTATA";
            lg4.WriteLogError();
            if (cntErr != 0) { return 1; };
            // Articolo
            cntTot = 0;
            cntErr = 0;
            // Only articles of the current brand whose Type, cast to int, equals 1 count as
            // already stored.
            var ArticoliIds = context.Articoli.Where(x => x.RifBrand.Id == CurrentExchange.Brand.Id && (int)x.Type == 1).Select(x => new { Id = x.Id }).ToDictionary(k => k.Id, v => v.Id);
            if (CurrentExchange.Articolo.Lista.Count > 0)
            {
                cmdLn = CreateCommand(CurrentExchange.Articolo.Lista.ElementAt(0), cmSql, true);
                cmdLo = CreateCommand(CurrentExchange.Articolo.Lista.ElementAt(0), cmSql, false);
                if (cmSqlCloud != null)
                {
                    cmdUslLn = CreateCommand(CurrentExchange.Articolo.Lista.ElementAt(0), cmSqlCloud, true);
                    cmdUlotLn = CreateCommand(CurrentExchange.Articolo.Lista.ElementAt(0), cmSqlCloud, false);
                }
                else
                {
                    cmdUslLn = null;
                    cmdUlotLn = null;
                }
                foreach (var tbl in CurrentExchange.Articolo.Lista)
                {
                    try
                    {
                        if (!UpdateDatabase(tbl, ArticoliIds.ContainsKey(tbl.Id) ? cmdLo : cmdLn, processId))
                        {
                            throw new Exception("Articolo: Errore in UpdateDatabase");
                        }
                        if (cmSqlCloud != null)
                        {
                            if (!UpdateDatabase(tbl, ArticoliIds.ContainsKey(tbl.Id) ? cmdUlotLn : cmdUslLn, processId))
                            {
                                throw new Exception("Articolo: Errore in UpdateDatabaseCloud");
                            }
                        }
                        cntTot += 1;
                        // Adding the Id after a successful write routes a later duplicate in the
                        // same list to the false-flag command. Example: Id A appears twice and is
                        // not stored. The first row uses cmdLn, A is added, and the second row
                        // uses cmdLo. The other phases do not update their dictionaries this way.
                        if (!ArticoliIds.ContainsKey(tbl.Id))
                        {
                            ArticoliIds.Add(tbl.Id, tbl.Id);
                        }
                        if (!skipProgressUpdate)
                        {
                            var resProg = ThreadManagerController.CheckThreadCancelled(processId, passo);
                        }
                    }
                    catch (Exception ex)
                    {
                        cntTot += 1;
                        cntErr += 1;
                        if (processId != null)
                        {
                            if (!skipProgressUpdate)
                            {
                                ThreadManagerController.LogThreadError(processId, "Si sono verificati errori");
                            }
                            else
                            {
                                //Writelog
                                var lgErr = new DataExchangeWriteLog(processId);
                                lgErr.ProcessName = "Update.GUID_LINGUA";
                                lgErr.ErrorMessage = ex.Message;
                                lgErr.WriteLogError();
                            }
                        }
                        break;
                    }
                }
                cmdLn.Dispose();
                cmdLo.Dispose();
                if (cmSqlCloud != null)
                {
                    cmdUslLn.Dispose();
                    cmdUlotLn.Dispose();
                }
            }
            var lg5 = new DataExchangeWriteLog(processId);
            lg5.ProcessName = "DataExchange.Update";
            lg5.ErrorID = 999999;
            lg5.ErrorMessage = "Fine elaborazione GUID_ARTICOLO";
            lg5.WriteLogError();
            if (cntErr != 0) { return 1; };
            // ArticoloDescrizione
            cntTot = 0;
            cntErr = 0;
            // Descriptions are filtered through their article, using the same brand and Type 1
            // test as the Articolo phase.
            var ArticoliDescrizioneIds = context.ArticoliDescrizione.Where(x => x.RifArticolo.RifBrand.Id == CurrentExchange.Brand.Id && (int)x.RifArticolo.Type == 1).Select(x => new { Id = x.Id }).ToDictionary(k => k.Id, v => v.Id);
            if (CurrentExchange.ArticoloDescrizione.Lista.Count > 0)
            {
                cmdLn = CreateCommand(CurrentExchange.ArticoloDescrizione.Lista.ElementAt(0), cmSql, true);
                cmdLo = CreateCommand(CurrentExchange.ArticoloDescrizione.Lista.ElementAt(0), cmSql, false);
                if (cmSqlCloud != null)
                {
                    cmdUslLn = CreateCommand(CurrentExchange.ArticoloDescrizione.Lista.ElementAt(0), cmSqlCloud, true);
                    cmdUlotLn = CreateCommand(CurrentExchange.ArticoloDescrizione.Lista.ElementAt(0), cmSqlCloud, false);
                }
                else
                {
                    cmdUslLn = null;
                    cmdUlotLn = null;
                }
                foreach (var tbl in CurrentExchange.ArticoloDescrizione.Lista)
                {
                    try
                    {
                        if (!UpdateDatabase(tbl, ArticoliDescrizioneIds.ContainsKey(tbl.Id) ? cmdLo : cmdLn, processId))
                        {
                            throw new Exception("ArticoloDescrizione: Errore in UpdateDatabase");
                        }
                        if (cmSqlCloud != null)
                        {
                            if (!UpdateDatabase(tbl, ArticoliDescrizioneIds.ContainsKey(tbl.Id) ? cmdUlotLn : cmdUslLn, processId))
                            {
                                throw new Exception("ArticoloDescrizione: Errore in UpdateDatabaseCloud");
                            }
                        }
                        cntTot += 1;
                        if (!skipProgressUpdate)
                        {
                            var resProg = ThreadManagerController.CheckThreadCancelled(processId, passo);
                        }
                    }
                    catch (Exception ex)
                    {
                        cntTot += 1;
                        cntErr += 1;
                        if (processId != null)
                        {
                            if (!skipProgressUpdate)
                            {
                                ThreadManagerController.LogThreadError(processId, "Si sono verificati errori");
                            }
                            else
                            {
                                //Writelog
                                var lgErr = new DataExchangeWriteLog(processId);
                                lgErr.ProcessName = "Update.GUID_LINGUA";
                                lgErr.ErrorMessage = ex.Message;
                                lgErr.WriteLogError();
                            }
                        }
                        break;
                    }
                }
                cmdLn.Dispose();
                cmdLo.Dispose();
                if (cmSqlCloud != null)
                {
                    cmdUslLn.Dispose();
                    cmdUlotLn.Dispose();
                }
            }
            var lg6 = new DataExchangeWriteLog(processId);
            lg6.ProcessName = "DataExchange.Update";
            lg6.ErrorID = 999999;
            lg6.ErrorMessage = "Fine elaborazione GUID_ARTICOLODESCRIZIONE";
            lg6.WriteLogError();
            if (cntErr != 0) { return 1; };
            // Navigazione
            cntTot = 0;
            cntErr = 0;
            // These Ids are read after the NavigazioneTestata phase has deleted the Navigazioni of
            // every re-sent header. Navigations under those headers are therefore absent here and
            // are routed to the true-flag commands.
            var NavigazioniIds = context.Navigazioni.Where(x => x.RadiceNavigazione.Brand_Id == CurrentExchange.Brand.Id).Select(x => new { Id = x.Id }).ToDictionary(k => k.Id, v => v.Id);
            if (CurrentExchange.Navigazione.Lista.Count > 0)
            {
                cmdLn = CreateCommand(CurrentExchange.Navigazione.Lista.ElementAt(0), cmSql, true);
                cmdLo = CreateCommand(CurrentExchange.Navigazione.Lista.ElementAt(0), cmSql, false);
                if (cmSqlCloud != null)
                {
                    cmdUslLn = CreateCommand(CurrentExchange.Navigazione.Lista.ElementAt(0), cmSqlCloud, true);
                    cmdUlotLn = CreateCommand(CurrentExchange.Navigazione.Lista.ElementAt(0), cmSqlCloud, false);
                }
                else
                {
                    cmdUslLn = null;
                    cmdUlotLn = null;
                }
                try
                {
                    // The whole list is handed to InserisciNavigazioni in one call, with null as
                    // the second argument, along with all four commands, the Id dictionary and the
                    // progress settings. Any exception from it counts as a single error.
                    InserisciNavigazioni(CurrentExchange.Navigazione.Lista, null, NavigazioniIds, cmdLn, cmdLo, cmdUslLn, cmdUlotLn, processId, passo, skipProgressUpdate);
                }
                catch (Exception ex)
                {
                    // In this phase cntTot changes only on failure, since per-row counting is left
                    // to InserisciNavigazioni.
                    cntTot += 1;
                    cntErr += 1;
                    if (processId != null)
                    {
                        if (!skipProgressUpdate)
                        {
                            ThreadManagerController.LogThreadError(processId, "Si sono verificati errori");
                        }
                        else
                        {
                            //Writelog
                            var lgErr = new DataExchangeWriteLog(processId);
                            lgErr.ProcessName = "Update.GUID_LINGUA";
                            lgErr.ErrorMessage = ex.Message;
                            lgErr.WriteLogError();
                        }
                    }
                }
                cmdLn.Dispose();
                cmdLo.Dispose();
                if (cmSqlCloud != null)
                {
                    cmdUslLn.Dispose();
                    cmdUlotLn.Dispose();
                }
            }
            var lg7 = new DataExchangeWriteLog(processId);
            lg7.ProcessName = "DataExchange.Update";
            lg7.ErrorID = 999999;
            lg7.ErrorMessage = "Fine elaborazione GUID_NAVIGAZIONE";
            lg7.WriteLogError();
            if (cntErr != 0) { return 1; };
            // End
            cmSql.Close();
            if (cmSqlCloud != null)
            {
                cmSqlCloud.Close();
            }
            var lg8 = new DataExchangeWriteLog(processId);
            lg8.ProcessName = "DataExchange.Update";
            lg8.ErrorID = 999999;
            lg8.ErrorMessage = "Fine del RunSync";
            lg8.WriteLogError();
            // This is the only path that returns 0, reached only after all five phases end without
            // errors.
            return 0;
            }
            finally
            {
                // Runs on every exit from the try: success, any early return of 1, or an escaping
                // exception.
                cmSql.Dispose();
                if (cmSqlCloud != null)
                {
                    cmSqlCloud.Dispose();
                }
            }
        }
    }
}
