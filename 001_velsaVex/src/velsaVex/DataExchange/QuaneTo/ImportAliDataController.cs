/*
 * Imports a brand's product catalogue and copies the brand's customer files into the library
 * folders. The catalogue arrives as a DataSet with one table per product table plus a CATEGORIE
 * table, and becomes articles, multilingual descriptions, accessory links, connection properties,
 * a navigation tree and a price list. Every import step reads current records through db with
 * AsNoTracking and compares them with the row values. It adds only new or changed records, stamped
 * with de.Brand.LastUpdateVersion, to the lists under de instead of writing through db. Codes are
 * resolved first among articles already queued in de.Articolo.Lista and then among stored ones, so
 * later steps see articles created by CreateArticleList only if it ran first. The Create methods
 * return 0, or 2 once any warning was counted; the file steps log failures per file and carry on.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;

namespace velsaVex.DataExchange.QuaneTo
{

    /// <summary>
    /// Each Create method walks every table of the incoming DataSet except CATEGORIE. It resolves
    /// article codes in de.Articolo.Lista first and then in a per-call dictionary of the brand's
    /// stored articles, and collapses its warning count into the 0 or 2 result.
    /// </summary>
    internal class ImportAliDataController : DataExchangeBaseController
    {
        /// <summary>
        /// Parses a plain 'LxPxH' size string such as '1240x600x200 mm': 'mm' is removed, trailing
        /// spaces trimmed and the text split on 'x', giving L=1240, P=600, H=200. A null or empty
        /// value keeps the three '0' defaults. Each part is parsed separately with double.Parse in
        /// the current culture, and a part that is missing or not a number becomes 0, so '1240x600'
        /// yields H=0 instead of failing.
        /// </summary>
        private Dictionary<string, Double> RetrieveDimensioni(string value)
        {
            string[] misure = new String[] { "0", "0", "0" };

            if (!String.IsNullOrEmpty(value))
            {
                value = value.Replace("mm", "");
                value = value.TrimEnd(' ');
                misure = value.Split('x');
            }

            Dictionary<string, Double> dizMisure = new Dictionary<string, Double>();
            double Lunghezza;
            try
            {
                Lunghezza = double.Parse(misure[0]);
            }
            catch
            {
                Lunghezza = 0;
            }

            double Profondita;
            try
            {
                Profondita = double.Parse(misure[1]);
            }
            catch
            {
                Profondita = 0;
            }

            double Altezza;
            try
            {
                Altezza = double.Parse(misure[2]);
            }
            catch
            {
                Altezza = 0;
            }

            dizMisure.Add("L", Lunghezza);
            dizMisure.Add("P", Profondita);
            dizMisure.Add("H", Altezza);

            return dizMisure;
        }

        /// <summary>
        /// Chooses one of three parsers by the shape of the text and always returns a dictionary
        /// with the keys L, P and H. Any lowercase 'h' routes to GetMisure1; otherwise 'L=', 'H='
        /// or 'P=' routes to GetMisure2; otherwise GetMisure3 splits on 'x'. The Contains checks
        /// are case-sensitive, so only a lowercase 'h' selects the first parser.
        /// </summary>
        private Dictionary<string, Double> GetMeasure(string value)
        {
            string[] misure = new String[] { "0", "0", "0" };

            //esempi
            //1240x600x200
            //1135x680 h.1980
            //L=610 H=1995 P=940
            //(414x209) H 592

            if (!String.IsNullOrWhiteSpace(value))
            {
                // If the chosen parser throws, misure is never reassigned and keeps the
                // '0','0','0' defaults. GetMisure1 throws this way on text with more than three
                // parts, and GetMisure2 on a token without '='.
                try
                {
                    if (value.Contains("h.") || value.Contains("h"))
                        misure = GetMisure1(value);
                    else if (value.Contains("L=") || value.Contains("H=") || value.Contains("P="))
                        misure = GetMisure2(value);
                    else
                        misure = GetMisure3(value);
                }
                catch { }
            }

            // Parsing is done element by element, so one bad value does not zero the others; a
            // null slot left by a parser also reads as 0. For '1135x680 h.1980' the result is
            // L=1135, P=680, H=1980.
            Dictionary<string, Double> dizMisure = new Dictionary<string, Double>();
            double Lunghezza;
            try
            {
                Lunghezza = double.Parse(misure[0]);
            }
            catch
            {
                Lunghezza = 0;
            }

            double Profondita;
            try
            {
                Profondita = double.Parse(misure[1]);
            }
            catch
            {
                Profondita = 0;
            }

            double Altezza;
            try
            {
                Altezza = double.Parse(misure[2]);
            }
            catch
            {
                Altezza = 0;
            }

            dizMisure.Add("L", Lunghezza);
            dizMisure.Add("P", Profondita);
            dizMisure.Add("H", Altezza);

            return dizMisure;
        }

        /// <summary>
        /// Handles sizes whose height is marked with 'h', for example '1135x680 h.1980 mm'. After
        /// 'mm' is removed and the text is split on 'x', parts without 'h' are kept as they are. A
        /// part with 'h' is split on 'h' and every non-empty piece is trimmed of spaces and dots,
        /// so '680 h.1980' gives '680' and '1980'. The pieces fill a three-slot array in order:
        /// fewer pieces leave null slots, and a fourth throws IndexOutOfRangeException, which
        /// GetMeasure catches.
        /// </summary>
        private string[] GetMisure1(string value)
        {
            string[] misure = new String[] { "0", "0", "0" };

            if (!String.IsNullOrEmpty(value))
            {
                value = value.Replace("mm", "");
                value = value.TrimEnd(' ');
                misure = value.Split('x');

                string[] newMisure = new string[3];
                int cont = 0;
                foreach (string item in misure)
                {
                    if (!item.Contains("h"))
                    {
                        newMisure[cont] = item;
                        cont++;
                    }
                    else
                    {
                        string[] valori = item.Split('h');
                        foreach (string s in valori)
                        {
                            if (!String.IsNullOrEmpty(s))
                            {
                                newMisure[cont] = s.Trim(' ', '.');
                                cont++;
                            }
                        }
                    }
                }

                misure = newMisure;
            }
            return misure;
        }

        /// <summary>
        /// Handles labelled sizes such as 'L=610 H=1995 P=940'. Tokens are split on spaces and each
        /// is split on '='. A token containing 'H' fills slot 2, one containing 'L' fills slot 0,
        /// and any other token fills slot 1, so the example gives L=610, P=940, H=1995. 'H' is
        /// tested first, so a token holding both letters counts as height. A later token for the
        /// same slot overwrites an earlier one. A token without '=', including the empty token from
        /// two adjacent spaces, makes valori[1] throw.
        /// </summary>
        private string[] GetMisure2(string value)
        {
            string[] misure = new String[] { "0", "0", "0" };

            if (!String.IsNullOrEmpty(value))
            {
                value = value.Replace("mm", "");
                value = value.TrimEnd(' ');
                misure = value.Split(' ');

                string[] newMisure = new string[3];
                int cont = 0;
                foreach (string item in misure)
                {
                    if (item.Contains("H"))
                    {
                        string[] valori = item.Split('=');
                        newMisure[2] = valori[1];
                    }
                    else if (item.Contains("L"))
                    {
                        string[] valori = item.Split('=');
                        newMisure[0] = valori[1];
                    }
                    else
                    {
                        string[] valori = item.Split('=');
                        newMisure[1] = valori[1];
                    }
                    cont++;
                }
                misure = newMisure;
            }
            return misure;
        }

        /// <summary>
        /// Fallback for plain 'LxPxH' text, returned exactly as split. GetMeasure reads only the
        /// first three parts, and any missing part becomes 0.
        /// </summary>
        private string[] GetMisure3(string value)
        {
            string[] misure = new String[] { "0", "0", "0" };

            if (!String.IsNullOrEmpty(value))
            {
                value = value.Replace("mm", "");
                value = value.TrimEnd(' ');
                misure = value.Split('x');
            }
            return misure;
        }

        /// <summary>
        /// Creates or updates one article per distinct code across all product tables. A new
        /// article gets a fresh Id, the brand, the supplier, model, drawing and picture file names,
        /// dimensions and weight, and is queued in de.Articolo.Lista. A stored article is updated
        /// in memory and queued only when a compared field changed. Rows marked 'VERO' in
        /// fuoriproduzione are never created, while a stored article with that mark is set to
        /// Cancellato. Row errors are logged and counted; an error before the row loop ends the
        /// step with a single warning.
        /// </summary>
        internal int CreateArticleList(DataSet dataSet, IQuoteContext db)
        {
            int warnings = 0;

            try
            {

                // Stored articles of the current brand, keyed by upper-case code so lookups ignore
                // case. Two stored codes that differ only in case make ToDictionary throw, which
                // lands in the outer catch. With AsNoTracking, the context does not track the
                // edits made later to these instances.
                var articoli_db = db.Articoli.Include(b => b.RifBrand).Include(b => b.RifFornitore).Where(a => a.RifBrand.Id == de.Brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice.ToUpper(), a => a);
                // The supplier is matched by comparing Ragionesociale with the upper-cased brand
                // description. A new supplier record with a fresh Id is built when none matches.
                string NomeFornitore = de.Brand.Descrizione.ToUpper();
                Anagrafica forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore).FirstOrDefault();
                if (forn == null)
                    forn = new Anagrafica()
                    {
                        Ragionesociale = NomeFornitore,
                        Id = Guid.NewGuid(),
                        Type = TipoAnagrafica.Fornitore
                    };
                // The supplier is added to de.Anagrafica.Lista at most once per Id, whether it was
                // found or just created, so calling this again on the same de does not add it
                // twice.
                if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null)
                    de.Anagrafica.Lista.Add(forn);
                //insert or update in file temp
                foreach (DataTable dataTable in dataSet.Tables)
                {
                    // CATEGORIE holds the category list read by CreateNavigationList. Every other
                    // table is a product table and must provide CODICE, fuoriproduzione, modello,
                    // dwg, slide, dimensioni and pesonetto; a missing column throws inside the row
                    // try and becomes a warning.
                    if ((string.Equals(dataTable.TableName, "CATEGORIE", System.StringComparison.OrdinalIgnoreCase)))
                    {
                        continue;
                    }                    

                    foreach (DataRow row in dataTable.Rows)
                    {
                        try
                        {       
                            // An empty code is skipped silently. A null code passes this check,
                            // then throws on ToUpper and is logged as a row warning.
                            string codice = row.Field<string>("CODICE");
                            if (codice == "")
                                continue;

                            // A code already queued in this run is skipped, so when the same code
                            // appears in several tables only the first row counts. This comparison
                            // is case-sensitive, unlike the dictionary lookup below.
                            if (de.Articolo.Lista.Any(a => a.Codice == codice))
                                continue;

                            Articolo art = null;
                            // TryGetValue leaves art null when no stored article has this code,
                            // which selects the create branch.
                            articoli_db.TryGetValue(codice.ToUpper(), out art);
                            if (art == null)
                            {
                                //crea articolo
                                Articolo newArt = new Articolo()
                                {
                                    Id = Guid.NewGuid(),
                                    RifBrand = de.Brand,
                                    RifFornitore = forn
                                };

                                //prendo il codice e non un campo di tabella perche 
                                //immagino che questo campo viene riferito in altre tavole
                                newArt.Codice = codice;

                                // A discontinued row is dropped before the new article is queued,
                                // and the Id and code assigned above are discarded with it. A null
                                // fuoriproduzione cell throws on Equals and is counted as a row
                                // warning.
                                bool fuoriProduzione = row.Field<string>("fuoriproduzione").Equals("VERO", StringComparison.OrdinalIgnoreCase);
                                if (fuoriProduzione)
                                    continue; //questi articoli non li devo inserire

                                newArt.Modello = row.Field<string>("modello");
                                string dwg = row.Field<string>("dwg");
                                if (!String.IsNullOrWhiteSpace(dwg))
                                {
                                    // A drawing name containing '-2R' or '-3R' loses its last
                                    // three characters before '.dwg' is appended, so 'ABC-2R'
                                    // becomes 'ABC.dwg', the same name that 'ABC' gets.
                                    if (dwg.Contains("-2R"))
                                        newArt.Filedwg = $"{dwg.Substring(0, dwg.Length - 3)}.dwg";
                                    else if (dwg.Contains("-3R"))
                                        newArt.Filedwg = $"{dwg.Substring(0, dwg.Length - 3)}.dwg";
                                    else
                                        newArt.Filedwg = $"{dwg}.dwg";
                                }
                                // The picture name is the slide value with '.jpg' appended; an
                                // empty slide leaves Filephoto unset.
                                string img = row.Field<string>("slide");
                                if (!String.IsNullOrEmpty(img))
                                    newArt.Filephoto = $"{img}.jpg";

                                // GetMeasure does not throw and returns 0 for any dimension it
                                // cannot read.
                                Dictionary<string, Double> misure = GetMeasure(row.Field<string>("dimensioni"));
                                newArt.Altezza = misure["H"];
                                newArt.Larghezza = misure["L"];
                                newArt.Profondita = misure["P"];
                                // The weight is converted with StringToDouble, the same helper
                                // used for prices and connection values.
                                newArt.Peso = StringToDouble(row.Field<string>("pesonetto"));

                                // New articles carry the brand's LastUpdateVersion, the stamp
                                // every record queued by this class receives.
                                newArt.LastUpdateVersion = de.Brand.LastUpdateVersion;
                                de.Articolo.Lista.Add(newArt);
                                continue;
                            }
                            else
                            {
                                // Each comparison is made before the assignment and OR-ed into
                                // modified. The flag thus records whether model, status, drawing,
                                // picture, dimensions, weight or supplier differ from the stored
                                // values.
                                bool modified = false;
                                art.Codice = art.Codice = codice;
                                modified |= art.Modello != row.Field<string>("modello");
                                art.Modello = row.Field<string>("modello");
                                // The discontinued mark works both ways: 'VERO', compared
                                // case-insensitively, sets Cancellato, and any other value
                                // restores Attivo. A product that returns to the catalogue is
                                // therefore reactivated.
                                bool fuoriProduzione = row.Field<string>("fuoriproduzione").Equals("VERO", StringComparison.OrdinalIgnoreCase);
                                if (fuoriProduzione)
                                {
                                    modified |= art.Status != Stato.Cancellato;
                                    art.Status = Stato.Cancellato;
                                }
                                else
                                {
                                    modified |= art.Status != Stato.Attivo;
                                    art.Status = Stato.Attivo;
                                }
                                string dataOra = row.Field<string>("modello");
                                string dwg = row.Field<string>("dwg");
                                // A blank dwg or slide leaves the stored file name as it is
                                // instead of clearing it.
                                if (!String.IsNullOrWhiteSpace(dwg))
                                {
                                    string valoreDwg;
                                    if (dwg.Contains("-2R"))
                                        valoreDwg = $"{dwg.Substring(0, dwg.Length - 3)}.dwg";
                                    else if (dwg.Contains("-3R"))
                                        valoreDwg = $"{dwg.Substring(0, dwg.Length - 3)}.dwg";
                                    else
                                        valoreDwg = $"{dwg}.dwg";
                                    modified |= art.Filedwg != valoreDwg;
                                    art.Filedwg = valoreDwg;
                                }
                                string img = row.Field<string>("slide");
                                if (!String.IsNullOrEmpty(img))
                                {
                                    string valoreImg = $"{img}.jpg";
                                    modified |= art.Filephoto != valoreImg;
                                    art.Filephoto = valoreImg;
                                }
                                Dictionary<string, Double> misure = GetMeasure(row.Field<string>("dimensioni"));
                                // Dimensions are compared as doubles. A size that GetMeasure could
                                // not read becomes 0 and overwrites the stored value.
                                modified |= art.Altezza != misure["H"];
                                art.Altezza = misure["H"];
                                modified |= art.Larghezza != misure["L"];
                                art.Larghezza = misure["L"];
                                modified |= art.Profondita != misure["P"];
                                art.Profondita = misure["P"];
                                var peso = StringToDouble(row.Field<string>("pesonetto"));
                                modified |= art.Peso != peso;
                                art.Peso = peso;
                                // The supplier is compared by Id with forn, the single supplier
                                // resolved before the loop, and then reassigned. RifFornitore is
                                // available here because the stored-article query includes it.
                                modified |= art.RifFornitore.Id != forn.Id;
                                art.RifFornitore = forn;
                                // Unchanged articles are not queued, so only changed ones receive
                                // the new LastUpdateVersion.
                                if (modified)
                                {
                                    art.LastUpdateVersion = de.Brand.LastUpdateVersion;
                                    de.Articolo.Lista.Add(art);
                                }
                            }
                        }
                        catch (Exception exRow)
                        {
                            // The process name joins table name and code without a separator;
                            // table 'T1' and code 'A100' give 'CreateArticleList: T1A100'.
                            DataExchangeWriteLog log = new DataExchangeWriteLog
                            {
                                ProcessName = "CreateArticleList: " + dataTable.TableName + row.Field<string>("CODICE"),
                                ErrorID = 5238,
                                ErrorMessage = exRow.Message
                            };
                            log.WriteToLog();
                            warnings++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only when something outside the row loop fails, such as the
                // stored-article query, the supplier lookup or a duplicate key in ToDictionary.
                // The remaining tables are not processed.
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = "CreateArticleList: " + de.Brand.Descrizione,
                    ErrorID = 5237,
                    ErrorMessage = ex.Message
                };
                log.WriteToLog();
                warnings++;
            };

            // Any number of warnings collapses to 2; no warnings returns 0.
            return warnings > 0 ? 2 : warnings;     
        }

        /// <summary>
        /// Maps the suffix of the description columns to the short language codes matched against
        /// Lingua.DescrizioneBreve. The empty key stands for the unsuffixed DESCRBRV and DESCRLNG
        /// columns, used for it-IT. The UK columns are written for EN, en-US and en-GB, so one
        /// English text produces three description records. InserisciRamo walks the same map to
        /// name branches in every language.
        /// </summary>
        Dictionary<string, List<string>> lingueAli = new Dictionary<string, List<string>>
        {
            { "UK", new List<string>{ "EN", "en-US", "en-GB" } },
            { "", new List<string>{ "it-IT" } },
            { "D", new List<string>{ "de-DE" } },
            { "F", new List<string>{ "fr-FR" } },
            { "E", new List<string>{ "es-ES" } }
        };
        

        /// <summary>
        /// Creates or updates, for every product row and every language code in lingueAli, the
        /// article's short and long description and its technical-sheet name. New descriptions are
        /// queued whenever the row has any text; stored ones only when a field or the status
        /// changed. Rows of one article form a run within each table. When the code changes, stored
        /// descriptions of the previous article that have a short text in a language not seen in
        /// the run are marked Cancellato and queued, and after its last row each table's final
        /// article gets the same check.
        /// </summary>
        internal int CreateDescriptionList(DataSet dataSet, IQuoteContext db)
        {
            int warnings = 0;

            try
            {
                // Same brand dictionary as in CreateArticleList. Articles queued in this run are
                // searched first, case-insensitively, in de.Articolo.Lista.
                var articoli_db = db.Articoli.Include(b => b.RifBrand).Include(b => b.RifFornitore).Where(a => a.RifBrand.Id == de.Brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice.ToUpper(), a => a);
                foreach (DataTable dataTable in dataSet.Tables)
                {                    
                    if ((string.Equals(dataTable.TableName, "CATEGORIE", System.StringComparison.OrdinalIgnoreCase)))
                    {

                        continue;
                    }

                    // ArtCorr is the article of the current run and lingueArtCorr holds the
                    // language Ids that received text for it; both start empty in every table.
                    Articolo ArtCorr = null;
                    Articolo art = null;
                    List<Guid> lingueArtCorr = new List<Guid>();

                    foreach (DataRow row in dataTable.Rows)
                    {
                        try
                        {                            
                            string codice = row.Field<string>("CODICE");
                           
                            Articolo art_noInclude = de.Articolo.Lista.Where(a => a.Codice.Equals(codice, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                            if (art_noInclude == null)
                            {
                                // A code found in neither place throws, and the row catch counts
                                // it without writing a log entry.
                                articoli_db.TryGetValue(codice.ToUpper(), out art_noInclude);
                                if (art_noInclude == null)
                                    throw new Exception($"Article with code {codice} not found");
                            }

                            // From here, a change of article closes the previous run. This relies
                            // on the rows of one article being adjacent: a code that reappears
                            // later starts a new run with an empty language list.
                            art = art_noInclude;

                            //ho cambiato articolo mi devo salvare le lingue presenti in entities
                            if (ArtCorr != null && ArtCorr != art)
                            {
                                //controllo che in database ce ne siano di piu'
                                //che siano diverse da quelle presenti in lingue Art
                                List<ArticoloDescrizione> ArticoloLingue = db.ArticoliDescrizione.Include(a => a.RifLanguage)
                                                                                                    .Include(a => a.RifArticolo)
                                                                                                    .Where(a => a.RifArticolo.Id == ArtCorr.Id && !String.IsNullOrEmpty(a.DescrizBreve))
                                                                                                    .AsNoTracking().ToList();
                                // Only stored descriptions with a non-empty DescrizBreve are
                                // considered, so a stored record holding just a long text is never
                                // cancelled by this check.
                                foreach (ArticoloDescrizione ArtLng in ArticoloLingue)
                                {
                                    //aggiungo solo se non è mai presente
                                    if (!lingueArtCorr.Contains(ArtLng.RifLanguage.Id))
                                    {
                                        ArtLng.LastUpdateVersion = de.Brand.LastUpdateVersion;
                                        ArtLng.Status = Stato.Cancellato;
                                        de.ArticoloDescrizione.Lista.Add(ArtLng);
                                    }
                                }
                                ArtCorr = art;
                                lingueArtCorr.Clear();
                            }

                            // The first resolved row of a table starts the first run without any
                            // cleanup.
                            if (ArtCorr == null)
                                ArtCorr = art;
                            bool modified = false;

                            foreach (var lng in lingueAli)
                            {
                                foreach (var code in lng.Value)
                                {
                                    // modified is reset for each language code, so changes are
                                    // judged per description record.
                                    modified = false;
                                    //cerco la lingua in entities
                                    Lingua Lingua = de.Lingua.Lista.Where(l => l.DescrizioneBreve == code).FirstOrDefault();

                                    // Lingua is the record whose DescrizioneBreve equals the code.
                                    // The stored description is read by article Id and language Id
                                    // with AsNoTracking, so an edited instance matters only when
                                    // it is queued in de.ArticoloDescrizione.Lista.
                                    ArticoloDescrizione ArtLng = db.ArticoliDescrizione.AsNoTracking()
                                        .Include(r => r.RifArticolo).Include(r => r.RifLanguage).Where(p => p.RifArticolo.Id == art.Id && p.RifLanguage.Id == Lingua.Id).FirstOrDefault();


                                    //check empty string
                                    var descrBrv = "DESCRBRV" + lng.Key;
                                    // Column names are built from the lingueAli key: key 'D' reads
                                    // DESCRBRVD and DESCRLNGD, and the empty key reads DESCRBRV
                                    // and DESCRLNG.
                                    var descrLng = "DESCRLNG" + lng.Key;

                                    if (ArtLng == null)
                                    {
                                        // A description is created only when the short text, the
                                        // long text or schedatecn has content. schedatecn carries
                                        // no language suffix, so the same technical sheet is
                                        // written in every language.
                                        if (String.IsNullOrWhiteSpace(row.Field<string>(descrBrv)) &&
                                            String.IsNullOrWhiteSpace(row.Field<string>(descrLng)) && String.IsNullOrWhiteSpace(row.Field<string>("schedatecn")))
                                            continue;//inserisco solo se c'è la descrizione
                                        //Create
                                        ArtLng = new ArticoloDescrizione()
                                        {
                                            Id = Guid.NewGuid(),
                                            RifArticolo = art,
                                            RifLanguage = Lingua
                                        };
                                        ArtLng.DescrizBreve = row.Field<string>(descrBrv);
                                        ArtLng.DescrizCompleta = row.Field<string>(descrLng);

                                        if (!String.IsNullOrWhiteSpace(row.Field<string>("schedatecn")))
                                        {
                                            string link = row.Field<string>("schedatecn");
                                            // A multi-line cell holds several links. The first
                                            // line containing the first marker string is chosen;
                                            // if that marker is absent, the first line containing
                                            // the second one is chosen; with neither marker the
                                            // whole text is kept.
                                            string[] arrSchede = link.Split('\n');
                                            if (arrSchede.Length > 1)
                                            {
                                                if (link.Contains("TECDOC"))
                                                    link = arrSchede.FirstOrDefault(a => a.Contains("TECDOC"));
                                                else if (link.Contains("DEPLNT"))
                                                    link = arrSchede.FirstOrDefault(a => a.Contains("DEPLNT"));
                                            }

                                            if (!String.IsNullOrEmpty(link))
                                            {
                                                // Only the text between the first '>' and the next
                                                // '<' is kept, so '<a href=x>SHEET.pdf</a>' becomes
                                                // 'SHEET.pdf'. Text without angle brackets is kept
                                                // whole.
                                                int inizio = link.IndexOf('>');
                                                if (inizio != -1)
                                                    link = link.Substring(inizio + 1);
                                                int fine = link.IndexOf('<');
                                                if (fine != -1)
                                                    link = link.Substring(0, fine);

                                                ArtLng.Filetechnics = link;
                                            }
                                        }
                                        // Dataupdate is set in UTC. A new description is queued
                                        // whichever of its three fields are filled.
                                        ArtLng.Dataupdate = DateTime.UtcNow;
                                        ArtLng.LastUpdateVersion = de.Brand.LastUpdateVersion;
                                        de.ArticoloDescrizione.Lista.Add(ArtLng);

                                        // The language counts as present for this article only
                                        // when one of the three fields has text; only present
                                        // languages are spared by the end-of-run cancellation.
                                        if ((!String.IsNullOrWhiteSpace(ArtLng.DescrizBreve) || !String.IsNullOrWhiteSpace(ArtLng.DescrizCompleta)) || !String.IsNullOrWhiteSpace(ArtLng.Filetechnics))
                                            lingueArtCorr.Add(Lingua.Id);
                                    }
                                    else
                                    {
                                        // Short and long texts are overwritten with the row values
                                        // even when blank. The != comparison is ordinal and
                                        // case-sensitive.
                                        modified |= ArtLng.DescrizBreve != row.Field<string>(descrBrv);
                                        ArtLng.DescrizBreve = row.Field<string>(descrBrv);
                                        modified |= ArtLng.DescrizCompleta != row.Field<string>(descrLng);
                                        ArtLng.DescrizCompleta = row.Field<string>(descrLng);

                                        // The timestamp is refreshed on every row but does not by
                                        // itself mark the record as modified.
                                        ArtLng.Dataupdate = DateTime.UtcNow;

                                        // A missing schedatecn column throws inside this try and
                                        // is swallowed, leaving Filetechnics and modified
                                        // unchanged.
                                        try
                                        {
                                            string link = row.Field<string>("schedatecn");
                                            if (!String.IsNullOrWhiteSpace(link))
                                            {
                                                string[] arrSchede = link.Split('\n');
                                                if (arrSchede.Length > 1)
                                                {
                                                    if (link.Contains("TECDOC"))
                                                        link = arrSchede.FirstOrDefault(a => a.Contains("TECDOC"));
                                                    else if (link.Contains("DEPLNT"))
                                                        link = arrSchede.FirstOrDefault(a => a.Contains("DEPLNT"));
                                                }

                                                int inizio = link.IndexOf('>');
                                                if (inizio != -1)
                                                    link = link.Substring(inizio + 1);
                                                int fine = link.IndexOf('<');
                                                if (fine != -1)
                                                    link = link.Substring(0, fine);
                                            }
                                            // A stored link that is null counts as different from
                                            // the link in the row.
                                            modified |= !String.Equals(ArtLng.Filetechnics, link, StringComparison.OrdinalIgnoreCase);
                                            ArtLng.Filetechnics = link;
                                        }
                                        catch (Exception) { }

                                        // When all three fields are blank, modified is forced to
                                        // true so the record is queued even if the row matched the
                                        // stored values.
                                        if (String.IsNullOrWhiteSpace(ArtLng.DescrizBreve) && String.IsNullOrWhiteSpace(ArtLng.DescrizCompleta) && String.IsNullOrWhiteSpace(ArtLng.Filetechnics))
                                        {
                                            ArtLng.Status = Stato.Cancellato;
                                            modified = true;
                                        }
                                        // The description then takes the article's status, and any
                                        // difference counts as a change.
                                        modified |= ArtLng.Status != art.Status;
                                        ArtLng.Status = art.Status;

                                        if (modified)
                                        {
                                            ArtLng.LastUpdateVersion = de.Brand.LastUpdateVersion;
                                            de.ArticoloDescrizione.Lista.Add(ArtLng);
                                        }

                                        // Each language is recorded once per run so that the
                                        // cleanup at the next code change skips it.
                                        if ((!String.IsNullOrWhiteSpace(ArtLng.DescrizBreve) || !String.IsNullOrWhiteSpace(ArtLng.DescrizCompleta) || !String.IsNullOrWhiteSpace(ArtLng.Filetechnics))
                                            && !lingueArtCorr.Contains(Lingua.Id))
                                            lingueArtCorr.Add(Lingua.Id);
                                    }
                                }
                                continue;
                            }
                        }
                        catch (Exception)
                        {
                            warnings++;
                        }
                    }
                    // After the table's last row, the final run's article gets the same
                    // cancellation check as on a code change, using the languages collected for
                    // it.
                    if (ArtCorr != null)
                    {
                        foreach (ArticoloDescrizione ArtLng in db.ArticoliDescrizione.Include(a => a.RifLanguage).Include(a => a.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id && !String.IsNullOrEmpty(a.DescrizBreve)).AsNoTracking().ToList())
                        {
                            if (!lingueArtCorr.Contains(ArtLng.RifLanguage.Id))
                            {
                                ArtLng.LastUpdateVersion = de.Brand.LastUpdateVersion;
                                ArtLng.Status = Stato.Cancellato;
                                de.ArticoloDescrizione.Lista.Add(ArtLng);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Only failures outside the row loop reach here, such as building the dictionary;
                // no log entry is written.
                warnings++;
            }

            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Links each product to its accessories. A product row's Accessori cell reads
        /// 'TABLE\FAMILY': the named table of the same DataSet is filtered for rows whose Famiglia,
        /// or failing that Slide, contains FAMILY, and each matching row's Codice is an accessory.
        /// Missing links are created as Attivo, and stored ones follow the product's status. Rows
        /// of one product form a run, and on a product change the previous product's stored links
        /// not met in its run are set to Cancellato and queued.
        /// </summary>
        internal int CreateAccessoriesList(DataSet dataSet, IQuoteContext db)
        {
            int warnings = 0;

            try
            {
                var articoli_db = db.Articoli.Include(b => b.RifBrand).Include(b => b.RifFornitore).Where(a => a.RifBrand.Id == de.Brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice.ToUpper(), a => a);

                foreach (DataTable dataTable in dataSet.Tables)
                {                    
                    if ((string.Equals(dataTable.TableName, "CATEGORIE", System.StringComparison.OrdinalIgnoreCase)))
                    {


                        continue;
                    }

                    // For two specific brand descriptions, compared case-insensitively, one table
                    // name each is left out of the accessory import.
                    if (de.Brand.Descrizione.Equals("olis", StringComparison.OrdinalIgnoreCase))
                    {
                        //l'inconsistenza ISO-DIP OLIS non deve essere importata
                        if (dataTable.TableName.Equals("OLSACC", StringComparison.OrdinalIgnoreCase))
                            continue;
                    }
                    else if (de.Brand.Descrizione.Equals("baron", StringComparison.OrdinalIgnoreCase))
                    {
                        if (dataTable.TableName.Equals("Accessori", StringComparison.OrdinalIgnoreCase))
                            continue;
                    }

                    // lingueArtCorr collects accessory link Ids here, not language Ids, for the
                    // product of the current run.
                    List<Guid> lingueArtCorr = new List<Guid>();
                    Articolo ArtCorr = null;
                    Articolo ArtPadre = null;
                    foreach (DataRow row in dataTable.Rows)
                    {
                        string Acc = "";
                        try
                        {

                            string listaValori = row.Field<string>("Accessori");

                            //Serve per intercettare le righe vuote nel file
                            if (String.IsNullOrWhiteSpace(listaValori))
                                continue;

                            // Text before the first backslash names the accessory table and text
                            // after it the family. A cell without a backslash is a continuation
                            // line and is skipped, as is an empty family. Extra backslashes are
                            // ignored because only the first two parts are read.
                            string[] somethingFamily = listaValori.Split('\\');
                            string TableKey_lst = "";
                            string FamilyKey_lst = "";

                            //devo scartare le sotto righe dei valori degli accessori senza chiave \famiglia 
                            if (somethingFamily.Length == 1)
                                continue;

                            TableKey_lst = somethingFamily[0];
                            FamilyKey_lst = somethingFamily[1];

                            if (String.IsNullOrWhiteSpace(FamilyKey_lst))
                                continue;

                            string Code = row.Field<string>("Codice");

                            // The product lookup in de.Articolo.Lista is case-sensitive and the
                            // fallback dictionary is not. An unknown product is logged and its row
                            // skipped without adding a warning.
                            ArtPadre = de.Articolo.Lista.Where(a => a.Codice.Equals(Code)).FirstOrDefault();
                            if (ArtPadre == null)
                            {

                                articoli_db.TryGetValue(Code.ToUpper(), out ArtPadre);
                                if (ArtPadre == null)
                                {
                                    DataExchangeWriteLog log = new DataExchangeWriteLog { ProcessName = $"Cannot find Product with code {Code}",
                                                                                          RowNumber = 0,
                                                                                          ErrorMessage = "" };
                                    log.WriteToLog();
                                    continue;
                                }
                            }

                            //faccio la lettura del dataset dby
                            DataTable dt_map = dataSet.Tables[TableKey_lst];
                            DataRow[] foundRows;
                            // Single quotes are doubled because the family is embedded in a
                            // DataTable filter literal; family O'X becomes LIKE '%O''X%'.
                            string filtroFamiglia = FamilyKey_lst.Replace("'", "''");

                            try
                            {
                                // Select throws when the table has no Famiglia column, and the
                                // filter is then retried on Slide; if that also fails, the
                                // exception goes to the row catch. A table name missing from the
                                // DataSet leaves dt_map null, which fails both attempts the same
                                // way.
                                foundRows = dt_map.Select($"Famiglia like '%{filtroFamiglia}%'");
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    foundRows = dt_map.Select($"Slide like '%{filtroFamiglia}%'");
                                }
                                catch
                                {
                                    throw;
                                }
                            }

                            //ho cambiato articolo mi devo salvare le lingue presenti in entities
                            if (ArtCorr != null && ArtCorr != ArtPadre)
                            {
                                //controllo che in database ce ne siano di piu'
                                //che siano diverse da quelle presenti in lingue Art
                                List< ArticoloLegameAccessorio> ArticoloLabegmoeAccessori = db.ArticoliLegamiAccessori.Include(a => a.RifAccessorio).Include(a => a.RifArticolo).Where(a => a.RifArticolo.Id == ArtCorr.Id).AsNoTracking().ToList();
                                // Stored links of the previous product whose Id was not met in its
                                // run are set to Cancellato and queued, after which the run
                                // restarts for the new product.
                                foreach (ArticoloLegameAccessorio ArtLng in ArticoloLabegmoeAccessori)
                                    if (!lingueArtCorr.Contains(ArtLng.Id))
                                    {
                                        ArtLng.Status = Stato.Cancellato;
                                        de.ArticoloLegameAccessorio.Lista.Add(ArtLng);
                                    }

                                ArtCorr = ArtPadre;
                                lingueArtCorr.Clear();
                            }

                            if (ArtCorr == null)
                            {
                                ArtCorr = ArtPadre;
                            }

                            // Each matching row of the accessory table yields one accessory; a
                            // code found in neither lookup is logged and skipped.
                            foreach (DataRow dr in foundRows)
                            {
                                bool modified = false;
                                Acc = dr.Field<string>("Codice");

                                //O devo recuperare l'articolo da DB, oppure da entities
                                Articolo ArtAccessorio = de.Articolo.Lista.Where(a => a.Codice.Equals(Acc)).FirstOrDefault();
                                if (ArtAccessorio == null)
                                {
                                    articoli_db.TryGetValue(Acc.ToUpper(), out ArtAccessorio);
                                    if (ArtAccessorio == null)
                                    {
                                        DataExchangeWriteLog log = new DataExchangeWriteLog
                                        {
                                            ProcessName = $"Cannot find Accessori with code {Acc}",
                                            RowNumber = 0,
                                            ErrorMessage = ""
                                        };
                                        log.WriteToLog();

                                        continue;
                                    }
                                }

                                // The stored link is looked up by product Id and accessory Id
                                // together. A new link starts as Attivo whatever the product's
                                // status.
                                ArticoloLegameAccessorio AccessorioBD = (db.ArticoliLegamiAccessori.Include(a => a.RifAccessorio).Include(a => a.RifArticolo).Where(p => p.RifArticolo.Id == ArtPadre.Id && p.RifAccessorio.Id == ArtAccessorio.Id).AsNoTracking()).FirstOrDefault();


                                if (AccessorioBD == null)
                                {
                                    //Insert
                                    AccessorioBD = new ArticoloLegameAccessorio()
                                    {
                                        Id = Guid.NewGuid(),
                                        RifAccessorio = ArtAccessorio,
                                        RifArticolo = ArtPadre,
                                        Dataupdate = DateTime.UtcNow,
                                        Status = Stato.Attivo
                                    };
                                    AccessorioBD.LastUpdateVersion = de.Brand.LastUpdateVersion;
                                    de.ArticoloLegameAccessorio.Lista.Add(AccessorioBD);
                                }
                                else
                                {
                                    // An existing link takes the product's status. Dataupdate is
                                    // refreshed every time, but only a status change queues the
                                    // record.
                                    modified |= AccessorioBD.Status != ArtPadre.Status;
                                    AccessorioBD.Status = ArtPadre.Status;
                                    AccessorioBD.Dataupdate = DateTime.UtcNow;
                                    if (modified)
                                    {
                                        AccessorioBD.LastUpdateVersion = de.Brand.LastUpdateVersion;
                                        de.ArticoloLegameAccessorio.Lista.Add(AccessorioBD);
                                    }
                                }
                                // New and existing link Ids are both recorded, so links present in
                                // the file survive the cleanup at the next product change.
                                lingueArtCorr.Add(AccessorioBD.Id);
                            }

                            continue;
                        }
                        catch (Exception)
                        {
                            // Row failures, such as an unknown accessory table or a filter error,
                            // only add a warning.
                            warnings++;
                        }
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
        /// Imports the utility connections of each product from its Attacchi text. For each row
        /// with a non-empty Attacchi cell, GetConnectionInfo splits the text into connection tokens
        /// with their key/value pairs, and ImportConnectionData turns each token into an
        /// AllacciamentoArticolo with property instances. When ThreadID has a value, log entries
        /// are written twice, once tagged with it and once untagged, and the method closes with an
        /// END entry.
        /// </summary>
        internal int CreateConnectionList(DataSet dataSet, IQuoteContext db, Guid? ThreadID)
        {
            // Without de.Brand or db nothing can be resolved, so the start, error and end entries
            // are logged, in both forms, and 2 is returned before any work.
            if (de.Brand == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID, null) { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******", parameters = "" + ((de.Brand?.Descrizione == null) ? "NULL" : de.Brand.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog(ThreadID, null) { ProcessName = "CreateConnectionTable", ErrorID = 4308, ErrorMessage = "Brand is null: " + (de.Brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog(ThreadID, null) { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******", parameters = "" + ((de.Brand?.Descrizione == null) ? "NULL" : de.Brand.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "CreateConnectionTable", ErrorID = 4308, ErrorMessage = "Brand is null: " + (de.Brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString() }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();
                return 2;
            }
            int warnings = 0;

            try
            {
                new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** START ***** CreaateConnectionTable Params: {"products"}, {de.Brand.Descrizione}");

                if (de.Brand == null)
                {
                    DataExchangeWriteLog log = new DataExchangeWriteLog
                    {
                        ProcessName = "SearchBrand",
                        RowNumber = -1,
                        ErrorMessage = $"No brand found with name: {de.Brand.Descrizione}"
                    };
                    log.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreaateConnectionTable");
                }

                // Both loaders run before the row loop. GetListaProprietaAllacciamento later reads
                // de.Allacciamento.Lista, de.ProprietaTipoAllacciamento.Lista and
                // de.Proprieta.Lista.
                LoadTipiAllacciamento(db);
                LoadAllacciamenti(db);
                var listaArticoli_db = db.Articoli.Where(a => a.RifBrand.Id == de.Brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice.ToUpper(), a => a);
                // Connections are keyed by Codice exactly as stored, so lookups such as 'ELE1' or
                // 'GAS' are case-sensitive; a duplicate code makes ToDictionary throw into the
                // outer catch.
                var listaAllacciamenti_db = db.Allacciamenti.AsNoTracking().ToDictionary(a => a.Codice, a => a);

                List<String> usedColumnNames = new List<string>();
                foreach (DataTable dataTable in dataSet.Tables)
                {                    
                    if ((string.Equals(dataTable.TableName, "CATEGORIE", System.StringComparison.OrdinalIgnoreCase)))
                    {
                        continue;
                    }

                    foreach (DataRow row in dataTable.Rows)
                    {
                        try
                        {
                            //recupero i dati del articolo dall'entity
                            string codiceArticolo = row.Field<string>("Codice");
                            // The parent article is searched case-sensitively among queued
                            // articles, then case-insensitively among stored ones. An unknown code
                            // throws and is logged as a row warning.
                            Articolo ArtPadre = de.Articolo.Lista.FirstOrDefault(a => a.Codice.Equals(codiceArticolo));
                            if (ArtPadre == null)
                            {
                                listaArticoli_db.TryGetValue(codiceArticolo.ToUpper(), out ArtPadre);
                                if (ArtPadre == null)
                                    throw new Exception($"Error find article with Codice = '{codiceArticolo}' AND RifBrand_Id = '{de.Brand.Id}'");
                            }

                            // DataRow column lookup by name ignores case, so 'Attacchi' here is
                            // the same column that GetConnectionInfo reads as 'attacchi'.
                            if (!String.IsNullOrEmpty(row.Field<string>("Attacchi")))
                            {
                                Dictionary<string, Dictionary<string, string>> collegamenti = GetConnectionInfo(row);

                                foreach (KeyValuePair<string, Dictionary<string, string>> coppia in collegamenti)
                                {                                    
                                    // warnings is passed by reference, so failures counted inside
                                    // ImportConnectionData and its helpers add to this method's
                                    // total.
                                    ImportConnectionData(coppia.Value, coppia.Key, listaAllacciamenti_db, ArtPadre, db, ref warnings);
                                }                                
                            }
                        }
                        catch (Exception ex)
                        {
                            if (ThreadID.HasValue)
                                new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Import products connections", ErrorID = 5163, ErrorMessage = ex.Message }.WriteToLog();
                            new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5163, ErrorMessage = ex.Message }.WriteToLog();
                            warnings++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ThreadID.HasValue)
                    new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Import products connections", ErrorID = 5180, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5180, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
            }
            if(ThreadID.HasValue)
                new DataExchangeWriteLog(ThreadID, null) { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }.WriteToLog();
            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Splits the Attacchi text into one property dictionary per connection token found. Each
        /// token, such as 'AL,' or 'AF,', starts a segment that runs to the nearest later token or
        /// to the end; the token is removed and the rest is read as comma-separated key=value
        /// pairs. For example 'AL,V=400 3N,KW=5,AF,%%c=1/2' yields 'AL,' with V='400 3N' and
        /// KW='5', and 'AF,' with %%c='1/2'. Only the first occurrence of each token is used, and a
        /// failure outside the pair loop returns an empty dictionary.
        /// </summary>
        internal Dictionary<string, Dictionary<string, string>> GetConnectionInfo(DataRow prod)
        {
            Dictionary<string, Dictionary<string, string>> latestProp = new Dictionary<string, Dictionary<string, string>>();
            try
            {
                // The tokens include their trailing comma, so 'AL,' does not match inside 'AL1PH,'
                // and 'SC,' does not match inside 'SCH1PH,'.
                string[] tipiConnessioni = new string[] { "AL,", "G,", "SC,", "AF,", "AC,", "PE1PH,", "PE3PH,", "SCH1PH,", "AL1PH,", "AL3PH," };

                string attacco = prod.Field<string>("attacchi");
                foreach (string tipoConnessione in tipiConnessioni)
                {
                    //vedo se nella stringa della connessione trovo il tipo connessione                   
                    int pos = attacco.IndexOf(tipoConnessione);
                    int posFine = pos;
                    string connessione = "";

                    if (pos == -1)
                        continue;
                    else
                    {                        
                        //cerco il tipo successivo
                        foreach (string tipoConnessione2 in tipiConnessioni)
                        {
                            if (tipoConnessione2 == tipoConnessione)
                                continue;

                            // The search starts at this token's position and the smallest later
                            // position found wins, so the segment ends where the next token
                            // begins.
                            int pos2 = attacco.IndexOf(tipoConnessione2, pos);
                            if (pos2 != -1 && (posFine == pos || pos2 > pos && pos2 < posFine))
                                posFine = pos2;
                        }

                        if (posFine != pos)
                            connessione = attacco.Substring(pos, posFine - pos).Replace(tipoConnessione, "");
                        else if (posFine == pos)
                            connessione = attacco.Substring(pos).Replace(tipoConnessione, "");
                    }


                    Dictionary<string, string> proprieta = new Dictionary<string, string>();
                    string[] items = connessione.Split(',');
                    foreach (string item in items)
                    {
                        try
                        {
                            // Items without '=' are ignored. When an item holds more than one '=',
                            // only the text between the first and the second is kept as its value.
                            if (item.Contains('='))
                            {
                                string[] keyValueP = item.Split('=');

                                // For the height key 'h', only the first space-separated word is
                                // kept and a unit prefix is converted to millimetres: 'cm85'
                                // becomes '850' and 'mm850' becomes '850'. A value beginning with
                                // a space yields an empty first word and stays empty.
                                if (keyValueP[0].Trim(' ').Equals(("h"), StringComparison.OrdinalIgnoreCase))
                                {
                                    string[] arrValue = keyValueP[1].Split(' ');
                                    if (arrValue.Length != 0)
                                        keyValueP[1] = arrValue[0];
                                    if (keyValueP[1].StartsWith("cm"))
                                    {
                                        double valoreDouble = 0;
                                        string valoreStr = keyValueP[1].Replace("cm", "");
                                        // TryParse leaves 0 when the number cannot be read, so an
                                        // unreadable height with a unit prefix becomes '0'.
                                        double.TryParse(valoreStr, out valoreDouble);
                                        valoreDouble *= 10;
                                        keyValueP[1] = valoreDouble.ToString();
                                    }
                                    else if (keyValueP[1].StartsWith("mm"))
                                    {
                                        double valoreDouble = 0;
                                        string valoreStr = keyValueP[1].Replace("mm", "");

                                        double.TryParse(valoreStr, out valoreDouble);

                                        keyValueP[1] = valoreDouble.ToString();
                                    }
                                }

                                // Keys lose only their leading spaces and values are trimmed at
                                // both ends. A repeated key makes Add throw, and the inner catch
                                // keeps the first value.
                                proprieta.Add(keyValueP[0].TrimStart(' '), keyValueP[1].TrimStart(' ').TrimEnd(' '));
                            }
                        }
                        catch (Exception) { }
                    }
                    // Each token found is added once, keyed with its comma, for example 'AL,'.
                    latestProp.Add(tipoConnessione, proprieta);
                }
            }
            catch (Exception ex)
            {
                // The raw text and the exception message are logged as two entries, and any
                // partial result is discarded.
                new DataExchangeWriteLog() { ProcessName = "Import products connections [A]", ErrorID = 5231, ErrorMessage = prod.Field<string>("attacchi") }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Import products connections [B]", ErrorID = 5231, ErrorMessage = ex.Message }.WriteToLog();
                latestProp = new Dictionary<string, Dictionary<string, string>>();
            }
            return latestProp;
        }

        /// <summary>
        /// Maps one connection token to a connection code, builds its property instances and
        /// creates or updates the product's AllacciamentoArticolo. Electrical tokens map to ELE1 or
        /// ELE3, the others go through GetTipoFromString. When no property applies, or the code is
        /// in neither connection list, nothing is queued. A new link is queued with all its
        /// properties, a stored one only when GetModificaProprietaAllacciamentoArticolo reports a
        /// change; any exception is logged and counted.
        /// </summary>
        private void ImportConnectionData(Dictionary<string, string> Proprieta, string allaccio, IDictionary<string, Allacciamento> AllaccioDB, Articolo ArtPadre, IQuoteContext db, ref int warnings)
        {
            try
            {
                
                AllacciamentoArticolo AllacciamentoArticolo = null;
                //CARICO LA LISTA DI PROPRIETÀ DELLE ISTANZE
                string IQTipo = "";
                //DEVO CONVERTIRE I TIPI A MANO PERCHE NON HO IL CAMPO IQUOTE_TYPE_ATTACK NELLE COLONNE
                if (allaccio.Equals("AL,") || allaccio.Equals("PE1PH,") || allaccio.Equals("PE3PH,") ||
                   allaccio.Equals("SCH1PH,") || allaccio.Equals("AL1PH,") || allaccio.Equals("AL3PH,"))
                {
                    IQTipo = "ELE1";
                    //CONTROLLO SE É O TRIFASE O MONOFASE
                    string valoreProp = Proprieta["V"];
                    bool trifase = false;
                    // For the generic 'AL,' token the phase comes from the voltage text: V='400
                    // 3N' gives ELE3 and V='230' gives ELE1. PE3PH and AL3PH are three-phase by
                    // token, and the remaining electrical tokens stay ELE1.
                    if (allaccio.Equals("AL,"))
                    {
                        if (valoreProp.Contains("3N"))
                            trifase = true;
                    }
                    else
                    {
                        if (allaccio.Equals("PE3PH,") || allaccio.Equals("AL3PH,"))
                            trifase = true;
                    }

                    if (trifase)
                        IQTipo = "ELE3";
                }
                else
                {
                    // An empty code means the token has no mapping, and the connection is rejected
                    // by the throw below.
                    IQTipo = GetTipoFromString(allaccio);
                    if (String.IsNullOrEmpty(IQTipo))
                    {
                        throw new Exception("Nessun allacciamento trovato");
                    }
                }

                // GetListaProprietaAllacciamento throws when IQTipo is not in
                // de.Allacciamento.Lista, which lands in this method's catch.
                List<ProprietaIstanzaAllacciamentoArticolo> Prop = GetListaProprietaAllacciamento(Proprieta, IQTipo, ref warnings);

                // An empty list means the connection type defines none of the property names
                // handled in GetListaProprietaAllacciamento, and the connection is left untouched.
                if (Prop.Count > 0)
                {
                    Allacciamento All = de.Allacciamento.Lista.FirstOrDefault(a => a.Codice.Equals(IQTipo));
                    if (All == null)
                    {
                        AllaccioDB.TryGetValue(IQTipo, out All);
                        if (All == null)
                            return;
                    }
                    // The stored link is loaded with its property instances and their property
                    // descriptions, so the comparison that follows can read Proprieta.Id and
                    // InternalName.
                    AllacciamentoArticolo = db.AllacciamentoArticolo.Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni)).Include(a => a.Allacciamento).Include(a => a.Articolo).Where(b => b.Articolo.Id == ArtPadre.Id && b.Allacciamento.Id == All.Id).AsNoTracking().FirstOrDefault();
                    bool modificato = false;
                    if (AllacciamentoArticolo == null)
                    {
                        AllacciamentoArticolo = new AllacciamentoArticolo()
                        {
                            Allacciamento = All,
                            Articolo = ArtPadre,
                            Id = Guid.NewGuid()
                        };

                        // New property instances point back to the new link and are queued one by
                        // one, besides being attached through the link's Proprieta list.
                        foreach (ProprietaIstanzaAllacciamentoArticolo pro in Prop)
                        {
                            pro.AllacciamentoArticolo = AllacciamentoArticolo;
                            pro.LastUpdateVersion = de.Brand.LastUpdateVersion;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(pro);
                        }

                        AllacciamentoArticolo.Proprieta = Prop;

                        AllacciamentoArticolo.LastUpdateVersion = de.Brand.LastUpdateVersion;
                        de.AllacciamentoArticolo.Lista.Add(AllacciamentoArticolo);
                    }
                    else
                    {
                        modificato |= GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo, Prop, ref warnings);
                        if (modificato)
                        {
                            AllacciamentoArticolo.LastUpdateVersion = de.Brand.LastUpdateVersion;
                            de.AllacciamentoArticolo.Lista.Add(AllacciamentoArticolo);
                        }
                    }
                }
            }
            catch (Exception exRiga)
            {
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5163, ErrorMessage = exRiga.Message }.WriteToLog();
                warnings ++;
            }
        }

        /// <summary>
        /// Compares the stored property instances of a link with freshly built ones. A stored
        /// instance whose property is absent from the new list is set to Cancellato and queued. One
        /// whose property InternalName matches takes the new value type, values and property, and
        /// is queued when a compared field differs. Returns whether anything changed, or false
        /// after a logged failure.
        /// </summary>
        private bool GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo AllArt, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, ref int warnings)
        {
            bool modificato = true;
            List<ProprietaIstanzaAllacciamentoArticolo> ProprietaArticoloAllacciamento = AllArt.Proprieta;
            bool modified = false;
            try
            {
                foreach (ProprietaIstanzaAllacciamentoArticolo pa in ProprietaArticoloAllacciamento)
                {
                    // Presence is decided by property Id, while the values below are paired by
                    // InternalName.
                    if (!listaProprieta.Select(a => a.Proprieta.Id).Contains(pa.Proprieta.Id))
                    {
                        pa.Status = Stato.Cancellato;
                        modified |= modificato;
                        pa.LastUpdateVersion = de.Brand.LastUpdateVersion;
                        de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(pa);
                    }
                    else
                    {
                        foreach (ProprietaIstanzaAllacciamentoArticolo pr2 in listaProprieta)
                        {
                            if (pa.Proprieta.InternalName.Equals(pr2.Proprieta.InternalName))
                            {
                                modified |= pa.ValueType != pr2.ValueType;
                                pa.ValueType = pr2.ValueType;
                                modified |= pa.DblValue != pr2.DblValue;
                                pa.DblValue = pr2.DblValue;
                                modified |= pa.IntValue != pr2.IntValue;
                                pa.IntValue = pr2.IntValue;
                                // New instances always carry null IntValue and DateValue, so a
                                // stored value in either counts as a change.
                                modified |= (pa.DateValue != pr2.DateValue);
                                pa.DateValue = pr2.DateValue;
                                modified |= pa.Proprieta != pr2.Proprieta;
                                pa.Proprieta = pr2.Proprieta;
                                modified |= pa.StrValue != pr2.StrValue;
                                pa.StrValue = pr2.StrValue;

                                if (modified)
                                {
                                    pa.LastUpdateVersion = de.Brand.LastUpdateVersion;
                                    de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(pa);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5163, ErrorMessage = ex.Message }.WriteToLog();
                modified = false;
                warnings ++;
            }            

            return modified;
        }


        /// <summary>
        /// Translates a non-electrical token into a connection code: 'G,' gives GAS, 'AC,' HW,
        /// 'AF,' CW and 'SC,' DR, with the named steam and water cases mapped the same way.
        /// Anything else returns an empty string, which ImportConnectionData treats as an error.
        /// </summary>
        private string GetTipoFromString(string tipoColonna)
        {
            string nome = "";
            switch (tipoColonna)
            {
                case "G,":
                    nome = "GAS";
                    break;
                case "Steam":
                    nome = "STEAM";
                    break;
                case "AC,":
                    nome = "HW";
                    break;
                case "AF,":
                    nome = "CW";
                    break;
                case "Soft_Hot_Water":
                    nome = "DHW";
                    break;
                case "Soft_Cold_Water":
                    nome = "DCW";
                    break;
                case "SC,":
                    nome = "DR";
                    break;
                default:
                    nome = "";
                    break;
            }
            return nome;
        }

        /// <summary>
        /// Builds one new property instance for every property that the connection's type defines
        /// and that has a handled InternalName. The connection is looked up by code in
        /// de.Allacciamento.Lista, its type's properties in de.ProprietaTipoAllacciamento.Lista,
        /// and each property in de.Proprieta.Lista. Values come from the token's pairs: DIAMETER
        /// from '%%c', FREQUENCY from 'Hz', HEIGHT from 'h', POWER from 'KW' or 'KWG', VOLTAGE from
        /// 'V'. The other handled names get an instance with no value.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento(Dictionary<string, string> Proprieta, String tipo, ref int warnings)
        {
            Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice == tipo).FirstOrDefault();

            // This throw is outside the try, so a missing connection code goes to
            // ImportConnectionData's catch instead of being counted here.
            if (All == null)
                throw new Exception($"Error find connection with Codice = '{tipo}'");

            List<ProprietaIstanzaAllacciamentoArticolo> Lista = new List<ProprietaIstanzaAllacciamentoArticolo>();
            try
            {
                // Type properties without a TipoAllacciamento are skipped before the Ids are
                // compared.
                IEnumerable<ProprietaTipoAllacciamento> ProprietaTipoAllacciamento = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id);

                if (ProprietaTipoAllacciamento != null && ProprietaTipoAllacciamento.Count() > 0)
                {
                    foreach (ProprietaTipoAllacciamento pta in ProprietaTipoAllacciamento.ToList())
                    {
                        // A property Id missing from de.Proprieta.Lista ends the loop. The
                        // exception is logged and counted, and the instances built so far are
                        // still returned.
                        Proprieta prop = de.Proprieta.Lista.Where(p => p.Id == pta.Proprieta.Id).FirstOrDefault();
                        if (prop == null)
                            throw new Exception($"Error find prop with Id = '{pta.Proprieta.Id}'");
                        if (prop.InternalName == "") continue; //in questo punto non ci devono essere prop vuote
                        double? valore = null;
                        ValoreLocalizzato valoreLoc = null;
                        

                        // Names are compared in upper case. A name outside the listed cases
                        // reaches continue and gets no instance, while a listed name with nothing
                        // to read still gets one with null values.
                        switch (prop.InternalName.ToUpper())
                        {
                            case "ANNOTATIONS":

                                break;
                            case "CONSUMPTION":

                                break;
                            case "DIAMETER":
                                if (Proprieta.ContainsKey("%%c"))
                                    valoreLoc = AddValoreLocalizzato(Proprieta["%%c"]);
                                break;
                            case "ELECTRICAL_CURRENT":

                                break;
                            case "FAMILY":

                                break;
                            case "FREQUENCY":
                                // Frequency and electrical power are read only for ELE1 and ELE3
                                // connections; for GAS the power comes from KWG instead.
                                if ((tipo == "ELE1" || tipo == "ELE3") && Proprieta.ContainsKey("Hz"))
                                    valoreLoc = AddValoreLocalizzato(Proprieta["Hz"]);
                                break;
                            case "HEAVY":

                                break;
                            case "HEIGHT":
                                // A height written with a cm or mm prefix has already been
                                // converted to millimetres by GetConnectionInfo.
                                if (Proprieta.ContainsKey("h"))
                                    valore = StringToDouble(Proprieta["h"]);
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
                                if ((tipo == "ELE1" || tipo == "ELE3") && Proprieta.ContainsKey("KW"))
                                    valore = StringToDouble(Proprieta["KW"]);
                                else if (tipo == "GAS" && Proprieta.ContainsKey("KWG"))
                                    valore = StringToDouble(Proprieta["KWG"]);
                                break;
                            case "PRESSURE_LOSS":

                                break;
                            case "TEMPERATURE":

                                break;
                            case "TYPE":

                                break;
                            case "VOLTAGE":
                                if (Proprieta.ContainsKey("V"))
                                    valoreLoc = AddValoreLocalizzato(Proprieta["V"]);
                                break;
                            default:
                                continue;                                
                        }

                        // AllacciamentoArticolo stays null here and is set by ImportConnectionData
                        // when the instance belongs to a new link; IntValue and DateValue are
                        // always null.
                        Lista.Add(new ProprietaIstanzaAllacciamentoArticolo()
                        {
                            ValueType = prop.ValueType,
                            DblValue = valore,
                            IntValue = null,
                            DateValue = null,
                            Proprieta = prop,
                            StrValue = valoreLoc,
                            AllacciamentoArticolo = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = "CreaateConnectionTable - Proprieta", RowNumber = 0, ErrorMessage = ex.Message }.WriteToLog();
                warnings ++;
            }
            return Lista;
        }

        /// <summary>
        /// Builds the brand's navigation tree from the CATEGORIE table. Each CATEGORIE row names a
        /// product table, which becomes a branch, optionally under a top-level branch named by the
        /// product table's own Tabella column. Families become branches below it and each product
        /// becomes a leaf. Siblings are chained through Next: items are created in reverse order
        /// and each new node points at the one created before it, so following Next walks families
        /// and codes in ascending order.
        /// </summary>
        internal int CreateNavigationList(DataSet dataSet, IQuoteContext db)
        {
            int warnings = 0;

            try
            {
                // The brand's stored navigation root is reused, or a new one is built; either way
                // it is queued with the current LastUpdateVersion.
                NavigazioneTestata radice = db.NavigazioniTestate.Include(n => n.Brand).Where(n => n.Brand.Id == de.Brand.Id).AsNoTracking().FirstOrDefault();
                if (radice == null)
                    radice = new NavigazioneTestata
                    {
                        Id = Guid.NewGuid(),
                        Brand = de.Brand,
                        LastUpdateVersion = de.Brand.LastUpdateVersion
                };
                radice.LastUpdateVersion = de.Brand.LastUpdateVersion;
                de.NavigazioneTestata.Lista.Add(radice);
                // Leaf articles are resolved from this dictionary keyed by upper-case code; codes
                // differing only by case make it throw into the outer catch.
                var Articoli = db.Articoli.Include(b => b.RifBrand).Where(a => a.RifBrand.Id == de.Brand.Id && a.Type == TipoArticolo.Articolo).ToDictionary(a => a.Codice.ToUpper(), a => a);

                // The DataSet must contain a CATEGORIE table. Without one the indexer returns null
                // and the step ends in the outer catch with one warning.
                foreach (DataRow cat in dataSet.Tables["CATEGORIE"].Rows)
                {
                    // A category naming a table that is missing from the DataSet is skipped.
                    DataTable articolo = dataSet.Tables[cat.Field<string>("Tabella")];
                    if(articolo == null)
                    {                        
                        continue;
                    }

                    string RingtonName = "";
                    // The first non-blank Tabella value of the product table names an upper
                    // branch. It is cut to 255 characters and ignored when empty or equal to the
                    // table's own name.
                    if (articolo.Columns.Contains("Tabella"))
                    {
                        foreach (DataRow dr in articolo.Rows)
                        {
                            if (!String.IsNullOrWhiteSpace(dr.Field<string>("Tabella")))
                            {
                                RingtonName = dr.Field<string>("Tabella");
                                break;
                            }
                        }
                    }
                    RingtonName = RingtonName.Length > 255 ? RingtonName.Substring(0, 255) : RingtonName;
                    Navigazione RamoTabella = null;
                    if (RingtonName != "" && !RingtonName.Equals(articolo.TableName))
                    {
                        // The upper branch is a top-level node with no parent, and top-level nodes
                        // form one chain through Next. The branch is moved to the end of that
                        // chain: the node that pointed at it now points at its former successor,
                        // its own Next is cleared, and the current tail is pointed at it.
                        Navigazione nav = InserisciRamo(RingtonName, de, null, ref warnings);
                        // controllo che non c'è una foglia che è continuazione della catena suo next
                        if (nav.Next != null)
                        {
                            Navigazione catena = de.Navigazione.Lista.FirstOrDefault(n => n.Parent == null && n.Next != null && n.Next.Id == nav.Id && n.Id != nav.Id);
                            if (catena != null)
                                catena.Next = nav.Next;
                        }
                        nav.Next = null;

                        //se trovo la radice la cambio
                        Navigazione catenaMancante = null;
                        // The tail is the first top-level node with no Next other than this
                        // branch; when several qualify, only the first one found is linked.
                        catenaMancante = de.Navigazione.Lista.FirstOrDefault(n => n.Parent == null && n.Next == null && n.Id != nav.Id);
                        if (catenaMancante != null)
                            catenaMancante.Next = nav;

                        nav.RadiceNavigazione = radice;
                        RamoTabella = nav;
                    }

                    // The table branch goes under the upper branch when there is one, otherwise at
                    // the top level, and is appended after a sibling that has no Next.
                    Navigazione RamoMarchio = InserisciRamo(articolo.TableName, de, RamoTabella, ref warnings);
                    RamoMarchio.Next = null;
                    //MI DEVO CIRCONDARE LA CATENA
                    Navigazione Catena = de.Navigazione.Lista.FirstOrDefault(n => ((RamoTabella == null && n.Parent == null) || (RamoTabella != null && n.Parent != null && n.Parent.Id == RamoTabella.Id)) && ((RamoTabella == null && n.Parent == null) || (RamoTabella != null && n.Parent != null && n.Parent.Id == RamoTabella.Id)) && n.Next == null && n.Id != RamoMarchio.Id);
                    if (Catena != null)
                        Catena.Next = RamoMarchio;

                    RamoMarchio.RadiceNavigazione = radice;
                    
                    List<DataRow> listaRows = new List<DataRow>();
                    foreach (DataRow ro in articolo.Rows)
                    {
                        listaRows.Add(ro);
                    }

                    string campo = "Famiglia";
                    // Rows are grouped by Famiglia and the groups sorted ascending and then
                    // reversed. Families A, B, C are processed as C, B, A, and pointing each new
                    // branch at the previous one gives A.Next=B and B.Next=C.
                    var groupByFamily = listaRows.GroupBy(d => d.Field<string>(campo)).OrderBy(a => a.Key).ToList();
                    groupByFamily.Reverse();

                    //Sposto in testa il gruppo dello null
                    var grupNull = groupByFamily.FirstOrDefault(a => String.IsNullOrWhiteSpace(a.Key));
                    // The group without a family is moved to the front, so its leaves are created
                    // first, directly under the table branch, and the first family branch created
                    // links to them.
                    if (grupNull != null)
                    {
                        groupByFamily.Remove(grupNull);
                        groupByFamily.Insert(0, grupNull);
                    }

                    //mi trovo l'ultimo nodo della catena
                    Navigazione ultimaFoglia = null;
                    // ultimaFoglia is the node the next family branch will point to: the previous
                    // family branch, or the head leaf of the no-family group.
                    foreach (var group in groupByFamily)
                    {
                        Navigazione RamoFamiglia = RamoMarchio;
                        Navigazione fogliaPrecedente = null;
                        if (!String.IsNullOrEmpty(group.Key))
                        {
                            // Family names are cut to 255 characters before being used as branch
                            // text.
                            string key = group.Key.Length > 255 ? group.Key.Substring(0, 255) : group.Key;
                            RamoFamiglia = InserisciRamo(key, de, RamoMarchio, ref warnings);
                            RamoFamiglia.Next = ultimaFoglia;
                            //associo il ramo al suo albero di navigazione
                            RamoFamiglia.RadiceNavigazione = radice;
                            ultimaFoglia = RamoFamiglia;
                        }

                        IEnumerable<DataRow> prodOrbyCode = group.ToList();
                        // Products are processed in descending code order and each leaf points to
                        // the one created before it. For codes X1, X2, X3 the chain therefore
                        // reads X1, X2, X3; fogliaPrecedente restarts at null for every group.
                        prodOrbyCode = prodOrbyCode.OrderBy(a => a.Field<string>("codice"));
                        prodOrbyCode = prodOrbyCode.Reverse();


                        foreach (DataRow pod in prodOrbyCode)
                        {
                            // Codes not among the brand's articles produce no leaf, and a null
                            // codice throws and ends the step.
                            Articoli.TryGetValue(pod.Field<string>("codice").ToUpper(), out Articolo ArtFoglia);
                            if (ArtFoglia == null)
                                continue;

                            fogliaPrecedente = InserisciFoglia(ArtFoglia, RamoFamiglia, fogliaPrecedente, de, radice, ref warnings);
                            // Only in the no-family group does each new leaf become ultimaFoglia,
                            // ending with the leaf of the lowest code, which heads that group's
                            // chain.
                            if (String.IsNullOrEmpty(group.Key))
                                ultimaFoglia = fogliaPrecedente;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = "CreateNavigationList",
                    RowNumber = 0,
                    ErrorMessage = ex.Message
                };
                log.WriteToLog();
                warnings++;
            }

            return warnings > 0 ? 2 : warnings;
        }

        /// <summary>
        /// Finds or creates a branch node named DescrizioneRamo under Parent. A candidate is a node
        /// in de.Navigazione.Lista whose article has a queued description with that short text,
        /// compared case-insensitively, and whose parent Id equals Parent's; two null parents also
        /// match. Otherwise it creates a section article of the brand with one description per
        /// language code in lingueAli, and queues a node with that article and parent. Next and
        /// RadiceNavigazione are left to the caller; after a logged failure, null is returned.
        /// </summary>
        private Navigazione InserisciRamo(String DescrizioneRamo, DataExchange de, Navigazione Parent, ref int warnings)
        {
            try
            {
                Navigazione Ramo = null;
                // The Ids are evaluated lazily inside the node search below. A queued description
                // with a null DescrizBreve makes Equals throw there, which leads to the null
                // return.
                IEnumerable<Guid> listaRami = de.ArticoloDescrizione.Lista.Where(a => a.DescrizBreve.Equals(DescrizioneRamo, StringComparison.OrdinalIgnoreCase)).Select(a => a.RifArticolo.Id);
                if (listaRami != null)
                    Ramo = de.Navigazione.Lista.FirstOrDefault(a => listaRami.Contains(a.Articolo.Id) && a.Parent?.Id == Parent?.Id);
                
                if (Ramo == null)
                {

                    Articolo articolo = new Articolo()
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand = de.Brand,
                        LastUpdateVersion = de.Brand.LastUpdateVersion
                    };
                    de.Articolo.Lista.Add(articolo);

                    //creo le descrizioni per questo record
                    foreach (KeyValuePair<string, List<string>> lingua in lingueAli)
                    {
                        InserisciRamoDescrizione(DescrizioneRamo, lingua, articolo, de, ref warnings);
                    }

                    Ramo = new Navigazione
                    {
                        Id = Guid.NewGuid(),
                        Articolo = articolo,
                        Parent = Parent
                    };                    
                    de.Navigazione.Lista.Add(Ramo);
                }

                return Ramo;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = "InserisciRamo " + DescrizioneRamo,
                    RowNumber = 0,
                    ErrorMessage = ex.Message
                };
                log.WriteToLog();
                warnings++;
            }

            return null;
        }

        /// <summary>
        /// Creates one description carrying the branch name for each language code of the group, so
        /// the UK group produces three. A code with no matching Lingua leaves RifLanguage null
        /// instead of failing.
        /// </summary>
        private void InserisciRamoDescrizione(String DescrizioneRamo, KeyValuePair<string, List<string>> Lingua, Articolo ramoArt, DataExchange de, ref int warnings)
        {
            try
            {
                foreach (var code in Lingua.Value)
                {
                    Lingua lingua = de.Lingua.Lista.Where(l => l.DescrizioneBreve == code).FirstOrDefault();

                    ArticoloDescrizione ramoLingua = new ArticoloDescrizione
                    {
                        Id = Guid.NewGuid(),
                        DescrizBreve = DescrizioneRamo,
                        RifArticolo = ramoArt,
                        RifLanguage = lingua,
                        Dataupdate = DateTime.UtcNow,
                        LastUpdateVersion = de.Brand.LastUpdateVersion
                    };

                    de.ArticoloDescrizione.Lista.Add(ramoLingua);
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = "InserisciRamoDescrizione",
                    RowNumber = 0,
                    ErrorMessage = ex.Message
                };
                log.WriteToLog();
                warnings++;
            }
        }

        /// <summary>
        /// Builds a new leaf node for the article under parent, linked to next and to the
        /// navigation root, and queues it; calling it twice for one article gives two leaves.
        /// </summary>
        private Navigazione InserisciFoglia(Articolo articolo, Navigazione parent, Navigazione next, DataExchange de, NavigazioneTestata radice, ref int warnings)
        {
            try
            {
                Navigazione Foglia = new Navigazione
                {
                    Id = Guid.NewGuid(),
                    Articolo = articolo,
                    Parent = parent,
                    Next = next,
                    RadiceNavigazione = radice
                };
                de.Navigazione.Lista.Add(Foglia);
                return Foglia;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = "InserisciFoglia",
                    RowNumber = 0,
                    ErrorMessage = ex.Message
                };
                log.WriteToLog();
                warnings++;
            }
            return null;
        }

        /// <summary>
        /// Creates or updates the brand's price list named PriceListName and one price per product
        /// code. The list needs the brand's stored navigation root; without one Guid.Empty is
        /// returned. Prices are matched to the brand's stored articles by exact code, read from the
        /// prezzo column through StringToDouble, and queued when new or changed. Row failures are
        /// logged with their 1-based row number and do not stop the import, and the Id of the new
        /// or existing list is returned.
        /// </summary>
        internal Guid ImportListino(DataSet dataSet, string PriceListName, IQuoteContext db, string Valuta, Guid? ThreadId)
        {
            if (de.Brand == null)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = "SearchBrand",
                    RowNumber = -1,
                    ErrorMessage = $"No brand found with name: {de.Brand.Descrizione}"
                };
                log.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
            }


            NavigazioneTestata radice = db.NavigazioniTestate.AsNoTracking().Where(n => n.Brand.Id == de.Brand.Id).FirstOrDefault();
            if (radice == null)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ErrorID = 0,
                    ProcessName = "CreatePriceListDataTable",
                    ErrorMessage = $"No Navigation found for brand: {de.Brand.Descrizione}"
                };
                log.WriteToLog();
                log = new DataExchangeWriteLog
                {
                    ErrorID = 20000,
                    ProcessName = "CreatePriceListDataTable",
                    ErrorMessage = "****** END ******"
                };
                log.WriteToLog();
                return Guid.Empty;
            }

            // The currency is matched by Sigla. When none matches, the miss is logged and the list
            // carries on with a null Valuta.
            Valuta valutaListino = db.Valute.AsNoTracking().Where(n => n.Sigla == Valuta).FirstOrDefault();

            if (valutaListino == null)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog
                {
                    ProcessName = "SearchValuta",
                    RowNumber = -1,
                    ErrorMessage = $"No Valuta found with name: {Valuta}"
                };
                log.WriteToLog();
                new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable");
            }

            // The price list is identified by its description and the brand Id together.
            Listino listino_db = db.Listini.AsNoTracking().Where(n => n.Descrizione == PriceListName && n.RifIdBrand_Id == de.Brand.Id).FirstOrDefault();
            Listino listino = listino_db;

            bool modified = false;
            if (listino == null)
            {
                listino = new Listino()
                {
                    Id = Guid.NewGuid()
                };
                listino.Albero = radice;
                listino.Descrizione = PriceListName;
                listino.RifIdBrand = de.Brand;
                listino.TipoListino = TipoListino.Prezzo;
                listino.DataValidita = null;
                listino.Valuta = valutaListino;
                listino.Dataupdate = DateTime.UtcNow;
                listino.Status = Stato.Attivo;
                listino.LastUpdateVersion = de.Brand.LastUpdateVersion;
                de.Listino.Lista.Add(listino);
            }
            else
            {
                // Only root, list type, validity date and currency decide whether an existing list
                // is queued; brand, timestamp and status are reassigned without being compared.
                modified |= listino.Albero != radice;
                listino.Albero = radice;
                modified |= listino.TipoListino != TipoListino.Prezzo;
                listino.TipoListino = TipoListino.Prezzo;
                listino.RifIdBrand = de.Brand;
                modified |= listino.DataValidita != null;
                listino.DataValidita = null;
                modified |= listino.Valuta != valutaListino;
                listino.Valuta = valutaListino;
                listino.Dataupdate = DateTime.UtcNow;
                listino.Status = Stato.Attivo;
                if (modified)
                {
                    listino.LastUpdateVersion = de.Brand.LastUpdateVersion;
                    de.Listino.Lista.Add(listino);
                }
            }

            // All stored articles of the brand are loaded whatever their Type and searched
            // linearly with an exact, case-sensitive code match.
            var articoliBrand = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == de.Brand.Id).AsNoTracking().ToList();


            foreach (DataTable dt in dataSet.Tables)
            {
                if ((string.Equals(dt.TableName, "categorie", System.StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                // i counts every row of the table, skipped ones included, and is used as RowNumber
                // in the log.
                int i = 0;
                Articolo ArtCorr = null;
                Articolo ArtPadre = null;
                List<PrezzoListino> prezziArtCorr = new List<PrezzoListino>();
                if (dt.Columns.Count > 0)
                {
                    foreach (DataRow rw in dt.Rows)
                    {
                        try
                        {
                            i++;
                            string CodiceArticolo = rw.Field<string>("codice");

                            ArtPadre = articoliBrand.Where(a => a.Codice == CodiceArticolo).FirstOrDefault();
                            if (ArtPadre == null) continue;

                            // An article that already has any price queued, whichever list that
                            // price belongs to, is skipped, so with repeated codes the first row
                            // wins.
                            if (de.PrezzoListino.Lista.Where(a => a.Articolo.Id == ArtPadre.Id).Any())
                                continue;

                            if (ArtCorr == null)
                                ArtCorr = ArtPadre;
                            modified = false;
                            // The stored price is looked up by article code and this list's Id; a
                            // newly created list has no stored prices, so every price is created.
                            PrezzoListino PriceBD = db.PrezziListini.AsNoTracking().Include(p => p.Articolo).Include(l => l.Listino).Where(p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == listino.Id).FirstOrDefault();
                            var rowPriceColumnValue = rw.Field<string>("prezzo");
                            
                            if (PriceBD == null)
                            {
                                //crea prezzo e lo mappa con tutti i campi
                                PriceBD = new PrezzoListino()
                                {
                                    Articolo = ArtPadre,
                                    Listino = listino,
                                    Prezzo = StringToDouble(rowPriceColumnValue),
                                    Id = Guid.NewGuid()
                                };
                                prezziArtCorr.Add(PriceBD);
                                PriceBD.LastUpdateVersion = de.Brand.LastUpdateVersion;
                                de.PrezzoListino.Lista.Add(PriceBD);
                            }
                            else
                            {
                                // Prices are compared as doubles after conversion with
                                // StringToDouble, and the cell is converted a second time for the
                                // assignment.
                                modified |= PriceBD.Prezzo != StringToDouble(rowPriceColumnValue);
                                PriceBD.Prezzo = StringToDouble(rowPriceColumnValue);
                                prezziArtCorr.Add(PriceBD);
                                if (modified)
                                {
                                    PriceBD.LastUpdateVersion = de.Brand.LastUpdateVersion;
                                    de.PrezzoListino.Lista.Add(PriceBD);
                                }
                            }
                            continue;
                        }
                        catch (Exception ex)
                        {
                            DataExchangeWriteLog log = new DataExchangeWriteLog
                            {
                                ProcessName = "CreatePriceListTable",
                                RowNumber = i,
                                ErrorMessage = ex.Message
                            };
                            log.WriteToLog();
                        }
                    }
                }
            }

            new DataExchangeWriteLog().WriteNewSession($"[{DateTime.UtcNow}] ***** END ***** CreatePriceListTable"); //NUOVA SESSIONE DI LOG PER IL SEGUENTE
            return listino.Id;
        }

        /// <summary>
        /// Copies a brand's customer-supplied files into the library. GetCartelleBrand provides
        /// source folder names with their library folders. For each source folder found under
        /// PrivateAttachmentPath\CustomerData\&lt;LibraryFolder&gt;, every file below it goes to
        /// the checker matching the folder name: Technics, Pictures, CadBlocks or RevitFamilies.
        /// Files of other folder names are listed but not processed, and thread progress is reset
        /// to 0 at the start of each folder.
        /// </summary>
        internal void ControllaDifferenze(Guid? ThreadID, Brand brand, IQuoteContext db)
        {
            Dictionary<string, string> CartelleBrand = GetCartelleBrand(brand);
            // The previous file list is a tab-separated file keyed on the first column. Of two
            // lines with the same first column only the first is kept.
            string pathListaFile = Path.Combine(IQuoteContext.LibPath, "Db", brand.LibraryFolder, $"ListaFile_{brand.Descrizione}.txt");
            Dictionary<string, string[]> DizFileBrand = new Dictionary<string, string[]>();
            if (File.Exists(pathListaFile))
                DizFileBrand = File.ReadAllLines(pathListaFile).GroupBy(g => g.Split('\t')[0]).ToDictionary(g => g.Key, g => g.First().Split('\t'));
            foreach (KeyValuePair<string, string> cartella in CartelleBrand)
            {
                string cartellaCustomer = "";
                velsaVex.Controllers.ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
                // Forward slashes in LibraryFolder become backslashes, so a brand folder 'a/b'
                // gives ...\CustomerData\a\b\Pictures.
                cartellaCustomer = Path.Combine(db.PrivateAttachmentPath, "CustomerData", brand.LibraryFolder.Replace('/', '\\'), cartella.Key);
                if (!Directory.Exists(cartellaCustomer))
                    continue;

                string NomeLingua = brand.Descrizione;
                string FolderLibrary = Path.Combine(IQuoteContext.LibPath, cartella.Value, $"{brand.LibraryFolder.Replace('/', '\\')}");

                List<string> listaFilesCustomer = Directory.GetFiles(cartellaCustomer, "*.*", SearchOption.AllDirectories).ToList();

                // The library folder is created before it is listed, because Directory.GetFiles
                // throws on a folder that does not exist.
                Directory.CreateDirectory(FolderLibrary);
                List<string> listaFileInDBoltDB = Directory.GetFiles(FolderLibrary, "*.*", SearchOption.AllDirectories).ToList();

                List<string> listaFileExport = new List<string>();
                List<string> listaFileControllati = new List<string>();
                List<string> listaFileDaConvertire = new List<string>();
                // Folder names are matched exactly and case-sensitively.
                if (cartella.Key.Equals("Technics"))
                {
                    CheckFileTechnics(listaFilesCustomer, ref listaFileControllati, cartella.Value, brand, ref listaFileDaConvertire, ThreadID);
                }
                else if (cartella.Key.Equals("Pictures"))
                {                    
                    Dictionary<string, string[]> diz = DizFileBrand.Where(a => a.Key.StartsWith("Pictures")).ToDictionary(a => a.Key, a => a.Value);

                    CopyLibraryFiles(listaFilesCustomer, ref listaFileControllati, cartella.Value, brand, ref listaFileDaConvertire, ThreadID);                    
                }
                else if (cartella.Key.Equals("CadBlocks"))
                {
                    CheckFileCadBlock(listaFilesCustomer, ref listaFileControllati, cartella.Value, cartella.Key, brand, ref listaFileExport, ThreadID);
                }
                else if (cartella.Key.Equals("RevitFamilies"))
                {
                    CheckRevitFamilyFiles(listaFilesCustomer, ref listaFileControllati, cartella.Value, brand, ref listaFileDaConvertire, ThreadID);
                }
                listaFileDaConvertire.Clear();
            }
        }

        /// <summary>
        /// Copies data-sheet files into a fixed it-IT folder of the library, keyed only by file
        /// name, so subfolders of the customer folder are flattened. An existing copy is replaced
        /// when size or last-write time differ, or otherwise when the MD5 hashes differ. Replaced
        /// and new files are added to listaFileDaConvertire and every destination to
        /// listaFileControllati, and copy failures are logged per file.
        /// </summary>
        internal void CheckFileTechnics(List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool modificato = true;
            // Both operands are integers, so the progress step is whole: 4 files give 25 each, 3
            // files give 33. An empty list divides by 1 instead of zero.
            double add = 100 / (listaFileCustomer.Count == 0 ? 1 : listaFileCustomer.Count);
            velsaVex.Controllers.ThreadManagerController.SetThreadStato(ThreadID, "Moving Data Sheet Files...");
            bool Modificato = false;
            foreach (string FileCustomer in listaFileCustomer)
            {
                string CodeArt = Path.GetFileName(Path.GetDirectoryName(FileCustomer));
                string DestLibrary = Path.Combine(IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), $"it-IT", Path.GetFileName(FileCustomer));

                Directory.CreateDirectory(Path.GetDirectoryName(DestLibrary));
                velsaVex.Controllers.ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, add);
                if (File.Exists(DestLibrary))
                {
                    FileInfo fiDestino = new FileInfo(DestLibrary);
                    listaFileControllati.Add(DestLibrary);
                    try
                    {
                        FileInfo fi = new FileInfo(FileCustomer);
                        // The size and timestamp check runs first. Only when both match are the
                        // two files hashed, which still catches content changes that keep size and
                        // time.
                        if (!fiDestino.Length.Equals(fi.Length) || !fiDestino.LastWriteTimeUtc.Equals(fi.LastWriteTimeUtc))
                        {
                            listaFileDaConvertire.Add(DestLibrary);
                            File.Copy(FileCustomer, DestLibrary, true);
                            Modificato |= modificato;
                        }
                        else
                        {
                            string hashBefore;
                            string hashNow;
                            using (var md5 = System.Security.Cryptography.MD5.Create())
                            {
                                using (var stream = File.OpenRead(fiDestino.FullName))
                                {
                                    var hash = md5.ComputeHash(stream);
                                    // Hashes are compared as uppercase hex strings without dashes;
                                    // MD5 serves only to detect a change.
                                    hashBefore = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }
                            using (var md5 = System.Security.Cryptography.MD5.Create())
                            {
                                using (var stream = File.OpenRead(fi.FullName))
                                {
                                    var hash = md5.ComputeHash(stream);
                                    hashNow = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }
                            if (!hashNow.Equals(hashBefore))
                            {
                                listaFileDaConvertire.Add(DestLibrary);
                                File.Copy(FileCustomer, DestLibrary, true);
                                Modificato |= modificato;
                            }
                        }
                    }
                    catch (Exception exCopyDa)
                    {
                        if (ThreadID.HasValue)
                            new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 4314, ErrorMessage = exCopyDa.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 4314, ErrorMessage = exCopyDa.Message }.WriteToLog();
                    }
                }
                else
                {
                    try
                    {
                        listaFileControllati.Add(DestLibrary);
                        listaFileDaConvertire.Add(DestLibrary);
                        File.Copy(FileCustomer, DestLibrary, true);
                        Modificato |= modificato;
                    }
                    catch (Exception exCopyA)
                    {
                        if (ThreadID.HasValue)
                            new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 4315, ErrorMessage = exCopyA.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione, ErrorID = 4315, ErrorMessage = exCopyA.Message }.WriteToLog();
                    }
                }
            }
        }

        /// <summary>
        /// Publishes picture files into the library, dropping a '-2R' or '-3R' marker from the file
        /// name, so 'ABC-2R.jpg' and 'ABC-3R.jpg' both target 'ABC.jpg'. An existing target is
        /// handed to ConvertImageIfChanged. A missing one is produced by resizing the customer
        /// image with MediaController.ResizeImage and saving it, so a second file mapping to the
        /// same target goes through ConvertImageIfChanged. New targets are added to
        /// listaFileDaConvertire and every target to listaFileControllati.
        /// </summary>
        internal override void CopyLibraryFiles(List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool Modificato = false;
            double add = 100 / (listaFileCustomer.Count == 0 ? 1 : listaFileCustomer.Count);
            velsaVex.Controllers.ThreadManagerController.SetThreadStato(ThreadID, "Moving Picture Files...");
            bool modificato = true;
            foreach (string FileCustomer in listaFileCustomer)
            {
                // '-2R' is tested before '-3R', and Replace removes every occurrence of the marker
                // found.
                string TargaArticolo = Path.GetFileName(FileCustomer).Contains("-2R") ? Path.GetFileName(FileCustomer).Replace("-2R", "") : Path.GetFileName(FileCustomer).Contains("-3R") ? Path.GetFileName(FileCustomer).Replace("-3R", "") : Path.GetFileName(FileCustomer);
                string DestLibrary = Path.Combine(IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), TargaArticolo);

                Directory.CreateDirectory(Path.GetDirectoryName(DestLibrary));
                velsaVex.Controllers.ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, add);
                if (File.Exists(DestLibrary))
                {
                    listaFileControllati.Add(DestLibrary);
                    Modificato |= ConvertImageIfChanged(FileCustomer, DestLibrary, ref listaFileDaConvertire, ThreadID, brand);
                }
                else
                {
                    try
                    {
                        listaFileControllati.Add(DestLibrary);
                        listaFileDaConvertire.Add(DestLibrary);
                        System.Drawing.Image img = Controllers.MediaController.ResizeImage(FileCustomer);
                        img.Save(DestLibrary);
                        Modificato |= modificato;
                    }
                    catch (Exception exCopyA)
                    {
                        if (ThreadID.HasValue)
                            new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 4317, ErrorMessage = exCopyA.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 4317, ErrorMessage = exCopyA.Message }.WriteToLog();
                    }
                }
            }
        }

        /// <summary>
        /// Publishes .dwg blocks to the library and keeps a second copy under an Originali tree.
        /// The library copy keeps the customer file name, while the original copy drops a '-2R' or
        /// '-3R' marker. Files whose stripped name is not .dwg, compared case-insensitively, are
        /// ignored. When BothFilesExist returns true, the customer file is hashed against the
        /// original copy and both targets are overwritten on a difference; otherwise the file is
        /// copied to both. Returns whether any file was copied.
        /// </summary>
        internal bool CheckFileCadBlock(List<string> listaFileCustomer, ref List<string> listaFileControllati, string CartellaDestinazione, string CartellaOrigine, Brand brand, ref List<string> listaFileOriginali, Guid? ThreadID)
        {
            bool modificato = true;
            double add = 100 / (listaFileCustomer.Count == 0 ? 1 : listaFileCustomer.Count);
            velsaVex.Controllers.ThreadManagerController.SetThreadStato(ThreadID, "Moving CadBlock Files...");
            bool Modificato = false;
            foreach (string icadCustomer in listaFileCustomer)
            {
                string TargaArticolo = Path.GetFileName(icadCustomer).Contains("-2R") ? Path.GetFileName(icadCustomer).Replace("-2R", "") : Path.GetFileName(icadCustomer).Contains("-3R") ? Path.GetFileName(icadCustomer).Replace("-3R", "") : Path.GetFileName(icadCustomer);
                string DestLibrary = Path.Combine(IQuoteContext.LibPath, CartellaDestinazione, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(icadCustomer));
                string Originals = "";
                // The original copy goes two directory levels above LibPath, so LibPath 'X\Y\Lib'
                // gives 'X\Originali\<source folder>\...'. It is filed under LibraryFolder, or
                // under the brand description when the brand's parent has one specific
                // description.
                if (brand.Parent == null || (brand.Parent != null && !brand.Parent.Descrizione.ToUpper().Equals("SYTAVIO SPA")))
                    Originals = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), "Originali", CartellaOrigine, brand.LibraryFolder.Replace('/', '\\'), TargaArticolo);
                else
                    Originals = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), "Originali", CartellaOrigine, brand.Descrizione, TargaArticolo);

                Directory.CreateDirectory(Path.GetDirectoryName(Originals));
                velsaVex.Controllers.ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, add);
                // The extension is checked on the stripped name; a bare '.dwg' has an empty name
                // and is rejected.
                if (Path.GetFileNameWithoutExtension(Originals) != "" && Path.GetExtension(Originals).Equals(".dwg", System.StringComparison.OrdinalIgnoreCase))
                {
                    if (BothFilesExist(Originals, DestLibrary))
                    {
                        FileInfo fiOriginals = new FileInfo(Originals);
                        listaFileControllati.Add(DestLibrary);
                        listaFileOriginali.Add(Originals);
                        try
                        {
                            string hashBefore;
                            string hashNow;
                            using (var md5 = System.Security.Cryptography.MD5.Create())
                            {
                                using (var stream = File.OpenRead(fiOriginals.FullName))
                                {
                                    var hash = md5.ComputeHash(stream);
                                    hashBefore = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }
                            // The comparison is between the stored original and the incoming file;
                            // the library copy itself is not hashed.
                            fiOriginals = new FileInfo(icadCustomer);
                            using (var md5 = System.Security.Cryptography.MD5.Create())
                            {
                                using (var stream = File.OpenRead(fiOriginals.FullName))
                                {
                                    var hash = md5.ComputeHash(stream);
                                    hashNow = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }
                            if (!hashNow.Equals(hashBefore))
                            {
                                File.Copy(icadCustomer, DestLibrary, true);
                                File.Copy(icadCustomer, Originals, true);
                                Modificato |= modificato;
                            }
                        }
                        catch (Exception exCopyDa)
                        {
                            if (ThreadID.HasValue)
                                new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 4318, ErrorMessage = exCopyDa.Message }.WriteToLog();
                            new DataExchangeWriteLog() { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 4318, ErrorMessage = exCopyDa.Message }.WriteToLog();
                        }
                    }
                    else
                    {
                        try
                        {
                            listaFileControllati.Add(DestLibrary);
                            listaFileOriginali.Add(Originals);
                            File.Copy(icadCustomer, Originals, true);
                            File.Copy(icadCustomer, DestLibrary, true);
                            Modificato |= modificato;
                        }
                        catch (Exception exCopyA)
                        {
                            if (ThreadID.HasValue)
                                new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 4319, ErrorMessage = exCopyA.Message }.WriteToLog();
                            new DataExchangeWriteLog() { ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione, ErrorID = 4319, ErrorMessage = exCopyA.Message }.WriteToLog();
                        }
                    }
                }
            }
            return Modificato;
        }

        /// <summary>
        /// Copies each customer file into the library under its own file name. An existing copy is
        /// compared by MD5 alone, without the size and time check used for data sheets, and
        /// replaced when different. Replaced and new files are added to listaFileDaConvertire and
        /// every destination to listaFileControllati.
        /// </summary>
        private void CheckRevitFamilyFiles(List<string> listaFileCustomer, ref List<string> listaFileControllati, String Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool modificato = true;
            double add = 100 / (listaFileCustomer.Count == 0 ? 1 : listaFileCustomer.Count);
            velsaVex.Controllers.ThreadManagerController.SetThreadStato(ThreadID, "Moving Picture Files...");
            bool Modificato = false;
            foreach (string FileCustomer in listaFileCustomer)
            {
                string DestLibrary = Path.Combine(IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(FileCustomer));

                Directory.CreateDirectory(Path.GetDirectoryName(DestLibrary));
                velsaVex.Controllers.ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, add);
                
                if (File.Exists(DestLibrary))
                {
                    FileInfo fiDestino = new FileInfo(DestLibrary);
                    listaFileControllati.Add(DestLibrary);
                    try
                    {
                        string hashBefore;
                        string hashNow;
                        using (var md5 = System.Security.Cryptography.MD5.Create())
                        {
                            using (var stream = File.OpenRead(fiDestino.FullName))
                            {
                                var hash = md5.ComputeHash(stream);
                                hashBefore = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        FileInfo fi = new FileInfo(FileCustomer);
                        using (var md5 = System.Security.Cryptography.MD5.Create())
                        {
                            using (var stream = File.OpenRead(fi.FullName))
                            {
                                var hash = md5.ComputeHash(stream);
                                hashNow = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        if (!hashNow.Equals(hashBefore))
                        {
                            listaFileDaConvertire.Add(DestLibrary);
                            File.Copy(FileCustomer, DestLibrary, true);
                            Modificato |= modificato;
                        }
                    }
                    catch (Exception exCopyDa)
                    {
                        if (ThreadID.HasValue)
                            new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 4316, ErrorMessage = exCopyDa.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 4316, ErrorMessage = exCopyDa.Message }.WriteToLog();
                    }
                }
                else
                {
                    try
                    {
                        listaFileControllati.Add(DestLibrary);
                        listaFileDaConvertire.Add(DestLibrary);
                        File.Copy(FileCustomer, DestLibrary, true);
                        Modificato |= modificato;
                    }
                    catch (Exception exCopyA)
                    {
                        if (ThreadID.HasValue)
                            new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 4317, ErrorMessage = exCopyA.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 4317, ErrorMessage = exCopyA.Message }.WriteToLog();
                    }
                }
            }
        }
    }
}
