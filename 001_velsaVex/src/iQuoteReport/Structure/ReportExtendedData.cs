/*
 * Holds layout figures for one report: its type plus the maximum detail and agreement heights and
 * the header and footer heights, all as plain get/set values.
 */
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Structure
{
    /// <summary>
    /// No value is checked or computed here: each float starts at 0 and keeps whatever a caller
    /// assigns, including negative numbers, until it is set again.
    /// </summary>
    public class ReportExtendedData
    {
        public ReportExtendedData() { }

        //----------------------------------------------------------
        private ReportType _Type;
        /// <summary>
        /// The type is returned exactly as set; a new instance holds the enum's default value.
        /// </summary>
        public ReportType ReportType
        {
            get { return _Type; }
            set { _Type = value; }
        }
        //----------------------------------------------------------
        private float _MaxDetailHeight;
        public float MaxDetailHeight
        {
            get { return _MaxDetailHeight; }
            set { _MaxDetailHeight = value; }
        }
        //----------------------------------------------------------
        private float _MaxAgreementHeight;
        public float MaxAgreementHeight
        {
            get { return _MaxAgreementHeight; }
            set { _MaxAgreementHeight = value; }
        }
        //----------------------------------------------------------
        private float _HeaderHeight;
        public float HeaderHeight
        {
            get { return _HeaderHeight; }
            set { _HeaderHeight = value; }
        }
        //----------------------------------------------------------
        private float _FooterHeight;
        public float FooterHeight
        {
            get { return _FooterHeight; }
            set { _FooterHeight = value; }
        }
        //----------------------------------------------------------
    }
}
