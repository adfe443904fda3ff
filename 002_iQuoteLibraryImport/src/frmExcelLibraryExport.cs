namespace iQuoteLibraryImport
{
    using System.Windows.Forms;

    /// <summary>
    /// The Excel export window that MainForm and the import window open modally.
    /// </summary>
    public class frmExcelLibraryExport : Form
    {
    }
}
