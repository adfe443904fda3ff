/*
 * Entity linking an Informazione to a Workgroup and a Tenant; each ForeignKey attribute pairs a
 * nullable Guid column with its navigation property.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
	public class InformazioneVisibility : TabellaBase
	{
		[ForeignKey("Informazione")]
		public Guid? Informazione_Id { get; set; }

		public virtual Informazione Informazione { get; set; }

		[ForeignKey("Workgroup")]
		public Guid? Workgroup_Id { get; set; }

		public virtual Workgroup Workgroup { get; set; }

		[ForeignKey("Tenant")]
		public Guid? Tenant_Id { get; set; }

		public virtual Tenant Tenant { get; set; }
	}
}
