namespace iQuoteResources
{
    /// <summary>Texts of the exchange file reader (DataExchange.LoadFromFile).</summary>
    public static class Lang
    {
        /// <summary>{0}: the exchange file name.</summary>
        public const string messageErrorDesearialiximngExchangeFile = "The exchange file {0} could not be read";
        public const string messageExchangeTrace = "Exchange file ";
    }
}
