/*
 * Loads an account exchange archive into this instance. The archive is extracted to the temp
 * folder. If exactly one extracted name matches the EndsWithToken predicate, the whole archive
 * goes to ReadXml instead. Otherwise five named JSON parts are each deserialized into a separate
 * DataExchange by LoadFromFile, one collection is copied from each, and the extracted files are
 * deleted. SaveToTempFile writes with the same serializer settings LoadFromFile reads with. Both
 * run Json.NET on a worker thread with a large stack and rethrow its error on the caller.
 */
using velsaVex.Helper;
using velsaVex.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace velsaVex.DataExchange
{
    public partial class DataExchange
    {
        /// <summary>
        /// Json.NET reference resolver that keeps an id-to-object map plus a text log of every
        /// resolve and add call.
        /// </summary>
        private class ReferenceLookup : IReferenceResolver
        {
            /// <summary>
            /// Ids map to objects, and lookups by object scan the values with reference equality.
            /// </summary>
            private readonly Dictionary<string, object> references = new Dictionary<string, object>();
            private readonly List<string> referenceLog = new List<string>();


            public ReferenceLookup() { }

            /// <summary>
            /// Returns null when the id is unknown, and the log records whether it was found.
            /// </summary>
            public object ResolveReference(object context, string reference)
            {
                bool found = references.TryGetValue(reference, out var val);
                referenceLog.Add($"ResolveReference: ${reference}" + (val != null ? $" - found {val?.GetType().Name}" : $" - not found"));
                return val;
            }

            /// <summary>
            /// Reuses the id already given to this exact object, otherwise stores it under the next
            /// number: with two entries stored, a new object gets "3".
            /// </summary>
            public string GetReference(object context, object value)
            {
                foreach (var kvp in references)
                    if (kvp.Value == value)
                        return kvp.Key;

                var newRef = (references.Count + 1).ToString();
                references[newRef] = value;
                return newRef;
            }

            /// <summary>
            /// A linear scan over the stored objects, true only for the same instance.
            /// </summary>
            public bool IsReferenced(object context, object value)
            {
                foreach (var v in references.Values)
                    if (v == value)
                        return true;
                return false;
            }

            /// <summary>
            /// Adding an id that already exists replaces its object.
            /// </summary>
            public void AddReference(object context, string reference, object value)
            {
                referenceLog.Add($"- AddReference: ${reference} - ${value?.GetType().Name}");
                references[reference] = value;
            }

            /// <summary>
            /// Keeps only log lines containing "$type=" followed by the pattern and a dot.
            /// </summary>
            public List<string> FindLogEntries(string pattern)
            {
                return referenceLog.Where(l => l.Contains("$type=" + pattern + ".")).ToList();
            }
        }

        /// <summary>
        /// Password is used for extraction, and protetto and password are passed on to ReadXml
        /// unchanged.
        /// </summary>
        public void ReadAccountFile(string fileName, bool protetto=false, string password="")
        {
            var tempPath = System.IO.Path.GetTempPath();
            var fs = ZipUtils.ExtractAllNames(fileName, password, tempPath, true, true);
            // A null list skips ReadXml and falls to the split path, where every step checks for
            // null and does nothing.
            if (fs != null && fs.Count(DelegateCache.Instance.EndsWithToken) == 1)
                this.ReadXml(fileName, protetto, password);
            else
            {
                // separo in tanti file tutto quello che c'è nell'archivio
                LoadMatchingFile(fs, "iQDataEx_ClienteFornitore", pu => CopyAnagrafica(pu));
                // Each part is looked up independently in the same list, so a missing part leaves
                // its collection untouched. Because LoadFromFile throws on failure, one bad part
                // stops the parts after it and the cleanup below.
                LoadMatchingFile(fs, "iQDataEx_AnagraficaBanca", pu => CopyAnagraficaBanca(pu));
                LoadMatchingFile(fs, "iQDataEx_AnagraficaContatto", pu => CopyAnagraficaContatto(pu));
                LoadMatchingFile(fs, "iQDataEx_AnagraficaIndirizzo", pu => CopyAnagraficaIndirizzo(pu));
                LoadMatchingFile(fs, "iQDataEx_Country", pu => CopyCountry(pu));

                // cancello i file temporanei
                if (fs != null)  foreach (var f in fs)
                    {
                        try
                        {
                            // A file that cannot be deleted is left in place and the loop goes on.
                            System.IO.File.Delete(f);
                        }
                        catch
                        {

                        }
                    }

            }
        }

        /// <summary>
        /// Finds the first extracted path containing the name fragment, loads it and hands the
        /// result to the copy action.
        /// </summary>
        private void LoadMatchingFile(List<string> fs, string name, Action<DataExchange> action)
        {      
            if (fs == null)
                return;
            // Case-sensitive substring match anywhere in the path: a path ending in
            // x_iQDataEx_Country_1 matches "iQDataEx_Country".
            string file = fs.FirstOrDefault(u=> u.IndexOf(name) > -1);
            if (string.IsNullOrEmpty(file))
                return;

            DataExchange data = this.LoadFromFile(file);
            if (data == null)
                return;
            action(data);            
        }

        private string SaveToTempFile(DataExchange data, string name, string folder)
        {
            // The target is temp path, then folder, then name; the folder is created when missing.
            var fileName = Path.Combine(Path.GetTempPath(), folder, name);
            if (!Directory.Exists(Path.GetDirectoryName(fileName)))
            {
                var d = Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            }
            // CreateText overwrites any existing file of that name.
            var writer = File.CreateText(fileName);
            try
            {
                // Objects settings write $id and $ref markers so a shared object is written once,
                // nulls are omitted, and these match LoadFromFile so the markers resolve on load.
                var serializer = new JsonSerializer()
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                    NullValueHandling = NullValueHandling.Ignore,
                };

                Exception serializeError = null;
                // A 10,000,000-byte stack lets the recursive serializer walk deep object graphs,
                // and the error is captured because an exception on this thread would not reach
                // the caller.
                var thread = new Thread(() => {
                    // qui serializzo
                    try
                    {
                        serializer.Serialize(writer, data);
                    }
                    catch (Exception writeError)
                    {
                        serializeError = writeError;
                    }
                }, maxStackSize: 10000000);
                thread.Start(); 
                thread.Join();
                // ExceptionDispatchInfo rethrows the worker's exception with its original stack
                // trace.
                if (serializeError != null)
                    ExceptionDispatchInfo.Capture(serializeError).Throw();
            }
            finally
            {
                // Disposing the writer flushes the JSON to disk before the path is returned.
                if (writer != null)
                    writer.Dispose();
            }

            return fileName;
        }


        /// <summary>
        /// Deserializes one file into a new DataExchange. Every failure is logged and then thrown,
        /// so the result is never null.
        /// </summary>
        private DataExchange LoadFromFile(string file)
        {
            // The short name only labels log entries and messages, with a resource string standing
            // in when the path is empty.
            string shortName = string.IsNullOrEmpty(file) ? ResourceStrings.StringTable.GetParameterName(985264) : Path.GetFileName(file);
            if (string.IsNullOrEmpty(file))
            {
                var e = new Exception(string.Format(iQuoteResources.Lang.messageErrorDesearialiximngExchangeFile, shortName));
                new DataExchangeWriteLog()
                {
                    ProcessName = iQuoteResources.Lang.messageExchangeTrace + shortName,
                    ErrorMessage = e.ToString()
                }.WriteLogEntry();
                throw e;
            }
            DataExchange ret = null;
            StreamReader reader = null;
            Exception ex1 = null;
            try
            {
                // Opening the file can throw, for example when it is missing, and the outer catch
                // handles that.
                reader = new StreamReader(file);
                try
                {
                    // MaxDepth null lifts the nesting limit, which is paired with the large thread
                    // stack below.
                    var serializer = new JsonSerializer()
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                        PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                        NullValueHandling = NullValueHandling.Ignore,
                        MaxDepth = null // disables nesting depth limit
                    };

                    // The worker stores its result and error in captured locals that the caller
                    // reads after Join.
                    var thread2 = new Thread(() =>
                    {
                        try
                        {
                            using (var jsonReader = new JsonTextReader(reader))
                            {
                                ret = serializer.Deserialize<DataExchange>(jsonReader);
                            }
                        }
                        catch (Exception readError)
                        {
                            ex1 = readError;
                        }
                    }, maxStackSize:10000000);

                    thread2.Start();
                    // Join must finish before the finally disposes the reader the worker is still
                    // using.
                    thread2.Join();
                }
                finally
                {
                    if (reader != null)
                        reader.Dispose();
                }
            }
            catch (Exception ex)
            {
                // An error from the worker takes precedence over one raised while opening or
                // disposing.
                ex1 = ex1 ?? ex;
            }

            // The wrapped exception keeps the original as InnerException and adds its message to
            // the formatted text.
            if (ex1 != null)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = iQuoteResources.Lang.messageExchangeTrace + shortName,
                    ErrorMessage = ex1.ToString()
                }.WriteLogEntry();
                throw new Exception(string.Format(iQuoteResources.Lang.messageErrorDesearialiximngExchangeFile, shortName, ex1.Message), ex1);
            }
            // A file that parses to nothing, such as a literal null, is treated as a
            // deserialization failure.
            if (ret == null)
            {
                var e = new Exception(string.Format(iQuoteResources.Lang.messageErrorDesearialiximngExchangeFile, shortName));
                new DataExchangeWriteLog()
                {
                    ProcessName = iQuoteResources.Lang.messageExchangeTrace + shortName,
                    ErrorMessage = e.ToString()
                }.WriteLogEntry();
                throw e;
            }


            return ret;
        }

        /// <summary>
        /// Assigns the loaded instance's collection by reference, replacing what this instance
        /// held; the other Copy methods do the same for their property.
        /// </summary>
        private void CopyAnagrafica(DataExchange data)
        {
            this.Anagrafica = data.Anagrafica;
        }

        private void CopyAnagraficaBanca(DataExchange data)
        {
            this.AnagraficaBanca = data.AnagraficaBanca;
        }
        private void CopyAnagraficaContatto(DataExchange data)
        {
            this.AnagraficaContatto = data.AnagraficaContatto;
        }

        private void CopyAnagraficaIndirizzo(DataExchange data)
        {
            this.AnagraficaIndirizzo = data.AnagraficaIndirizzo;
        }


        private void CopyCountry(DataExchange data)
        {
            this.Country = data.Country;
        }

        [Serializable]
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// Shared instance whose methods serve as predicates and selectors for LINQ calls.
            /// </summary>
            public static readonly DelegateCache Instance = new DelegateCache();

            public DelegateCache() { }

            internal bool IsOfferLineMissing(OffertaRiga line)
            {
                return line == null;
            }

            /// <summary>
            /// True only when the name equals the resource string and the value is a JSON array;
            /// IsNamedArrayValue applies the same test.
            /// </summary>
            internal bool IsNamedArrayProperty(JProperty property)
            {
                if (property.Name == ResourceStrings.StringTable.GetParameterName(1228020))
                    return property.Value.Type == JTokenType.Array;
                return false;
            }

            internal bool IsNamedArrayValue(JProperty property)
            {
                if (property.Name == ResourceStrings.StringTable.GetParameterName(1228020))
                    return property.Value.Type == JTokenType.Array;
                return false;
            }

            /// <summary>
            /// Uses culture-sensitive StartsWith, and each marker method looks up its resource
            /// string on every call.
            /// </summary>
            internal bool StartsWithMarker(string text)
            {
                return text.StartsWith(ResourceStrings.StringTable.GetParameterName(1228031));
            }

            /// <summary>
            /// GetKey and GetValue project the two halves of a long-to-Guid pair.
            /// </summary>
            internal long GetKey(KeyValuePair<long, Guid> pair)
            {
                return pair.Key;
            }

            internal Guid GetValue(KeyValuePair<long, Guid> pair)
            {
                return pair.Value;
            }

            internal long GetGroupKey(IGrouping<long, Guid> group)
            {
                return group.Key;
            }

            /// <summary>
            /// LINQ groups are never empty, so First always has an element here.
            /// </summary>
            internal Guid GetFirstValue(IGrouping<long, Guid> group)
            {
                return group.First();
            }

            /// <summary>
            /// Ordinal, case-insensitive comparison, unlike the marker methods, and a null text
            /// throws in all of them.
            /// </summary>
            internal bool EndsWithIgnoreCase(string text)
            {
                return text.EndsWith(ResourceStrings.StringTable.GetParameterName(926566), StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// The ContainsMarker methods differ only in the resource number and use case-sensitive
            /// ordinal Contains.
            /// </summary>
            internal bool ContainsMarkerA(string text)
            {
                return text.Contains(ResourceStrings.StringTable.GetParameterName(1228056));
            }

            internal bool ContainsMarkerB(string text)
            {
                return text.Contains(ResourceStrings.StringTable.GetParameterName(1228079));
            }

            internal bool ContainsMarkerC(string text)
            {
                return text.Contains(ResourceStrings.StringTable.GetParameterName(1228114));
            }

            internal bool ContainsMarkerD(string text)
            {
                return text.Contains(ResourceStrings.StringTable.GetParameterName(1228151));
            }

            internal bool ContainsMarkerE(string text)
            {
                return text.Contains(ResourceStrings.StringTable.GetParameterName(1228188));
            }

            internal bool ContainsMarkerF(string text)
            {
                return text.Contains(ResourceStrings.StringTable.GetParameterName(1228241));
            }
        }

    }
}
