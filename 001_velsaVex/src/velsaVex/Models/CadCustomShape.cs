/*
 * Entity for a tenant-owned named shape, whose annotations set the foreign key, the required
 * fields and the 100-character limit on Nome.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
    public class CadCustomShape : TabellaBase
    {
        public CadCustomShape()
        {
        }

        [ForeignKey("Tenant")]
        public Guid Tenant_Id { get; set; }
        public virtual Tenant Tenant { get; set; }
        
        [MaxLength(100)]
        [Required]
        public string Nome { get; set; }

        /// <summary>
        /// Unlike Nome, Punti is required but has no MaxLength.
        /// </summary>
        [Required]
        public string Punti { get; set; }
    }
}
