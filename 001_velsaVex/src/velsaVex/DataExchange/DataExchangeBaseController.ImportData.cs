/*
 * Runs one background import job for a brand that it looks up by name. It opens a context bound to
 * the thread id and registers the thread with ThreadManagerController. It then picks one exchange
 * routine from the brand's parent name or, failing that, from the brand's own name. When the try
 * block finishes, the Jobs row gets the return code, a mail is sent, an update record is added and
 * the thread exits with true. Exceptions are logged and exit with false, and SetTerminated runs on
 * every path once the try block is entered.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        #region Threads

        #region ImportData

        /// <summary>
        /// ThreadId goes to the context, the thread manager and both logs. When it is null,
        /// Guid.Empty is used for the message and the mail, and the job-specific log entries are
        /// skipped.
        /// </summary>
        internal void ImportData(Guid? ThreadId, string BrandName)
        {
            // Declared outside the try so that both catch blocks and the finally can read its
            // description. They use ?. because the lookup may not have run yet.
            Brand brand = null;

            // Written before the try, so an exception here escapes the handlers below and
            // ThreadStart is never reached.
            new DataExchangeWriteLog()
            {
                ProcessName = "",
                ErrorID = (int)ErrorId.DataExchangeException,
                ErrorMessage = $"Inizio del thread attraverso la definizione di un nuovo task asincrono"
            }.WriteLog();

            try
            {
                var db = new IQuoteContext(threadId: ThreadId);

                // Registers the thread before any lookup. Each exit path below closes it through
                // ThreadExit with a success flag.
                ThreadManagerController.ThreadStart(threadId: ThreadId);

                // Case-insensitive match on Descrizione, and the first match wins if several
                // brands share a name. Include loads Parent so the branch tests below can read its
                // description.
                brand = db.Brands.Include(b => b.Parent).FirstOrDefault(b => b.Descrizione.Equals(BrandName, StringComparison.OrdinalIgnoreCase));

                ThreadManagerController.SetMessage(brand?.Descrizione, ThreadId: ThreadId ?? Guid.Empty);

                // Copies the static library path onto this controller before any exchange routine
                // runs.
                LibPath = IQuoteContext.LibPath;

                // Only brands under the TAB_LIBRERIE_CARR parent have nested archives unpacked
                // before dispatch. They come from PrivateAttachmentPath/TAB_LIBRERIE/<parent
                // name>/ASSETS.
                if (brand.Parent != null)
                {
                    if (brand.Parent.Descrizione.Equals(DataExchangeConstrant.TAB_LIBRERIE_CARR, StringComparison.OrdinalIgnoreCase))
                    {
                        ZipUtils.UnzipNestedFiles(Path.Combine(db.PrivateAttachmentPath, DataExchangeConstrant.TAB_LIBRERIE, brand.Parent?.Descrizione ?? brand.Descrizione, DataExchangeConstrant.ASSETS), brand);
                    }
                }

                // Stays 0 for routines whose result is discarded. Only RunBrandExchange,
                // RunParentBrandExchange, ExportBrandData, ImportBrandData, ImportBrandData2 and
                // ExportBrandFiles assign it.
                int ret = 0;

                // A parent whose name equals one of these seven resource strings is handled as if
                // there were no parent. Control falls to the else branch, where the brand's own
                // name selects the routine.
                if (brand.Parent != null
                    && !brand.Parent.Descrizione.Equals(ResourceStrings.StringTable.GetParameterName(990768), StringComparison.OrdinalIgnoreCase)
                    && !brand.Parent.Descrizione.Equals(ResourceStrings.StringTable.GetParameterName(990791), StringComparison.OrdinalIgnoreCase)
                    && !brand.Parent.Descrizione.Equals(ResourceStrings.StringTable.GetParameterName(990806), StringComparison.OrdinalIgnoreCase)
                    && !brand.Parent.Descrizione.Equals(ResourceStrings.StringTable.GetParameterName(990823), StringComparison.OrdinalIgnoreCase)
                    && !brand.Parent.Descrizione.Equals(ResourceStrings.StringTable.GetParameterName(990842), StringComparison.OrdinalIgnoreCase)
                    && !brand.Parent.Descrizione.Equals(ResourceStrings.StringTable.GetParameterName(395177), StringComparison.OrdinalIgnoreCase)
                    && !brand.Parent.Descrizione.Equals(ResourceStrings.StringTable.GetParameterName(990857), StringComparison.OrdinalIgnoreCase))
                {
                    // Upper-cased and compared with ==, so each compared value matches only if it
                    // is itself upper case. A parent matching neither value runs no routine and
                    // leaves ret at 0.
                    string parentName = brand.Parent.Descrizione.ToUpper();

                    if (parentName == DataExchangeConstrant.TAB_LIBRERIE_CARR)
                    {
                        ret = RunBrandExchange(brand, db, ThreadId);
                    }
                    else if (parentName == ResourceStrings.StringTable.GetParameterName(990876))
                    {
                        ret = RunParentBrandExchange(brand, db, ThreadId);
                    }
                }
                else
                {
                    // Upper-cased once. Matches compares it with each listed resource string by
                    // exact equality, and Any stops at the first hit.
                    string brandKey = brand.Descrizione.ToUpper();

                    bool Matches(params int[] nameIds) => nameIds.Any(id => brandKey == ResourceStrings.StringTable.GetParameterName(id));

                    // Groups are tested in order and the first matching one wins, so an id listed
                    // in two groups only runs the earlier routine. A name in no group runs nothing
                    // and ret stays 0.
                    if (Matches(990889, 990900, 990911, 990955, 990966, 990977, 990999, 991010, 991032, 991054,
                                991065, 991076, 991186, 991193, 991200, 991207, 991214, 991221, 991238, 991255,
                                991289, 991306, 991323, 991340, 991357, 991391, 991425, 991442, 991527, 991540,
                                991553, 991579, 991605, 991618, 991644, 991657, 991670, 991683, 991696, 991709,
                                991722, 991735, 991748, 991774, 991787, 324202, 991813, 991904, 991923, 991942,
                                991980, 991999, 992018, 992037, 992056, 992075, 992094, 992113, 992132, 992227,
                                992262, 992297, 992332, 992357, 992382, 992407, 992457, 992478, 992499, 992520,
                                992562, 992577, 992592, 992607, 992622, 992637, 992652, 992667, 992697, 992727,
                                992742, 992772, 992862, 992871, 992880, 992889, 992898, 992916, 992934, 992961,
                                993024, 993063, 993141, 993168, 993191))
                    {
                        ImportBrandExchange2(brand, db, ThreadId);
                    }
                    else if (Matches(991826))
                    {
                        ImportBrandExchange(brand, db, ThreadId);
                    }
                    else if (Matches(990922, 990933, 990944, 990988, 991087, 991098, 991109, 991131, 991142, 991153,
                                     991164, 991175, 965159, 991272, 991374, 991459, 991476, 991493, 991566, 991592,
                                     991631, 991761, 986206, 991852, 991865, 991878, 991891, 992151, 992170, 992189,
                                     992208, 992432, 992541, 992682, 992712, 992757, 992787, 992802, 992817, 992832,
                                     992847, 992925, 992943, 992952, 992970, 992979, 992988, 992997, 993006, 993102,
                                     993214, 993237, 993242, 993273))
                    {
                        ProcessBrandExchange2(brand, db, ThreadId);
                    }
                    else if (Matches(991961, 993015))
                    {
                        ret = ExportBrandData(brand, db, ThreadId);
                    }
                    else if (Matches(991120))
                    {
                        ret = ImportBrandData(brand, db, ThreadId);
                    }
                    else if (Matches(991408))
                    {
                        ret = ImportBrandData2(brand, db, ThreadId);
                    }
                    else if (Matches(991800))
                    {
                        ExportBrandPackage(brand, db, ThreadId);
                    }
                    else if (Matches(991510))
                    {
                        ImportBrandFiles2(brand, db, ThreadId);
                    }
                    else if (Matches(991839))
                    {
                        ExportBrand(brand, db, ThreadId);
                    }
                    else if (Matches(991043))
                    {
                        ret = ExportBrandFiles(brand, db, ThreadId);
                    }
                    else if (Matches(991021))
                    {
                        ImportBrand(brand, db, ThreadId);
                    }
                    else if (Matches(992907))
                    {
                        ImportBrandFiles(brand, db, ThreadId);
                    }
                }


                // If no job row has this id, no mail is sent and no return code is saved, but
                // AddDatabaseUpdateRecord still runs.
                var job = db.Jobs.FirstOrDefault(j => j.Id == ThreadId);
                if (job != null)
                {
                    SupportTicketController ticket = new SupportTicketController(db?.CurrentTenant?.Descrizione);

                    // The mail carries ret. For example, it is 0 after ImportBrandExchange2
                    // because that routine's result is not captured.
                    ticket.SendMail(ret, brand.Descrizione, (ThreadId ?? Guid.Empty).ToString());

                    job.ReturnCode = ret;

                    // Persists ReturnCode before AddDatabaseUpdateRecord uses the same context.
                    db.SaveChanges();
                }
                AddDatabaseUpdateRecord(brand, db);


            }
            catch (System.Threading.ThreadAbortException)
            {
                // The job log gets an entry only when ThreadId is set. The general log below gets
                // one either way.
                if (ThreadId != null)
                {
                    new DataExchangeWriteLog(IdJob: ThreadId.Value, username: null, isJob: true)
                    {
                        ProcessName = "",
                        ErrorID = (int)ErrorId.DataExchangeException,
                        ErrorMessage = $"{string.Format(Common.ThreadException, ThreadManagerController.ThreadInfo.ThreadMethods.ImportData.ToString())}"
                    }.WriteLog();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = "",
                    ErrorID = (int)ErrorId.DataExchangeException,
                    ErrorMessage = $"{string.Format(Common.ThreadException, ThreadManagerController.ThreadInfo.ThreadMethods.ImportData.ToString())}"
                }.WriteLog();

                ThreadManagerController.ThreadExit(ThreadId, false);

                // Unlike the normal path, this mail uses the tenant named by a resource string and
                // a fixed message index instead of ret.
                SupportTicketController ticket = new SupportTicketController(ResourceStrings.StringTable.GetParameterName(993341));

                ticket.SendMail((int)MessageIndex.TraceFinishImport, brand?.Descrizione, (ThreadId ?? Guid.Empty).ToString());

                // The runtime raises a ThreadAbortException again at the end of this handler
                // unless Thread.ResetAbort is called, so this return does not end the abort. The
                // finally block still runs.
                return;
            }
            catch (Exception ex)
            {
                // Writes ex.Message to the same two logs as the abort handler. No mail is sent and
                // no return code is stored on this path.
                if (ThreadId != null)
                {
                    new DataExchangeWriteLog(IdJob: ThreadId.Value, username: null, isJob: true)
                    {
                        ProcessName = "",
                        ErrorID = (int)ErrorId.DataExchangeException,
                        ErrorMessage = ex.Message
                    }.WriteLog();
                }
                new DataExchangeWriteLog()
                {
                    ProcessName = "",
                    ErrorID = (int)ErrorId.DataExchangeException,
                    ErrorMessage = ex.Message
                }.WriteLog();

                // Here ThreadExit(false) runs before the finally's SetTerminated. On the normal
                // path the order is reversed: SetTerminated first, then ThreadExit(true).
                ThreadManagerController.ThreadExit(ThreadId, false);

                return;
            }
            finally
            {
                // Runs after either handler returns and after a normal finish. Brand may be null
                // here if the exception came before or during the lookup.
                ThreadManagerController.SetTerminated(brand?.Descrizione);
            }

            // Reached only when the try block completes without an exception, since both handlers
            // return.
            ThreadManagerController.ThreadExit(ThreadId, true);
        }

        #endregion ImportData
        #endregion Threads
    }
}
