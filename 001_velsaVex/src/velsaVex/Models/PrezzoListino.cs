using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class PrezzoListino : TabellaBase
    {
		[ForeignKey("Listino")]
		public Guid? Listino_Id { get; set; }
		public virtual Listino Listino { get; set; }

		[ForeignKey("Articolo")]
		public Guid? Articolo_Id { get; set; }
		public virtual Articolo Articolo { get; set; }
		/// <summary>The name callers use for Articolo_Id; Guid.Empty when the price has no article.</summary>
		[NotMapped, Newtonsoft.Json.JsonIgnore]
		public Guid RifArticoloId => Articolo_Id ?? Guid.Empty;
		/// <summary>
		/// Prezzo is nullable, so an article can appear in a list without a price.
		/// </summary>
		public Double? Prezzo { get; set; }
		/// <summary>The name callers use for Prezzo.</summary>
		[NotMapped, Newtonsoft.Json.JsonIgnore]
		public Double? Price => Prezzo;

		public int? LastUpdateVersion { get; set; }

		public Stato? Status { get; set; }
	}
}
