/*
 * Code-behind for the offer page that handles three jobs: confirming a password change, managing
 * saved grid layouts, and showing or hiding cost and price rows. The password window checks the
 * input with IsNewPasswordValid, saves the new password through LoginController and then reloads
 * the page. The layout handlers read the combobox selection through GetSelectedLayout and save or
 * delete records through PreferenzeReportController. They then call ReloadAndSelectLayout, which
 * writes the chosen id to Session[SessionKey.PreferenzaReportSelezionato] and often redirects. The
 * row and column Load handlers turn the ShowSingleColumn, ShowPairColumns and ShowSixColumns flags
 * into visibility through IsRowVisible.
 */
using velsaVex.Controllers;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


namespace velsaVex.Frontend
{
    public partial class Offer: System.Web.UI.Page
    {
        /// <summary>
        /// Only does work while AddEditWindow is shown and both session entries are present. Any
        /// other state redirects to the same raw URL, which reloads the page and ends the current
        /// request. If the input fails validation, the method returns without a redirect, so the
        /// window stays open with whatever alert IsNewPasswordValid registered.
        /// </summary>
        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            if (this.AddEditWindow.ShowOnPageLoad) { 

                if (Session[Globalization.GuidUtenteLoggato] != null)
                {
                    if (Session[Globalization.LoginUserLoggato] != null)
                    {
                        if (this.IsNewPasswordValid() == true)
                        {
                            // This empty user is only a placeholder. It is replaced by the session
                            // object, and if the session entry is not a LoginUser the handler
                            // returns quietly without an alert or a redirect.
                            Models.LoginUser utente = new Models.LoginUser();

                            if (Session[Globalization.LoginUserLoggato] != null)
                            {
                                if (Session[Globalization.LoginUserLoggato] is Models.LoginUser)
                                {
                                    utente = (Models.LoginUser)Session[Globalization.LoginUserLoggato];
                                }
                                else { return; }
                            }
                            else{  return;}



                            // CambioPassword is cleared and LogPwd takes the new text on the
                            // session object itself, before the update is sent.
                            utente.CambioPassword = false;
                            utente.LogPwd = this.NewPasswordTextBox.Text;

                            velsaVex.Controllers.LoginController loginController = new Controllers.LoginController();
                            try
                            {
                                // The response is not inspected, so only an exception counts as a
                                // failed save. On failure the SaveError alert is shown and the
                                // window stays as it is.
                                var risposta = loginController.PutLoginUser(utente.Id, utente);
                            }
                            catch
                            {
                                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                                return;
                            }

                            // Clearing the stored user and hiding the window must happen before
                            // the redirect, because Response.Redirect ends the request and nothing
                            // after it runs.
                            Session[Globalization.LoginUserLoggato] = null;
                            this.AddEditWindow.ShowOnPageLoad = false;
                            this.Form.DefaultButton = this.ButtonOK.UniqueID;
                            Response.Redirect(Request.RawUrl);
        
                        }
                        else return;
                    }
                    else Response.Redirect(Request.RawUrl);
                }
                else Response.Redirect(Request.RawUrl);
            }
            else
            { // non ho fatto il logout, e mo ho fatto una cosa senza aver la password confermata
                Response.Redirect(Request.RawUrl);
            }
        }
        /// <summary>
        /// Returns true only when the session holds a LoginUser, the current-password box is
        /// filled, both new boxes hold at least 6 characters, the two new values are equal, and the
        /// current-password text equals the stored LogPwd. Each failing check except the session
        /// check registers one alert script before returning false. Example: new "abc123", repeat
        /// "abc123" and a correct current password give true, while "abc12" in either new box gives
        /// the PasswordLength alert.
        /// </summary>
        public bool IsNewPasswordValid()
        {
            Models.LoginUser utente = new Models.LoginUser();

            if (Session[Globalization.LoginUserLoggato] != null)
            {
                if (Session[Globalization.LoginUserLoggato] is Models.LoginUser)
                {
                    utente = (Models.LoginUser)Session[Globalization.LoginUserLoggato];
                }
                else { return false; }
            }
            else { return false; }

            // An empty current password is reported first, so the length check below never runs in
            // that case.
            if (String.IsNullOrEmpty(OldPasswordTextBox.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.InsertCurrentPassword + "')", true);
                return false;
            }

            // Controllo che la nuova password sia al minimo di 6 caratteri
            if (String.IsNullOrEmpty(NewPasswordTextBox.Text) || (NewPasswordTextBox.Text != null && NewPasswordTextBox.Text.Length < 6) || (String.IsNullOrEmpty(RepeatedNewPasswordTextBox.Text) || (RepeatedNewPasswordTextBox.Text != null && RepeatedNewPasswordTextBox.Text.Length < 6)))
            {
                // If either new box is too short, only the length alert is shown, and the equality
                // and current-password checks are skipped.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.PasswordLength + "')", true);
                return false;
            }

            // A mismatch between the two new values and a wrong current password both fall through
            // to the same NewPasswordNotEquals alert below. The user therefore cannot tell from
            // the message which of the two failed.
            if (this.NewPasswordTextBox.Text.Equals(this.RepeatedNewPasswordTextBox.Text))
            {
                if (utente.LogPwd == this.OldPasswordTextBox.Text)
                {
                    return true;
                }
            }

            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.NewPasswordNotEquals + "')", true);
            return false;
        }
        /// <summary>
        /// Binding helper that decides whether the notes field shows for a row. It returns false
        /// for null or for any value that is not a RowType. The six special item and accessory
        /// types always show it.
        /// </summary>
        public bool NotesForOrderVisible(object Tipo, object RifArticolo)
        {
            if (Tipo == null) { return false; }
            if (Tipo is RowType)
            {
                RowType _Tipo = (RowType)Tipo;

                if (_Tipo == RowType.Accessory_Optional_Special) { return true; }
                if (_Tipo == RowType.Accessory_Alternative_Special) { return true; }
                if (_Tipo == RowType.Accessory_Special) { return true; }
                if (_Tipo == RowType.Item_Alternative_Special) { return true; }
                if (_Tipo == RowType.Item_Optional_Special) { return true; }
                if (_Tipo == RowType.Item_Special) { return true; }



                // Structural rows (note, area, configuration) and every shelf variant never show
                // the notes field, whatever RifArticolo holds.
                if (_Tipo == RowType.Note || _Tipo == RowType.Shelf || _Tipo == RowType.Area || _Tipo == RowType.Configuration
                || _Tipo == RowType.Shelf_Alternative || _Tipo == RowType.Shelf_Alternative_Special || _Tipo == RowType.Shelf_Optional || _Tipo == RowType.Shelf_Optional_Special
                || _Tipo == RowType.Shelf_Special || _Tipo == RowType.Shelf_Existing) { return false; } 


                // Every other row type shows the field only when it has no RifArticolo. Example:
                // an ordinary item row with RifArticolo null gives true, and the same row with a
                // reference gives false.
                if (RifArticolo == null) { return true; } else { return false; }

            }
            else { return false; }
        }

        /// <summary>
        /// True only for a boxed int greater than zero. Example: 3 gives true, while 0, null, or a
        /// value of another numeric type such as a decimal gives false.
        /// </summary>
        public bool IsExtraQuantityVisible(object ExtraQuantity)
        {
            if(ExtraQuantity == null) { return false; }
            if(ExtraQuantity is int && (int)ExtraQuantity > 0) { return true; } 
            return false;
        }

        /// <summary>
        /// Handles a new combobox choice. The entry with Guid.Empty stores the empty id and
        /// redirects to the absolute URI, which ends the request, so ApplyColumnVisibility below is
        /// not reached on that path. Any other entry loads its saved XML into ASPxGridView1 and
        /// stores its id. When no layout matches, nothing is loaded but column visibility is still
        /// applied.
        /// </summary>
        protected void ComoboxLayouts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ho selezionato uno nuovo layout, carico quello e setto in session l'id x il salvataggio

            PreferenzeReport preferenzaReport = this.GetSelectedLayout();

            if (preferenzaReport != null)
            {
                if (preferenzaReport.Id == Guid.Empty)
                {// ho scelto di aggiungere un nuovo layout da zero
                    Session[SessionKey.PreferenzaReportSelezionato] = preferenzaReport.Id;
                    Response.Redirect(Request.Url.AbsoluteUri);
                }
                else
                {

                    // LoadClientLayout runs before ApplyColumnVisibility, so the column settings
                    // applied afterwards come last and are not replaced by the stored layout.
                    this.ASPxGridView1.LoadClientLayout(preferenzaReport.XmlParse);
                    Session[SessionKey.PreferenzaReportSelezionato] = preferenzaReport.Id;
                }
            }

            this.ApplyColumnVisibility();
        }
        /// <summary>
        /// Opens the name window for a new layout with an empty name box and the public checkbox
        /// unchecked. The checkbox is enabled only when at least one workgroup permission returned
        /// for the user has AccessoConsentito set. When LoginSessionKey is missing or is not a
        /// Guid, Enabled keeps whatever value it already had.
        /// </summary>
        protected void SaveAsNewLayout_Click(object sender, EventArgs e)
        {
            // Apro la finestra x il nome del preferenza Report 

            this.LayoutNameWindow.ShowOnPageLoad = true;
            this.TextBoxLayoutName.Text = "";

            if (Session[Globalization.LoginSessionKey] != null)
            {
                if (Session[Globalization.LoginSessionKey] is Guid)
                {
                    velsaVex.Controllers.PermessoUtenteController permessoUtenteControllers = new Controllers.PermessoUtenteController();
                    // Both session values are unboxed as Guid, so the session entry for
                    // PermessiUtenti.Pubblica_Layout_Report_Web_Guid must hold a Guid here as
                    // well.
                    List<PermessoUtente> permessiUtentiGruppi = permessoUtenteControllers.GetUserWorkgroupPermessi((Guid)Session[Globalization.LoginSessionKey], (Guid)Session[PermessiUtenti.Pubblica_Layout_Report_Web_Guid]);


                    // A null list, an empty list, or a list where no entry allows access all leave
                    // the checkbox disabled.
                    if (permessiUtentiGruppi != null)
                    {
                        if (permessiUtentiGruppi.Count > 0)
                        {
                            if (permessiUtentiGruppi.Where((p) => p.AccessoConsentito).Any() == true)
                            {
                                this.CheckBoxPubblico.Enabled = true;
                            }
                            else
                            {
                                this.CheckBoxPubblico.Enabled = false;
                            }
                        }
                        else
                        {
                            this.CheckBoxPubblico.Enabled = false;
                        }
                    }
                    else
                    {
                        this.CheckBoxPubblico.Enabled = false;
                    }
                }
            }

            CheckBoxPubblico.Checked = false;
        }
        /// <summary>
        /// Only a real saved layout, with a non-empty Id, is deleted. The DeleteRecord result is
        /// not checked. ReloadAndSelectLayout with Guid.Empty then selects the first combobox item
        /// and redirects.
        /// </summary>
        protected void DeleteLayout_Click(object sender, EventArgs e)
        {
            // prendo il layout attuale, lo cancello  e torno al layout di default
            PreferenzeReport preferenzaReport = new PreferenzeReport();

            preferenzaReport = this.GetSelectedLayout();
            if (preferenzaReport != null)
            {
                if (preferenzaReport.Id != Guid.Empty)
                {
                    velsaVex.Controllers.PreferenzeReportController rc = new Controllers.PreferenzeReportController();
                    var risposta = rc.DeleteRecord(preferenzaReport.Id);
                    this.ReloadAndSelectLayout(Guid.Empty,false);
                }
            }
        }

        /// <summary>
        /// For a saved layout, the grid's current client layout is written into XmlParse and sent
        /// with PutPreferenzeReport. The same layout is then reloaded and reselected. With no
        /// selection, or with the empty entry selected, the handler instead opens the Save As
        /// window.
        /// </summary>
        protected void SaveLayoutButton_Click(object sender, EventArgs e)
        {
            // pernendo li layout attuale faccio il salvattaggio del layot corrente
            PreferenzeReport preferenzaReport = new PreferenzeReport();

            preferenzaReport = this.GetSelectedLayout();
            if (preferenzaReport != null)
            {
                if (preferenzaReport.Id != Guid.Empty)
                {
                    preferenzaReport.XmlParse = this.ASPxGridView1.SaveClientLayout();
                    velsaVex.Controllers.PreferenzeReportController rc = new Controllers.PreferenzeReportController();
                    var risposta = rc.PutPreferenzeReport(preferenzaReport.Id,preferenzaReport);
                    this.ReloadAndSelectLayout(preferenzaReport.Id);
                    return;
                }
            }


            // Past the early return, this condition holds on every remaining path, so the Save As
            // window opens whenever no saved layout was updated.
            if (preferenzaReport == null || preferenzaReport.Id == Guid.Empty)
            { // Se un layout selezionato è quello vuoto non posso fare il salvataggio
                this.SaveAsNewLayout_Click(sender, e);
            }
        }

        /// <summary>
        /// Looks up the selected combobox item in a fresh result from LayoutsDataSource.Select().
        /// It returns null when nothing is selected, the list is null or empty, or no record has
        /// the parsed Id.
        /// </summary>
        public PreferenzeReport GetSelectedLayout()
        {
            if (ComboboxLayouts.SelectedItem != null)
            {
                if (ComboboxLayouts.SelectedItem.Value != null)
                {
                    Guid idPreferenzaReport = Guid.Empty;
                    try
                    {
                        // A value that is not a valid Guid string is swallowed and leaves
                        // Guid.Empty. Such a selection therefore matches the record whose Id is
                        // Guid.Empty, if the list contains one.
                        idPreferenzaReport = new Guid(ComboboxLayouts.SelectedItem.Value.ToString());
                       
                    }
                    catch { }

                    // The cast needs Select() to return a List<PreferenzeReport>. Any other return
                    // type throws here.
                    List<PreferenzeReport> selezionePreferenzaReport = (List<PreferenzeReport>)this.LayoutsDataSource.Select();
                    if (selezionePreferenzaReport != null)
                    {
                        if (selezionePreferenzaReport.Count > 0)
                        {
                            return selezionePreferenzaReport.Where((p) => p.Id == idPreferenzaReport).FirstOrDefault();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Makes LayoutToSelect the current layout. When the id is empty or no longer in the list,
        /// the first combobox item is selected and the page redirects. Otherwise the layout is
        /// selected and loaded in place. With a null or empty list, only the session value changes.
        /// SetComboboxIndexOnRefresh is not read by this method.
        /// </summary>
        public void ReloadAndSelectLayout(Guid LayoutToSelect, bool SetComboboxIndexOnRefresh = false)
        {
            Guid layoutSelezionato =  LayoutToSelect;

            List<PreferenzeReport> selezionePreferenzaReport = (List<PreferenzeReport>)this.LayoutsDataSource.Select();

            // The id goes into the session before any redirect, so the chosen layout is recorded
            // even though Response.Redirect ends the request.
            Session[SessionKey.PreferenzaReportSelezionato] = layoutSelezionato;

            if (selezionePreferenzaReport != null)
            {
                if (selezionePreferenzaReport.Count > 0)
                {
                    if (layoutSelezionato == Guid.Empty)
                    {
                        this.ComboboxLayouts.SelectedIndex = 0;
                        Response.Redirect(Request.Url.AbsoluteUri);
                    }

                    if (selezionePreferenzaReport.Where((p) => p.Id == layoutSelezionato).Any() == true)
                    {
                        // The position in the data-source list is used directly as the combobox
                        // index, so the two orders must match. Example: for the list [Empty, A, B]
                        // and a target of B, the index is 2.
                        int index = selezionePreferenzaReport.IndexOf(selezionePreferenzaReport.Where((p) => p.Id == layoutSelezionato).First());
                        this.ComboboxLayouts.SelectedIndex = index;
                        PreferenzeReport preferenzaReportNew = selezionePreferenzaReport.Where((p) => p.Id == layoutSelezionato).FirstOrDefault();
                        this.ASPxGridView1.LoadClientLayout(preferenzaReportNew.XmlParse);

                        // As in the combobox handler, the column settings are applied after the
                        // stored layout has loaded.
                        this.ApplyColumnVisibility();

                    }
                    else
                    {// l'elemento selezionato prima è stato cancellato, torno a caricare il predefinito
                        this.ComboboxLayouts.SelectedIndex = 0;
                        Response.Redirect(Request.Url.AbsoluteUri);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the grid's current layout under a new name. The user id is taken from
        /// LoginSessionKey, but only when both LoginSessionKey and GuidUtenteLoggato hold Guids.
        /// Otherwise the page redirects.
        /// </summary>
        protected void OkLayoutName_Click(object sender, EventArgs e)
        {
            // controllo che il nome non sia vuoto, poi controllo che esso non esista per l'utente loggato, oppure esista x tutti
            Guid idUtente = Guid.Empty;
            if (Session[Globalization.LoginSessionKey] is Guid)
            {

                if (Session[Globalization.GuidUtenteLoggato] is Guid)
                {
                    idUtente = (Guid)Session[Globalization.LoginSessionKey];
                }
            }
            if (idUtente == Guid.Empty)
            {
                Response.Redirect(Request.Url.AbsoluteUri);
            }

            // An empty name shows an alert and keeps the window open so the user can type one.
            if (String.IsNullOrEmpty(this.TextBoxLayoutName.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.InsertLayoutName + "')", true);
                return;
            }

            velsaVex.Controllers.PreferenzeReportController pc =new Controllers.PreferenzeReportController();


            // Guid.Empty is passed as the record id because this is a new layout, not an existing
            // one being renamed.
            if (pc.IsValidAndNotExistLayoutName(this.TextBoxLayoutName.Text, idUtente, Guid.Empty, TipoReport.WebClientOfferLayout))
            {
                velsaVex.Controllers.LoginController l = new Controllers.LoginController();
                LoginUser Utente = l.FindLoginUserById(idUtente);
                if (Utente == null)
                {
                    Response.Redirect(Request.Url.AbsoluteUri);
                }

                PreferenzeReport preferenzaReportNew = new PreferenzeReport();
                preferenzaReportNew.Codice = this.TextBoxLayoutName.Text;
                preferenzaReportNew.XmlParse = this.ASPxGridView1.SaveClientLayout();
                preferenzaReportNew.TipoReport = TipoReport.WebClientOfferLayout;

                // A public layout is stored with LoginUser null, and a private one is tied to the
                // user loaded above.
                if (CheckBoxPubblico.Checked == true) { preferenzaReportNew.LoginUser = null; }
                else { preferenzaReportNew.LoginUser = Utente; }

                var risposta =pc.PostPreferenzeReport(Guid.Empty,preferenzaReportNew);
                // Success is read from preferenzaReportNew.Id rather than from the response: an Id
                // still equal to Guid.Empty counts as not saved.
                if (preferenzaReportNew.Id == Guid.Empty)
                {// non ho salvato nienete, interrompo
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                }
                else
                {// Salvato con succeso, ricarico la lista layout e lo imposto come selezionato

                    this.ReloadAndSelectLayout(preferenzaReportNew.Id, true);
                }

                // The name window closes after a save attempt whether or not it succeeded. It
                // stays open only when the name was rejected.
                this.LayoutNameWindow.ShowOnPageLoad = false;
            }
            else
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.NotValidLayoutName + "')", true);
            }
        }

        protected void CancelLayoutName_Click(object sender, EventArgs e)
        {
            this.LayoutNameWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Column visibility in the accessories grid follows the same flags as the table rows.
        /// UnitCost follows ShowSingleColumn, like the cost rows, and LabelColumnUnitPrice follows
        /// ShowPairColumns, like the sale rows. A sender that is not an ASPxGridView is ignored.
        /// </summary>
        protected void GridAccessori_Load(object sender, EventArgs e)
        {
            if (sender is DevExpress.Web.ASPxGridView)
            {
                DevExpress.Web.ASPxGridView grigliaArticoliPreventivo = (DevExpress.Web.ASPxGridView)sender;
                grigliaArticoliPreventivo.Columns[Globalization.UnitCost].Visible = this.ShowSingleColumn;
                grigliaArticoliPreventivo.Columns[Globalization.LabelColumnUnitPrice].Visible = this.ShowPairColumns;
            }
        }

        /// <summary>
        /// The sender is cast straight to HtmlTableRow, so this handler only fits table rows. CSS
        /// visibility hides the row but keeps it in the markup and keeps the space it takes in the
        /// table.
        /// </summary>
        protected void TableRowCosto_Load(object sender, EventArgs e)
        {
            HtmlTableRow riga = (HtmlTableRow)sender;

            // Controllo se posso vedere o meno il campo x costo


            if (this.IsRowVisible(ValuesToHide.Costo))
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
            else
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
        }

        /// <summary>
        /// Margin rows are shown only when both the cost flag and the sale flag allow it.
        /// </summary>
        protected void TableRowMargine_Load(object sender, EventArgs e)
        {
            HtmlTableRow riga = (HtmlTableRow)sender;

            // Controllo se posso vedere o meno il campo x costo e vendita

            if (this.IsRowVisible(ValuesToHide.Costo) && this.IsRowVisible(ValuesToHide.Vendita))
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
            else
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
        }

        /// <summary>
        /// List-price rows depend on the sale flag alone.
        /// </summary>
        protected void TableRowPrezzoListino_Load(object sender, EventArgs e)
        {
            HtmlTableRow riga = (HtmlTableRow)sender;

            // Controllo se posso vedere o meno il campo x vendita

            if (this.IsRowVisible(ValuesToHide.Vendita))
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
            else
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
        }

        /// <summary>
        /// The special list-price row follows the same sale flag as the plain one.
        /// </summary>
        protected void TableRowPrezzoListinoSpeciale_Load(object sender, EventArgs e)
        {
            HtmlTableRow riga = (HtmlTableRow)sender;

            // Controllo se posso vedere o meno il campo x vendita

            if (this.IsRowVisible(ValuesToHide.Vendita))
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
            else
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
        }

        /// <summary>
        /// Base-price rows depend on the sale flag alone.
        /// </summary>
        protected void TableRowPrezzoBase_Load(object sender, EventArgs e)
        {
            HtmlTableRow riga = (HtmlTableRow)sender;

            // Controllo se posso vedere o meno il campo x vendita

            if (this.IsRowVisible(ValuesToHide.Vendita))
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
            else
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
        }

        /// <summary>
        /// Unit-amount rows depend on the sale flag alone.
        /// </summary>
        protected void TableRowImportoUnitario_Load(object sender, EventArgs e)
        {
            HtmlTableRow riga = (HtmlTableRow)sender;

            // Controllo se posso vedere o meno il campo x vendita

            if (this.IsRowVisible(ValuesToHide.Vendita))
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
            else
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
        }

        /// <summary>
        /// The margin-value row needs both the cost flag and the sale flag, like the other margin
        /// rows.
        /// </summary>
        protected void TableRowValoreMargine_Load(object sender, EventArgs e)
        {
            HtmlTableRow riga = (HtmlTableRow)sender;

            // Controllo se posso vedere o meno il campo x costo e vendita
            if (this.IsRowVisible(ValuesToHide.Costo) && this.IsRowVisible(ValuesToHide.Vendita))
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
            else
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
        }

        /// <summary>
        /// The sale-margin row also needs both flags to be true.
        /// </summary>
        protected void TableRowMargineVendita_Load(object sender, EventArgs e)
        {
            HtmlTableRow riga = (HtmlTableRow)sender;

            // Controllo se posso vedere o meno il campo x costo e vendita

            if (this.IsRowVisible(ValuesToHide.Costo) && this.IsRowVisible(ValuesToHide.Vendita))
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
            else
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
        }

        /// <summary>
        /// Total rows depend on the sale flag alone.
        /// </summary>
        protected void TableRowTotale_Load(object sender, EventArgs e)
        {
            HtmlTableRow riga = (HtmlTableRow)sender;

            // Controllo se posso vedere o meno il campo x vendita

            if (this.IsRowVisible(ValuesToHide.Vendita))
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
            else
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
        }

        /// <summary>
        /// The total-with-accessories row depends on the sale flag alone.
        /// </summary>
        protected void TableRowTotaleConAccessori_Load(object sender, EventArgs e)
        {
            HtmlTableRow riga = (HtmlTableRow)sender;

            // Controllo se posso vedere o meno il campo x vendita

            if (this.IsRowVisible(ValuesToHide.Vendita))
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
            else
            {
                riga.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
        }

        /// <summary>
        /// Maps each ValuesToHide value to one page flag: Costo to ShowSingleColumn, Margine to
        /// ShowSixColumns, and Vendita to ShowPairColumns. Any other value gives false, so rows
        /// checked against it stay hidden.
        /// </summary>
        public bool IsRowVisible(ValuesToHide ValueToHide)
        {
            if (ValueToHide == ValuesToHide.Costo)
            {
                return this.ShowSingleColumn;
            }
            else if (ValueToHide == ValuesToHide.Margine)
            {
                return this.ShowSixColumns;
            }
            else if (ValueToHide == ValuesToHide.Vendita)
            {
                return this.ShowPairColumns;
            }

            return false;
        }
        /// <summary>
        /// Fills the edit window with the name of the selected saved layout and shows the window.
        /// Nothing happens when there is no selection or when the empty entry is chosen.
        /// </summary>
        protected void EditLayout_Click(object sender, EventArgs e)
        {
            PreferenzeReport preferenzaReport = new PreferenzeReport();
            preferenzaReport = this.GetSelectedLayout();
            if (preferenzaReport != null)
            {// x caricare il nome della preferenza Report
                if (preferenzaReport.Id != Guid.Empty)
                {
                    this.TextBoxNameEditLayoutWindow.Text = preferenzaReport.Codice;

                    this.EditLayoutWindow.ShowOnPageLoad = true;
                }
            }
        }
        /// <summary>
        /// Clears the name box as well as hiding the window, so no stale name remains for the next
        /// time the window opens.
        /// </summary>
        protected void EditLayoutWindowCancelButton_Click(object sender, EventArgs e)
        {
            this.TextBoxNameEditLayoutWindow.Text = "";
            this.EditLayoutWindow.ShowOnPageLoad = false;
        }
	}
}
