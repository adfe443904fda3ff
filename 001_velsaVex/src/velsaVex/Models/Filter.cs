/*
 * Holds one filter condition as three independent values, a field name, a FilterType and a field
 * value kept as text, with no checks linking them.
 */
namespace velsaVex.Models
{
    using velsaVex.Enums;

    public class Filter
    {
        private string fieldName;
        /// <summary>
        /// Until set, this holds the enum value whose underlying number is zero, so a new Filter
        /// carries that FilterType by default.
        /// </summary>
        private FilterType filterType;
        private string fieldValue;

        public Filter() {
        }

        public string FieldName
        {
            get
            {
                return this.fieldName;
            }
            set
            {
                this.fieldName = value;
            }
        }

        public FilterType FilterType
        {
            get
            {
                return this.filterType;
            }
            set
            {
                this.filterType = value;
            }
        }

        public string FieldValue
        {
            get
            {
                return this.fieldValue;
            }
            set
            {
                this.fieldValue = value;
            }
        }
    }
}
