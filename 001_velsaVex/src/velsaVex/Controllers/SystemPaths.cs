namespace velsaVex.Controllers
{
    /// <summary>
    /// Folders of the library, relative to the folder of a file category.
    /// </summary>
    public static class SystemPaths
    {
        /// <summary>
        /// Files uploaded for an article, by brand (and language for technical sheets).
        /// </summary>
        public const string UploadFolder = "Upload";

        /// <summary>
        /// Media files of an article.
        /// </summary>
        public const string MediaPath = "Media";
    }
}
