/*
 * Styles and localizes a sales price-list report just before it prints. The constructor subscribes
 * to the report's BeforePrint event. The handler walks the controls of every band and sub-band and
 * passes each to a recursive method. That method applies the sales-settings font, replaces a
 * control's text with a resource string keyed by its Tag, and sets the visibility of one named
 * page-break control. Errors are logged and swallowed at each level, so a failure on one control
 * ends only that control's branch and its siblings are still processed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using iQuoteReport.Structure;
using DevExpress.XtraReports.UI;
using iQuoteResources;

namespace iQuoteReport.Report
{
    class RptVenditaListiniEventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// The report whose BeforePrint this class handles; it is set in the constructor and
        /// cleared in Dispose.
        /// </summary>
        RptVenditaListini rpt;
        public RptVenditaListini Rpt { get => rpt; }

        public RptVenditaListiniEventi(RptVenditaListini rpt, Structure.Utils reportUtils) : base(reportUtils)
        {
            try
            {
                this.rpt = rpt;
                // Hooking BeforePrint means styling and localization run each time the report is
                // about to print, using the settings current at that moment.
                rpt.BeforePrint += Rpt_BeforePrint;
            }
            catch (System.Exception ex)
            {
                new WriteLog().WriteToLog("04690", "", ex, 1, true);
            }
        }
        private void Rpt_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // Both colors are parsed from hex strings in the sales settings, for example
                // "#FF0000" gives red, and are handed down through every recursive call.
                var Colore = ColorTranslator.FromHtml(_reportUtils.prt.SettingsVendita.ColoreLineaHex);
                var ColoreSfondo = ColorTranslator.FromHtml(_reportUtils.prt.SettingsVendita.ColoreSfondoTitoliHex);

                RptVenditaListini report = (RptVenditaListini)sender;

                // Within each band, controls in its sub-bands are analyzed before the band's own
                // controls.
                foreach (Band bnd in report.Bands)
                {
                    foreach (SubBand sbnd in bnd.SubBands)
                    {
                        foreach (XRControl ctr in sbnd.Controls)
                        {
                            AnalizeControl(ctr, Colore, ColoreSfondo);
                        }
                    }

                    foreach (XRControl ctr in bnd)
                    {
                        AnalizeControl(ctr, Colore, ColoreSfondo);
                    }
                }
            }
            catch (System.Exception ex)
            {
                new WriteLog().WriteToLog("04691", "", ex, 1, true);
            }
        }
        private void AnalizeControl(XRControl control, Color Colore, Color ColoreSfondo)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsVendita.Font);

                // The check uses the exact type, so only XRTable itself takes this branch. Each
                // cell is localized from its Tag, then analyzed itself, then its child controls
                // are analyzed and localized.
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable tbl = (XRTable)control;
                    foreach (XRTableRow tblr in tbl)
                    {
                        foreach (XRTableCell tblc in tblr)
                        {
                            // A non-empty Tag is used as a resource key, looked up in the report's
                            // culture; with an empty Tag the designed text is kept.
                            if (!String.IsNullOrEmpty(tblc.Tag.ToString())) tblc.Text = iQuoteResource.ResourceManager.GetString(tblc.Tag.ToString(), _reportUtils.Culture);

                            AnalizeControl(tblc, Colore, ColoreSfondo);
                            foreach (XRControl ctr in tblc)
                            {
                                AnalizeControl(ctr, Colore, ColoreSfondo);
                                if (!String.IsNullOrEmpty(ctr.Tag.ToString())) ctr.Text = iQuoteResource.ResourceManager.GetString(ctr.Tag.ToString(), _reportUtils.Culture);
                            }
                        }
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(control.Tag.ToString())) control.Text = iQuoteResource.ResourceManager.GetString(control.Tag.ToString(), _reportUtils.Culture);
                }

                //Visible
                SetVisibleState(control, Colore, ColoreSfondo);

                //panel
                if (control.GetType() == typeof(XRPanel))
                {
                    XRPanel pnl = (XRPanel)control;
                    foreach (XRControl ctr in pnl.Controls)
                    {
                        AnalizeControl(ctr, Colore, ColoreSfondo);
                    }
                }
            }
            catch (System.Exception ex)
            {
                new WriteLog().WriteToLog("04692", "", ex, 1, true);
            }
        }
        private void SetVisibleState(XRControl ctr, Color Colore, Color ColoreSfondo)
        {
            try
            {
                // Only the control named "PageBreakTotaleZona" is affected: it is shown only when
                // the offer settings ask for a page break per zone.
                switch (ctr.Name)
                {
                    case "PageBreakTotaleZona":
                        ctr.Visible = _reportUtils.prt.SettingsOfferta.HasInterruzionePaginaZone; break;
                }

                switch (ctr.Name)
                {
                    case "PageBreakTotaleZona":
                        ctr.Visible = _reportUtils.prt.SettingsOfferta.HasInterruzionePaginaZone; break;
                }
            }
            catch (System.Exception ex)
            {
                new WriteLog().WriteToLog("04693", "", ex, 1, true);
            }
        }


        public void Dispose()
        {
            try
            {
                // The null check and the reset below make any Dispose call after the first do
                // nothing.
                if (rpt != null)
                {
                    rpt.BeforePrint -= Rpt_BeforePrint;
                    rpt.Dispose();
                    rpt = null;
                }
            }
            catch (System.Exception ex)
            {
                new WriteLog().WriteToLog("04694", "", ex, 1, true);
            }
        }
    }
}
