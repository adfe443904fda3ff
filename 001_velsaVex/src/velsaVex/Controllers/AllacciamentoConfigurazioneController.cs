/*
 * Saves an AllacciamentoConfigurazione and its detail rows for the caller's tenant through a Web
 * API POST. The action first sets the details aside. It swaps client-sent references for entities
 * loaded from the context, then saves the header as added or modified. It then attaches each
 * detail, with its properties and localized descriptions, and saves them in a second call. Any
 * failure is logged under a fixed error code and returned as a 500.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    public partial class AllacciamentoConfigurazioneController : ControllerBase<AllacciamentoConfigurazione>
    {
        public AllacciamentoConfigurazioneController() : base()
        {
        }

        public AllacciamentoConfigurazioneController(string tenantName) : base(tenantName)
        {
        }

        public AllacciamentoConfigurazioneController(IQuoteContext db) : base(db)
        {

        }


        // POST api/AllacciamentoConfigurazione/5
        public IHttpActionResult PostAllacciamentoConfigurazione(Guid id, AllacciamentoConfigurazione record)
        {
            try
            {

                // Details are held aside and cleared so the header save does not also insert them.
                // They are saved once the header is stored, then put back on the record for the
                // response.
                List<AllacciamentoConfigurazioneDettaglio> _dettaglio = record.Dettaglio;
                record.Dettaglio = null;
                // Client-sent references are replaced by instances loaded from the context, so the
                // save links existing rows instead of inserting copies. An unknown Id leaves the
                // reference null.
                if (record.Articolo != null)
                    record.Articolo = db.Articoli.Where(rec => rec.Id == record.Articolo.Id).FirstOrDefault();
                if (record.LoginUser != null)
                    record.LoginUser = db.LoginUsers.Where(rec => rec.Id == record.LoginUser.Id).FirstOrDefault();
                if (record.Workgroup != null)
                    record.Workgroup = db.Workgroups.Where(rec => rec.Id == record.Workgroup.Id).FirstOrDefault();
                // The tenant always comes from the context, whatever the request body carries.
                record.Tenant = db.CurrentTenant;
                record.Tenant_Id = db.CurrentTenant.Id;
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }
                var tenantId = db.CurrentTenant.Id;
                var recordId = record.Id;
                // An Id that already belongs to another tenant is answered with NotFound rather
                // than being overwritten.
                if (db.AllacciamentoConfigurazioni.AsNoTracking().Any(rec => rec.Id == recordId && rec.Tenant_Id != tenantId))
                {
                    return NotFound();
                }
                // When this record becomes default, every other default for the same article is
                // cleared, so only one stays default per article. These tracked changes are
                // written by the same SaveChanges as the header.
                if (record.IsDefault == true)
                {
                    foreach (AllacciamentoConfigurazione curr in db.AllacciamentoConfigurazioni.Where(rec => rec.Articolo.Id == record.Articolo.Id && rec.IsDefault == true && rec.Id != recordId).ToList())
                    {
                        curr.IsDefault = false;
                    }

                }


                db.Set<AllacciamentoConfigurazione>().Attach(record);
                // An untracked existence check makes the action an upsert: an existing Id is
                // marked Modified and a new one Added.
                db.Entry(record).State = db.AllacciamentoConfigurazioni.AsNoTracking().Any(rec => rec.Id == recordId) ? System.Data.Entity.EntityState.Modified : System.Data.Entity.EntityState.Added;


                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // If the save fails but the row now exists, it is reported as a 409 conflict.
                    // Otherwise the exception goes on to the outer handler.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }
                if (_dettaglio != null)
                {
                    foreach (AllacciamentoConfigurazioneDettaglio item in _dettaglio)
                    {
                        if (item.Allacciamento != null)
                            item.Allacciamento = db.Allacciamenti.Where(rec => rec.Id == item.Allacciamento.Id).FirstOrDefault();
                        // Each detail is pointed at the saved header. Its properties and their
                        // descriptions get the same reference resolution as the header did.
                        item.AllacciamentoConfigurazione = record;
                        if (item.Proprieta != null)
                            item.Proprieta = item.Proprieta.Select(rec =>
                            {
                                rec.AllacciamentoConfigurazioneDettaglio = item;
                                if (rec.Proprieta != null)
                                    rec.Proprieta = db.Proprieta.Where(r => r.Id == rec.Proprieta.Id).FirstOrDefault();
                                if (rec.StrValue != null)
                                    if (rec.StrValue.Descrizioni != null)
                                        rec.StrValue.Descrizioni = rec.StrValue.Descrizioni.Select(r =>
                                        {
                                            if (r.Lingua != null)
                                                r.Lingua = db.Lingue.Where(ri => ri.Id == r.Lingua.Id).FirstOrDefault();
                                            return r;
                                        }).ToList();
                                return rec;
                            }).ToList();
                        db.AllacciamentoConfigurazioneDettagli.Add(item);
                    }
                    // Details are written in one call after the header is committed, so a failure
                    // here leaves the header saved.
                    db.SaveChanges();
                }
                record.Dettaglio = _dettaglio;
                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception exc)
            {
                // Every exception, including ones rethrown above, is logged with the same code,
                // and that code is the body of the 500 response.
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 5233;
                log.ErrorMessage = exc.Message;
                log.Write();
                return Content(HttpStatusCode.InternalServerError, log.ErrorID);
            }
        }

    }
}
