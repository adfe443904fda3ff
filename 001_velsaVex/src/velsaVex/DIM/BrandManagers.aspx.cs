/*
 * Lets a brand manager administrator list, create, edit and delete brand manager login users,
 * reset their passwords, and choose which countries and price lists (listini) each one may use.
 * Page_Load checks the session user and rebinds the two permission grids from models kept in
 * Session under keys suffixed with the SessionGuid hidden field. PopupButton_Click and
 * ButtonNewUser_Click create that suffix and load the models. The grid custom callbacks and
 * checkbox handlers flip Grant flags inside those models. ButtonOK_Click saves the user and then
 * writes the changes through PutChangedCountries and PutChangedPriceLists before mailing the user.
 * ClearValues drops the keyed entries, so a popup must be opened before any callback or save finds
 * a model.
 */
using ArticleImport;
using DevExpress.Web;
using DevExpress.Web.Internal;
using static velsaVex.BLL.OfferteTestataBLL;
using velsaVex.Controllers;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Http.Results;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace velsaVex.DIM
{
    /// <summary>
    /// State that must survive postbacks is kept in Session and ViewState, not in fields. The
    /// Session keys used are the models keyed by SessionGuid.Value, "_PageGuid", "_ParentUserId"
    /// and "ErroreInvioMail". Every field is rebuilt on each request.
    /// </summary>
    public class BrandManagers : Administration.BaseClass
    {
        /// <summary>
        /// Page_Load sets this to true when the token kept in ViewState differs from the one in
        /// Session, or when that comparison throws. It stays false on the first GET.
        /// </summary>
        public bool IsPageRefresh;
        /// <summary>
        /// Each button handler clears this label first. It is filled when a mail cannot be sent,
        /// either directly or on the next load through the "ErroreInvioMail" session flag.
        /// </summary>
        protected Label LabelErroreInvioMail;
        protected ASPxGridView GridUtenti;
        /// <summary>
        /// Holds the Guid string of the user open in the popup; empty means the popup creates a new
        /// user. ButtonOK_Click branches on it, and the Selecting handlers pass it as managerId.
        /// </summary>
        protected HiddenField IdEditedObject;
        /// <summary>
        /// Suffix for the per-popup session keys "_ModelListListinoManager",
        /// "_ModelListSelectedCountries", "_ModelListAllListinoGranted" and
        /// "_ModelListAllCountriesGranted". A new Guid is generated each time the popup opens, so
        /// two opened edits do not share a model.
        /// </summary>
        protected HiddenField SessionGuid;
        protected ASPxPopupControl AddEditWindow;
        protected Label CurrentIDLabel;
        protected Label LabelLogName;
        protected ASPxTextBox TextBoxLogName;
        protected ASPxTextBox TextBoxName;
        protected ASPxTextBox TextBoxSurname;
        protected ASPxTextBox TextBoxEmail;
        protected ASPxCheckBox CheckBoxAbilitaUtente;
        protected Button ButtonOK;
        protected Button Cancel;
        protected ASPxGridView GridCountries;
        protected ASPxGridView GridListini;
        /// <summary>
        /// Selected directly in code, with the result cast to List&lt;LoginUser&gt;.
        /// LoginUsersDataSource_Selecting fills in parentUserId.
        /// </summary>
        protected ObjectDataSource LoginUsersDataSource;
        /// <summary>
        /// Selected directly in code, with the result cast to List&lt;CountrySerializable&gt;. Its
        /// managerId comes from SelectedCountriesDataSource_Selecting.
        /// </summary>
        protected ObjectDataSource SelectedCountriesDataSource;
        /// <summary>
        /// Selected directly in code, with the result cast to List&lt;ListinoWithGrantRevoke&gt;.
        /// ListsDataSource_Selecting supplies parentUserId, cultureInfo and managerId.
        /// </summary>
        protected ObjectDataSource ListsDataSource;

        /// <summary>
        /// SendChangePasswordMail uses the changed-countries template, which has no password, only
        /// for ChangedCountries. NewBrandManager and ResetPassword both fall to the new-account
        /// template, which includes LogPwd.
        /// </summary>
        public enum MailOperation
        {
            NewBrandManager,
            ChangedCountries,
            ResetPassword
        }
        protected void Page_Init(object sender, EventArgs e)
        {
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            // A request with no LoginUser in session, or whose user's Tipo is not
            // BrandManagerAdministrator, is sent to the login page. Response.Redirect(string) ends
            // the response by default, so nothing below runs for such a request.
            if (!(Session[SessionManager.KeyUserSession] is LoginUser))
            {
                Response.Redirect("~/DIM/Login.aspx");
            }
            else if (((LoginUser)Session[SessionManager.KeyUserSession]).Tipo != TipoUser.BrandManagerAdministrator)
            {
                Response.Redirect("~/DIM/Login.aspx");
            }

            // Holds the parameter of the current callback, or null. The check below skips the
            // rebind when it contains "CUSTOMCALLBACK", because the custom callback handlers
            // rebind the grid themselves after changing the model.
            var currentCallback = this.Page.Request.Params.Get("__CALLBACKPARAM");

            //Carico il model list se posso
            if (Session["_ModelListListinoManager" + SessionGuid.Value] is List<ListinoWithGrantRevoke>)
            {
                //si tratta di una callback è ci dovrebbe anche essere qualche elemento da aggiornare
                if (!IsCallback || IsCallback && (currentCallback != null && !currentCallback.Contains("CUSTOMCALLBACK")))
                {
                    // The Grant flags are not saved until ButtonOK_Click, so they live only in
                    // these session lists. Rebinding from them on every postback keeps unsaved
                    // ticks visible. Binding from the data sources again would show the stored
                    // permissions instead. The countries grid is rebound only when the price list
                    // model also exists.
                    List<ListinoWithGrantRevoke> theModel = (List<ListinoWithGrantRevoke>)Session["_ModelListListinoManager" + SessionGuid.Value];
                    GridListini.DataSource = theModel;
                    GridListini.DataBind();

                    if (Session["_ModelListSelectedCountries" + SessionGuid.Value] is List<CountrySerializable>)
                    {
                        List<CountrySerializable> theModelC = (List<CountrySerializable>)Session["_ModelListSelectedCountries" + SessionGuid.Value];
                        GridCountries.DataSource = theModelC;
                        GridCountries.DataBind();
                    }
                }
            }

            // SendChangePasswordMail's catch sets this flag, so the error still shows after a
            // reload. It is cleared right away, so the message appears once.
            if (Session["ErroreInvioMail"] != null)
            {
                LabelErroreInvioMail.Text = Resources.velsaVexResource.ErrorSendMail;
                Session["ErroreInvioMail"] = null;
            }

            if (!IsPostBack)
            {
                // Page token scheme. The first GET stores one new Guid in both ViewState and
                // Session. Each postback compares the two and then rotates both to a fresh Guid.
                // Example: the page posts token A while Session already holds B from a later
                // postback; the tokens differ and IsPageRefresh becomes true.
                this.ViewState["_PageGuid"] = Guid.NewGuid().ToString();
                Session["_PageGuid"] = this.ViewState["_PageGuid"].ToString();
            }
            else
            {
                try
                {
                    if (this.ViewState["_PageGuid"] != null)
                    {
                        if (Session["_PageGuid"] != null)
                        {
                            if (this.ViewState["_PageGuid"].ToString() != Session["_PageGuid"].ToString())
                            {
                                //la pagina mi risulta essere stata refreshata
                                this.IsPageRefresh = true;
                            }
                        }
                    }
                    // Rotation happens whether or not a mismatch was found. The next postback from
                    // the page just rendered must therefore carry this new value to count as
                    // fresh.
                    Session["_PageGuid"] = Guid.NewGuid().ToString();
                    this.ViewState["_PageGuid"] = Session["_PageGuid"].ToString();
                }
                catch
                {
                    //la pagina mi risulta essere stata refreshata
                    this.IsPageRefresh = true;
                }
            }

            // Pressing Enter anywhere in the form submits through ButtonOK, so it triggers
            // ButtonOK_Click.
            this.Page.Form.DefaultButton = this.ButtonOK.UniqueID;

        }
        /// <summary>
        /// Stops at the first failing check, registers a client alert and returns false. The email
        /// format is always checked. CheckEmail rejects an email that already belongs to a
        /// BrandManager user. CheckLogName rejects when the log name "BM_" + email already exists.
        /// On edit, ButtonOK_Click sets these flags only for values that changed, so a user's own
        /// record never blocks itself.
        /// </summary>
        public bool ValidateTextBoxes(bool CheckLogName, bool CheckEmail)
        {
            if (string.IsNullOrEmpty(TextBoxEmail.Text) || !IsValidEmail(TextBoxEmail.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.EmailNotValid + "');", true);
                return false;
            }
            if (CheckEmail)
            {
                if (((new LoginController()).FindLoginUserByEmailAndType(TextBoxEmail.Text, TipoUser.BrandManager)) != null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.MailAssociatedToUser + "');", true);
                    return false;
                }
            }
            if (CheckLogName)
            {
                if ((new LoginController()).LoginNameExists("BM_" + TextBoxEmail.Text))
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.MailAssociatedToUser + "');", true);
                    return false;
                }
            }
            return true;
        }

        bool IsValidEmail(string strIn)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(strIn, @"^([0-9a-z]([-.\w]*[0-9a-z])*@(([0-9a-z])+([-\w]*[0-9a-z])*\.)+[a-z]{2,6})$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// IdEditedObject decides the branch. The create branch returns when validation passes. If
        /// validation fails, the second if is also skipped because the Id is still empty, so only
        /// the alert remains.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            bool SendPasswordToEmail = false;
            LabelErroreInvioMail.Text = "";

            LoginController myController = new LoginController();
            LoginUser aNewUser;

            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                //Nuovo inserimento

                if (ValidateTextBoxes(true, true))
                {
                    aNewUser = new LoginUser();
                    aNewUser.LogName = "BM_" + TextBoxEmail.Text;

                    aNewUser.Nome = TextBoxName.Text;
                    aNewUser.Cognome = TextBoxSurname.Text;
                    aNewUser.Email = TextBoxEmail.Text;
                    aNewUser.DataCreazione = DateTime.UtcNow;
                    if (this.CheckBoxAbilitaUtente.Checked)
                    {
                        aNewUser.Status = Stato.Attivo;
                    }
                    else
                    {
                        aNewUser.Status = Stato.Cancellato;
                    }
                    aNewUser.CambioPassword = true;
                    aNewUser.LogPwd = CustomerLogger.GenerateRandomString();
                    aNewUser.Token = aNewUser.LogPwd;

                    aNewUser.Tipo = TipoUser.BrandManager;
                    if (Session[SessionManager.KeyUserSession] is LoginUser)
                    {
                        aNewUser.Parent = (LoginUser)Session[SessionManager.KeyUserSession];
                    }
                    else
                    {
                        // With no session user the form is cleared with a redirect.
                        // Response.Redirect ends the request, so PostLoginUser is not reached.
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.Error + "');", true);
                        this.ClearValues(true);
                    }

                    // Success is judged from aNewUser.Id, not from result. When the Id is still
                    // Guid.Empty, no permissions are written, no mail is sent, and the form is
                    // cleared.
                    var result = myController.PostLoginUser(Guid.Empty, aNewUser) as OkNegotiatedContentResult<LoginUser>;
                    if (aNewUser.Id != Guid.Empty)
                    {
                        Guid BrandManagerId = aNewUser.Id;

                        //Assegno permessi sulle country
                        bool toModifyCountries = PutChangedCountries(aNewUser);
                        //Assegno i permessi sui listini
                        bool toModifyPriceList = PutChangedPriceLists(aNewUser);

                        // The countries are read back after PutChangedCountries so the mail lists
                        // what was actually stored.
                        var managerCountriesController = new CountryManagementController();
                        var paesi = managerCountriesController.GetCountriesByManager(aNewUser.Id);
                        //account created info mail
                        SendPasswordToEmail = SendChangePasswordMail(aNewUser, paesi, BrandManagers.MailOperation.NewBrandManager); if (!SendPasswordToEmail)
                        {
                            // By this point the user and permissions are already saved.
                            // CambioPassword is changed only on the in-memory object, and the form
                            // is cleared without a redirect.
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SendMailError + "');", true);
                            aNewUser.CambioPassword = false;
                            ClearValues(false);
                            return;
                        }

                        // On success the alert names the address the temporary password was sent
                        // to.
                        string cibo = Resources.velsaVexResource.TempMailSendTo + aNewUser.Email;
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + cibo + "');", true);
                    }
                    // Clearing without a redirect closes the popup and rebinds GridUtenti in this
                    // same response, so the alerts registered above still reach the client.
                    this.ClearValues(false);
                    return;
                }
            }
            if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                //Modifica di un utente già esistente
                aNewUser = GetEditedObject(IdEditedObject.Value);
                // Each flag is set only for a changed value, so saving an unchanged email does not
                // collide with the user's own record in ValidateTextBoxes.
                bool checkLogNAme = false;
                bool checkEmail = false;
                if (aNewUser.LogName != "BM_" + TextBoxEmail.Text)
                {
                    checkLogNAme = true;
                }
                if (aNewUser.Email != TextBoxEmail.Text)
                {
                    checkEmail = true;
                }

                if (ValidateTextBoxes(checkLogNAme, checkEmail))
                {
                    // The log name is always rebuilt from the email, so changing the email also
                    // renames the login.
                    aNewUser.LogName = "BM_" + TextBoxEmail.Text;
                    aNewUser.Nome = TextBoxName.Text;
                    aNewUser.Cognome = TextBoxSurname.Text;
                    aNewUser.Email = TextBoxEmail.Text;
                    if (this.CheckBoxAbilitaUtente.Checked)
                    {
                        aNewUser.Status = Stato.Attivo;
                    }
                    else
                    {
                        aNewUser.Status = Stato.Cancellato;
                    }


                    // The user is saved first, then price lists, then countries. A mail goes out
                    // only when PutChangedCountries reports a change; price list changes alone
                    // send nothing.
                    var result = myController.PutLoginUser(aNewUser.Id, aNewUser) as OkNegotiatedContentResult<LoginUser>;
                    //Assegno i permessi sui listini
                    bool toModifyPriceList = PutChangedPriceLists(aNewUser);
                    //Assegno permessi sulle country
                    if (PutChangedCountries(aNewUser))
                    {
                        //.. se ci sono stati cambiamenti nelle country invio la mail...
                        var managerCountriesController = new CountryManagementController();
                        var paesi = managerCountriesController.GetCountriesByManager(aNewUser.Id);
                        // ChangedCountries uses the template that lists the countries without a
                        // password.
                        SendPasswordToEmail = SendChangePasswordMail(aNewUser, paesi, BrandManagers.MailOperation.ChangedCountries);
                        if (SendPasswordToEmail)
                        {
                            string info;
                            info = Resources.velsaVexResource.MailChangedCountriesSent + aNewUser.Email;
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "", "alert('" + info + "');", true);
                        }
                        else
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SendMailError + "');", true);
                            aNewUser.CambioPassword = false;
                        }
                    }
                    // The popup closes without a redirect, so the info or error alert registered
                    // above is still sent.
                    this.ClearValues(false);
                }
            }

        }
        /// <summary>
        /// Walks the session country model and syncs it with the stored links. A row with Grant
        /// true and no CountryManagementId gets a new link. A row with an Id and Grant false has
        /// its link deleted. Other rows are left alone. Example: A granted without Id, B revoked
        /// with Id X, C granted with Id Y gives a post for A and a delete of X, and returns true.
        /// Returns false when the model is missing or nothing changed.
        /// </summary>
        public bool PutChangedCountries(LoginUser BrandManager)
        {
            var ris = false;
            var managerCountriesController = new CountryManagementController();
            if (Session["_ModelListSelectedCountries" + SessionGuid.Value] is List<CountrySerializable>)
            {
                var theModel = (List<CountrySerializable>)Session["_ModelListSelectedCountries" + SessionGuid.Value];
                foreach (var paese in theModel)
                {
                    if (paese.Grant)
                    {
                        if (paese.CountryManagementId == Guid.Empty)
                        {
                            //nuovo
                            var managerCountry = new CountryManagement()
                            {
                                RifManager_Id = BrandManager.Id,
                                RifCountry_Id = paese.Id,
                            };
                            managerCountriesController.PostCountryManagement(Guid.Empty, managerCountry);
                            ris = true;
                        }
                    }
                    if (paese.CountryManagementId != Guid.Empty)
                    {
                        if (!paese.Grant)
                        {
                            ris = true;
                            managerCountriesController.DeleteRecord(paese.CountryManagementId);
                        }
                    }
                }
            }
            return ris;
        }
        /// <summary>
        /// Builds the country list by appending each Descrizione plus a space, so two countries
        /// give "IT FR ". A null or empty list shows the None resource. The result of SendMail is
        /// returned. Any exception sets the session flag, fills the label, registers an alert and
        /// returns false.
        /// </summary>
        public bool SendChangePasswordMail(LoginUser User, List<Country> PaesiBrandManager, MailOperation mo)
        {
            try
            {
                string MailObject = "";
                string MailBody = "";
                string sPaesi = "";
                if (PaesiBrandManager != null)
                {
                    if (PaesiBrandManager.Count > 0)
                    {
                        foreach (var paese in PaesiBrandManager)
                        {
                            sPaesi = sPaesi + paese.Descrizione + " ";
                        }
                    }
                }

                if (mo == MailOperation.ChangedCountries)
                {
                    MailObject = string.Format(Resources.velsaVexResource.MailObjectChangedCountriesBrandManager, User.LogName);
                    MailBody = Resources.velsaVexResource.MailBodyChangedCountriesBrandManager;
                    // Placeholder {0} is the log name and {1} is the country list.
                    MailBody = string.Format(MailBody, new object[] { User.LogName, (string.IsNullOrEmpty(sPaesi) ? Resources.velsaVexResource.None : sPaesi) });
                }
                else
                {
                    MailObject = string.Format(Resources.velsaVexResource.MailObjectBrandManager, User.LogName);
                    MailBody = Resources.velsaVexResource.MailBodyBrandManager;

                    // Placeholders: {0} log name, {1} plain LogPwd, {2} country list, {3}
                    // application base URL taken from the current request.
                    MailBody = string.Format(MailBody, new object[] { User.LogName, User.LogPwd, (string.IsNullOrEmpty(sPaesi) ? Resources.velsaVexResource.None : sPaesi), CustomerLogger.GetBaseUrl(this.Request) });
                }
                return CustomerLogger.SendMail(MailBody, MailObject, User.Email, true, false, false, null, null);
            }
            catch
            {
                Session["ErroreInvioMail"] = true;
                LabelErroreInvioMail.Text = Resources.velsaVexResource.ErrorSendMail;
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SendMailError + "');", true);
                return false;
            }
        }

        /// <summary>
        /// Returns null when Id is not a Guid. Otherwise it selects the whole user list through
        /// LoginUsersDataSource, whose Selecting handler applies parentUserId, and returns the
        /// match or null. Only users in that list can be found.
        /// </summary>
        public LoginUser GetEditedObject(string Id)
        {
            Guid aGuid = new Guid();
            try
            {
                aGuid = new Guid(Id);
            }
            catch
            {
                return null;
            }
            return (((List<LoginUser>)LoginUsersDataSource.Select()).Where(c => c.Id == aGuid).FirstOrDefault());
        }
        /// <summary>
        /// Opens the popup in edit mode for the user whose Id is in the button's CommandName.
        /// ShowOnPageLoad and IdEditedObject are set before the data sources are selected.
        /// SelectedCountriesDataSource_Selecting and ListsDataSource_Selecting read them, and
        /// selecting earlier would load another manager's permissions.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";

            if ((sender is LinkButton))
            {
                LinkButton aButton = (LinkButton)sender;
                if (!string.IsNullOrEmpty(aButton.CommandName))
                {
                    AddEditWindow.ShowOnPageLoad = true;
                    if (LoginUsersDataSource != null)
                    {
                        var parentUser = (((List<LoginUser>)LoginUsersDataSource.Select()).Where(c => c.Id == new Guid(aButton.CommandName)).FirstOrDefault());
                        if (parentUser != null)
                        {
                            IdEditedObject.Value = parentUser.Id.ToString();
                            TextBoxLogName.Text = parentUser.LogName;
                            TextBoxName.Text = parentUser.Nome;
                            TextBoxSurname.Text = parentUser.Cognome;
                            TextBoxEmail.Text = parentUser.Email;
                            this.CheckBoxAbilitaUtente.Value = (parentUser.Status == Stato.Attivo);
                            // These ViewState lists are what CheckCountry_CheckedChanged updates.
                            // Resetting them here drops choices left from an earlier popup.
                            this.ViewState["ModelListSelectedCountries"] = new List<CountrySerializable>();
                            this.ViewState["ModelListSelectedBrandManagers"] = new List<BrandManagementSerializable>();

                            GridCountries.DataBind();

                            // A fresh suffix means the models below are stored under new keys,
                            // away from any earlier popup.
                            SessionGuid.Value = Guid.NewGuid().ToString();//una nuova guid di sessione
                            var theModel = (List<ListinoWithGrantRevoke>)ListsDataSource.Select();
                            // The header "all" flag is true only when no row has a Grant other
                            // than true. Three granted rows give true; one row with Grant not true
                            // gives false. An empty list also gives true. CheckAllPriceLists_Load
                            // reads this flag.
                            if (theModel != null && !theModel.Where(ind => ind.Grant != true).Any())
                            {
                                Session["_ModelListAllListinoGranted" + SessionGuid.Value] = true;
                            }
                            else
                            {
                                Session["_ModelListAllListinoGranted" + SessionGuid.Value] = false;
                            }

                            Session["_ModelListListinoManager" + SessionGuid.Value] = theModel;
                            GridListini.DataSource = Session["_ModelListListinoManager" + SessionGuid.Value];
                            GridListini.DataBind();

                            // Same rule for countries: CheckAllCountries_Load reads the flag,
                            // which is true only when no country row has a Grant other than true.
                            var countrieModel = (List<CountrySerializable>)SelectedCountriesDataSource.Select();
                            if (countrieModel != null && !countrieModel.Where(ind => ind.Grant != true).Any())
                            {
                                Session["_ModelListAllCountriesGranted" + SessionGuid.Value] = true;
                            }
                            else
                            {
                                Session["_ModelListAllCountriesGranted" + SessionGuid.Value] = false;
                            }
                            Session["_ModelListSelectedCountries" + SessionGuid.Value] = countrieModel;
                            GridCountries.DataSource = Session["_ModelListSelectedCountries" + SessionGuid.Value];
                            GridCountries.DataBind();

                            // The log name is shown only in edit mode. ButtonNewUser_Click hides
                            // it because a new name is derived from the email.
                            this.TextBoxLogName.Visible = true;
                            LabelLogName.Visible = true;

                        }
                    }
                }
            }
        }
        /// <summary>
        /// ClearValues() uses its default redirect, so the page reloads from its own URL and the
        /// popup state is dropped.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            ClearValues();
            AddEditWindow.ShowOnPageLoad = false;

        }
        /// <summary>
        /// Prepares the popup for a new user. IdEditedObject is cleared before the data sources are
        /// selected, so both Selecting handlers pass Guid.Empty as managerId. The "all" flags start
        /// false whatever was loaded.
        /// </summary>
        protected void ButtonNewUser_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            this.ViewState["ModelListSelectedCountries"] = new List<CountrySerializable>();
            this.ViewState["ModelListSelectedBrandManagers"] = new List<BrandManagementSerializable>();

            IdEditedObject.Value = null;
            this.CheckBoxAbilitaUtente.Value = true;
            AddEditWindow.ShowOnPageLoad = true;
            GridCountries.DataBind();

            SessionGuid.Value = Guid.NewGuid().ToString();//una nuova guid di sessione
            // The model is stored under the new suffix before binding, so later callbacks and
            // Page_Load find the same list instance.
            Session["_ModelListListinoManager" + SessionGuid.Value] = (List<ListinoWithGrantRevoke>)ListsDataSource.Select();

            GridListini.DataSource = Session["_ModelListListinoManager" + SessionGuid.Value];
            GridListini.DataBind();


            Session["_ModelListSelectedCountries" + SessionGuid.Value] = (List<CountrySerializable>)SelectedCountriesDataSource.Select();
            GridCountries.DataSource = Session["_ModelListSelectedCountries" + SessionGuid.Value];
            GridCountries.DataBind();

            Session["_ModelListAllListinoGranted" + SessionGuid.Value] = false;
            Session["_ModelListAllCountriesGranted" + SessionGuid.Value] = false;
            this.TextBoxLogName.Visible = false;
            LabelLogName.Visible = false;


        }

        /// <summary>
        /// The keyed session entries are removed before SessionGuid is cleared. Their keys depend
        /// on its value, and reversing the order would leave them behind. With redirect true the
        /// page is reloaded from Request.RawUrl, which ends the current response.
        /// </summary>
        public void ClearValues(bool redirect = true)
        {
            this.IdEditedObject.Value = null;
            this.ViewState["ModelListSelectedCountries"] = null;
            this.ViewState["ModelListSelectedBrandManagers"] = null;
            this.TextBoxLogName.Text = "";
            TextBoxName.Text = "";
            TextBoxSurname.Text = "";
            TextBoxEmail.Text = "";
            this.CurrentIDLabel.Text = "";
            this.CheckBoxAbilitaUtente.Value = true;
            Session["_ModelListListinoManager" + SessionGuid.Value] = null;
            Session["_ModelListAllListinoGranted" + SessionGuid.Value] = null;
            Session["_ModelListAllCountriesGranted" + SessionGuid.Value] = null;
            Session["_ModelListSelectedCountries" + SessionGuid.Value] = null;
            SessionGuid.Value = null;
            this.AddEditWindow.ShowOnPageLoad = false;
            // Rebinding shows a created or edited user in the list when no redirect follows.
            GridUtenti.DataBind();
            if (redirect)
                Response.Redirect(Request.RawUrl);

        }

        /// <summary>
        /// The button's CommandName holds the Id of the user to delete. The page reloads after a
        /// delete; a failed delete shows DeleteError instead.
        /// </summary>
        protected void btnUserDelete_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            if (sender is Button)
            {
                Button aButton = (Button)sender;
                if (!string.IsNullOrEmpty(aButton.CommandName))
                {
                    //cancellazione
                    try
                    {
                        // An exception from parsing CommandName or from DeleteRecord shows
                        // DeleteError and returns before the reload.
                        var controller = new LoginController();
                        var result = controller.DeleteRecord(new Guid(aButton.CommandName)) as OkResult;
                    }
                    catch (Exception)
                    {

                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.DeleteError + "');", true);
                        return;

                    }
                    Response.Redirect(Request.RawUrl);
                }
            }
        }

        /// <summary>
        /// Used by the users grid. Attivo gives Yes and Cancellato gives No. Any other Stato value,
        /// a non-Stato object or null gives "", because the first type test fails for null.
        /// </summary>
        public string StatusToYesNoConverter(object Stato)
        {
            if (Stato is velsaVex.Models.Stato)
            {
                if ((velsaVex.Models.Stato)Stato == velsaVex.Models.Stato.Attivo || Stato == null)
                {
                    return Resources.velsaVexResource.Yes;
                }
                if ((velsaVex.Models.Stato)Stato == velsaVex.Models.Stato.Cancellato)
                {
                    return Resources.velsaVexResource.No;
                }
            }
            return "";
        }

        /// <summary>
        /// The user's Id comes from CommandName. The user is looked up in the current list and
        /// LoginController.SendLoginLink is called with the log name and the application base URL.
        /// Its return code picks the alert: -404 user not found, -401 invalid email, 200 success
        /// showing the log name, anything else a generic error. A user with a null LogName gets no
        /// reaction.
        /// </summary>
        protected void btnResetPassword_Click(object sender, EventArgs e)
        {
            LabelErroreInvioMail.Text = "";
            if ((sender is LinkButton))
            {
                LinkButton aButton = (LinkButton)sender;
                if (!string.IsNullOrEmpty(aButton.CommandName))
                {
                    if (LoginUsersDataSource != null)
                    {
                        var parentUser = (((List<LoginUser>)LoginUsersDataSource.Select()).Where(c => c.Id == new Guid(aButton.CommandName)).FirstOrDefault());
                        if (parentUser != null)
                        {
                            if (parentUser.LogName != null)
                            {
                                string serverApplicationPath = CustomerLogger.GetBaseUrl(this.Request);
                                var lc = new LoginController();
                                int riscontro = lc.SendLoginLink(parentUser.LogName, serverApplicationPath, true);
                                switch (riscontro)
                                {
                                    case -404: ClientScript.RegisterStartupScript(this.GetType(), "alert", "alert('" + Resources.velsaVexResource.UserNotFound + "');", true);
                                        break;
                                    case -401: ClientScript.RegisterStartupScript(this.GetType(), "alert", "alert('" + Resources.velsaVexResource.EmailNotValid + "');", true);
                                        break;
                                    case 200:
                                        string info;
                                        info = Resources.velsaVexResource.TempMailSendTo + parentUser.LogName;
                                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + info + "');", true);
                                        break;
                                    default:
                                        ClientScript.RegisterStartupScript(this.GetType(), "alert", "alert('" + Resources.velsaVexResource.TerminatedWithError + "');", true);
                                        break;
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Sets managerId only while the popup is open, which is why the popup handlers set
        /// ShowOnPageLoad before selecting. An empty IdEditedObject gives Guid.Empty; otherwise the
        /// Id is passed as its string value.
        /// </summary>
        protected void SelectedCountriesDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            if (AddEditWindow.ShowOnPageLoad)
            {
                if (string.IsNullOrEmpty(IdEditedObject.Value))
                {
                    e.InputParameters["managerId"] = Guid.Empty;
                }
                else
                {
                    e.InputParameters["managerId"] = this.IdEditedObject.Value;
                }
            }
        }

        /// <summary>
        /// Server-side handler for a country checkbox. Both the ManagerCountryId and BrandId
        /// attributes must parse as Guids. If the first fails the second is not tried, and the
        /// change is ignored. It updates only the ViewState list; the session model that
        /// PutChangedCountries reads is changed by GridCountries_CustomCallback instead.
        /// </summary>
        protected void CheckCountry_CheckedChanged(object sender, EventArgs e)
        {

            ASPxCheckBox Chk = (ASPxCheckBox)sender;

            string brandIdAtt = Chk.Attributes["BrandId"];
            string managerCountryIdAtt = Chk.Attributes["ManagerCountryId"];
            Guid? managerCountryId = null;
            Guid? brandID = null;
            try
            {
                managerCountryId = new Guid(managerCountryIdAtt);
                brandID = new Guid(brandIdAtt);
            }
            catch
            {
            }
            if (managerCountryId != null && brandID != null)
            {
                //associazione tra tabelle
                if (this.ViewState["ModelListSelectedCountries"] is List<CountrySerializable>)
                {
                    var Lista = (List<CountrySerializable>)this.ViewState["ModelListSelectedCountries"];
                    var selectedTemp = (List<CountrySerializable>)SelectedCountriesDataSource.Select();
                    // A country already in the ViewState list is updated in place. Otherwise it is
                    // taken from a fresh select, given the new Grant and appended, so each country
                    // appears once.
                    var selected = Lista.Where(c => c.Id == managerCountryId).FirstOrDefault();

                    if (selected == null)
                    {
                        selected = selectedTemp.Where(c => c.Id == managerCountryId).FirstOrDefault();
                        selected.Grant = (bool)Chk.Value;
                        Lista.Add(selected);
                    }
                    else
                    {
                        selected.Grant = (bool)Chk.Value;
                    }
                    this.ViewState["ModelListSelectedCountries"] = Lista;
                }
            }
        }

        /// <summary>
        /// Passes the parent user filter only when "_ParentUserId" in session holds a Guid.
        /// Otherwise the parameter keeps the data source's own value.
        /// </summary>
        protected void LoginUsersDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            //Questo triggera dopo ogni back
            if (Session["_ParentUserId"] != null)
            {
                if (Session["_ParentUserId"] is Guid)
                {
                    e.InputParameters["parentUserId"] = (Guid)Session["_ParentUserId"];
                }
            }
        }

        /// <summary>
        /// The parameter is split on '|'. Two parts, "op|listinoId", change one row: op "1" grants,
        /// "0" revokes, any other op leaves Grant as it is but still rebinds. An unknown Id rebinds
        /// nothing. Three parts, "op|x|y", set Grant on every model row whose listino the grid
        /// reports as visible, to true only when op is "1". Other part counts do nothing.
        /// </summary>
        protected void GridListini_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
            //utilizzo il modello globale di pagine per recuperare il valore della enum da settare

            if (Session["_ModelListListinoManager" + SessionGuid.Value] is List<ListinoWithGrantRevoke>)
            {
                var Model = (List<ListinoWithGrantRevoke>)Session["_ModelListListinoManager" + SessionGuid.Value];
                if (e.Parameters == null) return;
                string[] del = e.Parameters.Split('|');
                if (del.Count() == 2)
                {
                    if (del[1] != "")
                    {
                        //Operazione elemtno. Gestisce la selezione del singolo iD listino. 
                        var selected = Model.Where(c => c.Listino != null && c.Listino.Id == System.Guid.Parse(del[1])).FirstOrDefault();
                        if (selected != null)
                        {
                            if (del[0] == "1")
                            {
                                //Aggiungi
                                selected.Grant = true;
                            }
                            if (del[0] == "0")
                            {
                                selected.Grant = false;
                            }
                            Session["_ModelListListinoManager" + SessionGuid.Value] = Model;
                            GridListini.DataSource = Model;
                            GridListini.DataBind();
                            return;
                        }
                    }
                }
                if (del.Count() == 3)
                {
                    bool toChange = false;
                    if (del[0] == "1")
                    {
                        //Aggiungi
                        toChange = true;
                    }
                    //Operazione multipla del 04-08-23
                    //i dati della pagine sono in memoria
                    List<ListinoSerializable> CurrentGridListini = new List<ListinoSerializable>();
                    // Collects the Listino values of the rows the grid reports as visible. Only
                    // those model rows change, so rows filtered out of the grid keep their Grant.
                    for (int i = 0; i < GridListini.VisibleRowCount; i++)
                    {
                        var br = GridListini.GetRowValues(i, "Listino");
                        if (br is ListinoSerializable)
                        {
                            CurrentGridListini.Add((ListinoSerializable)br);
                        }
                    }
                    if (Model != null && CurrentGridListini != null)
                    {

                        foreach (var item in Model)
                        {
                            if (CurrentGridListini.Where(c => c.Id == item.Listino.Id).Any())
                            {
                                item.Grant = toChange;
                            }
                        }
                    }

                    Session["_ModelListListinoManager" + SessionGuid.Value] = Model;
                    // Stores the bulk choice so CheckAllPriceLists_Load can restore the header
                    // checkbox after the rebind.
                    Session["_ModelListAllListinoGranted" + SessionGuid.Value] = toChange;
                    GridListini.DataSource = Model;
                    GridListini.DataBind();
                    return;
                }

            }
        }

        /// <summary>
        /// Unlike the countries Selecting handler, this one does not check whether the popup is
        /// open. All three parameters are set only when "_ParentUserId" holds a Guid. The culture
        /// is passed by name, for example "it-IT".
        /// </summary>
        protected void ListsDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            //Questo triggera dopo ogni back
            if (Session["_ParentUserId"] != null)
            {
                if (Session["_ParentUserId"] is Guid)
                {
                    e.InputParameters["parentUserId"] = (Guid)Session["_ParentUserId"];
                    e.InputParameters["cultureInfo"] = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                    if (string.IsNullOrEmpty(IdEditedObject.Value))
                    {
                        e.InputParameters["managerId"] = Guid.Empty;
                    }
                    else
                    {
                        e.InputParameters["managerId"] = this.IdEditedObject.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Colour for a price list validity date. Null gives Orange, and text that DateTime.Parse
        /// cannot read under the current culture gives Black. A date at or after now gives Green
        /// and an earlier one gives Red. A date without time parses as midnight, so a list valid
        /// through a given day turns red from the start of that day.
        /// </summary>
        public System.Drawing.Color IsListinoScaduto(object Data)
        {
            if (Data == null)
            {
                return Color.Orange;
            }
            DateTime? dt = null;
            string sData = Data.ToString();
            try
            {
                dt = DateTime.Parse(sData);
            }
            catch { }

            if (dt != null)
            {
                if (DateTime.Compare(DateTime.Now, (DateTime)dt) < 0 || DateTime.Compare(DateTime.Now, (DateTime)dt) == 0)
                {
                    return Color.Green;
                }
                else
                {
                    return Color.Red;
                }
            }
            return Color.Black;
        }

        protected void GridListini_DataBinding(object sender, EventArgs e)
        {
            var ikl = this.IsPostBack;
        }

        protected void CheckBoxListino_DataBound(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(((ASPxCheckBox)sender).CheckedImage.SpriteProperties.DisabledCssClass))
            {

            }
        }
        /// <summary>
        /// When the box has no value yet, it is loaded from the posted form so the checked state is
        /// in place before the grid uses it. The client CheckedChanged handler then passes
        /// 'LISTINO', the box's own value and its checked state.
        /// </summary>
        protected void CheckBoxListino_Load(object sender, EventArgs e)
        {
            ASPxCheckBox Chk = (ASPxCheckBox)sender;
            if (Chk.Value == null)
            {
#pragma warning disable CS0219 // La variabile è assegnata ma il relativo valore non viene mai utilizzato
                bool fu = ((IPostBackDataHandler)(sender)).LoadPostData(null, this.Request.Form);
#pragma warning restore CS0219 // La variabile è assegnata ma il relativo valore non viene mai utilizzato
            }
            GridViewDataItemTemplateContainer GridView = (GridViewDataItemTemplateContainer)Chk.NamingContainer;
#pragma warning disable CS0219 // La variabile è assegnata ma il relativo valore non viene mai utilizzato
            object value = DataBinder.Eval(GridView.DataItem, "Id");
#pragma warning restore CS0219 // La variabile è assegnata ma il relativo valore non viene mai utilizzato

            Chk.ClientSideEvents.CheckedChanged = String.Format("function(s, e) {{ clickSingleCheckBoxFromGridView('LISTINO', s.GetValue(), " +
                "s.GetChecked(), s); }}", DataBinder.Eval(GridView.DataItem, "Id"));
        }

        /// <summary>
        /// Syncs the edited manager's price list links, and the brand links they imply, with the
        /// session model. Returns false when "_ParentUserId" is not a Guid, the model is missing, a
        /// granted list is not among the parent's lists, or a batch call fails. Parent is looked up
        /// by BrandManager.Id, and its Id becomes RifManager_Id on new rows.
        /// </summary>
        public bool PutChangedPriceLists(LoginUser BrandManager)
        {
            if (!(Session["_ParentUserId"] is Guid))
            {
                return false;
            }
            var brandsController = new BrandManagementController();
            var listinoController = new ListinoManagementController();
            var loginController = new LoginController();
            LoginUser Parent = loginController.FindLoginUserById(BrandManager.Id);

            if (!(Session["_ModelListListinoManager" + SessionGuid.Value] is List<ListinoWithGrantRevoke>))
            {
                return false;
            }
            var theModel = (List<ListinoWithGrantRevoke>)Session["_ModelListListinoManager" + SessionGuid.Value];


            Guid ParentId = (Guid)Session["_ParentUserId"];
            // These are the manager's current brand links, the manager's current list links and
            // the parent's lists. Null results become empty lists, so the lookups below need no
            // null checks.
            var currentBrandMnager = brandsController.GetBrandManagementsByManager(BrandManager.Id);
            var currentListinoMnager = listinoController.GetByManager(BrandManager.Id);
            var currentParentBrands = brandsController.GetListiniByManager(ParentId);

            if (currentListinoMnager == null)
            {
                currentListinoMnager = new List<ListinoManagement>();
            }
            if (currentBrandMnager == null)
            {
                currentBrandMnager = new List<BrandManagement>();
            }
            if (currentParentBrands == null)
            {
                currentParentBrands = new List<velsaVex.Models.Listino>();
            }
            List<ListinoManagement> newListinoManager = new List<ListinoManagement>();
            List<BrandManagement> newBrandManager = new List<BrandManagement>();
            List<ListinoManagement> toRemoveListinoManager = new List<ListinoManagement>();
            List<BrandManagement> toRemoveBrandManager = new List<BrandManagement>();

            if (theModel != null)
            {
                //Questo if tutto e la lista grouped sono un'aggiunta rispetto al codice orginale
                //Lo aggiungo qui e prendo la segreta speranza che al salvataggio non ci sia mai stato un groupby
                //Per il Brand manager -->(vedi anche il repository e la classe di base GetAllByManagerGrouped
                //per distinguere tra i due casi ho bisogno di aggiungere questo codice
                if (!theModel.Where(c => c.IsGrouped != true).Any())
                {
                    List<ListinoWithGrantRevoke> theModelUnGrouped = new List<ListinoWithGrantRevoke>();
                    foreach (var item in currentParentBrands)
                    {
                        if (item.Descrizione != null)
                        {
                            var singleMap = theModel.Where(c => c.Listino != null && c.Listino.Descrizione != null
                                && c.Listino.Descrizione.Equals(item.Descrizione, StringComparison.OrdinalIgnoreCase)
                                && ((c.Listino.TipoListinoInt == 1 && item.TipoListino == velsaVex.Models.TipoListino.Costo)
                                    || (c.Listino.TipoListinoInt == 0 && item.TipoListino == velsaVex.Models.TipoListino.Prezzo))).FirstOrDefault();
                            if (singleMap != null)
                            {
                                var newMap = new ListinoWithGrantRevoke();
                                newMap.Grant = singleMap.Grant;
                                newMap.Listino = new ListinoSerializable { Id = item.Id };//Qui aggiorno con l'id del grouped 
                                theModelUnGrouped.Add(newMap);
                            }
                        }
                    }
                    theModel = theModelUnGrouped;
                }

                // For each granted row, a link is created only when none exists yet. The new link
                // is also added to currentListinoMnager, so a duplicate row in the model is not
                // added twice. A granted Id missing from the parent's lists returns false at once,
                // and nothing collected so far is saved.
                foreach (var Ris in theModel)
                {
                    if (Ris.Grant == true)
                    {
                        //Aggiunta nuovo listino management
                        if (!(currentListinoMnager.Where(c => c.RifListino != null && c.RifListino.Id == Ris.Listino.Id).Any()))
                        {
                            var Listino = currentParentBrands.Where(c => c.Id == Ris.Listino.Id).FirstOrDefault();


                            ListinoManagement toAdd = new ListinoManagement();
                            toAdd.RifListino_Id = Listino?.Id;
                            toAdd.RifManager_Id = Parent.Id;
                            if (toAdd.RifListino_Id == null)
                            {
                                return false;
                            }
                            newListinoManager.Add(toAdd);
                            currentListinoMnager.Add(toAdd);

                            //Aggiunta nuovo brand management
                            if (!(currentBrandMnager.Where(c => (c.RifBrand != null && c.RifBrand.Id == Listino.RifIdBrand.Id) || c.RifBrand_Id == Listino.RifIdBrand.Id).Any()))
                            {
                                //Se il listino appartiene ad un brand non creato in precedenza genero il brand association
                                var newBM = new BrandManagement();
                                newBM.RifBrand_Id = Listino.RifIdBrand.Id;
                                newBM.RifManager_Id = Parent.Id;
                                newBrandManager.Add(newBM);

                                //è anche necessario aggiungere la relazione appena creata alla currentBrandMnager altrimenti la prossima chiamata al server fallisce lo stesso
                                currentBrandMnager.Add(newBM);

                            }
                        }
                    }
                    else
                    {
                        //Rimozione del listino
                        var singleListinoManager = currentListinoMnager.Where(c => c.RifListino != null && c.RifListino.Id == Ris.Listino.Id).FirstOrDefault();

                        if (singleListinoManager != null)
                        {
                            toRemoveListinoManager.Add(singleListinoManager);
                            var removedFromCurrent = currentListinoMnager.Remove(singleListinoManager);
                            if (!(currentListinoMnager.Where(c => c.RifListino != null && c.RifListino.RifIdBrand != null && c.RifListino.RifIdBrand.Id == singleListinoManager.RifListino.RifIdBrand.Id).Any()))
                            {
                                var singleBrandManager = currentBrandMnager.Where(c => c.RifBrand != null && c.RifBrand.Id == singleListinoManager.RifListino.RifIdBrand.Id).FirstOrDefault();
                                if (singleBrandManager != null)
                                {
                                    toRemoveBrandManager.Add(singleBrandManager);
                                    var removedFromCurrentFromBrandManager = currentBrandMnager.Remove(singleBrandManager);
                                }
                            }
                        }
                    }
                }
            }
            // Writes run in this order: new list links, removed list links, new brand links,
            // removed brand links. The first failed batch returns false, and batches already
            // written stay applied.
            if (newListinoManager != null)
            {
                if (newListinoManager.Count > 0)
                {
                    if (!(listinoController.SaveBatch(newListinoManager)))
                    {
                        return false;
                    }
                }
            }
            if (toRemoveListinoManager != null)
            {
                if (toRemoveListinoManager.Count > 0)
                {
                    if (!listinoController.DeleteBatch(toRemoveListinoManager))
                    {
                        return false;
                    }
                }
            }
            if (newBrandManager != null && newBrandManager.Count > 0)
            {
                if (!(brandsController.TryAddBrandManagements(newBrandManager)))
                {
                    return false;
                }
            }
            if (toRemoveBrandManager != null)
            {
                if (toRemoveBrandManager.Count > 0)
                {
                    if (!brandsController.TryDeleteBrandManagements(toRemoveBrandManager))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Compares by text, so the enum value and its name string both work. Prezzo gives Sale,
        /// Costo gives Cost, and anything else, including null, gives null.
        /// </summary>
        public string ReturnLocalizedTipoListino(object TipoListino)
        {
            if (TipoListino == null)
                return null;
            if (TipoListino.ToString() == velsaVex.Models.TipoListino.Prezzo.ToString())
                return Resources.velsaVexResource.Sale;
            if (TipoListino.ToString() == velsaVex.Models.TipoListino.Costo.ToString())
                return Resources.velsaVexResource.Cost;
            return null;
        }
        /// <summary>
        /// Returns Data.ToString(). When the current culture name is exactly "en-EN", the first two
        /// two-character fields are swapped: "ab/cd/rest" becomes "cd/ab/rest", and everything from
        /// position 6 on is kept as it was.
        /// </summary>
        public string ConvertDataValidita(object Data)
        {
            if (Data == null)
                return null;
            string ris = Data.ToString();
            if (Thread.CurrentThread.CurrentCulture.ToString() == "en-EN")
            {
                ris = string.Format("{0}/{1}/{2}", ris.Substring(3, 2), ris.Substring(0, 2), ris.Substring(6));
            }
            return ris;
        }

        /// <summary>
        /// Restores the header checkbox from the session flag set by PopupButton_Click or
        /// GridListini_CustomCallback. It also wires the client handler that passes 'LISTINO' and
        /// the new checked state.
        /// </summary>
        protected void CheckAllPriceLists_Load(object sender, EventArgs e)
        {
            if (sender is ASPxCheckBox)
            {
                var cbAll = (ASPxCheckBox)sender;

                if (Session["_ModelListAllListinoGranted" + SessionGuid.Value] is bool)
                {
                    cbAll.Value = (bool)Session["_ModelListAllListinoGranted" + SessionGuid.Value];
                }

                cbAll.ClientSideEvents.CheckedChanged = String.Format("function(s, e) {{ clickMultiCheckBoxFromGridView('LISTINO',s.GetChecked(),s); }}");
            }
        }

        /// <summary>
        /// Same loading step as CheckBoxListino_Load. The client handler here receives the row's Id
        /// and BrandId, read from the grid's data item, as quoted strings.
        /// </summary>
        protected void CheckCountry_Load(object sender, EventArgs e)
        {
            ASPxCheckBox Chk = (ASPxCheckBox)sender;
            if (Chk.Value == null)
            {
#pragma warning disable CS0219 // La variabile è assegnata ma il relativo valore non viene mai utilizzato
                bool fu = ((IPostBackDataHandler)(sender)).LoadPostData(null, this.Request.Form);
#pragma warning restore CS0219 // La variabile è assegnata ma il relativo valore non viene mai utilizzato
            }
            GridViewDataItemTemplateContainer GridView = (GridViewDataItemTemplateContainer)Chk.NamingContainer;

            Chk.ClientSideEvents.CheckedChanged = String.Format("function(s, e) {{ clickSingleCheckBoxFromGridView('COUNTRY', '{0}', " +
                "s.GetChecked(), s,'{1}'); }}", DataBinder.Eval(GridView.DataItem, "Id"), DataBinder.Eval(GridView.DataItem, "BrandId"));
        }

        /// <summary>
        /// The parameter is split on '|'. Three parts, "op|countryId|x", change one country: op "1"
        /// grants and "0" revokes. Four parts set Grant on every country in the model, not just
        /// visible rows, to true only when op is "1". This differs from the price list callback,
        /// which takes two and three parts and applies bulk changes to visible rows only.
        /// </summary>
        protected void GridCountries_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
            //utilizzo il modello globale di pagine per recuperare il valore della enum da settare

            if (Session["_ModelListSelectedCountries" + SessionGuid.Value] is List<CountrySerializable>)
            {
                var theModel = (List<CountrySerializable>)Session["_ModelListSelectedCountries" + SessionGuid.Value];
                if (e.Parameters == null) return;
                string[] del = e.Parameters.Split('|');
                if (del.Count() == 3)
                {
                    if (del[1] != "")
                    {
                        //Operazione elemtno. Gestisce la selezione del singolo iD listino. 
                        var selected = theModel.Where(c => c.Id == Guid.Parse(del[1])).FirstOrDefault();
                        if (selected != null)
                        {
                            if (del[0] == "1")
                            {
                                //Aggiungi
                                selected.Grant = true;
                            }
                            if (del[0] == "0")
                            {
                                selected.Grant = false;
                            }
                            Session["_ModelListSelectedCountries" + SessionGuid.Value] = theModel;
                            GridCountries.DataSource = theModel;
                            GridCountries.DataBind();
                            return;
                        }
                    }
                }
                if (del.Count() == 4)
                {
                    bool toChange = false;
                    if (del[0] == "1")
                    {
                        //Aggiungi
                        toChange = true;
                    }

                    if (theModel != null)
                    {
                        foreach (var item in theModel)
                        {

                            item.Grant = toChange;

                        }
                    }

                    Session["_ModelListSelectedCountries" + SessionGuid.Value] = theModel;
                    // Stores the bulk choice so CheckAllCountries_Load can show the header
                    // checkbox in the matching state.
                    Session["_ModelListAllCountriesGranted" + SessionGuid.Value] = toChange;
                    GridCountries.DataSource = theModel;
                    GridCountries.DataBind();
                    return;
                }
            }
        }
        /// <summary>
        /// Restores the header checkbox from the session flag, when one is set. It also wires the
        /// client handler that passes 'COUNTRY' and the new checked state.
        /// </summary>
        protected void CheckAllCountries_Load(object sender, EventArgs e)
        {
            if (sender is ASPxCheckBox)
            {
                var cbAll = (ASPxCheckBox)sender;
                if (Session["_ModelListAllCountriesGranted" + SessionGuid.Value] is bool)
                {
                    cbAll.Value = (bool)Session["_ModelListAllCountriesGranted" + SessionGuid.Value];
                }
                cbAll.ClientSideEvents.CheckedChanged = String.Format("function(s, e) {{ clickMultiCheckBoxFromGridView('COUNTRY',s.GetChecked(),s);}}");
            }
        }
    }
}
