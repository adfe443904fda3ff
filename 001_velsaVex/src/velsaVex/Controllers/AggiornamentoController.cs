/*
 * Web API endpoints that decide whether a client, a customer and a license may use the running
 * backoffice. Each endpoint reads version numbers from the executing assembly's file version and
 * compares them by their major part. CheckCustomerValidity fills a CustomerVersion with the
 * backoffice and database versions and forwards it to a remote availability check.
 * CheckUserVersion compares release dates from the update history with the license's expiry. Every
 * endpoint catches all exceptions, writes a log entry with its own error ID, and returns its
 * failing value.
 */
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace velsaVex.Controllers
{
    /// <summary>
    /// The constructors forward a tenant name or a context to ControllerBase, whose db member the
    /// endpoints query.
    /// </summary>
    public class AggiornamentoController : ControllerBase<Aggiornamenti>
    {
        public AggiornamentoController() : base() { }

        public AggiornamentoController(string tenantName) : base(tenantName) { }

        public AggiornamentoController(DAL.IQuoteContext db) : base(db) { }

        [HttpPost]
        [Route("api/aggiornamento/CheckClientVersionValidity")]
        public bool CheckClientVersionValidity([FromBody] string VersioneClient)
        {
            try
            {
                // recupero la versione del backoffice
                var assemblyLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
                var versionInfo = FileVersionInfo.GetVersionInfo(assemblyLocation);

                // Accepts the same major version or the one before it: with a backoffice file
                // version 5.x, clients 5.2 and 4.9 pass, while 3.x and 6.x fail.
                return Version.Parse(VersioneClient).Major == versionInfo.FileMajorPart ||
                    Version.Parse(VersioneClient).Major == versionInfo.FileMajorPart - 1;
            }
            catch (Exception ex)
            {
                // A null or malformed VersioneClient makes Version.Parse throw, so control ends
                // here and the client is treated as invalid.
                new DataExchangeWriteLog()
                {
                    ErrorID = 2904,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();

                return false;
            }
        }

        [Route("api/aggiornamento/CheckCustomerValidity")]
        [HttpPost]
        public async Task<LicenseResult> CheckCustomerValidity([FromBody] CustomerVersion cv)
        {
            try
            {
                // The full file version of the assembly is sent on, not only its major part.
                var assemblyLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
                var versionInfo = FileVersionInfo.GetVersionInfo(assemblyLocation);
                var backoffVersion = Version.Parse(versionInfo.FileVersion);

                // recupero la versione del database
                cv.DatabaseVersion = (from c in db.Brands select c.LastUpdateVersion).Max().GetValueOrDefault();

                // cv.DatabaseVersion now holds the highest LastUpdateVersion across Brands, or the
                // default when none has a value; both values travel with cv to the remote check.
                cv.backoffice = backoffVersion;

                // controllo codice utente gruppo
                if (string.IsNullOrEmpty(db.GroupUser))
                    return LicenseResult.LicenzaNonValida;

                // The context's group credentials authenticate the remote call; an empty GroupUser
                // has already returned LicenzaNonValida without contacting it.
                var aggiornamentoResult = await new Clients.AggiornamentoClient(db.GroupUser, db.GroupPassword).GetUserAvailability(cv);
                return aggiornamentoResult;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 2905,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();

                return LicenseResult.LicenzaNonValida;
            }
        }

        [HttpPost]
        [Route("api/aggiornamento/CheckUserVersion")]
        public LicenseResult CheckUserVersion([FromBody] CustomerVersion cv)
        {
            try
            {
                var backofficeVersion = cv.backoffice.ToString().Split('.')[0];
                var clientVersion = cv.client.ToString().Split('.')[0];
                var dataBaseVersion = cv.DatabaseVersion.ToString();

                // Rows are loaded with ToList before the major-part filter, so the Split runs in
                // memory; the first matching entry supplies the release date.
                var tempBackoff = (from c in db.StoricoAggiornamenti where c.TipoAggiornamento == TipoAggiornamento.Backoffice select c).ToList<Aggiornamenti>().Where(x => x.Versione.Split('.')[0] == backofficeVersion).FirstOrDefault();
                var tempClient = (from c in db.StoricoAggiornamenti where c.TipoAggiornamento == TipoAggiornamento.Client select c).ToList<Aggiornamenti>().Where(x => x.Versione.Split('.')[0] == clientVersion).FirstOrDefault();
                // Database entries are matched on the whole version string rather than on the
                // major part.
                var tempDataBase = (from c in db.StoricoAggiornamenti where c.Versione == dataBaseVersion && c.TipoAggiornamento == (int)TipoAggiornamento.DataBase select c).FirstOrDefault<Aggiornamenti>();

                // A serial may match either the permanent or the temporary serial number. If no
                // row matches, or a needed history entry is missing, the following dereferences
                // throw and the catch returns LicenzaNonValida.
                var tempUtente = (from c in db.LicensesUsers where c.SerialNumber == cv.serial || c.TemporarySN == cv.serial select c).FirstOrDefault();

                // A license with neither expiry set is rejected outright. Each later check rejects
                // the license when either set expiry falls before that component's release date; a
                // null expiry skips its half of the test.
                if (tempUtente.DataScadenza == null && tempUtente.ScadenzaTemporarySN == null)
                    return LicenseResult.VersioniIncompatibili;

                //controllo backoffice
                if (tempUtente.DataScadenza < tempBackoff.DataAggiornamento && tempUtente.DataScadenza != null ||
                    tempUtente.ScadenzaTemporarySN < tempBackoff.DataAggiornamento && tempUtente.ScadenzaTemporarySN != null)
                    return LicenseResult.VersioniIncompatibili;

                //controllo client
                if (tempUtente.DataScadenza < tempClient.DataAggiornamento && tempUtente.DataScadenza != null ||
                    tempUtente.ScadenzaTemporarySN < tempClient.DataAggiornamento && tempUtente.ScadenzaTemporarySN != null)
                    return LicenseResult.VersioniIncompatibili;

                //controllo dataBase
                if (tempUtente.DataScadenza < tempDataBase.DataAggiornamento && tempUtente.DataScadenza != null ||
                    tempUtente.ScadenzaTemporarySN < tempDataBase.DataAggiornamento && tempUtente.ScadenzaTemporarySN != null)
                    return LicenseResult.VersioniIncompatibili;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 4350,
                    ProcessName = nameof(CheckUserVersion),
                    ErrorMessage = ex.Message,
                }.WriteLogEntry();

                // The inner exception, when present, is logged separately under the same ID.
                if (ex.InnerException != null)
                {
                    new DataExchangeWriteLog()
                    {
                        ErrorID = 4350,
                        ProcessName = nameof(CheckUserVersion),
                        ErrorMessage = ex.InnerException.Message
                    }.WriteLogEntry();
                }

                return LicenseResult.LicenzaNonValida;
            }

            // Reached only when all three release dates fall on or before every expiry that is
            // set.
            return LicenseResult.Ok;
        }
    }
}
