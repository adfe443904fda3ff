/*
 * Holds one property value tied to an Articolo and adds a nullable LastUpdateVersion to the
 * inherited ProprietaTabellaBase columns. Clone gives the copy a new key.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class ProprietaIstanzaArticolo : ProprietaTabellaBase
    {
        #region Articolo

        /// <summary>
        /// Foreign Key Articolo
        /// </summary>
        [ForeignKey("Articolo")]
        public Guid? Articolo_Id { get; set; }
        /// <summary>
        /// Articolo
        /// </summary>
        public virtual Articolo Articolo { get; set; }

        #endregion

        #region LastUpdateVersion

        public int? LastUpdateVersion { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Costruttore
		/// </summary>
		public ProprietaIstanzaArticolo()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clona l'Item creando una nuova Chiave
        /// </summary>
        /// <returns></returns>
        public ProprietaIstanzaArticolo Clone()
        {
            // This is a shallow copy, so navigation objects, StrValue included, stay shared with
            // the source.
            ProprietaIstanzaArticolo NewItem = (ProprietaIstanzaArticolo)this.MemberwiseClone();

            // The new Guid gives the copy its own primary key. Every other field keeps the
            // source's value.
            NewItem.Id = Guid.NewGuid();

            return NewItem;
        }

        #endregion
    }
}
