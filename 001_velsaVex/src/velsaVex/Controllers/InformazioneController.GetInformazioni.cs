/*
 * Returns, for a GET request, the information records visible to the caller's workgroup,
 * optionally filtered by type. The workgroup comes from the Settore auth value within the current
 * tenant. The query eagerly loads children, localized descriptions with their languages and
 * visibility entries. It then keeps global, tenant-level and workgroup-level records, and refines
 * both parents and children in memory by whether visibility entries exist.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;
using System.Linq.Expressions;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class InformazioneController : ControllerBase<Informazione>
    {
        [ResponseType(typeof(IQueryable<Informazione>))]
        [HttpGet]
        [Route("api/informazione/GetInformazioni/{InfType}")]
        public IHttpActionResult GetInformazioni(TipoInformazione InfType)
        {
            try
            {
                var dictQueryParams = ReadAuthHeaders();
                //Recupero il workgroup
                string settore = dictQueryParams["Settore"];
                // The workgroup is matched by description, ignoring case, and only within the
                // current tenant; with no match the action returns null instead of a result.
                var wgrp = db.Workgroups.FirstOrDefault(t => t.Tenant.Id == db.CurrentTenant.Id && t.Descrizione.Equals(settore, StringComparison.OrdinalIgnoreCase));
                //controllo se ho trovato il workgroup
                if (wgrp == null)
                    return null;
                // prendo tutte le informazioni dei valori localizzati 
                var q = db.Informazioni.Include(p => p.InformazioniFiglie.Select(t => t.Descrizione.Descrizioni.Select(l => l.Lingua)))
                .Include(p => p.Descrizione.Descrizioni.Select(l => l.Lingua))
                .Include(p => p.InformazioniVisibility.Select(t => t.Workgroup))
                .Include(p => p.InformazioniVisibility.Select(t => t.Tenant))
                .Where(t => (t.Workgroup == null && t.Tenant == null) || (t.Tenant != null && t.Tenant.Id == db.CurrentTenant.Id && t.Workgroup == null) || (t.Workgroup != null && t.Workgroup.Id == wgrp.Id));

                // nonDefinita means no type filter, so records of every type are returned.
                if (InfType != TipoInformazione.nonDefinita)
                {
                    //controllo sul tipo di informazione
                    //se il tipo non è specificato restituisco tutto
                    q = q.Where(t => (int)t.Type == (int)InfType);
                }

                List<Informazione> res = new List<Informazione>();
                res = q.ToList();
                // Each parent's children are narrowed in place with the same rule applied to the
                // parents below.
                res.ForEach(t =>
                {
                    // aggiungendo le informazioni del figlie nel risultato
                    t.InformazioniFiglie = t.InformazioniFiglie != null ? t.InformazioniFiglie.Where(w => (w.InformazioniVisibility.Count() > 0 && w.Workgroup != null && w.Workgroup.Id == wgrp.Id)
                        || (w.InformazioniVisibility.Count() > 0 && w.Tenant != null && w.Tenant.Id == db.CurrentTenant.Id)
                        || (w.InformazioniVisibility.Count() == 0 && w.Tenant == null && w.Workgroup == null)).ToList() : null;
                });
                // Records with visibility entries are kept when tied to this workgroup or tenant,
                // and records without any only when fully global. For example, a tenant-level
                // record with no visibility entries passes the query but is dropped here.
                return Ok(res.Where(t => (t.InformazioniVisibility.Count() > 0 && t.Workgroup != null && t.Workgroup.Id == wgrp.Id)
                    || (t.InformazioniVisibility.Count() > 0 && t.Tenant != null && t.Tenant.Id == db.CurrentTenant.Id)
                    || (t.InformazioniVisibility.Count() == 0 && t.Tenant == null && t.Workgroup == null)));
            }
            catch (Exception ex)
            {
                new DataExchange.DataExchangeWriteLog { ErrorID = 3078, ErrorMessage = ex.Message }.Save();
                // The 3078 code is both logged and sent as the body of the 500 response.
                return Content(HttpStatusCode.InternalServerError, 3078);
            }
        }
    }
}
