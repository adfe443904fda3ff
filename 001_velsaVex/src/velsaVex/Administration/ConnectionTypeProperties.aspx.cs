/*
 * Lets a user list, add, edit and delete the property values attached to one TipoAllacciamento,
 * whose Guid comes from the "Id" query string. Page_Init resolves that Id and sets the title, and
 * Page_Load swaps a token between ViewState and Session so that a re-posted form sets
 * IsPageRefresh, which ButtonOK_Click checks before saving. ButtonNew_Click and PopupButton_Click
 * fill the AddEditWindow popup, and the IdEditedObject hidden field tells ButtonOK_Click whether
 * to insert or update. Saves, cancels and deletes end by redirecting to the same URL, so the grid
 * reloads with a plain GET. The remaining public helpers turn raw values into display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using velsaVex.Controllers;
using velsaVex.Models;
using iQuoteResources;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using System.Configuration;
using Newtonsoft.Json.Linq;
using DevExpress.Web;
using Newtonsoft.Json.Converters;

namespace velsaVex.Administration
{
    public class ConnectionTypeProperties : BaseClass
    {

        /// <summary>
        /// Guid parsed from the query string in Page_Init; ButtonOK_Click uses it to reload the
        /// connection type before every save.
        /// </summary>
        public Guid IdCorrente;
        /// <summary>
        /// Set by Page_Load when the posted ViewState token does not match the one in Session;
        /// ButtonOK_Click returns at once when it is true.
        /// </summary>
        public bool IsPageRefresh = false;

        protected Label TitleLabel;
        protected ASPxGridView GridProprieta;
        protected HiddenField IdEditedObject;
        protected ASPxPopupControl AddEditWindow;
        protected ASPxComboBox ComboboxProprieta;
        protected TextBox TextBoxTipo;
        protected ASPxTextBox TextBoxValore;
        protected Button ButtonOK;
        protected Button Cancel;
        protected ObjectDataSource ConnectionTypePropertiesDataSource;
        protected ObjectDataSource PropertiesDataSource;

        protected void Page_Init(object sender, EventArgs e)
        {
            try
            {
                // Response.Redirect(string) ends the response, so the Guid parse below is not
                // reached when Id is missing; a malformed Id makes new Guid throw, and the catch
                // redirects as well.
                if (string.IsNullOrEmpty(Request.QueryString["Id"]))
                {
                    ErrorRedirect();
                }

                IdCorrente = new Guid(Request.QueryString["Id"]);
                TipoAllacciamento tipo = new TipoAllacciamentoController().FindById(IdCorrente);
                // An Id that parses but matches no record does not redirect; it only leaves
                // TitleLabel with its markup text.
                if (tipo != null)
                {
                    TitleLabel.Text = String.Format("{0} {1} {2}", Resources.velsaVexResource.DescriptionsFor, tipo.Codice, Resources.velsaVexResource.ConnectionType);
                }
            }
            catch
            {
                ErrorRedirect();
            }
        }


        public void ErrorRedirect()
        {
            // The target URL is the ApplicationPath app setting followed by a fixed relative path,
            // so an empty setting gives a root-relative URL.
            Response.Redirect(ConfigurationManager.AppSettings["ApplicationPath"] + "/backoffice/administration/DescriptionsTypes.aspx");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // On the first GET the same new token goes into both ViewState and Session, and
                // each later postback must send that token back.
                ViewState["DPID"] = Guid.NewGuid().ToString();
                Session["DPID"] = ViewState["DPID"].ToString();
            }
            else
            {
                try
                {
                    // Example: the first GET stores token A, a postback sends A, it matches, and
                    // both stores move to B. Refreshing that result re-posts A while Session holds
                    // B, so the mismatch marks it as a refresh. Back and Forward navigation are
                    // caught the same way.
                    if (ViewState["DPID"].ToString() != Session["DPID"].ToString())
                    {
                        //Page refresh detected; prevent execution of the rest of the code...
                        IsPageRefresh = true;
                    }

                    // A new token is issued on every postback, even a detected refresh, so only
                    // the page rendered last can pass the check.
                    Session["DPID"] = Guid.NewGuid().ToString(); //to be verified again on the next Page_Load...
                    ViewState["DPID"] = Session["DPID"].ToString();//...because only in this way we can be notified of navigations by the Back/Forwad buttons
                }
                catch
                {
                    //Page refresh/Forward/Backward detected; prevent execution of the rest of the code...
                    IsPageRefresh = true;
                }
            }
            // Pressing Enter inside the popup form submits ButtonOK.
            Page.Form.DefaultButton = ButtonOK.UniqueID;

        }
        /// <summary>
        /// An empty value counts as valid for every type, and SetValue then stores null or an empty
        /// string. The conversions read TextBoxValore.Text directly; every call in this page passes
        /// that same text as Valore. Double, int and date values are parsed with the current thread
        /// culture.
        /// </summary>
        public bool ValidateTextBoxes(String Valore, ValueTypes SelectedType)
        {
            if (!(string.IsNullOrEmpty(Valore)))
            {
                switch (SelectedType)
                {
                    case ValueTypes.TypeString:
                        return true;

                    case ValueTypes.TypeDouble:
                        try
                        {
                            double testDouble = Convert.ToDouble(TextBoxValore.Text);
                        }
                        catch
                        {
                            // On a failed parse an alert is registered for the response and false
                            // is returned, so callers skip saving.
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.ValueNotValidDouble + "');", true);
                            return false;
                        }
                        break;

                    case ValueTypes.TypeInt:
                        try
                        {
                            int testInt = Convert.ToInt32(TextBoxValore.Text);
                        }
                        catch
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.ValueNotValidInt + "');", true);
                            return false;
                        }
                        break;

                    case ValueTypes.TypeDate:
                        try
                        {
                            DateTime testDate = Convert.ToDateTime(TextBoxValore.Text);
                        }
                        catch
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.ValueNotValidDateTime + "');", true);
                            return false;
                        }
                        break;
                }
            }
            return true;
        }
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            // Stops a refreshed or replayed form from inserting or updating again.
            if (IsPageRefresh) { return; } //Prevent reposting of page

            ProprietaTipoAllacciamentoController controller = new ProprietaTipoAllacciamentoController();

            ProprietaTipoAllacciamento proprieta;
            Boolean IsNewObjAlreadyPresent = false;
            // Each Select call runs the data source's select method again; the cast requires that
            // method to return a List<Proprieta>.
            List<Proprieta> propList = (List<Proprieta>)PropertiesDataSource.Select();
            Proprieta proprietaScelta = null;

            if (ComboboxProprieta.SelectedItem != null)
            {
                try
                {
                    // A combobox value that is not a Guid throws inside the lambda and is reported
                    // as a save error.
                    proprietaScelta = propList.Where(p => p.Id == new Guid(ComboboxProprieta.SelectedItem.Value.ToString())).FirstOrDefault();
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return;
                }
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SelectProperty+ "');", true);
                return;
            }
            // An empty hidden field means insert mode; ButtonNew_Click and ClearValues clear it,
            // and PopupButton_Click fills it with the Id of the entry being edited.
            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {

                // If validation fails, execution falls to the end of the method without saving,
                // because the edit branch below also needs a non-empty IdEditedObject.
                if (ValidateTextBoxes(TextBoxValore.Text, proprietaScelta.ValueType))
                {

                    proprieta = new ProprietaTipoAllacciamento();
                    SetValue(proprieta, proprietaScelta.ValueType);
                    proprieta.Proprieta = proprietaScelta;
                    proprieta.ValueType = proprietaScelta.ValueType;
                    // The connection type is fetched again from IdCorrente rather than kept from
                    // Page_Init, and the save is aborted if it no longer exists.
                    proprieta.TipoAllacciamento = new TipoAllacciamentoController().FindById(IdCorrente);
                    if (proprieta.TipoAllacciamento == null)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                        return;
                    }

                    try
                    {
                        // Only one entry may exist for a given property and connection type; a
                        // second insert for the same pair is refused with PropertyAlreadyExists.
                        if (!controller.ExistsForProprietaAndTipo(proprieta.Proprieta.Id, proprieta.TipoAllacciamento.Id))
                        {
                            // Guid.Empty is passed as the id argument for a new object.
                            controller.PostProprietaTipoAllacciamento(Guid.Empty, proprieta);
                        }
                        else
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.PropertyAlreadyExists + "');", true);
                            return;
                        }
                        
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                        return;
                    }

                    // ClearValues redirects to the same URL, so after a successful insert the
                    // browser reloads the page with a GET and the grid shows the new row.
                    ClearValues();
                    return;
                }

            }

            if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                proprieta = GetEditedObject(IdEditedObject.Value);
                if(proprieta == null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return;
                }
                // The property and type are copied from the combobox, which PopupButton_Click
                // disables when the entry already has a property, so here this is normally that
                // same property.
                proprieta.Proprieta = proprietaScelta;
                proprieta.ValueType = proprietaScelta.ValueType;
                if (ValidateTextBoxes(TextBoxValore.Text, proprietaScelta.ValueType))
                {
                    SetValue(proprieta, proprietaScelta.ValueType);
                    proprieta.TipoAllacciamento = new TipoAllacciamentoController().FindById(IdCorrente);
                    if (proprieta.TipoAllacciamento == null)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                        return;
                    }

                    try
                    {
                        // Updates the entry under its existing Id.
                        controller.PutProprietaTipoAllacciamento(proprieta.Id, proprieta);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
                        return;
                    }

                    ClearValues();
                }
            }
        }
        /// <summary>
        /// Returns null when Id is not a valid Guid or when no entry from
        /// ConnectionTypePropertiesDataSource has that Id; each call runs a fresh select and a
        /// linear search.
        /// </summary>
        public ProprietaTipoAllacciamento GetEditedObject(string Id)
        {
            Guid guid;
            try
            {
                guid = new Guid(Id);
            }
            catch
            {
                return null;
            }
            return ((List<ProprietaTipoAllacciamento>)ConnectionTypePropertiesDataSource.Select()).Where(p => p.Id == guid).FirstOrDefault();
        }

        /// <summary>
        /// Writes only the field that matches SelectedType and leaves the other value fields as
        /// they are. It expects text that ValidateTextBoxes has already accepted, since a bad
        /// number or date would throw here.
        /// </summary>
        public void SetValue(ProprietaTipoAllacciamento proprieta, ValueTypes SelectedType)
        {
            switch (SelectedType)
            {
                case ValueTypes.TypeString:
                    // An existing ValoreLocalizzato is reused, so its Id is kept and only
                    // DescrizioneBase changes, to an empty string if the box is empty. With no
                    // existing object, an empty box creates nothing.
                    if (proprieta.StrValue != null)
                    {
                        proprieta.StrValue.DescrizioneBase = TextBoxValore.Text;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(TextBoxValore.Text))
                        {
                            proprieta.StrValue = new ValoreLocalizzato { DescrizioneBase = TextBoxValore.Text, Id = Guid.NewGuid() };
                        }
                    }
                    break;

                case ValueTypes.TypeDouble:
                    if (!string.IsNullOrEmpty(TextBoxValore.Text))
                    {
                        proprieta.DblValue = Convert.ToDouble(TextBoxValore.Text);
                    }
                    else
                    {
                        proprieta.DblValue = null;
                    }
                    break;

                case ValueTypes.TypeInt:
                    if (!string.IsNullOrEmpty(TextBoxValore.Text))
                        proprieta.IntValue = Convert.ToInt32(TextBoxValore.Text);
                    else
                        proprieta.IntValue = null;
                    break;

                // Parsed with the current culture. The popup shows dates as yyyy-MM-dd (see
                // GetValoreProprieta), and that format is what comes back here when the date is
                // not changed.
                case ValueTypes.TypeDate:
                    if (!string.IsNullOrEmpty(TextBoxValore.Text))
                        proprieta.DateValue = Convert.ToDateTime(TextBoxValore.Text);
                    else
                        proprieta.DateValue = null;
                    break;
            }

        }

        /// <summary>
        /// Opens the popup to edit the entry whose Guid is in the link's CommandName. Unlike
        /// ButtonNew_Click, it binds the combobox to every property, because the edited entry's own
        /// property is already in use.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton btn = (LinkButton)sender;
                if (!string.IsNullOrEmpty(btn.CommandName))
                {

                    AddEditWindow.ShowOnPageLoad = true;

                    if (ConnectionTypePropertiesDataSource != null)
                    {
                        // The CommandName is parsed into a Guid for each element compared.
                        ProprietaTipoAllacciamento proprieta = ((List<ProprietaTipoAllacciamento>)ConnectionTypePropertiesDataSource.Select()).Where(p => p.Id == new Guid(btn.CommandName)).FirstOrDefault();
                        List<Proprieta> proplista = ((List<Proprieta>)PropertiesDataSource.Select());
                        if(proprieta != null)
                        {
                            IdEditedObject.Value = proprieta.Id.ToString();
                            TextBoxTipo.Text = ConvertValueType(proprieta.ValueType);
                            TextBoxValore.Text = GetValoreProprieta(proprieta.ValueType, proprieta.DblValue, proprieta.DateValue, proprieta.StrValue, proprieta.IntValue);
                            ComboboxProprieta.DataSource = proplista;
                            ComboboxProprieta.DataBind();
                            if (proprieta.Proprieta != null)
                            {
                                // Selects the entry's current property and locks the combobox, so
                                // an edit can change the value but not which property it belongs
                                // to.
                                ComboboxProprieta.SelectedIndex = proplista.IndexOf(proplista.First(p => p.Id == proprieta.Proprieta.Id));
                                ComboboxProprieta.Enabled = false;
                                return;
                            }
                            else
                            {
                                // An entry with no linked property starts on the first item and
                                // the combobox stays enabled.
                                ComboboxProprieta.SelectedIndex = 0;
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Takes object so a boxed value can be passed. Anything that is not a ValueTypes, or a
        /// ValueTypes other than the four handled, gives an empty string.
        /// </summary>
        public string ConvertValueType(object ValueType)
        {
            if (ValueType is ValueTypes)
            {
                if((ValueTypes)ValueType == ValueTypes.TypeString)
                {
                    return "String";
                }
                else if((ValueTypes)ValueType == ValueTypes.TypeInt)
                {
                    return "Int";
                }
                else if((ValueTypes)ValueType == ValueTypes.TypeDouble)
                {
                    return "Double";
                }
                else if((ValueTypes)ValueType == ValueTypes.TypeDate)
                {
                    return "Date";
                }
            }
            return "";
        }

        /// <summary>
        /// Of the four value arguments, only the one matching Type is used. The result is null when
        /// Type is null, is not a ValueTypes or is not handled, and also when the matching value is
        /// null.
        /// </summary>
        public string GetValoreProprieta(object Type, object DoubleValue, object DateValue, object StrValue, object IntValue)
        {
            if(Type != null)
            {
                if (Type is ValueTypes)
                {
                    switch ((ValueTypes)Type)
                    {
                        case ValueTypes.TypeDouble:
                            // A boxed double? is just a boxed double, so this test accepts any
                            // double; the text uses the current culture.
                            if (DoubleValue != null && DoubleValue is double?) { return ((double?)DoubleValue).ToString(); }
                            else { return null; }

                        case ValueTypes.TypeDate:
                            // Dates are written as yyyy-MM-dd without a time part, which is how
                            // they appear in TextBoxValore while editing.
                            if (DateValue != null && DateValue is DateTime?) { return ((DateTime)DateValue).ToString("yyyy-MM-dd"); }
                            else { return null; }

                        case ValueTypes.TypeInt:
                            if (IntValue != null && IntValue is int?) { return ((int?)IntValue).ToString(); }
                            else { return null; }

                        case ValueTypes.TypeString:
                            // Only DescrizioneBase is shown in the text box.
                            if (StrValue != null && StrValue is ValoreLocalizzato) { return ((ValoreLocalizzato)StrValue).DescrizioneBase; }
                            else { return null; }
                    }
                }

            }
            return null;

        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            // ClearValues closes the popup and redirects to the current URL, which throws away the
            // unsaved input.
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Resets the popup to insert mode and then redirects to Request.RawUrl, which keeps the Id
        /// query string. The browser's last request is then a GET, so refreshing does not post the
        /// form again.
        /// </summary>
        public void ClearValues()
        {
            IdEditedObject.Value = null;
            TextBoxValore.Text = null;
            TextBoxTipo.Text = null;
            ComboboxProprieta.Enabled = true;
            ComboboxProprieta.SelectedIndex = 0;
            AddEditWindow.ShowOnPageLoad = false;
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// CommandName holds the Guid of the entry to delete; DeleteWithValues removes it together
        /// with its values.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton btn = (LinkButton)sender;
                if (!string.IsNullOrEmpty(btn.CommandName))
                {
                    try
                    {
                        ProprietaTipoAllacciamentoController controller = new ProprietaTipoAllacciamentoController();
                        controller.DeleteWithValues(new Guid(btn.CommandName));
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.DeleteError + "');", true);
                    }
                    
                    // Runs whether or not the delete failed, so the grid is always reloaded from
                    // the server.
                    Response.Redirect(Request.RawUrl);

                }

            }
        }

        /// <summary>
        /// Returns the properties not yet used by any entry from
        /// ConnectionTypePropertiesDataSource. Example: properties {A, B, C} with entries linked to
        /// A and C gives {B}. Each entry is expected to have a non-null Proprieta.
        /// </summary>
        private List<Proprieta> PropertiesControll()
        {
            List<Proprieta> propList = (List<Proprieta>)PropertiesDataSource.Select();
            List<ProprietaTipoAllacciamento> serverList = (List<ProprietaTipoAllacciamento>)ConnectionTypePropertiesDataSource.Select();
            List<Guid> serverIDList = serverList.Select(p => p.Proprieta.Id).ToList();
            return propList.Where(p => !serverIDList.Contains(p.Id)).ToList();
        }
        /// <summary>
        /// Puts the popup in insert mode and binds the combobox to the unused properties only, so
        /// an insert normally cannot pick a property that is already attached.
        /// </summary>
        protected void ButtonNew_Click(object sender, EventArgs e)
        {

            TextBoxValore.Text = null;
            TextBoxTipo.Text = null;
            ComboboxProprieta.Enabled = true;
            ComboboxProprieta.SelectedIndex = 0;
            IdEditedObject.Value = null;

            List<Proprieta> propList = PropertiesControll();
            if (propList != null && propList.Count>0)
            {
                ComboboxProprieta.DataSource = propList;
                ComboboxProprieta.DataBind();
                AddEditWindow.ShowOnPageLoad = true;
                return;
            }

            // When every property is already attached, only an alert is shown and the popup stays
            // closed.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.NoAvailableProperties + "');", true);

        }
        /// <summary>
        /// Gives the Translations resource text for any non-null argument and an empty string for
        /// null; the argument's content is not read.
        /// </summary>
        public string StrNotNull(object StrValue)
        {
            if (StrValue == null) { return ""; }
            return Resources.velsaVexResource.Translations;
        }
        /// <summary>
        /// A null or a boxed false gives true, a boxed true gives false, and a value of any other
        /// type also gives false. Inside this method the parameter name System hides the System
        /// namespace.
        /// </summary>
        public Boolean IsNotReadOnly(object System)
        {
            if (System == null) { return true; }
            if (System.GetType() == typeof(bool))
            {
                if ((bool)System) { return false; }
                if (!(bool)System) { return true; }
            }
            return false;
        }
        public string DescriptionsButtonVisible(object System)
        {
            // Returns the Descriptions label when the row is not read-only, otherwise null.
            if (IsNotReadOnly(System)) { return Resources.velsaVexResource.Descriptions; }
            else { return null; }
        }
        public string IsSystem(object System)
        {
            // The reverse of IsNotReadOnly: "Yes" for true or a non-bool value, and "No" for null
            // or false.
            if (IsNotReadOnly(System)) { return Resources.velsaVexResource.No; }
            else { return Resources.velsaVexResource.Yes; }
        }
    }
}
