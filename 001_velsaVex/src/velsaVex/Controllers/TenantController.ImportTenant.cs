/*
 * Imports a tenant's data from an archive file on a background thread. The HTTP action asks
 * ThreadManagerController to start the method named ImportTenantInternal on this controller, and
 * hands back the Guid it returns. ImportTenantInternal extracts the archive under the library Temp
 * folder and builds a key mapping from the tenant, its workgroup, a login user and the permissions
 * already in the database. It then reads the extracted packages in four ordered passes, each
 * chosen by a DelegateCache predicate and imported with its own list of group names, all sharing
 * one DataExchange instance and one mapping list. The outcome is reported through numbered log
 * entries and ThreadManagerController.CompleteThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Web.Http;
using System.Data.Entity;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using velsaVex.Enums;
using System.IO;
using velsaVex.Helper;

namespace velsaVex.Controllers
{
    public partial class TenantController : ControllerBase<Tenant>
    {
        #region Import Tenaant


        /// <summary>
        /// Returns at once with the Guid from StartBackgroundMethod, while the import itself runs
        /// in ImportTenantInternal. Any exception while starting is logged as error 6058 and
        /// Guid.Empty is returned, so callers can read an empty Guid as "not started".
        /// </summary>
        [Route("api/Tenant/ImportTenant/{TenantName}/{FileName}/{Password}")]
        [HttpGet]
        public Guid ImportTenant(string TenantName, string FileName, string Password)
        {
            try
            {
                ThreadManagerController TM = new ThreadManagerController(TenantName);
                ThreadManagerController.ThreadInfo.ThreadMethods ThreadMethod = ThreadManagerController.ThreadInfo.ThreadMethods.ImportTenantInternal;

                // The argument array holds tenant name, file name and password in the order of
                // ImportTenantInternal's last three parameters, and the method is passed as the
                // enum member's name, which matches the private method's name.
                return TM.StartBackgroundMethod(TenantName, ThreadMethod.ToString(), this, new object[] { TenantName, FileName, Password });
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 6058, ErrorMessage = (ex.Message) }.WriteLogEntry();
                return Guid.Empty;
            }
        }

        #endregion

        /// <summary>
        /// tenantId picks the database context and is the key given to CompleteThread. tenantName
        /// is used both to find the Tenant row and to build the new description of an imported
        /// brand.
        /// </summary>
        private void ImportTenantInternal(Guid tenantId, string tenantName , string fileName , string password)
        {
            #region dati locali

            // Logged before the try block, so the start entry appears even when the import later
            // fails.
            new DataExchangeWriteLog() { ErrorID = 6065, ErrorMessage = string.Format("DataExchange ThreadMethod.{0} started for Tenant:{1}", ThreadManagerController.ThreadInfo.ThreadMethods.ImportTenantInternal.ToString(), tenantName) }.WriteLogEntry();

            // Group names for the first pass, resolved from the string table at run time. Each
            // list is passed unchanged to ImportExchangeData for the packages of one pass.
            List<string> ListaRaggruppamenti = new List<string> {
                    ResourceStrings.StringTable.GetParameterName(1009674), ResourceStrings.StringTable.GetParameterName(26334), ResourceStrings.StringTable.GetParameterName(1009925), ResourceStrings.StringTable.GetParameterName(1086171),
                    ResourceStrings.StringTable.GetParameterName(957654), ResourceStrings.StringTable.GetParameterName(957912), ResourceStrings.StringTable.GetParameterName(1086202), ResourceStrings.StringTable.GetParameterName(1086247),
                    ResourceStrings.StringTable.GetParameterName(1086286), ResourceStrings.StringTable.GetParameterName(1086321), ResourceStrings.StringTable.GetParameterName(1086362), ResourceStrings.StringTable.GetParameterName(958620),
                    ResourceStrings.StringTable.GetParameterName(921527), ResourceStrings.StringTable.GetParameterName(922369), ResourceStrings.StringTable.GetParameterName(961575), ResourceStrings.StringTable.GetParameterName(963152),
                    ResourceStrings.StringTable.GetParameterName(955075), ResourceStrings.StringTable.GetParameterName(1086409), ResourceStrings.StringTable.GetParameterName(956194), ResourceStrings.StringTable.GetParameterName(956516),
                    ResourceStrings.StringTable.GetParameterName(956872), ResourceStrings.StringTable.GetParameterName(1086470), ResourceStrings.StringTable.GetParameterName(1086515), ResourceStrings.StringTable.GetParameterName(1086542),
                    ResourceStrings.StringTable.GetParameterName(1086571), ResourceStrings.StringTable.GetParameterName(1086604), ResourceStrings.StringTable.GetParameterName(1086665), ResourceStrings.StringTable.GetParameterName(1086698),
                    ResourceStrings.StringTable.GetParameterName(1086749), ResourceStrings.StringTable.GetParameterName(1009953), ResourceStrings.StringTable.GetParameterName(1086800), ResourceStrings.StringTable.GetParameterName(1086825)};

            // Group names for the second pass.
            List<string> ListaRaggruppamentiAPICE = new List<string>
            {
                ResourceStrings.StringTable.GetParameterName(952560), ResourceStrings.StringTable.GetParameterName(1086870), ResourceStrings.StringTable.GetParameterName(999589), ResourceStrings.StringTable.GetParameterName(1086901) };


            // Group names for the third pass, the one that also renames a brand.
            List<string> ListaRaggruppamentiAutenti = new List<string> {
                ResourceStrings.StringTable.GetParameterName(937990), ResourceStrings.StringTable.GetParameterName(952560), ResourceStrings.StringTable.GetParameterName(922369), ResourceStrings.StringTable.GetParameterName(953033),
                ResourceStrings.StringTable.GetParameterName(1086938), ResourceStrings.StringTable.GetParameterName(953415), ResourceStrings.StringTable.GetParameterName(957388), ResourceStrings.StringTable.GetParameterName(957130),
                ResourceStrings.StringTable.GetParameterName(959258), ResourceStrings.StringTable.GetParameterName(1086995), ResourceStrings.StringTable.GetParameterName(1087050), ResourceStrings.StringTable.GetParameterName(956194),
                ResourceStrings.StringTable.GetParameterName(956516), ResourceStrings.StringTable.GetParameterName(1087123), ResourceStrings.StringTable.GetParameterName(959622), ResourceStrings.StringTable.GetParameterName(1087172),
                ResourceStrings.StringTable.GetParameterName(922386), ResourceStrings.StringTable.GetParameterName(961575), ResourceStrings.StringTable.GetParameterName(963152), ResourceStrings.StringTable.GetParameterName(938213),
                ResourceStrings.StringTable.GetParameterName(1087277), ResourceStrings.StringTable.GetParameterName(18004), ResourceStrings.StringTable.GetParameterName(1009953), ResourceStrings.StringTable.GetParameterName(1086825)};

            // Group names for the fourth and last pass.
            List<string> ListaRaggruppamentiPermessi = new List<string> {
                ResourceStrings.StringTable.GetParameterName(952560), ResourceStrings.StringTable.GetParameterName(999589), ResourceStrings.StringTable.GetParameterName(1087314), ResourceStrings.StringTable.GetParameterName(1087331),
                ResourceStrings.StringTable.GetParameterName(1009760), ResourceStrings.StringTable.GetParameterName(1087356), ResourceStrings.StringTable.GetParameterName(1021517), ResourceStrings.StringTable.GetParameterName(951275),
                ResourceStrings.StringTable.GetParameterName(963152), ResourceStrings.StringTable.GetParameterName(1087385), ResourceStrings.StringTable.GetParameterName(1087416), ResourceStrings.StringTable.GetParameterName(1022244),
                ResourceStrings.StringTable.GetParameterName(956194), ResourceStrings.StringTable.GetParameterName(956516), ResourceStrings.StringTable.GetParameterName(1008229), ResourceStrings.StringTable.GetParameterName(1087465),
                ResourceStrings.StringTable.GetParameterName(1087546), ResourceStrings.StringTable.GetParameterName(1087591), ResourceStrings.StringTable.GetParameterName(1087632), ResourceStrings.StringTable.GetParameterName(1087675),
                ResourceStrings.StringTable.GetParameterName(1087730) };

            try
            {

                #region Valorizzazione raggruppamenti
                // Each entry is a table name, a key column or code, and the Guid tied to it. The
                // list is filled once, before any package is read, and the same instance is passed
                // to every ImportExchangeData call.
                List<Tuple<string, string, Guid>> ListaExport = new List<Tuple<string, string, Guid>>();
                // When the password matches a value from the string table, ignoring case, it is
                // replaced by null, so the extraction below receives null instead of that text.
                if (password.Equals(ResourceStrings.StringTable.GetParameterName(1085719), StringComparison.OrdinalIgnoreCase))
                    password = null;

                List<string> Result = new List<string>();
                // Assigns the inherited db field to a context for this tenant; every query below
                // goes through it.
                db = new DAL.IQuoteContext(tenantId);

                string DecompressDir = Path.Combine(DAL.IQuoteContext.LibPath, "Temp");
                string extractDir = Path.GetFullPath(Path.Combine(DecompressDir, fileName));
                // Rejects file names that resolve outside the Temp folder, for example "..\x",
                // which resolves to a sibling of Temp. An empty name resolves to Temp itself,
                // which lacks the trailing separator and also fails. The exception reaches the
                // general catch below and is logged as error 6060.
                if (!extractDir.StartsWith(Path.GetFullPath(DecompressDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("Invalid file name", nameof(fileName));

                // The archive is the file name plus ".fil" inside Temp. The returned list of
                // extracted names drives all four passes below.
                Result = ZipUtils.ExtractAllNames(Path.Combine(DecompressDir, fileName + ".fil"), password, DecompressDir + ResourceStrings.StringTable.GetParameterName(921170), true, true);

                velsaVex.DataExchange.DataExchange DataExchange = new velsaVex.DataExchange.DataExchange();

                // The tenant is matched by its description against tenantName, ignoring case.
                Tenant TenantData = db.Tenants.AsNoTracking().FirstOrDefault(e => e.Descrizione.Equals(tenantName, StringComparison.OrdinalIgnoreCase));
                // When no tenant matches, the method returns here, before the directory cleanup,
                // the termination log and the CompleteThread call at the end.
                if (TenantData == null) return;

                Workgroup ws = db.Workgroups.AsNoTracking().FirstOrDefault(e => e.Tenant.Id == TenantData.Id);
                // The null-conditional leaves loginUser null when the workgroup has no user link.
                LoginUser loginUser = db.WorkgroupsUtenti.Include(e => e.LoginUser).AsNoTracking().FirstOrDefault(e => e.Workgroup.Id == ws.Id)?.LoginUser;

                // Only on a cloud server are the tenant, workgroup and login user Guids added,
                // under the names "Utenti", "Workgroup" and "Employees".
                if (DAL.IQuoteContext.TipoServer == TipoServer.ApiceCloudServer)
                {
                    ListaExport.Add(new Tuple<string, string, Guid>("Utenti", "Codice", TenantData.Id));
                    ListaExport.Add(new Tuple<string, string, Guid>("Workgroup", "Codice", ws.Id));
                    ListaExport.Add(new Tuple<string, string, Guid>("Employees", "UserID", loginUser.Id));
                }


                // One entry per permission already in the database, keyed by its code.
                foreach (Permesso pp in db.Permessi.ToList())
                {
                    ListaExport.Add(new Tuple<string, string, Guid>("Permessi", pp.Codice, pp.Id));
                }
                #endregion


                // Passes run in a fixed order: first, second, third and fourth marker. A name
                // matching several markers is read once in each matching pass. ToList fixes the
                // selection before the loop.
                foreach (string package in Result.Where(DelegateCache.Instance.ContainsFirstMarker).ToList())
                {
                    // The same DataExchange instance is reused. ReadXmlPartial loads one package,
                    // and ImportExchangeData then imports it with the first list of group names.
                    DataExchange.ReadXmlPartial(package, false, "", tenantId);
                    ImportExchangeData(DataExchange, ListaRaggruppamenti, ListaExport, tenantId);
                }
                foreach (string package in Result.Where(DelegateCache.Instance.ContainsSecondMarker).ToList())
                {
                    DataExchange.ReadXmlPartial(package, false, "", tenantId);
                    ImportExchangeData(DataExchange, ListaRaggruppamentiAPICE, ListaExport, tenantId);
                }

                foreach (string package in Result.Where(DelegateCache.Instance.ContainsThirdMarker).ToList())
                {
                    DataExchange.ReadXmlPartial(package, false, "", tenantId);
                    // Only the first brand that meets the DelegateCache predicate is renamed.
                    Brand brand = DataExchange.Brands.Lista.FirstOrDefault(DelegateCache.Instance.BrandDescrizioneStartsWith);
                    if (brand != null)
                    {
                        // The suffix is the text after the last dash: "A-B-C" gives "C", and a
                        // description without a dash is kept whole.
                        string suffisso = brand.Descrizione.Split('-').Last();
                        // The new description comes from a string-table format filled with the
                        // tenant name and that suffix, and is set before the package is imported.
                        brand.Descrizione = string.Format(ResourceStrings.StringTable.GetParameterName(990607), tenantName, suffisso);
                    }
                    ImportExchangeData(DataExchange, ListaRaggruppamentiAutenti, ListaExport, tenantId);
                }
                foreach (string package in Result.Where(DelegateCache.Instance.ContainsFourthMarker).ToList())
                {
                    DataExchange.ReadXmlPartial(package, false, "", tenantId);
                    ImportExchangeData(DataExchange, ListaRaggruppamentiPermessi, ListaExport, tenantId);
                }

                // Cancella la Dir con i files estratti
                try
                {
                    // Removes the directory named after the file under Temp. Errors are swallowed
                    // so that a failed cleanup cannot turn a finished import into the failure
                    // path.
                    Directory.Delete(Path.Combine(DecompressDir, fileName), true);
                }
                catch (Exception)
                {
                }
            }
            catch (ThreadAbortException)
            {
                // This catch must come before the general one because ThreadAbortException derives
                // from Exception. The runtime raises the abort again at the end of this block
                // unless it is reset, so the return does not end the abort.
                new DataExchangeWriteLog() { ErrorID = 6059, ErrorMessage = string.Format("ThreadMethod {0} interrupted ", ThreadManagerController.ThreadInfo.ThreadMethods.ImportTenantInternal.ToString()), }.WriteLogEntry();
                ThreadManagerController.CompleteThread(tenantId, null);
                return;
            }
            catch (Exception ex)
            {
                // Any other failure, including the rejected file name, is logged as error 6060.
                // CompleteThread receives null, as on abort.
                new DataExchangeWriteLog() { ErrorID = 6060, ErrorMessage = (ex.Message) }.WriteLogEntry();
                ThreadManagerController.CompleteThread(tenantId, null);
                return;
            }
            #endregion
            new DataExchangeWriteLog() { ErrorID = 6066, ErrorMessage = string.Format("DataExchange ThreadMethod.{0} terminated for Tenant:{1}", ThreadManagerController.ThreadInfo.ThreadMethods.ImportTenantInternal.ToString(), tenantName) }.WriteLogEntry();
            // Only the success path passes true to CompleteThread. The failure and abort paths
            // pass null, and the early return above makes no call.
            ThreadManagerController.CompleteThread(tenantId, true);
        }
    }
}
