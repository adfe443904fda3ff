/*
 * Persists one link between an Allacciamento and an Articolo, carrying its state, version, X/Y
 * offsets, a visibility code and a list of per-link property values. Clone duplicates a link
 * together with its property values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
    public class AllacciamentoArticolo : TabellaBase
    {
        [ForeignKey("Allacciamento")]
        public Guid? Allacciamento_Id { get; set; }
        public virtual Allacciamento Allacciamento { get; set; }
        [ForeignKey("Articolo")]
        public Guid? Articolo_Id { get; set; }
        public virtual Articolo Articolo { get; set; }
        [InverseProperty("AllacciamentoArticolo")]
        public List<ProprietaIstanzaAllacciamentoArticolo> Proprieta { get; set; }
        public int? LastUpdateVersion { get; set; }
        public Stato? Stato { get; set; }
        public double? DeltaX { get; set; }
        public double? DeltaY { get; set; }
        /// <summary>Visibility code of the link: "1" and "2" are shown, any other value is hidden.</summary>
        public string visibile { get; set; }
        /// <summary>The name callers use for Allacciamento.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public Allacciamento RifIdAllacciamentoNavigation => Allacciamento;
        /// <summary>
        /// Clone makes a shallow copy under a new Id, so Allacciamento, Articolo and their ids stay
        /// shared with the source. Proprieta always becomes a fresh list, empty when the source
        /// list is null, and holds clones that point back to the copy.
        /// </summary>
        public AllacciamentoArticolo Clone()
        {
            var c = (AllacciamentoArticolo)this.MemberwiseClone();
            c.Id = Guid.NewGuid();
            c.Proprieta = new List<ProprietaIstanzaAllacciamentoArticolo>();
            if(this.Proprieta != null)
            {
                foreach(var p in this.Proprieta)
                {
                    var np = p.Clone();
                    np.AllacciamentoArticolo = c;
                    c.Proprieta.Add(np);
                }
            }
            return c;
        }
    }
}
