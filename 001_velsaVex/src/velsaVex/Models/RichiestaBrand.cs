using velsaVex.Enums;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    /// <summary>
    /// A user's request to a manager for access to a brand; every link, the date and the state may
    /// be null.
    /// </summary>
    public class RichiestaBrand : TabellaBase
    {
        [ForeignKey("RifUser")]
        public Guid? RifUser_Id { get; set; }
        public LoginUser RifUser { get; set; }

        [ForeignKey("RifBrand")]
        public Guid? RifBrand_Id { get; set; }
        public Brand RifBrand { get; set; }

        public DateTime? Data_Richiesta { get; set; }

        [ForeignKey("RifManager")]
        public Guid? RifManager_Id { get; set; }
        public LoginUser RifManager { get; set; }

        public StatoRichiesta? Stato { get; set; }

        /// <summary>Record status (Cancellato for a deleted request); null for the requests made before it was kept.</summary>
        public velsaVex.Models.Stato? Status { get; set; }

        /// <summary>Null while the request is pending (no Stato), true when accepted, false otherwise.</summary>
        [NotMapped]
        public bool? Accettata => Stato == null ? null : Stato == StatoRichiesta.Accettato;
    }
}
