/*
 * Moves leftover exchange files into the library folder tree, numbers navigation entries
 * depth-first into the current exchange, mails a run notice with an optional log attachment, and
 * re-saves an image only when its re-encoded thumbnail hashes differently from the stored file.
 * MoveFilesToLibrary works out each target path from the file's folder segments. It uses one
 * database context for brand lookups and for the language lookup done by GetLanguageDescription2
 * for images. AddNavigationItems fills the navigation, article and description lists of
 * CurrentExchange, so those lists must exist before it runs.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange
{ 
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Walks the navigation tree depth-first from rn (null: from the top nodes) and numbers each entry in visit order into
        /// IdSupplier. For example, with sortOrder starting at 0, a root with children A (child A1)
        /// and B gives A=1, A1=2, B=3. Section entries also queue their article and its
        /// descriptions.
        /// </summary>
        private void AddNavigationItems(List<Navigazione> lo, Navigazione rn, ref int sortOrder)
        {
            // Only the first child (the one no sibling's Next points at) is found through
            // ParentNodeId. Its siblings are reached through the Next chain, not through list order.
            Navigazione? nav = lo.FirstOrDefault(obj => obj.ParentNodeId == rn?.Id && !lo.Any(o => o.Next_Id == obj.Id));
            // Each pass handles one sibling and all its descendants before the loop moves on to
            // the next sibling.
            while (nav != null)
            {
                sortOrder++;
                // Looks the node up again in lo by Id, so the object that is numbered and queued
                // is the list's own entry, whatever instance Next pointed to.
                nav = lo.FirstOrDefault(obj => obj.Id == nav.Id);
                nav.IdSupplier = sortOrder.ToString();
                this.CurrentExchange.Navigazione.Lista.Add(nav);
                // Only section entries add their article and its descriptions to the exchange,
                // which assumes every listed node has an Articolo.
                if (nav.Articolo.Type == TipoArticolo.Sezione)
                {
                    this.CurrentExchange.Articolo.Lista.Add(nav.Articolo);
                    this.CurrentExchange.ArticoloDescrizione.Lista.AddRange(nav.Articolo.Descrizioni);
                }

                // Recursing before moving to Next gives pre-order numbering. Because sortOrder is
                // passed by ref, numbering carries on across levels instead of restarting for each
                // parent.
                AddNavigationItems(lo, nav, ref sortOrder);
                // The loop ends when a node has no Next, which marks the last child of this
                // parent.
                nav = nav.Next;
            }
        }

        /// <summary>
        /// Builds and synchronously sends a fixed-subject UTF-8 notice, attaching attachmentLogfile
        /// only when error holds at least one entry.
        /// </summary>
        private void SendNotificationEmail(string logFilePath, string attachmentLogfile, List<String> error)
        {
            List<string> logReadLines = File.ReadAllLines(logFilePath).ToList();

            Attachment? attachment = null;

            // With no errors the mail goes out without an attachment.
            if (error.Count > 0)
            {
                attachment = new Attachment(attachmentLogfile);
            }

            // Uses an SMTP client on port 25 with SSL enabled and fixed credentials.
            SmtpClient sc = new SmtpClient("pawebmailcluster6.aruba.it")
            {
                Port = 25,
                EnableSsl = true,
                Credentials = new System.Net.NetworkCredential("techsupport@vendor.example", "<SMTP_PASSWORD>")
            };

            MailAddress fromMail = new MailAddress(@"techsupport@vendor.example", "Da Assistenza", System.Text.Encoding.UTF8);

            MailAddress toMail = new MailAddress(@"techsupport@vendor.example");

            MailMessage mailMessage = new MailMessage(fromMail, toMail);
            mailMessage.CC.Add(@"techsupport@vendor.example");
            mailMessage.Body = @"Conversione data input di debug";
            mailMessage.Body = mailMessage.Body + Environment.NewLine;
            mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
            mailMessage.Subject = @"Conversione data input MA";
            mailMessage.SubjectEncoding = System.Text.Encoding.UTF8;
            if (attachment != null)
            {
                mailMessage.Attachments.Add(attachment);
            }

            sc.SendCompleted += OnAsyncWriteCompleted;
            sc.Send(mailMessage);
            // Disposing the message also disposes any attachment added to it, which releases the
            // attachment's file handle.
            mailMessage.Dispose();
        }

        /// <summary>
        /// Each file in RimanentList is placed by the folder segments of its path, taken relative
        /// to the directory part of DataExchangeLibraryPath. An existing target file is replaced. A
        /// failure on one file is logged, and the loop moves on to the next file.
        /// </summary>
        private void MoveFilesToLibrary(List<string> RimanentList)
        {
            IQuoteContext con = new IQuoteContext(false, 300);

            // Logs how many leftover files are about to be moved before any of them is handled.
            new DataExchangeWriteLog()
            {
                ProcessName = "Total not considered",
                RowNumber = -1,
                ErrorMessage = RimanentList.Count.ToString()
            }.WriteLogEntry();


            foreach (string RimanentFile in RimanentList)
            {
                FileInfo? fişier = null;

                try
                {
                    fişier = new FileInfo(RimanentFile);
                    // Splits the relative path on backslashes. For example, "PDF\BrandA\file.pdf"
                    // gives {"PDF","BrandA","file.pdf"}.
                    string[] chunks = fişier.FullName.Substring((Path.GetDirectoryName(this.DataExchangeLibraryPath) + "\\").Length).Split('\\');

                    // Paths that contain a "Generali" or "Documents" segment anywhere skip the
                    // brand lookup and use the reordering branches further down.
                    if (!chunks.Contains("Generali") && !chunks.Contains("Documents"))
                    {
                        // The second segment is taken as the brand name. A path with fewer than
                        // two segments throws here, and the catch below logs it.
                        string? brand= chunks[1];
                        // Matches the brand by its exact Descrizione. When nothing matches,
                        // chosenBrand stays null and the raw folder name is used in the target
                        // path.
                        Brand? chosenBrand = con.Brands.Include(obj => obj.Parent).Where(obj => obj.Descrizione.Equals(brand)).FirstOrDefault();

                        // Three segments mean type\brand\file.
                        if (chunks.Length == 3)
                        {
                            // Maps the type-folder codes, ignoring case, to library folder names.
                            // Any other name is kept unchanged.
                            switch (chunks[0]?.ToUpper())
                            {
                                case "PDF":
                                    chunks[0] = "Pdf";
                                    break;

                                case "APP":
                                    chunks[0] = "App";
                                    break;

                                case "EBK":
                                    chunks[0] = "Ebook";
                                    break;

                                case "JPG":
                                    chunks[0] = "Image";
                                    break;

                                default:
                                    break;
                            }

                            // Images get an extra language folder. It is resolved here from the
                            // third segment, which in this three-segment case is the file name
                            // itself.
                            if (chunks[0].Equals("Image"))
                            {
                                string newFolder = this.GetLanguageDescription2(chunks[2], con);
                                string? path;
                                if (chosenBrand != null)
                                {
                                    // The brand's LibraryFolder is used when the brand is known.
                                    // Otherwise the brand name from the path is used, as in the
                                    // else branch.
                                    path = Path.Combine(IQuoteContext.LibPath, chunks[0], chosenBrand.LibraryFolder, newFolder, chunks[2]);
                                }
                                else
                                {
                                    path = Path.Combine(IQuoteContext.LibPath, chunks[0], brand, newFolder, chunks[2]);    
                                }

                                DirectoryInfo dir = Directory.CreateDirectory(Path.GetDirectoryName(path));

                                // Deletes any file already at the target, because File.Move fails
                                // when the destination exists.
                                if (File.Exists(path))
                                {
                                    File.Delete(path);
                                }

                                // Moves the file. For example, "PDF\BrandA\file.pdf" ends up at
                                // LibPath\Pdf\<LibraryFolder or BrandA>\file.pdf.
                                File.Move(RimanentFile, path);

                            }
                            else
                            {
                                string path;

                                if (chosenBrand != null)
                                {
                                    path = Path.Combine(IQuoteContext.LibPath, chunks[0], chosenBrand.LibraryFolder, chunks[2]);
                                }
                                else
                                {
                                    path = Path.Combine(IQuoteContext.LibPath, chunks[0], brand, chunks[2]);
                                }

                                DirectoryInfo dir = Directory.CreateDirectory(Path.GetDirectoryName(path));

                                if (File.Exists(path))
                                {
                                    File.Delete(path);
                                }

                                File.Move(RimanentFile, path);
                            }
                        }
                        else if (chunks.Length == 4)
                        {
                            switch (chunks[0]?.ToUpper())
                            {
                                case "PDF":
                                    chunks[0] = "Pdf";
                                    break;

                                case "APP":
                                    chunks[0] = "App";
                                    break;

                                case "EBK":
                                    chunks[0] = "Ebook";
                                    break;

                                case "JPG":
                                    chunks[0] = "Image";
                                    break;

                                default:
                                    break;
                            }

                            // Every branch below assigns path, and the move after them is shared
                            // by all of them.
                            string? path = "";

                            if (chunks[0].Equals("Image"))
                            {
                                string newFolder = this.GetLanguageDescription2(chunks[2], con);
                                if (chosenBrand != null)
                                {
                                    path = Path.Combine(IQuoteContext.LibPath, chunks[0], chosenBrand.LibraryFolder, newFolder, chunks[3]);
                                }
                                else
                                {
                                    path = Path.Combine(IQuoteContext.LibPath, chunks[0], brand, newFolder, chunks[3]);
                                }
                            }
                            else if (chunks[0].Equals("Documents"))
                            { 
                                if (chosenBrand!=null)
                                {
                                    path = Path.Combine(IQuoteContext.LibPath, "Generali", Path.GetDirectoryName(chosenBrand.LibraryFolder), chunks[0], chunks[3]);
                                }
                                else
                                {
                                    path = Path.Combine(IQuoteContext.LibPath, "Generali", brand, chunks[0], chunks[3]);
                                }                                                        
                            }
                            else if (chosenBrand != null)
                            {
                                // Non-image types go to LibPath\type\brand\file, as in the
                                // three-segment case.
                                path = Path.Combine(IQuoteContext.LibPath, chunks[0], chosenBrand.LibraryFolder, chunks[3]);
                            }
                            else
                            {
                                path = Path.Combine(IQuoteContext.LibPath, chunks[0], brand, chunks[3]);
                            }
                                // Creates the target directory, including any missing parents,
                                // before the existing file is removed and the new one moved in.
                                Directory.CreateDirectory(Path.GetDirectoryName(path));

                                if (File.Exists(path))
                                {
                                    File.Delete(path);
                                }



                                if (!Directory.Exists(Path.GetDirectoryName(path)))
                                {
                                    DirectoryInfo dir = Directory.CreateDirectory(Path.GetDirectoryName(path));
                                }
                                File.Move(RimanentFile, path);
                            
                        }
                    }
                    else if (chunks.Length == 3)
                    {
                        string path = "";
                        if (chunks[1] == "Documents")
                        {
                            path = Path.Combine(IQuoteContext.LibPath, "Generali", chunks[0], chunks[1], chunks[2]);
                        }
                        else
                        {
                            path = Path.Combine(IQuoteContext.LibPath, chunks[1], chunks[0], chunks[2]);
                        }

                        // Logs the computed target so the placement of these shared files can be
                        // traced.
                        new DataExchangeWriteLog()
                        {
                            ProcessName = "Path",
                            RowNumber = -1,
                            ErrorMessage = path
                        }.WriteLogEntry();

                        DirectoryInfo dir = Directory.CreateDirectory(Path.GetDirectoryName(path));
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }

                        if (!Directory.Exists(Path.GetDirectoryName(path)))
                        {
                            DirectoryInfo di = Directory.CreateDirectory(Path.GetDirectoryName(path));
                        }

                        File.Move(RimanentFile, path);

                    }
                    else if (chunks.Length == 4)
                    {
                        // Moves the third segment to the front. For example,
                        // "BrandA\Documents\Generali\x.pdf" becomes
                        // LibPath\Generali\BrandA\Documents\x.pdf.
                        string path = Path.Combine(IQuoteContext.LibPath, chunks[2], chunks[0], chunks[1], chunks[3]);

                        DirectoryInfo dir = Directory.CreateDirectory(Path.GetDirectoryName(path));
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }

                        if (!Directory.Exists(Path.GetDirectoryName(path)))
                        {
                            DirectoryInfo di = Directory.CreateDirectory(Path.GetDirectoryName(path));
                        }

                        File.Move(RimanentFile, path);
                    }
                }
                catch (Exception ex)
                {
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "File Distribuition",
                        RowNumber = -1,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();

                    new DataExchangeWriteLog()
                    {
                        ProcessName = "File Distribuition",
                        RowNumber = -1,
                        ErrorMessage = fişier.FullName
                    }.WriteLogEntry();
                }
               
            }

            // The context serves every brand and language lookup in the loop and is released once,
            // after all files have been handled.
            con.Dispose();
        }

        /// <summary>
        /// Resolves the short language description for a library folder name. Any failure, such as
        /// no matching row, a value that is not a GUID, or no matching language, is logged and
        /// yields an empty string.
        /// </summary>
        private string GetLanguageDescription2(string id, IQuoteContext dbContext)
        {
            try
            {
                // Doubles single quotes so that id stays a literal inside the DataTable.Select
                // filter expression.
                DataRow[] dataRow = this.DataExchangeLibraryPath.GetFolderDb(IQuoteContext.LibPath).Select($"Folder='{id?.Replace("'", "''")}'");

                // Only the first matching folder row is used. Its LINGUA_ID must parse as a GUID.
                Guid od = Guid.Parse(dataRow[0].Field<string>("LINGUA_ID"));
                return dbContext.Lingue.Where(obj => obj.Id == od).FirstOrDefault().DescrizioneBreve;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "Directory",
                    RowNumber = -1,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }

            return "";
        }

        /// <summary>
        /// Returns true and overwrites datafile only when the thumbnail of fn, re-encoded in the
        /// format chosen from its file name, hashes differently from datafile's current bytes.
        /// Files that are rewritten are appended to imagesConverted.
        /// </summary>
        internal bool ConvertImageIfChanged(string fn, string datafile, ref List<string> imagesConverted, Guid? dataExchangeId, Brand brand)
        {
            FileInfo fpost = new FileInfo(datafile);
            // Recupero md5 del file

            try
            {
                string md5Source;
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(fpost.FullName))
                    {
                        // Renders the MD5 hash as uppercase hex with no dashes, so it can be
                        // compared directly with the destination hash.
                        md5Source = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                    }
                }

                fpost = new FileInfo(fn);

                System.Drawing.Image img = MediaController.LoadThumbnail(fn);
                MemoryStream ms = new MemoryStream();
                img.Save(ms, MediaController.GetImageFormat(fn));
                // Rewinds the stream so the hash covers the whole encoded image written by Save.
                ms.Position = 0;
                string md5Destination;

                using (var md5 = MD5.Create())
                {
                    // The using block disposes the memory stream once it has been hashed.
                    using (var stream = ms)
                    {
                        md5Destination = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                    }
                }

                // Equal hashes mean the stored file already matches the converted image, so
                // nothing is written and the method returns false.
                if (!md5Destination.Equals(md5Source))
                {
                    imagesConverted.Add(datafile);
                    img.Save(datafile);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // When an exchange id is known, the error is also logged against that exchange.
                // The general log entry below is written in every case.
                if (dataExchangeId.HasValue)
                    new DataExchangeWriteLog(dataExchangeId, null, true)
                    {
                        ProcessName = "Converting file " + brand.Descrizione,
                        ErrorID = 5171,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();

                new DataExchangeWriteLog()
                {
                    ProcessName = "Converting file " + brand.Descrizione,
                    ErrorID = 5171,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }

            // Reached both when the hashes match and after a logged failure.
            return false;
        }
    }
}
