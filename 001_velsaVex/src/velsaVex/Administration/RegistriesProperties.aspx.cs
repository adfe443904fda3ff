/*
 * Administers the property values attached to a registry: it lists, adds, edits and deletes
 * ProprietaAnagrafica records, each tied to a Proprieta definition whose ValueTypes decides which
 * typed field holds the value. Page_Load runs first on every request; it detects resubmitted
 * postbacks with a rotating GUID token kept in both ViewState and Session, and sends partner
 * sessions and DranedexCloudServer installations to the login page. ButtonNew_Click and
 * PopupButton_Click fill the popup for a new or an existing record. ButtonOK_Click resolves the
 * chosen Proprieta, checks the text with ValidateTextBoxes, writes it with SetValue and posts or
 * puts it through ProprietaAnagraficaController. ClearValues and the delete handler finish by
 * redirecting to the same URL, and both object data sources are re-selected on every use.
 */
using velsaVex.Controllers;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web.UI.WebControls;

namespace velsaVex.Administration
{
    public class RegistriesProperties : BaseClass
    {
        /// <summary>
        /// Set by Page_Load when the token posted back in ViewState differs from the one in
        /// Session. ButtonOK_Click returns at once when it is true, so a resubmitted form does not
        /// save a second time.
        /// </summary>
        public bool IsPageRefresh = false;

        protected DevExpress.Web.ASPxGridView GridProprieta;
        /// <summary>
        /// Holds the Guid text of the record open in the popup. An empty value tells ButtonOK_Click
        /// to insert rather than update.
        /// </summary>
        protected HiddenField IdEditedObject;
        protected DevExpress.Web.ASPxPopupControl AddEditWindow;
        protected DevExpress.Web.ASPxComboBox ComboboxProprieta;
        protected TextBox TextBoxTipo;
        protected DevExpress.Web.ASPxTextBox TextBoxValore;
        protected Button ButtonOK;
        protected Button Cancel;

        /// <summary>
        /// Each Select on this source is cast to List&lt;ProprietaAnagrafica&gt;, so it must return
        /// that exact type or the cast throws InvalidCastException.
        /// </summary>
        protected ObjectDataSource RegistriesPropertiesDataSource;

        /// <summary>
        /// Supplies the Proprieta definitions, and its Select is cast to List&lt;Proprieta&gt;
        /// wherever it is used.
        /// </summary>
        protected ObjectDataSource PropertiesDataSource;

        protected void Page_Init(object sender, EventArgs e) { }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // On the first GET the same new token goes into ViewState, which travels with the
                // page, and into Session, which stays on the server.
                ViewState["Session"] = Guid.NewGuid().ToString();
                Session["SessionGuid"] = ViewState["Session"].ToString();
            }
            else
            {
                try
                {
                    // Example: the GET stores A in both places. Postback 1 sends A, which matches,
                    // and both become B. Refreshing postback 1 resends ViewState A while Session
                    // holds B, so the mismatch marks a refresh.
                    if (ViewState["Session"].ToString() != Session["SessionGuid"].ToString())
                    {
                        IsPageRefresh = true;
                    }
                    // The token is rotated on every postback, so each rendered page carries a
                    // token that is valid for one submission only.
                    Session["SessionGuid"] = Guid.NewGuid().ToString();
                    ViewState["Session"] = Session["SessionGuid"].ToString();
                }
                catch
                {
                    // A failure here counts as a refresh, so saving is blocked. This covers a
                    // missing Session value, where ToString on null throws. The token is then left
                    // unrotated.
                    IsPageRefresh = true;
                }
            }

            // The server type is cached in Session and fetched from LoginController.GetServerType
            // only when it is absent.
            TipoServer? _TipoServer = null;
            if (Session["ServerTipo"] != null)
            {
                _TipoServer = (TipoServer)Session["ServerTipo"];
            }

            if (!_TipoServer.HasValue)
            {
                LoginController lC = new LoginController();
                _TipoServer = lC.GetServerType();

                Session["ServerTipo"] = _TipoServer;
            }

            // Any non-null IsPartner value counts as a partner, whatever the value is.
            var isPartner = false;
            if (Session["IsPartner"] != null)
            {
                isPartner = true;
            }

            if (isPartner || _TipoServer == TipoServer.DranedexCloudServer)
            {
                // Passing true ends the response, so nothing after this line runs for these users.
                Response.Redirect(string.Format("Login.aspx?ReturnUrl=Start.aspx"
                    , ConfigurationManager.AppSettings["iQapiLink"]), true);
            }

            // Pressing Enter in the form triggers ButtonOK.
            Page.Form.DefaultButton = ButtonOK.UniqueID;
        }

        /// <summary>
        /// An empty Valore passes, and so do TypeString and any type not listed below. For double,
        /// int and date the conversion is tried on TextBoxValore.Text, which is what both callers
        /// pass as Valore. Convert uses the current culture, so under an Italian culture "3,5"
        /// parses as 3.5.
        /// </summary>
        public bool ValidateTextBoxes(string Valore, ValueTypes SelectedType)
        {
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
                        var db = Convert.ToDouble(TextBoxValore.Text);
                    }
                    catch
                    {
                        // Shows a client alert and returns false. The caller then skips SetValue
                        // and the save.
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.ValueNotValidDouble + "')", true);

                        return false;
                    }
                }
                else if (SelectedType == ValueTypes.TypeInt)
                {
                    try
                    {
                        var db = Convert.ToInt32(TextBoxValore.Text);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.ValueNotValidInt + "')", true);

                        return false;
                    }
                }
                else if (SelectedType == ValueTypes.TypeDate)
                {
                    try
                    {
                        var db = Convert.ToDateTime(TextBoxValore.Text);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.ValueNotValidDateTime + "')", true);

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The selected Proprieta is resolved first. An empty IdEditedObject then takes the insert
        /// branch; any other value takes the update branch.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            if (IsPageRefresh) return;

            ProprietaAnagraficaController prC = new ProprietaAnagraficaController();

            ProprietaAnagrafica NewPropAnag;

            // first get the selected type if is empty return
            var resp = PropertiesDataSource.Select();
            // The definitions are re-selected here to find the Proprieta matching the combo box
            // value.
            var proprietaList = (List<Proprieta>)resp;

            Proprieta Proprieta = null;

            if (ComboboxProprieta.SelectedItem != null)
            {
                try
                {
                    // A combo value that is not a Guid makes new Guid throw FormatException. That
                    // is caught and reported as a save error before anything is written.
                    Proprieta = proprietaList.Where(x => x.Id == new Guid(ComboboxProprieta.SelectedItem.Value.ToString())).FirstOrDefault();
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.SaveError + "')", true);
                    return;
                }
            }
            else
            {
                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.SelectProperty + "')", true);

                return;
            }

            // When validation fails on this branch, the update check below is also false because
            // the id is still empty. Only the alert is left on the page.
            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                if (ValidateTextBoxes(TextBoxValore.Text, Proprieta.ValueType))
                {
                    NewPropAnag = new ProprietaAnagrafica();

                    SetValue(NewPropAnag, Proprieta.ValueType);

                    NewPropAnag.Proprieta = Proprieta;
                    NewPropAnag.ValueType = Proprieta.ValueType;

                    try
                    {
                        // The controller is asked about the definition's Id, and nothing is posted
                        // when it reports true. The new record is posted with Guid.Empty as its
                        // id.
                        if (!prC.ExistsById(NewPropAnag.Proprieta.Id))
                        {
                            prC.PostProprietaAnagrafica(Guid.Empty, NewPropAnag);
                        }
                        else
                        {
                            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this,
                                this.GetType(), Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.PropertyAlreadyExists + "')", true);
                            return;
                        }
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.SaveError + "')", true);

                        return;
                    }

                    // Response.Redirect inside ClearValues ends the response, so the grid reloads
                    // with a fresh GET and the postback cannot be resubmitted.
                    ClearValues();
                    return;
                }
            }

            if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // Returns null for an id that is not a Guid or that matches no listed record, and
                // both cases end with a save error.
                NewPropAnag = GetEditedObject(IdEditedObject.Value);

                if (NewPropAnag == null)
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.SaveError + "')", true);
                    return;
                }

                // Definition and type are copied onto the fetched object before validation, and it
                // is saved only if the text converts.
                NewPropAnag.Proprieta = Proprieta;
                NewPropAnag.ValueType = Proprieta.ValueType;

                if (ValidateTextBoxes(TextBoxValore.Text, Proprieta.ValueType))
                {
                    SetValue(NewPropAnag, Proprieta.ValueType);

                    try
                    {
                        prC.PutProprietaAnagrafica(NewPropAnag.Id, NewPropAnag);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.SaveError + "')", true);

                        return;
                    }

                    ClearValues();
                }
            }
        }

        /// <summary>
        /// Tries to parse Id as a Guid and returns null if it fails. Otherwise it selects all
        /// records and returns the one with that Id, or null if none matches.
        /// </summary>
        public ProprietaAnagrafica GetEditedObject(string Id)
        {
            Guid EditedId = Guid.Empty;

            try
            {
                EditedId = new Guid(Id);
            }
            catch
            {
                return null;
            }

            return (((List<ProprietaAnagrafica>)RegistriesPropertiesDataSource.Select()).Where(x => x.Id == EditedId).FirstOrDefault());
        }

        /// <summary>
        /// Writes TextBoxValore.Text only into the field that matches SelectedType and leaves the
        /// other typed fields untouched. It is called only after ValidateTextBoxes accepted the
        /// same text, so the conversions here do not fail on that input.
        /// </summary>
        public void SetValue(ProprietaAnagrafica proprieta, ValueTypes SelectedType)
        {
            if (SelectedType == ValueTypes.TypeString)
            {
                // A new ValoreLocalizzato is created only for non-empty text, so empty text leaves
                // a missing StrValue null. An existing one is overwritten even with empty text.
                if (proprieta.StrValue == null)
                {
                    if (!string.IsNullOrEmpty(TextBoxValore.Text))
                    {
                        proprieta.StrValue = new ValoreLocalizzato { DescrizioneBase = TextBoxValore.Text, Id = Guid.NewGuid() };
                    }
                }
                else
                {
                    proprieta.StrValue.DescrizioneBase = TextBoxValore.Text;
                }
            }

            if (SelectedType == ValueTypes.TypeDouble)
            {
                if (!string.IsNullOrEmpty(TextBoxValore.Text))
                {
                    proprieta.DblValue = Convert.ToDouble(TextBoxValore.Text);
                }
                else
                {
                    // For numeric and date types, empty text clears the stored value to null.
                    proprieta.DblValue = null;
                }
            }

            if (SelectedType == ValueTypes.TypeInt)
            {
                if (!string.IsNullOrEmpty(TextBoxValore.Text))
                {
                    proprieta.IntValue = Convert.ToInt32(TextBoxValore.Text);
                }
                else
                {
                    proprieta.IntValue = null;
                }
            }
            if (SelectedType == ValueTypes.TypeDate)
            {
                if (!string.IsNullOrEmpty(TextBoxValore.Text))
                {
                    proprieta.DateValue = Convert.ToDateTime(TextBoxValore.Text);
                }
                else
                {
                    proprieta.DateValue = null;
                }
            }
        }

        /// <summary>
        /// The button's CommandName carries the record Id. The popup is shown and filled with the
        /// record's type text and current value.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton bt = (LinkButton)sender;

                if (!string.IsNullOrEmpty(bt.CommandName))
                {
                    AddEditWindow.ShowOnPageLoad = true;

                    if (RegistriesPropertiesDataSource != null)
                    {
                        var result = RegistriesPropertiesDataSource.Select();
                        var resultList = (List<ProprietaAnagrafica>)result;

                        ProprietaAnagrafica proprietaAnagrafica = resultList.Where(x => x.Id == new Guid(bt.CommandName)).FirstOrDefault();
                        var resp = PropertiesDataSource.Select();
                        var proprietaList = (List<Proprieta>)resp;

                        if (proprietaAnagrafica != null)
                        {
                            IdEditedObject.Value = proprietaAnagrafica.Id.ToString();

                            TextBoxTipo.Text = ConvertValueType(proprietaAnagrafica.ValueType);

                            TextBoxValore.Text = GetValoreProprieta(proprietaAnagrafica.ValueType, proprietaAnagrafica.DblValue, proprietaAnagrafica.DateValue, proprietaAnagrafica.StrValue, proprietaAnagrafica.IntValue);

                            // Unlike ButtonNew_Click, this binds the full definition list, because
                            // the record's own property is already in use and must still appear.
                            ComboboxProprieta.DataSource = proprietaList;
                            ComboboxProprieta.DataBind();
                            if (proprietaAnagrafica.Proprieta != null)
                            {
                                // First returns an element of the same list, so IndexOf gives its
                                // position for the combo box. The combo box is then locked so the
                                // property cannot change while editing.
                                int index = proprietaList.IndexOf(proprietaList.First(x => x.Id == proprietaAnagrafica.Proprieta.Id));
                                ComboboxProprieta.SelectedIndex = index;
                                ComboboxProprieta.Enabled = false;
                            }
                            else
                            {
                                ComboboxProprieta.SelectedIndex = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a display name for a boxed ValueTypes, such as TypeDouble giving "Decimal". Any
        /// other object, or a value not listed, gives an empty string.
        /// </summary>
        public string ConvertValueType(object ValueType)
        {
            if (ValueType is ValueTypes)
            {
                if ((ValueTypes)ValueType == ValueTypes.TypeString)
                {
                    return "String";
                }
                else if ((ValueTypes)ValueType == ValueTypes.TypeInt)
                {
                    return "Integer";
                }
                else if ((ValueTypes)ValueType == ValueTypes.TypeDouble)
                {
                    return "Decimal";
                }
                else if ((ValueTypes)ValueType == ValueTypes.TypeDate)
                {
                    return "Date";
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the argument that matches Type, formatted as text. It returns null when Type is
        /// not a ValueTypes, or when that argument is null or of another type. Example: TypeInt
        /// with IntValue 42 gives "42".
        /// </summary>
        public string GetValoreProprieta(object Type, object DoubleValue, object DateValue, object StrValue, object IntValue)
        {
            if (Type != null)
            {
                if (Type is ValueTypes)
                {
                    switch ((ValueTypes)Type)
                    {
                        case ValueTypes.TypeDouble:
                            if (DoubleValue != null)
                            {
                                if (DoubleValue is double?)
                                {
                                    return ((double?)DoubleValue).ToString();
                                }
                            }
                            else
                            {
                                return null;
                            }
                            break;
                        case ValueTypes.TypeDate:
                            if (DateValue != null)
                            {
                                // A boxed nullable DateTime is boxed as a plain DateTime, so this
                                // check passes. The "d" format gives the current culture's short
                                // date.
                                if (DateValue is DateTime?)
                                {
                                    return ((DateTime)DateValue).ToString("d");
                                }
                            }
                            else
                            {
                                return null;
                            }
                            break;
                        case ValueTypes.TypeInt:
                            if (IntValue != null)
                            {
                                if (IntValue is int?)
                                {
                                    return ((int?)IntValue).ToString();
                                }
                            }
                            else
                            {
                                return null;
                            }
                            break;
                        case ValueTypes.TypeString:
                            if (StrValue != null)
                            {
                                if (StrValue is ValoreLocalizzato)
                                {
                                    return ((ValoreLocalizzato)StrValue).DescrizioneBase;
                                }
                            }
                            else
                            {
                                return null;
                            }
                            break;
                    }
                }
            }
            return null;
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Resets the popup fields and closes it, then redirects to Request.RawUrl. The redirect
        /// ends the response, so code after a call to this method does not run.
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
        /// CommandName carries the Guid of the record to delete. The redirect at the end runs
        /// whether or not the delete succeeded.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton bt = (LinkButton)sender;

                if (!string.IsNullOrEmpty(bt.CommandName))
                {
                    try
                    {
                        ProprietaAnagraficaController psC = new ProprietaAnagraficaController();
                        psC.DeleteById(new Guid(bt.CommandName));
                    }
                    catch (Exception)
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.DeleteError + "')", true);
                    }

                    Response.Redirect(Request.RawUrl);
                }
            }
        }

        #region Popup

        /// <summary>
        /// Returns the definitions that no record uses yet, so a new record cannot repeat a
        /// property. Example: definitions A, B and C, with records using A and C, gives only B.
        /// </summary>
        List<Proprieta> getProprietyToShow()
        {
            var resp = PropertiesDataSource.Select();
            var proprietaList = (List<Proprieta>)resp;

            var resp2 = RegistriesPropertiesDataSource.Select();
            var anagraficaList = (List<ProprietaAnagrafica>)resp2;
            var existingPropsId = anagraficaList.Select(x => x.Proprieta.Id).ToList();

            return proprietaList.Where(x => !existingPropsId.Contains(x.Id)).ToList();
        }

        /// <summary>
        /// Clears the popup fields, then binds only the unused definitions. The popup opens only
        /// when at least one is left; otherwise a NoAvailableProperties alert is shown.
        /// </summary>
        protected void ButtonNew_Click(object sender, EventArgs e)
        {
            TextBoxValore.Text = null;
            TextBoxTipo.Text = null;
            ComboboxProprieta.Enabled = true;
            ComboboxProprieta.SelectedIndex = 0;

            IdEditedObject.Value = null;

            var resp = getProprietyToShow();
            var Properties = resp;

            if (Properties != null)
            {
                if (Properties.Count > 0)
                {
                    ComboboxProprieta.DataSource = Properties;
                    ComboboxProprieta.DataBind();
                    AddEditWindow.ShowOnPageLoad = true;
                }
                else
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                                Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.NoAvailableProperties + "')", true);
                }
            }
            else
            {
                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(),
                                Resources.velsaVexResource.Error, @" alert('" + Resources.velsaVexResource.NoAvailableProperties + "')", true);
            }
        }

        /// <summary>
        /// Returns an empty string for null; any other value gives the Translations resource text,
        /// whatever that value is.
        /// </summary>
        public string StrNotNull(object StrValue)
        {
            if (StrValue == null)
            {
                return "";
            }

            return Resources.velsaVexResource.Translations;
        }

        /// <summary>
        /// Null and false give true, true gives false, and a value of any other type gives false.
        /// </summary>
        public bool IsNotReadOnly(object System)
        {
            if (System == null)
            {
                return true;
            }

            if (System is bool)
            {
                if ((bool)System)
                {
                    return false;
                }
                else if (!(bool)System)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the Descriptions resource text when IsNotReadOnly is true, otherwise null.
        /// </summary>
        public string DescriptionsButtonVisible(object System)
        {
            if (IsNotReadOnly(System))
            {
                return Resources.velsaVexResource.Descriptions;
            }

            return null;
        }

        /// <summary>
        /// Maps through IsNotReadOnly, so true gives Yes, while false or null gives No.
        /// </summary>
        public string IsSystem(object System)
        {
            if (IsNotReadOnly(System))
            {
                return Resources.velsaVexResource.No;
            }

            return Resources.velsaVexResource.Yes;
        }

        #endregion Popup
    }
}
