/*
 * Holds one property value tied to an OffertaRiga and offers two operations on it. Clone makes a
 * shallow copy with a new Id. Similar decides whether two instances carry the same property and
 * value, ignoring their own Id and their owning row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class ProprietaIstanzaRigaOfferta : ProprietaTabellaBase
    {
        #region RigaOfferta

        /// <summary>
        /// Foreign Key RigaOfferta
        /// </summary>
        [ForeignKey("RigaOfferta")]
        public Guid? RigaOfferta_Id { get; set; }
        /// <summary>
        /// Riga offerta
        /// </summary>
        public virtual OffertaRiga RigaOfferta { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Costruttore
        /// </summary>
        public ProprietaIstanzaRigaOfferta()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clona l'Item creando una nuova Chiave
        /// </summary>
        /// <returns></returns>
        public ProprietaIstanzaRigaOfferta Clone()
        {
            // Shallow copy with a fresh Guid Id. StrValue and RigaOfferta stay shared with the
            // source.
            ProprietaIstanzaRigaOfferta NewItem = (ProprietaIstanzaRigaOfferta)this.MemberwiseClone();

            NewItem.Id = Guid.NewGuid();

            return NewItem;
        }

        /// <summary>
        /// Controlla se l'oggetto passato al metodo è uguale a quello richiamante
        /// </summary>
        /// <param name="CompareItem"></param>
        /// <returns></returns>
        public bool Similar(ProprietaIstanzaRigaOfferta CompareItem)
        {
            if (CompareItem == null)
                return false;

            bool Compare = true;

            // This is nullable equality: two null dates match, but a null date and a set date do
            // not.
            Compare = Compare && this.DateValue == CompareItem.DateValue;
            // GetValueOrDefault treats null as zero, so a null DblValue matches 0.0. The same
            // holds for IntValue on the next line.
            Compare = Compare && this.DblValue.GetValueOrDefault() == CompareItem.DblValue.GetValueOrDefault();
            Compare = Compare && this.IntValue.GetValueOrDefault() == CompareItem.IntValue.GetValueOrDefault();
            Compare = Compare && this.ValueType == CompareItem.ValueType;
            // Compares the Ids of the loaded Proprieta objects, not Proprieta_Id. If both
            // navigations are unloaded, both sides give null and they match.
            Compare = Compare && this.Proprieta?.Id == CompareItem.Proprieta?.Id;

            // A missing StrValue still matches one whose DescrizioneBase is null or empty, and the
            // reverse case below works the same way.
            if (this.StrValue == null && CompareItem.StrValue != null)
            {
                if (!string.IsNullOrEmpty(CompareItem.StrValue.DescrizioneBase))
                    Compare = false;
            }

            if (this.StrValue != null && CompareItem.StrValue == null)
            {
                if (!string.IsNullOrEmpty(StrValue.DescrizioneBase))
                    Compare = false;
            }

            // When Compare is already false, the && operator skips the ValoreLocalizzato.Similar
            // call.
            if (this.StrValue != null && CompareItem.StrValue != null)
                Compare = Compare && this.StrValue.Similar(CompareItem.StrValue);

            return Compare;
        }

        #endregion
    }
}
