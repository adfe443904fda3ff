/*
 * Restyles and localizes the included-accessories section of an offer report just before it
 * prints, driven by the offer settings in the shared Utils instance. The report-level BeforePrint
 * handler walks every band and sub-band. AnalizeControl sets the font, translates tagged text and
 * calls SetVisibleState, recursing into panels and table cells. The constructor also finds three
 * content labels by name and hooks their own BeforePrint, so their text can be shrunk to fit each
 * time they print. Dispose looks the same labels up again to unhook them, then disposes the
 * report. All failures are logged rather than thrown.
 */
using iQuoteReport.Structure;
using System;
using System.Drawing;
using System.Web;
using DevExpress.XtraReports.UI;
using Color = System.Drawing.Color;

namespace iQuoteReport.Report
{
    internal class RptOffertaAccessoriInclusiEventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// The report passed to the constructor becomes owned by this object, because Dispose
        /// disposes it.
        /// </summary>
        private RptOffertaAccessoriInclusi rpt;
        public RptOffertaAccessoriInclusi Rpt => rpt;
        public RptOffertaAccessoriInclusiEventi(RptOffertaAccessoriInclusi report, Utils reportUtils) : base(reportUtils)
        {

            try
            {
                rpt = report;
                rpt.BeforePrint += Rpt_BeforePrint;
                // The second argument makes the name lookup case-sensitive. A control with this
                // name that is not an XRLabel makes the cast throw, which is logged, and the
                // remaining labels are then left unhooked.
                XRLabel lblDescriz = (XRLabel)rpt.FindControl("LabelDescrizioneContent", false);
                if (lblDescriz != null) lblDescriz.BeforePrint += LabelContent_BeforePrint;
                XRLabel lblCodice = (XRLabel)rpt.FindControl("LabelCodiceContent", false);
                if (lblCodice != null) lblCodice.BeforePrint += LabelContent_BeforePrint;
                XRLabel lblQta = (XRLabel)rpt.FindControl("LabelQtaContent", false);
                if (lblQta != null) lblQta.BeforePrint += LabelContent_BeforePrint;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("05620", "", ex);
            }
        }
        /// <summary>
        /// This runs each time one of the content labels prints, so autoscaling measures the text
        /// the label is about to show rather than its design-time text.
        /// </summary>
        private void LabelContent_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // A sender that is not an XRLabel throws here, and the exception is logged.
                XRLabel lbl = (XRLabel)sender;
                // The setting is read at print time, so a change to AutoscaleEnabled takes effect
                // on the next print.
                if (_reportUtils.prt.SettingsOfferta.AutoscaleEnabled) AutoscaleControlText((XRControl)sender);
            }
            catch (Exception ex)
            {

                new WriteLog().WriteToLog("04635", "", ex);
            }
        }
        public void Dispose()
        {
            try
            {
                if (rpt != null)
                {
                    rpt.BeforePrint -= Rpt_BeforePrint;
                    // These names must match the ones used in the constructor, or a handler stays
                    // attached to a label.
                    XRLabel lblDescriz = (XRLabel)rpt.FindControl("LabelDescrizioneContent", false);
                    if (lblDescriz != null) lblDescriz.BeforePrint -= LabelContent_BeforePrint;
                    XRLabel lblCodice = (XRLabel)rpt.FindControl("LabelCodiceContent", false);
                    if (lblCodice != null) lblCodice.BeforePrint -= LabelContent_BeforePrint;
                    XRLabel lblQta = (XRLabel)rpt.FindControl("LabelQtaContent", false);
                    if (lblQta != null) lblQta.BeforePrint -= LabelContent_BeforePrint;
                    rpt.Dispose();
                    rpt = null;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("05621", "", ex);
            }
        }
        private void Rpt_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // A malformed hex or color-name setting throws here, the exception is logged, and
                // no control is restyled for this print.
                System.Drawing.Color ColoreLinea = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreLineaHex);
                System.Drawing.Color ColoreSfondoTitoli = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreSfondoTitoliHex);
                RptOffertaAccessoriInclusi currentReport = (RptOffertaAccessoriInclusi)sender;
                foreach (Band band in currentReport.Bands)
                {
                    foreach (SubBand sb in band.SubBands)
                    {
                        // Sub-band controls are processed before the band's own controls, through
                        // the same path.
                        foreach (XRControl control in sb.Controls)
                        {
                            AnalizeControl(control, ColoreLinea, ColoreSfondoTitoli);

                        }
                    }
                    foreach (XRControl control in band)
                    {
                        AnalizeControl(control, ColoreLinea, ColoreSfondoTitoli);

                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("05622", "", ex);
            }
        }
        private void AnalizeControl(XRControl control, Color Colore, Color ColoreSfondo)
        {
            try
            {

                // The font is applied before SetVisibleState runs, so autoscaling measures text in
                // the configured font.
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsOfferta.Font);
                // This is an exact type match, so a subclass of XRTable goes to the else branch.
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable tbl = (XRTable)control;
                    foreach (XRTableRow row in tbl)
                    {
                        foreach (XRTableCell cell in row)
                        {

                            this.SetVisibleState(cell, Colore, ColoreSfondo);

                            // A null Tag makes ToString throw. The exception is logged by the
                            // catch below, and the rest of this control is skipped.
                            if (!string.IsNullOrEmpty(cell.Tag.ToString())) cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
                            foreach (XRControl ctr2 in cell)
                            {

                                this.SetVisibleState(ctr2, Colore, ColoreSfondo);
                                if (!string.IsNullOrEmpty(ctr2.Tag.ToString())) ctr2.Text = _reportUtils.GetEtichetta(ctr2.Tag.ToString(), _reportUtils.Culture);
                            }
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(control.Tag.ToString())) control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);

                }
                // This runs after translation, so autoscaling works on the localized text.
                this.SetVisibleState(control, Colore, ColoreSfondo);


                // Only panels are recursed into; children of table cells are handled inline above.
                if (control.GetType() == typeof(XRPanel))
                {
                    XRPanel pnl = (XRPanel)control;
                    foreach (XRControl ctr in pnl.Controls)
                    {
                        AnalizeControl(ctr, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("05623", "", ex);
            }
        }
        private void SetVisibleState(XRControl ctr, Color Colore, Color ColoreSfondo)
        {
            try
            {

                // Only LabelCodice depends on HasCodice; LabelQta stays visible whatever that
                // setting is.
                switch (ctr.Name)
                {
                    case "LabelCodice":
                        ctr.Visible = _reportUtils.prt.SettingsOfferta.HasCodice;
                        break;
                }
                switch (ctr.Name)
                {
                    // Both header labels get the line color as their border and, when enabled, a
                    // font shrunk to fit.
                    case "LabelCodice":
                    case "LabelQta":
                        if (_reportUtils.prt.SettingsOfferta.AutoscaleEnabled)
                        {
                            AutoscaleControlText(ctr);
                        }
                        ctr.BorderColor = Colore;
                        break;
                }


            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("05624", "", ex);
            }
        }
        /// <summary>
        /// Lowers the font size by 0.1 point at a time until the single-line measured width no
        /// longer exceeds the original width. For example, 9pt text measuring 95 in a 90-wide
        /// control shrinks step by step until its measurement is 90 or less.
        /// </summary>
        protected override void AutoscaleControlText(XRControl control)
        {
            try
            {
                float originalWidth = control.SizeF.Width;
                float originalHeight = control.HeightF;

                // Word wrap is turned off so the text is measured as one line.
                control.WordWrap = false;
                while (MeasureTextWidthPixels(((XtraReport)control.Report.Report).ReportUnit, control.Text, control.Font) > originalWidth) control.Font = new DevExpress.Drawing.DXFont(control.Font.Name, control.Font.Size - .1F, control.Font.Style);
                // The designed height is restored after the font changes.
                control.HeightF = originalHeight;

            }
            catch (Exception ex)
            {

                new WriteLog().WriteToLog("05625", "", ex);
            }

        }
    }
}
