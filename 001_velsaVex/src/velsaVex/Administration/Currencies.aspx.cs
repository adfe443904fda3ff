/*
 * Code-behind for an administration page where the current tenant adds, edits, deletes and
 * re-rates currencies shown in a DevExpress grid. Page_Load keeps a token in both ViewState and
 * Session to spot a repeated postback, and ButtonOK_Click skips saving when that flag is set. A
 * save writes the currency through ValutaController and the tenant's unit ratio through
 * TenantValutaController, looked up by the session's idTenant value. RefreshRatios downloads a CSV
 * of rates from the configured forex server and writes each parsed nonzero rate into the tenant's
 * ratio records. Saving, deleting and refreshing one ratio end by redirecting to the same URL,
 * which reloads the page.
 */
namespace velsaVex.Administration
{
    using DevExpress.Web;
    using velsaVex.Controllers;
    using velsaVex.Enums;
    using velsaVex.Models;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;
    using System.Net;
    using System.Globalization;
    using System.Linq;
    using System.Web.Configuration;
    using System.Web.Http;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Resources;

    public class Currencies : BaseClass
    {
        /// <summary>
        /// Set by Page_Load when the posted ViewState token differs from the one in Session, or
        /// when reading either token throws; ButtonOK_Click then returns without saving.
        /// </summary>
        public bool IsPageRefresh;

        protected ASPxGridView GridValute;
        protected HiddenField IdEditedObject;
        protected ASPxPopupControl AddEditWindow;
        protected ASPxTextBox TextBoxSigla;
        protected ASPxTextBox TextBoxDescrizione;
        protected ASPxSpinEdit TextBoxRapportoUnita;
        protected Button ButtonOK;
        protected Button Cancel;
        protected ObjectDataSource CurrenciesDataSource;

        public Currencies()
        {
        }

        protected void Page_Init(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // First request: the same new token goes into both places so the next postback can
                // compare them.
                this.ViewState["Token"] = Guid.NewGuid().ToString();
                Session["Token"] = this.ViewState["Token"].ToString();
            }
            else
            {
                try
                {
                    // A postback built from the latest rendered form carries the token last
                    // written to Session; a form posted a second time carries an older ViewState
                    // token, so the comparison fails and the postback is treated as a refresh.
                    if (this.ViewState["Token"].ToString() != Session["Token"].ToString())
                    {
                        this.IsPageRefresh = true;
                    }

                    // The token is rotated on every postback, so each rendered form can pass the
                    // check only once.
                    Session["Token"] = Guid.NewGuid().ToString();
                    this.ViewState["Token"] = Session["Token"].ToString();
                }
                catch (Exception)
                {
                    // A missing token in ViewState or Session makes ToString throw; that case also
                    // counts as a refresh, and the tokens are not reissued here.
                    this.IsPageRefresh = true;
                }
            }

            bool ForzaRedirect = false;
            // Any value under E_HStr is consumed once and forces a fresh load of this page under
            // the TheAppPath setting; the true argument ends the current response.
            if (Session["E_HStr"] != null)
            {
                Session.Remove("E_HStr");
                ForzaRedirect = true;
            }
            if (ForzaRedirect == true)
            {

                Response.Redirect(string.Format(@"{0}Administration/Currencies.aspx", System.Configuration.ConfigurationManager.AppSettings["TheAppPath"]), true);
            }

            // Pressing Enter in the form submits through ButtonOK.
            this.Page.Form.DefaultButton = this.ButtonOK.UniqueID;
        }

        /// <summary>
        /// Checks the popup fields in order and stops at the first failure, registering a client
        /// alert with a localized message and returning false. checksigla asks ValutaController
        /// whether the code already exists; callers pass true for inserts and for edits that change
        /// the code, so an unchanged code is not flagged as its own duplicate. The description is
        /// not checked.
        /// </summary>
        public bool ValidateTextBoxes(bool checksigla)
        {
            if (string.IsNullOrEmpty(this.TextBoxSigla.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SignCantEmpty + "')", true);
                return false;
            }

            if (checksigla == true)
            {
                ValutaController vc = new ValutaController();
                if (vc.SiglaExists(this.TextBoxSigla.Text))
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SignExists + "')", true);
                    return false;
                }
            }

            try
            {
                // The result is discarded; only whether the text converts under the current server
                // culture matters, so for example "1.5" and "1,5" are judged by that culture's
                // decimal separator.
                Convert.ToDouble(this.TextBoxRapportoUnita.Text);
            }
            catch (Exception)
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.RatioUnitsNotValid + "')", true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// An empty IdEditedObject means insert, otherwise edit of the currency with that Id.
        /// Insert posts the currency, then posts a new tenant link carrying the ratio. Edit reloads
        /// the currency from the grid's data source, puts the changes, then updates the tenant's
        /// link or creates it if absent. Any controller exception shows a save-error alert and
        /// stops; on success ClearValues redirects.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            if (this.IsPageRefresh)
            {
                return;
            }

            TenantController tc = new TenantController();
            ValutaController vc = new ValutaController();
            TenantValutaController tvc = new TenantValutaController();

            Valuta valuta;
            TenantValuta tenantvaluta;
            if (string.IsNullOrEmpty(this.IdEditedObject.Value))
            {
                //inserimento di una nuova entità
                if (this.ValidateTextBoxes(true))
                {
                    valuta = new Valuta();
                    valuta.Sigla = this.TextBoxSigla.Text;
                    valuta.Descrizione = this.TextBoxDescrizione.Text;

                    try
                    {
                        // The returned result is not inspected; only an exception counts as
                        // failure. The same valuta instance is then attached to the tenant link
                        // below.
                        IHttpActionResult results = vc.PostValuta(Guid.Empty, valuta);
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                        return;
                    }

                    tenantvaluta = new TenantValuta();
                    tenantvaluta.Valuta = valuta;
                    // The idTenant session value is passed to a lookup by description; the
                    // null-conditional yields null when the session entry is absent.
                    tenantvaluta.Tenant = tc.FindTenantByDescription(Session["idTenant"]?.ToString());
                    // ValidateTextBoxes already converted this text the same way, so this
                    // conversion succeeds.
                    tenantvaluta.RapportoUnita = Convert.ToDouble(this.TextBoxRapportoUnita.Text);
                    tenantvaluta.DataModifica = DateTime.Now;

                    try
                    {
                        IHttpActionResult results = tvc.PostTenantValuta(Guid.Empty, tenantvaluta);
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                        return;
                    }

                    // Resets the form and redirects, which ends this request.
                    this.ClearValues();
                }
            }
            else if (!string.IsNullOrEmpty(this.IdEditedObject.Value))
            {
                //modifica valuta esistente
                valuta = this.GetEditedObject(this.IdEditedObject.Value);

                // Null when the hidden Id is not a valid Guid or no longer matches a row in the
                // data source.
                if (valuta == null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                    return;
                }

                bool checksigla = false;
                // Uniqueness is checked only when the code changes; this comparison is
                // case-sensitive, so changing USD to usd triggers the check.
                if (valuta.Sigla != this.TextBoxSigla.Text)
                {
                    checksigla = true;
                }

                if (this.ValidateTextBoxes(checksigla))
                {
                    valuta.Sigla = this.TextBoxSigla.Text;
                    valuta.Descrizione = this.TextBoxDescrizione.Text;

                    //modifica sigla o descrizione
                    try
                    {
                        // Only code and description are put here; the ratio lives on the tenant
                        // link record.
                        IHttpActionResult results = vc.PutValuta(valuta.Id, valuta);
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                        return;
                    }

                    // Finds this tenant's link for the currency; the edit may be the first time
                    // this tenant sets a ratio for it.
                    tenantvaluta = tvc.FindByDescriptionAndValuta(Session["idTenant"]?.ToString(), valuta.Id);

                    //se non esiste tenantvaluta, allora lo inserisco
                    if (tenantvaluta == null)
                    {
                        tenantvaluta = new TenantValuta();
                        tenantvaluta.Valuta = valuta;
                        tenantvaluta.Tenant = tc.FindTenantByDescription(Session["idTenant"]?.ToString());
                        tenantvaluta.RapportoUnita = Convert.ToDouble(this.TextBoxRapportoUnita.Text);
                        tenantvaluta.DataModifica = DateTime.Now;

                        try
                        {
                            IHttpActionResult results = tvc.PostTenantValuta(Guid.Empty, tenantvaluta);
                        }
                        catch (Exception)
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                            return;
                        }
                    }
                    else if (tenantvaluta != null)
                    {
                        //altrimenti lo aggiorno
                        tenantvaluta.RapportoUnita = Convert.ToDouble(this.TextBoxRapportoUnita.Text);
                        tenantvaluta.DataModifica = DateTime.Now;

                        try
                        {
                            // Puts the existing link by its own Id with the new ratio and
                            // modification time.
                            IHttpActionResult results = tvc.PutTenantValuta(tenantvaluta.Id, tenantvaluta);
                        }
                        catch (Exception)
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                            return;
                        }
                    }

                    this.ClearValues();
                }
            }
        }

        /// <summary>
        /// Parses Id as a Guid and searches the rows returned by the page's ObjectDataSource; a
        /// malformed Id returns null instead of throwing. Select runs the data source's select
        /// method on each call, and its result must be a List&lt;Valuta&gt; or the cast throws.
        /// </summary>
        public Valuta GetEditedObject(string Id)
        {
            Guid idGuid;
            try
            {
                idGuid = new Guid(Id);
            }
            catch
            {
                return null;
            }

            return ((List<Valuta>)this.CurrenciesDataSource.Select()).Where(t => t.Id == idGuid).FirstOrDefault();
        }

        /// <summary>
        /// Opens the popup for the row whose Id is the clicked LinkButton's CommandName and fills
        /// the fields from that row, ratio included. A CommandName that is not a Guid throws inside
        /// the Where lambda; if no row matches, the popup opens with whatever the fields already
        /// hold.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton button = (LinkButton)sender;
                if (!string.IsNullOrEmpty(button.CommandName))
                {
                    this.AddEditWindow.ShowOnPageLoad = true;
                    if (this.CurrenciesDataSource != null)
                    {
                        Valuta valuta = ((List<Valuta>)this.CurrenciesDataSource.Select()).Where(t => t.Id == new Guid(button.CommandName)).FirstOrDefault();

                        if (valuta != null)
                        {
                            // Setting IdEditedObject switches the next ButtonOK_Click into edit
                            // mode.
                            this.IdEditedObject.Value = valuta.Id.ToString();
                            this.TextBoxSigla.Text = valuta.Sigla;
                            this.TextBoxDescrizione.Text = valuta.Descrizione;
                            this.TextBoxRapportoUnita.Text = valuta.RapportoUnita.ToString();
                        }
                    }
                }
            }
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            // ClearValues also hides the popup and redirects to the same URL.
            this.ClearValues();
            this.AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Resets the popup to its empty insert state with ratio 1, then reloads the page with a
        /// GET to the same URL, so a browser refresh afterwards does not resend the form.
        /// Response.Redirect with one argument ends the response, so lines after a call to this
        /// method do not run.
        /// </summary>
        public void ClearValues()
        {
            this.IdEditedObject.Value = null;
            this.TextBoxSigla.Text = null;
            this.TextBoxDescrizione.Text = null;
            this.TextBoxRapportoUnita.Text = "1";

            AddEditWindow.ShowOnPageLoad = false;
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Removes only this tenant's link for the currency whose Id is in CommandName; the
        /// currency record itself is left. A non-Guid CommandName or a controller exception
        /// registers a delete-error alert, and the page is redirected in either case.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton button = (LinkButton)sender;
                if (!string.IsNullOrEmpty(button.CommandName))
                {
                    try
                    {
                        TenantValutaController tvc = new TenantValutaController();
                        TenantValuta tenantvaluta = tvc.FindByDescriptionAndValuta(Session["idTenant"]?.ToString(), new Guid(button.CommandName));

                        if (tenantvaluta != null)
                        {
                            tvc.DeleteById(tenantvaluta.Id);
                        }
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.DeleteError + "')", true);
                    }

                    Response.Redirect(Request.RawUrl);
                }
            }
        }

        /// <summary>
        /// Opens the popup in insert mode by clearing the hidden Id, with the ratio defaulting to
        /// 1.
        /// </summary>
        protected void ButtonNew_Click(object sender, EventArgs e)
        {
            this.TextBoxSigla.Text = null;
            this.TextBoxDescrizione.Text = null;
            this.TextBoxRapportoUnita.Text = "1";
            this.IdEditedObject.Value = null;
            this.AddEditWindow.ShowOnPageLoad = true;
        }

        protected void ReloadExchangeRates_Click(object sender, EventArgs e)
        {

        }

        protected void ButtonRefreshExchangeRates_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// One parsed CSV line: the first field goes into Valuta and the second into Ratio, both as
        /// raw strings.
        /// </summary>
        public class ValutaRatio
        {
            private string valuta;
            private string ratio;

            public ValutaRatio()
            {
            }

            public string Valuta { get => valuta; set => valuta = value; }

            public string Ratio { get => ratio; set => ratio = value; }
        }

        /// <summary>
        /// Builds one request for all given currencies, saves the response to a temp CSV, reads it
        /// into ValutaRatio rows and deletes the file. Each currency matched to a row with a
        /// nonzero invariant-culture ratio has its tenant link created or updated with that ratio.
        /// A save failure alerts and returns at once, so currencies already processed keep their
        /// new ratios. Null or empty input does nothing.
        /// </summary>
        public void RefreshRatios(List<Valuta> valute)
        {
            ValutaController vc = new ValutaController();

            if (valute != null)
            {
                if (valute.Count > 0)
                {
                    var url = WebConfigurationManager.AppSettings["ForexServerUrl"];
                    // The query is EUR followed by _CODE for each currency; for example USD and
                    // GBP give ?q=EUR_USD_GBP.
                    url += "?q=EUR";
                    foreach (Valuta valuta in valute)
                    {
                        url += string.Format("_{0}", valuta.Sigla);
                    }

                    var client = new WebClient();

                    Directory.CreateDirectory(Path.GetTempPath() + @"iQuoteTemp\");
                    // A fresh Guid file name keeps concurrent refreshes from sharing a file.
                    string FilePath = Path.GetTempPath() + @"iQuoteTemp\" + Guid.NewGuid().ToString() + ".csv";
                    // Download exceptions are not caught in this method; RefreshRatio_Click
                    // catches them, ButtonRefreshAllRatios_Click does not.
                    client.DownloadFile(url, FilePath);

                    if (File.Exists(FilePath) == true)
                    {
                        try
                        {
                            List<ValutaRatio> valutaRatios = new List<ValutaRatio>();

                            using (var reader = File.OpenRead(FilePath))
                            using (var sr = new StreamReader(reader))
                            {
                                while (!sr.EndOfStream)
                                {
                                    // Each line is split on commas and only the first two fields
                                    // are kept; a line without a comma makes a[1] throw, which the
                                    // outer catch handles by deleting the file and skipping all
                                    // updates.
                                    var a = sr.ReadLine().Split(',');
                                    valutaRatios.Add(new ValutaRatio { Valuta = a[0], Ratio = a[1] });
                                }
                            }

                            // Deleted before any database write; the outer catch deletes it only
                            // when reading fails first.
                            File.Delete(FilePath);

                            if (valutaRatios != null && valutaRatios.Count > 0)
                            {
                                TenantValuta tenantvaluta;
                                TenantValutaController tvc = new TenantValutaController();
                                TenantController tc = new TenantController();

                                foreach (Valuta valuta in valute)
                                {
                                    // Matches by substring: the upper-cased first field must
                                    // contain _CODE, e.g. EUR_USD for USD. The first matching row
                                    // wins.
                                    ValutaRatio vr = valutaRatios.Where(x => (!string.IsNullOrEmpty(x.Valuta) && x.Valuta.ToUpper().Contains("_" + valuta.Sigla.ToUpper()))).FirstOrDefault();

                                    if (vr != null)
                                    {
                                        double d = 0;
                                        try
                                        {
                                            // Parsed with the invariant culture, so a dot decimal
                                            // is expected whatever the server culture; "1.0842"
                                            // gives 1.0842. A failed parse leaves d at 0.
                                            d = double.Parse(vr.Ratio, CultureInfo.InvariantCulture);
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        // Zero means the ratio could not be read, so that currency
                                        // is skipped rather than given a zero ratio.
                                        if (d != 0)
                                        {
                                            tenantvaluta = tvc.FindByDescriptionAndValuta(Session["idTenant"]?.ToString(), valuta.Id);

                                            if (tenantvaluta == null)
                                            {
                                                tenantvaluta = new TenantValuta();
                                                tenantvaluta.Valuta = valuta;
                                                tenantvaluta.Tenant = tc.FindTenantByDescription(Session["idTenant"]?.ToString());
                                                tenantvaluta.RapportoUnita = d;
                                                tenantvaluta.DataModifica = DateTime.Now;

                                                try
                                                {
                                                    IHttpActionResult results = tvc.PostTenantValuta(Guid.Empty, tenantvaluta);
                                                    // The new link already carries d, so the put below
                                                    // is skipped.
                                                    continue;
                                                }
                                                catch (Exception)
                                                {
                                                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                                                    return;
                                                }
                                            }

                                            //aggiorno
                                            tenantvaluta.RapportoUnita = d;

                                            try
                                            {
                                                // Existing link: only the ratio has changed before
                                                // it is put back by its Id.
                                                IHttpActionResult results = tvc.PutTenantValuta(tenantvaluta.Id, tenantvaluta);
                                            }
                                            catch (Exception)
                                            {
                                                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                                                return;
                                            }

                                        }
                                    }

                                }

                            }
                        }
                        catch (Exception)
                        {
                            // Any failure while reading or updating ends up here without an alert;
                            // the file may already be gone, hence the nested catch.
                            try
                            {
                                File.Delete(FilePath);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // Rebinds the grid so new ratios show without a redirect; runs whenever
                        // the file existed, including after a caught failure.
                        GridValute.DataBind();
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes every currency returned by LoadValuteWithTenantData in a single download.
        /// </summary>
        protected void ButtonRefreshAllRatios_Click(object sender, EventArgs e)
        {
            ValutaController vc = new ValutaController();
            List<Valuta> valute = vc.LoadValuteWithTenantData();
            RefreshRatios(valute);
        }

        /// <summary>
        /// Refreshes the one currency whose Id is in CommandName; a bad Guid or a download failure
        /// shows a refresh-error alert, and the page is redirected in any case.
        /// </summary>
        protected void RefreshRatio_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton button = (LinkButton)sender;
                if (!string.IsNullOrEmpty(button.CommandName))
                {
                    try
                    {
                        ValutaController vc = new ValutaController();
                        Valuta valuta = vc.FindRecord(new Guid(button.CommandName));

                        if (valuta != null)
                        {
                            List<Valuta> valute = new List<Valuta>();
                            valute.Add(valuta);

                            RefreshRatios(valute);
                        }
                    }
                    catch (Exception)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.RefreshRatioError + "')", true);
                    }

                    Response.Redirect(Request.RawUrl);
                }
            }
        }

        /// <summary>
        /// Makes the grid's Id column visible on each load, when the grid defines one.
        /// </summary>
        protected void GridValute_Load(object sender, EventArgs e)
        {
            GridViewColumn gridCol = GridValute.Columns["Id"];
            if (gridCol != null)
            {
                gridCol.Visible = true;
            }
        }
    }
}
