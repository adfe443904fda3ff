/*
 * Restyles and localizes an article's accessories report just before it prints, using the article
 * settings read through the shared Utils instance. The constructor hooks the report's BeforePrint
 * event. That handler walks every band and sub-band and passes each control to AnalizeControl,
 * which applies the configured font, replaces tagged text with a culture-specific label and calls
 * SetVisibleState, recursing into panels and table cells. SetVisibleState acts only on controls
 * named "LabelCodice". Dispose unhooks the handler and disposes the report, and every method logs
 * exceptions instead of throwing them.
 */
using iQuoteReport.Structure;
using System;
using System.Drawing;
using System.Web;
using DevExpress.XtraReports.UI;

namespace iQuoteReport.Report
{
    internal class RptArticoloAccessoriEventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// The report passed to the constructor becomes owned by this object, because Dispose
        /// disposes it.
        /// </summary>
        private RptArticoloAccessori rpt;
        public RptArticoloAccessori Rpt => rpt;
        public RptArticoloAccessoriEventi(RptArticoloAccessori rpt, Utils reportUtils) : base(reportUtils)
        {
            try
            {
                this.rpt = rpt;
                rpt.BeforePrint += Rpt_BeforePrint;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("05620", "", ex);
            }
        }
        public void Dispose()
        {
            try
            {
                // Setting rpt to null after disposing makes a second Dispose call do nothing.
                if (rpt != null)
                {
                    rpt.BeforePrint -= Rpt_BeforePrint;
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
                // FromHtml accepts values such as "#FF0000" or color names. A malformed setting
                // throws here, the exception is logged, and no control on the report is restyled
                // for this print.
                System.Drawing.Color ColoreLinea = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsArticolo.ColoreLineaHex);
                System.Drawing.Color ColoreSfondoTitoli = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsArticolo.ColoreSfondoTitoliHex);
                RptArticoloAccessori currentReport = (RptArticoloAccessori)sender;
                // Sub-band controls go through the same path as band controls and are handled
                // before the band's own controls.
                foreach (Band band in currentReport.Bands)
                {
                    foreach (SubBand sb in band.SubBands)
                    {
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

                // The font is set before SetVisibleState runs, so autoscaling of this control
                // measures text in the configured font.
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsArticolo.Font);
                // This is an exact type match, so a subclass of XRTable falls into the else
                // branch.
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable tbl = (XRTable)control;
                    foreach (XRTableRow row in tbl)
                    {
                        foreach (XRTableCell cell in row)
                        {

                            this.SetVisibleState(cell, Colore, ColoreSfondo);

                            // Tag is converted with ToString, so a null Tag throws. The exception
                            // is logged by the catch below, and the rest of this control is
                            // skipped.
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
                    // A table's own Tag is never translated; only its cells and their children
                    // are.
                    if (!string.IsNullOrEmpty(control.Tag.ToString())) control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);

                }
                // This runs after translation, so autoscaling measures the localized text rather
                // than the design-time text.
                this.SetVisibleState(control, Colore, ColoreSfondo);


                // Panels are the only containers walked recursively. Children of table cells are
                // handled inline above and are not recursed into.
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

                // Visibility follows HasCodice; no other name changes visibility here.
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
                new WriteLog().WriteToLog("05624", "", ex);
            }
        }
        /// <summary>
        /// Shrinks the font in 0.1-point steps until the measured single-line width fits the
        /// control's original width. For example, 10pt text measuring 120 against a width of 100
        /// drops to 9.9, then 9.8, and so on until it fits.
        /// </summary>
        protected override void AutoscaleControlText(XRControl control)
        {
            try
            {
                float originalWidth = control.SizeF.Width;
                float originalHeight = control.HeightF;

                // Word wrap is turned off so the text is measured and drawn as one line.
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
