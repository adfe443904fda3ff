/*
 * Imports one brand's catalogue from DataTables whose columns carry sheet headings such as Code,
 * Voltage, Family or Price. The data covers articles, their descriptions, electrical connection
 * properties, a navigation tree and two price lists, plus the CAD, picture and Revit files the
 * rows name. The imports load the brand's stored records untracked from IQuoteContext and compare
 * them with the rows. Every new, changed or vanished record goes into the matching list under de,
 * stamped with a LastUpdateVersion taken from the brand. Descriptions and connections look for an
 * article in de.Articolo.Lista before the database, so they see what CreateArticleDataTable added
 * when it runs first on the same de, while CreatePriceListList replaces de with a fresh object for
 * each of its two lists and writes each to an .iql file. CheckFile groups the brand's customer
 * files by extension and copies those named in the first table into the library when the target is
 * missing or its MD5 differs.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange.Belvenia
{
    /// <summary>
    /// Most Create… imports follow one pattern: check br and db, log START, compare each row with
    /// the stored entity, add new, changed or vanished entities to a list under de with a version
    /// stamp, and log END. A row that throws is logged with its row number and counted, and the
    /// loop goes on with the next row.
    /// </summary>
    class BelveniaDataExchangeController : DataExchangeBaseController
    {
        #region Private Methods
        /// <summary>
        /// Parses a voltage field of the form voltage, V, phase, dash, current, A, dash, frequency,
        /// Hz into {voltage, phase, current, frequency}. For "400V3N-16A-50Hz" it returns
        /// {"400/400", "3N/3N", "16/16", "50"}: voltage, phase and current are each written twice
        /// around a slash when non-empty, and "50Hz" loses only its "Hz". For "230V-10A-50Hz" the
        /// phase part after V is empty and stays "". Any exception, such as a null field or too few
        /// dash-separated parts, makes it return null.
        /// </summary>
        private string[] CreatePropertyString(string field)
        {
            try
            {
                string[] fields = null;
                // A field may hold several lines; each is parsed in turn, but the four variables
                // are overwritten on every pass, so only the last line's values reach the result.
                if (field.Contains("\n"))
                {
                    fields = field.Split('\n');
                }
                else
                    fields = new string[] { field };
                string volt = "";
                string volt1 = "";
                string amp = "";
                string fr = "";
                foreach (string item in fields)
                {
                    // electric[0], [1] and [2] are all read below, so a line with fewer than two
                    // dashes throws IndexOutOfRangeException and the whole call returns null.
                    string[] electric = item.Split('-');
                    // Splitting on 'V' puts the voltage before the first V in Volt[0] and the
                    // phase text after it in Volt[1]; a line with no V leaves one element, so
                    // reading Volt[1] throws and the call returns null.
                    string[] Volt = electric[0].Split('V');
                    volt = Volt[0].Trim(' ');
                    // A non-empty voltage is doubled around a slash, so "230" becomes "230/230";
                    // an empty one stays empty.
                    if (!String.IsNullOrEmpty(volt))
                        volt = volt + "/" + Volt[0].Trim(' ');
                    volt1 = Volt[1].Trim(' ');
                    if (!String.IsNullOrEmpty(volt1))
                        volt1 = volt1 + "/" + Volt[1].Trim(' ');
                    // Trailing spaces and trailing A characters are stripped, so "16A " gives
                    // "16", and the doubled form becomes "16/16".
                    amp = electric[1].TrimEnd(' ').TrimEnd('A').Trim(' ');
                    if (!String.IsNullOrEmpty(amp))
                        amp = amp + "/" + electric[1].Trim(' ').TrimEnd('A');
                    // Only the text "Hz" is removed; surrounding spaces stay, so " 50 Hz" gives "
                    // 50 ".
                    fr = electric[2].Replace("Hz", "");
                }
                // The array order (voltage, phase, current, frequency) is what
                // GetListaProprietaAllacciamento2 reads as res[0] to res[3].
                return new string[] { volt, volt1, amp, fr };
            }
            catch (Exception e)
            {
                // Callers treat null as no usable electrical data and skip that connection type.
                return null;
            }

        }

        #endregion

        /// <summary>
        /// Creates or updates the brand's articles from one row per product, keyed by the Code
        /// column, then marks as deleted every stored article of the brand whose code no row
        /// carries. New, changed and deleted articles go into de.Articolo.Lista stamped with
        /// br.LastUpdateVersion + 1. Returns 0 when no row threw, 1 when at least one row threw,
        /// and 2 when br or db is null.
        /// </summary>
        internal int CreateArticleDataTable(DataTable data, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            bool ti = true;

            // Without a brand or context nothing can be looked up, so the START, error and END
            // entries are written both with ThreadID and without it before returning 2.
            if (br == null || db == null)
            {
                //scrivo nel log di errore
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters = ((br?.Descrizione == null) ? "NULL" : br.Descrizione) + ", Articolo" }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleImportTable", ErrorID = 6025, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters = ((br?.Descrizione == null) ? "NULL" : br.Descrizione) + ", Articolo" }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "CreateArticleImportTable", ErrorID = 6025, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                return 2;
            }

            // Sets the status text shown for ThreadID and resets its main progress to 0; this
            // method does not advance the progress afterwards.
            ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Registry: " + br.Descrizione + "...");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

            // Log entries go to the ThreadID log only when a thread id is given, and to the
            // general log in every case.
            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters = br.Descrizione }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters = br.Descrizione }.WriteToLog();

            //Recupero i common data
            var forn = de.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == "Belvenia Catering Equipment")?.FirstOrDefault();
            // The supplier, a fixed company name, is sought first in de.Anagrafica.Lista, then in
            // the database, and created with a fresh Guid only when neither has it, so repeated
            // calls on the same de reuse one record.
            if (forn == null)
            {
                forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == "Belvenia Catering Equipment")?.FirstOrDefault();
                if (forn == null)
                    forn = new Anagrafica() { Ragionesociale = "Belvenia Catering Equipment", Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore };

                // A supplier read from the database or newly created is added to
                // de.Anagrafica.Lista once; the Id check keeps a second entry with the same Id
                // out.
                if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null)
                    de.Anagrafica.Lista.Add(forn);
            }

            // Counts rows whose processing threw; only whether it is zero affects the result.
            int warnings = 0;

            //carico la lista con codici con quantità possibili
            IDictionary<string, Articolo> Articoli = db.Articoli.Include(a=>a.RifBrand).Include(a=>a.RifFornitore).Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id&&a.Type==TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice, a => a);
            // i is the 1-based row number written to the log. Articoli, built just above, holds
            // this brand's stored articles of type Articolo keyed by exact code; they are loaded
            // untracked, and ToDictionary throws on a duplicate or null code, which leaves the
            // method before any row is read.
            int i = 0;
            // Each row is handled inside its own try, so one bad row is logged and counted while
            // the remaining rows still run.
            foreach (System.Data.DataRow row in data.Rows)
            {
                try
                {
                    i++;
                    bool modificato = false;
                    // The lookup is ordinal and case-sensitive, so "AB1" and "ab1" are different
                    // articles; a null Code throws here and the row counts as a warning.
                    Articoli.TryGetValue(row.Field<string>("Code"), out Articolo art);
                    if (art == null)
                    {
                        // A code not stored for this brand becomes a new article with a fresh Id
                        // and the brand as owner; the supplier is set further down.
                        art = new Articolo()
                        {
                            Id = Guid.NewGuid(),
                            RifBrand = br,
                            RefRevisione = null,
                            RifFornitore = null
                        };

                        // The Code column fills both Codice and Modello, and the article starts
                        // active with the current UTC time.
                        art.Codice = row.Field<string>("Code");
                        art.Modello = row.Field<string>("Code");
                        art.Status = Stato.Attivo;
                        art.Dataupdate = DateTime.UtcNow;
                        art.Type = TipoArticolo.Articolo;
                        // Sizes, weight, volume and power come from text columns through
                        // StringToDouble; the units are those in the column headings (mm, kg, m3,
                        // kW).
                        art.Larghezza = StringToDouble(row.Field<string>("Width (mm)")); ;
                        art.Profondita = StringToDouble(row.Field<string>("Depth (mm)"));
                        art.Altezza = StringToDouble(row.Field<string>("Height (mm)"));
                        art.Peso = StringToDouble(row.Field<string>("Weight (kg)"));
                        art.Volume = StringToDouble(row.Field<string>("Volume (m3)"));
                        art.KwGas = StringToDouble(row.Field<string>("Gas Power kw"));
                        art.KwElettrico = StringToDouble(row.Field<string>("Electric Power kw"));
                        // Steam power, like CodPnc and KwRefrigerante below, is set to a fixed
                        // value rather than read from the row.
                        art.KwVapore = 0;
                       
                        art.LarghezzaImballo = StringToDouble(row.Field<string>("PackageWidth (mm)"));
                        art.ProfonditaImballo = StringToDouble(row.Field<string>("PackageDepth (mm)"));
                        art.AltezzaImballo = StringToDouble(row.Field<string>("PackageHeight (mm)"));
                        art.PesoImballo = StringToDouble(row.Field<string>("PackageWeight (kg)"));
                        art.VolumeImballo = StringToDouble(row.Field<string>("PackageVolume (m3)"));
                        art.CodPnc = "";
                        art.KwRefrigerante = 0;
                        // Only the last path segment of the image link is stored, the same name
                        // DownloadPics and CheckPicturesFile use for the local copy.
                        art.Filephoto = Path.GetFileName(row.Field<string>("Link to image"));
                        // The CAD and Revit columns are stored as written; CheckCadBlockFiles and
                        // CheckRevitFamilyFiles later match them against customer files by
                        // substring.
                        art.Filedwg = row.Field<string>("CADBlock");
                        art.FileRfa = row.Field<string>("RevitFamily");
                        art.RifFornitore = forn;
                        // New articles take the brand's version plus one, the same stamp used for
                        // changed and deleted articles in this method.
                        art.LastUpdateVersion = br.LastUpdateVersion + 1;
                        de.Articolo.Lista.Add(art);
                    }
                    else
                    {
                        // For a stored article, each field is compared with the row before being
                        // overwritten, and modificato collects whether any comparison differed.
                        modificato |= !art.Codice.Equals(row.Field<string>("Code"));
                        art.Codice = row.Field<string>("Code");
                        modificato |= !art.Modello.Equals(row.Field<string>("Code"));
                        art.Modello = row.Field<string>("Code");
                        // A previously deleted article that reappears in the sheet is reactivated
                        // and counts as changed.
                        modificato |= art.Status != Stato.Attivo; ;
                        art.Status = Stato.Attivo;
                        // Dataupdate and Type are overwritten without touching modificato, so an
                        // article with no other difference is left out of de.
                        art.Dataupdate = DateTime.UtcNow;
                        art.Type = TipoArticolo.Articolo;
                        // Each measure is compared with == on the parsed value, so only an exact
                        // numeric difference marks the article.
                        modificato |= !(art.Larghezza == StringToDouble(row.Field<string>("Width (mm)")));
                        art.Larghezza = StringToDouble(row.Field<string>("Width (mm)"));
                        modificato |= !(art.Profondita == StringToDouble(row.Field<string>("Depth (mm)")));
                        art.Profondita = StringToDouble(row.Field<string>("Depth (mm)"));
                        modificato |= !(art.Altezza == StringToDouble(row.Field<string>("Height (mm)")));
                        art.Altezza = StringToDouble(row.Field<string>("Height (mm)"));
                        modificato |= !(art.Peso == StringToDouble(row.Field<string>("Weight (kg)")));
                        art.Peso = StringToDouble(row.Field<string>("Weight (kg)"));
                        modificato |= !(art.Volume == StringToDouble(row.Field<string>("Volume (m3)")));
                        art.Volume = StringToDouble(row.Field<string>("Volume (m3)"));
                        modificato |= !(art.KwGas == StringToDouble(row.Field<string>("Gas Power kw")));
                        art.KwGas = StringToDouble(row.Field<string>("Gas Power kw"));
                        modificato |= !(art.KwElettrico == StringToDouble(row.Field<string>("Electric Power kw")));
                        art.KwElettrico = StringToDouble(row.Field<string>("Electric Power kw"));
                        modificato |= !(art.LarghezzaImballo == StringToDouble(row.Field<string>("PackageWidth (mm)")));
                        art.LarghezzaImballo = StringToDouble(row.Field<string>("PackageWidth (mm)"));
                        modificato |= !(art.ProfonditaImballo == StringToDouble(row.Field<string>("PackageDepth (mm)")));
                        art.ProfonditaImballo = StringToDouble(row.Field<string>("PackageDepth (mm)"));
                        modificato |= !(art.AltezzaImballo == StringToDouble(row.Field<string>("PackageHeight (mm)")));
                        art.AltezzaImballo = StringToDouble(row.Field<string>("PackageHeight (mm)"));
                        modificato |= !(art.PesoImballo == StringToDouble(row.Field<string>("PackageWeight (kg)")));
                        art.PesoImballo = StringToDouble(row.Field<string>("PackageWeight (kg)"));
                        modificato |= !(art.VolumeImballo == StringToDouble(row.Field<string>("PackageVolume (m3)")));
                        art.VolumeImballo = StringToDouble(row.Field<string>("PackageVolume (m3)"));
                        // These fixed values are assigned without comparison and by themselves
                        // never cause the article to be added.
                        art.CodPnc = "";
                        art.KwRefrigerante = 0;
                        // A null stored file name flags a change when the table gives a file
                        // name.
                        modificato |= !string.Equals(art.Filephoto, Path.GetFileName(row.Field<string>("Link to image")));
                        art.Filephoto = Path.GetFileName(row.Field<string>("Link to image"));
                        modificato |= !string.Equals(art.Filedwg, row.Field<string>("CADBlock"));
                        art.Filedwg = row.Field<string>("CADBlock");
                        modificato |= !string.Equals(art.FileRfa, row.Field<string>("RevitFamily")); ;
                        art.FileRfa = row.Field<string>("RevitFamily");
                        // The supplier counts as changed only when both the stored and the new
                        // supplier exist and their Ids differ; a stored null supplier is replaced
                        // by forn without marking the article.
                        modificato |= art.RifFornitore != null && forn != null && art.RifFornitore.Id != forn.Id;
                        art.RifFornitore = forn;

                        // Changed articles get the new version and join de.Articolo.Lista;
                        // unchanged ones are edited in memory but added nowhere, and being
                        // untracked they are not recorded by the context either.
                        if (modificato == true)
                        {
                            art.LastUpdateVersion = br.LastUpdateVersion + 1;
                            de.Articolo.Lista.Add(art);
                        }
                    }

                }
                catch (Exception e)
                {
                    // A failed row is logged with its row number and counted, and the loop moves
                    // on.
                    if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 6026, RowNumber = i, ErrorMessage = (e.Message) }.WriteToLog();
                    new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 6026, RowNumber = i, ErrorMessage = (e.Message) }.WriteToLog();
                    warnings++;
                }
            }
            // Deletion pass: a stored article counts as present when any row's Code equals its key
            // exactly; the inner loop reads every row for every stored article.
            bool found = false;
            foreach (var a in Articoli)
            {
                found = false;
                foreach (DataRow r in data.Rows)
                {
                    if (a.Key.Equals(r.Field<string>("Code")))
                        found |= ti;
                    else
                        found = found;
                }
                if (!found)
                {
                    // Missing articles are marked Cancellato and stamped rather than removed, so
                    // the deletion travels as a change in de.Articolo.Lista.
                    a.Value.Status = Stato.Cancellato;
                    a.Value.LastUpdateVersion = br.LastUpdateVersion + 1;
                    de.Articolo.Lista.Add(a.Value);
                }
            }
            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            // Any number of row errors gives 1; none gives 0.
            return (warnings == 0) ? warnings : 1;
        }
        /// <summary>
        /// Adds or updates the Italian and English short and long descriptions for each product
        /// row. An article is taken from de.Articolo.Lista first and from the stored articles
        /// otherwise, so running CreateArticleDataTable first on the same de lets new products get
        /// descriptions. Returns 0, 1 or 2 with the same meaning as CreateArticleDataTable.
        /// </summary>
        internal int CreateArticleDescriptionDataTable(DataTable table, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            if (br == null || db == null)
            {
                //scrivo nel log di errore
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = ((br?.Descrizione == null) ? "NULL" : br.Descrizione) + ", Descrizioni, Schede" }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 6027, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = ((br?.Descrizione == null) ? "NULL" : br.Descrizione) + ", Descrizioni, Schede" }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 6027, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                return 2;
            }

            ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Descriptions: " + br.Descrizione + "...");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

            //Comincio passando le righe dettaglio
            IDictionary<string, Articolo> Articoli = db.Articoli.Where(a => a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice, a => a);
            // Articoli, built just above from the database, is keyed by exact code and throws on a
            // duplicate code before any row is handled.
            int warnings = 0;
            //Carico le lingue in un dizionario 
            List<Tuple<string, string, string>> linguaggi = new List<Tuple<string, string, string>>();
            // Each tuple holds the key matched against Lingua.DescrizioneBreve, then the names of
            // the short and long description columns for that language.
            linguaggi.Add(new Tuple<string, string, string>("it-IT", "Descrizione breve", "Descrizione lungo"));
            linguaggi.Add(new Tuple<string, string, string>("EN", "Short Description", "Long Description"));
            int i = 0;
            foreach (System.Data.DataRow prod in table.Rows)
            {
                // i grows before the try, so the logged row number matches the row's position even
                // for rows that fail.
                i++;
                try
                {
                    // modificato is per row, not per language: once the first language differs,
                    // the second is also stamped and added even if its own text is unchanged.
                    bool modificato = false;
                    // Looking in de first picks up articles created or changed earlier in the same
                    // run, including ones not yet in the database.
                    Articolo Art = de.Articolo.Lista.Where(a => a.Codice == prod.Field<string>("Code"))?.FirstOrDefault();
                    if (Art == null)
                    {
                        Articoli.TryGetValue(prod.Field<string>("Code"), out Art);
                        // An unknown code throws, which the catch logs and counts as a warning for
                        // this row.
                        if (Art == null) throw new Exception(string.Format("Article with code {0} not found", prod.Field<string>("Code")));
                    }

                    foreach (var lingua in linguaggi)
                    {
                        // The language comes from de.Lingua.Lista by its DescrizioneBreve, and the
                        // query below filters on its Id.
                        Lingua linguaObj = de.Lingua.Lista.Where(l => l.DescrizioneBreve == lingua.Item1)?.FirstOrDefault();

                        // One untracked query per language per row fetches the stored description
                        // for this article and language.
                        ArticoloDescrizione ArtDescrizione = db.ArticoliDescrizione.Include(a => a.RifArticolo).Include(a => a.RifLanguage).Where(p => p.RifArticolo.Id == Art.Id && p.RifLanguage.Id == linguaObj.Id).AsNoTracking().FirstOrDefault();
                        if (ArtDescrizione == null)
                        {
                            // A new description takes the article's current status, so
                            // descriptions of a deleted article are created as deleted.
                            ArtDescrizione = new ArticoloDescrizione()
                            {
                                DescrizBreve = prod.Field<string>(lingua.Item2),
                                DescrizCompleta = prod.Field<string>(lingua.Item3),
                                Status = Art.Status,
                                Dataupdate = DateTime.UtcNow,
                                RifLanguage = linguaObj,
                                RifArticolo = Art,
                                Id = Guid.NewGuid()
                            };
                            // Descriptions are stamped with br.LastUpdateVersion itself, whereas
                            // articles in CreateArticleDataTable get br.LastUpdateVersion + 1.
                            ArtDescrizione.LastUpdateVersion = br.LastUpdateVersion;
                            // A language whose short and long texts are both null or empty gets no
                            // new description.
                            if (!string.IsNullOrEmpty(ArtDescrizione.DescrizBreve) || !string.IsNullOrEmpty(ArtDescrizione.DescrizCompleta))
                                de.ArticoloDescrizione.Lista.Add(ArtDescrizione);
                        }
                        else
                        {
                            // The short text is compared ignoring case and the long text exactly,
                            // and a stored null counts as a change; with stored short "Oven" and
                            // sheet "OVEN" nothing is flagged, yet the sheet's casing is still
                            // written into the entity.
                            modificato |= ArtDescrizione.DescrizBreve == null || !ArtDescrizione.DescrizBreve.Equals(prod.Field<string>(lingua.Item2), StringComparison.OrdinalIgnoreCase);
                            ArtDescrizione.DescrizBreve = prod.Field<string>(lingua.Item2);
                            modificato |= ArtDescrizione.DescrizCompleta == null || !ArtDescrizione.DescrizCompleta.Equals(prod.Field<string>(lingua.Item3));
                            ArtDescrizione.DescrizCompleta = prod.Field<string>(lingua.Item3);
                            // The description's status follows the article's, so reactivating or
                            // deleting an article also marks its descriptions as changed.
                            modificato |= ArtDescrizione.Status != Art.Status;
                            ArtDescrizione.Status = Art.Status;
                            ArtDescrizione.Dataupdate = DateTime.UtcNow;
                            // Changed descriptions are stamped and added; the Dataupdate
                            // assignment alone never adds one.
                            if (modificato == true)
                            {
                                ArtDescrizione.LastUpdateVersion = br.LastUpdateVersion;
                                de.ArticoloDescrizione.Lista.Add(ArtDescrizione);
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    // The log entry carries the table name as well as the row number.
                    if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = string.Format("Importing produtcs descriptions {0}", table.TableName), ErrorID = 6028, RowNumber = i, ErrorMessage = (e.Message) }.WriteToLog();
                    new DataExchangeWriteLog() { ProcessName = string.Format("Importing produtcs descriptions {0}", table.TableName), ErrorID = 6028, RowNumber = i, ErrorMessage = (e.Message) }.WriteToLog();
                    warnings++;
                }
            }

            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            return (warnings == 0) ? warnings : 1;
        }
        /// <summary>
        /// Builds the article–connection links and their electrical property values from each
        /// product row. A row yields ELE1 or ELE3 from its Voltage text and GAS when Gas Power is
        /// filled; each type is turned into property instances, matched to the connection with that
        /// code and compared with the stored link. Returns 0, 1 or 2 like the other imports; rows
        /// whose article or voltage is missing are skipped without a warning.
        /// </summary>
        internal int CreateConnectionTable(DataTable allacciamenti, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            if (br == null || db == null)
            {
                //scrivo nel log di errore
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******", parameters = ((br?.Descrizione == null) ? "NULL" : br.Descrizione) + ", Allacciamento" }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateConnectionTable", ErrorID = 6030, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******", parameters = ((br?.Descrizione == null) ? "NULL" : br.Descrizione) + ", Allacciamento" }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "CreateConnectionTable", ErrorID = 6030, ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();
                return 2;
            }

            ThreadManagerController.SetThreadStato(ThreadID, "Importing connections data");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******", parameters = br.Descrizione + ", Allacciamento" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******", parameters = br.Descrizione + ", Allacciamento" }.WriteToLog();

            // Both loaders run before the loop, which reads de.Allacciamento.Lista and, through
            // GetListaProprietaAllacciamento2, de.ProprietaTipoAllacciamento.Lista.
            LoadTipiAllacciamento(db);
            LoadAllacciamenti(db);

            // Article codes are upper-cased as keys so the row's upper-cased Code matches
            // regardless of case; two stored codes differing only in case make ToDictionary throw.
            IDictionary<string, Articolo> Articoli = db.Articoli.Where(a => a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice.ToUpper(), a => a);
            // Stored connections keyed by exact code, consulted when de.Allacciamento.Lista lacks
            // the type.
            IDictionary<string, Allacciamento> AllaccDB = db.Allacciamenti.AsNoTracking().ToDictionary(a => a.Codice, a => a);
            int warnings = 0;
            // A table without columns is skipped entirely and the method returns 0.
            if (allacciamenti.Columns.Count > 0)
            {
                // The step uses integer division before widening to double: 3 rows give 33, and
                // more than 100 rows give 0, so the bar then does not move.
                double progressStep = 100 / (allacciamenti.Rows.Count == 0 ? 1 : allacciamenti.Rows.Count);
                int rowNumber = 0;
                foreach (DataRow prod in allacciamenti.Rows)
                {
                    Allacciamento All = null;
                    AllacciamentoArticolo AllArt = null;

                    // Progress advances before the try, so skipped and failing rows still move it.
                    ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, progressStep);
                    try
                    {
                        ///////////////////////////////////////////////////////////
                        //Per ora non gestiamo gas controbalanzato e sosfuco forzato
                        ///////////////////////////////////////////////////////////
                        rowNumber++;
                        // A null Code throws here; rowNumber is already counted, and the row is
                        // logged as a warning.
                        string code = prod.Field<string>("Code").ToUpper();
                        // Articles in de, matched case-insensitively, take precedence over stored
                        // ones, so a product added by CreateArticleDataTable on the same de is
                        // found.
                        Articolo ArtPadre = de.Articolo.Lista.Where(a => string.Equals(a.Codice?.ToUpper(), code))?.FirstOrDefault();
                        if (ArtPadre == null)
                        {
                            Articoli.TryGetValue(code, out ArtPadre);

                            if (ArtPadre == null)
                            {
                                // Rows for unknown articles are skipped without a log entry.
                                continue;
                            }
                        }
                        List<string> Tipi = new List<string>();
                        // A missing or "-" voltage skips the whole row, including any gas
                        // connection.
                        if (!string.IsNullOrEmpty(prod.Field<string>("Voltage")) && prod.Field<string>("Voltage") != "-")
                        {
                            // Text containing "V3" or "3N" counts as three-phase:
                            // "400V3N-16A-50Hz" gives ELE3, while "230V-10A-50Hz" gives ELE1.
                            if (prod.Field<string>("Voltage").Contains("V3") || prod.Field<string>("Voltage").Contains("V3N") || prod.Field<string>("Voltage").Contains("3N"))
                                Tipi.Add("ELE3");
                            else
                                Tipi.Add("ELE1");
                        }
                        else
                        {
                            continue;
                        }
                        // Any gas power text other than empty or "-" adds GAS to the row's
                        // connection types.
                        if (!string.IsNullOrEmpty(prod.Field<string>("Gas Power kw")) && prod.Field<string>("Gas Power kw") != "-")
                        {
                            Tipi.Add("GAS");
                        }
                        foreach (string tipo in Tipi)
                        {

                            // Each type builds its own list of fresh property instances, not yet
                            // tied to any link.
                            List<ProprietaIstanzaAllacciamentoArticolo> ListaProprieta = GetListaProprietaAllacciamento2(prod, tipo);


                            // A null list means the connection type or the voltage text could not
                            // be used, so this type is skipped.
                            if (ListaProprieta == null)
                                continue;
                            else
                            {

                                /*************Aggiunta allacciamenti********************/



                                All = de.Allacciamento.Lista.Where(a => a.Codice.Equals(tipo))?.FirstOrDefault();
                                // The connection for the type code is taken from de first, then
                                // from the database; with neither, the type is skipped silently.
                                if (All == null)
                                {
                                    AllaccDB.TryGetValue(tipo, out All);

                                    if (All == null)
                                    {
                                        continue;
                                    }
                                }

                                // The stored link for this article and connection is loaded
                                // untracked together with its properties, their descriptions,
                                // languages, units and string values, which
                                // GetModificaProprietaAllacciamentoArticolo compares against.
                                AllArt = db.AllacciamentoArticolo.Include(a => a.Allacciamento).Include(a => a.Articolo).Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni.Select(d => d.Lingua))).Include(r => r.Proprieta.Select(a => a.Proprieta.Um)).Include(r => r.Proprieta.Select(a => a.StrValue)).Where(b => b.Articolo.Id == ArtPadre.Id && b.Allacciamento.Id == All.Id).AsNoTracking().FirstOrDefault();

                                bool modificatoart = false;
                                // With no stored link, a new one is created and every built
                                // property is pointed at it, stamped and added to de together with
                                // the link.
                                if (AllArt == null)
                                {
                                    AllArt = new AllacciamentoArticolo()
                                    {
                                        Allacciamento = All,
                                        Articolo = ArtPadre,
                                        Id = Guid.NewGuid()
                                    };
                                    foreach (ProprietaIstanzaAllacciamentoArticolo p in ListaProprieta)
                                    {
                                        p.AllacciamentoArticolo = AllArt;
                                        p.LastUpdateVersion = br.LastUpdateVersion;
                                        de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                                    }
                                    AllArt.Proprieta = ListaProprieta;
                                    AllArt.LastUpdateVersion = br.LastUpdateVersion;
                                    de.AllacciamentoArticolo.Lista.Add(AllArt);
                                }
                                else
                                {
                                    // GetModificaProprietaAllacciamentoArticolo compares and
                                    // updates the properties and adds changed ones to de itself;
                                    // its result decides, with the status check, whether the link
                                    // is added too.
                                    modificatoart |= GetModificaProprietaAllacciamentoArticolo(AllArt, ListaProprieta, br);
                                    // A link found inactive is reactivated and counts as changed.
                                    modificatoart |= AllArt.Stato != Stato.Attivo;
                                    AllArt.Stato = Stato.Attivo;
                                    if (modificatoart == true)
                                    {
                                        AllArt.LastUpdateVersion = br.LastUpdateVersion;
                                        de.AllacciamentoArticolo.Lista.Add(AllArt);
                                    }
                                }

                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // Errors are logged per row with rowNumber, so one failing row does not
                        // stop the others.
                        if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Import products connections", ErrorID = 6031, RowNumber = rowNumber, ErrorMessage = (e.Message) }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 6031, RowNumber = rowNumber, ErrorMessage = (e.Message) }.WriteToLog();
                        warnings++;
                    }

                }
            }
            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();
            return (warnings == 0) ? warnings : 1;
        }

        /// <summary>
        /// Turns one product row into property instances for connection type tipo. It returns null
        /// when the type is not in de.Allacciamento.Lista or the voltage text cannot be parsed, and
        /// otherwise one instance per property of that connection's type whose InternalName it
        /// recognises. Instances leave with AllacciamentoArticolo null for the caller to set.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento2(DataRow dr, string tipo)
        {
            /*************Ricerca allacciamenti********************/
            Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice == tipo)?.FirstOrDefault();
            if (All == null)
                return null;
            List<ProprietaIstanzaAllacciamentoArticolo> ret = new List<ProprietaIstanzaAllacciamentoArticolo>();
            string[] res = null;
            /***************Convert proprietà****************/

            if (tipo == "ELE1" || tipo == "ELE3")
            {
                // Only ELE1 and ELE3 parse the voltage; for any other type res stays null and the
                // method returns null just below.
                res = CreatePropertyString(dr.Field<string>("Voltage"));
            }
            if (res == null)
                return null;
            /***************Ricerca proprietà****************/

            try
            {
                // Properties are those linked to the connection's type; an empty list gives an
                // empty result rather than null.
                var proprieta = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id)?.ToList();
                if (proprieta != null && proprieta.Count() > 0)
                {
                    foreach (ProprietaTipoAllacciamento pta in proprieta.ToList())
                    {
                        // A property id missing from de.Proprieta.Lista throws; the catch below
                        // logs it and the instances built so far are still returned.
                        Proprieta p = de.Proprieta.Lista.Where(prop => prop.Id == pta.Proprieta.Id)?.FirstOrDefault();
                        if (p == null)
                            throw new Exception(string.Format("Error find prop with Id = '{0}'", pta.Proprieta.Id));
                        // Properties with an empty internal name are skipped; a null name throws
                        // at ToUpper and ends the loop through the catch.
                        if (p.InternalName == "")
                            continue;
                        /******************Inserimento ValoriLocalizzati di default*************************/


                        double? num = null;
                        ValoreLocalizzato vl = null;
                        // The upper-cased internal name picks which part of the parsed voltage
                        // becomes the value: for "400V3N-16A-50Hz", VOLTAGE gets "400/400", PHASE
                        // "3N/3N", ELECTRICAL_CURRENT "16/16" and FREQUENCY "50".
                        switch (p.InternalName.ToUpper())
                        {
                            // res[2] is the current part produced by CreatePropertyString.
                            case "ELECTRICAL_CURRENT":
                                {
                                    if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS")
                                        vl = AddValoreLocalizzato(res[2]);
                                }
                                break;
                            // res[3] is the frequency with "Hz" removed.
                            case "FREQUENCY":
                                {
                                    if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS")
                                        vl = AddValoreLocalizzato(res[3]);
                                }
                                break;
                            // res[1] is the text after the V, such as "3N/3N", or empty for
                            // "230V".
                            case "PHASE":
                                {
                                    if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS")
                                        vl = AddValoreLocalizzato(res[1]);
                                }
                                break;
                            // POWER is the only numeric value: DblValue comes from the electric
                            // power column for electrical types or the gas power column for GAS,
                            // and vl stays null.
                            case "POWER":
                                {
                                    if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS")
                                        num = StringToDouble(dr.Field<string>("Electric Power kw"));
                                    else if (tipo == "GAS")
                                        num = StringToDouble(dr.Field<string>("Gas Power kw"));
                                }
                                break;
                            // res[0] is the doubled voltage, such as "230/230".
                            case "VOLTAGE":
                                {
                                    if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS")
                                        vl = AddValoreLocalizzato(res[0]);
                                }
                                break;
                            // Any other internal name creates no instance, since continue skips
                            // the Add below.
                            default:
                                {
                                    continue;
                                }
                        }
                        // num and vl are each null unless their case set them; ValueType is copied
                        // from the property definition.
                        ret.Add(new ProprietaIstanzaAllacciamentoArticolo()
                        {
                            ValueType = p.ValueType,
                            DblValue = num,
                            IntValue = null,
                            DateValue = null,
                            Proprieta = p,
                            StrValue = vl,
                            AllacciamentoArticolo = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }
            }
            catch (Exception e)
            {
                // Errors here go only to the general log with row number 0, and the partial list
                // is still returned.
                new DataExchangeWriteLog() { ProcessName = "CreaateConnectionTable - Proprieta", ErrorID = 6032, RowNumber = 0, ErrorMessage = e.Message + "Codice " + dr.Field<string>("Code") }.WriteToLog();
            }

            return ret;
        }
        /// <summary>
        /// Brings the stored link's properties in line with the new list. Stored properties missing
        /// from the list are marked Cancellato, those present are matched by InternalName and
        /// updated field by field, and new ones with a value are added. Each changed instance is
        /// stamped with br.LastUpdateVersion and added to
        /// de.ProprietaIstanzaAllacciamentoArticolo.Lista, and the result is true when anything
        /// changed.
        /// </summary>
        private bool GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo AllArt, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, Brand br)
        {
            /****************** MODIFICA PROPRIETA ********************/


            List<ProprietaIstanzaAllacciamentoArticolo> VecProprieta = AllArt.Proprieta;
            // VecProprieta, taken just above, is the stored list loaded with the link; its items
            // are updated in place.
            var modificato = false;
            foreach (ProprietaIstanzaAllacciamentoArticolo p in VecProprieta)
            {
                // Presence is judged by property Id here, while the update branch below pairs
                // properties by InternalName.
                if (!listaProprieta.Select(a => a.Proprieta.Id).Contains(p.Proprieta.Id))
                {
                    // modificato accumulates across the loop, so once any change is seen, every
                    // later removed property is added to de even if it was already Cancellato.
                    modificato |= (p.Status != Stato.Cancellato);
                    p.Status = Stato.Cancellato;
                    p.LastUpdateVersion = br.LastUpdateVersion;
                    if (modificato)
                        de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                }
                else
                {
                    foreach (ProprietaIstanzaAllacciamentoArticolo p2 in listaProprieta)
                    {
                        if (p.Proprieta.InternalName.Equals(p2.Proprieta.InternalName))
                        {
                            // The earlier result is saved and modificato reset so that only this
                            // property's own differences decide whether it is added; the saved
                            // value is merged back afterwards.
                            bool modificatoPrima = modificato;
                            modificato = false;


                            // After ValueType, the value is compared only in the field that
                            // matches the new ValueType.
                            modificato |= p.ValueType != p2.ValueType;
                            p.ValueType = p2.ValueType;
                            if (p.ValueType == ValueTypes.TypeDouble)
                            {
                                modificato |= p.DblValue != p2.DblValue;
                                p.DblValue = p2.DblValue;
                            }
                            else if (p.ValueType == ValueTypes.TypeInt)
                            {
                                modificato |= p.IntValue != p2.IntValue;
                                p.IntValue = p2.IntValue;
                            }
                            else if (p.ValueType == ValueTypes.TypeDate)
                            {
                                modificato |= p.DateValue != p2.DateValue;
                                p.DateValue = p2.DateValue;
                            }
                            else if (p.ValueType == ValueTypes.TypeString)
                            {
                                // A string value counts as changed when the stored one's
                                // DescrizioneBase differs or the stored value is null and the new
                                // one is not; a stored null DescrizioneBase compares as unchanged,
                                // and a null new StrValue beside a stored base description throws,
                                // ending the caller's row in its catch.
                                modificato |= p.StrValue != null && p.StrValue.DescrizioneBase?.Equals(p2.StrValue.DescrizioneBase) == false || p.StrValue == null && p2.StrValue != null;
                                p.StrValue = p2.StrValue;
                            }
                            // A matched property is reactivated, and reactivation counts as a
                            // change.
                            modificato |= p.Status != Stato.Attivo;
                            p.Status = Stato.Attivo;
                            modificato |= p.Proprieta.Id != p2.Proprieta.Id;
                            p.Proprieta = p2.Proprieta;
                            if (modificato)
                            {
                                p.LastUpdateVersion = br.LastUpdateVersion;
                                de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                            }
                            modificato |= modificatoPrima;
                        }
                    }
                }
            }
            // New properties absent from the stored list are added unless they carry no value for
            // their ValueType; a TypeDouble with null DblValue, for example, is dropped.
            foreach (ProprietaIstanzaAllacciamentoArticolo p2 in listaProprieta)
            {
                if (!VecProprieta.Select(a => a.Proprieta.Id).Contains(p2.Proprieta.Id))
                {
                    if (p2.ValueType == ValueTypes.TypeNull && p2.StrValue == null || (p2.ValueType == ValueTypes.TypeDouble && p2.DblValue == null) || (p2.ValueType == ValueTypes.TypeInt && p2.IntValue == null) || (p2.ValueType == ValueTypes.TypeDate && p2.DateValue == null))
                        continue;
                    // Adding a new property makes the result true whatever happened before.
                    modificato = true;

                    if (modificato)
                    {
                        p2.LastUpdateVersion = br.LastUpdateVersion;
                        de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p2);
                    }
                }
            }
            return modificato;
        }

        /// <summary>
        /// Builds the brand's navigation tree: one header, one branch node per Family value and,
        /// under each branch, one node per product row pointing to its stored article. Nodes and
        /// branch articles are added to de. Returns 0 without warnings and 2 when anything failed,
        /// not the 1 the other imports use for row warnings.
        /// </summary>
        internal int CreateNavigationTable(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            int warnings = 0;
            try
            {
                string Parentbrand = "";
                if (brand.Parent != null)
                    Parentbrand = brand.Parent.Descrizione;
                // The brand's stored header is reused when present, otherwise a new one is made;
                // either way it is stamped with the brand's current version and added to de.
                NavigazioneTestata nt = db.NavigazioniTestate.Include(n => n.Brand).AsNoTracking().Where(n => n.Brand.Id == brand.Id).FirstOrDefault();
                if (nt == null)
                    nt = new NavigazioneTestata()
                    {
                        Id = Guid.NewGuid(),
                        Brand = brand,
                        LastUpdateVersion = brand.LastUpdateVersion
                    };
                nt.LastUpdateVersion = brand.LastUpdateVersion;
                de.NavigazioneTestata.Lista.Add(nt);

                int depth = 1;
                DataRow[] LineeProdotto = products.Select();
                // Rows are grouped by Family in order of first appearance, which GroupBy keeps, so
                // branch order follows the sheet.
                IEnumerable<IGrouping<string, DataRow>> Depth1 = LineeProdotto.GroupBy(b => b.Field<string>("Family"));

                //Depth
                IDictionary<string, Articolo> Articoli = db.Articoli.Include(a => a.RifBrand).AsNoTracking().Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).Distinct().ToDictionary(a => a.Codice, a => a);
                // Articoli, built just above, is keyed by exact code over the brand's articles of
                // type Articolo; the tree starts with no parent and no following node.
                CreaStrutturaNavigazione(Depth1, depth, de, nt, Articoli, null, null, ref warnings, ThreadID);



            }
            catch (Exception e)
            {
                warnings++;
                if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Create navigation tree", ErrorID = 5964, ErrorMessage = (e.Message) }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Create navigation tree", ErrorID = 5964, ErrorMessage = (e.Message) }.WriteToLog();
            }
            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();

            return (warnings > 0) ? 2 : warnings;
        }

        /// <summary>
        /// Creates one branch per group under the given parent and hangs that group's product rows
        /// beneath it. An exception stops the remaining groups and is logged and counted in
        /// warnings.
        /// </summary>
        private void CreaStrutturaNavigazione(IEnumerable<IGrouping<string, DataRow>> products, int depth, DataExchange de, NavigazioneTestata nt, IDictionary<string, Articolo> artsDB, Navigazione Parent, Navigazione next, ref int warnings, Guid? ThreadId)
        {
            //per ogni product prendo i suoi branches e se lo trovo
            //aggiungo l'articolo e imposto il padre corretto fluendo lungo il path restituito dall'insert o dall'update
            //altrimenti lo devo aggiungere
            try
            {
                // Groups are visited last to first so each branch can point Next at the one made
                // just before it: for families A, B, C the pass creates C (Next null), then B
                // (Next C), then A (Next B), giving the chain A→B→C in sheet order.
                IEnumerable<IGrouping<string, DataRow>> FateIndietro = products.Reverse();
                foreach (var d in FateIndietro)
                {
                    Navigazione param = null;
                    // When AddRamo returns null, next becomes null: no branch is added, the
                    // group's products get a null parent, and the following branch starts a new
                    // chain.
                    next = AddRamo(Parent, next, nt, d.FirstOrDefault(), ref warnings, depth);
                    //metodo che aggiunge il ramo dato il padre corretto e  se esiste restituisce quello 
                    if (next != null)
                        de.Navigazione.Lista.Add(next);
                    List<DataRow> chil = d.ToList();
                    // The group's first row named the branch; all of its rows, that first one
                    // included, become product nodes.
                    param = InsertNavigationArticles(chil, artsDB, de, next, nt, ref warnings);
                }
            }
            catch (Exception e)
            {
                warnings++;
                if (ThreadId != null) new DataExchangeWriteLog(ThreadId) { ProcessName = "Create navigation tree", ErrorID = 5965, ErrorMessage = (e.Message) }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Create navigation tree", ErrorID = 5965, ErrorMessage = (e.Message) }.WriteToLog();
            }
        }

        /// <summary>
        /// Creates a branch node with parent padre and following node next unless
        /// de.Navigazione.Lista already holds a node with that same parent and next. A new branch
        /// gets its own section article and description. Returns the new node, or null when a match
        /// exists or anything throws.
        /// </summary>
        private Navigazione AddRamo(Navigazione padre, Navigazione next, NavigazioneTestata nt, DataRow Ramo, ref int warnings, int depth)
        {
            Navigazione ret = null;
            try
            {
                // Parent and Next are matched by Id, with null matching null, so a branch with no
                // parent and no next matches any listed node that also has neither.
                Navigazione nav = de.Navigazione.Lista.Where(a => (((a.Parent == null && padre == null) || (a.Parent != null && padre != null && a.Parent.Id == padre.Id)) && (((a.Next == null && next == null) || (a.Next != null && next != null && a.Next.Id == next.Id))))).FirstOrDefault();
                if (nav == null)
                {
                    // Each branch is represented by an article of type Sezione, stamped with the
                    // header's version and added to de.Articolo.Lista before its description.
                    Articolo art = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand = de.Brand,
                        LastUpdateVersion = nt.LastUpdateVersion
                    };
                    de.Articolo.Lista.Add(art);

                    // The branch description is built from the group's Family value.
                    CreateBranchDescription(Ramo, art, ref warnings, depth);


                    // The node is returned rather than added; CreaStrutturaNavigazione adds it.
                    ret = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = art,
                        Parent = padre,
                        Next = next
                    };

                }



            }
            catch (Exception e)
            {
                warnings++;
                new DataExchangeWriteLog() { ProcessName = "AddRamo", ErrorMessage = e.Message, ErrorID = 5966 }.WriteToLog();
                // A failure counts one warning and returns null, which the caller treats as no
                // branch.
                return null;
            }
            return ret;
        }
        /// <summary>
        /// Adds an English short description holding the row's Family value to the branch article.
        /// </summary>
        private void CreateBranchDescription(DataRow Ramo, Articolo art, ref int warnings, int depth)
        {
            try
            {
                // A missing EN entry in de.Lingua.Lista leaves RifLanguage null on the
                // description.
                Lingua Lingua = de.Lingua.Lista.FirstOrDefault(l => l.DescrizioneBreve == "EN");
                string Descrizione = "";
                Descrizione = Ramo.Field<string>("Family");
                ArticoloDescrizione ArtDescrizione =
                        new ArticoloDescrizione()
                        {
                            DescrizBreve = Descrizione,
                            Status = art.Status,
                            Dataupdate = DateTime.UtcNow,
                            RifLanguage = Lingua,
                            RifArticolo = art,
                            Id = Guid.NewGuid()
                        };
                // The description takes the branch article's version.
                ArtDescrizione.LastUpdateVersion = art.LastUpdateVersion;
                // An empty Family adds nothing, and a null one throws at Equals and is logged as a
                // warning.
                if (!ArtDescrizione.DescrizBreve.Equals(""))
                    de.ArticoloDescrizione.Lista.Add(ArtDescrizione);


            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "CreateBranchDescription", ErrorMessage = e.Message, ErrorID = 5968 }.WriteToLog();
                warnings++;
            }

        }

        /// <summary>
        /// Creates one navigation node per row with a code under branch Parent, each pointing Next
        /// at the node made for the previous row. For rows X, Y, Z the nodes are X (Next null), Y
        /// (Next X), Z (Next Y), and Z is returned. A row whose trimmed code has no stored article
        /// still gets a node, with Articolo null.
        /// </summary>
        private Navigazione InsertNavigationArticles(List<DataRow> Articoli, IDictionary<string, Articolo> artsDB, DataExchange de, Navigazione Parent, NavigazioneTestata nt, ref int warnings)
        {
            Navigazione ret = null;
            try
            {

                foreach (DataRow dr in Articoli)
                {
                    // Rows with an empty or blank Code make no node and do not break the chain.
                    string cod = dr.Field<string>("Code");
                    if (string.IsNullOrWhiteSpace(cod))
                        continue;
                    // Only trailing spaces are trimmed before the exact-case lookup.
                    cod = cod.TrimEnd(' ');
                    Articolo artPadre = null;
                    artsDB.TryGetValue(cod, out artPadre);
                    ret = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = artPadre,
                        Parent = Parent,
                        Next = ret,
                        LastUpdateVersion = nt.LastUpdateVersion
                    };
                    // Nodes go into de.Navigazione.Lista as they are made; an exception stops the
                    // rest of the group and counts one warning.
                    de.Navigazione.Lista.Add(ret);
                }


            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "InsertNavigationArticles", RowNumber = -1, ErrorMessage = e.Message, ErrorID = 5970 }.WriteToLog();
                warnings++;
            }
            return ret;
        }


        /// <summary>
        /// Writes two price lists for the brand, one with the sheet prices and one with zero
        /// prices, each through its own new DataExchange into an .iql file whose path is appended
        /// to Listini. Each list is created or updated, its prices created or updated from the
        /// rows, and stored prices of that list not seen in the rows are marked Cancellato. The
        /// method returns 0 on every path; failures appear only in the log.
        /// </summary>
        internal int CreatePriceListList(DataTable prices, IQuoteContext db, Brand brand, Guid? ThreadID, ref List<string> Listini)
        {
            int warnings = 0;
            try
            {
                string Parentbrand = "";
                if (brand.Parent != null)
                    Parentbrand = brand.Parent.Descrizione;
                List<string> ListiniToCreate = new List<string>();
                if (brand == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = string.Format("No brand found with name: {0}", brand.Descrizione) }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }
                NavigazioneTestata nav = db.NavigazioniTestate.AsNoTracking().Where(n => n.Brand.Id == brand.Id).FirstOrDefault();
                // A missing navigation header, like a missing currency below, is logged but the
                // lists are still built, with Albero or Valuta left null.
                if (nav == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchNavigazione", RowNumber = -1, ErrorMessage = string.Format("No Navigation found with BrandID: {0}", brand.Id) }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }

                // All the brand's articles, of any type, are loaded once and searched by code for
                // every row.
                List<Articolo> ArticoliPresentiInListino = db.Articoli.Include(a => a.RifBrand).AsNoTracking().Where(a => (a.RifBrand != null) && (a.RifBrand.Id == brand.Id)).ToList();

                // The EURO list gets the Price column and the ZERO list gets 0 for every article;
                // the names are matched literally further down.
                List<string> Tipiarrishq = new List<string>() { "BELVENIA EURO Pricelist", "BELVENIA ZERO Pricelist" };
                foreach (string listino in Tipiarrishq)
                {
                    // Each list starts a fresh de, so it is written alone; after the method, de
                    // holds only the last list's data, and whatever was in it before is no longer
                    // reachable through de.
                    de = new DataExchange(DataExchangeType.PriceList);
                    string sigla = "EUR";
                    // Both lists use EUR, looked up untracked once per list.
                    Valuta valu = db.Valute.AsNoTracking().Where(n => n.Sigla == sigla).FirstOrDefault();
                    if (valu == null)
                    {
                        new DataExchangeWriteLog() { ProcessName = "SearchValuta", RowNumber = -1, ErrorMessage = string.Format("No Valuta found with name: {0}", sigla) }.WriteToLog();
                        new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                    }
                    string listinoPath = listino;
                    // An existing list is found by its exact description and the brand id.
                    Listino lis = db.Listini.AsNoTracking().Where(n => n.Descrizione == listino && n.RifIdBrand_Id == brand.Id).FirstOrDefault();
                    bool modificato = false;
                    // A new list is active, priced, without a validity date, linked to the
                    // navigation header and stamped with the brand's current version.
                    if (lis == null)
                    {
                        lis = new Listino() { Id = Guid.NewGuid() };
                        lis.Albero = nav;
                        lis.Descrizione = listino;
                        lis.RifIdBrand = brand;
                        lis.TipoListino = TipoListino.Prezzo;
                        lis.DataValidita = null;
                        lis.Valuta = valu;
                        lis.Dataupdate = DateTime.UtcNow;
                        lis.Status = Stato.Attivo;
                        lis.LastUpdateVersion = brand.LastUpdateVersion;
                        de.Listino.Lista.Add(lis);
                    }
                    else
                    {
                        // For an existing list only navigation header, list type, validity date
                        // and currency count as changes; brand, date and status are overwritten
                        // without marking it.
                        modificato |= !(lis.Albero == nav);
                        lis.Albero = nav;
                        modificato |= lis.TipoListino != TipoListino.Prezzo;
                        lis.TipoListino = TipoListino.Prezzo;
                        lis.RifIdBrand = brand;
                        modificato |= lis.DataValidita.HasValue;
                        lis.DataValidita = null;
                        modificato |= !(lis.Valuta == valu);
                        lis.Valuta = valu;
                        lis.Dataupdate = DateTime.UtcNow;
                        lis.Status = Stato.Attivo;
                        if (modificato == true)
                        {
                            lis.LastUpdateVersion = brand.LastUpdateVersion;
                            de.Listino.Lista.Add(lis);
                        }
                    }
                    int i = 0;
                    Articolo oldPadre = null, NewPadre = null;
                    // prezziattuali records every price met in the rows for this list, changed or
                    // not, for the deletion pass below.
                    List<PrezzoListino> prezziattuali = new List<PrezzoListino>();
                    foreach (System.Data.DataRow row in prices.Rows)
                    {
                        try
                        {
                            i++;
                            string CodiceArticolo = row.Field<string>("Code");
                            // The article is found by exact code; codes with no article of this
                            // brand are skipped.
                            Articolo ArtPadre = ArticoliPresentiInListino.Where(a => a.Codice == CodiceArticolo)?.FirstOrDefault();
                            //non è trovato il codice
                            if (ArtPadre == null)
                            {
                                continue;
                            }
                            if (oldPadre != null && oldPadre != NewPadre)
                                oldPadre = NewPadre;
                            if (oldPadre == null)
                                oldPadre = NewPadre;





                            /**********************AGGIUNTA AL LISTINO ARTICOLO E PREZZO************************/
                            modificato = false;
                            // An article whose price is already in de is skipped; unchanged prices
                            // never enter de, so a code repeated in the sheet is processed again
                            // when its first price was unchanged.
                            if (de.PrezzoListino.Lista.Any(l => l.Articolo.Id == ArtPadre.Id))
                                continue;
                            // The stored price is matched by article code and list Id.
                            PrezzoListino pr = db.PrezziListini.Include(a => a.Articolo).Include(l => l.Listino).AsNoTracking().Where(p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id).FirstOrDefault();
                            if (pr == null)
                            {
                                // A new price is StringToDouble of the Price column for the EURO
                                // list and 0 for the ZERO list.
                                pr = new PrezzoListino()
                                {
                                    Articolo = ArtPadre,
                                    Listino = lis,
                                    Prezzo = ((listino == "BELVENIA EURO Pricelist") ? StringToDouble(row.Field<string>("Price")) : 0),
                                    Id = Guid.NewGuid()
                                };
                                prezziattuali.Add(pr);
                                pr.LastUpdateVersion = brand.LastUpdateVersion;
                                de.PrezzoListino.Lista.Add(pr);
                            }
                            else
                            {
                                // The same rule applies to stored prices; only an exact numeric
                                // change stamps and adds the price, but it enters prezziattuali
                                // either way.
                                double price = (listino == "BELVENIA EURO Pricelist") ? StringToDouble(row.Field<string>("Price")) : 0;
                                modificato |= !(pr.Prezzo == price);
                                pr.Prezzo = price;
                                prezziattuali.Add(pr);
                                if (modificato)
                                {
                                    pr.LastUpdateVersion = brand.LastUpdateVersion;
                                    de.PrezzoListino.Lista.Add(pr);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failing row is logged with its row number and the loop continues;
                            // it adds no warning.
                            new DataExchangeWriteLog() { ProcessName = "CreatePriceListTable", RowNumber = i, ErrorMessage = (e.Message) }.WriteToLog();
                        }
                    }

                    //Elimino i prezzi in più
                    List<PrezzoListino> prezzipresenti = db.PrezziListini.Include(a => a.Articolo).Include(l => l.Listino).AsNoTracking().Where(l => l.Status != Stato.Cancellato && l.Listino.Id == lis.Id).ToList();
                    // Stored active prices of this list whose Id was not met in the rows are
                    // marked Cancellato with the list's version; a newly created list has no
                    // stored prices, so nothing is cancelled for it.
                    foreach (var pr in prezzipresenti)
                    {
                        if (!prezziattuali.Select(a => a.Id).Contains(pr.Id))
                        {
                            pr.Status = Stato.Cancellato;
                            pr.LastUpdateVersion = lis.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(pr);
                        }
                    }


                    // A file is written only when this list or any of its prices changed.
                    if (de.Listino.Lista.Count > 0 || de.PrezzoListino.Lista.Count > 0)
                    {
                        // The file name joins the list Id with the previous and current brand
                        // versions, so at version 12 it ends "_11_12", and it is placed under
                        // LibPath/Db/<library folder> with extension .iql.
                        string FileDBName = string.Format("{0}_{1}_{2}", lis.Id, brand.LastUpdateVersion - 1, brand.LastUpdateVersion);
                        string FileDB = string.Format("{0}/Db/{1}/{2}.iql", IQuoteContext.LibPath, lis.RifIdBrand.LibraryFolder, FileDBName);
                        // Listini collects each written path for the caller.
                        de.WriteXml(FileDB, false, "", "", listinoPath, null, null, false);
                        Listini.Add(FileDB);
                    }
                }
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5163, ErrorMessage = (e.Message) }.WriteToLog();
                warnings++;
            }
            return 0;

        }
        /// <summary>
        /// Downloads each row's image link into the brand's Pictures folder under the customer data
        /// path, naming the file after the link's last segment. The whole loop sits in one try, so
        /// the first failed download stops the rest.
        /// </summary>
        internal void DownloadPics(DataTable table, Brand brand, IQuoteContext db)
        {
            try
            {
                // Directory.CreateDirectory creates the folder when missing and does nothing when
                // it already exists.
                string filelogo = Path.Combine(db.PrivateAttachmentPath, "CustomerData", brand.LibraryFolder, "Pictures");
                Directory.CreateDirectory(filelogo);
                foreach (DataRow row in table.Rows)
                {
                    if (string.IsNullOrEmpty(row.Field<string>("Link to image")))
                        continue;
                    string newFilename = Path.Combine(filelogo, Path.GetFileName(row.Field<string>("Link to image")));

                    using (WebClient myWebClient = new WebClient())
                    {
                        myWebClient.DownloadFile(row.Field<string>("Link to image"), newFilename);
                    }

                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5163, ErrorMessage = (e.Message) }.WriteToLog();
            }
        }

        /// <summary>
        /// Moves the brand's customer files into the library. Files under the brand's customer data
        /// folder are grouped by extension; for .DWG, .JPG and .RFA groups the matching Check
        /// method copies the files named in the first table and the copied list goes to
        /// CreaFileZipStorico, with CAD blocks also passed to CadBlocksConversion. Each group ends
        /// with CleanUpExchangeFiles on PathFiles and the collected lists.
        /// </summary>
        internal void CheckFile(DataSet tables, Brand brand, Guid? ThreadID, IQuoteContext db)
        {
            string pathDest = DAL.IQuoteContext.LibPath;
            string pathOr = Path.Combine(db.PrivateAttachmentPath, "CustomerData", brand.LibraryFolder);
            // Every file below the folder is listed, including subfolders; a missing folder throws
            // out of the method.
            List<string> pathFileOr = Directory.GetFiles(pathOr, "*.*", System.IO.SearchOption.AllDirectories).ToList();
            pathFileOr.RemoveAll(a => a.StartsWith("."));
            // Extensions are upper-cased so ".jpg" and ".JPG" fall into one group; other
            // extensions such as .png reach only the clean-up call.
            IEnumerable<IGrouping<string, string>> FilesPerTipo = pathFileOr.GroupBy(a => Path.GetExtension(a).ToUpper());

            string PathDestinazioneFiles = "";
            List<string> PathFiles = new List<string>();
            List<string> listFile = new List<string>();
            List<string> listaGiuste = new List<string>();
            // listNecessaryFiles and listaGiuste start empty for each group, while listFile,
            // PathFiles and PathDestinazioneFiles carry over from earlier groups.
            foreach (IGrouping<string, string> FileDaSpostare in FilesPerTipo)
            {
                List<string> listNecessaryFiles = new List<string>();
                listaGiuste = new List<string>();
                // The switch picks where this kind of file lives in the library and lists what is
                // already there; a listing error is ignored, and an unlisted extension leaves
                // PathFiles as the previous group set it.
                switch (FileDaSpostare.Key.ToUpper())
                {
                    case ".DWG":
                        {
                            try
                            {
                                PathDestinazioneFiles = Path.Combine(DAL.IQuoteContext.LibPath, "CadBlocks", brand.LibraryFolder.Replace('/', '\\'));
                                PathFiles = Directory.GetFiles(PathDestinazioneFiles, "*.*", System.IO.SearchOption.AllDirectories).ToList();
                            }
                            catch { }
                        }
                        break;
                    case ".JPG":
                        {

                            try
                            {

                                PathDestinazioneFiles = Path.Combine(DAL.IQuoteContext.LibPath, "Pictures", brand.LibraryFolder.Replace('/', '\\'));
                                PathFiles = Directory.GetFiles(PathDestinazioneFiles, "*.*", System.IO.SearchOption.AllDirectories).ToList();

                            }
                            catch { }
                        }
                        break;
                    case ".RFA":
                        {

                            try
                            {
                                PathDestinazioneFiles = Path.Combine(DAL.IQuoteContext.LibPath, "RevitFamilies", brand.LibraryFolder.Replace('/', '\\'));
                                PathFiles = Directory.GetFiles(PathDestinazioneFiles, "*.*", System.IO.SearchOption.AllDirectories).ToList();

                            }
                            catch { }

                        }
                        break;

                    default:
                        break;
                }
                // filepaht is the folder of the group's first file relative to the customer
                // folder: for "<customer folder>\Cad\a.dwg" it is "Cad". It becomes
                // CartellaOrigine for the CAD copies.
                string filepaht = FileDaSpostare.First();
                filepaht = filepaht.Substring(pathOr.Length + 1);
                filepaht = Path.GetDirectoryName(filepaht);
                List<string> filecustomer = FileDaSpostare.Distinct().ToList();

                if (FileDaSpostare.Key.ToUpper() == ".DWG")
                {
                    // The first table is the product table whose CADBlock, Link to image and
                    // RevitFamily columns name the files.
                    CheckCadBlockFiles(tables.Tables[0], filecustomer, ref listFile, "CadBlocks", filepaht, brand, ref listaGiuste, ref listNecessaryFiles, ThreadID);
                    // The archive name starts with the UTC time in yyyyMMdd_HHmm form, then the
                    // kind of file and the brand description.
                    CreaFileZipStorico(listaGiuste, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_CadBlocks_" + brand.Descrizione);
                    // listaGiuste now holds the "-3D.dwg" library copies queued by
                    // CheckCadBlockFiles.
                    CadBlocksConversion(listaGiuste, 1);
                }
                else if (FileDaSpostare.Key.ToUpper() == ".JPG")
                {
                    string filepht2 = FileDaSpostare.First();
                    filepht2 = filepht2.Substring(pathOr.Length + 1);
                    filepht2 = Path.GetDirectoryName(filepht2);
                    filepht2 = Path.GetDirectoryName(filepht2);
                    // A row naming Logo.jpg is appended to the first table so the brand logo is
                    // copied like any product picture; the row stays in the caller's DataSet.
                    DataRow r = tables.Tables[0].NewRow();
                    r["Link to image"] = "Logo.jpg";
                    tables.Tables[0].Rows.Add(r);
                    // Every .jpg file of the group is a candidate; CheckPicturesFile matches them
                    // by exact file name.
                    CheckPicturesFile(tables.Tables[0], FileDaSpostare.ToList(), ref listFile, "Pictures", brand, ref listaGiuste, ThreadID);
                    CreaFileZipStorico(listaGiuste, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Pictures_" + brand.Descrizione);
                }
                else if (FileDaSpostare.Key.ToUpper() == ".RFA")
                {
                    string filepath2 = FileDaSpostare.First();
                    filepath2 = filepath2.Substring(pathOr.Length + 1);
                    filepath2 = Path.GetDirectoryName(filepath2);
                    // Revit files are matched against the first family name in each row's
                    // RevitFamily cell.
                    CheckRevitFamilyFiles(tables.Tables[0], FileDaSpostare.ToList(), ref listFile, "RevitFamilies", brand, ref listaGiuste, ThreadID);
                    CreaFileZipStorico(listaGiuste, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_RevitFamilies_" + brand.Descrizione);
                }

                // listFile is shared across the groups, so each later group also sees the files
                // collected for earlier ones.
                CleanUpExchangeFiles(PathFiles, listFile, listNecessaryFiles, ThreadID);
            }
        }
        /// <summary>
        /// Copies each CAD block named in CADBlock into the library as a "-3D.dwg" file and keeps a
        /// copy in an Originali folder. The customer file is the first whose path contains the
        /// name, ignoring case. When BothFilesExist(file2origin, filedest2) is true, the MD5 of the
        /// Originali copy and of the customer file decide whether to copy again; otherwise both
        /// copies are made. Returns true when any matched file differed or went through the copy
        /// branch.
        /// </summary>
        internal bool CheckCadBlockFiles(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string CartellaDestinazione, string CartellaOrigine, Brand brand, ref List<string> listaFiledaConvertire, ref List<string> listaFileOriginali, Guid? ThreadID)
        {
            bool modificato = true;
            // Integer division again: 40 customer files give a step of 2, and more than 100 give
            // 0.
            var progressStep = 100 / (listaFileCustomer.Count==0?1:listaFileCustomer.Count);
            ThreadManagerController.SetThreadStato(ThreadID, "Moving CadBlock Files...");
            bool ret = false;
            foreach (DataRow dr in products.Rows)
            {

                string filename = dr.Field<string>("CADBlock");
                if (string.IsNullOrEmpty(filename))
                    continue;
                // Substring matching takes the first customer path that contains the name, so a
                // short name can match a longer file name or a folder name.
                var file2 = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(filename.ToUpper()));
                if (string.IsNullOrEmpty(file2) || string.IsNullOrEmpty(filename))
                    continue;

                // filedest, built from the name in the table, serves only to create the
                // destination folder.
                string filedest = Path.Combine(DAL.IQuoteContext.LibPath, CartellaDestinazione, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filename));
                Directory.CreateDirectory(Path.GetDirectoryName(filedest));

                // The library target uses the customer file's own name, and the copy is written
                // beside it with "-3D" appended, so "a.dwg" is written as "a-3D.dwg".
                string filedest2 = Path.Combine(DAL.IQuoteContext.LibPath, CartellaDestinazione, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(file2));
                string filedest3D = Path.Combine(Path.GetDirectoryName(filedest2), Path.GetFileNameWithoutExtension(filedest2) + "-3D.dwg");
                string file2origin;
                // Originali sits two levels above LibPath: with LibPath "D:\A\B\Lib" the copy goes
                // under "D:\A\Originali\<origin folder>\…". The library folder names the
                // subfolder, except for brands whose parent has one particular description, which
                // use the brand description instead.
                if (brand.Parent == null || (brand.Parent != null && !brand.Parent.Descrizione.ToUpper().Equals("SYTAVIO SPA")))
                    file2origin = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(DAL.IQuoteContext.LibPath)), "Originali", CartellaOrigine, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(file2));
                else
                    file2origin = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(DAL.IQuoteContext.LibPath)), "Originali", CartellaOrigine, brand.Descrizione, Path.GetFileName(file2));
                Directory.CreateDirectory(Path.GetDirectoryName(file2origin));
                
                // Progress advances once per row that matched a customer file.
                ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, progressStep);
                // Only named .dwg files are processed; other matches still count as progress but
                // are not copied.
                if (Path.GetFileNameWithoutExtension(file2origin) != "" && Path.GetExtension(file2origin).Equals(".dwg", StringComparison.OrdinalIgnoreCase))
                {

                    //SE ESISTE IL FILE SALTO

                    if (BothFilesExist(file2origin, filedest2))
                    {

                        // The library path and the Originali path are recorded as checked and as
                        // originals before hashing, whether or not anything is copied.
                        FileInfo fi2 = new FileInfo(file2origin);
                        listaFileControllati.Add(filedest2);
                        listaFileOriginali.Add(file2origin);
                        try
                        {
                            // Each MD5 is rendered as hex without dashes; the Originali copy is
                            // hashed first, then the customer file, and differing strings mean new
                            // content.
                            string originByte, newByte;
                            byte[] hash;
                            using (MD5 md5 = MD5.Create())
                            {
                                using (FileStream stream = File.OpenRead(fi2.FullName))
                                {
                                    hash = md5.ComputeHash(stream);
                                    newByte = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }

                            fi2 = new FileInfo(file2);
                            using (MD5 md5 = MD5.Create())
                            {
                                using (FileStream stream = File.OpenRead(fi2.FullName))
                                {
                                    hash = md5.ComputeHash(stream);
                                    originByte = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }
                            if (!originByte.Equals(newByte))
                            {
                                // A target is copied once per call: a second row naming the same
                                // file finds it already queued and copies nothing.
                                if (!listaFiledaConvertire.Contains(filedest3D))
                                {
                                    listaFiledaConvertire.Add(filedest3D);
                                    File.Copy(file2, filedest3D, true);
                                    File.Copy(file2, file2origin, true);
                                }
                                ret |= modificato;
                            }
                        }
                        catch (Exception e)
                        {
                            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 6039, ErrorMessage = (e.Message) }.WriteToLog();
                            new DataExchangeWriteLog() { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 6039, ErrorMessage = (e.Message) }.WriteToLog();
                        }
                    }
                    //ALTRIMENTI COPIO
                    else
                    {
                        try
                        {
                            // Without both copies the file is treated as new: it is recorded,
                            // queued and copied to both places with overwrite allowed.
                            listaFileControllati.Add(filedest2);

                            if (!listaFiledaConvertire.Contains(filedest3D))
                            {
                                listaFiledaConvertire.Add(filedest3D);
                                listaFileOriginali.Add(file2origin);
                                File.Copy(file2, file2origin, true);
                                File.Copy(file2, filedest3D, true);
                            }
                            ret |= modificato;
                        }
                        catch (Exception e)
                        {
                            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 6040, ErrorMessage = (e.Message) }.WriteToLog();
                            new DataExchangeWriteLog() { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 6040, ErrorMessage = (e.Message) }.WriteToLog();
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies each picture named by Link to image from the customer files into the brand's
        /// library folder when the library copy is missing or its MD5 differs. Copied files are
        /// added to listaFileDaConvertire, and every matched target to listaFileControllati.
        /// </summary>
        private void CheckPicturesFile(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool modificato = true;
            foreach (DataRow dr in products.Rows)
            {

                // Only the file name of the link is compared, exactly but ignoring case; a null
                // link gives a null name and the row is skipped.
                string filename = Path.GetFileName(dr.Field<string>("Link to image"));
                string file2 = listaFileCustomer.FirstOrDefault(a => Path.GetFileName(a).Equals(filename, StringComparison.OrdinalIgnoreCase));
                bool copied = false;
                if (string.IsNullOrEmpty(file2) || string.IsNullOrEmpty(filename))
                    continue;
                // The library folder uses backslashes in place of slashes, so "brand/sub" becomes
                // "brand\sub".
                string file2dest = Path.Combine(DAL.IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filename));
                Directory.CreateDirectory(Path.GetDirectoryName(file2dest));
                // A file already in the library is still recorded as checked, so
                // CleanUpExchangeFiles keeps it even when unchanged.
                if (File.Exists(file2dest))
                {
                    // The library copy is hashed first, then the customer file; only different
                    // content is copied over it.
                    FileInfo fi2 = new FileInfo(file2dest);
                    listaFileControllati.Add(file2dest);
                    try
                    {
                        string originByte, newByte;
                        using (MD5 md5 = MD5.Create())
                        {
                            using (FileStream stream = File.OpenRead(fi2.FullName))
                            {
                                byte[] hash = md5.ComputeHash(stream);
                                newByte = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }

                        fi2 = new FileInfo(file2);
                        using (MD5 md5 = MD5.Create())
                        {
                            using (FileStream stream = File.OpenRead(fi2.FullName))
                            {
                                byte[] hash = md5.ComputeHash(stream);
                                originByte = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        if (!originByte.Equals(newByte))
                        {

                            listaFileDaConvertire.Add(file2dest);
                            File.Copy(file2, file2dest, true);
                            copied |= modificato;
                        }
                    }
                    catch (Exception e)
                    {
                        if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 6041, ErrorMessage = (e.Message) }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 6041, ErrorMessage = (e.Message) }.WriteToLog();
                    }
                }
                else
                {
                    try
                    {
                        // A missing library file is recorded, queued and copied straight away.
                        listaFileControllati.Add(file2dest);
                        listaFileDaConvertire.Add(file2dest);

                        File.Copy(file2, file2dest, true);
                        copied |= modificato;
                    }
                    catch (Exception e)
                    {
                        if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 6042, ErrorMessage = (e.Message) }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 6042, ErrorMessage = (e.Message) }.WriteToLog();
                    }
                }
            }
        }
        /// <summary>
        /// Copies the data sheets named in Scheda Tecnica for each language into a language
        /// subfolder of the library, using the same hash-or-copy rule as pictures. Any exception
        /// for a row, including a null file name, is swallowed without a log entry.
        /// </summary>
        private void CheckTechnicsFile(DataTable table, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool modificato = true;
            // Keys are the language folder names expected in customer paths and used in the
            // library; values are the file-name suffixes.
            Dictionary<string, string> lingue = new Dictionary<string, string>()
            {
                { "EN","_EN"},
                { "it-IT","_IT"}
            };

            foreach (KeyValuePair<string, string> lingua in lingue)
            {

                foreach (DataRow dr in table.Rows)
                {
                    try
                    {
                        string filename = dr.Field<string>("Scheda Tecnica");
                        if (lingua.Key != "it-IT")
                        {
                            // For languages other than Italian the Italian suffix is swapped:
                            // "S100_IT.pdf" becomes "S100_EN.pdf".
                            filename = filename.Replace("_IT", lingua.Value);
                        }
                        // The customer path must contain the language key, case-sensitively, and
                        // the name without extension, ignoring case.
                        var file2 = listaFileCustomer.FirstOrDefault(a => a.Contains(lingua.Key) && a.ToUpper().Contains(Path.GetFileNameWithoutExtension(filename).ToUpper()));
                        bool copied = false;

                        if (string.IsNullOrEmpty(file2) || string.IsNullOrEmpty(filename))
                            continue;
                        // The target adds the language key as a folder, giving …\<library
                        // folder>\EN\S100_EN.pdf.
                        string file2dest = Path.Combine(DAL.IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), lingua.Key, Path.GetFileName(filename));
                        Directory.CreateDirectory(Path.GetDirectoryName(file2dest));
                        if (File.Exists(file2dest))
                        {
                            FileInfo fi2 = new FileInfo(file2dest);
                            listaFileControllati.Add(file2dest);
                            try
                            {
                                string originByte, newByte;
                                using (MD5 md5 = MD5.Create())
                                {
                                    using (FileStream stream = File.OpenRead(fi2.FullName))
                                    {
                                        byte[] hash = md5.ComputeHash(stream);
                                        newByte = BitConverter.ToString(hash).Replace("-", "");
                                    }
                                }

                                fi2 = new FileInfo(file2);
                                using (MD5 md5 = MD5.Create())
                                {
                                    using (FileStream stream = File.OpenRead(fi2.FullName))
                                    {
                                        byte[] hash = md5.ComputeHash(stream);
                                        originByte = BitConverter.ToString(hash).Replace("-", "");
                                    }
                                }
                                if (!originByte.Equals(newByte))
                                {

                                    listaFileDaConvertire.Add(file2dest);
                                    File.Copy(file2, file2dest, true);
                                    copied |= modificato;
                                }
                            }
                            catch (Exception e)
                            {
                                if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 6043, ErrorMessage = (e.Message) }.WriteToLog();
                                new DataExchangeWriteLog() { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 6043, ErrorMessage = (e.Message) }.WriteToLog();
                            }
                        }
                        else
                        {
                            try
                            {
                                listaFileControllati.Add(file2dest);
                                listaFileDaConvertire.Add(file2dest);

                                File.Copy(file2, file2dest, true);
                                copied |= modificato;
                            }
                            catch (Exception e)
                            {
                                if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 6044, ErrorMessage = (e.Message) }.WriteToLog();
                                new DataExchangeWriteLog() { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 6044, ErrorMessage = (e.Message) }.WriteToLog();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Copies each Revit family named in RevitFamily into the brand's library folder, with the
        /// same hash-or-copy rule as pictures.
        /// </summary>
        private void CheckRevitFamilyFiles(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool modificato = true;
            foreach (DataRow dr in products.Rows)
            {
                string filename = dr.Field<string>("RevitFamily");
                // A cell may list several families separated by commas; only the first, trimmed,
                // is used, so "F1.rfa, F2.rfa" gives "F1.rfa".
                if (!string.IsNullOrEmpty(filename) && filename.Contains(","))
                    filename = filename.Split(',')[0];
                else if (string.IsNullOrEmpty(filename))
                    continue;
                filename = filename.Trim(' ');
                // The first customer path containing the name, ignoring case, is taken.
                var file2 = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(filename.ToUpper()));
                bool copied = false;
                if (string.IsNullOrEmpty(file2) || string.IsNullOrEmpty(filename))
                    continue;

                string file2dest = Path.Combine(DAL.IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filename));
                Directory.CreateDirectory(Path.GetDirectoryName(file2dest));
                // An existing library copy is replaced only when its MD5 differs from the customer
                // file's.
                if (File.Exists(file2dest))
                {
                    FileInfo fi2 = new FileInfo(file2dest);
                    listaFileControllati.Add(file2dest);
                    try
                    {
                        string originByte, newByte;
                        using (MD5 md5 = MD5.Create())
                        {
                            using (FileStream stream = File.OpenRead(fi2.FullName))
                            {
                                byte[] hash = md5.ComputeHash(stream);
                                newByte = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }

                        fi2 = new FileInfo(file2);
                        using (MD5 md5 = MD5.Create())
                        {
                            using (FileStream stream = File.OpenRead(fi2.FullName))
                            {
                                byte[] hash = md5.ComputeHash(stream);
                                originByte = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        if (!originByte.Equals(newByte))
                        {

                            listaFileDaConvertire.Add(file2dest);
                            File.Copy(file2, file2dest, true);
                            copied |= modificato;
                        }
                    }
                    catch (Exception e)
                    {
                        if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check revit file for brand: " + brand.Descrizione, ErrorID = 6045, ErrorMessage = (e.Message) }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Error on check revit file for brand: " + brand.Descrizione, ErrorID = 6045, ErrorMessage = (e.Message) }.WriteToLog();
                    }
                }
                else
                {
                    // A missing library file is recorded, queued and copied at once.
                    try
                    {
                        listaFileControllati.Add(file2dest);
                        listaFileDaConvertire.Add(file2dest);

                        File.Copy(file2, file2dest, true);
                        copied |= modificato;
                    }
                    catch (Exception e)
                    {
                        if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check revit file for brand: " + brand.Descrizione, ErrorID = 6046, ErrorMessage = (e.Message) }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Error on check revit file for brand: " + brand.Descrizione, ErrorID = 6046, ErrorMessage = (e.Message) }.WriteToLog();
                    }
                }
            }
        }
    }
}
