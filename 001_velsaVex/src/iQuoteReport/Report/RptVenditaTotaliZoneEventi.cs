/*
 * Drives formatting of a DevExpress sales report that totals offer rows by zone, by hooking
 * BeforePrint events on the report and on named cells. The constructor looks up each cell by name
 * and subscribes a handler, and Dispose unsubscribes the same set before disposing the report.
 * Per-row handlers read the current data row as an OffertaRiga and write currency-suffixed
 * headers, formatted list, cost and sale totals including child rows, and an average margin for
 * Area rows. The report-level handler walks bands, sub-bands, table cells and panels to apply the
 * configured font, translate tagged texts, set a border colour and set page-break visibility. Each
 * handler catches its own exceptions and logs them with a numeric code, so a failure in one cell
 * does not stop the report from printing.
 */
using velsaVex.Models;
using iQuoteReport.Structure;
using iQuoteResources;
using System;
using System.ComponentModel;
using System.Drawing;

namespace iQuoteReport.Report
{
    /// <summary>
    /// Takes ownership of the report passed in: Dispose detaches every handler and then disposes
    /// the report itself.
    /// </summary>
    internal class RptVenditaTotaliZoneEventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Returns null once Dispose has run, because Dispose clears the field after disposing the
        /// report.
        /// </summary>
        public RptVenditaTotaliZone Rpt { get { return rpt; } }
        private RptVenditaTotaliZone rpt; // dichiarazione del report per poter rimuovere la funzione
        /// <summary>
        /// Holds the net total header text as it was on its first print, so each later print
        /// rebuilds the text from it instead of appending another currency code to an already
        /// extended text.
        /// </summary>
        private string testoPrezzoNettoTotale;

        public RptVenditaTotaliZoneEventi(RptVenditaTotaliZone rpt, Utils reportUtils) : base(reportUtils)
        {
            // The report is stored before any lookup so Dispose can still reach it even if a later
            // step in this constructor throws.
            this.rpt = rpt;
            try
            {
                rpt.BeforePrint += Rpt_BeforePrint;

                // Each lookup is optional and a missing control is simply skipped, but a control
                // found under one of these names with a different type makes the cast throw, which
                // jumps to the catch and leaves all later handlers unattached.
                DevExpress.XtraReports.UI.DetailBand Detail = (DevExpress.XtraReports.UI.DetailBand)rpt.FindControl("Detail", false);
                if (Detail != null)
                    Detail.BeforePrint += Detail_BeforePrint;

                DevExpress.XtraReports.UI.XRTableCell CellaLabelPrezzoNettoTotale = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaLabelPrezzoNettoTotale", false);
                if (CellaLabelPrezzoNettoTotale != null)
                    CellaLabelPrezzoNettoTotale.BeforePrint += CellaLabelPrezzoNettoTotale_BeforePrint;

                DevExpress.XtraReports.UI.XRTableCell CellaLabelMargine = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaLabelMargine", false);
                if (CellaLabelMargine != null)
                    CellaLabelMargine.BeforePrint += CellaLabelMargine_BeforePrint;

                DevExpress.XtraReports.UI.XRTableCell CellaLabelCostoUnitario = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaLabelCostoUnitario", false);
                if (CellaLabelCostoUnitario != null)
                    CellaLabelCostoUnitario.BeforePrint += CellaLabelCostoUnitario_BeforePrint;

                DevExpress.XtraReports.UI.XRTableCell CellaLabelListinoUnitario = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaLabelListinoUnitario", false);
                if (CellaLabelListinoUnitario != null)
                    CellaLabelListinoUnitario.BeforePrint += CellaLabelListinoUnitario_BeforePrint;

                DevExpress.XtraReports.UI.XRTableCell CellaTestoCostoUnitario = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoCostoUnitario", false);
                if (CellaTestoCostoUnitario != null)
                    CellaTestoCostoUnitario.BeforePrint += CellaTestoCostoUnitario_BeforePrint;

                DevExpress.XtraReports.UI.XRTableCell CellaTestoListinoUnitario = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoListinoUnitario", false);
                if (CellaTestoListinoUnitario != null)
                    CellaTestoListinoUnitario.BeforePrint += CellaTestoListinoUnitario_BeforePrint;

                DevExpress.XtraReports.UI.XRTableCell CellaTestoPrezzoNettoTotale = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoPrezzoNettoTotale", false);
                if (CellaTestoPrezzoNettoTotale != null)
                    CellaTestoPrezzoNettoTotale.BeforePrint += CellaTestoPrezzoNettoTotale_BeforePrint;

                DevExpress.XtraReports.UI.XRLabel CellaLabelDescrizione = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("CellaLabelDescrizione", false);
                if (CellaLabelDescrizione != null)
                    CellaLabelDescrizione.BeforePrint += CellaLabelDescrizione_BeforePrint;
            }
            catch (Exception ex)
            {
                // A failure here is only logged; the object is still built, and Dispose rechecks
                // each control for null, so it can run afterwards.
                new WriteLog().WriteToLog("04775", "", ex);
            }
        }

        private void CellaTestoCostoUnitario_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTableCell rt = (DevExpress.XtraReports.UI.XRTableCell)sender;

                // The null-conditional chain turns a missing row, offer or currency into an empty
                // suffix instead of an exception; a row of another type makes the cast throw and
                // is logged.
                OffertaRiga r = (OffertaRiga)rt.Report.GetCurrentRow();
                // The label is fetched for the report's culture and the currency code of the row's
                // offer is appended after it.
                rt.Text = _reportUtils.GetEtichetta("RPT_Cost", _reportUtils.Culture) + " (" + r?.RifIdOfferta?.Valuta?.Sigla;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04740", "", ex);
            }
        }

        private void CellaTestoListinoUnitario_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTableCell rt = (DevExpress.XtraReports.UI.XRTableCell)sender;

                OffertaRiga r = (OffertaRiga)rt.Report.GetCurrentRow();
                // Same construction as the cost header, using the list label key and logging under
                // its own code.
                rt.Text = _reportUtils.GetEtichetta("RPT_List", _reportUtils.Culture) + " (" + r?.RifIdOfferta?.Valuta?.Sigla;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04745", "", ex);
            }
        }

        /// <summary>
        /// Shrinks the net total header to size 6 in the same font family and adds the currency of
        /// the current row to the text the cell had on its first print.
        /// </summary>
        private void CellaTestoPrezzoNettoTotale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTableCell rt = (DevExpress.XtraReports.UI.XRTableCell)sender;

                OffertaRiga r = (OffertaRiga)rt.Report.GetCurrentRow();

                // A new font is built on every print from the cell's current family name at size
                // 6, so the size stays fixed however often the cell is printed.
                Font font = (Font)new DevExpress.Drawing.DXFont(rt.Font.Name, 6);


                rt.Font = (DevExpress.Drawing.DXFont)font;
                // The currency is added to the text the cell had the first time the handler ran.
                if (testoPrezzoNettoTotale == null)
                    testoPrezzoNettoTotale = rt.Text;
                // A null row, offer or currency leaves only the stored text and the bracket.
                rt.Text = testoPrezzoNettoTotale + " (" + r?.RifIdOfferta?.Valuta?.Sigla;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04741", "", ex);
            }
        }

        private void CellaLabelDescrizione_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel rt = (DevExpress.XtraReports.UI.XRLabel)sender;

                // The setting is read on every print, so it applies to each row's bound text just
                // before rendering; a null text stays null.
                if (_reportUtils.prt.SettingsVendita.UseUpperCaseDesc)
                    rt.Text = rt.Text?.ToUpper();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04741", "", ex);
            }
        }

        private void CellaLabelListinoUnitario_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTableCell lbl = (DevExpress.XtraReports.UI.XRTableCell)sender;
                OffertaRiga Riga = (OffertaRiga)lbl.Report.GetCurrentRow();
                // With no current row the cell keeps whatever text it already had.
                if (Riga != null)
                    lbl.Text = _reportUtils.FormatDec(Riga.GetTotaleImportoListinoWithChildrens());
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04776", "", ex);
            }
        }

        private void CellaLabelCostoUnitario_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTableCell lbl = (DevExpress.XtraReports.UI.XRTableCell)sender;
                OffertaRiga Riga = (OffertaRiga)lbl.Report.GetCurrentRow();
                if (Riga != null)
                    lbl.Text = _reportUtils.FormatDec(Riga.GetTotaleImportoCostoWithChildrens());
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("05059", "", ex);
            }
        }

        /// <summary>
        /// Sums ImportoListino over the direct children of an Area row, counting null as 0; for
        /// example children with 10, null and 5.5 give 15.5. Null rows, non-Area rows and Area rows
        /// without children return 0, as does any exception.
        /// </summary>
        public double GetTotaleListinoUnitario(OffertaRiga Riga)
        {
            try
            {
                if (Riga != null && Riga.TipoRigaGenerico == RowType.Area && Riga.Childrens.Count > 0) // Area
                {
                    double Totale = 0;
                    foreach (var item in Riga.Childrens)
                    {
                        Totale += item.ImportoListino ?? 0;
                    }
                    return Totale;
                }

                return 0;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04777", "", ex);
                return 0;
            }
        }

        /// <summary>
        /// Same rule as the list total but over ImportoAcquisto; for example children with 4 and 6
        /// give 10, and a non-Area row gives 0.
        /// </summary>
        public double GetTotaleCostoUnitario(OffertaRiga Riga)
        {
            try
            {
                if (Riga != null && Riga.TipoRigaGenerico == RowType.Area && Riga.Childrens.Count > 0) // Area
                {
                    double Totale = 0;
                    foreach (var item in Riga.Childrens)
                    {
                        Totale += item.ImportoAcquisto ?? 0;
                    }
                    return Totale;
                }

                return 0;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04778", "", ex);
                return 0;
            }
        }

        private void CellaLabelMargine_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTableCell lbl = (DevExpress.XtraReports.UI.XRTableCell)sender;

                OffertaRiga Riga = (OffertaRiga)lbl.Report.GetCurrentRow();
                // Goes through GetMediaMargine, so rows that are not Area rows with children print
                // a formatted 0.
                lbl.Text = _reportUtils.FormatDec(GetMediaMargine(Riga)).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04779", "", ex);
            }
        }

        /// <summary>
        /// Returns the margin percentage for Area rows with at least one child and 0 for every
        /// other row or on any exception.
        /// </summary>
        public double GetMediaMargine(OffertaRiga Riga)
        {
            try
            {
                double Margine = 0;
                if (Riga != null && Riga.TipoRigaGenerico == RowType.Area && Riga.Childrens.Count > 0) // Area
                {
                    // Example: a cost total of 60 and a sale total of 80 give (1 - 0.75) * 100 =
                    // 25.
                    Margine = (1 - ( Riga.GetTotaleImportoCostoWithChildrens() / Riga.GetTotaleImportoVenditaWithChildrens(true))) * 100;
                }
                //      (1 - costo / venduto) * 100
                return Margine;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04780", "", ex);
                return 0;
            }
        }

        private void CellaLabelPrezzoNettoTotale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTableCell lbl = (DevExpress.XtraReports.UI.XRTableCell)sender;

                OffertaRiga Riga = (OffertaRiga)lbl.Report.GetCurrentRow();
                if (Riga != null)
                    lbl.Text = _reportUtils.FormatDec(Riga.GetTotaleImportoVenditaWithChildrens(true)).ToString();
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04781", "", ex);
            }
        }

        private void Detail_BeforePrint(object sender, CancelEventArgs e)
        {
        }

        private void Rpt_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // Both colours are parsed from hex strings in the sales settings; an unparsable
                // string throws before any control is touched, so the whole styling pass is
                // skipped and logged.
                System.Drawing.Color Colore = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsVendita.ColoreLineaHex);
                System.Drawing.Color ColoreSfondo = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsVendita.ColoreSfondoTitoliHex);


                //setto i colori giusti
                RptVenditaTotaliZone r = (RptVenditaTotaliZone)sender;
                // For each band, the controls of its sub-bands are handled before the band's own
                // controls; AnalizeControl then descends into tables and panels.
                foreach (DevExpress.XtraReports.UI.Band b in r.Bands)
                { // bande
                    foreach (DevExpress.XtraReports.UI.SubBand sb in b.SubBands)
                    {// subbande
                        foreach (DevExpress.XtraReports.UI.XRControl ctr in sb.Controls)
                        { // controlli della subanda
                            AnalizeControl(ctr, Colore, ColoreSfondo);
                        }
                    }
                    foreach (DevExpress.XtraReports.UI.XRControl ctr in b)
                    { // controlli della bande
                        AnalizeControl(ctr, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04782", "", ex);
            }
        }

        /// <summary>
        /// Visits one control and, through recursion, its descendants: sets the font, translates
        /// texts whose Tag is set, applies name-based settings, then descends into panels.
        /// </summary>
        private void AnalizeControl(DevExpress.XtraReports.UI.XRControl control, System.Drawing.Color Colore, System.Drawing.Color ColoreSfondo)
        { // metodo ricorsivo che analizza ogni "figlio" di un controllo
            try
            {
                // The configured sales font is applied to every control visited, including each
                // table cell and each control inside a cell.
                _reportUtils.SetFont(control, _reportUtils.prt.SettingsVendita.Font);
                // The check is on the exact runtime type, so a subclass of XRTable is handled by
                // the non-table branch and its cells are not visited.
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable))
                {
                    DevExpress.XtraReports.UI.XRTable Tabella = (DevExpress.XtraReports.UI.XRTable)control;
                    // ripeto l'analisi su tutte le celle della tabella
                    foreach (DevExpress.XtraReports.UI.XRTableRow Riga in Tabella)
                    { // riga della tabella
                        foreach (DevExpress.XtraReports.UI.XRTableCell Cella in Riga)
                        { // cella della tabella

                            // The tag text is used as a resource key in the report culture;
                            // ResourceManager.GetString returns null for an unknown key, which
                            // leaves the cell with no text.
                            if (!string.IsNullOrEmpty(Cella.Tag.ToString()))
                                Cella.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(Cella.Tag + "", _reportUtils.Culture);
                            // The recursive call on the cell goes through the non-table branch, so
                            // it reapplies the font, the tag lookup and the name-based settings to
                            // the cell.
                            AnalizeControl(Cella, Colore, ColoreSfondo);


                            // Each control inside a cell is first analysed recursively and only
                            // then gets its own translated text.
                            foreach (DevExpress.XtraReports.UI.XRControl ctrCella in Cella)
                            { // controlli della cella di una tabella
                                AnalizeControl(ctrCella, Colore, ColoreSfondo);


                                if (!string.IsNullOrEmpty(ctrCella.Tag.ToString()))
                                    ctrCella.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(ctrCella.Tag + "", _reportUtils.Culture);
                            }

                        }
                    }

                }
                else
                {
                    // Controls that are not tables get their tag translation here, with the same
                    // resource lookup as table cells.
                    if (!string.IsNullOrEmpty(control.Tag.ToString()))
                        control.Text = iQuoteResources.iQuoteResource.ResourceManager.GetString(control.Tag + "", _reportUtils.Culture);
                }

                // Runs for every visited control, tables included, after its text has been set.
                SetVisibleState(control, Colore, ColoreSfondo);
                // Panel children are visited only after the panel itself has been fully handled;
                // the exact type check excludes subclasses of XRPanel.
                if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel))
                {
                    DevExpress.XtraReports.UI.XRPanel P = (DevExpress.XtraReports.UI.XRPanel)control;
                    foreach (DevExpress.XtraReports.UI.XRControl ctrP in P.Controls)
                    { // controlli di un pannello di un report
                        AnalizeControl(ctrP, Colore, ColoreSfondo);
                    }
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04783", "", ex);
            }
        }

        /// <summary>
        /// Applies settings keyed only on the control's Name; any control with another name is left
        /// unchanged.
        /// </summary>
        private void SetVisibleState(DevExpress.XtraReports.UI.XRControl ctr, System.Drawing.Color Colore, System.Drawing.Color ColoreSfondo)
        {
            try
            {
                switch (ctr.Name)
                {
                    case "PageBreakTotaleZona":
                        // The page break is shown only when the offer settings enable a break for
                        // each zone.
                        ctr.Visible = _reportUtils.prt.SettingsOfferta.HasInterruzionePaginaZone;
                        break;
                }

                switch (ctr.Name)
                {
                    case "PageBreakTotaleZona":
                        ctr.Visible = _reportUtils.prt.SettingsOfferta.HasInterruzionePaginaZone;
                        break;
                }

                switch (ctr.Name)
                {
                    case "TestoSommarioArea":
                        // The summary area text takes the line colour parsed from the sales
                        // settings.
                        ctr.BorderColor = Colore;
                        break;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04784", "", ex);
            }
        }

        /// <summary>
        /// Undoes the constructor's subscriptions control by control and then disposes the report;
        /// the null check makes a second call do nothing. If a cast throws midway, the remaining
        /// unsubscriptions and the report disposal are skipped and the error is logged.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (rpt != null)
                {
                    rpt.BeforePrint -= Rpt_BeforePrint;

                    DevExpress.XtraReports.UI.DetailBand Detail = (DevExpress.XtraReports.UI.DetailBand)rpt.FindControl("Detail", false);
                    if (Detail != null)
                        Detail.BeforePrint -= Detail_BeforePrint;

                    DevExpress.XtraReports.UI.XRTableCell CellaLabelPrezzoNettoTotale = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaLabelPrezzoNettoTotale", false);
                    if (CellaLabelPrezzoNettoTotale != null)
                        CellaLabelPrezzoNettoTotale.BeforePrint -= CellaLabelPrezzoNettoTotale_BeforePrint;

                    DevExpress.XtraReports.UI.XRTableCell CellaLabelMargine = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaLabelMargine", false);
                    if (CellaLabelMargine != null)
                        CellaLabelMargine.BeforePrint -= CellaLabelMargine_BeforePrint;

                    DevExpress.XtraReports.UI.XRTableCell CellaLabelCostoUnitario = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaLabelCostoUnitario", false);
                    if (CellaLabelCostoUnitario != null)
                        CellaLabelCostoUnitario.BeforePrint -= CellaLabelCostoUnitario_BeforePrint;

                    DevExpress.XtraReports.UI.XRTableCell CellaLabelListinoUnitario = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaLabelListinoUnitario", false);
                    if (CellaLabelListinoUnitario != null)
                        CellaLabelListinoUnitario.BeforePrint -= CellaLabelListinoUnitario_BeforePrint;

                    DevExpress.XtraReports.UI.XRTableCell CellaTestoCostoUnitario = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoCostoUnitario", false);
                    if (CellaTestoCostoUnitario != null)
                        CellaTestoCostoUnitario.BeforePrint -= CellaTestoCostoUnitario_BeforePrint;

                    DevExpress.XtraReports.UI.XRTableCell CellaTestoListinoUnitario = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoListinoUnitario", false);
                    if (CellaTestoListinoUnitario != null)
                        CellaTestoListinoUnitario.BeforePrint -= CellaTestoListinoUnitario_BeforePrint;

                    DevExpress.XtraReports.UI.XRTableCell CellaTestoPrezzoNettoTotale = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoPrezzoNettoTotale", false);
                    if (CellaTestoPrezzoNettoTotale != null)
                        CellaTestoPrezzoNettoTotale.BeforePrint -= CellaTestoPrezzoNettoTotale_BeforePrint;

                    DevExpress.XtraReports.UI.XRLabel CellaLabelDescrizione = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl("CellaLabelDescrizione", false);
                    if (CellaLabelDescrizione != null)
                        CellaLabelDescrizione.BeforePrint -= CellaLabelDescrizione_BeforePrint;

                    // The report is disposed only after all handlers are detached, and the field
                    // is cleared so Rpt returns null from now on.
                    rpt.Dispose();
                    rpt = null;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04785", "", ex);
            }
        }
    }
}
