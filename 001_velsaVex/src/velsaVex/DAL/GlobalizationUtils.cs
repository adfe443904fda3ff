namespace velsaVex.DAL
{
    /// <summary>Texts of the back office by key, from the velsaVex resources; the key itself when there is none.</summary>
    public static class GlobalizationUtils
    {
        public static string GetString(string chiave)
        {
            return global::Resources.velsaVexResource.ResourceManager.GetString(chiave) ?? chiave;
        }
    }

    /// <summary>The same texts under the name the brand export reads them.</summary>
    public static class UnitOfWork
    {
        public static string GetLocalizationString(string chiave) => GlobalizationUtils.GetString(chiave);
    }
}
