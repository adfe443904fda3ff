/*
 * Handles Web API create and update requests for rows linking a login user to a report preference,
 * plus an internal query and delete for other code. Post and Put swap the client-sent related
 * objects for copies loaded through the shared db context, then save. Errors in either action are
 * logged through DataExchangeWriteLog and answered with HTTP 500 carrying a fixed numeric code:
 * 3719 for create, 3720 for update.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class LoginUserPreferenzeReportController : ControllerBase<LoginUserPreferenzeReport>
    {
        public LoginUserPreferenzeReportController() : base()
        {
        }

        public LoginUserPreferenzeReportController(string tenantName) : base(tenantName)
        {
        }

        #region Constructors

        #region Specific for IQuoteContext

        /// <summary>
        /// Passes an IQuoteContext to the base class, which supplies the db context used by every
        /// method here.
        /// </summary>
        public LoginUserPreferenzeReportController(velsaVex.DAL.IQuoteContext db) : base(db)
        {
        }

        #endregion

        #endregion

        #region ControllerSpecific

        public IHttpActionResult PostLoginUserPreferenzeReport(Guid id, LoginUserPreferenzeReport record)
        {
            try
            {
                // Rejects a body that failed model binding or validation before any database
                // lookup runs.
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                if (record.LoginUser != null)
                {
                    // Replaces the deserialized LoginUser, of which only the Id is read, with the
                    // entity loaded from db, then copies its Id into the foreign key column.
                    record.LoginUser = db.LoginUsers.Where(p => p.Id == record.LoginUser.Id).FirstOrDefault();
                    record.LoginUser_Id = record.LoginUser.Id;
                }

              
                if (record.PreferenzeReport != null)
                {
                    record.PreferenzeReport = db.PreferenzeReports.Where(p => p.Id == record.PreferenzeReport.Id).FirstOrDefault();
                    record.PreferenzeReport_Id = record.PreferenzeReport.Id;
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                // Attaching and then marking the record Added makes SaveChanges insert only this
                // record, leaving the already loaded LoginUser and PreferenzeReport unchanged.
                db.LoginUserPreferenzeReport.Attach(record);
                db.Entry(record).State = EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // If the insert fails and RecordExists reports this Id present, the client
                    // gets 409 Conflict; otherwise the error goes to the outer catch.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }

                db.SaveChanges();
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog DataExchangeWriteLog = new DataExchangeWriteLog();
                DataExchangeWriteLog.ErrorID = 3719;
                DataExchangeWriteLog.ErrorMessage = ex.Message;
                DataExchangeWriteLog.WriteLogEntry();
                return this.Content(HttpStatusCode.InternalServerError, 3719);
            }
        }

        public IHttpActionResult PutLoginUserPreferenzeReport(Guid id, LoginUserPreferenzeReport record)
        {
            try
            {
                // The route id must equal the body's Id, so a request cannot update a row other
                // than the one its URL names.
                if (id != record.Id)
                {
                    return BadRequest();
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                if (record.LoginUser != null)
                {
                    record.LoginUser = db.LoginUsers.Where(p => p.Id == record.LoginUser.Id).FirstOrDefault();
                    record.LoginUser_Id = record.LoginUser.Id;
                }

                if (record.PreferenzeReport != null)
                {
                    record.PreferenzeReport = db.PreferenzeReports.Where(p => p.Id == record.PreferenzeReport.Id).FirstOrDefault();
                    record.PreferenzeReport_Id = record.PreferenzeReport.Id;
                }

                var entry = db.Entry(record);

                // Detached means the context does not track this Id yet; the stored row is loaded
                // with both links, and its entry receives the new values instead.
                if (entry.State == System.Data.Entity.EntityState.Detached)
                {
                    var param = Expression.Parameter(typeof(LoginUserPreferenzeReport));
                    // Builds the predicate r => r.Id == id at runtime, taking the property name
                    // from TabellaBase.
                    var x = Expression.Lambda<Func<LoginUserPreferenzeReport, bool>>(Expression.Equal(Expression.Property(param, nameof(TabellaBase.Id)), Expression.Constant(id)), param);

                    var currentRecords = db.LoginUserPreferenzeReport.Include(i => i.LoginUser).Include(i => i.PreferenzeReport).Where(x);
                    // No matching row ends the update with 404 Not Found.
                    if (currentRecords.Count() != 0)
                    {
                        entry = db.Entry(currentRecords.First());
                    }
                    else
                    {
                        return NotFound();
                    }
                }

                // SetValues copies only scalar values such as the foreign key Ids, so the two
                // navigation properties are assigned by hand next.
                entry.CurrentValues.SetValues(record);
                entry.Entity.LoginUser = record.LoginUser;
                entry.Entity.PreferenzeReport = record.PreferenzeReport;

                try
                {
                    db.SaveChanges();
                }
                catch
                {
                    throw;
                }

                entry.State = System.Data.Entity.EntityState.Modified;
                try
                {
                    db.SaveChanges();
                }
                catch (Exception)
                {
                    throw;
                }

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog DataExchangeWriteLog = new DataExchangeWriteLog();
                DataExchangeWriteLog.ErrorID = 3720;
                DataExchangeWriteLog.ErrorMessage = ex.Message;
                DataExchangeWriteLog.WriteLogEntry();
                return this.Content(HttpStatusCode.InternalServerError, 3720);
            }
        }

        /// <summary>
        /// Returns the user's link rows with both related entities loaded, dropping rows missing
        /// either link. A null tipoReport keeps every report type; a value keeps only preferences
        /// with that TipoReport. The query runs once, at ToList.
        /// </summary>
        internal List<LoginUserPreferenzeReport> QueryByUserAndType(Guid userId, TipoReport? tipoReport = null)
        {
            var result = db.LoginUserPreferenzeReport
                .Include(l => l.LoginUser)
                .Include(p => p.PreferenzeReport)
                .Where(x => x.LoginUser != null && x.PreferenzeReport != null && x.LoginUser.Id == userId);

            if (tipoReport != null)
            {
                result = result.Where(r => r.PreferenzeReport.TipoReport == tipoReport);
            }

            return result.ToList();
        }

        /// <summary>
        /// Hands the Id straight to the base DeleteRecord.
        /// </summary>
        internal void DeleteById(Guid id)
        {
            DeleteRecord(id);
        }

        #endregion
    }
}
