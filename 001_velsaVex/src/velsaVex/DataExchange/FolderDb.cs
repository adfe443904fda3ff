using System.Data;
using System.IO;
using System.Linq;

namespace velsaVex.DataExchange
{
    internal static class FolderDb
    {
        /// <summary>
        /// The library's folder table: a tab-separated file (first line the column names, e.g. Folder and
        /// LINGUA_ID) at the given path under the library folder.
        /// </summary>
        internal static DataTable GetFolderDb(this string tableFile, string libPath)
        {
            string[] lines = File.ReadAllLines(Path.Combine(libPath, tableFile ?? ""));
            var table = new DataTable(Path.GetFileNameWithoutExtension(tableFile));
            foreach (string column in lines.First().Split('\t'))
                table.Columns.Add(column.Trim());
            foreach (string line in lines.Skip(1).Where(l => l.Length > 0))
                table.Rows.Add(line.Split('\t').Take(table.Columns.Count).ToArray<object>());
            return table;
        }
    }
}
