using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using static velsaVex.DataExchange.DataExchangeBaseController;

namespace velsaVex.DataExchange.Lanlalia
{
    /// <summary>
    /// Runs the import passes for one brand; all of them share the de field, so a pass sees
    /// whatever earlier passes on the same instance put in its lists, until
    /// CreatePriceListDataTable replaces de with new instances.
    /// </summary>
    internal class LanlaliaDataExchangeController : DataExchangeBaseController
    {

        internal LanlaliaDataExchangeController()
        {
            // LibPath keeps the value the static IQuoteContext.LibPath has when the controller is
            // built; several methods below read the static property directly instead, so source
            // and target paths only line up while both agree.
            LibPath = DAL.IQuoteContext.LibPath;
        }

        /// <summary>
        /// Picks where the text lives by the node's runtime type: short-description and description
        /// nodes keep it under menu, a node of type name holds it directly in Value, and every
        /// other node under glob. The cast to String throws when the chosen Value cannot be cast,
        /// and because obj is dynamic a member that does not exist fails only at run time.
        /// </summary>
        private string GetValueString(dynamic obj)
        {
            if (obj is ExportDataProductGeneralShort_description || obj is ExportDataProductGeneralDescription)
                return (String)obj.menu.Value;
            else if (obj is name)
                return (String)obj.Value;
            return (String)obj.glob.Value;
        }

        /// <summary>
        /// Same dispatch as GetValueString, but menu and name values are cast straight to double
        /// while glob values go through StringToDouble; a menu Value that is a string therefore
        /// makes the double cast throw instead of being converted.
        /// </summary>
        private double GetValueDouble(dynamic obj)
        {
            if (obj is ExportDataProductGeneralShort_description || obj is ExportDataProductGeneralDescription)
                return (double)obj.menu.Value;
            else if (obj is name)
                return (double)obj.Value;
            return StringToDouble(obj.glob.Value);
        }

        /// <summary>
        /// Looks only at glob, whatever the node type, and returns true just for 'Sì' or 'Enabled'
        /// in any letter case; any other text, such as 'Yes' or '1', gives false.
        /// </summary>
        private bool GetValueBool(dynamic obj)
        {
            if (obj.glob.Value.Equals("Sì", StringComparison.OrdinalIgnoreCase)) return true;
            if (obj.glob.Value.Equals("Enabled", StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>
        /// Converte in stringa la frequenza 
        /// </summary>
        private string GetValueFrequency(ExportDataProductElettric el)
        {
            // Builds a dash-joined list of the part after the first '/' of each voltage entry;
            // e.g. entries '230 / 50' and '400/60' give '50-60'. Repeated frequencies are kept, so
            // '230/50' and '400/50' give '50-50'.
            string rvalue = "";
            foreach (string s in el.ct_voltaggio.glob)
            {
                if (!String.IsNullOrEmpty(s))
                {
                    // A non-empty entry without '/' has no element at index 1 and throws
                    // IndexOutOfRangeException; through the rethrow in
                    // GetListaProprietaAllacciamento that row of the connection pass is logged and
                    // counted as a warning.
                    string sfreq = s.Split('/')[1];
                    rvalue = rvalue + sfreq.TrimStart(' ') + "-";
                }
            }
            // Removes the dash left after the last frequency; when every entry is empty the result
            // is an empty string.
            rvalue = rvalue.TrimEnd('-');
            return rvalue;
        }

        /// <summary>
        /// Converte in stringa la voltaggio
        /// </summary>
        private string GetValueVoltage(ExportDataProductElettric el)
        {
            string rvalue = "";
            foreach (string s in el.ct_voltaggio.glob)
            {
                if (!String.IsNullOrEmpty(s))
                {
                    // Index 0 always exists, so an entry without '/' is taken whole here rather
                    // than throwing as in the frequency reader.
                    string svd = s.Split('/')[0];
                    // A voltage is skipped only when it equals the whole text collected so far,
                    // not merely the previous voltage: entries '230/50', '230/60', '400/50' give
                    // '230/400', while '230/50', '400/50', '230/60' give '230/400/230'.
                    if (!rvalue.TrimEnd('/').Trim(' ').Equals(svd.Trim(' '))) rvalue = rvalue + svd.TrimStart(' ') + "/";
                }
            }
            // Strips the trailing '/' together with any spaces next to it.
            rvalue = rvalue.TrimEnd('/', ' ');

            return rvalue;
        }

        /// <summary>
        /// Syncs the brand's articles with the export, using each product's sku cut to 50
        /// characters as the key. Unknown codes become new articles, known ones are compared field
        /// by field and queued only when something differs, and articles of the brand whose code no
        /// product carries are marked Cancellato. The result is 0 with no failed row and 1
        /// otherwise, so it does not say how many rows failed.
        /// </summary>
        internal int CreateArticleDataTable(ExportData data, IQuoteContext db, Brand br, Guid? ThreadID)
        {
            bool found = true;
            bool isTableNew = true;
            int warnings = 0;

            ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Registry: " + br.Descrizione + "...");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
            
            // The entry bound to ThreadID is written only when there is one, while the entry
            // without it follows in every case, so START, END and error messages are logged once
            // or twice; the same pair appears throughout this class.
            if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 2000,
                    ProcessName = "CreateArticleImportTable",
                    ErrorMessage = $"****** START ******",
                    parameters = br.Descrizione
                }.WriteToLog();

            new DataExchangeWriteLog()
            {
                    ErrorID = 2000,
                    ProcessName = "CreateArticleImportTable",
                    ErrorMessage = $"****** START ******",
                    parameters = br.Descrizione
            }.WriteToLog();

            // Loads the brand's existing articles of type Articolo, untracked, keyed by Codice.
            // ToDictionary throws ArgumentException if two of them share a code, and since this
            // happens outside the row try the whole pass fails before any product is read.
            var articoli = db.Articoli
                .Include(a => a.RifBrand)
                .Include(a => a.RifFornitore)
                .Where(a => a.RifBrand != null
                    && a.RifBrand.Id == br.Id
                    && a.Type == TipoArticolo.Articolo)
                .AsNoTracking().ToDictionary(a => a.Codice, a => a);

            // Importazione Articoli
            int cnt = 0;
            // Each product runs in its own try, so a bad row is logged with the counter cnt and
            // counted in warnings while the rest of the export is still imported.
            foreach (ExportDataProduct prod in data.ProductList)
            {
                try
                {
                    // The supplier is looked up first in the buffer and then in the database, so
                    // that every row of one import shares a single supplier record. The buffer
                    // search, the database lookup and the new record all use data.NomeFornitore.
                    var forn = de.Anagrafica.Lista.Where(
                            a => a.Type == TipoAnagrafica.Fornitore &&
                            a.Ragionesociale == data.NomeFornitore).FirstOrDefault();

                    // The database lookup, and if needed the creation of a new supplier, run only
                    // when no matching supplier is already in de.Anagrafica.Lista.
                    if (forn == null)
                    {
                        forn = db.Anagrafiche.Where(
                                a => a.Type == TipoAnagrafica.Fornitore &&
                                a.Ragionesociale == data.NomeFornitore).FirstOrDefault();
                        if (forn == null) forn = new Anagrafica
                        {
                            Ragionesociale = data.NomeFornitore,
                            Id = Guid.NewGuid(),
                            Type = TipoAnagrafica.Fornitore
                        };
                        // The Id check keeps the supplier from being listed twice; a supplier read
                        // from the database is listed as well, so later rows find it in
                        // de.Anagrafica.Lista without another query.
                        if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null) de.Anagrafica.Lista.Add(forn);
                    }

                    // cnt is raised after the supplier step and before the empty-code check, so
                    // products skipped below are counted too.
                    cnt++;

                    bool isChanged = false;
                    // Codes longer than 50 characters keep only their first 50, so two skus that
                    // share those 50 characters map to the same article.
                    var code = GetValueString(prod.General.sku).Length > 50 ? GetValueString(prod.General.sku).Substring(0, 50) : GetValueString(prod.General.sku);

                    // A product with an empty sku is skipped without a warning, although its
                    // supplier has already been resolved above.
                    if (code == "") continue;

                    Articolo Art;

                    // TryGetValue leaves Art null when the code is not among the brand's existing
                    // articles, which selects the creation branch.
                    articoli.TryGetValue(code, out Art);

                    if (Art == null)
                    {
                        // A new article starts with the brand set and no revision; its supplier is
                        // assigned further down.
                        Art = new Articolo()
                        {
                            Id = Guid.NewGuid(),
                            RifBrand = br,
                            RefRevisione = null,
                            RifFornitore = null

                        };
                        Art.Codice = code;
                        var model = GetValueString(prod.General.model).Length > 50 ? GetValueString(prod.General.model).Substring(0, 50) : GetValueString(prod.General.model);
                        Art.Modello = model;
                        // The article is Attivo only when status reads true and out_of_production
                        // reads false; e.g. status 'Sì' with out_of_production 'Sì' gives Sospeso,
                        // and any status other than 'Sì' or 'Enabled' gives Sospeso.
                        Art.Status = GetValueBool(prod.Status.status) && !GetValueBool(prod.Status.out_of_production) ? Stato.Attivo : Stato.Sospeso;
                        Art.Dataupdate = DateTime.UtcNow;
                        Art.Type = TipoArticolo.Articolo;
                        Art.Larghezza = GetValueDouble(prod.Dimensions.width);
                        Art.Profondita = GetValueDouble(prod.Dimensions.depth);
                        Art.Altezza = GetValueDouble(prod.Dimensions.height);
                        Art.Peso = GetValueDouble(prod.Dimensions.weight);
                        Art.Volume = GetValueDouble(prod.Dimensions.volume);
                        // Gas and electric power are divided by 1000, e.g. 2500 in the export
                        // becomes 2.5; steam and refrigerant power are set to 0.
                        Art.KwGas = GetValueDouble(prod.Gas.ct_potenza_gas) / 1000;
                        Art.KwElettrico = GetValueDouble(prod.Elettric.ct_potenza) / 1000;
                        Art.KwVapore = 0;
                        Art.LarghezzaImballo = GetValueDouble(prod.Dimensions.pack_width);
                        Art.ProfonditaImballo = GetValueDouble(prod.Dimensions.pack_depth);
                        Art.AltezzaImballo = GetValueDouble(prod.Dimensions.pack_height);
                        Art.PesoImballo = GetValueDouble(prod.Dimensions.pack_weight);
                        Art.VolumeImballo = GetValueDouble(prod.Dimensions.pack_volume);
                        Art.CodPnc = GetValueString(prod.General.codice_kipro);
                        Art.KwRefrigerante = 0;
                        Art.Filephoto = GetValueString(prod.General.image);
                        // For the brand whose description is exactly this literal, the drawing
                        // file is taken from another article whose code is this code without its
                        // first two characters and whose model matches ignoring case; e.g. code
                        // 'AB1234' looks for '1234'. The brand comparison itself is exact and
                        // case-sensitive.
                        if (br.Descrizione.Equals("DGM-TECNOINOX"))
                        {
                            // Substring(2) throws for a code shorter than two characters; the
                            // row's try logs it and counts a warning, and the article is then not
                            // added.
                            string codiceForn = code.Substring(2);
                            // The lookup is not limited to any brand, so any stored article with
                            // that code and model can supply Filedwg; when none is found Filedwg
                            // stays unset.
                            Articolo ArtDwg = db.Articoli.AsNoTracking().FirstOrDefault(a => a.Codice.Equals(codiceForn, StringComparison.OrdinalIgnoreCase) && a.Modello.Equals(Art.Modello, StringComparison.OrdinalIgnoreCase));
                            if (ArtDwg != null) Art.Filedwg = ArtDwg.Filedwg;
                        }
                        Art.FileRfa = "";
                        Art.RifFornitore = forn;
                        // A new article takes the brand's current version and is queued in
                        // de.Articolo.Lista without any comparison, since creating it is itself
                        // the change.
                        Art.LastUpdateVersion = br.LastUpdateVersion;
                        de.Articolo.Lista.Add(Art);
                    }
                    else
                    {
                        // In the update branch each field is compared with the incoming value
                        // before it is overwritten, and any difference sets isChanged; Dataupdate,
                        // Type and the zeroed steam and refrigerant power are overwritten without
                        // counting as a change.
                        isChanged |= !Art.Codice.Equals(code);
                        Art.Codice = code;
                        var model = GetValueString(prod.General.model).Length > 50 ? GetValueString(prod.General.model).Substring(0, 50) : GetValueString(prod.General.model);
                        isChanged |= !Art.Modello.Equals(model);
                        Art.Modello = model;
                        Stato stato = GetValueBool(prod.Status.status) && !GetValueBool(prod.Status.out_of_production) ? Stato.Attivo : Stato.Sospeso;
                        isChanged |= !Art.Status.Equals(stato);
                        Art.Status = stato;
                        Art.Dataupdate = DateTime.UtcNow;
                        Art.Type = TipoArticolo.Articolo;
                        isChanged |= Art.Larghezza != GetValueDouble(prod.Dimensions.width);
                        Art.Larghezza = GetValueDouble(prod.Dimensions.width);
                        isChanged |= Art.Profondita != GetValueDouble(prod.Dimensions.depth);
                        Art.Profondita = GetValueDouble(prod.Dimensions.depth);
                        isChanged |= Art.Altezza != GetValueDouble(prod.Dimensions.height);
                        Art.Altezza = GetValueDouble(prod.Dimensions.height);
                        isChanged |= Art.Peso != GetValueDouble(prod.Dimensions.weight);
                        Art.Peso = GetValueDouble(prod.Dimensions.weight);
                        isChanged |= Art.Volume != GetValueDouble(prod.Dimensions.volume);
                        Art.Volume = GetValueDouble(prod.Dimensions.volume);
                        isChanged |= Art.KwGas != (GetValueDouble(prod.Gas.ct_potenza_gas) / 1000);
                        Art.KwGas = GetValueDouble(prod.Gas.ct_potenza_gas) / 1000;
                        isChanged |= Art.KwElettrico != (GetValueDouble(prod.Elettric.ct_potenza) / 1000);
                        Art.KwElettrico = GetValueDouble(prod.Elettric.ct_potenza) / 1000;
                        Art.KwVapore = 0;
                        isChanged |= Art.LarghezzaImballo != GetValueDouble(prod.Dimensions.pack_width);
                        Art.LarghezzaImballo = GetValueDouble(prod.Dimensions.pack_width);
                        isChanged |= Art.ProfonditaImballo != GetValueDouble(prod.Dimensions.pack_depth);
                        Art.ProfonditaImballo = GetValueDouble(prod.Dimensions.pack_depth);
                        isChanged |= Art.AltezzaImballo != GetValueDouble(prod.Dimensions.pack_height);
                        Art.AltezzaImballo = GetValueDouble(prod.Dimensions.pack_height);
                        isChanged |= Art.PesoImballo != GetValueDouble(prod.Dimensions.pack_weight);
                        Art.PesoImballo = GetValueDouble(prod.Dimensions.pack_weight);
                        isChanged |= Art.VolumeImballo != GetValueDouble(prod.Dimensions.pack_volume);
                        Art.VolumeImballo = GetValueDouble(prod.Dimensions.pack_volume);
                        // CodPnc is compared by calling Equals on the stored value, so a stored
                        // null makes this throw and the row is logged as a warning instead of
                        // being updated.
                        isChanged |= !Art.CodPnc.Equals(GetValueString(prod.General.codice_kipro));
                        Art.CodPnc = GetValueString(prod.General.codice_kipro);
                        Art.KwRefrigerante = 0;
                        // Only the file-name part of the image value is compared and stored, e.g.
                        // 'img/products/a.jpg' becomes 'a.jpg'.
                        isChanged |= !Art.Filephoto.Equals(Path.GetFileName(GetValueString(prod.General.image)));
                        Art.Filephoto = Path.GetFileName(GetValueString(prod.General.image));
                        if (br.Descrizione.Equals("DGM-TECNOINOX"))
                        {
                            string codiceForn = code.Substring(2);
                            Articolo ArtDwg = db.Articoli.AsNoTracking().FirstOrDefault(a => a.Codice.Equals(codiceForn, StringComparison.OrdinalIgnoreCase) && a.Modello.Equals(Art.Modello, StringComparison.OrdinalIgnoreCase));
                            if (ArtDwg != null)
                            {
                                // string.Equals with OrdinalIgnoreCase treats two nulls as equal,
                                // so a drawing missing on both sides is no change; when no
                                // matching article is found, Filedwg keeps its stored value.
                                isChanged |= !string.Equals(Art.Filedwg, ArtDwg.Filedwg, StringComparison.OrdinalIgnoreCase);
                                Art.Filedwg = ArtDwg.Filedwg;
                            }
                        }
                        // A supplier difference counts only when both the stored and the new
                        // supplier are set and their Ids differ; a stored null supplier is
                        // replaced without marking the article changed.
                        isChanged |= Art.RifFornitore != null && forn != null && Art.RifFornitore.Id != forn.Id;
                        Art.RifFornitore = forn;
                        // Unchanged articles are not queued, even though Dataupdate and the other
                        // fields were overwritten on this untracked copy.
                        if (isChanged)
                        {
                            Art.LastUpdateVersion = br.LastUpdateVersion;
                            de.Articolo.Lista.Add(Art);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The exception message is logged with the row counter, and the loop moves on
                    // to the next product.
                    if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                        new DataExchangeWriteLog(ThreadID)
                        {
                            ProcessName = "Create Article Table: Adding/Editing Product",
                            ErrorID = 4337,
                            RowNumber = cnt,
                            ErrorMessage = e.Message
                        }.WriteToLog();
                    new DataExchangeWriteLog()
                    {
                            ProcessName = "Create Article Table: Adding/Editing Product",
                            ErrorID = 4337,
                            RowNumber = cnt,
                            ErrorMessage = e.Message
                    }.WriteToLog();
                    // warnings only decides between the results 0 and 1; its count is not
                    // returned.
                    warnings++;
                }
            }


            // Second pass: every existing article of the brand is checked against all product
            // codes, cut to 50 characters the same way, so the work grows with articles times
            // products; e.g. 1,000 of each means a million comparisons.
            bool TrovatoArt = false;
            foreach (KeyValuePair<string, Articolo> art in articoli)
            {
                TrovatoArt = false;
                // Reading the sku here is outside any try, so a product whose sku cannot be read
                // stops the whole pass.
                foreach (ExportDataProduct prod in data.ProductList)
                {
                    var code = GetValueString(prod.General.sku).Length > 50 ? GetValueString(prod.General.sku).Substring(0, 50) : GetValueString(prod.General.sku);
                    // Once a code matches, TrovatoArt stays true for the rest of the inner loop.
                    if (art.Key.Equals(code)) TrovatoArt |= found;
                    else TrovatoArt = TrovatoArt;
                }
                // The check uses codes only, so a product whose row failed in the first loop, e.g.
                // on a dimension, still keeps its article from being cancelled.
                if (!TrovatoArt)
                {
                    art.Value.Status = Stato.Cancellato;
                    art.Value.LastUpdateVersion = br.LastUpdateVersion;
                    de.Articolo.Lista.Add(art.Value);
                }
            }

            if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 2000,
                    ProcessName = "CreateArticleImportTable",
                    ErrorMessage = $"****** END ******"
                }.WriteToLog();

            new DataExchangeWriteLog()
            {
                    ErrorID = 20000,
                    ProcessName = "CreateArticleImportTable",
                    ErrorMessage = $"****** END ******"
            }.WriteToLog();

            // Returns 0 when no row failed and 1 when at least one did; e.g. 7 failed rows still
            // give 1.
            return warnings == 0 ? warnings : 1;
        }

        /// <summary>
        /// Creates or updates each product's article description in one language: name becomes
        /// DescrizBreve and short_description DescrizCompleta. Articles are sought first in
        /// de.Articolo.Lista and then among the brand's stored articles, so an article created in
        /// this run is found only if the article pass already queued it on the same de; a product
        /// whose article exists in neither place is logged as a warning.
        /// </summary>
        internal int CreateArticleDescriptionDataTable(ExportData data, IQuoteContext db, Brand br, Guid? ThreadID)
        {
            ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Descriptions: " + br.Descrizione + "...");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
            // Duplicate codes among the brand's stored articles make ToDictionary throw before any
            // row is read.
            Dictionary<string, Articolo> articoli = db.Articoli
              .Where(a => a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo)
              .AsNoTracking().ToDictionary(a => a.Codice, a => a);

            Guid idLingua;
            de.tmpPqLingue.TryGetValue(0, out idLingua);
            // The language comes from de.tmpPqLingue under key 0, resolved in de.Lingua.Lista, and
            // every description in this pass is read and written for that single language.
            Lingua Lingua = de.Lingua.Lista.Where(l => l.Id == idLingua).FirstOrDefault();

            int warnings = 0;
            int cntreadrecords = 0;
            foreach (ExportDataProduct prod in data.ProductList)
            {
                try
                {
                    cntreadrecords++;
                    bool isChanged = false;
                    var code = GetValueString(prod.General.sku).Length > 50 ? GetValueString(prod.General.sku).Substring(0, 50) : GetValueString(prod.General.sku);

                    // As in the article pass, a product with an empty sku is skipped without a
                    // warning.
                    if (code == "") continue;

                    // Importazione Articolo
                    Articolo Art =
                        de.Articolo.Lista.Where(a => a.Codice == code).FirstOrDefault();
                    // de.Articolo.Lista is searched first so that an article created or changed in
                    // this run is used rather than the stored copy.
                    if (Art == null)
                    {
                        articoli.TryGetValue(code, out Art);
                        // The exception is raised inside the row try, so a missing article is
                        // logged with this row's counter and counted as a warning.
                        if (Art == null) throw new Exception(string.Format("Article with code {0} not found", code));
                    }

                    // The stored description for this article and language is read untracked;
                    // Lingua.Id is read here, so this query depends on the language having been
                    // found.
                    ArticoloDescrizione ArtDesc =
                        db.ArticoliDescrizione.Include(a => a.RifArticolo).Include(a => a.RifLanguage).Where(
                            p => p.RifArticolo.Id == Art.Id &&
                                 p.RifLanguage.Id == Lingua.Id).AsNoTracking().FirstOrDefault();
                    if (ArtDesc == null)
                    {
                        // A new description copies the article's current Status, so a product made
                        // Sospeso by the article pass gets a Sospeso description.
                        ArtDesc = new ArticoloDescrizione()
                        {
                            DescrizBreve = GetValueString(prod.General.name),
                            DescrizCompleta = GetValueString(prod.General.short_description),
                            Status = Art.Status,
                            Dataupdate = DateTime.UtcNow,
                            RifLanguage = Lingua,
                            RifArticolo = Art,
                            Id = Guid.NewGuid()
                        };
                        // For the same special brand as in the article pass, Filetechnics is
                        // copied from this language's description of an article whose code is this
                        // code without its first two characters; unlike the drawing lookup, the
                        // model is not compared.
                        if (br.Descrizione.Equals("DGM-TECNOINOX"))
                        {
                            string codiceForn = code.Substring(2);
                            Articolo ArtTec = db.Articoli.Include(d => d.Descrizioni.Select(l => l.RifLanguage)).AsNoTracking().FirstOrDefault(a => a.Codice.Equals(codiceForn, StringComparison.OrdinalIgnoreCase));
                            if (ArtTec != null && ArtTec.Descrizioni != null && ArtTec.Descrizioni.Any(l => l.RifLanguage.Id == Lingua.Id)) ArtDesc.Filetechnics = ArtTec.Descrizioni.FirstOrDefault(l => l.RifLanguage.Id == Lingua.Id)?.Filetechnics;
                        }
                        ArtDesc.LastUpdateVersion = br.LastUpdateVersion;
                        // A new description is queued only when its short text is not empty, so a
                        // product without a name gets no description.
                        if (!ArtDesc.DescrizBreve.Equals("")) de.ArticoloDescrizione.Lista.Add(ArtDesc);
                    }
                    else
                    {
                        // Each comparison is skipped once isChanged is already true, but the
                        // assignments after it always run, so every field is refreshed; a stored
                        // null text counts as a change.
                        isChanged = isChanged || (
                            ArtDesc.DescrizBreve == null ||
                            !ArtDesc.DescrizBreve.Equals(GetValueString(prod.General.name), StringComparison.InvariantCulture));

                        ArtDesc.DescrizBreve = GetValueString(prod.General.name);

                        isChanged = isChanged || (
                            ArtDesc.DescrizCompleta == null ||
                            !ArtDesc.DescrizCompleta.Equals(GetValueString(prod.General.short_description)));

                        ArtDesc.DescrizCompleta = GetValueString(prod.General.short_description);

                        // The description's status follows the article's, so a status change made
                        // by the article pass also marks the description changed.
                        isChanged = isChanged || !ArtDesc.Status.Equals(Art.Status);

                        ArtDesc.Status = Art.Status;

                        if (br.Descrizione.Equals("DGM-TECNOINOX"))
                        {
                            string codiceForn = code.Substring(2);
                            Articolo ArtTec = db.Articoli.Include(d => d.Descrizioni.Select(l => l.RifLanguage)).AsNoTracking().FirstOrDefault(a => a.Codice.Equals(codiceForn, StringComparison.OrdinalIgnoreCase));
                            if (ArtTec != null && ArtTec.Descrizioni != null && ArtTec.Descrizioni.Any(l => l.RifLanguage.Id == Lingua.Id))
                            {
                                string FileTec = ArtTec.Descrizioni.FirstOrDefault(l => l.RifLanguage.Id == Lingua.Id)?.Filetechnics;
                                // String != compares values, so only a different file name, or a
                                // null on one side only, marks a change.
                                isChanged |= ArtDesc.Filetechnics != FileTec;
                                ArtDesc.Filetechnics = FileTec;
                            }
                        }

                        ArtDesc.Dataupdate = DateTime.UtcNow;
                        // Only changed descriptions are stamped with the current version and
                        // queued; Dataupdate above is refreshed on unchanged ones too.
                        if (isChanged)
                        {
                            ArtDesc.LastUpdateVersion = br.LastUpdateVersion;
                            de.ArticoloDescrizione.Lista.Add(ArtDesc);
                        }
                    }

                }
                catch (Exception e)
                {
                    if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                        new DataExchangeWriteLog(ThreadID)
                        {
                            ProcessName = "Importing produtcs descriptions",
                            ErrorID = 4333,
                            RowNumber = cntreadrecords,
                            ErrorMessage = e.Message
                        }.WriteToLog();
                    new DataExchangeWriteLog()
                    {
                            ProcessName = "Importing produtcs descriptions",
                            ErrorID = 4333,
                            RowNumber = cntreadrecords,
                            ErrorMessage = e.Message
                    }.WriteToLog();
                    warnings++;
                }
            }

            if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 20000,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = $"****** END ******"
                }.WriteToLog();

            new DataExchangeWriteLog()
            {
                    ErrorID = 20000,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = $"****** END ******"
            }.WriteToLog();

            return warnings == 0 ? warnings : 1;
        }

        /// <summary>
        /// Builds the electrical connection of each product's article: properties derived from
        /// prod.Elettric by GetListaProprietaAllacciamento are attached to the connection with code
        /// ELE1 and either stored as a new AllacciamentoArticolo or compared with the stored one.
        /// Articles are sought first in de.Articolo.Lista, then among the brand's stored articles.
        /// </summary>
        internal int CreateArticleConnectionsDataTable(ExportData data, IQuoteContext db, Brand br, Guid? ThreadID)
        {
            ThreadManagerController.SetThreadStato(ThreadID, "Importing connections data");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);



            if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 2000,
                    ProcessName = "CreateConnectionTable",
                    ErrorMessage = $"****** START ******",
                    parameters = br.Descrizione
                }.WriteToLog();

            DataExchangeWriteLog startLog = new DataExchangeWriteLog()
            {
                    ErrorID = 2000,
                    ProcessName = "CreateConnectionTable",
                    ErrorMessage = $"****** START ******",
                    parameters = $"{br.Descrizione}"
            };
            startLog.WriteToLog();
            // These loaders run before the loop, ahead of the rows that read
            // de.Allacciamento.Lista and the property lists used by
            // GetListaProprietaAllacciamento.
            LoadTipiAllacciamento(db);
            LoadAllacciamenti(db);

            Dictionary<string, Articolo> articoli = db.Articoli
              .Where(a => a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo)
              .AsNoTracking().ToDictionary(a => a.Codice, a => a);

            // All stored connections of any brand, keyed by Codice; a repeated code makes
            // ToDictionary throw before any row is read.
            Dictionary<string, Allacciamento> allacciamenti = db.Allacciamenti.AsNoTracking().ToDictionary(a => a.Codice, a => a);

            List<string> DebugArticoliErr = new List<string>();
            List<string> DebugArticoliOK = new List<string>();
            int warnings = 0;
            int cntreadrecords = 0;

            foreach (ExportDataProduct prod in data.ProductList)
            {
                Allacciamento All = null;
                AllacciamentoArticolo AllArt = null;

                try
                {
                    // The sku is taken whole here, without the 50-character cut applied in the
                    // other passes.
                    var sIntCode = GetValueString(prod.General.sku);
                    var ArtPadre = de.Articolo.Lista.Where(a => a.Codice.Equals(sIntCode)).FirstOrDefault();

                    if (ArtPadre == null)
                    {
                        articoli.TryGetValue(sIntCode, out ArtPadre);
                        if (ArtPadre == null) throw new Exception(string.Format("Error find article with Code = '{0}' for brand = {1}", sIntCode, br.Descrizione));
                    }

                    // Properties are built before the ELE1 connection is checked, so an error
                    // while reading the electrical data is logged even for a row that would be
                    // skipped below.
                    var listaProprietà = GetListaProprietaAllacciamento(prod.Elettric);
                    var tipo = "ELE1";
                    // The connection code is ELE1 for every product, looked up first in
                    // de.Allacciamento.Lista and then among the stored connections.
                    All = de.Allacciamento.Lista.Where(a => a.Codice.Equals(tipo)).FirstOrDefault();
                    if (All == null)
                    {
                        allacciamenti.TryGetValue(tipo, out All);
                        if (All == null)
                        {
                            // With no ELE1 connection in either place the row is skipped without a
                            // warning.
                            continue;
                        }
                    }

                    // The stored link for this article and connection is read untracked together
                    // with its properties, their localized descriptions and units, which
                    // GetModificaProprietaAllacciamentoArticolo compares against.
                    AllArt =
                        db.AllacciamentoArticolo.Include(a => a.Allacciamento).Include(a => a.Articolo).Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni.Select(d => d.Lingua)))
                        .Include(r => r.Proprieta.Select(a => a.Proprieta.Um)).Where(b => b.Articolo.Id == ArtPadre.Id && b.Allacciamento.Id == All.Id).AsNoTracking().FirstOrDefault();

                    bool isChanged = false;
                    if (AllArt == null)
                    {
                        AllArt = new AllacciamentoArticolo()
                        {
                            Allacciamento = All,
                            Articolo = ArtPadre,
                            Id = Guid.NewGuid()
                        };
                        // Each new property instance is pointed at the new link, stamped and
                        // queued on its own, and the same list then becomes the link's Proprieta.
                        foreach (ProprietaIstanzaAllacciamentoArticolo piaa in listaProprietà)
                        {
                            piaa.AllacciamentoArticolo = AllArt;
                            piaa.LastUpdateVersion = br.LastUpdateVersion;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(piaa);
                        }
                        AllArt.Proprieta = listaProprietà;
                        AllArt.LastUpdateVersion = br.LastUpdateVersion;
                        de.AllacciamentoArticolo.Lista.Add(AllArt);
                    }
                    else
                    {
                        // For an existing link the comparison queues changed or cancelled property
                        // rows itself; the link is queued only when it reports a change.
                        isChanged |= GetModificaProprietaAllacciamentoArticolo(AllArt, listaProprietà, br);

                        if (isChanged)
                        {
                            AllArt.LastUpdateVersion = br.LastUpdateVersion;
                            de.AllacciamentoArticolo.Lista.Add(AllArt);
                        }
                    }
                }
                catch (Exception exc)
                {
                    if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                        new DataExchangeWriteLog(ThreadID)
                        {
                            ProcessName = "Import products connections",
                            ErrorID = 4339,
                            RowNumber = cntreadrecords,
                            ErrorMessage = exc.Message
                        }.WriteToLog();
                    new DataExchangeWriteLog()
                    {
                            ProcessName = "Import products connections",
                            ErrorID = 4340,
                            RowNumber = cntreadrecords,
                            ErrorMessage = exc.Message
                    }.WriteToLog();
                    warnings++;
                }
            }

            if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 20000,
                    ProcessName = "CreateConnectionTable",
                    ErrorMessage = $"****** END ******"
                }.WriteToLog();

            new DataExchangeWriteLog()
            {
                    ErrorID = 20000,
                    ProcessName = "CreateConnectionTable",
                    ErrorMessage = $"****** END ******"
            }.WriteToLog();

            return warnings == 0 ? warnings : 1;
        }

        /// <summary>
        /// Restituisce la lista delle proprietà dell'allacciamento ricavate dai dati del prodotto
        /// </summary>
        /// <param name="obj">Dati dell'allacciamento del prodotto</param>
        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento(dynamic obj)
        {
            // Only an ExportDataProductElettric node selects ELE1; any other node keeps the
            // initial value of Tipo, and the lookup below then needs a connection with that code
            // or throws.
            string Tipo = "";
            if (obj is ExportDataProductElettric)
            {
                Tipo = "ELE1";
            }
            // Looks only in de.Allacciamento.Lista, not the database, and throws when no
            // connection matches; this is outside the try, so it reaches the caller without the
            // 4341 log entry.
            Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice == Tipo).FirstOrDefault();
            if (All == null) throw new Exception(string.Format("Error find connection with code = '{0}'", Tipo));
            List<ProprietaIstanzaAllacciamentoArticolo> RetList = new List<ProprietaIstanzaAllacciamentoArticolo>();

            try
            {
                // The candidates are the properties linked to the connection's type in
                // de.ProprietaTipoAllacciamento.Lista; entries without a type are ignored, and
                // with no linked property the returned list is empty.
                var PropTipoAll = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id);
                if (PropTipoAll != null && PropTipoAll.Count() > 0)
                {
                    foreach (ProprietaTipoAllacciamento pta in PropTipoAll.ToList())
                    {
                        // Each linked property must also be in de.Proprieta.Lista; a missing one
                        // throws, is logged with ErrorID 4341 and rethrown, so the calling row
                        // fails.
                        var prop = de.Proprieta.Lista.Where(p => p.Id == pta.Proprieta.Id).FirstOrDefault();
                        if (prop == null) throw new Exception(string.Format("Error find prop with Id = '{0}'", pta.Proprieta.Id));

                        // Properties with an empty InternalName produce no entry.
                        if (prop.InternalName == "") continue;
                        double? dValue = null;
                        ValoreLocalizzato vl = null;
                        // The internal name is matched in upper case, so 'Voltage' and 'VOLTAGE'
                        // are treated alike. Only FREQUENCY, POWER and VOLTAGE get a value; the
                        // other listed names still add an entry with no value, and an unlisted
                        // name hits continue, which moves the enclosing foreach on to the next
                        // property.
                        switch (prop.InternalName.ToUpper())
                        {
                            case "ANNOTATIONS":
                                break;
                            case "DIAMETER":
                                break;
                            case "ELECTRICAL_CURRENT":
                                break;
                            case "FREQUENCY":

                                if (Tipo == "ELE1")
                                {
                                    // The frequencies gathered from the voltage entries, e.g.
                                    // '50-60', are passed to AddValoreLocalizzato and stored as
                                    // the string value.
                                    vl = AddValoreLocalizzato(GetValueFrequency(obj));
                                }
                                break;
                            case "HEIGHT":
                                break;
                            case "MAX_PRESSURE":
                                break;
                            case "MINIMUM_PRESSURE":
                                break;
                            case "POWER":

                                if (Tipo == "ELE1")
                                {
                                    // The power text is passed to StringToDouble without the
                                    // division by 1000 used for the article's KwElettrico, so 2500
                                    // in the export is stored here as 2500.
                                    dValue = (double)StringToDouble(GetValueString(obj.ct_potenza));
                                }
                                break;
                            case "PRESSURE_LOSS":
                                break;
                            case "RATED_PRESSURE":
                                break;
                            case "TEMPERATURE":
                                break;
                            case "VOLTAGE":

                                if (Tipo == "ELE1")
                                {
                                    // The gathered voltages, e.g. '230/400', become the string
                                    // value.
                                    vl = AddValoreLocalizzato(GetValueVoltage(obj));
                                }
                                break;
                            default:
                                continue;
                        }

                        // ValueType comes from the property definition while the switch sets at
                        // most one of DblValue and StrValue; the link stays null for the caller to
                        // fill in.
                        RetList.Add(new ProprietaIstanzaAllacciamentoArticolo()
                        {
                            ValueType = prop.ValueType,
                            DblValue = dValue,
                            IntValue = null,
                            DateValue = null,
                            Proprieta = prop,
                            StrValue = vl,
                            AllacciamentoArticolo = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                new DataExchangeWriteLog()
                {
                        ProcessName = "Import products connections - Proprieta",
                        ErrorID = 4341,
                        RowNumber = 0,
                        ErrorMessage = exc.Message + " Code "
                }.WriteToLog();
                // Rethrown after logging so the calling row is also logged and counted as a
                // warning.
                throw;
            }

            return RetList;
        }

        /// <summary>
        /// Verifica eventuali modifiche nelle proprietà dell'Allacciamento e marca come cancellate quelle che non ci sono più
        /// </summary>
        /// <param name="AllArt"></param>
        /// <param name="listaProprieta"></param>
        /// <param name="br"></param>
        /// <returns></returns>
        private bool GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo AllArt, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, Brand br)
        {
            // mod is a constant true that is OR-ed into isChanged whenever a stored property is
            // cancelled.
            bool mod = true;
            // propAllList holds the link's stored properties; the new list is matched against them
            // by property Id to decide cancellation and by InternalName to compare values.
            var propAllList = AllArt.Proprieta;

            // Marca come cancellate le proprietà da cancellare
            bool isChanged = false;

            foreach (ProprietaIstanzaAllacciamentoArticolo p in propAllList)
            {
                // A stored property whose Id is absent from the new list is marked Cancellato,
                // stamped, queued and counted as a change; e.g. a property no longer linked to the
                // connection type is cancelled on the next import.
                if (!(listaProprieta.Select(a => a.Proprieta.Id).Contains(p.Proprieta.Id)))
                {
                    p.Status = Stato.Cancellato;
                    isChanged |= mod;
                    p.LastUpdateVersion = br.LastUpdateVersion;
                    de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                }
                else
                {
                    // Loop attraverso le altre proprietà
                    foreach (ProprietaIstanzaAllacciamentoArticolo prop in listaProprieta)
                    {
                        // Properties are paired by InternalName; if several new entries share the
                        // name, each is compared in turn and the last one's values remain.
                        if (p.Proprieta.InternalName.Equals(prop.Proprieta.InternalName))
                        {
                            // The flag is reset for each matched property before it is compared,
                            // and the earlier changes are added back afterwards.
                            bool isChangedBefore = isChanged;
                            isChanged = false;
                            isChanged |= !p.ValueType.Equals(prop.ValueType);
                            p.ValueType = prop.ValueType;
                            if (p.ValueType == ValueTypes.TypeDouble)
                            {
                                // Nullable Equals treats two nulls as equal, so a value missing on
                                // both sides is no change.
                                isChanged |= !p.DblValue.Equals(prop.DblValue);
                                p.DblValue = prop.DblValue;
                            }
                            else if (p.ValueType == ValueTypes.TypeInt)
                            {
                                isChanged |= !p.IntValue.Equals(prop.IntValue);
                                p.IntValue = prop.IntValue;
                            }
                            else if (p.ValueType == ValueTypes.TypeDate)
                            {
                                // A stored null date never counts as a change here, even when the
                                // new one is set.
                                isChanged |= p.DateValue != null && !p.DateValue.Equals(prop.DateValue);
                                p.DateValue = prop.DateValue;
                            }
                            else if (p.ValueType == ValueTypes.TypeString)
                            {
                                // The string value counts as changed when the stored one is set
                                // and differs by its Equals, or is null while the new one is set.
                                isChanged |= (p.StrValue != null && !p.StrValue.Equals(prop.StrValue)) || (p.StrValue == null && prop.StrValue != null);
                                p.StrValue = prop.StrValue;
                            }
                            isChanged |= p.Proprieta.Id != prop.Proprieta.Id;
                            p.Proprieta = prop.Proprieta;

                            if (isChanged)
                            {
                                // A changed property is set back to Attivo, so one cancelled
                                // earlier returns when it reappears with new values.
                                p.Status = Stato.Attivo;
                                p.LastUpdateVersion = br.LastUpdateVersion;
                                de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(p);
                            }
                            // Restores earlier changes into the flag; e.g. if the first property
                            // changed and the second did not, isChanged still ends true.
                            isChanged |= isChangedBefore;
                        }
                    }
                }
            }

            // True when any stored property was cancelled or any matched property changed.
            return isChanged;
        }

        /// <summary>
        /// Rebuilds the brand's navigation tree from product_type and product_type_lev2: a root
        /// branch per type, a child branch per second level, and a leaf per product pointing at its
        /// article. E.g. products ('Ovens','Gas'), ('Ovens','') and ('','') give roots 'Non
        /// Classificato' and 'Ovens', with the second product directly under 'Ovens' and the first
        /// under its child 'Gas'. Branches and leaves are only added, not compared with a stored
        /// tree.
        /// </summary>
        internal int CreateNavigationDataTable(ExportData data, IQuoteContext db, Brand br, Guid? ThreadID)
        {
            ThreadManagerController.SetThreadStato(ThreadID, "Importing navigation informations");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);


            if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 2000,
                    ProcessName = "CreateNavigationTable",
                    ErrorMessage = $"****** START ******",
                    parameters = br.Descrizione
                }.WriteToLog();

            new DataExchangeWriteLog()
            {
                    ErrorID = 2000,
                    ProcessName = "CreateNavigationTable",
                    ErrorMessage = $"****** START ******",
                    parameters = br.Descrizione
            }.WriteToLog();
            // The header is looked up by brand, untracked, and created with a fresh Id when
            // missing.
            NavigazioneTestata nt = db.NavigazioniTestate.Include(n => n.Brand).Where(n => n.Brand.Id == br.Id).AsNoTracking().FirstOrDefault();
            if (nt == null) nt = new NavigazioneTestata()
            {
                Id = Guid.NewGuid(),
                Brand = br,
                LastUpdateVersion = br.LastUpdateVersion
            };

            nt.LastUpdateVersion = br.LastUpdateVersion;
            // The header is stamped and queued on every run, whether or not anything changed.
            de.NavigazioneTestata.Lista.Add(nt);

            // Aggiunge i rami dell'albero di navigazione
            int warnings = 0;
            // Leaves look their article up only in this dictionary read from the database, not in
            // de.Articolo.Lista.
            Dictionary<string, Articolo> artsDbs = db.Articoli.Distinct().AsNoTracking().Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo).ToDictionary(a => a.Codice, a => a);

            // Groups by product_type in descending key order; GetValueString runs while these
            // groups are enumerated below, outside any try, so a product whose type cannot be read
            // stops the whole pass.
            IOrderedEnumerable<IGrouping<string, ExportDataProduct>> productListGrouped = data.ProductList.GroupBy(a => GetValueString(a.General.product_type)).OrderByDescending(a => a.Key);
            Navigazione NavPadreFoglia = null;
            // Importa gli articoli non classificati
            foreach (IGrouping<string, ExportDataProduct> gr in productListGrouped.Where(a => a.Key == ""))
            {
                // The root branch for untyped products is made only when such products exist.
                Navigazione Nav = GetInsertRamoNavigazione("Non Classificato", null, nt, br, db, ref warnings, ThreadID);
                List<ExportDataProduct> lstOrdinata = gr.Select(a => a).ToList();
                // Siblings are added in descending sku order and each new node's Next points at
                // the sibling added just before it: skus C, B, A give B a Next of C and A a Next
                // of B, so following Next from A visits A, B, C.
                foreach (ExportDataProduct a in lstOrdinata.OrderByDescending(a => GetValueString(a.General.sku)))
                {
                    NavPadreFoglia = AddFoglia(a, Nav, artsDbs, nt, ThreadID, ref warnings);
                }
            }

            // Importa gli articoli di livello 1
            foreach (IGrouping<string, ExportDataProduct> gr in productListGrouped.Where(a => a.Key != ""))
            {
                // Typed root branches share one sibling chain with the 'Non Classificato' branch,
                // so when untyped products exist the first typed root gets Next pointing at it.
                Navigazione Nav1 = GetInsertRamoNavigazione(gr.Key, null, nt, br, db, ref warnings, ThreadID);
                // Within a type, products without a second level become leaves directly under the
                // type branch before any second-level branch is added, so leaves and branches
                // share one sibling chain.
                var productListSubGrouped = gr.GroupBy(a => GetValueString(a.General.product_type_lev2)).OrderByDescending(a => a.Key);
                // Articoli senza livello
                foreach (IGrouping<string, ExportDataProduct> sgr in productListSubGrouped.Where(a => a.Key == ""))
                {
                    var lstOrdinata = sgr.Select(a => a).ToList();
                    foreach (ExportDataProduct a in lstOrdinata.OrderByDescending(a => GetValueString(a.General.sku)))
                    {
                        NavPadreFoglia = AddFoglia(a, Nav1, artsDbs, nt, ThreadID, ref warnings);
                    }
                }
                // Articoli con livello
                foreach (IGrouping<string, ExportDataProduct> sgr in productListSubGrouped.Where(a => a.Key != ""))
                {
                    // Second-level branches are sought or created under Nav1, so equal
                    // second-level names under different types stay separate.
                    Navigazione Nav2 = GetInsertRamoNavigazione(sgr.Key, Nav1, nt, br, db, ref warnings, ThreadID);
                    var lstOrdinata = sgr.Select(a => a).ToList();
                    foreach (ExportDataProduct a in lstOrdinata.OrderByDescending(a => GetValueString(a.General.sku)))
                    {
                        NavPadreFoglia = AddFoglia(a, Nav2, artsDbs, nt, ThreadID, ref warnings);
                    }

                }
            }

            if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 20000,
                    ProcessName = "CreateNavigationTable",
                    ErrorMessage = $"****** END ******"
                }.WriteToLog();

            new DataExchangeWriteLog()
            {
                    ErrorID = 20000,
                    ProcessName = "CreateNavigationTable",
                    ErrorMessage = $"****** END ******"
            }.WriteToLog();

            return warnings == 0 ? warnings : 1;
        }

        /// <summary>
        /// Returns an existing branch for this name and parent, or creates one. A branch counts as
        /// existing when a node in de.Navigazione.Lista with the same parent (both null at root
        /// level) points at an article that has a description in de.ArticoloDescrizione.Lista whose
        /// DescrizBreve equals value.
        /// </summary>
        private Navigazione GetInsertRamoNavigazione(string value, Navigazione Parent, NavigazioneTestata nt, Brand br, IQuoteContext db, ref int warnings, Guid? ThreadID)
        {
            Navigazione Ret = null;
            // The count lets the node search be skipped when no description carries the name yet.
            var Cnt = de.ArticoloDescrizione.Lista.Count(a => a.DescrizBreve.Equals(value));
            if (Cnt == 0)
            {
                Ret =  AddRamo(value, Parent, nt, br, db, ref warnings, ThreadID);
            } else
            {
                // Each node is tested against every description, so the cost grows with both
                // lists; parents are matched by Id.
                Navigazione CurrNav = de.Navigazione.Lista.FirstOrDefault(a => de.ArticoloDescrizione.Lista.Any(b => b.DescrizBreve.Equals(value) && a.Articolo.Id == b.RifArticolo.Id) && 
                                                                                ((a.Parent == null && Parent == null) ||
                                                                                    (a.Parent != null && Parent != null && a.Parent.Id == Parent.Id)));

                // A name already used under a different parent gets a new branch.
                if (CurrNav == null)
                {
                    Ret =  AddRamo(value, Parent, nt, br, db, ref warnings, ThreadID);
                }
                else
                {
                    Ret = CurrNav;
                }
            }
            return Ret;
        }

        /// <summary>
        /// Creates a branch: a new Articolo of type Sezione for the brand with no code, a
        /// description made from obj, and a Navigazione node under the parent whose Next is the
        /// last sibling. obj is dynamic; the value passed from GetInsertRamoNavigazione is a
        /// string, so the call binds to AddRamoDescrizione(string, ...) at run time.
        /// </summary>
        private Navigazione AddRamo(dynamic obj, Navigazione padre, NavigazioneTestata nt, Brand br, IQuoteContext db, ref int warnings, Guid? ThreadID)
        {
            Navigazione n = null;
            try
            {
                // Next is read before the new node is queued, so it is the previous last sibling,
                // or null for a first child.
                Navigazione next = GetNext(padre);

                Articolo ArtInt = new Articolo
                {
                    Id = Guid.NewGuid(),
                    Type = TipoArticolo.Sezione,
                    RifBrand = br,
                    RifBrand_Id = br.Id,
                    LastUpdateVersion = br.LastUpdateVersion

                };
                de.Articolo.Lista.Add(ArtInt);
                // AddRamoDescrizione catches and logs its own errors, so a failed description does
                // not stop the branch from being created.
                AddRamoDescrizione(obj, ArtInt, db, Convert.ToInt32(br.LastUpdateVersion));
                // Both the navigation references and their _Id fields are set, so the node carries
                // the same links as objects and as keys.
                n = new Navigazione
                {
                    Id = Guid.NewGuid(),
                    RadiceNavigazione = nt,
                    RadiceNavigazione_Id = nt.Id,
                    Articolo = ArtInt,
                    Articolo_Id = ArtInt.Id,
                    Parent = padre,
                    Parent_Id = padre?.Id,
                    Next = next,
                    Next_Id = next?.Id,
                };
                de.Navigazione.Lista.Add(n);
            }
            catch (Exception e)
            {
                // On failure warnings is raised and null returned; callers then pass null as the
                // parent, so that group's products become root-level leaves.
                warnings++;
                if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                    new DataExchangeWriteLog(ThreadID)
                    {
                        ProcessName = "AddRamo",
                        ErrorID = 4344,
                        ErrorMessage = $"{e.Message}"
                    }.WriteToLog();

                new DataExchangeWriteLog()
                {
                        ProcessName = "AddRamo",
                        ErrorID = 4344,
                        ErrorMessage = $"{e.Message}"
                }.WriteToLog();
                return null;
            }
            return n;
        }

        /// <summary>
        /// Adds a leaf for one product under padre, pointing at the brand article whose code is the
        /// sku cut to 50 characters.
        /// </summary>
        private Navigazione AddFoglia(dynamic obj, Navigazione padre, IDictionary<string, Articolo> artsDb, NavigazioneTestata nt, Guid? ThreadID, ref int warnings)
        {
            Navigazione n = null;
            try
            {
                // As for branches, Next is read first, so the leaf follows the last node already
                // under the same parent.
                Navigazione next = GetNext(padre);

                string varsku = (GetValueString(obj.General.sku)).Length > 50 ? (GetValueString(obj.General.sku)).Substring(0, 50) : GetValueString(obj.General.sku);
                // An empty sku adds nothing and returns the current last sibling instead of a new
                // node.
                if (varsku == "") return next;
                Articolo Art;
                artsDb.TryGetValue(varsku, out Art);
                // A sku with no stored article throws; the catch logs the full sku, raises
                // warnings and returns null.
                if (Art == null) throw new Exception(string.Format("Error find article with Codice = '{0}'", GetValueString(obj.General.sku)));

                n = new Navigazione
                {
                    Id = Guid.NewGuid(),
                    RadiceNavigazione = nt,
                    RadiceNavigazione_Id = nt.Id,
                    Articolo = Art,
                    Articolo_Id = Art.Id,
                    Parent = padre,
                    Parent_Id = padre?.Id,
                    Next = next,
                    Next_Id = next?.Id,
                };
                de.Navigazione.Lista.Add(n);
            }
            catch (Exception e)
            {
                warnings++;
                if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                    new DataExchangeWriteLog(ThreadID)
                    {
                        ProcessName = "AddFoglia",
                        ErrorID = 4345,
                        ErrorMessage = $"{e.Message}"
                    }.WriteToLog();

                new DataExchangeWriteLog()
                {
                        ProcessName = "AddFoglia",
                        ErrorID = 4345,
                        ErrorMessage = $"{e.Message}"
                }.WriteToLog();
                return null;
            }

            return n;
        }

        /// <summary>
        /// Returns the node most recently added to de.Navigazione.Lista under the same parent, or
        /// null when there is none; parents are compared by Id and two nulls mean root level. Only
        /// list order is used, so Next points to the sibling added just before.
        /// </summary>
        private Navigazione GetNext(Navigazione Parent)
        {
            if (de.Navigazione.Lista.Count > 0)
            {
                var lst = de.Navigazione.Lista.Where(a => ((a.Parent == null && Parent == null) || (a.Parent != null && Parent != null && a.Parent.Id == Parent.Id))).ToList();
                var siblings = de.Navigazione.Lista.Where(a => ((a.Parent == null && Parent == null) || (a.Parent != null && Parent != null && a.Parent.Id == Parent.Id))).ToList();
                // The last of the filtered nodes; e.g. with siblings X and then Y added, the next
                // new node gets Next = Y.
                if (siblings.Count > 0) return siblings.Last();
                else return null;
            }
            else return null;
        }

        /// <summary>
        /// Builds a section article's description through CreateArtDesc in the language stored in
        /// de.tmpPqLingue under key 0 and queues it. Errors are logged with ErrorID 4346 but
        /// neither counted in warnings nor rethrown.
        /// </summary>
        private void AddRamoDescrizione(string value, Articolo art, IQuoteContext db, int Versione)
        {
            try
            {
                Guid idLingua;
                de.tmpPqLingue.TryGetValue(0, out idLingua);
                Lingua Lingua = de.Lingua.Lista.Where(l => l.Id == idLingua).FirstOrDefault();

                var ArtDesc = CreateArtDesc(art, idLingua, value, Versione, db);
                de.ArticoloDescrizione.Lista.Add(ArtDesc);
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog()
                {
                        ProcessName = "LoadDescription",
                        ErrorID = 4346,
                        ErrorMessage = $"{e.Message}"
                }.WriteToLog();
            }
        }

        /// <summary>
        /// Builds the brand's sales and purchase price lists. It needs the brand, its stored
        /// navigation header and a currency with Sigla 'EUR'; when one is missing it logs the
        /// reason and an END entry and returns 2, so the result is 2 for a missing prerequisite, 1
        /// when any price row failed and 0 otherwise.
        /// </summary>
        internal int CreatePriceListDataTable(ExportData data, IQuoteContext db, Brand br, ref List<string> Listini)
        {
            
            new DataExchangeWriteLog()
            {
                    ErrorID = 2000,
                    ProcessName = "CreatePriceListDataTable",
                    ErrorMessage = $"****** START ******",
                    parameters = br?.Descrizione
            }.WriteToLog();
            // The START entry above uses br?.Descrizione, so it is written even for a null brand
            // before this check.
            if (br == null)
            {
                
                new DataExchangeWriteLog()
                {
                        ErrorID = 0,
                        ProcessName = "CreatePriceListDataTable",
                        ErrorMessage = string.Format("No brand found with name: {0}", br?.Descrizione)
                }.WriteToLog();
                
                new DataExchangeWriteLog()
                {
                        ErrorID = 20000,
                        ProcessName = "CreatePriceListDataTable",
                        ErrorMessage = $"****** END ******"
                }.WriteToLog();
                return 2;
            }

            NavigazioneTestata nt = db.NavigazioniTestate
                .Where(n => n.Brand.Id == br.Id)
                .AsNoTracking().FirstOrDefault();
            // The header is read from the database, so one only queued in de by the navigation
            // pass does not satisfy this check.
            if (nt == null)
            {
                new DataExchangeWriteLog()
                {
                        ErrorID = 0,
                        ProcessName = "CreatePriceListDataTable",
                        ErrorMessage = string.Format("No Navigation found for brand: {0}", br.Descrizione)
                }.WriteToLog();
                
                new DataExchangeWriteLog()
                {
                        ErrorID = 20000,
                        ProcessName = "CreatePriceListDataTable",
                        ErrorMessage = $"****** END ******"
                }.WriteToLog();
                return 2;
            }
            // Both lists use the currency with Sigla 'EUR'.
            Valuta vl =
                db.Valute.Where(n => n.Sigla == "EUR")
                    .AsNoTracking()
                    .FirstOrDefault();
            if (vl == null)
            {

                new DataExchangeWriteLog()
                {
                        ErrorID = 0,
                        ProcessName = "CreatePriceListDataTable",
                        ErrorMessage = string.Format("No Valuta found with name: {0}", "EUR")
                }.WriteToLog();
                
                new DataExchangeWriteLog()
                {
                        ErrorID = 20000,
                        ProcessName = "CreatePriceListDataTable",
                        ErrorMessage = $"****** END ******"
                }.WriteToLog();
                return 2;
            }

            int warnings = 0;

            // de is replaced by a new DataExchange of type PriceList before each list, so the
            // WriteXml call at the end of ImportaListino runs on an instance holding only what
            // that call queued, and entries queued in de by earlier passes are no longer reachable
            // through it.
            de = new DataExchange(DataExchangeType.PriceList);
            ImportaListino(db, br, nt, vl, data, ref warnings, ref Listini, true);

            de = new DataExchange(DataExchangeType.PriceList);
            // The purchase list is built second from the same products with another fresh de;
            // warnings and Listini keep accumulating across both calls.
            ImportaListino(db, br, nt, vl, data, ref warnings, ref Listini, false);

            return warnings == 0 ? warnings : 1;
        }

        /// <summary>
        /// Brings one price list of the brand up to date, the sales list 'Vendita' when isVendita
        /// is true, otherwise the purchase list 'Acquisto', then writes the queued entries through
        /// de.WriteXml and adds the file path to Listini. Sales prices come from the menu value of
        /// prod.Price.price and purchase prices from its opd value.
        /// </summary>
        private void ImportaListino(IQuoteContext db, Brand br, NavigazioneTestata nt, Valuta vl, ExportData data, ref int warnings, ref List<string> Listini, bool isVendita)
        {

            // Crea il listino se non esiste
            Listino lis;
            // The list is found by description and brand id, so a stored list with any other
            // description is not reused and a new one is created.
            if (isVendita)
                lis =
                    db.Listini.Where(
                        n => n.Descrizione == "Vendita" &&
                             n.RifIdBrand_Id == br.Id)
                        .AsNoTracking().FirstOrDefault();
            else
                lis =
                    db.Listini.Where(
                        n => n.Descrizione == "Acquisto" &&
                             n.RifIdBrand_Id == br.Id)
                        .AsNoTracking().FirstOrDefault();

            bool isChanged = false;
            var cnt = 0;

            // The brand is set on this call's de before anything is queued or written.
            de.Brand = br;
            if (lis == null)
            {
                lis = new Listino()
                {
                    Id = Guid.NewGuid()
                };
                lis.Albero = nt;
                lis.Descrizione = isVendita ? "Vendita" : "Acquisto";
                lis.RifIdBrand = br;
                lis.TipoListino = isVendita ? TipoListino.Vendita : TipoListino.Acquisto;
                lis.DataValidita = null;
                lis.Valuta = vl;
                lis.Dataupdate = DateTime.UtcNow;
                lis.Status = Stato.Attivo;
                lis.LastUpdateVersion = br.LastUpdateVersion;
                de.Listino.Lista.Add(lis);
            }
            else
            {
                isChanged |= lis.Albero != nt;
                lis.Albero = nt;
                isChanged |= lis.TipoListino != (isVendita ? TipoListino.Vendita : TipoListino.Acquisto);
                lis.TipoListino = isVendita ? TipoListino.Vendita : TipoListino.Acquisto;
                lis.RifIdBrand = br;
                // A validity date on the stored list counts as a change, since the import always
                // clears it.
                isChanged |= lis.DataValidita != null;
                lis.DataValidita = null;
                isChanged |= lis.Valuta != vl;
                lis.Valuta = vl;
                lis.Dataupdate = DateTime.UtcNow;
                // Dataupdate and Status are set without counting as a change.
                lis.Status = Stato.Attivo;
                if (isChanged)
                {
                    lis.LastUpdateVersion = br.LastUpdateVersion;
                    de.Listino.Lista.Add(lis);
                }
            }

            // All stored articles of the brand, of any type, are read once and matched to products
            // by the whole sku.
            var artsDb = db.Articoli.Include(a => a.RifBrand).AsNoTracking().Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id).ToList();

            // Importazione Prezzi
            foreach (ExportDataProduct prod in data.ProductList)
            {
                try
                {
                    Articolo ArtCorr = null;
                    Articolo art = null;
                    List<PrezzoListino> ImportedPrezziList = new List<PrezzoListino>();

                    cnt++;

                    // Importazione prezzo di listino
                    var CodiceArticolo = GetValueString(prod.General.sku);
                    var ArticoloTrovato = artsDb.Where(
                        a => a.Codice == CodiceArticolo).FirstOrDefault();

                    if (ArtCorr != null && !ArtCorr.Equals(art))
                    {
                        var ListaPrecedenti = db.PrezziListini.Where(a => a.Articolo.Id == ArtCorr.Id)
                            .AsNoTracking().ToList();
                        foreach (PrezzoListino p in ListaPrecedenti)
                        {
                            if (!ImportedPrezziList.Contains(p))
                            {
                                p.Status = Stato.Cancellato;
                                de.PrezzoListino.Lista.Add(p);
                            }
                        }

                        ArtCorr = art;
                        ImportedPrezziList.Clear();
                    }
                    if (ArtCorr == null) ArtCorr = art;

                    // isChanged is reset for each product, so a change to the list itself does not
                    // mark its prices changed.
                    isChanged = false;

                    // The price is found by article code and list id, untracked; for a list
                    // created in this call the id is new, so no stored price matches and every
                    // product gets a new price.
                    PrezzoListino Prezzo =
                        db.PrezziListini.Include(l => l.Listino).Include(a => a.Articolo).Where(
                            p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id).AsNoTracking().FirstOrDefault();

                    if (Prezzo == null)
                    {
                        // The value is chosen by isVendita, menu for sales and opd for purchase,
                        // and passed to StringToDouble.
                        Prezzo = new PrezzoListino()
                        {
                            Articolo = ArticoloTrovato,
                            Listino = lis,
                            Prezzo = isVendita ? StringToDouble(prod.Price.price.menu.Value) : StringToDouble(prod.Price.price.opd.Value),
                            Id = Guid.NewGuid()
                        };
                        ImportedPrezziList.Add(Prezzo);
                        // A new price takes the brand's version, the one the file is named with.
                        Prezzo.LastUpdateVersion = br.LastUpdateVersion;
                        de.PrezzoListino.Lista.Add(Prezzo);
                    }
                    else
                    {
                        // A stored price counts as changed when the value differs or it was not
                        // Attivo, so a price cancelled earlier is reactivated when its product
                        // returns.
                        isChanged |= Prezzo.Prezzo != (isVendita ? StringToDouble(prod.Price.price.menu.Value) : StringToDouble(prod.Price.price.opd.Value));
                        Prezzo.Prezzo = isVendita ? StringToDouble(prod.Price.price.menu.Value) : StringToDouble(prod.Price.price.opd.Value);
                        isChanged |= !Prezzo.Status.Equals(Stato.Attivo);
                        Prezzo.Status = Stato.Attivo;
                        ImportedPrezziList.Add(Prezzo);
                        if (isChanged)
                        {
                            Prezzo.LastUpdateVersion = br.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(Prezzo);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failed row raises warnings and is logged with ErrorID 0 and cnt, the
                    // product's 1-based position in the export.
                    warnings++;

                    new DataExchangeWriteLog()
                    {
                            ErrorID = 0,
                            ProcessName = "CreatePriceListTable",
                            RowNumber = cnt,
                            ErrorMessage = e.Message
                    }.WriteToLog();
                }
            }

            // The name joins the list id with the previous and current brand version; e.g. version
            // 7 gives '<list id>_6_7'.
            string filename = string.Format("{0}_{1}_{2}", lis.Id, br.LastUpdateVersion - 1, br.LastUpdateVersion);
            // The file goes into the Db folder under the brand's LibraryFolder below the static
            // library path.
            var fullNomeFile = $"{DAL.IQuoteContext.LibPath}/Db/{br.LibraryFolder}/{filename}.iql";
            de.WriteXml(fullNomeFile, false, "", "", lis.Descrizione, null, null, false);
            // The written path is reported back through Listini for the caller.
            Listini.Add(fullNomeFile);
        }

        /// <summary>
        /// Verifica le differenze dei file del brand e copia i file da aggiornare
        /// </summary>
        /// <param name="ThreadID"></param>
        /// <param name="data"></param>
        /// <param name="brand"></param>
        /// <param name="db"></param>
        public void ControllaDifferenze(Guid? ThreadID, ExportData data, Brand brand, IQuoteContext db)
        {
            // Walks the brand's folder map from GetCartelleBrand, using each key as the source
            // folder name under the customer data path and each value as the library folder, and
            // refreshes the logo, pictures, technical files and CAD blocks.
            Dictionary<string, string> cartelle = GetCartelleBrand(brand);

            // Each line of Authorized.txt holds a brand description and, after a tab, the
            // description of the brand whose technical and CAD files it may reuse; e.g. 'Brand
            // A<TAB>Brand B' lets Brand A copy from Brand B.
            string stPath = Path.Combine(DAL.IQuoteContext.LibPath, "Db", "Lanlalia", "Authorized.txt");

            Dictionary<string, string> lstAuthorized = new Dictionary<string, string>();
            if (File.Exists(stPath))
            {
                // A repeated brand makes ToDictionary throw, and a line without a tab has no
                // second field and throws too, in both cases before any folder is handled.
                lstAuthorized = File.ReadAllLines(stPath).ToDictionary(a => a.Split('\t')[0], a => a.Split('\t')[1]);
            }

            foreach (KeyValuePair<string, string> kvp in cartelle)
            {
                // Brands not listed in Authorized.txt skip the Technics, CadBlocks and
                // RevitFamilies folders, compared ignoring case.
                if (!lstAuthorized.ContainsKey(brand.Descrizione))
                    if ((kvp.Key.Equals("Technics", StringComparison.OrdinalIgnoreCase))
                        || (kvp.Key.Equals("CadBlocks", StringComparison.OrdinalIgnoreCase))
                        || (kvp.Key.Equals("RevitFamilies", StringComparison.OrdinalIgnoreCase))
                        ) continue;

                string sVarFilePath = "";
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
                // A RevitFamilies folder is passed over without any work.
                if (kvp.Key.Equals("REVITFAMILIES", StringComparison.OrdinalIgnoreCase))
                {
                }
                else
                {
                    List<string> listaFileCartellaTmp = new List<string>();
                    // Both paths use the brand's LibraryFolder with '/' turned into '\', e.g.
                    // 'Group/Brand' becomes 'Group\Brand'.
                    sVarFilePath = Path.Combine(db.PrivateAttachmentPath, "CustomerData", brand.LibraryFolder.Replace('/', '\\'), kvp.Key);
                    var sLibFilPath = Path.Combine(LibPath, kvp.Value, brand.LibraryFolder.Replace('/', '\\'));
                  
                    // The library folder is created for every key reaching this point, even when
                    // nothing is copied into it.
                    Directory.CreateDirectory(sLibFilPath);
                    // Source files are listed only for Pictures; technical and CAD files are found
                    // through the database instead.
                    if (kvp.Key.Equals("Pictures", StringComparison.OrdinalIgnoreCase))
                    {
                        Directory.CreateDirectory(sVarFilePath);
                        if (kvp.Key.Equals("MAD2")
                            || kvp.Key.Equals("CAD_ModelName")
                            || kvp.Key.Equals("PH200x200_ModelName"))
                            sVarFilePath = Path.Combine(new[] { db.PrivateAttachmentPath, "CustomerData", brand.Parent != null ? brand.Parent.Descrizione : brand.Descrizione, kvp.Key, brand.Parent != null ? brand.Descrizione : "" });
                        // Every file in every subfolder of the source folder is a candidate for
                        // matching by name.
                        listaFileCartellaTmp = Directory.GetFiles(sVarFilePath, "*.*", SearchOption.AllDirectories).ToList();
                    }
                    List<string> listaFileControllati = new List<string>();
                    List<string> ImportedFile = new List<string>();
                    // Technical and CAD files are copied only for brands listed in Authorized.txt,
                    // from the brand named on their line.
                    if (kvp.Key.Equals("Technics"))
                    {
                        if (lstAuthorized.ContainsKey(brand.Descrizione)) CheckFileTechnics(kvp.Value, brand, db, data, lstAuthorized[brand.Descrizione], ThreadID);
                    }
                    else if (kvp.Key.Equals("Pictures"))
                    {
                        // logo
                        string brandName = brand.Descrizione.Substring("DGM-".Length);
                        // brandName above is the description without its first four characters,
                        // the length of the prefix literal, whatever they are; e.g. 'ABCD-Oven'
                        // gives 'Oven'. A description shorter than four characters throws there,
                        // outside this try.
                        try
                        {
                            // copia del file
                            string sLogoFilPath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sVarFilePath)), "LOGHI", brandName + ".jpg");
                            // The logo is sought in LOGHI two folders above the Pictures source
                            // folder, as the brand name with .jpg; e.g. from
                            // ...\CustomerData\Brand\Pictures it looks in ...\CustomerData\LOGHI.
                            // Generic.jpg is the fallback; if that is missing too, File.Copy
                            // throws and ErrorID 4300 is logged while the pictures are still
                            // processed.
                            if (!File.Exists(sLogoFilPath)) sLogoFilPath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(sVarFilePath)), "LOGHI", "Generic.jpg");
                            // The logo is saved as Logo.jpg in the library folder, overwriting any
                            // earlier one.
                            File.Copy(sLogoFilPath, Path.Combine(sLibFilPath, "Logo.jpg"), true);
                        }
                        catch (Exception exc)
                        {
                            if (ThreadID != null)
                                new DataExchangeWriteLog(ThreadID)
                                {
                                    ProcessName = "Import Logo File: " + brand.Descrizione,
                                    ErrorID = 4300,
                                    ErrorMessage = exc.Message
                                }.WriteToLog();
                            new DataExchangeWriteLog()
                            {
                                ProcessName = "Import Logo File: " + brand.Descrizione,
                                ErrorID = 4300,
                                ErrorMessage = exc.Message
                            }.WriteToLog();
                        }

                        // ImportedFile collects the new library pictures plus whatever
                        // ConvertImageIfChanged adds, and goes to CreaFileZipStorico under a name
                        // made of the UTC time as yyyyMMdd_HHmm, 'Pictures' and the brand
                        // description.
                        CheckFilePictures(listaFileCartellaTmp, ref listaFileControllati, kvp.Value, brand, ref ImportedFile, data, ThreadID);
                        CreaFileZipStorico(ImportedFile, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Pictures_" + brand.Descrizione);
                    }
                    else if (kvp.Key.Equals("CadBlocks"))
                    {
                        if (lstAuthorized.ContainsKey(brand.Descrizione)) CheckFileCadBlocks(kvp.Value, brand, db, data, lstAuthorized[brand.Descrizione], ThreadID);
                    }
                    ImportedFile.Clear();
                }

            }
        }

        /// <summary>
        /// Copies each product's picture into the library: the image value is matched by file name
        /// against the customer files and the match is written to the library folder under the same
        /// name. A new target is resized with MediaController.ResizeImage and saved, while an
        /// existing one is handed to ConvertImageIfChanged.
        /// </summary>
        internal void CheckFilePictures(List<String> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, ExportData data, Guid? ThreadID)
        {
            bool isChanged = true;

            // Integer division, so the step is a whole percent: 3 files give 33, 7 give 14 and
            // more than 100 give 0; an empty list divides by 1 instead of 0.
            double stepPercent = 100 / (listaFileCustomer.Count == 0 ? 1 : listaFileCustomer.Count);

            ThreadManagerController.SetThreadStato(ThreadID, "Moving Picture Files...");
            bool importato = false;

            foreach (ExportDataProduct prod in data.ProductList)
            {
                string fileName = GetValueString(prod.General.image);
                // Products without an image, or whose image matches no customer file, are skipped
                // without a log entry.
                if (string.IsNullOrEmpty(fileName))
                {
                    continue;
                }

                // Only file names are compared, ignoring case, so 'img/Photo.JPG' in the export
                // matches '...\x\photo.jpg'; with several customer files of that name the first
                // listed wins.
                var stpathFile =listaFileCustomer.FirstOrDefault(a => Path.GetFileName(a).Equals(Path.GetFileName(fileName), StringComparison.OrdinalIgnoreCase));
                if (string.IsNullOrEmpty(stpathFile))
                {
                    continue;
                }

                string stResizeImg = Path.Combine(LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(stpathFile));
                Directory.CreateDirectory(Path.GetDirectoryName(stResizeImg));

                // Progress advances once per matched product, so products sharing one picture make
                // more steps than there are files.
                ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, stepPercent);
                if (File.Exists(stResizeImg))
                {
                    listaFileControllati.Add(stResizeImg);
                    importato |= ConvertImageIfChanged(stpathFile, stResizeImg, ref listaFileDaConvertire, ThreadID, brand);
                }
                else
                {
                    try
                    {
                        listaFileControllati.Add(stResizeImg);
                        // The target is listed before resizing, so a picture whose resize fails is
                        // listed anyway.
                        listaFileDaConvertire.Add(stResizeImg);

                        var img = velsaVex.Controllers.MediaController.ResizeImage(stpathFile);
                        img.Save(stResizeImg);
                        importato |= isChanged;
                    }
                    catch (Exception exc)
                    {
                        if (ThreadID != null) // Patch per problema tabella loggin non presente nel database master
                            new DataExchangeWriteLog(ThreadID)
                            {
                                ProcessName = "Error on check pictures file for brand: " + brand.Descrizione,
                                ErrorID = 4317,
                                ErrorMessage = exc.Message
                            }.WriteToLog();

                        new DataExchangeWriteLog()
                        {
                                ProcessName = "Error on check pictures file for brand: " + brand.Descrizione,
                                ErrorID = 4317,
                                ErrorMessage = exc.Message
                        }.WriteToLog();
                    }
                }
            }
        }

        /// <summary>
        /// Copies CAD drawings from the brand named in Authorized.txt: each sku, cut to 50
        /// characters, loses its first two characters, and the source-brand article with that code
        /// and the same model, both ignoring case, supplies Filedwg; e.g. 'AB1234' looks for
        /// '1234'.
        /// </summary>
        internal void CheckFileCadBlocks(string Cartella, Brand brand, IQuoteContext db, ExportData data, string sourceBrand, Guid? ThreadID)
        {
            ThreadManagerController.SetThreadStato(ThreadID, "Moving Cadblock Files...");
            foreach (ExportDataProduct prod in data.ProductList)
            {
                string varsku = (GetValueString(prod.General.sku)).Length > 50 ? (GetValueString(prod.General.sku)).Substring(0, 50) : GetValueString(prod.General.sku);
                // Codes shorter than two characters are skipped, which keeps Substring(2) from
                // throwing.
                if (varsku.Length < 2) continue;
                string codiceForn = varsku.Substring(2);
                string modello = GetValueString(prod.General.model);
                // This query runs once per product with no try around it here, so a database error
                // propagates out of ControllaDifferenze.
                Articolo ArtTec = db.Articoli.Include(b => b.RifBrand.Parent).AsNoTracking().FirstOrDefault(a => a.Codice.Equals(codiceForn, StringComparison.OrdinalIgnoreCase) && a.Modello.Equals(modello, StringComparison.OrdinalIgnoreCase) && a.RifBrand.Descrizione.Equals(sourceBrand, StringComparison.OrdinalIgnoreCase));
                if (ArtTec != null && !string.IsNullOrWhiteSpace(ArtTec.Filedwg))
                {
                    // Source and target paths differ only in the brand's LibraryFolder and are
                    // built with '/'.
                    var stSrcpathFile = $"{DAL.IQuoteContext.LibPath}/{Cartella}/{ArtTec.RifBrand.LibraryFolder}/{ArtTec.Filedwg}";
                    // A drawing named in the database but missing on disk is skipped silently, and
                    // an existing target file is overwritten.
                    if (File.Exists(stSrcpathFile))
                    {
                        var destFilePath = $"{DAL.IQuoteContext.LibPath}/{Cartella}/{brand.LibraryFolder}/{ArtTec.Filedwg}";
                        Directory.CreateDirectory(Path.GetDirectoryName(destFilePath));
                        File.Copy(stSrcpathFile, destFilePath, true);
                    }
                }
            }
        }

        /// <summary>
        /// Works like the CAD copy, but for the Filetechnics file of the source article's it-IT
        /// description, kept in an it-IT subfolder on both sides; other languages are not copied.
        /// </summary>
        internal void CheckFileTechnics(string Cartella, Brand brand, IQuoteContext db, ExportData data, string sourceBrand, Guid? ThreadID)
        {
            ThreadManagerController.SetThreadStato(ThreadID, "Moving Technic Files...");
            foreach (ExportDataProduct prod in data.ProductList)
            {
                string varsku = (GetValueString(prod.General.sku)).Length > 50 ? (GetValueString(prod.General.sku)).Substring(0, 50) : GetValueString(prod.General.sku);
                if (varsku.Length < 2) continue;
                string codiceForn = varsku.Substring(2);
                string modello = GetValueString(prod.General.model);
                Articolo ArtTec = db.Articoli.Include(b => b.RifBrand.Parent).Include(d => d.Descrizioni.Select(l => l.RifLanguage)).AsNoTracking().FirstOrDefault(a => a.Codice.Equals(codiceForn, StringComparison.OrdinalIgnoreCase) && a.Modello.Equals(modello, StringComparison.OrdinalIgnoreCase) && a.RifBrand.Descrizione.Equals(sourceBrand, StringComparison.OrdinalIgnoreCase));
                // The language is matched by the DescrizioneBreve text 'it-IT' ignoring case, and
                // the first such description gives the file name.
                if (ArtTec != null && ArtTec.Descrizioni != null && ArtTec.Descrizioni.Any(d => d.RifLanguage.DescrizioneBreve.Equals("it-IT", StringComparison.OrdinalIgnoreCase)))
                {
                    string fileName = ArtTec.Descrizioni.FirstOrDefault(d => d.RifLanguage.DescrizioneBreve.Equals("it-IT", StringComparison.OrdinalIgnoreCase)).Filetechnics;
                    var stSrcpathFile = $"{DAL.IQuoteContext.LibPath}/{Cartella}/{ArtTec.RifBrand.LibraryFolder}/{"it-IT"}/{fileName}";
                    // A null or empty file name leaves a folder path, which File.Exists reports as
                    // false, so nothing is copied.
                    if (File.Exists(stSrcpathFile))
                    {
                        var destFilePath = $"{DAL.IQuoteContext.LibPath}/{Cartella}/{ brand.LibraryFolder}/{"it-IT"}/{fileName}";
                        Directory.CreateDirectory(Path.GetDirectoryName(destFilePath));
                        File.Copy(stSrcpathFile, destFilePath, true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the name of the folder three levels above the file, splitting on '\' only; e.g.
        /// 'C:\a\b\c\d\f.jpg' gives 'b'.
        /// </summary>
        private string GetNamePictureFile(string file)
        {
            return Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(file))).Split('\\').Last();
        }

    }
}
