/*
 * Imports price lists for a single brand from three tables: header rows, price rows and
 * composition rows. Each changed list is written to an .iql file under the brand's library folder,
 * and the file paths are returned. ListsImport creates the context held in the shared db field,
 * runs ImportaListini and then GeneraListinoZero, and disposes the context; the helpers query
 * through that field, so they must run between creation and disposal. For each header,
 * ImportaListini creates or updates a Listino and fills one DataExchange through InserisciPrezzi
 * (plain prices) and CalcolaPrezziComposti (composed articles). Lists of the brand that no header
 * names are then written as deleted together with their prices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Data.Entity;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.Controllers;
using System.Web;

namespace velsaVex.DataExchange
{
    internal class DataExchangeListsImport : DataExchangeBaseController
    {

        /// <summary>
        /// Context shared by every method here; it is assigned only in ListsImport, so calling
        /// ImportaListini on its own requires this field to be set first.
        /// </summary>
        IQuoteContext db;
        /// <summary>
        /// Returns the .iql paths written, the zero price list last. warning becomes 2 only when
        /// ImportaListini finds duplicate list codes or an empty prices table; otherwise it keeps
        /// the caller's value. Start and end are logged to the general log, and also to the thread
        /// log when ThreadID is given.
        /// </summary>
        internal List<string> ListsImport(DataTable header, DataTable prices, DataTable c_codes, Brand brand, Guid? ThreadID, ref Int32 warning)
        {
            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Lists Import", ErrorID = 4329, ErrorMessage = "****** START ******" }.WriteToLog();
            new DataExchangeWriteLog() { ProcessName = "Lists Import", ErrorID = 4329, ErrorMessage = "****** START ******" }.WriteToLog();

            // One context per call; the helpers reuse it, and it is disposed only after the zero
            // list has been generated.
            db = new IQuoteContext();
            List<string> Listini = new List<string>();

            ImportaListini(header, prices, c_codes, ref Listini, brand, ThreadID, ref warning);
            // Runs after the import so the zero list matches the brand's current active articles;
            // a null result means GeneraListinoZero hit an exception, and then no path is added.
            String file = GeneraListinoZero(brand, false, new DataExchange(DataExchangeType.PriceList), db);
            if (file != null)
                Listini.Add(file);
            db.Dispose();

            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Lists Import", ErrorID = 4327, ErrorMessage = "****** END ******" }.WriteToLog();
            new DataExchangeWriteLog() { ProcessName = "Lists Import", ErrorID = 4327, ErrorMessage = "****** END ******" }.WriteToLog();

            return Listini;
        }


        /// <summary>
        /// Appends file paths to Listini. Any exception is logged and ends the whole call, so
        /// headers not yet processed and the deletion pass at the end are skipped.
        /// </summary>
        internal void ImportaListini(DataTable header, DataTable prices, DataTable c_codes, ref List<string> Listini, Brand brand, Guid? ThreadID, ref Int32 warning)
        {
            try
            {
                //filtro i listini per brand
                DataRow[] Headers = header.Select("BRAND = '" + brand.Descrizione?.Replace("'", "''") + "'").OrderBy(a => a.Field<string>("Brand")).ToArray();

                // Codes are grouped without trimming, so "L1" and "L1 " fall into different groups
                // and are not reported as duplicates.
                var duplicateLists = Headers.GroupBy(Record => Record.Field<string>("PRICELIST_CODE")).Select(group => new { PriceList = group.Key, Count = group.Count() });
                if (duplicateLists.Any(a => a.Count > 1))
                {
                    foreach (var obj in duplicateLists.Where(a => a.Count > 1))
                    {
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "This pricelist is duplicated", ErrorID = 5062, ErrorMessage = obj.PriceList }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "This pricelist is duplicated", ErrorID = 5062, ErrorMessage = obj.PriceList }.WriteToLog();
                    }
                    // With any duplicate nothing is imported: no list file is written and no list
                    // is marked deleted.
                    warning = 2;
                    return;
                }

                // Starting from an empty string makes the first header load the brand, its tree
                // and its articles.
                string BrandName = "";
                NavigazioneTestata Albero = null;
                Brand br = null;
                Dictionary<string, Articolo> articoli = null;
                foreach (DataRow dr in Headers)
                {
                    ThreadManagerController.SetThreadStato(ThreadID, "Importing list: " + dr.Field<string>("PRICELIST_CODE").TrimEnd(' '));
                    ThreadManagerController.SetThreadProgressMain(ThreadID, 0);
                    DataExchange listinoDaSalvare = new DataExchange(DataExchangeType.PriceList);

                    bool nuovo = false;
                    bool modificato = false;
                    // Brand, tree and articles are reloaded when the BRAND value changes or the
                    // brand's tree was not found.
                    // Every header here has already been filtered to a single brand.
                    if (BrandName != null && BrandName != dr.Field<string>("BRAND"))
                    {
                        BrandName = dr.Field<string>("BRAND");
                        // When no brand has this description, the header is skipped.
                        br = db.Brands.Include(b => b.Parent).AsNoTracking().FirstOrDefault(b => b.Descrizione == BrandName);
                        if (br == null)
                            continue;

                        Albero = db.NavigazioniTestate.Include(n => n.Brand).AsNoTracking().FirstOrDefault(n => n.Brand.Id == br.Id);
                        if (Albero == null)
                        {
                            BrandName = "";
                            continue;
                        }

                        IQueryable<Articolo> artsDB = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id && a.Codice != null).AsNoTracking();
                        // Articles are keyed by upper-case code for the case-insensitive match on
                        // PRODUCT_CODE; two codes that differ only in case make ToDictionary
                        // throw, which ends the import through the outer catch.
                        articoli = artsDB.ToDictionary(art => art.Codice.ToUpper(), art => art);
                    }
                    listinoDaSalvare.Brand = br;
                    // The trimmed code becomes the list's Descrizione and is also what price rows
                    // are matched against.
                    string ListName = dr.Field<string>("PRICELIST_CODE").TrimEnd(' ');
                    string Currency = dr.Field<string>("CURRENCY");
                    string expiryDate = dr.Field<string>("EXPIRATION_DATE");
                    string classificazione = dr.Field<string>("COMPANY");
                    // An empty date means 31 December of the current year. Otherwise the value
                    // must be day-first, so 05/03 reads as the fifth of March, and any other
                    // format throws and ends the whole import.
                    DateTime ExpirationDate = string.IsNullOrWhiteSpace(expiryDate) ? new DateTime(DateTime.Today.Year, 12, 31) :
                        DateTime.ParseExact(dr.Field<string>("EXPIRATION_DATE"), "dd/MM/yyyy", DateTimeFormatInfo.InvariantInfo);

                    int valoreTipo = -1;
                    TipoListino tipo = TipoListino.Prezzo;
                    // A non-integer TYPE skips the header; any integer is cast to TipoListino as
                    // it stands.
                    if (Int32.TryParse(dr.Field<string>("TYPE"), out valoreTipo))
                        tipo = (TipoListino)valoreTipo;
                    else
                        continue;

                    // The currency is matched ignoring case; a missing one is inserted and saved
                    // at once, so it stays in the database even if the import later fails.
                    Valuta valuta = db.Valute.FirstOrDefault(v => v.Sigla.Equals(Currency, StringComparison.OrdinalIgnoreCase));
                    if (valuta == null)
                    {
                        db.Valute.Add(new Valuta() { Sigla = Currency });
                        db.SaveChanges();
                        valuta = db.Valute.FirstOrDefault(v => v.Sigla.Equals(Currency, StringComparison.OrdinalIgnoreCase));
                    }
                    if (valuta == null)
                        continue;

                    listinoDaSalvare.Valuta.Lista.Add(valuta);

                    // The list is read untracked, so the edits below reach only the .iql file and
                    // are not saved by the SaveChanges used for new currencies.
                    Listino lista = db.Listini.Include(li => li.RifIdBrand).Include(li => li.Albero).Include(li => li.Valuta).AsNoTracking().FirstOrDefault(l => l.RifIdBrand.Id == br.Id && l.Descrizione == ListName);
                    if (lista == null)
                    {
                        lista = new Listino() { Id = Guid.NewGuid() };
                        lista.Albero = Albero;
                        lista.Descrizione = ListName;
                        lista.RifIdBrand = br;
                        lista.TipoListino = tipo;
                        lista.DataValidita = ExpirationDate;
                        lista.Valuta = valuta;
                        lista.Dataupdate = DateTime.UtcNow;
                        lista.Status = Stato.Attivo;
                        lista.Class = classificazione;
                        nuovo = true;
                    }
                    else
                    {
                        // modificato records only real field differences. Dataupdate, Status and
                        // RifIdBrand are reset without counting, so reactivating an otherwise
                        // unchanged list writes nothing unless its prices changed.
                        modificato |= lista.Albero?.Id != Albero?.Id;
                        lista.Albero = Albero;
                        modificato |= lista.TipoListino != tipo;
                        lista.TipoListino = tipo;
                        lista.RifIdBrand = br;
                        modificato |= lista.DataValidita != ExpirationDate;
                        lista.DataValidita = ExpirationDate;
                        modificato |= lista.Valuta?.Id != valuta?.Id;
                        lista.Valuta = valuta;
                        modificato |= lista.Class != classificazione;
                        lista.Class = classificazione;
                        lista.Dataupdate = DateTime.UtcNow;
                        lista.Status = Stato.Attivo;
                    }

                    // An empty prices table stops the method for this header and every later one,
                    // and the deletion pass is skipped; paths added for earlier headers remain in
                    // Listini.
                    if (prices.Rows.Count == 0)
                    {
                        warning = 2;
                        return;
                    }

                    var prezzi = new List<DataRow>();
                    foreach (DataRow ldr in prices.Rows)
                    {
                        try
                        {
                            string pricelistCode = ldr.Field<string>("PRICELIST_CODE");
                            // Matching is case-insensitive on the trimmed code; a row whose code
                            // is null throws, is logged, and only that row is skipped.
                            if (pricelistCode.TrimEnd(' ').Equals(ListName, StringComparison.OrdinalIgnoreCase))
                            {
                                prezzi.Add(ldr);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Getting elements from prices list", ErrorID = 4330, ErrorMessage = ex.Message }.WriteToLog();
                            new DataExchangeWriteLog() { ProcessName = "Getting elements from prices list", ErrorID = 4330, ErrorMessage = ex.Message }.WriteToLog();
                        }
                    }

                    // Starts true and is cleared by InserisciPrezzi once a price row matches an
                    // article; if it stays true, the list is written with status Cancellato.
                    bool da_cancellare = true;
                    bool prices_modificato = InserisciPrezzi(prezzi.ToArray(), c_codes, br, lista, ref listinoDaSalvare, articoli, ref da_cancellare, ThreadID);
                    if (c_codes != null && c_codes.Rows.Count > 0)
                    {
                        // Composed prices are appended to the same exchange list that
                        // InserisciPrezzi filled, and this runs only when composition rows exist.
                        prices_modificato |= CalcolaPrezziComposti(c_codes, prezzi.ToArray(), articoli, lista, br, ref listinoDaSalvare.PrezzoListino.Lista, ThreadID);
                    }

                    // A new list whose prices queued nothing is not written.
                    if (modificato || prices_modificato || (nuovo && prices_modificato))
                    {
                        lista.LastUpdateVersion = br.LastUpdateVersion;
                        if (da_cancellare) lista.Status = Stato.Cancellato;
                        listinoDaSalvare.Listino.Lista.Add(lista);
                        // For list id G and brand version 7 the name is G_6_7, giving G_6_7.iql.
                        string nomeFile = string.Format("{0}_{1}_{2}", lista.Id, br.LastUpdateVersion - 1, br.LastUpdateVersion);
                        string path = $"{IQuoteContext.LibPath}/Db/{br.LibraryFolder}/{nomeFile}.iql";
                        listinoDaSalvare.WriteXml(path, false, "", "", ListName);
                        Listini.Add(path);
                    }
                }

                IQueryable<Listino> allPriceLists = db.Listini.Include(b => b.RifIdBrand).Include(b => b.Valuta);
                // Active lists are selected by the brand parameter's Id, while headers were loaded
                // under br.
                List<Listino> allLists = allPriceLists.Where(a => a.RifIdBrand != null && a.RifIdBrand.Id == brand.Id && a.Status != Stato.Cancellato).ToList();
                // All filtered headers count here, including ones skipped above, so a skipped
                // header still keeps its list from being deleted; the comparison is exact and
                // case-sensitive.
                List<string> listNames = Headers.Select(a => a.Field<string>("PRICELIST_CODE").TrimEnd(' ')).ToList();
                // Lists whose description contains "Zero Pricelist" are never deleted by this
                // pass.
                foreach (Listino l in allLists.Where(l => !l.Descrizione.Contains("Zero Pricelist")))
                {
                    if (!listNames.Contains(l.Descrizione))
                    {
                        DataExchange listinoDaCancellare = new DataExchange(DataExchangeType.PriceList);
                        listinoDaCancellare.Brand = brand;
                        l.Status = Stato.Cancellato;
                        // Must be set before EliminaPrezziCosti, which copies the list's
                        // LastUpdateVersion into every price it marks deleted.
                        l.LastUpdateVersion = brand.LastUpdateVersion;
                        listinoDaCancellare.Listino.Lista.Add(l);
                        EliminaPrezziCosti(l, ref listinoDaCancellare);
                        string nomeFile = string.Format("{0}_{1}_{2}", l.Id, brand.LastUpdateVersion - 1, brand.LastUpdateVersion);
                        string path = $"{IQuoteContext.LibPath}/Db/{brand.LibraryFolder}/{nomeFile}.iql";
                        listinoDaCancellare.WriteXml(path, false, "", "", l.Descrizione);
                        Listini.Add(path);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Processing headers list", ErrorID = 4328, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Processing headers list", ErrorID = 4328, ErrorMessage = ex.Message }.WriteToLog();
            }
        }
        /// <summary>
        /// Prices each composition as the sum of its components' gross prices times their
        /// quantities. For example, component A with quantity 2 at 10.5 and component B with
        /// quantity 1 at 4 give 25. A missing parent article or component, or a component without a
        /// price row, instead marks the stored parent price deleted. Returns true when at least one
        /// price was counted, changed or not, including when an exception cuts the loop short.
        /// </summary>
        internal bool CalcolaPrezziComposti(DataTable c_codes, DataRow[] prices, Dictionary<string, Articolo> articoli, Listino lis, Brand br, ref List<PrezzoListino> listaPrezzi, Guid? ThreadID)
        {
            int prezzi_calcolati = 0;

            try
            {
                // Saved prices of this list are keyed by the stored article code as it stands; two
                // saved prices for the same code make ToDictionary throw, which is logged through
                // the catch.
                Dictionary<string, PrezzoListino> listini_salvati = db.PrezziListini.Include(p => p.Articolo).Include(p => p.Listino).Where(a => a.Listino.Id == lis.Id && a.Articolo != null).AsNoTracking().ToDictionary(art => art.Articolo.Codice, art => art);
                // Composition rows are grouped by parent code, untrimmed; each group lists that
                // parent's components.
                Dictionary<string, List<DataRow>> componenti_pacchi = c_codes.AsEnumerable().GroupBy(row => row.Field<string>("CodComposition")).ToDictionary(group => group.Key, group => group.ToList());
                foreach (var componente in componenti_pacchi)
                {
                    bool da_ricalcolare = false;

                    double prezzo_calcolato = 0;
                    bool remove = false;
                    //componente è Key = codice padre, Value = codice figlio e quantità
                    string codicePacco = componente.Key;
                    List<DataRow> codiciComponente = componente.Value;

                    Articolo art = articoli.GetValueOrDefault(codicePacco.Trim().ToUpper());
                    if (art == null) remove = true;
                    foreach (DataRow cod in codiciComponente)
                    {
                        string codiceArticolo = cod.Field<string>("CodComponent").Trim().ToUpper();
                        // A non-integer Qty throws and ends the method for every remaining
                        // composition.
                        int quantità = Int32.Parse(cod.Field<string>("Qty"));

                        // A component counts only when it is a brand article and has a row in this
                        // list's prices; the first matching row supplies its gross price.
                        if (articoli.TryGetValue(codiceArticolo, out Articolo a) && prices.AsEnumerable().FirstOrDefault(row => row.Field<string>("PRODUCT_CODE").Trim().ToUpper() == codiceArticolo) != null)
                        {
                            DataRow c = prices.AsEnumerable().FirstOrDefault(row => row.Field<string>("PRODUCT_CODE").Trim().ToUpper() == codiceArticolo);
                            double prezzo_articolo = StringToDouble(c?.Field<string>("GROSS_PRICE"));
                            prezzo_calcolato += prezzo_articolo * quantità;
                        }
                        else
                        {
                            remove = true;
                            break;
                        }
                    }
                    if (!remove)
                    {
                        //Cerca il prezzo già salvato nel DB
                        listini_salvati.TryGetValue(art.Codice, out PrezzoListino P);

                        //Se non trovato, controlla la lista dei prezzi
                        if (P == null) P = listaPrezzi.FirstOrDefault(p => p.Articolo.Codice.Equals(art.Codice));

                        //Se non trovato, crea un nuovo PrezzoListino
                        if (P == null)
                        {
                            P = new PrezzoListino()
                            {
                                Id = Guid.NewGuid(),
                                Articolo = art,
                                Prezzo = prezzo_calcolato,
                                Listino = lis,
                                Status = Stato.Attivo,
                                LastUpdateVersion = br.LastUpdateVersion
                            };
                        }
                        else
                        {
                            // da_ricalcolare only decides whether the version is bumped; an
                            // unchanged price is still added to listaPrezzi and counted.
                            da_ricalcolare |= P.Prezzo != prezzo_calcolato;
                            P.Prezzo = prezzo_calcolato;
                            da_ricalcolare |= P.Status.GetValueOrDefault(Stato.Attivo) != Stato.Attivo;
                            P.Status = Stato.Attivo;
                            da_ricalcolare |= P.Listino?.Id != lis?.Id;
                            P.Listino = lis;
                            da_ricalcolare |= P.Articolo?.Id != art?.Id;
                            P.Articolo = art;
                            if (da_ricalcolare)
                            {
                                P.LastUpdateVersion = br.LastUpdateVersion;
                            }
                        }

                        prezzi_calcolati++;
                        listaPrezzi.Add(P);
                    }
                    else
                    {
                        if (art != null)
                        {
                            // The stored price is marked deleted even when it is already
                            // Cancellato, so it is queued and counted again.
                            listini_salvati.TryGetValue(art.Codice, out PrezzoListino P);
                            if (P != null)
                            {
                                P.Status = Stato.Cancellato;
                                P.LastUpdateVersion = br.LastUpdateVersion;
                                prezzi_calcolati++;
                                listaPrezzi.Add(P);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "CalcolaPrezziComposti", ErrorID = 5001, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "CalcolaPrezziComposti", ErrorID = 5001, ErrorMessage = ex.Message }.WriteToLog();
            }
            return prezzi_calcolati > 0;
        }
        /// <summary>
        /// Creates or updates one PrezzoListino per price row whose trimmed, upper-case code is a
        /// brand article, and marks deleted every stored active price that is not re-imported and
        /// not a composition parent. Only new, changed or deleted prices are queued in de. Returns
        /// true when de holds any price, and false after an exception.
        /// </summary>
        private bool InserisciPrezzi(DataRow[] prezzi, DataTable components, Brand br, Listino lis, ref DataExchange de, Dictionary<string, Articolo> Arts, ref bool DaCancellare, Guid? ThreadID)
        {
            try
            {
                Dictionary<string, PrezzoListino> listini_salvati = db.PrezziListini.Include(p => p.Articolo).Include(p => p.Listino).Where(a => a.Listino.Id == lis.Id && a.Articolo != null).AsNoTracking().ToDictionary(art => art.Articolo.Codice, art => art); ;
                List<PrezzoListino> lista = new List<PrezzoListino>();
                //Creato dizionario per non dover utilizzare Select e velocizzo il codice
                var DictPrezzi = prezzi.GroupBy(p => p["PRODUCT_CODE"]).ToDictionary(g => g.First()["PRODUCT_CODE"].ToString().TrimEnd(' ').ToUpper(), g => g.First());
                var toProcess = DictPrezzi.Keys.Intersect(Arts.Keys).ToDictionary(g => g, g => DictPrezzi[g]);
                Articolo albero = null;
                Articolo exAlbero = null;
                int totNew = 0;
                int totUpdated = 0;
                // Progress is spread over the matched rows: 4 rows advance the bar by 25 each, and
                // zero rows use a divisor of 1.
                double increment = 100.0 / (toProcess.Count > 0 ? toProcess.Count : 1);
                foreach (DataRow price in toProcess.Values)
                {
                    if (ThreadID != null) ThreadManagerController.SetThreadIncrementProgressMain(ThreadID, increment);
                    bool modificato = false;
                    string articolo_titolo = price.Field<string>("PRODUCT_CODE").TrimEnd(' ').ToUpper();
                    Articolo art = null;
                    Arts.TryGetValue(articolo_titolo, out art);

                    if (art == null)
                    {
                        //This article doesn't exist in the database - ignore this price
                        continue;
                    }
                    else
                        albero = art;

                    // When the article differs from the previous row's, the stored price of the
                    // previous article is queued as deleted unless it was already collected in
                    // lista.
                    if (exAlbero != null && exAlbero != albero)
                    {
                        //If current price doesn't correspond to current article, remove the price for this article
                        PrezzoListino tmp = null;
                        listini_salvati.TryGetValue(exAlbero.Codice, out tmp);
                        if (tmp != null)
                        {
                            if (!lista.Any(a => a.Id == tmp.Id))
                            {
                                tmp.Status = Stato.Cancellato;
                                de.PrezzoListino.Lista.Add(tmp);
                            }
                        }
                        exAlbero = albero;
                    }
                    if (exAlbero == null)
                        exAlbero = albero;

                    PrezzoListino pl = null;
                    listini_salvati.TryGetValue(articolo_titolo, out pl);
                    if (pl == null)
                    {
                        pl = new PrezzoListino
                        {
                            Articolo = art,
                            Listino = lis,
                            Prezzo = StringToDouble(price.Field<string>("GROSS_PRICE")),
                            Id = Guid.NewGuid(),
                            Status = Stato.Attivo
                        };
                        // Collecting the price in lista keeps it from the deletion pass at the
                        // end.
                        lista.Add(pl);

                        pl.LastUpdateVersion = br.LastUpdateVersion;
                        totNew++;

                        DaCancellare = false;

                        de.PrezzoListino.Lista.Add(pl);
                    }
                    else if (pl.Id != null)
                    {
                        modificato |= pl.Prezzo != StringToDouble(price.Field<string>("GROSS_PRICE"));
                        pl.Prezzo = StringToDouble(price.Field<string>("GROSS_PRICE"));
                        modificato |= pl.Status.GetValueOrDefault(Stato.Attivo) != Stato.Attivo;
                        pl.Status = Stato.Attivo;
                        modificato |= pl.Listino?.Id != lis?.Id;
                        pl.Listino = lis;
                        modificato |= pl.Articolo?.Id != art?.Id;
                        pl.Articolo = art;
                        lista.Add(pl);
                        // An existing price clears DaCancellare even when unchanged, but it is
                        // queued only when a field changed.
                        DaCancellare = false;
                        if (modificato)
                        {
                            pl.LastUpdateVersion = br.LastUpdateVersion;
                            totUpdated++;
                            de.PrezzoListino.Lista.Add(pl);
                        }
                    }
                }
                #region Prices not in xml deleted
                foreach (PrezzoListino price in listini_salvati.Values.Where(p => p.Status != Stato.Cancellato))
                {
                    // Parents listed in CodComposition are left out here, so their prices are kept
                    // or deleted by CalcolaPrezziComposti instead.
                    if (!lista.Any(a => a.Id == price.Id) && components.Select($"CodComposition = '{price.Articolo.Codice?.Replace("'", "''")}'").Count() == 0)
                    {
                        price.Status = Stato.Cancellato;
                        price.LastUpdateVersion = br.LastUpdateVersion;
                        de.PrezzoListino.Lista.Add(price);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                if (ThreadID != null) new DataExchangeWriteLog(ThreadID) { ProcessName = "Inserting prices for list: " + lis.Descrizione, ErrorID = 232, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Inserting prices for list: " + lis.Descrizione, ErrorID = 232, ErrorMessage = ex.Message }.WriteToLog();
                return false;
            }
            return de.PrezzoListino.Lista.Count > 0;
        }
        /// <summary>
        /// Marks every price of the list deleted, including prices already deleted, and stamps each
        /// with the list's current LastUpdateVersion, so the caller sets that value first.
        /// </summary>
        private void EliminaPrezziCosti(Listino listino, ref DataExchange de)
        {
            List<PrezzoListino> Prices = db.PrezziListini.Include(a => a.Articolo).Where(a => a.Listino != null && a.Listino.Id == listino.Id).ToList();
            foreach (PrezzoListino pl in Prices)
            {
                pl.Status = Stato.Cancellato;
                pl.LastUpdateVersion = listino.LastUpdateVersion;
                de.PrezzoListino.Lista.Add(pl);
            }
        }

        /// <summary>
        /// Keeps a per-brand list, "&lt;BRAND&gt; Zero Pricelist" or "Zero Costlist" unless
        /// nomeListino overrides it, that prices every active coded article at 0. Missing prices
        /// are added, and prices of articles no longer active are marked deleted. The file is
        /// written even when nothing was queued; the path is returned, or null after a logged
        /// exception.
        /// </summary>
        internal string GeneraListinoZero(Brand br, Boolean IsCosto, DataExchange de, IQuoteContext db, String nomeListino = null)
        {
            try
            {
                #region  Listini Prezzi/Costi
                bool modificato = false;
                List<PrezzoListino> listaPrezzi = new List<PrezzoListino>();

                string ListName = br.Descrizione.ToUpper() + (IsCosto ? " Zero Costlist" : " Zero Pricelist");
                if (nomeListino != null) ListName = nomeListino;

                var Albero = db.NavigazioniTestate.Include(n => n.Brand).AsNoTracking().FirstOrDefault(n => n.Brand.Id == br.Id);
                var lis = db.Listini.Include(li => li.RifIdBrand).Include(li => li.Albero).Include(li => li.Valuta).AsNoTracking().FirstOrDefault(l => l.RifIdBrand.Id == br.Id && l.Descrizione == ListName);

                // The currency is looked up by exact code; when it is absent, the list's Valuta is
                // set to null.
                Valuta valuta = db.Valute.FirstOrDefault(v => v.Sigla == "EUR");

                IQueryable<Articolo> artsDB = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == br.Id && a.Codice != null && a.Status != Stato.Cancellato).AsNoTracking();
                // Keyed by exact code and used only for its count; duplicate codes make
                // ToDictionary throw, which is logged and returns null.
                var articoli = artsDB.ToDictionary(art => art.Codice, art => art);

                de.Brand = br;
                if (lis == null)
                {
                    lis = new Listino() { Id = Guid.NewGuid() };
                    lis.Albero = Albero;
                    lis.Descrizione = ListName;
                    lis.RifIdBrand = br;
                    // A new list takes the brand's version at once, so new and deleted prices
                    // below share it.
                    lis.TipoListino = IsCosto ? TipoListino.Costo : TipoListino.Prezzo;
                    lis.DataValidita = null;
                    lis.Valuta = valuta;
                    lis.Dataupdate = DateTime.UtcNow;
                    lis.Status = Stato.Attivo;
                    lis.Class = null;
                    lis.LastUpdateVersion = br.LastUpdateVersion;
                }
                else
                {
                    modificato |= lis.Albero.Id != Albero.Id;
                    lis.Albero = Albero;
                    modificato |= lis.TipoListino != (IsCosto ? TipoListino.Costo : TipoListino.Prezzo);
                    lis.TipoListino = IsCosto ? TipoListino.Costo : TipoListino.Prezzo;
                    lis.RifIdBrand = br;
                    modificato |= lis.DataValidita != null;
                    lis.DataValidita = null;
                    modificato |= lis.Valuta != valuta;
                    lis.Valuta = valuta;
                    modificato |= lis.Class != null;
                    lis.Class = null;
                    lis.Dataupdate = DateTime.UtcNow;
                    modificato |= lis.Status.GetValueOrDefault() != Stato.Attivo;
                    lis.Status = Stato.Attivo;
                    if (modificato)
                    {
                        lis.LastUpdateVersion = br.LastUpdateVersion;
                    }
                }

                IQueryable<PrezzoListino> allPriceLists = db.PrezziListini.Include(p => p.Articolo).Include(p => p.Listino);
                // Only active prices are loaded, so an article whose price was deleted gets a new
                // zero price below.
                var Prices = allPriceLists.Where(a => a.Listino.Id == lis.Id && a.Status != Stato.Cancellato).AsNoTracking().ToDictionary(art => art.Articolo.Codice, art => art);

                //Aggiungo nuovi prezzi mancanti e imposto il LastUpdateVersion
                foreach (Articolo art in artsDB)
                {
                    PrezzoListino pl = null;
                    Prices.TryGetValue(art.Codice, out pl);
                    if (pl == null)
                    {
                        modificato = true;
                        pl = new PrezzoListino()
                        {
                            Articolo = art,
                            Listino = lis,
                            Prezzo = 0,
                            Id = Guid.NewGuid()
                        };
                        listaPrezzi.Add(pl);
                        pl.LastUpdateVersion = br.LastUpdateVersion;
                        de.PrezzoListino.Lista.Add(pl);
                    }
                }
                //Tutti i prezzi che non ci sono nella lista articoli, si eliminano
                foreach (PrezzoListino pl in Prices.Values)
                {
                    // Each check queries the active articles again. Deleted prices take the list's
                    // version, which equals the brand's when the list is new or was changed above.
                    if (!artsDB.Select(a => a.Id).Contains(pl.Articolo.Id))
                    {
                        modificato = true;
                        pl.Status = Stato.Cancellato;
                        pl.LastUpdateVersion = lis.LastUpdateVersion;
                        de.PrezzoListino.Lista.Add(pl);
                    }
                }


                // When the brand has no active article left, every price is deleted and the list
                // itself is deleted. A list that still prices an article is kept, also when nothing
                // or only deletions were queued.
                if (articoli.Count == 0)
                {
                    modificato = true;
                    lis.Status = Stato.Cancellato;
                }

                // The list record is queued only when something changed; prices are written
                // regardless.
                if (modificato)
                    de.Listino.Lista.Add(lis);

                string nomeFile = string.Format("{0}_{1}_{2}", lis.Id, br.LastUpdateVersion - 1, br.LastUpdateVersion);
                string path = $"{IQuoteContext.LibPath}/Db/{br.LibraryFolder}/{nomeFile}.iql";
                de.WriteXml(path, false, "", "", ListName);
                return path;
                #endregion
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = "Crea Listino Zero", ErrorID = 5996, ErrorMessage = ex.Message }.WriteToLog();
                return null;
            }
        }

    }
}
