/*
 * Defines a property with an optional unit, a constraint, a unique internal name, a value type and
 * separate typed value columns. It also holds admissible values and descriptions. Alias
 * properties, ignored by JSON and not mapped, read and write the mapped members under other names.
 * ProprietaTipoAllacciamento ties a property to a TipoAllacciamento, exposing four aliases over
 * that one key and navigation.
 */
using velsaVex.DAL;
using velsaVex.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class Proprieta : TabellaBase
    {
        public Proprieta()
        {
        }

        [ForeignKey("Um")]
        public Guid? Um_Id { get; set; }
        /// <summary>
        /// IdTipologiaUnitaMisura is derived from this navigation and is null when no unit is set
        /// or Um is not loaded.
        /// </summary>
        public virtual UnitaMisura Um { get; set; }
        /// <summary>The measurement type of the property: the quantity (Grandezza) of its unit.</summary>
        [NotMapped, JsonIgnore]
        public Guid? IdTipologiaUnitaMisura => Um?.Grandezza_Id;

        /// <summary>
        /// Not stored, so it holds a value only while the object is in memory.
        /// </summary>
        [NotMapped]
        public UnitaMisura UmFinale { get; set; }

        [MaxLength(255)]
        public string Vincolo { get; set; }

        /// <summary>
        /// The unique index forbids two properties sharing an InternalName, and Codice writes the
        /// same column.
        /// </summary>
        [MaxLength(255)]
        [System.ComponentModel.DataAnnotations.Schema.Index(IsUnique = true)]
        public string InternalName { get; set; }
        /// <summary>The name callers use for InternalName.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string Codice { get => InternalName; set => InternalName = value; }

        public UsoValoriAmmissibili UsoValoriAmmissibili { get; set; }

        public byte Obbligatorio { get; set; }

        /// <summary>
        /// The value may sit in StrValue, DblValue, IntValue or DateValue, and nothing in this
        /// class limits which of them are set.
        /// </summary>
        public ValueTypes ValueType { get; set; }

        [ForeignKey("StrValue")]
        public Guid? StrValue_Id { get; set; }
        public virtual ValoreLocalizzato StrValue { get; set; }

        public double? DblValue { get; set; }

        public int? IntValue { get; set; }

        public DateTime? DateValue { get; set; }

        /// <summary>
        /// ApplicaSempre reads true only when System is true, so both null and false read as false.
        /// Writing ApplicaSempre stores true or false, never null.
        /// </summary>
        public bool? System { get; set; }
        /// <summary>The name callers use for System (a system property always applies).</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public bool ApplicaSempre { get => System == true; set => System = value; }

        /// <summary>
        /// InverseProperty pairs each collection with the Proprieta navigation on the child type,
        /// so neither gets a second relationship.
        /// </summary>
        [InverseProperty("Proprieta")]
        public List<ValoreAmmissibileProprieta> ValoriAmmissibiliProprieta { get; set; }
        [InverseProperty("Proprieta")]
        public List<ProprietaDescrizione> Descrizioni { get; set; }
    }

    /// <summary>
    /// Adds nothing to ProprietaTabellaBase.
    /// </summary>
    public class ProprietaAllacciamento : ProprietaTabellaBase
    { public ProprietaAllacciamento() { } }

    public class ProprietaTipoAllacciamento : ProprietaTabellaBase
    {
        public ProprietaTipoAllacciamento()
        {
        }

        /// <summary>
        /// AllacciamentoTipo_Id, AllacciamentoId and Allacciamento_Id all read and write this key,
        /// and Allacciamento the navigation, so setting any alias changes the mapped value.
        /// </summary>
        [ForeignKey("TipoAllacciamento")]
        public Guid? TipoAllacciamento_Id { get; set; }
        public virtual TipoAllacciamento TipoAllacciamento { get; set; }

        /// <summary>Names the importers use for TipoAllacciamento_Id and TipoAllacciamento.</summary>
        [NotMapped, JsonIgnore]
        public Guid? AllacciamentoTipo_Id { get => TipoAllacciamento_Id; set => TipoAllacciamento_Id = value; }
        [NotMapped, JsonIgnore]
        public Guid? AllacciamentoId { get => TipoAllacciamento_Id; set => TipoAllacciamento_Id = value; }
        [NotMapped, JsonIgnore]
        public Guid? Allacciamento_Id { get => TipoAllacciamento_Id; set => TipoAllacciamento_Id = value; }
        [NotMapped, JsonIgnore]
        public TipoAllacciamento Allacciamento { get => TipoAllacciamento; set => TipoAllacciamento = value; }
    }
}
