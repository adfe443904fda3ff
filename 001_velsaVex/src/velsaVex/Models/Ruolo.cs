/*
 * Defines a role entity with a description of up to fifty characters, an optional tenant and its
 * permission links.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class Ruolo : TabellaBase
    {
        public Ruolo() { }

        private string _Descrizione;

        [MaxLength(50)]
        public string Descrizione
        {
            get
            {
                return _Descrizione;
            }
            set
            {
                this._Descrizione = value;
            }
        }

        private Guid? _Tenant_Id;

        /// <summary>
        /// Nullable, so a role may exist without any tenant.
        /// </summary>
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

        /// <summary>
        /// PermessoRuolo rows whose Ruolo points here. The list is not initialized, so it stays
        /// null until loaded or assigned.
        /// </summary>
        [InverseProperty("Ruolo")]
        public List<PermessoRuolo> Permessi { get; set; }
    }
}
