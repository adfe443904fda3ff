using velsaVex.DAL;
using velsaVex.Enums;

namespace ArticleImport
{
    public partial class CustomerLogger
    {
        /// <summary>
        /// The folder of a file category in the library (LibPath\Pictures, LibPath\CadBlocks...):
        /// its name, or with fullPath its whole path.
        /// </summary>
        public static string GetFileCategoryName(FileCategory category, bool fullPath)
        {
            return fullPath ? System.IO.Path.Combine(IQuoteContext.LibPath, category.ToString()) : category.ToString();
        }
    }
}
