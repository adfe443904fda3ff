#region

using System;
using System.Collections.Generic;
using System.Data.Entity.Spatial;
using System.Linq;


#endregion

namespace velsaVex.Models
{
    /// <summary>
    /// Workgroup of a tenant. Workgroups form a tree through SuperId, a plain nullable column with
    /// no navigation property or ForeignKey attribute, so the parent is not loaded with the row.
    /// </summary>
    public class Workgroup : TabellaBase
    {

        #region fields

        private string _Descrizione;

        private System.Nullable<System.Guid> _Tenant_Id;
        private Tenant _Tenant;

        /// <summary>
        /// Left null by the constructor. The list stays null until it is assigned or loaded.
        /// </summary>
        private System.Collections.Generic.List<OffertaTestata> _Offerte;

        #endregion fields

        #region constructors
        public Workgroup() : base()
        {
        }
        #endregion constructors

        #region properties

        /// <summary>
        /// Proprietà che specifica la descrizione del workgroup
        /// </summary>
        [System.ComponentModel.DataAnnotations.MaxLength(50)]
        [System.ComponentModel.DataAnnotations.Schema.Index(IsUnique = false)]
        public string Descrizione
        {
            get
            {
                return this._Descrizione;
            }
            set
            {
                this._Descrizione = value;
            }
        }

        #region Tenant
        /// <summary>
        /// Foreign key alla tabella Tenants
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Tenant")]
        public System.Nullable<System.Guid> Tenant_Id
        {
            get
            {
                return this._Tenant_Id;
            }
            // The tenant link is nullable, so a workgroup may have no tenant.
            set
            {
                this._Tenant_Id = value;
            }
        }

        /// <summary>
        /// Proprietà navigazionale per l'accesso ai dati del Tenant della RELAZIONE
        /// </summary>
        public virtual Tenant Tenant
        {
            get
            {
                return this._Tenant;
            }
            set
            {
                this._Tenant = value;
            }
        }
        #endregion Tenant
        #region Offerte
        /// <summary>
        /// Proprietà navigazionale inversa per l'accesso a tutte le Offerte RELAZIONATE
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.InverseProperty("Workgroup")]
        public System.Collections.Generic.List<OffertaTestata> Offerte
        {
            get
            {
                return this._Offerte;
            }
            set
            {
                this._Offerte = value;
            }
        }
        #endregion Offerte
        /// <summary>The workgroup above this one in the workgroups' tree (null or empty at the top).</summary>
        public System.Nullable<System.Guid> SuperId { get; set; }
        #endregion properties

    }
}
