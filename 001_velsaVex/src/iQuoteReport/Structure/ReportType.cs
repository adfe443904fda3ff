namespace iQuoteReport.Structure
{
    /// <summary>
    /// report type
    /// </summary>
    public enum ReportType { Classic, Compact, Custom }
}
