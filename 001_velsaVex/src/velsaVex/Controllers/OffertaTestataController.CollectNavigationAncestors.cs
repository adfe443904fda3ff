/*
 * Collects navigation nodes level by level, from a given node up to the top of its tree. At each
 * level it loads from the database every node under the same root with the same parent, appends
 * them to the caller's list, then reloads the parent and repeats, so the deepest level's nodes
 * come first.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.UI;
using DevExpress.Web;
using velsaVex.Controllers;
using velsaVex.Models;
using Models = velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<Models.OffertaTestata>
    {
        /// <summary>
        /// The list is shared across recursive calls and only appended to, with no duplicate check;
        /// a null node adds nothing.
        /// </summary>
        private void CollectNavigationAncestors(Navigazione navigazione, ref List<Navigazione> navigazioni)
        {
            if (navigazione != null)
            {
                Guid? parentId = navigazione.Parent?.Id;
                NavigazioneTestata radice = navigazione.RadiceNavigazione;
                // A null parent id selects the top-level nodes; the result includes the node
                // itself.
                List<Navigazione> fratelli =
                    db.Navigazioni.Include(x => x.OffertaTestata.Workgroup).Include(x => x.OffertaTestata.RifUtenteCreazione).Include(x => x.OffertaTestata.RifUtenteModifica).Include(x => x.Parent).Include(x => x.Next).Include(x => x.RadiceNavigazione).Where(x => x.RadiceNavigazione.Id == radice.Id && ((parentId == null && x.Parent == null) || (x.Parent != null && parentId != null && x.Parent.Id == parentId))).ToList();
                foreach (Navigazione fratello in fratelli)
                {
                    navigazioni.Add(fratello);
                }

                if (navigazione.Parent != null)
                {
                    // Reloading the parent with its includes fills in its own Parent for the next
                    // step; recursion ends at a node without a parent or when the parent is not
                    // found under the same root.
                    Navigazione parent =
                        db.Navigazioni.Include(x => x.OffertaTestata.Workgroup).Include(x => x.OffertaTestata.RifUtenteCreazione).Include(x => x.OffertaTestata.RifUtenteModifica).Include(x => x.Parent).Include(x => x.Next).Include(x => x.RadiceNavigazione).FirstOrDefault(x => x.RadiceNavigazione.Id == radice.Id && x.Id == navigazione.Parent.Id);
                    if (parent != null)
                    {
                        this.CollectNavigationAncestors(parent,
                            ref navigazioni);
                    }

                }
            }
        }
    }
}
