/*
 * Represents a caller authenticated with Basic credentials: the GenericIdentity base keeps the
 * name and the authentication type "Basic", and the password is held alongside in a settable
 * property.
 */
using velsaVex.DataExchange;
using System;
using System.Security.Principal;

namespace velsaVex.Controllers
{
    public class BasicAuthenticationIdentity : GenericIdentity
    {
        /// <summary>
        /// Any exception while storing the password is logged under error 2996 and does not escape
        /// the constructor.
        /// </summary>
        public BasicAuthenticationIdentity(string name, string password) : base(name, "Basic")
        {
            try
            {
                Password = password;
            }
            catch (Exception ex)
            {
                var exLog = new DataExchangeWriteLog
                {
                    ErrorID = 2996,
                    ErrorMessage = ex.Message
                };
                exLog.WriteLogEntry();
            }
        }

        /// <summary>
        /// Basic Auth Password for custom authentication
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        private string password;
    }
}
