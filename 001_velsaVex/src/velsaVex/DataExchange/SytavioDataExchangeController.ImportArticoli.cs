/*
 * Imports a brand's article listing, read from Excel into DataTables, into the pending exchange
 * lists. It creates articles missing from the database, updates existing ones only when an
 * imported value differs, and marks database articles absent from the listing as cancelled. Two
 * lookup tables are built first: a frequency per code from the listing, and an RFA file name per
 * code from the supplier sheet. Each listing row then resolves its supplier by product line and
 * its article by upper-cased code. Nothing is saved here; results are appended to the
 * CurrentExchange lists, and row failures are logged and counted so the method returns Partial
 * instead of stopping.
 */
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.Controllers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Importazione articoli da Sytavio.
    /// </summary>
    public partial class SytavioDataExchangeController
    {
        /// <summary>
        /// Importa i dati del file Excel riferito ad Sytavio.
        /// </summary>
        /// <param name="listingDb">Listino</param>
        /// <param name="anagraficaDb">Anagrafica dei fornitori Excel</param>
        /// <param name="brand">Brand</param>
        /// <param name="db">Contesto DB</param>
        /// <param name="id">Thread id</param>
        /// <returns>0: positivo, 1: Parziale, 2: Errore</returns>
        internal int ImportArticles2(DataTable listingDb, DataTable anagraficaDb, Brand brand, IQuoteContext db, Guid? id)
        {
            // Without a brand or a context nothing can be looked up, so the method logs and
            // returns Error. The log records which argument was null as bool text, e.g. "Brand
            // True DbContext False".
            if (brand == null || db == null)
            {
                new DataExchangeWriteLog(id) { ProcessName = "SytavioDataExchange <ImportData>", ErrorID = 4305, ErrorMessage = "Brand " + (brand == null) + " DbContext " + (db == null) }.WriteInDb();
                return (int)ImportResult.Error;
            }

            ThreadManagerController.LogThreadError(id, "Scrittura sul database." + brand.Descrizione + "<br/>Operazione in corso...");
            bool completeProgress = ThreadManagerController.IsRunning(id, 0d);
            string productLine = "";
            Anagrafica fornitore = null;
            int countError = 0;

            // Starts at 1 and is incremented before each row is handled, so the first data row is
            // logged as row 2, the second as row 3, and so on.
            int currentRow = 1;

            //Frequenza
            CodiceFrequenza = new Dictionary<string, string>();
            // Fills CodiceFrequenza, keyed by upper-cased article code, with the non-empty 6X
            // frequency; when a code repeats, the last non-empty value wins. This loop runs
            // outside any try, so an exception here ends the whole import.
            foreach (DataRow row in listingDb.Rows)
            {
                var code = row.Field<string>(Campi.ART_CODART).ToUpper();
                if (!String.IsNullOrEmpty(row.Field<string>(Campi.ART_FREQUENZA_6X))) CodiceFrequenza[code] = row.Field<string>(Campi.ART_FREQUENZA_6X);
            }

            // Percentage advanced per row: with 200 rows each row adds 0.5. With no rows the loop
            // below never runs, so the infinite quotient is never used.
            double progressIncrement = 100d / listingDb.Rows.Count;

            // Existing articles of this brand with Type 0, loaded without change tracking and
            // keyed by Codice. Rows below look them up by the upper-cased listing code, and any
            // entry whose code is not in the listing is cancelled after the main loop.
            var artdB = GroupToDictionaryWithLog(db.Articoli.Where(c => c.RifBrand_Id != null && c.RifBrand_Id == brand.Id && c.Type == 0).AsNoTracking().ToList(), k => k.Codice, id, "Articoli");

            // Maps article code to RFA file name, ignoring case, from the supplier sheet.
            Dictionary<string, string> anagraficaByCodice = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow fRow in anagraficaDb.Rows)
            {
                string productCode = fRow.Field<string>(KEYCOD_KEY);
                if (String.IsNullOrEmpty(productCode)) continue;

                // Only product codes ending in KEY_ENDCOD carry an RFA file; the suffix match
                // ignores case.
                if (!productCode.EndsWith(KEY_ENDCOD, StringComparison.OrdinalIgnoreCase))
                    continue;

                string key = fRow.Field<string>(Campi.ART_CODART);
                if (String.IsNullOrEmpty(key)) continue;

                // Se il codice prodotto contiene "/"
                // dividi la stringa in parti e prendi la seconda
                // per rimuovere la prima parte
                string Codice = productCode;
                // For "A/B/C", Split gives three parts and the second, "B", is kept; anything
                // after a second slash is dropped.
                if (productCode.Contains("/"))
                {
                    var parts = productCode.Split('/');
                    Codice = parts[1];
                }

                // The first row for a code wins; later duplicates are ignored.
                if (!anagraficaByCodice.ContainsKey(key))
                    anagraficaByCodice[key] = Codice;
            }

            // Case-insensitive set of every code in the listing, used only by the cancellation
            // step after the main loop.
            var codiciArticoliFornitore = new HashSet<string>(listingDb.Rows.Cast<DataRow>().Select(k => k.Field<string>(Campi.ART_CODART)), StringComparer.OrdinalIgnoreCase);

            foreach (DataRow row in listingDb.Rows)
            {
                try
                {
                    // Advances the thread's progress by one row's share; the returned value is not
                    // used afterwards.
                    var progress = ThreadManagerController.CheckThreadCancelled(id, progressIncrement);
                    currentRow++;
                    
                    // Gestione fornitore
                    string lineaProdotto = row.Field<string>(Campi.ART_LINEA);
                    // The supplier is resolved again only when the product line differs from the
                    // previous row's, so consecutive rows of the same line share one lookup.
                    if (productLine != lineaProdotto)
                    {
                        productLine = lineaProdotto;
                        // Lookup order: suppliers already queued in this exchange (exact name
                        // match), then supplier records in the database, then a new supplier with
                        // a fresh Id.
                        fornitore = CurrentExchange.Anagrafica.Lista.FirstOrDefault(c => c.Ragionesociale.Equals(lineaProdotto));
                        if (fornitore == null)
                        {
                            fornitore = db.Anagrafiche.FirstOrDefault(c => c.Type == TipoAnagrafica.Fornitore && c.Ragionesociale == lineaProdotto);
                            if (fornitore == null)
                            {
                                fornitore = new Anagrafica { Ragionesociale = lineaProdotto, Id = Guid.NewGuid(), Type = TipoAnagrafica.Fornitore };
                            }

                            // Queues the supplier unless one with the same Id is already listed,
                            // so a database or newly created supplier is added once.
                            if (CurrentExchange.Anagrafica.Lista.FirstOrDefault(c => c.Id == fornitore.Id) == null) CurrentExchange.Anagrafica.Lista.Add(fornitore);
                        }
                    }

                    // Articolo
                    string key = row.Field<string>(Campi.ART_CODART).ToUpper();

                    Models.Articolo art;
                    bool changed = false;
                    // The upper-cased code chooses between insert (not in artdB) and update
                    // (found).
                    if (!artdB.TryGetValue(key, out art))
                    {
                        //Articolo da inserire
                        art = new Articolo { Id = Guid.NewGuid(), RifBrand_Id = brand.Id, RefRevisione = null, RifFornitore_Id = null };
                        art.Codice = key;
                        art.Modello = row.Field<string>(KEYMOD_KEY);
                        // Only the exact text "ATTIVO" gives Approvato; any other value, including
                        // null or "attivo", gives Cancellato.
                        art.Status = row.Field<string>(Campi.ART_STATUS) == "ATTIVO" ? Stato.Approvato : Stato.Cancellato;
                        art.Dataupdate = DateTime.UtcNow;
                        art.Type = TipoArticolo.Articolo;
                        art.Larghezza = ConvertiDimensionale(row.Field<string>(Campi.ART_LARGHEZZA));
                        art.Profondita = ConvertiDimensionale(row.Field<string>(Campi.ART_PROFONDITA));
                        art.Altezza = ConvertiDimensionale(row.Field<string>(Campi.ART_ALTEZZA));
                        art.Peso = ConvertiDimensionale(row.Field<string>(Campi.ART_PESONETTO));

                        // No nel formukario sono anagrafica a livello di brand
                        art.Volume = 0;
                        art.KwGas = ConvertiDimensionale(row.Field<string>(Campi.ART_KWLT));
                        art.KwElettrico = ConvertiDimensionale(row.Field<string>(Campi.ART_KWHORE));
                        art.KwVapore = ConvertiDimensionale(row.Field<string>(Campi.ART_KWVAPORE));
                        art.LarghezzaImballo = ConvertiDimensionale(row.Field<string>(Campi.ART_LARGHEZZA_IMB));
                        art.ProfonditaImballo = ConvertiDimensionale(row.Field<string>(Campi.ART_PROFONDITA_IMB));
                        art.AltezzaImballo = ConvertiDimensionale(row.Field<string>(Campi.ART_ALTEZZA_IMB));
                        art.PesoImballo = ConvertiDimensionale(row.Field<string>(Campi.ART_PESOLORDO_IMB));
                        art.VolumeImballo = ConvertiDimensionale(row.Field<string>(Campi.ART_VOLUME_IMB));
                        // The EAN value loses trailing spaces; a missing value stays null.
                        art.CodPnc = row.Field<string>(Campi.ART_EANINTERNATIONALTRADEITEMCODEVALUE)?.TrimEnd();
                        art.KwRefrigerante = 0;
                        // Photo and drawing file names both derive from the model: the photo name
                        // appends FILE_PDF, the drawing name formats the model into FILE_DWG.
                        art.Filephoto = row.Field<string>(KEYMOD_KEY) + FILE_PDF;
                        art.Filedwg = String.Format(FILE_DWG, row.Field<string>(KEYMOD_KEY));
                        // Abbinamento RFA
                        string rfaFileName;
                        // art.Codice is already upper-cased and the map ignores case, so it
                        // matches the supplier sheet's code in any casing; with no match FileRfa
                        // stays unset.
                        if (anagraficaByCodice.TryGetValue(art.Codice, out rfaFileName))
                        {
                            art.FileRfa = rfaFileName;
                        }
                        art.Replacement = null;

                        // Paese produttore
                        art.CountryOri = row.Field<string>(Campi.ART_PAESEORIGINE);
                        art.CountryOriType = row.Field<string>(Campi.ART_TIPOPRODUZIONE);
                        // Uses the supplier resolved for this row's product line.
                        art.RifFornitore_Id = fornitore.Id;
                        art.LastUpdateVersion = brand.LastUpdateVersion;
                        // New articles are always queued, with no comparison needed.
                        CurrentExchange.Articolo.Lista.Add(art);
                    }
                    else
                    {
                        // Articolo da modificare solo se le proprietà hanno dei valori diversi a quelle nuove importate

                        changed |= !art.Codice.Equals(key);
                        art.Codice = key;
                        // Each field below is compared with the imported value and then
                        // overwritten regardless; changed only decides whether the article is
                        // queued. Dataupdate, Type, Volume and KwRefrigerante are written without
                        // being compared.
                        changed |= !art.Modello.Equals(row.Field<string>(KEYMOD_KEY));
                        art.Modello = row.Field<string>(KEYMOD_KEY);
                        Stato status = row.Field<string>(Campi.ART_STATUS) == "ATTIVO" ? Stato.Approvato : Stato.Cancellato;
                        changed = changed || art.Status != status;
                        art.Status = status;
                        art.Dataupdate = DateTime.UtcNow;
                        art.Type = TipoArticolo.Articolo;
                        // ConvertiDimensionale is called twice per field, once to compare and once
                        // to assign, so it must return the same value for the same text.
                        changed = changed || art.Larghezza != ConvertiDimensionale(row.Field<string>(Campi.ART_LARGHEZZA));
                        art.Larghezza = ConvertiDimensionale(row.Field<string>(Campi.ART_LARGHEZZA));
                        changed = changed || art.Profondita != ConvertiDimensionale(row.Field<string>(Campi.ART_PROFONDITA));
                        art.Profondita = ConvertiDimensionale(row.Field<string>(Campi.ART_PROFONDITA));
                        changed = changed || art.Altezza != ConvertiDimensionale(row.Field<string>(Campi.ART_ALTEZZA));
                        art.Altezza = ConvertiDimensionale(row.Field<string>(Campi.ART_ALTEZZA));
                        changed = changed || art.Peso != ConvertiDimensionale(row.Field<string>(Campi.ART_PESONETTO));
                        art.Peso = ConvertiDimensionale(row.Field<string>(Campi.ART_PESONETTO));

                        // Non importiamo
                        art.Volume = 0;
                        changed = changed || art.KwGas != ConvertiDimensionale(row.Field<string>(Campi.ART_KWLT));
                        art.KwGas = ConvertiDimensionale(row.Field<string>(Campi.ART_KWLT));
                        changed = changed || art.KwElettrico != ConvertiDimensionale(row.Field<string>(Campi.ART_KWHORE));
                        art.KwElettrico = ConvertiDimensionale(row.Field<string>(Campi.ART_KWHORE));
                        changed = changed || art.KwVapore != ConvertiDimensionale(row.Field<string>(Campi.ART_KWVAPORE));
                        art.KwVapore = ConvertiDimensionale(row.Field<string>(Campi.ART_KWVAPORE));
                        changed = changed || art.LarghezzaImballo != ConvertiDimensionale(row.Field<string>(Campi.ART_LARGHEZZA_IMB));
                        art.LarghezzaImballo = ConvertiDimensionale(row.Field<string>(Campi.ART_LARGHEZZA_IMB));
                        changed = changed || art.ProfonditaImballo != ConvertiDimensionale(row.Field<string>(Campi.ART_PROFONDITA_IMB));
                        art.ProfonditaImballo = ConvertiDimensionale(row.Field<string>(Campi.ART_PROFONDITA_IMB));
                        changed = changed || art.AltezzaImballo != ConvertiDimensionale(row.Field<string>(Campi.ART_ALTEZZA_IMB));
                        art.AltezzaImballo = ConvertiDimensionale(row.Field<string>(Campi.ART_ALTEZZA_IMB));
                        changed = changed || art.PesoImballo != ConvertiDimensionale(row.Field<string>(Campi.ART_PESOLORDO_IMB));
                        art.PesoImballo = ConvertiDimensionale(row.Field<string>(Campi.ART_PESOLORDO_IMB));
                        changed = changed || art.VolumeImballo != ConvertiDimensionale(row.Field<string>(Campi.ART_VOLUME_IMB));
                        art.VolumeImballo = ConvertiDimensionale(row.Field<string>(Campi.ART_VOLUME_IMB));
                        // String.Equals accepts null on either side, so a stored null code equals
                        // a missing imported one.
                        changed = changed || !String.Equals(art.CodPnc, row.Field<string>(Campi.ART_EANINTERNATIONALTRADEITEMCODEVALUE)?.TrimEnd());
                        art.CodPnc = row.Field<string>(Campi.ART_EANINTERNATIONALTRADEITEMCODEVALUE)?.TrimEnd();
                        art.KwRefrigerante = 0;
                        // A stored null file name counts as a change, so the article is queued and
                        // the name filled in.
                        changed = changed || art.Filephoto == null || !art.Filephoto.Equals(row.Field<string>(KEYMOD_KEY) + FILE_PDF);
                        art.Filephoto = row.Field<string>(KEYMOD_KEY) + FILE_PDF;
                        changed = changed || art.Filedwg == null || !art.Filedwg.Equals(String.Format(FILE_DWG, row.Field<string>(KEYMOD_KEY)));
                        art.Filedwg = String.Format(FILE_DWG, row.Field<string>(KEYMOD_KEY));
                        try
                        {
                            // Abbinamento RFA
                            string rfaFileName;
                            // An RFA name differing only in case is not a change. With no match, a
                            // stored non-blank name counts as a change and is cleared.
                            if (anagraficaByCodice.TryGetValue(art.Codice, out rfaFileName))
                            {
                                changed = changed || art.FileRfa == null || !art.FileRfa.Equals(rfaFileName, StringComparison.OrdinalIgnoreCase);
                                art.FileRfa = rfaFileName;
                            }
                            else
                            {
                                changed = changed || !String.IsNullOrWhiteSpace(art.FileRfa);
                                art.FileRfa = null;
                            }
                        }
                        catch
                        {
                            // An RFA failure is logged with the brand (4335) and the code (4336),
                            // but it does not fail the row or raise the error count.
                            if (brand != null && brand.Descrizione != null) new DataExchangeWriteLog(id) { ProcessName = "SytavioDataExchange <ImportData>", ErrorID = 4335, RowNumber = currentRow, ErrorMessage = brand.Descrizione }.WriteInDb();
                            if (key != null) new DataExchangeWriteLog(id) { ProcessName = "SytavioDataExchange <ImportData>", ErrorID = 4336, RowNumber = currentRow, ErrorMessage = key }.WriteInDb();
                        }
                        // Any stored replacement is cleared and counts as a change.
                        changed = changed || art.Replacement != null;
                        art.Replacement = null;

                        //Paese produttore
                        changed = changed || art.CountryOri == null || !art.CountryOri.Equals(row.Field<string>(Campi.ART_PAESEORIGINE));
                        art.CountryOri = row.Field<string>(Campi.ART_PAESEORIGINE);
                        changed = changed || art.CountryOriType == null || !art.CountryOriType.Equals(row.Field<string>(Campi.ART_TIPOPRODUZIONE));
                        art.CountryOriType = row.Field<string>(Campi.ART_TIPOPRODUZIONE);

                        // Only a stored supplier that differs counts as a change; a stored null
                        // supplier is filled in without marking the article changed.
                        changed = changed || art.RifFornitore_Id.HasValue && fornitore != null && art.RifFornitore_Id != fornitore.Id;
                        art.RifFornitore_Id = fornitore.Id;
                        // Unchanged articles are not queued, although the detached object was
                        // still overwritten in memory.
                        if (changed)
                        {
                            art.LastUpdateVersion = brand.LastUpdateVersion;
                            CurrentExchange.Articolo.Lista.Add(art);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in a row is logged with its row number and counted, and the loop
                    // moves on to the next row.
                    new DataExchangeWriteLog(id) { ProcessName = "SytavioDataExchange <ImportData>", ErrorID = 4337, RowNumber = currentRow, ErrorMessage = ex.Message }.WriteInDb();
                    countError++;
                }
            }

            // Logica cancellazioni
            foreach (var art in artdB.Where(k => !codiciArticoliFornitore.Contains(k.Key)))
            {
                // Every database article whose code is absent from the listing is marked
                // Cancellato and queued, even if it was already cancelled.
                art.Value.Status = Stato.Cancellato;
                art.Value.LastUpdateVersion = brand.LastUpdateVersion;
                CurrentExchange.Articolo.Lista.Add(art.Value);
            }

            // Error comes only from the null check at the top; any counted row failure turns
            // success into Partial.
            return (countError == 0) ? (int)ImportResult.Positive : (int)ImportResult.Partial;
        }
    }
}
