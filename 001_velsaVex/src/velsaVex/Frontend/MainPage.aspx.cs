/*
 * Shows a DevExpress grid of offers for the logged-in session user and derives cost, sales and
 * margin column visibility from that user's permissions. It also applies a saved grid layout
 * chosen from the session or from the user's preference. Expanding an offer row loads its costs,
 * rows, other versions, attachments, price lists and properties into session entries, and the
 * detail grids bind to those entries in their Init handlers. One IQuoteContext per session id is
 * kept in a static dictionary and shared by the controllers built in Page_Load. The culture picked
 * from a posted language button is stored in the session and reapplied on every request. The page
 * also saves, renames and deletes layouts, handles a forced password change and logs the user out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Configuration;
using System.Drawing.Drawing2D;
using System.Globalization;
using DevExpress.Web;
using DevExpress.Web.ASPxRichEdit;
using System.Threading;

using System.Web.UI.HtmlControls;
using DocumentFormat.OpenXml.Drawing.Diagrams;
using DocumentFormat.OpenXml.Wordprocessing;
using DevExpress.Web.ASPxTreeList;
using System.Text;
using velsaVex.Controllers;
using velsaVex.Models;
using velsaVex.Account;
using velsaVex.Enums;
using System.Data;
using EntityState = System.Data.Entity.EntityState;
using velsaVex.BLL;
using velsaVex.DAL;
using System.IO.Compression;
using DevExpress.Web.ASPxHtmlEditor;
using ArticleImport;

namespace velsaVex.Frontend {
	public partial class MainPage : Page {
		/// <summary>
		/// Per-request reference to the session's context; it stays null until the db getter first
		/// runs.
		/// </summary>
		private IQuoteContext _db;

		/// <summary>
		/// Looks up the context registered for the current session id in contextsBySession, or
		/// creates and registers a new one, so every request of one session works on the same
		/// IQuoteContext instance.
		/// </summary>
		private IQuoteContext db
		{
			get
			{
				if (_db == null)
				{
					// The lock serializes access to the shared dictionary, so two requests of the
					// same session cannot both reach Add for one key (Dictionary.Add throws on a
					// duplicate key).
					lock (contextsBySession) {
					var listOfSession = contextsBySession.Where(x => x.Key == this.Context.Session.SessionID);
					if(listOfSession != null)
					{
						if(listOfSession.Count() > 0)
                        {
							_db = listOfSession.First().Value;
						}else
                        {
							_db = new IQuoteContext();
							contextsBySession.Add(this.Context.Session.SessionID, _db);
						}						
					}else 
					{
						_db = new IQuoteContext();
						contextsBySession.Add(this.Context.Session.SessionID, _db);
					}
					}
				}
				return _db;
			}
		}

		/// <summary>
		/// These controllers are built over the session context in Page_Load; handlers that can run
		/// without them first re-create any that are null.
		/// </summary>
		public CostoAggiuntivoController additionalCostsController;
		public ListinoOffertaController priceListController;
		public AllegatoController attachmentController;
		public OffertaRigaController offerRowController;
		public ValoreLocalizzatoDescrizioneController localizedValueController;
		public LinguaController languageController;
		public InformazioneController informationController;
		public ProprietaIstanzaTestataOffertaController pitoc;
		public OffertaTestataController offerHeaderController;

		/// <summary>
		/// These flags are recomputed on each request in Page_Load from permissions and session
		/// overrides. They stay false when no user is logged in, so restricted columns are hidden.
		/// </summary>
		private Boolean CanViewCosti;
		private Boolean CanViewVendite;
		private Boolean CanViewMargini;
		private Boolean CanViewOpenClose;

		/// <summary>
		/// Used to format amounts and percentages, so the decimal separator is "." whatever the
		/// thread culture is.
		/// </summary>
		private CultureInfo ci = CultureInfo.CreateSpecificCulture("en-GB");
		/// <summary>
		/// Static, so one dictionary is shared by all requests and sessions in the application,
		/// keyed by session id.
		/// </summary>
		public static Dictionary<String, IQuoteContext> contextsBySession = new Dictionary<String, IQuoteContext>();

		/// <summary>
		/// Runs before Page_Load. It records the checkout-combo choice, shows the password window
		/// when the session requires one, then selects and loads a grid layout: first the layout id
		/// stored in the session, then the user's saved preference, then combo index 0.
		/// </summary>
		protected void Page_Init(object sender, EventArgs e) {
			// __LASTFOCUS holds a control name; the form value posted under that same name is read
			// as that control's value.
			string referrerDomain = Request["__LASTFOCUS"];

			if (referrerDomain != null) {
				if (referrerDomain.Equals("ComboboxShowCurrentCheckouts")) {
					string post = Request.Form[Request["__LASTFOCUS"]];
					// "true" or "1" sets the flag to true and "false" sets it to false; any other
					// value leaves the session flag as it was.
					if (post == "true" || post == "1") {
						Session["ShowCheckouts"] = true;
					} else if (post == "false") {
						Session["ShowCheckouts"] = false;
					}
				}
			}

			// Pressing Enter in the form now submits through the DoNothing control instead of
			// another button on the page.
			Form.DefaultButton = DoNothing.UniqueID;

			if (Session["userId"] != null) {
				// OpenReport marks that the password window must open. A user with CambioPassword
				// true is kept in Session["LoginUser"] for ButtonOK_Click and IsNewPasswordValid;
				// otherwise the flag is cleared so the window is not forced again.
				if (Session["OpenReport"] != null && (bool)Session["OpenReport"]) {
					AddEditWindow.ShowOnPageLoad = true;
					Guid userId = (Guid)Session["userId"];
					if (userId != Guid.Empty) {
						LoginController loginController = new LoginController();
						LoginUser user = loginController.FindLoginUserById(userId);
						if (user != null) {
							if (user.CambioPassword == true) {
								Session["LoginUser"] = user;
							} else {
								Session["OpenReport"] = null;
							}
						}
					}
				}
			}

			// Anonymous sessions stop here, because loading a layout needs a user id.
			if (Session == null || (Session != null && Session["userId"] == null)) {
				return;
			}

			// The combo index is taken from a layout's position in this list, so the combo and the
			// data source must list layouts in the same order.
			List<PreferenzeReport> layouts = (List<PreferenzeReport>)LayoutsDataSource.Select();
			// A layout chosen earlier in this session wins. If its id is no longer in the list,
			// the combo falls back to index 0 and no layout XML is loaded.
			if (Session["layoutId"] != null) {
				Guid layoutId = (Guid)Session["layoutId"];
				if (layouts != null) {
					if (layouts.Where(l => l.Id == layoutId).Any()) {
						int index = layouts.IndexOf(layouts.First(l => l.Id == layoutId));
						ComboboxLayouts.SelectedIndex = index;

						var layout = layouts.Where(l => l.Id == layoutId).FirstOrDefault();
						GridListaOfferte.LoadClientLayout(layout.XmlParse);
						return;
					}
					ComboboxLayouts.SelectedIndex = 0;
					return;
				}
			} else {
				// With no session choice, the first stored WebClientMainPageLayout preference of
				// the user is used; if there is none or its layout is gone, index 0 is selected.
				LoginUserPreferenzeReportController luprc = new LoginUserPreferenzeReportController();
				var preferences = luprc.QueryByUserAndType((Guid)Session["userId"], TipoReport.WebClientMainPageLayout);
				var userPreference = preferences.FirstOrDefault();
				if (layouts != null) {
					if (userPreference != null) {
						if (layouts.Where(l => l.Id == userPreference.PreferenzeReport.Id).Any()) {
							int index = layouts.IndexOf(layouts.First(l => l.Id == userPreference.PreferenzeReport.Id));
							ComboboxLayouts.SelectedIndex = index;

							var layout = layouts.Where(l => l.Id == userPreference.PreferenzeReport.Id).FirstOrDefault();
							GridListaOfferte.LoadClientLayout(layout.XmlParse);
							return;
						}
					}
					ComboboxLayouts.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Redirects anonymous requests to the login page under the "virtualpath" setting, computes
		/// the view flags, invalidates the offer-list cache on the first GET and builds the
		/// controllers over the session context.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e) {
			if (Session["userId"] == null) {
				// Only full requests are redirected; callbacks go on without a user.
				if (!this.Page.IsCallback) {
					Response.Redirect(String.Format(@"{0}DIM/Login.aspx", ConfigurationManager.AppSettings["virtualpath"]));
				}
			}
			if (Session["userId"] != null) {
				if (Session["userId"] is Guid) {
					PermessoUtenteController puc = new PermessoUtenteController();
					// Permissions of the user within the Guid kept under the fixed session key;
					// the cast throws if that entry is missing or not a Guid.
					var permessi = puc.GetUserWorkgroupPermessi((Guid)Session["userId"], (Guid)Session["ec633fc9-bce1-4574-87fd-75a2fdf520a5"]);
					if (permessi != null) {
						if (permessi.Count > 0) {
							// The SaveLayoutAsPublic permission shows LayoutTable, and the same
							// check below sets CanViewOpenClose.
							if (permessi.Where(p => p.Permesso != null ? p.Permesso.Codice == "SaveLayoutAsPublic" : false).Any()) {
								LayoutTable.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
							}
						}
					}
					CanViewOpenClose = permessi != null && permessi.Count > 0 && permessi.Where(p => p.Permesso != null ? p.Permesso.Codice == "SaveLayoutAsPublic" : false).Any();
					CanViewVendite = permessi != null && permessi.Count > 0 && permessi.Where(p => p.Permesso != null ? p.Permesso.Codice == "ViewSales" : false).Any();
					CanViewCosti = permessi != null && permessi.Count > 0 && permessi.Where(p => p.Permesso != null ? p.Permesso.Codice == "ViewCosts" : false).Any();
					// The HideSales and HideCosts session entries can only switch a flag off.
					// Example: with ViewSales granted and HideSales true, CanViewVendite becomes
					// false; with ViewSales missing, HideSales false changes nothing.
					if (Session["HideSales"] != null) {
						if (Session["HideSales"] is bool) {
							CanViewVendite = CanViewVendite && !(bool)Session["HideSales"];
						}
					}
					if (Session["HideCosts"] != null) {
						if (Session["HideCosts"] is bool) {
							CanViewCosti = CanViewCosti && !(bool)Session["HideCosts"];
						}
					}
					// Margins are shown only when both sales and costs are visible.
					CanViewMargini = CanViewVendite && CanViewCosti;
					// Must run after the flags are set, because it reads them to hide grid
					// columns.
					SetViewPermissions();
				}
			}
			if (!IsPostBack) {
				if (!Util.CheckAuth(Request, this.Context)) {
					return;
				}
				// A new timestamp under the data source's CacheKeyDependency drops
				// ObjectDataSource1's cached data, so the offer list is queried again.
				Cache[ObjectDataSource1.CacheKeyDependency] = DateTime.Now;
			}
			// Reading db runs the lazy getter, which guarantees _db is set before it is passed to
			// the controllers below.
			IQuoteContext context = db;
			additionalCostsController = new CostoAggiuntivoController(_db);
			priceListController = new ListinoOffertaController(_db);
			attachmentController = new AllegatoController(_db);
			offerRowController = new OffertaRigaController(_db);
			localizedValueController = new ValoreLocalizzatoDescrizioneController(_db);
			languageController = new LinguaController(_db);
			UserNameLabel.Text = GetUserName();
		}

		/// <summary>
		/// Runs before controls are built. A click on a language button posted under "ctl00$EN"
		/// sets and saves a culture; then any culture stored in the session is applied to the
		/// thread.
		/// </summary>
		protected override void InitializeCulture(){
			string referrerDomain = Request["__LASTFOCUS"];

			if (referrerDomain != null) {
				if (referrerDomain.Equals("ctl00$EN")) {
					// The language comes from the form value posted under the focused control's
					// name; unknown values leave the culture unchanged.
					string post = Request.Form[Request["__LASTFOCUS"]] ?? "";
					if (post.Equals("ctl00$EN")) {
						SetCulture("en-GB", "en-GB");
					}else if (post.Equals("ctl00$IT")) {
						SetCulture("it-IT", "it-IT");
					}else if (post.Equals("ctl00$FR")) {
						SetCulture("fr-FR", "fr-FR");
					}else if (post.Equals("ctl00$DE")) {
						SetCulture("de-DE", "de-DE");
					}else if (post.Equals("ctl00$ES")) {
						SetCulture("es-ES", "es-ES");
					}else if (post.Equals("ctl00$PT")) {
						SetCulture("pt-PT", "pt-PT");
					}
				}
			}
			// Reapplying the stored pair on every request keeps the chosen language across
			// postbacks and redirects.
			if (Session["ci"] != null && Session["ni"] != null)
			{
				Thread.CurrentThread.CurrentUICulture = (CultureInfo)Session["ci"];
				Thread.CurrentThread.CurrentCulture = (CultureInfo)Session["ni"];
			}
		}

		/// <summary>
		/// Sets the UI culture and the formatting culture, and stores them under "ci" and "ni",
		/// which InitializeCulture and ComboboxLingua_Load read back.
		/// </summary>
		protected void SetCulture(string name, string locale)
		{
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
			Thread.CurrentThread.CurrentCulture = new CultureInfo(locale);
			Session["ci"] = Thread.CurrentThread.CurrentUICulture;
			Session["ni"] = Thread.CurrentThread.CurrentCulture;
		}

		/// <summary>
		/// Sets each flag image to virtualpath + "libimages/flags_agg/&lt;item value&gt;.png". It
		/// then selects the item for the active culture by fixed index: 0 it-IT, 1 en-GB, 2 pt-PT,
		/// 3 de-DE, 4 es-ES, 5 fr-FR. These indexes must match the item order in the combo, and any
		/// other culture leaves the selection as it was.
		/// </summary>
		protected void ComboboxLingua_Load(object sender, EventArgs e) {
			foreach (ListEditItem item in ComboboxLingua.Items) {
				item.ImageUrl = ConfigurationManager.AppSettings["virtualpath"] + "libimages/flags_agg/" + item.Value + ".png";

			}
			// The culture stored in the session takes precedence over the thread's current
			// culture.
			if (Session["ni"] != null) {
				if (((CultureInfo)Session["ni"]).Name == "it-IT") {
					ComboboxLingua.SelectedIndex = 0;
				}
				if (((CultureInfo)Session["ni"]).Name == "en-GB") {
					ComboboxLingua.SelectedIndex = 1;
				}
				if (((CultureInfo)Session["ni"]).Name == "pt-PT") {
					ComboboxLingua.SelectedIndex = 2;
				}
				if (((CultureInfo)Session["ni"]).Name == "de-DE") {
					ComboboxLingua.SelectedIndex = 3;
				}
				if (((CultureInfo)Session["ni"]).Name == "es-ES") {
					ComboboxLingua.SelectedIndex = 4;
				}
				if (((CultureInfo)Session["ni"]).Name == "fr-FR") {
					ComboboxLingua.SelectedIndex = 5;
				}
			}else {
				if (Thread.CurrentThread.CurrentCulture.Name == "it-IT") {
					ComboboxLingua.SelectedIndex = 0;
				}
				if (Thread.CurrentThread.CurrentCulture.Name == "en-GB") {
					ComboboxLingua.SelectedIndex = 1;
				}
				if (Thread.CurrentThread.CurrentCulture.Name == "pt-PT") {
					ComboboxLingua.SelectedIndex = 2;
				}
				if (Thread.CurrentThread.CurrentCulture.Name == "de-DE") {
					ComboboxLingua.SelectedIndex = 3;
				}
				if (Thread.CurrentThread.CurrentCulture.Name == "es-ES") {
					ComboboxLingua.SelectedIndex = 4;
				}
				if (Thread.CurrentThread.CurrentCulture.Name == "fr-FR") {
					ComboboxLingua.SelectedIndex = 5;
				}
			}
		}

		/// <summary>
		/// Refreshes the list by replacing the cache dependency, then redirects to the same URL so
		/// the page is rebuilt from a clean GET.
		/// </summary>
		protected void RefreshOffers_Click(object sender, System.EventArgs e) {
			var old = Cache.Remove(ObjectDataSource1.CacheKeyDependency);
			Cache[ObjectDataSource1.CacheKeyDependency] = DateTime.Now;

			Response.Redirect(
				 HttpContext.Current.Request.Url.AbsoluteUri);
		}

		/// <summary>
		/// Clears the page's known session entries, abandons the session and sends the user to the
		/// login page.
		/// </summary>
		protected void ButtonLogout_Click(Object sender, EventArgs e) {
			Session["lang"] = null;
			Session["lingueUtente"] = null;
			Session["valuta"] = null;
			Session["decimali"] = null;
			Session["lingueUtente"] = null;
			Session["costi"] = null;
			Session["ofrRighe"] = null;
			Session["ofrVersions"] = null;
			Session["ofrAllegati"] = null;
			Session["ofrListini"] = null;
			Session["ofrLPropIstanceInTitle"] = null;
			Session["ofr_id"] = null;
			Session["OPOpenned"] = null;
			Session["ci"] = null;
			Session["ni"] = null;
			Session["IQ_Lingua_Codice"] = null;
			Session["listini"] = null;
			Session["lingueUtente"] = null;
			Session["attachments"] = null;
			Session["allegati"] = null;
			Session["ofrCosti"] = null;
			Session["filtroTrovaListini"] = null;
			Session["allegati"] = null;
			Session["ofr_propList"] = null;
			Session["ofr_propFormConf"] = null;
			Session["ofrValidity"] = null;
			Session["openingtext"] = null;
			Session["userId"] = null;
			Session["username"] = null;
			Session["orderBy"] = null;
			Session["Email"] = null;
			Session["ec633fc9-bce1-4574-87fd-75a2fdf520a5"] = null;
			Session["Website"] = null;
			Session["OpenReport"] = null;
			Session["layoutId"] = null;

			this.Context.Session.Abandon();
			Session.RemoveAll();
			Session.Abandon();
			Response.Redirect(String.Format(@"{0}DIM/Login.aspx", ConfigurationManager.AppSettings["virtualpath"]));
		}

		/// <summary>
		/// Completes the forced password change. It acts only while the window is shown and
		/// OpenReport is set: it validates the entries, enforces the strong-password rule when
		/// enabled, saves the user and reloads the page. In every other case it just reloads the
		/// current URL.
		/// </summary>
		protected void ButtonOK_Click(object sender, EventArgs e) {
			if (AddEditWindow.ShowOnPageLoad) {
				if (Session["userId"] != null && Session["OpenReport"] != null) {
					if (IsNewPasswordValid()) {

						LoginUser newUser;
						if (Session["LoginUser"] != null) {
							if (Session["LoginUser"] is LoginUser) {
								newUser = (LoginUser)Session["LoginUser"];
							} else
								return;
						} else
							return;
						// A short-lived context, disposed by the using block, that is read only
						// for its SetStrongPassword setting.
						using (IQuoteContext db = new IQuoteContext(false, 300, Session["Username"]?.ToString() ?? IQuoteContext.TENANTIQUOTENAME)) {
							if (db.SetStrongPassword) {
								// When the strong-password rule is on, only a VeryStrong score
								// from CustomerLogger is accepted.
								if (CustomerLogger.GetPasswordScore(NewPasswordTextBox.Text) != PasswordScore.VeryStrong) {
									ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.StrongPasswordPolicies + "');", true);
									return;
								}
							}
						}

						// Clearing CambioPassword stops Page_Init from forcing the password window
						// again for this user.
						newUser.CambioPassword = false;
						newUser.LogPwd = NewPasswordTextBox.Text;

						LoginController lc = new LoginController();

						// On a failed save an alert is shown and the method returns before
						// OpenReport is cleared, so the window stays open.
						try {
							lc.PutLoginUser(newUser.Id, newUser);
						} catch {
							ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
							return;
						}

						Session["OpenReport"] = null;
						AddEditWindow.ShowOnPageLoad = false;
						Form.DefaultButton = null;
						Response.Redirect(Request.RawUrl);
					}
					return;
				}
			}
			Response.Redirect(Request.RawUrl);
		}

		/// <summary>
		/// Each failed check registers an alert script and returns false. The current password must
		/// be filled in, both new entries must be at least 6 characters and equal, and the current
		/// password typed must equal LogPwd of the user in Session["LoginUser"]. Example: "abc12"
		/// fails the length check before the comparison is made.
		/// </summary>
		public Boolean IsNewPasswordValid() {
			LoginUser newUser;
			if (Session["LoginUser"] != null) {
				if (Session["LoginUser"] is LoginUser) {
					newUser = (LoginUser)Session["LoginUser"];
				} else
					return false;
			} else
				return false;

			if (string.IsNullOrEmpty(OldPasswordTextBox.Text)) {
				ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.InsertCurrentPassword + "');", true);
				return false;
			}
			if (string.IsNullOrEmpty(NewPasswordTextBox.Text) || (NewPasswordTextBox.Text != null && NewPasswordTextBox.Text.Length < 6) || string.IsNullOrEmpty(RepeatedNewPasswordTextBox.Text) || (RepeatedNewPasswordTextBox.Text != null && RepeatedNewPasswordTextBox.Text.Length < 6)) {
				ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.PasswordLength + "');", true);
				return false;
			}
			if (NewPasswordTextBox.Text.Equals(RepeatedNewPasswordTextBox.Text) && newUser.LogPwd == OldPasswordTextBox.Text)
				return true;
			
			ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.NewPasswordNotEquals + "');", true);
			return false;
		}

		/// <summary>
		/// Returns the Descrizione of a Country and null for anything else.
		/// </summary>
		public String GetCountryName(object Country) {
			if (Country != null)
				if (Country is Country)
					return ((Country)Country).Descrizione;
			return null;
		}

		/// <summary>
		/// Applies a built-in layout listing a fixed set of fields. Permissions are reapplied
		/// afterwards because a loaded layout sets column visibility.
		/// </summary>
		protected void LoadLayoutButton_Click(object sender, System.EventArgs e) {
			string xmlLayout = @" <?xml version=""1.0"" encoding=""utf-8""?>
				<expression custom=""0"">
				<column layout-mode=""fixed"">
				<field name=""guid"" />
				<field name=""folderCode"" />
				<field name=""operator"" />
				<field name=""customerReference"" />
				<field name=""reference"" />
				<field name=""description"" />
				<field name=""creationDate"" />
				<field name=""validUntil"" />
				<field name=""ofrStatus"" />
				<field name=""customerCompanyName"" />
				<field name=""customerName"" />
				<field name=""customerSurname"" />
				<field name=""customerCity"" />
				<field name=""customerAddress"" />
				<field name=""customerState"" />
				<field name=""customerEmail"" />
				<field name=""customerZIPCode"" />
				<field name=""customerType"" />
				<field name=""ethimDirectCustomer"" />
				<field name=""ethimOem"" />
				<field name=""salesperson"" />
				<field name=""commercialClass"" />
				<field name=""client"" />
				<field name=""rsp"" />
				<field name=""supervisor"" />
			</column>
			</expression>";
			GridListaOfferte.LoadClientLayout(xmlLayout);
			SetViewPermissions();
		}

		/// <summary>
		/// For the entry with an empty id, it stores that id and redirects so Page_Init rebuilds
		/// the grid. A real layout is loaded at once and its id is remembered in the session.
		/// </summary>
		protected void ComoboxLayouts_SelectedIndexChanged(object sender, System.EventArgs e) {
			PreferenzeReport selectedLayout = GetSelectedLayout();
			if (selectedLayout != null) {
				if (selectedLayout.Id == Guid.Empty) {
					Session["layoutId"] = selectedLayout.Id;
					Response.Redirect(Request.Url.AbsoluteUri);
				} else {
					GridListaOfferte.LoadClientLayout(selectedLayout.XmlParse);
					Session["layoutId"] = selectedLayout.Id;
				}
			}
			SetViewPermissions();
		}

		/// <summary>
		/// Opens the naming window with a blank name. The "public" checkbox is enabled only for
		/// users with SaveLayoutAsPublic and always starts unchecked.
		/// </summary>
		protected void SaveAsNewLayout_Click(object sender, System.EventArgs e) {
			LayoutNameWindow.ShowOnPageLoad = true;
			TextBoxLayoutName.Text = "";
			if (Session["userId"] != null) {
				if (Session["userId"] is Guid) {
					PermessoUtenteController user = new PermessoUtenteController();
					var parameters = user.GetUserWorkgroupPermessi((Guid)Session["userId"], (Guid)Session["ec633fc9-bce1-4574-87fd-75a2fdf520a5"]);
					if (parameters != null && parameters.Count > 0 && parameters.Where(l => l.Permesso is Permesso ? l.Permesso.Codice == "SaveLayoutAsPublic" : false).Any()) {
						CheckBoxPubblico.Enabled = true;
					} else {
						CheckBoxPubblico.Enabled = false;
					}
				}
			}
			CheckBoxPubblico.Checked = false;
		}

		/// <summary>
		/// Only saved layouts (non-empty id) are deleted. ReloadAndSelectLayout(Guid.Empty) then
		/// selects index 0 and redirects.
		/// </summary>
		protected void DeleteLayout_Click(object sender, System.EventArgs e) {
			PreferenzeReport dl = new PreferenzeReport();

			dl = GetSelectedLayout();
			if (dl != null) {
				if (dl.Id != Guid.Empty) {
					PreferenzeReportController prc = new PreferenzeReportController();
					var risp2 = prc.DeleteRecord(dl.Id);

					ReloadAndSelectLayout(Guid.Empty);
				}
			}
		}

		/// <summary>
		/// Overwrites the XML of the selected saved layout with the grid's current client layout
		/// and reselects it. When the selection has an empty id, it opens the save-as-new window
		/// instead.
		/// </summary>
		protected void SaveLayoutButton_Click(object sender, System.EventArgs e) {
			PreferenzeReport dl = new PreferenzeReport();

			dl = GetSelectedLayout();
			if (dl != null) {
				if (dl.Id != Guid.Empty) {
					dl.XmlParse = GridListaOfferte.SaveClientLayout();
					PreferenzeReportController prc = new PreferenzeReportController();
					var risp2 = prc.PutPreferenzeReport(dl.Id, dl);
					ReloadAndSelectLayout(dl.Id);
					return;
				}
			}
			if (dl.Id == Guid.Empty) {
				SaveAsNewLayout_Click(sender, e);
			}
		}

		/// <summary>
		/// Parses the combo value as a Guid, where an unparseable value becomes Guid.Empty, and
		/// finds that id in a fresh read of the data source. Returns null when nothing is selected,
		/// no layouts exist or no layout matches.
		/// </summary>
		public PreferenzeReport GetSelectedLayout() {
			if (ComboboxLayouts.SelectedItem != null) {
				if (ComboboxLayouts.SelectedItem.Value != null) {
					Guid selectedId = Guid.Empty;
					try {
						selectedId = new Guid(ComboboxLayouts.SelectedItem.Value.ToString());
					} catch { }
					List<PreferenzeReport> layouts = LayoutsDataSource.Select().Cast<object>().Select(x => (PreferenzeReport)x).ToList();
					if (layouts != null) {
						if (layouts.Count > 0) {
							return layouts.Where(l => l.Id == selectedId).FirstOrDefault();
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Stores the id in the session. An empty id selects index 0 and redirects; a found id
		/// selects its position, loads its XML and reapplies permissions; an unknown id selects
		/// index 0 and redirects.
		/// </summary>
		public void ReloadAndSelectLayout(Guid LayoutToSelect, Boolean SetComboboxIndexOnRefresh = false) {
			List<PreferenzeReport> layouts = LayoutsDataSource.Select().Cast<object>().Select(x => (PreferenzeReport)x).ToList();

			Session["layoutId"] = LayoutToSelect;

			if (layouts != null)
				if (layouts.Count > 0) {
					if (LayoutToSelect == Guid.Empty) {
						ComboboxLayouts.SelectedIndex = 0;
						// Response.Redirect ends the response here, so the lookup below is not
						// reached for an empty id.
						Response.Redirect(Request.Url.AbsoluteUri);
					}
					if (layouts.Where(l => l.Id == LayoutToSelect).Any()) {
						int index = layouts.IndexOf(layouts.First(l => l.Id == LayoutToSelect));
						ComboboxLayouts.SelectedIndex = index;

						var hu = layouts.Where(l => l.Id == LayoutToSelect).FirstOrDefault();
						GridListaOfferte.LoadClientLayout(hu.XmlParse);
						SetViewPermissions();
						return;
					} else {
						ComboboxLayouts.SelectedIndex = 0;
						Response.Redirect(Request.Url.AbsoluteUri);
					}
				}
		}

		/// <summary>
		/// Creates a layout from the current grid state. A user id is taken only when the fixed
		/// session key also holds a Guid; otherwise the page reloads. The name must not be empty
		/// and must pass VerificaNamingLayout for this user. A checked "public" box saves the
		/// layout with no owner.
		/// </summary>
		protected void OkLayoutName_Click(object sender, System.EventArgs e) {
			Guid currUser = Guid.Empty;
			if (Session["userId"] is Guid) {
				if (Session["ec633fc9-bce1-4574-87fd-75a2fdf520a5"] is Guid) {
					currUser = (Guid)Session["userId"];
				}
			}
			if (currUser == Guid.Empty) {
				Response.Redirect(Request.Url.AbsoluteUri);
			}
			if (string.IsNullOrEmpty(TextBoxLayoutName.Text)) {
				ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.InsertLayoutName + "');", true);
				return;
			}
			PreferenzeReportController pc = new PreferenzeReportController();
			bool NamingOk = pc.VerificaNamingLayout(TextBoxLayoutName.Text, currUser, Guid.Empty, TipoReport.WebClientMainPageLayout);
			if (NamingOk) {
				LoginController lc = new LoginController();
				LoginUser lu = lc.FindLoginUserById(currUser);
				if (lu == null) {
					Response.Redirect(Request.Url.AbsoluteUri);
				}
				PreferenzeReport pr = new PreferenzeReport();
				pr.Codice = TextBoxLayoutName.Text;
				pr.XmlParse = GridListaOfferte.SaveClientLayout();
				pr.TipoReport = TipoReport.WebClientMainPageLayout;
				if (CheckBoxPubblico.Checked) {
					pr.LoginUser = null;
				} else {
					pr.LoginUser = lu;
				}
				pc.PostPreferenzeReport(Guid.Empty, pr);
				// An id still equal to Guid.Empty after posting is treated as a failed save.
				if(pr.Id == Guid.Empty) 
				{
					ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "');", true);
				}else 
				{
					// The combo item is added before ReloadAndSelectLayout, which selects by
					// position in the re-read data source list.
					ComboboxLayouts.Items.Add(new ListEditItem(pr.Codice, pr.Id));
					ReloadAndSelectLayout(pr.Id,true);
				}
				LayoutNameWindow.ShowOnPageLoad = false;
			} else {
				ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.NotValidLayoutName + "');", true);
				return;
			}
		}

		protected void CancelLayoutName_Click(object sender, System.EventArgs e) {
			LayoutNameWindow.ShowOnPageLoad = false;
		}

		protected void ComboboxLayouts_DataBound(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// Loads the descriptions for ProprietaId when none are passed, then picks one in order. It
		/// tries the session language, then the first non-empty match in the user's language list,
		/// then the first description. Example: no text in the session language and user languages
		/// [EN, DE] with EN empty and DE "Height" returns "Height". Without a session language it
		/// returns "".
		/// </summary>
		public string GetPropDescInLingua(object listDescrizioni, object ProprietaId)
		{
			if(listDescrizioni == null)
			{
				if(ProprietaId != null)
				{
					listDescrizioni = new ProprietaDescrizioneController(db).GetByProprietaWithLingua((Guid)ProprietaId);
				}
			}
			if (listDescrizioni != null && listDescrizioni is List<ProprietaDescrizione>)
			{
				ProprietaDescrizione descr = null;
				List<ProprietaDescrizione> listaDesc = (List<ProprietaDescrizione>)listDescrizioni;
				if (Session["lang"] != null)
				{
					descr = listaDesc.Where(cc => cc.Lingua != null ? cc.Lingua.Id == (Guid)Session["lang"] : false).FirstOrDefault();
					if (descr != null)
					{
						if (!string.IsNullOrEmpty(descr.Descrizione))
						{
							return descr.Descrizione;
						}
					}

					if (Session["lingueUtente"] != null)
					{
						foreach (Lingua item in (List<Lingua>)Session["lingueUtente"])
						{
							descr = listaDesc.Where(cc => cc.Lingua != null ? cc.Lingua.Id == item.Id : false).FirstOrDefault();
							if (descr != null)
							{
								if (!string.IsNullOrEmpty(descr.Descrizione))
								{
									return descr.Descrizione;
								}
							}
						}
					}

					if(listaDesc != null)
                    {
						if(listaDesc.Count > 0)
						{
							// This last fallback may return an empty or null description.
							return listaDesc.FirstOrDefault().Descrizione;
						}
                    }
				}
			}
			return "";
		}

		/// <summary>
		/// Formats a property value by its ValueTypes: double and int through ToString in the
		/// current culture, dates as dd/MM/yyyy, and strings through their localized descriptions.
		/// A null or mismatched value returns "".
		/// </summary>
		public string GetValoreProprieta(object Type, object DoubleValue, object DateValue, object StrValue, object IntValue) {
			if (Type != null) {
				if (Type is ValueTypes)
					switch ((ValueTypes)Type) {
						case ValueTypes.TypeDouble:
							if (DoubleValue != null && DoubleValue is double?) {
								return ((double?)DoubleValue).ToString();
							}
							return "";
						case ValueTypes.TypeDate:
							if (DateValue != null && DateValue is DateTime?) {
								DateTime date = (DateTime)DateValue;
								return date.ToString("dd/MM/yyyy");
							}
							return "";
						case ValueTypes.TypeInt:
							if (IntValue != null && IntValue is int?) {
								return ((int?)IntValue).ToString();
							}
							return "";
						case ValueTypes.TypeString:
							if (StrValue != null && StrValue is ValoreLocalizzato) {
								ValoreLocalizzato str = (ValoreLocalizzato)StrValue;
								ValoreLocalizzatoDescrizione valoreDescr = null;

								// When no descriptions are loaded, only the session-language one
								// is fetched and stored on the object, so later calls reuse it.
								if(str.Descrizioni == null || (str.Descrizioni != null && str.Descrizioni.Count == 0))
                                {
									if(Session["lang"] != null)
                                    {
										str.Descrizioni = new List<ValoreLocalizzatoDescrizione>() { new ValoreLocalizzatoDescrizioneController(db).FindDescrizione(str.Id, (Guid)Session["lang"], false) };
                                    }
                                }
								if(str.Descrizioni != null)
								{
									if (Session["lang"] != null)
									{
										valoreDescr = str.Descrizioni.Where(cc => cc != null && cc.Lingua != null ? cc.Lingua.Id == (Guid)Session["lang"] : false).FirstOrDefault();
										if (valoreDescr != null)
										{
											return valoreDescr.Descrizione;
										}
									}
								}
								// Used when there is no session language or no description matches
								// it.
								return str.DescrizioneBase;
							}
							return "";
					}
			}
			return "";
		}

		/// <summary>
		/// Formats a double as en-GB text with the decimals from VisibilitaDecimaliConverter,
		/// followed by "%". Example: 12.345 with decimali (byte)1 gives "12.3%". Other types use
		/// ToString.
		/// </summary>
		public String AggiungiPercentuali(Object numero, Object VisibilitaDecimali) {
			if (numero == null)
				return "";
			if (numero is double) {
				return String.Format(@"{0}%", ((double)numero).ToString(VisibilitaDecimaliConverter(VisibilitaDecimali), ci));
			}
			return numero.ToString();
		}

		public String GetUserName() {
			if (Session["userId"] != null && Session["username"] != null) {
				return Session["username"].ToString();
			}
			return "";
		}

		/// <summary>
		/// Returns "" for null or 0. Otherwise it divides by 1024 and rounds with Math.Round, which
		/// rounds halves to even: 1536 bytes is 1.5 and gives "2 kB", and 2560 bytes is 2.5 and
		/// gives "2 kB". The cast expects a boxed Int64.
		/// </summary>
		public String FromByteToKb(object bytes) {
			return bytes == null ? "" : (Int64?)bytes == 0 ? "" : String.Format(@"{0} kB", Math.Round(Convert.ToDouble(bytes) / 1024, 0));
		}

		/// <summary>
		/// Formats an amount with the currency and decimals saved in the session, defaulting to no
		/// currency and 2 decimals. Non-double values use ToString.
		/// </summary>
		public String FormatImportoSezioni(object importo) {
			if (importo == null)
				return "";
			if (importo is double) {
				if (Session["valuta"] != null && Session["decimali"] != null)
					return FormatImporto(importo, (string)Session["valuta"], (byte?)Session["decimali"]);
				if (Session["valuta"] == null && Session["decimali"] != null)
					return FormatImporto(importo, "", 2);
				if (Session["valuta"] != null && Session["decimali"] == null)
					return FormatImporto(importo, (string)Session["valuta"], 2);
				if (Session["valuta"] == null && Session["decimali"] != null)
					return FormatImporto(importo, "", Session["decimali"]);
			}
				return importo.ToString();
		}

		/// <summary>
		/// Builds "&lt;currency&gt; &lt;amount&gt;" with en-GB number format. Example: 1234.56 with
		/// "EUR" and decimali (byte)1 gives "EUR 1234.6". Without a currency the text starts with a
		/// space. A string currency is also saved in Session["valuta"], where FormatImportoSezioni
		/// reads it. Non-double amounts return "".
		/// </summary>
		public String FormatImporto(object importo, object valuta, object decimali) {
			var str = "";
			if (importo == null)
				return "";
			if (valuta != null && valuta is string) {
				Session["valuta"] = valuta.ToString();
				str = valuta.ToString();
			}
			if (importo is double) {
				return String.Format(@"{0} {1}", str, ((double)importo).ToString(VisibilitaDecimaliConverter(decimali), ci));
			}
			return "";
		}

		/// <summary>
		/// A byte of 0, 1 or 2 maps to "F0", "F1" or "F2". Null, non-byte values and other bytes
		/// give "F2". Because the cases return early, Session["decimali"] is written only for bytes
		/// outside 0–2; for example 3 gives "F2" and stores 3.
		/// </summary>
		public String VisibilitaDecimaliConverter(object decimali) {
			var limite = @"F2";
			if (decimali == null)
				return limite;
			if (decimali is byte?) {
				switch(((byte?)decimali)) {
					case 0:
						return limite = @"F0";
					case 1:
						return limite = @"F1";
					case 2:
						return limite = @"F2";
				};
				Session["decimali"] = decimali;
			}
			return limite;
		}

		/// <summary>
		/// Returns the resource text for the name; ResourceManager.GetString gives null for an
		/// unknown name, and an exception returns the name itself.
		/// </summary>
		public String GetResourceValue(String resourceName) {
			try {
				return Resources.velsaVexResource.ResourceManager.GetString(resourceName);
			} catch (Exception) {
				return resourceName;
			}
		}

		/// <summary>
		/// Needs an offer in Session["OPOpenned"] and a session language. It tries the description
		/// in that language, then IQuoteContext.LangDefault, then the first description, and
		/// finally DescrizioneBase, always with newlines removed. Without the information or
		/// language it returns stringa without newlines, and a null enum gives "".
		/// </summary>
		public String GetValoreLocalizzato(object InformazioneEnum, object stringa) {
			if (InformazioneEnum != null) {
				Informazione info = GetInformazione((TipoInformazione)InformazioneEnum);
				if (info != null) {
					if (Session["lang"] != null) {
						if (info.Descrizione != null) {
							if (localizedValueController == null) {
								localizedValueController = new ValoreLocalizzatoDescrizioneController(_db);
							}
							var descInLang = localizedValueController.GetDescrizioniByValoreId(info.Descrizione.Id);
							if (descInLang != null) {
								if (descInLang.Count > 0) {
									var result = descInLang.Where(cc => cc.Lingua != null ? cc.Lingua.Id == (Guid)Session["lang"] : false).FirstOrDefault();
									if (result != null) {
										return result.Descrizione.Replace("\n","");
									}else 
									{
										result = descInLang.Where(cc => cc.Lingua != null ? cc.Lingua.Id == (IQuoteContext.LangDefault != null ? IQuoteContext.LangDefault.Id : Guid.Empty) : false).FirstOrDefault();
										if (result != null)
										{
											return result.Descrizione.Replace("\n", "");
										}

										var desc = descInLang.FirstOrDefault()?.Descrizione;
										if (desc != null)
										{
											desc = desc.Replace("\n", "");
										}
										return desc;
									}

								}
							}
							var value = info.Descrizione.DescrizioneBase;
							if (value != null)
							{
								value = value.Replace("\n", "");
							}
							return value;
						}
					}
				}
				if (stringa != null) {
					return ((string)stringa).Replace("\n", "");
				}
				return "";
			}
			return "";
		}

		/// <summary>
		/// Maps the enum value to the matching Informazione property of the offer header stored by
		/// the row-expand handler. Returns null when no offer is open or the value has no branch.
		/// </summary>
		public Informazione GetInformazione(TipoInformazione Informazione) {
			if (Session["OPOpenned"] != null) {
				OffertaTestata ot = (OffertaTestata)Session["OPOpenned"];
				if (Informazione == TipoInformazione.Alimentazione) {
					return ot.DefAlimentazione_Informazione;
				} else if (Informazione == TipoInformazione.DescrStatoOfferta) {
					return ot.StatoOffertaDescr_Informazione;
				} else if (Informazione == TipoInformazione.Consegna) {
					return ot.DefConsegna_Informazione;
				} else if (Informazione == TipoInformazione.Garanzia) {
					return ot.DefGaranzia_Informazione;
				} else if (Informazione == TipoInformazione.Imballaggio) {
					return ot.DefImballo_Informazione;
				} else if (Informazione == TipoInformazione.Installazione) {
					return ot.DefInstallazione_Informazione;
				} else if (Informazione == TipoInformazione.OneriBancari) {
					return ot.DefOneriBancari_Informazione;
				} else if (Informazione == TipoInformazione.OperatoreAssegnato) {
					return ot.DefOperatore_Informazione;
				} else if (Informazione == TipoInformazione.Pagamento) {
					return ot.DefPagamento_Informazione;
				} else if (Informazione == TipoInformazione.Personalizz1) {
					return ot.DefPersonalizz1_Informazione;
				} else if (Informazione == TipoInformazione.Personalizz1_Etichetta) {
					return ot.DefPersonalizz1_InfoEtichetta;
				} else if (Informazione == TipoInformazione.Personalizz2) {
					return ot.DefPersonalizz2_Informazione;
				} else if (Informazione == TipoInformazione.Personalizz2_Etichetta) {
					return ot.DefPersonalizz2_InfoEtichetta;
				} else if (Informazione == TipoInformazione.Personalizz3) {
					return ot.DefPersonalizz3_Informazione;
				} else if (Informazione == TipoInformazione.Personalizz3_Etichetta) {
					return ot.DefPersonalizz3_InfoEtichetta;
				} else if (Informazione == TipoInformazione.Personalizz4) {
					return ot.DefPersonalizz4_Informazione;
				} else if (Informazione == TipoInformazione.Personalizz4_Etichetta) {
					return ot.DefPersonalizz4_InfoEtichetta;
				} else if (Informazione == TipoInformazione.RespCommerciale) {
					return ot.DefCommerciale_Informazione;
				} else if (Informazione == TipoInformazione.Ricambistica) {
					return ot.DefRicambistica_Informazione;
				} else if (Informazione == TipoInformazione.Supervisione) {
					return ot.DefSupervisione_Informazione;
				} else if (Informazione == TipoInformazione.TipoCliente1) {
					return ot.DefTipoCliente1_Informazione;
				} else if (Informazione == TipoInformazione.TipoCliente2) {
					return ot.DefTipoCliente2_Informazione;
				} else if (Informazione == TipoInformazione.TipologiaLavoro) {
					return ot.DefLavoroRichiesto_Informazione;
				} else if (Informazione == TipoInformazione.TipoPrezzo) {
					return ot.DefTipoPrezzo_Informazione;
				} else if (Informazione == TipoInformazione.Trasporto) {
					return ot.DefTrasporto_Informazione;
				} else if (Informazione == TipoInformazione.ValiditaOfferta) {
					return ot.Defvalidita_Informazione;
				}
			}
			return null;
		}

		public String GetWarningState(object value) {
			//none = 0, warning = 1, expired = 2
			try {
				if (value != null) {
					// A switch on object with constant patterns matches only boxed int values, so
					// a boxed long 1 falls through to String.Empty.
					switch (value) {
						case 0:
							return String.Empty;
						case 1:
							return Resources.velsaVexResource.Expiring;
						case 2:
							return Resources.velsaVexResource.Expired;
					}
				}
			} catch (Exception) {
				return String.Empty;
			}

			return String.Empty;
		}

		/// <summary>
		/// With an Informazione, returns its text in the session language through the static
		/// FindDescrizione, else its DescrizioneBase. Without one, returns valoreCustom as text or
		/// "".
		/// </summary>
		public string GetInformazioneValore(object info, object valoreCustom) {
			if (info != null) {
				var descr = ValoreLocalizzatoDescrizioneController.FindDescrizione(((Informazione)info).Descrizione.Id, (Guid?)Session["lang"], false, true, db);
				if (descr != null) {
					return descr?.Descrizione ?? "";
				}else 
				{
					return ((Informazione)info).Descrizione.DescrizioneBase;
				}
				
			}
			return valoreCustom?.ToString() ?? "";
		}

		/// <summary>
		/// Fills the session lists that the detail grids bind to for the expanded offer. It
		/// re-creates missing controllers, since this handler is also called directly from
		/// GridListaOfferte_DataBound. It loads costs, rows, other versions, attachments, price
		/// lists and converted properties, then the offer id, languages and open header.
		/// </summary>
		protected void ASPxGridView1_DetailRowExpandedChanged(object sender, ASPxGridViewDetailRowEventArgs e) {
			if (e.Expanded) {
				var ofr = (OffertaTestata)GridListaOfferte.GetRow(e.VisibleIndex);

				List<Lingua> languages = null;

				// Default languages are fetched only when none are cached, and they are stored in
				// the session near the end.
				if (Session["lingueUtente"] == null) {
					languages = languageController.GetDefaultLanguages();
				}

				if (additionalCostsController == null) {
					additionalCostsController = new CostoAggiuntivoController(_db);
				}
				if(priceListController == null) {
					priceListController = new ListinoOffertaController(_db);
				}
				if (attachmentController == null) {
					attachmentController = new AllegatoController(_db);
				}
				if (offerRowController == null) {
					offerRowController = new OffertaRigaController(_db);
				}
				if (languageController == null)
				{
					languageController = new LinguaController(_db);
				}
				if (informationController == null) {
					informationController = new InformazioneController();
				}
				if (pitoc == null) {
					pitoc = new ProprietaIstanzaTestataOffertaController(_db);
				}
				if (offerHeaderController == null) {
					offerHeaderController = new OffertaTestataController(_db);
				}
				if (localizedValueController == null) {
					localizedValueController = new ValoreLocalizzatoDescrizioneController(_db);
				}

				//costi
				var costi = additionalCostsController.GetCostsForOffer(ofr.Id);
				// Each cost gets a DescrizioneInLingua. It is the plain Descrizione when no
				// Informazione is linked; otherwise it is the text in the offer's RifLanguage,
				// then LangDefault, then the first description.
				if (costi != null) {
					if (costi.Count > 0) {
						foreach (var item in costi) {
							if (!string.IsNullOrEmpty(item.Descrizione) && item.Descrizione_Informazione == null) {
								item.DescrizioneInLingua = item.Descrizione;
							}
							if (item.Descrizione_Informazione != null) {
								if (item.Descrizione_Informazione.Descrizione != null) {
									var descInLang = localizedValueController.GetDescrizioniByValoreId(item.Descrizione_Informazione.Descrizione.Id);
									if (descInLang != null) {
										if (descInLang.Count > 0) {
											var trovato = ofr.RifLanguage != null ? descInLang.Where(cc => cc.Lingua != null ? cc.Lingua.Id == ofr.RifLanguage.Id : false).FirstOrDefault() : null;
											if (trovato != null) {
												item.DescrizioneInLingua = trovato.Descrizione;
											} else {
												trovato = descInLang.Where(cc => cc.Lingua != null ? cc.Lingua.Id == (IQuoteContext.LangDefault != null ? IQuoteContext.LangDefault.Id : Guid.Empty) : false).FirstOrDefault();
												if (trovato != null) {
													item.DescrizioneInLingua = trovato.Descrizione;
												} else {
													item.DescrizioneInLingua = descInLang.FirstOrDefault()?.Descrizione;
												}
											}
										}
									}
								}
							}
						}
					}
				}
				Session["costi"] = costi;

				//revisioni
				Session["ofrRighe"] = offerRowController.GetSortedAreaRows(ofr.Id);
				// Each revision gets its localized descriptions loaded. The expanded offer is then
				// removed from the list, so the versions grid shows only the other revisions.
				var revisioni = offerHeaderController.ListaRevisioniPerOfferta(ofr.Id, true);
				if (revisioni != null)
				{
					if (revisioni.Count() > 0)
					{
						foreach (var item in revisioni)
						{
							offerHeaderController.LoadDescrizioniLocalizzate(item, true);
						}
					}
				}
				// Reset first, so an earlier offer's versions are not shown when this one has no
				// others.
				Session["ofrVersions"] = null;

				if (revisioni != null)
				{
					if (revisioni.Count() > 0)
					{
						var lista = revisioni.ToList();

						var currentOffer = lista.Where(cc => cc.Id == ofr.Id).FirstOrDefault();
						if (currentOffer != null)
						{
							lista.Remove(currentOffer);
						}

						if (lista != null)
						{
							if (lista.Count > 0)
							{
								Session["ofrVersions"] = lista;
							}
						}
					}
				}

				//allegati
				Session["ofrAllegati"] = attachmentController.GetFilteredAllegatiByOfferta(ofr.Id);

				//listini
				Session["ofrListini"] = priceListController.GetListiniByOfferta(ofr.Id);

				//proprieta
				List<ProprietaIstanzaTestataOfferta> proprieta = null;
				// Properties are converted to the offer's unit configuration before being cached
				// for GridProprieta_Init.
				proprieta = pitoc.LoadByTestataOfferta(ofr.Id);

				if(proprieta != null)
                {
					if(proprieta.Count > 0)
                    {
						if(ofr.RifConfigurazioneUnitaMisura != null)
                        {
							ConvertiMisureProprieta(proprieta, ofr.RifConfigurazioneUnitaMisura);
                        }
                    }
                }

				Session["ofrLPropIstanceInTitle"] = proprieta;
				Session["ofr_id"] = ofr.Id;
				if (languages != null) {
					Session["lingueUtente"] = languages;
				}
				// The session language and open header change only when the offer has a
				// RifLanguage; otherwise the earlier values remain.
				if (ofr.RifLanguage != null) {
				
					Session["lang"] = ofr.RifLanguage.Id;
					Session["OPOpenned"] = informationController.GetOffertaTestataById(ofr.Id);
				}
			}
		}

		/// <summary>
		/// Deserializes the configuration XML into items whose Chiave is a property id string and
		/// whose Valore is a target unit Guid. Each property with a mapped, non-empty unit gets
		/// that unit as UmFinale, and then its numeric value is converted. A failed deserialization
		/// leaves the list null, and nothing changes.
		/// </summary>
		public void ConvertiMisureProprieta(List<ProprietaIstanzaTestataOfferta> ProprietaOffertaTestata, ConfigurazioneUnitaMisura Configurazione) {
			if ( Configurazione == null || (Configurazione != null &&  string.IsNullOrEmpty(Configurazione.Valore)))
			{
				return;
			}
			List<ConfigurazioneUnitaMisuraItem> list = null;
			try
			{
				list =
					ConfigurazioneUnitaMisura.DeserializeXml<List < ConfigurazioneUnitaMisuraItem >> (Configurazione.Valore, typeof(List<ConfigurazioneUnitaMisuraItem>));
			}
			catch{}
			if (list != null)
			{
				if (list.Count > 0)
                {
					UnitaMisuraController umc = new UnitaMisuraController();
                    foreach (var item in ProprietaOffertaTestata)
                    {
						if(item.Proprieta != null) 
						{
							var configItem = list.FirstOrDefault(cc => cc.Chiave == item.Proprieta.Id.ToString());

							Guid? umId = configItem?.Valore;
							if(umId.HasValue) 
							{
								if (umId != Guid.Empty) 
								{
									item.Proprieta.UmFinale = umc.GetById(umId.Value);
								}
							}
						}
						// Conversion runs whenever both units are present, including a UmFinale
						// set before this call.
						if (item.Proprieta.Um != null) {
							if (item.Proprieta.UmFinale != null) {
								if (item.ValueType == ValueTypes.TypeDouble || item.ValueType == ValueTypes.TypeInt) {
									ConvertiMisura(item);
								}
							}
						}
                    }
                }
            }
		}

		/// <summary>
		/// Converts in place: value / Um.RapportoUnita * UmFinale.RapportoUnita. Example: IntValue
		/// 2500 with ratios 1000 and 1 gives 2.5, and Convert.ToInt32 rounds halves to even, so the
		/// stored value is 2. Parse or arithmetic errors leave the value unchanged.
		/// </summary>
		private void ConvertiMisura(ProprietaIstanzaTestataOfferta prp) {
			if (prp != null)
			{
				if (prp.Proprieta != null)
				{
					if (prp.Proprieta.Um != null)
					{
						if (prp.Proprieta.UmFinale != null)
						{
							if (prp.ValueType == ValueTypes.TypeInt)
							{
								double? dbl = null;
								try
								{
									if (prp.IntValue != null && prp.IntValue.ToString() != "")
									{
										dbl = Double.Parse(prp.IntValue.ToString());
										if (dbl != null)
										{
											dbl = dbl / prp.Proprieta.Um.RapportoUnita;
											dbl = dbl * prp.Proprieta.UmFinale.RapportoUnita;
											prp.IntValue = Convert.ToInt32(dbl);
										}
									}
								}
								catch (Exception)
								{
								}
							}
							if (prp.ValueType == ValueTypes.TypeDouble)
							{
								double? dbl = null;
								try
								{
									if (prp.DblValue != null && prp.DblValue.ToString() != "")
									{
										dbl = Double.Parse(prp.DblValue.ToString());
										if (dbl != null)
										{
											dbl = dbl / prp.Proprieta.Um.RapportoUnita;
											dbl = dbl * prp.Proprieta.UmFinale.RapportoUnita;
											prp.DblValue = dbl;
										}
									}
								}
								catch (Exception)
								{
									return;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Binds at Init to the list that ASPxGridView1_DetailRowExpandedChanged stored; the other
		/// detail grids below work the same way.
		/// </summary>
		protected void GridSezioni_Init(object sender, EventArgs e) {
			((ASPxGridView)sender).DataSource = (List<OffertaRiga>)Session["ofrRighe"];
			((ASPxGridView)sender).DataBind();
		}

		protected void GridAllegati_Init(object sender, EventArgs e) {
			((ASPxTreeList)sender).DataSource = (List<Allegato>)Session["ofrAllegati"];
			((ASPxTreeList)sender).DataBind();
		}

		/// <summary>
		/// The button is visible only when GetAttachmentLink reports true in its first item for
		/// this node's key, the session user id and email. A missing key or any exception hides it.
		/// </summary>
		protected void AttachmentButton_Init(object sender, EventArgs e) {
			if (sender is LinkButton) {
				LinkButton sen = (LinkButton)sender;
				try {
					var key = ((sen.NamingContainer) as TreeListDataCellTemplateContainer).NodeKey;
					if (!string.IsNullOrEmpty(key != null ? key.ToString() : null)) {
						MediaController mc = new MediaController();
						var ab = mc.GetAttachmentLink(Guid.Parse(key.ToString()), Guid.Parse(Session["userId"].ToString()), Session["Email"].ToString());
						sen.Visible = ab?.Item1 == true;
					} else {
						sen.Visible = false;
					}
				} catch (Exception) {
					sen.Visible = false;
				}
			}
		}

		/// <summary>
		/// When the link reports access, a file path in Item2 is streamed as a download; otherwise
		/// a non-null Item3 is used as a redirect target. Response.End stops further page
		/// processing.
		/// </summary>
		protected void AttachmentButton_Click(object sender, EventArgs e) {
			if (sender is LinkButton) {
				var key = ((((LinkButton)sender).NamingContainer) as TreeListDataCellTemplateContainer).NodeKey;
				if (!string.IsNullOrEmpty(key != null ? key.ToString() : null)) {
					MediaController mc = new MediaController();
					var ab = mc.GetAttachmentLink(Guid.Parse(key.ToString()), Guid.Parse(Session["userId"].ToString()), Session["Email"].ToString());
					if (ab != null) {
						if (ab.Item1) {
							if (!string.IsNullOrEmpty(ab.Item2)) {
								Response.Clear();
								Response.ContentType = "application/force-download";
								Response.AppendHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(ab.Item2));
								Response.TransmitFile(ab.Item2);
								Response.End();
							} else if (ab.Item3 != null) {
								Response.Clear();
								Response.Redirect(ab.Item3.ToString());
								Response.End();
							}
						}
					}
				}
			}
		}

		protected void GridListini_Init(object sender, EventArgs e) {
			((ASPxGridView)sender).DataSource = (List<ListinoOfferta>)Session["ofrListini"];
			((ASPxGridView)sender).DataBind();
		}

		protected void GridCostiAggiuntivi_Init(object sender, EventArgs e) {
			((ASPxGridView)sender).DataSource = (List<CostoAggiuntivo>)Session["costi"];
			((ASPxGridView)sender).DataBind();
		}
		protected void GridProprieta_Init(object sender, EventArgs e) {
			((ASPxGridView)sender).DataSource = (List<ProprietaIstanzaTestataOfferta>)Session["ofrLPropIstanceInTitle"];
			((ASPxGridView)sender).DataBind();
		}

		/// <summary>
		/// Disposes the six controllers built in Page_Load; the session context stays in
		/// contextsBySession for later requests.
		/// </summary>
		public override void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				if (additionalCostsController != null) {
					additionalCostsController.Dispose();
				}
				if (priceListController != null) {
					priceListController.Dispose();
				}
				if (attachmentController != null) {
					attachmentController.Dispose();
				}
				if (offerRowController != null) {
					offerRowController.Dispose();
				}
				if (localizedValueController != null) {
					localizedValueController.Dispose();
				}
				if (languageController != null) {
					languageController.Dispose();
				}
			}
		}



		protected void CheckBoxCosti_ValueChanged(object sender, EventArgs e) { }

		protected void CheckBoxVendite_ValueChanged(object sender, EventArgs e) { }

		protected void CheckBoxMargini_ValueChanged(object sender, EventArgs e) { }

		/// <summary>
		/// Shows the section grid's sales, cost and margin columns according to the flags from
		/// Page_Load.
		/// </summary>
		protected void GridSezioni_Load(object sender, EventArgs e) {
			if (sender is ASPxGridView) {
				ASPxGridView gs = (ASPxGridView)sender;
				gs.Columns["sales"].Visible = CanViewVendite;
				gs.Columns["costs"].Visible = CanViewCosti;
				gs.Columns["margins"].Visible = CanViewMargini;
			}
		}

		/// <summary>
		/// Hides restricted columns from the customization form and forces them invisible when they
		/// are not allowed. Allowed columns keep whatever visibility the loaded layout gave them,
		/// which is why it runs after every layout load.
		/// </summary>
		private void SetViewPermissions() {

			GridListaOfferte.Columns["ofrSalesTotCurrency"].ShowInCustomizationForm = CanViewVendite;
			GridListaOfferte.Columns["salesPercentage"].ShowInCustomizationForm = CanViewVendite;
			GridListaOfferte.Columns["costs"].ShowInCustomizationForm = CanViewCosti;
			GridListaOfferte.Columns["ofrCostTotCurrency"].ShowInCustomizationForm = CanViewCosti;
			GridListaOfferte.Columns["margins"].ShowInCustomizationForm = CanViewMargini;

			if (!CanViewCosti) {
				GridListaOfferte.Columns["costs"].Visible = CanViewCosti;
				GridListaOfferte.Columns["ofrCostTotCurrency"].Visible = CanViewCosti;
			}
			if (!CanViewMargini) {
				GridListaOfferte.Columns["margins"].Visible = CanViewMargini;
			}
			if (!CanViewVendite) {
				GridListaOfferte.Columns["ofrSalesTotCurrency"].Visible = CanViewVendite;
				GridListaOfferte.Columns["salesPercentage"].Visible = CanViewVendite;
			}
		}

		/// <summary>
		/// costPrice follows the sales flag and AddAmount follows the cost flag.
		/// </summary>
		protected void GridCostiAggiuntivi_Load(object sender, EventArgs e) {
			if (sender is ASPxGridView) {
				ASPxGridView gs = (ASPxGridView)sender;
				gs.Columns["costPrice"].Visible = CanViewVendite;
				gs.Columns["AddAmount"].Visible = CanViewCosti;
			}
		}

		/// <summary>
		/// With an "id" query value, expands that offer's detail row and runs the expand handler
		/// directly with visible index 0, so the handler reads the grid row at index 0. An
		/// unparseable id or any failure is ignored.
		/// </summary>
		protected void GridListaOfferte_DataBound(object sender, EventArgs e)
        {
			if(Request.QueryString["id"] != null) {
				try
                {
					Guid guid = Guid.Parse(Request.QueryString["id"]);
					GridListaOfferte.DetailRows.ExpandRowByKey(guid);
					ASPxGridView1_DetailRowExpandedChanged(null, new ASPxGridViewDetailRowEventArgs(0, true));

				} catch { }
			}
		}

		protected void GridListaOfferte_Load(object sender, EventArgs e)
		{
		}

        /// <summary>
        /// Opens the rename window only for a saved layout, prefilled with its current name.
        /// </summary>
        protected void EditLayout_Click(object sender, EventArgs e)
        {
			PreferenzeReport selectedLayout = GetSelectedLayout();
			if (selectedLayout != null) {
				if (selectedLayout.Id != Guid.Empty) {
					TextBoxNameEditLayoutWindow.Text = selectedLayout.Codice;
					EditLayoutWindow.ShowOnPageLoad = true;
				}
			}
		}

        /// <summary>
        /// Renames the selected saved layout when VerificaNamingLayout accepts the name for this
        /// user, with the layout's own id passed for the check. It then saves and reselects the
        /// layout. An invalid name alerts and keeps the window open; any other case closes it.
        /// </summary>
        protected void EditLayoutWindowOkButton_Click(object sender, EventArgs e) {
			Guid current = Guid.Empty;
			PreferenzeReport selectedLayout = GetSelectedLayout();
			if (selectedLayout != null) {
				if (selectedLayout.Id != Guid.Empty) {
					current = selectedLayout.Id;
				}
			}

			if (current != Guid.Empty) {
				if (Session["userId"] != null) {
					if (Session["userId"] is Guid) {
						PreferenzeReportController prc = new PreferenzeReportController();
						var isValidName = prc.VerificaNamingLayout(TextBoxNameEditLayoutWindow.Text, (Guid)Session["userId"], current, TipoReport.WebClientMainPageLayout);
						if (isValidName) {
							selectedLayout.Codice = TextBoxNameEditLayoutWindow.Text;
							prc.PutPreferenzeReport(current, selectedLayout);
							EditLayoutWindow.ShowOnPageLoad = false;
							TextBoxNameEditLayoutWindow.Text = "";
							ReloadAndSelectLayout(selectedLayout.Id, true);
							return;
						}else 
						{
							ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.NotValidLayoutName + "');", true);
							return;
						}
					}
				}
			}
			EditLayoutWindow.ShowOnPageLoad = false;
			TextBoxNameEditLayoutWindow.Text = "";
		}

		protected void EditLayoutWindowCancelButton_Click(object sender, EventArgs e) 
		{
			TextBoxNameEditLayoutWindow.Text = "";
			EditLayoutWindow.ShowOnPageLoad = false;
		}

        /// <summary>
        /// Returns the resource text for each listed attachment type, and null for other values or
        /// non-TipoAllegato input.
        /// </summary>
        public string TipoAllegatoToString(object TipoAllegato)
        {
			if (TipoAllegato is TipoAllegato){
				var ta = (TipoAllegato)TipoAllegato;
				switch (ta)
				{
					case Models.TipoAllegato.Attachment:
						return Resources.velsaVexResource.Attachment;
					case Models.TipoAllegato.ProgettoPrincipale:
						return Resources.velsaVexResource.MainProject;
					case Models.TipoAllegato.ProgettoZone:
						return Resources.velsaVexResource.AreaProject;
					case Models.TipoAllegato.ProgettoRevitPrincipale:
						return Resources.velsaVexResource.RevitMainProject;
					case Models.TipoAllegato.ProgettoRevitZone:
						return Resources.velsaVexResource.RevitAreaProject;
					case Models.TipoAllegato.Visualizzazione:
						return Resources.velsaVexResource.Visualization;
				}
			}
			return null;
        }

        /// <summary>
        /// Mirrors Session["ShowCheckouts"] in the combo, defaulting the flag to false when it is
        /// missing or not a bool.
        /// </summary>
        protected void ComboboxShowCurrentCheckouts_Load(object sender, EventArgs e) {
			if (Session["ShowCheckouts"] != null && Session["ShowCheckouts"] is bool) {
				if (!(bool)Session["ShowCheckouts"])
					ComboboxShowCurrentCheckouts.SelectedIndex = 0;
				if ((bool)Session["ShowCheckouts"])
					ComboboxShowCurrentCheckouts.SelectedIndex = 1;
			} else {
				Session["ShowCheckouts"] = false;
				ComboboxShowCurrentCheckouts.SelectedIndex = 0;
			}
		}

        /// <summary>
        /// A missing version number is shown as "1.0".
        /// </summary>
        public string RetrieveVersionNumber(object VersionNumber)
        {
            if(VersionNumber == null)
            {
				return "1.0";
            }
            return VersionNumber.ToString();
        }

        protected void GridVersions_Init(object sender, EventArgs e)
        {
			((ASPxGridView)sender).DataSource = (List<OffertaTestata>)Session["ofrVersions"];
			((ASPxGridView)sender).DataBind();
        }

        /// <summary>
        /// The versions tab is hidden when the page is opened for a single offer through ?id=.
        /// </summary>
        public bool VersionsTabVisible()
        {
			if(Request.QueryString["id"] != null) {
				return false;
			}
			return true;
        }

        /// <summary>
        /// Every financial price-list column depends on the margin flag, so it needs both sales and
        /// costs visibility.
        /// </summary>
        protected void GridListini_Load(object sender, EventArgs e)
        {
			if (sender is ASPxGridView) {
				ASPxGridView gs = (ASPxGridView)sender;
				gs.Columns["vendita"].Visible = CanViewMargini;
				gs.Columns["sconto"].Visible = CanViewMargini;
				gs.Columns["scontoPercentuale"].Visible = CanViewMargini;
				gs.Columns["costo"].Visible = CanViewMargini;
				gs.Columns["margine"].Visible = CanViewMargini;
				gs.Columns["coefficiente"].Visible = CanViewMargini;
				gs.Columns["marginePercentuale"].Visible = CanViewMargini;
			}
		}

        /// <summary>
        /// Loads the offer's opening text (true) as RTF under a new Guid document id. It needs
        /// Session["ofr_id"], set by the expand handler, or the cast throws.
        /// </summary>
        protected void ASPxRichEdit1_Init(object sender, EventArgs e)
        {
			OfferteTestataBLL ot = new OfferteTestataBLL();
			var text = ot.GetOpeningClosingText((Guid)Session["ofr_id"], true);

			((ASPxRichEdit)sender).Open(Guid.NewGuid().ToString(), DevExpress.XtraRichEdit.DocumentFormat.Rtf, () => text);

		}

        /// <summary>
        /// Same as above for the closing text (false).
        /// </summary>
        protected void ASPxRichEdit2_Init(object sender, EventArgs e)
        {
			OfferteTestataBLL ot = new OfferteTestataBLL();
			var text = ot.GetOpeningClosingText((Guid)Session["ofr_id"], false);
			((ASPxRichEdit)sender).Open(Guid.NewGuid().ToString(), DevExpress.XtraRichEdit.DocumentFormat.Rtf, () => text);
		}

        /// <summary>
        /// Returns pr's position in lista by Id, or lista's count when it is absent. Example: three
        /// items with no match gives 3. An exception, such as a null list or layout, gives -1.
        /// </summary>
        private int GetPreferenzaPosizione(List<PreferenzeReport> lista, PreferenzeReport pr)
        {
			try
			{
				int i = 0;

				foreach (var item in lista)
				{
					if (item.Id == pr.Id)
					{
						return i;
					}
					i++;
				}
				return i;
			}
			catch 
			{ 
				return -1;
			}
		}

        /// <summary>
        /// Def* columns show the localized text of their linked Informazione, falling back to the
        /// raw value. The email columns treat the value itself as an Informazione. Amount columns
        /// use the row's currency and decimal count, and salesPercentage is shown as a percentage.
        /// </summary>
        protected void GridListaOfferte_CustomColumnDisplayText(object sender, ASPxGridViewColumnDisplayTextEventArgs e)
        {
			if (e.Column.FieldName.Equals("DefAlimentazione")){
				e.DisplayText = GetInformazioneValore(e.GetFieldValue("DefAlimentazione_Informazione"), e.Value);
			}else if (e.Column.FieldName.Equals("DefConsegna")){
				e.DisplayText = GetInformazioneValore(e.GetFieldValue("DefConsegna_Informazione"), e.Value);
			}else if (e.Column.FieldName.Equals("DefGaranzia")){
				e.DisplayText = GetInformazioneValore(e.GetFieldValue("DefGaranzia_Informazione"), e.Value);
			}else if (e.Column.FieldName.Equals("DefImballo")){
				e.DisplayText = GetInformazioneValore(e.GetFieldValue("DefImballo_Informazione"), e.Value);
			}else if (e.Column.FieldName.Equals("DefInstallazione")){
				e.DisplayText = GetInformazioneValore(e.GetFieldValue("DefInstallazione_Informazione"), e.Value);
			}else if (e.Column.FieldName.Equals("DefOneriBancari")){
				e.DisplayText = GetInformazioneValore(e.GetFieldValue("DefOneriBancari_Informazione"), e.Value);
			}else if (e.Column.FieldName.Equals("DefOperatore")){
				e.DisplayText = GetInformazioneValore(e.GetFieldValue("DefOperatore_Informazione"), e.Value);
			}else if (e.Column.FieldName.Equals("DefEmailCommerciale")){
				e.DisplayText = GetInformazioneValore(e.Value, null);
			}else if (e.Column.FieldName.Equals("OfrEmailCommerciale")) {
				e.DisplayText = GetInformazioneValore(e.Value,null);
			} else if (e.Column.FieldName.Equals("ofrPagamento")) {
				e.DisplayText = FormatImporto(e.Value, e.GetFieldValue("ofrValuta"), e.GetFieldValue("stsNumeroDecimali"));
			} else if (e.Column.FieldName.Equals("ofrSalesTotCurrency")) {
				e.DisplayText = FormatImporto(e.Value, e.GetFieldValue("ofrValuta"), e.GetFieldValue("stsNumeroDecimali"));
			} else if (e.Column.FieldName.Equals("ofrSalesTot")) {
				e.DisplayText = FormatImporto(e.Value, e.GetFieldValue("ofrValuta"), e.GetFieldValue("stsNumeroDecimali"));
			} else if (e.Column.FieldName.Equals("ofrTrasporto")) {
				e.DisplayText = FormatImporto(e.Value, e.GetFieldValue("ofrValuta"), e.GetFieldValue("stsNumeroDecimali"));
			} else if (e.Column.FieldName.Equals("salesPercentage")) {
				e.DisplayText = AggiungiPercentuali(e.Value, e.GetFieldValue("stsNumeroDecimali"));
			}else if(e.Column.FieldName.Equals("salesPercentage")) {
				e.DisplayText = GetResourceValue("OfrSituation." + e.Value?.ToString());
			}
		}

    }
}
