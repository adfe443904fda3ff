using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    /// <summary>
    /// Links a user to a report preference; either key may be null.
    /// </summary>
    public class LoginUserPreferenzeReport : TabellaBase
    {
        [ForeignKey("LoginUser")]
        public Guid? LoginUser_Id { get; set; }
        public virtual LoginUser LoginUser { get; set; }


        [ForeignKey("PreferenzeReport")]
        public Guid? PreferenzeReport_Id { get; set; }
        public virtual PreferenzeReport PreferenzeReport { get; set; }

        /// <summary>Key of the chosen report preference (its PreferenzeReport.DataKey).</summary>
        [NotMapped]
        public Guid? DataKey => PreferenzeReport_Id;
        /// <summary>The name the offer page uses for PreferenzeReport_Id.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public Guid? R_PreferenzeReport => PreferenzeReport_Id;
    }
}
