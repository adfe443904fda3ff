/*
 * Code-behind for an administration page that lists, creates, edits and deletes units of measure,
 * each optionally linked to a Grandezza. Page_Load rotates a token kept in both ViewState and
 * Session to flag replayed postbacks, caches the server type in Session and may redirect to the
 * customization's login page. PopupButton_Click fills a popup from the selected record, and
 * ButtonNew_Click opens it blank. ButtonOK_Click then validates the fields and creates or updates
 * the record through UnitaMisuraController, choosing between the two by whether the hidden
 * IdEditedObject holds an id. ClearValues and btnDelete_Click end by redirecting to the same URL,
 * which reloads the page.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using DevExpress.Web;
using velsaVex.Controllers;
using velsaVex.Enums;

namespace velsaVex.Administration
{
    public partial class Measures : BaseClass
    {
        /// <summary>
        /// Set during Page_Load, which runs before the button click handlers, so ButtonOK_Click can
        /// see it and skip saving a postback that is being replayed.
        /// </summary>
        public bool IsPageRefresh = false;

        protected void Page_Init(object sender, EventArgs e)
        {
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // On the first GET request, the same new token is stored on both sides so that the
                // next postback can compare them.
                ViewState["Pageid"] = Guid.NewGuid().ToString();
                Session["Pageid"] = ViewState["Pageid"].ToString();
            }
            else
            {
                try
                {
                    // A mismatch means the form posted a token older than the one the session now
                    // holds, as when an earlier form is resubmitted after a later postback has
                    // already rotated it. If either value is missing, the resulting exception is
                    // caught below and also counts as a refresh.
                    if (ViewState["Pageid"].ToString() != Session["Pageid"].ToString())
                    {
                        IsPageRefresh = true;
                    }

                    // A fresh token is issued on every postback, so the same form state matches
                    // only once.
                    Session["Pageid"] = Guid.NewGuid().ToString();
                    ViewState["Pageid"] = Session["Pageid"].ToString();
                }
                catch
                {
                    IsPageRefresh = true;
                }
            }

            // The server type is computed through LoginController only when Session lacks it, and
            // is cached for later requests.
            TipoServer? tipoServer = null;
            if (Session["TipoServer"] != null)
            {
                tipoServer = (TipoServer)Session["TipoServer"];
            }
            if(tipoServer == null)
            {
                LoginController lc = new LoginController();
                tipoServer = lc.GetServerType();
                Session["TipoServer"] = tipoServer;
            }

            bool mustRedirect = false;

            if (Session["Login"] != null)
            {
                mustRedirect = true;
            }
            // Response.Redirect(string) ends the current request, so none of the code below runs
            // when this branch is taken.
            if (mustRedirect || tipoServer == TipoServer.DranedexCloudServer)
            {
                Response.Redirect(String.Format("~/Content/{0}/Login.aspx", ConfigurationManager.AppSettings["Customization"]));
            }

            // Pressing Enter in the form triggers ButtonOK.
            Page.Form.DefaultButton = ButtonOK.UniqueID;
        }

        /// <summary>
        /// Checks Sigla, then the ratio, and stops at the first failure. It registers an alert with
        /// the localized message and returns false.
        /// </summary>
        public bool ValidateTextBoxes()
        {
            if (string.IsNullOrEmpty(TextBoxSigla.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SignCantEmpty + "')", true);
                return false;
            }
            if (string.IsNullOrEmpty(TextBoxRapportoUnita.Text))
            {
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.UnitRatioIsNull + "')", true);
                return false;
            }

            try
            {
                // The rewritten text is stored back into the text box, so the later double.Parse
                // calls in ButtonOK_Click parse the same string. Parsing uses the current culture.
                TextBoxRapportoUnita.Text = TextBoxRapportoUnita.Text.Replace(".", ",");
                double? quanti = double.Parse(TextBoxRapportoUnita.Text);
                if (quanti == null)
                {
                    return false;
                }
            }
            catch
            {
                // A FormatException or OverflowException from the parse shows the same message as
                // an empty ratio.
                ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.UnitRatioIsNull + "')", true);
                return false;
            }

            return true;
        }

        protected void ButtonOK_Click(object sender, EventArgs e)
        {
            if (IsPageRefresh)
            {
                return;
            }

            UnitaMisuraController unitaMController = new UnitaMisuraController();

            Models.UnitaMisura unitaM;

            // The Grandezza list is fetched again so that the combobox value, a Guid string, can
            // be mapped back to a model object.
            List<Models.Grandezza> gList = (List<Models.Grandezza>)GrandezzeDataSource.Select();
            Models.Grandezza grandezza = null;

            if (ComboboxGrandezza.SelectedItem != null)
            {
                try
                {
                    // A combobox value that is not a Guid throws and aborts the save with
                    // SaveError. A match whose Id is Guid.Empty is turned into null, so the unit
                    // is saved without a Grandezza.
                    grandezza = gList.Where(g => g.Id == new Guid(ComboboxGrandezza.SelectedItem.Value.ToString())).FirstOrDefault();
                    if (grandezza != null)
                    {
                        if (grandezza.Id == Guid.Empty)
                            grandezza = null;
                    }
                }
                catch
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                    return;
                }
            }

            // An empty hidden field means create. If validation fails here, the edit branch below
            // is also skipped, so only the alert is shown.
            if (string.IsNullOrEmpty(IdEditedObject.Value))
            {
                if (ValidateTextBoxes())
                {
                    unitaM = new Models.UnitaMisura();

                    unitaM.Sigla = TextBoxSigla.Text;
                    unitaM.Descrizione = TextBoxDescrizione.Text;
                    unitaM.Grandezza = grandezza;
                    unitaM.RapportoUnita = double.Parse(TextBoxRapportoUnita.Text);

                    try
                    {
                        unitaMController.PostUnitaMisura(Guid.Empty, unitaM);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                        return;
                    }

                    // ClearValues redirects, which ends the request.
                    ClearValues();
                    return;
                }
            }

            if (!string.IsNullOrEmpty(IdEditedObject.Value))
            {
                // Reloads the record from MeasuresDataSource. The result is null for a malformed
                // id or one that is not among the listed records.
                unitaM = GetEditedObject(IdEditedObject.Value);

                if (unitaM == null)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                    return;
                }

                // The Grandezza is set before validation. If validation fails, the object is
                // simply not saved.
                unitaM.Grandezza = grandezza;


                if (ValidateTextBoxes())
                {
                    unitaM.Sigla = TextBoxSigla.Text;
                    unitaM.Descrizione = TextBoxDescrizione.Text;
                    unitaM.RapportoUnita = double.Parse(TextBoxRapportoUnita.Text);

                    try
                    {
                        unitaMController.PutUnitaMisura(unitaM.Id, unitaM);
                    }
                    catch
                    {
                        ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.SaveError + "')", true);
                        return;
                    }

                    ClearValues();
                }
            }
        }

        /// <summary>
        /// Returns null when Id is not a valid Guid. Otherwise it returns the first record from
        /// MeasuresDataSource with that Id, or null if there is none.
        /// </summary>
        public Models.UnitaMisura GetEditedObject(string Id)
        {
            Guid edit;
            try
            {
                edit = new Guid(Id);
            }
            catch
            {
                return null;
            }

            Models.UnitaMisura current = ((List<Models.UnitaMisura>)MeasuresDataSource.Select()).Where(o => o.Id == edit).FirstOrDefault();

            return current;
        }

        /// <summary>
        /// The LinkButton's CommandName carries the record's Guid. The popup is shown whenever
        /// CommandName is non-empty, and the fields are filled only if a matching record is found.
        /// </summary>
        protected void PopupButton_Click(object sender, EventArgs e)
        {
            if (sender is System.Web.UI.WebControls.LinkButton)
            {
                var senderButton = (System.Web.UI.WebControls.LinkButton)sender;

                if (string.IsNullOrEmpty(senderButton.CommandName))
                {
                    return;
                }

                AddEditWindow.ShowOnPageLoad = true;
                if (MeasuresDataSource != null)
                {
                    List<Models.UnitaMisura> mList = (List<Models.UnitaMisura>)MeasuresDataSource.Select();

                    Models.UnitaMisura current = mList.Where(m => m.Id == new Guid(senderButton.CommandName)).FirstOrDefault();
                    List<Models.Grandezza> gList = (List<Models.Grandezza>)GrandezzeDataSource.Select();

                    if (current != null)
                    {
                        IdEditedObject.Value = current.Id.ToString();
                        TextBoxSigla.Text = current.Sigla;
                        TextBoxDescrizione.Text = current.Descrizione;
                        // ToString uses the current culture, so the ratio reaches the text box in
                        // the same format that ValidateTextBoxes later parses.
                        TextBoxRapportoUnita.Text = current.RapportoUnita.ToString();
                        if (current.Grandezza != null)
                        {
                            // The record's position in the newly selected Grandezza list is used
                            // directly as the combobox SelectedIndex.
                            var index = gList.IndexOf(gList.First(g => g.Id == current.Grandezza.Id));
                            ComboboxGrandezza.SelectedIndex = index;
                        }
                        else
                        {
                            // A record without a Grandezza selects the first combobox item.
                            ComboboxGrandezza.SelectedIndex = 0;
                        }

                    }

                }
            }
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            ClearValues();

            AddEditWindow.ShowOnPageLoad = false;
        }

        /// <summary>
        /// Resets the popup fields, then redirects to the same URL. The resulting GET discards the
        /// postback state and reloads the grid, and the redirect ends the request, so nothing after
        /// the call runs.
        /// </summary>
        public void ClearValues()
        {
            IdEditedObject.Value = null;
            TextBoxSigla.Text = null;
            TextBoxDescrizione.Text = null;
            TextBoxRapportoUnita.Text = "0";
            ComboboxGrandezza.SelectedIndex = 0;
            AddEditWindow.ShowOnPageLoad = false;

            Response.Redirect(Request.RawUrl);

        }

        /// <summary>
        /// Deletes the record whose Guid is in CommandName. A malformed Guid or a controller
        /// failure shows DeleteError and keeps the page as it is; success reloads the page.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (sender is System.Web.UI.WebControls.LinkButton)
            {
                var senderButton = (System.Web.UI.WebControls.LinkButton)sender;

                if (string.IsNullOrEmpty(senderButton.CommandName))
                {
                    return;
                }
                try
                {
                    var unitaMController = new UnitaMisuraController();
                    unitaMController.Delete(new Guid(senderButton.CommandName));
                }
                catch (Exception)
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), Resources.velsaVexResource.Error, "alert('" + Resources.velsaVexResource.DeleteError + "')", true);
                    return;
                }

                Response.Redirect(Request.RawUrl);

            }
        }

        /// <summary>
        /// Opens the popup with empty fields and a zero ratio. The cleared IdEditedObject makes
        /// ButtonOK_Click create a new record.
        /// </summary>
        protected void ButtonNew_Click(object sender, EventArgs e)
        {
            TextBoxSigla.Text = null;
            TextBoxDescrizione.Text = null;
            TextBoxRapportoUnita.Text = "0";
            ComboboxGrandezza.SelectedIndex = 0;
            IdEditedObject.Value = null;
            AddEditWindow.ShowOnPageLoad = true;
        }

        /// <summary>
        /// Null gives true, a boxed true gives false, a boxed false gives true, and any non-Boolean
        /// value gives false.
        /// </summary>
        public bool IsNotReadOnly(object System)
        {
            if (System == null)
                return true;
            if (System is Boolean)
            {
                if ((Boolean)System == true)
                    return false;
                else if ((Boolean)System == false)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Maps the value through IsNotReadOnly: null or false yields the localized No, while true
        /// or any non-Boolean value yields Yes.
        /// </summary>
        public string IsSystem(object System)
        {
            if (IsNotReadOnly(System))
                return Resources.velsaVexResource.No;
            return Resources.velsaVexResource.Yes;
        }

    }

}
