/*
 * Starts background jobs by method name through ThreadManagerController.StartBackgroundMethod, as
 * the routes do, each on a fresh database in a new library folder. The thread manager keeps its
 * threads statically, so each test reads its job back by the returned id, polling FindThread up to
 * 600 times at 100 ms (one minute) until Finito. IQuoteContext.LibPath is static and is reset by
 * every setup; DataExchangeLibraryPath is set only where a data file is written. Checks use the
 * job's Result, FileName and Stato, the rows, files and log lines left behind, and for the tenant
 * import the HTTP routes of the in-memory host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using ArticleImport;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Helper;
using velsaVex.Models;
using Xunit;

namespace velsaVex.Tests
{
    /// <summary>
    /// The threads routes start by name: GeneraFileDati (AggiornaDB),
    /// CreazioneRigheDaCodiciArticoloInternal (CreazioneRigheDaCodiciArticolo),
    /// CheckFile (the update check) and ImportTenantInternal (ImportTenant).
    /// </summary>
    public class ThreadJobTests
    {
        /// <summary>A new library folder (IQuoteContext.LibPath) holding a new database with brand ACME (version 3) and its article A1.</summary>
        static Brand FreshDatabase()
        {
            // Fresh(true) replaces both the database and LibPath.
            TestDatabase.Fresh(true);
            // The id is set here so it is known before saving; version 3 is the base the update
            // file name starts from.
            var brand = new Brand { Id = Guid.NewGuid(), Descrizione = "ACME", Label = "ACME", LastUpdateVersion = 3 };
            using (var db = new IQuoteContext())
            {
                db.Brands.Add(brand);
                db.Articoli.Add(new Articolo { Codice = "A1", RifBrand = brand, Status = Stato.Attivo });
                db.SaveChanges();
            }
            return brand;
        }

        /// <summary>Starts the thread by name as the routes do and waits until the thread manager reports it finished.</summary>
        static ThreadManagerController.ThreadInfo RunThread(ThreadManagerController.ThreadInfo.ThreadMethods method, object owner, params object[] parameters)
        {
            // The owner is the controller the method runs on; the parameters go through in the
            // order given, and an empty id fails the test.
            Guid id = new ThreadManagerController().StartBackgroundMethod(null, method.ToString(), owner, parameters);
            Assert.NotEqual(Guid.Empty, id);
            // At most 600 × 100 ms = 60 s; the ?. keeps the loop going while the thread is not yet
            // found.
            for (int i = 0; i < 600 && ThreadManagerController.FindThread(id)?.Finito != true; i++)
                Thread.Sleep(100);
            // Fails if the minute ran out before the job finished.
            Assert.True(ThreadManagerController.FindThread(id).Finito);
            return ThreadManagerController.FindThread(id);
        }

        [Fact]
        public void GeneraFileDatiWritesTheBrandAtTheNewVersionForTheUpdate()
        {
            Brand brand = FreshDatabase();
            // The data file goes to a DataExchange subfolder of the new library.
            IQuoteContext.DataExchangeLibraryPath = Path.Combine(IQuoteContext.LibPath, "DataExchange");
            ThreadManagerController.ThreadInfo info;
            // The context is handed to the thread as a parameter and is disposed only after
            // RunThread has seen the job finish.
            using (var db = new IQuoteContext(false, 1200))
                info = RunThread(ThreadManagerController.ThreadInfo.ThreadMethods.GeneraFileDati, new DataExchangeBaseController(),
                    DataExchangeType.Article, "ACME", 4, brand.Id, db, true);

            // Brand, old version 3, new version 4: ACME_3_4.xml.
            Assert.Equal("ACME_3_4.xml", info.Result);
            Assert.Equal("ACME_3_4.xml", info.FileName);
            // The brand's importing mark is gone once the job has ended.
            Assert.False(ThreadManagerController.IsBrandImporting("ACME"));
            string file = Path.Combine(IQuoteContext.DataExchangeLibraryPath, "ACME_3_4.xml");
            using (var db = new IQuoteContext())
                Assert.Single(db.FileHashTable.Where(f => f.FileName == "ACME_3_4.xml"));

            // Read back as a client's database loads it.
            FreshDatabaseWithout(file);
            using (var db = new IQuoteContext())
            {
                // TryImport is given the name without .xml; afterwards the brand stands at version
                // 4 and A1 is back.
                Assert.True(new BrandDataSyncController().TryImport(null, "ACME_3_4", "", false, db));
                Assert.Equal(4, db.Brands.Single(b => b.Descrizione == "ACME").LastUpdateVersion);
                Assert.Equal("A1", db.Articoli.Single().Codice);
            }
        }

        /// <summary>An empty database in a new library folder holding only the file.</summary>
        static void FreshDatabaseWithout(string file)
        {
            // The new library holds nothing but the copied file, so the import can take A1 only
            // from it.
            string dir = TestDatabase.Fresh(true);
            File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        }

        [Fact]
        public void CreazioneRigheDaCodiciArticoloStopsAtTheOfferRowsHiddenGuid()
        {
            FreshDatabase();
            Guid offertaId, userId;
            using (var db = new IQuoteContext())
            {
                var user = db.LoginUsers.Add(new LoginUser { LogName = "mario" });
                var offerta = db.OfferteTestata.Add(new OffertaTestata { Codice = "PR1", Status = Stato.Attivo, DataCreazione = DateTime.Now, Workgroup = new Workgroup { Descrizione = "W1" } });
                db.SaveChanges();
                offertaId = offerta.Id;
                userId = user.Id;
            }

            // Parameters: tenant name, article codes, offer id, user id, drawing name and a null
            // Guid?.
            var info = RunThread(ThreadManagerController.ThreadInfo.ThreadMethods.CreazioneRigheDaCodiciArticoloInternal, new OffertaTestataController(),
                IQuoteContext.TENANTIQUOTENAME, new List<string> { "A1" }, offertaId, userId, "progetto.dwg", (Guid?)null);

            // Blocked: the row for A1 is made by CreateOffertaRiga, and OffertaRiga's constructor
            // parses hidden string 929834 as a GUID; the thread ends through its error path.
            string blocker = Assert.Throws<FormatException>(() => new OffertaRiga()).Message;
            // No result, as the thread ended through its error path.
            Assert.Null(info.Result);
            // Today's log file in AppLocalPath, named yyyyMMdd.txt; one line must hold error
            // number 4946 together with the constructor's message.
            string log = File.ReadAllText(Path.Combine(DataExchangeWriteLog.AppLocalPath, DateTime.Today.ToString("yyyyMMdd") + ".txt"));
            Assert.Contains(log.Split('\n'), l => l.Contains("ID Error Number : 4946") && l.Contains(blocker));
        }

        [Fact]
        public void UpdateCheckWithoutGroupAccountFinishesItsThread()
        {
            FreshDatabase();

            // No group account is set, so the check ends through its error path.
            var info = RunThread(ThreadManagerController.ThreadInfo.ThreadMethods.CheckFile, new DataExchangeLiveUpdateController(), (LoginUser)null, false);

            // Stato is compared as text.
            Assert.Equal("TerminatedOnError", info.Stato);
            Assert.Null(info.Result);
        }

        [Fact]
        public void ImportTenantFinishesItsThreadOnSuccess()
        {
            string dir = TestDatabase.Fresh(true);
            using (var db = new IQuoteContext())
            {
                // The tenant Importato, with workgroup W1, exists before the import.
                db.Workgroups.Add(new Workgroup { Descrizione = "W1", Tenant = new Tenant { Descrizione = "Importato" } });
                db.SaveChanges();
            }
            // The archive as the export makes it, of an empty folder: nothing to import.
            Directory.CreateDirectory(Path.Combine(dir, "Temp", "vuoto"));
            // backup.fil in Temp holds only the empty folder vuoto.
            ZipUtils.CreateZipFromDirectories(Path.Combine(dir, "Temp", "backup.fil"), null, new List<string> { Path.Combine(dir, "Temp", "vuoto") }, null);

            using (HttpClient client = TestDatabase.Host())
            {
                // The route answers with the new thread's id as JSON; the path carries the tenant
                // Importato, the archive name backup and a third segment.
                Guid id = JsonConvert.DeserializeObject<Guid>(client.GetStringAsync("api/Tenant/ImportTenant/Importato/backup/nessuna").Result);
                ThreadManagerController.ThreadInfo info = null;
                // The sleep sits in the loop's step, so it follows each poll and the first poll is
                // not delayed.
                for (int i = 0; i < 600 && info?.Finito != true; i++, Thread.Sleep(100))
                    info = JsonConvert.DeserializeObject<ThreadManagerController.ThreadInfo>(client.GetStringAsync("api/ThreadManager/GetThread/" + id).Result);
                Assert.True(info.Finito);
                // Result comes back from JSON as the boolean true.
                Assert.Equal(true, info.Result);
            }
        }
    }
}
