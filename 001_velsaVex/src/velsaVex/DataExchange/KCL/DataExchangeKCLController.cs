/*
 * Turns the group items of one imported export item into offer rows (OffertaRiga) for the offer
 * with the given id. The installer user, the offer's price lists and the tenant's currencies are
 * loaded once, and then each item is matched to a price list by model. A matched item with a price
 * is built by OffertaTestataController. Otherwise a known article becomes the row, or a bare row
 * is filled from the import data, marked as missing data and given its connections. One tenant
 * context serves every lookup and save, and any exception is logged and turns the result into
 * null.
 */
using velsaVex.Controllers;
using velsaVex.DataExchange.KCL;
using velsaVex.DataExchange.KCL.Models;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.DataExchange.KCL
{
    public partial class DataExchangeKCLController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns the rows built, or null when the item has no group items or anything throws. The
        /// riga parameter is a local copy, so the caller's counter does not change. Inside a group
        /// it grows by 2 before each item: riga 10 with three items gives rows 12, 14 and 16.
        /// </summary>
        internal List<OffertaRiga> BuildOfferRows(ExportItems jsonItem, Guid id, string fileDWGItem, Guid? offertaRigaGroup_ExtendedId, int riga, string connectionStringTenant)
        {
            try
            {
                // The DWG path is composed once before the loop, and every bare row built below
                // reuses that one value.
                fileDWGItem = ComposeFileDirection(fileDWGItem, true);

                // An empty group id is treated as no group, so the group test in the loop and the
                // controller calls see null for both cases.
                if (offertaRigaGroup_ExtendedId != null && offertaRigaGroup_ExtendedId == Guid.Empty)
                {
                    offertaRigaGroup_ExtendedId = null;
                }

                // The one context is used for all reads and saves in the batch and is disposed on
                // every exit, the early null return included.
                using (var dbContext = new DAL.IQuoteContext(false, 300, connectionStringTenant))
                {
                    // The context is already open here, and the using block disposes it after this
                    // early return.
                    if (jsonItem?.GroupItems == null || (jsonItem?.GroupItems != null && jsonItem.GroupItems.Count() == 0))
                    {
                        return null;
                    }

                    Dictionary<string, string> LiteApplicationConfigurations = GetLiteApplicationConfigurations();

                    // The indexer throws when the key is absent, and the catch then returns null.
                    // The matched user's Id is later read without a null check, so the installer
                    // user must exist as a login.
                    var installerUser = LiteApplicationConfigurations["Installer_User"];
                    var currentloginUser = dbContext.LoginUsers.AsNoTracking().FirstOrDefault(x => x.LogName.Equals(installerUser, StringComparison.OrdinalIgnoreCase));

                    // Brands of both the sales list and the cost list are loaded eagerly because
                    // the no-price branch reads them. Ordering by Sort makes the match below pick
                    // the lowest-Sort entry when several fit.
                    var listini = dbContext.ListiniOfferte.Include(x => x.Listino.RifIdBrand).Include(x => x.ListinoCosto.RifIdBrand).Where(x => x.Offerta != null && x.Offerta.Id == id).OrderBy(x => x.Sort).ToList();

                    // Only this tenant's currencies are loaded, and they are handed to every
                    // BuildOfferRow call.
                    var valute = dbContext.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Id == dbContext.CurrentTenant.Id).ToList();

                    // The controller uses the same tenant connection string and is disposed after
                    // the last item.
                    using (OffertaTestataController controller = new OffertaTestataController(connectionStringTenant))
                    {
                        var res = new List<OffertaRiga>();
                        foreach (var offertaRigaItem in jsonItem.GroupItems)
                        {
                            OffertaRiga offertaRiga = null;
                            Brand brand = null;
                            // Models are compared trimmed and case-insensitively, so " ab-12 "
                            // matches "AB-12". The cost-list side uses null-conditional access, so
                            // a missing cost list compares as null and never matches. The Listino
                            // side is read directly.
                            var listinoOfferta = listini.Where(li => offertaRigaItem.Model.Trim().Equals(li.Listino.ListiniOfferteChiaveBrandModelloMatch_ModelloFornitore.Trim(), StringComparison.OrdinalIgnoreCase) || offertaRigaItem.Model.Trim().Equals(li.ListinoCosto?.ListiniOfferteChiaveBrandModelloMatch_ModelloFornitore?.Trim(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                            int quantita = 1;
                            // TryParse sets the out value to 0 on failure, so it is reset to 1. A
                            // quantity such as 2.5 or an empty value therefore becomes 1.
                            if (!int.TryParse(offertaRigaItem.Quantity.ToString(), out quantita))
                            {
                                quantita = 1;
                            }

                            // Every row built here is of type Item.
                            var tipo = RowType.Item;
                            // Outside a group the counter never moves, so all rows share the
                            // incoming riga.
                            if (offertaRigaGroup_ExtendedId != null && offertaRigaGroup_ExtendedId != Guid.Empty)
                            {
                                riga = riga + 2;
                            }

                            //Si verifica se si deve aggiungere l'articolo
                            bool hasPrice = HasPriceForOffer(offertaRigaItem.Model, listinoOfferta, dbContext);

                            if (listinoOfferta != null)
                            {
                                if (hasPrice)
                                {
                                    // The current user's Id fills both user arguments of this
                                    // overload.
                                    offertaRiga = controller.BuildOfferRow(valute, id, currentloginUser.Id, listinoOfferta.Id, offertaRigaItem.Model, null, offertaRigaGroup_ExtendedId, riga, quantita, currentloginUser.Id, tipo);
                                }
                                else
                                {
                                    // The brand comes from the sales list first and falls back to
                                    // the cost list's brand. It stays null when neither list has
                                    // one.
                                    Guid productBrandId = Guid.Empty;

                                    //listino deve esistere sempre
                                    if (listinoOfferta.Listino != null)
                                    {
                                        if (listinoOfferta.Listino.RifIdBrand != null)
                                        {
                                            brand = listinoOfferta.Listino.RifIdBrand;
                                        }
                                    }
                                    if (brand == null && listinoOfferta.ListinoCosto != null)
                                    {
                                        if (listinoOfferta.ListinoCosto.RifIdBrand != null)
                                        {
                                            brand = listinoOfferta.ListinoCosto.RifIdBrand;
                                        }
                                    }

                                    // Guid.Empty signals that no article was found for this model
                                    // and brand, as the next test shows.
                                    productBrandId = FindArticleId(offertaRigaItem.Model, brand, dbContext);

                                    if (productBrandId != Guid.Empty)
                                    {
                                        // A one-element list carries a stub row holding only the
                                        // article Id, type and quantity. This overload of
                                        // BuildOfferRow uses it as input.
                                        var itemsHashTable = new List<OffertaRiga>();
                                        itemsHashTable.Add(new OffertaRiga
                                        {
                                            Tipo = tipo,
                                            RifArticolo = new Articolo
                                            {
                                                Id = productBrandId
                                            },
                                            Quantita = quantita,
                                        });
                                        offertaRiga = controller.BuildOfferRow(valute, id, null, currentloginUser.Id, itemsHashTable, offertaRigaGroup_ExtendedId, riga, null, false);
                                    }
                                    else
                                    {
                                        // With no article, a bare row is created and then filled
                                        // field by field from the imported item.
                                        offertaRiga = controller.CreateOffertaRiga(id, currentloginUser.Id, tipo, offertaRigaGroup_ExtendedId, riga, null, false);

                                        offertaRiga.Modello = offertaRigaItem.Model;
                                        offertaRiga.Quantita = quantita;
                                        offertaRiga.DescrizBreve = offertaRigaItem.Category;
                                        offertaRiga.DescrizCompleta = offertaRigaItem.Specs;
                                        offertaRiga.PosizioneValore = offertaRigaItem.ItemNumber;

                                        var manufacturerName = offertaRigaItem.MfrName;
                                        if (!String.IsNullOrEmpty(manufacturerName))
                                        {
                                            // When no registry entry has this name, the supplier
                                            // and its Id are both left null.
                                            offertaRiga.RifFornitore = dbContext.Anagrafiche.FirstOrDefault(x => x.Ragionesociale.Equals(manufacturerName));
                                            offertaRiga.RifFornitore_Id = offertaRiga.RifFornitore?.Id;
                                        }

                                        offertaRiga.Missingdata = true;
                                        offertaRiga.Filedwg = fileDWGItem;
                                        offertaRiga.Filephoto = ImportFileFromUrl(offertaRigaItem.ImageURL, Enums.FileCategory.Pictures, dbContext);
                                        offertaRiga.Filetechnics = ImportFileFromUrl(offertaRigaItem.CutsheetpdfURL, Enums.FileCategory.Technics, dbContext);
                                        // Each connection array is read without a null check. The
                                        // categories are handled in this order: drain, electrical,
                                        // gas, HVAC, steam, then water, and an empty array is
                                        // skipped.
                                        if (offertaRigaItem.DrainItems.Length > 0)
                                        {
                                            CreaAllacciamenti(offertaRiga, offertaRigaItem.DrainItems, dbContext);
                                        }
                                        if (offertaRigaItem.ElectricalItems.Length > 0)
                                        {
                                            CreaAllacciamenti(offertaRiga, offertaRigaItem.ElectricalItems, dbContext);
                                        }
                                        if (offertaRigaItem.GasItems.Length > 0)
                                        {
                                            CreaAllacciamenti(offertaRiga, offertaRigaItem.GasItems, dbContext);
                                        }
                                        if (offertaRigaItem.HvacItems.Length > 0)
                                        {
                                            CreaAllacciamenti(offertaRiga, offertaRigaItem.HvacItems, dbContext);
                                        }
                                        if (offertaRigaItem.SteamItems.Length > 0)
                                        {
                                            CreaAllacciamenti(offertaRiga, offertaRigaItem.SteamItems, dbContext);
                                        }
                                        if (offertaRigaItem.WaterItems.Length > 0)
                                        {
                                            CreaAllacciamenti(offertaRiga, offertaRigaItem.WaterItems, dbContext);
                                        }

                                        // Saving happens inside the loop, so rows finished before
                                        // a later failure remain stored even when the method
                                        // returns null.
                                        dbContext.SaveChanges();
                                    }
                                }
                            }
                            else
                            {
                                // Without a price list match, the brand is looked up by its
                                // description, ignoring case. A null brand is still passed to
                                // FindArticleId.
                                var brandName = offertaRigaItem.MfrName;
                                brand = dbContext.Brands.FirstOrDefault(x => x.Descrizione.Equals(brandName, StringComparison.OrdinalIgnoreCase));

                                Guid productBrandId = FindArticleId(offertaRigaItem.Model, brand, dbContext);

                                if (productBrandId != Guid.Empty)
                                {
                                    var itemsHashTable = new List<OffertaRiga>();
                                    itemsHashTable.Add(new OffertaRiga
                                    {
                                        Tipo = tipo,
                                        RifArticolo = new Articolo
                                        {
                                            Id = productBrandId
                                        },
                                        Quantita = quantita,
                                    });
                                    offertaRiga = controller.BuildOfferRow(valute, id, null, currentloginUser.Id, itemsHashTable, offertaRigaGroup_ExtendedId, riga, null, false);
                                }
                                else
                                {
                                    offertaRiga = controller.CreateOffertaRiga(id, currentloginUser.Id, tipo, offertaRigaGroup_ExtendedId, riga, null, false);

                                    // The new row is reloaded from this context by Id together
                                    // with its related data, so the field changes below are
                                    // tracked by dbContext and written by the save at the end. If
                                    // the Id is not found, the next assignment throws and the
                                    // method returns null.
                                    offertaRiga = dbContext.OfferteRighe
                                        .Include(x => x.RifArticolo.RifBrand.Parent)
                                        .Include(x => x.RifIdOfferta.Listini)
                                        .Include(x => x.RifIdOfferta.Valuta)
                                        .Include(x => x.RifFornitore)
                                        .Include(x => x.Parent)
                                        .Include(x => x.RifIdListino.Valuta)
                                        .Include(x => x.RifIdListinoCosto.Valuta)
                                        .Include(x => x.RifLinguaDescrizioneBreve)
                                        .Include(x => x.RifLinguaDescrizioneCompleta)
                                        .Include(x => x.DescrizBreve_Informazione.Descrizione.Descrizioni.Select(f => f.Lingua))
                                        .Include(x => x.Allacciamenti.Select(f => f.Allacciamento.Descrizioni.Select(d => d.RifLanguage)))
                                        .Include(x => x.Allacciamenti.Select(f => f.Allacciamento.Type))
                                        .Include(x => x.Allacciamenti.Select(f => f.Allacciamento.Simboli))
                                        .Include(x => x.Allacciamenti.Select(f => f.Proprieta.Select(p => p.Proprieta.Descrizioni.Select(d => d.Lingua))))
                                        .Include(x => x.Allacciamenti.Select(f => f.Proprieta.Select(p => p.Proprieta.StrValue)))
                                        .Include(x => x.Allacciamenti.Select(f => f.Proprieta.Select(p => p.StrValue.Descrizioni.Select(d => d.Lingua))))
                                        .Include(x => x.Allacciamenti.Select(f => f.Proprieta.Select(p => p.Proprieta.Um.Grandezza)))
                                        .Include(x => x.Allacciamenti.Select(f => f.CadHandles))
                                        .Include(x => x.Allacciamenti.Select(f => f.RigaOfferta))
                                        .Include(x => x.CadHandles)
                                        .Include(x => x.RifScaffaleIstanza)
                                        .FirstOrDefault(o => o.Id == offertaRiga.Id);

                                    offertaRiga.Modello = offertaRigaItem.Model;
                                    offertaRiga.Quantita = quantita;
                                    offertaRiga.DescrizBreve = offertaRigaItem.Category;
                                    offertaRiga.DescrizCompleta = offertaRigaItem.Specs;

                                    // Here the position is only overwritten when the import
                                    // supplies one, so the value from CreateOffertaRiga is kept
                                    // otherwise.
                                    if (offertaRigaItem.ItemNumber != null)
                                    {
                                        offertaRiga.PosizioneValore = offertaRigaItem.ItemNumber;
                                    }

                                    var manufacturerName = offertaRigaItem.MfrName;
                                    if (!String.IsNullOrEmpty(manufacturerName))
                                    {
                                        offertaRiga.RifFornitore = dbContext.Anagrafiche.FirstOrDefault(x => x.Ragionesociale.Equals(manufacturerName));
                                        offertaRiga.RifFornitore_Id = offertaRiga.RifFornitore?.Id;
                                    }

                                    offertaRiga.Missingdata = true;
                                    // An empty DWG path is stored as null rather than as an empty
                                    // string.
                                    offertaRiga.Filedwg = String.IsNullOrEmpty(fileDWGItem) ? null : fileDWGItem;
                                    // Files are imported only for URLs that are present. A missing
                                    // URL leaves the photo or technics field as CreateOffertaRiga
                                    // set it.
                                    if (offertaRigaItem?.ImageURL != null)
                                    {
                                        offertaRiga.Filephoto = ImportFileFromUrl(offertaRigaItem.ImageURL, Enums.FileCategory.Pictures, dbContext);
                                    }
                                    if (offertaRigaItem?.CutsheetpdfURL != null)
                                    {
                                        offertaRiga.Filetechnics = ImportFileFromUrl(offertaRigaItem.CutsheetpdfURL, Enums.FileCategory.Technics, dbContext);
                                    }
                                    if (offertaRigaItem.DrainItems.Length > 0)
                                    {
                                        CreaAllacciamenti(offertaRiga, offertaRigaItem.DrainItems, dbContext);
                                    }
                                    if (offertaRigaItem.ElectricalItems.Length > 0)
                                    {
                                        CreaAllacciamenti(offertaRiga, offertaRigaItem.ElectricalItems, dbContext);
                                    }
                                    if (offertaRigaItem.GasItems.Length > 0)
                                    {
                                        CreaAllacciamenti(offertaRiga, offertaRigaItem.GasItems, dbContext);
                                    }
                                    if (offertaRigaItem.HvacItems.Length > 0)
                                    {
                                        CreaAllacciamenti(offertaRiga, offertaRigaItem.HvacItems, dbContext);
                                    }
                                    if (offertaRigaItem.SteamItems.Length > 0)
                                    {
                                        CreaAllacciamenti(offertaRiga, offertaRigaItem.SteamItems, dbContext);
                                    }
                                    if (offertaRigaItem.WaterItems.Length > 0)
                                    {
                                        CreaAllacciamenti(offertaRiga, offertaRigaItem.WaterItems, dbContext);
                                    }

                                    dbContext.SaveChanges();
                                }
                            }

                            // Only non-null rows are collected, so the result can hold fewer rows
                            // than there were group items.
                            if (offertaRiga != null)
                            {
                                res.Add(offertaRiga);
                            }
                        }

                        return res;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is logged with the same error id and only the exception message.
                // The caller gets null, the same result as for empty input, and rows saved before
                // the failure are not removed.
                new DataExchangeWriteLog { ErrorID = 5645, ErrorMessage = ex.Message }.Add();
                return null;
            }
        }
    }
}
