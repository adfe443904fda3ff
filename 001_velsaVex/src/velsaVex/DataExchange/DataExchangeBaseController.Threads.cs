using System;
using System.IO;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.DAL;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController
    {
        /// <summary>
        /// Thread GeneraFileDati (route AggiornaDB): the brand's data (populateDataExchangeTemporaryContent),
        /// the brand IdBrand raised to Versione, written as (Nome)_(stored version)_(Versione).xml in
        /// DataExchangeLibraryPath and its hash recorded for the clients' update. While it runs the
        /// brand counts as importing. Only the main thread completes ThreadId: with the file name, or
        /// null on failure.
        /// </summary>
        internal void GeneraFileDati(Guid? ThreadId, DataExchangeType Tipo, string NomeCorrente, int Versione, Guid IdBrand, IQuoteContext db, bool isMainThread)
        {
            string fileName = null;
            try
            {
                ThreadManagerController.RegisterBrandImport(NomeCorrente, ThreadId ?? Guid.Empty);
                DataExchangeLibraryPath = IQuoteContext.DataExchangeLibraryPath;

                CurrentExchange = new DataExchange(Tipo);
                populateDataExchangeTemporaryContent(NomeCorrente, null, db);
                ThreadManagerController.UpdateMainProgress(ThreadId, 50);

                var brand = CurrentExchange.Brands.Lista.First(b => b.Id == IdBrand);
                int versioneAttuale = brand.LastUpdateVersion ?? 0;
                if (versioneAttuale < Versione)
                    brand.LastUpdateVersion = Versione;

                fileName = string.Format("{0}_{1}_{2}.xml", NomeCorrente, versioneAttuale, Versione);
                Directory.CreateDirectory(DataExchangeLibraryPath);
                string path = Path.Combine(DataExchangeLibraryPath, fileName);
                CurrentExchange.WriteXmlPartial(path, false, "", "", "", brand.Descrizione, brand.Id, null, ThreadId);
                RecordFileHash(path, db);
                ThreadManagerController.SetFileName(ThreadId, fileName);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ProcessName = "GeneraFileDati " + NomeCorrente, ErrorID = (int)ErrorId.DataExchangeException, ErrorMessage = ex.Message }.WriteLogEntry();
                fileName = null;
            }
            finally
            {
                ThreadManagerController.UnregisterBrandImport(NomeCorrente);
            }
            if (isMainThread)
                ThreadManagerController.CompleteThread(ThreadId, fileName);
        }
    }
}
