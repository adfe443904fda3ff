namespace velsaVex.Controllers
{
    /// <summary>Keys under which the web session holds what the login returned.</summary>
    internal static class TabelleRitornate
    {
        /// <summary>Session key of the user's workgroup name.</summary>
        internal const string strWorkgroup = "strWorkgroup";
    }
}
