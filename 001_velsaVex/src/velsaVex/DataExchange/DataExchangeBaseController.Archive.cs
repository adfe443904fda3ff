using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        internal DataTable LoadDataTable(string path)
        {
            var x = ReadLines(path, Encoding.UTF8);
            DataTable table = new DataTable(System.IO.Path.GetFileNameWithoutExtension(path));
            try
            {
                var firstRow = x.First();
                var colNames = firstRow.Split('\t');

                foreach (var c in colNames)
                {
                    var column = table.Columns.Add(c.TrimEnd(' '));
                }
                var rowsList = x.Skip(1).ToList();
                for (int i = 0; i < rowsList.Count(); i++)
                {
                    try
                    {
                        var rowData = rowsList[i];
                        var splt = rowData.Split('\t').ToList();
                        // A record can span several physical lines. Keep appending the next line
                        // while fields are missing, or while the count is exact and the next line
                        // has no tab. The next line's first field joins the current last field
                        // with a space, and its other fields follow. With 3 columns, "a\tb" then
                        // "c\td" becomes "a", "b c", "d". Merged lines are consumed by advancing
                        // i.
                        while (i != rowsList.Count() - 1 && (splt.Count < table.Columns.Count ||
                                                         (splt.Count == table.Columns.Count &&
                                                          !rowsList[i + 1].Contains('\t'))))
                        {
                            i++;
                            var newRowData = rowsList[i];
                            var newSplt = newRowData.Split('\t').ToList();
                            splt[splt.Count - 1] = splt[splt.Count - 1] + " " + newSplt[0];
                            if (newSplt.Count > 1)
                            {
                                splt.AddRange(newSplt.Skip(1));
                            }
                        }
                        // DataRowCollection.Add throws when there are more values than columns.
                        // The inner catch then drops only this record, and loading continues with
                        // the next one.
                        table.Rows.Add(splt.ToArray());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
                // Any failure here, such as an empty file making First() throw or duplicate column
                // names, yields a table with no columns, named after the file. Callers get no
                // exception.
                table = new DataTable(System.IO.Path.GetFileNameWithoutExtension(path));
            }
            return table;
        }

        private void OnAsyncWriteCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // UserState must be a string, otherwise this cast throws.
            string download = (string)e.UserState;

            if (e.Cancelled)
            {
                System.Console.WriteLine("{0} : Download canceled.", download);
            }

            if (e.Error != null)
            {
                System.Console.WriteLine("{0} : Download failed: {1}",
                    download, e.Error.ToString());
            }
            else
            {
                System.Console.WriteLine("Download completed.");
            }
        }
    

		/// <summary>
		/// Funzione di archiviazione dei file nella cartella dei vecchi zip
		/// </summary>
        internal void ArchiveFiles(List<string> zipnames, string OldFileZipFolder)
        {
            try
            {
                var destinationDir = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(LibPath)), Resources.OldZipFileName, OldFileZipFolder);
                if (!Directory.Exists(Path.GetDirectoryName(destinationDir)))
                    Directory.CreateDirectory(Path.GetDirectoryName(destinationDir));
                if (zipnames.Count == 0)
                    return;
                var file_delete = ZipUtils.CreateZipFromPaths(destinationDir, zipnames);

            }
            catch (Exception x)
            {
                new DataExchangeWriteLog { ProcessName = Resources.DataExchangeLog_DELETE_ZIP_FILE, ErrorID = 4303, ErrorMessage = x.Message }.WriteLogEntry();
            }

        }

		/// <summary>
		/// Funzione di aggiornamento del codice Hash per il file passato per parametro.
		/// </summary>
        internal void RecordFileHash(string cfgpath, IQuoteContext context = null)
        {
            new FileInfo(cfgpath);
            string hashString = null;
            try
            {
                var mhash = new FileHashTable();
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(cfgpath))
                    {
                        hashString = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                    }
                }
                mhash.FileName = Path.GetFileName(cfgpath);
                var row = context.FileHashTable.FirstOrDefault(x => x.FileName.Equals(mhash.FileName, StringComparison.OrdinalIgnoreCase));
                mhash.FileHash = hashString;
                if (row != null)
                    row.FileHash = hashString;
                else
                    context.FileHashTable.Add(mhash);
                var res = context.SaveChanges();
            }
            catch (Exception x)
            {
                new DataExchangeWriteLog { ProcessName = Resources.FileHashTable, ErrorID = 4304, ErrorMessage = x.Message }.WriteLogEntry();
            }

        }

        internal IEnumerable<string> ReadLines(string path, Encoding encoding)
        {
            // Iteration is lazy. The file opens on the first MoveNext and closes when enumeration
            // ends or the enumerator is disposed.
            using (System.IO.StreamReader sr = new System.IO.StreamReader(path, encoding))
            {
                String line;
                while ((line = sr.ReadLine()) != null)
                {
                    yield return line;
                }
            }
        }
}
}
