using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Completes the user permissions of a loaded offer: an empty list when it has none, and
        /// with caricaRiferimenti each entry's Permesso and Utente read when they were not loaded.
        /// </summary>
        internal void ProcessPermissions(OffertaTestata offerta, bool caricaRiferimenti)
        {
            if (offerta.PermessiUtente == null)
            {
                offerta.PermessiUtente = new List<PermessoUtenteOfferta>();
            }
            if (!caricaRiferimenti)
            {
                return;
            }
            foreach (PermessoUtenteOfferta permesso in offerta.PermessiUtente)
            {
                if (permesso.Permesso == null && permesso.Permesso_Id.HasValue)
                {
                    permesso.Permesso = db.Permessi.FirstOrDefault(p => p.Id == permesso.Permesso_Id.Value);
                }
                if (permesso.Utente == null && permesso.Utente_Id.HasValue)
                {
                    permesso.Utente = db.LoginUsers.FirstOrDefault(u => u.Id == permesso.Utente_Id.Value);
                }
            }
        }

        /// <summary>
        /// Id of the language marked ValoreDefault, the first fallback for descriptions missing in
        /// the requested language; null when there is none.
        /// </summary>
        private Guid? RifLanguageDefault
        {
            get { return db.Lingue.Where(l => l.ValoreDefault).Select(l => (Guid?)l.Id).FirstOrDefault(); }
        }

        private sealed partial class DelegateCache
        {
            internal IQueryable<OffertaRiga> IncludeAllacciamentiGrandezze(IQueryable<OffertaRiga> query)
            {
                return query.Include(r => r.Allacciamenti.Select(a => a.Proprieta.Select(p => p.Proprieta.Um.Grandezza)));
            }

            internal IQueryable<OffertaRiga> IncludeAllacciamentiCadHandles(IQueryable<OffertaRiga> query)
            {
                return query.Include(r => r.Allacciamenti.Select(a => a.CadHandles));
            }

            internal IQueryable<OffertaRiga> IncludeAllacciamentiRigaOfferta(IQueryable<OffertaRiga> query)
            {
                return query.Include(r => r.Allacciamenti.Select(a => a.RigaOfferta));
            }

            internal IQueryable<OffertaRiga> IncludeCadHandles(IQueryable<OffertaRiga> query)
            {
                return query.Include(r => r.CadHandles);
            }
        }
    }
}
