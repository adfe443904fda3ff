/*
 * Code-behind for an admin page that lists messages in a grid and creates, edits and deletes them
 * through a popup editor and AdminMessageController. A grid link's CommandName carries a message
 * Id. PopupButton_Click looks that message up in MessagesDataSource, fills the popup and stores
 * the Id in the IdEditedObject hidden field. ButtonOK_Click then updates that record, or creates a
 * new one when the field is empty. Saves, cancels and deletes end by redirecting to the same URL,
 * and Page_Load rotates a token kept in both ViewState and Session to flag resubmitted posts.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Linq;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Administration
{
    public partial class AdminMessages : BaseClass
    {
        /// <summary>
        /// Set true in Page_Load when a postback carries a token that no longer matches the
        /// session, as when an older rendering of the form is posted again.
        /// </summary>
        public bool IsPageRefresh = false;

        #region Methods

        #region Page

        protected void Page_Init(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // On the first GET the same fresh token goes into ViewState, which travels with
                // the page, and into Session, which stays on the server.
                ViewState[nameof(IsPageRefresh)] = Guid.NewGuid().ToString();
                Session[nameof(IsPageRefresh)] = ViewState[nameof(IsPageRefresh)].ToString();
            }
            else
            {
                try
                {
                    // If either side is missing, the post is not flagged here; only a mismatch of
                    // two present tokens counts as a refresh.
                    if (ViewState[nameof(IsPageRefresh)] != null && Session[nameof(IsPageRefresh)] != null)
                    {
                        if (ViewState[nameof(IsPageRefresh)].ToString() != Session[nameof(IsPageRefresh)].ToString())
                        {
                            IsPageRefresh = true;
                        }
                    }
                    // The token changes on every postback, so the next post from this rendering
                    // matches but a replay of an earlier one does not.
                    Session[nameof(IsPageRefresh)] = Guid.NewGuid().ToString();
                    ViewState[nameof(IsPageRefresh)] = Session[nameof(IsPageRefresh)].ToString();
                }
                catch
                {
                    // Any failure while comparing or rotating is treated as a refresh.
                    IsPageRefresh = true;
                }
            }
            // Pressing Enter in the form triggers EmptyButton rather than one of the action
            // buttons.
            this.Page.Form.DefaultButton = this.EmptyButton.UniqueID;
        }

        #endregion Page

        #region Events

        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton btn = (LinkButton)sender;
                if (!string.IsNullOrEmpty(btn.CommandName))
                {
                    AddEditWindow.ShowOnPageLoad = true;
                    if (MessagesDataSource != null)
                    {
                        // CommandName must be a GUID, or new Guid throws. The cast assumes Select
                        // returns a List<AdminMessage>.
                        AdminMessage myData = ((System.Collections.Generic.List<AdminMessage>)(MessagesDataSource.Select())).Where(AOS => AOS.Id == new Guid(btn.CommandName)).FirstOrDefault();
                        if (myData != null)
                        {

                            // A non-empty Id here puts ButtonOK_Click into edit mode for this
                            // record.
                            IdEditedObject.Value = myData.Id.ToString();
                            MessageTitle.Text = myData.Title;
                            MessageDetail2.Html = myData.DetailMessage;
                            dtDateTimeFrom.Value = myData.DateTimeFrom;
                            dtDateTimeTo.Value = myData.DateTimeTo;
                        }
                    }
                }
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton btn = (LinkButton)sender;
                if (!string.IsNullOrEmpty(btn.CommandName))
                {
                    try
                    {
                        AdminMessageController controller = new AdminMessageController();
                        controller.DeleteRecord(new Guid(btn.CommandName));
                    }
                    catch (Exception )
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.DeleteError + "');", true);
                    }
                    // The redirect runs whether or not the delete succeeded, reloading the list.
                    Response.Redirect(Request.RawUrl);
                }                
            }
        }

        public void ButtonOK_Click(object sender, EventArgs e)
        {

            // Both dates must be set and From must be strictly earlier than To; for example, From
            // 10:00 with To 10:00 is rejected. Dates are checked before the title.
            if (dtDateTimeFrom.Date == DateTime.MinValue || dtDateTimeTo.Date == DateTime.MinValue || dtDateTimeFrom.Date>=dtDateTimeTo.Date)
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.InvalidDates + "');", true);               
                return;
            }
            if(string.IsNullOrEmpty(MessageTitle.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.TitleMandatory + "');", true);
                return;
            }
            AdminMessageController controller = new AdminMessageController();

            AdminMessage myData = new AdminMessage();
            
            // An empty hidden Id means a new message; otherwise the popup was filled from an
            // existing one.
            if (String.IsNullOrEmpty(this.IdEditedObject.Value))
            {
                myData.Title = MessageTitle.Text;
                myData.DetailMessage = MessageDetail2.Html;
                myData.DateTimeFrom = dtDateTimeFrom.Date;
                myData.DateTimeTo = dtDateTimeTo.Date;
                // A new message is marked as system only when IQuoteContext.TipoServer equals the
                // enum value tested here, and it always starts as Attivo.
                myData.IsSystem = (IQuoteContext.TipoServer == TipoServer.DranedexServer) ? true : false;
                myData.Status = Stato.Attivo;
                try
                {
                    controller.PostAdminMessage(Guid.Empty, myData);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return;
                }
            }
            else
            {
                // The stored record is reloaded and only the four edited fields are overwritten,
                // so its other properties keep their saved values.
                myData = GetEditedObject(IdEditedObject.Value);
                if (myData == null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return;
                }
                myData.Title = MessageTitle.Text;
                myData.DetailMessage = MessageDetail2.Html;
                myData.DateTimeFrom = dtDateTimeFrom.Date;
                myData.DateTimeTo = dtDateTimeTo.Date;
                try
                {
                    IHttpActionResult obj = controller.PutAdminMessage(myData.Id, myData);
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return;
                }
            }
            // This is reached only after a successful save; every error path above returns early.
            ClearValues();
        }

        /// <summary>
        /// Returns null when Id is not a valid GUID or when no listed message has that Id.
        /// </summary>
        public AdminMessage GetEditedObject(string Id)
        {
            Guid oldId;

            try
            {
                oldId = new Guid(Id);
            }
            catch
            {
                return null;
            }
            return ((System.Collections.Generic.List<AdminMessage>)(MessagesDataSource.Select())).Where(AOS => AOS.Id == oldId).FirstOrDefault();
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
        }

        protected void ButtonNewMessage_Click(object sender, EventArgs e)
        {
            // Opens the popup without loading any record.
            AddEditWindow.ShowOnPageLoad = true;
        }
    
        public void ClearValues()
        {
            AddEditWindow.ShowOnPageLoad = false;
            // Redirecting to the same URL ends this request and makes the browser issue a GET, so
            // the grid reloads and the popup is not shown.
            Response.Redirect(Request.RawUrl);
        }
        #endregion Events
        #endregion Methods
    }
}
