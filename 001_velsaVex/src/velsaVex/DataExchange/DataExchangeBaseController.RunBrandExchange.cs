/*
 * Runs one brand's import from its packaged zip through three resumable phases and returns an
 * error code. It checks that the brand's zip exists under the private attachment path, clears and
 * re-extracts the XML into the brand's library folder, copies two schema files into the library
 * and builds a DataSet of tables read from the library. Articles, then navigation, then price
 * lists are imported through SytavioDataExchangeController, ExchangeFileWriter and
 * BrandDataSyncController.TryImport. MigrationProgressStore records each finished phase and each
 * imported price list, so a rerun after a failure skips them. Any exception is logged and turned
 * into a return value of 2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web.Http;
using ArticleImport;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Returns the accumulated error code: 0 when every step succeeded, 2 when a step aborted
        /// the run, and another value when only some imports reported problems. fileLogId ties the
        /// log entries to a file log, and it may be null.
        /// </summary>
        private int RunBrandExchange(Brand b, IQuoteContext ctx, Guid? fileLogId)
        {
            // Every failure below, whether a thrown check or a rethrown inner error, ends in the
            // outer catch, which logs it and returns 2 instead of letting it escape.
            try
            {
                // Import results are ORed into this value, and each failed price list adds one to
                // it.
                int errCount = 0;
                // A single sync controller is used to run TryImport for the article file, the
                // navigation file and every price list.
                BrandDataSyncController brandSync = new BrandDataSyncController();
                string privatePath = ctx.PrivateAttachmentPath;
                // The zip sits in the folder named after the parent brand's description when there
                // is a parent, and the brand's own description otherwise, so child brands share
                // their parent's package.
                string fullZip = Path.Combine(
                    privatePath,
                    StringTable.GetParameterName(986181),
                    b.Parent == null ? b.Descrizione : b.Parent.Descrizione,
                    StringTable.GetParameterName(990749));
                // A missing zip aborts the run before anything in the library folder is touched.
                if (!File.Exists(fullZip))
                {
                    throw new Exception(StringTable.GetParameterName(1007246) + fullZip + StringTable.GetParameterName(1007257));
                }

                //Pulisco gli xml dalla cartella
                foreach (var xmlfull in Directory.GetFiles(Path.Combine(LibPath, StringTable.GetParameterName(926575), b.LibraryFolder.Replace('/', '\\')), StringTable.GetParameterName(1004281), SearchOption.TopDirectoryOnly).Where(item => System.IO.Path.GetExtension(item).Equals(".xml", StringComparison.OrdinalIgnoreCase))) { try { File.Delete(xmlfull); } catch { } }

                //Dal file zip leggo gli xml (viene messa una lista con tutti i path)
                List<string> xmlPaths = ZipUtils.ZipFileToListXml(fullZip, b, LibPath);
                // After extraction the brand's library folder must hold at least one .xml or .zip
                // file. The returned list must also be non-empty, and either check failing aborts
                // with the zip path in the message.
                if (Directory.GetFiles(Path.Combine(LibPath, StringTable.GetParameterName(926575), b.LibraryFolder.Replace('/', '\\')), StringTable.GetParameterName(1004281), SearchOption.TopDirectoryOnly).Count(item => System.IO.Path.GetExtension(item).Equals(".xml", StringComparison.OrdinalIgnoreCase) || System.IO.Path.GetExtension(item).Equals(".zip", StringComparison.OrdinalIgnoreCase)) == 0)
                {
                    throw new Exception(StringTable.GetParameterName(1007328) + fullZip);
                }
                if (xmlPaths.Count == 0)
                {
                    throw new Exception(StringTable.GetParameterName(1007328) + fullZip);
                }

                //Path dei due file che utilizzo per la validazione di schema
                string privateSchemaXsdOrig = Path.Combine(
                    ctx.PrivateAttachmentPath,
                    StringTable.GetParameterName(986181),
                    b.Parent != null ? b.Parent.Descrizione : b.Descrizione,
                    StringTable.GetParameterName(998313),
                    StringTable.GetParameterName(998336));
                // The schema's source path is appended to the extracted XML list, so
                // WriteZipXmlFile receives it together with the data files.
                xmlPaths.Add(privateSchemaXsdOrig);
                // The library copy of this schema is the one passed to LoadSchema and read back as
                // a table later on, so the copy must happen before those steps.
                string schemaXsd = Path.Combine(IQuoteContext.LibPath,
                    StringTable.GetParameterName(926575),
                    b.Parent != null ? b.Parent.Descrizione : b.Descrizione,
                    StringTable.GetParameterName(1007395),
                    StringTable.GetParameterName(998336));
                bool retCopy = CopyFile(privateSchemaXsdOrig, schemaXsd, fileLogId);

                // This second schema file follows the same path rules as the first, with only the
                // final file name differing.
                string privateSchemaXsdOrigNav = Path.Combine(
                    ctx.PrivateAttachmentPath,
                    StringTable.GetParameterName(986181),
                    b.Parent != null ? b.Parent.Descrizione : b.Descrizione,
                    StringTable.GetParameterName(998313),
                    StringTable.GetParameterName(998357));
                xmlPaths.Add(privateSchemaXsdOrigNav);
                string schemaXsdNav = Path.Combine(IQuoteContext.LibPath,
                    StringTable.GetParameterName(926575),
                    b.Parent != null ? b.Parent.Descrizione : b.Descrizione,
                    StringTable.GetParameterName(1007395),
                    StringTable.GetParameterName(998357));
                bool retCopyNav = CopyFile(privateSchemaXsdOrigNav, schemaXsdNav, fileLogId);

                // UTC time is used so the name given to WriteZipXmlFile does not depend on the
                // server's time zone.
                DateTime now = DateTime.UtcNow;

                //Mi creo il nome del file di salvataggio, in base alla data
                var fileName = now.ToString(StringTable.GetParameterName(993560)) + StringTable.GetParameterName(929460) + b.Descrizione;

                // The archive name is the formatted timestamp, a separator and the brand
                // description.
                WriteZipXmlFile(xmlPaths, fileName);

                // Result XML for the article and navigation phases is written here first, then
                // moved to privatePath2 once TryImport accepts it.
                string groupBrandPath = Path.Combine(LibPath,
                    StringTable.GetParameterName(926575),
                    b.LibraryFolder);
                // When there is no parent, this folder is built from the brand's own LibraryFolder
                // rather than from its description, unlike the zip and schema paths above.
                string privatePath2 = Path.Combine(LibPath,
                    StringTable.GetParameterName(926575),
                    (b.Parent == null ? b.LibraryFolder : b.Parent.Descrizione),
                    StringTable.GetParameterName(952014));
                // A null version counts as 0, so a brand that has never been updated targets
                // version 1.
                int LastUpdateVersion = b.LastUpdateVersion ?? 0;
                // The progress record stored under the current version is looked for first. A
                // finished article phase has already raised the brand to that version, so finding
                // one that has ArticlesDone means the run is resuming after the article phase.
                MigrationProgress brandAU = MigrationProgressStore.LoadProgress(b.Id, LastUpdateVersion);
                int doneV;
                // With LastUpdateVersion 5, a record for 5 that has ArticlesDone gives doneV 4 and
                // keeps that record's target. Otherwise the record for 6 is reused, or a new one
                // targeting 6 is made, and doneV is 5.
                if (brandAU != null && brandAU.ArticlesDone)
                {
                    doneV = LastUpdateVersion - 1;
                }
                else
                {
                    // A record for the next version means an earlier run stopped before finishing
                    // its articles, and reusing it keeps its PriceListsDone and NavigationDone
                    // flags.
                    brandAU = MigrationProgressStore.LoadProgress(b.Id, LastUpdateVersion + 1);
                    if (brandAU == null)
                    {
                        brandAU = new MigrationProgress();
                        brandAU.TargetVersion = LastUpdateVersion + 1;
                    }
                    doneV = LastUpdateVersion;
                }
                // The target comes from the progress record, so a resumed run keeps the version it
                // started with.
                int targetVersion = brandAU.TargetVersion;
                // CurrentExchange is a field of this controller that is also handed to the data
                // exchange controller. Both objects therefore read and fill the same exchange, and
                // it is replaced before each phase.
                CurrentExchange = new DataExchange(DataExchangeType.Article);
                SytavioDataExchangeController dataExchangeController = new SytavioDataExchangeController() { CurrentExchange = CurrentExchange };
                //il primo giro aggiorno gli articoli
                if (!brandAU.ArticlesDone)
                {
                    bool ret = LoadDataExchange(DataExchangeType.Article, b.Descrizione, targetVersion);
                    // The exchange gets this brand if LoadDataExchange left its Brand unset.
                    CurrentExchange.Brand = CurrentExchange.Brand ?? b;
                    //aggiorno la versione della grande
                    b.LastUpdateVersion = CurrentExchange.Brands.Lista.FirstOrDefault(x => x.Id == b.Id)?.LastUpdateVersion;
                }

                // Both schemas are loaded from their library copies before any table is read.
                LoadSchema(schemaXsd);
                LoadSchema(schemaXsdNav);

                //metodo che crea il dataset (costruisce le tabelle)
                DataSet result = new DataSet();
                // The first three tables are read for every brand from library paths built from a
                // looked-up name, a shared looked-up part and the brand's LibraryFolder.
                result.Tables.Add(GetDataTableFromPath(BuildLibraryPath(StringTable.GetParameterName(985976), StringTable.GetParameterName(986017), b.LibraryFolder)));
                result.Tables.Add(GetDataTableFromPath(BuildLibraryPath(StringTable.GetParameterName(1007416), StringTable.GetParameterName(986017), b.LibraryFolder)));
                result.Tables.Add(GetDataTableFromPath(BuildLibraryPath(StringTable.GetParameterName(998378), StringTable.GetParameterName(986017), b.LibraryFolder)));
                // PrepareBrand gets the set when no table carries the third looked-up name.
                if (!result.Tables.Contains(StringTable.GetParameterName(998378)))
                {
                    dataExchangeController.PrepareBrand(result);
                }

                // Two brand descriptions, compared ignoring case, skip the six extra tables and
                // get default phrases instead. DataTableCollection's string indexer returns null
                // for a missing name, so for those brands the later lookups of these tables yield
                // null unless SetDefaultPhrases adds them.
                if (!b.Descrizione.Equals(StringTable.GetParameterName(1007457), StringComparison.OrdinalIgnoreCase) && !b.Descrizione.Equals(StringTable.GetParameterName(1007538), StringComparison.OrdinalIgnoreCase))
                {
                    result.Tables.Add(GetDataTableFromPath(BuildLibraryPath(StringTable.GetParameterName(986024), StringTable.GetParameterName(986017), b.LibraryFolder)));
                    result.Tables.Add(GetDataTableFromPath(BuildLibraryPath(StringTable.GetParameterName(1007603), StringTable.GetParameterName(986017), b.LibraryFolder)));
                    result.Tables.Add(GetDataTableFromPath(BuildLibraryPath(StringTable.GetParameterName(1007652), StringTable.GetParameterName(986017), b.LibraryFolder)));
                    result.Tables.Add(GetDataTableFromPath(BuildLibraryPath(StringTable.GetParameterName(1007695), StringTable.GetParameterName(986017), b.LibraryFolder)));
                    result.Tables.Add(GetDataTableFromPath(BuildLibraryPath(StringTable.GetParameterName(1007708), StringTable.GetParameterName(986017), b.LibraryFolder)));
                    result.Tables.Add(GetDataTableFromPath(BuildLibraryPath(StringTable.GetParameterName(986039), StringTable.GetParameterName(986017), b.LibraryFolder)));
                }
                else
                {
                    dataExchangeController.SetDefaultPhrases(result, false);
                }

                // The two schema files are also loaded into the set as tables.
                result.Tables.Add(GetDataTableFromPath(schemaXsd));
                result.Tables.Add(GetDataTableFromPath(schemaXsdNav));
                // Vendors are imported before any article data, and a false result aborts the run.
                if (!dataExchangeController.ImportVendors(StringTable.GetParameterName(989827), ctx, fileLogId))
                {
                    throw new Exception(StringTable.GetParameterName(994847));
                }

                if (!brandAU.ArticlesDone)
                {
                    // Each import's return is ORed in and tested for the 2 bit right away, so a
                    // later import never runs after an earlier one has signalled a fatal result.
                    // For example, an earlier 1 combined with a 2 gives 3 and aborts.
                    errCount |= dataExchangeController.ImportArticles2(result.Tables[StringTable.GetParameterName(985976)], result.Tables[StringTable.GetParameterName(986039)], b, ctx, fileLogId);
                    // Any combined value with the 2 bit set aborts the import; any other nonzero
                    // value lets the run continue and is returned to the caller.
                    if ((errCount & 2) != 0)
                    {
                        throw new Exception(StringTable.GetParameterName(994960));
                    }
                    // This step pairs the table with the second looked-up name with the first of
                    // the six extra tables.
                    errCount |= dataExchangeController.ImportSytavioData(result.Tables[StringTable.GetParameterName(1007416)], result.Tables[StringTable.GetParameterName(986024)], b, ctx, fileLogId);
                    if ((errCount & 2) != 0)
                    {
                        throw new Exception(StringTable.GetParameterName(995071));
                    }
                    errCount |= dataExchangeController.ImportBrandArticles(result.Tables[StringTable.GetParameterName(1007603)], b, ctx, fileLogId);
                    if ((errCount & 2) != 0)
                    {
                        throw new Exception(StringTable.GetParameterName(995209));
                    }
                    errCount |= dataExchangeController.ImportSytavioRows(result.Tables[StringTable.GetParameterName(1007652)], b, ctx, fileLogId);
                    if ((errCount & 2) != 0)
                    {
                        throw new Exception(StringTable.GetParameterName(995345));
                    }
                    // The file name joins the description, doneV and targetVersion with looked-up
                    // separators, so each version step writes its own file.
                    string resultXmlName = b.Descrizione + StringTable.GetParameterName(929460) + doneV.ToString() + StringTable.GetParameterName(929460) + targetVersion.ToString() + StringTable.GetParameterName(926566);
                    try
                    {
                        // The partial article exchange is written into groupBrandPath. The field
                        // is then cleared so the navigation phase starts from a fresh exchange.
                        CurrentExchange.WriteXmlPartial(Path.Combine(groupBrandPath, resultXmlName), false, "", "", "", null, null, null, fileLogId);
                        CurrentExchange = null;
                    }
                    catch (Exception e)
                    {
                        // Each failure is logged twice, once tied to fileLogId and once without
                        // it. Only the message is rethrown, so the full exception text survives
                        // only in these entries.
                        new DataExchangeWriteLog(fileLogId, null, true)
                        {
                            ProcessName = StringTable.GetParameterName(996250) + b.Descrizione,
                            ErrorID = 4310,
                            ErrorMessage = e.ToString()
                        }.Save();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(996250) + b.Descrizione,
                            ErrorID = 4310,
                            ErrorMessage = e.ToString()
                        }.Save();
                        throw new Exception(e.Message);
                    }
                    try
                    {
                        // TryImport takes the file name without its extension. When it succeeds,
                        // the written file is moved into privatePath2, and a false result is
                        // treated as an error.
                        if (brandSync.TryImport(fileLogId, Path.GetFileNameWithoutExtension(resultXmlName), b.Descrizione, true, ctx))
                        {
                            // Any earlier file with the same name is deleted first, because
                            // File.Move throws when the destination already exists.
                            DirectoryInfo di = Directory.CreateDirectory(privatePath2);
                            if (File.Exists(Path.Combine(privatePath2, resultXmlName)))
                            {
                                File.Delete(Path.Combine(privatePath2, resultXmlName));
                            }
                            // MoveAndAddXmlFile is called with the file's location in
                            // groupBrandPath, before File.Move takes it away from there.
                            MoveAndAddXmlFile(Path.Combine(groupBrandPath, resultXmlName), ctx);
                            File.Move(Path.Combine(groupBrandPath, resultXmlName), Path.Combine(privatePath2, resultXmlName));
                        }
                        else
                        {
                            throw new Exception(StringTable.GetParameterName(995532));
                        }
                    }
                    catch (Exception e)
                    {
                        new DataExchangeWriteLog(fileLogId, null, true)
                        {
                            ProcessName = StringTable.GetParameterName(995603) + b.Descrizione,
                            ErrorID = 4311,
                            ErrorMessage = e.ToString()
                        }.Save();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(995603) + b.Descrizione,
                            ErrorID = 4311,
                            ErrorMessage = e.ToString()
                        }.Save();
                        throw new Exception(e.Message);
                    }

                    // The article phase is recorded as done only after the import and the move
                    // both succeeded. The brand is then reloaded with its Parent from the context,
                    // so later steps see the version stored by the import.
                    brandAU.ArticlesDone = true;
                    MigrationProgressStore.SaveProgress(b.Id, brandAU);
                    b = ctx.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Id == b.Id);
                }
                else
                {
                    // On a resumed run the stored brand version must already equal the target.
                    // Otherwise the mismatch is logged and the run aborts rather than importing
                    // navigation against the wrong version.
                    b = ctx.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Id == b.Id);
                    if ((b.LastUpdateVersion ?? 0) != targetVersion)
                    {
                        new DataExchangeWriteLog(fileLogId, null, true)
                        {
                            ProcessName = StringTable.GetParameterName(1007719),
                            ErrorMessage = string.Format(StringTable.GetParameterName(1007782), b.Descrizione, targetVersion, b.LastUpdateVersion)
                        }.Save();
                        throw new Exception(StringTable.GetParameterName(1007948));
                    }
                }
                if (!brandAU.NavigationDone)
                {
                    // Navigation gets its own exchange, and the field and the data exchange
                    // controller are pointed at it together.
                    CurrentExchange = new DataExchange(DataExchangeType.Navigation);
                    dataExchangeController.CurrentExchange = CurrentExchange;
                    // Navigation files use a different looked-up separator after the description,
                    // which keeps them apart from the article file of the same versions.
                    string resultXmlName = b.Descrizione + StringTable.GetParameterName(995658) + doneV.ToString() + StringTable.GetParameterName(929460) + targetVersion.ToString() + StringTable.GetParameterName(926566);
                    LoadDataExchange(DataExchangeType.Navigation, b.Descrizione, targetVersion);
                    CurrentExchange.Brand = CurrentExchange.Brand ?? b;

                    if (!dataExchangeController.ImportVendors(StringTable.GetParameterName(989827), ctx, fileLogId))
                    {
                        throw new Exception(StringTable.GetParameterName(994847));
                    }
                    // Navigation uses ImportArticles on the fourth and fifth of the six extra
                    // tables, again stopping on the 2 bit.
                    errCount |= dataExchangeController.ImportArticles(result.Tables[StringTable.GetParameterName(1007695)], result.Tables[StringTable.GetParameterName(1007708)], b, ctx, fileLogId);
                    if ((errCount & 2) != 0)
                    {
                        throw new Exception(StringTable.GetParameterName(996293));
                    }
                    try
                    {
                        // The whole navigation exchange is written with WriteXml, unlike the
                        // partial write used for articles.
                        CurrentExchange.WriteXml(Path.Combine(groupBrandPath, resultXmlName), false, "", "", "", null, null, false, null);
                        CurrentExchange = null;
                    }
                    catch (Exception e)
                    {
                        new DataExchangeWriteLog(fileLogId, null, true)
                        {
                            ProcessName = StringTable.GetParameterName(995959) + b.Descrizione,
                            ErrorID = 4312,
                            ErrorMessage = e.ToString()
                        }.Save();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(995959) + b.Descrizione,
                            ErrorID = 4312,
                            ErrorMessage = e.ToString()
                        }.Save();
                        throw new Exception(e.Message);
                    }

                    try
                    {
                        if (brandSync.TryImport(fileLogId, Path.GetFileNameWithoutExtension(resultXmlName), b.Descrizione, true, ctx))
                        {
                            // Unlike in the article phase, a failed delete of an old file is
                            // ignored here. The File.Move that follows then fails and is logged as
                            // a navigation sync error.
                            if (File.Exists(Path.Combine(privatePath2, resultXmlName)))
                            {
                                try
                                {
                                    File.Delete(Path.Combine(privatePath2, resultXmlName));
                                }
                                catch (Exception)
                                {
                                }
                            }
                            MoveAndAddXmlFile(Path.Combine(groupBrandPath, resultXmlName), ctx);
                            File.Move(Path.Combine(groupBrandPath, resultXmlName), Path.Combine(privatePath2, resultXmlName));
                        }
                        else
                        {
                            throw new Exception(StringTable.GetParameterName(995532));
                        }
                    }
                    catch (Exception e)
                    {
                        new DataExchangeWriteLog(fileLogId, null, true)
                        {
                            ProcessName = StringTable.GetParameterName(996034) + b.Descrizione,
                            ErrorID = 4313,
                            ErrorMessage = e.ToString()
                        }.Save();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = StringTable.GetParameterName(996034) + b.Descrizione,
                            ErrorID = 4313,
                            ErrorMessage = e.ToString()
                        }.Save();
                        throw new Exception(e.Message);
                    }
                    // Navigation is marked done only after its file is imported and moved, so a
                    // rerun repeats the whole navigation phase if any step failed.
                    brandAU.NavigationDone = true;
                    MigrationProgressStore.SaveProgress(b.Id, brandAU);
                }
                try
                {
                    ExchangeFileWriter plm = new ExchangeFileWriter();
                    int importResult = 0;
                    // ImportArticlesExcel returns the paths of the price list files it produced
                    // and reports its own status through importResult.
                    List<string> paths = plm.ImportArticlesExcel(result.Tables[StringTable.GetParameterName(998399)], result.Tables[StringTable.GetParameterName(998412)], result.Tables[StringTable.GetParameterName(998378)], b, fileLogId, ref importResult);
                    // A status of 2 replaces the accumulated code, so the method returns 2 even if
                    // the loop below succeeds.
                    if (importResult == 2)
                    {
                        errCount = importResult;
                    }
                    // The brand is reloaded again so that the price list step uses the state left
                    // by the earlier imports.
                    b = ctx.Brands.Include(x => x.Parent).FirstOrDefault(x => x.Id == b.Id);
                    // The number of generated price list files is logged in the message field with
                    // RowNumber -1.
                    DataExchangeWriteLog log = new DataExchangeWriteLog() { ProcessName = StringTable.GetParameterName(998425), RowNumber = -1 };
                    log.ErrorMessage = paths.Count.ToString();
                    log.Save();
                    if (paths.Count > 0)
                    {
                        foreach (String path in paths)
                        {
                            // The file name without its extension is the key kept in
                            // PriceListsDone, so a resumed run skips price lists that were already
                            // imported.
                            string versTmp = Path.GetFileNameWithoutExtension(path);
                            if (brandAU.PriceListsDone.Contains(versTmp) == false)
                            {
                                try
                                {
                                    if (brandSync.TryImport(fileLogId, versTmp, b.Descrizione, true, ctx))
                                    {
                                        // The target path is formatted from the library root, the
                                        // directory part of the brand's LibraryFolder and the
                                        // price list's file name.
                                        string fileLib = string.Format(StringTable.GetParameterName(996420), IQuoteContext.LibPath, Path.GetDirectoryName(b.LibraryFolder), Path.GetFileName(path));
                                        if (File.Exists(fileLib))
                                        {
                                            try
                                            {
                                                File.Delete(fileLib);
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        // Here the file is moved first and MoveAndAddXmlFile is
                                        // given its new location.
                                        File.Move(path, fileLib);
                                        MoveAndAddXmlFile(fileLib, ctx);
                                        // Progress is saved after each price list, so a crash
                                        // resumes right after the last one imported.
                                        brandAU.PriceListsDone.Add(versTmp);

                                        MigrationProgressStore.SaveProgress(b.Id, brandAU);
                                    }
                                    else
                                    {
                                        throw new Exception(StringTable.GetParameterName(995532));
                                    }
                                }
                                catch (Exception e)
                                {
                                    // A failing price list is counted and logged, and the loop
                                    // goes on with the remaining files instead of aborting.
                                    errCount++;
                                    new DataExchangeWriteLog(fileLogId, null, true)
                                    {
                                        ProcessName = StringTable.GetParameterName(996746) + path,
                                        ErrorID = 4298,
                                        ErrorMessage = e.ToString()
                                    }.Save();
                                    new DataExchangeWriteLog()
                                    {
                                        ProcessName = StringTable.GetParameterName(996746) + path,
                                        ErrorID = 4298,
                                        ErrorMessage = e.ToString()
                                    }.Save();
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Only errors outside the per-file handling land here, for example from
                    // ImportArticlesExcel or the brand reload. They are logged and rethrown to the
                    // outer catch.
                    new DataExchangeWriteLog(fileLogId, null, true)
                    {
                        ProcessName = StringTable.GetParameterName(996190) + b.Descrizione,
                        ErrorID = 4299,
                        ErrorMessage = e.ToString()
                    }.Save();
                    new DataExchangeWriteLog()
                    {
                        ProcessName = StringTable.GetParameterName(996190) + b.Descrizione,
                        ErrorID = 4299,
                        ErrorMessage = e.ToString()
                    }.Save();
                    throw new Exception(e.Message);
                }

                //rimuovo tmp
                result.Dispose();
                result = null;
                // Clearing the progress record means the next run starts a new cycle from the
                // brand's stored LastUpdateVersion.
                MigrationProgressStore.ClearProgress(b.Id);
                return errCount;
            }
            catch (Exception ex)
            {
                // The entry tied to the file log is written only when an id was given, while the
                // general entry is always written.
                if (fileLogId != null)
                {
                    new DataExchangeWriteLog(fileLogId, null, true)
                    {
                        ProcessName = StringTable.GetParameterName(1008134) + b.Descrizione,
                        ErrorID = 4300,
                        ErrorMessage = ex.ToString()
                    }.Save();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = StringTable.GetParameterName(1008134) + b.Descrizione,
                    ErrorID = 4300,
                    ErrorMessage = ex.ToString()
                }.Save();
                // Every aborted run reports 2, the same value that the import steps use as their
                // fatal bit.
                return 2;
            }
        }
    }
}
