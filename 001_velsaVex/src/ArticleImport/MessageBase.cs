namespace ArticleImport
{
    /// <summary>The hidden-string table (StringTable) under the name some importers use.</summary>
    public class MessageBase
    {
        public static string GetWord(int id)
        {
            return StringTable.GetParameterName(id);
        }
    }
}
