using System.Collections.Generic;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>Names the brand routes read their request values under; each takes its own name as its value.</summary>
    internal static partial class Constants
    {
        internal const string EXPORTDATA = "EXPORTDATA";
    }

    public partial class BrandController : ControllerBase<Brand>
    {
        /// <summary>
        /// Takes the given nodes out of their tree: the node pointing at each one is pointed at
        /// its Next, then the node is removed. Nothing is saved here.
        /// </summary>
        private void UpdateNavigazioneToBeDeleted(List<Navigazione> toBeDeleted, List<Navigazione> navigazioni)
        {
            foreach (var navigazione in toBeDeleted)
            {
                foreach (var precedente in navigazioni.Where(x => x.Next != null && x.Next.Id == navigazione.Id).ToList())
                    precedente.Next = navigazione.Next;
                db.Navigazioni.Remove(navigazione);
            }
        }
    }
}
