/*
 * Serves Web API requests for articles on top of a generic controller base, whose db context each
 * action uses. Soft deletion marks an article as Cancellato and keeps its row. Saving an article
 * takes two passes: first the article row with its child collections detached, then its
 * descriptions, its connection groups with their property instances and localized values, and its
 * own property instances, each marked as an update or an insert. Every action catches all
 * exceptions, logs a fixed error number through DataExchangeWriteLog and answers 500 with that
 * number as the body.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Web;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace velsaVex.Controllers {
    public partial class ArticoloController : ControllerBase<Articolo> {
        public ArticoloController () {
        }

        /// <summary>
        /// The tenant name or the context is passed straight to the base constructor, which decides
        /// how db is obtained; the parameterless form leaves that to the base default.
        /// </summary>
        public ArticoloController (string tenantName) : base (tenantName) {
        }

        public ArticoloController (IQuoteContext db) : base (db) {
        }

        /// <summary>
        /// Answers false in every case; the catch block would log error 2960 and still return
        /// false.
        /// </summary>
        public override bool CanSoftDelete () {
            try {
                return false;
            }
            catch (Exception ex) {
                int ErrorId = 2960;

                DataExchangeWriteLog WriteLog = new DataExchangeWriteLog ();

                WriteLog.ErrorID = ErrorId;
                WriteLog.ErrorMessage = ex.Message;
                WriteLog.WriteLogEntry ();

                return false;
            }
        }

        /// <summary>
        /// Looks up the article by id and answers 404 when none matches. Otherwise it sets Status
        /// to Cancellato and saves, so the row stays in the table and is returned with 200.
        /// </summary>
        protected override IHttpActionResult SoftDelete (Guid id) {
            try {
                Articolo record = db.Articoli.Where(w => w.Id == id).FirstOrDefault();

                if (record == null) {
                    return NotFound ();
                }
                else {
                    record.Status = Stato.Cancellato;
                }

                db.SaveChanges ();

                return Ok (record);
            }
            catch (Exception ex) {
                // A failure here, for instance inside SaveChanges, is logged as 2961, keeping only
                // the exception's message text.
                int ErrorId = 2961;

                DataExchangeWriteLog WriteLog = new DataExchangeWriteLog ();

                WriteLog.ErrorID = ErrorId;
                WriteLog.ErrorMessage = ex.Message;
                WriteLog.WriteLogEntry ();

                return Content (HttpStatusCode.InternalServerError, ErrorId);
            }
        }

        /// <summary>
        /// The id parameter is not read; the article's own Id decides between update and insert.
        /// The order of steps matters: detach children, resolve references, validate, save the
        /// article, then set states on the children and save again.
        /// </summary>
        public IHttpActionResult PostArticolo (Guid id, Articolo record) {
            try {
                var accessoriList = record.Accessori;
                // Child collections are detached before the attach so that marking the article
                // Modified updates only its own row; each collection is written after the first
                // save.
                record.Accessori = null;

                var descrizioni = record.Descrizioni;
                record.Descrizioni = null;

                List<AllacciamentoArticolo> gruppi = record.Allacciamenti;
                record.Allacciamenti = null;

                List<ProprietaIstanzaArticolo> props = record.Proprieta;
                record.Proprieta = null;

                // element control
                if (record.RifBrand != null) {
                    record.RifBrand = db.Brands.Where(w => w.Id == record.RifBrand.Id).FirstOrDefault();
                }
                if (record.RefRevisione != null) {
                    record.RefRevisione = db.Articoli.Where(w => w.Id == record.RefRevisione.Id).FirstOrDefault();
                }
                if (record.RifFornitore != null) {
                    record.RifFornitore = db.Anagrafiche.Where(w => w.Id == record.RifFornitore.Id).FirstOrDefault();
                }

                // Validation runs after the references are resolved but before anything is
                // written, so a 400 leaves the database untouched.
                if (!ModelState.IsValid) {
                    return BadRequest (ModelState);
                }

                // Attach plus Modified writes every scalar column of the article from the request
                // body; a new article (callers post new sections and offer articles) is inserted.
                bool esiste = RecordExists(record.Id);
                db.Set<Articolo>().Attach(record);
                db.Entry(record).State = esiste ? EntityState.Modified : EntityState.Added;

                try {
                    db.SaveChanges ();
                }
                catch (DbUpdateException) {
                    // If the failed save leaves a row with this Id in place, for example one
                    // stored by another request in the meantime, the answer is 409. Any other
                    // update error is rethrown to the outer catch and ends as a 500 carrying 2963.
                    if (RecordExists(record.Id)) {
                        return Conflict ();
                    }
                    else {
                        throw;
                    }
                }

                // Accessories are only put back on the article; unlike the collections below, no
                // entry state is set for them here.
                record.Accessori = accessoriList;

                // The existence test for every child is per table and by Id only. A description
                // with Id X is updated only when the article already existed and some description
                // row with Id X is stored, whichever article it belongs to. For a new article
                // every child is Added.
                if (descrizioni != null) {
                    foreach (var descrizione in descrizioni) {
                        if (descrizione.RifLanguage != null) {
                            descrizione.RifLanguage = db.Lingue.Where(w => w.Id == descrizione.RifLanguage.Id).FirstOrDefault();
                        }

                        descrizione.RifArticolo = record;
                        // Each description is linked to this article: one already stored under an
                        // existing article is updated, any other is inserted as a new row.
                        db.Entry (descrizione).State = esiste && db.ArticoliDescrizione.Any (w => w.Id == descrizione.Id) ? EntityState.Modified : EntityState.Added;
                    }
                }
                // Putting the list back after the loop keeps the navigation property in step with
                // the entries just marked.
                record.Descrizioni = descrizioni;

                if (gruppi != null) {
                    foreach (var gruppo in gruppi) {
                        if (gruppo.Allacciamento != null) {
                            gruppo.Allacciamento = db.Allacciamenti.Where(w => w.Id == gruppo.Allacciamento.Id).FirstOrDefault();
                        }

                        gruppo.Articolo = record;

                        // For each property instance in a group, the definition is resolved first.
                        // Then the descriptions of its localized value are marked, then the value
                        // itself, then the instance. The instance's existence is checked in
                        // ProprietaIstanzeAllacciamentiArticoli, not ProprietaIstanzeArticoli,
                        // which is used for the article's own instances further down.
                        if (gruppo.Proprieta != null) {
                            foreach (var prop in gruppo.Proprieta) {
                                if (prop.Proprieta != null) {
                                    prop.Proprieta = db.Proprieta.Where(w => w.Id == prop.Proprieta.Id).FirstOrDefault();
                                }

                                if (prop.StrValue != null) {
                                    if (prop.StrValue.Descrizioni != null) {
                                        foreach (var descr in prop.StrValue.Descrizioni) {
                                            // The localized value and its descriptions are
                                            // inserted as new rows together with the property
                                            // instance, or updated when already stored.
                                            db.Entry (descr).State = esiste && db.ValoriLocalizzatiDescrizioni.Any (w => w.Id == descr.Id) ? EntityState.Modified : EntityState.Added;
                                        }
                                    }

                                    db.Entry (prop.StrValue).State = esiste && db.ValoriLocalizzati.Any (w => w.Id == prop.StrValue.Id) ? EntityState.Modified : EntityState.Added;
                                }

                                db.Entry (prop).State = esiste && db.ProprietaIstanzeAllacciamentiArticoli.Any (w => w.Id == prop.Id) ? EntityState.Modified : EntityState.Added;
                            }
                        }

                        // The connection group is inserted under this article along with its
                        // property instances, or updated when already stored.
                        db.Entry (gruppo).State = esiste && db.AllacciamentoArticolo.Any (w => w.Id == gruppo.Id) ? EntityState.Modified : EntityState.Added;
                    }
                }
                record.Allacciamenti = gruppi;

                // Article-level property instances follow the same pattern as those inside groups.
                // Only their Proprieta reference is resolved here; no link to the article is set
                // on them.
                if (props != null) {
                    foreach (var prop in props) {
                        if (prop.Proprieta != null) {
                            prop.Proprieta = db.Proprieta.Where(w => w.Id == prop.Proprieta.Id).FirstOrDefault();
                        }

                        if (prop.StrValue != null) {
                            if (prop.StrValue.Descrizioni != null) {
                                foreach (var descrizione in prop.StrValue.Descrizioni) {
                                    db.Entry (descrizione).State = esiste && db.ValoriLocalizzatiDescrizioni.Any (w => w.Id == descrizione.Id) ? EntityState.Modified : EntityState.Added;
                                }
                            }

                            db.Entry (prop.StrValue).State = esiste && db.ValoriLocalizzati.Any (w => w.Id == prop.StrValue.Id) ? EntityState.Modified : EntityState.Added;
                        }

                        db.Entry (prop).State = esiste && db.ProprietaIstanzeArticoli.Any (w => w.Id == prop.Id) ? EntityState.Modified : EntityState.Added;
                    }
                }
                record.Proprieta = props;

                // This second save writes all child rows in one call. The article row from the
                // first save is already stored, so if this call fails, the article keeps its new
                // values while its children are not written.
                db.SaveChanges ();

                // Responds 201 through the DefaultApi route with the article and the collections
                // reattached to it.
                return CreatedAtRoute ("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex) {
                // Every failure reaches this catch, including a rethrown DbUpdateException. It is
                // logged as 2963 with only the exception message, and the client receives 500 with
                // the number 2963.
                int ErrorId = 2963;

                DataExchangeWriteLog WriteLog = new DataExchangeWriteLog ();

                WriteLog.ErrorID = ErrorId;
                WriteLog.ErrorMessage = ex.Message;
                WriteLog.WriteLogEntry ();

                return Content (HttpStatusCode.InternalServerError, ErrorId);
            }
        }
    }
}
