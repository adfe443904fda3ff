/*
 * Carries a named value with a declared type code and returns it converted to the matching .NET
 * type. ConvertShortToParameterType maps a stored short to that code. Reading CastedParameterValue
 * writes a type-specific default into Value when it is null, so the getter has a side effect on
 * the object.
 */
using System;

namespace velsaVex.Models
{
    public class GenericParameter
    {
        public GenericParameter() { }

        public GenericParameter(string propertyName, GenericParameterType paramType, object value, bool needUnitConversion = false)
        {
            PropertyName = propertyName;
            ParamType = paramType;
            Value = value;
            NeedUnitConversion = needUnitConversion;
        }

        public string PropertyName { get; set; }
        public object Value { get; set; }
        public GenericParameterType ParamType { get; set; }

        public bool NeedUnitConversion { get; set; }

        /// <summary>
        /// The conversions go through Convert. A value out of range for the target, such as 300 for
        /// Int8, throws OverflowException, and an unparsable string throws FormatException.
        /// </summary>
        public object CastedParameterValue
        {
            get
            {
                switch (ParamType)
                {
                    case GenericParameterType.Double:
                        if (Value == null) Value = 0d;
                        return Convert.ToDouble(Value);

                    case GenericParameterType.Int32:
                        if (Value == null) Value = 0;
                        return Convert.ToInt32(Value);
                    case GenericParameterType.Int16:
                        if (Value == null) Value = 0;
                        return Convert.ToInt16(Value);
                    case GenericParameterType.Int8:
                        if (Value == null) Value = 0;
                        return Convert.ToSByte(Value);

                    case GenericParameterType.String:
                        if (Value == null) Value = "";
                        return Value.ToString();

                    case GenericParameterType.Bool:
                        if (Value == null) Value = false;
                        return Convert.ToBoolean(Value);
                    // CadBool is returned as a short rather than a bool.
                    case GenericParameterType.CadBool:
                        if (Value == null) Value = 0;
                        return Convert.ToInt16(Value);
                    case GenericParameterType.DateTime:
                        if (Value == null) Value = DateTime.Today;
                        return Convert.ToDateTime(Value);
                    // RevitBool is true only for the exact string Yes. Any other text, including
                    // yes or the "0" default, gives false.
                    case GenericParameterType.RevitBool:
                        if (Value == null) Value = "0";
                        if (Value.ToString() == "Yes")
                            return true;
                        else
                            return false;
                    // Null and any undefined code land here and throw.
                    default:
                        throw new NotSupportedException(string.Format("Error: type {0} NOT supported in casting returned parameter value.", ParamType));
                }

            }
        }

        public static GenericParameterType ConvertShortToParameterType(short value)
        {
            // The short is widened to int because IsDefined needs a value of the enum's underlying
            // type. For example, 3 gives Int16, while 6 is not defined and gives Null.
            if (Enum.IsDefined(typeof(GenericParameterType), (int)value))
                return (GenericParameterType)value;
            
            return GenericParameterType.Null;
        }

        public enum GenericParameterType: int
        {
            Null = 0,
            Double = 1,
            Int32 = 2,
            Int16 = 3,
            Int8 = 4,
            String = 5,
            Bool = 20,
            DateTime = 21,
            RevitBool = 22,
            CadBool = 23
        }
    }
}
