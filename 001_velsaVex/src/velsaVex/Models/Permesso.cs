/*
 * Defines two link entities that attach a Permesso either to a Ruolo (PermessoRuolo) or to a
 * LoginUser (PermessoUtente). Each foreign-key id is tied to its navigation through ForeignKey. A
 * user link also carries an optional tenant and AccessoConsentito, so it can grant or deny a
 * permission. The PermessoId and Nome aliases are read-only and are neither mapped nor serialized.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    /// <summary>
    /// Role-level link; Ruolo.Permessi collects the rows whose Ruolo points to a given role.
    /// </summary>
    public class PermessoRuolo : TabellaBase
    {
        private Guid? _permesso_Id;

        [ForeignKey("Permesso")]
        public Guid? Permesso_Id
        {
            get
            {
                return _permesso_Id;
            }
            set
            {
                this._permesso_Id = value;
            }
        }
        /// <summary>The name callers use for Permesso_Id.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public Guid? PermessoId => Permesso_Id;

        private Permesso _permesso;

        public virtual Permesso Permesso
        {
            get
            {
                return _permesso;
            }
            set
            {
                _permesso = value;
            }
        }

        private Guid? _ruolo_Id;

        [ForeignKey("Ruolo")]
        public Guid? Ruolo_Id
        {
            get
            {
                return _ruolo_Id;
            }
            set
            {
                this._ruolo_Id = value;
            }
        }
        private Ruolo _ruolo;

        public virtual Ruolo Ruolo
        {
            get
            {
                return _ruolo;
            }
            set
            {
                _ruolo = value;
            }
        }
    }


    /// <summary>
    /// User-level link. Unlike the role link, it carries its own tenant and an explicit allow or
    /// deny flag.
    /// </summary>
    public class PermessoUtente : TabellaBase
    {
        private Guid? _permesso_Id;

        [ForeignKey("Permesso")]
        public Guid? Permesso_Id
        {
            get
            {
                return _permesso_Id;
            }
            set
            {
                this._permesso_Id = value;
            }
        }
        /// <summary>The name callers use for Permesso_Id.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public Guid? PermessoId => Permesso_Id;
        /// <summary>The name the offer page compares a user's permission by: the permission's code.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string Nome => Permesso?.Codice;

        /// <summary>
        /// Nome reads Codice through this navigation, so Nome is null unless the Permesso is
        /// loaded.
        /// </summary>
        private Permesso _permesso;

        public virtual Permesso Permesso
        {
            get
            {
                return _permesso;
            }
            set
            {
                _permesso = value;
            }
        }

        private Guid? _utente_Id;

        [ForeignKey("Utente")]
        public Guid? Utente_Id
        {
            get
            {
                return _utente_Id;
            }
            set
            {
                this._utente_Id = value;
            }
        }
        private LoginUser _utente;

        public virtual LoginUser Utente
        {
            get
            {
                return _utente;
            }
            set
            {
                _utente = value;
            }
        }

        /// <summary>
        /// Optional tenant for the grant or denial; it is nullable, so a user link need not name a
        /// tenant.
        /// </summary>
        private Guid? _Tenant_Id;

        [ForeignKey("Tenant")]
        public Guid? Tenant_Id
        {
            get
            {
                return _Tenant_Id;
            }
            set
            {
                this._Tenant_Id = value;
            }
        }
        private Tenant _Tenant;

        public virtual Tenant Tenant
        {
            get
            {
                return _Tenant;
            }
            set
            {
                _Tenant = value;
            }
        }

        /// <summary>Whether this permission is granted (true) or denied (false) to the user.</summary>
        public bool AccessoConsentito { get; set; }

    }
}
