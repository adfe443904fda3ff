/*
 * Stores one article's description in one language: a short text of up to 255 characters, a full
 * text, technical files, status and update data. Tenant overrides are attached at run time through
 * DescrizioniOverridden, which is not mapped. The computed properties read only the first
 * override. They report whether a short text, a full text or anything at all is present from
 * either source. Clone makes a shallow copy and records the source's Id in PreviousId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Web;
using System.Xml.Serialization;

namespace velsaVex.Models
{
    public class ArticoloDescrizione : TabellaBase
    {
        public ArticoloDescrizione() : base() { }

        [ForeignKey("RifArticolo")]
        public Guid? RifArticolo_Id { get; set; }
        public virtual Articolo RifArticolo { get; set; }

        [ForeignKey("RifLanguage")]
        public Guid? RifLanguage_Id { get; set; }
        public virtual Lingua RifLanguage { get; set; }

        [MaxLength(255)]
        public string DescrizBreve { get; set; }

        [MaxLength]
        public string DescrizCompleta { get; set; }

        public string Filetechnics { get; set; }

        public Stato? Status { get; set; }
        public DateTime? Dataupdate { get; set; }
        public int? LastUpdateVersion { get; set; }

        /// <summary>Note and extra texts of the description, which a tenant's override may replace.</summary>
        public string Note { get; set; }
        public string TextExtra1 { get; set; }
        public string TextExtra2 { get; set; }
        public string TextExtra3 { get; set; }

        [NotMapped]
        public List<ArticoloDescrizioneOverridden> DescrizioniOverridden { get; set; }

        [NotMapped]
        public string OverriddenDescrizBreve
        {
            get
            {
                // Only the first entry of the override list counts; a null or empty list yields
                // null.
                return DescrizioniOverridden?.FirstOrDefault()?.OverriddenDescrizBreve;
            }
        }

        [NotMapped]
        public string OverriddenDescrizCompleta
        {
            get
            {
                return DescrizioniOverridden?.FirstOrDefault()?.OverriddenDescrizCompleta;
            }
        }

        [NotMapped]
        public Guid? PreviousId { get; set; }

        [NotMapped]
        public bool IsDeleted { get; set; }

        [NotMapped]
        public bool HasDescrizBreve
        {
            get
            {
                // True when either the stored short text or the first override's short text is
                // non-empty.
                return !string.IsNullOrEmpty(DescrizBreve) || !string.IsNullOrEmpty(OverriddenDescrizBreve);
            }
        }

        [NotMapped]
        public bool HasDescrizCompleta
        {
            get
            {
                return !string.IsNullOrEmpty(DescrizCompleta) || !string.IsNullOrEmpty(OverriddenDescrizCompleta);
            }
        }

        [NotMapped]
        public bool IsEmpty
        {
            get
            {
                // Unlike the two Has properties, this also checks Filetechnics, so a description
                // holding only technical files is not empty.
                return string.IsNullOrEmpty(DescrizBreve) &&
                       string.IsNullOrEmpty(DescrizCompleta) &&
                       string.IsNullOrEmpty(OverriddenDescrizBreve) &&
                       string.IsNullOrEmpty(OverriddenDescrizCompleta) &&
                       string.IsNullOrEmpty(Filetechnics);
            }
        }

        public ArticoloDescrizione Clone()
        {
            // MemberwiseClone is shallow, so the copy shares the same override list and referenced
            // objects as the source; PreviousId keeps the source's Id so the copy can be traced
            // back to it.
            ArticoloDescrizione ret = (ArticoloDescrizione)this.MemberwiseClone();
            ret.RifLanguage = this.RifLanguage;
            ret.PreviousId = this.Id;
            return ret;
        }
    }
}
