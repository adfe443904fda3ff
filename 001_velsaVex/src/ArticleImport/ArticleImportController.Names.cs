namespace ArticleImport
{
    internal partial class ArticleImportController
    {
        /// <summary>Process names of the navigation import's log. No file holds their texts, so each is its own name.</summary>
        private static class C
        {
            internal const string ImportDoubleSeries = "ImportDoubleSeries";
        }
    }
}
