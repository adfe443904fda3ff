/*
 * Serves an administration page that lists background jobs from one of two sources: a local job
 * controller, or a remote job client. A query-string flag chooses the source, and IsLocal re-reads
 * it on every call. Page_Load binds the grid from a list cached in ViewState, or else fetches it.
 * The local fetch runs directly; the remote one runs through a registered async page task. A
 * terminated-jobs filter kept in Session shapes each fetch. Row actions carry the job id in a link
 * button's CommandName, re-read the job and act only when its status allows. The priority and
 * delete actions end in ClearValues, which drops both caches and redirects so a fresh GET reloads
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DevExpress.Web;
using velsaVex.BLL;
using velsaVex.DAL;
using velsaVex.Controllers;
using velsaVex.Models;
using velsaVex.Enums;
using System.Management;
using Newtonsoft.Json.Linq;
using System.Collections.Specialized;
using System.Data;
using velsaVex.Clients;
using System.Net.Http;
using System.Drawing;

namespace velsaVex.Administration
{
    public partial class Jobs : BaseClass
    {
        /// <summary>
        /// Set by Page_Load when a postback's page token does not match the one held in Session, or
        /// when the token check throws.
        /// </summary>
        public bool IsPageRefresh = false;
        /// <summary>
        /// Set once ButtonOK_ClickInternal has processed the priority popup, whichever branch it
        /// took.
        /// </summary>
        public bool ButtonOkClicked = false;

        /// <summary>
        /// Filled by ASP.NET from the server controls with matching IDs in the page markup.
        /// IdEditedObject carries the id of the job whose priority popup is open across the
        /// postback, and ComboboxPriorita holds the chosen priority as an index.
        /// </summary>
        protected ASPxGridView GridJobs;
        protected System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected ASPxPopupControl AddEditWindow;
        protected ASPxComboBox ComboboxPriorita;
        protected System.Web.UI.WebControls.Button ButtonOK;
        protected System.Web.UI.WebControls.Button Cancel;

        protected void Page_Init(object sender, EventArgs e)
        {
            // Seeds the terminated-jobs filter before Load, so Page_Load has a previous value to
            // compare against and GetTerminatedJobsCombobox starts from the last-day view.
            if (Session[Resources.DBKeySessionTerminatedJobsCombobox] == null)
                Session[Resources.DBKeySessionTerminatedJobsCombobox] = SessionTerminatedJobs.LastDay;
        }

        /// <summary>
        /// Fetches the list from the local job controller with the current terminated-jobs filter,
        /// caches it in ViewState and binds the grid. A null result leaves both the cache and the
        /// grid untouched. RetrieveJobControllerLocal returns null when no user is in Session, and
        /// that null is passed on to the BLL as is.
        /// </summary>
        private void RetriveGridLocal()
        {
            String CurrentUser = RetrieveCurrentSessionUserName();
            BLL.OfferteTestataBLL oBLL = new BLL.OfferteTestataBLL();

            List<OfferteTestataBLL.JobSerializable> NewJobList = oBLL.RetrieveJobsToReturnLocal(RetrieveJobControllerLocal(), GetTerminatedJobsCombobox());
            if (NewJobList != null)
            {
                // The list must stay serializable, because ViewState persists it in the page's
                // hidden field between requests so later postbacks can rebind without querying
                // again.
                this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsLocal] = NewJobList;
                this.GridJobs.DataSource = NewJobList;
                this.GridJobs.DataBind();
            }

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The server type is read once per session: taken from LoginController when absent,
            // then cached in Session for later requests.
            TipoServer? TypeServer = null;
            if (Session[Resources.KeySessionServerType] != null)
                TypeServer = (TipoServer)Session[Resources.KeySessionServerType];

            if (!TypeServer.HasValue)
            {
                LoginController oLoginController = new LoginController();
                TypeServer = oLoginController.GetServerType();

                Session[Resources.KeySessionServerType] = TypeServer;
            }

            Boolean IsResetPassword = false;
            if (Session[Resources.KeyCurrentSessionUserResetPassword] != null)
                IsResetPassword = true;

            // A session still in password-reset state, or the cloud server type, is sent to the
            // login page. Passing true ends the response here, so nothing below runs.
            if (IsResetPassword || TypeServer == TipoServer.DranedexCloudServer)
                Response.Redirect(string.Format(Resources.AdminInExcelLogginPageUrl, ConfigurationManager.AppSettings[Resources.DBKeyAzureWebSiteUrl]), true);

            string UrlToRetrieve = Request[Resources.QueryStringRootReturnURL];
            if (UrlToRetrieve != null)
            {
                // When the return-URL parameter contains
                // Resources.PathConfigurazionePrezziSitemap, the parameter's own value is used as
                // the name of the posted form field that carries the selected filter key.
                if (UrlToRetrieve.Contains(Resources.PathConfigurazionePrezziSitemap))
                {
                    String Key = Request.Form[Request[Resources.QueryStringRootReturnURL]];

                    String CurrentValor = null;

                    // The previous filter value is kept so the caches are dropped only when the
                    // filter actually changes.
                    if (Session[Resources.DBKeySessionTerminatedJobsCombobox] != null)
                        CurrentValor = Session[Resources.DBKeySessionTerminatedJobsCombobox].ToString();

                    // Each pair of accepted keys maps to one stored filter value. A key that
                    // matches none of the pairs leaves the Session value as it was.
                    if (Key == Resources.KeyTerminatedJobComboboxAllJobs || Key == Resources.KeyTerminatedJobComboboxLastDay)
                        Session[Resources.DBKeySessionTerminatedJobsCombobox] = Resources.DBKeySessionTerminatedJobsComboboxLastDay;

                    if (Key == Resources.KeyTerminatedJobComboboxLast10Days || Key == Resources.KeyTerminatedJobComboboxLast10DaysValue)
                        Session[Resources.DBKeySessionTerminatedJobsCombobox] = Resources.DBKeySessionTerminatedJobsComboboxLast10Days;

                    if (Key == Resources.KeyTerminatedJobComboboxAll || Key == Resources.KeyTerminatedJobComboboxAllValue)
                        Session[Resources.DBKeySessionTerminatedJobsCombobox] = Resources.DBKeySessionTerminatedJobsComboboxAll;

                    // Clearing both caches on a change makes the branch below reload from the
                    // source with the new filter instead of rebinding rows fetched under the old
                    // one.
                    if (CurrentValor != null)
                    {
                        if (Session[Resources.DBKeySessionTerminatedJobsCombobox] != null)
                        {
                            if (CurrentValor != Session[Resources.DBKeySessionTerminatedJobsCombobox].ToString())
                            {
                                this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsLocal] = null;
                                this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsAzure] = null;
                            }

                        }
                    }
                }

            }

            // The grid is bound on every request, postbacks included, because its data source is
            // not kept between requests; only the list itself is cached.
            if (IsLocal())
            {
                if (this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsLocal] == null)
                {
                    RetriveGridLocal();
                }
                else
                {
                    // The cast holds because only RetriveGridLocal and ReadDataAzure store a value
                    // under these keys, always a List of JobSerializable; every other write stores
                    // null.
                    List<OfferteTestataBLL.JobSerializable> LocalJobList = (List<OfferteTestataBLL.JobSerializable>)this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsLocal];
                    this.GridJobs.DataSource = LocalJobList;
                    this.GridJobs.DataBind();
                }//if (this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsLocal] == null)
            }
            else
            {
                if (this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsAzure] == null)
                {
                    // The remote read needs awaited calls, so it is registered as an async page
                    // task that runs after PreRender. Until then GridJobs.DataSource stays unset,
                    // which matters to event handlers in the same request that read it.
                    RegisterAsyncTask(new PageAsyncTask(ReadDataAzure));
                }
                else
                {
                    List<OfferteTestataBLL.JobSerializable> AzureJobList = (List<OfferteTestataBLL.JobSerializable>)this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsAzure];
                    this.GridJobs.DataSource = AzureJobList;
                    this.GridJobs.DataBind();
                }
            }//if (IsLocal()

            // On a first GET a fresh GUID is stored in both ViewState and Session. On a postback,
            // the ViewState copy sent back by the browser is compared with the Session copy, and
            // both are then rotated. Example: page A posts back, and Session and ViewState become
            // B. Re-posting the older page still sends A, A differs from B, and IsPageRefresh is
            // set.
            if (!IsPostBack)
            {
                this.ViewState[Resources.KeyViewStatePageInternalHTML] = Guid.NewGuid().ToString();
                Session[Resources.KeySessionPageInternalHTML] = this.ViewState[Resources.KeyViewStatePageInternalHTML].ToString();
                return;
            }
            else
            {
                try
                {
                    if (this.ViewState[Resources.KeyViewStatePageInternalHTML] != null)
                    {
                        if (Session[Resources.KeySessionPageInternalHTML] != null)
                        {
                            if (this.ViewState[Resources.KeyViewStatePageInternalHTML].ToString() != Session[Resources.KeySessionPageInternalHTML].ToString())
                            {
                                IsPageRefresh = true;
                            }
                        }
                    }

                    // Rotating after every postback means each rendered page has exactly one
                    // postback that matches Session.
                    Session[Resources.KeySessionPageInternalHTML] = Guid.NewGuid().ToString();
                    this.ViewState[Resources.KeyViewStatePageInternalHTML] = Session[Resources.KeySessionPageInternalHTML].ToString();
                }
                catch (Exception ex)
                {
                    // Any failure while comparing tokens is treated as a refresh.
                    IsPageRefresh = true;
                }
            }

        }

        /// <summary>
        /// Switches to the local source by setting the debug query-string key to "True" and
        /// redirecting, so IsLocal reads the new value on the following GET. Other query-string
        /// parameters are kept.
        /// </summary>
        protected void ButtonSetLocalJobs_Click(object sender, EventArgs e)
        {
            this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsLocal] = null;
            // ParseQueryString yields a collection where Set replaces an existing key instead of
            // adding a second one, and whose ToString re-encodes the pairs for the URL.
            NameValueCollection query = System.Web.HttpUtility.ParseQueryString(Request.QueryString.ToString());
            query.Set(Resources.WebConfigRootKeyDebug, "True");

            Response.Redirect(Request.Url.AbsolutePath + "?" + query);
        }

        /// <summary>
        /// Mirror of ButtonSetLocalJobs_Click, writing "False" to select the remote source.
        /// </summary>
        protected void ButtonSetAzureJobs_Click(object sender, EventArgs e)
        {
            this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsAzure] = null;
            NameValueCollection query = System.Web.HttpUtility.ParseQueryString(Request.QueryString.ToString());
            query.Set(Resources.WebConfigRootKeyDebug, "False");
            Response.Redirect(Request.Url.AbsolutePath + "?" + query);
        }

        /// <summary>
        /// Highlights the source button that matches the current IsLocal result;
        /// ButtonSetAzureJobs_Load applies the inverse to the other button.
        /// </summary>
        protected void ButtonSetLocalJobs_Load(object sender, EventArgs e)
        {
            Button ButtonSetLocalJobs = (Button)sender;
            if (IsLocal())
            {
                ButtonSetLocalJobs.CssClass = Resources.ClassLinkButtonSelected;
            }
            else
            {
                ButtonSetLocalJobs.CssClass = Resources.ClassLinkButtonNotSelected;
            }
        }

        protected void ButtonSetAzureJobs_Load(object sender, EventArgs e)
        {
            Button ButtonSetLocalJobs = (Button)sender;
            if (!IsLocal())
            {
                ButtonSetLocalJobs.CssClass = Resources.ClassLinkButtonSelected;
            }
            else
            {
                ButtonSetLocalJobs.CssClass = Resources.ClassLinkButtonNotSelected;
            }
        }

        /// <summary>
        /// Only the exact string "True" selects the local source. "False", a missing key or any
        /// other value gives false, and the comparison is case-sensitive, so "true" does too. The
        /// remote source is therefore the default.
        /// </summary>
        public Boolean IsLocal()
        {
            Boolean IsLocal = false;
            if (Request.QueryString[Resources.WebConfigRootKeyDebug] == "True")
            {
                IsLocal = true;
            }
            if (Request.QueryString[Resources.WebConfigRootKeyDebug] == "False")
            {
                IsLocal = false;
            }

            return IsLocal;
        }

        /// <summary>
        /// Drops both caches and redirects to the same raw URL. The redirect's GET carries no
        /// ViewState, so the list is fetched again and a new page token is issued.
        /// </summary>
        protected void RefreshLinkButton_Click(object sender, EventArgs e)
        {
            this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsAzure] = null;
            this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsLocal] = null;
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Opens the priority popup for a waiting job. The CommandName holds the job id as a GUID
        /// string, and the job is looked up in the list already bound to the grid rather than
        /// re-read from the source.
        /// </summary>
        protected void RaiseProrityButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton oLinkButton = (LinkButton)sender;

                if (!String.IsNullOrEmpty(oLinkButton.CommandName))
                {
                    if (this.GridJobs.DataSource != null)
                    {
                        // DataSource is set at this point only when Page_Load rebound from the
                        // ViewState cache or ran RetriveGridLocal, because the remote async load
                        // runs later in the request.
                        List<OfferteTestataBLL.JobSerializable> JobList = (List<OfferteTestataBLL.JobSerializable>)this.GridJobs.DataSource;
                        if (JobList != null)
                        {
                            // Guid.Parse runs inside the predicate, so a CommandName that is not a
                            // GUID throws FormatException as soon as the list has a row.
                            // FirstOrDefault returns null when no id matches.
                            OfferteTestataBLL.JobSerializable ToFind = JobList.Where(job => job.Id == Guid.Parse(oLinkButton.CommandName)).FirstOrDefault();
                            if (ToFind != null)
                            {
                                if (ToFind.JobStatus == velsaVex.Enums.JobStatus.Wait)
                                {
                                    if (ToFind.Priority != null)
                                    {
                                        // Priorities 5 through 15 map onto combobox indexes 0
                                        // through 10; for example, priority 7 selects index 2.
                                        // Jobs outside that range do not open the popup.
                                        if (ToFind.Priority > 4 && ToFind.Priority < 16)
                                        {
                                            ComboboxPriorita.SelectedIndex = (ToFind.Priority ?? 10) - 5;

                                            // The id is stored in the hidden field so
                                            // ButtonOK_ClickInternal knows which job to update on
                                            // the next postback.
                                            IdEditedObject.Value = oLinkButton.CommandName;
                                            AddEditWindow.ShowOnPageLoad = true;
                                        }
                                    }
                                }
                            }
                        }//if (JobList != null)
                    }//if (this.GridJobs.DataSource != null)
                }//if (!String.IsNullOrEmpty(oLinkButton.CommandName))
            }//if (sender is LinkButton)
        }

        /// <summary>
        /// Reads the DIM account preference, stored as "user;password", checks it with
        /// LicenseUserController.ValidateUser and returns the user part. Example: "u1;p1" validates
        /// u1 with p1 and returns "u1". A missing preference, a value without ';' or a failed
        /// validation registers the same warning alert and returns null.
        /// </summary>
        public async Task<String> RetrieveDIMUserName()
        {
            PreferenzeUtenteController oPreferenzeUtenteController = new PreferenzeUtenteController();
            LicenseUserController oLicenseUserController = new LicenseUserController();

            PreferenzeUtente oPreferenza = oPreferenzeUtenteController.GetPreferenzaByChiave(Resources.KeyPreferenzaDIMAccount);
            if (oPreferenza != null && !String.IsNullOrEmpty(oPreferenza.Valore) && oPreferenza.Valore.Contains(';'))
            {
                // Only the first two ';'-separated parts are used; a value such as "u1;" passes an
                // empty password.
                TipoUser? UserType = await oLicenseUserController.ValidateUser(oPreferenza.Valore.Split(';')[0], oPreferenza.Valore.Split(';')[1]);
                if (!UserType.HasValue)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.WarningSetDIMAccount + Resources.AlertScriptSecondPart, true);
                    return null;
                }

                return oPreferenza.Valore.Split(';')[0];
            }

            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.WarningSetDIMAccount + Resources.AlertScriptSecondPart, true);
            return null;
        }

        /// <summary>
        /// Returns LogName only when the Session entry is a LoginUser with a non-empty LogName.
        /// Every other case gives null, which makes RetrieveJobControllerLocal return null.
        /// </summary>
        public String RetrieveCurrentSessionUserName()
        {
            if (Session[Resources.KeyCurrentSessionUser] != null)
            {
                if (Session[Resources.KeyCurrentSessionUser] is LoginUser)
                {
                    LoginUser User = (LoginUser)Session[Resources.KeyCurrentSessionUser];
                    if (!String.IsNullOrEmpty(User.LogName))
                        return User.LogName;
                }
            }

            return null;
        }

        /// <summary>
        /// Async counterpart of RetriveGridLocal for the remote source: builds the job client,
        /// fetches the filtered list, caches it and binds the grid. It runs after PreRender but
        /// before ViewState is saved, so the cached list is still written into the rendered page.
        /// </summary>
        private async Task ReadDataAzure()
        {
            String CurrentUser = await RetrieveDIMUserName();
            BLL.OfferteTestataBLL oBLL = new BLL.OfferteTestataBLL();

            JobClient JobService = await RetrieveJobClientAzure();
            List<OfferteTestataBLL.JobSerializable> NewJobList = await oBLL.RetrieveJobsToReturnAzure(JobService, GetTerminatedJobsCombobox());

            if (NewJobList != null)
            {
                this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsAzure] = NewJobList;
                this.GridJobs.DataSource = NewJobList;
                this.GridJobs.DataBind();
            }

        }

        /// <summary>
        /// Resets the popup fields and both caches, then redirects to the same URL. Passing false
        /// means the request is not ended, so the rest of the page cycle still runs, while the
        /// browser follows the redirect with a fresh GET that reloads the list.
        /// </summary>
        public void ClearValues()
        {
            AddEditWindow.ShowOnPageLoad = false;
            IdEditedObject.Value = null;
            ComboboxPriorita.SelectedIndex = 0;

            this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsAzure] = null;
            this.ViewState[Resources.KeyViewStateQuoteBackgroundJobsLocal] = null;
            Response.Redirect(Request.RawUrl, false);
        }

        /// <summary>
        /// The update needs awaited service calls, so this handler only registers
        /// ButtonOK_ClickInternal as an async page task, and the work happens after PreRender.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            RegisterAsyncTask(new PageAsyncTask(ButtonOK_ClickInternal));
        }

        /// <summary>
        /// Saves a new priority for the job whose id sits in IdEditedObject. The job is re-read
        /// from the active source rather than taken from the grid. The write happens only while the
        /// job is still waiting, has a priority and the selection differs. Every path ends in
        /// ClearValues and sets ButtonOkClicked.
        /// </summary>
        public async Task ButtonOK_ClickInternal()
        {
            Job TestataToSave = null;
            Guid IdToEdit = Guid.Empty;

            if (IdEditedObject.Value != null)
            {
                // An empty or malformed id is swallowed and leaves Guid.Empty, which skips the
                // lookup and falls through to ClearValues.
                try
                {
                    IdToEdit = Guid.Parse(IdEditedObject.Value);
                }
                catch {  }
            }

            if (IdToEdit != Guid.Empty)
            {
                if (IsLocal())
                    TestataToSave = RetrieveCurrentJobLocal(IdToEdit);
                else
                    TestataToSave = await RetrieveCurrentJobAzure(IdToEdit);
            }

            // A null job, from a failed lookup or from having no source, skips the update but
            // still reloads the page.
            if (TestataToSave != null)
            {
                if (TestataToSave.JobStatus == velsaVex.Enums.JobStatus.Wait)
                {
                    if (TestataToSave.Priority != null)
                    {
                        // Index and priority are offset by five, the reverse of
                        // RaiseProrityButton_Click: index 3 stores priority 8. Choosing the job's
                        // current priority writes nothing.
                        if ((ComboboxPriorita.SelectedIndex + 5) != TestataToSave.Priority)
                        {
                            TestataToSave.Priority = ComboboxPriorita.SelectedIndex + 5;
                            if (IsLocal())
                            {
                                JobController oAziendaController = RetrieveJobControllerLocal();
                                if (oAziendaController != null)
                                {
                                    try
                                    {
                                        // Only an exception from PutJob raises the alert here.
                                        var rs = oAziendaController.PutJob(TestataToSave.Id, TestataToSave);
                                    }
                                    catch
                                    {
                                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
                                    }
                                }
                                else
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
                                }

                            }
                            else
                            {
                                // The remote client is built again for the write; a null client
                                // means no write and an error alert.
                                JobClient oClientService = await RetrieveJobClientAzure();

                                if (oClientService != null)
                                {
                                    var rs = await oClientService.PutElement(TestataToSave.Id, TestataToSave);
                                }
                                else
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
                                }
                            }
                        }
                    }//if (TestataToSave.Priority != null)

                    ClearValues();
                    ButtonOkClicked = true;

                }//if(TestataToSave.JobStatus == velsaVex.Enums.JobStatus.Wait)
                else
                {
                    ClearValues();
                    ButtonOkClicked = true;
                }
            }//if(TestataToSave != null)
            else
            {
                ClearValues();
                ButtonOkClicked = true;
            }
        }

        /// <summary>
        /// Closes the popup and clears its fields without redirecting, so the cached list and the
        /// grid stay as they are.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e)
        {
            this.AddEditWindow.ShowOnPageLoad = false;
            this.IdEditedObject.Value = null;
            ComboboxPriorita.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns null when no job client can be built; otherwise returns whatever RetrieveJobById
        /// gives for the id.
        /// </summary>
        public async Task<velsaVex.Models.Job> RetrieveCurrentJobAzure(Guid JobId)
        {
            JobClient JobService = await RetrieveJobClientAzure();
            if (JobService != null)
            {
                Job CurrentTestata = await JobService.RetrieveJobById(JobId);

                return CurrentTestata;
            }
            return null;
        }

        /// <summary>
        /// Returns null when there is no session user to build the controller from.
        /// </summary>
        public Job RetrieveCurrentJobLocal(Guid JobId)
        {
            JobController oAziendaController = RetrieveJobControllerLocal();
            if (oAziendaController != null)
                return oAziendaController.RetrieveJobById(JobId);
            return null;
        }

        /// <summary>
        /// Builds the remote job client from the DIM user name and the group password held by
        /// IQuoteContext; if either is empty, null is returned. The dictionary passes the user
        /// under the SQLite database key, the password run through TabellaBase.Decrypt under the
        /// group-password header key, and a null HTTP message handler.
        /// </summary>
        public async Task<JobClient> RetrieveJobClientAzure()
        {
            IQuoteContext oIQuoteContext = new IQuoteContext(false, 300);

            String DIMUserName = await RetrieveDIMUserName();
            if (!String.IsNullOrEmpty(DIMUserName))
            {
                if (!String.IsNullOrEmpty(oIQuoteContext.GroupPassword))
                {
                    try
                    {
                        Dictionary<String, String> dict = new Dictionary<string, String>();
                        dict.Add(Resources.KeySessionLoginSQLiteDatabase, DIMUserName);
                        dict.Add(Resources.DBKeyHeaderGroupPassword, TabellaBase.Decrypt(oIQuoteContext.GroupPassword));
                        dict.Add(Resources.KeyHttpMessageHandler, null);

                        return new JobClient(Resources.JobServiceUrl, dict);
                    }
                    catch
                    {
                        return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A controller is built on each call for the session user name; without a user there is no
        /// local source and null comes back.
        /// </summary>
        public velsaVex.Controllers.JobController RetrieveJobControllerLocal()
        {
            String CurrentUser = RetrieveCurrentSessionUserName();
            if (String.IsNullOrEmpty(CurrentUser))
            {
                return null;
            }

            return new velsaVex.Controllers.JobController(null, CurrentUser);
        }

        /// <summary>
        /// Returns null for null or non-DateTime values. For the six listed cultures it formats
        /// with that culture's DateTimeFormat, which by default gives the general short-date plus
        /// long-time form. Any other culture falls back to ToString, which also formats with the
        /// current culture.
        /// </summary>
        public String FormatDateTime(System.Object DateTime)
        {
            if (DateTime == null)
                return null;

            if (DateTime != null)
            {
                if (!(DateTime is System.DateTime))
                    return null;
            }

            if (Thread.CurrentThread != null)
            {
                if (Thread.CurrentThread.CurrentCulture != null)
                {
                    if (!String.IsNullOrEmpty(Thread.CurrentThread.CurrentCulture.Name))
                    {
                        System.Globalization.CultureInfo cultureInfo = null;

                        try
                        {
                            // GetCultureInfo returns a cached read-only culture built without user
                            // overrides, so customised settings on the thread's culture do not
                            // affect the listed cultures.
                            cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(Thread.CurrentThread.CurrentCulture.Name);
                        }
                        catch { }

                        if (cultureInfo != null)
                        {
                            if (cultureInfo.Name == "it-IT" || cultureInfo.Name == "de-DE" || cultureInfo.Name == "en-US" || cultureInfo.Name == "fr-FR" || cultureInfo.Name == "pt-PT" || cultureInfo.Name == "es-ES")
                            {
                                DateTime oData = (DateTime)DateTime;

                                return oData.ToString(cultureInfo.DateTimeFormat);
                            }
                        }

                    }
                }
            }

            return DateTime.ToString();
        }

        /// <summary>
        /// Only a boxed double passes through; any other type, such as an int or a float, gives 0.
        /// </summary>
        public double ProgressBarValue(System.Object value)
        {
            if (value == null)
                return 0;

            if (value is double)
                return (double)value;

            return 0;
        }

        /// <summary>
        /// The progress bar shows for running and finished jobs, and stays hidden for waiting jobs
        /// and for any value that is not a JobStatus.
        /// </summary>
        public Boolean IsProgressBarVisible(System.Object Status)
        {
            if (Status == null)
                return false;

            if (Status is velsaVex.Enums.JobStatus)
            {
                velsaVex.Enums.JobStatus value = ((velsaVex.Enums.JobStatus)Status);
                if (value == velsaVex.Enums.JobStatus.Wait)
                    return false;

                if (value == velsaVex.Enums.JobStatus.InProgress)
                    return true;

                if (value == velsaVex.Enums.JobStatus.Terminate)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Maps a status and return code to a resource string. For finished jobs, code 1 reads as
        /// warnings and 2 as error. Code 0, null, a non-int code such as a boxed long, or any other
        /// number reads as plain terminated. A value that is not a JobStatus, or a status without a
        /// branch, gives null.
        /// </summary>
        public String LocalizeJobStatus(System.Object Status, System.Object ReturnCode)
        {
            if (Status == null)
                return null;

            if (Status is velsaVex.Enums.JobStatus)
            {
                velsaVex.Enums.JobStatus value = ((velsaVex.Enums.JobStatus)Status);
                if (value == velsaVex.Enums.JobStatus.Wait)
                    return Resources.velsaVexResource.Waiting;

                if (value == velsaVex.Enums.JobStatus.InProgress)
                    return Resources.velsaVexResource.InProgress;

                if (value == velsaVex.Enums.JobStatus.Terminate)
                {
                    int? IntReturnCode = null;
                    if (ReturnCode != null)
                    {
                        if (ReturnCode is int)
                            IntReturnCode = (int)ReturnCode;
                    }

                    if (IntReturnCode == null)
                        return Resources.velsaVexResource.Terminated;

                    if (IntReturnCode == 0)
                        return Resources.velsaVexResource.Terminated;
                    if (IntReturnCode == 1)
                        return Resources.velsaVexResource.TerminatedWithWarnings;
                    if (IntReturnCode == 2)
                        return Resources.velsaVexResource.TerminatedWithError;

                    return Resources.velsaVexResource.Terminated;
                }
            }

            return null;
        }

        /// <summary>
        /// Colour counterpart of LocalizeJobStatus with the same return-code rules: waiting is
        /// black, running green and finished blue, with orange for code 1 and red for code 2. Null,
        /// or a value that is not a JobStatus, is black.
        /// </summary>
        public System.Drawing.Color StatusColor(System.Object Status, System.Object ReturnCode)
        {
            if (Status == null)
                return System.Drawing.Color.Black;

            if (Status is velsaVex.Enums.JobStatus)
            {
                velsaVex.Enums.JobStatus value = ((velsaVex.Enums.JobStatus)Status);

                if (value == velsaVex.Enums.JobStatus.Wait)
                    return System.Drawing.Color.Black;

                if (value == velsaVex.Enums.JobStatus.InProgress)
                    return System.Drawing.Color.Green;

                if (value == velsaVex.Enums.JobStatus.Terminate)
                {
                    int? IntReturnCode = null;
                    if (ReturnCode != null)
                    {
                        if (ReturnCode is int)
                            IntReturnCode = (int)ReturnCode;
                    }

                    if (IntReturnCode == null)
                        return System.Drawing.Color.Blue;

                    if (IntReturnCode == 0)
                        return System.Drawing.Color.Blue;
                    if (IntReturnCode == 1)
                        return System.Drawing.Color.Orange;
                    if (IntReturnCode == 2)
                        return System.Drawing.Color.Red;

                    return System.Drawing.Color.Blue;
                }
            }

            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Checks that the CommandName is a GUID and schedules the delete as an async page task. A
        /// missing or malformed id ends silently, without an alert. The lambda captures the parsed
        /// id, so the task deletes the job from this click.
        /// </summary>
        protected void DeleteInWaitingJob_Click(object sender, EventArgs e)
        {
            if (!(sender is LinkButton))
                return;

            LinkButton oLinkButton = (LinkButton)sender;
            if (String.IsNullOrEmpty(oLinkButton.CommandName))
                return;

            Guid CurrentJobId = Guid.Empty;
            try { CurrentJobId = Guid.Parse(oLinkButton.CommandName); }
            catch { }

            if (CurrentJobId != Guid.Empty)
            {
                RegisterAsyncTask(new PageAsyncTask(() => DeleteInWaitingJob_ClickInternal(CurrentJobId)));
            }
        }


        /// <summary>
        /// Re-reads the job from the active source and deletes it only while it is still waiting,
        /// so a job that started after the page was rendered is left alone. Failures register an
        /// error alert, and every path then calls ClearValues to reload the list.
        /// </summary>
        public async Task DeleteInWaitingJob_ClickInternal(Guid CurrentJobId)
        {
            Job Job = null;
            if (CurrentJobId != Guid.Empty)
            {
                if (IsLocal())
                    Job = RetrieveCurrentJobLocal(CurrentJobId);
                else
                    Job = await RetrieveCurrentJobAzure(CurrentJobId);
            }

            if (Job != null)
            {
                if (Job.JobStatus == velsaVex.Enums.JobStatus.Wait)
                {
                    if (IsLocal())
                    {
                        JobController oAziendaController = RetrieveJobControllerLocal();
                        if (oAziendaController != null)
                        {
                            try
                            {
                                // A false return from DeleteJobInternal and an exception both
                                // produce the same alert.
                                if(!oAziendaController.DeleteJobInternal(Job.Id))
                                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);

                            }
                            catch
                            {
                                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
                            }
                        }
                        else
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
                        }

                    }
                    else
                    {
                        JobClient oClientService = await RetrieveJobClientAzure();

                        if (oClientService != null)
                        {
                            Boolean rs = await oClientService.DeleteJobInternal(Job.Id);
                            if (rs == false)
                            {
                                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
                            }
                        }
                        else
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
                        }
                    }

                    ClearValues();
                }//if (Job.JobStatus == velsaVex.Enums.JobStatus.Wait)
                else
                {
                    ClearValues();
                }
            }//if (Job != null)
            else
            {
                ClearValues();
            }
        }

        /// <summary>
        /// Translates the Session filter string into the BLL enum. Null, or a string that matches
        /// none of the three values, yields LastDay, the same default Page_Init sets.
        /// </summary>
        public OfferteTestataBLL.TerminatedJobs GetTerminatedJobsCombobox()
        {
            if (Session[Resources.DBKeySessionTerminatedJobsCombobox] == null)
                return OfferteTestataBLL.TerminatedJobs.LastDay;
            else
            {
                if (Session[Resources.DBKeySessionTerminatedJobsCombobox].ToString() == SessionTerminatedJobs.LastDay)
                    return OfferteTestataBLL.TerminatedJobs.LastDay;

                if (Session[Resources.DBKeySessionTerminatedJobsCombobox].ToString() == SessionTerminatedJobs.Last10Days)
                    return OfferteTestataBLL.TerminatedJobs.Last10Days;

                if (Session[Resources.DBKeySessionTerminatedJobsCombobox].ToString() == SessionTerminatedJobs.All)
                    return OfferteTestataBLL.TerminatedJobs.All;
            }

            return OfferteTestataBLL.TerminatedJobs.LastDay;
        }

        /// <summary>
        /// Shows the stored filter in the combobox: index 0 for last day, 1 for last ten days, 2
        /// for all. A stored string that matches none leaves the index unchanged.
        /// </summary>
        protected void ComboboxShowTerminatedJobs_Load(object sender, EventArgs e)
        {
            if (sender == null)
                return;

            if (sender != null)
            {
                if (!(sender is ASPxComboBox))
                    return;
            }

            ASPxComboBox ComboboxShowTerminatedJobs = (ASPxComboBox)sender;

            if (Session[Resources.DBKeySessionTerminatedJobsCombobox] == null)
                ComboboxShowTerminatedJobs.SelectedIndex = 0;
            else
            {
                if (Session[Resources.DBKeySessionTerminatedJobsCombobox].ToString() == SessionTerminatedJobs.LastDay)
                    ComboboxShowTerminatedJobs.SelectedIndex = 0;

                if (Session[Resources.DBKeySessionTerminatedJobsCombobox].ToString() == SessionTerminatedJobs.Last10Days)
                    ComboboxShowTerminatedJobs.SelectedIndex = 1;

                if (Session[Resources.DBKeySessionTerminatedJobsCombobox].ToString() == SessionTerminatedJobs.All)
                    ComboboxShowTerminatedJobs.SelectedIndex = 2;
            }
        }

        /// <summary>
        /// Same validation and scheduling as DeleteInWaitingJob_Click, here for downloading a
        /// finished job's log.
        /// </summary>
        protected void TerminatedJobLogFile_Click(object sender, EventArgs e)
        {
            if (!(sender is LinkButton))
                return;

            LinkButton oLinkButton = (LinkButton)sender;
            if (String.IsNullOrEmpty(oLinkButton.CommandName))
                return;

            Guid CurrentJobId = Guid.Empty;
            try { CurrentJobId = Guid.Parse(oLinkButton.CommandName); }
            catch { }

            if (CurrentJobId != Guid.Empty)
            {
                RegisterAsyncTask(new PageAsyncTask(() => TerminatedJobLogFile_ClickInternal(CurrentJobId)));
            }
        }

        /// <summary>
        /// Serves the log of a finished job as a text download. Locally the log is a file under
        /// IQuoteContext.LibPath named from the job id; remotely its content comes from
        /// GenericClient.GetJobLogContent. A job that is missing or not finished, a missing file or
        /// empty content gives an error alert instead.
        /// </summary>
        public async Task TerminatedJobLogFile_ClickInternal(Guid CurrentJobId)
        {
            Job Job = null;
            if (CurrentJobId != Guid.Empty)
            {
                if (IsLocal())
                    Job = RetrieveCurrentJobLocal(CurrentJobId);
                else
                    Job = await RetrieveCurrentJobAzure(CurrentJobId);
            }

            if (Job != null)
            {
                if (Job.JobStatus == velsaVex.Enums.JobStatus.Terminate)
                {
                    if (IsLocal())
                    {
                        //Cerco il file locale

                        String JobFileName = String.Format(Resources.LocalCompileErrorFileFormat, IQuoteContext.LibPath, Job.Id);
                        if (File.Exists(JobFileName))
                        {
                            try
                            {
                                String Content = File.ReadAllText(JobFileName);
                                // The download name is built from the execution date and the
                                // localized status, then three resource-defined replacements are
                                // applied to the result.
                                String fileName = String.Format(Resources.LocalCompileErrorFileName, Job.ExecutionDate, LocalizeJobStatus(Job.JobStatus, Job.ReturnCode)).Replace(Resources.LocalCompileErrorFileExtended, Resources.LocalCompileErrorFileExtendedReplaced).Replace(Resources.LocalCompileErrorFileNameToReplace, Resources.LocalCompileErrorFileExtendedReplaced).Replace(Resources.LocalCompileErrorFileText, Resources.LocalCompileErrorFileTextReplaced);
                                CreateLogFileToDownload(fileName, Content);
                            }
                            catch
                            {
                                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
                            }
                        }
                        else
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);

                        }
                    }
                    else
                    {
                        //Azure
                        IQuoteContext context = new IQuoteContext(false, 300);
                        GenericClient oGenericClient = new GenericClient(context.GroupUser, context.GroupPassword);

                        // Built the same way as the local download name, before the log content is
                        // fetched.
                        String fileName = String.Format(Resources.LocalCompileErrorFileName, Job.ExecutionDate, LocalizeJobStatus(Job.JobStatus, Job.ReturnCode)).Replace(Resources.LocalCompileErrorFileExtended, Resources.LocalCompileErrorFileExtendedReplaced).Replace(Resources.LocalCompileErrorFileNameToReplace, Resources.LocalCompileErrorFileExtendedReplaced).Replace(Resources.LocalCompileErrorFileText, Resources.LocalCompileErrorFileTextReplaced);
                        String FileContent = await oGenericClient.GetJobLogContent(CurrentJobId.ToString());

                        // A null or empty response counts as having no log.
                        if (!String.IsNullOrEmpty(FileContent))
                        {
                            CreateLogFileToDownload(fileName, FileContent);
                        }
                        else
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
                        }
                    }
                }
                else
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
                }

            }//if (Job != null)
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
            }
        }

        /// <summary>
        /// Replaces the page output with the given text as an attachment. Response.Clear drops
        /// anything buffered so far, WriteLine appends a line break after the content, and closing
        /// the writer also closes Response.OutputStream. CompleteRequest then makes ASP.NET skip
        /// the remaining pipeline events once the current handler returns.
        /// </summary>
        public void CreateLogFileToDownload(string FileName, string content)
        {
            try
            {
                Response.Clear();
                Response.AddHeader("content-disposition", "attachment;filename=" + FileName);
                Response.AddHeader("Content-Type", "application/text");

                StreamWriter sw = new StreamWriter(Response.OutputStream);
                sw.WriteLine(content);
                sw.Flush();
                sw.Close();

                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            catch
            {
                // Any failure while writing the file falls back to registering the generic error
                // alert.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, Resources.AlertScriptFirstPart + Resources.velsaVexResource.Error + Resources.AlertScriptSecondPart, true);
            }
        }
    }
}
