/*
 * Imports one brand's catalogue from spreadsheet DataTables into the exchange lists of the
 * inherited de object, and copies the brand's CAD, picture, Revit and PDF source files into the
 * library folders. The article pass builds or updates Articolo records. The description,
 * connection and price passes then look each row's article up first in de.Articolo.Lista and then
 * in the database, so the article pass has to run before them. New, changed and cancelled records
 * are appended to de lists and tagged with a LastUpdateVersion taken from the brand. Most table
 * methods count row failures, log each one, and return 2 if any occurred or 0 if none did. The
 * price-list pass writes one .iql file per list and adds each path to the caller's list.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Drawing;
using System.IO;
using System.Linq;

namespace velsaVex.DataExchange.TorbelorPo
{
    /// <summary>
    /// Shares lingueDisponibili with every description method and uses de, LibPath and
    /// StringToDouble from the base class. CreaListino and CreatePriceListTable replace de with a
    /// fresh price-list exchange. Any table method called after them therefore writes into that new
    /// object and not the one the earlier passes filled.
    /// </summary>
    internal class APODataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Selects which spreadsheet column GetDescrizione reads. SchedaTecnica has no case of its
        /// own, so it falls to the default branch, which uses the language key itself as the column
        /// name.
        /// </summary>
        public enum TipoDescrizione
        {
            DescrizioneBreve,
            DescrizioneLunga,
            SchedaTecnica,
            Navigazione
        }
        /// <summary>
        /// Column headers the source sheet must contain. DataRow.Field with a header the table
        /// lacks throws ArgumentException, and the surrounding per-row catch blocks log it as a row
        /// failure. DescrizionePercorso is also the Italian navigation column, because
        /// GetDescrizione appends an empty suffix for the Italian key.
        /// </summary>
        private const string AnagraficaCodice = "Codice Commerciale";
        private const string DimensioniNette = "Dimensioni nette cm";
        private const string DimensioniLorde = "Dimensioni Lorde cm";
        private const string Voltaggio = "Voltaggio";
        private const string PotenzaElettrico = "Potenza Elettrica kW";
        private const string PotenzaGas = "Potenza Gas kw";
        private const string PesoNetto = "Peso Netto kg";
        private const string PesoLordo = "Peso Lordo kg";
        private const string Accessorio = "Accessorio";
        private const string DescrizionePercorso = "Descrizione Percorso";


        /// <summary>
        /// Maps a language key to the Lingua.DescrizioneBreve codes that receive its text.
        /// Splitting the key on '-' yields the short-description column, the long-description
        /// prefix and the navigation-column suffix. For "INGLESE-ENG- EN" these are "INGLESE",
        /// "ENG_LUNGA" and "Descrizione Percorso EN".
        /// </summary>
        private Dictionary<string, List<string>> lingueDisponibili = new Dictionary<string, List<string>>();


        internal APODataExchangeController()
        {
            // Binds the base-class library root once here, because CheckFile and the Check*Files
            // methods build their destination paths from LibPath.
            LibPath = IQuoteContext.LibPath;
            // English lists three codes, so the same English text produces three separate
            // description records, one for each matching Lingua.
            lingueDisponibili.Add("INGLESE-ENG- EN", new List<string> { "EN", "en-US", "en-GB" });
            // The trailing '-' leaves an empty third part after the split, so Italian navigation
            // text is read from the plain "Descrizione Percorso" column.
            lingueDisponibili.Add("ITALIANO-ITA-", new List<string> { "it-IT" });
            lingueDisponibili.Add("TEDESCO-TED- DE", new List<string> { "de-DE" });
            lingueDisponibili.Add("FRANCESE-FRA- FR", new List<string> { "fr-FR" });
            lingueDisponibili.Add("SPAGNOLO-SPA- ES", new List<string> { "es-ES" });
        }
        /// <summary>
        /// Parses a "WxDxH" cell into a dictionary with the keys larghezza, profondita and altezza,
        /// each value multiplied by 10. Callers index all three keys, so every return path must
        /// fill all of them.
        /// </summary>
        private Dictionary<string, double> GetDimensioni(string dimensioni)
        {
            Dictionary<string, double> res = new Dictionary<string, double>();
            // An empty or null cell yields three zeros instead of throwing, so products without
            // dimensions still import.
            if (string.IsNullOrEmpty(dimensioni))
            {
                res.Add("larghezza", 0);
                res.Add("profondita", 0);
                res.Add("altezza", 0);
                return res;
            }
            // Only the first three parts are read and any extra ones are ignored. A cell with
            // fewer than two 'x' separators throws IndexOutOfRangeException, which the caller's
            // per-row catch logs.
            string[] dimensioniSplit = dimensioni.Split('x');
            double larghezza = StringToDouble(dimensioniSplit[0]);
            double profondita = StringToDouble(dimensioniSplit[1]);
            double altezza = StringToDouble(dimensioniSplit[2]);
            // The columns are labelled in cm, so multiplying by 10 stores tenths of a centimetre.
            // If StringToDouble reads "60x70x85" as 60, 70 and 85, the article gets 600, 700 and
            // 850.
            larghezza = larghezza * 10;
            profondita = profondita * 10;
            altezza = altezza * 10;
            res.Add("larghezza", larghezza);
            res.Add("profondita", profondita);
            res.Add("altezza", altezza);
            return res;
        }
        /// <summary>
        /// Creates or updates one Articolo per sheet row for the brand, then marks as Cancellato
        /// every stored article of the brand whose code no longer appears in the sheet. Results go
        /// into de.Articolo.Lista. Returns 2 if any step failed and 0 otherwise.
        /// </summary>
        internal int CreateArticleTable(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            // This flag is never reassigned. In the deletion pass below, any row whose code equals
            // an article's code therefore marks that article as found.
            bool isModified = true;
            int LastWarningId = 0;
            try
            {
                ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Registry: " + brand.Descrizione + "...");
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
                // Each log entry is written twice: once to the thread-bound log when a ThreadID is
                // supplied, and once to the default log. The same pattern repeats throughout the
                // file.
                if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleList", ErrorMessage = "****** START ******", parameters = brand.Descrizione }; WriteLog.WriteToLog(); }
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleList", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();

                string NomeFornitore = brand.Descrizione;

                // The supplier is matched by company name equal to the brand description. It is
                // searched in de first, then in the database, and created only when neither has
                // it.
                Anagrafica forn = de.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore).FirstOrDefault();
                if (forn == null)
                {
                    forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore).FirstOrDefault();
                    if (forn == null)
                        forn = new Anagrafica { Ragionesociale = NomeFornitore, Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore };
                    // Adds the supplier to de only if no entry with the same Id is already there,
                    // so repeated calls in one exchange do not add it twice.
                    if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null)
                        de.Anagrafica.Lista.Add(forn);
                }

                // Loads the brand's existing Articolo-type records keyed by Codice. Two stored
                // articles with the same code make ToDictionary throw; the outer catch then logs
                // 5955 and no rows are processed. The entities are untracked, so edits below
                // change detached copies that reach the exchange only through de.
                IDictionary<string, Articolo> ArtsDB = db.Articoli.Include(a => a.RifBrand).Include(a => a.RifFornitore).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == velsaVex.Models.TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice, a => a);
                int indexProduct = 0;
                foreach (DataRow product in products.Rows)
                {
                    bool isChanged;
                    try
                    {
                        indexProduct++;
                        isChanged = false;

                        // A null code is not equal to "", so it passes this check and TrimEnd
                        // throws. That row is then logged as 5953 and skipped.
                        string CodiceProdotto = product.Field<string>(AnagraficaCodice);
                        if (CodiceProdotto == "")
                            continue;
                        CodiceProdotto = CodiceProdotto.TrimEnd(' ');
                        // A code already queued in de is skipped, so a code repeated in the sheet
                        // is imported only from its first row once that row has been queued.
                        var artDbCreated = de.Articolo.Lista.Any(a => a.Codice == CodiceProdotto);
                        if (artDbCreated)
                            continue;
                        Articolo art = null;
                        // TryGetValue leaves art null when the code is not stored, which selects
                        // the creation branch below.
                        ArtsDB.TryGetValue(CodiceProdotto, out art);

                        if (art == null)
                        {
                            // New articles start without a revision and with the brand attached.
                            // Their supplier is set further down once every field is filled.
                            art = new Articolo
                            {
                                Id = Guid.NewGuid(),
                                RifBrand = brand,
                                RefRevisione = null,
                                RifFornitore = null
                            };

                            art.Codice = CodiceProdotto;
                            art.Modello = CodiceProdotto;
                            art.Status = Stato.Attivo;
                            art.Dataupdate = DateTime.UtcNow;
                            art.Type = TipoArticolo.Articolo;
                            // Net dimensions come from the net column and packaging dimensions
                            // from the gross column, both converted by GetDimensioni.
                            var dimNette = GetDimensioni(product.Field<string>(DimensioniNette));
                            art.Larghezza = dimNette["larghezza"];
                            art.Profondita = dimNette["profondita"];
                            art.Altezza = dimNette["altezza"];
                            var dimLorde = GetDimensioni(product.Field<string>(DimensioniLorde));
                            art.LarghezzaImballo = dimLorde["larghezza"];
                            art.ProfonditaImballo = dimLorde["profondita"];
                            art.AltezzaImballo = dimLorde["altezza"];
                            art.Peso = StringToDouble(product.Field<string>(PesoNetto));
                            art.PesoImballo = StringToDouble(product.Field<string>(PesoLordo));
                            art.KwElettrico = StringToDouble(product.Field<string>(PotenzaElettrico));
                            art.KwGas = StringToDouble(product.Field<string>(PotenzaGas));
                            // Photo and drawing file names are derived from the product code, for
                            // example code AB12 gives AB12.jpg and AB12.dwg. CheckFile copies
                            // files named this way into the library.
                            art.Filephoto = CodiceProdotto + ".jpg";
                            art.Filedwg = CodiceProdotto + ".dwg";
                            art.FileRfa = null;
                            art.RifFornitore = forn;
                            art.TipoAccessorio = null;
                            // The version is one above the brand's current version. If the brand's
                            // LastUpdateVersion is null, the nullable addition stays null.
                            art.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            // New articles are always queued, whether or not their numeric fields
                            // were filled.
                            de.Articolo.Lista.Add(art);
                        }
                        else
                        {
                            // For stored articles, only dimensions, weights, powers and file names
                            // feed isChanged. Modello, supplier and version are overwritten
                            // without affecting whether the article is queued.
                            art.Modello = CodiceProdotto;
                            art.Dataupdate = DateTime.UtcNow;
                            art.Type = TipoArticolo.Articolo;
                            var dimNette = GetDimensioni(product.Field<string>(DimensioniNette));
                            // The || short-circuits after the first difference, so later
                            // comparisons are skipped, but every assignment still runs. The
                            // article object therefore always holds the sheet's values.
                            isChanged = isChanged || art.Larghezza != dimNette["larghezza"];
                            art.Larghezza = dimNette["larghezza"];
                            isChanged = isChanged || art.Profondita != dimNette["profondita"];
                            art.Profondita = dimNette["profondita"];
                            isChanged = isChanged || art.Altezza != dimNette["altezza"];
                            art.Altezza = dimNette["altezza"];
                            var dimLorde = GetDimensioni(product.Field<string>(DimensioniLorde));
                            isChanged = isChanged || art.LarghezzaImballo != dimLorde["larghezza"];
                            art.LarghezzaImballo = dimLorde["larghezza"];
                            isChanged = isChanged || art.ProfonditaImballo != dimLorde["profondita"];
                            art.ProfonditaImballo = dimLorde["profondita"];
                            isChanged = isChanged || art.AltezzaImballo != dimLorde["altezza"];
                            art.AltezzaImballo = dimLorde["altezza"];
                            isChanged = isChanged || art.Peso != StringToDouble(product.Field<string>(PesoNetto));
                            art.Peso = StringToDouble(product.Field<string>(PesoNetto));
                            isChanged = isChanged || art.PesoImballo != StringToDouble(product.Field<string>(PesoLordo));
                            art.PesoImballo = StringToDouble(product.Field<string>(PesoLordo));
                            isChanged = isChanged || art.KwElettrico != StringToDouble(product.Field<string>(PotenzaElettrico));
                            art.KwElettrico = StringToDouble(product.Field<string>(PotenzaElettrico));
                            isChanged = isChanged || art.KwGas != StringToDouble(product.Field<string>(PotenzaGas));
                            art.KwGas = StringToDouble(product.Field<string>(PotenzaGas));
                            string filePhoto = CodiceProdotto + ".jpg";
                            isChanged = isChanged || art.Filephoto != filePhoto;
                            art.Filephoto = filePhoto;
                            string fileDwg = CodiceProdotto + ".dwg";
                            isChanged = isChanged || art.Filedwg != fileDwg;
                            art.Filedwg = fileDwg;
                            art.RifFornitore = forn;
                            art.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            // An unchanged stored article is not queued, so the exchange carries
                            // only real differences.
                            if (isChanged) de.Articolo.Lista.Add(art);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure on one row is logged with its 1-based row index and counted,
                        // and the loop continues with the next row.
                        if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5953, RowNumber = indexProduct, ErrorMessage = e.Message }; WriteLog.WriteToLog(); }
                        new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5953, RowNumber = indexProduct, ErrorMessage = e.Message }.WriteToLog();
                        LastWarningId++;
                    }
                }
                try
                {
                    // Deletion pass: each stored article is checked against every row, which takes
                    // stored-count times row-count comparisons.
                    bool flagFound = false;
                    foreach (KeyValuePair<string, Articolo> entry in ArtsDB)
                    {
                        {
                                flagFound = false;
                                foreach (DataRow product in products.Rows)
                                {
                                    // The ?. keeps a null code from throwing here; such a row
                                    // simply matches nothing.
                                    string CodiceProdotto = product.Field<string>(AnagraficaCodice)?.TrimEnd(' ');
                                if (entry.Key.Equals(CodiceProdotto))
                                {
                                    flagFound = flagFound || isModified;
                                }

                                }
                            if (!flagFound)
                            {

                                // Articles that are missing from the sheet are not removed. They
                                // are queued with status Cancellato and their own version plus
                                // one.
                                entry.Value.Status = Stato.Cancellato;
                                entry.Value.LastUpdateVersion = entry.Value.LastUpdateVersion + 1;
                                de.Articolo.Lista.Add(entry.Value);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5954, ErrorMessage = e.Message }; WriteLog.WriteToLog(); }
                    new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5954, ErrorMessage = e.Message }.WriteToLog();
                    LastWarningId++;
                }

            }

            catch (Exception e)
            {
                // Reached when setup fails, for example on the supplier lookup or on duplicate
                // stored codes. The row loops are then skipped entirely.
                if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5955, ErrorMessage = e.Message }; WriteLog.WriteToLog(); }
                new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5955, ErrorMessage = e.Message }.WriteToLog();
                LastWarningId++;
            }
            if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }; WriteLog.WriteToLog(); }
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();
            // LastWarningId only ever increases, so the method returns 0 on a clean run and 2 if
            // any failure was counted.
            return (LastWarningId > 0 ? 2 : LastWarningId);
        }
        /// <summary>
        /// Writes per-language short and long descriptions and a technical-sheet file name for each
        /// sheet row's article. Stored descriptions of an article in languages the sheet did not
        /// provide are marked Cancellato. This relies on all rows of one article being adjacent,
        /// because the cleanup runs whenever the row's article changes.
        /// </summary>
        internal int CreateDescriptionTable(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            int LastWarningId = 0;
            // With a missing brand or context, the method logs a start, an error 5956 and an end,
            // and returns 2 without reading any rows.
            if (brand == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null ? "NULL" : brand.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5956, ErrorMessage = "Brand is null: " + (brand == null) + "IQuoteContext is null" + (db == null) }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();

                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null ? "NULL" : brand.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5956, ErrorMessage = "Brand is null: " + (brand == null) + "IQuoteContext is null" + (db == null) }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                return 2;
            }
            try
            {
                if (ThreadID != null) { new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog(); }
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();
                ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Descriptions: " + brand.Descrizione + "...");
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

                // Stored articles of the brand, keyed by code, used as the fallback when an
                // article was not created or changed in this exchange.
                IDictionary<string, Articolo> sesPadre = db.Articoli.Where(a => a.RifBrand.Id == brand.Id && a.Type == velsaVex.Models.TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice, a => a);
                int LineProcessed = 0;
                // ArtCorr is the article whose rows are currently being read, and LingueProcessate
                // holds the Lingua Ids written for it so far. The two are reset together whenever
                // the row's article changes.
                List<Guid> LingueProcessate = new List<Guid>();
                Articolo ArtCorr = null;
                Articolo Art = null;
                bool isChanged = false;
                foreach (DataRow product in products.Rows)
                {
                    try
                    {
                        LineProcessed++;
                        isChanged = false;

                        string CodiceProdotto = product.Field<string>(AnagraficaCodice);
                        if (CodiceProdotto == "")
                            continue;
                        CodiceProdotto = CodiceProdotto.TrimEnd(' ');

                        // Prefers the article queued by CreateArticleTable, so new articles that
                        // are not yet stored can still get descriptions. A code found in neither
                        // place throws and is logged as 5957.
                        Art = de.Articolo.Lista.Where(a => a.Codice == CodiceProdotto).FirstOrDefault();
                        if (Art == null)
                        {

                            sesPadre.TryGetValue(CodiceProdotto, out Art);
                            if (Art == null)
                                throw new Exception(string.Format("Article with code {0} not found", CodiceProdotto));
                        }
                        // When the row moves to a different article, the previous article's stored
                        // non-empty descriptions in untouched languages are cancelled with the
                        // brand version plus one.
                        if (ArtCorr != null && ArtCorr != Art)
                        {

                            var lstPC = db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id && !string.IsNullOrEmpty(a.DescrizBreve)).AsNoTracking().ToList();
                            foreach (var desc in lstPC)
                            {
                                if (!LingueProcessate.Contains(desc.RifLanguage.Id))
                                {
                                    desc.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                    desc.Status = Stato.Cancellato;
                                    de.ArticoloDescrizione.Lista.Add(desc);
                                }
                            }

                            // The switch happens only after the cleanup, because the cleanup query
                            // reads ArtCorr.Id.
                            ArtCorr = Art;
                            LingueProcessate.Clear();
                        }

                        // The first row of the table only sets ArtCorr and has nothing to clean
                        // up.
                        if (ArtCorr == null) ArtCorr = Art;
                        // Each language key is paired with each of its codes, so one row yields up
                        // to seven description records: three English codes and one each for the
                        // other four keys.
                        foreach (var item in lingueDisponibili)
                        {
                            foreach (var langCode in item.Value)
                            {
                                isChanged = false;
                                // The Lingua is matched by its short code, for example "en-GB",
                                // against the exchange's language list.
                                Lingua Lingua = de.Lingua.Lista.Where(l => l.DescrizioneBreve == langCode).FirstOrDefault();

                                // Reads the stored description of this article in this language,
                                // if there is one, without change tracking.
                                ArticoloDescrizione desc = db.ArticoliDescrizione.Include(a => a.RifArticolo).Include(a => a.RifLanguage).AsNoTracking().Where(p => p.RifArticolo.Id == Art.Id && p.RifLanguage.Id == Lingua.Id).FirstOrDefault();
                                // For the English key the short text comes from column "INGLESE"
                                // and the long text from "ENG_LUNGA".
                                string descrBreve = GetDescrizione(TipoDescrizione.DescrizioneBreve, product, item.Key);
                                string descrLunga = GetDescrizione(TipoDescrizione.DescrizioneLunga, product, item.Key);
                                // The technical-sheet name is the product code plus ".pdf",
                                // matching the PDFs CheckFile copies.
                                string sdt = CodiceProdotto + ".pdf";

                                if (string.IsNullOrWhiteSpace(descrBreve) && string.IsNullOrWhiteSpace(descrLunga) && string.IsNullOrWhiteSpace(sdt))
                                {
                                    continue;
                                }
                                else if (desc == null)
                                {
                                    // A new description takes the article's status, so
                                    // descriptions of an article marked Cancellato are created as
                                    // cancelled too.
                                    desc = new ArticoloDescrizione { DescrizBreve = descrBreve, DescrizCompleta = descrLunga, Filetechnics = sdt, Status = Art.Status, Dataupdate = DateTime.UtcNow, RifLanguage = Lingua, RifArticolo = Art, Id = Guid.NewGuid() };
                                    // The language is recorded even when the text is empty and
                                    // nothing is queued, so an empty cell does not by itself cause
                                    // a stored description to be cancelled.
                                    LingueProcessate.Add(Lingua.Id);
                                    desc.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                    // An empty short description is not queued. A null short
                                    // description makes Equals throw, which is logged as a row
                                    // failure.
                                    if (!desc.DescrizBreve.Equals(""))
                                        de.ArticoloDescrizione.Lista.Add(desc);
                                }
                                else
                                {
                                    // The short text is compared with InvariantCulture and the
                                    // long text and file name with ordinal Equals; a null stored
                                    // value always counts as a change.
                                    isChanged = isChanged || desc.DescrizBreve == null || !desc.DescrizBreve.Equals(descrBreve, StringComparison.InvariantCulture);
                                    desc.DescrizBreve = descrBreve;
                                    isChanged = isChanged || desc.DescrizCompleta == null || !desc.DescrizCompleta.Equals(descrLunga);
                                    desc.DescrizCompleta = descrLunga;
                                    isChanged = isChanged || desc.Filetechnics == null || !desc.Filetechnics.Equals(sdt);
                                    desc.Filetechnics = sdt;
                                    isChanged = isChanged || desc.Status != Art.Status;
                                    desc.Status = Art.Status;
                                    desc.Dataupdate = DateTime.UtcNow;
                                    // Unchanged descriptions are still recorded here, so the
                                    // cleanup does not cancel them.
                                    LingueProcessate.Add(Lingua.Id);
                                    // Only changed descriptions get the new version and are
                                    // queued.
                                    if (isChanged)
                                    {
                                        desc.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                        de.ArticoloDescrizione.Lista.Add(desc);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The row failure is logged with its row number, and the loop moves on to
                        // the next row.
                        if (ThreadID != null) { new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing produtcs descriptions", ErrorID = 5957, RowNumber = LineProcessed, ErrorMessage = ex.Message }.WriteToLog(); }
                        new DataExchangeWriteLog() { ProcessName = "Importing produtcs descriptions", ErrorID = 5957, RowNumber = LineProcessed, ErrorMessage = ex.Message }.WriteToLog();
                        LastWarningId++;
                    }
                }
                // The last article has no following row to trigger the cleanup, so its untouched
                // languages are cancelled here.
                if (ArtCorr != null)
                {
                    foreach (var desc in db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id && !string.IsNullOrEmpty(a.DescrizBreve)).AsNoTracking().ToList())
                    {
                        if (!LingueProcessate.Contains(desc.RifLanguage.Id))
                        {
                            desc.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            desc.Status = Stato.Cancellato;
                            de.ArticoloDescrizione.Lista.Add(desc);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ThreadID != null) { new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing products descriptions", ErrorID = 5958, ErrorMessage = ex.Message }.WriteToLog(); }
                new DataExchangeWriteLog() { ProcessName = "Importing products descriptions", ErrorID = 5958, ErrorMessage = ex.Message }.WriteToLog();
                LastWarningId++;
            }
            if (ThreadID != null) { new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog(); }
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();
            // Returns 0 on a clean run and 2 if any row or setup failure was counted.
            return (LastWarningId > 0 ? 2 : LastWarningId);
        }

        /// <summary>
        /// Links each article that has a voltage or gas power value to an electrical connection
        /// record and its property values. The work for each row is done by ImportConnectionData.
        /// Returns 2 if any failure was counted and 0 otherwise.
        /// </summary>
        internal int CreateConnectionTable(DataTable products, Brand brand, IQuoteContext db, Guid? ThreadID)
        {
            int LastWarningId = 0;
            try
            {
                if (brand == null || db == null)
                {
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null ? "NULL" : brand.Descrizione) }.WriteToLog();
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5959, ErrorMessage = "Brand is null: " + (brand == null) + "IQuoteContext is null" + (db == null) }.WriteToLog();
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();

                    new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null ? "NULL" : brand.Descrizione) }.WriteToLog();
                    new DataExchangeWriteLog() { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5959, ErrorMessage = "Brand is null: " + (brand == null) + "IQuoteContext is null" + (db == null) }.WriteToLog();
                    new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                }

                string BrandPadreDescription = "";
                if (brand.Parent != null)
                    BrandPadreDescription = brand.Parent.Descrizione;

                // Opens a new log session headed with a UTC timestamp, the literal text "products"
                // produced by nameof, and the brand description.
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** START ***** CreaateConnectionTable Params: {1}, {2}",
                    DateTime.UtcNow, nameof(products), brand.Descrizione));

                if (brand == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = string.Format("No brand found with name: {0}", brand.Descrizione) }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreaateConnectionTable", DateTime.UtcNow));
                }

                // Caricamento tipi Allacciamento e Allacciamenti
                LoadTipiAllacciamento(db);
                // Runs once before the row loop, since ImportConnectionData looks up connection
                // types in de on every row.
                LoadAllacciamenti(db);

                // Stored articles of the brand keyed by code. This is the fallback for articles
                // not queued in de.
                IDictionary<string, Articolo> ArtsDB = db.Articoli.Where(a => a.RifBrand.Id == brand.Id && a.Type == velsaVex.Models.TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice, a => a);
                // All stored connections are keyed by Codice, such as "ELE1". Two with the same
                // code make ToDictionary throw, and the outer catch counts that.
                IDictionary<string, Allacciamento> AllaccioDB = db.Allacciamenti.AsNoTracking().ToDictionary(a => a.Codice, a => a);
                // Only the voltage column is listed, so each row can gain at most one connection
                // here, either single-phase or three-phase.
                List<string> colonne = new List<string> { Voltaggio };
                // The DataTable filter keeps rows that have a voltage other than "." or empty, or
                // a gas power other than '0'.
                var prods = products.Select("(Voltaggio <> '.' AND Voltaggio <> '') OR [Potenza Gas kw] <> '0'");

                foreach (DataRow item in prods)
                {
                    try
                    {
                        string CodiceProdotto = item.Field<string>(AnagraficaCodice);
                        if (string.IsNullOrEmpty(CodiceProdotto))
                        {
                            continue;
                        }
                        CodiceProdotto = CodiceProdotto.TrimEnd(' ');
                        // Articles queued in this exchange take precedence over stored ones, as in
                        // the description pass.
                        Articolo art = de.Articolo.Lista.Where(a => a.Codice.Equals(CodiceProdotto)).FirstOrDefault();
                        if (art == null)
                        {
                            ArtsDB.TryGetValue(CodiceProdotto, out art);
                            if (art == null)
                                throw new Exception(string.Format("Error find article with Codice = '{0}' AND RifBrand_Id = '{1}'", CodiceProdotto, brand.Id));
                        }

                        foreach (string col in colonne)
                        {
                            // Rows that passed the filter only through gas power reach this point
                            // with an empty or "." voltage and are skipped.
                            if (col == Voltaggio && (item.Field<string>(Voltaggio) == "." || string.IsNullOrEmpty(item.Field<string>(Voltaggio))))
                            {
                                continue;
                            }
                            // Failures inside ImportConnectionData raise the shared counter
                            // through the ref argument; its string result is not used.
                            ImportConnectionData(item, col, AllaccioDB, art, brand, db, ref LastWarningId, de);
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID != null)
                        {
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "Import products connections", ErrorID = 5960, ErrorMessage = ex.Message }.WriteToLog();
                        }
                        new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5960, ErrorMessage = ex.Message }.WriteToLog();
                        LastWarningId++;
                    }
                }
            }
            catch (Exception)
            {
                // Failures outside the row loop are counted but not logged.
                LastWarningId++;
            }

            return (LastWarningId > 0 ? 2 : LastWarningId);
        }

        /// <summary>
        /// Builds the property values for one connection type from the row and compares them with
        /// the article's stored link to that connection. A missing link is created and queued
        /// together with its properties. An existing one is queued only if
        /// GetModificaProprietaAllacciamentoArticolo reports a change. Returns "" on success and
        /// null when the connection is unknown or an error was logged.
        /// </summary>
        private string ImportConnectionData(DataRow product, string colonna, IDictionary<string, Allacciamento> AllaccioDB, Articolo ArtPadre, Brand brand, IQuoteContext db, ref int warnings, DataExchange de)
        {
            try
            {
                Models.AllacciamentoArticolo allaArticolo = null;
                string IQTipo = "";
                Dictionary<string, string> valori = new Dictionary<string, string>();
                bool isTrifase = false;

                // The voltage column yields "ELE1", or "ELE3" when GetValue detects three phases.
                // The gas column yields "GAS". For example "400V 3N~ 50Hz" gives ELE3.
                if (colonna == Voltaggio)
                {
                    IQTipo = "ELE1";
                    GetValue(product, colonna, ref isTrifase, valori);
                    if (isTrifase)
                        IQTipo = "ELE3";
                }
                else if (colonna == PotenzaGas)
                    IQTipo = "GAS";
                List<ProprietaIstanzaAllacciamentoArticolo> PropAllacciamentoArticolo = new List<ProprietaIstanzaAllacciamentoArticolo>();
               
                // When no property can be built, the list is empty and nothing is written for this
                // row.
                PropAllacciamentoArticolo = GetListaProprietaAllacciamento(IQTipo, ref warnings, valori);

                if (PropAllacciamentoArticolo.Count > 0)
                {
                    // The connection record is looked up in de first and then among the stored
                    // ones. If it is in neither, the method returns null without logging or
                    // counting a warning.
                    Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice.Equals(IQTipo)).FirstOrDefault();
                    if (All == null)
                    {
                        AllaccioDB.TryGetValue(IQTipo, out All);
                        if (All == null)
                            return null;
                    }

                    // Loads the stored link together with each property's definition and
                    // descriptions, so later comparisons can read Proprieta.InternalName.
                    allaArticolo = db.AllacciamentoArticolo.Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni)).Include(a => a.Allacciamento).Include(a => a.Articolo).Where(a => a.Articolo.Id == ArtPadre.Id && a.Allacciamento.Id == All.Id).AsNoTracking().FirstOrDefault();

                    bool isChanged = false;
                    // Every property built above is attached to the new link and queued with the
                    // brand version plus one.
                    if (allaArticolo == null)
                    {
                        allaArticolo = new Models.AllacciamentoArticolo
                        {
                            Allacciamento = All,
                            Articolo = ArtPadre,
                            Id = Guid.NewGuid()
                        };
                        foreach (var prop in PropAllacciamentoArticolo)
                        {
                            prop.AllacciamentoArticolo = allaArticolo;
                            prop.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(prop);
                        }
                        allaArticolo.Proprieta = PropAllacciamentoArticolo;
                        allaArticolo.LastUpdateVersion = brand.LastUpdateVersion + 1;
                        de.AllacciamentoArticolo.Lista.Add(allaArticolo);
                    }
                    else
                    {
                        // For an existing link, property-level changes are queued inside the
                        // helper, and the link itself is queued only when that helper reports a
                        // change.
                        isChanged = isChanged || GetModificaProprietaAllacciamentoArticolo(allaArticolo, PropAllacciamentoArticolo, ref warnings, brand.LastUpdateVersion.GetValueOrDefault() + 1);
                        if (isChanged)
                        {
                            allaArticolo.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.AllacciamentoArticolo.Lista.Add(allaArticolo);
                        }
                    }
                }

                return "";
            }
            catch (Exception ex)
            {
                // Logged as 5961 and counted through the ref counter. Returning null here lets the
                // caller's loop continue.
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5961, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
                return null;
            }
        }
        /// <summary>
        /// Creates one property instance for each property defined on the connection type, filling
        /// values from valori. Only frequency, phase, power and voltage receive values; the other
        /// known names yield instances with empty values, and unknown names are left out.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento(string tipo, ref int warnings, Dictionary<string, string> valori)
        {
            // This lookup checks de only and sits outside the try, so an unknown type throws to
            // ImportConnectionData's catch.
            Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice == tipo).FirstOrDefault();
            if (All == null)
                throw new Exception(string.Format("Error find connection with Codice = '{0}'", tipo));
            List<ProprietaIstanzaAllacciamentoArticolo> PropAll = new List<ProprietaIstanzaAllacciamentoArticolo>();
            try
            {
                // The properties of a connection come from its type: every link between a property
                // and the type whose Id matches All.Type.
                IEnumerable<ProprietaTipoAllacciamento> PropAllacciamento = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id);

                if (PropAllacciamento != null && PropAllacciamento.Count() > 0)
                {
                    foreach (var pta in PropAllacciamento.ToList())
                    {
                        // The property definition has to be present in de. If it is not, the throw
                        // is caught below and ends the whole list early.
                        Proprieta prop = de.Proprieta.Lista.Where(p => p.Id == pta.Proprieta.Id).FirstOrDefault();
                        if (prop == null)
                            throw new Exception(string.Format("Error find prop with Id = '{0}'", pta.Proprieta.Id));
                        // Properties with an empty internal name are skipped. Names are matched
                        // without regard to case in the switch below.
                        if (prop.InternalName == "")
                            continue;

                        double? dblValue = null;
                        ValoreLocalizzato strValue = null;
                        // valori holds only what GetValue filled. A key that is absent throws
                        // KeyNotFoundException, which is caught below and stops the loop,
                        // returning the instances built so far.
                        switch (prop.InternalName.ToUpper())
                        {
                            case "ANNOTATIONS":
                                break;
                            case "CONSUMPTION":
                                break;
                            case "DIAMETER":
                                break;
                            case "ELECTRICAL_CURRENT":
                                break;
                            case "FAMILY":
                                break;
                            case "FREQUENCY":
                                // Frequency, phase and voltage are stored as localized strings,
                                // while power is stored as a number.
                                strValue = AddValoreLocalizzato(valori["Cycle"]);
                                break;
                            case "HEAVY":
                                break;
                            case "HEIGHT":
                                break;
                            case "MAX_PRESSURE":
                                break;
                            case "MINIMUM_PRESSURE":
                                break;
                            case "NOMINAL_PRESSURE":
                                break;
                            case "PHASE":
                                strValue = AddValoreLocalizzato(valori["Phase"]);
                                break;
                            case "POWER":
                                // Power comes from the electric power column, read as text by
                                // GetValue.
                                dblValue = StringToDouble(valori["Power"]);
                                break;
                            case "PRESSURE_LOSS":
                                break;
                            case "TEMPERATURE":
                                break;
                            case "TYPE":
                                break;
                            case "VOLTAGE":
                                strValue = AddValoreLocalizzato(valori["Volts"]);
                                break;
                            // In a switch inside foreach, continue moves on to the next property,
                            // so unknown names produce no instance.
                            default:
                                continue;
                        }

                        // The instance is not yet tied to a link. ImportConnectionData or
                        // GetModificaProprietaAllacciamentoArticolo sets AllacciamentoArticolo
                        // later.
                        PropAll.Add(new ProprietaIstanzaAllacciamentoArticolo
                        {
                            ValueType = prop.ValueType,
                            DblValue = dblValue,
                            IntValue = null,
                            DateValue = null,
                            Proprieta = prop,
                            StrValue = strValue,
                            AllacciamentoArticolo = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged as 5962 and counted. The instances already built are still returned and
                // used.
                new DataExchangeWriteLog() { ErrorID = 5962, ProcessName = "CreaateConnectionTable - Proprieta", RowNumber = 0, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
            }
            return PropAll;
        }

        /// <summary>
        /// Merges freshly built property values into a stored link. It overwrites matching stored
        /// instances, adds instances for properties the link lacks, queues what changed with the
        /// given version, and returns whether anything differed.
        /// </summary>
        private bool GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo AllArt, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, ref int warnings, int version)
        {
            var lparall = AllArt.Proprieta;
            bool res = false;
            try
            {
                foreach (var p in lparall)
                {
                    // Stored instances of properties that the new list does not cover are left
                    // untouched.
                    if (!listaProprieta.Select(a => a.Proprieta.Id).Contains(p.Proprieta.Id))
                        continue;
                    foreach (var p2 in listaProprieta)
                    {
                        // Pairs a stored instance with a new one by internal name rather than by
                        // Id.
                        if (p.Proprieta.InternalName.Equals(p2.Proprieta.InternalName))
                        {
                            // res is never reset inside the loop. After the first difference,
                            // every later matched instance is also queued with the new version.
                            res = res || (p.ValueType != p2.ValueType);
                            p.ValueType = p2.ValueType;
                            res = res || (p.DblValue != p2.DblValue);
                            p.DblValue = p2.DblValue;
                            res = res || (p.IntValue != p2.IntValue);
                            p.IntValue = p2.IntValue;
                            res = res || (p.DateValue != p2.DateValue);
                            p.DateValue = p2.DateValue;
                            res = res || (p.Proprieta != p2.Proprieta);
                            p.Proprieta = p2.Proprieta;
                            res = res || (p.StrValue != p2.StrValue);
                            p.StrValue = p2.StrValue;
                            if (res)
                            {
                                p.LastUpdateVersion = version;
                                de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                            }
                        }
                    }
                }

                // Properties that are new to the link always set res. They are queued only when
                // the value of their declared type is present, so a value-less instance is not
                // written but still marks the link as changed.
                foreach (var p1 in listaProprieta)
                {
                    if (!(lparall.Select(a => a.Proprieta.Id).Contains(p1.Proprieta.Id)))
                    {
                        res = true;
                        if (p1.ValueType == ValueTypes.TypeInt && p1.IntValue != null)
                        {
                            p1.AllacciamentoArticolo = AllArt;
                            p1.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p1);
                        }
                        else if (p1.ValueType == ValueTypes.TypeDouble && p1.DblValue != null)
                        {
                            p1.AllacciamentoArticolo = AllArt;
                            p1.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p1);
                        }
                        else if (p1.ValueType == ValueTypes.TypeDate && p1.DateValue != null)
                        {
                            p1.AllacciamentoArticolo = AllArt;
                            p1.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p1);
                        }
                        else if (p1.ValueType == ValueTypes.TypeString && p1.StrValue != null)
                        {
                            p1.AllacciamentoArticolo = AllArt;
                            p1.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p1);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Any failure is logged as 5963 and reported as no change, so the caller does not
                // queue the link.
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5963, ErrorMessage = ex.Message }.WriteToLog();
                res = false;
                warnings++;
            }
            return res;
        }

        /// <summary>
        /// Rebuilds the brand's navigation tree from the path column: a header, section nodes for
        /// the path segments, and article nodes at the leaves. The structure is built recursively
        /// in CreaStrutturaNavigazione. Returns 2 if any failure was counted and 0 otherwise.
        /// </summary>
        internal int CreateNavigationTable(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            int LastWarningId = 0;
            try
            {
                string BrandPadreDescription = "";
                if (brand.Parent != null)
                    BrandPadreDescription = brand.Parent.Descrizione;

                // Reuses the brand's stored navigation header if one exists, so the tree keeps its
                // root Id across imports.
                NavigazioneTestata Testata = db.NavigazioniTestate.Include(n => n.Brand).Where(n => n.Brand.Id == brand.Id).AsNoTracking().FirstOrDefault();
                if (Testata == null)
                    Testata = new NavigazioneTestata
                    {
                        Id = Guid.NewGuid(),
                        Brand = brand,
                        LastUpdateVersion = brand.LastUpdateVersion
                    };
                // Unlike articles, the header takes the brand version unchanged, without adding
                // one.
                Testata.LastUpdateVersion = brand.LastUpdateVersion;

                // The header is queued on every run, whether it is new or not.
                de.NavigazioneTestata.Lista.Add(Testata);
                // Paths are split on '\'. Grouping starts at index 2, so for "a\b\c\d" the top
                // branches come from segment "c" and the first two segments are not turned into
                // nodes.
                int depth = 2;
                DataRow[] prods = products.Select();

                // GroupBy runs lazily. A path with fewer than three segments throws only once the
                // recursion enumerates the groups, where the failure is logged as 5965.
                var stgroup = prods.GroupBy(b => b.Field<string>(DescrizionePercorso).Split('\\')[depth]);

                // Articles are looked up by code to attach them to leaf nodes. Duplicate codes
                // make ToDictionary throw, which is logged as 5964.
                IDictionary<string, Articolo> artsDB = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == velsaVex.Models.TipoArticolo.Articolo).AsNoTracking().Distinct().ToDictionary(a => a.Codice, a => a);
                // The top level starts with no parent and no following sibling.
                CreaStrutturaNavigazione(stgroup, depth, de, Testata, artsDB, null, null, ref LastWarningId, ThreadID);
            }
            catch (Exception e)
            {
                LastWarningId++;
                if (ThreadID != null) { new DataExchangeWriteLog(ThreadID) { ProcessName = "Create navigation tree", ErrorID = 5964, ErrorMessage = e.Message }.WriteToLog(); }
                new DataExchangeWriteLog() { ProcessName = "Create navigation tree", ErrorID = 5964, ErrorMessage = e.Message }.WriteToLog();
            }
            if (ThreadID != null) { new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog(); }
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
            return (LastWarningId > 0 ? 2 : LastWarningId);
        }

        /// <summary>
        /// Adds one section node for each path-segment group at this depth, inserts article nodes
        /// where a group's path ends, and recurses into deeper segments otherwise. Siblings are
        /// linked through Next.
        /// </summary>
        private void CreaStrutturaNavigazione(IEnumerable<IGrouping<string, DataRow>> products, int depth, DataExchange de, NavigazioneTestata nt, IDictionary<string, Articolo> artsDB, Navigazione Parent, Navigazione next, ref int warnings, Guid? ThreadId)
        {
            try
            {
                // Groups are processed last to first, and each new branch's Next is the branch
                // made just before it. For groups G1, G2 and G3 this gives G1→G2→G3 in their
                // original order.
                var progs = products.Reverse();

                foreach (var prods in progs)
                {
                    Navigazione prev = null;

                    // next is reassigned, so it holds the branch just created and becomes the
                    // following sibling of the next group. When AddRamo returns null, nothing is
                    // queued and the next group gets no successor.
                    next = AddRamo(Parent, next, nt, prods.FirstOrDefault(), ref warnings, depth);
                    if (next != null)
                        de.Navigazione.Lista.Add(next);

                    var splitted = prods.FirstOrDefault().Field<string>(DescrizionePercorso).Split('\\');
                    // Whether this depth is the last segment is decided from the group's first row
                    // only.
                    if (depth == splitted.Length - 1)
                    {
                        // Rows with an empty Accessorio cell are main articles. Only "A", in any
                        // case, marks an accessory. A null cell counts as empty.
                        List<DataRow> artProdotti = prods.ToList().Where(o => (string.IsNullOrEmpty(o.Field<string>(Accessorio)))).ToList();
                        // Main articles go directly under the branch. prev receives the last
                        // article node inserted, or null if none was inserted.
                        prev = InsertNavigationArticles(artProdotti, artsDB, de, next, nt, ref warnings);

                        // An accessory sub-branch is added only when the group has accessory rows.
                        artProdotti = prods.ToList().Where(o => (string.Equals(o.Field<string>(Accessorio), "A", StringComparison.OrdinalIgnoreCase))).ToList();
                        if (artProdotti.Count > 0)
                        {
                            Navigazione ramoAccessorio = null;
                            // The accessory branch is created only after at least one main article
                            // node exists, and its Next points to the last main article node.
                            if (prev != null)
                                ramoAccessorio = AddRamoAccessorio(next, prev, nt, ref warnings);
                            if (ramoAccessorio != null)
                                de.Navigazione.Lista.Add(ramoAccessorio);

                            // Accessories fall back to the branch itself when no accessory branch
                            // was created.
                            InsertNavigationArticles(artProdotti, artsDB, de, (ramoAccessorio != null ? ramoAccessorio : next), nt, ref warnings);
                        }
                    }

                    // When the path continues, rows are regrouped by the next segment and the
                    // current branch becomes their parent.
                    if (depth < prods.FirstOrDefault().Field<string>(DescrizionePercorso).Split('\\').Length - 1)
                    {
                        var stgroup = from row in prods.ToList()
                                      group row by row.Field<string>(DescrizionePercorso).Split('\\')[depth + 1];
                        CreaStrutturaNavigazione(stgroup, depth + 1, de, nt, artsDB, next, prev, ref warnings, ThreadId);
                    }
                }
            }
            catch (Exception e)
            {
                // Logged as 5965 and counted. The remaining groups at this level are skipped, but
                // the caller's level continues.
                warnings++;
                if (ThreadId != null) { new DataExchangeWriteLog(ThreadId) { ProcessName = "Create navigation tree", ErrorID = 5965, ErrorMessage = e.Message }.WriteToLog(); }
                new DataExchangeWriteLog() { ProcessName = "Create navigation tree", ErrorID = 5965, ErrorMessage = e.Message }.WriteToLog();
            }
        }

        /// <summary>
        /// Creates a section article with its per-language names, plus an unqueued navigation node
        /// for it. Returns null when de already holds a node with the same parent and next, or when
        /// creation fails.
        /// </summary>
        private Navigazione AddRamo(Navigazione padre, Navigazione next, NavigazioneTestata nt, DataRow Ramo, ref int warnings, int depth)
        {
            Navigazione bn = null;
            try
            {
                // Parent and Next are compared by Id, and two null references count as equal.
                var nfind = de.Navigazione.Lista.Where(a => ((a.Parent == null && padre == null) || (a.Parent != null && padre != null && a.Parent.Id == padre.Id)) && ((a.Next == null && next == null) || (a.Next != null && next != null && a.Next.Id == next.Id))).FirstOrDefault();

                if (nfind == null)
                {


                    // Each branch is backed by its own new Sezione article in the exchange's
                    // brand. It carries the header's version.
                    var sezioneRuoli = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand = de.Brand,
                        LastUpdateVersion = nt.LastUpdateVersion
                    };
                    de.Articolo.Lista.Add(sezioneRuoli);

                    // Branch names are taken from the same row's path column in each language.
                    CreateBranchDescription(Ramo, sezioneRuoli, ref warnings, depth);

                    // The node is returned rather than queued, and the caller adds it to
                    // de.Navigazione.Lista.
                    bn = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = sezioneRuoli,
                        Parent = padre,
                        Next = next
                    };
                }
            }
            catch (Exception e)
            {
                warnings++;
                new DataExchangeWriteLog() { ProcessName = "AddRamo", ErrorMessage = e.Message, ErrorID = 5966 }.WriteToLog();
                return null;
            }

            return bn;
        }
        /// <summary>
        /// Same as AddRamo, but the section is named with a fixed "accessories" word in each
        /// language instead of text from a row.
        /// </summary>
        private Navigazione AddRamoAccessorio(Navigazione padre, Navigazione next, NavigazioneTestata nt, ref int warnings)
        {
            Navigazione bn = null;
            try
            {
                var nfind = de.Navigazione.Lista.Where(a => ((a.Parent == null && padre == null) || (a.Parent != null && padre != null && a.Parent.Id == padre.Id)) && ((a.Next == null && next == null) || (a.Next != null && next != null && a.Next.Id == next.Id))).FirstOrDefault();

                if (nfind == null)
                {
                    var sezioneRuoli = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand = de.Brand,
                        LastUpdateVersion = nt.LastUpdateVersion
                    };
                    de.Articolo.Lista.Add(sezioneRuoli);

                    CreateBranchAccessoryDescription(sezioneRuoli, ref warnings);

                    bn = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = sezioneRuoli,
                        Parent = padre,
                        Next = next
                    };
                }
            }
            catch (Exception e)
            {
                warnings++;
                new DataExchangeWriteLog() { ProcessName = "AddRamoAccessorio", ErrorMessage = e.Message, ErrorID = 5967 }.WriteToLog();
                return null;
            }

            return bn;
        }

        /// <summary>
        /// Writes one short description per language code, containing the path segment at the given
        /// depth.
        /// </summary>
        private void CreateBranchDescription(DataRow Ramo, Articolo art, ref int warnings, int depth)
        {

            try
            {
                foreach (var item in lingueDisponibili)
                {
                    foreach (var langCode in item.Value)
                    {
                        Lingua Lingua = de.Lingua.Lista.Where(l => l.DescrizioneBreve == langCode).FirstOrDefault();
                        // The segment taken is the one at the branch's depth. For "a\b\Forni\x" at
                        // depth 2 the name is "Forni". A null or shorter path throws, is logged as
                        // 5968, and stops the remaining languages.
                        string descr = GetDescrizione(TipoDescrizione.Navigazione, Ramo, item.Key);
                        descr = descr.Split('\\')[depth].Trim(' ');

                        ArticoloDescrizione desc = new ArticoloDescrizione { DescrizBreve = descr, Status = art.Status, Dataupdate = DateTime.UtcNow, RifLanguage = Lingua, RifArticolo = art, Id = Guid.NewGuid() };

                        desc.LastUpdateVersion = art.LastUpdateVersion;
                        // Empty segments produce no description record.
                        if (!desc.DescrizBreve.Equals(""))
                            de.ArticoloDescrizione.Lista.Add(desc);

                    }
                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "CreateBranchDescription", ErrorMessage = e.Message, ErrorID = 5968 }.WriteToLog();
                warnings++;
            }
        }

        /// <summary>
        /// Writes the translated word for "accessories" to every language code of each key.
        /// </summary>
        private void CreateBranchAccessoryDescription(Articolo art, ref int warnings)
        {

            try
            {
                foreach (var item in lingueDisponibili)
                {
                    foreach (var langCode in item.Value)
                    {
                        // "Accessori" remains the text for any key that the switch does not list.
                        String descr = "Accessori";
                        switch (item.Key)
                        {
                            case "INGLESE-ENG- EN":
                                descr = "Accessories";
                                break;
                            case "ITALIANO-ITA-":
                                descr = "Accessori";
                                break;
                            case "TEDESCO-TED- DE":
                                descr = "Zubehör";
                                break;
                            case "FRANCESE-FRA- FR":
                                descr = "Accessoires";
                                break;
                            case "SPAGNOLO-SPA- ES":
                                descr = "Accesorios";
                                break;
                        }
                        Lingua Lingua = de.Lingua.Lista.Where(l => l.DescrizioneBreve == langCode).FirstOrDefault();

                        ArticoloDescrizione desc = new ArticoloDescrizione { DescrizBreve = descr, Status = art.Status, Dataupdate = DateTime.UtcNow, RifLanguage = Lingua, RifArticolo = art, Id = Guid.NewGuid() };

                        desc.LastUpdateVersion = art.LastUpdateVersion;
                        if (!desc.DescrizBreve.Equals(""))
                            de.ArticoloDescrizione.Lista.Add(desc);
                    }
                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "CreateBranchAccessoryDescription", ErrorMessage = e.Message, ErrorID = 5969 }.WriteToLog();
                warnings++;
            }
        }
        /// <summary>
        /// Appends one navigation node per row with a code under Parent, and returns the last node
        /// created, or null if none was created.
        /// </summary>
        private Navigazione InsertNavigationArticles(List<DataRow> Articoli, IDictionary<string, Articolo> artsDB, DataExchange de, Navigazione Parent, NavigazioneTestata nt, ref int warnings)
        {
            Navigazione prev = null;
            try
            {
                foreach (DataRow magia in Articoli)
                {
                    string codiceArticolo = magia.Field<string>(AnagraficaCodice);

                    if (string.IsNullOrWhiteSpace(codiceArticolo))
                    {
                        continue;
                    }
                    codiceArticolo = codiceArticolo.TrimEnd(' ');

                    Articolo artValue = null;

                    // A code missing from artsDB still yields a node, whose Articolo is left null.
                    artsDB.TryGetValue(codiceArticolo, out artValue);


                    // Each node's Next is the node created just before it, so the first row's node
                    // has no Next.
                    Navigazione bn = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = artValue,
                        Parent = Parent,
                        Next = prev,
                        LastUpdateVersion = nt.LastUpdateVersion
                    };
                    de.Navigazione.Lista.Add(bn);
                    prev = bn;
                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "InsertNavigationArticles", RowNumber = -1, ErrorMessage = e.Message, ErrorID = 5970 }.WriteToLog();
                warnings++;
            }
            return prev;
        }

        /// <summary>
        /// Writes the three brand price lists named in ListTypes from the price sheet, then a
        /// zero-price list. Each generated file path is added to Listini.
        /// </summary>
        internal void CreatePriceListTable(DataTable prices, IQuoteContext db, Brand brand, Guid? ThreadID, ref List<string> Listini)
            {
            int LastWarningId = 0;
            try
            {
                string BrandPadreDescription = "";
                if (brand.Parent != null)
                    BrandPadreDescription = brand.Parent.Descrizione;

                if (brand == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = string.Format("No brand found with name: {0}", brand.Descrizione) }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }

                // The navigation header made by CreateNavigationTable becomes each list's tree.
                NavigazioneTestata radice = db.NavigazioniTestate.Where(n => n.Brand.Id == brand.Id).AsNoTracking().FirstOrDefault();


                if (radice == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchNavigazione", RowNumber = -1, ErrorMessage = string.Format("No Navigation found with BrandID: {0}", brand.Id) }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }

                List<string> ListTypes = new List<string>();

                // Each name is used both for the list, as "Listino Italia", and as the price
                // column read in the sheet.
                ListTypes = new List<string>() { "Italia", "Export", "Spagna" };

                // Each list only prices codes found among these stored Articolo-type records of
                // the brand.
                List<Articolo> Arts = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == velsaVex.Models.TipoArticolo.Articolo).AsNoTracking().ToList();


                foreach (string tipo in ListTypes)
                {
                    // Each call replaces de and writes its own file, so the lists do not share
                    // exchange data.
                    CreaListino(prices, Arts, brand, ref Listini, tipo, radice, db);
                }
                // A fresh price-list exchange is made for the zero list, so it does not inherit
                // the last CreaListino's content.
                de = new DataExchange(DataExchangeType.PriceList);
                de.Brand = brand;
                DataExchangeListsImport ListsImport = new DataExchangeListsImport();
                // An empty or null file name means no zero list was produced, and nothing is
                // added.
                var ListinoZeroFileName = ListsImport.GeneraListinoZero(brand, false, de, db, "TORBELOR PO Zero Price List");

                if (!string.IsNullOrEmpty(ListinoZeroFileName))
                    Listini.Add(ListinoZeroFileName); // aggiungo listino zero


                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5971, ErrorMessage = e.Message }.WriteToLog();
                LastWarningId++;
            }
        }

        /// <summary>
        /// Builds one price list named "Listino " + NomeListino. Prices are read from the sheet
        /// column NomeListino, existing prices of each article that the sheet no longer lists are
        /// cancelled, and a .iql file is written if anything was queued.
        /// </summary>
        private void CreaListino(DataTable prices, List<Articolo> Arts, Brand brand, ref List<string> Listini, string NomeListino, NavigazioneTestata nt, IQuoteContext db)
        {
            string sigla = "€";
            // Starts a new exchange for this list so its file holds only this list's records.
            de = new DataExchange(DataExchangeType.PriceList);
            Valuta val = null;
            // The currency is looked up first by the "€" symbol and then by the code
            // getCurrencySign maps it to, which is "EUR".
            val =  db.Valute.Where(n => n.Sigla == sigla).AsNoTracking().FirstOrDefault();
            if (val == null)
            {
                sigla = getCurrencySign(sigla);
                val = db.Valute.Where(n => n.Sigla == sigla).AsNoTracking().FirstOrDefault();
            }
            if (val == null)
            {
                new DataExchangeWriteLog() { ProcessName = "SearchValuta", RowNumber = -1, ErrorMessage = string.Format("No Valuta found with name: {0}", sigla) }.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
            }

            string ListName = "Listino " + NomeListino;

            de.Brand = brand;

            // The list is identified by its description together with the brand Id.
            Listino lis = db.Listini.Include(li => li.RifIdBrand).Include(li => li.Albero).Include(li => li.Valuta).Where(n => n.Descrizione == ListName && n.RifIdBrand_Id == brand.Id).AsNoTracking().FirstOrDefault();
            bool isChanged = false;
            // A new list is active, has no validity date, and carries the brand version without
            // adding one.
            if (lis == null)
            {
                lis = new Listino { Id = Guid.NewGuid() };
                lis.Albero = nt;
                lis.Descrizione = ListName;
                lis.RifIdBrand = brand;
                lis.TipoListino = TipoListino.Prezzo;
                lis.DataValidita = null;
                lis.Valuta = val;
                lis.Dataupdate = DateTime.UtcNow;
                lis.Status = Stato.Attivo;
                lis.LastUpdateVersion = brand.LastUpdateVersion;
                de.Listino.Lista.Add(lis);
            }
            else
            {
                // On an existing list, only tree, type, validity date and currency feed isChanged;
                // brand, update time and status are overwritten regardless.
                isChanged = isChanged || lis.Albero.Id != nt.Id;
                lis.Albero = nt;
                isChanged = isChanged || lis.TipoListino != TipoListino.Prezzo;
                lis.TipoListino = TipoListino.Prezzo;
                lis.RifIdBrand = brand;
                isChanged = isChanged || lis.DataValidita != null;
                lis.DataValidita = null;
                isChanged = isChanged || lis.Valuta != val;
                lis.Valuta = val;
                lis.Dataupdate = DateTime.UtcNow;
                lis.Status = Stato.Attivo;
                if (isChanged)
                {
                    lis.LastUpdateVersion = brand.LastUpdateVersion;
                    de.Listino.Lista.Add(lis);
                }
            }

            int LineProcessed = 0;
            Articolo ArtCorr = null;
            Articolo Art = null;
            // Holds the prices written for the current article, so the cleanup on the article
            // switch can tell which stored prices remain.
            List<PrezzoListino> LPCorrente = new List<PrezzoListino>();
            foreach (DataRow prezzi in prices.Rows)
            {
                try
                {
                    LineProcessed++;

                    string CodiceArticolo = prezzi.Field<string>(AnagraficaCodice);
                    // A null code throws here. The row is then logged as 5972 but not counted,
                    // because this method keeps no counter.
                    CodiceArticolo = CodiceArticolo.TrimEnd(' ');
                    // Codes absent from Arts are skipped without a log entry.
                    Articolo ArtPadre = Arts.Where(a => a.Codice == CodiceArticolo).FirstOrDefault();
                    if (ArtPadre == null)
                    {
                        continue;
                    }

                    Art = ArtPadre;
                    // As in the description pass, rows of one article must be adjacent. On the
                    // switch, stored prices of the previous article in this list that were not
                    // written are queued as Cancellato.
                    if (ArtCorr != null && ArtCorr != Art)
                    {
                        var lstPC = db.PrezziListini.Include(a => a.Articolo).Where(a => a.Articolo.Id == ArtCorr.Id && a.Listino.Id == lis.Id).AsNoTracking().ToList();
                        foreach (var l in lstPC)
                            if (!LPCorrente.Any(a => a.Id == l.Id))
                            {
                                l.Status = Stato.Cancellato;
                                de.PrezzoListino.Lista.Add(l);
                            }
                        ArtCorr = Art;
                        LPCorrente.Clear();
                    }

                    if (ArtCorr == null) ArtCorr = Art;

                    isChanged = false;
                    // Skips the row when a price for this article is already queued in this list's
                    // exchange.
                    if (de.PrezzoListino.Lista.Any(l => l.Articolo.Id == ArtPadre.Id))
                    {
                        continue;
                    }
                    // The stored price is matched by article code and list Id.
                    PrezzoListino listinoPadre = db.PrezziListini.Include(a => a.Articolo).Include(l=>l.Listino).Where(p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id).AsNoTracking().FirstOrDefault();


                    if (listinoPadre == null)
                    {
                        // The price is read from the column named after the list, so "Listino
                        // Export" takes the "Export" cell.
                        listinoPadre = new PrezzoListino
                        {
                            Articolo = ArtPadre,
                            Listino = lis,
                            Prezzo = StringToDouble(prezzi.Field<string>(NomeListino)),
                            Id = Guid.NewGuid()
                        };
                        LPCorrente.Add(listinoPadre);
                        listinoPadre.LastUpdateVersion = brand.LastUpdateVersion;
                        de.PrezzoListino.Lista.Add(listinoPadre);
                    }
                    else
                    {
                        // Only a different amount marks a stored price as changed. Unchanged
                        // prices are still kept in LPCorrente so the cleanup spares them.
                        isChanged = isChanged || listinoPadre.Prezzo != StringToDouble(prezzi.Field<string>(NomeListino));
                        listinoPadre.Prezzo = StringToDouble(prezzi.Field<string>(NomeListino));
                        LPCorrente.Add(listinoPadre);
                        if (isChanged)
                        {
                            listinoPadre.LastUpdateVersion = brand.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(listinoPadre);
                        }
                    }

                }
                catch (Exception ex)
                {
                    new DataExchangeWriteLog() { ErrorID = 5972, ProcessName = "CreatePriceListTable", RowNumber = LineProcessed, ErrorMessage = ex.Message }.WriteToLog();
                }
            }

            // Nothing is written when neither the list nor any price was queued.
            if (de.Listino.Lista.Count > 0 || de.PrezzoListino.Lista.Count > 0)
            {

                // The file name carries the list Id and the version range. With brand version 7
                // this gives "<list Id>_6_7.iql" under LibPath/Db/<LibraryFolder>.
                string nomeFile = string.Format("{0}_{1}_{2}", lis.Id, brand.LastUpdateVersion - 1, brand.LastUpdateVersion);
                string filePath = string.Format(@"{0}/Db/{1}/{2}.iql", IQuoteContext.LibPath, brand.LibraryFolder, nomeFile);
                de.WriteXml(filePath, false, "", "", ListName);
                Listini.Add(filePath);
            }
        }
        /// <summary>
        /// Maps a currency symbol or "EURO" to a three-letter code, for example "£" to GBP. Unknown
        /// symbols also map to EUR.
        /// </summary>
        private string getCurrencySign(string symbol)
        {
            string textReturn = @"EUR";
            switch (symbol)
            {
                // euro
                case "€":
                case @"EURO":
                    textReturn = @"EUR";
                    break;
                // dollar
                case "$":
                    textReturn = @"USD";
                    break;
                // sterlina
                case "£":
                    textReturn = @"GBP";
                    break;
                case "A$":
                    textReturn = @"AUD";
                    break;
                default:
                    break;
            }
            return textReturn;
        }
        /// <summary>
        /// Reads one description cell from the row. The column name is built from a part of the
        /// '-'-split language key that depends on td.
        /// </summary>
        private string GetDescrizione(TipoDescrizione td, DataRow dr, string Lingua)
        {
            string Descrizione = null;
            // For "ITALIANO-ITA-" the parts are "ITALIANO", "ITA" and "". A key with fewer than
            // three parts would make the navigation case throw.
            string[] split = Lingua.Split('-');


            switch (td)
            {
                case TipoDescrizione.DescrizioneBreve:
                    Descrizione = dr.Field<string>(string.Format("{0}", split[0]));
                    break;
                case TipoDescrizione.DescrizioneLunga:
                    Descrizione = dr.Field<string>(string.Format("{0}_LUNGA", split[1]));
                    break;
                case TipoDescrizione.Navigazione:
                    Descrizione = dr.Field<string>(string.Format("Descrizione Percorso{0}", split[2]));
                    break;
                default:
                    Descrizione = dr.Field<string>(Lingua);
                    break;
            }
            return Descrizione;
        }

        /// <summary>
        /// Splits a voltage cell into volts, phases and frequency, and adds these and the power
        /// text to valori under the keys Volts, Phase, Cycle and Power. For the gas column only
        /// Power is added.
        /// </summary>
        private void GetValue(DataRow dr, string colonna, ref bool isTrifase, Dictionary<string, string> valori)
        {
            if (colonna.Equals(Voltaggio, StringComparison.OrdinalIgnoreCase))
            {
                // A cell is three-phase if it contains "3~", "3N~" or "3N ~" anywhere; this check
                // reads the original text before any replacement.
                isTrifase = dr.Field<string>(colonna).Contains("3~") || dr.Field<string>(colonna).Contains("3N~") || dr.Field<string>(colonna).Contains("3N ~");
                string txt = dr.Field<string>(colonna);
                // Removes every "Hz" and every capital "V" and turns "÷" into "-", so "220÷240V"
                // becomes "220-240".
                txt = txt.Replace("Hz", "").Replace("V", "").Replace("÷", "-");
                string Volt = "";
                string Phase = "";
                string Cycle = "";
                // With '/', the last part is the frequency and each earlier part contributes its
                // first word as volts and its last word as phase. "400V 3N~/50Hz" yields Volts
                // "400", Phase "3N~" and Cycle "50".
                if (txt.Contains("/"))
                {
                    string[] sp = txt.Split('/');
                    Cycle = sp.Last().Trim();
                    for (int i = 0; i < sp.Length - 1; i++)
                    {
                        string split = sp[i];
                        string[] text = split.Trim().Split(' ');
                        if (text.Length > 1)
                            Phase += text.Last() + "/";
                        Volt += text[0] + "/";

                    }
                    Volt = Volt.TrimEnd('/');
                    Phase = Phase.TrimEnd('/');
                }
                else if (txt.Contains("~"))
                {

                    // Without '/', text after '~' is the frequency and text before it gives volts
                    // and phase. "230V 1N~ 50Hz" becomes "230 1N~ 50" and yields Volts "230",
                    // Phase "1N~" and Cycle "50".
                    string[] sp = txt.Split('~');
                    Cycle = sp.Last().Trim();
                    string[] text = sp[0].Trim().Split(' ');
                    Volt = text[0].Trim();
                    Phase = text.Last().Trim() + "~";

                }
                // A cell with neither '/' nor '~' leaves all three values empty strings. The keys
                // are added regardless, so the property switch still finds them.
                valori.Add("Volts", Volt);
                valori.Add("Phase", Phase);
                valori.Add("Cycle", Cycle);
                // Calling this twice with the same dictionary would throw, because Add rejects
                // existing keys.
                valori.Add("Power", dr.Field<string>(PotenzaElettrico));
            }
            else if (colonna.Equals(PotenzaGas, StringComparison.OrdinalIgnoreCase))
            {

                valori.Add("Power", dr.Field<string>(PotenzaGas));
            }
        }

        /// <summary>
        /// Copies brand files from the customer upload area into the library, by subfolder and
        /// extension. After each extension group outside Technics, CleanUpExchangeFiles is given
        /// the library files found and the lists the copy methods filled.
        /// </summary>
        internal void CheckFile(Brand brand, Guid? ThreadID, IQuoteContext db)
        {
            // These four upload subfolders are scanned, and any that does not exist is skipped.
            string[] CartellaFonte = { "CadBlocks", "Pictures", "Technics", "RevitFamilies" };
            string LibPathInterno = IQuoteContext.LibPath;
            LibPath = IQuoteContext.LibPath;
            // Uploads are read from <PrivateAttachmentPath>/CustomerData/<LibraryFolder>.
            string PathPrivato = Path.Combine(db.PrivateAttachmentPath, "CustomerData", brand.LibraryFolder);
            foreach (var CartellaLocale in CartellaFonte)
            {
                string cartellaBUsata = "";
                cartellaBUsata = Path.Combine(PathPrivato, CartellaLocale);
                if (!Directory.Exists(cartellaBUsata))
                    continue;
                IEnumerable<string> fileIQC = Directory.EnumerateFiles(cartellaBUsata, "*.*", SearchOption.AllDirectories);
                // Files are routed by extension, not by the folder they were found in, so a .pdf
                // under Pictures is handled as a technical sheet.
                var fileGruppi = fileIQC.GroupBy(a => Path.GetExtension(a).ToUpper());
                string cartelle = "";
                List<string> fileClientiBD = new List<string>();
                List<string> listaFileControllati = new List<string>();
                List<string> listaFileOriginali = new List<string>();
                foreach (var files in fileGruppi)
                {
                    List<string> listaFiledaConvertire1 = new List<string>();
                    // Reset for each extension group, so each archive contains only that group's
                    // files. listaFileControllati, by contrast, keeps accumulating across groups.
                    listaFileOriginali = new List<string>();
                    switch (files.Key.ToUpper())
                    {
                        case ".DWG":
                            try
                            {
                                // Lists files already in the library. If the folder is missing,
                                // the exception is swallowed and fileClientiBD keeps its previous
                                // content.
                                cartelle = Path.Combine(LibPath, "CadBlocks", brand.LibraryFolder.Replace('/', '\\'));
                                fileClientiBD = Directory.GetFiles(cartelle, "*.dwg", SearchOption.AllDirectories).ToList();
                            }
                            catch
                            {

                            }
                            CheckCadBlockFiles(files.ToList(), ref listaFileControllati, "CadBlocks", "CadBlocks", brand, ref listaFileOriginali, ref listaFiledaConvertire1, ThreadID);
                            // The archive name starts with the current UTC time to the minute,
                            // followed by the file kind and the brand description.
                            CreaFileZipStorico(listaFileOriginali, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_CadBlocks_" + brand.Descrizione);
                            TorbelorPoCadBlocksConversion(listaFileOriginali);
                            break;
                        case ".JPG":
                        case ".PNG":
                            try
                            {
                                cartelle = Path.Combine(LibPath, "Pictures", brand.LibraryFolder.Replace('/', '\\'));
                                fileClientiBD = Directory.GetFiles(cartelle, "*.*", SearchOption.AllDirectories).ToList();
                            }
                            catch
                            {

                            }
                            CheckPicturesFile(files.ToList(), ref listaFileControllati, "Pictures", brand, ref listaFileOriginali, ThreadID);
                            CreaFileZipStorico(listaFileOriginali, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Pictures_" + brand.Descrizione);
                            break;
                        case ".RFA":
                            try
                            {
                                cartelle = Path.Combine(LibPath, "RevitFamilies", brand.LibraryFolder.Replace('/', '\\'));
                                fileClientiBD = Directory.GetFiles(cartelle, "*.*", SearchOption.AllDirectories).ToList();
                            }
                            catch
                            {

                            }
                            CheckRevitFamilyFiles(files.ToList(), ref listaFileControllati, "RevitFamilies", brand, ref listaFileOriginali, ThreadID);
                            CreaFileZipStorico(listaFileOriginali, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_RevitFamilies_" + brand.Descrizione);
                            break;
                        case ".PDF":
                            try
                            {
                                cartelle = Path.Combine(LibPath, "Technics", brand.LibraryFolder.Replace('/', '\\'));
                                fileClientiBD = Directory.GetFiles(cartelle, "*.*", SearchOption.AllDirectories).ToList();
                            }
                            catch
                            {

                            }
                            string cartellaCliente1 = files.First();

                            cartellaCliente1 = cartellaCliente1.Substring(PathPrivato.Length + 1);
                            cartellaCliente1 = Path.GetDirectoryName(cartellaCliente1);

                            List<string> listaFileClientiRimossi1 = files.ToList();
                            // Files whose names start with "._" are left out of the
                            // technical-sheet copy.
                            listaFileClientiRimossi1.RemoveAll(a => Path.GetFileName(a).StartsWith("._"));
                            CheckTechnicsFile(listaFileClientiRimossi1, ref listaFileControllati, "Technics", brand, ref listaFileOriginali, ThreadID, db);
                            CreaFileZipStorico(listaFileOriginali, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Technics_" + brand.Descrizione);
                            break;
                        default:
                            break;
                    }
                    // The CleanUpExchangeFiles step is skipped for any group found under Technics.
                    if (CartellaLocale != "Technics")
                        CleanUpExchangeFiles(fileClientiBD, listaFileControllati, listaFiledaConvertire1, ThreadID);
                }
            }


        }

        /// <summary>
        /// For each .dwg file, keeps one copy under the library folder and one under an "Originali"
        /// folder. A file is copied when either copy is missing or the original's MD5 differs from
        /// the upload's. Returns true if anything was copied.
        /// </summary>
        private bool CheckCadBlockFiles(List<string> listaFileCustomer, ref List<string> listaFileControllati, string CartellaDestinazione, string CartellaOrigine, Brand brand, ref List<string> listaFiledaConvertire, ref List<string> listaFileOriginali, Guid? ThreadID)
        {
            bool isModified = true;
            bool res = false;

            // The per-file progress step uses integer division before conversion to double. For 3
            // files it is 33, so progress ends at 99; with no files the divisor becomes 1.
            double Inc = (100 / (listaFileCustomer.Count == 0 ? 1 : listaFileCustomer.Count));

            ThreadManagerController.SetThreadStato(ThreadID, "Moving CadBlock Files...");


            foreach (string cad in listaFileCustomer)
            {
                string to = Path.Combine(LibPath, CartellaDestinazione, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(cad));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                string toConverted = Path.Combine(LibPath, CartellaDestinazione, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(cad));
                to = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(LibPath)), "Originali", CartellaOrigine, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(cad));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, Inc);
                // Files with an empty name or a non-.dwg extension are counted in progress but not
                // copied.
                if (Path.GetFileNameWithoutExtension(to) != "" && Path.GetExtension(to).Equals(".dwg", StringComparison.OrdinalIgnoreCase))
                {
                    // Both paths are listed before the hash check, so unchanged files still count
                    // as checked.
                    if (BothFilesExist(to, toConverted))
                    {
                        FileInfo fi = new FileInfo(to);
                        listaFileControllati.Add(toConverted);
                        listaFileOriginali.Add(to);
                        try
                        {
                            // Compares the original copy's MD5 with the upload's. On a mismatch,
                            // both copies are overwritten and the library path is added for
                            // conversion.
                            using (var md5 = System.Security.Cryptography.MD5.Create())
                            {
                                using (var stream = File.OpenRead(fi.FullName))
                                {
                                    var hashBytes = md5.ComputeHash(stream);
                                    string MD5CalcInput = BitConverter.ToString(hashBytes).Replace("-", "");
                                    fi = new FileInfo(cad);
                                    using (var stream1 = File.OpenRead(fi.FullName))
                                    {
                                        var hashBytes1 = md5.ComputeHash(stream1);
                                        string MD5CalcInput1 = BitConverter.ToString(hashBytes1).Replace("-", "");
                                        if (!MD5CalcInput1.Equals(MD5CalcInput))
                                        {
                                            listaFiledaConvertire.Add(toConverted);
                                            File.Copy(cad, toConverted, true);
                                            File.Copy(cad, to, true);
                                            res |= isModified;
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 5979, ErrorMessage = ex.Message }; WriteLog.WriteToLog(); }
                            new DataExchangeWriteLog() { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 5979, ErrorMessage = ex.Message }.WriteToLog();
                        }
                    }
                    else
                    {
                        // When either copy is missing, the upload is written to both locations and
                        // queued for conversion.
                        try
                        {
                            listaFileControllati.Add(toConverted);
                            listaFiledaConvertire.Add(toConverted);
                            listaFileOriginali.Add(to);
                            File.Copy(cad, to, true);
                            File.Copy(cad, toConverted, true);
                            res |= isModified;
                        }
                        catch (Exception ex)
                        {
                            if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 5980, ErrorMessage = ex.Message }; WriteLog.WriteToLog(); }
                            new DataExchangeWriteLog() { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 5980, ErrorMessage = ex.Message }.WriteToLog();
                        }
                    }
                }
            }

            // The result is not used by CheckFile.
            return res;
        }
        /// <summary>
        /// Same flow as the CAD blocks but with a single library copy. It is overwritten when
        /// missing or when its MD5 differs from the upload's, and the path is then listed for
        /// conversion.
        /// </summary>
        internal void CheckRevitFamilyFiles(List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool isModified = true;
            bool res = false;

            foreach (string rfa in listaFileCustomer)
            {
                string to = Path.Combine(LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(rfa));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                // Existing files are always listed as checked, even when no copy is needed.
                if (File.Exists(to))
                {
                    FileInfo fi = new FileInfo(to);
                    listaFileControllati.Add(to);
                    try
                    {
                        using (var md5 = System.Security.Cryptography.MD5.Create())
                        {
                            using (var stream = File.OpenRead(fi.FullName))
                            {
                                var hashBytes = md5.ComputeHash(stream);
                                string MD5CalcInput = BitConverter.ToString(hashBytes).Replace("-", "");
                                fi = new FileInfo(rfa);
                                using (var stream1 = File.OpenRead(fi.FullName))
                                {
                                    var hashBytes1 = md5.ComputeHash(stream1);
                                    string MD5CalcInput1 = BitConverter.ToString(hashBytes1).Replace("-", "");
                                    if (!MD5CalcInput1.Equals(MD5CalcInput))
                                    {
                                        listaFileDaConvertire.Add(to);
                                        File.Copy(rfa, to, true);
                                        res |= isModified;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check revit file for brand: " + brand.Descrizione, ErrorID = 5981, ErrorMessage = ex.Message }; WriteLog.WriteToLog(); }
                        new DataExchangeWriteLog() { ProcessName = "Error on check revit file for brand: " + brand.Descrizione, ErrorID = 5981, ErrorMessage = ex.Message }.WriteToLog();
                    }
                }
                else
                {
                    try
                    {
                        listaFileControllati.Add(to);
                        listaFileDaConvertire.Add(to);
                        File.Copy(rfa, to, true);
                        res |= isModified;
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check revit file for brand: " + brand.Descrizione, ErrorID = 5982, ErrorMessage = ex.Message }; WriteLog.WriteToLog(); }
                        new DataExchangeWriteLog() { ProcessName = "Error on check revit file for brand: " + brand.Descrizione, ErrorID = 5982, ErrorMessage = ex.Message }.WriteToLog();
                    }
                }
            }
        }
        /// <summary>
        /// Existing pictures are handed to ConvertImageIfChanged. New ones are resized by
        /// MediaController and saved under the library folder.
        /// </summary>
        private void CheckPicturesFile(List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool isModified = true;
            bool res = false;

            foreach (string pic in listaFileCustomer)
            {
                string to = Path.Combine(LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(pic));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                if (File.Exists(to))
                {
                    listaFileControllati.Add(to);
                    res |= ConvertImageIfChanged(pic, to, ref listaFileDaConvertire, ThreadID, brand);
                }
                else
                {
                    try
                    {
                        listaFileControllati.Add(to);
                        listaFileDaConvertire.Add(to);
                        // The resized image, not the original file, is what lands in the library.
                        Image iSourcepict = MediaController.ResizeImage(pic);
                        iSourcepict.Save(to);
                        res |= isModified;
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 5984, ErrorMessage = ex.Message }; WriteLog.WriteToLog(); }
                        new DataExchangeWriteLog() { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 5984, ErrorMessage = ex.Message }.WriteToLog();
                    }
                }
            }
        }
        /// <summary>
        /// Copies PDF technical sheets while keeping the name of their immediate parent folder.
        /// Each file is copied when it is missing or differs from the library copy.
        /// </summary>
        private void CheckTechnicsFile(List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID, IQuoteContext db)
        {

            bool isModified = true;
            bool res = false;
            try
            {
                foreach (string sdt in listaFileCustomer)
                {
                    // An upload at ".../Technics/IT/x.pdf" lands in
                    // <LibPath>/Technics/<LibraryFolder>/IT/x.pdf.
                    string directory = Path.GetFileName(Path.GetDirectoryName(sdt));
                    string to = Path.Combine(LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), directory, Path.GetFileName(sdt));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    if (File.Exists(to))
                    {
                        FileInfo fi = new FileInfo(to);
                        listaFileControllati.Add(to);
                        try
                        {
                            FileInfo fi1 = new FileInfo(sdt);
                            // A different size or last-write time triggers a copy without hashing.
                            if (!(fi.Length == fi1.Length && fi.LastWriteTimeUtc == fi1.LastWriteTimeUtc))
                            {
                                listaFileDaConvertire.Add(to);
                                File.Copy(sdt, to, true);
                                res |= isModified;
                            }
                            else
                            {
                                // Only when size and timestamp both match are the files hashed, so
                                // equal-looking files with different content are still replaced.
                                using (var md5 = System.Security.Cryptography.MD5.Create())
                                {
                                    using (var stream = File.OpenRead(fi.FullName))
                                    {
                                        var hashBytes = md5.ComputeHash(stream);
                                        string MD5CalcInput = BitConverter.ToString(hashBytes).Replace("-", "");
                                        using (var stream1 = File.OpenRead(fi1.FullName))
                                        {
                                            var hashBytes1 = md5.ComputeHash(stream1);
                                            string MD5CalcInput1 = BitConverter.ToString(hashBytes1).Replace("-", "");
                                            if (!MD5CalcInput1.Equals(MD5CalcInput))
                                            {
                                                listaFileDaConvertire.Add(to);
                                                File.Copy(sdt, to, true);
                                                res |= isModified;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 5985, ErrorMessage = ex.Message }; WriteLog.WriteToLog(); }
                            new DataExchangeWriteLog() { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 5985, ErrorMessage = ex.Message }.WriteToLog();
                        }
                    }
                    else
                    {
                        try
                        {
                            listaFileControllati.Add(to);
                            listaFileDaConvertire.Add(to);
                            File.Copy(sdt, to, true);
                            res |= isModified;
                        }
                        catch (Exception ex)
                        {
                            if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 5986, ErrorMessage = ex.Message }; WriteLog.WriteToLog(); }
                            new DataExchangeWriteLog() { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 5986, ErrorMessage = ex.Message }.WriteToLog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ThreadID != null) { var WriteLog = new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 5987, ErrorMessage = ex.Message }; WriteLog.WriteToLog(); }
                new DataExchangeWriteLog() { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 5987, ErrorMessage = ex.Message }.WriteToLog();
            }
        }
    }
}
