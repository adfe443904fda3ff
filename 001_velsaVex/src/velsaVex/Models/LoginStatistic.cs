/*
 * Records one access: which LoginUser logged in, under which Workgroup, and at what DataAccesso
 * time; both keys are nullable.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class LoginStatistic : TabellaBase
    {
        [ForeignKey("RifUser")]
        public Guid? RifUser_Id { get; set; }
        public virtual LoginUser RifUser { get; set; }

        [ForeignKey("RifWorkgroup")]
        public Guid? RifWorkgroup_Id { get; set; }
        public virtual Workgroup RifWorkgroup { get; set; }

        public DateTime DataAccesso { get; set; }

    }
}
