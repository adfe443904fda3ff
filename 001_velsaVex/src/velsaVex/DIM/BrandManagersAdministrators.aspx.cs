/*
 * Runs a page for managing brand manager administrator accounts: a user grid, a popup form for
 * creating or editing a user or adding a co-administrator to a brand, plus delete and
 * password-reset actions. Page_Load checks a GUID token kept in both ViewState and Session on each
 * postback, so a reposted older form is detected and ButtonOK_Click does nothing. ButtonOK_Click
 * treats an empty IdEditedObject as a create. For a create it takes the brand from CoAdminBrandId,
 * which ButtonCoAdmin_Click fills, or else from the parent-brand combo. It then inserts the login
 * user, links it to the brand and mails the generated password. ClearValues resets the hidden
 * fields and the form and rebinds the grid after each finished action.
 */
using ArticleImport;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.DIM
{
    public partial class BrandManagersAdministrators : velsaVex.Administration.BaseClass
    {
        /// <summary>
        /// Set by Page_Load before any click handler runs. It is true when the posted ViewState
        /// token differs from the token last stored in Session.
        /// </summary>
        public bool IsPageRefresh = false;
        
        protected void Page_Init(object sender, EventArgs e)
        {
            
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // SendChangePasswordMail's catch block sets this flag before the handler redirects.
            // The message is shown once on the next request, then the flag is cleared.
            if (Session["LicenseError"] != null)
            {
                LabelErroreInvioMail.Text = Resources.velsaVexResource.ErrorSendMail;
                Session["LicenseError"] = null;
            }
            if (!IsPostBack)
            {
                // On first load the same fresh token goes into ViewState and Session, so the first
                // genuine postback matches.
                ViewState["IsPageRefresh"] = Guid.NewGuid().ToString();
                Session["ViewState"] = ViewState["IsPageRefresh"].ToString();
            }
            else
            {
                try
                {
                    if (ViewState["IsPageRefresh"] != null)
                    {
                        if (Session["ViewState"] != null)
                        {
                            // Example: a form rendered with token A is posted, and Session is
                            // rotated to B. If the browser reposts that same form with A, A no
                            // longer equals B, so the post counts as a refresh.
                            if (ViewState["IsPageRefresh"].ToString() != Session["ViewState"].ToString())
                            {
                                IsPageRefresh = true;
                            }
                        }
                    }
                    // The token is rotated on every postback, so only the most recently rendered
                    // form carries the token that matches the next post.
                    Session["ViewState"] = Guid.NewGuid().ToString();
                    ViewState["IsPageRefresh"] = Session["ViewState"].ToString();
                }
                catch
                {
                    // Any failure while comparing tokens counts as a refresh, so ButtonOK_Click
                    // returns without inserting or updating.
                    IsPageRefresh = true;
                }
            }
            Page.Form.DefaultButton = ButtonOK.UniqueID;
        }

			/// <summary>
			/// Checks run in order and stop at the first failure, which shows an alert and returns
			/// false. The order is: login name of 2 to 15 characters, letters and digits only,
			/// email format, then the optional uniqueness lookups. The flags let an edit skip the
			/// lookups for unchanged fields, which would otherwise match the user's own record.
			/// </summary>
			public bool ValidateTextBoxes(bool CheckLogName, bool CheckEmail)
			{
				if (string.IsNullOrEmpty(TextBoxLogName.Text) || (TextBoxLogName.Text != null && TextBoxLogName.Text.Length < 2) || (TextBoxLogName.Text != null && TextBoxLogName.Text.Length > 15))
				{
					ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.UsernameLength + "');", true);
					return false;
				}
                if (!string.IsNullOrEmpty(TextBoxLogName.Text))
                {
					// char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII.
					if (!TextBoxLogName.Text.All(char.IsLetterOrDigit))
					{
						ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.LogNameLettersNumbers + "');", true);
						return false;
					}
				}
				if (string.IsNullOrEmpty(TextBoxEmail.Text) || !IsValidEmail(TextBoxEmail.Text))
				{
					ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.EmailNotValid	+ "');", true);
					return false;
				}
				if (CheckEmail==true)
				{
					// Email uniqueness is checked only among users of type
					// BrandManagerAdministrator. The login name check below is given no user type.
					LoginUser User = (new LoginController()).FindLoginUserByEmailAndType(TextBoxEmail.Text, Enums.TipoUser.BrandManagerAdministrator);
					if (User != null)
					{
						ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" +Resources.velsaVexResource.MailAssociatedToUser+ "');", true);
						return false;
					}

				}
				if (CheckLogName==true)
				{
					if((new LoginController()).LoginNameExists(TextBoxLogName.Text) == true)
					{
						ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" +Resources.velsaVexResource.LoginNameExists+ "');", true);
						return false;
					}
				}
				return true;
			}
		private bool IsValidEmail(string Email)
			{
			return Regex.IsMatch(Email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
			}
		protected void ButtonOK_Click(object sender, EventArgs e)
			{
			LabelErroreInvioMail.Text = "";
			// A resubmitted form is ignored, so a browser refresh cannot create the same user
			// twice.
			if (IsPageRefresh)
				{
					return;
				}
			LoginController LoginController = new LoginController();
			string EditedObjectId = IdEditedObject.Value;
			// ButtonNewUser_Click and ButtonCoAdmin_Click clear this field and PopupButton_Click
			// fills it, so the button that opened the popup decides between create and edit.
			bool IsNew = string.IsNullOrEmpty(EditedObjectId);
			LoginUser Loginuser;
			if (IsNew)
				{
				if (ValidateTextBoxes(true, true) == true)
					{
					Brand Brand = null;
					// CoAdminBrandId takes priority over the combo. When it is set, the new user
					// is attached to the brand of the administrator chosen in ButtonCoAdmin_Click.
					String CoAdminBrandValue = CoAdminBrandId.Value;
					if (!string.IsNullOrEmpty(CoAdminBrandValue))
					{
						Guid CoAdminBrand = Guid.Empty;
						try
						{
							String CoAdminBrandStringValue = CoAdminBrandId.Value;
							// If the value does not parse, CoAdminBrand stays Guid.Empty, no
							// lookup is made, and Brand stays null, which leads to the generic
							// error below.
							CoAdminBrand = new Guid(CoAdminBrandStringValue);
						}
						catch
						{
						}
						if (CoAdminBrand != Guid.Empty)
						{
							Brand = (new BrandController()).FindBrandById(CoAdminBrand);
						}
					}
					else if (ComboboxParentBrands.SelectedIndex == -1)
					{
						ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SelectBrand + "');", true);
						return;
					}
					else if (ComboboxParentBrands.SelectedItem != null)
					{
						Guid ParentBrand = Guid.Empty;
						try
						{
							// If the value does not parse, ParentBrand stays Guid.Empty and is
							// passed to FindBrandById as it is.
							ParentBrand = new Guid(ComboboxParentBrands.SelectedItem.Value.ToString());
						}
						catch
						{
						}

						Brand parent = (new BrandController()).FindBrandById(ParentBrand);
						if (parent != null)
						{
							// The combo's brand is used only when HasBrandManagement returns false
							// for it. Otherwise Brand stays null and the generic error path below
							// runs.
							bool IsCoAdmin = (new BrandManagementController().HasBrandManagement(ParentBrand));
							if (IsCoAdmin == false)
							{
								Brand = parent;
							}
						}
					}
					// Every route that finds no brand ends here. The form is cleared and the page
					// reloaded with a GET.
					if (Brand == null)
					{
						ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.Error + "');", true);
						ClearValues();
						Response.Redirect(Request.RawUrl);
						return;
					}
					Loginuser = new LoginUser();
					Loginuser.LogName = TextBoxLogName.Text;
					Loginuser.Nome = TextBoxName.Text;
					Loginuser.Cognome = TextBoxSurname.Text;
					Loginuser.Email = TextBoxEmail.Text;
					if (CheckBoxAbilitaUtente.Checked)
						{
						Loginuser.Status = Stato.Attivo;
						}
					else
						{
						Loginuser.Status = Stato.Cancellato;
						}
					Loginuser.CambioPassword = true;
					if (CheckBoxSendEmail.Checked)
						{
						Loginuser.SendEmail = true;
						}
					else
						{
						Loginuser.SendEmail = false;
						}
					// One random string serves as both password and token, and it is placed in the
					// mail body by SendChangePasswordMail.
					Loginuser.LogPwd = CustomerLogger.GenerateRandomString();
					Loginuser.Token = Loginuser.LogPwd;
					Loginuser.Tipo = Enums.TipoUser.BrandManagerAdministrator;
					Loginuser.DataCreazione = DateTime.UtcNow;
					IHttpActionResult LoginUserInsert = LoginController.PostLoginUser(Guid.Empty, Loginuser);
					
					// The result of PostLoginUser is not inspected. The code judges success only
					// by Loginuser.Id being non-empty after the call.
					if (Loginuser.Id != Guid.Empty)
						{
						BrandManagement BrandManagement = new BrandManagement();
						BrandManagement.RifManager_Id = Loginuser.Id;
						BrandManagement.RifBrand_Id = Brand.Id;
						IHttpActionResult BrandManagementInsert = (new BrandManagementController()).PostBrandManagement(Guid.Empty, BrandManagement);
						// Passing true ties sending to IQuoteContext.SendLicenseMails. When that
						// is false, this returns false and the failure branch runs, even though
						// the user and the brand link are already stored.
						bool Result = SendChangePasswordMail(Loginuser, true);
						if (Result == false)
							{
							ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SendMailError + "');", true);
                            Loginuser.CambioPassword = false;
                            ClearValues();
								Response.Redirect(Request.RawUrl);
							return;
							}
						
						// The email is JavaScript-encoded because it goes inside a single-quoted
						// alert string.
						var Text=Resources.velsaVexResource.TempMailSendTo + HttpUtility.JavaScriptStringEncode(Loginuser.Email);
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Text + "');", true);
						}
					ClearValues();
						Response.Redirect(Request.RawUrl);
					return;
					}
				}
			string AlfaNumericId = IdEditedObject.Value;
			if (!string.IsNullOrEmpty(AlfaNumericId))
				{
				// The record comes from the grid's data source list. GetEditedObject returns null
				// when the hidden Id is not a GUID.
				Loginuser = GetEditedObject(IdEditedObject.Value);
				bool NameToCheck = false;
				bool EmailToCheck = false;
				// A uniqueness lookup runs only for a field the user changed, so saving an
				// unchanged name or email passes.
				if (Loginuser.LogName != TextBoxLogName.Text)
					{
					NameToCheck = true;
					}
				if (Loginuser.Email != TextBoxEmail.Text)
					{
					EmailToCheck = true;
					}
				if (ValidateTextBoxes(NameToCheck, EmailToCheck) == true)
					{
					Loginuser.LogName = TextBoxLogName.Text;
					Loginuser.Nome = TextBoxName.Text;
					Loginuser.Cognome = TextBoxSurname.Text;
					Loginuser.Email = TextBoxEmail.Text;
					if (CheckBoxAbilitaUtente.Checked)
						{
						Loginuser.Status = Stato.Attivo;
						}
					else
						{
						Loginuser.Status = Stato.Cancellato;
						}
					if (CheckBoxSendEmail.Checked)
						{
						Loginuser.SendEmail = true;
						}
					else
						{
						Loginuser.SendEmail = false;
						}
					// Unlike a create, an update does not redirect. ClearValues closes the popup
					// and rebinds the grid.
					LoginController.PutLoginUser(Loginuser.Id, Loginuser);
					ClearValues();
					}
				}
			}
		public bool SendChangePasswordMail(LoginUser User, bool SendToHelpDesk)
			{
			try
			{
					// A help-desk send with license mails turned off sends nothing and reports
					// false.
					if (IQuoteContext.SendLicenseMails == false && SendToHelpDesk == true)
					{
						return false;
					}
					var Subject = string.Format(Resources.velsaVexResource.SubjectMailPwd, User.LogName);
					// The body is formatted with the login name, the generated password and the
					// base URL of the current request. The result of SendMail is returned as this
					// method's result.
					return CustomerLogger.SendMail(string.Format(Resources.velsaVexResource.EmailForNewPwdTextPwdPart1, User.LogName, User.LogPwd, CustomerLogger.GetBaseUrl(Request)), Subject, "", true, true, false, null, null);

			}
			catch
			{
				// Sets the flag that Page_Load reads after the caller's redirect, so the error
				// label survives the reload.
				Session["LicenseError"] = true;
				LabelErroreInvioMail.Text = Resources.velsaVexResource.ErrorSendMail;
				ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SendMailError + "');", true);
				return false;
			}

		}
		public LoginUser GetEditedObject(string Id)
			{
			Guid UserId = Guid.Empty;
			try
				{
				UserId = new Guid(Id);
				}
			catch
				{
				return null;
				}

			// Scans the data source's whole current list for the matching Id and returns null when
			// nothing matches.
			return (from git in LoginUsersDataSource.Select() as List<LoginUser>
					where git.Id == UserId 
					select git).FirstOrDefault();
			}
			protected void PopupButton_Click(object sender, EventArgs e)
			{
			LabelErroreInvioMail.Text = "";
			if (sender is LinkButton)
				{
				LinkButton LinkButton = (LinkButton)sender;
				if (!string.IsNullOrEmpty(LinkButton.CommandName))
					{
					// The popup opens before the lookup, so it still appears, unfilled, when no
					// user matches. The brand combo is hidden because an existing user's brand is
					// shown read-only in LabelMainBrand.
					AddEditWindow.ShowOnPageLoad = true;
						if (LoginUsersDataSource != null)
						{
                        LoginUser LoginUsers = (from git in LoginUsersDataSource.Select() as List<LoginUser>
												   where git.Id == new Guid(LinkButton.CommandName)
												   select git).FirstOrDefault();
							if (LoginUsers != null)
							{
							
							// Filling IdEditedObject sends the next OK click down the edit path.
							IdEditedObject.Value = LoginUsers.Id.ToString();
							TextBoxLogName.Text = LoginUsers.LogName;
							TextBoxName.Text = LoginUsers.Nome;
							TextBoxSurname.Text = LoginUsers.Cognome;
							TextBoxEmail.Text = LoginUsers.Email;
							CheckBoxAbilitaUtente.Value = LoginUsers.Status.GetValueOrDefault() == velsaVex.Models.Stato.Attivo;
								ComboboxParentBrands.Visible = false;

								LabelMainBrand.Visible = true;
								LabelMainBrand.Text = LoginUsers.BrandManagerReferencedBrand;
							CheckBoxSendEmail.Checked = LoginUsers.SendEmail;
							
							}
						}
					}
				}
			}
		protected void Cancel_Click(object sender, EventArgs e)
			{
			LabelErroreInvioMail.Text = "";
			ClearValues();
				AddEditWindow.ShowOnPageLoad = false;
			}
			protected void ButtonNewUser_Click(object sender, EventArgs e)
			{
			List<Brand> BrandResult = (List<Brand>)ParentBrandsDataSource.Select();
			// A new user needs at least one brand from ParentBrandsDataSource; otherwise the popup
			// is not opened.
			if (BrandResult == null || (BrandResult != null && BrandResult.Count == 0))
			{
				ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.NoAvailableBrands + "');", true);
				return;
			}
			LabelErroreInvioMail.Text = "";
			// Clearing both hidden fields selects the create path with the brand taken from the
			// combo.
			IdEditedObject.Value = null;
			CoAdminBrandId.Value = null;
			CheckBoxAbilitaUtente.Value = true;
				ComboboxParentBrands.Visible = true;
				LabelMainBrand.Visible = false;
				AddEditWindow.ShowOnPageLoad = true;
				CheckBoxSendEmail.Value = false;
			}
			protected void ButtonCoAdmin_Click(object sender, EventArgs e)
			{
			LabelErroreInvioMail.Text = "";
			// CommandName carries the Id of an existing administrator. The handler returns
			// silently when that Id is missing or not a GUID, or when no brand is found for it.
			LinkButton LinkButton = sender as LinkButton;
			if (LinkButton == null || string.IsNullOrEmpty(LinkButton.CommandName))
			{
				return;
			}
			Guid UserId = Guid.Empty;
			try
			{
				UserId = new Guid(LinkButton.CommandName);
			}
			catch
			{
				return;
			}
			Brand Brand = (new OfferteTestataBLL()).GetBrandForBrandManagerAdministrator(UserId);
			if (Brand == null)
			{
				return;
			}
			IdEditedObject.Value = null;
			// Storing the brand Id here makes ButtonOK_Click skip the combo and attach the new
			// user to this brand.
			CoAdminBrandId.Value = Brand.Id.ToString();
			CheckBoxAbilitaUtente.Value = true;
			ComboboxParentBrands.Visible = false;
			LabelMainBrand.Visible = true;
			// The brand Label is shown, or Descrizione when Label is empty.
			LabelMainBrand.Text = !string.IsNullOrEmpty(Brand.Label) ? Brand.Label : Brand.Descrizione;
			CheckBoxSendEmail.Value = false;
			AddEditWindow.ShowOnPageLoad = true;
		}
		
		/// <summary>
		/// Called after each completed create or update and by Cancel. It also closes the popup and
		/// rebinds GridUtenti so the grid shows current records.
		/// </summary>
		public void ClearValues(){
				
            IdEditedObject.Value = null;
            CoAdminBrandId.Value = null;
            TextBoxLogName.Text = "";
            TextBoxName.Text = "";
            TextBoxSurname.Text = "";
            TextBoxEmail.Text = "";
				CurrentIDLabel.Text = "";
				CheckBoxAbilitaUtente.Value = true;
            AddEditWindow.ShowOnPageLoad = false;
				CheckBoxSendEmail.Value = false;
				GridUtenti.DataBind();
        }

			protected void btnUserDelete_Click(object sender, EventArgs e)
			{
			LabelErroreInvioMail.Text = "";
			if (sender is Button)
				{
				Button Button = (Button)sender;
				if (!string.IsNullOrEmpty(Button.CommandName))
					{
					try
						{
						LoginController LoginController = new LoginController();
						// An Id that is not a GUID and a failure inside DeleteRecord both show the
						// DeleteError alert. Only a successful delete reloads the page.
						LoginController.DeleteRecord(new Guid(Button.CommandName));
						}
					catch (System.Exception)
						{
						ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.DeleteError + "');", true);
						return;
						}
					Response.Redirect(Request.RawUrl);
					}
				}
			}
		/// <summary>
		/// Attivo maps to Yes, Cancellato maps to No, and any other value, including an object that
		/// is not a Stato, gives an empty string.
		/// </summary>
		public string StatusToYesNoConverter(Object Stato)
			{
			if (Stato is Models.Stato)
				{
				Models.Stato? TempCoding = (Models.Stato?)Stato;
				if (TempCoding == Models.Stato.Attivo || TempCoding == null)
					{
					return Resources.velsaVexResource.Yes;
					}
				else if(TempCoding == Models.Stato.Cancellato)
					{
					return Resources.velsaVexResource.No;
					}
				}
			return "";
			}
			protected void btnResetPassword_Click(object sender, EventArgs e)
			{
			LabelErroreInvioMail.Text = "";
			if (sender is LinkButton)
				{
				LinkButton LinkButton = (LinkButton)sender;
				if (!string.IsNullOrEmpty(LinkButton.CommandName))
				{
					if (LoginUsersDataSource != null)
					{

                        LoginUser LoginUsers = (from git in LoginUsersDataSource.Select() as List<LoginUser>
										   where git.Id == new Guid(LinkButton.CommandName)
										   select git).FirstOrDefault();
						if (LoginUsers != null)
						{
							String LoginName = LoginUsers.LogName;
							if (LoginName != null)
							{
								// The request's base URL is passed to SendLoginLink together with
								// the login name.
								String Ennanche = CustomerLogger.GetBaseUrl(Request);
                                LoginController LoginController = new LoginController();

                                int Result = LoginController.SendLoginLink(LoginName, Ennanche, true);

								// SendLoginLink returns a status code. Only -404, -401 and 200 get
								// their own messages, and any other value shows the generic error
								// message.
								switch (Result)
								{
									case -404:
										ClientScript.RegisterStartupScript(this.GetType(), "change", "alert('" + Resources.velsaVexResource.UserNotFound + Resources.velsaVexResource.EmailAdded, true);
										break;
									case -401:
										ClientScript.RegisterStartupScript(this.GetType(), "change", "alert('" + Resources.velsaVexResource.EmailNotValid + Resources.velsaVexResource.EmailAdded, true);
										break;
									case 200:
										string Messaggio = Resources.velsaVexResource.TempMailSendTo +LoginName;
										ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Messaggio + "');", true);
										break;
									default:
										ClientScript.RegisterStartupScript(this.GetType(), "change", "alert('" + Resources.velsaVexResource.TerminatedWithError + Resources.velsaVexResource.EmailAdded, true);
										break;
								}
							}

						}
					}
				}
			}
		}
	}
}
