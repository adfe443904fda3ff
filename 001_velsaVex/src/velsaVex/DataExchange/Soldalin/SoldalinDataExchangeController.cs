/*
 * Imports one supplier's spreadsheet data for a brand: articles, descriptions for each language,
 * accessory links, utility connection properties, a three-level navigation tree and price lists.
 * It then copies the brand's delivered CAD, picture, data sheet and Revit files into the library.
 * Each import compares sheet rows with database records read untracked, and adds new or changed
 * entities, stamped with the brand's LastUpdateVersion, to the lists on de. Records the sheet no
 * longer names are marked Cancellato. Later imports look up articles in de.Articolo.Lista before
 * the database, so articles created in the same run are found only if CreateArticleDataTable ran
 * first.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;

namespace velsaVex.DataExchange.Soldalin
{
    /// <summary>
    /// The first four Create methods share one contract: they return 2 when the brand or the
    /// context is null, 1 when any caught row failed, and 0 otherwise. Every failure is logged
    /// twice, once tied to ThreadID and once without it.
    /// </summary>
    internal class SoldalinDataExchangeController : DataExchangeBaseController
    {
        //Articoli
        internal int CreateArticleDataTable(DataTable data, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            // Changed is set only here and never cleared. Its one use is in the presence test of
            // the deletion pass, where it makes esiste true at the first matching row.
            bool Changed = true;

            if (br == null || db == null)
            {
                // On a null brand or context, the START, error and END entries are written once
                // with ThreadID and once without. br?.Descrizione keeps the parameter text from
                // throwing when br itself is null.
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters = (br?.Descrizione == null ? "NULL" : br.Descrizione) + ", Articolo" }.WriteToLog();
                // The flags are concatenated with no separators: br null and db set gives "Brand
                // is null: TrueIQuoteContext is nullFalse".
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleImportTable", ErrorID = 6025, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters = (br?.Descrizione == null ? "NULL" : br.Descrizione) + ", Articolo" }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "CreateArticleImportTable", ErrorID = 6025, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();

                return 2;
            }
            // Status and main progress are reset before the row loop. Nothing here advances the
            // progress again.
            ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Registry: " + br.Descrizione + "...");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters = br.Descrizione }.WriteToLog();
            new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters = br.Descrizione }.WriteToLog();

            // The supplier record is searched in de's Anagrafica list first, then in the database,
            // and is created with a new Id only if both miss. It is added to the list only when no
            // entry there has its Id, so a later call in the same run finds it in the list and
            // reuses it instead of creating another.
            Anagrafica forn = de.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == "Soldalin").FirstOrDefault();
            if (forn == null)
            {
                forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == "Soldalin").FirstOrDefault();
                if (forn == null) forn = new Anagrafica() { Ragionesociale = "Soldalin", Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore };
                if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null) de.Anagrafica.Lista.Add(forn);
            }


            int numErrori = 0;
            // Loads every brand article of type Articolo untracked, keyed by Codice. ToDictionary
            // throws on two articles with the same code or on a null code, and because this is
            // outside the row try the whole method stops before reading any row.
            Dictionary<string, Articolo> arts = (from a in db.Articoli.Include(a => a.RifBrand).Include(a => a.RifFornitore)
            .Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo).AsNoTracking() select a).ToDictionary(a => a.Codice, a => a);
            int row = 0;
            foreach (DataRow prod in data.Rows)
            {
                try
                {
                    // row counts from 1 for the first data row and is the RowNumber written by the
                    // row catch.
                    row++;
                    bool Changed2 = false;
                    // TryGetValue leaves Art null for an unknown code. A null Code cell makes it
                    // throw ArgumentNullException, which the catch logs as a row error.
                    arts.TryGetValue(prod.Field<string>("Code"), out Articolo Art);
                    if (Art == null)
                    {
                        // A new article gets a fresh Id and the brand. The supplier is set further
                        // down, after the sheet values are copied.
                        Art = new Articolo { Id = Guid.NewGuid(), RifBrand = br, RefRevisione = null, RifFornitore = null };
                        Art.Codice = prod.Field<string>("Code");
                        Art.Modello = prod.Field<string>("Model Short Name");
                        Art.Status = Stato.Attivo; ;
                        Art.Dataupdate = DateTime.UtcNow;
                        Art.Type = TipoArticolo.Articolo;
                        Art.Larghezza = StringToDouble(prod.Field<string>("Width"));
                        Art.Profondita = StringToDouble(prod.Field<string>("Depth"));
                        Art.Altezza = StringToDouble(prod.Field<string>("Height"));
                        Art.Peso = StringToDouble(prod.Field<string>("Net Weight"));
                        // Fields with no source column in the sheet are filled with 0 or an empty
                        // string on new articles. The update branch overwrites CodPnc and
                        // KwRefrigerante the same way but does not count them as changes.
                        Art.Volume = 0;
                        Art.KwGas = 0;
                        // Watts are stored as kilowatts: a Watts value read as 2500 gives 2500 /
                        // 1000 = 2.5.
                        Art.KwElettrico = StringToDouble(prod.Field<string>("Watts")) / 1000;
                        Art.KwVapore = 0;
                        Art.LarghezzaImballo = StringToDouble(prod.Field<string>("Crated Width"));
                        Art.ProfonditaImballo = StringToDouble(prod.Field<string>("Crated Depth"));
                        Art.AltezzaImballo = StringToDouble(prod.Field<string>("Crated Height"));
                        Art.PesoImballo = StringToDouble(prod.Field<string>("Gross Weight"));
                        Art.VolumeImballo = 0;
                        Art.CodPnc = "";
                        Art.KwRefrigerante = 0;
                        Art.Filephoto = prod.Field<string>("Photo");
                        Art.Filedwg = prod.Field<string>("CAD (dwg)");
                        Art.FileRfa = prod.Field<string>("BIM Revit (rfa)");
                        Art.RifFornitore = forn;
                        Art.LastUpdateVersion = br.LastUpdateVersion;
                        // New articles are always added to de.Articolo.Lista, already stamped with
                        // br.LastUpdateVersion on the line above.
                        de.Articolo.Lista.Add(Art);
                    }
                    else
                    {
                        // Each Changed2 test reads the stored value before the next line
                        // overwrites it, so a comparison and its assignment must stay in this
                        // order. Art was found by this same code, so this first test is false in
                        // practice.
                        Changed2 |= !Art.Codice.Equals(prod.Field<string>("Code"));
                        Art.Codice = prod.Field<string>("Code");
                        // Equals is called on the stored Modello; when that is null it throws, and
                        // the row is logged as an error and not queued.
                        Changed2 |= !Art.Modello.Equals(prod.Field<string>("Model Short Name"));
                        Art.Modello = prod.Field<string>("Model Short Name"); ;
                        // Every nullable field counts a stored null as a change, whatever the
                        // sheet holds. A status other than Attivo also counts, so a cancelled
                        // article that reappears in the sheet is reactivated and queued.
                        Changed2 |= !Art.Status.HasValue || Art.Status.HasValue && Art.Status != Stato.Attivo;
                        Art.Status = Stato.Attivo;
                        // Dataupdate and Type are rewritten on every run but are not compared. A
                        // row whose tracked values all match leaves Changed2 false and the article
                        // is not queued.
                        Art.Dataupdate = DateTime.UtcNow;
                        Art.Type = TipoArticolo.Articolo;
                        Changed2 |= !Art.Larghezza.HasValue || Art.Larghezza.HasValue && Art.Larghezza != StringToDouble(prod.Field<string>("Width"));
                        Art.Larghezza = StringToDouble(prod.Field<string>("Width"));
                        Changed2 |= !Art.Profondita.HasValue || Art.Profondita.HasValue && Art.Profondita != StringToDouble(prod.Field<string>("Depth"));
                        Art.Profondita = StringToDouble(prod.Field<string>("Depth"));
                        Changed2 |= !Art.Altezza.HasValue || Art.Altezza.HasValue && Art.Altezza != StringToDouble(prod.Field<string>("Height"));
                        Art.Altezza = StringToDouble(prod.Field<string>("Height"));
                        Changed2 |= !Art.Peso.HasValue || Art.Peso.HasValue && Art.Peso != StringToDouble(prod.Field<string>("Net Weight"));
                        Art.Peso = StringToDouble(prod.Field<string>("Net Weight"));
                        // The comparison applies the same /1000 conversion as the assignment, so a
                        // stored 2.5 equals a sheet value of 2500 and is not counted.
                        Changed2 |= !Art.KwElettrico.HasValue || Art.KwElettrico.HasValue && Art.KwElettrico != StringToDouble(prod.Field<string>("Watts")) / 1000;
                        Art.KwElettrico = StringToDouble(prod.Field<string>("Watts")) / 1000;
                        Changed2 |= !Art.LarghezzaImballo.HasValue || Art.LarghezzaImballo.HasValue && Art.LarghezzaImballo != StringToDouble(prod.Field<string>("Crated Width"));
                        Art.LarghezzaImballo = StringToDouble(prod.Field<string>("Crated Width"));
                        Changed2 |= !Art.ProfonditaImballo.HasValue || Art.ProfonditaImballo.HasValue && Art.ProfonditaImballo != StringToDouble(prod.Field<string>("Crated Depth"));
                        Art.ProfonditaImballo = StringToDouble(prod.Field<string>("Crated Depth"));
                        Changed2 |= !Art.AltezzaImballo.HasValue || Art.AltezzaImballo.HasValue && Art.AltezzaImballo != StringToDouble(prod.Field<string>("Crated Height"));
                        Art.AltezzaImballo = StringToDouble(prod.Field<string>("Crated Height"));
                        Changed2 |= !Art.PesoImballo.HasValue || Art.PesoImballo.HasValue && Art.PesoImballo != StringToDouble(prod.Field<string>("Gross Weight"));
                        Art.PesoImballo = StringToDouble(prod.Field<string>("Gross Weight"));
                        Art.CodPnc = "";
                        Art.KwRefrigerante = 0;
                        // A null stored file name is reported as a change when the sheet gives a
                        // file name.
                        Changed2 |= !string.Equals(Art.Filephoto, prod.Field<string>("Photo"));
                        Art.Filephoto = prod.Field<string>("Photo");
                        // string.Equals treats two nulls as equal, so a file column that is empty
                        // both in the sheet and on the article counts as no change. The same test
                        // is repeated for the Revit file.
                        Changed2 |= !string.Equals(Art.Filedwg, prod.Field<string>("CAD (dwg)"));
                        Art.Filedwg = prod.Field<string>("CAD (dwg)");
                        Changed2 |= !string.Equals(Art.FileRfa, prod.Field<string>("BIM Revit (rfa)"));
                        Art.FileRfa = prod.Field<string>("BIM Revit (rfa)");
                        // A supplier change counts only when both references are set and their Ids
                        // differ. An article with no supplier gets forn assigned without being
                        // queued for that reason alone.
                        Changed2 |= Art.RifFornitore != null && forn != null && Art.RifFornitore.Id != forn.Id;
                        Art.RifFornitore = forn;
                        // Only existing articles with at least one counted difference are stamped
                        // with the brand version and queued.
                        if (Changed2)
                        {
                            Art.LastUpdateVersion = br.LastUpdateVersion;
                            de.Articolo.Lista.Add(Art);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failing row is logged with its number and counted, and the loop goes on
                    // with the next row.
                    if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 6026, RowNumber = row, ErrorMessage = ex.Message }.WriteToLog();
                    new DataExchangeWriteLog { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 6026, RowNumber = row, ErrorMessage = ex.Message }.WriteToLog();
                    numErrori++;
                }
            }
            // The deletion pass compares every stored code with every row, so its cost is articles
            // times rows. The continue only moves to the next row, and esiste can only become
            // true, so one match is enough to keep the article.
            foreach (var item in arts)
            {
                bool esiste = false;
                foreach (DataRow prod in data.Rows)
                {
                    if (item.Key.Equals(prod.Field<string>("Code")))
                    {
                        esiste |= Changed;
                        continue;
                    }
                }
                // Any stored code absent from all rows is cancelled and queued, even when it was
                // already Cancellato, so it is stamped with the current version again.
                if (esiste == false)
                {
                    item.Value.Status = Stato.Cancellato;
                    // Deleted articles are stamped with the brand's version, as changed ones are.
                    item.Value.LastUpdateVersion = br.LastUpdateVersion;
                    de.Articolo.Lista.Add(item.Value);
                }
            }
            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            // Returns 0 when no row threw and 1 otherwise, whatever the number of failed rows.
            return numErrori == 0 ? numErrori : 1;
        }

        /// <summary>
        /// Imports short and long descriptions and data sheet names for each language. Every table
        /// in set stands for one language, chosen from its name, and each row is matched to an
        /// article by code. A description is created or updated for that article and language, and
        /// status is copied from the article.
        /// </summary>
        internal int CreateArticleDescriptionDataTable(DataSet set, Brand br, IQuoteContext db, Guid? ThreadID)
        {

            if (br == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (br?.Descrizione == null ? "NULL" : br.Descrizione) + ", Descrizioni, Schede" }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 6027, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() };
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = (br?.Descrizione == null ? "NULL" : br.Descrizione) + ", Descrizioni, Schede" }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 6027, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() };
                new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();

                return 2;
            }
            ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Descriptions: " + br.Descrizione + "...");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
            int numErrori = 0;
            // The dictionary is the database fallback for articles not already in
            // de.Articolo.Lista. Duplicate codes make ToDictionary throw before any table is read.
            Dictionary<string, Articolo> arts = (from a in db.Articoli
            .Where(a => a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo).AsNoTracking() select a).ToDictionary(a => a.Codice, a => a);
            foreach (DataTable table in set.Tables)
            {
                // Tables whose upper-cased name contains _MEX or _EXPORT carry no descriptions for
                // this import and are skipped whole.
                if (table.TableName.ToUpper().Contains("_MEX") || table.TableName.ToUpper().Contains("_EXPORT")) continue;
                int row = 0;
                // Language and column headers default to English. Only the _SPAIN and _FRA tables
                // use translated headers; the other suffixes change just the language code. The
                // checks run in order, so a name containing both _SPAIN and _ITA is read as
                // Spanish.
                string lingua = "EN";
                string codeField = "Code";
                string descrBreveField = "Short Description";
                string descrLungaField = "Description";
                string tecnicalField = "Product Sheet";
                if (table.TableName.ToUpper().Contains("_SPAIN")) { lingua = "es-ES"; codeField = "Código"; descrBreveField = "Descripción corta"; descrLungaField = "Descripción"; tecnicalField = "Ficha técnica"; }
                else if (table.TableName.ToUpper().Contains("_FRA")) { lingua = "fr-FR"; codeField = "Référence"; descrBreveField = "Brève description"; descrLungaField = "Description"; tecnicalField = "Fiche technique"; }
                else if (table.TableName.ToUpper().Contains("_ITA")) lingua = "it-IT";
                else if (table.TableName.ToUpper().Contains("_POR")) lingua = "pt-PT";
                else if (table.TableName.ToUpper().Contains("_UKS")) lingua = "en-GB";
                else if (table.TableName.ToUpper().Contains("_USA")) lingua = "en-US";
                else if (table.TableName.ToUpper().Contains("_SEA")) lingua = "EN1";

                // linguaObj is looked up by DescrizioneBreve in de's language list and stays null
                // when no entry has that code.
                Lingua linguaObj = de.Lingua.Lista.Where(l => l.DescrizioneBreve == lingua).FirstOrDefault();
                foreach (DataRow prod in table.Rows)
                {
                    try
                    {
                        row++;
                        bool Changed = false;
                        // de.Articolo.Lista is searched first so that articles created earlier in
                        // this run, which are not in the database yet, are found. It is a linear
                        // scan for every row.
                        Articolo Art = de.Articolo.Lista.Where(a => a.Codice == prod.Field<string>(codeField)).FirstOrDefault();
                        if (Art == null)
                        {
                            arts.TryGetValue(prod.Field<string>(codeField), out Art);
                            // A code found in neither place is thrown as an exception so that the
                            // catch logs it with the table name and row number.
                            if (Art == null) throw new Exception($"Article with code {prod.Field<string>(codeField)} not found");
                        }
                        // The existing description is looked up untracked by article Id and
                        // language Id, so at most one description per article and language is
                        // updated.
                        ArticoloDescrizione ad = (from p in db.ArticoliDescrizione.Include(a => a.RifArticolo).Include(a => a.RifLanguage).Where(p => p.RifArticolo.Id == Art.Id && p.RifLanguage.Id == linguaObj.Id).AsNoTracking() select p).FirstOrDefault();
                        if (ad == null)
                        {
                            ad = new ArticoloDescrizione()
                            {
                                DescrizBreve = prod.Field<string>(descrBreveField),
                                DescrizCompleta = prod.Field<string>(descrLungaField),
                                Filetechnics = prod.Field<string>(tecnicalField),
                                Status = Art.Status,
                                Dataupdate = DateTime.UtcNow,
                                RifLanguage = linguaObj,
                                RifArticolo = Art,
                                Id = Guid.NewGuid()
                            };
                            ad.LastUpdateVersion = br.LastUpdateVersion;
                            // A new description is queued only when the short or long text is
                            // non-empty. A row with only a data sheet name creates nothing.
                            if (!string.IsNullOrEmpty(ad.DescrizBreve) || !string.IsNullOrEmpty(ad.DescrizCompleta)) de.ArticoloDescrizione.Lista.Add(ad);
                        }
                        else
                        {
                            // The short description is compared ignoring case, the long text and
                            // the sheet name by exact match. A sheet changing only "Oven" to
                            // "OVEN" overwrites the text but does not queue it.
                            Changed |= ad.DescrizBreve == null || !ad.DescrizBreve.Equals(prod.Field<string>(descrBreveField), StringComparison.OrdinalIgnoreCase);
                            ad.DescrizBreve = prod.Field<string>(descrBreveField);
                            Changed |= ad.DescrizCompleta == null || !ad.DescrizCompleta.Equals(prod.Field<string>(descrLungaField));
                            ad.DescrizCompleta = prod.Field<string>(descrLungaField);
                            // A stored null data sheet name always counts as a change, even when
                            // the sheet cell is empty too.
                            Changed |= ad.Filetechnics == null || ad.Filetechnics?.Equals(prod.Field<string>(tecnicalField)) == false;
                            ad.Filetechnics = prod.Field<string>(tecnicalField);
                            // The description follows its article's status, so descriptions of
                            // articles cancelled by the article import become Cancellato here as
                            // well.
                            Changed |= ad.Status != Art.Status;
                            ad.Status = Art.Status;
                            ad.Dataupdate = DateTime.UtcNow;
                            if (Changed)
                            {
                                ad.LastUpdateVersion = br.LastUpdateVersion;
                                de.ArticoloDescrizione.Lista.Add(ad);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The process name in the log carries the table name, so the same row
                        // number can be traced to its language sheet.
                        if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = $"Importing produtcs descriptions {table.TableName}", ErrorID = 6028, RowNumber = row, ErrorMessage = ex.Message }.WriteToLog();
                        new DataExchangeWriteLog { ProcessName = $"Importing produtcs descriptions {table.TableName}", ErrorID = 6028, RowNumber = row, ErrorMessage = ex.Message }.WriteToLog();
                        numErrori++;
                    }
                }
            }
            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            return numErrori == 0 ? numErrori : 1;
        }

        /// <summary>
        /// Rebuilds accessory links. A row's Accessories cell lists article codes separated by
        /// commas, and each code found becomes a link from the row's article to that accessory,
        /// created or reactivated. Links of an article that are not confirmed in its block of rows
        /// are cancelled once processing moves on to another article, and once more for the last
        /// article after the loop.
        /// </summary>
        internal int CreateAccessoryTable(DataTable data, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            if (br == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** START ******", parameters = (br?.Descrizione == null ? "NULL" : br.Descrizione) + ", Accessori" }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateAccessoryTable", ErrorID = 6029, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() };
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** START ******", parameters = (br?.Descrizione == null ? "NULL" : br.Descrizione) + ", Accessori" }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "CreateAccessoryTable", ErrorID = 6029, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() };
                new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** END ******" }.WriteToLog();

                return 2;
            }
            ThreadManagerController.SetThreadStato(ThreadID, "Importing accessories data");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** START ******", parameters = br.Descrizione + ", Accessori" }.WriteToLog();
            new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** START ******", parameters = br.Descrizione + ", Accessori" }.WriteToLog();
            double percUnit = 0;
            int numErrori = 0;
            // Keys are upper-cased to match the upper-cased sheet codes. Two stored codes that
            // differ only in case make ToDictionary throw before the loop.
            Dictionary<string, Articolo> arts = (from a in db.Articoli.Where(a => a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo).AsNoTracking() select a)
            .ToDictionary(a => a.Codice.ToUpper(), a => a);
            //while getting articles, sometime an article is passed with more accessories on different rows
            List<Guid> accessoriInserit = new();
            // ArtCorr is the article whose links are being collected, and accessoriInserit holds
            // the Ids of its links created or confirmed so far. Both are reset together when a row
            // for another article arrives.
            Articolo ArtCorr = null;
            Articolo ArtPadre = null;
            // lastInsert keeps the last code that matched no article, so following rows with the
            // same unknown code are skipped at once.
            string lastInsert = "";
            foreach (DataRow d in data.Rows)
            {
                percUnit = 100 / percUnit;
                string accessoriString = d.Field<string>("Accessories");
                // Rows with an empty Accessories cell are skipped before anything else, so they
                // never trigger the cancellation pass for the previous article.
                if (string.IsNullOrWhiteSpace(accessoriString))
                {
                    continue;
                }
                // Split on commas, then trim and upper-case each entry: " x1 , y2" gives X1 and
                // Y2.
                string[] accessori = accessoriString.Split(',').Select(a => a.Trim().ToUpper()).ToArray();
                // This loop has no try, so any exception raised in it, such as a null Code cell
                // here, ends the method and reaches the caller. numErrori is never incremented in
                // this method.
                string Code = d.Field<string>("Code").ToUpper();
                if (lastInsert.Equals(Code)) continue;
                // Changed stays null for the whole row, so Changed ?? true is true and AllowAddQty
                // below comes to Quantita >= 0.
                bool? Changed = null;

                Articolo ArtTrovato = de.Articolo.Lista.Where(a => a.Codice.Equals(Code)).FirstOrDefault();
                if (ArtTrovato == null)
                {
                    arts.TryGetValue(Code, out ArtTrovato);
                    if (ArtTrovato == null)
                    {
                        lastInsert = Code;
                        continue;
                    }
                }

                ArtPadre = ArtTrovato;
                //questo ci serve per togliere le proprietà degli elementi che non ci sono più, lo faccio solo se ho passato un diverso articolo
                if (ArtCorr != null && ArtCorr != ArtPadre)
                {
                    // All stored links of the previous article are read, including cancelled ones,
                    // and each one not confirmed in its block is cancelled. Rows of one article
                    // must be adjacent: if article A comes back after B, only the links named in
                    // A's latest block survive.
                    List<ArticoloLegameAccessorio> Allart = (from arls in db.ArticoliLegamiAccessori.Include(arls => arls.RifAccessorio).Include(arls => arls.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id).AsNoTracking() select arls).ToList();
                    foreach (ArticoloLegameAccessorio b in Allart)
                        if (!accessoriInserit.Contains(b.Id))
                        {
                            b.Status = Stato.Cancellato;
                            b.LastUpdateVersion = br.LastUpdateVersion;
                            de.ArticoloLegameAccessorio.Lista.Add(b);
                        }
                    ArtCorr = ArtPadre;
                    accessoriInserit.Clear();
                }
                // For the first article found there is nothing to cancel yet, so it only becomes
                // the current one.
                if (ArtCorr == null)
                {
                    ArtCorr = ArtPadre;
                }

                foreach (var acc in accessori)
                {
                    // Accessory codes are looked up in de.Articolo.Lista by exact upper-case match
                    // first. A code found nowhere is skipped silently and not counted as an error.
                    Articolo ArtAccessorio = de.Articolo.Lista.Where(a => a.Codice.Equals(acc)).FirstOrDefault();
                    if (ArtAccessorio == null)
                    {
                        // Accessory codes are trimmed and upper-cased when the list is split.
                        arts.TryGetValue(acc, out ArtAccessorio);
                        if (ArtAccessorio == null)
                        {
                            continue;
                        }
                    }

                    // The stored link for this article and accessory is read untracked, so at most
                    // one link per pair is reused.
                    ArticoloLegameAccessorio AllArt = (from p in db.ArticoliLegamiAccessori.Include(a => a.RifAccessorio).Include(a => a.RifArticolo).Where(p => p.RifArticolo.Id == ArtPadre.Id && p.RifAccessorio.Id == ArtAccessorio.Id).AsNoTracking() select p).FirstOrDefault();
                    bool Changed2 = false;

                    if (AllArt == null)
                    {
                        AllArt = new ArticoloLegameAccessorio
                        {
                            Quantita = 0,
                            Status = Stato.Attivo,
                            Dataupdate = DateTime.UtcNow,
                            RifArticolo = ArtPadre,
                            RifAccessorio = ArtAccessorio,
                            Id = Guid.NewGuid()
                        };
                        // New links always get Quantita 0, so AllowAddQty is true for them.
                        AllArt.AllowAddQty = AllArt.Quantita == 0 || AllArt.Quantita > 0 && (Changed ?? true);
                        // Both created and re-confirmed link Ids go into accessoriInserit, which
                        // is what keeps them out of the cancellation pass.
                        accessoriInserit.Add(AllArt.Id);
                        AllArt.LastUpdateVersion = br.LastUpdateVersion;
                        de.ArticoloLegameAccessorio.Lista.Add(AllArt);
                    }
                    else
                    {
                        // An existing link is queued only when AllowAddQty or status changes.
                        // Quantita is never read from the sheet or changed.
                        Changed2 |= AllArt.AllowAddQty != (AllArt.Quantita == 0 || AllArt.Quantita > 0 && (Changed ?? true));
                        AllArt.AllowAddQty = AllArt.Quantita == 0 || AllArt.Quantita > 0 && (Changed ?? true);
                        Changed2 |= AllArt.Status != Stato.Attivo;
                        AllArt.Status = Stato.Attivo;
                        AllArt.Dataupdate = DateTime.UtcNow;
                        accessoriInserit.Add(AllArt.Id);
                        if (Changed2)
                        {
                            AllArt.LastUpdateVersion = br.LastUpdateVersion;
                            de.ArticoloLegameAccessorio.Lista.Add(AllArt);
                        }
                    }
                }
            }
            // The last article never meets a different one at the top of the loop, so its leftover
            // links are cancelled here in the same way.
            if (ArtCorr != null)
            {
                foreach (ArticoloLegameAccessorio b in db.ArticoliLegamiAccessori.Include(arls => arls.RifAccessorio).Include(arls => arls.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id).AsNoTracking().ToList())
                    if (!accessoriInserit.Contains(b.Id))
                    {
                        b.Status = Stato.Cancellato;
                        b.LastUpdateVersion = br.LastUpdateVersion;
                        de.ArticoloLegameAccessorio.Lista.Add(b);
                    }
            }

            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateAccessoryTable", ErrorMessage = "****** END ******" }.WriteToLog();
            // numErrori is never incremented in this method, so a run that reaches this line
            // returns 0.
            return numErrori == 0 ? numErrori : 1;
        }

        /// <summary>
        /// Imports utility connections. Each row yields at most one connection type, and its
        /// properties are built from the row's columns. The link between article and connection is
        /// then created with all its properties, or merged with the stored one. Rows whose article
        /// is unknown, or that fill none of the three selecting columns, are skipped without an
        /// error.
        /// </summary>
        internal int CreateConnectionTable(DataTable allacciamenti, Brand br, IQuoteContext db, Guid? ThreadID)
        {

            if (br == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******", parameters = (br?.Descrizione == null ? "NULL" : br.Descrizione) + ", Allacciamento" }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateConnectionTable", ErrorID = 6030, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() };
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******", parameters = (br?.Descrizione == null ? "NULL" : br.Descrizione) + ", Allacciamento" }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "CreateConnectionTable", ErrorID = 6030, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() };
                new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();

                return 2;
            }
            ThreadManagerController.SetThreadStato(ThreadID, "Importing connections data");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******", parameters = br.Descrizione + ", Allacciamento" }.WriteToLog();

            new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******", parameters = br.Descrizione + ", Allacciamento" }.WriteToLog();
            LoadTipiAllacciamento(db);
            LoadAllacciamenti(db);

            Dictionary<string, Articolo> arts = (from a in db.Articoli.Where(a => a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo).AsNoTracking() select a).ToDictionary(a => a.Codice.ToUpper(), a => a);
            // Connections are keyed by Codice as stored, not upper-cased, and a duplicate code
            // throws before the loop.
            Dictionary<string, Allacciamento> all = (from d in db.Allacciamenti.AsNoTracking() select d).ToDictionary(a => a.Codice, a => a);
            int numErrori = 0;
            // A table with no columns skips the loop entirely and the method returns 0.
            if (allacciamenti.Columns.Count > 0)
            {
                // The division is done in integers: 3 rows give 100 / 3 = 33 per row, and an empty
                // table divides by 1 instead of 0.
                double percUnit = 100 / (allacciamenti.Rows.Count == 0 ? 1 : allacciamenti.Rows.Count);
                int row = 0;
                foreach (DataRow dr in allacciamenti.Rows)
                {
                    Allacciamento All = null;
                    AllacciamentoArticolo AllArt = null;
                    // Progress is advanced before the row is examined, so skipped rows still count
                    // toward it.
                    ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, percUnit);
                    try
                    {
                        row++;
                        // The code is upper-cased to match the dictionary keys. A null Code throws
                        // here inside the try and is logged as a row error.
                        string code = dr.Field<string>("Code").ToUpper();
                        Articolo ArtPadre = de.Articolo.Lista.Where(a => a.Codice.Equals(code)).FirstOrDefault();
                        if (ArtPadre == null)
                        {
                            arts.TryGetValue(code, out ArtPadre);
                            if (ArtPadre == null)
                            {
                                continue;
                            }
                        }

                        List<string> tipi = new();
                        // The first non-empty column wins: Phase, then Cold Water Size, then
                        // Direct Waste Size, so tipi never holds more than one code. A Phase
                        // containing 1 gives ELE1, one containing 2 gives ELE2, and any other
                        // value gives ELE3; "3" gives ELE3 and "1/N" gives ELE1.
                        if (!string.IsNullOrEmpty(dr.Field<string>("Phase")))
                        {
                            if (dr.Field<string>("Phase").Contains("1")) tipi.Add("ELE1");
                            else if (dr.Field<string>("Phase").Contains("2")) tipi.Add("ELE2");
                            else tipi.Add("ELE3");
                        }
                        else if (!string.IsNullOrEmpty(dr.Field<string>("Cold Water Size")))
                        {
                            tipi.Add("CW");
                        }
                        else if (!string.IsNullOrEmpty(dr.Field<string>("Direct Waste Size")))
                        {
                            tipi.Add("DR");
                        }
                        else continue;

                        foreach (string tipo in tipi)
                        {
                            // A null list means the connection code is not in
                            // de.Allacciamento.Lista, and that type is skipped.
                            List<ProprietaIstanzaAllacciamentoArticolo> Proprieta = GetListaProprietaAllacciamento2(dr, tipo);
                            if (Proprieta is null) continue;
                            string tipo2 = tipo;
                            // The connection is looked up in de's list first, then in the database
                            // dictionary, and an unknown code skips the type.
                            All = de.Allacciamento.Lista.Where(a => a.Codice.Equals(tipo2)).FirstOrDefault();
                            if (All == null)
                            {

                                all.TryGetValue(tipo, out All);
                                if (All == null)
                                {
                                    continue;
                                }
                            }
                            // The stored link is loaded untracked with its properties, their
                            // descriptions, units and string values, which the merge below reads
                            // when comparing.
                            AllArt = (from p in db.AllacciamentoArticolo.Include(a => a.Allacciamento).Include(a => a.Articolo)
                                      .Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni.Select(d => d.Lingua)))
                                      .Include(r => r.Proprieta.Select(a => a.Proprieta.Um))
                                      .Include(r => r.Proprieta.Select(a => a.StrValue))
                                      .Where(b => b.Articolo.Id == ArtPadre.Id && b.Allacciamento.Id == All.Id).AsNoTracking()
                                      select p).FirstOrDefault();
                            bool Changed = false;
                            if (AllArt == null)
                            {
                                // A new link takes every built property as it is, including those
                                // with null values, each stamped and queued before the link
                                // itself.
                                AllArt = new AllacciamentoArticolo()
                                {
                                    Allacciamento = All,
                                    Articolo = ArtPadre,
                                    Id = Guid.NewGuid()
                                };
                                foreach (var prop in Proprieta)
                                {
                                    prop.AllacciamentoArticolo = AllArt;
                                    prop.LastUpdateVersion = br.LastUpdateVersion;
                                    de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(prop);
                                }
                                AllArt.Proprieta = Proprieta;
                                AllArt.LastUpdateVersion = br.LastUpdateVersion;
                                de.AllacciamentoArticolo.Lista.Add(AllArt);
                            }
                            else
                            {
                                // For an existing link, the property merge and a status other than
                                // Attivo both count as changes. The link is queued only if one of
                                // them did.
                                Changed |= GetModificaProprietaAllacciamentoArticolo(AllArt, Proprieta, br);
                                Changed |= AllArt.Stato != Stato.Attivo;
                                AllArt.Stato = Stato.Attivo;
                                if (Changed)
                                {
                                    AllArt.LastUpdateVersion = br.LastUpdateVersion;
                                    de.AllacciamentoArticolo.Lista.Add(AllArt);
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // A failing row is logged and counted, and the loop continues with the
                        // next row.
                        if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Import products connections", ErrorID = 6031, RowNumber = row, ErrorMessage = ex.Message }.WriteToLog();
                        new DataExchangeWriteLog { ProcessName = "Import products connections", ErrorID = 6031, RowNumber = row, ErrorMessage = ex.Message }.WriteToLog();
                        numErrori++;
                    }
                }
            }
            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();
            return numErrori == 0 ? numErrori : 1;
        }

        /// <summary>
        /// Builds unsaved property instances for one connection code from a sheet row. It finds the
        /// connection in de.Allacciamento.Lista, lists the property types attached to its Type, and
        /// maps each property's InternalName to a sheet column. It returns null for an unknown
        /// connection code and, after an exception, returns the instances built so far.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento2(DataRow dr, string tipo)
        {
            Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice == tipo).FirstOrDefault();
            if (All == null) return null;
            List<ProprietaIstanzaAllacciamentoArticolo> Proprieta = new();
            try
            {
                // Property types are matched on the connection's Type Id, and entries without a
                // TipoAllacciamento are ignored.
                IEnumerable<ProprietaTipoAllacciamento> ptAll = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id);
                if (ptAll != null && ptAll.Count() > 0)
                {
                    foreach (ProprietaTipoAllacciamento pta in ptAll.ToList())
                    {
                        // A property missing from de.Proprieta.Lista throws; the catch then ends
                        // the loop, and the remaining properties of the type are left out of the
                        // result.
                        var p = de.Proprieta.Lista.Where(p => p.Id == pta.Proprieta.Id).FirstOrDefault();
                        if (p == null) throw new Exception($"Error find prop with Id = '{pta.Proprieta.Id}'");
                        // Properties with an empty InternalName get no instance. A null
                        // InternalName throws at ToUpper below and ends the loop through the
                        // catch.
                        if (p.InternalName == "") continue;
                        double? num = null;
                        ValoreLocalizzato vlc = null;
                        // Names outside the listed cases reach default and get no instance. Listed
                        // names with no mapping, or whose connection code does not match, still
                        // get an instance with null values: DIAMETER for ELE1 gives one with no
                        // value.
                        switch (p.InternalName.ToUpper())
                        {
                            case "ANNOTATIONS":
                                break;
                            case "CONSUMPTION":
                                if (tipo == "CW") vlc = AddValoreLocalizzato(dr.Field<string>("Cold Water Consumption"));
                                break;
                            case "DIAMETER":
                                if (tipo == "CW") vlc = AddValoreLocalizzato(dr.Field<string>("Cold Water Size"));
                                else if (tipo == "DR" || tipo == "DR1" || tipo == "DR2") vlc = AddValoreLocalizzato(dr.Field<string>("Direct Waste Size"));
                                break;
                            case "ELECTRICAL_CURRENT":
                                if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS") vlc = AddValoreLocalizzato(dr.Field<string>("FL Amps"));
                                break;
                            case "FAMILY":
                                if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS") vlc = AddValoreLocalizzato(dr.Field<string>("Electric Connection Type"));
                                break;
                            case "FREQUENCY":
                                if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS") vlc = AddValoreLocalizzato(dr.Field<string>("Cycle"));
                                break;
                            case "HEIGHT":
                                if (tipo == "DR" || tipo == "DR1" || tipo == "DR2") vlc = AddValoreLocalizzato(dr.Field<string>("Direct Waste Connection Height"));
                                break;
                            case "MAX_PRESSURE":
                                if (tipo == "CW") vlc = AddValoreLocalizzato(dr.Field<string>("Cold Water Maximum Pressure"));
                                break;
                            case "MINIMUM_PRESSURE":
                                if (tipo == "CW") vlc = AddValoreLocalizzato(dr.Field<string>("Cold Water Minimum Pressure"));
                                break;
                            case "PHASE":
                                if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS") vlc = AddValoreLocalizzato(dr.Field<string>("Phase"));
                                break;
                            // POWER is the only numeric value, converted like the article's power:
                            // 3000 W gives 3.
                            case "POWER":
                                if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS")
                                    num = StringToDouble(dr.Field<string>("Watts")) / 1000;
                                break;
                            case "PRESSURE_LOSS":
                                break;
                            case "RATED_PRESSURE":
                                break;
                            case "TEMPERATURE":
                                break;
                            case "VOLTAGE":
                                if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS") vlc = AddValoreLocalizzato(dr.Field<string>("Volts"));
                                break;
                            default:
                                continue;
                        }
                        // Every instance takes its ValueType from the property. DblValue is set
                        // only for POWER and StrValue for the others, and AllacciamentoArticolo
                        // stays null for the caller to set.
                        Proprieta.Add(new ProprietaIstanzaAllacciamentoArticolo()
                        {
                            ValueType = p.ValueType,
                            DblValue = num,
                            IntValue = null,
                            DateValue = null,
                            Proprieta = p,
                            StrValue = vlc,
                            AllacciamentoArticolo = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // The log reads the sIntCode column; if the row lacks it, Field throws from inside
                // the catch and the exception reaches the caller's row catch.
                new DataExchangeWriteLog { ProcessName = "CreaateConnectionTable - Proprieta", ErrorID = 6032, RowNumber = 0, ErrorMessage = ex.Message + "Codice " + dr.Field<string>("sIntCode") }.WriteToLog();
            }

            return Proprieta;
        }

        /// <summary>
        /// Merges newly built property instances into the stored ones of an existing link and
        /// queues each one that changes. Stored properties missing from the new list are cancelled,
        /// and matching ones, paired by InternalName, take the new type, value, status and
        /// property. New properties that carry a value are added. Changed is reset at every name
        /// match, so the value returned reflects only changes from the last match on, plus any
        /// added property.
        /// </summary>
        private bool GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo AllArt, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, Brand br)
        {
            List<ProprietaIstanzaAllacciamentoArticolo> Proprieta = AllArt.Proprieta;
            bool Changed = false;
            foreach (ProprietaIstanzaAllacciamentoArticolo p in Proprieta)
            {
                // Writes a log entry for every stored property examined, with the same ErrorID as
                // the property-building failure.
                new DataExchangeWriteLog { ProcessName = "CreaateConnectionTable - Proprieta", ErrorID = 6032, RowNumber = 0, ErrorMessage = AllArt.Allacciamento.Descrizione + " " + p.Proprieta.InternalName }.WriteToLog();
                // Presence is tested by property Id. Cancelled properties are stamped, and they
                // are queued when the accumulated Changed is true.
                if (!listaProprieta.Select(a => a.Proprieta.Id).Contains(p.Proprieta.Id))
                {
                    Changed |= p.Status != Stato.Cancellato;
                    p.Status = Stato.Cancellato;
                    p.LastUpdateVersion = br.LastUpdateVersion;
                    if (Changed) de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                    continue;
                }
                foreach (ProprietaIstanzaAllacciamentoArticolo pa in listaProprieta)
                {
                    // Pairing is by InternalName, while presence above was by Id, so one stored
                    // property can be updated by each new entry with the same name.
                    if (p.Proprieta.InternalName.Equals(pa.Proprieta.InternalName))
                    {
                        Changed = false;

                        Changed |= p.ValueType != pa.ValueType;
                        p.ValueType = pa.ValueType;
                        // Only the value field that matches the new ValueType is compared and
                        // copied; the other value fields keep what they held.
                        if (p.ValueType == ValueTypes.TypeDouble)
                        {
                            Changed |= p.DblValue != pa.DblValue;
                            p.DblValue = pa.DblValue;
                        }
                        else if (p.ValueType == ValueTypes.TypeInt)
                        {
                            Changed |= p.IntValue != pa.IntValue;
                            p.IntValue = pa.IntValue;
                        }
                        else if (p.ValueType == ValueTypes.TypeDate)
                        {
                            Changed |= p.DateValue != pa.DateValue;
                            p.DateValue = pa.DateValue;
                        }
                        else if (p.ValueType == ValueTypes.TypeString)
                        {
                            // Strings are compared on DescrizioneBase. A stored A against a new B
                            // counts, a stored null against a new value counts, and two nulls do
                            // not.
                            Changed |= (p.StrValue != null && p.StrValue.DescrizioneBase?.Equals(pa.StrValue?.DescrizioneBase) == false) || (p.StrValue == null && pa.StrValue != null);
                            p.StrValue = pa.StrValue;
                        }
                        Changed |= p.Status != Stato.Attivo;
                        p.Status = Stato.Attivo;
                        // A new property with the same name but a different Id counts as a change,
                        // and its reference replaces the stored one.
                        Changed |= p.Proprieta.Id != pa.Proprieta.Id;
                        p.Proprieta = pa.Proprieta;
                        if (Changed)
                        {
                            p.LastUpdateVersion = br.LastUpdateVersion;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                        }
                    }
                }
            }

            //Aggiungo ne lla lista di tutte le proprietà la parte nuova
            foreach (ProprietaIstanzaAllacciamentoArticolo pa in listaProprieta)
            {
                if (!Proprieta.Select(a => a.Proprieta.Id).Contains(pa.Proprieta.Id))
                {
                    // New properties with no value for their type are skipped, so on an existing
                    // link the empty instances built for unmapped names are never added. On a new
                    // link they are all queued.
                    if ((pa.ValueType == ValueTypes.TypeDouble && (pa.DblValue == null)) ||
                        (pa.ValueType == ValueTypes.TypeInt && (pa.IntValue == null)) ||
                        (pa.ValueType == ValueTypes.TypeDate && (pa.DateValue == null)) ||
                        ((pa.ValueType == ValueTypes.TypeString) && pa.StrValue == null))
                    {
                        continue;
                    }
                    Changed = true;
                    if (Changed)
                    {
                        pa.LastUpdateVersion = br.LastUpdateVersion;
                        de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(pa);
                    }
                }
            }
            return Changed;
        }

        // Navigation
        internal int CreateNavigationList(DataSet tables, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            // Builds the brand's navigation tree from the first table of tables, grouped by family
            // code, product type code and model code. CreaStrutturaNavigazione adds a section node
            // for each group and an article node for each row. Any exception counts as a warning,
            // and the method returns 2 when the brand or context is null or any warning occurred,
            // 0 otherwise.
            int warnings = 0;
            try
            {
                if (brand == null || db == null)
                {
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null ? "NULL" : brand.Descrizione) }.WriteToLog();
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateNavigationTable", ErrorID = 6033, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() };
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
                    new DataExchangeWriteLog { ErrorID = 2000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** START ******", parameters = (brand?.Descrizione == null ? "NULL" : brand.Descrizione) }.WriteToLog();
                    new DataExchangeWriteLog { ProcessName = "CreateNavigationTable", ErrorID = 6033, ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() };
                    new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();

                    return 2;
                }
                string brandParentDescr = "";
                if (brand.Parent != null) brandParentDescr = brand.Parent.Descrizione;

                // The root header is reused when the brand has one, otherwise created. It is
                // queued on every run with the brand's current version.
                NavigazioneTestata Root = db.NavigazioniTestate.Include(n => n.Brand).AsNoTracking().Where(n => n.Brand.Id == brand.Id).FirstOrDefault();
                if (Root == null) Root = new NavigazioneTestata() { Id = Guid.NewGuid(), Brand = brand, LastUpdateVersion = brand.LastUpdateVersion };
                Root.LastUpdateVersion = brand.LastUpdateVersion;
                de.NavigazioneTestata.Lista.Add(Root);

                DataTable products = tables.Tables[0];
                // Families are sorted by code, blanks are removed, and the list is reversed, so
                // codes A, B, C become C, B, A. Nodes are chained by pointing each new one at the
                // one made before it, so building C first leaves A at the head: A, then B, then C.
                List<IGrouping<string, DataRow>> families = (from a in products.AsEnumerable().GroupBy(a => a.Field<string>("Products Family Code")) orderby a.Key select a).ToList();
                families.RemoveAll(a => string.IsNullOrWhiteSpace(a.Key));
                families.Reverse();

                // Articles are keyed by code for the article nodes. A duplicate code throws, and
                // the whole tree is abandoned as one warning.
                Dictionary<string, Articolo> arts = (from a in db.Articoli.Include(a => a.RifBrand).AsNoTracking().Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).Distinct() select a).ToDictionary(a => a.Codice, a => a);
                // The build starts at level 1 with no parent and no following node. A null brand
                // version becomes 0 through GetValueOrDefault.
                CreaStrutturaNavigazione(families, tables, products, de, Root, db, brand.LastUpdateVersion.GetValueOrDefault(), arts, 1, null, null, ref warnings, ThreadID);
            }
            catch (Exception ex)
            {
                warnings++;
                if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Create navigation tree", ErrorID = 6034, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "Create navigation tree", ErrorID = 6034, ErrorMessage = ex.Message }.WriteToLog();
            }
            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
            return warnings > 0 ? 2 : warnings;
        }
        /// <summary>
        /// Recursive step. For each group it adds a section node under Parent, chained to the
        /// sibling added before it, then attaches the rows that belong directly to this level as
        /// article nodes, and recurses into the next grouping column. Level 1 groups by family, 2
        /// by product type, 3 by model, and at level 3 every row of the group becomes an article
        /// node. An exception adds a warning and abandons the remaining groups of this level.
        /// </summary>
        private void CreaStrutturaNavigazione(List<IGrouping<string, DataRow>> Levels, DataSet tables, DataTable products, DataExchange de, NavigazioneTestata nt, IQuoteContext db, int versione, Dictionary<string, Articolo> artsDB, int livello, Navigazione Parent, Navigazione Next, ref int warnings, Guid? ThreadId)
        {
            try
            {
                Navigazione LastAdded = Next;
                foreach (var Ramo in Levels)
                {
                    // The group's first row supplies the codes and names. AddRamo returns null
                    // when a matching node already exists, and then nothing is queued and the next
                    // sibling is chained to null.
                    LastAdded = AddRamo(Parent, LastAdded, nt, Ramo.FirstOrDefault(), versione, db, livello, ref warnings, tables, ThreadId);
                    if (LastAdded != null) de.Navigazione.Lista.Add(LastAdded);

                    List<DataRow> childProds = null;
                    string expression = "";
                    string livello2 = "";
                    // expression is the column of the current level and livello2 the column the
                    // next level groups by.
                    if (livello == 1)
                    {
                        expression = "Products Family Code";
                        livello2 = "Product Type Code";
                    }
                    else if (livello == 2)
                    {
                        expression = "Product Type Code";
                        livello2 = "Model Code";
                    }
                    // At levels 1 and 2 only rows whose next-level code is empty hang directly
                    // under this node. For family F1 the filter is [Products Family Code] = 'F1'
                    // AND ([Product Type Code] = '' OR [Product Type Code] IS NULL), and quotes in
                    // the key are doubled: O'K becomes 'O''K'.
                    if (livello < 3) childProds = (from a in products.Select($"[{expression}] = '{Ramo.Key.Replace("'", "''")}' AND ([{livello2}] = '' OR [{livello2}] IS NULL)") select a).ToList();
                    else childProds = (from a in Ramo select a).ToList();
                    // Rows are reversed because InsertNavigationArticles also chains last to
                    // first, which leaves the first row at the head.
                    childProds.Reverse();

                    Navigazione prodInserted = null;
                    prodInserted = InsertNavigationArticles(childProds, artsDB, de, LastAdded, versione, nt, ref warnings, ThreadId);
                    
                    if (livello < 3)
                    {
                        // The rows of this group at the current level become the table the next
                        // level filters. It always has rows, since the group came from these rows.
                        DataTable tableLivello = products.Select($"[{expression}] = '{Ramo.Key.Replace("'", "''")}'").CopyToDataTable();
                        // The level is raised only for the recursive call and lowered afterwards,
                        // so the next sibling group is handled at the same level.
                        livello++;
                        // Subgroups are formed from the group's own rows by the next-level column,
                        // and blank codes are dropped.
                        List<IGrouping<string, DataRow>> family = (from a in Ramo.GroupBy(a => a.Field<string>($"{livello2}")) orderby a.Key select a).ToList();
                        family.RemoveAll(a => string.IsNullOrWhiteSpace(a.Key));

                        if (family.Count() > 0)
                        {
                            family.Reverse();
                            // The section node becomes the parent, and its first article node is
                            // passed as the starting Next. Subsections are therefore chained ahead
                            // of the node's direct articles.
                            CreaStrutturaNavigazione(family, tables, tableLivello, de, nt, db, versione, artsDB, livello, LastAdded, prodInserted, ref warnings, ThreadId);
                        }
                        livello--;
                    }
                }
            }
            catch (Exception ex)
            {
                warnings++;
                if (ThreadId != null) new DataExchangeWriteLog(ThreadId) { ProcessName = "Create navigation tree", ErrorID = 6035, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "Create navigation tree", ErrorID = 6035, ErrorMessage = ex.Message }.WriteToLog();
            }
        }
        /// <summary>
        /// Creates a section node: a new Articolo of type Sezione for de.Brand with its
        /// descriptions in each language, and a Navigazione under padre pointing to next. When
        /// de.Navigazione.Lista already holds a node with the same parent and next, it returns null
        /// and creates nothing.
        /// </summary>
        private Navigazione AddRamo(Navigazione padre, Navigazione next, NavigazioneTestata nt, System.Data.DataRow Ramo, int Versione, IQuoteContext db, int livello, ref int warnings, System.Data.DataSet tables, Guid? ThreadId)
        {
            Navigazione navR = null;
            try
            {
                // Parents and nexts are equal when both are null or both are set with the same Id.
                Navigazione nav = de.Navigazione.Lista.Where(a => (a.Parent == null && padre == null || a.Parent != null && padre != null && a.Parent.Id == padre.Id) && (a.Next == null && next == null || a.Next != null && next != null && a.Next.Id == next.Id)).FirstOrDefault();
                if (nav == null)
                {
                    // The section article is queued before its descriptions and before the node,
                    // and it takes the version passed in.
                    Articolo act = new Articolo() { Id = Guid.NewGuid(), Type = TipoArticolo.Sezione, RifBrand = de.Brand, LastUpdateVersion = Versione };
                    de.Articolo.Lista.Add(act);
                    string expression = "Products Family Code";
                    if (livello == 2) expression = "Product Type Code";
                    else if (livello > 2) expression = "Model Code";
                    // idSupplier is the group's code in the current level's column: family,
                    // product type, or model from level 3 on.
                    string idSupplier = Ramo.Field<string>(expression);
                    CreateBranchDescription(Ramo, act, Versione, livello, ref warnings, tables, ThreadId);
                    navR = new Navigazione() { Id = Guid.NewGuid(), RadiceNavigazione = nt, Articolo = act, Parent = padre, Next = next, IdSupplier = idSupplier };
                }
            }
            catch (Exception ex)
            {
                warnings++;
                // Lev1 to Lev4 are read only for this message; a row without those columns makes
                // Field throw out of the catch, and the caller counts it as a warning.
                new DataExchangeWriteLog(ThreadId) { ProcessName = "AddRamo", ErrorMessage = $"{Ramo.Field<string>("Lev1")}-{Ramo.Field<string>("Lev2")}-{Ramo.Field<string>("Lev3")}-{Ramo.Field<string>("Lev4")}  {ex.Message}" }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "AddRamo", ErrorMessage = $"{Ramo.Field<string>("Lev1")}-{Ramo.Field<string>("Lev2")}-{Ramo.Field<string>("Lev3")}-{Ramo.Field<string>("Lev4")}  {ex.Message}" }.WriteToLog();
                return null;
            }
            return navR;
        }
        /// <summary>
        /// Adds one short description for each language table to a section article. Every table not
        /// named _MEX or _EXPORT gives a language and the headers of the code and name columns for
        /// this level. The first row whose code matches the section's code supplies the name;
        /// tables with no match are skipped, and an empty name is not queued.
        /// </summary>
        private void CreateBranchDescription(DataRow Ramo, Articolo art, int versione, int livello, ref int warnings, System.Data.DataSet tables, Guid? ThreadId)
        {
            try
            {
                for (int i = 0; i < tables.Tables.Count; i++)
                {
                    if (tables.Tables[i].TableName.ToUpper().Contains("_MEX") || tables.Tables[i].TableName.ToUpper().Contains("_EXPORT")) continue;
                    string langCode = "EN";
                    string expression = "Products Family Code";
                    if (livello == 2) expression = "Product Type Code";
                    else if (livello > 2) expression = "Model Code";
                    string name = "Products Family";
                    if (livello == 2) name = "Product Type";
                    else if (livello > 2) name = "Model Name";
                    // The code is read from the group row under the English header, before a
                    // translated header replaces expression. The same value is then searched under
                    // the translated column.
                    string idSupplier = Ramo.Field<string>(expression);

                    if (tables.Tables[i].TableName.ToUpper().Contains("_SPAIN"))
                    {
                        langCode = "es-ES";
                        expression = "Familia código";
                        if (livello == 2) expression = "Tipo de producto código";
                        else if (livello > 2) expression = "Código de modelo";
                        name = "Familia de productos";
                        if (livello == 2) name = "Tipo de producto";
                        else if (livello > 2) name = "Nombre de modelo";
                    }
                    else if (tables.Tables[i].TableName.ToUpper().Contains("_FRA"))
                    {
                        langCode = "fr-FR";
                        expression = "Famille code";
                        if (livello == 2) expression = "Type de produit code";
                        else if (livello > 2) expression = "Code du modèle";
                        name = "Famille de produits";
                        if (livello == 2) name = "Type de produit";
                        else if (livello > 2) name = "Désignation du modèle";
                    }
                    else if (tables.Tables[i].TableName.ToUpper().Contains("_ITA")) langCode = "it-IT";
                    else if (tables.Tables[i].TableName.ToUpper().Contains("_POR")) langCode = "pt-PT";
                    else if (tables.Tables[i].TableName.ToUpper().Contains("_UKS")) langCode = "en-GB";
                    else if (tables.Tables[i].TableName.ToUpper().Contains("_USA")) langCode = "en-US";
                    else if (tables.Tables[i].TableName.ToUpper().Contains("_SEA")) langCode = "EN1";

                    Lingua lan = de.Lingua.Lista.Where(l => l.DescrizioneBreve == langCode).FirstOrDefault();

                    string ArticoloDescrizE = $"{name}";

                    DataRow dr = null;
                    // A null code turns into '' in the filter. Quotes in the code are doubled as
                    // in the tree builder.
                    if (tables.Tables[i].Select($"[{expression}] = '{idSupplier?.Replace("'", "''")}'") is DataRow[] prod && prod.Length > 0) dr = prod[0];
                    else continue;
                    ArticoloDescrizione ap = new ArticoloDescrizione()
                    {
                        DescrizBreve = dr.Field<string>(ArticoloDescrizE),
                        Status = art.Status,
                        Dataupdate = DateTime.UtcNow,
                        RifLanguage = lan,
                        RifArticolo = art,
                        Id = Guid.NewGuid()
                    };
                    // The description takes the section article's version, which is the version of
                    // the whole tree build.
                    ap.LastUpdateVersion = art.LastUpdateVersion;
                    if (!string.IsNullOrEmpty(ap.DescrizBreve)) de.ArticoloDescrizione.Lista.Add(ap);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog(ThreadId) { ProcessName = "CreateBranchDescription", ErrorMessage = ex.Message, ErrorID = 6036 }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "CreateBranchDescription", ErrorMessage = ex.Message, ErrorID = 6036 }.WriteToLog();
                warnings++;
            }
        }
        /// <summary>
        /// Adds one node under Parent for each row, each new node pointing through Next to the one
        /// made just before it, and returns the last one made, which heads the chain. An empty list
        /// returns null. A code not among the brand's articles still yields a node, with Articolo
        /// null.
        /// </summary>
        private Navigazione InsertNavigationArticles(List<DataRow> Articoli, Dictionary<string, Articolo> artsDB, DataExchange de, Navigazione Parent, int Versione, NavigazioneTestata nt, ref int warnings, Guid? ThreadId)
        {
            Navigazione child = null;
            try
            {
                foreach (var prod in Articoli)
                {
                    // Codes longer than 50 characters are cut to their first 50 before the lookup.
                    // A null Code throws, the catch adds a warning, and the remaining rows get no
                    // node.
                    string Code = prod.Field<string>("Code").Length > 50 ? prod.Field<string>("Code").Substring(0, 50) : prod.Field<string>("Code");
                    Articolo art = null;
                    artsDB.TryGetValue(Code, out art);

                    child = new Navigazione() { Id = Guid.NewGuid(), RadiceNavigazione = nt, Articolo = art, Parent = Parent, Next = child };
                    de.Navigazione.Lista.Add(child);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog(ThreadId) { ProcessName = "InsertNavigationArticles", RowNumber = -1, ErrorMessage = ex.Message, ErrorID = 6037 }.WriteToLog();
                new DataExchangeWriteLog { ProcessName = "InsertNavigationArticles", RowNumber = -1, ErrorMessage = ex.Message, ErrorID = 6037 }.WriteToLog();
                warnings++;
            }
            return child;
        }

        /// <summary>
        /// Builds one price list per fixed list code and currency, each in a fresh DataExchange
        /// assigned to de, and writes every list with new or changed content to its own .iql file
        /// whose path goes into Listini. Rows are chosen by an X in "In Price List &lt;code&gt;",
        /// or all rows for ZERO. Prices are read from "List Price &lt;code&gt;", and ZERO lists are
        /// set to 0. After the call, de refers to the last list's instance.
        /// </summary>
        internal int CreatePriceListList(DataTable prices, IQuoteContext db, Brand brand, Guid? ThreadID, ref List<string> Listini)
        {
            int errors = 0;
            try
            {
                string brandParentDescr = "";
                if (brand.Parent != null) brandParentDescr = brand.Parent.Descrizione;

                List<string> changedLists = new();
                if (brand == null)
                {
                    new DataExchangeWriteLog { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = $"No brand found with name: {brand.Descrizione}" }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
                }
                //Recupero la struttura di navigazione di questa concessionaria
                NavigazioneTestata nt = db.NavigazioniTestate.Where(n => n.Brand.Id == brand.Id).AsNoTracking().FirstOrDefault();
                // A missing navigation header is only logged; execution goes on and the lists get
                // Albero null.
                if (nt == null)
                {
                    new DataExchangeWriteLog { ProcessName = "SearchNavigazione", RowNumber = -1, ErrorMessage = $"No Navigation found with BrandID: {brand.Id}" }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
                }

                // Every brand article of any type is loaded once as a list, and each row searches
                // it linearly by exact code.
                List<Articolo> arts = (from a in db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id).AsNoTracking() select a).ToList();
                // Item1 is built into the column names and the list name, and Item2 is the
                // currency code looked up in Valute.
                List<Tuple<string, string>> currAndLists = new List<Tuple<string, string>>
                {
                    new("ZERO", "EUR"),
                    new("NAC", "EUR"),
                    new("FRA", "EUR"),
                    new("ITA", "EUR"),
                    new("POR", "EUR"),
                    new("UKS", "GBP"),
                    new("USC", "USD"),
                    new("SEA", "EUR"),
                    new("MEX", "MXN")
                };
                foreach(var list in currAndLists)
                {
                    List<DataRow> prevEntry = new List<DataRow>();
                    // ZERO takes every row of the table; the other lists take only rows flagged X
                    // in their own column.
                    if (list.Item1 == "ZERO") prevEntry = prices.Select().AsEnumerable().ToList();
                    else prevEntry = prices.Select($"[In Price List {list.Item1}] = 'X'").AsEnumerable().ToList();
                    // A fresh DataExchange for each list keeps every file's contents limited to
                    // that list and its prices.
                    de = new DataExchange(DataExchangeType.PriceList);
                    Valuta valuta = db.Valute.AsNoTracking().Where(n => n.Sigla == list.Item2).FirstOrDefault();
                    if (valuta == null)
                    {
                        new DataExchangeWriteLog { ProcessName = "SearchValuta", RowNumber = -1, ErrorMessage = $"No Valuta found with name: {list.Item2}" }.WriteToLog();
                        new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
                    }
                    // An existing list is found by this exact name and the brand Id, so renaming
                    // the list changes which record is reused.
                    string listinoName = $"SOLDALIN {list.Item1} pricelist";
                    de.Brand = brand;
                    Listino lis = db.Listini.AsNoTracking().Where(n => n.Descrizione == listinoName && n.RifIdBrand_Id == brand.Id).FirstOrDefault();
                    bool Changed = false;
                    if (lis == null)
                    {
                        lis = new Listino() { Id = Guid.NewGuid() };
                        lis.Albero = nt;
                        lis.Descrizione = listinoName;
                        lis.RifIdBrand = brand;
                        lis.TipoListino = TipoListino.Prezzo;
                        lis.DataValidita = null;
                        lis.Valuta = valuta;
                        lis.Dataupdate = DateTime.UtcNow;
                        lis.Status = Stato.Attivo;
                        lis.LastUpdateVersion = brand.LastUpdateVersion;
                        de.Listino.Lista.Add(lis);
                    }
                    else
                    {
                        Changed |= lis.Albero != nt;
                        lis.Albero = nt;
                        Changed |= lis.TipoListino != TipoListino.Prezzo;
                        lis.TipoListino = TipoListino.Prezzo;
                        lis.RifIdBrand = brand;
                        Changed |= lis.DataValidita.HasValue;
                        lis.DataValidita = null;
                        Changed |= lis.Valuta != valuta;
                        lis.Valuta = valuta;
                        lis.Dataupdate = DateTime.UtcNow;
                        lis.Status = Stato.Attivo;
                        if (Changed)
                        {
                            lis.LastUpdateVersion = brand.LastUpdateVersion;
                            de.Listino.Lista.Add(lis);
                        }
                    }

                    int rows = 0;
                    string lnk;

                    // prezziInseriti holds the prices created or confirmed in this run, and the
                    // cancellation pass keeps exactly those.
                    List<PrezzoListino> prezziInseriti = new();
                    foreach (DataRow dr in prevEntry)
                    {
                        try
                        {
                            rows++;
                            string CodiceArticolo = dr.Field<string>("Code");
                            // Codes with no brand article are skipped silently and are not logged.
                            Articolo ArtPadre = arts.Where(a => a.Codice == CodiceArticolo).FirstOrDefault();
                            if (ArtPadre == null)
                            {
                                continue;
                            }

                            Changed = false;
                            // An article whose price is already queued in this list is skipped. A
                            // second row for the same code is therefore ignored when the first one
                            // created or changed the price.
                            if (de.PrezzoListino.Lista.Any(l => l.Articolo.Id == ArtPadre.Id)) continue; //Se lo ha già aggiunto lo skippo
                            PrezzoListino pl = db.PrezziListini.Include(a => a.Articolo).Include(l => l.Listino).Where(p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id).AsNoTracking().FirstOrDefault();

                            if (pl == null)
                            {
                                // Commas become dots before StringToDouble: "12,50" becomes
                                // "12.50". An empty cell reads as "0", and ZERO lists always get
                                // 0.
                                pl = new PrezzoListino()
                                {
                                    Articolo = ArtPadre,
                                    Listino = lis,
                                    Prezzo = lis.Descrizione.Contains("ZERO") ? 0 : StringToDouble((dr.Field<string>($"List Price {list.Item1}") ?? "0").Replace(',', '.')),
                                    Id = Guid.NewGuid()
                                };
                                prezziInseriti.Add(pl);
                                pl.LastUpdateVersion = brand.LastUpdateVersion;
                                de.PrezzoListino.Lista.Add(pl);
                                // Each new price writes a log line with its row number.
                                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreatePriceListTable", RowNumber = rows, ErrorMessage = "Nuovo prezzo" }.WriteToLog();
                            }
                            else
                            {
                                // Non-ZERO lists take the sheet price; ZERO lists reset the price
                                // to 0. In both, the status returns to Attivo and the price is
                                // kept from cancellation.
                                if (!lis.Descrizione.Contains("ZERO"))
                                {
                                    Changed |= pl.Prezzo != StringToDouble((dr.Field<string>($"List Price {list.Item1}") ?? "0").Replace(',', '.'));
                                    pl.Prezzo = StringToDouble((dr.Field<string>($"List Price {list.Item1}") ?? "0").Replace(',', '.'));
                                    Changed |= pl.Status != Stato.Attivo;
                                    pl.Status = Stato.Attivo;
                                    prezziInseriti.Add(pl);
                                    if (Changed)
                                    {
                                        pl.LastUpdateVersion = brand.LastUpdateVersion;
                                        de.PrezzoListino.Lista.Add(pl);
                                    }
                                }
                                else
                                {
                                    Changed |= pl.Prezzo != 0;
                                    pl.Prezzo = 0;
                                    Changed |= pl.Status != Stato.Attivo;
                                    pl.Status = Stato.Attivo;
                                    prezziInseriti.Add(pl);
                                    if (Changed)
                                    {
                                        pl.LastUpdateVersion = brand.LastUpdateVersion;
                                        de.PrezzoListino.Lista.Add(pl);
                                    }
                                    new DataExchangeWriteLog(ThreadID) { ProcessName = "CreatePriceListTable", RowNumber = rows, ErrorMessage = "Modifica prezzo" }.WriteToLog();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            new DataExchangeWriteLog { ProcessName = "CreatePriceListTable", RowNumber = rows, ErrorMessage = ex.Message }.WriteToLog();
                        }
                    }
                    // Active prices of this list that this run did not create or confirm are
                    // cancelled, stamped with the list's own version. For an existing list that
                    // did not change, that is its stored version.
                    List<PrezzoListino> prezzi = (from p in db.PrezziListini.Include(a => a.Articolo).Include(l => l.Listino).Where(l => l.Listino.Id == lis.Id && l.Status != Stato.Cancellato).AsNoTracking() select p).ToList();
                    foreach (PrezzoListino pl in prezzi)
                    {
                        if (!prezziInseriti.Select(a => a.Id).Contains(pl.Id))
                        {
                            pl.Status = Stato.Cancellato;
                            pl.LastUpdateVersion = lis.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(pl);
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "CreatePriceListTable", RowNumber = rows, ErrorMessage = "Cancella prezzo" }.WriteToLog();
                        }
                    }

                    // A file is written only when the list or at least one price was queued.
                    if (de.Listino.Lista.Count > 0 || de.PrezzoListino.Lista.Count > 0)
                    {
                        // The file name is the list Id followed by the previous and current brand
                        // versions: version 8 gives <Id>_7_8.iql under LibPath/Db/<LibraryFolder>.
                        // A null version leaves both numbers empty.
                        string lnkListino = string.Format("{0}_{1}_{2}", lis.Id, brand.LastUpdateVersion - 1, brand.LastUpdateVersion);
                        lnk = $"{IQuoteContext.LibPath}/Db/{brand.LibraryFolder}/{lnkListino}.iql";
                        de.WriteXml(lnk, false, "", "", listinoName);
                        Listini.Add(lnk);
                    }
                }
                new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog {ProcessName = "Import products prices", ErrorID = 6038, ErrorMessage = ex.Message }.WriteToLog();
                errors++;
            }
            // The method returns 0 whether or not the catch ran; failures appear only in the log.
            return 0;
        }

        /// <summary>
        /// Copies the brand's delivered files from
        /// PrivateAttachmentPath/CustomerData/&lt;LibraryFolder&gt; into the library. Files are
        /// grouped by extension, and each known group is matched against a file column of the sheet
        /// and copied where new or different. The replaced originals are archived in a zip, and
        /// CleanUpExchangeFiles is then called for each group with the folder listing and the files
        /// checked so far.
        /// </summary>
        internal void CheckFile(DataSet tables, Brand brand, Guid? ThreadID, IQuoteContext db)
        {
            string libPath = IQuoteContext.LibPath;

            string customerPath = Path.Combine(db.PrivateAttachmentPath, "CustomerData", brand.LibraryFolder);
            // A missing customer folder makes GetFiles throw, and that exception reaches the
            // caller.
            var CustomerFiles = Directory.GetFiles(customerPath, "*.*", SearchOption.AllDirectories).ToList();
            CustomerFiles.RemoveAll(a => a.StartsWith("."));

            // Extensions are upper-cased, so .dwg and .DWG files end up in the same group.
            var filesGroupedByEtensions = CustomerFiles.GroupBy(a => Path.GetExtension(a).ToUpper());
            string tmpPath = "";
            List<string> listaFiles = new List<string>();
            List<string> filesCad = new List<string>();
            List<string> originals = new List<string>();
            // originals is reset for each group, while filesCad keeps growing across all groups.
            foreach (var fext in filesGroupedByEtensions)
            {
                List<string> lista = new List<string>();
                originals = new List<string>();
                switch (fext.Key.ToUpper())
                {
                    case ".DWG":
                        try
                        {
                            // Slashes in LibraryFolder become backslashes: A/B becomes A\B.
                            tmpPath = Path.Combine(IQuoteContext.LibPath, "CadBlocks", brand.LibraryFolder.Replace('/', '\\'));
                            listaFiles = Directory.GetFiles(tmpPath, "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch { }
                        // The first file's folder relative to customerPath: with customerPath
                        // C:\cust and file C:\cust\CAD\a.dwg, the +1 skips the separator, the
                        // Substring gives CAD\a.dwg and GetDirectoryName gives CAD.
                        string nwPath = fext.First();
                        nwPath = nwPath.Substring(customerPath.Length + 1);
                        nwPath = Path.GetDirectoryName(nwPath);
                        // In the call below, originals receives the library paths ending in
                        // -3D.dwg and lista receives the archive copies, which
                        // CleanUpExchangeFiles is given afterwards.
                        List<string> WrongCads = fext.Distinct().ToList();
                        // CHECK CADS for differencies of files
                        CheckCadBlockFiles(tables.Tables[0], WrongCads, ref filesCad, @"CadBlocks", nwPath, brand, ref originals, ref lista, ThreadID);
                        // The zip is named from the UTC time in yyyyMMdd_HHmm form, then
                        // _CadBlocks_ and the brand description. The conversion call on the next
                        // line receives the same list of -3D paths.
                        CreaFileZipStorico(originals, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_CadBlocks_" + brand.Descrizione);
                        SoldalinCadBlocksConversion(originals);
                        break;
                    case ".PDF":
                        try
                        {
                            tmpPath = Path.Combine(IQuoteContext.LibPath, "Technics", brand.LibraryFolder.Replace('/', '\\'));
                            listaFiles = Directory.GetFiles(tmpPath, "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch { }
                        nwPath = fext.First();
                        nwPath = nwPath.Substring(customerPath.Length + 1);
                        nwPath = Path.GetDirectoryName(nwPath);
                        List<string> Tecnical = fext.ToList();
                        // Files whose name starts with ._ are dropped before matching.
                        Tecnical.RemoveAll(a => Path.GetFileName(a).StartsWith("._"));
                        // CHECK TECHNIC DATA SHEETS for differencies of files
                        CheckTechnicsFile(tables, Tecnical, ref filesCad, @"Technics", brand, ref originals, ThreadID);
                        CreaFileZipStorico(originals, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Technics_" + brand.Descrizione);
                        break;
                    case ".JPG":
                        try
                        {
                            tmpPath = Path.Combine(IQuoteContext.LibPath, "Pictures", brand.LibraryFolder.Replace('/', '\\'));
                            listaFiles = Directory.GetFiles(tmpPath, "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch { }
                        nwPath = fext.First();
                        nwPath = nwPath.Substring(customerPath.Length + 1);
                        nwPath = Path.GetDirectoryName(nwPath);
                        nwPath = Path.GetDirectoryName(nwPath);
                        // A row with Photo Logo.jpg and all other cells null is added to the
                        // caller's first table, so the logo is copied like a product picture. The
                        // row stays in the table afterwards.
                        DataRow dr = tables.Tables[0].NewRow();
                        dr["Photo"] = "Logo.jpg";
                        tables.Tables[0].Rows.Add(dr);
                        // Pictures are matched by exact file name, ignoring case.
                        CheckPicturesFile(tables.Tables[0], fext.ToList(), ref filesCad, @"Pictures", brand, ref originals, ThreadID);
                        CreaFileZipStorico(originals, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Pictures_" + brand.Descrizione);
                        break;
                    case ".RFA":
                        try
                        {
                            tmpPath = Path.Combine(IQuoteContext.LibPath, "RevitFamilies", brand.LibraryFolder.Replace('/', '\\'));
                            listaFiles = Directory.GetFiles(tmpPath, "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch { }
                        nwPath = fext.First();
                        nwPath = nwPath.Substring(customerPath.Length + 1);
                        nwPath = Path.GetDirectoryName(nwPath);
                        // CHECK REVIT FAMILY for differencies of files
                        CheckRevitFamilyFiles(tables.Tables[0], fext.ToList(), ref filesCad, @"RevitFamilies", brand, ref originals, ThreadID);
                        CreaFileZipStorico(originals, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_RevitFamilies_" + brand.Descrizione);
                        break;
                    default:
                        break;
                }
                // Runs after every extension group. listaFiles keeps its value from the previous
                // group when the current one is not a known type or its library folder cannot be
                // listed. filesCad accumulates across all groups.
                CleanUpExchangeFiles(listaFiles, filesCad, lista, ThreadID);
            }
        }

        /// <summary>
        /// For each row with a CAD (dwg) name, finds the first delivered file whose path contains
        /// that name, ignoring case, so K10 can match K100.dwg. The delivered file is compared by
        /// MD5 with an archived copy under Originali, two folders above LibPath. When that copy or
        /// the library file is missing, or the hashes differ, the file is copied to the archive and
        /// to the library as &lt;name&gt;-3D.dwg. Returns true if any file was copied or found
        /// different.
        /// </summary>
        internal bool CheckCadBlockFiles(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string CartellaDestinazione, string CartellaOrigine, Brand brand, ref List<string> listaFiledaConvertire, ref List<string> listaFileOriginali, Guid? ThreadID)
        {
            bool Changed = true;
            // Integer division again: 4 files give 25 per processed row.
            double percUnit = 100 / (listaFileCustomer.Count == 0 ? 1 : listaFileCustomer.Count);
            ThreadManagerController.SetThreadStato(ThreadID, "Moving CadBlock Files...");
            bool result = false;
            foreach (DataRow dr in products.Rows)
            {
                string nomeFile = dr.Field<string>("CAD (dwg)");
                if (string.IsNullOrEmpty(nomeFile))
                    continue;
                string pathCustomer = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(nomeFile.ToUpper()));
                if (string.IsNullOrEmpty(pathCustomer) || string.IsNullOrEmpty(nomeFile))
                    continue;
                // The library folder is created from the sheet name before pathDestinazione is
                // reassigned to the archive path.
                string pathDestinazione = Path.Combine(IQuoteContext.LibPath, CartellaDestinazione, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(nomeFile));
                Directory.CreateDirectory(Path.GetDirectoryName(pathDestinazione));
                // idx uses the delivered file's name, and the 3D copy adds -3D before the
                // extension: Oven.dwg gives Oven-3D.dwg.
                string idx = Path.Combine(IQuoteContext.LibPath, CartellaDestinazione, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(pathCustomer));
                string idx3D = Path.Combine(Path.GetDirectoryName(idx), Path.GetFileNameWithoutExtension(idx) + "-3D.dwg");

                // The archive root is LibPath with its last two folders removed, plus Originali
                // and the customer subfolder. When the brand's parent has one fixed description,
                // the brand description replaces LibraryFolder in the path.
                if (brand.Parent == null || (brand.Parent != null && !brand.Parent.Descrizione.ToUpper().Equals("SYTAVIO SPA")))
                    pathDestinazione = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), "Originali", CartellaOrigine, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(pathCustomer));
                else
                    pathDestinazione = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), "Originali", CartellaOrigine, brand.Descrizione, Path.GetFileName(pathCustomer));
                Directory.CreateDirectory(Path.GetDirectoryName(pathDestinazione));
                ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, percUnit);
                // Only delivered files with a .dwg extension and a non-empty name go on; anything
                // else is neither copied nor recorded.
                if (!string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(pathDestinazione)) && Path.GetExtension(pathDestinazione).Equals(".dwg", StringComparison.OrdinalIgnoreCase))
                {
                    // When BothFilesExist is true for the archive copy and idx, both paths are
                    // recorded before the hashes are compared, so identical files are still marked
                    // as checked.
                    if (BothFilesExist(pathDestinazione, idx))
                    {
                        FileInfo file = new(pathDestinazione);
                        listaFileControllati.Add(idx);
                        listaFileOriginali.Add(pathDestinazione);
                        try
                        {
                            string hashFileBo, hashFileFe;
                            using (var md5 = MD5.Create())
                            {
                                using (var stream = File.OpenRead(file.FullName))
                                {
                                    var hash = md5.ComputeHash(stream);
                                    hashFileFe = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }
                            file = new(pathCustomer);
                            using (var md5 = MD5.Create())
                            {
                                using (var stream = File.OpenRead(file.FullName))
                                {
                                    var hash = md5.ComputeHash(stream);
                                    hashFileBo = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }
                            // The hashes are compared as uppercase hex strings of 32 characters.
                            if (!hashFileBo.Equals(hashFileFe))
                            {
                                // The list check makes each -3D target copied and listed only
                                // once, even when several rows name the same drawing.
                                if (!listaFiledaConvertire.Contains(idx3D))
                                {
                                    listaFiledaConvertire.Add(idx3D);
                                    File.Copy(pathCustomer, idx3D, true);
                                    File.Copy(pathCustomer, pathDestinazione, true);
                                }
                                result |= Changed;
                            }
                        }
                        catch (Exception ex) { if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = $"Error on check cadblocks file for brand: {brand.Descrizione}", ErrorID = 6039, ErrorMessage = ex.Message }.WriteToLog(); new DataExchangeWriteLog { ProcessName = $"Error on check cadblocks file for brand: {brand.Descrizione}", ErrorID = 6039, ErrorMessage = ex.Message }.WriteToLog(); }
                    }
                    else
                    {
                        // When either file is missing, the library path is recorded, and the
                        // archive and 3D copies are both written, again once per -3D target.
                        try
                        {
                            listaFileControllati.Add(idx);
                            if (!listaFiledaConvertire.Contains(idx3D))
                            {
                                listaFiledaConvertire.Add(idx3D);
                                listaFileOriginali.Add(pathDestinazione);
                                File.Copy(pathCustomer, pathDestinazione, true);
                                File.Copy(pathCustomer, idx3D, true);
                            }
                            result |= Changed;
                        }
                        catch (Exception ex) { if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = $"Error on check cadblocks file for brand: {brand.Descrizione}", ErrorID = 6040, ErrorMessage = ex.Message }.WriteToLog(); new DataExchangeWriteLog { ProcessName = $"Error on check cadblocks file for brand: {brand.Descrizione}", ErrorID = 6040, ErrorMessage = ex.Message }.WriteToLog(); }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Copies pictures named in the Photo column into
        /// LibPath/&lt;Cartella&gt;/&lt;LibraryFolder&gt;. A library file that already exists is
        /// replaced only when its MD5 differs, and a missing one is copied. Each checked
        /// destination goes into listaFileControllati and each copied one into
        /// listaFileDaConvertire.
        /// </summary>
        private void CheckPicturesFile(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool Changed = true;
            foreach (DataRow dr in products.Rows)
            {
                string nomeFile = dr.Field<string>("Photo");
                // Matching is by whole file name, ignoring case. A null Photo cell matches
                // nothing, so the row is skipped.
                string pathCustomer = listaFileCustomer.FirstOrDefault(a => Path.GetFileName(a).Equals(nomeFile, StringComparison.OrdinalIgnoreCase));
                bool result = false;
                if (string.IsNullOrEmpty(pathCustomer) || string.IsNullOrEmpty(nomeFile))
                    continue;
                string pathDestinazione = Path.Combine(IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(nomeFile));
                Directory.CreateDirectory(Path.GetDirectoryName(pathDestinazione));

                // The library name comes from the sheet cell, not from the delivered file, so the
                // stored name follows the sheet even when the two differ in case.
                if (File.Exists(pathDestinazione))
                {
                    FileInfo file = new(pathDestinazione);
                    listaFileControllati.Add(pathDestinazione);
                    try
                    {
                        string hashFileBo, hashFileFe;
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(file.FullName))
                            {
                                var hash = md5.ComputeHash(stream);
                                hashFileFe = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        file = new(pathCustomer);
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(file.FullName))
                            {
                                var hash = md5.ComputeHash(stream);
                                hashFileBo = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        if (!hashFileBo.Equals(hashFileFe))
                        {
                            listaFileDaConvertire.Add(pathDestinazione);
                            File.Copy(pathCustomer, pathDestinazione, true);
                            result |= Changed;
                        }
                    }
                    catch (Exception ex) { if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = $"Error on check pictures file for brand: {brand.Descrizione}", ErrorID = 6041, ErrorMessage = ex.Message }.WriteToLog(); new DataExchangeWriteLog { ProcessName = $"Error on check pictures file for brand: {brand.Descrizione}", ErrorID = 6041, ErrorMessage = ex.Message }.WriteToLog(); }
                }
                else
                {
                    try
                    {
                        listaFileControllati.Add(pathDestinazione);
                        listaFileDaConvertire.Add(pathDestinazione);
                        File.Copy(pathCustomer, pathDestinazione, true);
                        result |= Changed;
                    }
                    catch (Exception ex) { if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = $"Error on check pictures file for brand: {brand.Descrizione}", ErrorID = 6042, ErrorMessage = ex.Message }.WriteToLog(); new DataExchangeWriteLog { ProcessName = $"Error on check pictures file for brand: {brand.Descrizione}", ErrorID = 6042, ErrorMessage = ex.Message }.WriteToLog(); }
                }
            }
        }

        /// <summary>
        /// Copies data sheets for each language into
        /// LibPath/&lt;Cartella&gt;/&lt;LibraryFolder&gt;/&lt;language code&gt;. For each language
        /// key, the rows of the tables whose name contains the key are used, reading the French or
        /// Spanish column where needed. A sheet name is then matched to a delivered file whose path
        /// contains both the language tag and the name, and copied when missing or different by
        /// MD5.
        /// </summary>
        private void CheckTechnicsFile(DataSet tables, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool Changed = true;

            Dictionary<string, Tuple<string, string>> linguaLingua = new()
            {
                {"_ALL", Tuple.Create("en", "EN") },
                {"_ITA", Tuple.Create("it", "it-IT") },
                {"_POR", Tuple.Create("pt", "pt-PT") },
                {"_FRA", Tuple.Create("fr", "fr-FR") },
                {"_SPAIN", Tuple.Create("es-ES", "es-ES") },
                {"_USA", Tuple.Create("en-US", "en-US") },
                {"_UKS", Tuple.Create("en-GB", "en-GB") },
                {"_SEA", Tuple.Create("en-ASIA", "EN1") },
            };

            // drTableToUse and colDescription are reset for every language, so one language's rows
            // and column never carry over into the next.
            List<DataRow> drTableToUse = new();
            string colDescription = "Product Sheet";
            foreach (var lingue in linguaLingua)
            {
                drTableToUse.Clear();
                colDescription = "Product Sheet";
                foreach (DataTable table in tables.Tables)
                {
                    // When several tables contain the key, the rows of the last one are used.
                    if (table.TableName.ToUpper().Contains(lingue.Key)) drTableToUse = table.Select().ToList();
                    else continue;
                    if (table.TableName.Contains("_FRA")) colDescription = "Fiche technique";
                    else if (table.TableName.Contains("_SPAIN")) colDescription = "Ficha técnica";
                }


                foreach (DataRow dr in drTableToUse)
                {
                    try
                    {
                        string nomeFile = dr.Field<string>(colDescription);
                        // The language tag is a plain substring test on the whole path,
                        // case-sensitive, and the name test ignores case. An empty sheet name
                        // throws inside the lambda, and the empty catch below drops the row.
                        string pathCustomer = listaFileCustomer.FirstOrDefault(a => a.Contains(lingue.Value.Item1) && a.ToUpper().Contains(Path.GetFileNameWithoutExtension(nomeFile).ToUpper()));
                        bool result = false;
                        if (string.IsNullOrEmpty(pathCustomer) || string.IsNullOrEmpty(nomeFile))
                            continue;
                        string pathDestinazione = Path.Combine(IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), lingue.Value.Item2, Path.GetFileName(nomeFile));
                        Directory.CreateDirectory(Path.GetDirectoryName(pathDestinazione));
                        if (File.Exists(pathDestinazione))
                        {
                            FileInfo file = new(pathDestinazione);
                            listaFileControllati.Add(pathDestinazione);
                            try
                            {
                                string hashFileBo, hashFileFe;
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(file.FullName))
                                    {
                                        var hash = md5.ComputeHash(stream);
                                        hashFileFe = BitConverter.ToString(hash).Replace("-", "");
                                    }
                                }
                                file = new(pathCustomer);
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(file.FullName))
                                    {
                                        var hash = md5.ComputeHash(stream);
                                        hashFileBo = BitConverter.ToString(hash).Replace("-", "");
                                    }
                                }
                                if (!hashFileBo.Equals(hashFileFe))
                                {
                                    listaFileDaConvertire.Add(pathDestinazione);
                                    File.Copy(pathCustomer, pathDestinazione, true);
                                    result |= Changed;
                                }
                            }
                            catch (Exception ex) { if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = $"Error on check data sheet file for brand: {brand.Descrizione}", ErrorID = 6043, ErrorMessage = ex.Message }.WriteToLog(); new DataExchangeWriteLog { ProcessName = $"Error on check data sheet file for brand: {brand.Descrizione}", ErrorID = 6043, ErrorMessage = ex.Message }.WriteToLog(); }
                        }
                        else
                        {
                            try
                            {
                                listaFileControllati.Add(pathDestinazione);
                                listaFileDaConvertire.Add(pathDestinazione);
                                File.Copy(pathCustomer, pathDestinazione, true);
                                result |= Changed;
                            }
                            catch (Exception ex) { if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = $"Error on check data sheet file for brand: {brand.Descrizione}", ErrorID = 6044, ErrorMessage = ex.Message }.WriteToLog(); new DataExchangeWriteLog { ProcessName = $"Error on check data sheet file for brand: {brand.Descrizione}", ErrorID = 6044, ErrorMessage = ex.Message }.WriteToLog(); }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Copies Revit families named in the BIM Revit (rfa) column into
        /// LibPath/&lt;Cartella&gt;/&lt;LibraryFolder&gt;. The delivered file is found by a path
        /// that contains the name, ignoring case. It is copied when the library file is missing or
        /// differs by MD5, and is recorded in the same two lists as pictures.
        /// </summary>
        private void CheckRevitFamilyFiles(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool Changed = true;
            foreach (DataRow dr in products.Rows)
            {
                string nomeFile = dr.Field<string>("BIM Revit (rfa)");
                // Only the first of several names is used, and spaces are trimmed from it: "A.rfa,
                // B.rfa" gives A.rfa.
                if (!string.IsNullOrEmpty(nomeFile) && nomeFile.Contains(","))
                    nomeFile = nomeFile.Split(',')[0];
                else if (string.IsNullOrEmpty(nomeFile))
                    continue;
                nomeFile = nomeFile.Trim(' ');
                // Any delivered path containing the name matches, ignoring case, and the first one
                // found is taken.
                string pathCustomer = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(nomeFile.ToUpper()));
                bool result = false;
                if (string.IsNullOrEmpty(pathCustomer) || string.IsNullOrEmpty(nomeFile))
                    continue;
                string pathDestinazione = Path.Combine(IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(nomeFile));
                Directory.CreateDirectory(Path.GetDirectoryName(pathDestinazione));

                if (File.Exists(pathDestinazione))
                {
                    FileInfo file = new(pathDestinazione);
                    listaFileControllati.Add(pathDestinazione);
                    try
                    {
                        string hashFileBo, hashFileFe;
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(file.FullName))
                            {
                                var hash = md5.ComputeHash(stream);
                                hashFileFe = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        file = new(pathCustomer);
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(file.FullName))
                            {
                                var hash = md5.ComputeHash(stream);
                                hashFileBo = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        if (!hashFileBo.Equals(hashFileFe))
                        {
                            listaFileDaConvertire.Add(pathDestinazione);
                            File.Copy(pathCustomer, pathDestinazione, true);
                            result |= Changed;
                        }
                    }
                    catch (Exception ex) { if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = $"Error on check revit file for brand: {brand.Descrizione}", ErrorID = 6045, ErrorMessage = ex.Message }.WriteToLog(); new DataExchangeWriteLog { ProcessName = $"Error on check revit file for brand: {brand.Descrizione}", ErrorID = 6045, ErrorMessage = ex.Message }.WriteToLog(); }
                }
                else
                {
                    try
                    {
                        listaFileControllati.Add(pathDestinazione);
                        listaFileDaConvertire.Add(pathDestinazione);
                        File.Copy(pathCustomer, pathDestinazione, true);
                        result |= Changed;
                    }
                    catch (Exception ex) { if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = $"Error on check revit file for brand: {brand.Descrizione}", ErrorID = 6046, ErrorMessage = ex.Message }.WriteToLog(); new DataExchangeWriteLog { ProcessName = $"Error on check revit file for brand: {brand.Descrizione}", ErrorID = 6046, ErrorMessage = ex.Message }.WriteToLog(); }
                }
            }
        }
    }
}
