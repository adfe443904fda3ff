/*
 * Wires print-time behaviour into a report of additional costs. Two per-row labels are filled from
 * the current CostoAggiuntivo: one with its description and one with its formatted sale price. A
 * report-level handler walks every band and sub-band, setting fonts and localized Tag-based labels
 * from the offer settings and recursing into panels. Dispose repeats the constructor's name
 * lookups to remove the same handlers. Each handler logs its own exception under a distinct code,
 * so printing continues past a failing control.
 */
#region Using directives

using System;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraReports.UI;
using System.Xml.XPath;
using velsaVex.Models;
using iQuoteReport.Structure;
using System.Web;

#endregion


namespace iQuoteReport.Report
{
    /// <summary>
    /// Holds the event wiring for one RptOffertaCostiAggiuntivi, with settings and labels read
    /// through _reportUtils.
    /// </summary>
    class RptOffertaCostiAggiuntiviEventi : RptBaseEventi, IDisposable
    {
        private RptOffertaCostiAggiuntivi rpt;
        public RptOffertaCostiAggiuntivi Rpt
        {
            get { return rpt; }
        }
        
        /// <summary>
        /// Only lbDescrizione and lblPrezzo get row handlers, and either one missing from the
        /// layout is skipped. A wrong control type throws at the cast, which skips the remaining
        /// subscriptions and logs the error as 04530.
        /// </summary>
        public RptOffertaCostiAggiuntiviEventi(RptOffertaCostiAggiuntivi report, Utils reportUtils) : base(reportUtils)
        {
            try
            {
                rpt = report;
                rpt.BeforePrint += new BeforePrintEventHandler(Rpt_BeforePrint);

                XRLabel labelDescrizione = (XRLabel)rpt.FindControl("lbDescrizione", false);
                if (labelDescrizione != null)
                    labelDescrizione.BeforePrint += new BeforePrintEventHandler(LabelNomeCosto_BeforePrint);

                XRLabel labelValore = (XRLabel)rpt.FindControl("lblPrezzo", false);
                if (labelValore != null)
                    labelValore.BeforePrint += new BeforePrintEventHandler(LabelValoreCosto_BeforePrint);                
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04530", "", ex);
            }
       }
        
        /// <summary>
        /// Prefers the localized description from Descrizione_Informazione. When that is null, it
        /// falls back to the plain Descrizione of the current cost row.
        /// </summary>
        private void LabelNomeCosto_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRLabel labelDescrizione = (XRLabel)sender;
                CostoAggiuntivo costo = (CostoAggiuntivo)labelDescrizione.Report.GetCurrentRow();

                if (costo.Descrizione_Informazione != null)
                    labelDescrizione.Text = costo.Descrizione_Informazione.DescrizioneLocalizzata;
                else                
                    labelDescrizione.Text = costo.Descrizione;

            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04531", "", ex);
            }             
        }

        /// <summary>
        /// Vendita is formatted by FormatDec. Passing that text to string.Format with an empty
        /// argument array returns it as it is, as long as it contains no braces.
        /// </summary>
        private void LabelValoreCosto_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRLabel labelValore = (XRLabel)sender;
                CostoAggiuntivo costo = (CostoAggiuntivo)labelValore.Report.GetCurrentRow();

                labelValore.Text = string.Format(_reportUtils.FormatDec(costo.Vendita, false), new object[0]);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04532", "", ex);
            }            
        }

        /// <summary>
        /// Uses the offer settings, not the catalogue ones, for its colours. Both hex strings are
        /// parsed before the loop, so one that fails to parse throws and leaves every control
        /// unstyled for that print. Sub-band controls are processed before each band's own
        /// controls.
        /// </summary>
        private void Rpt_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {

                System.Drawing.Color Colore = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreLineaHex);
                System.Drawing.Color ColoreSfondo = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreSfondoTitoliHex);

                RptOffertaCostiAggiuntivi details = (RptOffertaCostiAggiuntivi)sender;
                foreach (Band b in details.Bands)
                {

                    foreach (SubBand sb in b.SubBands)
                    {
                        foreach (XRControl ctr in sb.Controls)
                        {
                            AnalizeControl(ctr, Colore);
                        }
                    }

                    foreach (XRControl ctr in b)
                    {
                        AnalizeControl(ctr, Colore);                        
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04533", "", ex);
            }            
        }

        /// <summary>
        /// Follows the same path as the catalogue version, but has no column-visibility flags and
        /// does not relabel controls nested inside table cells. The exact-type checks send XRTable
        /// and XRPanel subclasses down the plain-control path. A null Tag throws and skips the rest
        /// of this control, including its panel children.
        /// </summary>
        private void AnalizeControl(XRControl control, System.Drawing.Color Colore)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsOfferta.Font);
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable objWhatever = (XRTable)control;
                    foreach (XRTableRow objWhateverRow in objWhatever)
                    {
                        foreach (XRTableCell objWhateverCell in objWhateverRow)
                        {
                            if (!string.IsNullOrEmpty(objWhateverCell.Tag.ToString()))
                                objWhateverCell.Text = _reportUtils.GetEtichetta(objWhateverCell.Tag.ToString(), _reportUtils.Culture);
                        }
                    }                    
                }
                else
                {
                    if (!string.IsNullOrEmpty(control.Tag.ToString()))
                        control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
                }

                SetVisibleState(control, Colore);

                if (control.GetType() == typeof(XRPanel))
                {
                    XRPanel objWhatever = (XRPanel)control;
                    foreach (XRControl obj in objWhatever.Controls)
                    {
                        AnalizeControl(obj, Colore);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04534", "", ex);
            }
        }

        private void SetVisibleState(XRControl ctr, System.Drawing.Color Colore)
        {
        }

        /// <summary>
        /// Removes the report handler and the two label handlers by repeating the lookups, and does
        /// nothing when rpt is null.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this.rpt != null)
                {
                    rpt.BeforePrint -= new BeforePrintEventHandler(Rpt_BeforePrint);

                    XRLabel labelDescrizione = (XRLabel)rpt.FindControl("lbDescrizione", false);
                    if (labelDescrizione != null)
                        labelDescrizione.BeforePrint -= new BeforePrintEventHandler(LabelNomeCosto_BeforePrint);
                    XRLabel labelValore = (XRLabel)rpt.FindControl("lblPrezzo", false);
                    if (labelValore != null)
                        labelValore.BeforePrint -= new BeforePrintEventHandler(LabelValoreCosto_BeforePrint);
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04535", "", ex);
            }            
        }
    }
}
