/*
 * Fetches the update files available to the configured group account and tags them with the user's
 * Vodafone Station preference. A context built from the monitor GUID supplies the credentials and
 * preferences. The client lists the brands, then requests updates for those brand GUIDs. Progress
 * is reported to ThreadManagerController, and errors are logged and end in an empty
 * FileAggiornamento instead of an exception.
 */
using velsaVex.Clients;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeLiveUpdateController : DataExchangeBaseController
    {
        /// <summary>
        /// Effettua una richiesta per verificare la disponibilità degli aggiornamenti considerando
        /// se il sistema è su Vodafone Station
        /// </summary>
        public async Task<FileAggiornamento> CheckFileForVodafoneStation(Guid? pGuidMonitor)
		{
			bool blnThreadInitialized = ThreadManagerController.InitializeThread(pGuidMonitor, ThreadManagerController.ThreadInfo.ThreadMethods.CheckFileForVodafoneStation);

			IQuoteContext icontext = null;
			GenericClient client = null;

			try
			{
				// The context is keyed by the monitor GUID, which may be null, and supplies both
				// the account and the preferences read below.
				icontext = new IQuoteContext(pGuidMonitor);

				//Recuperiamo il profilo
				if (!string.IsNullOrEmpty(icontext.GroupUser))
				{
					string userName = icontext.GroupUser;
					string userPassword = icontext.GroupPassword;

					client = new GenericClient(userName, userPassword);
				}
				else
				{
					// This throw lands in the generic catch, so the caller receives an empty
					// result rather than the exception.
					throw new Exception(Resource.msgNessunAccountDefiniteInImpostazioni);
				}

				//Recuperiamo la lista dei brand
				List<Brand> lstBrands = await client.GetListaBrands();

				//Recuperiamo i file per gli aggiornamenti
				FileAggiornamento rspFiles = await client.GetListaAggiornamento(lstBrands.Select(x => x.Guid).ToList());

                // The key match ignores case. Without this preference, the flags keep whatever the
                // response already carried.
                PreferenzeUtente preferences = icontext.PreferenzeUtenti.FirstOrDefault(x => x.Chiave.Equals("OnVodafoneStation", StringComparison.OrdinalIgnoreCase));
                if (preferences != null)
                {
                    bool onStation = false;
                    // TryParse accepts only true or false in any case, so "True" yields true,
                    // while "1" or "yes" leaves onStation false.
                    bool.TryParse(preferences.Valore, out onStation);

                    rspFiles.OnVodafoneStation = onStation;
                    // Each downloadable item gets the same flag as the parent response.
                    foreach (FileAggiornamento item in rspFiles.ElementiDaScaricare)
                    {
                        item.OnVodafoneStation = onStation;
                    }
                }
               
                ThreadManagerController.CompleteThread(pGuidMonitor, rspFiles);
                return rspFiles;
			}
			catch (ThreadAbortException abortEx)
			{
				//Ok il thread aveva ricevuto la richiesta di Abort
				new DataExchangeWriteLog
				{
					ErrorID = 5147,
					ErrorMessage = string.Format("CheckFileForVodafoneStation:[{0}]  ThreadAbort  SOCKET ", ThreadManagerController.ThreadInfo.ThreadMethods.CheckFileForVodafoneStation.ToString())
				}.WriteTraceLog();

				if (pGuidMonitor != null)
				{
					ThreadManagerController.UpdateThreadStatus(pGuidMonitor, "TerminatedOnError");
				}

				// On abort the monitor's status is updated, but the monitor is not completed as it
				// is in the generic catch.
				return new FileAggiornamento();
			}
			catch (Exception ex)
			{
				new DataExchangeWriteLog
				{
					ErrorID = 5147,
					ErrorMessage = ex.Message
				}.WriteTraceLog();

				if (pGuidMonitor != null)
				{
					ThreadManagerController.UpdateThreadStatus(pGuidMonitor, "TerminatedOnError");
					ThreadManagerController.CompleteThread(pGuidMonitor, null);
				}

				return new FileAggiornamento();
			}
		}
	}
}
