/*
 * Maps one log record for Entity Framework. Each record holds an optional link to the LoginUser
 * involved, the time it was written, its TipoLog kind and a payload stored in an xml column. The
 * payload can be read as raw XML through LogValue or as an object through LogElement, which
 * converts in both directions on every access. The key Id comes from TabellaBase.
 */
#region

using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Spatial;


#endregion

namespace velsaVex.Models
{
	public class Log : TabellaBase
	{

		#region fields

		/// <summary>
		/// Nullable, so a log row can be saved with no user attached.
		/// </summary>
		private System.Nullable<System.Guid> _Utente_Id;
		private LoginUser _Utente;

		private System.DateTime _DataLog;

		private TipoLog _LogType;

		private string _LogValue;

		#endregion fields

		#region constructors
		public Log() : base()
		{

		}
			#endregion constructors

			#region properties


			#region Utente
			/// <summary>
			/// Foreign key alla tabella LoginUsers
			/// </summary>
			[System.ComponentModel.DataAnnotations.Schema.ForeignKey("Utente")]
			public System.Nullable<System.Guid> Utente_Id
			{
				get
				{
				return this._Utente_Id;
				}
				set
				{
				this._Utente_Id = value;
				}
			}

			/// <summary>
			/// Proprietà navigazionale per l'accesso ai dati del LoginUser della RELAZIONE
			/// </summary>
			public virtual LoginUser Utente
			{
				get
				{
				return this._Utente;
				}
				set
				{
				this._Utente = value;
				}
			}
			#endregion Utente

			public System.DateTime DataLog
			{
				get
				{
				return this._DataLog;
				}
				set
				{
				this._DataLog = value;
				}
			}
			
			public TipoLog LogType
			{
				get
				{
				return this._LogType;
				}
				set
				{
				this._LogType = value;
				}
			}
			
			[System.ComponentModel.DataAnnotations.Schema.ColumnAttribute(TypeName="xml")]
			public string LogValue
			{
				get
				{
				return this._LogValue;
				}
				set
				{
				this._LogValue = value;
				}
			}

			/// <summary>
			/// Not mapped, so nothing extra is stored. Each read builds a fresh LogElement from
			/// LogValue, so changes made to the returned object are lost unless it is assigned
			/// back, which rewrites LogValue through ToXml.
			/// </summary>
			[System.ComponentModel.DataAnnotations.Schema.NotMapped()]
			public LogElement LogElement
			{
				get
				{
				return new LogElement(this.LogValue);
				}
				set
				{
				this.LogValue = value.ToXml();
				}
			}
			#endregion properties

		}
}
