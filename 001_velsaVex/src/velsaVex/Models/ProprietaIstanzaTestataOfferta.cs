/*
 * Entity Framework entity for a property value attached to an OffertaTestata. Clone makes a
 * shallow copy that keeps every reference, the parent included, and gets a new Guid Id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System;

namespace velsaVex.Models
{
    public class ProprietaIstanzaTestataOfferta : ProprietaTabellaBase
    {
        [ForeignKey("TestataOfferta")]
        public Nullable<Guid> TestataOfferta_Id { get; set; }
        public virtual OffertaTestata TestataOfferta { get; set; }

        public ProprietaIstanzaTestataOfferta Clone()
        {
            var ret = (ProprietaIstanzaTestataOfferta)this.MemberwiseClone();
            ret.Id = Guid.NewGuid();
            return ret;
        }
    }
}
