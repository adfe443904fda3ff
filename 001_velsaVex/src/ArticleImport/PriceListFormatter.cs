/*
 * Styles a sales price-list report each time it is about to print. The constructor hooks the
 * report's BeforePrint event, and the handler walks every band and sub-band, passing each control
 * to a recursive formatter. The formatter applies the configured font, replaces the text of any
 * control with a non-empty tag by a localized resource string, and sets one named control's
 * visibility from the offer settings. It descends into table cells and their children and into
 * panel children. Each method catches and logs its own exceptions, so a failing control does not
 * stop its siblings from being formatted.
 */
using DevExpress.XtraReports.UI;
using iQuoteReport;
using iQuoteReport.Report;
using iQuoteReport.Structure;
using System;
using System.ComponentModel;
using System.Drawing;

namespace ArticleImport
{
    internal class PriceListFormatter : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// The report is owned by this instance: Dispose unhooks it, disposes it and sets it to
        /// null.
        /// </summary>
        private RptVenditaListini report;

        public PriceListFormatter(RptVenditaListini rpt, iQuoteReport.Structure.Utils utils) : base(utils)
        {
            try
            {
                this.report = rpt;
                // Formatting runs on every print of the report, not at construction; if this line
                // throws, the error is logged and the instance still holds the report.
                rpt.BeforePrint += new BeforePrintEventHandler(this.OnBeforePrint);
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1213050), "", exception, 1, true);
            }
        }

        public RptVenditaListini Report
        {
            get
            {
                return this.report;
            }
        }

        private void OnBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // Both colors are parsed once per print from hex strings in the sales settings and
                // passed down through every recursive call.
                var defaultStroke = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsVendita.ColoreLineaHex);
                var highlightFill = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsVendita.ColoreSfondoTitoliHex);
                // Within each band, the sub-band controls are formatted before the band's own
                // controls.
                foreach (Band band in ((RptVenditaListini)sender).Bands)
                {
                    foreach (SubBand subBand in band.SubBands)
                    {
                        foreach (XRControl control in subBand.Controls)
                        {
                            this.SetControlFormatting(control, defaultStroke, highlightFill);
                        }
                    }

                    foreach (XRControl control in band)
                    {
                        this.SetControlFormatting(control, defaultStroke, highlightFill);
                    }
                }
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1213006), "", exception, 1, true);
            }
        }

        private void SetControlFormatting(XRControl control, Color defaultStroke, Color highlightFill)
        {
            try
            {
                // Every control visited gets the sales font, including table cells and nested
                // children.
                _reportUtils.SetFont(control, _reportUtils.ReportPreferences.SettingsVendita.Font);
                // This is an exact type match, so a control of a type derived from XRTable takes
                // the else branch instead.
                if (control.GetType() == typeof(XRTable))
                {
                    foreach (XRTableRow row in (XRTable)control)
                    {
                        foreach (XRTableCell cell in row)
                        {
                            // A non-empty tag is used as a resource key, and the cell text becomes
                            // that key's string in _reportUtils.Culture.
                            if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                            {
                                cell.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(cell.Tag.ToString(), _reportUtils.Culture);
                            }

                            // The cell is formatted as a control in its own right, so it also gets
                            // the font and custom visibility.
                            this.SetControlFormatting(cell, defaultStroke, highlightFill);
                            foreach (XRControl controlCell in cell)
                            {
                                this.SetControlFormatting(controlCell, defaultStroke, highlightFill);
                                if (!string.IsNullOrEmpty(controlCell.Tag.ToString()))
                                {
                                    controlCell.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(controlCell.Tag.ToString(), _reportUtils.Culture);
                                }
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(control.Tag.ToString()))
                {
                    // Tables skip this lookup; only their cells and cell children are localized.
                    control.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(control.Tag.ToString(), _reportUtils.Culture);
                }

                // Custom formatting runs for every control after its text has been set, and before
                // any panel children.
                this.SetCustomFormatting(control, defaultStroke, highlightFill);
                // Panel children are only formatted after the panel itself, again with an exact
                // type match.
                if (control.GetType() == typeof(XRPanel))
                {
                    foreach (XRControl childControl in ((XRPanel)control).Controls)
                    {
                        this.SetControlFormatting(childControl, defaultStroke, highlightFill);
                    }
                }
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1213017), "", exception, 1, true);
            }
        }

        private void SetCustomFormatting(XRControl control, Color defaultStroke, Color highlightFill)
        {
            try
            {
                // When the name matches, visibility follows the flag in SettingsOfferta, not in
                // SettingsVendita.
                if (control.Name == StringTable.GetParameterName(1199942))
                {
                    control.Visible = _reportUtils.ReportPreferences.SettingsOfferta.HasInterruzionePaginaZone;
                }
                if (control.Name == StringTable.GetParameterName(1199942))
                {
                    control.Visible = _reportUtils.ReportPreferences.SettingsOfferta.HasInterruzionePaginaZone;
                }
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1213028), "", exception, 1, true);
            }
        }


        public void Dispose()
        {
            try
            {
                // After the first call the field is null, so later calls do nothing.
                if (this.report != null)
                {
                    // The handler is removed before the report is disposed, so the report no
                    // longer holds a reference to this instance.
                    this.report.BeforePrint -= new BeforePrintEventHandler(this.OnBeforePrint);
                    this.report.Dispose();
                    this.report = null;
                }
            }
            catch (Exception exception)
            {
                new WriteLog().WriteToLog(StringTable.GetParameterName(1213039), "", exception, 1, true);
            }
        }
    }
}
