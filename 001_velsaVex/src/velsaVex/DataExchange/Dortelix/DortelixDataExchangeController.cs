/*
 * Imports one brand's supplier catalogue, given as DataTables with Code, Model, Width, Depth,
 * Height, DWG, ShortDescription, LongDescription and Price columns, into the quoting model. Each
 * public method loads the brand's current records from the IQuoteContext with AsNoTracking and
 * compares them with the incoming rows. Only new, changed or retired entities are queued into the
 * lists of the de exchange object, and nothing is saved through the context. Descriptions look up
 * codes in de.Articolo before the database, so running them after CreateArticleTable on the same
 * de also covers articles created in that run. Failures are logged and counted as warnings, and
 * each method returns 0 or an error code.
 */
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace velsaVex.DataExchange.Dortelix
{
    /// <summary>
    /// Holds the Dortelix import steps (articles, descriptions, navigation, price lists), which
    /// share the de exchange object as their output.
    /// </summary>
    internal class DortelixDataExchangeController : DataExchangeBaseController
    {

        /// <summary>
        /// Syncs the brand's articles with the rows of products. Unknown codes become new Articolo
        /// entities, known ones are refreshed and queued only when a tracked field changed, and
        /// database articles that no row carries are queued as Cancellato. Returns 0, or
        /// ErrorsList.Affect_Brand_Import when any row or stage threw.
        /// </summary>
        internal int CreateArticleTable(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            // success is never reassigned and stays true, so the code match in the retirement pass
            // sets trovato on any equal code.
            bool success = true;
            // Counts caught exceptions from the row loop, the retirement pass and the outer block;
            // only whether it is zero reaches the caller.
            int warnings = 0; ;
            try
            {
                // The thread status and main progress are set before any log entry is written.
                Controllers.ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Registry: " + brand.Descrizione + "...");
                Controllers.ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
                // Every log entry in this class is written twice: once to the thread's log when a
                // ThreadID is given, and once through the parameterless constructor.
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID)
                    {
                        ErrorID = ErrorsList.StandardLog_Start,
                        ProcessName = "CreateArticleList",
                        ErrorMessage = DataExchangeWriteLog.START_LOG,
                        parameters = brand.Descrizione
                    }.WriteToLog();
                new DataExchangeWriteLog()
                {
                    ErrorID = ErrorsList.StandardLog_Start,
                    ProcessName = "CreateArticleList",
                    ErrorMessage = DataExchangeWriteLog.START_LOG,
                    parameters = brand.Descrizione
                }.WriteToLog();

                // On an empty table Rows[0] throws, so the outer catch logs the failure and the
                // method returns Affect_Brand_Import without queuing any article.
                DataRow header = products.Rows[0];

                string NomeFornitore = "DORTELIX S.R.L.";
                // The supplier is first looked up among entities already queued in de, so repeated
                // imports into the same exchange reuse one supplier instance.
                Anagrafica forn = de.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore).FirstOrDefault();
                if (forn == null)
                {
                    // If the supplier is not queued yet, it is read from the database and created
                    // with a new Id only when it is missing there too.
                    forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == NomeFornitore).FirstOrDefault();
                    if (forn == null)
                        forn = new Anagrafica()
                        {
                            Ragionesociale = NomeFornitore,
                            Id = Guid.NewGuid(),
                            Type = TipoAnagrafica.Fornitore
                        };

                    // A supplier found in the database or newly created is queued once by Id, so
                    // the articles below can reference it.
                    if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null)
                        de.Anagrafica.Lista.Add(forn);
                }

                // Holds the brand's existing articles of type Articolo keyed by Codice, detached
                // from the context, so edits reach the database only through de. A duplicate
                // Codice makes ToDictionary throw, and the outer catch turns that into
                // Affect_Brand_Import.
                IDictionary<string, Articolo> aliasList = db.Articoli
                    .Include(a => a.RifBrand)
                    .Include(a => a.RifFornitore)
                    .Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)
                    .AsNoTracking()
                    .ToDictionary(a => a.Codice, a => a);


                // One-based count of every row visited, including skipped ones, so logged row
                // numbers match the table position.
                int currentRow = 0;
                foreach (DataRow prod in products.Rows)
                {
                    try
                    {
                        currentRow++;
                        bool update = false;
                        string codice = prod.Field<string>("Code");
                        // Only an exact empty string is skipped; a null Code makes TrimEnd throw,
                        // and the row catch counts it as a warning.
                        if (codice == "") // Skippo le righe senza codice
                            continue;

                        // Only trailing spaces are removed: "AB12  " becomes "AB12", while leading
                        // spaces stay and take part in every lookup.
                        codice = codice.TrimEnd(' ');

                        // A code already queued in de is skipped, so the first queued row for a
                        // code wins. An existing article left unqueued because nothing changed is
                        // not in that list, so a repeated row for it is compared again.
                        if (de.Articolo.Lista.Any(a => a.Codice == codice)) continue;

                        Articolo Prodotto;
                        aliasList.TryGetValue(codice, out Prodotto);
                        if ( Prodotto == null)
                        {
                            // New articles start without revision or supplier; the supplier is
                            // attached further down.
                            Prodotto = new Articolo() { Id = Guid.NewGuid(), RifBrand = brand, RefRevisione = null, RifFornitore = null };

                            Prodotto.Codice = codice;
                            Prodotto.Modello = prod.Field<string>("Model");
                            Prodotto.Status = Stato.Attivo;
                            Prodotto.Dataupdate = DateTime.UtcNow;
                            Prodotto.Type = TipoArticolo.Articolo;
                            // Only the three dimensions come from the table; every other physical
                            // and energy value of a new article is set to 0.
                            Prodotto.Larghezza = StringToDouble(prod.Field<string>("Width"));
                            Prodotto.Profondita = StringToDouble(prod.Field<string>("Depth"));
                            Prodotto.Altezza = StringToDouble(prod.Field<string>("Height"));
                            Prodotto.Peso = 0;
                            Prodotto.Volume = 0;
                            Prodotto.KwGas = 0;
                            Prodotto.KwElettrico = 0;
                            Prodotto.KwVapore = 0;
                            Prodotto.LarghezzaImballo = 0;
                            Prodotto.ProfonditaImballo = 0;
                            Prodotto.AltezzaImballo = 0;
                            Prodotto.PesoImballo = 0;
                            Prodotto.VolumeImballo = 0;
                            // CodPnc mirrors the trimmed code for both new and existing articles.
                            Prodotto.CodPnc = codice;
                            Prodotto.KwRefrigerante = 0;
                            // The photo file name is derived from the model, e.g. Model "X100"
                            // gives "X100.jpg"; an empty model leaves Filephoto unset.
                            var model = string.IsNullOrEmpty(prod.Field<string>("Model")) ? null : prod.Field<string>("Model");
                            if (!string.IsNullOrEmpty(model))
                                Prodotto.Filephoto = model + ".jpg";
                            var dwg = string.IsNullOrEmpty(prod.Field<string>("DWG")) ? null : prod.Field<string>("DWG");
                            if (!string.IsNullOrEmpty(dwg))
                                Prodotto.Filedwg = dwg;
                            Prodotto.FileRfa = null;

                            Prodotto.RifFornitore = forn;

                            Prodotto.TipoAccessorio = null;
                            // New and changed articles carry the brand's version plus one, e.g.
                            // brand version 7 gives 8; a null brand version stays null.
                            Prodotto.LastUpdateVersion = brand.LastUpdateVersion == null ? (int?)null : brand.LastUpdateVersion + 1;
                            // A new article is always queued, whatever its field values.
                            de.Articolo.Lista.Add(Prodotto);
                        }
                        else
                        {
                            Prodotto.Modello = prod.Field<string>("Model");
                            Prodotto.Dataupdate = DateTime.UtcNow;
                            Prodotto.Type = TipoArticolo.Articolo;
                            // An article that reappears after being retired is reactivated, and
                            // that counts as a change, so it is queued.
                            update |= Prodotto.Status != Stato.Attivo;
                            Prodotto.Status = Stato.Attivo;
                            // Each dimension is compared as an exact double against the freshly
                            // parsed value before being overwritten.
                            update |= !(Prodotto.Larghezza == StringToDouble(prod.Field<string>("Width")));
                            Prodotto.Larghezza = StringToDouble(prod.Field<string>("Width"));
                            update |= !(Prodotto.Profondita == StringToDouble(prod.Field<string>("Depth")));
                            Prodotto.Profondita = StringToDouble(prod.Field<string>("Depth"));
                            update |= !(Prodotto.Altezza == StringToDouble(prod.Field<string>("Height")));
                            Prodotto.Altezza = StringToDouble(prod.Field<string>("Height"));
                            update |= Prodotto.CodPnc != codice;
                            Prodotto.CodPnc = codice;
                            var model = string.IsNullOrEmpty(prod.Field<string>("Model")) ? null : prod.Field<string>("Model");
                            // When Model is empty the photo is cleared without setting update, so
                            // the clearing is written only if another tracked field also changed.
                            if (!string.IsNullOrEmpty(model))
                            {
                                model += ".jpg";
                                update |= Prodotto.Filephoto != model;
                                Prodotto.Filephoto = model;
                            }
                            else
                                Prodotto.Filephoto = null;

                            
                            // The drawing follows the same rule as the photo: a non-empty DWG is
                            // compared and stored, and an empty one clears Filedwg without marking
                            // a change.
                            var dwg = string.IsNullOrEmpty(prod.Field<string>("DWG")) ? null : prod.Field<string>("DWG");
                            if (!string.IsNullOrEmpty(dwg))
                            {
                                update |= Prodotto.Filedwg != dwg;
                                Prodotto.Filedwg = dwg;
                            }
                            else
                                Prodotto.Filedwg = null;

                            // The supplier is reassigned to every existing article without being
                            // compared.
                            Prodotto.RifFornitore = forn;

                            Prodotto.LastUpdateVersion = brand.LastUpdateVersion == null ? (int?)null : brand.LastUpdateVersion + 1;
                            // An existing product is queued only when a tracked field changed:
                            // status, size, PNC code, photo or drawing. Changes to Modello and Dataupdate
                            // alone are not written.
                            if (update)
                                de.Articolo.Lista.Add(Prodotto);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure on one row is logged with its row number and counted, and the
                        // loop moves on to the next row.
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID)
                            {
                                ProcessName = "Create Article Table: Adding/Editing Product",
                                ErrorID = ErrorsList.Dortelix_EX_CreateArticleTable_AddingEditProd_Exception_For_Each,
                                RowNumber = currentRow,
                                ErrorMessage = ex.Message
                            }.WriteToLog();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = "Create Article Table: Adding/Editing Product",
                            ErrorID = ErrorsList.Dortelix_EX_CreateArticleTable_AddingEditProd_Exception_For_Each,
                            RowNumber = currentRow,
                            ErrorMessage = ex.Message
                        }.WriteToLog();
                        warnings++;
                    }
                }
                // Disattivo gli articoli che non sono più presenti sul brand
                try
                {
                    // Retirement pass: each database article is checked against every row, so the
                    // work grows with articles times rows.
                    bool trovato = false;
                    foreach (KeyValuePair<string, Articolo> alias in aliasList)
                    {
                        //it's a DELETE
                        trovato = false;
                        // A product is kept only when some row's Code, trimmed as in the loop
                        // above, equals its key exactly.
                        foreach (DataRow row in products.Rows)
                        {
                            // A null Code gives a null codice, which never equals a key.
                            var codice = row.Field<string>("Code")?.TrimEnd(' ');
                            // The comparison is exact and case-sensitive, so "ab12" in the table
                            // does not keep the article "AB12".
                            if (alias.Key.Equals(codice))
                                trovato |= success;
                            else
                                trovato = trovato;
                        }
                        if (!trovato)
                        {
                            // The detached article is marked Cancellato with the next version and
                            // queued. An article that is already Cancellato and still absent is
                            // queued again on every run.
                            alias.Value.Status = Stato.Cancellato;
                            alias.Value.LastUpdateVersion = brand.LastUpdateVersion == null ? (int?)null : brand.LastUpdateVersion + 1;
                            de.Articolo.Lista.Add(alias.Value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure here stops the rest of the retirement pass and counts as a single
                    // warning.
                    if (ThreadID != null)
                        new DataExchangeWriteLog(ThreadID)
                        {
                            ProcessName = "Create Article Table: Adding/Editing Product",
                            ErrorID = ErrorsList.Dortelix_EX_CreateArticleTable_AddingEditProd_Exception,
                            ErrorMessage = ex.Message
                        }.WriteToLog();
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "Create Article Table: Adding/Editing Product",
                        ErrorID = ErrorsList.Dortelix_EX_CreateArticleTable_AddingEditProd_Exception,
                        ErrorMessage = ex.Message
                    }.WriteToLog();
                    warnings++;
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the two loops, such as an empty table, duplicate
                // codes in the dictionary or a failed supplier lookup.
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID)
                    {
                        ProcessName = "Create Article Table: Adding/Editing Product",
                        ErrorID = ErrorsList.Dortelix_EX_CreateArticleTable_AddingEditProd_Exception_Excp,
                        ErrorMessage = ex.Message
                    }.WriteToLog();

                new DataExchangeWriteLog()
                {
                    ProcessName = "Create Article Table: Adding/Editing Product",
                    ErrorID = ErrorsList.Dortelix_EX_CreateArticleTable_AddingEditProd_Exception_Excp,
                    ErrorMessage = ex.Message
                }.WriteToLog();

                warnings++;
            }
            // The end-log entries are written on every path, including after the outer catch.
            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = ErrorsList.StandardLog_End,
                    ProcessName = "CreateArticleList",
                    ErrorMessage = DataExchangeWriteLog.END_LOG
                }.WriteToLog();
            new DataExchangeWriteLog()
            {
                ErrorID = ErrorsList.StandardLog_End,
                ProcessName = "CreateArticleList",
                ErrorMessage = DataExchangeWriteLog.END_LOG
            }.WriteToLog();

            // Any number of warnings collapses to one code: 3 failing rows give warnings 3, and
            // the method returns Affect_Brand_Import, not 3.
            return warnings > 0 ? ErrorsList.Affect_Brand_Import : warnings;
        }

        /// <summary>
        /// Creates or updates one description per article and language from each table of set. The
        /// language is chosen from the table name, and rows whose code matches no article are
        /// skipped. Returns 0, or 1 when any row threw.
        /// </summary>
        internal int CreateArticleDescriptionDataTable(DataSet set, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            // With a null brand or context the method writes a start, an error and an end entry to
            // both logs and returns Affect_Brand_Import without reading set.
            if (br == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = ErrorsList.StandardLog_Start,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = DataExchangeWriteLog.START_LOG,
                    parameters = (br?.Descrizione == null ? "NULL" : br.Descrizione) + ", Descrizioni, Schede"
                }.WriteToLog();
                new DataExchangeWriteLog(ThreadID)
                {
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorID = ErrorsList.Import_Description_Brand_null,
                    ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString()
                }.WriteToLog();
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = ErrorsList.StandardLog_End,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = DataExchangeWriteLog.END_LOG
                }.WriteToLog();

                new DataExchangeWriteLog()
                {
                    ErrorID = ErrorsList.StandardLog_Start,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = DataExchangeWriteLog.START_LOG,
                    parameters = (br?.Descrizione == null ? "NULL" : br.Descrizione) + ", Descrizioni, Schede"
                }.WriteToLog();
                new DataExchangeWriteLog()
                {
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorID = ErrorsList.Import_Description_Brand_null,
                    ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString()
                }.WriteToLog();
                new DataExchangeWriteLog()
                {
                    ErrorID = ErrorsList.StandardLog_End,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = DataExchangeWriteLog.END_LOG
                }.WriteToLog();

                return ErrorsList.Affect_Brand_Import;
            }
            Controllers.ThreadManagerController.SetThreadStato(ThreadID, "Processing Brand Descriptions: " + br.Descrizione + "...");
            Controllers.ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

            // This lookup is outside any try, so a duplicate Codice makes ToDictionary throw out
            // of the method to the caller.
            IDictionary<string, Articolo> aliasList = db.Articoli.Where(a => a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo).AsNoTracking()
            .ToDictionary(a => a.Codice, a => a);


            int warnings = 0;
            foreach (DataTable data in set.Tables){
                int currentRow = 0;
                // Tables whose name contains "Italia" are Italian ("it-IT"). All other tables,
                // "Estero" or not, use "EN".
                string lingua = "EN";
                if (data.TableName.Contains("Estero"))
                    lingua = "EN";
                else if (data.TableName.Contains("Italia"))
                    lingua = "it-IT";
                // The language is taken from the languages held by de, matched on
                // DescrizioneBreve.
                var linguaObj = de.Lingua.Lista.Where(l => l.DescrizioneBreve == lingua).FirstOrDefault();

                foreach (DataRow prod in data.Rows)
                {
                    currentRow++;
                    try
                    {
                        bool update = false;
                        // Articles queued in de are checked first, then the database dictionary.
                        // The code is used untrimmed, so it must match exactly, and a null code
                        // makes TryGetValue throw, which counts as a warning.
                        Articolo Articolo = de.Articolo.Lista.FirstOrDefault(a => a.Codice == prod.Field<string>("Code"));
                        if (Articolo == null)
                            if (!aliasList.TryGetValue(prod.Field<string>("Code"), out Articolo))
                                continue;

                        // Each row issues its own database query for the existing description of
                        // this article and language.
                        ArticoloDescrizione ad = db.ArticoliDescrizione
                            .Include(a => a.RifArticolo)
                            .Include(a => a.RifLanguage)
                            .AsNoTracking()
                            .Where(p => p.RifArticolo.Id == Articolo.Id && p.RifLanguage.Id == linguaObj.Id).FirstOrDefault();
                        if (ad == null)
                        {
                            // A new description copies the article's status, so one made for a
                            // retired article is also Cancellato.
                            ad = new ArticoloDescrizione()
                            {
                                DescrizBreve = prod.Field<string>("ShortDescription"),
                                DescrizCompleta = prod.Field<string>("LongDescription"),
                                Status = Articolo.Status,
                                Dataupdate = DateTime.UtcNow,
                                RifLanguage = linguaObj,
                                RifArticolo = Articolo,
                                Id = Guid.NewGuid()
                            };
                            // Descriptions carry the brand's current version, not the version plus
                            // one used for articles.
                            ad.LastUpdateVersion = br.LastUpdateVersion; // Se vengono inserite in un secondo momento, dobbiamo aggiornare anche queste.
                            // A new description is queued only when at least one of its two texts
                            // is non-empty.
                            if (!string.IsNullOrEmpty(ad.DescrizBreve) || !string.IsNullOrEmpty(ad.DescrizCompleta))
                                de.ArticoloDescrizione.Lista.Add(ad);
                        }
                        else
                        {
                            // The short text is compared ignoring case, so "Oven" and "OVEN" count
                            // as equal. The long text is compared exactly. A stored null text
                            // always counts as a change.
                            update = update || (ad.DescrizBreve == null || !ad.DescrizBreve.Equals(prod.Field<string>("ShortDescription"), StringComparison.OrdinalIgnoreCase));
                            ad.DescrizBreve = prod.Field<string>("ShortDescription");
                            update |= ad.DescrizCompleta == null || !ad.DescrizCompleta.Equals(prod.Field<string>("LongDescription"));
                            ad.DescrizCompleta = prod.Field<string>("LongDescription");
                            update |= ad.Status != Articolo.Status;
                            ad.Status = Articolo.Status;
                            // Dataupdate is refreshed on every existing description but is written
                            // only when update is set.
                            ad.Dataupdate = DateTime.UtcNow;
                            if (update)
                            {
                                ad.LastUpdateVersion = br.LastUpdateVersion;
                                de.ArticoloDescrizione.Lista.Add(ad);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The log entry names the table, so row numbers can be traced back to the
                        // right sheet.
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID)
                            { ProcessName = string.Format("Importing produtcs descriptions {0}", data.TableName),  ErrorID = ErrorsList.Dortelix_EX_CreateArticleDescriptionDataTable_AddingEditDescription_Exception_For_Each,  RowNumber = currentRow,  ErrorMessage = ex.Message }.WriteToLog();
                        new DataExchangeWriteLog()
                        { ProcessName = string.Format("Importing produtcs descriptions {0}", data.TableName), ErrorID = ErrorsList.Dortelix_EX_CreateArticleDescriptionDataTable_AddingEditDescription_Exception_For_Each, RowNumber = currentRow, ErrorMessage = ex.Message }.WriteToLog();
                        warnings++;
                    }
                }
            }

            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = ErrorsList.StandardLog_End,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = DataExchangeWriteLog.END_LOG
                }.WriteToLog();
            new DataExchangeWriteLog()
            {
                ErrorID = ErrorsList.StandardLog_End,
                ProcessName = "CreateArticleDescriptionImportTable",
                ErrorMessage = DataExchangeWriteLog.END_LOG
            }.WriteToLog();
            // This method reports failure as 1, while the other import methods return
            // ErrorsList.Affect_Brand_Import.
            return warnings > 0 ? 1 : warnings;
        }

        /// <summary>
        /// Builds the brand's navigation: one header (NavigazioneTestata) and one Navigazione node
        /// per row of the "Dortelix Listino Italia" table, linked through Next. Returns 0, or
        /// Affect_Brand_Import on a null argument or any caught failure.
        /// </summary>
        internal int CreateNavigationList(DataSet tables, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            int warnings = 0;
            try
            {
                // A null brand or context is logged to both logs as a start, an error and an end
                // entry, and the method returns before anything is queued.
                if (brand == null || db == null)
                {
                    new DataExchangeWriteLog(ThreadID)
                    {
                        ErrorID = ErrorsList.StandardLog_Start,
                        ProcessName = "CreateNavigationTable",
                        ErrorMessage = DataExchangeWriteLog.START_LOG,
                        parameters = "" + (brand?.Descrizione == null ? "NULL" : brand.Descrizione)
                    }.WriteToLog();
                    new DataExchangeWriteLog(ThreadID)
                    {
                        ProcessName = "CreateNavigationTable",
                        ErrorID = ErrorsList.Import_Navigation_Brand_null,
                        ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString()
                    }.WriteToLog();
                    new DataExchangeWriteLog(ThreadID)
                    {
                        ErrorID = ErrorsList.StandardLog_End,
                        ProcessName = "CreateNavigationTable",
                        ErrorMessage = DataExchangeWriteLog.END_LOG
                    }.WriteToLog();

                    new DataExchangeWriteLog()
                    {
                        ErrorID = ErrorsList.StandardLog_Start,
                        ProcessName = "CreateNavigationTable",
                        ErrorMessage = DataExchangeWriteLog.START_LOG,
                        parameters = "" + (brand?.Descrizione == null ? "NULL" : brand.Descrizione)
                    }.WriteToLog();
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "CreateNavigationTable",
                        ErrorID = ErrorsList.Import_Navigation_Brand_null,
                        ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString()
                    }.WriteToLog();
                    new DataExchangeWriteLog()
                    {
                        ErrorID = ErrorsList.StandardLog_End,
                        ProcessName = "CreateNavigationTable",
                        ErrorMessage = DataExchangeWriteLog.END_LOG
                    }.WriteToLog();

                    return ErrorsList.Affect_Brand_Import;
                }

                string root = "";
                if (brand.Parent != null)
                    root = brand.Parent.Descrizione;

                // The existing header is reused when the database has one for the brand; otherwise
                // a new one is created. In both cases it gets the brand's current version and is
                // queued.
                NavigazioneTestata navTestata = db.NavigazioniTestate
                    .Include(n => n.Brand)
                    .Where(n => n.Brand.Id == brand.Id)
                    .AsNoTracking()
                    .FirstOrDefault();
                if (navTestata == null)
                    navTestata = new NavigazioneTestata()
                    {
                        Id = Guid.NewGuid(),
                        Brand = brand,
                        LastUpdateVersion = brand.LastUpdateVersion
                    };

                navTestata.LastUpdateVersion = brand.LastUpdateVersion;

                de.NavigazioneTestata.Lista.Add(navTestata);

                // Only the Italian table drives navigation. If the set has no table of that name,
                // defaultTable is null, Select throws, and the catch counts one warning.
                DataTable defaultTable = tables.Tables["Dortelix Listino Italia"];

                List<DataRow> articles = defaultTable.Select().ToList();
                // Rows are reversed because each new node points through Next to the node created
                // just before it. Rows A, B, C are processed as C, B, A, giving C.Next = null,
                // B.Next = C and A.Next = B, so the chain reads in table order from A.
                articles.Reverse();

                // Codes map to the brand's existing articles. A duplicate Codice makes
                // ToDictionary throw, and the catch below counts it.
                IDictionary<string, Articolo> aliasList = db.Articoli
                    .Include(a => a.RifBrand)
                    .Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)
                    .AsNoTracking()
                    .Distinct()
                    .ToDictionary(a => a.Codice, a => a);


                // A null Parent makes every node top-level, and a null brand version is passed as
                // 0. The returned head node is not used here.
                InsertNavigationArticles(articles, aliasList, de, null, brand.LastUpdateVersion.GetValueOrDefault(), navTestata, ref warnings);

            }
            catch (Exception ex)
            {
                warnings++;
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID)
                    {
                        ProcessName = "Create navigation tree",
                        ErrorID = ErrorsList.Import_Navigation_Creation_Exception,
                        ErrorMessage = ex.Message
                    }.WriteToLog();
                new DataExchangeWriteLog()
                {
                    ProcessName = "Create navigation tree",
                    ErrorID = ErrorsList.Import_Navigation_Creation_Exception,
                    ErrorMessage = ex.Message
                }.WriteToLog();
            }
            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = ErrorsList.StandardLog_End,
                    ProcessName = "CreateNavigationTable",
                    ErrorMessage = DataExchangeWriteLog.END_LOG
                }.WriteToLog();
            new DataExchangeWriteLog()
            {
                ErrorID = ErrorsList.StandardLog_End,
                ProcessName = "CreateNavigationTable",
                ErrorMessage = DataExchangeWriteLog.END_LOG
            }.WriteToLog();
            return warnings > 0 ? ErrorsList.Affect_Brand_Import : warnings;
        }

        /// <summary>
        /// Queues one Navigazione node per row under Parent and returns the last node created,
        /// which after reversed input is the head of the chain. Failures add to the caller's
        /// warnings through the ref parameter.
        /// </summary>
        private Navigazione InsertNavigationArticles(List<DataRow> Articoli, IDictionary<string, Articolo> artsDB, DataExchange de, Navigazione Parent, int Versione, NavigazioneTestata nt, ref int warnings)
        {
            Navigazione next = null;

            try
            {
                foreach (DataRow r in Articoli)
                {
                    // Rows without a code are skipped without breaking the chain: the next node
                    // links to the last one created.
                    if (string.IsNullOrEmpty(r.Field<string>("Code")))
                        continue;

                    // Codes longer than 50 characters are cut to their first 50 before the lookup.
                    // A code with no matching article still gets a node, with Articolo null.
                    string alias = r.Field<string>("Code").Length > 50 ? r.Field<string>("Code").Substring(0, 50) : r.Field<string>("Code");
                    Articolo Prodotto = null;
                    artsDB.TryGetValue(alias, out Prodotto);

                    next = new Navigazione()
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = Prodotto,
                        Parent = Parent,
                        Next = next,
                    };


                    de.Navigazione.Lista.Add(next);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "InsertNavigationArticles",
                    RowNumber = -1,
                    ErrorMessage = ex.Message,
                    ErrorID = ErrorsList.Import_Navigation_Game_InsertNavigationArticles_AddingEditProd_Exception
                }.WriteToLog();
                warnings++;
            }
            return next;
        }

        /// <summary>
        /// Builds one price list per table of prices: a table name containing "Italia" maps to
        /// "Dortelix Listino Italia", any other to "Dortelix Listino Estero". It queues new and
        /// changed prices, cancels database prices the table no longer carries, and writes each
        /// table's exchange to an .iql file whose path is added to Listini. A zero-price list is
        /// generated last.
        /// </summary>
        internal int CreatePriceList(DataSet prices, IQuoteContext db, Brand brand, Guid? ThreadID, ref List<string> Listini)
        {

            int warnings = 0;
            try
            {
                string root = "";
                if (brand.Parent != null)
                    root = brand.Parent.Descrizione;
                
                List<string> NomePfsList = new List<string>();

                 if (brand == null)
                {
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "SearchBrand",
                        RowNumber = -1,
                        ErrorMessage = string.Format("No brand found with name: {0}", brand.Descrizione),
                    }.WriteToLog();

                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }

                NavigazioneTestata nav = db.NavigazioniTestate
                    .AsNoTracking()
                    .Where(n => n.Brand.Id == brand.Id)
                    .FirstOrDefault();
                // Execution continues after this entry is logged, so a missing header leaves new
                // lists with a null Albero.
                if (nav == null)
                {
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "SearchNavigazione",
                        RowNumber = -1,
                        ErrorMessage = string.Format("No Navigation found with BrandID: {0}", brand.Id),
                    }.WriteToLog();
                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }

                // Loads all of the brand's articles of any type into memory; each row then
                // searches this list linearly by code.
                var ArticoliDB = db.Articoli
                    .Include(a=>a.RifBrand)
                    .Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id)
                    .AsNoTracking()
                    .ToList();

                foreach (DataTable Table in prices.Tables)
                {
                    List<DataRow> prod = Table.Select().ToList();
                    string listinoName = "";
                    if (Table.TableName.Contains("Italia"))
                        listinoName = "Dortelix Listino Italia";
                    else
                        listinoName = "Dortelix Listino Estero";

                    // de is replaced for each table, so each file holds only that table's list and
                    // prices. Whatever de held before this call is no longer reachable through it.
                    de = new DataExchange(DataExchangeType.PriceList);



                    Valuta valuta = db.Valute.Where(n => n.Sigla == "EUR").AsNoTracking().FirstOrDefault();
                    // Execution also continues when EUR is missing, so lists are built with a null
                    // Valuta.
                    if (valuta == null)
                    {
                        new DataExchangeWriteLog()
                        {
                            ProcessName = "SearchValuta",
                            RowNumber = -1,
                            ErrorMessage = string.Format("No Valuta found with name: {0}", "EUR")
                        }.WriteToLog();
                        new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                    }

                    // An existing list is matched on its exact name and the brand.
                    Listino lis = db.Listini.Where(n => n.Descrizione == listinoName && n.RifIdBrand.Id == brand.Id).AsNoTracking().FirstOrDefault();
                    bool update = false;
                    if (lis == null)
                    {
                        lis = new Listino()
                        {
                            Id = Guid.NewGuid(),
                            Albero = nav,
                            Descrizione = listinoName,
                            RifIdBrand = brand,
                            TipoListino = TipoListino.Prezzo,
                            DataValidita = null,
                            Valuta = valuta,
                            Dataupdate = DateTime.UtcNow,
                            Status = Stato.Attivo,
                            LastUpdateVersion = brand.LastUpdateVersion
                        };
                        de.Listino.Lista.Add(lis);
                    }
                    else
                    {
                        // These are reference comparisons, so a stored Albero or Valuta that is
                        // not the very instance loaded above counts as a change.
                        update |= lis.Albero != nav;
                        lis.Albero = nav;
                        update |= lis.TipoListino != TipoListino.Prezzo;
                        lis.TipoListino = TipoListino.Prezzo;
                        lis.RifIdBrand = brand;
                        update |= lis.DataValidita != null;
                        lis.DataValidita = null;
                        update |= lis.Valuta != valuta;
                        lis.Valuta = valuta;
                        lis.Dataupdate = DateTime.UtcNow;
                        // Status and Dataupdate are reset without marking a change, so they are
                        // written only together with another change.
                        lis.Status = Stato.Attivo;

                        if (update)
                        {
                            lis.LastUpdateVersion = brand.LastUpdateVersion;
                            de.Listino.Lista.Add(lis);
                        }
                    }

                    int currentRow = 0;
                    Articolo Articolo = null;
                    Articolo PreviousArt = null;
                    List<PrezzoListino> PriceToRemove = new List<PrezzoListino>();
                    foreach (DataRow riga in prod)
                    {
                        try
                        {
                            currentRow++;
                            var CodiceArticolo = riga.Field<string>("Code");

                            // Codes are matched exactly and untrimmed, and rows for unknown
                            // articles are skipped.
                            Articolo ArtPadre = ArticoliDB.FirstOrDefault(a => a.Codice == CodiceArticolo);
                            if (ArtPadre == null)
                            {
                                continue;
                            }

                            if (Articolo != null && Articolo != PreviousArt)
                                Articolo = PreviousArt;

                            if (Articolo == null)
                                Articolo = PreviousArt;

                            update = false;
                            // An article already priced in this table's exchange is skipped, so
                            // the first queued row wins. An unchanged existing price is not
                            // queued, so a repeated row for it is processed again.
                            if (de.PrezzoListino.Lista.Any(l => l.Articolo.Id == ArtPadre.Id))
                                continue;

                            // Each row issues its own query for the article's stored price in this
                            // list.
                            PrezzoListino PriceToAdd = db.PrezziListini.Include(a => a.Articolo).Include(l=>l.Listino).AsNoTracking().Where(p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id).FirstOrDefault();
                            if (PriceToAdd == null)
                            {
                                PriceToAdd = new PrezzoListino()
                                {
                                    Articolo = ArtPadre,
                                    Listino = lis,
                                    Prezzo = StringToDouble(riga.Field<string>("Price")),
                                    Id = Guid.NewGuid()
                                };
                                
                                // PriceToRemove collects every price the table still carries, new
                                // or existing. The pass after the loop cancels the database prices
                                // that are not in it.
                                PriceToRemove.Add(PriceToAdd);
                                PriceToAdd.LastUpdateVersion = brand.LastUpdateVersion;
                                de.PrezzoListino.Lista.Add(PriceToAdd);
                            }
                            else
                            {
                                update |= PriceToAdd.Status != Stato.Attivo;
                                PriceToAdd.Status = Stato.Attivo;
                                // Prices are compared as exact doubles against the freshly parsed
                                // value.
                                update |= PriceToAdd.Prezzo != StringToDouble(riga.Field<string>("Price"));
                                PriceToAdd.Prezzo = StringToDouble(riga.Field<string>("Price"));
                                PriceToRemove.Add(PriceToAdd);
                                if (update)
                                {
                                    PriceToAdd.LastUpdateVersion = brand.LastUpdateVersion;
                                    de.PrezzoListino.Lista.Add(PriceToAdd);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Row failures here go only to the general log and do not add to
                            // warnings.
                            new DataExchangeWriteLog()
                            {
                                ProcessName = "CreatePriceListTable",
                                RowNumber = currentRow,
                                ErrorMessage = ex.Message
                            }.WriteToLog();
                        }
                    }
                    // Cancels the list's prices the table no longer carries. If the database holds
                    // active P1, P2 and P3 and the table carried P1 and P3, only P2 becomes
                    // Cancellato, with the list's version.
                    var PriceDB = db.PrezziListini.Include(a=>a.Articolo).Include(l => l.Listino).AsNoTracking().Where(p => p.Status != Stato.Cancellato && p.Listino.Id == lis.Id).ToList();
                    foreach (PrezzoListino p in PriceDB)
                    {
                        if (!PriceToRemove.Select(a => a.Id).Contains(p.Id))
                        {
                            p.Status = Stato.Cancellato;
                            p.LastUpdateVersion = lis.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(p);
                        }
                    }


                    // A file is written only when something was queued for this table.
                    if (de.Listino.Lista.Count > 0 || de.PrezzoListino.Lista.Count > 0)
                    {
                        // The file name is the list id plus the previous and current brand
                        // version: version 8 gives "<id>_7_8", and a null version leaves both
                        // parts empty, giving "<id>__".
                        string NomePfs = string.Format("{0}_{1}_{2}", lis.Id, (brand.LastUpdateVersion - 1), brand.LastUpdateVersion);
                        var path = string.Format("{0}/Db/{1}/{2}.iql", IQuoteContext.LibPath, brand.LibraryFolder, NomePfs);
                        
                        de.WriteXml(path, false, "", "", listinoName);

                        Listini.Add(path);

                    }

                }
                // The zero-price list is built from the last table's exchange after all tables are
                // processed, and its path is added only when one is returned.
                DataExchangeListsImport helper = new DataExchangeListsImport();
                string generatedList = helper.GeneraListinoZero(brand, overrideWithZero: false, de, db, "Dortelix Listino Zero");
                if (!string.IsNullOrEmpty(generatedList))
                    Listini.Add(generatedList);
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));

            }
            catch (Exception ex)
            {
                // A failure outside the row loop skips the remaining tables. It is logged under
                // the Import_ConnectionGame id and makes the method return Affect_Brand_Import.
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID)
                    {
                        ProcessName = "Import products connections",
                        ErrorID = ErrorsList.Import_ConnectionGame,
                        ErrorMessage = ex.Message
                    }.WriteToLog();
                new DataExchangeWriteLog()
                {
                    ProcessName = "Import products connections",
                    ErrorID = ErrorsList.Import_ConnectionGame,
                    ErrorMessage = ex.Message
                }.WriteToLog();

                warnings++;
            }

            return warnings > 0 ? ErrorsList.Affect_Brand_Import : warnings;
        }

    }
}
