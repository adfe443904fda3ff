using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
    /// <summary>
    /// Connection type with a code of at most 5 characters. Neither list is initialized here, so
    /// both may be null.
    /// </summary>
    public class TipoAllacciamento : TabellaBase
    {
        #region Codice

        /// <summary>
        /// Codice
        /// </summary>
        [MaxLength(5)]
        public string Codice { get; set; }

		#endregion

		/// <summary>Whether connections of this type are shown in the catalogue.</summary>
		public bool? SuCatalogo { get; set; }

		#region Descrizioni

		/// <summary>
		/// Descrizioni
		/// </summary>
		[InverseProperty("RifTipoAllacciamento")]
		public List<TipoAllacciamentoDescrizione> Descrizioni { get; set; }

		#endregion

		#region Proprieta

		/// <summary>
		/// Proprieta
		/// </summary>
		[InverseProperty("TipoAllacciamento")]
		public List<ProprietaTipoAllacciamento> Proprieta { get; set; }

		#endregion
	}
}
