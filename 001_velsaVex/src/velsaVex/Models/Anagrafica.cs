/*
 * Persists a registry record of codes, contact fields and notes, with links to a workgroup, a
 * tenant, a brand and an OffertaTestata template. It also holds child lists of banks, contacts,
 * addresses and property values. Clone copies a record and its child lists, attaching each child
 * copy to the new record rather than the original.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
    public class Anagrafica : TabellaBase
    {
        public TipoAnagrafica Type { get; set; }
        public Stato? Status { get; set; }
        [MaxLength(50)]
        public string Codice { get; set; }
        [MaxLength(255)]
        public string Ragionesociale { get; set; }
        /// <summary>The name callers use for Ragionesociale.</summary>
        [NotMapped, JsonIgnore]
        public string Descrizione { get => Ragionesociale; set => Ragionesociale = value; }
        [MaxLength(20)]
        public string Partitaiva { get; set; }
        [MaxLength(20)]
        public string Codicefiscale { get; set; }
        [MaxLength(20)]
        public string Telefono { get; set; }
        [MaxLength(20)]
        public string Telefax { get; set; }
        [MaxLength(80)]
        public string Email { get; set; }
        [MaxLength(80)]
        public string Pec { get; set; }
        [MaxLength(10)]
        public string Sdi { get; set; }
        [MaxLength(20)]
        public string Mobile { get; set; }
        [MaxLength(50)]
        public string Website { get; set; }
        [MaxLength(1000)]
        public string Annotazioni { get; set; }
        [ForeignKey("Workgroup")]
        public Guid? Workgroup_Id { get; set; }
        public virtual Workgroup Workgroup { get; set; }
        [ForeignKey("Tenant")]
        public Guid? Tenant_Id { get; set; }
        public virtual Tenant Tenant { get; set; }
        [ForeignKey("OffertaTestataTemplate")]
        public Guid? OffertaTestataTemplate_Id { get; set; }
        public virtual OffertaTestata OffertaTestataTemplate { get; set; }
        /// <summary>
        /// Computed from the loaded template and not stored. It is null when OffertaTestataTemplate
        /// is not loaded or not set.
        /// </summary>
        [NotMapped]
        public string TemplateName
        {
            get
            {
                return OffertaTestataTemplate?.Codice;
            }
        }
        [MaxLength(255)]
        public string KeyAccountCode { get; set; }

        /// <summary>Brand the record belongs to (a brand import syncs only records with one).</summary>
        public Guid? RifBrand_Id { get; set; }
        [InverseProperty("Anagrafica")]
        public List<AnagraficaBanca> Banche { get; set; }
        [InverseProperty("Anagrafica")]
        public List<AnagraficaContatto> Contatti { get; set; }
        [InverseProperty("Anagrafica")]
        public List<AnagraficaIndirizzo> Indirizzi { get; set; }
        [InverseProperty("Anagrafica")]
        public List<ProprietaIstanzaAnagrafica> Proprieta { get; set; }
        /// <summary>
        /// MemberwiseClone shares the scalar fields and the Workgroup, Tenant and template
        /// references with the source. Only Id is replaced.
        /// </summary>
        public Anagrafica Clone()
        {
            var a = (Anagrafica)this.MemberwiseClone();
            a.Id = Guid.NewGuid();
            // Each child list is rebuilt only when the source has one, so a null list stays null
            // in the copy. AllacciamentoArticolo.Clone differs here, because it always creates a
            // list. Without rebuilding, the copy would share the source's list objects.
            if (this.Banche != null)
            {
                a.Banche = new List<AnagraficaBanca>();
                foreach (var c in this.Banche)
                {
                    // Each child gets a new Id from its own Clone, and its Anagrafica navigation
                    // is repointed to the copy.
                    var na = c.Clone();
                    na.Anagrafica = a;
                    a.Banche.Add(na);
                }
            }
            if (this.Contatti != null)
            {
                a.Contatti = new List<AnagraficaContatto>();
                foreach (var c in this.Contatti)
                {
                    var na = c.Clone();
                    na.Anagrafica = a;
                    a.Contatti.Add(na);
                }
            }
            if (this.Indirizzi != null)
            {
                a.Indirizzi = new List<AnagraficaIndirizzo>();
                foreach (var c in this.Indirizzi)
                {
                    var na = c.Clone();
                    na.Anagrafica = a;
                    a.Indirizzi.Add(na);
                }
            }
            // Property values follow the same pattern, so changes to the copy's Proprieta list
            // never add to or remove from the source's list.
            if (Proprieta != null)
            {
                a.Proprieta = new List<ProprietaIstanzaAnagrafica>();
                foreach (var c in this.Proprieta)
                {
                    var np = c.Clone();
                    np.Anagrafica = a;
                    np.Anagrafica = a;
                    a.Proprieta.Add(np);
                }
            }
            return a;
        }
    }
}
