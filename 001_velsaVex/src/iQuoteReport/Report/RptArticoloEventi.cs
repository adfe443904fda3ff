/*
 * Attaches BeforePrint handlers to an article report so that, when it prints, each article row
 * decides what the report shows. The constructor looks up named controls on the report and hooks a
 * handler onto each one it finds. The handlers read the current row from the report as
 * RptArticoloDataSource. They fill in pictures, hide empty technical-data rows, build the
 * accessories subreport or cancel its sub-band, and translate captions. The report-level handler
 * walks every band and sub-band and passes each control to AnalizeControl, which applies the
 * configured font, swaps tagged captions for localized labels and recurses into panels. Dispose
 * detaches the report and accessories handlers and disposes the report.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Helper;
using velsaVex.Models;
using iQuoteReport.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Keeps the report it was built for and registers its own handlers on it; _reportUtils, passed
    /// to the base constructor, supplies labels, culture, article settings and layout overrides.
    /// </summary>
    class RptArticoloEventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Report whose events this object handles; set in the constructor and cleared by Dispose
        /// after the report is disposed, so Rpt returns null after Dispose.
        /// </summary>
        RptArticolo rpt = null;
        public RptArticolo Rpt
        {
            get { return rpt; }
        }
        /// <summary>
        /// Each hookup is optional: a control missing from the layout yields null and its handler
        /// is not attached. A control with the expected name but another type fails the cast, the
        /// catch logs it, and the hookups after it are skipped.
        /// </summary>
        public RptArticoloEventi(RptArticolo rpt, Structure.Utils reportUtils) : base(reportUtils)
        {
            try
            {
                this.rpt = rpt;
                //Events/sottoeventi
                rpt.BeforePrint += Rpt_BeforePrint;

                XRSubreport subreport = (XRSubreport)rpt.FindControl("SubreportAccessori", false);
                if (subreport != null)
                    subreport.BeforePrint += SubreportAccessori_BeforePrint;

                XRTable tableDatiTecnici = (XRTable)rpt.FindControl("TableDatiTecnici", false);
                if (tableDatiTecnici != null)
                    tableDatiTecnici.BeforePrint += TableDatiTecnici_BeforePrint;

                SubBand subBandAccessori = (SubBand)rpt.FindControl("SubBandAccessori", false);
                if (subBandAccessori != null)
                    subBandAccessori.BeforePrint += SubBandAccessori_BeforePrint;

                XRPictureBox itemPicture = (XRPictureBox)rpt.FindControl("ItemPicture", false);
                if (itemPicture != null)
                    itemPicture.BeforePrint += ItemPicture_BeforePrint;

                XRPictureBox brandLogo = (XRPictureBox)rpt.FindControl("BrandLogo", false);
                if (brandLogo != null)
                    brandLogo.BeforePrint += BrandLogo_BeforePrint;

            }
            catch (Exception ex)
            {
                // Exceptions from the hookups are logged with code 05620, and the constructor
                // still returns.
                WriteLog clLog = new WriteLog();
                clLog.WriteToLog("05620", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Uses an image already set in the layout and only falls back to the current article's
        /// brand picture when the box has no image; with no brand, RifBrand?.Picture yields null
        /// and the box stays empty.
        /// </summary>
        private void BrandLogo_BeforePrint(object sender, CancelEventArgs e)
        {
            RptArticoloDataSource currRow = (RptArticoloDataSource)((XRPictureBox)sender).Report.GetCurrentRow();
            if (sender is XRPictureBox)
            {
                XRPictureBox ctr = (XRPictureBox)sender;
                if (ctr.Image == null)
                {
                    ctr.Image = currRow.Articolo.RifBrand?.Picture;
                }
            }
        }

        /// <summary>
        /// Same rule as the brand logo: a fixed layout image wins, otherwise the current article's
        /// own Picture is shown.
        /// </summary>
        private void ItemPicture_BeforePrint(object sender, CancelEventArgs e)
        {
            RptArticoloDataSource currRow = (RptArticoloDataSource)((XRPictureBox)sender).Report.GetCurrentRow();
            if (sender is XRPictureBox)
            {
                XRPictureBox ctr = (XRPictureBox)sender;
                if (ctr.Image == null)
                {
                    ctr.Image = currRow.Articolo.Picture;
                }
            }
        }

        /// <summary>
        /// Cancelling BeforePrint suppresses the sub-band when the article's Accessori list is null
        /// or empty, so its headings are not printed for articles without accessories.
        /// </summary>
        private void SubBandAccessori_BeforePrint(object sender, CancelEventArgs e)
        {
            SubBand band = (SubBand)sender;
            RptArticoloDataSource currRow = (RptArticoloDataSource)band.Report.GetCurrentRow();
            List<Articolo> lstAccessori = new List<Articolo>();
            if (currRow.Articolo.Accessori == null || currRow.Articolo.Accessori.Count == 0)
            {
                e.Cancel = true;
            }
            else
            {
                // Each heading label stores its label key in Tag, and GetEtichetta turns that key
                // into text for the report culture.
                XRLabel lblCode = (XRLabel)((SubBand)sender).FindControl("CodeLbl", false);
                lblCode.Text = _reportUtils.GetEtichetta(lblCode.Tag.ToString(), _reportUtils.Culture);
                XRLabel lblDescription = (XRLabel)((SubBand)sender).FindControl("DescriptionLbl", false);
                lblDescription.Text = _reportUtils.GetEtichetta(lblDescription.Tag.ToString(), _reportUtils.Culture);
                XRLabel lblAccessory = (XRLabel)((SubBand)sender).FindControl("AccessoryLbl", false);
                lblAccessory.Text = _reportUtils.GetEtichetta(lblAccessory.Tag.ToString(), _reportUtils.Culture);
            }
        }

        /// <summary>
        /// Rows are addressed by fixed index, so the layout must keep this order: 0 dimensions, 1
        /// weights, 2 packaging volume, 3 always hidden, 4 electric power, 5 gas power, 6 steam
        /// consumption, 7 refrigerant power. Visibility is set for each article, so a row hidden
        /// for one article is shown again for the next when its value is present.
        /// </summary>
        private void TableDatiTecnici_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTable table = (XRTable)sender;
                RptArticoloDataSource currRow = (RptArticoloDataSource)table.Report.GetCurrentRow();
                Articolo currArticolo = currRow.Articolo;
                if (currArticolo != null)
                {
                    if (table != null && table.Rows != null)
                    {
                        // The dimensions row is hidden only when its value cell reads exactly
                        // "xx"; any other text, empty included, keeps it visible.
                        if (table?.Rows[0]?.Cells[1]?.Text == "xx") table.Rows[0].Visible = false;
                        else table.Rows[0].Visible = true;  // dimensioni

                        // A null or zero value hides its row; for example, KwGas 0 hides row 5
                        // while KwGas 3.5 shows it.
                        if (currArticolo.VolumeImballo == null || currArticolo.VolumeImballo == 0) table.Rows[2].Visible = false;
                        else table.Rows[2].Visible = true;  // volume dell'imballo
                        table.Rows[3].Visible = false;     // tavolo

                        if (currArticolo.KwElettrico == null || currArticolo.KwElettrico == 0) table.Rows[4].Visible = false; 
                        else table.Rows[4].Visible = true; // potenza elettrica
                        if (currArticolo.KwGas == null || currArticolo.KwGas == 0) table.Rows[5].Visible = false;       
                        else table.Rows[5].Visible = true; // potenza gas
                        if (currArticolo.KwVapore == null || currArticolo.KwVapore == 0) table.Rows[6].Visible = false;
                        else table.Rows[6].Visible = true;   // consumo vapore
                        if (currArticolo.KwRefrigerante == null || currArticolo.KwRefrigerante == 0) table.Rows[7].Visible = false;
                        else table.Rows[7].Visible = true;   // potenza refrigerante

                        // Unit suffixes come from the default unit configuration. Each key such as
                        // "#Peso" is searched in the list, its Valore is resolved to a unit for
                        // the tenant, and a key that is not found passes a null id.
                        ReportUtilities clsReportUtilities = new ReportUtilities(_reportUtils, null);
                        List<ConfigurazioneUnitaMisuraItem> lstUnitaMisura = clsReportUtilities.RetrieveUnitaMisuraDefault();
                        // With no default units configured, all caption and weight handling below
                        // is skipped, so those captions keep their translated text and row 1 keeps
                        // its layout state.
                        if (lstUnitaMisura != null && lstUnitaMisura.Count > 0)
                        {
                            var umLarghezza = clsReportUtilities.GetUnitaMisuraFromId(lstUnitaMisura.FirstOrDefault(um => um.Chiave == "#Larghezza")?.Valore, _reportUtils.prt?.TenantName);
                            var umPeso = clsReportUtilities.GetUnitaMisuraFromId(lstUnitaMisura.FirstOrDefault(um => um.Chiave == "#Peso")?.Valore, _reportUtils.prt?.TenantName);
                            var umPesoImballo = clsReportUtilities.GetUnitaMisuraFromId(lstUnitaMisura.FirstOrDefault(um => um.Chiave == "#PesoImballo")?.Valore, _reportUtils.prt?.TenantName);
                            var umVolumeImballo = clsReportUtilities.GetUnitaMisuraFromId(lstUnitaMisura.FirstOrDefault(um => um.Chiave == "#VolumeImballo")?.Valore, _reportUtils.prt?.TenantName);
                            var umPotenzaElettrica = clsReportUtilities.GetUnitaMisuraFromId(lstUnitaMisura.FirstOrDefault(um => um.Chiave == "#PotenzaElettrica")?.Valore, _reportUtils.prt?.TenantName);
                            var umPotenzaGas = clsReportUtilities.GetUnitaMisuraFromId(lstUnitaMisura.FirstOrDefault(um => um.Chiave == "#PotenzaGas")?.Valore, _reportUtils.prt?.TenantName);
                            var umConsumoVapore = clsReportUtilities.GetUnitaMisuraFromId(lstUnitaMisura.FirstOrDefault(um => um.Chiave == "#ConsumoVapore")?.Valore, _reportUtils.prt?.TenantName);
                            var umPotenzaRefrigerante = clsReportUtilities.GetUnitaMisuraFromId(lstUnitaMisura.FirstOrDefault(um => um.Chiave == "#PotenzaRefrigerante")?.Valore, _reportUtils.prt?.TenantName);

                            // A caption is replaced only when its unit has a non-empty Sigla; for
                            // example, Sigla "mm" gives the translated RPT_Dimensions label
                            // followed by " (mm)".
                            if (umLarghezza != null && !String.IsNullOrEmpty(umLarghezza.Sigla))
                                table.Rows[0].Cells[0].Text = _reportUtils.GetEtichetta("RPT_Dimensions", _reportUtils.Culture) + " (" + umLarghezza.Sigla + ")";

                            // Row 1 merges net and gross weight into one label and one value. With
                            // both null the row is hidden. Peso 12 and PesoImballo 15 give the
                            // label "net (unit)/gross (unit)" and the value "12/15". With only
                            // PesoImballo 15, the row shows just the gross label and "15".
                            if (currArticolo.PesoImballo == null && currArticolo.Peso == null)
                                table.Rows[1].Visible = false;
                            else
                            {
                                string label = "";
                                string data = "";

                                if (currArticolo.Peso != null)
                                {
                                    // The unit suffix is added whenever the unit object exists,
                                    // even if its Sigla is empty, unlike the single-value captions
                                    // below.
                                    label += _reportUtils.GetEtichetta("RPT_NetWeight", _reportUtils.Culture) + (umPeso != null ? " (" + umPeso.Sigla + ")" : "");
                                    data += currArticolo.Peso.ToString();
                                }

                                if (currArticolo.PesoImballo != null)
                                {
                                    var labelLordo = _reportUtils.GetEtichetta("RPT_GrossWeight", _reportUtils.Culture) + (umPesoImballo != null ? " (" + umPesoImballo.Sigla + ")" : "");

                                    // An empty label means no net weight was added, so the gross
                                    // part stands alone without a leading slash.
                                    if (string.IsNullOrEmpty(label))
                                    {
                                        label = labelLordo;
                                        data = currArticolo.PesoImballo != null ? currArticolo.PesoImballo.ToString() : "0";
                                    }
                                    else
                                    {
                                        label += "/" + labelLordo;
                                        data += "/" + (currArticolo.PesoImballo != null ? currArticolo.PesoImballo.ToString() : "0");
                                    }
                                }

                                // Caption and value are written together so that both cells always
                                // describe the same combination of weights.
                                table.Rows[1].Cells[0].Text = label;
                                table.Rows[1].Cells[1].Text = data;
                                table.Rows[1].Visible = true;
                            }

                            // Rows 2 and 4 to 7 only get unit-suffixed captions here; their
                            // visibility was already decided above from the article values.
                            if (umVolumeImballo != null && !String.IsNullOrEmpty(umVolumeImballo.Sigla))
                                table.Rows[2].Cells[0].Text = _reportUtils.GetEtichetta("RPT_Volume", _reportUtils.Culture) + " (" + umVolumeImballo.Sigla + ")";
                            if (umPotenzaElettrica != null && !String.IsNullOrEmpty(umPotenzaElettrica.Sigla))
                                table.Rows[4].Cells[0].Text = _reportUtils.GetEtichetta("RPT_ElectricPower", _reportUtils.Culture) + " (" + umPotenzaElettrica.Sigla + ")";
                            if (umPotenzaGas != null && !String.IsNullOrEmpty(umPotenzaGas.Sigla))
                                table.Rows[5].Cells[0].Text = _reportUtils.GetEtichetta("RPT_GasPower", _reportUtils.Culture) + " (" + umPotenzaGas.Sigla + ")";
                            // The steam and refrigerant captions use different label keys from the
                            // other rows, so their translations come from those entries.
                            if (umConsumoVapore != null && !String.IsNullOrEmpty(umConsumoVapore.Sigla))
                                table.Rows[6].Cells[0].Text = _reportUtils.GetEtichetta("WIN_OffertaRiga_KwVapore", _reportUtils.Culture) + " (" + umConsumoVapore.Sigla + ")";
                            if (umPotenzaRefrigerante != null && !String.IsNullOrEmpty(umPotenzaRefrigerante.Sigla))
                                table.Rows[7].Cells[0].Text = _reportUtils.GetEtichetta("WIN_KwRefrigerant", _reportUtils.Culture) + " (" + umPotenzaRefrigerante.Sigla + ")";
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in the table logic is logged with code 04631, and the table prints
                // with whatever state it had reached.
                WriteLog clLog = new WriteLog();
                clLog.WriteToLog("04631", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Builds a new accessories child report for each article row. The accessory entries are
        /// mapped to their RifAccessorio articles as data source, the layout may be replaced by
        /// RPTARTICOLOACCESSORI.REPX, and an RptArticoloAccessoriEventi instance is built for the
        /// child before it becomes the ReportSource. An empty list clears ReportSource, and a null
        /// list leaves it unchanged.
        /// </summary>
        private void SubreportAccessori_BeforePrint(object sender, CancelEventArgs e)
        {
            XRSubreport subrport = (XRSubreport)sender;
            RptArticoloDataSource currRow = (RptArticoloDataSource)subrport.Report.GetCurrentRow();
            List<Articolo> lstAccessori = new List<Articolo>();

            if (currRow.Articolo.Accessori != null)
            {
                lstAccessori = currRow.Articolo.Accessori.Select(a => a.RifAccessorio).ToList();
                if (currRow.Articolo.Accessori.Count > 0)
                {
                    RptArticoloAccessori rRptArticoloChild = new RptArticoloAccessori();
                    rRptArticoloChild.DataSource = lstAccessori;

                    // Layout custom
                    _reportUtils.OverrideReportLayout("RPTARTICOLOACCESSORI.REPX", rRptArticoloChild);
                    //Eventi custom
                    RptArticoloAccessoriEventi normalOffert = new RptArticoloAccessoriEventi(rRptArticoloChild, _reportUtils);
                    subrport.ReportSource = rRptArticoloChild;
                }
                else
                {
                    subrport.ReportSource = null;
                }
            }
        }
        /// <summary>
        /// Detaches the report-level and accessories handlers, then disposes the report and clears
        /// the field, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (rpt != null)
                {
                    rpt.BeforePrint -= Rpt_BeforePrint;
                    XRSubreport subreport = (XRSubreport)rpt.FindControl("SubreportAccessori", false);
                    if (subreport != null)
                        subreport.BeforePrint -= SubreportAccessori_BeforePrint;
                    rpt.Dispose();
                    rpt = null;
                }
            }
            catch (Exception ex)
            {
                WriteLog clLog = new WriteLog();
                clLog.WriteToLog("05621", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Before the report prints, parses the line and title-background colours from the article
        /// settings as HTML colour strings, for example "#1F4E79". It then passes the direct
        /// controls of each band's sub-bands and of the band itself to AnalizeControl. A colour
        /// string that FromHtml cannot parse throws, so no control is styled and the error is
        /// logged with 05622.
        /// </summary>
        private void Rpt_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                Color _Colore = ColorTranslator.FromHtml(_reportUtils.prt.SettingsArticolo.ColoreLineaHex);
                Color _ColoreSfondo = ColorTranslator.FromHtml(_reportUtils.prt.SettingsArticolo.ColoreSfondoTitoliHex);
                RptArticolo report = (RptArticolo)sender;
                foreach (Band band in report.Bands)
                {
                    foreach (SubBand child in band.SubBands)
                    {
                        foreach (XRControl ctr in child.Controls)
                        {
                            AnalizeControl(ctr, _Colore, _ColoreSfondo);
                        }
                    }
                    foreach (XRControl ctr in band)
                    {
                        AnalizeControl(ctr, _Colore, _ColoreSfondo);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog clLog = new WriteLog();
                clLog.WriteToLog("05622", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Applies the article font, then replaces a control's text with its translated label
        /// whenever Tag is non-empty. Tables are walked cell by cell, including each cell's child
        /// controls. Panels are recursed into so nested controls get the same treatment. Because
        /// this runs in the report's BeforePrint, the technical-data table handler later overwrites
        /// some captions with unit-suffixed ones.
        /// </summary>
        private void AnalizeControl(XRControl control, Color Colore, Color ColoreSfondo)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsArticolo.Font);
                // The exact type comparison means subclasses of XRTable or XRPanel are handled
                // like plain controls and are not descended into.
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable table = (XRTable)control;
                    foreach (XRTableRow row in table)
                    {
                        foreach (XRTableCell cell in row)
                        {
                            SetVisibleState(cell, Colore, ColoreSfondo);
                            // In a table, the cell text is taken from its Tag; the table control
                            // itself gets only the font and SetVisibleState.
                            if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                                cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
                            foreach (XRControl cellControl in cell)
                            {
                                SetVisibleState(cellControl, Colore, ColoreSfondo);
                                if (!string.IsNullOrEmpty(cellControl.Tag.ToString()))
                                    cellControl.Text = _reportUtils.GetEtichetta(cellControl.Tag.ToString(), _reportUtils.Culture);
                            }
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(control.Tag.ToString()))
                        control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
                }
                SetVisibleState(control, Colore, ColoreSfondo);
                if (control.GetType() == typeof(XRPanel))
                {
                    XRPanel panel = (XRPanel)control;
                    foreach (XRControl ctr in panel.Controls)
                    {
                        AnalizeControl(ctr, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog clLog = new WriteLog();
                clLog.WriteToLog("05623", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Only a control named LabelCodice is affected. Its visibility follows HasCodice, its text
        /// shrinks to fit when AutoscaleEnabled is set, and its border takes the line colour.
        /// Controls with any other name pass through both switches unchanged.
        /// </summary>
        private void SetVisibleState(XRControl ctr, Color Colore, Color ColoreSfondo)
        {
            try
            {
                switch (ctr.Name)
                {
                    case "LabelCodice":
                        ctr.Visible = _reportUtils.prt.SettingsArticolo.HasCodice;
                        break;
                }
                switch (ctr.Name)
                {
                    case "LabelCodice":
                        if (_reportUtils.prt.SettingsArticolo.AutoscaleEnabled)
                        {
                            AutoscaleControlText(ctr);
                        }
                        ctr.BorderColor = Colore;
                        break;
                }
            }
            catch (Exception ex)
            {
                WriteLog clLog = new WriteLog();
                clLog.WriteToLog("05624", "", ex, 1, true);
            }
        }

        // autoscale font size to content
        protected override void AutoscaleControlText(XRControl control)
        {
            try
            {
                // Wrapping is turned off so the text is measured as a single line. The font then
                // shrinks in 0.1 steps until the measured width, in the report's units, fits the
                // control width. For example, a 10 pt label about a tenth too wide ends near 9 pt.
                // The height is captured first and written back afterwards so the control keeps
                // its original height.
                float targetW = control.SizeF.Width;
                float targetH = control.HeightF;
                control.WordWrap = false;
                while (MeasureTextWidthPixels(((XtraReport)control.Report.Report).ReportUnit, control.Text, (Font)control.Font) > targetW)
                    control.Font = new DevExpress.Drawing.DXFont(control.Font.Name, control.Font.Size - 0.1f, control.Font.Style);
                control.HeightF = targetH;
            }
            catch (Exception ex)
            {
                WriteLog clLog = new WriteLog();
                // A measuring or font failure is logged with code 05625, and the label keeps the
                // last size reached.
                clLog.WriteToLog("05625", "", ex, 1, true);
            }
        }

    }
}
