namespace velsaVex.BLL
{
    /// <summary>Keys the offer lists pass the caller's login and workgroups under, as the session cookie names them.</summary>
    internal static class iQuoteConstants
    {
        internal static class SessionCookie
        {
            internal const string WorkgroupsGuids = "WorkgroupsGuids";
            internal const string Login = "Login";
        }
    }
}
