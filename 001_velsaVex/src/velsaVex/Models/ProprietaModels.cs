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
        public virtual UnitaMisura Um { get; set; }

        /// <summary>
        /// Not mapped, so a query never fills it. It stays null unless code sets it.
        /// </summary>
        [NotMapped]
        public UnitaMisura UmFinale { get; set; }

        [MaxLength(255)]
        public string Vincolo { get; set; }

        /// <summary>
        /// Unique index: saving a second property with the same InternalName fails at the database.
        /// </summary>
        [MaxLength(255)]
        [System.ComponentModel.DataAnnotations.Schema.Index(IsUnique = true)]
        public string InternalName { get; set; }

        public UsoValoriAmmissibili UsoValoriAmmissibili { get; set; }

        public byte Obbligatorio { get; set; }

        public ValueTypes ValueType { get; set; }

        /// <summary>
        /// The typed value columns are all nullable and independent. Nothing in this class ties
        /// them to ValueType.
        /// </summary>
        [ForeignKey("StrValue")]
        public Guid? StrValue_Id { get; set; }
        public virtual ValoreLocalizzato StrValue { get; set; }

        public double? DblValue { get; set; }

        public int? IntValue { get; set; }

        public DateTime? DateValue { get; set; }

        public bool? System { get; set; }

        [InverseProperty("Proprieta")]
        public List<ValoreAmmissibileProprieta> ValoriAmmissibiliProprieta { get; set; }
        [InverseProperty("Proprieta")]
        public List<ProprietaDescrizione> Descrizioni { get; set; }
    }

    /// <summary>
    /// Adds no members. All columns come from ProprietaTabellaBase.
    /// </summary>
    public class ProprietaAllacciamento : ProprietaTabellaBase
    { public ProprietaAllacciamento() { } }

    public class ProprietaTipoAllacciamento : ProprietaTabellaBase
    {
        public ProprietaTipoAllacciamento()
        {
        }

        [ForeignKey("TipoAllacciamento")]
        public Guid? TipoAllacciamento_Id { get; set; }
        public virtual TipoAllacciamento TipoAllacciamento { get; set; }
    }
}
