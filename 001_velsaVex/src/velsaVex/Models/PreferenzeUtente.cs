/*
 * Entity Framework entity storing one user preference as a Chiave/Valore string pair, optionally
 * linked to a user, a tenant and a workgroup. The unmapped Level property works out the
 * preference's scope from which of those links are present.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System;
namespace velsaVex.Models
{
    public class PreferenzeUtente : TabellaBase
    {
        public PreferenzeUtente()
        {

        }
        /// <summary>Chiave of the server's language preference.</summary>
        public const string SERVER_LINGUE_PREFERENZA = "SERVER_LINGUE_PREFERENZA";

        [ForeignKey("Utente")]
        public Nullable<Guid> Utente_Id { get; set; }
        public virtual LoginUser Utente { get; set; }
        /// <summary>
        /// Keys longer than 50 characters fail validation when saved.
        /// </summary>
        [MaxLength(50)]
        public string Chiave { get; set; }
        public string Valore { get; set; }

        [ForeignKey("Tenant")]
        public Nullable<Guid> Tenant_Id { get; set; }
        public virtual Tenant Tenant { get; set; }

        [ForeignKey("Workgroup")]
        public Nullable<Guid> Workgroup_Id { get; set; }
        public virtual Workgroup Workgroup { get; set; }

        [NotMapped]
        public TipoLivello Level
        {
            // Level reads the navigation properties, not the Id fields, so a null Workgroup falls
            // through even when Workgroup_Id is set. Workgroup wins over Tenant: both set gives
            // Workgroup, only Tenant gives Tenant, neither gives System. Utente plays no part.
            get
            {
                if (Workgroup != null)
                    return TipoLivello.Workgroup;
                if (Tenant != null)
                    return TipoLivello.Tenant;
                return TipoLivello.System;
            }
        }
    }
}
