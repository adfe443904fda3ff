/*
 * Links a LoginUser acting as manager to a Country; both foreign keys are nullable Guids, so
 * either link may be unset.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class CountryManagement : TabellaBase
    {
        [ForeignKey("RifManager")]
        public Guid? RifManager_Id { get; set; }
        public virtual LoginUser RifManager { get; set; }

        [ForeignKey("RifCountry")]
        public Guid? RifCountry_Id { get; set; }
        public virtual Country RifCountry { get; set; }

        
    }
}
