/*
 * Maintenance endpoints on the data-exchange controller that rebuild file inventories, repair
 * brand logos, copy missing CAD PDFs, download a language-description archive, send a mail and
 * queue a zip-building job. The two inventory routes walk a library subfolder, hash each file with
 * MD5, write one "relative path_&_checksum_&_size" line per file into a text file whose location
 * comes from app settings, and then zip that list. Both inventory routes use the same
 * PathAttachmentList and PathAttachmentListZIP keys, so each call replaces the other's output.
 * Most routes open their own IQuoteContext and log failures through DataExchangeWriteLog instead
 * of returning them, so the void routes answer without error even when work inside a try block
 * failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Http;
using System.Web.Http.Description;
using System.Net.Http;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http.Results;
using velsaVex.Models;
using velsaVex.DAL;
using System.Data.Entity;
using System.IO;
using velsaVex.Helper;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Data;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Data.Entity.Validation;
using System.Web;
using System.Data.Entity.Infrastructure;
using System.Security.Cryptography;
using System.Configuration;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Rebuilds the inventory of every file under LibPath\Local except private attachments. The
        /// old list and zip are deleted first, each remaining file adds one line, and the list is
        /// then written and zipped. A file that cannot be read is logged and left out, so the list
        /// can be shorter than the directory without the call failing.
        /// </summary>
        [Route("api/DataExchange/GeneraFileListaLocals")]
        [HttpGet]
        public void GeneraFileListaLocals()
        {
            IQuoteContext ctx = new IQuoteContext(false);

            try
            {
                string pathAttachmentsNew = "";
                string pathAttachmentListNew = "";
                // Both settings are format strings whose {0} placeholder is filled with the
                // library root; the first names the plain-text list and the second names the zip
                // built from it.
                pathAttachmentsNew = string.Format(ConfigurationManager.AppSettings["PathAttachmentList"], IQuoteContext.LibPath);
                pathAttachmentListNew = string.Format(ConfigurationManager.AppSettings["PathAttachmentListZIP"], IQuoteContext.LibPath);
                // Recursive listing of every file below Local. A missing Local folder makes this
                // throw, and the outer catch logs it, so in that case nothing is deleted or
                // written.
                string[] filePaths = Directory.GetFiles(System.IO.Path.Combine(IQuoteContext.LibPath, "Local"), "*.*",
                                                 SearchOption.AllDirectories).ToList().ToArray();
                List<string> attachmentsListNew = null;

                try
                {
                    // Removing the previous list and zip first means a later failure in the run
                    // leaves no stale inventory behind. An error here is only logged, and the run
                    // continues.
                    if (File.Exists(pathAttachmentsNew))
                    {
                        File.Delete(pathAttachmentsNew);
                    }

                    if (File.Exists(pathAttachmentListNew))
                        File.Delete(pathAttachmentListNew);

                    // After the delete this is normally true, so an empty list file is created;
                    // File.WriteAllLines below overwrites it anyway.
                    if (!File.Exists(pathAttachmentsNew))
                    {
                        using (StreamWriter sw = new StreamWriter(pathAttachmentsNew))
                        { }
                    }
                }
                catch (Exception ex)
                {
                    DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                    myLog.ProcessName = "DataExchangeBaseController.GeneraFileListaLocals: Creazione file rubrica";
                    myLog.RowNumber = -1;
                    myLog.ErrorMessage = ex.Message;
                    myLog.WriteLogEntry();
                }
                attachmentsListNew = new List<string>();

                foreach (string filePath in filePaths)
                {
                    // Case-insensitive skip of any path containing the private-attachment folder
                    // name.
                    if (filePath.ToUpper().Contains("PRIVATEATTACHMENT")) continue;
                    FileInfo fi = new FileInfo(filePath);

                    // This check is case-sensitive and matches Local anywhere in the directory
                    // path, including LocalMC.
                    if (!fi.Directory.FullName.Contains("Local")) continue;
                    // Strips the library root plus one separator to get a path relative to it.
                    // With LibPath D:\Lib\ the trimmed root has 6 characters, so
                    // D:\Lib\Local\a.png becomes Local\a.png whether or not LibPath ends with a
                    // slash.
                    string smallPath = fi.FullName.Substring(IQuoteContext.LibPath.TrimEnd('\\', '/').Length + 1);

                    try
                    {
                        string checksum;
                        using (var md5 = MD5.Create())
                        {
                            using (var fileStream = File.OpenRead(fi.FullName))
                            {
                                // MD5 of the full content as uppercase hex. BitConverter yields
                                // dash-separated pairs, and removing the dashes leaves a
                                // 32-character string.
                                checksum = BitConverter.ToString(md5.ComputeHash(fileStream)).Replace("-", "");
                            }
                        }

                        // Line format is relativePath_&_checksum_&_byteLength, for example
                        // Local\a.png_&_<32 hex chars>_&_2048.
                        attachmentsListNew.Add(string.Format("{0}_&_{1}_&_{2}", smallPath, checksum, fi.Length));
                    }
                    catch (Exception ex)
                    {
                        DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                        myLog.ProcessName = "DataExchangeBaseController.GeneraFileListaLocals: Lettura directory locale";
                        myLog.RowNumber = -1;
                        myLog.ErrorMessage = ex.Message;
                        myLog.WriteLogEntry();
                    }
                }

                // Writes the collected lines in enumeration order, replacing the placeholder file,
                // and then zips that list into the second configured path.
                File.WriteAllLines(pathAttachmentsNew, attachmentsListNew);
                bool task = velsaVex.Helper.ZipUtils.CreateZipFromFile(pathAttachmentListNew, null, pathAttachmentsNew, null, "\\", null);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                myLog.ProcessName = "DataExchangeBaseController.GeneraFileListaLocals";
                myLog.RowNumber = -1;
                myLog.ErrorMessage = ex.Message;
                myLog.WriteLogEntry();
            }
            // Dispose sits outside the try, so it also runs after a logged failure.
            ctx.Dispose();
        }
        /// <summary>
        /// Same inventory as the Local route but over LibPath\Conf, with no private-attachment or
        /// folder-name filter, so every readable file below Conf is listed. It writes to the same
        /// list and zip paths, replacing whatever the Local route produced.
        /// </summary>
        [Route("api/DataExchange/GeneraFileListaConfigurators")]
        [HttpGet]
        public void GeneraFileListaConfigurators()
        {
            IQuoteContext ctx = new IQuoteContext(false);

            try
            {
                string pathAttachmentsNew = "";
                string pathAttachmentListNew = "";
                pathAttachmentsNew = string.Format(ConfigurationManager.AppSettings["PathAttachmentList"], IQuoteContext.LibPath);
                pathAttachmentListNew = string.Format(ConfigurationManager.AppSettings["PathAttachmentListZIP"], IQuoteContext.LibPath);
                string[] filePaths = Directory.GetFiles(System.IO.Path.Combine(IQuoteContext.LibPath, "Conf"), "*.*",
                                                 SearchOption.AllDirectories).ToList().ToArray();
                List<string> attachmentsListNew = null;

                try
                {
                    if (File.Exists(pathAttachmentsNew))
                    {
                        File.Delete(pathAttachmentsNew);
                    }

                    if (File.Exists(pathAttachmentListNew))
                        File.Delete(pathAttachmentListNew);

                    if (!File.Exists(pathAttachmentsNew))
                    {
                        using (StreamWriter sw = new StreamWriter(pathAttachmentsNew))
                        { }
                    }
                }
                catch (Exception ex)
                {
                    DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                    myLog.ProcessName = "DataExchangeBaseController.GeunneraFileListaConfigurators: Creazione file rubrica";
                    myLog.RowNumber = -1;
                    myLog.ErrorMessage = ex.Message;
                    myLog.WriteLogEntry();
                }
                attachmentsListNew = new List<string>();

                foreach (string filePath in filePaths)
                {
                    FileInfo fi = new FileInfo(filePath);

                    // Relative path is computed as in the Local route, so entries start with
                    // Conf\.
                    string smallPath = fi.FullName.Substring(IQuoteContext.LibPath.TrimEnd('\\', '/').Length + 1);

                    try
                    {
                        string checksum;
                        using (var md5 = MD5.Create())
                        {
                            using (var fileStream = File.OpenRead(fi.FullName))
                            {
                                checksum = BitConverter.ToString(md5.ComputeHash(fileStream)).Replace("-", "");
                            }
                        }

                        attachmentsListNew.Add(string.Format("{0}_&_{1}_&_{2}", smallPath, checksum, fi.Length));
                    }
                    catch (Exception ex)
                    {
                        DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                        myLog.ProcessName = "DataExchangeBaseController.GeunneraFileListaConfigurators: Lettura directory locale";
                        myLog.RowNumber = -1;
                        myLog.ErrorMessage = ex.Message;
                        myLog.WriteLogEntry();
                    }
                }

                File.WriteAllLines(pathAttachmentsNew, attachmentsListNew);
                bool task = velsaVex.Helper.ZipUtils.CreateZipFromFile(pathAttachmentListNew, null, pathAttachmentsNew, null, "\\", null);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                myLog.ProcessName = "DataExchangeBaseController.GeneraFileListaConfigurators";
                myLog.RowNumber = -1;
                myLog.ErrorMessage = ex.Message;
                myLog.WriteLogEntry();
            }
            ctx.Dispose();
        }

        /// <summary>
        /// For each brand whose parent is described as LANLALIA (ignoring case), copies a corrected
        /// PNG over the brand's Logo.png in the library and then calls GeneraFileListaFiles for
        /// that brand with the same context. Each brand has its own try block, so one failed copy
        /// is logged and the loop moves on.
        /// </summary>
        [Route("api/dataexchange/CorreggiLoghiLanlalia")]
        [HttpGet]
        public void CorreggiLoghiLanlalia()
        {
            IQuoteContext ctx = new IQuoteContext(false);

            foreach (Brand brand in ctx.Brands.Include(b => b.Parent).Where(b => b.Parent.Descrizione.Equals("LANLALIA", StringComparison.OrdinalIgnoreCase)).ToList())
            {
                // Only the prefix's length (26 characters) is used, not its text: the description
                // LANLALIA IMMAGINI MARCHIO X1 yields X1, the name of the corrected PNG. This runs
                // before the try, so a description shorter than 26 characters throws out of the
                // whole loop.
                string logoName = brand.Descrizione.Substring("LANLALIA IMMAGINI MARCHIO ".Length);
                try
                {
                    // Library folders are stored with forward slashes and are converted to
                    // backslashes before being combined.
                    string sourcePath = System.IO.Path.Combine(ctx.PrivateAttachmentPath, "Local", brand.LibraryFolder.Replace('/', '\\'), "Logo");
                    string destPath = System.IO.Path.Combine(IQuoteContext.LibPath, "Logo", brand.LibraryFolder.Replace('/', '\\'));
                    // The source is read two levels above sourcePath. With LibraryFolder A/B,
                    // sourcePath is <private>\Local\A\B\Logo, its grandparent is
                    // <private>\Local\A, and the file read is <private>\Local\A\Correzioni\X1.png.
                    // That file overwrites <LibPath>\Logo\A\B\Logo.png, whose folder must already
                    // exist.
                    File.Copy(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(sourcePath)), "Correzioni", string.Format("{0}.png", logoName)), Path.Combine(destPath, "Logo.png"), true);
                    // Runs only after a successful copy, since a copy failure jumps straight to
                    // the catch.
                    this.GeneraFileListaFiles(brand.Descrizione, false, null, ctx);
                }
                catch (Exception ex)
                {
                    DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                    myLog.ProcessName = "Correggi i loghi dei brand: " + brand.Descrizione;
                    myLog.ErrorID = 4300;
                    myLog.ErrorMessage = ex.Message;
                    myLog.WriteLogEntry();
                }
            }
            ctx.Dispose();
        }

        /// <summary>
        /// Sends one mail, synchronously, with an optional attachment through a fixed SMTP host on
        /// port 25.
        /// </summary>
        [Route("api/DataExchange/InviaMail/{filename}")]
        [HttpGet]
        [ResponseType(typeof(string))]
        public void InviaMail(string filename)
        {
            // The route value is replaced here, so the name is never empty and the attachment is
            // always built from this relative path, resolved against the process's current
            // directory. If that file is missing, the Attachment constructor throws and no mail is
            // sent.
            filename = "Windows_6.3-0x64-it-it-2014-11-09-9351.cab";
            Attachment attachment = null;
            if (!filename.Equals(""))
            {
                attachment = new Attachment(filename);
            }

            SmtpClient smtpClient = new SmtpClient("mail.example") { Port = 25 };
            smtpClient.Credentials = new System.Net.NetworkCredential("mailuser", "");
            //variabili mittente
            MailAddress from = new MailAddress("info@company.example", "Mittente Di Prova", System.Text.Encoding.UTF8);
            //variabili destinatario
            MailAddress to = new MailAddress("recipient@mail.example");
            //instanziamo l'oggetto mailmessage
            MailMessage message = new MailMessage(from, to);
            message.CC.Add("cc@company.example");
            message.Body = "Questo è il corpo del messaggio";
            message.Body += Environment.NewLine;
            message.BodyEncoding = System.Text.Encoding.UTF8;
            message.Subject = "Prova di invio email";
            message.SubjectEncoding = System.Text.Encoding.UTF8;
            if (attachment != null)
            {
                message.Attachments.Add(attachment);
            }
            smtpClient.SendCompleted += new SendCompletedEventHandler(OnAsyncWriteCompleted);
            //inviarla
            smtpClient.Send(message);
            // Disposing the message also disposes its attachments, which releases the attachment's
            // file handle.
            message.Dispose();
            Console.WriteLine("Email inviata");
        }

        /// <summary>
        /// Downloads the archive at the AttachmentListURL setting into
        /// PathAttachments\Local\descrizioni_in_lingua.zip and returns true only when that file was
        /// written. Filename appears only in log text, and the work runs on a thread-pool task that
        /// the action awaits.
        /// </summary>
        [Route("api/DataExchange/ImportDescrizioniInLingua/{FileName}")]
        [HttpGet]
        public async Task<bool> ImportDescrizioniInLingua(string Filename, Guid? ThreadId)
        {
            return await Task.Run(async () =>
            {
                bool taskNew = false;
                using (IQuoteContext ctx = new IQuoteContext())
                {
                    try
                    {
                        DateTime startImport = DateTime.Now;

                        WriteLog.Write("ImportaAttachments: Start Computing len Reponse");
                        HttpWebRequest myHttpWebRequest =
                            (HttpWebRequest)WebRequest.Create(ConfigurationSettings.AppSettings["AttachmentListURL"]);

                        // Assign the response object of HttpWebRequest to a HttpWebResponse variable. 
                        HttpWebResponse myHttpWebResponse =
                            (HttpWebResponse)myHttpWebRequest.GetResponse();
                        // ContentLength is -1 when the server sends no length. The array
                        // allocation below then throws, the outer catch logs it, and the method
                        // returns false.
                        WriteLog.Write($"ImportaAttachments: Computed len Reponse {myHttpWebResponse.ContentLength}");

                        // Allocate memory for the stream. 
                        byte[] barrInput = new byte[myHttpWebResponse.ContentLength];

                        // Read the entire file using ReadByte.
                        try
                        {
                            // Reads one byte at a time into the preallocated buffer. A body longer
                            // than ContentLength overruns the array; that error is logged, the
                            // response closed, and the exception rethrown to the outer catch.
                            int i = 0, iTotal = 0;
                            WriteLog.Write($"ImportaAttachments: Reading stream...");
                            Stream stream = myHttpWebResponse.GetResponseStream();
                            while ((i = stream.ReadByte()) != -1)
                            {
                                barrInput[iTotal++] = (byte)i;
                            }
                            WriteLog.Write($"ImportaAttachments: Reading stream done!");
                        }
                        catch (Exception e)
                        {
                            DataExchangeWriteLog w = new DataExchangeWriteLog()
                            {
                                RowNumber = -1,
                                ProcessName = "Errore: " + e.Message,
                            };
                            w.WriteLogEntry();
                            myHttpWebResponse.Close();
                            throw;
                        }

                        // Release resources used by HttpWebResponse.
                        myHttpWebResponse.Close();

                        // Now BinaryWriter is opened with a file.
                        string dirname = string.Format(@"{0}\Local", ConfigurationSettings.AppSettings["PathAttachments"]);
                        // Fixed target name; FileMode.Create below truncates any earlier copy.
                        string loc = String.Format(@"{0}\Local\descrizioni_in_lingua.zip", ConfigurationSettings.AppSettings["PathAttachments"]);
                        // Creates the Local folder on first use so the FileStream can open.
                        if (!Directory.Exists(dirname))
                        {
                            Directory.CreateDirectory(dirname);
                        }

                        WriteLog.Write($"ImportaAttachments: Downloading file {Filename}");
                        try
                        {
                            using (System.IO.FileStream output = new FileStream(loc, FileMode.Create, FileAccess.Write))
                            {
                                output.Write(barrInput, 0, barrInput.Length);
                                output.Close();
                            }
                            DataExchangeWriteLog wl = new DataExchangeWriteLog()
                            {
                                RowNumber = -1,
                                ProcessName = $"Download file: callback from {Filename}"
                            };
                            wl.WriteLogEntry();
                            // Set only after the whole buffer was written; a write failure is
                            // logged and leaves the result false.
                            taskNew = true;
                        }
                        catch (Exception e)
                        {
                            DataExchangeWriteLog w = new DataExchangeWriteLog()
                            {
                                RowNumber = -1,
                                ProcessName = "Errore: " + e.Message,
                            };
                            w.WriteLogEntry();
                        }
                        WriteLog.Write($"ImportaAttachments: Download {Filename} compleated");
                        WriteLog.Write($"ImportaAttachments: File System side menu total {Filename} taked {DateTime.Now.Subtract(startImport).TotalSeconds} seconds");
                        startImport = DateTime.Now;
                    }
                    catch (Exception ex)
                    {
                        DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                        myLog.ProcessName = "DataExchangeBaseController.ImportaAttachments";
                        myLog.RowNumber = -1;
                        myLog.ErrorMessage = ex.Message;
                        myLog.WriteLogEntry();
                    }

                    ctx.Dispose();
                }

                return taskNew;
            });
        }

        /// <summary>
        /// Copies each file found under the private Local\Demo_Trucks\2D_PDF tree into the
        /// library's Local and LocalMC trees when no matching library file exists. It then writes
        /// three text reports to the root of IQuoteContext.Disk and hands the copied paths to
        /// WriteBatchLogs and MoveFilesToLibrary. There is no try block, so any IO error ends the
        /// run and surfaces from the action.
        /// </summary>
        [Route("api/DataExchange/CorreggiDifferenzeCAD")]
        [HttpGet]
        public void CorreggiDifferenzeCAD()
        {
            List<string> differenze = new List<string>();
            List<string> esistenti = new List<string>();
            List<string> tutti = new List<string>();

            IQuoteContext ctx = new IQuoteContext(false);

            string[] filePathsDT = Directory.GetFiles(System.IO.Path.Combine(ctx.PrivateAttachmentPath, "Local",
                                         String.Format("{0}\\{1}", "Demo_Trucks", "2D_PDF")),
                                                 "*.*", SearchOption.AllDirectories).ToList().ToArray();

            new DataExchangeWriteLog() { ProcessName = "trovati", RowNumber = -1, ErrorMessage = filePathsDT.Count().ToString() }.WriteLogEntry();

            foreach (var item in filePathsDT)
            {
                String strFile = "";
                // Relative to the private root, so every entry starts with
                // Local\Demo_Trucks\2D_PDF\.
                String smallPath = item.Substring((ctx.PrivateAttachmentPath + "\\").Length);

                tutti.Add(smallPath);

                strFile = smallPath;
                // Targets use the directory part of LibPath rather than LibPath itself, and
                // smallPath already begins with Local. A file x.pdf therefore lands under
                // ...\Local\Local\Demo_Trucks\2D_PDF\x.pdf and the matching LocalMC path.
                string tobe = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(IQuoteContext.LibPath), "Local", System.IO.Path.GetDirectoryName(strFile));
                string correctionOne = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(IQuoteContext.LibPath), "Local", strFile);
                string tobeSecondaFolder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(IQuoteContext.LibPath), "LocalMC", System.IO.Path.GetDirectoryName(strFile));
                string correctionTwo = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(IQuoteContext.LibPath), "LocalMC", strFile);

                // CreateDirectory does nothing when the folder exists, so repeating it per file is
                // harmless and ensures the copies below have a target.
                DirectoryInfo one = Directory.CreateDirectory(tobe);
                DirectoryInfo two = Directory.CreateDirectory(tobeSecondaFolder);

                string[] conv = strFile.Split('\\');
                // Segments are Local, Demo_Trucks, 2D_PDF, then the next name, and the existence
                // test drops Demo_Trucks. For a file directly in 2D_PDF it checks
                // <LibPath>\Local\Local\2D_PDF\x.pdf; for a deeper file the fourth segment is its
                // first subfolder, not its file name.
                string esistente = Path.Combine(new string[] {
                                                IQuoteContext.LibPath,
                                                "Local",
                                                conv[0],
                                                conv[2],
                                                conv[3]
                                              });

                // The full path is added as well, so tutti lists each file twice, once relative
                // and once absolute.
                tutti.Add(item);

                // If the file is missing in the library, it is copied to both targets,
                // overwriting, and the LocalMC copy is recorded; otherwise only the source is
                // noted as existing.
                if (!File.Exists(esistente))
                {
                    File.Copy(item, correctionOne, true);
                    File.Copy(item, correctionTwo, true);
                    differenze.Add(correctionTwo);
                }
                else
                {
                    esistenti.Add(item);
                }
            }

            // All three reports are overwritten on every run.
            File.WriteAllLines(IQuoteContext.Disk + @"\differenze.txt", differenze);
            File.WriteAllLines(IQuoteContext.Disk + @"\esistenti.txt", esistenti);
            File.WriteAllLines(IQuoteContext.Disk + @"\tutti.txt", tutti);

            // Only entries containing lowercase pdf go to WriteBatchLogs, while every copied path
            // goes to MoveFilesToLibrary.
            WriteBatchLogs(differenze.Where(w => w.Contains("pdf")).ToList(), 0);
            MoveFilesToLibrary(differenze);
        }



        /// <summary>
        /// Queues GeneraZipFileAggiornamentoInternal on the thread manager for the schema taken
        /// from the session headers, passing this controller plus the posted list and file name as
        /// arguments. It answers 200 with the operation Guid without waiting for the work.
        /// </summary>
        [Route("api/DataExchange/GeneraZipFileAggiornamento/{FileName}")]
        [HttpPost]
        public IHttpActionResult GeneraZipFileAggiornamento([FromBody] List<string> Lista, string FileName)
        {
            string schema = GetSessionHeaders()["schema"];

            velsaVex.Controllers.ThreadManagerController tm = new velsaVex.Controllers.ThreadManagerController(schema);
            Guid operationId = tm.StartBackgroundMethod(schema, velsaVex.Controllers.ThreadManagerController.ThreadInfo.ThreadMethods.GeneraZipFileAggiornamentoInternal.ToString(), this, new object[] { Lista, FileName });

            return Ok(operationId);
        }
    }
}
