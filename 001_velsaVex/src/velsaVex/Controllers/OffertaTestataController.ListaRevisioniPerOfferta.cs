/*
 * Returns the newest revision of an offer in the caller's workgroup, followed by the revisions
 * that CollectRevisedOffers adds. The workgroup name comes from a request header when that header
 * is present, and from the session otherwise. The requested id only identifies the offer code. The
 * newest non-cancelled version with that code is what gets loaded, together with its related
 * entities and properties. Any exception is logged and turns into a null response.
 */
using velsaVex.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using velsaVex.Models;
using System.Web.Http;
using velsaVex.DataExchange;
using System.Data.Entity;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        [HttpGet]
        [Route("api/OffertaTestata/ListaVersioniPerOfferta/{OffertaTestataId}/{AllVersions}")]
        public IQueryable<OffertaTestata> ListaRevisioniPerOfferta(Guid OffertaTestataId, bool AllVersions)
        {
            try
            {
                var requestOverrides = ReadAuthHeaders();
                string workgroupName;
                // The header value, when present, takes precedence over the session workgroup.
                // With no session, the name ends up null.
                if (requestOverrides != null && requestOverrides.ContainsKey(ResourceStrings.StringTable.GetParameterName(26334)))
                    workgroupName = requestOverrides[ResourceStrings.StringTable.GetParameterName(26334)];
                else
                    workgroupName = HttpContext.Current?.Session?[TabelleRitornate.strWorkgroup]?.ToString();

                var stesso_workgroup = db.Workgroups.FirstOrDefault(x => x.Descrizione.Equals(workgroupName) && x.Tenant.Id == db.CurrentTenant.Id);
                var dataOrigine = db.OfferteTestata.FirstOrDefault(x => x.Id == OffertaTestataId);
                // Sorting by VersionNumber ascending and taking Last() picks the highest version.
                // For example, with versions 1, 2 and 3 where 3 is cancelled, version 2 is chosen.
                // An empty result makes Last() throw.
                var offertaMax = db.OfferteTestata.Where(x => x.Codice == dataOrigine.Codice && x.Status != Stato.Cancellato && x.Workgroup.Id == stesso_workgroup.Id)
                    .OrderBy(x => x.VersionNumber).ToList().Last();
                // From here on, the newest revision is loaded instead of the one requested.
                OffertaTestataId = offertaMax.Id;

                var data = new List<OffertaTestata>();
                var dataResult = db.OfferteTestata
                 .Include(x => x.AnaCliente.Indirizzi.Select(a => a.RifCountry))
                 .Include(x => x.AnaClienteIndirizzo.RifCountry)
                 .Include(x => x.RifLanguage)
                 .Include(x => x.AnaCliente)
                 .Include(x => x.RifConfigurazioneUnitaMisura)
                 .Include(x => x.CurrentCheckout.CheckoutId.Utente)
                 .Include(x => x.ArchivedCheckout.CheckoutId.Utente)
                 .Include(x => x.PermessiUtente)
                 .Include(x => x.DefTipoCliente1_Informazione.Descrizione)
                 .Include(x => x.DefTipoCliente2_Informazione.Descrizione)
                 .Where(x => x.Id == OffertaTestataId);

                if (dataResult.Count() == 0)
                    return null;

                var offertaTestata = dataResult.First();

                if (offertaTestata == null)
                    return null;
                // Properties are loaded by a separate call, not through the Includes above.
                offertaTestata.Proprieta = CaricaProprietaTestata(offertaTestata.Id);

                data.Add(offertaTestata);
                // The AllVersions flag is passed through, and the list is extended in place.
                CollectRevisedOffers(offertaMax.Id, ref data, AllVersions);

                return data.AsQueryable();
            }
            catch (Exception ex)
            {
                // Every failure, including an empty revision list, is logged with a fixed error id
                // before returning null.
                DataExchangeWriteLog dl = new DataExchangeWriteLog
                {
                    ErrorID = 3162,
                    ErrorMessage = ex.Message
                };
                dl.WriteLog();
                return null;
            }
        }
    }
}
