/*
 * Serves a page that lists offers and their attachments. It is reached either with an existing
 * login session or with a signed link that carries iQuoteUser and Signature in the query string.
 * Page_Init checks the signature, logs the session in as a shared account and may open a
 * password-change popup. Page_Load then redirects users who still have no session login, refreshes
 * the offers data source and builds the controllers over a database context shared per session id.
 * When the offers grid binds, it expands the first row and puts that offer's attachments and
 * language in session, where the attachment grid and download buttons read them. Culture choice,
 * logout and password change also pass their state through session keys, so each handler depends
 * on what earlier steps stored there.
 */
using DevExpress.Web;
using velsaVex.DAL;
using velsaVex.Models; 
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Data.Entity;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Threading;
using System.Linq.Expressions;
using System.Globalization;
using System.Web.Http;

namespace velsaVex.Frontend
{
    public partial class SalesforceOfferDocuments : System.Web.UI.Page
    {
        #region Privates fields
        /// <summary>
        /// Built in Page_Load over the per-session context and rebuilt in the detail-row handler if
        /// still null; Dispose(bool) disposes it.
        /// </summary>
        public Controllers.AllegatoController AttachmentController;
        /// <summary>
        /// Built alongside AttachmentController over the same context; Dispose(bool) does not
        /// dispose this one.
        /// </summary>
        public Controllers.LinguaController LanguageController;
        /// <summary>
        /// Per-request copy of the session's shared context, filled on first use by GetDbContext
        /// and reused for the rest of the request.
        /// </summary>
        private IQuoteContext db = null;
        /// <summary>
        /// Fixed Italian culture that FormatImporto passes to ToString, so amounts use Italian
        /// separators whatever the thread culture is.
        /// </summary>
        private CultureInfo culture = CultureInfo.CreateSpecificCulture("it-IT");
        #endregion

        #region New Dictionary
        public static Dictionary<string, IQuoteContext> ContextsBySession = new Dictionary<string, IQuoteContext>();
        /// <summary>
        /// Returns the context shared by all requests of this session. It looks up
        /// MainPage.contextsBySession by SessionID and adds a new context when none is there, so
        /// later requests of the same session get the same instance back.
        /// </summary>
        private IQuoteContext GetDbContext()
        {
            if (db == null)
            {
                // The lock on the static dictionary keeps two concurrent requests of one session
                // from both missing the key and both calling Add, where the second Add would throw
                // on the duplicate key.
                lock (MainPage.contextsBySession) {
                var match = MainPage.contextsBySession.Where(kv => kv.Key == Context.Session.SessionID);
                // Where never returns null, so the Count check alone decides between reuse and
                // creation.
                if (match != null && match.Count() > 0) db = match.First().Value;
                else
                {
                    db = new IQuoteContext();
                    MainPage.contextsBySession.Add(Context.Session.SessionID, db);
                }
                }

            }
            return db;
        }
        #endregion
        protected void Page_Init(object sender, EventArgs e)
        {
            var iQuoteUser = Request.QueryString["iQuoteUser"];
            var Signature = Request.QueryString["Signature"];
            if (Signature != null)
            {

                // A separate tenant context, disposed at the end of this block and distinct from
                // the per-session context used by the rest of the page.
                using (var db = new velsaVex.DAL.IQuoteContext(tenantName: velsaVex.DAL.IQuoteContext.TENANTIQUOTENAME))
                {
                    var documentsBll = new velsaVex.BLL.SalesforceDocumentsBLL();
                    // The result is nullable; when no offer exists for this CRM id, HasValue is
                    // false and the session is not logged in.
                    var offerta = documentsBll.GetLastOfferByCRMID(iQuoteUser, db);

                    // The signature must equal the hex HMAC-SHA256 of iQuoteUser keyed with Salt,
                    // where a missing iQuoteUser is hashed as the empty string; string.Equals is
                    // ordinal, so the hex letter case must match exactly.
                    if (offerta.HasValue && ArticleImport.CustomerLogger.ComputeHmacSha256Hex(iQuoteUser ?? "", DAL.IQuoteContext.Salt).Equals(Signature))
                    {

                        // A valid signed request logs in as the account whose LogName is
                        // "salesforce" (case-insensitive) and whose Status is not
                        // Stato.Cancellato; if no such account exists, the session stays logged
                        // out.
                        var user = db.LoginUsers.FirstOrDefault(f => f.LogName.Equals("salesforce", StringComparison.OrdinalIgnoreCase) && f.Status != velsaVex.Models.Stato.Cancellato);
                        if (user != null)
                        {
                            // These two keys are what the rest of the page checks to decide
                            // whether the session is logged in and whether a password change is
                            // pending.
                            Session["session_login_user"] = user.Id;
                            Session["session_change_pwd"] = user.CambioPassword;
                        }
                    }
                }



            }
            else
            {
                // An unsigned request without a logged-in user leaves Init here; Page_Load then
                // sends it to the login page. A signed request with a bad signature does not
                // return and falls through to the checks below.
                if (Session == null || (Session != null && Session["session_login_user"] == null))
                    return;
            }

            // Pressing Enter in the form activates DoNothing instead of whichever submit button
            // would otherwise be the default.
            Form.DefaultButton =
            this.DoNothing.UniqueID;

            // The null check has to come first: the bool cast throws on a null value, and
            // CambioPassword may have been stored as null.
            if (Session["session_login_user"] != null
             && Session["session_change_pwd"] != null
             && (bool)Session["session_change_pwd"])
            {
                // The popup is set to show before the user is reloaded, so it still opens on this
                // request even if the reload below clears the flag.
                AddEditWindow.ShowOnPageLoad = true;

                Guid idUser = (Guid)Session["session_login_user"];
                if (idUser != Guid.Empty)
                {
                    var controller = new velsaVex.Controllers.LoginController();
                    LoginUser loginUser = controller.FindLoginUserById(idUser);
                    if (loginUser != null)
                    {
                        // A user who no longer needs a password change has the flag cleared, so
                        // ButtonOK_Click and later requests treat the change as done.
                        if (loginUser.CambioPassword != null && loginUser.CambioPassword == false)
                            Session["session_change_pwd"] = null;
                        else
                        {
                            // Kept in session for IsNewPasswordValid, which compares the old
                            // password against it, and for ButtonOK_Click, which saves the new
                            // password on this object.
                            this.Session["session_cambio_pwd_login_user"] = loginUser;
                        }

                    }
                }

            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            // iQuoteUser is kept as url_referer before the redirect. Callbacks are not redirected
            // and continue through the rest of Page_Load.
            if (Session["session_login_user"] == null)
            {
                Session.Add("url_referer", Request.QueryString["iQuoteUser"]);
                if (!Page.IsCallback)
                {
                    // The single-argument Response.Redirect ends the response, so nothing below
                    // runs for a non-callback request without a login.
                    Response.Redirect(string.Format("{0}/Login", ConfigurationManager.AppSettings["iQuoteVirtualDirectory"]));
                }
            }


            if (!IsPostBack)
            {
                // On a first load that fails the check, the whole of Page_Load returns, so the
                // context and controllers below are not created.
                if (!Account.Util.CheckAuth(Request, Context))
                {
                    return;
                }
                // Writing a new value under the data source's CacheKeyDependency invalidates
                // ObjectDataSource1's cached data, so each first load reads the offers again.
                this.Cache[ObjectDataSource1.CacheKeyDependency] = DateTime.Now;
            }
            // GetDbContext also fills the db field, and the controllers below are built on that
            // field; dbints refers to the same object.
            var dbints = GetDbContext();

            AttachmentController = new Controllers.AllegatoController(db);
            LanguageController = new Controllers.LinguaController(db);

            UserNameLabel.Text = GetUserName();
            CodiceOfferta.Text = Request.QueryString["iQuoteUser"];
        }

        #region CheckBrowser
        /// <summary>
        /// Returns session_username only when a login user is also in session, and the empty string
        /// otherwise.
        /// </summary>
        public string GetUserName()
        {

            if (Session["session_login_user"] != null)
            {
                if (Session["session_username"] != null)
                    return Session["session_username"].ToString();
           }
            return "";
        }
        #endregion

        #region Util

        /// <summary>
        /// Bytes are turned into kilobytes rounded to whole numbers with Math.Round's default
        /// half-to-even rule: 1536 gives 1.5 and then "2 (kB)", while 2560 gives 2.5 and then "2
        /// (kB)". The (long?) cast needs a boxed long, so a boxed int here throws
        /// InvalidCastException.
        /// </summary>
        public string FromByteToKb(object bytes)
        {
            if (bytes == null)
                return "";
            if ((long?)bytes == 0)
                return "0 (kB)";
            return string.Format("{0} (kB)", Math.Round(Convert.ToDouble(bytes) / 1024, 0));
        }

        /// <summary>
        /// Only a boxed double is formatted; null or any other type gives "0,00" without a
        /// currency. For example, 1234.5 with "EUR" and (byte)2 gives "EUR 1.234,50". A null
        /// currency leaves a leading space, as in " 1.234,50". As a side effect, the last string
        /// currency seen is stored in ValutaImporto.
        /// </summary>
        public string FormatImporto(object importo, object valuta, object decimali)
        {
            var valutaImporto = "";

            if (importo == null)
                return "0,00";
            if (valuta != null && valuta is string)
            {
                Session["ValutaImporto"] = valuta.ToString();
                valutaImporto = valuta.ToString();
            }

            if (importo is double)
                return string.Format("{0} {1}", valutaImporto, ((double)importo).ToString(this.VisibilitaDecimaliConverter(decimali), culture));

            return "0,00";
        }

        /// <summary>
        /// Turns a decimals count into a numeric format string: 0, 1 and 2 map to n0, n1 and n2.
        /// Any other byte value is recorded in QuoteDecimali and falls back to n2, as do null and
        /// non-byte values. A boxed byte matches byte? here.
        /// </summary>
        public string VisibilitaDecimaliConverter(object decimali)
        {
            string formato = "n2";
            if (decimali == null)
                return formato;
            if (decimali is byte?)
            {
                switch ((byte?)decimali)
                {
                    case 0:
                        return "n0";
                    case 1:
                        return "n1";
                    case 2:
                        return "n2";
                    default:
                        this.Session["QuoteDecimali"] = decimali;
                        break;
                }
            }
            return formato;
        }
        /// <summary>
        /// A missing key makes GetString return null, and that null is returned as is; the resource
        /// name itself comes back only when the lookup throws.
        /// </summary>
        public string GetResourceValue(string resourceName)
        {
            try
            {
                return Resources.velsaVexResource.ResourceManager.GetString(resourceName);
            }
            catch (Exception)
            {

            }
            return resourceName;
        }
        /// <summary>
        /// A boxed int is read as a StatoScadenza value. InScadenza and Scaduta return their
        /// localized texts, while NessunaScadenza, other values, non-int input and null all return
        /// the empty string.
        /// </summary>
        public string GetWarningState(object value)
        {
            try
            {
                if (value != null)
                {
                    if (value is int)
                    {

                        switch ((StatoScadenza)(int)value)
                        {
                            case StatoScadenza.NessunaScadenza:
                                break;
                            case StatoScadenza.InScadenza:
                                return Resources.velsaVexResource.Expiring;
                            case StatoScadenza.Scaduta:
                                return Resources.velsaVexResource.Expired;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return string.Empty;
        }
        #endregion

        #region Gestione GridView Tabella degli ordini
        /// <summary>
        /// Funzioni legata all'espansione dei dettagli
        /// </summary>
        protected void ASPxGridView1_DetailRowExpandedChanged(object sender,
           DevExpress.Web.ASPxGridViewDetailRowEventArgs e)
        {
            // On expansion, the offer's attachment list and language are put in session, where
            // GridAllegati_Init and the other detail controls read them.
            if (e.Expanded)
            {
                // GetRow returns the bound data object for the visible index, and the cast assumes
                // the grid is bound to OffertaTestata rows.
                var offerta = (OffertaTestata)GridListaOfferte.GetRow(e.VisibleIndex);

                List<Lingua> lingue = null;
                // Default languages are fetched only while the session has none, so later
                // expansions keep the list stored the first time.
                if (Session["session_lingue"] == null)
                    lingue = LanguageController.GetDefaultLanguages();

                if (AttachmentController == null)
                    AttachmentController = new Controllers.AllegatoController(db);

                if (LanguageController == null)
                    LanguageController = new Controllers.LinguaController(db);

                // Rebuilt on every expansion, so the session always holds the attachments of the
                // most recently expanded offer.
                List<Allegato> allegati = AttachmentController.GetFilteredAllegatiByOfferta(offerta.Id);
                Session["pdp_aspxgridview_allegati"] = allegati;
                if (lingue != null) Session["session_lingue"] = lingue;
                if (offerta.RifLanguage != null)
                    Session["session_lingua"] = offerta.RifLanguage.Id;
            

            }
        }

        /// <summary>
        /// Expands the first row and calls the expansion handler directly with index 0, so the
        /// first offer's attachments and language are in session when the detail grids initialise.
        /// An empty grid or any failure is swallowed, and the page renders without detail data.
        /// </summary>
        protected void GridListaOfferte_DataBound(object sender, EventArgs e)
        {
            try
            {
                GridListaOfferte.DetailRows.ExpandRow(0);
                ASPxGridView1_DetailRowExpandedChanged(null, new ASPxGridViewDetailRowEventArgs(0, true));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the unit configuration XML as a list of items that map a property id (Chiave) to a
        /// target unit id (Valore). It sets each matching property's UmFinale and converts int and
        /// double values into that unit. Empty configuration or XML that fails to parse leaves
        /// every property unchanged.
        /// </summary>
        public void ConvertiMisureProprieta(List<ProprietaIstanzaTestataOfferta> ProprietaOffertaTestata, ConfigurazioneUnitaMisura Configurazione)
        {
            if (Configurazione == null || (Configurazione != null && String.IsNullOrEmpty(Configurazione.Valore)))
                return;

            List<ConfigurazioneUnitaMisuraItem> ConfigurazioneUnitaMisura = null;
            try
            {
                ConfigurazioneUnitaMisura = Models.ConfigurazioneUnitaMisura.DeserializeXml<List<ConfigurazioneUnitaMisuraItem>>(Configurazione.Valore, typeof(List<ConfigurazioneUnitaMisuraItem>));
            }
            catch
            {

            }
            if (ConfigurazioneUnitaMisura != null)
            {
                if (ConfigurazioneUnitaMisura.Count > 0)
                {
                    var controllerUm = new Controllers.UnitaMisuraController();
                    foreach (var prop in ProprietaOffertaTestata)
                    {
                        if (prop.Proprieta == null)
                            continue;
                        // Entries are matched on the string form of the property id; when several
                        // entries share a key, the first one wins.
                        var valoreUm = ConfigurazioneUnitaMisura.FirstOrDefault(w => w.Chiave == prop.Proprieta.Id.ToString())?.Valore;
                        // With no matching entry, or an empty Guid, the property keeps whatever
                        // UmFinale it already had.
                        if (valoreUm != null && valoreUm != Guid.Empty)
                        {
                            prop.Proprieta.UmFinale = controllerUm.GetById(valoreUm ?? Guid.Empty);
                        }
                        // Conversion needs both a source and a target unit; a property missing
                        // either is left as is.
                        if (prop.Proprieta.Um == null) continue;
                        if (prop.Proprieta.UmFinale == null) continue;
                        
                        if (prop.ValueType == ValueTypes.TypeDouble || prop.ValueType == ValueTypes.TypeInt)
                        {

                            this.ConverteUnitaMisuraProprietaIstanza(prop);
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Converts a value by dividing by the source unit's RapportoUnita and multiplying by the
        /// target's. A double 2500 with ratios 1000 and 1 becomes 2.5. An int 2500 with ratios 1000
        /// and 100 becomes 250. Int results go through Convert.ToInt32, which rounds half to even,
        /// so 2.5 becomes 2. Any exception in a branch is swallowed and leaves that value
        /// unchanged.
        /// </summary>
        private void ConverteUnitaMisuraProprietaIstanza(ProprietaIstanzaTestataOfferta ProprietaOffertaTestata)
        {
            if (ProprietaOffertaTestata == null)
                return;

            if (ProprietaOffertaTestata.Proprieta == null)
                return;
            if (ProprietaOffertaTestata.Proprieta.Um == null)
                return;
            if (ProprietaOffertaTestata.Proprieta.UmFinale == null)
                return;

            if (ProprietaOffertaTestata.ValueType == ValueTypes.TypeInt)
            {
                double? destValue = null;
                try
                {
                    if (ProprietaOffertaTestata.IntValue == null
                        || (ProprietaOffertaTestata.IntValue != null && ProprietaOffertaTestata.IntValue.ToString() == string.Empty))
                        return;

                    // The value goes through ToString and double.Parse in the current culture,
                    // which round-trips because both steps use the same culture.
                    destValue = double.Parse(ProprietaOffertaTestata.IntValue.ToString());

                    if (destValue != null)
                    {
                        destValue = destValue / ProprietaOffertaTestata.Proprieta.Um.RapportoUnita;
                        destValue = destValue * ProprietaOffertaTestata.Proprieta.UmFinale.RapportoUnita;
                        ProprietaOffertaTestata.IntValue = Convert.ToInt32(destValue);
                    }
                }
                catch (Exception)
                {

                }
            }

            // A separate if rather than else-if, but one ValueType cannot match both branches, so
            // at most one conversion runs.
            if (ProprietaOffertaTestata.ValueType == ValueTypes.TypeDouble)
            {
                double? destValue = null;
                try
                {
                    if (ProprietaOffertaTestata.DblValue == null
                        || (ProprietaOffertaTestata.DblValue != null && ProprietaOffertaTestata.DblValue.ToString() == string.Empty))
                        return;

                    destValue = double.Parse(ProprietaOffertaTestata.DblValue.ToString());

                    if (destValue != null)
                    {
                        destValue = destValue / ProprietaOffertaTestata.Proprieta.Um.RapportoUnita;
                        destValue = destValue * ProprietaOffertaTestata.Proprieta.UmFinale.RapportoUnita;
                        ProprietaOffertaTestata.DblValue = destValue;
                    }
                }
                catch (Exception)
                {


                }
            }

        }

        /// <summary>
        /// Binds from the list that the expansion handler stored; when nothing is stored yet, the
        /// grid binds to null and shows no rows.
        /// </summary>
        protected void GridAllegati_Init(object sender, EventArgs e)
        {
            ((ASPxGridView)sender).DataSource = (List<Allegato>)Session["pdp_aspxgridview_allegati"];
            ((ASPxGridView)sender).DataBind();
        }
        #endregion

        #region Gestione Allegati
        /// <summary>
        /// The download link is visible only when the row has a DBFileId and MediaController
        /// reports access (Item1 true) for the session user. It is hidden when there is no id, when
        /// access is denied, or on any exception, such as no logged-in user or an id that is not a
        /// Guid.
        /// </summary>
        protected void AttachmentButton_Init(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton pdpLinkButtonScarica = (LinkButton)sender;
                try
                {
                    var gridButtons = (GridViewDataItemTemplateContainer)pdpLinkButtonScarica.NamingContainer;
                    var idAllegato = gridButtons.Grid.GetRowValues(gridButtons.VisibleIndex, "DBFileId");
                    if (!string.IsNullOrEmpty(idAllegato?.ToString()))
                    {
                        var controller = new Controllers.MediaController();

                        // The session user's id is passed, so access is decided per user and not
                        // per file alone.
                        var fileData = controller.GetAttachmentPath(Guid.Parse(idAllegato.ToString()), Guid.Parse(Session["session_login_user"].ToString()));
                        pdpLinkButtonScarica.Visible = fileData?.Item1 == true;
                    }
                    else
                    {
                        pdpLinkButtonScarica.Visible = false;
                    }
                }
                catch (Exception)
                {
                    pdpLinkButtonScarica.Visible = false;
                }
            }
        }

        /// <summary>
        /// Permette il recupero fisico di un allegato collegato ad un progetto
        /// </summary>
        protected void AttachmentButton_Click(object sender, EventArgs e)
        {
            // Fetches the attachment for the row's DBFileId. When access is granted (Item1), a
            // non-empty local path (Item2) is streamed as a download; otherwise Item3, if present,
            // is used as a redirect target. Response.End stops the rest of the page in both cases.
            if (sender is LinkButton)
            {
                LinkButton pdpLinkButtonScarica = (LinkButton)sender;
                var gridButtons = (GridViewDataItemTemplateContainer)pdpLinkButtonScarica.NamingContainer;
                var idAllegato = gridButtons.Grid.GetRowValues(gridButtons.VisibleIndex, "DBFileId");

                if (!string.IsNullOrEmpty(idAllegato?.ToString()))
                {
                    var controller = new Controllers.MediaController();

                    var fileData = controller.GetAttachmentPath(Guid.Parse(idAllegato.ToString()), Guid.Parse(Session["session_login_user"].ToString()));

                    if (fileData != null && fileData.Item1)
                    {
                        if (!string.IsNullOrEmpty(fileData.Item2))
                        {
                            Response.Clear();
                            Response.ContentType = "application/octet-stream";
                            // Only the file name part of the path is sent, so the server's
                            // directory does not appear in the download name.
                            Response.AppendHeader("Content-Disposition", "attachment; filename=" + Path.GetFileName(fileData.Item2));
                            Response.TransmitFile(fileData.Item2);
                            Response.End();
                        }
                        else if (fileData.Item3 != null)
                        {
                            Response.Clear();
                            Response.Redirect(fileData.Item3.ToString());
                            Response.End();
                        }
                    }
                }
            }
        }
        #endregion

        #region Dispose & Cultura
        /// <summary>
        /// Disposes AttachmentController but not the db context; that context lives in the
        /// per-session dictionary and later requests of the session keep using it.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (AttachmentController != null) AttachmentController.Dispose();
            }
        }

        /// <summary>
        /// When the DevExpress UI-culture request value is the literal "param_culture", the posted
        /// form field with that name holds the chosen culture. Only the six listed names are
        /// applied; any other value is ignored.
        /// </summary>
        protected override void InitializeCulture()
        {
            if (Request[DXCultureInfo.UICultureNameKey] != null)
            {

                if (Request[DXCultureInfo.UICultureNameKey].Equals("param_culture"))
                {
                    switch (Request.Form[Request[DXCultureInfo.UICultureNameKey]])
                    {
                        case "en-GB":
                            SetCulture("en-GB", "en-GB");
                            break;
                        case "en-US":
                            SetCulture("en-US", "en-US");
                            break;
                        case "fr-FR":
                            SetCulture("fr-FR", "fr-FR");
                            break;
                        case "pt-BR":
                            SetCulture("pt-BR", "pt-BR");
                            break;
                        case "zh-TW":
                            SetCulture("zh-TW", "zh-TW");
                            break;
                        case "it-IT":
                            SetCulture("it-IT", "it-IT");
                            break;
                    }
                }
            }
            // Runs on every request after the switch, so a choice stored by SetCulture on an
            // earlier request is applied to this request's thread as well.
            if (Session["session_culture"] != null && Session["session_locale"] != null)
            {
                Thread.CurrentThread.CurrentUICulture = (CultureInfo)Session["session_culture"];
                Thread.CurrentThread.CurrentCulture = (CultureInfo)Session["session_locale"];
            }

        }
        /// <summary>
        /// Applies the culture to the current thread and stores both values in session, which is
        /// how InitializeCulture and ComboboxLingua_Load find the choice on later requests.
        /// </summary>
        protected void SetCulture(string name, string locale)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
            Thread.CurrentThread.CurrentCulture = new CultureInfo(locale);
            Session["session_culture"] = Thread.CurrentThread.CurrentUICulture;
            Session["session_locale"] = Thread.CurrentThread.CurrentCulture;
        }
        #endregion

        #region Lingua
        /// <summary>
        /// Gives each item a flag image named after its value, then selects the item for the
        /// session locale, or for the thread culture when no session locale exists. The indices
        /// assume the item order en-GB, en-US, zh-TW, fr-FR, pt-BR, it-IT; any other culture leaves
        /// the selection unchanged.
        /// </summary>
        protected void ComboboxLingua_Load(object sender, EventArgs e)
        {
            foreach (ListEditItem item in ComboboxLingua.Items)
            {
                item.ImageUrl = ConfigurationManager.AppSettings["iQuoteVirtualDirectory"] + "/Css/images/lingue/" + item.Value?.ToString() + ".png";
            }
            if (Session["session_locale"] != null)
            {
                if (((CultureInfo)Session["session_locale"]).Name == "en-GB")
                    ComboboxLingua.SelectedIndex = 0;
                if (((CultureInfo)Session["session_locale"]).Name == "en-US")
                    ComboboxLingua.SelectedIndex = 1;
                if (((CultureInfo)Session["session_locale"]).Name == CultureInfo.GetCultureInfo("zh-TW").Name)
                    ComboboxLingua.SelectedIndex = 2;
                if (((CultureInfo)Session["session_locale"]).Name == "fr-FR")
                    ComboboxLingua.SelectedIndex = 3;
                if (((CultureInfo)Session["session_locale"]).Name == "pt-BR")
                    ComboboxLingua.SelectedIndex = 4;
                if (((CultureInfo)Session["session_locale"]).Name == "it-IT")
                    ComboboxLingua.SelectedIndex = 5;
            }
            else
            {
                if (Thread.CurrentThread.CurrentCulture.Name == "en-GB")
                    ComboboxLingua.SelectedIndex = 0;
                if (Thread.CurrentThread.CurrentCulture.Name == "en-US")
                    ComboboxLingua.SelectedIndex = 1;
                if (Thread.CurrentThread.CurrentCulture.Name == CultureInfo.GetCultureInfo("zh-TW").Name)
                    ComboboxLingua.SelectedIndex = 2;
                if (Thread.CurrentThread.CurrentCulture.Name == "fr-FR")
                    ComboboxLingua.SelectedIndex = 3;
                if (Thread.CurrentThread.CurrentCulture.Name == "pt-BR")
                    ComboboxLingua.SelectedIndex = 4;
                if (Thread.CurrentThread.CurrentCulture.Name == "it-IT")
                    ComboboxLingua.SelectedIndex = 5;
            }

        }
        /// <summary>
        /// Clears the page's session keys one by one, then abandons the session and redirects to
        /// the login page. Abandon takes effect at the end of the request, so RemoveAll empties the
        /// session for the rest of this one.
        /// </summary>
        protected void ButtonLogout_Click(object sender, EventArgs e)
        {
            Session["session_lingua"] = null;
            Session["session_lingue"] = null;
            Session["ValutaImporto"] = null;
            Session["QuoteDecimali"] = null;
            Session["session_lingue"] = null;
            Session["session_tipologie"] = null;
            Session["pdp_aspxgridview_lista_progetti"] = null;
            Session["session_list_offer_versions"] = null;
            Session["pdp_aspxgridview_allegati"] = null;
            Session["session_config_importi"] = null;
            Session["session_config_unita_misure"] = null;
            Session["session_config_unita_misure"] = null;
            Session["session_culture"] = null;
            Session["session_locale"] = null;
            Session["session_user_sel_id"] = null;
            Session["DBFileId"] = null;
            Session["session_lingue"] = null;
            Session["session_user_role"] = null;
            Session["session_tipologia_protetta_id"] = null;
            Session["session_blocca_valori_proprieta"] = null;
            Session["session_config_unita_misura_automatico"] = null;
            Session["session_config_unita_misura_automatico_quotazione"] = null;
            Session["session_config_unita_misura_automatico_quotazione_esportazione"] = null;
            Session["session_tipologia_wallet_estrai_solo_executable"] = null;
            Session["session_tipologia_wallet_estrai_solo_executable_crea_quotazione"] = null;
            Session["session_tipologia_wallet_estrai_solo_executable_ricerca_progetti"] = null;
            Session["session_tipologia_categorie_wallet_visibile"] = null;
            Session["session_tipologia_categorie_wallet_visibile_crea_quotazione"] = null;
            Session["session_tipologia_categorie_wallet_visibile_ricerca_progetti"] = null;
            Session["session_login_user"] = null;
            Session["session_username"] = null;
            Session["session_user_sel_id"] = null;
            Session["session_user_role"] = null;
            Session["session_change_pwd"] = null;
            Session["url_referer"] = null;
            this.Context.Session.Abandon();
            Session.RemoveAll();
            Session.Abandon();

            Response.Redirect(string.Format("{0}/Login", ConfigurationManager.AppSettings["iQuoteVirtualDirectory"]));
        }
        #endregion

        #region GestioneDelCambioPassword
        /// <summary>
        /// Each guard reloads the page through a redirect that ends the response, so a save only
        /// happens when the popup is showing, a user is logged in and a change is pending.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            if (!AddEditWindow.ShowOnPageLoad)
                Response.Redirect(Request.RawUrl);
            if (Session["session_login_user"] == null)
                Response.Redirect(Request.RawUrl);

            if (Session["session_change_pwd"] == null)
                Response.Redirect(Request.RawUrl);

            // Invalid input shows an error script and leaves the popup open without saving.
            if (!IsNewPasswordValid()) return;

            LoginUser loginUser = null;
            if (Session["session_cambio_pwd_login_user"] != null && Session["session_cambio_pwd_login_user"] is LoginUser)
                loginUser = (LoginUser)Session["session_cambio_pwd_login_user"];
            else return;


            // The new password and the cleared change flag are set on the session copy of the
            // user, and PutLoginUser saves that copy. When the save throws, an error is shown and
            // the session flag stays set.
            loginUser.CambioPassword = false; loginUser.LogPwd = NewPasswordTextBox.Text;
            var controller = new velsaVex.Controllers.LoginController();

            //cambio password
            try
            {
                var result = controller.PutLoginUser(loginUser.Id, loginUser);
            }
            catch
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "showError('" + Resources.velsaVexResource.SaveError + "');", true);
                return;
            }

            // Clearing the flag before the reload keeps Page_Init from opening the popup again.
            Session["session_change_pwd"] = null;
            AddEditWindow.ShowOnPageLoad = false;
            Form.DefaultButton = null;

            Response.Redirect(Request.RawUrl);

        }

        /// <summary>
        /// Checks run in order: the old password must be entered, and both new fields must be at
        /// least 6 characters ("abc12" fails). Then the new entries must match each other and the
        /// old password must equal the stored LogPwd. Any failure after the length check, including
        /// a wrong old password, shows the NewPasswordNotEquals message.
        /// </summary>
        public bool IsNewPasswordValid()
        {
            LoginUser loginUser = null;
            if (Session["session_cambio_pwd_login_user"] != null && Session["session_cambio_pwd_login_user"] is LoginUser)
                loginUser = (LoginUser)Session["session_cambio_pwd_login_user"];
            else return false;

            if (string.IsNullOrEmpty(OldPasswordTextBox.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "showError('" + Resources.velsaVexResource.InsertCurrentPassword + "');", true);
                return false;
            }
            if (string.IsNullOrEmpty(NewPasswordTextBox.Text)
                    || (NewPasswordTextBox.Text != null && NewPasswordTextBox.Text.Length < 6)
                || string.IsNullOrEmpty(RepeatedNewPasswordTextBox.Text)
                    || (RepeatedNewPasswordTextBox.Text != null && RepeatedNewPasswordTextBox.Text.Length < 6))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "showError('" + Resources.velsaVexResource.PasswordLength + "');", true);
                return false;
            }

            if (NewPasswordTextBox.Text.Equals(RepeatedNewPasswordTextBox.Text))
            {
                if (loginUser.LogPwd == OldPasswordTextBox.Text)
                {
                    return true;
                }
            }
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "showError('" + Resources.velsaVexResource.NewPasswordNotEquals + "');", true);
            return false;
        }
        #endregion
       
        #region Converter
        /// <summary>
        /// Returns Descrizione for a Country object and null for null or any other type.
        /// </summary>
        public string GetCountryName(object Country)
        {
            if (Country != null)
            {
                if (Country is Country)
                {
                    return ((Country)Country).Descrizione;
                }
            }
            return null;
        }
        /// <summary>
        /// Maps each known TipoAllegato value to its localized label; an unlisted value or a
        /// non-TipoAllegato input returns null.
        /// </summary>
        public string TipoAllegatoToString(object TipoAllegato)
        {
            if (TipoAllegato is TipoAllegato)
            {
                switch ((TipoAllegato)TipoAllegato)
                {
                    case Models.TipoAllegato.Allegato:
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
        /// A null version is shown as "V 0"; any other value uses its own ToString.
        /// </summary>
        public string RetrieveVersionNumber(object VersionNumber)
        {
            if (VersionNumber == null)
            {
                return "V 0";
            }

            return VersionNumber.ToString();
        }
        #endregion

        #region Gestione Storico
        /// <summary>
        /// Binds from the version list in session; without one, the grid is bound to null and shows
        /// no rows.
        /// </summary>
        protected void GridVersions_Init(object sender, EventArgs e)
        {
            ((ASPxGridView)sender).DataSource = (List<OffertaTestata>)Session["session_list_offer_versions"];
            ((ASPxGridView)sender).DataBind();
        }

        /// <summary>
        /// The versions tab is hidden when the URL already targets a specific version through
        /// VersioneId.
        /// </summary>
        public bool VersionsTabVisible()
        {
            if (Request.QueryString["VersioneId"] != null) return false;

            return true;
        }


        #endregion

        /// <summary>
        /// Returns the position of the first element whose Id equals el1.Id. Ids [A, B, C] with el1
        /// B give 1; with no match the loop runs to the end and returns the list count, 3. A null
        /// list or a null el1 throws, and the catch turns that into -1.
        /// </summary>
        private int GetPreferenzeReportIndex(List<PreferenzeReport> preferenze, PreferenzeReport el1)
        {
            try
            {
                var index = 0;

                foreach (var item in preferenze)
                {
                    if (item.Id == el1.Id)
                        break;

                    index++;
                }


                return index;
            }
            catch
            {
                return -1;
            }
        }
    }
}
