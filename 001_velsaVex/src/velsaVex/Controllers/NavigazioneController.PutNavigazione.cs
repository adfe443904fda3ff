/*
 * Handles an HTTP PUT that updates one Navigazione record and its links. A flagged Articolo is
 * first sent to ArticoloController.PutArticolo, and the update stops unless that returns 204. Next
 * the code finds a tracked entity for the id, re-points its related records by looking each one up
 * by id, copies the scalar values and saves. A concurrency failure becomes 404 when RecordExists
 * finds no row. Any other failure is logged with code 3301 and returned as a 500 that carries that
 * code.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Results;

namespace velsaVex.Controllers
{
    public partial class NavigazioneController : ControllerBase<Navigazione>
    {
        public IHttpActionResult PutNavigazione(Guid id, Navigazione record)
        {
            try
            {
                // A route id that differs from the body id gives 400 before any database work.
                if (id != record.Id)
                {
                    return BadRequest();
                }

                if (ModelState.IsValid)
                {
                    // The Articolo controller gets the same tenant description, or null when there
                    // is no current tenant.
                    ArticoloController articoloController = new ArticoloController(db.CurrentTenant?.Descrizione);

                    // se l'articolo della navigazione è aggiornabile, aggiorna
                    if (record.Articolo != null && record.Articolo.Updated == true)
                    {
                        IHttpActionResult articoloResult = articoloController.PutArticolo(record.Articolo.Id, record.Articolo);
                        StatusCodeResult articoloStatus = articoloResult as StatusCodeResult;
                        // Any result other than a plain 204 status, such as 400, 404 or a content
                        // result, is passed back unchanged, and the Navigazione is not saved.
                        if (articoloStatus == null || articoloStatus.StatusCode != HttpStatusCode.NoContent)
                        {
                            return articoloResult;
                        }
                    }

                    // verifica se il record (Navigazione) è collegato
                    DbEntityEntry<Navigazione> entry = db.Entry(record);
                    if (entry.State == EntityState.Detached)
                    {
                        // A detached record is swapped for the stored one, loaded with Articolo,
                        // Parent, RadiceNavigazione and Next. Later changes are then applied to
                        // that tracked instance.
                        var currentEntry = db.Navigazioni.Include(o => o.Articolo).Include(o => o.Parent).Include(o => o.RadiceNavigazione).Include(o => o.Next).Where(o => o.Id == id);
                        if (currentEntry.Count() > 0)
                        {
                            entry = db.Entry(currentEntry.First());
                        }
                        else
                        {
                            return NotFound();
                        }
                    }

                    // imposta le relazioni
                    if (record.Articolo != null)
                    {
                        // If no Articolo matches the id, the link becomes null. If the body has no
                        // Articolo at all, the current link stays as it is.
                        entry.Entity.Articolo = db.Articoli.Where(o => o.Id == record.Articolo.Id).FirstOrDefault();
                    }

                    if (record.Parent != null)
                    {
                        entry.Entity.Parent = db.Navigazioni.Where(o => o.Id == record.Parent.Id).FirstOrDefault();
                    }
                    else
                    {
                        // Unlike Articolo, RadiceNavigazione and OffertaTestata, a missing Parent
                        // or Next in the body clears the stored link.
                        entry.Entity.Parent = null;
                    }

                    if (record.Next != null)
                    {
                        entry.Entity.Next = db.Navigazioni.Where(o => o.Id == record.Next.Id).FirstOrDefault();
                    }
                    else
                    {
                        entry.Entity.Next = null;
                    }

                    if (record.RadiceNavigazione != null)
                    {
                        entry.Entity.RadiceNavigazione = db.NavigazioniTestate.Where(o => o.Id == record.RadiceNavigazione.Id).FirstOrDefault();
                    }

                    if (record.OffertaTestata != null)
                    {
                        entry.Entity.OffertaTestata = db.OfferteTestata.Where(o => o.Id == record.OffertaTestata.Id).FirstOrDefault();
                    }

                    // SetValues copies scalar properties only, so the navigation links set above
                    // are kept.
                    entry.CurrentValues.SetValues(record);
                    // Marking the entry Modified writes every scalar column, not just the ones
                    // that changed.
                    entry.State = EntityState.Modified;

                    try
                    {
                        db.SaveChanges();
                    }
                    catch (DbUpdateConcurrencyException)
                    {
                        // l'eccezione si verifica se il record non esiste più, oppure se è stato aggiornato a database
                        // dopo l'ultima modifica. In questo caso, poichè Id inserito dall'utente, sicuramente il record
                        // è stato cancellato
                        if (!RecordExists(id))
                        {
                            return NotFound();
                        }
                        else
                        {
                            // The rethrown exception reaches the outer catch and is logged as
                            // 3301.
                            throw;
                        }
                    }

                    return StatusCode(HttpStatusCode.NoContent);
                }
                else
                {
                    return BadRequest(ModelState);
                }
            }
            catch (Exception exc)
            {
                // errore in scrittura del database
                DataExchangeWriteLog obj = new DataExchangeWriteLog() { ErrorID = 3301, ErrorMessage = exc.Message };
                obj.Write();

                // The error code is the whole response body.
                return Content(HttpStatusCode.InternalServerError, 3301);
            }

        }

        /// <summary>
        /// Counts the rows with this id. On any exception it logs 3302 and returns false, so a
        /// failed check after a concurrency error is reported as 404.
        /// </summary>
        protected override bool RecordExists(Guid id)
        {
            try
            {
                return db.Set<Navigazione>().Count(i => i.Id == id) > 0;
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog obj = new DataExchangeWriteLog() { ErrorID = 3302, ErrorMessage = exc.Message };
                obj.Write();

                return false;
            }

        }
    }
}
