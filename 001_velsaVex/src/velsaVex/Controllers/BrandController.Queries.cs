/*
 * Two brand endpoints scoped to the current tenant. One finds a workgroup by the name sent in the
 * auth headers, collects the distinct brand ids from its tenant listini, loads those brands plus
 * their parents, and returns the set with one entry per Id. The other prefixes a proposed brand
 * name with the tenant description and checks it against existing brand descriptions and a set of
 * forbidden characters, mapping each result to an HTTP status. Both log any exception with a fixed
 * error id.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    public partial class BrandController : ControllerBase<Brand>
    {
        [HttpGet]
        [Route("api/Brand/GetBrandsForActiveWorkgroup")]
        public IQueryable<Brand> GetBrandsForActiveWorkgroup()
        {

            try
            {

                #region REQUEST

                Dictionary<string, string> query_params = ControllerBase<Brand>.ReadAuthHeaders();
                // A missing "nomeBundle" entry makes the dictionary indexer throw, which ends in
                // the catch below and is logged as 5608.
                string nomeWorkgroup = query_params["nomeBundle"];

                #endregion

                #region LOAD DATA

                // The name match ignores case and is limited to the current tenant; no match
                // returns null rather than an empty set.
                Workgroup workgroup = this.db.Workgroups.FirstOrDefault(
                                                        p => p.Tenant.Id == this.db.CurrentTenant.Id &&
                                                        p.Descrizione.Equals(nomeWorkgroup, StringComparison.OrdinalIgnoreCase)
                                                        );
                if (workgroup == null)
                    return null;

                List<Guid> vIdBrand = db.WorkgroupsTenantListini
                                        .AsNoTracking()
                                        .Include(p => p.TenantListino.Listino.RifIdBrand)
                                        .Where(p => p.Workgroup.Id == workgroup.Id)
                                        .Select(p => p.TenantListino.Listino.RifIdBrand.Id)
                                        .Distinct()
                                        .ToList();

                List<Brand> vBrand = db.Brands.Include(p => p.Parent)
                                              .AsNoTracking()
                                              .Where(p => vIdBrand.Contains(p.Id)).ToList();

                // Parents are added so the caller also gets one level of hierarchy above each
                // listed brand.
                List<Brand> figli = vBrand.Where(p => p.Parent != null).Select(p => p.Parent).Distinct().ToList();
                vBrand.AddRange(figli);

                // Grouping by Id keeps the first instance per Id, so a parent that was also listed
                // directly appears once, e.g. A, B and P with A and B under P give A, B, P.
                return vBrand.GroupBy(p => p.Id).Select(g => g.First()).ToList().AsQueryable();

                #endregion


            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 5608, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }

        [ResponseType(typeof(Int32))]
        [Route("api/Brand/IsValidBrandName/{BrandName}/{IdBrand}")]
        [HttpGet]
        public IHttpActionResult IsValidBrandName(String BrandName, Guid IdBrand)
        {
            try
            {
                BrandName = ControllerBase<Brand>.TranslateNullTokens(BrandName, true);

                // A null or empty name after token translation yields 404.
                if (BrandName == null || "".Equals(BrandName))
                    return NotFound();

                string tenantName = db.CurrentTenant.Descrizione;
                // For tenant "T1" and name "Nova" this gives "T1 - Nova".
                BrandName = String.Format(@"{0} - {1}", tenantName, BrandName);

                bool IsValid = true;
                // Every brand is loaded and compared ignoring case; the brand whose Id is IdBrand
                // is skipped, so keeping its own name passes.
                foreach (var item in db.Brands.ToList())
                {
                    if (BrandName.Equals(item.Descrizione, StringComparison.OrdinalIgnoreCase) &&
                        item.Id != IdBrand)
                    {
                        IsValid = false;
                        break;
                    }
                }

                if (!IsValid)
                    return Conflict();


                // The tenant prefix is checked too, so a listed character in the tenant
                // description also gives 400.
                string[] charToException = new String[] { "(", ")", "\t", "\n", "!", "£", "%", "&", "_", "€" };
                IsValid = true;

                foreach (var item in charToException)
                    if (BrandName.Contains(item))
                    {
                        IsValid = false;
                        break;
                    }

                if (!IsValid)
                    return BadRequest();

                return Ok();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 3002, ErrorMessage = ex.Message }.WriteLogEntry();
                // The 500 response carries the error id as its body.
                return Content(HttpStatusCode.InternalServerError, 3002);
            }

        }
    }
}
