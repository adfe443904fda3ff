/*
 * Purges an offer header's rows marked Cancellato and its cancelled CAD links, then renumbers the
 * rows that remain. ClearOffer unlinks each cancelled row from the Next chain by pointing its
 * predecessor at its successor, saves, and hands the row to
 * OffertaRigaController.DeleteRowCascade. It then removes cancelled CadHandleRigaOfferta and
 * CadHandleAllacciamento links for the offer in a single save. Only when rows were deleted does it
 * reload the header through a new IQuoteContext, renumber the rows with OrdinaNumeroRiga and, on
 * request, call SyncOfferte. Any exception is logged with code 3188 and answered with a 500.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
	public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Returns Ok(true) whether or not anything was removed; NotFound can only arise in the
        /// renumbering branch, after the deletions have already been saved.
        /// </summary>
        [HttpGet]
        [Route("api/OffertaTestata/ClearOffer/{OffertaTestataId}/{RicalcolaOfferta}")]
        [ResponseType(typeof(bool))]
        public IHttpActionResult ClearOffer(Guid OffertaTestataId, bool RicalcolaOfferta)
        {
            try
            {
                bool RigheCancellate = false;
                bool DatiCad = false;


                IQueryable<OffertaRiga> result = db.OfferteRighe
                    .Include(riga => riga.RifIdOfferta)
                    .Include(riga => riga.Next)
                    .Where(riga => riga.Status == Stato.Cancellato && riga.RifIdOfferta != null && riga.RifIdOfferta.Id == OffertaTestataId);
                if (result != null)
                {
                    if (result.Count() > 0)
                    {
                        RigheCancellate = true;
                        //per ogni riga cancellata della testata offerta devo toglierla dalla catena dei next
                        foreach (OffertaRiga row in result.ToList())
                        {
                            // Finds the row whose Next is the cancelled row; only the first match
                            // is relinked.
                            IQueryable<OffertaRiga> predecessors = db.OfferteRighe
                                .Include(riga => riga.Next)
                                .Where(riga => riga.Next != null && riga.Next.Id == row.Id);
                            OffertaRiga predecessor = predecessors.FirstOrDefault();
                            if (predecessor != null)
                            {
                                // Both the navigation and the foreign key are set so they agree.
                                // With chain A→B→C and B cancelled, A.Next becomes C and Next_Id
                                // takes C's id; if B was the last row, both become null.
                                predecessor.Next = row.Next == null ? null : row.Next;
                                predecessor.Next_Id = row.Next?.Id;
                            }
                            // Saving on each pass matters because the predecessor query reads the
                            // database. With A→B→C and both B and C cancelled, B is handled first
                            // and A→C is saved, so C's lookup then finds A and A ends up with no
                            // Next.
                            db.SaveChanges();
                            //adesso devo cancellare definitivamente le righe orfane
                            OffertaRigaController c = new OffertaRigaController(db.CurrentTenant?.Descrizione);
                            c.DeleteRowCascade(row.Id);
                        }
                    }
                }




                // chiudo eventuali collegamenti CAD BOM provenienti dal CAD Handle
                IQueryable<Models.CadHandleRigaOfferta> collegamenti = db.CadHandlesRigaOfferta.Where(ChRo => ChRo.Status == Stato.Cancellato && ChRo.RigaOfferta != null && ChRo.RigaOfferta.RifIdOfferta.Id == OffertaTestataId);
                // The CAD links are only marked for removal here and are saved together further
                // down.
                if (collegamenti != null)
                {
                    if (collegamenti.Count() > 0)
                    {
                        DatiCad = true;
                        foreach (var collegamento in collegamenti.ToList())
                        {
                            db.Set<Models.CadHandleRigaOfferta>().Remove(collegamento);
                        }
                    }
                }
                IQueryable<Models.CadHandleAllacciamento> collegamentiA = db.CadHandlesAllacciamento.Where(ChA => ChA.Status == Stato.Cancellato && ChA.AllacciamentoRigaOfferta.RigaOfferta != null && ChA.AllacciamentoRigaOfferta.RigaOfferta.RifIdOfferta != null && ChA.AllacciamentoRigaOfferta.RigaOfferta.RifIdOfferta.Id == OffertaTestataId);
                if (collegamentiA != null)
                {
                    if (collegamentiA.Count() > 0)
                    {
                        DatiCad = true;
                        foreach (var collegamento in collegamentiA.ToList())
                        {
                            db.Set<Models.CadHandleAllacciamento>().Remove(collegamento);
                        }
                    }
                }
                // Saves only when at least one CAD link was removed.
                if (DatiCad) { db.SaveChanges(); }




                if (RigheCancellate)
                {
                    //poichè ho sostituito il context devo ricaricare il repository
                    db = new DAL.IQuoteContext(false, 300, db?.CurrentTenant?.Descrizione);
                    IQueryable<OffertaTestata> offertaTestata = db.OfferteTestata
                        .Include(testata => testata.CurrentCheckout)
                        .Include(testata => testata.CurrentCheckout.CheckoutId)
                        .Include(testata => testata.Righe)
                        .Where(o => o.Id == OffertaTestataId);

                    // Reaching any of these NotFound returns leaves the rows and links already
                    // deleted in the database.
                    if (offertaTestata.Count() == 0) { return NotFound(); }
                    OffertaTestata model = offertaTestata.First();
                    if (model == null) { return NotFound(); }

                    if (model.CurrentCheckout == null) { return NotFound(); }


                    //rileggo le righe d'offerta
                    IQueryable<OffertaRiga> resultOfferta = db.OfferteRighe
                        .Include(riga => riga.RifIdOfferta)
                        .Include(riga => riga.Parent)
                        .Include(riga => riga.Next)
                        .Where(riga => riga.Status != Stato.Cancellato && riga.RifIdOfferta != null && riga.RifIdOfferta.Id == OffertaTestataId);
                    // This tests the reread query of the lines that are left, so they are
                    // assigned whenever any remain.
                    if (resultOfferta != null)
                    {
                        if (resultOfferta.Count() > 0)
                        {
                            // When no active rows remain, Righe keeps whatever the Include on the
                            // header loaded.
                            model.Righe = resultOfferta.ToList();
                        }
                    }

                    int maxLivello = 0;
                    // Numbering starts one before the configured start, so AutoNumStartFrom 10
                    // gives pos 9, and null gives 0; zona follows the same rule with
                    // AutoNumZonaStartFrom.
                    int pos = model.AutoNumStartFrom == null ? 1 - 1 : (int)(model.AutoNumStartFrom - 1);
                    int zona = model.AutoNumZonaStartFrom == null ? 0 : (int)(model.AutoNumZonaStartFrom - 1);

                    model.OrdinaNumeroRiga(ref maxLivello, ref pos, ref zona, null, zona);
                    // Persists the numbering that OrdinaNumeroRiga wrote into the model before any
                    // resync.
                    db.SaveChanges();

                    if (RicalcolaOfferta)
                    {
                        // The resync runs only after the renumbered rows have been saved.
                        SyncOfferte(model.Id, false, true);
                    }

                }

                return Ok(true);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                // The same code, 3188, is both logged and returned as the body of the 500
                // response, and only the exception message is kept.
                log.ErrorID = 3188;
                log.ErrorMessage = ex.Message;
                log.Write();
                return Content(HttpStatusCode.InternalServerError, 3188);
            }
        }
    }
}
