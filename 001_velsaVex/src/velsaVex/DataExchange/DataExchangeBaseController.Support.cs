using System.Collections.Generic;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// The credentials a client sends with its request (GetSessionHeaders), under the keys the
    /// licence and brand routes read them by. A request without them gives empty values, so no
    /// user is found.
    /// </summary>
    internal static class DataExchangeSupport
    {
        internal static Dictionary<string, string> ApplicationConfigurationmJson()
        {
            var headers = DataExchangeBaseController.GetSessionHeaders() ?? new Dictionary<string, string>();
            return new Dictionary<string, string>
            {
                ["USERLOGGED"] = headers.GetValueOrDefault("UserName"),
                ["PASSWORDLOGGED"] = headers.GetValueOrDefault("Password"),
            };
        }
    }

    public partial class DataExchangeBaseController
    {
        /// <summary>The account the client connects with: user and password of its request.</summary>
        internal Dictionary<string, string> GetFTPInfo()
        {
            var credentials = DataExchangeSupport.ApplicationConfigurationmJson();
            return new Dictionary<string, string> { ["User"] = credentials["USERLOGGED"], ["Password"] = credentials["PASSWORDLOGGED"] };
        }
    }
}
