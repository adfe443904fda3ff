/*
 * Adds eager loading of related records to queries over OffertaTestata. A nested private
 * DelegateCache class holds one method per navigation property. Each method takes a query,
 * attaches one Entity Framework Include for its property, and returns the extended query. All the
 * methods share the signature of Func<IQueryable<OffertaTestata>, IQueryable<OffertaTestata>>, so
 * any of them can be bound as a delegate and applied in any sequence. Nothing reaches the database
 * here; loading happens only when the caller enumerates the composed query.
 */
using velsaVex.Models;
using System.Linq;
using System.Data.Entity;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// The lambda form of Include comes from System.Data.Entity. It records a property path
            /// in the query rather than filtering rows, so the number of rows stays the same while
            /// each header also carries its DefAlimentazione_Informazione entity.
            /// </summary>
            internal IQueryable<OffertaTestata> IncludeAlimentazione(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefAlimentazione_Informazione);
            }

            /// <summary>
            /// These methods compose. Passing the output of one into another, as in
            /// IncludeCommerciale(IncludeAlimentazione(q)), gives a single query that loads both
            /// related entities.
            /// </summary>
            internal IQueryable<OffertaTestata> IncludeCommerciale(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefCommerciale_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludeConsegna(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefConsegna_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludeConsulente(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefConsulente_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludeGaranzia(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefGaranzia_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludeImballo(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefImballo_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludeInstallazione(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefInstallazione_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludeLavoroRichiesto(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefLavoroRichiesto_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludeOneriBancari(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefOneriBancari_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludeOperatore(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefOperatore_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludePagamento(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefPagamento_Informazione);
            }

            /// <summary>
            /// Each of the four Personalizz slots has two separate paths, one InfoEtichetta and one
            /// Informazione. Including one of the pair does not load the other, so a caller that
            /// needs both must apply both methods.
            /// </summary>
            internal IQueryable<OffertaTestata> IncludePersonalizz1InfoEtichetta(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefPersonalizz1_InfoEtichetta);
            }

            internal IQueryable<OffertaTestata> IncludePersonalizz1Informazione(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefPersonalizz1_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludePersonalizz2InfoEtichetta(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefPersonalizz2_InfoEtichetta);
            }

            internal IQueryable<OffertaTestata> IncludePersonalizz2Informazione(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefPersonalizz2_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludePersonalizz3InfoEtichetta(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefPersonalizz3_InfoEtichetta);
            }

            internal IQueryable<OffertaTestata> IncludePersonalizz3Informazione(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefPersonalizz3_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludePersonalizz4InfoEtichetta(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefPersonalizz4_InfoEtichetta);
            }

            internal IQueryable<OffertaTestata> IncludePersonalizz4Informazione(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefPersonalizz4_Informazione);
            }

            /// <summary>
            /// Any operators applied to the query before this call, such as Where, are kept,
            /// because Include extends the given query instead of starting a new one.
            /// </summary>
            internal IQueryable<OffertaTestata> IncludePorto(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefPorto_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludeResa(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefResa_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludeRicambistica(IQueryable<OffertaTestata> query)
            {
                return query.Include(a => a.DefRicambistica_Informazione);
            }

            internal IQueryable<OffertaTestata> IncludeSupervisione(IQueryable<OffertaTestata> query)
            {
                // Include returns a new query object and leaves the argument unchanged. Callers
                // must therefore use the returned value, or the include has no effect.
                return query.Include(a => a.DefSupervisione_Informazione);
            }
        }
    }
}
