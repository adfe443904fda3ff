namespace iQuoteReport.Structure
{
    /// <summary>Default colours of the report settings, as the hex strings the settings store.</summary>
    static class Functions
    {
        public static class Colors
        {
            public const string SteelBlue = "#4682B4";
            /// <summary>The complement of WhiteSmoke (#F5F5F5).</summary>
            public const string BlackSmoke = "#0A0A0A";
        }
    }

    static class Constants
    {
        public static class System
        {
            /// <summary>The font the offer settings default to.</summary>
            public const string DEFAULT_FONT = "Tahoma";
        }
    }

    static class LabelLoader
    {
        public static class LabelManager
        {
            /// <summary>The label of the resource key in the current UI culture; the key itself when there is none.</summary>
            public static string GetLblValue(string key)
            {
                return iQuoteResources.iQuoteResource.ResourceManager.GetString(key) ?? key;
            }
        }
    }
}
