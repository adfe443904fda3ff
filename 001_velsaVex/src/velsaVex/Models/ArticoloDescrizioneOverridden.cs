/*
 * Stores a tenant's replacement texts for an article description, linked to that description and
 * to the tenant by nullable foreign keys. It also exposes read-only unmapped aliases, so the
 * override can be read under the same names as a description.
 */
using velsaVex.Models;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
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

        /// <summary>
        /// This is a virtual navigation that RifLanguage below reads through, so the language is
        /// null when this is not loaded or its key is null.
        /// </summary>
        public virtual ArticoloDescrizione RifArticoloDescrizione { get; set; }
        //------------------------------

        // ----- Tenant entity ------
        [ForeignKey("Tenant")]
        public Guid? Tenant_Id { get; set; }

        public virtual Tenant Tenant { get; set; }
        //------------------------------

        /// <summary>Note and extra texts that replace the description's.</summary>
        public string Note { get; set; }
        public string TextExtra1 { get; set; }
        public string TextExtra2 { get; set; }
        public string TextExtra3 { get; set; }

        /// <summary>Names the price list branch reads: the override texts, and the language of the description overridden.</summary>
        [NotMapped]
        public string DescrizBreve => OverriddenDescrizBreve;
        [NotMapped]
        public string DescrizCompleta => OverriddenDescrizCompleta;
        /// <summary>
        /// Null-conditional access returns null instead of throwing when no description is
        /// attached.
        /// </summary>
        [NotMapped]
        public Lingua RifLanguage => RifArticoloDescrizione?.RifLanguage;
    }
}
