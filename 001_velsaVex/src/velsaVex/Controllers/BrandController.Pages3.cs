using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;
using static velsaVex.BLL.OfferteTestataBLL;

namespace velsaVex.Controllers
{
    /// <summary>The brands of the library request page (moved out of BrandController.4, which stays out of the build).</summary>
    public partial class BrandController
    {
        internal List<BrandWithState> GetBrandsWithState()
        {
            try
            {

                // Excludes the "Libreria" label in any case, plus Custom and Invisible types.
                // Keeps root brands and children of System brands. Every brand starts as
                // NonAncoraRichiesto.
                var ListaBrandConStato = db.Brands.Include(x => x.Parent)
                            .Include(x => x.Listini)
                            .Where(x => !(x.Label.Equals("Libreria", StringComparison.OrdinalIgnoreCase))
                                        && (x.Tipo != TipoBrand.Custom)
                                        && (x.Tipo != TipoBrand.Invisible)
                                        && ((x.Parent == null) || (x.Parent.Tipo == TipoBrand.System)))
                                        .Select(x => new BrandWithState()
                                        {
                                            Id = x.Id,
                                            Stato = BrandState.NonAncoraRichiesto,
                                            Descrizione = x.Label,
                                            RifBrand = x,
                                            IsGroupBrand = x.Tipo == TipoBrand.SystemGroup
                                        })
                                        .ToList();


                if (ListaBrandConStato != null)
                {
                    foreach (var Brand in ListaBrandConStato)
                    {
                        // The lookup finds the brand's own entry, so IsFather is true exactly when
                        // its type is SystemGroup.
                        Brand.IsFather = ListaBrandConStato.Any(x => x.RifBrand.Id == Brand.Id && x.RifBrand.Tipo == TipoBrand.SystemGroup);
                        // Note stays null when the brand has no XmlParse.
                        if (Brand.RifBrand.XmlParse != null)
                        {
                            BrandSettings Settings = new BrandSettings();
                            Settings.ReadXmlDb(Brand.RifBrand.XmlParse);
                            Brand.Note = Settings.LibraryNotes;
                        }
                    }
                }
                return ListaBrandConStato;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                {
                    ErrorID = 3004,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                // Null on any failure. Callers must tell it apart from an empty list.
                return null;
            }
        }
    }
}
