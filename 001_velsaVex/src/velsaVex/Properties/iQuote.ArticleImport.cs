namespace velsaVex.Properties
{
    /// <summary>
    /// Process names of the back office catalogue import (ArticleImportController2). No file holds
    /// their texts, so each is its own name.
    /// </summary>
    internal static class iQuote
    {
        internal const string BACKOFFICE_GC_AM_Name = "BACKOFFICE_GC_AM_Name";
        internal const string BACKOFFICE_GC_IMPORT_COMPLETED = "BACKOFFICE_GC_IMPORT_COMPLETED";
    }
}
