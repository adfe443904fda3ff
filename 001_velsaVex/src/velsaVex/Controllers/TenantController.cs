/*
 * Handles tenant records over Web API: create and update go to the base class helpers, and
 * internal methods list the non-cancelled tenants, look tenants up by id or description, delete a
 * tenant and export a tenant's data in the background. Failures are logged through
 * DataExchangeWriteLog with a numeric error ID. Each method then returns a fallback value: a 500
 * carrying that ID, false, null, Guid.Empty, or nothing. ExportTenant hands ExportTenantInternal
 * to ThreadManagerController, passing this controller and the password, and returns the job's
 * Guid. The job writes the data, moves it into a folder named after the job, zips that folder and
 * completes the job with the zip's name, or with null on failure.
 */
using velsaVex.DataExchange;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class TenantController : ControllerBase<Tenant>
    {
        public TenantController() : base() { }
        public TenantController(String tenantName) : base(tenantName) { }
        public TenantController(IQuoteContext db) : base(db) { }

        /// <summary>
        /// The id argument is not used; only the body goes to _PostRecord. On failure the 500
        /// response carries the same 3579 that is logged, so a client error can be matched to its
        /// log entry.
        /// </summary>
        public IHttpActionResult PostTenant(Guid id, Tenant record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception e)
            {
                (new DataExchangeWriteLog() { ErrorID = 3579, ErrorMessage = e.Message }).WriteLogEntry(); return Content(HttpStatusCode.InternalServerError, 3579);
            }
        }

        public IHttpActionResult PutTenant(Guid id, Tenant record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception e)
            {
                (new DataExchangeWriteLog() { ErrorID = 3580, ErrorMessage = e.Message }).WriteLogEntry(); return Content(HttpStatusCode.InternalServerError, 3580);
            }
        }

        /// <summary>
        /// Counting avoids loading the row. A database error comes back as false, which callers
        /// cannot tell apart from a missing record.
        /// </summary>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                return db.Set<Tenant>().Count(e => e.Id == id) > 0;
            }
            catch (Exception e)
            {
                (new DataExchangeWriteLog() { ErrorID = 5540, ErrorMessage = e.Message }).WriteLogEntry(); return false;
            }
        }

        /// <summary>
        /// The password is a route segment, so the URL must always carry it. The background method
        /// is named by its enum string, and a missing current tenant passes null as the name.
        /// Guid.Empty means no job was started.
        /// </summary>
        [Route("api/Tenant/ExportTenant/{Password}")]
        [HttpGet]
        public Guid ExportTenant(String Password)
        {
            try
            {
                return (new ThreadManagerController(db.CurrentTenant?.Descrizione)).StartBackgroundMethod(db.CurrentTenant?.Descrizione, ThreadManagerController.ThreadInfo.ThreadMethods.ExportTenantInternal.ToString(), this, new object[] { Password });
            }
            catch (Exception e)
            {
                (new DataExchangeWriteLog() { ErrorID = 3006, ErrorMessage = e.Message }).WriteLogEntry(); return Guid.Empty;
            }
        }

        /// <summary>
        /// Tenants are sorted in memory by their name in the current culture. A query failure
        /// returns null, which differs from an empty list meaning no active tenants.
        /// </summary>
        internal List<Tenant> GetActiveTenants()
        {
            try
            {
                var list = db.Tenants.Where(e => (e.Stato != Stato.Cancellato)).ToList(); if (list != null)
                {
                    if (list.Count > 0)
                    {
                        list = list.OrderBy(e => e.GetNome(CultureInfo.CurrentCulture)).ToList();
                    }
                }

                return list;

            }
            catch (Exception e)
            {
                (new DataExchangeWriteLog() { ErrorID = 5541, ErrorMessage = e.Message }).WriteLogEntry(); return null;
            }
        }

        internal Tenant FindTenantById(Guid Id)
        {
            // Ids that IsInvalid rejects return null without a query. There is no catch here, so
            // database errors reach the caller.
            return Id.IsInvalid() ? null : db.Tenants.Where(e => e.Id == Id).FirstOrDefault();
        }

        internal Tenant FindTenantByDescription(String Descrizione)
        {
            try
            {
                // The match ignores case; if several tenants share a description, only the first
                // is returned.
                return (db.Tenants.Where(e => e.Descrizione.Equals(Descrizione, StringComparison.OrdinalIgnoreCase))).FirstOrDefault();
            }
            catch (Exception e)
            {
                (new DataExchangeWriteLog() { ErrorID = 3596, ErrorMessage = e.Message }).WriteLogEntry(); return null;
            }
        }

        internal void DeleteTenant(Guid Id)
        {
            try
            {
                // Errors are logged and swallowed, so the caller is not told whether the delete
                // happened.
                DeleteRecord(Id);
            }
            catch (Exception e)
            {
                (new DataExchangeWriteLog() { ErrorID = 5542, ErrorMessage = e.Message }).WriteLogEntry();
            }
        }

        internal void ExportTenantInternal(Guid threadId, String password)
        {
            try
            {
                // This literal stands for no password, since the route cannot carry an empty
                // segment.
                if (password == "ValoreNullo") password = null;

                // Only the file name, not its full path, is reported to the thread manager when
                // the job completes.
                String ThreadStatusFileName = threadId.ToString() + ".zip";
                // The tenant's data is written first, over the first 70 of the job's progress; a
                // failure, like a job that is no longer running, throws to the catch, which
                // completes the job with no file.
                if (!ExportTenantData(threadId, false, 70d))
                {
                    throw new Exception("Tenant data not exported");
                }
                if (!ThreadManagerController.IsRunning(threadId, 70d))
                {
                    throw new Exception("Thread Aborted");
                }

                String ExportFolder = System.IO.Path.Combine(IQuoteContext.LibPath, "Backup", threadId.ToString());
                String ExportFile = ExportFolder + ".zip";
                // The file ExportTenantData wrote is moved into the working folder the archive packs.
                String TenantDataFile = String.Format(ResourceStrings.StringTable.GetParameterName(949112), IQuoteContext.LibPath + ResourceStrings.StringTable.GetParameterName(949056), ResourceStrings.StringTable.GetParameterName(1086073));
                System.IO.Directory.CreateDirectory(ExportFolder);
                System.IO.File.Move(TenantDataFile, System.IO.Path.Combine(ExportFolder, System.IO.Path.GetFileName(TenantDataFile)));

                // The last 30 of progress is split around the zipping step, so 70 + 15 + 15
                // reaches 100.
                ThreadManagerController.IncrementMainProgress(threadId, 15d);
                ZipUtils.CreateZipFromDirectories(ExportFile, password, new List<String>()
                {  ExportFolder
                }, null);
                ThreadManagerController.IncrementMainProgress(threadId, 15d);
                // A failed cleanup is ignored, so the job still completes with the finished zip.
                try { System.IO.Directory.Delete(ExportFolder, true); } catch { }
                ThreadManagerController.CompleteThread(threadId, ThreadStatusFileName);
            }
            catch (ThreadAbortException)
            {
                (new DataExchangeWriteLog() { ErrorID = 6079, ErrorMessage = String.Format("Thread {0} annullato.", ThreadManagerController.ThreadInfo.ThreadMethods.ExportTenantInternal.ToString()) }).WriteLogEntry(); ThreadManagerController.CompleteThread(threadId, null);
            }
            catch (Exception e)
            {
                (new DataExchangeWriteLog() { ErrorID = 6080, ErrorMessage = e.Message }).WriteLogEntry(); ThreadManagerController.CompleteThread(threadId, null);
            }
        }
    }
}
