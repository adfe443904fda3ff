/*
 * Imports one brand's catalogue from DataTables, plus a language-code text file, into result
 * lists: a language-code map, articles with suppliers, four-language descriptions, connection
 * properties, accessory links, a navigation tree and price lists. Each import method reads stored
 * records through db, matches input rows to them by code, then overwrites them or creates new ones
 * with fresh Guids. New, changed or Cancellato entities are added to the Lista collections under
 * de; no method here calls SaveChanges. The description and navigation steps read language codes 0
 * to 3 that CreateLanguageTable stores, and most article lookups try de.Articolo.Lista before the
 * database. Row failures are logged through DataExchangeWriteLog and the loops go on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Data.Entity;
using System.Web;
using System.IO;
using velsaVex.Models;
using velsaVex.DAL;
using System.Data.SqlTypes;
namespace velsaVex.DataExchange
{
    /// <summary>
    /// Holds the per-table import steps, which share state reached through de. Suppliers, articles
    /// and language codes that one step puts there are read back by later steps. Most database
    /// reads here use AsNoTracking, so the stored entities being edited are detached objects that
    /// matter only through the lists they are added to.
    /// </summary>
    internal class DataExchangeImportData : DataExchangeBaseController
    {
        internal DataExchangeImportData()
        {   
        }

        #region Lingue
        /// <summary>
        /// Builds the map from a numeric language code to a language Id, reading one iCode/Id pair
        /// per row of a text file. It returns false when the file cannot be read, and also when any
        /// single row fails, though the good rows are still stored. The description and navigation
        /// imports look up codes 0, 1, 2 and 3 in this map, so they depend on those codes being
        /// present.
        /// </summary>
        internal bool CreateLanguageTable(string InputFileName, IQuoteContext db)
        {

            // The bare name becomes a path under the library folder: a name of Lingue gives
            // {LibPath}/Db/Lingue.txt, with LibPath taken from IQuoteContext.
            InputFileName = string.Format("{0}/Db/{1}.txt", IQuoteContext.LibPath, InputFileName);
            new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** START ***** CreateLanguageTable Params: {1}", DateTime.UtcNow, InputFileName));


            // Both collections are replaced before LoadLingue(db) runs, so whatever that call adds
            // to them is kept. Calling this method a second time discards the codes from the
            // earlier call.
            de.Lingua.Lista      = new List<velsaVex.Models.Lingua>();
            de.tmpPqLingue = new Dictionary<long, Guid>();

            LoadLingue(db);

            bool importOK = true;
            try
            {
                // ReadTextData sits inside the outer try, so a failure to produce the table is
                // logged, the END marker is written and the method returns false.
                DataTable dt = ReadTextData(InputFileName);
                int rowNum = 1;
                foreach (DataRow row in dt.Rows)
                {
                    try
                    {
                        // iCode must convert to Int64 and Id must parse as a Guid. A failure of
                        // either, or a second row whose iCode is already in the map
                        // (Dictionary.Add throws on a duplicate key), lands in the per-row catch.
                        // Two rows with code 0 therefore keep the first Id and report the second
                        // row as an error.
                        long iCode = Convert.ToInt64(row.Field<String>("iCode"));
                        Guid idLingua = Guid.Parse(row.Field<String>("Id"));
                        de.tmpPqLingue.Add(iCode, idLingua);

                    }
                    catch (Exception ex)
                    {
                        // A bad row is logged and sets importOK to false, but the loop does not
                        // stop, so later rows are still loaded.
                        new DataExchangeWriteLog() { ProcessName = "CreateLanguageTable", RowNumber = -1, ErrorMessage = ex.Message }.WriteToLog();
                        importOK = false;
                    }
                    rowNum++;
                }
            }
            catch( Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = "CreateLanguageTable", RowNumber = -1, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreateLanguageTable", DateTime.UtcNow));
                return false;
            }
 
            new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreateLanguageTable", DateTime.UtcNow));

            return importOK;

        }
        #endregion

        #region Articoli
        /// <summary>
        /// Merges the brand's product rows whose OutProduction is 'False' into articles. Each one
        /// updates the stored article with the same Code or creates a new one, and links a supplier
        /// found or created by name. New and changed articles are added to de.Articolo.Lista.
        /// Stored articles whose code appears in no row of the table are added with status
        /// Cancellato. Errors are only logged, since the method returns nothing.
        /// </summary>
        internal void CreaateArticleImportTable(DataTable products, velsaVex.Models.Brand br, IQuoteContext db)
        {

            // This flag is true and is ORed into ArtUsato in the final pass, so any row with a
            // matching Code keeps an article from being cancelled.
            bool forceUpdate = true;
            string BrandCode = br.Descrizione;

            try
            {
                if (br == null)
                {
                    new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = string.Format("No brand found with name: {0}", BrandCode) }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreaateArticleImportTable", DateTime.Now));
                }

                string tmpFornitore = "";
                velsaVex.Models.Anagrafica forn = null;

                // A table with no columns raises an exception that the outer catch logs. Nothing
                // is added to the lists in that case.
                if (products.Columns.Count == 0)
                    throw (new Exception("404 File Not Found"));

                int rowNum = 0;

                // The map is keyed by Codice. A duplicate code throws here, and the outer catch
                // then logs it and ends the method.
                IDictionary<string, velsaVex.Models.Articolo> artsDB = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id && a.Type == velsaVex.Models.TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice, a => a);

                // Only rows whose OutProduction equals 'False' are created or updated here. The
                // cancellation pass below still looks at every row of the table.
                DataRow[] rows = products.Select("OutProduction = 'False'");

                foreach (DataRow row in rows)
                {
                    try
                    {
                        // rowNum counts only the filtered rows, so a logged row number is a
                        // position in that filtered set, not in the source table.
                        rowNum++;

                        string fornitore = row.Field<String>("Supplier");

                        // The supplier is looked up only when Supplier differs from the previous
                        // row's value, so rows grouped by supplier need one lookup per supplier,
                        // while rows A, A, B, A take three. Because tmpFornitore starts empty, a
                        // first row with an empty Supplier leaves forn null, and its article gets
                        // no supplier.
                        if (tmpFornitore != fornitore)
                        {
                            tmpFornitore = fornitore;

                            // Lookup order is the suppliers already in de.Anagrafica.Lista, then
                            // the database, then a new Fornitore with a fresh Guid. A name met
                            // again later in the run is therefore reused rather than created
                            // twice.
                            forn = de.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == fornitore).FirstOrDefault();
                            if (forn == null)
                            {
                                forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == fornitore).FirstOrDefault();
                                if (forn == null) // non era presente nel database
                                {
                                    forn = new velsaVex.Models.Anagrafica() { Ragionesociale = fornitore, Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore };
                                }
                                // The supplier is added only if no entry with its Id is there yet,
                                // so the in-memory lookup at the next name change finds it.
                                if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null) de.Anagrafica.Lista.Add(forn);
                            }
                        }

                        string CodiceInterno = row.Field<String>("Code");
                        velsaVex.Models.Articolo Art;
                        bool Modificato = false;
                        // TryGetValue leaves Art null when the code is not stored for this brand,
                        // which selects the create branch. The key match is exact, so codes that
                        // differ only by trailing spaces are different articles.
                        artsDB.TryGetValue(CodiceInterno, out Art);
                        if (Art == null)
                        {
                            // A new article takes every measure from the row through
                            // StringToDouble. It starts Attivo with no revision and no Filephoto,
                            // Filedwg or FileRfa, and it is always added to de.Articolo.Lista.
                            Art = new velsaVex.Models.Articolo();
                            Art.Id = Guid.NewGuid();
                            Art.RifBrand = br;
                            Art.RefRevisione = null;
                            Art.RifFornitore = null;
                            Art.Codice = CodiceInterno;
                            Art.Modello = row.Field<String>("Model");
                            Art.Larghezza = StringToDouble(row.Field<String>("Width"));
                            Art.Profondita = StringToDouble(row.Field<String>("Depth"));
                            Art.Altezza = StringToDouble(row.Field<String>("Height"));
                            Art.Peso = StringToDouble(row.Field<String>("Weight"));
                            Art.Volume = StringToDouble(row.Field<String>("Volume"));
                            Art.KwGas = StringToDouble(row.Field<String>("Gas_Power"));
                            Art.KwElettrico = StringToDouble(row.Field<String>("Electrical_Power"));
                            Art.LarghezzaImballo = StringToDouble(row.Field<String>("PackageWidth"));
                            Art.ProfonditaImballo = StringToDouble(row.Field<String>("PackageDepth"));
                            Art.AltezzaImballo = StringToDouble(row.Field<String>("PackageHeight"));
                            Art.PesoImballo = StringToDouble(row.Field<String>("PackageWeight"));
                            Art.VolumeImballo = StringToDouble(row.Field<String>("PackageVolume"));
                            // CodPnc is the Code with trailing whitespace removed, while Codice
                            // keeps Code as read: 'AB12  ' gives Codice 'AB12  ' and CodPnc
                            // 'AB12'.
                            Art.CodPnc =  row.Field<String>("Code").TrimEnd();
                            Art.Filephoto = null;
                            Art.Filedwg = null;
                            Art.FileRfa = null;
                            Art.Status = velsaVex.Models.Stato.Attivo;
                            Art.Dataupdate = DateTime.UtcNow;
                            Art.RifFornitore = forn;
                            Art.Type = velsaVex.Models.TipoArticolo.Articolo;
                            // The version is one past the brand's: brand version 7 gives 8, and a
                            // brand with no version gives 1.
                            Art.LastUpdateVersion = br.LastUpdateVersion.GetValueOrDefault() + 1;
                            de.Articolo.Lista.Add(Art);
                        }
                        else
                        {
                            // Each field is compared with the row value before it is overwritten;
                            // swapping the two steps would always compare equal and never flag a
                            // change. StringToDouble runs once for the comparison and again for
                            // the assignment.
                            Modificato |= (!Art.Codice.Equals(CodiceInterno));
                            Art.Codice = CodiceInterno;
                            // Modello and, further down, CodPnc are compared by calling Equals on
                            // the stored value, so a stored null throws. The per-row catch then
                            // logs the row, and the article is left out of the lists.
                            Modificato |= !Art.Modello.Equals(row.Field<String>("Model"));
                            Art.Modello = row.Field<String>("Model");
                            Modificato |= Art.Larghezza != StringToDouble(row.Field<String>("Width"));
                            Art.Larghezza = StringToDouble(row.Field<String>("Width"));
                            Modificato |= Art.Profondita != StringToDouble(row.Field<String>("Depth"));
                            Art.Profondita = StringToDouble(row.Field<String>("Depth"));
                            Modificato |= Art.Altezza != StringToDouble(row.Field<String>("Height"));
                            Art.Altezza = StringToDouble(row.Field<String>("Height"));
                            Modificato |= Art.Peso != StringToDouble(row.Field<String>("Weight"));
                            Art.Peso = StringToDouble(row.Field<String>("Weight"));
                            Modificato |= Art.Volume != StringToDouble(row.Field<String>("Volume"));
                            Art.Volume = StringToDouble(row.Field<String>("Volume"));
                            Modificato |= Art.KwGas != StringToDouble(row.Field<String>("Gas_Power"));
                            Art.KwGas = StringToDouble(row.Field<String>("Gas_Power"));
                            Modificato |= Art.KwElettrico != StringToDouble(row.Field<String>("Electrical_Power"));
                            Art.KwElettrico = StringToDouble(row.Field<String>("Electrical_Power"));
                            Modificato |= Art.LarghezzaImballo != StringToDouble(row.Field<String>("PackageWidth"));
                            Art.LarghezzaImballo = StringToDouble(row.Field<String>("PackageWidth"));
                            Modificato |= Art.ProfonditaImballo != StringToDouble(row.Field<String>("PackageDepth"));
                            Art.ProfonditaImballo = StringToDouble(row.Field<String>("PackageDepth"));
                            Modificato |= Art.AltezzaImballo != StringToDouble(row.Field<String>("PackageHeight"));
                            Art.AltezzaImballo = StringToDouble(row.Field<String>("PackageHeight"));
                            Modificato |= Art.PesoImballo != StringToDouble(row.Field<String>("PackageWeight"));
                            Art.PesoImballo = StringToDouble(row.Field<String>("PackageWeight"));
                            Modificato |= Art.VolumeImballo != StringToDouble(row.Field<String>("PackageVolume"));
                            Art.VolumeImballo = StringToDouble(row.Field<String>("PackageVolume"));
                            Modificato |= (!Art.CodPnc.Equals(row.Field<String>("Code").TrimEnd()));
                            Art.CodPnc = row.Field<String>("Code").TrimEnd();
                            // KwRefrigerante, Status, Dataupdate, FileRfa and Type are overwritten
                            // without being compared, so a difference in them alone does not get
                            // the article added to the list.
                            Art.KwRefrigerante = 0;
                            Art.Status = velsaVex.Models.Stato.Attivo;
                            Art.Dataupdate = DateTime.UtcNow;
                            Art.FileRfa = null;
                            // A supplier change counts only when both the stored and the new
                            // supplier exist and their Ids differ. Going from no supplier to one,
                            // or the reverse, does not flag the article, although RifFornitore is
                            // still replaced on the object.
                            Modificato |= Art.RifFornitore == null || forn == null ? false :  Art.RifFornitore.Id != forn.Id;
                            Art.RifFornitore = forn;
                            Art.Type = velsaVex.Models.TipoArticolo.Articolo;
                            // The fields of an unchanged article are overwritten, but the change
                            // stays on the detached object because the article is not added to the
                            // list. A changed article's version moves up by one, so 4 becomes 5,
                            // and an article with no version keeps none.
                            if (Modificato)
                            {
                                Art.LastUpdateVersion = Art.LastUpdateVersion == null ? null : Art.LastUpdateVersion + 1;
                                de.Articolo.Lista.Add(Art);
                            }
                        }

                        

                    }
                    catch (System.Exception ex)
                    {
                        new DataExchangeWriteLog() { ProcessName = "CreateArticleTable", RowNumber = rowNum, ErrorMessage = ex.Message }.WriteToLog();

                    }
                }
                // In the cancellation pass, each stored article of the brand is checked against
                // the Code of every row in the whole table, not only the filtered rows. An article
                // listed as out of production is therefore not marked Cancellato here. The scan
                // costs one pass over all rows for each stored article.
                bool ArtUsato = false;

                foreach( KeyValuePair<string, velsaVex.Models.Articolo> art in artsDB)
                {
                    ArtUsato = false;
                    foreach (DataRow row in products.Rows)
                        if (art.Key.Equals(row.Field<String>("Code")))
                        {
                            ArtUsato |= forceUpdate;
                        }
                    if (!ArtUsato)
                    {
                        // An article with no matching row is marked Cancellato and added to
                        // de.Articolo.Lista. Such an article had no row, so it was not added in
                        // the loop above, and it appears at most once per call.
                        art.Value.Status = velsaVex.Models.Stato.Cancellato;
                        de.Articolo.Lista.Add(art.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the row loop, such as the empty-table check, a
                // duplicate stored code, a missing OutProduction column or a missing Code column
                // in the cancellation pass. Each is logged with row number -1, and the method
                // returns.
                new DataExchangeWriteLog() { ProcessName = "CreateArticleTable", RowNumber = -1, ErrorMessage = ex.Message }.WriteToLog();
            }
        }


        /// <summary>
        /// Writes four-language descriptions for each product row: the unsuffixed columns, then the
        /// _ENG, _FRA and _DEU columns. It also marks as Cancellato any stored description of an
        /// article in a language not written for it in this run. Returns false when a row fails,
        /// and also when the brand is null.
        /// </summary>
        internal bool CreateArticleDescriptionImportTable(DataTable products, velsaVex.Models.Brand br, velsaVex.DAL.IQuoteContext db)
        {
            
            string BrandCode = "";
            if (br.Parent != null) BrandCode = br.Parent.Descrizione;
            bool importOK = true;
            if (br == null)
            {
                new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = string.Format("No brand found with name: {0}", br.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreateArticleDescriptionImportTable", DateTime.UtcNow));
                return false;
            }
            else
            {
                if (products.Columns.Count > 0)
                {
                    // Sorting by Code makes the rows of one article adjacent, which the ArtCorr
                    // switch below relies on. Logged row numbers are positions in this sorted
                    // order.
                    DataRow[] rows = products.Select("", "Code ASC");

                    int rowNum = 0;

                    bool Modificato = false;
                    List<Guid> ListaLingueInserite    = new List<Guid>();
                    Articolo ArtCorr     = null;
                    Articolo Artcorrecto = null;
                    Articolo Art = null;

                    // This query is outside any try block, so a duplicate Codice among the brand's
                    // stored articles makes ToDictionary throw out of the method to its caller.
                    IDictionary<string, velsaVex.Models.Articolo> artsDB      = db.Articoli.Where(a => a.RifBrand.Id == br.Id && a.Type == velsaVex.Models.TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice);

                    foreach (DataRow row in rows)
                    {
                        try
                        {
                            Guid idLingua;
                            rowNum++;
                            string CodProdotto = row.Field<String>("Code");
                            // An article is taken first from de.Articolo.Lista, where the article
                            // import puts new and changed articles, then from the stored ones. A
                            // code found in neither throws, and the row is logged as failed.
                            Art = de.Articolo.Lista.Where(a => a.Codice == CodProdotto).FirstOrDefault();
                            if (Art == null)
                            {
                                artsDB.TryGetValue(CodProdotto, out Art);
                                if (Art == null) throw new Exception(string.Format("Error find article with Codice = '{0}' AND RifBrand_Id = '{1}'", CodProdotto, br.Id));
                            }

                            Artcorrecto = Art;
                            // When the article changes, the previous article's stored descriptions
                            // with a non-empty short text are reloaded. Each one whose language
                            // was not written for that article in this run is marked Cancellato
                            // and added to the list. For example, an article with stored texts in
                            // the four imported languages and in a fifth one loses only the fifth.
                            if (ArtCorr != null && ArtCorr != Artcorrecto) // è cambiato l'articolo
                            {
                                // Controllo tutti gli altri inseririmenti
                                List<velsaVex.Models.ArticoloDescrizione> ArtDescr = db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id && !string.IsNullOrEmpty(a.DescrizBreve)).AsNoTracking().ToList();
                                foreach (velsaVex.Models.ArticoloDescrizione art in ArtDescr)
                                {
                                    if (!ListaLingueInserite.Contains(art.RifLanguage.Id))
                                    {
                                        art.Status = velsaVex.Models.Stato.Cancellato;
                                        de.ArticoloDescrizione.Lista.Add(art);
                                    }
                                }
                                // ArtCorr moves to the new article and the language list is
                                // cleared, so languages written for one article never protect
                                // another article's descriptions.
                                ArtCorr = Artcorrecto;
                                // Inizializzo il controllo delle lingue di questo prodotto
                                ListaLingueInserite.Clear();
                            }
                            // The first row that passes the lookup starts tracking its article
                            // without any cancellation check.
                            if (ArtCorr == null) ArtCorr = Artcorrecto;

                            Modificato = false;

                            velsaVex.Models.ArticoloDescrizione AD = null;
                            // Aggiungo le descrizioni nella lingua Italiana - 0
                            if (AD == null)
                            {
                                // Language code 0 from tmpPqLingue picks the language for the
                                // unsuffixed columns, and the Lingua object comes from
                                // de.Lingua.Lista. When no entry there has that Id, lang is null
                                // and lang.Id below throws, so the row is logged and importOK
                                // becomes false.
                                de.tmpPqLingue.TryGetValue(Convert.ToInt64(0), out idLingua);
                                velsaVex.Models.Lingua lang = de.Lingua.Lista.Where(l => l.Id == idLingua).FirstOrDefault();

                                // Placeholders in the long text become control characters:
                                // 'A%RETURN%B%TAB%C' becomes A, a newline, B, a tab, C. A null or
                                // empty long text is stored as an empty string.
                                string longDescr = row.Field<String>("LongDescription");
                                if (!string.IsNullOrEmpty(longDescr))
                                    longDescr = longDescr.Replace("%RETURN%", "\n").Replace("%TAB%", "\t");
                                else
                                    longDescr = "";
                                // A new description with a fresh Guid is built every time. Stored
                                // descriptions are not looked up or updated, so repeating the
                                // import adds another record per language for each non-empty short
                                // text.
                                AD = new velsaVex.Models.ArticoloDescrizione()
                                {
                                    DescrizBreve = row.Field<String>("ShortDescription") == null ? "" : row.Field<String>("ShortDescription"),
                                    DescrizCompleta = longDescr,
                                    Filetechnics = "",
                                    Status = velsaVex.Models.Stato.Attivo,
                                    Dataupdate = DateTime.UtcNow,
                                    RifLanguage = lang,
                                    RifArticolo = Art,
                                    Id = Guid.NewGuid()
                                };
                                // The language is recorded for the article even when its short
                                // text is empty and no record is added. A stored description in
                                // any of the four imported languages is therefore never cancelled
                                // by the checks above and below.
                                ListaLingueInserite.Add(lang.Id);
                                // The version is one past the brand's: 7 gives 8, and a brand with
                                // no version gives 1.
                                AD.LastUpdateVersion = br.LastUpdateVersion.GetValueOrDefault() + 1;
                                // A description is added only when its short text is non-empty, so
                                // a row with only a long text adds nothing for that language.
                                if (!AD.DescrizBreve.Equals(""))
                                    de.ArticoloDescrizione.Lista.Add(AD);

                                // The same steps repeat for language code 1 with the _ENG columns,
                                // code 2 with _FRA and code 3 with _DEU, each block reusing AD,
                                // lang and longDescr.
                                de.tmpPqLingue.TryGetValue(Convert.ToInt64(1), out idLingua);
                                lang = de.Lingua.Lista.Where(l => l.Id == idLingua).FirstOrDefault();

                                longDescr = row.Field<String>("LongDescription_ENG");
                                if (!string.IsNullOrEmpty(longDescr))
                                    longDescr = longDescr.Replace("%RETURN%", "\n").Replace("%TAB%", "\t");
                                else
                                    longDescr = "";
                                AD = new velsaVex.Models.ArticoloDescrizione()
                                {
                                    DescrizBreve = row.Field<String>("ShortDescription_ENG") == null ? "" : row.Field<String>("ShortDescription_ENG"),
                                    DescrizCompleta = longDescr,
                                    Filetechnics = "",
                                    Status = velsaVex.Models.Stato.Attivo,
                                    Dataupdate = DateTime.UtcNow,
                                    RifLanguage = lang,
                                    RifArticolo = Art,
                                    Id = Guid.NewGuid()
                                };
                                ListaLingueInserite.Add(lang.Id);
                                AD.LastUpdateVersion = br.LastUpdateVersion.GetValueOrDefault() + 1;
                                if (!AD.DescrizBreve.Equals(""))
                                    de.ArticoloDescrizione.Lista.Add(AD);

                                de.tmpPqLingue.TryGetValue(Convert.ToInt64(2), out idLingua);
                                lang = de.Lingua.Lista.Where(l => l.Id == idLingua).FirstOrDefault();

                                longDescr = row.Field<String>("LongDescription_FRA");
                                if (!string.IsNullOrEmpty(longDescr))
                                    longDescr = longDescr.Replace("%RETURN%", "\n").Replace("%TAB%", "\t");
                                else
                                    longDescr = "";
                                AD = new velsaVex.Models.ArticoloDescrizione()
                                {
                                    DescrizBreve = row.Field<String>("ShortDescription_FRA") == null ? "" : row.Field<String>("ShortDescription_FRA"),
                                    DescrizCompleta = longDescr,
                                    Filetechnics = "",
                                    Status = velsaVex.Models.Stato.Attivo,
                                    Dataupdate = DateTime.UtcNow,
                                    RifLanguage = lang,
                                    RifArticolo = Art,
                                    Id = Guid.NewGuid()
                                };
                                ListaLingueInserite.Add(lang.Id);
                                AD.LastUpdateVersion = br.LastUpdateVersion + 1;
                                if (!AD.DescrizBreve.Equals(""))
                                    de.ArticoloDescrizione.Lista.Add(AD);

                                de.tmpPqLingue.TryGetValue(Convert.ToInt64(3), out idLingua);
                                lang = de.Lingua.Lista.Where(l => l.Id == idLingua).FirstOrDefault();

                                longDescr = row.Field<String>("LongDescription_DEU");
                                if (!string.IsNullOrEmpty(longDescr))
                                    longDescr = longDescr.Replace("%RETURN%", "\n").Replace("%TAB%", "\t");
                                else
                                    longDescr = "";
                                AD = new velsaVex.Models.ArticoloDescrizione()
                                {
                                    DescrizBreve = row.Field<String>("ShortDescription_DEU") == null ? "" : row.Field<String>("ShortDescription_DEU"),
                                    DescrizCompleta = longDescr,
                                    Filetechnics = "",
                                    Status = velsaVex.Models.Stato.Attivo,
                                    Dataupdate = DateTime.UtcNow,
                                    RifLanguage = lang,
                                    RifArticolo = Art,
                                    Id = Guid.NewGuid()
                                };
                                ListaLingueInserite.Add(lang.Id);
                                AD.LastUpdateVersion = br.LastUpdateVersion + 1;
                                if (!AD.DescrizBreve.Equals(""))
                                    de.ArticoloDescrizione.Lista.Add(AD);
                            }
                            else
                            {
                                string tmpLongDescr;
                                tmpLongDescr = row.Field<String>("LongDescription").Replace("%RETURN%", "\n").Replace("%TAB%", "\t");
                                Modificato |= AD.DescrizBreve == null ? true : !AD.DescrizBreve.Equals(row.Field<String>("ShortDescription"),StringComparison.InvariantCulture);
                                AD.DescrizBreve = row.Field<String>("ShortDescription");
                                Modificato |= AD.DescrizCompleta == null ? true : !AD.DescrizCompleta.Equals(tmpLongDescr);
                                AD.DescrizCompleta = tmpLongDescr;
                                AD.Status = velsaVex.Models.Stato.Attivo;
                                AD.Dataupdate = DateTime.UtcNow;
                                if (Modificato)
                                {
                                    AD.LastUpdateVersion = AD.LastUpdateVersion == null ? null : AD.LastUpdateVersion + 1;
                                    de.ArticoloDescrizione.Lista.Add(AD);
                                }
                                
                                
                                tmpLongDescr = row.Field<String>("LongDescription_ENG").Replace("%RETURN%", "\n").Replace("%TAB%", "\t");
                                Modificato |= AD.DescrizBreve == null ? true : !AD.DescrizBreve.Equals(row.Field<String>("ShortDescription_ENG"), StringComparison.InvariantCulture);
                                AD.DescrizBreve = row.Field<String>("ShortDescription_ENG");
                                Modificato |= AD.DescrizCompleta == null ? true : !AD.DescrizCompleta.Equals(tmpLongDescr);
                                AD.DescrizCompleta = tmpLongDescr;
                                AD.Status = velsaVex.Models.Stato.Attivo;
                                AD.Dataupdate = DateTime.UtcNow;
                                if (Modificato)
                                {
                                    AD.LastUpdateVersion = AD.LastUpdateVersion == null ? null : AD.LastUpdateVersion + 1;
                                    de.ArticoloDescrizione.Lista.Add(AD);
                                }

                                tmpLongDescr = row.Field<String>("LongDescription_FRA").Replace("%RETURN%", "\n").Replace("%TAB%", "\t");
                                Modificato |= AD.DescrizBreve == null ? true : !AD.DescrizBreve.Equals(row.Field<String>("ShortDescription_FRA"), StringComparison.InvariantCulture);
                                AD.DescrizBreve = row.Field<String>("ShortDescription_FRA");
                                Modificato |= AD.DescrizCompleta == null ? true : !AD.DescrizCompleta.Equals(tmpLongDescr);
                                AD.DescrizCompleta = tmpLongDescr;
                                AD.Status = velsaVex.Models.Stato.Attivo;
                                AD.Dataupdate = DateTime.UtcNow;
                                if (Modificato)
                                {
                                    AD.LastUpdateVersion = AD.LastUpdateVersion == null ? null : AD.LastUpdateVersion + 1;
                                    de.ArticoloDescrizione.Lista.Add(AD);
                                }

                                tmpLongDescr = row.Field<String>("LongDescription_DEU").Replace("%RETURN%", "\n").Replace("%TAB%", "\t");
                                Modificato |= AD.DescrizBreve == null ? true : !AD.DescrizBreve.Equals(row.Field<String>("ShortDescription_DEU"), StringComparison.InvariantCulture);
                                AD.DescrizBreve = row.Field<String>("ShortDescription_DEU");
                                Modificato |= AD.DescrizCompleta == null ? true : !AD.DescrizCompleta.Equals(tmpLongDescr);
                                AD.DescrizCompleta = tmpLongDescr;
                                AD.Status = velsaVex.Models.Stato.Attivo;
                                AD.Dataupdate = DateTime.UtcNow;
                                if (Modificato)
                                {
                                    AD.LastUpdateVersion = AD.LastUpdateVersion == null ? null : AD.LastUpdateVersion + 1;
                                    de.ArticoloDescrizione.Lista.Add(AD);
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // A failed row is logged with its position in Code order, and importOK
                            // becomes false. If the failure came in a language block, the article
                            // switch for that row has already run and the later languages of the
                            // row are skipped.
                            new DataExchangeWriteLog() { ProcessName = "CreateArticleDescriptionTable", RowNumber = rowNum, ErrorMessage = ex.Message }.WriteToLog();
                            importOK = false;
                        }
                    }
                    // The check above runs only when the article changes, so the last article is
                    // checked here after the loop. ArtCorr is null when no row got past the
                    // article lookup. Articles that have no rows at all are never checked.
                    if (ArtCorr != null)
                    {
                        foreach (velsaVex.Models.ArticoloDescrizione art in db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id && !string.IsNullOrEmpty(a.DescrizBreve)).AsNoTracking().ToList())
                        {
                            if (!ListaLingueInserite.Contains(art.RifLanguage.Id))
                            {
                                art.Status = velsaVex.Models.Stato.Cancellato;
                                de.ArticoloDescrizione.Lista.Add(art);
                            }
                        }
                    }

                    ArtCorr = null;
                }

                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreateArticleDescriptionImportTable", DateTime.UtcNow));
                return importOK;
            }
        }
        #endregion

        #region Allacciamenti
        /// <summary>
        /// Builds connection property sets for each product row and each of nine connection codes.
        /// It either creates a link between the article and the connection or updates the stored
        /// link's properties. New links, their properties and changed links are added to the lists,
        /// and a code with no filled column in the row is skipped. Returns false when any row
        /// fails, and also when the brand is null.
        /// </summary>
        internal bool CreaateConnectionTable(DataTable products, velsaVex.Models.Brand br, IQuoteContext db)
        {
            string BrandCode = "";
            if (br.Parent != null) BrandCode = br.Parent.Descrizione;

            new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** START ***** CreaateConnectionTable Params: {1}, {2}", DateTime.UtcNow, "products", br.Descrizione));

            if (br == null)
            {
                new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = string.Format("No brand found with name: {0}", br.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreaateConnectionTable", DateTime.UtcNow));
                return false;
            }

            // Both loads run before the row loop, which reads de.Allacciamento.Lista,
            // de.ProprietaTipoAllacciamento.Lista and de.Proprieta.Lista through
            // GetListaProprietaAllacciamento.
            LoadTipiAllacciamento( db );

            LoadAllacciamenti( db );

            // Both dictionaries are built outside any try block, so a duplicate Codice among the
            // brand's articles, or among all stored connections, throws out of the method. The
            // connection map is not filtered by brand.
            IDictionary<string, velsaVex.Models.Articolo> artsDB = db.Articoli.Where(a => a.RifBrand.Id == br.Id && a.Type == velsaVex.Models.TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice);
            IDictionary<string, velsaVex.Models.Allacciamento> allsDB = db.Allacciamenti.AsNoTracking().ToDictionary(a => a.Codice);

            bool importOK = true;
            if (products.Columns.Count > 0)
            {
                int rowNum = 0;
                foreach (DataRow row in products.Rows)
                {
                    velsaVex.Models.Allacciamento All    = null;
                    velsaVex.Models.AllacciamentoArticolo AllArt = null;
                    try
                    {
                        rowNum++;
                        string sIntCode = row.Field<String>("Code");

                        // The parent article comes from de.Articolo.Lista first, then from the
                        // stored articles. If neither has the code, the row fails and none of its
                        // connection codes are processed.
                        Articolo ArtPadre = de.Articolo.Lista.Where(a => a.Codice.Equals(sIntCode)).FirstOrDefault();
                        if (ArtPadre == null)
                        {
                            artsDB.TryGetValue(sIntCode, out ArtPadre);

                            if (ArtPadre == null) throw new Exception(string.Format("Error find article with Codice = '{0}' AND RifBrand_Id = '{1}'", sIntCode, br.Id));
                        }
                        // The codes are tried in this order for every row. Each must exist in
                        // de.Allacciamento.Lista, because GetListaProprietaAllacciamento throws
                        // otherwise, and that skips the rest of the row.
                        string[] lista_tipi = { "ELE1", "ELE2", "GAS", "HW", "CW", "DR1", "STEAM", "CON", "VENT" };

                        foreach (string tipo in lista_tipi)
                        {
                            // An empty list means no column for this code is filled in the row, so
                            // the code is left alone: its stored link and properties are neither
                            // updated nor cancelled.
                            List<ProprietaIstanzaAllacciamentoArticolo> lista = GetListaProprietaAllacciamento(row, tipo );

                            if (lista.Count > 0)
                            {
                                // The connection is taken from de.Allacciamento.Lista first, then
                                // from the stored connections. A code found in neither is skipped
                                // with continue.
                                All = de.Allacciamento.Lista.Where(a => a.Codice.Equals(tipo)).FirstOrDefault();
                                if (All == null)
                                {
                                    allsDB.TryGetValue(tipo, out All);
                                    if (All == null)
                                    {
                                        continue;
                                    }
                                }

                                // Loads the stored link between this article and connection, with
                                // its properties and their descriptions, so that
                                // GetModificaProprietaAllacciamentoArticolo can compare them with
                                // the new list.
                                AllArt = db.AllacciamentoArticolo.Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni)).Include(a => a.Allacciamento).Include(a => a.Articolo).Where(b => b.Articolo.Id == ArtPadre.Id && b.Allacciamento.Id == All.Id).AsNoTracking().FirstOrDefault();

                                bool Modificato = false;
                                // A new link takes the whole new list. Each property gets the link
                                // and the brand's version as it is (not one past it, as new
                                // articles get), and goes to
                                // de.ProprietaIstanzaAllacciamentoArticolo.Lista alongside the
                                // link.
                                if (AllArt == null)
                                {
                                    AllArt = new velsaVex.Models.AllacciamentoArticolo();
                                    AllArt.Id = Guid.NewGuid();

                                    AllArt.Allacciamento = All;
                                    AllArt.Articolo = ArtPadre;
                                    AllArt.Proprieta = null;

                                    foreach (ProprietaIstanzaAllacciamentoArticolo p in lista)
                                    {
                                        p.AllacciamentoArticolo = AllArt;
                                        p.LastUpdateVersion = br.LastUpdateVersion;
                                        de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                                    }
                                    AllArt.Proprieta = lista;
                                    AllArt.LastUpdateVersion = br.LastUpdateVersion;
                                    de.AllacciamentoArticolo.Lista.Add(AllArt);
                                }
                                else
                                {
                                    // For a stored link, the comparison updates the properties in
                                    // place and adds the changed or cancelled ones itself. The
                                    // link is added only when something differed, and its own
                                    // version is left as it was.
                                    Modificato = GetModificaProprietaAllacciamentoArticolo(AllArt, lista);
                                    if (Modificato)
                                    {
                                        de.AllacciamentoArticolo.Lista.Add(AllArt);
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // A row failure is logged with the row's position in table order, and
                        // importOK becomes false. Connection codes handled earlier in the same row
                        // keep what they added.
                        new DataExchangeWriteLog() { ProcessName = "CreateConnectionTable", RowNumber = rowNum, ErrorMessage = ex.Message }.WriteToLog();
                        importOK = false;
                    }
                }
            }
            new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreaateConnectionTable", DateTime.UtcNow));
            return importOK;
        }

        /// <summary>
        /// Builds fresh property instances for one connection code from one row. It returns an
        /// empty list when CheckAllProperties finds no filled column for the code, and the
        /// properties built so far when a later step throws. The connection type's property
        /// definitions decide which properties are produced; the switch only chooses the column
        /// that fills each one.
        /// </summary>
        private List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento(DataRow dr, string tipo)
        {
            velsaVex.Models.Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice == tipo).FirstOrDefault();

            // This check is outside the try block, so an unknown code throws to
            // CreaateConnectionTable, where it fails the whole row.
            if (All == null) throw new Exception(string.Format("Error find connection with Codice = '{0}'", tipo));

            List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> list = new List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo>();
            
            try {
                // A row produces properties only if at least one filled column name contains the
                // code's column prefix; see CheckAllProperties.
                if (CheckAllProperties(tipo, dr))
                {
                    // The definitions are those in de.ProprietaTipoAllacciamento.Lista whose
                    // TipoAllacciamento Id equals the Id of the connection's Type, taken in list
                    // order.
                    IEnumerable<velsaVex.Models.ProprietaTipoAllacciamento> proprietaTipoAllacciamento = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id);


                    if (proprietaTipoAllacciamento != null  && proprietaTipoAllacciamento.Count() > 0)
                    {
                        foreach (velsaVex.Models.ProprietaTipoAllacciamento pta in proprietaTipoAllacciamento.ToList())
                        {
                            velsaVex.Models.Proprieta p = de.Proprieta.Lista.Where(a => a.Id == pta.Proprieta.Id).FirstOrDefault();
                            // A definition whose property is missing from de.Proprieta.Lista
                            // throws inside the try. The catch logs it, and the caller receives
                            // the properties added before it.
                            if (p == null) throw new Exception(string.Format("Error find prop with Id = '{0}'", pta.Proprieta.Id));

                            // Definitions with an empty InternalName are skipped. A null
                            // InternalName reaches ToUpper and throws into the catch instead.
                            if (p.InternalName == "")
                                continue;

                            double? doubleValue = null;
                            velsaVex.Models.ValoreLocalizzato strValue = null;
                            // Matching uses the upper-cased InternalName, so 'Diameter' and
                            // 'DIAMETER' take the same case. A known name that has no column for
                            // the current code, such as PHASE for CW, still adds a property with
                            // both values null.
                            switch (p.InternalName.ToUpper())
                            {
                                // ANNOTATIONS adds a property with no value for every connection
                                // code.
                                case "ANNOTATIONS":
                                    break;
                                // Text values go through AddValoreLocalizzato into strValue.
                                // Numeric values, for HEAVY, HEIGHT, the pressures, POWER and
                                // PRESSURE_LOSS, go through StringToDouble into doubleValue.
                                case "CONSUMPTION":
                                    {
                                        if (tipo == "CON")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Condensation_Consumption"));
                                        else
                                          if (tipo == "GAS")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Gas_Consumption"));
                                        else
                                            if (tipo == "VENT")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Ventilation_Consumption"));
                                    }
                                    break;
                                case "DIAMETER":
                                    {
                                        if (tipo == "CON")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Condensation_Diameter"));
                                        else
                                          if (tipo == "CW")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Cold_Water_Diameter"));
                                        else
                                         if (tipo == "DR1")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Drain_Diameter"));
                                        else
                                         if (tipo == "GAS")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Gas_Diameter"));
                                        else
                                         if (tipo == "HW")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Hot_Water_Diameter"));
                                        else
                                         if (tipo == "STEAM")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Steam_Diameter"));
                                        else
                                         if (tipo == "VENT")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Ventilation_Diameter"));
                                    }
                                    break;

                                case "ELECTRICAL_CURRENT":
                                
                                    {
                                        if (tipo == "ELE1")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Electrical_Ampere"));
                                        else
                                         if (tipo == "ELE2")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Electrical2_Ampere"));
                                    }
                                    break;
                                case "FAMILY":
                                    
                                    {
                                        if (tipo == "ELE1")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Ele_Family"));
                                        else
                                          if (tipo == "ELE2")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Ele2_Family"));
                                        else
                                          if(tipo == "GAS")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Gas_Family"));
                                    }
                                    break;
                                case "FREQUENCY":
                                    
                                    {
                                        if (tipo == "ELE1")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Electrical_Frequency"));
                                        else
                                          if (tipo == "ELE2")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Electrical2_Frequency"));
                                    }
                                    break;
                                case "HEAVY":

                                    {
                                        if (tipo == "CW")
                                            doubleValue = StringToDouble(dr.Field<String>("Cold_Water_Heavy"));
                                        else
                                          if (tipo == "HW")
                                            doubleValue = StringToDouble(dr.Field<String>("Hot_Water_Heavy"));
                                    }
                                    break;
                                case "HEIGHT":

                                    {
                                        if (tipo == "CON")
                                            doubleValue = StringToDouble(dr.Field<String>("Condensation_Height"));
                                        else
                                          if (tipo == "CW")
                                            doubleValue = StringToDouble(dr.Field<String>("Cold_Water_Height"));
                                        else
                                         if (tipo == "DR1")
                                            doubleValue = StringToDouble(dr.Field<String>("Drain_Height"));
                                        else
                                         if (tipo == "ELE1")
                                            doubleValue = StringToDouble(dr.Field<String>("Electrical_Height"));
                                        else
                                         if (tipo == "ELE2")
                                            doubleValue = StringToDouble(dr.Field<String>("Electrical2_Height"));
                                        else
                                         if (tipo == "GAS")
                                            doubleValue = StringToDouble(dr.Field<String>("Gas_Height"));
                                        else
                                         if (tipo == "HW")
                                            doubleValue = StringToDouble(dr.Field<String>("Hot_Water_Height"));
                                        else
                                         if (tipo == "STEAM")
                                            doubleValue = StringToDouble(dr.Field<String>("Steam_Height"));
                                        else
                                         if (tipo == "VENT")
                                            doubleValue = StringToDouble(dr.Field<String>("Ventilation_Height"));
                                    }
                                    break;
                                case "MAX_PRESSURE":

                                    {
                                        if (tipo == "GAS")
                                            doubleValue = StringToDouble(dr.Field<String>("Gas_Max_Pressure"));
                                        else
                                          if (tipo == "STEAM")
                                            doubleValue = StringToDouble(dr.Field<String>("Steam_Max_Pressure"));
                                    }
                                    break;
                                case "MINIMUM_PRESSURE":

                                    {
                                        if (tipo == "GAS")
                                            doubleValue = StringToDouble(dr.Field<String>("Gas_Min_Pressure"));
                                        else
                                          if (tipo == "STEAM")
                                            doubleValue = StringToDouble(dr.Field<String>("Steam_Min_Pressure"));
                                    }
                                    break;
                                case "NOMINAL_PRESSURE":
                                    {
                                        if (tipo == "CW")
                                            doubleValue = StringToDouble(dr.Field<String>("Cold_Water_Pressure"));
                                        else
                                         if (tipo == "GAS")
                                            doubleValue = StringToDouble(dr.Field<String>("Gas_Nominal_Pressure"));
                                        else
                                         if (tipo == "HW")
                                            doubleValue = StringToDouble(dr.Field<String>("Hot_Water_Pressure"));
                                        else
                                          if (tipo == "STEAM")
                                            doubleValue = StringToDouble(dr.Field<String>("Steam_Nominal_Pressure"));
                                    }
                                    break;
                                case "PHASE":
                                    
                                    {
                                        if(tipo == "ELE1")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Electrical_Phase"));
                                        else
                                            if(tipo == "ELE2")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Electrical2_Phase"));
                                    }
                                    break;
                                case "POWER":

                                    {
                                        if (tipo == "ELE1")
                                            doubleValue = StringToDouble(dr.Field<String>("Electrical_Power"));
                                        if (tipo == "ELE2")
                                            doubleValue = StringToDouble(dr.Field<String>("Electrical2_Power"));
                                        else
                                         if (tipo == "GAS")
                                            doubleValue = StringToDouble(dr.Field<String>("Gas_Power"));
                                        else
                                          if (tipo == "STEAM")
                                            doubleValue = StringToDouble(dr.Field<String>("Steam_Power"));
                                    }
                                    break;
                                case "PRESSURE_LOSS":
                                    
                                    {
                                        if (tipo == "GAS")
                                            doubleValue = StringToDouble(dr.Field<String>("Gas_Loss_of_Pressure"));
                                        else
                                          if (tipo == "STEAM")
                                            doubleValue = StringToDouble(dr.Field<String>("Steam_Loss_of_Pressure"));
                                    }
                                    break;
                                case "TEMPERATURE":

                                    {
                                        if(tipo == "CW")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Cold_Water_Temperature"));
                                        else
                                          if(tipo == "HW")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Hot_Water_Temperature"));
                                    }
                                    break;
                                case "TYPE":
                                    {
                                        if (tipo == "GAS")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Gas_Type"));
                                    }
                                    break;
                                case "VOLTAGE":
                                    
                                    {
                                        if (tipo == "ELE1")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Electrical_Volt"));
                                        else
                                            if (tipo == "ELE2")
                                            strValue = AddValoreLocalizzato(dr.Field<String>("Electrical2_Volt"));
                                    }
                                    break;
                                // An unrecognised name skips this definition; continue here moves
                                // to the next definition rather than leaving the switch.
                                default:
                                    continue;
                                    
                            }
                            // Each property is new, with a fresh Guid and no link. The caller
                            // attaches it to a new link, or uses it only as the comparison source
                            // for a stored one.
                            list.Add(new velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo()
                            {
                                ValueType = p.ValueType,
                                DblValue = doubleValue,
                                IntValue = null,
                                DateValue = null,
                                Proprieta = p,
                                StrValue = strValue,
                                AllacciamentoArticolo = null,
                                Id = Guid.NewGuid()
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with row number 0 and swallowed, so the caller cannot tell a
                // partial list from a complete one.
                new DataExchangeWriteLog() { ProcessName = "CreaateConnectionTable - Proprieta", RowNumber = 0, ErrorMessage = ex.Message }.WriteToLog();
            }

            return list;

        }

        /// <summary>
        /// Merges a freshly built property list into a stored link's properties and reports whether
        /// anything changed. Stored properties whose Proprieta Id is missing from the new list are
        /// marked Cancellato; the others take their values from the new property with the same
        /// InternalName. Changed and cancelled properties are added to
        /// de.ProprietaIstanzaAllacciamentoArticolo.Lista. New properties with no stored
        /// counterpart are not added here.
        /// </summary>
        private bool GetModificaProprietaAllacciamentoArticolo(velsaVex.Models.AllacciamentoArticolo AllArt, List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> listaProprieta)
        {
            // This flag is true, so any cancelled property makes the method return true.
            bool forzaAggiornamento = true;

            List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> listaOld = AllArt.Proprieta;
            bool Modificato = false;
            foreach (velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo p in listaOld)
            {
                // Presence is tested by Proprieta Id, while the value copy below pairs properties
                // by InternalName.
                if (!listaProprieta.Select(a => a.Proprieta.Id).Contains(p.Proprieta.Id))
                {
                    p.Status = Stato.Cancellato;
                    Modificato |= forzaAggiornamento;
                    // The version arithmetic is on a nullable value: 3 becomes 4, and null stays
                    // null.
                    p.LastUpdateVersion = p.LastUpdateVersion + 1;
                    de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                }
                else
                {
                    foreach (velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo p2 in listaProprieta)
                    {
                        if (p.Proprieta.InternalName.Equals(p2.Proprieta.InternalName))
                        {
                            // Each field is compared before it is overwritten. Modificato is
                            // shared across the whole loop, so once any property has differed or
                            // been cancelled, every matched property after it is also versioned
                            // and added.
                            Modificato |= p.ValueType != p2.ValueType;
                            p.ValueType = p2.ValueType;
                            Modificato |= p.DblValue != p2.DblValue;
                            p.DblValue = p2.DblValue;
                            Modificato |= p.IntValue != p2.IntValue;
                            p.IntValue = p2.IntValue;
                            Modificato |= p.DateValue != p2.DateValue;
                            p.DateValue = p2.DateValue;
                            Modificato |= p.Proprieta != p2.Proprieta;
                            p.Proprieta = p2.Proprieta;
                            Modificato |= p.StrValue != p2.StrValue;
                            p.StrValue = p2.StrValue;
                            if (Modificato)
                            {
                                p.LastUpdateVersion = p.LastUpdateVersion == null ? null : p.LastUpdateVersion + 1;
                                de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                            }
                        }
                    }
                }
            }
            return Modificato;
        }
        #endregion
        #region Accessori
        /// <summary>
        /// Links products to accessories from ProductCode/AccessoryCode rows, either creating a
        /// link with its DefaultQty or updating the quantity of a stored one. When a product's rows
        /// end, its stored links not seen in this run are marked Cancellato. Unknown product or
        /// accessory codes are logged and skipped without affecting the result; only exceptions
        /// make the method return false.
        /// </summary>
        internal bool CreaateAccessoryTable(DataTable Accessories, velsaVex.Models.Brand br, IQuoteContext db)
        {
            bool ImportOk = true;

            // A null brand returns false after writing only the END marker; no error line is
            // logged.
            if (br == null)
            {
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreaateAccessoryTable", DateTime.UtcNow));
                return false;
            }

            if (Accessories.Columns.Count > 0)
            {
                // Sorting by ProductCode groups each product's rows together, which the ArtCorr
                // switch below relies on.
                DataRow[] rows = Accessories.Select("", "ProductCode asc");
                int rowNum = 0;
                List<Guid> ListaArticoliInseriti = new List<Guid>();
                Articolo ArtCorr = null;
                Articolo Art = null;
                // The stored-article fallback for both the product and the accessory covers only
                // this brand's articles of type Articolo. A duplicate Codice throws out of the
                // method, because this line is outside any try.
                IDictionary<string, velsaVex.Models.Articolo> artsDB = db.Articoli.Where(a => a.RifBrand.Id == br.Id && a.Type == velsaVex.Models.TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice);

                foreach (DataRow row in rows)
                {
                    try
                    {
                        rowNum++;
                        string Code = row.Field<String>("ProductCode");
                        string Acc = row.Field<String>("AccessoryCode");

                        Articolo ArtPadre = de.Articolo.Lista.Where(a => a.Codice.Equals(Code)).FirstOrDefault();
                        if (ArtPadre == null) 
                        {
                            artsDB.TryGetValue(Code, out ArtPadre);

                            // A missing product or accessory is logged with the code in
                            // ProcessName and the row is skipped. ImportOk stays true, and the
                            // article switch below is not reached for that row.
                            if (ArtPadre == null)
                            {
                                new DataExchangeWriteLog() { ProcessName = "Cannot find Product with code " + Code, RowNumber = rowNum, ErrorMessage = "" }.WriteToLog();
                                continue;
                            }
                        }

                        Articolo ArtAccessorio = de.Articolo.Lista.Where(a=>a.Codice.Equals(Acc)).FirstOrDefault();

                        if (ArtAccessorio == null)
                        {
                            artsDB.TryGetValue(Acc, out ArtAccessorio);

                            if (ArtAccessorio == null)
                            {
                                new DataExchangeWriteLog() { ProcessName = "Cannot find Accessori with code " + Acc, RowNumber = rowNum, ErrorMessage = "" }.WriteToLog();
                                continue;
                            }
                        }
                        Art = ArtPadre;
                        // When the product changes, each stored link of the previous product whose
                        // Id was not recorded in this run is marked Cancellato and added to the
                        // list.
                        if (ArtCorr != null && ArtCorr != Art) // è cambiato l'articolo
                        {
                            // Controllo tutti gli altri inseririmenti
                            List<ArticoloLegameAccessorio> ListaLegami = db.ArticoliLegamiAccessori.Include(a => a.RifAccessorio).Include(b => b.RifArticolo).Where(a=> a.RifArticolo.Id == ArtCorr.Id ).AsNoTracking().ToList();
                            foreach (ArticoloLegameAccessorio a in ListaLegami) if (!ListaArticoliInseriti.Contains(a.Id))
                            {
                                a.Status = Stato.Cancellato;
                                de.ArticoloLegameAccessorio.Lista.Add(a);
                            }
                            ArtCorr = Art;
                            //Inizializzo il controllo dei legami di questo prodotto
                            ListaArticoliInseriti.Clear();
                        }
                        if (ArtCorr == null)
                        {
                            ArtCorr = Art;
                        }
                        
                        // One query per row finds the stored link for this exact product and
                        // accessory pair.
                        ArticoloLegameAccessorio legame = db.ArticoliLegamiAccessori.Include(a => a.RifArticolo).Include(a => a.RifAccessorio).Where(a => a.RifAccessorio.Id == ArtAccessorio.Id && a.RifArticolo.Id == ArtPadre.Id ).AsNoTracking().FirstOrDefault();
                        bool Modificato = false;
                        
                        if (legame == null)
                        {
                            // A null or empty DefaultQty is treated as the text 0 before
                            // StringToByte converts it.
                            string number = string.IsNullOrEmpty(row.Field<String>("DefaultQty")) ? "0" : row.Field<String>("DefaultQty");
                            legame = new ArticoloLegameAccessorio() { Quantita = StringToByte(number), Status = Stato.Attivo, Dataupdate = System.DateTime.UtcNow, RifArticolo = ArtPadre, RifAccessorio = ArtAccessorio, Id = Guid.NewGuid() };
                            ListaArticoliInseriti.Add(legame.Id);
                            // New and changed links take the brand's version as it is, not one
                            // past it.
                            legame.LastUpdateVersion = br.LastUpdateVersion;
                            de.ArticoloLegameAccessorio.Lista.Add(legame);
                        }
                        else
                        {
                            string number = string.IsNullOrEmpty(row.Field<String>("DefaultQty")) ? "0" : row.Field<String>("DefaultQty");
                            Modificato |= legame.Quantita != StringToByte(number);
                            legame.Quantita = StringToByte(number);
                            legame.Status = Stato.Attivo; ;
                            legame.Dataupdate = System.DateTime.UtcNow;
                            // The link Id is recorded whether or not the quantity changed. An
                            // unchanged link is therefore protected from cancellation, but it is
                            // not added to the list.
                            ListaArticoliInseriti.Add(legame.Id);
                            if (Modificato)
                            {
                                legame.LastUpdateVersion = br.LastUpdateVersion;
                                de.ArticoloLegameAccessorio.Lista.Add(legame);
                            }
                            
                        }

                    }
                    catch (System.Exception ex)
                    {
                        System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(ex, true);
                        System.Diagnostics.StackFrame frame = trace.GetFrames().Last();
                        int lineNumber = frame.GetFileLineNumber();
                        // Exceptions are logged with the row's position in ProductCode order and
                        // make the method return false; the loop goes on.
                        new DataExchangeWriteLog() { ProcessName = "CreaateAccessoryTable", RowNumber = rowNum, ErrorMessage = ex.Message }.WriteToLog();
                        ImportOk = false;
                    }
                }
                // The last product's leftover links are checked here, because the check above runs
                // only when the product changes. Products absent from the table are never checked.
                if (ArtCorr != null)
                {
                    List<ArticoloLegameAccessorio> ListaLegami = db.ArticoliLegamiAccessori.Include(a => a.RifAccessorio).Include(b => b.RifArticolo).Where(a=> a.RifArticolo.Id == ArtCorr.Id ).AsNoTracking().ToList();
                    foreach (ArticoloLegameAccessorio a in ListaLegami) if (!ListaArticoliInseriti.Contains(a.Id))
                    {
                        a.Status = Stato.Cancellato;
                        de.ArticoloLegameAccessorio.Lista.Add(a);
                    }
                }

            }
            new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreaateAccessoryTable", DateTime.UtcNow));
            return ImportOk;
        }

        #endregion

        #region Navigazione
        /// <summary>
        /// Builds the brand's navigation tree from rows that carry up to four level keys (Lev1 to
        /// Lev4), per-language level labels and a product Code. The brand's header is reused or
        /// created and is always added to the list. CreaStrutturaNavigazione then adds branch nodes
        /// with their section articles and labels, and leaf nodes that point at the brand's
        /// articles. Nothing is compared with a stored tree: every node is new.
        /// </summary>
        internal void CreaateNavigationTable(DataTable Navigation, velsaVex.Models.Brand br, IQuoteContext db)
        {
            string BrandCode = "";
            if (br.Parent != null) BrandCode = br.Parent.Descrizione;
            if (br == null)
            {
                new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = string.Format("No brand found with name: {0}", br.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreaateNavigationTable", DateTime.UtcNow));
            }
            // The header is looked up by brand, and a new one gets a fresh Guid. Either way its
            // version is set to the brand's and it is added to de.NavigazioneTestata.Lista.
            velsaVex.Models.NavigazioneTestata radice = db.NavigazioniTestate.Include(n => n.Brand).Where(n => n.Brand.Id == br.Id).AsNoTracking().FirstOrDefault();
            // Creazione albero di navigazione
            if (radice == null)
            {
                radice = new NavigazioneTestata() { Id = Guid.NewGuid(), Brand = br, LastUpdateVersion = br.LastUpdateVersion };
            }
            

            radice.LastUpdateVersion = br.LastUpdateVersion;
            de.NavigazioneTestata.Lista.Add(radice);            

            
            DataTable TableRoot = Navigation;
            DataTable TableLeaf = Navigation;

            //Legge i Prodotti in base al Brand di appartanenza
            IDictionary<string, velsaVex.Models.Articolo> ArticoliDB = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id && a.Type == velsaVex.Models.TipoArticolo.Articolo).Distinct().AsNoTracking().ToDictionary(a => a.Codice, a => a);


            //Estrae solo i rami principali
            DataRow[] dtRami = TableRoot.Select("Lev1 <> '' AND Lev2 = '' AND Lev3 = '' AND Lev4 = ''", "Lev1 DESC");
            // All rows are passed in Lev1 descending order. The tree code relies on that order to
            // group equal Lev1 values and to build the sibling chains. A brand with no version
            // makes the tree use version 1.
            DataRow[] dataRow = TableRoot.Select(null, "Lev1 DESC");
            //Creare la struttura petr i Rami
            CreaStrutturaNavigazione(dataRow, TableLeaf, de, radice, db, br.LastUpdateVersion.GetValueOrDefault(1), ArticoliDB);
            // TableRoot and TableLeaf both refer to the caller's Navigation table, so this
            // disposes the caller's object once the tree is built.
            TableRoot.Dispose();
            TableRoot = null;

            new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreaateNavigationTable", DateTime.UtcNow));
        }
        /// <summary>
        /// Walks the rows level by level. It creates a branch when a level key changes, and puts
        /// leaves under the branch whose path ends at their level. Each sibling points through Next
        /// to the node created before it; keys run in descending order, so following Next from the
        /// last sibling created visits them in ascending order. For example, Lev1 values C, B, A
        /// give C (Next null), B (Next C) and A (Next B). The de parameter shadows the field, but
        /// the caller passes the field, so both names reach the same object.
        /// </summary>
        private void CreaStrutturaNavigazione(DataRow[] dtRami, DataTable dtSourceFoglie, DataExchange de, NavigazioneTestata nt, IQuoteContext db, int versione, IDictionary<string, velsaVex.Models.Articolo> artsDB)
        {
            Guid idLingua;
            string tmp_liv = "";
            Navigazione nL1 = null;
            string DescLiv1 = "";
            string DescLiv2 = "";
            string DescLiv3 = "";
            string DescLiv4 = "";
            velsaVex.Models.Lingua lingua = null;
            foreach (DataRow row in dtRami)
            {
                // Equal Lev1 values are adjacent because of the descending sort, so one branch is
                // made per distinct Lev1. A row with an empty Lev1 makes no branch.
                if (row.Field<string>("Lev1") != tmp_liv )
                {
                    tmp_liv = row.Field<string>("Lev1");
                    if (string.IsNullOrEmpty(tmp_liv))
                    {
                        continue;
                    }

                    // A level-1 branch has no parent and chains to the previous level-1 branch.
                    Navigazione L1 = AddRamo2(null, nL1, nt, dtRami, row, versione, db);
                    de.Navigazione.Lista.Add(L1);
                    nL1 = L1;

                    //Aggiunta dei label delle navigazioni
                    de.tmpPqLingue.TryGetValue(Convert.ToInt64(0), out idLingua);
                    // Four labels are written for the branch's section article, one for each
                    // language code 0 to 3, from Lev1Desc and its _ENG, _FRA and _DEU columns.
                    // Unlike the description import, a label is added even when it is empty or
                    // null. Each label runs its own db.Lingue query for its language.
                    DescLiv1 = row.Field<string>("Lev1Desc");
                    lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                    de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L1.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv1, RifLanguage = lingua, LastUpdateVersion = versione });

                    de.tmpPqLingue.TryGetValue(Convert.ToInt64(1), out idLingua);
                    DescLiv1 = row.Field<string>("Lev1Desc_ENG");
                    lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                    de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L1.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv1, RifLanguage = lingua, LastUpdateVersion = versione });

                    de.tmpPqLingue.TryGetValue(Convert.ToInt64(2), out idLingua);
                    DescLiv1 = row.Field<string>("Lev1Desc_FRA");
                    lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                    de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L1.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv1, RifLanguage = lingua, LastUpdateVersion = versione });

                    de.tmpPqLingue.TryGetValue(Convert.ToInt64(3), out idLingua);
                    DescLiv1 = row.Field<string>("Lev1Desc_DEU");
                    lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                    de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L1.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv1, RifLanguage = lingua, LastUpdateVersion = versione });

                    // The leaves of a level-1 branch are the rows whose path ends at Lev1.
                    // EscapeFilterValue keeps a quote inside a key from breaking the filter
                    // string. The row that opened the branch can itself be one of its leaves.
                    DataRow[] dtLinksLeaf = dtSourceFoglie.Select(string.Format("Lev1 = '{0}' AND Lev2 = '' AND Lev3 = '' AND Lev4 = ''", EscapeFilterValue(row.Field<string>("Lev1"))), "Code DESC");

                    Navigazione nL2 = null;
                    // Leaves come in Code descending order and each chains to the previous one, so
                    // nL2 ends on the lowest code, and the first level-2 branch chains to that
                    // leaf.
                    foreach (DataRow rowLeaf in dtLinksLeaf)
                        nL2 = AddFoglia(rowLeaf, nt, L1, nL2, artsDB, versione);

                    // The child rows for level 2 share this Lev1 and have a non-empty Lev2. They
                    // are ordered by Lev2 descending so that equal values sit next to each other.
                    DataRow[] drSourceRami = dtRami.Where(a => a.Field<string>("Lev1").Equals(row.Field<string>("Lev1")) && !a.Field<string>("Lev2").Equals("")).OrderByDescending(a => a.Field<string>("Lev2")).ToArray();

                    Navigazione nL3 = null;
                    string tmp_liv2 = "";
                    foreach (DataRow row2 in drSourceRami)
                    {
                        if (row2.Field<string>("Lev2") != tmp_liv2)
                        {
                            tmp_liv2 = row2.Field<string>("Lev2");
                            // The first level-2 branch chains to the last leaf created (nL2), and
                            // later ones to the previous level-2 branch (nL3). For example, leaves
                            // b, a and branches Y, X give the chain X, Y, a, b: the branches in
                            // ascending order, then the leaves.
                            Navigazione L2 = nL3 == null ? AddRamo2(L1, nL2, nt, dtRami, row2, versione, db) : AddRamo2(L1, nL3, nt, dtRami, row2, versione, db);
                            de.Navigazione.Lista.Add(L2);
                            nL3 = L2;

                            // Aggiunta dei label delle navigazioni
                            de.tmpPqLingue.TryGetValue(Convert.ToInt64(0), out idLingua);
                            DescLiv2 = row2.Field<string>("Lev2Desc");
                            lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                            de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L2.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv2, RifLanguage = lingua, LastUpdateVersion = versione });

                            de.tmpPqLingue.TryGetValue(Convert.ToInt64(1), out idLingua);
                            DescLiv2 = row2.Field<string>("Lev2Desc_ENG");
                            lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                            de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L2.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv2, RifLanguage = lingua, LastUpdateVersion = versione });

                            de.tmpPqLingue.TryGetValue(Convert.ToInt64(2), out idLingua);
                            DescLiv2 = row2.Field<string>("Lev2Desc_FRA");
                            lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                            de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L2.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv2, RifLanguage = lingua, LastUpdateVersion = versione });

                            de.tmpPqLingue.TryGetValue(Convert.ToInt64(3), out idLingua);
                            DescLiv2 = row2.Field<string>("Lev2Desc_DEU");
                            lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                            de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L2.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv2, RifLanguage = lingua, LastUpdateVersion = versione });

                            DataRow[] dtLinksLeaf2 = dtSourceFoglie.Select(string.Format("Lev1 = '{0}' AND Lev2 = '{1}' AND Lev3 = '' AND Lev4 = ''", EscapeFilterValue(row2.Field<string>("Lev1")), EscapeFilterValue(row2.Field<string>("Lev2"))), "Code DESC");
                            Navigazione nL = null;

                            foreach (DataRow rowLeaf2 in dtLinksLeaf2)
                                nL = AddFoglia(rowLeaf2, nt, L2, nL, artsDB, versione);

                            // Level 3 repeats the pattern one level down. It takes the rows that
                            // match both Lev1 and Lev2 with a non-empty Lev3, and the leaves whose
                            // path ends at Lev3. The first level-3 branch chains to the last
                            // level-2 leaf (nL).
                            DataRow[] drSourceRami2 = dtRami.Where(a => a.Field<string>("Lev1").Equals(row2.Field<string>("Lev1")) && a.Field<string>("Lev2").Equals(row2.Field<string>("Lev2")) && !a.Field<string>("Lev3").Equals("")).OrderByDescending(a => a.Field<string>("Lev3")).ToArray();

                            Navigazione nL4 = null;
                            string tmp_liv3 = "";
                            foreach (DataRow row3 in drSourceRami2)
                            {
                                if (row3.Field<string>("Lev3") != tmp_liv3)
                                {
                                    tmp_liv3 = row3.Field<string>("Lev3");
                                    Navigazione L3 = nL4 == null ? AddRamo2(L2, nL, nt, dtRami, row3, versione, db) : AddRamo2(L2, nL4, nt, dtRami, row3, versione, db);
                                    de.Navigazione.Lista.Add(L3);
                                    nL4 = L3;

                                    // Aggiunta dei label delle navigazioni
                                    de.tmpPqLingue.TryGetValue(Convert.ToInt64(0), out idLingua);
                                    DescLiv3 = row3.Field<string>("Lev3Desc");
                                    lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                                    de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L3.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv3, RifLanguage = lingua, LastUpdateVersion = versione });

                                    de.tmpPqLingue.TryGetValue(Convert.ToInt64(1), out idLingua);
                                    DescLiv3 = row3.Field<string>("Lev3Desc_ENG");
                                    lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                                    de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L3.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv3, RifLanguage = lingua, LastUpdateVersion = versione });

                                    de.tmpPqLingue.TryGetValue(Convert.ToInt64(2), out idLingua);
                                    DescLiv3 = row3.Field<string>("Lev3Desc_FRA");
                                    lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                                    de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L3.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv3, RifLanguage = lingua, LastUpdateVersion = versione });

                                    de.tmpPqLingue.TryGetValue(Convert.ToInt64(3), out idLingua);
                                    DescLiv3 = row3.Field<string>("Lev3Desc_DEU");
                                    lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                                    de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L3.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv3, RifLanguage = lingua, LastUpdateVersion = versione });

                                    DataRow[] dtLinksLeaf3 = dtSourceFoglie.Select(string.Format("Lev1 = '{0}' AND Lev2 = '{1}' AND Lev3 = '{2}' AND Lev4 = ''", EscapeFilterValue(row3.Field<string>("Lev1")), EscapeFilterValue(row3.Field<string>("Lev2")), EscapeFilterValue(row3.Field<string>("Lev3"))), "Code DESC");

                                    Navigazione nL3_temp = null;

                                    foreach (DataRow rowLeaf3 in dtLinksLeaf3)
                                        nL3_temp = AddFoglia(rowLeaf3, nt, L3, nL3_temp, artsDB, versione);

                                    // Level 4 is the deepest: its branches get labels and leaves,
                                    // but no child branches.
                                    DataRow[] drSourceRami3 = dtRami.Where(a => a.Field<string>("Lev1").Equals(row3.Field<string>("Lev1")) && a.Field<string>("Lev2").Equals(row3.Field<string>("Lev2")) && a.Field<string>("Lev3").Equals(row3.Field<string>("Lev3")) && !a.Field<string>("Lev4").Equals("")).OrderByDescending(a => a.Field<string>("Lev4")).ToArray();

                                    Navigazione nL5 = null;
                                    string tmp_liv4 = "";
                                    foreach (DataRow row4 in drSourceRami3)
                                    {
                                        if (row4.Field<string>("Lev4") != tmp_liv4)
                                        {
                                            tmp_liv4 = row4.Field<string>("Lev4");
                                            Navigazione L4 = nL5 == null ? AddRamo2(L3, nL3_temp, nt, dtRami, row4, versione, db) : AddRamo2(L3, nL5, nt, dtRami, row4, versione, db);
                                            de.Navigazione.Lista.Add(L4);
                                            nL5 = L4;

                                            // Aggiunta dei label delle navigazioni
                                            de.tmpPqLingue.TryGetValue(Convert.ToInt64(0), out idLingua);
                                            DescLiv4 = row4.Field<string>("Lev4Desc");
                                            lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                                            de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L4.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv4, RifLanguage = lingua, LastUpdateVersion = versione });

                                            de.tmpPqLingue.TryGetValue(Convert.ToInt64(1), out idLingua);
                                            DescLiv4 = row4.Field<string>("Lev4Desc_ENG");
                                            lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                                            de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L4.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv4, RifLanguage = lingua, LastUpdateVersion = versione });

                                            de.tmpPqLingue.TryGetValue(Convert.ToInt64(2), out idLingua);
                                            DescLiv4 = row4.Field<string>("Lev4Desc_FRA");
                                            lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                                            de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L4.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv4, RifLanguage = lingua, LastUpdateVersion = versione });

                                            de.tmpPqLingue.TryGetValue(Convert.ToInt64(3), out idLingua);
                                            DescLiv4 = row4.Field<string>("Lev4Desc_DEU");
                                            lingua = db.Lingue.Where(l => l.Id == idLingua).AsNoTracking().FirstOrDefault();
                                            de.ArticoloDescrizione.Lista.Add(new ArticoloDescrizione() { Id = Guid.NewGuid(), Status = Stato.Attivo, RifArticolo = L4.Articolo, Dataupdate = DateTime.UtcNow, DescrizBreve = DescLiv4, RifLanguage = lingua, LastUpdateVersion = versione });

                                            DataRow[] dtLinksLeaf4 = dtSourceFoglie.Select(string.Format("Lev1 = '{0}' AND Lev2 = '{1}' AND Lev3 = '{2}' AND Lev4 = '{3}'",
                                                EscapeFilterValue(row4.Field<string>("Lev1")), EscapeFilterValue(row4.Field<string>("Lev2")), EscapeFilterValue(row4.Field<string>("Lev3")), EscapeFilterValue(row4.Field<string>("Lev4"))), "Code DESC");

                                            Navigazione nL4_temp = null;

                                            foreach (DataRow rowLeaf4 in dtLinksLeaf4)
                                                nL4_temp = AddFoglia(rowLeaf4, nt, L4, nL4_temp, artsDB, versione);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Recursive form of the tree walk. It keeps the rows whose path ends at numeroLivello,
        /// adds a branch for each of them under Parent with that branch's leaves, then recurses
        /// with the deeper rows under the new branch. Each call receives only the rows below its
        /// parent, so the per-level filters compare a single key.
        /// </summary>
        private void CreaStrutturaNavigazioneRec(DataExchange de, DataRow[] drSourceRami, DataTable dtSourceFoglie, NavigazioneTestata nt, IDictionary<string, velsaVex.Models.Articolo> artsDB, int Versione, IQuoteContext db, int numeroLivello, velsaVex.Models.Navigazione Parent)
        {
            

            string tmp_liv = "";
            Navigazione nPrec = null;
            int j = 0;
            // drSourceRami[0] is read before the try block, so an empty array throws to the
            // caller. The recursive call below passes only non-empty arrays.
            string tmp = $"{drSourceRami[0].Field<string>("Lev1")}-{drSourceRami[0].Field<string>("Lev2")}-{drSourceRami[0].Field<string>("Lev3")}-{drSourceRami[0].Field<string>("Lev4")}";
            Navigazione n = null;

            try
            {
                DataRow[] rows = null;

                // Level 1 keeps rows with Lev2 to Lev4 empty, level 2 rows with Lev3 and Lev4
                // empty, level 3 rows with Lev4 empty, and level 4 keeps all rows. Any other level
                // leaves rows null, and the foreach then throws into the catch.
                switch (numeroLivello)
                {
                    case 1:
                        rows = drSourceRami.Where(a => a.Field<string>("Lev2").Equals("") && a.Field<string>("Lev3").Equals("") && a.Field<string>("Lev4").Equals("")).ToArray();
                        break;
                    case 2:
                        rows = drSourceRami.Where(a => a.Field<string>("Lev3").Equals("") && a.Field<string>("Lev4").Equals("")).ToArray();
                        break;
                    case 3:
                        rows = drSourceRami.Where(a => a.Field<string>("Lev4").Equals("")).ToArray();
                        break;
                    case 4:
                        rows = drSourceRami;
                        break;
                }

                

                int nLivelloSuccessivo = numeroLivello + 1;

                foreach (DataRow dr in rows)
                {
                    if (j > 0) if (tmp.Equals($"{dr.Field<string>("Lev1")}-{dr.Field<string>("Lev2")}-{dr.Field<string>("Lev3")}-{dr.Field<string>("Lev4")}")) continue;

                    j++;
                    tmp = $"{dr.Field<string>("sLiv1")}-{dr.Field<string>("sLiv2")}-{dr.Field<string>("sLiv3")}-{dr.Field<string>("sLiv4")}";
                    tmp_liv = tmp;
                    // A null result from AddRamo2 skips the row without changing nPrec, so the
                    // next branch chains to the last one that was actually created.
                    n = AddRamo2(Parent, nPrec, nt, drSourceRami, dr, Versione, db);
                    if (n == null)
                    {
                        continue;
                    }

                    nPrec = n;

                    de.Navigazione.Lista.Add(n);

                    DataRow[] dtLeaf = dtSourceFoglie.Select(string.Format("Liv1 = '{0}' AND Liv2 = '{1}' AND Liv3 = '{2}' AND Liv4 = '{3}'", EscapeFilterValue(dr.Field<string>("Lev1")), EscapeFilterValue(dr.Field<string>("Lev2")), EscapeFilterValue(dr.Field<string>("Lev3")), EscapeFilterValue(dr.Field<string>("Lev4"))), "Code ASC");

                    Navigazione next = null;
                    foreach (DataRow fRow in dtLeaf)
                        next = AddFoglia(fRow, nt, n, next, artsDB, Versione);

                    DataRow[] drs = null;

                    // Children of the new branch are the rows that share its key at this level and
                    // have a non-empty next level, sorted descending. At level 4, drs stays null
                    // and the recursion stops.
                    switch (numeroLivello)
                    {
                        case 1:
                            drs = drSourceRami.Where(a => a.Field<string>("Lev1").Equals(dr.Field<string>("Lev1")) && !a.Field<string>("Lev2").Equals("")).OrderByDescending(a => a.Field<string>("Lev2")).ToArray();
                            break;
                        case 2:
                            drs = drSourceRami.Where(a => a.Field<string>("Lev2").Equals(dr.Field<string>("Lev2")) && !a.Field<string>("Lev3").Equals("")).OrderByDescending(a => a.Field<string>("Lev3")).ToArray();
                            break;
                        case 3:
                            drs = drSourceRami.Where(a => a.Field<string>("Lev3").Equals(dr.Field<string>("Lev3")) && !a.Field<string>("Lev4").Equals("")).OrderByDescending(a => a.Field<string>("Lev4")).ToArray();
                            break;
                    }

                    if (drs != null && drs.Count() > 0)
                    {
                        CreaStrutturaNavigazioneRec(de, drs, dtSourceFoglie, nt, artsDB, Versione, db, nLivelloSuccessivo, n);
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = "CreaStrutturaNavigazione " + tmp_liv, RowNumber = -1, ErrorMessage = ex.Message }.WriteToLog();
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside quotes in a DataTable.Select filter:
        /// Men's becomes Men''s. A null value stays null, which string.Format renders as nothing,
        /// so the filter compares against an empty string.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Creates a branch node together with a new section article of Type Sezione, with its
        /// brand from de.Brand and the given version; the branch's labels hang on that article. The
        /// article is added to de.Articolo.Lista here, but the node is not, so callers add it.
        /// Returns null when a node with the same Parent and Next is already in
        /// de.Navigazione.Lista, or when an error is logged.
        /// </summary>
        private velsaVex.Models.Navigazione AddRamo2(velsaVex.Models.Navigazione padre, velsaVex.Models.Navigazione next, velsaVex.Models.NavigazioneTestata nt, DataRow[] TabellaRami, DataRow Ramo, int Versione, IQuoteContext db)
        {

            velsaVex.Models.Navigazione Nav = null;

            try
            {
                // A section article is made only for a new node. On a match, no article is created
                // and Nav stays null.
                velsaVex.Models.Navigazione n = de.Navigazione.Lista.Where(a => a.Parent == padre && a.Next == next).FirstOrDefault();

                if (n == null)
                {
                    velsaVex.Models.Articolo art = new velsaVex.Models.Articolo() { Id = Guid.NewGuid(), Type = velsaVex.Models.TipoArticolo.Sezione, RifBrand = de.Brand, LastUpdateVersion = Versione };
                    de.Articolo.Lista.Add(art);
                    Nav = new velsaVex.Models.Navigazione() { Id = Guid.NewGuid(), RadiceNavigazione = nt, Articolo = art, Parent = padre, Next = next };
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = "AddRamo", RowNumber = -1, ErrorMessage = string.Format("{0}-{1}-{2}-{3}  {4}", Ramo.Field<string>("Lev1"), Ramo.Field<string>("Lev2"), Ramo.Field<string>("Lev3"), Ramo.Field<string>("Lev4"), ex.Message) }.WriteToLog();
                return null;
            }
            return Nav;
        }

        /// <summary>
        /// Creates a leaf node for the row's Code, pointing at the brand's stored article with that
        /// code, and adds the node to de.Navigazione.Lista itself. On failure it returns next, so
        /// the sibling chain continues from the last good leaf. For example, leaves C, B, A with B
        /// unknown give C (Next null) and A (Next C).
        /// </summary>
        private Navigazione AddFoglia(DataRow Foglia, velsaVex.Models.NavigazioneTestata nt, Navigazione padre, Navigazione next, IDictionary<string, velsaVex.Models.Articolo> artsDb, int Versione)
        {
            Navigazione n = null;

            try
            {
                artsDb.TryGetValue(Foglia.Field<string>("Code"), out velsaVex.Models.Articolo art);
                if (art == null) throw (new System.Exception(string.Format("Error find article with Codice = '{0}'", Foglia.Field<string>("Code"))));

                n = new Navigazione() { Id = Guid.NewGuid(), RadiceNavigazione = nt, Articolo = art, Parent = padre, Next = next };
                de.Navigazione.Lista.Add(n);
            }
            catch (Exception ex)
            {
                // The error message uses the Lev columns of the leaf row.
                new DataExchangeWriteLog() { ProcessName = "AddFoglia", RowNumber = -1, ErrorMessage = string.Format("{0}-{1}-{2}-{3}  {4}", Foglia.Field<string>("Lev1"), Foglia.Field<string>("Lev2"), Foglia.Field<string>("Lev3"), Foglia.Field<string>("Lev4"), ex.Message) }.WriteToLog();
                return next;
            }
            return n;
        }

        #endregion
        #region Listino
        /// <summary>
        /// Creates or updates a named price list for the brand, then its per-article prices. The
        /// list header is added when it is new or when a compared field changed. Prices for known
        /// codes are added when they are new or changed. When the article changes, the previous
        /// article's stored prices in this list that this run did not record are marked Cancellato.
        /// The de parameter shadows the field and receives the results.
        /// </summary>
        internal void CreatePriceListTable(DataTable Prices, string PriceListName, Guid NavigazioneId, DateTime? ExpireDate, TipoListino PriceListType, string Valuta, velsaVex.Models.Brand br, DataExchange de, IQuoteContext db)
        {
            string BrandCode = "";
            if (br.Parent != null) BrandCode = br.Parent.Descrizione;
            if (br == null)
            {
                new DataExchangeWriteLog() { ProcessName = "SearchBrand", RowNumber = -1, ErrorMessage = string.Format("No brand found with name: {0}", br.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
            }

            // A missing navigation header or currency is logged together with an END marker, but
            // the method goes on and stores null in Albero or Valuta.
            NavigazioneTestata nt = db.NavigazioniTestate.Where(n => n.Id == NavigazioneId).AsNoTracking().FirstOrDefault();
            if (nt == null)
            {
                new DataExchangeWriteLog() { ProcessName = "SearchNavigazione", RowNumber = -1, ErrorMessage = string.Format("No Navigation found with id: {0}", NavigazioneId) }.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
            }


            velsaVex.Models.Valuta d = db.Valute.Where(n => n.Sigla == Valuta).AsNoTracking().FirstOrDefault();
            if (d == null)
            {
                new DataExchangeWriteLog() { ProcessName = "SearchValuta", RowNumber = -1, ErrorMessage = string.Format("No Valuta found with name: {0}", Valuta) }.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
            }
            
            // An existing list is matched by description and brand Id, and the name is its match
            // key, so it is not rewritten.
            Listino lis = db.Listini.Where(n => n.Descrizione == PriceListName && n.RifIdBrand_Id == br.Id).AsNoTracking().FirstOrDefault();
            bool Modificato = false;
            if (lis == null)
            {
                lis = new Listino() { Id = Guid.NewGuid() };
                lis.Albero = nt;
                lis.Descrizione = PriceListName;
                lis.RifIdBrand = br;
                lis.TipoListino = PriceListType;
                lis.DataValidita = ExpireDate;
                lis.Valuta = d;
                lis.Dataupdate = System.DateTime.UtcNow;
                lis.Status = Stato.Attivo; ;
                // A new list takes the brand's version as it is, and its new prices copy the
                // list's version.
                lis.LastUpdateVersion = br.LastUpdateVersion;
                de.Listino.Lista.Add(lis);
            }
            else
            {
                // Albero, TipoListino, DataValidita and Valuta are compared before being
                // overwritten, while RifIdBrand, Dataupdate and Status are set without comparison.
                // The header is added only when a compared field differs, and it then takes the
                // brand's version.
                Modificato |= lis.Albero != nt;
                lis.Albero = nt;
                Modificato |= lis.TipoListino != PriceListType;
                lis.TipoListino = PriceListType;
                lis.RifIdBrand = br;
                Modificato |= lis.DataValidita != ExpireDate;
                lis.DataValidita = ExpireDate;
                Modificato |= lis.Valuta != d;
                lis.Valuta = d;
                lis.Dataupdate = System.DateTime.UtcNow;
                lis.Status = Stato.Attivo;
                if (Modificato)
                {
                    lis.LastUpdateVersion = br.LastUpdateVersion;
                    de.Listino.Lista.Add(lis);
                }
            }

            // Unlike the other imports, this reads the brand's stored articles of every type and
            // does not consult de.Articolo.Lista. An article created in this run but not yet
            // stored is therefore not found.
            List<velsaVex.Models.Articolo> ListaArticoli = db.Articoli.Include(a=> a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id).AsNoTracking().ToList();

            if (Prices.Columns.Count > 0)
            {
                DataTable dttemp = Prices;
                int rowNum = 0;
                Articolo ArtCorr = null;
                Articolo art = null;
                List<velsaVex.Models.PrezzoListino> PrezziInseriti = new List<velsaVex.Models.PrezzoListino>();

                // No sort is applied here, unlike in the description and accessory imports, so
                // rows are handled in table order.
                foreach (DataRow row in dttemp.Rows)
                {
                    try
                    {
                        rowNum++;
                        string CodiceArticolo = row.Field<String>("Code");
                        art = ListaArticoli.Where(a => a.Codice == CodiceArticolo ).FirstOrDefault();
                        if (art == null)
                        {
                            // An unknown code is skipped silently: nothing is logged, and rowNum
                            // still counts the row.
                            continue;
                        }

                        // When the article changes, stored prices of the previous article in this
                        // list that were not recorded in this run are queued as Cancellato. Rows
                        // must therefore be grouped by Code.
                        if (ArtCorr != null && ArtCorr != art) // è cambiato l'articolo
                        {
                            // Controllo Se devo cancellare listini che non trovo nel file di import
                            List<velsaVex.Models.PrezzoListino> ListaPrezzi = db.PrezziListini.Where(a => a.Articolo.Id == ArtCorr.Id && a.Listino.Id == lis.Id).AsNoTracking().ToList();

                            {
                                // Each stored price of the previous article whose Id is not among
                                // the prices recorded for it in this run is marked Cancellato and
                                // added. Articles that never appear in the table keep their stored
                                // prices.
                                foreach (velsaVex.Models.PrezzoListino Art in ListaPrezzi) if (!PrezziInseriti.Any(p => p.Id == Art.Id))
                                    {
                                        Art.Status = Stato.Cancellato;
                                        de.PrezzoListino.Lista.Add(Art);
                                    }
                                ArtCorr = art;
                                //Inizializzo il controllo dei prezzi di questo prodotto
                                PrezziInseriti.Clear();
                            }
                        }
                        if (ArtCorr == null)
                        {
                            ArtCorr = art;
                        }
                        
                        // An existing price is searched first among the prices already queued for
                        // this list, then in the database.
                        PrezzoListino prezzolistino = de.PrezzoListino.Lista.Where(p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id).FirstOrDefault();
                        if (prezzolistino == null)
                            prezzolistino = db.PrezziListini.Include(p => p.Articolo).Include(p => p.Listino).Where(p => p.Articolo.Id == art.Id && p.Listino.Id == lis.Id).AsNoTracking().FirstOrDefault();
                        Modificato = false;

                        // A decimal comma becomes a point before conversion, so 12,50 is passed on
                        // as 12.50. A null Price throws, and the row is logged.
                        string number = row.Field<String>("Price").Replace(',', '.');

                        if (prezzolistino == null)
                        {
                            // A new price takes the list's version, which for a list created in
                            // this call equals the brand's.
                            prezzolistino = new velsaVex.Models.PrezzoListino() { Articolo = art, Listino = lis, Prezzo = StringToDouble(number), Id = Guid.NewGuid() };
                            PrezziInseriti.Add(prezzolistino);
                            prezzolistino.LastUpdateVersion = lis.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(prezzolistino);
                        }
                        else
                        {
                            // The price is recorded as seen whether or not it changed, which
                            // protects it from cancellation, but it is added only when the amount
                            // differs. A later row for the same article finds the price already
                            // added by an earlier row and overwrites it.
                            Modificato |= prezzolistino.Prezzo != StringToDouble(number);
                            prezzolistino.Prezzo = StringToDouble(number);
                            PrezziInseriti.Add(prezzolistino);
                            if (Modificato)
                            {
                                prezzolistino.LastUpdateVersion = lis.LastUpdateVersion;
                                de.PrezzoListino.Lista.Add(prezzolistino);
                            }
                            
                        }

                    }
                    catch (System.Exception ex)
                    {
                        // Row failures are only logged; the method has no result through which to
                        // report them.
                        new DataExchangeWriteLog() { ProcessName = "CreatePriceListTable", RowNumber = rowNum, ErrorMessage = ex.Message }.WriteToLog();
                    }
                }
            }

            new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
        }

        /// <summary>
        /// Decides whether a row holds data for a connection code. The code is mapped to a column
        /// prefix, and the result is true when any column whose name contains that prefix holds a
        /// non-empty string. For example, GAS maps to Gas_, so a filled Gas_Power alone gives true.
        /// Electrical_ also matches Electrical_Power, which the article import reads as well. A
        /// code not in the switch is used unchanged as the prefix.
        /// </summary>
        private bool CheckAllProperties(string tipo, DataRow dr)
        {
            bool check = false;
            switch (tipo)
            {
                case "CON":
                    tipo = "Condensation_";
                    break;
                case "CW":
                    tipo = "Cold_Water";
                    break;
                case "DR1":
                    tipo = "Drain_";
                    break;
                case "ELE1":
                    tipo = "Electrical_";
                    break;
                case "ELE2":
                    tipo = "Electrical2_";
                    break;
                case "GAS":
                    tipo = "Gas_";
                    break;
                case "HW":
                    tipo = "Hot_Water_";
                    break;
                case "STEAM":
                    tipo = "Steam_";
                    break;
                case "VENT":
                    tipo = "Ventilation_";
                    break;
            }

            // Every column is scanned; the loop does not stop at the first hit. A non-string value
            // in a matching column makes Field<string> throw.
            foreach (DataColumn col in dr.Table.Columns)
            {
                if (col.ColumnName.Contains(tipo) && dr.Field<string>(col.ColumnName) != null && dr.Field<string>(col.ColumnName) != "") check = true; 
            }
            
            return check;
        }
        #endregion
    }
}
