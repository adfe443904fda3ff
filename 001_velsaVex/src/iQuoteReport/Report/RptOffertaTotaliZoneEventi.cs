/*
 * Fills in and styles a zone-totals offer report while it prints, using BeforePrint handlers
 * attached to the report, its detail band and three labels that are found by name. The
 * report-level handler walks each band and sub-band. For every control it applies the offer font
 * and swaps the text of any tagged control for a localized caption, going down into panels. The
 * detail handler lets only area rows through. The label handlers then read the same current row to
 * write its position, description and total, with a smaller bold-italic font for zones that have a
 * parent. Dispose detaches the same handlers by the same control names, so both lists must change
 * together.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using velsaVex.Models;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Every handler reads print settings and helpers through _reportUtils, which is not declared
    /// here and so comes from the base class.
    /// </summary>
    class RptOffertaTotaliZoneEventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Set once in the constructor and read again by Dispose to find the controls whose
        /// handlers must be removed.
        /// </summary>
        private RptOffertaTotaliZone rpt;
        public RptOffertaTotaliZone Rpt { get { return rpt; } }

        public RptOffertaTotaliZoneEventi(RptOffertaTotaliZone report, Structure.Utils reportUtils) : base(reportUtils)
        {
            try
            {
                // Assigned before any hookup so Dispose can still unhook what was attached. An
                // exception at any later step is logged and leaves the remaining handlers
                // unattached.
                rpt = report;
                rpt.BeforePrint += Rpt_BeforePrint;

                // Each control is optional: a missing name returns null and is skipped. A control
                // of another type makes the cast throw.
                DetailBand d = (DetailBand)rpt.FindControl("Detail", false);
                if (d != null) d.BeforePrint += Detail_BeforePrint;

                XRLabel lbl = (XRLabel)rpt.FindControl("LabelNomeZona", false);
                if (lbl != null) lbl.BeforePrint += LabelNomeZona_BeforePrint;

                lbl = (XRLabel)rpt.FindControl("LabelTotaleZona", false);
                if (lbl != null) lbl.BeforePrint += LabelTotaleZona_BeforePrint;

                lbl = (XRLabel)rpt.FindControl("LabelNumeroZona", false);
                if (lbl != null) lbl.BeforePrint += LabelNumeroZona_BeforePrint;
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04676", "", ex, 1, true);
            }
        }

        private void Detail_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DetailBand band = (DetailBand)sender;
                // The current data row must be an OffertaRiga. Any other object makes the cast
                // throw, and the exception is logged without setting Cancel, so the band still
                // prints.
                OffertaRiga or = (OffertaRiga)band.Report.GetCurrentRow();
                if (or.TipoRigaGenerico != RowType.Area)
                {
                    // Cancelling BeforePrint suppresses this band for the current row, so only
                    // rows whose generic type is Area produce output here.
                    e.Cancel = true; //non stampo le sezioni in questa banda 
                    return;
                }
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04677", "", ex, 1, true);
            }
        }

        private void LabelNomeZona_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel ctr = (XRLabel)sender;
                OffertaRiga or = (OffertaRiga)ctr.Report.GetCurrentRow();
                // Text is built in stages: description, then an optional alternative suffix, then
                // optional uppercasing. With both settings on, "Zona A" becomes "ZONA A (" plus
                // the uppercased resource text plus ")".
                ctr.Text = or.DescrizBreve;
                // The suffix appears only when the row is an alternative zone and the offer
                // settings enable alternative area totals. The same pair of conditions feeds the
                // total label's second flag.
                if (or.IsZonaAlternativa && _reportUtils.prt.SettingsOfferta.ShowAlternativeAreaTotal)
                    ctr.Text = ctr.Text + " (" +  iQuoteResources.iQuoteResource.WIN_TipoRigaOffertaView_Alternative + ")";
                // A row with a parent gets 8.75 pt bold italic and a top-level row gets 9.75 pt
                // bold. The number, name and total handlers all apply this rule, so the three
                // labels of one row share a style.
                if (or.Parent != null) 
                    ctr.Font = new Font(_reportUtils.prt.SettingsOfferta.Font, 8.75f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
                else
                    ctr.Font = new Font(_reportUtils.prt.SettingsOfferta.Font, 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
                // The null-conditional operator leaves Text null instead of throwing when there is
                // no text to uppercase.
                if (_reportUtils.prt.SettingsOfferta.UseUpperCaseForShortDesc) ctr.Text = ctr.Text?.ToUpper();
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04678", "", ex, 1, true);
            }
        }

        private void LabelTotaleZona_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel ctr = (XRLabel)sender;
                OffertaRiga or = (OffertaRiga)ctr.Report.GetCurrentRow();
                // The first flag is always true here. The second is true only for an alternative
                // zone when the alternative total setting is on, which ties the total to the
                // suffix shown in the name label.
                double tot = or.GetTotaleImportoVenditaWithChildrens(true, or.IsZonaAlternativa && _reportUtils.prt.SettingsOfferta.ShowAlternativeAreaTotal);
                // FormatDec turns the double into the label text. Its second argument is false
                // here, as in every FormatDec call shown in these reports.
                ctr.Text = _reportUtils.FormatDec(tot, false);
                if (or.Parent != null)
                    ctr.Font = new Font(_reportUtils.prt.SettingsOfferta.Font, 8.75f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
                else
                    ctr.Font = new Font(_reportUtils.prt.SettingsOfferta.Font, 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04679", "", ex, 1, true);
            }
        }

        private void LabelNumeroZona_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel ctr = (XRLabel)sender;
                OffertaRiga or = (OffertaRiga)ctr.Report.GetCurrentRow();
                // Posizione is shown as it is, with no localization or case change, unlike the
                // name label.
                ctr.Text = or.Posizione;
                if (or.Parent != null)
                    ctr.Font = new Font(_reportUtils.prt.SettingsOfferta.Font, 8.75f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
                else
                    ctr.Font = new Font(_reportUtils.prt.SettingsOfferta.Font, 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04680", "", ex, 1, true);
            }
        }

        private void Rpt_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // Both colours are parsed from HTML colour strings in the offer settings. An
                // unparseable string throws and is logged, and then no control gets its font or
                // caption on this pass.
                Color Azzurrino = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreLineaHex);
                Color SfondoAzzurrino = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreSfondoTitoliHex);
                RptOffertaTotaliZone rpt = (RptOffertaTotaliZone)sender;
                // Sub-band controls are visited before the band's own controls. Controls nested
                // deeper are reached only through the panel recursion in AnalizeControl.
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
                new Structure.WriteLog().WriteToLog("04681", "", ex, 1, true);
            }
        }

        private void AnalizeControl(XRControl control, Color Colore)
        {
            try
            {
                // The offer font is applied to every visited control, tables and panels included,
                // before any text is set.
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsOfferta.Font);

                // Exact type comparison means a subclass of XRTable or XRPanel takes the
                // plain-control path and is not descended into.
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable table = (XRTable)control;
                    foreach (XRTableRow r in table)
                    {
                        // Cells are not passed back to AnalizeControl, so this method does not
                        // visit controls placed inside a cell.
                        foreach (XRTableCell ctr in r)
                        {
                            // Each cell gets its caption from its own tag.
                            if (!String.IsNullOrEmpty(ctr.Tag.ToString())) ctr.Text = _reportUtils.GetEtichetta(ctr.Tag.ToString(), _reportUtils.Culture);
                        }
                    }
                }
                else
                {
                    // A null Tag makes ToString throw. The exception is logged and the rest of
                    // this control, including its panel children, is skipped. Siblings continue,
                    // because each call has its own try.
                    if (!String.IsNullOrEmpty(control.Tag.ToString())) control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
                }

                SetVisibleState(control, Colore);

                // Panels are searched recursively, so tagged controls at any panel depth get
                // localized captions.
                if (control.GetType() == typeof(XRPanel))
                {
                    XRPanel panel = (XRPanel)control;
                    foreach (XRControl ctr in panel.Controls)
                    {
                        AnalizeControl(ctr, Colore);
                    }
                }
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04682", "", ex, 1, true);
            }
        }

        private void SetVisibleState(XRControl ctr, Color Colore)
        {
          

        }

        public void Dispose()
        {
            try
            {
                // rpt is null only if the constructor received a null report, and in that case
                // nothing was attached, so nothing needs detaching.
                if (rpt != null)
                {
                    rpt.BeforePrint -= Rpt_BeforePrint;

                    DetailBand d = (DetailBand)rpt.FindControl("Detail", false);
                    if (d != null) d.BeforePrint -= Detail_BeforePrint;

                    XRLabel lbl = (XRLabel)rpt.FindControl("LabelNomeZona", false);
                    if (lbl != null) lbl.BeforePrint -= LabelNomeZona_BeforePrint;

                    lbl = (XRLabel)rpt.FindControl("LabelTotaleZona", false);
                    if (lbl != null) lbl.BeforePrint -= LabelTotaleZona_BeforePrint;

                    lbl = (XRLabel)rpt.FindControl("LabelNumeroZona", false);
                    if (lbl != null) lbl.BeforePrint -= LabelNumeroZona_BeforePrint;
                }
            }
            catch (Exception ex)
            {
                new Structure.WriteLog().WriteToLog("04683", "", ex, 1, true);
            }
        }
    }
}
