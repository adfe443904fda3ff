namespace ArticleImport
{
    /// <summary>File names as the library stores them: the name of a delivered path without its folders.</summary>
    internal static class FileNames
    {
        internal static string GetFileName(string path) => path == null ? null : System.IO.Path.GetFileName(path);
    }
}
