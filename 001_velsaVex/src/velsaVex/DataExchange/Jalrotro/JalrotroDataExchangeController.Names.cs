namespace velsaVex.DataExchange.Jalrotro
{
    /// <summary>
    /// Names the Jalrotro pipeline reads its csv and logs with. The article code column is the one
    /// JalrotroDataExchangeController.Properties reads (COD_ARTICOLO); the code never shows the other
    /// values, so each holds its own name.
    /// </summary>
    internal static class Constants
    {
        internal const string CODARTICOLO = "COD_ARTICOLO";

        internal static class ProcessType
        {
            internal const string Generale = nameof(Generale);
        }
    }

    internal static class AnagExportConfig
    {
        internal const string JALROTRO_COL_L_ART_CODE = Constants.CODARTICOLO;
        internal const string JALROTRO_COL_L_LINK = nameof(JALROTRO_COL_L_LINK);
    }

    /// <summary>The texts of the pipeline's messages, by key (their text is not in the sources: the key stands for it).</summary>
    internal static class MultiLanguage
    {
        internal static string Get(string key) => key;
    }

    public partial class JalrotroDataExchangeController
    {
        internal const string FILETYPE_DOCS = nameof(FILETYPE_DOCS);
        internal const string PATH_FORMAT_DOCS = nameof(PATH_FORMAT_DOCS);
        internal const string LIB_FILE_FORMAT = nameof(LIB_FILE_FORMAT);
    }
}

namespace velsaVex.DataExchange
{
    internal static partial class Resource
    {
        internal const string ArticoliListinoImportProcessName = nameof(ArticoliListinoImportProcessName);
        internal const string ImportLibraryProcessName = nameof(ImportLibraryProcessName);
        internal const string LibPhotosString = nameof(LibPhotosString);
        internal const string LibDocsString = nameof(LibDocsString);
        internal const string PreLibPhotosString = nameof(PreLibPhotosString);
        internal const string PreLibDocsString = nameof(PreLibDocsString);
    }
}
