/*
 * Loads the Informazione records of one type that the caller may see: global ones, those of the
 * current tenant with no workgroup, and those of the given workgroup. Descriptions, visibility,
 * tenant and workgroup are loaded eagerly, and each record's Lingua is then resolved from its
 * LinguaId. When convert is set and an lcid is given, every description is filled for that
 * language. Any exception is logged with error code 3082 and null is returned, so callers must
 * handle null as well as an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using velsaVex.Models;
using velsaVex.DAL;
using System.Data.Entity;
using Azure.Storage.Blobs.Models;

namespace velsaVex.Controllers
{
    public partial class InformazioneController : ControllerBase<Informazione>
    {
        #region Metodi

        internal List<Informazione> ListInformazioni(TipoInformazione tipoInformazione, bool convert = false, int? lcid = null, Guid? workgroupID = null)
        {
            try
            {
                var informativa = db.Informazioni
                    .Include(item => item.Parent.Descrizione)
                    .Include(item => item.InformazioniVisibility.Select(i => i.Tenant))
                    .Include(item => item.InformazioniVisibility.Select(i => i.Workgroup))
                    .Include(item => item.Workgroup)
                    .Include(item => item.Tenant)
                    .Include(item => item.Descrizione)
                    .Where(item =>
                        (item.Type == tipoInformazione) &&
                        (

                            (item.Workgroup == null && item.Tenant == null) || (
                                item.Tenant != null && item.Tenant.Id == db.CurrentTenant.Id
                                && item.Workgroup == null
                            ) || (
                                item.Workgroup != null && item.Workgroup.Id == workgroupID
                            )
                        )
                    ).ToList();

                informativa?.ForEach(informazione => {
                    // The language is fetched per record with Find, since the Include chain above
                    // does not load it.
                    informazione.Lingua = db.Lingue.Find(informazione.LinguaId);
                });

                if (workgroupID != null && informativa != null)
                {
                    informativa.RemoveAll(item => (item.Workgroup != null && item.Workgroup.Id != workgroupID));
                }

                // Sorting by base description happens only when no record is tenant- or
                // workgroup-scoped, an empty list included; otherwise the query's order is kept.
                if (!informativa.Where(i => i.Workgroup != null || i.Tenant != null).Any())
                {
                    informativa = informativa.OrderBy(item => item.Descrizione.DescrizioneBase).ToList();
                }

                if (convert)
                {
                    if (lcid != null && informativa != null)
                    {
                        if (informativa.Count > 0)
                        {
                            var lingua = db.Lingue.Where(item => item.Lcid == lcid).FirstOrDefault();

                            if (lingua == null)
                            {
                                // An unknown lcid falls back to 1033 (English, United States); if
                                // that is missing too, lingua stays null and is still passed on.
                                lingua = db.Lingue.Where(item => item.Lcid == 1033).FirstOrDefault();
                            }

                            // Built with the current tenant's description, or with null when there
                            // is no current tenant.
                            ValoreLocalizzatoDescrizioneController descrizioneController = new ValoreLocalizzatoDescrizioneController(db.CurrentTenant?.Descrizione);

                            foreach (var informazione in informativa)
                            {
                                if (informazione.Descrizione != null)
                                {
                                    descrizioneController.CopyIQFieldToFillWithLanguage(informazione.Descrizione, lingua);
                                }
                            }
                        }
                    }
                }

                return informativa;
            }
            catch (Exception ex)
            {
                // The error is only logged, so control falls through to return null.
                new DataExchange.DataExchangeWriteLog() { ErrorID = 3082, ErrorMessage = ex.Message }.Write();
            }
            return null;
        }

        #endregion Metodi
    }
}
