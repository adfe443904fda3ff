/*
 * Shows one support ticket's header and its message thread, and lets the signed-in user add or
 * edit messages and attach files. The ticket id comes from the "id" query string. Page_Load fills
 * the header labels, shows the grid only when the user has an active help desk, and rotates a
 * per-request token that the OK handler checks so a resubmitted form does not save twice. New or
 * edited messages go through ButtonOK_Click, which also marks the parent ticket as modified and
 * mails the other party. An attachment takes two postbacks: ButtonNewAttachment_Click seeds a
 * session slot keyed by the SessionId hidden field, the upload callback fills it with name, bytes
 * and size, and AttachmentOkButton_Click1 posts a detail record, writes the file into a folder
 * named by ticket and detail ids, then empties the slot.
 */
using ArticleImport;
using velsaVex.Administration;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity.Validation;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace velsaVex.DIM
{
    public partial class TicketsDetails : Administration.BaseClass
    {
        /// <summary>
        /// Page_Load sets this when the posted ViewState token differs from the one in session.
        /// ButtonOK_Click runs later in the same request and reads it to skip saving.
        /// </summary>
        public bool IsPageRefresh = false;

        /// <summary>
        /// The master page can only be switched in PreInit. thm=empty swaps in Site.Master; any
        /// other or absent value keeps the page's declared master.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(Request.QueryString["thm"]))
            {
                if (Request.QueryString["thm"] == "empty")
                {
                    Page.MasterPageFile = "~/Site.Master";
                }
            }
        }
           

        protected void Page_Init(object sender, EventArgs e)
        {
            
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The back link is shown only when id and tat are both present and the session holds a
            // LoginUser. tat is passed on as thd, together with thm=empty.
            if (!String.IsNullOrEmpty(Request.QueryString["id"]))
            {
                if (!String.IsNullOrEmpty(Request.QueryString["tat"]))
                {
                    if (Session[SessionConstantsLogin.LoginUserParameter] != null)
                    {
                        if (Session[SessionConstantsLogin.LoginUserParameter] is LoginUser)
                        {
                            ReturnToTickets.Visible = true;
                            ReturnToTickets.HRef = ConfigurationManager.AppSettings["iQuoteLocalService"] + "/DIM/TicketDetails.aspx?thm=empty&id=" + Request.QueryString["id"] + "&thd=" + Request.QueryString["tat"];
                        }
                    }
                }
            }

            // Loads the ticket again only to show "#" plus PhoneTicket. Nothing is shown when the
            // id does not parse or PhoneTicket is -1.
            this.GetTicketNumber();

            // Each request writes a new GUID to both ViewState and Session, so a normal postback
            // sends back the value the server last issued. Example: postback B of form A compares
            // g1 with g1, matches, and rotates both to g2. Pressing refresh then resends A's post
            // with g1 while the session holds g2, so IsPageRefresh becomes true.
            if (!IsPostBack)
            {
                ViewState["PageGUID"] = Guid.NewGuid().ToString();
                Session["PageGUID"] = ViewState["PageGUID"].ToString();
            }
            else
            {
                try
                {
                    if (ViewState["PageGUID"] != null)
                    {
                        if (Session["PageGUID"] != null)
                        {
                            if (ViewState["PageGUID"].ToString() != Session["PageGUID"].ToString())
                            {
                                IsPageRefresh = true;
                            }
                        }
                    }

                    // The token rotates on every postback, including one flagged as a refresh, so
                    // the next genuine submit of this response matches.
                    Session["PageGUID"] = Guid.NewGuid().ToString();
                    ViewState["PageGUID"] = Session["PageGUID"].ToString();
                }
                catch
                {
                    // Any failure while reading the tokens counts as a refresh, which makes
                    // ButtonOK_Click do nothing.
                    IsPageRefresh = true;
                }
            }

            // Pressing Enter in the form triggers ButtonOK.
            Page.Form.DefaultButton = this.ButtonOK.UniqueID;

            // Without an active help desk, the grid and the popup content are hidden and the
            // permission text is shown instead. The header labels below are still filled.
            if (!this.IsHelpDeskActive())
            {
                this.GridTickets.Visible = false;
                this.PopupControlContentControl.Visible = false;
                this.PermissionText.Visible = true;
                this.PermissionTextMargin.Visible = true;
            }
            else
            {
                this.GridTickets.Visible = true;
                this.PopupControlContentControl.Visible = true;
                this.PermissionText.Visible = false;
                this.PermissionTextMargin.Visible = false;
            }

            // When the id is bad or no ticket is found, GetCurrentSupportTicket registers an error
            // alert and calls ClearValues, and the labels keep their markup defaults.
            var ticket = this.GetCurrentSupportTicket();
            if (ticket != null)
            {
                this.LabelCreateDate.Text = ticket.DataCreazione.ToString();
                this.LabelLastEdit.Text = ticket.UltimaModificaData.ToString();

                if (ticket.Tipo != null)
                    this.LabelType.Text = ticket.Tipo.ToString();

                if (ticket.Product != null)
                    this.LabelProduct.Text = ticket.Product.ToString();

                // A Fixed ticket also loses the grid's title panel. A state other than Open,
                // InProgress or Fixed leaves LabelStato unchanged.
                if (ticket.Stato == TicketState.Fixed)
                {
                    this.LabelStato.Text = Resources.velsaVexResource.TicketFixed;
                    this.GridTickets.Settings.ShowTitlePanel = false;
                }

                if (ticket.Stato == TicketState.InProgress)
                {
                    this.LabelStato.Text = Resources.velsaVexResource.TicketInProgress;
                }
                if (ticket.Stato == TicketState.Open)
                {
                    this.LabelStato.Text = Resources.velsaVexResource.TicketOpen;
                }

                // Only Critical tickets show a reason. PriorityMessage is HTML-encoded because
                // Label.Text is rendered as raw markup, and the non-breaking space keeps the cell
                // from collapsing.
                if (ticket.Priority == TicketPriority.Critical)
                {
                    this.LabelPriority.Text = Resources.velsaVexResource.TicketCritical;

                    this.LabelUrgentReason.Text = Server.HtmlEncode(ticket.PriorityMessage);
                }
                else
                {
                    this.LabelUrgentReason.Text = "&nbsp;";
                }

                if (ticket.Priority == TicketPriority.Normal)
                {
                    this.LabelPriority.Text = Resources.velsaVexResource.TicketNormal;
                }

                if (ticket.Priority == TicketPriority.Minor)
                {
                    this.LabelPriority.Text = Resources.velsaVexResource.TicketMinor;
                }

                // Phone and company come from a separate anagrafica lookup for the creator. With
                // no creator, those two values stay null, and so do name and mail through the
                // null-conditional reads.
                Anagrafica anagraficaTicket = null;
                SupportTicketController supportTicketContoller = new SupportTicketController();
                if(ticket.RifUtenteCreazione != null)
                {
                    anagraficaTicket = supportTicketContoller.GetUserAnagrafica(ticket.RifUtenteCreazione.Id);
                }

                this.LabelCreatedBy.Text = ticket.RifUtenteCreazione?.CognomeNome;
                this.LabelCreatorMail.Text = ticket.RifUtenteCreazione?.Email;
                this.LabelCreatorTelephone.Text = anagraficaTicket?.Telefono;
                this.LabelCreatorAzienda.Text = anagraficaTicket?.Ragionesociale;

                // The subject is HTML-encoded before it goes into the label.
                this.LabelSubject.Text = Server.HtmlEncode(ticket.Subject);
            }
        }

        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            // A missing session user, or one that is not a LoginUser, shows the save-error alert
            // and closes the popup without saving.
            if (Session[SessionConstantsLogin.LoginUserParameter] == null ||
                (Session[SessionConstantsLogin.LoginUserParameter] != null && !(Session[SessionConstantsLogin.LoginUserParameter] is LoginUser)))
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                ClearValues();
                return;
            }

            // Page_Load set this earlier in the same request; returning here keeps a resubmitted
            // form from posting the message twice.
            if (IsPageRefresh) 
                return;

            var contoller = new SupportTicketDetailController();

            // PopupButton_Click fills IdEditedObject, while ButtonNewUser_Click and ClearValues
            // empty it. That value picks between the create and edit branches.
            if (String.IsNullOrEmpty(IdEditedObject.Value))
            {
                var obj = new SupportTicketDetail();

                obj.DataCreazione = DateTime.UtcNow;
                // The content is stored as typed. HTML encoding is applied only when
                // SendNewMessageMail builds the mail.
                obj.Content = MemoContent.Text;

                if (Session[SessionConstantsLogin.LoginUserParameter] != null)
                {
                    if (Session[SessionConstantsLogin.LoginUserParameter] is LoginUser)
                    {
                        // Only these four user types are recorded as the author. Any other type
                        // leaves RifUtenteCreazione unset, but the message is still posted.
                        if (((LoginUser)Session[SessionConstantsLogin.LoginUserParameter]).Tipo == TipoUser.SuperUser ||
                            ((LoginUser)Session[SessionConstantsLogin.LoginUserParameter]).Tipo == TipoUser.Customer ||
                            ((LoginUser)Session[SessionConstantsLogin.LoginUserParameter]).Tipo == TipoUser.CustomerAdministrator ||
                            ((LoginUser)Session[SessionConstantsLogin.LoginUserParameter]).Tipo == TipoUser.TicketUser)
                        {
                            obj.RifUtenteCreazione = (LoginUser)Session[SessionConstantsLogin.LoginUserParameter];
                        }
                    }
                }

                // The parent ticket is stamped with the current user and UTC time through
                // PutSupportTicket before the message is posted. The response is not checked.
                var ticket = this.GetCurrentSupportTicket();
                if (ticket != null)
                {
                    ticket.RifUtenteModifica = (LoginUser)Session[SessionConstantsLogin.LoginUserParameter];
                    ticket.DataModifica = DateTime.UtcNow;

                    var ticketContoller = new SupportTicketController();
                    var responseTicket = ticketContoller.PutSupportTicket(ticket.Id, ticket);
                }

                obj.RifSupportTicket = ticket;

                // The message is posted with Guid.Empty as its id. Success is judged below by
                // obj.Id no longer being Guid.Empty after the call.
                contoller.PostSupportTicketDetail(Guid.Empty, obj);

                if (obj.Id == Guid.Empty)
                {
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                }
                else
                {
                    // Who gets notified depends on the sender. Customer, TicketUser or
                    // CustomerAdministrator messages go to the user returned by FindSuperUser, if
                    // one is found; SuperUser messages go to the ticket's creator. Other types
                    // send nothing, and the mail result is ignored.
                    var loginContoller = new LoginController();
                    var loginUserAndAdde = loginContoller.FindSuperUser();
                    var user = (LoginUser)Session[SessionConstantsLogin.LoginUserParameter];

                    if (loginUserAndAdde != null)
                    {
                        if (user.Tipo == TipoUser.Customer ||
                            user.Tipo == TipoUser.TicketUser ||
                            user.Tipo == TipoUser.CustomerAdministrator)
                        {
                            var sendMessage = this.SendNewMessageMail(obj, loginUserAndAdde, user, null);
                        }
                    }

                    if (user.Tipo == TipoUser.SuperUser)
                    {
                        var sendMessage = this.SendNewMessageMail(obj, ticket.RifUtenteCreazione, user, null);
                    }
                }

                // Clearing closes the popup and rebinds the grid so the new message appears.
                ClearValues();

            }
            else if (!String.IsNullOrEmpty(IdEditedObject.Value)) 
            {
                //Edit object
                var obj = GetEditedObject(IdEditedObject.Value);
                // The message being edited was found among the data source rows by the hidden id.
                // The parent ticket is reloaded so it can be stamped as modified.
                var supportTicket = this.GetCurrentSupportTicket();

                obj.DataModifica = DateTime.UtcNow;
                obj.Content = MemoContent.Text;

                if (Session[SessionConstantsLogin.LoginUserParameter] != null)
                {
                    if (Session[SessionConstantsLogin.LoginUserParameter] is LoginUser)
                    {
                        // This list leaves out CustomerAdministrator, so for that type neither the
                        // editor nor the ticket stamp is set. The new content is still saved
                        // below.
                        if (((LoginUser)Session[SessionConstantsLogin.LoginUserParameter]).Tipo == TipoUser.SuperUser ||
                            ((LoginUser)Session[SessionConstantsLogin.LoginUserParameter]).Tipo == TipoUser.Customer ||
                            ((LoginUser)Session[SessionConstantsLogin.LoginUserParameter]).Tipo == TipoUser.TicketUser)
                        {
                            obj.RifUtenteModifica = (LoginUser)Session[SessionConstantsLogin.LoginUserParameter];

                            if(supportTicket != null)
                            {
                                supportTicket.RifUtenteModifica = (LoginUser)Session[SessionConstantsLogin.LoginUserParameter];
                                supportTicket.DataModifica = DateTime.UtcNow;

                                var ticketContoller = new SupportTicketController();
                                var ticketResponse = ticketContoller.PutSupportTicket(supportTicket.Id, supportTicket);
                            }
                        }
                    }
                }
                // Edits send no mail.
                contoller.PutSupportTicketDetail(obj.Id, obj);

                ClearValues();
            }
        }

        /// <summary>
        /// Parses the "id" query string, where a failed parse leaves Guid.Empty, and loads the
        /// ticket. On an empty id or no ticket, it registers the save-error alert, calls
        /// ClearValues and returns null. Each call does a fresh lookup, and several handlers call
        /// it within one request.
        /// </summary>
        public SupportTicket GetCurrentSupportTicket()
        {
            Guid Id;
            Guid.TryParse(Request.QueryString["id"], out Id);
            if (Id == Guid.Empty)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                ClearValues();

                return null;
            }

            var contoller = new SupportTicketController();
            var response = contoller.GetTicketById(Id);
            var ticket = response;

            if (ticket == null)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                ClearValues();
                return null;
            }

            return ticket;
        }

        /// <summary>
        /// Draws five-digit numbers until TicketNumberExists reports one as unused. Random.Next
        /// excludes its upper bound, so results lie in 10000 to 99998. The loop has no cap and runs
        /// as long as every draw is taken.
        /// </summary>
        public int CreateRandomTicketNumber()
        {
            var contoller = new SupportTicketController();

            Random randomNum = new Random();
            int generateRandomNumber = randomNum.Next(10000, 99999);

            while (contoller.TicketNumberExists(generateRandomNumber))
            {
                generateRandomNumber = randomNum.Next(10000, 99999);
            }

            return generateRandomNumber;
        }

        /// <summary>
        /// Returns null for an id that is not a GUID. Otherwise it returns the first row with that
        /// Id from the ObjectDataSource's Select result, cast to List&lt;SupportTicketDetail&gt;,
        /// or null when none matches.
        /// </summary>
        public SupportTicketDetail GetEditedObject(string Id)
        {
            Guid Guid;
            try
            {
                Guid = new Guid(Id);
            }
            catch
            {
                return null;
            }

            return ((List<SupportTicketDetail>)TicketsDetailsDataSource.Select()).Where(detail => detail.Id == Guid).FirstOrDefault();
        }

        /// <summary>
        /// The grid's link buttons carry the message id in CommandName. A matching row puts its
        /// text into the memo and its id into IdEditedObject, which sends the next OK click down
        /// the edit branch. The popup is set to open even when no row matches.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                var btn = (LinkButton)sender;
                if (!String.IsNullOrEmpty(btn.CommandName))
                {
                    //Apertura popup delete/edit
                    AddEditWindow.ShowOnPageLoad = true;

                    if (TicketsDetailsDataSource != null)
                    {
                        var obj = ((List<SupportTicketDetail>)TicketsDetailsDataSource.Select()).Where(detail => detail.Id == new Guid(btn.CommandName)).FirstOrDefault();
                        if (obj != null)
                        {
                            this.IdEditedObject.Value = obj.Id.ToString();

                            this.MemoContent.Text = obj.Content;
                            GridTickets.DataBind();
                        }
                    }
                }
            }
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
            this.AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Opens the empty popup for a new message only when the data source already holds at least
        /// one message; with none it returns without opening.
        /// </summary>
        protected void ButtonNewUser_Click(object sender, EventArgs e)
        {
            var obj = (List<SupportTicketDetail>)TicketsDetailsDataSource.Select();
            if (obj == null || (obj != null && obj.Count == 0))
            {
                return;
            }

            this.IdEditedObject.Value = null;

            this.MemoContent.Text = null;

            //Apertura popup delete/edit
            AddEditWindow.ShowOnPageLoad = true;

            //Refresh Grid
            GridTickets.DataBind();
        }

        /// <summary>
        /// Resets the popup state: empties the edit id and memo, closes both popups, drops any
        /// staged upload stored under the current SessionId key, and rebinds the grid. Many error
        /// paths call this, including GetCurrentSupportTicket.
        /// </summary>
        public void ClearValues()
        {
            this.IdEditedObject.Value = null;

            this.MemoContent.Text = null;

            //Chiusura popup delete/edit
            AddEditWindow.ShowOnPageLoad = false;

            PopupWindowNewAttachment.ShowOnPageLoad = false;

            if(this.SessionId.Value != null)
            {
                Session[SessionConstantsTickets.UploadedFilesForAttachment + this.SessionId.Value] = null;
                this.SessionId.Value = null;
            }

            //Refresh Grid
            GridTickets.DataBind();
        }

        /// <summary>
        /// Maps a bound value to a localized state label. Null gives null; a value of another type,
        /// or a TicketState other than the three handled, gives an empty string.
        /// </summary>
        public string GetStateString(object State)
        {
            if (State == null)
            {
                return null;
            }

            if (State is TicketState)
            {
                var value = (TicketState)State;

                switch (value)
                {
                    case TicketState.Open:
                        return Resources.velsaVexResource.TicketOpen;

                    case TicketState.InProgress:
                        return Resources.velsaVexResource.TicketInProgress;

                    case TicketState.Fixed:
                        return Resources.velsaVexResource.TicketFixed;

                    default:
                        break;
                }
            }

            return "";
        }

        /// <summary>
        /// Returns true when the value's text is not a valid GUID or equals Guid.Empty, because a
        /// failed TryParse also leaves Guid.Empty. Null gives false. Example: "abc" gives true, and
        /// any real non-empty GUID gives false.
        /// </summary>
        public bool IsContentFontBold(object StringGuid)
        {
            if(StringGuid == null)
            {
                return false;
            }

            Guid Guid;
            bool valid = Guid.TryParse(StringGuid.ToString(), out Guid);
            if (Guid == Guid.Empty)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void GetTicketNumber()
        {
            Guid Guid;
            Guid.TryParse(Request.QueryString["id"], out Guid);
            if (Guid != Guid.Empty)
            {
                var supportTicketController = new SupportTicketController();
                var supportTicket = supportTicketController.GetTicketById(Guid);

                if (supportTicket != null)
                {
                    // A PhoneTicket of -1 is skipped, so the label keeps its markup text.
                    if (supportTicket.PhoneTicket != -1)
                    {
                        this.TicketNumber.Text = "#" + supportTicket.PhoneTicket.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Decides help-desk access from the session user. SuperUser always has it. Customer and
        /// CustomerAdministrator find their license group with FindByRifUserId, and TicketUser with
        /// FindGroupForUser. A Rent group defers to HasActiveLicense; any other license type needs
        /// HelpDeskAttivo true and ScadenzaHelpDesk at or after the current UTC time. Example: an
        /// expiry one day in the past gives false. No session user, no group, or any other user
        /// type also gives false.
        /// </summary>
        public bool IsHelpDeskActive()
        {
            if (Session[SessionConstantsLogin.LoginUserParameter] != null)
            {
                if (Session[SessionConstantsLogin.LoginUserParameter] is LoginUser)
                {
                    
                    var user = (LoginUser)Session[SessionConstantsLogin.LoginUserParameter];

                    if (user.Tipo == TipoUser.SuperUser)
                    {
                        return true;
                    }

                    var licGroupController = new LicenseGroupController();
                    var licUserController = new LicenseUserController();

                    if (user.Tipo == TipoUser.Customer || user.Tipo == TipoUser.CustomerAdministrator)
                    {
                        var licGroup = licGroupController.FindByRifUserId(user.Id);
                        if (licGroup == null)
                        {
                            return false;
                        }
                        else
                        {
                            if (licGroup.TipoLicenza == TipoLicenza.Rent)
                            {
                                return licUserController.HasActiveLicense(licGroup.Id);
                            }
                            else
                            {
                                if (licGroup.HelpDeskAttivo != null)
                                {
                                    if (licGroup.HelpDeskAttivo == true)
                                    {
                                        if (licGroup.ScadenzaHelpDesk != null)
                                        {
                                            if (licGroup.ScadenzaHelpDesk >= DateTime.UtcNow)
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }

                            return false;
                        }                        
                    }

                    if (user.Tipo == TipoUser.TicketUser)
                    {
                        var licGroup = licGroupController.FindGroupForUser(user.Id);
                        if (licGroup == null)
                        {
                            return false;
                        }
                        else
                        {
                            if (licGroup.TipoLicenza == TipoLicenza.Rent)
                            {
                                return licUserController.HasActiveLicense(licGroup.Id);
                            }
                            else
                            {
                                if (licGroup.HelpDeskAttivo != null)
                                {
                                    if (licGroup.HelpDeskAttivo == true)
                                    {
                                        if (licGroup.ScadenzaHelpDesk != null)
                                        {
                                            if (licGroup.ScadenzaHelpDesk >= DateTime.UtcNow)
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }

                            return false;
                        }
                    }
                };
            }

            return false;
        }

        /// <summary>
        /// Replaces line feeds (char 10) with &lt;br&gt; and leaves carriage returns in place.
        /// Example: "a\r\nb" becomes "a\r&lt;br&gt;b". Null gives null.
        /// </summary>
        public string ReplaceNewLinesWithBr(object stringa)
        {
            if (stringa == null)
            {
                return null;
            }

            return stringa.ToString().Replace("" + (char)10, "<br>");
        }

        /// <summary>
        /// Builds a reply notification and sends it to LoginUserTo's mail. Without an attachment,
        /// the message text is HTML-encoded first and only then has line feeds turned into
        /// &lt;br&gt;, so the inserted tags are not encoded. That text is formatted into the title
        /// template with the sender's name and ticket number. With an attachment, the file name
        /// takes its place in the attachment templates. Any exception returns false instead of
        /// failing the postback.
        /// </summary>
        public bool SendNewMessageMail(SupportTicketDetail Message, LoginUser LoginUserTo, LoginUser LoginUserFrom, string Attachment)
        {
            try
            {
                string messageBody = "";
                string subjectLine = "";

                if (String.IsNullOrEmpty(Attachment))
                {
                    String replacedMessage = Message.Content;
                    if (Message.Content != null)
                        replacedMessage = ReplaceNewLinesWithBr(System.Web.HttpUtility.HtmlEncode(Message.Content));


                    messageBody = String.Format(Resources.velsaVexResource.NewTicketMessageReplyMessage, Message.RifSupportTicket.PhoneTicket, LoginUserFrom.CognomeNome);
                    subjectLine = String.Format(Resources.velsaVexResource.NewTicketMessageReplyTitle,
                                                                                         LoginUserFrom.CognomeNome,
                                                                                         Message.RifSupportTicket.PhoneTicket, replacedMessage
                                                                                         );
                }
                else
                {
                    messageBody = String.Format(Resources.velsaVexResource.NewTicketMessageReplyWithAttachmentMessage, Message.RifSupportTicket.PhoneTicket, LoginUserFrom.CognomeNome);
                    subjectLine = String.Format(Resources.velsaVexResource.NewTicketMessageReplyWithAttachmentTitle,
                                                                                         LoginUserFrom.CognomeNome,
                                                                                         Message.RifSupportTicket.PhoneTicket, 
                                                                                         Attachment
                                                                                         );
                }

                return CustomerLogger.SendMail(subjectLine, messageBody, LoginUserTo.Email, true, false, false, null, null);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Binds the ticket's attachment links when the repeater loads. With no ticket, the
        /// repeater is left unbound.
        /// </summary>
        protected void repLinks_Load(object sender, EventArgs e)
        {
            var ticket = this.GetCurrentSupportTicket();

            if (ticket == null)
            {
                return;
            }

            var offreteTestataBLL = new OfferteTestataBLL();
            repLinks.DataSource = offreteTestataBLL.GetAttachmentsForTicket(ticket.Id);

            repLinks.DataBind();
        }


        /// <summary>
        /// Runs in the upload control's callback and acts only when ButtonNewAttachment_Click has
        /// seeded a tuple under this SessionId. On success the tuple becomes (stored name, bytes,
        /// length), and CallbackData returns "OK;size;visible name" to the client.
        /// </summary>
        protected void UploadControl_FileUploadComplete(object sender, DevExpress.Web.FileUploadCompleteEventArgs e)
        {
            if (this.SessionId.Value != null)
            {
                if (Session[SessionConstantsTickets.UploadedFilesForAttachment + this.SessionId.Value] is Tuple<string, object, long>)
                {
                    var session = (Tuple<string, object, long>)Session[SessionConstantsTickets.UploadedFilesForAttachment + this.SessionId.Value];

                    var error = "File size limit exceeded";
                    if (e != null)
                    {
                        // A file is accepted only when it is named, non-empty and strictly under
                        // 10485760 bytes (10 × 1024 × 1024).
                        if (e.UploadedFile != null && e.UploadedFile.ContentLength < 10485760)
                        {
                            if (!string.IsNullOrEmpty(e.UploadedFile.FileName))
                            {
                                if (e.UploadedFile.ContentLength > 0)
                                {

                                    var fileName = e.UploadedFile.FileName;
                                    // A name over 90 characters keeps its first 85 plus the
                                    // extension. Example: a 100-character name ending in ".pdf"
                                    // becomes 85 + 4 = 89 characters. This shortened name is the
                                    // one later written to disk.
                                    if (e.UploadedFile.FileName.Length > 90)
                                    {

                                        var extension = Path.GetExtension(e.UploadedFile.FileName);
                                        fileName = e.UploadedFile.FileName.Substring(0, 85);
                                        fileName += extension;
                                    }

                                    // Replacing the seeded tuple with real values is what
                                    // AttachmentOkButton_Click1 checks before it saves anything.
                                    Session[SessionConstantsTickets.UploadedFilesForAttachment + this.SessionId.Value] = new Tuple<string, object, long>(fileName, e.UploadedFile.FileBytes, e.UploadedFile.ContentLength);

                                    // The display name is cut to 40 characters plus "...". The
                                    // size is shown in MB above 1048576 bytes and in KB otherwise,
                                    // rounded to two decimals. Example: 5000 bytes gives 4.88 KB,
                                    // and 2621440 bytes gives 2.5 MB.
                                    var visibleText = e.UploadedFile.FileName.Length > 40 ? e.UploadedFile.FileName.Substring(0, 40) + "..." : e.UploadedFile.FileName;

                                    var lenghtNumber = e.UploadedFile.ContentLength;

                                    string lenghtString = null;
                                    if (e.UploadedFile.ContentLength > 1048576)
                                    {
                                        lenghtString = (Math.Round((lenghtNumber / 1048576.0), 2)) + " MB";
                                    }
                                    else
                                    {
                                        lenghtString = (Math.Round((lenghtNumber / 1024.0), 2)) + " KB";
                                    }

                                    e.CallbackData = "OK;" + lenghtString + ";" + visibleText;
                                    return;
                                }
                            }
                        }

                        // A file over the limit gets "OK;10Mb;" with no name. Other rejections set
                        // no callback data and leave the tuple as seeded.
                        if (e.UploadedFile != null)
                        {
                            if (e.UploadedFile.ContentLength > 10485760)
                            {
                                error = "OK;" + "10Mb;";
                                e.CallbackData = error;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Discards the staged upload and its key, then closes the popups.
        /// </summary>
        protected void AttachmentCancelButton_Click(object sender, EventArgs e)
        {
            Session[SessionConstantsTickets.UploadedFilesForAttachment + this.SessionId.Value] = null;

            this.SessionId.Value = null;

            this.ClearValues();
        }

        /// <summary>
        /// Nothing is saved unless the SessionId slot holds a tuple with a non-empty name and a
        /// length of at least 1. Every path still ends in the cleanup below.
        /// </summary>
        protected void AttachmentOkButton_Click1(object sender, EventArgs e)
        {
            if(this.SessionId.Value != null)
            {
                if (Session[SessionConstantsTickets.UploadedFilesForAttachment + this.SessionId.Value] is Tuple<string, object, long>)
                {
                    var session = (Tuple<string, object, long>)Session[SessionConstantsTickets.UploadedFilesForAttachment + this.SessionId.Value];

                    if(session == null)
                    {
                        this.ClearValues();
                        return;
                    }

                    if(session != null)
                    {
                        if(session.Item3 < 1)
                        {
                            this.ClearValues();
                            return;
                        }
                        else if(String.IsNullOrEmpty(session.Item1))
                        {
                            this.ClearValues();
                            return;
                        }
                    }

                    Guid Id = Guid.Empty;
                    Guid.TryParse(Request.QueryString["id"], out Id);
                    // Response.Redirect ends the request, so a missing id never reaches the detail
                    // creation.
                    if (Id == Guid.Empty)
                    {
                        Response.Redirect("~/DISCoverServices.aspx");
                    }

                    // The detail is posted, and the ticket stamped, before any file work, because
                    // the detail's Id names the folder the file goes into. The folder is the
                    // configured private attachment path formatted with the ticket id, with the
                    // detail id as a subfolder.
                    var obj = this.CreateAttachmentTicketDetail();
                    var supportTicket = this.GetCurrentSupportTicket();
                    if (obj == null || supportTicket == null)
                    {
                        this.ClearValues();
                        return;
                    }

                    var offreteTestataBLL = new OfferteTestataBLL();

                    var base_path = String.Format(Configurations.TicketAttachmentPrivatePath, offreteTestataBLL.GetPrivateAttachmentPath(null), supportTicket.Id);
                    // Creation errors are swallowed and existence is checked again. Any failure to
                    // obtain either folder ends in ClearValues with no file and no mail.
                    if (!Directory.Exists(base_path))
                    {
                        try
                        {
                            Directory.CreateDirectory(base_path);
                        }
                        catch { }
                    }

                    if (!Directory.Exists(base_path))
                    {
                        this.ClearValues();
                        return;
                    }

                    var path = String.Format(@"{0}\{1}", base_path, obj.Id);
                    if (!Directory.Exists(path))
                    {
                        try
                        {
                            Directory.CreateDirectory(path);
                        }
                        catch { }
                    }

                    if (!Directory.Exists(path))
                    {
                        this.ClearValues();
                        return;
                    }

                    //Save attachment
                    bool AttachmentOK = false;
                    try
                    {
                        // Only the last path segment of the stored name is used, and empty, "." or
                        // ".." is rejected, so the file is written directly inside the detail's
                        // folder. The bytes are the array the upload callback stored.
                        var attachmentFileName = Path.GetFileName(session.Item1);
                        if (String.IsNullOrEmpty(attachmentFileName) || attachmentFileName == "." || attachmentFileName == "..")
                        {
                            throw new ArgumentException("Invalid file name");
                        }

                        System.IO.File.WriteAllBytes(String.Format(@"{0}\{1}", path, attachmentFileName),session.Item2 as Byte[]);
                        AttachmentOK = true;
                    }
                    catch (Exception)
                    {
                        AttachmentOK = false;
                    }


                    // Uses the same mail rules as ButtonOK_Click, but passes the file name so the
                    // attachment templates are used. A failed write sends no mail.
                    if (AttachmentOK)
                    {
                        var loginContoller = new LoginController();
                        var loginUserAndAdde = loginContoller.FindSuperUser();
                        var user = (LoginUser)Session[SessionConstantsLogin.LoginUserParameter];

                        if (loginUserAndAdde != null)
                        {
                            if (user.Tipo == TipoUser.Customer ||
                                user.Tipo == TipoUser.TicketUser ||
                                user.Tipo == TipoUser.CustomerAdministrator)
                            {
                                var sendMessage = this.SendNewMessageMail(obj, loginUserAndAdde, user, session.Item1);
                            }
                        }

                        if (user.Tipo == TipoUser.SuperUser)
                        {
                            var sendMessage = SendNewMessageMail(obj, supportTicket.RifUtenteCreazione, user, session.Item1);
                        }
                    };
                }
            }

            //Chiusura finestra
            Session[SessionConstantsTickets.UploadedFilesForAttachment + this.SessionId.Value] = null;

            // Reached on every path that does not return early, whether or not a tuple was staged.
            this.ClearValues();
        }

        /// <summary>
        /// Requires at least one existing message, as ButtonNewUser_Click does. A fresh GUID in
        /// SessionId keys a session slot for this popup. The slot is seeded with (null, null, 0) so
        /// the upload callback's type check passes and a zero length means nothing was uploaded.
        /// </summary>
        protected void ButtonNewAttachment_Click(object sender, EventArgs e)
        {
            var obj = (List<SupportTicketDetail>)TicketsDetailsDataSource.Select();
            if (obj == null || (obj != null && obj.Count == 0))
            {
                return;
            }

            //Refresh Grid
            GridTickets.DataBind();

            this.PopupWindowNewAttachment.ShowOnPageLoad = true;

            this.SessionId.Value = Guid.NewGuid().ToString();
            Session[SessionConstantsTickets.UploadedFilesForAttachment + this.SessionId.Value] = new Tuple<string, object, long>(null, null, 0);
        }


        /// <summary>
        /// Follows the same author and ticket-stamp rules as the new-message branch of
        /// ButtonOK_Click, but with no content. Returns the posted detail. It returns null with the
        /// save-error alert when the session has no LoginUser or the post leaves Id as Guid.Empty.
        /// </summary>
        public SupportTicketDetail CreateAttachmentTicketDetail()
        {
            if (Session[SessionConstantsLogin.LoginUserParameter] == null ||
                (Session[SessionConstantsLogin.LoginUserParameter] != null && !(Session[SessionConstantsLogin.LoginUserParameter] is LoginUser)))
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                ClearValues();

                return null;
            }

            var contoller = new SupportTicketDetailController();

            var obj = new SupportTicketDetail();

            obj.DataCreazione = DateTime.UtcNow;

            if (Session[SessionConstantsLogin.LoginUserParameter] != null)
            {
                if (Session[SessionConstantsLogin.LoginUserParameter] is LoginUser)
                {
                    if (((LoginUser)Session[SessionConstantsLogin.LoginUserParameter]).Tipo == TipoUser.SuperUser ||
                        ((LoginUser)Session[SessionConstantsLogin.LoginUserParameter]).Tipo == TipoUser.Customer ||
                        ((LoginUser)Session[SessionConstantsLogin.LoginUserParameter]).Tipo == TipoUser.CustomerAdministrator ||
                        ((LoginUser)Session[SessionConstantsLogin.LoginUserParameter]).Tipo == TipoUser.TicketUser)
                    {
                        obj.RifUtenteCreazione = (LoginUser)Session[SessionConstantsLogin.LoginUserParameter];
                    }
                }
            }

            var ticket = this.GetCurrentSupportTicket();
            if (ticket != null)
            {
                ticket.RifUtenteModifica = (LoginUser)Session[SessionConstantsLogin.LoginUserParameter];
                ticket.DataModifica = DateTime.UtcNow;

                var ticketContoller = new SupportTicketController();
                var ticketResponse = ticketContoller.PutSupportTicket(ticket.Id, ticket);
            }

            obj.RifSupportTicket = ticket;

           
            contoller.PostSupportTicketDetail(Guid.Empty, obj);

            if (obj.Id == Guid.Empty)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                return null;
            }
            else
            {
                return obj;
            }
        }

        /// <summary>
        /// Points the upload control's temporary folder at the configured path under
        /// IQuoteContext.LibPath, creating the folder if needed. If the folder cannot be created,
        /// the control keeps its own setting.
        /// </summary>
        protected void UploadControl_Load(object sender, EventArgs e)
        {
            var base_path = String.Format(Configurations.TicketAttachmentTemporaryPath, DAL.IQuoteContext.LibPath);
            //Create directory if doesn't exist
            if (!System.IO.Directory.Exists(base_path))
            {
                try
                {
                    var directory = System.IO.Directory.CreateDirectory(base_path);
                }
                catch { }
            }

            if (System.IO.Directory.Exists(base_path))
            {
                UploadControl.AdvancedModeSettings.TemporaryFolder = base_path;
            }
        }
    }
}
