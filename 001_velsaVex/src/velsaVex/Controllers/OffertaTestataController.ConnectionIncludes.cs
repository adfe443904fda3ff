/*
 * Adds Entity Framework eager-loading paths to queries over OffertaRiga rows. Each method returns
 * the query with one more Include, so the related Allacciamenti data comes back with the rows.
 * Calls can be chained by passing one method's result into another to stack several paths. None of
 * them runs the query itself.
 */
using velsaVex.Models;
using iQuoteSQLiteManager;
using System;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Select inside the lambda is how an EF6 Include path steps through the Allacciamenti
            /// collection. Nothing is projected or executed here.
            /// </summary>
            internal IQueryable<OffertaRiga> IncludeAllacciamentoDescrizioni(IQueryable<OffertaRiga> query)
            {
                return query.Include(riga => riga.Allacciamenti.Select(allacciamento => allacciamento.Allacciamento.Descrizioni));
            }

            internal IQueryable<OffertaRiga> IncludeAllacciamentoTypes(IQueryable<OffertaRiga> query)
            {
                return query.Include(riga => riga.Allacciamenti.Select(allacciamento => allacciamento.Allacciamento.Type));
            }

            internal IQueryable<OffertaRiga> IncludeCadHandles2(IQueryable<OffertaRiga> query)
            {
                return query.Include(riga => riga.Allacciamenti.Select(allacciamento => allacciamento.CadHandles));
            }

            internal IQueryable<OffertaRiga> IncludeAllacciamentoLanguages(IQueryable<OffertaRiga> query)
            {
                // Including this nested path also loads the Allacciamento and Descrizioni levels
                // along the way. It therefore covers the path that IncludeAllacciamentoDescrizioni
                // adds as well.
                return query.Include(riga => riga.Allacciamenti.Select(allacciamento => allacciamento.Allacciamento.Descrizioni.Select(descrizione => descrizione.RifLanguage)));
            }

            internal IQueryable<OffertaRiga> IncludeAllacciamentoTypesDirect(IQueryable<OffertaRiga> query)
            {
                return query.Include(riga => riga.Allacciamenti.Select(allacciamento => allacciamento.Allacciamento.Type));
            }

            internal IQueryable<OffertaRiga> IncludeAllacciamentoSymbols(IQueryable<OffertaRiga> query)
            {
                return query.Include(riga => riga.Allacciamenti.Select(allacciamento => allacciamento.Allacciamento.Simboli));
            }
        }
    }
}
