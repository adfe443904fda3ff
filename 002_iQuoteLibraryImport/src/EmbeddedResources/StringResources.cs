namespace EmbeddedResources
{
    /// <summary>
    /// The tool's hidden strings come from the same table as the rest of the program, so each id
    /// reads back as that table gives it.
    /// </summary>
    public class StringResources
    {
        public static string GetString(int id)
        {
            return ArticleImport.StringTable.GetParameterName(id);
        }
    }
}
