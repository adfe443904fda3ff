using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace velsaVex.Models
{
    /// <summary>
    /// Descrizioni Localizzate
    /// </summary>
    public class ValoreLocalizzatoDescrizione : TabellaBase
    {
        #region Valore

        /// <summary>
        /// Foreign Key Valore
        /// </summary>
        [ForeignKey("Valore")]
        public Guid? Valore_Id { get; set; }
        /// <summary>
        /// Valore
        /// </summary>
        public virtual ValoreLocalizzato Valore { get; set; }

        #endregion

        #region Lingua

        /// <summary>
        /// Foreign Key Lingua
        /// </summary>
        [ForeignKey("Lingua")]
        public Guid? Lingua_Id { get; set; }
        /// <summary>
        /// Lingua
        /// </summary>
        public virtual Lingua Lingua { get; set; }

        #endregion

        #region Descrizione

        /// <summary>
        /// Descrizione
        /// </summary>
        [MaxLength]
        public string Descrizione { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// Confronta la descrizione con quella attuale
        /// </summary>
        /// <param name="CompareItem"></param>
        /// <returns></returns>
        public bool Similar(ValoreLocalizzatoDescrizione CompareItem)
        {
            if (CompareItem == null)
                return false;

            // Ordinal, case-sensitive comparison: two null descriptions are equal, but null and an
            // empty string are not.
            if (!(this.Descrizione == CompareItem.Descrizione))
                return false;

            // Uses the loaded Lingua navigation rather than Lingua_Id, so an unloaded language
            // reads as null.
            Guid? LinguaId = this.Lingua?.Id;
            Guid? CompareLinguaId = CompareItem.Lingua?.Id;

            // Two descriptions without a loaded language count as the same language.
            return LinguaId == CompareLinguaId;
        }

        #endregion
    }
}
