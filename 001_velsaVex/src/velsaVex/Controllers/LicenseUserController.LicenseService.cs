/*
 * Licensing operations for LicenseUserController, each forwarded to a LicensesUserClient.
 * ValidateUser builds the client from its own arguments; the other methods use the group
 * credentials held in db and skip the client when db.GroupUser is null or empty. Some methods
 * first add values read from the request's auth headers. Each method catches its own exceptions
 * and writes a DataExchangeWriteLog entry with a method-specific ErrorID. Methods with a return
 * type then give a fallback value (0, false, null or the invalid-license string), so callers never
 * receive the exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Http;
using velsaVex.Clients;
using velsaVex.Clients.Util;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;


namespace velsaVex.Controllers
{
    public partial class LicenseUserController : ControllerBase<LicenseUser>
    {
        public async Task<int> GetLicenseEnum(string LicenseFilter)
        {
            // Stays 0 when no group user is configured or when the client call throws.
            int licenzaEnum = 0;
            try
            {
                if (!string.IsNullOrEmpty(db.GroupUser))
                {
                    LicensesUserClient _client = new LicensesUserClient(db.GroupUser, db.GroupPassword);
                    licenzaEnum = await _client.GetLicenseEnum(LicenseFilter);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3227,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
            return licenzaEnum;
        }

        /// <summary>
        /// Funzione per verificare la correttezza della licenza.
        /// </summary>
        public async Task<string> LicenzaIsValid(string UserEmail, string ProductCode, string ModuleCode, string ConfigValue, string RegionCode)
        {
            try
            {
                try
                {
                    // If the header value is present, it replaces the ConfigValue argument. If the
                    // headers cannot be read or the key is missing, the exception is swallowed and
                    // the caller's ConfigValue is used unchanged.
                    Dictionary<string, string> licenzaInfo = ControllerBase<LicenseUser>.ReadAuthHeaders();
                    ConfigValue = licenzaInfo[ResourceStrings.StringTable.GetParameterName(964422)];
                }
                catch (Exception)
                {
                }
                if (!string.IsNullOrEmpty(base.db.GroupUser))
                {
                    LicensesUserClient _client = new LicensesUserClient(db.GroupUser, db.GroupPassword);

                    // The four codes are sent in this fixed order. The tenant description is
                    // passed as null when db or its CurrentTenant is null.
                    string licenzaIsValid = await _client.LookForUserLicense(UserEmail, new List<string> { ProductCode, ModuleCode, ConfigValue, RegionCode }, base.db?.CurrentTenant?.Descrizione);
                    return licenzaIsValid;
                }
                else
                {
                    // Without group credentials, the result is whatever FtpManagement.FtpUpload
                    // returns for the LicenzaNonValida name, the same value returned on error
                    // below.
                    return FtpManagement.FtpUpload(LicenseResult.LicenzaNonValida.ToString(), false);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3219,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return FtpManagement.FtpUpload(LicenseResult.LicenzaNonValida.ToString(), false);
            }
        }

        public async Task<bool> WriteLogAccesso(List<string> LogParameters)
        {
            try
            {
                // File version of the running assembly; it is appended only for longer parameter
                // lists below.
                string value = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
                // A missing header key throws here, which is caught and logged, so the method
                // returns false without calling the client.
                Dictionary<string, string> licenzaInfo = ControllerBase<LicenseUser>.ReadAuthHeaders();
                string value2 = licenzaInfo[ResourceStrings.StringTable.GetParameterName(964422)];
                string value3 = licenzaInfo[ResourceStrings.StringTable.GetParameterName(25028)];
                // LogParameters is the caller's own list, so these additions remain visible to the
                // caller afterwards.
                LogParameters.Add(value2);
                LogParameters.Add(value3);
                // Count is checked after the two header values are added. A caller list of 4 items
                // becomes 6, so the version is appended (7 items). A list of 3 becomes 5 and gets
                // no version.
                if (LogParameters.Count > 5)
                {
                    LogParameters.Add(value);
                }
                if (!string.IsNullOrEmpty(base.db.GroupUser))
                {
                    LicensesUserClient _client = new LicensesUserClient(db.GroupUser, db.GroupPassword);
                    Guid writeLogAccesso = await _client.GetWriteLogAccesso(LogParameters);
                    // Returns true only when the client returns Guid.Empty; any other Guid gives
                    // false.
                    return writeLogAccesso == Guid.Empty;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3220,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
            return false;
        }

        /// <summary>
        /// Uses the supplied credentials rather than those in db. Returns null both when the client
        /// returns null and when the call throws.
        /// </summary>
        public async Task<TipoUser?> ValidateUser(string GroupUser, string GroupPassword)
        {
            try
            {
                LicensesUserClient _client = new LicensesUserClient(GroupUser, GroupPassword);
                TipoUser? tipoUser = await _client.ValidateUser();
                return tipoUser;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 3225,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
            return null;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or learn whether the acceptance was
        /// written. Failures show up only as a log entry with ErrorID 5349.
        /// </summary>
        public async void AccettazioneEULA(EulaHistory Eula)
        {
            try
            {
                if (!string.IsNullOrEmpty(db.GroupUser))
                {
                    LicensesUserClient _client = new LicensesUserClient(db.GroupUser, db.GroupPassword);
                    await _client.WriteEulaAcceptance(Eula);
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 5349,
                    ProcessName = ResourceStrings.StringTable.GetParameterName(1084013),
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
        }

        public async Task<bool> LicenseUserAccessAzure(List<string> LogParameters)
        {
            try
            {
                // Builds the parameters the same way as WriteLogAccesso: it modifies the caller's
                // list in place and follows the same rule for appending the version.
                string value = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
                Dictionary<string, string> licenzaInfo = ControllerBase<LicenseUser>.ReadAuthHeaders();
                string value2 = licenzaInfo[ResourceStrings.StringTable.GetParameterName(964422)];
                string value3 = licenzaInfo[ResourceStrings.StringTable.GetParameterName(25028)];
                LogParameters.Add(value2);
                LogParameters.Add(value3);
                if (LogParameters.Count > 5)
                {
                    LogParameters.Add(value);
                }
                if (!string.IsNullOrEmpty(base.db.GroupUser))
                {
                    LicensesUserClient _client = new LicensesUserClient(db.GroupUser, db.GroupPassword);
                    // Returns true only if the write succeeds and
                    // IQuoteContext.DenyAlertClientNeedUpdate is false; otherwise the method falls
                    // through to false.
                    if (await _client.WriteLicenseUserAccessAzure(LogParameters) && !IQuoteContext.DenyAlertClientNeedUpdate)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    // Uses the same ErrorID 3220 as WriteLogAccesso, so log entries with this ID
                    // cannot tell the two methods apart.
                    ErrorID = 3220,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }
            return false;
        }
    }
}
