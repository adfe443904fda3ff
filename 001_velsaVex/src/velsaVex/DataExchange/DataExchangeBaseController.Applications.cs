/*
 * Two GET endpoints read a user name and password from the application's JSON configuration and
 * find the matching login, switching a ticket user to its parent account. They then load that
 * account's license group and decide whether its assigned user license is usable. When it is, the
 * first endpoint returns the applications value that GetEnumApplicazione builds from the group's
 * user licenses, otherwise 0. The second wraps the same value in ApplicazioniDisponibili with the
 * group's CAD and Revit versions. Exceptions during the license lookup are written through
 * DataExchangeWriteLog instead of being returned.
 */
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Security.Policy;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        /// <summary>
        /// Controllo se l'utente ha le valilide licenze e quali sono.
        /// </summary>
        [HttpGet, Route("api/DataExchange/GetApplicazioniGruppo")]
        public IHttpActionResult GetApplicazioniGruppo()
        {
            // The credentials come from configuration, not from the request, so the check applies
            // to the account configured for this installation.
            var jsonconfig = DataExchangeSupport.ApplicationConfigurationmJson();
            string user = jsonconfig["USERLOGGED"];
            string password = jsonconfig["PASSWORDLOGGED"];
            IQuoteContext _db = new IQuoteContext();
            LibPath = IQuoteContext.LibPath;

            // controllo se l'utente per cui chiudo è tipo user !
            LoginUser logU = null;
            // Several logins can share a name, so the first one whose stored password equals the
            // configured one is used, and logU stays null if none matches.
            List<LoginUser> lUser = _db.LoginUsers.Include(l => l.Parent).Where(lu => lu.LogName == user).ToList();
            foreach (var u in lUser)
            {
                if (u.LogPwd == password)
                {
                    logU = u;
                    break;
                }
            }

            // For a ticket user the license lookup continues with its parent login.
            if (logU != null && logU.Parent != null && logU.Tipo == TipoUser.TicketUser)
            {
                logU = logU.Parent;
            }

            LicenseGroup licenza = null;
            LicenseUser usrL = null;
            // This flag is cleared only by the license test below. When no login matched it stays
            // true, but licenza stays null, so the result is still 0.
            bool controlSoft = true;
            try
            {
                if (logU != null)
                {
                    UserAnagraficaWorkgroup grp = _db.UsersAnagraficaWorkgroup.Include(r => r.RifWorkgroup)
                                                                                .FirstOrDefault(r => r.RifUser.Id == logU.Id);

                    licenza = _db.LicensesGroups.Include(l => l.LicenzeUtente)
                                                    .FirstOrDefault(l => l.RifUser.Id == logU.Id);

                    // controllo se la licenza è attiva e l'expiration date sia minore del giorno attuale.
                    usrL = GetLicenzaAssegnataUtente(licenza.LicenzeUtente);
                    // The license is refused if the group is missing, its state is neither Attiva
                    // nor GracePeriod, no user license is assigned, both expiry dates are missing
                    // or before today, or its type is Property. For example, a DataScadenza of
                    // yesterday with a ScadenzaTemporarySN of tomorrow still passes, because one
                    // date that is today or later is enough.
                    if (licenza == null || licenza.Stato != StatoLicenza.Attiva && licenza.Stato != StatoLicenza.GracePeriod || usrL == null ||
                        (usrL.DataScadenza == null || usrL.DataScadenza < DateTime.Today.Date) && (usrL.ScadenzaTemporarySN == null || usrL.ScadenzaTemporarySN < DateTime.Today.Date) ||
                        licenza.TipoLicenza == TipoLicenza.Property)
                        controlSoft = false;
                }
            }
            catch (Exception ex) { new DataExchangeWriteLog() { ProcessName = "DataExchangeBaseController.GetApplicazioniGruppo-UseastCont()", RowNumber = 1, ErrorMessage = ex.Message }.WriteLog(); }
            // A failed test or a missing license group gives 0, meaning no applications.
            if (!controlSoft || licenza == null)
                return Ok(0);
            // GetEnumApplicazione derives the returned value from the group's user licenses.
            return Ok(GetEnumApplicazione(licenza.LicenzeUtente));
        }

        /// <summary>
        /// This endpoint uses the same login and license steps as GetApplicazioniGruppo, but
        /// returns an object that also carries the product versions.
        /// </summary>
        [HttpGet, Route("api/DataExchange/GetApplicazioniDispnibiliGruppo")]
        public ApplicazioniDisponibili GetAppplicazioniDisponibiliGrupppo()
        {
            var jsonconfig = DataExchangeSupport.ApplicationConfigurationmJson();
            string user = jsonconfig["USERLOGGED"];
            string password = jsonconfig["PASSWORDLOGGED"];
            IQuoteContext _db = new IQuoteContext();
            LibPath = IQuoteContext.LibPath;

            // controllo se l'utente per cui chiudo è tipo user !
            LoginUser logU = null;
            List<LoginUser> lUser = _db.LoginUsers.Include(l => l.Parent).Where(lu => lu.LogName == user).ToList();
            foreach (var u in lUser)
            {
                if (u.LogPwd == password)
                {
                    logU = u;
                    break;
                }
            }

            if (logU != null && logU.Parent != null && logU.Tipo == TipoUser.TicketUser)
            {
                logU = logU.Parent;
            }

            LicenseGroup licenza = null;
            LicenseUser usrL = null;
            bool controlSoft = true;
            try
            {
                if (logU != null)
                {
                    UserAnagraficaWorkgroup grp = _db.UsersAnagraficaWorkgroup.Include(r => r.RifWorkgroup)
                                                                                .FirstOrDefault(r => r.RifUser.Id == logU.Id);

                    licenza = _db.LicensesGroups.Include(l => l.LicenzeUtente)
                                                    .FirstOrDefault(l => l.RifUser.Id == logU.Id);
                    // controllo se la licenza è attiva e l'expiration date sia minore del giorno attuale.
                    usrL = GetLicenzaAssegnataUtente(licenza.LicenzeUtente);
                    if (licenza == null || licenza.Stato != StatoLicenza.Attiva && licenza.Stato != StatoLicenza.GracePeriod || usrL == null ||
                        (usrL.DataScadenza == null || usrL.DataScadenza < DateTime.Today.Date) && (usrL.ScadenzaTemporarySN == null || usrL.ScadenzaTemporarySN < DateTime.Today.Date) ||
                        licenza.TipoLicenza == TipoLicenza.Property)
                        controlSoft = false;
                }
            }
            catch (Exception ex) { new DataExchangeWriteLog() { ProcessName = "DataExchangeBaseController.GetApplicazioniGruppo-UseastCont()", RowNumber = 1, ErrorMessage = ex.Message }.WriteLog(); }
            // EnumsApplicazioni follows the same rule as the value returned by
            // GetApplicazioniGruppo.
            var applicazione = new ApplicazioniDisponibili();
            if (!controlSoft || licenza == null)
                applicazione.EnumsApplicazioni = 0;
            else
                applicazione.EnumsApplicazioni = GetEnumApplicazione(licenza.LicenzeUtente);
            // The versions are filled whenever a group was found, even when the license test
            // failed and EnumsApplicazioni is 0.
            if (licenza != null)
            {
                applicazione.VersioneCAD = licenza.VersioneCAD;
                applicazione.VersioneRevit = licenza.VersioneRevit;
            }
            return applicazione;
        }
    }
}
