/*
 * Validates a data-exchange model before an .iql export, writing each problem to a text log, and
 * adds attachment files to an existing .iql zip archive. CheckIfIQLIsToCreate runs
 * CheckDataExchangeData, which appends timestamped lines through WriteOnLogFile, and then asks the
 * user whether to continue based on that result and on whether the log holds anything.
 * AddFilesToIQL, EsportaAllegati and EsportaFileArticoli each load the archive into memory, add
 * files under fixed folder names, and save it back to the same path; AddFilesToIQL first stages
 * copies in a folder from GetTemporaryDirectory. FillAllacciamentiLists turns deserialized
 * connection lists into model objects and links them by Guid.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace iQuoteLibraryImport
{
    /// <summary>
    /// Holds only static members; the state they share is on disk, namely the log file passed in by
    /// path and the temporary staging folder.
    /// </summary>
    internal class ImportFunctions
    {
        /// <summary>
        /// Returns true only when export may proceed: the model has no blocking errors and either
        /// the log is empty or the user chooses to continue. Returns false on blocking errors, on
        /// Cancel, when the log cannot be read or is empty when read, or when the log viewer is not
        /// closed with Yes.
        /// </summary>
        public static Boolean CheckIfIQLIsToCreate(DataExchange de, String LogFilePath)
        {
            // Runs the checks first, because they append their messages to the same log file that
            // the prompts below offer to open.
            Boolean noGravErrors = CheckDataExchangeData(de, LogFilePath);

            if (!noGravErrors)
            {
                DialogResult dr = MessageBox.Show("The Export .iql file cannot be created because data errors are present. Would you like to view the Log file?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (dr == DialogResult.Yes)
                {
                    try
                    {
                        // Opens the log with the application the shell associates with its file
                        // type; any failure is only reported, and the method still returns false.
                        System.Diagnostics.Process.Start(LogFilePath);
                    }
                    catch
                    {
                        MessageBox.Show(string.Format("The log file in the path '{0}' cannot be opened", LogFilePath));
                    }
                }
                // Blocking errors always stop the export, whether or not the user looked at the
                // log.
                return false;
            }
            else
            {
                // Each message CheckDataExchangeData writes also clears its flag, so in this
                // branch any content in the log was written before this call; the prompt treats it
                // as rows that will be skipped.
                if (new FileInfo(LogFilePath).Length != 0)
                {
                    // Yes shows the log first, No continues without it, and Cancel falls through
                    // to the final return false.
                    DialogResult dr = MessageBox.Show("Some rows will not be imported due to errors, would you like to see the log file before proceed?", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                    if (dr == DialogResult.Yes)
                    {
                        // Starts empty so that a failed read is handled the same way as an empty
                        // file by the check below.
                        String LogContent = "";
                        try
                        {
                            LogContent = File.ReadAllText(LogFilePath);
                        }
                        catch
                        {
                        }

                        if (!String.IsNullOrEmpty(LogContent))
                        {
                            // The viewer is modal; its Yes result is read here as the user's
                            // decision to go on with the export after reading the log.
                            LogViewer lvForm = new LogViewer(LogContent, true);
                            if (lvForm.ShowDialog() == DialogResult.Yes)
                            {
                                return true;
                            }
                        }
                        else
                            MessageBox.Show(string.Format("The log file in the path '{0}' cannot be opened", LogFilePath));
                    }
                    else if (dr == DialogResult.No)
                        return true;
                }
                else
                {
                    try
                    {
                        // An empty log file carries no information, so it is removed; a failed
                        // delete is ignored and does not stop the export.
                        File.Delete(LogFilePath);
                    }
                    catch
                    {
                    }
                    return true;
                }
            }
            // Reached on Cancel, on an unreadable log, or when the viewer is not closed with Yes.
            return false;
        }
        /// <summary>
        /// Runs every check even after a failure, so the log lists all problems at once. Returns
        /// false as soon as any message is logged, since each write is paired with clearing
        /// noGravErrors; with no log file name the checks still run and only the writes are
        /// skipped.
        /// </summary>
        public static Boolean CheckDataExchangeData(DataExchange de, String LogFileName)
        {
            //Controllo array Articoli
            Boolean noGravErrors = true;
            // Reused by every section below; each value is formatted and written before the next
            // assignment.
            String log;
            if (de.Articolo.Lista != null && de.Articolo.Lista.Count > 0)
            {
                // Only entries of type Articolo need a code; other item types may have an empty
                // code without being reported.
                if (de.Articolo.Lista.Where(a => String.IsNullOrEmpty(a.Codice) && a.Type == TipoArticolo.Articolo).Any())
                {
                    log = String.Format("Error: Items with empty codes are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                // Groups by exact, case-sensitive code and includes every item type; empty strings
                // are kept, so two items with an empty code are reported as a repeated empty code.
                // Example: codes A, A, B give one message saying 'A' is present 2 times.
                var groupByItems = de.Articolo.Lista.Where(i => i.Codice != null).GroupBy(i => i.Codice);
                // The outer test only avoids the loop when nothing repeats; the loop repeats the
                // count test to log one line per repeated key.
                if (groupByItems != null && groupByItems.Where(g => g.Count() > 1).Any())
                {
                    foreach (var group in groupByItems)
                    {
                        if (group != null && group.Count() > 1)
                        {
                            log = String.Format("Error: Items with the Code '{0}' are present {1} times, the Code field cannot be repeated", group.Key, group.Count());
                            ImportFunctions.WriteOnLogFile(LogFileName, log);
                            noGravErrors = false;
                        }
                    }
                }
            }


            //Controllo array ArticoloDescrizione
            if (de.ArticoloDescrizione != null && de.ArticoloDescrizione.Lista.Count > 0)
            {
                // Entries that fail this or the language test are left out of the duplicate
                // grouping below, so they are reported only here.
                if (de.ArticoloDescrizione.Lista.Where(a => a.RifArticolo == null).Any())
                {
                    log = String.Format("Error: Items Descriptions with empty item references are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                if (de.ArticoloDescrizione.Lista.Where(a => a.RifLanguage == null).Any())
                {
                    log = String.Format("Error: Items Descriptions with empty language references are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                // Navigation-type items are excluded, so they may carry several descriptions per
                // language. The key is the item code plus the language short description, both
                // compared case-sensitively.
                var groupByItems = de.ArticoloDescrizione.Lista.Where(ad => ad.RifArticolo != null && ad.RifArticolo.Type != TipoArticolo.Navigazione && ad.RifLanguage != null).GroupBy(x => new { x.RifArticolo.Codice, x.RifLanguage.DescrizioneBreve });
                if (groupByItems != null && groupByItems.Where(g => g.Count() > 1).Any())
                {
                    foreach (var group in groupByItems)
                    {
                        // 3.14
                        // un solo record per coppia di riferimenti ( ArticoloDescrizione.RifArticolo ) + ( ArticoloDescrizione.RifLanguage )
                        if (group != null && group.Count() > 1)
                        {
                            log = String.Format("Error: The Item '{0}' has {1} descriptions for the language '{2}', only one description for language is allowed", group.Key.Codice, group.Count(), group.Key.DescrizioneBreve);
                            ImportFunctions.WriteOnLogFile(LogFileName, log);
                            noGravErrors = false;
                        }
                    }
                }
            }

            //Controllo array Listino
            if (de.Listino.Lista != null && de.Listino.Lista.Count > 0)
            {
                // Null and empty descriptions are both reported here, but only non-null ones take
                // part in the duplicate check below.
                if (de.Listino.Lista.Where(l => String.IsNullOrEmpty(l.Descrizione)).Any())
                {
                    log = String.Format("Error: Price Lists without a Description are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                // Descriptions are compared exactly, so "Base" and "base" count as two different
                // price lists.
                var groupByListini = de.Listino.Lista.Where(l => l.Descrizione != null).GroupBy(l => l.Descrizione);
                if (groupByListini != null && groupByListini.Where(g => g.Count() > 1).Any())
                {
                    foreach (var group in groupByListini)
                    {
                        if (group != null && group.Count() > 1)
                        {
                            log = String.Format("Error: Price Lists with the description '{0}' are present {1} times, the Description field cannot be repeated", group.Key, group.Count());
                            ImportFunctions.WriteOnLogFile(LogFileName, log);
                            noGravErrors = false;
                        }
                    }
                }
            }

            //Controllo array PrezzoListino
            if (de.PrezzoListino.Lista != null && de.PrezzoListino.Lista.Count > 0)
            {
                // Prices missing an item or a price list are reported here and left out of the
                // grouping below.
                if (de.PrezzoListino.Lista.Where(pl => pl.Articolo == null).Any())
                {
                    log = String.Format("Error: Prices without Item references are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                if (de.PrezzoListino.Lista.Where(pl => pl.Listino == null).Any())
                {
                    log = String.Format("Error: Prices without Price List references are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                // Unlike the other duplicate checks, this key is case-insensitive. Example: item
                // codes "ab1" and "AB1" in price list "Retail" form one group keyed ("AB1",
                // "RETAIL") with count 2, and the message prints the upper-case values; a null
                // code or description stays null in the key.
                var groupByItems = de.PrezzoListino.Lista.Where(ad => ad.Articolo != null && ad.Listino != null).GroupBy(x => new { Codice = x.Articolo.Codice == null ? null : x.Articolo.Codice.ToUpper(), Descrizione = x.Listino.Descrizione == null ? null : x.Listino.Descrizione.ToUpper() });
                if (groupByItems != null && groupByItems.Where(g => g.Count() > 1).Any())
                {
                    foreach (var group in groupByItems)
                    {
                        if (group != null && group.Count() > 1)
                        {
                            log = String.Format("Error: The Item '{0}' has {1} prices for the Price List '{2}', only one price for a Price List is allowed", group.Key.Codice, group.Count(), group.Key.Descrizione);
                            ImportFunctions.WriteOnLogFile(LogFileName, log);
                            noGravErrors = false;
                        }
                    }
                }
            }


            //Controllo array Navigazione
            if (de.Navigazione.Lista != null && de.Navigazione.Lista.Count > 1)
            {
                // Flags an entry that has no Next and no Parent and that no other entry points to
                // through Next or Parent, that is, one linked to nothing. Each entry scans the
                // whole list, so the cost grows with the square of the list size.
                if (de.Navigazione.Lista.Where(n => n.Next == null && n.Parent == null && !de.Navigazione.Lista.Where(n2 => (n2.Next != null && n2.Next.Id == n.Id) || (n2.Parent != null && n2.Parent.Id == n.Id)).Any()).Any())
                {
                    log = String.Format("Error: Navigations without references are found");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                // Flags an entry linked to an item of type Articolo when some other entry names it
                // as Parent; such entries must be leaves.
                if (de.Navigazione.Lista.Where(n => n.Articolo != null && n.Articolo.Type == TipoArticolo.Articolo && de.Navigazione.Lista.Where(n2 => n2.Parent != null && n2.Parent.Id == n.Id).Any()).Any())
                {
                    log = String.Format("Error: navigations with Item Codes cannot have sub-navigations");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                // Groups entries by the Id of their Next entry; two entries sharing a Next make a
                // group with count above one.
                var groupByNavigation = de.Navigazione.Lista.Where(ad => ad.Next != null).GroupBy(ad => ad.Next.Id);
                if (groupByNavigation != null && groupByNavigation.Where(g => g.Count() > 1).Any())
                {
                    foreach (var group in groupByNavigation)
                    {
                        if (group != null && group.Count() > 1)
                        {
                            // One identical line is written for each shared Next, without naming
                            // the entries involved.
                            log = String.Format("Error: Two or more navigations are pointing to the same next navigation");
                            ImportFunctions.WriteOnLogFile(LogFileName, log);
                            noGravErrors = false;
                        }
                    }
                }
            }


            //Controllo array ArticoloLegameAccessorio
            if (de.ArticoloLegameAccessorio.Lista != null && de.ArticoloLegameAccessorio.Lista.Count > 0)
            {
                if (de.ArticoloLegameAccessorio.Lista.Where(a => a.RifArticolo == null).Any())
                {
                    log = String.Format("Error: Items Accessories with empty item references are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                if (de.ArticoloLegameAccessorio.Lista.Where(a => a.RifAccessorio == null).Any())
                {
                    log = String.Format("Error: Items Accessories with empty accessory references are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                // The key is the item code plus the accessory code, both case-sensitive; entries
                // missing either reference were reported above and are skipped here.
                var groupByItems = de.ArticoloLegameAccessorio.Lista.Where(ad => ad.RifArticolo != null && ad.RifAccessorio != null).GroupBy(x => new { x.RifArticolo.Codice, AccessoryCode = x.RifAccessorio.Codice });
                if (groupByItems != null && groupByItems.Where(g => g.Count() > 1).Any())
                {
                    foreach (var group in groupByItems)
                    {
                        // 3.3
                        // l'accessorio del relativo articolo non deve essere ripetuto
                        if (group != null && group.Count() > 1)
                        {
                            log = String.Format("Error: The Item '{0}' has as accessory the Item '{1}' {2} times, multiple accessories with the same code for the same item can't exist", group.Key.Codice, group.Key.AccessoryCode, group.Count());
                            ImportFunctions.WriteOnLogFile(LogFileName, log);
                            noGravErrors = false;
                        }
                    }
                }
            }

            // Controllo array AllacciamentoArticolo
            if (de.AllacciamentoArticolo.Lista != null && de.AllacciamentoArticolo.Lista.Count > 0)
            {
                // Only missing references are checked for connections; repeated item and
                // connection pairs are not reported. These messages carry no "Error:" prefix but
                // still block the export.
                if (de.AllacciamentoArticolo.Lista.Where(aa => aa.Articolo == null).Any())
                {
                    log = String.Format("Connections without an item reference are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                if (de.AllacciamentoArticolo.Lista.Where(aa => aa.Allacciamento == null).Any())
                {
                    log = String.Format("Connections without a connection reference are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
            }


            //Controllo array ProprietaIstanzaArticolo
            if (de.ProprietaIstanzaArticolo.Lista != null && de.ProprietaIstanzaArticolo.Lista.Count > 0)
            {
                if (de.ProprietaIstanzaArticolo.Lista.Where(pia => pia.Articolo == null).Any())
                {
                    log = String.Format("Items Properties without item references are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                if (de.ProprietaIstanzaArticolo.Lista.Where(pia => pia.Proprieta == null).Any())
                {
                    log = String.Format("Items Properties without property references are present");
                    ImportFunctions.WriteOnLogFile(LogFileName, log);
                    noGravErrors = false;
                }
                // The key is the item code plus the property InternalName, compared
                // case-sensitively.
                var groupByItems = de.ProprietaIstanzaArticolo.Lista.Where(ad => ad.Articolo != null && ad.Proprieta != null).GroupBy(x => new { x.Articolo.Codice, x.Proprieta.InternalName });
                if (groupByItems != null && groupByItems.Where(g => g.Count() > 1).Any())
                {
                    foreach (var group in groupByItems)
                    {
                        if (group != null && group.Count() > 1)
                        {
                            log = String.Format("Error: The Property '{0}' is set {1} times on the item '{2}', multiple same properties cannot be set on an item", group.Key.InternalName, group.Count(), group.Key.Codice);
                            ImportFunctions.WriteOnLogFile(LogFileName, log);
                            noGravErrors = false;
                        }
                    }
                }
            }

            // True only when none of the checks above wrote a message.
            return noGravErrors;
        }

        /// <summary>
        /// Stages the listed files in a temporary folder and adds them to the .iql zip under
        /// Technics, Pictures, CadBlocks and RevitFamilies, then saves the archive over IQLPath.
        /// Returns null on success or when there is nothing to add, and a message when a staging
        /// folder cannot be made or saving fails; single copy failures are only shown to the user.
        /// </summary>
        public static String AddFilesToIQL(String IQLPath, List<String> FilesToAdd)
        {
            String ret = "";
            // The archive is read from this in-memory copy, so no handle on IQLPath stays open
            // when Save later writes to that same path.
            MemoryStream ms = new MemoryStream();

            using (FileStream file = File.Open(IQLPath, FileMode.Open))
            {
                file.CopyTo(ms);
                file.Close();
            }
            ms.Seek(0, SeekOrigin.Begin);
            using (var ziparchive = DevExpress.Compression.ZipArchive.Read(ms, Encoding.Default, false))
            {
                // Returns before any temporary folder is created, so an empty or null list leaves
                // the archive untouched and looks like success to the caller.
                if (FilesToAdd == null ||
                   (FilesToAdd != null && FilesToAdd.Count == 0))
                    return null;

                // Each list is chosen by extension without regard to case; entries with any other
                // extension, and null entries, are ignored.
                List<String> PDFFiles = FilesToAdd.Where(fta => fta != null && fta.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)).ToList();
                List<String> ImageFiles = FilesToAdd.Where(fta => fta != null && fta.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase)).ToList();
                List<String> ImageDWGFiles = FilesToAdd.Where(fta => fta != null && fta.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase)).ToList();
                List<String> ImageRFAFiles = FilesToAdd.Where(fta => fta != null && fta.EndsWith(".rfa", StringComparison.OrdinalIgnoreCase)).ToList();

                // One random folder holds all four subfolders, so a single recursive delete at the
                // end removes all staged copies.
                string appdata = GetTemporaryDirectory();

                if (PDFFiles != null && PDFFiles.Count > 0)
                {
                    // The path ends with a separator, and FullName keeps it, so the file names and
                    // language folder appended below need none of their own.
                    DirectoryInfo diPDF = Directory.CreateDirectory(appdata + "/Technics/");

                    if (diPDF == null)
                    {
                        try
                        {
                            Directory.Delete(appdata, true);
                        }
                        catch
                        {
                        }

                        return "Export error: the temporary directory needed to for the IQL file could not be created in the path " + appdata;
                    }
                    else
                    {
                        foreach (var PDFFile in PDFFiles)
                        {
                            // A PDF entry is expected as three parts joined by "<<": the second is
                            // a language folder name and the third is the source path, while the
                            // first part is not used. Entries that do not split into exactly three
                            // parts are skipped without a log line.
                            String[] parts = PDFFile.Split(new string[] { "<<" }, StringSplitOptions.None).ToArray();
                            if (parts != null && parts.Count() == 3)
                            {
                                String FilePath = parts[2];
                                String LangId = parts[1];

                                // Example: language part "it-IT" and source "C:\docs\a.pdf" give
                                // the copy Technics\it-IT\a.pdf inside the staging folder.
                                String LangDeeptPath = String.Format("{0}{1}", diPDF.FullName, LangId);

                                String LangFilePath = String.Format(@"{0}\{2}", LangDeeptPath, LangId, Path.GetFileName(FilePath));

                                try
                                {
                                    if (!Directory.Exists(LangDeeptPath))
                                        Directory.CreateDirectory(LangDeeptPath);

                                    // File.Copy without the overwrite flag fails when the target
                                    // exists, so a second PDF with the same file name for the same
                                    // language is logged as not copied.
                                    File.Copy(FilePath, LangFilePath);
                                }
                                catch
                                {
                                    ret += String.Format("[{0}] - '{1}' could not be copied\r\n", DateTime.Now, FilePath);
                                }
                            }
                        }
                    }

                    // Adds the whole staged tree, language subfolders included, under the Technics
                    // folder of the archive.
                    ziparchive.AddDirectory(diPDF.FullName, "Technics\\");
                }

                if (ImageFiles != null && ImageFiles.Count > 0)
                {
                    DirectoryInfo di = Directory.CreateDirectory(appdata + "/Pictures/");

                    if (di == null)
                    {
                        try
                        {
                            Directory.Delete(appdata, true);
                        }
                        catch
                        {
                        }

                        return "Export error: the temporary directory needed for the IQL file could not be created in the path " + appdata;
                    }
                    else
                    {
                        foreach (var ImageFile in ImageFiles)
                        {
                            String TempFilePath = ImageFile;
                            String NewTempFilePath = "";
                            // An entry prefixed with "|Logo|" is copied under the fixed name
                            // Logo.jpg; Substring(6) removes exactly that six-character prefix to
                            // get the source path.
                            if (TempFilePath.StartsWith("|Logo|"))
                            {
                                NewTempFilePath = di.FullName + "Logo.jpg";
                                TempFilePath = TempFilePath.Substring(6);
                            }
                            else
                                NewTempFilePath = di.FullName + System.IO.Path.GetFileName(TempFilePath);

                            try
                            {
                                File.Copy(TempFilePath, NewTempFilePath);
                            }
                            catch
                            {
                                // The log line shows the entry as passed in, including any
                                // "|Logo|" prefix.
                                ret += String.Format("[{0}] - '{1}' could not be copied\r\n", DateTime.Now, ImageFile);
                            }
                        }
                    }

                    ziparchive.AddDirectory(di.FullName, "Pictures\\");
                }

                if (ImageDWGFiles != null && ImageDWGFiles.Count > 0)
                {
                    DirectoryInfo di = Directory.CreateDirectory(appdata + "/CadBlocks/");

                    if (di == null)
                    {
                        try
                        {
                            Directory.Delete(appdata, true);
                        }
                        catch
                        {
                        }

                        return "Export error: the temporary directory needed for the IQL file could not be created in the path " + appdata;
                    }
                    else
                    {
                        foreach (var ImageFile in ImageDWGFiles)
                        {
                            // CAD files are copied flat by file name, with no language folders.
                            var NewTempFilePath = di.FullName + System.IO.Path.GetFileName(ImageFile);

                            try
                            {
                                File.Copy(ImageFile, NewTempFilePath);
                            }
                            catch
                            {
                                ret += String.Format("[{0}] - '{1}' could not be copied\r\n", DateTime.Now, ImageFile);
                            }
                        }
                    }

                    ziparchive.AddDirectory(di.FullName, "CadBlocks\\");
                }

                if (ImageRFAFiles != null && ImageRFAFiles.Count > 0)
                {
                    DirectoryInfo di = Directory.CreateDirectory(appdata + "/RevitFamilies/");

                    if (di == null)
                    {
                        try
                        {
                            Directory.Delete(appdata, true);
                        }
                        catch
                        {
                        }

                        return "Export error: the temporary directory needed for the IQL file could not be created in the path " + appdata;
                    }
                    else
                    {
                        foreach (var RevitFile in ImageRFAFiles)
                        {
                            // Revit files are staged the same flat way as the CAD files above.
                            var NewTempFilePath = di.FullName + System.IO.Path.GetFileName(RevitFile);

                            try
                            {
                                File.Copy(RevitFile, NewTempFilePath);
                            }
                            catch
                            {
                                ret += String.Format("[{0}] - '{1}' could not be copied\r\n", DateTime.Now, RevitFile);
                            }
                        }
                    }

                    ziparchive.AddDirectory(di.FullName, "RevitFamilies\\");
                }

                // Copy failures do not stop the export; the user may read them, and the archive is
                // still saved with the files that were copied.
                if (!String.IsNullOrEmpty(ret))
                {
                    DialogResult dr = MessageBox.Show("Some files could not be copied into the IQL file, would you like to see the log file?", "Warning", MessageBoxButtons.YesNo);
                    if (dr == DialogResult.Yes)
                    {
                        LogViewer lvForm = new LogViewer(ret, false);
                        lvForm.ShowDialog();
                    }
                }

                try
                {
                    // Save writes the in-memory archive, with the added folders, over the original
                    // file at IQLPath.
                    ziparchive.Save(IQLPath);
                }
                catch (Exception)
                {
                    return "Save Error: the attached files could not be saved in the IQL file";
                }

                try
                {
                    // Removes every staged copy; a failure here is ignored and the method still
                    // reports success.
                    Directory.Delete(appdata, true);
                }
                catch
                {
                }
            }


            return null;
        }

        /// <summary>
        /// Returns a newly created folder with a random name under the user's temp path; the
        /// returned path has no trailing separator, so callers add their own.
        /// </summary>
        public static String GetTemporaryDirectory()
        {
            string tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempDirectory);
            return tempDirectory;
        }

        /// <summary>
        /// Appends one line to the log file, prefixed with the current date and time and ending in
        /// CRLF; NewLine puts an empty line before it. A null or empty file name writes nothing,
        /// and write errors are swallowed, so logging never throws.
        /// </summary>
        public static void WriteOnLogFile(String LogFileName, String Line, Boolean NewLine = false)
        {
            Line = String.Format("[{0}] - {1}\r\n", DateTime.Now, Line);
            if (NewLine)
                Line = "\r\n" + Line;

            if (String.IsNullOrEmpty(LogFileName))
                return;

            try
            {
                // File.AppendText creates the file when it does not exist, so the first logged
                // message also creates the log.
                using (StreamWriter sw = File.AppendText(LogFileName))
                {
                    sw.Write(Line);
                    sw.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Converts the four deserialized lists into model objects and appends them to the four
        /// output lists the caller passes in. Nothing is added unless all four source lists are
        /// present.
        /// </summary>
        public static void FillAllacciamentiLists(List<TipoAllacciamento> ListTipoAllacciamento, //
                                                  List<Proprieta> ListProprieta, //
                                                  List<Allacciamento> ListAllacciamento, //
                                                  List<ProprietaTipoAllacciamento> ListProprietaTipoAllacciamento, //
                                                  AllacciamentoList iqAllacciamenti, //
                                                  TipiAllacciamentoList iqTipoAllacciamentoList, //
                                                  ProprietaList iqProprietaList, //
                                                  ProprietaTipoAllacciamentoList iqProprietaTipoAllacciamentoList //
            )
        {
            if (iqAllacciamenti.Allacciamento != null && //
                iqTipoAllacciamentoList.TipoAllacciamento != null && //
                iqProprietaTipoAllacciamentoList.ProprietaTipoAllacciamento != null && //
                iqProprietaList.Proprieta != null
                )
            {
                //Tipi Allacciamenti
                foreach (var TipoAllacciamentoFromIQL in iqTipoAllacciamentoList.TipoAllacciamento)
                {
                    var TipoAllacciamentoToConvert = new TipoAllacciamento
                    {
                        Id = Guid.Parse(TipoAllacciamentoFromIQL.Id),
                        Codice = TipoAllacciamentoFromIQL.Codice
                    };
                    ListTipoAllacciamento.Add(TipoAllacciamentoToConvert);
                }

                //Proprietà
                foreach (var ProprietaFromIQL in iqProprietaList.Proprieta)
                {
                    var ProprietaToConvert = new Proprieta
                    {
                        Id = Guid.Parse(ProprietaFromIQL.Id),
                        InternalName = ProprietaFromIQL.InternalName,
                        ValueType = ProprietaFromIQL.ValueType == 0 ? ValueTypes.Text : ValueTypes.Html,
                        System = ProprietaFromIQL.System == 0 ? false : true
                    };
                    ListProprieta.Add(ProprietaToConvert);
                }


                foreach (var AllacciamentoToConvert in iqAllacciamenti.Allacciamento)
                {
                    var AllacciamentoToAdd = new Allacciamento
                    {
                        Id = Guid.Parse(AllacciamentoToConvert.Id),
                        Codice = AllacciamentoToConvert.Codice,
                        Filelegenda = AllacciamentoToConvert.Filelegenda,
                        Filemarcatura = AllacciamentoToConvert.Filemarcatura,
                        Layer = AllacciamentoToConvert.Layer,
                        Bitmap = AllacciamentoToConvert.Bitmap,
                        Type = ListTipoAllacciamento.Where(l => l.Id == Guid.Parse(AllacciamentoToConvert.Type_Id)).FirstOrDefault()
                    };
                    ListAllacciamento.Add(AllacciamentoToAdd);
                }

                //ProprietaTipoAllacciamento
                foreach (var ProprietaTipoAllacciamentoToConvert in iqProprietaTipoAllacciamentoList.ProprietaTipoAllacciamento)
                {
                    var ProprietaTipoAllacciamentoToAdd = new ProprietaTipoAllacciamento
                    {
                        Id = Guid.Parse(ProprietaTipoAllacciamentoToConvert.Id),
                        ValueType = ProprietaTipoAllacciamentoToConvert.ValueType == 0 ? ValueTypes.Text : ValueTypes.Html,
                        Proprieta = ListProprieta.Where(p => p.Id == Guid.Parse(ProprietaTipoAllacciamentoToConvert.Proprieta_Id)).FirstOrDefault(),
                        TipoAllacciamento = ListTipoAllacciamento.Where(ta => ta.Id == Guid.Parse(ProprietaTipoAllacciamentoToConvert.TipoAllacciamento_Id)).FirstOrDefault()
                    };
                    ListProprietaTipoAllacciamento.Add(ProprietaTipoAllacciamentoToAdd);
                }
            }
        }

        /// <summary>
        /// Adds the top-level files of DirectoryPath, without subfolders, to the archive under
        /// Allegati and saves it back to OutputFileName. When the folder does not exist the archive
        /// is not saved at all.
        /// </summary>
        internal static void EsportaAllegati(string OutputFileName, string DirectoryPath)
        {
            // Loading into memory first closes the file before Save writes back to the same path.
            MemoryStream ms = new MemoryStream();

            using (FileStream file = File.Open(OutputFileName, FileMode.Open))
            {
                file.CopyTo(ms);
                file.Close();
            }
            ms.Seek(0, SeekOrigin.Begin);
            using (var ziparchive = DevExpress.Compression.ZipArchive.Read(ms, Encoding.Default, false))
            {
                if (Directory.Exists(DirectoryPath))
                {
                    var filenames = Directory.GetFiles(DirectoryPath);
                    ziparchive.AddFiles(filenames, "Allegati/");
                    ziparchive.Save(OutputFileName);
                }
            }
        }

        /// <summary>
        /// Adds the files of DirectoryPath under a folder chosen by tipo and saves the archive back
        /// to OutputFileName. Any tipo other than 0, 1 or 2 adds nothing, but the archive is still
        /// saved as long as the folder exists.
        /// </summary>
        internal static void EsportaFileArticoli(string OutputFileName, string DirectoryPath, Int32 tipo)
        {
            MemoryStream ms = new MemoryStream();

            using (FileStream file = File.Open(OutputFileName, FileMode.Open))
            {
                file.CopyTo(ms);
                file.Close();
            }
            ms.Seek(0, SeekOrigin.Begin);
            using (var ziparchive = DevExpress.Compression.ZipArchive.Read(ms, Encoding.Default, false))
            {
                if (Directory.Exists(DirectoryPath))
                {
                    if (tipo == 0) // Pittogramma
                    {
                        var filenames = Directory.GetFiles(DirectoryPath);
                        ziparchive.AddFiles(filenames, "Pictures/");
                    }
                    else if (tipo == 1) // Tav. tecnica
                    {
                        var filenames = Directory.GetFiles(DirectoryPath);
                        ziparchive.AddFiles(filenames, "CadBlocks/");
                    }
                    else if (tipo == 2) // Tav. tecnica
                    {
                        // Only this case searches subfolders; each file goes to a Technics
                        // subfolder named after the culture for its parent folder name.
                        var filenames = Directory.GetFiles(DirectoryPath, "*.*", SearchOption.AllDirectories);
                        foreach (var filename in filenames)
                        {
                            // Slashes are normalised first, so the second-to-last part is always
                            // the name of the folder that holds the file.
                            var fn = filename.Replace( '/', '\\');
                            var fnSplitted = fn.Split('\\');
                            // Example: file "C:\docs\DE\manual.pdf" gives "DE", which maps to
                            // "de-DE", so the file is added under Technics/de-DE.
                            var sigla = fnSplitted[fnSplitted.Length -2];
                            // Files whose parent folder name matches the output file name without
                            // extension, compared without case, are skipped; for output
                            // "Catalog.iql" that is any folder named "catalog".
                            if (!sigla.Equals(Path.GetFileNameWithoutExtension( OutputFileName), StringComparison.OrdinalIgnoreCase))
                                ziparchive.AddFile(filename, "Technics/"+ GetLinguaDaSigla(sigla));
                        }
                    }
                    
                    ziparchive.Save(OutputFileName);
                }
            }
        }

        /// <summary>
        /// Maps a folder abbreviation to a culture name for the archive path. Matching is exact and
        /// case-sensitive, so "de" or any unknown value is returned unchanged and used as the
        /// folder name as it stands.
        /// </summary>
        private static string GetLinguaDaSigla(string sigla)
        {
            switch (sigla)
            {
                case "IT": return "it-IT";
                case "DE": return "de-DE";
                case "FR": return "fr-FR";
                case "ES": return "es-ES";
                // Here and in several cases below the abbreviation is a country code, not the
                // language code of the culture returned, for example SE gives sv-SE and DK gives
                // da-DK.
                case "SE": return "sv-SE";
                case "NL": return "nl-NL";
                case "PT": return "pt-PT";
                case "GR": return "el-GR";
                case "FI": return "fi-FI";
                case "DK": return "da-DK";
                case "NO": return "nn-NO";
                case "CZ": return "cs-CZ";
                case "HR": return "hr-HR";
                case "SK": return "sk-SK";
                case "TR": return "tr-TR";
                case "RU": return "ru-RU";
                case "HU": return "hu-HU";
                case "EE": return "et-EE";
                case "LV": return "lv-LV";
                case "LT": return "lt-LT";
                // CH, BE and AT map to one regional culture each, namely de-CH, nl-BE and de-AT.
                case "CH": return "de-CH";
                case "BE": return "nl-BE";
                case "TH": return "th-TH";
                case "PL": return "pl-PL";
                case "SI": return "sl-SI";
                case "JP": return "ja-JP";
                case "CN": return "zh-CN";
                case "BG": return "bg-BG";
                case "RO": return "ro-RO";
                case "IL": return "he-IL";
                case "AT": return "de-AT";
                case "VN": return "vi-VN";
                default: return sigla;
            }
        }
    }
}
