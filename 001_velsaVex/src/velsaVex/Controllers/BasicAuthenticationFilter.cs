/*
 * Checks HTTP Basic credentials against the BackOfficeConfiguration table before a Web API action
 * runs. OnAuthorization drives the flow: ParseAuthorizationHeader turns the Authorization header
 * into an identity, OnAuthorizeUser checks it against enabled database rows and returns 1 or a
 * negative code, and Challenge turns each negative code into a status response with a
 * WWW-Authenticate header. Routes whose uppercased text, built by RouteText, contains one of the
 * listed markers skip header parsing or the database check, and the two marker lists are not
 * written the same. The static isLocked flag is shared by all instances and makes every credential
 * check fail with 403.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using System.Web;
using System.Configuration;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>
    /// AllowMultiple = false permits a single instance of this attribute on a given class or
    /// method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class BasicAuthenticationFilter : AuthorizationFilterAttribute
    {
        /// <summary>
        /// Static, so one value covers every filter instance and every request; while true,
        /// OnAuthorizeUser returns -1 before any other check, and OnAuthorization answers that with
        /// 403 Forbidden.
        /// </summary>
        public static bool isLocked = false;
        /// <summary>
        /// Defaults to true; when false, OnAuthorization does nothing, so no credentials are read,
        /// no principal is set and the request goes on unchanged.
        /// </summary>
        bool Active = true;

        public BasicAuthenticationFilter()
        {

        }

        /// <summary>
        /// Overriden constructor to allow explicit disabling of this
        /// filter's behavior. Pass false to disable (same as no filter
        /// but declarative)
        /// </summary>
        /// <param name="active"></param>
        public BasicAuthenticationFilter(bool active)
        {
            try
            {
                Active = active;
            }
            catch (Exception ex)
            {
                // Error IDs tell the log source apart: 2992 here, 2993 OnAuthorization, 2903
                // header parsing, 2994 Challenge, 2995 OnAuthorizeUser.
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 2992, ErrorMessage = ex.Message };
                log.WriteLogEntry();
            }
        }

        /// <summary>
        /// Override to Web API filter method to handle Basic Auth check
        /// </summary>
        /// <param name="actionContext"></param>
        public override void OnAuthorization(HttpActionContext actionContext)
        {
            try
            {
                if (Active)
                {
                    var identity = ParseAuthorizationHeader(actionContext);
                    // Null means the Basic header was missing, empty or not readable as tenant
                    // login info. Skipped routes and parse exceptions yield an empty identity
                    // instead of null, so they still reach OnAuthorizeUser.
                    if (identity == null)
                    {
                        Challenge(actionContext, -3);
                        return;
                    }

                    int authResult = OnAuthorizeUser(identity.Name, identity.Password, actionContext);
                    // Codes -1, -2, -3 and -4 become 403, 404, 401 and 500 in Challenge; any other
                    // value, including the success value 1, falls through and the request is
                    // accepted.
                    switch (authResult)
                    {
                        case -1:
                            Challenge(actionContext, -1);
                            return;
                        case -2:
                            Challenge(actionContext, -2);
                            return;
                        case -3:
                            Challenge(actionContext, -3);
                            return;
                        case -4:
                            Challenge(actionContext, -4);
                            return;
                    }

                    // The principal carries no roles, so IsInRole on it returns false for every
                    // role name.
                    Thread.CurrentPrincipal 
                        = new GenericPrincipal(identity, null);

                    base.OnAuthorization(actionContext);
                }
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 2993, ErrorMessage = ex.Message};
                log.WriteLogEntry();
                // Any unexpected exception in the flow above is logged and answered with 500.
                Challenge(actionContext, -4);
            }
        }

        /// <summary>
        /// Parses the Authorization header and creates user credentials
        /// </summary>
        /// <param name="actionContext"></param>
        protected virtual BasicAuthenticationIdentity 
            ParseAuthorizationHeader(HttpActionContext actionContext)
        {
            try
            {
                if (actionContext != null)
                {
                    // Each test rebuilds the route text and matches a substring, not the whole
                    // text, so a marker such as DATAEXCHANGEWORKERLOG also matches route text
                    // containing DATAEXCHANGEWORKERLOGPAGEDCOUNT. A matched route skips the header
                    // entirely and gets the empty identity at the end of this method.
                    if (!RouteText(actionContext).Contains("BACKOFFICECONFIGURATIONS") &&
                        !RouteText(actionContext).Contains("DATAEXCHANGEBACKOFFICESTATUSVIEW") &&
                        !RouteText(actionContext).Contains("DATAEXCHANGEWORKERVIEW") &&
                        !RouteText(actionContext).Contains("EXPORTCALLBACKFROMFILE") &&
                        !RouteText(actionContext).Contains(ResourceStrings.StringTable.GetParameterName(1141183)) &&
                        !RouteText(actionContext).Contains(ResourceStrings.StringTable.GetParameterName(1141238)) &&
                        !RouteText(actionContext).Contains(ResourceStrings.StringTable.GetParameterName(1141291)) &&
                        !RouteText(actionContext).Contains(ResourceStrings.StringTable.GetParameterName(1141386)) &&
                        !RouteText(actionContext).Contains(ResourceStrings.StringTable.GetParameterName(1141413)) &&
                        !RouteText(actionContext).Contains(ResourceStrings.StringTable.GetParameterName(1141462)) &&
                        !RouteText(actionContext).Contains(ResourceStrings.StringTable.GetParameterName(1141529)) &&
                        !RouteText(actionContext).Contains("DATAEXCHANGESYSTEMLOGPAGEDCOUNT") &&
                        !RouteText(actionContext).Contains("DATAEXCHANGESYSTEMLOGPAGED") &&
                        !RouteText(actionContext).Contains("DATAEXCHANGEWEBSERVICELOG") &&
                        !RouteText(actionContext).Contains("DATAEXCHANGEWEBSERVICELOGPAGEDCOUNT") &&
                        !RouteText(actionContext).Contains("DATAEXCHANGEWORKERLOG") &&
                        !RouteText(actionContext).Contains("DATAEXCHANGEWORKERLOGPAGEDCOUNT"))
                    {
                        string authenticationToken = null;
                        var authValue = actionContext.Request.Headers.Authorization;
                        if (authValue != null)
                        {
                            // The string comparison is case-sensitive, so a scheme written as
                            // "basic" leaves the token null and the caller answers 401.
                            if (authValue.Scheme == "Basic")
                            {
                                authenticationToken = authValue.Parameter;
                            }
                        }

                        if (string.IsNullOrEmpty(authenticationToken))
                        {
                            return null;
                        }
                        else
                        {
                            // Malformed Base64 makes Convert.FromBase64String throw
                            // FormatException, which the catch below turns into an empty identity
                            // rather than null. Encoding.Default uses the server's system code
                            // page, so non-ASCII characters decode according to that setting.
                            authenticationToken = Encoding
                                .Default
                                .GetString(Convert.FromBase64String(authenticationToken));
                        }

                        // The decoded text is handed to ParseTenantLoginInfo; its UserName and
                        // Token become the identity's name and password.
                        ResourceStrings.CustomerLogger.TenantLoginInfo regit = ResourceStrings.CustomerLogger.ParseTenantLoginInfo(authenticationToken);

                        if (regit == null)
                        {
                            return null;
                        }


                        return new BasicAuthenticationIdentity(regit.UserName, regit.Token);
                    }
                }
                
            }

            catch (Exception ex)
            {
                // Logs the request path with the error, then returns blank credentials so
                // OnAuthorizeUser still decides the outcome.
                DataExchangeWriteLog log = new DataExchangeWriteLog { ProcessName = actionContext.Request.RequestUri.AbsolutePath, ErrorID = 2903, ErrorMessage = ex.Message };
                log.WriteLogEntry();
                return new BasicAuthenticationIdentity("", "");
            }

            // Reached for a null context or a skipped route; the blank name and password go on to
            // OnAuthorizeUser.
            return new BasicAuthenticationIdentity("", "");
        }


        /// <summary>
        /// With the default code -3 the response is 401. For a code outside -1 to -4 Response is
        /// left as it was; if it was null, adding the header throws and the exception is logged as
        /// 2994. The header is added for every status, not only 401, with the request URI's host
        /// name as the realm.
        /// </summary>
        private void Challenge(HttpActionContext actionContext, int errorCode = -3)
        {
            try
            {
                string host = actionContext.Request.RequestUri.DnsSafeHost;
                if (errorCode == -3) { actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.Unauthorized); }
                else if (errorCode == -1) { actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.Forbidden); }
                else if (errorCode == -2) { actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.NotFound); }
                else if (errorCode == -4) { actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.InternalServerError); }

                actionContext.Response.Headers.Add("WWW-Authenticate", string.Format("Basic realm=\"{0}\"", host));

            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 2994, ErrorMessage = ex.Message };
                log.WriteLogEntry();
            }
        }


        /// <summary>
        /// Checks the user against the back office configuration.
        /// Returns 1 when authorized, otherwise a negative error code.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="actionContext"></param>
        /// <returns></returns>
        protected int OnAuthorizeUser(string username, string password, HttpActionContext actionContext)
        {
            try
            {
                // Checked before the route exclusions, so a lock rejects skipped routes too.
                if (isLocked)
                {
                    return -1;
                }
                if (actionContext != null && actionContext.Request != null && actionContext.Request.RequestUri != null && actionContext.Request.RequestUri.AbsolutePath != null &&
                    !actionContext.Request.RequestUri.AbsolutePath.ToUpper().Contains("BACKOFFICECONFIGURATIONS") && (CustomAuthenticationModule.isLogHigh == true || actionContext.Request.RequestUri.AbsolutePath.ToUpper().Contains("EXPORTCALLBACK")))
                {
                    string process = $"{actionContext.Request.RequestUri.AbsolutePath}-> User: {username}";
                    // The address suffix is added only when the client IP can be read and parsed.
                    string addressIp = RetrieveClientIpAddress(actionContext.Request);
                    if (!string.IsNullOrEmpty(addressIp)) { process += $"-->{addressIp}"; }
                    DataExchangeWriteLog log = new DataExchangeWriteLog { ProcessName = process};
                    log.WriteLogEntry();
                }


                // This list names BACKOFFICEHEADERTUNINTERVIEW and DATAEXCHANGELOGGENERICWRITE,
                // while the parser's list names three other StringTable entries instead. A route
                // matching here returns 1 without any database lookup, whatever credentials were
                // sent.
                if (actionContext != null &&           
                    !RouteText(actionContext).Contains("BACKOFFICECONFIGURATIONS") &&
                    !RouteText(actionContext).Contains("DATAEXCHANGEBACKOFFICESTATUSVIEW") &&
                    !RouteText(actionContext).Contains("DATAEXCHANGEWORKERVIEW") &&
                    !RouteText(actionContext).Contains("EXPORTCALLBACKFROMFILE") &&
                    !RouteText(actionContext).Contains(ResourceStrings.StringTable.GetParameterName(1141183)) &&
                    !RouteText(actionContext).Contains(ResourceStrings.StringTable.GetParameterName(1141238)) &&
                    !RouteText(actionContext).Contains("BACKOFFICEHEADERTUNINTERVIEW") &&
                    !RouteText(actionContext).Contains("DATAEXCHANGELOGGENERICWRITE") &&
                    !RouteText(actionContext).Contains(ResourceStrings.StringTable.GetParameterName(1141386)) &&
                    !RouteText(actionContext).Contains(ResourceStrings.StringTable.GetParameterName(1141413)) &&
                    !RouteText(actionContext).Contains("DATAEXCHANGESYSTEMLOGPAGEDCOUNT") &&
                    !RouteText(actionContext).Contains("DATAEXCHANGESYSTEMLOGPAGED") &&
                    !RouteText(actionContext).Contains("DATAEXCHANGEWEBSERVICELOG") &&
                    !RouteText(actionContext).Contains("DATAEXCHANGEWEBSERVICELOGPAGEDCOUNT") &&
                    !RouteText(actionContext).Contains("DATAEXCHANGEWORKERLOG") &&
                    !RouteText(actionContext).Contains("DATAEXCHANGEWORKERLOGPAGEDCOUNT"))
                {
                    SqlConnection connection = null;
                    try
                    {
                        bool trovata = false;
                        // A missing velsaVexDB entry throws here and ends in the catch below as
                        // -4.
                        string connectionString = ConfigurationManager.ConnectionStrings["velsaVexDB"].ConnectionString;
                        connection = new SqlConnection(connectionString);
                        // Only enabled rows are returned; a user may have several rows, and each
                        // is tested below.
                        SqlCommand command = new SqlCommand("SELECT * FROM [BackOfficeConfiguration] WHERE UserID = @UserID and Enable=1");
                        // A null username is bound as DBNull; "UserID = NULL" matches no row, so
                        // the result is -2.
                        command.Parameters.AddWithValue("@UserID", (object)username ?? DBNull.Value);

                        string sqlCommand = @"UPDATE [BackOfficeConfiguration] SET LastOperationDate = @LastOperationDate WHERE UserID = @UserID";
                        // The timestamp is taken from the local clock before the lookup and sent
                        // as text in the pattern yyyyMMdd HH:mm:ss.
                        var now = DateTime.Now;
                        SqlCommand command1 = new SqlCommand(sqlCommand);
                        command1.Parameters.AddWithValue("@LastOperationDate", now.ToString("yyyyMMdd HH:mm:ss"));
                        command1.Parameters.AddWithValue("@UserID", (object)username ?? DBNull.Value);

                        command.CommandType = System.Data.CommandType.Text;
                        command.Connection = connection;
                        command1.CommandType = System.Data.CommandType.Text;
                        command1.Connection = connection;

                        connection.Open();
                        int numeroTrovate = 0;
                        SqlDataReader reader = command.ExecuteReader();
                        // No enabled row for the user gives -2, which OnAuthorization answers with
                        // 404, for unknown and disabled users alike.
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                // The stored password is decrypted and compared with
                                // case-sensitive ordinal Equals. Every matching row is counted, so
                                // two enabled rows holding the same password give numeroTrovate 2
                                // and still return 1.
                                if ((TabellaBase.Decrypt(reader.GetString(reader.GetOrdinal("Password")))).Equals(password))
                                {
                                    numeroTrovate++;
                                    trovata = true;
                                }
                            }
                        }
                        else { connection.Close(); return -2; }
                        // Closing the connection also ends the open reader, which must happen
                        // before command1 can run on the same connection.
                        connection.Close();

                        // The UPDATE has no Enable filter, so LastOperationDate changes on every
                        // row with this UserID, disabled ones included.
                        if (trovata == true)
                        {
                            connection.Open();
                            command1.ExecuteNonQuery();
                            connection.Close();
                        }

                        // Rows existed but no password matched: -3, answered with 401.
                        if (numeroTrovate == 0)
                        {
                            return -3;
                        }
                        else
                        {
                            
                            return 1;
                        }
                    }
                    catch (Exception)
                    {
                        // Any database or decryption error returns -4, answered with 500, without
                        // a log entry.
                        return -4;
                    }
                }
                // Reached for a null context or an excluded route.
                return 1;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog { ErrorID = 2995, ErrorMessage = ex.Message };
                log.WriteLogEntry();
            }

            // Reached only after the outer catch has logged an error.
            return -4;
               
        }

        /// <summary>
        /// Joins route template, controller name and action name, then uppercases. Template
        /// "api/{controller}/{action}", controller "Orders" and action "List" give
        /// "API/{CONTROLLER}/{ACTION}/ORDERS/LIST"; with no route data the null template
        /// concatenates as empty, giving "/ORDERS/LIST".
        /// </summary>
        private static string RouteText(HttpActionContext actionContext)
        {
            return (actionContext.ControllerContext.RouteData?.Route?.RouteTemplate + "/" +
                actionContext.ActionDescriptor.ControllerDescriptor.ControllerName + "/" +
                actionContext.ActionDescriptor.ActionName).ToUpper();
        }

        /// <summary>
        /// Reads the client address from the MS_HttpContext request property and round-trips it
        /// through IPAddress.Parse, which normalizes it; "0:0:0:0:0:0:0:1" comes back as "::1". A
        /// null request, a missing property, a failed cast or an unparsable address all give null.
        /// </summary>
        public static string RetrieveClientIpAddress(HttpRequestMessage request)
        {
            try
            {
                if (request == null) { return null; }
                if (request.Properties.ContainsKey("MS_HttpContext"))
                {
                    var httpContextBase = (HttpContextBase)request.Properties["MS_HttpContext"];
                    return System.Net.IPAddress.Parse(httpContextBase.Request.UserHostAddress).ToString();
                }
                return null;
            }
            catch { return null; }
        }

        /// <summary>
        /// Returns the client host name from the MS_HttpContext request property as given, without
        /// parsing; a null request, a missing property or any exception gives null.
        /// </summary>
        public static string RetrieveClientHostName(HttpRequestMessage request)
        {
            try
            {
                if (request == null) { return null; }
                if (request.Properties.ContainsKey("MS_HttpContext"))
                {
                    var httpContextBase = (HttpContextBase)request.Properties["MS_HttpContext"];
                    return httpContextBase.Request.UserHostName;
                }
                return null;
            }
            catch { return null; }
        }

    }
}
