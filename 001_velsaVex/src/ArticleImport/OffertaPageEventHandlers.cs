/*
 * Hooks print-time handlers onto an offer's first report page so that the layout, visibility,
 * fonts, colours and localized captions of its controls follow the offer settings held in the
 * shared report utilities. The constructor looks up named controls on the page and subscribes one
 * BeforePrint handler to each, plus one on the page itself. Dispose repeats the same lookups to
 * unsubscribe, so the two lists must be kept in step. At print time each control handler reads
 * SettingsOfferta, may move its control or set e.Cancel to suppress it, and reads offer data from
 * the report's current row cast to RptOffertaDataSource. The page-level handler walks every band,
 * sub-band and nested panel, applying font, Tag-driven captions and colours, and every handler
 * catches and logs its own exceptions instead of letting them propagate.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using iQuoteReport.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Structure = iQuoteReport.Structure;

namespace ArticleImport
{
    /// <summary>
    /// Owns the event subscriptions on one RptOffertaPage1 and implements IDisposable so its owner
    /// can detach them. The _reportUtils member used throughout is inherited from the base class
    /// and is the single source of preferences, fonts and label lookups for every handler here.
    /// </summary>
    internal class OffertaPageEventHandlers : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// The page whose controls were subscribed. It is set once in the constructor and read
        /// again by Dispose to find the same controls, so replacing it in between would leave the
        /// original handlers attached.
        /// </summary>
        private RptOffertaPage1 _reportPage;

        /// <summary>
        /// Subscriptions are made here rather than at print time, so the controls must already
        /// exist on the page when this object is built.
        /// </summary>
        public OffertaPageEventHandlers(RptOffertaPage1 reportPage, Structure.Utils reportUtils)
            : base(reportUtils)
        {
            // A control that is not found is simply skipped. Any exception, such as a found
            // control whose type does not match the cast, jumps to the catch, which only logs it,
            // so the subscriptions after that point are not made.
            try
            {
                _reportPage = reportPage;
                // The page-level handler applies fonts, captions and colours to all controls,
                // independently of the per-control handlers below.
                _reportPage.BeforePrint += this_BeforePrint;

                XRRichText xrrichtextTestoApertura = (XRRichText)_reportPage.FindControl("TestoApertura", false);
                if (xrrichtextTestoApertura != null)
                {
                    xrrichtextTestoApertura.BeforePrint += xrrichtextTestoApertura_BeforePrint;
                }

                XRLabel xrlabelSubject = (XRLabel)_reportPage.FindControl("Subject", false);
                if (xrlabelSubject != null)
                {
                    xrlabelSubject.BeforePrint += xrlabelSubject_BeforePrint;
                }
                XRLabel xrlabelSubject1 = (XRLabel)_reportPage.FindControl("Subject1", false);
                if (xrlabelSubject1 != null)
                {
                    xrlabelSubject1.BeforePrint += xrlabelSubject1_BeforePrint;
                }
                XRLabel xrlabelCustomerAddress = (XRLabel)_reportPage.FindControl("CustomerAddress", false);
                if (xrlabelCustomerAddress != null)
                {
                    xrlabelCustomerAddress.BeforePrint += xrlabelCustomerAddress_BeforePrint;
                }
                XRLabel xrDateClient = (XRLabel)_reportPage.FindControl("DateClient", false);
                if (xrDateClient != null)
                {
                    xrDateClient.BeforePrint += xrDateClient_BeforePrint;
                }
                XRTable xrTableCliente = (XRTable)_reportPage.FindControl("TableCliente", false);
                if (xrTableCliente != null)
                {
                    xrTableCliente.BeforePrint += xrTableCliente_BeforePrint;
                }
                XRTableCell xrCustomerAddress = (XRTableCell)_reportPage.FindControl("CustomerAddress", false);
                if (xrCustomerAddress != null)
                {
                    xrCustomerAddress.BeforePrint += xrCustomerAddress_BeforePrint;
                }
                XRPageBreak xrrPagebreak = (XRPageBreak)_reportPage.FindControl("xrPagebreak", false);
                if (xrrPagebreak != null)
                {
                    xrrPagebreak.BeforePrint += xrrPagebreak_BeforePrint;
                }
                XRSubreport xrSubreport_Tos = (XRSubreport)_reportPage.FindControl("xrSubreport_Tos", false);
                if (xrSubreport_Tos != null)
                {
                    xrSubreport_Tos.BeforePrint += xrSubreport_Tos_BeforePrint;
                }
                SubBand xrSubBandTOS = (SubBand)_reportPage.FindControl("xrSubBandTOS", false);
                if (xrSubBandTOS != null)
                {
                    xrSubBandTOS.BeforePrint += xrSubBandTOS_BeforePrint;
                }
                SubBand xrSubBandTable = (SubBand)_reportPage.FindControl("xrSubBandTable", false);
                if (xrSubBandTable != null)
                {
                    xrSubBandTable.BeforePrint += xrSubBandTable_BeforePrint;
                }

            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs RptOffertaPage1", "", ex, 1);
            }
        }

        /// <summary>
        /// Read-only access to the page passed to the constructor.
        /// </summary>
        public RptOffertaPage1 ReportPage
        {
            get
            {
                return _reportPage;
            }
        }

        #region eventi

        /// <summary>
        /// Prints the opening rich text only when HasTestoApertura is set and the TestoApertura
        /// preference is non-empty. Otherwise it cancels the control so nothing prints in its
        /// place.
        /// </summary>
        void xrrichtextTestoApertura_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRRichText xrrichtext = (XRRichText)sender;

                if (_reportUtils.ReportPreferences.SettingsOfferta.HasTestoApertura)
                {
                    if (!string.IsNullOrEmpty(_reportUtils.ReportPreferences.TestoApertura))
                    {
                        // The RTF from the preferences replaces whatever the designer put in the
                        // control.
                        xrrichtext.Rtf = _reportUtils.ReportPreferences.TestoApertura;

                        // Runs after Rtf is assigned, because the call works on the control that
                        // now holds the preference text together with the offer from the current
                        // row.
                        ReplaceRtfTags(xrrichtext, ((Structure.RptOffertaDataSource)_reportPage.Report.GetCurrentRow()).Offerta);

                        // The three checks below overwrite one another in turn, so the most
                        // specific one wins. Example: with no client, no subject and no date, Y
                        // becomes 190.29, then 37, then 0. With no client but a subject present,
                        // it stays at 190.29. With a client, the designer position is kept. X
                        // never changes.
                        if (this._reportUtils.ReportPreferences.SettingsOfferta.HasCliente == false)
                        {
                            xrrichtext.LocationF = new PointF(xrrichtext.LocationF.X, 190.29f);
                        }

                        if (this._reportUtils.ReportPreferences.SettingsOfferta.HasCliente == false)
                        {
                            if (this._reportUtils.ReportPreferences.SettingsOfferta.HasSubject == false)
                            {
                                xrrichtext.LocationF = new PointF(xrrichtext.LocationF.X, 37f);
                            }
                        }
                        if (this._reportUtils.ReportPreferences.SettingsOfferta.HasCliente == false)
                        {
                            if (this._reportUtils.ReportPreferences.SettingsOfferta.HasSubject == false)
                            {
                                if (this._reportUtils.ReportPreferences.SettingsOfferta.HasData == false)
                                {
                                    xrrichtext.LocationF = new PointF(xrrichtext.LocationF.X, 0f);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The setting is on but there is no text to show, so the control is
                        // suppressed instead of printing empty.
                        e.Cancel = true;
                    }
                }
                else
                {
                    e.Cancel = true;
                }

            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs RptOffertaPage1_BeforePrint", "", ex, 1);
            }

        }

        /// <summary>
        /// Supplies the terms-of-sale subreport only when HasCondizioniVendita is set and
        /// TOSPositionField is Bottom. In every other case it cancels the subreport and returns
        /// before any report object is built.
        /// </summary>
        void xrSubreport_Tos_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (_reportUtils.ReportPreferences.SettingsOfferta.HasCondizioniVendita)
                {
                    // The empty branch is the only path that continues. Any other position
                    // cancels.
                    if (this._reportUtils.ReportPreferences.SettingsOfferta.TOSPositionField == Structure.Utils.TOSPosition.Bottom)
                    { }
                    else
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else
                {
                    e.Cancel = true;
                    return;
                }

                XRSubreport xrSubreport = (XRSubreport)sender;

                // The row comes from the report that hosts the subreport control, so the terms
                // report shows the same offer as the page.
                var d = (Structure.RptOffertaDataSource)xrSubreport.Report.GetCurrentRow();
                // The single current row is wrapped in a one-item list to serve as the terms
                // report's data source.
                List<Structure.RptOffertaDataSource> items = new List<Structure.RptOffertaDataSource>();
                items.Add(d);

                RptOffertaTOS contractReportContainer = new RptOffertaTOS();

                contractReportContainer.DataSource = items;
                // The terms report is given the subreport's parent control as its Contenitore.
                contractReportContainer.Contenitore = xrSubreport.Parent;

                // The layout override is applied to the new terms report before it is attached, so
                // it takes effect for this print.
                this._reportUtils.OverrideReportLayout("iQuoteReport.Report", contractReportContainer);

                OffertaReportHandlers reportToAttachToSubreport = new OffertaReportHandlers(contractReportContainer, _reportUtils);

                // Assigned last, after data source, container, layout and handler object are all
                // set up on the terms report.
                xrSubreport.ReportSource = contractReportContainer;

            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs xrSubreport_Tos_BeforePrint", "", ex, 1);
            }
        }

        /// <summary>
        /// Cancels the page break unless HasPageBreakPrimaSecondaPagina is set. eventillabel also
        /// sets Visible on the control named "xrPagebreak" during the page-level pass.
        /// </summary>
        void xrrPagebreak_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (_reportUtils.ReportPreferences.SettingsOfferta.HasPageBreakPrimaSecondaPagina) { }
                else
                {
                    e.Cancel = true;
                }

            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs xrrPagebreak_BeforePrint", "", ex, 1);
            }
        }

        /// <summary>
        /// Only applies the offer font. The address text for the table-cell variant is built in
        /// xrCustomerAddress_BeforePrint.
        /// </summary>
        void xrlabelCustomerAddress_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs xrlabelCustomerAddress_BeforePrint", "", ex, 1);
            }
        }

        /// <summary>
        /// The font is set before the check, so it is applied even when the label is then cancelled
        /// because HasSubject is off. xrlabelSubject_BeforePrint follows the same rule.
        /// </summary>
        void xrlabelSubject1_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
                if (this._reportUtils.ReportPreferences.SettingsOfferta.HasSubject)
                {

                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs xrlabelSubject1_BeforePrint", "", ex, 1);
            }
        }

        /// <summary>
        /// Same behaviour as the Subject1 handler, so both subject labels show or hide together.
        /// </summary>
        void xrlabelSubject_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
                if (this._reportUtils.ReportPreferences.SettingsOfferta.HasSubject)
                {

                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs xrlabelSubject_BeforePrint", "", ex, 1);
            }
        }

        /// <summary>
        /// Builds a one-line address from the current offer's client address: Cap, Localita and
        /// Sigla, each followed by a space when non-empty, then the country description with no
        /// trailing space.
        /// </summary>
        void xrCustomerAddress_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell xrTableCell = (XRTableCell)sender;

                var d = (Structure.RptOffertaDataSource)xrTableCell.Report.GetCurrentRow();
                // Example: with only Cap and Sigla filled and RifCountry null, the result is Cap,
                // a space, Sigla and a trailing space. With every part empty, the cell is set to
                // an empty string.
                string Indirizzo = "";
                if (d.Offerta != null)
                {
                    if (d.Offerta.AnaClienteIndirizzo != null)
                    {

                        if (!string.IsNullOrEmpty(d.Offerta.AnaClienteIndirizzo.Cap))
                        {
                            Indirizzo = Indirizzo + d.Offerta.AnaClienteIndirizzo.Cap + " ";
                        }
                        if (!string.IsNullOrEmpty(d.Offerta.AnaClienteIndirizzo.Localita))
                        {
                            Indirizzo = Indirizzo + d.Offerta.AnaClienteIndirizzo.Localita + " ";
                        }

                        if (!string.IsNullOrEmpty(d.Offerta.AnaClienteIndirizzo.Sigla))
                        {
                            Indirizzo = Indirizzo + d.Offerta.AnaClienteIndirizzo.Sigla + " ";
                        }

                        if (d.Offerta.AnaClienteIndirizzo.RifCountry != null)
                        {
                            Indirizzo = Indirizzo + d.Offerta.AnaClienteIndirizzo.RifCountry.Descrizione;
                        }

                        // Assigned only when both Offerta and AnaClienteIndirizzo are non-null.
                        // Otherwise the cell keeps its designer text.
                        xrTableCell.Text = Indirizzo;
                    }
                }

            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs xrCustomerAddress_BeforePrint", "", ex, 1);
            }
        }

        void xrTableFirstPage_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRTable xrTable = (XRTable)sender;
                xrTable.Rows[0].Visible = this._reportUtils.ReportPreferences.SettingsOfferta.HasFirstPage;
            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs xrTableFirstPage_BeforePrint", "", ex, 1);
            }
        }

        /// <summary>
        /// Uses Visible instead of e.Cancel, so the terms sub-band shows only when
        /// HasCondizioniVendita is set.
        /// </summary>
        void xrSubBandTOS_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                SubBand xrsubband = (SubBand)sender;
                xrsubband.Visible = this._reportUtils.ReportPreferences.SettingsOfferta.HasCondizioniVendita;
            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs xrTableFirstPage_BeforePrint", "", ex, 1);
            }
        }

        /// <summary>
        /// This sub-band is shown only when HasFirstPage is set.
        /// </summary>
        void xrSubBandTable_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                SubBand xrsubband = (SubBand)sender;
                xrsubband.Visible = this._reportUtils.ReportPreferences.SettingsOfferta.HasFirstPage;
            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs xrTableFirstPage_BeforePrint", "", ex, 1);
            }
        }

        /// <summary>
        /// Writes the offer date into the label, prefixed by the localized "RptOffertaPage1_Date"
        /// caption. The label is suppressed when HasData is off, but the text is still computed
        /// first.
        /// </summary>
        void xrDateClient_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {

                XRLabel xrLabel = (XRLabel)sender;
                // A date chosen on the utilities takes precedence. Otherwise the offer's
                // DataModifica is used, and a null DataModifica becomes default(DateTime) rather
                // than an empty label.
                var d = _reportUtils.OffertaReportChoosenDateTime ?? ((Structure.RptOffertaDataSource)_reportPage.Report.GetCurrentRow()).Offerta.DataModifica.GetValueOrDefault();

                if (this._reportUtils.ReportPreferences.SettingsOfferta.HasForceDDMMYYYYDateFormat)
                {
                    // The fixed pattern pads day and month to two digits whatever the offer
                    // language is.
                    xrLabel.Text = d.ToString("dd/MM/yyyy");
                }
                else
                {
                    CultureInfo culture = null;
                    try
                    {
                        // A null Lcid becomes 1033. A null RifLanguage or an LCID unknown to .NET
                        // throws, and the catch below falls back to 1033 as well.
                        culture = System.Globalization.CultureInfo.GetCultureInfo(((Structure.RptOffertaDataSource)_reportPage.Report.GetCurrentRow()).Offerta.RifLanguage.Lcid.GetValueOrDefault(1033));
                    }
                    catch
                    {
                        culture = System.Globalization.CultureInfo.GetCultureInfo(1033);
                    }
                    // GetCultureInfo throws rather than returning null, so this branch is the
                    // usual one and the else branch is a guard.
                    if (culture != null && culture.DateTimeFormat != null && culture.DateTimeFormat.ShortDatePattern != null)
                    {
                        xrLabel.Text = d.ToString(culture.DateTimeFormat.ShortDatePattern);
                    }
                    else
                    {
                        // string.Format without a provider uses the current thread culture's short
                        // date pattern. A missing DataModifica gives a null text.
                        xrLabel.Text = ((Structure.RptOffertaDataSource)_reportPage.Report.GetCurrentRow()).Offerta.DataModifica.HasValue ? string.Format("{0:d}", ((Structure.RptOffertaDataSource)_reportPage.Report.GetCurrentRow()).Offerta.DataModifica) : null;
                    }
                }

                // Example: caption C and date text T give "C T". A null text from the fallback
                // gives C followed by a single space.
                xrLabel.Text = string.Format("{0} {1}", _reportUtils.GetEtichetta("RptOffertaPage1_Date", _reportUtils.Culture), xrLabel.Text);

                if (this._reportUtils.ReportPreferences.SettingsOfferta.HasData)
                {
                    // Position 0 moves the label to the band origin and aligns it top-left. Any
                    // other value keeps the designer layout.
                    if (this._reportUtils.ReportPreferences.SettingsOfferta.PositionData == 0)
                    {
                        xrLabel.LocationF = new PointF(0, 0);
                        xrLabel.TextAlignment = TextAlignment.TopLeft;
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs xrDateClient_BeforePrint", "", ex, 1);
            }
        }

        /// <summary>
        /// Shows the client table only when HasCliente is set. With PositionCliente 0 the table is
        /// moved to (100, 47). Other values keep its designer location.
        /// </summary>
        void xrTableCliente_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTable xrSubreport_SETTINGS = (XRTable)sender;

                if (this._reportUtils.ReportPreferences.SettingsOfferta.HasCliente)
                {
                    if (this._reportUtils.ReportPreferences.SettingsOfferta.PositionCliente == 0)
                    {
                        xrSubreport_SETTINGS.LocationF = new PointF(100, 47);
                    }
                }
                else
                {
                    e.Cancel = true;
                }

            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs xrSubreport_SETTINGS_BeforePrint", "", ex, 1);
            }
        }

        /// <summary>
        /// Page-level pass that styles every control once before the page prints. colorBrush comes
        /// from ColoreLineaHex and is applied as border colour. colorPen comes from
        /// ColoreSfondoTitoliHex and is applied as background colour.
        /// </summary>
        void this_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // ColorTranslator.FromHtml throws on a string it cannot parse. The catch then
                // skips the whole loop, so no control gets its font, caption or colour.
                Color colorBrush = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreLineaHex);
                Color colorPen = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreSfondoTitoliHex);

                // For each band, the controls of its sub-bands are processed first, then the
                // controls placed directly on the band.
                foreach (Band band in ((RptOffertaPage1)sender).Bands)
                {
                    foreach (SubBand subBand in band.SubBands)
                    {
                        foreach (XRControl ctr in subBand.Controls)
                        {
                            setting(ctr, colorBrush, colorPen);
                        }
                    }

                    foreach (XRControl ctr in band) // per key di Sezione (band 
                    {
                        setting(ctr, colorBrush, colorPen);
                    }
                }
            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs setting_BeforePrint", "", ex, 1);
            }
        }

        /// <summary>
        /// Styles one control: offer font, then caption text from the Tag, then colours, then
        /// recursion into panels. Its own catch means one failing control does not stop the loop
        /// over its siblings, but the steps after the failure are skipped for that control and its
        /// children.
        /// </summary>
        private void setting(XRControl x, Color colorBrush, Color colorPen)
        {
            try
            {
                _reportUtils.SetFont((XRControl)x, _reportUtils.ReportPreferences.SettingsOfferta.Font);
                // The exact type is compared, so a subclass of XRTable or XRPanel is handled like
                // any other control.
                if (x.GetType() == typeof(XRTable))
                {
                    foreach (XRTableRow rw in (XRTable)x)
                    {
                        foreach (XRTableCell cell in rw)
                        {
                            // Tag.ToString() is called without a null check, so a control with a
                            // null Tag throws here and the catch ends processing of this control.
                            // A Tag whose string is empty leaves the designer text in place.
                            if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                            {
                                // Only the "Customer" caption is upper-cased after lookup. Every
                                // other tag sets its label text as returned.
                                if (cell.Tag.ToString() == "Customer")
                                {
                                    cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);

                                    if (!string.IsNullOrEmpty(cell.Text))
                                    {
                                        cell.Text = cell.Text.ToUpper();
                                    }
                                }
                                else
                                {
                                    cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
                                }
                            }
                            // Controls placed inside a cell get their captions from their own Tags
                            // in the same way, but no font or colour.
                            foreach (XRControl cellcontrol in cell)
                            {
                                if (!string.IsNullOrEmpty(cellcontrol.Tag.ToString()))
                                {
                                    cellcontrol.Text = _reportUtils.GetEtichetta(cellcontrol.Tag.ToString(), _reportUtils.Culture);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For every other control type, the Tag is treated as a caption key in the
                    // same way.
                    if (!string.IsNullOrEmpty(x.Tag.ToString()))
                    {
                        x.Text = _reportUtils.GetEtichetta(x.Tag.ToString(), _reportUtils.Culture);
                    }
                }

                //setting
                eventillabel(x, colorBrush, colorPen);
                // Panels are the only containers walked recursively here. Each child goes through
                // the full setting pass, including its own colours.
                if (x.GetType() == typeof(XRPanel))
                {
                    foreach (XRControl ctr in ((XRPanel)x).Controls)
                    {
                        setting(ctr, colorBrush, colorPen);
                    }
                }

            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs setting", "", ex, 1);
            }
        }

        /// <summary>
        /// Applies colours and visibility by control name. Names not listed are left unchanged.
        /// </summary>
        private void eventillabel(XRControl ctr, Color colorBrush, Color colorPen)
        {
            try
            {

                var name = ctr.Name;
                switch (name)
                {
                    // The listed labels get the title background colour and the line colour as
                    // border. A renamed label in the designer silently loses this styling.
                    case "xrLabel_SDescr4":
                    case "xrLabel_SDescr3":
                    case "xrLabel_SDescr2":
                    case "xrLabel_SDescr1":
                    case "xrLabel15":
                    case "xrLabel_SDescr0":
                    case "xrLabel_SDescr5":
                    case "xrLabel29":
                    case "xrLabel19":
                    case "xrLabel10":
                    case "xrLabel_SDescr6":
                    case "xrLabel37":
                    case "xrLabel31":
                    case "xrLabel_S0":
                    case "xrLabel_S4":
                    case "xrLabel_S3":
                    case "xrLabel_S2":
                    case "xrLabel_S1":
                    case "xrLabel_S5":
                    case "xrLabel4":
                    case "xrLabel6":
                    case "xrLabel14":
                    case "xrLabel9":
                    case "xrLabel_S6":
                    case "xrLabel12":
                    case "xrLabel5":
                    case "xrLabel1":
                    case "xrLabel25":
                    case "xrLabel_SDescr7":
                    case "xrLabel_S7":
                    case "xrLabel22":
                        ctr.BackColor = colorPen;
                        ctr.BorderColor = colorBrush;
                        break;
                    case "xrPagebreak":
                        // The page break is hidden when subject, opening text, client and date are
                        // all off. Otherwise its visibility follows
                        // HasPageBreakPrimaSecondaPagina, matching the cancel rule in
                        // xrrPagebreak_BeforePrint.
                        if (!_reportUtils.ReportPreferences.SettingsOfferta.HasSubject &&
                            !_reportUtils.ReportPreferences.SettingsOfferta.HasTestoApertura &&
                            !_reportUtils.ReportPreferences.SettingsOfferta.HasCliente &&
                            !_reportUtils.ReportPreferences.SettingsOfferta.HasData)
                        {
                            ctr.Visible = false;
                        }
                        else
                        {
                            ctr.Visible = _reportUtils.ReportPreferences.SettingsOfferta.HasPageBreakPrimaSecondaPagina;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs eventillabel", "", ex, 1);
            }
        }
        #endregion

        /// <summary>
        /// Detaches every handler the constructor attached, using the same control names and casts,
        /// so a control renamed in one place must be renamed in both.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // With no page there is nothing to detach. A failed lookup or cast is logged by
                // the catch below, and the handlers after it stay attached.
                if (_reportPage != null)
                {
                    _reportPage.BeforePrint -= this_BeforePrint;

                    XRRichText xrrichtextTestoApertura = (XRRichText)_reportPage.FindControl("TestoApertura", false);
                    if (xrrichtextTestoApertura != null)
                    {
                        xrrichtextTestoApertura.BeforePrint -= xrrichtextTestoApertura_BeforePrint;
                    }
                    XRLabel xrlabelSubject = (XRLabel)_reportPage.FindControl("Subject", false);
                    if (xrlabelSubject != null)
                    {
                        xrlabelSubject.BeforePrint -= xrlabelSubject_BeforePrint;
                    }
                    XRLabel xrlabelSubject1 = (XRLabel)_reportPage.FindControl("Subject1", false);
                    if (xrlabelSubject1 != null)
                    {
                        xrlabelSubject1.BeforePrint -= xrlabelSubject1_BeforePrint;
                    }
                    XRLabel xrlabelCustomerAddress = (XRLabel)_reportPage.FindControl("CustomerAddress", false);
                    if (xrlabelCustomerAddress != null)
                    {
                        xrlabelCustomerAddress.BeforePrint -= xrlabelCustomerAddress_BeforePrint;
                    }
                    XRLabel xrDateClient = (XRLabel)_reportPage.FindControl("DateClient", false);
                    if (xrDateClient != null)
                    {
                        xrDateClient.BeforePrint -= xrDateClient_BeforePrint;
                    }
                    XRTable xrTableCliente = (XRTable)_reportPage.FindControl("TableCliente", false);
                    if (xrTableCliente != null)
                    {
                        xrTableCliente.BeforePrint -= xrTableCliente_BeforePrint;
                    }
                    XRTableCell xrCustomerAddress = (XRTableCell)_reportPage.FindControl("CustomerAddress", false);
                    if (xrCustomerAddress != null)
                    {
                        xrCustomerAddress.BeforePrint -= xrCustomerAddress_BeforePrint;
                    }
                    XRPageBreak xrrPagebreak = (XRPageBreak)_reportPage.FindControl("xrPagebreak", false);
                    if (xrrPagebreak != null)
                    {
                        xrrPagebreak.BeforePrint -= xrrPagebreak_BeforePrint;
                    }
                    XRSubreport xrSubreport_Tos = (XRSubreport)_reportPage.FindControl("xrSubreport_Tos", false);
                    if (xrSubreport_Tos != null)
                    {
                        xrSubreport_Tos.BeforePrint -= xrSubreport_Tos_BeforePrint;
                    }
                    SubBand xrSubBandTOS = (SubBand)_reportPage.FindControl("xrSubBandTOS", false);
                    if (xrSubBandTOS != null)
                    {
                        xrSubBandTOS.BeforePrint -= xrSubBandTOS_BeforePrint;
                    }
                    SubBand xrSubBandTable = (SubBand)_reportPage.FindControl("xrSubBandTable", false);
                    if (xrSubBandTable != null)
                    {
                        xrSubBandTable.BeforePrint -= xrSubBandTable_BeforePrint;
                    }
                }
            }
            catch (Exception ex)
            {
                var wl = new Structure.WriteLog();
                wl.WriteToLog("RptOffertaPage1.cs Dispose", "", ex, 1);
            }
        }

    }

}
