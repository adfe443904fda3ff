namespace velsaVex.DataExchange
{
    /// <summary>Error ids for DataExchangeWriteLog.ErrorID named by the Web API controllers.</summary>
    internal static class SQLiteLogErrors
    {
        /// <summary>
        /// A failure inside a Web API call. No caller gives its number, so it carries the log's
        /// default id (0, as WriteLogMessage's errorId).
        /// </summary>
        internal const int APILogging = 0;
    }
}
