/*
 * Handles a web page that lists, adds, edits and deletes typed property values attached to offer
 * headers. Page_Load first runs a token check that flags reposted pages, then redirects away when
 * the session carries a no-access marker or the server type is DranedexCloudServer.
 * ButtonNew_Click and PopupButton_Click fill the popup's combo box and text boxes. ButtonOK_Click
 * reads them back, checks the typed text with ValidateTextBoxes, writes it into the matching typed
 * field with SetValue, and saves it through the controller. Successful saves and deletes end by
 * redirecting to the same URL, so the grid reloads from its data sources. The last helpers format
 * bound values for the page markup.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace velsaVex.Administration
{
    /// <summary>
    /// IsPageRefresh is the state shared between events. Page_Load sets it, and ButtonOK_Click
    /// reads it. Control click events run after Page_Load in the postback cycle, so the flag is
    /// already decided when a save starts.
    /// </summary>
    public class OfferHeaderProperties : BaseClass
    {
        //Controllo che non venga refreshata la pagina

        //Controllo che non vengano effettuate doppie transazioni

        new public bool IsPageRefresh;

        protected DevExpress.Web.ASPxGridView GridProprieta;

        /// <summary>
        /// Holds the Guid text of the row being edited. An empty value means the popup is adding a
        /// new row, and ButtonOK_Click picks its branch on that.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField IdEditedObject;

        protected DevExpress.Web.ASPxPopupControl AddEditWindow;

        protected DevExpress.Web.ASPxComboBox ComboboxProprieta;        

        protected System.Web.UI.WebControls.TextBox TextBoxTipo;

        protected DevExpress.Web.ASPxTextBox TextBoxValore;

        protected System.Web.UI.WebControls.Button ButtonOK;

        protected System.Web.UI.WebControls.Button Cancel;

        /// <summary>
        /// Its Select result is cast to a List of ProprietaTestataOfferta here and in the methods
        /// below. Any other returned type makes the cast throw.
        /// </summary>
        protected System.Web.UI.WebControls.ObjectDataSource OfferHeaderPropertiesDataSource;

        /// <summary>
        /// Supplies the full list of properties, unfiltered. ButtonOK_Click uses it to resolve the
        /// combo selection, and PopupButton_Click binds the combo to it.
        /// </summary>
        protected System.Web.UI.WebControls.ObjectDataSource PropertiesDataSource;

        #region Page Events

        protected void Page_Init(System.Object sender, System.EventArgs e)
        {
        }

        protected void Page_Load(System.Object sender, System.EventArgs e)
        {
            // On the first request the same new token is written to ViewState, which travels
            // inside the rendered page, and to Session, which stays on the server.
            if (!IsPostBack)
            {
                //Controllo anti refresh ed anti doppio click
                ViewState["DoubleSubmissionToken"] = Guid.NewGuid().ToString();
                Session["DoubleSubmissionToken"] = ViewState["DoubleSubmissionToken"].ToString();
            }
            else
            {
                try
                {
                    // Each rendered page carries the token that was current when it was sent.
                    // Suppose a page rendered with token T1 posts back. The session is moved to
                    // T2, and the response carries T2. If the browser then re-posts the older T1
                    // page, T1 and T2 differ, so the request is flagged as a refresh.
                    if (ViewState["DoubleSubmissionToken"].ToString() != Session["DoubleSubmissionToken"].ToString())
                    {
                        //Page Refresh.
                        IsPageRefresh = true;
                    }
                    // A new token is issued on every postback, so each rendered page's token
                    // matches only once.
                    Session["DoubleSubmissionToken"] = Guid.NewGuid().ToString();
                    ViewState["DoubleSubmissionToken"] = Session["DoubleSubmissionToken"].ToString();
                }
                catch
                {
                    // A missing ViewState or Session entry makes ToString throw, for example when
                    // the session has been lost. That case is treated as a refresh, so no save
                    // runs.
                    IsPageRefresh = true;
                }
            }

            velsaVex.Enums.TipoServer? server = null;
            // The server type is cached in the session, so LoginController is asked only once per
            // session.
            if (Session["SERVER_TYPE"] != null)
                server = (velsaVex.Enums.TipoServer)Session["SERVER_TYPE"];
            else
            {
                velsaVex.Controllers.LoginController logCtrl = new velsaVex.Controllers.LoginController();
                server = logCtrl.GetServerType();
                Session["SERVER_TYPE"] = server;
            }
            bool NO = false;
            if (Session["NO_ACCESS"] != null)
                NO = true;
            // NO_ACCESS is tested only for presence, so any stored value blocks the page. Redirect
            // with true ends the request here.
            if (NO || (server == velsaVex.Enums.TipoServer.DranedexCloudServer))
            {
                Response.Redirect(string.Format("{0}", System.Configuration.ConfigurationManager.AppSettings[
                "ASP_SiteDefaultPath"]), true);
            }

            // Pressing Enter in the form submits through ButtonOK.
            Page.Form.DefaultButton = ButtonOK.UniqueID;
        }

        #endregion

        /// <summary>
        /// An empty Valore returns true for every type; SetValue then stores null or leaves the
        /// string unset. Non-empty text is test-converted with the same Convert call that SetValue
        /// uses later. On failure a showErrore client script is registered and false is returned.
        /// With current-culture parsing, "abc" fails as a double, and "3.0" fails as an int because
        /// ToInt32 accepts no decimal part. TypeString and any unlisted type return true.
        /// </summary>
        public bool ValidateTextBoxes(string Valore, velsaVex.Models.ValueTypes SelectedType)
        {
            if (!string.IsNullOrEmpty(Valore))
            {
                if (SelectedType == velsaVex.Models.ValueTypes.TypeString)
                {
                    //Finisce qua
                    return true;
                }
                else if (SelectedType == velsaVex.Models.ValueTypes.TypeDouble)
                {
                    try
                    {
                        //Validazione per double

                        System.Convert.ToDouble(TextBoxValore.Text);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,

                        "showErrore('" + Resources.velsaVexResource.ValueNotValidDouble + "');", true);
                        return false;
                    }
                }
                else if (SelectedType == velsaVex.Models.ValueTypes.TypeInt)
                {
                    try
                    {
                        //Validazione per int
                        int Valore1 = System.Convert.ToInt32(TextBoxValore.Text);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,

                        "showErrore('" + Resources.velsaVexResource.ValueNotValidInt + "');", true);
                        return false;
                    }
                }
                else if (SelectedType == velsaVex.Models.ValueTypes.TypeDate)
                {
                    try
                    {
                        //Validazione per datetime

                        DateTime Data = System.Convert.ToDateTime(TextBoxValore.Text);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,

                        "showErrore('" + Resources.velsaVexResource.ValueNotValidDateTime + "');", true);
                        return false;
                    }
                }
            }

            //Ritorno sempre true altrimenti non salva
            return true;
        }

        /// <summary>
        /// Resolves the selected property first, then takes the add branch or the edit branch from
        /// IdEditedObject. Both branches validate, then call SetValue, then call the controller. A
        /// successful save ends in ClearValues, which redirects.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            //Funzionamento di add e edit
            //Se l'ID dell'oggetto editato è nullo allora si sta aggiungendo un nuovo oggetto

            //Validazione page refresh.

            if (IsPageRefresh == true)
            {
                // A flagged refresh or double submission stops here silently, so a re-posted form
                // cannot insert or update twice.
                return;
            }

            //Se invece l'ID dell'oggetto editato non è nullo si stà editando un oggetto esistente

            //Inizializzo il controller
            velsaVex.Controllers.ProprietaTestataOffertaController Controller = new velsaVex.Controllers.ProprietaTestataOffertaController();

            velsaVex.Models.ProprietaTestataOfferta SelectedProperty;

            List<velsaVex.Models.Proprieta> lstProperties = (List < velsaVex.Models.Proprieta > ) PropertiesDataSource.Select();

            velsaVex.Models.Proprieta proprieta = null;
            if (ComboboxProprieta.SelectedItem != null)
            {
                try
                {
                    // The combo value must be Guid text. Non-Guid text throws and shows SaveError.
                    // A Guid with no matching property leaves proprieta null.
                    proprieta = lstProperties.Where(property => property.Id == new Guid(ComboboxProprieta.SelectedItem.Value.ToString())).FirstOrDefault();
                }
                catch
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,

                    "showErrore('" + Resources.velsaVexResource.SaveError + "');", true);
                    return;
                }
            }
            else
            {
                // With nothing selected, the user is asked to pick a property and nothing is
                // saved.
                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,

                    "showErrore('" + Resources.velsaVexResource.SelectProperty + "');", true);
                return;
            }

            //Se l'ID dell'oggetto editato è nullo allora si sta aggiungendo un nuovo oggetto
            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // Validation happens before any object is built, so invalid text creates nothing.
                if (ValidateTextBoxes(TextBoxValore.Text, proprieta.ValueType) == true)
                {
                    SelectedProperty = new velsaVex.Models.ProprietaTestataOfferta();

                    //Imposto il valore in ase al tipo di proprieta per l'offerta
                    SetValue(SelectedProperty, proprieta.ValueType);

                    SelectedProperty.Proprieta = proprieta;

                    //Imposto il tipo di valore preso dall'oggetto della proprieta
                    SelectedProperty.ValueType = proprieta.ValueType;

                    //Inserimento nel database dell' oggetto selezionato
                    try
                    {
                        //Prima di inserire controllo che non ci siano già le stesse proprietà
                        //In caso contrario non inserisco
                        if (Controller.HasProprieta(SelectedProperty.Proprieta.Id) == false)
                        {
                            // A new record is posted with Guid.Empty as its id.
                            Controller.PostProprietaTestataOfferta(Guid.Empty, SelectedProperty);
                        }
                        else
                        {
                            //L'oggetto è già stato inserito
                            System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,

                        "showErrore('" + Resources.velsaVexResource.PropertyAlreadyExists + "');", true);
                            return;
                        }
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,

                        "showErrore('" + Resources.velsaVexResource.SaveError + "');", true);
                        return;
                    }

                    //Pulisco i campi
                    ClearValues();
                }
            }
            //Se invece l'ID dell'oggetto editato non è nullo si stà editando un oggetto esistente
            if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // This branch runs only when the hidden field held an id. After a successful add,
                // ClearValues has cleared that field and redirected, ending the request, so this
                // branch does not follow an add in the same request. A malformed id or a row no
                // longer in the data source both yield null here.
                SelectedProperty = GetEditedObject(IdEditedObject.Value);
                if (SelectedProperty == null)
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,

                        "showErrore('" + Resources.velsaVexResource.SaveError + "');", true);

                    return;
                }

                // The property and its value type are re-taken from the combo. They are stored
                // only if the validation below passes and the Put succeeds.
                SelectedProperty.Proprieta = proprieta;

                //Imposto il tipo di valore preso dall'oggetto della proprieta
                SelectedProperty.ValueType = proprieta.ValueType;

                if (ValidateTextBoxes(TextBoxValore.Text, proprieta.ValueType) == true)
                {
                    //Imposto il valore in ase al tipo di proprieta per l'offerta
                    SetValue(SelectedProperty, proprieta.ValueType);

                    //Modifica nel database dell'oggetto
                    try
                    {
                        // The update is keyed by the row's own Id, as found by GetEditedObject.
                        Controller.PutProprietaTestataOfferta(SelectedProperty.Id, SelectedProperty);
                    }
                    catch
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,

                        "showErrore('" + Resources.velsaVexResource.SaveError + "');", true);
                        return;
                    }

                    //Pulisco i campi
                    ClearValues();
                }
            }
        }

        /// <summary>
        /// Returns null for text that is not a Guid. Otherwise it searches the whole data-source
        /// list, and FirstOrDefault gives null when no row has that id.
        /// </summary>
        public velsaVex.Models.ProprietaTestataOfferta GetEditedObject(string Id)
        {
            //Prendo l'oggetto da modificare
            Guid guidId;
            try
            {
                guidId = new Guid(Id);
            }
            catch
            {
                return null;
            }

            List<velsaVex.Models.ProprietaTestataOfferta> objects = (List<velsaVex.Models.ProprietaTestataOfferta>)this.OfferHeaderPropertiesDataSource.Select();
            //Se un oggetto con lo stesso id è contenuto nell'array
            velsaVex.Models.ProprietaTestataOfferta SingoloOggetto = objects.Where(oggetto => oggetto.Id == guidId).FirstOrDefault();

            return SingoloOggetto;
        }

        /// <summary>
        /// Writes TextBoxValore.Text only into the field that matches SelectedType; the other typed
        /// fields are left as they are. ButtonOK_Click calls ValidateTextBoxes with the same text
        /// first, so these conversions get input that already parsed.
        /// </summary>
        public void SetValue(velsaVex.Models.ProprietaTestataOfferta proprieta, velsaVex.Models.ValueTypes SelectedType)
        {
            if (SelectedType == velsaVex.Models.ValueTypes.TypeString)
            {
                // With no existing localized value and empty text, StrValue stays null. Otherwise
                // a new ValoreLocalizzato is created with its own new Guid.
                if (proprieta.StrValue == null)
                {
                    //Nel caso in cui la textbox non sia vuota mi ricavo le testate della textbox generica
                    if (!string.IsNullOrEmpty(TextBoxValore.Text))
                    {
                        proprieta.StrValue = new velsaVex.Models.ValoreLocalizzato
                        {
                            DescrizioneBase = TextBoxValore.Text,
                            Id = Guid.NewGuid()
                        };
                    }
                }
                else
                {
                    // An existing localized value is reused in place, and only its base
                    // description is overwritten, even with empty text.
                    proprieta.StrValue.DescrizioneBase = TextBoxValore.Text;
                }
            }
            if (SelectedType == velsaVex.Models.ValueTypes.TypeDouble)
            {
                if (!string.IsNullOrEmpty(TextBoxValore.Text))
                {
                    proprieta.DblValue = Convert.ToDouble(TextBoxValore.Text);
                }
                else
                {
                    // Empty text clears the numeric value to null rather than keeping the old one.
                    // The int and date branches below do the same.
                    proprieta.DblValue = null;
                }

            }
            if (SelectedType == velsaVex.Models.ValueTypes.TypeInt)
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
            if (SelectedType == velsaVex.Models.ValueTypes.TypeDate)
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
        /// The LinkButton's CommandName carries the row's Guid. The popup is marked to show before
        /// the row is looked up.
        /// </summary>
        protected void PopupButton_Click(object sender, System.EventArgs e)
        {
            if (sender is System.Web.UI.WebControls.LinkButton)
            {
                System.Web.UI.WebControls.LinkButton button = (System.Web.UI.WebControls.LinkButton)sender;
                if (!string.IsNullOrEmpty(button.CommandName))
                {
                    //Apro il popup per aggiungere/modificare
                    AddEditWindow.ShowOnPageLoad = true;
                    if (OfferHeaderPropertiesDataSource != null)
                    {
                        //Prendo l'oggetto da modificare
                        List<velsaVex.Models.ProprietaTestataOfferta> objects = (List<velsaVex.Models.ProprietaTestataOfferta>)this.OfferHeaderPropertiesDataSource.Select();

                        //Se un oggetto con lo stesso id è contenuto nell'array
                        velsaVex.Models.ProprietaTestataOfferta SingoloOggetto = objects.Where(oggetto => oggetto.Id == new Guid(button.CommandName)).FirstOrDefault();

                        //Mi carico ora la combobox

                        List<velsaVex.Models.Proprieta> ProprietieList = (List<velsaVex.Models.Proprieta>)PropertiesDataSource.Select();

                        // If no row matches, the popup still opens, and the fields keep whatever
                        // they held before.
                        if (SingoloOggetto != null)
                        {
                            IdEditedObject.Value = SingoloOggetto.Id.ToString();
                            TextBoxTipo.Text = ConvertValueType(SingoloOggetto.ValueType);
                            // Loads the typed value back as text so it can be edited and then
                            // re-validated on save.
                            TextBoxValore.Text = GetValoreProprieta(SingoloOggetto.ValueType, SingoloOggetto.DblValue, SingoloOggetto.DateValue, SingoloOggetto.StrValue, SingoloOggetto.IntValue);

                            // The combo is bound to the full property list, not the filtered one
                            // from GetPropertyList, so the row's own property is present to
                            // select.
                            ComboboxProprieta.DataSource = ProprietieList;
                            ComboboxProprieta.DataBind();

                            if (SingoloOggetto.Proprieta != null)
                            {
                                // First throws if the row's property is missing from the list.
                                int indice = ProprietieList.IndexOf(ProprietieList.First(proprieta => proprieta.Id == SingoloOggetto.Proprieta.Id));
                                ComboboxProprieta.SelectedIndex = indice;
                                // Disabling the combo keeps the edited row tied to its property.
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
        /// Takes object so that markup can pass bound values. Anything that is not a ValueTypes
        /// value, or an unlisted member, yields an empty string.
        /// </summary>
        public string ConvertValueType(object ValueType)
        {
            if (ValueType is velsaVex.Models.ValueTypes)
            {
                if ((velsaVex.Models.ValueTypes)ValueType == velsaVex.Models.ValueTypes.TypeString)
                {
                    return "Stringa";
                }
                else if ((velsaVex.Models.ValueTypes)ValueType == velsaVex.Models.ValueTypes.TypeInt)
                {
                    return "Numerico Intero";
                }
                else if ((velsaVex.Models.ValueTypes)ValueType == velsaVex.Models.ValueTypes.TypeDouble)
                {
                    return "Numerico Decimale";
                }
                else if ((velsaVex.Models.ValueTypes)ValueType == velsaVex.Models.ValueTypes.TypeDate)
                {
                    return "Data";
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the text of only the field that matches Type. It returns null when Type is null,
        /// is not a ValueTypes value, or its matching field is null or of another type.
        /// </summary>
        public string GetValoreProprieta(object Type, object DoubleValue, object DateValue, object StrValue, object IntValue)
        {
            if (Type != null)
            {
                if (Type is velsaVex.Models.ValueTypes)
                {
                    switch ((velsaVex.Models.ValueTypes)Type)
                    {
                        case velsaVex.Models.ValueTypes.TypeDouble:
                            if (DoubleValue != null)
                            {
                                if (DoubleValue is double?)
                                {
                                    return ((double?)DoubleValue).ToString();
                                }
                            }
                            break;
                        case velsaVex.Models.ValueTypes.TypeDate:
                            if (DateValue != null)
                            {
                                if (DateValue is DateTime?)
                                {
                                    var date = (DateTime)DateValue;
                                    // A fixed pattern is used, so the edit box shows
                                    // year-month-day and 24-hour time whatever the culture.
                                    return date.ToString("yyyy-MM-dd HH:mm:ss");
                                }
                            }
                            break;
                        case velsaVex.Models.ValueTypes.TypeInt:
                            if (IntValue != null)
                            {
                                if (IntValue is int?)
                                {
                                    return ((int?)IntValue).ToString();
                                }
                            }
                            break;
                        case velsaVex.Models.ValueTypes.TypeString:
                            if (StrValue != null)
                            {
                                    if (StrValue is velsaVex.Models.ValoreLocalizzato)
                                    {
                                        // Only the base description is shown; other localized
                                        // texts are not.
                                        return ((velsaVex.Models.ValoreLocalizzato)StrValue).DescrizioneBase;
                                    }
                            }
                            break;
                    }
                }
            }
            return null;
        }

        #region Gestione ComboBox

        /// <summary>
        /// Returns properties not yet attached to the header. For example, with all properties A, B
        /// and C, and B already attached, the result is A and C. Each attached row must have a
        /// non-null Proprieta for its Id to be read.
        /// </summary>
        List<velsaVex.Models.Proprieta> GetPropertyList()
        {
            //Mi carico tutte le proprietà che possono essere applicate alle offerte
            List<velsaVex.Models.Proprieta> AllProperties = (List<velsaVex.Models.Proprieta>)PropertiesDataSource.Select();

            //Mi carico tutte la proprieta già delle offerte
            List<velsaVex.Models.ProprietaTestataOfferta> HeaderProperties = (List<velsaVex.Models.ProprietaTestataOfferta>)OfferHeaderPropertiesDataSource.Select();

            //Elimino da allproperties quelle che sono già state aggiunte in Header
            List<Guid> ListIds = HeaderProperties.Select(contact => contact.Proprieta.Id).ToList();

            return AllProperties.Where(product => !ListIds.Contains(product.Id)).ToList();
        }

        #endregion

        protected void Cancel_Click(System.Object sender, System.EventArgs e)
        {
            // ClearValues also hides the popup and redirects, ending the request.
            this.ClearValues();
            //Chiudo la popup
            AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Resets the popup to add mode, with the combo enabled and set to the first item. It then
        /// redirects to the same URL. The new request reloads the grid from its data sources and
        /// gets a fresh token. Because the redirect ends the request, any line after a call to this
        /// method does not run.
        /// </summary>
        public void ClearValues()
        {
            //Pulisco i campi
            IdEditedObject.Value = null;
            TextBoxValore.Text = null;
            TextBoxTipo.Text = null;
            ComboboxProprieta.Enabled = true;
            ComboboxProprieta.SelectedIndex = 0;
            AddEditWindow.ShowOnPageLoad = false;
            //Ricarico la pagina per caricare la lista di offerte aggiornata
            //Perchè l'edit o la delete della tabella attuale avvengono tramite datasource

            Response.Redirect(Request.RawUrl);
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (sender is System.Web.UI.WebControls.LinkButton)
            {
                // CommandName carries the row's Guid. Non-Guid text throws inside the try, so it
                // also shows DeleteError.
                System.Web.UI.WebControls.LinkButton button = (System.Web.UI.WebControls.LinkButton)sender;
                if (!string.IsNullOrEmpty(button.CommandName))
                {
                    try
                    {

                        velsaVex.Controllers.ProprietaTestataOffertaController Controller = new velsaVex.Controllers.ProprietaTestataOffertaController();

                        // The result of DeleteById is not checked; only an exception shows
                        // DeleteError, and the page is then not reloaded.
                        bool del = Controller.DeleteById(new Guid(button.CommandName));
                    }
                    catch (Exception ex)
                    {
                        System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "showErrore('" + Resources.velsaVexResource.DeleteError + "');", true);
                        return;
                    }

                    // Reloads the page so the grid no longer shows the deleted row.
                    Response.Redirect(Request.RawUrl);
                }
            }
        }

        protected void ButtonNew_Click(object sender, EventArgs e)
        {
            // Resets the fields to add mode without redirecting, so the popup opens in this same
            // response.
            TextBoxValore.Text = null;
            TextBoxTipo.Text = null;
            ComboboxProprieta.Enabled = true;
            ComboboxProprieta.SelectedIndex = 0;
            IdEditedObject.Value = null;

            //Mi carico tutte le proprietà di testata dell'offerta
            //E riempio la combobox
            List<velsaVex.Models.Proprieta> LstProperties = GetPropertyList();

            // The list is not expected to be null. An empty list, meaning every property is
            // already attached, shows NoAvailableProperties, and the popup stays closed.
            if (LstProperties != null)
            {
                if (LstProperties.Count > 0)
                {
                    //Bindo i dati
                    ComboboxProprieta.DataSource = LstProperties;
                    ComboboxProprieta.DataBind();

                    //Apro il  PopUp
                    AddEditWindow.ShowOnPageLoad = true;
                }
                else
                {
                    System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,

                        "showErrore('" + Resources.velsaVexResource.NoAvailableProperties + "');", true);
                    return;
                }
            }
            else
            {
                System.Web.UI.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,

                        "showErrore('" + Resources.velsaVexResource.NoAvailableProperties + "');", true);
                return;
            }
        }

        /// <summary>
        /// For null it returns an empty string. For any other value it returns the Translations
        /// resource label, not the value itself.
        /// </summary>
        public string StrNotNull(object StrValue)
        {
            //Funzione per l'aspx che mi converte il null object in stringa vuota
            if (StrValue == null)
            {
                return "";
            }
            return Resources.velsaVexResource.Translations;
        }

        /// <summary>
        /// Null counts as not read-only. A boxed true returns false, and a boxed false returns
        /// true. A value of any other type returns false.
        /// </summary>
        public bool IsNotReadOnly(object System)
        {
            //Funzione per l'aspx che mi da visibilità sul sistema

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
                else if ((bool)System == false)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the Descriptions label only for rows that are not read-only, by the rules of
        /// IsNotReadOnly; otherwise it returns null.
        /// </summary>
        public string DescriptionsButtonVisible(object System)
        {
            //Funzione per l'aspx che mi da visibilità sul sistema

            if (IsNotReadOnly(System))
            {
                return Resources.velsaVexResource.Descriptions;
            }

            return null;
        }

        /// <summary>
        /// Shows No when IsNotReadOnly holds. Shows Yes for a boxed true or a value of any other
        /// type.
        /// </summary>
        public string IsSystem(object System)
        {
            //Funzione per l'aspx che mi da visibilità sul sistema

            if (IsNotReadOnly(System))
            {
                return Resources.velsaVexResource.No;
            }

            return Resources.velsaVexResource.Yes;
        }

    }
}
