/*
 * Turns rows of a BrireVio product DataTable into article, description, electrical-connection,
 * navigation-tree and price-list records for one brand. Each Create method reads the existing
 * records from the IQuoteContext without tracking and compares them with the row values. New or
 * changed entities go into the de lists rather than being written through the context, and
 * CreaListino writes its price lists to .iql files. Articles are keyed by the trimmed "Codice
 * variante". The description and connection steps check de.Articolo.Lista before the database
 * dictionary, so they find articles queued by CreateArticleTable. Every int-returning step returns
 * 0 when no warning was counted and 2 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;

using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange.Lapis;
using velsaVex.Models;

namespace velsaVex.DataExchange.Alrozo
{
    /// <summary>
    /// Class to import BrireVio data in .iql format
    /// </summary>
    internal class BrireVioDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Dictionary to store special languages with their corresponding code
        /// </summary>
        private Dictionary<string, List<string>> lingueSPecial = new Dictionary<string, List<string>>();

        /// <summary>
        /// Constructor
        /// </summary>
        internal BrireVioDataExchangeController()
        {
            // Maps a column-name suffix to the language codes that receive text from it. Columns
            // such as "Descrizione (en)" feed the three codes EN, en-US and en-GB alike, and the
            // empty suffix makes the plain "Descrizione" column the it-IT text. The codes are
            // matched against Lingua.DescrizioneBreve in CreateDescriptionTable and
            // CreateBranchDescription. Each suffix can appear only once, because Dictionary.Add
            // throws on a duplicate key.
            lingueSPecial.Add(" (en)", new List<string> { "EN", "en-US", "en-GB" });
            lingueSPecial.Add("", new List<string> { "it-IT" });
            lingueSPecial.Add(" (de)", new List<string> { "de-DE" });
            lingueSPecial.Add(" (fr)", new List<string> { "fr-FR" });
        }

        /// <summary>
        /// Get the description of the product based on the language
        /// </summary>
        /// <param name="td">Tipo descrizione</param>
        /// <param name="dr">Row to read</param>
        /// <param name="lingua">Lingua to process</param>
        /// <param name="column">Column name</param>
        /// <returns>Concatenated description</returns>
        private string GetDescrizione(TipoDescrizione td, System.Data.DataRow dr, string lingua, string column = null)
        {
            string descrizione = null;
            // Builds the column name from the kind of text plus the language suffix: with lingua "
            // (de)", DescrizioneBreve reads "Descrizione (de)". DataRow.Field throws if the column
            // is not in the table, and returns null for a DBNull cell.
            switch (td)
            {
                case TipoDescrizione.DescrizioneBreve:
                    descrizione = dr.Field<string>($"Descrizione{lingua}");
                    break;

                case TipoDescrizione.DescrizioneLunga:
                    // Joins up to three description columns with newlines, skipping null or empty
                    // parts. Example: "Base", empty, "Inox" gives "Base\nInox". When only the
                    // second part exists the result starts with a newline, and when all three are
                    // empty it is "" rather than null.
                    string calcDesc1 = dr.Field<string>($"Descrizione{lingua}");
                    string calcDesc2 = dr.Field<string>($"Descrizione 02{lingua}");
                    string calcDesc3 = dr.Field<string>($"Descrizione 03{lingua}");
                    string longDescription = "";
                    if (!string.IsNullOrEmpty(calcDesc1))
                        longDescription += calcDesc1;
                    if (!string.IsNullOrEmpty(calcDesc2))
                        longDescription += "\n" + calcDesc2;
                    if (!string.IsNullOrEmpty(calcDesc3))
                        longDescription += "\n" + calcDesc3;
                    descrizione = longDescription;
                    break;

                // No technical-sheet column is read, so this kind always yields null and
                // CreateDescriptionTable decides on skipping from the short and long texts alone.
                case TipoDescrizione.SchedaTecnica:
                    break;

                case TipoDescrizione.Navigazione:
                    // "Gruppo" and "Linea" are read without the language suffix, so every language
                    // gets the same text. Other columns add the suffix, e.g. "Famiglia" with "
                    // (fr)" reads "Famiglia (fr)".
                    if (column == "Gruppo" || column == "Linea")
                        descrizione = dr.Field<string>($"{column}");
                    else
                        descrizione = dr.Field<string>($"{column}{lingua}");
                    break;
                default:
                    // Any other kind treats lingua as the full column name.
                    descrizione = dr.Field<string>(lingua);
                    break;
            }

            return descrizione;
        }


        /// <summary>
        /// Get the value of a dimension
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="column">Active column</param>
        /// <returns>Value double</returns>
        internal double GetDimValue(string value, string column)
        {
            // Strips the diameter sign and parses with double.Parse, which follows the current
            // culture. Example: "Ø120" becomes 120. Any failure, including a null value or text
            // that does not parse, returns 0, so a bad dimension never stops the row. The column
            // argument does not affect the result.
            try
            {
                if (value.Contains("Ø"))
                    value = value.Replace("Ø", "");

                return double.Parse(value);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Create the article table
        /// </summary>
        /// <param name="products">Products to create table with</param>
        /// <param name="db">Database context</param>
        /// <param name="brand">Brand object</param>
        /// <param name="ThreadID">Thread id</param>
        /// <returns>0 or 2</returns>
        internal int CreateArticleTable(System.Data.DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            // Kept true, so every file row whose code matches a database article counts as found
            // in the deletion pass below.
            var AggiornaCancellati = true;

            string codice = null;
            int warnings = 0;
            try
            {
                ThreadManagerController.SetThreadStato(ThreadID, $@"Processing Brand Registry: {brand.Descrizione}...");
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
                // The START entry goes to the thread log only when ThreadID is set, and to the
                // general log in every case; the other log pairs in this class follow the same
                // pattern.
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleList", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateArticleList", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();

                // Reading row 0 throws when the table is empty; the outer catch then logs the
                // failure and the method returns 2 without touching any article.
                System.Data.DataRow dr = products.Rows[0];

                string NomeFornitore = $@"BRIREVIO srl";

                // The supplier is searched first among the entries in de.Anagrafica.Lista, then in
                // the database, and is created only when neither has it. A supplier taken from the
                // database or newly created is added to de.Anagrafica.Lista unless an entry with
                // its Id is already there, so all articles of the run share one Anagrafica.
                Anagrafica forn = de.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore).FirstOrDefault();
                if (forn == null)
                {
                    forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore).FirstOrDefault();
                    if (forn == null)
                        forn = new Anagrafica() { Ragionesociale = NomeFornitore, Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore };
                    if (de.Anagrafica.Lista.FirstOrDefault(a => a.Id == forn.Id) == null)
                        de.Anagrafica.Lista.Add(forn);
                }


                // Loads the brand's existing articles of type Articolo, keyed by Codice.
                // ToDictionary throws when two articles share a code, and the outer catch then
                // ends the whole method. This dictionary drives both the update branch and the
                // deletion pass.
                var articoli = db.Articoli
                  .Include(a => a.RifBrand)
                  .Include(a => a.RifFornitore)
                    .Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)
                    .AsNoTracking()
                    .ToDictionary(a => a.Codice, a => a);


                int counter = 0;
                foreach (System.Data.DataRow row in products.Rows)
                {
                    try
                    {
                        counter++;
                        bool update = false;


                       // The variant code is the article key. An empty cell skips the row, while a
                       // null cell throws at TrimEnd and is counted as a row warning. Only
                       // trailing spaces are removed, so "AB12 " and "AB12" match but " AB12" does
                       // not.
                       codice = row.Field<string>("Codice variante");
                        if (codice == "")
                        {
                            continue;
                        }
                        codice = codice.TrimEnd(' ');

                        // A code already queued in de.Articolo.Lista is not processed again. When
                        // a code repeats in the file and an earlier row queued it, the later row
                        // is ignored.
                        if (de.Articolo.Lista.Any(a => a.Codice == codice))
                        {
                            continue;
                        }

                        articoli.TryGetValue(codice, out var art);

                        // New article: the dimensions come from the variant columns through
                        // GetDimValue and the model comes from "Codice". Every power, weight,
                        // volume and packaging figure starts at 0.
                        if (art == null)
                        {
                            art = new Articolo() { Id = Guid.NewGuid(), RifBrand = brand, RefRevisione = null, RifFornitore = null };
                            art.Codice = codice;
                            var modello = row.Field<string>("Codice");
                            art.Modello = modello;
                            art.Status = Stato.Attivo;
                            art.Dataupdate = DateTime.UtcNow;
                            art.Type = TipoArticolo.Articolo;
                            art.Larghezza = GetDimValue(row.Field<string>("Larghezza variante"), "Larghezza variante");
                            art.Profondita = GetDimValue(row.Field<string>("Profodità variante"), "Profodità variante");
                            art.Altezza = GetDimValue(row.Field<string>("Altezza variante"), "Altezza variante");
                            art.Peso = 0;
                            art.Volume = 0;
                            art.KwGas = 0;
                            art.KwElettrico = 0;
                            art.KwVapore = 0;
                            art.LarghezzaImballo = 0;
                            art.ProfonditaImballo = 0;
                            art.AltezzaImballo = 0;
                            art.PesoImballo = 0;
                            art.VolumeImballo = 0;
                            art.CodPnc = codice; 
                            art.KwRefrigerante = 0;

                            // Only the file-name part of a photo path that contains '/' is kept:
                            // "img/prod/x.jpg" gives "x.jpg". A path without '/' is stored as
                            // given.
                            var fotoPath = string.IsNullOrEmpty(row.Field<string>("Immagine")) ? null : row.Field<string>("Immagine");
                            if (fotoPath != null)
                                art.Filephoto = fotoPath.Contains("/") ? Path.GetFileName(fotoPath) : fotoPath;
                            // The drawing file is always named after the code: code "BV100" gives
                            // "BV100.dwg".
                            var prefixFilename = "";
                            prefixFilename = codice;
                            var filedwg = prefixFilename + ".dwg";
                            art.Filedwg = filedwg;
                            art.FileRfa = null;
                            art.RifFornitore = forn;
                            art.TipoAccessorio = null;
                            // Stamps the next brand version: LastUpdateVersion 7 gives 8. A brand
                            // with no version leaves the article's version null.
                            art.LastUpdateVersion = (brand.LastUpdateVersion != null) ? brand.LastUpdateVersion + 1 : null;
                        
                            de.Articolo.Lista.Add(art);

                        }
                        else
                        {
                            //Update data
                            var modello = row.Field<string>("Codice");
                            // Model, update time, supplier and version are overwritten without
                            // setting update. A row whose only differences are in these fields
                            // does not queue the article.
                            art.Modello = modello;
                            art.Dataupdate = DateTime.UtcNow;

                            art.Type = TipoArticolo.Articolo;
                            // Each compared field is recomputed from the row and ORed into update.
                            // Any difference in dimensions, weight, volume, CodPnc, photo or
                            // drawing name marks the article for queueing.
                            update |= art.Larghezza != GetDimValue(row.Field<string>("Larghezza variante"), "Larghezza variante");
                            art.Larghezza = GetDimValue(row.Field<string>("Larghezza variante"), "Larghezza variante");
                            var profonditaF = GetDimValue(row.Field<string>("Profodità variante"), "Profodità variante");
                            update |= art.Profondita != profonditaF;
                            art.Profondita = profonditaF;
                            var AltezzaF = GetDimValue(row.Field<string>("Altezza variante"), "Altezza variante");
                            update |= art.Altezza != AltezzaF;
                            art.Altezza = AltezzaF;
                            update |= art.Peso != 0;
                            art.Peso = 0;
                            update |= art.Volume != 0;
                            art.Volume = 0;
                            update |= art.CodPnc != codice;
                            art.CodPnc = codice; 
                            // An empty photo cell clears Filephoto without setting update, so
                            // removing a photo alone does not queue the article. A non-empty photo
                            // is compared after the same '/' stripping used for new articles.
                            var foto = string.IsNullOrEmpty(row.Field<string>("Immagine")) ? null : row.Field<string>("Immagine"); 
                            if (foto != null)
                            {
                                foto = foto.Contains("/") ? Path.GetFileName(foto) : foto;
                                update |= art.Filephoto != foto;
                                art.Filephoto = foto;
                            }
                            else
                                art.Filephoto = null;

                            var prefixFilename = "";
                            prefixFilename = codice;
                            var filedwg = prefixFilename + ".dwg";
                            update |= art.Filedwg != filedwg;
                            art.Filedwg = filedwg;

                            art.RifFornitore = forn;

                            art.LastUpdateVersion = (brand.LastUpdateVersion != null) ? brand.LastUpdateVersion + 1 : null;


                            // Only changed articles are added; an unchanged database article stays
                            // out of the de lists, and the deletion pass below still sees it as
                            // found.
                            if (update)
                                de.Articolo.Lista.Add(art);

                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing row is logged with its 1-based position from counter and only
                        // adds a warning; processing continues with the next row.
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5377, RowNumber = counter, ErrorMessage = ex.Message }.WriteToLog();
                        new DataExchangeWriteLog { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5377, RowNumber = counter, ErrorMessage = ex.Message }.WriteToLog();
                        warnings++;
                    }
                }

                //Deleted product
                try
                {
                    bool isFind = false;
                    // Runs rows × articles comparisons. The cell is compared with Equals after
                    // trailing spaces are trimmed, as in the article loop above.
                    foreach (var article in articoli)
                    {
                        // Each database article is looked for among the file rows, and the first
                        // matching row ends the inner loop. Example: database codes A and B with
                        // file codes A and C mark B as Cancellato, while C was handled by the row
                        // loop above.
                        isFind = false;
                        foreach (System.Data.DataRow row in products.Rows)
                        {
                            var code = row.Field<string>("Codice variante")?.TrimEnd(' ');
                            if (article.Key.Equals(code))
                            {
                                isFind |= AggiornaCancellati;
                                break;
                            }
                            else
                            isFind = isFind;
                        }
                        if (!isFind)
                        {
                            // The article object from the no-tracking dictionary is changed in
                            // place and queued with the next version. It is not removed; it only
                            // gets status Cancellato.
                            article.Value.Status = Stato.Cancellato;
                            article.Value.LastUpdateVersion = (brand.LastUpdateVersion != null) ? brand.LastUpdateVersion + 1 : null;
                            de.Articolo.Lista.Add(article.Value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the deletion pass is logged once and counted as one warning.
                    // Article changes already queued by the row loop stay queued.
                    if (ThreadID != null)
                        new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5177, ErrorMessage = ex.Message }.WriteToLog();
                    new DataExchangeWriteLog { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5177, ErrorMessage = ex.Message }.WriteToLog();
                    warnings++;
                }
            }
            catch (Exception ex)
            {
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5378, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5378, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
            }

            // The END entry is written on every path, including after an outer failure.
            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();

            // Any number of warnings collapses to 2, so the result is only ever 0 or 2.
            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Create the description table
        /// </summary>
        /// <param name="products">Products list</param>
        /// <param name="db">Database context</param>
        /// <param name="brand">Brand object</param>
        /// <param name="ThreadID">Thread id</param>
        /// <returns>0 or 2</returns>
        internal int CreateDescriptionTable(System.Data.DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            // A missing brand or context is logged as a complete START, error and END sequence,
            // and the method returns 2 before any row is read.
            if (brand == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null) ? "NULL" : brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5391, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null) ? "NULL" : brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5391, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                return 2;
            }
            else
            {
                int warnings = 0;
                try
                {
                    if (ThreadID != null)
                        new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();
                    new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();

                    ThreadManagerController.SetThreadStato(ThreadID, $@"Processing Brand Descriptions: {brand.Descrizione}...");
                    ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

                    // Existing articles come from the database here, but each row first checks
                    // de.Articolo.Lista. An article queued by CreateArticleTable in the same
                    // exchange is therefore found even if the database does not have it.
                    var article = db.Articoli
                    .Where(a => a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)
                    .AsNoTracking().ToDictionary(a => a.Codice, a => a);


                    // ArtCorr is the article whose descriptions are being collected, and
                    // descriptionIdUpdated holds the language ids written for it. Both persist
                    // across rows, so consecutive rows for one article add to the same set.
                    int counter = 0;
                    List<Guid> descriptionIdUpdated = new List<Guid>();
                    Articolo ArtCorr = null;
                    Articolo ArtPadre = null;
                    bool update = false;

                    foreach (System.Data.DataRow row in products.Rows)
                    {
                        try
                        {
                            counter++;
                            update = false;

                            var codice = row.Field<string>("Codice variante");
                            if (codice == "")
                            {
                                continue;
                            }                           
                            codice = codice.TrimEnd(' ');
                            // A row whose code matches no queued or database article throws, is
                            // logged as a row warning and skips all its languages.
                            var Art = de.Articolo.Lista.FirstOrDefault(a => a.Codice == codice);
                            if (Art == null)
                            {
                                article.TryGetValue(codice, out Art);
                                if (Art == null)
                                    throw new Exception($"Article with code {codice} not found");
                            }

                            //Cancello i description di tutte le lingue non trovate nel file
                            ArtPadre = Art;
                            // When the row belongs to a different article than the previous row,
                            // the previous article's stored descriptions with a non-empty short
                            // text are marked Cancellato for every language not written since the
                            // last switch. Example: an article stored with it-IT, en-US and de-DE
                            // whose rows carry only Italian and English text loses de-DE. The set
                            // is then cleared for the new article.
                            if (ArtCorr != null && ArtCorr != ArtPadre)
                            {
                                List<ArticoloDescrizione> desToUpdate = db.ArticoliDescrizione
                                    .Include(a => a.RifLanguage)
                                    .Include(a => a.RifArticolo)
                                    .Where(a => a.RifArticolo.Id == ArtCorr.Id && !String.IsNullOrEmpty(a.DescrizBreve))
                                    .AsNoTracking()
                                    .ToList();

                                foreach (var des in desToUpdate)
                                {
                                    if (!descriptionIdUpdated.Contains(des.RifLanguage.Id))//Check if language alredy imported, in this case skip deleted
                                    {
                                        des.LastUpdateVersion = (brand.LastUpdateVersion != null) ? brand.LastUpdateVersion + 1 : null;
                                        des.Status = Stato.Cancellato;
                                        de.ArticoloDescrizione.Lista.Add(des);
                                    }
                                }
                                ArtCorr = ArtPadre;
                                descriptionIdUpdated.Clear(); //Clear lista di controllo
                            }
                            // The first matched row sets ArtCorr without a sweep.
                            if (ArtCorr == null)
                                ArtCorr = ArtPadre;

                            foreach (var lingueCodeForThisEntry in lingueSPecial)
                            {
                                foreach (var langCode in lingueCodeForThisEntry.Value) //Loop per ogni codice lingua
                                {

                                    update = false;

                                    // Each code is resolved to a Lingua through its
                                    // DescrizioneBreve in de.Lingua.Lista. The stored description
                                    // for this article and language is then read from the
                                    // database.
                                    var Lingua = de.Lingua.Lista.FirstOrDefault(l => l.DescrizioneBreve == langCode);

                                    var artDesc = db.ArticoliDescrizione
                                                .Include(a => a.RifArticolo)
                                                .Include(a => a.RifLanguage)
                                                .AsNoTracking()
                                                .Where(p => p.RifArticolo.Id == Art.Id && p.RifLanguage.Id == Lingua.Id).FirstOrDefault();

                                    // All codes under one key read the same columns, so en-US and
                                    // en-GB get identical text.
                                    var descrizioneBreve = GetDescrizione(TipoDescrizione.DescrizioneBreve, row, lingueCodeForThisEntry.Key);
                                    var descrizioneLunga = GetDescrizione(TipoDescrizione.DescrizioneLunga, row, lingueCodeForThisEntry.Key);
                                    var schedaTecnica = GetDescrizione(TipoDescrizione.SchedaTecnica, row, lingueCodeForThisEntry.Key);

                                    // With neither short nor long text the language is skipped
                                    // (the technical sheet is always null). It is also not
                                    // recorded in descriptionIdUpdated, so the later sweep cancels
                                    // any existing description in that language.
                                    if (string.IsNullOrWhiteSpace(descrizioneBreve) && string.IsNullOrWhiteSpace(descrizioneLunga) && string.IsNullOrWhiteSpace(schedaTecnica))
                                        continue;

                                    if (artDesc == null)
                                    {
                                        // A new description takes the status of its article and is
                                        // stamped with the next brand version.
                                        artDesc = new ArticoloDescrizione()
                                        {
                                            DescrizBreve = descrizioneBreve,
                                            DescrizCompleta = descrizioneLunga,
                                            Status = Art.Status,
                                            Dataupdate = DateTime.UtcNow,
                                            RifLanguage = Lingua,
                                            RifArticolo = Art,
                                            Id = Guid.NewGuid()
                                        };

                                        // Recording the language here keeps the sweep from
                                        // cancelling it.
                                        descriptionIdUpdated.Add(Lingua.Id); //Aggiungo id da controllare

                                        artDesc.LastUpdateVersion = (brand.LastUpdateVersion != null) ? brand.LastUpdateVersion + 1 : null;
                                        // A new record whose short text is empty is not queued.
                                        if (!artDesc.DescrizBreve.Equals(""))
                                            de.ArticoloDescrizione.Lista.Add(artDesc);
                                    }
                                    else
                                    {
                                        // The short text is compared with the invariant culture
                                        // and the long text with ordinal Equals. A null stored
                                        // text, or a status other than the article's, also counts
                                        // as a change.
                                        update |= artDesc.DescrizBreve == null || !artDesc.DescrizBreve.Equals(descrizioneBreve, StringComparison.InvariantCulture);
                                        artDesc.DescrizBreve = descrizioneBreve;
                                        update |= artDesc.DescrizCompleta == null || !artDesc.DescrizCompleta.Equals(descrizioneLunga);
                                        artDesc.DescrizCompleta = descrizioneLunga;
                                        update |= artDesc.Status != Art.Status;
                                        artDesc.Status = Art.Status;
                                        artDesc.Dataupdate = DateTime.UtcNow;
                                        // The language is recorded whether or not anything
                                        // changed, so an unchanged existing description is not
                                        // cancelled by the sweep.
                                        descriptionIdUpdated.Add(Lingua.Id); //Aggiungo id da controllare

                                        if (update)
                                        {
                                            artDesc.LastUpdateVersion = (brand.LastUpdateVersion != null) ? brand.LastUpdateVersion + 1 : null;
                                            de.ArticoloDescrizione.Lista.Add(artDesc);
                                        }
                                    }
                                }

                            }

                        }
                        catch (Exception ex)
                        {
                            // Row failures are logged with the row counter and counted. The
                            // current article and its recorded languages are kept.
                            if (ThreadID != null)
                                new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing produtcs descriptions", ErrorID = 5379, RowNumber = counter, ErrorMessage = ex.Message }.WriteToLog();
                            new DataExchangeWriteLog { ProcessName = "Importing produtcs descriptions", ErrorID = 5379, RowNumber = counter, ErrorMessage = ex.Message }.WriteToLog();
                            warnings++;
                        }
                    }
                    // The loop sweeps only when the article changes, so the last article in the
                    // file is swept here with the same rule.
                    if (ArtCorr != null)
                    {
                        foreach (var des in db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id && !String.IsNullOrEmpty(a.DescrizBreve)).AsNoTracking().ToList())
                        {
                            if (!descriptionIdUpdated.Contains(des.RifLanguage.Id))
                            {
                                des.LastUpdateVersion = (brand.LastUpdateVersion != null) ? brand.LastUpdateVersion + 1 : null;
                                des.Status = Stato.Cancellato;
                                de.ArticoloDescrizione.Lista.Add(des);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // A failure outside the row handler, such as a duplicate code in the article
                    // dictionary, stops the remaining rows and adds one warning.
                    if (ThreadID != null)
                        new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing products descriptions", ErrorID = 5380, ErrorMessage = ex.Message }.WriteToLog();
                    new DataExchangeWriteLog { ProcessName = "Importing products descriptions", ErrorID = 5380, ErrorMessage = ex.Message }.WriteToLog();
                    warnings++;
                }


                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();

                return warnings > 0 ? 2 : warnings;
            }
        }

        /// <summary>
        /// Create the ilq to import with connections
        /// </summary>
        /// <param name="products">Products</param>
        /// <param name="brand">Brand</param>
        /// <param name="db">Database context</param>
        /// <param name="ThreadID">Thread id</param>
        /// <returns>0 or 2</returns>
        internal int CreateConnectionTable(System.Data.DataTable products, Brand brand, IQuoteContext db, Guid? ThreadID)
        {
            int warnings = 0;

            // The outer catch counts a warning without writing a log entry.
            try
            {
                if (brand == null || db == null)
                {
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null) ? "NULL" : brand.Descrizione }.WriteToLog();
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5959, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                    new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null) ? "NULL" : brand.Descrizione }.WriteToLog();
                    new DataExchangeWriteLog { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5959, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                    new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                }

                 var parentBrandDesc = "";
                if (brand.Parent != null)
                    parentBrandDesc = brand.Parent.Descrizione;

                new DataExchangeWriteLog().WriteNewSession($@"[{DateTime.UtcNow}] ***** START ***** CreaateConnectionTable Params: {nameof(products)}, {brand.Descrizione}");
                if (brand == null)
                {
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "SearchBrand",
                        RowNumber = -1,
                        ErrorMessage = string.Format("No brand found with name: {0}", brand.Descrizione)
                    }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession($@"[{DateTime.UtcNow}] ***** END ***** CreaateConnectionTable");
                }

                LoadTipiAllacciamento(db);
                LoadAllacciamenti(db);
                // Articles and connection definitions are keyed by code. A duplicate code in
                // either table makes ToDictionary throw, which leads to a return of 2.
                var articoli = db.Articoli.Where(a => a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice, a => a);
                var tipiAllacciamento = db.Allacciamenti.AsNoTracking().ToDictionary(a => a.Codice, a => a);

                var VoltcolName = new List<string> { "Volt variante" };

                // DataTable.Select with this filter returns only rows whose "Volt variante" is not
                // empty, so rows without a voltage get no electrical connection.
                var listaVolt = products.Select("([Volt variante] <> '')");
                foreach (var dr in listaVolt)
                {
                    try
                    {
                        var codice = dr.Field<string>("Codice variante");

                        if (string.IsNullOrEmpty(codice))
                        {
                            continue;
                        }
                        codice = codice.TrimEnd(' ');

                        // The article is found first among those queued in de.Articolo.Lista, then
                        // in the database dictionary. When neither has it, the row throws and is
                        // logged as a connection warning.
                        var ArtPadre = de.Articolo.Lista.Where(a => a.Codice.Equals(codice)).FirstOrDefault();
                        if (ArtPadre == null)
                        {
                            articoli.TryGetValue(codice, out ArtPadre);
                            if (ArtPadre == null)
                                throw new Exception(string.Format("Error find article with Codice = '{0}' AND RifBrand_Id = '{1}'", codice, brand.Id));
                        }

                        // warnings is passed by reference, so failures inside ImportConnectionData
                        // and its helpers are added to this count.
                        ImportConnectionData(dr, "Volt variante", tipiAllacciamento, ArtPadre, brand, db, ref warnings, de);

                    }
                    catch (Exception ex)
                    {
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "Import products connections", ErrorID = 5960, ErrorMessage = ex.Message }.WriteToLog();
                        new DataExchangeWriteLog { ProcessName = "Import products connections", ErrorID = 5960, ErrorMessage = ex.Message }.WriteToLog();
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
        /// Import row data
        /// </summary>
        /// <param name="product">Product details</param>
        /// <param name="colonna">Colonna</param>
        /// <param name="AllaccioDB">Allaccio DB</param>
        /// <param name="ArtPadre">Padre</param>
        /// <param name="brand">Brand</param>
        /// <param name="db">Database context</param>
        /// <param name="warnings">Warnings</param>
        /// <param name="de">Exchange data manager</param>
        /// <returns>dwg filename</returns>
        private string ImportConnectionData(System.Data.DataRow product, string colonna, IDictionary<string, Allacciamento> AllaccioDB, Articolo ArtPadre, Brand brand, IQuoteContext db, ref int warnings, DataExchange de)
        {
            string filename = "";
            try
            {
                filename = "";
                AllacciamentoArticolo AllArt = null;

                var IQTipo = "";
                Dictionary<string, string> ValoriLocalizzati = new Dictionary<string, string>();

                // The phase decides the connection code: "3N" selects ELE3, and any other value,
                // including null, selects ELE1.
                if (product.Field<string>("Phase variante") != "3N")
                    IQTipo = "ELE1";
                else
                    IQTipo = "ELE3";

                // Height is passed by reference to GetListaProprietaAllacciamento, which does not
                // assign it, so it stays 0.0 in the returned line.
                var Height = 0.0;
                List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta = GetListaProprietaAllacciamento(product, IQTipo, ValoriLocalizzati, ref warnings, ref Height);
                // An empty property list, which is also what a failure in the helper yields, means
                // nothing is created or updated for this row.
                if (listaProprieta.Count > 0)
                {
                    // The connection definition is taken from the queued list first, then from the
                    // database dictionary. When neither has the code the method returns null
                    // without counting a warning.
                    Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice.Equals(IQTipo)).FirstOrDefault();
                    if (All == null)
                    {
                        AllaccioDB.TryGetValue(IQTipo, out All);
                        if (All == null)
                            return null;
                    }

                    // Loads the existing link between this article and connection, including its
                    // property instances and their descriptions, so the update path can compare
                    // property by property.
                    AllArt = db.AllacciamentoArticolo.Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni))
                        .Include(a => a.Allacciamento)
                        .Include(a => a.Articolo)
                        .Where(b => b.Articolo.Id == ArtPadre.Id)
                        .Where(b => b.Allacciamento.Id == All.Id)
                        .AsNoTracking()
                        .FirstOrDefault();


                    bool update = false;
                    if (AllArt == null) //Nuovo
                    {
                        // New link: every property instance is pointed at it, stamped with the
                        // next brand version and queued, and then the link itself is queued.
                        AllArt = new AllacciamentoArticolo()
                        {
                            Allacciamento = All,
                            Articolo = ArtPadre,
                            Id = Guid.NewGuid()
                        };
                        foreach (var item in listaProprieta)
                        {
                            item.AllacciamentoArticolo = AllArt;
                            item.LastUpdateVersion = (brand.LastUpdateVersion != null) ? brand.LastUpdateVersion + 1 : null;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(item);
                        }
                        AllArt.Proprieta = listaProprieta;
                        AllArt.LastUpdateVersion = (brand.LastUpdateVersion != null) ? brand.LastUpdateVersion + 1 : null;
                        de.AllacciamentoArticolo.Lista.Add(AllArt);
                    }
                    else //Modifica
                    {
                        // Existing link: the helper receives brand.LastUpdateVersion + 1, with a
                        // null brand version treated as 0, so version 7 gives 8 and null gives 1.
                        // The link itself is queued only when the helper reports a change.
                        update = update || GetModificaProprietaAllacciamentoArticolo(AllArt, listaProprieta, ref warnings, brand.LastUpdateVersion.GetValueOrDefault() + 1);
                        if (update)       
                        {
                            AllArt.LastUpdateVersion = (brand.LastUpdateVersion != null) ? brand.LastUpdateVersion + 1 : null;
                            de.AllacciamentoArticolo.Lista.Add(AllArt);
                        }
                    }
                }

                // Builds a tab-separated line of drawing file, layer, DeltaX, DeltaY and Height,
                // e.g. BV100.dwg, the layer, 0, 0 and 0 when both offsets are null. With no
                // drawing file the result stays "".
                if (!string.IsNullOrEmpty(AllArt.Articolo.Filedwg))
                    filename = AllArt.Articolo.Filedwg + "\t" + AllArt.Allacciamento.Layer + "\t" + AllArt.DeltaX.GetValueOrDefault() + "\t" + AllArt.DeltaY.GetValueOrDefault() + "\t" + Height.ToString();

            }
            catch (Exception ex)
            {
                // Any exception is logged, adds a warning and makes the method return null.
                new DataExchangeWriteLog()
                {
                    ProcessName = "Import products connections",
                    ErrorID = 5399,
                    ErrorMessage = ex.Message
                }.WriteToLog();
                warnings++;
                return null;
            }

            return filename;
        }

        /// <summary>
        /// Get value to update in DB
        /// </summary>
        /// <param name="AllArt">AllArt found</param>
        /// <param name="listaProprieta">Lista proprietà da aggiornare</param>
        /// <param name="warnings">Error list</param>
        /// <param name="version">Version to assign to changed items</param>
        /// <returns>True if something changed</returns>
        private bool GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo AllArt, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, ref int warnings, int version)
        {

            // ret is never changed, so a property cancelled in the first loop always sets update.
            bool ret = true;
            var ProprietaDB = AllArt.Proprieta; //Proprietà find in DB
            var update = false;
            try
            {
                //To delete case
                foreach (ProprietaIstanzaAllacciamentoArticolo p in ProprietaDB)
                {
                    // A stored property whose Proprieta id is absent from the new list is marked
                    // Cancellato. Its version is its own LastUpdateVersion plus 1, not the version
                    // argument, and stays null if it was null.
                    if (!listaProprieta.Select(a => a.Proprieta.Id).Contains(p.Proprieta.Id))
                    {
                        p.Status = Stato.Cancellato;
                        update = update || ret;
                        p.LastUpdateVersion = (p.LastUpdateVersion != null) ? p.LastUpdateVersion + 1 : null;
                        de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                    }
                    else
                    {
                        foreach (ProprietaIstanzaAllacciamentoArticolo p2 in listaProprieta)
                        {
                            // Stored and new instances are paired by InternalName. Every value
                            // field is copied over, and the instance is stamped with version and
                            // queued once update is true.
                            if (p.Proprieta.InternalName.Equals(p2.Proprieta.InternalName))
                            {
                                update = update || p.ValueType != p2.ValueType;
                                p.ValueType = p2.ValueType;
                                update = update || p.DblValue != p2.DblValue;
                                p.DblValue = p2.DblValue;
                                update = update || p.IntValue != p2.IntValue;
                                p.IntValue = p2.IntValue;
                                update = update || p.DateValue != p2.DateValue;
                                p.DateValue = p2.DateValue;
                                update = update || p.Proprieta != p2.Proprieta;
                                p.Proprieta = p2.Proprieta;
                                update = update || p.StrValue != p2.StrValue;
                                p.StrValue = p2.StrValue;

                                if (update)
                                {
                                    p.LastUpdateVersion = version;
                                    de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                                }
                            }
                        }
                    }
                }

                //new Case
                foreach (ProprietaIstanzaAllacciamentoArticolo prop in listaProprieta)
                {
                    // A property new to this link always reports a change, but it is linked and
                    // queued only when the value matching its ValueType is non-null.
                    // GetListaProprietaAllacciamento fills only DblValue or StrValue, so a TypeInt
                    // or TypeDate property from it is never added here.
                    if (!ProprietaDB.Select(a => a.Proprieta.Id).Contains(prop.Proprieta.Id)) //Name is not in DB, i create a new one
                    {
                        update = true;
                        if (prop.ValueType == ValueTypes.TypeInt && prop.IntValue != null)
                        {
                            prop.AllacciamentoArticolo = AllArt;
                            prop.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(prop);
                        }
                        else if (prop.ValueType == ValueTypes.TypeDouble && prop.DblValue != null)
                        {
                            prop.AllacciamentoArticolo = AllArt;
                            prop.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(prop);
                        }
                        else if (prop.ValueType == ValueTypes.TypeDate && prop.DateValue != null)
                        {
                            prop.AllacciamentoArticolo = AllArt;
                            prop.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(prop);
                        }
                        else if (prop.ValueType == ValueTypes.TypeString && prop.StrValue != null)
                        {
                            prop.AllacciamentoArticolo = AllArt;
                            prop.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(prop);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "Import products connections",
                    ErrorID = 5400,
                    ErrorMessage = ex.Message
                }.WriteToLog();
                // On any exception the method reports no change and adds a warning.
                update = false;
                warnings++;
            }


            return update;
        }


        /// <summary>
        /// Get data from row
        /// </summary>
        /// <param name="dr">Items</param>
        /// <param name="tipo">Tipo</param>
        /// <param name="ValoriLocalizzati">Values</param>
        /// <param name="warnings">Error number</param>
        /// <param name="Height">Height value</param>
        /// <returns>Items creation</returns>

        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento(System.Data.DataRow dr, string tipo, Dictionary<string, string> ValoriLocalizzati, ref int warnings, ref double Height)
        {
            // The connection must already be in de.Allacciamento.Lista. This throw is outside the
            // method's try block, so it reaches ImportConnectionData, which logs it and returns
            // null.
            Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice == tipo).FirstOrDefault();
            if (All == null)
                throw new Exception(string.Format("Error find connection with Codice = '{0}'", tipo));
            List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta = new List<ProprietaIstanzaAllacciamentoArticolo>();

            try
            {
                // Only property types attached to the connection's type are considered. Each must
                // resolve to a Proprieta in de.Proprieta.Lista, or the catch discards the whole
                // list.
                IEnumerable<ProprietaTipoAllacciamento> pt = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id);
                if (pt != null && pt.Count() > 0)
                {
                    foreach (ProprietaTipoAllacciamento pta in pt.ToList())
                    {
                        Proprieta p = de.Proprieta.Lista.Where(p => p.Id == pta.Proprieta.Id).FirstOrDefault();
                        if (p == null)
                            throw new Exception(string.Format("Error find prop with Id = '{0}'", pta.Proprieta.Id));

                        // Properties with an empty InternalName are skipped.
                        if (p.InternalName == "") continue;

                        Double? value = null;
                        ValoreLocalizzato val = null;
                        string s;

                        // The upper-cased InternalName chooses the source. FREQUENCY, PHASE and
                        // VOLTAGE become localized string values, POWER and HEIGHT become doubles,
                        // and the other listed names produce an instance with no value. Any
                        // unlisted name is left out of the list.
                        switch (p.InternalName.ToUpper())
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
                                // tipo is ELE1 or ELE3 on every call from ImportConnectionData, so
                                // these guards pass.
                                if (tipo == "ELE1" || tipo == "ELE3")
                                    val = AddValoreLocalizzato(GetValue(dr, "Hertz variante"));
                                break;
                            case "HEAVY":
                                break;
                            case "HEIGHT":
                                // Height is always stored as the parsed value of "0".
                                s = "0";
                                value = StringToDouble(s);
                                break;
                            case "MAX_PRESSURE":
                                break;
                            case "MINIMUM_PRESSURE":
                                break;
                            case "NOMINAL_PRESSURE":
                                break;
                            case "PHASE":
                                val = AddValoreLocalizzato(GetValue(dr, "Phase variante"));
                                break;
                            case "POWER":
                                if (tipo == "ELE1" || tipo == "ELE3")
                                    value = StringToDouble(GetValue(dr, "Watt variante"));
                                break;
                            case "PRESSURE_LOSS":
                                break;
                            case "TEMPERATURE":
                                break;
                            case "TYPE":
                                break;
                            case "VOLTAGE":
                                val = AddValoreLocalizzato(GetValue(dr, "Volt variante"));
                                break;
                            default:
                                continue;
                        }

                        // Each instance is created unlinked, with AllacciamentoArticolo null and a
                        // fresh Id. ImportConnectionData or the comparison helper links it to the
                        // article's connection.
                        listaProprieta.Add(new ProprietaIstanzaAllacciamentoArticolo()
                        {
                            ValueType = p.ValueType,
                            DblValue = value,
                            IntValue = null,
                            DateValue = null,
                            Proprieta = p,
                            StrValue = val,
                            AllacciamentoArticolo = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "CreaateConnectionTable - Proprieta",
                    RowNumber = 0,
                    ErrorMessage = ex.Message
                }.WriteToLog();
                warnings++;
                // On any failure the partial list is cleared, so callers receive either the full
                // list or an empty one.
                listaProprieta.Clear();
            }

            return listaProprieta;
        }

        /// <summary>
        /// Import single value field
        /// </summary>
        /// <param name="dr">Item</param>
        /// <param name="colonna">Column name</param>
        /// <returns>String value</returns>
        /// 
        private string GetValue(System.Data.DataRow dr, string colonna)
        {
            string value = "";
            // The DataRow indexer throws for an unknown column. For an empty cell it returns
            // DBNull.Value rather than null, and DBNull converts to "".
            var d = dr[colonna];

            {
                if (d != null)
                {
                    switch (colonna)
                    {
                        case "Volt variante":
                            // Unit suffixes are removed: "230V" gives "230", and "50Hz" gives "50"
                            // in the case below.
                            value = d.ToString().Replace("V", "");
                            break;
                        case "Phase variante":
                            value = d.ToString();
                            break;
                        case "Hertz variante":
                            value = d.ToString().Replace("Hz", "");
                            break;
                        // Watts are converted to kilowatts: "1500" gives 1.5, printed with the
                        // current culture. Text that double.Parse rejects, including an empty
                        // cell, throws; GetListaProprietaAllacciamento catches this and returns an
                        // empty list.
                        case "Watt variante":
                            var s = d.ToString();
                            var ds = double.Parse(s);
                            var dConvertWatt = ds / 1000;
                            value = dConvertWatt.ToString();
                            break;
                        // Any other column yields "".
                        default:
                            value = "";
                            break;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Create data structure for navigation
        /// </summary>
        /// <param name="products">Products to insert</param>
        /// <param name="db">Database context</param>
        /// <param name="brand">Brand</param>
        /// <param name="ThreadID">Thread id for any error</param>
        /// <returns>0 or 2</returns>
        internal int CreateNavigationTable(System.Data.DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            int warnings = 0;
            try
            {
                var parentBrandDesc = "";
                if (brand.Parent != null)
                    parentBrandDesc = brand.Parent.Descrizione;

                // Reuses the brand's navigation root when one exists and creates it otherwise.
                // Either way it takes the brand's current LastUpdateVersion, not the next one as
                // articles do, and is queued.
                var nt = db.NavigazioniTestate.Include(n => n.Brand).Where(n => n.Brand.Id == brand.Id).AsNoTracking().FirstOrDefault();
                if (nt == null)
                    nt = new NavigazioneTestata() { Id = Guid.NewGuid(), Brand = brand, LastUpdateVersion = brand.LastUpdateVersion };
                nt.LastUpdateVersion = brand.LastUpdateVersion;
                de.NavigazioneTestata.Lista.Add(nt);

                int depth = 0;
                var row = products.Select();
                // Top-level groups use "Linea" upper-cased with trailing spaces trimmed, so "Forni
                // " and "FORNI" fall into one branch.
                var lineGroups = row.GroupBy(b => b.Field<string>("Linea").ToUpper().TrimEnd(' '));
                // Articles are keyed by Codice; only this brand's articles already in the database
                // can be attached to leaves.
                var artsDB = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).Distinct().AsNoTracking().ToDictionary(a => a.Codice, a => a);

                // The recursion starts at depth 0 with no parent and no previous sibling.
                CreaStrutturaNavigazione(lineGroups, depth, de, nt, artsDB, null, null, ref warnings, ThreadID);
            }
            catch (Exception ex)
            {
                warnings++;
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "Create navigation tree", ErrorID = 5964, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "Create navigation tree", ErrorID = 5964, ErrorMessage = ex.Message }.WriteToLog();
            }

            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Create tree structure of category
        /// </summary>
        /// <param name="products">Products to add</param>
        /// <param name="depth">Actual level</param>
        /// <param name="de">Excange data manager</param>
        /// <param name="nt">Root object</param>
        /// <param name="artsDB">Articles</param>
        /// <param name="Parent">Parent</param>
        /// <param name="next">Previous branch</param>
        /// <param name="warnings">Reference error count</param>
        /// <param name="ThreadId">Thread id for any error logging</param>
        private void CreaStrutturaNavigazione(IEnumerable<IGrouping<string, System.Data.DataRow>> products, int depth, DataExchange de, NavigazioneTestata nt, IDictionary<string, Articolo> artsDB, Navigazione Parent, Navigazione next, ref int warnings, Guid? ThreadId)
        {
            try
            {
                var colonna = "";
                colonna = GetColumnName(depth);
                // Groups are handled last to first, and each new branch takes the previous one as
                // Next, so the chain reads in file order. Groups A, B, C build C (Next null), then
                // B (Next C), then A (Next B).
                var productsReversed = products.Reverse();


                foreach (var prod in productsReversed)
                {
                    Navigazione nv = null;
                    // AddRamo returns null when it finds an existing entry with the same parent
                    // and Next. In that case nothing is queued and the following sibling starts
                    // with Next null.
                    next = AddRamo(Parent, next, nt, prod.FirstOrDefault(), ref warnings, depth);
                    if (next != null)
                        de.Navigazione.Lista.Add(next);
                    // Depth 3 ("1 Rif Famiglia") is the leaf level. Its rows that have a code
                    // become article nodes under the branch just built.
                    if (depth == 3) //Work only at last level
                    {
                        var ArtsInFamily = prod.Where(o => !String.IsNullOrEmpty(o.Field<String>("Codice variante"))).ToList();
                        nv = InsertNavigationArticles(ArtsInFamily, artsDB, de, next, nt, ref warnings);
                    }


                    // Above the leaf level the group's rows are regrouped by the next column,
                    // upper-cased and trimmed, and the new branch becomes their parent. The child
                    // level starts its own Next chain from nv, which is null at these depths.
                    if (depth < 3)
                    {
                        var colonnaSucc = GetColumnName(depth + 1);
                        var subGroups = prod.ToList().GroupBy(r => r.Field<string>(colonnaSucc).ToUpper().TrimEnd(' '));
                        CreaStrutturaNavigazione(subGroups, depth + 1, de, nt, artsDB, next, nv, ref warnings, ThreadId);
                    }

                }
            }
            catch (Exception ex)
            {
                // A failure is logged and counted. It ends only the remaining siblings of this
                // level, and the caller's loop goes on.
                warnings++;
                if (ThreadId != null)
                    new DataExchangeWriteLog(ThreadId) { ProcessName = "Create navigation tree", ErrorID = 5965, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "Create navigation tree", ErrorID = 5965, ErrorMessage = ex.Message }.WriteToLog();
            }
        }

        /// <summary>
        /// Insert row if not already exist
        /// </summary>
        /// <param name="padre">Parent</param>
        /// <param name="next">Previous branch</param>
        /// <param name="nt">Root</param>
        /// <param name="Ramo">Items</param>
        /// <param name="warnings">Error count</param>
        /// <param name="depth">Depth</param>
        /// <returns>Navigazione item too add in db</returns>
        private Navigazione AddRamo(Navigazione padre, Navigazione next, NavigazioneTestata nt, System.Data.DataRow Ramo, ref int warnings, int depth)
        {
            Navigazione radix = null;

            try
            {
                // Looks for an entry in de.Navigazione.Lista with the same parent and the same
                // Next, where each pair is either both null or has equal Ids.
                var a = de.Navigazione.Lista.Where(a => (a.Parent == null && padre == null || a.Parent != null && padre != null && a.Parent.Id == padre.Id) && (a.Next == null && next == null || a.Next != null && next != null && a.Next.Id == next.Id)).FirstOrDefault();
                if (a == null) //Branch not found in exchange list
                {
                    // A branch is backed by an Articolo of type Sezione that carries the root's
                    // version. Its descriptions come from the first row of the group.
                    Articolo art = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand = de.Brand,
                        LastUpdateVersion = nt.LastUpdateVersion
                    };
                    de.Articolo.Lista.Add(art);

                    CreateBranchDescription(Ramo, art, ref warnings, depth);
                    // The new node is returned for the caller to queue, not added here.
                    radix = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = art,
                        Parent = padre,
                        Next = next
                    };
                }
            }
            catch (Exception ex)
            {
                warnings++;
                new DataExchangeWriteLog
                {
                    ProcessName = "AddRamo",
                    ErrorMessage = ex.Message,
                    ErrorID = 5966
                }.WriteToLog();
                // On failure no branch is returned and a warning is counted.
                return null;
            }

            return radix;
        }

        /// <summary>
        /// Insert articol navigation
        /// </summary>
        /// <param name="Articoli">List of item to insert</param>
        /// <param name="artsDB">Articoli list</param>
        /// <param name="de">Export data manager</param>
        /// <param name="Parent">Parent</param>
        /// <param name="nt">Root</param>
        /// <param name="warnings">Error count</param>
        /// <returns>Item added to navigation tree</returns>
        private Navigazione InsertNavigationArticles(List<System.Data.DataRow> Articoli, IDictionary<string, Articolo> artsDB, DataExchange de, Navigazione Parent, NavigazioneTestata nt, ref int warnings)
        {
            Navigazione radix = null;
            try
            {
                // Each coded row becomes a node chained to the one before. Rows r1, r2, r3 give n1
                // (Next null), n2 (Next n1) and n3 (Next n2), and n3 is returned.
                foreach (var r in Articoli)
                {
                    var Codice = r.Field<string>("Codice variante");
                    if (string.IsNullOrWhiteSpace(Codice))
                        continue;
                    else
                        Codice = Codice.TrimEnd(' ');


                    Articolo Art = null;
                    // A code missing from artsDB leaves Articolo null on the node.
                    artsDB.TryGetValue(Codice, out Art);

                    radix = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = Art,
                        Parent = Parent,
                        Next = radix,
                        LastUpdateVersion = nt.LastUpdateVersion

                    };
                    de.Navigazione.Lista.Add(radix);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "InsertNavigationArticles",
                    RowNumber = -1,
                    ErrorMessage = ex.Message,
                    ErrorID = 5970
                }.WriteToLog();
                // A failure keeps the nodes queued so far and returns the last one built.
                warnings++;
            }
            return radix;
        }

        /// <summary>
        /// Info to get specific Column name
        /// </summary>
        /// <param name="depth">Depth level</param>
        /// <returns>Column name</returns>
        private string GetColumnName(int depth)
        {
            string colonna = "";
            // Maps tree depth to its grouping column for depths 0 to 3; any other depth gives "".
            switch (depth)
            {
                case 0:
                    colonna = "Linea";
                    break;

                case 1:
                    colonna = "Gruppo";
                    break;

                case 2:
                    colonna = "Famiglia";
                    break;

                case 3:
                    colonna = "1 Rif Famiglia";
                    break;
            }
            return colonna;
        }

        /// <summary>
        /// Create description for navigation
        /// </summary>
        /// <param name="Ramo">Product</param>
        /// <param name="art">Card</param>
        /// <param name="warnings">Error #</param>
        /// <param name="depth">Depth</param>
        private void CreateBranchDescription(System.Data.DataRow Ramo, Articolo art, ref int warnings, int depth)
        {
            try
            {
                var colonna = "";
                // Uses the same depth-to-column map as GetColumnName.
                switch (depth)
                {
                    case 0:
                        colonna = "Linea";
                        break;

                    case 1:
                        colonna = "Gruppo";
                        break;

                    case 2:
                        colonna = "Famiglia";
                        break;

                    case 3:
                        colonna = "1 Rif Famiglia";
                        break;
                }
                // Writes one short description per language code. Linea and Gruppo give the same
                // text to every language, while the deeper columns read their language suffix.
                // Only non-empty texts are queued.
                foreach (var lingueCodeForThisEntry in lingueSPecial)
                {
                    foreach (var langCode in lingueCodeForThisEntry.Value) //Loop per ogni codice lingua
                    {
                        var Lingua = de.Lingua.Lista.FirstOrDefault(l => l.DescrizioneBreve == langCode);
                        var d = GetDescrizione(TipoDescrizione.Navigazione, Ramo, lingueCodeForThisEntry.Key, colonna);

                        ArticoloDescrizione descr = new ArticoloDescrizione()
                        {
                            DescrizBreve = d,
                            Status = art.Status,
                            Dataupdate = DateTime.UtcNow,
                            RifLanguage = Lingua,
                            RifArticolo = art,
                            Id = Guid.NewGuid()
                        };

                        // The description carries the branch article's version.
                        descr.LastUpdateVersion = art.LastUpdateVersion;
                        if (!descr.DescrizBreve.Equals(""))
                            de.ArticoloDescrizione.Lista.Add(descr);
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "CreateBranchDescription",
                    ErrorMessage = ex.Message,
                    ErrorID = 5968
                }.WriteToLog();
                warnings++;
            }
        }

        /// <summary>
        /// Create Listino List
        /// </summary>
        /// <param name="prices">Prices table</param>
        /// <param name="db">Database context</param>
        /// <param name="brand">Brand object</param>
        /// <param name="ThreadID">Thread id</param>
        /// <param name="Listini">Listini list</param>
        internal void CreatePriceListTable(System.Data.DataTable prices, IQuoteContext db, Brand brand, Guid? ThreadID, ref List<String> Listini)
        {
            int warnings = 0;
            try
            {
                var parentBrandDesc = "";
                if (brand.Parent != null)
                    parentBrandDesc = brand.Parent.Descrizione;

                if (brand == null)
                {
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "SearchBrand",
                        RowNumber = -1,
                        ErrorMessage = string.Format("No brand found with name: {0}", brand.Descrizione)
                    }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession($@"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
                }
                // The price list is tied to the brand's stored navigation root. When none is found
                // this is logged and nt stays null.
                NavigazioneTestata nt = db.NavigazioniTestate.AsNoTracking().Where(n => n.Brand.Id == brand.Id).FirstOrDefault();

                if (nt == null)
                {
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "SearchNavigazione",
                        RowNumber = -1,
                        ErrorMessage = string.Format("No Navigation found with BrandID: {0}", brand.Id)
                    }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession($@"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
                }
                List<String> Fogli = new List<String>();

                // A single sheet name, which also becomes the list description.
                Fogli = new List<String> { "Brirevio Euro Pricelist" };

                // The brand's articles are loaded once as a list and shared by every sheet.
                var artsDB = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToList();
                foreach (var foglio in Fogli)
                {
                    //Creo listini per tutti i diversi fogli individuati
                    CreaListino(prices, artsDB, brand, ref Listini, foglio, nt, db);
                }

                // A fresh price-list exchange is created before GeneraListinoZero is called, and
                // its returned file name is added to Listini when it is not empty.
                de = new DataExchange(DataExchangeType.PriceList);
                var obj = new DataExchangeListsImport();
                var fileNameListinoZero = obj.GeneraListinoZero(brand, false, de, db, "Brirevio Zero Pricelist");
                if (!String.IsNullOrEmpty(fileNameListinoZero))
                    Listini.Add(fileNameListinoZero);

                new DataExchangeWriteLog().WriteNewSession($@"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
            }
            catch (Exception ex)
            {
                // Failures are logged; callers learn the outcome only through the files added to
                // Listini.
                new DataExchangeWriteLog()
                {
                    ProcessName = "Import products connections",
                    ErrorID = 5971,
                    ErrorMessage = ex.Message

                }.WriteToLog();
                warnings++;
            }
        }

        private void CreaListino(System.Data.DataTable prices, List<Articolo> Arts, Brand brand, ref List<String> Listini, string NomeListino, NavigazioneTestata nt, IQuoteContext db)
        {
            // Looks up the currency first by the symbol "€" and then by "EUR", the code
            // getCurrencySign returns for it. If neither exists the problem is logged and the list
            // carries a null Valuta.
            string sigla = @"€";
            // Replaces the de field with a new PriceList exchange; every de access from here on
            // uses this instance.
            de = new DataExchange(DataExchangeType.PriceList);
            Valuta val = null;
            val = db.Valute.AsNoTracking().Where(n => n.Sigla == sigla).FirstOrDefault();

            if (val == null)
            {
                sigla = getCurrencySign(sigla);
                val = db.Valute.AsNoTracking().Where(n => n.Sigla == sigla).FirstOrDefault();
            }

            if (val == null)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "SearchValuta",
                    RowNumber = -1,
                    ErrorMessage = string.Format("No Valuta found with name: {0}", sigla)
                }.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession($@"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
            }


            string ListName = @$"{NomeListino}";
            // The list is identified by its description together with the brand id.
            Listino lis = db.Listini.Include(li => li.RifIdBrand).Include(li => li.Albero).Include(li => li.Valuta).AsNoTracking().Where(n => n.Descrizione == ListName && n.RifIdBrand_Id == brand.Id).FirstOrDefault();
            bool update = false;
            if (lis == null)
            {
                lis = new Listino() { Id = Guid.NewGuid() };
                lis.Albero = nt;
                lis.Descrizione = ListName;
                lis.RifIdBrand = brand;
                lis.TipoListino = TipoListino.Prezzo;
                lis.DataValidita = null;
                lis.Valuta = val;
                lis.Dataupdate = DateTime.UtcNow;
                lis.Status = Stato.Attivo;
                // Price lists and prices carry the brand's current version, not version + 1.
                lis.LastUpdateVersion = brand.LastUpdateVersion;
                de.Listino.Lista.Add(lis);
            }
            else
            {
                // Albero, type, validity date and currency decide whether the existing list is
                // queued. Brand, update time and status are set without being compared.
                update |= lis.Albero.Id != nt.Id;
                lis.Albero = nt;
                update |= lis.TipoListino != TipoListino.Prezzo;
                lis.TipoListino = TipoListino.Prezzo;
                lis.RifIdBrand = brand;
                update |= lis.DataValidita != null;
                lis.DataValidita = null;
                update |= lis.Valuta != val;
                lis.Valuta = val;
                lis.Dataupdate = DateTime.UtcNow;
                lis.Status = Stato.Attivo;
                if (update)
                {
                    lis.LastUpdateVersion = brand.LastUpdateVersion;
                    de.Listino.Lista.Add(lis);
                }
            }
            int counter = 0;
            foreach (System.Data.DataRow row in prices.Rows)
            {
                try
                {
                    counter++;
                    // A null code throws at TrimEnd and is logged with the row number. Codes not
                    // in the brand's article list are skipped silently.
                    string CodiceArticolo = row.Field<string>("Codice variante");
                    CodiceArticolo = CodiceArticolo.TrimEnd(' ');

                    var ArtPadre = Arts.Where(a => a.Codice == CodiceArticolo).FirstOrDefault();
                    if (ArtPadre == null)
                    {
                        continue;
                    }

                    update = false;
                    // An article whose price is already queued in this exchange is skipped. Once a
                    // row queues a price, later rows for the same code are ignored.
                    if (de.PrezzoListino.Lista.Any(l => l.Articolo.Id == ArtPadre.Id))
                    {
                        continue;
                    }

                    // The stored price is found by article code and list id.
                    var Prezzo = db.PrezziListini.Include(a => a.Articolo).Include(l => l.Listino).AsNoTracking().Where(p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id).FirstOrDefault();
                    if (Prezzo == null)
                    {
                        Prezzo = new PrezzoListino()
                        {
                            Articolo = ArtPadre,
                            Listino = lis,
                            Prezzo = StringToDouble(row.Field<string>("Prezzo variante")),
                            Id = Guid.NewGuid()
                        };
                        Prezzo.LastUpdateVersion = brand.LastUpdateVersion;
                        de.PrezzoListino.Lista.Add(Prezzo);
                    }
                    else
                    {
                        // An existing price is queued when the amount differs or when it was not
                        // Attivo. It is set to Attivo either way.
                        update |= Prezzo.Prezzo != StringToDouble(row.Field<string>("Prezzo variante"));
                        Prezzo.Prezzo = StringToDouble(row.Field<string>("Prezzo variante"));
                        update |= Prezzo.Status != Stato.Attivo;
                        Prezzo.Status = Stato.Attivo;
                        if (update)
                        {
                            Prezzo.LastUpdateVersion = brand.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(Prezzo);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Row failures are logged with counter but are not counted as warnings.
                    new DataExchangeWriteLog()
                    {
                        ErrorID = 5972,
                        ProcessName = "CreatePriceListTable",
                        RowNumber = counter,
                        ErrorMessage = ex.Message
                    }.WriteToLog();
                }
            }

            // A file is written only when the list or a price was queued. Example: brand version 8
            // names it "<list id>_7_8.iql" under LibPath/Db/<LibraryFolder>, and the path is then
            // added to Listini.
            if (de.Listino.Lista.Count > 0 || de.PrezzoListino.Lista.Count > 0)
            {
                var exportName = string.Format("{0}_{1}_{2}", lis.Id, brand.LastUpdateVersion - 1, brand.LastUpdateVersion);
                var path = string.Format(@"{0}/Db/{1}/{2}.iql", IQuoteContext.LibPath, brand.LibraryFolder, exportName);
                de.WriteXml(path, false, "", "", ListName);
                Listini.Add(path);
            }
        }

        private string getCurrencySign(string symbol)
        {
            string valutaSigla = "EUR";

            // Maps a symbol to its ISO 4217 code: "€" and "EURO" give EUR, "$" gives USD, "£"
            // gives GBP and "A$" gives AUD. Any other input falls back to EUR.
            switch (symbol)
            {
                case "€":
                case "EURO":
                    valutaSigla = "EUR";
                    break;
                case "$":
                    valutaSigla = "USD";
                    break;
                case "£":
                    valutaSigla = "GBP";
                    break;
                case "A$":
                    valutaSigla = "AUD";
                    break;

            }

            return valutaSigla;
        }
    }
}
