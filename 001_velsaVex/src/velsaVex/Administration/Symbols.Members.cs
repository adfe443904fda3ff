namespace velsaVex.Administration
{
    public partial class Symbols
    {
        /// <summary>Where a symbol that can't be opened sends the visitor, under AppRootPath.</summary>
        private const string Error_Page = "Frontend/ErrorPage.aspx";
        /// <summary>Folder of the uploaded files under the library ({0}) until OK moves them.</summary>
        private const string pathTmpFiles = "{0}/pathTmpFiles";
        /// <summary>An uploaded file ({1}) in that folder ({0}).</summary>
        private const string pathTmpFile = "{0}/{1}";
        private const string ERROR_MESSAGE_Begin = "ERROR_MESSAGE_Begin";

        /// <summary>The grid lists the files of the page's symbol (the Id of the query string).</summary>
        protected void SymbolFilesDataSource_Selecting(object sender, System.Web.UI.WebControls.ObjectDataSourceSelectingEventArgs e)
        {
            e.InputParameters["Id"] = IdCorrente;
        }
    }

    /// <summary>Folders of the library where the symbols page puts uploaded blocks and images.</summary>
    public static class CProjectSettings
    {
        public const string RepositoryRootPath = "RepositoryRootPath";
        public const string RepositoryPersonalizzazioniPath = "RepositoryPersonalizzazioniPath";
        public const string RepositoryBlockName = "RepositoryBlockName";
        public const string RepositoryBlockDrawingsName = "RepositoryBlockDrawingsName";
        public const string RepositoryBlockImagesName = "RepositoryBlockImagesName";
    }
}
