/*
 * Copies, moves and merges CAD handles between quote rows (OffertaRiga) and their connections
 * (Allacciamenti). Row-level handles sit in each row's CadHandles list, and connection-level
 * handles sit in each connection's CadHandles list. The connections of two rows are paired by
 * position after sorting by InternoEsterno and then by Allacciamento Codice.
 * CopyCadHandlesAndConnections clones handles, while the other methods hand over the same handle
 * objects, and TransferNamedCadHandles and ApplyEventDetailsAndQuantity also remove them from the
 * source. The three internal methods log and swallow any exception, while
 * ApplyEventDetailsAndQuantity lets exceptions reach its caller.
 */
using velsaVex.DataExchange;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<Models.OffertaRiga>
    {
        #region RIGA PARTICOLARE

        /// <summary>
        /// Gives rigaTarget cloned copies of riga's row handles and connection handles, and each
        /// clone points back to its new owner. Connection handles are appended, and only when both
        /// rows hold the same nonzero number of connections.
        /// </summary>
        internal void CopyCadHandlesAndConnections(Models.OffertaRiga rigaTarget, Models.OffertaRiga riga)
        {
            try
            {
                if (riga.CadHandles != null)
                {
                    if (riga.CadHandles.Count > 0)
                    {
                        // This replaces the list rather than appending to it, so any row handles
                        // rigaTarget already held are dropped; when riga has no handles, the
                        // target's list is left untouched.
                        rigaTarget.CadHandles = new List<Models.CadHandleRigaOfferta>();
                        foreach (var h in riga.CadHandles)
                        {
                            Models.CadHandleRigaOfferta newH = h.Clone();
                            newH.RigaOfferta = rigaTarget;
                            rigaTarget.CadHandles.Add(newH);
                        }
                    }
                }

                if (riga.Allacciamenti != null)
                {
                    if (rigaTarget.Allacciamenti != null)
                    {
                        if (riga.Allacciamenti.Count > 0)
                        {
                            // Pairing by index needs equal counts: with 3 source and 2 target
                            // connections, the whole connection step is skipped and nothing is
                            // copied.
                            if (riga.Allacciamenti.Count == rigaTarget.Allacciamenti.Count)
                            {
                                // Both lists are sorted the same way so that index ix names the
                                // same connection in each. riga.Allacciamenti is reassigned too,
                                // so the caller's source row ends up with a reordered list. A null
                                // Allacciamento sorts by a null Codice instead of throwing.
                                rigaTarget.Allacciamenti = rigaTarget.Allacciamenti.OrderBy(o => o.InternoEsterno).ThenBy(t => t.Allacciamento?.Codice).ToList();
                                riga.Allacciamenti = riga.Allacciamenti.OrderBy(o => o.InternoEsterno).ThenBy(t => t.Allacciamento?.Codice).ToList();                                
                                int ix = 0;
                                foreach (var allacciamento in riga.Allacciamenti)
                                {
                                    if (rigaTarget.Allacciamenti[ix].CadHandles == null)
                                    {
                                        rigaTarget.Allacciamenti[ix].CadHandles = new List<Models.CadHandleAllacciamento>();
                                    }

                                    // A source connection with null CadHandles contributes
                                    // nothing, but its target counterpart still gets an empty
                                    // list.
                                    foreach (var c in allacciamento.CadHandles ?? new List<Models.CadHandleAllacciamento>())
                                    {
                                        Models.CadHandleAllacciamento newH = c.Clone();
                                        newH.AllacciamentoRigaOfferta = rigaTarget.Allacciamenti[ix];
                                        rigaTarget.Allacciamenti[ix].CadHandles.Add(newH);
                                    }

                                    ix++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's own error ID and swallowed, so
                // rigaTarget may be left partly copied without the caller knowing.
                DataExchangeWriteLog errLog = new DataExchangeWriteLog();
                errLog.ErrorID = 3132;
                errLog.ErrorMessage = ex.Message;
                errLog.WriteLogEntry();
            }
        }

        /// <summary>
        /// For each connection position, moves the first handle whose Handle equals strCadHandle
        /// from riga's connection to rigaTarget's, as the same object rather than a clone. Nothing
        /// happens when rigaTarget has no connections or strCadHandle is null.
        /// </summary>
        internal void TransferNamedCadHandles(Models.OffertaRiga rigaTarget, Models.OffertaRiga riga, String strCadHandle)
        {
            try
            {
                if (rigaTarget.Allacciamenti != null)
                {
                    if (rigaTarget.Allacciamenti.Count > 0)
                    {
                        if (strCadHandle != null)
                        {
                            // Only the target list is sorted here, and riga.Allacciamenti is
                            // walked in its current order and paired to it by index. If riga has
                            // more connections than rigaTarget, the index runs past the end and
                            // the error is logged below.
                            rigaTarget.Allacciamenti = rigaTarget.Allacciamenti.OrderBy(o => o.InternoEsterno).ThenBy(t => t.Allacciamento?.Codice).ToList();
                            int ix = 0;
                            foreach (var bcuAllacciamento in riga.Allacciamenti)
                            {
                                // Each paired target connection loses its previous handles, even
                                // when no match is found for it.
                                rigaTarget.Allacciamenti[ix].CadHandles = new List<Models.CadHandleAllacciamento>();
                                var cadHandleTmp = bcuAllacciamento.CadHandles.Where(w => w.Handle.Equals(strCadHandle)).FirstOrDefault();
                                if (cadHandleTmp != null)
                                {
                                    rigaTarget.Allacciamenti[ix].CadHandles.Add(cadHandleTmp);
                                    // After the move, the handle is held only by the target
                                    // connection.
                                    riga.Allacciamenti[ix].CadHandles.Remove(cadHandleTmp);
                                }
                                ix++;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog errLog = new DataExchangeWriteLog();
                errLog.ErrorID = 3133;
                errLog.ErrorMessage = ex.Message;
                errLog.WriteLogEntry();
            }
        }

        /// <summary>
        /// Appends riga's row handles and connection handles onto rigaTarget without cloning, so
        /// both rows share the same handle objects. riga keeps its own lists, and the handles'
        /// back-references are not changed.
        /// </summary>
        internal void MergeRigaOfferta(Models.OffertaRiga rigaTarget, Models.OffertaRiga riga)
        {
            try
            {
                // The list is created first so that an empty target can still receive the AddRange
                // below.
                if (rigaTarget.CadHandles == null)
                {
                    rigaTarget.CadHandles = new List<Models.CadHandleRigaOfferta>();
                }

                if (riga.CadHandles != null)
                {
                    if (riga.CadHandles.Count > 0)
                    {
                        rigaTarget.CadHandles.AddRange(riga.CadHandles);
                    }
                }

                if (rigaTarget.Allacciamenti != null)
                {
                    if (rigaTarget.Allacciamenti.Count > 0)
                    {
                        rigaTarget.Allacciamenti = rigaTarget.Allacciamenti.OrderBy(o => o.InternoEsterno).ThenBy(t => t.Allacciamento?.Codice).ToList();
                        // If riga.Allacciamenti is null while the target has connections, OrderBy
                        // throws, and the row handles added above stay while the connection merge
                        // is only logged.
                        riga.Allacciamenti = riga.Allacciamenti.OrderBy(o => o.InternoEsterno).ThenBy(t => t.Allacciamento?.Codice).ToList();
                        int ix = 0;
                        foreach (var allacciamento in riga.Allacciamenti)
                        {
                            if (rigaTarget.Allacciamenti[ix].CadHandles == null)
                            {
                                rigaTarget.Allacciamenti[ix].CadHandles = new List<Models.CadHandleAllacciamento>();
                            }
                            if (allacciamento.CadHandles != null)
                            {
                                if (allacciamento.CadHandles.Count > 0)
                                {
                                    rigaTarget.Allacciamenti[ix].CadHandles.AddRange(allacciamento.CadHandles);
                                }
                            }

                            ix++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog errLog = new DataExchangeWriteLog();
                errLog.ErrorID = 3134;
                errLog.ErrorMessage = ex.Message;
                errLog.WriteLogEntry();
            }
        }

        /// <summary>
        /// Sets Quantity on each new row and rebuilds its handles from the event details. For each
        /// event whose entity handle matches, the row handle and the matching connection handles
        /// move from riga to the new row, and child rows take over their counterpart's handles.
        /// Unlike the methods above, it has no try/catch, so a null riga.CadHandles or a child with
        /// no counterpart in riga throws to the caller.
        /// </summary>
        private void ApplyEventDetailsAndQuantity(List<Models.OffertaRiga> newRighe, Models.OffertaRiga riga, List<Models.EventDetail> details, int Quantity)
        {
            foreach (var newRiga in newRighe)
            {
                newRiga.Quantita = Quantity;
                newRiga.CadHandles = new List<Models.CadHandleRigaOfferta>();
                // Aggiunta gli handles delle righe
                foreach (var d in details)
                {
                    // A new row's handle list is rebuilt from the events alone, and any handles it
                    // held before are discarded. An event whose handle riga no longer holds adds
                    // nothing.
                    var rigaHandle = riga.CadHandles.FirstOrDefault(w => w.Cad_Handle == d.Ent.Handle);
                    if (rigaHandle != null)
                    {
                        // The matched handle is removed from riga further down, so only the first
                        // row in newRighe can pick it up, and later rows find nothing for the same
                        // event.
                        newRiga.CadHandles.Add(rigaHandle);
                    }

                    if (newRiga.Allacciamenti != null)
                    {
                        if (newRiga.Allacciamenti != null)
                        {
                            if (newRiga.Allacciamenti.Count > 0)
                            {
                                if (d.Ent.Handle != null)
                                {
                                    // The new row's connections are sorted, but riga.Allacciamenti
                                    // is walked as it stands and paired by index.
                                    newRiga.Allacciamenti = newRiga.Allacciamenti.OrderBy(o => o.InternoEsterno).ThenBy(t => t.Allacciamento?.Codice).ToList(); int ix = 0;
                                    foreach (var allacciamento in riga.Allacciamenti)
                                    {
                                        if (newRiga.Allacciamenti[ix].CadHandles == null)
                                        {
                                            newRiga.Allacciamenti[ix].CadHandles = new List<Models.CadHandleAllacciamento>();
                                        }
                                        var allacciamentoHandle = allacciamento.CadHandles.Where(w => w.Handle == d.Ent.Handle).FirstOrDefault();
                                        if (allacciamentoHandle != null)
                                        {
                                            newRiga.Allacciamenti[ix].CadHandles.Add(allacciamentoHandle);
                                            // The same object is moved, not cloned, so a later
                                            // event or row cannot find it in riga again.
                                            riga.Allacciamenti[ix].CadHandles.Remove(allacciamentoHandle);
                                        }
                                        ix++;
                                    }
                                }
                            }
                        }
                    }

                    // When no handle matches, FirstOrDefault gives null and Remove(null) returns
                    // false, so nothing is removed.
                    riga.CadHandles.Remove(riga.CadHandles.FirstOrDefault(w => w.Cad_Handle == d.Ent.Handle));

                    // Aggiunta degli handles dei childrens
                    if (newRiga.Childrens != null)
                    {
                        foreach (var children in newRiga.Childrens)
                        {
                            if (children.CadHandles == null)
                            {
                                children.CadHandles = new List<Models.CadHandleRigaOfferta>();
                            }
                            // Children are matched on Articolo. If none matches, childrenRiga is
                            // null and the next line throws.
                            var childrenRiga = riga.Childrens.FirstOrDefault(w => w.Articolo.Equals(children.Articolo));
                            // This runs once per event, but the counterpart's non-null handles are
                            // cleared on the first pass. For example, with two events the child
                            // gains its counterpart's handles on the first event and nothing on
                            // the second.
                            children.CadHandles.AddRange(childrenRiga.CadHandles.Where(w => w.Cad_Handle != null));
                            // The counterpart is looked up again by Id_RigaOfferta, which finds
                            // childrenRiga unless two children share that id.
                            riga.Childrens.FirstOrDefault(w => w.Id_RigaOfferta == childrenRiga.Id_RigaOfferta).CadHandles.RemoveAll(w => w.Cad_Handle != null);
                        }
                    }
                }

            }

        }

        #endregion
    }
}
