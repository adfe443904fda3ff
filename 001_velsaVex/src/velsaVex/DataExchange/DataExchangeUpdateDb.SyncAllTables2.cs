/*
 * Copies the exchange lists held in CurrentExchange into the database one table at a time, in a
 * fixed order: languages, navigation headers, articles, article descriptions, then navigations.
 * For each table it loads the ids already stored from the Entity Framework context, filtered by
 * the current brand except for languages. It then builds an insert and an update command from the
 * list's first element and runs one of them per item, depending on whether that item's id is
 * already known. On an ApiceServer with TransferToCloud set, every write is repeated on a second
 * cloud connection, which is first probed to check that it can be reached. The first failing item
 * stops its table and makes the method return 1, while 0 means every table finished.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeUpdateDb : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 0 when all five tables were written, and 1 when the cloud probe failed or any
        /// table recorded an error. calcolaSoloPercentuale decides how errors are reported and
        /// whether cancellation is checked after each item. idThread, when set, ties the log
        /// entries and the progress reports to a managed thread.
        /// </summary>
        private int SyncAllTables2(Guid? idThread, bool calcolaSoloPercentuale, IQuoteContext context)
        {
            // Contatore is reset before each table and grows by one per processed item, including
            // the item that failed, but the method's result depends only on Errori.
            int Contatore = 0;
            int Errori = 0;

            // The per-item progress step is computed only when a thread id is given; otherwise
            // percentuale stays 0.
            int tabelleDaProcessare = 0;
            double percentuale = 0;
            if (idThread != null)
            {
                tabelleDaProcessare += CurrentExchange.Lingua.Lista.Count;
                tabelleDaProcessare += CurrentExchange.Articolo.Lista.Count;
                tabelleDaProcessare += CurrentExchange.ArticoloDescrizione.Lista.Count;
                tabelleDaProcessare += CurrentExchange.NavigazioneTestata.Lista.Count;
                tabelleDaProcessare += CurrentExchange.Navigazione.Lista.Count;
                // Spreads 99 progress points evenly over all items of the five lists. For example,
                // 4 languages, 10 articles, 6 descriptions, 2 headers and 8 navigations make 30
                // items, so each item advances progress by 1/30*99 = 3.3.
                percentuale = 1 / (double)tabelleDaProcessare * 99;
            }

            DataExchangeWriteLog log = new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento database", ErrorID = 999999, ErrorMessage = "Inizio programma" };
            log.WriteLogFile();

            // The connection string named "Connection" is read here, but that connection is opened
            // only after the cloud probe, so a failed probe returns before it is ever opened.
            SqlConnection connectionCloud = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["Connection"].ConnectionString);
            SqlConnection connectionCloudTransferToCloud;
            // The second connection is used only when the static server type is ApiceServer and
            // TransferToCloud is set. In every other case it stays null, and each later null check
            // on it switches off the mirrored writes.
            if (IQuoteContext.TipoServer == velsaVex.Enums.TipoServer.ApiceServer)
            {
                if (IQuoteContext.TransferToCloud)
                {
                    connectionCloudTransferToCloud = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionIQUOTECLOUD"].ConnectionString);
                    bool Connessa = false;
                    // A failure of this first Open is only logged, because the retry loop below
                    // tries again.
                    try
                    {
                        connectionCloudTransferToCloud.Open();
                    }
                    catch (Exception ex0)
                    {
                        new DataExchangeWriteLog() { ErrorID = 5766, ErrorMessage = ex0.Message }.WriteLogFile();
                    }
                    // Runs up to ten rounds. Each round reopens the connection if it is not open,
                    // then counts the rows of the Navigazioni table in the iQuoteTestimone
                    // database. The probe passes only when that count is above zero, so a
                    // reachable but empty table keeps the loop going until all ten rounds are
                    // used.
                    for (int i = 0; i < 10; i++)
                    {
                        if (connectionCloudTransferToCloud.State != System.Data.ConnectionState.Open)
                        {
                            try
                            {
                                connectionCloudTransferToCloud.Open();
                            }
                            catch (Exception ex1)
                            {
                                // With a thread id, each failed reopen is written both to the
                                // general log and to the thread's log.
                                new DataExchangeWriteLog() { ErrorID = 5766, ErrorMessage = ex1.Message }.WriteLogFile();
                                if (idThread != null)
                                    new DataExchangeWriteLog(idThread, null, true) { ErrorID = 5766, ErrorMessage = ex1.Message }.WriteLogFile();
                            }
                        }
                        using (SqlCommand commandControllo = new SqlCommand("SELECT COUNT(*) AS RIGHE FROM [iQuoteTestimone].[dbo].[Navigazioni]", connectionCloudTransferToCloud))
                        {
                            // A failing count query is logged the same way, and the loop moves on
                            // to the next round.
                            try
                            {
                                SqlDataReader reader = commandControllo.ExecuteReader();
                                int righe = 0;
                                while (reader.Read())
                                {
                                    // COUNT(*) yields a single row, so righe ends up holding that
                                    // count.
                                    righe = (int)reader["RIGHE"];
                                }
                                Connessa = righe > 0;

                                new DataExchangeWriteLog() { ErrorID = 5683, ErrorMessage = righe.ToString() }.WriteLogFile();

                                if (Connessa)
                                    break;
                            }
                            catch (Exception ex2)
                            {
                                new DataExchangeWriteLog() { ErrorID = 5683, ErrorMessage = ex2.Message }.WriteLogFile();
                                if (idThread != null)
                                    new DataExchangeWriteLog(idThread, null, true) { ErrorID = 5683, ErrorMessage = ex2.Message }.WriteLogFile();
                            }
                        }
                    }
                    // The probe connection is closed whether or not the probe passed. It is opened
                    // again after the main connection, so the probe only decides whether mirroring
                    // can go ahead.
                    connectionCloudTransferToCloud.Close();
                    // If no round saw a positive count, the whole sync is abandoned with result 1
                    // before any table is touched.
                    if (!Connessa)
                    {
                        new DataExchangeWriteLog() { ErrorID = 5683, ErrorMessage = "Nessuna connessione disponibile per il DataBase Cloud" }.WriteLogFile();
                        if (idThread != null)
                            new DataExchangeWriteLog(idThread, null, true) { ErrorID = 5683, ErrorMessage = "Nessuna connessione disponibile per il DataBase Cloud" }.WriteLogFile();
                        connectionCloudTransferToCloud = null;
                        return 1;
                    }
                }
                else
                {
                    connectionCloudTransferToCloud = null;
                }
            }
            else
            {
                connectionCloudTransferToCloud = null;
            }

            // This is also logged when no cloud connection is in use, because reaching this line
            // only means the probe passed or was skipped.
            new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento database", ErrorID = 999999, ErrorMessage = "Connessioni riuscite" }.WriteLogFile();

            // A failure to open either connection is not caught in this method and propagates to
            // the caller.
            connectionCloud.Open();
            if (connectionCloudTransferToCloud != null)
                connectionCloudTransferToCloud.Open();


            // These four variables are reused by every table below, each time holding that table's
            // local and cloud commands.
            SqlCommand insertLingue = null;
            SqlCommand updateLingue = null;
            SqlCommand insertLinguaTransferToCloud = null;
            SqlCommand updateLinguaTransferToCloud = null;
            Contatore = 0;

            System.Data.Entity.DbSet<Lingua> dbLingue = context.Lingue;
            // Language ids are loaded without any brand filter, so every stored language counts as
            // existing. The dictionary maps each id to itself and serves only as a set for the
            // insert-or-update choice.
            IDictionary<Guid, Guid> idLingue = dbLingue.Select(x => x.Id).ToDictionary(x => x, x => x);
            if (CurrentExchange.Lingua.Lista.Count > 0)
            {
                // AddInsert takes the first element as the template for the command. The
                // true-flagged command runs for ids missing from idLingue, and the false-flagged
                // one runs for ids already present. The commands are built only when the list has
                // at least one item, which is why the Dispose calls sit inside the same block.
                insertLingue = AddInsert(CurrentExchange.Lingua.Lista.ElementAt(0), connectionCloud, true);
                updateLingue = AddInsert(CurrentExchange.Lingua.Lista.ElementAt(0), connectionCloud, false);
                if (connectionCloudTransferToCloud != null)
                {
                    insertLinguaTransferToCloud = AddInsert(CurrentExchange.Lingua.Lista.ElementAt(0), connectionCloudTransferToCloud, true);
                    updateLinguaTransferToCloud = AddInsert(CurrentExchange.Lingua.Lista.ElementAt(0), connectionCloudTransferToCloud, false);
                }
                else
                {
                    insertLinguaTransferToCloud = null;
                    updateLinguaTransferToCloud = null;
                }

                foreach (Lingua Item in CurrentExchange.Lingua.Lista)
                {
                    try
                    {
                        // A false result from UpdateDatabase is turned into an exception, so it
                        // takes the same catch path as a thrown error.
                        if (!UpdateDatabase(Item, !idLingue.ContainsKey(Item.Id) ? insertLingue : updateLingue, idThread))
                            throw new Exception("Errore nella lettura della tabella Lingue");

                        if (connectionCloudTransferToCloud != null)
                        {
                            // The cloud write chooses insert or update from the local id set, not
                            // from the contents of the cloud table.
                            if (!UpdateDatabase(Item, !idLingue.ContainsKey(Item.Id) ? insertLinguaTransferToCloud : updateLinguaTransferToCloud, idThread))
                                throw new Exception("Errore nella lettura della tabella Lingue");
                        }

                        Contatore += 1;
                        // Cancellation is checked and progress reported only in full runs; when
                        // calcolaSoloPercentuale is true, neither happens per item.
                        if (!calcolaSoloPercentuale)
                            ThreadManagerController.CheckThreadCancelled(idThread, percentuale);
                    }
                    catch (Exception ex)
                    {
                        // The failing item is counted and the loop breaks, so no item after the
                        // first failure in this table is written. Without a thread id, the error
                        // is not logged here at all.
                        Contatore += 1;
                        Errori += 1;
                        if (idThread != null)
                        {
                            if (!calcolaSoloPercentuale) //Blocca tutto
                                ThreadManagerController.LogThreadError(idThread, ex.Message);
                            else
                                new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento *Lingue*", ErrorMessage = ex.Message }.WriteLogFile();
                        }
                        break;
                    }
                }

                // The commands are disposed after the loop, whether it ended normally or through
                // break.
                insertLingue.Dispose();
                updateLingue.Dispose();

                if (connectionCloudTransferToCloud != null)
                {
                    insertLinguaTransferToCloud.Dispose();
                    updateLinguaTransferToCloud.Dispose();
                }
            }
            new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento database", ErrorID = 999999, ErrorMessage = "Fine tabella Lingue" }.WriteLogFile();
            // Each table is finished completely, including disposal, before an error stops the
            // run. Once one table has failed, the later tables are never touched.
            if (Errori != 0)
                return 1;

            Contatore = 0;
            System.Data.Entity.DbSet<NavigazioneTestata> dbNavigazioneTestate = context.NavigazioniTestate;
            // Stored navigation headers are restricted to the current brand, so a header whose id
            // is stored only under another brand is routed to the insert command.
            IQueryable<NavigazioneTestata> queryIntestazioniVeicoli = dbNavigazioneTestate.Where(x => x.Brand_Id == CurrentExchange.Brand.Id);
            IDictionary<Guid, Guid> idIntestazioniVeicoli = queryIntestazioniVeicoli.Select(x => new { Id = x.Id }).ToDictionary(x => x.Id, x => x.Id);
            if (CurrentExchange.NavigazioneTestata.Lista.Count > 0)
            {
                insertLingue = AddInsert(CurrentExchange.NavigazioneTestata.Lista.ElementAt(0), connectionCloud, true);
                updateLingue = AddInsert(CurrentExchange.NavigazioneTestata.Lista.ElementAt(0), connectionCloud, false);
                if (connectionCloudTransferToCloud != null)
                {
                    insertLinguaTransferToCloud = AddInsert(CurrentExchange.NavigazioneTestata.Lista.ElementAt(0), connectionCloudTransferToCloud, true);
                    updateLinguaTransferToCloud = AddInsert(CurrentExchange.NavigazioneTestata.Lista.ElementAt(0), connectionCloudTransferToCloud, false);
                }
                else
                {
                    insertLinguaTransferToCloud = null;
                    updateLinguaTransferToCloud = null;
                }

                foreach (NavigazioneTestata Item in CurrentExchange.NavigazioneTestata.Lista)
                {
                    try
                    {
                        // Before each header is written, its NavigazioneDettaglio rows are deleted
                        // locally through the context. When mirroring, they are also deleted on
                        // the cloud connection with a 600-second timeout. This happens even for
                        // new headers that have no detail rows yet.
                        context.Database.ExecuteSqlCommand("DELETE FROM [dbo].[NavigazioneDettaglio] WHERE [NavigazioneTestata_Id] = @id", new SqlParameter("@id", Item.Id));
                        if (connectionCloudTransferToCloud != null)
                        {
                            using (SqlCommand commandCloud = new SqlCommand("DELETE FROM [dbo].[NavigazioneDettaglio] WHERE [NavigazioneTestata_Id] = @id", connectionCloudTransferToCloud))
                            {
                                commandCloud.Parameters.AddWithValue("@id", Item.Id);
                                commandCloud.CommandTimeout = 600;
                                commandCloud.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed delete is only logged: the header is still written below and
                        // the loop continues.
                        new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Cancellazione *NavigazioneDettaglio*", ErrorMessage = ex.Message }.WriteLogFile();
                    }

                    try
                    {
                        if (!UpdateDatabase(Item, !idIntestazioniVeicoli.ContainsKey(Item.Id) ? insertLingue : updateLingue, idThread))
                            throw new Exception("Errore nella lettura della tabella NavigazioniTestate");

                        if (connectionCloudTransferToCloud != null)
                        {
                            if (!UpdateDatabase(Item, !idIntestazioniVeicoli.ContainsKey(Item.Id) ? insertLinguaTransferToCloud : updateLinguaTransferToCloud, idThread))
                                throw new Exception("Errore nella lettura della tabella NavigazioniTestateDettaglio");
                        }

                        Contatore += 1;
                        if (!calcolaSoloPercentuale)
                            ThreadManagerController.CheckThreadCancelled(idThread, percentuale);
                    }
                    catch (Exception ex)
                    {
                        // This uses the same stop-on-first-failure handling as the language step.
                        // The delete above sits outside this try, so a failed delete never counts
                        // toward Errori.
                        Contatore += 1;
                        Errori += 1;
                        if (idThread != null)
                        {
                            if (!calcolaSoloPercentuale) //Blocca tutto
                                ThreadManagerController.LogThreadError(idThread, ex.Message);
                            else
                                new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento *NavigazioniTestate*", ErrorMessage = ex.Message }.WriteLogFile();
                        }
                        break;
                    }
                }

                insertLingue.Dispose();
                updateLingue.Dispose();

                if (connectionCloudTransferToCloud != null)
                {
                    insertLinguaTransferToCloud.Dispose();
                    updateLinguaTransferToCloud.Dispose();
                }
            }
            new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento database", ErrorID = 999999, ErrorMessage = "Fine tabella NavigazioniTestate" }.WriteLogFile();
            if (Errori != 0)
                return 1;

            Contatore = 0;
            System.Data.Entity.DbSet<Articolo> dbArticoli = context.Articoli;
            // Only articles of the current brand with type value (TipoArticolo)1 count as
            // existing; any other stored article is routed to the insert command.
            IQueryable<Articolo> queryArticoliVeicoli = dbArticoli.Where(x => x.RifBrand.Id == CurrentExchange.Brand.Id && x.Type == (TipoArticolo)1);
            IDictionary<Guid, Guid> idArticoliVeicoli = queryArticoliVeicoli.Select(x => new { Id = x.Id }).ToDictionary(x => x.Id, x => x.Id);
            if (CurrentExchange.Articolo.Lista.Count > 0)
            {
                insertLingue = AddInsert(CurrentExchange.Articolo.Lista.ElementAt(0), connectionCloud, true);
                updateLingue = AddInsert(CurrentExchange.Articolo.Lista.ElementAt(0), connectionCloud, false);
                if (connectionCloudTransferToCloud != null)
                {
                    insertLinguaTransferToCloud = AddInsert(CurrentExchange.Articolo.Lista.ElementAt(0), connectionCloudTransferToCloud, true);
                    updateLinguaTransferToCloud = AddInsert(CurrentExchange.Articolo.Lista.ElementAt(0), connectionCloudTransferToCloud, false);
                }
                else
                {
                    insertLinguaTransferToCloud = null;
                    updateLinguaTransferToCloud = null;
                }

                foreach (Articolo Item in CurrentExchange.Articolo.Lista)
                {
                    try
                    {
                        if (!UpdateDatabase(Item, !idArticoliVeicoli.ContainsKey(Item.Id) ? insertLingue : updateLingue, idThread))
                            throw new Exception("Errore nella lettura della tabella Articoli");

                        if (connectionCloudTransferToCloud != null)
                        {
                            if (!UpdateDatabase(Item, !idArticoliVeicoli.ContainsKey(Item.Id) ? insertLinguaTransferToCloud : updateLinguaTransferToCloud, idThread))
                                throw new Exception("Errore nella lettura della tabella Articoli");
                        }

                        // Each written id is added to the set, so a repeat of the same id later in
                        // the list takes the update command instead of a second insert. For
                        // example, items A, B, A with none stored run insert A, insert B, then
                        // update A.
                        if (!idArticoliVeicoli.ContainsKey(Item.Id))
                        {
                            idArticoliVeicoli.Add(Item.Id, Item.Id);
                        }

                        Contatore += 1;
                        if (!calcolaSoloPercentuale)
                            ThreadManagerController.CheckThreadCancelled(idThread, percentuale);
                    }
                    catch (Exception ex)
                    {
                        Contatore += 1;
                        Errori += 1;
                        if (idThread != null)
                        {
                            if (!calcolaSoloPercentuale) //Blocca tutto
                                ThreadManagerController.LogThreadError(idThread, ex.Message);
                            else
                                new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento *Articoli*", ErrorMessage = ex.Message }.WriteLogFile();
                        }
                        break;
                    }
                }

                insertLingue.Dispose();
                updateLingue.Dispose();

                if (connectionCloudTransferToCloud != null)
                {
                    insertLinguaTransferToCloud.Dispose();
                    updateLinguaTransferToCloud.Dispose();
                }
            }
            new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento database", ErrorID = 999999, ErrorMessage = "Fine tabella Articoli" }.WriteLogFile();
            if (Errori != 0)
                return 1;

            Contatore = 0;
            System.Data.Entity.DbSet<ArticoloDescrizione> dbArticoliDescrizioni = context.ArticoliDescrizione;
            // Descriptions are matched through their article, using the same brand and type filter
            // as the article step.
            IQueryable<ArticoloDescrizione> queryArticoliDescrizioniVeicoli = dbArticoliDescrizioni.Where(x => x.RifArticolo.RifBrand.Id == CurrentExchange.Brand.Id && x.RifArticolo.Type == (TipoArticolo)1);
            IDictionary<Guid, Guid> idArticoliDescrizioniVeicoli = queryArticoliDescrizioniVeicoli.Select(x => new { Id = x.Id }).ToDictionary(x => x.Id, x => x.Id);
            if (CurrentExchange.ArticoloDescrizione.Lista.Count > 0)
            {
                insertLingue = AddInsert(CurrentExchange.ArticoloDescrizione.Lista.ElementAt(0), connectionCloud, true);
                updateLingue = AddInsert(CurrentExchange.ArticoloDescrizione.Lista.ElementAt(0), connectionCloud, false);
                if (connectionCloudTransferToCloud != null)
                {
                    insertLinguaTransferToCloud = AddInsert(CurrentExchange.ArticoloDescrizione.Lista.ElementAt(0), connectionCloudTransferToCloud, true);
                    updateLinguaTransferToCloud = AddInsert(CurrentExchange.ArticoloDescrizione.Lista.ElementAt(0), connectionCloudTransferToCloud, false);
                }
                else
                {
                    insertLinguaTransferToCloud = null;
                    updateLinguaTransferToCloud = null;
                }

                foreach (ArticoloDescrizione Item in CurrentExchange.ArticoloDescrizione.Lista)
                {
                    try
                    {
                        if (!UpdateDatabase(Item, !idArticoliDescrizioniVeicoli.ContainsKey(Item.Id) ? insertLingue : updateLingue, idThread))
                            throw new Exception("Errore nella lettura della tabella ArticoloDescrizione");

                        if (connectionCloudTransferToCloud != null)
                        {
                            if (!UpdateDatabase(Item, !idArticoliDescrizioniVeicoli.ContainsKey(Item.Id) ? insertLinguaTransferToCloud : updateLinguaTransferToCloud, idThread))
                                throw new Exception("Errore nella lettura della tabella ArticoloDescrizione");
                        }

                        Contatore += 1;
                        if (!calcolaSoloPercentuale)
                            ThreadManagerController.CheckThreadCancelled(idThread, percentuale);
                    }
                    catch (Exception ex)
                    {
                        Contatore += 1;
                        Errori += 1;
                        if (idThread != null)
                        {
                            if (!calcolaSoloPercentuale) //Blocca tutto
                                ThreadManagerController.LogThreadError(idThread, ex.Message);
                            else
                                new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento *ArticoliDescrizione*", ErrorMessage = ex.Message }.WriteLogFile();
                        }
                        break;
                    }
                }

                insertLingue.Dispose();
                updateLingue.Dispose();

                if (connectionCloudTransferToCloud != null)
                {
                    insertLinguaTransferToCloud.Dispose();
                    updateLinguaTransferToCloud.Dispose();
                }
            }
            new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento database", ErrorID = 999999, ErrorMessage = "Fine tabella ArticoliDescrizioni" }.WriteLogFile();
            if (Errori != 0)
                return 1;

            Contatore = 0;
            System.Data.Entity.DbSet<Models.Navigazione> dbNavigazioni = context.Navigazioni;
            // Existing navigations are those whose RadiceNavigazione belongs to the current brand.
            IQueryable<Models.Navigazione> queryNavigazioniVeicoli = dbNavigazioni.Where(x => x.RadiceNavigazione.Brand_Id == CurrentExchange.Brand.Id);
            IDictionary<Guid, Guid> idNavigazioniVeicoli = queryNavigazioniVeicoli.Select(x => new { Id = x.Id }).ToDictionary(x => x.Id, x => x.Id);
            if (CurrentExchange.Navigazione.Lista.Count > 0)
            {
                insertLingue = AddInsert(CurrentExchange.Navigazione.Lista.ElementAt(0), connectionCloud, true);
                updateLingue = AddInsert(CurrentExchange.Navigazione.Lista.ElementAt(0), connectionCloud, false);
                if (connectionCloudTransferToCloud != null)
                {
                    insertLinguaTransferToCloud = AddInsert(CurrentExchange.Navigazione.Lista.ElementAt(0), connectionCloudTransferToCloud, true);
                    updateLinguaTransferToCloud = AddInsert(CurrentExchange.Navigazione.Lista.ElementAt(0), connectionCloudTransferToCloud, false);
                }
                else
                {
                    insertLinguaTransferToCloud = null;
                    updateLinguaTransferToCloud = null;
                }
                try
                {
                    // The whole list goes to UpdateNavigationHierarchy in a single call, with null
                    // as its second argument, together with the id set, the four commands and the
                    // progress settings. There is no per-item loop or break at this level.
                    UpdateNavigationHierarchy(CurrentExchange.Navigazione.Lista, null, idNavigazioniVeicoli, insertLingue, updateLingue, insertLinguaTransferToCloud, updateLinguaTransferToCloud, idThread, percentuale, calcolaSoloPercentuale);
                }
                catch (Exception ex)
                {
                    // Any exception escaping the hierarchy call counts as one error for the entire
                    // navigation step, however many items were already written.
                    Contatore += 1;
                    Errori += 1;
                    if (idThread != null)
                    {
                        if (!calcolaSoloPercentuale) //Blocca tutto
                            ThreadManagerController.LogThreadError(idThread, ex.Message);
                        else
                            new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento *Navigazioni*", ErrorMessage = ex.Message }.WriteLogFile();
                    }
                }

                insertLingue.Dispose();
                updateLingue.Dispose();

                if (connectionCloudTransferToCloud != null)
                {
                    insertLinguaTransferToCloud.Dispose();
                    updateLinguaTransferToCloud.Dispose();
                }
            }
            // This is logged even when the navigation list was empty and nothing ran.
            new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento database", ErrorID = 999999, ErrorMessage = "Fine tabella Navigazioni" }.WriteLogFile();
            if (Errori != 0)
                return 1;

            // The connections are closed here, only on the successful path after the last table.
            connectionCloud.Close();
            if (connectionCloudTransferToCloud != null)
                connectionCloudTransferToCloud.Close();
            new DataExchangeWriteLog(idThread, null, true) { ProcessName = "Inserimento database", ErrorID = 999999, ErrorMessage = "Processo terminato correttamente" }.WriteLogFile();
            return 0; //Nessun errore
        }
    }
}
