/*
 * Nested helper classes that hold state and the callbacks built on it, used elsewhere in
 * DataExchange when it turns a DataExchange to and from JSON and filters names and JSON items. The
 * writer classes serialize a DataExchange into a StreamWriter. The reader classes and
 * ExchangeState deserialize one and store any exception in a field instead of throwing it, so the
 * caller reads Result and the error field afterwards. Each class's fields must be set before its
 * method runs, because the methods read them without checks.
 */
using DevExpress.XtraReports.UI;
using iQuoteResources;
using iQuoteSQLiteManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using static System.Net.Mime.MediaTypeNames;
using EventLog = System.Diagnostics.EventLog;
using ErrorEventArgs = Newtonsoft.Json.Serialization.ErrorEventArgs;

namespace velsaVex.DataExchange;
public partial class DataExchange
{
    private sealed partial class DelegateCache
    {
        /// <summary>
        /// Each check below compares against a string looked up by number; a null name throws
        /// before any lookup.
        /// </summary>
        internal bool ContainsTokenOne(string name)
        {
            return name.Contains(ArticleImport.StringTable.GetParameterName(1232455));
        }
        internal bool ContainsTokenTwo(string name)
        {
            return name.Contains(ArticleImport.StringTable.GetParameterName(1232478));
        }
        internal bool ContainsTokenThree(string name)
        {
            return name.Contains(ArticleImport.StringTable.GetParameterName(1232507));
        }
        internal bool ContainsTokenFour(string name)
        {
            return name.Contains(ArticleImport.StringTable.GetParameterName(1232562));
        }
        /// <summary>
        /// Unlike the ordinal, case-sensitive Contains checks above, this suffix test ignores case.
        /// </summary>
        internal bool EndsWithToken(string name)
        {
            return name.EndsWith(ArticleImport.StringTable.GetParameterName(926566), StringComparison.OrdinalIgnoreCase);
        }
    }
    private sealed class WriteClosure
    {
        public DataExchange Target;
        public StreamWriter Writer;
        public JsonSerializer Serializer;
        internal void WriteObject()
        {
            // Disposing the JsonTextWriter also closes Writer by default, so Writer cannot be used
            // after this call.
            using (JsonTextWriter jsonWriter = new(Writer))
            {
                Serializer.Serialize(jsonWriter, Target);
            }
        }
    }
    private sealed class ReadClosure
    {
        public Exception Error;
        public StreamReader Reader;
        public DataExchange Result;
        public JsonSerializer Serializer;
        /// <summary>
        /// Callers must check Error after this call. On failure Result keeps whatever value it had
        /// before.
        /// </summary>
        internal void ReadObject()
        {
            try
            {
                using (JsonTextReader jsonReader = new(Reader))
                {
                    Result = Serializer.Deserialize<DataExchange>(jsonReader);
                }
            }
 catch(Exception ex)
            {
                Error = ex;
            }
        }
    }
    private sealed class ExchangeState
    {
        public ReferenceLookup ReferenceResolver;
        public JObject Document;
        public List<string> Errors;
        public string Json;
        public JsonSerializerSettings Settings;
        public DataExchange Result;
        public Exception LoadError;
        internal IReferenceResolver GetReferenceResolver()
        {
            return ReferenceResolver;
        }
        /// <summary>
        /// Marking the error handled makes the serializer skip the bad member and go on, so one
        /// pass gathers every failure into Errors. Document and Errors must already be set.
        /// </summary>
        internal void OnError(object sender, ErrorEventArgs args)
        {
            ErrorContext errorContext = args.ErrorContext;
            // The JSON path of the failure is used to build reference details from the parsed
            // Document for the message.
            string referenceMessage = DataExchange.BuildReferenceErrorMessage(Document, errorContext.Path);
            Errors.Add(string.Format(ArticleImport.StringTable.GetParameterName(1232603), errorContext.Path, errorContext.Member, referenceMessage, errorContext.Error.GetType().Name, errorContext.Error.Message));
            errorContext.Handled = true;
        }
        internal void Deserialize()
        {
            try
            {
                JsonTextReader jsonReader = new(new StringReader(Json));
                try
                {
                    JsonSerializer serializer = JsonSerializer.Create(Settings);
                    // A null MaxDepth removes the nesting limit, so deeply nested documents are
                    // not rejected for depth alone.
                    serializer.MaxDepth = null;
                    Result = serializer.Deserialize<DataExchange>(jsonReader);
                }
                finally
                {
                    if (jsonReader != null)
                    {
                        ((IDisposable)jsonReader).Dispose();
                    }
                }
            }
 catch(Exception ex)
            {
                // The error is kept for the caller, and Result stays as it was.
                LoadError = ex;
            }
        }
    }
    private sealed class ValueMatcher
    {
        public string ExpectedValue;
        /// <summary>
        /// A missing property or a null value both count as null, so an item without the property
        /// matches only when ExpectedValue is null.
        /// </summary>
        internal bool HasPropertyValue(JObject item)
        {
            JProperty property = item.Property(ArticleImport.StringTable.GetParameterName(978585));
            string value;
            if (property == null)
            {
                value = null;
            }
 else
            {
                value = property.Value?.ToString();
            }

            return value == ExpectedValue;
        }
    }
    private sealed class LookupContext
    {
        public string ExpectedValue;
        public ReferenceLookup ReferenceResolver;
        /// <summary>
        /// ToString gives the text of the value: a property holding the number 5 matches an
        /// ExpectedValue of "5".
        /// </summary>
        internal bool MatchesValue(JObject item)
        {
            JProperty property = item.Property(ArticleImport.StringTable.GetParameterName(978585));
            string value;
            if (property == null)
            {
                return null == ExpectedValue;
            }

            JToken token = property.Value;
            if (token == null)
            {
                value = null;
            }
 else
            {
                value = token.ToString();
            }

            return value == ExpectedValue;
        }
        /// <summary>
        /// The reference and its log entries, joined with a separator, are placed between fixed
        /// strings from the string table.
        /// </summary>
        internal string FormatReference(string reference)
        {
            return ArticleImport.StringTable.GetParameterName(1232680) + reference + ArticleImport.StringTable.GetParameterName(979324) + string.Join(ArticleImport.StringTable.GetParameterName(979333), ReferenceResolver.FindLogEntries(reference)) + ArticleImport.StringTable.GetParameterName(928461);
        }
    }
    private sealed class FileNameFilter
    {
        public string Fragment;
        internal bool ContainsFragment(string name)
        {
            // Ordinal, case-sensitive match. Fragment must be set, and a null name throws.
            return name.Contains(Fragment);
        }
    }
    private sealed class JsonWriteWorker
    {
        public DataExchange Source;
        public StreamWriter Writer;
        public JsonSerializer Serializer;
        /// <summary>
        /// Works like WriteClosure.WriteObject and closes Writer the same way.
        /// </summary>
        internal void WriteObject()
        {
            using (JsonTextWriter jsonWriter = new(Writer))
            {
                Serializer.Serialize(jsonWriter, Source);
            }
        }
    }
    private sealed class JsonReadWorker
    {
        public DataExchange Result;
        public Exception Error;
        public StreamReader Reader;
        public JsonSerializer Serializer;
        /// <summary>
        /// Works like ReadClosure.ReadObject: the exception goes to Error, and Reader is closed
        /// along with the JSON reader.
        /// </summary>
        internal void ReadObject()
        {
            try
            {
                using (JsonTextReader jsonReader = new(Reader))
                {
                    Result = Serializer.Deserialize<DataExchange>(jsonReader);
                }
            }
 catch(Exception ex)
            {
                Error = ex;
            }
        }
    }
}
