/*
 * Code-behind for a web page that shows a customer's offer rows in a DevExpress grid, picks a
 * saved grid layout on init, and decides on load which tables and price or margin columns the
 * logged-in customer may see, from session values and workgroup permissions. Page_Init and
 * Page_Load both depend on Session["OffertaCliente"] being a Guid. When it is missing, Page_Init
 * stops early and Page_Load hides the grid. The public helper methods format per-row values such
 * as list prices with compounded surcharges, purchase and sale margins and percentages. Their
 * decimal places follow VisibilitaDecimali, and their currency text comes from AggiungiValuta.
 */
using velsaVex.Account;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web.UI;

namespace velsaVex.Frontend
{
    public partial class Offer : System.Web.UI.Page
    {
        /// <summary>
        /// Server controls declared for the page markup; the code below reads and changes these
        /// instances by name.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button DoNothing;
        protected global::DevExpress.Web.ASPxComboBox ComboboxLingua;
        protected global::System.Web.UI.WebControls.Button RefreshOfferRows;
        protected global::System.Web.UI.WebControls.Button ButtonLogout;
        protected global::System.Web.UI.WebControls.Label UserNameLabel;
        protected global::DevExpress.Web.ASPxLabel ASPxLabel1;
        protected global::DevExpress.Web.ASPxLabel ASPxLabel3;
        protected global::DevExpress.Web.ASPxLabel CodiceOfferta;
        protected global::DevExpress.Web.ASPxLabel ASPxLabel2;
        protected global::DevExpress.Web.ASPxLabel ASPxLabel4;
        protected global::DevExpress.Web.ASPxLabel DescrizioneOfferta;
        protected global::System.Web.UI.WebControls.Label PermissionTextMargin;
        protected global::System.Web.UI.WebControls.Label PermissionText;
        protected global::System.Web.UI.HtmlControls.HtmlTable LayoutTable;
        protected global::System.Web.UI.HtmlControls.HtmlInputImage click;
        protected global::DevExpress.Web.ASPxComboBox ComboboxLayouts;
        protected global::System.Web.UI.WebControls.LinkButton SaveLayoutButton;
        protected global::System.Web.UI.WebControls.LinkButton SaveAsNewLayout;
        protected global::System.Web.UI.WebControls.LinkButton EditLayout;
        protected global::System.Web.UI.WebControls.LinkButton DeleteLayout;
        protected global::System.Web.UI.HtmlControls.HtmlTable PrintTable;
        protected global::System.Web.UI.WebControls.LinkButton PrintOffer;
        protected global::DevExpress.Web.ASPxGridView ASPxGridView1;
        protected global::DevExpress.Web.ASPxPopupControl AddEditWindow;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl;
        protected global::DevExpress.Web.ASPxTextBox OldPasswordTextBox;
        protected global::DevExpress.Web.ASPxTextBox NewPasswordTextBox;
        protected global::DevExpress.Web.ASPxTextBox RepeatedNewPasswordTextBox;
        protected global::System.Web.UI.WebControls.Button ButtonOK;
        protected global::DevExpress.Web.ASPxPopupControl LayoutNameWindow;
        protected global::DevExpress.Web.ASPxTextBox TextBoxLayoutName;
        protected global::System.Web.UI.WebControls.CheckBox CheckBoxPubblico;
        protected global::System.Web.UI.WebControls.Button OkLayoutName;
        protected global::System.Web.UI.WebControls.Button CancelLayoutName;
        protected global::DevExpress.Web.ASPxPopupControl EditLayoutWindow;
        protected global::DevExpress.Web.ASPxTextBox TextBoxNameEditLayoutWindow;
        protected global::System.Web.UI.WebControls.Button EditLayoutWindowOkButton;
        protected global::System.Web.UI.WebControls.Button EditLayoutWindowCancelButton;
        protected global::DevExpress.Web.ASPxPopupControl ASPxTemplateChooser;
        protected global::DevExpress.Web.PopupControlContentControl PopupControlContentControl1;
        protected global::DevExpress.Web.ASPxComboBox TemplateSelectionCombo;
        protected global::DevExpress.Web.ASPxDateEdit ASPxDateToPrint;
        protected global::DevExpress.Web.ASPxButton OkTemplate;
        protected global::DevExpress.Web.ASPxButton CancelTemplate;
        protected global::DevExpress.Web.ASPxLoadingPanel LoadingPanel;
        protected global::DevExpress.Web.ASPxCallback ASPxCallback1;
        protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource2;
        protected global::System.Web.UI.WebControls.ObjectDataSource LayoutsDataSource;
        protected global::System.Web.UI.WebControls.ObjectDataSource TemplatesDataSource;

        /// <summary>
        /// Decimal places for percentages. 0, 1 or 2 pick N0, N1 or N2; null or any other value
        /// falls back to N2.
        /// </summary>
        public byte? VisibilitaDecimali;

        /// <summary>
        /// Returns either the numeric format string (GetFormat true) or numero formatted with it.
        /// Both flags pick the same format, so GetFormat only decides whether the string or the
        /// formatted number is returned. Example: VisibilitaDecimali = 0 and numero = 1234.567
        /// gives "1,235" in an en-US culture, because N0 rounds and adds group separators.
        /// </summary>
        public string VisibilitaDecimaliConverter(double numero, bool GetFormat = false)
        {
            string format = null;

            if (GetFormat)
            {
                format = "N2";
            }
            else
            {
                format = "N2";
            }

            // A value with no matching case keeps the N2 set above.
            switch (VisibilitaDecimali)
            {
                case (0):
                    if (GetFormat)
                    {
                        format = "N0";
                    }
                    else
                    {
                        format = "N0";
                    }
                    break;
                case (1):
                    if (GetFormat)
                    {
                        format = "N1";
                    }
                    else
                    {
                        format = "N1";
                    }
                    break;
                case (2):
                    if (GetFormat)
                    {
                        format = "N2";
                    }
                    else
                    {
                        format = "N2";
                    }
                    break;
            }
            if (GetFormat)
            {
                return format;
            }

            return numero.ToString(format);
        }

        private IQuoteContext dataContext;
        /// <summary>
        /// Returns one IQuoteContext shared by every request of the same session, and keeps it in
        /// dataContext for the rest of this page instance.
        /// </summary>
        private IQuoteContext GetQuoteContext()
        {
            if (dataContext == null)
            {
                // The lookup and the Add run under one lock on the shared collection, so two
                // concurrent requests from one session cannot both miss and both add a context for
                // the same key.
                lock (MainPage.contextsBySession) {
                var lista = MainPage.contextsBySession.Where(p => p.Key == Context.Session.SessionID);

                if (lista != null && lista.Count() > 0)
                    dataContext = lista.First().Value;
                else
                {
                    dataContext = new IQuoteContext();
                    MainPage.contextsBySession.Add(Context.Session.SessionID, dataContext);
                }
                }
            }
            return dataContext;
        }

        /// <summary>
        /// Picks the grid layout before view state and postback data are applied. A layout id
        /// stored in Session["OffertaId"] wins. Otherwise the user's first saved
        /// WebClientOfferLayout preference is used, and failing that the first combo entry.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            // Makes the Enter key submit DoNothing rather than some other button; the first-login
            // branch below moves it to ButtonOK.
            Form.DefaultButton = DoNothing.UniqueID;

            if (Session["OffertaCliente"] != null)
            {
                if (Session["FirstLogin"] != null)
                {
                    // On first login the change-password popup opens with the page. The LoginUser
                    // found for the session Guid is stored for later use, and an empty Guid skips
                    // the lookup.
                    if ((bool)Session["FirstLogin"] == true)
                    {
                        AddEditWindow.ShowOnPageLoad = true;
                        Form.DefaultButton = ButtonOK.UniqueID;

                        Guid login_user_id = (Guid)Session["OffertaCliente"];

                        if (login_user_id != Guid.Empty)
                        {
                            LoginController controller = new LoginController();
                            LoginUser user = controller.FindLoginUserById(login_user_id);
                            if (user != null)
                            {
                                Session["LoginUser"] = user;
                            }
                        }
                    }
                }
            }

            // Without a customer Guid in session no layout is chosen, and the combo and grid keep
            // their defaults.
            if (Session == null || Session != null && Session["OffertaCliente"] == null)
                return;

            List<PreferenzeReport> layouts = (List<PreferenzeReport>)LayoutsDataSource.Select();

            // Keys are compared with the Guid in lowercase string form. A match selects that combo
            // index and loads its XML into the grid. With no match the first entry is selected,
            // and in neither case is the user's own preference consulted.
            if (Session["OffertaId"] != null)
            {
                Guid LayoutId = (Guid)Session["OffertaId"];

                if (layouts != null)
                {
                    if (layouts.Where(p => p.DataKey == LayoutId.ToString().ToLower()).Any())
                    {
                        int value = layouts.IndexOf(layouts.First(p => p.DataKey == LayoutId.ToString().ToLower()));
                        ComboboxLayouts.SelectedIndex = value;

                        PreferenzeReport layout = layouts.Where(p => p.DataKey == LayoutId.ToString().ToLower()).FirstOrDefault();

                        ASPxGridView1.LoadClientLayout(layout.XmlParse);
                        return;
                    }
                    ComboboxLayouts.SelectedIndex = 0;
                }
                return;
            }

            LoginUserPreferenzeReportController logincontroller = new LoginUserPreferenzeReportController();
            // Only the first returned preference counts. Its DataKey is compared with ToString()
            // and without lowercasing, unlike the OffertaId path above.
            List<LoginUserPreferenzeReport> reports = logincontroller.QueryByUserAndType((Guid)Session["OffertaCliente"], TipoReport.WebClientOfferLayout);

            LoginUserPreferenzeReport UserLayoutPreference = reports.FirstOrDefault();

            if (layouts != null)
            {
                if (UserLayoutPreference != null)
                {
                    if (layouts.Where(p => p.DataKey == UserLayoutPreference.DataKey.ToString()).Any())
                    {
                        int value = layouts.IndexOf(layouts.First(p => p.DataKey == UserLayoutPreference.DataKey.ToString()));
                        ComboboxLayouts.SelectedIndex = value;
                        PreferenzeReport layout = layouts.Where(p => p.DataKey == UserLayoutPreference.DataKey.ToString()).FirstOrDefault();
                        ASPxGridView1.LoadClientLayout(layout.XmlParse);
                        return;
                    }
                }

                // Reached when there is no preference or its key is not among the layouts.
                ComboboxLayouts.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Sets permission-driven visibility on every request, including postbacks, because these
        /// style additions and flags are recomputed each time rather than kept.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["OffertaCliente"] == null)
            {
                // Without a customer in session the grid and password popup content are hidden and
                // the permission message is shown instead. Execution still continues below.
                ASPxGridView1.Visible = false;
                PermissionText.Visible = true;
                PermissionTextMargin.Visible = true;
                PopupControlContentControl.Visible = false;

            }

            if (!IsPostBack)
            {
                // The authentication check and the setup below run only on the first request of
                // the page. A failed check ends Page_Load there.
                if (!Util.CheckAuth(Request, Context))
                    return;

                // Writing a new value to the cache item named by CacheKeyDependency expires
                // whatever ObjectDataSource2 has cached, so a fresh page load queries the offer
                // rows again.
                Cache[ObjectDataSource2.CacheKeyDependency] = DateTime.Now;
                ASPxDateToPrint.Text = DateTime.Today.ToShortDateString();
            }

            IQuoteContext db = GetQuoteContext();

            UserNameLabel.Text = GetUserName();

            UnitaMisuraController controller = new UnitaMisuraController();

            // Units of measure sit in a static member of IQuoteContext and are loaded once, by
            // whichever request first finds it null.
            if (IQuoteContext.UnitaMisuraProgramma == null)
            {
                IQuoteContext.UnitaMisuraProgramma = controller.GetAll();
            }
            controller.Dispose();
            if (Session["OffertaCliente"] != null)
            {
                if (Session["OffertaCliente"] is Guid)
                {

                    PermessoUtenteController permessicontroller = new PermessoUtenteController();
                    // Session["AziendaId"] is unboxed as a Guid, so it must hold one whenever a
                    // customer Guid is present.
                    List<PermessoUtente> UserPermission = permessicontroller.GetUserWorkgroupPermessi((Guid)Session["OffertaCliente"], (Guid)Session["AziendaId"]);

                    if (UserPermission != null)
                    {
                        if (UserPermission.Count > 0)
                        {
                            // LayoutTable is only ever made visible here; without the permission
                            // no style is added, so its visibility stays as the markup sets it.
                            if (UserPermission.Where(p => p.Nome == ApplicationPermission.WebClientMostraLayout).Any())
                            {
                                LayoutTable.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
                            }
                        }
                    }

                    // PrintTable, unlike LayoutTable, is explicitly hidden when the price-table
                    // permission is absent.
                    if (UserPermission != null && UserPermission.Count > 0 && UserPermission.Where(p => p.Nome == ApplicationPermission.WebClientTabellaPrezzi).Any())
                    {
                        PrintTable.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
                    }
                    else
                    {
                        PrintTable.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
                    }

                    // Each flag is true only when the named permission is in the list. A null or
                    // empty list leaves all three false.
                    hasLayoutPermission = UserPermission != null && UserPermission.Count > 0 ? UserPermission.Where(p => p.Nome == ApplicationPermission.WebClientBlockImportoTotaleOfferta).Any() : false;
                    ShowSingleColumn = UserPermission != null && UserPermission.Count > 0 ? UserPermission.Where(p => p.Nome == ApplicationPermission.WebClientBlockPrezzoUnitarioRiga).Any() : false;
                    ShowPairColumns = UserPermission != null && UserPermission.Count > 0 ? UserPermission.Where(p => p.Nome == ApplicationPermission.WebClientBlockMargini).Any() : false;

                    if (Session["IsOffertaImportoVisible"] != null)
                    {
                        if (Session["IsOffertaImportoVisible"] is bool)
                        {
                            // A session flag that is a bool and true turns the column flag off.
                            // Example: ShowSingleColumn true and IsOffertaImportoVisible true
                            // gives false. A missing or non-bool value leaves the permission
                            // result as it is.
                            ShowSingleColumn = ShowSingleColumn && !(bool)Session["IsOffertaImportoVisible"];
                        }
                    }

                    if (Session["IsOffertaMargineVisible"] != null)
                    {
                        if (Session["IsOffertaMargineVisible"] is bool)
                        {
                            ShowPairColumns = ShowPairColumns && !(bool)Session["IsOffertaMargineVisible"];
                        }
                    }

                    // Six-column mode needs both flags after the session overrides, and
                    // ApplyColumnVisibility is called only after all of them are final.
                    ShowSixColumns = ShowSingleColumn && ShowPairColumns;
                    ApplyColumnVisibility();
                }

            }
        }

        /// <summary>
        /// Visibility flags recomputed in Page_Load from permissions and session overrides before
        /// ApplyColumnVisibility runs.
        /// </summary>
        private bool hasLayoutPermission;
        private bool ShowSingleColumn;
        private bool ShowPairColumns;
        private bool ShowSixColumns;
        public string valuta;
        public string currentFolder;
        public bool IsZona = false;
        public bool setImportoTotaleFormatString = true;
        public bool setImportoListinoFormatString = true;
        public OffertaRiga CurrentRiga;

        /// <summary>
        /// Returns the stored username only while a customer Guid is in session, and an empty
        /// string otherwise.
        /// </summary>
        public string GetUserName()
        {
            if (Session["OffertaCliente"] != null)
            {
                if (Session["OffertaClienteUsername"] != null)
                {
                    return Session["OffertaClienteUsername"].ToString();
                }
            }

            return "";
        }

        /// <summary>
        /// Returns false only when the value is a boxed true, so null, false or a value of another
        /// type all return true.
        /// </summary>
        public bool HideIfZona(object IsZona)
        {
            if (IsZona == null)
                return true;

            return !(IsZona is bool && ((bool)IsZona));
        }

        /// <summary>
        /// Builds the image path as percorso followed by nome, then strips "../" and ".." sequences
        /// from it. If building or replacing throws, it returns noimage.png appended to the
        /// configured folder setting instead.
        /// </summary>
        public string CheckImage(object nome, object percorso)
        {
            try
            {
                return String.Format("{1}{0}", nome, percorso).Replace(@"../", "").Replace(@"..", "").Replace(@"..\", "");
            }
            catch (Exception)
            {
            }

            return ConfigurationManager.AppSettings["g3n3r1cFOLD23r"] + "noimage.png";
        }

        /// <summary>
        /// True only for a boxed true, and null gives false; SpecialeToVisible below gives the same
        /// result for null through the type test.
        /// </summary>
        public bool NullCheck(object boolean)
        {

            if (boolean == null)
                return false;
            return (boolean is bool) && (bool)boolean;
        }

        public bool SpecialeToVisible(object isSpeciale)
        {
            return (isSpeciale is bool) && (bool)isSpeciale;
        }

        /// <summary>
        /// Every branch returns "25", whether the row is special, not special, null or not a bool.
        /// </summary>
        public string GetHeight(object IsSpeciale)
        {

            string visible = "25";
            string collapse = "25";

            if (IsSpeciale == null)
                return collapse;

            if (IsSpeciale is bool)
            {
                if ((bool)IsSpeciale)
                    return visible;
                else
                    return collapse;
            }
            else
            {
                return collapse;
            }
        }

        /// <summary>
        /// Margin of purchase over list price as a percentage, with both values required to be
        /// boxed non-zero doubles. Otherwise it returns an empty string. Example: acquisto 80 and
        /// listino 100 give (1 - 0.8) * 100 = 20, shown as "20.00 %" with the default N2.
        /// </summary>
        public string MargineAcquisto(object ImportoAcquisto, object ImportoListino)
        {
            if (ImportoAcquisto != null && ImportoAcquisto is double && ImportoListino != null && ImportoListino is double && (double)ImportoAcquisto != 0 && (double)ImportoListino != 0)
            {
                double importo = (1 - ((double)ImportoAcquisto) / (double)ImportoListino) * 100.0;
                return AggiungiPercentuali(importo);
            }
            return "";
        }

        /// <summary>
        /// Arguments must be null or boxed doubles, since unboxing any other type to double?
        /// throws, and null counts as 0. For a special row the article surcharge applies first.
        /// Example: listino 100 with a 5 special surcharge gives 105, which is then passed on with
        /// the three other surcharges.
        /// </summary>
        public string ImportoBase(object Speciale, object Maggiorazione1, object Maggiorazione2, object Maggiorazione3, object ImportoListino, object MaggiorazioneArticoloSpeciale)
        {
            if (Speciale is bool)
            {
                if ((bool)Speciale)
                {
                    double importo = ((double?)ImportoListino ?? 0) + ((double?)ImportoListino ?? 0) * ((double?)MaggiorazioneArticoloSpeciale ?? 0) / 100;
                    return AggiungiMaggiorazioni(importo, (double?)Maggiorazione1 ?? 0, (double?)Maggiorazione2 ?? 0, (double?)Maggiorazione3 ?? 0);
                }
            }
            return AggiungiMaggiorazioni((double?)ImportoListino ?? 0, (double?)Maggiorazione1 ?? 0, (double?)Maggiorazione2 ?? 0, (double?)Maggiorazione3 ?? 0);
        }

        /// <summary>
        /// The surcharges compound, each one applying to the already increased amount. Example: 100
        /// with 10, 10 and 0 gives 110, then 121, then 121, and that value goes to AggiungiValuta.
        /// </summary>
        public string AggiungiMaggiorazioni(double Importo, double Maggiorazione1, double Maggiorazione2, double Maggiorazione3)
        {
            Importo = Importo + ((Importo * Maggiorazione1) / 100);
            Importo = Importo + ((Importo * Maggiorazione2) / 100);
            Importo = Importo + ((Importo * Maggiorazione3) / 100);

            return AggiungiValuta(Importo);
        }

        /// <summary>
        /// Unit price minus purchase price, with null counting as 0. Example: 80 and 60 give 20,
        /// formatted by AggiungiValuta.
        /// </summary>
        public string MargineValore(object ImportoAcquisto, object ImportoUnitario)
        {
            return AggiungiValuta(((double?)ImportoUnitario ?? 0) - ((double?)ImportoAcquisto ?? 0));
        }

        /// <summary>
        /// Sale margin as a percentage of the unit price. Null or zero for either value gives an
        /// empty string, which also avoids dividing by zero. Example: acquisto 60 and unit price 80
        /// give (1 - 0.75) * 100 = 25, shown as "25.00 %".
        /// </summary>
        public string MargineVendita(object ImportoAcquisto, object ImportoUnitario)
        {
            double? ImportoAq = (double?)ImportoAcquisto;
            double? ImportoUnit = (double?)ImportoUnitario;

            if (ImportoAq == null || ImportoAq == 0) return "";
            if (ImportoUnit == null || ImportoUnit == 0) return "";

            double margine = (1 - (ImportoAq ?? 0) / (ImportoUnit ?? 0)) * 100;
            return AggiungiPercentuali(margine);
        }

        /// <summary>
        /// Only a boxed double gets the decimal setting and the " %" suffix. Any other object
        /// returns its plain ToString() with no percent sign.
        /// </summary>
        public string AggiungiPercentuali(object numero)
        {
            if (numero == null)
                return "";

            if (numero is double)
                return string.Format("{0} %", VisibilitaDecimaliConverter((double)numero, false));

            return numero.ToString();
        }
    }
}
