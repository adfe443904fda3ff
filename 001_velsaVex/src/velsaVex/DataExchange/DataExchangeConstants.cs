namespace velsaVex.DataExchange
{
    /// <summary>Folder and family names of the brand library exchange.</summary>
    public static class DataExchangeConstrant
    {
        /// <summary>Compared with an upper-cased parent brand name.</summary>
        public const string TAB_LIBRERIE_CARR = "TAB_LIBRERIE_CARR";
        public const string TAB_LIBRERIE = "TAB_LIBRERIE";
        public const string ASSETS = "ASSETS";
    }

    public enum ErrorId
    {
        DataExchangeException = 5700,
    }

    /// <summary>Message codes passed to SupportTicketController.SendMail.</summary>
    public enum MessageIndex
    {
        TraceFinishImport = 90,
    }

    /// <summary>Texts of the data exchange log.</summary>
    public static class Common
    {
        /// <summary>{0}: the thread method name.</summary>
        public const string ThreadException = "Thread {0} stopped";
    }

    /// <summary>Names, patterns and messages of the brand CSV exchange (ImportBrandExchange).</summary>
    public static class Costanti
    {
        public const string LibraryFolder = "Library";
        public const string ServerExchange = "ServerExchange";
        public const string strCSV = "*.csv";
        public const string strXML = ".xml";
        public const string strUnderscore = "_";
        public const string strArticoli = "Articoli";
        public const string Product01 = "Product01";
        public const string PartsfileName = "Articoli";
        /// <summary>Table names of the DataSet read from the exchange file: the file name without extension.</summary>
        public const string XMLKeyReportXsdTableArticolo = "Articoli";
        public const string XMLKeyReportXsdTableProduct = "Product01";

        public const string AgentUploadFileError = "Agent upload file error: ";
        public const string ArticlesDescriptionNotCreated = "Article descriptions not created";
        public const string ArticlesNotWritten = "Articles not written";
        public const string XmlFileNotWritten = "Exchange file not written";
        public const string XmlModelsNotCreated = "Exchange models not created";
        public const string ERR_0043 = "Error 0043: ";
        public const string ERR_0044 = "Error 0044: ";
        public const string ERR_0045 = "Error 0045: ";
        public const string ERR_0046 = "Error 0046: ";
        public const string ERR_0061 = "Error writing the exchange file of ";
        public const string ERR_0062 = "Error importing the exchange file of ";
    }
}

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Tokens of the exchange for values a URL segment or text field can't carry as they are
    /// (TranslateSpecialValues): the empty string, null, and the line breaks and tab written as
    /// escapes.
    /// </summary>
    public static class DataConfiguration
    {
        public const string EmptyString = "empty";
        public const string NullString = velsaVex.Controllers.ConstStrings.NullString;
        public const string CRLFResearch = "\\r\\n";
        public const string CRLFInternal = "\r\n";
        public const string TABResearch = "\\t";
        public const string TABInternal = "\t";
        public const string LFResearch = "\\n";
        public const string LFInternal = "\n";
        public const string CRResearch = "\\r";
        public const string CRInternal = "\r";
    }
}

namespace velsaVex.DataExchange
{
    /// <summary>Names of the article tag import (ArticleImportController4.ImportArticleTags).</summary>
    public static class DataExchangeTag
    {
        /// <summary>The tag column of the articles sheet; without it no tags are imported.</summary>
        public const string ART_TAG = "Tag";
        public const string ELAB_START = "Tag import started";
        public const string ELAB_END = "Tag import ended";
        /// <summary>The tag list, appended to IQuoteContext.Disk.</summary>
        public const string FILE_TO_USE = ":\\Temp\\Tags.csv";
        public const char SEPARATOR = ';';
        /// <summary>When true the lookup key leaves out field 12.</summary>
        public const bool ForceZeroCode = false;
    }
}
