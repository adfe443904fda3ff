/*
 * Entity linking an Allacciamento to an offer row, with its internal/external kind, status, group
 * id, symbol, CAD handles and property instances. Clone builds a copy with a new Id, and its child
 * lists are rebuilt from per-item clones re-parented to the copy. Similar decides whether two
 * links are equivalent by comparing their scalar fields, the linked connection's Id, and their
 * property instances matched by property Id.
 */
using velsaVex.Enums;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Models
{
    public class AllacciamentoRigaOfferta : CheckoutEnabledTable
    {
        public AllacciamentoRigaOfferta()
        {
        }

        [ForeignKey("Allacciamento")]
        public Guid? Allacciamento_Id { get; set; }

        public virtual Allacciamento Allacciamento { get; set; }

        [ForeignKey("RigaOfferta")]
        public Guid? RigaOfferta_Id { get; set; }

        public virtual OffertaRiga RigaOfferta { get; set; }

        public InternoEsterno InternoEsterno { get; set; }

        public Stato? Status { get; set; }

        public Guid IdGruppo { get; set; }

        [MaxLength(260)]
        public string Simbolo { get; set; }

        /// <summary>Id of the article connection (AllacciamentoArticolo) this connection was made from.</summary>
        public Guid? IdAllacciamentoArticoloIstanza { get; set; }

        [InverseProperty("AllacciamentoRigaOfferta")]
        public List<CadHandleAllacciamento> CadHandles { get; set; }

        /// <summary>The name callers use for CadHandles.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public List<CadHandleAllacciamento> CadHandleAllacciamento { get => CadHandles; set => CadHandles = value; }

        [InverseProperty("AllacciamentoRigaOfferta")]
        public List<ProprietaIstanzaAllacciamentoRigaOfferta> Proprieta { get; set; }

        public AllacciamentoRigaOfferta Clone(bool CloneCadHandles = true)
        {
            // MemberwiseClone is shallow and copies every field, list references included, so the
            // child lists below are replaced so that the copy does not share collections with the
            // source.
            var cloned = (AllacciamentoRigaOfferta)MemberwiseClone();
            cloned.Id = Guid.NewGuid();

            //la simbologia di un allacciamento è per ogni materiale
            if (this.InternoEsterno == InternoEsterno.Esterno)
                cloned.Simbolo = null;

            //clono le proprieta
            cloned.Proprieta = new List<ProprietaIstanzaAllacciamentoRigaOfferta>();
            // If the source has no CadHandles, the copy keeps null. Otherwise it gets a new list,
            // which stays empty when CloneCadHandles is false.
            if (CadHandles != null)
            {
                cloned.CadHandles = new List<CadHandleAllacciamento>();
                if (CloneCadHandles)
                    foreach (var x in CadHandles)
                    {
                        var c = x.Clone();
                        c.AllacciamentoRigaOfferta = cloned;
                        cloned.CadHandles.Add(c);
                    }
            }
            // cloned.Proprieta is always a fresh list, so a null source list becomes an empty list
            // on the copy.
            if (Proprieta != null)
                foreach (var x in Proprieta)
                {
                    var p = x.Clone();
                    p.AllacciamentoRigaOfferta = cloned;
                    cloned.Proprieta.Add(p);
                }


            return cloned;
        }

        public bool Similar(AllacciamentoRigaOfferta CompareItem)
        {
            // A null argument is never similar. After this, Ok only stays true while every earlier
            // check has passed.
            if (CompareItem == null)
                return false;

            bool Ok = true;

            Ok = Ok && this.InternoEsterno == CompareItem.InternoEsterno;
            Ok = Ok && this.Status == CompareItem.Status;

            // Symbols are compared only when at least one side has one, so null and empty strings
            // count as matching.
            if (!string.IsNullOrEmpty(this.Simbolo) || !string.IsNullOrEmpty(CompareItem.Simbolo))
                Ok = Ok && this.Simbolo == CompareItem.Simbolo;

            // The links are compared by the Id of the linked connection. Two null navigations
            // compare equal, as do two connections with the same Id.
            Ok = Ok && this.Allacciamento?.Id == CompareItem.Allacciamento?.Id;

            if (Ok)
            {
                // This fails when exactly one list is null or the counts differ, so 2 properties
                // against 3 gives false. Two null lists count as similar.
                if ((this.Proprieta != null || CompareItem.Proprieta != null) && (this.Proprieta == null || CompareItem.Proprieta == null || this.Proprieta.Count() != CompareItem.Proprieta.Count()))
                {
                    Ok = false;
                }
                else if (this.Proprieta != null)
                {
                    // Both lists are sorted by property Id so that items are paired by position
                    // for the comparison below. This needs every item's Proprieta navigation to be
                    // non-null.
                    List<ProprietaIstanzaAllacciamentoRigaOfferta> ProprietaListA = this.Proprieta.OrderBy(x => x.Proprieta.Id).ToList();
                    List<ProprietaIstanzaAllacciamentoRigaOfferta> ProprietaListB = CompareItem.Proprieta.OrderBy(x => x.Proprieta.Id).ToList();
                    int i = 0;
                    foreach (var x in ProprietaListA)
                    {
                        if (!x.Similar(ProprietaListB[i]))
                        {
                            Ok = false;
                            break;
                        }
                        i++;
                    }
                }
            }

            return Ok;
        }
    }
}
