/*
 * Loads the offer headers (OffertaTestata) tied to one CRM opportunity id that a user may see, for
 * a data-bound page. GetOfferteConDettagliOpportunity picks the database context registered for
 * the caller's session and passes it to GetOfferteConDettagliBody. The body keeps only workgroups
 * where the user's role holds "Order.ReadAll", applies the checkout visibility rules and sorts the
 * result. It can also swap the user's own checked-out offers for their archived copies. A context
 * is owned by whoever created it, and the body disposes only one it opened itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using System.Web;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.BLL
{
    /// <summary>
    /// Exposes the class to ObjectDataSource-style design-time discovery; the select method below
    /// is flagged as the default one.
    /// </summary>
    [DataObject]
    public class SalesforceDocumentsBLL
    {
        public SalesforceDocumentsBLL()
        {

        }

        #region GetData
        /// <summary>
        /// Default select method for data binding; it always asks for an untracked list with the
        /// user's own checkouts replaced by archived copies.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select, true)]
        public List<OffertaTestata> GetOfferteConDettagliOpportunity(Guid UserId, string Username, string Workgroup, string SessionId, string OpportunityId)
        {
            Dictionary<string, string> LoginInfo = new Dictionary<string, string> { { "workgroupImpersonatedByUserId", Workgroup }, { "UserName", Username } };
            IQuoteContext db = null;
            // Where never yields null, so the real test is the count check below. With no entry
            // for this session, db stays null and the body opens its own context.
            var selDB = Frontend.SalesforceOfferDocuments.ContextsBySession.Where(a => a.Key == SessionId);
            if (selDB != null)
            {
                if (selDB.Count() > 0)
                {
                    db = selDB.First().Value;
                }
            }

            // A null or empty opportunity id returns an empty list without touching the database.
            if (!String.IsNullOrEmpty(OpportunityId))
            {
                // Tracking is off and checkout replacement is on; LoginInfo is handed over
                // unchanged.
                return GetOfferteConDettagliBody(UserId, LoginInfo, false, false, db, OpportunityId);
            }
            
            return new List<OffertaTestata>();
        }

        /// <summary>
        /// Returns the visible headers for OpportunityId. The list is empty when the user has no
        /// "Order.ReadAll" workgroup or the opportunity has no live headers. It is null when any
        /// exception is caught and logged, so callers must handle null as well as empty.
        /// WithOfferTracking false makes results AsNoTracking. ShowCurrentCheckouts false triggers
        /// the archived-copy swap.
        /// </summary>
        public List<OffertaTestata> GetOfferteConDettagliBody(Guid UserId, Dictionary<string, string> LoginInfo, bool WithOfferTracking, bool ShowCurrentCheckouts, IQuoteContext db, string OpportunityId)
        {
            // Records whether this method created the context, so finally disposes only its own
            // context and never a caller's.
            bool internalExternalDB = false;
            try
            {
                if (db == null)
                {
                    db = new IQuoteContext(false, 300);
                    internalExternalDB = true;
                }

                List<OffertaTestata> listaOfferteTestata = new List<OffertaTestata>();

                // Get all permessi for current USER
                LoginUser user = db.LoginUsers.Include(p => p.Permessi.Select(r => r.Permesso)).Where(p => p.Id == UserId).FirstOrDefault();

                // Workgropu possibili
                List<WorkgroupUtente> workgroupUtente = db.WorkgroupsUtenti.Include(p => p.Ruolo.Permessi.Select(r => r.Permesso)).Where(p => p.LoginUser.Id == UserId).ToList();
                // Headers in workgroups whose role lacks the "Order.ReadAll" permission code are
                // never returned.
                List<Guid> workgroups = GetWorkgroupListByPermesso("Order.ReadAll", workgroupUtente);

                // TestateList di partenza senza cancellate
                List<OffertaTestata> testate = db.OfferteTestata.Where(p => p.CrmId == OpportunityId && p.Status != Stato.Cancellato).ToList();

                // Both early exits return an empty list, not null, so a null result always means
                // an exception was caught.
                if (workgroups == null || workgroups.Count() == 0)
                {
                    return new List<OffertaTestata>();
                }
                else
                {
                    if (testate == null || testate.Count() == 0)
                    {
                        return new List<OffertaTestata>();
                    }
                    else
                    {
                        // Recupero Testate
                        foreach (var testata in testate)
                        {
                            // Workgroup_Id.Value throws when a header has no workgroup; the catch
                            // below then returns null. The query keeps a non-cancelled header in
                            // one of three cases. It has no checkout records. Or it is the live
                            // header this user has checked out, with CurrentCheckout.Chiave equal
                            // to its own Id. Or it is an archived copy whose live header
                            // (ArchivedCheckout.Chiave) is checked out by a different user. It
                            // must also match OpportunityId and a permitted workgroup.
                            if (workgroups.Contains(testata.Workgroup_Id.Value))
                            {
                                // Add TESTATA self
                                IQueryable<OffertaTestata> queryOfferte = db.OfferteTestata.Include(p => p.RifLanguage)
                                                                       .Include(p => p.CurrentCheckout.CheckoutId.Utente)
                                                                       .Include(p => p.ArchivedCheckout.CheckoutId.Utente)
                                                                       .Include(p => p.RifUtenteCreazione)
                                                                       .Where(p => (p.Status != velsaVex.Models.Stato.Cancellato) &&
                                                                                   ((p.CurrentCheckout == null && p.ArchivedCheckout == null) ||
                                                                                    (p.ArchivedCheckout == null && p.CurrentCheckout != null && p.CurrentCheckout.CheckoutId != null && p.CurrentCheckout.CheckoutId.Utente != null && p.CurrentCheckout.Chiave == p.Id && p.CurrentCheckout.CheckoutId.Utente.Id == UserId) ||
                                                                                    (p.ArchivedCheckout != null && p.CurrentCheckout == null && p.ArchivedCheckout.CheckoutId != null &&
                                                                                     db.OfferteTestata.Where(m => m.Id == p.ArchivedCheckout.Chiave && m.ArchivedCheckout == null && m.CurrentCheckout != null && m.CurrentCheckout.CheckoutId.Utente != null && m.CurrentCheckout.CheckoutId.Utente.Id != UserId).Any()))
                                                                        ).Where(p => p.CrmId == OpportunityId && workgroups.Contains(p.Workgroup_Id.Value));

                                // With tracking off, db neither tracks nor caches the returned
                                // headers, so edits to them are not saved through this context.
                                if (!WithOfferTracking)
                                {
                                    queryOfferte = queryOfferte.AsNoTracking();
                                }

                                listaOfferteTestata = queryOfferte.ToList();
                            }
                        }

                        // Customize List (Owner, Lingua, CheckOut)
                        listaOfferteTestata = listaOfferteTestata.OrderByDescending(m => m.DataModifica).OrderBy(m => (m.CurrentCheckout == null ? 2 : (m.CurrentCheckout.CheckoutId == null || m.CurrentCheckout.CheckoutId.Utente == null || UserId.Equals(m.CurrentCheckout.CheckoutId.Utente.Id) == false) ? 1 : 0)).ToList();
                        // Falls back to Guid.Empty when IQuoteContext.LangDefault holds no default
                        // language.
                        Guid LanguageUsatoPerConfrontoRiferimento = (IQuoteContext.LangDefault == null ? Guid.Empty : IQuoteContext.LangDefault.Id);

                        // Replace CheckOut of current USER with archived versions
                        if (ShowCurrentCheckouts == false && listaOfferteTestata != null && listaOfferteTestata.Count > 0)
                        {
                            // Salvo le offerte da escludere
                            List<OffertaTestata> offerteExcludeCheckOuts = listaOfferteTestata.Where(p => (p.ArchivedCheckout == null && p.CurrentCheckout != null) &&
                                                                                                          p.CurrentCheckout.CheckoutId != null && p.CurrentCheckout.CheckoutId.Utente != null && p.CurrentCheckout.Chiave == p.Id && p.CurrentCheckout.CheckoutId.Utente.Id == UserId).ToList();
                            // The filter above picks live headers this user has checked out: no
                            // archived link, a current checkout keyed to the header itself, and an
                            // owner equal to UserId. These are removed and replaced by their
                            // archived copies.
                            if (offerteExcludeCheckOuts != null && offerteExcludeCheckOuts.Count > 0)
                            {
                                // Rimuovo Offerte
                                foreach (OffertaTestata offertaExclude in offerteExcludeCheckOuts)
                                {
                                    listaOfferteTestata.Remove(offertaExclude);
                                }

                                // Salvo gli id delle versioni da escludere
                                List<Guid> offerteExcludeCheckOutsIds = offerteExcludeCheckOuts.Select(m => m.Id).ToList();

                                // Fetches archived copies whose ArchivedCheckout.Chiave points at
                                // one of the removed ids and that belong to the same opportunity.
                                List<OffertaTestata> versioniOfferteArchiviate = db.OfferteTestata.Include(p => p.RifLanguage)
                                                                                                  .Include(p => p.CurrentCheckout.CheckoutId.Utente)
                                                                                                  .Include(p => p.ArchivedCheckout.CheckoutId.Utente)
                                                                                                  .Where(p => (p.ArchivedCheckout != null && p.CurrentCheckout == null) &&
                                                                                                              (p.ArchivedCheckout.CheckoutId != null) &&
                                                                                                              (offerteExcludeCheckOutsIds.Contains(p.ArchivedCheckout.Chiave)) &&
                                                                                                              (p.CrmId == OpportunityId))
                                                                                                  .ToList();

                                if (versioniOfferteArchiviate != null)
                                {
                                    listaOfferteTestata.AddRange(versioniOfferteArchiviate);
                                }

                                // Same ordering as the first sort. The later OrderBy becomes the
                                // primary key and, being stable, keeps DataModifica descending
                                // within ties. The key is 0 when checked out by this user, 1 when
                                // checked out with another or unknown owner, and 2 when there is
                                // no current checkout. Example: A mine (day 5), B none (day 9), C
                                // other user (day 7), D mine (day 8) sort to D, A, C, B.
                                if (listaOfferteTestata != null)
                                {
                                    // Ricustomize List (Owner, Lingua, CheckOut)
                                    listaOfferteTestata = listaOfferteTestata.OrderByDescending(m => m.DataModifica).OrderBy(m => (m.CurrentCheckout == null ? 2 : (m.CurrentCheckout.CheckoutId == null || m.CurrentCheckout.CheckoutId.Utente == null || UserId.Equals(m.CurrentCheckout.CheckoutId.Utente.Id) == false) ? 1 : 0)).ToList();
                                }
                            }
                        }
                    }
                }

                // Empty when no starting header fell in a permitted workgroup, since the list is
                // only filled inside the loop.
                return listaOfferteTestata;

            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not its stack trace, before the method
                // returns null.
                new velsaVex.DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 3149,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();

                return null;
            }
            finally
            {
                // Runs on every path, including the early returns and the catch, so a context
                // opened here is always released.
                if (internalExternalDB == true)
                {
                    db.Dispose();
                }
            }

        }

        /// <summary>
        /// Returns the id of a header for crmId that is neither an archived copy nor cancelled, or
        /// null when none match. No order is set, so with several matches FirstOrDefault takes
        /// whichever the database returns first. The caller owns db and must keep it open.
        /// </summary>
        public Guid? GetLastOfferByCRMID(string crmId, IQuoteContext db)
        {
            var currentOffer = db.OfferteTestata.FirstOrDefault(p => p.CrmId == crmId && p.ArchivedCheckout == null && p.Status != Stato.Cancellato);
            return (currentOffer == null ? null : currentOffer.Id);
        }

        #endregion

        #region HELPER

        /// <summary>
        /// Collects workgroup ids from memberships whose role has a permission with code p. A
        /// membership without a workgroup id makes Value throw. The same id can appear twice, which
        /// the Contains checks tolerate.
        /// </summary>
        private List<Guid> GetWorkgroupListByPermesso(string p, List<WorkgroupUtente> workgroupUtente)
        {
            return workgroupUtente.Where(p2 => p2.Ruolo.Permessi.Any(p3 => p3.Permesso.Codice == p)).Select(p4 => p4.Workgroup_Id.Value).ToList();
        }

        #endregion

    }
}
