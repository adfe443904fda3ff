/*
 * Wires print-time behaviour into a catalogue-row report. It subscribes BeforePrint handlers to
 * the report and to a set of named controls, and the handlers fill those controls from the current
 * OffertaRiga row and from the catalogue settings reached through _reportUtils. The report-level
 * handler walks every band and sub-band and hands each control to AnalizeControl. AnalizeControl
 * sets the font, swaps Tag-keyed label text for localized text, toggles optional columns, applies
 * colours through SetVisibleState and recurses into panels. Dispose repeats the constructor's
 * lookups to remove handlers. Each handler catches and logs its own exception under a distinct
 * code, so one failing control does not stop the report from printing.
 */
#region Using directives

using System;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraReports.UI;
using System.Xml.XPath;
using velsaVex.Models;
using System.Collections.Generic;
using iQuoteReport.Structure;

#endregion


namespace iQuoteReport.Report
{
    /// <summary>
    /// Holds the event wiring for one RptCatalogoRiga. Its handlers read settings, culture and
    /// label lookups through _reportUtils.
    /// </summary>
    class RptCatalogoRigaEventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Kept after construction so Dispose can find the same report and controls again.
        /// </summary>
        private RptCatalogoRiga rpt;
        public RptCatalogoRiga Rpt
        {
            get { return rpt; }
        }

        /// <summary>
        /// Controls are located by name, and a name that the layout lacks returns null and is
        /// skipped. If a found control has a different type, the cast throws, the error is logged
        /// as 04519, and every subscription after that point is not made.
        /// </summary>
        public RptCatalogoRigaEventi(RptCatalogoRiga report, Utils reportUtils) : base(reportUtils)
        {
            try
            {
                rpt = report;
                rpt.BeforePrint += new BeforePrintEventHandler(Rpt_BeforePrint);

                SubBand sbTestata = (SubBand)rpt.FindControl("SubBandImmagineTestata", false);
                if (sbTestata != null)
                    sbTestata.BeforePrint += new BeforePrintEventHandler(SubBandImmagineTestata_BeforePrint);

                XRTableCell cellaZona = (XRTableCell)rpt.FindControl("CellaLabelZona", false);
                if (cellaZona != null)
                    cellaZona.BeforePrint += new BeforePrintEventHandler(CellaLabelZona_BeforePrint);

                XRLabel labelOfferta = (XRLabel)rpt.FindControl("LabelDescrizioneOfferta", false);
                if (labelOfferta != null)
                    labelOfferta.BeforePrint += new BeforePrintEventHandler(LabelDescrizioneOfferta_BeforePrint);

                XRLabel labelOffertaCodice = (XRLabel)rpt.FindControl("LabelCodiceOfferta", false);
                if (labelOffertaCodice != null)
                    labelOffertaCodice.BeforePrint += new BeforePrintEventHandler(LabelCodiceOfferta_BeforePrint);

                XRTableCell cellaDesrizBreve = (XRTableCell)rpt.FindControl("CellaDescrizione", false);
                if (cellaDesrizBreve != null)
                    cellaDesrizBreve.BeforePrint += new BeforePrintEventHandler(CellaDescrizione_BeforePrint);

                XRRichText richText = (XRRichText)rpt.FindControl("RichText", false);
                if (richText != null)
                    richText.BeforePrint += new BeforePrintEventHandler(RichText_BeforePrint);

                XRLabel labelDataMod = (XRLabel)rpt.FindControl("LabelDataModifica", false);
                if (labelDataMod != null)
                    labelDataMod.BeforePrint += new BeforePrintEventHandler(LabelDataModifica_BeforePrint);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04519", "", ex);
            }
        }

        /// <summary>
        /// Loads the RTF held in prt.Rtf1 into the rich-text control. When Rtf1 is null or empty,
        /// the control keeps its designed content. SubBandImmagineTestata_BeforePrint cancels the
        /// header sub-band in that same case.
        /// </summary>
        private void RichText_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRRichText rt = (XRRichText)sender;
                if (!string.IsNullOrEmpty(_reportUtils.prt.Rtf1))
                    rt.Rtf = _reportUtils.prt.Rtf1;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04520", "", ex);
            }            
        }

        /// <summary>
        /// Fills the zone cell with GetPosizioneZona of the row being printed. The report's data
        /// source must yield OffertaRiga items, or the cast throws and is logged with the cell
        /// unchanged.
        /// </summary>
        private void CellaLabelZona_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRTableCell cellaLabelZona = (XRTableCell)sender;
                OffertaRiga riga = (OffertaRiga)cellaLabelZona.Report.GetCurrentRow();
                cellaLabelZona.Text = riga.GetPosizioneZona(); 
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04521", "", ex);
            }            
        }

        /// <summary>
        /// Shows the description of the offer referenced by the current row. A null RifIdOfferta
        /// throws inside the try, so the label keeps its previous text.
        /// </summary>
        private void LabelDescrizioneOfferta_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRLabel labelDescrizioneOfferta = (XRLabel)sender;
                OffertaRiga riga = (OffertaRiga)labelDescrizioneOfferta.Report.GetCurrentRow();
                
                labelDescrizioneOfferta.Text = riga.RifIdOfferta.Descrizione;

            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04522", "", ex);
            }            
        }

        /// <summary>
        /// Builds "code-revision" text for the offer. The code is CrmId when OfferCodeField is
        /// CodeFieldName.CrmId and Codice otherwise. The revision is shown with at least two
        /// digits: no RevSequenza gives "-00", 3 gives "-03" and 12 gives "-12". For example,
        /// Codice "A100" with RevSequenza 3 prints "A100-03".
        /// </summary>
        private void LabelCodiceOfferta_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRLabel labelCodiceOfferta = (XRLabel)sender;
                OffertaRiga riga = (OffertaRiga)labelCodiceOfferta.Report.GetCurrentRow();

                string offertCode = riga.RifIdOfferta.Codice;

                if (_reportUtils.prt.SettingsCatalogo.OfferCodeField == Utils.CodeFieldName.CrmId)
                    offertCode = riga.RifIdOfferta.CrmId;

                if (!riga.RifIdOfferta.RevSequenza.HasValue)
                    labelCodiceOfferta.Text = offertCode + "-00";
                else
                {
                    String revNumber = "";
                    // Only values below 10 get a leading zero, so 10 and above are printed as they
                    // are.
                    if (riga.RifIdOfferta.RevSequenza.HasValue && riga.RifIdOfferta.RevSequenza.Value < 10)
                        revNumber = "0" + riga.RifIdOfferta.RevSequenza.ToString();
                    else
                        revNumber = riga.RifIdOfferta.RevSequenza.ToString();

                    labelCodiceOfferta.Text = labelCodiceOfferta.Text = offertCode + "-" + revNumber;
                }
                    
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04523", "", ex);
            }            
        }

        /// <summary>
        /// Cancelling the event stops the header sub-band from printing when there is no RTF for
        /// RichText_BeforePrint to load.
        /// </summary>
        private void SubBandImmagineTestata_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                SubBand sbTestata = (SubBand)sender;
                if (String.IsNullOrEmpty(_reportUtils.prt.Rtf1))
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04524", "", ex);
            }             
        }

        /// <summary>
        /// When UseUpperCaseDesc is set, uppercases whatever text the description cell holds at
        /// this point. The null-conditional keeps a null Text null instead of throwing.
        /// </summary>
        private void CellaDescrizione_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRTableCell cellaDescrizione = (XRTableCell)sender;
                if (_reportUtils.prt.SettingsCatalogo.UseUpperCaseDesc)
                    cellaDescrizione.Text = cellaDescrizione.Text?.ToUpper();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04513", "", ex);
            }            
        }

        /// <summary>
        /// Runs once per print of the report. Both colours are parsed from hex settings first, so a
        /// string that ColorTranslator.FromHtml rejects throws before any control is styled, and
        /// nothing is styled for that print. Controls of a band's sub-bands are processed before
        /// the band's own controls. Only each band's top-level controls are visited here, and
        /// deeper ones are reached through AnalizeControl's panel recursion.
        /// </summary>
        private void Rpt_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {

                System.Drawing.Color Colore = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsCatalogo.ColoreLineaHex);
                System.Drawing.Color ColoreSfondo = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsCatalogo.ColoreSfondoTitoliHex);

                RptCatalogoRiga details = (RptCatalogoRiga)sender;
                foreach (Band b in details.Bands)
                {

                    foreach (SubBand sb in b.SubBands)
                    {
                        foreach (XRControl ctr in sb.Controls)
                        {
                            AnalizeControl(ctr, Colore, ColoreSfondo);
                        }
                    }

                    foreach (XRControl ctr in b)
                    {
                        AnalizeControl(ctr, Colore, ColoreSfondo);                        
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04525", "", ex);
            }           
        }

        private void LabelDataModifica_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRLabel labelDataMod = (XRLabel)sender;
                OffertaRiga riga = (OffertaRiga)labelDataMod.Report.GetCurrentRow();

                // A chosen report date overrides the offer's modification date. Without it the
                // date comes from the offer of the current row, and a missing DataModifica gives
                // DateTime.MinValue.
                DateTime DataDaMostrare = _reportUtils.OffertaReportChoosenDateTime.HasValue ? _reportUtils.OffertaReportChoosenDateTime.Value : riga.RifIdOfferta.DataModifica.GetValueOrDefault();
                // With the forced format, the text is always day/month/four-digit-year, whatever
                // the culture. The chosen date or the modification date is used, as picked above.
                if (_reportUtils.prt.SettingsCatalogo.HasForceDDMMYYYYDateFormat)
                    labelDataMod.Text = String.Format("{0:dd/MM/yyyy}", DataDaMostrare);
                else
                {
                    // Outside the forced format, the label is written only when the offer has a
                    // DataModifica. Otherwise it keeps its designed text, even if a chosen report
                    // date exists.
                    if (riga.RifIdOfferta.DataModifica != null)
                    {             
                        System.Globalization.CultureInfo cultureDateTime = null;
                        // A culture that GetCultureInfo rejects falls back to culture 1033. So
                        // does a null _reportUtils.Culture, whose LCID access throws inside this
                        // inner try.
                        try
                        {
                            cultureDateTime = System.Globalization.CultureInfo.GetCultureInfo(_reportUtils.Culture.LCID);
                        }
                        catch
                        {
                            cultureDateTime = System.Globalization.CultureInfo.GetCultureInfo(1033);
                        }

                        if (cultureDateTime != null && cultureDateTime.DateTimeFormat != null && cultureDateTime.DateTimeFormat.ShortDatePattern != null)
                            labelDataMod.Text = DataDaMostrare.ToString(cultureDateTime.DateTimeFormat.ShortDatePattern);
                        else
                            labelDataMod.Text = labelDataMod.Text = riga.RifIdOfferta.DataModifica != null ? String.Format("{0:dd/MM/yyyy}", riga.RifIdOfferta.DataModifica) : null;
                    }                        
                }                   
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04526", "", ex);
            }
        }

        /// <summary>
        /// Styles one control and, for panels, its children. The XRTable and XRPanel checks compare
        /// exact types, so a subclass of either takes the plain-control path. A null Tag makes
        /// Tag.ToString() throw. That throw is logged and skips the rest of this control, including
        /// its colours and panel children, while sibling controls still run because the loop lives
        /// in the caller.
        /// </summary>
        private void AnalizeControl(XRControl control, System.Drawing.Color Colore, System.Drawing.Color ColoreSfondo)
        {
            try
            {
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsCatalogo.Font);
                if (control.GetType() == typeof(XRTable))
                {
                    XRTable objWhatever = (XRTable)control;
                    foreach (XRTableRow objWhateverRow in objWhatever)
                    {
                        foreach (XRTableCell objWhateverCell in objWhateverRow)
                        {
                            if (!string.IsNullOrEmpty(objWhateverCell.Tag.ToString()))
                                objWhateverCell.Text = _reportUtils.GetEtichetta(objWhateverCell.Tag.ToString(), _reportUtils.Culture);

                            // Each catalogue flag shows or hides a pair of cells by name. For
                            // example, HasZona false hides both CellaTestoZona and CellaLabelZona.
                            if (objWhateverCell.Name == "CellaTestoZona" || objWhateverCell.Name == "CellaLabelZona")
                                objWhateverCell.Visible = _reportUtils.prt.SettingsCatalogo.HasZona;
                            if (objWhateverCell.Name == "CellaTestoPosizione" || objWhateverCell.Name == "CellaLabelPosizione")
                                objWhateverCell.Visible = _reportUtils.prt.SettingsCatalogo.HasPosizione;
                            if (objWhateverCell.Name == "CellaTestoCodice" || objWhateverCell.Name == "CellaLabelCodice")
                                objWhateverCell.Visible = _reportUtils.prt.SettingsCatalogo.HasCodice;
                            if (objWhateverCell.Name == "CellaTestoModello" || objWhateverCell.Name == "CellaLabelModello")
                                objWhateverCell.Visible = _reportUtils.prt.SettingsCatalogo.HasModello;
                            if (objWhateverCell.Name == "CellaTestoDescrizione" || objWhateverCell.Name == "CellaDescrizione")
                                objWhateverCell.Visible = _reportUtils.prt.SettingsCatalogo.HasDescrizBreve;

                            // Controls nested inside a cell only get localized text here. They are
                            // not passed to AnalizeControl, so SetVisibleState is never applied to
                            // them.
                            foreach (XRControl obj in objWhateverCell)
                            {
                                if (!string.IsNullOrEmpty(obj.Tag.ToString()))
                                    obj.Text = _reportUtils.GetEtichetta(obj.Tag.ToString(), _reportUtils.Culture);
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
                    XRPanel objWhatever = (XRPanel)control;
                    foreach (XRControl obj in objWhatever.Controls)
                    {
                        AnalizeControl(obj, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04527", "", ex);
            }
        }
        
        /// <summary>
        /// Colours controls by exact name. The line colour goes to the lines' ForeColor and to the
        /// detail table's border. The title background goes to the offer description label and to
        /// the footer panel. TableNomiColonne gets both. Any other name is left unchanged.
        /// </summary>
        private void SetVisibleState(XRControl ctr, System.Drawing.Color Colore, System.Drawing.Color ColoreSfondo)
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

                    case "TableRigaDetail":
                        ctr.BorderColor = Colore;
                        break;

                    case "LabelDescrizioneOfferta":
                    case "PanelInformazioniFooter":
                        ctr.BackColor = ColoreSfondo;
                        break;

                    case "TableNomiColonne":
                        ctr.BorderColor = Colore;
                        ctr.BackColor = ColoreSfondo;
                        break;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04528", "", ex);
            }            
        }

        /// <summary>
        /// Removes handlers by repeating the constructor's lookups. A new delegate instance removes
        /// the earlier one because delegate equality compares the target and the method. A null rpt
        /// makes this do nothing.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this.rpt != null)
                {
                    rpt.BeforePrint -= new BeforePrintEventHandler(Rpt_BeforePrint);
                    SubBand sbTestata = (SubBand)rpt.FindControl("SubBandImmagineTestata", false);
                    if (sbTestata != null)
                        sbTestata.BeforePrint -= new BeforePrintEventHandler(SubBandImmagineTestata_BeforePrint);
                    XRTableCell cellaZona = (XRTableCell)rpt.FindControl("CellaLabelZona", false);
                    if (cellaZona != null)
                        cellaZona.BeforePrint -= new BeforePrintEventHandler(CellaLabelZona_BeforePrint);
                    XRLabel labelOfferta = (XRLabel)rpt.FindControl("LabelDescrizioneOfferta", false);
                    if (labelOfferta != null)
                        labelOfferta.BeforePrint -= new BeforePrintEventHandler(LabelDescrizioneOfferta_BeforePrint);
                    XRLabel labelOffertaCodice = (XRLabel)rpt.FindControl("LabelCodiceOfferta", false);
                    if (labelOffertaCodice != null)
                        labelOffertaCodice.BeforePrint -= new BeforePrintEventHandler(LabelCodiceOfferta_BeforePrint);
                    XRRichText richText = (XRRichText)rpt.FindControl("RichText", false);
                    if (richText != null)
                        richText.BeforePrint -= new BeforePrintEventHandler(RichText_BeforePrint);
                    XRLabel labelDataMod = (XRLabel)rpt.FindControl("LabelDataModifica", false);
                    if (labelDataMod != null)
                        labelDataMod.BeforePrint -= new BeforePrintEventHandler(LabelDataModifica_BeforePrint);
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04529", "", ex);
            }            
        }
    }
}
