using System;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Back-office user. The key is a Guid, unlike the string Id of the CRM records.
    /// </summary>
    public class User
    {
        /// <summary>
        /// L’ID univoco dell’utente.
        /// </summary>
        public Guid iqUserID { get; set; }

        /// <summary>
        /// Il nome utente usato per il login.
        /// </summary>
        public string iqUsername { get; set; }

        /// <summary>
        /// Il nome proprio dell’utente.
        /// </summary>
        public string iqName { get; set; }

        /// <summary>
        /// Il cognome dell’utente.
        /// </summary>
        public string iqSurname { get; set; }

        /// <summary>
        /// L’indirizzo email dell’utente.
        /// </summary>
        public string iqEmail { get; set; }
    }

}
