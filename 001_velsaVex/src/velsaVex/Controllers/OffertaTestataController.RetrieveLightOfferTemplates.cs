/*
 * Serves a GET endpoint that returns template offer headers for a user. It finds the current
 * tenant's workgroup whose description matches the Tenant auth header, and asks navigation for
 * that user's keys under it. It then returns unarchived template offers whose ids appear among
 * those keys.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web;



namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        [Route("api/OffertaTestata/RetrieveLightOfferTemplates/{UtenteId}")]
        [HttpGet]
        public List<OffertaTestata> RetrieveLightOfferTemplates(Guid UtenteId)
        {
            try
            {
                Dictionary<String, String> headers = ControllerBase<OffertaTestata>.ReadAuthHeaders();
                // A missing Tenant header throws here, so the catch below returns an empty list.
                String Descrizione = headers["Tenant"];

                var ParentWorkgroup = db.Workgroups
                .FirstOrDefault(s => s.Tenant.Id == db.CurrentTenant.Id && s.Descrizione.Equals(Descrizione, StringComparison.OrdinalIgnoreCase));

                if (ParentWorkgroup == null)
                {
                    // An unmatched workgroup yields null, not an empty list as on the error path.
                    return null;
                }

                NavigazioneController controller = new NavigazioneController(db.CurrentTenant.Descrizione);
                var result = controller.GetNavigationKeys(db.CurrentTenant.Id, ParentWorkgroup.Id, UtenteId);

                // Only each key's first component is kept, and offers are matched by their own Id
                // against these values.
                var workgroupGuids = result.Select(x => x.Item1).ToList();

                return db.OfferteTestata.Where(o => o.Status == Stato.Template && o.ArchivedCheckout == null && workgroupGuids.Contains(o.Id)).ToList();
            }
            catch (Exception ex)
            {
                // Any failure is logged with a fixed error code and then swallowed.
                new DataExchangeWriteLog { ErrorID = 3648, ErrorMessage = ex.Message }.Log();
                return new List<OffertaTestata>();
            }
        }
    }
}
