/*
 * Supplies query-shaping helpers for offer headers and lines, each returning the query with Entity
 * Framework eager-load paths added so nested tables come back with the main rows. One comparison
 * method orders offer lines by line number.
 */
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// The inner Select walks each element of the Proprieta collection to reach its string
            /// value and descriptions.
            /// </summary>
            internal IQueryable<OffertaTestata> IncludePropertyDescriptions(IQueryable<OffertaTestata> query)
            {
                return query.Include(m => m.Proprieta.Select(p => p.StrValue.Descrizioni)); //Caricamento sotto-tabella Descrizioni
            }

            internal IQueryable<OffertaTestata> IncludePropertyUnits(IQueryable<OffertaTestata> query)
            {
                return query.Include(m => m.Proprieta.Select(p => p.Proprieta.Um)); //Caricamento sotto-tabella di Um
            }

            /// <summary>
            /// A missing line number counts as 0, so 3 versus 7 gives -4; lines sort ascending, and
            /// null ones come before positive numbers.
            /// </summary>
            internal int CompareByLineNumber(OffertaRiga first, OffertaRiga second)
            {
                return (int)first.NumeroRiga.GetValueOrDefault() - (int)second.NumeroRiga.GetValueOrDefault();
            }

            internal IQueryable<OffertaRiga> IncludeNextLine(IQueryable<OffertaRiga> query)
            {
                // This eagerly loads only one Next step per row.
                return query.Include(r => r.Next);
            }

            internal IQueryable<OffertaRiga> IncludeConnectionPropertyDescriptions(IQueryable<OffertaRiga> query)
            {
                // The three-level path runs from connections to their properties to each property
                // definition's descriptions.
                return query.Include(r => r.Allacciamenti.Select(a => a.Proprieta.Select(p => p.Proprieta.Descrizioni)));
            }

            internal IQueryable<OffertaRiga> IncludeConnectionPropertyUnits(IQueryable<OffertaRiga> query)
            {
                return query.Include(r => r.Allacciamenti.Select(a => a.Proprieta.Select(p => p.Proprieta.Um)));
            }

            internal IQueryable<OffertaRiga> IncludeConnectionValues(IQueryable<OffertaRiga> query)
            {
                return query.Include(r => r.Allacciamenti.Select(a => a.Proprieta.Select(p => p.StrValue)));
            }
        }
    }
}
