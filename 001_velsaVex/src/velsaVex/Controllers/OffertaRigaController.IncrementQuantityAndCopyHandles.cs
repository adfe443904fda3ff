/*
 * Records one more placement of an offer row taken from a CAD drawing. It raises the row's
 * quantity or accessory quantity, adds a handle record for the new placement, and clones handle
 * records for the row's connections and child rows so they point at that placement. dicCads maps
 * each drawing handle to a pair of handle and alternate handle, and every copied handle is
 * resolved through it. All new records are only added to the shared db context and this method
 * never calls SaveChanges, so they stay pending until saved elsewhere. It then recalculates
 * amounts for the row and its children with the offer's rounding, and any exception is logged and
 * reported as false.
 */
using System;
using System.Data.Entity;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;
using System.Web;
using Newtonsoft.Json;
using IO = System.IO;
using System.Data.OleDb;
using System.Data;
using System.Transactions;
using System.Net.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// cadHandle must be a key of dicCads, because dicCads[cadHandle] is read unguarded several
        /// times; a missing key throws and ends in the catch with false.
        /// </summary>
        private bool IncrementQuantityAndCopyHandles(LoginUser user, string cadHandle,Dictionary<string, Tuple<string, string>> dicCads, Guid rigaOffertaId, bool accessorio, TipoCad tipoCad)
        {

            try
            {
                // Loads the row with its connections and their handles, plus the offer header
                // whose rounding setting is used at the end; if no row has this id the result is
                // null and the next access throws into the catch.
                var RigaOfferta = db.OfferteRighe
                 .Include(x => x.Allacciamenti.Select(y => y.CadHandles))
                 .Include(x => x.RifIdOfferta)
                 .FirstOrDefault(x => x.Id == rigaOffertaId);

                // accessorio picks which counter grows by one, and a null counter counts as zero,
                // so null becomes 1 and 3 becomes 4.
                if (accessorio)
                {
                    if (RigaOfferta.QuantitaAggiuntivaAccessori == null)
                        RigaOfferta.QuantitaAggiuntivaAccessori = 0;
                    RigaOfferta.QuantitaAggiuntivaAccessori++;
                }
                else
                {
                    if (RigaOfferta.Quantita == null)
                        RigaOfferta.Quantita = 0;
                    RigaOfferta.Quantita++;
                }


                // The new placement gets its own handle record, built from the pair that dicCads
                // gives for cadHandle.
                var cadHandleModel = new CadHandleRigaOfferta()
                {

                    Handle = dicCads[cadHandle].Item1,
                    HandleAlt = dicCads[cadHandle].Item2,

                    HandleType = tipoCad,
                    RigaOfferta = RigaOfferta,
                    Status = Stato.Attivo
                };
                db.CadHandlesRigaOfferta.Add(cadHandleModel);


                //gestiamo allacciamenti e articoli associati allacciamenti che dalla CAD non hanno per forza il parametro HANDLE_ALT
                //Aggiungo gli allacciamenti
                if (RigaOfferta.Allacciamenti != null)
                {
                    // Each connection receives a copy of its handle, tagged with the new placement
                    // through HandleArticolo and HandleArticoloAlt.
                    foreach (var all in RigaOfferta.Allacciamenti)
                    {
                        if (all.CadHandles != null)
                        {
                            // Only the first handle of type Articoli on a connection serves as the
                            // template; connections without one get no copy.
                            CadHandleAllacciamento cadAll = all.CadHandles.Where(x => x.HandleType == TipoCad.Articoli).FirstOrDefault();
                            // External connections take their handle from the drawing via dicCads,
                            // while internal ones reuse the Handle and HandleAlt stored on the
                            // template.
                            if (cadAll != null)
                            {
                                //devo verificare lo stato per esterno perchè devo cercare l'alt handle negli articoli
                                if (all.InternoEsterno == InternoEsterno.Esterno)
                                {


                                    // For external connections the handle shown in this drawing is
                                    // looked up in the dictionary by the stored handle. When the
                                    // key is missing, GetValueOrDefault yields a null tuple, so h
                                    // is null and the empty check below skips the connection.
                                    var h = dicCads.GetValueOrDefault(cadAll.Handle)?.Item1;
                                    var ha = dicCads.GetValueOrDefault(cadAll.Handle)?.Item2;


                                    // An external connection whose stored handle is not in dicCads
                                    // is skipped, so a connection absent from this drawing gets no
                                    // record.
                                    if (!string.IsNullOrEmpty(h))
                                    {
                                        // HandleArticolo ties this connection copy to the
                                        // placement just added, not to the template's placement.
                                        var cadAllacciamento = new CadHandleAllacciamento()
                                        {

                                            AllacciamentoRigaOfferta = all,
                                            HandleType = cadAll.HandleType,
                                            Handle = h,
                                            HandleAlt = ha,
                                            HandleArticolo = dicCads[cadHandle].Item1,
                                            HandleArticoloAlt = dicCads[cadHandle].Item2,
                                            Status = Stato.Attivo
                                        };
                                        var a = db.CadHandlesAllacciamento.Add(cadAllacciamento);

                                    }


                                }
                                else
                                {
                                    //handle negli articoli e alt handle su DB

                                    var cadAllacciamento = new CadHandleAllacciamento()
                                    {

                                        AllacciamentoRigaOfferta = all,
                                        HandleType = cadAll.HandleType,
                                        Handle = cadAll.Handle,
                                        HandleAlt = cadAll.HandleAlt,
                                        HandleArticolo = dicCads[cadHandle].Item1,
                                        HandleArticoloAlt = dicCads[cadHandle].Item2,
                                        Status = Stato.Attivo
                                    };
                                    // Internal connections are always copied, because their handle
                                    // values come from the database, not from the drawing.
                                    var a = db.CadHandlesAllacciamento.Add(cadAllacciamento);


                                }


                            }
                        }
                    }
                }




                //questo pezzo torna la riga aggiornata con i figli ex novo
                var RigaOffertaFigLast = db.OfferteRighe
              .Include(x => x.Allacciamenti)
              .Where(x => x.Parent != null && x.Parent.Id == RigaOfferta.Id && x.Status != Stato.Cancellato).ToList();
                // Works through the row's children that are not cancelled and copies the handle
                // records that are tied to cadHandle.
                if (RigaOffertaFigLast != null)
                {
                    if (RigaOffertaFigLast.Count() > 0)
                        foreach (var rigaFig in RigaOffertaFigLast)
                        {

                            // A child used only as an accessory is skipped; for example Quantita 0
                            // with QuantitaAggiuntivaAccessori 2 is skipped, while a null Quantita
                            // does not match 0 and the child is processed.
                            if (rigaFig.Quantita == 0 && rigaFig.QuantitaAggiuntivaAccessori > 0)
                            {
                                continue;
                            }
                            // Finds the child's stored handles whose HandleArticolo equals
                            // cadHandle; records added to db in this loop are not saved yet, so
                            // this database query does not return them.
                            var childHandles = db.CadHandlesRigaOfferta.Where(x => x.RigaOfferta != null && x.RigaOfferta.Id == rigaFig.Id && x.HandleArticolo == cadHandle && x.Status != Stato.Cancellato);
                            if (childHandles != null)
                                if (childHandles.Count() > 0)
                                    foreach (var cadHandleFiglio in childHandles)
                                    {

                                        // The child's stored handle is resolved through dicCads,
                                        // and a handle that is not in the drawing gives null and
                                        // is skipped below.
                                        var h = dicCads.GetValueOrDefault(cadHandleFiglio.Handle)?.Item1;
                                        var ha = dicCads.GetValueOrDefault(cadHandleFiglio.Handle)?.Item2;


                                        if (!string.IsNullOrEmpty(h))
                                        {
                                            // The copy takes the drawing's handle values and is
                                            // linked both to the child row and to the placement
                                            // behind cadHandle.
                                            var cadHandleFiglioModel = new CadHandleRigaOfferta()
                                            {

                                                Handle = h,
                                                HandleAlt = ha,
                                                HandleType = cadHandleFiglio.HandleType,
                                                HandleArticolo = dicCads[cadHandle].Item1,
                                                HandleArticoloAlt = dicCads[cadHandle].Item2,
                                                RigaOfferta = rigaFig,
                                                Status = Stato.Attivo
                                            };
                                            db.CadHandlesRigaOfferta.Add(cadHandleFiglioModel);
                                        }
                                    }


                            // The child's Articoli handle whose parent placement is cadHandle,
                            // matched on either the main or the alternate value, supplies the
                            // handle used to find the child's connection records.
                            var cadHandleRiga = rigaFig.CadHandles.FirstOrDefault(x => x.HandleType == TipoCad.Articoli && (x.HandleArticolo == cadHandle || x.HandleArticoloAlt == cadHandle));
                            if (rigaFig.Allacciamenti != null && cadHandleRiga != null)
                            {
                                foreach (var allFiglioOff in rigaFig.Allacciamenti)
                                {
                                    // Selects the active external connection records of this child
                                    // connection that belong to that child handle.
                                    var a = db.CadHandlesAllacciamento.Where(x => x.AllacciamentoRigaOfferta != null && x.AllacciamentoRigaOfferta.Id == allFiglioOff.Id && x.HandleArticolo == cadHandleRiga.Handle &&
                                     x.AllacciamentoRigaOfferta.InternoEsterno == InternoEsterno.Esterno && x.Status != Stato.Cancellato)
                                    ;
                                    if (a != null)
                                        if (a.Count() > 0)
                                            foreach (var allAcc in a)
                                            {

                                                string h = "";
                                                string ha = "";

                                                // External records are resolved through dicCads;
                                                // other records keep their stored values.
                                                if (allFiglioOff.InternoEsterno == InternoEsterno.Esterno)
                                                {
                                                    h = dicCads.GetValueOrDefault(allAcc.Handle)?.Item1;
                                                    ha = dicCads.GetValueOrDefault(allAcc.Handle)?.Item2;
                                                }
                                                else
                                                {
                                                    h = allAcc.Handle;
                                                    ha = allAcc.HandleAlt;
                                                }





                                                // An empty result, for example an external handle
                                                // missing from dicCads, means no copy is made.
                                                if (!string.IsNullOrEmpty(h))
                                                {
                                                    var cadAllacciamento = new CadHandleAllacciamento()
                                                    {
                                                        Handle = h,
                                                        HandleAlt = ha,
                                                        HandleType = allAcc.HandleType,
                                                        AllacciamentoRigaOfferta = allFiglioOff,
                                                        HandleArticolo = dicCads[allAcc.HandleArticolo].Item1,
                                                        HandleArticoloAlt = dicCads[allAcc.HandleArticolo].Item2,
                                                        Status = Stato.Attivo
                                                    };
                                                    db.CadHandlesAllacciamento.Add(cadAllacciamento);

                                                }

                                            }
                                }
                            }

                        }
                }

                //salviamo la riga offerta con i calcoli finali ex novo
                RigaOfferta.CalcolaImportiUnitarioTotale(RigaOfferta.RifIdOfferta.ArrotondaDecimaliNormalized);

                // Unlike the children loop above, this query does not exclude cancelled children,
                // so every child row gets recalculated.
                var RigheTutte = db.OfferteRighe
              .Where(x => x.Parent != null && x.Parent.Id == RigaOfferta.Id).ToList();

                if (RigheTutte != null)
                {
                    if (RigheTutte.Count() > 0)
                        foreach (var rigaFig in RigheTutte)
                        {

                            // Children use the parent's offer rounding setting, which keeps the
                            // amounts of parent and children consistent.
                            rigaFig.CalcolaImportiUnitarioTotale(RigaOfferta.RifIdOfferta.ArrotondaDecimaliNormalized);
                        }
                }





            }
            catch (Exception e)
            {
                // Failures are stored in the data exchange error log under the fixed code 3126
                // with the exception message only.
                DataExchange.DataExchangeWriteLog d = new DataExchange.DataExchangeWriteLog();
                d.ErrorID = 3126;
                d.ErrorMessage = e.Message;
                d.writeDataExchangeErrorLogToDB();
                // Records already added to db before the failure remain in the context, since
                // nothing here removes them.
                return false;

            }




            // True means the quantity and all handle copies are staged on db and the amounts are
            // recalculated, but not yet saved.
            return true;
        }


    }
}
