/*
 * Checks an imported data exchange for missing references and duplicate keys, writes each problem
 * to a log file and asks the user through message boxes whether to view the log or go on; it also
 * adds files to an existing zip archive and turns imported list records into model objects.
 * ValidateAndConfirmFile runs ValidateExchangeContents, which appends one timestamped line per
 * problem through AppendLog, and then decides from the result and the log's size whether the
 * import may proceed. The archive methods each read the whole zip into memory, add entries from
 * disk or from a temporary workspace made by CreateTempWorkspace, and save back over the same
 * path. Navigation checks go through small nested classes that carry the exchange or the node
 * under test, so that their methods can serve as LINQ predicates. All user-visible text comes from
 * StringResources by numeric key.
 */
using System;

using System.IO;

using System.Linq;

using System.Text;

using System.Collections.Generic;

using System.Windows.Forms;

using velsaVex.DataExchange;

using velsaVex.Models;

using iQuoteLibraryImport;

using System.Diagnostics;

using DevExpress.Compression;

namespace EmbeddedResources {
 /// <summary>
 /// Holds only static helpers; the nested classes below exist only to supply predicates to LINQ
 /// queries in ValidateExchangeContents.
 /// </summary>
 class ImportValidator
  {
    /// <summary>
    /// Returns true when the import may continue. A validation failure always returns false, after
    /// optionally opening the log with its associated program. On success the log's size decides:
    /// an empty log is deleted and the import continues. A non-empty log triggers a Yes/No/Cancel
    /// prompt, where No continues, Cancel stops, and Yes shows the log and continues only if the
    /// viewer itself closes with Yes. The log file must exist when validation passes, since
    /// FileInfo.Length throws for a missing file.
    /// </summary>
    public static Boolean ValidateAndConfirmFile(DataExchange exchange, String logPath)
      {
        if (!ValidateExchangeContents(exchange, logPath))
          {
            // The user chooses whether to open the log; either way the method returns false below.
            if (MessageBox.Show(StringResources.GetString(9550), StringResources.GetString(9768), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
              {
                try
                  {
                    // Process.Start with a file path opens it with the shell-associated
                    // application; the returned process is not used.
                    var process = Process.Start(logPath);
                  }
                catch
                  {
                    // If no viewer can be launched, the log path is shown in a message instead.
                    var openResult = MessageBox.Show(string.Format(StringResources.GetString(9783), logPath));
                  }
              }
            return false;
          }
        // Every check in ValidateExchangeContents that appends to the log also marks the exchange
        // invalid, so a non-empty log at this point holds lines written before this validation
        // ran.
        if (new FileInfo(logPath).Length != 0)
          {
            var answer = MessageBox.Show(StringResources.GetString(9878), StringResources.GetString(9768), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
            if (answer == DialogResult.Yes)
              {
                // Starts empty so that a failed read leaves it empty and falls into the message
                // branch below.
                var logText = "";
                try
                  {
                    // Read errors are swallowed; the empty text then leads to the path message
                    // instead of the viewer.
                    logText = File.ReadAllText(logPath);
                  }
                catch
                  {
                  }
                if (!string.IsNullOrEmpty(logText))
                  {
                    // The second argument is true here and false in BuildExchangeArchive. Only
                    // this call uses the viewer's result, returning true just on Yes; any other
                    // result falls through to return false.
                    var viewer = new LogViewer(logText, true);
                    if (viewer.ShowDialog() == DialogResult.Yes) return true;
                  }
                else
                  {
                    var readResult = MessageBox.Show(string.Format(StringResources.GetString(9783), logPath));
                  }
              }
            else if (answer == DialogResult.No)
              {
                // No means continue without viewing the log; Cancel, like an unreadable log,
                // reaches the final return false.
                return true;
              }
          }
        else
          {
            try
              {
                // An empty log is removed; a delete failure is ignored and does not block the
                // import.
                File.Delete(logPath);
              }
            catch
              {
              }
            return true;
          }
        // Reached after Cancel, after the viewer closes without Yes, or when the log could not be
        // read.
        return false;
      }

    /// <summary>
    /// Runs every section check regardless of earlier failures, so one call logs all problems at
    /// once; the result is false if any check appended a line. Each section is skipped when its
    /// Lista is null or empty. Missing-reference checks log one fixed message per kind, however
    /// many items fail, while duplicate checks log one message per duplicated key, with the key and
    /// its count. Sections reached with plain member access need their container object to be
    /// non-null; only ArticoloDescrizione is reached through a null-conditional.
    /// </summary>
    public static Boolean ValidateExchangeContents(DataExchange exchange, String logPath)
      {
        // The context carries the exchange so that its instance methods can be passed as
        // predicates to the navigation queries.
        var context = new ValidationContext();
        context.Exchange = exchange;
        var isValid = true;
        if (context.Exchange.Articolo.Lista != null)
          {
            if (context.Exchange.Articolo.Lista.Count > 0)
              {
                // Only items of type Articolo need a code; items of other types with an empty code
                // pass. One message covers all such items.
                if (context.Exchange.Articolo.Lista.Where(item => String.IsNullOrEmpty(item.Codice) && (item.Type == TipoArticolo.Articolo)).Any())
                  {
                    var message = string.Format(StringResources.GetString(10072));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                // Null codes are left out of the grouping, but empty strings are kept, so two
                // items with an empty code also count as a duplicate. Grouping uses ordinal,
                // case-sensitive string equality: codes A, A, b, B give one group A with count 2
                // and no message for b and B.
                var codeGroups = context.Exchange.Articolo.Lista.Where(articolo => articolo.Codice != null).GroupBy(articolo => articolo.Codice, articolo => articolo);
                if (codeGroups != null)
                  {
                    // The Any pre-check only skips the loop when nothing is duplicated; the loop
                    // itself re-tests each group's count.
                    if (codeGroups.Where(group => group.Count() > 1).Any())
                      {
                        foreach (var codeGroup in codeGroups)
                          {
                            if (codeGroup != null)
                              {
                                if (codeGroup.Count() > 1)
                                  {
                                    // Arguments are the duplicated code and how many items share
                                    // it.
                                    var message = string.Format(StringResources.GetString(10155), codeGroup.Key, codeGroup.Count());
                                    AppendLog(logPath, message);
                                    isValid = false;
                                  }
                              }
                          }
                      }
                  }
              }
          }
        if (context.Exchange.ArticoloDescrizione?.Lista != null)
          {
            if (context.Exchange.ArticoloDescrizione.Lista.Count > 0)
              {
                // Descriptions with a null article or language are reported here, once per kind,
                // and are excluded from the duplicate grouping below.
                if (context.Exchange.ArticoloDescrizione.Lista.Where(item => item.RifArticolo == null).Any())
                  {
                    var message = string.Format(StringResources.GetString(10335));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                if (context.Exchange.ArticoloDescrizione.Lista.Where(item => item.RifLanguage == null).Any())
                  {
                    var message = string.Format(StringResources.GetString(10465));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                // Duplicates are keyed on the article's code plus the language's short
                // description, so two descriptions of one article in one language collide.
                // Descriptions of Gruppo articles are excluded and may repeat freely. Both key
                // parts compare case-sensitively, and a null code or short description is a valid
                // key value.
                var descriptionGroups = context.Exchange.ArticoloDescrizione.Lista.Where(description => (description.RifArticolo != null) && (description.RifArticolo.Type != TipoArticolo.Gruppo) && (description.RifLanguage != null)).GroupBy(entry => new { entry.RifArticolo.Codice, entry.RifLanguage.DescrizioneBreve }, entry => entry);
                if (descriptionGroups != null)
                  {
                    if (descriptionGroups.Where(group => group.Count() > 1).Any())
                      {
                        foreach (var descriptionGroup in descriptionGroups)
                          {
                            if (descriptionGroup != null)
                              {
                                if (descriptionGroup.Count() > 1)
                                  {
                                    // Arguments are article code, count, then language short
                                    // description.
                                    var message = string.Format(StringResources.GetString(10603), descriptionGroup.Key.Codice, descriptionGroup.Count(), descriptionGroup.Key.DescrizioneBreve);
                                    AppendLog(logPath, message);
                                    isValid = false;
                                  }
                              }
                          }
                      }
                  }
              }
          }
        if (context.Exchange.Listino.Lista != null)
          {
            if (context.Exchange.Listino.Lista.Count > 0)
              {
                // Null and empty descriptions are both reported, but only null ones are dropped
                // from the grouping below, so several empty ones also show up as a duplicate.
                if (context.Exchange.Listino.Lista.Where(listino => String.IsNullOrEmpty(listino.Descrizione)).Any())
                  {
                    var message = string.Format(StringResources.GetString(10827));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                // Price list descriptions act as the unique key; grouping is exact and
                // case-sensitive.
                var listinoGroups = context.Exchange.Listino.Lista.Where(listino => listino.Descrizione != null).GroupBy(listino => listino.Descrizione, listino => listino);
                if (listinoGroups != null)
                  {
                    if (listinoGroups.Where(group => group.Count() > 1).Any())
                      {
                        foreach (var listinoGroup in listinoGroups)
                          {
                            if (listinoGroup != null)
                              {
                                if (listinoGroup.Count() > 1)
                                  {
                                    var message = string.Format(StringResources.GetString(10932), listinoGroup.Key, listinoGroup.Count());
                                    AppendLog(logPath, message);
                                    isValid = false;
                                  }
                              }
                          }
                      }
                  }
              }
          }
        if (context.Exchange.PrezzoListino.Lista != null)
          {
            if (context.Exchange.PrezzoListino.Lista.Count > 0)
              {
                // Prices with a null article or price list are reported once per kind and left out
                // of the grouping.
                if (context.Exchange.PrezzoListino.Lista.Where(prezzo => (prezzo.Articolo == null)).Any())
                  {
                    var message = string.Format(StringResources.GetString(11152));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                if (context.Exchange.PrezzoListino.Lista.Where(prezzo => (prezzo.Listino == null)).Any())
                  {
                    var message = string.Format(StringResources.GetString(11251));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                // Unlike the other sections, this key is upper-cased before grouping: a price for
                // code ab on list x and one for AB on X fall into one group with count 2 and key
                // AB, X. ToUpper uses the current culture. Null codes or descriptions stay null
                // and group together.
                var prezzoGroups = context.Exchange.PrezzoListino.Lista.Where(prezzo => (prezzo.Articolo != null) && (prezzo.Listino != null)).GroupBy(entry => new { Codice = entry.Articolo.Codice == null ? null : entry.Articolo.Codice.ToUpper(), Descrizione = entry.Listino.Descrizione == null ? null : entry.Listino.Descrizione.ToUpper() }, entry => entry);
                if (prezzoGroups != null)
                  {
                    if (prezzoGroups.Where(group => group.Count() > 1).Any())
                      {
                        foreach (var prezzoGroup in prezzoGroups)
                          {
                            if (prezzoGroup != null)
                              {
                                if (prezzoGroup.Count() > 1)
                                  {
                                    // The message shows the upper-cased key, not the text as
                                    // written in the data.
                                    var message = string.Format(StringResources.GetString(11362), prezzoGroup.Key.Codice, prezzoGroup.Count(), prezzoGroup.Key.Descrizione);
                                    AppendLog(logPath, message);
                                    isValid = false;
                                  }
                              }
                          }
                      }
                  }
              }
          }
        if (context.Exchange.Navigazione.Lista != null)
          {
            // The navigation checks need at least two entries; a one-entry list passes without any
            // navigation check.
            if (context.Exchange.Navigazione.Lista.Count > 1)
              {
                // IsUnlinkedRoot flags entries with no Next and no Parent that no other entry
                // points to. Each call scans the whole list, so this check grows with the square
                // of the list length.
                if (context.Exchange.Navigazione.Lista.Where(context.IsUnlinkedRoot).Any())
                  {
                    var message = string.Format(StringResources.GetString(11574));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                // Flags any entry that is tied to an article of type Articolo and is also the
                // parent of another entry.
                if (context.Exchange.Navigazione.Lista.Where(context.HasArticoloChildNavigation).Any())
                  {
                    var message = string.Format(StringResources.GetString(11669));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                // Groups by the Id of the Next target, so two entries naming the same successor
                // conflict. Entries with a null Next are excluded.
                var nextGroups = context.Exchange.Navigazione.Lista.Where(navigation => navigation.Next != null).GroupBy(navigation => navigation.Next.Id, navigation => navigation);
                if (nextGroups != null)
                  {
                    if (nextGroups.Where(group => group.Count() > 1).Any())
                      {
                        foreach (var nextGroup in nextGroups)
                          {
                            if (nextGroup != null)
                              {
                                if (nextGroup.Count() > 1)
                                  {
                                    // The message takes no arguments, so it is written once per
                                    // shared successor with nothing to tell the groups apart.
                                    var message = string.Format(StringResources.GetString(11794));
                                    AppendLog(logPath, message);
                                    isValid = false;
                                  }
                              }
                          }
                      }
                  }
              }
          }
        if (context.Exchange.ArticoloLegameAccessorio.Lista != null)
          {
            if (context.Exchange.ArticoloLegameAccessorio.Lista.Count > 0)
              {
                // Null article or accessory references are reported once per kind and excluded
                // from the grouping.
                if (context.Exchange.ArticoloLegameAccessorio.Lista.Where(item => item.RifArticolo == null).Any())
                  {
                    var message = string.Format(StringResources.GetString(11938));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                if (context.Exchange.ArticoloLegameAccessorio.Lista.Where(item => item.RifAccessorio == null).Any())
                  {
                    var message = string.Format(StringResources.GetString(12065));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                // The key is the pair of article code and accessory code; the anonymous type needs
                // a distinct member name because both values come from a property named Codice.
                var legameGroups = context.Exchange.ArticoloLegameAccessorio.Lista.Where(legame => (legame.RifArticolo != null) && (legame.RifAccessorio != null)).GroupBy(entry => new { entry.RifArticolo.Codice, AccessoryCode = entry.RifAccessorio.Codice }, entry => entry);
                if (legameGroups != null)
                  {
                    if (legameGroups.Where(group => group.Count() > 1).Any())
                      {
                        foreach (var legameGroup in legameGroups)
                          {
                            if (legameGroup != null)
                              {
                                if (legameGroup.Count() > 1)
                                  {
                                    // Arguments are article code, accessory code, then count; this
                                    // order differs from the other duplicate messages.
                                    var message = string.Format(StringResources.GetString(12203), legameGroup.Key.Codice, legameGroup.Key.AccessoryCode, legameGroup.Count());
                                    AppendLog(logPath, message);
                                    isValid = false;
                                  }
                              }
                          }
                      }
                  }
              }
          }
        if (context.Exchange.AllacciamentoArticolo.Lista != null)
          {
            if (context.Exchange.AllacciamentoArticolo.Lista.Count > 0)
              {
                // This section only checks for null references; it has no duplicate check.
                if (context.Exchange.AllacciamentoArticolo.Lista.Where(item => item.Articolo == null).Any())
                  {
                    var message = string.Format(StringResources.GetString(12473));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                if (context.Exchange.AllacciamentoArticolo.Lista.Where(item => item.Allacciamento == null).Any())
                  {
                    var message = string.Format(StringResources.GetString(12572));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
              }
          }
        if (context.Exchange.ProprietaIstanzaArticolo.Lista != null)
          {
            if (context.Exchange.ProprietaIstanzaArticolo.Lista.Count > 0)
              {
                if (context.Exchange.ProprietaIstanzaArticolo.Lista.Where(item => item.Articolo == null).Any())
                  {
                    var message = string.Format(StringResources.GetString(12681));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                if (context.Exchange.ProprietaIstanzaArticolo.Lista.Where(item => item.Proprieta == null).Any())
                  {
                    var message = string.Format(StringResources.GetString(12786));
                    AppendLog(logPath, message);
                    isValid = false;
                  }
                // The key is the article code plus the property's InternalName, so each property
                // may be set at most once per article code.
                var istanzaGroups = context.Exchange.ProprietaIstanzaArticolo.Lista.Where(istanza => (istanza.Articolo != null) && (istanza.Proprieta != null)).GroupBy(entry => new { entry.Articolo.Codice, entry.Proprieta.InternalName }, entry => entry);
                if (istanzaGroups != null)
                  {
                    if (istanzaGroups.Where(group => group.Count() > 1).Any())
                      {
                        foreach (var istanzaGroup in istanzaGroups)
                          {
                            if (istanzaGroup != null)
                              {
                                if (istanzaGroup.Count() > 1)
                                  {
                                    // Arguments are InternalName, count, then article code.
                                    var message = string.Format(StringResources.GetString(12899), istanzaGroup.Key.InternalName, istanzaGroup.Count(), istanzaGroup.Key.Codice);
                                    AppendLog(logPath, message);
                                    isValid = false;
                                  }
                              }
                          }
                      }
                  }
              }
          }
        return isValid;
      }

    /// <summary>
    /// Adds the given files to the existing zip at archivePath and saves it over the same path.
    /// Entries are sorted into up to four lists by file-name suffix; each list is copied into its
    /// own subfolder of a fresh temp workspace, and each subfolder is added to the archive under
    /// its own folder name. Returns null on success, including when files is null or empty, in
    /// which case nothing is saved. Returns a message when a subfolder cannot be made or the save
    /// fails. Failed copies do not change the return value; they are collected and can be shown to
    /// the user.
    /// </summary>
    public static String BuildExchangeArchive(String archivePath, List<String> files)
      {
        // Collects one timestamped line per failed copy, formatted with the same template in every
        // section.
        var errors = "";
        // The whole archive is copied into memory and the file is closed before reading, so no
        // handle on archivePath is open when Save later writes to that same path.
        var buffer = new MemoryStream();
        using (FileStream file = File.Open(archivePath, FileMode.Open))
          {
            file.CopyTo(buffer);
            file.Close();
          }
        // Rewinds the buffer, which CopyTo left at its end; without this the zip reader would
        // start past the data.
        buffer.Seek(0, System.IO.SeekOrigin.Begin);
        using (var archive = ZipArchive.Read(buffer, Encoding.Default, false))
          {
            // Equivalent to files being non-null with at least one entry; otherwise the archive is
            // neither changed nor saved and null is returned.
            if (files != null && !(files != null && files.Count == 0))
              {
                // The four suffix filters are independent and case-insensitive, so an entry ending
                // in more than one suffix goes into each matching list, and entries matching none
                // are ignored. Null entries are skipped.
                var suffixOneFiles = files.Where(path => path != null && path.EndsWith(StringResources.GetString(16896), System.StringComparison.OrdinalIgnoreCase)).ToList();
                var suffixTwoFiles = files.Where(path => path != null && path.EndsWith(StringResources.GetString(16262), System.StringComparison.OrdinalIgnoreCase)).ToList();
                var suffixThreeFiles = files.Where(path => path != null && path.EndsWith(StringResources.GetString(16278), System.StringComparison.OrdinalIgnoreCase)).ToList();
                var suffixFourFiles = files.Where(path => path != null && path.EndsWith(StringResources.GetString(16294), System.StringComparison.OrdinalIgnoreCase)).ToList();

                // One workspace per call holds all four subfolders and is deleted after a
                // successful save.
                var workspace = CreateTempWorkspace();
                if (suffixOneFiles != null && suffixOneFiles.Count > 0)
                  {
                    // The subfolder path is formed by plain concatenation onto the workspace path.
                    var suffixOneDirectory = Directory.CreateDirectory(workspace + StringResources.GetString(13123));
                    if (suffixOneDirectory == null)
                      {

                        try
                          {
                            Directory.Delete(workspace, true);
                          }
                        catch
                          {
                          }
                        return StringResources.GetString(13144) + workspace;
                      }
                    else
                      {
                        // Each entry of this kind is a composite string, split on a separator into
                        // exactly three parts: parts[1] names a target subfolder and parts[2] is
                        // the file to copy; parts[0] is not used. Entries that split into any
                        // other count are skipped without an error line.
                        foreach (var entry in suffixOneFiles)
                          {
                            var parts = entry.Split(new String[] { StringResources.GetString(13342) }, StringSplitOptions.None).ToArray();
                            if (parts != null)
                              {
                                if (parts.Count() == 3)
                                  {
                                    var sourcePath = parts[2];

                                    var folderName = parts[1];
                                    var targetFolder = string.Format(StringResources.GetString(13347), suffixOneDirectory.FullName, folderName);
                                    // The target path is built by a template from the folder, the
                                    // folder name again and the source file name.
                                    var targetPath = string.Format(StringResources.GetString(13360), targetFolder, folderName,Path.GetFileName(sourcePath));
                                    try
                                      {
                                        // Creates the per-name folder on first use so that several
                                        // entries can share it.
                                        if (!Directory.Exists(targetFolder))
                                          {
                                            var createdFolder = Directory.CreateDirectory(targetFolder);
                                          }
                                        // File.Copy without an overwrite flag throws if the target
                                        // exists; that and a missing source are both caught and
                                        // recorded in errors.
                                        File.Copy(sourcePath, targetPath);
                                      }
                                    catch
                                      {
                                        errors = errors + string.Format(StringResources.GetString(13375), DateTime.Now, sourcePath);
                                      }
                                  }
                              }
                          }
                        // Adds the subfolder with all files copied into it; the returned item is
                        // not used.
                        var zipItem = archive.AddDirectory(suffixOneDirectory.FullName, StringResources.GetString(13446));
                      }

                  }

                if (suffixTwoFiles != null)
                  {
                    if (suffixTwoFiles.Count > 0)
                      {
                        var suffixTwoDirectory = Directory.CreateDirectory(workspace + StringResources.GetString(13465));
                        if (suffixTwoDirectory == null)
                          {
                            try
                              {
                                Directory.Delete(workspace, true);
                              }
                            catch
                              {
                              }
                            return StringResources.GetString(13486) + workspace;
                          }
                        else
                          {
                            foreach (var entry in suffixTwoFiles)
                              {
                                var sourcePath = entry;
                                var targetPath = "";
                                // Entries that start with a fixed prefix lose their first six
                                // characters and are copied to one fixed file name in the
                                // subfolder; other entries keep their own file name.
                                if (sourcePath.StartsWith(StringResources.GetString(13678)))
                                  {
                                    targetPath = suffixTwoDirectory.FullName + StringResources.GetString(13691);
                                    sourcePath = sourcePath.Substring(6);
                                  }
                                else
                                  {
                                    targetPath = suffixTwoDirectory.FullName + Path.GetFileName(sourcePath);
                                  }
                                try
                                  {
                                    File.Copy(sourcePath, targetPath);
                                  }
                                catch
                                  {
                                    // The error line records the original entry, prefix included,
                                    // not the trimmed path.
                                    errors = errors + string.Format(StringResources.GetString(13375), DateTime.Now, entry);
                                  }
                              }
                            var zipItem = archive.AddDirectory(suffixTwoDirectory.FullName, StringResources.GetString(13708));

                          }

                      }
                  }

                if (suffixThreeFiles != null)
                  {
                    if (suffixThreeFiles.Count > 0)
                      {
                        var suffixThreeDirectory = Directory.CreateDirectory(workspace + StringResources.GetString(13727));
                        if (suffixThreeDirectory == null)
                          {
                            try
                              {
                                Directory.Delete(workspace, true);
                              }
                            catch
                              {
                              }
                            return StringResources.GetString(13486) + workspace;
                          }
                        else
                          {
                            foreach (var entry in suffixThreeFiles)
                              {                                
                                // Entries here are plain paths and only the file name is kept, so
                                // two sources with the same name collide and the second copy ends
                                // up in errors.
                                var targetPath = suffixThreeDirectory.FullName + Path.GetFileName(entry);
                                try
                                  {
                                    File.Copy(entry, targetPath);
                                  }
                                catch
                                  {
                                    errors = errors + string.Format(StringResources.GetString(13375), DateTime.Now, entry);
                                  }
                              }
                            // Added under this section's own archive folder name.
                            var zipItem = archive.AddDirectory(suffixThreeDirectory.FullName, StringResources.GetString(13750));
                          }

                      }
                  }

                if (suffixFourFiles != null)
                  {
                    if (suffixFourFiles.Count > 0)
                      {
                        var suffixFourDirectory = Directory.CreateDirectory(workspace + StringResources.GetString(13771));
                        if (suffixFourDirectory == null)
                          {
                            try
                              {
                                Directory.Delete(workspace, true);
                              }
                            catch
                              {
                              }
                            return StringResources.GetString(13486) + workspace;
                          }
                        else
                          {
                            foreach (var entry in suffixFourFiles)
                              {                             
                                var targetPath = suffixFourDirectory.FullName + Path.GetFileName(entry);
                                try
                                  {
                                    File.Copy(entry, targetPath);
                                  }
                                catch
                                  {
                                    errors = errors + string.Format(StringResources.GetString(13375), DateTime.Now, entry);
                                  }
                              }
                            // Added under this section's own archive folder name.
                            var zipItem = archive.AddDirectory(suffixFourDirectory.FullName, StringResources.GetString(13802));
                          }

                      }
                  }

                // Copy failures are reported only when at least one occurred; the user may view
                // them, and the build continues either way.
                if (!string.IsNullOrEmpty(errors))
                  {
                    if (MessageBox.Show(StringResources.GetString(13831), StringResources.GetString(9768), MessageBoxButtons.YesNo) == DialogResult.Yes)
                      {
                        // Passes false, unlike the validation viewer, and ignores the viewer's
                        // result.
                        var viewer = new LogViewer(errors, false);
                        viewer.ShowDialog();
                      }
                  }
                try
                  {
                    // Writes the whole in-memory archive, original entries plus added folders,
                    // back over archivePath.
                    archive.Save(archivePath);
                  }
                catch (Exception)
                  {
                    // On save failure a message is returned at once.
                    return StringResources.GetString(14003);
                  }
                try
                  {
                    // A cleanup failure is ignored and does not affect the null success result.
                    Directory.Delete(workspace, true);
                  }
                catch
                  {
                  }
              }
            return null;
          }
      }

    /// <summary>
    /// Makes a new directory with a random name under the user's temp folder and returns its path,
    /// which Path.Combine leaves without a trailing separator.
    /// </summary>
    public static String CreateTempWorkspace()
      {
        var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        var directory = Directory.CreateDirectory(path);
        return path;
      }


    /// <summary>
    /// Appends one message to the log, first wrapping it in a timestamp template and, when
    /// addPrefix is true, putting a fixed prefix in front of the whole line. Write adds no line
    /// break, so line separation relies on the template. A null or empty logPath discards the
    /// message. File.AppendText creates a missing file, and any I/O error is swallowed so logging
    /// never interrupts validation.
    /// </summary>
    public static void AppendLog(String logPath, String message,Boolean addPrefix = false)
      {
        // Formatting runs before the path check, so it happens even when nothing is written.
        message = string.Format(StringResources.GetString(14135), DateTime.Now, message);
        if (addPrefix)
          {
            message = StringResources.GetString(14162) + message;
          }
        if (string.IsNullOrEmpty(logPath)) return;
        try
          {
            using (var writer = File.AppendText(logPath))
              {
                writer.Write(message);
                writer.Close();
              }
          }
        catch (Exception) { }
      }

    /// <summary>
    /// Converts deserialized list records into model objects and appends them to the four output
    /// lists, resolving references by Guid. Nothing happens unless all four source lists are
    /// non-null. Types and properties are built first because connections and property links look
    /// up their references in those output lists; the lookups scan the whole list, so items already
    /// present before the call can also match. An id with no match leaves the reference null, while
    /// a malformed or null id makes Guid.Parse throw, leaving earlier additions in place.
    /// </summary>
    public static void MapImportedEntities(List<TipoAllacciamento> tipiAllacciamento, List<Proprieta> proprieta, List<Allacciamento> allacciamenti, List<ProprietaTipoAllacciamento> proprietaTipiAllacciamento, AllacciamentoList allacciamentoList, TipiAllacciamentoList tipiAllacciamentoList, ProprietaList proprietaList, ProprietaTipoAllacciamentoList proprietaTipoAllacciamentoList)
      {
        if (allacciamentoList.Allacciamento != null)
          {
            if (tipiAllacciamentoList.TipoAllacciamento != null)
              {
                if (proprietaTipoAllacciamentoList.ProprietaTipoAllacciamento != null)
                  {
                    if (proprietaList.Proprieta != null)
                      {
                        foreach (var sourceTipo in tipiAllacciamentoList.TipoAllacciamento)
                          {
                            var tipo = new TipoAllacciamento
                            {
                              Id = Guid.Parse(sourceTipo.Id)
                             ,
                              Codice = sourceTipo.Codice
                            };
                            tipiAllacciamento.Add(tipo);
                          }
                        foreach (var sourceProprieta in proprietaList.Proprieta)
                          {
                            // ValueType 0 maps to List and any other number to Value; any non-zero
                            // System counts as true.
                            var proprietaItem = new Proprieta
                            {
                              Id = Guid.Parse(sourceProprieta.Id)
                             ,
                              InternalName = sourceProprieta.InternalName
                             ,
                              ValueType = sourceProprieta.ValueType == 0 ? ValueTypes.List : ValueTypes.Value
                             ,
                              System = (sourceProprieta.System != 0)
                            };
                            proprieta.Add(proprietaItem);
                          }

                        // Must follow the type loop, because Type is looked up among the
                        // connection types built above.
                        foreach (var sourceAllacciamento in allacciamentoList.Allacciamento)
                          {
                            // The type id is parsed once per candidate inside the query; an
                            // unknown id gives a null Type.
                            var typeId = sourceAllacciamento.Type_Id;
                            var allacciamento = new Allacciamento
                            {
                              Id = Guid.Parse(sourceAllacciamento.Id)
                             ,
                              Codice = sourceAllacciamento.Codice
                             ,
                              Filelegenda = sourceAllacciamento.Filelegenda
                             ,
                              Filemarcatura = sourceAllacciamento.Filemarcatura
                             ,
                              Layer = sourceAllacciamento.Layer
                             ,
                              Bitmap = sourceAllacciamento.Bitmap
                             ,
                              Type = (from t in tipiAllacciamento where t.Id == Guid.Parse(typeId) select t).FirstOrDefault()
                            };
                            allacciamenti.Add(allacciamento);
                          }
                        // Links resolve both the property and the connection type from the lists
                        // filled above; each missing match yields a null reference rather than an
                        // error.
                        foreach (var sourceLink in proprietaTipoAllacciamentoList.ProprietaTipoAllacciamento)
                          {
                            var proprietaId = sourceLink.Proprieta_Id;
                            var tipoId = sourceLink.TipoAllacciamento_Id;
                            // The link's own ValueType uses the same 0-means-List rule as the
                            // properties.
                            var link = new ProprietaTipoAllacciamento()
                            {
                              Id = Guid.Parse(sourceLink.Id)
                             ,
                              ValueType = sourceLink.ValueType == 0 ? ValueTypes.List : ValueTypes.Value
                             ,
                              Proprieta = (from p in proprieta where p.Id == Guid.Parse(proprietaId) select p).FirstOrDefault()
                             ,
                              TipoAllacciamento = (from t in tipiAllacciamento where t.Id == Guid.Parse(tipoId) select t).FirstOrDefault()
                            };
                            proprietaTipiAllacciamento.Add(link);
                          }
                      }
                  }
              }
          }
      }

    /// <summary>
    /// Adds only the top-level files of directory, not its subfolders, to a fixed folder inside the
    /// existing archive and saves over archivePath. If the directory does not exist, the archive is
    /// left unsaved. A missing archive makes File.Open throw, as FileMode.Open never creates the
    /// file.
    /// </summary>
    internal static void AddDirectoryToArchive(String archivePath, String directory)
      {
        // Loaded into memory first, as in BuildExchangeArchive, because the save writes to the
        // path that was read.
        var buffer = new MemoryStream();
        using (FileStream file = File.Open(archivePath, FileMode.Open))
          {
            file.CopyTo(buffer);
            file.Close();
          }
        buffer.Seek(0, System.IO.SeekOrigin.Begin);
        using (var archive = ZipArchive.Read(buffer, Encoding.Default, false))
          {
            if (Directory.Exists(directory))
              {
                var directoryFiles = Directory.GetFiles(directory);
                archive.AddFiles(directoryFiles, StringResources.GetString(14167));
                archive.Save(archivePath);
              }
          }
      }

    /// <summary>
    /// Adds files from directory to the existing archive in one of three layouts chosen by mode.
    /// Modes 0 and 1 add the directory's top-level files to two different fixed archive folders.
    /// Mode 2 searches all subfolders with a pattern and files each match under a folder named by
    /// mapping its parent folder's name. Any other mode adds nothing but still rewrites the
    /// archive; a missing directory leaves it untouched.
    /// </summary>
    internal static void AddFilesToArchiveByMode(String archivePath, String directory, int mode)
      {
        var buffer = new MemoryStream();
        using (FileStream file = File.Open(archivePath, FileMode.Open))
          {
            file.CopyTo(buffer);
            file.Close();
          }
        buffer.Seek(0, System.IO.SeekOrigin.Begin);
        using (var archive = ZipArchive.Read(buffer, Encoding.Default, false))
          {
            if (Directory.Exists(directory))
              {
                if (mode == 0)
                  {
                    var directoryFiles = Directory.GetFiles(directory);
                    archive.AddFiles(directoryFiles, StringResources.GetString(14186));
                  }
                else if (mode == 1)
                  {
                    var directoryFiles = Directory.GetFiles(directory);
                    archive.AddFiles(directoryFiles, StringResources.GetString(14205));
                  }
                else if (mode == 2)
                  {
                    foreach (var path in Directory.GetFiles(directory, StringResources.GetString(14226), SearchOption.AllDirectories))
                      {
                        // Slashes are normalised to backslashes so the split works for either
                        // separator; the second-to-last part is the immediate parent folder. For a
                        // match found at root\X\f the parts end in X and f, giving folder name X.
                        var parts = path.Replace('/', '\\').Split(new char[] { '\\' });
                        var folderName = parts[parts.Length - 2];
                        // Files directly in a folder named like the archive itself, ignoring case
                        // and extension, are left out: for archivePath data.zip, a parent folder
                        // named DATA is skipped.
                        if (!folderName.Equals(Path.GetFileNameWithoutExtension(archivePath), StringComparison.OrdinalIgnoreCase))
                          {
                            // The archive path is a fixed prefix plus the mapped name, so unmapped
                            // folder names are used as they are.
                            archive.AddFile(path, StringResources.GetString(14233) + MapLanguageCode(folderName));
                          }
                      }
                  }
                archive.Save(archivePath);
              }
          }
      }

    /// <summary>
    /// Maps a folder name to another name by checking a fixed series of resource pairs in order,
    /// using ordinal, case-sensitive equality; the first match wins, and an unmatched code is
    /// returned unchanged.
    /// </summary>
    private static String MapLanguageCode(String code)
      {
        if (code == StringResources.GetString(14252)) return StringResources.GetString(14412);
        if (code == StringResources.GetString(14272)) return StringResources.GetString(14423);
        if (code == StringResources.GetString(14292)) return StringResources.GetString(14434);
        if (code == StringResources.GetString(14312)) return StringResources.GetString(14445);
        if (code == StringResources.GetString(14277)) return StringResources.GetString(14456);
        if (code == StringResources.GetString(14317)) return StringResources.GetString(14467);
        if (code == StringResources.GetString(14257)) return StringResources.GetString(14478);
        if (code == StringResources.GetString(14297)) return StringResources.GetString(14489);
        if (code == StringResources.GetString(14332)) return StringResources.GetString(14500);
        if (code == StringResources.GetString(14342)) return StringResources.GetString(14511);
        if (code == StringResources.GetString(14352)) return StringResources.GetString(14522);
        if (code == StringResources.GetString(14362)) return StringResources.GetString(14533);
        if (code == StringResources.GetString(14302)) return StringResources.GetString(14544);
        if (code == StringResources.GetString(14347)) return StringResources.GetString(14555);
        if (code == StringResources.GetString(14307)) return StringResources.GetString(14566);
        if (code == StringResources.GetString(14367)) return StringResources.GetString(14577);
        if (code == StringResources.GetString(14372)) return StringResources.GetString(14588);
        if (code == StringResources.GetString(14282)) return StringResources.GetString(14599);
        if (code == StringResources.GetString(14377)) return StringResources.GetString(14610);
        if (code == StringResources.GetString(14262)) return StringResources.GetString(14621);
        if (code == StringResources.GetString(14382)) return StringResources.GetString(14632);
        if (code == StringResources.GetString(14287)) return StringResources.GetString(14643);
        if (code == StringResources.GetString(14387)) return StringResources.GetString(14654);
        if (code == StringResources.GetString(14322)) return StringResources.GetString(14665);
        if (code == StringResources.GetString(14337)) return StringResources.GetString(14676);
        if (code == StringResources.GetString(14392)) return StringResources.GetString(14687);
        if (code == StringResources.GetString(14397)) return StringResources.GetString(14698);
        if (code == StringResources.GetString(14407)) return StringResources.GetString(14709);
        if (code == StringResources.GetString(14357)) return StringResources.GetString(14720);
        if (code == StringResources.GetString(14327)) return StringResources.GetString(14731);
        if (code == StringResources.GetString(14267)) return StringResources.GetString(14742);
        if (code == StringResources.GetString(14402)) return StringResources.GetString(14753);
        return code;
      }

    /// <summary>
    /// Carries the exchange so that IsUnlinkedRoot and HasArticoloChildNavigation can search the
    /// whole navigation list while being passed to Where as method groups.
    /// </summary>
    class ValidationContext
      {
        /// <summary>
        /// Set right after construction in ValidateExchangeContents; both methods dereference it,
        /// so they must not run before that.
        /// </summary>
        public DataExchange Exchange;
        /// <summary>
        /// True for an entry with neither Next nor Parent that no entry in the list names as its
        /// Next or Parent. The entry never matches its own search, since both its links are null.
        /// Example: with A.Next = B, B without links and C alone, B is not flagged because A points
        /// to it, while C is.
        /// </summary>
        internal Boolean IsUnlinkedRoot(Navigazione navigation)
          {
            // A filter object holds the node so that its method can be passed to Where for the
            // inner scan.
            var tail = new NavigationTailFilter();
            tail.Navigation = navigation;
            return (tail.Navigation.Next == null && tail.Navigation.Parent == null) && !(Exchange.Navigazione.Lista.Where(tail.IsTailChildOfNavigation).Any());
          }

        /// <summary>
        /// True when the entry's article exists and has type Articolo and at least one entry in the
        /// list names this entry as its Parent.
        /// </summary>
        internal Boolean HasArticoloChildNavigation(Navigazione navigation)
          {
            var parent = new NavigationParentFilter();
            parent.Navigation = navigation;
            return ((parent.Navigation.Articolo != null) && (parent.Navigation.Articolo.Type == TipoArticolo.Articolo)) && (Exchange.Navigazione.Lista.Where(parent.IsChildOfNavigation).Any());
          }
      }

    /// <summary>
    /// Holds the node under test for the inner scan of IsUnlinkedRoot.
    /// </summary>
    class NavigationTailFilter
      {
        public Navigazione Navigation;
        /// <summary>
        /// Matches a candidate that links to the held node through either Next or Parent, comparing
        /// by Id rather than by reference.
        /// </summary>
        internal Boolean IsTailChildOfNavigation(Navigazione candidate) => ((candidate.Next != null && candidate.Next.Id == Navigation.Id) || (candidate.Parent != null && candidate.Parent.Id == Navigation.Id));
      }

    /// <summary>
    /// Holds the parent node for the inner scan of HasArticoloChildNavigation.
    /// </summary>
    class NavigationParentFilter
      {
        public Navigazione Navigation;
        /// <summary>
        /// Matches only Parent links, by Id; a Next link to the held node does not count here.
        /// </summary>
        internal Boolean IsChildOfNavigation(Navigazione candidate) => (candidate.Parent != null) && (candidate.Parent.Id == Navigation.Id);
      }
  }

}
