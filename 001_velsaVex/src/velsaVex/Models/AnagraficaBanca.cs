/*
 * Persists one bank account entry of an Anagrafica: branch address, bank codes, IBAN, SWIFT and a
 * country link. Clone gives a shallow copy with a new Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
    public class AnagraficaBanca : TabellaBase
    {
        [ForeignKey("Anagrafica")]
        public Guid? Anagrafica_Id { get; set; }
        public virtual Anagrafica Anagrafica { get; set; }
        [MaxLength(50)]
        public string Intestazione { get; set; }
        [MaxLength(50)]
        public string Filiale { get; set; }
        [MaxLength(255)]
        public string Indirizzo { get; set; }
        [MaxLength(5)]
        public string Cap { get; set; }
        [MaxLength(50)] 
        public string Localita { get; set; }
        [MaxLength(2)]
        public string Sigla { get; set; }
        [MaxLength(50)]
        public string Provincia { get; set; }
        /// <summary>
        /// Nazione is not mapped, so it is never stored, and its MaxLength applies only to
        /// validation. The persisted country is RifCountry_Id.
        /// </summary>
        [NotMapped]
        [MaxLength(25)]
        public string Nazione { get; set; }
        [MaxLength(5)]
        public string Abi { get; set; }
        [MaxLength(50)]
        public string Cab { get; set; }
        [MaxLength(50)]
        public string Cin { get; set; }
        [MaxLength(50)]
        public string Conto { get; set; }
        [MaxLength(50)]
        public string Iban { get; set; }
        [MaxLength(18)]
        public string Swift { get; set; }
        [MaxLength(1000)]
        public string Annotazioni { get; set; }
        [ForeignKey("RifCountry")]
        public Guid? RifCountry_Id { get; set; }
        public virtual Country RifCountry { get; set; }
        /// <summary>
        /// Only Id changes. Anagrafica_Id, Anagrafica and RifCountry still refer to the source's
        /// parent and country, so Anagrafica.Clone repoints the Anagrafica navigation after calling
        /// this.
        /// </summary>
        public AnagraficaBanca Clone()
        {
            var ab = (AnagraficaBanca)this.MemberwiseClone();
            ab.Id = Guid.NewGuid();
            return ab;
        }
    }
}
