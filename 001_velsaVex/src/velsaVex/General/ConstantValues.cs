namespace iQuoteCommon
{
    /// <summary>Values shared with the desktop programs; the code never shows them, so each holds its own name.</summary>
    public static class ConstantValues
    {
        /// <summary>The password a caller sends for a brand file that the exchange protects by itself.</summary>
        public const string INTERNALPASSWORD = "INTERNALPASSWORD";
    }
}
