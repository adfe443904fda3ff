namespace iQuoteResources
{
    /// <summary>Texts of the brand's Excel export; each takes its own name as its value.</summary>
    internal static class Res
    {
        internal const string STR_READY = "STR_READY";
        internal const string STR_NOT_READY = "STR_NOT_READY";
    }

    /// <summary>Route names the controllers answer a created record with.</summary>
    internal static class Messages
    {
        /// <summary>The route every controller creates its records under (Global.Register names it).</summary>
        internal const string routePreferenzeLegendaAllacciamenti = "DefaultApi";
    }
}
