using velsaVex.DAL;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleDescriptionImporter
    {
        /// <summary>The article code of a price list row (ImportPriceLists).</summary>
        private sealed class RowContext
        {
            public string ArticleCode;

            internal bool IsMatchingArticle(Articolo article) => article.Codice == ArticleCode;
        }

        /// <summary>The descriptions of a row are given in the default language (IQuoteContext.LangDefault).</summary>
        private bool IsShortDescriptionMatch(Lingua lingua) => lingua.DescrizioneBreve == IQuoteContext.LangDefault?.DescrizioneBreve;
    }
}
