/*
 * Entity associating a Valuta with a Tenant, carrying a per-tenant RapportoUnita and an optional
 * modification time.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace velsaVex.Models
{
    public class TenantValuta : TabellaBase
    {

        [ForeignKey("Valuta")]
        public Guid? Valuta_Id { get; set; }
        public virtual Valuta Valuta { get; set; }

        [ForeignKey("Tenant")]
        public Guid? Tenant_Id { get; set; }
        public virtual Tenant Tenant { get; set; }

        /// <summary>
        /// DefaultValue is metadata only; a new instance still starts at 0.
        /// </summary>
        [DefaultValue(-1)]
        public double RapportoUnita { get; set; }

        public DateTime? DataModifica { get; set; }

    }
}
