/*
 * Adds Entity Framework eager-loading paths to a query of offer rows, so that each row's
 * connections and their properties load with related values and language data. Each method returns
 * the query with one more include path and runs nothing, so calls can be chained before the query
 * is enumerated.
 */
using velsaVex.Models;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Loads each connection's properties and the StrValue of each; the connection and
            /// property collections along the path load too.
            /// </summary>
            internal IQueryable<OffertaRiga> IncludeAllacciamentoTableValues(IQueryable<OffertaRiga> rows)
            {
                return rows.Include(riga => riga.Allacciamenti.Select(allacciamento => allacciamento.Proprieta.Select(proprieta => proprieta.StrValue)));
            }

            /// <summary>
            /// Goes through the property's own Proprieta reference to load its descriptions and
            /// each description's language.
            /// </summary>
            internal IQueryable<OffertaRiga> IncludeAllacciamentoLanguages2(IQueryable<OffertaRiga> rows)
            {
                return rows.Include(riga => riga.Allacciamenti.Select(allacciamento => allacciamento.Proprieta.Select(proprieta => proprieta.Proprieta.Descrizioni.Select(descrizione => descrizione.Lingua))));
            }

            /// <summary>
            /// Reaches StrValue on the nested Proprieta, not on the connection property itself as
            /// IncludeAllacciamentoTableValues does.
            /// </summary>
            internal IQueryable<OffertaRiga> IncludeAllacciamentoNestedValues(IQueryable<OffertaRiga> rows)
            {
                return rows.Include(riga => riga.Allacciamenti.Select(allacciamento => allacciamento.Proprieta.Select(proprieta => proprieta.Proprieta.StrValue)));
            }

            /// <summary>
            /// Loads the descriptions, and their languages, that hang off each property's StrValue.
            /// </summary>
            internal IQueryable<OffertaRiga> IncludeAllacciamentoValueLanguages(IQueryable<OffertaRiga> rows)
            {
                return rows.Include(riga => riga.Allacciamenti.Select(allacciamento => allacciamento.Proprieta.Select(proprieta => proprieta.StrValue.Descrizioni.Select(descrizione => descrizione.Lingua))));
            }
        }
    }
}
