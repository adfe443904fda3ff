/*
 * Entity Framework model of one element of a ScaffaleIstanza, with optional measures, flags and
 * four Articolo links. RifScaffaleIstanza ties the element to its owner, and Next ties it to
 * another element. ScaffaleIstanza.OrdinaElementiPerNext sorts the owner's Elementi by following
 * Next, and ScaffaleIstanza.Clone relinks Next on the copies in list order.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Web;

namespace velsaVex.Models
{
    public class ScaffaleIstanzaDettaglio : TabellaBase
    {
        // Costruttore
        public ScaffaleIstanzaDettaglio() : base() { }

        public double? Larghezza { get; set; }
        public double? Altezza { get; set; }
        public bool? IsBombato { get; set; }
        [MaxLength(50)]
        public string CodiceScaffale { get; set; }

        [ForeignKey("RifArticoloFianco")]
        public Guid? RifArticoloFianco_Id { get; set; }
        public virtual Articolo RifArticoloFianco { get; set; }

        [ForeignKey("RifArticoloCrociera")]
        public Guid? RifArticoloCrociera_Id { get; set; }
        public virtual Articolo RifArticoloCrociera { get; set; }

        [ForeignKey("RifArticoloMensola")]
        public Guid? RifArticoloMensola_Id { get; set; }
        public virtual Articolo RifArticoloMensola { get; set; }
               
        [ForeignKey("RifArticoloGiunzione")]
        public Guid? RifArticoloGiunzione_Id { get; set; }
        public virtual Articolo RifArticoloGiunzione { get; set; }

        public VersoScaffale? Verso { get; set; }
        public int? NumeroRipiano { get; set; } // Solo se si tratta di una mensola
        public bool? Ruote { get; set; }

        /// <summary>
        /// This is the inverse of ScaffaleIstanza.Elementi, so both sides share the
        /// RifScaffaleIstanza_Id column.
        /// </summary>
        [ForeignKey("RifScaffaleIstanza")]
        public Guid? RifScaffaleIstanza_Id { get; set; }
        public virtual ScaffaleIstanza RifScaffaleIstanza { get; set; }

        /// <summary>
        /// This is a self-reference. A null Next marks the chain's last element, and
        /// OrdinaElementiPerNext only reorders when exactly one element has it.
        /// </summary>
        [ForeignKey("Next")]
        public Guid? Next_Id { get; set; }
        public virtual ScaffaleIstanzaDettaglio Next { get; set; }
        /// <summary>
        /// The name callers use for Next_Id: the walk from the element without one back along the
        /// chain, reversed, gives the order OrdinaElementiPerNext builds.
        /// </summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public Guid? IdPadre => Next_Id;

        /// <summary>
        /// MemberwiseClone is shallow: the copy shares the Articolo, owner and Next references and
        /// keeps all key ids, and only Id is new.
        /// </summary>
        public ScaffaleIstanzaDettaglio Clone()
        {
            var clone = (ScaffaleIstanzaDettaglio)this.MemberwiseClone();
            clone.Id = Guid.NewGuid();

            return clone;
        }

    }
}
