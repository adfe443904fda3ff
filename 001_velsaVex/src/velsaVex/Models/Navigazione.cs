using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class Navigazione : TabellaBase
    {
		[ForeignKey("RadiceNavigazione")]
		public Guid? RadiceNavigazione_Id { get; set; }
		public virtual NavigazioneTestata RadiceNavigazione { get; set; }

		[ForeignKey("Parent")]
		public Guid? Parent_Id { get; set; }
		public virtual Navigazione Parent { get; set; }
		/// <summary>Names callers use for Parent_Id.</summary>
		[NotMapped, Newtonsoft.Json.JsonIgnore]
		public Guid? ParentId => Parent_Id;
		[NotMapped, Newtonsoft.Json.JsonIgnore]
		public Guid? RifNavigazionePadre => Parent_Id;
		[NotMapped, Newtonsoft.Json.JsonIgnore]
		public Guid? ParentNodeId => Parent_Id;

		/// <summary>
		/// Next is a second link to the same table, so each self-reference needs its own ForeignKey
		/// to stay separate from Parent.
		/// </summary>
		[ForeignKey("Next")]
		public Guid? Next_Id { get; set; }
		public virtual Navigazione Next { get; set; }
		/// <summary>The name callers use for Next_Id.</summary>
		[NotMapped, Newtonsoft.Json.JsonIgnore]
		public Guid? NextId => Next_Id;

		[ForeignKey("Articolo")]
		public Guid? Articolo_Id { get; set; }
		public virtual Articolo Articolo { get; set; }
		/// <summary>The name callers use for Articolo_Id.</summary>
		[NotMapped, Newtonsoft.Json.JsonIgnore]
		public Guid? ArticoloId { get => Articolo_Id; set => Articolo_Id = value; }
		/// <summary>
		/// The article's type, copied onto a node built without its Articolo (the tree of GetAlbero).
		/// </summary>
		[NotMapped]
		public TipoArticolo Type { get; set; }

		public int? LastUpdateVersion { get; set; }
		[ForeignKey("OffertaTestata")]
		public Guid? OffertaTestata_Id { get; set; }
		public virtual OffertaTestata OffertaTestata { get; set; }

		/// <summary>
		/// Foglie lists the nodes whose Parent is this one.
		/// </summary>
		[InverseProperty("Parent")]
		public List<Navigazione> Foglie { get; set; }

		/// <summary>
		/// These NotMapped values are never stored and must be set again after each load.
		/// </summary>
		[NotMapped]
		public double? PrezzoCorrente { get; set; }

		[NotMapped]
		public double? CostoCorrente { get; set; }

		[NotMapped]
		public bool Hidden { get; set; }

		/// <summary>Set once DataExchangeUpdateDb.InserisciNavigazioni has written the node, so its walk takes each node once.</summary>
		[NotMapped, Newtonsoft.Json.JsonIgnore]
		public bool SupportataIQuote { get; set; }

		public int? NumeroSequenza { get; set; }

		/// <summary>
		/// The column holds at most 64 characters.
		/// </summary>
		[MaxLength(64)]
		public string IdSupplier { get; set; }

		/// <summary>The node's context: a library reset clears the Advanced nodes that hold an article; null for the others.</summary>
		public NavigazioneContext? Context { get; set; }
	}

	public enum NavigazioneContext : int
	{
		Advanced
	}
}
