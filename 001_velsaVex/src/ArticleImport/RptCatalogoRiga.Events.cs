/*
 * Attaches BeforePrint handlers to a catalog-row report and to the controls it finds inside it by
 * name. At print time these handlers fill, hide or restyle each row's cells from the current
 * OffertaRiga and from the preferences held by the shared `_reportUtils`. The report-level handler
 * walks every band and sub-band and applies the font, localized labels taken from control tags,
 * column visibility flags and the line and title colors, recursing into panels. Dispose looks the
 * same names up again and detaches the same handlers, so it has to run against the report the
 * constructor received. Every method catches and logs its own exceptions, so a failure in one
 * handler is logged and its event still returns normally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using DevExpress.XtraReports.UI;
using iQuoteReport.Structure;
using iQuoteReport.Report;
using velsaVex.Models;
using System.Web.UI;
namespace ArticleImport
{
    /// <summary>
    /// Classe che definisce la gestione Eventi del report RptCatalogoRiga
    /// </summary>
    internal class CatalogRowEventBinder : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Report whose events are bound, assigned first in the constructor and read again by
        /// Dispose to find the same controls; if the constructor got null, subscribing throws and
        /// is logged, and Dispose then skips everything.
        /// </summary>
        private RptCatalogoRiga _report;

        /// <summary>
        /// Costruttore di base
        /// </summary>
        /// <param name="reportControl">Istanza del report di cui definire gli eventi</param>
        /// <param name="reportUtils">Istanza di ReportUtils</param>
        public CatalogRowEventBinder(RptCatalogoRiga reportControl, Utils reportUtils) : base(reportUtils)
        {
            // One try covers every subscription, so an exception part way through (for example a
            // control with the expected name but another type, which makes the cast throw) leaves
            // the handlers attached before it in place and skips all those after it.
            try
            {
                // Inizializza gli eventi
                _report = reportControl;
                // Report-level pass that sets fonts, labels, visibility and colors on all controls
                // before any row is printed.
                _report.BeforePrint += Rpt_BeforePrint;

                // FindControl yields null for a name the layout does not contain; that handler is
                // then simply not attached, so every control below is optional.
                var _xrSottodettaglioRiga = (SubBand)_report.FindControl("xrSottodettaglioRiga", false);
                if (_xrSottodettaglioRiga != null)
                {
                    _xrSottodettaglioRiga.BeforePrint += Rpt_Rtf1_BeforePrint;
                }
                var _xrTableCellPosizioneZona = (XRTableCell)_report.FindControl("xrTableCellPosizioneZona", false);
                if (_xrTableCellPosizioneZona != null)
                {
                    _xrTableCellPosizioneZona.BeforePrint += Rpt_xrTableCellPosizioneZona_BeforePrint;
                }
                var _xrRigaIdOfferta = (XRLabel)_report.FindControl("xrRigaIdOfferta", false);
                if (_xrRigaIdOfferta != null)
                {
                    _xrRigaIdOfferta.BeforePrint += Rpt_xrRigaIdOfferta_BeforePrint;
                }
                var _xrDataOrarioOfferta = (XRLabel)_report.FindControl("xrDataOrarioOfferta", false);
                if (_xrDataOrarioOfferta != null)
                {
                    _xrDataOrarioOfferta.BeforePrint += Rpt_xrDataOrarioOfferta_BeforePrint;
                }
                var _xrBreve = (XRTableCell)_report.FindControl("xrBreve", false);
                if (_xrBreve != null)
                {
                    _xrBreve.BeforePrint += Rpt_xrBreve_BeforePrint;
                }
                var _xrRtfCell = (XRRichText)_report.FindControl("xrRtfCell", false);
                if (_xrRtfCell != null)
                {
                    _xrRtfCell.BeforePrint += Rpt_xrRtfCell_BeforePrint;
                }
                var xrIdVersione = (XRLabel)_report.FindControl("xrIdVersione", false);
                if (xrIdVersione != null)
                {
                    xrIdVersione.BeforePrint += Rpt_xrIdVersione_BeforePrint;
                }
            }
            catch (Exception e)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                // Errors are logged under the name of the method that caught them, here the
                // constructor.
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", e, 1, true);
            }

        }

        /// <summary>
        /// Propertiy che restituisce il report su cui sono definiti gli eventi
        /// </summary>
        public RptCatalogoRiga Report
        {
            // Read-only access; the report can only be set through the constructor.
            get { return _report; }
        }

        /// <summary>
        /// Evento BeforePrint della sottobanda con l'Rtf riga
        /// </summary>
        /// <param name="sender">oggetto chiamante</param>
        /// <param name="e">param</param>
        private void Rpt_Rtf1_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // The cast is kept only as a type check: a sender that is not a SubBand throws and
                // is logged, and the sub-band then prints.
                _ = (SubBand)sender;
                // Rtf1 from the report preferences decides whether the sub-band exists in the
                // output; the same value is what Rpt_xrRtfCell_BeforePrint loads into the
                // rich-text control.
                if (String.IsNullOrEmpty(_reportUtils.ReportPreferences.Rtf1))
                {
                    // Se assente non stampo la sottobanda
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento trigerrato quando la cella della posizione viene stampata o visualizzata a video
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rpt_xrTableCellPosizioneZona_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell cell = (XRTableCell)sender;
                // GetCurrentRow returns the data object for the row being printed; it must be an
                // OffertaRiga, otherwise the cast throws, the error is logged and the cell keeps
                // its previous text.
                OffertaRiga rp = (OffertaRiga)cell.Report.GetCurrentRow();
                // The combined position/zone text is built by OffertaRiga.GetPosizioneZona, not by
                // a data binding.
                cell.Text = rp.GetPosizioneZona();
            }
            catch (Exception ex)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento trigerrato quando la cella xrRtfCell viene stampata o visualizzata a video
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rpt_xrRtfCell_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRRichText cell = (XRRichText)sender;
                // Only a non-empty Rtf1 replaces the content, so with an empty preference the
                // control keeps whatever RTF it already holds.
                if (!string.IsNullOrEmpty(_reportUtils.ReportPreferences.Rtf1))
                {
                    cell.Rtf = _reportUtils.ReportPreferences.Rtf1;
                }
            }
            catch (Exception ex)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento trigerrato quando la cella di testo R.Offerta viene stampata o visualizzata a video
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rpt_xrRigaIdOfferta_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel)sender;
                OffertaRiga rp = (OffertaRiga)label.Report.GetCurrentRow();
                // Shows the description of the offer that the current row refers to; a null
                // RifIdOfferta throws and is logged, leaving the label unchanged.
                label.Text = rp.RifIdOfferta.Descrizione;
            }
            catch (Exception ex)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento trigerrato quando la cella Id Versione viene stampata o visualizzata a video
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rpt_xrIdVersione_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel)sender;
                OffertaRiga rp = (OffertaRiga)label.Report.GetCurrentRow();
                // The offer code defaults to Codice and is replaced by CrmId only when the catalog
                // preference OfferCodeField is CodeFieldName.CrmId.
                string _testo = rp.RifIdOfferta.Codice;
                if(_reportUtils.ReportPreferences.SettingsCatalogo.OfferCodeField == Utils.CodeFieldName.CrmId)
                {
                    _testo = rp.RifIdOfferta.CrmId;
                }

                // RevSequenza is nullable; without a revision only the code is printed, and
                // concatenating "" turns a null code into an empty label.
                if (rp.RifIdOfferta.RevSequenza == null)
                {
                    label.Text = _testo + "";
                }
                else
                {
                    string _sequenza = "";
                    // Single-digit revisions are zero-padded to two digits: code "X" with
                    // RevSequenza 7 gives "X Rev07", 12 gives "X Rev12", and values of 100 or more
                    // keep all their digits.
                    if (rp.RifIdOfferta.RevSequenza < 10)
                    {
                        _sequenza = "0" + rp.RifIdOfferta.RevSequenza.ToString();
                    }
                    else
                    {
                        _sequenza = rp.RifIdOfferta.RevSequenza.ToString();
                    }
                    label.Text = label.Text = _testo + " Rev" + _sequenza;
                }
            }
            catch (Exception ex)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento trigerrato quando la cella di testo DataOrario viene stampata o visualizzata a video
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rpt_xrDataOrarioOfferta_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel)sender;
                OffertaRiga rp = (OffertaRiga)label.Report.GetCurrentRow();
                
                // Date to print. When OffertaReportChoosenDateTime has no value it falls back to
                // the offer's DataModifica, and a null DataModifica becomes DateTime.MinValue
                // through GetValueOrDefault.
                DateTime _reportDate;

                // La data di stampa ha la precedenza sulla data completa offerta
                if (!_reportUtils.OffertaReportChoosenDateTime.HasValue)
                {
                    // The date comes from the offer of the label's OffertaRiga.
                    _reportDate = rp.RifIdOfferta.DataModifica.GetValueOrDefault();
                }
                else
                {
                    // The chosen date overrides DataModifica for the forced format and for the
                    // culture pattern, but not for the fallback branches further down, which
                    // format DataModifica directly.
                    _reportDate = (DateTime)_reportUtils.OffertaReportChoosenDateTime;
                }
                // Passo2 Stampa report
                if (_reportUtils.ReportPreferences.SettingsCatalogo.HasForceDDMMYYYYDateFormat)
                {
                    // The forced day/month/four-digit-year format ignores the report culture.
                    // Because no provider is passed, the "/" is replaced by the date separator of
                    // the current thread culture.
                    label.Text = String.Format("{0:dd/MM/yyyy}", _reportDate);
                }
                else if (rp.RifIdOfferta.DataModifica != null)
                {
                    // The culture branch runs only when the offer has a DataModifica, even if a
                    // chosen date exists; with no forced format and a null DataModifica the label
                    // text is left untouched.
                    CultureInfo culture = null;
                    try
                    {
                        // The culture is rebuilt from the LCID of `_reportUtils.Culture`. An
                        // unknown LCID or a null Culture throws, and the fixed LCID 1033 (en-US)
                        // is used instead.
                        culture = CultureInfo.GetCultureInfo(_reportUtils.Culture.LCID);
                    }
                    catch
                    {
                        culture = CultureInfo.GetCultureInfo(1033);
                    }

                    if (culture != null)
                    {
                        if (culture.DateTimeFormat != null)
                        {
                            if (culture.DateTimeFormat.ShortDatePattern != null)
                            {
                                // Formats `_reportDate`, which can be the chosen date, with the
                                // short date pattern of the resolved culture.
                                label.Text = _reportDate.ToString(culture.DateTimeFormat.ShortDatePattern);
                            }
                            else
                            {
                                // This fallback prints DataModifica as day/month/year and does not
                                // use the chosen date.
                                label.Text = rp.RifIdOfferta.DataModifica != null ? String.Format("{0:dd/MM/yyyy}", rp.RifIdOfferta.DataModifica) : null;
                            }
                        }
                        else
                        {
                            label.Text = rp.RifIdOfferta.DataModifica != null ? String.Format("{0:dd/MM/yyyy}", rp.RifIdOfferta.DataModifica) : null;
                        }
                    }
                    else
                    {
                        label.Text = rp.RifIdOfferta.DataModifica != null ? String.Format("{0:dd/MM/yyyy}", rp.RifIdOfferta.DataModifica) : null;
                    }
                }

            }
            catch (Exception ex)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento trigerrato quando la cella xrTableCellBreve viene stampata o visualizzata a video
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rpt_xrBreve_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell cell = (XRTableCell)sender;
                // UseUpperCaseDesc upper-cases whatever text the cell holds when the event fires;
                // the null-conditional call keeps a null text null, and ToUpper follows the
                // current culture.
                if (_reportUtils.ReportPreferences.SettingsCatalogo.UseUpperCaseDesc)
                {
                    cell.Text = cell.Text?.ToUpper();
                }
            }
            catch (Exception ex)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", ex, 1, true);
            }
        }

        /// <summary>
        /// Evento trigerrato prima della stampa o visualizzazione a video del report
        /// </summary>
        /// <param name="sender">Oggetto chiamante</param>
        /// <param name="e">Parametri</param>
        private void Rpt_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {

            try
            {
                // Imposto il colore delle linee, dei titoli e dello sfondo
                Color _colorLine = System.Drawing.ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsCatalogo.ColoreLineaHex);
                // FromHtml parses the hex color strings from the catalog settings; an unparsable
                // string throws, is logged, and cancels the whole styling pass for this print.
                Color _colorTitle = System.Drawing.ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsCatalogo.ColoreSfondoTitoliHex);

                // The sender must be the RptCatalogoRiga itself. For each band, the controls of
                // its sub-bands are styled first, then the controls placed directly on the band.
                foreach (Band _band in ((RptCatalogoRiga)sender).Bands)
                {
                    foreach (XRControl _subband in _band.SubBands)
                    {
                        foreach (XRControl _control in _subband.Controls)
                        {
                            SetForeColorAndBackColorOnControl(_control, _colorLine, _colorTitle);
                        }
                    }
                    // Enumerating a Band yields its direct child controls; anything nested deeper
                    // is reached only through the panel recursion in
                    // SetForeColorAndBackColorOnControl.
                    foreach (XRControl _control in _band)
                    {
                        SetForeColorAndBackColorOnControl(_control, _colorLine, _colorTitle);
                    }
                }

            }
            catch (Exception ex)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", ex, 1, true);
            }
        }

        /// <summary>
        /// Imposta etichette, foret backforecolor dei controlli
        /// </summary>
        /// <param name="xControl">Controllo da considerare</param>
        /// <param name="_colorLine">Colore della linea</param>
        /// <param name="_colorTitle">Colore del titolo</param>
        private void SetForeColorAndBackColorOnControl(XRControl xControl, Color _colorLine, Color _colorTitle)
        {
            // Every control reached here needs a non-null Tag, because Tag.ToString() is called
            // unconditionally. A null Tag throws, and that control skips its remaining labeling,
            // coloring and panel recursion; the error is logged.
            try
            {
                // Imposto il font
                _reportUtils.SetFont(xControl, _reportUtils.ReportPreferences.SettingsCatalogo.Font);

                // Controllo la tabella
                if (xControl.GetType() == typeof(XRTable))
                {
                    // The type check is exact, so only a plain XRTable enters this loop. A
                    // subclass goes to the else branch and is labeled as a single control.
                    foreach (XRTableRow row in (XRTable)xControl)
                    {
                        foreach (XRTableCell cell in row)
                        {
                            // A non-empty Tag is treated as a label key, and GetEtichetta replaces
                            // the cell text with the label for `_reportUtils.Culture`.
                            if (!String.IsNullOrEmpty(cell.Tag.ToString()))
                            {
                                cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
                            }
                            // Cell visibility follows the catalog flags by exact cell name, each
                            // flag covering the two names listed with it; cells with other names
                            // keep their designer visibility.
                            if (cell.Name == "xrZona1" || cell.Name == "xrTableCellPosizioneZona")
                            {
                                cell.Visible = _reportUtils.ReportPreferences.SettingsCatalogo.HasZona;
                            }
                            if (cell.Name == "xrPosizione1" || cell.Name == "xrPosizione2")
                            {
                                cell.Visible = _reportUtils.ReportPreferences.SettingsCatalogo.HasPosizione;
                            }
                            if (cell.Name == "xrCodice1" || cell.Name == "xrCodice2")
                            {
                                cell.Visible = _reportUtils.ReportPreferences.SettingsCatalogo.HasCodice;
                            }
                            if (cell.Name == "xrModello1" || cell.Name == "xrModello2")
                            {
                                cell.Visible = _reportUtils.ReportPreferences.SettingsCatalogo.HasModello;
                            }
                            if (cell.Name == "xrBreve1" || cell.Name == "xrBreve")
                            {
                                cell.Visible = _reportUtils.ReportPreferences.SettingsCatalogo.HasDescrizBreve;
                            }

                            // Controls placed inside a cell are relabeled from their Tag, but only
                            // one level deep, and they get neither the font nor the colors.
                            foreach (XRControl xChild in cell)
                            {
                                if (!String.IsNullOrEmpty(xChild.Tag.ToString()))
                                {
                                    xChild.Text = _reportUtils.GetEtichetta(xChild.Tag.ToString(), _reportUtils.Culture);
                                }
                            }

                        }

                    }
                }
                else if (!String.IsNullOrEmpty(xControl.Tag.ToString()))
                {
                    // Controls other than tables take a localized label only when their Tag is
                    // non-empty; otherwise their text is left as designed.
                    xControl.Text = _reportUtils.GetEtichetta(xControl.Tag.ToString(), _reportUtils.Culture);
                }

                // Sottrao colore ai controlli
                SetColors(xControl, _colorLine, _colorTitle);

                // Controllo se il controllo è un panel
                if (xControl.GetType() == typeof(XRPanel))
                {
                    // Panels are processed themselves first and then recursed into, so controls
                    // inside nested panels at any depth get the font, labels and colors; the exact
                    // type check excludes subclasses of XRPanel.
                    XRControl _panel = (XRPanel)xControl;
                    foreach (XRControl subxControl in _panel.Controls)
                    {
                        SetForeColorAndBackColorOnControl(subxControl, _colorLine, _colorTitle);
                    }
                }
            }
            catch (Exception e)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", e, 1, true);
            }
        }


        /// <summary>
        /// Imposta i colori da associare ai controlli del report
        /// </summary>
        /// <param name="xControl">Controllo a cui impostare il colore</param>
        /// <param name="_colorLine">Colore delle linee</param>
        /// <param name="_colorTitle">Colore dei titoli</param>
        private void SetColors(XRControl xControl, Color _colorLine, Color _colorTitle)
        {
            try
            {
                // Colors are chosen by exact control name, and names not listed are left
                // untouched. Tables reach this switch as a whole, so their cells are never matched
                // individually.
                switch (xControl.Name)
                {
                    // Colore testo titoli
                    case "xrLabelDescrizioneElenco1":
                    case "xrLabelQuantita1":
                    case "xrLabelDescrizioneElenco2":
                    case "xrLabelQuantita2":
                    case "xrLabelCodice1":
                        // These header labels use the line color as their text color, not the
                        // title color.
                        xControl.ForeColor = _colorLine;
                        break;
                    // Colore linea
                    case "xrLinePageInferiore":
                        // Only the border color of this line control changes, and it uses the line
                        // color.
                        xControl.BorderColor = _colorLine;
                        break;                    
                    // Colore sfondo
                    case "xrRigaIdOfferta":
                    case "xrSinistraCliente":
                        // These controls take the title color as background only.
                        xControl.BackColor = _colorTitle;
                        break;
                    // This label gets both the line color on its border and the title color as
                    // background.
                    case "xrLabelDescrizioneElencoCliente":
                        xControl.BorderColor = _colorLine;
                        xControl.BackColor = _colorTitle;
                        break;
                }
            }
            catch (Exception ex)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", ex, 1, true);
            }
        }


        /// <summary>
        /// Metodo che esegue la dispose per l'IDisposable
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Dispose only detaches handlers; it neither disposes the report nor clears
                // `_report`, so calling it twice just repeats the lookups.
                if (_report != null)
                {
                    // Removing a handler that was never attached has no effect, so the lookups
                    // below mirror the constructor without tracking which subscriptions succeeded.
                    _report.BeforePrint -= Rpt_BeforePrint;

                    // Controls are found again by name, so a control renamed or removed from the
                    // report after construction keeps its handler attached.
                    var _xrSottodettaglioRiga = (SubBand)_report.FindControl("xrSottodettaglioRiga", false);
                    if (_xrSottodettaglioRiga != null)
                    {
                        _xrSottodettaglioRiga.BeforePrint -= Rpt_Rtf1_BeforePrint;
                    }
                    var _xrTableCellPosizioneZona = (XRTableCell)_report.FindControl("xrTableCellPosizioneZona", false);
                    if (_xrTableCellPosizioneZona != null)
                    {
                        _xrTableCellPosizioneZona.BeforePrint -= Rpt_xrTableCellPosizioneZona_BeforePrint;
                    }
                    var _xrRigaIdOfferta = (XRLabel)_report.FindControl("xrRigaIdOfferta", false);
                    if (_xrRigaIdOfferta != null)
                    {
                        _xrRigaIdOfferta.BeforePrint -= Rpt_xrRigaIdOfferta_BeforePrint;
                    }
                    var _xrDataOrarioOfferta = (XRLabel)_report.FindControl("xrDataOrarioOfferta", false);
                    if (_xrDataOrarioOfferta != null)
                    {
                        _xrDataOrarioOfferta.BeforePrint -= Rpt_xrDataOrarioOfferta_BeforePrint;
                    }
                    var _xrBreve = (XRTableCell)_report.FindControl("xrBreve", false);
                    if (_xrBreve != null)
                    {
                        _xrBreve.BeforePrint -= Rpt_xrBreve_BeforePrint;
                    }
                    var _xrRtfCell = (XRRichText)_report.FindControl("xrRtfCell", false);
                    if (_xrRtfCell != null)
                    {
                        _xrRtfCell.BeforePrint -= Rpt_xrRtfCell_BeforePrint;
                    }
                    var xrIdVersione = (XRLabel)_report.FindControl("xrIdVersione", false);
                    if (xrIdVersione != null)
                    {
                        xrIdVersione.BeforePrint -= Rpt_xrIdVersione_BeforePrint;
                    }
                }


            }
            catch (Exception e)
            {
                iQuoteReport.Structure.WriteLog w = new iQuoteReport.Structure.WriteLog();
                w.WriteToLog(MethodBase.GetCurrentMethod().Name, "", e, 1, true);
            }

        }
    }
}
