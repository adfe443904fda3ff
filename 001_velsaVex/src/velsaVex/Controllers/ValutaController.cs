/*
 * Serves Valuta currency records through Web API and overlays per-tenant values on the shared
 * rows. Reads load Valuta entities, then the current tenant's TenantValuta links (an empty list
 * when no tenant is set), and ApplyTenantValues copies RapportoUnita and DataModifica from the
 * matching link onto each record. LoadValuteWithTenantData uses those values to list currencies
 * that have a tenant ratio ahead of the rest. Writes and deletes go through inherited helpers, and
 * failures are logged through DataExchangeWriteLog with a numeric code, which actions also return
 * with a 500 status.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public class ValutaController : ControllerBase<Valuta>
    {
        // BEGIN SHARED CONSTRUCTORS
        public ValutaController()
            : base()
        {
        }

        public ValutaController(string tenantName)
            : base(tenantName)
        {
        }

        public ValutaController(IQuoteContext db)
            : base(db)
        {
        }
        // END SHARED CONSTRUCTORS

        public IHttpActionResult PostValuta(Guid id, Valuta record)
        {
            try
            {
                return this._PostRecord(record);
            }
            catch (Exception exc)
            {
                var exchLog = new DataExchangeWriteLog() { ErrorID = 3573, ErrorMessage = exc.Message };
                exchLog.WriteLogEntry();
                // The response body carries only the numeric code; the exception message goes to
                // the log alone.
                return Content(HttpStatusCode.InternalServerError, 3573);
            }
        }

        public IHttpActionResult PutValuta(Guid id, Valuta record)
        {
            try
            {
                return this._PutRecord(id, record);
            }
            catch (Exception exc)
            {
                var exchLog = new DataExchangeWriteLog() { ErrorID = 3574, ErrorMessage = exc.Message };
                exchLog.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3574);
            }
        }

        public override IHttpActionResult GetRecord(Guid id)
        {
            try
            {
                // No match gives 404 before any tenant data is loaded.
                Valuta record = db.Valute.FirstOrDefault(e => e.Id == id);
                if (record == null)
                {
                    return NotFound();
                }

                // Only links whose tenant Id equals the current tenant's Id are kept, and Valuta
                // is included because ApplyTenantValues matches on link.Valuta.Id.
                var associatedTenants = db.CurrentTenant != null 
                    ? db.TenantsValute.Include(e => e.Valuta).Where(e => e.Tenant.Id == db.CurrentTenant.Id).ToList() 
                    : new List<TenantValuta>();

                ApplyTenantValues(new List<Valuta>() { record }, associatedTenants);

                return Ok(record);
            }
            catch (Exception exc)
            {
                var exchLog = new DataExchangeWriteLog() { ErrorID = 3051, ErrorMessage = exc.Message };
                exchLog.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3051);
            }
        }

        public override IQueryable<Valuta> GetRecords()
        {
            return LoadValuteWithTenantData().AsQueryable();
        }

        /// <summary>
        /// Mutates the given records in place and returns nothing; null records are skipped and a
        /// null link list counts as no matches. If several links point to the same Valuta, the
        /// first one in the list wins.
        /// </summary>
        internal void ApplyTenantValues(List<Valuta> records, List<TenantValuta> associatedTenants)
        {
            foreach (var record in records)
            {
                if (record != null)
                {
                    var associatedTenant = associatedTenants != null ? associatedTenants.FirstOrDefault(tenantValuta => tenantValuta.Valuta.Id == record.Id) : null;
                    // -1 marks a currency with no tenant ratio, also used when the link's own
                    // value is null; for example, a link with RapportoUnita 1.5 sets 1.5, and no
                    // link sets -1 and clears DataModifica.
                    record.RapportoUnita = associatedTenant?.RapportoUnita ?? -1;
                    record.DataModifica = associatedTenant?.DataModifica ?? null;
                }
            }
        }

        internal List<Valuta> LoadValuteWithTenantData()
        {
            try
            {
                var associatedTenants = db.CurrentTenant != null
                    ? db.TenantsValute.Include(e => e.Valuta).Where(e => e.Tenant.Id == db.CurrentTenant.Id).ToList()
                    : new List<TenantValuta>();

                var result = new List<Valuta>();

                var records = db.Valute.ToList();
                if (records != null)
                {
                    if (records.Count > 0)
                    {
                        // Each record is wrapped in a one-item list, so the link list is scanned
                        // once per currency.
                        records.ForEach(record => this.ApplyTenantValues(new List<Valuta>() { record }, associatedTenants));
                        // Records with a ratio of zero or more come first, then the -1 group, each
                        // sorted by Sigla: USD(-1), EUR(1), CHF(0.9) becomes CHF, EUR, USD.
                        result = records.Where(e => e.RapportoUnita >= 0).OrderBy(e => e.Sigla).ToList();
                        result.AddRange(records.Where(e => e.RapportoUnita < 0).OrderBy(e => e.Sigla).ToList());
                    }
                }

                return result;
            }
            catch (Exception exc)
            {
                var exchLog = new DataExchangeWriteLog() { ErrorID = 3576, ErrorMessage = exc.Message };
                exchLog.WriteLogEntry();
                // On any failure the caller receives null rather than a partial list.
                return null;
            }
        }

        internal Valuta FindRecord(Guid id)
        {
            // Unlike GetRecord this has no try block, so database errors reach the caller; a
            // missing id returns null because ApplyTenantValues skips null entries.
            var entity = db.Valute.Where(x => x.Id == id).FirstOrDefault();
            var associatedTenants = db.CurrentTenant != null
                    ? db.TenantsValute.Include(e => e.Valuta).Where(e => e.Tenant.Id == db.CurrentTenant.Id).ToList()
                    : new List<TenantValuta>();

            ApplyTenantValues(new List<Valuta>() { entity }, associatedTenants);
            return entity;
        }

        internal void DeleteRecordQuietly(Guid id)
        {
            try
            {
                // Exceptions are logged and swallowed, so the caller cannot tell whether the
                // delete happened.
                DeleteRecord(id);
            }
            catch (Exception exc)
            {
                var exchLog = new DataExchangeWriteLog() { ErrorID = 3577, ErrorMessage = exc.Message };
                exchLog.WriteLogEntry();
            }
        }

        internal bool SiglaExists(string sigla)
        {
            try
            {
                // A database error yields false, the same answer as an absent Sigla.
                return db.Valute.Any(e => e.Sigla == sigla);
            }
            catch (Exception exc)
            {
                var exchLog = new DataExchangeWriteLog() { ErrorID = 3578, ErrorMessage = exc.Message };
                exchLog.WriteLogEntry();
                return false;
            }
        }

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Also returns false on error, so a failed query looks like a missing record.
                return db.Set<Valuta>().Count(e => e.Id == id) > 0;
            }
            catch (Exception exc)
            {
                var exchLog = new DataExchangeWriteLog() { ErrorID = 3575, ErrorMessage = exc.Message };
                exchLog.WriteLogEntry();
                return false;
            }
        }
    }
}
