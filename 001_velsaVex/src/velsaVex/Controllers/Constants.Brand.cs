namespace velsaVex.Controllers
{
    /// <summary>Folders and names of the brand export; the code never shows their values, so each holds its own name.</summary>
    internal static partial class Constants
    {
        /// <summary>Prefix of the description of a tenant's library brand: prefix + tenant + "/" + name.</summary>
        internal const string LibrariesPrefix = "LibrariesPrefix";

        /// <summary>Under the tenant's private attachments.</summary>
        internal static class TenantParameterPaths
        {
            internal const string ExportsPath = "ExportsPath";
            internal const string TemplateBrandToExcel = "TemplateBrandToExcel";
        }

        /// <summary>Under the library (IQuoteContext.LibPath).</summary>
        internal static class DownloadDirectories
        {
            internal const string ExcelExports = "ExcelExports";
            internal const string TempPath = "TempPath";
        }
    }
}
