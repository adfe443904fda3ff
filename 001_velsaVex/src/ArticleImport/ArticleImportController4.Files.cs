using System.Data;
using System.IO;

namespace ArticleImport
{
    /// <summary>The file lookups of the asset copy (CopyGroupedAssets, CopyAssetsFromColumn).</summary>
    internal partial class ArticleImportController4
    {
        /// <summary>Rows that name a file in the group's column.</summary>
        private sealed class ColumnValueMatcher
        {
            public string ColumnName;

            internal bool MatchesColumnValue(DataRow row) => !string.IsNullOrEmpty(row.Field<string>(ColumnName));
        }

        /// <summary>
        /// An uploaded file for a listed name: any file whose name contains it, or, for the
        /// language groups of fileGroups, one whose name also ends with the group's key.
        /// </summary>
        private sealed class CandidateFile
        {
            public string FileName;

            internal bool ContainsFileName(string file) => FileName != null && Path.GetFileName(file).Contains(FileName);

            private bool WithSuffix(string file, int key) =>
                ContainsFileName(file) && Path.GetFileNameWithoutExtension(file).EndsWith(StringTable.GetParameterName(key));

            internal bool ContainsFileNameAndSuffixA(string file) => WithSuffix(file, 1038656);
            internal bool ContainsFileNameAndSuffixB(string file) => WithSuffix(file, 1038665);
            internal bool ContainsFileNameAndSuffixC(string file) => WithSuffix(file, 1038674);
            internal bool ContainsFileNameAndSuffixD(string file) => WithSuffix(file, 1038683);
            internal bool ContainsFileNameAndSuffixE(string file) => WithSuffix(file, 1038692);
            internal bool ContainsFileNameAndSuffixF(string file) => WithSuffix(file, 1038701);
            internal bool ContainsFileNameAndSuffixG(string file) => WithSuffix(file, 1038712);
            internal bool ContainsFileNameAndSuffixH(string file) => WithSuffix(file, 1038723);
        }

        private sealed class NameContainsMatcher
        {
            public string Text;

            internal bool ContainsName(string file) => Path.GetFileName(file).Contains(Text);
        }
    }
}
