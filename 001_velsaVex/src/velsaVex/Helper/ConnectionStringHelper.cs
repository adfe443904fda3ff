namespace velsaVex.Helpers
{
    /// <summary>Names the requests give their connection (the tenant) under.</summary>
    public static class ConnectionStringHelper
    {
        /// <summary>Request header naming the connection, the tenant the offer routes work on.</summary>
        public const string DefaultStringConnectionName = "DefaultStringConnectionName";
    }
}
