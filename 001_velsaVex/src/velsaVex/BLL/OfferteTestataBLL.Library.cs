using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.BLL
{
    public partial class OfferteTestataBLL
    {
        /// <summary>
        /// The library brands with their state for user idUser: a free brand is FreeScaricato once in the
        /// price lists of his workgroup, else FreeDaScaricare; a brand under request takes the state and
        /// date of his latest request (none: Pending, else Accettato or Rifiutato), else stays
        /// NonAncoraRichiesto. Kept are the group brands and the brands whose state a chosen filter asks
        /// for: toRequest (not yet asked, free to add), waiting (pending), refused, acquired (accepted,
        /// free added). Null when the brands can't be read.
        /// </summary>
        public List<BrandWithState> GetBrands(Guid idUser, bool toRequest, bool waiting, bool refused, bool acquired)
        {
            List<BrandWithState> brands = new BrandController().GetBrandsWithState();
            if (brands == null)
                return null;

            List<RichiestaBrand> requests = idUser == Guid.Empty ? new List<RichiestaBrand>() : new RichiestaBrandController().GetUserRequests(idUser);
            Guid? workgroup = idUser == Guid.Empty ? null : new UserAnagraficaWorkgroupController().FindWorkgroupById(idUser)?.RifWorkgroup?.Id;
            WorkgroupTenantListinoController assignments = new WorkgroupTenantListinoController();

            foreach (BrandWithState brand in brands)
            {
                brand.Parent = brand.RifBrand.Parent;
                brand.LogoPath = RetrieveBrandLogoPathForRequests(brand.RifBrand);
                brand.FileTypes = brand.RifBrand.FileTypes;
                brand.Languages = brand.RifBrand.Languages;
                RichiestaBrand last = requests.Where(r => r.RifBrand_Id == brand.Id).OrderByDescending(r => r.Data_Richiesta).FirstOrDefault();
                if (brand.RifBrand.Tipo_Condivisione == TipoCondivisioneBrand.FreeScaricabile)
                {
                    brand.Stato = workgroup != null && assignments.IsAssigned(workgroup.Value, brand.Id) ? BrandState.FreeScaricato : BrandState.FreeDaScaricare;
                }
                else if (last != null)
                {
                    brand.Stato = last.Stato == null ? BrandState.Pending : last.Stato == StatoRichiesta.Accettato ? BrandState.Accettato : BrandState.Rifiutato;
                    brand.Data_Richiesta = last.Data_Richiesta;
                }
            }

            return brands.Where(b => b.IsFather
                || toRequest && (b.Stato == BrandState.NonAncoraRichiesto || b.Stato == BrandState.FreeDaScaricare)
                || waiting && b.Stato == BrandState.Pending
                || refused && b.Stato == BrandState.Rifiutato
                || acquired && (b.Stato == BrandState.Accettato || b.Stato == BrandState.FreeScaricato)).ToList();
        }
    }
}
