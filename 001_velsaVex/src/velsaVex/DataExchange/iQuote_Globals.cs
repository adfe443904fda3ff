namespace velsaVex.DataExchange
{
    /// <summary>Names of the exchange sets ExportBrandData prepares (each value is its own name).</summary>
    internal static class iQuote_Globals
    {
        internal static class SetDataExchange
        {
            internal static class AllFields
            {
                internal const string MANUFACTURER_BRAND_FOR_ARTICLES = nameof(MANUFACTURER_BRAND_FOR_ARTICLES);
            }
        }
    }
}
