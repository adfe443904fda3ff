/*
 * Imports one supplier's catalogue rows, keyed by the "Ref Diamond" column, into the pending
 * exchange set de. The rows become articles, per-language descriptions, electrical connections
 * with their property values, a navigation tree built from CAD folders on disk, and a sell price
 * list. Each Create method compares rows with records loaded untracked from the IQuoteContext,
 * queues new, changed or deleted records into de's lists and stamps them with the brand's
 * LastUpdateVersion. Later passes look for articles in de.Articolo.Lista before the database, so
 * articles created by the registry pass in the same exchange are visible to the description and
 * connection passes. The navigation pass keeps its article map and brand in fields for its
 * recursive folder walk. The price-list pass swaps de for a fresh exchange and writes it to an
 * .iql file.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web;

namespace velsaVex.DataExchange.Diamond
{
    #region Diamond Controller
    /// <summary>
    /// Every pass reads and writes the exchange set de inherited from DataExchangeBaseController,
    /// so the order in which callers run the passes on one de decides what each pass can see.
    /// </summary>
    internal class DiamondDataExchangeController:DataExchangeBaseController
    {
        internal DiamondDataExchangeController(): base()
            {
            // LibPath is copied from IQuoteContext's static LibPath when the controller is built;
            // the price-list file paths read IQuoteContext.LibPath directly.
            LibPath = IQuoteContext.LibPath;
            }

        /// <summary>
        /// Brand articles keyed by their Filedwg value. CreateNavigationDataTable sets it so the
        /// recursive InserisciSottoRami can resolve .dwg files to articles without taking the map
        /// as a parameter, which means it must be set before InserisciSottoRami runs.
        /// </summary>
        private IDictionary<string, Articolo> navArtsDb;
        /// <summary>
        /// Brand of the current navigation run, set alongside navArtsDb and passed to AddRamo for
        /// every sub-branch.
        /// </summary>
        private Brand navBrand;



        /// <summary>
        /// Splits a size text such as "120x60x85h" into a dictionary with keys L, P and H: the h is
        /// removed, trailing spaces are trimmed and the text is split on lowercase x, giving L=120,
        /// P=60, H=85. A height such as "85/90" keeps only 85. Null or empty text gives 0 for all
        /// three. If the first part can't be parsed, double.Parse throws, the error is logged and
        /// all three stay 0; later parts use TryParse and fall back to 0. All three keys are always
        /// present, so callers index them directly.
        /// </summary>
        private Dictionary<string,double> GetMeasure(string value)
        {
        
            double L = 0, P = 0, H = 0;
            Dictionary<string, double> ret = new Dictionary<string, double>();
            try
            {
                string[] retValue = new string[3] { "0", "0", "0" };
                if (!String.IsNullOrEmpty(value))
                {
                    // Every lowercase h is removed, not only a trailing one.
                    value = value.Replace("h","");
                    value = value.TrimEnd(' ');
                    retValue = value.Split('x');
                }

                L = double.Parse(retValue[0]); 
                if (retValue.Length > 1)
                {
                    double.TryParse(retValue[1], out P); 
                    if (retValue.Length > 2)
                    {
                        string heightText =  retValue[2].Split('/').First();
                        double.TryParse(heightText, out H);
                    }
                }
            }
            catch (Exception Ex)
            {
                // The catch only logs, and the dictionary is still built from whatever values were
                // set before the failure.
                new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 4337, ErrorMessage = Ex.Message  }.WriteToLog();

            }
            ret.Add("L", L);
            ret.Add("P", P);
            ret.Add("H", H);
             return ret;


        }


        /// <summary>
        /// Reads a power text such as "3.5 W": the " W" suffix is stripped and the dot becomes a
        /// comma before TryParse runs with the current culture. Null, empty or unparsable text
        /// returns 0.
        /// </summary>
        private double GetPower(string value)
        {

            double KwElettrico = 0;
            if (!string.IsNullOrEmpty(value))
            {
                value = value.Replace(" W", "").Replace('.', ',');
                double.TryParse(value, out KwElettrico); 
            }
            return KwElettrico;

        }

      
        /// <summary>
        /// Synchronises the brand's articles with the registry rows. Each row is matched by its
        /// "Ref Diamond" code against the stored articles. Unmatched rows become new active
        /// articles; matched ones are updated field by field and queued only if something differed.
        /// Stored articles whose code appears in no row are marked deleted. A failing row is logged
        /// and counted but doesn't stop the loop. Returns 0 with no warnings and 1 otherwise.
        /// </summary>
        internal int CreateArticleDataTable(DataTable data, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            // changed stays true; it is only read in the deletion pass below, where it makes any
            // matching row set found.
            bool changed = true;
            ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Registry: " + br.Descrizione+"...");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

            // With a thread id the start is logged both to that thread's log and to the general
            // log; without one only the general entry is written.
            if( ThreadID != null)  new DataExchangeWriteLog( ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters =  br.Descrizione }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters = br.Descrizione }.WriteToLog();

            // The supplier record named "Diamond" is looked for first among records already queued
            // in de, then in the database, and is created with a new Id if neither has it. It is
            // queued only when de doesn't already hold it, so repeated runs on the same exchange
            // reuse one supplier object.
            Anagrafica forn = de.Anagrafica.Lista .Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == "Diamond").FirstOrDefault();
            if (forn == null)
            {
                forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == "Diamond").FirstOrDefault();
                if (forn == null) forn = new Anagrafica() { Ragionesociale="Diamond",Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore };
                if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null) de.Anagrafica.Lista.Add(forn);
            } 

            int warnings = 0;
            // Stored articles of this brand and of type Articolo, keyed by code and loaded without
            // tracking, so edits reach db only by queuing the object in de. Two stored articles
            // with the same code make ToDictionary throw before any row is read.
            IDictionary<string, Articolo> dicArts = db.Articoli.AsNoTracking().Include(a => a.RifBrand).Include(a => a.RifFornitore)
                                                  .Where(a => a.RifBrand != null && (a.RifBrand.Id == br.Id)
                                                         && a.Type == TipoArticolo.Articolo).ToDictionary(a => a.Codice, a => a);
            int count = 0;
            Articolo art;
            foreach (DataRow dr in data.Rows)
            {
                try
                {
                    count++;
                    bool mod = false;
                    // TryGetValue sets art to null when the code is missing, so an article from
                    // the previous row never carries over. A row with no code makes TryGetValue
                    // throw on the null key, and the catch below counts it as a warning.
                    dicArts.TryGetValue(dr.Field<string>("Ref Diamond"), out art);
                    if (art == null)
                    {
                        // New articles start active and of type Articolo, with dimensions, weight,
                        // volume and power parsed from the row; gas power, refrigerant power and
                        // CodPnc are fixed at zero or empty.
                        art = new Articolo()
                        {
                            Id = Guid.NewGuid(),RifBrand = br,RefRevisione = null, RifFornitore = null
                        };
                        art.Codice = dr.Field<String>("Ref Diamond");
                        art.Modello = dr.Field<String>("Codice info");
                        art.Status = Stato.Attivo;
                        art.Dataupdate = DateTime.UtcNow;
                        art.Type = TipoArticolo.Articolo;
                        Dictionary<string, double> retKeyValue = GetMeasure(dr.Field<String>("Misure"));

                        art.Larghezza = retKeyValue["L"];
                        art.Profondita = retKeyValue["P"];
                        art.Altezza = retKeyValue["H"];
                        

                        art.Peso = StringToDouble(dr.Field<String>("Peso"));
                        art.Volume = StringToDouble(dr.Field<String>("M3"));
                        art.KwGas = 0;
                        art.KwElettrico = GetPower(dr.Field<String>("Potenza"));
                        art.KwVapore = GetPower(dr.Field<String>("Potenza vapore"));
                        art.CodPnc = "";
                        art.KwRefrigerante = 0;
                      
                        string im = dr.Field<string>("Imagine JPEG");
                        // Only the text after the last backslash is kept, so "C:\imgs\oven.jpg"
                        // becomes "oven.jpg"; a blank cell becomes an empty string.
                        art.Filephoto = String.IsNullOrWhiteSpace(im) ? "" : im.Split('\\').Last();
 
                        art.Filedwg = dr.Field<string>("Symboli CAD");
                        art.FileRfa = "";
                        art.RifFornitore = forn;
                        art.LastUpdateVersion = br.LastUpdateVersion;

                        // Every new article is queued, whatever later passes do with it.
                        de.Articolo.Lista.Add(art);
                    }
                    else
                    {
                        // Each step compares the row value with the stored one, ORs any difference
                        // into mod and then overwrites the field. Dataupdate, Type, CodPnc and
                        // KwRefrigerante are overwritten without touching mod, so on their own
                        // they never cause the article to be queued.
                        mod |= !art.Codice.Equals(dr.Field<String>("Ref Diamond"));
                        art.Codice = dr.Field<String>("Ref Diamond");
                        mod |= !art.Modello.Equals(dr.Field<String>("Codice info"));
                        art.Modello = dr.Field<String>("Codice info");
                        mod |= art.Status != Stato.Attivo;
                        art.Status = Stato.Attivo;
                        art.Dataupdate = DateTime.UtcNow;
                        art.Type = TipoArticolo.Articolo;
                        Dictionary<string, double> retKeyValue = GetMeasure(dr.Field<String>("Misure"));
                        // The || form skips the comparison once mod is already true; the
                        // assignment on the next line runs either way.
                        mod = mod || art.Larghezza != retKeyValue["L"];
                        art.Larghezza = retKeyValue["L"];
                        mod = mod || art.Profondita != retKeyValue["P"];
                        art.Profondita = retKeyValue["P"];
                        mod = mod || art.Altezza != retKeyValue["H"];
                        art.Altezza = retKeyValue["H"];
                        mod = mod || art.Peso != StringToDouble(dr.Field<String>("Peso"));
                        art.Peso = StringToDouble(dr.Field<String>("Peso"));
                        mod = mod || art.Volume != StringToDouble(dr.Field<String>("M3"));
                        art.Volume = StringToDouble(dr.Field<String>("M3"));
                        mod = mod || art.KwElettrico != GetPower(dr.Field<String>("Potenza"));
                        art.KwElettrico = GetPower(dr.Field<String>("Potenza"));
                        mod = mod || art.KwVapore != GetPower(dr.Field<String>("Potenza vapore"));
                        art.KwVapore = GetPower(dr.Field<String>("Potenza vapore"));
                        art.CodPnc = "";
                        art.KwRefrigerante = 0;

                        // Only the file name after the last backslash is kept, as for new
                        // articles.
                        string im = dr.Field<string>("Imagine JPEG");
                        im = String.IsNullOrWhiteSpace(im) ? "" : im.Split('\\').Last();
                        mod |= !art.Filephoto.Equals(im);
                        art.Filephoto = im;

                        mod |= !art.Filedwg.Equals(dr.Field<string>("Symboli CAD"));
                        art.Filedwg = dr.Field<string>("Symboli CAD");
                        // A supplier change counts only when both the old and the new supplier
                        // exist; an article that had none gets forn without being marked modified.
                        mod |= (art.RifFornitore != null && forn != null && art.RifFornitore.Id != forn.Id);
                        art.RifFornitore = forn;

                        // Only changed articles are stamped with the brand version and queued;
                        // unchanged ones stay out of de.
                        if (mod)
                        {
                            art.LastUpdateVersion = br.LastUpdateVersion;
                            de.Articolo.Lista.Add(art);
                        }
                    }
                }
                catch (Exception e)
                {
                    // RowNumber is count, the 1-based position of the row in the table.
                    if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 4337, RowNumber = count, ErrorMessage = e.Message }.WriteToLog();
                    new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 4337, RowNumber = count, ErrorMessage = e.Message }.WriteToLog();
                    warnings++;
                }
            }

            // Deletion pass: each stored article is checked against every row, so the cost grows
            // with articles times rows. A code present in the data keeps its article even if its
            // row failed above.
            bool found = false;
            foreach (var item in dicArts)
            {
                found = false;
                foreach (DataRow dr in data.Rows)
                {
                    if (item.Key.Equals(dr.Field<String>("Ref Diamond")))
                    {
                        found = found | changed;
                    }
                }
                if (!found)
                {
                    // Apart from Status and the version, the stored values are queued unchanged.
                    item.Value.Status = Stato.Cancellato;
                    // Deleted articles get the brand version, as changed ones do.
                    item.Value.LastUpdateVersion = br.LastUpdateVersion;
                    de.Articolo.Lista.Add(item.Value);
                }
            }
            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            // Any number of warnings collapses to 1.
            return  warnings == 0 ? warnings : 1;
        }

        /// <summary>
        /// Writes the short descriptions of the brand's articles, one per language column. For each
        /// row and each column and language pair, the method finds the article, reads its stored
        /// description for that language and queues a new or changed description. Any failure,
        /// including an unknown article code, abandons the remaining languages of that row, logs it
        /// and counts a warning. Returns 0 with no warnings and 1 otherwise.
        /// </summary>
        internal int CreateArticleDescriptionDataTable(DataTable data, Brand br, IQuoteContext db, Guid? ThreadID )
        {
            ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Descriptions: " + br.Descrizione + "...");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
            int warnings = 0;
            // Stored brand articles keyed by code, used only when the article isn't already queued
            // in de.
            IDictionary<string, Articolo> Arts = db.Articoli.AsNoTracking().Where(a => a.RifBrand.Id == br.Id && (a.Type == TipoArticolo.Articolo))
                                                 .ToDictionary(a => a.Codice, a => a);
            // Each column name is paired with a language Id. A column can feed more than one
            // language, since "Descr UK", "Descr NL" and "Descr FR" each appear twice with
            // different Ids.
            List<(string, Guid)> ColumnLanguages = new List<(string, Guid)>();
            ColumnLanguages.Add(("Descr UK", new Guid("af73aebc-0ba6-431a-b176-7a5c92f72b4a")));
            ColumnLanguages.Add(("Descr UK", new Guid("ec656892-4dfb-40b8-8ee5-60467fc02464")));
            ColumnLanguages.Add(("Descr NL", new Guid("0b7ff62e-e28b-4bb6-9486-410f67dca49b")));
            ColumnLanguages.Add(("Descr NL", new Guid("eaa91aff-028e-433e-ac9d-c155a86e69a4")));
            ColumnLanguages.Add(("Descr FR", new Guid("7d01b1b2-c724-4c5f-84b4-00fe2a22be3b")));
            ColumnLanguages.Add(("Descr FR", new Guid("b0cfdaaf-f619-4dc5-b36f-ce9cce19be19")));
            ColumnLanguages.Add(("Descr ES", new Guid("391557d7-01ab-4e43-8e8a-ee59f2133285")));
            ColumnLanguages.Add(("Descr IT", new Guid("8f1ca1a8-d6e5-4f86-a160-4594e685f2e7")));
            ColumnLanguages.Add(("Descr DE", new Guid("124a8c2d-1e87-43b9-bc68-94d0948dc348")));
            int count = 0;
            foreach (DataRow prod in data.Rows)
            {
                try
                {
                    count++;
                    foreach ((string, Guid) lingua in ColumnLanguages)
                    {
                        // The language is looked up only in de.Lingua.Lista, so that list must
                        // already hold these Ids.
                        Lingua Lingua = de.Lingua.Lista.Where(l => l.Id == lingua.Item2).FirstOrDefault();
                        bool mod = false;
                        // Articles queued earlier in this exchange, including new ones from
                        // CreateArticleDataTable, are found here first, with the database map as
                        // fallback. A code found in neither throws and ends this row.
                        Articolo Art = de.Articolo.Lista.Where(a => a.Codice == prod.Field<String>("Ref Diamond")).FirstOrDefault();
                        if (Art == null)
                        {
                            Arts.TryGetValue(prod.Field<String>("Ref Diamond"), out Art);
                            if (Art == null) throw new Exception(String.Format("Article with code {0} not found", prod.Field<String>("Ref Diamond")));
                        }
                        
                        // FirstOrDefault takes the first stored description for the article and
                        // language if there are several.
                        ArticoloDescrizione desc = db.ArticoliDescrizione.AsNoTracking().Include(a => a.RifArticolo).Include(a => a.RifLanguage).
                                            Where(p => p.RifArticolo.Id == Art.Id && p.RifLanguage.Id == Lingua.Id).FirstOrDefault();
                        
                        if (desc == null)
                        {
                            desc = new ArticoloDescrizione();
                            desc.DescrizBreve = prod.Field<String>(lingua.Item1);
                            desc.Status = Art.Status;
                            desc.Dataupdate = DateTime.UtcNow;
                            desc.RifLanguage = Lingua;
                            desc.RifArticolo = Art;
                            desc.Id = Guid.NewGuid();
                            desc.LastUpdateVersion = br.LastUpdateVersion;
                            // A new description is queued only when its text isn't empty, so an
                            // empty "Descr ES" cell creates no record for that language.
                            if (!desc.DescrizBreve.Equals("")) de.ArticoloDescrizione.Lista.Add(desc);
                        }
                        else
                        {
                            // A stored null text always counts as a change; otherwise the texts
                            // are compared with the invariant culture, which is case-sensitive.
                            mod = mod || desc.DescrizBreve == null ||  !desc.DescrizBreve.Equals(prod.Field<String>(lingua.Item1), StringComparison.InvariantCulture);
                            desc.DescrizBreve = prod.Field<String>(lingua.Item1);
                            // The description's status follows the article's, so an article status
                            // change also re-queues each of its stored descriptions met here.
                            mod = mod || (desc.Status != Art.Status);
                            desc.Status = Art.Status;
                            desc.Dataupdate = DateTime.UtcNow;
                            if (mod)
                            {
                                desc.LastUpdateVersion = br.LastUpdateVersion;
                                de.ArticoloDescrizione.Lista.Add(desc);
                            }

                        }
                    }
                    
                }
                catch (Exception e)
                {
                    if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing produtcs descriptions", ErrorID = 4333, RowNumber = count, ErrorMessage = e.Message }.WriteToLog();
                    new DataExchangeWriteLog() { ProcessName = "Importing produtcs descriptions", ErrorID = 4333, RowNumber = count, ErrorMessage = e.Message }.WriteToLog();
                    warnings++;
                }
            }

            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            // Any number of warnings collapses to 1.
            return warnings == 0 ? warnings : 1;
        }

        /// <summary>
        /// Links each row's article to an electrical connection and its property values. The
        /// connection code is ELE1 when the "Voltaggio" cell has text, otherwise ELE3 when
        /// "Voltaggio tri" has text. A new link is queued with all its properties, and an existing
        /// one is diffed by GetModificaProprietaAllacciamentoArticolo. Any exception is rethrown,
        /// so one bad row ends the whole pass, and the return value is always 0.
        /// </summary>
        internal int CreateConnectionTable(DataTable data, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            // Codes are upper-cased for this lookup. The pending list lookup below also upper-cases
            // the stored codes before comparing.
            IDictionary<string, Articolo> dicArt = db.Articoli.AsNoTracking().Where(a => a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo).ToDictionary(a => a.Codice.ToUpper(), a => a);
            IDictionary<string, Allacciamento> dicAll = db.Allacciamenti.AsNoTracking().ToDictionary(a => a.Codice, a => a);

            // Both loaders run before the row loop. The lookups below search
            // de.Allacciamento.Lista before dicAll, while GetListaProprietaAllacciamento2 searches
            // only de's lists.
            LoadTipiAllacciamento(db);
            LoadAllacciamenti(db);
            Allacciamento All = null;
            AllacciamentoArticolo AllArt = null;
            int count = 0;
            foreach (DataRow dr in data.Rows)
            {
                try
                {
                    count++;
                
                    // The row code is upper-cased, so "ab12" in the data matches a stored "AB12"
                    // both in de's list and in dicArt.
                    String sIntCode = dr.Field<String>("Ref Diamond").ToUpper();
                    Articolo ArtPadre = de.Articolo.Lista.Where(a => a.Codice != null && a.Codice.ToUpper().Equals(sIntCode)).FirstOrDefault();
                    if (ArtPadre == null)
                    {
                        dicArt.TryGetValue(sIntCode, out ArtPadre);
                        if (ArtPadre == null)
                        {
                            throw new Exception(String.Format("Error find article with Code = '{0}' for brand = {1}", sIntCode, br.Descrizione));
                            
                        }

                    }


                    // Properties are built before the connection is resolved. This call throws if
                    // the code's connection isn't in de.Allacciamento.Lista, and the rethrow below
                    // lets that end the pass.
                    List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta = GetListaProprietaAllacciamento2(dr);
                    string tipo = "";
                    if (!string.IsNullOrWhiteSpace( dr.Field<string>("Voltaggio"))) tipo = "ELE1";
                    else if (!string.IsNullOrWhiteSpace(dr.Field<string>("Voltaggio tri"))) tipo = "ELE3";
                    // The connection is looked up in de first, then in the stored map; if neither
                    // has the code, continue skips the row without counting it.
                    All = de.Allacciamento.Lista.Where(a => a.Codice.Equals(tipo)).FirstOrDefault();
                    if (All == null)
                    {
                        dicAll.TryGetValue(tipo, out All);
                        if (All == null)
                        {
                            continue;
                        }
                    }
                    // The stored link for this article and connection is loaded untracked with its
                    // properties, their units and their localized names, because the diff reads
                    // InternalName and overwrites values on these objects.
                    AllArt = db.AllacciamentoArticolo.Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni.Select(d => d.Lingua)))
                        .Include(r => r.Proprieta.Select(a => a.Proprieta.Um)).Include(a => a.Allacciamento).Include(a => a.Articolo).AsNoTracking()
                        .Where(b => (b.Articolo.Id == ArtPadre.Id) && (b.Allacciamento.Id == All.Id)).FirstOrDefault();

                    bool mod = false;

                    if (AllArt == null)
                    {
                        // A new link receives every built property. Each property points back at
                        // the link and is stamped and queued on its own, as well as being
                        // reachable through AllArt.Proprieta.
                        AllArt = new AllacciamentoArticolo()
                        {
                            Allacciamento = All,
                            Articolo = ArtPadre,
                            Id = Guid.NewGuid()
                        };

                        foreach (ProprietaIstanzaAllacciamentoArticolo proprieta in listaProprieta)
                        {
                            proprieta.AllacciamentoArticolo = AllArt;
                            proprieta.LastUpdateVersion = br.LastUpdateVersion;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprieta);
                        }
                        AllArt.Proprieta = listaProprieta;
                        AllArt.LastUpdateVersion = br.LastUpdateVersion;
                        de.AllacciamentoArticolo.Lista.Add(AllArt);
                    }
                    else
                    {
                        // The link itself is queued only when the diff reports a change; the diff
                        // queues changed and removed properties separately.
                        mod |= GetModificaProprietaAllacciamentoArticolo(AllArt, listaProprieta,br);
                        if (mod)
                        {
                            AllArt.LastUpdateVersion = br.LastUpdateVersion;
                            de.AllacciamentoArticolo.Lista.Add(AllArt);
                        }
                    }
                }
                catch (Exception)
                {
                    // The rethrow keeps the original stack trace; this pass keeps no warning count
                    // and writes no row log.
                    throw;
                }
            }
            int warnings = 0;
            return warnings;
        }


        /// <summary>
        /// Builds unsaved property instances for one row's connection. The connection type is
        /// chosen as the caller does, and a row with neither voltage column set returns an empty
        /// list. Each property type defined for the connection's type becomes an instance valued
        /// from the row: POWER reads "Potenza" as a double, VOLTAGE reads the matching voltage
        /// column, and DIAMETER picks a column by the row's "TIPO" value. Recognised names without
        /// a rule, such as HEIGHT, still yield an instance with no value. Errors in the loop are
        /// logged, and the list built so far is returned.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento2(DataRow dr)
        {
            string tipo = "";
            if (!string.IsNullOrWhiteSpace(dr.Field<string>("Voltaggio"))) tipo = "ELE1";
            else if (!string.IsNullOrWhiteSpace(dr.Field<string>("Voltaggio tri"))) tipo = "ELE3";
            else
            {
                return new List<ProprietaIstanzaAllacciamentoArticolo>();
            }
            Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice == tipo).FirstOrDefault();
            if (All == null)
            {
                // This throw sits outside the try, so it reaches the caller instead of being
                // logged here.
                throw new Exception(String.Format("Error find connection with Codice = '{0}'", tipo));
            }
            List<ProprietaIstanzaAllacciamentoArticolo> Lista = new List<ProprietaIstanzaAllacciamentoArticolo>();
            try
            {
                // Property types are matched by the Id of the connection's own Type.
                IEnumerable<ProprietaTipoAllacciamento> props = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null
                && pt.TipoAllacciamento.Id == All.Type.Id);

                if (props != null && props.Count() > 0)
                {
                    foreach (ProprietaTipoAllacciamento pta in props.ToList())
                    {
                        // A missing Proprieta throws; the catch logs it and ends the loop, keeping
                        // the instances already added.
                        Proprieta prop = de.Proprieta.Lista.Where(p => p.Id == pta.Proprieta.Id).FirstOrDefault();
                        if (prop == null) throw new Exception(String.Format("Error find prop with Id = '{0}'", pta.Proprieta.Id));
                        // A property with an empty internal name produces no instance.
                        if (prop.InternalName == "") continue;

                        double? dblVal = null;
                        ValoreLocalizzato strVal = null;
                        switch (prop.InternalName.ToUpper())
                        {
                            case "ANNOTATIONS":
                                break;
                            case "DIAMETER":
                                {
                                    // The column read is "Tipo".ToUpper(), that is "TIPO". HW
                                    // reads sWCInletHot, CW reads sWCInletCold, STEAM or GAS read
                                    // sGCInlet, and DR, DR1 or DR2 read sWDOutlet; any other value
                                    // leaves strVal null.
                                    if (dr.Field<String>("Tipo".ToUpper()) == "HW")  strVal = AddValoreLocalizzato(dr.Field<String>("sWCInletHot"));
                                    else if (dr.Field<String>("Tipo".ToUpper()) == "CW") strVal = AddValoreLocalizzato(dr.Field<String>("sWCInletCold"));
                                 else if (dr.Field<String>("Tipo".ToUpper()) == "STEAM" || dr.Field<String>("Tipo".ToUpper()) == "GAS") strVal = AddValoreLocalizzato(dr.Field<String>("sGCInlet"));
                                                                          
                                    else if (dr.Field<String>("Tipo".ToUpper()) == "DR" || dr.Field<String>("Tipo".ToUpper()) == "DR1" || dr.Field<String>("Tipo".ToUpper()) == "DR2") strVal = AddValoreLocalizzato(dr.Field<String>("sWDOutlet"));
                                    break;
                                }
                            case "ELECTRICAL_CURRENT":
                                break;

                            case "FREQUENCY":
                                break;

                            case "HEIGHT":
                                break;

                            case "MAX_PRESSURE":
                                break;

                            case "MINIMUM_PRESSURE":
                                break;

                            case "POWER":
                                {
                                    // Only ELE1 or ELE3 get this far, so power is always read from
                                    // "Potenza" through StringToDouble.
                                    if ((tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3")  || tipo == "FMS") dblVal = StringToDouble(dr.Field<String>("Potenza"));
                                    
                                }
                                break;

                            case "PRESSURE_LOSS":
                                break;

                            case "RATED_PRESSURE":
                                break;

                            case "TEMPERATURE":
                                break;

                            case "VOLTAGE":
                                {
                                   if(tipo=="ELE1") strVal = AddValoreLocalizzato(dr.Field<String>("Voltaggio"));
                                    else if (tipo == "ELE3") strVal = AddValoreLocalizzato(dr.Field<String>("Voltaggio tri"));
                                }
                                break;
                            // continue skips the Add below, so an unknown name gets no instance;
                            // every break above falls through to Add, even when no value was set.
                            default: continue;
                        }
                        // Instances start with no link. The caller assigns AllacciamentoArticolo
                        // for new links, and the diff copies values into stored ones.
                        Lista.Add(new ProprietaIstanzaAllacciamentoArticolo() { ValueType = prop.ValueType, DblValue = dblVal, IntValue = null, DateValue = null, Proprieta = prop, StrValue = strVal, AllacciamentoArticolo = null, Id = Guid.NewGuid() });
                    }
                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "CreaateConnectionTable - Proprieta", ErrorID = 4342, RowNumber = 0, ErrorMessage = e.Message + "Codice " + dr.Field<String>("sIntCode") }.WriteToLog();
            }
            return Lista;
        }
        /// <summary>
        /// Diffs a link's stored properties against freshly built ones and queues the differences
        /// itself. A stored property whose Proprieta Id is absent from the new list is marked
        /// deleted and queued. A stored property matched by internal name takes the new value type,
        /// the value field for that type and the new Proprieta; when any of these differ it is
        /// reactivated, stamped and queued. The returned flag tells the caller whether to queue the
        /// link.
        /// </summary>
        private bool GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo AllArt, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, Brand br)
        {
            // mod is fixed at true and serves only to set daModificare when a property is deleted.
            bool mod =  true;
            List<ProprietaIstanzaAllacciamentoArticolo> LpOld = AllArt.Proprieta;
            bool daModificare = false;
            foreach (ProprietaIstanzaAllacciamentoArticolo oldPr in LpOld)
            {
                if (!listaProprieta.Select(a => a.Proprieta.Id).Contains(oldPr.Proprieta.Id))
                {
                    oldPr.Status = Stato.Cancellato;
                    daModificare |= mod;
                    oldPr.LastUpdateVersion = br.LastUpdateVersion;
                    de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(oldPr);
                }
                else
                {
                    foreach (ProprietaIstanzaAllacciamentoArticolo newPr in listaProprieta)
                    {
                        if (oldPr.Proprieta.InternalName.Equals(newPr.Proprieta.InternalName))
                        {
                            // The flag restarts at false for each matched pair, so it holds this
                            // pair's comparison; later deletions in the loop can set it again.
                            daModificare = false;
                            daModificare |= oldPr.ValueType != newPr.ValueType;
                            oldPr.ValueType = newPr.ValueType;
                            // Only the value field for the new value type is compared and copied,
                            // and the other value fields keep what they held. For example, with
                            // TypeDouble an old DblValue of 3.5 and a new one of 4.0 mark a change
                            // and set DblValue to 4.0.
                            if (oldPr.ValueType == ValueTypes.TypeDouble)
                            {
                                daModificare = daModificare || oldPr.DblValue != newPr.DblValue;
                                oldPr.DblValue = newPr.DblValue;
                            }
                            else if (oldPr.ValueType == ValueTypes.TypeInt)
                            {
                                daModificare = daModificare || oldPr.IntValue != newPr.IntValue;
                                oldPr.IntValue = newPr.IntValue;
                            }
                            else if (oldPr.ValueType == ValueTypes.TypeDate)
                            {
                                daModificare = daModificare || oldPr.DateValue != newPr.DateValue;
                                oldPr.DateValue = newPr.DateValue;
                            }
                            else if (oldPr.ValueType == ValueTypes.TypeString)
                            {
                                // A stored null string counts as changed only when the new one
                                // isn't null; a stored value is compared with its Equals.
                                daModificare = daModificare || (oldPr.StrValue != null && !oldPr.StrValue.Equals( newPr.StrValue)) || (oldPr.StrValue == null && newPr.StrValue != null);
                                oldPr.StrValue = newPr.StrValue;
                            }
                            daModificare |= oldPr.Proprieta.Id != newPr.Proprieta.Id;
                            oldPr.Proprieta = newPr.Proprieta;
                            if (daModificare)
                            {
                                oldPr.Status = Stato.Attivo;
                                oldPr.LastUpdateVersion = br.LastUpdateVersion;
                                de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(oldPr);
                            }
                        }
                    }
                }
            }

            return daModificare;
        }
        /// <summary>
        /// Rebuilds the brand's navigation tree from the CadBlocks folder under the private
        /// attachment path. Each top folder becomes a section node, subfolders become nested
        /// sections, and .dwg files become leaf nodes pointing at the article whose Filedwg matches
        /// the file name. The header is reused or created and is always queued with the brand
        /// version. Failed nodes are counted in count, but the method returns 0.
        /// </summary>
        internal int CreateNavigationDataTable(DataTable data, IQuoteContext db, Brand br, Guid? ThreadID)
        {

            NavigazioneTestata nt = db.NavigazioniTestate.Include(n => n.Brand).AsNoTracking().Where(n => n.Brand.Id == br.Id).FirstOrDefault();
            if (nt == null)
            {
                nt = new NavigazioneTestata() { Id = Guid.NewGuid(), Brand = br, LastUpdateVersion = br.LastUpdateVersion };
            }
            nt.LastUpdateVersion = br.LastUpdateVersion;
            de.NavigazioneTestata.Lista.Add(nt);
            int count = 0;

            // Articles are keyed by Filedwg, so a leaf file "oven.dwg" finds the article whose
            // Filedwg is exactly "oven.dwg". Two articles sharing a Filedwg, or a null one, make
            // ToDictionary throw.
            IDictionary<string, Articolo> artsDb = db.Articoli.AsNoTracking().Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo).Distinct().ToDictionary(a => a.Filedwg, a => a);

            // Kept in fields because InserisciSottoRami recurses without these parameters.
            navArtsDb = artsDb;
            navBrand = br;
            // For example, with LibraryFolder "Brands/X" the tree is read from
            // PrivateAttachmentPath/CustomerData/Brands/X/CadBlocks.
            String percorsoNav = Path.Combine(db.PrivateAttachmentPath, "CustomerData", br.LibraryFolder, "CadBlocks");

            // Substring drops the parent path and its separator, leaving bare folder names.
            IEnumerable<String> cartelle = Directory.EnumerateDirectories(percorsoNav).Select(a => a.Substring(percorsoNav.Length + 1));
            // Top folders must start with an integer followed by a space, such as "10 Ovens"; a
            // name without one makes int.Parse throw and ends the method. Folders are walked from
            // the highest number down.
            cartelle = cartelle.OrderByDescending(a => int.Parse(a.Split(' ')[0]));
            Navigazione Next = null;
            foreach (String cartella in cartelle)
            {
                // Each new node's Next is the node created just before it. Folders "1 A", "2 B"
                // and "3 C" are created in the order 3, 2, 1, so 3.Next is null, 2.Next is 3 and
                // 1.Next is 2, and the chain from 1 runs upward. A failed AddRamo returns null,
                // which becomes both the next sibling's Next and the parent passed below.
                Next = AddRamo(cartella, null, nt, br, db, Next, ref count, null);

                String percorsoNavDiamondMod = Path.Combine(percorsoNav, cartella);
                InserisciSottoRami(percorsoNavDiamondMod, Next, ref count);
            }

            int warnings = 0;
            return warnings;


        }
        /// <summary>
        /// Adds the .dwg files of a folder as leaves under Parent, then each subfolder as a section
        /// with its own recursive walk. Leaves and subfolders share one Next chain, so the first
        /// subfolder's Next is the last leaf created. Subfolders are taken in descending name
        /// order, so following Next from the last one created gives ascending names. Missing
        /// articles are counted in warning.
        /// </summary>
        private void InserisciSottoRami(String RamoPadre, Navigazione Parent, ref int warning)
        {
            IOrderedEnumerable<String> subRames = Directory.EnumerateDirectories(RamoPadre).Select(a => a.Substring(RamoPadre.Length + 1)).OrderByDescending(a => a);
            Navigazione Next = null;

            IEnumerable<String> filesFoglie = Directory.GetFiles(RamoPadre, "*.dwg").Select(a => a.Substring(RamoPadre.Length + 1));
            foreach (String f in filesFoglie)
            {
                // The file name keeps its extension when looked up in navArtsDb; leaves get no
                // header and no thread id.
                Next = AddFoglia(f, Parent, navArtsDb, null, Next, null, ref warning);
            }

            foreach (String s in subRames)
            {
                // Sub-branches get no header and no context; only top folders are tied to nt.
                Next = AddRamo(s, Parent, null, navBrand, null, Next, ref warning, null);
                InserisciSottoRami(Path.Combine(RamoPadre, s), Next, ref warning);
            }
        }

        /// <summary>
        /// Creates a section article for a folder, queues it with descriptions built from the
        /// folder name, and queues a navigation node under padre with the given Next. Any exception
        /// adds a warning, is logged and returns null.
        /// </summary>
        private Navigazione AddRamo(String Ramo, Navigazione padre, NavigazioneTestata nt, Brand br, IQuoteContext db
            , Navigazione Next, ref int warnings, Guid? ThreadID)
        {
            Navigazione nav = null;
            try
            {
                Articolo art = new Articolo() { Id = Guid.NewGuid(), Type = TipoArticolo.Sezione, RifBrand = br, LastUpdateVersion = br.LastUpdateVersion };
                de.Articolo.Lista.Add(art);
                // The result is ignored: LoadDescriptionDiamond logs its own failure and the node
                // is still created. A null brand version is passed as 0.
                if (!LoadDescriptionDiamond(art, Ramo, br.LastUpdateVersion.GetValueOrDefault(),  db))
                {
                }

                nav = new Navigazione() { Id = Guid.NewGuid(), RadiceNavigazione = nt, Articolo = art, Parent = padre, Next = Next };
                de.Navigazione.Lista.Add(nav);
            }
            catch (Exception e)
            {
                warnings = warnings + 1;
                if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "AddRamo", ErrorID = 4344, ErrorMessage = string.Format("{0}", e.Message) }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "AddRamo", ErrorID = 4344, ErrorMessage = string.Format("{0}", e.Message) }.WriteToLog();
                return null;

            }

            return nav;
        }

        /// <summary>
        /// Creates a leaf node for a .dwg file name whose article is in artsDb. An unknown name
        /// throws inside the try, so it is counted as a warning, logged and returned as null, and
        /// the caller uses that null as the next sibling's Next.
        /// </summary>
        private Navigazione AddFoglia(string fileName, Navigazione padre,
            IDictionary<string, Articolo> artsDb, NavigazioneTestata nt, Navigazione Next, Guid? ThreadID, ref int warnings)
        {
            Navigazione nav = null;

            try
            {
                Articolo art;
                artsDb.TryGetValue(fileName, out art);

                if (art == null)
                {
                    throw new Exception(String.Format("Error find article with Codice = '{0}'", fileName));
                }

                nav = new Navigazione() { Id = Guid.NewGuid(), RadiceNavigazione = nt, Articolo = art, Parent = padre, Next = Next };
                de.Navigazione.Lista.Add(nav);

            }
            catch (Exception e)
            {
                warnings = warnings + 1;
                if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "AddFoglia", ErrorID = 4345, ErrorMessage = string.Format("{0}", e.Message) }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "AddFoglia", ErrorID = 4345, ErrorMessage = string.Format("{0}", e.Message) }.WriteToLog();
                return null;
            }

            return nav;
        }

        /// <summary>
        /// Queues two descriptions for a section article, built by CreateArtDesc from the folder
        /// name, one for each fixed language Id. These two Ids are the ones paired with the "Descr
        /// FR" column in CreateArticleDescriptionDataTable. Errors are logged and return false.
        /// </summary>
        private bool LoadDescriptionDiamond(Articolo art, string Ramo, int Versione,  IQuoteContext db)
        {
            try
            {
                ArticoloDescrizione desRam = CreateArtDesc(art, new Guid("7d01b1b2-c724-4c5f-84b4-00fe2a22be3b"), Ramo, Versione, db);
                de.ArticoloDescrizione.Lista.Add(desRam);
                desRam = CreateArtDesc(art, new Guid("b0cfdaaf-f619-4dc5-b36f-ce9cce19be19"), Ramo, Versione, db);
                de.ArticoloDescrizione.Lista.Add(desRam);
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = "LoadDescription", ErrorID = 4346, ErrorMessage = e.Message }.WriteToLog();
                return false;
            }



            return true;
        }

        /// <summary>
        /// Builds the sell price list for the brand and writes it to its exchange file. It returns 2
        /// when the brand, its navigation tree or the EUR currency is missing. Otherwise it returns
        /// 0 when there are no warnings and 1 when there are any.
        /// </summary>
        internal int CreatePriceListDataTable(DataTable data, IQuoteContext db, Brand br, ref List<string> Listini)
        {
            // br?.Descrizione avoids a throw here, so the start is logged before the null check.
            new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreatePriceListDataTable", ErrorMessage = "****** START ******", parameters = br?.Descrizione}.WriteToLog();


            Brand brnd = br;
            if (brnd == null)
            {
                new DataExchangeWriteLog() { ErrorID = 0, ProcessName = "CreatePriceListDataTable", ErrorMessage = String.Format("No brand found with name: {0}", br?.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreatePriceListDataTable", ErrorMessage = "****** END ******" }.WriteToLog();

                return 2;
            }
            NavigazioneTestata nt = db.NavigazioniTestate.AsNoTracking().Where(n => n.Brand.Id == brnd.Id).FirstOrDefault();
            if (nt == null)
            {
                new DataExchangeWriteLog() { ErrorID = 0, ProcessName = "CreatePriceListDataTable", ErrorMessage = String.Format("No Navigation found for brand: {0}", br.Descrizione) }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreatePriceListDataTable", ErrorMessage = "****** END ******" }.WriteToLog();
                return 2;
            }
            Valuta vl = db.Valute.AsNoTracking().Where(n => n.Sigla == "EUR").FirstOrDefault();
            if (vl == null)
            {
                new DataExchangeWriteLog() { ErrorID = 0, ProcessName = "CreatePriceListDataTable", ErrorMessage = String.Format("No Valuta found with name: {0}", "EUR") }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreatePriceListDataTable", ErrorMessage = "****** END ******" }.WriteToLog();
                return 2;
            }
            int warnings = 0;
            // de is replaced before each pass, so the written file holds only price-list records;
            // de no longer points at records queued by earlier passes.
            de = new DataExchange(DataExchangeType.PriceList);
            // Warnings add up across both calls through the ref parameter.
            ImportaListino( db, br, nt, vl, data, ref warnings, ref Listini,true);
            de = new DataExchange(DataExchangeType.PriceList);
            ImportaListino(db, br, nt, vl, data, ref warnings, ref Listini, false);
         
            return warnings == 0 ? warnings : 1;
        }

        /// <summary>
        /// Builds or updates the brand's "SELL PRICE LIST", queues each row's catalogue price, then
        /// writes de to an .iql file and copies it to an export folder. The list path is appended
        /// to Listini. Row failures are counted in warnings and don't stop the loop; failures while
        /// writing or copying the file are not caught here.
        /// </summary>
        private void ImportaListino(IQuoteContext db, Brand br, NavigazioneTestata nt, Valuta vl, DataTable data, ref int warnings, ref List<string> Listini, bool isVendita)
        {
            // The file holds only the catalogue (sell) price, so the purchase pass has no list to
            // build.
            if (!isVendita) return;
            Listino lis = db.Listini.AsNoTracking().Where(n => n.Descrizione == "SELL PRICE LIST" && n.RifIdBrand_Id == br.Id ).FirstOrDefault();
            bool mod = false;
            if (lis == null)
            {
                lis = new Listino() { Id = Guid.NewGuid() };
                lis.Albero = nt;
                lis.Descrizione = "SELL PRICE LIST";
                lis.RifIdBrand = br;
                lis.TipoListino = TipoListino.Prezzo;
                lis.DataValidita = null;
                lis.Valuta = vl;
                lis.Dataupdate = DateTime.UtcNow;
                lis.Status = Stato.Attivo;
                lis.LastUpdateVersion = br.LastUpdateVersion;
                de.Listino.Lista.Add(lis);
            }
            else
            {
                // An existing list is queued only when its tree, a validity date or its currency
                // differ; Dataupdate, Status and brand are overwritten without counting as a
                // change.
                mod |= lis.Albero != nt;
                lis.Albero = nt;
                lis.RifIdBrand = br;
                mod |= lis.DataValidita.HasValue;
                lis.DataValidita = null;
                mod |= lis.Valuta != vl;
                lis.Valuta = vl;
                lis.Dataupdate = DateTime.UtcNow;
                lis.Status = Models.Stato.Attivo;
                if (mod)
                {
                    lis.LastUpdateVersion = br.LastUpdateVersion;
                    de.Listino.Lista.Add(lis);
                }

            }

             // All brand articles of any type, loaded once; each row finds its article by exact
             // code in this list.
             var db_Arts =  db.Articoli.AsNoTracking().Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id).ToList();
            
            int count = 0;
            foreach (DataRow dr in data.Rows)
            {
                try
                {
                    Articolo ArtCorr = null;
                    Articolo ArtPadre = null;
                    Articolo Art = null;


                    List<PrezzoListino> rowsToDbCheck = new List<PrezzoListino>();
                    count++;
                    string CodiceArticolo = dr.Field<String>("Ref Diamond");
                    // Art is null when the code isn't stored, and a new price below is then
                    // created with no article.
                    Art = db_Arts.Where(a => a.Codice == CodiceArticolo).FirstOrDefault();
                    if (ArtCorr != null && ArtCorr != ArtPadre)
                    {
                        var pDel = db.PrezziListini.AsNoTracking().Where(a => a.Articolo.Id == ArtCorr.Id).ToList();
                        foreach (var p in pDel)
                            if (!rowsToDbCheck.Contains(p))
                            {
                                p.Status = Stato.Cancellato;
                                de.PrezzoListino.Lista.Add(p);

                            }
                        ArtCorr = ArtPadre;
                        rowsToDbCheck.Clear();
                    }

                    if (ArtCorr == null) ArtCorr = ArtPadre;

                    //Prezzi
                    mod = false;
                    // Prices are matched by article code within this list. A new price is stamped
                    // with the brand version.
                    PrezzoListino prez = db.PrezziListini.Include(l => l.Listino).Include(a => a.Articolo).AsNoTracking().Where(p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id).FirstOrDefault();

                    if (prez == null)
                    {
                        // The price comes from the "Prezzo Catalogo" column through
                        // StringToDouble.
                        prez = new PrezzoListino() { Articolo = Art, Listino = lis, Prezzo = StringToDouble(dr.Field<String>("Prezzo Catalogo")), Id = Guid.NewGuid() };
                        rowsToDbCheck.Add(prez);
                        prez.LastUpdateVersion = br.LastUpdateVersion;
                        de.PrezzoListino.Lista.Add(prez);

                    }
                    else
                    {

                        // An existing price is queued only when the parsed catalogue price
                        // differs.
                        mod = mod || prez.Prezzo != StringToDouble(dr.Field<String>("Prezzo Catalogo"));
                        prez.Prezzo = StringToDouble(dr.Field<String>("Prezzo Catalogo"));
                        rowsToDbCheck.Add(prez);
                        if (mod)
                        {
                            prez.LastUpdateVersion = br.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(prez);
                        }
                    }
                }
                catch (Exception e)
                {
                    warnings = warnings + 1;
                    new DataExchangeWriteLog() { ErrorID = 0, ProcessName = "CreatePriceListTable", RowNumber = count, ErrorMessage=e.Message }.WriteToLog();
                }
            }

            //Salvo il file di interscambio
            String fileName = String.Format("{0}_{1}_{2}",lis.Id, br.LastUpdateVersion - 1, br.LastUpdateVersion);
            // The name joins the list Id with the previous and the current brand version, so
            // version 12 gives "<Id>_11_12"; the file goes under LibPath/Db/<LibraryFolder>.
            String path = String.Format("{0}/Db/{1}/{2}.iql", IQuoteContext.LibPath, br.LibraryFolder, fileName);

            de.WriteXml(path, false, "", "", lis.Descrizione);
            RecordFileHash(path, db);

            // The copy goes to .Export in the parent of LibraryFolder, so "Brands/X" puts it in
            // LibPath/Db/Brands/.Export. File.Copy overwrites an existing file, and the folder
            // must already exist.
            String copyPath = String.Format("{0}/Db/{1}/.Export/{2}.iql", IQuoteContext.LibPath, Path.GetDirectoryName( br.LibraryFolder), fileName);
            File.Copy(path, copyPath, true);
            // Listini receives the main path, not the export copy.
            Listini.Add(path);
        }
    }
    #endregion
}
