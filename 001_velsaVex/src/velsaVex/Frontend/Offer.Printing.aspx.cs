/*
 * Renames report layouts, sets the visibility of margin-related table rows and starts offer
 * printing for the offer page. The rename handler checks the new name with
 * PreferenzeReportController for the user Guid held in Session["AuxLoginIdData"]. It then saves
 * the layout and reloads it as the selected one. For printing, PrintOffer_Click opens the template
 * chooser, the date box's buttons fill in a print date, and OkTemplate_Click redirects to a
 * back-office report URL. That URL is built from the offer id in Session["ObjectID"], the date,
 * the template and the column flags.
 */
using DevExpress.Web;
using DevExpress.XtraReports.UI;
using velsaVex.BLL;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Runtime.Remoting.Messaging;
using Newtonsoft.Json;
using System.Data.Entity.Validation;
using DevExpress.Web.Internal;
using DevExpress.XtraPrinting;
using WebBackColor = System.Drawing.Color;

namespace velsaVex.Frontend
{
    public partial class Offer : System.Web.UI.Page
    {
        /// <summary>
        /// A name and value pair with a unit abbreviation, held as strings.
        /// </summary>
        public class CustomProprietaAllacciamento
        {
            public string Nome { get; set; }
            public string Valore { get; set; }
            public string SiglaUnitaMisura { get; set; }
        }

        /// <summary>
        /// Properties are kept in two separate lists, external and internal, each with its own Has
        /// flag, under one GroupId.
        /// </summary>
        public class AllacciamentoGrouped
        {
            public string Descrizione { get; set; }
            public bool HasEsterno { get; set; }
            public bool HasInterno { get; set; }
            public Guid GroupId { get; set; }


            public List<CustomProprietaAllacciamento> EsternoProprieta { get; set; }
            public List<CustomProprietaAllacciamento> InternoProprieta { get; set; }
        }

        #region Events

        #region Layout Button




        /// <summary>
        /// Saves only when a layout with a non-empty Id is selected and the session login is a
        /// Guid. In every other case the window closes and the name box is cleared without saving.
        /// </summary>
        protected void EditLayoutWindowOkButton_Click(object sender, EventArgs e)
        {
            Guid preferenzaReportSelectedGuid = Guid.Empty;
            PreferenzeReport preferenceReportObject = GetSelectedLayout();
            if (preferenceReportObject != null)
                if (preferenceReportObject.Id != Guid.Empty)
                {
                    preferenzaReportSelectedGuid = preferenceReportObject.Id;
                }


            if (preferenzaReportSelectedGuid != Guid.Empty && Session["AuxLoginIdData"] != null)
            {

                // A session value of any other type skips the save and falls through to closing
                // the window.
                if (Session["AuxLoginIdData"] is Guid)
                {
                    PreferenzeReportController preferenzaReportController = new PreferenzeReportController();
                    // The check uses the typed name, the user, the selected layout's own id and
                    // the WebClientOfferLayout report type.
                    if (preferenzaReportController.IsValidReportName(TextBoxNameEditLayoutWindow.Text, (Guid)Session["AuxLoginIdData"], preferenzaReportSelectedGuid, TipoReport.WebClientOfferLayout))
                    {
                        preferenceReportObject.Codice = TextBoxNameEditLayoutWindow.Text;
                        IHttpActionResult Result = preferenzaReportController.PutPreferenzeReport(preferenzaReportSelectedGuid, preferenceReportObject);
                        EditLayoutWindow.ShowOnPageLoad = false;
                        TextBoxNameEditLayoutWindow.Text = "";
                        // Reloads the layout list so the renamed layout stays selected.
                        ReloadAndSelectLayout(preferenceReportObject.Id, true);
                        return;
                    }
                    else
                    {
                        // On an invalid name the method returns before clearing, so the typed text
                        // is kept and only an alert is shown.
                        ScriptManager.RegisterClientScriptBlock(
                        this, this.GetType(),
                        Resources.velsaVexResource.Error,
                        "alert(\"" + Resources.velsaVexResource.NotValidLayoutName + "\");",
                        true);
                        return;
                    }
                }
            }
            EditLayoutWindow.ShowOnPageLoad = false;
            TextBoxNameEditLayoutWindow.Text = "";
        }


        #endregion
        #endregion
        #region Gestione Visibilità

        protected void TableRowSpecialIncrease_Load(object sender, EventArgs e)
        {
            HtmlTableRow row = (HtmlTableRow)sender;
            // Uses CSS visibility rather than removing the row, so a hidden row still takes up its
            // space in the table. The same Margine check drives all three row handlers.
            if (!IsRowVisible(ValuesToHide.Margine))
            {
                row.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
            else
            {
                row.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
        }

        protected void TableRowIncreses_Load(object sender, EventArgs e)
        {
            HtmlTableRow row = (HtmlTableRow)sender;
            if (!IsRowVisible(ValuesToHide.Margine))
            {
                row.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
            else
            {
                row.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
        }

        protected void TableRowDiscounts_Load(object sender, EventArgs e)
        {
            HtmlTableRow row = (HtmlTableRow)sender;
            if (!IsRowVisible(ValuesToHide.Margine))
            {
                row.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
            else
            {
                row.Style.Add(HtmlTextWriterStyle.Visibility, "visible");
            }
        }

        #endregion

        #region Print Events

        protected void PrintOffer_Click(object sender, EventArgs e)
        {
            // Resets this session flag to 0 each time printing starts.
            Session["PrintSavedDataCheck"] = 0;
            ASPxTemplateChooser.ShowOnPageLoad = true;


        }

        protected void OkTemplate_Click(object sender, EventArgs e)
        {
            ASPxTemplateChooser.ShowOnPageLoad = false;



            // With no template chosen the method just returns, and the popup is already closed.
            if (TemplateSelectionCombo.Value == null)
                return;
            Guid TemplateRifID = Guid.Parse(TemplateSelectionCombo.Value.ToString());
            // Parsing uses the current culture, so text that is not a date throws here.
            DateTime DateToApply = DateTime.Parse(ASPxDateToPrint.Text);
            // The date is sent as year-month-day, whatever the page culture is.
            string DateToSend = DateToApply.ToString("yyyy-MM-dd");

            // applyiadi is added only when ShowSingleColumn is true, and soloTotali only when
            // ShowPairColumns is true. A missing ObjectID gives an empty idoffer value.
            Response.Redirect(ConfigurationManager.AppSettings["IQUOTE_BO_WS_HTTP"] + "/offer/iQuoteReport?idoffer=" + Session["ObjectID"]?.ToString() + (ShowSingleColumn ? "&applyiadi=true" : "") + "&datetoapply=" + DateToSend + (ShowPairColumns == false ? "" : "&soloTotali=true") + "&applysafelist=" + TemplateRifID.ToString());
        }

        protected void CancelTemplate_Click(object sender, EventArgs e)
        {
            ASPxTemplateChooser.ShowOnPageLoad = false;
        }




        protected void ASPxDateToPrint_ButtonClick(object source, ButtonEditClickEventArgs e)
        {
            PrintTemplateBLL ptb = new PrintTemplateBLL();
            // Session["ObjectID"] must hold a Guid string; a null value or any other text makes
            // this line throw.
            Guid offerID = Guid.Parse(Session["ObjectID"].ToString());
            switch (e.ButtonIndex)
            {
                // Buttons 1 and 2 pass their index to GetDataOfferta to pick which offer date to
                // use, and button 3 uses today. Any other index leaves the text unchanged.
                case 1:
                    ASPxDateToPrint.Text = ptb.GetDataOfferta(e.ButtonIndex, offerID);
                    break;
                case 2:
                    ASPxDateToPrint.Text = ptb.GetDataOfferta(e.ButtonIndex, offerID);
                    break;
                case 3:
                    ASPxDateToPrint.Text = DateTime.Today.ToShortDateString();
                    break;
            }
        }

        #endregion



        /// <summary>
        /// The quantity, default quantity and both price amounts are nullable, so any of them may
        /// be empty.
        /// </summary>
        public class Accessorio
        {
            public Guid Id { get; set; }
            public int? Quantita { get; set; }
            public byte? QuantitaPredefinita { get; set; }
            public string CodPnc { get; set; }
            public string Modello { get; set; }
            public string DescBreve { get; set; }
            public double? ImportoListino { get; set; }
            public double? ImportoListinoCosto { get; set; }
        }
    }

}
