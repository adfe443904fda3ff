/*
 * Two private helpers keep an offer row consistent with the data around it, working only through
 * the shared db context. SyncListinoReferences clears the row's product and cost price-list
 * references unless the row's offer header lists them, then copies the surviving ids into the
 * plain id fields. RemoveCadHandles queues AutoCAD and/or Revit handles of a row and of its
 * connections for deletion, then loads the row's child rows and repeats the same work on each.
 * Neither helper saves changes, and each logs any exception with its own error id and swallows it.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// Changes only the passed row's references and id fields; the header is read with its
        /// Listini and both list types eagerly loaded so the Id checks below see them.
        /// </summary>
        private void SyncListinoReferences(OffertaRiga offertaRiga)
        {
            try
            {
                // Carico la testata della riga offerta con i suoi listini
                OffertaTestata testata = db.OfferteTestata
                    .Include(x => x.Listini.Select(li => li.Listino))
                    .Include(x => x.Listini.Select(li => li.ListinoCosto))
                    .Where(x => x.Id == offertaRiga.RifIdOfferta.Id)
                    .FirstOrDefault();

                // With no header or no Listini collection, both references are cleared in the else
                // branch.
                if (testata != null && testata.Listini != null)
                {
                    // Se il ListinoProdotto della riga non è tra quelli della testata lo azzero
                    if (offertaRiga.RifIdListino != null)
                    {
                        // Matching is by Id, e.g. a row pointing at list 7 while the header lists
                        // 3 and 5 gets its reference set to null.
                        if (testata.Listini.Where(li => li.Listino != null && li.Listino.Id == offertaRiga.RifIdListino.Id).FirstOrDefault() == null)
                        {
                            offertaRiga.RifIdListino = null;
                        }
                    }

                    // Se il ListinoCosto della riga non è tra quelli della testata lo azzero
                    if (offertaRiga.RifIdListinoCosto != null && testata.Listini.Where(li => li.ListinoCosto != null && li.ListinoCosto.Id == offertaRiga.RifIdListinoCosto.Id).FirstOrDefault() == null)
                    {
                        offertaRiga.RifIdListinoCosto = null;
                    }
                }
                else
                {
                    offertaRiga.RifIdListino = null;
                    offertaRiga.RifIdListinoCosto = null;
                }

                // Keeps the scalar foreign-key fields in step with the navigation properties, so a
                // cleared reference also nulls its id.
                offertaRiga.RifIdListino_Id = offertaRiga.RifIdListino?.Id;
                offertaRiga.RifIdListinoCosto_Id = offertaRiga.RifIdListinoCosto?.Id;
            }
            catch (Exception e)
            {
                // Errors are logged as 3106 and not rethrown, so the row keeps whatever changes
                // were already made.
                new DataExchange.DataExchangeWriteLog { ErrorID = 3106, ErrorMessage = e.Message }.WriteLogData();
            }
        }

        private void RemoveCadHandles(OffertaRiga offertaRigaRicevuto, bool removeAutoCadHandles, bool removeRevitHandles)
        {
            try
            {
                // Handles are copied into lists with ToList before RemoveRange so the collection
                // is not enumerated while entities are being removed; with both flags false
                // nothing is queued, but connections and child rows are still walked.
                List<CadHandleRigaOfferta> CadHandlesDaEliminare = new List<CadHandleRigaOfferta>();
                if (offertaRigaRicevuto.CadHandles != null)
                {
                    if (offertaRigaRicevuto.CadHandles.Count > 0)
                    {
                        if (removeRevitHandles)
                        {
                            CadHandlesDaEliminare.AddRange(offertaRigaRicevuto.CadHandles
                            .Where(x => x.HandleType == TipoCad.Revit)
                            .ToList());
                        }
                        if (removeAutoCadHandles)
                        {
                            CadHandlesDaEliminare.AddRange(offertaRigaRicevuto.CadHandles
                                      .Where(x => x.HandleType == TipoCad.AutoCAD)
                                      .ToList());
                        }
                    }
                }

                //Rimuovo hndles da eliminare prima di svolgere le due routine
                db.CadHandlesRigaOfferta.RemoveRange(CadHandlesDaEliminare);

                //AGGIORNO GLI ALLACCIAMENTI
                if (offertaRigaRicevuto.Allacciamenti != null)
                {
                    foreach (AllacciamentoRigaOfferta allacciamento in offertaRigaRicevuto.Allacciamenti)
                    {
                        List<CadHandleAllacciamento> CadHandlesDaEliminareAll = new List<CadHandleAllacciamento>();
                        if (removeAutoCadHandles)
                        {
                            CadHandlesDaEliminareAll.AddRange(allacciamento.CadHandles
                            .Where(x => x.HandleType == TipoCad.AutoCAD)
                            .ToList());
                        }
                        if (removeRevitHandles)
                        {
                            CadHandlesDaEliminareAll.AddRange(allacciamento.CadHandles
                            .Where(x => x.HandleType == TipoCad.Revit)
                            .ToList());
                        }

                        // Each connection's handles are queued separately, using the same flags as
                        // the row's own handles.
                        db.CadHandlesAllacciamento.RemoveRange(CadHandlesDaEliminareAll);

                    }
                }

                //SVOLGO LA ROUTINE DI AGGIORNAMENTO RIGHE
                IQueryable<OffertaRiga> listRighe = db.OfferteRighe.Include("CadHandles").Include("Allacciamenti.CadHandles").Where(x => x.Parent != null && x.Parent.Id == offertaRigaRicevuto.Id);
                List<OffertaRiga> righe = new List<OffertaRiga>();
                if (listRighe != null) righe = listRighe.ToList();
                listRighe = null;

                foreach (OffertaRiga _riga in righe)
                {
                    // Recursion goes depth first; a child's exception is caught and logged inside
                    // its own call, so its siblings are still processed.
                    RemoveCadHandles(_riga, removeAutoCadHandles, removeRevitHandles);
                }
            }
            catch (Exception e)
            {
                new DataExchange.DataExchangeWriteLog { ErrorID = 3107, ErrorMessage = e.Message }.WriteLogData();
            }
        }
    }
}
