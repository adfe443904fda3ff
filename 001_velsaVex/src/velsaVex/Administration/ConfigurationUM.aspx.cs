/*
 * Runs an administration page that lists unit-of-measure configuration sets in a grid and lets the
 * user create, edit, copy and delete them through two popups. The add/edit popup passes the chosen
 * row's Id in a hidden field and the mode in Session["IsCopy"], which ButtonOK_Click reads to
 * choose between a clone, an in-place update or a new set built from a resource template. Deleting
 * a set that still has related rows opens a second popup, where ButtonAccept_Click repoints those
 * rows to another set before deleting the old one. A GUID token kept in both ViewState and Session
 * lets Page_Load flag a resubmitted form, so that a browser refresh does not save twice. Most
 * actions end by redirecting to the same URL, which resets the popups and fields.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using velsaVex.Controllers;
using velsaVex.Models;
using Resources;

namespace velsaVex.Administration
{
    public class ConfigurationUM : BaseClass
    {
        public TipoInformazione? TipoInformazioneCorrente = null;
        /// <summary>
        /// Set by Page_Load when the posted ViewState token does not match the Session token.
        /// ButtonOK_Click then returns without saving.
        /// </summary>
        public bool IsPageRefresh = false;

        protected Label TitleLabel;
        protected ASPxGridView GridConfigurations;
        /// <summary>
        /// Holds the Id of the row being edited, copied or deleted across postbacks. Empty means
        /// the popup is creating a new set.
        /// </summary>
        protected HiddenField IdEditedObject;
        protected ASPxPopupControl AddEditWindow;
        protected ASPxTextBox TextBoxDescrizione;
        protected Button ButtonOK;
        protected Button Cancel;
        protected ASPxPopupControl ReplaceUmConfig;
        protected ASPxComboBox ComboBoxConfUnitaMisura;
        protected Button ButtonAccept;
        protected Button Button2;
        protected ObjectDataSource ConfigurationsDataSource;

        protected void Page_Init(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// Sends the browser to the console page under the absolute site URL read from the
        /// website_url.absolute app setting.
        /// </summary>
        public void ErrorRedirect()
        {
            Response.Redirect(ConfigurationManager.AppSettings["website_url.absolute"] + "console/ConfigurationUM.aspx");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // On a first GET the same new GUID is stored in ViewState and Session, so the
                // first postback's comparison matches.
                this.ViewState["PageId"] = Guid.NewGuid().ToString();
                this.Session["PageId"] = this.ViewState["PageId"].ToString();
            }
            else
            {
                try
                {
                    // Example: the GET stores A in both. A postback compares A with A, then both
                    // rotate to B. If the browser resubmits the earlier form, its ViewState still
                    // carries A while Session holds B, so the request is flagged. Page_Load runs
                    // before click handlers, so the flag is set before ButtonOK_Click reads it.
                    if (this.ViewState["PageId"].ToString() != this.Session["PageId"].ToString())
                    {
                        this.IsPageRefresh = true;
                    }
                    this.Session["PageId"] = Guid.NewGuid().ToString();
                    this.ViewState["PageId"] = this.Session["PageId"].ToString();
                }
                catch
                {
                    // A missing ViewState or Session token throws on ToString(), and that case is
                    // treated as a refresh too.
                    this.IsPageRefresh = true;
                }
            }
            // Pressing Enter in the form submits ButtonOK.
            this.Page.Form.DefaultButton = this.ButtonOK.UniqueID;
        }

        /// <summary>
        /// Returns null when Id is not a GUID, or the first data-source row with that Id, or null
        /// when no row has it.
        /// </summary>
        public ConfigurazioneUnitaMisura GetEditedObject(string Id)
        {
            Guid id;
            try
            {
                id = new Guid(Id);
            }
            catch
            {
                return null;
            }

            var editedObject = this.ConfigurationsDataSource.Select().Cast<ConfigurazioneUnitaMisura>().Where(l => l.Id.Equals(id)).FirstOrDefault();

            return editedObject;
        }

        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton linkButton = (LinkButton)sender;

                if (!string.IsNullOrEmpty(linkButton.CommandName))
                {
                    this.AddEditWindow.ShowOnPageLoad = true;
                    if (this.ConfigurationsDataSource != null)
                    {
                        // The GUID is parsed inside the lambda for each row, so a CommandName that
                        // is not a GUID throws FormatException during the scan.
                        ConfigurazioneUnitaMisura ConfigurazioneUM = this.ConfigurationsDataSource.Select().Cast<ConfigurazioneUnitaMisura>().Where(d => d.Id.Equals(new Guid(linkButton.CommandName))).FirstOrDefault();

                        if (ConfigurazioneUM != null)
                        {
                            this.IdEditedObject.Value = ConfigurazioneUM.Id.ToString();
                            this.TextBoxDescrizione.Text = ConfigurazioneUM.Descrizione;
                        }
                    }
                }
            }
            // Marks the save as an edit of this set, not a copy left from a cancelled one.
            Session["IsCopy"] = false.ToString();
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            this.ClearValues();
            this.AddEditWindow.ShowOnPageLoad = false;
        }

        public void ClearValues()
        {
            this.IdEditedObject.Value = null;
            this.TextBoxDescrizione.Text = null;
            AddEditWindow.ShowOnPageLoad = false;
            // Reloads the same URL with a GET, so the popup closes and the posted values are
            // dropped.
            Response.Redirect(Request.RawUrl);
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton linkButton = (LinkButton)sender;

                if (!string.IsNullOrEmpty(linkButton.CommandName))
                {
                    try
                    {
                        // Stored before the reference check, because ButtonAccept_Click reads this
                        // Id as the set to replace when the replace popup is shown.
                        this.IdEditedObject.Value = linkButton.CommandName;

                        // Controllo se ci sono valori collegati
                        ConfigurazioneUnitaMisuraController controller = new ConfigurazioneUnitaMisuraController();
                        // A true result sends the delete through the replace popup, so rows that
                        // still point at this set are moved first.
                        bool deleteRelated = controller.CountReferences(new Guid(linkButton.CommandName));

                        // Se non ci sono valori collegati procedo con l'eliminazione
                        if (deleteRelated)
                        {
                            this.ReplaceUmConfig.ShowOnPageLoad = true;
                        }
                        else
                        {
                            controller.DeleteRecord(new Guid(linkButton.CommandName));

                            ClearValues();
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from parsing the Id, counting references or deleting ends
                        // in the DeleteError alert instead of failing the request.
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.DeleteError + "');", true);
                    }
                }
            }
        }

        protected void ButtonNew_Click(object sender, EventArgs e)
        {
            this.TextBoxDescrizione.Text = null;
            this.IdEditedObject.Value = null;

            this.AddEditWindow.ShowOnPageLoad = true;
            Session["IsCopy"] = false.ToString();
        }

        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            // A resubmitted form is dropped here, so a browser refresh after a save creates no
            // duplicate.
            if (this.IsPageRefresh == true)
                return;

            // Session["IsCopy"] holds "True" or "False", written by ButtonCopy_Click,
            // ButtonNew_Click or PopupButton_Click before the popup opens.
            bool IsCopy = Session["IsCopy"] != null && bool.Parse(Session["IsCopy"].ToString());

            TenantController TenantController = new TenantController();
            // The tenant is looked up by the description stored in Session["TenantSelected"]. When
            // that key is missing, null is passed.
            Tenant Tenant = TenantController.FindTenantByDescription(Session["TenantSelected"]?.ToString());

            // Estraggo il valore corretto in base che si voglia creare un nuovo valore o modificarne uno esistente
            ConfigurazioneUnitaMisura ValoriUM = null;
            ConfigurazioneUnitaMisuraController controller = new ConfigurazioneUnitaMisuraController();

            if (IsCopy == true)
            {
                // A copy starts from a clone of the source row as the data source returns it. Only
                // the tenant and the description are then replaced, so the values come from the
                // source set.
                ValoriUM = this.ConfigurationsDataSource.Select().Cast<ConfigurazioneUnitaMisura>().Where(w => w.Id == new Guid(IdEditedObject.Value)).FirstOrDefault().Clone();
                ValoriUM.Tenant = Tenant;
                ValoriUM.Descrizione = TextBoxDescrizione.Text;
            }
            else if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // A set opened with the edit button keeps its values; only its description
                // changes.
                ValoriUM = controller.FindById(new Guid(IdEditedObject.Value));
                if (ValoriUM != null)
                    ValoriUM.Descrizione = TextBoxDescrizione.Text;
            }
            else
            {
                // A new set takes its Valore from the UMConfigurationTemplate resource and gets a
                // fresh GUID.
                var DefaultUMConfig = Resource1.UMConfigurationTemplate;
                ValoriUM = new ConfigurazioneUnitaMisura()
                {
                    Id = Guid.NewGuid()
                };

                ValoriUM.Tenant = Tenant;
                ValoriUM.Descrizione = TextBoxDescrizione.Text;
                ValoriUM.Valore = DefaultUMConfig;
            }

            // Salvo il nuovo valore, o aggiorno quello modificato
            if (ValoriUM != null)
            {
                // Copies and new sets go through Post with Guid.Empty as the id argument. Edits go
                // through Put, keyed by the row's own Id. A null ValoriUM from a missing edit row
                // saves nothing.
                if (IsCopy || string.IsNullOrEmpty(IdEditedObject.Value))
                    controller.PostConfigurazioneUnitaMisura(Guid.Empty, ValoriUM);
                else
                    controller.PutConfigurazioneUnitaMisura(ValoriUM.Id, ValoriUM);
            }

            // Reset so the next save is not taken for a copy.
            Session["IsCopy"] = false.ToString();
            // Ricarico la pagina
            Response.Redirect(Request.RawUrl);
        }

        protected void PopupButton_Init(object sender, EventArgs e)
        {
            LinkButton button = (LinkButton)sender;
            // Reads the TipoLivello of the grid row that this template button is bound to.
            TipoLivello Level = (TipoLivello)System.Web.UI.DataBinder.Eval(((GridViewDataItemTemplateContainer)button.NamingContainer).DataItem, "TipoLivello");

            // Rows at IQUOTE level never show the edit button.
            switch (Level)
            {
                case TipoLivello.IQUOTE:
                    button.Visible = false;
                    break;
            }

            // Tenant-level rows hide the button only while a tenant is selected in the session.
            if (Level == TipoLivello.Tenant)
            {
                if (Session["TenantSelected"] != null)
                {
                    button.Visible = false;
                }
            }
        }

        protected void clickElement_Init(object sender, EventArgs e)
        {
            TipoLivello Level = (TipoLivello)System.Web.UI.DataBinder.Eval(((DevExpress.Web.GridViewDataItemTemplateContainer)((System.Web.UI.WebControls.HyperLink)sender).NamingContainer).DataItem, "TipoLivello");
        }

        public static string HighlightSearchText(string source, string searchText)
        {
            // A null, empty or whitespace search leaves the text as it is.
            if (string.IsNullOrWhiteSpace(searchText))
                return source;

            // The search text is escaped so that characters such as '.' or '*' match literally,
            // and the match ignores case.
            var regex = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(searchText), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (regex.IsMatch(source))
                return String.Format("{0}", regex.Replace(source, "$0"));

            return source;
        }
        /// <summary>
        /// Runs for each bound label and passes the grid's current search-panel filter as the
        /// search text.
        /// </summary>
        protected void InternalNameLbl_DataBound(object sender, EventArgs e)
        {
            (sender as DevExpress.Web.ASPxLabel).Text = HighlightSearchText((sender as DevExpress.Web.ASPxLabel).Text, this.GridConfigurations.SearchPanelFilter);
        }

        protected void ButtonCopy_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton linkButton = (LinkButton)sender;

                if (!string.IsNullOrEmpty(linkButton.CommandName))
                {
                    this.AddEditWindow.ShowOnPageLoad = true;
                    if (this.ConfigurationsDataSource != null)
                    {
                        // Same lookup as the edit button: the popup opens prefilled with the
                        // source row's Id and description.
                        ConfigurazioneUnitaMisura ConfigurazioneUM = this.ConfigurationsDataSource.Select().Cast<ConfigurazioneUnitaMisura>().Where(d => d.Id.Equals(new Guid(linkButton.CommandName))).FirstOrDefault();

                        if (ConfigurazioneUM != null)
                        {
                            this.IdEditedObject.Value = ConfigurazioneUM.Id.ToString();
                            this.TextBoxDescrizione.Text = ConfigurazioneUM.Descrizione;
                        }
                    }
                }
            }
            // The flag is set to true even when no row was found, so ButtonOK_Click treats the
            // next save as a copy.
            Session["IsCopy"] = true.ToString();
        }

        protected void ButtonAccept_Click(object sender, EventArgs e)
        {
            // The Id saved by btnDelete_Click identifies the set being removed. The combo box
            // supplies the set that takes over its related rows.
            Guid OldValueId = new Guid(this.IdEditedObject.Value);
            Guid NewvalueId = new Guid(this.ComboBoxConfUnitaMisura.SelectedItem.Value.ToString());

            // Choosing the same set as replacement changes nothing and only shows the alert.
            if(OldValueId != NewvalueId)
            {
                ConfigurazioneUnitaMisuraController controller = new ConfigurazioneUnitaMisuraController();
                bool replacevalue = controller.UpdateRelatedRows(OldValueId, NewvalueId);

                // The old set is deleted only when its related rows were repointed successfully.
                // Otherwise it is kept and the alert is shown.
                if (replacevalue)
                {
                    controller.DeleteRecord(OldValueId);
                }
                else
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.DeleteError + "');", true);
                }
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.DeleteError + "');", true);
            }
            
            // Clears the fields and reloads the page whatever the outcome.
            this.ClearValues();
        }
    }
}
