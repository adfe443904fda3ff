/*
 * Holds one value that may be a localized string, a double, an int or a date, each in its own
 * slot. Each setter also records in ValueType which slot was written last, without clearing the
 * other slots.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    /// <summary>
    /// Entity Framework maps this as a complex type, so its properties become columns of the owning
    /// entity's table.
    /// </summary>
    [ComplexType]
    public class Multivalue

    {
        public ValueTypes ValueType { get; set; }
        private ValoreLocalizzato _strValue;
        public ValoreLocalizzato StrValue
        {
            get
            {
                return _strValue;
            }
            set
            {
                _strValue = value;
                // Assigning null still switches ValueType, so ValueType shows the last setter
                // called, not which slot holds data.
                ValueType = ValueTypes.TypeString;
            }
        }


        private double? _dblValue;
        public double? DblValue
        {
            get
            {
                return _dblValue;
            }
            set
            {
                _dblValue = value;
                ValueType = ValueTypes.TypeDouble;
            }
        }


        private int? _intValue;
        public int? IntValue
        {
            get
            {
                return _intValue;
            }
            set
            {
                _intValue = value;
                ValueType = ValueTypes.TypeInt;
            }
        }


        private DateTime? _dateValue;
        public DateTime? DateValue
        {
            get
            {
                return _dateValue;
            }
            set
            {
                _dateValue = value;
                ValueType = ValueTypes.TypeDate;
            }
        }

            
        
    }
}
