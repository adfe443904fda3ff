/*
 * Runs a support-ticket page that lists tickets in a grid and opens a popup to create, edit or
 * reopen a ticket with its first message and file attachments. It also closes a ticket with a
 * closing message and mails the account found by FindSuperUser when a non-superuser creates or
 * reopens a ticket. The LoginUser stored in Session["LoggedUser"] decides what is shown and what
 * can be edited, and IsHelpDeskActive hides the grid when the user's licence group has no active
 * help desk. The hidden field IdEditedObject holds the Id of the ticket in the popup, and an empty
 * value means a new ticket. The hidden field SessionId keys a session list of pending uploads:
 * UploadControl_FileUploadComplete fills it, AddUploadedFiles writes it to disk after a save, and
 * ClearValues releases it and resets the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DevExpress.Web;
using System.Net.Http;
using System.Drawing;
using velsaVex.Models;
using velsaVex.Controllers;
using System.IO;
using velsaVex.BLL;
using ArticleImport;

namespace velsaVex.DIM
{
    public partial class Tickets : velsaVex.Administration.BaseClass
    {
        // Indica se la pagina è stata refreshata (sia tramite l'apposito pulsante sia tramite il pulsante back del browser)
        public bool IsPageRefresh = false;

        /// <summary>
        /// Query-string login runs here because ASP.NET only accepts a change to MasterPageFile
        /// during PreInit, and SetDimUserFromQueryParams switches the master page on a successful
        /// login.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e)
        {
            //imposta master predefinito
            SetDimUserFromQueryParams();
        }

        /// <summary>
        /// The change-password panel can only be shown when the active master is
        /// DIMEmptyMasterPage, because ShowChangePassword is reached through that type.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            // Verifica l'utenza per visualizzare il pannello di cambio password
            if (Master is DIMEmptyMasterPage)
            {
                // Checks for null before unboxing, because casting a missing session entry to
                // Boolean would throw.
                if (Session["CambioPassword"] != null)
                {
                    if ((Boolean)Session["CambioPassword"] == true)
                    {
                        (Master as DIMEmptyMasterPage).ShowChangePassword();
                    }
                }
            }
        }

        /// <summary>
        /// Detects resubmitted forms. On the first GET, one GUID A is stored in both ViewState and
        /// session. A postback from that render carries A, which matches the session, and then a
        /// new GUID B replaces both. If the browser resubmits an older form that still carries A
        /// while the session holds B, the values differ and IsPageRefresh becomes true.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // CONTROLLO REFRESH PAGINA
            if (!IsPostBack)
            {
                /// La prima volta che la pagina viene caricata, genero l'identificativo unico della pagina nel ViewState
                this.ViewState["__PAGEUNIQUEID__"] = Guid.NewGuid().ToString();
                /// Memorizza l'identificativo unico della pagina in sessione
                Session["__OLDUNIQUEID__"] = this.ViewState["__PAGEUNIQUEID__"].ToString();
            }
            else
            {
                // Successivamente utilizzo l'identificativo memorizzato in sessione per verificare se la pagina è stata refreshata
                // tramite il pulsante o il pulsante back.   
                try
                {
                    // The comparison only happens when both values exist, so a missing ViewState
                    // or session value leaves IsPageRefresh false.
                    if (ViewState["__PAGEUNIQUEID__"] != null)
                    {
                        if (Session["__OLDUNIQUEID__"] != null)
                        {
                            if (this.ViewState["__PAGEUNIQUEID__"].ToString() != Session["__OLDUNIQUEID__"].ToString())
                            {
                                IsPageRefresh = true;
                            }
                        }
                    }

                    // Devo rigenerare ogni volta l'identificativo unico di sessione, in quanto viene memorizza alla prima 
                    // chiamata della pagina.
                    Session["__OLDUNIQUEID__"] = System.Guid.NewGuid().ToString();
                    // ViewState and session receive the same new value, so the next postback from
                    // this render compares equal and is not flagged.
                    this.ViewState["__PAGEUNIQUEID__"] = Session["__OLDUNIQUEID__"].ToString();
                }
                catch // Se l'identificativo unico non è valido automaticamente viene rilanciata la pagina
                {
                    // Any exception while reading or comparing the identifiers is treated as a
                    // refresh.
                    IsPageRefresh = true;
                }
            }

            // FlagHelpDesk Attivo
            if (!IsHelpDeskActive())
            {
                // Without an active help desk, the grid and the popup content are hidden and only
                // the permission message is shown.
                GridTickets.Visible = false;
                PopupControlContentControl.Visible = false;
                PermissionText.Visible = true;
                PermissionTextMargin.Visible = true;
            }
            else
            {
                GridTickets.Visible = true;
                PopupControlContentControl.Visible = true;
                PermissionText.Visible = false;
                PermissionTextMargin.Visible = false;
            }

            // Colonna Azienda visibile solo per superuser
            if (Session["LoggedUser"] != null)
            {
                if (Session["LoggedUser"] is LoginUser)
                {
                    if (((LoginUser)Session["LoggedUser"]).Tipo == velsaVex.Enums.TipoUser.SuperUser)
                    {
                        // The company column is shown only when the session user is a LoginUser of
                        // type SuperUser, and every other case hides it. The column key string
                        // must match the grid's column name exactly.
                        GridTickets.Columns["Azienda______"].Visible = true;
                    }
                    else
                    {
                        GridTickets.Columns["Azienda______"].Visible = false;
                    }
                }
                else
                {
                    GridTickets.Columns["Azienda______"].Visible = false;
                }
            }
            else
            {
                GridTickets.Columns["Azienda______"].Visible = false;
            }

            // Il campo imposta la pressione del tasto invio del popup associato
            this.Page.Form.DefaultButton = this.EmptyButton.UniqueID;
        }

        /// <summary>
        /// One handler serves both create and edit, chosen by whether IdEditedObject is empty.
        /// Create builds a ticket from the popup controls, validates the priority message and
        /// subject, posts the ticket and then its first detail, stores the uploaded files and sends
        /// the mail. Edit reloads the stored ticket, applies the popup values and the reopen rules,
        /// puts the ticket, stores the files and may update the first message and send the reopen
        /// mail.
        /// </summary>
        public void ButtonOK_Click(object sender, EventArgs e)
        {

            // Verifica che la variabile Session["LoggedUser"] sia settata
            if (Session["LoggedUser"] == null ||
                (Session["LoggedUser"] != null && !(Session["LoggedUser"] is LoginUser)))
            {
                // When no LoginUser is in session, this shows the save-error alert and resets the
                // popup through ClearValues.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                    "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                ClearValues();
            }



            // Salvataggio della "testata" del ticket
            SupportTicketController scontroller = new SupportTicketController();

            // An empty hidden Id means the popup was opened by ButtonNewUser_Click for a new
            // ticket.
            if (String.IsNullOrEmpty(this.IdEditedObject.Value))
            {
                SupportTicket newObject = new SupportTicket();
                // Creation and modification timestamps are always stored in UTC in this page.
                newObject.DataCreazione = DateTime.UtcNow;
                newObject.Subject = this.MemoSubject.Text;

                // Priorita
                int PriorityIndex = Int32.Parse(ComboboxPriorita.SelectedItem.Value.ToString());
                // Combo item values are integer strings cast straight to the enum, so each item
                // value must equal the enum member's numeric value. Int32.Parse throws on a
                // non-numeric value, and a combo with no selection throws on SelectedItem.Value.
                newObject.Priority = (velsaVex.Models.TicketPriority)PriorityIndex;
                if (newObject.Priority == velsaVex.Models.TicketPriority.Critical)
                {
                    // The priority message is kept only for Critical tickets, and any other
                    // priority stores null so no stale message remains.
                    newObject.PriorityMessage = this.MemoPriorityMessage.Text;
                }
                else
                {
                    newObject.PriorityMessage = null;
                }

                // Prodotto
                int ProductIndex = Int32.Parse(ComboboxProdotto.SelectedItem.Value.ToString());
                newObject.Product = (velsaVex.Models.TicketProduct)ProductIndex;

                // Tipo
                int TipoIndex = Int32.Parse(this.ComboboxTipo.SelectedItem.Value.ToString());
                newObject.Tipo = (velsaVex.Models.TicketType)TipoIndex;

                if (Session["LoggedUser"] != null)
                {
                    if (Session["LoggedUser"] is LoginUser)
                    {
                        // A superuser chooses the state and the creating user from the combos, and
                        // any other user gets state Open with themselves as creator.
                        if (((LoginUser)Session["LoggedUser"]).Tipo == velsaVex.Enums.TipoUser.SuperUser)
                        {
                            // Stato
                            int StateIndex = Int32.Parse(ComboboxStato.SelectedItem.Value.ToString());
                            newObject.Stato = (velsaVex.Models.TicketState)StateIndex;

                            // Finds the chosen user by comparing Guids over the list from
                            // LoginUsersDataSource. new Guid throws if the combo value is not a
                            // GUID, and FirstOrDefault yields null when no user matches.
                            newObject.RifUtenteCreazione = ((List<LoginUser>)this.LoginUsersDataSource.Select()).Where((item) => item.Id == new Guid(this.ComboboxUsers.SelectedItem.Value.ToString())).FirstOrDefault();
                        }
                        else
                        {
                            // Stato
                            newObject.Stato = velsaVex.Models.TicketState.Open;
                            newObject.RifUtenteCreazione = (LoginUser)Session["LoggedUser"];
                        }
                    }
                    else
                    {
                        // Stato
                        newObject.Stato = velsaVex.Models.TicketState.Open;
                        newObject.RifUtenteCreazione = (LoginUser)Session["LoggedUser"];
                    }
                }
                else
                {
                    // Stato
                    newObject.Stato = velsaVex.Models.TicketState.Open;
                    // With no session user this branch still sets state Open, and the cast of the
                    // missing entry assigns a null creator.
                    newObject.RifUtenteCreazione = (LoginUser)Session["LoggedUser"];
                }

                // NTT
                if (newObject.Stato == velsaVex.Models.TicketState.Fixed)
                {
                    // PhoneTicket -1 marks a ticket with no number: the popup shows "-" and
                    // GetPhoneTicketToShow hides it. Any state other than Fixed gets a fresh
                    // random five-digit number.
                    newObject.PhoneTicket = -1;
                }
                else
                {
                    newObject.PhoneTicket = this.CreateRandomTicketNumber();
                }

                // CONTROLLO PRIORITY MESSAGE
                if (newObject.Priority == velsaVex.Models.TicketPriority.Critical &&
                    (String.IsNullOrWhiteSpace(newObject.PriorityMessage) ||
                    (String.IsNullOrWhiteSpace(newObject.PriorityMessage) || newObject.PriorityMessage.TrimEnd(' ').Length < 5)))
                {
                    // A Critical ticket needs a priority message of at least 5 characters after
                    // trailing spaces are trimmed; for example "help  " trims to "help", length 4,
                    // and is rejected. The return happens before anything is saved, and since
                    // ClearValues is not called the popup keeps its input.
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                    "alert('" + Resources.velsaVexResource.ErrorNotSetPriorityMessage + "');", true);
                    return;
                }

                // CONTROLLO SUBJECT
                if (string.IsNullOrWhiteSpace(newObject.Subject) ||
                    (newObject.Subject.TrimEnd(' ').Length < 13) ||
                    CustomerLogger.HasFewDistinctCharacters(newObject.Subject))
                {
                    // The subject must have at least 13 characters after trimming trailing spaces
                    // and must not be flagged by CustomerLogger.HasFewDistinctCharacters. The
                    // resource text is JavaScript-encoded because it is placed inside a
                    // single-quoted alert string.
                    string message = HttpUtility.JavaScriptStringEncode(Resources.velsaVexResource.NoSubjectInserted);
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                    "alert('" + message + "');", true);
                    return;
                }




                // Success is judged from the ticket object itself: if its Id is still Guid.Empty
                // after PostSupportTicket, the save is reported as failed and no detail, file or
                // mail follows.
                scontroller.PostSupportTicket(System.Guid.Empty, newObject);
                if (newObject.Id == System.Guid.Empty)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                    "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                }
                else
                {
                    // The body text becomes the ticket's first detail, with the same creator as
                    // the ticket and a reference to the saved ticket.
                    SupportTicketDetailController dController = new SupportTicketDetailController();
                    SupportTicketDetail newObjectDetail = new SupportTicketDetail();
                    newObjectDetail.Content = this.MemoFirstSupportTicketDetail.Text;
                    newObjectDetail.RifUtenteCreazione = newObject.RifUtenteCreazione;
                    newObjectDetail.DataCreazione = DateTime.UtcNow;
                    newObjectDetail.RifSupportTicket = newObject;

                    // The detail is posted under its own Id, unlike the ticket, which was posted
                    // with Guid.Empty.
                    dController.PostSupportTicketDetail(newObjectDetail.Id, newObjectDetail);

                    // Salvataggio files
                    this.AddUploadedFiles(newObject.Id);

                    // Invio mail al created
                    if (Session["LoggedUser"] is LoginUser)
                    {
                        // Only tickets created by non-superusers trigger the new-ticket mail, and
                        // the mail result does not affect the page.
                        if (((LoginUser)Session["LoggedUser"]).Tipo != velsaVex.Enums.TipoUser.SuperUser)
                        {
                            bool invioMailnew = this.SendNewTicketMail(newObject, newObjectDetail, false);
                        }
                    }
                }

                // Closes the popup, rebinds the grid and frees the upload list, then returns so
                // the edit branch below is not evaluated.
                ClearValues();
                return;
            }

            if (!String.IsNullOrEmpty(this.IdEditedObject.Value))
            {
                // Reloads the stored ticket by Id from TicketsDataSource so that fields not
                // present in the popup keep their saved values.
                SupportTicket editedObject = GetEditedObject(this.IdEditedObject.Value);
                editedObject.DataModifica = DateTime.UtcNow;
                editedObject.Subject = this.MemoSubject.Text;

                // Priorita
                int PriorityIndex = Int32.Parse(ComboboxPriorita.SelectedItem.Value.ToString());
                editedObject.Priority = (velsaVex.Models.TicketPriority)PriorityIndex;
                if (editedObject.Priority == velsaVex.Models.TicketPriority.Critical)
                {
                    editedObject.PriorityMessage = this.MemoPriorityMessage.Text;
                }
                else
                {
                    editedObject.PriorityMessage = null;
                }

                // Prodotto
                int ProductIndex = Int32.Parse(ComboboxProdotto.SelectedItem.Value.ToString());
                editedObject.Product = (velsaVex.Models.TicketProduct)ProductIndex;

                // Tipo
                int TipoIndex = Int32.Parse(this.ComboboxTipo.SelectedItem.Value.ToString());
                editedObject.Tipo = (velsaVex.Models.TicketType)TipoIndex;

                // Stays false unless a customer-side user reopens a ticket below, which is the
                // only case that sends the reopen mail.
                bool invioMail = false;

                if (Session["LoggedUser"] != null)
                {
                    if (Session["LoggedUser"] is LoginUser)
                    {
                        // Only a superuser can change the state and the creating user on edit, and
                        // other users keep the stored values.
                        if (((LoginUser)Session["LoggedUser"]).Tipo == velsaVex.Enums.TipoUser.SuperUser)
                        {
                            // Stato
                            int StateIndex = Int32.Parse(ComboboxStato.SelectedItem.Value.ToString());
                            editedObject.Stato = (velsaVex.Models.TicketState)StateIndex;

                            LoginUser loginUser = ((List<LoginUser>)this.LoginUsersDataSource.Select()).Where((item) => item.Id == new Guid(this.ComboboxUsers.SelectedItem.Value.ToString())).FirstOrDefault();
                            editedObject.RifUtenteCreazione = loginUser;
                        }
                    }
                }


                // The modifier is always the session user, whatever role it has.
                editedObject.RifUtenteModifica = (LoginUser)Session["LoggedUser"];

                // A ticket with PhoneTicket -1 is being saved again after being fixed, so it
                // receives a new number. A Customer, TicketUser or CustomerAdministrator also
                // moves it back to Open and triggers the reopen mail, while a superuser keeps the
                // state chosen in the combo.
                if (editedObject.PhoneTicket == -1)
                {
                    editedObject.PhoneTicket = CreateRandomTicketNumber();
                    if (Session["LoggedUser"] != null)
                    {
                        if (Session["LoggedUser"] is LoginUser)
                        {
                            if (((LoginUser)Session["LoggedUser"]).Tipo == velsaVex.Enums.TipoUser.Customer ||
                                ((LoginUser)Session["LoggedUser"]).Tipo == velsaVex.Enums.TipoUser.TicketUser ||
                                ((LoginUser)Session["LoggedUser"]).Tipo == velsaVex.Enums.TipoUser.CustomerAdministrator)
                            {
                                // Stato
                                editedObject.Stato = velsaVex.Models.TicketState.Open;

                                invioMail = true;
                            }
                        }
                    }
                }

                // This runs after the reopen step so that a final state of Fixed always wins. For
                // example, a superuser who saves a fixed ticket still marked Fixed gets a random
                // number at the step above, which is then reset here to -1.
                if (editedObject.Stato == velsaVex.Models.TicketState.Fixed)
                {
                    editedObject.PhoneTicket = -1;
                }

                // The ticket is saved first, and its Id then names the folder that receives the
                // uploaded files.
                scontroller.PutSupportTicket(editedObject.Id, editedObject);
                this.AddUploadedFiles(editedObject.Id);


                // Solo se non è in sola lettura verifica se modificare anche il messaggio principale
                if (!this.MemoFirstSupportTicketDetail.ReadOnly)
                {


                    // Salvataggio aggiunta messaggio / modifica
                    SupportTicketDetailController dcontroller = new SupportTicketDetailController();
                    // The first message is writable only when it is the ticket's sole detail (see
                    // PopupButton_Click), so a read-only memo means replies exist and the stored
                    // text is left untouched.
                    SupportTicketDetail dobject = dcontroller.GetFirstDetailForTicket(editedObject.Id);
                    if (dobject != null)
                    {
                        dobject.Content = this.MemoFirstSupportTicketDetail.Text;
                        dobject.RifUtenteModifica = (LoginUser)Session["LoggedUser"];
                        dobject.DataModifica = DateTime.UtcNow;
                        var dres = dcontroller.PutSupportTicketDetail(dobject.Id, dobject);
                    }
                }

                if (invioMail)
                {
                    // The reopen mail reads the first detail again after the update, so it carries
                    // any text just saved.
                    SupportTicketDetail firstDetail = new SupportTicketDetailController().GetFirstDetailForTicket(editedObject.Id);
                    if (firstDetail != null)
                    {
                        bool invioMailnew = SendNewTicketMail(editedObject, firstDetail, true);
                    }
                }
                ClearValues();
            }
        }

        /// <summary>
        /// Draws numbers until the controller reports one not already used, with one existence
        /// query per attempt. Random.Next excludes its upper bound, so values run from 10000 to
        /// 99998. A new clock-seeded Random is created on each call.
        /// </summary>
        public int CreateRandomTicketNumber()
        {
            SupportTicketController ticketController = new SupportTicketController();
            Random random = new Random();
            int randomNumber = random.Next(10000, 99999);
            while (ticketController.TicketNumberExists(randomNumber))
            {
                randomNumber = random.Next(10000, 99999);
            }
            return randomNumber;
        }

        // Ottiene l'oggetto in modifica
        public SupportTicket GetEditedObject(String Id)
        {
            Guid editedId;
            try
            {
                // A malformed Id string makes the method return null instead of throwing.
                editedId = new Guid(Id);
            }
            catch
            {
                return null;
            }
            // Searches the full list returned by TicketsDataSource and yields null when no ticket
            // has that Id.
            return ((List<SupportTicket>)this.TicketsDataSource.Select()).Where((item) => item.Id == editedId).FirstOrDefault();
        }

        /// <summary>
        /// Handles a grid row's edit or reopen link, whose CommandName carries the ticket Id, and
        /// fills the popup with that ticket.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton SelectedLinkButton = (LinkButton)sender;

                // Removes the client click script that ButtonNewUser_Click sets, so the refresh
                // notice appears only when creating.
                this.ButtonOK.ClientSideEvents.Click = null;

                if (!String.IsNullOrEmpty(SelectedLinkButton.CommandName))
                {
                    this.AddEditWindow.ShowOnPageLoad = true;


                    if (this.TicketsDataSource != null)
                    {
                        var listticket = (List<SupportTicket>)this.TicketsDataSource.Select();
                        // new Guid throws if CommandName is not a valid GUID, and an unknown Id
                        // leaves the popup empty but open.
                        SupportTicket editedTicket = listticket.Where((item) => item.Id == new Guid(SelectedLinkButton.CommandName)).FirstOrDefault();

                        if (editedTicket != null)
                        {
                            IdEditedObject.Value = editedTicket.Id.ToString();

                            this.MemoPriorityMessage.Text = editedTicket.PriorityMessage;
                            this.MemoSubject.Text = editedTicket.Subject;

                            // NUMERO TICKET
                            if (editedTicket.PhoneTicket == -1)
                            {
                                // A fixed ticket (PhoneTicket -1) opens read-only for
                                // non-superusers, while a superuser keeps the fields editable.
                                // Saving it still goes through ButtonOK_Click, which reopens it.
                                if (Session["LoggedUser"] is LoginUser)
                                {
                                    if (((LoginUser)Session["LoggedUser"]).Tipo != velsaVex.Enums.TipoUser.SuperUser)
                                    {
                                        this.SetReadOnly();
                                    }
                                }
                                this.LabelTicketNumber.Text = "-";
                            }
                            else
                            {
                                this.LabelTicketNumber.Text = editedTicket.PhoneTicket.ToString();
                            }

                            // DATE
                            this.LabelCreateDate.Text = editedTicket.DataCreazione.ToString();
                            // DataModifica is nullable, so a ticket never modified shows its
                            // creation date as the last edit.
                            if (editedTicket.DataModifica == null)
                            {
                                this.LabelLastEdit.Text = editedTicket.DataCreazione.ToString();
                            }
                            else
                            {
                                this.LabelLastEdit.Text = editedTicket.DataModifica.ToString();
                            }

                            // COMBOBOX
                            this.ComboboxPriorita.SelectedIndex = (int)editedTicket.Priority;
                            // Combo indexes are set from enum values, so the item order in each
                            // combo must follow the enum numbering.
                            this.ComboboxProdotto.SelectedIndex = (int)editedTicket.Product;
                            this.ComboboxTipo.SelectedIndex = (int)editedTicket.Tipo;

                            SupportTicketDetailController detailController = new SupportTicketDetailController();
                            SupportTicketDetail firstMsg = detailController.GetFirstDetailForTicket(editedTicket.Id);

                            // The first message is read-only by default and becomes editable only
                            // when the ticket has exactly one detail, so text that replies may
                            // refer to cannot be rewritten.
                            this.MemoFirstSupportTicketDetail.ReadOnly = true;

                            if (firstMsg != null)
                            {
                                this.MemoFirstSupportTicketDetail.Text = firstMsg.Content;

                                if (detailController.CountDetailsForTicket(editedTicket.Id) == 1)
                                {
                                    this.MemoFirstSupportTicketDetail.ReadOnly = false;
                                }
                            }


                            // IF SUPERVISOR THEN DISPLAY STATE COMBOBOX
                            if (Session["LoggedUser"] != null)
                            {
                                if (Session["LoggedUser"] is LoginUser)
                                {
                                    if (((LoginUser)Session["LoggedUser"]).Tipo == velsaVex.Enums.TipoUser.SuperUser)
                                    {
                                        // Only a superuser sees the state and creating-user
                                        // combos, prefilled from the ticket.
                                        this.ComboboxStato.SelectedIndex = (int)editedTicket.Stato;

                                        if (editedTicket.RifUtenteCreazione != null)
                                        {
                                            var loginUsers = (List<LoginUser>)LoginUsersDataSource.Select();
                                            if (loginUsers != null && loginUsers.Count > 0)
                                            {
                                                // First throws if the creator is missing from the
                                                // list. The position in the data-source list is used
                                                // as the combo index, so the combo must be bound in
                                                // that same order.
                                                var index = loginUsers.IndexOf(loginUsers.Where((item) => item.Id == editedTicket.RifUtenteCreazione.Id).First());
                                                ComboboxUsers.SelectedIndex = index;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Non-superusers never see the state or user selectors,
                                        // which is why ButtonOK_Click keeps the stored values for
                                        // them.
                                        this.ComboboxStato.Visible = false;
                                        this.LabelState.Visible = false;

                                        this.ComboboxUsers.Visible = false;
                                        this.LabelRifUser.Visible = false;
                                    }
                                }
                                else
                                {
                                    this.ComboboxStato.Visible = false;
                                    this.LabelState.Visible = false;

                                    this.ComboboxUsers.Visible = false;
                                    this.LabelRifUser.Visible = false;
                                }
                            }
                            else
                            {
                                this.ComboboxStato.Visible = false;
                                this.LabelState.Visible = false;

                                this.ComboboxUsers.Visible = false;
                                this.LabelRifUser.Visible = false;
                            }

                            // Rebinds the grid so it stays populated while the popup is shown on
                            // this postback.
                            this.GridTickets.DataBind();

                            // FILE ALLEGATI
                            NewAttachmentsRow.Visible = false;
                            // TicketAttachmentsDataSource_Selecting reads IdEditedObject, so this
                            // Select must run after the hidden Id is set above.
                            var attachments = this.TicketAttachmentsDataSource.Select();
                            // The attachment rows appear only for a non-empty list of
                            // OfferteTestataBLL.Attachment, and an existing ticket never shows the
                            // new-upload row.
                            if (attachments != null && attachments is List<OfferteTestataBLL.Attachment> && ((List<OfferteTestataBLL.Attachment>)attachments).Count > 0)
                            {
                                AttachmentsLabelRow.Visible = true;
                                AttachmentsLinksRow.Visible = true;
                                this.repLinks.DataSource = attachments;
                                this.repLinks.DataBind();
                            }
                            else
                            {
                                AttachmentsLabelRow.Visible = false;
                                AttachmentsLinksRow.Visible = false;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Locks every editable popup field, and ClearValues is the only shown method that unlocks
        /// them again.
        /// </summary>
        public void SetReadOnly()
        {
            this.ComboboxTipo.ReadOnly = true;
            this.ComboboxProdotto.ReadOnly = true;
            this.ComboboxPriorita.ReadOnly = true;
            this.MemoSubject.ReadOnly = true;
            this.MemoPriorityMessage.ReadOnly = true;
            this.MemoFirstSupportTicketDetail.ReadOnly = true;
        }

        /// <summary>
        /// Discards the popup input and pending uploads without saving.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e)
        {
            this.ClearValues();
            this.AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Opens the popup for a new ticket. The default selections (type 0, product 4, priority 1)
        /// match those restored by ClearValues.
        /// </summary>
        protected void ButtonNewUser_Click(object sender, EventArgs e)
        {
            // On the client this shows the element with id RefreshText when OK is clicked, and it
            // applies only to new tickets.
            this.ButtonOK.ClientSideEvents.Click = "function(s,e){document.getElementById('RefreshText').style.display='block';}";
            // A null hidden Id sends the next ButtonOK_Click into the create branch.
            this.IdEditedObject.Value = null;

            this.ComboboxTipo.SelectedIndex = 0;
            this.ComboboxProdotto.SelectedIndex = 4;
            this.ComboboxPriorita.SelectedIndex = 1;

            this.LabelTicketNumber.Text = "-";
            this.LabelTextCreateDate.Visible = false;
            this.LabelCreateDate.Visible = false;
            this.LabelTextLastEdit.Visible = false;
            this.LabelLastEdit.Visible = false;

            this.MemoFirstSupportTicketDetail.Text = null;
            this.MemoFirstSupportTicketDetail.ReadOnly = false;
            this.MemoSubject.Text = null;
            this.MemoPriorityMessage.Text = null;


            // Se Session LoginUser esiste e super user imposta i controlli Combobox di stato e utente
            if (Session["LoggedUser"] != null)
            {
                if (Session["LoggedUser"] is LoginUser)
                {
                    if (((LoginUser)Session["LoggedUser"]).Tipo == velsaVex.Enums.TipoUser.SuperUser)
                    {
                        // The user combo is bound before its first entry is selected, because an
                        // unbound combo has no items to select.
                        this.ComboboxUsers.DataBind();
                        this.ComboboxUsers.SelectedIndex = 0;
                        this.ComboboxStato.SelectedIndex = 0;
                    }
                    else
                    {
                        this.ComboboxStato.Visible = false;
                        this.LabelState.Visible = false;
                        this.ComboboxUsers.Visible = false;
                        this.LabelRifUser.Visible = false;
                    }
                }
                else
                {
                    this.ComboboxStato.Visible = false;
                    this.LabelState.Visible = false;
                    this.ComboboxUsers.Visible = false;
                    this.LabelRifUser.Visible = false;
                }
            }
            else
            {
                this.ComboboxStato.Visible = false;
                this.LabelState.Visible = false;
                this.ComboboxUsers.Visible = false;
                this.LabelRifUser.Visible = false;
            }

            this.AddEditWindow.ShowOnPageLoad = true;
            this.GridTickets.DataBind();


            // ALLEGA FILES
            SessionId.Value = System.Guid.NewGuid().ToString();
            this.ViewState["ticket_attachments"] = System.Guid.NewGuid().ToString(); 
            var files = new List<Tuple<string, object, long>>();
            // Each opening of a new-ticket popup gets a fresh SessionId and an empty upload list,
            // so uploads from different popups do not mix. Each entry holds the file name, the
            // file bytes and the length.
            Session["fileuploads" + SessionId.Value] = files;
            // Shows the upload row and label and hides the links to existing attachments, since a
            // new ticket has none.
            NewAttachmentsRow.Visible = true;
            AttachmentsLabelRow.Visible = true;
            AttachmentsLinksRow.Visible = false;
        }

        /// <summary>
        /// Returns the popup to its new-ticket defaults, unlocks the fields, closes the popup,
        /// rebinds the grid and frees the pending upload list.
        /// </summary>
        public void ClearValues()
        {
            this.IdEditedObject.Value = null;
            this.ComboboxTipo.SelectedIndex = 0;
            this.ComboboxProdotto.SelectedIndex = 4;
            this.ComboboxPriorita.SelectedIndex = 1;

            this.LabelTextCreateDate.Visible = true;
            this.LabelCreateDate.Visible = true;
            this.LabelTextLastEdit.Visible = true;
            this.LabelLastEdit.Visible = true;
            this.MemoSubject.Text = null;
            this.MemoPriorityMessage.Text = null;

            this.MemoFirstSupportTicketDetail.Text = null;
            this.ComboboxTipo.ReadOnly = false;
            this.ComboboxProdotto.ReadOnly = false;
            this.ComboboxPriorita.ReadOnly = false;
            this.MemoSubject.ReadOnly = false;
            this.MemoPriorityMessage.ReadOnly = false;
            this.MemoFirstSupportTicketDetail.ReadOnly = false;
            this.CloseTicketMessageMemo.Text = null;

            this.AddEditWindow.ShowOnPageLoad = false;
            this.GridTickets.DataBind();


            // Sets the session slot to null rather than removing it, and clears SessionId so later
            // uploads are ignored until a new popup is opened.
            if (this.SessionId.Value != null)
            {
                Session["fileuploads" + this.SessionId.Value] = null;
                this.SessionId.Value = null;
            }
        }

        /// <summary>
        /// Maps a TicketState to localized text. Null returns null, and an unknown value or any
        /// other type returns an empty string.
        /// </summary>
        public string GetStateString(object State)
        {
            if (State == null) return null;
            if (State is velsaVex.Models.TicketState)
            {
                velsaVex.Models.TicketState tstate = (velsaVex.Models.TicketState)State;
                if (tstate == velsaVex.Models.TicketState.Open)
                {
                    return Resources.velsaVexResource.TicketOpen;
                }
                else if (tstate == velsaVex.Models.TicketState.InProgress)
                {
                    return Resources.velsaVexResource.TicketInProgress;
                }
                else if (tstate == velsaVex.Models.TicketState.Fixed)
                {
                    return Resources.velsaVexResource.TicketFixed;
                }
            }
            return "";
        }

        /// <summary>
        /// Open and InProgress are blue and Fixed is green, while null, any other value or any
        /// other type is black.
        /// </summary>
        public System.Drawing.Color GetStateColor(object State)
        {
            if (State == null) return System.Drawing.Color.Black;
            if (State is velsaVex.Models.TicketState)
            {
                velsaVex.Models.TicketState tstate = (velsaVex.Models.TicketState)State;
                if (tstate == velsaVex.Models.TicketState.Open)
                {
                    return System.Drawing.Color.Blue;
                }
                else if (tstate == velsaVex.Models.TicketState.InProgress)
                {
                    return System.Drawing.Color.Blue;
                }
                else if (tstate == velsaVex.Models.TicketState.Fixed)
                {
                    return System.Drawing.Color.Green;
                }
            }
            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Maps a TicketPriority to localized text. Null returns null, and anything unrecognised
        /// returns an empty string.
        /// </summary>
        public string GetPriorityString(object Priority)
        {
            if (Priority == null) return null;
            if (Priority is velsaVex.Models.TicketPriority)
            {
                velsaVex.Models.TicketPriority tPriority = (velsaVex.Models.TicketPriority)Priority;
                if (tPriority == velsaVex.Models.TicketPriority.Minor)
                {
                    return Resources.velsaVexResource.TicketMinor;
                }
                else if (tPriority == velsaVex.Models.TicketPriority.Normal)
                {
                    return Resources.velsaVexResource.TicketNormal;
                }
                else if (tPriority == velsaVex.Models.TicketPriority.Critical)
                {
                    return Resources.velsaVexResource.TicketCritical;
                }
            }
            return "";
        }

        /// <summary>
        /// Minor is blue, Normal green and Critical red, and anything else, including null, is
        /// black.
        /// </summary>
        public System.Drawing.Color GetPriorityColor(object Priority)
        {
            if (Priority == null) return System.Drawing.Color.Black;
            if (Priority is velsaVex.Models.TicketPriority)
            {
                velsaVex.Models.TicketPriority tPriority = (velsaVex.Models.TicketPriority)Priority;
                if (tPriority == velsaVex.Models.TicketPriority.Minor)
                {
                    return System.Drawing.Color.Blue;
                }
                else if (tPriority == velsaVex.Models.TicketPriority.Normal)
                {
                    return System.Drawing.Color.Green;
                }
                else if (tPriority == velsaVex.Models.TicketPriority.Critical)
                {
                    return System.Drawing.Color.Red;
                }
            }
            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Only Fixed gets the reopen icon, and every other input, including null, gets the edit
        /// icon.
        /// </summary>
        public string GetEditReopenImageByState(object State)
        {
            if (State == null) return "~/iqtheme/images/GridViewEditIcon.png";
            if (State is velsaVex.Models.TicketState)
            {
                velsaVex.Models.TicketState ticketState = (velsaVex.Models.TicketState)State;
                if (ticketState == velsaVex.Models.TicketState.Open)
                {
                    return "~/iqtheme/images/GridViewEditIcon.png";
                }
                else if (ticketState == velsaVex.Models.TicketState.InProgress)
                {
                    return "~/iqtheme/images/GridViewEditIcon.png";
                }
                else if (ticketState == velsaVex.Models.TicketState.Fixed)
                {
                    return "~/iqtheme/images/velsaVex_ReopenTicket.png";
                }
            }
            return "~/iqtheme/images/GridViewEditIcon.png";
        }

        /// <summary>
        /// True only for Open or InProgress, and false for Fixed, null or any other input.
        /// </summary>
        public bool GetVisibleButton(object State)
        {
            if (State == null) return false;
            if (State is velsaVex.Models.TicketState)
            {
                velsaVex.Models.TicketState tstate = (velsaVex.Models.TicketState)State;
                if (tstate == velsaVex.Models.TicketState.Open)
                {
                    return true;
                }
                else if (tstate == velsaVex.Models.TicketState.InProgress)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the text form, so both an int -1 and a string "-1" hide the number, and any
        /// other value is shown as its string.
        /// </summary>
        public string GetPhoneTicketToShow(object TicketNumber)
        {
            if (TicketNumber == null) return null;
            if (TicketNumber.ToString() == "-1") // New aperto dall'utente
            {
                return null;
            }
            return TicketNumber.ToString();
        }

        // NEW TICKET MAIL
        public bool SendNewTicketMail(SupportTicket NewTicket, SupportTicketDetail FirstMessage, bool reopened = false)
        {
            // The whole body is wrapped in a try, so any failure, including a null creator on the
            // ticket, returns false. Otherwise the result is CustomerLogger.SendMail's return
            // value.
            try
            {
                // The recipient is the email of the user returned by FindSuperUser, and nothing is
                // sent when that user or the address is missing.
                LoginUser actualUser = (new LoginController()).FindSuperUser();
                if (actualUser == null || (actualUser != null && String.IsNullOrEmpty(actualUser.Email)))
                {
                    return false;
                }

                Anagrafica userAnagrafica = null;

                // A failure to load the creator's registry record is ignored, and the phone and
                // company cells then format as empty through the null-conditional reads.
                try
                {
                    SupportTicketController supportTicketController = new SupportTicketController();
                    if (NewTicket.RifUtenteCreazione != null)
                        userAnagrafica = supportTicketController.GetUserAnagrafica(NewTicket.RifUtenteCreazione.Id);
                }
                catch
                {
                }


                string messageTitle = "";
                if (reopened)
                {
                    // The subject line combines the creator's name, the priority enum name, the
                    // word for reopened or new, and the ticket subject.
                    messageTitle = "Utente " + NewTicket.RifUtenteCreazione.CognomeNome + " Priorità " + NewTicket.Priority + " Riapertura " + NewTicket.Subject;
                }
                else
                {
                    messageTitle = "Utente " + NewTicket.RifUtenteCreazione.CognomeNome + " Priorità " + NewTicket.Priority + " Nuovo " + NewTicket.Subject;
                }

                string messageBody = "";
                if (reopened)
                    messageBody = "Riapertura Ticket";
                else
                    messageBody = "Nuovo Ticket";

                // Placeholders {0} to {9} are filled by the String.Format below. The Critical row
                // is inserted between the two halves already formatted, with its message
                // HTML-encoded.
                messageBody += @"<table border='1' style='font-family: Verdana;background-color: #FFFFFF'>
                         <tr>
                             <th colspan='2' bgcolor='#CCCCCC' >Email automatica del servizio iQuote Ticket </th>
                         </tr>
                         <tr><td>NTT</td><td>{0}</td></tr>
                         <tr><td>Data</td><td>{1}</td></tr>
                         <tr><td>Tipo</td><td>{2}</td></tr>
                         <tr><td>Prodotto</td><td>{3}</td></tr>
                         <tr><td>Priorità</td><td>{4}</td></tr>";

                if(NewTicket.Priority == TicketPriority.Critical)
                {
                    messageBody += String.Format("<tr><td>Messaggio di Priorità</td><td>{0}</td></tr>", HttpUtility.HtmlEncode(NewTicket.PriorityMessage));
                }

                messageBody += @"<tr><td>Utente</td><td>{5} ({6})</td></tr>
                         <tr><td>Telefono </td><td>{7}</td></tr>
                         <tr><td colspan='2' bgcolor='#CCCCCC' >Dettaglio </td></tr>
                         <tr><td  colspan='2' >{8}</td></tr>
                         <tr><td colspan='2' bgcolor='#CCCCCC' > </td></tr>
                         <tr><td colspan='2' >Dati aggiuntivi utenza</td></tr>
                         <tr><td>Ragionesociale</td><td>{9}</td></tr>
                         </table>";


                String firstmsg = FirstMessage.Content;

                if (firstmsg != null)
                {
                    // Stored line breaks written as "<br />" become CRLF before HTML encoding, so
                    // the tags appear as line breaks in the source rather than as escaped tag
                    // text.
                    firstmsg = HttpUtility.HtmlEncode(FirstMessage.Content.Replace("<br />", "\r\n"));
                }

                // The enum values are formatted by name and DataCreazione is the stored UTC time.
                messageBody = String.Format(messageBody, NewTicket.PhoneTicket, NewTicket.DataCreazione, NewTicket.Tipo, NewTicket.Product, NewTicket.Priority,
                    NewTicket.RifUtenteCreazione.CognomeNome, NewTicket.RifUtenteCreazione.Email, userAnagrafica?.Telefono, firstmsg, userAnagrafica?.Ragionesociale);

                bool sendMail = CustomerLogger.SendMail(messageBody, messageTitle, actualUser.Email, true, false, false, null, null);
                return sendMail;
            }
            catch
            {
                return false;
            }
        }

        // SET DIM USER FROM QUERY PARAMS -------------------------------------
        public void SetDimUserFromQueryParams()
        {
            // Acts only when both DimLogName and DimPassword are present, and otherwise leaves the
            // session and the master page unchanged.
            if (!String.IsNullOrEmpty(Request.QueryString["DimLogName"]))
            {
                if (!String.IsNullOrEmpty(Request.QueryString["DimPassword"]))
                {
                    // Verifica l'utenza
                    LoginController controller = new LoginController();
                    // FindByCredentials returns null when the credentials do not match a user.
                    LoginUser loginUser = controller.FindByCredentials(Request.QueryString["DimLogName"], Request.QueryString["DimPassword"]);

                    // Verifica se l'utenza è valida
                    if (loginUser != null)
                    {
                        // Issues a non-persistent forms-authentication cookie and fills the same
                        // session keys that the rest of the page reads.
                        System.Web.Security.FormsAuthentication.SetAuthCookie(loginUser.LogName, false);

                        // Assegna la LoginUser alla Session
                        Session["LoggedUser"] = loginUser;
                        // Memorizza l'id dell'utente connesso
                        Session["IdUtente"] = loginUser.Id;
                        // Imposta se la password dell'utenza deve essere cambiata
                        Session["CambioPassword"] = loginUser.CambioPassword;

                        // Impostazione logi utenti dim
                        this.Page.MasterPageFile = "~/DIM/DIMLogin.Master";
                    }
                    else
                    {
                        // Failed credentials redirect to the warning page under the configured
                        // base path.
                        Response.Redirect(System.Configuration.ConfigurationManager.AppSettings["UrlIquoteBasePath"] + "/scripts/warning_login.html");
                        this.Page.MasterPageFile = "~/DIM/DIMLogin.Master";
                    }
                }
            }
        }

        /// <summary>
        /// A SuperUser is always active. Customer and CustomerAdministrator users get their group
        /// through FindByRifUserId, and TicketUser users through FindGroupForUser. A Rent licence
        /// group depends on HasActiveLicense. Any other group needs HelpDeskAttivo set and an
        /// expiry not earlier than the current UTC time. Other user types, or no session user, are
        /// inactive.
        /// </summary>
        public bool IsHelpDeskActive()
        {
            if (Session["LoggedUser"] != null)
            {
                if (Session["LoggedUser"] is LoginUser)
                {
                    LoginUser loginUser = (LoginUser)Session["LoggedUser"];

                    if (loginUser.Tipo == velsaVex.Enums.TipoUser.SuperUser)
                    {
                        return true;
                    }

                    LicenseGroupController licenseGroupController = new LicenseGroupController();
                    LicenseUserController licenseUserController = new LicenseUserController();

                    if (loginUser.Tipo == velsaVex.Enums.TipoUser.Customer || loginUser.Tipo == velsaVex.Enums.TipoUser.CustomerAdministrator)
                    {
                        LicenseGroup gl = licenseGroupController.FindByRifUserId(loginUser.Id);

                        if (gl == null)
                            return false;

                        if (gl.TipoLicenza == velsaVex.Enums.TipoLicenza.Rent)
                        {

                            return licenseUserController.HasActiveLicense(gl.Id);
                        }

                        if (gl.HelpDeskAttivo == true)
                        {
                            if (gl.ScadenzaHelpDesk != null)
                            {
                                // The expiry is compared with UtcNow, and an expiry equal to now
                                // still counts as active.
                                if (gl.ScadenzaHelpDesk != null && gl.ScadenzaHelpDesk >= DateTime.UtcNow)
                                {
                                    return true;
                                }
                            }

                        }
                        return false;
                    }

                    if (loginUser.Tipo == velsaVex.Enums.TipoUser.TicketUser)
                    {

                        LicenseGroup gl = licenseGroupController.FindGroupForUser(loginUser.Id);

                        if (gl == null)
                            return false;

                        if (gl.TipoLicenza == velsaVex.Enums.TipoLicenza.Rent)
                        {

                            return licenseUserController.HasActiveLicense(gl.Id);
                        }

                        if (gl.HelpDeskAttivo == true)
                        {
                            if (gl.ScadenzaHelpDesk != null)
                            {
                                if (gl.ScadenzaHelpDesk != null && gl.ScadenzaHelpDesk >= DateTime.UtcNow)
                                {
                                    return true;
                                }
                            }

                        }
                        return false;
                    }
                }
            }
            return false;
        }

        protected void ClickElement_Load(object sender, EventArgs e)
        {
            // For data binding to work we need to cast to the appropriate type
            HtmlAnchor linkElement = (HtmlAnchor)sender;
            // DataBind runs first so that any binding expression in the pathnote attribute is
            // evaluated before it is read.
            linkElement.DataBind();
            string addParams = linkElement.Attributes["pathnote"];
            // The link points to the support path under the configured base path, followed by the
            // bound pathnote value.
            linkElement.HRef = System.Configuration.ConfigurationManager.AppSettings["UrlIquoteBasePath"] + "/iqinstaller/Supporto/" + addParams;

            if (!String.IsNullOrEmpty(Request.QueryString["DimLogName"]))
            {
                if (!String.IsNullOrEmpty(Request.QueryString["DimPassword"]))
                {
                    // When the page was opened with query-string login, the same parameters are
                    // passed on to the link, and the link opens in a new window.
                    linkElement.HRef += "?dim=1";
                    linkElement.HRef += "&DimLogName=" + Request.QueryString["DimLogName"] + "&DimPassword=" + Request.QueryString["DimPassword"];
                    linkElement.Target = "_blank";
                }
            }
        }

        /// <summary>
        /// Runs once per uploaded file during the upload control's callback. It adds the file to
        /// the session list only within the limits, then returns an HTML summary of all pending
        /// files through CallbackData.
        /// </summary>
        protected void UploadControl_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {


            if (SessionId.Value != null)
            {
                if (Session["fileuploads" + SessionId.Value] is List<Tuple<string, object, long>>)
                {

                    var files = (List<Tuple<string, object, long>>)Session["fileuploads" + SessionId.Value];

                    long fileTotalSize = 0;
                    foreach (Tuple<string, object, long> file in files)
                    {
                        fileTotalSize = fileTotalSize + file.Item3;
                    }
                    string addtionalmessage = "";
                    bool fileAdded = false;


                    if (e != null && e.UploadedFile != null)
                    {
                        // The running total including the new file must stay below 10485760 bytes.
                        // For example, 9437184 bytes already queued plus a 1048576-byte file
                        // equals 10485760 exactly and is refused.
                        if (fileTotalSize + e.UploadedFile.ContentLength < 10485760 /*bytes = 10Mb*/)
                        {
                            if (!String.IsNullOrEmpty(e.UploadedFile.FileName))
                            {
                                if (e.UploadedFile.ContentLength > 0)
                                {
                                    // At most 10 files are accepted, and empty files or files
                                    // without a name are skipped.
                                    if (files.Count < 10) //numero massimo 10 file
                                    {
                                        string uploadedFileName = e.UploadedFile.FileName;
                                        // Names longer than 90 characters are cut to the first 85
                                        // characters followed by the extension; for example, a
                                        // 100-character name ending in ".pdf" keeps 85 characters
                                        // plus ".pdf".
                                        if (e.UploadedFile.FileName.Length > 90)
                                        {
                                            string extension = Path.GetExtension(e.UploadedFile.FileName);
                                            uploadedFileName = e.UploadedFile.FileName.Substring(0, 85);
                                            uploadedFileName = uploadedFileName + extension;
                                        }

                                        files.Add(new Tuple<string, object, long>(uploadedFileName, e.UploadedFile.FileBytes, e.UploadedFile.ContentLength));
                                        fileAdded = true;
                                    }
                                }
                            }
                        }
                    }

                    // When a file is refused, the reply explains whether the size limit or the
                    // file count was reached.
                    if (!fileAdded && e != null && e.UploadedFile != null)
                    {
                        if (fileTotalSize + e.UploadedFile.ContentLength > 10485760 /*bytes = 10Mb*/)
                        {
                            addtionalmessage = "Raggiunta dimensione massima. ";
                        }
                        if (files.Count == 10)
                        {
                            if (addtionalmessage == "")
                                addtionalmessage = "Raggiunto numero massimo.";
                            else
                                addtionalmessage += " Raggiunto numero massimo.";
                        }
                    }


                    // The list is stored back under the same SessionId key that AddUploadedFiles
                    // later reads.
                    Session["fileuploads" + SessionId.Value] = files;


                    //list
                    string htmlelements = "";
                    double alldimbytes = 0;
                    foreach (Tuple<string, object, long> file in files)
                    {
                        var filename = file.Item1;

                        // Display names are cut to 40 characters plus "[...]", and the stored name
                        // is unchanged.
                        if (filename.Length > 40)
                        {
                            filename = filename.Substring(0, 40) + "[...]";
                        }
                        htmlelements = htmlelements + "<br/>" + filename;
                        alldimbytes = alldimbytes + file.Item3;
                    }

                    string messagetodisplay = null;
                    // Sizes above 1048576 bytes are shown in Mb and smaller ones in Kb, to two
                    // decimals; for example, 1572864 bytes shows "1.5 Mb" and 512000 bytes shows
                    // "500 Kb".
                    if (alldimbytes > 1048576) // 1Mb
                    {
                        messagetodisplay = Math.Round((alldimbytes / 1048576), 2) + " Mb";
                    }
                    else
                    {
                        messagetodisplay = Math.Round((alldimbytes / 1024), 2) + " Kb";
                    }

                    // The HTML fragment becomes the callback result that the client displays.
                    string javascriptstrings = "<div id='LabelFilesToUploadValue'><b>File: " + messagetodisplay + "</b>" + htmlelements + "<b>" + addtionalmessage;

                    e.CallbackData = javascriptstrings;
                }


            }
        }

        /// <summary>
        /// Forwards to ButtonOK_Click so both event wirings share the same save logic.
        /// </summary>
        protected void ButtonOK_Click1(object sender, EventArgs e)
        {
            this.ButtonOK_Click(sender, e);
        }

        protected void GridAttachments_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
        }

        /// <summary>
        /// Writes each pending file into a folder named after the ticket Id under the private
        /// attachment path. The folder is created when missing, and a failure on one file does not
        /// stop the others. The session list is cleared at the end in every case.
        /// </summary>
        public void AddUploadedFiles(Guid TicketId)
        {
            if (SessionId.Value != null)
            {
                if (Session["fileuploads" + SessionId.Value] is List<Tuple<string, object, long>>)
                {
                    var files = (List<Tuple<string, object, long>>)Session["fileuploads" + SessionId.Value];

                    if (files == null || (files != null && files.Count == 0))
                    {
                        return;
                    }

                    OfferteTestataBLL ot = new OfferteTestataBLL();

                    // The ticket Id is appended directly to the base path, so
                    // GetPrivateAttachmentPath must end with a separator.
                    string actualstorepath = String.Format(@"{0}{1}\", ot.GetPrivateAttachmentPath(null), TicketId);

                    if (!Directory.Exists(actualstorepath))
                    {
                        try { 
                            Directory.CreateDirectory(actualstorepath); // Create directory if not existing
                        }
                        catch
                        {
                        }
                    }

                    if (Directory.Exists(actualstorepath))
                    {

                        foreach (Tuple<string, object, long> file in files)
                        {
                            try
                            {
                                // Path.GetFileName keeps only the last path segment of the
                                // client-supplied name, and empty, "." and ".." names are skipped.
                                string fileName = Path.GetFileName(file.Item1);
                                if (String.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
                                {
                                    continue;
                                }
                                System.IO.File.WriteAllBytes(string.Format(@"{0}{1}", actualstorepath, fileName), (byte[])file.Item2);
                            }
                            catch
                            {
                            }
                        }
                    }
                }

            }
            // Runs even when nothing was written, so a second save in the same popup finds no
            // files to write.
            Session["fileuploads" + SessionId.Value] = null;
        }

        /// <summary>
        /// Passes the edited ticket's Id to the attachments query. A value that does not parse
        /// becomes Guid.Empty, and a null hidden Id leaves the parameter unset.
        /// </summary>
        protected void TicketAttachmentsDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            if(IdEditedObject.Value != null)
            {
                Guid guidticket = Guid.Empty;
                try
                {
                    guidticket = Guid.Parse(IdEditedObject.Value);
                }
                catch
                {

                }

                e.InputParameters["ticketid"] = guidticket;
            }

        }

        /// <summary>
        /// Points the upload control's temporary folder at a temp subfolder of the private
        /// attachment path, but only if that folder exists or can be created.
        /// </summary>
        protected void UploadControl_Load(object sender, EventArgs e)
        {
            OfferteTestataBLL ot = new OfferteTestataBLL();
            
            string actualstorepath = String.Format(@"{0}temp\", ot.GetPrivateAttachmentPath(null));

            if (!Directory.Exists(actualstorepath))
            {
                try
                {
                    Directory.CreateDirectory(actualstorepath); // Create directory if not existing
                }
                catch
                {
                }
            }

            if (Directory.Exists(actualstorepath))
            {
                UploadControl.AdvancedModeSettings.TemporaryFolder = actualstorepath;
            }

        }

        protected void ShowAllTicket_CheckedChanged(object sender, EventArgs e)
        {
            if (((ASPxButton)sender).Checked)
            {
                // The choice is kept in session so it survives postbacks, and the grid is rebound
                // right away.
                Session["ShowAllTickets"] = true;
            }
            else
            {
                Session["ShowAllTickets"] = false;
            }

            this.GridTickets.DataBind();
        }


        /// <summary>
        /// Remembers which ticket the close link belongs to and opens the closing-message popup.
        /// Nothing is saved until CloseTicketBtn_Click runs.
        /// </summary>
        protected void CloseTicket_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton SelectedLinkButton = (LinkButton)sender;
                this.ButtonOK.ClientSideEvents.Click = null;

                if (!String.IsNullOrEmpty(SelectedLinkButton.CommandName))
                {
                    if (this.TicketsDataSource != null)
                    {
                        var listticket = (List<SupportTicket>)this.TicketsDataSource.Select();
                        SupportTicket editedTicket = listticket.Where((item) => item.Id == new Guid(SelectedLinkButton.CommandName)).FirstOrDefault();

                        if (editedTicket != null)
                        {
                            IdEditedObject.Value = editedTicket.Id.ToString();
                            this.CloseTicketMessage.ShowOnPageLoad = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closing needs a non-blank message. The message is posted as a new detail by the session
        /// user, and then the ticket is saved with state Fixed and the modification fields updated.
        /// </summary>
        protected void CloseTicketBtn_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrWhiteSpace(IdEditedObject.Value))
            {
                // verifica presenza messaggio
                if (String.IsNullOrWhiteSpace(this.CloseTicketMessageMemo.Text))
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.InsertMessage + "');", true);
                    // Returns with the close popup still open so the user can type the message.
                    return;
                }


                var listticket = (List<SupportTicket>)this.TicketsDataSource.Select();
                SupportTicket ticket = listticket.Where((item) => item.Id == new Guid(IdEditedObject.Value)).FirstOrDefault();

                if (ticket != null)
                {
                    // Aggiorna Ticket Stato Fixed e utente

                    ticket.Stato = velsaVex.Models.TicketState.Fixed;
                    ticket.DataModifica = DateTime.UtcNow;
                    ticket.RifUtenteModifica = (LoginUser)Session["LoggedUser"];

                    // Salva il messasggio 
                    SupportTicketDetail editedDetail = new SupportTicketDetail();
                    editedDetail.RifSupportTicket = ticket;
                    editedDetail.RifUtenteCreazione = (LoginUser)Session["LoggedUser"];
                    editedDetail.RifUtenteModifica = (LoginUser)Session["LoggedUser"];
                    editedDetail.DataCreazione = DateTime.UtcNow;
                    editedDetail.DataModifica = DateTime.UtcNow;
                    editedDetail.Content = this.CloseTicketMessageMemo.Text;

                    SupportTicketDetailController detailController = new SupportTicketDetailController();
                    detailController.PostSupportTicketDetail(Guid.NewGuid(), editedDetail);

                    SupportTicketController ticketController = new SupportTicketController();
                    ticketController.PutSupportTicket(ticket.Id, ticket);
                }
            }
            // The close popup is hidden and the form reset even when no ticket Id was set.
            this.CloseTicketMessage.ShowOnPageLoad = false;
            ClearValues();

        }

        protected void CancelCloseBtn_Click(object sender, EventArgs e)
        {
            // Dismisses the close popup and clears the remembered ticket Id without changing the
            // ticket.
            this.CloseTicketMessage.ShowOnPageLoad = false;
            ClearValues();
        }

        public class UploadControl_MultiFileSelection : System.Web.UI.Page
        {
        }
    }
}
