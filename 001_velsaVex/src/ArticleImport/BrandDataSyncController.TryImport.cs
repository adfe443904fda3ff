using System;
using System.Collections;
using System.Data.Entity;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Helper;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class BrandDataSyncController : DataExchangeBaseController
    {
        /// <summary>
        /// Loads an exchange file written by WriteXmlPartial or WriteXml into the database through the context:
        /// every record of every list is added, or its stored row overwritten when the id exists.
        /// The file is found by name (without extension) under LibPath, newest first. Returns
        /// false, after logging, when the file is missing or anything fails. Like UpdateDbCore, an
        /// import run completes the thread.
        /// </summary>
        internal bool TryImport(Guid? threadId, string fileName, string brand = "", bool fromImport = false, IQuoteContext db = null)
        {
            bool ownsContext = db == null;
            try
            {
                if (db == null)
                    db = new IQuoteContext(threadId);

                string path = new DirectoryInfo(IQuoteContext.LibPath)
                    .GetFiles(fileName + ".*", SearchOption.AllDirectories)
                    .OrderByDescending(f => f.LastWriteTimeUtc)
                    .Select(f => f.FullName)
                    .FirstOrDefault();
                if (path == null)
                    throw new FileNotFoundException(fileName);

                // Every entry of the archive is one exchange (a table each, or the whole exchange);
                // they are read back and joined.
                CurrentExchange = new velsaVex.DataExchange.DataExchange();
                string folder = Path.Combine(Path.GetTempPath(), "TryImport" + Guid.NewGuid().ToString("N"));
                var serializer = new JsonSerializer { PreserveReferencesHandling = PreserveReferencesHandling.Objects, NullValueHandling = NullValueHandling.Ignore };
                foreach (string entry in ZipUtils.ExtractAllNames(path, null, folder, true, false))
                {
                    using (var reader = new JsonTextReader(File.OpenText(entry)))
                        CurrentExchange.UnionWith(serializer.Deserialize<velsaVex.DataExchange.DataExchange>(reader));
                }
                Directory.Delete(folder, true);

                foreach (var field in typeof(velsaVex.DataExchange.DataExchange).GetFields())
                {
                    if (!field.FieldType.IsGenericType || field.FieldType.GetGenericTypeDefinition() != typeof(DataExchangeElement<>))
                        continue;
                    var lista = (IList)field.FieldType.GetField("Lista").GetValue(field.GetValue(CurrentExchange));
                    if (lista == null || lista.Count == 0)
                        continue;

                    DbSet set = db.Set(field.FieldType.GetGenericArguments()[0]);
                    foreach (TabellaBase item in lista)
                    {
                        var stored = set.Find(item.Id);
                        if (stored == null)
                            set.Add(item);
                        else
                            db.Entry(stored).CurrentValues.SetValues(item);
                    }
                }
                db.SaveChanges();
                CurrentExchange = null;

                if (fromImport)
                    ThreadManagerController.CompleteThread(threadId, null);
                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ProcessName = "TryImport " + fileName, ErrorID = 5763, ErrorMessage = ex.Message }.WriteLogEntry();
                if (threadId != null)
                    new DataExchangeWriteLog(threadId) { ProcessName = "TryImport " + fileName, ErrorID = 5763, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            finally
            {
                if (ownsContext)
                    db.Dispose();
            }
        }
    }
}
