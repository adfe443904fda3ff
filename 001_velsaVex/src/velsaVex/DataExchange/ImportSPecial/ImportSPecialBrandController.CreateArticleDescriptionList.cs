/*
 * Builds article-description changes for one brand from two imported tables, and returns 0 when no
 * error was counted or 2 otherwise. The product table is read row by row. Each row's code is
 * matched to an article of the brand, and each language column group yields a new or changed short
 * and long description. Descriptions in languages a product no longer supplies are marked
 * Cancellato once that product's rows are done. The attachment table is then read for data-sheet
 * rows, whose URL file name is stored as Filetechnics per language, reusing descriptions the first
 * pass already put in de.ArticoloDescrizione.Lista. Every new or changed description is added to
 * that list and stamped with the brand's LastUpdateVersion plus one, and nothing is saved to db in
 * this method.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;

namespace velsaVex.DataExchange.ImportSPecial {
    internal partial class ImportSPecialBrandController : DataExchangeBaseController {

        /// <summary>
        /// Per-row failures are logged with the row counter and counted, so one bad row does not
        /// stop the others. ThreadID may be null: in the main path the thread-scoped logs are then
        /// skipped, and each message is still written through the parameterless log.
        /// </summary>
        internal int CreateArticleDescriptionList(DataTable products, DataTable productAttachments, IQuoteContext db, Brand brand, Guid? ThreadID) {

            // Without a brand or a context nothing can be looked up, so the run is reported as a
            // complete start/error/end block and ends with the failure code 2 before any work.
            if ((brand == null) || (db == null) ) {

                // Unlike in the main path, the thread-scoped copies here are written even when
                // ThreadID is null.
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand?.Descrizione == null ? "NULL" : brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5158, ErrorMessage = "Brand is null: " + (brand == null) + "IQuoteContext is null" + (db == null) }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();

                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand?.Descrizione == null ? "NULL" : brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5158, ErrorMessage = "Brand is null: " + (brand == null) + "IQuoteContext is null" + (db == null) }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();

                return 2;
            }

            // Only whether this is zero matters at the end, since any count above zero is reported
            // as 2.
            int errorCount = 0;

            try {
                if (ThreadID.HasValue) new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();

                ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Descriptions: " + brand.Descrizione + "...");

                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
                // This brand's articles of type Articolo are loaded once, untracked and keyed by
                // Codice. ToDictionary throws if two articles share a code, and the outer catch
                // turns that into the result 2 before any row is processed.
                var articoli = db.Articoli.AsNoTracking().Where(a => a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).ToDictionary(a => a.Codice, a => a);
                // i counts rows across both passes, so row numbers in attachment-pass logs
                // continue after the last product row instead of restarting at 1.
                int i = 0;

                // lstCulture holds the language IDs written or confirmed for the article in
                // ArtCorr. Any stored description of that article whose language is missing from
                // it gets cancelled.
                var lstCulture = new List<Guid>();
                // ArtCorr is the article of the current run of consecutive rows, while Art is the
                // article of the row being read.
                Articolo ArtCorr = null;
                Articolo Art = null;
                bool ToInsert = false;

                foreach (DataRow r in products.Rows) {
                    try {
                        i += 1;
                        ToInsert= false;

                        // Codes are cut to 50 characters, so a 60-character code is matched by its
                        // first 50. A null Code cell throws here and is counted as a row error.
                        string codice = r.Field<string>("Code").Length > 50 ? r.Field<string>("Code").Substring(0, 50) : r.Field<string>("Code");
                        if (codice == "") continue;

                        // An article found in de.Articolo.Lista is used before the brand
                        // dictionary. A code found in neither throws, so the row is logged and
                        // counted.
                        Art = de.Articolo.Lista.FirstOrDefault(a => a.Codice == codice);
                        if (Art == null) {
                          if(!articoli.TryGetValue(codice, out Art)) throw new Exception(string.Format("Article with code {0} not found", codice));
                        }

                        // marco come cancellate le descrizioni nelle lingue non presenti nei dati importati
                        if (ArtCorr != null && ArtCorr != Art) {

                            // Reached only when the article changes between consecutive rows, so
                            // an article's languages are closed off once its run ends. Rows of one
                            // article that are not adjacent start a fresh run and are checked on
                            // their own. Only stored descriptions with a non-empty short text are
                            // considered.
                            var ArticoloDescrizioni = db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).AsNoTracking().Where(a => a.RifArticolo.Id == ArtCorr.Id && !string.IsNullOrEmpty(a.DescrizBreve)).ToList();
                            foreach (var oArticoloDescrizioni in ArticoloDescrizioni) {
                                if (!lstCulture.Contains(oArticoloDescrizioni.RifLanguage.Id)) {
                                    // The version is the brand's LastUpdateVersion plus one, or
                                    // null when the brand has none; for example, 7 gives 8.
                                    oArticoloDescrizioni.LastUpdateVersion = brand.LastUpdateVersion == null ? null : brand.LastUpdateVersion + 1;
                                    oArticoloDescrizioni.Status = Stato.Cancellato;
                                    de.ArticoloDescrizione.Lista.Add(oArticoloDescrizioni);
                                }
                            }
                            // Inizializzo le liste
                            ArtCorr = Art;
                            // Cleared after switching ArtCorr, so the new article starts with an
                            // empty language set.
                            lstCulture.Clear();


                        }



                        // Covers the first matched row, when no previous article exists yet.
                        if (ArtCorr == null) ArtCorr = Art;

                        // lingueSPecial pairs a column suffix with the language codes it feeds, so
                        // one suffix can write the same text to several languages.
                        foreach (var item in lingueSPecial) {
                            string DescrizioneBreve;
                            try {
                                // Field throws when the ShortDescription column for this suffix is
                                // absent, which skips the whole suffix for this row.
                                DescrizioneBreve = r.Field<string>("ShortDescription" + item.Key);
                            } catch {
                                continue;
                            }

                            foreach (var langCode in item.Value) {
                                ToInsert = false;
                                // cerca la lingua di riferimento
                                var Lingua = de.Lingua.Lista.FirstOrDefault(l => l.DescrizioneBreve == langCode);
                                

                                // cerca la descrizione già salvata in db
                                var ArtDescr = db.ArticoliDescrizione.Include(a => a.RifArticolo).Include(a=>a.RifLanguage)
                                    .Where(p => p.RifArticolo.Id == Art.Id && p.RifLanguage.Id == Lingua.Id)
                                    .AsNoTracking()
                                    .FirstOrDefault();
                                // If both texts are blank or whitespace, the row adds nothing for
                                // this language and the language is not put in lstCulture. An
                                // existing description in that language is then cancelled when the
                                // article's run ends.
                                var CampoDescrizBreve = "ShortDescription" + item.Key;
                                var CampoDescrizCompleta = "LongDescription" + item.Key;

                                // Controlla se ci sono descrizioni
                                if (string.IsNullOrWhiteSpace(r.Field<string>(CampoDescrizBreve)) && (string.IsNullOrWhiteSpace(r.Field<string>(CampoDescrizCompleta)))) continue;


                                // The short text is capped at 255 characters, while the long text
                                // is stored as read.
                                string DescrBreve = r.Field<string>("ShortDescription" + item.Key);
                                if (!string.IsNullOrWhiteSpace(DescrBreve)) DescrBreve = DescrBreve.Length > 255 ? DescrBreve.Substring(0, 255) : DescrBreve;


                                // With no stored description for this article and language, a new
                                // one takes the article's status and is added when either text is
                                // non-empty.
                                if (ArtDescr == null) {
                                    ArtDescr = new ArticoloDescrizione {
                                        DescrizBreve = DescrBreve,
                                        DescrizCompleta = r.Field<string>("LongDescription" + item.Key),
                                        Status = Art.Status,
                                        Dataupdate = DateTime.UtcNow,
                                        RifLanguage = Lingua,
                                        RifArticolo = Art,
                                        Id = Guid.NewGuid()
                                    };
                                    // The language is recorded whether or not the new record is
                                    // added, which keeps it out of the end-of-run cancellation.
                                    lstCulture.Add(Lingua.Id);
                                    ArtDescr.LastUpdateVersion = brand.LastUpdateVersion == null ? null : brand.LastUpdateVersion + 1;

                                    // non si accettano descrizioni con tutti i campi vuoti
                                    if (!string.IsNullOrEmpty(ArtDescr.DescrizBreve) || !string.IsNullOrEmpty(ArtDescr.DescrizCompleta))
                                        de.ArticoloDescrizione.Lista.Add(ArtDescr);
                                } else {

                                    // ToInsert gathers changes. A null stored short text counts as
                                    // changed even when the imported one is null too. Stored "Red"
                                    // against imported "Red", with the same long text and status,
                                    // leaves it false. The short text is compared with
                                    // InvariantCulture and the long text with plain Equals.
                                    ToInsert |= !(ArtDescr.DescrizBreve != null && ArtDescr.DescrizBreve.Equals(DescrBreve, StringComparison.InvariantCulture));
                                    ArtDescr.DescrizBreve = DescrBreve;
                                    ToInsert |= !(ArtDescr.DescrizCompleta != null && ArtDescr.DescrizCompleta.Equals(r.Field<string>("LongDescription" + item.Key)));
                                    ArtDescr.DescrizCompleta = r.Field<string>("LongDescription" + item.Key);
                                    ToInsert |= ArtDescr.Status != Art.Status;
                                    ArtDescr.Status = Art.Status;
                                    ArtDescr.Dataupdate = DateTime.UtcNow;
                                    // The language is recorded even when nothing changed, so an
                                    // unchanged description is neither added again nor cancelled.
                                    lstCulture.Add(Lingua.Id);

                                    // Only changed records are stamped with the new version and
                                    // added.
                                    if (ToInsert) {
                                        ArtDescr.LastUpdateVersion = brand.LastUpdateVersion == null ? null : brand.LastUpdateVersion + 1;
                                        de.ArticoloDescrizione.Lista.Add(ArtDescr);
                                    }
                                }
                            }
                        }
                    } catch (Exception tex) {
                        // The row is logged with its counter and counted, and the loop goes on.
                        // ArtCorr and lstCulture keep whatever state the failed row reached.
                        if (ThreadID.HasValue) new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing produtcs descriptions", ErrorID = 5159, RowNumber = i, ErrorMessage = tex.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Importing produtcs descriptions", ErrorID = 5159, RowNumber = i, ErrorMessage = tex.Message }.WriteToLog();
                        errorCount += 1;
                    }
                }
                // The last article's run is never followed by an article change, so its stale
                // languages are cancelled here by the same rule as inside the loop.
                if (ArtCorr != null) {
                    foreach (var oArticoloDescrizioni in db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).AsNoTracking().Where(a => a.RifArticolo.Id == ArtCorr.Id && !string.IsNullOrEmpty(a.DescrizBreve)).ToList()) {
                        if (!lstCulture.Contains(oArticoloDescrizioni.RifLanguage.Id)) {
                            oArticoloDescrizioni.LastUpdateVersion = brand.LastUpdateVersion == null ? null : brand.LastUpdateVersion + 1;
                            oArticoloDescrizioni.Status = Stato.Cancellato;
                            de.ArticoloDescrizione.Lista.Add(oArticoloDescrizioni);
                        }
                    }
                }



                // Attachment columns are named Language plus these suffixes, and each suffix maps
                // to the language codes that receive the data sheet; for example, _ENG feeds EN,
                // en-US and en-GB.
                Dictionary<string, List<string>> lingue = new Dictionary<string, List<string>>() {
                    { "_ENG", new List<string>() { "EN", "en-US", "en-GB" } },
                    { "_ITA", new List<string>() {  "it-IT" } },
                    { "_DEU", new List<string>() {  "de-DE" } },
                    { "_FRA", new List<string>() {  "fr-FR" } },
                    { "_ESP", new List<string>() {  "es-ES" } },
                    { "_RUS_", new List<string>() {  "ru-RU" } },
                    { "_CZ__", new List<string>() {  "cs-CZ" } },
                    { "_GR__", new List<string>() {  "el-GR" } },
                };


                // Only rows whose AttachmentCode is "2" are taken, and each product code is
                // handled once even if it has several such rows.
                var prodotti = productAttachments.AsEnumerable().Where(f => f.Field<string>("AttachmentCode") == "2").Select(f =>f.Field<string>("Code")).Distinct();
                foreach (var CodeProdotto in prodotti) {
                    try {
                        i += 1;
                        ToInsert = false;

                        // Codes are truncated the same way as in the first pass, so both lookups
                        // agree.
                        string CodProdotto = CodeProdotto.Length > 50 ? CodeProdotto.Substring(0, 50) : CodeProdotto;

                        Art = de.Articolo.Lista.Where(a => a.Codice == CodProdotto).FirstOrDefault();
                        if (Art == null) {
                            // A code unknown to both sources is logged and skipped without raising
                            // errorCount, unlike in the first pass.
                            if (!articoli.TryGetValue(CodProdotto, out Art)) {
                                new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing products data sheets", ErrorID = 5160, RowNumber = i, ErrorMessage = string.Format("Error find article with Code = '{0}' for Brand = {1}", CodProdotto, brand.Descrizione) }.WriteToLog();
                                new DataExchangeWriteLog() { ProcessName = "Importing products data sheets", ErrorID = 5160, RowNumber = i, ErrorMessage = string.Format("Error find article with Code = '{0}' for Brand = {1}", CodProdotto, brand.Descrizione) }.WriteToLog();
                                continue;
                            }
                        }


                        foreach (var lang in lingue) {

                            DataRow[] rows;
                            // Controllo se è presente la colonna, altrimenti continuo
                            try {
                                // Columns[name] gives null for an absent column, and the throw
                                // sends that case to the catch, which skips the suffix.
                                var col = productAttachments.Columns[string.Format("Language{0}", lang.Key)];
                                if (col == null) throw new Exception();
                            } catch {
                                continue;
                            }


                            // In the DataTable.Select filter, single quotes are doubled so a code
                            // like AB'12 stays a valid literal. The filter uses the truncated
                            // code, requires the language flag to equal 1, and does not repeat the
                            // AttachmentCode test; only rows[0] is used below.
                            rows = productAttachments.Select(string.Format("Code = '{0}' AND Language{1} = 1", CodProdotto.Replace("'", "''"), lang.Key));
                            // Select returns an empty array when nothing matches, so this language
                            // is skipped for the product.
                            if (rows == null || rows != null && rows.Count() == 0)
                                continue;

                            foreach (var langCode in lang.Value) {
                                ToInsert = false;

                                bool existDescrizione = true;

                                // cerca la lingua di riferimento
                                var Lingua = de.Lingua.Lista.FirstOrDefault(l => l.DescrizioneBreve == langCode);
                                // A description already in de.ArticoloDescrizione.Lista, such as
                                // one added by the first pass, is reused so the data sheet lands
                                // on that same object. Only when none is there is db queried and
                                // existDescrizione cleared.
                                var ArtDescr = de.ArticoloDescrizione.Lista.Where(a => a.RifArticolo.Id == Art.Id && a.RifLanguage.Id == Lingua.Id).FirstOrDefault();
                                if (ArtDescr == null) {
                                    ArtDescr = db.ArticoliDescrizione.Include(a => a.RifArticolo).Include(a=>a.RifLanguage)
                                        .Where(p => p.RifArticolo.Id == Art.Id && p.RifLanguage.Id == Lingua.Id)
                                        .AsNoTracking()
                                        .FirstOrDefault();
                                    existDescrizione = false;
                                }

                                if (ArtDescr == null) {

                                    // A description created here carries no texts, only the
                                    // article, language, status and file name.
                                    ArtDescr = new ArticoloDescrizione() {
                                        RifArticolo = Art,
                                        RifLanguage = Lingua,
                                        Status = Art.Status,
                                        Dataupdate = DateTime.UtcNow,
                                        Id = Guid.NewGuid(),
                                    };

   
                                    var Filetechnics = rows[0].Field<string>("URL");
                                    Filetechnics = string.IsNullOrWhiteSpace(Filetechnics) ? "" : Path.GetFileName(Filetechnics);
                                    ArtDescr.Filetechnics = Filetechnics;
                                    ArtDescr.LastUpdateVersion = brand.LastUpdateVersion == null ? null : brand.LastUpdateVersion + 1;
                                    de.ArticoloDescrizione.Lista.Add(ArtDescr);
                                } else {

                                    var Filetechnics = rows[0].Field<string>("URL");
                                    Filetechnics = string.IsNullOrWhiteSpace(Filetechnics) ? "" : Path.GetFileName(Filetechnics);
                                    ToInsert |= ArtDescr.Filetechnics != Filetechnics;
                                    ArtDescr.Filetechnics = Filetechnics;
                                    ToInsert |= ArtDescr.Status != Art.Status;
                                    ArtDescr.Status = Art.Status;
                                    // The version is stamped even when nothing changed. An object
                                    // already in the list is updated in place.
                                    ArtDescr.LastUpdateVersion = brand.LastUpdateVersion == null ? null : brand.LastUpdateVersion + 1;
                                    // Objects already in the list are not added twice, and a
                                    // db-loaded one is added only when its file name or status
                                    // changed.
                                    if (ToInsert && !existDescrizione) de.ArticoloDescrizione.Lista.Add(ArtDescr);

                                }

                            }


                        }
                    } catch (Exception tex) {
                        // The product code is logged with the running counter and counted, and the
                        // next code is processed.
                        if (ThreadID.HasValue) new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing products data sheets", ErrorID = 5160, RowNumber = i, ErrorMessage = tex.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Importing products data sheets", ErrorID = 5160, RowNumber = i, ErrorMessage = tex.Message }.WriteToLog();
                        errorCount += 1;
                    }
                }




            } catch (Exception ex) {
                // Failures outside the row loops, such as the article load, end both passes early.
                // Descriptions added so far stay in the list.
                if (ThreadID.HasValue) new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing products descriptions", ErrorID = 5178, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Importing products descriptions", ErrorID = 5178, ErrorMessage = ex.Message }.WriteToLog();
                errorCount += 1;
            }
            // The count collapses to a status: any error gives 2, and none gives 0.
            return errorCount>0?2:errorCount;

            
        }


    }

}
