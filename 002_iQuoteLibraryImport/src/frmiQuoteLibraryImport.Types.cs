/*
 * Declares two nested types for the form: an enum naming three kinds of navigation removal, and a
 * private row struct of three longs, two doubles and ten strings.
 */
using System.Windows.Forms;

namespace iQuoteLibraryImport
{
    public partial class frmiQuoteLibraryImport : Form
    {
        public enum NavigationRemoveType
        {
            WithoutReferences,
            SubNavigations,
            DuplicatedNavigations
        }

        /// <summary>
        /// Assigning or passing this struct copies all fifteen fields. A default instance holds
        /// zeros and null strings.
        /// </summary>
        private struct ConnectionRow
        {
            public long LongValueOne;
            public long LongValueTwo;
            public double DoubleValueOne;
            public string TextValueOne;
            public string TextValueTwo;
            public string TextValueThree;
            public string TextValueFour;
            public double DoubleValueTwo;
            public string TextValueFive;
            public string TextValueSix;
            public string TextValueSeven;
            public string TextValueEight;
            public string TextValueNine;
            public string TextValueTen;
            public long LongValueThree;
        }
    }
}
