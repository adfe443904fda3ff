/*
 * Imports one brand's product rows from a DataTable into article records, creating an article for
 * a code not yet stored and updating one that is. CreateArticlesList first resolves the supplier
 * named in the first row. It then loads the brand's existing articles from db into a dictionary
 * keyed by code, walks every row to create or update an article, and passes each processed article
 * to InsertArticoloBlocco. Finally it marks existing articles whose code no longer appears in the
 * table as Cancellato. New, changed and deleted articles are collected into de.Articolo.Lista, and
 * this method itself calls no save on db.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using velsaVex.DAL;
using System.Collections.Generic;
using velsaVex.Controllers;
using velsaVex.Models;

namespace velsaVex.DataExchange.ImportSPecial
{
    partial class ImportSPecialBrandController : DataExchangeBaseController
    {
        /// <summary>
        /// Pairs each suffix key with a list of culture names and is filled once in the
        /// constructor. The empty key holds the three English names and every other key holds one
        /// culture. Keys must stay unique, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        Dictionary<String, List<String>> lingueSPecial = new Dictionary<string, List<String>>();

        internal ImportSPecialBrandController() : base()
        {
            // LibPath is taken from the static IQuoteContext.LibPath when the controller is built.
            LibPath = velsaVex.DAL.IQuoteContext.LibPath;

            lingueSPecial.Add("",     new List<String>()  { "EN", "en-US", "en-GB" });
            lingueSPecial.Add("_ITA", new List<String>()  { "it-IT" });
            lingueSPecial.Add("_DEU", new List<String>()  { "de-DE" });
            lingueSPecial.Add("_FRA", new List<String>()  { "fr-FR" });
            lingueSPecial.Add("_ESP", new List<String>()  { "es-ES" });
            lingueSPecial.Add("_RUS_", new List<String>() { "ru-RU" });
            lingueSPecial.Add("_CZ__", new List<String>() { "cs-CZ" });
            lingueSPecial.Add("_GR__", new List<String>() { "el-GR" });
        }

        /// <summary>
        /// Returns 2 when any error was counted and 0 when none was. ThreadID may be null, in which
        /// case only the general log is written. Columns named after Product members are read by
        /// name, so a missing required column makes each row fail in the row catch. RevitItem and
        /// AccessoryType are optional.
        /// </summary>
        internal Int32 CreateArticlesList(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            // cat is never changed, so in the deletion sweep any matching row sets found to true.
            bool cat = true;

            // ret counts failures: each caught exception adds 1, and each processed row adds the
            // result of InsertArticoloBlocco. Only whether the total is positive matters at the
            // end.
            Int32 ret = 0;
            try
            {

                // Sets the thread's status text to the brand and resets its main progress to 0
                // before any work starts.
                ThreadManagerController.SetThreadStato(ThreadID, $"Processing Brand Registry: {brand.Descrizione}...");
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0.0);

                // Each entry is logged twice: to the thread's log only when a thread is given, and
                // to the general log in every case. The same pattern repeats for every log entry
                // below.
                if(ThreadID != null)
                    new DataExchangeWriteLog(ThreadID, null) { ErrorID = 2000, ProcessName = "CreateArticleList", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();

                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateArticleList", ErrorMessage = "****** START ******", parameters = brand.Descrizione }.WriteToLog();

                // The supplier is read from the first row only and applied to every article of the
                // brand. An empty table makes Rows[0] throw, which the outer catch counts, so the
                // method returns 2 without touching any article.
                DataRow firstProductOfBrand = products.Rows[0];

                string NomeFornitore = firstProductOfBrand.Field<string>(nameof(Product.Supplier));

                // The supplier is looked up by type and name first in de.Anagrafica.Lista, then in
                // db. It is created with a fresh Id only if both lookups miss.
                Anagrafica forn = de.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore).FirstOrDefault();

                if(forn == null)
                {
                    forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore).FirstOrDefault();
                    if (forn == null)
                        forn = new Anagrafica()
                        {
                            Ragionesociale = NomeFornitore,
                            Id = Guid.NewGuid(),
                            Type = TipoAnagrafica.Fornitore
                        };

                    // Adds the supplier to de.Anagrafica.Lista unless an entry with the same Id is
                    // already there, so a supplier found in db or newly created is listed once.
                    if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null)
                        de.Anagrafica.Lista.Add(forn);
                }

                // Loads the brand's existing articles of type Articolo, untracked and with brand
                // and supplier included, keyed by Codice. Two stored articles with the same code
                // make ToDictionary throw, which the outer catch turns into a return of 2 before
                // any row is processed.
                Dictionary<String, Articolo> articoli = db.Articoli.Include(a => a.RifBrand).Include(a => a.RifFornitore).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice, a => a);



                // row_number is 1-based and also counts skipped rows, so it matches the row's
                // position in the table for the error log.
                Int32 row_number = 0;
                foreach (DataRow dr in products.Rows)
                {
                    try
                    {
                        row_number++;
                        Boolean doSaveNonSpecial = false;

                        // Codes are cut to 50 characters, so two codes sharing their first 50
                        // characters land on the same article. A null code throws here and is
                        // counted by the row catch.
                        String _codice = dr.Field<string>(nameof(Product.Code)).Length > 50 ? dr.Field<string>(nameof(Product.Code)).Substring(0, 50) : dr.Field<string>(nameof(Product.Code));
                        if (_codice == "") continue;
                        // Rows whose code is already in de.Articolo.Lista are skipped entirely,
                        // including the call to InsertArticoloBlocco. Because new and changed
                        // articles are added there, a later duplicate row with the same code is
                        // ignored.
                        if (de.Articolo.Lista.Any(a => a.Codice == _codice)) continue;

                        Articolo articolo;

                        // TryGetValue leaves articolo null when the code is not among the brand's
                        // stored articles, which selects the create branch.
                        articoli.TryGetValue(_codice, out articolo);

                        if (articolo == null)
                        {
                            // The new article starts with the brand set, no revision and no
                            // supplier. Its code and all imported values are filled below.
                            articolo = new Articolo
                            {
                                Id = Guid.NewGuid(),
                                RifBrand = brand,
                                RefRevisione = null,

                                RifFornitore = null
                            };

                            articolo.Codice = _codice;

                            // Model is cut to 50 characters, and a null or empty value becomes an
                            // empty string.
                            String _modello = string.IsNullOrEmpty(dr.Field<string>(nameof(Product.Model))) ? "" : dr.Field<string>(nameof(Product.Model)).Length > 50 ? dr.Field<string>(nameof(Product.Model)).Substring(0, 50) : dr.Field<string>(nameof(Product.Model));
                            articolo.Modello = _modello;

                            var outProduction = dr.Field<string>(nameof(Product.OutProduction));
                            // A null, empty or "0" value makes the article active through
                            // short-circuit evaluation, which also keeps Equals from being called
                            // on null. "False" in any letter case is active too. Every other
                            // value, for example "1" or "true", blocks the article.
                            if (!(!string.IsNullOrEmpty(outProduction) && outProduction != "0") || outProduction.Equals("False", StringComparison.OrdinalIgnoreCase))
                                articolo.Status = Stato.Attivo;
                            else
                                articolo.Status = Stato.Bloccato;

                            articolo.Dataupdate = DateTime.UtcNow; //aggiornamento
                            articolo.Type = TipoArticolo.Articolo;
                            articolo.Larghezza = StringToDouble(dr.Field<String>(nameof(Product.Width)));
                            articolo.Profondita = StringToDouble(dr.Field<String>(nameof(Product.Depth)));
                            articolo.Altezza = StringToDouble(dr.Field<String>(nameof(Product.Height)));
                            articolo.Peso = StringToDouble(dr.Field<String>(nameof(Product.Weight)));
                            articolo.Volume = StringToDouble(dr.Field<String>(nameof(Product.Volume)));
                            articolo.KwGas = 0;
                            articolo.KwElettrico = 0;
                            articolo.KwVapore = 0;
                            articolo.LarghezzaImballo = StringToDouble(dr.Field<String>(nameof(Product.PackageWidth)));
                            articolo.ProfonditaImballo = StringToDouble(dr.Field<String>(nameof(Product.PackageDepth)));
                            articolo.AltezzaImballo = StringToDouble(dr.Field<String>(nameof(Product.PackageHeight)));
                            articolo.PesoImballo = StringToDouble(dr.Field<String>(nameof(Product.PackageWeight)));
                            articolo.VolumeImballo = StringToDouble(dr.Field<String>(nameof(Product.Volume)));
                            // CodPnc keeps at most 25 characters. Unlike Model, a null or empty
                            // value is kept as is rather than turned into an empty string.
                            articolo.CodPnc = string.IsNullOrEmpty(dr.Field<String>(nameof(Product.ExplainCode))) || dr.Field<String>(nameof(Product.ExplainCode)).Length <= 25 ? dr.Field<String>(nameof(Product.ExplainCode)) : dr.Field<String>(nameof(Product.ExplainCode)).Substring(0, 25);
                            articolo.KwRefrigerante = 0;

                            articolo.Filephoto = dr.Field<String>(nameof(Product.Image));
                            articolo.Filedwg = dr.Field<String>(nameof(Product.DWG));

                            // RevitItem is optional: a missing column is treated like an empty
                            // value, and FileRfa is then left unset.
                            String revitNames = products.Columns.Contains(nameof(Product.RevitItem)) ? dr.Field<String>(nameof(Product.RevitItem)) : "";

                            String revitType = "";

                            if (String.IsNullOrEmpty(revitNames))
                                revitNames = null;
                            else
                            {
                                // A value with a comma is split into file name and type name. For
                                // example, "Oven.rfa,Type A" gives FileRfa "Oven.rfa" and TypeName
                                // "Type A"; any parts after a second comma are dropped.
                                if (revitNames.Contains(','))
                                {
                                    String[] Buffer = String.IsNullOrWhiteSpace(revitNames) ? null : revitNames.Split(',');

                                    if (Buffer != null)
                                    {
                                        revitNames = Buffer[0];
                                        revitType = Buffer[1];
                                    }
                                    else
                                        revitNames = null;
                                }

                                // An empty name before the comma, as in ",Type A", leaves FileRfa
                                // null while the type name is still stored.
                                articolo.FileRfa = string.IsNullOrEmpty(revitNames) ? null : revitNames;

                                if (!String.IsNullOrEmpty(revitType))
                                    articolo.FileRfaConfigurationObject = new FileRfaConfiguration() { TypeName = revitType };
                            }

                            articolo.RifFornitore = forn;

                            articolo.TipoAccessorio = null;

                            Int32 tipoAccessorio = 0;
                            // AccessoryType is optional. A missing column or a blank or
                            // non-numeric value leaves TipoAccessorio null, and any parsed integer
                            // is cast to the enum as is.
                            if (products.Columns.Contains(nameof(Product.AccessoryType)) && !String.IsNullOrWhiteSpace(dr.Field<String>(nameof(Product.AccessoryType))))
                            {
                                if (Int32.TryParse(dr.Field<String>(nameof(Product.AccessoryType)), out tipoAccessorio))
                                    articolo.TipoAccessorio = (TipoAccessorio)tipoAccessorio;
                            }

                            // New articles are stamped with the brand's next version, for example
                            // 8 when brand.LastUpdateVersion is 7.
                            articolo.LastUpdateVersion = brand.LastUpdateVersion + 1;

                            // Every new article is collected, which also makes later rows with the
                            // same code skip.
                            de.Articolo.Lista.Add(articolo);
                        }
                        else
                        {

                            // The update branch mirrors the create branch but compares each value
                            // with the stored one before assigning it. As a result,
                            // doSaveNonSpecial ends true only if some imported value actually
                            // changed.
                            String _modello = string.IsNullOrEmpty(dr.Field<String>(nameof(Product.Model))) ? "" : dr.Field<String>(nameof(Product.Model)).Length > 50 ? dr.Field<String>(nameof(Product.Model)).Substring(0, 50) : dr.Field<String>(nameof(Product.Model));
                            articolo.Modello = _modello;

                            Stato? statoOld = articolo.Status;

                            var outProduction = dr.Field<string>(nameof(Product.OutProduction));
                            if (!(!string.IsNullOrEmpty(outProduction) && outProduction != "0") || outProduction.Equals("False", StringComparison.OrdinalIgnoreCase))
                                articolo.Status = Stato.Attivo;
                            else
                                articolo.Status = Stato.Bloccato;

                            // A status change, for example from active to blocked, marks the
                            // article for collection.
                            doSaveNonSpecial |= (articolo.Status != statoOld);

                            // Dataupdate, Type, supplier and version are overwritten without
                            // setting the flag, so these fields alone never cause the article to
                            // be collected.
                            articolo.Dataupdate = DateTime.UtcNow; //aggiornamento
                            articolo.Type = TipoArticolo.Articolo;
                            doSaveNonSpecial |= articolo.Larghezza != StringToDouble(dr.Field<String>(nameof(Product.Width)));
                            articolo.Larghezza = StringToDouble(dr.Field<String>(nameof(Product.Width)));
                            doSaveNonSpecial |= articolo.Profondita != StringToDouble(dr.Field<String>(nameof(Product.Depth)));
                            articolo.Profondita = StringToDouble(dr.Field<String>(nameof(Product.Depth)));
                            doSaveNonSpecial |= articolo.Altezza != StringToDouble(dr.Field<String>(nameof(Product.Height)));
                            articolo.Altezza = StringToDouble(dr.Field<String>(nameof(Product.Height)));
                            doSaveNonSpecial |= articolo.Peso != StringToDouble(dr.Field<String>(nameof(Product.Weight)));
                            articolo.Peso = StringToDouble(dr.Field<String>(nameof(Product.Weight)));
                            doSaveNonSpecial |= articolo.Volume != StringToDouble(dr.Field<String>(nameof(Product.Volume)));
                            articolo.Volume = StringToDouble(dr.Field<String>(nameof(Product.Volume)));

                            doSaveNonSpecial |= articolo.LarghezzaImballo != StringToDouble(dr.Field<String>(nameof(Product.PackageWidth)));
                            articolo.LarghezzaImballo = StringToDouble(dr.Field<String>(nameof(Product.PackageWidth)));
                            doSaveNonSpecial |= articolo.ProfonditaImballo != StringToDouble(dr.Field<String>(nameof(Product.PackageDepth)));
                            articolo.ProfonditaImballo = StringToDouble(dr.Field<String>(nameof(Product.PackageDepth)));
                            doSaveNonSpecial |= articolo.AltezzaImballo != StringToDouble(dr.Field<String>(nameof(Product.PackageHeight)));
                            articolo.AltezzaImballo = StringToDouble(dr.Field<String>(nameof(Product.PackageHeight)));
                            doSaveNonSpecial |= articolo.PesoImballo != StringToDouble(dr.Field<String>(nameof(Product.PackageWeight)));
                            articolo.PesoImballo = StringToDouble(dr.Field<String>(nameof(Product.PackageWeight)));
                            doSaveNonSpecial |= articolo.VolumeImballo != StringToDouble(dr.Field<String>(nameof(Product.Volume)));
                            articolo.VolumeImballo = StringToDouble(dr.Field<String>(nameof(Product.Volume)));

                            var _codPnc = string.IsNullOrEmpty(dr.Field<String>(nameof(Product.ExplainCode))) || dr.Field<String>(nameof(Product.ExplainCode)).Length <= 25 ? dr.Field<String>(nameof(Product.ExplainCode)) : dr.Field<String>(nameof(Product.ExplainCode)).Substring(0, 25);
                            doSaveNonSpecial |= articolo.CodPnc != _codPnc;
                            articolo.CodPnc = _codPnc;

                            doSaveNonSpecial |= articolo.Filephoto != dr.Field<String>(nameof(Product.Image));
                            articolo.Filephoto = dr.Field<String>(nameof(Product.Image));
                            doSaveNonSpecial |= articolo.Filedwg != dr.Field<String>(nameof(Product.DWG));
                            articolo.Filedwg = dr.Field<String>(nameof(Product.DWG));

                            // When RevitItem is missing or empty, the stored FileRfa and type name
                            // are left untouched.
                            String revitNames = products.Columns.Contains(nameof(Product.RevitItem)) ? dr.Field<String>(nameof(Product.RevitItem)) : "";
                            String revitType = "";

                            if (String.IsNullOrEmpty(revitNames))
                                revitNames = null;
                            else
                            {
                                if (revitNames.Contains(','))
                                {
                                    string[] Buffer = String.IsNullOrWhiteSpace(revitNames) ? null : revitNames.Split(',');

                                    if (Buffer != null)
                                    {
                                        revitNames = Buffer[0];
                                        revitType = Buffer[1];
                                    }
                                    else
                                        revitNames = null;

                                    doSaveNonSpecial |= articolo.FileRfa != revitNames;
                                    articolo.FileRfa = revitNames;

                                    // With no configuration object, the null-conditional yields
                                    // null, which differs from any type name string. The article
                                    // therefore counts as changed, and a new object is created to
                                    // hold the type.
                                    doSaveNonSpecial |= articolo.FileRfaConfigurationObject?.TypeName != revitType;
                                    if (articolo.FileRfaConfigurationObject == null)
                                        articolo.FileRfaConfigurationObject = new FileRfaConfiguration();
                                    articolo.FileRfaConfigurationObject.TypeName = revitType;
                                }
                                else
                                {
                                    if (String.IsNullOrEmpty(revitNames))
                                        revitNames = null;

                                    // Without a comma, only FileRfa is compared and replaced, and
                                    // any stored type name is kept.
                                    doSaveNonSpecial |= articolo.FileRfa != revitNames;
                                    articolo.FileRfa = revitNames;
                                }
                            }

                            // Unlike the create branch, a stored accessory type is cleared to null
                            // when the column is missing, blank or non-numeric. That clearing
                            // counts as a change if a type was set before.
                            Int32 tipoAccessorio = 0;
                            TipoAccessorio? tipoAcc = null;

                            if (products.Columns.Contains(nameof(Product.AccessoryType)) && !String.IsNullOrWhiteSpace(dr.Field<String>(nameof(Product.AccessoryType))))
                            {
                                if (Int32.TryParse(dr.Field<String>(nameof(Product.AccessoryType)), out tipoAccessorio))
                                    tipoAcc = (TipoAccessorio)tipoAccessorio;
                            }

                            doSaveNonSpecial |= articolo.TipoAccessorio != tipoAcc;
                            articolo.TipoAccessorio = tipoAcc;

                            articolo.RifFornitore = forn;



                            // The version is bumped even for an unchanged article, but such an
                            // article is not collected.
                            articolo.LastUpdateVersion = brand.LastUpdateVersion + 1;

                            // Unchanged articles are not added to de.Articolo.Lista, so repeated
                            // rows with their code are not skipped and are processed again.
                            if (doSaveNonSpecial)
                                de.Articolo.Lista.Add(articolo);
                        }

                        // InsertArticoloBlocco runs for every processed row, whether the article
                        // is new, changed or unchanged, and its result is added to ret.
                        ret += InsertArticoloBlocco(products, articolo, brand, db, ThreadID);
                    }

                    catch (Exception ex)
                    {
                        // A failing row is logged with its row number and counted, and the loop
                        // goes on with the next row.
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5155, RowNumber = row_number, ErrorMessage = ex.Message }.WriteToLog();

                        new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5155, RowNumber = row_number, ErrorMessage = ex.Message }.WriteToLog();

                        ret++;

                    }

                }


                // Every stored article of the brand whose code matches no row is marked
                // Cancellato. For example, stored codes A, B and C with rows for A and C mark only
                // B. Each article scans the whole table, so the cost grows with articles times
                // rows.
                try
                {
                    Boolean found = false;
                    foreach (KeyValuePair<String, Articolo> _kvp2 in articoli)
                    {

                        found = false;

                        foreach (DataRow dr in products.Rows)
                        {

                            // Codes are cut to 50 characters as in the import loop, so they
                            // compare equal to the dictionary keys. A null code throws here and
                            // stops the sweep for every remaining article.
                            String _code = dr.Field<String>(nameof(Product.Code)).Length > 50 ? dr.Field<String>(nameof(Product.Code)).Substring(0, 50) : dr.Field<String>(nameof(Product.Code));

                            if (_kvp2.Key.Equals(_code))
                            {
                                found |= cat;
                            }
                        }
                        if (!found)
                        {
                            // Deleted articles also get the brand's next version and are collected
                            // with the new and changed ones.
                            _kvp2.Value.Status = Stato.Cancellato;

                            Articolo articolo = _kvp2.Value;
                            articolo.LastUpdateVersion = brand.LastUpdateVersion + 1;

                            de.Articolo.Lista.Add(_kvp2.Value);
                        }


                    }
                }
                catch (Exception e)
                {
                    // A failure in the sweep is logged once, without a row number, and counted.
                    if (ThreadID != null)
                        new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5177, ErrorMessage = e.Message }.WriteToLog();
                    new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5177, ErrorMessage = e.Message }.WriteToLog();

                    ret++;
                }

            }
            catch (Exception e)
            {
                // Failures outside the loops, such as an empty table or a duplicate stored code,
                // land here and are counted once.
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID, null) { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5156, ErrorMessage = e.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Create Article Table: Adding/Editing Product", ErrorID = 5156, ErrorMessage = e.Message }.WriteToLog();

                ret++;

            }

            // The END entry is written after the try, so it appears even when the method failed.
            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID, null) { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();


            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateArticleList", ErrorMessage = "****** END ******" }.WriteToLog();

            // Any positive count collapses to 2; otherwise ret is returned unchanged, which is 0
            // when nothing was counted.
            return ret > 0 ? 2 : ret;
        }




    }
}
