[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("velsaVex.Tests")]

namespace iQuoteLibraryImport
{
    using System;
    using System.Windows.Forms;

    static class Program
    {
        /// <summary>
        /// Starts the tool on MainForm, from which each window is opened.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
