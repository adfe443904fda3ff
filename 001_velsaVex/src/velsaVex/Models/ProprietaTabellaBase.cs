/*
 * Base class for the property-value entities. It links a Proprieta, records which ValueTypes
 * member applies and keeps one column per kind of value, with strings held as a ValoreLocalizzato.
 * The unmapped Value property reads ValueType and returns the matching column boxed as object.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class ProprietaTabellaBase : TabellaBase
    {
        #region Proprieta

        /// <summary>
        /// Foreign Key Proprieta
        /// </summary>
        [ForeignKey("Proprieta")]
        public Guid? Proprieta_Id { get; set; }
        /// <summary>
        /// Proprieta
        /// </summary>
        public virtual Proprieta Proprieta { get; set; }

        /// <summary>
        /// Tipo del valore della proprieta
        /// </summary>
        public ValueTypes ValueType { get; set; }

        #endregion

        #region StrValue

        /// <summary>
        /// Foreign Key
        /// </summary>
        [ForeignKey("StrValue")]
        public Guid? StrValue_Id { get; set; }
        /// <summary>
        /// Valore
        /// </summary>
        public virtual ValoreLocalizzato StrValue { get; set; }

        #endregion

        // Valori

        /// <summary>
        /// Valore double
        /// </summary>
        public  Double? DblValue { get; set; }

        /// <summary>
        /// Valore int
        /// </summary>
        public int? IntValue { get; set; }

        /// <summary>
        /// Valore date
        /// </summary>
        public DateTime? DateValue { get; set; }

        /// <summary>
        /// Restituisce il valore
        /// </summary>
        [NotMapped]
        public object Value
        {
            get
            {
                // If the column that matches ValueType is null, control falls through the later
                // checks and ends at return null.
                if (ValueType == ValueTypes.TypeDouble)
                    if (DblValue.HasValue)
                        return DblValue.Value;

                if (ValueType == ValueTypes.TypeInt)
                    if (IntValue.HasValue)
                        return IntValue.Value;

                if (ValueType == ValueTypes.TypeDate)
                    if (DateValue.HasValue)
                        return DateValue.Value;

                // Booleans are stored in IntValue: 1 gives true, and any other number, such as 0
                // or 2, gives false.
                if (ValueType == ValueTypes.TypeBool)
                    if (IntValue.HasValue)
                        return IntValue.Value == 1;

                if (ValueType == ValueTypes.TypeString)
                {
                    // A string-typed value with no ValoreLocalizzato yields an empty string rather
                    // than null.
                    if (StrValue == null)
                        return string.Empty;

                    return StrValue.DescrizioneLocalizzata;
                }

                // Reached for any other ValueType, or when the numeric, date or bool column for
                // the current type is null.
                return null;
            }
        }
    }
}
