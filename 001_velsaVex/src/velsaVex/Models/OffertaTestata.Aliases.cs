using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public partial class OffertaTestata
    {
        /// <summary>CurrentCheckout_Id under the name versions without an active checkout are found by.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public Guid? CurrentCheckoutId { get => CurrentCheckout_Id; set => CurrentCheckout_Id = value; }
    }
}
