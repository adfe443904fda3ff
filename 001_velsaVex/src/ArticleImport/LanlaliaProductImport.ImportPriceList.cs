/*
 * Brings one brand's menu or OPD price list, and the price of each of its articles, into line with
 * an imported product export, then writes the collected changes to an XML file. ImportPriceList
 * finds or creates the Listino header and compares each exported product's price with the stored
 * PrezzoListino rows. Only new or changed records are queued into the shared CurrentExchange.
 * Stored rows the export did not match are marked Cancellato. Finally WriteXml serializes what was
 * queued, and the file path is appended to xmlFileNames.
 */
using System;
using System.Data.Entity;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Net.Http.Formatting;
using System.Xml.Serialization;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.DataExchange;
using velsaVex.DataExchange.Lanlalia;
using System.Data.Entity.Validation;
using iQuoteSQLiteManager;


namespace ArticleImport
{
    internal partial class LanlaliaProductImport : DataExchangeBaseController
    {
        /// <summary>
        /// The menu flag picks both the list ("Listino Menu" or "Listino Opd") and which price
        /// field of each product is read. countAffectedProduct grows by one for each product whose
        /// processing threw. The database is only read here, with AsNoTracking; changes leave
        /// through CurrentExchange.
        /// </summary>
        private void ImportPriceList(IQuoteContext db, Brand brand, NavigazioneTestata folder, Valuta valuta, ExportData exportData, ref int countAffectedProduct, ref List<string> xmlFileNames, bool menu) // brand, Folder Listino Root, valuta, export lista, int countAffectedProducts
        {
            // Gestione del Listino selezionato, come selezionato dall'utente              
            Listino thisListino = db.Listini.AsNoTracking().Where(l => l.Descrizione == (menu ? "Listino Menu" : "Listino Opd") && l.RifIdBrand_Id == brand.Id).FirstOrDefault();

            // This is the row number written to the error log. It is 1-based because it is
            // incremented before any other work on a product.
            int currentProductNo = 0;

            CurrentExchange.Brand = brand;

            if (thisListino == null)
            {
                // A new header gets a fresh Guid and the brand's current LastUpdateVersion, and it
                // is always queued.
                thisListino = new Listino();
                thisListino.Id = Guid.NewGuid();
                thisListino.Albero_Id = folder.Id;
                thisListino.Descrizione = (menu ? "Listino Menu" : "Listino Opd");
                thisListino.RifIdBrand_Id = brand.Id;
                thisListino.TipoListino = (menu ? TipoListino.ListinoMenu : TipoListino.ListinoOPD);
                thisListino.DataValidita = null;
                thisListino.Valuta_Id = valuta.Id;
                thisListino.Dataupdate = DateTime.UtcNow;
                thisListino.Status = Stato.Attivo;
                thisListino.LastUpdateVersion = brand.LastUpdateVersion;
                CurrentExchange.Listino.Lista.Add(thisListino);
            }
            else
            {
                // Only the folder, type, validity date or currency count as changes. Brand id,
                // Dataupdate and Status are overwritten, but a header that differs only in those
                // is not queued.
                bool areChanged = false;

                areChanged |= thisListino.Albero_Id != folder?.Id;
                thisListino.Albero_Id = folder.Id;
                areChanged |= thisListino.TipoListino != (menu ? TipoListino.ListinoMenu : TipoListino.ListinoOPD);
                thisListino.TipoListino = (menu ? TipoListino.ListinoMenu : TipoListino.ListinoOPD);
                thisListino.RifIdBrand_Id = brand.Id;
                areChanged |= thisListino.DataValidita != null;
                thisListino.DataValidita = null;
                areChanged |= thisListino.Valuta_Id != valuta.Id;
                thisListino.Valuta_Id = valuta.Id;
                thisListino.Dataupdate = DateTime.UtcNow;
                thisListino.Status = Stato.Attivo;
                if (areChanged)
                {
                    thisListino.LastUpdateVersion = brand.LastUpdateVersion;
                    CurrentExchange.Listino.Lista.Add(thisListino); // Aggiorno testata solo se ci sono variazioni
                }
            }

            // Leggo la lista degli Articoli del Brand, filtrando gli Articoli
            // Opzioni e kit gruppi BAR
            var listArticoliBrandDictionary = db.Articoli.AsNoTracking().Where(o => o.RifBrand_Id == brand.Id && o.Type == (short)ArticoliType.Products)
                .ToDictionary(n => n.Sku,n=>n);
            

            // These are the existing prices of this list, keyed by article id. If an article has
            // several rows, only the first is used. For a newly created header the fresh Id
            // matches nothing, so this is empty.
            var listArticoliLinkPrezziListino = db.PrezziListini.AsNoTracking()
                                               .Where(d => d.Listino_Id == thisListino.Id)
                                               .GroupBy(o => o.Articolo_Id.Value)
                                               .ToDictionary(g => g.Key, g => g.First());
            // Gestione dell'intero DataSet
            HashSet<Guid> changedPrize = new HashSet<Guid>();
            // This collects every price matched or created in this run. Its ids decide later which
            // stored rows stay active.
            var listaPrezzi = new List<PrezzoListino>();
            foreach (var exportDataItem in exportData.ProductList)
            {
                try
                {
                    currentProductNo ++;

                    String sku = GetValueString(exportDataItem.General.sku);

                    
                    // An unknown SKU leaves articolo null. That covers articles of other types or
                    // brands.
                    listArticoliBrandDictionary.TryGetValue(sku, out var articolo);

                    // Non è un Articolo gestito nel Listino Prezzi Lanlalia
                    if (articolo == null)
                    {
                        continue;
                    }
                        
                    bool needUpdate = false;

                    // This keeps the first occurrence of an article. With two export entries for
                    // SKU "A" priced 10 and 12, only 10 is applied.
                    if (!changedPrize.Add(articolo.Id)) 
                    {
                        continue;
                    }

                    listArticoliLinkPrezziListino.TryGetValue(articolo.Id, out var thisItem);

                    // Gestione del Prezzo per questo prodotto in listino
                    if (thisItem == null)
                    {
                        thisItem = new PrezzoListino();
                        thisItem.Articolo_Id = articolo.Id;
                        thisItem.Listino_Id = thisListino.Id;
                        // The nullable menu or opd price is read with .Value. A product without
                        // that price throws, and the catch below counts and logs it.
                        thisItem.Prezzo = (double)(menu ? exportDataItem.Price.price.menu.Value : exportDataItem.Price.price.opd.Value);
                        thisItem.Id = Guid.NewGuid();
                        listaPrezzi.Add(thisItem);
                        // New prices take the current brand version.
                        thisItem.LastUpdateVersion = brand.LastUpdateVersion;
                        CurrentExchange.PrezzoListino.Lista.Add(thisItem);                        
                    }
                    else
                    {                       
                        // The comparison runs before overwriting. A row that was not Attivo, such
                        // as a cancelled one, is reactivated and queued even if its price is the
                        // same. Unchanged rows still go into listaPrezzi so they are not cancelled
                        // later.
                        needUpdate |= thisItem.Prezzo != (double)(menu ? exportDataItem.Price.price.menu.Value : exportDataItem.Price.price.opd.Value);
                        thisItem.Prezzo = (double)(menu ? exportDataItem.Price.price.menu.Value : exportDataItem.Price.price.opd.Value);
                        needUpdate |= thisItem.Status != Stato.Attivo;
                        thisItem.Status = Stato.Attivo;
                        listaPrezzi.Add(thisItem);
                        if (needUpdate)
                        {
                            thisItem.LastUpdateVersion = brand.LastUpdateVersion;
                            CurrentExchange.PrezzoListino.Lista.Add(thisItem); // Aggiorno prezzo solo se varia.
                        }
                    }

                }
                catch (Exception ex)
                {
                    // The article was already added to changedPrize, so a later duplicate of its
                    // SKU is skipped rather than retried.
                    countAffectedProduct += 1;
                    new DataExchangeWriteLog() { ErrorID = 0,
                                                 ProcessName = "ManageListinoAndPrezzoListinoOrdDet_Order",
                                                 RowNumber = currentProductNo,
                                                 ErrorMessage = ex.Message }.Write();
                    continue;
                }
            }

            // This reloads the non-cancelled rows of the list from the database. Rows created in
            // this run are only queued, so they are not among them.
            var listArticoliLinkPrezziListinoEndProcess = db.PrezziListini.AsNoTracking()
                                               .Where(d => d.Listino_Id == thisListino.Id && d.Status != Stato.Cancellato)                                               
                                               .ToList();
            HashSet<Guid> processedIds = new HashSet<Guid>(
                listaPrezzi.Select(p => p.Id)
            );

            foreach (var listArticoliLinkPrezziListinoEnd in listArticoliLinkPrezziListinoEndProcess)
            {
                var item = listArticoliLinkPrezziListinoEnd;
                // A stored active row not matched in this run is cancelled. With stored rows for
                // A, B and C and an export containing A and B, C is marked Cancellato with the
                // current version.
                if (!processedIds.Contains(item.Id))
                {
                    item.Status = Stato.Cancellato;
                    item.LastUpdateVersion = brand.LastUpdateVersion;
                    CurrentExchange.PrezzoListino.Lista.Add(item);
                }
            }

            // The name embeds the list id and the version step. With LastUpdateVersion 8 it ends
            // in "_7_8.xml".
            var inputXml = $"Lanlalia_Menu_XML__Brand_{thisListino.Id}_{brand.LastUpdateVersion - 1}_{brand.LastUpdateVersion}.xml";
            string fullPath = $"{IQuoteContext.LibPath}\\{brand.LibraryFolder}\\{inputXml}";


            // This serializes everything queued into CurrentExchange, with the list's Descrizione
            // passed along.
            var ms1XML = CurrentExchange.WriteXml(fullPath, false, "", "", thisListino.Descrizione); // Export in xml degli articoli: listino articoli su xml

            xmlFileNames.Add(fullPath);
        }

    }
}
