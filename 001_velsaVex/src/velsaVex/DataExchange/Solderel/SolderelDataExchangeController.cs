/*
 * Imports one brand's catalog from DataTables into article, description and navigation entities,
 * and copies its picture files into the library folder. CreateArticleDataTable matches rows to
 * stored articles by code, adds new or changed ones to de.Articolo.Lista and marks stored codes
 * absent from the data as Cancellato. CreateArticleDescriptionDataTable then attaches per-language
 * texts, looking in that same list first so articles created earlier in the run are found.
 * CreateNavigationDataTable builds a tree under a per-brand root: one section article per
 * LevelCode group with product leaves beneath it, chained through Next by GetNext. Each import
 * method counts failing rows, logs them, keeps going and returns 0 for a clean run or 1 otherwise,
 * while ControllaDifferenze and CopyLibraryFiles handle the files, renaming each picture after its
 * product folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Data.Entity;
using velsaVex.Models;
using velsaVex.Controllers;
using velsaVex.DAL;

namespace velsaVex.DataExchange.Solderel
{
    /// <summary>
    /// Every direct use of db in this class is a read; the entities built here are added to the
    /// lists under de.
    /// </summary>
    internal class SolderelDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Takes the library root from the static IQuoteContext.LibPath; ControllaDifferenze and
        /// CopyLibraryFiles build every target path under it.
        /// </summary>
        internal SolderelDataExchangeController()
        {
            LibPath = IQuoteContext.LibPath;
        }

        /// <summary>
        /// Parses a text such as "600×700×850 mm" into L, P and H: "mm" is removed, trailing spaces
        /// are trimmed and the text is split on the multiplication sign, giving 600, 700 and 850.
        /// Null or empty input yields three zeros. Fewer than three parts or a non-numeric part
        /// throws, and the caller's row catch counts that row as an error. Double.Parse follows the
        /// current culture for the decimal separator.
        /// </summary>
        private Dictionary<string, double> GetMeasure(string value)
        {
            string[] strValues = { "0", "0", "0" };
            if (!String.IsNullOrEmpty(value))
            {
                value = value.Replace("mm", "");
                value = value.TrimEnd(' ');
                strValues = value.Split('×');
            }

            Dictionary<string, double> result = new Dictionary<string, double>();
            result.Add("L", Double.Parse(strValues[0]));
            result.Add("P", Double.Parse(strValues[1]));
            result.Add("H", Double.Parse(strValues[2]));

            return result;
        }

        /// <summary>
        /// Strips " W" and parses the rest, so "1500 W" gives 1500. Unlike GetMeasure it does not
        /// throw on bad text: a failed TryParse leaves 0, as does null or empty input.
        /// </summary>
        private double GetPower(string value)
        {
            double power = 0;
            if (!String.IsNullOrEmpty(value))
            {
                value = value.Replace(" W", "");
                Double.TryParse(value, out power);
            }
            return power;
        }

        /// <summary>
        /// Inserts or updates the brand's articles from rows with Code, Model, Dimensions,
        /// NetWeight, ElectricPower and PackagingDimensions columns. A failing row is counted,
        /// logged with its 1-based position and skipped; the loop continues. Returns 0 when every
        /// row succeeded, otherwise 1.
        /// </summary>
        internal int CreateArticleDataTable(DataTable data, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            // Always true; the deletion pass ORs it in to mark a stored code as present in the
            // data.
            var cambiamento = true;
            {
                ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Registry: " + br.Descrizione + "...");
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

                // In this method each message is written twice: to the thread's log when a
                // ThreadID is given, and always through the parameterless writer.
                if (ThreadID != null) 
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters = br.Descrizione }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** START ******", parameters = br.Descrizione }.WriteToLog();

                // The supplier is looked up first in de.Anagrafica.Lista, then in the database,
                // and is created with a fresh Id only when neither has it. It is added to the list
                // only when no entry with its Id is already there, so a second call reuses the
                // same record instead of adding a duplicate.
                var forn = de.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == "Solderel").FirstOrDefault();
                if (forn == null)
                {
                    forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == "Solderel").FirstOrDefault();
                    if (forn == null) forn = new Anagrafica { Ragionesociale = "Solderel", Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore };
                    if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null) de.Anagrafica.Lista.Add(forn);
                }

                int errori = 0;
                // Snapshot of the brand's stored articles keyed by Codice, loaded with
                // AsNoTracking so the context does not track edits to these objects; a change
                // takes effect only through adding the object to de.Articolo.Lista. Two stored
                // articles with the same Codice make ToDictionary throw here, before the row loop
                // and outside any catch.
                IDictionary<string, Articolo> readOnlyArts =
                                db.Articoli.Include(a => a.RifBrand).Include(a => a.RifFornitore)
                                    .Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo)
                                    .AsNoTracking().ToDictionary(a => a.Codice, a => a);

                Articolo art;
                int contatore = 0;

                foreach (DataRow prod in data.Rows)
                {
                    try
                    {
                        // Incremented before any work so the logged RowNumber is the 1-based
                        // position of the failing row.
                        contatore++;
                        var modified = false;
                        // TryGetValue sets art to null on a miss, so the previous row's article
                        // never carries over. A null Code throws here and fails the row.
                        readOnlyArts.TryGetValue(prod.Field<string>("Code"), out art);
                        // New code: every field is taken from the row or set to a default, and the
                        // article is always added.
                        if (art == null)
                        {
                            art = new Articolo
                            {
                                Id = Guid.NewGuid(),
                                RifBrand = br,
                                RefRevisione = null,
                                RifFornitore = null,
                                Codice = prod.Field<string>("Code"),
                                Modello = prod.Field<string>("Model"),
                                Status = Stato.Attivo,
                                Dataupdate = DateTime.UtcNow,
                                Type = TipoArticolo.Articolo,
                            };

                            Dictionary<string, double> values = GetMeasure(prod.Field<string>("Dimensions"));
                            art.Larghezza = values["L"];
                            art.Profondita = values["P"];
                            art.Altezza = values["H"];
                            art.Peso = StringToDouble(prod.Field<string>("NetWeight"));
                            art.Volume = 0;
                            art.KwGas = 0;
                            art.KwElettrico = GetPower(prod.Field<string>("ElectricPower")) / 1000; // viene fornito in Watt, lo salviamo in KW;
                            art.KwVapore = 0;

                            values = GetMeasure(prod.Field<string>("PackagingDimensions"));
                            art.LarghezzaImballo = values["L"];
                            art.ProfonditaImballo = values["P"];
                            art.AltezzaImballo = values["H"];
                            art.PesoImballo = 0;
                            art.VolumeImballo = 0;
                            art.CodPnc = "";
                            art.KwRefrigerante = 0;
                            // The picture name is always the product code plus ".jpg". This
                            // matches the names CopyLibraryFiles gives to the copied pictures.
                            art.Filephoto = prod.Field<string>("Code") + ".jpg"; ;
                            art.Filedwg = "";
                            art.FileRfa = "";
                            art.RifFornitore = forn;
                            art.LastUpdateVersion = br.LastUpdateVersion;

                            // New articles exist only in this list and not in any database
                            // snapshot, which decides what the later description and navigation
                            // passes can find.
                            de.Articolo.Lista.Add(art);
                        }
                        else
                        {
                            // Known code: each compared field is overwritten, and modified records
                            // whether any of them differed. Dataupdate, Type, CodPnc,
                            // KwRefrigerante and Filedwg are overwritten without being compared,
                            // so a change to them alone does not add the article.
                            modified |= !art.Codice.Equals(prod.Field<string>("Code"));
                            art.Codice = prod.Field<string>("Code");
                            modified |= !art.Modello.Equals(prod.Field<string>("Model"));
                            art.Modello = prod.Field<string>("Model");
                            modified |= !(art.Status == Stato.Attivo);
                            art.Status = Stato.Attivo;
                            art.Dataupdate = DateTime.UtcNow;
                            art.Type = TipoArticolo.Articolo;

                            Dictionary<string, double> values = GetMeasure(prod.Field<string>("Dimensions"));
                            // Once modified is true the || skips the remaining comparisons; the
                            // assignments below still run, so every field is still updated.
                            modified = modified || art.Larghezza != values["L"];
                            art.Larghezza = values["L"];
                            modified = modified || art.Profondita != values["P"];
                            art.Profondita = values["P"];
                            modified = modified || art.Altezza != values["H"];
                            art.Altezza = values["H"];
                            modified = modified || art.Peso != StringToDouble(prod.Field<string>("NetWeight"));
                            art.Peso = StringToDouble(prod.Field<string>("NetWeight"));
                            modified = modified || art.KwElettrico != GetPower(prod.Field<string>("ElectricPower")) / 1000;
                            art.KwElettrico = GetPower(prod.Field<string>("ElectricPower")) / 1000; // viene fornito in Watt, lo salviamo in KW;

                            values = GetMeasure(prod.Field<string>("PackagingDimensions"));
                            modified = modified || art.LarghezzaImballo != values["L"];
                            art.LarghezzaImballo = values["L"];
                            modified = modified || art.ProfonditaImballo != values["P"];
                            art.ProfonditaImballo = values["P"];
                            modified = modified || art.AltezzaImballo != values["H"];
                            art.AltezzaImballo = values["H"];
                            art.CodPnc = "";
                            art.KwRefrigerante = 0;
                            // The stored photo name is compared against Code plus ".jpg", so an
                            // article with any other photo name is added again with this name.
                            modified = modified || !art.Filephoto.Equals(prod.Field<string>("Code") + ".jpg");
                            art.Filephoto = prod.Field<string>("Code") + ".jpg";
                            ;
                            art.Filedwg = "";
                            // A supplier change counts only when both the old and the new supplier
                            // exist; an article that had no supplier gets forn without being
                            // marked modified.
                            modified = modified || (art.RifFornitore != null && forn != null && art.RifFornitore.Id != forn.Id);
                            art.RifFornitore = forn;

                            // Only changed articles are stamped with the brand's LastUpdateVersion
                            // and added; unchanged ones stay out of de.Articolo.Lista.
                            if (modified)
                            {
                                art.LastUpdateVersion = br.LastUpdateVersion;
                                de.Articolo.Lista.Add(art);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 4337, RowNumber = contatore, ErrorMessage = ex.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 4337, RowNumber = contatore, ErrorMessage = ex.Message }.WriteToLog();

                        errori++;
                    }
                }

                //Gestione delle cancellazioni
                Boolean exist = false;
                // Deletion pass: each stored code is searched among all rows, so the cost grows
                // with stored articles times rows. A code counts as present if any row has it,
                // even a row that failed above, so a failing row does not get its article
                // cancelled.
                foreach (KeyValuePair<string, Articolo> art2 in readOnlyArts)
                {
                    exist = false;
                    foreach (DataRow prod in data.Rows)
                    {
                        if (art2.Key.Equals(prod.Field<string>("Code")))
                        {
                            exist |= cambiamento;
                        }
                        else exist = exist | false;
                    }
                    // Codes missing from the data are marked Cancellato, version-stamped and
                    // added. Example: stored A, B and C with rows for A and C leaves only B added
                    // as Cancellato.
                    if (!exist)
                    {
                        //cancellare modello
                        art2.Value.Status = Stato.Cancellato;
                        art2.Value.LastUpdateVersion = br.LastUpdateVersion;
                        de.Articolo.Lista.Add(art2.Value);
                    }
                }

                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleImportTable", ErrorMessage = "****** END ******" }.WriteToLog();

                // Collapses the error count to 0 or 1: three failing rows still return 1.
                return (errori == 0 ? errori : 1);
            }
        }

        /// <summary>
        /// Loads per-language short and long descriptions and a technical file name from rows with
        /// Code, iLanguage, ShortDescription, LongDescription and Filename. Return value and
        /// per-row error handling follow CreateArticleDataTable.
        /// </summary>
        internal int CreateArticleDescriptionDataTable(DataTable data, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            Guid idLingua;

            ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Descriptions: " + br.Descrizione + "...");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

            IDictionary<string, Articolo> readOnlyArts =
                db.Articoli.Where(a => a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo)
                    .AsNoTracking().ToDictionary(a => a.Codice, a => a);

            int errori = 0;
            int contatore = 0;

            foreach (DataRow prod in data.Rows)
            {
                try
                {
                    contatore++;
                    // iLanguage must be an integer string; long.Parse throws on anything else and
                    // fails the row. The number is mapped to a language Id through de.tmpPqLingue.
                    long labbreviazione = long.Parse(prod.Field<string>("iLanguage"));

                    de.tmpPqLingue.TryGetValue(labbreviazione, out idLingua);

                    Lingua Lingua = de.Lingua.Lista.Where(l => l.Id == idLingua).FirstOrDefault();
                    Boolean modified = false;
                    // The article is searched in de.Articolo.Lista before the database snapshot,
                    // so a code created by CreateArticleDataTable is found only if that method ran
                    // first. A code found in neither place throws and fails the row.
                    Articolo Art = de.Articolo.Lista.Where(a => a.Codice == prod.Field<string>("Code")).FirstOrDefault();
                    if (Art == null)
                    {
                        readOnlyArts.TryGetValue(prod.Field<string>("Code"), out Art);
                        if (Art == null) throw new Exception(String.Format("Article with code {0} not found", prod.Field<string>("Code")));
                    }

                    // The stored description for this article and language is read untracked; if
                    // several match, only the first is used.
                    ArticoloDescrizione artdesc = db.ArticoliDescrizione.AsNoTracking()
                                                                        .Include(a => a.RifArticolo)
                                                                        .Include(a => a.RifLanguage)
                                                                        .Where(p => p.RifArticolo.Id == Art.Id && p.RifLanguage.Id == Lingua.Id)
                                                                        .FirstOrDefault();

                    if (artdesc == null)
                    {
                        // A new description inherits the article's Status, so an article marked
                        // Cancellato gets a Cancellato description.
                        artdesc = new ArticoloDescrizione
                        {
                            DescrizBreve = prod.Field<string>("ShortDescription"),
                            DescrizCompleta = prod.Field<string>("LongDescription"),
                            Filetechnics = prod.Field<string>("Filename"),
                            Status = Art.Status,
                            Dataupdate = DateTime.UtcNow,

                            RifLanguage = Lingua,
                            RifArticolo = Art,
                            Id = Guid.NewGuid()
                        };

                        artdesc.LastUpdateVersion = br.LastUpdateVersion;

                        // An empty ShortDescription drops the new description without counting an
                        // error.
                        if (!artdesc.DescrizBreve.Equals("")) de.ArticoloDescrizione.Lista.Add(artdesc);
                    }
                    else
                    {
                        // A null stored field always counts as a change. The short description is
                        // compared with InvariantCulture, the other two ordinally through
                        // string.Equals.
                        modified = modified || (artdesc.DescrizBreve == null || !artdesc.DescrizBreve.Equals(prod.Field<string>("ShortDescription"), StringComparison.InvariantCulture));
                        artdesc.DescrizBreve = prod.Field<string>("ShortDescription");
                        modified = modified || (artdesc.DescrizCompleta == null || !artdesc.DescrizCompleta.Equals(prod.Field<string>("LongDescription")));
                        artdesc.DescrizCompleta = prod.Field<string>("LongDescription");
                        modified = modified || (artdesc.Filetechnics == null || !artdesc.Filetechnics.Equals(prod.Field<string>("Filename")));
                        artdesc.Filetechnics = prod.Field<string>("Filename");
                        modified = modified || (artdesc.Status != Art.Status);
                        artdesc.Status = Art.Status;
                        artdesc.Dataupdate = DateTime.UtcNow;
                        // Only changed descriptions are version-stamped and added.
                        if (modified)
                        {
                            artdesc.LastUpdateVersion = br.LastUpdateVersion;
                            de.ArticoloDescrizione.Lista.Add(artdesc);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (ThreadID != null)
                        new DataExchangeWriteLog(ThreadID) { ProcessName = "Importing produtcs descriptions", ErrorID = 4333, RowNumber = contatore, ErrorMessage = ex.Message }.WriteToLog();
                    new DataExchangeWriteLog() { ProcessName = "Importing produtcs descriptions", ErrorID = 4333, RowNumber = contatore, ErrorMessage = ex.Message }.WriteToLog();

                    errori++;
                }
            }
            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleDescriptionImportTable", ErrorMessage = "****** END ******" }.WriteToLog();

            return (errori == 0 ? errori : 1);
        }

        /// <summary>
        /// Builds the brand's navigation tree from two tables: navDescr holds the per-language
        /// names of each LevelCode and nav maps each LevelCode to product Codes. Each LevelCode
        /// becomes a top-level section with its products as leaves.
        /// </summary>
        internal int CreateNavigationDataTable(DataTable nav, DataTable navDescr, IQuoteContext db, Brand br, Guid? ThreadID)
        {
            ThreadManagerController.SetThreadStato(ThreadID, "Importing navigation informations");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** START ******", parameters = br.Descrizione }.WriteToLog();

            new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** START ******", parameters = br.Descrizione }.WriteToLog();

            NavigazioneTestata rad = db.NavigazioniTestate.Include(n => n.Brand).AsNoTracking().Where(n => n.Brand.Id == br.Id).FirstOrDefault();

            // The stored root is reused, or a new one is made; either way it gets the current
            // version and is added, so each call adds the root once.
            if (rad == null) rad = new NavigazioneTestata { Id = Guid.NewGuid(), Brand = br, LastUpdateVersion = br.LastUpdateVersion };
            rad.LastUpdateVersion = br.LastUpdateVersion;
            de.NavigazioneTestata.Lista.Add(rad);

            int errori = 0;

            // Leaves can point only at articles stored in the database when this snapshot is
            // taken; articles created earlier in the same run exist only in de.Articolo.Lista and
            // are not found here.
            IDictionary<string, Articolo> readOnlyArts = db.Articoli.Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo).Distinct().AsNoTracking().ToDictionary(a => a.Codice, a => a);

            DataRow[] tabella = navDescr.Select();

            Navigazione rPadre = null;
            Navigazione rMaster = null;
            // GroupBy keeps the order in which each LevelCode first appears in navDescr.
            var raggruppate = tabella.GroupBy(a => a.Field<string>("LevelCode"));

            // Groups run in reverse because GetNext links each new node to the last sibling
            // already added. With groups G1, G2, G3 the loop adds G3 (Next null), then G2 (Next
            // G3), then G1 (Next G2), so following Next from G1 gives the original order.
            foreach (IGrouping<string, DataRow> val in raggruppate.Reverse())
            {
                // Every section is placed at the top level with a null parent. If AddRamo fails it
                // returns null, and the leaves below then also get a null parent and join the
                // top-level siblings.
                rMaster = GetInsertRamoNavigazione(val, null, rad, br, db, ref errori, ThreadID);

                IEnumerable<DataRow> descrizProdotto = val.Select(a => a);
                // Single quotes in the LevelCode are doubled for DataTable.Select's filter syntax;
                // a null key becomes an empty string and matches rows whose LevelCode is empty.
                DataRow[] leProduttore = nav.Select("LevelCode = '" + (val.Key ?? "").Replace("'", "''") + "'");
                // Descending Code order works like the reversed groups: with codes A1 and A2, A2
                // is added first and A1 gets Next A2, so the chain reads in ascending order.
                foreach (DataRow term in leProduttore.OrderByDescending(a => a.Field<string>("Code")))
                {
                    rPadre = AddFoglia(term, rMaster, readOnlyArts, rad, ThreadID, ref errori);
                }
            }

            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateNavigationTable", ErrorMessage = "****** END ******" }.WriteToLog();

            return (errori == 0 ? errori : 1);
        }

        /// <summary>
        /// Returns the branch node for a LevelCode group. A node already in de.Navigazione.Lista is
        /// reused when its article has an added short description equal to value and it has the
        /// same parent, both null counting as the same; otherwise AddRamo creates one. The result
        /// is null only when AddRamo fails.
        /// </summary>
        private Navigazione GetInsertRamoNavigazione(IGrouping<string, DataRow> value, Navigazione Parent, NavigazioneTestata nt, Brand br, IQuoteContext db, ref int warnings, Guid? ThreadID)
        {
            Navigazione master = null;
            var countArts = de.ArticoloDescrizione.Lista.Count(a => a.DescrizBreve.Equals(value));
            if (countArts == 0)
            {
                master = AddRamo(value, Parent, nt, br, db, ref warnings, ThreadID);
            }
            else
            {
                Navigazione ritorno = de.Navigazione.Lista.FirstOrDefault(a => de.ArticoloDescrizione.Lista.Any(b => b.DescrizBreve.Equals(value) && a.Articolo.Id == b.RifArticolo.Id) && ((a.Parent == null && Parent == null) || ((a.Parent != null && Parent != null && a.Parent.Id == Parent.Id))));
                if (ritorno == null)
                {
                    master = AddRamo(value, Parent, nt, br, db, ref warnings, ThreadID);
                }
                else
                {
                    master = ritorno;
                }
            }

            return master;
        }

        /// <summary>
        /// Creates a section: a new Articolo of type Sezione for the brand, added at once and named
        /// from the group's rows, then wrapped in a Navigazione node under padre whose Next is the
        /// last sibling already present. Any exception is counted in warnings and logged, and null
        /// is returned.
        /// </summary>
        private Navigazione AddRamo(IGrouping<string, DataRow> value, Navigazione padre, NavigazioneTestata nt, Brand br, IQuoteContext db, ref int warnings, Guid? ThreadID)
        {
            Navigazione real = null;
            try
            {
                // GetNext must run before the new node is added, or the node would find itself as
                // the last sibling.
                Navigazione PrecAnag = GetNext(padre);
                Articolo modelloSezione = new Articolo()
                {
                    Id = Guid.NewGuid(),
                    Type = TipoArticolo.Sezione,
                    RifBrand = br,
                    LastUpdateVersion = br.LastUpdateVersion
                };
                de.Articolo.Lista.Add(modelloSezione);


                // A false result from the description loader is ignored: that loader has already
                // logged the failure, and the section and its node are still created, possibly
                // without names.
                if (!LoadDescriptionSoldeRel(modelloSezione, value.Select(a => a).FirstOrDefault(), value.Select(a => a).ToArray(), br.LastUpdateVersion.GetValueOrDefault(), db)) { }

                real = new Navigazione
                {
                    Id = Guid.NewGuid(),
                    RadiceNavigazione = nt,
                    Articolo = modelloSezione,
                    Parent = padre,
                    Next = PrecAnag
                };

                de.Navigazione.Lista.Add(real);
            }
            catch (Exception ex)
            {
                warnings++;
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "AddRamo", ErrorID = 4344, ErrorMessage = string.Format("{0}", ex.Message) }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "AddRamo", ErrorID = 4344, ErrorMessage = string.Format("{0}", ex.Message) }.WriteToLog();

                return null;
            }
            return real;
        }

        /// <summary>
        /// Adds one description per row whose LevelCode equals that of Ramo, using the row's
        /// Description text and the language mapped from iLanguage. AddRamo passes a group's first
        /// row and all its rows, so the whole group is covered. Convert.ToInt64 turns a null
        /// iLanguage into 0 instead of throwing. A failure is logged only to the general log and
        /// returns false; descriptions added before it stay in the list.
        /// </summary>
        private Boolean LoadDescriptionSoldeRel(Articolo art, DataRow Ramo, DataRow[] TabellaRami, int Versione, IQuoteContext db)
        {
            try
            {
                List<ArticoloDescrizione> Descr = new List<ArticoloDescrizione>();
                DataRow[] result = TabellaRami.Where(b => b.Field<string>("LevelCode").Equals(Ramo.Field<string>("LevelCode"))).ToArray();

                foreach (DataRow row in result)
                {
                    Guid idLingua;
                    de.tmpPqLingue.TryGetValue(Convert.ToInt64(row.Field<string>("iLanguage")), out idLingua);
                    ArticoloDescrizione artdesc = CreateArtDesc(art, idLingua, row.Field<string>("Description"), Versione, db);
                    de.ArticoloDescrizione.Lista.Add(artdesc);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = "LoadDescription", ErrorID = 4346, ErrorMessage = ex.Message }.WriteToLog();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds a leaf pointing at a stored article found by the row's Code, placed under padre
        /// after its last existing sibling. A code absent from artsDb throws; the error is counted
        /// in warnings and logged, null is returned and the product is left out of the tree.
        /// </summary>
        private Navigazione AddFoglia(DataRow obj, Navigazione padre, IDictionary<string, Articolo> artsDb, NavigazioneTestata nt, Guid? ThreadID, ref int warnings)
        {
            Navigazione real = null;
            try
            {
                // Read before the node is added, as in AddRamo, so the node does not link to
                // itself.
                Navigazione PrecAnag = GetNext(padre);
                Articolo read;

                artsDb.TryGetValue(obj.Field<string>("Code"), out read);
                if (read == null) throw new Exception(string.Format("Error find article with Codice = '{0}'", obj.Field<string>("Codice")));

                real = new Navigazione
                {
                    Id = Guid.NewGuid(),
                    RadiceNavigazione = nt,
                    Articolo = read,
                    Parent = padre,
                    Next = PrecAnag
                };

                de.Navigazione.Lista.Add(real);
            }
            catch (Exception ex)
            {
                warnings++;
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "AddFoglia", ErrorID = 4345, ErrorMessage = string.Format("{0}", ex.Message) }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "AddFoglia", ErrorID = 4345, ErrorMessage = string.Format("{0}", ex.Message) }.WriteToLog();

                return null;
            }
            return real;
        }

        /// <summary>
        /// Returns the last node in de.Navigazione.Lista, in enumeration order, whose parent
        /// matches Parent, both null counting as a match, or null when there is none. Parents are
        /// compared by Id, not by reference.
        /// </summary>
        private Navigazione GetNext(Navigazione Parent)
        {
            if (de.Navigazione.Lista.Count > 0)
            {
                var siblings = de.Navigazione.Lista.Where(a => ((a.Parent == null && Parent == null) || (a.Parent != null && Parent != null && a.Parent.Id == Parent.Id))).ToList();
                if (de.Navigazione.Lista.Where(a => ((a.Parent == null && Parent == null) || (a.Parent != null && Parent != null && a.Parent.Id == Parent.Id))).ToList().Count > 0)
                    return de.Navigazione.Lista.Where(a => ((a.Parent == null && Parent == null) || (a.Parent != null && Parent != null && a.Parent.Id == Parent.Id))).ToList().Last();
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Adds a single description with the text value in the language mapped from key 0 of
        /// de.tmpPqLingue; errors are logged to the general log only and swallowed.
        /// </summary>
        private void AddRamoDescrizione(string value, Articolo art, IQuoteContext db, int Versione)
        {
            try
            {
                Guid idLingua;
                de.tmpPqLingue.TryGetValue(0, out idLingua);
                Lingua lingua = de.Lingua.Lista.Where(l => l.Id == idLingua).FirstOrDefault();

                ArticoloDescrizione artdesc = CreateArtDesc(art, idLingua, value, Versione, db);

                de.ArticoloDescrizione.Lista.Add(artdesc);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = "LoadDescription", ErrorID = 4346, ErrorMessage = ex.Message }.WriteToLog();
            }

        }

        /// <summary>
        /// For each pair from GetCartelleBrand, the key names the source folder under CustomerData
        /// and the value the library folder. The method lists source files and makes sure the
        /// target exists, but only the Pictures folder has files copied. A missing source directory
        /// makes Directory.GetFiles throw, and nothing here catches it.
        /// </summary>
        internal void ControllaDifferenze(Guid? ThreadID, Brand brand, IQuoteContext db)
        {
            Dictionary<string, string> Cartelle = GetCartelleBrand(brand);
            foreach (var cartella in Cartelle)
            {
                string sPath = "";
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

                // LibraryFolder uses forward slashes, turned into backslashes for the Windows
                // path.
                sPath = Path.Combine(db.PrivateAttachmentPath, "CustomerData", brand.LibraryFolder.Replace('/', '\\'), cartella.Key);
                // For MAD2, CAD_ModelName and PH200x200_ModelName the source is laid out parent
                // first, as CustomerData\Parent\key\Brand; with no parent it is
                // CustomerData\Brand\key, because Path.Combine skips the empty last part.
                if (cartella.Key.Equals("MAD2") || cartella.Key.Equals("CAD_ModelName") || cartella.Key.Equals("PH200x200_ModelName")) sPath = Path.Combine(new string[] { db.PrivateAttachmentPath, "CustomerData", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione, cartella.Key, brand.Parent != null ? brand.Descrizione : "" });

                string LibPath1 = Path.Combine(LibPath, cartella.Value, brand.LibraryFolder.Replace('/', '\\'));

                List<string> listaFileCustomer = Directory.GetFiles(sPath, "*.*", SearchOption.AllDirectories).ToList();

                Directory.CreateDirectory(LibPath1);
                List<string> listaFileMosaico = Directory.GetFiles(LibPath1, "*.*", SearchOption.AllDirectories).ToList();
                List<string> listaFileControllati = new List<string>();
                List<string> listaFileDaConvertire = new List<string>();
                List<string> listaFileDaCancellare = new List<string>();

                if (cartella.Key.Equals("Pictures"))
                {
                    // Drops the first four characters, the length of "DGM-", to get the logo name,
                    // so "DGM-Alpha" gives "Alpha". This runs outside the try, so a description
                    // shorter than four characters throws out of the method.
                    string sBrand = brand.Descrizione.Substring("DGM-".Length);
                    try
                    {
                        // The logo is read from a LOGHI folder two levels above the source
                        // directory and always overwrites Logo.jpg in the target; a failure is
                        // logged and the pictures are still copied.
                        File.Copy(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sPath)), "LOGHI", sBrand + ".jpg"), Path.Combine(LibPath1, "Logo.jpg"), true);
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "Import Logo File: " + brand.Descrizione, ErrorID = 4300, ErrorMessage = ex.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Import Logo File: " + brand.Descrizione, ErrorID = 4300, ErrorMessage = ex.Message }.WriteToLog();
                    }

                    CopyLibraryFiles(listaFileCustomer, ref listaFileControllati, cartella.Value, brand, ref listaFileDaConvertire, ThreadID);
                    // Files newly converted by the copy are passed on under a name made of a
                    // yyyyMMdd_HHmm UTC stamp followed by _Pictures.
                    CreaFileZipStorico(listaFileDaConvertire, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Pictures");
                }

                listaFileDaConvertire.Clear();

                // The second Pictures pass starts with a cleared conversion list; targets written
                // by the first pass now exist, so those files take the existing-file branch of
                // CopyLibraryFiles. listaFileControllati is not cleared and receives each target
                // again.
                if (cartella.Key.Equals("Pictures"))
                {
                    CopyLibraryFiles(listaFileCustomer, ref listaFileControllati, cartella.Value, brand, ref listaFileDaConvertire, ThreadID);
                    CreaFileZipStorico(listaFileDaConvertire, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Pictures");
                }
            }
        }

        /// <summary>
        /// Copies each customer picture into the library, renamed after its product folder,
        /// converting it when the target is missing and otherwise handing both paths to
        /// ConvertImageIfChanged. A failure on one file is logged and the loop goes on.
        /// </summary>
        internal override void CopyLibraryFiles(List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            Boolean ritorno = true;
            // Integer division runs before the value becomes a double: 3 files give 33 each (99 in
            // total) and more than 100 files give 0. An empty list is treated as one file to avoid
            // dividing by zero.
            double sommaperc = 100 / (listaFileCustomer.Count == 0 ? 1 : listaFileCustomer.Count);

            ThreadManagerController.SetThreadStato(ThreadID, "Moving Picture Files...");
            var diff = false;
            foreach (var fileCust in listaFileCustomer)
            {
                var NamePictureFile = GetNamePictureFile(fileCust);
                // The target keeps the source extension but takes the product folder's name:
                // ...\P100\x\y\photo.jpg becomes LibPath\Cartella\LibraryFolder\P100.jpg.
                // String.Replace changes every occurrence of the base name within the file name.
                // Several sources under one product folder map to one target, so after the first
                // they take the existing-file branch.
                var filemosaico = Path.Combine(LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(fileCust).Replace(Path.GetFileNameWithoutExtension(fileCust), NamePictureFile));

                Directory.CreateDirectory(Path.GetDirectoryName(filemosaico));
                //Converto se non esiste
                ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, sommaperc);

                if (File.Exists(filemosaico))
                {
                    listaFileControllati.Add(filemosaico);
                    // ConvertImageIfChanged receives the conversion list by reference and decides
                    // whether the existing target is rewritten.
                    diff |= ConvertImageIfChanged(fileCust, filemosaico, ref listaFileDaConvertire, ThreadID, brand);
                }
                else
                {
                    try
                    {
                        // Both lists are filled before the resize, so a file whose conversion
                        // fails is still listed as checked and as converted.
                        listaFileControllati.Add(filemosaico);
                        listaFileDaConvertire.Add(filemosaico);
                        System.Drawing.Image _image = MediaController.ResizeImage(fileCust);
                        _image.Save(filemosaico);
                        diff = ritorno;
                    }
                    catch (Exception ex)
                    {
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 4317, ErrorMessage = ex.Message }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Error on check pictures file for brand: " + brand.Descrizione, ErrorID = 4317, ErrorMessage = ex.Message }.WriteToLog();
                    }
                }
            }
        }

        /// <summary>
        /// Takes the folder reached after three GetDirectoryName steps, the grandparent of the
        /// file's own folder: ...\P100\x\y\photo.jpg gives P100. The split on backslash relies on
        /// Windows separators.
        /// </summary>
        private string GetNamePictureFile(string file)
        {
            return Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(file))).Split('\\').Last();
        }
    }
}
