/*
 * Serves brand records over Web API, limited to what the caller's workgroup can see. GetRecords
 * finds the workgroup named in an auth header and loads that workgroup's tenant price lists. It
 * attaches the non-Dummy lists to their brands, then adds every ancestor of those brands so the
 * hierarchy is complete, and applies the tenant's currency settings. PostBrand inserts a brand,
 * and RecordExists backs its conflict check. Each method catches exceptions, logs them through
 * DataExchangeWriteLog with its own error id, and returns null, false or a 500 result.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class BrandController : ControllerBase<Brand>
    {
        public BrandController() : base() { }

        public BrandController(string tenantName) : base(tenantName) { }

        public BrandController(IQuoteContext db) : base(db) { }

        public override IQueryable<Brand> GetRecords()
        {
            try
            {
                var retVal = new List<Brand>();
                var listini = db.Brands.Include(l => l.Parent).AsQueryable();

                // The header key comes from the string table, and its value must match a workgroup
                // description.
                var workgroup_descrizione = ReadAuthHeaders()[ResourceStrings.StringTable.GetParameterName(26334)];
                // The match is case-insensitive and limited to the current tenant's workgroups.
                var currentWorkgroup = db.Workgroups.FirstOrDefault(w => w.Tenant.Id == db.CurrentTenant.Id && w.Descrizione.Equals(workgroup_descrizione, StringComparison.OrdinalIgnoreCase));
                // An unknown workgroup yields null, not an empty result.
                if (currentWorkgroup == null)
                    return null;


                if (listini != null)
                {
                    if (listini.Count() > 0)
                    {


                        var workgroupslistini = db.WorkgroupsTenantListini
                            .Include(x => x.TenantListino.Listino.RifIdBrand)
                            .Include(x => x.TenantListino.Listino.Valuta)
                            .Include(x => x.Workgroup)
                            .Where(x => x.Workgroup.Id == currentWorkgroup.Id)
                            .ToList();

                        // Entries without a tenant price list are dropped so the lookup below can
                        // dereference TenantListino.Listino safely.
                        workgroupslistini.RemoveAll(w => w.TenantListino == null);

                        var brands = new List<Brand>();

                        foreach (Brand listino in listini)
                        {
                            var listiniparent = workgroupslistini.Where(w => w.TenantListino.Listino.RifIdBrand.Id == listino.Id);
                            if (listiniparent != null)
                            {
                                // Only brands with at least one linked price list are kept.
                                if (listiniparent.Count() > 0)
                                {
                                    // The brand's Listini is replaced with just this workgroup's
                                    // lists. A brand whose lists are all Dummy is still added,
                                    // with an empty list.
                                    listino.Listini = new List<Listino>();

                                    foreach (WorkgroupTenantListino workgrouplisting in listiniparent)
                                    {
                                        if (workgrouplisting.TenantListino.Listino.TipoListino != TipoListino.Dummy)
                                            listino.Listini.Add(workgrouplisting.TenantListino.Listino);
                                    }

                                    brands.Add(listino);
                                }
                            }
                        }


                        foreach (var brand in brands)
                        {
                            // Walks up the parent chain. For example, if brand C has parent B,
                            // which has parent A, retVal gets C, then B and A unless they are
                            // already present, so clients always receive the full ancestry.
                            var b = brand;
                            if (!retVal.Any(l => l.Id == b.Id))
                                retVal.Add(b);
                            while (b.Parent != null)
                            {
                                var t = retVal.Where(l => l.Id == b.Parent.Id).FirstOrDefault();
                                if (t == null)
                                {
                                    // Ancestors come from the Brands query, so they carry no
                                    // workgroup-filtered Listini.
                                    retVal.Add(listini.Where(l => l.Id == b.Parent.Id).FirstOrDefault());

                                }
                                b = b.Parent;

                            }
                        }

                        var tenantvalute = db.CurrentTenant != null ? db.TenantsValute.Include(t => t.Valuta).Where(t => t.Tenant.Id == db.CurrentTenant.Id).ToList() : new List<TenantValuta>();
                        var vctrl = new ValutaController(db.CurrentTenant?.Descrizione);
                        var valute = new List<Valuta>();

                        // The null check skips brands whose Listini was never set, such as
                        // ancestors added above.
                        retVal.ForEach(r => r.Listini?.ForEach(l => valute.Add(l.Valuta)));

                        valute.RemoveAll(v => v == null);

                        // Passes the collected currencies and the tenant's TenantValuta rows to
                        // ApplyTenantValues.
                        vctrl.ApplyTenantValues(valute, tenantvalute);

                    }
                }


                return retVal.AsQueryable();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wlog
                    = new DataExchangeWriteLog() { ErrorID = 2997, ErrorMessage = ex.Message };
                wlog.WriteLogEntry();

                return null;
            }
        }

        public IHttpActionResult PostBrand(Guid id, Brand record)
        {
            try
            {
                // Swaps the posted parent for the stored row with that Id before validation. If no
                // stored row matches, Parent becomes null.
                if (record.Parent != null)
                    record.Parent = db.Brands.Where(b => b.Id == record.Parent.Id).FirstOrDefault();

                if (this.ModelState.IsValid == false)
                {
                    return BadRequest(ModelState);
                }

                // Attaching and then marking the entry Added makes SaveChanges insert the record.
                db.Brands.Attach(record);
                db.Entry(record).State = EntityState.Added;

                try
                {
                    db.SaveChanges();

                }
                catch (DbUpdateException)
                {
                    // A failed save counts as a duplicate only when the Id already exists (409).
                    // Other failures are rethrown, logged by the outer catch, and returned as 500.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }

                // Returns 201 with a link built from the DefaultApi route.
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wlog
                    = new DataExchangeWriteLog() { ErrorID = 2998, ErrorMessage = ex.Message };
                wlog.WriteLogEntry();

                return this.Content(HttpStatusCode.InternalServerError, 2998);
            }
        }

        public IHttpActionResult PutBrand(Guid id, Brand record)
        {
            try
            {
                // The update is done by the base class's _PutRecord. This wrapper only logs errors
                // and turns them into a 500 result.
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wlog
                    = new DataExchangeWriteLog() { ErrorID = 2999, ErrorMessage = ex.Message };
                wlog.WriteLogEntry();

                return this.Content(HttpStatusCode.InternalServerError, 2999);
            }
        }

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Errors here return false, so PostBrand rethrows instead of returning Conflict.
                return db.Set<Brand>().Count(l => l.Id == id) > 0;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog wlog
                    = new DataExchangeWriteLog() { ErrorID = 3000, ErrorMessage = ex.Message };
                wlog.WriteLogEntry();

                return false;
            }
        }

    }
}
