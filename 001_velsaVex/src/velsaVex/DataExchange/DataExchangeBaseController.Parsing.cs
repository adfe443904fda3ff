using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Names under which the brand importers call conversions and file routines of this class.
    /// </summary>
    public partial class DataExchangeBaseController
    {
        internal double ParsePrice(string value) => ParseDouble(value);
        internal double ParseWeight(string value) => ParseDouble(value);
        internal double ToDouble(string value, string field = null) => ParseDouble(value);
        internal byte ParseQuantity(string value) => ParseByte(value);

        internal bool LoadLingue(DAL.IQuoteContext db) => TryImportLanguages(db);

        /// <summary>Name under which RunBrandExchange keeps the dated backup of the files it read.</summary>
        internal void WriteZipXmlFile(List<string> files, string name) => CreaFileZipStorico(files, name);

        /// <summary>
        /// Removes from the library the files of a group that the exchange neither delivered nor
        /// failed to deliver: what is left of the library list after one group is copied.
        /// </summary>
        internal void CleanUpExchangeFiles(List<string> libraryFiles, List<string> failedFiles, List<string> deliveredFiles, Guid? threadId)
        {
            if (libraryFiles == null)
                return;
            var kept = new HashSet<string>((failedFiles ?? new List<string>()).Concat(deliveredFiles ?? new List<string>()).Select(Path.GetFileName), StringComparer.OrdinalIgnoreCase);
            foreach (string file in libraryFiles.Where(f => !kept.Contains(Path.GetFileName(f))))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    new DataExchangeWriteLog(threadId, null, true) { ProcessName = nameof(CleanUpExchangeFiles), ErrorMessage = ex.Message }.WriteLogEntry();
                }
            }
        }
    }

    internal static class DictionaryExtensions
    {
        /// <summary>The value under key, or the default of its type when the key is absent.</summary>
        internal static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) =>
            dictionary.TryGetValue(key, out TValue value) ? value : default(TValue);
    }
}
