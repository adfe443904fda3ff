/*
 * Eager-loads the related data of OffertaTestata queries, so that one query also returns lookup
 * descriptions, language, unit configuration, user permissions and properties.
 */
using velsaVex.Models;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// The includeProperties argument is not read, so every call applies the same fixed include
        /// list.
        /// </summary>
        public override IQueryable<OffertaTestata> GetByIncludeExpressions(IQueryable<OffertaTestata> query, string[] includeProperties)
        {
            // Entity Framework loads every navigation along each included path, so
            // DefTipoCliente1_Informazione also comes in through its Descrizione path.
            return query
                .Include(ot => ot.DefTipoCliente1_Informazione.Descrizione)
                .Include(ot => ot.DefTipoCliente2_Informazione.Descrizione)
                .Include(ot => ot.DefTipoPrezzo_Informazione)
                .Include(ot => ot.DefTrasporto_Informazione)
                .Include(ot => ot.Defvalidita_Informazione)
                .Include(ot => ot.StatoOffertaDescr_Informazione)
                .Include(ot => ot.RifLanguage)
                .Include(ot => ot.RifConfigurazioneUnitaMisura)
                .Include(ot => ot.PermessiUtente.Select(s => s.Permesso))
                .Include(ot => ot.PermessiUtente.Select(s => s.Utente))
                .Include(ot => ot.Proprieta.Select(s => s.Proprieta.ValoriAmmissibiliProprieta))
                .Include(ot => ot.Proprieta.Select(s => s.Proprieta))
                .Include(ot => ot.Proprieta.Select(s => s.Proprieta.StrValue));
        }
    }
}
