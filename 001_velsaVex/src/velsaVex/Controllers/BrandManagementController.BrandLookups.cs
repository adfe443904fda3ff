using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class BrandManagementController : ControllerBase<BrandManagement>
    {
        internal bool HasBrandManagement(Guid brandId)
        {
            // True if any management row references this brand, regardless of manager.
            return db.BrandManagements.Where(x => x.RifBrand != null && x.RifBrand.Id == brandId)
                .Any();
        }

        /// <summary>
        /// If a manager runs several brands, which one is returned is unspecified; null when none.
        /// </summary>
        internal Brand GetBrandByManager(Guid managerId)
        {
            return db.BrandManagements.Include(x => x.RifBrand)
                .Where(x => x.RifManager != null && x.RifManager.Id == managerId && x.RifBrand != null)
                .Select(x => x.RifBrand)
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns shared brands (Tipo_Condivisione UnderRequest) with at least one non-cancelled list; each
        /// brand is queried once, so this issues one count query per brand.
        /// </summary>
        private List<Brand> GetBrandsForApiceManager()
        {
            List<Brand> list = new List<Brand>();

            //Recupero la lista di tutti i brand
            List<Brand> tmpListBrand = db.Brands.Include(x => x.Parent).Where(x => x.Tipo_Condivisione == velsaVex.Enums.TipoCondivisioneBrand.UnderRequest).ToList();
            if (tmpListBrand != null)
            {
                if (tmpListBrand.Count > 0)
                {
                    foreach (Brand _brand in tmpListBrand)
                    {
                        // Brands whose parent is a group are skipped entirely; they are
                        // represented through that group instead.
                        if (_brand.Tipo == TipoBrand.SystemGroup)
                        {
                            // A group brand has no lists of its own here: it qualifies when any
                            // non-cancelled list belongs to a brand whose parent is this group.
                            if (db.Listini.Where(x => x.RifIdBrand != null && x.RifIdBrand.Parent != null && x.RifIdBrand.Parent.Id == _brand.Id && x.Status != Stato.Cancellato)
                                .Any())
                            {
                                //Per evitare risultati doppioni, il brend system group lo aggiungo alla lista solo se non gia presente
                                if (!list.Where(y => y.Id == _brand.Id)
                                    .Any())
                                    list.Add(_brand);
                            }
                        }
                        else if (_brand.Parent == null || _brand.Parent.Tipo != TipoBrand.SystemGroup)
                        {
                            //Se non è in nessun gruppo allora aggiungo di default perche rientra nel brand main della concessionaria
                            if (db.Listini.Where(x => x.RifIdBrand != null && x.RifIdBrand.Id == _brand.Id && x.Status != Stato.Cancellato)
                                .Any())
                                list.Add(_brand);
                        }
                    }
                }
            }

            return list;
        }
    }
}
