/*
 * Backs an administration page that lists, creates, edits and deletes properties in a DevExpress
 * grid with an add/edit popup. Page_Load runs first on every request. It detects postbacks
 * replayed from a stale page by rotating a token kept in both ViewState and Session, caches the
 * server type in Session, and redirects away when access is not allowed. PopupButton_Click and
 * ButtonNew_Click fill the popup and set the hidden IdEditedObject field; whether that field is
 * empty later tells ButtonOK_Click whether to insert or update. That handler validates with
 * ValidateTextBoxes, copies the typed value with SetValue and saves through ProprietaController,
 * then ClearValues resets the popup and rebinds the grid; the remaining public helpers format grid
 * cell text.
 */
using DevExpress.Web;
using velsaVex.Controllers;
using velsaVex.Models;
using Resources;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace velsaVex.Administration
{
    /// <summary>
    /// Code-behind page; ASP.NET fills its protected control fields from the matching control IDs
    /// in the page markup.
    /// </summary>
    public class Properties : BaseClass
    {
        /// <summary>
        /// Set by Page_Load before any click handler runs. It is true when the postback carried a
        /// stale token, and ButtonOK_Click then saves nothing, so refreshing the browser after a
        /// save does not insert the same property twice.
        /// </summary>
        public bool IsPageRefresh = false;

        protected ASPxGridView GridProprieta;
        protected HiddenField IdEditedObject;
        protected ASPxPopupControl AddEditWindow;
        protected ASPxTextBox TextBoxInternalName;
        protected ASPxTextBox TextBoxVincolo;
        protected ASPxComboBox ComboboxObbligatorio;
        protected ASPxComboBox ComboboxValoriAmmessi;
        protected ASPxComboBox ComboboxTipo;
        protected ASPxTextBox TextBoxValore;
        protected ASPxComboBox ComboboxUnitaMisura;
        protected System.Web.UI.WebControls.Button ButtonOK;
        protected System.Web.UI.WebControls.Button Cancel;
        protected ObjectDataSource PropertiesDataSource;
        protected ObjectDataSource UnitaMisuraDataSource;

        public Properties()
        {
        }

        protected void Page_Init(object sender, System.EventArgs e)
        {
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // On the first GET a new token is stored in both ViewState and Session, so the
            // rendered page carries the current token.
            if (!IsPostBack)
            {
                ViewState["DesignTimeDragDrop"] = Guid.NewGuid().ToString();
                Session["DesignTimeDragDrop"] = ViewState["DesignTimeDragDrop"].ToString();
            }
            else
            {
                try
                {
                    // On postback the token in the page's ViewState must equal the latest one in
                    // Session. A resubmitted older page, such as after a browser refresh, carries
                    // an earlier token and is flagged.
                    if (ViewState["DesignTimeDragDrop"].ToString() != Session["DesignTimeDragDrop"].ToString())
                    {
                        IsPageRefresh = true;
                    }

                    // A new token is issued on every postback, so each rendered page can submit
                    // successfully only once.
                    Session["DesignTimeDragDrop"] = Guid.NewGuid().ToString();
                    ViewState["DesignTimeDragDrop"] = Session["DesignTimeDragDrop"].ToString();
                }
                catch
                {
                    // A missing ViewState or Session entry throws on ToString, for example after
                    // the session has expired, and is treated as a refresh.
                    IsPageRefresh = true;
                }
            }

            // The server type is looked up once through LoginController and then cached in Session
            // for later requests.
            Enums.TipoServer? server = null;
            if (Session["TipoServerWeb"] != null)
            {
                server = (Enums.TipoServer)Session["TipoServerWeb"];
            }

            if (!server.HasValue)
            {
                LoginController login = new LoginController();
                server = login.GetServerType();
                Session["TipoServerWeb"] = server;
            }

            bool backOfficeUtenteNonAccessibile = false;
            if (Session["BackOfficeUtenteNonAccessibile"] != null)
            {
                backOfficeUtenteNonAccessibile = true;
            }
            // Any value stored under BackOfficeUtenteNonAccessibile, or the cloud server type,
            // sends the user to the accedi path under the QuoterURL app setting. Passing true ends
            // the response, so nothing below runs.
            if (backOfficeUtenteNonAccessibile || server == Enums.TipoServer.DranedexCloudServer)
            {
                Response.Redirect(string.Format("{0}/accedi", ConfigurationManager.AppSettings["QuoterURL"]), true);
            }

            // se la pagina è inclusa in un iframe quando viene premuto il tasto invio (che chiama la chiusura popup)
            // viene attivato il ButtonOK.Click anzichè il ButtonPopup.Click.
            // Impostando il DefaultButton del form si risolve il problema.
            Page.Form.DefaultButton = ButtonOK.UniqueID;
        }

        /// <summary>
        /// Controlla che i campi selezionati siano stati compilati correttamente e in tal caso ritorna true
        /// </summary>
        public bool ValidateTextBoxes(bool CheckInternalName)
        {
            // An empty internal name always fails, before the value is looked at.
            if (string.IsNullOrEmpty(TextBoxInternalName.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.InternalNameNotValid + "');", true);
                return false;
            }

            // An empty value passes for every type, because SetValue then stores null, or for
            // strings creates no value.
            if (!string.IsNullOrEmpty(TextBoxValore.Text))
            {
                // The type comes from the combobox position cast to ValueTypes, so the item order
                // must match the enum order.
                ValueTypes value = (ValueTypes)ComboboxTipo.SelectedIndex;
                if (value == ValueTypes.TypeString)
                {
                    return true;
                }

                //Controllo Type
                if (value == ValueTypes.TypeDouble)
                {
                    try
                    {
                        // This only checks that the text parses; the result is discarded and
                        // SetValue parses the same text again. The decimal separator accepted
                        // follows the current culture.
                        double valore = Convert.ToDouble(TextBoxValore.Text);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.ValueNotValidDouble + "');", true);
                        return false;
                    }
                }
                if (value == ValueTypes.TypeInt)
                {
                    try
                    {
                        int valore = Convert.ToInt32(TextBoxValore.Text);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.ValueNotValidInt + "');", true);
                        return false;
                    }
                }
                if (value == ValueTypes.TypeDate)
                {
                    try
                    {
                        // Date text is checked with Convert.ToDateTime, which also accepts the
                        // culture-formatted text that PopupButton_Click writes back, time
                        // included.
                        DateTime valore = Convert.ToDateTime(TextBoxValore.Text);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.ValueNotValidDateTime + "');", true);
                        return false;
                    }
                }
            }

            // String values, and any index that matches none of the checks above, reach here and
            // pass.
            return true;
        }

        protected void ButtonOK_Click(object sender, System.EventArgs e)
        {
            // Stale postbacks flagged in Page_Load are ignored without any message.
            if (IsPageRefresh)
            {
                return;
            }

            ProprietaController proprietaController = new ProprietaController();

            // An empty hidden Id means the popup was opened by ButtonNew_Click or has been
            // cleared, so this is an insert.
            if (string.IsNullOrEmpty(IdEditedObject.Value))  //Campo nuova proprietà
            {
                // In this branch validation runs before any object is built. If it fails, nothing
                // is saved and the popup keeps its values.
                if (ValidateTextBoxes(true))
                {
                    //Provo a fare l'inserimento sul DB
                    Proprieta p = new Proprieta();

                    p.InternalName = TextBoxInternalName.Text;
                    p.Vincolo = TextBoxVincolo.Text;
                    p.Obbligatorio = (byte)ComboboxObbligatorio.SelectedIndex;
                    p.UsoValoriAmmissibili = (UsoValoriAmmissibili)ComboboxValoriAmmessi.SelectedIndex;
                    p.ValueType = (ValueTypes)ComboboxTipo.SelectedIndex;

                    // A combobox value of Guid.Empty means no unit. Otherwise the unit is found by
                    // Id among the rows of UnitaMisuraDataSource, and Um stays unset if no row
                    // matches.
                    if ((new Guid(ComboboxUnitaMisura.SelectedItem.Value.ToString())) != Guid.Empty)
                    {
                        if (UnitaMisuraDataSource != null)
                        {
                            List<Models.UnitaMisura> list = (List<Models.UnitaMisura>)UnitaMisuraDataSource.Select();
                            p.Um = list.Where(x => x.Id == (new Guid(ComboboxUnitaMisura.SelectedItem.Value.ToString()))).FirstOrDefault();
                        }
                    }

                    // SetValue runs only after validation, so its Convert calls get text that has
                    // already parsed.
                    SetValue(p);

                    try
                    {
                        // Guid.Empty is passed as the Id for a new record.
                        proprietaController.PostProprieta(Guid.Empty, p);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.SaveError + "');", true);
                        return;
                    }
                    // Only a successful insert clears the popup; ClearValues also rebinds the grid
                    // so the new row appears.
                    ClearValues();

                    return;
                }

            }
            else if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // The edited property is fetched again from PropertiesDataSource by the Id in the
                // hidden field. An unparsable or unknown Id gives null and the save error alert.
                Proprieta p = GetEditedObject(IdEditedObject.Value);

                if (p == null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.SaveError + "');", true);
                    return;
                }

                // Here fields are copied onto the fetched object before validation; if validation
                // fails, the changed object is simply not saved.
                p.InternalName = TextBoxInternalName.Text;
                p.Vincolo = TextBoxVincolo.Text;
                p.Obbligatorio = (byte)ComboboxObbligatorio.SelectedIndex;
                p.UsoValoriAmmissibili = (UsoValoriAmmissibili)ComboboxValoriAmmessi.SelectedIndex;
                p.ValueType = (ValueTypes)ComboboxTipo.SelectedIndex;

                // Unlike the insert branch, a missing selection or Guid.Empty clears the unit.
                if (ComboboxUnitaMisura.SelectedItem != null && (new Guid(ComboboxUnitaMisura.SelectedItem.Value.ToString())) != Guid.Empty)
                {
                    if (UnitaMisuraDataSource != null)
                    {
                        List<Models.UnitaMisura> list = (List<Models.UnitaMisura>)UnitaMisuraDataSource.Select();
                        p.Um = list.Where(x => x.Id == (new Guid(ComboboxUnitaMisura.SelectedItem.Value.ToString()))).FirstOrDefault();
                    }
                }
                else
                {
                    p.Um = null;
                }

                if (ValidateTextBoxes(true))
                {
                    SetValue(p);

                    try
                    {
                        // Only an exception from PutProprieta shows the save error; otherwise the
                        // popup is cleared and the grid rebound.
                        var result = proprietaController.PutProprieta(p.Id, p);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.SaveError + "');", true);
                        return;
                    }

                    ClearValues();
                }
            }
        }

        /// <summary>
        /// Ritorna la proprietà che sta venendo editata
        /// </summary>
        public Proprieta GetEditedObject(string Id)
        {
            // Returns null for text that is not a Guid, or when no row from PropertiesDataSource
            // has that Id.
            Guid IdEditedGuid;
            try
            {
                IdEditedGuid = new Guid(Id);
            }
            catch
            {
                return null;
            }

            List<Proprieta> lstProp = (List<Proprieta>)PropertiesDataSource.Select();
            Proprieta p = lstProp.Where(x => x.Id == IdEditedGuid).FirstOrDefault();

            return p;
        }

        public void SetValue(Proprieta proprieta)
        {
            // Case numbers are ComboboxTipo positions: 0 string, 1 double, 2 int, 3 date. Only the
            // field for the selected type is written; the other value fields keep what they held.
            switch (ComboboxTipo.SelectedIndex)
            {
                case 0:
                {
                    // A localized string value is created with a fresh Id only when there is text.
                    // An existing one is updated in place, even to empty text.
                    if (proprieta.StrValue == null)
                    {
                        if (!string.IsNullOrEmpty(TextBoxValore.Text))
                        {
                            //Creo il valore localizzato
                            proprieta.StrValue = new ValoreLocalizzato()
                            {
                                DescrizioneBase = TextBoxValore.Text,
                                Id = Guid.NewGuid(),
                            };
                        }
                    }
                    else
                    {
                        proprieta.StrValue.DescrizioneBase = TextBoxValore.Text;
                    }
                }
                break;

                case 1:
                {
                    // Empty text clears the stored number. For example, an edited property whose
                    // value box was emptied is saved with DblValue null.
                    if (!string.IsNullOrEmpty(TextBoxValore.Text))
                    {
                        proprieta.DblValue = Convert.ToDouble(TextBoxValore.Text);
                    }
                    else
                    {
                        proprieta.DblValue = null;
                    }
                }
                break;

                case 2:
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
                break;

                case 3:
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
                break;
            }
        }

        protected void PopupButton_Click(object sender, System.EventArgs e)
        {
            // The LinkButton's CommandName carries the Id of the grid row's property.
            if (sender is LinkButton)
            {
                LinkButton LB = (LinkButton)sender;

                if (!string.IsNullOrEmpty(LB.CommandName))
                {
                    // The popup is shown before the fields are filled, and it stays shown even if
                    // no property matches.
                    AddEditWindow.ShowOnPageLoad = true;

                    #region Riempimento dei campi con i relativi valori
                    if (PropertiesDataSource != null)
                    {
                        List<Proprieta> lstProp = (List<Proprieta>)PropertiesDataSource.Select();
                        Proprieta p = lstProp.Where(x => x.Id == new Guid(LB.CommandName)).FirstOrDefault();

                        if (p != null)
                        {
                            IdEditedObject.Value = p.Id.ToString();

                            TextBoxInternalName.Text = p.InternalName;
                            TextBoxVincolo.Text = p.Vincolo;
                            ComboboxObbligatorio.SelectedIndex = p.Obbligatorio;
                            ComboboxValoriAmmessi.SelectedIndex = (int)p.UsoValoriAmmissibili;

                            // The type is locked while editing, so SetValue writes the same value
                            // field the property already uses.
                            ComboboxTipo.SelectedIndex = (int)p.ValueType;
                            ComboboxTipo.Enabled = false;
                            // Dates are written back with DateTime.ToString in the current
                            // culture, time included, rather than the dd/MM/yyyy grid format.
                            // ValidateTextBoxes later parses that text with Convert.ToDateTime.
                            TextBoxValore.Text = p.ValueType == ValueTypes.TypeDate
                                ? (p.DateValue.HasValue ? p.DateValue.Value.ToString() : null)
                                : GetValoreProprieta(p.ValueType, p.DblValue, p.DateValue, p.StrValue, p.IntValue);

                            if (p.Um != null)
                            {
                                if (UnitaMisuraDataSource != null)
                                {
                                    List<Models.UnitaMisura> unitaMisura = (List<Models.UnitaMisura>)UnitaMisuraDataSource.Select();

                                    if (unitaMisura != null && unitaMisura.Count > 0)
                                    {
                                        // The unit's position in the data source list is used as
                                        // the combobox index. This lines up only when the combobox
                                        // lists the same units in the same order.
                                        int index = unitaMisura.IndexOf(unitaMisura.First(x => x.Id == p.Um.Id));
                                        ComboboxUnitaMisura.SelectedIndex = index;
                                    }
                                }
                            }
                            else
                            {
                                // With no unit, index 0 is selected, the same item that
                                // ClearValues and ButtonNew_Click select.
                                ComboboxUnitaMisura.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            // When the Id is not found, only these fields are reset; the internal
                            // name and the hidden Id keep their previous values.
                            TextBoxVincolo.Text = null;
                            ComboboxObbligatorio.SelectedIndex = 0;
                            ComboboxValoriAmmessi.SelectedIndex = 0;
                            TextBoxValore.Text = null;
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Turns a UsoValoriAmmissibili value into its localized grid label. Any other object,
        /// including null, gives an empty string.
        /// </summary>
        public string ConvertValoriAmmissibili(Object ValoreAmmissibile)
        {
            if (ValoreAmmissibile is Models.UsoValoriAmmissibili)
            {
                if ((Models.UsoValoriAmmissibili)ValoreAmmissibile == Models.UsoValoriAmmissibili.FacoltativoSingolo)
                {
                    return velsaVexResource.OptionalSingle;
                }
                else if ((Models.UsoValoriAmmissibili)ValoreAmmissibile == Models.UsoValoriAmmissibili.FacoltativoMultiplo)
                {
                    return velsaVexResource.OptionalMultiple;
                }
                else if ((Models.UsoValoriAmmissibili)ValoreAmmissibile == Models.UsoValoriAmmissibili.ObbligatorioMultiplo)
                {
                    return velsaVexResource.MandatoryMultiple;
                }
                else if ((Models.UsoValoriAmmissibili)ValoreAmmissibile == Models.UsoValoriAmmissibili.ObbligatorioSingolo)
                {
                    return velsaVexResource.MandatorySingle;
                }
            }
            return "";
        }

        /// <summary>
        /// Returns fixed, non-localized labels; TypeDouble is shown as "Decimal". Null or any other
        /// object gives an empty string.
        /// </summary>
        public string ConvertValueType(object ValueType)
        {
            if (ValueType is Models.ValueTypes)
            {
                if ((Models.ValueTypes)ValueType == Models.ValueTypes.TypeString)
                {
                    return "String";
                }
                else if ((Models.ValueTypes)ValueType == Models.ValueTypes.TypeInt)
                {
                    return "Int";
                }
                else if ((Models.ValueTypes)ValueType == Models.ValueTypes.TypeDouble)
                {
                    return "Decimal";
                }
                else if ((Models.ValueTypes)ValueType == Models.ValueTypes.TypeDate)
                {
                    return "Date";
                }
            }
            return "";
        }

        /// <summary>
        /// Shows the unit's abbreviation, or empty text when the row has no unit.
        /// </summary>
        public string GetSiglaUm(object Um)
        {
            if (Um is Models.UnitaMisura)
            {
                return ((Models.UnitaMisura)Um).Sigla;
            }

            return "";
        }

        /// <summary>
        /// Formats a grid cell from the value argument that matches Type and ignores the others.
        /// For example, TypeInt with IntValue 5 gives "5". A null Type, an unknown type, or a
        /// missing or mis-typed value all give null.
        /// </summary>
        public string GetValoreProprieta(object Type, object DoubleValue, object DateValue, object StrValue, object IntValue)
        {
            if (Type != null)
            {
                if (Type is Models.ValueTypes)
                {
                    switch ((Models.ValueTypes)Type)
                    {
                        case ValueTypes.TypeDouble:
                            if (DoubleValue != null)
                            {
                                if (DoubleValue is Double?)
                                {
                                    return ((Double?)DoubleValue).ToString();
                                }
                            }
                            return null;

                        case ValueTypes.TypeDate:

                            if (DateValue != null)
                            {
                                if (DateValue is DateTime?)
                                {
                                    DateTime? dt = (DateTime?)DateValue;
                                    // The dd/MM/yyyy format drops the time, and "/" is replaced by
                                    // the current culture's date separator.
                                    return dt.Value.ToString("dd/MM/yyyy");
                                }
                            }
                            return null;

                        case ValueTypes.TypeInt:

                            if (IntValue != null)
                            {
                                if (IntValue is int?)
                                {
                                    return ((int?)IntValue).ToString();
                                }
                            }
                            return null;

                        case ValueTypes.TypeString:

                            if (StrValue != null)
                            {
                                if (StrValue is Models.ValoreLocalizzato)
                                {
                                    return ((ValoreLocalizzato)StrValue).DescrizioneBase;
                                }
                            }
                            return null;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Discards the popup input without saving.
        /// </summary>
        protected void Cancel_Click(object sender, System.EventArgs e)
        {
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Resets the popup to its insert state: an empty hidden Id, the first item of each
        /// combobox and an unlocked type combobox. Rebinding the grid reloads the rows, so saves
        /// made just before this call show up.
        /// </summary>
        public void ClearValues()
        {
            IdEditedObject.Value = null;
            TextBoxInternalName.Text = null;
            TextBoxVincolo.Text = null;
            ComboboxObbligatorio.SelectedIndex = 0;
            ComboboxValoriAmmessi.SelectedIndex = 0;
            ComboboxTipo.SelectedIndex = 0;
            ComboboxUnitaMisura.SelectedIndex = 0;
            ComboboxTipo.Enabled = true;
            AddEditWindow.ShowOnPageLoad = false;

            GridProprieta.DataBind();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // CommandName holds the Id of the property to delete. A false result and an exception
            // both show the delete error.
            if (sender is LinkButton)
            {
                LinkButton LB = (LinkButton)sender;

                if (!string.IsNullOrEmpty(LB.CommandName))
                {
                    try
                    {
                        ProprietaController proprietaController = new ProprietaController();
                        bool ris = proprietaController.DeleteProprietaAndDescriptions(new Guid(LB.CommandName));
                        if (!ris)
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.DeleteError + "');", true);
                        }
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), velsaVexResource.Error, "alert('" + velsaVexResource.DeleteError + "');", true);
                    }

                    // Reloading the same URL with a GET rebuilds the grid without the deleted row,
                    // and keeps a browser refresh from resending the delete.
                    Response.Redirect(Request.RawUrl);
                }
            }
        }

        /// <summary>
        /// Opens the popup for an insert. The empty hidden Id makes ButtonOK_Click take the insert
        /// branch, and the type combobox is unlocked because an earlier edit may have disabled it.
        /// </summary>
        protected void ButtonNew_Click(object sender, EventArgs e)
        {
            ComboboxTipo.Enabled = true;
            ComboboxObbligatorio.SelectedIndex = 0;
            ComboboxValoriAmmessi.SelectedIndex = 0;
            ComboboxTipo.SelectedIndex = 0;
            ComboboxUnitaMisura.SelectedIndex = 0;

            IdEditedObject.Value = null;
            AddEditWindow.ShowOnPageLoad = true;
        }

        /// <summary>
        /// Grid helper that shows the localized Translations label when the property has a string
        /// value, and nothing otherwise.
        /// </summary>
        public string StrNotNull(object StrValue)
        {
            if (StrValue == null)
            {
                return "";
            }
            else
            {
                return velsaVexResource.Translations;
            }
        }

        /// <summary>
        /// Treats a row as editable unless its System flag is true. Null gives true, false gives
        /// true, true gives false, and any non-bool object gives false.
        /// </summary>
        public bool IsNotReadOnly(object System)
        {
            if (System == null)
            {
                return true;
            }
            else
            {
                if (System is bool)
                {
                    return ((bool)System == true) ? false : true;
                }
            }
            return false;
        }

        public string DescriptionsButtonVisible(object System)
        {
            // Gives the Descriptions label only for editable rows and null otherwise.
            return IsNotReadOnly(System) ? velsaVexResource.Descriptions : null;
        }

        public string IsSystem(object System)
        {
            // Shows Yes for system rows and No otherwise, using the same rule as IsNotReadOnly.
            return IsNotReadOnly(System) ? velsaVexResource.No : velsaVexResource.Yes;
        }
    }
}
