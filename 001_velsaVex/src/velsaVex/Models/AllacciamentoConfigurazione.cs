/*
 * Stores a named configuration that can be linked to an article, a workgroup, a login user and a
 * tenant, each link optional, with an optional default flag and a list of detail rows that point
 * back to it. Clone produces a new record from it that carries its own copies of those rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Cryptography;

namespace velsaVex.Models
{
    public class AllacciamentoConfigurazione : TabellaBase
    {
        #region Proprietà lib

        #endregion

        #region Proprietà generiche

        [MaxLength(255)]
        public string Nome { get; set; }

        [ForeignKey("Articolo")]
        public Nullable<Guid> Articolo_Id { get; set; }
        public virtual Articolo Articolo { get; set; }


        [ForeignKey("Workgroup")]
        public Nullable<Guid> Workgroup_Id { get; set; }
        public virtual Workgroup Workgroup { get; set; }


        [ForeignKey("LoginUser")]
        public Nullable<Guid> LoginUser_Id { get; set; }
        public virtual LoginUser LoginUser { get; set; }


        [ForeignKey("Tenant")]
        public Nullable<Guid> Tenant_Id { get; set; } // Nullable
        public virtual Tenant Tenant { get; set; }

        public Nullable<bool> IsDefault { get; set; }

        #endregion

        #region Collection

        [InverseProperty("AllacciamentoConfigurazione")]
        public List<AllacciamentoConfigurazioneDettaglio> Dettaglio { get; set; }

        #endregion

        /// <summary>
        /// Returns a shallow copy with a fresh Id, so the key fields and related entities are
        /// shared with the source rather than copied. Dettaglio is always a new list: it stays
        /// empty when the source list is null, and otherwise holds one clone for each source
        /// detail.
        /// </summary>
        public AllacciamentoConfigurazione Clone()
        {
            AllacciamentoConfigurazione configurazione = (AllacciamentoConfigurazione)this.MemberwiseClone();
            configurazione.Id = Guid.NewGuid();
            configurazione.Articolo = this.Articolo;
            configurazione.Workgroup = this.Workgroup;
            configurazione.LoginUser = this.LoginUser;
            configurazione.Dettaglio = new List<AllacciamentoConfigurazioneDettaglio>();
            if (this.Dettaglio != null)
            {
                configurazione.Dettaglio = new List<AllacciamentoConfigurazioneDettaglio>();
                foreach (var dettaglio in this.Dettaglio)
                {
                    AllacciamentoConfigurazioneDettaglio dettaglioClone = dettaglio.Clone();
                    // Points each cloned detail back at the copy, so no detail row in the new list
                    // references the source configuration.
                    dettaglioClone.AllacciamentoConfigurazione = configurazione;
                    configurazione.Dettaglio.Add(dettaglioClone);
                }
            }

            return configurazione;
        }

    }
}
