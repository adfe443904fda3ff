/*
 * Log entry for a brand manager operation: which LoginUser acted as brand manager, on which
 * Listino and RichiestaBrand, for which customer, when, and of what Enums.BrandManagerOperation
 * kind.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class LogBrandManagerOperation : TabellaBase
    {
        [ForeignKey("Listino")]
        public Guid? Listino_Id { get; set; }
        public virtual Listino Listino { get; set; }

        [ForeignKey("BrandManager")]
        public Guid? BrandManager_Id { get; set; }
        public virtual LoginUser BrandManager { get; set; }

        [ForeignKey("Request")]
        public Guid? Request_Id { get; set; }
        public virtual RichiestaBrand Request { get; set; }

        [ForeignKey("Customer")]
        public Guid? Customer_Id { get; set; }
        /// <summary>
        /// BrandManager and Customer both point to LoginUser, each through its own nullable key.
        /// </summary>
        public virtual LoginUser Customer { get; set; }

        public DateTime OperationDate { get; set; }
        public Enums.BrandManagerOperation OperationType { get; set; }
        

    }
}
