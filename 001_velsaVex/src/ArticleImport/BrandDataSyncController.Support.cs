namespace ArticleImport
{
    internal partial class BrandDataSyncController
    {
        /// <summary>Timeout of the sync's SQL commands: 0, no limit, so a long delete or merge is not cut off.</summary>
        private const int CommandTimeoutSeconds = 0;
    }

    /// <summary>Names of the databases the brand data sync opens besides the default one.</summary>
    internal static class iQuoteDbContext
    {
        /// <summary>Name of the source database's connection string (Web.config connectionStrings).</summary>
        internal const string NomeDBSorgente = "NomeDBSorgente";
    }

    /// <summary>
    /// Texts of the framework resources, looked up by their full key. No file holds their table,
    /// so each text is its key.
    /// </summary>
    internal static class FrameworkResManager
    {
        internal static string GetFwResource(string key) => key;
    }
}
