namespace velsaVex.Controllers
{
    /// <summary>
    /// Tokens that stand for special values in request URLs.
    /// </summary>
    public static class ConstStrings
    {
        /// <summary>
        /// A null value in a URL segment or query value.
        /// </summary>
        public const string NullString = "null";
    }
}
