/*
 * Loads the sheets of a brand workbook into CurrentExchange: the articles first, then their
 * English descriptions, accessory links and connection links; price lists are written to files and
 * subtypes are saved straight to the database. Every step keys articles by trimmed upper-case
 * code, and BrandArticles merges stored articles with those already queued, so the later steps
 * reach articles created in the same run only if ImportArticles ran before them. Row failures are
 * caught, logged through LogStep with their row number, and the loop moves on. The steps that
 * return a value turn their error count into 0 or 1 with StepResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange.Ixmelix
{
    /// <summary>
    /// The steps ImportBrandFiles (DataExchangeBaseController.ImportBrandFiles) runs on the sheets of the brand's
    /// workbook, read by the headers of IxmelixDataExchangeController.cs: the articles sheet
    /// (Articolo_*), the sheet of rows by item code (blocks ArticoloBlocco_*, connection
    /// ArticoloAllacciamento_CodiceAllacciamento, prices Prezzolistino_*) and the accessory sheets
    /// (ArticoloLegameAccessorio_*). Rows go into CurrentExchange for the brand of the exchange.
    /// The steps return 0, 1 when rows failed (each logged with its row number), 2 when the
    /// exchange has no brand or a sheet is missing.
    /// </summary>
    public partial class IxmelixDataExchangeController
    {
        /// <summary>
        /// Passes its arguments unchanged to ImportBrandData and returns that method's result.
        /// </summary>
        internal int ImportNavigation(DataTable navigazione, IQuoteContext db, Guid? processId) => ImportBrandData(navigazione, db, processId);

        /// <summary>
        /// With a process id the entry is written twice, once tied to the process and once without
        /// it. With a null id only the second entry is written.
        /// </summary>
        private void LogStep(Guid? processId, string process, int errorId, int? row, string message)
        {
            if (processId != null)
                new DataExchangeWriteLog(processId, null, true) { ProcessName = process, ErrorID = errorId, RowNumber = row, ErrorMessage = message }.WriteLogEntry();
            new DataExchangeWriteLog { ProcessName = process, ErrorID = errorId, RowNumber = row, ErrorMessage = message }.WriteLogEntry();
        }

        /// <summary>The brand's articles: those queued in this exchange first, then the stored ones.</summary>
        private Dictionary<string, Articolo> BrandArticles(IQuoteContext db)
        {
            // When stored articles share a code, the first in each group is kept. Articles queued
            // in the exchange then overwrite their key, so a stored "ab1" and a queued "AB1" both
            // land on key "AB1" and the queued one wins.
            var articoli = db.Articoli.Where(a => a.RifBrand_Id == CurrentExchange.Brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToList()
                .GroupBy(a => a.Codice.ToUpper()).ToDictionary(g => g.Key, g => g.First());
            foreach (var a in CurrentExchange.Articolo.Lista.Where(a => a.Type == TipoArticolo.Articolo))
                articoli[a.Codice.ToUpper()] = a;
            return articoli;
        }

        /// <summary>
        /// Collapses any error count into a flag: 0 errors gives 0, and 3 failed rows give 1. The
        /// result 2 is returned separately by the guards.
        /// </summary>
        private int StepResult(int errors) => errors == 0 ? 0 : 1;

        internal int ImportArticles(DataTable articoli, DataTable tecnici, IQuoteContext db, Guid? processId)
        {
            if (CurrentExchange.Brand == null || articoli == null)
            {
                // The message shows which input is missing, for example "Brand True sheet False"
                // when the exchange has no brand.
                LogStep(processId, "Ixmelix ImportArticles", 5490, null, "Brand " + (CurrentExchange.Brand == null) + " sheet " + (articoli == null));
                return 2;
            }
            Brand brand = CurrentExchange.Brand;
            // Read once and keyed by upper-case code. It lets a row reuse the existing entity, and
            // with it its Id, and afterwards it finds the articles the sheet no longer lists.
            var stored = db.Articoli.Where(a => a.RifBrand_Id == brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToList()
                .GroupBy(a => a.Codice.ToUpper()).ToDictionary(g => g.Key, g => g.First());
            // Stays empty when there is no technical sheet or it lacks the item-code column. Rows
            // with a blank code are dropped, and for a repeated code only the first row counts.
            var blocchi = tecnici == null || !tecnici.Columns.Contains(ArticoloBlocco_ItemCode) ? new Dictionary<string, DataRow>()
                : tecnici.Rows.Cast<DataRow>().Where(r => !string.IsNullOrWhiteSpace(r.GetString(ArticoloBlocco_ItemCode)))
                    .GroupBy(r => r.GetString(ArticoloBlocco_ItemCode).Trim().ToUpper()).ToDictionary(g => g.Key, g => g.First());
            var codici = new HashSet<string>();
            // rowNumber is raised before each row is handled, so the first data row is logged as
            // row 2.
            int errors = 0, rowNumber = 1;
            // Each row advances the main progress by 100/rows, for example 0.25 for 400 rows.
            // Math.Max keeps an empty sheet from dividing by zero.
            double step = 100.0 / Math.Max(articoli.Rows.Count, 1);
            foreach (DataRow row in articoli.Rows)
            {
                rowNumber++;
                ThreadManagerController.IncrementMainProgress(processId, step);
                try
                {
                    // Codes are trimmed and upper-cased so matching ignores case and spaces. A
                    // blank code throws, and the row is counted and logged as an error.
                    string codice = row.GetString(Articolo_Codice)?.Trim().ToUpper();
                    if (string.IsNullOrEmpty(codice))
                        throw new Exception(Articolo_Codice + " ?");
                    // The code is recorded before anything else can fail, so a row that errors
                    // later still keeps its stored article from being marked deleted below.
                    codici.Add(codice);
                    // An unknown code gets a new article with a fresh Id. A known one is updated
                    // in place and keeps its Id.
                    if (!stored.TryGetValue(codice, out Articolo art))
                        art = new Articolo { Id = Guid.NewGuid(), Codice = codice, RifBrand_Id = brand.Id, Type = TipoArticolo.Articolo };
                    string fornitore = row.GetString(Articolo_Fornitore);
                    // No block row leaves blocco null, and then the drawing files come from the
                    // articles sheet.
                    DataRow blocco = blocchi.TryGetValue(codice, out DataRow b) ? b : null;
                    art.Modello = row.GetString(Articolo_Modello);
                    art.CodPnc = row.GetString(Articolo_CodPnc);
                    art.Peso = ParseDouble(row.GetString(Articolo_Peso));
                    art.Volume = ParseDouble(row.GetString(Articolo_Volume));
                    art.VolumeImballo = ParseDouble(row.GetString(Articolo_VolumeImballo));
                    art.Larghezza = ParseDouble(row.GetString(Articolo_Larghezza));
                    art.Altezza = ParseDouble(row.GetString(Articolo_Altezza));
                    art.Profondita = ParseDouble(row.GetString(Articolo_Profondita));
                    art.KwGas = ParseDouble(row.GetString(Articolo_KwGas));
                    art.KwElettrico = ParseDouble(row.GetString(Articolo_KwElettrico));
                    art.KwVapore = ParseDouble(row.GetString(Articolo_KwVapore));
                    art.KwRefrigerante = ParseDouble(row.GetString(Articolo_KwRefrigerante));
                    art.PesoImballo = ParseDouble(row.GetString(Articolo_PesoImballo));
                    art.LarghezzaImballo = ParseDouble(row.GetString(Articolo_LarghezzaImballo));
                    art.AltezzaImballo = ParseDouble(row.GetString(Articolo_AltezzaImballo));
                    art.ProfonditaImballo = ParseDouble(row.GetString(Articolo_ProfonditaImballo));
                    art.Filephoto = row.GetString(Articolo_Filephoto);
                    // A block row of the article names its drawings instead of the articles sheet.
                    art.Filedwg = blocco != null ? blocco.GetString(ArticoloBlocco_Filedwg) : row.GetString(Articolo_Filedwg);
                    art.FileRfa = blocco != null ? blocco.GetString(ArticoloBlocco_FileRfa) : row.GetString(Articolo_FileRfa);
                    // Any non-blank out-of-production value makes the article Obsoleto, even "0".
                    // Only a blank cell keeps it Attivo.
                    art.Status = string.IsNullOrWhiteSpace(row.GetString(Articolo_OutOfProduction)) ? Stato.Attivo : Stato.Obsoleto;
                    // With a blank supplier cell the stored article keeps its previous supplier
                    // reference.
                    if (!string.IsNullOrWhiteSpace(fornitore))
                        art.RifFornitore_Id = FindSupplier(fornitore, db).Id;
                    art.Dataupdate = DateTime.UtcNow;
                    art.LastUpdateVersion = brand.LastUpdateVersion;
                    // Every valid row is queued again, whether or not its values changed.
                    CurrentExchange.Articolo.Lista.Add(art);
                }
                catch (Exception ex)
                {
                    errors++;
                    LogStep(processId, "Ixmelix ImportArticles", 5491, rowNumber, ex.Message);
                }
            }
            // The brand's articles that the sheet no longer lists are deleted.
            foreach (var art in stored.Where(s => !codici.Contains(s.Key) && s.Value.Status != Stato.Cancellato).Select(s => s.Value))
            {
                // Deleted articles take the brand's current version so they travel with this
                // update.
                art.Status = Stato.Cancellato;
                art.LastUpdateVersion = brand.LastUpdateVersion;
                CurrentExchange.Articolo.Lista.Add(art);
            }
            // Articles deleted above don't count as errors.
            return StepResult(errors);
        }

        /// <summary>
        /// Looks for a supplier with exactly this name, first among suppliers queued in the
        /// exchange, then in the database, and creates one when neither has it. A supplier is
        /// queued once, so later rows with the same name reuse the one created for the first.
        /// </summary>
        private Anagrafica FindSupplier(string nome, IQuoteContext db)
        {
            var fornitore = CurrentExchange.Anagrafica.Lista.FirstOrDefault(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == nome)
                ?? db.Anagrafiche.AsNoTracking().FirstOrDefault(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == nome);
            if (fornitore == null)
                fornitore = new Anagrafica { Id = Guid.NewGuid(), Ragionesociale = nome, Type = TipoAnagrafica.Fornitore };
            if (!CurrentExchange.Anagrafica.Lista.Contains(fornitore))
                CurrentExchange.Anagrafica.Lista.Add(fornitore);
            return fornitore;
        }

        /// <summary>The English name of each article (Name_EN) as its short description.</summary>
        internal int ImportArticleDescriptions(DataTable articoli, DataTable tecnici, IQuoteContext db, Guid? processId)
        {
            // Unlike ImportArticles, this guard returns 2 without logging.
            if (CurrentExchange.Brand == null || articoli == null)
                return 2;
            // The languages are loaded into memory first, so the StringComparison match on "EN"
            // runs in memory rather than in the query.
            Lingua inglese = db.Lingue.AsNoTracking().ToList().FirstOrDefault(l => "EN".Equals(l.DescrizioneBreve, StringComparison.OrdinalIgnoreCase));
            // A missing English language ends the step with 1, not 2, before any row is read.
            if (inglese == null)
            {
                LogStep(processId, "Ixmelix ImportArticleDescriptions", 5492, null, "EN ?");
                return 1;
            }
            var articles = BrandArticles(db);
            int errors = 0, rowNumber = 1;
            foreach (DataRow row in articoli.Rows)
            {
                rowNumber++;
                try
                {
                    // Rows whose code matches no article are skipped without being counted as
                    // errors.
                    if (!articles.TryGetValue(row.GetString(Articolo_Codice)?.Trim().ToUpper() ?? "", out Articolo art))
                        continue;
                    string testo = row.GetString(Articolo_Modello);
                    var desc = db.ArticoliDescrizione.AsNoTracking().FirstOrDefault(d => d.RifArticolo_Id == art.Id && d.RifLanguage_Id == inglese.Id);
                    // A new description is built with CreateArtDesc. An existing one is queued
                    // only when its text or status differs from the row and article.
                    if (desc == null)
                        desc = CreateArtDesc(art, inglese.Id, testo, CurrentExchange.Brand.LastUpdateVersion ?? 0, db);
                    else if (desc.DescrizBreve == testo && desc.Status == art.Status)
                        continue;
                    desc.DescrizBreve = testo;
                    // The description takes the article's status, so an obsolete or deleted
                    // article carries that state into its descriptions.
                    desc.Status = art.Status;
                    desc.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                    CurrentExchange.ArticoloDescrizione.Lista.Add(desc);
                }
                catch (Exception ex)
                {
                    errors++;
                    LogStep(processId, "Ixmelix ImportArticleDescriptions", 5493, rowNumber, ex.Message);
                }
            }
            return StepResult(errors);
        }

        /// <summary>The accessories of each article (Oven: the article, Accessories: the accessory), from both accessory sheets.</summary>
        internal int ImportAccessoryLinks(DataTable legami, DataTable legamiAltri, IQuoteContext db, Guid? processId)
        {
            // Only a missing brand returns 2. A null accessory sheet is simply left out.
            if (CurrentExchange.Brand == null)
                return 2;
            var articles = BrandArticles(db);
            var ids = articles.Values.Select(a => a.Id).ToList();
            // Existing links of all the brand's articles are read once, so a row updates its link
            // instead of adding a second one for the same pair.
            var stored = db.ArticoliLegamiAccessori.Where(l => ids.Contains(l.RifArticolo_Id.Value)).AsNoTracking().ToList();
            int errors = 0;
            foreach (DataTable table in new[] { legami, legamiAltri }.Where(t => t != null))
            {
                // The row count restarts for each sheet, so a logged row number refers to its own
                // sheet.
                int rowNumber = 1;
                foreach (DataRow row in table.Rows)
                {
                    rowNumber++;
                    try
                    {
                        // Both the article code and the accessory code must resolve to articles of
                        // the brand; otherwise the row fails with both codes in the message.
                        if (!articles.TryGetValue(row.GetString(ArticoloLegameAccessorio_RifArticolo)?.Trim().ToUpper() ?? "", out Articolo art)
                            || !articles.TryGetValue(row.GetString(ArticoloLegameAccessorio_RifAccessorio)?.Trim().ToUpper() ?? "", out Articolo acc))
                            throw new Exception(row.GetString(ArticoloLegameAccessorio_RifArticolo) + " / " + row.GetString(ArticoloLegameAccessorio_RifAccessorio) + " ?");
                        var link = stored.FirstOrDefault(l => l.RifArticolo_Id == art.Id && l.RifAccessorio_Id == acc.Id)
                            ?? new ArticoloLegameAccessorio { Id = Guid.NewGuid(), RifArticolo_Id = art.Id, RifAccessorio_Id = acc.Id };
                        // The parsed quantity is cast to byte, which drops any fraction: 2.7
                        // becomes 2.
                        link.Quantita = (byte)ParseDouble(row.GetString(ArticoloLegameAccessorio_Quantita));
                        link.DeltaX = ParseDouble(row.GetString(ArticoloLegameAccessorio_DeltaX));
                        link.DeltaY = ParseDouble(row.GetString(ArticoloLegameAccessorio_DeltaY));
                        link.DeltaZ = ParseDouble(row.GetString(ArticoloLegameAccessorio_DeltaZ));
                        link.Rotazione = ParseDouble(row.GetString(ArticoloLegameAccessorio_Rotation));
                        // Every value other than "0", including an empty or missing cell, sets
                        // Base to true.
                        link.Base = row.GetString(ArticoloLegameAccessorio_Base) != "0";
                        // A link named in a sheet is set to Attivo. Stored links that no sheet
                        // names are left as they are.
                        link.Status = Stato.Attivo;
                        link.Dataupdate = DateTime.UtcNow;
                        link.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                        CurrentExchange.ArticoloLegameAccessorio.Lista.Add(link);
                    }
                    catch (Exception ex)
                    {
                        errors++;
                        LogStep(processId, "Ixmelix ImportAccessoryLinks", 5494, rowNumber, ex.Message);
                    }
                }
            }
            return StepResult(errors);
        }

        /// <summary>
        /// The connection of each article: the rows by item code name a connection code, and the
        /// article is linked to the connection of that code.
        /// </summary>
        internal void Import(DataTable articoli, DataTable tecnici, IQuoteContext db, Guid? processId)
        {
            // Returns silently, without logging, when there is no brand, no technical sheet, or no
            // connection-code column.
            if (CurrentExchange.Brand == null || tecnici == null || !tecnici.Columns.Contains(ArticoloAllacciamento_CodiceAllacciamento))
                return;
            var articles = BrandArticles(db);
            var allacciamenti = db.Allacciamenti.AsNoTracking().ToList();
            int rowNumber = 1;
            foreach (DataRow row in tecnici.Rows)
            {
                rowNumber++;
                try
                {
                    string codice = row.GetString(ArticoloAllacciamento_CodiceAllacciamento);
                    // Rows with no connection code, or whose article is not one of the brand's,
                    // are skipped.
                    if (string.IsNullOrWhiteSpace(codice) || !articles.TryGetValue(row.GetString(ArticoloAllacciamento_RifArticolo)?.Trim().ToUpper() ?? "", out Articolo art))
                        continue;
                    // The connection is matched by trimmed code, ignoring case. An unknown code
                    // throws, and the row is logged.
                    Allacciamento allacciamento = allacciamenti.FirstOrDefault(a => codice.Trim().Equals(a.Codice, StringComparison.OrdinalIgnoreCase))
                        ?? throw new Exception(codice + " ?");
                    // A pair already linked in the database is skipped. This query runs once per
                    // row.
                    if (db.AllacciamentoArticolo.Any(a => a.Articolo_Id == art.Id && a.Allacciamento_Id == allacciamento.Id))
                        continue;
                    CurrentExchange.AllacciamentoArticolo.Lista.Add(new AllacciamentoArticolo
                    {
                        Id = Guid.NewGuid(), Articolo_Id = art.Id, Allacciamento_Id = allacciamento.Id, Stato = Stato.Attivo, LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion
                    });
                }
                catch (Exception ex)
                {
                    // Failures here are only logged. The method returns nothing, so the caller
                    // cannot see how many rows failed.
                    LogStep(processId, "Ixmelix Import", 5495, rowNumber, ex.Message);
                }
            }
        }

        /// <summary>
        /// One price list file per list named in the rows by item code (Price List Description,
        /// Item Code, Price), written under the brand's Db folder; their paths are added to files.
        /// A list that fails adds one to result.
        /// </summary>
        internal void ImportPriceLists(DataTable articoli, DataTable tecnici, ref List<string> files, Guid? processId, ref int result, IQuoteContext db, Brand brand)
        {
            // Nothing happens when the technical sheet lacks the price-list-description column.
            if (tecnici == null || !tecnici.Columns.Contains(Prezzolistino_PriceListDescription))
                return;
            // Prices are matched only against articles already stored, not against those queued in
            // CurrentExchange.
            var articles = db.Articoli.Where(a => a.RifBrand_Id == brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToList()
                .GroupBy(a => a.Codice.ToUpper()).ToDictionary(g => g.Key, g => g.First());
            // Rows are grouped by trimmed list name, and rows with a blank name are dropped. Rows
            // named "Base ", "Base" and "Export" give two lists, each with its own exchange and
            // file.
            foreach (var lista in tecnici.Rows.Cast<DataRow>().Where(r => !string.IsNullOrWhiteSpace(r.GetString(Prezzolistino_PriceListDescription)))
                .GroupBy(r => r.GetString(Prezzolistino_PriceListDescription).Trim()))
            {
                var exchange = new DataExchange(DataExchangeType.PriceList) { Brand = brand };
                // An existing list is reused when its description and brand match exactly;
                // otherwise a new active list is created.
                Listino listino = db.Listini.AsNoTracking().FirstOrDefault(l => l.Descrizione == lista.Key && l.RifIdBrand_Id == brand.Id)
                    ?? new Listino { Id = Guid.NewGuid(), Descrizione = lista.Key, RifIdBrand_Id = brand.Id, Status = Stato.Attivo };
                listino.Dataupdate = DateTime.UtcNow;
                listino.LastUpdateVersion = brand.LastUpdateVersion;
                exchange.Listino.Lista.Add(listino);
                bool vuoto = true;
                // Each price is paired with its upper-cased item code; a missing price becomes "".
                var prezzi = lista.Select(r => new Tuple<string, string>(r.GetString(Prezzolistino_ItemCode)?.Trim().ToUpper(), r.GetString(Prezzolistino_Price) ?? "")).ToList();
                // The exchange and vuoto are passed by reference to ImportPriceList, which fills
                // in the prices for this list.
                ImportPriceList(prezzi, listino, ref exchange, articles, ref vuoto, processId, db);
                try
                {
                    // Gives LibPath/Db/(LibraryFolder, or the brand name when that is null)/(list
                    // id)_(version-1)_(version).iql. Version 5 gives "(id)_4_5.iql", and a null
                    // version gives "(id)_-1_0.iql".
                    string path = Path.Combine(IQuoteContext.LibPath, "Db", brand.LibraryFolder ?? brand.Descrizione,
                        string.Format("{0}_{1}_{2}.iql", listino.Id, brand.LastUpdateVersion.GetValueOrDefault() - 1, brand.LastUpdateVersion.GetValueOrDefault()));
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    exchange.WriteXml(path, false, "", "", listino.Descrizione);
                    // A path is added only after its file has been written.
                    files.Add(path);
                }
                catch (Exception ex)
                {
                    // Each failed list adds one, so two failed lists raise result by 2. The other
                    // lists are still written.
                    result++;
                    LogStep(processId, "Ixmelix ImportPriceLists " + lista.Key, 5496, null, ex.Message);
                }
            }
        }

        /// <summary>The subtype of each stored article of the brand (Item Subtype, its number), saved in the database.</summary>
        internal void ImportClassification(DataTable articoli, DataTable tecnici, Brand brand, Guid? processId, IQuoteContext db)
        {
            // Nothing happens without an articles sheet that has the subtype column.
            if (articoli == null || !articoli.Columns.Contains(Articolo_ItemSubtype))
                return;
            // These articles are tracked, unlike in the other steps, so the single SaveChanges
            // below stores the new subtypes directly instead of going through CurrentExchange.
            var articles = db.Articoli.Where(a => a.RifBrand_Id == brand.Id && a.Type == TipoArticolo.Articolo).ToList()
                .GroupBy(a => a.Codice.ToUpper()).ToDictionary(g => g.Key, g => g.First());
            foreach (DataRow row in articoli.Rows)
            {
                // Rows with an unknown code or a non-integer subtype are skipped. The number is
                // cast to SottotipoArticolo as it stands.
                if (articles.TryGetValue(row.GetString(Articolo_Codice)?.Trim().ToUpper() ?? "", out Articolo art)
                    && int.TryParse(row.GetString(Articolo_ItemSubtype), out int sottotipo))
                    art.SubType = (SottotipoArticolo)sottotipo;
            }
            try
            {
                // All changed subtypes are saved in one call. A failure is logged and not
                // rethrown.
                db.SaveChanges();
            }
            catch (Exception ex)
            {
                LogStep(processId, "Ixmelix ImportClassification", 5497, null, ex.Message);
            }
        }
    }
}
