/*
 * Gathers the server settings that the back office reads through the context. Static fields are
 * filled once per process, in textual order, when the type is first used. Each instance preference
 * getter calls LeggiPreferenze, which runs ReadPreferenzeServer only on the first access of a
 * context; later reads return the cached fields. ReadPreferenzeServer also assigns static fields
 * such as ProxyInfo, LibPath and AllowJobQueue, so the preferences read by one context change them
 * for every context in the process. TENANTIQUOTE and LangDefault each open and dispose a context
 * of their own on every read.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.DAL
{
    /// <summary>
    /// Impostazioni del server: le statiche vengono da appSettings del Web.config (e le preferenze
    /// server le sovrascrivono in ReadPreferenzeServer), quelle di istanza dalle preferenze server
    /// (PreferenzeUtenti senza utente né workgroup) e dal tenant corrente.
    /// </summary>
    public partial class IQuoteContext
    {
        /// <summary>
        /// Keys of the server preference rows that hold the check account, as "user;encrypted
        /// password", and the proxy, as XML. Lookups of these keys ignore case.
        /// </summary>
        public const string PreferenzeProxy = "PREFERENZEPROXY";
        public const string PreferenzeCheck = "PREFERENZECHECK";

        /// <summary>
        /// Returns defaultValue only when the key is missing; a key that is present with an empty
        /// value returns the empty string.
        /// </summary>
        static string Setting(string key, string defaultValue = null)
        {
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }

        /// <summary>
        /// Gives defaultValue for a missing key or for any text bool.TryParse rejects, such as "1"
        /// or "yes". "true" and "FALSE" parse whatever their case.
        /// </summary>
        static bool SettingBool(string key, bool defaultValue = false)
        {
            bool value;
            return bool.TryParse(Setting(key), out value) ? value : defaultValue;
        }

        public static string TENANTIQUOTENAME = Setting("TENANTIQUOTENAME", "IQUOTE");
        public static string DefaultLibPath;
        /// <summary>
        /// Precedence: a value set here first (ReadPreferenzeServer sets it from LIBRARYPATH), then
        /// the LIB_PATH app setting read on each get, then DefaultLibPath, which is null until
        /// assigned.
        /// </summary>
        public static string LibPath
        {
            get { return libPath ?? Setting("LIB_PATH") ?? DefaultLibPath; }
            set { libPath = value; }
        }
        static string libPath;
        public static string AlternativeLibraryPath = Setting("AlternativeLibraryPath");
        /// <summary>
        /// Enum.Parse matches names case-sensitively, and int.Parse on ParallelDownload needs an
        /// integer. Either failing inside a static initializer makes the type fail to initialize,
        /// so every later use of IQuoteContext throws.
        /// </summary>
        public static UsoPercorsoAlternativo UseAlternativePath = (UsoPercorsoAlternativo)Enum.Parse(typeof(UsoPercorsoAlternativo), Setting("UseAlternativePath", "Spento"));
        public static TipoServer TipoServer = (TipoServer)Enum.Parse(typeof(TipoServer), Setting("TipoServer", "CustomerServer"));
        public static string Disk = Setting("Disk", "C");
        public static int ParallelDownload = int.Parse(Setting("ParallelDownload", "1"));
        public static bool UseNewGetRowsFast = SettingBool("UseNewGetRowsFast", true);
        public static bool TransferToCloud = SettingBool("TransferToCloud");
        public static string FtpName = Setting("ftpName");
        public static string FtpArticoliPath = Setting("FtpArticoliPath", "Articoli");
        public static bool EnableFTPS = SettingBool("EnableFTPS");
        public static string DataExchangeLibraryPath = Setting("DataExchangeLibraryPath");
        public static bool SendLicenseMails = SettingBool("SendLicenseMails", true);
        public static bool ForceTls12 = SettingBool("ForceTls12");
        public static bool DenyAlertClientNeedUpdate = SettingBool("DenyAlertClientNeedUpdate");
        public static bool AllowJobQueue = SettingBool("AllowJobQueue");
        public static string Salt = Setting("Salt");
        public static ServerProxy ProxyInfo = new ServerProxy();
        public static List<UnitaMisura> UnitaMisuraProgramma;

        /// <summary>
        /// Id del tenant di nome TENANTIQUOTENAME.
        /// </summary>
        public static Guid TENANTIQUOTE
        {
            get
            {
                // Returns Guid.Empty when no tenant has that Descrizione, since FirstOrDefault on
                // a Guid projection gives the type's default value.
                using (IQuoteContext context = new IQuoteContext(false))
                {
                    return context.Tenants.Where(x => x.Descrizione == TENANTIQUOTENAME).Select(x => x.Id).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Lingua marcata come ValoreDefault.
        /// </summary>
        public static Lingua LangDefault
        {
            get
            {
                // The context is disposed before the caller sees the Lingua, and lazy loading is
                // off, so its navigation properties stay unloaded. Returns null when no language
                // is marked.
                using (IQuoteContext context = new IQuoteContext(false))
                {
                    return context.Lingue.FirstOrDefault(x => x.ValoreDefault);
                }
            }
        }

        public Guid? ThreadId { get; private set; }

        string TenantName;
        Tenant currentTenant;
        public Tenant CurrentTenant
        {
            get
            {
                // Only a found tenant is cached. While no tenant matches TenantName, every read
                // repeats the query and returns null.
                if (currentTenant == null)
                {
                    currentTenant = Tenants.FirstOrDefault(x => x.Descrizione == TenantName);
                }
                return currentTenant;
            }
        }

        public string PrivateAttachmentPath
        {
            // Read from appSettings on every access. When neither that setting nor LibPath is set,
            // the result is the relative path "PrivateAttachments".
            get { return Setting("PrivateAttachmentPath") ?? System.IO.Path.Combine(LibPath ?? "", "PrivateAttachments"); }
        }

        /// <summary>
        /// Set by ReadPreferenzeServer itself, so the lazy getters load once per context. Calling
        /// ReadPreferenzeServer again rereads the preferences and overwrites the cached fields.
        /// </summary>
        bool preferenzeLette;
        string groupUser;
        string groupPasswordCrypted;
        bool prezziLiberi;
        bool areaDiscount;
        /// <summary>
        /// Starts true to match ReadPreferenzeServer, which leaves search on when the
        /// SearchInListino key is absent.
        /// </summary>
        bool searchInListino = true;
        string posizioneDefaultArticolo;
        bool setStrongPassword;
        AggiunteTipoRiga aggiunteTipoRiga = new AggiunteTipoRiga();

        public string GroupUser { get { LeggiPreferenze(); return groupUser; } }
        public string GroupPassword
        {
            get
            {
                LeggiPreferenze();
                // A null or empty value is returned as it is, without decrypting; any other value
                // goes through TabellaBase.Decrypt on every read.
                return string.IsNullOrEmpty(groupPasswordCrypted) ? groupPasswordCrypted : TabellaBase.Decrypt(groupPasswordCrypted);
            }
        }
        public bool PrezziLiberi { get { LeggiPreferenze(); return prezziLiberi; } }
        public bool AreaDiscount { get { LeggiPreferenze(); return areaDiscount; } }
        public bool SearchInListino { get { LeggiPreferenze(); return searchInListino; } }
        public string PosizioneDefaultArticolo { get { LeggiPreferenze(); return posizioneDefaultArticolo; } }
        public bool SetStrongPassword { get { LeggiPreferenze(); return setStrongPassword; } }
        public AggiunteTipoRiga AggiunteTipoRiga { get { LeggiPreferenze(); return aggiunteTipoRiga; } }

        /// <summary>
        /// Preferenza del tenant corrente (chiave ForcePositionLabelInReport, "True"/"False").
        /// </summary>
        public bool ForcePositionLabelInReport
        {
            get
            {
                Guid? tenantId = CurrentTenant?.Id;
                // Queried on every access instead of being cached with the server preferences.
                // With no current tenant, tenantId is null, and under EF's default null semantics
                // only rows with no tenant match.
                string valore = PreferenzeUtenti.Where(x => x.Chiave == "ForcePositionLabelInReport" && x.Tenant_Id == tenantId && x.Utente_Id == null)
                    .Select(x => x.Valore).FirstOrDefault();
                // A missing row gives false. A present value must be "True" or "False" in any
                // case; other text makes Convert.ToBoolean throw.
                return valore != null && Convert.ToBoolean(valore);
            }
        }

        void LeggiPreferenze()
        {
            if (!preferenzeLette)
            {
                ReadPreferenzeServer();
            }
        }

        /// <summary>
        /// Legge le preferenze server (righe di PreferenzeUtenti senza utente e senza workgroup).
        /// </summary>
        public void ReadPreferenzeServer()
        {
            // Marked as read before anything is parsed. If a later step throws, LeggiPreferenze
            // does not retry, and the fields already assigned keep their new values.
            preferenzeLette = true;
            // Keys ignore case and rows with a null key are skipped. For duplicate keys, the first
            // row in database order wins.
            Dictionary<string, string> preferenze = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (PreferenzeUtente p in PreferenzeUtenti.Where(x => x.Utente_Id == null && x.Workgroup_Id == null).ToList())
            {
                if (p.Chiave != null && !preferenze.ContainsKey(p.Chiave))
                {
                    preferenze.Add(p.Chiave, p.Valore);
                }
            }
            string value;

            if (preferenze.TryGetValue(PreferenzeCheck, out value) && !string.IsNullOrEmpty(value))
            {
                string[] utenteCheckDati = value.Split(';');
                // Exactly two parts are needed: "u;p" sets both fields, while "u" or "u;p;x"
                // leaves the earlier values.
                if (utenteCheckDati.Length == 2)
                {
                    groupUser = utenteCheckDati[0];
                    groupPasswordCrypted = utenteCheckDati[1];
                }
            }
            if (preferenze.TryGetValue(PreferenzeProxy, out value) && !string.IsNullOrEmpty(value))
            {
                ServerProxy proxy = new ServerProxy();
                // The fresh instance is assigned only after DeserializeXml returns, so a failure
                // leaves the previous ProxyInfo in place.
                proxy.DeserializeXml(value);
                ProxyInfo = proxy;
            }
            if (preferenze.TryGetValue("AGGIUNTETIPORIGA", out value) && !string.IsNullOrEmpty(value))
            {
                aggiunteTipoRiga.DeserializeXml(value);
            }
            if (preferenze.TryGetValue("LIBRARYPATH", out value) && !string.IsNullOrEmpty(value))
            {
                LibPath = value;
            }
            // Unlike LIBRARYPATH, an empty value is assigned here too, which clears a path set
            // from appSettings.
            if (preferenze.TryGetValue("ALTERNATIVELIBRARYPATH", out value))
            {
                AlternativeLibraryPath = value;
            }
            if (preferenze.TryGetValue("USEALTERNATIVELIBRARYPATH", out value) && !string.IsNullOrEmpty(value))
            {
                UseAlternativePath = (UsoPercorsoAlternativo)Enum.Parse(typeof(UsoPercorsoAlternativo), value);
            }
            if (preferenze.TryGetValue("ALLOWJOBQUEUE", out value))
            {
                // An empty value makes Convert.ToBoolean throw, while a null value gives false.
                AllowJobQueue = Convert.ToBoolean(value);
            }
            if (preferenze.TryGetValue("POSDEFAULTARTICOLO", out value))
            {
                posizioneDefaultArticolo = value;
            }
            // A missing key gives false. A present key goes through Convert.ToBoolean, so null
            // gives false and text such as "1" throws.
            prezziLiberi = preferenze.TryGetValue("PREZZILIBERI", out value) && Convert.ToBoolean(value);
            areaDiscount = preferenze.TryGetValue("AREADISCOUNT", out value) && Convert.ToBoolean(value);
            setStrongPassword = preferenze.TryGetValue("SETSTRONGPASSWORD", out value) && Convert.ToBoolean(value);
            // The default is inverted here: a missing key keeps search on, so only a value reading
            // False turns it off.
            searchInListino = !preferenze.TryGetValue("SearchInListino", out value) || Convert.ToBoolean(value);
        }
    }
}
