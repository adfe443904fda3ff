/*
 * Declares the shared static state, per-request fields and the Win32 logon import for a Web API
 * controller split across partial class files. The static members are shared by every controller
 * instance in the process, while the instance fields hold per-request exchange data and lookup
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;
using System.Web.Http.Routing;
using static velsaVex.DataExchange.DataExchange;


namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {

        public static bool isWorking;
        /// <summary>
        /// Starts signaled, so the first wait passes at once; each Set then releases only one
        /// waiter before the event resets itself.
        /// </summary>
        private static AutoResetEvent entryWrittenSignal = new AutoResetEvent(true);
        /// <summary>
        /// 1800000 ms is 30 minutes.
        /// </summary>
        private const int ExchangeTimeoutMilliseconds = 1800000;




        /// <summary>
        /// The de and CachedData properties both read and write this same field.
        /// </summary>
        protected DataExchange CurrentExchange;
        /// <summary>Older name of CurrentExchange.</summary>
        protected internal DataExchange de { get => CurrentExchange; set => CurrentExchange = value; }
        /// <summary>Another name of CurrentExchange.</summary>
        protected internal DataExchange CachedData { get => CurrentExchange; set => CurrentExchange = value; }

        public string NomeBrandPadre;

        private string brandDescription;
        private string parentBrandDescription;
        protected string DataExchangeLibraryPath;
        protected string LibPath;
        internal Dictionary<string, List<string>> ColumnNamesByTable;
        private IEnumerable<System.Reflection.PropertyInfo> exchangeProperties;
        internal Dictionary<string, string> exchangeMappings;        
        private const int ChunkSize = 15;
        /// <summary>
        /// SetLastError lets a false result be explained through Marshal.GetLastWin32Error; the
        /// logon token comes back through phToken.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern bool LogonUser(String lpszUsername,
                                            String lpszDomain, String lpszPassword,
                                            Int32 dwLogonType, Int32 dwLogonProvider, ref IntPtr phToken);
    }
}
