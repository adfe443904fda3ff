/*
 * Entity Framework model of a Scaffale row. On top of TabellaBase it adds an optional Brand link,
 * three double measures, a code of at most 50 characters, five optional Articolo links,
 * NumeroRipiani and a text field Altezze of up to 600 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Web;

namespace velsaVex.Models
{
    public class Scaffale : TabellaBase
    {
        // Costruttore
        public Scaffale() : base() { }

        /// <summary>
        /// Each [ForeignKey] names the navigation property its Guid? column backs. A null id makes
        /// the link optional and leaves that navigation property null.
        /// </summary>
        [ForeignKey("RifBrand")]
        public Guid? RifBrand_Id { get; set; }
        public virtual Brand RifBrand { get; set; }

        /// <summary>
        /// Unlike ScaffaleIstanza, where Profondita is double?, these measures cannot be null and
        /// start at 0 on a new object.
        /// </summary>
        public double Profondita { get; set; } = 0;
        public double Larghezza { get; set; } = 0;
        public double Altezza { get; set; } = 0;
        [MaxLength(50)]
        public string CodiceScaffale { get; set; }

        /// <summary>
        /// Each Articolo link has its own key column, so the five links map as separate
        /// relationships.
        /// </summary>
        [ForeignKey("RifArticoloMensolaBombata")]
        public Guid? RifArticoloMensolaBombata_Id { get; set; }
        public virtual Articolo RifArticoloMensolaBombata { get; set; }

        [ForeignKey("RifArticoloFianco")]
        public Guid? RifArticoloFianco_Id { get; set; }
        public virtual Articolo RifArticoloFianco { get; set; }

        [ForeignKey("RifArticoloCrociera")]
        public Guid? RifArticoloCrociera_Id { get; set; }
        public virtual Articolo RifArticoloCrociera { get; set; }

        [ForeignKey("RifArticoloMensolaLiscia")]
        public Guid? RifArticoloMensolaLiscia_Id { get; set; }
        public virtual Articolo RifArticoloMensolaLiscia { get; set; }

        [ForeignKey("RifArticoloGiunzione")]
        public Guid? RifArticoloGiunzione_Id { get; set; }
        public virtual Articolo RifArticoloGiunzione { get; set; }

        public int? NumeroRipiani { get; set; }
        [MaxLength(600)]
        public string Altezze { get; set; }

        public int? LastUpdateVersion { get; set; }
    }
}
