/*
 * Maps the root record of a navigation tree, with nullable foreign keys to an optional brand,
 * login user, workgroup and tenant, and the list of its nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class NavigazioneTestata: TabellaBase
    {
		[ForeignKey("Brand")]
		public Guid? Brand_Id { get; set; }
		public virtual Brand Brand { get; set; }


		public int? LastUpdateVersion { get; set; }
		[ForeignKey("LoginUser")]
		public Guid? LoginUser_Id { get; set; }
		public virtual LoginUser LoginUser { get; set; }

		[ForeignKey("Workgroup")]
		public Guid? Workgroup_Id { get; set; }
		public virtual Workgroup Workgroup { get; set; }

		[ForeignKey("Tenant")]
		public Guid? Tenant_Id { get; set; }
		public virtual Tenant Tenant { get; set; }

        /// <summary>
        /// Paired with Navigazione.RadiceNavigazione, so this list gathers nodes by their
        /// RadiceNavigazione_Id, not by their Parent.
        /// </summary>
        [InverseProperty("RadiceNavigazione")]
        public List<Navigazione> Rami { get; set; }
	}
}
