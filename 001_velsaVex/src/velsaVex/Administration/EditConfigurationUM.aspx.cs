/*
 * Edits one unit-of-measure configuration, chosen by the GUID in the ID query string. The working
 * list of rows is held between requests as XML in Session["configurations"]. Each load rebuilds
 * that list from the data source, merges in properties that have a unit and any unsaved session
 * edits, then binds it to the grid. The popup, delete and reset handlers each read the session
 * XML, change rows, write it back and rebind. Saving stores only each row's ConfUM in the
 * configuration's Valore. A GUID kept in both ViewState and Session marks resubmitted forms, and
 * ButtonOK_Click ignores those.
 */
using DevExpress.Web;
using static velsaVex.BLL.OfferteTestataBLL;
using velsaVex.Controllers;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http.Results;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Administration
{
    public class EditConfigurationUM : BaseClass
    {
        public TipoInformazione? TipoInformazioneCorrente;

        /// <summary>
        /// Set by Page_Load when the form id posted back in ViewState no longer matches the one
        /// last stored in the session, or when reading either value throws. ButtonOK_Click returns
        /// at once when it is true.
        /// </summary>
        public bool IsPageRefresh;

        /// <summary>
        /// Server controls from the page markup, used by the handlers below.
        /// </summary>
        protected ASPxTextBox TextBoxConfigurationName;
        protected LinkButton ButtonResetAll;
        protected ASPxGridView GridConfigurations;
        protected System.Web.UI.WebControls.Button ButtonSave;
        protected System.Web.UI.WebControls.Button ButtonUndo;
        /// <summary>
        /// Holds the Id of the row open in the popup, from PopupButton_Click until ButtonOK_Click
        /// reads it; ClearValues empties it.
        /// </summary>
        protected HiddenField IdEditedObject;
        protected ASPxPopupControl AddEditWindow;
        protected ASPxComboBox ComboBoxUnitaMisura;
        protected ASPxCheckBox CheckBoxUseDecimal;
        protected ASPxLabel LabelShowAsFraction;
        protected ASPxCheckBox CheckBoxShowAsFraction;
        protected System.Web.UI.WebControls.Button ButtonOK;
        protected System.Web.UI.WebControls.Button Cancel;
        /// <summary>
        /// Supplies the configuration's rows on each load; UnitaMisuraDataSource fills the unit
        /// combo, and its Selected event preselects the edited row's unit.
        /// </summary>
        protected ObjectDataSource ConfigurationsDataSource;
        protected ObjectDataSource UnitaMisuraDataSource;

        /// <summary>
        /// Stores the current thread culture in the session under the InitialCulture resource key;
        /// any failure sends the user to the session error page.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            try
            {
                Session[Resources.velsaVexResource.InitialCulture] = System.Threading.Thread.CurrentThread.CurrentCulture;
            }
            catch
            {
                ErrorRedirect();
            }
        }

        /// <summary>
        /// The target URL is the app setting named by the ErrorSessionsPage resource, followed by
        /// the ErrorSessions resource text.
        /// </summary>
        public void ErrorRedirect()
        {
            Response.Redirect(System.Configuration.ConfigurationManager.AppSettings[Resources.velsaVexResource.ErrorSessionsPage] + Resources.velsaVexResource.ErrorSessions);
        }

        /// <summary>
        /// Tracks form resubmission, loads the configuration header on first request, then rebuilds
        /// and binds the merged row list on every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Each request leaves the same fresh GUID in ViewState and Session. A browser refresh
            // resends an older ViewState value while the session already holds a newer one, so the
            // two differ on the next postback.
            if (!IsPostBack)
            {
                // Assign new guid
                ViewState[Resources.velsaVexResource.FormId] = System.Guid.NewGuid().ToString();
                Session[Resources.velsaVexResource.PageFormId] = ViewState[Resources.velsaVexResource.FormId].ToString();
            }
            else
            {
                try
                {
                    // Check for page refresh
                    if (ViewState[Resources.velsaVexResource.FormId].ToString() != Session[Resources.velsaVexResource.PageFormId].ToString())
                        IsPageRefresh = true;
                    // Univoque form code is changed for check during next submit
                    Session[Resources.velsaVexResource.PageFormId] = System.Guid.NewGuid().ToString();
                    ViewState[Resources.velsaVexResource.FormId] = Session[Resources.velsaVexResource.PageFormId].ToString();
                }
                catch
                {
                    // A missing ViewState or Session value makes ToString throw, and the postback
                    // is then treated as a refresh.
                    IsPageRefresh = true;
                }
            }

            List<ConfigurazioneUnitaMisuraItemWrapper> configs = null;

            if (!IsPageRefresh)
            {
                if (!IsPostBack)
                {
                    // First request only: the raw rows are saved to the session before merging, so
                    // phase three of the merge starts from backend values and not from leftover
                    // edits.
                    configs = ConfigurationsDataSource.Select() as List<ConfigurazioneUnitaMisuraItemWrapper>;

                    var configXML = ConfigurazioneUnitaMisura.SerializeToXml(configs, typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
                    Session["configurations"] = configXML;
                    ConfigurazioneUnitaMisuraController ctrl = new ConfigurazioneUnitaMisuraController();
                    // The ID query string must hold a GUID; the same lookup is repeated in the
                    // level step below and in ButtonSave_Click.
                    ConfigurazioneUnitaMisura config = ctrl.FindById(Guid.Parse(Request.QueryString["ID"]));
                    ctrl.Dispose();
                    Session["configurationDescription"] = config.Descrizione;
                    TextBoxConfigurationName.Text = config.Descrizione;
                    // A configuration with no Tenant is shown read-only: the name box is locked
                    // and save, undo and reset are hidden. Tenant configurations get all three
                    // buttons.
                    TextBoxConfigurationName.ReadOnly = config.Tenant == null ? true : false;
                    ButtonSave.Visible = config.Tenant != null ? true : false;
                    ButtonUndo.Visible = config.Tenant != null ? true : false;
                    ButtonResetAll.Visible = config.Tenant != null ? true : false;
                }
            }
            // Rows are read again on every request, postbacks included, and then merged with the
            // session copy, so the grid is rebuilt from the backend each time.
            configs = ConfigurationsDataSource.Select() as List<ConfigurazioneUnitaMisuraItemWrapper>;

            // Get all Grandezze and their preferred unitaMisura by Tenant configurated
            List<Proprieta> grandezzeProperties = null;

            try
            {
                ProprietaController propCtrl = new ProprietaController();

                // Only properties that carry a unit (Um) are kept. Any failure leaves the list
                // null, and the merge then treats it as having no preferred properties.
                var allProps = propCtrl.GetRecordsWithUnit();
                if (allProps != null)
                {
                    grandezzeProperties = allProps.Where(p => p.Um != null).ToList();
                }
            }
            catch
            {
                grandezzeProperties = null;
            }

            // determina il livello corretto per ogni elemento
            TipoLivello currentLevel = TipoLivello.Tenant;
            try
            {
                // The level is System when the configuration has no Tenant, otherwise Tenant. It
                // stays Tenant when the lookup finds nothing or throws, and it is used only for
                // rows the merge adds from properties.
                ConfigurazioneUnitaMisuraController cfgCtrl = new ConfigurazioneUnitaMisuraController();
                var current = cfgCtrl.FindById(Guid.Parse(Request.QueryString["ID"]));
                if (current != null)
                    currentLevel = current.Tenant == null ? TipoLivello.System : TipoLivello.Tenant;

                cfgCtrl.Dispose();
            }
            catch
            {
                currentLevel = TipoLivello.Tenant;
            }

            // The merge also reads Session["configurations"], so it must run before the session
            // copy is replaced below.
            configs = ConfigurazioneUnitaMisuraItem(configs, grandezzeProperties, currentLevel);

            if (configs != null)
            {
                // The merged list becomes the new session copy, so edits overlaid from the session
                // carry into the next request.
                var configXML = ConfigurazioneUnitaMisura.SerializeToXml(configs, typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
                Session["configurations"] = configXML;
                (GridConfigurations as ASPxGridView).DataSource = configs;
                (GridConfigurations as ASPxGridView).DataBind();
            }
            else
            {
                if (Session["configurations"] != null)
                    configs = ConfigurazioneUnitaMisura.DeserializeXml<List<ConfigurazioneUnitaMisuraItemWrapper>>(Session["configurations"].ToString(), typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
                if (configs != null)
                {
                    (GridConfigurations as ASPxGridView).DataSource = configs;
                    (GridConfigurations as ASPxGridView).DataBind();
                }
            }
            // The posted name box text wins over the stored description, so a typed but unsaved
            // name survives postbacks. On first request both are already equal.
            if (Session["configurationDescription"].ToString() != TextBoxConfigurationName.Text)
                Session["configurationDescription"] = TextBoxConfigurationName.Text;
            TextBoxConfigurationName.Text = Session["configurationDescription"].ToString();

            // Pressing Enter in the form submits through ButtonOK.
            this.Page.Form.DefaultButton = this.ButtonOK.UniqueID;
        }

        // Helper: merge current UM configurations with preferred-by-tenant UMs and set the level
        private List<ConfigurazioneUnitaMisuraItemWrapper> ConfigurazioneUnitaMisuraItem(
            List<ConfigurazioneUnitaMisuraItemWrapper> current,
            List<Proprieta> preferredProps,
            TipoLivello currentLevel)
        {
            // Builds the result in three phases. Phase one walks the current rows against the
            // properties that have a unit. Phase two adds properties that no current row covers.
            // Phase three overlays the user's unsaved choices from the session.
            List<ConfigurazioneUnitaMisuraItemWrapper> merged = new List<ConfigurazioneUnitaMisuraItemWrapper>();

            // Build dictionary: key = proprieta id (string), value = Proprieta with Um
            Dictionary<string, Proprieta> grandezzeDict = new Dictionary<string, Proprieta>(StringComparer.OrdinalIgnoreCase);
            // Keys are property Id strings compared without regard to case. Null entries are
            // skipped, and the first property with a given Id wins.
            if (preferredProps != null)
            {
                foreach (var p in preferredProps)
                {
                    if (p == null) continue;
                    string key = p.Id.ToString();
                    if (!grandezzeDict.ContainsKey(key))
                        grandezzeDict[key] = p;
                }
            }

            // Dictionary: UnitaMisura Id -> UnitaMisura
            Dictionary<Guid, UnitaMisura> unitaMisuraDict = new Dictionary<Guid, UnitaMisura>();
            // If the unit lookup fails, the dictionary stays empty. Names are then left as they
            // were in phase one, and no chosen unit from the session passes the same-grandezza
            // check in phase three.
            try
            {
                // Maps each unit Id to its unit so names and grandezze can be looked up without
                // further queries; the first unit seen with an Id wins.
                UnitaMisuraController umCtrl = new UnitaMisuraController();
                var all = umCtrl.GetRecords();
                if (all != null)
                {
                    foreach (var u in all)
                    {
                        if (u == null) continue;
                        if (!unitaMisuraDict.ContainsKey(u.Id))
                            unitaMisuraDict[u.Id] = u;
                    }
                }

                umCtrl.Dispose();
            }
            catch
            {
                // ignore and continue with empty dictionary if DB query fails
            }

            // Process current config entries
            if (current != null && current.Count > 0)
            {
                foreach (var e in current)
                {
                    if (e == null) continue;

                    var w = e as ConfigurazioneUnitaMisuraItemWrapper;
                    Guid cid;
                    // A row whose Id is not a GUID skips all checks and is added unchanged at the
                    // end of the loop.
                    if (Guid.TryParse(w.Id, out cid))
                    {
                        // Check if exists in preferred Grandezze
                        if (grandezzeDict.TryGetValue(w.Id, out Proprieta pref))
                        {

                            // The grandezza comes from the property's unit, through Grandezza.Id
                            // or, when that is null, through a reflected Grandezza value. When
                            // Grandezza is null the reflected value is null too, and the id stays
                            // Guid.Empty.
                            Guid grandezzaId = Guid.Empty;
                            try
                            {
                                if (pref.Um != null)
                                {
                                    var um = pref.Um;
                                    try
                                    {
                                        if (um.Grandezza != null)
                                        {
                                            grandezzaId = um.Grandezza.Id;
                                        }
                                        else if (um.GetType().GetProperty("Grandezza") != null)
                                        {
                                            var prop = um.GetType().GetProperty("Grandezza").GetValue(um);
                                            if (prop is Guid) grandezzaId = (Guid)prop;
                                            else if (prop is Guid?)
                                            {
                                                var nullable = (Guid?)prop;
                                                grandezzaId = nullable.HasValue ? nullable.Value : Guid.Empty;
                                            }
                                        }
                                    }
                                    catch { grandezzaId = Guid.Empty; }
                                }
                            }
                            catch { grandezzaId = Guid.Empty; }

                            // Same grandezza: the row keeps its own ConfUM, and only its unit name
                            // is refreshed when the unit is in the dictionary. For example, a row
                            // with IdGrandezza G whose property's unit is also in G keeps its
                            // stored choice.
                            if (grandezzaId == w.IdGrandezza)
                            {
                                // Already set by this tenant: apply the configured unit measure from DB
                                if (w.ConfUM != null)
                                {
                                    if (w.ConfUM.Valore != Guid.Empty)
                                    {
                                        UnitaMisura db;
                                        if (unitaMisuraDict.TryGetValue(w.ConfUM.Valore, out db))
                                        {
                                            w.UMName = db.Descrizione;
                                        }
                                    }
                                }
                                // Every row leaving this branch has a ConfUM, so later code and
                                // the grid can read ConfUM.Valore without a null check.
                                if (w.ConfUM == null)
                                {
                                    w.ConfUM = new ConfigurazioneUnitaMisuraItem
                                    {
                                        Chiave = w.Id,
                                        Valore = Guid.Empty
                                    };
                                }
                            }
                            else
                            {
                                // Preferred grandezza by tenant differs: override with preferred grandezza and its unitaMisura
                                w.IdGrandezza = grandezzaId;
                                // Different grandezza: the stored choice no longer fits, so ConfUM
                                // is replaced by the property's own unit and its fraction and
                                // decimal flags. UMName comes from the dictionary, or is empty
                                // when the unit is unknown or empty.
                                if (pref.Um != null)
                                {
                                    try
                                    {
                                        Guid prefUmId = pref.Um.Id;
                                        w.ConfUM = new ConfigurazioneUnitaMisuraItem
                                        {
                                            Chiave = w.Id,
                                            Valore = prefUmId,
                                            ShowAsFraction = pref.Um.ShowAsFraction,
                                            UseDecimalNumber = pref.Um.UseDecimalNumber
                                        };
                                        if (prefUmId != Guid.Empty)
                                        {
                                            UnitaMisura db;
                                            if (unitaMisuraDict.TryGetValue(prefUmId, out db))
                                            {
                                                w.UMName = db.Descrizione;
                                            }
                                            else
                                            {
                                                w.UMName = string.Empty;
                                            }
                                        }
                                        else
                                        {
                                            w.UMName = string.Empty;
                                        }
                                    }
                                    catch
                                    {
                                        // If reading the property's unit throws, the row falls
                                        // back to an empty choice.
                                        w.ConfUM = new ConfigurazioneUnitaMisuraItem { Chiave = w.Id, Valore = Guid.Empty };
                                        w.UMName = string.Empty;
                                    }
                                }
                                else
                                {
                                    // preferred Grandezza has no preferred UnitaMisura: clear conf
                                    w.ConfUM = new ConfigurazioneUnitaMisuraItem { Chiave = w.Id, Valore = Guid.Empty };
                                    w.UMName = string.Empty;
                                }
                            }
                        }
                        else
                        {
                            // current config entry not found among preferred Grandezze for this tenant:
                            // keep it only if it is a system-level row.
                            if (w.Level == TipoLivello.System)
                            {
                                // The continue skips the shared Add below, so a kept system row is
                                // added only once, while tenant rows missing from the properties
                                // are dropped.
                                if (w.ConfUM == null)
                                    w.ConfUM = new ConfigurazioneUnitaMisuraItem { Chiave = w.Id, Valore = Guid.Empty };
                                w.UMName = w.UMName ?? string.Empty;
                                merged.Add(w);
                                continue;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    // Reached by rows with a non-GUID Id and by rows found among the properties;
                    // each is added once.
                    merged.Add(w);
                }
            }


            // Add preferred Grandezze that were not present in current configs
            if (preferredProps != null)
            {
                // A property becomes a new row only when neither the current rows nor the merged
                // list has its Id, ignoring case. Phase one drops tenant rows with no property, so
                // the merged-list check is what keeps a duplicate out.
                foreach (var pref in preferredProps)
                {
                    // Evitare duplicati
                    if (!(current != null && current.Any(c => string.Equals(c.Id, pref.Id.ToString(), StringComparison.OrdinalIgnoreCase)))
                        && !merged.Any(m => string.Equals(m.Id, pref.Id.ToString(), StringComparison.OrdinalIgnoreCase)))
                    {
                        // New rows take the page's level and default to the property's unit. For
                        // example, a property whose Um is null gets IdGrandezza Guid.Empty, Valore
                        // Guid.Empty, both flags false and an empty UMName.
                        var newWrapper = new ConfigurazioneUnitaMisuraItemWrapper
                        {
                            Id = pref.Id.ToString(),
                            PropertyName = pref.InternalName ?? pref.Id.ToString(),
                            IdGrandezza = pref.Um?.Grandezza_Id ?? Guid.Empty,
                            Level = currentLevel,
                            UMName = pref.Um?.Descrizione ?? string.Empty,
                            ConfUM = new ConfigurazioneUnitaMisuraItem
                            {
                                Chiave = pref.Id.ToString(),
                                Valore = pref.Um?.Id ?? Guid.Empty,
                                ShowAsFraction = pref.Um?.ShowAsFraction ?? false,
                                UseDecimalNumber = pref.Um?.UseDecimalNumber ?? false
                            }
                        };
                        merged.Add(newWrapper);
                    }
                }
            }


            // Preserva in sessione eventuali modifiche non ancora salvate: se esiste on session per ciascuna grandezza una nuova scelta (unità di misura)
            // allora non modificarla con il valore proposto dal backend
            try
            {
                // Session edits are overlaid last, after the backend rows are settled, so a unit
                // the user picked but has not saved survives each postback. Rows are matched by
                // Id, ignoring case. The stored choice is applied only when its unit is known and
                // belongs to the row's current grandezza, or when it is cleared on a row of the
                // same grandezza, so a choice left from a grandezza that phase one replaced is
                // discarded.
                if (Session != null && Session["configurations"] != null)
                {
                    // By this point Page_Load has already stored either the raw backend rows on
                    // first request or the previous merged list on postbacks.
                    var existing = Session["configurations"].ToString();
                    if (!string.IsNullOrEmpty(existing))
                    {
                        var deserialized = ConfigurazioneUnitaMisura.DeserializeXml<List<ConfigurazioneUnitaMisuraItemWrapper>>(existing, typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
                        if (deserialized != null)
                        {
                            foreach (var e in deserialized)
                            {
                                if (e == null) continue;
                                var existingItem = merged.FirstOrDefault(m => string.Equals(m.Id, e.Id, StringComparison.OrdinalIgnoreCase));
                                if (existingItem != null)
                                {
                                    // Prendi i valori appena scelti dall'utente, sovrascrivendo proposta del backend
                                    if (e.ConfUM != null)
                                    {
                                        // Worked case: the session row chose unit U of grandezza
                                        // G. If the merged row still has IdGrandezza G, U is
                                        // applied. If phase one moved the row to G2, U is ignored
                                        // and the backend value stays.
                                        bool sameGrandezza = false;
                                        Guid deserializedGrandezza = e.ConfUM.Valore;
                                        UnitaMisura deserializedUM;
                                        // The value here is the unit id the session row chose,
                                        // despite the variable name. It takes this branch only
                                        // when that unit is in the dictionary.
                                        if (deserializedGrandezza != Guid.Empty && unitaMisuraDict.TryGetValue(deserializedGrandezza, out deserializedUM))
                                        {
                                            // recupero la grandezza dell'unità di misura scelta
                                            Guid deserializedUmGrandezzaId = Guid.Empty;
                                            try
                                            {
                                                if (deserializedUM.Grandezza != null)
                                                {
                                                    deserializedUmGrandezzaId = deserializedUM.Grandezza.Id;
                                                }
                                                else if (deserializedUM.GetType().GetProperty("Grandezza") != null)
                                                {
                                                    var prop = deserializedUM.GetType().GetProperty("Grandezza").GetValue(deserializedUM);
                                                    if (prop is Guid) deserializedUmGrandezzaId = (Guid)prop;
                                                    else if (prop is Guid?)
                                                    {
                                                        var nullable = (Guid?)prop;
                                                        deserializedUmGrandezzaId = nullable.HasValue ? nullable.Value : Guid.Empty;
                                                    }
                                                }
                                            }
                                            catch { deserializedUmGrandezzaId = Guid.Empty; }

                                            // The comparison is with the merged row's grandezza,
                                            // which phase one may have just changed, and not with
                                            // the grandezza stored in the session row.
                                            if (deserializedUmGrandezzaId == existingItem.IdGrandezza)
                                            {
                                                sameGrandezza = true;
                                            }
                                        }
                                        else if (deserializedGrandezza == Guid.Empty && e.IdGrandezza == existingItem.IdGrandezza)
                                        {
                                            // A cleared choice (Guid.Empty) counts as a match only
                                            // when the session row and the merged row have the
                                            // same grandezza.
                                            sameGrandezza = true;
                                        }

                                        if (sameGrandezza)
                                        {
                                            // All four ConfUM fields are copied, so the flags
                                            // follow the chosen unit.
                                            if (existingItem.ConfUM == null)
                                                existingItem.ConfUM = new ConfigurazioneUnitaMisuraItem();
                                            existingItem.ConfUM.Chiave = e.ConfUM.Chiave;
                                            existingItem.ConfUM.Valore = e.ConfUM.Valore;
                                            existingItem.ConfUM.ShowAsFraction = e.ConfUM.ShowAsFraction;
                                            existingItem.ConfUM.UseDecimalNumber = e.ConfUM.UseDecimalNumber;

                                            UnitaMisura uMUser;
                                            // The name comes from the dictionary when the unit is
                                            // known. Otherwise it comes from the session row, or
                                            // the current name stays when the session name is
                                            // null.
                                            if (existingItem.ConfUM.Valore != Guid.Empty && unitaMisuraDict.TryGetValue(existingItem.ConfUM.Valore, out uMUser))
                                            {
                                                existingItem.UMName = uMUser.Descrizione;
                                            }
                                            else
                                            {
                                                existingItem.UMName = e.UMName ?? existingItem.UMName;
                                            }
                                        }
                                    }
                                    // The session row's level replaces the merged one unless the
                                    // session says System, so a System level stored in the session
                                    // never reaches the merged row.
                                    if (e.Level != TipoLivello.System)
                                    {
                                        existingItem.Level = e.Level;
                                    }
                                }
                                else if (!Guid.TryParse(e.Id, out _) || e.Level == TipoLivello.System || grandezzeDict.ContainsKey(e.Id))
                                {
                                    // Session rows with no match in merged are appended as stored,
                                    // unless phase one would drop them.
                                    merged.Add(e);
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            // The list is never null; with no input at all it is empty.
            return merged;
        }

        /// <summary>
        /// Applies the unit picked in the popup to the edited row in the session copy, then rebinds
        /// the grid and closes the popup. Nothing is saved to the backend here.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            // Ignored on a resubmitted form or when no unit is selected.
            if (IsPageRefresh || ComboBoxUnitaMisura.SelectedItem == null)
                return;

            // Recupero eventuali valori già impostati dalla sessione
            List<ConfigurazioneUnitaMisuraItemWrapper> confs = null;
            if (Session["configurations"] != null)
            {
                confs = ConfigurazioneUnitaMisura.DeserializeXml<List<ConfigurazioneUnitaMisuraItemWrapper>>(Session["configurations"].ToString(), typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
            }

            // Aggiorno i valori associati all'unità di misura scelta
            UnitaMisuraController u = new UnitaMisuraController();
            // The combo item's value is read as a unit GUID; the unit's description is fetched
            // separately for the row's display name.
            object value = (ComboBoxUnitaMisura.SelectedItem as ListEditItem).Value;
            // The row is found by an exact, case-sensitive Id match with the value kept in
            // IdEditedObject.
            var xy = confs.FirstOrDefault(c => c.Id == IdEditedObject.Value);
            if (xy != null)
            {
                xy.UMName = u.GetById(Guid.Parse(value.ToString())).Descrizione;
                xy.ConfUM.Valore = Guid.Parse(value.ToString());
                xy.ConfUM.ShowAsFraction = CheckBoxShowAsFraction.Checked;
                xy.ConfUM.UseDecimalNumber = CheckBoxUseDecimal.Checked;
            }

            // The changed list is written back before rebinding, so the next Page_Load merge
            // overlays this choice.
            var configurationsXML = ConfigurazioneUnitaMisura.SerializeToXml(confs, typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
            Session["configurations"] = configurationsXML;
            u.Dispose();

            (GridConfigurations as ASPxGridView).DataSource = confs;
            (GridConfigurations as ASPxGridView).DataBind();

            ClearValues();
        }

        /// <summary>
        /// Deserializes the session copy on every call and returns the first row whose Id matches
        /// exactly, or null when there is none.
        /// </summary>
        public ConfigurazioneUnitaMisuraItemWrapper GetEditedObject(string Id)
        {
            List<ConfigurazioneUnitaMisuraItemWrapper> confs = null;
            if (Session["configurations"] != null)
            {
                confs = ConfigurazioneUnitaMisura.DeserializeXml<List<ConfigurazioneUnitaMisuraItemWrapper>>(Session["configurations"].ToString(), typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
            }
            return confs.Where(c => c.Id == Id).FirstOrDefault();
        }

        /// <summary>
        /// The clicked link's CommandName carries the row Id. The handler opens the popup and loads
        /// that row's current settings into it.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton lButton = (LinkButton)sender;
                if (!string.IsNullOrEmpty(lButton.CommandName))
                {
                    AddEditWindow.ShowOnPageLoad = true;
                    if (ConfigurationsDataSource != null)
                    {
                        var x = GetEditedObject(lButton.CommandName);
                        // The edited Id must be set before the unit list is selected, because the
                        // Selected handler reads it to preselect the current unit.
                        IdEditedObject.Value = x.Id;
                        var ds = UnitaMisuraDataSource.Select();
                        Session["idGrandezza"] = x.IdGrandezza.ToString();
                        // The fraction label and check box are shown only for rows whose
                        // IdGrandezza equals this fixed id; every other row hides them.
                        if (x.IdGrandezza == new Guid("213d1d3a-4ea4-4db5-8fd3-1af76559d114"))
                        {
                            LabelShowAsFraction.Visible = true;
                            CheckBoxShowAsFraction.Visible = true;
                        }
                        else
                        {
                            LabelShowAsFraction.Visible = false;
                            CheckBoxShowAsFraction.Visible = false;
                        }

                        // The check boxes start from the row's stored flags, so OK without changes
                        // writes back the same values.
                        CheckBoxUseDecimal.Checked = x.ConfUM.UseDecimalNumber;
                        CheckBoxShowAsFraction.Checked = x.ConfUM.ShowAsFraction;
                    }
                }
            }
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();
        }

        /// <summary>
        /// Closes the popup and clears the edited Id and the combo selection. It runs after OK,
        /// Cancel and delete.
        /// </summary>
        public void ClearValues()
        {
            IdEditedObject.Value = null;
            AddEditWindow.ShowOnPageLoad = false;
            ComboBoxUnitaMisura.SelectedIndex = -1;
        }

        /// <summary>
        /// Clears one row's choice in the session copy: empty name, Guid.Empty unit and both flags
        /// false. The row stays in the list, and nothing is saved until ButtonSave_Click.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton lButton = (LinkButton)sender;
                if (!string.IsNullOrEmpty(lButton.CommandName))
                {
                    // Recupero eventuali valori già impostati dalla sessione
                    List<ConfigurazioneUnitaMisuraItemWrapper> confs = null;
                    if (Session["configurations"] != null)
                    {
                        confs = ConfigurazioneUnitaMisura.DeserializeXml<List<ConfigurazioneUnitaMisuraItemWrapper>>(Session["configurations"].ToString(), typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
                    }

                    // The row is matched by exact Id against the link's CommandName; an unknown Id
                    // changes nothing but still rewrites and rebinds.
                    var xy = confs.Where(c => c.Id == lButton.CommandName).FirstOrDefault();
                    if (xy != null)
                    {
                        xy.UMName = "";
                        xy.ConfUM.Valore = Guid.Empty;
                        xy.ConfUM.ShowAsFraction = false;
                        xy.ConfUM.UseDecimalNumber = false;
                    }

                    var configurationsXML = ConfigurazioneUnitaMisura.SerializeToXml(confs, typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
                    Session["configurations"] = configurationsXML;

                    (GridConfigurations as ASPxGridView).DataSource = confs;
                    (GridConfigurations as ASPxGridView).DataBind();

                    ClearValues();
                }
            }
        }

        /// <summary>
        /// Runs per grid row: the edit link is hidden when the row's data item has Level System, so
        /// system rows cannot be opened in the popup.
        /// </summary>
        protected void PopupButton_Init(object sender, EventArgs e)
        {
            LinkButton lButton = (LinkButton)sender;
            if ((TipoLivello)System.Web.UI.DataBinder.Eval((lButton.NamingContainer as DevExpress.Web.GridViewDataItemTemplateContainer).DataItem, "Level") == TipoLivello.System)
            {
                lButton.Visible = false;
            }
        }

        protected void clickElement_Init(object sender, EventArgs e)
        {
            HyperLink button = (HyperLink)sender;
            var item = (TipoLivello)System.Web.UI.DataBinder.Eval((button.NamingContainer as DevExpress.Web.GridViewDataItemTemplateContainer).DataItem, "Level");
        }

        /// <summary>
        /// A null, empty or whitespace search returns the source unchanged. Otherwise the result is
        /// HTML, with each match wrapped in a green bold span and the whole text in an outer green
        /// bold span.
        /// </summary>
        public static string HighlightSearchText(string source, string searchText)
        {
            if (string.IsNullOrWhiteSpace(searchText))
                return source;
            // The search text is escaped, so characters such as "." or "(" match literally.
            // Matching ignores case, and each match keeps the source's own casing. For example, "Length"
            // searched with "len" wraps "Len".
            var regEx = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape(searchText), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (regEx.IsMatch(source))
            {
                string _result = string.Empty;
                // Marks the end of the previous match, so the text between matches is encoded and
                // copied once. For "Length" and "len", the first match starts at 0, nothing comes
                // before it, and "gth" is appended after the loop.
                int _last = 0;
                foreach (System.Text.RegularExpressions.Match _match in regEx.Matches(source))
                {
                    _result += HttpUtility.HtmlEncode(source.Substring(_last, _match.Index - _last)) + "<span class='search' style='background-color: #e6ffe6; color:#00B050'><b>" + HttpUtility.HtmlEncode(_match.Value) + "</b></span>";
                    _last = _match.Index + _match.Length;
                }
                _result += HttpUtility.HtmlEncode(source.Substring(_last));
                return string.Format("<span style='color:#00b050'><b>{0}</b></span>", _result);
            }
            // No match: the text is still HTML-encoded, because the label shows the result as
            // markup.
            return HttpUtility.HtmlEncode(source);
        }

        /// <summary>
        /// Highlights each bound property name with the grid's current search panel text.
        /// </summary>
        protected void InternalNameLbl_DataBound(object sender, EventArgs e)
        {
            (sender as DevExpress.Web.ASPxLabel).Text = HighlightSearchText((sender as DevExpress.Web.ASPxLabel).Text, (GridConfigurations as ASPxGridView).SearchPanelFilter);
        }

        /// <summary>
        /// After the unit list is selected, picks the combo entry that holds the edited row's
        /// current unit.
        /// </summary>
        protected void UnitaMisuraDataSource_Selected(object sender, ObjectDataSourceStatusEventArgs e)
        {
            ObjectDataSourceStatusEventArgs args = e as ObjectDataSourceStatusEventArgs;
            if (args != null)
            {
                var cfgItem = GetEditedObject(IdEditedObject.Value);
                if (cfgItem != null)
                {
                    // When the row's unit is not in the list, FirstOrDefault gives null, IndexOf
                    // returns -1 and the combo shows no selection.
                    int index = (args.ReturnValue as List<UnitaMisura>).IndexOf((args.ReturnValue as List<UnitaMisura>).Where(u => u.Id == cfgItem.ConfUM.Valore).FirstOrDefault());
                    ComboBoxUnitaMisura.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Clears the unit choice and flags of every row in the session copy; the cleared rows are
        /// saved only through ButtonSave_Click.
        /// </summary>
        protected void ButtonResetAll_Click(object sender, EventArgs e)
        {
            List<ConfigurazioneUnitaMisuraItemWrapper> confs = null;
            if (Session["configurations"] != null)
            {
                confs = ConfigurazioneUnitaMisura.DeserializeXml<List<ConfigurazioneUnitaMisuraItemWrapper>>(Session["configurations"].ToString(), typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
            }

            foreach (var xy in confs)
            {
                xy.UMName = "";
                xy.ConfUM.Valore = Guid.Empty;
                xy.ConfUM.ShowAsFraction = false;
                xy.ConfUM.UseDecimalNumber = false;
            }

            var configurationsXML = ConfigurazioneUnitaMisura.SerializeToXml(confs, typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
            Session["configurations"] = configurationsXML;

            (GridConfigurations as ASPxGridView).DataSource = confs;
            (GridConfigurations as ASPxGridView).DataBind();
        }

        protected void ButtonUndo_Click(object sender, EventArgs e)
        {
            // A plain GET to the same URL starts a new first request. The session copy is
            // overwritten with backend rows before the merge runs, so unsaved edits are discarded.
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Writes the name and every row's ConfUM back to the configuration through the controller.
        /// It reloads the page on success and shows an error popup otherwise.
        /// </summary>
        protected void ButtonSave_Click(object sender, EventArgs e)
        {
            ConfigurazioneUnitaMisuraController c = new ConfigurazioneUnitaMisuraController();
            List<ConfigurazioneUnitaMisuraItemWrapper> confs = null;
            var config = c.FindById(Guid.Parse(Request.QueryString["ID"]));

            // Aggiorna descrizione solo se diversa dalla sessione
            if (!TextBoxConfigurationName.Text.Equals(Session["configurationDescription"].ToString()))
                config.Descrizione = TextBoxConfigurationName.Text;
            else
                config.Descrizione = Session["configurationDescription"].ToString();

            if (Session["configurations"] != null)
            {
                confs = ConfigurazioneUnitaMisura.DeserializeXml<List<ConfigurazioneUnitaMisuraItemWrapper>>(Session["configurations"].ToString(), typeof(List<ConfigurazioneUnitaMisuraItemWrapper>));
            }

            // Only each row's ConfUM is stored, as an array; display fields such as UMName,
            // PropertyName and Level are not stored and are rebuilt by the merge on later loads.
            var configs = confs.Select(uowc => uowc.ConfUM).ToArray();
            var configurationsXML = ConfigurazioneUnitaMisura.SerializeToXml(configs, configs.GetType());
            config.Valore = configurationsXML;

            var response = c.PutConfigurazioneUnitaMisura(config.Id, config);
            // Only a StatusCodeResult with 204 No Content counts as success; any other result
            // registers the client script that shows the save error text.
            if (response is StatusCodeResult && ((StatusCodeResult)response).StatusCode == System.Net.HttpStatusCode.NoContent)
            {
                Response.Redirect(Request.RawUrl);
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "AddPopWindow('" + Resources.velsaVexResource.SaveError + "')", true);
            }
        }
    }
}
