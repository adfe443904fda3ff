/*
 * Entity for a contact person attached to an Anagrafica, with length-limited phone, fax, mobile,
 * email and notes columns; Clone copies it under a new Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class AnagraficaContatto : TabellaBase
    {
        public AnagraficaContatto()
        {

        }   
        
        
        /// <summary>
        /// Nullable, so a contact can exist without a parent record.
        /// </summary>
        [ForeignKey("Anagrafica")] 
        public Guid? Anagrafica_Id { get; set; }  
        public virtual Anagrafica Anagrafica { get; set; } 
       
        [MaxLength(25)]
        public string Nominativo { get; set; }

        [MaxLength(20)]
        public string Telefono { get; set; }
        
        [MaxLength(20)]
        public string Telefax { get; set; }
        
        [MaxLength(20)]
        public string Cellulare { get; set; }

        [MaxLength(50)]
        public string Email { get; set; }

        [MaxLength(1000)]
        public string Annotazioni { get; set; }

        public AnagraficaContatto Clone()
        {
            // Shallow copy: the clone keeps Anagrafica_Id and shares the same Anagrafica object;
            // only Id gets a new Guid.
            var clone = (AnagraficaContatto)this.MemberwiseClone();
            clone.Id = Guid.NewGuid();
            return clone;
        }
    }
}
