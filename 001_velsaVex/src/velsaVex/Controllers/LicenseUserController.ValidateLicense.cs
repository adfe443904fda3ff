/*
 * Checks a licence request for the user named in the session headers and returns the name of a
 * LicenseResult. The request data is fetched with FtpManagement.FtpDownload using the session
 * code. It is split into a machine id, the requesting application, a version, a keep-machine flag
 * and a machine name, and these are checked against LoginUsers, LicensesUsers and LicensesGroups
 * through the shared db context. Rejections and the final answer mostly pass through
 * FtpManagement.FtpUpload, whose return value becomes the method's result. The checks run in a
 * fixed order, so the first failing rule decides the answer, and an uncaught exception ends in
 * LicenzaInesistente.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Results;
using velsaVex.Clients.Util;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using Newtonsoft.Json;
using HttpGetAttribute = System.Web.Http.HttpGetAttribute;
using HttpPostAttribute = System.Web.Http.HttpPostAttribute;
using Azure;

namespace velsaVex.Controllers
{
    public partial class LicenseUserController : ControllerBase<LicenseUser>
    {
        #region "Check"
        /// <summary>
        /// SessionCode is only used as the key for the download. Server adds one rule: for
        /// DranedexCloudServer the licence's TipoApplicazione must carry the iQuoteCloud flag.
        /// </summary>
        internal String ValidateLicense([FromBody] string SessionCode, TipoServer Server)
        {
            try
            {
                String UserName = null;
                // The credentials come from the session headers, not from the request body.
                var ValoriConfigurazione = velsaVex.DataExchange.DataExchangeBaseController.GetSessionHeaders();
                UserName = ValoriConfigurazione["UserName"];
                var Password = ValoriConfigurazione["Password"];
                LoginUser CurrentUser = null;
                // The query filters by LogName and drops users whose status is Cancellato. The
                // password is compared after AsEnumerable, so that test runs in memory, and the
                // first match is used. Parent is loaded here because ticket users are swapped for
                // their parent later.
                CurrentUser = db.LoginUsers.Include(u => u.Parent).Where(a => a.LogName == UserName).Where(f => f.Status != Stato.Cancellato).AsEnumerable().Where(q => q.LogPwd == Password).FirstOrDefault();
                // If the download throws, the empty catch below leaves FilePath as this initial
                // value, and the split still runs on it.
                String FilePath = "";
                try
                {
                    FilePath = FtpManagement.FtpDownload(SessionCode);
                    new DataExchangeWriteLog() {ErrorID=43541, ProcessName = "SplitFile", ErrorMessage = FilePath }.WriteLog();
                }
                catch (Exception ex)
                {
                }
                // The parsing below reads Output[0] to Output[4]. Missing parts or a failed parse
                // go to the catch, which answers LicenzaNonValida.
                var Output = FtpManagement.SplitPhraseParts(FilePath);
                String MachineId = "";
                // These defaults are placeholders only. Any failure while parsing returns at once,
                // so the code after the block always works with the parsed values.
                velsaVex.Enums.ApplicazioneAvvio AppRequesting = velsaVex.Enums.ApplicazioneAvvio.iQuoteLiveUpdate;
                int Versione = 0;
                Boolean KeepMachineName = false;
                String MachineName ="";
                try
                {
                    MachineId = Output[0].ToString();
                    // Output[1] is parsed as an integer and cast to ApplicazioneAvvio. The cast
                    // does not check that the value is a defined member.
                    AppRequesting = (ApplicazioneAvvio)Int32.Parse(Output[1].ToString());
                    Versione = Int32.Parse(Output[2].ToString());
                    // The fourth part is read as an integer, where 0 means false and any other
                    // value means true; for example, "1" turns KeepMachineName on.
                    KeepMachineName = Convert.ToBoolean(Int32.Parse(Output[3].ToString()));
                    // MachineName can be null here, and it is later used with ToUpper in the
                    // machine-name checks.
                    MachineName = Output[4]?.ToString();

                    new DataExchangeWriteLog() { ErrorID=4354, ProcessName = "SplitFile", ErrorMessage = MachineName}.WriteLog();
                }
                catch (Exception Errore)
                {
                    new DataExchangeWriteLog() { ProcessName = "SplitFile", ErrorMessage = Errore.Message }.WriteLog();
                    if (Errore.InnerException != null) new DataExchangeWriteLog() { ProcessName = "SplitFile", ErrorMessage = Errore.InnerException.Message }.WriteLog();
                    return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaNonValida.ToString());
                }
                // This finds a licence whose temporary serial equals the reported machine id.
                // AsNoTracking makes the entity read-only for this context.
                LicenseUser CurrentUserLoginLicense = db.LicensesUsers.Include(g => g.GroupMembership).AsNoTracking().Where(y => y.TemporarySN != null).FirstOrDefault(u => u.TemporarySN == MachineId);
                if (CurrentUserLoginLicense != null)
                {
                    if (!String.IsNullOrWhiteSpace(CurrentUserLoginLicense.IDMacchina))
                    {
                        // When the licence has IDMacchina, the reported name must appear in it as
                        // a substring, ignoring case. For example, IDMacchina "PC01;PC02" with
                        // name "pc02" passes, while "pc03" is rejected.
                        if (!CurrentUserLoginLicense.IDMacchina.ToUpper().Contains(MachineName.ToUpper()))
                        {
                            // If the upload itself throws, the error is logged and the method
                            // carries on to the later checks.
                            try 
                            { 
                                return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaNonValida.ToString()); 
                            }
                            catch (Exception Errore) { new DataExchangeWriteLog() { ErrorID=4354, ProcessName = "SplitFile", ErrorMessage = Errore.Message }.WriteLog(); }
                        }
                    }
                }
                try
                {
                    // Without the keep flag, temporary licence data for this machine id is cleared
                    // before the user is even checked. A failure here is only logged.
                    if(!KeepMachineName) this.ClearTemporaryUserLicense(MachineId);
                }
                catch (Exception Errore1)
                {
                    new DataExchangeWriteLog() { ProcessName = "SplitFile", ErrorMessage = Errore1.Message }.WriteLog();
                }


                new DataExchangeWriteLog() { ProcessName = "SplitFile", ErrorMessage = "Codice macchina=" + MachineId }.WriteLog();
                
                // An unknown user or a wrong password gives this answer, after any clearing above
                // has already run.
                if (CurrentUser == null) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaInesistente.ToString()); //La licenza non esiste
                if (CurrentUser.Parent != null)
                {
                    // A ticket user is checked under its parent's account, so the group lookup
                    // below uses the parent's Id.
                    if (CurrentUser.Tipo == TipoUser.TicketUser) CurrentUser = CurrentUser.Parent;
                }

                // This is the customer's own licence group. Without it, control skips to the final
                // null check, which answers LicenzaInesistente.
                LicenseGroup CurrentLicenseGroup = db.LicensesGroups.FirstOrDefault(l => l.RifUser.Id == CurrentUser.Id);
                if (CurrentLicenseGroup != null)
                {
                    LicenseUser CurrentLicense = null;
                    // The keep flag chooses which column is matched against MachineId: TemporarySN
                    // when set, SerialNumber otherwise. The temporary path repeats the
                    // machine-name substring rule.
                    if (KeepMachineName )
                    {
                        CurrentLicense = db.LicensesUsers.Include(g => g.GroupMembership).AsNoTracking().Where(y => y.TemporarySN != null).FirstOrDefault(u => u.TemporarySN == MachineId);
                        if (CurrentLicense != null && !String.IsNullOrWhiteSpace(CurrentLicense.IDMacchina))
                        {
                            if (!CurrentLicense.IDMacchina.ToUpper().Contains(MachineName.ToUpper()))
                                return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaNonValida.ToString());
                        }
                    }
                    else
                        CurrentLicense = db.LicensesUsers.Include(g => g.GroupMembership).AsNoTracking().Where(y => y.SerialNumber != null).FirstOrDefault(u => u.SerialNumber == MachineId);
                    if (CurrentLicense == null) 
                        return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaInesistente.ToString());//La licenza non esiste
                    // TgtLicense is the group the licence belongs to. It is compared later with
                    // CurrentLicenseGroup, the customer's own group.
                    LicenseGroup TgtLicense = CurrentLicense.GroupMembership;
                    if (TgtLicense == null) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaInesistente.ToString());
                    // The group's state is checked before the licence's own state, so an expired
                    // or blocked group wins over any licence-level result.
                    if (TgtLicense.Stato == StatoLicenza.Scaduta) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaScaduta.ToString());
                    if (TgtLicense.Stato == StatoLicenza.Bloccata) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaBloccata.ToString());
                    if (TgtLicense.Stato == null) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaNonValida.ToString());//Manca lo stato, ed è un valore non nullable

                    // A group of type Property cannot serve the iQuoteLiveUpdate application.
                    if ((AppRequesting == ApplicazioneAvvio.iQuoteLiveUpdate) && (TgtLicense.TipoLicenza == TipoLicenza.Property))
                    {
                        return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.ApplicazioneNonSupportata.ToString());//LiveUpdate non è migrabile con tali licenze
                    }

                    #region Controllo UserLicense
                    Boolean IsTemporary = false;
                    // The temporary flag decides which expiry date applies: ScadenzaTemporarySN
                    // for temporary use, DataScadenza otherwise.
                    IsTemporary = ((CurrentLicense.TemporarySN != null) && (CurrentLicense.TemporarySN == MachineId));


                    if (CurrentLicense == null) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaInesistente.ToString()); //La licenze non esiste
                    // A missing date counts as expired. Because the comparison is strict, a date
                    // equal to today is still valid.
                    if ( IsTemporary ) { if ((CurrentLicense.ScadenzaTemporarySN == null) || (CurrentLicense.ScadenzaTemporarySN < DateTime.Today)) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaScaduta.ToString()); }
                    if (!IsTemporary) { if ((CurrentLicense.DataScadenza == null) || (CurrentLicense.DataScadenza < DateTime.Today)) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaScaduta.ToString()); }//Manca la data, quindi considero la licenza scaduta
                    if (CurrentLicense.Stato == StatoLicenza.Scaduta) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaScaduta.ToString());
                    if (CurrentLicense.Stato == StatoLicenza.Bloccata) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaBloccata.ToString());
                    if (CurrentLicense.Stato == null) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaNonValida.ToString());//Manca lo stato, ed è un valore non nullable

                    // TipoApplicazione is a flag set, and each line requires the flag matching the
                    // requesting application. If TipoApplicazione is null, .Value throws and the
                    // outer catch answers LicenzaInesistente.
                    if ((Server == TipoServer.DranedexCloudServer) && ((CurrentLicense.TipoApplicazione.Value & TipoSoftware.iQuoteCloud) != TipoSoftware.iQuoteCloud))
                        return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.ApplicazioneNonSupportata.ToString());//Il connettore non è migrabile con tali licenze
                    if (((CurrentLicense.TipoApplicazione.Value & TipoSoftware.Win) != TipoSoftware.Win) && (AppRequesting == ApplicazioneAvvio.iQuoteLiveUpdate)) 
                        return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.ApplicazioneNonSupportata.ToString());//Il connettore non è migrabile con tali licenze
                    if (((CurrentLicense.TipoApplicazione.Value & TipoSoftware.Cad_App) != TipoSoftware.Cad_App) && (AppRequesting == ApplicazioneAvvio.iQuoteCadApp)) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.ApplicazioneNonSupportata.ToString());//Il connettore non è migrabile con tali licenze
                    if (((CurrentLicense.TipoApplicazione.Value & TipoSoftware.Cad_OEM) != TipoSoftware.Cad_OEM) && (AppRequesting == ApplicazioneAvvio.iQuoteCadOEM)) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.ApplicazioneNonSupportata.ToString());//Il connettore non è migrabile con tali licenze
                    if (((CurrentLicense.TipoApplicazione.Value & TipoSoftware.Revit) != TipoSoftware.Revit) && (AppRequesting == ApplicazioneAvvio.iQuoteRevit)) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.ApplicazioneNonSupportata.ToString());//Il connettore non è migrabile con tali licenze

                    // Version limits apply only to licence types other than Rent,
                    // Property_w_Maintainance and Developer.
                    if ((TgtLicense.TipoLicenza != TipoLicenza.Rent) && (TgtLicense.TipoLicenza != TipoLicenza.Property_w_Maintainance) && (TgtLicense.TipoLicenza != TipoLicenza.Developer))
                    {
                        if (AppRequesting == ApplicazioneAvvio.iQuoteRevit)
                        {
                            // The enum name is built as "iQue_" plus the group's VersioneRevit
                            // text and parsed to its integer i. A Property group needs Versione
                            // equal to i; other types accept any Versione up to i. For example,
                            // with i = 20 and Versione 19, only non-Property groups pass.
                            String AnnoAutodesk = CurrentLicenseGroup.VersioneRevit.ToString();
                            String FinalAnnoAutodesk = $"iQue_{AnnoAutodesk}";
                            // Enum.Parse throws for a name that is not a VersioneRevit member, and
                            // that exception goes to the outer catch.
                            int i = (int)Enum.Parse(typeof(VersioneRevit), FinalAnnoAutodesk);
                            if ((CurrentLicenseGroup.TipoLicenza == TipoLicenza.Property) && (Versione != i)) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.ApplicazioneNonSupportata.ToString());
                            if ((CurrentLicenseGroup.TipoLicenza != TipoLicenza.Property) && (Versione > i)) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.ApplicazioneNonSupportata.ToString());
                        }
                        else if (AppRequesting == ApplicazioneAvvio.iQuoteCadApp)
                        {
                            // This is the same rule as the Revit branch, but it uses VersioneCAD
                            // and the VersioneCad enum.
                            String VersioneAutodesk = CurrentLicenseGroup.VersioneCAD.ToString();
                            String FinalVersioneAutodesk = $"iQue_{VersioneAutodesk}";
                            int i = (int)Enum.Parse(typeof(VersioneCad), FinalVersioneAutodesk);
                            if ((CurrentLicenseGroup.TipoLicenza == TipoLicenza.Property) && (Versione != i)) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.ApplicazioneNonSupportata.ToString());
                            if ((CurrentLicenseGroup.TipoLicenza != TipoLicenza.Property) && (Versione > i)) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.ApplicazioneNonSupportata.ToString());
                        }
                        else if (AppRequesting == ApplicazioneAvvio.iQuoteCadOEM)
                        {
                            // Each of the five case groups maps the client's Versione to one
                            // suffix. The name "iQueOEM_" plus the group's VersioneCAD text plus
                            // that suffix is then parsed as VersioneCad.
                            String VersioneAutodesk = CurrentLicenseGroup.VersioneCAD.ToString();
                            LicenseResult LicModuleResult = LicenseResult.ApplicazioneNonSupportata;
                            String String1 = "";
                            // Versione values outside the listed cases leave String1 as it was set
                            // above.
                            switch (Versione)
                            {
                                case 29:
                                case 35:
                                case 41:
                                case 47:
                                case 53:
                                    String1 = $"iQueOEM_{VersioneAutodesk}_2d";
                                    break;
                                case 30:
                                case 36:
                                case 42:
                                case 48:
                                case 54:
                                    String1 = $"iQueOEM_{VersioneAutodesk}_3d";
                                    break;
                                case 31:
                                case 37:
                                case 43:
                                case 49:
                                case 55:
                                    String1 = $"iQueOEM_{VersioneAutodesk}_ear";
                                    break;
                                case 33:
                                case 39:
                                case 45:
                                case 51:
                                case 57:
                                    String1 = $"iQueOEM_{VersioneAutodesk}_ai2"; 
                                    break;
                                case 32:
                                case 38:
                                case 44:
                                case 50:
                                case 56:
                                    String1 = $"iQueOEM_{VersioneAutodesk}_prg";
                                    break;
                            }



                            int j = (int)Enum.Parse(typeof(VersioneCad), String1);
                            LicModuleResult = LicenseResult.ApplicazioneNonSupportata;
                            // A Property group needs an exact match, while other types accept
                            // Versione up to j. For example, with j = 35, Versione 35 passes both
                            // rules and 29 passes only for non-Property groups.
                            if ((CurrentLicenseGroup.TipoLicenza == TipoLicenza.Property) && (Versione == j)) LicModuleResult = LicenseResult.Ok;
                            if ((CurrentLicenseGroup.TipoLicenza != TipoLicenza.Property) && (Versione <= j)) LicModuleResult = LicenseResult.Ok;
                            // Only a failed module check returns here. A success falls through to
                            // the group comparison below.
                            if (LicModuleResult != LicenseResult.Ok) return FtpManagement.FtpUpload(LicModuleResult.ToString());

                        }
                    }

                    #endregion Controllo UserLicense
                    #region Controllo GroupLicense
                    // This reloads the customer's group with RifUser, untracked, so it can be
                    // compared with the licence's group.
                    LicenseGroup CustomerLic = db.LicensesGroups.Include(g => g.RifUser).AsNoTracking().FirstOrDefault(l => l.RifUser.Id == CurrentUser.Id);
                    
                    if (CustomerLic == null) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaInesistente.ToString()); //La licenze non esiste
                    // Both types must be set. The licence group must then be Developer, or of the
                    // same type as the customer's, or one must be Rent and the other
                    // Property_w_Maintainance. For example, customer Rent with licence
                    // Property_w_Maintainance passes, but customer Property with licence Rent
                    // gives VersioniIncompatibili.
                    if ((CustomerLic.TipoLicenza != null) && (TgtLicense.TipoLicenza != null)
                        && ((TgtLicense.TipoLicenza == TipoLicenza.Developer)
                        || (TgtLicense.TipoLicenza == CustomerLic.TipoLicenza)
                        || ((CustomerLic.TipoLicenza == TipoLicenza.Property_w_Maintainance) && (TgtLicense.TipoLicenza == TipoLicenza.Rent))
                        || ((CustomerLic.TipoLicenza == TipoLicenza.Rent) && (TgtLicense.TipoLicenza == TipoLicenza.Property_w_Maintainance))))
                    {
                        // A licence in its grace period reports LicenzaInGracePeriod instead of
                        // Ok, after every other check has passed.
                        if (CurrentLicense.Stato == StatoLicenza.GracePeriod) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaInGracePeriod.ToString());

                        return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.Ok.ToString());
                    }else
                        return LicenseResult.VersioniIncompatibili.ToString();

                    #endregion Controllo GroupLicense
                }
                if (CurrentLicenseGroup == null) return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaInesistente.ToString()); //La licenze non esiste
            }
            catch (Exception Errore)
            {
                // The outer handler logs the message and any inner message, then answers
                // LicenzaInesistente whatever the error was.
                new DataExchangeWriteLog() { ErrorID=4354, ProcessName = "SplitFile", ErrorMessage = Errore.Message }.WriteLog();
                if (Errore.InnerException != null) new DataExchangeWriteLog() { ErrorID=4354, ProcessName = "SplitFile", ErrorMessage = Errore.InnerException.Message }.WriteLog();
                return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.LicenzaInesistente.ToString()); 
            }

            return FtpManagement.FtpUpload(velsaVex.Enums.LicenseResult.Ok.ToString());

        }
        #endregion End Check API
    }
}
