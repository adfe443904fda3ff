/*
 * An administration page that lists, creates, edits, hides and deletes records of one information
 * type, chosen by the numeric "tipoInformazione" query string value. Page_Init parses that type
 * and builds the titles, and it sends the user to the frontend default page when the value is
 * missing or not numeric. Page_Load keeps a matching token in ViewState and Session so that a
 * resent post is flagged and ButtonOK_Click skips it. PopupButton_Click loads a grid row into the
 * popup, puts its id in IdEditedObject and sets read-only and visibility controls from the row's
 * level, the session workgroup and whether the item is in use. ButtonOK_Click then saves through
 * the controllers, and ClearValues redirects to the same URL so the grid binds again.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Http;
using velsaVex.Models;
using velsaVex.Controllers;
using DevExpress.Web;
using System.Data.Entity;

namespace velsaVex.Administration
{
    public partial class Informations : BaseClass
    {
        /// <summary>
        /// Filled in Page_Init from the query string. Any integer is cast, even one with no named
        /// member; ToString then yields only digits, and the title keeps that text when no
        /// "General" resource exists for it.
        /// </summary>
        public TipoInformazione? TipoInformazioneCorrente = null;
        /// <summary>
        /// Set in Page_Load, which runs before the postback click handlers, so ButtonOK_Click can
        /// read it. It is true when the ViewState token differs from the Session token, or when
        /// either token is missing.
        /// </summary>
        public bool IsPageRefresh;

        protected void Page_Init(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(Request.QueryString["tipoInformazione"]))
                {
                    // Reindirizzo quando non riesco a stabilire il tipo di informazione
                    ErrorRedirect();
                }

                // int.Parse throws on a non-numeric value, and the catch below turns that into the
                // same redirect.
                TipoInformazioneCorrente = (TipoInformazione)int.Parse(Request.QueryString["tipoInformazione"]);
                if (TipoInformazioneCorrente.HasValue)
                {
                    string _tipo = TipoInformazioneCorrente.ToString();
                    Page.Title = GetGlobalResourceObject("velsaVexResource", "CustomPagesTitlePrefix").ToString() + " - " + _tipo;
                    // The display name is looked up as "General" plus the enum name, e.g.
                    // "General" + "TipoCliente1". If no such resource exists, the raw enum name
                    // from the line above is used.
                    var _titolo = GetGlobalResourceObject("velsaVexResource", "General" + _tipo);
                    if (_titolo != null)
                    {
                        _tipo = _titolo.ToString();
                    }

                    TitleLabel.Text = string.Format(Resources.velsaVexResource.StrFirstUpperCase, Resources.velsaVexResource.ValuesForDots, _tipo);

                }


            }
            catch
            {
                // Reindirizzo quando non riesco a stabilire il tipo di informazione
                ErrorRedirect();
            }
        }

        public void ErrorRedirect()
        {
            // Goes to Default.aspx under the FrontendDomain app setting.
            Response.Redirect(ConfigurationManager.AppSettings["FrontendDomain"] + "/Default.aspx");
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            // Refresh detection: a normal postback carries token A in ViewState, matching A in
            // Session, and both then become B. If the browser resends the earlier post, its
            // ViewState still holds A while Session holds B, so IsPageRefresh is set.
            if (!IsPostBack)
            {
                // Memorizzo il session id nel ViewState
                ViewState["View_Session_ID"] = Guid.NewGuid().ToString();
                Session["Session_ID_New"] = ViewState["View_Session_ID"].ToString();
            }
            else
            {
                try
                {
                    if (ViewState["View_Session_ID"].ToString() != Session["Session_ID_New"].ToString())
                    {
                        // L'utente ha premuto f5 o aggiorna la pagina
                        IsPageRefresh = true;
                    }

                    // Aggiorno il session id nel session
                    Session["Session_ID_New"] = Guid.NewGuid().ToString();

                    // imposto l'id che viene controllato al prossimo postback
                    ViewState["View_Session_ID"] = Session["Session_ID_New"].ToString();
                }
                catch
                {
                    // A missing token, for example after the session has expired, makes ToString
                    // throw. That case is treated as a refresh, so nothing is saved.
                    IsPageRefresh = true;
                }
            }

            // Pressing Enter in the form submits ButtonOK.
            Page.Form.DefaultButton = ButtonOK.UniqueID;
        }

        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            // Skips resent posts so that a refresh does not insert or update the record a second
            // time.
            if (IsPageRefresh)
            {
                return;
            }

            // An empty description blocks both the create path and the edit path with an alert.
            if (string.IsNullOrEmpty(TextBoxDescrizione.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "Alert('" + Resources.velsaVexResource.InternalNameNotEmpty + "');", true);
                return;
            }

            InformazioneController _informazioneController = new InformazioneController();
            InformazioneVisibilityController _informazioneVisibilityController = new InformazioneVisibilityController();
            TenantController _tenantController = new TenantController();
            WorkgroupController _workgroupController = new WorkgroupController();
            Informazione _informazione;
            string _informazioneParentId;

            // An empty hidden field means the popup was opened with ButtonNew, so a new record is
            // created. Otherwise the field holds the Guid of the row chosen in PopupButton_Click.
            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // Nuovo record
                if (TipoInformazioneCorrente.HasValue)
                {
                    _informazione = new Informazione();

                    // Modifiche comuni a tutti i tipi di informazione
                    _informazione.Status = Stato.Attivo;
                    _informazione.Dataupdate = DateTime.Now;
                    _informazione.Type = TipoInformazioneCorrente;
                    _informazione.Descrizione = new ValoreLocalizzato()
                    {
                        DescrizioneBase = TextBoxDescrizione.Text
                    };
                   
                    // The tenant is looked up by description using the session value; the
                    // null-conditional passes null when that session entry is absent.
                    _informazione.Tenant = _tenantController.FindTenantByDescription(Session["Session_Tenant_Id"]?.ToString());

                    // Aggiorno la relazione con l'oggetto principale
                    _informazioneParentId = (string)ComboboxLinkedInfo.SelectedItem?.Value;
                    if (!string.IsNullOrEmpty(_informazioneParentId))
                    {
                        // The combobox item value is a Guid string for the parent record. With no
                        // selection, Parent stays unset.
                        _informazione.Parent = _informazioneController.FindWithParent(Guid.Parse(_informazioneParentId));
                    }

                    if (Session["Session_Workgroup_Id"] != null)
                    {
                        // A workgroup is attached only when the session holds a workgroup id;
                        // otherwise Workgroup is left unset.
                        _informazione.Workgroup = _workgroupController.FindWorkgroup(Guid.Parse(Session["Session_Workgroup_Id"]?.ToString()));
                    }
                    


                    try
                    {
                        // Salvo il record nel database
                        IHttpActionResult _args1 = _informazioneController.PostInformazione(Guid.Empty, _informazione);
                        // The visibility row is written after the insert, keyed by the record Id
                        // and the checkbox state. The session workgroup Guid is passed, or null
                        // when there is none. An exception from either call shows SaveError and
                        // returns before ClearValues.
                        _informazioneVisibilityController.DeleteOrCreateRecord(_informazione.Id, CheckBoxVisible.Checked, Session["Session_Workgroup_Id"] != null ? Guid.Parse(Session["Session_Workgroup_Id"].ToString()) : null);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "Alert('" + Resources.velsaVexResource.SaveError + "');", true);
                        return;
                    }

                    // ClearValues redirects, so the request ends here.
                    ClearValues();
                }
            }
            else if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // Carico l'oggetto da modificare
                _informazione = GetEditedObject(IdEditedObject.Value);

                // GetEditedObject returns null for a malformed id or for an id that is not in the
                // grid's data.
                if (_informazione == null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "Alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return;
                }
                if (_informazione.Descrizione == null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "Alert('" + Resources.velsaVexResource.SaveError + "');", true);
                    return;
                }

                // se è in sola lettura aggiorno solo la visibilità dell'informazione
                if (TextBoxDescrizione.ReadOnly)
                {
                    // Hiding an item is refused with SaveError when CheckInformazioneUsage reports
                    // true for the current workgroup. Making an item visible is never checked.
                    if(CheckBoxVisible.Checked == false)
                    {
                        if (_informazioneController.CheckInformazioneUsage(_informazione.Id, Session["Session_Workgroup_Id"] != null ? Guid.Parse(Session["Session_Workgroup_Id"].ToString()) : null, false))
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "Alert('" + Resources.velsaVexResource.SaveError + "');", true);
                            return;
                        }
                    }
                    // Read-only items change only their visibility; the description and parent are
                    // left untouched.
                    _informazioneVisibilityController.DeleteOrCreateRecord(_informazione.Id, CheckBoxVisible.Checked, Session["Session_Workgroup_Id"] != null ? Guid.Parse(Session["Session_Workgroup_Id"].ToString()) : null);
                    ClearValues();
                }
                else 
                {
                    // Without a current type nothing is saved and no alert is shown.
                    if (TipoInformazioneCorrente.HasValue)
                    {
                        // Modifiche comuni a tutti i tipi di informazione
                        _informazione.Descrizione.DescrizioneBase = TextBoxDescrizione.Text;

                        // Aggiorno la relazione con l'oggetto principale
                        _informazioneParentId = (string)ComboboxLinkedInfo.SelectedItem?.Value;
                        // An empty combobox selection leaves the existing Parent as it was rather
                        // than clearing it.
                        if (!string.IsNullOrEmpty(_informazioneParentId))
                        {
                            _informazione.Parent = _informazioneController.FindWithParent(Guid.Parse(_informazioneParentId));
                        }

                        _informazione.Dataupdate = DateTime.Now;

                        try
                        {
                            // The updated object is written with its own Id, and then the
                            // visibility row is refreshed the same way as on create.
                            IHttpActionResult TestPut = _informazioneController.PutInformazione(_informazione.Id, _informazione);
                            _informazioneVisibilityController.DeleteOrCreateRecord(_informazione.Id, CheckBoxVisible.Checked, Session["Session_Workgroup_Id"] != null ? Guid.Parse(Session["Session_Workgroup_Id"].ToString()) : null);
                        }
                        catch
                        {
                            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "Alert('" + Resources.velsaVexResource.SaveError + "');", true);
                            return;
                        }

                        ClearValues();
                    }
                }
            }
        }


        /// <summary>
        /// Turns a Guid string into the matching row of the grid's data source. Bad Guid text
        /// returns null, and so does an id with no row. The whole list is selected and then
        /// filtered in memory; the cast requires Select to return a List of Informazione.
        /// </summary>
        public Informazione GetEditedObject(string Id)
        {
            Guid _id;

            try
            {
                _id = new Guid(Id);
            }
            catch
            {
                return null;
            }

            return ((List<Informazione>)InformationsDataSource.Select()).Where(c => c.Id == _id).FirstOrDefault();
        }

        /// <summary>
        /// The clicked LinkButton's CommandName holds the row's Guid. The handler opens the popup
        /// and fills it for editing.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton _clickedButton = (LinkButton)sender;
                if (!string.IsNullOrEmpty(_clickedButton.CommandName))
                {
                    // Imposto il controllo visibile
                    AddEditWindow.ShowOnPageLoad = true;

                    if (InformationsDataSource != null)
                    {
                        // A CommandName that is not a Guid makes new Guid throw here, and nothing
                        // catches it.
                        Informazione _editedObject = ((List<Informazione>)InformationsDataSource.Select()).Where(c => c.Id == new Guid(_clickedButton.CommandName)).FirstOrDefault();

                        if (_editedObject != null)
                        {
                            IdEditedObject.Value = _editedObject.Id.ToString();
                            // A null Visible value is shown as checked.
                            CheckBoxVisible.Checked = _editedObject.Visible.GetValueOrDefault(true);
                            TextBoxDescrizione.Text = _editedObject.Descrizione.DescrizioneBase;

                            InformazioneController _informazioneController = new InformazioneController();
                            // Type and Parent are read from this reloaded object rather than from
                            // the grid row.
                            Informazione InformazioneTrovata = _informazioneController.FindWithParent(_editedObject.Id);

                            // For TipoCliente1 and TipoCliente2 both the visibility checkbox and
                            // the reset button are hidden, so those items cannot be hidden from
                            // this form.
                            if (InformazioneTrovata.Type.GetValueOrDefault() == TipoInformazione.TipoCliente1 || InformazioneTrovata.Type.GetValueOrDefault() == TipoInformazione.TipoCliente2)
                            {
                                ButtonResetReferences.Visible = false;
                                CheckBoxVisible.Visible = false;
                            }
                            else 
                            { 
                                // When the item is in use and currently visible, the checkbox is
                                // locked and ButtonResetReferences is shown. The user must then
                                // clear the references before the item can be hidden.
                                bool _isInfoInUse = _informazioneController.CheckInformazioneUsage(InformazioneTrovata.Id, Session["Session_Workgroup_Id"] != null ? Guid.Parse(Session["Session_Workgroup_Id"].ToString()) : null, false);

                                ButtonResetReferences.Visible = false;
                                if (_isInfoInUse == true)
                                {
                                    if (CheckBoxVisible.Checked == true)
                                    {
                                        CheckBoxVisible.Enabled = false;
                                        CheckBoxVisible.ToolTip = Resources.velsaVexResource.TtipInUse;
                                        ButtonResetReferences.Visible = true;
                                    }
                                }
                            }
                             

                            if (InformazioneTrovata.Parent == null)
                            {
                                ComboboxLinkedInfo.Text = null;
                            }
                            else if (LinkedInfoDataSource != null)
                            {
                                List<Informazione> _informazioneCollegate = (List<Informazione>)LinkedInfoDataSource.Select();
                                if (_informazioneCollegate != null)
                                {

                                    if (_informazioneCollegate.Count > 0)
                                    {
                                        // If the parent is not in the linked list, FirstOrDefault
                                        // gives null and IndexOf returns -1. The int? always has a
                                        // value, so SelectedIndex is then set to -1, meaning no
                                        // item is selected.
                                        int? _index = _informazioneCollegate.IndexOf(_informazioneCollegate.Where(c => c.Id == InformazioneTrovata.Parent.Id).FirstOrDefault());
                                        if (_index.HasValue)
                                        {
                                            ComboboxLinkedInfo.SelectedIndex = _index.Value;
                                        }
                                    }

                                }
                            }

                            TextBoxDescrizione.ReadOnly = false;
                            ComboboxLinkedInfo.ReadOnly = false;

                            // Level 0 rows, and Tenant-level rows while a workgroup is in session,
                            // open read-only. PopupButton_Init hides the edit button for the same
                            // cases. ButtonOK_Click then saves only the visibility for these rows.
                            if (_editedObject.Level == 0)
                            {
                                TextBoxDescrizione.ReadOnly = true;
                                ComboboxLinkedInfo.ReadOnly = true;
                            }

                            if (_editedObject.Level == TipoLivello.Tenant)
                            {
                                if (Session["Session_Workgroup_Id"] != null)
                                {
                                    TextBoxDescrizione.ReadOnly = true;
                                    ComboboxLinkedInfo.ReadOnly = true;
                                }
                            }
                        }
                       


                    }
                }
            }
        }

        /// <summary>
        /// Discards the popup's input. ClearValues redirects to the same URL.
        /// </summary>
        protected void Cancel_Click(object sender, EventArgs e)
        {
            // Pulisco i controlli
            ClearValues();

            // Chiudo la window
            AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Response.Redirect to the raw URL starts a fresh GET. That binds the grid again, issues a
        /// new refresh token and ends the current request, so code after a call to ClearValues does
        /// not run.
        /// </summary>
        public void ClearValues()
        {
            IdEditedObject.Value = null;
            TextBoxDescrizione.Text = null;
            ComboboxLinkedInfo.Text = null;
            AddEditWindow.ShowOnPageLoad = false;

            // Refresh grid
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Deletes the row whose Guid is in CommandName. Any exception, including a CommandName
        /// that is not a Guid, shows DeleteError; success reloads the page.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (sender is LinkButton)
            {
                LinkButton _clickedButton = (LinkButton)sender;
                if (!string.IsNullOrEmpty(_clickedButton.CommandName))
                {
                    //eliminazione del record
                    try
                    {
                        InformazioneController _informazioneController = new InformazioneController();
                        _informazioneController.DeleteInformazione(new Guid(_clickedButton.CommandName));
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
        /// An empty IdEditedObject makes ButtonOK_Click take the create path.
        /// </summary>
        protected void ButtonNew_Click(object sender, EventArgs e)
        {
            TextBoxDescrizione.Text = null;
            ComboboxLinkedInfo.Text = null;
            IdEditedObject.Value = null;

            AddEditWindow.ShowOnPageLoad = true;
        }

        /// <summary>
        /// Passes the current thread culture's LCID to the grid query as LanguageID; for example,
        /// it-IT gives 1040.
        /// </summary>
        protected void InformationsDataSource_Selecting(object sender, ObjectDataSourceSelectingEventArgs e)
        {
            System.Globalization.CultureInfo _culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            e.InputParameters["LanguageID"] = _culture.LCID;
        }

        /// <summary>
        /// Runs for each grid row's edit button. It reads the row's Level from the template
        /// container's data item and hides the button for rows that PopupButton_Click would open
        /// read-only.
        /// </summary>
        protected void PopupButton_Init(object sender, EventArgs e)
        {
            LinkButton _button = (LinkButton)sender;
            var _tipoLivello = (TipoLivello)DataBinder.Eval(((GridViewDataItemTemplateContainer)_button.NamingContainer).DataItem, "Level");
  
            if (_tipoLivello == 0)
            {
                // Default
                _button.Visible = false;
            }

            if (_tipoLivello == TipoLivello.Tenant)
            {
                if (Session["Session_Workgroup_Id"] != null)
                {
                    _button.Visible = false;
                }
            }
        }

        protected void clickElement_Init(object sender, EventArgs e)
        {
            var _tipoLivello = (TipoLivello)DataBinder.Eval(((GridViewDataItemTemplateContainer)((HyperLink)sender).NamingContainer).DataItem, "Level");
        }

        /// <summary>
        /// The linked-info combobox and its label are shown only when the linked-info select
        /// returned a non-null result.
        /// </summary>
        protected void LinkedInfoDataSource_Selected(object sender, ObjectDataSourceStatusEventArgs e)
        {
            ComboboxLinkedInfo.Visible = e.ReturnValue != null;
            LabelLinkedInfo.Visible = e.ReturnValue != null;
        }

        protected void ButtonResetReferences_Click(object sender, EventArgs e)
        {

            // Carico l'oggetto da modificare
            Informazione _informazione = GetEditedObject(IdEditedObject.Value);

            if (_informazione == null)
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "Alert('" + Resources.velsaVexResource.SaveError + "');", true);
                return;
            }

            InformazioneController InfoController = new InformazioneController();
            InfoController.CheckInformazioneUsage(_informazione.Id, Session["Session_Workgroup_Id"] != null ? Guid.Parse(Session["Session_Workgroup_Id"].ToString()) : null, true);
            ClearValues();
        }

        public static string HighlightSearchText(string source, string searchText)
        {
            // Blank search text returns source unchanged. On every other path the text is
            // HTML-encoded.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return source;
            }
            // Regex.Escape makes the search text match literally, and each match keeps the matched text's
            // own casing. For example, "Rossi" searched with "ss" becomes a searchcontains span
            // around "Ro", a searchmatchcolor span holding "ss", then "i".
            Regex regex = new Regex(Regex.Escape(searchText), RegexOptions.IgnoreCase);
            if (regex.IsMatch(source))
            {
                string _result = string.Empty;
                // _last marks the end of the previous match, so each pass encodes the plain text
                // between matches and then wraps the match itself.
                int _last = 0;
                foreach (Match _match in regex.Matches(source))
                {
                    _result += HttpUtility.HtmlEncode(source.Substring(_last, _match.Index - _last)) + "<span class='searchmatchcolor'>" + HttpUtility.HtmlEncode(_match.Value) + "</span>";
                    _last = _match.Index + _match.Length;
                }
                _result += HttpUtility.HtmlEncode(source.Substring(_last));
                return string.Format("<span class='searchcontains'>{0}</span>", _result);
            }
            // With no match, the text is encoded but not wrapped in the searchcontains span.
            return HttpUtility.HtmlEncode(source);
        }
        /// <summary>
        /// Rewrites the bound label text with the grid's current search panel filter highlighted.
        /// </summary>
        protected void InternalNameLbl_DataBound(object sender, EventArgs e)
        {
            (sender as ASPxLabel).Text = HighlightSearchText((sender as ASPxLabel).Text, GridInformations.SearchPanelFilter);
        }
    }
}
