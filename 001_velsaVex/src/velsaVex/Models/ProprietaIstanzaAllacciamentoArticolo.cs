/*
 * Holds one property value tied to an AllacciamentoArticolo, adding a nullable version number and
 * a nullable Stato to the shared ProprietaTabellaBase columns. Clone returns a copy with a new Id
 * and with its StrValue taken from that value's own Clone.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class ProprietaIstanzaAllacciamentoArticolo : ProprietaTabellaBase
    {
        #region AllacciamentoArticolo

        /// <summary>
        /// Foreign Key AllacciamentoArticolo
        /// </summary>
        [ForeignKey("AllacciamentoArticolo")]
        public Guid? AllacciamentoArticolo_Id { get; set; }
        /// <summary>
        /// AllacciamentoArticolo
        /// </summary>
        public virtual AllacciamentoArticolo AllacciamentoArticolo { get; set; }

        #endregion

        #region LastUpdateVersion
        
        public int? LastUpdateVersion { get; set; }

		#endregion

		#region Status
		/// <summary>
		/// Stato proprieta
		/// </summary>
		public Stato? Status { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Costruttore
		/// </summary>
		public ProprietaIstanzaAllacciamentoArticolo()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clona l'Item creando una nuova Chiave
        /// </summary>
        /// <returns></returns>
        public ProprietaIstanzaAllacciamentoArticolo Clone()
        {
            // MemberwiseClone copies every field shallowly, including the foreign keys,
            // LastUpdateVersion, Status and the navigation references.
            ProprietaIstanzaAllacciamentoArticolo NewItem = (ProprietaIstanzaAllacciamentoArticolo)this.MemberwiseClone();

            // A fresh Guid keeps the copy from sharing the source's primary key.
            NewItem.Id = Guid.NewGuid();

            if (NewItem.StrValue != null)
            {
                // Without this step the copy and the source would point at one ValoreLocalizzato
                // object. StrValue_Id still holds the copied value.
                NewItem.StrValue = NewItem.StrValue.Clone();
            }

            return NewItem;
        }

        #endregion
    }
}
