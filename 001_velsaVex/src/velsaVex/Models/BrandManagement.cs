/*
 * Entity pairing a LoginUser as manager with a Brand through nullable foreign keys, with IsDefault
 * marking the default pairing.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
	public class BrandManagement : TabellaBase
	{
		[ForeignKey("RifManager")]
		public Guid? RifManager_Id { get; set; }

		public virtual LoginUser RifManager { get; set; }

		[ForeignKey("RifBrand")]
		public Guid? RifBrand_Id { get; set; }

		public virtual Brand RifBrand { get; set; }

		public bool IsDefault { get; set; }
	}
}
