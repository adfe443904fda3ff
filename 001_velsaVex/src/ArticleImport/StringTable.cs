// The table of the program's own hidden strings is not part of these sources. This class stands
// in for it: every id is answered with its own decimal text, a neutral token, so that names stay
// distinct and a value set under one id is read back under the same id. Nothing is decoded.
namespace ArticleImport
{
    using System.Globalization;

    public class StringTable
    {
        public static string GetParameterName(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}

namespace ResourceStrings
{
    /// <summary>The same table under the name the other callers use.</summary>
    public class StringTable : ArticleImport.StringTable
    {
    }
}
