using System;
using System.Linq;
using System.Web.Http;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController
    {
        /// <summary>
        /// True when the user may read the offer: a super user, the offer's creator, or a user the offer's
        /// permissions grant (TipoPermesso.Grant) without revoking it.
        /// </summary>
        [NonAction]
        public bool HasOfferPermission(OffertaTestata offerta, Guid idUtente, string tipoUtente)
        {
            if (tipoUtente == TipoUser.SuperUser.ToString() || offerta.RifUtenteCreazione_Id == idUtente)
            {
                return true;
            }
            var permessi = db.PermessiUtentiOfferte.Where(p => p.Offerta_Id == offerta.Id && p.Utente_Id == idUtente).Select(p => p.TipoPermesso).ToList();
            return permessi.Contains(TipoPermesso.Grant) && !permessi.Contains(TipoPermesso.Revoke);
        }

        /// <summary>The configuration of the units of measure the offer shows its values in; null when it has none.</summary>
        [NonAction]
        public ConfigurazioneUnitaMisura GetConfigurazioneUnitaMisura(Guid idOfferta)
        {
            return db.OfferteTestata.Where(o => o.Id == idOfferta).Select(o => o.RifConfigurazioneUnitaMisura).FirstOrDefault();
        }
    }
}
