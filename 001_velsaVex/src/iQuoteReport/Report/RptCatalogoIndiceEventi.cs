/*
 * Localizes and styles a catalogue-index report while it prints, and fills its offer header, code,
 * date and detail rows from the current data row. The constructor looks up named controls in the
 * report and attaches a BeforePrint handler to each one it finds; Dispose looks up the same names
 * and detaches them. The report-level handler runs first and walks every band, and its sub-bands,
 * through AnalizeControl, which sets fonts, localized captions, column visibility and colours from
 * the catalogue settings. The per-control handlers then read the current OffertaRiga row or the
 * shared print settings to set text or cancel printing. Each handler catches its own exceptions
 * and logs them under its own code, so a failure in one control does not stop the report.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Web.UI.WebControls;
using DevExpress.XtraReports.UI;
using iQuoteReport.Structure;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Binds a RptCatalogoIndice instance to handlers that read the print settings in
    /// _reportUtils.prt.SettingsCatalogo; Dispose should be called once printing is over so the
    /// report no longer holds references to this object through its events.
    /// </summary>
    internal class RptCatalogoIndiceEventi:RptBaseEventi,IDisposable
    {
        /// <summary>
        /// The report whose events are hooked; Dispose uses it to find the same controls again, and
        /// does nothing if it is null.
        /// </summary>
        private RptCatalogoIndice rpt;

        public RptCatalogoIndice Rpt
        {
            get
            {
                return rpt;
            }
        }

        /// <summary>
        /// Each control is looked up by name and skipped when absent, so a layout missing a control
        /// still prints without that handler. If a found control has a different type, the cast
        /// throws, the error is logged, and no handler after it in this sequence is attached.
        /// </summary>
        public RptCatalogoIndiceEventi(RptCatalogoIndice report, Utils reportUtils) : base(reportUtils)
        {
            try
            {
                rpt = report;
                rpt.BeforePrint += new BeforePrintEventHandler(Rpt_BeforePrint);

                DevExpress.XtraReports.UI.DetailBand detailBand = (DevExpress.XtraReports.UI.DetailBand)rpt.FindControl("Detail", false);
                if (detailBand != null)
                    detailBand.BeforePrint += new BeforePrintEventHandler(Detail_BeforePrint);

                DevExpress.XtraReports.UI.SubBand subBandImmagineTestata = (DevExpress.XtraReports.UI.SubBand)rpt.FindControl("SubBandImmagineTestata", false);
                if (subBandImmagineTestata != null)
                    subBandImmagineTestata.BeforePrint += new BeforePrintEventHandler(SubBandImmagineTestata_BeforePrint);

                DevExpress.XtraReports.UI.XRLabel labelDescrizioneOfferta = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelDescrizioneOfferta", false);
                if (labelDescrizioneOfferta != null)
                    labelDescrizioneOfferta.BeforePrint += new BeforePrintEventHandler(LabelDescrizioneOfferta_BeforePrint);

                XRLabel labelCodiceOfferta = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelCodiceOfferta", false);
                if (labelCodiceOfferta != null)
                    labelCodiceOfferta.BeforePrint += new BeforePrintEventHandler(LabelCodiceOfferta_BeforePrint);

                XRTableCell cellaLabelZona = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaLabelZona", false);
                if (cellaLabelZona != null)
                    cellaLabelZona.BeforePrint += new BeforePrintEventHandler(CellaLabelZona_BeforePrint);

                XRTableCell cellaDescrizione = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDescrizione", false);
                if (cellaDescrizione != null)
                    cellaDescrizione.BeforePrint += new BeforePrintEventHandler(CellaDescrizione_BeforePrint);

                XRRichText richText = (DevExpress.XtraReports.UI.XRRichText)rpt.FindControl("RichText", false);
                if (richText != null)
                    richText.BeforePrint += new BeforePrintEventHandler(RichText_BeforePrint);

                XRLabel labelDataModifica = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelDataModifica", false);
                if (labelDataModifica != null)
                    labelDataModifica.BeforePrint += new BeforePrintEventHandler(LabelDataModifica_BeforePrint);
            }
            catch (Exception e)
            {
                new WriteLog().WriteToLog("04507", "", e, 1, true);
            }
        }

        /// <summary>
        /// Replaces the designed content only when Rtf1 holds text; with an empty or null Rtf1 the
        /// control keeps its layout content.
        /// </summary>
        private void RichText_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRRichText control = (XRRichText)sender;
                if (!String.IsNullOrEmpty(_reportUtils.prt.Rtf1))
                    control.Rtf = _reportUtils.prt.Rtf1;
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04508", "", exception, 1, true);
            }
        }

        /// <summary>
        /// Takes the offer description from the row being printed; when there is no current row the
        /// label keeps its existing text.
        /// </summary>
        private void LabelDescrizioneOfferta_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel labelDescrizione = (XRLabel)sender;
                velsaVex.Models.OffertaRiga model = (velsaVex.Models.OffertaRiga)labelDescrizione.Report.GetCurrentRow();
                if (model != null)
                    labelDescrizione.Text = model.RifIdOfferta.Descrizione;
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04509", "", exception, 1, true);
            }
        }

        /// <summary>
        /// Suppresses the whole sub-band when Rtf1 is empty. This is the same test
        /// RichText_BeforePrint uses, so the sub-band prints only when rich text has been supplied.
        /// </summary>
        private void SubBandImmagineTestata_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                SubBand subBandImmagineTestata = (SubBand)sender;
                if (String.IsNullOrEmpty(_reportUtils.prt.Rtf1))
                    e.Cancel = true;
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04510", "", exception, 1, true);
            }
        }

        /// <summary>
        /// Builds the offer code with a two-digit revision suffix. The base is Codice, or CrmId
        /// when OfferCodeField selects it. For example, code "ABC" with RevSequenza 3 gives
        /// "ABC-03", 12 gives "ABC-12", and a null revision gives "ABC-00". Values of 100 or more
        /// are printed in full.
        /// </summary>
        private void LabelCodiceOfferta_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel labelCodiceOfferta = (XRLabel)sender;
                velsaVex.Models.OffertaRiga model = (velsaVex.Models.OffertaRiga)labelCodiceOfferta.Report.GetCurrentRow();

                string stringCodOfferta = model.RifIdOfferta.Codice;
                if (_reportUtils.prt.SettingsCatalogo.OfferCodeField == Utils.CodeFieldName.CrmId)
                    stringCodOfferta = model.RifIdOfferta.CrmId;

                if (model.RifIdOfferta.RevSequenza == null)
                {
                    labelCodiceOfferta.Text = stringCodOfferta + "-00";
                }
                else
                {
                    var revisione = "";
                    // Padding covers only single-digit revisions; RevSequenza is nullable, so
                    // string concatenation and ToString format the underlying number.
                    if (model.RifIdOfferta.RevSequenza < 10)
						revisione = "0" + model.RifIdOfferta.RevSequenza;
					else
						revisione = model.RifIdOfferta.RevSequenza.ToString();

					labelCodiceOfferta.Text = labelCodiceOfferta.Text = stringCodOfferta + "-" + revisione;
				}
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04511", "", exception, 1, true);
            }
        }

        /// <summary>
        /// Decides row by row whether the detail band prints, by setting e.Cancel.
        /// </summary>
        private void Detail_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DetailBand detailBand = (DetailBand)sender;
                velsaVex.Models.OffertaRiga rigaDataSource = (velsaVex.Models.OffertaRiga)detailBand.Report.GetCurrentRow();
                if (rigaDataSource != null)
                {
                    // An empty FiletechnicsTemporary leaves the path null; File.Exists returns
                    // false for null, so such an accessory counts as having no technical file.
                    String pathTempFiletechnics = null;
                    if (String.IsNullOrEmpty(rigaDataSource.FiletechnicsTemporary))
                    {
                    }
                    else
                        pathTempFiletechnics = rigaDataSource.FiletechnicsTemporary;

                    // Three cases hide the row: every zone or configuration row; an accessory
                    // whose temporary technical file does not exist on disk, unless
                    // GenerateFileTechnics is set; and an existing item when the catalogue
                    // settings exclude existing items.
                    if (((rigaDataSource.IsZonaOrConfigurazione) || (rigaDataSource.IsAccessorio && System.IO.File.Exists(pathTempFiletechnics) == false && rigaDataSource.GenerateFileTechnics == false)) || (rigaDataSource.IsEsistente && !_reportUtils.prt.SettingsCatalogo.HasExistingItems))
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04512", "", exception, 1, true);
            }
        }

        /// <summary>
        /// Fills the zone cell with the row's position/zone text; with no current row the cell is
        /// left unchanged.
        /// </summary>
        private void CellaLabelZona_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRTableCell cellaLabelZona = (XRTableCell)sender;
                velsaVex.Models.OffertaRiga rigaDataSource = (velsaVex.Models.OffertaRiga)cellaLabelZona.Report.GetCurrentRow();
                if (rigaDataSource != null)
                    cellaLabelZona.Text = rigaDataSource.GetPosizioneZona();
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04513", "", exception, 1, true);
            }
        }

        /// <summary>
        /// Upper-cases the text already bound to the description cell when UseUpperCaseDesc is set;
        /// the null-conditional keeps a null text null. ToUpper without arguments uses the current
        /// culture's casing rules.
        /// </summary>
        private void CellaDescrizione_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRTableCell cellaLabelZona = (XRTableCell)sender;

                if (_reportUtils.prt.SettingsCatalogo.UseUpperCaseDesc)
                    ((XRControl)sender).Text = ((XRControl)sender).Text?.ToUpper();
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04513", "", exception, 1, true);
            }
        }

        /// <summary>
        /// Report-level pass that runs before the bands print. It parses both colours once and
        /// passes them to every control.
        /// </summary>
        private void Rpt_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // ColorTranslator.FromHtml accepts forms such as "#1F4E79". If either setting
                // cannot be parsed, the exception is logged here and no control is restyled or
                // localized.
                Color Colore = ColorTranslator.FromHtml(_reportUtils.prt.SettingsCatalogo.ColoreLineaHex);
                Color ColoreSfondo = ColorTranslator.FromHtml(_reportUtils.prt.SettingsCatalogo.ColoreSfondoTitoliHex);

                RptCatalogoIndice xReport = (RptCatalogoIndice)sender;
                // Sub-band controls are visited before the band's own top-level controls. Only
                // these top levels are enumerated here, and AnalizeControl descends into tables
                // and panels.
                foreach (Band band in xReport.Bands)
                {
                    foreach (SubBand subband in band.SubBands)
                    {
                        foreach (XRControl control in subband.Controls)
                        {
                            AnalizeControl(control, Colore, ColoreSfondo);
                        }
                    }

                    foreach (XRControl control in band)
                    {
                        AnalizeControl(control, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04514", "", exception, 1, true);
            }
        }

        /// <summary>
        /// Sets the offer's modification date. The date used is the report's chosen date if set,
        /// otherwise the offer's DataModifica, otherwise default(DateTime), which is 1 January of
        /// year 1.
        /// </summary>
        private void LabelDataModifica_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRLabel labelDataModifica = (XRLabel)sender;

                velsaVex.Models.OffertaRiga rigaDataSource = (velsaVex.Models.OffertaRiga)labelDataModifica.Report.GetCurrentRow();

                var dataModificaOfferta = _reportUtils.OffertaReportChoosenDateTime ?? rigaDataSource.RifIdOfferta.DataModifica ?? new DateTime();

                if (_reportUtils.prt.SettingsCatalogo.HasForceDDMMYYYYDateFormat)
                {
                    // No format provider is passed, so the "/" placeholders take the current
                    // thread culture's date separator. For example, a culture that uses "." prints
                    // 05.03.2024 rather than 05/03/2024.
                    labelDataModifica.Text = String.Format("{0:dd/MM/yyyy}", dataModificaOfferta);
                }
                else
                {
                    // Without the forced format, the label is set only when the offer itself has
                    // DataModifica. A chosen report date alone then leaves the label's designed
                    // text.
                    if (rigaDataSource.RifIdOfferta.DataModifica != null)
                    {
                        CultureInfo newFormat = null;
                        try
                        {
                            // An LCID that GetCultureInfo rejects throws, and the catch falls back
                            // to LCID 1033 (en-US).
                            newFormat = CultureInfo.GetCultureInfo(_reportUtils.Culture.LCID);
                        }
                        catch
                        {
                            newFormat = CultureInfo.GetCultureInfo(1033);
                        }

                        // Only the short-date pattern comes from the chosen culture.
                        // ToString(string) still resolves "/" and month names with the current
                        // thread culture, because no provider is given.
                        if (newFormat != null && newFormat.DateTimeFormat != null && newFormat.DateTimeFormat.ShortDatePattern != null)
                            // se l'utente non specifica lingua oppure la lingua non esiste, mostro data in formato EN
                            labelDataModifica.Text = dataModificaOfferta.ToString(newFormat.DateTimeFormat.ShortDatePattern);
                    }
                }
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04515", "", exception, 1, true);
            }
        }

        /// <summary>
        /// Applies settings to one control and, through panels, to its descendants. The font is
        /// applied first, then captions, then colours, then recursion. An exception is logged per
        /// call, so a failing control is skipped while the caller's loop continues with its
        /// siblings.
        /// </summary>
        private void AnalizeControl(XRControl control, System.Drawing.Color Colore, System.Drawing.Color ColoreSfondo)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsCatalogo.Font);

                //*** TABLE CERCA ****
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable tabella = (XRTable)control;
                    foreach (XRTableRow row in tabella)
                    {
                        foreach (XRTableCell cella in row)
                        {
                            // A non-empty Tag is treated as a label key and resolved with
                            // GetEtichetta in the report culture, overwriting the cell's designed
                            // text. A null Tag throws here, and the rest of this control is
                            // skipped.
                            if (String.IsNullOrEmpty(cella.Tag.ToString()) == false)
                                cella.Text = _reportUtils.GetEtichetta(cella.Tag.ToString(), _reportUtils.Culture);

                            // Each optional column is a pair of cells, the header caption and the
                            // data cell, and both are shown or hidden together from the matching
                            // Has... setting so headers stay aligned with data.
                            if (cella.Name == "CellaTestoZona" || cella.Name == "CellaLabelZona")
                                cella.Visible = _reportUtils.prt.SettingsCatalogo.HasZona;
                            if (cella.Name == "CellaTestoPosizione" || cella.Name == "CellaLabelPosizione")
                                cella.Visible = _reportUtils.prt.SettingsCatalogo.HasPosizione;
                            if (cella.Name == "CellaTestoCodice" || cella.Name == "CellaLabelCodice")
                                cella.Visible = _reportUtils.prt.SettingsCatalogo.HasCodice;
                            if (cella.Name == "CellaTestoModello" || cella.Name == "CellaLabelModello")
                                cella.Visible = _reportUtils.prt.SettingsCatalogo.HasModello;
                            if (cella.Name == "CellaTestoDescrizione" || cella.Name == "CellaDescrizione")
                                cella.Visible = _reportUtils.prt.SettingsCatalogo.HasDescrizBreve;

                            // Controls nested in a cell are localized the same way, but they get
                            // no visibility or colour handling.
                            foreach (XRControl column in cella)
                            {
                                if (String.IsNullOrEmpty(column.Tag.ToString()) == false)
                                    column.Text = _reportUtils.GetEtichetta(column.Tag.ToString(), _reportUtils.Culture);
                            }
                        }
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(control.Tag.ToString()) == false)
                        control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
                }

                // Colours are applied after captions, on the table or control itself; cells inside
                // a table are not passed to SetVisibleState.
                SetVisibleState(control, Colore, ColoreSfondo);

                //*** PANEL CERCA ****
                if (control.GetType() == typeof(XRPanel))
                {
                    XRPanel panel = (XRPanel)control;
                    foreach (XRControl c in panel.Controls)
                    {
                        AnalizeControl(c, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04516", "", exception, 1, true);
            }
        }

        /// <summary>
        /// Colours known controls by exact name. The first switch sets the line colour, as
        /// ForeColor for line controls and as BorderColor for tables. The second switch sets the
        /// title background. TableNomiColonne matches both, so it gets a border and a background;
        /// unnamed or unlisted controls are untouched.
        /// </summary>
        private void SetVisibleState(XRControl ctr, Color Colore, Color ColoreSfondo)
        {
            try
            {
                switch (ctr.Name)
                {
                    case "Linea1Header":
                    case "Linea2Header":
                    case "Linea1Footer":
                    case "Linea2Footer":
                    case "LineaChiusuraTable":
                        ctr.ForeColor = Colore;
                        break;
                    case "TableNomiColonne":
                    case "TableRigaDetail":
                        ctr.BorderColor = Colore;  //Chiusure Tabelle
                        break;
                }

                switch (ctr.Name)
                {
                    case "LabelDescrizioneOfferta": ctr.BackColor = ColoreSfondo; break;
                    case "PanelInformazioniFooter": ctr.BackColor = ColoreSfondo; break;
                    case "TableNomiColonne": ctr.BackColor = ColoreSfondo; break;
                }
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04517", "", exception, 1, true);
            }
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal when they have
        /// the same target and method. The lookups repeat the constructor's names, and an exception
        /// stops the remaining removals after it is logged.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (rpt != null)
                {
                    rpt.BeforePrint -= new BeforePrintEventHandler(Rpt_BeforePrint);

                    DevExpress.XtraReports.UI.DetailBand detailBand = (DevExpress.XtraReports.UI.DetailBand)rpt.FindControl("Detail", false);
                    if (detailBand != null)
                        detailBand.BeforePrint -= new BeforePrintEventHandler(Detail_BeforePrint);

                    DevExpress.XtraReports.UI.SubBand subBandImmagineTestata = (DevExpress.XtraReports.UI.SubBand)rpt.FindControl("SubBandImmagineTestata", false);
                    if (subBandImmagineTestata != null)
                        subBandImmagineTestata.BeforePrint -= new BeforePrintEventHandler(SubBandImmagineTestata_BeforePrint);

                    DevExpress.XtraReports.UI.XRLabel labelDescrizioneOfferta = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelDescrizioneOfferta", false);
                    if (labelDescrizioneOfferta != null)
                        labelDescrizioneOfferta.BeforePrint -= new BeforePrintEventHandler(LabelDescrizioneOfferta_BeforePrint);

                    XRLabel labelCodiceOfferta = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("LabelCodiceOfferta", false);
                    if (labelCodiceOfferta != null)
                        labelCodiceOfferta.BeforePrint -= new BeforePrintEventHandler(LabelCodiceOfferta_BeforePrint);

                    XRLabel cellaLabelZona = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("CellaLabelZona", false);
                    if (cellaLabelZona != null)
                        cellaLabelZona.BeforePrint -= new BeforePrintEventHandler(CellaLabelZona_BeforePrint);

                    XRTableCell cellaDescrizione = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDescrizione", false);
                    if (cellaDescrizione != null)
                        cellaDescrizione.BeforePrint -= new BeforePrintEventHandler(CellaDescrizione_BeforePrint);

                    XRRichText richText = (DevExpress.XtraReports.UI.XRRichText)rpt.FindControl("RichText", false);
                    if (richText != null)
                        richText.BeforePrint -= new BeforePrintEventHandler(RichText_BeforePrint);

                    XRLabel labelDataModifica = (XRLabel)rpt.FindControl("LabelDataModifica", false);
                    if (labelDataModifica != null)
                        labelDataModifica.BeforePrint -= new BeforePrintEventHandler(LabelDataModifica_BeforePrint);
                }
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog("04518", "", exception, 1, true);
            }
        }
    }
}
