using velsaVex.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    /// <summary>
    /// Tenant-specific replacement texts for an ArticoloDescrizione. The short text is capped at
    /// 255 characters, and the full text is unbounded.
    /// </summary>
    public class ArticoloDescrizioneOverridden : TabellaBase
    {
        public ArticoloDescrizioneOverridden()
        {
        }

        [MaxLength(255)]
        public string OverriddenDescrizBreve { get; set; }

        [MaxLength]
        public string OverriddenDescrizCompleta { get; set; }

        // ----- RifArticoloDescrizione entity ------
        [ForeignKey("RifArticoloDescrizione")]
        public Guid? RifArticoloDescrizione_Id { get; set; }

        public virtual ArticoloDescrizione RifArticoloDescrizione { get; set; }
        //------------------------------

        // ----- Tenant entity ------
        [ForeignKey("Tenant")]
        public Guid? Tenant_Id { get; set; }

        public virtual Tenant Tenant { get; set; }
        //------------------------------
    }
}
