/*
 * Synchronizes one brand's price lists from an imported DataTable and writes each changed list to
 * an XML file. ImportPriceLists loads the brand's navigation header and articles once. For each of
 * two list names it then finds or creates the Listino, matches table rows to articles by code, and
 * builds new or updated PrezzoListino records. Existing prices of that list that no row kept are
 * marked Cancellato. Records that count as new or changed collect on the CurrentExchange field,
 * which is replaced for each list, and each written path is appended to exportedFiles.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace ArticleImport
{
    internal partial class ArticleDescriptionImporter : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Errors are written to the exchange log instead of being thrown, and the method returns 0
        /// on every path, so callers learn which files were written only through exportedFiles.
        /// </summary>
        internal int ImportPriceLists(DataTable table, velsaVex.DAL.IQuoteContext context, velsaVex.Models.Brand brand, Guid? referenceId, ref List<string> exportedFiles)
        {
            try
            {
                if (brand == null)
                {
                    // Row number -1 marks log entries that belong to no table row; row errors
                    // further down log their real row position instead.
                    velsaVex.DataExchange.DataExchangeWriteLog writeLog = new velsaVex.DataExchange.DataExchangeWriteLog();
                    writeLog.ProcessName = StringTable.GetParameterName(20627);
                    writeLog.RowNumber = new int?(-1);
                    writeLog.ErrorMessage = string.Format(StringTable.GetParameterName(970006), brand?.Descrizione);
                    writeLog.Write();
                    new velsaVex.DataExchange.DataExchangeWriteLog().WriteTrace(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
                }
                // Takes the brand's first navigation header without change tracking; its Id
                // becomes the Albero_Id of every list handled below.
                velsaVex.Models.NavigazioneTestata navigation = context.NavigazioniTestate.Where(n => n.Brand.Id == brand.Id).AsNoTracking().FirstOrDefault();
                if (navigation == null)
                {
                    velsaVex.DataExchange.DataExchangeWriteLog writeLog = new velsaVex.DataExchange.DataExchangeWriteLog();
                    writeLog.ProcessName = StringTable.GetParameterName(975582);
                    writeLog.RowNumber = new int?(-1);
                    writeLog.ErrorMessage = string.Format(StringTable.GetParameterName(1026269), brand.Id);
                    writeLog.Write();
                    new velsaVex.DataExchange.DataExchangeWriteLog().WriteTrace(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
                }
                // Loads the brand's articles once, so each row is matched in memory rather than by
                // one query per row.
                List<velsaVex.Models.Articolo> articles = context.Articoli.Where(a => a.RifBrand_Id == brand.Id).AsNoTracking().ToList();
                // The two names are handled in order, and each pass gets its own exchange and
                // therefore its own output file.
                foreach (string priceListName in new List<string>()
                {
                    StringTable.GetParameterName(1054506),
                    StringTable.GetParameterName(1054555)
                })
                {
                    string currencyCode = StringTable.GetParameterName(366955);
                    // A fresh DataExchange for each list means the counts tested before writing
                    // reflect only this list's records.
                    this.CurrentExchange = new velsaVex.DataExchange.DataExchange(velsaVex.DataExchange.DataExchangeType.PriceList);
                    this.CurrentExchange.Brand = brand;
                    velsaVex.Models.Valuta currency = context.Valute.Where(v => v.Sigla == currencyCode).AsNoTracking().FirstOrDefault();
                    if (currency == null)
                    {
                        velsaVex.DataExchange.DataExchangeWriteLog writeLog = new velsaVex.DataExchange.DataExchangeWriteLog();
                        writeLog.ProcessName = StringTable.GetParameterName(975682);
                        writeLog.RowNumber = new int?(-1);
                        writeLog.ErrorMessage = string.Format(StringTable.GetParameterName(975707), currencyCode);
                        writeLog.Write();
                        new velsaVex.DataExchange.DataExchangeWriteLog().WriteTrace(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
                    }
                    // Lists are found by description plus brand. Entities are loaded with
                    // AsNoTracking, so edits made here reach the output only by being added to
                    // CurrentExchange.
                    velsaVex.Models.Listino priceList = context.Listini.Where(x => x.Descrizione == priceListName && x.RifIdBrand_Id == brand.Id).AsNoTracking().FirstOrDefault();
                    bool changed = false;
                    // A new list is always added to the exchange, stamped with the brand's
                    // LastUpdateVersion, price type, no validity date and active status.
                    if (priceList == null)
                    {
                        priceList = new velsaVex.Models.Listino();
                        priceList.Id = Guid.NewGuid();
                        priceList.Albero_Id = new Guid?(navigation.Id);
                        priceList.Descrizione = priceListName;
                        priceList.RifIdBrand_Id = new Guid?(brand.Id);
                        priceList.TipoListino = velsaVex.Models.TipoListino.Prezzo;
                        priceList.DataValidita = new DateTime?();
                        priceList.Valuta_Id = new Guid?(currency.Id);
                        priceList.Dataupdate = new DateTime?(DateTime.UtcNow);
                        priceList.Status = new velsaVex.Models.Stato?(velsaVex.Models.Stato.Attivo);
                        priceList.LastUpdateVersion = brand.LastUpdateVersion;
                        this.CurrentExchange.Listino.Lista.Add(priceList);
                    }
                    else
                    {
                        // Each field is compared before it is overwritten, so changed becomes true
                        // only when the stored navigation, type, validity date or currency
                        // differs. Dataupdate and Status are reset without counting as a change.
                        // For example, a list that already matches on all four fields stays out of
                        // the exchange.
                        changed |= !priceList.Albero_Id.HasValue || priceList.Albero_Id.GetValueOrDefault() != navigation.Id;
                        priceList.Albero_Id = new Guid?(navigation.Id);
                        changed |= priceList.TipoListino != velsaVex.Models.TipoListino.Prezzo;
                        priceList.TipoListino = velsaVex.Models.TipoListino.Prezzo;
                        changed = changed || priceList.DataValidita.HasValue;
                        priceList.DataValidita = new DateTime?();
                        changed = changed || !priceList.Valuta_Id.HasValue || priceList.Valuta_Id.GetValueOrDefault() != currency.Id;
                        priceList.Valuta_Id = new Guid?(currency.Id);
                        priceList.Dataupdate = new DateTime?(DateTime.UtcNow);
                        priceList.Status = new velsaVex.Models.Stato?(velsaVex.Models.Stato.Attivo);
                        if (changed)
                        {
                            priceList.LastUpdateVersion = brand.LastUpdateVersion;
                            this.CurrentExchange.Listino.Lista.Add(priceList);
                        }
                    }
                    // Counts rows only for error logging; it is incremented before the row is
                    // read, so the first row logs as 1.
                    int rowNumber = 0;
                    IQueryable<velsaVex.Models.PrezzoListino> existingQuery = context.PrezziListini.AsNoTracking().Where(x => x.Listino_Id == priceList.Id);
                    // GroupBy leaves one entry per article, with SelectGroupPrice choosing which
                    // price stands for it, so TryGetValue below finds at most one existing price.
                    Dictionary<Guid, velsaVex.Models.PrezzoListino> existingPrices = existingQuery.GroupBy(x => x.Articolo_Id.Value).ToDictionary(
                        new Func<IGrouping<Guid, velsaVex.Models.PrezzoListino>, Guid>(DelegateCache.Selectors.GetPriceGroupKey),
                        new Func<IGrouping<Guid, velsaVex.Models.PrezzoListino>, velsaVex.Models.PrezzoListino>(DelegateCache.Selectors.SelectGroupPrice));
                    // Only the first row for an article is used; later rows with the same article
                    // fail Add and are skipped.
                    HashSet<Guid> seenArticles = new HashSet<Guid>();
                    // Holds every price kept or created in this pass; the cancellation loop below
                    // spares exactly these.
                    List<velsaVex.Models.PrezzoListino> importedPrices = new List<velsaVex.Models.PrezzoListino>();
                    foreach (DataRow row in table.Rows)
                    {
                        try
                        {
                            RowContext rowContext = new RowContext();
                            ++rowNumber;
                            rowContext.ArticleCode = row.Field<string>(StringTable.GetParameterName(925866));
                            // Matching is done by RowContext.IsMatchingArticle against the row's
                            // article code, and the first match wins. Rows with no matching
                            // article are ignored without a log entry.
                            velsaVex.Models.Articolo article = articles.Where(new Func<velsaVex.Models.Articolo, bool>(rowContext.IsMatchingArticle)).FirstOrDefault();
                            if (article != null)
                            {
                                // Reset for each row so that a change flagged on the list or on an
                                // earlier row does not push this price into the exchange.
                                changed = false;
                                if (seenArticles.Add(article.Id))
                                {
                                    velsaVex.Models.PrezzoListino price;
                                    existingPrices.TryGetValue(article.Id, out price);
                                    if (price == null)
                                    {
                                        price = new velsaVex.Models.PrezzoListino();
                                        price.Articolo_Id = new Guid?(article.Id);
                                        price.Listino_Id = new Guid?(priceList.Id);
                                        // Only the list whose name equals parameter 1054604 takes
                                        // its price from the row; the other list gets 0. Commas
                                        // become dots before ParseDouble, so "12,50" is passed as
                                        // "12.50".
                                        price.Prezzo = !(priceListName == StringTable.GetParameterName(1054604)) ? new double?(0.0) : new double?(ParseDouble(row.Field<string>(StringTable.GetParameterName(1054651)).Replace(',', '.')));
                                        price.Id = Guid.NewGuid();
                                        importedPrices.Add(price);
                                        // The version comes from the list. For a new or changed
                                        // list this is the brand's current version; an unchanged
                                        // list keeps its stored one.
                                        price.LastUpdateVersion = priceList.LastUpdateVersion;
                                        this.CurrentExchange.PrezzoListino.Lista.Add(price);
                                    }
                                    else
                                    {
                                        double? newPrice = new double?(!(priceListName == StringTable.GetParameterName(1054604)) ? 0.0 : ParseDouble(row.Field<string>(StringTable.GetParameterName(1054651)).Replace(',', '.')));
                                        // Counts as changed when the values differ or when exactly
                                        // one side is null. For example, stored 10.0 against new
                                        // 10.0 is unchanged, while stored null against 0.0 is
                                        // changed because HasValue differs.
                                        changed = changed || !(price.Prezzo.GetValueOrDefault() == newPrice.GetValueOrDefault() & price.Prezzo.HasValue == newPrice.HasValue);
                                        price.Prezzo = newPrice;
                                        changed = changed || price.Status != velsaVex.Models.Stato.Attivo;
                                        price.Status = new velsaVex.Models.Stato?(velsaVex.Models.Stato.Attivo);
                                        // Added even when unchanged, so the existing price is not
                                        // cancelled in the sweep below.
                                        importedPrices.Add(price);
                                        if (changed)
                                        {
                                            price.LastUpdateVersion = priceList.LastUpdateVersion;
                                            this.CurrentExchange.PrezzoListino.Lista.Add(price);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing row is logged with its position, and the loop carries on
                            // with the next row.
                            velsaVex.DataExchange.DataExchangeWriteLog writeLog = new velsaVex.DataExchange.DataExchangeWriteLog();
                            writeLog.ProcessName = StringTable.GetParameterName(975786);
                            writeLog.RowNumber = new int?(rowNumber);
                            writeLog.ErrorMessage = ex.Message;
                            writeLog.Write();
                        }
                    }
                    // Reloads the list's prices that are not yet cancelled, together with their
                    // articles. Any whose Id is missing from importedPrices is marked Cancellato,
                    // stamped with the list version and added to the exchange.
                    foreach (velsaVex.Models.PrezzoListino existing in context.PrezziListini.Include(x => x.Articolo).Where(x => x.Status != velsaVex.Models.Stato.Cancellato && x.Listino_Id == priceList.Id).AsNoTracking().ToList())
                    {
                        if (!importedPrices.Select(new Func<velsaVex.Models.PrezzoListino, Guid>(DelegateCache.Selectors.GetPriceId)).Contains(existing.Id))
                        {
                            existing.Status = new velsaVex.Models.Stato?(velsaVex.Models.Stato.Cancellato);
                            existing.LastUpdateVersion = priceList.LastUpdateVersion;
                            this.CurrentExchange.PrezzoListino.Lista.Add(existing);
                        }
                    }
                    // A file is written only when this pass produced at least one list or price
                    // record.
                    if (this.CurrentExchange.Listino.Lista.Count > 0 || this.CurrentExchange.PrezzoListino.Lista.Count > 0)
                    {
                        // The name is formatted from the list Id, the previous version and the
                        // current version; for example, brand version 7 gives 6 and 7. With no
                        // brand version, both are null.
                        string fileName = string.Format(StringTable.GetParameterName(968925), priceList.Id, brand.LastUpdateVersion.HasValue ? new int?(brand.LastUpdateVersion.GetValueOrDefault() - 1) : new int?(), brand.LastUpdateVersion);
                        // The path joins IQuoteContext.LibPath, the brand's LibraryFolder and the
                        // file name through a format parameter.
                        string filePath = string.Format(StringTable.GetParameterName(968948), velsaVex.DAL.IQuoteContext.LibPath, brand.LibraryFolder, fileName);
                        this.CurrentExchange.WriteXml(filePath, false, "", "", priceListName, null, new Guid?(), false, null);
                        exportedFiles.Add(filePath);
                    }
                }
                // The closing trace with the UTC time is written once, after both lists are done.
                new velsaVex.DataExchange.DataExchangeWriteLog().WriteTrace(string.Format(StringTable.GetParameterName(975497), DateTime.UtcNow));
            }
            catch (Exception ex)
            {
                // An exception here ends the import for any list not yet processed; it is logged
                // with ErrorID 5163 and no row number.
                velsaVex.DataExchange.DataExchangeWriteLog writeLog = new velsaVex.DataExchange.DataExchangeWriteLog();
                writeLog.ProcessName = StringTable.GetParameterName(1025851);
                writeLog.ErrorID = 5163;
                writeLog.ErrorMessage = ex.Message;
                writeLog.Write();
            }
            return 0;
        }
    }
}
