/*
 * Returns the client records visible to the caller's workgroup, and checks whether a record id
 * exists. GetClienti reads two values from the request's auth headers, then resolves a workgroup
 * within the current tenant, a login user, and the link between them. If any of the three is
 * missing, it returns null rather than an empty query. Both methods log exceptions through
 * DataExchangeWriteLog with a fixed error ID, then return null or false.
 */
using System;
using System.Security.Cryptography;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.Models;
using velsaVex.DataExchange;
using Ih = velsaVex.Helper;
using Azure.Storage.Blobs;

namespace velsaVex.Controllers
{
    public partial class AnagraficaController : ControllerBase<Anagrafica>
    {
        protected override bool RecordExists(Guid id)
        {
            try
            {
                // One or more matches gives true; a query exception gives false, so a caller
                // cannot tell a missing record from a failed lookup.
                return db.Set<Anagrafica>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog dwl = new DataExchangeWriteLog();
                dwl.ErrorID = 2953;
                dwl.ErrorMessage = ex.Message;
                dwl.DataExchangeWriteLogOnUpload();
                return false;
            }
        }

        [HttpGet]
        [Route("api/Anagrafica/GetClienti")]
        public IQueryable<Anagrafica> GetClienti()
        {
            try
            {
                var contextParameters = ReadAuthHeaders();
                var loginNameContext = contextParameters[ResourceStrings.StringTable.GetParameterName(25028)];
                var workGroupNameContext = contextParameters[ResourceStrings.StringTable.GetParameterName(26334)];

                // The description match ignores case and is limited to the current tenant; if
                // several workgroups match, FirstOrDefault takes one.
                var currWorkgroup = db.Workgroups
                    .FirstOrDefault(x => x.Tenant.Id == db.CurrentTenant.Id
                                      && x.Descrizione.Equals(workGroupNameContext, StringComparison.OrdinalIgnoreCase));

                if (currWorkgroup == null)
                    return null;

                // The login name match ignores case and is not filtered by tenant.
                var currUser = db.LoginUsers
                    .Include(x => x.Permessi.Select(p => p.Permesso))
                    .FirstOrDefault(x => x.LogName.Equals(loginNameContext, StringComparison.OrdinalIgnoreCase));

                if (currUser == null)
                    return null;

                // Only a user who is linked to this workgroup gets any results.
                var userWorkgroup = db.WorkgroupsUtenti
                    .Include(x => x.Ruolo.Permessi.Select(p => p.Permesso))
                    .FirstOrDefault(x => x.LoginUser.Id == currUser.Id &&
                                        x.Workgroup.Id == currWorkgroup.Id);

                if (userWorkgroup == null)
                    return null;

                // Returns records of the workgroup plus tenant-wide records with no workgroup. The
                // query is deferred, so errors during enumeration are raised outside this try.
                return db.Anagrafiche
                    .Include(x => x.Workgroup)
                    .Include(x => x.Indirizzi.Select(i => i.RifCountry))
                    .Include(x => x.OffertaTestataTemplate)
                    .Where(e => e.Workgroup.Id == currWorkgroup.Id
                             || (e.Tenant_Id == db.CurrentTenant.Id && e.Workgroup == null))
                    .AsQueryable();
            }
            catch (Exception ex)
            {
                // Error ID 2946 tells this failure apart from the 2953 used in RecordExists.
                var dwl = new DataExchangeWriteLog
                {
                    ErrorID = 2946,
                    ErrorMessage = ex.Message
                };
                dwl.DataExchangeWriteLogOnUpload();
                return null;
            }
        }
    }
}
