/*
 * Serves three DevExpress callbacks for a statistics page. The first returns a comma-separated
 * system summary for a workgroup. The second runs a longer query on a background task, cancelling
 * any earlier query still tracked for the same session, and stores the result in session state.
 * The third reads back whatever the second last stored.
 */
using DevExpress.Web;
using velsaVex.BLL;
using velsaVex.Models;
using System.Web.UI;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;

namespace velsaVex.Administration
{
    public partial class Statistics : BaseClass
    {
        #region Variabili thread




        /// <summary>
        /// Maps a session ID to the token source of that session's latest callback-2 query. It is
        /// static, so it is shared by all requests and guarded by cancellationTokensLock; it is
        /// created lazily on first use.
        /// </summary>
        private static Dictionary<string, CancellationTokenSource> cancellationTokens;

        private static readonly object cancellationTokensLock = new object();

        #endregion


        protected void Page_Init(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }


        protected void ASPxCallback1_Callback(object source, CallbackEventArgs e)
        {

            // Guid.Empty is turned into null before it is passed to GetSystemInformation.
            Guid workgroup = Guid.Parse(e.Parameter);

            OfferteTestataBLL o = new OfferteTestataBLL();
            SystemInformation systemInformation = o.GetSystemInformation(workgroup == Guid.Empty ? null : workgroup);

            // Seven values in fixed order; the average version is formatted with N2, two decimals
            // in the current culture.
            e.Result = systemInformation.DatabaseDimension + "," + systemInformation.OfferAverageVersion.ToString(@"N2") + "," + systemInformation.OfferMaxVersion.ToString()
                          + "," + systemInformation.OfferNumber.ToString() + "," + systemInformation.UtentiCollegatiAttuali.ToString() + "," + systemInformation.UtentiGiornalieriCollegati.ToString() + "," + systemInformation.AccessiGiornalieri.ToString();


        }
        protected async void ASPxCallback2_Callback(object source, CallbackEventArgs e)
        {
            try
            {
                Guid workgroup = Guid.Parse(e.Parameter);
                OfferteTestataBLL o = new OfferteTestataBLL();

                var sessionId = Context.Session.SessionID;

                var cts = new CancellationTokenSource();
                lock (cancellationTokensLock)
                {
                if (cancellationTokens == null)
                {
                    cancellationTokens = new Dictionary<string, CancellationTokenSource>();
                }


                // A newer request from the same session cancels and replaces the older one, so at
                // most one token per session is tracked.
                if (cancellationTokens.ContainsKey(sessionId))
                {
                    // Cancella richiesta corrente
                    cancellationTokens[sessionId].Cancel();
                    cancellationTokens.Remove(sessionId);
                }

                cancellationTokens.Add(sessionId, cts);
                }

                // The token goes both to GetSystemInformation2 and to Task.Run; Task.Run's token
                // only prevents a task that has not yet started.
                Task<string> task = Task.Run(
                        () => o.GetSystemInformation2(
                            Session["DTDataFinoAl"] != null ? Session["DTDataFinoAl"].ToString() : null, 
                            workgroup == Guid.Empty ? null : workgroup,
                            token: cts.Token
                        ),
                        cts.Token // Passa il token al task
                );


                e.Result = await task.ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Reached when parsing fails, the query throws, or cancellation surfaces as an
                // exception.
                e.Result = "Nessun risultato";
            }

            // Stored even after a failure, so callback 3 then returns "Nessun risultato".
            Session["DTFiltroPersonalizzato"] = e.Result;
        }

        protected void ASPxCallback3_Callback(object source, CallbackEventArgs e)
        {
            // Returns null when nothing has been stored for this session.
            e.Result = Session["DTFiltroPersonalizzato"]?.ToString();
        }


    }
}
