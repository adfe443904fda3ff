/*
 * Merges groups of offer lines into one line per group through a POST endpoint. Each inner list of
 * Ids is loaded with its CAD handles, connections and offer header. When at least two lines are
 * found, the first loaded line is kept: its quantity becomes the group sum, the other lines are
 * merged into it, and their children are merged into its children by position. Amounts are then
 * recalculated with the header's rounding, the kept line is written through PutOffertaRiga and the
 * other lines are removed through DeleteList. Any exception is logged under code 3130 and answered
 * with a 500 carrying that code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Data.Entity;
using velsaVex.Models;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<Models.OffertaRiga>
    {
        [Route("api/OffertaRiga/JoinRows/")]
        [HttpPost]
        public IHttpActionResult JoinRows([FromBody]List<List<Guid>> Elements)
        {
            try
            {
                // Groups are handled one after another, so work done for earlier groups is not
                // undone when a later group returns NotFound or throws.
                foreach (var list in Elements)
                {
                    // Ids with no matching row are skipped without error, and a duplicated Id
                    // still loads its row only once.
                    List<OffertaRiga> ListaRighe = db.OfferteRighe.Where(x => list.Any(y => y == x.Id)).
                        Include(x => x.CadHandles).
                        Include(x => x.Allacciamenti.Select(y => y.CadHandles)).
                        Include(x => x.Allacciamenti.Select(y => y.Allacciamento)).
                        Include(x => x.RifIdOfferta).ToList();

                    if (ListaRighe != null)
                    {
                        // A group that resolves to zero or one row is left untouched.
                        if (ListaRighe.Count > 1)
                        {
                            //carico i children di ogni riga
                            foreach (OffertaRiga Riga in ListaRighe)
                            {
                                // Children are found through their Parent reference and sorted by
                                // Codice, so the pairing by index further down compares children
                                // in the same order on each line.
                                Riga.Childrens = db.OfferteRighe.Where(x => x.Parent != null && x.Parent.Id == Riga.Id).
                                    Include(x => x.Allacciamenti.Select(y => y.Allacciamento)).
                                    Include(x => x.CadHandles).
                                    OrderBy(x => x.Codice).ToList();
                            }

                            // The query has no OrderBy, so the kept line is whichever matching row
                            // the database returns first.
                            OffertaRiga rigaFromJoin = ListaRighe.FirstOrDefault();
                            // Quantities are summed over every loaded line, the kept one included;
                            // for example 2, 3 and 5 give 10.
                            rigaFromJoin.Quantita = ListaRighe.Sum(x => x.Quantita);
                            // If the kept line has no RifIdOfferta, this throws and the request
                            // ends in the 3130 error.
                            OffertaTestata Testata = db.OfferteTestata.Where(x => x.Id == rigaFromJoin.RifIdOfferta.Id).FirstOrDefault();

                            if (Testata == null)
                            {
                                // Returning here stops the whole request, and any later groups are
                                // not processed.
                                return NotFound();
                            }

                            //riordino gli allacciamenti per tipo e nome
                            rigaFromJoin.Allacciamenti = rigaFromJoin.Allacciamenti.OrderBy(x => x.InternoEsterno).ThenBy(x => x.Allacciamento.Codice).ToList();

                            //aggiungo gli allacciamenti delle altre righe
                            foreach (OffertaRiga Riga in ListaRighe)
                            {
                                // The kept line is skipped so that it is not merged into itself.
                                if (rigaFromJoin.Id != Riga.Id)
                                {
                                    MergeRigaOfferta(rigaFromJoin, Riga);
                                }
                            }

                            //aggiungo i children
                            if (rigaFromJoin.Childrens != null)
                            {
                                // Child merging runs only when the kept line has children of its
                                // own; otherwise the other lines' children are not merged.
                                if (rigaFromJoin.Childrens.Count > 0)
                                {
                                    foreach (var riga in ListaRighe)
                                    {
                                        if (rigaFromJoin.Id != riga.Id)
                                        {
                                            // Children are paired by position after sorting by
                                            // Codice. This assumes every merged line has the same
                                            // children in the same order; if another line has more
                                            // children than the kept line, its extra children are
                                            // not paired.
                                            int i = 0;
                                            foreach (var child in riga.Childrens)
                                            {
                                                if (i >= rigaFromJoin.Childrens.Count)
                                                {
                                                    break;
                                                }
                                                MergeRigaOfferta(rigaFromJoin.Childrens[i], child);

                                                // The extra accessory quantity is added only when
                                                // both values are non-null and greater than zero;
                                                // for example 4 and 3 give 7, but 0 and 3 leave 0.
                                                if (child.QuantitaAggiuntivaAccessori != null)
                                                {
                                                    if (child.QuantitaAggiuntivaAccessori > 0)
                                                    {
                                                        if (rigaFromJoin.Childrens[i].QuantitaAggiuntivaAccessori != null)
                                                        {
                                                            if (rigaFromJoin.Childrens[i].QuantitaAggiuntivaAccessori > 0)
                                                            {
                                                                rigaFromJoin.Childrens[i].QuantitaAggiuntivaAccessori += child.QuantitaAggiuntivaAccessori;
                                                            }
                                                        }
                                                    }
                                                }
                                                i++;
                                            }
                                        }
                                    }

                                    foreach (OffertaRiga child in rigaFromJoin.Childrens)
                                    {
                                        // Children are recalculated before the parent line, using
                                        // the header's rounding setting.
                                        child.CalcolaImportiUnitarioTotale(Testata.ArrotondaDecimaliNormalized);
                                    }
                                }
                            }

                            rigaFromJoin.CalcolaImportiUnitarioTotale(Testata.ArrotondaDecimaliNormalized);

                            // The kept line is written before the merged lines are deleted.
                            PutOffertaRiga(rigaFromJoin.Id, rigaFromJoin);

                            // Every loaded Id except the kept one is passed for deletion.
                            DeleteList(ListaRighe.Select(x => x.Id).Where(x => x != rigaFromJoin.Id).ToList());
                        }

                    }
                }
                return Ok();
            }
            catch (Exception e)
            {
                // The exception message is logged under the same code 3130 that is returned to the
                // caller.
                DataExchangeWriteLog log = new DataExchangeWriteLog();
                log.ErrorID = 3130;
                log.ErrorMessage = e.Message;
                log.ScriviErrore();
                return (Content(HttpStatusCode.InternalServerError, 3130));
            }
        }
    }
}
