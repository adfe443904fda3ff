/*
 * Stores one allowed value for a Proprieta. It has a ValueTypes tag and one nullable slot for each
 * kind of value: text is a link to a separate ValoreLocalizzato row, and numbers and dates go in
 * the DblValue, IntValue and DateValue columns. The class does not tie ValueType to the slot that
 * is filled, and it does not stop several slots from being set at once, so callers must keep the
 * tag and the slots consistent. An unused slot is stored as NULL.
 */
#region

using System;
using System.Data.Entity.Spatial;


#endregion

namespace velsaVex.Models
{
    public class ValoreAmmissibileProprieta : TabellaBase
    {

        #region fields

        /// <summary>
        /// Nullable foreign key. The ForeignKey attribute on Proprieta_Id names the Proprieta
        /// navigation by string, so the two must be renamed together.
        /// </summary>
        private System.Nullable<System.Guid> _Proprieta_Id;
        private Proprieta _Proprieta;

        /// <summary>
        /// A value type enum, not nullable, so a new instance starts at the enum's zero value until
        /// ValueType is set.
        /// </summary>
        private ValueTypes _ValueType;

        /// <summary>
        /// Text is not stored inline. Only the key of a ValoreLocalizzato row is kept here, and the
        /// text itself is reached through the StrValue navigation.
        /// </summary>
        private System.Nullable<System.Guid> _StrValue_Id;
        private ValoreLocalizzato _StrValue;

        private System.Nullable<double> _DblValue;

        private System.Nullable<int> _IntValue;

        private System.Nullable<System.DateTime> _DateValue;

        #endregion fields

        #region constructors

        public ValoreAmmissibileProprieta() : base()
        {



        }
        #endregion constructors

        #region properties


        #region Proprieta
        /// <summary>
        /// Foreign key alla tabella Proprietas
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("Proprieta")]
        public System.Nullable<System.Guid> Proprieta_Id
        {
            get
            {
                return this._Proprieta_Id;
            }
            set
            {
                this._Proprieta_Id = value;
            }
        }

        /// <summary>
        /// Proprietà navigazionale per l'accesso ai dati della proprieta della RELAZIONE
        /// </summary>
        public virtual Proprieta Proprieta
        {
            get
            {
                return this._Proprieta;
            }
            set
            {
                this._Proprieta = value;
            }
        }
        #endregion Proprieta

        /// <summary>
        /// The type of the Valore: String, numeric, bool, date
        /// </summary>
        public ValueTypes ValueType
        {
            get
            {
                return this._ValueType;
            }
            set
            {
                this._ValueType = value;
            }
        }

        #region StrValue
        /// <summary>
        /// Foreign key alla tabella ValoriLocalizzati
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("StrValue")]
        public System.Nullable<System.Guid> StrValue_Id
        {
            get
            {
                return this._StrValue_Id;
            }
            set
            {
                this._StrValue_Id = value;
            }
        }

        /// <summary>
        /// Proprietà navigazionale per l'accesso ai dati del ValoreLocalizzate della RELAZIONE
        /// </summary>
        public virtual ValoreLocalizzato StrValue
        {
            get
            {
                return this._StrValue;
            }
            set
            {
                this._StrValue = value;
            }
        }
        #endregion StrValue

        /// <summary>
        /// Nullable, so a value of another kind leaves this column NULL rather than storing 0.
        /// </summary>
        public System.Nullable<double> DblValue
        {
            get
            {
                return this._DblValue;
            }
            set
            {
                this._DblValue = value;
            }
        }
        /// <summary>
        /// Nullable for the same reason as DblValue: 0 is a real integer value, and NULL means no
        /// integer is set.
        /// </summary>
        public System.Nullable<int> IntValue
        {
            get
            {
                return this._IntValue;
            }
            set
            {
                this._IntValue = value;
            }
        }

        /// <summary>
        /// Nullable, so a missing date is stored as NULL rather than as DateTime.MinValue.
        /// </summary>
        public System.Nullable<System.DateTime> DateValue
        {
            get
            {
                return this._DateValue;
            }
            set
            {
                this._DateValue = value;
            }
        }

        #endregion properties

    }
}
