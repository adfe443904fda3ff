/*
 * Fills the additional-costs table of a sales report as it prints, writing the name, sale value
 * and cost of each current cost row through handlers attached to three controls found by name. A
 * report-level handler walks every band and sub-band. It applies the sales font and replaces
 * tagged text with strings looked up directly in the resource manager, going into table cells, the
 * controls inside those cells, and panels. The constructor attaches the four handlers and Dispose
 * detaches them, so the control names must match in both places.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using velsaVex.Models;

namespace iQuoteReport.Report
{
    class RptVenditaCostiAggiuntiviEventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Kept so Dispose can find the same report and its named controls again.
        /// </summary>
        private RptVenditaCostiAggiuntivi rpt;
        public RptVenditaCostiAggiuntivi Rpt { get { return rpt; } }

        public RptVenditaCostiAggiuntiviEventi(RptVenditaCostiAggiuntivi report, Structure.Utils reportUtils) : base(reportUtils)
        {
            try
            {
                rpt = report;
                rpt.BeforePrint += Rpt_BeforePrint;

                // This name is looked up as a label, while the two value controls are table cells.
                // A type mismatch throws, is logged, and stops the remaining handlers from being
                // attached.
                XRLabel lbl = (XRLabel)rpt.FindControl("CellaLabelNomeCosto", false);
                if (lbl != null) lbl.BeforePrint += LabelNomeCosto_BeforePrint;

                XRTableCell tdc = (XRTableCell)rpt.FindControl("CellaLabelValoreCosto", false);
                if (tdc != null) tdc.BeforePrint += CellaLabelValoreCosto_BeforePrint;

                XRTableCell tdcc = (XRTableCell)rpt.FindControl("CellaLabelCostoCostoAggiuntivo", false);
                if (tdcc != null) tdcc.BeforePrint += CellaLabelCostoCostoAggiuntivo_BeforePrint;
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04684", "", ex, 1, true);
            }
        }

        private void LabelNomeCosto_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel ctr = (XRLabel)sender;
                // The localized description of the attached information object takes priority. The
                // plain Descrizione is used only when that object is null.
                CostoAggiuntivo costo = (CostoAggiuntivo)ctr.Report.GetCurrentRow();
                if (costo.Descrizione_Informazione != null)
                    ctr.Text = costo.Descrizione_Informazione.DescrizioneLocalizzata;
                else
                    ctr.Text = costo.Descrizione;

            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04531", "", ex, 1, true);
            }
        }

        private void CellaLabelCostoCostoAggiuntivo_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell ctr = (XRTableCell)sender;
                CostoAggiuntivo costo = (CostoAggiuntivo)ctr.Report.GetCurrentRow();
                // Costo fills this cell, while the other value cell takes Vendita. Both go through
                // the same FormatDec call, so they format the same way.
                ctr.Text = _reportUtils.FormatDec(costo.Costo, false);
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04685", "", ex, 1, true);
            }
        }

        private void CellaLabelValoreCosto_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell ctr = (XRTableCell)sender;
                CostoAggiuntivo costo = (CostoAggiuntivo)ctr.Report.GetCurrentRow();
                // A current row that is not a CostoAggiuntivo makes the cast throw, and the cell
                // keeps its designer text.
                ctr.Text = _reportUtils.FormatDec(costo.Vendita, false);
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04686", "", ex, 1, true);
            }
        }

        private void Rpt_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // These colours are fixed literals and do not follow the sales print settings.
                Color Azzurrino = System.Drawing.ColorTranslator.FromHtml("#FF0000FF");
                Color SfondoAzzurrino = System.Drawing.ColorTranslator.FromHtml("#00000001");
                RptVenditaCostiAggiuntivi rpt = (RptVenditaCostiAggiuntivi)sender;
                // Sub-band controls are handled before each band's own controls.
                foreach (Band b in rpt.Bands)
                {
                    foreach (SubBand sb in b.SubBands)
                    {
                        foreach (XRControl c in sb.Controls)
                        {
                            AnalizeControl(c, Azzurrino);
                        }
                    }

                    foreach (XRControl c in b)
                    {
                        AnalizeControl(c, Azzurrino);
                    }
                }
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04687", "", ex, 1, true);
            }
        }

        private void AnalizeControl(XRControl control, Color Colore)
        {
            try
            {
                // The font comes from the sales settings rather than the offer settings, so this
                // report follows its own section of the print settings.
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsVendita.Font);

                // Exact type checks mean a subclass of XRTable or XRPanel is treated as a plain
                // control and is not descended into.
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable table = (XRTable)control;
                    foreach (XRTableRow r in table)
                    {
                        foreach (XRTableCell ctr in r)
                        {
                            // Each cell is first analysed as a plain control, which sets its font
                            // and tagged text. Then its text is set again from the same tag with
                            // the same lookup.
                            AnalizeControl(ctr, Colore);
                            // ResourceManager.GetString returns null for a key it cannot find, so
                            // a tag with no matching resource leaves the cell with null text.
                            if (!String.IsNullOrEmpty(ctr.Tag.ToString()))
                                ctr.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(ctr.Tag.ToString(), _reportUtils.Culture);
                            // Controls inside a cell get their text first. Their own
                            // AnalizeControl call then looks the tag up again and applies the
                            // font.
                            foreach (XRControl ctr1 in ctr)
                            {
                                if (!String.IsNullOrEmpty(ctr1.Tag.ToString()))
                                    ctr1.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(ctr1.Tag.ToString(), _reportUtils.Culture);
                                AnalizeControl(ctr1, Colore);
                            }
                        }
                    }
                }
                else
                {
                    // A null Tag makes ToString throw. The exception is logged, and this control's
                    // panel children are skipped.
                    if (!String.IsNullOrEmpty(control.Tag.ToString()))
                        control.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(control.Tag.ToString(), _reportUtils.Culture);
                }

                SetVisibleState(control, Colore);

                if (control.GetType() == typeof(XRPanel))
                {
                    XRPanel panel = (XRPanel)control;
                    // Recursion reaches panels at any depth, including panels found inside table
                    // cells.
                    foreach (XRControl ctr in panel.Controls)
                    {
                        AnalizeControl(ctr, Colore);
                    }
                }
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04688", "", ex, 1, true);
            }
        }

        private void SetVisibleState(XRControl ctr, Color Colore)
        {


        }

        public void Dispose()
        {
            try
            {
                // Handlers are detached from controls found by the same names the constructor
                // used. With a null report nothing was attached, and nothing is done.
                if (rpt != null)
                {
                    rpt.BeforePrint -= Rpt_BeforePrint;

                    XRLabel lbl = (XRLabel)rpt.FindControl("CellaLabelNomeCosto", false);
                    if (lbl != null) lbl.BeforePrint -= LabelNomeCosto_BeforePrint;

                    XRTableCell tdc = (XRTableCell)rpt.FindControl("CellaLabelValoreCosto", false);
                    if (tdc != null) tdc.BeforePrint -= CellaLabelValoreCosto_BeforePrint;

                    XRTableCell tdcc = (XRTableCell)rpt.FindControl("CellaLabelCostoCostoAggiuntivo", false);
                    if (tdcc != null) tdcc.BeforePrint -= CellaLabelCostoCostoAggiuntivo_BeforePrint;
                }
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04689", "", ex, 1, true);
            }
        }
    }
}
