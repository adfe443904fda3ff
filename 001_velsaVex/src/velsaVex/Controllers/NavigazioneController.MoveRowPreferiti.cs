/*
 * Moves one Navigazione row to a new position in a tree where each node points to its Parent, to
 * its following sibling through Next, and to its NavigazioneTestata through RadiceNavigazione. One
 * GET action loads the node being moved and picks one of four placements from BeforeAfterChild. It
 * then rewires the Next links of the old and new neighbours and writes everything with one
 * SaveChanges on the shared db context. Sibling order is held only in the Next chain, so every
 * move must both splice the node out of its old chain and into the new one. Refusals and failures
 * are reported as false, and unexpected exceptions are logged first.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class NavigazioneController : ControllerBase<Navigazione>
    {
        /// <summary>
        /// Exposed as GET on api/Navigazione/MoveRowPreferiti with four path segments.
        /// BeforeAfterChild 0 places the node before NavigazioneRef and 1 places it after it. Mode
        /// 2 places it at the end of the reference's children, or at the end of the top level of
        /// NavigazioneTestataId. Mode 3 places it at the end of the top level of the node's own
        /// testata. Returns true only when SaveChanges succeeds.
        /// </summary>
        [System.Web.Http.Route("api/Navigazione/MoveRowPreferiti/{NavigazioneId}/{NavigazioneRef}/{BeforeAfterChild}/{NavigazioneTestataId}")]
        [System.Web.Http.HttpGetAttribute]
        public bool MoveRowPreferiti(Guid NavigazioneId, Guid NavigazioneRef, int BeforeAfterChild, Guid NavigazioneTestataId)
        {
            #region initialization

            // The node being moved, eagerly loaded with Next, Parent and RadiceNavigazione so
            // their Ids can be compared below.
            Navigazione navigazioneSelected;
            // The reference node used by modes 0 and 1.
            Navigazione navigazioneFind;

            #endregion initialization
            try
            {
                // An empty id is rejected before any query, so nothing is read or written.
                if (NavigazioneId == Guid.Empty)
                {
                    return false;
                }

                navigazioneSelected = db.Navigazioni
                    .Include(b => b.RadiceNavigazione)
                    .Include(b => b.Parent)
                    .Include(b => b.Next)
                    .Include(b => b.Articolo)
                    .Include(b => b.OffertaTestata)
                    .Where(w => w.Id == NavigazioneId).FirstOrDefault();
                // Mode 0, insert before the reference. Example: with the chain A->S->B->R, S
                // selected and R as reference, S.Next becomes R, A (the old predecessor of S) gets
                // B, and B (the old predecessor of R) gets S, giving A->B->S->R.
                if (BeforeAfterChild == 0)
                {
                    if (NavigazioneRef != Guid.Empty)
                    { 
                        navigazioneFind = db.Navigazioni
                            .Include(b => b.Parent)
                            .Include(b => b.Next)
                            .Include(b => b.Articolo)
                            .Include(b => b.OffertaTestata)
                            .Include(b => b.RadiceNavigazione)
                            .Where(w => w.Id == NavigazioneRef).FirstOrDefault();
                        // A reference id that matches no row ends the move without saving.
                        if (navigazioneFind == null)
                        {
                            return false;
                        }
                        // When the node already sits directly before the reference the order would
                        // not change, so false is returned.
                        if (navigazioneSelected.Next != null)
                        {
                            if (navigazioneSelected.Next.Id == navigazioneFind.Id)
                            {
                                return false;
                            }
                        }
                        // The old successor is captured before Next is overwritten, because the
                        // old predecessor must point to it once the node is spliced out.
                        Navigazione navigazioneSuccuessiva = navigazioneSelected.Next;
                        navigazioneSelected.Next = navigazioneFind;
                        // The node adopts the reference's parent and testata so it joins the same
                        // sibling level.
                        navigazioneSelected.Parent = navigazioneFind.Parent;
                        // The previous testata is kept so the code below can tell whether the move
                        // crossed into another testata.
                        NavigazioneTestata navigazioneTestataCorrente = navigazioneSelected.RadiceNavigazione;
                        navigazioneSelected.RadiceNavigazione = navigazioneFind.RadiceNavigazione;
                        // Controllo se la Navigazione Padre del Find ha come figlio successivo la "navigazioneSelecte" Modifico il Figlio Successivo della Navigazione Padre
                        Navigazione Old_NavigazionePadreNavigazioneFind = db.Navigazioni
                            .Include(b => b.Parent)
                            .Include(b => b.Next)
                            .Include(b => b.Articolo)
                            .Include(b => b.OffertaTestata)
                            .Where(w => 
                                   w.Next != null && w.Next.Id == navigazioneSelected.Id).FirstOrDefault();
                        // These lookups are database queries, so they match the Next links as
                        // stored rather than the assignments made above. That is why the node's
                        // old predecessor can still be found here.
                        if (Old_NavigazionePadreNavigazioneFind != null)
                        {
                            // The old predecessor now skips over the moved node; if the node was
                            // first in its chain no row matches and nothing changes.
                            Old_NavigazionePadreNavigazioneFind.Next = navigazioneSuccuessiva;
                        }

                        // Controllo se il Parent della Navigazione in Cima ha come "Next" "NavigazioneSelected" Modifico Il Next Del Parent
                        Navigazione Old_NavigazioneSopra_NavigazioneChild = db.Navigazioni
                            .Include(b => b.Parent)
                            .Include(b => b.Next)
                            .Include(b => b.Articolo)
                            .Include(b => b.OffertaTestata)
                            .Where(w => (w.Next != null && w.Next.Id == navigazioneFind.Id)).FirstOrDefault();
                        // The row that pointed at the reference now points at the moved node; when
                        // the reference was first in its chain there is no such row, and the node
                        // becomes the new head.
                        if (Old_NavigazioneSopra_NavigazioneChild != null)
                        {
                            Old_NavigazioneSopra_NavigazioneChild.Next = navigazioneSelected;
                        }

                        // Compared against the testata captured before reassignment, so
                        // AssignTestataToChildren runs only when the node changed testata.
                        if (navigazioneTestataCorrente.Id != navigazioneSelected.RadiceNavigazione.Id)
                        {
                            // Cambio Cella
                            AssignTestataToChildren(navigazioneSelected);
                        }
                        
                        #region Save Changes
                        // All rewired links are written in one SaveChanges; an exception here
                        // yields false without passing through the logging catch at the end.
                        try
                        {
                            // Chiamo il Resave con il Child passato
                            db.SaveChanges();
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                        #endregion Save Changes
                    }
                }

                // Mode 1, insert after the reference. Example: with A->S->B->R->C, S selected and
                // R as reference, R.Next becomes S, S.Next becomes C and A gets B, giving
                // A->B->R->S->C.
                if (BeforeAfterChild == 1)
                {
                    if (NavigazioneRef != Guid.Empty)
                    {
                        navigazioneFind = db.Navigazioni
                            .Include(b => b.Parent)
                            .Include(b => b.Next)
                            .Include(b => b.Articolo)
                            .Include(b => b.OffertaTestata)
                            .Include(b => b.RadiceNavigazione)
                            .Where(w => w.Id == NavigazioneRef).FirstOrDefault();
                        if (navigazioneFind == null)
                        {
                            return false;
                        }
                        // When the node already follows the reference directly the order would not
                        // change, so false is returned.
                        if (navigazioneFind.Next != null)
                        {
                            if (navigazioneFind.Next.Id == navigazioneSelected.Id)
                            {
                                return false;
                            }
                        }

                        // Both successors are read before any Next is reassigned, since the two
                        // assignments below would otherwise lose them.
                        Navigazione navigazioneSucc_Find = navigazioneFind.Next;

                        Navigazione navigazioneSucc_Selected = navigazioneSelected.Next;

                        navigazioneFind.Next = navigazioneSelected;
                        // Selected.Next
                        navigazioneSelected.Next = navigazioneSucc_Find;

                        // Selected.Parent
                        navigazioneSelected.Parent = navigazioneFind.Parent;

                        NavigazioneTestata navigazioneTestataCorrente = navigazioneSelected.RadiceNavigazione;
                        navigazioneSelected.RadiceNavigazione = navigazioneFind.RadiceNavigazione;

                        // Controllo se la Navigazione Padre del Find ha come figlio successivo la "navigazioneSelecte" Modifico il Figlio Successivo della Navigazione Padre
                        Navigazione Old_NavigazionePadreNavigazioneFind = db.Navigazioni
                            .Include(b => b.Parent)
                            .Include(b => b.Next)
                            .Include(b => b.Articolo)
                            .Include(b => b.OffertaTestata)
                            .Where(w =>
                                   w.Next != null && w.Next.Id == navigazioneSelected.Id).FirstOrDefault();
                        // Unlike mode 0, no other row needs redirecting to the moved node, because
                        // the reference itself now points to it.
                        if (Old_NavigazionePadreNavigazioneFind != null)
                        {
                            Old_NavigazionePadreNavigazioneFind.Next = navigazioneSucc_Selected;
                        }

                        if (navigazioneTestataCorrente.Id != navigazioneSelected.RadiceNavigazione.Id)
                        {
                            // Cambio Cella
                            AssignTestataToChildren(navigazioneSelected);
                        }

                        #region Save Changes
                        try
                        {
                            // Chiamo il Resave con il Child passato
                            db.SaveChanges();
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                        #endregion Save Changes
                    }
                }

                // Mode 2, append as the last child of NavigazioneRef. When the reference row is
                // not found but NavigazioneTestataId names a testata, the node goes instead to the
                // end of that testata's top level, with a null parent.
                if (BeforeAfterChild == 2)
                {
                    if (NavigazioneRef != Guid.Empty)
                    {
                        Navigazione navigazioneRefParent = db.Navigazioni
                            .Include(b => b.Parent)
                            .Include(b => b.Next)
                            .Include(b => b.Articolo)
                            .Include(b => b.OffertaTestata)
                            .Include(b => b.RadiceNavigazione)
                            .Where(w => w.Id == NavigazioneRef).FirstOrDefault();
                        NavigazioneTestata NavigazioneTestata = db.NavigazioniTestate
                            .Where(w => w.Id == NavigazioneTestataId).FirstOrDefault();

                        // Se non trovo il Referral è perchè il Ref è il Root della Navigazione e non ci sono Navigazioni nel RadiceNavigazione, 
                        if (navigazioneRefParent == null && NavigazioneTestata==null)
                        {
                            // Only when neither the reference nor the testata exists is there no
                            // destination.
                            return false;
                        }

                        // A null reference leaves the node without a parent, placing it at the top
                        // level.
                        navigazioneSelected.Parent = navigazioneRefParent;

                        Navigazione navigazioneSuccessiva = navigazioneSelected.Next;
                        NavigazioneTestata navigazioneTestataCorrente = navigazioneSelected.RadiceNavigazione;
                        // A found testata takes precedence over the reference's own
                        // RadiceNavigazione, even when the reference row exists.
                        if (NavigazioneTestata == null)
                        {
                            navigazioneSelected.RadiceNavigazione = navigazioneRefParent.RadiceNavigazione;
                        }
                        else
                        {
                            navigazioneSelected.RadiceNavigazione = NavigazioneTestata;
                        }
                        // Il Next di Selected diventa Null
                        navigazioneSelected.Next = null;

                        // Cerco l'ultimo figlio della Navigazione referenziata (senza Next)
                        Navigazione NavigazionePadre_FirstNavigazione = null;

                        // The tail of the destination level is the stored row with no Next. That
                        // is the reference's child without a successor, or, with no reference, the
                        // parentless row of the given testata without a successor. Example: for
                        // children X->Y of the reference, Y is the tail and Y.Next becomes the
                        // node.
                        if (navigazioneRefParent != null)
                        {
                            NavigazionePadre_FirstNavigazione = db.Navigazioni
                                .Include(b => b.Parent)
                                .Include(b => b.Next)
                                .Include(b => b.Articolo)
                                .Include(b => b.OffertaTestata)
                                .Where(w => (w.Parent != null && w.Parent.Id == navigazioneRefParent.Id) &&
                                            w.Next == null
                                    ).FirstOrDefault();
                        }
                        else
                        {
                            // Cerco l'ultima Navigazione della Radice: non ha Padre e non ha Succ
                            NavigazionePadre_FirstNavigazione = db.Navigazioni
                                .Include(b => b.Parent)
                                .Include(b => b.Next)
                                .Include(b => b.Articolo)
                                .Include(b => b.OffertaTestata)
                                .Where(w => (w.Parent == null
                                            && w.RadiceNavigazione.Id == NavigazioneTestataId)
                                            && w.Next == null).FirstOrDefault();
                        }

                        // When the destination level is empty no tail exists, and the node becomes
                        // its only entry with Next already cleared.
                        if (NavigazionePadre_FirstNavigazione != null)
                        {
                            // The selected item is already the last entry, so nothing changes.
                            if (NavigazionePadre_FirstNavigazione.Id == navigazioneSelected.Id)
                            {
                                return false;
                            }
                            NavigazionePadre_FirstNavigazione.Next =  navigazioneSelected;
                        }

                        // Controllo se la Navigazione Padre del Find ha come figlio successivo la "navigazioneSelecte" Modifico il Figlio Successivo della Navigazione Padre
                        Navigazione Old_NavigazionePadreNavigazioneFind = db.Navigazioni
                            .Include(b => b.Parent)
                            .Include(b => b.Next)
                            .Include(b => b.Articolo)
                            .Include(b => b.OffertaTestata)
                            .Where(w =>
                                   w.Next != null && w.Next.Id == navigazioneSelected.Id).FirstOrDefault();

                        // As in the other modes, the old predecessor found in the stored data is
                        // redirected to the node's former successor.
                        if (Old_NavigazionePadreNavigazioneFind != null)
                        {
                            Old_NavigazionePadreNavigazioneFind.Next = navigazioneSuccessiva;
                        }

                        if (navigazioneTestataCorrente.Id != navigazioneSelected.RadiceNavigazione.Id)
                        {
                            // Cambio Cella
                            AssignTestataToChildren(navigazioneSelected);
                        }

                        #region Save Changes
                        try
                        {
                            // Chiamo il Resave con il Child passato
                            db.SaveChanges();
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                        #endregion Save Changes
                    }
                }

                // Mode 3 moves the node to the end of the top level of its own testata;
                // NavigazioneRef and NavigazioneTestataId are not read here.
                if (BeforeAfterChild == 3)
                {
                    // The tail is the parentless row with no Next that shares the node's testata.
                    Navigazione navigazioneUltimaRadice = db.Navigazioni
                                .Include(b => b.Parent)
                                .Include(b => b.Next)
                                .Include(b => b.Articolo)
                                .Include(b => b.OffertaTestata)
                                .Include(b => b.RadiceNavigazione)
                                .Where(w => w.Next == null &&
                                       w.Parent == null &&
                                       w.RadiceNavigazione != null &&
                                       w.RadiceNavigazione.Id == navigazioneSelected.RadiceNavigazione.Id).FirstOrDefault();

                    // No tail means the top level is empty, and the move is refused rather than
                    // placing the node there.
                    if(navigazioneUltimaRadice != null )
                    {
                        if (navigazioneUltimaRadice.Id != navigazioneSelected.Id)
                        {
                            navigazioneUltimaRadice.Next = navigazioneSelected;
                        }
                        else
                        {
                            // The node is already last at the top level, so nothing changes.
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // Read before Next is cleared, so the old predecessor can be linked to it
                    // below.
                    Navigazione NavigazioneSuccessiva_Selected = navigazioneSelected.Next;
                    navigazioneSelected.Next = null;
                    navigazioneSelected.Parent = null;
                    NavigazioneTestata NavigazioneTestataCorrente = navigazioneSelected.RadiceNavigazione;
                    // The tail was selected from the same testata, so this assignment keeps the
                    // node's testata value.
                    navigazioneSelected.RadiceNavigazione = navigazioneUltimaRadice.RadiceNavigazione;

                    // Controllo se la Navigazione Padre del Find ha come figlio successivo la "navigazioneSelecte" Modifico il Figlio Successivo della Navigazione Padre
                    Navigazione Old_NavigazionePadreNavigazioneFind = db.Navigazioni
                        .Include(b => b.Parent)
                        .Include(b => b.Next)
                        .Include(b => b.Articolo)
                        .Include(b => b.OffertaTestata)
                        .Where(w =>
                               w.Next != null && w.Next.Id == navigazioneSelected.Id).FirstOrDefault();
                    if (Old_NavigazionePadreNavigazioneFind != null)
                    {
                        Old_NavigazionePadreNavigazioneFind.Next = NavigazioneSuccessiva_Selected;
                    }

                    if (NavigazioneTestataCorrente.Id != navigazioneSelected.RadiceNavigazione.Id)
                    {
                        // Cambio Cella
                        AssignTestataToChildren(navigazioneSelected);
                    }

                    #region Save Changes
                    try
                    {
                        // Chiamo il Resave con il Child passato
                        db.SaveChanges();
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                    #endregion Save Changes
                }

                // Reached for a BeforeAfterChild outside 0 to 3, or for an empty NavigazioneRef in
                // modes 0 to 2.
                return false;
            }
            catch (Exception e)
            {
                // Any exception outside the SaveChanges blocks, including a failed query, is
                // logged with ErrorID 3906 and the exception message, then reported as false.
                DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog
                {
                    ErrorID = 3906,
                    ErrorMessage = e.Message,
                };
                dataExchangeWriteLog.ExecWriteLog();
                return false;
            }
        }
    }
}
