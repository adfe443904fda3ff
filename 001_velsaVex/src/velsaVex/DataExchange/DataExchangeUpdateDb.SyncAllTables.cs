/*
 * Writes the item lists held in CurrentExchange into the local database through UpdateDatabase
 * and, when the server is set up to transfer to the cloud, into a second cloud database as well.
 * SyncAllTables first checks the cloud Versione table for a row, trying up to ten times, and then
 * opens both connections. It then walks eighteen lists in a fixed order. For each list it takes a
 * snapshot of the Ids already in the matching local context set and builds one reusable
 * insert/update command pair per connection from the list's first element. Each item then goes
 * through the insert or update command. The first failing item ends its list and the whole run
 * with return value 1, while markers go to DataExchangeWriteLog and per-item progress goes to
 * ThreadManagerController.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using velsaVex.Controllers;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeUpdateDb : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 0 when every list was processed without an error and 1 when the cloud Versione
        /// check fails or any item of any list fails. threadId selects the job log and the progress
        /// target, and Mute switches between per-item progress (false) and start/end markers in the
        /// job log (true). context supplies the Ids already present locally. A list is reached only
        /// if every earlier list finished without an error, so the order of the blocks below is the
        /// order in which data lands in the databases.
        /// </summary>
        private int SyncAllTables(Guid? threadId, bool Mute, DAL.IQuoteContext context)
        {
            #region Calcolo condivisione percentuale avanzamento            
            // The progress share is computed only when threadId is given and Mute is false,
            // because progress is reported only in that case. Otherwise increment stays 0.
            int numberOfTables = 0;
            // increment is the share of the 0–99 progress range that each successfully written
            // item adds. Example: if the sixteen lists below hold 198 items in total, increment =
            // 1.0 / 198 * 99.0 = 0.5, so after 198 successful items the reported progress has
            // grown by 99.
            double increment = 0.0;
            if (threadId != null)
            {
                if (!Mute)
                {
                    // numberOfTables sums item counts, not list counts: a Lingua list with 5 items
                    // adds 5 here, and each line below adds the size of one more list.
                    numberOfTables += CurrentExchange.Lingua.Lista.Count();
                    numberOfTables += CurrentExchange.TipoAllacciamento.Lista.Count();
                    numberOfTables += CurrentExchange.TipoAllacciamentoDescrizione.Lista.Count();
                    numberOfTables += CurrentExchange.Allacciamento.Lista.Count();
                    numberOfTables += CurrentExchange.AllacciamentoDescrizione.Lista.Count();
                    numberOfTables += CurrentExchange.AllacciamentoSimbolo.Lista.Count();
                    numberOfTables += CurrentExchange.Grandezza.Lista.Count();
                    numberOfTables += CurrentExchange.UnitaMisura.Lista.Count();
                    numberOfTables += CurrentExchange.ValoreLocalizzato.Lista.Count();
                    numberOfTables += CurrentExchange.ValoreLocalizzatoDescrizione.Lista.Count();
                    numberOfTables += CurrentExchange.Proprieta.Lista.Count();
                    numberOfTables += CurrentExchange.ProprietaDescrizione.Lista.Count();
                    numberOfTables += CurrentExchange.ValoreAmmissibileProprieta.Lista.Count();
                    numberOfTables += CurrentExchange.ProprietaTipoAllacciamento.Lista.Count();
                    numberOfTables += CurrentExchange.ConfigurazioneUnitaMisura.Lista.Count();
                    numberOfTables += CurrentExchange.ProprietaRevit.Lista.Count();
                    // The division is done in double, so it does not round down to an integer
                    // step. Example: 300 items give 1/300*99 = 0.33 per item rather than 0.
                    increment = 1.0d / numberOfTables * 99.0d;
                }
            }
            #endregion

            // processed counts the items attempted in the list being worked on. It is reset to 0
            // before each list and written as RowNumber in that list's end marker.
            int processed = 0;
            // The local connection is only built here and is opened inside the try below, so the
            // early return after a failed cloud check leaves it unopened.
            // ConfigurationManager.ConnectionStrings returns null for a name that is not
            // configured, so a missing "iQuoteEntities" entry makes this line throw before any
            // work starts.
            SqlConnection local = new SqlConnection(ConfigurationManager.ConnectionStrings["iQuoteEntities"].ConnectionString);
            SqlConnection cloud;
            // The cloud target is used only when both conditions hold. In every other setup cloud
            // stays null, and every later "cloud != null" test skips the second write, the second
            // command pair and the cloud close.
            if (DAL.IQuoteContext.TipoServer == Enums.TipoServer.ApiceServer && DAL.IQuoteContext.TransferToCloud == true)
            {
                var sqlConnectionStringCloud = ConfigurationManager.ConnectionStrings["iQuoteEntitiesCloud"];
                cloud = new SqlConnection(sqlConnectionStringCloud.ConnectionString);
                // control becomes true as soon as one attempt reads a Versione row count above
                // zero. It decides after the loop whether the run may go on.
                var control = false;
                // Up to ten attempts run back to back with no wait between them. Each attempt
                // first makes sure the connection is open and then counts the rows of Versione.
                // The loop leaves early on the first attempt that sees at least one row.
                for (int i = 0; i < 10; i++)
                {
                    // The open is tried only while the connection is not open, so once an attempt
                    // succeeds the later attempts reuse the same open connection instead of
                    // opening again.
                    if (cloud.State != System.Data.ConnectionState.Open)
                    {
                        try
                        {
                            cloud.Open();
                        }
                        catch (Exception ex)
                        {
                            // A failed open is logged to the general log and, when threadId has
                            // a value, to its log too. The COUNT query below still runs for this
                            // attempt.
                            new DataExchangeWriteLog() { ErrorID = (int)velsaVex.Enums.ErrorCode.DataMigration_ConnectionCloud, ErrorMessage = ex.Message }.WriteLog();
                            if (threadId.HasValue)
                                new DataExchangeWriteLog(threadId) { ErrorID = (int)velsaVex.Enums.ErrorCode.DataMigration_ConnectionCloud, ErrorMessage = ex.Message }.WriteLog();
                        }
                    }

                    // The query runs even when the open above has just failed. In that case
                    // ExecuteReader throws on the closed connection, and the catch below logs a
                    // table-version error for the attempt and moves to the next one.
                    using (SqlCommand cmd = new SqlCommand("SELECT NumRecord=COUNT(*) FROM Versione",cloud))
                    {
                        try
                        {
                            int result = 0;
                            // The reader is disposed by the using block before the next attempt,
                            // so a second ExecuteReader on the same connection does not find an
                            // open reader.
                            using (SqlDataReader rdr = cmd.ExecuteReader())
                            {
                                while (rdr.Read())
                                {
                                    // COUNT(*) comes back as a SQL int, which unboxes to int. The
                                    // query yields one row, so the loop reads it once and keeps
                                    // that value.
                                    result = (int)rdr["NumRecord"];
                                }
                            }
                            // Example: a count of 3 sets control to true and breaks out of the
                            // loop. A count of 0 leaves control false and starts the next attempt,
                            // so an empty Versione table uses up all ten attempts.
                            control = result > 0 ? true : false;
                            if (control)
                                break;
                            else
                                continue;
                        }
                        catch (Exception ex)
                        {
                            // Any failure of the query, including one caused by a connection that
                            // never opened, is logged with the table-version error code to the
                            // general log and, when threadId has a value, also to the job log.
                            new DataExchangeWriteLog() { ErrorID = (int)velsaVex.Enums.ErrorCode.DataMigration_TableVersion, ErrorMessage = ex.Message }.WriteLog();
                            if (threadId.HasValue)
                                new DataExchangeWriteLog(threadId) { ErrorID = (int)velsaVex.Enums.ErrorCode.DataMigration_TableVersion, ErrorMessage = ex.Message }.WriteLog();

                            // continue starts the next attempt. After the tenth failed attempt the
                            // loop ends with control still false.
                            continue;
                        }
                    }
                }
                // The check connection is closed whatever the outcome. When the check passes, the
                // same SqlConnection object is opened again inside the try below, before any list
                // is written.
                cloud.Close();
                // Ten attempts without a row end the run here with result 1. Nothing has been
                // written to either database at this point, and the local connection was never
                // opened.
                if (!control)
                {
                    new DataExchangeWriteLog() { ErrorID = (int)velsaVex.Enums.ErrorCode.DataMigration_TableVersion, ErrorMessage = "Tabella Versione non una riga" }.WriteLog();
                    if (threadId.HasValue)
                        new DataExchangeWriteLog(threadId) { ErrorID = (int)velsaVex.Enums.ErrorCode.DataMigration_TableVersion, ErrorMessage = "Tabella Versione non una riga" }.WriteLog();

                    // Setting cloud to null before returning matches the state used everywhere
                    // else to mean that no cloud target is in use.
                    cloud = null;
                    return 1;
                }
            }
            else
            {
                // Without the cloud setup only the local database is written. The cloud commands
                // are set to null in every list block, and the per-item cloud calls are skipped.
                cloud = null;
            }

            // The finally block below closes both connections on every way out of this try,
            // including the early "return 1" after a failed list and any exception thrown outside
            // the per-item catch blocks.
            try
            {
            // Both connections must be open before the commands are built and run. The Versione
            // check above closed cloud, so it is opened again here.
            local.Open();
            if (cloud != null)
                cloud.Open();

            // NRGERROR counts failed items. Because each failure also breaks out of its list and
            // the test after each list returns 1, it is at most 1 whenever it is read.
            int NRGERROR = 0;
            processed = 0;
            // The general log always gets the start and end marker of each table. The threadId
            // log gets these markers only when Mute is true.
            new DataExchangeWriteLog() { ProcessName = "UPDATE-DATABASE", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute)
            {
                if(threadId != null)
                    new DataExchangeWriteLog(threadId) { ProcessName = "UPDATE-DATABASE", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();
            }

            // The Select with ToDictionary runs the query against context once and keeps only the
            // Ids. All the dictionary values are 0, and only the keys are looked at afterwards.
            // ToDictionary throws ArgumentException if two rows share an Id. That exception is
            // outside the per-item catch, so it ends the method through the finally block.
            var localt = context.Lingue.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localtWithKey = localt.ToDictionary(y => y.Id, y => 0);
            // localLookUp is a snapshot taken before any item of this list is written, and the
            // loop does not add the Ids it inserts. It is reassigned to a fresh snapshot at the
            // start of each later list.
            IDictionary<Guid, int> localLookUp = localtWithKey;

            // An empty list skips command building, because ElementAt(0) would throw on it. The
            // start and end markers are still written, with RowNumber 0, and the run moves on to
            // the next list.
            if (CurrentExchange.Lingua.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.Lingua.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                // The first element builds both commands for the whole list, and every item reuses
                // them: the command built with true is used for Ids missing from the lookup, the
                // one with false for Ids already present. The same pattern is repeated for the
                // cloud connection just below.
                SqlCommand cmdUpdateLocal = CurrentExchange.Lingua.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                // The cloud pair is built on the cloud connection so that each item can be written
                // to both targets with commands that are already prepared.
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.Lingua.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.Lingua.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    // The null commands are never used, because every cloud call and every cloud
                    // Dispose below is guarded by the same "cloud != null" test.
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                // Items are written one at a time in list order, local first and then cloud, and a
                // failure at any step ends the list.
                foreach (Models.Lingua item in CurrentExchange.Lingua.Lista)
                {
                    try
                    {
                        // Example: if the lookup holds Ids A and B and the list holds A and C,
                        // item A goes through the update command and item C through the insert
                        // command.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        // A false result is turned into an exception so that a failed write and a
                        // thrown error both take the same catch path, with the same counters and
                        // logging.
                        if (result == false)
                            throw new Exception("Errore Generico");

                        // The cloud write runs only after the local write of the same item has
                        // succeeded. It picks insert or update from the local lookup, and if it
                        // fails, the local write of that item is not undone here.
                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico");
                        }
                        // processed grows only after both targets accepted the item. Progress is
                        // then reported with the precomputed increment.
                        processed++;
                        // This call sits inside the try, so any exception it throws is caught
                        // below and counted as an item error, which ends the list like a failed
                        // write.
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // The failing item is counted too. Example: if the third item fails,
                        // processed ends at 3 and the end marker logs RowNumber 3.
                        processed++;
                        NRGERROR++;
                        // Without threadId, the error is not written to any job log here. Only
                        // the table-end marker records the row count.
                        if(threadId.HasValue)
                        {
                            // Without Mute, the error is reported through the thread manager. With
                            // Mute, the exception message is written to the threadId log.
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message }.WriteLog();
                        }
                        // break leaves the foreach at the first failure, so later items of this
                        // list are not attempted. Control still reaches the Dispose calls below.
                        break;
                    }
                }
                // The prepared commands live only for this list. Every list block builds its own
                // pair and disposes it after its loop.
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // The end marker is written whether the list succeeded, failed or was empty, so the
            // general log always shows how far the run got before a failure.
            new DataExchangeWriteLog() { ProcessName = "UPDATE-DATABASE", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" , LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "UPDATE-DATABASE", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // A failure in Lingua stops the run before any later list is touched. The finally
            // block closes the connections.
            if (NRGERROR != 0) return 1;
            // Each later list restarts processed from 0, so RowNumber in its markers covers that
            // list alone.
            processed = 0;
            // TipoAllacciamento is reached only after every Lingua item was written to all
            // targets.
            new DataExchangeWriteLog() { ProcessName = "TIPI-ALLACCIAMENTI-LOCAL", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "TIPI-ALLACCIAMENTI-LOCAL", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The lookup for this list comes from context.TipiAllacciamenti, queried after the
            // Lingua writes. The context snapshot is read at this moment, not at the start of the
            // run.
            var localt1 = context.TipiAllacciamenti.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt1WithKey = localt1.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt1WithKey;

            // As with Lingua, an empty TipoAllacciamento list builds no commands and leaves
            // processed at 0.
            if (CurrentExchange.TipoAllacciamento.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.TipoAllacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.TipoAllacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.TipoAllacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.TipoAllacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.TipoAllacciamento item in CurrentExchange.TipoAllacciamento.Lista)
                {
                    try
                    {
                        // From this list on, the exception text names the list, and with Mute set
                        // that text is what reaches the job log.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella TIPI ALLACCIAMENTI");

                        // Example with a cloud target: an item whose Id is already in the local
                        // lookup is sent to the update command on both targets, even though only
                        // the local database was queried.
                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella TIPI ALLACCIAMENTI");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // Both counters move together in every catch of this method: processed
                        // records how far the list got and NRGERROR records that the run must
                        // stop.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message }.WriteLog();

                        }
                        // As in every list, only the first error of TipoAllacciamento is recorded.
                        // The rest of the list is skipped.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // RowNumber here tells how many TipoAllacciamento items were attempted, including a
            // failing one.
            new DataExchangeWriteLog() { ProcessName = "TIPI-ALLACCIAMENTI-LOCAL", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "TIPI-ALLACCIAMENTI-LOCAL", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();
            // A failure here leaves the Lingua rows written and stops before
            // TipoAllacciamentoDescrizione.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // Third list in the sequence. It starts only when Lingua and TipoAllacciamento both
            // finished with NRGERROR at 0.
            new DataExchangeWriteLog() { ProcessName = "TIPI-ALLACCIAMENTI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "TIPI-ALLACCIAMENTI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();
            // context.TipiAllacciamentiDescrizioni supplies the Ids that decide between insert and
            // update for TipoAllacciamentoDescrizione items.
            var localt2 = context.TipiAllacciamentiDescrizioni.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt2WithKey = localt2.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt2WithKey;

            // The count is taken again on the list itself. An empty list produces only the two
            // markers.
            if (CurrentExchange.TipoAllacciamentoDescrizione.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.TipoAllacciamentoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.TipoAllacciamentoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.TipoAllacciamentoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.TipoAllacciamentoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                // Each item is written to local and then, when configured, to cloud before the
                // next item starts, so a run stopped midway leaves the earlier items of this list
                // written in both places.
                foreach (Models.TipoAllacciamentoDescrizione item in CurrentExchange.TipoAllacciamentoDescrizione.Lista)
                {
                    try
                    {
                        // An Id found in the snapshot uses the update command; any other Id uses
                        // the insert command built from the first element.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella TIPI ALLACCIAMENTI DESCRIZIONI");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella TIPI ALLACCIAMENTI DESCRIZIONI");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // Example: a list of 10 whose sixth item fails ends with processed 6 and
                        // NRGERROR 1, and the method returns after the end marker.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message }.WriteLog();

                        }
                        break;
                    }
                }
                // The command pair is disposed after the loop ends, whether it ran to the end or
                // broke on an error.
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // This marker is written to the general log at the VeryHigh level, while the job-log
            // copy below carries no level.
            new DataExchangeWriteLog() { ProcessName = "TIPI-ALLACCIAMENTI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" , LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "TIPI-ALLACCIAMENTI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // Stops here if a TipoAllacciamentoDescrizione item failed. Allacciamento and every
            // later list stay unwritten for this run.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // Allacciamento starts with a start marker in the general log and, with Mute set and a
            // threadId, in the job log.
            new DataExchangeWriteLog() { ProcessName = "ALLACCIAMENTI", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "ALLACCIAMENTI", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The Ids come from context.Allacciamenti. Only the key set is used, to pick between
            // the two prepared commands.
            var localt3 = context.Allacciamenti.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt3WithKey = localt3.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt3WithKey;

            // With no Allacciamento items, the block below is skipped entirely and the run goes on
            // to AllacciamentoDescrizione.
            if (CurrentExchange.Allacciamento.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.Allacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.Allacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.Allacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.Allacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.Allacciamento item in CurrentExchange.Allacciamento.Lista)
                {
                    try
                    {
                        // The local write decides the path for this Allacciamento item. A false
                        // result or an exception both end the list in the catch below.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella ALLACCIAMENTI");

                        // The cloud copy of an Allacciamento item is attempted only once the local
                        // copy is in place.
                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella ALLACCIAMENTI");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // With Mute set, the job log gets the exception message, for example the
                        // Allacciamento text thrown above when UpdateDatabase returned false.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message }.WriteLog();
                        }
                        // The loop stops at the first Allacciamento failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // The end marker for Allacciamento reports the attempted count, which lets the log
            // reader find the failing item by position.
            new DataExchangeWriteLog() { ProcessName = "ALLACCIAMENTI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" , LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "ALLACCIAMENTI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();
            // A failure in Allacciamento stops the run before AllacciamentoDescrizione.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // AllacciamentoDescrizione follows Allacciamento, and it runs only if Allacciamento
            // ended with no error.
            new DataExchangeWriteLog() { ProcessName = "ALLACCIAMENTI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "ALLACCIAMENTI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The snapshot for this list is taken from context.AllacciamentiDescrizione right
            // before the loop.
            var localt4 = context.AllacciamentiDescrizione.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt4WithKey = localt4.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt4WithKey;

            // An empty AllacciamentoDescrizione list writes only its markers.
            if (CurrentExchange.AllacciamentoDescrizione.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.AllacciamentoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.AllacciamentoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.AllacciamentoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.AllacciamentoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                // Items are handled in the order the list gives them. Nothing here sorts them.
                foreach (Models.AllacciamentoDescrizione item in CurrentExchange.AllacciamentoDescrizione.Lista)
                {
                    try
                    {
                        // The same lookup is checked again for the cloud write below, so both
                        // targets get the same kind of command for an item.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella ALLACCIAMENTI DESCRIZIONI");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella ALLACCIAMENTI DESCRIZIONI");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // Example: a failure on the first item gives processed 1, so the end
                        // marker shows RowNumber 1 even though nothing of this list was written.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message }.WriteLog();
                        }
                        // Leaving the loop here sends control to the Dispose calls and then to the
                        // end marker and the error test.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // The end marker for AllacciamentoDescrizione is written before the error test, so it
            // appears in the log even on failure.
            new DataExchangeWriteLog() { ProcessName = "ALLACCIAMENTI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "ALLACCIAMENTI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // The run stops here if AllacciamentoDescrizione had an error, and
            // AllacciamentoSimbolo is not reached.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // AllacciamentoSimbolo is the sixth list, processed only after the five earlier ones
            // succeeded.
            new DataExchangeWriteLog() { ProcessName = "ALLACCIAMENTI-SIMBOLO", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "ALLACCIAMENTI-SIMBOLO", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // context.AllacciamentiSimbolo gives the local Ids for this list. A duplicate Id would
            // make ToDictionary throw and end the method outside the per-item catch.
            var localt5 = context.AllacciamentiSimbolo.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt5WithKey = localt5.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt5WithKey;

            // ElementAt(0) below is reached only when the list has at least one item.
            if (CurrentExchange.AllacciamentoSimbolo.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.AllacciamentoSimbolo.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.AllacciamentoSimbolo.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.AllacciamentoSimbolo.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.AllacciamentoSimbolo.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.AllacciamentoSimbolo item in CurrentExchange.AllacciamentoSimbolo.Lista)
                {
                    try
                    {
                        // An AllacciamentoSimbolo item is updated if its Id is in the snapshot and
                        // inserted otherwise.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella ALLACCIAMENTI SIMBOLI");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella ALLACCIAMENTI SIMBOLI");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // As elsewhere, the job log gets a message only when threadId has a value.
                        // Without one, the failure shows only in the end marker's RowNumber and
                        // the return value.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message }.WriteLog();

                        }
                       
                        // The first failing AllacciamentoSimbolo item ends the list.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }

            }
            // Written after the loop for AllacciamentoSimbolo, with processed as the attempted
            // count.
            new DataExchangeWriteLog() { ProcessName = "ALLACCIAMENTI-SIMBOLO", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" , LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "ALLACCIAMENTI-SIMBOLO", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // The run ends here on an AllacciamentoSimbolo failure, before Grandezza.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // Grandezza starts only after every AllacciamentoSimbolo item was written.
            new DataExchangeWriteLog() { ProcessName = "GRANDEZZE", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "GRANDEZZE", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // Ids already present in context.Grandezze decide insert versus update for Grandezza
            // items.
            var localt6 = context.Grandezze.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt6WithKey = localt6.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt6WithKey;
            // With an empty Grandezza list, only the markers are written.
            if (CurrentExchange.Grandezza.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.Grandezza.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.Grandezza.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.Grandezza.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.Grandezza.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.Grandezza item in CurrentExchange.Grandezza.Lista)
                {
                    try
                    {
                        // Example: a Grandezza whose Id is not in the snapshot is sent to the
                        // insert command on local and, if configured, on cloud.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella GRANDEZZE");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella GRANDEZZE");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // A Grandezza failure raises both counters, and the error test after the
                        // end marker returns 1.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message }.WriteLog();
                        }
                        // The remaining Grandezza items are not attempted after a failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // The Grandezza end marker goes to the general log at VeryHigh level.
            new DataExchangeWriteLog() { ProcessName = "GRANDEZZE", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" , LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "GRANDEZZE", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // Returns 1 on a Grandezza error, before UnitaMisura.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // UnitaMisura is the eighth list in the run.
            new DataExchangeWriteLog() { ProcessName = "UNITAMISURA", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "UNITAMISURA", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The snapshot is built from context.UnitaMisura before any UnitaMisura item is
            // written.
            var localt7 = context.UnitaMisura.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt7WithKey = localt7.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt7WithKey;
            // No UnitaMisura items means no commands are built and processed stays 0.
            if (CurrentExchange.UnitaMisura.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.UnitaMisura.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.UnitaMisura.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.UnitaMisura.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.UnitaMisura.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.UnitaMisura item in CurrentExchange.UnitaMisura.Lista)
                {
                    try
                    {
                        // A false result from UpdateDatabase for a UnitaMisura item becomes an
                        // exception carrying the list's name.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella UNITA DI MISURA");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella UNITA DI MISURA");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // With Mute false and a threadId, the failure is reported through
                        // ThreadManagerController. With Mute true it is written to the job log.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message }.WriteLog();

                        }
                        // The UnitaMisura loop stops at its first failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // RowNumber for UnitaMisura includes the failing item when there is one.
            new DataExchangeWriteLog() { ProcessName = "UNITAMISURA", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "UNITAMISURA", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();


            // A UnitaMisura failure stops the run before ConfigurazioneUnitaMisura.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // ConfigurazioneUnitaMisura runs right after UnitaMisura in this sequence.
            new DataExchangeWriteLog() { ProcessName = "CONFIGURAZIONE-UNITA-MISURA", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "CONFIGURAZIONE-UNITA-MISURA", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            
            // The Ids come from context.ConfigurazioniUnitaMisura. The query runs when
            // ToDictionary enumerates it on the next line.
            var localt8 = context.ConfigurazioniUnitaMisura.Select(y => new { Id = y.Id, Version = 0 });

            var localt8WithKey = localt8.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt8WithKey;
            // An empty ConfigurazioneUnitaMisura list writes only the markers.
            if (CurrentExchange.ConfigurazioneUnitaMisura.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.ConfigurazioneUnitaMisura.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.ConfigurazioneUnitaMisura.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.ConfigurazioneUnitaMisura.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.ConfigurazioneUnitaMisura.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.ConfigurazioneUnitaMisura item in CurrentExchange.ConfigurazioneUnitaMisura.Lista)
                {
                    try
                    {
                        // Items of this list follow the same insert-or-update choice, based on the
                        // local snapshot.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella CONFIGURAZIONE UNITA DI MISURA");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella CONFIGURAZIONE UNITA DI MISURA");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // Example: with 25 items and a failure on item 25, processed is 25, the
                        // first 24 are written, and the run returns 1.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message }.WriteLog();

                        }
                        // The list ends at its first failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }

            }
            // The end marker for ConfigurazioneUnitaMisura carries the attempted count.
            new DataExchangeWriteLog() { ProcessName = "CONFIGURAZIONE-UNITA-MISURA", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "CONFIGURAZIONE-UNITA-MISURA", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // The run stops here on a ConfigurazioneUnitaMisura error.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // ValoreLocalizzato starts after the unit-of-measure lists.
            new DataExchangeWriteLog() { ProcessName = "VALORI-LOCALIZZATI", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "VALORI-LOCALIZZATI", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The snapshot comes from context.ValoriLocalizzati.
            var localt9 = context.ValoriLocalizzati.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt9WithKey = localt9.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt9WithKey;
            // An empty ValoreLocalizzato list skips straight to its end marker.
            if (CurrentExchange.ValoreLocalizzato.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.ValoreLocalizzato.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.ValoreLocalizzato.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.ValoreLocalizzato.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.ValoreLocalizzato.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.ValoreLocalizzato item in CurrentExchange.ValoreLocalizzato.Lista)
                {
                    try
                    {
                        // Each ValoreLocalizzato item uses the update command when its Id is
                        // already local, and the insert command otherwise.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella VALORI LOCALIZZATI");
                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella VALORI LOCALIZZATI");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // A ValoreLocalizzato failure is counted and the list is left at once.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message}.WriteLog();
                        }
                        // After the break, the commands are disposed and the end marker is
                        // written.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // The ValoreLocalizzato end marker is written to the general log at the VeryHigh
            // level.
            new DataExchangeWriteLog() { ProcessName = "VALORI-LOCALIZZATI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "VALORI-LOCALIZZATI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // A ValoreLocalizzato failure stops the run before ValoreLocalizzatoDescrizione.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // ValoreLocalizzatoDescrizione runs directly after ValoreLocalizzato.
            new DataExchangeWriteLog() { ProcessName = "VALORI-LOCALIZZATI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "VALORI-LOCALIZZATI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // context.ValoriLocalizzatiDescrizioni gives the Ids for the insert-or-update choice.
            var localt10 = context.ValoriLocalizzatiDescrizioni.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt10WithKey = localt10.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt10WithKey;
            // An empty ValoreLocalizzatoDescrizione list only produces its markers.
            if (CurrentExchange.ValoreLocalizzatoDescrizione.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.ValoreLocalizzatoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.ValoreLocalizzatoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.ValoreLocalizzatoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.ValoreLocalizzatoDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                // Items are written local first and cloud second, one item at a time.
                foreach (Models.ValoreLocalizzatoDescrizione item in CurrentExchange.ValoreLocalizzatoDescrizione.Lista)
                {
                    try
                    {
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella VALORI LOCALIZZATI Descrizioni");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella VALORI LOCALIZZATI Descrizioni");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // The failing ValoreLocalizzatoDescrizione item is included in processed.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message}.WriteLog();
                        }
                        // No further ValoreLocalizzatoDescrizione items are tried after a failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // End marker for ValoreLocalizzatoDescrizione with the attempted count.
            new DataExchangeWriteLog() { ProcessName = "VALORI-LOCALIZZATI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "VALORI-LOCALIZZATI-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // Returns 1 on a ValoreLocalizzatoDescrizione error, before Informazione.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // Informazione is the twelfth list and the only one whose items are sorted before they
            // are written.
            new DataExchangeWriteLog() { ProcessName = "INFORMAZIONI", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "INFORMAZIONI", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The snapshot comes from context.Informazioni, taken before the sorted loop starts.
            var localt11 = context.Informazioni.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt11WithKey = localt11.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt11WithKey;
            // The commands are built from the first element in the unsorted list. Every item uses
            // the same commands, whatever its position after sorting.
            if (CurrentExchange.Informazione.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.Informazione.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.Informazione.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.Informazione.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.Informazione.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                // OrderBy sorts by TipoInformazione in ascending order, keeping the list order
                // among equal keys. Example: keys 2, 1, 2 are written as 1, 2, 2.
                foreach (Models.Informazione item in CurrentExchange.Informazione.Lista.OrderBy(y => y.TipoInformazione))
                {
                    try
                    {
                        // The insert-or-update choice is unaffected by the sort. It depends only
                        // on whether the Id is in the snapshot.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella INFORMAZIONI");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella INFORMAZIONI");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // With the sort, processed counts positions in sorted order, so RowNumber
                        // 4 means the fourth item after sorting.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message}.WriteLog();

                        }
                        // The sorted loop stops at the first failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }

            // The Informazione end marker reports how many sorted items were attempted.
            new DataExchangeWriteLog() { ProcessName = "INFORMAZIONI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" , LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "INFORMAZIONI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // An Informazione error stops the run before Proprieta.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // Proprieta starts after Informazione.
            new DataExchangeWriteLog() { ProcessName = "PROPRIETA", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "PROPRIETA", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The snapshot comes from context.Proprieta.
            var localt12 = context.Proprieta.Select(y => new { Id = y.Id, Version = 0 });
            var localt12WithKey = localt12.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt12WithKey;
            // An empty Proprieta list skips command building.
            if (CurrentExchange.Proprieta.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.Proprieta.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.Proprieta.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.Proprieta.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.Proprieta.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.Proprieta item in CurrentExchange.Proprieta.Lista)
                {
                    try
                    {
                        // A Proprieta item goes to update when its Id is already local, and to
                        // insert otherwise.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella PROPRIETA");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella PROPRIETA");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // The failing Proprieta item is counted in processed and NRGERROR.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message}.WriteLog();

                        }
                        // The Proprieta loop ends at its first failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // End marker for Proprieta.
            new DataExchangeWriteLog() { ProcessName = "PROPRIETA", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" , LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "PROPRIETA", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // A Proprieta error stops the run before ProprietaDescrizione.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // ProprietaDescrizione runs after Proprieta.
            new DataExchangeWriteLog() { ProcessName = "PROPRIETA-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "PROPRIETA-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The snapshot comes from context.ProprietaDescrizioni.
            var localt13 = context.ProprietaDescrizioni.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt13WithKey = localt13.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt13WithKey;
            // An empty ProprietaDescrizione list writes only markers.
            if (CurrentExchange.ProprietaDescrizione.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.ProprietaDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.ProprietaDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.ProprietaDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.ProprietaDescrizione.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.ProprietaDescrizione item in CurrentExchange.ProprietaDescrizione.Lista)
                {
                    try
                    {
                        // Same prepared-command reuse as the other lists: one pair per connection
                        // for all items.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella PROPRIETA DESCRIZIONI");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella PROPRIETA DESCRIZIONI");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // Example: with a cloud target, a cloud failure on item 7 leaves item 7
                        // written locally, and processed ends at 7.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message}.WriteLog();
                        }
                        // The ProprietaDescrizione loop stops at the first failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // End marker for ProprietaDescrizione with the attempted count.
            new DataExchangeWriteLog() { ProcessName = "PROPRIETA-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" , LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "PROPRIETA-DESCRIZIONI", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // A ProprietaDescrizione error stops the run before ValoreAmmissibileProprieta.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // ValoreAmmissibileProprieta follows ProprietaDescrizione.
            new DataExchangeWriteLog() { ProcessName = "VALORI-AMMISSIBILI-PROPRIETA", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "VALORI-AMMISSIBILI-PROPRIETA", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The snapshot comes from context.ValoriAmmissibiliProprieta.
            var localt14 = context.ValoriAmmissibiliProprieta.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt14WithKey = localt14.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt14WithKey;
            // An empty ValoreAmmissibileProprieta list only logs its markers.
            if (CurrentExchange.ValoreAmmissibileProprieta.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.ValoreAmmissibileProprieta.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.ValoreAmmissibileProprieta.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.ValoreAmmissibileProprieta.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.ValoreAmmissibileProprieta.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.ValoreAmmissibileProprieta item in CurrentExchange.ValoreAmmissibileProprieta.Lista)
                {
                    try
                    {
                        // Each item is written with the command chosen from the snapshot.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella VALORI AMMISSIBILI PROPRIETA");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella VALORI AMMISSIBILI PROPRIETA");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // A failure here sets NRGERROR to 1, and the test after the end marker
                        // returns.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message}.WriteLog();

                        }
                        // The ValoreAmmissibileProprieta loop ends at its first failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }

            }
            // End marker for ValoreAmmissibileProprieta.
            new DataExchangeWriteLog() { ProcessName = "VALORI-AMMISSIBILI-PROPRIETA", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" , LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "VALORI-AMMISSIBILI-PROPRIETA", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // Returns 1 on a ValoreAmmissibileProprieta error.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // ProprietaTipoAllacciamento is processed after ValoreAmmissibileProprieta.
            new DataExchangeWriteLog() { ProcessName = "PROPRIETA-TIPO-ALLACCIAMENTO", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "PROPRIETA-TIPO-ALLACCIAMENTO", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The snapshot comes from context.ProprietaTipiAllacciamenti.
            var localt15 = context.ProprietaTipiAllacciamenti.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt15WithKey = localt15.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt15WithKey;
            // An empty ProprietaTipoAllacciamento list skips the loop.
            if (CurrentExchange.ProprietaTipoAllacciamento.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.ProprietaTipoAllacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.ProprietaTipoAllacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.ProprietaTipoAllacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.ProprietaTipoAllacciamento.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.ProprietaTipoAllacciamento item in CurrentExchange.ProprietaTipoAllacciamento.Lista)
                {
                    try
                    {
                        // Insert or update for each item follows the local snapshot.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella PROPRIETA TIPO ALLACCIAMENTO");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella PROPRIETA TIPO ALLACCIAMENTO");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // The failing ProprietaTipoAllacciamento item is counted.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message }.WriteLog();

                        }
                        // The loop stops at the first failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // End marker for ProprietaTipoAllacciamento.
            new DataExchangeWriteLog() { ProcessName = "PROPRIETA-TIPO-ALLACCIAMENTO", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "PROPRIETA-TIPO-ALLACCIAMENTO", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // A ProprietaTipoAllacciamento error stops the run before ProprietaRevit.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // ProprietaRevit is the seventeenth list.
            new DataExchangeWriteLog() { ProcessName = "PROPRIETA-REVIT", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "PROPRIETA-REVIT", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The snapshot comes from context.ProprietaRevit.
            var localt16 = context.ProprietaRevit.Select(y => new { Id = y.Id, Version = 0 })
                                            ;
            var localt16WithKey = localt16.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt16WithKey;
            // An empty ProprietaRevit list writes only markers.
            if (CurrentExchange.ProprietaRevit.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.ProprietaRevit.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.ProprietaRevit.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.ProprietaRevit.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.ProprietaRevit.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.ProprietaRevit item in CurrentExchange.ProprietaRevit.Lista)
                {
                    try
                    {
                        // Each ProprietaRevit item goes through the update or insert command
                        // chosen from the snapshot.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella PROPRIETA REVIT");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella PROPRIETA REVIT");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // Counts the failing ProprietaRevit item, which ends the run after the end
                        // marker.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message}.WriteLog();

                        }
                        // The ProprietaRevit loop stops at the first failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // End marker for ProprietaRevit.
            new DataExchangeWriteLog() { ProcessName = "PROPRIETA-REVIT", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" , LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "PROPRIETA-REVIT", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // A ProprietaRevit error stops the run before SweepProfile.
            if (NRGERROR != 0) return 1;

            processed = 0;
            // SweepProfile is the last list, reached only when all seventeen earlier lists had no
            // error.
            new DataExchangeWriteLog() { ProcessName = "SWEEPPROFILES", RowNumber = processed, ErrorMessage = "Migrazione Dati", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "SWEEPPROFILES", RowNumber = processed, ErrorMessage = "Migrazione Dati" }.WriteLog();

            // The snapshot comes from context.SweepProfiles.
            var localt17 = context.SweepProfiles.Select(y => new { Id = y.Id, Version = 0 });

            var localt17WithKey = localt17.ToDictionary(y => y.Id, y => 0);
            localLookUp = localt17WithKey;
            // An empty SweepProfile list still leads to the final marker with RowNumber 0.
            if (CurrentExchange.SweepProfile.Lista.Count() > 0)
            {
                // - Local
                SqlCommand cmdInsertLocal = CurrentExchange.SweepProfile.Lista.ElementAt(0).UpdateDatabaseCommand(local, true);
                SqlCommand cmdUpdateLocal = CurrentExchange.SweepProfile.Lista.ElementAt(0).UpdateDatabaseCommand(local, false);
                // - Cloud
                SqlCommand cmdInsertCloud;
                SqlCommand cmdUpdateCloud;
                if (cloud != null)
                {
                    cmdInsertCloud = CurrentExchange.SweepProfile.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, true);
                    cmdUpdateCloud = CurrentExchange.SweepProfile.Lista.ElementAt(0).UpdateDatabaseCommand(cloud, false);
                }
                else
                {
                    cmdInsertCloud = null;
                    cmdUpdateCloud = null;
                }
                foreach (Models.SweepProfile item in CurrentExchange.SweepProfile.Lista)
                {
                    try
                    {
                        // Each SweepProfile item is written locally first, using the command
                        // chosen from the snapshot.
                        bool result = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateLocal : cmdInsertLocal, threadId);
                        if (result == false)
                            throw new Exception("Errore Generico tabella SWEEP PROFILES");

                        if (cloud != null)
                        {
                            bool resultCloud = UpdateDatabase(item, localLookUp.ContainsKey(item.Id) ? cmdUpdateCloud : cmdInsertCloud, threadId);
                            if (resultCloud == false)
                                throw new Exception("Errore Generico tabella SWEEP PROFILE");
                        }
                        processed++;
                        if (Mute == false)
                            ThreadManagerController.CheckThreadCancelled(threadId, increment);
                    }
                    catch (Exception ex)
                    {
                        // A SweepProfile failure is counted here, and the run returns 1 after the
                        // end marker.
                        processed++;
                        NRGERROR++;
                        if(threadId.HasValue)
                        {
                            if (Mute == false)
                                ThreadManagerController.LogThreadError(threadId, "Lingue");
                            else
                                new DataExchangeWriteLog(threadId) { ProcessName = "Lingue", ErrorMessage = ex.Message}.WriteLog();
                        }
                        // The SweepProfile loop stops at the first failure.
                        break;
                    }
                }
                cmdInsertLocal.Dispose();
                cmdUpdateLocal.Dispose();
                if (cloud != null)
                {
                    cmdInsertCloud.Dispose();
                    cmdUpdateCloud.Dispose();
                }
            }
            // End marker for SweepProfile.
            new DataExchangeWriteLog() { ProcessName = "SWEEPPROFILES", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh}.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "SWEEPPROFILES", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // Passing this test means every list finished without an error.
            if (NRGERROR != 0) return 1;

            // The final marker reuses processed, so its RowNumber is the SweepProfile count rather
            // than a total for the run.
            new DataExchangeWriteLog() { ProcessName = "FINALE", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata", LivelloLogMessaggio = Enums.LivelloLog.VeryHigh }.WriteLog();
            if (Mute && threadId != null)
                new DataExchangeWriteLog(threadId) { ProcessName = "FINALE", RowNumber = processed, ErrorMessage = "Elaborazioni Lingue terminata" }.WriteLog();

            // The connections are closed here after all tables are done, and on every other exit
            // by the finally block below.
            local.Close();
            // Closing here leaves the finally block to call Close a second time, and Close on an
            // already closed SqlConnection does nothing.
            if (cloud != null)
                cloud.Close();

            if (NRGERROR != 0)
                return 1;

            // 0 is returned only on this path, after all eighteen lists were processed without an
            // error.
            return 0;
            }
            finally
            {
                // Runs on every exit from the try, including the returns after a failed list and
                // any exception thrown outside the per-item catch blocks.
                local.Close();
                if (cloud != null)
                    cloud.Close();
            }
        }
    }
}
