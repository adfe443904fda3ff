/*
 * Imports one brand's product sheet, passed in as a DataTable, into catalog entities: articles,
 * short descriptions in several languages, electrical connection properties, a three-level
 * navigation tree and a price list. Each internal entry point walks the rows and looks up every
 * record first in the lists of the inherited de exchange, then in the database read with
 * AsNoTracking. It queues only new, changed or removed entities into de's lists, versioned from
 * brand.LastUpdateVersion. Because de is searched first, articles queued by CreateArticleTable are
 * found by the description and connection imports that run later on the same de. The price-list
 * methods replace de with a fresh exchange and write it to a file themselves.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.DataExchange.Alrozo
{
    /// <summary>
    /// Every method reads and fills the inherited de field. Its typed lists (Articolo, Lingua,
    /// Navigazione, PrezzoListino and others) serve as this run's lookup cache and also collect the
    /// entities to export. StringToDouble is inherited as well.
    /// </summary>
    internal class AlrozoDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Maps a column-name suffix to the language short codes that share that column. The key is
        /// appended to a base column name, so " (en)" turns "Titolo" into "Titolo (en)". One sheet
        /// column can therefore feed several Lingua records with the same text.
        /// </summary>
        private Dictionary<string, List<string>> lingueSPecial = new Dictionary<string, List<string>>();

        internal AlrozoDataExchangeController()
        {
            // One English column produces three language records: EN, en-US and en-GB all get the
            // same text.
            lingueSPecial.Add(" (en)", new List<string>() { "EN", "en-US", "en-GB" });
            // The empty suffix makes the base column itself, for example "Titolo", the Italian
            // source.
            lingueSPecial.Add("", new List<string>() { "it-IT" });
            lingueSPecial.Add(" (de)", new List<string>() { "de-DE" });
            lingueSPecial.Add(" (fr)", new List<string>() { "fr-FR" });
        }

        /// <summary>
        /// Builds the column name from the description kind plus the language suffix and reads that
        /// cell. Field&lt;string&gt; returns null for DBNull and throws ArgumentException when the
        /// named column does not exist in the table, so a sheet without a given language column
        /// fails the caller's current row.
        /// </summary>
        private string GetDescrizione(Lapis.TipoDescrizione td, DataRow dr, string lingua, string column = null)
        {
            string descrizione = null;
            switch (td)
            {
                case Lapis.TipoDescrizione.DescrizioneBreve:
                    {
                        // Short description: "Titolo" + " (de)" reads column "Titolo (de)"; with
                        // the empty Italian key it reads "Titolo".
                        descrizione = dr.Field<string>(string.Format("Titolo{0}", lingua));
                        break;
                    }
                // Long descriptions and technical sheets have no source column here, so they come
                // back null and callers decide only on the short text.
                case Lapis.TipoDescrizione.DescrizioneLunga:
                    break;
                case Lapis.TipoDescrizione.SchedaTecnica:
                    break;
                case Lapis.TipoDescrizione.Navigazione:
                    {
                        // Navigation text: column "Famiglia" with key " (fr)" reads "Famiglia
                        // (fr)".
                        descrizione = dr.Field<string>(string.Format("{0}{1}", column, lingua));
                        break;
                    }
                // Any other kind treats the lingua argument as a complete column name.
                default:
                    { descrizione = dr.Field<string>(lingua); break; }
            }
            return descrizione;
        }

        /// <summary>
        /// Turns a dimension cell into a number by removing the marker that the given column uses,
        /// then parsing. "P60" in "Dimensione" gives 60, "H85" in "Altezza" gives 85 and "Ø45" in
        /// "Larghezza var" gives 45. Other column names are parsed unchanged. Replace removes every
        /// occurrence of the marker, not just a leading one.
        /// </summary>
        internal double GetDimValue(string value, string column)
        {
            try
            {
                // string.Equals is exact and case-sensitive, so the column argument must match
                // these literals character for character.
                if (column.Equals("Dimensione"))
                    value = value.Replace("P", "");
                else if (column.Equals("Altezza"))  
                    value = value.Replace("H", "");
                else if (column.Equals("Larghezza var"))
                    if (value.Contains("Ø"))
                        value = value.Replace("Ø", "");

                // double.Parse follows the current thread culture, so whether "60,5" or "60.5" is
                // accepted depends on that culture.
                return double.Parse(value);
            }
            catch (Exception)
            {
                // Null, "-", empty or non-numeric text all end here: Replace on null or
                // double.Parse on bad text throws, and the caller receives 0. A zero dimension
                // therefore cannot be told apart from an unreadable one.
                return 0;
            }
        }

        /// <summary>
        /// Importa la tabella dei prodotti Alrozo
        /// </summary>
        /// <param name="products"></param>
        /// <param name="db"></param>
        /// <param name="brand"></param>
        /// <param name="ThreadID"></param>
        /// <returns>
        /// 0 OK
        /// 2 ERROR
        /// </returns>
        internal int CreateArticleTable(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            // re stays true and is OR-ed into the presence flag in the removal pass, so a single
            // matching row is enough to keep an article.
            bool re = true;
            // Counts caught failures of every kind. The return value only reports whether the
            // count is above zero.
            int warnings = 0;
            
            try
            {
                // Resets the thread's status text and main progress before any row is read.
                ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Registry: " + brand.Descrizione + "...");
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

                // Write logs for server Elmah
                if (ThreadID.HasValue)
                    new DataExchangeWriteLog(ThreadID, null) { ErrorID = 2000, ProcessName = "CreateArticleList", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();

                // Write logs for backoffice
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleList", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();

                // Reading the first row throws IndexOutOfRangeException on an empty table. The
                // outer catch logs it as 5378, no article is touched, and the method returns 2.
                DataRow dr = products.Rows[0];

                // The supplier is fixed by company name. Every article imported here is linked to
                // this one supplier record.
                string NomeFornitore = "ALROZO GROUP SRL";
                // ==== CARICO IL FORNITORE DAL DB  ===
                velsaVex.Models.Anagrafica forn;
                // de is searched first, so repeated calls in one run reuse the same supplier
                // instance instead of creating duplicates.
                forn = de.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore).FirstOrDefault();

                if (forn == null)
                {
                    // Falls back to the stored supplier. If none exists, a new one is created with
                    // a fresh Guid.
                    forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore).FirstOrDefault();

                    if (forn == null)
                        forn = new velsaVex.Models.Anagrafica() { Ragionesociale = NomeFornitore, Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore };
                    // Adds the supplier to de only if no entry with the same Id is there, which
                    // keeps de's supplier list free of duplicate Ids.
                    if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null)
                        de.Anagrafica.Lista.Add(forn);
                    // ==== CARICO IL FORNITORE DAL DB  ===
                }

                // Loads the brand's stored articles keyed by Codice. ToDictionary throws
                // ArgumentException on a duplicate code, which aborts the whole import through the
                // outer catch. The entities are untracked, so edits to them reach the output only
                // by being added to de.Articolo.Lista.
                IDictionary<string, velsaVex.Models.Articolo> artsDB = db.Articoli.Include(a => a.RifBrand).Include(a => a.RifFornitore).AsNoTracking().Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).ToDictionary(a => a.Codice, a => a);

                // Incremented before any skip, so the logged row number is the 1-based position in
                // the table, including skipped rows.
                int rowindex = 0;
                foreach (DataRow dbr in products.Rows)
                {
                    try
                    {
                        rowindex++;
                        // Used only for stored articles. New ones are always queued.
                        bool dataHasChanged = false;

                        // Only the empty string is skipped. A null cell reaches TrimEnd, throws,
                        // and the row is logged as 5377.
                        string codice = dbr.Field<string>("Codice var");
                        if (codice == "")
                        {
                            continue;
                        }

                        // Only trailing spaces are removed, so "A1  " matches "A1" but " A1" does
                        // not.
                        codice = codice.TrimEnd(' ');

                        // A code already queued in de, by an earlier row or an earlier call on the
                        // same de, is not processed again, so for duplicate rows the first queued
                        // one wins.
                        if (de.Articolo.Lista.Any(a => a.Codice == codice))
                        {
                            continue;
                        }


                        Models.Articolo art;
                        // TryGetValue leaves art null when the code is not stored, which selects
                        // the creation branch.
                        artsDB.TryGetValue(codice, out art);

                        if (art == null)
                        {
                            // New article for this brand. The supplier is attached further down,
                            // and no revision is set.
                            art = new velsaVex.Models.Articolo() { Id = System.Guid.NewGuid(), RifBrand = brand, RefRevisione = null, RifFornitore = null };
                            art.Codice = codice;


                            // "Codice" holds the model, while "Codice var" holds the article code
                            // used as the key everywhere in this class.
                            string modello = dbr.Field<string>("Codice");
                            art.Modello = modello;
                            art.Status = Stato.Attivo;
                            art.Dataupdate = DateTime.UtcNow;
                            art.Type = TipoArticolo.Articolo;
                            art.Larghezza = GetDimValue(dbr.Field<string>("Larghezza var"), "Larghezza var");
                            // Depth comes from "Dimensione" unless that cell is "-", in which case
                            // "Profondità var" is used. "P70" gives 70; "-" with "65" in the
                            // fallback column gives 65. A null "Dimensione" is not "-", so it
                            // gives 0 without trying the fallback.
                            art.Profondita = dbr.Field<string>("Dimensione") != "-" ? GetDimValue(dbr.Field<string>("Dimensione"), "Dimensione") : GetDimValue(dbr.Field<string>("Profondità var"), "Profondità var");
                            // Height follows the same rule: "Altezza" unless it is "-", otherwise
                            // "Altezza var". "H90" gives 90.
                            art.Altezza = dbr.Field<string>("Altezza") != "-" ? GetDimValue(dbr.Field<string>("Altezza"), "Altezza") : GetDimValue(dbr.Field<string>("Altezza var"), "Altezza var");
                            art.Peso = StringToDouble(dbr.Field<string>("kg var"));
                            art.Volume = StringToDouble(dbr.Field<string>("m3 var"));
                            // Power and packaging values are set to zero only when the article is
                            // created. The update branch never touches them, so stored values
                            // survive re-imports.
                            art.KwGas = 0;
                            art.KwElettrico = 0;
                            art.KwVapore = 0;
                            art.LarghezzaImballo = 0;
                            art.ProfonditaImballo = 0;
                            art.AltezzaImballo = 0;
                            art.PesoImballo = 0;
                            art.VolumeImballo = 0;
                            // CodPnc is set to the article code itself.
                            art.CodPnc = codice;
                            art.KwRefrigerante = 0;

                            // Only a non-empty "Immagine" cell sets the photo. A value containing
                            // "/" is reduced to its file name, so "img/ovens/A1.jpg" becomes
                            // "A1.jpg".
                            string filephoto = string.IsNullOrEmpty(dbr.Field<string>("Immagine")) ? null : dbr.Field<string>("Immagine");
                            if (!string.IsNullOrEmpty(filephoto))
                                art.Filephoto = filephoto.Contains("/") ? System.IO.Path.GetFileName(filephoto) : filephoto;

                            string filedwg = "";
                            // The drawing name is always derived from the code, for example "A1"
                            // gives "A1.dwg", whatever the sheet contains.
                            filedwg = codice + ".dwg";
                            art.Filedwg = filedwg;
                            art.FileRfa = null;

                            art.RifFornitore = forn;
                            art.TipoAccessorio = null;

                            // Next version after the brand's current one. brand.LastUpdateVersion
                            // is nullable, so a null version stays null through the lifted
                            // addition.
                            art.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.Articolo.Lista.Add(art);
                        }
                        else
                        {
                            // Model, update date and type are overwritten without comparison, so a
                            // difference in them alone does not queue the article.
                            string modello = dbr.Field<string>("Codice");
                            art.Modello = modello;
                            art.Dataupdate = DateTime.UtcNow;
                            art.Type = TipoArticolo.Articolo;
                            // Each measured value is compared with exact double equality before it
                            // is overwritten, and any difference sets the flag. 100 stored against
                            // 100.0 parsed counts as unchanged.
                            dataHasChanged |= art.Larghezza != GetDimValue(dbr.Field<string>("Larghezza var"), "Larghezza var");
                            art.Larghezza = GetDimValue(dbr.Field<string>("Larghezza var"), "Larghezza var");
                            double d = dbr.Field<string>("Dimensione") != "-" ? GetDimValue(dbr.Field<string>("Dimensione"), "Dimensione") : GetDimValue(dbr.Field<string>("Profondità var"), "Profondità var");
                            dataHasChanged |= art.Profondita != d;
                            art.Profondita = d;
                            double h = dbr.Field<string>("Altezza") != "-" ? GetDimValue(dbr.Field<string>("Altezza"), "Altezza") : GetDimValue(dbr.Field<string>("Altezza var"), "Altezza var");
                            dataHasChanged |= art.Altezza != h;
                            art.Altezza = h;
                            dataHasChanged |= art.Peso != StringToDouble(dbr.Field<string>("kg var"));
                            art.Peso = StringToDouble(dbr.Field<string>("kg var"));
                            dataHasChanged |= art.Volume != StringToDouble(dbr.Field<string>("m3 var"));
                            art.Volume = StringToDouble(dbr.Field<string>("m3 var"));

                            dataHasChanged |= art.CodPnc != codice;
                            art.CodPnc = codice;

                            // An empty photo cell leaves the stored photo as it is and does not
                            // count as a change.
                            string filephoto = string.IsNullOrEmpty(dbr.Field<string>("Immagine")) ? null : dbr.Field<string>("Immagine");

                            if (!string.IsNullOrEmpty(filephoto))
                            {
                                filephoto = filephoto.Contains("/") ? System.IO.Path.GetFileName(filephoto) : filephoto;
                                dataHasChanged |= art.Filephoto != filephoto;
                                art.Filephoto = filephoto;
                            }

                            string filedwg = "";

                            filedwg = codice + ".dwg";

                            // A stored drawing name other than code + ".dwg" counts as a change
                            // and is replaced.
                            dataHasChanged |= art.Filedwg != filedwg;
                            art.Filedwg = filedwg;
                            
                            // The supplier is replaced without being compared.
                            art.RifFornitore = forn;

                            // The version is raised on the object even when nothing changed. It
                            // matters only if the article is queued below.
                            art.LastUpdateVersion = brand.LastUpdateVersion + 1;

                            // Unchanged stored articles are not queued, so they are not exported.
                            if (dataHasChanged)
                                de.Articolo.Lista.Add(art);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing row is logged with its number and counted, and the loop goes
                        // on with the next row.
                        if (ThreadID.HasValue)
                            new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5377, RowNumber = rowindex, ErrorMessage = ex.Message }.WriteToLog();

                        new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5377, RowNumber = rowindex, ErrorMessage = ex.Message }.WriteToLog();

                        warnings++;
                    }
                }

                //Eliminazione articoli non più presenti
                try
                {
                    // deleted ends true when some row carries the article's code, so !deleted
                    // below means the article is absent from the sheet.
                    bool deleted = false;
                    // Any stored article of the brand whose code matches no row's "Codice var"
                    // after trimming trailing spaces is marked deleted and queued with the next
                    // version.
                    foreach (var i in artsDB)
                    {
                        // Reset for every stored article. This pass compares each stored article
                        // with each row, so its cost grows with articles × rows.
                        deleted = false;
                        foreach (DataRow dbr in products.Rows)
                        {
                            string codice = dbr.Field<string>("Codice var");

                            // Null cells become null through ?. and never match. Equals is ordinal
                            // and case-sensitive, and the key is the stored code without trimming.
                            if (i.Key.Equals(codice?.TrimEnd(' ')))
                            {
                                deleted |= re;
                            }
                            else
                                deleted = deleted;
                        }

                        // Removal does not depend on the first loop: a row that failed there still
                        // keeps its article here, as long as its trimmed code matches.
                        if (!deleted)
                        {
                            // The untracked entity from artsDB is marked deleted, versioned and
                            // queued, so the removal travels with the other changes.
                            i.Value.Status = Stato.Cancellato;
                            i.Value.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.Articolo.Lista.Add(i.Value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures of the removal pass are logged as 5177 and counted, while the
                    // article changes already queued stay in de.
                    if (ThreadID.HasValue)
                        new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5177, ErrorMessage = ex.Message }.WriteToLog();

                    new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5177, ErrorMessage = ex.Message }.WriteToLog();

                    warnings++;
                }

            }
            catch (Exception ex)
            {
                // Reached for failures outside the per-row handling, such as an empty table or a
                // duplicate stored code.
                if (ThreadID.HasValue)
                    new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5378, ErrorMessage = ex.Message }.WriteToLog();

                new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5378, ErrorMessage = ex.Message }.WriteToLog();

                warnings++;
            }

            // End entries are written whether or not an error occurred.
            if (ThreadID.HasValue)
                new DataExchangeWriteLog(ThreadID, null) { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();

            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();


            // Three failing rows give 2; a clean run returns warnings, which is 0 there.
            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Adds or updates the electrical connection of each article whose "Potenza" cell is
        /// filled. It resolves the article in de first, then in the database, and passes the row to
        /// ImportConnectionData. Returns 0 when nothing failed, otherwise 2.
        /// </summary>
        internal int CreateConnectionTable(DataTable products, Brand brand, IQuoteContext db, Guid? ThreadID)
        {
            // Passed by ref into ImportConnectionData and the helpers it calls, so their failures
            // are counted here too.
            int warnings = 0;
            try
            {
                // With a null brand or db, start, 5959 and end entries are written with and
                // without the thread id. Execution then continues, so a null brand throws at
                // brand.Parent and the outer catch turns that into result 2.
                if (brand == null || db == null)
                {
                    new DataExchangeWriteLog(ThreadID, null) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand?.Descrizione == null ? "NULL" : brand.Descrizione }.WriteToLog();
                    new DataExchangeWriteLog(ThreadID, null) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5959, ErrorMessage = "Brand is null: " + (brand == null) + "IQuoteContext is null" + (db == null) }.WriteToLog();
                    new DataExchangeWriteLog(ThreadID, null) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();


                    new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand?.Descrizione == null ? "NULL" : brand.Descrizione }.WriteToLog();
                    new DataExchangeWriteLog() { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5959, ErrorMessage = "Brand is null: " + (brand == null) + "IQuoteContext is null" + (db == null) }.WriteToLog();
                    new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                }

                var genFath = "";

                if (brand.Parent != null)
                    genFath = brand.Parent.Descrizione;

                // Opens a new log session whose text names the brand.
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** START ***** CreaateConnectionTable Params: {1}, {2}", DateTime.UtcNow, "products", brand.Descrizione));

                if (brand == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = string.Format("No brand found with name: {0}", brand.Descrizione) }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreaateConnectionTable", DateTime.UtcNow));
                }

                LoadTipiAllacciamento(db);

                LoadAllacciamenti(db);

                // The filter on RifBrand.Id is translated into the query, so no Include is needed.
                // Duplicate article codes make ToDictionary throw, which ends the method with 2.
                IDictionary<string, Articolo> artsDB = db.Articoli.AsNoTracking().Where(a => a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).ToDictionary(a => a.Codice, a => a);
                // All stored connection types keyed by code, such as "ELE1". ImportConnectionData
                // uses this when de does not already hold the type.
                IDictionary<string, Allacciamento> tipiAllDB = db.Allacciamenti.AsNoTracking().ToDictionary(a => a.Codice, a => a);

                List<string> colAllacciamenti = new List<string> { "Potenza" };

                // The filter expression keeps only rows whose Potenza text is non-empty. Every
                // other row gets no connection.
                DataRow[] allacciamenti = products.Select("(Potenza <> '')");

                //Per tutti gli articoli relativi ai connettori
                foreach (DataRow dr in allacciamenti)
                {
                    try
                    {
                        // Unlike the article import, null codes are skipped here as well as empty
                        // ones.
                        string codice = dr.Field<string>("Codice var");
                        if (string.IsNullOrEmpty(codice))
                        {
                            continue;
                        }

                        codice = codice.TrimEnd(' ');

                        // de is searched first, so articles created earlier in the same run by
                        // CreateArticleTable are found before the database is asked.
                        Articolo ArtPadre = de.Articolo.Lista.Where(a => a.Codice.Equals(codice)).FirstOrDefault();

                        if (ArtPadre == null)
                        {
                            artsDB.TryGetValue(codice, out ArtPadre);
                            // A code present neither in de nor in the database raises an
                            // exception, which is logged below as 5960 and counted.
                            if (ArtPadre == null)
                                throw new Exception(string.Format("Error find article with Codice = '{0}' AND RifBrand_Id = '{1}'", codice, brand.Id));
                        }

                        // Only the "Potenza" column is imported. ImportConnectionData returns null
                        // for any other column.
                        ImportConnectionData(dr, "Potenza", tipiAllDB, ArtPadre, brand, db, ref warnings, de);
                    }
                    catch (Exception ex)
                    {
                        // Logged without a row number, so the message text, which names the code,
                        // is the only pointer to the row.
                        if (ThreadID.HasValue)
                            new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Import products connections", ErrorID = 5960, ErrorMessage = ex.Message }.WriteToLog();

                        new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5960, ErrorMessage = ex.Message }.WriteToLog();
                        warnings++;
                    }
                }
            }
            catch (Exception ex)
            {
                // This outer failure is counted but not logged.
                warnings++;
            }
            
            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Importa la tabella delle descrizioni
        /// </summary>
        /// <param name="products"></param>
        /// <param name="db"></param>
        /// <param name="brand"></param>
        /// <param name="ThreadID"></param>
        /// <returns>
        /// 0 OK
        /// 2 ERROR
        /// </returns>
        internal int CreateDescriptionTable(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            // Without a brand or a database context nothing can be looked up, so start, 5391 and
            // end entries are logged and 2 is returned at once.
            if (brand == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID, null) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand?.Descrizione == null ? "NULL" : brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog(ThreadID, null) { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5391, ErrorMessage = "Brand is null: " + (brand == null) + "IQuoteContext is null" + (db == null) }.WriteToLog();
                new DataExchangeWriteLog(ThreadID, null) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();


                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand?.Descrizione == null ? "NULL" : brand.Descrizione }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "CreateArticleDescriptionImportTable", ErrorID = 5391, ErrorMessage = "Brand is null: " + (brand == null) + "IQuoteContext is null" + (db == null) }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();

                return 2;
            }

            int warnings = 0;

            try
            {
                if (ThreadID.HasValue)
                {
                    new DataExchangeWriteLog(ThreadID, null) { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();
                }
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();

                ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Descriptions: " + brand.Descrizione + "...");
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

                // Stored articles of the brand keyed by code. A duplicate code throws and is
                // logged as 5380 by the outer catch.
                var artsDB = db.Articoli.AsNoTracking().Where(a => a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).ToDictionary(a => a.Codice, a => a);

                int rowindex = 0;
                // Holds the Lingua ids handled for the current article. Stored descriptions in
                // other languages are deleted when the article changes.
                List<Guid> articoliCaricati = new List<Guid>();

                // ArtCorr is the article of the previous rows. Cleanup for an article runs when
                // the code changes, using only the languages gathered since the last change, so
                // the rows of one article must be adjacent.
                Articolo ArtCorr = null;
                Articolo Art = null;

                foreach (DataRow dr in products.Rows)
                {
                    try
                    {

                        rowindex++;

                        bool dataHasChanged = false;

                        string codice = dr.Field<string>("Codice var");
                        // Only "" is skipped. A null code throws at TrimEnd and the row is logged
                        // as 5379.
                        if (codice == "")
                        {
                            continue;
                        }

                        codice = codice.TrimEnd(' ');

                        // de is searched first, so articles created in the same run are found. For
                        // a given code the same instance is returned each time, which keeps the
                        // reference comparison with ArtCorr consistent.
                        Art = de.Articolo.Lista.Where(a => a.Codice == codice).FirstOrDefault();

                        if (Art == null)
                        {
                            artsDB.TryGetValue(codice, out Art);

                            // Unknown codes fail the row with 5379. No description is created for
                            // them.
                            if (Art == null)
                                throw new Exception(string.Format("Article with code {0} not found", codice));
                        }

                        //Questa parte mi permette di gestire, alla fine del'inserimento completo della descrizione, la gestione delle lingue assenti nel nuovo import
                        if (ArtCorr != null && ArtCorr != Art)
                        {
                            // Stored descriptions of the previous article with a non-empty short
                            // text are reloaded, and any language not seen since that article
                            // began is marked deleted at the next version. Example: stored it-IT,
                            // en-US and fr-FR, with only "Titolo" and "Titolo (en)" filled,
                            // deletes fr-FR.
                            List<ArticoloDescrizione> lingueDaVerificare = db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).AsNoTracking().Where(a => a.RifArticolo.Id == ArtCorr.Id && !string.IsNullOrEmpty(a.DescrizBreve)).ToList();

                            foreach (ArticoloDescrizione ad in lingueDaVerificare)
                            {
                                if (!articoliCaricati.Contains(ad.RifLanguage.Id))
                                {
                                    ad.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                    ad.Status = Stato.Cancellato;
                                    de.ArticoloDescrizione.Lista.Add(ad);
                                }
                            }
                            // Starts tracking the new article, with an empty language set.
                            ArtCorr = Art;
                            articoliCaricati.Clear();
                        }
                        // The first row only sets the tracked article. There is nothing to clean
                        // up yet.
                        if (ArtCorr == null) ArtCorr = Art;


                        // For each column suffix, every language code that shares it gets its own
                        // description record.
                        foreach (KeyValuePair<string, List<string>> lingua in lingueSPecial)
                        {
                            foreach (var langCode in lingua.Value)
                            {

                                dataHasChanged = false;

                                // If a code has no Lingua in de, Lingua.Id below throws, and the
                                // rest of the row's languages are abandoned with a 5379 warning.
                                Lingua Lingua = de.Lingua.Lista.Where(l => l.DescrizioneBreve == langCode).FirstOrDefault();


                                // One database query per language per row, for five language
                                // codes, fetching the stored description of this article in this
                                // language.
                                ArticoloDescrizione AD = db.ArticoliDescrizione.Include(a => a.RifArticolo).Include(a => a.RifLanguage).AsNoTracking().Where(p => p.RifArticolo.Id == Art.Id && p.RifLanguage.Id == Lingua.Id).FirstOrDefault();

                                
                                string DescrizioneBreve = GetDescrizione(Lapis.TipoDescrizione.DescrizioneBreve, dr, lingua.Key);
                                string DescrizioneLunga = GetDescrizione(Lapis.TipoDescrizione.DescrizioneLunga, dr, lingua.Key);
                                string SchedaTecnica = GetDescrizione(Lapis.TipoDescrizione.SchedaTecnica, dr, lingua.Key);

                                // With no text at all the language is not recorded in
                                // articoliCaricati, so a stored description in that language is
                                // deleted during cleanup.
                                if (string.IsNullOrWhiteSpace(DescrizioneBreve) && string.IsNullOrWhiteSpace(DescrizioneLunga) && string.IsNullOrWhiteSpace(SchedaTecnica))
                                    continue;

                                
                                // New description: it takes the article's status and the next
                                // version, and its language is recorded before it is queued.
                                if (AD == null)
                                {
                                    AD = new velsaVex.Models.ArticoloDescrizione() { DescrizBreve = DescrizioneBreve, Status = Art.Status, Dataupdate = DateTime.UtcNow, RifLanguage = Lingua, RifArticolo = Art, Id = System.Guid.NewGuid() };
                                    articoliCaricati.Add(Lingua.Id);
                                    AD.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                    if (!AD.DescrizBreve.Equals(""))
                                        de.ArticoloDescrizione.Lista.Add(AD);
                                }
                                else
                                {
                                    // A null stored text, or any difference under InvariantCulture
                                    // comparison, counts as a change.
                                    dataHasChanged = dataHasChanged || (AD.DescrizBreve == null || (!AD.DescrizBreve.Equals(DescrizioneBreve, StringComparison.InvariantCulture)));
                                    AD.DescrizBreve = DescrizioneBreve;
                                    // The description's status follows the article's status, so a
                                    // deleted article's descriptions become deleted too.
                                    dataHasChanged |= AD.Status != Art.Status;
                                    AD.Status = Art.Status;
                                    AD.Dataupdate = DateTime.UtcNow;
                                    // Recorded even when unchanged, so the language survives
                                    // cleanup without being exported again.
                                    articoliCaricati.Add(Lingua.Id);
                                    if (dataHasChanged)
                                    {
                                        AD.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                        de.ArticoloDescrizione.Lista.Add(AD);
                                    }
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID.HasValue)
                            new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Importing produtcs descriptions", ErrorID = 5379, RowNumber = rowindex, ErrorMessage = ex.Message }.WriteToLog();

                        new DataExchangeWriteLog() { ProcessName = "Importing produtcs descriptions", ErrorID = 5379, RowNumber = rowindex, ErrorMessage = ex.Message }.WriteToLog();
                        warnings++;
                    }
                }
                // The in-loop cleanup runs only when the code changes, so the last article's stale
                // languages are handled here after the loop.
                if (ArtCorr != null)
                {
                    foreach (ArticoloDescrizione ad in db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).AsNoTracking().Where(a => a.RifArticolo.Id == ArtCorr.Id && !string.IsNullOrEmpty(a.DescrizBreve)).ToList())
                    {
                        if (!articoliCaricati.Contains(ad.RifLanguage.Id))
                        {
                            ad.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            ad.Status = Stato.Cancellato;
                            de.ArticoloDescrizione.Lista.Add(ad);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside the row loop, such as a duplicate stored code or a failed query
                // during cleanup, are logged as 5380.
                if (ThreadID.HasValue)
                    new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Importing products descriptions", ErrorID = 5380, ErrorMessage = ex.Message }.WriteToLog();

                new DataExchangeWriteLog() { ProcessName = "Importing products descriptions", ErrorID = 5380, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
            }


            // End entries are written whether the import succeeded or not.
            if (ThreadID.HasValue)
                new DataExchangeWriteLog(ThreadID, null) { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();

            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();


            // Returns 2 if any row or phase failed, else 0.
            return warnings > 0 ? 2 : warnings;

        }

        /// <summary>
        /// Builds or updates one article's electrical connection from one sheet column. The cell is
        /// parsed into ValoriLocalizzati, the properties of the chosen connection type are filled
        /// from it, and then either a new link with its properties is queued or the stored link is
        /// reconciled. It returns "" when it runs through, including when there is nothing to add,
        /// and null when skipped or failed.
        /// </summary>
        private string ImportConnectionData(DataRow product, string colonna, IDictionary<string, Allacciamento> AllaccioDB, Articolo ArtPadre, Brand brand, IQuoteContext db, ref int warnings, DataExchange de)
        {
            try
            {
                string codice = "";
                AllacciamentoArticolo AllArt = null;
                string IQTipo = "";
                Dictionary<string, string> ValoriLocalizzati = new Dictionary<string, string>();

                // The connection type is "ELE3" only when GetValue sets this flag; otherwise it
                // stays "ELE1".
                bool isTrifase = false;
                if (colonna == "Potenza")
                {
                    IQTipo = "ELE1";
                    // A malformed number in the cell makes double.Parse in GetValue throw. The
                    // catch below logs it as 5399 and returns null.
                    GetValue(product, colonna, ValoriLocalizzati, de, ref isTrifase);
                    if (isTrifase)
                        IQTipo = "ELE3";
                }
                else
                    return null;

                double Height = 0;
                List<ProprietaIstanzaAllacciamentoArticolo> ProprietaDaImportare = new List<ProprietaIstanzaAllacciamentoArticolo>();

                // The helper throws when the type code is not in de. That also lands in the catch
                // below.
                ProprietaDaImportare = GetListaProprietaAllacciamento(product, IQTipo, ValoriLocalizzati, ref warnings, ref Height);

                //se non ci sono proprietà salto l'aggiunta
                if (ProprietaDaImportare.Count > 0)
                {
                    // The connection type is searched in de first, then in the dictionary loaded
                    // from the database. A type found in neither means the row is skipped silently
                    // with null.
                    Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice.Equals(IQTipo)).FirstOrDefault();

                    if (All == null)
                    {
                        //carico allacciamento dal DB se non già caricato nell'oggetto DataExchange
                        AllaccioDB.TryGetValue(IQTipo, out All);
                        if (All == null)
                            return null;
                    }

                    // Loads the stored link between this article and this connection type, with
                    // its property instances and their property descriptions, untracked.
                    AllArt = db.AllacciamentoArticolo
                        .Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni))
                        .Include(a => a.Allacciamento)
                        .Include(a => a.Articolo)
                        .AsNoTracking()
                        .Where(b => b.Articolo.Id == ArtPadre.Id && b.Allacciamento.Id == All.Id)
                        .FirstOrDefault();


                    bool dataHasChanged = false;

                    if (AllArt == null)
                    {
                        // New link: each property instance is pointed at it, versioned and queued,
                        // and the list becomes the link's Proprieta.
                        AllArt = new velsaVex.Models.AllacciamentoArticolo()
                        {
                            Allacciamento = All,
                            Articolo = ArtPadre,
                            Id = Guid.NewGuid()
                        };

                        foreach (velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo dbr in ProprietaDaImportare)
                        {
                            dbr.AllacciamentoArticolo = AllArt;
                            dbr.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(dbr);
                        }

                        AllArt.Proprieta = ProprietaDaImportare;
                        AllArt.LastUpdateVersion = brand.LastUpdateVersion + 1;
                        de.AllacciamentoArticolo.Lista.Add(AllArt);
                    }
                    else
                    {
                        // GetValueOrDefault turns a null brand version into 0, so new and changed
                        // properties then get version 1.
                        dataHasChanged |= GetModificaProprietaAllacciamentoArticolo(AllArt, ProprietaDaImportare, ref warnings, brand.LastUpdateVersion.GetValueOrDefault() + 1);

                        if (dataHasChanged)
                        {
                            AllArt.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.AllacciamentoArticolo.Lista.Add(AllArt);
                        }
                    }

                }
                // codice is never reassigned, so a completed call always returns "".
                return codice;
            }
            catch (Exception ex)
            {
                // Failures are logged as 5399 and counted through the ref counter. The caller's
                // own catch is not reached.
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5399, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
                return null;
            }
        }

        /// <summary>
        /// Reconciles a stored link's property instances with freshly built ones in three steps.
        /// Stored instances missing from the new list are deleted. Stored instances present in both
        /// take the new values, matched by InternalName. New instances missing from the stored list
        /// are attached and queued if their typed value is set. Returns whether anything changed,
        /// or false after an exception.
        /// </summary>
        private bool GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo AllArt, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, ref int warnings, int version)
        {
            bool hasChanged = false;
            // Always true. It is OR-ed in to mark a deletion as a change.
            bool temp = true;

            // The same list object as AllArt.Proprieta, so the edits below change the link's own
            // instances.
            List<ProprietaIstanzaAllacciamentoArticolo> proprietaDB = AllArt.Proprieta;

            try
            {
                //Prima gestisco le proprietà contenute nel database
                foreach (ProprietaIstanzaAllacciamentoArticolo q in proprietaDB)
                {
                    // Presence is decided by Proprieta.Id.
                    if (!listaProprieta.Select(a => a.Proprieta.Id).Contains(q.Proprieta.Id))
                    {
                        q.Status = Stato.Cancellato;
                        hasChanged |= temp;
                        // A deleted instance gets its own version plus one, not the version
                        // argument. For example, stored 7 becomes 8.
                        q.LastUpdateVersion = q.LastUpdateVersion + 1;
                        de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(q);
                    }
                    else
                    {
                        foreach (ProprietaIstanzaAllacciamentoArticolo a in listaProprieta)
                        {
                            // Values are copied by InternalName. If two properties share a name,
                            // each stored instance takes the values of the last match.
                            if (q.Proprieta.InternalName.Equals(a.Proprieta.InternalName))
                            {
                                // hasChanged is never reset inside the loop. Once any property
                                // differs, every later matched instance is also re-versioned and
                                // queued.
                                hasChanged |= q.ValueType != a.ValueType;
                                q.ValueType = a.ValueType;

                                hasChanged |= q.DblValue != a.DblValue;
                                q.DblValue = a.DblValue;

                                hasChanged |= q.IntValue != a.IntValue;
                                q.IntValue = a.IntValue;

                                hasChanged |= q.DateValue != a.DateValue;
                                q.DateValue = a.DateValue;


                                hasChanged |= q.Proprieta != a.Proprieta;
                                q.Proprieta = a.Proprieta;

                                hasChanged |= q.StrValue != a.StrValue;
                                q.StrValue = a.StrValue;

                                if (hasChanged)
                                {
                                    q.LastUpdateVersion = version;
                                    de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(q);
                                }
                            }
                        }
                    }
                }

                //Fase di aggiunta delle nuove proprietà
                foreach (ProprietaIstanzaAllacciamentoArticolo p in listaProprieta)
                {
                    // New properties are those whose Id is not among the stored instances.
                    if (!proprietaDB.Select(a => a.Proprieta.Id).Contains(p.Proprieta.Id))
                    {
                        // Counts as a change even when the value check below drops the instance.
                        hasChanged = true;

                        // Only an instance whose declared type has a non-null value is attached
                        // and queued. A TypeDouble property with DblValue null is dropped, yet
                        // hasChanged is already true.
                        if (p.ValueType == ValueTypes.TypeInt && p.IntValue != null)
                        {
                            p.AllacciamentoArticolo = AllArt;
                            p.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                        }
                        else if (p.ValueType == ValueTypes.TypeDouble && p.DblValue != null)
                        {
                            p.AllacciamentoArticolo = AllArt;
                            p.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                        }
                        else if (p.ValueType == ValueTypes.TypeDate && p.DateValue != null)
                        {
                            p.AllacciamentoArticolo = AllArt;
                            p.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                        }
                        else if (p.ValueType == ValueTypes.TypeString && p.StrValue != null)
                        {
                            p.AllacciamentoArticolo = AllArt;
                            p.LastUpdateVersion = version;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5400, ErrorMessage = ex.Message }.WriteToLog();
                // Reporting false means the caller does not queue the link, though instances
                // already queued here stay in de.
                hasChanged = false;
                warnings++;
            }

            return hasChanged;
        }

        /// <summary>
        /// Creates one unattached property instance for each property linked to the connection
        /// type, filling DblValue or StrValue from ValoriLocalizzati by property InternalName.
        /// Properties with an empty InternalName or an unrecognized name are skipped. Recognized
        /// names whose case sets no value are still added, with null values.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento(DataRow dr, string tipo, Dictionary<string, string> ValoriLocalizzati, ref int warnings, ref double Height)
        {

            Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice == tipo).FirstOrDefault();

            // Thrown outside the try, so the caller, not this method, handles an unknown type
            // code.
            if (All == null)
                throw new Exception(string.Format("Error find connection with Codice = '{0}'", tipo));

            List<ProprietaIstanzaAllacciamentoArticolo> lpia = new List<ProprietaIstanzaAllacciamentoArticolo>();


            try
            {

                // Where never returns null. The Count check only avoids the loop when the type has
                // no properties.
                var pTipoAll = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id);

                if (pTipoAll != null && pTipoAll.Count() > 0)
                {
                    foreach (ProprietaTipoAllacciamento pta in pTipoAll.ToList())
                    {

                        
                        // A property missing from de throws. The catch returns the instances
                        // gathered so far.
                        Proprieta PropAll = de.Proprieta.Lista.Where(p => p.Id == pta.Proprieta.Id).FirstOrDefault();

                        if (PropAll == null)
                            throw new Exception(string.Format("Error find prop with Id = '{0}'", pta.Proprieta.Id));

                        // Only "" is skipped. A null InternalName throws at ToUpper below.
                        if (PropAll.InternalName == "")
                            continue;


                        double? dblValue = null;
                        ValoreLocalizzato vl = null;

                        // Matching is case-insensitive: "Voltage" and "VOLTAGE" hit the same case.
                        switch (PropAll.InternalName.ToUpper())
                        {
                            // The dictionary indexer throws KeyNotFoundException when a key is
                            // absent. The catch then ends the loop and returns only the instances
                            // built before this property.
                            case "ANNOTATIONS":
                                vl = AddValoreLocalizzato(ValoriLocalizzati["Annotazioni"]);
                                break;
                            // Cases that only break still produce an instance, with both DblValue
                            // and StrValue null.
                            case "CONSUMPTION":
                                break;
                            case "DIAMETER":
                                vl = AddValoreLocalizzato(ValoriLocalizzati["Diametro"]);
                                break;
                            case "ELECTRICAL_CURRENT":
                                break;
                            case "FAMILY":
                                break;
                            case "FREQUENCY":
                                // Frequency is filled only for the single-phase or three-phase
                                // electrical types.
                                if (tipo == "ELE1" || tipo == "ELE3")
                                    vl = AddValoreLocalizzato(ValoriLocalizzati["Frequenza"]);
                                break;
                            case "HEAVY":
                                break;
                            case "HEIGHT":
                                // Height is always 0 here, whatever the sheet holds.
                                string valore = "0";
                                dblValue = StringToDouble(valore);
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
                                // Power in kW as text, for example "3.5" for a 3500W cell,
                                // converted by StringToDouble.
                                if (tipo == "ELE1" || tipo == "ELE3")
                                    dblValue = StringToDouble(ValoriLocalizzati["Potenza"]);
                                break;
                            case "PRESSURE_LOSS":
                                break;
                            case "TEMPERATURE":
                                vl = AddValoreLocalizzato(ValoriLocalizzati["Temperatura"]);
                                break;
                            case "TYPE":
                                break;
                            case "VOLTAGE":
                                vl = AddValoreLocalizzato(ValoriLocalizzati["Tensione"]);
                                break;
                            // Unknown property names produce no instance at all.
                            default:
                                continue;
                        }

                        // The instance takes the property's declared value type. It is attached to
                        // a link only later, by the caller.
                        lpia.Add(new ProprietaIstanzaAllacciamentoArticolo()
                        {
                            ValueType = PropAll.ValueType,
                            DblValue = dblValue,
                            IntValue = null,
                            DateValue = null,
                            Proprieta = PropAll,
                            StrValue = vl,
                            AllacciamentoArticolo = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }

            }
            catch (Exception ex)
            {
                // Logged with row 0 and no error id. The list built so far is still returned.
                new DataExchangeWriteLog() { ProcessName = "CreaateConnectionTable - Proprieta", RowNumber = 0, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
            }

            return lpia;
        }


        /// <summary>
        /// Fills ValoriLocalizzati from space-separated tokens: a token ending in V is the voltage,
        /// one ending in Hz is the frequency and one ending in W is the power. The tokens come from
        /// the cell value in Colonna, not from the column name.
        /// </summary>
        private void GetValue(DataRow dr, string Colonna, Dictionary<string, string> ValoriLocalizzati, DataExchange de, ref bool isTrifase)
        {
            // The indexer throws ArgumentException if the column is missing. A DBNull cell leaves
            // the dictionary empty.
            object dataColumn = dr[Colonna];

            if (dataColumn != null && dataColumn != DBNull.Value)
            {
                // Tokens are split on single spaces, so double spaces produce empty tokens, which
                // match nothing.
                List<string> splittedColumn = dataColumn.ToString().Split(' ').ToList();

                if (splittedColumn.Count > 0)
                {
                    //Get tension value
                    string tension = splittedColumn.FirstOrDefault(a => a.EndsWith("V"));
                    // For each unit, the first token that ends with it wins. In "230V 50Hz 3500W"
                    // they are "230V", "50Hz" and "3500W".
                    string hertz = splittedColumn.FirstOrDefault(a => a.EndsWith("Hz"));
                    string watt = splittedColumn.FirstOrDefault(a => a.EndsWith("W"));


                    if (!string.IsNullOrEmpty(tension))
                    {
                        // Every "V" in the token is removed: "230V" gives "230".
                        ValoriLocalizzati.Add("Tensione", tension.Replace("V", ""));
                    }

                    if (!string.IsNullOrEmpty(hertz))
                    {
                        ValoriLocalizzati.Add("Frequenza", hertz.Replace("Hz", ""));
                    }

                    if (!string.IsNullOrEmpty(watt))
                    {
                        // Watts become kW. "3500W" gives 3500 / 1000 = "3.5". "2x1500W" gives 2 ×
                        // 1500 / 1000 = "3". Parse and ToString both follow the current culture,
                        // so the text may use a comma. A token such as "2kW" leaves "2k", and its
                        // FormatException propagates to ImportConnectionData.
                        string powerInKw = watt.Replace("W", "");
                        if (powerInKw.Contains("x"))
                        {
                            // Only the first two parts are read. "2x" leaves an empty second part,
                            // which double.Parse rejects.
                            string[] values = powerInKw.Split('x');
                            double powerInKwValue = double.Parse(values[0]);
                            double tensionValue = double.Parse(values[1]);

                            powerInKw = ((powerInKwValue * tensionValue)/ 1000).ToString();
                        }
                        else
                        {
                            powerInKw = (double.Parse(powerInKw) / 1000).ToString();
                        }

                        // Each key is added at most once per call on a fresh dictionary, so Add
                        // cannot hit a duplicate.
                        ValoriLocalizzati.Add("Potenza", powerInKw);
                    }
                }

            }
        }

        /// <summary>
        /// Builds the brand's navigation tree. It loads or creates the brand's header, groups all
        /// rows by "Linea", and lets CreaStrutturaNavigazione create section nodes per Linea,
        /// Famiglia and Tipo, with article leaves under each Tipo. Returns 0 when nothing failed,
        /// otherwise 2.
        /// </summary>
        internal int CreateNavigationTable(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            int warnings = 0;
            try
            {
                var genFath = "";
                if (brand.Parent != null)
                    genFath = brand.Parent.Descrizione;

                // The header is reused if stored, otherwise created. Either way it carries the
                // brand's current version, not the next one, and is always queued.
                NavigazioneTestata nt = db.NavigazioniTestate.Include(n => n.Brand).AsNoTracking().Where(n => n.Brand.Id == brand.Id).FirstOrDefault();
                if (nt == null)
                    nt = new NavigazioneTestata() { Id = Guid.NewGuid(), Brand = brand, LastUpdateVersion = brand.LastUpdateVersion };
                else
                    nt.LastUpdateVersion = brand.LastUpdateVersion;
                de.NavigazioneTestata.Lista.Add(nt);

                int depth = 0;
                // Select() without a filter returns every row.
                DataRow[] prodotti = products.Select();

                // GroupBy yields groups in the order their keys first appear. A null "Linea" forms
                // a group of its own.
                var lineGroups = prodotti.GroupBy(b => b.Field<string>("Linea"));
                // Stored articles of the brand keyed by code, used to attach leaves. A duplicate
                // code throws and is logged as 5964.
                IDictionary<string, Articolo> artsDB = db.Articoli.Include(a => a.RifBrand).AsNoTracking().Distinct().Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).ToDictionary(a => a.Codice, a => a);
                
                // Recursion starts at depth 0, with no parent and no following sibling.
                CreaStrutturaNavigazione(lineGroups, depth, de, nt, artsDB, null, null, ref warnings, ThreadID);
            }
            catch (Exception ex)
            {
                warnings++;

                if (ThreadID.HasValue)
                    new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Create navigation tree", ErrorID = 5964, ErrorMessage = ex.Message }.WriteToLog();

                new DataExchangeWriteLog() { ProcessName = "Create navigation tree", ErrorID = 5964, ErrorMessage = ex.Message }.WriteToLog();
            }

            // End entries are written whether or not the tree was built.
            if (ThreadID.HasValue)
                new DataExchangeWriteLog(ThreadID, null) { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();


            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();

            return warnings > 0 ? 2 : warnings;

        }

        /// <summary>
        /// Recursively adds one level of section nodes and descends into each branch. Groups are
        /// handled in reverse, and each new node's Next points at the node created just before it.
        /// Groups [A, B, C] are built as C, B, A, giving the sibling chain A→B→C.
        /// </summary>
        private void CreaStrutturaNavigazione(IEnumerable<IGrouping<string, DataRow>> products, int depth, DataExchange de, NavigazioneTestata nt, IDictionary<string, Articolo> artsDB, Navigazione Parent, Navigazione next, ref int warnings, Guid? ThreadId)
        {
            try
            {
                string colonna = "";

                colonna = GetColumnName(depth);

                // Reverse is what makes the first group in the sheet the head of the Next chain.
                IEnumerable<IGrouping<string, DataRow>> dam = products.Reverse();

                //Trattamento di ogni ramo
                foreach (IGrouping<string, DataRow> ramo in dam)
                {
                    Navigazione attuale = null;
                    // The first row of the group supplies the section's description text. When
                    // AddRamo returns null, the next sibling is created with Next null and this
                    // branch's children get a null Parent.
                    next = AddRamo(Parent, next, nt, ramo.FirstOrDefault(), ref warnings, depth);

                    if (next != null)
                        de.Navigazione.Lista.Add(next);


                    // Only the Tipo level (depth 2) receives article leaves, and rows without a
                    // code are left out.
                    if (depth == 2)
                    {
                        List<DataRow> Articoli = ramo.Where(o => !string.IsNullOrEmpty(o.Field<string>("Codice var"))).ToList();
                        attuale = InsertNavigationArticles(Articoli, artsDB, de, next, nt, ref warnings);
                    }

                    // Depth 0 regroups the branch by "Famiglia" and depth 1 by "Tipo". Recursion
                    // ends after Tipo, so depth 3 is never reached here.
                    if (depth < 2)
                    {
                        string colonna1 = GetColumnName(depth+1);
                        IEnumerable<IGrouping<string, DataRow>> lr = ramo.ToList().GroupBy(r => r.Field<string>(colonna1));
                        // attuale is null at these depths, so each child level starts its own Next
                        // chain from null.
                        CreaStrutturaNavigazione(lr, depth + 1, de, nt, artsDB, next, attuale, ref warnings, ThreadId);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining siblings at this level, while the enclosing
                // levels continue with their other branches.
                warnings++;
                if (ThreadId.HasValue)
                    new DataExchangeWriteLog(ThreadId, null) { ProcessName = "Create navigation tree", ErrorID = 5965, ErrorMessage = ex.Message }.WriteToLog();

                new DataExchangeWriteLog() { ProcessName = "Create navigation tree", ErrorID = 5965, ErrorMessage = ex.Message }.WriteToLog();
            }

        }

        /// <summary>
        /// Maps a tree depth to its sheet column. Depths outside 0 to 3 give "".
        /// </summary>
        private string GetColumnName(int depth)
        {
            string colonna = "";
            switch (depth)
            {
                case 0:
                    colonna = "Linea";
                    break;
                case 1:
                    colonna = "Famiglia";
                    break;
                case 2:
                    colonna = "Tipo";
                    break;
                case 3:
                    colonna = "Sottotipo";
                    break;
            }

            return colonna;
        }

        /// <summary>
        /// Creates a section node unless de already holds a node with the same Parent and Next,
        /// both compared by Id with null matching null. A new node gets a section article of type
        /// Sezione and that article's descriptions. The node is returned for the caller to queue;
        /// null comes back when a match exists or on error.
        /// </summary>
        private Navigazione AddRamo(Navigazione padre, Navigazione next, NavigazioneTestata nt, DataRow Ramo, ref int warnings, int depth)
        {
            Navigazione nav = null;

            try
            {
                // Any existing node with null Parent and null Next, for example, blocks the
                // creation of a top-level node whose chain starts from null.
                Navigazione Attuale = de.Navigazione.Lista.Where(a => ((a.Parent == null && padre == null) || (a.Parent != null && padre != null && a.Parent.Id == padre.Id))
            && ((a.Next == null && next == null) || (a.Next != null && next != null && a.Next.Id == next.Id))).FirstOrDefault();

                if (Attuale == null)
                {
                    // The section article is queued before its descriptions, which reference it.
                    // It belongs to de.Brand and carries the header's version.
                    Articolo art = new Articolo() { Id = System.Guid.NewGuid(), Type = TipoArticolo.Sezione, RifBrand = de.Brand, LastUpdateVersion = nt.LastUpdateVersion };
                    de.Articolo.Lista.Add(art);
                    CreateBranchDescription(Ramo, art, ref warnings, depth);
                    nav = new Navigazione() { Id = System.Guid.NewGuid(), RadiceNavigazione = nt, Articolo = art, Parent = padre, Next = next };
                }
            }
            catch(Exception ex)
            {
                // Logged as 5966. Returning null makes the caller skip queuing and start the next
                // sibling with Next null.
                warnings++;
                new DataExchangeWriteLog() { ProcessName = "AddRamo", ErrorMessage = ex.Message, ErrorID=5966 }.WriteToLog();
                return null;
            }

            return nav;
        }

        /// <summary>
        /// Adds one leaf node per row, linking each new node's Next to the node built before it.
        /// Rows X, Y, Z give Z→Y→X, and Z is returned. Leaves are queued here, unlike the nodes
        /// returned by AddRamo.
        /// </summary>
        private Navigazione InsertNavigationArticles(List<DataRow> Articoli, IDictionary<string, Articolo> artsDB, DataExchange de, Navigazione Parent, NavigazioneTestata nt, ref int warnings)
        {
            Navigazione nav = null;

            try
            {
                foreach (DataRow dr in Articoli)
                {
                    string codice = dr.Field<string>("Codice var");
                    // Blank or whitespace-only codes produce no leaf.
                    if (string.IsNullOrWhiteSpace(codice))
                        continue;

                    codice = codice.TrimEnd(' ');

                    Articolo art = null;
                    // Only stored articles are searched. A code not stored yet still gets a leaf
                    // whose Articolo is null.
                    artsDB.TryGetValue(codice, out art);

                    nav = new Navigazione() { Id = System.Guid.NewGuid(), RadiceNavigazione = nt, Articolo = art, Parent = Parent, Next = nav, LastUpdateVersion = nt.LastUpdateVersion };
                    de.Navigazione.Lista.Add(nav);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the remaining rows, and the last leaf built is returned.
                new DataExchangeWriteLog() { ProcessName = "InsertNavigationArticles", RowNumber = -1, ErrorMessage = ex.Message, ErrorID = 5970}.WriteToLog();
                warnings++;
            }

            return nav;
        }

        /// <summary>
        /// Adds one description per language code for a section article. The text comes from the
        /// level's column plus the language suffix: depth 1 with " (de)" reads "Famiglia (de)". A
        /// missing column throws ArgumentException, which skips the remaining languages with a 5968
        /// entry.
        /// </summary>
        private void CreateBranchDescription(DataRow Ramo, Articolo art, ref int warnings, int depth)
        {
            try
            {
                string colonna = "";

                switch (depth)
                {
                    case 0:
                        colonna = "Linea";
                        break;
                    case 1:
                        colonna = "Famiglia";
                        break;
                    case 2:
                        colonna = "Tipo";
                        break;
                    case 3:
                        colonna = "Sottotipo";
                        break;
                }

                foreach(var lingua in lingueSPecial)
                {
                    foreach(string langCode in lingua.Value)
                    {
                        // A language code without a Lingua leaves RifLanguage null. Nothing here
                        // dereferences it, so the description is still built.
                        Lingua Lingua = de.Lingua.Lista.Where(l => l.DescrizioneBreve == langCode).FirstOrDefault();

                        string DescrizioneBreve = GetDescrizione(Lapis.TipoDescrizione.Navigazione, Ramo, lingua.Key, colonna);

                        ArticoloDescrizione AD = new velsaVex.Models.ArticoloDescrizione() { DescrizBreve = DescrizioneBreve, Status = art.Status, Dataupdate = DateTime.UtcNow, RifLanguage = Lingua, RifArticolo = art, Id = System.Guid.NewGuid() };
                        // Descriptions share the section article's version, which comes from the
                        // navigation header.
                        AD.LastUpdateVersion = art.LastUpdateVersion;

                        // Empty or null text adds nothing for that language.
                        if (!string.IsNullOrEmpty(AD.DescrizBreve))
                            de.ArticoloDescrizione.Lista.Add(AD);
                    }
                }



            }
            catch (Exception ex)
            {

                new DataExchangeWriteLog() { ProcessName = "CreateBranchDescription", ErrorMessage = ex.Message, ErrorID=5968 }.WriteToLog();
                warnings++;
            }
        }

        /// <summary>
        /// Writes the brand's fixed euro price list from the price sheet, then asks
        /// DataExchangeListsImport for the zero price list. Paths of the files produced are
        /// appended to Listini. Failures are logged as 5971, and the caller learns the outcome only
        /// through Listini.
        /// </summary>
        internal void CreatePriceListTable(DataTable prices, IQuoteContext db, Brand brand, Guid? ThreadID, ref List<string> Listini)
        {
            int warnings = 0;

            try
            {
                var genFath = "";
                if (brand.Parent != null)
                    genFath = brand.Parent.Descrizione;

                if (brand == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = string.Format("No brand found with name: {0}", brand.Descrizione) }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }

                // When the brand has no navigation header, the log entries are written and
                // processing continues with a null tree.
                NavigazioneTestata nt = db.NavigazioniTestate.AsNoTracking().Where(n => n.Brand.Id == brand.Id).FirstOrDefault();
                if (nt == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchNavigazione", RowNumber = -1, ErrorMessage = string.Format("No Navigation found with BrandID: {0}", brand.Id) }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }

                List<string> ListiniDaCreare = new List<string>();

                // Exactly one list name is produced here.
                ListiniDaCreare = new List<string>() { "ALROZO GROUP SRL EURO PRICELIST" };

                // Only stored articles of the brand get prices. Articles queued in de but not yet
                // stored are not included.
                var PadriBrand = db.Articoli.Include(a => a.RifBrand).AsNoTracking().Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).ToList();

                foreach (var a in ListiniDaCreare)
                {
                    CreaListino(prices, PadriBrand, brand, ref Listini, a, nt, db);
                }


                // A fresh PriceList exchange is assigned, so entries queued by CreaListino are not
                // passed to the zero list generation.
                de = new DataExchange(DataExchangeType.PriceList);


                DataExchangeListsImport list = new DataExchangeListsImport();
                string zeroCreato = list.GeneraListinoZero(brand, false, de, db, "ALROZO GROUP SRL ZERO PRICELIST");

                // A non-empty return value is treated as a file path and added to Listini.
                if (!string.IsNullOrEmpty(zeroCreato))
                    Listini.Add(zeroCreato);

                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5971, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
            }

        }

        /// <summary>
        /// Replaces de with a new PriceList exchange, finds the euro currency, loads or creates the
        /// named list, and creates or updates one price per article row. Prices of the previous
        /// article that the sheet no longer has are deleted. If anything was queued, the exchange
        /// is written to a .iql file and the file path is added to Listini.
        /// </summary>
        private void CreaListino(DataTable prices, List<Articolo> Arts, Brand brand, ref List<string> Listini, string NomeListino, NavigazioneTestata nt, IQuoteContext db)
        {
            // "€" is tried first. If no currency has that sign, getCurrencySign maps it to "EUR"
            // and that is tried.
            string sigla = "€";

            de = new DataExchange(DataExchangeType.PriceList);

            Valuta val = null;

            val = db.Valute.AsNoTracking().Where(n => n.Sigla == sigla).FirstOrDefault();

            if (val == null)
            {
                sigla = getCurrencySign(sigla);
                val = db.Valute.AsNoTracking().Where(n => n.Sigla == sigla).FirstOrDefault();
            }

            // A missing currency is only logged. The list is still built with a null currency.
            if (val == null)
            {
                new DataExchangeWriteLog() { ProcessName = "SearchValuta", RowNumber = -1, ErrorMessage = string.Format("No Valuta found with name: {0}", sigla) }.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
            }

            string ListName = $"{NomeListino}";

            // The existing list is found by name and brand id.
            Listino lis = db.Listini.AsNoTracking().Include(li => li.RifIdBrand).Include(li => li.Albero).Include(li => li.Valuta).Where(n => n.Descrizione == ListName && n.RifIdBrand_Id == brand.Id).FirstOrDefault();


            bool dataHasChanged = false;

            if (lis == null)
            {
                lis = new velsaVex.Models.Listino() { Id = Guid.NewGuid() };

                lis.Albero = nt;
                lis.Descrizione = ListName;
                lis.RifIdBrand = brand;
                lis.TipoListino = TipoListino.Prezzo;
                lis.DataValidita = null;
                lis.Valuta = val;
                lis.Dataupdate = DateTime.UtcNow;
                lis.Status = Stato.Attivo;

                // Lists and prices here keep the brand's current version rather than the next one.
                lis.LastUpdateVersion = brand.LastUpdateVersion;

                de.Listino.Lista.Add(lis);
            }
            else
            {
                // Only tree, type, validity date and currency are compared. Brand, update date and
                // status are overwritten without marking a change.
                dataHasChanged |= lis.Albero.Id != nt.Id;
                lis.Albero = nt;

                dataHasChanged |= lis.TipoListino != TipoListino.Prezzo;
                lis.TipoListino = TipoListino.Prezzo;

                lis.RifIdBrand = brand;

                dataHasChanged |= lis.DataValidita != null;
                lis.DataValidita = null;

                dataHasChanged |= lis.Valuta != val;
                lis.Valuta = val;

                lis.Dataupdate = DateTime.UtcNow;
                lis.Status = Stato.Attivo;

                if (dataHasChanged)
                {
                    lis.LastUpdateVersion = brand.LastUpdateVersion;
                    de.Listino.Lista.Add(lis);
                }
            }

            int rowindex = 0;

            // The same adjacency rule as for descriptions applies: the stale prices of an article
            // are deleted when the code changes, so its rows must be consecutive.
            Articolo ArtCorr = null;
            Articolo Art = null;

            //in questa lista caricherò tutti i PrezzoListini presenti corrispondenti all'articolo
            List<PrezzoListino> l_DB = new List<PrezzoListino>();
            PrezzoListino pl_DB = null;
            foreach (DataRow dr in prices.Rows)
            {
                try
                {

                    rowindex++;

                    // A null code throws at TrimEnd, and the row is logged as 5972 without being
                    // counted.
                    string CodiceArticolo = dr.Field<string>("Codice var");

                    CodiceArticolo = CodiceArticolo.TrimEnd(' ');

                    // A linear search per row over the brand's articles.
                    Articolo ArtPadre = Arts.Where(a => a.Codice == CodiceArticolo).FirstOrDefault();

                    if (ArtPadre == null)
                    {
                        // Rows whose code is not a stored article of this brand are skipped
                        // without a log entry.
                        continue;
                    }

                    Art = ArtPadre;
                    if (ArtCorr != null && ArtCorr != Art)
                    {
                        // Stored prices of the previous article in this list that were not handled
                        // since it began are marked deleted and queued.
                        List<PrezzoListino> prezziDB = db.PrezziListini.AsNoTracking().Include(a => a.Articolo).Where(a => a.Articolo.Id == ArtCorr.Id && a.Listino.Id == lis.Id).ToList();

                        foreach (PrezzoListino p in prezziDB)
                            if (!l_DB.Any(a => a.Id == p.Id))
                            {
                                p.Status = Stato.Cancellato;
                                de.PrezzoListino.Lista.Add(p);
                            }
                        ArtCorr = Art;
                        // l_DB holds only the current article's prices.
                        l_DB.Clear();
                    }
                    if (ArtCorr == null) ArtCorr = Art;

                    dataHasChanged = false;

                    // A price already queued for this article makes the row skip, so the first row
                    // of an article sets its price.
                    if (de.PrezzoListino.Lista.Where(l => l.Articolo.Id == ArtPadre.Id).Any())
                    {
                        continue;
                    }

                    // The stored price is found by article code within this list.
                    pl_DB = db.PrezziListini.AsNoTracking().Include(a => a.Articolo).Include(l => l.Listino).Where(p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id).FirstOrDefault();

                    if (pl_DB == null)
                    {
                        // Commas are turned into dots before conversion, so "12,50" becomes
                        // "12.50".
                        pl_DB = new velsaVex.Models.PrezzoListino() { Articolo = ArtPadre, Listino = lis, Prezzo = StringToDouble(dr.Field<string>("Prezzo var").Replace(',', '.')), Id = System.Guid.NewGuid(), Status = Stato.Attivo };

                        l_DB.Add(pl_DB);

                        pl_DB.LastUpdateVersion = brand.LastUpdateVersion;
                        de.PrezzoListino.Lista.Add(pl_DB);
                    }
                    else
                    {
                        dataHasChanged |= pl_DB.Prezzo != StringToDouble(dr.Field<string>("Prezzo var").Replace(',', '.'));
                        pl_DB.Prezzo = StringToDouble(dr.Field<string>("Prezzo var"));
                        // A stored price that is not active counts as a change and is reactivated.
                        dataHasChanged |= pl_DB.Status != Stato.Attivo;
                        pl_DB.Status = Stato.Attivo;

                        // Recorded so that the cleanup for this article keeps the price.
                        l_DB.Add(pl_DB);

                        if (dataHasChanged)
                        {
                            pl_DB.LastUpdateVersion = brand.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(pl_DB);
                        }
                    }


                }
                catch (Exception ex)
                {
                    // A failed row is logged with its 1-based number, and the loop continues.
                    new DataExchangeWriteLog() { ErrorID = 5972, ProcessName = "CreatePriceListTable", RowNumber = rowindex, ErrorMessage = ex.Message }.WriteToLog();
                }
            }


            // A file is written only when the list or at least one price was queued.
            if (de.Listino.Lista.Count > 0 || de.PrezzoListino.Lista.Count > 0)
            {
                string gen_id = "{0}_{1}_{2}";
                // The file id joins the list id, the previous version and the current version:
                // version 5 gives "<list id>_4_5".
                string id = string.Format(gen_id, lis.Id, (brand.LastUpdateVersion - 1), brand.LastUpdateVersion);
                // The file goes to LibPath/Db/<brand library folder>/<id>.iql.
                string xmlf = string.Format("{0}/Db/{1}/{2}.iql", IQuoteContext.LibPath, brand.LibraryFolder, id);
                de.WriteXml(xmlf, false, "", "", ListName, null, null, false, null);
                // The written path is reported to the caller through the ref list.
                Listini.Add(xmlf);
            }



        }


        /// <summary>
        /// Maps a currency sign or name to a three-letter code: "$" gives "USD" and "£" gives
        /// "GBP". Anything unrecognized falls back to "EUR".
        /// </summary>
        private string getCurrencySign(string symbol)
        {

            string result = "EUR";

            switch (symbol)
            {
                case "€":
                    result = "EUR";
                    break;
                case "EURO":
                    result = "EUR";
                    break;
                case "$":
                    result = "USD";
                    break;
                case "£":
                    result = "GBP";
                    break;
                case "A$":
                    result = "AUD";
                    break;
            }

            return result;

        }




    }
}
