/*
 * Backs an administration page that lists article properties, each a typed value (string, double,
 * int or date) attached to a Proprieta, and lets the user add, edit and delete them through a
 * popup. Page_Load first detects re-posted forms with a rotating GUID token kept in both ViewState
 * and Session, caches the server type in Session, and redirects reseller users or a
 * DranedexCloudServer server elsewhere. ButtonNew_Click and PopupButton_Click fill the popup.
 * ButtonOK_Click validates the text, copies it into a ProprietaArticolo through SetValue, saves it
 * via ProprietaArticoloController, and creates or updates a matching ProprietaRigaOfferta row.
 * Successful saves and deletes end with a redirect to the same URL, which reloads the page as a
 * fresh GET.
 */
using DevExpress.Web;
using velsaVex.Controllers;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Administration
{
    public partial class ArticleProperties : BaseClass
    {
        #region Variables
        /// <summary>
        /// Set only by Page_Load and read by ButtonOK_Click. ASP.NET runs postback event handlers
        /// after Load, so the flag is already decided when the OK handler checks it, and a new page
        /// instance per request resets it to false.
        /// </summary>
        public bool IsPageRefresh = false;
        #endregion

        protected void Page_Init(object sender, EventArgs e)
        {

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Check IsPageRefresh  
            // On the first GET no token exists yet. Keying the session entry by the GUID lets
            // several open copies of the page each track their own token without overwriting one
            // another.
            if (!IsPostBack)
            {
                //Create a new GUID and save into the view
                ViewState["ViewStateID"] = System.Guid.NewGuid().ToString();

                //Saved that same GUID into the session, one entry per page instance
                Session["ViewStateID_" + ViewState["ViewStateID"].ToString()] = true;
            }
            else
            {
                // A token missing from the session (for example after the session expired) is
                // treated as a refresh, so the save is skipped.
                try
                {
                    //check if the view's token is still in the session, if it is
                    //it's not a refresh then we should make a new GUID
                    //and update both the Session and the ViewState.
                    string ViewStateID = ViewState["ViewStateID"].ToString();
                    // Example: the first GET stores token A. A normal postback with A finds
                    // ViewStateID_A, removes it and stores B. Re-posting the old form still sends
                    // A, which is no longer present, so the flag is set.
                    if (Session["ViewStateID_" + ViewStateID] == null)
                    {
                        IsPageRefresh = true;
                    };

                    // The token is rotated on every postback. A re-posted form then carries the
                    // previous token, which is no longer in the session and is flagged as a
                    // refresh.
                    Session.Remove("ViewStateID_" + ViewStateID);
                    ViewState["ViewStateID"] = System.Guid.NewGuid().ToString();
                    Session["ViewStateID_" + ViewState["ViewStateID"].ToString()] = true;
                }
                catch
                {
                    // Any failure while reading the token, such as ViewState without the entry,
                    // also counts as a refresh, so ButtonOK_Click saves nothing rather than risk a
                    // duplicate.
                    IsPageRefresh = true;
                }

            }
            #endregion

            // The server type is looked up through LoginController only once per session and then
            // read back from Session on later requests.
            TipoServer? ServerType = null;
            if (Session[velsaVexStrings.sessionServerType] != null)
            {
                ServerType = (TipoServer?)Session[velsaVexStrings.sessionServerType];
            }

            if (!ServerType.HasValue)
            {
                LoginController LoginController = new LoginController();
                ServerType = LoginController.GetServerType();
                // Stores the value even if GetServerType returns null. In that case the next
                // request finds a null entry and asks LoginController again.
                Session[velsaVexStrings.sessionServerType] = ServerType;

            }

            // Only the presence of the reseller session entry matters here; its value is never
            // inspected.
            bool IsResellerUser = false;
            if (Session[velsaVexStrings.sessionResellerUser] != null)
            {
                IsResellerUser = true;
            }

            if (IsResellerUser || ServerType == TipoServer.DranedexCloudServer)
            {
                // The redirect target is built by inserting the ApiSite app setting into the
                // PreventEditPage format string. Passing true ends the response at once, so
                // nothing below runs for these users.
                Response.Redirect(String.Format(velsaVexStrings.PreventEditPage, ConfigurationManager.AppSettings[velsaVexStrings.ApiSite]), true);
            }

            // Pressing Enter inside the form submits through ButtonOK, so the keyboard path goes
            // through the same validation and save as a click.
            Page.Form.DefaultButton = ButtonOK.UniqueID;
        }
        #region Validate Values
        /// <summary>
        /// Returns true for an empty value, for string types and for any type it does not
        /// recognise. For numeric and date types it checks only whether the text can be converted,
        /// shows a type-specific alert and returns false when it cannot. The emptiness test uses
        /// Valore, but the conversions read TextBoxValore.Text directly.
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
                        double TextboxConvert = Convert.ToDouble(TextBoxValore.Text);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.ValueNotValidDouble + @"');</script>", false);
                        return false;
                    }
                }
                else if (SelectedType == ValueTypes.TypeInt)
                {
                    // Both bad formats ("3.5") and out-of-range input ("99999999999") throw and
                    // land in the catch, so they produce the same ValueNotValidInt alert.
                    try
                    {
                        int TextboxConvert = Convert.ToInt32(TextBoxValore.Text);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.ValueNotValidInt + @"');</script>", false);
                        return false;
                    }
                }
                else if (SelectedType == ValueTypes.TypeDate)
                {
                    // Date text is parsed with the current culture, the same culture
                    // GetValoreProprieta uses when it formats a stored date for editing.
                    try
                    {
                        DateTime TextboxConvert = Convert.ToDateTime(TextBoxValore.Text);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.ValueNotValidDateTime + @"');</script>", false);
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion
        #region Button Events
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            // A re-posted form leaves the method before anything is read or saved, so a browser
            // refresh cannot insert the same property twice.
            if (IsPageRefresh == true) return;

            #region Get Values  

            ProprietaArticoloController ProprietaArticoloController = new ProprietaArticoloController();   
            // The ObjectDataSource select method must return a List<Proprieta> for this cast to
            // work. PopupButton_Click, GetEditedObject and CheckForInsert all rely on the same
            // cast.
            List<Proprieta> Proprieta = (List<Proprieta>)PropertiesDataSource.Select();
            Proprieta ProprietaCombobox = null;
            if (ComboboxProprieta.SelectedItem != null)
            {
                try
                {
                    // The GUID is parsed inside the lambda, so a malformed combobox value throws
                    // only while the Where runs and is reported as SaveError. With an empty list
                    // the lambda never runs and the result is null.
                    ProprietaCombobox = Proprieta.Where(c => c.Id == new Guid(ComboboxProprieta.SelectedItem.Value.ToString())).FirstOrDefault();
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.SaveError + @"');</script>", false);
                    return;
                }
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.SelectProperty + @"');</script>", false);
                return;
            }
            #endregion
            #region Create New Object from Textboxes and Combobox value    
            ProprietaArticolo NewvalueProprietaArticoloController = null;

            // An empty hidden Id means the popup was opened by ButtonNew_Click for an insert. A
            // non-empty Id was set by PopupButton_Click and selects the edit branch.
            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // When validation fails, ValidateTextBoxes has already registered its alert.
                // Nothing is saved and ClearValues is skipped, so the entered values stay in the
                // popup.
                if (ValidateTextBoxes(TextBoxValore.Text, ProprietaCombobox.ValueType))
                {
                    NewvalueProprietaArticoloController = new ProprietaArticolo();
                    SetValue(NewvalueProprietaArticoloController, ProprietaCombobox.ValueType);
                    NewvalueProprietaArticoloController.Proprieta = ProprietaCombobox;
                    NewvalueProprietaArticoloController.ValueType = ProprietaCombobox.ValueType;
                    try
                    {
                        // Only one article property may exist per Proprieta. The same rule is what
                        // CheckForInsert uses to filter the combobox list.
                        if (!ProprietaArticoloController.HasArticleWithProprieta(NewvalueProprietaArticoloController.Proprieta.Id))
                        {
                            // Guid.Empty is passed as the Id for a new record.
                            IHttpActionResult StatusCode = ProprietaArticoloController.PostProprietaArticolo(Guid.Empty, NewvalueProprietaArticoloController);
                            if (NewvalueProprietaArticoloController != null)
                            {
                                // A follow-up offer row is created only when the object carries a
                                // non-empty Id after the post. If it is still Guid.Empty, no offer
                                // row is created.
                                if (NewvalueProprietaArticoloController.Id != Guid.Empty)
                                {
                                    CreateOfferRowProperty(NewvalueProprietaArticoloController);
                                }
                            }
                        }
                        else
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.PropertyAlreadyExists + @"');</script>", false);
                            return;
                        }
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.SaveError + @"');</script>", false);
                        return;
                    }
                    // Runs only after a successful insert. ClearValues ends with a redirect, so
                    // the popup closes and the grid reloads from the data source.
                    ClearValues();
                }
            }

            else if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // The edited record is reloaded from ArticlePropertiesDataSource by the hidden Id.
                // A malformed or unknown Id yields null and a SaveError alert.
                NewvalueProprietaArticoloController = GetEditedObject(IdEditedObject.Value);
                if (NewvalueProprietaArticoloController == null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.SaveError + @"');</script>", false);
                    return;
                }
                // PopupButton_Click disables the combobox during an edit, so this is normally the
                // record's existing Proprieta. The type is copied again so the value is stored
                // under the Proprieta's current ValueType.
                NewvalueProprietaArticoloController.Proprieta = ProprietaCombobox;
                NewvalueProprietaArticoloController.ValueType = ProprietaCombobox.ValueType;

                if (ValidateTextBoxes(TextBoxValore.Text, ProprietaCombobox.ValueType))
                {
                    SetValue(NewvalueProprietaArticoloController, ProprietaCombobox.ValueType);
                    try
                    {
                        ProprietaArticoloController.PutProprietaArticolo(NewvalueProprietaArticoloController.Id, NewvalueProprietaArticoloController);

                        // For string values the new text is also pushed to an offer row property.
                        // This happens only when that row's string is still unset, so values
                        // already present on offer rows are never overwritten.
                        if (NewvalueProprietaArticoloController.StrValue != null && NewvalueProprietaArticoloController.ValueType == ValueTypes.TypeString)
                        {
                            ProprietaRigaOffertaController ProprietaRigaOffertaController = new ProprietaRigaOffertaController();
                            List<ProprietaRigaOfferta> ProprietaRigaOfferte = ProprietaRigaOffertaController.ListRecordsOrdered();
                            if (ProprietaRigaOfferte != null)
                            {
                                // Only the first matching row in ListRecordsOrdered order is
                                // considered, even if several rows reference the same Proprieta.
                                ProprietaRigaOfferta GetProprietaRigaOfferte = ProprietaRigaOfferte.Where(c => c != null && c.Proprieta != null && c.Proprieta.Id == NewvalueProprietaArticoloController.Proprieta.Id).FirstOrDefault();
                                if (GetProprietaRigaOfferte != null)
                                {
                                    if (GetProprietaRigaOfferte.ValueType == ValueTypes.TypeString && GetProprietaRigaOfferte.StrValue == null)
                                    {
                                        // The offer row is given the same ValoreLocalizzato
                                        // instance as the article property rather than a new one
                                        // with its own Id.
                                        GetProprietaRigaOfferte.StrValue = NewvalueProprietaArticoloController.StrValue;
                                        IHttpActionResult result2 = ProprietaRigaOffertaController.PutProprietaRigaOfferta(GetProprietaRigaOfferte.Id, GetProprietaRigaOfferte);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.SaveError + @"');</script>", false);
                        return;
                    }
                    ClearValues();
                }
            }

            #endregion
        }

        /// <summary>
        /// Returns null both for text that is not a GUID and for an Id with no matching row, and
        /// callers treat the two cases alike.
        /// </summary>
        public ProprietaArticolo GetEditedObject(string Id)
        {
            Guid ConvertId;
            try
            {
                ConvertId = new Guid(Id);
            }
            catch
            {
                return null;
            }
            return ((List<ProprietaArticolo>)ArticlePropertiesDataSource.Select()).Where(c => c.Id == ConvertId).FirstOrDefault();
        }
        /// <summary>
        /// Copies TextBoxValore.Text into the typed field that matches SelectedType and leaves the
        /// other typed fields unchanged. ButtonOK_Click calls it only after ValidateTextBoxes has
        /// accepted the same text, so these conversions do not hit invalid input there.
        /// </summary>
        public void SetValue(ProprietaArticolo proprieta, ValueTypes SelectedType)
        {
            if (SelectedType == ValueTypes.TypeString)
            {
                // A new ValoreLocalizzato with a fresh Id is created only when there is text. An
                // existing one is edited in place, even when the new text is empty.
                if (proprieta.StrValue == null)
                {
                    if (!string.IsNullOrEmpty(TextBoxValore.Text))
                    {
                        proprieta.StrValue = new ValoreLocalizzato() { DescrizioneBase = TextBoxValore.Text, Id = Guid.NewGuid() };
                    }
                }
                else
                {
                    proprieta.StrValue.DescrizioneBase = TextBoxValore.Text;
                }
            }
            if (SelectedType == ValueTypes.TypeDouble)
            {
                // For numbers and dates an empty box clears the stored value to null instead of
                // keeping the old one.
                if (!string.IsNullOrEmpty(TextBoxValore.Text))
                {
                    proprieta.DblValue = Convert.ToDouble(TextBoxValore.Text);
                }
                else
                {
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
        /// The clicked LinkButton's CommandName carries the Id of the ProprietaArticolo to edit. An
        /// empty CommandName leaves the popup closed.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            #region ClickEvent
            if (sender is LinkButton PopupButton)
            {
                if (!string.IsNullOrEmpty(PopupButton.CommandName))
                {
                    AddEditWindow.ShowOnPageLoad = true;
                    ProprietaArticolo ProprietaArticolo;
                    if (ArticlePropertiesDataSource != null)
                    {
                        //get proprieta for edit
                        List<ProprietaArticolo> ProprietaArticolos = (List<ProprietaArticolo>)ArticlePropertiesDataSource.Select();
                        // The Id is parsed inside the lambda, once for each element tested.
                        ProprietaArticolo = ProprietaArticolos.Where(c => c.Id == new Guid(PopupButton.CommandName)).FirstOrDefault();
                        List<Proprieta> Proprietas = (List<Proprieta>)PropertiesDataSource.Select();
                        #region setting parameters
                        if (ProprietaArticolo != null)
                        {
                            IdEditedObject.Value = ProprietaArticolo.Id.ToString();
                            //Tipo Value
                            TextBoxTipo.Text = ConvertValueType(ProprietaArticolo.ValueType);
                            //Valore
                            TextBoxValore.Text = GetValoreProprieta(ProprietaArticolo.ValueType, ProprietaArticolo.DblValue, ProprietaArticolo.DateValue, ProprietaArticolo.StrValue, ProprietaArticolo.IntValue);

                            // The combobox is bound to every property, not the filtered list from
                            // CheckForInsert, so the record's own property, which that list would
                            // exclude, can be selected.
                            ComboboxProprieta.DataSource = Proprietas;
                            ComboboxProprieta.DataBind();

                            if (ProprietaArticolo.Proprieta != null)
                            {
                                // The index is looked up in the same list that was just bound, so
                                // it lines up with the combobox items. The combobox is then locked
                                // so an edit cannot move the value to another property.
                                int TipoProprieta = Proprietas.IndexOf(Proprietas.First(x => x.Id == ProprietaArticolo.Proprieta.Id));
                                ComboboxProprieta.SelectedIndex = TipoProprieta;
                                ComboboxProprieta.Enabled = false;
                            }
                            else
                            {
                                // A record without a linked Proprieta leaves the combobox enabled
                                // with the first item selected.
                                ComboboxProprieta.SelectedIndex = 0;
                            }
                        }
                        #endregion
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Gives a display label for a boxed ValueTypes, for example TypeInt gives "Int". Any other
        /// object, or an enum value outside the four types, gives an empty string.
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
                    return "Int";
                }
                else if ((ValueTypes)ValueType == ValueTypes.TypeDouble)
                {
                    return "Double";
                }
                else if ((ValueTypes)ValueType == ValueTypes.TypeDate)
                {
                    return "Date";
                }
            }
            return "";
        }
        /// <summary>
        /// Takes boxed values and returns the text of whichever one matches Type, or null when that
        /// value is missing or of the wrong type. The text is what PopupButton_Click places in
        /// TextBoxValore for editing.
        /// </summary>
        public string GetValoreProprieta(object Type, object DoubleValue, object DateValue, object StrValue, object IntValue)
        {
            if (Type != null && Type is ValueTypes)
            {
                switch ((ValueTypes)Type)
                {
                    case ValueTypes.TypeDouble:
                        // A boxed double? holding a value is boxed as a plain double, which still
                        // passes this check. ToString uses the current culture, matching the parse
                        // in SetValue.
                        if (DoubleValue != null && DoubleValue is double?)
                            return ((double?)DoubleValue).ToString();
                        else
                            return null;

                    case ValueTypes.TypeDate:
                        // The "d" format is the culture's short date pattern, so the time part is
                        // dropped when a stored date is shown for editing.
                        if (DateValue != null && DateValue is DateTime?)
                            return ((DateTime)DateValue).ToString("d");
                        else
                            return null;

                    case ValueTypes.TypeInt:
                        if (IntValue != null && IntValue is int?)
                            return ((int?)IntValue).ToString();
                        else
                            return null;

                    case ValueTypes.TypeString:
                        // Only the base description of a ValoreLocalizzato is shown and edited.
                        if (StrValue != null && StrValue is ValoreLocalizzato)
                            return ((ValoreLocalizzato)StrValue).DescrizioneBase;
                        else
                            return null;

                    default:
                        break;
                }
            }
            return null;
        }
        /// <summary>
        /// ClearValues already redirects.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;
        }
        public void ClearValues()
        {
            // Resetting the hidden Id makes the next OK click take the insert branch again.
            IdEditedObject.Value = null;
            TextBoxValore.Text = null;
            TextBoxTipo.Text = null;
            ComboboxProprieta.Enabled = true;
            ComboboxProprieta.SelectedIndex = 0;
            AddEditWindow.ShowOnPageLoad = false;
            // Redirect without a second argument ends the current response, so the page reloads as
            // a GET with a new refresh token and fresh grid data.
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// The clicked LinkButton's CommandName holds the Id of the ProprietaArticolo to delete.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            #region ClickEvent
            if (sender is System.Web.UI.WebControls.LinkButton deleteButton)
            {
                if (!string.IsNullOrEmpty(deleteButton.CommandName))
                {
                    // The redirect stays outside this try. Redirect ends the response by throwing
                    // ThreadAbortException, which catch (Exception) would intercept and report as
                    // DeleteError.
                    try
                    {                     

                        ProprietaArticoloController ProprietaArticoloController = new ProprietaArticoloController();
                        // CanDelete is checked first. If it returns false, DeleteCascade is never
                        // called and the PropertyInUse alert is shown.
                        if (ProprietaArticoloController.CanDelete(new Guid(deleteButton.CommandName)))
                        {
                            bool result = ProprietaArticoloController.DeleteCascade(new Guid(deleteButton.CommandName));


                        }
                        else
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.PropertyInUse + @"');</script>", false);
                            return;
                        }
                    }
                    catch (Exception)
                    {
                        // A malformed CommandName throws FormatException from the Guid constructor
                        // and is reported here along with any failure from the controller.
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.DeleteError + @"');</script>", false);
                        return;
                    }
                    // The redirect runs after a successful delete, reloading the grid.
                    Response.Redirect(Request.RawUrl);
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns the properties that no article property uses yet. For example, with properties
        /// A, B and C and article properties linked to A and to nothing, the result is B and C.
        /// Each property is checked against the Id list by a linear Contains.
        /// </summary>
        List<Proprieta> CheckForInsert()
        {
            //get proprieta
           
            List<Proprieta> Proprietas = (List<Proprieta>)PropertiesDataSource.Select();

            //get proprieta articolo
            List<ProprietaArticolo> ProprietaArticolos = (List<ProprietaArticolo>)ArticlePropertiesDataSource.Select();
            // Article properties without a linked Proprieta are skipped.
            List<Guid> ProprietaArticolosCheck = ProprietaArticolos.Where(c => c.Proprieta != null).Select(c => c.Proprieta.Id).ToList();

            return Proprietas.Where(c => !ProprietaArticolosCheck.Contains(c.Id)).ToList();
        }

        /// <summary>
        /// Resets the popup to insert mode by clearing the hidden Id and re-enabling the combobox,
        /// which PopupButton_Click may have disabled.
        /// </summary>
        protected void ButtonNew_Click(object sender, EventArgs e)
        {
            #region NewPopup
            TextBoxValore.Text = null;
            TextBoxTipo.Text = null;
            ComboboxProprieta.Enabled = true;
            ComboboxProprieta.SelectedIndex = 0;
            IdEditedObject.Value = null;

            //get proprieta

            List<Proprieta> ProprietaCheck = CheckForInsert();
            
            if (ProprietaCheck != null)
            {
                // The popup opens only when at least one property is still free. Otherwise the
                // NoAvailableProperties alert is shown and the popup stays closed.
                if (ProprietaCheck.Count > 0)
                {
                    ComboboxProprieta.DataSource = ProprietaCheck;
                    ComboboxProprieta.DataBind();
                    AddEditWindow.ShowOnPageLoad = true;
                    return;
                }
            }
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, @"<script>alert('" + Resources.velsaVexResource.NoAvailableProperties + @"');</script>", false);
           
            #endregion
        }
        #endregion
        #region Helpers   
        /// <summary>
        /// Returns an empty string for null and the Translations resource label for any other
        /// value.
        /// </summary>
        public string StrNotNull(object StrValue)
        {
            if (StrValue == null)
            {
                return "";
            }
            else
            {
                return Resources.velsaVexResource.Translations;
                
            }
        }
        /// <summary>
        /// Null and false give true, and true gives false. Any non-bool object also gives false, so
        /// it is treated as read-only.
        /// </summary>
        public bool IsNotReadOnly(object System)
        {
            if (System == null)
            {
                return true;
            }
            if (System is bool)
            {
                if ((bool)System == true)
                {
                    return false;
                }
                else
                {
                    if ((bool)System == false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the Descriptions resource label only for values that IsNotReadOnly accepts, and
        /// null otherwise.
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
        /// Maps the same rule to the resource labels: No when IsNotReadOnly returns true, Yes
        /// otherwise.
        /// </summary>
        public string IsSystem(object System)
        {
            if (IsNotReadOnly(System))
            {
                return Resources.velsaVexResource.No;
            }
            else
            {
                return Resources.velsaVexResource.Yes;
            }
        }
        #endregion
        /// <summary>
        /// Called after a successful insert. It adds an offer row property for the same Proprieta,
        /// copying the article's typed values, unless one already references it.
        /// </summary>
        public void CreateOfferRowProperty(ProprietaArticolo ProprietaArticolo)
        {
            if (ProprietaArticolo == null) return;

            if (ProprietaArticolo.Proprieta == null) return;

            ProprietaRigaOffertaController ProprietaRigaOffertaController = new ProprietaRigaOffertaController();
            // The list is used only as a null check. Whether a row already exists is decided by
            // IsProprietaReferenced.
            List<ProprietaRigaOfferta> ProprietaRigaOfferte = ProprietaRigaOffertaController.ListRecordsOrdered();
            if (ProprietaRigaOfferte != null)
            {
                if (!ProprietaRigaOffertaController.IsProprietaReferenced(ProprietaArticolo.Proprieta.Id))
                {
                    ProprietaRigaOfferta ProprietaNew = new ProprietaRigaOfferta();
                    ProprietaNew.Proprieta = ProprietaArticolo.Proprieta;
                    // The type is taken from the Proprieta itself. In the insert path this equals
                    // the article's ValueType, which ButtonOK_Click copied from the same
                    // Proprieta.
                    ProprietaNew.ValueType = ProprietaArticolo.Proprieta.ValueType;
                    ProprietaNew.IntValue = ProprietaArticolo.IntValue;
                    ProprietaNew.DblValue = ProprietaArticolo.DblValue;
                    ProprietaNew.DateValue = ProprietaArticolo.DateValue;
                    // The ValoreLocalizzato instance is shared with the article property rather
                    // than duplicated.
                    ProprietaNew.StrValue = ProprietaArticolo.StrValue;
                    try
                    {
                        IHttpActionResult result = ProprietaRigaOffertaController.PostProprietaRigaOfferta(Guid.Empty, ProprietaNew);

                    }
                    catch
                    {
                        // A failed post is dropped silently. The article property has already been
                        // saved, and ButtonOK_Click goes on to ClearValues as usual.
                        return;
                    }
                }
            }
        }
    }
}
