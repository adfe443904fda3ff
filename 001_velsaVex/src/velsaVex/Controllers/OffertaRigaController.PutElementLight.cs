/*
 * Updates a stored offer row from a posted record and recalculates its child rows. First, the four
 * posted references (offer header, next row, parent row and base unit) are each replaced by the
 * instance loaded from the database. Next, the posted values are copied onto the stored row, which
 * is stamped with the modification time and marked modified. For article-or-shelf rows, child
 * amounts are recalculated and, when discount expansion is on, the row's discounts are pushed down
 * to its children. After saving, queued empty children are soft-deleted and the offer header is
 * synced; any failure is logged and answered with status 500.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;
using System.Data.Entity.Infrastructure;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        [HttpPost]
        [Route("api/OffertaRiga/PutElementLight/")]
        public IHttpActionResult PutElementLight([FromBody] OffertaRiga record)
        {
            try
            {
                // When only the id is posted, the header is loaded by that id; when an object is
                // posted, it is swapped for the stored instance and the id field is realigned, so
                // a missing header leaves both null. The next three blocks follow the same
                // pattern.
                if (record.RifIdOfferta == null && record.RifIdOfferta_Id != System.Guid.Empty)
                    record.RifIdOfferta = db.OfferteTestata.Where(x => x.Id == record.RifIdOfferta_Id).FirstOrDefault();
                else if (record.RifIdOfferta != null)
                {
                    record.RifIdOfferta = db.OfferteTestata.Where(x => x.Id == record.RifIdOfferta.Id).FirstOrDefault();
                    record.RifIdOfferta_Id = record.RifIdOfferta?.Id;
                }
                if (record.Next == null && record.Next_Id != System.Guid.Empty)
                    record.Next = db.OfferteRighe.Where(x => x.Id == record.Next_Id).FirstOrDefault();
                else if (record.Next != null)
                {
                    record.Next = db.OfferteRighe.Where(x => x.Id == record.Next.Id).FirstOrDefault();
                    record.Next_Id = record.Next?.Id;
                }
                if (record.Parent == null && record.Parent_Id != System.Guid.Empty)
                    record.Parent = db.OfferteRighe.Where(x => x.Id == record.Parent_Id).FirstOrDefault();
                else if (record.Parent != null)
                {
                    record.Parent = db.OfferteRighe.Where(x => x.Id == record.Parent.Id).FirstOrDefault();
                    record.Parent_Id = record.Parent?.Id;
                }
                if (record.BaseUnit == null && record.BaseUnit_Id != System.Guid.Empty)
                    record.BaseUnit = db.UnitaMisura.Where(x => x.Id == record.BaseUnit_Id).FirstOrDefault();
                else if (record.BaseUnit != null)
                {
                    record.BaseUnit = db.UnitaMisura.Where(x => x.Id == record.BaseUnit.Id).FirstOrDefault();
                    record.BaseUnit_Id = record.BaseUnit?.Id;
                }
                // An untracked record is not written directly: the stored row with the same Id is
                // loaded together with its header and becomes the entry, and no match yields 404.
                var entry = db.Entry(record);
                if (entry.State == EntityState.Detached)
                {
                    var linkedit = db.OfferteRighe.Include(x => x.RifIdOfferta).Where(x => x.Id == record.Id);
                    if (linkedit.Count() > 0)
                        entry = db.Entry(linkedit.First());
                    else
                        return NotFound();
                }

                // The stored quantity is read before SetValues overwrites it, so the check below
                // can tell whether the quantity changed.
                int? oldqt = entry.Entity.Quantita;

                record.DataModifica = DateTime.Now;
                // SetValues copies scalar values onto the stored entity, while navigation
                // properties keep the instances the entity already holds.
                entry.CurrentValues.SetValues(record);
                entry.State = EntityState.Modified;

                List<OffertaRiga> ToDelete = new List<OffertaRiga>();

                if (entry.Entity.IsArticoloOrScaffale == true)
                {
                    if (entry.Entity.RifIdOfferta != null)
                    {
                        // Children are reprocessed only when the quantity changed or the new
                        // quantity is 1. For example, a change from 3 to 3 skips them, while a
                        // change from 3 to 1 runs the loop.
                        if (oldqt != record.Quantita || record.Quantita == 1)
                        {
                            entry.Entity.Childrens = db.OfferteRighe.Where(x => x.Parent != null && x.Parent.Id == entry.Entity.Id).ToList();

                            if (entry.Entity.Childrens != null)
                            {
                                foreach (var child in entry.Entity.Childrens)
                                {
                                    if (record.Quantita == 1)
                                    {
                                        child.QuantitaAggiuntivaAccessori = 0;
                                        // Because the accessory extra quantity was just set to 0,
                                        // the second condition always holds here, so a child is
                                        // queued exactly when its own quantity is null or 0.
                                        if ((child.Quantita == null || child.Quantita == 0) && (child.QuantitaAggiuntivaAccessori == null || child.QuantitaAggiuntivaAccessori == 0))
                                            ToDelete.Add(child);
                                    }
                                    // Queued children are left unrecalculated, since they are
                                    // removed after the save.
                                    if (!ToDelete.Where(x => x.Id == child.Id).Any())
                                        child.CalcolaImportiUnitarioTotale(entry.Entity.RifIdOfferta.ArrotondaDecimaliNormalized);
                                }
                            }
                        }
                    }
                }

                if (entry.Entity.IsArticoloOrScaffale == true)
                {
                    // Calculation type, the three discounts and the three surcharges are copied to
                    // every direct child, and each child is recalculated using the header's
                    // rounding setting.
                    if (entry.Entity.ExpandDiscounts == true)
                    {
                        entry.Entity.Childrens = db.OfferteRighe.Where(x => x.Parent != null && x.Parent.Id == entry.Entity.Id).ToList();
                        if (entry.Entity.Childrens != null)
                        {
                            foreach (var child in entry.Entity.Childrens)
                            {
                                child.CalcType = entry.Entity.CalcType;
                                child.Sconto1 = entry.Entity.Sconto1;
                                child.Sconto2 = entry.Entity.Sconto2;
                                child.Sconto3 = entry.Entity.Sconto3;
                                child.Maggiorazione1 = entry.Entity.Maggiorazione1;
                                child.Maggiorazione2 = entry.Entity.Maggiorazione2;
                                child.Maggiorazione3 = entry.Entity.Maggiorazione3;
                                child.CalcolaImportiUnitarioTotale(entry.Entity.RifIdOfferta.ArrotondaDecimaliNormalized);
                            }
                        }
                    }
                }
                try
                {
                    // Children changed in the loops are tracked by the same context, so this
                    // single save writes them together with the parent row.
                    db.SaveChanges();

                    if (ToDelete.Count > 0)
                    {
                        foreach (var record_todelete in ToDelete)
                        {
                            // Deletion runs only after the save succeeds, so a failed save removes
                            // no children.
                            SoftDelete(record_todelete.Id);
                        }
                    }
                    if (record.RifIdOfferta != null)
                    {
                        // A header controller is created for the current tenant, and the header
                        // totals are resynced from its rows.
                        OffertaTestataController c = new OffertaTestataController(db.CurrentTenant?.Descrizione);
                        c.SyncOfferte(record.RifIdOfferta.Id, false, true);
                    }
                }
                catch (DbUpdateConcurrencyException)
                {
                    // On a concurrency conflict, a row that no longer exists returns null. Any
                    // other conflict is rethrown and reaches the outer catch, where it is logged
                    // like every other error.
                    if (!RecordExists(record.Id))
                    {
                        return null;
                    }
                    else
                    {
                        throw;
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is written to the database log under code 3136, and the same code is
                // returned to the caller.
                velsaVex.DataExchange.DataExchangeWriteLog log = new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ErrorID = 3136,
                    ErrorMessage = ex.Message
                };
                log._WriteToDB();
                return Content(System.Net.HttpStatusCode.InternalServerError, 3136);
            }

            return Ok();
        }


    }
}
