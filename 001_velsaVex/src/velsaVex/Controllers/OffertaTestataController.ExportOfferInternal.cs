/*
 * Exports an offer to a backup file. It gathers the offer's master and detail data into a
 * DataExchange object and writes it as XML under the library's frozen-offer backup folder. It then
 * builds an archive from that file, the item files and the attachments. Progress is reported in
 * tenths of the given percentage, and only the main thread closes the thread entry, passing the
 * file name on success or null otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {

        #region API - Export

        internal bool ExportOfferInternal(Guid? threadId, bool isMainThread, double percentage, Guid masterId, string fileName, bool exportCost = true,
            bool exportAttachments = true, bool exportItemFiles = true, string password = null)
        {
            try
            {
                // The progress budget is split into tenths: 7 for gathering details, 1 after
                // writing the XML, and 2 for the archive. For example, a percentage of 50 gives
                // 35, 5 and 10.
                var percentageInterval = percentage / 10.0;
                // The literal "NO-PASSWORD" is treated the same as having no password.
                if (password == "NO-PASSWORD")
                    password = null;

                string backupFile;
                DataExchange.DataExchange exp = new DataExchange.DataExchange(DataExchangeType.Offer);

                var items = new List<string>();
                // items is filled by GetMasterDetails and handed on to ExportOfferArchive.
                if (!GetMasterDetails(masterId, exp, exportCost, threadId, percentageInterval * 7.0, out items))
                    throw new Exception("Errore nella preparazione al backup dell'offerta");

                var path = DAL.IQuoteContext.LibPath + "\\backup\\offer frozen\\";

                if (!Directory.Exists(path))
                {
                    var di = Directory.CreateDirectory(path);
                }

                backupFile = string.Format("{0}\\{1}", path, fileName);

                // The protection flag is set only when a non-empty password is present.
                exp.WriteXmlPartial(backupFile, (!string.IsNullOrEmpty(password)), password, "", "", null, null, null, threadId);

                ThreadManagerController.IncrementMainProgress(threadId, percentageInterval);

                // A false result here raises no exception, so the method still returns true, but
                // the main thread is completed with null instead of the file name.
                if (ExportOfferArchive(masterId, backupFile, password, exportItemFiles, exportAttachments, items, threadId, percentageInterval * 2.0))
                {
                    if (isMainThread)
                        ThreadManagerController.CompleteThread(threadId, fileName);
                }
                else
                {
                    if (isMainThread)
                        ThreadManagerController.CompleteThread(threadId, null);
                }

            }
            catch (System.Threading.ThreadAbortException)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = LogErrorIdentify.ExportThreadAbort,
                    ErrorMessage = String.Format(DataExchangeLogErrorDescription.ExportAPI,
                                           ThreadManagerController.ThreadInfo.ThreadMethods.ExportBrandInternal.ToString())
                }.WriteLogEntry();

                // An aborted thread is logged and handled like any other failure.
                if (isMainThread)
                    ThreadManagerController.CompleteThread(threadId, null);
                return false;
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = LogErrorIdentify.ExportOffer,
                    ErrorMessage = e.Message
                }.WriteLogEntry();

                if (isMainThread)
                    ThreadManagerController.CompleteThread(threadId, null);
                return false;
            }

            return true;
        }

        #endregion
    }
}
