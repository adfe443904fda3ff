/*
 * Sets up an offer report's footer each time it prints. Each handler reads the offer from the
 * report's current row, fills labels with totals, discounts and VAT, and shows, hides or cancels
 * rows, bands and subreports according to the offer settings in the report preferences. The
 * constructor finds controls by names from the string table and attaches one handler per control.
 * Dispose detaches the same handlers and disposes the report. The report-level handler restyles
 * controls with the preference font and colours and resets tagged texts, while CollectAreas
 * gathers area rows for the zone-totals subreport. Every handler catches and logs its own
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.XtraReports.UI;
using System.ComponentModel;
using DevExpress.Utils;
using iQuoteReport.Report;
using iQuoteReport.Structure;
using System.Linq;
using velsaVex.Models;
namespace ArticleImport
{
    /// <summary>
    /// Binds to one footer report for its lifetime. The report reference is the only state this
    /// class keeps itself; preferences, culture, font handling and label lookup come through
    /// _reportUtils from the base class. Implementing IDisposable lets the owner detach every
    /// handler the constructor attached and release the report.
    /// </summary>
    internal class FooterEventBinder : iQuoteReport.Report.RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Set by the constructor and read by Footer and Dispose. Dispose sets it to null, which
        /// makes a second Dispose call skip its whole body.
        /// </summary>
        private RptOffertaFooter _report;
        /// <summary>
        /// Each control is found by a name taken from the string table. A null result means the
        /// layout has no such control, and its handler is simply not attached. The direct casts
        /// throw if a control of that name has a different type. Any exception ends the sequence of
        /// subscriptions at that point: the catch only logs, so later controls stay unbound while
        /// earlier ones keep their handlers.
        /// </summary>
        public FooterEventBinder(iQuoteReport.Report.RptOffertaFooter report, iQuoteReport.Structure.Utils reportUtils) : base(reportUtils)
        {
            _report = report;
            try
            {
                // Attached before any control lookup, so the report-wide restyling in
                // OnFooterBeforePrint is bound even if a later lookup or cast fails.
                report.BeforePrint += new BeforePrintEventHandler(OnFooterBeforePrint);
                // The same find, null check and subscribe pattern repeats for every control below.
                // Dispose repeats the same names, so each handler attached here is detached there.
                DevExpress.XtraReports.UI.XRLabel salesAmountLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1195242), false);
                if (salesAmountLabel != null)
                {
                    salesAmountLabel.BeforePrint += new BeforePrintEventHandler(OnSalesAmountBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel discountRateLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1193988), false);
                if (discountRateLabel != null)
                {
                    discountRateLabel.BeforePrint += new BeforePrintEventHandler(OnDiscountRateBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel discountedTotalLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1195018), false);
                if (discountedTotalLabel != null)
                {
                    discountedTotalLabel.BeforePrint += new BeforePrintEventHandler(OnDiscountedTotalBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel firstDiscountAmountLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1194106), false);
                if (firstDiscountAmountLabel != null)
                {
                    firstDiscountAmountLabel.BeforePrint += new BeforePrintEventHandler(OnFirstDiscountAmountBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel secondDiscountRateLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1194199), false);
                if (secondDiscountRateLabel != null)
                {
                    secondDiscountRateLabel.BeforePrint += new BeforePrintEventHandler(OnSecondDiscountRateBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel secondDiscountAmountLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1194298), false);
                if (secondDiscountAmountLabel != null)
                {
                    secondDiscountAmountLabel.BeforePrint += new BeforePrintEventHandler(OnSecondDiscountAmountBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel thirdDiscountRateLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1194393), false);
                if (thirdDiscountRateLabel != null)
                {
                    thirdDiscountRateLabel.BeforePrint += new BeforePrintEventHandler(OnThirdDiscountRateBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel thirdDiscountAmountLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1194492), false);
                if (thirdDiscountAmountLabel != null)
                {
                    thirdDiscountAmountLabel.BeforePrint += new BeforePrintEventHandler(OnThirdDiscountAmountBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel totalWithoutVatLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1195506), false);
                if (totalWithoutVatLabel != null)
                {
                    totalWithoutVatLabel.BeforePrint += new BeforePrintEventHandler(OnTotalWithoutVatBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel vatRateLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1195690), false);
                if (vatRateLabel != null)
                {
                    vatRateLabel.BeforePrint += new BeforePrintEventHandler(OnVatRateBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel vatAmountLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1195786), false);
                if (vatAmountLabel != null)
                {
                    vatAmountLabel.BeforePrint += new BeforePrintEventHandler(OnVatAmountBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel totalWithVatLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1196077), false);
                if (totalWithVatLabel != null)
                {
                    totalWithVatLabel.BeforePrint += new BeforePrintEventHandler(OnTotalWithVatBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel cashDiscountLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1194749), false);
                if (cashDiscountLabel != null)
                {
                    cashDiscountLabel.BeforePrint += new BeforePrintEventHandler(OnCashDiscountBeforePrint);
                }
                // The closing text is a rich-text control rather than a label, so it is cast to
                // XRRichText. Casting it to XRLabel would throw and stop the remaining
                // subscriptions.
                DevExpress.XtraReports.UI.XRRichText closingText = (DevExpress.XtraReports.UI.XRRichText)report.FindControl(StringTable.GetParameterName(1196157), false);
                if (closingText != null)
                {
                    closingText.BeforePrint += new BeforePrintEventHandler(OnClosingTextBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel plainLabel1 = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1192343), false);
                if (plainLabel1 != null)
                {
                    plainLabel1.BeforePrint += new BeforePrintEventHandler(OnPlainLabel1BeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel plainLabel2 = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1195281), false);
                if (plainLabel2 != null)
                {
                    plainLabel2.BeforePrint += new BeforePrintEventHandler(OnPlainLabel2BeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel additionalCostsLabel = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1195529), false);
                if (additionalCostsLabel != null)
                {
                    additionalCostsLabel.BeforePrint += new BeforePrintEventHandler(OnAdditionalCostsLabelBeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel plainLabel3 = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1194607), false);
                if (plainLabel3 != null)
                {
                    plainLabel3.BeforePrint += new BeforePrintEventHandler(OnPlainLabel3BeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel plainLabel4 = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1194860), false);
                if (plainLabel4 != null)
                {
                    plainLabel4.BeforePrint += new BeforePrintEventHandler(OnPlainLabel4BeforePrint);
                }
                DevExpress.XtraReports.UI.XRLabel plainLabel5 = (DevExpress.XtraReports.UI.XRLabel)report.FindControl(StringTable.GetParameterName(1195911), false);
                if (plainLabel5 != null)
                {
                    plainLabel5.BeforePrint += new BeforePrintEventHandler(OnPlainLabel5BeforePrint);
                }
                // The next four controls are tables, whose handlers mostly switch individual rows
                // on and off rather than setting a single text.
                DevExpress.XtraReports.UI.XRTable vatTable = (DevExpress.XtraReports.UI.XRTable)report.FindControl(StringTable.GetParameterName(1195619), false);
                if (vatTable != null)
                {
                    vatTable.BeforePrint += new BeforePrintEventHandler(OnVatTableBeforePrint);
                }
                DevExpress.XtraReports.UI.XRTable discountsTable = (DevExpress.XtraReports.UI.XRTable)report.FindControl(StringTable.GetParameterName(1193921), false);
                if (discountsTable != null)
                {
                    discountsTable.BeforePrint += new BeforePrintEventHandler(OnDiscountsTableBeforePrint);
                }
                DevExpress.XtraReports.UI.XRTable technicalTotalsTable = (DevExpress.XtraReports.UI.XRTable)report.FindControl(StringTable.GetParameterName(1192200), false);
                if (technicalTotalsTable != null)
                {
                    technicalTotalsTable.BeforePrint += new BeforePrintEventHandler(OnTechnicalTotalsTableBeforePrint);
                }
                DevExpress.XtraReports.UI.XRTable footerTable = (DevExpress.XtraReports.UI.XRTable)report.FindControl(StringTable.GetParameterName(1186525), false);
                if (footerTable != null)
                {
                    footerTable.BeforePrint += new BeforePrintEventHandler(OnFooterTableBeforePrint);
                }
                // Sub-bands are attached here too. Most of their handlers set Cancel on the
                // CancelEventArgs, which skips printing the whole band.
                DevExpress.XtraReports.UI.SubBand vatTotalBand = (DevExpress.XtraReports.UI.SubBand)report.FindControl(StringTable.GetParameterName(1195598), false);
                if (vatTotalBand != null)
                {
                    vatTotalBand.BeforePrint += new BeforePrintEventHandler(OnVatTotalBandBeforePrint);
                }
                DevExpress.XtraReports.UI.SubBand closingTextBand = (DevExpress.XtraReports.UI.SubBand)report.FindControl(StringTable.GetParameterName(1196120), false);
                if (closingTextBand != null)
                {
                    closingTextBand.BeforePrint += new BeforePrintEventHandler(OnClosingTextBandBeforePrint);
                }
                DevExpress.XtraReports.UI.SubBand technicalTotalBand = (DevExpress.XtraReports.UI.SubBand)report.FindControl(StringTable.GetParameterName(1192153), false);
                if (technicalTotalBand != null)
                {
                    technicalTotalBand.BeforePrint += new BeforePrintEventHandler(OnTechnicalTotalBandBeforePrint);
                }
                DevExpress.XtraReports.UI.SubBand zoneTotalsBand = (DevExpress.XtraReports.UI.SubBand)report.FindControl(StringTable.GetParameterName(1193318), false);
                if (zoneTotalsBand != null)
                {
                    zoneTotalsBand.BeforePrint += new BeforePrintEventHandler(OnZoneTotalsBandBeforePrint);
                }
                DevExpress.XtraReports.UI.SubBand totalsBand = (DevExpress.XtraReports.UI.SubBand)report.FindControl(StringTable.GetParameterName(1193639), false);
                if (totalsBand != null)
                {
                    totalsBand.BeforePrint += new BeforePrintEventHandler(OnTotalsBandBeforePrint);
                }
                // Both subreports get their ReportSource assigned at print time, so the inner
                // reports are built anew on each footer print from the current offer.
                DevExpress.XtraReports.UI.XRSubreport zoneTotalsSubreport = (DevExpress.XtraReports.UI.XRSubreport)report.FindControl(StringTable.GetParameterName(1196263), false);
                if (zoneTotalsSubreport != null)
                {
                    zoneTotalsSubreport.BeforePrint += new BeforePrintEventHandler(OnZoneTotalsSubreportBeforePrint);
                }
                DevExpress.XtraReports.UI.XRSubreport additionalCostsSubreport = (DevExpress.XtraReports.UI.XRSubreport)report.FindControl(StringTable.GetParameterName(1196302), false);
                if (additionalCostsSubreport != null)
                {
                    additionalCostsSubreport.BeforePrint += new BeforePrintEventHandler(OnAdditionalCostsSubreportBeforePrint);
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged. The constructor then returns normally, with
                // whatever handlers were attached before the failure.
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1197383), "", ex, 1, true);
            }

        }
       
        /// <summary>
        /// Returns the bound report, or null once Dispose has cleared the field.
        /// </summary>
        public RptOffertaFooter Footer
        {
            get
            {
                return _report;
            }
        }
        /// <summary>
        /// Cancels the closing-text sub-band unless closing text is enabled in the offer settings
        /// and the stored text is non-empty. OnClosingTextBeforePrint tests the same pair of
        /// conditions, so the RTF is only loaded when the band actually prints. If reading the
        /// preferences throws, Cancel keeps its incoming value.
        /// </summary>
        private void OnClosingTextBandBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
              e.Cancel = !((_reportUtils.ReportPreferences.SettingsOfferta.HasTestoChiusura) && (!string.IsNullOrEmpty(_reportUtils.ReportPreferences.TestoChiusura)));
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196360), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Loads the stored closing text into the control as RTF. It then passes the control,
        /// together with the offer from the current row, to ReplaceRtfTags from the base class. Rtf
        /// is set before that call, so the call receives the newly loaded content. When the
        /// condition fails, the control keeps whatever content it already had.
        /// </summary>
        private void OnClosingTextBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRRichText richText = (DevExpress.XtraReports.UI.XRRichText)sender;
                if ((_reportUtils.ReportPreferences.SettingsOfferta.HasTestoChiusura) && (!string.IsNullOrEmpty(_reportUtils.ReportPreferences.TestoChiusura)))
                {
                    richText.Rtf = _reportUtils.ReportPreferences.TestoChiusura;
                    ReplaceRtfTags(richText, ((iQuoteReport.Structure.RptOffertaDataSource)richText.Report.GetCurrentRow()).Offerta);
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196371), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Only applies the offer font from the preferences. The label's text comes from the layout
        /// or from the Tag handling in OnFooterBeforePrint.
        /// </summary>
        private void OnPlainLabel5BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
               _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);

            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196382), "", ex, 1, true);
            }

        }
        private void OnPlainLabel4BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);

            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196393), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Replaces the label text with a localised caption only when the offer has at least one
        /// additional cost; with no costs the layout text stays. Unlike the other handlers, it
        /// builds the culture from the offer's language LCID, falling back to 1033 when that LCID
        /// is null, instead of using _reportUtils.Culture. A null language reference throws before
        /// SetFont runs; the catch logs it and the font is left unchanged.
        /// </summary>
        private void OnAdditionalCostsLabelBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                 DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                  iQuoteReport.Structure.RptOffertaDataSource dataSource = ( iQuoteReport.Structure.RptOffertaDataSource)label.Report.GetCurrentRow();
                if (dataSource.Offerta.CostiAggiuntivi.Count > 0)
                {
                    (sender as DevExpress.XtraReports.UI.XRLabel).Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1196404), System.Globalization.CultureInfo.GetCultureInfo(dataSource.Offerta.RifLanguage.Lcid.GetValueOrDefault(1033)));
                }
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);

            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196483), "", ex, 1, true);
            }

        }
        private void OnPlainLabel2BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);

            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196494), "", ex, 1, true);
            }

        }
        private void OnPlainLabel1BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
               _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);

            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196505), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Builds the zone-totals subreport for the current offer. Null or empty top-level rows
        /// clear ReportSource, so nothing is printed. Otherwise CollectAreas fills a list of area
        /// rows. Only when it reports success is a new RptOffertaTotaliZone created, given that
        /// list as its data source and assigned. If CollectAreas returns false, ReportSource keeps
        /// its previous value.
        /// </summary>
        private void OnZoneTotalsSubreportBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRSubreport subreport = (DevExpress.XtraReports.UI.XRSubreport)sender;
 iQuoteReport.Structure.RptOffertaDataSource dataSource = ( iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)subreport).Report.GetCurrentRow();

                if (dataSource.Offerta.Childrens != null)
                {
                    if (dataSource.Offerta.Childrens.Count > 0)
                    {
                        List<OffertaRiga> areas = new List<OffertaRiga>();
                        // The preference is inverted here. When sub-areas are not included, only
                        // the top level is scanned (topLevelOnly is true); otherwise CollectAreas
                        // also descends into every row's children. Passing true for addZoneRow
                        // lets the top level append the synthetic row that groups non-area rows.
                        // Example: top-level rows [area A, item X, area B] with topLevelOnly true
                        // give [A, B, zone row holding X].
                        if (CollectAreas(dataSource.Offerta.Childrens, (!_reportUtils.ReportPreferences.SettingsOfferta.IncludeSubArea), areas, true))
                        {
                                iQuoteReport.Report.RptOffertaTotaliZone zoneTotalsReport = new iQuoteReport.Report.RptOffertaTotaliZone();
                            zoneTotalsReport.DataSource = areas;
                            // The layout override is applied to the new report before the handler
                            // object is constructed on it. The additional-costs subreport below
                            // uses the same order.
                            _reportUtils.OverrideReportLayout(StringTable.GetParameterName(1196516), zoneTotalsReport);
                            new OfferTotalsZoneHandlers(zoneTotalsReport, _reportUtils);
                            subreport.ReportSource = zoneTotalsReport;
                        }
                    }
                    else
                    {
                        subreport.ReportSource = null;
                    }
                }
                else
                {
                    subreport.ReportSource = null;
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196567), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Shows the additional-costs subreport only when the rights-aware costs preference is set
        /// and the offer has at least one cost; in every other case ReportSource is cleared, so the
        /// subreport prints nothing. With the preference set, a null cost list throws at Count; the
        /// catch logs it and ReportSource keeps its previous value.
        /// </summary>
        private void OnAdditionalCostsSubreportBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                 DevExpress.XtraReports.UI.XRSubreport subreport = (DevExpress.XtraReports.UI.XRSubreport)sender;
 iQuoteReport.Structure.RptOffertaDataSource dataSource = ( iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)subreport).Report.GetCurrentRow();
                List<CostoAggiuntivo> additionalCosts = new List<CostoAggiuntivo>();
                additionalCosts = dataSource.Offerta.CostiAggiuntivi;
                if (_reportUtils.ReportPreferences.SettingsOfferta.HasCostiAggiuntiviWithRights)
                {
                    if (dataSource.Offerta.CostiAggiuntivi.Count > 0)
                    {
                          iQuoteReport.Report.RptOffertaCostiAggiuntivi costsReport = new iQuoteReport.Report.RptOffertaCostiAggiuntivi();
                        // The offer's own cost list is the data source, so the subreport prints
                        // the same cost entries that the additional-costs label counts.
                        costsReport.DataSource = additionalCosts;
                        _reportUtils.OverrideReportLayout(StringTable.GetParameterName(1196578), costsReport);
                        new OfferReportBinder(costsReport, _reportUtils);
                        subreport.ReportSource = costsReport;
                    }
                    else
                    {
                        subreport.ReportSource = null;
                    }
                }
                else
                {
                    subreport.ReportSource = null;
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196639), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Fills the footer's technical data table. Seven totals are summed over the offer's
        /// top-level rows, each row contributing its total including its children.
        /// HasTotaleTecnicoEsistenti chooses the WithChildrensAll methods over the plain
        /// WithChildrens ones. Rows 1 to 5 hold volume, kw, gas, steam and refrigerant, and row 0
        /// holds weight and packing weight together. A row is hidden when its value is zero or its
        /// preference is off.
        /// </summary>
        private void OnFooterTableBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTable table = (DevExpress.XtraReports.UI.XRTable)sender;
                  iQuoteReport.Structure.RptOffertaDataSource dataSource = ( iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)table).Report.GetCurrentRow();
                 bool includeExisting = _reportUtils.ReportPreferences.SettingsOfferta.HasTotaleTecnicoEsistenti;
                 bool showWeightsVolumes = _reportUtils.ReportPreferences.SettingsOfferta.HasDatiTecniciPesiVolumi;
                 bool showKw = _reportUtils.ReportPreferences.SettingsOfferta.HasDatiTecniciKw;
                // The sums are nullable doubles. If any row returns null, lifted addition makes
                // that total null from then on, and the GetValueOrDefault checks below treat it as
                // zero and hide its row.
                double? weight =  0;
                double? packingWeight =  0;
                double? volume =  0;
                double? kw =  0;
                double? gas =  0;
                double? steam =  0;
                double? refrigerant =  0;
                // Each total makes its own pass over the same rows, so Childrens is read seven
                // times. A null Childrens throws here, and the catch logs it, so the table prints
                // without this handler's changes.
                if (includeExisting)
                {
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        weight += row.GetTotalePesoWithChildrensAll();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        packingWeight += row.GetTotalePesoImballoWithChildrensAll();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        volume += row.GetTotaleVolumeWithChildrensAll();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        kw += row.GetTotaleKwElettricoWithChildrensAll();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        gas += row.GetTotaleGasWithChildrensAll();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        steam += row.GetTotaleVaporeWithChildrensAll();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        refrigerant += row.GetTotaleRefrigeranteWithChildrensAll();
                    }
                }
                else
                {
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        weight += row.GetTotalePesoWithChildrens();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        packingWeight += row.GetTotalePesoImballoWithChildrens();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        volume += row.GetTotaleVolumeWithChildrens();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        kw += row.GetTotaleKwElettricoWithChildrens();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        gas += row.GetTotaleGasWithChildrens();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        steam += row.GetTotaleVaporeWithChildrens();
                    }
                    foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                    {
                        refrigerant += row.GetTotaleRefrigeranteWithChildrens();
                    }
                }
                if (table != null)
                {
                    // All five value rows are made visible first because visibility stays set on
                    // the control between prints. Without this reset, a row hidden for one offer
                    // would stay hidden for the next, even when its value is non-zero.
                    table.Rows[1].Visible = true;
                    table.Rows[2].Visible = true;
                    table.Rows[3].Visible = true;
                    table.Rows[4].Visible = true;
                    table.Rows[5].Visible = true;
                    // Volume follows the weights-and-volumes preference, while gas, steam and
                    // refrigerant share the kW preference with the electric power row. Example:
                    // showKw true with kw 12.5 and gas 0 shows row 2 with the formatted 12.5 and
                    // hides row 3.
                    if (showWeightsVolumes && volume.GetValueOrDefault() != 0)
                    {
                        table.Rows[1].Cells[1].Text = _reportUtils.FormatDec(volume, false);
                    }
                    else
                    {
                        table.Rows[1].Visible = false;
                    }
                    if (showKw && kw.GetValueOrDefault() != 0)
                    {
                        table.Rows[2].Cells[1].Text = _reportUtils.FormatDec(kw, false);
                    }
                    else
                    {
                        table.Rows[2].Visible = false;
                    }
                    if (showKw && gas.GetValueOrDefault() != 0)
                    {
                        table.Rows[3].Cells[1].Text = _reportUtils.FormatDec(gas, false);
                    }
                    else
                    {
                        table.Rows[3].Visible = false;
                    }
                    if (showKw && steam.GetValueOrDefault() != 0)
                    {
                        table.Rows[4].Cells[1].Text = _reportUtils.FormatDec(steam, false);
                    }
                    else
                    {
                        table.Rows[4].Visible = false;
                    }
                    if (showKw && refrigerant.GetValueOrDefault() != 0)
                    {
                        table.Rows[5].Cells[1].Text = _reportUtils.FormatDec(refrigerant, false);
                    }
                    else
                    {
                        table.Rows[5].Visible = false;
                    }
                    // Units are looked up by keys from the string table in the offer's unit
                    // configuration. A null result means no unit suffix is added to that caption.
                    velsaVex.Models.UnitaMisura weightUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3632), dataSource.Offerta.ConfigurazioneUnitaMisuraItems);
                    velsaVex.Models.UnitaMisura packingWeightUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3643), dataSource.Offerta.ConfigurazioneUnitaMisuraItems);
                    velsaVex.Models.UnitaMisura volumeUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(4261), dataSource.Offerta.ConfigurazioneUnitaMisuraItems);
                    velsaVex.Models.UnitaMisura powerUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3668), dataSource.Offerta.ConfigurazioneUnitaMisuraItems);
                    velsaVex.Models.UnitaMisura gasUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3703), dataSource.Offerta.ConfigurazioneUnitaMisuraItems);
                    velsaVex.Models.UnitaMisura steamUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3547), dataSource.Offerta.ConfigurazioneUnitaMisuraItems);
                    velsaVex.Models.UnitaMisura refrigerantUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3726), dataSource.Offerta.ConfigurazioneUnitaMisuraItems);
                    // Captions are reset from localised labels on every print before any unit
                    // suffix is appended below. This means each print carries one suffix rather
                    // than adding another to the previous text.
                    table.Rows[1].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1192701), _reportUtils.Culture);
                    table.Rows[2].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1192823), _reportUtils.Culture);
                    table.Rows[3].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1192975), _reportUtils.Culture);
                    table.Rows[4].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1193073), _reportUtils.Culture);
                    table.Rows[5].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1193195), _reportUtils.Culture);

                    // Each unit's Sigla is inserted through one shared format string from the
                    // string table and appended to the caption in the first cell of its row.
                    if (volumeUnit != null)
                    {
                        DevExpress.XtraReports.UI.XRTableCell volumeCell = table.Rows[1].Cells[0];
                        volumeCell.Text = volumeCell.Text + string.Format(StringTable.GetParameterName(1140366), volumeUnit.Sigla);
                    }
                    if (powerUnit != null)
                    {
                        DevExpress.XtraReports.UI.XRTableCell powerCell = table.Rows[2].Cells[0];
                        powerCell.Text = powerCell.Text + string.Format(StringTable.GetParameterName(1140366), powerUnit.Sigla);
                    }
                    if (gasUnit != null)
                    {
                        DevExpress.XtraReports.UI.XRTableCell gasCell = table.Rows[3].Cells[0];
                        gasCell.Text = gasCell.Text + string.Format(StringTable.GetParameterName(1140366), gasUnit.Sigla);
                    }
                    if (steamUnit != null)
                    {
                        DevExpress.XtraReports.UI.XRTableCell steamCell = table.Rows[4].Cells[0];
                        steamCell.Text = steamCell.Text + string.Format(StringTable.GetParameterName(1140366), steamUnit.Sigla);
                    }
                    if (refrigerantUnit != null)
                    {
                        DevExpress.XtraReports.UI.XRTableCell refrigerantCell = table.Rows[5].Cells[0];
                        refrigerantCell.Text = refrigerantCell.Text + string.Format(StringTable.GetParameterName(1140366), refrigerantUnit.Sigla);
                    }
                    // Row 0 joins weight and packing weight into one caption cell and one value
                    // cell. It is shown only when the weights-and-volumes preference is on and at
                    // least one of the two values is non-zero. Unlike rows 1 to 5, its values go
                    // through FormatDec with true as the second argument. Its unit is wrapped
                    // between two string-table fragments instead of the shared format string.
                    if (showWeightsVolumes && (weight.GetValueOrDefault() != 0 || packingWeight.GetValueOrDefault() != 0))
                    {
                        string labels = "";
                        string values = "";
                        if (weight.GetValueOrDefault() != 0)
                        {
                            labels = labels + _reportUtils.GetEtichetta(StringTable.GetParameterName(1196650), _reportUtils.Culture) + (weightUnit != null ? StringTable.GetParameterName(941332) + weightUnit.Sigla + StringTable.GetParameterName(938048) : "");
                            values = values + _reportUtils.FormatDec(weight, true);
                        }
                        if (packingWeight.GetValueOrDefault() != 0)
                        {
                            string packingLabel = _reportUtils.GetEtichetta(StringTable.GetParameterName(1192563), _reportUtils.Culture) + (packingWeightUnit != null ? StringTable.GetParameterName(941332) + packingWeightUnit.Sigla + StringTable.GetParameterName(938048) : "");
                            // When weight was zero, nothing has been written yet, so the packing
                            // caption and value start the strings without a separator. Otherwise
                            // both are appended after the same separator, keeping caption and
                            // value parts in the same order. Example: weight 0 and packing 3 give
                            // only the packing caption and value; weight 10 and packing 3 give
                            // both, weight first.
                            if (string.IsNullOrEmpty(labels))
                            {
                                labels = packingLabel;
                                values = _reportUtils.FormatDec(packingWeight, true);
                            }
                            else
                            {
                                labels = labels + StringTable.GetParameterName(921167) + packingLabel;
                                values = values + StringTable.GetParameterName(921167) + _reportUtils.FormatDec(packingWeight, true);
                            }
                        }
                        table.Rows[0].Cells[0].Text = labels;
                        table.Rows[0].Cells[1].Text = values;
                        table.Rows[0].Visible = true;
                    }
                    else
                    {
                        table.Rows[0].Visible = false;
                    }
                }
                // Applies the offer font to every cell of every row, hidden rows included.
                foreach (DevExpress.XtraReports.UI.XRTableRow tableRow in table.Rows)
                {
                    foreach (DevExpress.XtraReports.UI.XRTableCell cell in tableRow.Cells)
                    {
                       _reportUtils.SetFont(cell, _reportUtils.ReportPreferences.SettingsOfferta.Font);
                    }
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196687), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Detaches every handler the constructor attached, looking the controls up again by the
        /// same names. Removal works with new delegate instances because delegates bound to the
        /// same target and method compare equal. It then disposes the report and clears the field,
        /// so later calls skip the body and Footer returns null. An exception part-way through
        /// leaves the remaining handlers attached and the report undisposed, since the catch only
        /// logs.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_report != null)
                {
                    _report.BeforePrint -= new BeforePrintEventHandler(OnFooterBeforePrint);
                    DevExpress.XtraReports.UI.XRLabel salesAmountLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1195242), false);
                    if (salesAmountLabel != null)
                    {
                        salesAmountLabel.BeforePrint -= new BeforePrintEventHandler(OnSalesAmountBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel discountRateLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1193988), false);
                    if (discountRateLabel != null)
                    {
                        discountRateLabel.BeforePrint -= new BeforePrintEventHandler(OnDiscountRateBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel discountedTotalLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1195018), false);
                    if (discountedTotalLabel != null)
                    {
                        discountedTotalLabel.BeforePrint -= new BeforePrintEventHandler(OnDiscountedTotalBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel firstDiscountAmountLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1194106), false);
                    if (firstDiscountAmountLabel != null)
                    {
                        firstDiscountAmountLabel.BeforePrint -= new BeforePrintEventHandler(OnFirstDiscountAmountBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel secondDiscountRateLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1194199), false);
                    if (secondDiscountRateLabel != null)
                    {
                        secondDiscountRateLabel.BeforePrint -= new BeforePrintEventHandler(OnSecondDiscountRateBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel secondDiscountAmountLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1194298), false);
                    if (secondDiscountAmountLabel != null)
                    {
                        secondDiscountAmountLabel.BeforePrint -= new BeforePrintEventHandler(OnSecondDiscountAmountBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel thirdDiscountRateLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1194393), false);
                    if (thirdDiscountRateLabel != null)
                    {
                        thirdDiscountRateLabel.BeforePrint -= new BeforePrintEventHandler(OnThirdDiscountRateBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel thirdDiscountAmountLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1194492), false);
                    if (thirdDiscountAmountLabel != null)
                    {
                        thirdDiscountAmountLabel.BeforePrint -= new BeforePrintEventHandler(OnThirdDiscountAmountBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel totalWithoutVatLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1195506), false);
                    if (totalWithoutVatLabel != null)
                    {
                        totalWithoutVatLabel.BeforePrint -= new BeforePrintEventHandler(OnTotalWithoutVatBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel vatRateLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1195690), false);
                    if (vatRateLabel != null)
                    {
                        vatRateLabel.BeforePrint -= new BeforePrintEventHandler(OnVatRateBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel vatAmountLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1195786), false);
                    if (vatAmountLabel != null)
                    {
                        vatAmountLabel.BeforePrint -= new BeforePrintEventHandler(OnVatAmountBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel totalWithVatLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1196077), false);
                    if (totalWithVatLabel != null)
                    {
                        totalWithVatLabel.BeforePrint -= new BeforePrintEventHandler(OnTotalWithVatBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel cashDiscountLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1194749), false);
                    if (cashDiscountLabel != null)
                    {
                        cashDiscountLabel.BeforePrint -= new BeforePrintEventHandler(OnCashDiscountBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRRichText closingText = (DevExpress.XtraReports.UI.XRRichText)_report.FindControl(StringTable.GetParameterName(1196157), false);
                    if (closingText != null)
                    {
                        closingText.BeforePrint -= new BeforePrintEventHandler(OnClosingTextBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel plainLabel1 = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1192343), false);
                    if (plainLabel1 != null)
                    {
                        plainLabel1.BeforePrint -= new BeforePrintEventHandler(OnPlainLabel1BeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel plainLabel2 = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1195281), false);
                    if (plainLabel2 != null)
                    {
                        plainLabel2.BeforePrint -= new BeforePrintEventHandler(OnPlainLabel2BeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel additionalCostsLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1195529), false);
                    if (additionalCostsLabel != null)
                    {
                        additionalCostsLabel.BeforePrint -= new BeforePrintEventHandler(OnAdditionalCostsLabelBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel plainLabel5 = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1195911), false);
                    if (plainLabel5 != null)
                    {
                        plainLabel5.BeforePrint -= new BeforePrintEventHandler(OnPlainLabel5BeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel plainLabel3 = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1194607), false);
                    if (plainLabel3 != null)
                    {
                        plainLabel3.BeforePrint -= new BeforePrintEventHandler(OnPlainLabel3BeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRLabel plainLabel4 = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1194860), false);
                    if (plainLabel4 != null)
                    {
                        plainLabel4.BeforePrint -= new BeforePrintEventHandler(OnPlainLabel4BeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRTable vatTable = (DevExpress.XtraReports.UI.XRTable)_report.FindControl(StringTable.GetParameterName(1195619), false);
                    if (vatTable != null)
                    {
                        vatTable.BeforePrint -= new BeforePrintEventHandler(OnVatTableBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRTable discountsTable = (DevExpress.XtraReports.UI.XRTable)_report.FindControl(StringTable.GetParameterName(1193921), false);
                    if (discountsTable != null)
                    {
                        discountsTable.BeforePrint -= new BeforePrintEventHandler(OnDiscountsTableBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRTable technicalTotalsTable = (DevExpress.XtraReports.UI.XRTable)_report.FindControl(StringTable.GetParameterName(1192200), false);
                    if (technicalTotalsTable != null)
                    {
                        technicalTotalsTable.BeforePrint -= new BeforePrintEventHandler(OnTechnicalTotalsTableBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRTable footerTable = (DevExpress.XtraReports.UI.XRTable)_report.FindControl(StringTable.GetParameterName(1186525), false);
                    if (footerTable != null)
                    {
                        footerTable.BeforePrint -= new BeforePrintEventHandler(OnFooterTableBeforePrint);
                    }
                    DevExpress.XtraReports.UI.SubBand vatTotalBand = (DevExpress.XtraReports.UI.SubBand)_report.FindControl(StringTable.GetParameterName(1195598), false);
                    if (vatTotalBand != null)
                    {
                        vatTotalBand.BeforePrint -= new BeforePrintEventHandler(OnVatTotalBandBeforePrint);
                    }
                    DevExpress.XtraReports.UI.SubBand closingTextBand = (DevExpress.XtraReports.UI.SubBand)_report.FindControl(StringTable.GetParameterName(1196120), false);
                    if (closingTextBand != null)
                    {
                        closingTextBand.BeforePrint -= new BeforePrintEventHandler(OnClosingTextBandBeforePrint);
                    }
                    DevExpress.XtraReports.UI.SubBand technicalTotalBand = (DevExpress.XtraReports.UI.SubBand)_report.FindControl(StringTable.GetParameterName(1192153), false);
                    if (technicalTotalBand != null)
                    {
                        technicalTotalBand.BeforePrint -= new BeforePrintEventHandler(OnTechnicalTotalBandBeforePrint);
                    }
                    DevExpress.XtraReports.UI.SubBand zoneTotalsBand = (DevExpress.XtraReports.UI.SubBand)_report.FindControl(StringTable.GetParameterName(1193318), false);
                    if (zoneTotalsBand != null)
                    {
                        zoneTotalsBand.BeforePrint -= new BeforePrintEventHandler(OnZoneTotalsBandBeforePrint);
                    }
                    DevExpress.XtraReports.UI.SubBand totalsBand = (DevExpress.XtraReports.UI.SubBand)_report.FindControl(StringTable.GetParameterName(1193639), false);
                    if (totalsBand != null)
                    {
                        totalsBand.BeforePrint -= new BeforePrintEventHandler(OnTotalsBandBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRSubreport zoneTotalsSubreport = (DevExpress.XtraReports.UI.XRSubreport)_report.FindControl(StringTable.GetParameterName(1196263), false);
                    if (zoneTotalsSubreport != null)
                    {
                        zoneTotalsSubreport.BeforePrint -= new BeforePrintEventHandler(OnZoneTotalsSubreportBeforePrint);
                    }
                    DevExpress.XtraReports.UI.XRSubreport additionalCostsSubreport = (DevExpress.XtraReports.UI.XRSubreport)_report.FindControl(StringTable.GetParameterName(1196302), false);
                    if (additionalCostsSubreport != null)
                    {
                        additionalCostsSubreport.BeforePrint -= new BeforePrintEventHandler(OnAdditionalCostsSubreportBeforePrint);
                    }
                    // The report is disposed only after unsubscribing, because every lookup above
                    // goes through the report.
                    _report.Dispose();
                    _report = null;
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196743), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Same font-only handling as the other plain-label handlers.
        /// </summary>
        private void OnPlainLabel3BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196754), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Unlike the other sub-band handlers, this one hides the band through Visible instead of
        /// cancelling it, using the rights-aware zone-totals preference. The value is reassigned on
        /// every print, so it always follows the current preferences.
        /// </summary>
        private void OnZoneTotalsBandBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                ((DevExpress.XtraReports.UI.XRControl)(DevExpress.XtraReports.UI.SubBand)sender).Visible = _reportUtils.ReportPreferences.SettingsOfferta.HasTotaliZoneWithRights;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196765), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Looks up two child controls of the totals band by names from the string table, and
        /// processes each only when it is an XRPanel; the as-cast gives null otherwise. Children of
        /// both panels follow the totals preference, the second panel included. The band height is
        /// set to zero. Printing is cancelled only when neither totals nor additional costs are
        /// allowed, so with costs alone the band still prints, with the panel children hidden.
        /// </summary>
        private void OnTotalsBandBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
               DevExpress.XtraReports.UI.SubBand band = (DevExpress.XtraReports.UI.SubBand)sender;
                bool hasTotal = _reportUtils.ReportPreferences.SettingsOfferta.HasTotaleWithRights;
                bool hasAdditionalCosts = _reportUtils.ReportPreferences.SettingsOfferta.HasCostiAggiuntiviWithRights;
                DevExpress.XtraReports.UI.XRControl totalControl = band.Controls[StringTable.GetParameterName(1193666)];
                DevExpress.XtraReports.UI.XRControl cashDiscountControl =  band.Controls[StringTable.GetParameterName(1195386)];
DevExpress.XtraReports.UI.XRPanel totalPanel=totalControl as DevExpress.XtraReports.UI.XRPanel;
              if (totalPanel != null)
            {
                foreach (DevExpress.XtraReports.UI.XRControl child in totalPanel.Controls)
                    {
                    child.Visible = hasTotal;
                }
            }

              DevExpress.XtraReports.UI.XRPanel cashDiscountPanel=cashDiscountControl as DevExpress.XtraReports.UI.XRPanel;
              if (cashDiscountPanel != null)
            {
                foreach (DevExpress.XtraReports.UI.XRControl child in cashDiscountPanel.Controls)
                    {
                    child.Visible = hasTotal;
                }
            }
                band.HeightF = 0;
                e.Cancel = (!hasTotal) && (!hasAdditionalCosts);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196360), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Cancels the VAT-total sub-band when HasTotaleIvato is off. The VAT table rows in
        /// OnVatTableBeforePrint follow HasTotaleIvatoWithRights instead.
        /// </summary>
        private void OnVatTotalBandBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
               e.Cancel = !_reportUtils.ReportPreferences.SettingsOfferta.HasTotaleIvato;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196360), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Cancels the technical-total sub-band when the technical total is off.
        /// OnTechnicalTotalsTableBeforePrint applies the same preference to its first row.
        /// </summary>
        private void OnTechnicalTotalBandBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
               e.Cancel = !_reportUtils.ReportPreferences.SettingsOfferta.HasTotaleTecnico;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196360), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Decides whether the first row of the technical totals table shows. The row follows the
        /// technical-total preference. When that preference is on, the seven totals are summed as
        /// in OnFooterTableBeforePrint, but into a list indexed 0 packing weight, 1 volume, 2 kW, 3
        /// gas, 4 steam, 5 refrigerant, 6 weight. The row is then hidden if every total selected by
        /// the active preferences is null or zero.
        /// </summary>
        private void OnTechnicalTotalsTableBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
 DevExpress.XtraReports.UI.XRTable table = (DevExpress.XtraReports.UI.XRTable)sender;
                ((DevExpress.XtraReports.UI.XRControl)table.Rows[0]).Visible = _reportUtils.ReportPreferences.SettingsOfferta.HasTotaleTecnico;
                if (((DevExpress.XtraReports.UI.XRControl)table.Rows[0]).Visible)
                {
                    iQuoteReport.Structure.RptOffertaDataSource dataSource = ( iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)table).Report.GetCurrentRow();
                     bool includeExisting = _reportUtils.ReportPreferences.SettingsOfferta.HasTotaleTecnicoEsistenti;
                     bool showWeightsVolumes = _reportUtils.ReportPreferences.SettingsOfferta.HasDatiTecniciPesiVolumi;
                     bool showKw = _reportUtils.ReportPreferences.SettingsOfferta.HasDatiTecniciKw;
                    // Seven slots start at zero so the += lines below can add into them. A null
                    // returned by any row turns that slot null through lifted addition.
                    List<double?> totals = new List<double?>();
totals.Add(0);
totals.Add(0);
totals.Add(0);
totals.Add(0);
totals.Add(0);
totals.Add(0);
totals.Add(0);
                    if (includeExisting)
                    {
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[0] += row.GetTotalePesoImballoWithChildrensAll();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[1] += row.GetTotaleVolumeWithChildrensAll();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[2] += row.GetTotaleKwElettricoWithChildrensAll();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[3] += row.GetTotaleGasWithChildrensAll();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[4] += row.GetTotaleVaporeWithChildrensAll();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[5] += row.GetTotaleRefrigeranteWithChildrensAll();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[6] += row.GetTotalePesoWithChildrensAll();
                        }
                    }
                    else
                    {
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[0] += row.GetTotalePesoImballoWithChildrens();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[1] += row.GetTotaleVolumeWithChildrens();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[2] += row.GetTotaleKwElettricoWithChildrens();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[3] += row.GetTotaleGasWithChildrens();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[4] += row.GetTotaleVaporeWithChildrens();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[5] += row.GetTotaleRefrigeranteWithChildrens();
                        }
                        foreach ( velsaVex.Models.OffertaRiga row in dataSource.Offerta.Childrens)
                        {
                            totals[6] += row.GetTotalePesoWithChildrens();
                        }
                    }
                    // Weights-and-volumes selects slots 0, 1 and 6, and kW selects slots 2 to 5.
                    // With both preferences off the list would be empty, so all seven totals are
                    // checked instead. Example: only showKw on, with kW 0, gas 0, steam null and
                    // refrigerant 0, leaves no non-zero value, so row 0 is hidden even if the
                    // weight is 500.
                    List<double?> shownTotals = new List<double?>();
                    if (showWeightsVolumes)
                    {
                        shownTotals.Add(totals[0]);
                        shownTotals.Add(totals[1]);
                        shownTotals.Add(totals[6]);
                    }
                    if (showKw)
                    {
                        shownTotals.Add(totals[2]);
                        shownTotals.Add(totals[3]);
                        shownTotals.Add(totals[4]);
                        shownTotals.Add(totals[5]);
                    }
                    if (!shownTotals.Any())
                    {
                        shownTotals = totals;
                    }
                    // Null slots count as zero because HasValue is required before the comparison.
                    // A single selected non-zero total keeps the row visible.
                    if (!shownTotals.Where(total  =>  total.HasValue && total.Value != 0).Any())
                    {
                        ((DevExpress.XtraReports.UI.XRControl)table.Rows[0]).Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196776), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Writes the cash discount through a format string from the string table. The nullable
        /// ScontoCassa is passed to FormatDec without a default, so how a missing value appears is
        /// up to FormatDec.
        /// </summary>
        private void OnCashDiscountBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                 DevExpress.XtraReports.UI.XRLabel label=(DevExpress.XtraReports.UI.XRLabel)sender;
                 iQuoteReport.Structure.RptOffertaDataSource dataSource = ( iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
               ((DevExpress.XtraReports.UI.XRControl)label).Text = string.Format(StringTable.GetParameterName(1196787), _reportUtils.FormatDec(dataSource.Offerta.ScontoCassa, false));
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196798), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Shows only the rows of the discounts table that have something to show. Null discounts
        /// count as zero through GetValueOrDefault. In separate mode, rows 0 to 2 follow the three
        /// sales discounts, row 3 follows the cash discount, and row 4 appears when any of the four
        /// is non-zero.
        /// </summary>
        private void OnDiscountsTableBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTable table = (DevExpress.XtraReports.UI.XRTable)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)table).Report.GetCurrentRow();
                bool separateDiscounts = _reportUtils.ReportPreferences.SettingsOfferta.HasScontiSeparati;
                double discount1 = dataSource.Offerta.Scontovendita1.GetValueOrDefault();
                double discount2 = dataSource.Offerta.Scontovendita2.GetValueOrDefault();
                double discount3 = dataSource.Offerta.Scontovendita3.GetValueOrDefault();
                double cashDiscount = dataSource.Offerta.ScontoCassa.GetValueOrDefault();
                if (separateDiscounts)
                {
                    table.Rows[0].Visible = discount1 != 0;
                    table.Rows[1].Visible = discount2 != 0;
                    table.Rows[2].Visible = discount3 != 0;
                    table.Rows[3].Visible = cashDiscount != 0;
                    table.Rows[4].Visible = discount1 != 0 || discount2 != 0 || discount3 != 0 || cashDiscount != 0;
                }
                else
                {
                    // In combined mode, rows 1 and 2 are always hidden, row 0 depends on the
                    // offer's total discount, row 3 on the cash discount, and row 4 on either.
                    // Every row is set in both branches, so visibility left from a previous offer
                    // never carries over.
                    table.Rows[1].Visible = false;
                    table.Rows[2].Visible = false;
                    table.Rows[0].Visible = true;
                    table.Rows[3].Visible = true;
                    table.Rows[4].Visible = true;
                    // Example: in combined mode with GetScontoTotale non-zero and cash discount 0,
                    // rows 0 and 4 show and row 3 is hidden.
                    if (dataSource.Offerta.GetScontoTotale() == 0)
                    {
                        table.Rows[0].Visible = false;
                    }
                    if (cashDiscount == 0)
                    {
                        table.Rows[3].Visible = false;
                    }
                    if (dataSource.Offerta.GetScontoTotale() == 0 && cashDiscount == 0)
                    {
                        table.Rows[4].Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196809), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Hides both VAT rows when the offer's VAT rate is zero or null. Otherwise both rows
        /// follow the rights-aware total-with-VAT preference.
        /// </summary>
        private void OnVatTableBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRTable table = (DevExpress.XtraReports.UI.XRTable)sender;
                if (((iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)table).Report.GetCurrentRow()).Offerta.AliquotaIva.GetValueOrDefault() == 0)
                {
                    table.Rows[0].Visible = false;
                    table.Rows[1].Visible = false;
                }
                else
                {
                    table.Rows[0].Visible = _reportUtils.ReportPreferences.SettingsOfferta.HasTotaleIvatoWithRights;
                    table.Rows[1].Visible = _reportUtils.ReportPreferences.SettingsOfferta.HasTotaleIvatoWithRights;
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196820), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Shows the total without VAT plus the VAT from GetIva. The rounding preference is passed
        /// to GetIva, so this label and the VAT-amount label use the same VAT value. Example: 1000
        /// without VAT and 220 VAT print as the formatted 1220.
        /// </summary>
        private void OnTotalWithVatBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                label.Text = _reportUtils.FormatDec(dataSource.Offerta.GetTotaleSenzaIva() + dataSource.Offerta.GetIva(_reportUtils.ReportPreferences.SettingsOfferta.HasIvaArrotondata), false);
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196831), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Shows GetIva on its own, with the same rounding flag as the total-with-VAT label.
        /// </summary>
        private void OnVatAmountBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                label.Text = _reportUtils.FormatDec(dataSource.Offerta.GetIva(_reportUtils.ReportPreferences.SettingsOfferta.HasIvaArrotondata), false);
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196842), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Appends the VAT rate, formatted by a string from the string table, to the label's
        /// existing text instead of replacing it, so the text already in front of it is kept. A
        /// null rate is shown as 0 through GetValueOrDefault.
        /// </summary>
        private void OnVatRateBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                label.Text = label.Text + string.Format(StringTable.GetParameterName(1196853), dataSource.Offerta.AliquotaIva.GetValueOrDefault());
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196866), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Shows GetTotaleSenzaIva through FormatDec, then applies the offer font like the other
        /// value labels.
        /// </summary>
        private void OnTotalWithoutVatBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                label.Text = _reportUtils.FormatDec(dataSource.Offerta.GetTotaleSenzaIva(), false);
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196877), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Shows the first discount as an amount, computed as sales total / 100 * rate, after a
        /// prefix from the string table. In separate mode the rate is the first sales discount.
        /// Otherwise it is GetScontoTotale, so this one label carries the whole discount. Example:
        /// sales total 2000 and rate 10 give 200.
        /// </summary>
        private void OnFirstDiscountAmountBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                if (_reportUtils.ReportPreferences.SettingsOfferta.HasScontiSeparati)
                {
                    label.Text = string.Format(StringTable.GetParameterName(1196888) + _reportUtils.FormatDec(dataSource.Offerta.GetTotaleImportoVendita() / 100 * dataSource.Offerta.Scontovendita1.GetValueOrDefault(), false));
                }
                else
                {
                    label.Text = string.Format(StringTable.GetParameterName(1196888) + _reportUtils.FormatDec(dataSource.Offerta.GetTotaleImportoVendita() / 100 * dataSource.Offerta.GetScontoTotale(), false));
                }
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196893), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Shows GetTotaleScontato formatted through FormatDec, then applies the offer font.
        /// </summary>
        private void OnDiscountedTotalBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                label.Text = string.Format(_reportUtils.FormatDec(dataSource.Offerta.GetTotaleScontato(), false));
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196904), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Appends the discount rates to the existing label text in one of three forms. In separate
        /// mode it is the first sales discount alone. When combined discounts are allowed, it is
        /// the offer's total discount. Otherwise all three sales discounts go into one format
        /// string. Null discounts are passed to string.Format as null, which writes them as empty
        /// text.
        /// </summary>
        private void OnDiscountRateBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                if (_reportUtils.ReportPreferences.SettingsOfferta.HasScontiSeparati)
                {
                    label.Text += string.Format(StringTable.GetParameterName(1196915), dataSource.Offerta.Scontovendita1);
                }
                else if (_reportUtils.ReportPreferences.SettingsOfferta.HasScontiUnitiWithRights)
                {
                    label.Text += string.Format(StringTable.GetParameterName(1196934), dataSource.Offerta.GetScontoTotale());
                }
                else
                {
                    label.Text += string.Format(StringTable.GetParameterName(1196951), dataSource.Offerta.Scontovendita1, dataSource.Offerta.Scontovendita2, dataSource.Offerta.Scontovendita3);
                }
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196990), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Replaces the text with a localised caption followed by a format fragment from the string
        /// table that receives the second sales discount rate.
        /// </summary>
        private void OnSecondDiscountRateBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                label.Text = string.Format(_reportUtils.GetEtichetta(StringTable.GetParameterName(1194033), _reportUtils.Culture) + StringTable.GetParameterName(1197001), dataSource.Offerta.Scontovendita2);
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196990), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Shows the second discount as an amount taken from the total already reduced by the
        /// first, so discounts compound rather than add. Example: sales total 1000, first discount
        /// 10 and second discount 5 give 1000 * 0.9 = 900, then 900 / 100 * 5 = 45.
        /// </summary>
        private void OnSecondDiscountAmountBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                double afterFirstDiscount = dataSource.Offerta.GetTotaleImportoVendita() * (1 - dataSource.Offerta.Scontovendita1.GetValueOrDefault() / 100);
                label.Text = string.Format(StringTable.GetParameterName(1196888) + _reportUtils.FormatDec(afterFirstDiscount / 100 * dataSource.Offerta.Scontovendita2.GetValueOrDefault(), false));
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196893), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Built the same way as the second-rate label, using the third discount rate and its own
        /// format fragment.
        /// </summary>
        private void OnThirdDiscountRateBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                label.Text = string.Format(_reportUtils.GetEtichetta(StringTable.GetParameterName(1194033), _reportUtils.Culture) + StringTable.GetParameterName(1197020), dataSource.Offerta.Scontovendita3);
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196990), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Applies the first two discounts in sequence before taking the third. Example: 1000 with
        /// discounts 10, 5 and 2 gives 1000 * 0.9 * 0.95 = 855, then 855 / 100 * 2 = 17.1. A null
        /// discount counts as zero, which leaves its factor at 1.
        /// </summary>
        private void OnThirdDiscountAmountBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                double afterSecondDiscount = dataSource.Offerta.GetTotaleImportoVendita() * (1 - dataSource.Offerta.Scontovendita1.GetValueOrDefault() / 100) * (1 - dataSource.Offerta.Scontovendita2.GetValueOrDefault() / 100);
                label.Text = string.Format(StringTable.GetParameterName(1196888) + _reportUtils.FormatDec(afterSecondDiscount / 100 * dataSource.Offerta.Scontovendita3.GetValueOrDefault(), false));
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1196893), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Shows the sales total before discounts, the base that all three discount amounts start
        /// from.
        /// </summary>
        private void OnSalesAmountBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
                iQuoteReport.Structure.RptOffertaDataSource dataSource = (iQuoteReport.Structure.RptOffertaDataSource)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
                label.Text = _reportUtils.FormatDec(dataSource.Offerta.GetTotaleImportoVendita(), false);
                _reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1197039), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Restyles the whole footer when the report prints. The line and title-background colours
        /// are parsed from the hex strings in the offer settings. An unparsable value throws before
        /// any control is touched, and the catch logs it, so the footer keeps its layout styling.
        /// </summary>
        private void OnFooterBeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                Color lineColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreLineaHex);
                Color backColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreSfondoTitoliHex);
                // For every band, the controls of its sub-bands are styled first and then the
                // band's own direct controls. Controls nested in panels or tables are reached
                // through ApplyStyle.
                foreach (DevExpress.XtraReports.UI.Band band in ((iQuoteReport.Report.RptOffertaFooter)sender).Bands)
                {
                    foreach (DevExpress.XtraReports.UI.SubBand subBand in band.SubBands)
                    {
                        foreach (DevExpress.XtraReports.UI.XRControl control in subBand.Controls)
                        {
                            ApplyStyle(control, lineColor, backColor);
                        }
                    }
                    foreach (DevExpress.XtraReports.UI.XRControl control in band)
                    {
                        ApplyStyle(control, lineColor, backColor);
                    }
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1197050), "", ex, 1, true);
            }
        }
        /// <summary>
        /// Applies the offer font to a control. An XRTable then has its rows and cells walked; any
        /// other control gets its text localised from its Tag. After that, colours are applied by
        /// control name, and XRPanel children are styled recursively. The type checks compare exact
        /// types, so subclasses of XRTable or XRPanel take the other branch. A null Tag throws at
        /// ToString; the catch logs it and the rest of that control's styling is skipped.
        /// </summary>
        private void ApplyStyle(DevExpress.XtraReports.UI.XRControl control, Color lineColor, Color backColor)
        {
            try
            {
                 _reportUtils.SetFont(control, _reportUtils.ReportPreferences.SettingsOfferta.Font);
                if ((control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable)))
                {
                    foreach (DevExpress.XtraReports.UI.XRTableRow row in (DevExpress.XtraReports.UI.XRTable)control)
                    {
                        foreach (DevExpress.XtraReports.UI.XRTableCell cell in row.Cells)
                        {
                            ApplyColors(cell, lineColor, backColor);
                            // A non-empty Tag is used as the label key, so the cell's text is
                            // replaced by its localised caption on every print. Cells with an
                            // empty Tag keep their layout text.
                            if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                            {
                                cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
                            }
                            // Children inside a cell get colours and tag captions too. They are
                            // not passed to ApplyStyle, so their fonts are not set here and panels
                            // inside cells are not descended into.
                            foreach (DevExpress.XtraReports.UI.XRControl child in cell)
                            {
                                ApplyColors(child, lineColor, backColor);
                                if (!string.IsNullOrEmpty(child.Tag.ToString()))
                                {
                                    child.Text = _reportUtils.GetEtichetta(child.Tag.ToString(), _reportUtils.Culture);
                                }
                            }
               
            
        }
    }
}
else
{
    // Non-table controls with a non-empty Tag also take their text from the label lookup, with one
    // tag value, matched against a string-table key, handled specially.
    if (!string.IsNullOrEmpty(control.Tag.ToString()))
    {
        // For that tag, the caption depends on HasTotaleTecnicoEsistenti, the same flag that
        // selects the WithChildrensAll sums in both technical-total handlers. When the flag is
        // off, a different label key from the string table is shown; when it is on, the tag itself
        // is the key.
        if (control.Tag.ToString() == StringTable.GetParameterName(1192386))
        {
            if (!_reportUtils.ReportPreferences.SettingsOfferta.HasTotaleTecnicoEsistenti)
            {
                control.Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1197061), _reportUtils.Culture);
            }
            else
            {
                control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
            }
        }
        else
        {
            control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
        }
    }
}
// Runs for tables as well, after their cells, so the table control's own name is also matched in
// ApplyColors.
ApplyColors(control, lineColor, backColor);
// Panels are styled recursively, which is how controls nested inside panels receive the font, tag
// captions and colours.
if ((control.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel)))
{
    foreach (DevExpress.XtraReports.UI.XRControl child in ((DevExpress.XtraReports.UI.XRPanel)control).Controls)
    {
        ApplyStyle(child, lineColor, backColor);
    }
}
}
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1197134), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Colours controls by exact name match against three lists of names from the string table.
        /// The first list gets the line colour as fore colour, the second gets the title background
        /// plus a line-coloured border, and the third gets only the border. Controls with any other
        /// name, or a null name, are left unchanged. Three of these names are the ones the
        /// constructor uses for the first plain label, the additional-costs label and the
        /// total-without-VAT label.
        /// </summary>
        private void ApplyColors(DevExpress.XtraReports.UI.XRControl control, Color lineColor, Color backColor)
        {
            try
            {
                 string name = control.Name;
                if ((name != null))
                {
                    if (name == StringTable.GetParameterName(1188607)
                        || name == StringTable.GetParameterName(1193359)
                        || name == StringTable.GetParameterName(1197145)
                        || name == StringTable.GetParameterName(1197160)
                        || name == StringTable.GetParameterName(1197175)
                        || name == StringTable.GetParameterName(1197190)
                        || name == StringTable.GetParameterName(1197205)
                        || name == StringTable.GetParameterName(1197220)
                        || name == StringTable.GetParameterName(1197235)
                        || name == StringTable.GetParameterName(1197250)
                        || name == StringTable.GetParameterName(1197267)
                        || name == StringTable.GetParameterName(1197284)
                        || name == StringTable.GetParameterName(1197309))
                    {
                        control.ForeColor = lineColor;
                    }
                    else if (name == StringTable.GetParameterName(1192343)
                        || name == StringTable.GetParameterName(1193374)
                        || name == StringTable.GetParameterName(1193699)
                        || name == StringTable.GetParameterName(1193614)
                        || name == StringTable.GetParameterName(1195057))
                    {
                        control.BackColor = backColor;
                        control.BorderColor = lineColor;
                    }
                    else if (name == StringTable.GetParameterName(1195529)
                        || name == StringTable.GetParameterName(1195506))
                    {
                        control.BorderColor = lineColor;
                    }
                 }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1197334), "", ex, 1, true);
            }

        }
        /// <summary>
        /// Gathers area rows from a list of offer rows into areas and reports success. At each
        /// level, rows whose TipoRigaGenerico is Area go straight into areas, and other rows
        /// collect under a synthetic zone row. That zone row is appended only by a call with
        /// addZoneRow true, and only when it holds at least one row. With topLevelOnly false, each
        /// row's children are scanned depth-first, and areas found there are appended in that
        /// order.
        /// </summary>
        private bool CollectAreas(List<OffertaRiga> rows, bool topLevelOnly, List<OffertaRiga> areas, bool addZoneRow = false)
        {
            try
            {
                // Null or empty input counts as success with nothing added; this also ends the
                // recursion at rows without children.
                if ((rows == null) || (rows.Count == 0))
                {
                    return true;
                }
                else
                {
                     // The synthetic row gets a localised caption, type Area, quantity 1 and the
                     // offer reference of the first row. Its child list holds the original row
                     // objects, not copies of them.
                     velsaVex.Models.OffertaRiga zoneRow = new velsaVex.Models.OffertaRiga {
DescrizBreve = _reportUtils.GetEtichetta(StringTable.GetParameterName(1197345), _reportUtils.Culture), 
Tipo = velsaVex.Models.RowType.Area, 
Childrens = new List<velsaVex.Models.OffertaRiga>(), 
RifIdOfferta = rows.First().RifIdOfferta, 
RifIdOfferta_Id = rows.First()?.RifIdOfferta?.Id, 
Quantita = 1
};  
                    foreach ( velsaVex.Models.OffertaRiga row in rows)
                    {
                        if ((row.TipoRigaGenerico == velsaVex.Models.RowType.Area))
                        {
                            areas.Add(row);
                        }
                        else
                        {
                            zoneRow.Childrens.Add(row);
                        }
                        // The nested call leaves addZoneRow at its default of false, so non-area
                        // rows found below the top level go into that call's own zone row, which
                        // is never added to areas.
                        if ((!topLevelOnly))
                        {
                            CollectAreas(row.Childrens, topLevelOnly, areas);
                        }
                    }
                    if ((addZoneRow))
                    {
                        if ((zoneRow.Childrens.Count != 0))
                        {
                            areas.Add(zoneRow);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1197372), "", ex, 1, true);
                // Only a failure at this level yields false, since nested calls catch their own
                // exceptions. The caller then keeps the subreport's previous source, and rows
                // added before the failure remain in the list.
                return false;
            }
        }
    }
}
