/*
 * Handles older versions of an offer, meaning OffertaTestata rows that share a Codice.
 * SelectRetainedVersions works out which versions to keep from a retention count and an import
 * date. It saves new archive links between the kept versions and returns the rest together with
 * the versions that have no active checkout. LinkAttachmentsToOffers deletes one attachment file
 * per version and clears the attachment folder links. ClearOldVersionsInternal deletes each listed
 * offer's attachment folder and then passes the offer ids to a stored procedure. All methods work
 * through the shared `db` context and write failures to the error log.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Configuration;
using System.Threading;
using velsaVex.Enums;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<velsaVex.Models.OffertaTestata>
    {
        /// <summary>
        /// Returns true when every version was processed and saved. Any exception is logged under
        /// id 5780 and the method returns false.
        /// </summary>
        private bool LinkAttachmentsToOffers(List<velsaVex.Models.OffertaTestata> offerte)
        {
            try
            {
                // Versions are handled from the lowest VersionNumber up. Every change is saved at
                // once at the end.
                foreach (var offerta in offerte.OrderBy(x => x.VersionNumber))
                {
                    //Elimino le cartelle per gli allegati per la versione attuale
                    var allegati = db.Allegati.Where(x => x.OffertaAllegatoFolder != null && x.OffertaAllegatoFolder.Id == offerta.Id).ToList();
                    if (allegati != null && allegati.Count > 0)
                    {
                        // Only attachments that have a folder offer are used. The file
                        // deleted belongs to the first of them by DataCreazione, but the folder
                        // link is then cleared on every attachment of this version.
                        var allegato = allegati.Where(x => x.OffertaAllegatoFolder_Id != null).OrderBy(x => x.DataCreazione).ToList();
                        if (allegato != null)
                        {
                            if (allegato.Count > 0)
                            {
                                // The offer comes from the first attachment's own navigation
                                // property, not from the loop variable. Its Id names the folder
                                // used by the fallback path.
                                var Offerta = allegato.First().Offerta;
                                using (var mc = new MediaController())
                                {
                                    var fileItem = new FileInformations()
                                    {
                                        FileCategory = FileCategory.Attachments,
                                        FileName = allegato.First().RelativeFileName
                                    };

                                    // This fallback file is the attachment's Filename inside a
                                    // folder named after the offer Id. It is passed next to the
                                    // RelativeFileName entry so the media controller has a second
                                    // location to try.
                                    var alternativeFile = new FileInformations()
                                    {
                                        FileCategory = FileCategory.Attachments,
                                        FileName = Path.Combine(Offerta.Id.ToString(), allegato.First().Filename)
                                    };

                                    // With the null-conditional operators, the tenant description
                                    // becomes null when either db or its CurrentTenant is null.
                                    mc.DeleteFile(fileItem, alternativeFile, db?.CurrentTenant?.Descrizione);
                                }

                                // All attachments that pointed at this version lose the link, even
                                // though only one file was deleted.
                                allegati.ForEach(x => x.OffertaAllegatoFolder = null);
                            }
                        }
                    }

                }

                // This single save is skipped if any step in the loop throws. The method then
                // returns false.
                db.SaveChanges();
            }
            catch (Exception ex)
            {
                //Write the log into the database
                var WriteLog = new DataExchange.DataExchangeWriteLog();
                WriteLog.ErrorID = 5780;
                WriteLog.ErrorMessage = ex.Message;
                WriteLog.WriteErrorLog();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when the offer id is unknown or when the newest version of its Codice has
        /// an active checkout. Otherwise it returns the versions left after retention is applied,
        /// plus all versions with no active checkout, in reverse order. It also saves the archive
        /// keys that chain the kept versions together.
        /// </summary>
        private List<velsaVex.Models.OffertaTestata> SelectRetainedVersions(DateTime setdateimport, Guid OffertaID, Guid DaClonare, int retentionpolicy)
        {
            //Recupero l'offerta in questione
            var ListaOfferte = new List<velsaVex.Models.OffertaTestata>();
            var offerte = db.OfferteTestata.Where(x => x.Id == OffertaID).ToList();
            if (offerte.Count() == 0) return null;

            var offertaCorrente = offerte.First();
            if (offertaCorrente == null) return null;

            // All versions that share the Codice, sorted so that Last() gives the highest
            // VersionNumber.
            var versioniOfferta = db.OfferteTestata.Include(a => a.CurrentCheckout).Where(x => x.Codice == offertaCorrente.Codice).OrderBy(x => x.VersionNumber).ToList();
            var offerta = versioniOfferta.Last();

            var offerteSenzaCheckoutattivo = versioniOfferta.Where(x => x.CurrentCheckoutId == null).OrderBy(x => x.VersionNumber).ToList();

            // The newest version must not be checked out. If it is, nothing is selected and
            // nothing is saved.
            if (offerta.CurrentCheckout != null) return null;

            // The incoming DaClonare value is replaced by the newest version's Id. The parameter
            // is passed by value, so the caller never sees this change.
            DaClonare = offerta.Id;
            ListaOfferte.Add(offerta);


            //Per ogni offerta diversa mettiamo da parte e aggiorniamo le checkout per eliminarle dopo quella nuova lasciandola orfana
            var ListaOffeteDaMantenere = new List<velsaVex.Models.OffertaTestata>();
            //Controllo Check per verificare le chekout archiviate o revisionate
            CollectRevisedOffers(DaClonare, ref ListaOfferte, true);
            // Keeps the original retention count, because retentionpolicy counts down inside the
            // loop below.
            var Da_Mantener_Archiviata = retentionpolicy; //Ci serve dopo
            // An archived version other than the newest one is kept in three cases. First, when
            // the import date is not today, the version was created after that date and retention
            // is still above zero. Second, when the date is today and retention is above zero.
            // Third, when the date is not today and the original retention was zero.
            foreach (var offertache in ListaOfferte)
            {
                if (offertache.Id != DaClonare && offertache.ArchivedCheckout != null && offertache.ArchivedCheckout.CheckoutId.Stato == Stato.Archiviato)
                {
                    if (setdateimport != DateTime.Today && retentionpolicy > 0)
                    {
                        if (offertache.DataCreazione > setdateimport)
                        {
                            ListaOffeteDaMantenere.Add(offertache);
                            retentionpolicy--;
                        }
                    }
                    else if (setdateimport == DateTime.Today && retentionpolicy > 0)
                    {
                        //Circostanza in cui la data è oggi ma inlcuso il bottone conserva/cancella(pt6)
                        ListaOffeteDaMantenere.Add(offertache);
                        retentionpolicy--;
                    }
                    else if (setdateimport != DateTime.Today && Da_Mantener_Archiviata == 0)
                    {
                        ListaOffeteDaMantenere.Add(offertache);
                    }
                }
                else if (offertache.Id == DaClonare || offertache.ArchivedCheckout != null && offertache.ArchivedCheckout.CheckoutId.Stato == Stato.Revisionato)
                {
                    ListaOffeteDaMantenere.Add(offertache);
                }
            }
            // The list now holds only the candidates for removal.
            ListaOfferte.RemoveAll(x => ListaOffeteDaMantenere.Contains(x));
            //Se però abbiamo earlyexistingoffice
            int earlyexistingoffice = 0;
            if (setdateimport != DateTime.Today)
            {
                //Questo codice nel caso in cui la data non sia oggi
                //Riduciamo per quantpreservati dalla data ma piccoli di questa
                earlyexistingoffice = ListaOfferte.Count(x => x.DataCreazione < setdateimport);
            }
            int quantipreservati = Da_Mantener_Archiviata;
            // Example: retention is 2 and 5 remaining versions predate the import date. Since 5 >=
            // 2, the first 2 entries in the list order are removed. RemoveRange cannot go past the
            // end here, because the count of older versions is never larger than the list.
            if (earlyexistingoffice != 0 && quantipreservati != 0 && (earlyexistingoffice > quantipreservati || earlyexistingoffice == quantipreservati))
            {
                ListaOfferte.RemoveRange(0, Da_Mantener_Archiviata);
            }
            else if ((earlyexistingoffice != 0 && quantipreservati != 0 && earlyexistingoffice < quantipreservati) || (earlyexistingoffice != 0 && quantipreservati == 0))
            {
                // Drops every remaining version created before the import date.
                ListaOfferte.RemoveAll(x => x.DataCreazione < setdateimport);
            }
            else if ((earlyexistingoffice == 0 && quantipreservati != 0) || (earlyexistingoffice != 0 && quantipreservati == 0))
            {
                // Drops every entry whose Id differs from the newest version. When both counts are
                // zero, none of these branches runs and the list is left as it is.
                ListaOfferte.RemoveAll(x => x.Id != DaClonare);
            }


            //Aggiorniamo le chiavi di archiviazione da offerta a offerta
            ListaOffeteDaMantenere.Reverse();
            // Example: kept versions [A, B, C] are reversed to [C, B, A]. Then C's archive key is
            // set to B.Id and B's to A.Id. The last entry is left unchanged.
            for (int i = 0; i < (ListaOffeteDaMantenere.Count) - 1; i++)
            {
                ListaOffeteDaMantenere[i].ArchivedCheckout.Chiave = ListaOffeteDaMantenere[i + 1].Id;
            }

            this.db.SaveChanges();


            // The versions without an active checkout are added after the remaining candidates,
            // and the whole list is then reversed.
            ListaOfferte.AddRange(offerteSenzaCheckoutattivo);
            ListaOfferte.Reverse();

            return ListaOfferte;
        }

        /// <summary>
        /// Returns true only if the stored procedure runs without an exception. On every exit path
        /// with a ThreadId, the thread's method flag is reset to the outcome.
        /// </summary>
        internal bool ClearOldVersionsInternal(Guid? ThreadId, List<velsaVex.Models.OffertaTestata> ListaOfferte)
        {
            try
            {
                DataTable table = new DataTable();

                table.Columns.Add("OffertaTestataID", typeof(Guid));
                foreach (var offerta in ListaOfferte)
                {
                    // Builds a one-column table of offer ids, which is sent to the database as a
                    // table-valued parameter.
                    table.Rows.Add(offerta.Id);

                    //Elimino le cartelle per gli allegati per la versione attuale
                    try
                    {
                        using (var mc = new MediaController())
                        {
                            var fileItem = new FileInformations() { FileName = offerta.Id.ToString(), FileCategory = FileCategory.Attachments };
                            mc.IQDeleteForderAndAllItems(fileItem, db?.CurrentTenant?.Descrizione);
                        }
                    }
                    catch (Exception ex)
                    {
                        //Write the log into the database
                        var WriteLog = new DataExchange.DataExchangeWriteLog();
                        WriteLog.ErrorID = 5104;
                        WriteLog.ErrorMessage = ex.Message;
                        WriteLog.WriteErrorLog();
                    }
                }

                using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["iQuoteContext"].ConnectionString))
                using (SqlCommand command = new SqlCommand("[dbo].[OffertaTestataCheckoutClone]", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    SqlParameter tvpParam = command.Parameters.AddWithValue("@ListaOfferteTestata", table);
                    tvpParam.SqlDbType = SqlDbType.Structured;
                    // The database must define this table type, with a single Guid column that
                    // matches the DataTable built above.
                    tvpParam.TypeName = "dbo.ListaOfferteTestataView";
                    command.Parameters.Add("@ret", SqlDbType.Int).Direction = System.Data.ParameterDirection.Output;
                    // The timeout is 300 seconds.
                    command.CommandTimeout = 5 * 60;
                    connection.Open();
                    command.ExecuteNonQuery();
                    int returnValue = (int)command.Parameters["@ret"].Value;
                }
            }
            catch (ThreadAbortException ex)
            {
                //Write the log into the database
                var WriteLog = new DataExchange.DataExchangeWriteLog();
                WriteLog.ErrorID = 5184;
                // The log message names the ImportBrandInternal thread method.
                WriteLog.ErrorMessage = String.Format("Abort Thread method {0}", ThreadManagerController.ThreadInfo.ThreadMethods.ImportBrandInternal.ToString());
                WriteLog.WriteErrorLog();

                if (ThreadId != null)
                    ThreadManagerController.ResetMethodFlag(ThreadId, false);
                return false;
            }
            catch (Exception ex)
            {
                //Write the log into the database
                var WriteLog = new DataExchange.DataExchangeWriteLog();
                WriteLog.ErrorID = 5184;
                WriteLog.ErrorMessage = ex.Message;
                WriteLog.WriteErrorLog();

                if (ThreadId != null)
                    ThreadManagerController.ResetMethodFlag(ThreadId, false);
                return false;

            }

            // The flag is set to true only when both the folder deletions loop and the stored
            // procedure call have completed.
            if (ThreadId != null)
                ThreadManagerController.ResetMethodFlag(ThreadId, true);

            return true;
        }

        /// <summary>
        /// Passes the arguments to ChangeCheckoutState, returns its result and discards its out
        /// value.
        /// </summary>
        internal OffertaTestata FindOffertaByStato(Guid OffertaID, Guid impersonateUserId, Stato stato)
        {
            return ChangeCheckoutState(OffertaID, impersonateUserId, stato, out _);
        }
    }
}
