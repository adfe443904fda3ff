/*
 * Imports one brand's catalogue from DataTables and keeps the brand's media files in step on disk.
 * Each import method loads the brand's stored rows from the IQuoteContext with AsNoTracking and
 * compares them field by field with the table rows. It then adds only new or changed entities,
 * stamped with the brand's LastUpdateVersion, to the lists under de. The description and
 * connection imports look in de.Articolo.Lista before the database, so they can find articles that
 * the article import added there. CheckFile groups the customer's uploaded files by extension and
 * hands each group to a checker that copies missing or changed files into the library. Progress
 * and every logged event go through ThreadManagerController and DataExchangeWriteLog, keyed by the
 * optional thread id.
 */
using velsaVex.Controllers;
using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Design;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Configuration;

namespace velsaVex.DataExchange.Alteza
{
    /// <summary>
    /// Every change made here takes effect only by being added to a list under de, because stored
    /// rows are always loaded untracked and edited as detached objects. The int results share one
    /// code: 0 for a clean run, 1 when some rows failed and were logged, 2 when the brand or
    /// context is null, and 3 when the article import fails as a whole. The navigation import
    /// returns 2 for any warning, and the price-list import returns 0 in every path.
    /// </summary>
    internal class AltezaDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Crea la Tabella complessiva degli articoli
        /// </summary>
        internal int CreateArticleDataTable(DataTable data, Brand br, IQuoteContext db, Guid? ThreadID)
        {

            // Result code: stays 0, turns into 1 after row failures and into 3 in the outer catch.
            // The null guard returns 2 directly without touching it.
            var retError = 0;
            // Stays true for the whole method. The deletion scan ORs it into trovato on a code
            // match, so it acts as a constant true there.
            bool esiste = true;
            try
            {
                // Guard for a missing brand or context. The START, error and END entries are
                // written twice. The first set goes through a log built with ThreadID, even when
                // ThreadID is null, and the second through one built without it, so each log
                // variant gets the full triple before the method returns 2.
                if (br == null || db == null)
                {
                    _ = new DataExchangeWriteLog(ThreadID)
                    {
                        ErrorID = 2000,
                        ProcessName = "CreateArticleImportTable",
                        ErrorMessage = "****** START ******",
                        parameters = $"{(br?.Descrizione == null ? "NULL" : br.Descrizione)}, Articolo"
                    }.WriteToLog();
                    _ = new DataExchangeWriteLog(ThreadID)
                    {
                        ProcessName = "CreateArticleImportTable",
                        ErrorID = 6025,
                        ErrorMessage = $"Brand is null: {(br == null).ToString()}IQuoteContext is null{(db == null).ToString()}"
                    }.WriteToLog();
                    _ = new DataExchangeWriteLog(ThreadID)
                    {
                        ErrorID = 20000,
                        ProcessName = "CreateArticleImportTable",
                        ErrorMessage = "****** END ******"
                    }.WriteToLog();

                    _ = new DataExchangeWriteLog()
                    {
                        ErrorID = 2000,
                        ProcessName = "CreateArticleImportTable",
                        ErrorMessage = "****** START ******",
                        parameters = $"{(br?.Descrizione == null ? "NULL" : br.Descrizione)}, Articolo"
                    }.WriteToLog();
                    _ = new DataExchangeWriteLog
                    {
                        ProcessName = "CreateArticleImportTable",
                        ErrorID = 6025,
                        ErrorMessage = $"Brand is null: {(br == null).ToString()}IQuoteContext is null{(db == null).ToString()}"
                    }.WriteToLog();
                    _ = new DataExchangeWriteLog()
                    {
                        ErrorID = 20000,
                        ProcessName = "CreateArticleImportTable",
                        ErrorMessage = "****** END ******"
                    }.WriteToLog();
                    return (2);
                }

                //Imposta il progress dell'attività
                ThreadManagerController.SetThreadStato(ThreadID, $"Processing Brand Registry: {br.Descrizione}...");
                // Main progress is reset to 0 and not advanced again by this method; only the
                // status text tells what is running.
                ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

                // From here on the thread-specific entry is written only when a thread id is
                // present, while the plain entry is always written. The guard above writes both
                // regardless.
                if (ThreadID.HasValue)
                    _ = new DataExchangeWriteLog(ThreadID)
                    {
                        ErrorID = 2000,
                        ProcessName = "CreateArticleImportTable",
                        ErrorMessage = "****** START ******",
                        parameters = $"{br.Descrizione}"
                    }.WriteToLog();
                _ = new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = "CreateArticleImportTable",
                    ErrorMessage = "****** START ******",
                    parameters = $"{br.Descrizione}"
                }.WriteToLog();
                // verifica esistenza Fornitore Alteza
                Anagrafica forn = de.Anagrafica.Lista.Where(a => a.Type == TipoAnagrafica.Fornitore
                                            && a.Ragionesociale == "Alteza").FirstOrDefault();
                // The supplier is first searched in de.Anagrafica.Lista. When it is not there, it
                // is read from the database or, failing that, created with a new Guid as a
                // Fornitore with the fixed business name. It is then added to de.Anagrafica.Lista
                // unless an entry with the same Id is already listed, so later rows and later
                // calls reuse the same object.
                if (forn == null)
                {
                    forn = db.Anagrafiche.Where(a => a.Type == TipoAnagrafica.Fornitore && a.Ragionesociale == "Alteza").FirstOrDefault();
                    if (forn == null)
                        forn = new Anagrafica { Ragionesociale = "Alteza", Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore };
                    if (de.Anagrafica.Lista.Where(a => a.Id == forn.Id).FirstOrDefault() == null)
                        de.Anagrafica.Lista.Add(forn);
                }

                // art is shared by all rows. TryGetValue sets it to null on a miss, so an article
                // from the previous row never carries over into the new-article test.
                Articolo art = null;
                // Counts rows whose processing threw; any nonzero value makes the result 1. The
                // dictionary built next holds only this brand's items of type Articolo, keyed by
                // exact Codice. ToDictionary throws on a duplicate code, which the outer catch
                // turns into result 3 before any row is read.
                var warnings = 0;
                // preleva i prodotti
                IDictionary<string, Articolo> artsDB = db.Articoli.Include(a => a.RifBrand).Include(a => a.RifFornitore)
                    .Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo)
                    .AsNoTracking()
                    .ToDictionary(a => a.Codice, a => a);

                // 1-based number of the current row. It is raised before any other work, so a
                // failure is logged with the row it happened in.
                var count = 0;
                foreach (DataRow prod in data.Rows)
                {
                    // Each row has its own try, so one failing row is logged with its number and
                    // counted, and the loop goes on with the next row.
                    try
                    {
                        count++;
                        // Becomes true when any compared field differs from the stored article.
                        // Only then is the existing article re-added to de.Articolo.Lista.
                        // Dataupdate is refreshed on every row but never sets the flag.
                        var imposta = false;
                        //Individua il Prodotto fra i prodotti presenti
                        artsDB.TryGetValue(prod.Field<string>("Codice"), out art);
                        if (art == null)
                        {
                            // A new article gets a fresh Guid and the brand. Modello repeats the
                            // code. Volume, gas, steam and refrigerant values are fixed at 0, and
                            // CodPnc and FileRfa are fixed at empty strings.
                            art = new Articolo
                            {
                                Id = Guid.NewGuid(),
                                RifBrand = br,
                                RefRevisione = null,
                                RifFornitore = null
                            };
                            art.Codice = prod.Field<string>("Codice");
                            art.Modello = prod.Field<string>("Codice");
                            art.Status = Stato.Attivo;
                            art.Dataupdate = DateTime.UtcNow;
                            art.Type = TipoArticolo.Articolo;
                            art.Larghezza = StringToDouble(prod.Field<string>("Width01 (mm)"));
                            art.Profondita = StringToDouble(prod.Field<string>("Depth01 (mm)"));
                            art.Altezza = StringToDouble(prod.Field<string>("Height01 (mm)"));
                            art.Peso = StringToDouble(prod.Field<string>("Weight01 (kg)"));
                            art.Volume = 0;
                            art.KwGas = 0;
                            // Electric power is the Watt column divided by 1000: when
                            // StringToDouble returns 2500 for the cell, KwElettrico is 2.5.
                            art.KwElettrico = StringToDouble(prod.Field<string>("Watt")) / 1000;
                            art.KwVapore = 0;
                            art.PesoImballo = StringToDouble(prod.Field<string>("Total Package Weight (kg)"));
                            art.VolumeImballo = StringToDouble(prod.Field<string>("Total Volume Package (mc)"));
                            art.CodPnc = "";
                            art.KwRefrigerante = 0;
                            art.Filephoto = prod.Field<string>("Jpeg2");
                            art.Filedwg = prod.Field<string>("Dwg");
                            art.FileRfa = "";
                            // The supplier found or created above is always attached, replacing
                            // the null set in the initializer.
                            art.RifFornitore = forn;
                            // New articles are always added to de.Articolo.Lista, carrying the
                            // brand's current LastUpdateVersion.
                            art.LastUpdateVersion = br.LastUpdateVersion;
                            de.Articolo.Lista.Add(art);
                        }
                        else
                        {
                            //Aggiorna i campi del prodotto
                            imposta |= !art.Codice.Equals(prod.Field<string>("Codice"));
                            // Each pair below compares the stored value with the table value
                            // before overwriting it, and ORs any difference into imposta. The
                            // article was found under this very code, so the Codice test matches
                            // the dictionary lookup.
                            art.Codice = prod.Field<string>("Codice");
                            imposta |= !art.Modello.Equals(prod.Field<string>("Codice"));
                            art.Modello = prod.Field<string>("Codice");
                            // An article whose stored status is not Attivo, such as one marked
                            // Cancellato, counts as changed and is reactivated.
                            imposta |= art.Status != Stato.Attivo;
                            art.Status = Stato.Attivo;
                            art.Dataupdate = DateTime.UtcNow;
                            art.Type = TipoArticolo.Articolo;
                            // Dimensions and weights are compared exactly as StringToDouble
                            // returns them. Each cell is converted twice, once for the test and
                            // once for the assignment, so both must give the same value for an
                            // unchanged row.
                            imposta |= art.Larghezza != StringToDouble(prod.Field<string>("Width01 (mm)"));
                            art.Larghezza = StringToDouble(prod.Field<string>("Width01 (mm)"));
                            imposta |= art.Profondita != StringToDouble(prod.Field<string>("Depth01 (mm)"));
                            art.Profondita = StringToDouble(prod.Field<string>("Depth01 (mm)"));
                            imposta |= art.Altezza != StringToDouble(prod.Field<string>("Height01 (mm)"));
                            art.Altezza = StringToDouble(prod.Field<string>("Height01 (mm)"));
                            imposta |= art.Peso != StringToDouble(prod.Field<string>("Weight01 (kg)"));
                            art.Peso = StringToDouble(prod.Field<string>("Weight01 (kg)"));
                            // The comparison applies the same division by 1000 as the assignment,
                            // so an unchanged Watt value does not flag a change. For example, a
                            // stored 2.5 against a cell converting to 2500 gives no change.
                            imposta |= art.KwElettrico != StringToDouble(prod.Field<string>("Watt")) / 1000;
                            art.KwElettrico = StringToDouble(prod.Field<string>("Watt")) / 1000;
                            imposta |= art.PesoImballo != StringToDouble(prod.Field<string>("Total Package Weight (kg)"));
                            art.PesoImballo = StringToDouble(prod.Field<string>("Total Package Weight (kg)"));
                            imposta |= art.VolumeImballo != StringToDouble(prod.Field<string>("Total Volume Package (mc)"));
                            art.VolumeImballo = StringToDouble(prod.Field<string>("Total Volume Package (mc)"));

                            // CodPnc and KwRefrigerante are overwritten without a comparison, so a
                            // difference only in these fields does not re-add the article.
                            art.CodPnc = "";
                            art.KwRefrigerante = 0;
                            // A null stored filename flags a change when the table
                            // gives a filename.
                            imposta |= !string.Equals(art.Filephoto, prod.Field<string>("Jpeg2"));
                            art.Filephoto = prod.Field<string>("Jpeg2");
                            // Same null-safe ordinal comparison for the drawing file name as for
                            // the photo above.
                            imposta |= !string.Equals(art.Filedwg, prod.Field<string>("Dwg"));
                            art.Filedwg = prod.Field<string>("Dwg");
                            // A supplier change counts only when both the stored and the current
                            // supplier are present and their Ids differ. A stored article with no
                            // supplier gets one assigned, but that alone does not re-add it.
                            imposta |= art.RifFornitore != null && forn != null && art.RifFornitore.Id != forn.Id;
                            art.RifFornitore = forn;
                            // Only changed articles are re-added, stamped with the brand version.
                            // Unchanged ones stay out of de.Articolo.Lista even though their
                            // fields were rewritten in memory.
                            if (imposta)
                            {
                                art.LastUpdateVersion = br.LastUpdateVersion;
                                de.Articolo.Lista.Add(art);
                            }
                        }
                    }
                    catch (Exception exErr)
                    {
                        // The failing row number and exception message go to both log variants,
                        // the thread one only when a thread id exists. The row then counts as a
                        // warning.
                        if (ThreadID.HasValue)
                            _ = new DataExchangeWriteLog(ThreadID)
                            {
                                ProcessName = "Create Article Table: Adding/Editing Product",
                                ErrorID = 6026,
                                RowNumber = count,
                                ErrorMessage = exErr.Message
                            }.WriteToLog();
                        _ = new DataExchangeWriteLog()
                        {
                            ProcessName = "Create Article Table: Adding/Editing Product",
                            ErrorID = 6026,
                            RowNumber = count,
                            ErrorMessage = exErr.Message
                        }.WriteToLog();
                        warnings++;
                    }
                }
                // CANCELLAZIONE LOGICA PRODOTTI NON IN LISTINO
                var trovato = false;
                // The scan is quadratic: every stored code is compared with every table row.
                // Articles no longer in the table are marked deleted with the brand version.
                foreach (KeyValuePair<string, Articolo> artInDB in artsDB)
                {
                    // Reset for each stored article. The inner loop always scans every table row
                    // and does not stop at the first match.
                    trovato = false;
                    foreach (DataRow r in data.Rows)
                    {
                        // The key comparison is ordinal and case-sensitive, so a code whose letter
                        // case differs in the table counts as missing. A null table code never
                        // matches.
                        if (artInDB.Key.Equals(r.Field<string>("Codice")))
                        {
                            trovato |= esiste;
                        }
                    }
                    // Every stored article absent from the table is added as Cancellato with the
                    // current brand version, whatever its previous status was.
                    if (!trovato)
                    {
                        artInDB.Value.Status = Stato.Cancellato;
                        artInDB.Value.LastUpdateVersion = br.LastUpdateVersion;
                        de.Articolo.Lista.Add(artInDB.Value);
                    }
                }

                // The closing entries mirror the START pair written on entry, the thread variant
                // again only when a thread id exists.
                if (ThreadID.HasValue)
                    _ = new DataExchangeWriteLog(ThreadID)
                    {
                        ErrorID = 2000,
                        ProcessName = "CreateArticleImportTable",
                        ErrorMessage = "****** END ******"
                    }.WriteToLog();
                _ = new DataExchangeWriteLog()
                {
                    ErrorID = 20000,
                    ProcessName = "CreateArticleImportTable",
                    ErrorMessage = "****** END ******"
                }.WriteToLog();

                // Any caught row failure gives 1; otherwise 0. Deletions and additions do not
                // affect the code.
                retError = (warnings > 0 ? 1 : 0);
            }
            catch (Exception e)
            {
                // Reached for failures outside the row loop, such as a duplicate code in the
                // dictionary or a failing supplier query. It is logged once, without the thread
                // id, and reported as 3.
                _ = new DataExchangeWriteLog()
                {
                    ProcessName = "Import products",
                    ErrorID = 6010,
                    ErrorMessage = e.Message.ToString()
                }.WriteToLog();
                retError = 3;
            }
            return retError;
        }

        /// <summary>
        /// Aggiorna le descrizioni degli articoli nelle diverse lingue
        /// </summary>
        internal int CreateArticleDescriptionDataTable(DataTable table, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            // Unlike the article import, this method has no outer try. An exception from the
            // queries below, such as a duplicate code when the dictionary is built, reaches the
            // caller.
            var retError = 0;
            // Same guard as the article import: a null brand or context writes the START, error
            // and END triple to both log variants and returns 2.
            if (br == null || db == null)
            {
                _ = new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 2000,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = "****** START ******",
                    parameters = $"{(br?.Descrizione == null ? "NULL" : br.Descrizione)}, Descrizioni, Schede"
                }.WriteToLog();
                _ = new DataExchangeWriteLog(ThreadID)
                {
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorID = 6027,
                    ErrorMessage = $"Brand is null: {(br == null).ToString()}IQuoteContext is null{(db == null).ToString()}"
                }.WriteToLog();
                _ = new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 20000,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = "****** END ******"
                }.WriteToLog();
                _ = new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = "****** START ******",
                    parameters = $"{(br?.Descrizione == null ? "NULL" : br.Descrizione)}, Descrizioni, Schede"
                }.WriteToLog();
                _ = new DataExchangeWriteLog
                {
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorID = 6027,
                    ErrorMessage = $"Brand is null: {(br == null).ToString()}IQuoteContext is null{(db == null).ToString()}"
                }.WriteToLog();
                _ = new DataExchangeWriteLog()
                {
                    ErrorID = 20000,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = "****** END ******"
                }.WriteToLog();
                return (2);
            }

            //Imposta il progress dell'attività
            ThreadManagerController.SetThreadStato(ThreadID, $"Processing Brand Descriptions: {br.Descrizione}...");
            // Progress is reset to 0 and not advanced again by this method.
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

            // preleva i prodotti
            IDictionary<string, Articolo> artsDB = db.Articoli
                .Where(a => a.RifBrand.Id == br.Id && a.Type == TipoArticolo.Articolo)
                .AsNoTracking()
                .ToDictionary(a => a.Codice, a => a);

            // Counts rows whose processing threw; a nonzero value makes the result 1.
            var warnings = 0;
            // Pairs a language code, matched against Lingua.DescrizioneBreve, with the table
            // column holding that language's short description. For example it-IT reads the
            // Descrizione column and EN reads Inglese.
            List<Tuple<string, string>> col = new List<Tuple<string, string>>();
            col.Add(new Tuple<string, string>("it-IT", "Descrizione"));
            col.Add(new Tuple<string, string>("EN", "Inglese"));
            col.Add(new Tuple<string, string>("fr-FR", "Francese"));
            col.Add(new Tuple<string, string>("de-DE", "Tedesco"));
            col.Add(new Tuple<string, string>("es-ES", "Spagnolo"));
            var count = 0;
            foreach (DataRow prod in table.Rows)
            {
                count++;
                try
                {
                    // Created once per row and shared by all five languages of that row.
                    var imposta = false;

                    //Individua il Prodotto fra i prodotti presenti
                    Articolo Art = de.Articolo.Lista.Where(a => a.Codice == prod.Field<string>("Codice")).FirstOrDefault();
                    // The article is searched first in de.Articolo.Lista, where the article import
                    // adds new and changed articles, and then among the stored ones. A code found
                    // in neither throws, and the row catch logs it and counts a warning.
                    if (Art == null)
                    {
                        artsDB.TryGetValue(prod.Field<string>("Codice"), out Art);
                        if (Art == null)
                            throw new Exception($"Article with code {prod.Field<string>("Codice")} not found");
                    }

                    //Aggiorna la lista delle Descrizioni
                    foreach (Tuple<string, string> lingua in col)
                    {
                        // Language entry for the code in the pair, taken from de.Lingua.Lista and
                        // used in the query that follows.
                        Lingua linguaObj = de.Lingua.Lista.Where(l => l.DescrizioneBreve == lingua.Item1).FirstOrDefault();

                        // Loads the stored description for this article and language, untracked,
                        // with its article and language references.
                        var item = db.ArticoliDescrizione.Include(a => a.RifArticolo).Include(a => a.RifLanguage)
                            .Where(p => p.RifArticolo.Id == Art.Id && p.RifLanguage.Id == linguaObj.Id)
                            .AsNoTracking()
                            .FirstOrDefault();
                        if (item == null)
                        {
                            // Filetechnics follows a per-language rule. For it-IT it is the Scheda
                            // Tecnica value. For EN it is the same value with _IT replaced by _EN,
                            // so SH1_IT.pdf becomes SH1_EN.pdf. It is empty for the other
                            // languages. The ?. keeps a null sheet name null.
                            item = new ArticoloDescrizione
                            {
                                DescrizBreve = prod.Field<string>(lingua.Item2),
                                Filetechnics = lingua.Item1 == "it-IT" ? prod.Field<string>("Scheda Tecnica") : lingua.Item1 == "EN" ? prod.Field<string>("Scheda Tecnica")?.Replace("_IT", "_EN") : "",
                                Status = Art.Status,
                                Dataupdate = DateTime.UtcNow,
                                RifLanguage = linguaObj,
                                RifArticolo = Art,
                                Id = Guid.NewGuid()
                            };
                            item.LastUpdateVersion = br.LastUpdateVersion;
                            // A new description is added only when DescrizBreve or DescrizCompleta
                            // is non-empty, so an empty language column produces no description
                            // for that language.
                            if (!string.IsNullOrEmpty(item.DescrizBreve) || !string.IsNullOrEmpty(item.DescrizCompleta))
                                de.ArticoloDescrizione.Lista.Add(item);
                        }
                        else
                        {
                            // The short description is compared ignoring case, so a change in
                            // letter case alone does not flag the item, although the new text is
                            // still written. A stored null always counts as a change.
                            imposta |= item.DescrizBreve == null || !item.DescrizBreve.Equals(prod.Field<string>(lingua.Item2), StringComparison.OrdinalIgnoreCase);
                            item.DescrizBreve = prod.Field<string>(lingua.Item2);

                            // The full description is always cleared. A stored value that was null
                            // or non-empty counts as a change.
                            imposta |= item.DescrizCompleta == null || !item.DescrizCompleta.Equals("");
                            item.DescrizCompleta = "";

                            // Same per-language sheet rule as for new items, compared ordinally. A
                            // stored null counts as a change even when the new value is null too.
                            var filetech = lingua.Item1 == "it-IT" ? prod.Field<string>("Scheda Tecnica") : lingua.Item1 == "EN" ? prod.Field<string>("Scheda Tecnica")?.Replace("_IT", "_EN") : "";
                            imposta |= item.Filetechnics == null || !item.Filetechnics.Equals(filetech);
                            item.Filetechnics = filetech;

                            // The description's status follows the article's status, so a change
                            // of article status is carried to each of its descriptions.
                            imposta |= item.Status != Art.Status;
                            item.Status = Art.Status;
                            item.Dataupdate = DateTime.UtcNow;
                            if (imposta)
                            {
                                item.LastUpdateVersion = br.LastUpdateVersion;
                                de.ArticoloDescrizione.Lista.Add(item);
                            }
                        }
                    }
                }
                catch (Exception exErr)
                {
                    // Logged with the table name and row number to both variants, the thread one
                    // only when a thread id exists. The row then counts as a warning.
                    if (ThreadID.HasValue)
                        _ = new DataExchangeWriteLog(ThreadID)
                        {
                            ProcessName = $"Importing produtcs descriptions {table.TableName}",
                            ErrorID = 6028,
                            RowNumber = count,
                            ErrorMessage = exErr.Message
                        }.WriteToLog();
                    _ = new DataExchangeWriteLog()
                    {
                        ProcessName = $"Importing produtcs descriptions {table.TableName}",
                        ErrorID = 6028,
                        RowNumber = count,
                        ErrorMessage = exErr.Message
                    }.WriteToLog();
                    warnings++;
                }
            }

            if (ThreadID.HasValue)
                _ = new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 20000,
                    ProcessName = "CreateArticleDescriptionImportTable",
                    ErrorMessage = "****** END ******"
                }.WriteToLog();
            _ = new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = "CreateArticleDescriptionImportTable",
                ErrorMessage = "****** END ******"
            }.WriteToLog();

            // 1 when any row failed, otherwise 0.
            retError = (warnings > 0 ? 1 : 0);
            return retError;
        }

        /// <summary>
        /// Crea la Tabella complessiva degli allacciamenti
        /// </summary>
        internal int CreateConnectionTable(DataTable allacciamenti, Brand br, IQuoteContext db, Guid? ThreadID)
        {
            // Result code: 2 from the guard, otherwise 1 when any row failed and 0 when none did.
            var retError = 0;
            // Same guard pattern as the other imports: a null brand or context writes the START,
            // error and END triple to both log variants and returns 2.
            if (br == null || db == null)
            {
                _ = new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 2000,
                    ProcessName = "CreateConnectionTable",
                    ErrorMessage = "****** START ******",
                    parameters = $"{(br?.Descrizione == null ? "NULL" : br.Descrizione)}" + ", Allacciamento"
                }.WriteToLog();
                _ = new DataExchangeWriteLog(ThreadID)
                {
                    ProcessName = "CreateConnectionTable",
                    ErrorID = 6030,
                    ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString()
                }.WriteToLog();
                _ = new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 20000,
                    ProcessName = "CreateConnectionTable",
                    ErrorMessage = "****** END ******"
                }.WriteToLog();
                _ = new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = "CreateConnectionTable",
                    ErrorMessage = "****** START ******",
                    parameters = $"{(br?.Descrizione == null ? "NULL" : br.Descrizione)}" + ", Allacciamento"
                }.WriteToLog();
                _ = new DataExchangeWriteLog
                {
                    ProcessName = "CreateConnectionTable",
                    ErrorID = 6030,
                    ErrorMessage = "Brand is null: " + (br == null).ToString() + "IQuoteContext is null" + (db == null).ToString()
                }.WriteToLog();
                _ = new DataExchangeWriteLog()
                {
                    ErrorID = 20000,
                    ProcessName = "CreateConnectionTable",
                    ErrorMessage = "****** END ******"
                }.WriteToLog();

                return (2);
            }

            // Status text and main progress are reset here; progress then advances once per table
            // row.
            ThreadManagerController.SetThreadStato(ThreadID, "Importing connections data");
            ThreadManagerController.SetThreadProgressMain(ThreadID, 0);

            if (ThreadID.HasValue)
                _ = new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 2000,
                    ProcessName = "CreateConnectionTable",
                    ErrorMessage = "****** START ******",
                    parameters = $"{br.Descrizione}" + ", Allacciamento"
                }.WriteToLog();
            _ = new DataExchangeWriteLog()
            {
                ErrorID = 2000,
                ProcessName = "CreateConnectionTable",
                ErrorMessage = "****** START ******",
                parameters = $"{br.Descrizione}" + ", Allacciamento"
            }.WriteToLog();

            var warnings = 0;

            // These two calls run before any row is read. The loop below reads
            // de.Allacciamento.Lista, de.ProprietaTipoAllacciamento.Lista and de.Proprieta.Lista,
            // which nothing in this method fills itself.
            LoadTipiAllacciamento(db);
            LoadAllacciamenti(db);
            // Articles are keyed by upper-cased code, so the upper-cased table code matches
            // regardless of case. Two stored codes differing only in case make ToDictionary throw,
            // and with no try here the exception reaches the caller.
            IDictionary<string, Articolo> artsDB = db.Articoli
                .Where(a => a.RifBrand.Id == br.Id
                            && a.Type == TipoArticolo.Articolo)
                .AsNoTracking()
                .ToDictionary(a => a.Codice.ToUpper(), a => a);

            // Connections are keyed by their exact code, for the fallback lookup of the ELE code
            // chosen for a row.
            IDictionary<string, Allacciamento> accsDB = db.Allacciamenti
                .AsNoTracking()
                .ToDictionary(a => a.Codice, a => a);
            // A table without columns skips the scan entirely but still writes the END entries and
            // returns 0.
            if (allacciamenti.Columns.Count > 0)
            {
                // SCANSIONE RECORD - ALLACCIAMENTI DA FILE XLS
                double progressStep = 100 / (allacciamenti.Rows.Count == 0 ? 1 : allacciamenti.Rows.Count);
                // The step computed just above is an integer division converted to double. 7 rows
                // give 14 per row and 98 in total, and more than 100 rows give 0.
                var count = 0;
                foreach (DataRow dr in allacciamenti.Rows)
                {
                    // Reset for each row, so a connection or link from the previous row cannot
                    // leak into this one.
                    Allacciamento All = null;
                    AllacciamentoArticolo AllArt = null;
                    // Progress advances before the try, so skipped and failing rows still move the
                    // bar.
                    ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, progressStep);
                    try
                    {
                        count++;
                        // RECUPERO L'ARTICOLO "PADRE" AL QUALE ASSOCIARE L'ALLACCIAMENTO
                        var code = dr.Field<string>("Codice").ToUpper();
                        // de.Articolo.Lista is searched with a case-sensitive Equals against the
                        // upper-cased code, so only list entries whose code is already upper case
                        // match there. The dictionary lookup below gives the case-insensitive
                        // fallback.
                        Articolo ArtPadre = de.Articolo.Lista.Where(a => a.Codice.Equals(code)).FirstOrDefault();
                        if (ArtPadre == null)
                        {
                            artsDB.TryGetValue(code, out ArtPadre);
                            if (ArtPadre == null)
                            {
                                // Rows whose article is unknown are skipped without a warning, and
                                // so are rows with an empty Fasi value below.
                                continue;
                            }
                        }
                        // DETERMINO IL TIPO DI ALLACCIAMENTO IN BASE ALLE FASI
                        List<string> tipirow = new List<string>();
                        // The phase text chooses one connection code, and the first digit test
                        // that succeeds wins. A text containing 1 gives ELE1; otherwise a text
                        // containing 2 gives ELE2; anything else gives ELE3. For example 3 gives
                        // ELE3, and 1/2 gives ELE1 because the test for 1 runs first.
                        if (!string.IsNullOrEmpty(dr.Field<string>("Fasi")))
                        {
                            if (dr.Field<string>("Fasi").Contains("1")) tipirow.Add("ELE1");
                            else if (dr.Field<string>("Fasi").Contains("2")) tipirow.Add("ELE2");
                            else tipirow.Add("ELE3");
                        }
                        else continue;

                        // tipirow holds exactly one code at this point; each code goes through
                        // property building, connection lookup and link update.
                        foreach (var tipo in tipirow)
                        {
                            // A null list means the code has no entry in de.Allacciamento.Lista,
                            // so this code is skipped without a warning.
                            List<ProprietaIstanzaAllacciamentoArticolo> Listaprop = GetListaProprietaAllacciamento2(dr, tipo);
                            if (Listaprop == null) continue;

                            // INDIVIDUO ALLACCIAMENTO CORRISPONDENTE AL TIPO
                            All = de.Allacciamento
                                .Lista
                                .Where(a => a.Codice.Equals(tipo)).FirstOrDefault();
                            // INDIVIDUO L'ALLACCIAMENTO-ARTICOLO PER VERIFICARNE L'ESISTENZA SUL DATABASE
                            if (All == null)
                            {
                                // Same two-step lookup as for the article: de.Allacciamento.Lista
                                // first, then the stored connections by exact code. A code found
                                // in neither is skipped silently.
                                accsDB.TryGetValue(tipo, out All);
                                if (All == null)
                                {
                                    continue;
                                }
                            }
                            // Loads the stored link between this article and connection,
                            // untracked, together with its property instances and their property,
                            // descriptions, languages, unit and string value.
                            // GetModificaProprietaAllacciamentoArticolo then compares every
                            // instance.
                            AllArt = db.AllacciamentoArticolo
                                .Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni.Select(d => d.Lingua)))
                                .Include(r => r.Proprieta.Select(a => a.Proprieta.Um))
                                .Include(r => r.Proprieta.Select(a => a.StrValue))
                                .Include(a => a.Allacciamento).Include(a => a.Articolo)
                                .AsNoTracking()
                                .Where(b => b.Articolo.Id == ArtPadre.Id && b.Allacciamento.Id == All.Id).FirstOrDefault();

                            // Set by the property merge or a status change; only then is an
                            // existing link re-added.
                            var imposta = false;
                            // NEL CASO NON ESISTESSE IL RECORD NEL DATABASE LO SI CREA, ALTRIMENTI LO SI AGGIORNA
                            if (AllArt == null)
                            {
                                // A new link gets every freshly built property instance. Each
                                // instance is pointed back at the link and added with the brand
                                // version, and then the link itself is added to
                                // de.AllacciamentoArticolo.Lista.
                                AllArt = new AllacciamentoArticolo
                                {
                                    Allacciamento = All,
                                    Articolo = ArtPadre,
                                    Id = Guid.NewGuid()
                                };
                                foreach (ProprietaIstanzaAllacciamentoArticolo prop in Listaprop)
                                {
                                    prop.AllacciamentoArticolo = AllArt;
                                    prop.LastUpdateVersion = br.LastUpdateVersion;
                                    de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(prop);
                                }
                                AllArt.Proprieta = Listaprop;
                                AllArt.LastUpdateVersion = br.LastUpdateVersion;
                                de.AllacciamentoArticolo.Lista.Add(AllArt);
                            }
                            else
                            {
                                // For an existing link the property merge runs first, and its
                                // result is ORed with the status test. The link is reactivated in
                                // memory but re-added only when either one reports a change.
                                imposta |= GetModificaProprietaAllacciamentoArticolo(AllArt, Listaprop, br);
                                imposta |= AllArt.Stato != Stato.Attivo;
                                AllArt.Stato = Stato.Attivo;
                                if (imposta)
                                {
                                    AllArt.LastUpdateVersion = br.LastUpdateVersion;
                                    de.AllacciamentoArticolo.Lista.Add(AllArt);
                                }
                            }
                        }
                    }
                    catch (Exception exErr)
                    {
                        // Row failures are logged with their row number to both variants, the
                        // thread one only when a thread id exists, and counted as warnings.
                        if (ThreadID.HasValue)
                            _ = new DataExchangeWriteLog(ThreadID)
                            {
                                ProcessName = "Import products connections",
                                ErrorID = 6031,
                                RowNumber = count,
                                ErrorMessage = exErr.Message
                            }.WriteToLog();
                        _ = new DataExchangeWriteLog()
                        {
                            ProcessName = "Import products connections",
                            ErrorID = 6031,
                            RowNumber = count,
                            ErrorMessage = exErr.Message
                        }.WriteToLog();
                        warnings++;
                    }
                }
            }

            if (ThreadID.HasValue)
                _ = new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 20000,
                    ProcessName = "CreateConnectionTable",
                    ErrorMessage = "****** END ******"
                }.WriteToLog();
            _ = new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = "CreateConnectionTable",
                ErrorMessage = "****** END ******"
            }.WriteToLog();

            // 1 when any row failed, otherwise 0. Skipped rows do not count.
            retError = (warnings > 0 ? 1 : 0);
            return retError;
        }

        /// <summary>
        /// Builds unsaved property instances for one connection code from one table row. The
        /// instances are not yet linked to any article link; the caller attaches them or merges
        /// them into a stored link.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> GetListaProprietaAllacciamento2(DataRow dr, string tipo)
        {
            // Returns null when the code has no entry in de.Allacciamento.Lista, which tells the
            // caller to skip the code.
            Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice == tipo).FirstOrDefault();
            if (All == null)
                return null;
            List<ProprietaIstanzaAllacciamentoArticolo> Listaprop = new List<ProprietaIstanzaAllacciamentoArticolo>();
            try
            {
                // Candidate properties are those whose TipoAllacciamento matches the connection's
                // type; entries without a type are ignored.
                var proprietas = de.ProprietaTipoAllacciamento.Lista.Where(pt => pt.TipoAllacciamento != null && pt.TipoAllacciamento.Id == All.Type.Id);
                if (proprietas != null && proprietas.Count() > 0)
                {
                    foreach (var pta in proprietas.ToList())
                    {
                        // Each linked property must also exist in de.Proprieta.Lista. A missing
                        // one throws, which ends the loop; the catch below logs the failure, and
                        // the list built so far is returned.
                        Proprieta prop = de.Proprieta.Lista.Where(p => p.Id == pta.Proprieta.Id).FirstOrDefault();
                        if (prop == null)
                            throw new Exception(string.Format("Error find prop with Id = '{0}'", pta.Proprieta.Id));

                        // A property with an empty internal name gets no instance.
                        if (prop.InternalName == "")
                            continue; // Caso N.I. (Non Integrata)

                        // Each property fills at most one of the two values. Electrical current,
                        // frequency, phase and voltage become localised strings through
                        // AddValoreLocalizzato, and power becomes a double. The switch matches the
                        // upper-cased internal name, so its casing in the data does not matter.
                        double? Dvalue = null;
                        ValoreLocalizzato VLvalue = null;
                        // valorizzazione del valore della proprietà dell'allacciamento
                        switch (prop.InternalName.ToUpper())
                        {
                            case "ELECTRICAL_CURRENT":
                                // The code test holds for every code the connection import builds,
                                // since it only produces ELE1, ELE2 and ELE3.
                                if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS")
                                    VLvalue = AddValoreLocalizzato(dr.Field<string>("Ampere"));
                                break;
                            case "FREQUENCY":
                                if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS")
                                    VLvalue = AddValoreLocalizzato(dr.Field<string>("Frequenza"));
                                break;
                            case "PHASE":
                                if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS")
                                    VLvalue = AddValoreLocalizzato(dr.Field<string>("Fasi"));
                                break;
                            // Power uses the same rule as the article import: when StringToDouble
                            // returns 3000 for the Watt cell, the value is 3.
                            case "POWER":
                                if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS")
                                    Dvalue = StringToDouble(dr.Field<string>("Watt")) / 1000;
                                break;
                            case "VOLTAGE":
                                if (tipo == "ELE1" || tipo == "ELE2" || tipo == "ELE3" || tipo == "FMS")
                                    VLvalue = AddValoreLocalizzato(dr.Field<string>("Volt"));
                                break;
                            // Properties with any other internal name get no instance; continue
                            // moves to the next linked property.
                            default:
                                continue;
                        }
                        // Aggiunta delle proprietà dell'allacciamento
                        Listaprop.Add(new ProprietaIstanzaAllacciamentoArticolo
                        {
                            ValueType = prop.ValueType,
                            DblValue = Dvalue,
                            IntValue = null,
                            DateValue = null,
                            Proprieta = prop,
                            StrValue = VLvalue,
                            AllacciamentoArticolo = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }
            }
            catch (Exception er)
            {
                // A failure is logged once, without the thread id, with the row's sIntCode value
                // appended. The instances built before it are still returned, so the caller goes
                // on with a partial list instead of skipping the code.
                _ = new DataExchangeWriteLog()
                {
                    ProcessName = "CreaateConnectionTable - Proprieta",
                    ErrorID = 6032,
                    RowNumber = 0,
                    ErrorMessage = er.Message + "Codice " + dr.Field<string>("sIntCode")
                }.WriteToLog();
            }
            return Listaprop;
        }

        /// <summary>
        /// Merges freshly built instances into an existing link's stored instances and returns true
        /// when anything was added to de.ProprietaIstanzaAllacciamentoArticolo.Lista. Stored
        /// instances are updated in place or marked deleted; new ones are added only when they
        /// carry a value.
        /// </summary>
        private bool GetModificaProprietaAllacciamentoArticolo(AllacciamentoArticolo AllArt, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, Brand br)
        {
            // The stored collection loaded with the link is edited directly. Nothing is removed
            // from it; a property that disappeared only changes status.
            var ListapropDaModificare = AllArt.Proprieta;
            bool imposta = false;
            // Per ogni proprietà dell'allacciamento dell'articolo in essere calcolo se cancellata, modificata o invariata
            foreach (ProprietaIstanzaAllacciamentoArticolo item in ListapropDaModificare)
            {
                // A stored instance whose property Id is absent from the new list is marked
                // Cancellato and stamped with the brand version.
                if (!listaProprieta.Select(a => a.Proprieta.Id).Contains(item.Proprieta.Id)) // cancellato
                {
                    imposta |= item.Status != Stato.Cancellato;
                    item.Status = Stato.Cancellato;
                    item.LastUpdateVersion = br.LastUpdateVersion;
                    if (imposta) de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(item);
                }
                else // proprietà valida
                {
                    foreach (ProprietaIstanzaAllacciamentoArticolo newItem in listaProprieta)
                    {
                        // Stored and new instances are paired by the property's internal name,
                        // compared ordinally.
                        if (item.Proprieta.InternalName.Equals(newItem.Proprieta.InternalName))
                        {
                            // Modifica delle proprietà dell'allacciamento
                            bool impostaPrima = imposta;
                            // The running flag is saved and cleared, so this instance is re-added
                            // only for its own differences. The saved value is ORed back
                            // afterwards, so the method still reports earlier changes.
                            imposta = false;
                            imposta |= item.ValueType != newItem.ValueType;
                            item.ValueType = newItem.ValueType;
                            // Only the value slot matching the value type is compared and copied;
                            // the other slots keep what they held.
                            if (item.ValueType == ValueTypes.TypeDouble)
                            {
                                imposta |= item.DblValue != newItem.DblValue;
                                item.DblValue = newItem.DblValue;
                            }
                            else if (item.ValueType == ValueTypes.TypeInt)
                            {
                                imposta |= item.IntValue != newItem.IntValue;
                                item.IntValue = newItem.IntValue;
                            }
                            else if (item.ValueType == ValueTypes.TypeDate)
                            {
                                {
                                    imposta |= item.DateValue != newItem.DateValue;
                                    item.DateValue = newItem.DateValue;
                                }
                            }
                            else if (item.ValueType == ValueTypes.TypeString)
                            {
                                // A string value counts as changed when a stored null meets a new
                                // value, or when the stored base description is present and
                                // differs from the new one. Example: stored 230 against new 400 is
                                // a change. A stored value whose DescrizioneBase is null never
                                // counts, because ?. gives null and null == false is false.
                                imposta |= item.StrValue == null && newItem.StrValue != null || (item.StrValue != null && item.StrValue.DescrizioneBase?.Equals(newItem.StrValue.DescrizioneBase) == false);
                                item.StrValue = newItem.StrValue;
                            }

                            imposta |= item.Status != Stato.Attivo;
                            item.Status = Stato.Attivo;
                            // Since the pairing is by internal name, the property reference is
                            // also compared by Id and then replaced with the new one.
                            imposta |= item.Proprieta.Id != newItem.Proprieta.Id;
                            item.Proprieta = newItem.Proprieta;
                            if (imposta)
                            {
                                item.LastUpdateVersion = br.LastUpdateVersion;
                                de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(item);
                            }
                            imposta |= impostaPrima;
                        }
                    }
                }
            }

            // Per ogni proprietà dell'allacciamento dell'articolo nuovo calcolo se è nuova
            foreach (ProprietaIstanzaAllacciamentoArticolo newItem in listaProprieta)
            {
                // New instances whose property Id is not yet stored are added with the brand
                // version, except those with no value for their value type, which are dropped
                // without setting the flag.
                if (!ListapropDaModificare.Select(a => a.Proprieta.Id).Contains(newItem.Proprieta.Id))
                {
                    if (newItem.ValueType == ValueTypes.TypeDouble && !newItem.DblValue.HasValue
                        || newItem.ValueType == ValueTypes.TypeInt && !newItem.IntValue.HasValue
                        || newItem.ValueType == ValueTypes.TypeDate && !newItem.DateValue.HasValue
                        || ((newItem.ValueType == ValueTypes.TypeString) && (newItem.StrValue == null)))
                        continue;
                    imposta = true;
                    if (imposta)
                    {
                        newItem.LastUpdateVersion = br.LastUpdateVersion;
                        de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(newItem);
                    }
                }
            }
            // True when a deletion, an update or an addition was added to the list during this
            // merge.
            return imposta;
        }

        /// <summary>
        /// Crea e riempie le tabelle NavigazioneTestata e Navigazione
        /// </summary>
        internal int CreateNavigationList(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            // Collects failures from the whole recursive build through ref; any nonzero count
            // makes the result 2.
            var warnings = 0;
            try
            {
                // A null brand or context writes the START, error and END triple to both log
                // variants and returns 2.
                if (brand == null || db == null)
                {
                    _ = new DataExchangeWriteLog(ThreadID)
                    {
                        ErrorID = 2000,
                        ProcessName = "CreateNavigationTable",
                        ErrorMessage = "****** START ******",
                        parameters = $"{(brand?.Descrizione == null ? "NULL" : brand.Descrizione)}"
                    }.WriteToLog();
                    _ = new DataExchangeWriteLog(ThreadID)
                    {
                        ProcessName = "CreateNavigationTable",
                        ErrorID = 5164,
                        ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString()
                    }.WriteToLog();
                    _ = new DataExchangeWriteLog(ThreadID)
                    {
                        ErrorID = 20000,
                        ProcessName = "CreateNavigationTable",
                        ErrorMessage = "****** END ******"
                    }.WriteToLog();
                    _ = new DataExchangeWriteLog()
                    {
                        ErrorID = 2000,
                        ProcessName = "CreateNavigationTable",
                        ErrorMessage = "****** START ******",
                        parameters = $"{(brand?.Descrizione == null ? "NULL" : brand.Descrizione)}"
                    }.WriteToLog();
                    _ = new DataExchangeWriteLog
                    {
                        ProcessName = "CreateNavigationTable",
                        ErrorID = 5164,
                        ErrorMessage = "Brand is null: " + (brand == null).ToString() + "IQuoteContext is null" + (db == null).ToString()
                    }.WriteToLog();
                    _ = new DataExchangeWriteLog()
                    {
                        ErrorID = 20000,
                        ProcessName = "CreateNavigationTable",
                        ErrorMessage = "****** END ******"
                    }.WriteToLog();

                    return (2);
                }

                string Padre = "";
                if (brand.Parent != null) Padre = brand.Parent.Descrizione;
                // The brand's navigation header is reused when stored, otherwise created. Either
                // way it is added to de.NavigazioneTestata.Lista in every run with the current
                // brand version.
                NavigazioneTestata NT = db.NavigazioniTestate.Include(n => n.Brand).Where(n => n.Brand.Id == brand.Id).AsNoTracking().FirstOrDefault();
                if (NT == null)
                    NT = new NavigazioneTestata
                    {
                        Id = Guid.NewGuid(),
                        Brand = brand,
                        LastUpdateVersion = brand.LastUpdateVersion
                    };
                NT.LastUpdateVersion = brand.LastUpdateVersion;
                de.NavigazioneTestata.Lista.Add(NT);

                // Top-level groups come from Level1, sorted ascending, with blank keys dropped and
                // the order then reversed. Each branch is linked to the one built before it, so
                // keys A, B, C are built as C, B, A, giving A.Next = B and B.Next = C.
                var Primo = products.AsEnumerable().GroupBy(a => a.Field<string>("Level1")).OrderBy(a => a.Key).ToList();
                Primo.RemoveAll(a => string.IsNullOrWhiteSpace(a.Key)); // successivamenre vanno gestiti come "others"
                Primo.Reverse();
                // Leaf lookup for the navigation: this brand's articles of type Articolo by exact
                // code. A duplicate code makes ToDictionary throw and ends in the catch below.
                IDictionary<string, Articolo> artsDB = db.Articoli.Include(a => a.RifBrand)
                   .Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo)
                   .Distinct()
                   .AsNoTracking()
                   .ToDictionary(a => a.Codice, a => a);

                // Starts the recursion at level 1 with no parent and no next node; a null brand
                // version is passed as 0.
                CreaStrutturaNavigazione(Primo, products, de, NT, db, brand.LastUpdateVersion.GetValueOrDefault(), artsDB, 1, null, null, ref warnings, ThreadID);
            }
            catch (Exception e)
            {
                // Any failure outside the recursion, including the header or dictionary queries,
                // counts one warning and is logged to both variants.
                warnings++;
                if (ThreadID.HasValue)
                    _ = new DataExchangeWriteLog(ThreadID)
                    {
                        ProcessName = "Create navigation tree",
                        ErrorID = 5181,
                        ErrorMessage = e.Message
                    }.WriteToLog();
                _ = new DataExchangeWriteLog()
                {
                    ProcessName = "Create navigation tree",
                    ErrorID = 5181,
                    ErrorMessage = e.Message
                }.WriteToLog();
            }

            if (ThreadID.HasValue)
                _ = new DataExchangeWriteLog(ThreadID)
                {
                    ErrorID = 20000,
                    ProcessName = "CreateNavigationTable",
                    ErrorMessage = "****** END ******"
                }.WriteToLog();
            _ = new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = "CreateNavigationTable",
                ErrorMessage = "****** END ******"
            }.WriteToLog();

            // 2 when any warning was counted anywhere in the build, otherwise 0.
            return (warnings > 0 ? 2 : warnings);
        }

        /// <summary>
        /// Builds one level of the tree and recurses down to level 3. For each group it creates a
        /// branch node linked to the previously built sibling and chains the group's direct
        /// articles under that node. It then builds the sub-groups with the branch as parent and
        /// the head of the article chain as their Next, so in the sibling chain sub-branches come
        /// before the articles.
        /// </summary>
        private void CreaStrutturaNavigazione(List<IGrouping<string, DataRow>> Levels, DataTable products, DataExchange de, NavigazioneTestata nt, IQuoteContext db, int versione,
            IDictionary<string, Articolo> artsDB, int livello, Navigazione Parent, Navigazione Next, ref int warnings, Guid? ThreadId)
        {
            try
            {
                // Carries the previously built sibling from one group to the next, starting from
                // the Next passed in by the caller.
                var next = Next;
                foreach (IGrouping<string, DataRow> level in Levels)
                {
                    // AddRamo returns null when a node with this parent and next already exists in
                    // de.Navigazione.Lista, or when it fails. In that case nothing is added, and
                    // the following sibling gets null as its Next.
                    next = AddRamo(Parent, next, nt, level.FirstOrDefault(), versione, db, livello, ref warnings);
                    if (next != null) de.Navigazione.Lista.Add(next);

                    List<DataRow> Articoli = null;
                    // Below level 3, a node directly holds only the rows that have no deeper
                    // level. At level 3 it holds every row of the group. Quotes in the key are
                    // doubled for the DataTable.Select filter.
                    if (livello < 3)
                        Articoli = products.Select(string.Format("Level{0} = '{1}' AND (Level{2} = '' OR Level{2} IS NULL)", livello, level.Key.Replace("'", "''"), livello + 1)).ToList();
                    else
                        Articoli = level.ToList();
                    // Reversed because InsertNavigationArticles links each new node to the one
                    // before it. Reversing makes the returned head the first row in table order.
                    Articoli.Reverse();

                    Navigazione Firstnav = null;
                    // Articles hang under the branch node just built. Firstnav is the head of
                    // their chain, or null when the branch has no direct articles.
                    Firstnav = InsertNavigationArticles(Articoli, artsDB, de, next, versione, nt, ref warnings);

                    if (livello < 3)
                    {
                        // Narrows the table to this group's rows, with quotes doubled as above,
                        // and uses it as the table of the deeper call.
                        DataTable childs = products.Select(string.Format("Level{0} = '{1}'", livello, level.Key.Replace("'", "''"))).CopyToDataTable();

                        // Raised for the sub-groups and lowered after the call, so the next
                        // sibling at this level sees the original level number.
                        livello++;
                        List<IGrouping<string, DataRow>> subLevels = level.GroupBy(a => a.Field<string>(string.Format("Level{0}", livello))).OrderBy(a => a.Key).ToList();
                        subLevels.RemoveAll(a => string.IsNullOrWhiteSpace(a.Key)); // successivamenre vanno gestiti come "others"
                        if (subLevels.Count() > 0)
                        {
                            subLevels.Reverse();
                            // The branch just built becomes the parent of the sub-branches, and
                            // the head of its article chain becomes the Next of the last
                            // sub-branch in order.
                            CreaStrutturaNavigazione(subLevels, childs, de, nt, db, versione, artsDB, livello, next/*la Navigazione diventa la padre dei prossimi record*/, Firstnav, ref warnings, ThreadId);
                        }
                        livello--;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops the remaining groups of this level; it is counted and logged.
                // The caller one level up then continues with its own next group.
                warnings++;
                if (ThreadId.HasValue)
                    _ = new DataExchangeWriteLog(ThreadId)
                    {
                        ProcessName = "Create navigation tree",
                        ErrorID = 5166,
                        ErrorMessage = e.Message
                    }.WriteToLog();
                _ = new DataExchangeWriteLog
                {
                    ProcessName = "Create navigation tree",
                    ErrorID = 5166,
                    ErrorMessage = e.Message
                }.WriteToLog();
            }
        }

        /// <summary>
        /// Creates the branch node for one group. The node is backed by a new section article whose
        /// Italian description comes from the group's first row.
        /// </summary>
        private Navigazione AddRamo(Navigazione padre, Navigazione next, NavigazioneTestata nt, DataRow Ramo, int Versione, IQuoteContext db, int livello, ref int warnings)
        {
            Navigazione retval = null;

            try
            {
                // An existing node is matched only by parent and next, comparing Ids and treating
                // two nulls as equal; the group key plays no part. When one is found, retval stays
                // null.
                Navigazione Nav = de.Navigazione.Lista.Where(a => ((a.Parent == null && padre == null) || (a.Parent != null && padre != null && a.Parent.Id == padre.Id))
                    && ((a.Next == null && next == null) || (a.Next != null && next != null && a.Next.Id == next.Id))).FirstOrDefault();
                //Aggiunta del Ramo: nodo per il database e navigazione
                if (Nav == null)
                {
                    // The section article has no code and is added to de.Articolo.Lista at once,
                    // with its brand taken from de.Brand and the given version.
                    var Navigabile = new Articolo
                    {
                        Id = Guid.NewGuid(),
                        Type = TipoArticolo.Sezione,
                        RifBrand = de.Brand,
                        LastUpdateVersion = Versione
                    };
                    de.Articolo.Lista.Add(Navigabile);
                    // The description text comes from that row's column for the current level, for
                    // example Level2Desc at level 2.
                    CreateBranchDescription(Ramo, Navigabile, Versione, livello, ref warnings);

                    // The node is only returned, not added; the caller adds it to
                    // de.Navigazione.Lista.
                    retval = new Navigazione
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = Navigabile,
                        Parent = padre,
                        Next = next
                    };
                }
            }
            catch (Exception e)
            {
                // A failure is counted and logged with the row's three level values, and null is
                // returned, so the caller adds no node.
                warnings++;
                _ = new DataExchangeWriteLog()
                {
                    ProcessName = "AddRamo",
                    ErrorMessage = string.Format("{0}-{1}-{2}  {3}",
                        Ramo.Field<string>("Level1"),
                        Ramo.Field<string>("Level2"),
                        Ramo.Field<string>("Level3"),
                        e.Message)
                }.WriteToLog();
                retval = null;
            }
            return retval;
        }

        /// <summary>
        /// Adds one Italian description for a section article, using the article's version.
        /// </summary>
        private void CreateBranchDescription(DataRow Ramo, Articolo art, int versione, int livello, ref int warnings)
        {
            try
            {
                // The Italian language is taken from de.Lingua.Lista by the code it-IT. When it is
                // absent, RifLanguage is null.
                Lingua IT = de.Lingua.Lista.FirstOrDefault(l => l.DescrizioneBreve == "it-IT");
                string desc = string.Format("Level{0}Desc", livello);
                var itemIT = new ArticoloDescrizione
                {
                    DescrizBreve = Ramo.Field<string>(desc),
                    Status = art.Status,
                    Dataupdate = DateTime.UtcNow,
                    RifLanguage = IT,
                    RifArticolo = art,
                    Id = Guid.NewGuid()
                };

                itemIT.LastUpdateVersion = art.LastUpdateVersion;
                // An empty description is not added. A null one makes Equals throw; the catch logs
                // it and counts a warning.
                if (itemIT.DescrizBreve.Equals(""))
                {
                }
                else de.ArticoloDescrizione.Lista.Add(itemIT);
            }
            catch (Exception e)
            {
                _ = new DataExchangeWriteLog()
                {
                    ProcessName = "CreateBranchDescription",
                    ErrorMessage = e.Message,
                    ErrorID = 5167
                }.WriteToLog();
                warnings++;
            }
        }

        /// <summary>
        /// Builds a chain of leaf nodes under Parent, one per row, and adds each node to
        /// de.Navigazione.Lista. It returns the last node created, which is the head of the chain;
        /// with no rows it returns null.
        /// </summary>
        private Navigazione InsertNavigationArticles(List<DataRow> Articoli, IDictionary<string, Articolo> artsDB, DataExchange de, Navigazione Parent, int Versione, NavigazioneTestata nt, ref int warnings)
        {
            Navigazione retNav = null;
            try
            {
                // Codes longer than 50 characters are cut before the lookup, so a 55-character
                // code is looked up by its first 50.
                foreach (DataRow Art in Articoli)
                {
                    //Ricerca dell'articolo nel databse e individuazione del suo id
                    string codice = Art.Field<string>("Codice").Length > 50 ? Art.Field<string>("Codice").Substring(0, 50) : Art.Field<string>("Codice");
                    Articolo r = null;
                    // A code not found leaves r null, and the node is still created and added with
                    // no article.
                    artsDB.TryGetValue(codice, out r);
                    //inserimento della navigazione
                    retNav = new Navigazione
                    {
                        Id = Guid.NewGuid(),
                        RadiceNavigazione = nt,
                        Articolo = r,
                        Parent = Parent,
                        Next = retNav
                    };
                    // Each node's Next is the node created before it. Rows C, B, A give B.Next = C
                    // and A.Next = B, and A is returned.
                    de.Navigazione.Lista.Add(retNav);
                }
            }
            catch (Exception e)
            {
                // An exception ends the loop. Nodes added before it remain, and the last of them
                // is returned.
                _ = new DataExchangeWriteLog() { ProcessName = "InsertNavigationArticles", RowNumber = -1, ErrorMessage = e.Message, ErrorID = 5168 }.WriteToLog();
                warnings++;
            }
            return retNav;
        }

        /// <summary>
        /// Crea e riempie le tabelle Listino e PrezziListino e le scrive nei file del listino
        /// </summary>
        internal int CreatePriceListList(System.Data.DataTable prices, IQuoteContext db, Brand brand, Guid? ThreadID, ref List<string> Listini)
        {
            // Raised by the outer catch, but the method returns 0 in every path, so failures show
            // only in the log.
            int NumberOfErrors = 0;
            try
            {
                string Padre = "";
                if (brand.Parent != null) Padre = brand.Parent.Descrizione;
                List<string> codiciArticolo = new List<string>();
                if (brand == null)
                {
                    _ = new DataExchangeWriteLog()
                    {
                        ProcessName = "SearchBrand",
                        RowNumber = -1,
                        ErrorMessage = string.Format("No brand found with name: {0}", brand.Descrizione)
                    }.WriteToLog();
                    _ = new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }

                NavigazioneTestata nav = db.NavigazioniTestate.AsNoTracking().Where(n => n.Brand.Id == brand.Id).FirstOrDefault();
                // A missing navigation header is logged and an END session line is written.
                // Processing still continues, and a new price list gets a null Albero.
                if (nav == null)
                {
                    _ = new DataExchangeWriteLog()
                    {
                        ProcessName = "SearchNavigazione",
                        RowNumber = -1,
                        ErrorMessage = string.Format("No Navigation found with BrandID: {0}", brand.Id)
                    }.WriteToLog();
                    _ = new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }

                // All of the brand's articles, of every type, are loaded once and searched by
                // exact code for each row of each list.
                List<Articolo> Articoli = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id).AsNoTracking().ToList();
                // Two price lists are built from the same rows. The EURO list takes prices from
                // the Listino Euro (EUR) column, and the ZERO list sets every price to 0.
                List<string> liniziSolari = new List<string>() { "ALTEZA EURO Price List", "ALTEZA ZERO Price List" };
                foreach (var listino in liniziSolari)
                {
                    // de is replaced with a new PriceList instance for each list, so each list's
                    // entities and file start from a fresh instance rather than the previous
                    // list's.
                    de = new DataExchange(DataExchangeType.PriceList);
                    string ValutaSigla = "EUR";
                    Valuta v = db.Valute.AsNoTracking().Where(n => n.Sigla == ValutaSigla).FirstOrDefault();
                    // A missing EUR currency is logged the same way, and the list keeps a null
                    // Valuta.
                    if (v == null)
                    {
                        _ = new DataExchangeWriteLog()
                        {
                            ProcessName = "SearchValuta",
                            RowNumber = -1,
                            ErrorMessage = string.Format("No Valuta found with name: {0}", ValutaSigla)
                        }.WriteToLog();
                        _ = new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                    }

                    // The stored list is matched by its description and brand Id.
                    Listino lis = db.Listini.AsNoTracking().Where(l => l.Descrizione == listino && l.RifIdBrand.Id == brand.Id).FirstOrDefault();
                    bool imposta = false;
                    if (lis == null)
                    {
                        lis = new Listino
                        {
                            Id = Guid.NewGuid(),
                            Albero = nav,
                            Descrizione = listino,
                            RifIdBrand = brand,
                            TipoListino = TipoListino.Prezzo,
                            DataValidita = null,
                            Valuta = v,
                            Dataupdate = DateTime.UtcNow,
                            Status = Stato.Attivo,
                            LastUpdateVersion = brand.LastUpdateVersion
                        };
                        de.Listino.Lista.Add(lis);
                    }
                    else
                    {
                        // Changes to tree, list type, validity date or currency flag the list.
                        // Brand, update date and status are rewritten without affecting the flag.
                        imposta |= lis.Albero != nav;
                        lis.Albero = nav;
                        imposta |= lis.TipoListino != TipoListino.Prezzo;
                        lis.TipoListino = TipoListino.Prezzo;
                        lis.RifIdBrand = brand;
                        imposta |= lis.DataValidita != null;
                        lis.DataValidita = null;
                        imposta |= lis.Valuta != v;
                        lis.Valuta = v;
                        lis.Dataupdate = DateTime.UtcNow;
                        lis.Status = Stato.Attivo;
                        if (imposta)
                        {
                            lis.LastUpdateVersion = brand.LastUpdateVersion;
                            de.Listino.Lista.Add(lis);
                        }
                    }

                    // CICLO SUI PREZZI DA AGGIORNARE O AGGIUNGERE
                    var count = 0;
                    Articolo ArtPadre = null, padre = null;
                    // Records every price written or confirmed for this list, new or existing, for
                    // the deletion pass after the loop.
                    List<PrezzoListino> ListiniCaricati = new List<PrezzoListino>();

                    foreach (DataRow row in prices.Rows)
                    {
                        try
                        {
                            count++;
                            string CodiceArticolo = row.Field<string>("Codice");
                            ArtPadre = Articoli.Where(a => a.Codice == CodiceArticolo).FirstOrDefault();
                            if (ArtPadre == null)
                            {
                                // Rows whose code matches no article of the brand are skipped
                                // without logging.
                                continue;
                            }

                            if (padre != null && padre != ArtPadre)
                                padre = ArtPadre;
                            if (padre == null)
                                padre = ArtPadre;
                            imposta = false;
                            // Only the first row for an article counts. Once a price for that
                            // article is in de.PrezzoListino.Lista, later rows with the same code
                            // are skipped.
                            if (de.PrezzoListino.Lista.Any(l => l.Articolo.Id == ArtPadre.Id))
                            {
                                continue;
                            }
                            // The stored price is looked up by article code and list Id,
                            // untracked.
                            PrezzoListino item = db.PrezziListini.Include(a => a.Articolo).Include(l => l.Listino)
                                .Where(p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id).AsNoTracking().FirstOrDefault();
                            if (item == null)
                            {
                                // For the EURO list, commas become dots before StringToDouble, so
                                // 1234,50 is passed as 1234.50. A null cell makes Replace throw,
                                // and the row is logged and skipped.
                                item = new PrezzoListino
                                {
                                    Articolo = ArtPadre,
                                    Listino = lis,
                                    Prezzo = listino == "ALTEZA EURO Price List" ? StringToDouble(row.Field<string>("Listino Euro (EUR)").Replace(',', '.')) : 0,
                                    Id = Guid.NewGuid()
                                };
                                ListiniCaricati.Add(item);
                                item.LastUpdateVersion = brand.LastUpdateVersion;
                                de.PrezzoListino.Lista.Add(item);
                            }
                            else
                            {
                                // Existing prices go through the same rule and are re-added only
                                // when the value differs. They are recorded in ListiniCaricati
                                // either way.
                                double TempPrice = listino == "ALTEZA EURO Price List" ? StringToDouble(row.Field<string>("Listino Euro (EUR)").Replace(',', '.')) : 0;
                                imposta |= item.Prezzo != TempPrice;
                                item.Prezzo = TempPrice;
                                ListiniCaricati.Add(item);
                                if (imposta)
                                {
                                    item.LastUpdateVersion = brand.LastUpdateVersion;
                                    de.PrezzoListino.Lista.Add(item);
                                }
                            }
                        }
                        catch (Exception exErr)
                        {
                            // Row failures are logged without an error id or thread id and do not
                            // count toward any result.
                            _ = new DataExchangeWriteLog()
                            {
                                ProcessName = "CreatePriceListTable",
                                RowNumber = count,
                                ErrorMessage = exErr.Message
                            }.WriteToLog();
                            continue;
                        }
                    }

                    // Every stored, not deleted price of this list that was not written or
                    // confirmed above is marked Cancellato. This includes prices of articles whose
                    // rows were skipped or failed.
                    IReadOnlyList<PrezzoListino> Listino_to_Delety = db.PrezziListini.Include(a => a.Articolo).Include(l => l.Listino).Where(a => a.Status != Stato.Cancellato && a.Listino.Id == lis.Id).AsNoTracking().ToList();

                    foreach (PrezzoListino item in Listino_to_Delety)
                    {
                        if (!ListiniCaricati.Select(a => a.Id).Contains(item.Id))
                        {
                            item.Status = Stato.Cancellato;
                            // Deleted prices take the list's version. For an existing unchanged
                            // list this is the version stored with the list, not the brand's
                            // current one.
                            item.LastUpdateVersion = lis.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(item);
                        }
                    }

                    // A file is written only when something was added for this list.
                    if (de.Listino.Lista.Count > 0 || de.PrezzoListino.Lista.Count > 0)
                    {
                        string paramdata;
                        string fileNameFormat = "{0}_{1}_{2}";
                        // The file name is the list Id, the previous version and the current
                        // version: for brand version 12 it is Id_11_12.
                        paramdata = string.Format(fileNameFormat,
                           lis.Id,
                           brand.LastUpdateVersion - 1,
                           brand.LastUpdateVersion);

                        // The full path is LibPath/Db/LibraryFolder/name.iql. The written path is
                        // also appended to Listini for the caller.
                        string filePathFormat = "{0}/Db/{1}/{2}.iql";
                        string percorsoFile = string.Format(filePathFormat,
                            IQuoteContext.LibPath,
                            brand.LibraryFolder,
                            paramdata);

                        de.WriteXml(percorsoFile, false, "", "", listino, null, null, false, null);
                        Listini.Add(percorsoFile);
                    }
                }
                _ = new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
            }
            catch (Exception e)
            {
                // Logged once without a thread id; the method still returns 0.
                _ = new DataExchangeWriteLog()
                {
                    ProcessName = "Import products connections",
                    ErrorID = 5163,
                    ErrorMessage = e.Message
                }.WriteToLog();
                NumberOfErrors++;
            }
            return 0;
        }

        /// <summary>
        /// Copies the brand's uploaded customer files into the library and prepares them for
        /// archiving and cleanup. Drawings, data sheets and pictures are each matched against the
        /// product table and copied when missing or changed. The changed files are passed to
        /// CreaFileZipStorico, and after every group CleanUpExchangeFiles receives the existing,
        /// checked and original file lists.
        /// </summary>
        internal void CheckFile(DataSet tables, Brand brand, Guid? ThreadID, IQuoteContext db)
        {
            string CartellaBase = IQuoteContext.LibPath;
            // Customer files come from CustomerData/LibraryFolder under the context's
            // PrivateAttachmentPath, searched recursively. A missing folder makes
            // Directory.GetFiles throw out of this method.
            string CartellaClienteSorgente = Path.Combine(db.PrivateAttachmentPath, "CustomerData", brand.LibraryFolder);
            List<string> ListaFileCustomer = Directory.GetFiles(CartellaClienteSorgente, "*.*", SearchOption.AllDirectories).ToList();
            ListaFileCustomer.RemoveAll(a => a.StartsWith("."));
            // Files are grouped by upper-cased extension, so .dwg and .DWG fall into one group.
            // Groups other than DWG, PDF and JPG copy nothing.
            var group = ListaFileCustomer.GroupBy(a => Path.GetExtension(a).ToUpper());
            var ListaFileEsistenti = "";
            var DaCancellare = new List<string>();
            var ListaFile = new List<string>();
            var ListaFiledaConvertire = new List<string>();
            // ListaFile is declared outside the loop and gathers the checked library paths of
            // every group. DaCancellare is replaced only when the library folder for the current
            // type can be listed.
            foreach (var item in group)
            {
                var ListaFileOriginali = new List<string>();
                ListaFiledaConvertire = new List<string>();

                switch (item.Key.ToUpper())
                {
                    case ".DWG":
                        // The existing library drawings are listed for CleanUpExchangeFiles. A
                        // missing folder is ignored, and DaCancellare keeps its previous value.
                        try
                        {
                            ListaFileEsistenti = Path.Combine(IQuoteContext.LibPath, "CadBlocks", brand.LibraryFolder.Replace('/', '\\'));
                            DaCancellare = Directory.GetFiles(ListaFileEsistenti, "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch
                        {
                        }
                        var Originalfolder = ("CadBlocks");

                        // The source sub-folder is taken from the group's first file: the customer
                        // folder and its separator are cut off, then the file name. With customer
                        // folder C:\Cust and file C:\Cust\Cad\K1.dwg this gives Cad.
                        var cadSourceFolder = item.ToList().First();
                        cadSourceFolder = cadSourceFolder.Substring(CartellaClienteSorgente.Length + 1);
                        cadSourceFolder = Path.GetDirectoryName(cadSourceFolder);

                        List<string> files = item.ToList().Distinct().ToList();

                        // Copies changed drawings and fills ListaFiledaConvertire with their -3D
                        // library copies. These are archived by CreaFileZipStorico under a name
                        // built from the UTC time in yyyyMMdd_HHmm form, and are then handed to
                        // the CAD block conversion call.
                        CheckCadBlockFiles(tables.Tables[0], files, ref ListaFile, Originalfolder, cadSourceFolder, brand, ref ListaFiledaConvertire, ref ListaFileOriginali, ThreadID);
                        CreaFileZipStorico(ListaFiledaConvertire, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_CadBlocks_" + brand.Descrizione);
                        SoldalinCadBlocksConversion(ListaFiledaConvertire);
                        break;

                    case ".PDF":
                        try
                        {
                            ListaFileEsistenti = Path.Combine(IQuoteContext.LibPath, "Technics", brand.LibraryFolder.Replace('/', '\\'));
                            DaCancellare = Directory.GetFiles(ListaFileEsistenti, "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch
                        {
                        }
                        var pdfSourceFolder = item.ToList().First();
                        pdfSourceFolder = pdfSourceFolder.Substring(CartellaClienteSorgente.Length + 1);
                        pdfSourceFolder = Path.GetDirectoryName(pdfSourceFolder);

                        var ListaFiledaControllare = item.ToList();
                        // Files whose name starts with ._ are dropped before the data sheet check.
                        ListaFiledaControllare.RemoveAll((a => Path.GetFileName(a).StartsWith("._")));
                        CheckTechnicsFile(tables.Tables[0], ListaFiledaControllare, ref ListaFile, "Technics", brand, ref ListaFiledaConvertire, ThreadID);

                        CreaFileZipStorico(ListaFiledaConvertire, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Technics_" + brand.Descrizione);
                        break;

                    case ".JPG":
                        try
                        {
                            ListaFileEsistenti = Path.Combine(IQuoteContext.LibPath, "Pictures", brand.LibraryFolder.Replace('/', '\\'));
                            DaCancellare = Directory.GetFiles(ListaFileEsistenti, "*.*", SearchOption.AllDirectories).ToList();
                        }
                        catch
                        {
                        }
                        var jpgSourceFolder = item.ToList().First();
                        jpgSourceFolder = jpgSourceFolder.Substring(CartellaClienteSorgente.Length + 1);
                        jpgSourceFolder = Path.GetDirectoryName(jpgSourceFolder);
                        jpgSourceFolder = Path.GetDirectoryName(jpgSourceFolder);
                        // A row holding only Jpeg2 = Logo.jpg is appended to the first table, so
                        // the brand logo is matched and copied like a product picture. The row
                        // stays in the caller's DataSet after this method returns.
                        DataRow newRow = tables.Tables[0].NewRow();
                        newRow["Jpeg2"] = "Logo.jpg";
                        tables.Tables[0].Rows.Add(newRow);
                        CheckPicturesFile(tables.Tables[0], item.ToList(), ref ListaFile, "Pictures", brand, ref ListaFiledaConvertire, ThreadID);
                        CreaFileZipStorico(ListaFiledaConvertire, DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + "_Pictures_" + brand.Descrizione);
                        break;

                    default:
                        break;
                }
                // Runs after every extension group, known or not, with the lists as they stand at
                // that point.
                CleanUpExchangeFiles(DaCancellare, ListaFile, ListaFileOriginali, ThreadID);
            }
        }

        /// <summary>
        /// Copies the drawings named in the Dwg column into the library under a -3D name, keeping a
        /// comparison copy of each original. It returns true when any drawing was copied or found
        /// changed.
        /// </summary>
        internal bool CheckCadBlockFiles(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string CartellaDestinazione, string CartellaOrigine, Brand brand, ref List<string> listaFiledaConvertire, ref List<string> listaFileOriginali, Guid? ThreadID)
        {
            bool retval = true;
            // This is integer division before the double conversion: for 3 files progressStep is 33, not
            // 33.33. With more than 100 files progressStep is 0.
            double progressStep = 100 / (listaFileCustomer.Count == 0 ? 1 : listaFileCustomer.Count);
            ThreadManagerController.SetThreadStato(ThreadID, "Moving CadBlock Files...");
            // Returned to the caller. Because retval is always true, it becomes true once any
            // drawing was copied or found changed.
            var modificato = false;
            foreach (DataRow dr in products.Rows)
            {
                string filename = dr.Field<string>("Dwg");
                if (string.IsNullOrEmpty(filename))
                    continue;
                // The customer file is matched by a case-insensitive substring of its full path,
                // so a Dwg value of A1.dwg also matches XA1.dwg; the first match wins.
                string FileCustomer = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(filename.ToUpper()));
                if (string.IsNullOrEmpty(FileCustomer) || string.IsNullOrEmpty(filename))
                    continue;
                // This first DestinationPath only serves to create the library folder; it is
                // overwritten below with the path of the kept original.
                string DestinationPath = Path.Combine(IQuoteContext.LibPath, CartellaDestinazione, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filename));
                Directory.CreateDirectory(Path.GetDirectoryName(DestinationPath));
                // flink is the library path under the customer file's own name, and flink3D is the
                // same name with -3D.dwg appended. For K10.DWG this gives K10-3D.dwg in the same
                // folder.
                string flink = Path.Combine(IQuoteContext.LibPath, CartellaDestinazione, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(FileCustomer));
                string flink3D = Path.Combine(Path.GetDirectoryName(flink), Path.GetFileNameWithoutExtension(flink) + "-3D.dwg");

                // The comparison copy of the original goes to "Originali" two directory levels
                // above LibPath. It is filed under the brand description when the parent brand is
                // "SYTAVIO SPA", and under LibraryFolder otherwise.
                if (brand.Parent != null && brand.Parent.Descrizione.ToUpper().Equals("SYTAVIO SPA"))
                    DestinationPath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), "Originali", CartellaOrigine, brand.Descrizione, Path.GetFileName(FileCustomer));
                else DestinationPath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(IQuoteContext.LibPath)), "Originali", CartellaOrigine, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(FileCustomer));

                // For LibPath D:\a\b\Lib the originals root is D:\a\Originali, and the folder
                // below it is created before any copy.
                Directory.CreateDirectory(Path.GetDirectoryName(DestinationPath));
                // Progress moves once for each product row that found a customer file.
                ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, progressStep);
                // Only customer files with a .dwg extension, compared ignoring case, and a
                // non-empty name are handled.
                if (Path.GetFileNameWithoutExtension(DestinationPath) != "" && Path.GetExtension(DestinationPath).Equals(".dwg", StringComparison.OrdinalIgnoreCase))
                {
                    // When BothFilesExist returns true for the kept original and the library path,
                    // the two are compared by MD5 hex digest, and only a differing customer file
                    // is copied.
                    if (BothFilesExist(DestinationPath, flink))
                    {
                        var info = new FileInfo(DestinationPath);
                        listaFileControllati.Add(flink);
                        listaFileOriginali.Add(DestinationPath);
                        try
                        {
                            string md5Copy, md5Orig;
                            using (var md5 = MD5.Create())
                            {
                                using (var stream = File.OpenRead(info.FullName))
                                {
                                    byte[] hash;
                                    hash = md5.ComputeHash(stream);
                                    md5Orig = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }
                            info = new FileInfo(FileCustomer);
                            using (var md5 = MD5.Create())
                            {
                                using (var stream = File.OpenRead(info.FullName))
                                {
                                    byte[] hash;
                                    hash = md5.ComputeHash(stream);
                                    md5Copy = BitConverter.ToString(hash).Replace("-", "");
                                }
                            }
                            // On a difference the customer file overwrites both the -3D library
                            // copy and the kept original. This happens once per -3D path, even if
                            // several rows point to the same file.
                            if (!md5Copy.Equals(md5Orig))
                            {
                                if (!listaFiledaConvertire.Contains(flink3D))
                                {
                                    listaFiledaConvertire.Add(flink3D);
                                    File.Copy(FileCustomer, flink3D, true);
                                    File.Copy(FileCustomer, DestinationPath, true);
                                }

                                modificato |= retval;
                            }
                        }
                        catch (Exception erre)
                        {
                            if (ThreadID.HasValue)
                                _ = new DataExchangeWriteLog(ThreadID)
                                {
                                    ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione,
                                    ErrorID = 6039,
                                    ErrorMessage = erre.Message
                                }.WriteToLog();
                            _ = new DataExchangeWriteLog()
                            {
                                ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione,
                                ErrorID = 6039,
                                ErrorMessage = erre.Message
                            }.WriteToLog();
                        }
                    }
                    else
                    {
                        // Otherwise the drawing is copied unconditionally to the original and -3D
                        // paths and queued for conversion, unless that -3D path is already queued.
                        try
                        {
                            listaFileControllati.Add(flink);
                            if (!listaFiledaConvertire.Contains(flink3D))
                            {
                                listaFiledaConvertire.Add(flink3D);
                                listaFileOriginali.Add(DestinationPath);
                                File.Copy(FileCustomer, DestinationPath, true);
                                File.Copy(FileCustomer, flink3D, true);
                            }
                            modificato |= retval;
                        }
                        catch (Exception erre)
                        {
                            if (ThreadID.HasValue)
                                _ = new DataExchangeWriteLog(ThreadID)
                                {
                                    ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione,
                                    ErrorID = 6040,
                                    ErrorMessage = erre.Message
                                }.WriteToLog();
                            _ = new DataExchangeWriteLog()
                            {
                                ProcessName = "Error on check cadblocks file for brand: " + brand.Descrizione,
                                ErrorID = 6040,
                                ErrorMessage = erre.Message
                            }.WriteToLog();
                        }
                    }
                }
            }
            return modificato;
        }

        /// <summary>
        /// Copies the product pictures named in Jpeg2 into Pictures/LibraryFolder when they are
        /// missing or differ from the customer file.
        /// </summary>
        private void CheckPicturesFile(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool retval = true;
            foreach (DataRow dr in products.Rows)
            {
                string filename = dr.Field<string>("Jpeg2");
                // The customer file must have exactly the row's file name, compared ignoring case;
                // there is no substring match as in the CAD check.
                string FileCustomer = listaFileCustomer.FirstOrDefault((a => System.IO.Path.GetFileName(a).Equals(filename, StringComparison.OrdinalIgnoreCase)));
                var modificato = false;
                if (string.IsNullOrEmpty(FileCustomer) || string.IsNullOrEmpty(filename))
                    continue;
                string DestinationPath = Path.Combine(IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filename));
                Directory.CreateDirectory(Path.GetDirectoryName(DestinationPath));
                // An existing picture is compared by MD5 digest and overwritten only when
                // different, while a missing one is always copied. Either way its path goes to
                // listaFileControllati, and a copied path also goes to listaFileDaConvertire.
                if (File.Exists(DestinationPath))
                {
                    var info = new FileInfo(DestinationPath);
                    listaFileControllati.Add(DestinationPath);
                    try
                    {
                        var md5Copy = "";
                        var md5Orig = "";
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(info.FullName))
                            {
                                byte[] hash = md5.ComputeHash(stream);
                                md5Copy = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        info = new FileInfo(FileCustomer);
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(info.FullName))
                            {
                                byte[] hash = md5.ComputeHash(stream);
                                md5Orig = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        if (!md5Orig.Equals(md5Copy))
                        {
                            listaFileDaConvertire.Add(DestinationPath);
                            File.Copy(FileCustomer, DestinationPath, true);
                            modificato |= retval;
                        }
                    }
                    catch (Exception erre)
                    {
                        if (ThreadID.HasValue)
                            _ = new DataExchangeWriteLog(ThreadID)
                            {
                                ProcessName = "Error on check pictures file for brand: " + brand.Descrizione,
                                ErrorID = 6041,
                                ErrorMessage = erre.Message
                            }.WriteToLog();
                        _ = new DataExchangeWriteLog()
                        {
                            ProcessName = "Error on check pictures file for brand: " + brand.Descrizione,
                            ErrorID = 6041,
                            ErrorMessage = erre.Message
                        }.WriteToLog();
                    }
                }
                else
                {
                    try
                    {
                        listaFileControllati.Add(DestinationPath);
                        listaFileDaConvertire.Add(DestinationPath);
                        File.Copy(FileCustomer, DestinationPath, true);
                        modificato |= retval;
                    }
                    catch (Exception erre)
                    {
                        if (ThreadID.HasValue)
                            _ = new DataExchangeWriteLog(ThreadID)
                            {
                                ProcessName = "Error on check pictures file for brand: " + brand.Descrizione,
                                ErrorID = 6042,
                                ErrorMessage = erre.Message
                            }.WriteToLog();
                        _ = new DataExchangeWriteLog()
                        {
                            ProcessName = "Error on check pictures file for brand: " + brand.Descrizione,
                            ErrorID = 6042,
                            ErrorMessage = erre.Message
                        }.WriteToLog();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the Italian and English data sheets named in Scheda Tecnica into per-language
        /// folders under Technics/LibraryFolder, when they are missing or changed.
        /// </summary>
        private void CheckTechnicsFile(DataTable table, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool retval = true;

            // Maps each language folder to the suffix its sheet name carries. The name in the
            // table is the Italian one.
            Dictionary<string, string> Lang = new Dictionary<string, string>
            {
                ["EN"] = "_EN",
                ["it-IT"] = "_IT",
            };

            foreach (var lingua in Lang)
            {
                foreach (DataRow dr in table.Rows)
                {
                    // A row without a sheet name is skipped, either by the empty-name check or
                    // through the empty catch below, and so is any other unexpected error in the
                    // row.
                    try
                    {
                        string filename = dr.Field<string>("Scheda Tecnica");
                        // For EN the _IT suffix is swapped, so S100_IT.pdf becomes S100_EN.pdf.
                        if (lingua.Key != "it-IT")
                        {
                            filename = filename.Replace("_IT", lingua.Value);
                        }
                        // A customer file matches when its path contains the language key,
                        // case-sensitive, and its upper-cased path contains the upper-cased sheet
                        // name without extension.
                        string FileCustomer = listaFileCustomer.FirstOrDefault(a => a.Contains(lingua.Key) && a.ToUpper().Contains(Path.GetFileNameWithoutExtension(filename).ToUpper()));
                        var modificato = false;
                        if (string.IsNullOrEmpty(FileCustomer) || string.IsNullOrEmpty(filename))
                            continue;
                        // Sheets go into a language sub-folder, for example
                        // Technics/LibraryFolder/EN/S100_EN.pdf.
                        string DestinationPath = Path.Combine(IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), lingua.Key, Path.GetFileName(filename));
                        Directory.CreateDirectory(Path.GetDirectoryName(DestinationPath));
                        // Same rule as for pictures: an existing sheet is overwritten only when
                        // its MD5 digest differs, and a missing one is always copied.
                        if (File.Exists(DestinationPath))
                        {
                            var info = new FileInfo(DestinationPath);
                            listaFileControllati.Add(DestinationPath);
                            try
                            {
                                var md5Copy = "";
                                var md5Orig = "";
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(info.FullName))
                                    {
                                        byte[] hash = md5.ComputeHash(stream);
                                        md5Copy = BitConverter.ToString(hash).Replace("-", "");
                                    }
                                }
                                info = new FileInfo(FileCustomer);
                                using (var md5 = MD5.Create())
                                {
                                    using (var stream = File.OpenRead(info.FullName))
                                    {
                                        byte[] hash = md5.ComputeHash(stream);
                                        md5Orig = BitConverter.ToString(hash).Replace("-", "");
                                    }
                                }
                                if (!md5Orig.Equals(md5Copy))
                                {
                                    listaFileDaConvertire.Add(DestinationPath);
                                    File.Copy(FileCustomer, DestinationPath, true);
                                    modificato |= retval;
                                }
                            }
                            catch (Exception erre)
                            {
                                if (ThreadID.HasValue)
                                    _ = new DataExchangeWriteLog(ThreadID)
                                    {
                                        ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione,
                                        ErrorID = 6043,
                                        ErrorMessage = erre.Message
                                    }.WriteToLog();
                                _ = new DataExchangeWriteLog()
                                {
                                    ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione,
                                    ErrorID = 6043,
                                    ErrorMessage = erre.Message
                                }.WriteToLog();
                            }
                        }
                        else
                        {
                            try
                            {
                                listaFileControllati.Add(DestinationPath);
                                listaFileDaConvertire.Add(DestinationPath);
                                File.Copy(FileCustomer, DestinationPath, true);
                                modificato |= retval;
                            }
                            catch (Exception erre)
                            {
                                if (ThreadID.HasValue)
                                    _ = new DataExchangeWriteLog(ThreadID)
                                    {
                                        ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione,
                                        ErrorID = 6044,
                                        ErrorMessage = erre.Message
                                    }.WriteToLog();
                                _ = new DataExchangeWriteLog()
                                {
                                    ProcessName = "Error on check data sheet file for brand: " + brand.Descrizione,
                                    ErrorID = 6044,
                                    ErrorMessage = erre.Message
                                }.WriteToLog();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Copies the family files named in the BIM Revit (rfa) column into the given library
        /// folder, when they are missing or changed.
        /// </summary>
        private void CheckRevitFamilyFiles(DataTable products, List<string> listaFileCustomer, ref List<string> listaFileControllati, string Cartella, Brand brand, ref List<string> listaFileDaConvertire, Guid? ThreadID)
        {
            bool retval = true;
            foreach (DataRow dr in products.Rows)
            {
                string filename = dr.Field<string>("BIM Revit (rfa)");
                // A comma-separated value keeps only its first name, and spaces are then trimmed:
                // R1.rfa, R2.rfa gives R1.rfa.
                if (!string.IsNullOrEmpty(filename) && filename.Contains(","))
                    filename = filename.Split(Convert.ToChar(","))[0];
                else if (string.IsNullOrEmpty(filename)) continue;
                filename = filename.Trim(' ');
                // Matched like drawings, by a case-insensitive substring of the customer file's
                // full path; the first match wins.
                string FileCustomer = listaFileCustomer.FirstOrDefault(a => a.ToUpper().Contains(filename.ToUpper()));
                var modificato = false;
                if (string.IsNullOrEmpty(FileCustomer) || string.IsNullOrEmpty(filename))
                    continue;
                string DestinationPath = Path.Combine(IQuoteContext.LibPath, Cartella, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(filename));
                Directory.CreateDirectory(Path.GetDirectoryName(DestinationPath));
                // Same rule as for pictures: an existing file is overwritten only when its MD5
                // digest differs, a missing one is always copied, and copied paths are added to
                // listaFileDaConvertire.
                if (File.Exists(DestinationPath))
                {
                    var info = new FileInfo(DestinationPath);
                    listaFileControllati.Add(DestinationPath);
                    try
                    {
                        var md5Copy = "";
                        var md5Orig = "";
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(info.FullName))
                            {
                                byte[] hash = md5.ComputeHash(stream);
                                md5Copy = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        info = new FileInfo(FileCustomer);
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(info.FullName))
                            {
                                byte[] hash = md5.ComputeHash(stream);
                                md5Orig = BitConverter.ToString(hash).Replace("-", "");
                            }
                        }
                        if (!md5Orig.Equals(md5Copy))
                        {
                            listaFileDaConvertire.Add(DestinationPath);
                            File.Copy(FileCustomer, DestinationPath, true);
                            modificato |= retval;
                        }
                    }
                    catch (Exception erre)
                    {
                        if (ThreadID.HasValue)
                            _ = new DataExchangeWriteLog(ThreadID)
                            {
                                ProcessName = "Error on check revit file for brand: " + brand.Descrizione,
                                ErrorID = 6045,
                                ErrorMessage = erre.Message
                            }.WriteToLog();
                        _ = new DataExchangeWriteLog()
                        {
                            ProcessName = "Error on check revit file for brand: " + brand.Descrizione,
                            ErrorID = 6045,
                            ErrorMessage = erre.Message
                        }.WriteToLog();
                    }
                }
                else
                {
                    try
                    {
                        listaFileControllati.Add(DestinationPath);
                        listaFileDaConvertire.Add(DestinationPath);
                        File.Copy(FileCustomer, DestinationPath, true);
                        modificato |= retval;
                    }
                    catch (Exception erre)
                    {
                        if (ThreadID.HasValue)
                            _ = new DataExchangeWriteLog(ThreadID)
                            {
                                ProcessName = "Error on check revit file for brand: " + brand.Descrizione,
                                ErrorID = 6046,
                                ErrorMessage = erre.Message
                            }.WriteToLog();
                        _ = new DataExchangeWriteLog()
                        {
                            ProcessName = "Error on check revit file for brand: " + brand.Descrizione,
                            ErrorID = 6046,
                            ErrorMessage = erre.Message
                        }.WriteToLog();
                    }
                }
            }
        }
    }
}
