/*
 * Holds resumable migration state: a target version, article and navigation completion flags, and
 * the price lists already finished.
 */
using System.Collections.Generic;

namespace ArticleImport
{
    internal class MigrationProgress
    {
        public int TargetVersion { get; set; }

        public bool ArticlesDone { get; set; }

        public bool NavigationDone { get; set; }

        public List<string> PriceListsDone { get; set; } = new List<string>();
    }
}
