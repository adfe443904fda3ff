/*
 * Builds, per brand, a text manifest of library files with one "relative path|MD5|size" line each,
 * and packs it into zip archives under DAL.IQuoteContext.LibPath. Two route wrappers log the brand
 * and call the four-argument GeneraFileListaFiles with a shared context: one for a single brand
 * and one for every child brand of a named parent. That worker gathers candidate paths from the
 * LIBRARY, LIBRARY_EXTERNAL and APPDATA trees, filters them by folder name, and hashes each one.
 * GeneraFileListaConnections does the same for CLM_CONNECTIONS folders. Errors are logged through
 * DataExchangeWriteLog and not returned to the caller.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using System.Web.SessionState;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Formatting = Newtonsoft.Json.Formatting;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {

        /// <summary>
        /// Runs the manifest build for every brand whose Parent has the given description, compared
        /// ignoring case. One context is created here and passed to each call, so the worker never
        /// disposes it. A failure on one brand is logged and the loop moves to the next, while a
        /// failure in the query itself is caught by the outer handler. Before each build, the brand
        /// name is written as a log entry.
        /// </summary>
        [HttpGet]
        [Route("api/DataExchange/GeneraFileListaFilesParent/{Nome_Brand}")]
        public void GeneraFileListaFilesParent(string Nome_Brand)
        {
            try
            {
                DAL.IQuoteContext db = new DAL.IQuoteContext();
                List<Brand> brands = db.Brands.Include(a => a.Parent).Where(a=>a.Parent != null && a.Parent.Descrizione.Equals(Nome_Brand,StringComparison.OrdinalIgnoreCase)).ToList();

                foreach(var b in brands)
                {
                    try
                    {
                        var log = new DataExchangeWriteLog()
                        {
                            ProcessName = "GeneraFilesLista",
                            RowNumber = -1,
                            ErrorMessage = b.Descrizione
                        };

                        log.WriteLogEntry();

                        GeneraFileListaFiles(b.Descrizione, false, null, db);
                    }
                    catch(Exception e1)
                    {
                        var log = new DataExchangeWriteLog()
                        {
                            ProcessName = "GeneraFilesLista",
                            RowNumber = -1,
                            ErrorMessage = e1.Message
                        };

                        log.WriteLogEntry();
                    }
                }
            }
            catch (Exception e)
            {
                var log = new DataExchangeWriteLog()
                {
                    ProcessName = "GeneraFilesLista",
                    RowNumber = -1,
                    ErrorMessage = e.Message
                };

                log.WriteLogEntry();
            }
        }

        /// <summary>
        /// Single-brand entry point. It opens one context, logs the brand name, and delegates with
        /// Locale false and no progress thread, so the worker builds both zips. The context created
        /// here is never disposed.
        /// </summary>
        [HttpGet]
        [Route("api/DataExchange/GeneraFileListaFiles/{Nome_Brand}")]
        public void GeneraFileListaFiles(string Nome_Brand)
        {
            try
            {
                DAL.IQuoteContext db = new DAL.IQuoteContext();

                try
                {
                    var log = new DataExchangeWriteLog()
                    {
                        ProcessName = "GeneraFilesLista",
                        RowNumber = -1,
                        ErrorMessage = Nome_Brand
                    };

                    log.WriteLogEntry();

                    GeneraFileListaFiles(Nome_Brand, false, null, db);
                }
                catch (Exception e1)
                {
                    var log = new DataExchangeWriteLog()
                    {
                        ProcessName = "GeneraFilesLista",
                        RowNumber = -1,
                        ErrorMessage = e1.Message
                    };

                    log.WriteLogEntry();
                }
            }
            catch (Exception e)
            {
                var log = new DataExchangeWriteLog()
                {
                    ProcessName = "GeneraFilesLista",
                    RowNumber = -1,
                    ErrorMessage = e.Message
                };

                log.WriteLogEntry();
            }
        }

        /// <summary>
        /// Does the work for one brand. When db is null it creates its own context and disposes it
        /// at the end. A context supplied by the caller stays open. When ThreadId is set, progress
        /// is reported through ThreadManagerController over the 75–100 main range. When Locale is
        /// true, only the list file is written and no zips are made.
        /// </summary>
        [HttpGet]
        [Route("api/DataExchange/GeneraFileListaFiles/{Nome_Brand}/{Locale}")]
        public void GeneraFileListaFiles(string Nome_Brand,bool Locale=false,Guid? ThreadId = null,DAL.IQuoteContext db = null)
        {
            bool nestedContext = false;
            if (db == null)
            {
                nestedContext = true;
                db = new DAL.IQuoteContext();
            }

            try
            {
                // An unknown brand makes the method return without writing anything or logging.
                Brand brand = db.Brands.Include(a => a.Parent).Where(a => a.Descrizione.Equals(Nome_Brand)).FirstOrDefault();
                if (brand == null)
                    return;

                string FileLista = "";
                string FileZip = "";
                string FileZipP = "";

                // NomeBrandPadre is a class member and not a local, so this call overwrites any
                // value left by an earlier call on the same controller.
                if (brand.Parent == null)
                    NomeBrandPadre = "";
                else
                    NomeBrandPadre = brand.Parent.Descrizione;

                if (!Locale)
                {
                    // The names are appended straight onto LibPath, so they land inside that
                    // folder only if LibPath ends with a separator. For example, brand B1 with no
                    // parent gives LISTA_B1.txt, dbiqbrand_B1.zip and P_dbiqbrand_B1.zip. If B1
                    // has parent B0, the names become LISTA_B0_B1.txt and so on.
                    if (NomeBrandPadre.Equals(""))
                    {
                        FileLista = string.Format("{0}LISTA_{1}.txt", DAL.IQuoteContext.LibPath, Nome_Brand);
                        FileZip = string.Format("{0}dbiqbrand_{1}.zip", DAL.IQuoteContext.LibPath, Nome_Brand);
                        FileZipP = string.Format("{0}P_dbiqbrand_{1}.zip", DAL.IQuoteContext.LibPath, Nome_Brand);
                    }
                    else
                    {
                        FileLista = string.Format("{0}LISTA_{1}_{2}.txt", DAL.IQuoteContext.LibPath, NomeBrandPadre, Nome_Brand);
                        FileZip = string.Format("{0}dbiqbrand_{1}_{2}.zip", DAL.IQuoteContext.LibPath, NomeBrandPadre, Nome_Brand);
                        FileZipP = string.Format("{0}P_dbiqbrand_{1}_{2}.zip", DAL.IQuoteContext.LibPath, NomeBrandPadre, Nome_Brand);
                    }
                }
                else
                {
                    // In locale mode FileZip and FileZipP stay empty. The File.Exists checks on
                    // them below are therefore false, and no zip is touched.
                    if (NomeBrandPadre.Equals(""))
                    {
                        FileLista = string.Format("{0}LISTA_{1}_LOCALE.txt", DAL.IQuoteContext.LibPath, Nome_Brand);
                    }
                    else
                    {
                        FileLista = string.Format("{0}LISTA_{1}_{2}_LOCALE.txt", DAL.IQuoteContext.LibPath, NomeBrandPadre, Nome_Brand);
                    }
                }

                List<string> Files = new List<string>();
                try
                {
                    // LibraryFolder may use forward slashes, and they are turned into backslashes
                    // before combining. A missing folder only logs an error, which leaves Files
                    // empty or partial, and the later sources are still added.
                    Files = Directory.GetFiles(Path.Combine(DAL.IQuoteContext.LibPath,"LIBRARY", brand.LibraryFolder.Replace("/", @"\")), @"*.*", SearchOption.AllDirectories).ToList();
                }
                catch (Exception e)
                {
                    var log = new DataExchangeWriteLog()
                    {
                        ProcessName = "GeneraFilesLista",
                        RowNumber = -1,
                        ErrorMessage = e.Message
                    };

                    log.WriteLogEntry();
                }

                try
                {
                    List<string> files = Directory.GetFiles(Path.Combine(DAL.IQuoteContext.LibPath, "LIBRARY_EXTERNAL", brand.LibraryFolder.Replace("/", @"\")), @"*.*", SearchOption.AllDirectories).ToList();
                    Files.AddRange(files);
                }
                catch (Exception e)
                {
                    var log = new DataExchangeWriteLog()
                    {
                        ProcessName = "GeneraFilesLista",
                        RowNumber = -1,
                        ErrorMessage = e.Message
                    };

                    log.WriteLogEntry();
                }

                try
                {
                    List<string> files = new List<string>();
                    if (brand.Parent != null)
                    {
                        // This adds a single fixed path under the parent's LIBRARY folder without
                        // checking that it exists. If no file is there, File.OpenRead fails in the
                        // hashing loop, and that failure is logged and the entry skipped.
                        files.Add(Path.Combine(DAL.IQuoteContext.LibPath, "LIBRARY", brand.Parent.LibraryFolder.Replace("/", @"\"), @"applyon"));
                    }
                    Files.AddRange(files);
                }
                catch (Exception e)
                {
                    var log = new DataExchangeWriteLog()
                    {
                        ProcessName = "GeneraFilesLista",
                        RowNumber = -1,
                        ErrorMessage = e.Message
                    };

                    log.WriteLogEntry();
                }

                try
                {
                    List<string> files = Directory.GetFiles(Path.Combine(DAL.IQuoteContext.LibPath, "APPDATA", brand.LibraryFolder.Replace("/", @"\")), @"*.*", SearchOption.AllDirectories).ToList();
                    Files.AddRange(files);
                }
                catch (Exception e)
                {
                    var log = new DataExchangeWriteLog()
                    {
                        ProcessName = "GeneraFilesLista",
                        RowNumber = -1,
                        ErrorMessage = e.Message
                    };

                    log.WriteLogEntry();
                }

                List<string> fLista = null;
                try
                {
                    // The old list and main zip are deleted first, and an empty list file is then
                    // created, so a stale manifest never survives a run that reaches this point.
                    if (File.Exists(FileLista))
                        File.Delete(FileLista);
                    if (File.Exists(FileZip))
                        File.Delete(FileZip);

                    if (!File.Exists(FileLista))
                    {
                        using (StreamWriter sw = new StreamWriter(FileLista)) ;
                    }

                }
                catch (Exception e)
                {
                    var log = new DataExchangeWriteLog()
                    {
                        ProcessName = "GeneraFilesLista",
                        RowNumber = -1,
                        ErrorMessage = e.Message
                    };

                    log.WriteLogEntry();
                }

                fLista = new List<string>();

                int FilesCount = Files.Count;
                int i = 0;

                // Files are hashed in the order they were gathered: LIBRARY first, then
                // LIBRARY_EXTERNAL, then the parent applyon path, then APPDATA. The manifest lines
                // keep that order.
                foreach (string f in Files)
                {
                    FileInfo fInfo = new FileInfo(f);

                    // A path is kept when its immediate folder is named like the brand. Under
                    // APPDATA it is also kept when its grandparent folder has the brand name.
                    // Finally, it is kept when the brand has a parent and the immediate folder
                    // carries the parent's description. Every other path is skipped. All three
                    // comparisons ignore case.
                    if (!fInfo.Directory.Name.Equals(Nome_Brand, StringComparison.OrdinalIgnoreCase))
                    {
                        if (!fInfo.FullName.Contains("APPDATA") || !fInfo.Directory.Parent.Name.Equals(Nome_Brand, StringComparison.OrdinalIgnoreCase))
                        {
                            if (brand.Parent == null)
                                continue;
                            else if (!fInfo.Directory.Name.Equals(brand.Parent.Descrizione, StringComparison.OrdinalIgnoreCase))
                                continue;
                        }
                    }

                    // Cuts LibPath and one separator from the front, counting a trailing separator
                    // of LibPath only once. Each list line is then relative to the library
                    // root.
                    string fPath = fInfo.FullName.Substring(DAL.IQuoteContext.LibPath.TrimEnd('\\', '/').Length + 1);

                    try
                    {
                        // A new MD5 instance is made for each file, and the hash is turned into
                        // uppercase hex with no dashes. For example, a 1024-byte file gives a line
                        // like "LIBRARY\B1\a.txt|<32 hex chars>|1024".
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(fInfo.FullName))
                            {
                                string checksum = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", String.Empty);
                                fLista.Add(String.Format("{0}|{1}|{2}", fPath, checksum, fInfo.Length));

                                // The counter i counts only files that were hashed, while
                                // FilesCount includes skipped paths. With 40 gathered paths and i
                                // = 10, the main progress is 75 + 10/40·25 = 81.25 and the minor
                                // progress is 25. If any paths were filtered out, the final values
                                // stay below 100.
                                if (ThreadId != null)
                                {
                                    i++;
                                    bool resManager = ThreadManagerController.UpdateMainProgress(ThreadId, 75 + (double)i / FilesCount * 25);
                                    bool resManager1 = ThreadManagerController.UpdateMinorProgress(ThreadId, (double)i / FilesCount * 100);
                                }
                            }
                        }

                    
                    }
                    catch (Exception e)
                    {
                        var log = new DataExchangeWriteLog()
                        {
                            ProcessName = "GeneraFilesLista",
                            RowNumber = -1,
                            ErrorMessage = e.Message
                        };

                        log.WriteLogEntry();
                    }
                }

                // This call rewrites the whole list file in one step, replacing the empty file
                // created earlier. If the earlier delete failed, this call is where that failure
                // would surface, and it is caught by the outer handler.
                File.WriteAllLines(FileLista, fLista);

                if (!Locale)
                {
                    // Creo il file zip con la lista piu i file elencati nella lista
                    ZipUtils.CreateZipFromFile(FileZip, null, FileLista, null, @"\", null);

                    try
                    {
                        // The P_ copy overwrites any existing file. Any failure here is swallowed
                        // without a log entry.
                        File.Copy(FileZip, FileZipP,true);
                    }
                    catch(Exception)
                    {

                    }
                }
            }
            catch (Exception e)
            {
                var log = new DataExchangeWriteLog()
                {
                    ProcessName = "GeneraFilesLista",
                    RowNumber = -1,
                    ErrorMessage = e.Message
                };

                log.WriteLogEntry();
            }

            // Only a context created by this method is disposed. One passed in by a caller is left
            // for that caller to close.
            if(nestedContext)
                db.Dispose();
        }

        /// <summary>
        /// Builds LISTA_CONNECTIONS.txt and dbprezzi.zip from every file under LibPath that sits in
        /// a CLM_CONNECTIONS folder. It uses the same line format and the same delete-then-recreate
        /// order as the brand manifest. The context is created and disposed here, but no query runs
        /// against it.
        /// </summary>
        [HttpGet]
        [Route("api/DataExchange/GeneraFileListaConnections")]
        public void GeneraFileListaConnections()
        {
            DAL.IQuoteContext db = new DAL.IQuoteContext();

            try
            {
                string FileLista = "";
                string FileZip = "";

                FileLista = string.Format("{0}LISTA_CONNECTIONS.txt", DAL.IQuoteContext.LibPath);
                FileZip = string.Format("{0}dbprezzi.zip", DAL.IQuoteContext.LibPath);

                // Walks the whole library tree and keeps any path with CLM_CONNECTIONS after a separator.
                List<string> Files = Directory.GetFiles(DAL.IQuoteContext.LibPath, @"*.*", SearchOption.AllDirectories).Where(a => a.Contains(Path.DirectorySeparatorChar + "CLM_CONNECTIONS")).ToList();

                List<string> fLista = null;
                try
                {
                    if (File.Exists(FileLista))
                        File.Delete(FileLista);
                    if (File.Exists(FileZip))
                        File.Delete(FileZip);

                    if (!File.Exists(FileLista))
                    {
                        using (StreamWriter sw = new StreamWriter(FileLista)) ;
                    }

                }
                catch (Exception e)
                {
                    var log = new DataExchangeWriteLog()
                    {
                        ProcessName = "GeneraFilesLista",
                        RowNumber = -1,
                        ErrorMessage = e.Message
                    };

                    log.WriteLogEntry();
                }

                fLista = new List<string>();

                foreach (string f in Files)
                {
                    FileInfo fInfo = new FileInfo(f);

                    // The path filter above also matches deeper files under such a folder. This
                    // check keeps only files whose own folder name contains CLM_CONNECTIONS.
                    if (!fInfo.Directory.Name.Contains("CLM_CONNECTIONS"))
                        continue;

                    // The relative path is cut the same way as in the brand manifest, so both
                    // lists share the same root.
                    string fPath = fInfo.FullName.Substring(DAL.IQuoteContext.LibPath.TrimEnd('\\', '/').Length + 1);

                    try
                    {
                        using (var md5 = MD5.Create())
                        {
                            using (var stream = File.OpenRead(fInfo.FullName))
                            {
                                string checksum = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", String.Empty);
                                fLista.Add(String.Format("{0}|{1}|{2}", fPath, checksum, fInfo.Length));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        var log = new DataExchangeWriteLog()
                        {
                            ProcessName = "GeneraFilesLista",
                            RowNumber = -1,
                            ErrorMessage = e.Message
                        };

                        log.WriteLogEntry();
                    }
                }

                // Unlike the brand manifest, this list is written with no progress reporting, and
                // no P_ copy is made afterwards.
                File.WriteAllLines(FileLista, fLista);

                // Creo il file zip con la lista piu i file elencati nella lista
                ZipUtils.CreateZipFromFile(FileZip, null, FileLista, null, @"\", null);
            }
            catch (Exception e)
            {
                var log = new DataExchangeWriteLog()
                {
                    ProcessName = "GeneraFilesLista",
                    RowNumber = -1,
                    ErrorMessage = e.Message
                };

                log.WriteLogEntry();
            }

            // The dispose sits outside the try, so it runs after any exception caught above.
            db.Dispose();
        }
    }
}
