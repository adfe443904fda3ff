/*
 * Imports an offer package on a worker thread identified by ThreadId. It loads the user and
 * workgroup, builds the physical file path and parses the XML, which may be password protected,
 * into CurrentExchange. When a new version is requested, it prepares the latest stored version of
 * the same master offer before handing everything to ImportOfferFromDataExchange. The resulting
 * Guid is published as the thread output, and failures are logged and publish Guid.Empty.
 * Cumulative timings are logged at checkpoints, and a separate row check rejects lists that
 * contain null entries.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeOffertaController : DataExchangeBaseController
    {
        /// <summary>
        /// Once inside the try, each outcome sets the thread output for ThreadId: the imported Guid
        /// on success, Guid.Empty in either catch. The OffertaTestata argument supplies MasterId
        /// and CrmId, so it must be non-null.
        /// </summary>
        internal void ImportOfferInternal(Guid ThreadId, OffertaTestata OffertaTestata, bool NuovaVersione, bool EseguiCheckin, string Password, string CodiceAgenzia, string FileName, string tenantName, Guid UserId, Guid WorkgroupId)
        {
            // Stays Guid.Empty unless the parsed exchange is of type Offer, so a file of another
            // type publishes Empty just like a failure.
            Guid imported = Guid.Empty;
            Stopwatch stopwatch = Stopwatch.StartNew(); // Inizia la misurazione del tempo
            using (var ctx = new IQuoteContext(false, commandTimeout: 300, tenantName: tenantName)) //In caso di importazione di un pacchetto di grandi dimensioni, la procedura può richiedere più di 30 secondi (Timeout standard). Aumentare il timeout a 5 minuti 
            {
                try // Try/Catch del thread           
                {
                    // Login Utente
                    var loginUser = ctx.LoginUsers.FirstOrDefault(x => x.Id == UserId);
                    var workgroup = ctx.Workgroups.FirstOrDefault(x => x.Id == WorkgroupId);

                    // Estrae il file specificando i percorsi fisici nel Settings

                    FileName = string.Format(IQuoteContext.LibPath + iQuoteResources.IQuote.PathData, FileName);

                    if (!Directory.Exists(Path.GetDirectoryName(FileName)))
                    {
                        var dirinfo = Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                    }

                    OffertaTestata oft = null; // Viene dichiarata l'oft
                    CurrentExchange = new DataExchange();
                    // Protected reading is switched on only when Password is non-empty. The
                    // password is passed through unchanged either way.
                    CurrentExchange.ReadXml(FileName, !string.IsNullOrEmpty(Password), Password, /*TableId*/ null); // XmlDocument da file
                    LogElapsed(stopwatch, @"FINE PARSING XML");

                    // Without a new version, oft stays null and the import receives no existing
                    // offer.
                    if (NuovaVersione)
                    {
                        // Picks the highest VersionNumber among rows sharing the MasterId. The
                        // Include loads the checkout and its user, so the checkout state test
                        // below can navigate them.
                        var oft_1 = ctx.OfferteTestata.Include(o => o.CurrentCheckout.CheckoutId.Utente).Where(a => a.MasterId == OffertaTestata.MasterId).OrderByDescending(a => a.VersionNumber).FirstOrDefault(); // Si seleziona l'ultima offerta con stesso masterId dell'offerta da caricare
                        var offertaTestataController = new OffertaTestataController(ctx.CurrentTenant?.Descrizione);

                        // L'ultima offerta viene spostata nello stato archiviata
                        if (NuovaVersione & EseguiCheckin) // Il parametro NuovaVersione è true quando è specificata un'offerta esistente sulla quale si vuole caricare una nuova versione
                        {
                            if (oft_1 != null)
                            {
                                string error;
                                // The returned entity replaces oft_1. A null return means failure,
                                // with error explaining why or the generic log hint used when
                                // error is null.
                                oft_1 = offertaTestataController.ChangeCheckoutState(oft_1.Id, loginUser.Id, Stato.Archiviato, out error);
                                if (oft_1 == null)
                                {
                                    throw new Exception(string.Format(@"Errore nella procedura di Check-Out: {0}.", (error ?? @"Consultare il log.")));
                                }
                            }
                        }
                        // This is the complement of the branch above. Without a check-in, only a
                        // checkout whose state is Attivo is cancelled, and any other latest
                        // version is passed on unchanged.
                        if ((NuovaVersione && !EseguiCheckin))
                        {
                            if (oft_1 != null)
                            {
                                if (oft_1.CurrentCheckout != null)
                                {
                                    if (oft_1.CurrentCheckout.CheckoutId != null)
                                    {
                                        if (oft_1.CurrentCheckout.CheckoutId.Stato == Stato.Attivo)
                                        {
                                            string error;
                                            oft_1 = offertaTestataController.CancelOffertaCheckout(oft_1.Id, loginUser.Id, out error);
                                            if (oft_1 == null)
                                            {
                                                throw new Exception(string.Format(@"Errore nella procedura di Check-Out: {0}.", (error ?? @"Consultare il log.")));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // oft is null when no earlier version with this MasterId exists.
                        oft = oft_1; // oft = ultima offerta, che può anche essere null
                    }

                    LogElapsed(stopwatch, @"PRIMA IMPORT OFFERTA");
                    // Processa il file in base al tipo (Offerta = Offer)
                    if (CurrentExchange.Type == DataExchangeType.Offer)
                    {
                        imported = ImportOfferFromDataExchange(CurrentExchange,
                                                    ctx,
                                                    oft,
                                                    NuovaVersione,
                                                    EseguiCheckin,
                                                    CodiceAgenzia,
                                                    OffertaTestata.CrmId,
                                                    workgroup,
                                                    loginUser,
                                                    FileName,
                                                    Password,
                                                    ThreadId,
                                                    stopwatch);
                    }
                    LogElapsed(stopwatch, @"DOPO IMPORT OFFERTA");

                    // Setta in sessione (output) GUID dell'offerta creata per il successivo utilizzo
                    ThreadManagerController.SetThreadOutput(ThreadId, imported);
                }
                catch (ThreadAbortException)
                {
                    new DataExchangeWriteLog()
                    {
                        ErrorID = 4420,
                        ProcessName = @"Importazione dell'offerta fallita",
                        ErrorMessage = string.Format(iQuoteResources.IQuote.GenericExceptionThreadAbortedText, ThreadManagerController.ThreadInfo.ThreadMethods.ImportOfferInternal.ToString())
                    }.Write();
                    ThreadManagerController.SetThreadOutput(ThreadId, Guid.Empty);
                }
                catch (Exception ex)
                {
                    // The null-conditional operators keep the message itself from throwing when
                    // OffertaTestata is null. The full exception text, including the stack trace,
                    // is appended below.
                    var exceptionMessage = $"Errore nell'importazione del file {FileName} per l'offerta {OffertaTestata?.Codice} con Id {OffertaTestata?.MasterId}, NuovaVersione:{NuovaVersione}, EseguiCheckin:{EseguiCheckin}.";

                    new DataExchangeWriteLog()
                    {
                        ErrorID = 4420,
                        ProcessName = @"Importazione dell'offerta fallita",
                        ErrorMessage = $"{exceptionMessage} {ex}"
                    }.Write();
                    ThreadManagerController.SetThreadOutput(ThreadId, Guid.Empty);
                }
            }
        }

        /// <summary>
        /// Logs milliseconds since the stopwatch started, not since the previous checkpoint. For
        /// example, 1250 ms after start this writes "FINE PARSING XML 1250" under ErrorID 6107.
        /// </summary>
        private static void LogElapsed(Stopwatch stopwatch, String label)
        {
            new DataExchangeWriteLog()
            {
                ErrorID = 6107,
                ProcessName = @"Esito misurazione tempo procedura importazione offerta",
                ErrorMessage = $"{label} {stopwatch.ElapsedMilliseconds}"
            }.Write();
        }

        /// <summary>
        /// A null list is accepted silently. Each non-null row has its Id logged under 6108, and
        /// the index of each null entry is collected. The method throws only when at least one
        /// entry is null.
        /// </summary>
        private void ValidateOfferRows(List<OffertaRiga> righe, String dangerousGuid, string fileName, string codiceAgenzia)
        {
            if (righe == null) return;

            var errors = new List<Int32>();
            for (var idx = 0; idx < righe.Count; idx++)
            {
                if (righe[idx] == null)
                {
                    errors.Add(idx);
                }
                else
                {
                    new DataExchangeWriteLog()
                    {
                        ErrorID = 6108,
                        ProcessName = "Controlli sugli id delle righe anomale.",
                        ErrorMessage = righe[idx].Id.ToString()
                    }.Write();
                }
            }

            if (errors.Count == 0) return;

            // With five rows and nulls at indexes 1 and 3, errors holds [1, 3]. The first part
            // reads "<dangerousGuid> rows with null id, errors at positions 2", because slot {1}
            // receives errors.Count. It continues " (1, 3, total Rows in xml 5)." and then, on a
            // new line, the offer slot filled with codiceAgenzia and the file name.
            throw new InvalidOperationException(
                string.Format("{0} rows with null id, errors at positions {1}",
                dangerousGuid,
                errors.Count) + string.Format(@" ({0}, total Rows in xml {1}).
Detail rows with errors in offer {2}, FileName: {3}", 
                string.Join(", ", errors), 
                righe.Count, 
                codiceAgenzia, 
                fileName)
            );
        }

    }
}
