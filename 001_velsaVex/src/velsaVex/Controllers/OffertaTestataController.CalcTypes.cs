/*
 * Keeps, of the given calculation types, only those used by a non-cancelled row or price list of a
 * non-cancelled offer.
 */
using System.Collections.Generic;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        internal List<int> FilterOfferCalcTypes(List<int> calctypesTranslators)
        {
            // Rows must also be non-cancelled themselves, while price lists only need their offer
            // non-cancelled.
            var calcList = db.OfferteRighe.Where(x => x.Status != Stato.Cancellato && x.RifIdOfferta.Status != Stato.Cancellato).Select(x => (int)x.CalcType).Distinct()
                                        .Union(db.ListiniOfferte.Where(x => x.Offerta.Status != Stato.Cancellato).Select(x => (int)x.CalcType).Distinct()).ToList();

            // Intersect keeps the caller's order and drops duplicates, so [3, 1, 3] with 1 and 3
            // in use gives [3, 1].
            return calctypesTranslators.Intersect(calcList).ToList();
        }
    }
}
