/*
 * Entity for an address of an Anagrafica, typed by TipoIndirizzo and linked by nullable keys to
 * its parent and to a Country; Clone copies it under a new Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class AnagraficaIndirizzo : TabellaBase
    {
        public AnagraficaIndirizzo()
        {

        }


        [ForeignKey("Anagrafica")] 
        public Guid? Anagrafica_Id { get; set; }  
        public Anagrafica Anagrafica { get; set; }


        public TipoIndirizzo Type { get; set; }
   
        /// <summary>
        /// Also read and written through Descrizione, which is not mapped and is skipped by
        /// Newtonsoft.Json, so the value is stored and serialized only once.
        /// </summary>
        [MaxLength(50)]
        public string Intestazione { get; set; }
        /// <summary>The name callers use for Intestazione.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public string Descrizione { get => Intestazione; set => Intestazione = value; }
        
        [MaxLength(50)]
        public string Nominativo { get; set; }

        [MaxLength(255)]
        public string Indirizzo { get; set; }

        [MaxLength(25)]
        public string Cap { get; set; }

        [MaxLength(50)]
        public string Localita { get; set; }
        
        [MaxLength(5)]
        public string Sigla { get; set; }
        
        [MaxLength(50)]
        public string Provincia { get; set; }

        /// <summary>
        /// Not mapped, so it lives only in memory; the country that is stored is RifCountry_Id.
        /// </summary>
        [NotMapped]
        [MaxLength(50)]
        public string Nazione { get; set; }

        [ForeignKey("RifCountry")] 
        public Guid? RifCountry_Id { get; set; } 
        public virtual Country RifCountry { get; set; }

        [MaxLength(1000)]
        public string Annotazioni { get; set; }

        public AnagraficaIndirizzo Clone()
        {
            // Shallow copy: the Anagrafica and RifCountry objects and their keys are shared with
            // the original; only Id changes.
            var clone = (AnagraficaIndirizzo)this.MemberwiseClone();
            clone.Id = Guid.NewGuid();
            return clone;
        }      
    }
}
