/*
 * Entity describing a Revit parameter definition. It holds the value type, an optional built-in
 * parameter id and property group, and an optional link to a ProprietaTipoAllacciamento.
 */
using velsaVex.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace velsaVex.Models
{
    public class ProprietaRevit : TabellaBase
    {
        public ProprietaRevit() { }

        [MaxLength(255)]
        public string Descrizione { get; set; }
        public ValueTypesRevit ValueTypeRevit { get; set; }
        public int? BuiltInParameterId { get; set; }
        public RevitPropertyGroup? RevitPropertyGroup { get; set; }

        [ForeignKey("ProprietaTipoAllacciamento")]
        public Guid? ProprietaTipoAllacciamento_Id { get; set; }
        public virtual ProprietaTipoAllacciamento ProprietaTipoAllacciamento { get; set; }

        public bool IsProjectParam { get; set; }
        [MaxLength(255)]
        public string IqInternalProperty { get; set; }

        /// <summary>
        /// These flags are computed, not stored. A parameter with a built-in id is built-in. One
        /// without a built-in id counts as shared unless IsProjectParam is set, in which case
        /// neither flag is true.
        /// </summary>
        [NotMapped()]
        public bool IsSharedParam { get { return  BuiltInParameterId == null && !IsProjectParam; } }

        [NotMapped()]
        public bool IsBuiltInParam { get { return BuiltInParameterId != null; } }

    }
}
