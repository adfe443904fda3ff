/*
 * Administration page that lists offer row properties and lets a user add, edit or delete them
 * through a popup form. Rows and the property catalogue are read by selecting from two
 * ObjectDataSource controls, and every write goes through ProprietaRigaOffertaController. The
 * hidden field IdEditedObject carries the row being edited between postbacks: it is empty for a
 * new row and holds the row's Guid for an edit. ButtonNew_Click or PopupButton_Click fill and open
 * the popup, ButtonOK_Click validates and saves, and ClearValues redirects back to the same URL. A
 * token kept in both ViewState and Session stops a browser refresh from repeating a save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using velsaVex.Models;
using System.Web.Http;
using DevExpress.Web;
using velsaVex.Controllers;
using DevExpress.XtraPrinting;
using System.Data;
using System.Net.Http;
using System.Configuration;

namespace velsaVex.Administration {
    public partial class OfferRowProperties : BaseClass {

        /// <summary>
        /// Set during Page_Load when the postback carries a stale refresh token, and checked by
        /// ButtonOK_Click so that a resubmitted form does not save twice.
        /// </summary>
        public bool IsPageRefresh = false;
        protected void Page_Init(object sender, EventArgs e) {

        }
        protected void Page_Load(object sender, EventArgs e) {
            //protection from repost on refresh
            if (!IsPostBack) {
                // On the first GET, the same fresh token goes into both ViewState and Session so
                // that the next genuine postback finds them equal.
                ViewState["IsPageRefresh"] = Guid.NewGuid().ToString();
                Session["CheckPageRefresh"] = ViewState["IsPageRefresh"].ToString();
            } else {
                try {
                    // A browser refresh resends the earlier ViewState, but the session token was
                    // rotated by the previous postback, so the two differ and the request counts
                    // as a refresh.
                    if (ViewState["IsPageRefresh"].ToString() != Session["CheckPageRefresh"].ToString()) {
                        IsPageRefresh = true;
                    }
                    // The token is rotated on every postback, so each rendered page's ViewState
                    // matches the session only once.
                    Session["CheckPageRefresh"] = Guid.NewGuid().ToString();
                    ViewState["IsPageRefresh"] = Session["CheckPageRefresh"].ToString();
                } catch {
                    // A missing ViewState or Session entry, for example after the session expires,
                    // throws on ToString and is treated as a refresh, which blocks the save.
                    IsPageRefresh = true;
                }
            }
            //server type ckeck
            Enums.TipoServer? TipoServerApplicazione = null;
            // The server type is cached in Session so that LoginController is asked only once per
            // session.
            if (Session["TipoServerApplicazione"] != null) {
                TipoServerApplicazione = (Enums.TipoServer)Session["TipoServerApplicazione"];
            }
            if (TipoServerApplicazione == null) {
                LoginController loginController = new LoginController();
                TipoServerApplicazione = loginController.GetServerType();
                Session["TipoServerApplicazione"] = TipoServerApplicazione;
            }
            bool ApiCloud = false;
            if (Session["ApiCloud"] != null) { ApiCloud = true; }
            // The mere presence of the ApiCloud session key, whatever its value, is enough to send
            // the user to the cloud login page; the true argument ends the request here.
            if (ApiCloud || TipoServerApplicazione == Enums.TipoServer.DranedexCloudServer) {
                Response.Redirect(String.Format("{0}/Login.aspx", ConfigurationManager.AppSettings["DranedexCloudApplicationUrl"]), true);
            }
            // Pressing Enter in the form submits through ButtonOK.
            Page.Form.DefaultButton = ButtonOK.UniqueID;
        }
        /// <summary>
        /// Returns true for an empty value or for text, since empty input is stored as null by
        /// SetValue. For the numeric and date types it tries the same Convert call that SetValue
        /// uses, and on failure it registers an alert and returns false. The parse reads
        /// TextBoxValore.Text directly, and every caller passes that same text as Valore.
        /// </summary>
        public bool ValidateTextBoxes(string Valore, Models.ValueTypes SelectedType) {
            if (!string.IsNullOrEmpty(Valore)) {
                if(SelectedType == Models.ValueTypes.TypeString) {
                    return true;
                }
                if (SelectedType == Models.ValueTypes.TypeDouble) {
                    try {
                        double x = Convert.ToDouble(TextBoxValore.Text);
                    } catch (Exception ex) {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                         "alert('" + Resources.velsaVexResource.ValueNotValidDouble + "')", true);
                        return false;
                    }
                }
                if (SelectedType == Models.ValueTypes.TypeInt) {
                    try {
                        int x = Convert.ToInt32(TextBoxValore.Text);
                    } catch (Exception ex) {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                         "alert('" + Resources.velsaVexResource.ValueNotValidInt + "')", true);
                        return false;
                    }
                }
                if (SelectedType == Models.ValueTypes.TypeDate) {
                    try {
                        DateTime x = Convert.ToDateTime(TextBoxValore.Text);
                    } catch (Exception ex) {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                         "alert('" + Resources.velsaVexResource.ValueNotValidDateTime + "')", true);
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Does nothing on a refresh. Otherwise it resolves the selected catalogue property and
        /// then takes either the new branch (IdEditedObject is empty) or the edit branch. Both
        /// branches finish through ClearValues, whose redirect ends the request.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e) {
            if (IsPageRefresh) { return; }
            ProprietaRigaOffertaController RowPropertyController = new ProprietaRigaOffertaController();
            Models.ProprietaRigaOfferta proprieta;
            // The combo value is a property Guid, so the full catalogue is reselected and searched
            // to get the Proprieta object and its ValueType.
            var List = (List<Models.Proprieta>)this.PropertiesDataSource.Select();
            Models.Proprieta TempProprieta = null;
            if (ComboboxProprieta.SelectedItem != null) {
                try {
                    // An unparseable combo value makes new Guid throw, which is reported as a save
                    // error.
                    TempProprieta = List.Where(_ => _.Id == new Guid(ComboboxProprieta.SelectedItem.Value.ToString())).FirstOrDefault();
                } catch {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                    return;
                }
            } else {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                       "alert('" + Resources.velsaVexResource.SelectProperty + "')", true);
                return;
            }
            #region New ProprietaRigaOfferta
            // When validation fails in this branch, the edit region below is skipped as well
            // because IdEditedObject is still empty, so only the alert is returned.
            if (string.IsNullOrEmpty(IdEditedObject.Value)) {
                if (ValidateTextBoxes(TextBoxValore.Text, TempProprieta.ValueType)) {
                    proprieta = new Models.ProprietaRigaOfferta();
                    SetValue(proprieta, TempProprieta.ValueType);
                    proprieta.Proprieta = TempProprieta;
                    proprieta.ValueType = TempProprieta.ValueType;
                    try {
                        // A catalogue property may be used by at most one row, so the post is made
                        // only when IsProprietaReferenced reports no existing reference.
                        if (!RowPropertyController.IsProprietaReferenced(proprieta.Proprieta.Id)) {
                            IHttpActionResult result = RowPropertyController.PostProprietaRigaOfferta(Guid.Empty, proprieta);
                        } else {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                      "alert('" + Resources.velsaVexResource.PropertyAlreadyExists + "')", true);
                            return;
                        }
                    } catch {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                           "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                        return;
                    }
                    // Redirects and ends the request, so the return below is reached only if the
                    // redirect does not end it.
                    ClearValues();
                    return;
                }
            }
            #endregion
            #region Edit ProprietaRigaOfferta
            if (!string.IsNullOrEmpty(IdEditedObject.Value)) {
                proprieta = GetEditedObject(IdEditedObject.Value);
                if (proprieta == null) {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                    return;
                }
                // The property and type are assigned to the loaded object before validation;
                // nothing is written if validation then fails.
                proprieta.Proprieta = TempProprieta;
                proprieta.ValueType = TempProprieta.ValueType;
                if (ValidateTextBoxes(TextBoxValore.Text, TempProprieta.ValueType)) {
                    SetValue(proprieta, TempProprieta.ValueType);
                    try {
                        IHttpActionResult result = RowPropertyController.PutProprietaRigaOfferta(proprieta.Id, proprieta);
                    } catch {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                        return;
                    }
                    ClearValues();
                }
            }
            #endregion
        }
        /// <summary>
        /// Returns null for an Id that is not a valid Guid or that matches no row returned by
        /// OfferRowPropertiesDataSource.
        /// </summary>
        public Models.ProprietaRigaOfferta GetEditedObject(string Id) {
            Guid GuidId;
            try {
                GuidId = new Guid(Id);
            } catch {
                return null;
            }
            var record = ((List<Models.ProprietaRigaOfferta>)this.OfferRowPropertiesDataSource.Select())
                .Where(_ => _.Id == GuidId).FirstOrDefault();
            return record;
        }
        /// <summary>
        /// Writes TextBoxValore.Text into the one typed field that matches SelectedType and leaves
        /// the other typed fields as they were. For the numeric and date types, empty text stores
        /// null. For text, an existing ValoreLocalizzato is updated even with empty text, and a new
        /// one with its own Guid is created only when the text is not empty. The conversions assume
        /// that ValidateTextBoxes has already accepted the text.
        /// </summary>
        public void SetValue(Models.ProprietaRigaOfferta proprieta, Models.ValueTypes SelectedType) {
            if (SelectedType == Models.ValueTypes.TypeString) {
                if (proprieta.StrValue == null) {
                    if (!string.IsNullOrEmpty(TextBoxValore.Text)) {
                        proprieta.StrValue = new Models.ValoreLocalizzato() {
                            DescrizioneBase = TextBoxValore.Text,
                            Id = Guid.NewGuid()
                        };
                    }
                } else {
                    proprieta.StrValue.DescrizioneBase = TextBoxValore.Text;
                }
            }
            if (SelectedType == Models.ValueTypes.TypeDouble) {
                if (!string.IsNullOrEmpty(TextBoxValore.Text)) {
                    proprieta.DblValue = Convert.ToDouble(TextBoxValore.Text);
                } else {
                    proprieta.DblValue = null;
                }
            }
            if (SelectedType == Models.ValueTypes.TypeInt) {
                if (!string.IsNullOrEmpty(TextBoxValore.Text)) {
                    proprieta.IntValue = Convert.ToInt32(TextBoxValore.Text);
                } else {
                    proprieta.IntValue = null;
                }
            }
            if (SelectedType == Models.ValueTypes.TypeDate) {
                if (!string.IsNullOrEmpty(TextBoxValore.Text)) {
                    proprieta.DateValue = Convert.ToDateTime(TextBoxValore.Text);
                } else {
                    proprieta.DateValue = null;
                }
            }
        }

        /// <summary>
        /// A grid link passes the row Guid in CommandName. The popup is marked to open before the
        /// row is looked up, so a Guid that matches no row opens it with whatever the controls
        /// already hold.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e) {
            if (sender is LinkButton) {
                LinkButton button = (LinkButton)sender;
                if (!string.IsNullOrEmpty(button.CommandName)) {
                    AddEditWindow.ShowOnPageLoad = true;
                    if (OfferRowPropertiesDataSource != null) {
                        var TempList = (List<Models.ProprietaRigaOfferta>)this.OfferRowPropertiesDataSource.Select();
                        // A CommandName that is not a Guid throws here, and this handler does not
                        // catch it.
                        var OfferRowProperty = TempList.Where(_ => _.Id == new Guid(button.CommandName)).FirstOrDefault();
                        var Properties = (List<Models.Proprieta>)this.PropertiesDataSource.Select();
                        if (OfferRowProperty != null) {
                            IdEditedObject.Value = OfferRowProperty.Id.ToString();
                            TextBoxTipo.Text = ConvertValueType(OfferRowProperty.ValueType);
                            TextBoxValore.Text = GetValoreProprieta(OfferRowProperty.ValueType, OfferRowProperty.DblValue,
                                OfferRowProperty.DateValue, OfferRowProperty.StrValue, OfferRowProperty.IntValue);
                            ComboboxProprieta.DataSource = Properties;
                            ComboboxProprieta.DataBind();
                            if (OfferRowProperty.Proprieta != null) {
                                // The combo is bound to the full catalogue, so the row's property
                                // is located by its index in that same list before it is selected.
                                int index = Properties.IndexOf(Properties.First(_ => _.Id == OfferRowProperty.Proprieta.Id));
                                ComboboxProprieta.SelectedIndex = index;
                                // Locking the combo keeps the edit branch of ButtonOK_Click on the
                                // row's original property.
                                ComboboxProprieta.Enabled = false;//can't change the property only edit the value
                            } else {
                                ComboboxProprieta.SelectedIndex = 0;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Maps a boxed ValueTypes value to its display label; null, other types and unlisted enum
        /// values give "".
        /// </summary>
        public string ConvertValueType(object ValueType) {
            if (ValueType is velsaVex.Models.ValueTypes) {
                switch ((velsaVex.Models.ValueTypes)ValueType) {
                    case velsaVex.Models.ValueTypes.TypeString:
                        return "Text";
                    case velsaVex.Models.ValueTypes.TypeInt:
                        return "Int";
                    case velsaVex.Models.ValueTypes.TypeDouble:
                        return "Double";
                    case velsaVex.Models.ValueTypes.TypeDate:
                        return "Date";
                }
            }
            return "";
        }
        /// <summary>
        /// Formats the stored value that matches Type for display in TextBoxValore. It returns null
        /// when Type is null or not a ValueTypes value, when the matching value is null, or when
        /// that value has the wrong runtime type. A boxed nullable holding a value boxes as its
        /// underlying type, so the `is double?`, `is DateTime?` and `is int?` checks accept plain
        /// doubles, dates and ints.
        /// </summary>
        public string GetValoreProprieta(object Type, object DoubleValue, object DateValue, object StrValue, object IntValue) {
            if (Type != null) {
                if (Type is velsaVex.Models.ValueTypes) {
                    switch ((velsaVex.Models.ValueTypes)Type) {
                        case velsaVex.Models.ValueTypes.TypeDouble:
                            if (DoubleValue != null) {
                                if (DoubleValue is double?) {
                                    return ((double?)DoubleValue).ToString();
                                }
                            }
                            break;
                        case velsaVex.Models.ValueTypes.TypeDate:
                            if (DateValue != null) {
                                if (DateValue is DateTime?) {
                                    DateTime date = (DateTime)DateValue;
                                    // Dates are shown in the current culture's short date format,
                                    // the same culture used when the text is parsed back.
                                    return date.ToString("d");
                                }
                            }
                            break;
                        case velsaVex.Models.ValueTypes.TypeInt:
                            if (IntValue != null) {
                                if (IntValue is int?) {
                                    return ((int?)IntValue).ToString();
                                }
                            }
                            break;
                        case velsaVex.Models.ValueTypes.TypeString:
                            if (StrValue != null) {
                                if (StrValue is Models.ValoreLocalizzato) {
                                    return ((ValoreLocalizzato)StrValue).DescrizioneBase;
                                }
                            }
                            break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resets the popup through ClearValues, whose redirect reloads the page.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e) {
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;
        }
        /// <summary>
        /// Clears the edit state and then redirects to the same URL. The browser then holds a GET
        /// rather than the POST, so a refresh cannot resubmit the form, and the new GET issues a
        /// fresh refresh token.
        /// </summary>
        public void ClearValues() {
            IdEditedObject.Value = null;
            TextBoxValore.Text = null;
            TextBoxTipo.Text = null;
            ComboboxProprieta.Enabled = true;
            ComboboxProprieta.SelectedIndex = 0;
            AddEditWindow.ShowOnPageLoad = false;
            //Pagina aggiornata
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// The row is deleted together with its values only when CanDeleteRecord allows it;
        /// otherwise the PropertyInUse alert is registered. A bad Guid or a controller failure is
        /// caught as DeleteError, and the page then redirects to itself in every case.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e) {
            if (sender is LinkButton) {
                LinkButton button = (LinkButton)sender;
                if (!string.IsNullOrEmpty(button.CommandName)) {
                    try {
                        ProprietaRigaOffertaController controller = new ProprietaRigaOffertaController();
                        if (controller.CanDeleteRecord(new Guid(button.CommandName))) {
                            controller.DeleteRecordWithValues(new Guid(button.CommandName));
                        } else {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                          "alert('" + Resources.velsaVexResource.PropertyInUse + "')", true);
                        }
                    } catch (Exception ex) {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                         "alert('" + Resources.velsaVexResource.DeleteError + "')", true);
                    }
                    Response.Redirect(Request.RawUrl);
                }
            }
        }
        /// <summary>
        /// Returns the catalogue properties that no row uses yet. Example: with properties A, B and
        /// C and a single row using A, the result is B and C.
        /// </summary>
        private List<Models.Proprieta> GetAvailableProperties() {
            var Properties = (List<Models.Proprieta>)this.PropertiesDataSource.Select();
            var PropertiesIds = ((List<Models.ProprietaRigaOfferta>)this.OfferRowPropertiesDataSource.Select())
                .Select(_ => _.Proprieta.Id).ToList();
            return Properties.Where(_ => !PropertiesIds.Contains(_.Id)).ToList();
        }

        /// <summary>
        /// Prepares the popup for a new row with only unused properties in the combo. The popup
        /// opens only when at least one property is available; otherwise the NoAvailableProperties
        /// alert is shown.
        /// </summary>
        protected void ButtonNew_Click(object sender, EventArgs e) {
            TextBoxValore.Text = null;
            TextBoxTipo.Text = null;
            // This index is set before the new DataBind below, so the bound list determines which
            // item ends up selected.
            ComboboxProprieta.SelectedIndex = 0;
            ComboboxProprieta.Enabled = true;
            IdEditedObject.Value = null;
            var Properties = GetAvailableProperties();
            if (Properties != null) {
                if (Properties.Count > 0) {
                    ComboboxProprieta.DataSource = Properties;
                    ComboboxProprieta.DataBind();
                    AddEditWindow.ShowOnPageLoad = true;
                    return;
                }
            }
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                        "alert('" + Resources.velsaVexResource.NoAvailableProperties + "')", true);
        }

        /// <summary>
        /// Returns "" for null and otherwise the localized Translations label, whatever the value
        /// is.
        /// </summary>
        public string StrNotNull(object StrValue) {
            if (StrValue == null) {
                return "";
            }
            return Resources.velsaVexResource.Translations;
        }
        /// <summary>
        /// Maps a boxed flag to editability: null and false give true, true gives false, and any
        /// non-bool value gives false.
        /// </summary>
        public bool IsNotReadOnly(object System) {
            if (System == null) {
                return true;
            }
            if (System is bool) {
                if ((bool)System == true) {
                    return false;
                } else if ((bool)System == false) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Gives the Descriptions label for editable entries and null for read-only ones.
        /// </summary>
        public string DescriptionsButtonVisible(object System) {
            if (IsNotReadOnly(System)) {
                return Resources.velsaVexResource.Descriptions;
            }
            return null;
        }
        /// <summary>
        /// Reports Yes for read-only entries and No for editable ones, using the same rules as
        /// IsNotReadOnly.
        /// </summary>
        public string IsSystem(object System) {
            if (IsNotReadOnly(System)) {
                return Resources.velsaVexResource.No;
            } else {
                return Resources.velsaVexResource.Yes;
            }
        }
    }
}
