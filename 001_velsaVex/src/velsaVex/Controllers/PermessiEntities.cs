namespace velsaVex.Controllers
{
    /// <summary>Codes of the permissions the controllers check (Permesso.Codice).</summary>
    internal static class PermessiEntities
    {
        /// <summary>The role sees the tenant's customers besides its workgroup's.</summary>
        internal const string TP101 = "TP101";
    }
}
