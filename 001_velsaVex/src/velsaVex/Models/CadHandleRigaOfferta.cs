/*
 * Links an offer line to CAD handle strings, with alternate handles, a handle type and an optional
 * status. Clone makes another row with the same values and a new Id, attached to the same offer
 * line.
 */
using velsaVex.Enums;
using System;

namespace velsaVex.Models
{
    public class CadHandleRigaOfferta : TabellaBase
    {
        public CadHandleRigaOfferta() : base() { }

        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("RigaOfferta")]
        public Guid? RigaOfferta_Id { get; set; }

        public virtual OffertaRiga RigaOfferta { get; set; }

        /// <summary>
        /// The index is not unique, so several rows, even on different offer lines, may share one
        /// Handle value.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Index(IsUnique = false)]
        [System.ComponentModel.DataAnnotations.MaxLength(255)]
        public string Handle { get; set; }
        /// <summary>The name callers use for Handle.</summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped, Newtonsoft.Json.JsonIgnore]
        public string Cad_Handle => Handle;

        [System.ComponentModel.DataAnnotations.MaxLength(255)]
        public string HandleArticolo { get; set; }

        [System.ComponentModel.DataAnnotations.MaxLength(255)]
        public string HandleAlt { get; set; }

        [System.ComponentModel.DataAnnotations.MaxLength(255)]
        public string HandleArticoloAlt { get; set; }
        public Stato? Status { get; set; }
        public TipoCad HandleType { get; set; }

        /// <summary>
        /// restituisce un duplicato con un nuovo id
        /// </summary>
        public CadHandleRigaOfferta Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone keeps the same RigaOfferta_Id and
            // RigaOfferta reference and sits on the same offer line.
            var clone = MemberwiseClone() as CadHandleRigaOfferta;
            // A new Id lets the copy be stored as a separate row instead of clashing with the
            // original's key.
            clone.Id = Guid.NewGuid();
            return clone;
        }

    }
}
