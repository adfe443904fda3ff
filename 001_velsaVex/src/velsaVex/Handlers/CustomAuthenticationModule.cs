using velsaVex.DataExchange;
using velsaVex.Enums;

namespace velsaVex
{
    /// <summary>
    /// Authentication settings shared by the API filter and the clients.
    /// </summary>
    public static class CustomAuthenticationModule
    {
        /// <summary>
        /// True when the user's log level (DataExchangeWriteLog.LivelloLogUtente) is High or
        /// VeryHigh: then each authorized call and each client's proxy choice are logged. Null
        /// while the level is not read yet.
        /// </summary>
        public static bool? isLogHigh
        {
            get
            {
                LivelloLog? livello = DataExchangeWriteLog.LivelloLogUtente;
                return livello.HasValue ? (livello == LivelloLog.High || livello == LivelloLog.VeryHigh) : (bool?)null;
            }
        }
    }
}
