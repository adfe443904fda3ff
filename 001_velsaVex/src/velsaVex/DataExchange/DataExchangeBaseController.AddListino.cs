/*
 * Exposes two Web API endpoints on the data-exchange controller. The first registers a price list
 * (listino) for the current tenant and links it to a workgroup. It checks the tenant and file
 * name, hands the file to SytavioDataExchangeController.AddListino, then adds a TenantListino row
 * and a WorkgroupTenantListino row and commits both with one SaveChanges. The second matches FTP
 * credentials to a login, finds that login's workgroup, and returns the distinct brands of the
 * lists linked to it.
 */
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.BLL;
using velsaVex.Enums;


namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {

        #region PartsList

        [System.Web.Http.Route("api/DataExchange/AddListino/{FileListino}/{IdBrand}/{IdValuta}/{Tipo}/{IdWorkGroup}")]
        [System.Web.Http.HttpPost]
        public IHttpActionResult AddListino([FromBody] DateTime ExpiringDate, string FileListino, Guid IdBrand, Guid  IdValuta, TipoListino Tipo, Guid IdWorkGroup)
        {
            // Every lookup and both added rows go through this one context, so the single
            // SaveChanges at the end commits them together.
            IQuoteContext iQuoteContext = new IQuoteContext();

            // The tenant is reloaded from this context's Tenants set by the current tenant's Id.
            // When there is no current tenant, or no row matches, the request ends with NotFound.
            Tenant Tenant = iQuoteContext.CurrentTenant == null ? null : iQuoteContext.Tenants.FirstOrDefault(t => t.Id == iQuoteContext.CurrentTenant.Id);
            if (Tenant == null)
            {
                return NotFound();
            }

            // This check runs before any delegated work, so a rejected name causes no call to
            // AddListino.
            if (!IsPlainFileName(FileListino))
            {
                return BadRequest();
            }

            SytavioDataExchangeController ControllerSytavioDataExchange = new SytavioDataExchangeController();
            // The Guid returned here is the key used to load the Listino entity below.
            Guid IDListino = ControllerSytavioDataExchange.AddListino(FileListino, ExpiringDate, IdValuta, IdBrand, Tipo, iQuoteContext);

            // FirstOrDefault yields null when no workgroup has this Id.
            Workgroup workgroup = iQuoteContext.Workgroups.Where(l => l.Id == IdWorkGroup).FirstOrDefault();
            Listino listino = iQuoteContext.Listini.Where(l => l.Id == IDListino).FirstOrDefault();

            TenantListino TenantListino = new TenantListino
            {
                Tenant = Tenant,
                Listino = listino
            };
            var tenantListino = iQuoteContext.TenantsListini.Add(TenantListino);

            WorkgroupTenantListino work = new WorkgroupTenantListino
            {
                Workgroup = workgroup,
                TenantListino = TenantListino
            };
            // The link references the TenantListino object built above, not the value returned by
            // Add.
            var Workrdtransport = iQuoteContext.WorkgroupsTenantListini.Add(work);

            iQuoteContext.SaveChanges();
            return Ok();
        }

        /// <summary>
        /// Rejects null, empty or whitespace names, any name holding a character the platform
        /// disallows in file names, and the names "." and "..". Those last two contain no invalid
        /// character, so they need explicit checks. For example, "a/b.xls" fails because '/' is
        /// invalid.
        /// </summary>
        private static bool IsPlainFileName(string fileName)
        {
            return !string.IsNullOrWhiteSpace(fileName)
                && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && fileName != "."
                && fileName != "..";
        }

        #endregion PartsList

        [System.Web.Http.Route("api/DataExchange/GetBrands")]
        [System.Web.Http.HttpGet]
        public List<Brand> GetBrands()
        {
            // Indexing with "User" and "Password" throws KeyNotFoundException if GetFTPInfo
            // returns a dictionary without those keys.
            Dictionary<string, string> FTPInfo = this.GetFTPInfo();
            string User = FTPInfo["User"];
            string Password = FTPInfo["Password"];

            IQuoteContext iQuoteContext = new IQuoteContext();

            string LibPath = IQuoteContext.LibPath;
            LoginUser Login = null;

            var TempLogins =
                   from x in iQuoteContext.LoginUsers.Include(l => l.Parent)
                   where x.LogName == User
                   select x;

            // Several logins may share a name. The first one in list order whose password matches
            // is chosen.
            foreach (LoginUser UserWorkgroup in TempLogins.ToList())
            {
                if (UserWorkgroup.LogPwd == Password)
                {
                    Login = UserWorkgroup;
                    break;
                }
            }

            if (Login != null)
            {
                if (Login.Parent != null)
                {
                    // A ticket user that has a parent is replaced by that parent, so the workgroup
                    // and license lookups below use the parent's Id.
                    if (Login.Tipo == TipoUser.TicketUser)
                    {
                        Login = Login.Parent;
                    }
                }
            }

            UserAnagraficaWorkgroup genericUserAnagraficaWorkgroup = null;
            LicenseGroup LicenseGroup = null;
            LicenseUser LicenseUser = null;

            if (Login != null)
            {
                genericUserAnagraficaWorkgroup = iQuoteContext.UsersAnagraficaWorkgroup.Include(w => w.RifWorkgroup).Where(u => u.RifUser.Id == Login.Id).FirstOrDefault();

                LicenseGroup = iQuoteContext.LicensesGroups.
                    Include(l => l.LicenzeUtente).
                        Where(lg => lg.RifUser.Id == Login.Id).FirstOrDefault();

                LicenseUser = LicenseGroup != null ? this.GetLicenseUser(LicenseGroup.LicenzeUtente) : null;
            }
            else
            {
                // When no login matches, the caller gets an empty list rather than an error.
                return new List<Brand>();
            }

            List<Brand> listBrands = new List<Brand>();

            if (genericUserAnagraficaWorkgroup != null)
            {
                IHttpActionResult actionResult = this.DatiBrandAssociatiEVersione(genericUserAnagraficaWorkgroup.RifWorkgroup.Id);

                // Only an Ok result carrying a list of WorkgroupTenantListino is read. Any other
                // result leaves the list empty.
                if (actionResult is System.Web.Http.Results.OkNegotiatedContentResult<List<WorkgroupTenantListino>>)
                {
                    bool bExist = false;
                    var Resultvalue = ((System.Web.Http.Results.OkNegotiatedContentResult<List<WorkgroupTenantListino>>)actionResult).Content;

                    if (Resultvalue != null)
                    {
                        foreach (var item in Resultvalue)
                        {
                            // Brands are de-duplicated by Id, keeping first-seen order. For
                            // example, lists with brands A, B, A yield [A, B].
                            bExist = false;
                            foreach (var brand in listBrands)
                            {
                                if (item.TenantListino.Listino.RifIdBrand.Id == brand.Id)
                                {
                                    bExist = true;
                                    break;
                                }
                            }
                            if (!bExist)
                            {
                                listBrands.Add(item.TenantListino.Listino.RifIdBrand);
                            }
                        }
                    }
                }
            }
            return listBrands;
        }
    }
}
