/*
 * The controller exports brand data in two ways. ExportBrandToExcel builds a data exchange for a
 * brand name and loads an Excel template from the tenant's private attachment path. It fills each
 * named template table from the exchange lists and writes a timestamped workbook into the Excel
 * export folder. ExportBrandInternal runs under a thread id tracked by ThreadManagerController: it
 * fills the exchange with the chosen price lists, writes XML to a temp file, packages it, advances
 * that thread's progress in tenths of the given percentage, and completes the thread only when it
 * is the main one. The lookup methods and both exports log failures with fixed error IDs instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Http;
using System.Data.Entity;
using static velsaVex.BLL.OfferteTestataBLL;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class BrandController : ControllerBase<Brand>
    {
        #region API

        /// <summary>
        /// The action returns nothing, and every failure is caught and logged, so the HTTP caller
        /// cannot tell success from failure by the response.
        /// </summary>
        [HttpGet]
        [Route("api/Brand/ExportBrandToExcel/{brandName}")]
        public void ExportBrandToExcel(string brandName)
        {
            try
            {
                //controllo se tutto è al suo posto
                DataExchangeBaseController DataExchangeController = new DataExchangeBaseController();
                // A null exchange from BuildExchange counts as failure, and a bare exception sends
                // control to the catch block, which logs 6049.
                velsaVex.DataExchange.DataExchange DataExchange = DataExchangeController.BuildExchange(brandName, db);

                if (DataExchange == null)
                {
                    throw new Exception();
                }

                // The same reader both loads the template and writes the result; WriteSpreadsheet
                // gets the template path again as its third argument.
                ReadExcelFiles ReadFiles = new ReadExcelFiles();
                //prendo il template
                var ExcelTemplate = ReadFiles.ReadSpreadsheet(Path.Combine(db.PrivateAttachmentPath, Constants.TenantParameterPaths.ExportsPath, Constants.TenantParameterPaths.TemplateBrandToExcel));

                // carico le varie tabelle

                //Articoli
                FillArticoloTable(ExcelTemplate.Tables["Articoli"],
                    DataExchange.Articolo.Lista.Where(IsArticleItem).ToList());

                //Descrizioni
                FillArticoloDescrizioneTable(ExcelTemplate.Tables["ArticoliDescrizioni"],
                    DataExchange.ArticoloDescrizione.Lista.Where(IsArticleDescriptionOfArticle).ToList());

                // Blocks and accessory links go in unfiltered. Articles and descriptions are
                // filtered first, and the description list is used twice: article descriptions for
                // one sheet and section descriptions for Navigazione. The Navigazione list feeds
                // both navigation sheets.
                FillArticoloBloccoTable(ExcelTemplate.Tables["Blocchi"],
                    DataExchange.ArticoloBlocco.Lista);

                //ArticoliLegamiAccessori
                FillArticoloAccessorioTable(ExcelTemplate.Tables["ArticoliLegamiAccessori"],
                    DataExchange.ArticoloLegameAccessorio.Lista);

                //ArticoliAllacciamenti
                AddAllacciamentoArticoloRows(ExcelTemplate.Tables["ArticoliAllacciamenti"],
                    DataExchange.AllacciamentoArticolo.Lista,
                    DataExchange.ProprietaIstanzaAllacciamentoArticolo.Lista);

                //Navigazione
                AddNavigazioneDescrizioneRows(ExcelTemplate.Tables["Navigazione"],
                    DataExchange.Navigazione.Lista,
                    DataExchange.ArticoloDescrizione.Lista.Where(IsSectionDescription)
                        .ToList());

                //NavigazioneAnteprime
                AddNavigazioneRows(ExcelTemplate.Tables["NavigazioneAnteprime"],
                    DataExchange.Navigazione.Lista);

                //Listini
                AddListinoRows(ExcelTemplate.Tables["Listini"],
                    DataExchange.Listino.Lista);

                //PrezziListini
                AddPrezzoListinoRows(ExcelTemplate.Tables["PrezziListini"],
                    DataExchange.PrezzoListino.Lista);

                //ora creo un percorso temp e salvo il tutto

                var ExportFolder = Path.Combine(velsaVex.DAL.IQuoteContext.LibPath, Constants.DownloadDirectories.ExcelExports);
                // The name is the route's brand name plus a timestamp to the minute (yyMMddHHmm),
                // so two exports of one brand in the same minute get the same file name.
                var ExportFile = Path.Combine(ExportFolder,
                        string.Format("{0}_{1}.xlsx", brandName, DateTime.Now.ToString("yyMMddHHmm")));

                // The brand name comes straight from the URL; a name with separators or ".." could
                // resolve outside ExportFolder, and this check rejects it.
                if (!IsPathWithinFolder(ExportFolder, ExportFile))
                {
                    throw new Exception();
                }

                ReadFiles.WriteSpreadsheet(ExcelTemplate,
                    ExportFile,
                    Path.Combine(db.PrivateAttachmentPath, Constants.TenantParameterPaths.ExportsPath,
                        Constants.TenantParameterPaths.TemplateBrandToExcel));
            }
            catch (Exception ex)
            {
                // ErrorID 6049 records the exception message; for the bare exceptions above that
                // is the default .NET message.
                new DataExchangeWriteLog
                {
                    ErrorID = 6049,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Keeps brands not labelled "Libreria" (any case), neither Custom nor Invisible, and
        /// either root brands or children of a System brand; each starts as NonAncoraRichiesto.
        /// </summary>
        internal List<BrandWithState> GetBrandsWithState()
        {
            try
            {

                var ListaBrandConStato = db.Brands.Include(x => x.Parent)
                            .Include(x => x.Listini)
                            .Where(x => !(x.Label.Equals("Libreria", StringComparison.OrdinalIgnoreCase))
                                        && (x.Tipo != TipoBrand.Custom)
                                        && (x.Tipo != TipoBrand.Invisible)
                                        && ((x.Parent == null) || (x.Parent.Tipo == TipoBrand.System)))
                                        .Select(x => new BrandWithState()
                                        {
                                            Id = x.Id,
                                            Stato = BrandState.NonAncoraRichiesto,
                                            Descrizione = x.Label,
                                            RifBrand = x,
                                            IsGroupBrand = x.Tipo == TipoBrand.SystemGroup
                                        })
                                        .ToList();


                if (ListaBrandConStato != null)
                {
                    foreach (var Brand in ListaBrandConStato)
                    {
                        // Each entry's Id is copied from its own RifBrand, so the match finds the
                        // entry itself and IsFather equals IsGroupBrand.
                        Brand.IsFather = ListaBrandConStato.Any(x => x.RifBrand.Id == Brand.Id && x.RifBrand.Tipo == TipoBrand.SystemGroup);
                        // Notes come from the brand's XML settings only when XmlParse is set;
                        // otherwise Note keeps its default.
                        if (Brand.RifBrand.XmlParse != null)
                        {
                            BrandSettings Settings = new BrandSettings();
                            Settings.ReadXmlDb(Brand.RifBrand.XmlParse);
                            Brand.Note = Settings.LibraryNotes;
                        }
                    }
                }
                return ListaBrandConStato;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                {
                    ErrorID = 3004,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                // Null means the query failed (already logged), not that no brand matched.
                return null;
            }
        }

        internal Brand FindBrandById(Guid Id)
        {
            try
            {
                // Null both when no brand has this Id and, after logging 3005, when the query
                // throws.
                return db.Brands.FirstOrDefault(x => x.Id == Id);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                {
                    ErrorID = 3005,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// percentage is the share of main progress this call owns, split into tenths: seven to
        /// filling price lists, one after the XML write, two to packaging. With percentage 50,
        /// ProgressShare is 5, giving 35, 5 and 10.
        /// </summary>
        internal bool ExportBrandInternal(Guid ThreadId, bool isMainThread, double percentage, List<Guid> ListiniDaEsportare, Guid BrandId, string FileName,
            bool EsportaFileTechnics, bool EsportaDwg, bool EsportaRfa, bool EsportaImmagini, string Password)
        {
            try
            {
                var ProgressShare = percentage / 10;

                // The literal "undefined" is treated as no password, so CanZip becomes false
                // below.
                if (Password == "undefined")
                {
                    Password = null;
                }

                var DataExchange = new velsaVex.DataExchange.DataExchange(DataExchangeType.Brand);

                // A false result becomes a localized exception, logged as 6076 by the general
                // catch.
                if (!FillDataSetListino(BrandId,
                    DataExchange,
                    ListiniDaEsportare,
                    ThreadId, ProgressShare * 7))
                {
                    throw new Exception(UnitOfWork.GetLocalizationString("Alert.Export.Failure"));
                }

                // Built by string concatenation, not Path.Combine; the folder is created on first
                // use.
                var TempPath = IQuoteContext.LibPath + Constants.DownloadDirectories.TempPath;

                if (!Directory.Exists(TempPath))
                {
                    Directory.CreateDirectory(TempPath);
                }

                var fullName = string.Format("{0}/{1}", TempPath, FileName);

                // FileName comes from the caller; a name that resolves outside TempPath aborts the
                // export.
                if (!IsPathWithinFolder(TempPath, fullName))
                {
                    throw new Exception(UnitOfWork.GetLocalizationString("Alert.Export.Failure"));
                }

                // Only a non-empty password turns on zipping in WriteXmlPartial.
                var CanZip = !string.IsNullOrEmpty(Password);

                DataExchange.Brand = db.Brands
                                        .AsNoTracking()
                                        .Include(x => x.Parent)
                                        .FirstOrDefault(x => x.Id == BrandId);

                // A missing brand counts as not Custom and is handled in the else branch below.
                bool IsCustom = DataExchange.Brand != null && DataExchange.Brand.Tipo == TipoBrand.Custom;

                if (DataExchange.Brand != null)
                {
                    var BrandDescrizione = DataExchange.Brand.Descrizione;

                    // The stored description carries the libraries prefix, the tenant description
                    // and a slash before the brand name. With tenant "T" and description
                    // LibrariesPrefix + "T/Foo", the result is "Foo". A shorter description makes
                    // Substring throw, which the general catch logs.
                    if (DataExchange.Brand.Descrizione.StartsWith(Constants.LibrariesPrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        BrandDescrizione = DataExchange.Brand.Descrizione.Substring((Constants.LibrariesPrefix + db.CurrentTenant.Descrizione + "/").Length);
                    }

                    DataExchange.WriteXmlPartial(fullName, CanZip, Password, String.Empty, String.Empty, BrandDescrizione, BrandId, null, ThreadId);

                    // One tenth of the share is counted once the XML is written.
                    ThreadManagerController.IncrementMainProgress(ThreadId, ProgressShare);

                    // Technical files, DWG, RFA and images are packaged only for Custom brands;
                    // the caller's flags are overridden for the rest.
                    if (!IsCustom)
                    {
                        EsportaFileTechnics = false;
                        EsportaDwg = false;
                        EsportaRfa = false;
                        EsportaImmagini = false;
                    }

                    //pacchettizzo i dati
                    if (ExportBrandLibraryZip(fullName, Password, EsportaFileTechnics,
                        EsportaDwg, EsportaRfa, EsportaImmagini, DataExchange.Brand, ThreadId, ProgressShare * 2))
                    {
                        // Completing with the file name lets the thread's result be found again if
                        // the user navigated away; worker threads leave completion to the main
                        // one.
                        if (isMainThread)
                        {
                            //setto la threadInfo per riattivare il thread se l'utente ha navigato
                            ThreadManagerController.CompleteThread(ThreadId, Path.GetFileName(fullName));
                        }
                    }
                    else
                    {
                        if (isMainThread)
                        {
                            ThreadManagerController.CompleteThread(ThreadId, null);
                        }
                    }
                }
                else
                {
                    // A missing brand still completes the main thread with no file, and the method
                    // returns true.
                    if (isMainThread)
                    {
                        ThreadManagerController.CompleteThread(ThreadId, null);
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                // The runtime raises ThreadAbortException again at the end of this block unless
                // the abort is reset, so the thread is completed before that happens.
                new DataExchangeWriteLog
                {
                    ErrorID = 6075,
                    ErrorMessage = string.Format(UnitOfWork.GetLocalizationString("DataExchangeWriteLog.TaskManagerProcessKilled"), ThreadManagerController.ThreadInfo.ThreadMethods.ExportBrandInternal.ToString())
                }.WriteLogEntry();
                if (isMainThread)
                {
                    ThreadManagerController.CompleteThread(ThreadId, null);
                }
                return false;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog
                {
                    ErrorID = 6076,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                if (isMainThread)
                {
                    ThreadManagerController.CompleteThread(ThreadId, null);
                }
                return false;
            }

            // Also reached when the brand was missing or packaging returned false; only exceptions
            // give false.
            return true;
        }

        private static bool IsPathWithinFolder(string folder, string path)
        {
            // The trailing separator is added so a sibling folder does not match a mere prefix.
            // With folder C:\exp, C:\exports\a.xlsx fails because it lacks "C:\exp\".
            var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Both sides are resolved to full paths, so ".." segments are collapsed before the
            // case-insensitive prefix test.
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
