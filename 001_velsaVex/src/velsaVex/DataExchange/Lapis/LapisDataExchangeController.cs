/*
 * Turns brand spreadsheets, read as DataTables, into article, description, accessory, connection,
 * navigation and price-list records for one brand. Each internal Create method walks its table row
 * by row and matches rows to stored articles by the trimmed code column. It adds new, changed or
 * cancelled records to the lists reached through the de member and stamps them with a
 * LastUpdateVersion taken from the brand. The description, accessory and connection methods search
 * de.Articolo.Lista before the database, so articles added there by CreateArticleTable on the same
 * de are found even when db has no row for them. Failures are caught per row and per table, logged
 * through DataExchangeWriteLog and counted; the int methods return 0 when no warning was counted
 * and 2 otherwise.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

namespace velsaVex.DataExchange.Lapis
{
    /// <summary>
    /// Every method below reads the language tables filled by the constructor, so an instance has
    /// to come from that constructor before any Create call.
    /// </summary>
    internal class LapisDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Maps each language key used in column names, such as "Inglese" in "db_Inglese", to the
        /// Lingua short codes that receive the same text. "Inglese" feeds three codes, so one
        /// English column produces three description records. GetValue builds its per-language
        /// dictionary from these keys, and SplitRowInLocalizedValues then indexes that dictionary
        /// with the five fixed names, so the key set must stay exactly these five.
        /// </summary>
        private Dictionary<String, List<String>> lingueSPecial = new Dictionary<string, List<String>>();
        /// <summary>
        /// Gives the two-digit suffix of the Allegato column that holds each language's technical
        /// sheet: "Italiano" reads Allegato_01 and "Inglese" Allegato_02. GetDescrizione indexes it
        /// with keys from lingueSPecial, so a key present there but absent here makes that lookup
        /// throw KeyNotFoundException.
        /// </summary>
        private Dictionary<String, String> linguePosizioneColonna = new Dictionary<string, String>();
        /// <summary>
        /// For the brand whose connection columns end in _X, maps each connection prefix to the
        /// suffix of the column that decides whether the connection exists. "AcquaCalda_X" is
        /// checked through "AcquaCalda_Diametro", and "Freon_X" through "Freon_Freon". A prefix
        /// absent here makes the lookup in CreateConnectionTable throw, which sends the row to its
        /// catch and skips the rest of that row's connections.
        /// </summary>
        private Dictionary<String, String> allacciRilevanti = new Dictionary<string, string>() {
            {"AcquaCalda","Diametro" },
            {"AcquaFredda","Diametro" },
            {"AcquaCalda/Soft","Diametro" },
            {"AcquaFredda/Soft","Diametro" },
            {"AttaccoElettrico1","Volt" },
            {"AttaccoElettrico2","Volt" },
            {"Vapore","Diametro" },
            {"Scarico","Diametro" },
            {"Gas1","Diametro" },
            {"Gas2","Diametro" },
            {"Freon","Freon" }
            };

        /// <summary>
        /// Both dictionaries must keep the same keys, because GetDescrizione reads
        /// linguePosizioneColonna with a key taken from lingueSPecial.
        /// </summary>
        internal LapisDataExchangeController()
        {
            LibPath = IQuoteContext.LibPath;
            lingueSPecial.Add("Inglese", new List<string>{ "EN", "en-US", "en-GB"});
            lingueSPecial.Add("Italiano", new List<string>{ "it-IT" });
            lingueSPecial.Add("Tedesco", new List<string>{ "de-DE" });
            lingueSPecial.Add("Francese", new List<string>{ "fr-FR" });
            lingueSPecial.Add("Spagnolo", new List<string> { "es-ES" });
            linguePosizioneColonna.Add("Inglese", "02");
            linguePosizioneColonna.Add("Italiano", "01");
            linguePosizioneColonna.Add("Tedesco", "03");
            linguePosizioneColonna.Add("Francese", "04");
            linguePosizioneColonna.Add("Spagnolo", "05");
        }
        
        
        /// <summary>
        /// Creates or updates one Articolo per row of products for the brand, then marks stored
        /// articles whose code appears in no row as cancelled. Stored articles are loaded once into
        /// a dictionary keyed by Codice. A new article is always added to de.Articolo.Lista, while
        /// an existing one is added only when a tracked field changed. An empty table throws on
        /// Rows[0], which ends in the outer catch and returns 2.
        /// </summary>
        internal int CreateArticleTable(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            // Constant true that the cancellation pass ORs into treovato when a stored code
            // matches a row.
            bool si = true;
            int warnings = 0;
            try
            {
                // Progress is reported through ThreadManagerController even when ThreadID is null.
                ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Registry: " + brand.Descrizione + "...");
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
                // Log entries are written twice: to the thread log only when ThreadID has a value,
                // and to the parameterless log in every case.
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleList", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleList", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();

                //Trasformo i dati dell'articolo importato in un oggetto Articolo

                var firstRow = products.Rows[0];
                // The supplier name is read from the first row only and applied to every article
                // the table creates or updates.
                string NomeFornitore = firstRow.Field<string>("Fornitore");
                // The supplier is searched in de.Anagrafica.Lista, then in the database, and is
                // otherwise created with a fresh Guid. A record found by the second step or
                // created by the third is added to de.Anagrafica.Lista once, guarded by the Id
                // check that follows.
                Anagrafica forn = de.Anagrafica.Lista.Where(a => (a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore)).FirstOrDefault();
                if (forn == null)
                {
                    forn = db.Anagrafiche.Where(a => (a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore)).FirstOrDefault();

                    if (forn == null)
                        forn = new Anagrafica()
                        {
                            Ragionesociale = NomeFornitore,
                            Id = Guid.NewGuid(),
                            Type = TipoAnagrafica.Fornitore
                        };
                    if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null)
                        de.Anagrafica.Lista.Add(forn);
                }
                // Loads every stored Articolo-type article of the brand, with its brand and
                // supplier, without change tracking, keyed by Codice. ToDictionary throws when two
                // stored articles share a Codice, which ends the whole method in the outer catch.
                // Edits to these detached objects reach the output only when the object is added
                // to de.Articolo.Lista.
                var ArtsDB = db.Articoli.Include(a => a.RifBrand).Include(a=> a.RifFornitore).Where(a => (a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)).AsNoTracking().ToDictionary(a => a.Codice, a => a);
                // A 1-based row position for row-level log entries; it is incremented before the
                // empty-code check, so skipped rows still advance it.
                int Counter = 0;
                foreach (DataRow dr in products.Rows)
                {
                    try
                    {
                        Counter++;
                        bool modified = false;
                        string codice = dr.Field<string>("L01_Codice");
                        // Only an empty string is skipped here; a null code reaches TrimEnd,
                        // throws, and is logged as a row warning.
                        if (codice == "")
                        {
                            continue;
                        }
                        // Trailing spaces are removed before every lookup, so "ABC  " and "ABC"
                        // match the same stored article.
                        codice = codice.TrimEnd(' ');
                        // An article already in de.Articolo.Lista, from an earlier row with the
                        // same code or an earlier call on the same de, is not processed again, so
                        // the first such row wins. A repeated code whose first row left an
                        // existing article unchanged is not in that list, so its later row is
                        // processed again.
                        if (de.Articolo.Lista.Any(a => (a.Codice == codice)))
                        {
                            continue;
                        }
                        // se è già nel sistema aggiorno i dati e lo metto tra gli articoli in modifica, se no lo inserisco come nuovo
                        ArtsDB.TryGetValue(codice, out var Art);
                        // New article: identity, brand and code come from the row. Packaging sizes
                        // and steam and refrigerant power start at zero, and CodPnc repeats the
                        // code.
                        if (Art == null)
                        {
                            Art = new Articolo()
                            {
                                Id = Guid.NewGuid(),
                                RifBrand = brand,
                                RefRevisione = null,
                                RifFornitore = null
                            };
                            Art.Codice = codice;
                            var modello = dr.Field<string>("Modello");
                            Art.Modello = modello;
                            Art.Status = Stato.Attivo;
                            Art.Dataupdate = DateTime.UtcNow;
                            Art.Type = TipoArticolo.Articolo;
                            // Dimensions, weight and volume come from text columns through
                            // StringToDouble. Column names must match exactly, including the
                            // accented "Profondità", or Field throws and the row is logged and
                            // counted.
                            Art.Larghezza = StringToDouble(dr.Field<string>("Larghezza"));
                            Art.Profondita = StringToDouble(dr.Field<string>("Profondità"));
                            Art.Altezza = StringToDouble(dr.Field<string>("Altezza"));
                            Art.Peso = StringToDouble(dr.Field<string>("Peso"));
                            Art.Volume = StringToDouble(dr.Field<string>("Volume"));

                            // Only the brand whose lowercase description equals this literal
                            // carries electrical and gas power, from KWatt and KCal. For any other
                            // brand both are set to zero on creation and left untouched on update.
                            if (brand.Descrizione.ToLower().Equals("talmerio"))
                            {
                                Art.KwElettrico = StringToDouble(dr.Field<string>("KWatt"));
                                Art.KwGas = StringToDouble(dr.Field<string>("KCal"));
                            }
                            else
                            {
                                Art.KwGas = 0;
                                Art.KwElettrico = 0;
                            }

                            Art.KwVapore = 0;
                            Art.LarghezzaImballo = 0;
                            Art.ProfonditaImballo = 0;
                            Art.AltezzaImballo = 0;
                            Art.PesoImballo = 0;
                            Art.VolumeImballo = 0;
                            Art.CodPnc = codice;
                            Art.KwRefrigerante = 0;
                            // Only the file name of the image path is kept, so a folder in the
                            // cell is dropped; an empty or null cell gives null.
                            var immagine = string.IsNullOrEmpty(dr.Field<string>("Immagine")) ? null : Path.GetFileName(dr.Field<string>("Immagine"));
                            Art.Filephoto = immagine;
                            var dwg = "";
                            // The drawing reference prefers the 3D block and falls back to the 2D
                            // block when the 3D cell is blank.
                            dwg = string.IsNullOrWhiteSpace(dr.Field<string>("AcadBlk3D")) ? null : System.IO.Path.GetFileName(dr.Field<string>("AcadBlk3D"));
                            if (string.IsNullOrWhiteSpace(dwg))
                                dwg = string.IsNullOrWhiteSpace(dr.Field<string>("AcadBlk2D")) ? null : System.IO.Path.GetFileName(dr.Field<string>("AcadBlk2D"));
                            // When the file name contains underscores, only the second segment is
                            // kept: "ABC_XYZ123_3D.dwg" becomes "XYZ123", and "ABC_XYZ.dwg"
                            // becomes "XYZ.dwg". A name without underscores is kept whole.
                            // CreateConnectionTable later names its .txt file after this value.
                            if (!string.IsNullOrWhiteSpace(dwg))
                            {
                                var data = dwg.Split('_');
                                if (data.Length > 1)
                                    dwg = data[1];
                            }
                            Art.Filedwg = dwg;
                            Art.FileRfa = null;

                            Art.RifFornitore = forn;
                            Art.TipoAccessorio = null;
                            // Every article this method writes, whether new, changed or cancelled,
                            // is stamped one version past the brand's current LastUpdateVersion.
                            // The description, accessory and connection methods use the same +1,
                            // while the navigation and price-list methods use the current value.
                            Art.LastUpdateVersion = brand.LastUpdateVersion + 1;

                            de.Articolo.Lista.Add(Art);
                        }
                        else
                        {
                            // Existing article: Modello, Dataupdate and Type are overwritten but
                            // do not set modified. A row that changes only the model name
                            // therefore does not send the article to de.Articolo.Lista.
                            var modello = dr.Field<string>("Modello");
                            Art.Modello = modello;
                            Art.Dataupdate = DateTime.UtcNow;
                            Art.Type = TipoArticolo.Articolo;
                            // Each tracked field is compared with the parsed row value before it
                            // is overwritten, and modified stays true once any comparison differs.
                            // The doubles are compared with !=, so any difference in the parsed
                            // value counts.
                            modified |= Art.Larghezza != StringToDouble(dr.Field<string>("Larghezza"));
                            Art.Larghezza = StringToDouble(dr.Field<string>("Larghezza"));
                            modified |= Art.Profondita != StringToDouble(dr.Field<string>("Profondità"));
                            Art.Profondita = StringToDouble(dr.Field<string>("Profondità"));
                            modified |= Art.Altezza != StringToDouble(dr.Field<string>("Altezza"));
                            Art.Altezza = StringToDouble(dr.Field<string>("Altezza"));
                            modified |= Art.Peso != StringToDouble(dr.Field<string>("Peso"));
                            Art.Peso = StringToDouble(dr.Field<string>("Peso"));
                            modified |= Art.Volume != StringToDouble(dr.Field<string>("Volume"));
                            Art.Volume = StringToDouble(dr.Field<string>("Volume"));
                            modified |= Art.CodPnc != codice;
                            Art.CodPnc = codice;

                            // As on creation, power values are tracked only for this brand.
                            if (brand.Descrizione.ToLower().Equals("talmerio"))
                            {
                                modified |= Art.KwElettrico != StringToDouble(dr.Field<string>("KWatt"));
                                Art.KwElettrico = StringToDouble(dr.Field<string>("KWatt"));
                                modified |= Art.KwGas != StringToDouble(dr.Field<string>("KCal"));
                                Art.KwGas = StringToDouble(dr.Field<string>("KCal"));
                            }

                            // The image and drawing names are derived exactly as for a new
                            // article, so the same row always yields the same names, and a change
                            // in either counts as a modification.
                            var immagine = string.IsNullOrEmpty(dr.Field<string>("Immagine")) ? null : Path.GetFileName(dr.Field<string>("Immagine"));
                            modified |= Art.Filephoto != immagine;
                            Art.Filephoto = immagine;
                            var dwg = "";
                            dwg = string.IsNullOrWhiteSpace(dr.Field<string>("AcadBlk3D")) ? null : System.IO.Path.GetFileName(dr.Field<string>("AcadBlk3D"));
                            if (string.IsNullOrWhiteSpace(dwg))
                                dwg = string.IsNullOrWhiteSpace(dr.Field<string>("AcadBlk2D")) ? null : System.IO.Path.GetFileName(dr.Field<string>("AcadBlk2D"));
                            if (!string.IsNullOrWhiteSpace(dwg))
                            {
                                var data = dwg.Split('_');
                                if (data.Length > 1) dwg = data[1];
                            }
                            modified |= Art.Filedwg != dwg;
                            Art.Filedwg = dwg;
                            // RifFornitore and LastUpdateVersion are set on the detached object in
                            // every case, but they reach the output only when some tracked field
                            // changed.
                            Art.RifFornitore = forn;
                            Art.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            if (modified)
                                de.Articolo.Lista.Add(Art);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failing row is logged with its Counter position and counted, and the
                        // loop continues with the next row.
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5377, RowNumber = Counter, ErrorMessage = e.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5377, RowNumber = Counter, ErrorMessage = e.Message }.WriteToLog();
                        warnings++;
                    }
                }
                try
                {
                    bool treovato = false;
                    // Any stored article whose code is in no row is marked cancelled. The codes
                    // here are compared after trimming trailing spaces, as in the article loop.
                    foreach (var item in ArtsDB)
                    {
                        treovato = false;
                        // Every row is scanned again for each stored article, so the cost grows
                        // with stored articles times rows. A null code becomes null through the ?.
                        // operator and never matches.
                        foreach (DataRow dr in products.Rows)
                        {
                            string codiceProdotto = dr.Field<string>("L01_Codice")?.TrimEnd(' ');
                            if (item.Key.Equals(codiceProdotto))
                            {
                                treovato |= si;
                            }
                            else
                                treovato = treovato;
                        }
                        if (!treovato)
                        {
                            // The article is cancelled, not removed: its Status changes on the
                            // detached object, which then goes to de.Articolo.Lista.
                            item.Value.Status = Stato.Cancellato;
                            // Cancelled articles get the brand's next version, as changed ones do.
                            item.Value.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.Articolo.Lista.Add(item.Value);
                        }
                    }
                }
                catch (Exception e)
                {

                    // A failure in the cancellation pass is logged once, without a row number, and
                    // counted. Articles marked before the failure stay in the list.
                    if (ThreadID != null)
                        new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5177, ErrorMessage = e.Message }.WriteToLog();
                    new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5177, ErrorMessage = e.Message }.WriteToLog();
                    warnings++;
                }
            }
            catch (Exception ex)
            {
                // Failures outside the row loop, such as an empty table, a duplicate stored Codice
                // or a database error, land here and also skip the cancellation pass.
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5378, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5378, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
            }
            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();
            // Returns 0 when no exception was counted and 2 for any number of them, so one failing
            // row and a hundred give the same result.
            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Writes the short and long description and the technical-sheet name of each article row
        /// for every Lingua code. It cancels stored descriptions whose language no longer appears
        /// for that article. Articles must already exist in de.Articolo.Lista or in the database; a
        /// row whose code is found in neither is logged and counted. A null brand or db is logged
        /// with START, error and END entries and returns 2 at once.
        /// </summary>
        internal int CreateDescriptionTable(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            if (brand == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null) ? "NULL" : brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5391, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null) ? "NULL" : brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5391, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                return 2;
            }
            int warnings = 0;
            try
            {
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();
                ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Descriptions: " + brand.Descrizione + "...");
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
                // Stored articles of the brand keyed by Codice. A duplicate stored Codice makes
                // ToDictionary throw, which ends the method in the outer catch with 2.
                var ArtsDB = db.Articoli.Where(a => (a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)).AsNoTracking().ToDictionary(a => a.Codice, a => a);
                int Counter = 0;
                // Holds the Lingua Ids that received a description for the article currently being
                // read (ArtCorr); it is cleared whenever a new article starts.
                List<Guid> linguePresenti = new List<Guid>();
                // ArtCorr is the article whose rows are being read, and Art is the article of the
                // current row. Both live outside the loop so the grouping carries over from row to
                // row.
                Articolo ArtCorr = null, Art = null;
                bool modified = false;
                foreach (DataRow dr in products.Rows)
                {
                    try
                    {
                        Counter++;
                        // modified is reset per row here and again per language code below, so one
                        // language's change never marks another language.
                        modified = false;
                        string codice = dr.Field<string>("L01_Codice");
                        if (codice == "")
                        {
                            continue;
                        }
                        codice = codice.TrimEnd(' ');
                        // The in-memory list is searched first, so an article created by an
                        // earlier step on the same de is found even when db has no row for it.
                        Art = de.Articolo.Lista.FirstOrDefault(a => (a.Codice == codice));
                        if (Art == null)
                        {
                            ArtsDB.TryGetValue(codice, out Art);
                            if (Art == null)
                                throw new Exception("Article with code " + codice + " not found");
                        }

                        // cancellazione descrizioni di tabelle di riferimento di articoli non utilizzati
                        // Rows are expected to be grouped by article: when the code changes,
                        // descriptions of the previous article in a language not seen in its rows
                        // are marked as cancelled. If the same article shows up again further
                        // down, its languages are reset and checked a second time.
                        if (ArtCorr != null && ArtCorr != Art)
                        {
                            // Only stored descriptions with a non-empty short text are candidates.
                            // Each one whose language Id is missing from linguePresenti is marked
                            // Cancellato, stamped with the next version and added to
                            // de.ArticoloDescrizione.Lista. For example, if the stored article had
                            // Italian and German texts and the file now fills only Italian, the
                            // de-DE description is cancelled.
                            var languages = db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id && !string.IsNullOrEmpty(a.DescrizBreve)).AsNoTracking().ToList();
                            foreach (var l in languages)
                            {
                                if (!linguePresenti.Contains(l.RifLanguage.Id))
                                {
                                    l.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                    l.Status = Stato.Cancellato;
                                    de.ArticoloDescrizione.Lista.Add(l);
                                }
                            }
                            ArtCorr = Art;
                            linguePresenti.Clear();
                        }
                        // The first row of the table only sets ArtCorr; nothing is cancelled until
                        // the code changes or the loop ends.
                        if (ArtCorr == null)
                            ArtCorr = Art;

                        // Every language key expands to its Lingua codes, so the English columns
                        // are written to EN, en-US and en-GB alike.
                        foreach (var lingue in lingueSPecial)
                        {
                            foreach (var langCode in lingue.Value)
                            {
                                modified = false;
                                // The Lingua is matched by exact DescrizioneBreve in
                                // de.Lingua.Lista.
                                Lingua Lingua = de.Lingua.Lista.FirstOrDefault(l => l.DescrizioneBreve == langCode);
                                // One detached database query runs per language code per row. The
                                // five keys expand to seven codes, so a table of 1,000 rows makes
                                // 7,000 description queries.
                                var DescrTable = db.ArticoliDescrizione.Include(a => a.RifArticolo).Include(a => a.RifLanguage).AsNoTracking().Where(p => p.RifArticolo.Id == Art.Id && p.RifLanguage.Id == Lingua.Id).FirstOrDefault();
                                // Texts come from columns named after the language key: every
                                // English code reads db_Inglese, dl_Inglese and Allegato_02.
                                var DescrBreve = GetDescrizione(TipoDescrizione.DescrizioneBreve, dr, lingue.Key);
                                var DescrLunga = GetDescrizione(TipoDescrizione.DescrizioneLunga, dr, lingue.Key);
                                var SchedaTecnica = GetDescrizione(TipoDescrizione.SchedaTecnica, dr, lingue.Key);

                                if (!string.IsNullOrWhiteSpace(SchedaTecnica))
                                    SchedaTecnica = System.IO.Path.GetFileName(SchedaTecnica);

                                // The continue comes before linguePresenti.Add, so a language left
                                // fully empty in the row counts as absent, and its stored
                                // description is cancelled when the article is flushed.
                                if (string.IsNullOrWhiteSpace(DescrBreve) && string.IsNullOrWhiteSpace(DescrLunga) && string.IsNullOrWhiteSpace(SchedaTecnica))
                                {
                                    //non aggiungo nulla se ne è completamente vuota
                                    continue;
                                }
                                // New language for the article: the description takes the
                                // article's Status and the next version. Its language is recorded
                                // as present even when the record is then left out because its
                                // short text is empty.
                                if (DescrTable == null)
                                {
                                    // se è una nuova lingua inserisco la descrizione
                                    DescrTable = new ArticoloDescrizione
                                    {
                                        DescrizBreve = DescrBreve,
                                        DescrizCompleta = DescrLunga,
                                        Filetechnics = SchedaTecnica,
                                        Status = Art.Status,
                                        Dataupdate = DateTime.UtcNow,
                                        RifLanguage = Lingua,
                                        RifArticolo = Art,
                                        Id = Guid.NewGuid()
                                    };
                                    linguePresenti.Add(Lingua.Id);
                                    DescrTable.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                    if (!DescrTable.DescrizBreve.Equals(""))
                                        de.ArticoloDescrizione.Lista.Add(DescrTable);
                                }
                                else
                                {
                                    //se ci sono variazioni la aggiorno 
                                    modified |= DescrTable.DescrizBreve == null || !DescrTable.DescrizBreve.Equals(DescrBreve, StringComparison.InvariantCulture);
                                    DescrTable.DescrizBreve = DescrBreve;
                                    modified |= DescrTable.DescrizCompleta == null || !DescrTable.DescrizCompleta.Equals(DescrLunga);
                                    DescrTable.DescrizCompleta = DescrLunga;
                                    modified |= DescrTable.Filetechnics == null || !DescrTable.Filetechnics.Equals(SchedaTecnica);
                                    DescrTable.Filetechnics = SchedaTecnica;
                                    modified |= DescrTable.Status != Art.Status;
                                    DescrTable.Status = Art.Status;
                                    DescrTable.Dataupdate = DateTime.UtcNow;
                                    // The language is recorded as present whether or not anything
                                    // changed, which keeps an unchanged description from being
                                    // cancelled later.
                                    linguePresenti.Add(Lingua.Id);
                                    if (modified)
                                    {
                                        DescrTable.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                        de.ArticoloDescrizione.Lista.Add(DescrTable);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failing row is logged with its position and counted; linguePresenti
                        // keeps any languages recorded before the failure.
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing produtcs descriptions", ErrorID = 5379, RowNumber = Counter, ErrorMessage = e.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Importing produtcs descriptions", ErrorID = 5379, RowNumber = Counter, ErrorMessage = e.Message }.WriteToLog();
                        warnings++;
                    }
                }
                // The last article is never followed by a code change, so its leftover languages
                // are cancelled here by the same rule as inside the loop.
                if (ArtCorr != null)
                {
                    foreach (var l in db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id && !string.IsNullOrEmpty(a.DescrizBreve)).AsNoTracking().ToList())
                    {
                        if (!linguePresenti.Contains(l.RifLanguage.Id))
                        {
                            l.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            l.Status = Stato.Cancellato;
                            de.ArticoloDescrizione.Lista.Add(l);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing products descriptions", ErrorID = 5380, ErrorMessage = e.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Importing products descriptions", ErrorID = 5380, ErrorMessage = e.Message }.WriteToLog();
                warnings++;
            }
            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();
            // Returns 0 or 2, as CreateArticleTable does.
            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Links each parent article to the accessories listed in its Accessori cell, one per line.
        /// It creates ArticoloLegameAccessorio records or updates their status, and cancels stored
        /// links of a parent that the table no longer lists. Parents are found by trimmed
        /// L01_Codice. Accessories are found by Modello in de.Articolo.Lista and then by Codice
        /// among stored articles. Unknown parents or accessories are logged and skipped without
        /// being counted as warnings.
        /// </summary>
        internal int CreateAccessoriesTable(DataTable Accessories, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            if (brand == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null) ? "NULL" : brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5392, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null) ? "NULL" : brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5392, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                return 2;
            }
            int warnings = 0;
            // Row position for the log, counted before any check.
            int numRow = 0;
            try
            {
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();

                // This list holds the Ids of the accessory links seen for the current parent, not
                // language Ids. Stored links whose Id is absent are cancelled when the parent
                // changes.
                List<Guid> linguePresenti = new List<Guid>();
                Articolo ArtCorr = null, ArtPadre = null;
                var ArtsDB = db.Articoli.Where(a => (a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)).AsNoTracking().ToDictionary(a => a.Codice, a => a);
                foreach (DataRow dr in Accessories.Rows)
                {
                    numRow++;
                    String Code = dr.Field<string>("L01_Codice");
                    // A null code throws here, outside the inner try, so the exception reaches the
                    // outer catch and stops the rest of the table.
                    Code = Code.TrimEnd(' ');
                    String Dest = dr.Field<string>("Accessori");
                    ArtPadre = de.Articolo.Lista.Where(a => (a.Codice.Equals(Code))).FirstOrDefault();
                    if (ArtPadre == null)
                    {
                        ArtsDB.TryGetValue(Code, out ArtPadre);
                        if (ArtPadre == null)
                        {
                            new DataExchangeWriteLog() { ProcessName = "Cannot find Product with code " + Code, RowNumber = numRow, ErrorMessage = "" }.WriteToLog();
                            continue;
                        }
                    }
                    // Each line of the cell is one accessory. Split also runs outside the inner
                    // try, so a null Accessori cell ends the table in the outer catch as well.
                    // Empty lines, such as the one after a trailing newline, are skipped below.
                    string[] Accs = Dest.Split('\n');
                    foreach (string acc in Accs)
                    {
                        try
                        {
                            if (string.IsNullOrEmpty(acc))
                            {
                                continue;
                            }
                            // The in-memory search compares Modello, while the database fallback
                            // uses the same text as a Codice key. A line can therefore match the
                            // model of an article in de or the code of a stored one.
                            Articolo ArtAccessorio = de.Articolo.Lista.Where(a => (a.Modello.Equals(acc))).FirstOrDefault();
                            if (ArtAccessorio == null)
                            {
                                ArtsDB.TryGetValue(acc, out ArtAccessorio);
                                if (ArtAccessorio == null)
                                {
                                    new DataExchangeWriteLog() { ProcessName = "Cannot find Accessori with code " + acc, RowNumber = numRow, ErrorMessage = "" }.WriteToLog();
                                    continue;
                                }
                            }

                            // h is the parent of the current line; the block that follows compares
                            // it with ArtCorr to detect that a new parent began.
                            var h = ArtPadre;

                            // A parent change is detected only when an accessory line reaches this
                            // point. A parent whose lines are all unknown accessories never
                            // becomes ArtCorr, so its stored links are never checked.
                            if (ArtCorr != null && ArtCorr != h)
                            {
                                // Stored links of the previous parent that did not appear in its
                                // rows are cancelled. Unlike cancelled descriptions, they keep
                                // their old LastUpdateVersion.
                                var accessories = db.ArticoliLegamiAccessori.Include(b => b.RifAccessorio).Include(a => a.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id).AsNoTracking().ToList();
                                foreach (var l in accessories)
                                {
                                    if (!linguePresenti.Contains(l.Id))
                                    {
                                        l.Status = Stato.Cancellato;
                                        de.ArticoloLegameAccessorio.Lista.Add(l);
                                    }
                                }
                                ArtCorr = h;
                                linguePresenti.Clear();
                            }
                            if (ArtCorr == null)
                            {
                                ArtCorr = h;
                            }

                            // Looks up the existing link between parent and accessory, with one
                            // detached query per accessory line.
                            var LegameAssociazione = db.ArticoliLegamiAccessori.Include(b => b.RifAccessorio).Include(a => a.RifArticolo).AsNoTracking().Where(p => p.RifArticolo.Id == ArtPadre.Id && p.RifAccessorio.Id == ArtAccessorio.Id).FirstOrDefault();
                            bool modified = false;
                            
                            if (LegameAssociazione == null)
                            {
                                // A new link starts active, with zero quantity and order, no
                                // offsets or rotation, and Base false, and it is stamped with the
                                // next version.
                                LegameAssociazione = new ArticoloLegameAccessorio
                                {
                                    Quantita = 0,
                                    Status = Stato.Attivo,
                                    Dataupdate = DateTime.UtcNow,
                                    RifArticolo = ArtPadre,
                                    RifAccessorio = ArtAccessorio,
                                    DeltaX = null,
                                    DeltaY = null,
                                    DeltaZ = null,
                                    Rotazione = null,
                                    Base = false,
                                    Ordine = 0,
                                    Id = Guid.NewGuid()
                                };
                                linguePresenti.Add(LegameAssociazione.Id);
                                LegameAssociazione.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                de.ArticoloLegameAccessorio.Lista.Add(LegameAssociazione);
                            }
                            else
                            {
                                // modified is true when the stored link status differs from either
                                // the parent's or the accessory's status.
                                modified |= LegameAssociazione.Status != ArtPadre.Status || LegameAssociazione.Status != ArtAccessorio.Status;
                                // A cancelled parent passes its status to the link; otherwise a
                                // cancelled accessory passes its status; otherwise the link is
                                // Attivo. Parent Attivo with accessory Cancellato gives
                                // Cancellato, a cancelled parent gives Cancellato whatever the
                                // accessory, and both Attivo give Attivo. A null status counts as
                                // the enum default through GetValueOrDefault.
                                LegameAssociazione.Status = ArtPadre.Status.GetValueOrDefault() != Stato.Cancellato ? (ArtAccessorio.Status.GetValueOrDefault() == Stato.Cancellato ? ArtAccessorio.Status : Stato.Attivo) : ArtPadre.Status;
                                LegameAssociazione.Dataupdate = DateTime.UtcNow;
                                // The link Id is recorded as present even when nothing changed, so
                                // an unchanged link survives the parent flush.
                                linguePresenti.Add(LegameAssociazione.Id);
                                if (modified)
                                {
                                    LegameAssociazione.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                    de.ArticoloLegameAccessorio.Lista.Add(LegameAssociazione);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failing accessory line is logged with its row number and counted,
                            // and the other lines of the cell continue.
                            if (ThreadID != null)
                                new DataExchangeWriteLog(ThreadID) { ProcessName = "Import accessory data", ErrorID = 5381, RowNumber = numRow, ErrorMessage = e.Message }.WriteToLog();
                            new DataExchangeWriteLog() { ProcessName = "Import accessory data", ErrorID = 5381, RowNumber = numRow, ErrorMessage = e.Message }.WriteToLog();
                            warnings++;
                        }
                    }
                }
                // Flushes the last parent, which has no following parent to trigger the check
                // inside the loop.
                if (ArtCorr != null)
                {
                    foreach (var l in db.ArticoliLegamiAccessori.Include(b => b.RifAccessorio).Include(a => a.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id).AsNoTracking().ToList())
                    {
                        if (!linguePresenti.Contains(l.Id))
                        {
                            l.Status = Stato.Cancellato;
                            de.ArticoloLegameAccessorio.Lista.Add(l);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "Import accessory data", ErrorID = 5382, ErrorMessage = e.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Import accessory data", ErrorID = 5382, ErrorMessage = e.Message }.WriteToLog();
                warnings++;
            }
            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** END ******" }.WriteToLog();
            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Builds the connection records of each article row, meaning AllacciamentoArticolo links
        /// and their property instances. For each article it then writes a tab-separated text file
        /// of connection layers and offsets beside the brand's CAD blocks. Which columns count as
        /// connections depends on the brand: a fixed list of localized columns for one brand, every
        /// column containing "_X" for the other, and none for any other brand. ImportConnectionData
        /// does the work for each connection and shares the warning counter by ref.
        /// </summary>
        internal int CreateConnectionTable(DataTable products, Brand brand, IQuoteContext db, Guid? ThreadID)
        {
            int numRow = 0;
            int warnings = 0;
            try
            {
                if (brand == null || db == null)
                {
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null) ? "NULL" : brand.Descrizione }.WriteToLog();
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5393, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                    new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null) ? "NULL" : brand.Descrizione }.WriteToLog();
                    new DataExchangeWriteLog() { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5393, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                    new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                }
                string c = "";
                if (brand.Parent != null)
                    c = brand.Parent.Descrizione;
                // Starts a new log session whose header names the products parameter and the
                // brand.
                new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** START ***** CreaateConnectionTable Params: {nameof(products)}, {brand.Descrizione}");
                if (brand == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = $"No brand found with name: {brand.Descrizione}" }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreaateConnectionTable");
                }
                LoadTipiAllacciamento(db);
                LoadAllacciamenti(db);

                // Both dictionaries are keyed by Codice. A duplicate code in either makes
                // ToDictionary throw, which lands in the outer catch; that catch counts one
                // warning and writes no log entry.
                var ArtsDB = db.Articoli.Where(a => (a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)).AsNoTracking().ToDictionary(a => a.Codice, a => a);
                var AllaccDB = db.Allacciamenti.AsNoTracking().ToDictionary(a => a.Codice, a => a);
                var ListaColAllaccio = new List<String>();
                // Fixed-column brand: connections come from seven named columns, each with one
                // localized variant per language key, such as Gas_Inglese.
                if (brand.Descrizione.ToLower().Equals("talmerio"))
                {
                    ListaColAllaccio = new List<String>() { "Alimentazione", "AcquaAddolcita", "AcquaCalda", "AcquaFredda", "Scarico1", "Scarico2", "Gas" };
                }
                else if (brand.Descrizione.ToLower().Equals("brarezo"))
                {
                    // _X-column brand: every column whose name contains "_X", such as
                    // "AcquaCalda_X", is one connection.
                    foreach (DataColumn column in products.Columns)
                    {
                        if (column.ColumnName.Contains("_X"))
                        {
                            ListaColAllaccio.Add(column.ColumnName);
                            ListaColAllaccio = ListaColAllaccio.Distinct().ToList();
                        }
                    }
                }



                foreach (DataRow dr in products.Rows)
                {
                    try
                    {
                        // Each article gets its own file body. The header line alone means no
                        // connection was written, so the file is produced only when at least one
                        // data line follows it.
                        var ConnessioneDWG = new List<String>();
                        ConnessioneDWG.Add("Dwg\tLayer\tDeltaX\tDeltaY\tDeltaZ");
                        string codice = dr.Field<string>("L01_Codice");
                        if (string.IsNullOrEmpty(codice))
                        {
                            continue;
                        }
                        codice = codice.TrimEnd(' ');
                        // Parent lookup searches de.Articolo.Lista and then the stored articles;
                        // an unknown code throws, and the row is logged and counted.
                        Articolo ArtPadre = de.Articolo.Lista.Where(a => a.Codice.Equals(codice)).FirstOrDefault();
                        if (ArtPadre == null)
                        {
                            ArtsDB.TryGetValue(codice, out ArtPadre);
                            if (ArtPadre == null)
                                throw new Exception(string.Format("Error find article with Codice = '{0}' AND RifBrand_Id = '{1}'", codice, brand.Id));
                        }
                        foreach (String ColAllaccio in ListaColAllaccio)
                        {
                            if (brand.Descrizione.ToLower().Equals("talmerio"))
                            {
                                // A connection of the fixed-column brand is read only when its
                                // English column is filled.
                                if (!string.IsNullOrEmpty(dr.Field<string>($"{ColAllaccio}_Inglese")))
                                {
                                    String allaccio = ImportConnectionData(dr, ColAllaccio, AllaccDB, ArtPadre, brand, db, ref warnings, de);
                                    if (!string.IsNullOrEmpty(allaccio))
                                        ConnessioneDWG.Add(allaccio);
                                }
                            }else if (brand.Descrizione.ToLower().Equals("brarezo"))
                            {
                                // "AcquaCalda/Soft_X" gives the prefix "AcquaCalda/Soft" and the
                                // deciding column "AcquaCalda/Soft_Diametro"; a blank or "0" value
                                // there means the article has no such connection.
                                String colonnaCercata = ColAllaccio.Split('_')[0]; // rimuovo la terminazione _X (cerco le colonne di importazione in base a quello che è presente in ListaColAllaccio)
                                string nomeColonnaRilevante = $"{colonnaCercata}_{allacciRilevanti[colonnaCercata]}";
                                if (!string.IsNullOrEmpty(dr.Field<string>(nomeColonnaRilevante)))
                                {
                                    if (!dr.Field<string>(nomeColonnaRilevante).Equals("0")) // se il valore della colonna rilevante é 0, vuol dire che non ci sono allaccamenti
                                    {
                                        String allaccio = ImportConnectionData(dr, ColAllaccio, AllaccDB, ArtPadre, brand, db, ref warnings, de);
                                        if (!string.IsNullOrEmpty(allaccio))
                                            ConnessioneDWG.Add(allaccio);
                                    }
                                    
                                }
                            }
                                
                        }
                        if (ConnessioneDWG.Count > 1)
                        {
                            // The folder LibPath/CadBlocks/<LibraryFolder> is created when absent,
                            // and the file is named after the article's drawing, so Filedwg
                            // "XYZ123" gives XYZ123.txt. WriteAllLines replaces any file of that
                            // name from an earlier run.
                            Directory.CreateDirectory(Path.Combine(IQuoteContext.LibPath, "CadBlocks", brand.LibraryFolder));
                            String txtFilename = Path.Combine(IQuoteContext.LibPath, "CadBlocks", brand.LibraryFolder, Path.GetFileNameWithoutExtension(ArtPadre.Filedwg) + ".txt");
                            File.WriteAllLines(txtFilename, ConnessioneDWG);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failing article row is logged without its row number and counted, and
                        // the next row starts with a fresh file body.
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "Import products connections", ErrorID = 5398, ErrorMessage = e.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5398, ErrorMessage = e.Message }.WriteToLog();
                        warnings++;
                    }
                }
            }
            catch (Exception)
            {
                warnings++;
            }
            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Reads one connection of one article. It picks the connection code IQTipo from the
        /// column, builds the property instances, then creates or updates the AllacciamentoArticolo
        /// and adds changed records to de. Returns the CAD file line, or an empty string when no
        /// properties were built or the article has no drawing. Returns null when the code is
        /// unknown in de and in the database, or after a logged exception. The de parameter shadows
        /// the member of the same name, but the caller passes that member, so both refer to the
        /// same object.
        /// </summary>
        private String ImportConnectionData(DataRow product, String colonna, IDictionary<string, Allacciamento> AllaccioDB, Articolo ArtPadre, Brand brand, IQuoteContext db, ref int warnings, DataExchange de)
        {
            try
            {
                String Result = "";
                AllacciamentoArticolo AlbInsert = null;
                string IQTipo = "";
                double deltaX, deltaY;
                // Filled only on the fixed-column path, by GetValue, with keys such as Tensione,
                // Frequenza, Diametro or Altezza; GetListaProprietaAllacciamento reads it.
                var valoriLocalizzati = new Dictionary<String, ValoreLocalizzato>();
                bool isTrifase = false;
                if (brand.Descrizione.ToLower().Equals("brarezo"))
                {
                    // The _X suffix is dropped so the prefix can build sibling column names such
                    // as AcquaCalda_X, AcquaCalda_Y and AcquaCalda_Diametro.
                    colonna = colonna.Split('_')[0]; // rimuovo la terminazione _X
                    // Electrical connections are single phase (ELE1) unless the _Fase column
                    // contains "3", which makes them ELE3.
                    if (colonna == "AttaccoElettrico1" || colonna == "AttaccoElettrico2")
                    {
                        IQTipo = "ELE1";
                        GetValueNew(product, colonna, de, ref isTrifase);
                        if (isTrifase)
                            IQTipo = "ELE3";
                    }
                    else
                    {
                        // Other prefixes map through GetTipoFromString. An unmapped prefix gives
                        // "", and the throw that follows lands in this method's catch, where it is
                        // logged and counted.
                        IQTipo = GetTipoFromString(colonna);
                        // lascio il controllo per adesso, perché non tutti gli allacciamenti sono importati.
                        if (string.IsNullOrEmpty(IQTipo))
                        {
                            // non tutti gli allacciamenti nel listino che stiamo usando come riferimento sono importati, 
                            // quindi può capitare che capitino allacciamenti inesistenti, in questo caso skippo la lettura
                            throw new Exception("Nessun allacciamento trovato");
                        }
                    }
                    // Offsets come from the _X and _Y columns of the same prefix.
                    deltaX = StringToDouble(product.Field<string>($"{colonna}_X"));
                    deltaY = StringToDouble(product.Field<string>($"{colonna}_Y"));

                }
                else if (brand.Descrizione.ToLower().Equals("talmerio"))
                {
                    // For the fixed-column brand the electrical column is Alimentazione, and
                    // GetValue decides three-phase from its English text. Offsets are zero for
                    // every connection of this brand.
                    if (colonna == "Alimentazione")
                    {
                        IQTipo = "ELE1";
                        GetValue(product, colonna, valoriLocalizzati, de, ref isTrifase);
                        if (isTrifase)
                            IQTipo = "ELE3";
                    }
                    else
                    {
                        IQTipo = GetTipoFromString(colonna);
                        // GetValue runs before the empty-code check, so its localized values are
                        // already added to de even when the throw follows.
                        GetValue(product, colonna, valoriLocalizzati, de, ref isTrifase);
                        // lascio il controllo per adesso, perché non tutti gli allacciamenti sono importati.
                        if (string.IsNullOrEmpty(IQTipo))
                        {
                            // non tutti gli allacciamenti nel listino che stiamo usando come riferimento sono importati, 
                            // quindi può capitare che capitino allacciamenti inesistenti, in questo caso skippo la lettura
                            throw new Exception("Nessun allacciamento trovato");
                        }
                    }
                    deltaX = 0;
                    deltaY = 0;
                }
                else
                {
                    // Any other brand keeps IQTipo empty and builds no properties below, so the
                    // method returns an empty string.
                    deltaX = 0;
                    deltaY = 0;
                }

                // Only GetListaProprietaAllacciamentoNew sets Height; on the fixed-column path it
                // stays 0 in the file line.
                double Height = 0;
                List<ProprietaIstanzaAllacciamentoArticolo> listaProprietaInserire = new List<ProprietaIstanzaAllacciamentoArticolo>();

                if (brand.Descrizione.ToLower().Equals("talmerio"))
                    listaProprietaInserire = GetListaProprietaAllacciamento(product, IQTipo, valoriLocalizzati, ref warnings, ref Height);
                else if (brand.Descrizione.ToLower().Equals("brarezo"))
                    listaProprietaInserire = GetListaProprietaAllacciamentoNew(product, IQTipo, colonna, ref warnings, ref Height);
                // Nothing is written for a connection whose type yields no properties.
                if (listaProprietaInserire.Count > 0)
                {
                    // The Allacciamento is looked up by Codice in de first and then in the
                    // database dictionary; if neither has it, the method returns null and records
                    // nothing.
                    Allacciamento All = de.Allacciamento.Lista.FirstOrDefault(a => a.Codice.Equals(IQTipo));
                    if (All == null)
                    {
                        AllaccioDB.TryGetValue(IQTipo, out All);
                        if (All == null)
                            return null;
                    }
                    // Loads the stored link of this article and connection together with its
                    // properties and their descriptions, detached, for
                    // GetModificaProprietaAllacciamentoArticolo to compare.
                    AlbInsert = db.AllacciamentoArticolo.Include(a => a.Allacciamento).Include(a => a.Articolo).Include(a => a.Proprieta.Select(r => r.Proprieta.Descrizioni)).AsNoTracking().Where(b => (b.Articolo.Id == ArtPadre.Id && b.Allacciamento.Id == All.Id)).FirstOrDefault();
                    bool modified = false;
                    if (AlbInsert == null)
                    {
                        // New link: each built property instance points to it, gets the next
                        // version and is added to de on its own, as well as being attached to the
                        // link.
                        AlbInsert = new AllacciamentoArticolo()
                        {
                            Allacciamento = All,
                            Articolo = ArtPadre,
                            Id = Guid.NewGuid(),
                        };
                        foreach (ProprietaIstanzaAllacciamentoArticolo istanza in listaProprietaInserire)
                        {
                            istanza.AllacciamentoArticolo = AlbInsert;
                            istanza.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(istanza);
                        }
                        AlbInsert.Proprieta = listaProprietaInserire;
                        AlbInsert.DeltaX = deltaX;
                        AlbInsert.DeltaY = deltaY;
                        AlbInsert.LastUpdateVersion = brand.LastUpdateVersion + 1;
                        de.AllacciamentoArticolo.Lista.Add(AlbInsert);
                    }
                    else
                    {
                        // The property merge runs first, so its changes count even when the
                        // offsets are equal.
                        modified |= GetModificaProprietaAllacciamentoArticolo(AlbInsert, listaProprietaInserire, ref warnings, brand.LastUpdateVersion.GetValueOrDefault() + 1);

                        modified |= AlbInsert.DeltaX != deltaX;
                        AlbInsert.DeltaX = deltaX;
                        modified |= AlbInsert.DeltaY != deltaY;
                        AlbInsert.DeltaY = deltaY;

                        if (modified)
                        {
                            AlbInsert.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.AllacciamentoArticolo.Lista.Add(AlbInsert);
                        }
                    }
                }
                // File line format is drawing, layer, offset X, offset Y and height, separated by
                // tabs: drawing "XYZ123", layer "HW", offsets 120 and 45 and height 300 give
                // "XYZ123\tHW\t120\t45\t300". The doubles use the current culture's format, so
                // 12.5 can be written as 12,5.
                if (AlbInsert != null && !string.IsNullOrEmpty(AlbInsert.Articolo.Filedwg))
                    Result = AlbInsert.Articolo.Filedwg + "\t" + AlbInsert.Allacciamento.Layer + "\t" + AlbInsert.DeltaX.GetValueOrDefault() + "\t" + AlbInsert.DeltaY.GetValueOrDefault() + "\t" + Height.ToString();
                return Result;
            }
            catch (Exception ex)
            {
                // Any failure of this connection is logged and counted through the ref counter,
                // and null is returned so the caller adds no line.
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5399, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
            }
            return null;
        }


        /// <summary>
        /// Merges freshly built property instances into the stored ones of a link. Matching
        /// properties take the new values, stored properties no longer built are cancelled, and
        /// newly built ones are added when they carry a value of their declared type. Each changed
        /// record is stamped with version and added to
        /// de.ProprietaIstanzaAllacciamentoArticolo.Lista. Returns whether anything changed, or
        /// false after a logged exception.
        /// </summary>
        private bool GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo AllArt, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, ref int warnings, int version)
        {
            // Set to true and never changed, so cancelling any stored property marks the link as
            // updated.
            bool modified = true;
            List<ProprietaIstanzaAllacciamentoArticolo> ProprietaDB = AllArt.Proprieta;
            bool updated = false;
            try
            {
                foreach (var dbi in ProprietaDB)
                {
                    // Properties are matched first by Proprieta.Id and then by InternalName, so a
                    // built property is copied into every stored one with the same internal name.
                    if (listaProprieta.Select(a => a.Proprieta.Id).Contains(dbi.Proprieta.Id))
                    {
                        foreach (var proprieta in listaProprieta)
                        {
                            if (dbi.Proprieta.InternalName.Equals(proprieta.Proprieta.InternalName))
                            {
                                // updated is never reset inside the loop. After the first
                                // difference, every later matched property is also stamped and
                                // added, even when its values are equal.
                                updated |= dbi.ValueType != proprieta.ValueType;
                                dbi.ValueType = proprieta.ValueType;
                                updated |= dbi.DblValue != proprieta.DblValue;
                                dbi.DblValue = proprieta.DblValue;
                                updated |= dbi.IntValue != proprieta.IntValue;
                                dbi.IntValue = proprieta.IntValue;
                                updated |= dbi.DateValue != proprieta.DateValue;
                                dbi.DateValue = proprieta.DateValue;
                                updated |= dbi.Proprieta != proprieta.Proprieta;
                                dbi.Proprieta = proprieta.Proprieta;
                                updated |= dbi.StrValue != proprieta.StrValue;
                                dbi.StrValue = proprieta.StrValue;
                                if (updated)
                                {
                                    dbi.AllacciamentoArticolo = AllArt;
                                    dbi.LastUpdateVersion = version;
                                    de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(dbi);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A stored property absent from the new list is cancelled and stamped with
                        // the new version.
                        dbi.Status = Stato.Cancellato;
                        updated = updated || modified;
                        dbi.LastUpdateVersion = version;
                        de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(dbi);
                    }
                }
                foreach (var proprieta in listaProprieta)
                {
                    // A built property the link does not yet have is added only when the field
                    // matching its ValueType is set. A TypeDouble property with a null DblValue is
                    // left out, although updated is already true.
                    if (!ProprietaDB.Select(a => a.Proprieta.Id).Contains(proprieta.Proprieta.Id))
                    {
                        updated = true;
                        if (proprieta.ValueType == ValueTypes.TypeInt && proprieta.IntValue != null)
                        {
                            proprieta.AllacciamentoArticolo = AllArt;
                            proprieta.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprieta);
                        }
                        else if (proprieta.ValueType == ValueTypes.TypeDouble && proprieta.DblValue != null)
                        {
                            proprieta.AllacciamentoArticolo = AllArt;
                            proprieta.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprieta);
                        }
                        else if (proprieta.ValueType == ValueTypes.TypeDate && proprieta.DateValue != null)
                        {
                            proprieta.AllacciamentoArticolo = AllArt;
                            proprieta.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprieta);
                        }
                        else if (proprieta.ValueType == ValueTypes.TypeString && proprieta.StrValue != null)
                        {
                            proprieta.AllacciamentoArticolo = AllArt;
                            proprieta.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprieta);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5400, ErrorMessage = ex.Message }.WriteToLog();
                updated = false;
                warnings++;
            }
            return updated;
        }

        /// <summary>
        /// For fixed-column connections, creates one property instance per property defined for the
        /// connection's type. Values come from the localized values parsed by GetValue or from the
        /// KWatt and KCal columns. The instances are returned without a link, and the caller
        /// attaches them.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento(DataRow dr, String tipo, Dictionary<String, ValoreLocalizzato> ValoriLocalizzati, ref int warnings, ref double Height)
        {
            // An unknown connection code throws before the try, so the exception reaches the catch
            // in ImportConnectionData.
            Allacciamento All = de.Allacciamento.Lista.FirstOrDefault(a => a.Codice == tipo);
            if (All == null)
                throw new Exception(string.Format("Error find connection with Codice = '{0}'", tipo));
            List<ProprietaIstanzaAllacciamentoArticolo> ListaIstanze = new List<ProprietaIstanzaAllacciamentoArticolo>();
            try
            {
                // Property definitions of the connection's TipoAllacciamento are taken from de,
                // not from the database.
                var ListaPropResult = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id);
                if (ListaPropResult != null && ListaPropResult.Count() > 0)
                {
                    foreach (ProprietaTipoAllacciamento pta in ListaPropResult.ToList())
                    {
                        Proprieta prop = de.Proprieta.Lista.Where(p => p.Id == pta.Proprieta.Id).FirstOrDefault();
                        if (prop == null)
                            throw new Exception(string.Format("Error find prop with Id = '{0}'", pta.Proprieta.Id));
                        // Properties with an empty InternalName are skipped, and unknown names
                        // fall to the default branch and are skipped too. Known names with no
                        // source here still produce an instance with null values.
                        if (prop.InternalName == "")
                            continue;
                        double? dblValue = null;
                        ValoreLocalizzato outValue = null;
                        switch (prop.InternalName.ToUpper())
                        {
                            case "ANNOTATIONS":
                                // Indexing ValoriLocalizzati throws KeyNotFoundException when
                                // GetValue produced no such key, for example a diameter property
                                // on a connection whose text had no Ø part. The catch then ends
                                // the loop, and the instances built so far are returned.
                                outValue = ValoriLocalizzati["Annotazioni"];
                                break;
                            case "CONSUMPTION":
                                break;
                            case "DIAMETER":
                                outValue = ValoriLocalizzati["Diametro"];
                                break;
                            case "ELECTRICAL_CURRENT":
                                break;
                            case "FAMILY":
                                break;
                            case "FREQUENCY":
                                if (tipo == "ELE1" || tipo == "ELE3")
                                    outValue = ValoriLocalizzati["Frequenza"];
                                break;
                            case "HEAVY":
                                break;
                            case "HEIGHT":
                                // For a non-electrical connection, the height comes from the H=
                                // part with "mm" removed. "H=850mm" is stored as "850mm" by
                                // AggiungiValoriLocalizzati, becomes "850" here and then 850.
                                // Electrical connections use 0.
                                var Value = "0";
                                if (tipo != "ELE1" && tipo != "ELE3")
                                    Value = ValoriLocalizzati["Altezza"].DescrizioneBase.Replace("mm", "");
                                dblValue = StringToDouble(Value);
                                break;
                            case "MAX_PRESSURE":
                                break;
                            case "MINIMUM_PRESSURE":
                                break;
                            case "NOMINAL_PRESSURE":
                                break;
                            case "PHASE":
                                break;
                            case "POWER":
                                // Power reads KWatt for electrical connections and KCal for every
                                // other type.
                                if (tipo == "ELE1" || tipo == "ELE3")
                                    dblValue = StringToDouble(dr.Field<string>($"KWatt"));
                                else
                                    dblValue = StringToDouble(dr.Field<string>($"KCal"));
                                break;
                            case "PRESSURE_LOSS":
                                break;
                            case "TEMPERATURE":
                                outValue = ValoriLocalizzati["Temperatura"];
                                break;
                            case "TYPE":
                                break;
                            case "VOLTAGE":
                                outValue = ValoriLocalizzati["Tensione"];
                                break;
                            default:
                                continue;
                        }
                        ListaIstanze.Add(new ProprietaIstanzaAllacciamentoArticolo()
                        {
                            ValueType = prop.ValueType,
                            DblValue = dblValue,
                            IntValue = null,
                            DateValue = null,
                            Proprieta = prop,
                            StrValue = outValue,
                            AllacciamentoArticolo = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is logged with row 0 and counted, and the partial list is still
                // returned.
                new DataExchangeWriteLog() { ProcessName = "CreaateConnectionTable - Proprieta", RowNumber = 0, ErrorMessage = e.Message }.WriteToLog();
                warnings++;
            }
            return ListaIstanze;
        }

        /// <summary>
        /// For the _X-column brand, creates one property instance per property of the connection's
        /// type. Each value comes from a column named after the prefix, such as AcquaCalda_Diametro
        /// or AttaccoElettrico1_Volt. Most cases catch their own error and leave the value null
        /// when the column is absent. HEAVY, HEIGHT and POWER do not, so a missing column there
        /// ends the loop through the outer catch. The HEIGHT case also sets Height for the CAD file
        /// line.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamentoNew(DataRow dr, String tipo, String tipoColonna, ref int warnings, ref double Height)
        {
            Allacciamento All = de.Allacciamento.Lista.FirstOrDefault(a => a.Codice == tipo);
            if (All == null)
                throw new Exception(string.Format("Error find connection with Codice = '{0}'", tipo));
            List<ProprietaIstanzaAllacciamentoArticolo> ListaIstanze = new List<ProprietaIstanzaAllacciamentoArticolo>();
            try
            {
                // As in the fixed-column method, the property definitions come from de for the
                // connection's type.
                var ListaPropResult = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id);
                if (ListaPropResult != null && ListaPropResult.Count() > 0)
                {
                    foreach (ProprietaTipoAllacciamento pta in ListaPropResult.ToList())
                    {
                        Proprieta prop = de.Proprieta.Lista.Where(p => p.Id == pta.Proprieta.Id).FirstOrDefault();
                        if (prop == null)
                            throw new Exception(string.Format("Error find prop with Id = '{0}'", pta.Proprieta.Id));
                        if (prop.InternalName == "")
                            continue;
                        double? dblValue = null;
                        ValoreLocalizzato value = null;
                        switch (prop.InternalName.ToUpper())
                        {
                            case "ANNOTATIONS":
                                // Annotations are not read for this brand, but an instance with a
                                // null value is still added.
                                value = null;
                                break;
                            case "CONSUMPTION":
                                try
                                {
                                    value = AddValoreLocalizzato(dr.Field<string>($"{tipoColonna}_Consumo"));
                                }
                                catch (Exception)
                                {

                                    value = null;
                                }
                                break;
                            case "DIAMETER":
                                try
                                {
                                    // A quoted diameter keeps one trailing inch mark: "3/4"
                                    // written with its quotes becomes 3/4 followed by a single
                                    // quote, and so does a value with only a leading quote. A
                                    // value that does not start with a quote is kept as read, and
                                    // a null cell throws into the case's catch and leaves the
                                    // value null.
                                    var diametro = dr.Field<string>($"{tipoColonna}_Diametro");
                                    if (diametro.StartsWith("\""))
                                    {
                                        diametro = diametro.TrimStart('"').TrimEnd("\"".ToCharArray());
                                        diametro = diametro + "\"";
                                    }
                                    value = AddValoreLocalizzato(diametro);
                                }
                                catch (Exception)
                                {
                                    value = null;
                                }
                                break;
                            case "ELECTRICAL_CURRENT":
                                try
                                {
                                    value = AddValoreLocalizzato(dr.Field<string>($"{tipoColonna}_Ampere"));
                                }
                                catch (Exception)
                                {
                                    value = null;
                                }
                                break;
                            case "FAMILY":
                                try
                                {
                                    value = AddValoreLocalizzato(dr.Field<string>($"{tipoColonna}_Famiglia"));
                                }
                                catch (Exception)
                                {
                                    value = null;
                                }
                                break;
                            // Only this brand reads FLOW; the fixed-column method sends it to the
                            // default branch and adds no instance for it.
                            case "FLOW":
                                try
                                {
                                    dblValue = StringToDouble(dr.Field<string>($"{tipoColonna}_Flusso"));
                                }
                                catch (Exception)
                                {
                                    dblValue = null;
                                }
                                break;
                            case "FREQUENCY":
                                try
                                {
                                    value = AddValoreLocalizzato(dr.Field<string>($"{tipoColonna}_Frequenza"));
                                }
                                catch (Exception)
                                {
                                    value = null;
                                }
                                break;
                            case "HEAVY":
                                dblValue = StringToDouble(dr.Field<string>($"{tipoColonna}_Durezza"));
                                break;
                            case "HEIGHT":
                                dblValue = StringToDouble(dr.Field<string>($"{tipoColonna}_Altezza"));
                                // The parsed height is also the one written in the CAD file line;
                                // a later HEIGHT property for the same type would overwrite it.
                                Height = dblValue.GetValueOrDefault();
                                break;
                            case "MAX_PRESSURE":
                                try
                                {
                                    dblValue = StringToDouble(dr.Field<string>($"{tipoColonna}_PressioneMax"));
                                }
                                catch (Exception)
                                {
                                    dblValue = null;
                                }
                                break;
                            case "MINIMUM_PRESSURE":
                                try
                                {
                                    dblValue = StringToDouble(dr.Field<string>($"{tipoColonna}_PressioneMin"));
                                }
                                catch (Exception)
                                {
                                    dblValue = null;
                                }
                                break;
                            case "NOMINAL_PRESSURE":
                                try
                                {
                                    dblValue = StringToDouble(dr.Field<string>($"{tipoColonna}_PressioneNominale"));
                                }
                                catch (Exception)
                                {
                                    dblValue = null;
                                }
                                break;
                            case "PHASE":
                                try
                                {
                                    value = AddValoreLocalizzato(dr.Field<string>($"{tipoColonna}_Fase"));
                                }
                                catch (Exception)
                                {
                                    value = null;
                                }
                                break;
                            case "POWER":
                                // Power is read from the prefix's own _Potenza column, unlike the
                                // fixed-column method, which takes KWatt or KCal for the whole
                                // article.
                                dblValue = StringToDouble(dr.Field<string>($"{tipoColonna}_Potenza"));
                                break;
                            case "PRESSURE_LOSS":
                                try
                                {
                                    dblValue = StringToDouble(dr.Field<string>($"{tipoColonna}_PerditaPressione"));
                                }
                                catch (Exception)
                                {
                                    dblValue = null;
                                }
                                break;
                            case "TEMPERATURE":
                                try
                                {
                                    value = AddValoreLocalizzato(dr.Field<string>($"{tipoColonna}_Temperatura"));
                                }
                                catch (Exception)
                                {
                                    value = null;
                                }
                                break;
                            case "TYPE":
                                try
                                {
                                    value = AddValoreLocalizzato(dr.Field<string>($"{tipoColonna}_Tipo"));
                                }
                                catch (Exception)
                                {
                                    value = null;
                                }
                                break;
                            case "VOLTAGE":
                                try
                                {
                                    value = AddValoreLocalizzato(dr.Field<string>($"{tipoColonna}_Volt"));
                                }
                                catch (Exception)
                                {
                                    value = null;
                                }
                                break;
                            default:
                                continue;
                        }
                        ListaIstanze.Add(new ProprietaIstanzaAllacciamentoArticolo()
                        {
                            ValueType = prop.ValueType,
                            DblValue = dblValue,
                            IntValue = null,
                            DateValue = null,
                            Proprieta = prop,
                            StrValue = value,
                            AllacciamentoArticolo = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "CreaateConnectionTable - Proprieta", RowNumber = 0, ErrorMessage = e.Message }.WriteToLog();
                warnings++;
            }
            return ListaIstanze;
        }

        /// <summary>
        /// Builds the brand's navigation tree. It creates one NavigazioneTestata root, a section
        /// article and node for each family row, and one node per product row under its family, all
        /// added to de. Families and products are linked through their Father and Idx columns,
        /// starting from the families whose Father is "0".
        /// </summary>
        internal int CreateNavigationTable(DataTable products, DataTable Families, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            int warnings = 0;
            try
            {
                string c = "";
                if (brand.Parent != null)
                    c = brand.Parent.Descrizione;

                // The brand's existing root is reused when found and created otherwise. In both
                // cases it gets the brand's current LastUpdateVersion, not the next one, and is
                // added to de.NavigazioneTestata.Lista.
                NavigazioneTestata NvgTestata = db.NavigazioniTestate.Include(n => n.Brand).AsNoTracking().Where(n => (n.Brand.Id == brand.Id)).FirstOrDefault();
                if (NvgTestata == null)
                    NvgTestata = new NavigazioneTestata
                    {
                        Id = Guid.NewGuid(),
                        Brand = brand,
                        LastUpdateVersion = brand.LastUpdateVersion
                    };
                NvgTestata.LastUpdateVersion = brand.LastUpdateVersion;
                de.NavigazioneTestata.Lista.Add(NvgTestata);

                // Distinct runs before ToDictionary, but a duplicate Codice still makes
                // ToDictionary throw, which lands in the catch below.
                var ArtsDB = db.Articoli.Include(a => a.RifBrand).Where(a => (a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)).Distinct().AsNoTracking().ToDictionary(a => a.Codice, a => a);

                // The walk starts at Father "0" with no parent and no next sibling.
                CreaStrutturaNavigazione(products, Families, "0", de, NvgTestata, db, ArtsDB, null, null, ref warnings, ThreadID);
            }
            catch (Exception e)
            {
                warnings++;

                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "Create navigation tree", ErrorID = 5383, ErrorMessage = e.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Create navigation tree", ErrorID = 5383, ErrorMessage = e.Message }.WriteToLog();
            }

            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Recursively adds the families under father and their products. Families are taken in
        /// descending Idx order, and each new node's Next points to the node created just before
        /// it. Following Next from the last node created therefore visits siblings in ascending
        /// order: families 1, 2 and 3 are created as 3, then 2 with Next 3, then 1 with Next 2.
        /// </summary>
        private void CreaStrutturaNavigazione(DataTable products, DataTable families, String father, DataExchange de, NavigazioneTestata nt, IQuoteContext db, IDictionary<string, Articolo> artsDB, Navigazione Parent, Navigazione next, ref int warnings, Guid? ThreadId)
        {
            try
            {
                var lstFamily = families.Select($"Father = '{father}'", "Idx desc");
                foreach (DataRow family in lstFamily)
                {
                    // old_navigation becomes the head of this family's product chain, or stays
                    // null when the family has no products. It is passed as next to the subfamily
                    // call, so the subfamilies' Next chain ends in the products.
                    Navigazione old_navigation = null;
                    // next carries over from sibling to sibling. When AddRamo returns null,
                    // because a matching node already exists or creation failed, the next sibling
                    // starts a new chain, and this family's products and subfamilies get a null
                    // parent.
                    next = AddRamo(Parent, next, nt, family, db, ref warnings);
                    if (next != null)
                        de.Navigazione.Lista.Add(next);
                    // The filter embeds Idx in single quotes, and each of the two tables is
                    // queried twice, once to count and once to fetch.
                    if (products.Select($"Father = '{family.Field<string>("Idx")}'").Count() > 0)
                    {
                        // Products are taken in descending Sequenza order for the same reverse
                        // chaining as families.
                        List<DataRow> lstArticoli = products.Select($"Father = '{family.Field<string>("Idx")}'", "Sequenza desc").ToList();
                        old_navigation = InsertNavigationArticles(lstArticoli, artsDB, de, next, nt, ref warnings);
                    }
                    if (families.Select($"Father = '{family.Field<string>("Idx")}'").Count() > 0)
                    {
                        CreaStrutturaNavigazione(products, families, family.Field<String>("Idx"), de, nt, db, artsDB, next, old_navigation, ref warnings, ThreadId);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure stops the remaining families of this level and is logged once; nodes
                // already built stay in de.
                warnings++;
                if (ThreadId != null)
                    new DataExchangeWriteLog(ThreadId) { ProcessName = "Create navigation tree", ErrorID = 5384, ErrorMessage = e.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Create navigation tree", ErrorID = 5384, ErrorMessage = e.Message }.WriteToLog();
            }
        }

        /// <summary>
        /// Creates the section node for one family row, unless de already holds a node with the
        /// same parent and the same next node, compared by Id or both null; in that case it returns
        /// null. The section is a new Articolo of type Sezione for de.Brand, with the root's
        /// version and descriptions taken from the family row.
        /// </summary>
        private Navigazione AddRamo(Navigazione padre, Navigazione next, NavigazioneTestata nt, DataRow Ramo, IQuoteContext db, ref int warnings)
        {
            Navigazione InsertItem = null;
            try
            {
                Navigazione Corr = de.Navigazione.Lista.FirstOrDefault(a => ((a.Parent == null && padre == null) || (a.Parent != null && padre != null && a.Parent.Id == padre.Id)) && ((a.Next == null && next == null) || (a.Next != null && next != null && a.Next.Id == next.Id)));
                if (Corr == null)
                {
                    Articolo Art = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand = de.Brand,
                        LastUpdateVersion = nt.LastUpdateVersion,
                    };
                    de.Articolo.Lista.Add(Art);
                    // Descriptions are built before the node, from the language columns of the
                    // family row.
                    CreateBranchDescription(Ramo, Art, ref warnings);
                    InsertItem = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = Art,
                        Parent = padre,
                        Next = next,
                    };

                }
            }
            catch (Exception e)
            {
                warnings++;
                new DataExchangeWriteLog() { ProcessName = "AddRamo", ErrorMessage = $"{Ramo.Field<string>("Idx")}\t{e.Message}", ErrorID = 5385 }.WriteToLog();
                // The failure is logged with the family Idx, and the null tells the caller to
                // start a new sibling chain.
                return null;
            }
            return InsertItem;
        }

        /// <summary>
        /// Adds one description per Lingua code for a section article. The short text comes from
        /// the column named exactly after the language key, such as Inglese, because
        /// TipoDescrizione.Navigazione falls to the default branch of GetDescrizione. The long text
        /// comes from dl_&lt;key&gt;.
        /// </summary>
        private void CreateBranchDescription(DataRow Ramo, Articolo art, ref int warnings)
        {
            try
            {
                foreach (var lingue in lingueSPecial)
                {
                    foreach (var langCode in lingue.Value)
                    {
                        Lingua Lingua = de.Lingua.Lista.FirstOrDefault(l => l.DescrizioneBreve == langCode);
                        var DescrBreve = GetDescrizione(TipoDescrizione.Navigazione, Ramo, lingue.Key);
                        var DescrLunga = GetDescrizione(TipoDescrizione.DescrizioneLunga, Ramo, lingue.Key);
                        ArticoloDescrizione NewDescrTable = new ArticoloDescrizione
                        {
                            DescrizBreve = DescrBreve,
                            DescrizCompleta = DescrLunga,
                            Status = art.Status,
                            Dataupdate = DateTime.UtcNow,
                            RifLanguage = Lingua,
                            RifArticolo = art,
                            Id = Guid.NewGuid()
                        };
                        // Section descriptions share the section article's version, which is the
                        // root's current version.
                        NewDescrTable.LastUpdateVersion = art.LastUpdateVersion;
                        // A description with an empty short text is left out, so a language with
                        // no family name in the row gets no record.
                        if (!NewDescrTable.DescrizBreve.Equals(""))
                            de.ArticoloDescrizione.Lista.Add(NewDescrTable);
                    }
                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "CreateBranchDescription", ErrorMessage = e.Message, ErrorID = 5386 }.WriteToLog();
                warnings++;
            }
        }

        /// <summary>
        /// Adds one node per product row under Parent, chaining each node's Next to the node
        /// created before it, and returns the last node created, the one with the lowest Sequenza.
        /// A code that matches no stored article still gets a node, with a null Articolo; blank
        /// codes are skipped. Only stored articles are searched, not de.Articolo.Lista.
        /// </summary>
        private Navigazione InsertNavigationArticles(List<DataRow> Articoli, IDictionary<string, Articolo> artsDB, DataExchange de, Navigazione Parent, NavigazioneTestata nt, ref int warnings)
        {
            Navigazione old_navigation = null;
            try
            {
                foreach (DataRow articolo in Articoli)
                {
                    string codice = articolo.Field<string>("L01_Codice");
                    if (string.IsNullOrWhiteSpace(codice))
                    {
                        continue;
                    }
                    codice = codice.TrimEnd(' ');

                    Articolo a = null;//Prendo l'articolo nella struttura del listino
                    artsDB.TryGetValue(codice, out a);

                    //Creo la navigazione verso quell'articolo
                    old_navigation = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = a,
                        Parent = Parent,
                        Next = old_navigation,
                        LastUpdateVersion = nt.LastUpdateVersion,
                    };
                    //Aggiungo la navigazione
                    de.Navigazione.Lista.Add(old_navigation);
                }
            }
            catch (Exception e)
            {
                // On failure the nodes added so far stay in de, and the last of them is still
                // returned.
                new DataExchangeWriteLog() { ProcessName = "InsertNavigationArticles", RowNumber = -1, ErrorMessage = e.Message, ErrorID = 5387 }.WriteToLog();
                warnings++;
            }
            return old_navigation;
        }

        /// <summary>
        /// Writes the brand's price lists to .iql files and collects their paths in Listini. One
        /// brand uses the column prefix L01, and the other uses L01 and L02. Each prefix gives a
        /// sale list, plus a purchase list except for the two-prefix brand. Every list is built on
        /// a new DataExchange assigned to the de member, and the string returned by
        /// GeneraListinoZero is appended last.
        /// </summary>
        internal void CreatePriceListTable(DataTable prices, IQuoteContext db, Brand brand, Guid? ThreadID, ref List<String> Listini)
        {
            int warnings = 0;
            try
            {
                string c = "";
                if (brand.Parent != null)
                    c = brand.Parent.Descrizione;
                if (brand == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = $"No brand found with name: {brand.Descrizione}" }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
                }

                // A missing navigation root is only logged, and the lists are then built with a
                // null Albero.
                NavigazioneTestata nvgTest = db.NavigazioniTestate.AsNoTracking().Where(n => (n.Brand.Id == brand.Id)).FirstOrDefault();
                if (nvgTest == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchNavigazione", RowNumber = -1, ErrorMessage = $"No Navigation found with BrandID: {brand.Id}" }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
                }
                // Any brand other than the two named ones yields no prefixes, so only the
                // GeneraListinoZero result is added.
                List<String> colonneListini = new List<string>();
                if (brand.Descrizione.ToLower().Equals("talmerio"))
                {
                    colonneListini = new List<String>() { "L01" };
                } else  if (brand.Descrizione.ToLower().Equals("brarezo"))
                {
                    colonneListini = new List<String>() { "L01", "L02" };
                }
                // All of the brand's articles of every type, sections included, are loaded once
                // and searched linearly by Codice for each price row.
                var Arts = db.Articoli.Include(a => a.RifBrand).Where(a => (a.RifBrand != null && a.RifBrand.Id == brand.Id)).AsNoTracking().ToList();
                foreach (String NomeListino in colonneListini)
                {
                    
                    CreaListino(prices, Arts, brand, ref Listini, false, NomeListino, nvgTest, db);
                    if (!brand.Descrizione.ToLower().Equals("brarezo"))
                        CreaListino(prices, Arts, brand, ref Listini, true, NomeListino, nvgTest, db);
                }
                // de is replaced again before GeneraListinoZero, so that call receives a new
                // PriceList exchange rather than the last list's.
                de = new DataExchange(DataExchangeType.PriceList);
                DataExchangeListsImport deli = new DataExchangeListsImport();
                string listinoZero = deli.GeneraListinoZero(brand, false, de, db);
                Listini.Add(listinoZero);
                new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5390, ErrorMessage = e.Message }.WriteToLog();
                warnings++;
            }
        }

        /// <summary>
        /// Maps a currency symbol or word to a three-letter code: "€" and "EURO" give EUR, "$"
        /// gives USD, "£" gives GBP and "A$" gives AUD. Anything else, including an already valid
        /// code such as CHF, also gives EUR.
        /// </summary>
        private string getCurrencySign(string symbol)
        {
            string sigla = "EUR";
            switch (symbol)
            {
                case "€":
                case "EURO":
                    sigla = "EUR";
                    break;
                case "$":
                    sigla = "USD";
                    break;
                case "£":
                    sigla = "GBP";
                    break;
                case "A$":
                    sigla = "AUD";
                    break;
            }
            return sigla;
        }

        /// <summary>
        /// Builds one price list, sale or purchase, for one column prefix. It finds or creates the
        /// Listino named "&lt;prefix&gt; Sale" or "&lt;prefix&gt; Purchase", then creates or
        /// updates one PrezzoListino for each row whose code is a stored article. It cancels stored
        /// prices of an article that its rows no longer produce, and it writes the result to an
        /// .iql file when anything was added.
        /// </summary>
        private void CreaListino(DataTable prices, List<Articolo> Arts, Brand brand, ref List<String> Listini, bool isCosto, String NomeListino, NavigazioneTestata nt, IQuoteContext db)
        {
            // The currency is read from the first row's purchase-currency column, for sale lists
            // too. The cell is tried as a Sigla and then as the code getCurrencySign maps it to;
            // without a match the list is still built, with a null Valuta.
            string sigla = prices.Rows[0].Field<string>($"{NomeListino}_ValutaAcquisto");
            // Each list gets its own exchange object, so records of the previous list are no
            // longer reachable through de after this assignment.
            de = new DataExchange(DataExchangeType.PriceList);
            Valuta valuta = null;
            valuta = db.Valute.AsNoTracking().Where(n => (n.Sigla == sigla)).FirstOrDefault();
            if (valuta == null)
            {
                sigla = getCurrencySign(sigla);
                valuta = db.Valute.AsNoTracking().Where(n => (n.Sigla == sigla)).FirstOrDefault();
            }
            if (valuta == null)
            {
                new DataExchangeWriteLog() { ProcessName = "SearchValuta", RowNumber = -1, ErrorMessage = $"No Valuta found with name: {sigla}" }.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
            }
            string ListName = NomeListino + " " + (isCosto ? "Purchase" : "Sale");
            de.Brand = brand;
            // Lists are matched by name and brand, so a different prefix or list kind creates a
            // new list.
            Listino lis = db.Listini.AsNoTracking().Where(n => (n.Descrizione == ListName && n.RifIdBrand_Id == brand.Id)).FirstOrDefault();
            // Here isFound means that a stored field changed, and the existing list is added to de
            // only then. Dataupdate and Status are overwritten without being counted.
            bool isFound = false;
            if (lis == null)
            {
                lis = new Listino() { Id = Guid.NewGuid() };
                lis.Albero = nt;
                lis.Descrizione = ListName;
                lis.RifIdBrand = brand;
                lis.TipoListino = (isCosto ? TipoListino.Acquisto : TipoListino.Vendita);
                lis.DataValidita = null;
                lis.Valuta = valuta;
                lis.Dataupdate = DateTime.UtcNow;
                lis.Status = Stato.Attivo;
                // Lists and prices use the brand's current LastUpdateVersion, not the next one
                // that the article tables use.
                lis.LastUpdateVersion = brand.LastUpdateVersion;
                de.Listino.Lista.Add(lis);
            }
            else
            {
                isFound |= lis.Albero != nt;
                lis.Albero = nt;
                isFound |= lis.TipoListino != (isCosto ? TipoListino.Acquisto : TipoListino.Vendita);
                lis.TipoListino = (isCosto ? TipoListino.Acquisto : TipoListino.Vendita);
                lis.RifIdBrand = brand;
                isFound |= lis.DataValidita != null;
                lis.DataValidita = null;
                isFound |= lis.Valuta != valuta;
                lis.Valuta = valuta;
                lis.Dataupdate = DateTime.UtcNow;
                lis.Status = Stato.Attivo;
                if (isFound)
                {
                    lis.LastUpdateVersion = brand.LastUpdateVersion;
                    de.Listino.Lista.Add(lis);
                }
            }

            int counter = 0;
            // ArtCorr is the article whose price rows are being read, and LastValueAdde holds the
            // prices produced for it. Stored prices of that article missing from LastValueAdde are
            // cancelled when the code changes.
            Articolo ArtCorr = null, ArtPrecedente = null;
            List<PrezzoListino> LastValueAdde = new List<PrezzoListino>();
            foreach (DataRow pd in prices.Rows)
            {
                try
                {
                    counter++;
                    string CodiceArticolo = pd.Field<string>(NomeListino + "_Codice");
                    CodiceArticolo = CodiceArticolo.TrimEnd(' ');
                    // Rows whose code is not a stored article of the brand are skipped without a
                    // log entry.
                    Articolo ArtPadre = Arts.Where(a => a.Codice == CodiceArticolo).FirstOrDefault();
                    if (ArtPadre == null)
                    {
                        continue;
                    }

                    // ArtPrecedente takes the current row's article before the comparison, so it
                    // holds the new article, not the previous one.
                    ArtPrecedente = ArtPadre;
                    if (ArtCorr != null && ArtCorr != ArtPrecedente)
                    {
                        // If the list held two stored prices for article A and A's rows updated
                        // only one, the other is cancelled with the list's version when the first
                        // row of the next article arrives.
                        var Pl = db.PrezziListini.Include(a => a.Articolo).Where(a => (a.Articolo.Id == ArtCorr.Id && a.Listino.Id == lis.Id)).AsNoTracking().ToList();
                        foreach (var l in Pl)
                            if (!LastValueAdde.Any(p => p.Id == l.Id))
                            {
                                l.Status = Stato.Cancellato;
                                l.LastUpdateVersion = lis.LastUpdateVersion;
                                de.PrezzoListino.Lista.Add(l);
                            }
                        ArtCorr = ArtPrecedente;
                        LastValueAdde.Clear();
                    }
                    if (ArtCorr == null)
                        ArtCorr = ArtPrecedente;
                    isFound = false;
                    // Only the first row of an article is priced within a list: once de holds a
                    // price for that article, later rows are skipped. The check looks at de only,
                    // so a first row that left a stored price unchanged lets the next row of that
                    // article through.
                    if (de.PrezzoListino.Lista.Any(l => (l.Articolo.Id == ArtPadre.Id)))
                    {
                        continue;
                    }

                    // The stored price is found by article code and list Id, with one detached
                    // query per row.
                    var prezzoListino = db.PrezziListini.Include(a => a.Articolo).Include(l => l.Listino).Where(p => (p.Articolo != null && p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id)).AsNoTracking().FirstOrDefault();

                    if (prezzoListino == null)
                    {
                        // The price column is <prefix>_CostoAcquisto for purchase lists and
                        // <prefix>_PrezzoUnit for sale lists. Commas are replaced by dots before
                        // StringToDouble, so "1234,50" is passed as "1234.50".
                        prezzoListino = new PrezzoListino()
                        {
                            Articolo = ArtPadre,
                            Listino = lis,
                            Prezzo = StringToDouble(pd.Field<string>((isCosto ? NomeListino + "_CostoAcquisto" : NomeListino + "_PrezzoUnit")).Replace(',', '.')),

                            Id = Guid.NewGuid()
                        };
                        LastValueAdde.Add(prezzoListino);
                        prezzoListino.LastUpdateVersion = brand.LastUpdateVersion;
                        de.PrezzoListino.Lista.Add(prezzoListino);
                    }
                    else
                    {
                        isFound |= prezzoListino.Prezzo != StringToDouble(pd.Field<string>((isCosto ? NomeListino + "_CostoAcquisto" : NomeListino + "_PrezzoUnit")).Replace(',', '.'));
                        prezzoListino.Prezzo = StringToDouble(pd.Field<string>((isCosto ? NomeListino + "_CostoAcquisto" : NomeListino + "_PrezzoUnit")));
                        // A stored price that was not Attivo counts as changed and is reactivated.
                        isFound |= prezzoListino.Status.GetValueOrDefault() != Stato.Attivo;
                        prezzoListino.Status = Stato.Attivo;
                        LastValueAdde.Add(prezzoListino);
                        if (isFound)
                        {
                            prezzoListino.LastUpdateVersion = brand.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(prezzoListino);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failing row is logged with its position but not counted, and the loop
                    // continues.
                    new DataExchangeWriteLog() { ProcessName = "CreatePriceListTable", RowNumber = counter, ErrorMessage = e.Message }.WriteToLog();
                }
            }
            // The file name is the list Id followed by the previous and current brand versions.
            // With LastUpdateVersion 7 it ends in _6_7.iql under LibPath/Db/<LibraryFolder>. A
            // null LastUpdateVersion leaves both numbers empty.
            if (de.Listino.Lista.Count > 0 || de.PrezzoListino.Lista.Count > 0)
            {
                string filename = string.Format("{0}_{1}_{2}", lis.Id, brand.LastUpdateVersion - 1, brand.LastUpdateVersion);
                string fileFullPath = string.Format(@"{0}/Db/{1}/{2}.iql", IQuoteContext.LibPath, brand.LibraryFolder, filename);
                de.WriteXml(fileFullPath, false, "", "", ListName);

                Listini.Add(fileFullPath);
            }

        }

        /// <summary>
        /// Maps a description kind and a language key to a column of the row. DescrizioneBreve
        /// reads db_&lt;key&gt;, DescrizioneLunga reads dl_&lt;key&gt;, SchedaTecnica reads
        /// Allegato_&lt;position&gt; and keeps only the file name, and any other kind reads the
        /// column named just &lt;key&gt;. SchedaTecnica with "Tedesco" reads Allegato_03. A missing
        /// column makes Field throw ArgumentException.
        /// </summary>
        private String GetDescrizione(TipoDescrizione td, DataRow dr, String Lingua)
        {
            String Result = null;
            switch (td)
            {
                case TipoDescrizione.DescrizioneBreve:
                        Result = dr.Field<string>($"db_{Lingua}");                
                        break;

                case TipoDescrizione.DescrizioneLunga:
                        Result = dr.Field<string>($"dl_{Lingua}");                 
                        break;
                case TipoDescrizione.SchedaTecnica:
                        String res = dr.Field<string>($"Allegato_{linguePosizioneColonna[Lingua]}");
                        if (!string.IsNullOrWhiteSpace(res))
                            res = Path.GetFileName(res);
                        Result = res;
                        break;
                default:
                    Result = dr.Field<string>($"{Lingua}");
                    break;
            }
            return Result;
        }

        /// <summary>
        /// Parses one fixed-column connection into localized values. It reads
        /// &lt;column&gt;_&lt;key&gt; for each language key, flags three-phase power, then splits
        /// the texts into parts and files each part in ValoriLocalizzati under a kind chosen by
        /// AggiungiValoriLocalizzati. Alimentazione is split on '§' and every other column on '-'.
        /// </summary>
        private void GetValue(DataRow dr, String Colonna, Dictionary<String, ValoreLocalizzato> ValoriLocalizzati, DataExchange de, ref bool isTrifase)
        {
            Dictionary<String, String> ValoriLing = new Dictionary<string, string>();
            foreach (var lang in lingueSPecial.Keys)
            {
                ValoriLing.Add(lang, dr.Field<string>($"{Colonna}_{lang}"));
            }

            // Three-phase is detected when the English Alimentazione text contains "-3", as in
            // "400VAC-3".
            if (Colonna == "Alimentazione" && !(string.IsNullOrEmpty(ValoriLing["Inglese"])) && ValoriLing["Inglese"].Contains("-3"))
            {
                isTrifase = true;
            }

            //Controllo se sono tutti identici, e se è vuota non inserisco
            bool isEqual = IsDictionaryEqual(ValoriLing);
            // The method returns early only when IsDictionaryEqual reports true and the English
            // text is null or empty.
            if (isEqual && IsDictionaryEmpty(ValoriLing, isEqual))
                return;

            //Se non sono uguali allora splitto ogni riga e aggiungo ogni pezzetto a una tabella di valoriLocalizzati
            if (Colonna == "Alimentazione")
                SplitRowInLocalizedValues(ValoriLing, '§', de, Colonna, ValoriLocalizzati);
            else
                SplitRowInLocalizedValues(ValoriLing, '-', de, Colonna, ValoriLocalizzati);
        }

        /// <summary>
        /// Sets isTrifase for the _X-column brand from the &lt;column&gt;_Fase cell: "3" or "3N"
        /// give true, "1" or a blank cell give false, and a column not starting with
        /// AttaccoElettrico gives false.
        /// </summary>
        private void GetValueNew(DataRow dr, String colonna, DataExchange de, ref bool isTrifase)
        {
            isTrifase = colonna.StartsWith("AttaccoElettrico") && !string.IsNullOrEmpty(dr.Field<string>($"{colonna}_Fase")) && dr.Field<string>($"{colonna}_Fase").Contains("3");
        }

        private bool IsDictionaryEqual(Dictionary<String, String> dic)
        {
            bool isEqual = true;
            String Eng = dic["Inglese"];
            foreach (var value in dic.Values)
            {
                if (value.Equals(Eng, System.StringComparison.OrdinalIgnoreCase))
                {
                    isEqual = false;
                    break;
                }

            }
            return isEqual;
        }

        /// <summary>
        /// True only when IsEqual is true and the English value is null or empty; the other
        /// languages are not checked.
        /// </summary>
        private bool IsDictionaryEmpty(Dictionary<String, String> dic, bool IsEqual)
        {
            bool isEmpty = false;
            if (IsEqual && string.IsNullOrEmpty(dic["Inglese"])) //Se sono tutti uguali allora è sufficiente controllarne uno per verificare se è vuoto
                isEmpty = true;
            return isEmpty;
        }

        /// <summary>
        /// Splits the English, French, German, Italian and Spanish texts on the same character and
        /// walks the English parts by index. Each part becomes a ValoreLocalizzato added to de.
        /// When any language's part at that index differs, one description per Lingua code of each
        /// language is added too. The other languages need at least as many parts as English, or
        /// indexing throws. English "230VAC§50Hz" with identical texts in the other languages gives
        /// Tensione "230VAC" and Frequenza "50Hz", with no descriptions.
        /// </summary>
        private void SplitRowInLocalizedValues(Dictionary<String, String> dic, Char splitter, DataExchange de, String Colonna, Dictionary<String, ValoreLocalizzato> ValoriLocalizzati)
        {
            String[] AltezzeEng = dic["Inglese"].Split(splitter);          //SPLIT RICAVO UN ARRAY        (Contiene vari subValori)
            String[] AltezzeFra = dic["Francese"].Split(splitter);
            String[] AltezzeDeu = dic["Tedesco"].Split(splitter);
            String[] AltezzeIta = dic["Italiano"].Split(splitter);
            String[] AltezzeEsp = dic["Spagnolo"].Split(splitter);
            for (int i = 0; i < AltezzeEng.Length; i++)         //GENERO LOCALIZZAZIONE PER OGNI SUBVALORE
            {
                bool isDiffrenet = false;
                if (AltezzeEng[i] != AltezzeFra[i] || AltezzeEng[i] != AltezzeIta[i] || AltezzeEng[i] != AltezzeDeu[i] || AltezzeEng[i] != AltezzeEsp[i])
                    isDiffrenet = true;
                // The value text is the English part; the wording of the other languages is kept
                // only in the descriptions.
                ValoreLocalizzato vl = AggiungiValoriLocalizzati(AltezzeEng[i], Colonna, ValoriLocalizzati);
                de.ValoreLocalizzato.Lista.Add(vl);
                if (isDiffrenet)
                {
                    AggiungiValoriLocalizzatiDescrizione(AltezzeEng[i], "Inglese", de, vl);
                    AggiungiValoriLocalizzatiDescrizione(AltezzeFra[i], "Francese", de, vl);
                    AggiungiValoriLocalizzatiDescrizione(AltezzeIta[i], "Italiano", de, vl);
                    AggiungiValoriLocalizzatiDescrizione(AltezzeEsp[i], "Spagnolo", de, vl);
                    AggiungiValoriLocalizzatiDescrizione(AltezzeDeu[i], "Tedesco", de, vl);
                }
            }
        }

        /// <summary>
        /// Inserisco l'istanza in un dizionario che contiene la relazione uno a uno tra NomeValore e l'istanza
        /// </summary>
        private ValoreLocalizzato AggiungiValoriLocalizzati(string stringa, String Colonna, Dictionary<String, ValoreLocalizzato> ValoriLocalizzati)
        {
            // Each part is classified by substring. For Alimentazione, "VAC" means Tensione, "Hz"
            // means Frequenza and anything else means Annotazioni. For other columns, "Ø" means
            // Diametro with the sign removed and an inch mark added ("Ø3/4" gives 3/4"), "H="
            // means Altezza with the prefix removed, "°C" means Temperatura, and anything else
            // means Annotazioni. Dictionary.Add throws ArgumentException when two parts of one
            // column fall under the same key, such as two annotation parts.
            ValoreLocalizzato ValLoc;
            if (Colonna == "Alimentazione")
            {
                if (stringa.Contains("VAC"))
                {
                    ValLoc = new ValoreLocalizzato() { Id = Guid.NewGuid(), DescrizioneBase = stringa };
                    ValoriLocalizzati.Add("Tensione", ValLoc);
                }
                else if (stringa.Contains("Hz"))
                {
                    ValLoc = new ValoreLocalizzato() { Id = Guid.NewGuid(), DescrizioneBase = stringa };
                    ValoriLocalizzati.Add("Frequenza", ValLoc);
                }
                else
                {
                    ValLoc = new ValoreLocalizzato() { Id = Guid.NewGuid(), DescrizioneBase = stringa };
                    ValoriLocalizzati.Add("Annotazioni", ValLoc);

                }

            }
            else
            {
                if (stringa.Contains("Ø"))
                {
                    ValLoc = new ValoreLocalizzato() { Id = Guid.NewGuid(), DescrizioneBase = stringa.Replace("Ø", "") + "\"" };
                    ValoriLocalizzati.Add("Diametro", ValLoc);
                }
                else if (stringa.Contains("H="))
                {
                    ValLoc = new ValoreLocalizzato() { Id = Guid.NewGuid(), DescrizioneBase = stringa.Replace("H=", "") };
                    ValoriLocalizzati.Add("Altezza", ValLoc);
                }
                else if (stringa.Contains("°C"))
                {
                    ValLoc = new ValoreLocalizzato() { Id = Guid.NewGuid(), DescrizioneBase = stringa };
                    ValoriLocalizzati.Add("Temperatura", ValLoc);
                }
                else
                {
                    ValLoc = new ValoreLocalizzato() { Id = Guid.NewGuid(), DescrizioneBase = stringa };
                    ValoriLocalizzati.Add("Annotazioni", ValLoc);
                }

            }
            return ValLoc;
        }

        /// <summary>
        /// Adds one description with the same text for each Lingua code of the language key,
        /// matched case-insensitively, so "Inglese" yields three records. A code with no Lingua
        /// record still gets a description, with a null Lingua.
        /// </summary>
        private void AggiungiValoriLocalizzatiDescrizione(string stringa, string Lingua, DataExchange de, ValoreLocalizzato vl)
        {
            foreach (var lingua in lingueSPecial[Lingua])
            {
                ValoreLocalizzatoDescrizione ValDescLocalizzata = new ValoreLocalizzatoDescrizione();
                ValDescLocalizzata.Id = Guid.NewGuid();
                ValDescLocalizzata.Descrizione = stringa;
                ValDescLocalizzata.Lingua = de.Lingua.Lista.FirstOrDefault(a => a.DescrizioneBreve.Equals(lingua, System.StringComparison.OrdinalIgnoreCase));
                ValDescLocalizzata.Valore = vl;
                de.ValoreLocalizzatoDescrizione.Lista.Add(ValDescLocalizzata);
            }
        }

        /// <summary>
        /// Maps a connection column prefix to a connection code. Gas, Gas1 and Gas2 give GAS;
        /// Vapore gives STEAM; AcquaCalda gives HW and AcquaFredda gives CW. The softened-water
        /// columns give DHW or DCW, Scarico gives DR, and Scarico1 and Scarico2 give DR1 and DR2.
        /// Any other prefix, Freon included, gives an empty string, which ImportConnectionData
        /// treats as an unknown connection; electrical codes are chosen by the callers instead.
        /// </summary>
        private String GetTipoFromString(String tipoColonna)
        {
            String Tipo = "";
            switch (tipoColonna)
            {
                case "Gas":
                case "Gas1":
                case "Gas2":
                    Tipo = "GAS";
                    break;
                case "Vapore":
                    Tipo = "STEAM";
                    break;
                case "AcquaCalda":
                    Tipo = "HW";
                    break;
                case "AcquaFredda":
                    Tipo = "CW";
                    break;
                case "AcquaAddolcita": //TALMERIO
                case "AcquaCalda/Soft": //BRAREZO
                    Tipo = "DHW";
                    break;
                case "Soft_Cold_Water": //BRAREZO
                case "AcquaFredda/Soft": //BRAREZO
                    Tipo = "DCW";
                    break;
                case "Scarico":  //BRAREZO
                    Tipo = "DR";
                    break;
                case "Scarico1": //TALMERIO
                    Tipo = "DR1";
                    break;
                case "Scarico2": //TALMERIO
                    Tipo = "DR2";
                    break;
                default:
                    Tipo = "";
                    break;
            }
            return Tipo;
        }

    }
}
