/*
 * Ten private migration steps of the partial IQuoteDbVersioning class, each returning a Boolean
 * for success. Most steps run SQL text from Resource1 through RunCommand with CommandType.Text and
 * stop at the first command that returns false. Step 101 also renames tenant folders on disk. Step
 * 102 runs no SQL; it moves and copies shared configuration files from a base folder named in the
 * registry into SharedFolder. Each step catches its own exceptions, either logging them through
 * DataExchangeWriteLog with a step-specific ErrorID or returning false without a log entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.IO;
using velsaVex.DataExchange;
using iQuoteResources;

using Microsoft.Win32;

namespace velsaVex.DAL
{
  public partial class IQuoteDbVersioning : IDisposable
  {
    /// <summary>
    /// Migrazione database da versione 97.01.18
    /// </summary>
    private Boolean MigrateFromVersion_97()
    {
      // Each of the first four scripts is guarded, so a false result returns false at once and the
      // scripts after it are not run.
      try
      {
        #region VERSIONE 97.01.19

        if (!RunCommand(Resource1.IQVersioning_MetadataModule01, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_MetadataModule02, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_MetadataModule03, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_MetadataModule04, System.Data.CommandType.Text))
        { return false; }

        // The results of Module05 and Pref08 are discarded, so a false return from either still
        // lets the step report success; only an exception from them turns the result to false.
        RunCommand(Resource1.IQVersioning_MetadataModule05, System.Data.CommandType.Text);

        RunCommand(Resource1.IQVersioning_MetadataPref08, System.Data.CommandType.Text);

        #endregion
      }
      catch (Exception ex)
      {
        // Any exception from RunCommand or from reading a resource lands here. Only its message is
        // logged, under ErrorID 5405, and the step returns false.
        var oLog = new DataExchangeWriteLog()
        {
          ErrorID = 5405,
          ErrorMessage = ex.Message,
        };
        oLog.WriteLogEntry();
        return false;
      }
      // Reached only when all four guarded scripts returned true.
      return true;
    }

    /// <summary>
    /// Migrazione database da versione 97.01.99
    /// </summary>
    private Boolean MigrateFromVersion_98()
    {
      // Fourteen scripts run in the order written. The first one that returns false ends the step
      // with false and leaves the rest unrun; this method does not undo the scripts that already
      // ran.
      try
      {
        #region VERSIONE 97.01.99

        if (!RunCommand(Resource1.IQVersioning_MetadataPref09, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_MetadataPref10, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_MetadataPref11, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_MetadataPref12, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_Metadata13, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_Metadata14, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_Metadata15, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_Metadata16, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_Metadata17, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_Metadata18, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_Metadata19, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_Metadata20, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_Metadata21, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_Metadata22, System.Data.CommandType.Text))
        { return false; }

        #endregion
      }
      catch (Exception ex)
      {
        // Same logging pattern as the previous step, with ErrorID 5665 to tell the steps apart in
        // the log.
        var oLog = new DataExchangeWriteLog()
        {
          ErrorID = 5665,
          ErrorMessage = ex.Message,
        };
        oLog.WriteLogEntry();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Migrazione database da versione 98.01.01
    /// </summary>
    private Boolean MigrateFromVersion_99()
    {
      try
      {
        #region VERSIONE 98.01.01

        // string.Format inserts the IdValoreLocalizzatoDescrizioneDaEliminare resource into the
        // format items of the Metadata24 template, and the resulting text is what RunCommand runs.
        // A malformed template would make string.Format throw FormatException, which the catch
        // below logs as 5666.
        String sQuery = string.Format(Resource1.IQVersioning_Metadata24, Resource1.IdValoreLocalizzatoDescrizioneDaEliminare);
        if (!RunCommand(sQuery, System.Data.CommandType.Text))
        { return false; }

        // Same templating with IdInformazioniSistema for Metadata25. It runs only if the first
        // script returned true.
        sQuery = string.Format(Resource1.IQVersioning_Metadata25, Resource1.IdInformazioniSistema);
        if (!RunCommand(sQuery, System.Data.CommandType.Text))
        { return false; }

        #endregion
      }
      catch (Exception ex)
      {
        var oLog = new DataExchangeWriteLog()
        {
          ErrorID = 5666,
          ErrorMessage = ex.Message,
        };
        oLog.WriteLogEntry();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Migrazione database da versione 99.01.01
    /// </summary>
    private Boolean MigrateFromVersion_100()
    {
      try
      {
        #region VERSIONE 99.01.01

        // Two scripts, each guarded. A false from Metadata26 means Metadata27 never runs.
        if (!RunCommand(Resource1.IQVersioning_Metadata26, System.Data.CommandType.Text))
        { return false; }
        if (!RunCommand(Resource1.IQVersioning_Metadata27, System.Data.CommandType.Text))
        { return false; }

        #endregion
      }
      catch (Exception ex)
      {
        var oLog = new DataExchangeWriteLog()
        {
          ErrorID = 5667,
          ErrorMessage = ex.Message,
        };
        oLog.WriteLogEntry();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Migrazione database da versione 100.01.01
    /// </summary>
    private Boolean MigrateFromVersion_101()
    {
      try
      {
        #region VERSIONE 100.01.01

        #region SPOSTAMENTO IQUOTE CEP IN CARTELLA UPLOAD FILES

        // Four document folders under LibPath, each of which may hold an UploadFiles subfolder
        // with CEP folders to rename.
        string[] docFolders = new string[]
        {
          "IQCentroStampaCT",
          "IQCentroStampaOP",
          "IQCentroStampaVS",
          "IQRepositoryAllegati",
        };

        foreach (string docFolder in docFolders)
        {
          // For example, LibPath combined with IQCentroStampaCT and UploadFiles. A document folder
          // without UploadFiles is skipped without a log entry.
          string path = Path.Combine(IQuoteContext.LibPath, docFolder, @"UploadFiles");
          if (Directory.Exists(path))
          {
            {
              // Individuem le cartelle CEP
              var searchDirectory = Directory.GetDirectories(path, @"CEP*", SearchOption.TopDirectoryOnly);
              // Only direct children whose names start with CEP are visited; deeper folders are
              // not searched.
              foreach (var directory in searchDirectory)
              {
                // With a tenant name of T1, rightDirectory is IQUOTET1. A folder named
                // CEP_IQUOTE_01 does not contain IQUOTET1, so it is moved to the path where IQUOTE
                // becomes IQUOTET1, giving CEP_IQUOTET1_01. A folder that already contains
                // IQUOTET1 is skipped, so running the step again does not rename it twice.
                string rightDirectory = string.Format(@"IQUOTE{0}", IQuoteContext.TENANTIQUOTENAME);
                var contraryDirectory = Path.GetFileName(directory);
                // The check compares the folder name with "IQUOTE" plus the tenant name using an
                // ordinal, case-sensitive Contains. The folder names come from the "CEP*" search
                // above.
                if (!contraryDirectory.Contains(rightDirectory))
                {
                  // This inner try is per folder. A failed move is logged as 5668 and the loop
                  // goes on with the next folder, so rename errors never fail the step.
                  try
                  {
                    // Sposto la cartella con il nome corretto
                    Directory.Move(directory, directory.Replace(@"IQUOTE", rightDirectory));
                  }
                  catch (Exception ex1)
                  {
                    var oLog = new DataExchangeWriteLog()
                    {
                      ErrorID = 5668,
                      ErrorMessage = ex1.Message,
                    };
                    oLog.WriteLogEntry();
                  }
                }
              }
            }
          }
        }
        #endregion

        // Esecuzione query migrazioni
        
        if (!RunCommand(Resource1.IQVersioning_Metadata28, System.Data.CommandType.Text))
        { return false; }

        // Metadata28 to Metadata30 run only after the folder pass has finished. The renames are
        // therefore already done on disk even if one of these scripts returns false and the step
        // fails.
        if (!RunCommand(Resource1.IQVersioning_Metadata29, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata30, System.Data.CommandType.Text))
        { return false; }

        #endregion
      }
      catch (Exception ex)
      {
        // Catches exceptions outside the per-folder try, such as an error while listing
        // directories, and logs them as 5669.
        var oLog = new DataExchangeWriteLog()
        {
          ErrorID = 5669,
          ErrorMessage = ex.Message,
        };
        oLog.WriteLogEntry();
        return false;
      }
      return true;
    }

    /// <summary>
    /// Migrazione database da versione 101.01.01
    /// </summary>
    private Boolean MigrateFromVersion_102()
    {
      try
      {
        #region VERSIONE 101.01.01

        // These files are moved, so after the step they exist only in SharedFolder and no longer
        // in shareIQF.
        List<string> listFilesToMove = new List<string>() { @"dflt.json", @"env.json", @"execSql.json", @"fonts.json", @"velsaVex.exe.config", @"iQuoteLauncher.exe.config" };

        // These files are copied with overwrite, so the originals stay in shareIQF and any
        // existing copy in SharedFolder is replaced.
        List<string> listFilesToCopy = new List<string>() { @"allsettings.json", @"chiremoto.bmp", @"chiremoto.cur", @"chiremoto3.bmp", @"chiremoto3.cur", @"Logo.png" };

        String sSourceFolder = "";
        // OpenSubKey returns null when the key is missing, which leaves sSourceFolder empty. The
        // ?. operator also yields null when the key exists but the value is missing.
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(iQuoteConnections.CONNECTION_BASEPATH))
        {
          if (key != null)
          {
            sSourceFolder = key.GetValue(iQuoteConnections.CONNECTION_BASEPATH_VALUE)?.ToString();
          }
        }

        // A missing or empty base folder throws here. The catch below logs it as 5680, but the
        // step still returns true.
        if (string.IsNullOrEmpty(sSourceFolder))
        {
          throw new Exception(@"Source folder not found.");
        }

        // All source files are read from sSourceFolder\shareIQF, and all destinations are under
        // sSourceFolder\SharedFolder.
        String sDestinationFolder = Path.Combine(sSourceFolder, @"SharedFolder");
        if (!Directory.Exists(sDestinationFolder))
        {
          // Creates SharedFolder on first run so that the File.Move and File.Copy calls below have
          // a target.
          Directory.CreateDirectory(sDestinationFolder);
        }

        // Sposto i file all'interno della cartella SharedFolder
        foreach (var fileToMove in listFilesToMove)
        {
          String pathSource = Path.Combine(sSourceFolder, @"shareIQF", fileToMove);
          String pathDestination = Path.Combine(sDestinationFolder, fileToMove);
          // A source file that is absent is skipped without error. File.Move throws if the
          // destination file already exists; the exception leaves the remaining files unmoved, and
          // the copy loop is not reached.
          if (File.Exists(pathSource))
          {
            File.Move(pathSource, pathDestination);
          }
        }

        // Copio i file all'interno della cartella SharedFolder (almeno non cancello la precedente)
        foreach (var fileToCopy in listFilesToCopy)
        {
          String pathSource = Path.Combine(sSourceFolder, @"shareIQF", fileToCopy);
          String pathDestination = Path.Combine(sDestinationFolder, fileToCopy);
          if (File.Exists(pathSource))
          {
            // The overwrite flag is true, so an existing destination file does not stop the copy.
            File.Copy(pathSource, pathDestination, true);
          }
        }
        #endregion

      }
      catch (Exception ex)
      {
        // Both this catch and the normal path return true. A failure while relocating files is
        // visible only in the log entry and never stops the migration chain.
        var oLog = new DataExchangeWriteLog()
        {
          ErrorID = 5680,
          ErrorMessage = ex.Message,
        };
        oLog.WriteLogEntry();
        return true;
      }
      return true;
    }

    /// <summary>
    /// Migrazione database da versione 102.01.01
    /// </summary>
    private Boolean MigrateFromVersion_103()
    {
      // A single guarded script. Unlike the earlier steps, an exception here returns false without
      // writing a log entry.
      try
      {
        #region VERSIONE 102.01.01

        if (!RunCommand(Resource1.IQVersioning_Metadata31, System.Data.CommandType.Text))
        { return false; }
        #endregion
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Migrazione database da versione 103.01.01
    /// </summary>
    private Boolean MigrateFromVersion_104()
    {
      try
      {
        #region VERSIONE 103.01.01

        // Eleven scripts, Metadata32 to Metadata42, each guarded in order. The first false ends
        // the step, and exceptions are not logged.
        if (!RunCommand(Resource1.IQVersioning_Metadata32, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata33, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata34, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata35, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata36, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata37, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata38, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata39, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata40, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata41, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata42, System.Data.CommandType.Text))
        { return false; }

        #endregion
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Migrazione database da versione 104.01.01
    /// </summary>
    private Boolean MigrateFromVersion_105()
    {
      try
      {
        #region VERSIONE 104.01.01

        if (!RunCommand(Resource1.IQVersioning_Metadata43, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata44, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata45, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata46, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata47, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata48, System.Data.CommandType.Text))
        { return false; }

        // The id passed into the Metadata52 template is a fixed literal here, not a Resource1
        // entry as in the 98.01.01 step. The scripts before it must all have returned true for it
        // to run.
        String idValoreLocalizzatoPrefisso = "21751436";
        String sQuery = string.Format(Resource1.IQVersioning_Metadata52, idValoreLocalizzatoPrefisso);
        if (!RunCommand(sQuery, System.Data.CommandType.Text))
        { return false; }

        // Metadata53 and Metadata54 run only after the templated script succeeded.
        if (!RunCommand(Resource1.IQVersioning_Metadata53, System.Data.CommandType.Text))
        { return false; }

        if (!RunCommand(Resource1.IQVersioning_Metadata54, System.Data.CommandType.Text))
        { return false; }

        #endregion
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Migrazione database da versione 105.01.01
    /// </summary>
    private Boolean MigrateFromVersion_106()
    {
      // Unlike the earlier steps, this one runs every script in sequence even after one returns
      // false. It records 41 of the results in flags and checks them together at the end. Seven
      // scripts have their results discarded: Metadata98, 99, 100, 101, 78, 88 and 102.
      try
      {
        #region VERSIONE 105.01.01

        bool bCTA = RunCommand(Resource1.IQVersioning_Metadata55, System.Data.CommandType.Text);
        bool bPV1 = RunCommand(Resource1.IQVersioning_Metadata56, System.Data.CommandType.Text);
        bool bPV2 = RunCommand(Resource1.IQVersioning_Metadata57, System.Data.CommandType.Text);
        bool bPV3 = RunCommand(Resource1.IQVersioning_Metadata58, System.Data.CommandType.Text);
        bool bPV4 = RunCommand(Resource1.IQVersioning_Metadata59, System.Data.CommandType.Text);
        bool bPV5 = RunCommand(Resource1.IQVersioning_Metadata60, System.Data.CommandType.Text);
        bool bPV6 = RunCommand(Resource1.IQVersioning_Metadata61, System.Data.CommandType.Text);
        // The order of execution is the order of these lines, not the resource number. For
        // example, Metadata98 runs between Metadata61 and Metadata62, and Metadata78 runs before
        // Metadata77.
        RunCommand(Resource1.IQVersioning_Metadata98, System.Data.CommandType.Text);
        bool bP7 = RunCommand(Resource1.IQVersioning_Metadata62, System.Data.CommandType.Text);
        RunCommand(Resource1.IQVersioning_Metadata99, System.Data.CommandType.Text);
        bool bPV8 = RunCommand(Resource1.IQVersioning_Metadata63, System.Data.CommandType.Text);
        bool bPV9 = RunCommand(Resource1.IQVersioning_Metadata64, System.Data.CommandType.Text);
        RunCommand(Resource1.IQVersioning_Metadata100, System.Data.CommandType.Text);
        bool bPVA = RunCommand(Resource1.IQVersioning_Metadata65, System.Data.CommandType.Text);
        bool bPVB = RunCommand(Resource1.IQVersioning_Metadata66, System.Data.CommandType.Text);
        bool bPVC = RunCommand(Resource1.IQVersioning_Metadata67, System.Data.CommandType.Text);
        bool bPVD = RunCommand(Resource1.IQVersioning_Metadata68, System.Data.CommandType.Text);
        bool bPVE = RunCommand(Resource1.IQVersioning_Metadata69, System.Data.CommandType.Text);
        bool bPVF = RunCommand(Resource1.IQVersioning_Metadata70, System.Data.CommandType.Text);
        bool bV1 = RunCommand(Resource1.IQVersioning_Metadata71, System.Data.CommandType.Text);
        bool bV2 = RunCommand(Resource1.IQVersioning_Metadata72, System.Data.CommandType.Text);
        bool bV3 = RunCommand(Resource1.IQVersioning_Metadata73, System.Data.CommandType.Text);
        RunCommand(Resource1.IQVersioning_Metadata101, System.Data.CommandType.Text);
        bool bV4 = RunCommand(Resource1.IQVersioning_Metadata74, System.Data.CommandType.Text);
        bool bV5 = RunCommand(Resource1.IQVersioning_Metadata75, System.Data.CommandType.Text);
        bool bV6 = RunCommand(Resource1.IQVersioning_Metadata76, System.Data.CommandType.Text);
        RunCommand(Resource1.IQVersioning_Metadata78, System.Data.CommandType.Text);
        bool bV7 = RunCommand(Resource1.IQVersioning_Metadata77, System.Data.CommandType.Text);
        bool bV9 = RunCommand(Resource1.IQVersioning_Metadata79, System.Data.CommandType.Text);
        bool bVb = RunCommand(Resource1.IQVersioning_Metadata80, System.Data.CommandType.Text);
        bool bVc = RunCommand(Resource1.IQVersioning_Metadata81, System.Data.CommandType.Text);
        bool bVd = RunCommand(Resource1.IQVersioning_Metadata82, System.Data.CommandType.Text);
        bool bVe = RunCommand(Resource1.IQVersioning_Metadata83, System.Data.CommandType.Text);
        bool bVf = RunCommand(Resource1.IQVersioning_Metadata84, System.Data.CommandType.Text);
        bool bVg = RunCommand(Resource1.IQVersioning_Metadata85, System.Data.CommandType.Text);
        bool bVh = RunCommand(Resource1.IQVersioning_Metadata86, System.Data.CommandType.Text);
        bool bVi = RunCommand(Resource1.IQVersioning_Metadata87, System.Data.CommandType.Text);
        bool bVk = RunCommand(Resource1.IQVersioning_Metadata89, System.Data.CommandType.Text);
        bool bVl = RunCommand(Resource1.IQVersioning_Metadata90, System.Data.CommandType.Text);
        bool bVm = RunCommand(Resource1.IQVersioning_Metadata91, System.Data.CommandType.Text);
        RunCommand(Resource1.IQVersioning_Metadata88, System.Data.CommandType.Text);
        bool bVn = RunCommand(Resource1.IQVersioning_Metadata92, System.Data.CommandType.Text);
        bool bVo = RunCommand(Resource1.IQVersioning_Metadata93, System.Data.CommandType.Text);
        bool bCPQ = RunCommand(Resource1.IQVersioning_Metadata94, System.Data.CommandType.Text);
        RunCommand(Resource1.IQVersioning_Metadata102, System.Data.CommandType.Text);
        bool bQ1 = RunCommand(Resource1.IQVersioning_Metadata95, System.Data.CommandType.Text);
        bool bQ2 = RunCommand(Resource1.IQVersioning_Metadata96, System.Data.CommandType.Text);
        bool bQ3 = RunCommand(Resource1.IQVersioning_Metadata97, System.Data.CommandType.Text);

        // The step returns false if any of the 41 recorded results is false, but only after every
        // script has run. An exception from any call skips all later scripts and also returns
        // false, without logging.
        if (!(bCTA && bPV1 && bPV2 && bPV3 && bPV4 && bPV5 && bPV6 && bP7 && bPV8 && bPV9 && bPVA && bPVB && bPVC && bPVD && bPVE && bPVF
          && bV1 && bV2 && bV3 && bV4 && bV5 && bV6 && bV7 && bV9 && bVb && bVc && bVd && bVe && bVf && bVg && bVh && bVi
          && bVk && bVl && bVm && bVn && bVo && bCPQ && bQ1 && bQ2 && bQ3))
        { return false; }

        #endregion
      }
      catch (Exception)
      {
        return false;
      }
      return true;
    }
  }
}
