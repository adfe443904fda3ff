#region

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Spatial;


#endregion

namespace velsaVex.Models
{
	/// <summary>
	/// Base for entities that can be tied to checkout rows. It has two independent links, one
	/// current and one archived. Both ids are nullable, so a row may carry either one, both or
	/// neither.
	/// </summary>
	public class CheckoutEnabledTable : TabellaBase
	{

		#region fields

		/// <summary>
		/// Each nullable id is paired with the navigation property of the same stem through its
		/// ForeignKey attribute. Both links target RigaCheckout, so they are two separate columns.
		/// </summary>
		private System.Nullable<System.Guid> _CurrentCheckout_Id;
		private RigaCheckout _CurrentCheckout;

		private System.Nullable<System.Guid> _ArchivedCheckout_Id;
		private RigaCheckout _ArchivedCheckout;

		#endregion fields

		#region constructors

		public CheckoutEnabledTable() : base()
		{



		}
			#endregion constructors

			#region properties


			#region CurrentCheckout
			/// <summary>
			/// Foreign key alla tabella Checkouts
			/// </summary>
			[System.ComponentModel.DataAnnotations.Schema.ForeignKey("CurrentCheckout")]
			public System.Nullable<System.Guid> CurrentCheckout_Id
			{
				get
				{
				return this._CurrentCheckout_Id;
				}
				set
				{
				this._CurrentCheckout_Id = value;
				}
			}

			/// <summary>
			/// Proprietà navigazionale per l'accesso ai dati del Checkout della RELAZIONE
			/// </summary>
			public virtual RigaCheckout CurrentCheckout
			{
				get
				{
				return this._CurrentCheckout;
				}
				set
				{
				this._CurrentCheckout = value;
				}
			}
			#endregion CurrentCheckout

			#region ArchivedCheckout
			/// <summary>
			/// Foreign key alla tabella Checkouts
			/// </summary>
			[System.ComponentModel.DataAnnotations.Schema.ForeignKey("ArchivedCheckout")]
			public System.Nullable<System.Guid> ArchivedCheckout_Id
			{
				get
				{
				return this._ArchivedCheckout_Id;
				}
				set
				{
				this._ArchivedCheckout_Id = value;
				}
			}

			/// <summary>
			/// Proprietà navigazionale per l'accesso ai dati del Checkout della RELAZIONE
			/// </summary>
			public virtual RigaCheckout ArchivedCheckout
			{
				get
				{
				return this._ArchivedCheckout;
				}
				set
				{
				this._ArchivedCheckout = value;
				}
			}
			#endregion ArchivedCheckout
			#endregion properties

		}
}
