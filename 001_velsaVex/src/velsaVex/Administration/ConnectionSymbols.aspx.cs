/*
 * Shows the symbols attached to one connection record, chosen by the "Id" query-string value, and
 * lets users add, edit and delete them through a popup window. Page_Init loads the connection and
 * builds the title, and Page_Load keeps a token that tells a real postback from a resubmitted one;
 * ButtonOK_Click reads that flag before saving anything. PopupButton_Click fills the popup from
 * the grid row whose Id matches the button's CommandName and stores that Id in the hidden field.
 * ButtonOK_Click inserts when the hidden field is empty and updates otherwise, and a successful
 * save, cancel or delete redirects to the page's own URL so the grid rebinds.
 */
using DevExpress.Web;
using velsaVex.Controllers;
using velsaVex.Models;
using System;
using System.Configuration;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Administration
{
    public class ConnectionSymbols : BaseClass
    {
        /// <summary>
        /// Id of the parent connection, parsed from the query string in Page_Init on every request;
        /// ButtonOK_Click uses it to load the connection the symbol belongs to.
        /// </summary>
        public Guid IdCorrente;
        /// <summary>
        /// Set by Page_Load when the posted token no longer matches the session token;
        /// ButtonOK_Click then returns without saving.
        /// </summary>
        public bool IsPageRefresh = false;

        protected Label TitleLabel;
        protected ASPxGridView GridProprieta;
        protected HiddenField IdEditedObject;
        protected ASPxPopupControl AddWindow;
        protected ASPxTextBox TextBoxSimbolo;
        protected ASPxCheckBox CheckBoxVisible;
        protected System.Web.UI.WebControls.Button ButtonOK;
        protected System.Web.UI.WebControls.Button Cancel;
        protected ObjectDataSource ConnectionSymbolsDataSource;
        protected ObjectDataSource PropertiesDataSource;

        protected void Page_Init(object sender, EventArgs e)
        {
            try
            {
                // The session LCID picks which localized description is shown in the title.
                var IdLang = Session.LCID;
                if (String.IsNullOrEmpty(Request.QueryString["Id"]))
                {
                    ErrorRedirect();
                }
                // A value that is not a valid Guid throws here, and the catch sends the user to
                // the error page.
                IdCorrente = new Guid(Request.QueryString["Id"]);
                Allacciamento conn = new AllacciamentoController().GetAllacciamentoWithDescription(IdCorrente);
                conn.Descrizione = conn.Descrizioni.Where(x => x.RifLanguage.Lcid == IdLang).FirstOrDefault()?.Descrizione;
                // When no description exists for the session language, the one marked as the
                // default language is used instead.
                if (String.IsNullOrEmpty(conn.Descrizione))
                {
                    conn.Descrizione = conn.Descrizioni.Where(x => x.RifLanguage.ValoreDefault == true).FirstOrDefault()?.Descrizione;
                }
                if (conn != null)
                    TitleLabel.Text = string.Format("{0} - {1} {2}", Resources.velsaVexResource.SymbolsFor, conn.Descrizione, Resources.velsaVexResource.Connection);

            }
            catch
            {
                ErrorRedirect();
            }
        }

        public void ErrorRedirect()
        {
            Response.Redirect(ConfigurationManager.AppSettings["urlBaseBackoffice"] + "/Error.aspx");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // First render: the same new token goes into ViewState, which travels with the
                // page, and into Session, which stays on the server.
                this.ViewState["UniqueSecurityKey"] = Guid.NewGuid().ToString();
                Session["UniqueSecurityKey"] = this.ViewState["UniqueSecurityKey"].ToString();
            }
            else
            {
                try
                {
                    // Example: the page is rendered with token A in both stores; a postback
                    // carries A, which matches, and both are rotated to B. If the browser
                    // resubmits that same post, ViewState still holds A while Session holds B, so
                    // the request is flagged as a refresh.
                    if (this.ViewState["UniqueSecurityKey"].ToString() != Session["UniqueSecurityKey"].ToString())
                        IsPageRefresh = true;
                    Session["UniqueSecurityKey"] = Guid.NewGuid().ToString();
                    this.ViewState["UniqueSecurityKey"] = Session["UniqueSecurityKey"].ToString();
                }
                catch
                {

                    // A missing token in either store makes ToString throw, for example after the
                    // session has expired, and the request is then treated as a refresh.
                    IsPageRefresh = true;
                }

            }
            // Pressing Enter anywhere in the form triggers the OK button.
            this.Page.Form.DefaultButton = ButtonOK.UniqueID;
        }

        /// <summary>
        /// In caso di tipo Double, Int o Date faccio un cast per verificare se il valoore inserito è compatibile con il tipo selezionato
        /// </summary>
        /// <param name="Valore"></param>
        /// <param name="SelectedType"></param>
        /// <returns></returns>
        public bool ValidateTextBoxes(string Valore, ValueTypes SelectedType)
        {
            // An empty value passes whatever type is selected. For the numeric and date types the
            // text in TextBoxSimbolo is converted, and a failed conversion shows a type-specific
            // alert and returns false.
            if (!string.IsNullOrEmpty(Valore))
            {
                if (SelectedType == ValueTypes.TypeString)
                {
                    return true;
                }
                else if (SelectedType == ValueTypes.TypeDouble)
                {
                    try
                    {
                        Convert.ToDouble(TextBoxSimbolo.Text);
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(),
                            Resources.velsaVexResource.Error, "<script>alert('" + Resources.velsaVexResource.ValueNotValidDouble + "');</script>", false);
                        return false;
                    }
                }
                else if (SelectedType == ValueTypes.TypeInt)
                {
                    try
                    {
                        int a = Convert.ToInt32(TextBoxSimbolo.Text);
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(),
                            Resources.velsaVexResource.Error, "<script>alert('" + Resources.velsaVexResource.ValueNotValidInt + "');</script>", false);
                        return false;
                    }
                }
                else if (SelectedType == ValueTypes.TypeDate)
                {
                    try
                    {
                        DateTime a = Convert.ToDateTime(TextBoxSimbolo.Text);
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(),
                            Resources.velsaVexResource.Error, "<script>alert('" + Resources.velsaVexResource.ValueNotValidDateTime + "');</script>", false);
                        return false;
                    }
                }
            }
            return true;
        }
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            // Stops a resubmitted form from inserting or updating the same symbol a second time.
            if (IsPageRefresh)
                return;
            AllacciamentoSimboloController Sc = new AllacciamentoSimboloController();
            AllacciamentoSimboloVisibilityController Scv = new AllacciamentoSimboloVisibilityController();
            TenantController TenCont = new TenantController();
            WorkgroupController WrkCont = new WorkgroupController();
            AllacciamentoSimbolo Simbolo;
            bool existing;
            // An empty hidden field means the popup was opened for a new symbol, not for an
            // existing row.
            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                Simbolo = new AllacciamentoSimbolo();
                Simbolo.Simbolo = TextBoxSimbolo.Text;
                Simbolo.RifId = new AllacciamentoController().GetAllacciamentoWithDescription(IdCorrente);
                Simbolo.RifId_Id = Simbolo.RifId.Id;
                // The new symbol takes its tenant from the tenant description in the session and,
                // only when one is selected, its workgroup.
                Simbolo.Tenant = TenCont.FindTenantByDescription(Session["Menu_Datasource_Tenant"]?.ToString());
                if (Session["Menu_Datasource_Workgroup"]!=null)
                {
                    Simbolo.Workgroup = WrkCont.FindWorkgroup(Guid.Parse(Session["Menu_Datasource_Workgroup"]?.ToString()));
                }
                // Duplicate check against existing symbols; a duplicate or a missing parent
                // connection shows the "already added" alert and nothing is saved.
                existing = Sc.SymbolExists(Simbolo);
                if (Simbolo.RifId == null | existing)
                {
                    ScriptManager.RegisterClientScriptBlock(
                                this, GetType(), Resources.velsaVexResource.Error,
                                "<script>alert('" + Resources.velsaVexResource.AlreadyAdded + "');</script>",
                                false);
                    return;
                }
                try
                {
                    // The symbol is posted with Guid.Empty as its id, and the visibility link is
                    // written next using Simbolo.Id. The workgroup Guid from the session is
                    // passed, or null when no workgroup is selected.
                    Sc.PostAllacciamentoSimbolo(Guid.Empty, Simbolo);
                    Scv.UpsertVisibilityLink(Simbolo.Id, CheckBoxVisible.Checked, (Session["Menu_Datasource_Workgroup"] != null?Guid.Parse(Session["Menu_Datasource_Workgroup"].ToString()):(Guid?)null));
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(
                                this, GetType(), Resources.velsaVexResource.Error,
                                "<script>alert('" + Resources.velsaVexResource.SaveError + "');</script>",
                                false);
                    return;
                }
                // The redirect inside ClearValues ends the request here, so the return below only
                // runs if that redirect does not.
                ClearValues();
                return;
            }
            else
            if(!String.IsNullOrEmpty(IdEditedObject.Value))
            {

                //update
                Simbolo = GetEditedObject(IdEditedObject.Value);
                // Null when the hidden field holds no valid Guid or the row is no longer in the
                // data source.
                if (Simbolo == null)
                {
                    ScriptManager.RegisterClientScriptBlock(
                                this, GetType(), Resources.velsaVexResource.Error,
                                "<script>alert('" + Resources.velsaVexResource.SaveError + "');</script>",
                                false);
                    return;
                }
                Simbolo.Simbolo = TextBoxSimbolo.Text;

                // The parent connection is reloaded and the duplicate check is repeated with the
                // edited text.
                Simbolo.RifId = new AllacciamentoController().GetAllacciamentoWithDescription(IdCorrente);
                existing = Sc.SymbolExists(Simbolo);
                if (Simbolo.RifId == null | existing)
                {
                    ScriptManager.RegisterClientScriptBlock(
                                this, GetType(), Resources.velsaVexResource.Error,
                                "<script>alert('" + Resources.velsaVexResource.AlreadyAdded + "');</script>",
                                false);
                    return;
                }

                try
                {
                    // Base-level symbols are not written back; for them only the visibility flag
                    // is stored.
                    if (Simbolo.Level != TipoLivello.Base)
                        Sc.PutAllacciamentoSimbolo(Simbolo.Id, Simbolo);
                    Scv.UpsertVisibilityLink(Simbolo.Id, CheckBoxVisible.Checked, (Session["Menu_Datasource_Workgroup"] != null ? Guid.Parse(Session["Menu_Datasource_Workgroup"].ToString()) : null));
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(
                                this, GetType(), Resources.velsaVexResource.Error,
                                "<script>alert('" + Resources.velsaVexResource.SaveError + "');</script>",
                                false);
                    return;
                }

                ClearValues();
            }
        }

        protected void clickElement_Init(object sender, EventArgs e)
        {
            HyperLink clickElement = (HyperLink)sender;
            TipoLivello cLevel = (TipoLivello)DataBinder.Eval(((GridViewDataItemTemplateContainer)clickElement.NamingContainer).DataItem, "Level");
        }

        /// <summary>
        /// Parses the id and looks the symbol up in the rows returned by the grid's data source; a
        /// string that is not a Guid returns null instead of throwing.
        /// </summary>
        public AllacciamentoSimbolo GetEditedObject(string Id)
        {
            Guid gId;
            try
            {
                gId = new Guid(Id);
            }
            catch
            {

                return null;
            }

            return ConnectionSymbolsDataSource.Select().Cast<AllacciamentoSimbolo>().Where(x => x.Id == gId).FirstOrDefault();

        }

        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is System.Web.UI.WebControls.LinkButton)
            {
                LinkButton button = (LinkButton)sender;
                if (!String.IsNullOrEmpty(button.CommandName))
                {
                    // The popup opens even when no matching row is found. In that case the hidden
                    // field keeps its previous value.
                    AddWindow.ShowOnPageLoad = true;

                    if (ConnectionSymbolsDataSource != null)
                    {
                        AllacciamentoSimbolo l = ConnectionSymbolsDataSource.Select().Cast<AllacciamentoSimbolo>().Where(x => x.Id == new Guid(button.CommandName)).FirstOrDefault();
                        if(l != null)
                        {
                            IdEditedObject.Value = l.Id.ToString();
                            // A symbol with no stored visibility opens with the checkbox ticked.
                            CheckBoxVisible.Checked = l.Visible??true;
                            TextBoxSimbolo.Text = l.Simbolo;
                            // Editability rules: Base symbols are always read-only, Tenant symbols
                            // are read-only while a workgroup is selected in the session, and all
                            // others can be edited.
                            TextBoxSimbolo.ReadOnly = false;
                            if(l.Level==TipoLivello.Base)
                                TextBoxSimbolo.ReadOnly = true;
                            if(l.Level == TipoLivello.Tenant)
                            {
                                if (Session["Menu_Datasource_Workgroup"]!=null)
                                {
                                    TextBoxSimbolo.ReadOnly = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        protected void PopupButton_Init(object sender, EventArgs e)
        {
            LinkButton lb = (LinkButton)sender;
            // Runs for each grid row as its edit link is created; the row's Level decides whether
            // the link is shown.
            TipoLivello cLevel = (TipoLivello)DataBinder.Eval(((GridViewDataItemTemplateContainer)lb.NamingContainer).DataItem, "Level");
            if (cLevel == TipoLivello.Base)
            {
                lb.Visible = false;
            }
        }

        /// <summary>
        /// Closing the popup goes through ClearValues, which also reloads the page.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
            AddWindow.ShowOnPageLoad = false;
        }
        /// <summary>
        /// The field resets only matter if the redirect does not end the request. Redirecting to
        /// Request.RawUrl reloads the page with a GET, so the grid rebinds and a browser refresh
        /// repeats that GET instead of the form post.
        /// </summary>
        public void ClearValues()
        {
            IdEditedObject.Value = null;
            TextBoxSimbolo.Text = null;
            AddWindow.ShowOnPageLoad = false;
            Response.Redirect(Request.RawUrl);
            return;
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (sender is System.Web.UI.WebControls.LinkButton)
            {
                LinkButton button = (LinkButton)sender;
                // The row id is carried in CommandName. A value that is not a Guid throws inside
                // the try and shows the delete error alert.
                if (!String.IsNullOrEmpty(button.CommandName))
                {
                    try
                    {
                        AllacciamentoSimboloController c = new AllacciamentoSimboloController();
                        c.DeleteRecordFiles(new Guid(button.CommandName));
                    }

                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(
                                    this, GetType(), Resources.velsaVexResource.Error,
                                    "<script>alert('" + Resources.velsaVexResource.DeleteError + "');</script>",
                                    false);
                        return;
                    }
                    // Reload the page after deleting so the grid is rebound.
                    Response.Redirect(Request.RawUrl);
                    return;
                }
            }
        }

        /// <summary>
        /// Clearing the hidden field makes the next OK click take the insert branch.
        /// </summary>
        protected void ButtonNew_Click(object sender, EventArgs e)
        {
            TextBoxSimbolo.Text = null;
            IdEditedObject.Value = null;
            AddWindow.ShowOnPageLoad = true;
        }
    }
}
