/*
 * Maps one permission type granted to a user on an offer, with nullable links to the permission,
 * user and offer, and copies itself under a fresh Id.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class PermessoUtenteOfferta : TabellaBase
    {
        [Index(IsUnique = false)]
        public TipoPermesso TipoPermesso { get; set; }

        [ForeignKey("Permesso")]
        public Guid? Permesso_Id { get; set; }
        public virtual Permesso Permesso { get; set; }

        [ForeignKey("Utente")]
        public Guid? Utente_Id { get; set; }
        public virtual LoginUser Utente { get; set; }

        /// <summary>The user's login, carried with the permission in an offer exchange file (not stored).</summary>
        [NotMapped]
        public string UtenteCodice { get; set; }

        [ForeignKey("Offerta")]
        public Guid? Offerta_Id { get; set; }
        public virtual OffertaTestata Offerta { get; set; }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the clone shares its navigation objects and
        /// foreign keys with the source.
        /// </summary>
        public PermessoUtenteOfferta Clone()
        {
            PermessoUtenteOfferta p = (PermessoUtenteOfferta)this.MemberwiseClone();
            p.Id = Guid.NewGuid();
            return p;
        }
    }
}
