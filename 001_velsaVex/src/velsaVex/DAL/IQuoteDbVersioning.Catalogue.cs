namespace velsaVex.DAL
{
    /// <summary>The hard-coded commands of the upgrade steps: the SQL text as written.</summary>
    internal static class H
    {
        internal static string HC(string sql) => sql;
    }

    /// <summary>Registry key and value the installation's base folder is read from; each takes its own name.</summary>
    internal static class iQuoteConnections
    {
        internal const string CONNECTION_BASEPATH = "CONNECTION_BASEPATH";
        internal const string CONNECTION_BASEPATH_VALUE = "CONNECTION_BASEPATH_VALUE";
    }
}
