using System;
using velsaVex.DAL;

namespace velsaVex.Enums
{
    public static class FileCategoryExtensions
    {
        /// <summary>
        /// The file name relative to the category's folder of the library, as FileInformations
        /// takes it: a full path under LibPath\category loses that folder, and leading separators
        /// go, so Path.Combine keeps the library folder. "C:\Lib\Pictures\A\b.jpg" gives "A\b.jpg".
        /// </summary>
        public static string TrimTenantPath(this FileCategory category, string path)
        {
            if (path == null)
                return null;
            if (!string.IsNullOrEmpty(IQuoteContext.LibPath))
            {
                string root = System.IO.Path.Combine(IQuoteContext.LibPath, category.ToString());
                if (path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    path = path.Substring(root.Length);
            }
            return path.TrimStart('\\', '/');
        }
    }
}
