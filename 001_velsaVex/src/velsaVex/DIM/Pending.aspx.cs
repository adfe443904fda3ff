/*
 * Serves the page where a brand manager handles pending brand-access requests. Accepting a request
 * grants a chosen set of price lists to the requester's workgroup. The page can also reject a
 * request, forward it to another manager, or show the requester's registry data. Request, brand
 * and manager ids travel between postbacks in hidden fields, while the editable price-list rows
 * and their Grant flags live in Session under keys suffixed with a per-popup GUID kept in the
 * SessionGuid field. ConfermaButton_Click, or a deep link handled by CheckQueryStrings, fills that
 * session list and opens the popup, GridListini_CustomCallback flips Grant flags in it, and
 * ButtonOK_Click turns the granted rows into workgroup links, log entries, a request state change
 * and a mail. Page_Load rebinds the price-list grid from Session and rotates a token in ViewState
 * and Session to detect re-posted forms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Http;
using DevExpress.Web;
using velsaVex.Administration;
using velsaVex.BLL;
using velsaVex.Models;
using velsaVex.Enums;
using velsaVex.Controllers;
using static velsaVex.BLL.OfferteTestataBLL;

namespace velsaVex.DIM
{
    /// <summary>
    /// Code-behind for the pending-requests page. ASP.NET creates a new instance for each request,
    /// so anything that must survive a postback is kept in the hidden fields, ViewState or Session
    /// rather than in instance fields.
    /// </summary>
    public class Pending : BaseClass
    {
        /// <summary>
        /// Set by Page_Load when the posted ViewState token no longer matches the one in Session.
        /// Only OkManager_Click checks it, and it does nothing when the flag is true.
        /// </summary>
        public bool IsPageRefresh = false;

        protected DevExpress.Web.ASPxGridView GridPendingRequests;
        /// <summary>
        /// Id of the request being accepted. ButtonOK_Click acts only while this holds a value, and
        /// ClearValues empties it.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject;
        /// <summary>
        /// Brand id of the request being accepted. ListsDataSource_Selecting passes it as
        /// auxBrandId, so it must be set before ListsDataSource.Select is called.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject2;
        /// <summary>
        /// Suffix for the per-popup Session keys "ListGridData" and "AllPriceListsSelected". A
        /// fresh GUID is generated each time the accept popup opens, so an earlier popup's entries
        /// are never reused.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField SessionGuid;
        protected DevExpress.Web.ASPxPopupControl AddEditWindow;
        protected System.Web.UI.WebControls.Label LabelBrandName;
        protected DevExpress.Web.ASPxButton BtnFilter;
        protected DevExpress.Web.ASPxGridView GridListini;
        protected System.Web.UI.WebControls.Button ButtonOK;
        protected System.Web.UI.WebControls.Button Cancel;
        /// <summary>
        /// Id of the request being forwarded. OkManager_Click reads it.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject3;
        /// <summary>
        /// Brand id of the request being forwarded, passed to ManagersDataSource as auxBrandId.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject4;
        protected DevExpress.Web.ASPxPopupControl PopupInoltaWindow;
        protected DevExpress.Web.ASPxComboBox ComboboxManager;
        protected System.Web.UI.WebControls.Button OkManager;
        protected System.Web.UI.WebControls.Button CancelManager;
        /// <summary>
        /// Marker for a deep link that has already been handled. CheckQueryStrings fills it, and
        /// Page_Load calls CheckQueryStrings only while it is empty. ClearValues never resets it,
        /// so later postbacks of the same page do not repeat the query-string handling.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject5;
        /// <summary>
        /// Id of the request's current manager, passed to ManagersDataSource as auxManagerId.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject6;
        protected DevExpress.Web.ASPxPopupControl PopupAnagraficaWindow;
        protected System.Web.UI.WebControls.Label TextAnaClienteRagioneSociale;
        protected System.Web.UI.WebControls.Label TextWebSite;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoNominativo;
        protected System.Web.UI.WebControls.Label TextAnaClienteEmail;
        protected System.Web.UI.WebControls.Label AnaClienteIndirizzoIndirizzo;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoCap;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoLocalita;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoProvincia;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoSigla;
        protected System.Web.UI.WebControls.Label TextAnaClienteIndirizzoNazione;
        protected System.Web.UI.WebControls.Label TextAnaClienteTelefono;
        protected System.Web.UI.WebControls.Label TextAnaClienteTelefax;
        protected System.Web.UI.WebControls.Button AnagraficaOk;
        protected System.Web.UI.WebControls.ObjectDataSource RequestsDataSource;
        protected System.Web.UI.WebControls.ObjectDataSource ListsDataSource;
        protected System.Web.UI.WebControls.ObjectDataSource ManagersDataSource;

        protected void Page_Init(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Forwards the counter refresh to the master page, but only when that master is the DIM
        /// MasterPage. With any other master, or with none, nothing happens.
        /// </summary>
        public void LoadRequestsCounters()
        {
            if (Master != null)
            {
                if (Master is velsaVex.DIM.MasterPage)
                {
                    ((velsaVex.DIM.MasterPage)Master).LoadRequestsCounters();
                }
            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {            
            // ASP.NET posts __CALLBACKID during a callback, carrying the id of the control that
            // raised it. The value is null on normal postbacks.
            string vgProgress = this.Page.Request.Params.Get("__CALLBACKID");
           
            

            // Rebinding from the session list makes the grid show the Grant flags as edited so
            // far, rather than fresh rows from ListsDataSource.
            if (Session["ListGridData" + SessionGuid.Value] is List<ListinoWithGrantRevoke>)
            {
                // Binding is skipped during the grid's own callbacks, because
                // GridListini_CustomCallback binds there after changing the list. It is also
                // skipped during a callback that carries no callback id.
                if (!IsCallback || (IsCallback && (vgProgress != null) && !vgProgress.Contains("GridListini")))
                {
                    List<ListinoWithGrantRevoke> vgPriceListList = (List<ListinoWithGrantRevoke>)Session["ListGridData" + SessionGuid.Value];
                    GridListini.DataSource = vgPriceListList;
                    GridListini.DataBind();
                }

            }


            if (!IsPostBack)
            { 

                // The first GET stores the same token in ViewState and Session. Each postback then
                // compares the two.
                ViewState["FormRefreshGuid"] = Guid.NewGuid().ToString();
                Session["FormRefreshGuid"] = ViewState["FormRefreshGuid"].ToString();
            }
            else
            {
                try
                {
                    if (ViewState["FormRefreshGuid"] != null)
                    {
                        if (Session["FormRefreshGuid"] != null)
                        {
                            // Worked case: the page renders with token A and is posted, the tokens
                            // match, and both rotate to B. If the browser later resends the form
                            // that still carries A, ViewState A differs from Session B and the
                            // post is flagged as a refresh.
                            if (ViewState["FormRefreshGuid"].ToString() != Session["FormRefreshGuid"].ToString())
                            {
                                IsPageRefresh = true;
                            }
                        }
                    }
                    // The token is rotated on every postback, so the check above covers exactly
                    // one step behind.
                    Session["FormRefreshGuid"] = Guid.NewGuid().ToString();
                    ViewState["FormRefreshGuid"] = Session["FormRefreshGuid"].ToString();
                }
                catch
                {
                    // Any failure while comparing or rotating the tokens is treated as a refresh.
                    // The handlers that check the flag then skip their work.
                    IsPageRefresh = true;
                }
            }

            // Pressing Enter anywhere on the form submits ButtonOK, which is the accept action.
            Form.DefaultButton = this.ButtonOK.UniqueID;


            // A visitor who is not logged in but arrives with the full deep-link query is sent to
            // the login page. The same SessionGuid, RequestId and ShowDetail values are carried
            // over. If any of the three is missing, no redirect happens here.
            if (Session["LoggedUser"] == null)
            {
                if (Request.QueryString["SessionGuid"] != null)
                {
                    if (Request.QueryString["RequestId"] != null)
                    {
                        if (Request.QueryString["ShowDetail"] != null)
                        {
                            // The format string is built from the Login page name followed by the
                            // three query placeholders. The final URL is then prefixed with the
                            // DefaultWebRootPath setting and the DefaultPath name.
                            string vgRedirect = string.Format(velsaVex.Enums.ApplicationPages.Login.ToString() + "?SessionGuid={0}&RequestId={1}&ShowDetail={2}", 
                                Request.QueryString["SessionGuid"], Request.QueryString["RequestId"], Request.QueryString["ShowDetail"]);
                            Response.Redirect(ConfigurationManager.AppSettings["DefaultWebRootPath"] + Enums.ApplicationPages.DefaultPath.ToString() + vgRedirect);
                        }
                    }
                }
            }

            // The empty check makes the deep link run once per page instance. CheckQueryStrings
            // fills IdEditedObject5 as its first step.
            if (IdEditedObject5.Value == "")
            {
                CheckQueryStrings();
            }            
        }

        /// <summary>
        /// Handles a deep link to one request. ShowDetail=true opens the accept popup for that
        /// request, and ShowDetail=false rejects it straight away. Any malformed id, any request
        /// not owned by the logged-in manager, or a request that is no longer pending ends in a
        /// redirect to the login page.
        /// </summary>
        public void CheckQueryStrings()
        {
            if (!string.IsNullOrEmpty(this.Request.QueryString["RequestId"]))
            {
                if (!string.IsNullOrEmpty(this.Request.QueryString["SessionGuid"]))
                {
                    // Only the exact lowercase strings "true" and "false" are accepted. Because of
                    // that, the bool.Parse below cannot throw. "True" or "1" skips the whole deep
                    // link.
                    if (this.Request.QueryString["ShowDetail"] == "false" || this.Request.QueryString["ShowDetail"] == "true")
                    {
                        // The page is marked as handled before any check runs, so a failing deep
                        // link is not retried on the next postback.
                        IdEditedObject5.Value = Guid.NewGuid().ToString();


                        Guid vgSession = Guid.Empty;
                        Guid vgRequestId = Guid.Empty;
                        bool vgRedirect = bool.Parse(Request.QueryString["ShowDetail"]);

                        // The Guid constructor throws on a null or badly formatted string. Either
                        // case sends the user to the login page, and the redirect ends the
                        // response there.
                        try
                        {
                            vgSession = new Guid(this.Request.QueryString["SessionGuid"]);
                            vgRequestId = new Guid(this.Request.QueryString["RequestId"]);
                        }
                        catch
                        {
                            Response.Redirect(ConfigurationManager.AppSettings["DefaultWebRootPath"] + Enums.ApplicationPages.DefaultPath.ToString() + velsaVex.Enums.ApplicationPages.Login.ToString());

                        }
                        // A well-formed but all-zero GUID is treated the same way as a malformed
                        // one.
                        if(vgSession == Guid.Empty || vgRequestId == Guid.Empty)
                        {
                            Response.Redirect(ConfigurationManager.AppSettings["DefaultWebRootPath"] + Enums.ApplicationPages.DefaultPath.ToString() + velsaVex.Enums.ApplicationPages.Login.ToString());
                        }
                        // The popup is flagged to open before the request is checked. Every
                        // failing check below redirects, and that discards this page output.
                        AddEditWindow.ShowOnPageLoad = true;
                        if (RequestsDataSource != null)
                        {
                            velsaVex.Controllers.RichiestaBrandController vgRequestController = new Controllers.RichiestaBrandController();

                            velsaVex.Models.RichiestaBrand vgRequest = vgRequestController.GetRequestById(vgRequestId);
                            if(vgRequest != null && vgRequest.RifBrand != null)
                            {
                                if (Session["LoggedUser"] != null)
                                {
                                    // On this path only the request's own manager may act. Manager
                                    // types that pass elsewhere on this page do not pass here.
                                    if (((velsaVex.Models.LoginUser)Session["LoggedUser"]).Id != vgRequest.RifManager.Id)
                                    {
                                        Response.Redirect(ConfigurationManager.AppSettings["DefaultWebRootPath"] + Enums.ApplicationPages.DefaultPath.ToString() + velsaVex.Enums.ApplicationPages.Login.ToString());
                                    }
                                }
                                else
                                {
                                    Response.Redirect(ConfigurationManager.AppSettings["DefaultWebRootPath"] + Enums.ApplicationPages.DefaultPath.ToString() + velsaVex.Enums.ApplicationPages.Login.ToString());

                                }
                                // A null Stato marks a request that has not yet been accepted or
                                // rejected.
                                if (vgRequest.Stato == null)
                                {
                                    if (vgRedirect)
                                    {
                                        // These steps mirror the setup in ConfermaButton_Click.
                                        // The brand id must be in IdEditedObject2 before
                                        // ListsDataSource.Select runs, because the Selecting
                                        // handler reads it.
                                        IdEditedObject.Value = vgRequest.Id.ToString();
                                        IdEditedObject2.Value = vgRequest.RifBrand.Id.ToString();

                                        // A new suffix gives this popup its own session entries.
                                        SessionGuid.Value = System.Guid.NewGuid().ToString();

                                        Session["ListGridData" + SessionGuid.Value] = (List<ListinoWithGrantRevoke>)ListsDataSource.Select();

                                        GridListini.DataSource = (List<ListinoWithGrantRevoke>)ListsDataSource.Select();
                                        GridListini.DataBind();

                                        LabelBrandName.Text = vgRequest.RifBrand.Label;

                                    }
                                    else
                                    {
                                        if (Session["LoggedUser"] != null)
                                        {
                                            if (vgRequest != null)
                                            {
                                                velsaVex.Models.LoginUser vgLoginUser = (velsaVex.Models.LoginUser)Session["LoggedUser"];
                                                if (vgRequest.RifManager != null)
                                                {
                                                    // Rejection here only updates the request state.
                                                    // Unlike the grid's reject button, this path writes
                                                    // no operation log entry and sends no mail to the
                                                    // requester.
                                                    if (vgRequest.RifManager.Id == vgLoginUser.Id)
                                                    {
                                                        vgRequest.Stato = StatoRichiesta.Rifiutato;
                                                        IHttpActionResult vgResult = vgRequestController.PutRichiestaBrand(vgRequest.Id, vgRequest);
                                                        ReloadGrids();
                                                        LoadRequestsCounters();
                                                        
                                                        Response.Redirect(ConfigurationManager.AppSettings["DefaultWebRootPath"] + Enums.ApplicationPages.DefaultPath.ToString() + velsaVex.Enums.ApplicationPages.Login.ToString());
                                                    }

                                                }

                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Stato is already set, so the request was decided earlier. An
                                    // alert is registered, and then the user is redirected to the
                                    // login page.
                                    if(vgRequest.Stato == Enums.StatoRichiesta.Accettato)
                                    {
                                        ClientScript.RegisterStartupScript(GetType(), "Notifica", "<script>alert('" + Resources.velsaVexResource.RequestAlreadyAccepted + "');</script>", false);
                                    }
                                    if (vgRequest.Stato == Enums.StatoRichiesta.Rifiutato)
                                    {
                                        ClientScript.RegisterStartupScript(GetType(), "Notifica", "<script>alert('" + Resources.velsaVexResource.RequestAlreadyRejected + "');</script>", false);
                                    }
                                    Response.Redirect(ConfigurationManager.AppSettings["DefaultWebRootPath"] + Enums.ApplicationPages.DefaultPath.ToString() + velsaVex.Enums.ApplicationPages.Login.ToString());

                                }
                            }
                        }
                    }
                }
            }
        }

        protected void GridBrand_DataBound(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Rejects the request whose id is in the clicked LinkButton's CommandName. The current
        /// user may act if they are the request's manager, or if their type is BrandManagerApice or
        /// BrandManagerAdministrator. An administrator must also pass IsRequestVisibleToUser.
        /// </summary>
        protected void RifiutaButton_Click(object sender, EventArgs e)
        {
            if (!(sender is LinkButton))
            {
                return;
            }
            LinkButton vgSender = (LinkButton)sender;

            Guid? vgRecordId = null;

            try
            {
                // A CommandName that is not a GUID leaves the id null, and the method returns
                // without effect.
                vgRecordId = new Guid(vgSender.CommandName);
            }
            catch
            {
                //never mind
            }


            //Verifica Id richiesta
            if (vgRecordId == null || vgRecordId == Guid.Empty)
            {
                return;
            }

            

            velsaVex.Controllers.RichiestaBrandController vgRequestController = new Controllers.RichiestaBrandController();
            // vgRecordId is already known to be non-null here, so the ?? fallback is never used.
            velsaVex.Models.RichiestaBrand vgRequest = vgRequestController.GetRequestById(vgRecordId ?? Guid.Empty);

            if(Session["LoggedUser"] != null && vgRequest != null)
            {
                velsaVex.Models.LoginUser vgLoginUser = (velsaVex.Models.LoginUser)Session["LoggedUser"];

                // Example: a user of type BrandManager who is not the request's manager fails both
                // parts of this check, and nothing happens.
                if ((vgRequest.RifManager != null && vgRequest.RifManager.Id == vgLoginUser.Id)
                ||  vgLoginUser.Tipo == TipoUser.BrandManagerApice || vgLoginUser.Tipo == TipoUser.BrandManagerAdministrator)
                {
                    // Only the administrator type gets this extra per-request visibility check.
                    // The Apice type passes on its type alone.
                    if (vgLoginUser.Tipo == TipoUser.BrandManagerAdministrator)
                    {
                        if (vgRequestController.IsRequestVisibleToUser(vgRequest.Id, vgLoginUser.Id) == false)
                        {
                            return;
                        }                        
                    }

                    // The state is saved first. The log entry, the mail and the grid refresh
                    // follow the save.
                    vgRequest.Stato = Enums.StatoRichiesta.Rifiutato;
                    vgRequestController.PutRichiestaBrand(vgRequest.Id, vgRequest);

                    velsaVex.Controllers.LogBrandManagerOperationController vgLogController = new Controllers.LogBrandManagerOperationController();
                    velsaVex.Models.LogBrandManagerOperation vgLog = new Models.LogBrandManagerOperation();
                    vgLog.BrandManager = vgLoginUser;
                    vgLog.Customer = vgRequest.RifUser;
                    vgLog.Request = vgRequest;
                    // A rejection concerns the whole request, so the log entry names no price
                    // list.
                    vgLog.Listino = null;
                    vgLog.OperationType = Enums.BrandManagerOperation.Refuse;
                    vgLog.OperationDate = DateTime.Now;
                    // Guid.Empty is passed as the id argument, as every Post call on this page
                    // does.
                    vgLogController.PostLogBrandManagerOperation(Guid.Empty, vgLog);

                    // SendMail catches every exception, so a mail failure does not undo the
                    // rejection that is already saved.
                    SendMail(vgRequest, false);

                    ReloadGrids();

                    // The master page's counters are refreshed so that they include the decision
                    // just saved.
                    LoadRequestsCounters();
                }
            }
        }

        /// <summary>
        /// Opens the accept popup for the request in CommandName. It loads the brand's price lists
        /// into a fresh session entry and records whether every row starts out granted. If the
        /// brand has no price lists, it shows an alert instead.
        /// </summary>
        protected void ConfermaButton_Click(object sender, EventArgs e)
        {

            if (!(sender is LinkButton))
            {
                return;
            }
            LinkButton vgSender = (LinkButton)sender;

            

            if (!string.IsNullOrEmpty(vgSender.CommandName))
            {
                if (RequestsDataSource != null)
                {
                    velsaVex.Controllers.RichiestaBrandController vgRequestController = new Controllers.RichiestaBrandController();
                    velsaVex.Models.RichiestaBrand vgRichiesta = vgRequestController.GetRequestById(new Guid(vgSender.CommandName));

                    if (vgRichiesta != null)
                    {
                        if (vgRichiesta.RifBrand != null)
                        {
                            // These ids must be set before ListsDataSource.Select below. The
                            // Selecting handler reads IdEditedObject2 to pass auxBrandId.
                            IdEditedObject.Value = vgRichiesta.Id.ToString();
                            IdEditedObject2.Value = vgRichiesta.RifBrand.Id.ToString();

                            SessionGuid.Value = System.Guid.NewGuid().ToString();

                            List<ListinoWithGrantRevoke> vgPriceLists = (List<ListinoWithGrantRevoke>)ListsDataSource.Select();

                            // The header checkbox starts checked when no row has Grant false. For
                            // example, [true, true] gives true and [true, false] gives false. An
                            // empty list would also give true, but it then falls into the
                            // no-price-lists branch.
                            if (vgPriceLists != null && !vgPriceLists.Any(x => x.Grant == false))
                            {
                                Session["AllPriceListsSelected" + SessionGuid.Value] = true;
                            }
                            else
                            {
                                Session["AllPriceListsSelected" + SessionGuid.Value] = false;
                            }




                            if (vgPriceLists != null && vgPriceLists.Count > 0)
                            {
                                // The list stored here is the one that GridListini_CustomCallback
                                // edits and GetListiniSelezionati reads when the user confirms.
                                Session["ListGridData" + SessionGuid.Value] = vgPriceLists;
                                // The grid is bound to the result of a second Select call. Later
                                // requests rebind it from the session list in Page_Load.
                                GridListini.DataSource = (List<ListinoWithGrantRevoke>)ListsDataSource.Select();
                                GridListini.DataBind();



                                if (vgRichiesta.RifBrand.Parent != null)
                                {
                                    // SetBrandAddInFlag is called only when the brand's parent
                                    // description equals "ADD UP", compared without regard to
                                    // case.
                                    if (vgRichiesta.RifBrand.Parent.Descrizione.ToUpper().Equals("ADD UP", StringComparison.OrdinalIgnoreCase))
                                    {
                                        LicenseGroupController vgLicenseController = new LicenseGroupController();
                                        vgLicenseController.SetBrandAddInFlag(vgRichiesta);
                                    }
                                }

                                LabelBrandName.Text = vgRichiesta.RifBrand.Label;

                                AddEditWindow.ShowOnPageLoad = true;
                            }
                            else
                            {
                                // Clearing the ids and the suffix leaves ButtonOK_Click with
                                // nothing to act on.
                                IdEditedObject.Value = null;
                                IdEditedObject2.Value = null;
                                SessionGuid.Value = null;
                                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script>alert('" + Resources.velsaVexResource.NoAvailablePriceListsFound + "');</script>", false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Supplies the price-list query with the brand id, the current user's id and the culture
        /// name, such as "it-IT". Without a logged-in user, no parameters are set. Without a brand
        /// id in IdEditedObject2, auxBrandId keeps whatever value the markup declares.
        /// </summary>
        protected void ListsDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {

            if (!(Session["LoggedUser"] is LoginUser))
            {
                return;
            }


            if (!string.IsNullOrEmpty(IdEditedObject2.Value))
            {
                e.InputParameters["auxBrandId"] = new Guid(IdEditedObject2.Value);
            }


            e.InputParameters["currentUserId"] = ((LoginUser)Session["LoggedUser"]).Id;
            e.InputParameters["languageCode"] = System.Globalization.CultureInfo.CurrentCulture.Name;

        }

        /// <summary>
        /// Closes the accept popup, clears all per-popup state and sends the user back to the login
        /// page.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;
            Response.Redirect(ConfigurationManager.AppSettings["DefaultWebRootPath"] + Enums.ApplicationPages.DefaultPath.ToString() + velsaVex.Enums.ApplicationPages.Login.ToString());
        }

        /// <summary>
        /// Resets every per-popup value, empties the registry labels, rebinds the grids and hides
        /// all popups. The session flag is removed before SessionGuid is nulled, because its key is
        /// built from the current suffix. IdEditedObject5 is left alone, so a handled deep link is
        /// not run again.
        /// </summary>
        public void ClearValues()
        {
            ViewState["ListGridData" + SessionGuid.Value] = null;
            Session["AllPriceListsSelected" + SessionGuid.Value] = null;
            IdEditedObject.Value = null;
            IdEditedObject2.Value = null;
            IdEditedObject3.Value = null;
            IdEditedObject4.Value = null;
            IdEditedObject6.Value = null;
            SessionGuid.Value = null;
            ClearAnagraficaData();
            // The rebind happens after the ids are cleared, so the data sources run without brand
            // or manager ids.
            ReloadGrids();
            ClosePopupWindows();
        }

        public void ClosePopupWindows()
        {
            PopupInoltaWindow.ShowOnPageLoad = false;
            PopupAnagraficaWindow.ShowOnPageLoad = false;
            AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// DataBind makes each control query its data source again, which runs the Selecting
        /// handlers with the hidden-field values current at that moment.
        /// </summary>
        public void ReloadGrids()
        {
            GridPendingRequests.DataBind();
            GridListini.DataBind();
            ComboboxManager.DataBind();
        }

        /// <summary>
        /// Accepts the request held in IdEditedObject. Each granted price list that the requester's
        /// workgroup does not already have is linked to the workgroup through a tenant price list
        /// and logged. The request is then marked accepted, the requester is mailed, and the new
        /// list ids are sent to the cloud tenant table.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            velsaVex.Controllers.RichiestaBrandController vgRequestController = new Controllers.RichiestaBrandController();
            velsaVex.BLL.iQuoteCloudUtilsBLL vgCloudData = new velsaVex.BLL.iQuoteCloudUtilsBLL();
            List<Tuple<Guid, bool>> vgCloudDatas = new List<Tuple<Guid, bool>>();


            

            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                return;
            }

            
            if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {

                // The request is reloaded by id, so the checks below use stored data, not anything
                // kept in the popup.
                velsaVex.Models.RichiestaBrand vgRichiesta = GetEditedObject(IdEditedObject.Value);

                velsaVex.Models.LoginUser vgLoginUser = null;
                if (Session["LoggedUser"] != null)
                {
                    vgLoginUser = (velsaVex.Models.LoginUser)Session["LoggedUser"];
                }
                else
                {
                    // The redirect ends the response, so the code below always has a logged-in
                    // user.
                    Response.Redirect(ConfigurationManager.AppSettings["DefaultWebRootPath"] + Enums.ApplicationPages.DefaultPath.ToString() + velsaVex.Enums.ApplicationPages.Login.ToString());
                }
                


                // The request must exist, have a requester, still be pending and have a manager.
                // The user must be that manager or have the Apice or Administrator type, and an
                // administrator faces the visibility check below as well. Failing these sends the
                // user to the login page.
                if (vgRichiesta != null && vgRichiesta.RifUser != null && vgRichiesta.Stato == null
                    && vgRichiesta.RifManager != null && (vgRichiesta.RifManager.Id == vgLoginUser.Id
                    || vgLoginUser.Tipo == TipoUser.BrandManagerApice || vgLoginUser.Tipo == TipoUser.BrandManagerAdministrator))
                {
                    if (vgLoginUser.Tipo == TipoUser.BrandManagerAdministrator)
                    {
                        if (vgRequestController.IsRequestVisibleToUser(vgRichiesta.Id, vgLoginUser.Id) == false)
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script>alert('" + Resources.velsaVexResource.Error + "');</script>", false);
                            ClearValues();
                            return;
                        }
                    }



                    velsaVex.Controllers.TenantController vgTenantController = new Controllers.TenantController();
                    velsaVex.Controllers.TenantListinoController vgTenantListinoController = new Controllers.TenantListinoController();
                    velsaVex.Controllers.LogBrandManagerOperationController vgLogController = new Controllers.LogBrandManagerOperationController();
                    velsaVex.Controllers.UserAnagraficaWorkgroupController vgWorkgroupController = new Controllers.UserAnagraficaWorkgroupController();
                    // The workgroup is looked up from the requesting user's id. Without a
                    // workgroup, or with one that has no RifWorkgroup, nothing is granted and the
                    // request stays pending.
                    velsaVex.Models.UserAnagraficaWorkgroup vgWorkgroup = vgWorkgroupController.FindWorkgroupById(vgRichiesta.RifUser.Id);
                    velsaVex.Controllers.WorkgroupTenantListinoController vgWTLController = new Controllers.WorkgroupTenantListinoController();
                    vgCloudData.RetrieveTenantIdByUserName(vgRichiesta.RifUser.LogName);

                    if (vgWorkgroup != null && vgWorkgroup.RifWorkgroup != null)
                    {


                        // The brand is passed only when it is a SystemGroup brand.
                        // GetListiniSelezionati needs it only when every session row is grouped,
                        // and without it that path redirects to the login page.
                        List<velsaVex.Models.Listino> vgSelectedPriceLists = GetListiniSelezionati(vgRichiesta.RifBrand.Tipo == Models.TipoBrand.SystemGroup ? vgRichiesta.RifBrand : null);

                        if (vgSelectedPriceLists != null && vgSelectedPriceLists.Count > 0)
                        {
                            foreach (velsaVex.Models.Listino vgPriceList in vgSelectedPriceLists)
                            {
                                // A list already linked to the workgroup is skipped. It is not
                                // logged and not sent to the cloud update.
                                if (vgWTLController.FindByWorkgroupAndListino(vgWorkgroup.RifWorkgroup.Id, vgPriceList.Id) == null)
                                {
                                    // The tenant is found by its description, taken from
                                    // Session["AppName"]. A TenantListino is reused when it exists
                                    // and created otherwise.
                                    velsaVex.Models.Tenant vgTenant = vgTenantController.FindTenantByDescription(Session["AppName"]?.ToString());
                                    velsaVex.Models.TenantListino vgTl = vgTenantListinoController.FindTenantListinoByTenantAndListino(vgTenant.Id, vgPriceList.Id);
                                    if (vgTl == null)
                                    {
                                        vgTl = new velsaVex.Models.TenantListino();
                                        vgTl.Tenant = vgTenant;
                                        vgTl.Listino = vgPriceList;
                                        IHttpActionResult vgResult = vgTenantListinoController.PostTenantListino(Guid.Empty, vgTl);

                                    }

                                    velsaVex.Models.LogBrandManagerOperation vgLog = new velsaVex.Models.LogBrandManagerOperation();
                                    vgLog.BrandManager = vgLoginUser;
                                    vgLog.Customer = vgRichiesta.RifUser;
                                    vgLog.Request = vgRichiesta;
                                    vgLog.Listino = vgPriceList;
                                    vgLog.OperationType = Enums.BrandManagerOperation.Add;
                                    vgLog.OperationDate = DateTime.Now;
                                    vgLogController.PostLogBrandManagerOperation(Guid.Empty, vgLog);

                                    // This object is what links the workgroup to the list. Its Id
                                    // is read after the post to tell whether it was saved.
                                    velsaVex.Models.WorkgroupTenantListino vgWTL = new Models.WorkgroupTenantListino()
                                    {
                                        TenantListino = vgTl,
                                        Workgroup = vgWorkgroup.RifWorkgroup
                                    };

                                    IHttpActionResult vgWTLResult = vgWTLController.PostWorkgroupTenantListino(Guid.Empty, vgWTL);
                                    // If the link got no id, the method returns at once. The
                                    // request stays pending, links made earlier in this loop
                                    // remain, and neither the mail nor the cloud update runs.
                                    if (vgWTL.Id == Guid.Empty)
                                    {
                                        return;
                                    }

                                    // Each list newly linked here is queued with the flag true for
                                    // UpdateTenantListinoTable.
                                    vgCloudDatas.Add(new Tuple<Guid, bool>(vgTl.Listino.Id, true));
                                }
                            }
                            // The request is accepted even when every selected list was already
                            // linked. In that case vgCloudDatas is empty and the cloud update is
                            // skipped.
                            vgRichiesta.Stato = Enums.StatoRichiesta.Accettato;
                            vgRequestController.PutRichiestaBrand(vgRichiesta.Id, vgRichiesta);

                            SendMail(vgRichiesta, true);

                            ClearValues();
                        }
                        else
                        {
                            // No granted rows were found: an alert is shown, and the popup is
                            // closed without changing the request.
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "<script>alert('" + Resources.velsaVexResource.SelectAtLeastOnePriceList + "');</script>", false);
                            ClearValues();
                        }
                        if (vgCloudDatas.Count > 0)
                        {
                            // The cloud tenant id is taken from the workgroup's user, not from the
                            // request's user.
                            vgCloudData.UpdateTenantListinoTable(vgWorkgroup.RifUser.CloudTenant_Id, vgCloudDatas);
                        }
                    }
                }
                else
                {
                    Response.Redirect(ConfigurationManager.AppSettings["DefaultWebRootPath"] + Enums.ApplicationPages.DefaultPath.ToString() + velsaVex.Enums.ApplicationPages.Login.ToString());
                }
            }
            // The counters are refreshed after any path that did not redirect.
            LoadRequestsCounters();
        }

        /// <summary>
        /// Returns the request for a GUID string. A null or malformed string yields null instead of
        /// an exception.
        /// </summary>
        public velsaVex.Models.RichiestaBrand GetEditedObject(string Id)
        {
            Guid vgRecordId;
            try
            {
                vgRecordId = new Guid(Id);
            }
            catch
            {

                return null;
            }

            velsaVex.Controllers.RichiestaBrandController vgNewsController = new Controllers.RichiestaBrandController();
            return vgNewsController.GetRequestById(vgRecordId);
        }

        /// <summary>
        /// Turns the session rows whose Grant is true into stored Listino objects, removing
        /// duplicate ids. It returns null when there is no session list or the entry is not a list,
        /// and an empty list when the session list is empty. When every row is grouped, the rows
        /// are first matched to the system group's real price lists.
        /// </summary>
        public List<velsaVex.Models.Listino> GetListiniSelezionati(velsaVex.Models.Brand SystemGroupBrand = null)
        {
            if (Session["ListGridData" + SessionGuid.Value] == null)
            {
                return null;
            }

            if (Session["ListGridData" + SessionGuid.Value] is List<ListinoWithGrantRevoke>)
            {
                List<velsaVex.Models.Listino> vgRetVal = new List<velsaVex.Models.Listino>();

                List<ListinoWithGrantRevoke> vgTenants = (List<ListinoWithGrantRevoke>)Session["ListGridData" + SessionGuid.Value];
                if (vgTenants != null && vgTenants.Count > 0)
                {
                    // Grouped rows do not carry usable list ids. Each real list of the group is
                    // matched to a row by description, ignoring case, and by type: TipoListinoInt
                    // 1 pairs with Costo and 0 with Prezzo. For example, a row "Base" of type 1
                    // with Grant true matches a group list "BASE" of type Costo with id X, and a
                    // temporary row (X, true) is built.
                    if (!vgTenants.Any(x => x.IsGrouped == false))
                    {
                        velsaVex.Controllers.ListinoController vgListinoController = new ListinoController();
                        ListinoManagementController vgListinoMgtMgt = new ListinoManagementController();

                        Guid vgSystemGroupId = Guid.Empty;
                        try
                        {
                            // A null brand throws here, which leaves the id empty and leads to the
                            // redirect below.
                            vgSystemGroupId = SystemGroupBrand.Id;
                        }
                        catch
                        {
                            
                        }


                        if (vgSystemGroupId == Guid.Empty)
                        {
                            // This redirect uses a relative path without the DefaultWebRootPath
                            // prefix, unlike the other redirects on this page.
                            Response.Redirect(Enums.ApplicationPages.DefaultPath.ToString() + Enums.ApplicationPages.Login.ToString());
                        }

                        List<ListinoWithGrantRevoke> vgTenantsTemp = new List<ListinoWithGrantRevoke>();
                        List<Listino> vgListinoMgtAccountTemp = null;

                        if (Session["LoggedUser"] is LoginUser)
                        {
                            LoginUser vgLoginUser = (LoginUser)Session["LoggedUser"];
                            // A plain BrandManager gets only the group's lists returned by
                            // GetDistinctListini for that user. The Apice and Administrator types
                            // get every list of the group. Any other type gets none, so nothing is
                            // granted.
                            if (vgLoginUser.Tipo == TipoUser.BrandManager)
                            {
                                vgListinoMgtAccountTemp = vgListinoMgtMgt.GetDistinctListini(vgLoginUser.Id, vgSystemGroupId);
                            }
                            else if (vgLoginUser.Tipo == TipoUser.BrandManagerApice || vgLoginUser.Tipo == TipoUser.BrandManagerAdministrator)
                            {
                                vgListinoMgtAccountTemp = vgListinoController.GetListiniForGroup(vgSystemGroupId);
                            }
                        }
                        else
                        {
                            Response.Redirect(Enums.ApplicationPages.DefaultPath.ToString() + Enums.ApplicationPages.Login.ToString());
                        }


                        if (vgListinoMgtAccountTemp != null)
                        {
                            if (vgListinoMgtAccountTemp.Count > 0)
                            {
                                foreach (velsaVex.Models.Listino vgPriceList in vgListinoMgtAccountTemp)
                                {
                                    
                                    // Only the first matching row is used. If two group lists
                                    // match the same row, both take that row's Grant value. Group
                                    // lists with no matching row are dropped.
                                    ListinoWithGrantRevoke vgOldTenant = vgTenants.Where(x => x.Listino != null && x.Listino.Descrizione != null &&
                                                                                       x.Listino.Descrizione.Equals(vgPriceList.Descrizione, StringComparison.OrdinalIgnoreCase) &&
                                                                                       (x.Listino.TipoListinoInt == 1 && vgPriceList.TipoListino == Models.TipoListino.Costo ||
                                                                                       x.Listino.TipoListinoInt == 0 && vgPriceList.TipoListino == Models.TipoListino.Prezzo)).FirstOrDefault<ListinoWithGrantRevoke>();
                                    if (vgOldTenant != null)
                                    {
                                        ListinoWithGrantRevoke vgTempTenant = new ListinoWithGrantRevoke();
                                        vgTempTenant.Grant = vgOldTenant.Grant;
                                        ListinoSerializable vgTempPriceList = new ListinoSerializable();
                                        vgTempPriceList.Id = vgPriceList.Id;
                                        vgTempTenant.Listino = vgTempPriceList;
                                        vgTenantsTemp.Add(vgTempTenant);
                                    }
                                }
                            }
                        }
                        // From here on, the matched rows take the place of the session rows. The
                        // Session entry itself is left as it was.
                        vgTenants = vgTenantsTemp;
                    }




                    velsaVex.Controllers.ListinoController vgPriceListController = new ListinoController();
                    foreach (ListinoWithGrantRevoke vgListino in vgTenants)
                    {
                        if (vgListino.Grant == true)
                        {
                            if(vgListino.Listino != null)
                            {
                                // Each granted id is reloaded. An id that no longer exists is
                                // skipped, and the Any check keeps each list only once.
                                Listino vgPriceList = vgPriceListController.GetListinoById(vgListino.Listino.Id);
                                if(vgPriceList != null)
                                {
                                    if(!vgRetVal.Any(x => x.Id == vgPriceList.Id))
                                    {
                                        vgRetVal.Add(vgPriceList);
                                    }
                                }                                
                            }                            
                        }
                    }
                    return vgRetVal;
                }
            }

            return null;
        }

        protected void GridListini_DataBinding(object sender, EventArgs e)
        {
            bool vgIsPostBack = IsPostBack;
        }


        protected void CheckBoxListino_DataBound(object sender, EventArgs e)
        {
            ASPxCheckBox vgSender = (ASPxCheckBox)sender;
            if (string.IsNullOrEmpty(vgSender.CheckedImage.SpriteProperties.DisabledCssClass))
            {
            }
        }


        /// <summary>
        /// Opens the forward popup for the request in CommandName. The request, brand and
        /// current-manager ids are stored for ManagersDataSource_Selecting and OkManager_Click. The
        /// popup is flagged to open even when the request or its manager cannot be found.
        /// </summary>
        protected void InoltraButton_Click(object sender, EventArgs e)
        {
            if (!(sender is LinkButton))
            {
                return;
            }
            LinkButton vgSender = (LinkButton)sender;
            
            if (!string.IsNullOrEmpty(vgSender.CommandName))
            {
                PopupInoltaWindow.ShowOnPageLoad = true;
                if (RequestsDataSource != null)
                {
                    velsaVex.Controllers.RichiestaBrandController vgRequestController = new Controllers.RichiestaBrandController();
                    velsaVex.Models.RichiestaBrand vgRequest = vgRequestController.GetRequestById(new Guid(vgSender.CommandName));

                    if (vgRequest != null && vgRequest.RifBrand != null)
                    {
                        if (vgRequest.RifManager != null)
                        {

                            // These ids must be set before ComboboxManager.DataBind, because the
                            // Selecting handler reads IdEditedObject4 and IdEditedObject6 during
                            // the bind.
                            IdEditedObject3.Value = vgRequest.Id.ToString();
                            IdEditedObject4.Value = vgRequest.RifBrand.Id.ToString();
                            IdEditedObject6.Value = vgRequest.RifManager.Id.ToString();

                            IEnumerable vgManagers = ManagersDataSource.Select();

                            ComboboxManager.DataBind();
                            
                        }
                    }
                }
            }

            LoadRequestsCounters();
        }


        /// <summary>
        /// Reassigns the request in IdEditedObject3 to the manager chosen in the combobox, then
        /// mails the new manager. A re-posted form is ignored, so a browser resend does not repeat
        /// the reassignment or the mail. The permission rules match those of the reject button.
        /// </summary>
        protected void OkManager_Click(object sender, EventArgs e)
        {

            if (IsPageRefresh)
            {
                return;
            }

            velsaVex.Controllers.RichiestaBrandController vgRequestController = new Controllers.RichiestaBrandController();

            if (string.IsNullOrEmpty(IdEditedObject3.Value))
            {
                return;
            }
            
            
            if (!string.IsNullOrEmpty(IdEditedObject3.Value))
            {

                velsaVex.Models.RichiestaBrand vgRequest = GetEditedObject(IdEditedObject3.Value);

                // The as cast gives null when there is no logged-in user or the entry has another
                // type. Both cases simply return.
                velsaVex.Models.LoginUser vgLoginUser = Session["LoggedUser"] as velsaVex.Models.LoginUser;
                if (vgLoginUser == null || vgRequest == null)
                {
                    return;
                }
                if (!((vgRequest.RifManager != null && vgRequest.RifManager.Id == vgLoginUser.Id)
                    || vgLoginUser.Tipo == TipoUser.BrandManagerApice || vgLoginUser.Tipo == TipoUser.BrandManagerAdministrator))
                {
                    return;
                }
                if (vgLoginUser.Tipo == TipoUser.BrandManagerAdministrator && vgRequestController.IsRequestVisibleToUser(vgRequest.Id, vgLoginUser.Id) == false)
                {
                    return;
                }

                if (ComboboxManager.SelectedItem != null && ComboboxManager.SelectedItem.Value != null)
                {
                    velsaVex.Controllers.LoginController vgLoginController = new Controllers.LoginController();

                    // The combobox item value is expected to be a user GUID. A value that is not a
                    // GUID throws here.
                    velsaVex.Models.LoginUser vgNewManager = vgLoginController.FindLoginUserById(new Guid(ComboboxManager.SelectedItem.Value.ToString()));

                    if (vgRequest != null && vgNewManager != null)
                    {
                        vgRequest.RifManager = vgNewManager;
                        IHttpActionResult vgResult = vgRequestController.PutRichiestaBrand(vgRequest.Id, vgRequest);

                        velsaVex.Controllers.UserAnagraficaWorkgroupController vgWorkgroupController = new Controllers.UserAnagraficaWorkgroupController();
                        // The requester's workgroup supplies the registry data for the mail. With
                        // no workgroup or no registry, the reassignment is kept and no mail is
                        // sent.
                        velsaVex.Models.UserAnagraficaWorkgroup vgWorkgroup = vgWorkgroupController.FindWorkgroupById(vgRequest.RifUser.Id);


                        if (vgWorkgroup != null)
                        {
                            if (vgWorkgroup.RifAnagrafica != null)
                            {
                                // RifManager now holds the new manager, so the new manager
                                // receives the mail. The result is not checked.
                                bool vgResult2 = SendNewRequestMail(vgRequest, vgRequest.RifManager, vgRequest.RifUser, vgWorkgroup.RifAnagrafica);

                            }
                        }

                        // The selection is cleared so that the next opening of the popup starts
                        // empty.
                        ComboboxManager.SelectedItem = null;

                        ClearValues();
                    }
                }
                else
                {
                    ClientScript.RegisterStartupScript(GetType(), "Notifica", "<script>alert('" + Resources.velsaVexResource.SelectRecipient + "');</script>", false);
                }

            }
        }


        /// <summary>
        /// Discards the forward popup's state without changing the request.
        /// </summary>
        protected void CancelManager_Click(object sender, EventArgs e)
        {
            ClearValues();
            PopupInoltaWindow.ShowOnPageLoad = false;

        }


        /// <summary>
        /// Passes the brand id and the current manager id to the managers query, when they are set.
        /// Empty fields leave those parameters as the markup declares them.
        /// </summary>
        protected void ManagersDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            if (!string.IsNullOrEmpty(IdEditedObject4.Value))
            {
                e.InputParameters["auxBrandId"] = new Guid(IdEditedObject4.Value);
            }

            if (!string.IsNullOrEmpty(IdEditedObject6.Value))
            {
                e.InputParameters["auxManagerId"] = new Guid(IdEditedObject6.Value);
            }

        }

        /// <summary>
        /// Called with row values, and true when GetManagersForBrand finds at least one other
        /// eligible manager for the brand. Every conversion shares one try block, so the first
        /// failure leaves the later ids empty and the result false. This includes a missing
        /// Session["LoginUserId"]. Each call runs one query.
        /// </summary>
        public bool IsForwardButtonVisible(object Id, object RifManagerId)
        {
            if (Id == null)
            {
                return false;
            }

            Guid vgBrandId = Guid.Empty;
            Guid vgManagerId = Guid.Empty;
            Guid vgCurrentManagerId = Guid.Empty;

            try
            {
                vgBrandId = new Guid(Id.ToString());
                vgManagerId = new Guid(Session["LoginUserId"].ToString());
                vgCurrentManagerId = new Guid(RifManagerId.ToString());
            }
            catch
            {

            }

            if (vgBrandId != Guid.Empty)
            {
                if (vgManagerId != Guid.Empty)
                {
                    if (vgCurrentManagerId != Guid.Empty)
                    {
                        velsaVex.BLL.OfferteTestataBLL vgOfferteController = new velsaVex.BLL.OfferteTestataBLL();
                        List<LoginUser> vgEligibles = vgOfferteController.GetManagersForBrand(vgBrandId, vgManagerId, vgCurrentManagerId);

                        if (vgEligibles != null)
                        {
                            if (vgEligibles.Count > 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the requester's registry data for the id in CommandName. A non-GUID or empty id,
        /// or an unknown registry entry, leaves the popup closed.
        /// </summary>
        protected void DatiAnagraficiButton_Click(object sender, EventArgs e)
        {
            if (!(sender is LinkButton))
            {
                return;
            }
            LinkButton vgSender = (LinkButton)sender;

            Guid? vgAnagraficaElementId = null;

            try
            {
                vgAnagraficaElementId = new Guid(vgSender.CommandName);
            }
            catch
            {
                //never mind
            }


            if (vgAnagraficaElementId == null || vgAnagraficaElementId == Guid.Empty)
            {
                return;
            }



            velsaVex.Controllers.AnagraficaController vgAnagraficaController = new Controllers.AnagraficaController();
            velsaVex.Models.Anagrafica vgAnagraficaElement = vgAnagraficaController.FindAnagraficaById(vgAnagraficaElementId ?? Guid.Empty);

            if (vgAnagraficaElement != null)
            {
                PopupAnagraficaWindow.ShowOnPageLoad = true;
                // The labels are cleared first, so values from a previous opening do not remain
                // when this entry has no main address.
                ClearAnagraficaData();

                TextAnaClienteEmail.Text = vgAnagraficaElement.Email;
                TextAnaClienteRagioneSociale.Text = vgAnagraficaElement.Ragionesociale;
                TextWebSite.Text = vgAnagraficaElement.Website;
                TextAnaClienteTelefax.Text = vgAnagraficaElement.Telefax;
                TextAnaClienteTelefono.Text = vgAnagraficaElement.Telefono;

                if (vgAnagraficaElement.Indirizzi != null)
                {
                    if (vgAnagraficaElement.Indirizzi.Count > 0)
                    {
                        // Only the first address of type Principale fills the address labels.
                        // Other address types are ignored. The country label is filled only when
                        // the address has a country.
                        AnagraficaIndirizzo vgFirstAddress = vgAnagraficaElement.Indirizzi.Where(x => x.Type == TipoIndirizzo.Principale).FirstOrDefault<AnagraficaIndirizzo>();
                        if (vgFirstAddress != null)
                        {
                            TextAnaClienteIndirizzoCap.Text = vgFirstAddress.Cap;
                            TextAnaClienteIndirizzoLocalita.Text = vgFirstAddress.Localita;
                            if (vgFirstAddress.RifCountry != null)
                            {
                                TextAnaClienteIndirizzoNazione.Text = vgFirstAddress.RifCountry.Descrizione;
                            }
                            TextAnaClienteIndirizzoNominativo.Text = vgFirstAddress.Nominativo;
                            TextAnaClienteIndirizzoProvincia.Text = vgFirstAddress.Provincia;
                            TextAnaClienteIndirizzoSigla.Text = vgFirstAddress.Sigla;
                            AnaClienteIndirizzoIndirizzo.Text = vgFirstAddress.Indirizzo;
                        }
                    }
                }

            }
        }


        /// <summary>
        /// Closing the registry popup also resets all other per-popup state through ClearValues.
        /// </summary>
        protected void AnagraficaOk_Click(object sender, EventArgs e)
        {
            PopupAnagraficaWindow.ShowOnPageLoad = false;
            ClearValues();
        }

        public void ClearAnagraficaData()
        {
            TextAnaClienteEmail.Text = null;
            TextAnaClienteRagioneSociale.Text = null;
            TextWebSite.Text = null;
            TextAnaClienteTelefax.Text = null;
            TextAnaClienteTelefono.Text = null;

            TextAnaClienteIndirizzoCap.Text = null;
            TextAnaClienteIndirizzoLocalita.Text = null;
            TextAnaClienteIndirizzoNazione.Text = null;
            TextAnaClienteIndirizzoNominativo.Text = null;
            TextAnaClienteIndirizzoProvincia.Text = null;
            TextAnaClienteIndirizzoSigla.Text = null;
            AnaClienteIndirizzoIndirizzo.Text = null;
        }

        /// <summary>
        /// Returns the company name when it has text, otherwise the personal name, otherwise "". A
        /// null argument throws on ToString, and the catch turns that into empty. DBNull.ToString
        /// gives "", so a DBNull company name with the name "Name" yields "Name". Both present
        /// returns the company name.
        /// </summary>
        public string GetRagioneSociale(object RagioneSociale, object NomeCognome)
        {
            string vgRs = null;
            string vgNome = null;

            try
            {
                vgRs = RagioneSociale.ToString();
            }
            catch
            {
                //never mind
            }
            try
            {
                vgNome = NomeCognome.ToString();
            }
            catch
            {
                //never mind
            }

            if(string.IsNullOrEmpty(vgRs))
            {
                if (string.IsNullOrEmpty(vgNome))
                {
                    return "";
                }
            }

            if (!string.IsNullOrEmpty(vgRs)) 
            {
                if (string.IsNullOrEmpty(vgNome))
                {
                    return RagioneSociale.ToString();
                }
            }
            if (string.IsNullOrEmpty(vgRs))
            {
                if (!string.IsNullOrEmpty(vgNome))
                {
                    return NomeCognome.ToString();
                }
            }
            if (!string.IsNullOrEmpty(vgRs))
            {
                if (!string.IsNullOrEmpty(vgNome))
                {
                    return RagioneSociale.ToString();
                }
            }
                return "";
        }

        /// <summary>
        /// Maps a validity date to a display color. Null gives orange. A value that does not parse
        /// under the current culture gives black, and this covers DBNull, whose text is empty. A
        /// date not yet passed gives green, and a past date gives red.
        /// </summary>
        public System.Drawing.Color IsListinoScaduto(object Data)
        {
            if(Data == null)
            {
                return Color.Orange;
            }

            DateTime? vgReferenceDate = null;
            try
            {
                vgReferenceDate = DateTime.Parse(Data.ToString());
            }
            catch
            {

            }

            if (vgReferenceDate != null)
            {
                // DateTime comparison ignores Kind. The parsed local value is therefore compared
                // directly with the current UTC time.
                if (DateTime.UtcNow <= vgReferenceDate)
                {
                    return Color.Green;
                }
                else
                {

                    return Color.Red;
                }
            }
            return Color.Black;
        }

        /// <summary>
        /// Edits the Grant flags of the session price-list rows and rebinds the grid. Two
        /// pipe-separated parts mean "action|listId" for one row. Three parts mean a bulk action on
        /// every row the grid reports as visible. In both cases only the exact action "grant" sets
        /// true, and "revoke" clears the flag in single mode.
        /// </summary>
        protected void GridListini_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
            if (Session["ListGridData" + SessionGuid.Value] is List<ListinoWithGrantRevoke>)
            {

                List<ListinoWithGrantRevoke> vgListino = (List<ListinoWithGrantRevoke>)Session["ListGridData" + SessionGuid.Value];

                //allow un/grant in single selection mode
                if (e.Parameters != null)
                {

                    // Worked case: "grant|<id>" splits into two parts and grants one row.
                    // "revoke|a|b" splits into three, and only the first part is read.
                    string[] vgParams = e.Parameters.Split('|');


                    if (vgParams.Count() == 2)
                    {
                        if (vgParams[1] != "")
                        {
                            ListinoWithGrantRevoke vgControllerTenant = vgListino.Where(x => x.Listino != null && x.Listino.Id == Guid.Parse(vgParams[1])).FirstOrDefault<ListinoWithGrantRevoke>();
                            if (vgControllerTenant != null)
                            {
                                // An action that is neither "grant" nor "revoke" leaves the row
                                // unchanged, but the list is still stored and rebound.
                                if (vgParams[0] == "grant")
                                {
                                    vgControllerTenant.Grant = true;
                                }
                                if (vgParams[0] == "revoke")
                                {
                                    vgControllerTenant.Grant = false;
                                }

                                Session["ListGridData" + SessionGuid.Value] = vgListino;

                                GridListini.DataSource = vgListino;
                                GridListini.DataBind();
                            }
                        }
                    } else if(vgParams.Count() == 3) //allow active/not active in multiple selection mode
                    {
                        // In bulk mode anything other than "grant" counts as revoke.
                        bool vgAction = false;
                        if (vgParams[0] == "grant")
                        {
                            vgAction = true;
                        }
                        List<ListinoSerializable> vgGridData = new List<ListinoSerializable>();
                        //recupera dalla griglia attuale i dati effettivi (selezionati o deselezionati)
                        for (int i = 0; i < GridListini.VisibleRowCount; i++)
                        {
                            // The row ids are taken from the grid's current rows, so a bulk action
                            // reaches only the rows the grid currently lists.
                            object vgGridRow = GridListini.GetRowValues(i,"Listino");
                            
                            if (vgGridRow is ListinoSerializable)
                            {
                                vgGridData.Add((ListinoSerializable)vgGridRow);
                            }
                        }



                        if (vgListino != null && vgGridData != null)
                        {
                            foreach(ListinoWithGrantRevoke vgGridListino in vgListino)
                            {
                                if (vgGridData.Any(x => x.Id == vgGridListino.Listino.Id))
                                {
                                    vgGridListino.Grant = vgAction;
                                }
                            }

                            Session["ListGridData" + SessionGuid.Value] = vgListino;
                            // The header checkbox state follows the bulk action, and
                            // CheckAllPriceLists_Load restores it from this entry.
                            Session["AllPriceListsSelected" + SessionGuid.Value] = vgAction;

                            GridListini.DataSource = vgListino;
                            GridListini.DataBind();
                        }


                    }
                }
            }

        }

        /// <summary>
        /// When the checkbox has no value, it is made to load its value from the posted form data.
        /// It is then wired to the client function with the row's price-list id, which lets a
        /// change on the client name the row it belongs to.
        /// </summary>
        protected void CheckBoxListino_Load(object sender, EventArgs e)
        {
            ASPxCheckBox vgSender = (ASPxCheckBox)sender;

            if (vgSender.Value == null)
            {                
                ((IPostBackDataHandler)sender).LoadPostData(null, Request.Form);
            }

            GridViewDataItemTemplateContainer vgContainer = (GridViewDataItemTemplateContainer)vgSender.NamingContainer;
            object Id = DataBinder.Eval(vgContainer.DataItem, "Listino.Id");

            vgSender.ClientSideEvents.CheckedChanged = string.Format("function(s,e) {{ OnPriceListGridCheckBoxCheckedChanged(s, e, '{0}') }}", DataBinder.Eval(vgContainer.DataItem, "Listino.Id"));
        }


        /// <summary>
        /// Mails the requester whether their brand request was accepted or rejected. The brand
        /// description is placed in both the subject and the first part of the body, and the
        /// accepted or rejected text is appended. No mail goes out without a requester email. Any
        /// exception, including a missing brand, is caught, so the caller's saved decision stands.
        /// </summary>
        public void SendMail(velsaVex.Models.RichiestaBrand RichiestaBrand, bool Accepted)
        {
            try
            {
                if (RichiestaBrand != null)
                {
                    if (RichiestaBrand.RifUser != null)
                    {
                        if (!string.IsNullOrEmpty(RichiestaBrand.RifUser.Email))
                        {
                            string vgRecipient = RichiestaBrand.RifUser.Email;

                            string vgBody = string.Format(Resources.velsaVexResource.SendMailBrandBrandAccessibility1, RichiestaBrand.RifBrand.Descrizione);
                            if (Accepted)
                            {
                                vgBody += Resources.velsaVexResource.SendMailBrandBrandAccessibility2;
                            }
                            else
                            {
                                vgBody += Resources.velsaVexResource.SendMailBrandBrandAccessibility3;
                            }

                            string vgSubject = string.Format(Resources.velsaVexResource.SendMailBrandBrandAccessibilitySubject, RichiestaBrand.RifBrand.Descrizione);
                            if (Accepted)
                            {
                                vgSubject += Resources.velsaVexResource.SendMailBrandBrandAccessibilitySubjectAccepted;
                            }
                            else
                            {
                                vgSubject += Resources.velsaVexResource.SendMailBrandBrandAccessibilitySubjectNotAccepted;
                            }

                            ArticleImport.CustomerLogger.SendMail(vgSubject, vgBody, vgRecipient, true, false, true, null, null);
                        }
                    }
                }
            }
            catch
            {
                //non blocco l'esecuzione
            }
        }

        /// <summary>
        /// The forward column of the pending-requests grid is shown only to the Apice and
        /// Administrator types. For any other type it is hidden, and without a logged-in user the
        /// grid is left unchanged.
        /// </summary>
        protected void GridPendingRequests_DataBound(object sender, EventArgs e)
        {
            if (!(Session["LoggedUser"] is LoginUser))
            {
                return;
            }

            LoginUser vgLoginUser = (LoginUser)Session["LoggedUser"];

            //nascondi la colonna in caso di Brand Manager e di Brand che non è Brand Manager Apice o Administrator

            if (sender is ASPxGridView)
            {
                bool vgVisibility = false;
                if (vgLoginUser.Tipo == TipoUser.BrandManagerApice || vgLoginUser.Tipo == TipoUser.BrandManagerAdministrator)
                {
                    vgVisibility = true;
                }
                ((ASPxGridView)sender).Columns["ImoltroColumn"].Visible = vgVisibility;
            }
        }

        /// <summary>
        /// Restores the header checkbox from the per-popup session flag, when one is stored.
        /// Otherwise the checkbox keeps its own value. Its client handler is wired in both cases.
        /// </summary>
        protected void CheckAllPriceLists_Load(object sender, EventArgs e)
        {

            if (sender is ASPxCheckBox)
            {
                ASPxCheckBox vgCheck = (ASPxCheckBox)sender;
                if (Session["AllPriceListsSelected" + SessionGuid.Value] is bool)
                {
                    
                    vgCheck.Value = (bool)Session["AllPriceListsSelected" + SessionGuid.Value];
                }
                
                vgCheck.ClientSideEvents.CheckedChanged = string.Format("function(s,e) {{ OnHeaderCheckedChanged(s, e) }}");
            }
        }




        /// <summary>
        /// Mails the recipient user about a request, built from the brand label and the requester's
        /// registry data. Null-conditional access lets missing registry parts be formatted as
        /// empty. The address fields come from the first address of any type, unlike the registry
        /// popup, which uses Principale. It returns the mail call's result, or false on any
        /// exception, such as a null recipient.
        /// </summary>
        public bool SendNewRequestMail(RichiestaBrand Richiesta, LoginUser  LoginUserTo, LoginUser LoginUserFrom, Anagrafica  LoginUserFromAnagrafica)
        {
            try
            {

                
                string vgRecipient = LoginUserTo.Email;


                string vgTitle = string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitle, Richiesta.RifBrand.Label, LoginUserFromAnagrafica?.Ragionesociale);
                string vgBody = string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitleDetail1, Richiesta.RifBrand.Label);
                vgBody += string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitleDetailRagioneSociale, LoginUserFromAnagrafica?.Ragionesociale);
                vgBody += string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitleDetailIndirizzo, LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Indirizzo);
                vgBody += string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitleDetailLocalita, LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Localita);
                vgBody += string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitleDetailProvincia, LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Provincia);
                vgBody += string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitleDetailCAP, LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.Cap);
                vgBody += string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitleDetailNazione, LoginUserFromAnagrafica?.Indirizzi?.FirstOrDefault()?.RifCountry?.Descrizione);

                vgBody += string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitleTelephone, LoginUserFromAnagrafica?.Telefono);
                vgBody += string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitleEmail, LoginUserFromAnagrafica?.Email);

                vgBody += string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitleDetail2, LoginUserFrom.CognomeNome);

                vgBody += string.Format(Resources.velsaVexResource.CommonMemailNewRequestTitleDetail3);

                vgBody += string.Format(Resources.velsaVexResource.CommonMemailNewRequestDetailRequestDate);

                return ArticleImport.CustomerLogger.SendMail(vgTitle, vgBody, vgRecipient, true, false, true, null, null);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Toggles the expiry filter and binds the grid to a freshly selected list. When the filter
        /// is on, the list omits rows whose validity date is before today. The session list that
        /// ButtonOK_Click reads is not touched, so the filter changes what is shown, not which
        /// lists are granted.
        /// </summary>
        protected void BtnFilter_Click(object sender, EventArgs e)
        {
            BtnFilter.Checked = !BtnFilter.Checked;
          
            List<ListinoWithGrantRevoke> vgControllers = (List<ListinoWithGrantRevoke>)ListsDataSource.Select();

            if (BtnFilter.Checked)
            {
                // Rows without a validity date are kept. The date strings are parsed with the
                // current culture.
                int vgResult = vgControllers.RemoveAll(x => !string.IsNullOrEmpty(x.Listino.DataValidita) && DateTime.Parse(x.Listino.DataValidita) < DateTime.Today);
            }
            
            GridListini.DataSource = vgControllers;
            GridListini.DataBind();
        }
    }

}
