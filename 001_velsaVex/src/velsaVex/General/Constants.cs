/*
 * Groups the constants by area, so a use reads as Constants.DataExchange.EventsFile or
 * Constants.DefaultConstants.StyleEditorImageUsage.Cover. Each group is a static class holding
 * only const strings, which the compiler copies into every caller, so a changed value reaches
 * other assemblies only when they are rebuilt.
 */
namespace velsaVex.General
{
    /// <summary>
    /// Names of the Excel brand exchange (ArticleImportController2). The code never shows their
    /// values, so each constant holds its own name.
    /// </summary>
    public static class Constants
    {
        public static class Common
        {
            public const string AllFilesWildcard = "AllFilesWildcard";
            public const string EmptyString = "EmptyString";
            public const string RowHyphen = "RowHyphen";
            public const string SharpSymbol = "SharpSymbol";
            public const string Slash = "Slash";
        }

        public static class DataExchange
        {
            /// <summary>
            /// The DataExchange keys are listed in alphabetical order. Each literal matches its
            /// name, so a rename has to change both to keep that pattern.
            /// </summary>
            public const string ComboBoxValue1 = "ComboBoxValue1";
            public const string ComboBoxValue3 = "ComboBoxValue3";
            public const string EventsFile = "EventsFile";
            public const string ExchangeNameImageColumn = "ExchangeNameImageColumn";
            public const string MultilanguageTextsImportErrorEvents = "MultilanguageTextsImportErrorEvents";
            public const string MultilanguageTextsImportErrorLibFileDelete = "MultilanguageTextsImportErrorLibFileDelete";
            public const string ParseResultLanguageCode = "ParseResultLanguageCode";
            public const string ParseResultLanguageSigle = "ParseResultLanguageSigle";
            public const string ParseResultNameImageColumn = "ParseResultNameImageColumn";
            public const string ParseResultUsageImage = "ParseResultUsageImage";
        }

        public static class DefaultConstants
        {
            /// <summary>
            /// StyleEditorImageFormat and StyleEditorImageUsage share Detail, Digital and Lot with
            /// equal values, so a format and a usage with the same name compare equal as strings.
            /// Only the usage group has Cover.
            /// </summary>
            public static class StyleEditorImageFormat
            {
                public const string Detail = "Detail";
                public const string Digital = "Digital";
                public const string Lot = "Lot";
            }

            public static class StyleEditorImageUsage
            {
                public const string Cover = "Cover";
                public const string Detail = "Detail";
                public const string Digital = "Digital";
                public const string Lot = "Lot";
            }
        }
    }
}
