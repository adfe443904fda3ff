namespace velsaVex.Controllers
{
    /// <summary>The hidden-strings table (ArticleImport.StringTable) under the name the licence serials use.</summary>
    internal class Translator : ArticleImport.StringTable
    {
        internal static string GetString(int id)
        {
            return GetParameterName(id);
        }
    }
}
