/*
 * Serves a page that lists license rows in a DevExpress grid and lets a user edit the note
 * attached to one row through a popup. During PreInit the page can sign a user in from two
 * query-string values; Page_Init then opens the change-password prompt when the session flag set
 * there is true. Page_Load rotates a token kept in both ViewState and Session, so a repost of a
 * stale form marks IsPageRefresh and ButtonOK_Click skips its save. The public Get*, IsHardware,
 * DateToShow and SerialNumberToShow helpers turn raw bound column values into display text or
 * colors. The grid's row, load and data-source events adjust highlighting, grouping and the
 * culture passed to the select.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Administration
{
    public class LicenseUserPage : BaseClass
    {
        /// <summary>
        /// Set by Page_Load before any control event runs. ButtonOK_Click reads it to skip saving
        /// when the posted ViewState token no longer matches the one in Session.
        /// </summary>
        public bool IsPageRefresh = false;

        protected DevExpress.Web.ASPxGridView GridLicenses;
        protected System.Web.UI.WebControls.HiddenField IdEditedObject;
        protected DevExpress.Web.ASPxPopupControl AddEditWindow;
        protected DevExpress.Web.PopupControlContentControl PopupControlContentControl;
        protected System.Web.UI.WebControls.Label LabelPriorityMessage;
        protected DevExpress.Web.ASPxMemo MemoContent;
        protected System.Web.UI.WebControls.Button ButtonOK;
        protected System.Web.UI.WebControls.Button Cancel;
        protected System.Web.UI.WebControls.ObjectDataSource LicenseUserDataSource;

        protected void Page_PreInit(object sender, EventArgs e)
        {
            SetDimUserFromQueryParams();
        }

        /// <summary>
        /// Runs only when both query-string values are present and non-empty. On a credential match
        /// the user is signed in and the session is filled. On no match the request is redirected.
        /// When either value is missing, nothing happens and the page keeps its default master
        /// page.
        /// </summary>
        public void SetDimUserFromQueryParams()
        {

            if(!string.IsNullOrEmpty(Request.QueryString[ResourceStrings.StringTable.GetParameterName(930177)]))
            {
                if (!string.IsNullOrEmpty(Request.QueryString[ResourceStrings.StringTable.GetParameterName(17224)]))
                {
                    // FindByCredentials takes the first query value as the login and the second as
                    // the password-like value, and returns null when no user matches.
                    velsaVex.Controllers.LoginController l = new velsaVex.Controllers.LoginController();

                    velsaVex.Models.LoginUser u =
                        l.FindByCredentials(Request.QueryString[ResourceStrings.StringTable.GetParameterName(930177)],
                        Request.QueryString[ResourceStrings.StringTable.GetParameterName(17224)]);

                    if(u != null)
                    {
                        // The false argument makes the forms-authentication cookie non-persistent,
                        // so it lasts only for the browser session.
                        System.Web.Security.FormsAuthentication.SetAuthCookie(u.LogName, false);

                        // These three session entries are shared with the rest of the page.
                        // Page_Init reads the change-password flag, and GridLicenses_Load reads
                        // the stored LoginUser to decide grouping and column visibility.
                        Session[ResourceStrings.StringTable.GetParameterName(930186)] = u;
                        Session[ResourceStrings.StringTable.GetParameterName(930201)] = u.Id;
                        Session[ResourceStrings.StringTable.GetParameterName(930220)] = u.CambioPassword;

                        // MasterPageFile may only be changed in PreInit or earlier, which is why
                        // this whole sign-in path runs from Page_PreInit rather than Page_Load.
                        Page.MasterPageFile = ResourceStrings.StringTable.GetParameterName(930255);
                    }
                    else
                    {
                        // Response.Redirect with one argument ends the current response by
                        // default, so the lines after it normally do not execute.
                        Response.Redirect(System.Configuration.ConfigurationManager.AppSettings[ResourceStrings.StringTable.GetParameterName(27862)] + ResourceStrings.StringTable.GetParameterName(27879));
                        Page.MasterPageFile = ResourceStrings.StringTable.GetParameterName(930255);

                        return;

                    }

                }

            }

        }

        /// <summary>
        /// The Master property is resolved only after PreInit has run. So this check sees the
        /// master page chosen by SetDimUserFromQueryParams, and the prompt only appears for users
        /// signed in through the query string.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (this.Master is velsaVex.DIM.DIMEmptyMasterPage)
            {
                if (Session[ResourceStrings.StringTable.GetParameterName(930220)] != null)
                {

                    // The unboxing cast expects the stored value to be a bool. Any other stored
                    // type throws here.
                    if ((bool)Session[ResourceStrings.StringTable.GetParameterName(930220)])
                    {
                        ((velsaVex.DIM.DIMEmptyMasterPage)this.Master).ShowChangePassword();
                    }
                }
            }

           
        }

        /// <summary>
        /// A first request creates a fresh GUID and stores it in both ViewState and Session. Each
        /// postback compares the two copies and then rotates both to a new GUID. A repost of an
        /// older form carries an older ViewState token than the one in Session, so the comparison
        /// fails and IsPageRefresh becomes true.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.ViewState[ResourceStrings.StringTable.GetParameterName(930368)] = System.Guid.NewGuid().ToString();
                Session[ResourceStrings.StringTable.GetParameterName(930383)] = this.ViewState[ResourceStrings.StringTable.GetParameterName(930368)].ToString();
            }
            else
            {
                try
                {
                    // The comparison is skipped under the empty master page, so query-string
                    // sign-ins never flag a refresh here, though the token is still rotated.
                    if (!(this.Master is velsaVex.DIM.DIMEmptyMasterPage))
                    {
                        if (this.ViewState[ResourceStrings.StringTable.GetParameterName(930368)].ToString() != Session[ResourceStrings.StringTable.GetParameterName(930383)].ToString())
                        {
                            IsPageRefresh = true;
                        }

                    }
                    // The new token is written to Session first and then copied into ViewState.
                    // Both copies therefore match for the next postback from this rendered page.
                    Session[ResourceStrings.StringTable.GetParameterName(930383)] = Guid.NewGuid().ToString();
                    this.ViewState[ResourceStrings.StringTable.GetParameterName(930368)] = Session[ResourceStrings.StringTable.GetParameterName(930383)].ToString();

                }
                catch
                {
                    // Any exception in the check marks the request as a refresh, for example a
                    // session entry that is missing so that ToString is called on null. This
                    // blocks a save rather than risking a duplicate one.
                    IsPageRefresh = true;
                }
            }
        }

        public bool ValidateTextBoxes(bool CheckLogName)
        {

            return false;
        }

        public velsaVex.Models.Permesso GetPermessoFromPermessoSerializable(velsaVex.BLL.OfferteTestataBLL.PermessoSerializable PermessoSerializable)
        {
            return null;
        }

        public void AddPermessiFromList(velsaVex.Models.Ruolo ruolo)
        {
        }

        public void SetPermissions(velsaVex.Models.Ruolo ruolo)
        {
          
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
        }

        protected void Unnamed_CheckedChanged(object sender, EventArgs e)
        {
        }

        protected void PermissionsDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
        }

        /// <summary>
        /// Colors a data row light sky blue when its flag field holds boolean true. A null value, a
        /// non-bool value or false leaves the row unchanged.
        /// </summary>
        protected void GridLicenses_HtmlRowPrepared(object sender, DevExpress.Web.ASPxGridViewTableRowEventArgs e)
        {
            object TipoRowValue = e.GetValue(ResourceStrings.StringTable.GetParameterName(1181458));
            if(TipoRowValue != null)
            {
                if(TipoRowValue is bool)
                {
                    if((bool)TipoRowValue)
                    {
                        e.Row.BackColor = System.Drawing.Color.LightSkyBlue;
                    }
                }
            }
        }

        /// <summary>
        /// Converts the bound value to a string and matches it against three string-table values,
        /// returning the matching localized license-type label. Null input or a value matching none
        /// of the three returns null.
        /// </summary>
        public string GetTipoLicenza(object Licenza)
        {
            if(Licenza == null)
            {
                return null;
            }

            string LicenzaStr = Licenza.ToString();

            if(LicenzaStr == ResourceStrings.StringTable.GetParameterName(18293))
            {
                return Resources.velsaVexResource.PropertyLicense;
            }

            if (LicenzaStr == ResourceStrings.StringTable.GetParameterName(1180016))
            {
                return Resources.velsaVexResource.PropertyWMaintainance;
            }

            if (LicenzaStr == ResourceStrings.StringTable.GetParameterName(19342))
            {
                return Resources.velsaVexResource.Rent;
            }

            return null;
        }

        /// <summary>
        /// Works out the status label from the state value and, for the first state, from the
        /// expiry date. A hardware entry reads DataScadenza and any other entry reads
        /// ScadenzaTemporarySN. A null date means Active. A date before now (UTC) means Expired,
        /// and one less than 10 days ahead means Expiring. For example, 5 days ahead gives Expiring
        /// and 12 days ahead gives Active. The other three states map straight to fixed labels, and
        /// an unknown state returns null.
        /// </summary>
        public string GetStato(object Stato, object DataScadenza, object ScadenzaTemporarySN, object HardwareSerialNumber, object SoftwareSerialNumber)
        {
            if(Stato == null)
            {
                return null;
            }

            string StatoStr = Stato.ToString();

            if (StatoStr == ResourceStrings.StringTable.GetParameterName(1168229))
            {
                if(IsHardware(HardwareSerialNumber, SoftwareSerialNumber) == true)
                {
                    if(DataScadenza == null)
                    {
                        return Resources.velsaVexResource.LicenseActive;
                    }
                    else
                    {
                        DateTime Data = DateTime.MinValue;

                        try
                        {
                            // Parses with the date format of culture identifier 1040. A value that
                            // fails to convert is swallowed, leaving MinValue, and the entry is
                            // then reported as Active rather than as an error.
                            Data = Convert.ToDateTime(DataScadenza, System.Globalization.CultureInfo.GetCultureInfo(1040).DateTimeFormat);
                        }
                        catch { }

                        if (Data != DateTime.MinValue)
                        {
                            // The parsed date carries no time zone and is compared against
                            // DateTime.UtcNow, so the expiry cut-over follows UTC.
                            if (Data < DateTime.UtcNow)
                            {
                                return Resources.velsaVexResource.LicenseExpired;
                            }
                            else
                            {
                                TimeSpan Check = Data - DateTime.UtcNow;

                                if(Check.TotalDays < 10)
                                {
                                    return Resources.velsaVexResource.LicenseExpiring;
                                }
                                else
                                {
                                    return Resources.velsaVexResource.LicenseActive;
                                }
                            }
                        }
                        else
                        {
                            return Resources.velsaVexResource.LicenseActive;
                        }
                    }
                }
                else if (IsHardware(HardwareSerialNumber, SoftwareSerialNumber) == false)
                {
                    // A non-hardware entry uses the temporary serial expiry instead of
                    // DataScadenza, with the same null, parse-failure and 10-day rules as the
                    // hardware branch.
                    if (ScadenzaTemporarySN == null)
                    {
                        return Resources.velsaVexResource.LicenseActive;
                    }
                    else
                    {
                        DateTime Data = DateTime.MinValue;

                        try
                        {
                            Data = Convert.ToDateTime(ScadenzaTemporarySN, System.Globalization.CultureInfo.GetCultureInfo(1040).DateTimeFormat);
                        }
                        catch { }

                        if (Data != DateTime.MinValue)
                        {
                            if (Data < DateTime.UtcNow)
                            {
                                return Resources.velsaVexResource.LicenseExpired;
                            }
                            else
                            {
                                TimeSpan Check = Data - DateTime.UtcNow;

                                if (Check.TotalDays < 10)
                                {
                                    return Resources.velsaVexResource.LicenseExpiring;
                                }
                                else
                                {
                                    return Resources.velsaVexResource.LicenseActive;
                                }
                            }
                        }
                        else
                        {
                            return Resources.velsaVexResource.LicenseActive;
                        }
                    }
                }
            }

            
            if(StatoStr == ResourceStrings.StringTable.GetParameterName(1168242))
            {
                return Resources.velsaVexResource.LicenseBlocked;
            }

            if(StatoStr == ResourceStrings.StringTable.GetParameterName(1168259))
            {
                return Resources.velsaVexResource.LicenseGracePeriod;
            }

            if(StatoStr == ResourceStrings.StringTable.GetParameterName(1168282))
            {
                return Resources.velsaVexResource.LicenseExpired;
            }

            return null;
        }

        /// <summary>
        /// Returns the color that matches GetStato's label case by case: Green for Active, Orange
        /// for Expiring or the grace state, and Red for Expired or Blocked. Black is returned for a
        /// null or unknown state. Any change to the thresholds or branches in GetStato must be
        /// repeated here for the label and color to stay in step.
        /// </summary>
        public System.Drawing.Color GetColorState(object Stato, object DataScadenza, object ScadenzaTemporarySN, object HardwareSerialNumber, object SoftwareSerialNumber)
        {
            if(Stato == null)
            {
                return System.Drawing.Color.Black;
            }

            string StatoStr = Stato.ToString();

            if (StatoStr == ResourceStrings.StringTable.GetParameterName(1168229))
            {
                if (IsHardware(HardwareSerialNumber, SoftwareSerialNumber) == true)
                {
                    if (DataScadenza == null)
                    {
                        return System.Drawing.Color.Green;
                    }
                    else
                    {
                        DateTime Data = DateTime.MinValue;

                        try
                        {
                            Data = Convert.ToDateTime(DataScadenza, System.Globalization.CultureInfo.GetCultureInfo(1040).DateTimeFormat);
                        }
                        catch { }

                        if (Data != DateTime.MinValue)
                        {
                            if (Data < DateTime.UtcNow)
                            {
                                return System.Drawing.Color.Red;
                            }
                            else
                            {
                                TimeSpan Check = Data - DateTime.UtcNow;

                                if (Check.TotalDays < 10)
                                {
                                    return System.Drawing.Color.Orange;
                                }
                                else
                                {
                                    return System.Drawing.Color.Green;
                                }
                            }
                        }
                        else
                        {
                            return System.Drawing.Color.Green;
                        }
                    }
                }
                else if (IsHardware(HardwareSerialNumber, SoftwareSerialNumber) == false)
                {
                    if (ScadenzaTemporarySN == null)
                    {
                        return System.Drawing.Color.Green;
                    }
                    else
                    {
                        DateTime Data = DateTime.MinValue;

                        try
                        {
                            Data = Convert.ToDateTime(ScadenzaTemporarySN, System.Globalization.CultureInfo.GetCultureInfo(1040).DateTimeFormat);
                        }
                        catch { }

                        if (Data != DateTime.MinValue)
                        {
                            if (Data < DateTime.UtcNow)
                            {
                                return System.Drawing.Color.Red;
                            }
                            else
                            {
                                TimeSpan Check = Data - DateTime.UtcNow;

                                if (Check.TotalDays < 10)
                                {
                                    return System.Drawing.Color.Orange;
                                }
                                else
                                {
                                    return System.Drawing.Color.Green;
                                }
                            }
                        }
                        else
                        {
                            return System.Drawing.Color.Green;
                        }
                    }
                }
            }


            if (StatoStr == ResourceStrings.StringTable.GetParameterName(1168242))
            {
                return System.Drawing.Color.Red;
            }

            if (StatoStr == ResourceStrings.StringTable.GetParameterName(1168259))
            {
                return System.Drawing.Color.Orange;
            }

            if (StatoStr == ResourceStrings.StringTable.GetParameterName(1168282))
            {
                return System.Drawing.Color.Red;
            }

            return System.Drawing.Color.Black;
        }

        /// <summary>
        /// Parses the bound value's text as a TipoSoftware name or number. It then appends the name
        /// of every enum member whose bits are all set, each followed by a string-table separator.
        /// A parse failure returns an empty string, while a null input returns null.
        /// </summary>
        public string GetTipoApplicazione(object TipoApplicazione)
        {
            if(TipoApplicazione == null)
            {
                return null;
            }

            velsaVex.Enums.TipoSoftware? TipoSoftware = null;

            string TipoSoftwareString = "";

            try
            {
                TipoSoftware = (velsaVex.Enums.TipoSoftware)Enum.Parse(typeof(velsaVex.Enums.TipoSoftware), TipoApplicazione.ToString());
              
            }
            catch { }

            if (TipoSoftware != null)
            {
                foreach (velsaVex.Enums.TipoSoftware TipoSoftwareForEach in Enum.GetValues(typeof(velsaVex.Enums.TipoSoftware)))
                {
                    // This is a bitwise flag test: a member matches when all of its bits are set
                    // in the parsed value. A member with value zero, if the enum has one, passes
                    // this test for every input.
                    if ((TipoSoftware & TipoSoftwareForEach) == TipoSoftwareForEach)
                    {
                        TipoSoftwareString += TipoSoftwareForEach.ToString() + ResourceStrings.StringTable.GetParameterName(944013);
                    }
                }

            }

            return TipoSoftwareString;
        }

        /// <summary>
        /// Chooses what to show from IsGroup. Non-group rows list the localized software types
        /// contained in TipoApplicazione. Group rows show the localized license type from
        /// TipoLicenza2. A null IsGroup returns null, as does a row where both values are null.
        /// </summary>
        public string GetTipoApplicazioneOrTipoLicenza(object TipoApplicazione, object TipoLicenza2, object IsGroup)
        {
            if(IsGroup == null)
            {
                return null;
            }

            // Unboxing requires IsGroup to be a boxed bool. Any other type throws, because this
            // cast is outside a try block.
            bool IsGroupBool = (bool)IsGroup;

            if(TipoApplicazione == null && TipoLicenza2 == null)
            {
                return null;
            }

            if(IsGroupBool == false)
            {
                velsaVex.Enums.TipoSoftware? TipoSoftware = null;

                string TipoSoftwareString = "";

                try
                {
                    // The unboxing cast only works when the value is a boxed Int32. A null or
                    // differently typed value throws, which is caught, and the method then returns
                    // an empty string.
                    TipoSoftware = (velsaVex.Enums.TipoSoftware)((Int32)TipoApplicazione);

                }
                catch { }

                if (TipoSoftware != null)
                {
                    foreach (velsaVex.Enums.TipoSoftware TipoSoftwareForEach in Enum.GetValues(typeof(velsaVex.Enums.TipoSoftware)))
                    {
                        if ((TipoSoftware & TipoSoftwareForEach) == TipoSoftwareForEach)
                        {
                            string TipoSoftwareElement = "";

                            // Only Cad_App, Cad_OEM, Win, Revit and iQuoteCloud have labels. Any
                            // other matching member adds an empty element followed by the
                            // separator.
                            if(TipoSoftwareForEach == velsaVex.Enums.TipoSoftware.Cad_App)
                            {
                                TipoSoftwareElement = Resources.velsaVexResource.TipoSoftware_Cad_App;
                            }
                            else
                            {
                                if(TipoSoftwareForEach == velsaVex.Enums.TipoSoftware.Cad_OEM)
                                {
                                    TipoSoftwareElement = Resources.velsaVexResource.TipoSoftware_Cad_OEM;
                                }
                                else
                                {
                                    if (TipoSoftwareForEach == velsaVex.Enums.TipoSoftware.Win)
                                    {
                                        TipoSoftwareElement = Resources.velsaVexResource.TipoSoftware_Win;
                                    }
                                    else
                                    {
                                        if (TipoSoftwareForEach == velsaVex.Enums.TipoSoftware.Revit)
                                        {
                                            TipoSoftwareElement = Resources.velsaVexResource.Revit;
                                        }
                                        else
                                        {
                                            if (TipoSoftwareForEach == velsaVex.Enums.TipoSoftware.iQuoteCloud)
                                            {
                                                TipoSoftwareElement = Resources.velsaVexResource.iQuoteCloud;
                                            }
                                        }

                                    }
                                }
                            }

                            TipoSoftwareString += TipoSoftwareElement + ResourceStrings.StringTable.GetParameterName(929425);
                        }
                    }

                }

                // Trims the trailing separator by cutting two characters from the end. For
                // example, two matched types produce "A" + sep + "B" + sep, and the final
                // separator is removed.
                if (TipoSoftwareString.EndsWith(ResourceStrings.StringTable.GetParameterName(929425)))
                {
                    TipoSoftwareString = TipoSoftwareString.Remove(TipoSoftwareString.Length - 2);
                }

                return TipoSoftwareString;
            }
            else if(IsGroupBool == true)
            {
                velsaVex.Enums.TipoLicenza? TipoLicenza = null;

                try
                {
                    // A group row whose value is not one of the three handled license types skips
                    // every return below and falls through to the final return null.
                    TipoLicenza = (velsaVex.Enums.TipoLicenza)((Int32)TipoLicenza2);

                }
                catch { }

                if(TipoLicenza != null)
                {
                    if(TipoLicenza == velsaVex.Enums.TipoLicenza.Property)
                    {
                        return Resources.velsaVexResource.PropertyLicense;
                    }

                    if (TipoLicenza == velsaVex.Enums.TipoLicenza.Property_w_Maintainance)
                    {
                        return Resources.velsaVexResource.PropertyWMaintainance;
                    }

                    if (TipoLicenza == velsaVex.Enums.TipoLicenza.Rent)
                    {
                        return Resources.velsaVexResource.Rent;
                    }
                }
                else
                {
                    return null;
                }
              
             
            }

            
            return null;
        }

        /// <summary>
        /// The clicked LinkButton's CommandName holds the row's Id as a GUID string. The handler
        /// opens the popup, then re-runs the data source select and finds that row so its Id and
        /// note can be put into the hidden field and memo. A CommandName that is not a valid GUID
        /// makes the Guid constructor throw.
        /// </summary>
        protected void ButtonNotes_Click(object sender, EventArgs e)
        {
            if(sender is LinkButton)
            {
                LinkButton b = (LinkButton)sender;

                if (!string.IsNullOrEmpty(b.CommandName))
                {
                    // The popup is set to show before the lookup, so it opens even when no row
                    // with that Id is found; the fields then keep their previous values.
                    this.AddEditWindow.ShowOnPageLoad = true;

                    if(LicenseUserDataSource != null)
                    {
                        // The select result is cast directly to a List of LicenseGroupAndUser, so
                        // the data source must return exactly that type, or the cast throws.
                        velsaVex.BLL.OfferteTestataBLL.LicenseGroupAndUser l = ((IEnumerable<velsaVex.BLL.OfferteTestataBLL.LicenseGroupAndUser>)(List<velsaVex.BLL.OfferteTestataBLL.LicenseGroupAndUser>)LicenseUserDataSource.Select()).Where(c => c.Id == new Guid(b.CommandName)).FirstOrDefault();

                        if (l != null)
                        {
                            IdEditedObject.Value = l.Id.ToString();
                            MemoContent.Value = l.Note;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the edit state through ClearValues, which already hides the popup. The extra hide
        /// afterwards has the same effect.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
            
            this.AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Resets the hidden Id and the memo and hides the popup. It then rebinds the grid so a
        /// note saved just before appears in the list.
        /// </summary>
        public void ClearValues()
        {
            this.IdEditedObject.Value = null;

            this.MemoContent.Text = null;
            this.AddEditWindow.ShowOnPageLoad = false;

            GridLicenses.DataBind();

        }

        /// <summary>
        /// Saves the memo text as the note of the license-user record whose Id is in the hidden
        /// field. A refresh repost returns at once without touching anything. An empty Id, an Id
        /// that does not parse, or an Id with no matching record registers a client script showing
        /// the localized save error. Every path that reaches the record lookup ends by calling
        /// ClearValues.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            if(IsPageRefresh)
            {
                return;
            }

            velsaVex.Controllers.LicenseUserController c = new velsaVex.Controllers.LicenseUserController();

            velsaVex.Models.LicenseUser k=null;

            if (string.IsNullOrEmpty(this.IdEditedObject.Value))
            {
                // The final true argument makes ASP.NET wrap the built text in script tags. The
                // localized error string is used as the script key, so at most one block with that
                // key is registered per response.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                    ResourceStrings.StringTable.GetParameterName(918924)
                    + Resources.velsaVexResource.SaveError + ResourceStrings.StringTable.GetParameterName(918939), true);

                ClearValues();

                return;
            }

            Guid FirstChiave = Guid.Empty;

            try
            {
                // A malformed Id is swallowed and leaves Guid.Empty. The lookup is then skipped, k
                // stays null and the error branch below runs.
                FirstChiave = Guid.Parse(this.IdEditedObject.Value);
            }
            catch { }

            if (FirstChiave != Guid.Empty)
            {
                k = c.GetLicenseUserById(FirstChiave);
            }

            if (k != null)
            {
                k.Note = MemoContent.Text;
                // Only Note is changed on the loaded record, and the whole entity is passed back
                // to PutLicenseUser under its own Id.
                c.PutLicenseUser(k.Id, k);

            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error,
                    ResourceStrings.StringTable.GetParameterName(918924)
                    + Resources.velsaVexResource.SaveError + ResourceStrings.StringTable.GetParameterName(918939), true);

                ClearValues();
                return;
            }

            ClearValues();
        }

        /// <summary>
        /// Returns null for null input; otherwise it converts the value to text and replaces every
        /// occurrence of one string-table value with another.
        /// </summary>
        public string ReplaceNewLinesWithBr(object stringa)
        {
            if (stringa == null)
            {
                return null;
            }

            return stringa.ToString().Replace(ResourceStrings.StringTable.GetParameterName(943832), ResourceStrings.StringTable.GetParameterName(919322));
        }

        /// <summary>
        /// Picks the serial to display. A non-blank software serial wins. Otherwise the hardware
        /// serial is used, or a string-table placeholder when it is blank. For example: hardware
        /// "A1" with software "S9" gives "S9"; "A1" with "" gives "A1"; null with "  " gives an
        /// empty string. Both null gives null.
        /// </summary>
        public string SerialNumberToShow(object SerialNumberHardware, object SerialNumberSoftware)
        {
            if(SerialNumberHardware == null)
            {
                if(SerialNumberSoftware == null)
                {
                    return null;
                }
            }

            string H = "";

            if (SerialNumberHardware != null)
            {
                H = string.IsNullOrWhiteSpace(SerialNumberHardware.ToString()) == true ? ResourceStrings.StringTable.GetParameterName(943872) : SerialNumberHardware.ToString();
            }

            if (SerialNumberSoftware != null)
            {
                H = string.IsNullOrWhiteSpace(SerialNumberSoftware.ToString()) == true ? H : SerialNumberSoftware.ToString();
            }

            return H;
        }

        /// <summary>
        /// Returns Yes only when the hardware serial is present and the software serial is null;
        /// any other non-null pair gives No, and both null gives null. Unlike IsHardware, this
        /// checks only for null, so an empty software string still counts as present and yields No.
        /// </summary>
        public string IsChiaveHardware(object SerialNumberHardware, object SerialNumberSoftware)
        {
            if (SerialNumberHardware == null)
            {
                if (SerialNumberSoftware == null)
                {
                    return null;
                }
            }

            bool IsHardware = true;

            if (SerialNumberSoftware != null  || SerialNumberHardware == null)
            {
                IsHardware = false;
            }

            if(IsHardware)
            {
                return Resources.velsaVexResource.Yes;
            }

            return Resources.velsaVexResource.No;

        }

        /// <summary>
        /// Formats the expiry that matches the key kind reported by IsHardware: DataScadenza for
        /// hardware, ScadenzaTemporarySN otherwise. Null is returned when both dates are null or
        /// both serials are null. When the chosen date is null while the other is set, the result
        /// is an empty string. For example, hardware "A1", software null, DataScadenza null and a
        /// temporary date set give "".
        /// </summary>
        public string DateToShow(object DataScadenza, object ScadenzaTemporarySN, object HardwareSerialNumber, object SoftwareSerialNumber)
        {
            if(DataScadenza == null)
            {
                if(ScadenzaTemporarySN == null)
                {
                    return null;
                }
            }

            if (HardwareSerialNumber == null && SoftwareSerialNumber == null)
            {
                return null;
            }

            string Riga = "";

            bool? IsHardware = this.IsHardware(HardwareSerialNumber, SoftwareSerialNumber);

            if(IsHardware == null)
            {
                return null;
            }

            if (IsHardware == true)
            {
                if (DataScadenza != null)
                {
                    Riga = string.Format(ResourceStrings.StringTable.GetParameterName(929396), DataScadenza);
                }
                
            }

            if (IsHardware == false)
            {
                if (ScadenzaTemporarySN != null)
                {
                    Riga = string.Format(ResourceStrings.StringTable.GetParameterName(929396), ScadenzaTemporarySN);
                }
                    
            }

            return Riga;
        }

        /// <summary>
        /// Decides the key kind by trimming nothing and treating null or empty text as absent.
        /// Hardware only gives true. Software only gives false. Both present gives false, and both
        /// absent gives true. Because the second test overwrites the first, the result for the
        /// shown inputs is always true or false; GetStato, GetColorState and DateToShow rely on
        /// that split.
        /// </summary>
        public bool? IsHardware(object HardwareSerialNumber, object SoftwareSerialNumber)
        {
            bool? IsHardware = null;

            if(HardwareSerialNumber == null || (HardwareSerialNumber != null && string.IsNullOrEmpty(HardwareSerialNumber.ToString())))
            {
                IsHardware = false;
            }

            if (SoftwareSerialNumber == null || (SoftwareSerialNumber != null && string.IsNullOrEmpty(SoftwareSerialNumber.ToString())))
            {
                IsHardware = true;
            }

            if (SoftwareSerialNumber != null)
            {
                if (!string.IsNullOrEmpty(SoftwareSerialNumber.ToString()))
                {
                    if(HardwareSerialNumber != null)
                    {
                        if(!string.IsNullOrEmpty(HardwareSerialNumber.ToString()))
                        {
                            IsHardware = false;
                        }
                    }
                }
            }

            return IsHardware;
        }

        /// <summary>
        /// Adapts the grid to the signed-in user stored in Session during sign-in. A Customer
        /// cannot group and does not see one named column. A CustomerAdministrator can group, sees
        /// that column, and has the grid grouped by it on each load. Other user types, or a session
        /// without a LoginUser, leave the grid settings unchanged.
        /// </summary>
        protected void GridLicenses_Load(object sender, EventArgs e)
        {
            if(Session[ResourceStrings.StringTable.GetParameterName(930186)] is velsaVex.Models.LoginUser)
            {
                velsaVex.Models.LoginUser Utente = (velsaVex.Models.LoginUser)Session[ResourceStrings.StringTable.GetParameterName(930186)];

                if(Utente.Tipo == velsaVex.Enums.TipoUser.Customer)
                {
                    GridLicenses.SettingsBehavior.AllowGroup = false;

                    GridLicenses.Columns[ResourceStrings.StringTable.GetParameterName(1181473)].Visible = false;
                }
                else
                {
                    if(Utente.Tipo == velsaVex.Enums.TipoUser.CustomerAdministrator)
                    {
                        GridLicenses.SettingsBehavior.AllowGroup = true;

                        GridLicenses.Columns[ResourceStrings.StringTable.GetParameterName(1181473)].Visible = true;

                        int GroupIndex = GridLicenses.GroupBy(GridLicenses.Columns[ResourceStrings.StringTable.GetParameterName(1181473)]);
                    }
                }



            }
        }

        protected void LicenseUserDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            // Passes the current thread culture name, for example "en-US", to the data source's
            // select method under a string-table parameter name. The rows are therefore fetched
            // for the request's culture.
            e.InputParameters[ResourceStrings.StringTable.GetParameterName(938228)] = System.Threading.Thread.CurrentThread.CurrentCulture.Name;

        }
    }
}
