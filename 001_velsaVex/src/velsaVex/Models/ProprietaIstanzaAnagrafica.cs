using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    /// <summary>
    /// Property value attached to an Anagrafica.
    /// </summary>
    public class ProprietaIstanzaAnagrafica : ProprietaTabellaBase
    {
		#region Anagrafica

		/// <summary>
		/// Foreign Key Anagrafica
		/// </summary>
		[ForeignKey("Anagrafica")]
		public Guid? Anagrafica_Id { get; set; }
		/// <summary>
		/// Anagrafica
		/// </summary>
		public virtual Anagrafica Anagrafica { get; set; }

		#endregion

        #region Constructors

        /// <summary>
        /// Costruttore
        /// </summary>
        public ProprietaIstanzaAnagrafica()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clona l'Item creando una nuova Chiave
        /// </summary>
        /// <returns></returns>
        public ProprietaIstanzaAnagrafica Clone()
        {
            // Shallow copy: StrValue and Anagrafica stay shared with the source, because StrValue
            // is not cloned here.
            ProprietaIstanzaAnagrafica NewItem = (ProprietaIstanzaAnagrafica)this.MemberwiseClone();

            // A fresh key lets the copy be added as a separate row.
            NewItem.Id = Guid.NewGuid();

            return NewItem;
        }

        #endregion
    }
}
