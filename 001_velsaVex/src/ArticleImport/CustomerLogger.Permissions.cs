using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace ArticleImport
{
    public partial class CustomerLogger
    {
        /// <summary>
        /// The user's permissions on the offer, keyed "TipoPermesso" followed by the permission's
        /// description (e.g. "TipoPermessoDrawing"), each with its TipoPermesso. repoPathUrl is the
        /// repository the caller read from its headers.
        /// </summary>
        public static Dictionary<string, object> GetUserPermissions(Guid offertaId, Guid userId, string repoPathUrl, IQuoteContext db)
        {
            var result = new Dictionary<string, object>();
            foreach (PermessoUtenteOfferta permesso in db.Set<PermessoUtenteOfferta>().Include(p => p.Permesso)
                .Where(p => p.Offerta_Id == offertaId && p.Utente_Id == userId && p.Permesso != null).ToList())
            {
                result["TipoPermesso" + permesso.Permesso.Descrizione] = permesso.TipoPermesso;
            }
            return result;
        }
    }
}
