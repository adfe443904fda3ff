/*
 * Gathers the data behind the web client's ticket and layout screens. It covers which users a
 * super user may open tickets for, and the entries of one ticket, enriched with phone-call text,
 * attachment links and an edit flag. It also supplies the report layouts offered in combo boxes,
 * brand library folder paths, and job lists from a local queue or Azure. Every layout list gets a
 * placeholder with Codice "-1" at index 0, even when the controller returns null, so the first
 * entry always exists. GetTicketDetails loads the entries first, then inspects the attachment
 * folders on disk, and only then orders them and picks the editable one.
 */
using velsaVex.Clients;
using velsaVex.Controllers;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;

namespace velsaVex.BLL
{
  public partial class OfferteTestataBLL
  {
    /// <summary>
    /// Returns null unless the caller is a super user; otherwise returns the customer and support
    /// users, with the entry whose Id matches the caller moved to index 0.
    /// </summary>
    public List<LoginUser> GetLoginUsersEnabledToOpenTickets(Guid UserIdDIM)
    {
      LoginController _loginController = new LoginController();
      LoginUser _loginUser = _loginController.FindLoginUserById(UserIdDIM);
      // A null Tipo is compared as the enum's default value.
      if (_loginUser.Tipo.GetValueOrDefault() != TipoUser.SuperUser)
      {
        return null;
      }

      List<LoginUser> lstLoginUsers = _loginController.GetCustomerAndSupportUsers();
      if (lstLoginUsers != null)
      {
        // With a single entry there is nothing to reorder.
        if (lstLoginUsers.Count > 1)
        {
          LoginUser _loginUserSuperUser = lstLoginUsers.Where(x => x.Id == UserIdDIM).FirstOrDefault();
          lstLoginUsers.Remove(_loginUserSuperUser);
          lstLoginUsers.Insert(0, _loginUserSuperUser);
        }
      }

      return lstLoginUsers;
    }

    public List<SupportTicketDetail> GetTicketDetails(Guid UserIdDIM, string TicketId)
    {
      Guid _ticketId;
      // A TicketId that does not parse leaves _ticketId as Guid.Empty, so the check below returns
      // null just as it does for an empty user id.
      Guid.TryParse(TicketId, out _ticketId);
      if (UserIdDIM == Guid.Empty || _ticketId == Guid.Empty)
      {
        return null;
      }

      SupportTicketController _supportTicketController = new SupportTicketController();
      SupportTicket supportTicket = _supportTicketController.GetTicketById(_ticketId);
      if (supportTicket == null)
      {
        return null;
      }

      SupportTicketDetailController _supportTicketDetailController = new SupportTicketDetailController();
      List<SupportTicketDetail> lstTicketsDetail = _supportTicketDetailController.ListDetailsForTicket(_ticketId, UserIdDIM);
      if (lstTicketsDetail != null)
      {
        if (lstTicketsDetail.Count > 0)
        {
          // Phone-call entries get Type 1 and a formatted text. Content holds ';'-separated
          // key=value parts, so "new=10:00;start=09:00;end=09:30" passes "10:00", "09:00" and
          // "09:30" to SupportCenter.PhoneCall. A missing key puts the fallback text in that slot
          // instead.
          List<SupportTicketDetail> lstTicketsDetailPhoneCall = lstTicketsDetail.Where(x => x.TicketDetailsTypeAttachment == "PhoneCall").ToList();
          if (lstTicketsDetailPhoneCall != null)
          {
            if (lstTicketsDetailPhoneCall.Count > 0)
            {
              foreach (var item in lstTicketsDetailPhoneCall)
              {
                item.Type = 1;
                if (item.Content != null)
                {
                  item.PhoneCallString = string.Format(SupportCenter.PhoneCall, item.Content.Split(';').FirstOrDefault(x => x.StartsWith("new="))?.Replace("new=", "") ?? "-- conferma annullata --",
                    item.Content.Split(';').FirstOrDefault(x => x.StartsWith("start="))?.Replace("start=", "") ?? "-- conferma annullata --",
                    item.Content.Split(';').FirstOrDefault(x => x.StartsWith("end="))?.Replace("end=", "") ?? "-- conferma annullata --");
                }
              }
            }
          }

          // The TicketId text is appended straight to the private attachment root with no
          // separator added. The resulting path is logged through the ErrorMessage field.
          string directory = string.Format("{0}{1}", GetPrivateAttachmentPath(null), TicketId);
          DataExchangeWriteLog _dataExchangeWriteLog = new DataExchangeWriteLog();
          _dataExchangeWriteLog.ProcessName = "GetTicketDetails.GetPrivateAttachmentPath";
          _dataExchangeWriteLog.ErrorMessage = directory;
          _dataExchangeWriteLog.WriteLogEntry();

          if (System.IO.Directory.Exists(directory))
          {
            // Each subfolder is named after a detail Id. A matching detail gets Type 2, which
            // replaces a phone call's Type 1, plus a download link to its first file, or "-F-"
            // when the folder is empty. Subfolders with no matching detail are ignored.
            string[] ticketFilesDirectories = System.IO.Directory.GetDirectories(directory);
            if (ticketFilesDirectories != null && ticketFilesDirectories.Count() > 0)
            {
              foreach (var item in ticketFilesDirectories)
              {
                SupportTicketDetail supportTicketDetail = lstTicketsDetail.Where(x => x.Id.ToString() == System.IO.Path.GetFileName(item)).FirstOrDefault();
                if (supportTicketDetail != null)
                {
                  supportTicketDetail.Type = 2;
                  string[] attachments = System.IO.Directory.GetFiles(item);
                  if (attachments != null && attachments.Count() > 0)
                  {
                    supportTicketDetail.AttachmentLink = string.Format("PrivTicketFileDownload.aspx?TicketId={0}&TicketDetailId={1}&FileName={2}", TicketId, supportTicketDetail.Id, System.IO.Path.GetFileName(attachments.FirstOrDefault()));
                  }
                  else
                  {
                    supportTicketDetail.AttachmentLink = "-F-";
                  }
                }
              }
            }
          }

          // Ordering by InsertDate makes LastOrDefault below the newest entry.
          lstTicketsDetail = lstTicketsDetail.OrderBy(x => x.InsertDate).ToList();

          // Only the newest entry can become editable. It must be created by the caller, have a
          // non-empty Id and belong to a ticket not in Fixed state. It also needs a null
          // AttachmentLink and a Type other than 1. Because "-F-" is non-null, an entry with an
          // empty attachment folder stays uneditable too.
          SupportTicketDetail _supportTicketDetailLast = lstTicketsDetail.LastOrDefault();
          if (_supportTicketDetailLast != null)
          {
            if (_supportTicketDetailLast.RifUtenteCreazione != null)
            {
              if (_supportTicketDetailLast.RifUtenteCreazione.Id == UserIdDIM)
              {
                if (_supportTicketDetailLast.Id != Guid.Empty)
                {
                  if (supportTicket.Stato.GetValueOrDefault() != TicketState.Fixed)
                  {
                    if (_supportTicketDetailLast.AttachmentLink == null && _supportTicketDetailLast.Type != 1)
                    {
                      _supportTicketDetailLast.CanEditInDIM = true;
                    }
                  }
                }
              }
            }
          }
        }
      }

      return lstTicketsDetail;
    }

    public List<PreferenzeReport> RetrieveWebClientMainPageLayouts(Guid UserId, Guid WorkgroupId)
    {
      LoginController _loginController = new LoginController();
      // The user counts as admin if either permission check passes; the offer layouts below use
      // only HasUserPermission.
      bool _isUserAdmin = _loginController.HasUserPermission(UserId);
      _isUserAdmin |= _loginController.HasUserPermissionChecked(UserId);
      PreferenzeReportController c = new PreferenzeReportController();
      List<PreferenzeReport> result = c.GetPreferenzeReportsWebClientComboBox(UserId, WorkgroupId, _isUserAdmin);
      if (result == null)
        result = new List<PreferenzeReport>();
      // The "-1" placeholder at index 0 is added after the null check, so an empty result still
      // yields one entry.
      result.Insert(0, new PreferenzeReport() { Codice = "-1" });
      return result;
    }

    public List<PreferenzeReport> RetrieveWebClientOfferLayouts(Guid UserId, Guid WorkgroupId)
    {
      LoginController _loginController = new LoginController();
      bool _isUserAdmin = _loginController.HasUserPermission(UserId);
      PreferenzeReportController c = new PreferenzeReportController();
      List<PreferenzeReport> result = c.GetPreferenzeReportsWebClientOfferComboBox(UserId, WorkgroupId, _isUserAdmin);
      if (result == null)
        result = new List<PreferenzeReport>();
      result.Insert(0, new PreferenzeReport() { Codice = "-1" });
      return result;
    }

    public List<LoginUser> GetTicketUsersForCustomer(Guid UserIdDIM)
    {
      // An empty id returns null; otherwise the result is the users whose parent is this id.
      if (UserIdDIM == Guid.Empty)
      {
        return null;
      }

      LoginController _loginController = new LoginController();
      return _loginController.GetUsersByParentId(UserIdDIM);
    }

    public bool IsMicroServer()
    {
      // The answer is whatever HasDefaultPreference reports for the stored user preferences.
      PreferenzeUtenteController _preferenzeUtenteController = new PreferenzeUtenteController();
      return _preferenzeUtenteController.HasDefaultPreference();
    }

    public List<PreferenzeReport> GetLayouts(bool clientSide, bool dashboard)
    {
      // dashboard picks the main page (dashboard) layouts over the offer layouts; the model keeps
      // one kind of each for the web client, whichever family clientSide names.
      TipoReport _tipoReport = dashboard ? TipoReport.WebClientMainPageLayout : TipoReport.WebClientOfferLayout;
      PreferenzeReportController _preferenzeReportController = new PreferenzeReportController();

      List<PreferenzeReport> _lstPreferenzaReport = _preferenzeReportController.GetPreferenzeReportsByTipo(_tipoReport);
      if (_lstPreferenzaReport == null)
        _lstPreferenzaReport = new List<PreferenzeReport>();

      _lstPreferenzaReport.Insert(0, new PreferenzeReport() { Codice = "-1" });

      return _lstPreferenzaReport;
    }

    public string RetrieveBrandLogoPath(Brand brand)
    {
      if (brand == null)
        return null;

      try
      {
        // string.Format turns a null LibraryFolder into "". Each Replace collapses doubled
        // backslashes; the regular "\\\\" and the verbatim @"\\" both mean two backslashes. Four
        // backslashes become two after the first pass and one after the second, so "C:\\\\Lib"
        // ends as "C:\Lib".
        return string.Format("{0}", brand.LibraryFolder).Replace("\\\\", "\\").Replace(@"\\", "\\").Replace("\\\\", "\\");
      }
      catch { return null; }
    }

    public string RetrieveBrandLogoPathForRequests(Brand brand)
    {
      if (brand == null)
        return null;

      try
      {
        // Unlike RetrieveBrandLogoPath, backslashes are left as they are, and a null or empty
        // folder returns null instead of "".
        string destinationPath = string.Format("{0}", brand.LibraryFolder);

        if (!string.IsNullOrEmpty(destinationPath))
          return destinationPath;
        else
          return null;
      }
      catch { return null; }
    }

    /// <summary>
    /// A null controller returns null; otherwise the queue filtered by TerminatedJobs goes through
    /// OrderJobs.
    /// </summary>
    public List<JobSerializable> RetrieveJobsToReturnLocal(JobController JobController, TerminatedJobs TerminatedJobs)
    {
      if (JobController != null)
      {
        IQueryable<Job> _jobs = JobController.GetJobQueue(TerminatedJobs);

        return OrderJobs(_jobs);
      }
      else
        return null;
    }

    public async Task<List<JobSerializable>> RetrieveJobsToReturnAzure(JobClient JobClient, TerminatedJobs TerminatedJobs)
    {
      // The Azure path applies the same OrderJobs step as the local path, so both return lists in
      // the same shape.
      IQueryable<Job> _jobs = await JobClient.RetrieveAzureJobs(TerminatedJobs);

      return OrderJobs(_jobs);
    }
  }
}
