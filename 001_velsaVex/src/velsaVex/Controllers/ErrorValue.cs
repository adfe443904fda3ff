namespace velsaVex.Controllers
{
    /// <summary>Error codes a controller logs and answers with.</summary>
    internal static class ErrorValue
    {
        /// <summary>An unexpected failure (the HTTP status the answer carries).</summary>
        internal const int InternalError = 500;
    }
}
