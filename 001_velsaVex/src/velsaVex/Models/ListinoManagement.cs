/*
 * Entity pairing a LoginUser as manager with a Listino; both foreign keys are nullable, so either
 * side may be unset.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
	public class ListinoManagement : TabellaBase
	{
		[ForeignKey("RifManager")]
		public Guid? RifManager_Id { get; set; }

		public virtual LoginUser RifManager { get; set; }

		[ForeignKey("RifListino")]
		public Guid? RifListino_Id { get; set; }

		public virtual Listino RifListino { get; set; }
	}
}
