/*
 * Builds price-list exchange files for one brand from an imported table of rows. Rows are grouped
 * by their Pricelist column. Each group is matched by description to one of the brand's Listino
 * records, or a new one is created. Each row's ProductCode is then matched to a loaded article,
 * and its price is added, updated, reactivated or left alone. Stored prices missing from the group
 * are marked cancelled, and a file is written per pricelist only when something was queued.
 * Finally, brand pricelists absent from the input are cancelled, each in its own file, and every
 * written path is appended to Listini.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.DataExchange.ImportSPecial
{
    internal partial class ImportSPecialBrandController : DataExchangeBaseController
    {
        /// <summary>
        /// The prices table must have the columns Pricelist, Currency, ProductCode and Price, all
        /// read as strings. Results come back only through file paths appended to Listini and
        /// through the log. The method returns 0 on every path, including after a logged exception.
        /// </summary>
        internal int CreatePriceListList(DataTable prices, IQuoteContext db, Brand brand, Guid? ThreadID, ref List<string> Listini)
        {
            try
            {
                string BrandCategoryPath = "";
                if (brand.Parent != null) BrandCategoryPath = brand.Parent.Descrizione;
                List<string> PriceListVersions = new List<string>();

                if (brand == null)
                {
                    new DataExchangeWriteLog
                    {
                        ProcessName = "SearchBrand",
                        RowNumber = -1,
                        ErrorMessage = $"No brand found with name: {brand.Descrizione}",
                    }.WriteToLog();

                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }

                NavigazioneTestata testata = null;
                // The brand's first navigation header becomes the tree (Albero) of every pricelist
                // touched below. It may be null, in which case Albero_Id is set to null.
                testata = db.NavigazioniTestate.AsNoTracking().Where(n => n.Brand.Id == brand.Id).FirstOrDefault();
                if (testata == null)
                {
                    new DataExchangeWriteLog
                    {
                        ProcessName = "SearchNavigazione",
                        RowNumber = -1,
                        ErrorMessage = $"No Navigation found with BrandID: {brand.Id}",
                    }.WriteToLog();

                    new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                }

                // All articles of the brand are loaded once, so each row's product lookup below
                // runs in memory rather than as a query.
                List<Articolo> articoli = db.Articoli.Include(a => a.RifBrand).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id).AsNoTracking().ToList();

                #region PriceList
                // One group per distinct Pricelist value. For example, rows tagged "A", "B", "A"
                // give two groups, and the later cancellation pass tests pricelists against these
                // keys.
                List<IGrouping<string, DataRow>> lstPriceLists = prices.AsEnumerable().GroupBy(a => a.Field<string>("Pricelist")).ToList();

                foreach (IGrouping<string, DataRow> listino in lstPriceLists)
                {
                    // The currency comes only from the group's first row. Its mapped sign is
                    // matched against Valute.Sigla.
                    string sigla = getCurrencySign(listino.FirstOrDefault().Field<string>("Currency"));

                    // A new PriceList exchange is started for each group, so each pricelist
                    // collects its own changes and gets its own file.
                    de = new DataExchange(DataExchangeType.PriceList);
                    de.Brand = brand;

                    Valuta valuta = null;
                    valuta = db.Valute.AsNoTracking().Where(n => n.Sigla.Equals(sigla)).FirstOrDefault();
                    if (valuta == null)
                    {
                        new DataExchangeWriteLog
                        {
                            ProcessName = "SearchValuta",
                            RowNumber = -1,
                            ErrorMessage = $"No Valuta found with name: {sigla}",
                        }.WriteToLog();

                        new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                    }

                    string nomeListino = listino.Key;

                    // An existing pricelist is identified by its description together with the
                    // brand id. The same name under another brand does not match.
                    Listino lis = db.Listini.AsNoTracking().Where(n => n.Descrizione.Equals(nomeListino) && n.RifIdBrand_Id == brand.Id).FirstOrDefault();
                    bool isUpdateListino = false;
                    if (lis == null)
                    {
                        // A new pricelist gets a fresh Guid and the brand's current version, and
                        // is always queued. Because its id is not yet stored, the price and
                        // cancellation queries below find nothing for it.
                        lis = new Listino { Id = Guid.NewGuid() };
                        lis.Albero = testata;
                        lis.Albero_Id = testata?.Id;
                        lis.Descrizione = nomeListino;
                        lis.RifIdBrand = brand;
                        lis.RifIdBrand_Id = brand.Id;
                        lis.TipoListino = TipoListino.Prezzo;
                        lis.DataValidita = null;
                        lis.Valuta = valuta;
                        lis.Valuta_Id = valuta?.Id;
                        lis.Dataupdate = DateTime.UtcNow;
                        lis.Status = Stato.Attivo;
                        lis.LastUpdateVersion = brand.LastUpdateVersion;
                        de.Listino.Lista.Add(lis);

                        isUpdateListino = true;
                    }
                    else
                    {
                        // Each comparison ORs into the flag, so any one changed field queues the
                        // pricelist. Dataupdate, Status and the brand link are reassigned but
                        // never set the flag. If the tree, type, DataValidita and currency are
                        // already as expected, nothing is queued and LastUpdateVersion keeps its
                        // old value.
                        isUpdateListino |= (lis.Albero_Id != testata?.Id); lis.Albero = testata; lis.Albero_Id = testata?.Id;
                        isUpdateListino |= (lis.TipoListino != TipoListino.Prezzo); lis.TipoListino = TipoListino.Prezzo;
                        lis.RifIdBrand = brand;
                        lis.RifIdBrand_Id = brand.Id;
                        isUpdateListino |= (lis.DataValidita != null); lis.DataValidita = null;
                        isUpdateListino |= (lis.Valuta_Id != valuta?.Id); lis.Valuta = valuta;
                        lis.Valuta_Id = valuta?.Id;
                        lis.Dataupdate = DateTime.UtcNow;
                        lis.Status = Stato.Attivo;

                        if (isUpdateListino)
                        {
                            lis.LastUpdateVersion = brand.LastUpdateVersion;
                            de.Listino.Lista.Add(lis);
                        }
                    }                        

                    int i = 0;                        
                    Articolo articoloClone = null;
                    Articolo articoloOlder = null;

                    List<PrezzoListino> lstPrezziListini = new List<PrezzoListino>();

                    foreach (DataRow row in listino)
                    {
                        try
                        {
                            // The counter rises before any skip, so it is the 1-based position of
                            // the row within its group. It is used as the RowNumber logged when a
                            // row fails.
                            i++;
                            string CodiceArticolo = row.Field<string>("ProductCode");
                            Articolo ArtPadre = articoli.Where(a => a.Codice == CodiceArticolo).FirstOrDefault();
                            // Rows whose product code matches none of the brand's articles are
                            // dropped. They also never reach lstPrezziListini, so they cannot
                            // shield a stored price from cancellation.
                            if (ArtPadre == null) continue;

                            if (articoloClone != null && articoloClone != articoloOlder) articoloClone = articoloOlder;
                            if (articoloClone == null) articoloClone = articoloOlder;

                            // The flag is reused per row, so it is reset before the row's price
                            // comparison.
                            isUpdateListino = false;

                            // Skips a row whose article already has a price queued in this
                            // pricelist's exchange. This catches repeated product codes within a
                            // group.
                            if (de.PrezzoListino.Lista.Any(p => p.Articolo.Equals(ArtPadre))) continue;

                            // Stored prices are looked up by product code and pricelist id, one
                            // query per row.
                            PrezzoListino PrezListino = db.PrezziListini.Include(a => a.Articolo).Include(l => l.Listino)
                                .Where(p => p.Articolo.Codice == CodiceArticolo && p.Listino.Id == lis.Id).AsNoTracking().FirstOrDefault();
                            if (PrezListino == null)
                            {
                                PrezListino = new PrezzoListino()
                                {
                                    Articolo = ArtPadre,
                                    Articolo_Id = ArtPadre.Id,
                                    Listino = lis,
                                    Listino_Id = lis.Id,
                                    Prezzo = StringToDouble(row.Field<string>("Price")),
                                    Id = Guid.NewGuid()
                                };
                                // Every kept price, new or existing, is recorded here. The
                                // cancellation pass below spares exactly these ids.
                                lstPrezziListini.Add(PrezListino);
                                
                                // A new price takes the brand's current version, the same version
                                // the file is named with.
                                PrezListino.LastUpdateVersion = brand.LastUpdateVersion;
                                de.PrezzoListino.Lista.Add(PrezListino);
                            }
                            else
                            {
                                // Price is compared after parsing, so "10" and "10.0" count as
                                // unchanged if StringToDouble returns the same value for both.
                                isUpdateListino |= (PrezListino.Prezzo != StringToDouble(row.Field<string>("Price")));
                                PrezListino.Prezzo = StringToDouble(row.Field<string>("Price"));
                                // A price previously marked cancelled is reactivated and always
                                // queued, even when its value is unchanged.
                                if (PrezListino.Status == Stato.Cancellato) { isUpdateListino = true; PrezListino.Status = Stato.Attivo; }

                                lstPrezziListini.Add(PrezListino);
                                if (isUpdateListino)
                                {
                                    PrezListino.LastUpdateVersion = brand.LastUpdateVersion;
                                    de.PrezzoListino.Lista.Add(PrezListino);
                                }
                            }
                        }
                        catch(Exception ex)
                        {
                            new DataExchangeWriteLog
                            {
                                ProcessName = "CreatePriceListTable",
                                RowNumber = i,
                                ErrorMessage = ex.Message,
                            }.WriteToLog();
                        }
                    }

                    // Stored active prices of this pricelist whose ids were not kept above are
                    // marked cancelled. They take the pricelist's LastUpdateVersion, which stays
                    // at its older value when the pricelist itself was not queued.
                    List<PrezzoListino> delPrices = db.PrezziListini.Include(a => a.Articolo).Include(l => l.Listino)
                        .Where(l => l.Status!=Stato.Cancellato && l.Listino.Id == lis.Id).AsNoTracking().ToList();

                    foreach (PrezzoListino pl in delPrices)
                    {
                        if (!lstPrezziListini.Select(a => a.Id).Contains(pl.Id))
                        {
                            pl.Status = Stato.Cancellato;
                            pl.LastUpdateVersion = lis.LastUpdateVersion;
                            de.PrezzoListino.Lista.Add(pl);
                        }
                    }

                    //scrivo il listino su disco
                    if (de.Listino.Lista.Count > 0 || de.PrezzoListino.Lista.Count > 0)
                    {
                        // The name carries the pricelist id and the version step. For example,
                        // brand version 12 gives "<id>_11_12.iql" under
                        // LibPath/Db/<LibraryFolder>/.
                        string fileName = string.Format("{0}_{1}_{2}", lis.Id, (brand.LastUpdateVersion - 1), brand.LastUpdateVersion);
                        string filePath = string.Format("{0}/Db/{1}/{2}.iql", IQuoteContext.LibPath, brand.LibraryFolder, fileName);
                        de.WriteXml(filePath, false, "", "", listino.Key, null, null, false);
                        // Only pricelists that were actually written add a path for the caller.
                        Listini.Add(filePath);
                    }
                }

                // Reloads every pricelist of the brand, including those just processed, to find
                // the ones the input no longer mentions.
                List<Listino> lstListini = db.Listini.Include(l => l.Valuta).Include(l => l.RifIdBrand).Include(l => l.Albero)
                    .Where(l => l.RifIdBrand.Id == brand.Id).ToList();
                // verifico gli altri listini, se non arrivati, li disattivo
                foreach (Listino listino in lstListini)
                {
                    // A pricelist whose description matches no group key is cancelled and written
                    // to its own file. This applies whatever its current status, so an already
                    // cancelled pricelist is written again on each run that omits it.
                    if (lstPriceLists.Count(a => a.Key.Equals(listino.Descrizione)) == 0)
                    {
                        de = new DataExchange(DataExchangeType.PriceList);
                        de.Brand = brand;

                        listino.Dataupdate = DateTime.UtcNow;
                        listino.Status = Stato.Cancellato;
                        listino.LastUpdateVersion = brand.LastUpdateVersion;
                        de.Listino.Lista.Add(listino);

                        string fileName = string.Format("{0}_{1}_{2}", listino.Id, (brand.LastUpdateVersion - 1), brand.LastUpdateVersion);
                        string filePath = string.Format("{0}/Db/{1}/{2}.iql", IQuoteContext.LibPath, brand.LibraryFolder, fileName);
                        de.WriteXml(filePath, false, "", "", listino.Descrizione, null, null, false);
                        Listini.Add(filePath);
                    }
                }

                // The end-of-session entry is written here only when the method runs through
                // without an exception.
                new DataExchangeWriteLog().WriteNewSession(string.Format("[{0}] ***** END ***** CreatePriceListTable", DateTime.UtcNow));
                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions outside the per-row handler end the whole import. Paths already added
                // to Listini stay in the list.
                new DataExchangeWriteLog
                {
                    ProcessName = "Import pricelists",
                    ErrorID = 6088,
                    ErrorMessage = ex.Message,
                }.WriteToLog();                
            }

            return 0;
        }
    }
}
