namespace velsaVex.BLL
{
    /// <summary>Texts of the support tickets.</summary>
    internal static class SupportCenter
    {
        /// <summary>Text of a phone call message: {0} the new time, {1} its start, {2} its end.</summary>
        internal const string PhoneCall = "PhoneCall";
    }
}
