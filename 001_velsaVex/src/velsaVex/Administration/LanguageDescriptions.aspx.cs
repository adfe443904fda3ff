/*
 * Lets an administrator view and edit one object's per-language descriptions. The object is chosen
 * by the IdOggetto and TipoDescrizione query values, and can be a Proprieta, a ValoreLocalizzato
 * (plain or Informazione) or a TipoAllacciamento. Page_Init resolves the type and id on every
 * request, and Page_Load keeps a refresh-detection token and a ViewState list of pending
 * translations named ToSave. The TextChanged handlers fill that list as grid editors post back.
 * ButtonOK_Click then turns each pending entry into a delete, update or insert through the
 * matching controller, and redirects to the same URL. The popup and delete handlers act on single
 * description records, identified by the clicked ImageButton's CommandName.
 */
using DevExpress.Web;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Administration
{
    public partial class LanguageDescriptions : BaseClass
    {
        /// <summary>
        /// Null until Page_Init parses a TipoDescrizione that the enum defines; every handler
        /// branches on it to pick which controllers and entities to use.
        /// </summary>
        public OfferteTestataBLL.TipoDescrizione? TipoCorrente = null;
        /// <summary>
        /// Id of the object whose descriptions are edited, parsed from IdOggetto; the page instance
        /// is rebuilt per request, so Page_Init must set it before any click handler reads it.
        /// </summary>
        public Guid IdCorrente;

        /// <summary>
        /// Set in Page_Load when the posted token no longer matches the session one; ButtonOK_Click
        /// and btnDelete_Click run later in the lifecycle and bail out when it is true.
        /// </summary>
        public bool IsPageRefresh = false;

        /// <summary>
        /// Runs on every request, postbacks included, so TipoCorrente and IdCorrente are available
        /// to all later events; any parse or lookup exception sends the user back to the backoffice
        /// home.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            try
            {
                // ErrorRedirect uses Response.Redirect, which ends the response, so a missing
                // parameter stops processing here rather than reaching the parsing below.
                if (string.IsNullOrEmpty(Request.QueryString["IdOggetto"]))
                {
                    ErrorRedirect();
                }
                if (string.IsNullOrEmpty(Request.QueryString["TipoDescrizione"]))
                {
                    ErrorRedirect();
                }
                // int.Parse and the Guid constructor throw FormatException on bad text, which the
                // catch below turns into a redirect.
                int tipo = int.Parse(Request.QueryString["TipoDescrizione"]);
                IdCorrente = new Guid(Request.QueryString["IdOggetto"]);
                // Guards the cast below: an integer outside the enum's defined values would
                // otherwise cast silently to an unnamed enum value.
                if (!Enum.IsDefined(typeof(OfferteTestataBLL.TipoDescrizione), tipo))
                {
                    ErrorRedirect();
                }
                else
                {
                    TipoCorrente = (OfferteTestataBLL.TipoDescrizione)tipo;
                }
                // Each type fills the title from a different field of its entity; if the lookup
                // returns null the label keeps its markup text.
                if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.Proprieta)
                {
                    Proprieta p = new ProprietaController().FindWithStrValue(IdCorrente);
                    if (p != null)
                    {
                        TitleLabel.Text = string.Format("{0} {1} {2}", Resources.velsaVexResource.DescriptionsFor, p.InternalName, Resources.velsaVexResource.Property);
                    }
                }
                // The plain ValoreLocalizzato title uses DescrizioneBase, unlike the Informazione
                // variant below, which prefers a loaded translation.
                if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzato)
                {
                    var vl = new ValoreLocalizzatoController().FindLocalizzatoById(IdCorrente);
                    if (vl != null)
                    {
                        TitleLabel.Text = string.Format("{0} {1} {2}", Resources.velsaVexResource.DescriptionsFor, vl.DescrizioneBase, Resources.velsaVexResource.String);
                    }   
                }
                // For TipoAllacciamento the title shows the entity's Codice followed by the
                // ConnectionType resource text.
                if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.TipoAllacciamento)
                {
                    var vl = new TipoAllacciamentoController().FindById(IdCorrente);
                    if (vl != null)
                    {
                        TitleLabel.Text = string.Format("{0} {1} {2}", Resources.velsaVexResource.DescriptionsFor, vl.Codice, Resources.velsaVexResource.ConnectionType);
                    }
                }
                // The title here comes from GetInternalName, so it can show a translated
                // description instead of DescrizioneBase.
                if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzatoInformazione)
                {
                    var vl = new ValoreLocalizzatoController().FindLocalizzatoById(IdCorrente);
                    LinguaController lc = new LinguaController();
                    if (vl != null)
                    {
                        ValoreLocalizzatoDescrizioneController vc = new ValoreLocalizzatoDescrizioneController();
                        var ci = System.Threading.Thread.CurrentThread.CurrentCulture;
                        // Looks up the Lingua row matching the current thread culture's LCID, then
                        // asks LoadDescrizioni to attach descriptions for that language to vl.
                        var l = lc.GetLinguaByLcid(ci.LCID);
                        vc.LoadDescrizioni(vl, l);
                        TitleLabel.Text = string.Format("{0} {1} {2}", Resources.velsaVexResource.DescriptionsFor, GetInternalName(vl), Resources.velsaVexResource.String);
                    }
                }
            }
            catch
            {
                ErrorRedirect();
            }
        }
        /// <summary>
        /// Takes an object so markup bindings can pass any value. It returns null for null or for a
        /// non-ValoreLocalizzato. Otherwise it returns the first description's text, or
        /// DescrizioneBase when Descrizioni is null or empty.
        /// </summary>
        public string GetInternalName(object ValoreLocalizzato)
        {
            if (ValoreLocalizzato == null)
            {
                return null;
            }
            if (ValoreLocalizzato is ValoreLocalizzato)
            {
                ValoreLocalizzato vl = (ValoreLocalizzato)ValoreLocalizzato;
                if (vl.Descrizioni != null)
                {
                    if (vl.Descrizioni.Count > 0)
                    {
                        // Only the first entry is used; when several languages are loaded, their
                        // order decides which text appears.
                        return vl.Descrizioni.FirstOrDefault().Descrizione;
                    }
                }
                return vl.DescrizioneBase;
            }
            return null;
        }
        /// <summary>
        /// Relies on the BackofficeUrl app setting ending with a path separator, since
        /// "Default.aspx" is appended directly.
        /// </summary>
        public void ErrorRedirect()
        {
            Response.Redirect(ConfigurationManager.AppSettings["BackofficeUrl"] + "Default.aspx");
        }

        /// <summary>
        /// Detects form resubmission with a token that ViewState and Session both carry. Example:
        /// the first GET stores A in both. A postback sends A, matches, and both rotate to B.
        /// Resubmitting that same old form sends A again against session B, so IsPageRefresh
        /// becomes true.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region Page Refresh NO Insert (1/2)
            // On a first GET the two copies start equal, so nothing is flagged as a refresh.
            if (!IsPostBack)
            {
                this.ViewState["PageCorrente"] = Guid.NewGuid().ToString();
                Session["PageCorrente"] = this.ViewState["PageCorrente"].ToString();
            }
            else
            {
                try
                {
                    // ViewState holds the token that was rendered into this form, and Session
                    // holds the one issued most recently. A mismatch means the post came from an
                    // older rendering of the page.
                    if (this.ViewState["PageCorrente"].ToString() != Session["PageCorrente"].ToString())
                    {
                        IsPageRefresh = true;
                    }
                    // A new token is issued on each postback, so any earlier form becomes stale
                    // from now on.
                    Session["PageCorrente"] = Guid.NewGuid().ToString();
                    this.ViewState["PageCorrente"] = Session["PageCorrente"].ToString();
                }
                catch
                {
                    // A null ViewState or Session entry, for example after session expiry, throws
                    // here and is treated as a refresh, which blocks saving and deleting.
                    IsPageRefresh = true;
                }
            }
            #endregion

            // The pending-edit list must exist before the TextChanged handlers run, since they
            // only add to it when it is non-null. ViewState can only persist serializable objects.
            if (this.ViewState["ToSave"] == null)
            {
                this.ViewState["ToSave"] = new List<OfferteTestataBLL.LanguageDescription>();
            }

            // Pressing Enter in the form triggers ButtonOK, so typed translations are saved
            // through the same path as a click.
            Page.Form.DefaultButton = this.ButtonOK.UniqueID;
        }

        /// <summary>
        /// ASP.NET raises change events before postback events, so by now the TextChanged handlers
        /// have merged every edited grid editor into ToSave. One branch runs per object type, and
        /// each ends by clearing the list and redirecting.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            #region Page Refresh NO Insert (2/2)
            // Blocks a resubmitted form from applying the same inserts or deletes a second time.
            if (IsPageRefresh)
            {
                return;
            }
            #endregion

            // ToSave is null after a save or a cancel; Page_Load recreates it as an empty list on
            // the next request.
            if (this.ViewState["ToSave"] == null)
            {
                return;
            }
            // Both ValoreLocalizzato variants store their translations as
            // ValoreLocalizzatoDescrizione rows, so they share this branch.
            if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzato ||
                TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzatoInformazione)
            {
                var descrs = (List<OfferteTestataBLL.LanguageDescription>)this.ViewState["ToSave"];
                if (descrs != null)
                {
                    ValoreLocalizzatoDescrizioneController vController = new ValoreLocalizzatoDescrizioneController();
                    ValoreLocalizzatoController vlController = new ValoreLocalizzatoController();
                    // The owning value is needed to link new rows; if it no longer exists nothing
                    // is saved and only the error script is emitted.
                    var vl = vlController.FindLocalizzatoById(IdCorrente);
                    var lController = new LinguaController();
                    if (vl == null)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                    @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                        return;
                    }
                    // Existing rows are read once and matched in memory by language id, so each
                    // language maps to at most one row, the first match.
                    var allDesc = vController.GetDescrizioniByValoreId(IdCorrente);
                    foreach (var d in descrs)
                    {
                        // Example: existing rows for it and de, and pending entries it="" and
                        // fr="Bonjour". The it row is deleted, and fr is inserted because no row
                        // matches it.
                        var vld = allDesc.Where(c => c.Lingua != null && c.Lingua.Id == d.Language.Id).FirstOrDefault();
                        if (vld != null)
                        {
                            //edit
                            if (string.IsNullOrEmpty(d.Traduzione))
                            {
                                // An existing row whose new text is empty is deleted rather than
                                // stored empty; continue skips the update below.
                                try
                                {
                                    vController.DeleteDescrizione(vld.Id);
                                    continue;
                                }
                                catch
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                            }
                            try
                            {
                                // The fetched entity is changed in place and sent back under its
                                // own id.
                                vld.Descrizione = d.Traduzione;
                                vController.PutValoreLocalizzatoDescrizione(vld.Id, vld);
                                continue;
                            }
                            catch
                            {
                                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                    @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                return;
                            }
                        }
                        else
                        {
                            // A language with no existing row and empty text needs no action and
                            // is skipped.
                            if (!string.IsNullOrEmpty(d.Traduzione))
                            {
                                //insert
                                ValoreLocalizzatoDescrizione vldInsert = new ValoreLocalizzatoDescrizione();
                                vldInsert.Descrizione = d.Traduzione;
                                vldInsert.Valore = vl;
                                // Insertion needs a language. A missing language or an unknown
                                // language id aborts the loop, and rows already processed stay
                                // saved.
                                if (d.Language == null)
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                                // The language is re-read by id so that the inserted row
                                // references a stored Lingua rather than the id-only
                                // SerializableLanguage from ViewState.
                                var lin = lController.GetLinguaById(d.Language.Id);
                                if (lin == null)
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                                vldInsert.Lingua = lin;
                                try
                                {
                                    // Guid.Empty is passed as the id for a new row; any exception
                                    // stops the loop after emitting the save error.
                                    vController.PostValoreLocalizzatoDescrizione(Guid.Empty, vldInsert);
                                }
                                catch
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                            }
                        }

                    }
                    // The list is cleared only after every entry succeeded. On an early return it
                    // stays in ViewState and is offered again on the next save.
                    this.ViewState["ToSave"] = null;
                    // Redirecting to the same URL reloads the grid from storage and turns the POST
                    // into a GET, so a browser refresh does not repost.
                    Response.Redirect(Request.RawUrl);
                }
            }
            // Same delete, update and insert rules as above, applied to ProprietaDescrizione rows
            // linked by their Proprieta.
            if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.Proprieta)
            {
                var descrs = (List<OfferteTestataBLL.LanguageDescription>)this.ViewState["ToSave"];
                if (descrs != null)
                {
                    ProprietaDescrizioneController vController = new ProprietaDescrizioneController();
                    ProprietaController vlController = new ProprietaController();
                    // FindWithStrValue is also what Page_Init uses to resolve a Proprieta from
                    // IdCorrente.
                    var vl = vlController.FindWithStrValue(IdCorrente);
                    var lController = new LinguaController();
                    if (vl == null)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                    @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                        return;
                    }
                    // This lookup loads each description with its Lingua, which the match below
                    // needs, since rows with a null Lingua never match.
                    var allDesc = vController.GetByProprietaWithLingua(IdCorrente);
                    foreach (var d in descrs)
                    {
                        var vld = allDesc.Where(c => c.Lingua != null && c.Lingua.Id == d.Language.Id).FirstOrDefault();
                        if (vld != null)
                        {
                            //edit
                            if (string.IsNullOrEmpty(d.Traduzione))
                            {
                                try
                                {
                                    // An empty translation deletes the existing row for that
                                    // language.
                                    vController.DeleteById(vld.Id);
                                    continue;
                                }
                                catch
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                            }
                            try
                            {
                                vld.Descrizione = d.Traduzione;
                                vController.PutProprietaDescrizione(vld.Id, vld);
                                continue;
                            }
                            catch
                            {
                                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                    @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                return;
                            }
                        }
                        else
                        {
                            // New rows get the text, the owning Proprieta and a language re-read
                            // by id before being posted.
                            if (!string.IsNullOrEmpty(d.Traduzione))
                            {
                                //insert
                                ProprietaDescrizione pdInsert = new ProprietaDescrizione();
                                pdInsert.Descrizione = d.Traduzione;
                                pdInsert.Proprieta = vl;
                                if (d.Language == null)
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                                var lin = lController.GetLinguaById(d.Language.Id);
                                if (lin == null)
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                                pdInsert.Lingua = lin;
                                try
                                {
                                    // The returned value is not used; only an exception stops the
                                    // loop.
                                    var insert = vController.PostProprietaDescrizione(Guid.Empty, pdInsert);
                                }
                                catch
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                            }
                        }

                    }
                    this.ViewState["ToSave"] = null;
                    Response.Redirect(Request.RawUrl);
                }
            }
            // TipoAllacciamento rows link language and owner through RifLanguage and
            // RifTipoAllacciamento instead of Lingua and Valore.
            if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.TipoAllacciamento)
            {
                var descrs = (List<OfferteTestataBLL.LanguageDescription>)this.ViewState["ToSave"];
                if (descrs != null)
                {
                    TipoAllacciamentoDescrizioneController vController = new TipoAllacciamentoDescrizioneController();
                    TipoAllacciamentoController vlController = new TipoAllacciamentoController();
                    var vl = vlController.FindById(IdCorrente);
                    var lController = new LinguaController();
                    if (vl == null)
                    {
                        ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                    @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                        return;
                    }
                    // Reads all current descriptions of this connection type for matching by
                    // language.
                    var allDesc = vController.GetByTipoAllacciamento(IdCorrente);
                    foreach (var d in descrs)
                    {
                        // Matches on RifLanguage; rows without one are ignored and treated as
                        // absent, so that language is inserted anew.
                        var vld = allDesc.Where(c => c.RifLanguage != null && c.RifLanguage.Id == d.Language.Id).FirstOrDefault();
                        if (vld != null)
                        {
                            //edit
                            if (string.IsNullOrEmpty(d.Traduzione))
                            {
                                try
                                {
                                    // Deletes the existing row when its new text is empty; the
                                    // result value is not checked.
                                    var delete = vController.DeleteRecord(vld.Id);
                                    continue;
                                }
                                catch
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                            }
                            try
                            {
                                vld.Descrizione = d.Traduzione;
                                var insert = vController.PutTipoAllacciamentoDescrizione(vld.Id, vld);
                                continue;
                            }
                            catch
                            {
                                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                    @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                return;
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(d.Traduzione))
                            {
                                //insert
                                TipoAllacciamentoDescrizione taInsert = new TipoAllacciamentoDescrizione();
                                taInsert.Descrizione = d.Traduzione;
                                taInsert.RifTipoAllacciamento = vl;
                                if (d.Language == null)
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                                var lin = lController.GetLinguaById(d.Language.Id);
                                if (lin == null)
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                                taInsert.RifLanguage = lin;
                                try
                                {
                                    // Posts the new row with Guid.Empty as its id; a failure shows
                                    // the save error and ends the handler.
                                    var insert = vController.PostTipoAllacciamentoDescrizione(Guid.Empty, taInsert);
                                }
                                catch
                                {
                                    ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                        @"<br/>" + Resources.velsaVexResource.SaveError + @"<br/>", true);
                                    return;
                                }
                            }
                        }

                    }
                    this.ViewState["ToSave"] = null;
                    // Reloads the same URL so the grid shows the saved descriptions.
                    Response.Redirect(Request.RawUrl);
                }
            }
        }

        /// <summary>
        /// Returns null for a string that is not a valid Guid instead of letting FormatException
        /// escape; otherwise fetches the row with its related entities.
        /// </summary>
        public ProprietaDescrizione GetEditedProprietaDescrizione(string Id)
        {
            Guid Guid_id;
            try
            {
                Guid_id = new Guid(Id);
            }
            catch
            {
                return null;
            }
            ProprietaDescrizioneController pdController = new ProprietaDescrizioneController();
            return pdController.GetByIdWithRelated(Guid_id);
        }
        /// <summary>
        /// Same parse-or-null pattern, reading a ValoreLocalizzatoDescrizione through
        /// GetDescrizioneById.
        /// </summary>
        public ValoreLocalizzatoDescrizione GetEditedValoreLocalizzatoDescrizione(string Id)
        {
            Guid Guid_id;
            try
            {
                Guid_id = new Guid(Id);
            }
            catch
            {
                return null;
            }
            ValoreLocalizzatoDescrizioneController vldController = new ValoreLocalizzatoDescrizioneController();
            return vldController.GetDescrizioneById(Guid_id);
        }
        /// <summary>
        /// Same parse-or-null pattern for TipoAllacciamentoDescrizione, loaded through
        /// FindWithRelations.
        /// </summary>
        public TipoAllacciamentoDescrizione GetEditedTipoAllacciamentoDescrizione(string Id)
        {
            Guid Guid_id;
            try
            {
                Guid_id = new Guid(Id);
            }
            catch
            {
                return null;
            }
            TipoAllacciamentoDescrizioneController taController = new TipoAllacciamentoDescrizioneController();
            return taController.FindWithRelations(Guid_id);
        }
        /// <summary>
        /// Fills the language and owner of a ProprietaDescrizione before saving it. Returns false
        /// with a client error when either cannot be found, and a missing Proprieta also sends the
        /// user back to the backoffice home.
        /// </summary>
        public bool TrySetLinguaEProprieta(ProprietaDescrizione pd, Guid LinguaId, Guid ProprietaId)
        {
            // The language must be one of those exposed by LanguagesDataSource, the same list that
            // fills the combo box; the cast requires its select method to return a List<Lingua>.
            var langs = (List<Lingua>)LanguagesDataSource.Select();
            pd.Lingua = langs.Where(l => l.Id == LinguaId).FirstOrDefault();
            if (pd.Lingua == null)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                     @"<br/>" + Resources.velsaVexResource.LanguageDoesNotExists + @"<br/>", true);
                return false;
            }
            ProprietaController pController = new ProprietaController();
            // The controller is dropped right after the single lookup; nothing else on the page
            // uses it.
            pd.Proprieta = pController.FindWithStrValue(ProprietaId);
            pController = null;
            if (pd.Proprieta == null)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                       @"<br/>" + Resources.velsaVexResource.PropertyDoesNotExists + @"<br/>", true);
                // Response.Redirect ends the response, so the return below is only reached if the
                // redirect does not end it.
                Response.Redirect(string.Format(@"{0}Default.aspx", ConfigurationManager.AppSettings["BackofficeUrl"]));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same checks as TrySetLinguaEProprieta, but it attaches a ValoreLocalizzato as vld.Valore
        /// and reports ValueDoesNotExists when it is missing.
        /// </summary>
        public bool TrySetLinguaEValoreLocalizzato(ValoreLocalizzatoDescrizione vld, Guid LinguaId, Guid ValoreLocalizzatoId)
        {
            var langs = (List<Lingua>)LanguagesDataSource.Select();
            vld.Lingua = langs.Where(l => l.Id == LinguaId).FirstOrDefault();
            if (vld.Lingua == null)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                     @"<br/>" + Resources.velsaVexResource.LanguageDoesNotExists + @"<br/>", true);
                return false;
            }
            ValoreLocalizzatoController vlController = new ValoreLocalizzatoController();
            vld.Valore = vlController.FindLocalizzatoById(ValoreLocalizzatoId);
            vlController = null;
            if (vld.Valore == null)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                       @"<br/>" + Resources.velsaVexResource.ValueDoesNotExists + @"<br/>", true);
                Response.Redirect(string.Format(@"{0}Default.aspx", ConfigurationManager.AppSettings["BackofficeUrl"]));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same checks for a TipoAllacciamentoDescrizione, setting RifLanguage and
        /// RifTipoAllacciamento.
        /// </summary>
        public bool TrySetLinguaETipoAllacciamento(TipoAllacciamentoDescrizione tad, Guid LinguaId, Guid TipoAllacciamentoId)
        {
            var langs = (List<Lingua>)LanguagesDataSource.Select();
            tad.RifLanguage = langs.Where(l => l.Id == LinguaId).FirstOrDefault();
            if (tad.RifLanguage == null)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                     @"<br/>" + Resources.velsaVexResource.LanguageDoesNotExists + @"<br/>", true);
                return false;
            }
            TipoAllacciamentoController taController = new TipoAllacciamentoController();
            tad.RifTipoAllacciamento = taController.FindById(TipoAllacciamentoId);
            taController = null;
            if (tad.RifTipoAllacciamento == null)
            {
                ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                       @"<br/>" + Resources.velsaVexResource.ValueDoesNotExists + @"<br/>", true);
                Response.Redirect(string.Format(@"{0}Default.aspx", ConfigurationManager.AppSettings["BackofficeUrl"]));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the add/edit popup filled from the description whose id is the button's
        /// CommandName. An empty CommandName leaves the popup closed.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is ImageButton)
            {
                ImageButton editButton = (ImageButton)(sender);
                if (!string.IsNullOrEmpty(editButton.CommandName))
                {
                    // Set before loading, so the popup opens on this response even when no record
                    // is found and the fields keep their current values.
                    AddEditWindow.ShowOnPageLoad = true;
                    var langs = (List<Lingua>)LanguagesDataSource.Select();
                    if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.Proprieta)
                    {
                        List<OfferteTestataBLL.DescriptionWithRifOggettoId> descrs = (List<OfferteTestataBLL.DescriptionWithRifOggettoId>)DescriptionsDataSource.Select();
                        // new Guid throws if CommandName is not a Guid; the exception is not
                        // caught here.
                        var item = new ProprietaDescrizioneController().GetByIdWithRelated(new Guid(editButton.CommandName));
                        if (item != null)
                        {
                            // The edited id goes into a type-specific hidden field, so later
                            // requests know which row the popup refers to.
                            IdEditedProprietaDescrizione.Value = item.Id.ToString();
                            TextBoxDescription.Text = item.Descrizione;
                            // The combo index is the language's position in the
                            // LanguagesDataSource list. This matches only while the combo lists
                            // items in that same order, and First throws if the language is
                            // absent.
                            int langIndex = langs.IndexOf(langs.First(l => l.Id == item.Lingua.Id));
                            ComboboxLingua.SelectedIndex = langIndex;
                        }
                    }
                    // Both ValoreLocalizzato variants read from ValoreLocalizzatoDescrizione.
                    if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzato ||
                        TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzatoInformazione)
                    {
                        List<OfferteTestataBLL.DescriptionWithRifOggettoId> descrs = (List<OfferteTestataBLL.DescriptionWithRifOggettoId>)DescriptionsDataSource.Select();
                        var item = new ValoreLocalizzatoDescrizioneController().GetDescrizioneById(new Guid(editButton.CommandName));
                        if (item != null)
                        {
                            IdEditedValoreLocalizzatoDescrizione.Value = item.Id.ToString();
                            TextBoxDescription.Text = item.Descrizione;
                            int langIndex = langs.IndexOf(langs.First(l => l.Id == item.Lingua.Id));
                            ComboboxLingua.SelectedIndex = langIndex;
                        }
                    }
                    // TipoAllacciamento descriptions expose their language as RifLanguage.
                    if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.TipoAllacciamento)
                    {
                        List<OfferteTestataBLL.DescriptionWithRifOggettoId> descrs = (List<OfferteTestataBLL.DescriptionWithRifOggettoId>)DescriptionsDataSource.Select();
                        var item = new TipoAllacciamentoDescrizioneController().FindWithRelations(new Guid(editButton.CommandName));
                        if (item != null)
                        {
                            IdEditedTipoAllacciamentoDescrizione.Value = item.Id.ToString();
                            TextBoxDescription.Text = item.Descrizione;
                            // Uses the same index lookup as above, keyed on RifLanguage.
                            int langIndex = langs.IndexOf(langs.First(l => l.Id == item.RifLanguage.Id));
                            ComboboxLingua.SelectedIndex = langIndex;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Discards pending grid edits and closes the popup.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
            this.ViewState["ToSave"] = null;
            AddEditWindow.ShowOnPageLoad = false;
        }
        /// <summary>
        /// Resets the popup fields, selects the current culture's language in the combo, then
        /// reloads the page through a redirect.
        /// </summary>
        public void ClearValues()
        {
            if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.Proprieta)
            {
                // Only the hidden field that matches the current type is blanked.
                IdEditedProprietaDescrizione.Value = null;
            }
            if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzato ||
                TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzatoInformazione)
            {
                IdEditedValoreLocalizzatoDescrizione.Value = null;
            }
            if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.TipoAllacciamento)
            {
                IdEditedValoreLocalizzatoDescrizione.Value = null;
            }
            // Empties the description text so the popup opens blank next time.
            TextBoxDescription.Text = "";
            // The fixed indices 0 to 5 assume the combo lists the languages in the order it, de,
            // pl, en, fr, es. Any other culture leaves the selection unchanged.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "it-IT")
            {
                ComboboxLingua.SelectedIndex = 0;
            }
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "de-DE")
            {
                ComboboxLingua.SelectedIndex = 1;
            }
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "pl-PL")
            {
                ComboboxLingua.SelectedIndex = 2;
            }
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "en-GB")
            {
                ComboboxLingua.SelectedIndex = 3;
            }
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "fr-FR")
            {
                ComboboxLingua.SelectedIndex = 4;
            }
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "es-ES")
            {
                ComboboxLingua.SelectedIndex = 5;
            }
            AddEditWindow.ShowOnPageLoad = false;
            // The redirect ends the response, so the page is rebuilt from a fresh GET.
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Deletes the single description whose id is the button's CommandName, then reloads the
        /// page whether or not the delete succeeded.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            #region Page Refresh NO Insert (2/2)
            // A resubmitted old form must not repeat the delete.
            if (IsPageRefresh)
            {
                return;
            }
            #endregion

            if (sender is ImageButton)
            {
                ImageButton editButton = (ImageButton)(sender);
                if (!string.IsNullOrEmpty(editButton.CommandName))
                {
                    // Each branch calls DeleteRecord on the controller for the current type. The
                    // client error script is registered just before the redirect.
                    if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.Proprieta)
                    {
                        try
                        {
                            var delete = new ProprietaDescrizioneController().DeleteRecord(new Guid(editButton.CommandName));
                        }
                        catch (Exception ex)
                        {
                            ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                @"<br/>" + Resources.velsaVexResource.DeleteError + @"<br/>", true);
                        }
                        // Because the redirect ends the response, at most one type branch runs per
                        // click.
                        Response.Redirect(Request.RawUrl);
                    }
                    if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzato ||
                        TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzatoInformazione)
                    {
                        try
                        {
                            var delete = new ValoreLocalizzatoDescrizioneController().DeleteRecord(new Guid(editButton.CommandName));
                        }
                        catch (Exception ex)
                        {
                            ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                @"<br/>" + Resources.velsaVexResource.DeleteError + @"<br/>", true);
                        }
                        Response.Redirect(Request.RawUrl);
                    }
                    if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.TipoAllacciamento)
                    {
                        try
                        {
                            var delete = new TipoAllacciamentoDescrizioneController().DeleteRecord(new Guid(editButton.CommandName));
                        }
                        catch (Exception ex)
                        {
                            ScriptManager.RegisterClientScriptBlock(this, GetType(), Resources.velsaVexResource.Error,
                                @"<br/>" + Resources.velsaVexResource.DeleteError + @"<br/>", true);
                        }
                        Response.Redirect(Request.RawUrl);
                    }
                }
            }

        }
        /// <summary>
        /// Merges one grid memo's text into the pending ToSave list. The memo carries its language
        /// id in the Culture attribute and a description id in OggettoDescributioneByLingueId.
        /// </summary>
        protected void TextBoxTraduzione_TextChanged(object sender, EventArgs e)
        {
            var TxbTraduzione_language = Guid.Empty;
            var TxbTraduzione_oggettoDescrById = Guid.Empty;
            var TxbTraduzione = ((ASPxMemo)sender);
            try
            {
                // If either attribute is missing or is not a Guid, the edit is ignored.
                TxbTraduzione_language = new Guid(TxbTraduzione.Attributes["Culture"]);
                TxbTraduzione_oggettoDescrById = new Guid(TxbTraduzione.Attributes["OggettoDescributioneByLingueId"]);
            }
            catch
            {
                return;
            }
            var traduzione = TxbTraduzione.Text;
            // The list exists whenever Page_Load ran on this postback; after a cancel it is null
            // and the change is dropped.
            if (this.ViewState["ToSave"] != null)
            {
                var descrs = (List<OfferteTestataBLL.LanguageDescription>)this.ViewState["ToSave"];
                // Finds the pending entry for this language, skipping entries with no language, so
                // each language keeps a single entry that the latest edit overwrites.
                var lang = descrs.Where(ld => {
                    if (ld.Language != null)
                    {
                        return ld.Language.Id == TxbTraduzione_language;
                    }
                    return false;
                }).FirstOrDefault();
                if (lang != null)
                {
                    lang.Traduzione = traduzione;
                }
                else
                {
                    //inserisci
                    lang = new OfferteTestataBLL.LanguageDescription();
                    lang.Traduzione = traduzione;
                    // A new entry stores only the language id; ButtonOK_Click later resolves it to
                    // a stored Lingua before inserting.
                    lang.ValoreLocalizzatoDescrizioneId = TxbTraduzione_oggettoDescrById;
                    lang.Language = new OfferteTestataBLL.SerializableLanguage() { Id = TxbTraduzione_language };
                    descrs.Add(lang);
                }
                // Writing the list back keeps it in ViewState for the next postback, where
                // ButtonOK_Click reads it.
                this.ViewState["ToSave"] = descrs;
            }
        }

        /// <summary>
        /// Shows the multi-line memo only for ValoreLocalizzatoInformazione and decides there
        /// whether the page is editable.
        /// </summary>
        protected void TextBoxTraduzione_Load(object sender, EventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            var TextBoxTraduzione = (ASPxMemo)sender;
            // Parsed as (TipoCorrente == ValoreLocalizzatoInformazione) == false, so every other
            // type, and a null type, hides the memo.
            if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzatoInformazione == false)
            {
                TextBoxTraduzione.Visible = false;
                return;
            }
            else if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzatoInformazione)
            {
                // Looks up the Informazione that owns this localized value to learn its level;
                // when none is found the level is null and the memo stays editable.
                var bllAppo = new OfferteTestataBLL();
                Informazione i = bllAppo.GetInformazioneByValoreLocalizzatoId(IdCorrente);
                var level = i?.Level;
                // System-level information is read-only, and hiding ButtonOK and Cancel removes
                // the save path as well.
                if (level == TipoLivello.System)
                {
                    TextBoxTraduzione.ReadOnly = true;
                    ButtonOK.Visible = false;
                    Cancel.Visible = false;
                }
                else if (level == TipoLivello.Tenant)
                {
                    // Tenant-level information is locked only while a TenantId is in session;
                    // without one it stays editable.
                    if (Session["TenantId"] != null)
                    {
                        TextBoxTraduzione.ReadOnly = true;
                        ButtonOK.Visible = false;
                        Cancel.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same merge into ToSave as TextBoxTraduzione_TextChanged, for the single-line ASPxTextBox
        /// editor used by the other types.
        /// </summary>
        protected void TextBoxTraduzione_TextChanged2(object sender, EventArgs e)
        {
            var TxbTraduzione_language = Guid.Empty;
            var TxbTraduzione_oggettoDescrById = Guid.Empty;
            var TxbTraduzione = ((ASPxTextBox)sender);
            try
            {
                TxbTraduzione_language = new Guid(TxbTraduzione.Attributes["Culture"]);
                TxbTraduzione_oggettoDescrById = new Guid(TxbTraduzione.Attributes["OggettoDescributioneByLingueId"]);
            }
            catch
            {
                return;
            }
            var traduzione = TxbTraduzione.Text;
            if (this.ViewState["ToSave"] != null)
            {
                var descrs = (List<OfferteTestataBLL.LanguageDescription>)this.ViewState["ToSave"];
                var lang = descrs.Where(ld => {
                    if (ld.Language != null)
                    {
                        return ld.Language.Id == TxbTraduzione_language;
                    }
                    return false;
                }).FirstOrDefault();
                if (lang != null)
                {
                    lang.Traduzione = traduzione;
                }
                else
                {
                    //inserisci
                    lang = new OfferteTestataBLL.LanguageDescription();
                    lang.Traduzione = traduzione;
                    lang.ValoreLocalizzatoDescrizioneId = TxbTraduzione_oggettoDescrById;
                    lang.Language = new OfferteTestataBLL.SerializableLanguage() { Id = TxbTraduzione_language };
                    descrs.Add(lang);
                }
                this.ViewState["ToSave"] = descrs;
            }
        }

        /// <summary>
        /// Pairs with TextBoxTraduzione_Load. For ValoreLocalizzatoInformazione this textbox is
        /// hidden and the memo shows; for every other type the memo is hidden and this textbox
        /// stays.
        /// </summary>
        protected void TextBoxTraduzione_Load2(object sender, EventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            var TextBoxTraduzione = (ASPxTextBox)sender;
            if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzatoInformazione)
            {
                TextBoxTraduzione.Visible = false;
            }
            // For plain ValoreLocalizzato the textbox's MaxLength is set to 0; other types keep
            // the markup value.
            if (TipoCorrente == OfferteTestataBLL.TipoDescrizione.ValoreLocalizzato)
            {
                TextBoxTraduzione.MaxLength = 0;
            }
        }
    }
}
