/*
 * Runs an administration page that lists Grandezza records from PhysicalQuantitiesDataSource and
 * adds, edits or deletes them through GrandezzaController. Page_Load repeats the refresh-token and
 * cloud-server checks of ConnectionTypes. The hidden field IdEditedObject decides the edit mode.
 * PopupButton_Click fills it and the description box from the clicked row, ButtonNew_Click empties
 * both, and ButtonOK_Click creates a record when the field is empty or updates the loaded record
 * otherwise. Successful saves go through ClearValues, which redirects to the same URL; deletes
 * also redirect, so the grid is reloaded with the popup closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using velsaVex.Resources;
using DevExpress.Web;
using velsaVex.Models;
using velsaVex.Controllers;

namespace velsaVex.Administration
{
    public class PhysicalQuantities : BaseClass
    {
        /// <summary>
        /// Set in Page_Load before click handlers run. ButtonOK_Click reads it to ignore
        /// resubmitted saves.
        /// </summary>
        public bool IsPageRefresh = false;
        protected DevExpress.Web.ASPxGridView GridProprieta;
        protected System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected DevExpress.Web.ASPxPopupControl AddEditWindow;
        protected DevExpress.Web.ASPxTextBox TextBoxDescrizione;
        protected System.Web.UI.WebControls.Button ButtonOK;
        protected System.Web.UI.WebControls.Button Cancel;
        protected System.Web.UI.WebControls.ObjectDataSource PhysicalQuantitiesDataSource;

        protected void Page_Init(object sender, EventArgs e)
        {
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ViewState[iQuoteObjectManager.Constants.Constants.GUID_SESSION] = Guid.NewGuid().ToString();
                Session[iQuoteObjectManager.Constants.Constants.LAST_GUID_SESSION] = ViewState[iQuoteObjectManager.Constants.Constants.GUID_SESSION].ToString();
            }
            else
            {
                try
                {
                    if (ViewState[iQuoteObjectManager.Constants.Constants.GUID_SESSION].ToString() != Session[iQuoteObjectManager.Constants.Constants.LAST_GUID_SESSION].ToString())
                        IsPageRefresh = true;
                    Session[iQuoteObjectManager.Constants.Constants.LAST_GUID_SESSION] = Guid.NewGuid().ToString();
                    ViewState[iQuoteObjectManager.Constants.Constants.GUID_SESSION] = Session[iQuoteObjectManager.Constants.Constants.LAST_GUID_SESSION].ToString();
                }
                catch
                {
                    IsPageRefresh = true;
                }
            }

            Enums.TipoServer? serverType = null;
            if (Session[iQuoteObjectManager.Constants.Constants.SERVER_TYPE] != null)
            {
                serverType = (Enums.TipoServer)Session[iQuoteObjectManager.Constants.Constants.SERVER_TYPE];
            }
            if (!serverType.HasValue)
            {
                Controllers.LoginController lc = new Controllers.LoginController();
                serverType = lc.GetServerType();
                Session.Add(iQuoteObjectManager.Constants.Constants.SERVER_TYPE, serverType);
            }

            bool isDranedexCloudServer = false;
            if (Session[iQuoteObjectManager.Constants.Constants.API_SERVER_CLOUD] != null)
            {
                isDranedexCloudServer = true;
            }
            if (isDranedexCloudServer || serverType == Enums.TipoServer.DranedexCloudServer)
            {
                Response.Redirect(string.Format(Resources.velsaVexResource.UrlHostNotPermitted2, System.Configuration.ConfigurationManager.AppSettings["HomeUrl"]), true);
            }

            // Pressing Enter in the form submits through ButtonOK.
            this.Page.Form.DefaultButton = this.ButtonOK.UniqueID;
        }
        /// <summary>
        /// Fails only on a null or empty description; whitespace passes. On failure it registers a
        /// client script block with the InsertADescription message.
        /// </summary>
        public bool ValidateTextBoxes()
        {
            if (string.IsNullOrEmpty(TextBoxDescrizione.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, "<center><br /><span>" + velsaVexResource.InsertADescription + "</span></center>", true);
                return false;
            }
            else
                return true;
        }
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            // A resent post would otherwise save the same record a second time.
            if (IsPageRefresh)
            {
                return;
            }
            GrandezzaController gc = new GrandezzaController();

            Grandezza dto;
            // An empty hidden field means a new record, posted with Guid.Empty as its id.
            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                if (ValidateTextBoxes())
                {
                    dto = new Grandezza();
                    dto.Descrizione = TextBoxDescrizione.Text;

                    try
                    {
                        var x = gc.PostGrandezza(Guid.Empty, dto);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, "<center><br /><span>" + velsaVexResource.SaveError + "</span></center>", true);
                        return;
                    }
                    // ClearValues ends with a redirect, so the return after it is reached only if
                    // the redirect does not end the request.
                    ClearValues();
                    return;
                }
            }
            
            
            // If validation fails for a new record, this check is also false, so the handler just
            // finishes and the error script is shown.
            if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // Reloads the record from the data source, so only the description from the text
                // box is changed before PutGrandezza.
                dto = GetEditedObject(IdEditedObject.Value);

                // Null means the id did not parse as a GUID or matched no current row.
                if (dto == null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, "<center><br /><span>" + velsaVexResource.SaveError + "</span></center>", true);
                    return;
                }

                if (ValidateTextBoxes())
                {

                    dto.Descrizione = TextBoxDescrizione.Text;
                    try
                    {
                        var x = gc.PutGrandezza(dto.Id, dto);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, "<center><br /><span>" + velsaVexResource.SaveError + "</span></center>", true);
                        return;
                    }
                    ClearValues();
                }

            }

        }
        /// <summary>
        /// Returns the row whose Id equals the parsed GUID, or null. Select must return a
        /// List&lt;Grandezza&gt;, or the cast throws.
        /// </summary>
        public Grandezza GetEditedObject(string Id)
        {
            Guid gId;
            try
            {
                // A null or badly formed string throws here and gives null.
                gId = new Guid(Id);
            }
            catch
            {
                return null;
            }
            return ((List<Grandezza>)PhysicalQuantitiesDataSource.Select()).Where(x => x.Id == gId).FirstOrDefault();
        }
        /// <summary>
        /// The clicked link's CommandName holds the record GUID. The popup opens, and the hidden
        /// field and text box are filled only when a matching row exists.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton btn = (LinkButton)sender;
                if (!string.IsNullOrEmpty(btn.CommandName))
                {
                    AddEditWindow.ShowOnPageLoad = true;
                    if (PhysicalQuantitiesDataSource != null)
                    {
                        // The GUID is parsed again for each row compared.
                        var x = ((List<Grandezza>)PhysicalQuantitiesDataSource.Select()).Where(y => y.Id == new Guid(btn.CommandName)).FirstOrDefault();
                        if (x != null)
                        {
                            IdEditedObject.Value = x.Id.ToString();
                            TextBoxDescrizione.Text = x.Descrizione;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// ClearValues redirects, so Cancel discards the edit by reloading the page.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;
        }
        /// <summary>
        /// Emptying the hidden field returns the page to new-record mode.
        /// </summary>
        public void ClearValues()
        {
            IdEditedObject.Value = null;
            TextBoxDescrizione.Text = null;
            AddEditWindow.ShowOnPageLoad = false;

            // A fresh GET reloads the grid and starts over with IsPostBack false, which also
            // issues a new refresh token.
            Response.Redirect(Request.RawUrl);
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
                        GrandezzaController gc = new GrandezzaController();
                        // A non-GUID CommandName or a failing controller call is caught below.
                        gc.DeleteRecordSafely(new Guid(btn.CommandName));
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), velsaVexResource.Error, "<center><br /><span>" + velsaVexResource.DeleteError + "</span></center>", true);
                    }

                    // The redirect runs whether or not the delete succeeded.
                    Response.Redirect(Request.RawUrl);
                }
            }
        }
        /// <summary>
        /// Clears the id first, so the next OK click creates a record instead of updating the last
        /// one edited.
        /// </summary>
        protected void ButtonNew_Click(object sender, EventArgs e)
        {
            TextBoxDescrizione.Text = null;
            IdEditedObject.Value = null;

            this.AddEditWindow.ShowOnPageLoad = true;
        }

    }
}
