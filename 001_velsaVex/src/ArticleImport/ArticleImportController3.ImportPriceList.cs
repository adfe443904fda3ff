/*
 * Imports one price sheet for a brand: the rows of a DataTable become a price list (Listino of
 * type Prezzo) and its per-article prices, and every change is gathered in a DataExchange that is
 * written to an XML file. The method first resolves the currency and then finds or creates the
 * list by file name and brand. It then matches each row to an article, inserts or updates that
 * article's price, and marks as Cancellato any active price the file no longer contains.
 * ResolveCurrencyName supplies the alternative name used when the currency code finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using velsaVex.Models;
using velsaVex.DataExchange;
using velsaVex.DAL;
using System.Data.Entity;


namespace ArticleImport
{
    /// <summary>
    /// Classe:     ArticleImportController3
    /// </summary>
    internal partial class ArticleImportController3 : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Nothing is written to the database here; the caller gets the records to export through
        /// CurrentExchange, and the generated file path is appended to files.
        /// </summary>
        private void ImportPriceList(DataTable table, List<Articolo> articles, Brand brand, ref List<string> files, string fileName, NavigazioneTestata navigation, IQuoteContext context)
        {
            // The default currency code comes from the string table, not from the table rows, so
            // every price in the file gets that same currency.
            var currencyCode = StringTable.GetParameterName(1026351);

            // A fresh DataExchange is created on each call, so the Lista collections checked at
            // the end hold only this file's changes.
            CurrentExchange = new DataExchange(DataExchangeType.PriceList);
            CurrentExchange.Brand = brand;

            // Valuta default; se non esiste la cerco con il nome alternativo
            Valuta currency = null;
            {
                var __q = context.Valute.AsNoTracking();
                currency = (
                    from x in __q
                    where x.Sigla == currencyCode
                    select x
                ).FirstOrDefault();
            }
            if (currency == null)
            {
                // This is a second attempt with the alternative name; if it also fails, the check
                // below logs the error and stops.
                currencyCode = ResolveCurrencyName(currencyCode);
                {
                    var __q = context.Valute.AsNoTracking();
                    currency = (
                        from x in __q
                        where x.Sigla == currencyCode
                        select x
                    ).FirstOrDefault();
                }
            }

            // Without a currency no list can be built, so the method logs, writes a timestamped
            // message and returns before any file is produced.
            if (currency == null)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = StringTable.GetParameterName(975682),
                    RowNumber = -1,
                    ErrorMessage = string.Format(StringTable.GetParameterName(975707), currencyCode)
                }.WriteLogEntry();

                new DataExchangeWriteLog()
                .WriteMessage(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
                return;
            }

            // ---------- LISTINO ----------
            // In iQuote, la "scheda prezzi" è un Listino con TipoListino = Prezzo.
            // Identifico/creo il listino per Brand + Descrizione (nome file).
            var description = string.Concat(fileName);

            // The list is identified by its description (the file name) together with the brand,
            // so the same file imported for another brand gets a separate list.
            var priceList = context.Listini
                .AsNoTracking()
                .Where(x => (x.Descrizione == description) && (x.RifIdBrand_Id == brand.Id))
                .FirstOrDefault();

            bool changed = false;
            if (priceList == null)
            {
                priceList = new Listino
                {
                    Id = Guid.NewGuid(),
                    Albero_Id = navigation.Id,
                    Descrizione = description,
                    RifIdBrand_Id = brand.Id,
                    TipoListino = TipoListino.Prezzo,
                    DataValidita = null,
                    Valuta_Id = currency.Id,
                    Dataupdate = DateTime.UtcNow,
                    Status = Stato.Attivo,
                    LastUpdateVersion = brand.LastUpdateVersion
                };
                // A new list always goes into the export and takes the brand's current
                // LastUpdateVersion.
                CurrentExchange.Listino.Lista.Add(priceList);
            }
            else
            {
                // Only navigation, type, validity date and currency count as a change. Dataupdate
                // and Status are overwritten below in any case, but the list is exported only when
                // one of these four differed.
                changed = (priceList.Albero_Id != navigation.Id) ||
                    (priceList.TipoListino != TipoListino.Prezzo) ||
                    (priceList.DataValidita != null) ||
                    (priceList.Valuta_Id != currency.Id);

                priceList.Albero_Id = navigation.Id;
                priceList.TipoListino = TipoListino.Prezzo;
                priceList.DataValidita = null;
                priceList.Valuta_Id = currency.Id;
                priceList.Dataupdate = DateTime.UtcNow;
                priceList.Status = Stato.Attivo;

                if (changed)
                {
                    priceList.LastUpdateVersion = brand.LastUpdateVersion;
                    CurrentExchange.Listino.Lista.Add(priceList);
                }
            }

            // ---------- PREZZI RIGA ----------
            int rowNumber = 0;

            // Carico prezzi esistenti per questo listino (per key articolo)
            var existingPrices = context.PrezziListini
                .AsNoTracking()
                .Where(p => p.Listino_Id == priceList.Id)
                .GroupBy(p => p.Articolo_Id.Value)
                .ToDictionary(g => g.Key, g => g.First());

            // This records which articles were already handled, so when a code appears on several
            // rows only its first row sets the price.
            var seenArticles = new HashSet<Guid>();
            var touchedPrices = new List<PrezzoListino>();

            foreach (DataRow row in table.Rows)
            {
                try
                {
                    rowNumber++;
                    // A null code makes TrimEnd throw; the catch below logs that row by rowNumber
                    // and the loop goes on.
                    var articleCode = row.Field<string>(StringTable.GetParameterName(1052170));
                    articleCode = articleCode.TrimEnd(new[] {' '});

                    // match sul codice: CodArticoloForn o CodEAN
                    var article = articles
                        .Where(a => ((a.CodArticoloForn == articleCode) || (a.CodEAN == articleCode)))
                        .FirstOrDefault();

                    // Rows with no matching article are skipped without a log entry, but rowNumber
                    // has already counted them, so logged row numbers still match positions in the
                    // table.
                    if (article == null) continue;

                    bool priceChanged = false;
                    if (!seenArticles.Add(article.Id)) continue;

                    // scrittura o update su PrezziListini
                    existingPrices.TryGetValue(article.Id, out PrezzoListino price);
                    // An article without a stored price gets a new record, which is always
                    // exported with the list's version.
                    if (price == null)
                    {
                        price = new PrezzoListino
                        {
                            Articolo_Id = article.Id,
                            Listino_Id = priceList.Id,
                            Prezzo = ParseDouble(row.Field<string>(StringTable.GetParameterName(1052582))),
                            Id = Guid.NewGuid()
                        };
                        touchedPrices.Add(price);
                        price.LastUpdateVersion = priceList.LastUpdateVersion; CurrentExchange.PrezzoListino.Lista.Add(price);
                    }
                    else
                    {
                        // The price is exported only if its value differs or it was not active,
                        // for example a price previously marked Cancellato that reappears in the
                        // file.
                        priceChanged = (price.Prezzo != ParseDouble(row.Field<string>(StringTable.GetParameterName(1052582)))) ||
                                                        (price.Status != Stato.Attivo);

                        price.Prezzo = ParseDouble(row.Field<string>(StringTable.GetParameterName(1052582)));
                        price.Status = Stato.Attivo;

                        // Lo aggiungo comunque per calcolare i "mancanti" (Cancellato) a fine giro
                        touchedPrices.Add(price);

                        if (priceChanged)
                        {
                            price.LastUpdateVersion = priceList.LastUpdateVersion; CurrentExchange.PrezzoListino.Lista.Add(price);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure on a row, such as an unparsable price, is logged with error 5972
                    // and the row number, and does not stop the import.
                    new DataExchangeWriteLog()
                    {
                        ErrorID = 5972,
                        ProcessName = StringTable.GetParameterName(975786),
                        RowNumber = rowNumber,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                }
            }

            // segna come Cancellato i prezzi rimasti non toccati
            var activePrices = context.PrezziListini
                .AsNoTracking()
                .Where(p => ((p.Status != Stato.Cancellato) && (p.Listino_Id == priceList.Id)))
                .ToList();

            // Any non-cancelled price of this list whose Id was not touched is marked Cancellato.
            // For example, if the list held prices for A, B and C and the file lists only A and B,
            // C is cancelled and exported.
            var touchedIds = new HashSet<Guid>(touchedPrices.Select(x => x.Id));
            foreach (var p in activePrices)
            {
                if (!touchedIds.Contains(p.Id))
                {
                    p.Status = Stato.Cancellato;
                    p.LastUpdateVersion = priceList.LastUpdateVersion; CurrentExchange.PrezzoListino.Lista.Add(p);
                }
            }

            // No file is written when neither the list nor any price changed, so files grows only
            // for imports that actually changed something.
            if (CurrentExchange.Listino.Lista.Count > 0 || CurrentExchange.PrezzoListino.Lista.Count > 0)
            {
                // The name carries the list Id and the version step from LastUpdateVersion − 1 to
                // LastUpdateVersion, e.g. 41 to 42 when the brand is at 42.
                var exchangeName = string.Format(StringTable.GetParameterName(968925), priceList.Id, brand.LastUpdateVersion - 1, brand.LastUpdateVersion);
                var filedest = string.Format(StringTable.GetParameterName(968948), IQuoteContext.LibPath, brand.LibraryFolder, exchangeName);
                CurrentExchange.WriteXml(filedest, false, "", "", description);
                files.Add(filedest);
            }
        }
        /// <summary>
        /// Maps a currency code to its alternative name. Both the first branch and any unmatched
        /// code yield the same default name.
        /// </summary>
        private String ResolveCurrencyName(String currencyCode)
        {
            var currencyName = StringTable.GetParameterName(366955);
            if (currencyCode == StringTable.GetParameterName(1026351) || currencyCode == StringTable.GetParameterName(1026354))
                currencyName = StringTable.GetParameterName(366955);
            else if (currencyCode == StringTable.GetParameterName(928542))
                currencyName = StringTable.GetParameterName(378139);
            else if (currencyCode == StringTable.GetParameterName(1026363))
                currencyName = StringTable.GetParameterName(367292);
            else if (currencyCode == StringTable.GetParameterName(1026366))
                currencyName = StringTable.GetParameterName(362416);

            return currencyName;
        }
    }
}
