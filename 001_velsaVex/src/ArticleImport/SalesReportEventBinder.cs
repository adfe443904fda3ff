/*
 * Customizes a DevExpress sales-offer report while it prints. The constructor finds named controls
 * in an RptVenditaTestata and attaches a BeforePrint handler to each one, and Dispose detaches the
 * same set and disposes the report. The handlers read the current RptOffertaDataSource row and the
 * shared _reportUtils preferences. They use these to fill totals, discounts, margins, codes and
 * dates, to hide optional columns, rows and page breaks, and to build child reports for price
 * lists, sub-rows, zone totals, extra costs and suppliers. A report-level handler walks every band
 * to set fonts, localized texts and colors. Each handler and helper catches every exception and
 * logs it through WriteLog, so one failing control does not stop the rest of the print.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Helper;
using velsaVex.Models;
using iQuoteReport.Report;
using iQuoteReport.Structure;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
namespace ArticleImport
{
  /// <summary>
  /// Binds print-time handlers to one sales report. The _reportUtils object, handed to the base
  /// constructor, supplies preferences, number formatting, fonts, culture and layout overrides to
  /// every handler. Disposing the binder also disposes the wrapped report, so the binder owns the
  /// report's lifetime.
  /// </summary>
  internal class SalesReportEventBinder : RptBaseEventi, IDisposable
  {
    /// <summary>
    /// The report whose controls carry the handlers. The constructor assigns it, and Dispose sets
    /// it to null. That null also makes a second Dispose call do nothing.
    /// </summary>
    private RptVenditaTestata report;

        /// <summary>
        /// Looks up each control by name with FindControl; its false argument asks for a
        /// case-sensitive match. A missing control yields null and is skipped, so a layout may
        /// leave out any of these controls. The casts are direct: a control found under one of
        /// these names but of another type throws InvalidCastException. The catch then logs it, and
        /// every lookup after that point stays unbound. The order of the blocks therefore decides
        /// which handlers survive such a failure.
        /// </summary>
        public SalesReportEventBinder(RptVenditaTestata report, Utils reportUtils)
      : base(reportUtils)
    {
      try
      {
        this.report = report;
        // The report-level handler styles all bands: fonts, resource texts and colors.
        // Single-control handlers then overwrite the values they own when their control prints.
        this.report.BeforePrint += new BeforePrintEventHandler(this.Report_BeforePrint);
        // Each subreport handler builds a fresh child report and assigns it to ReportSource every
        // time its control prints.
        XRSubreport priceListSubreport = (XRSubreport) this.report.FindControl(StringTable.GetParameterName(1220933), false);
        if (priceListSubreport != null)
        {
          priceListSubreport.BeforePrint += new BeforePrintEventHandler(this.PriceListSubreport_BeforePrint);
        }
        XRSubreport subRowsSubreport = (XRSubreport) this.report.FindControl(StringTable.GetParameterName(1214207), false);
        if (subRowsSubreport != null)
        {
          subRowsSubreport.BeforePrint += new BeforePrintEventHandler(this.SubRowsSubreport_BeforePrint);
        }
        XRSubreport zoneTotalsSubreport = (XRSubreport) this.report.FindControl(StringTable.GetParameterName(1220890), false);
        if (zoneTotalsSubreport != null)
        {
          zoneTotalsSubreport.BeforePrint += new BeforePrintEventHandler(this.ZoneTotalsSubreport_BeforePrint);
        }
        XRSubreport extraCostsSubreport = (XRSubreport) this.report.FindControl(StringTable.GetParameterName(1196302), false);
        if (extraCostsSubreport != null)
        {
          extraCostsSubreport.BeforePrint += new BeforePrintEventHandler(this.ExtraCostsSubreport_BeforePrint);
        }
        XRSubreport supplierSubreport = (XRSubreport) this.report.FindControl(StringTable.GetParameterName(1219188), false);
        if (supplierSubreport != null)
        {
          supplierSubreport.BeforePrint += new BeforePrintEventHandler(this.SupplierSubreport_BeforePrint);
        }
        // The page break follows the same HasSupplierSummary flag as the supplier subreport, so
        // the break and the summary appear or disappear together.
        XRPageBreak supplierPageBreak = (XRPageBreak) this.report.FindControl(StringTable.GetParameterName(1219161), false);
        if (supplierPageBreak != null)
        {
          supplierPageBreak.BeforePrint += new BeforePrintEventHandler(this.SupplierPageBreak_BeforePrint);
        }
        // The cells below show values computed from the current offer row rather than bound
        // fields: totals, discount figures, margin and cost.
        XRTableCell totalSalesCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1214065), false);
        if (totalSalesCell != null)
        {
          totalSalesCell.BeforePrint += new BeforePrintEventHandler(this.TotalSalesCell_BeforePrint);
        }
        XRTableCell discountPercentCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1220385), false);
        if (discountPercentCell != null)
        {
          discountPercentCell.BeforePrint += new BeforePrintEventHandler(this.DiscountPercentCell_BeforePrint);
        }
        XRTableCell discountAmountCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1220552), false);
        if (discountAmountCell != null)
        {
          discountAmountCell.BeforePrint += new BeforePrintEventHandler(this.DiscountAmountCell_BeforePrint);
        }
        XRTableCell cashDiscountCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1220797), false);
        if (cashDiscountCell != null)
        {
          cashDiscountCell.BeforePrint += new BeforePrintEventHandler(this.CashDiscountCell_BeforePrint);
        }
        XRTableCell marginCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1214450), false);
        if (marginCell != null)
        {
          marginCell.BeforePrint += new BeforePrintEventHandler(this.MarginCell_BeforePrint);
        }
        XRTableCell totalCostCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1220305), false);
        if (totalCostCell != null)
        {
          totalCostCell.BeforePrint += new BeforePrintEventHandler(this.TotalCostCell_BeforePrint);
        }
        // The model, code and PNC columns are shown or collapsed according to flags in
        // SettingsVendita.
        XRTableCell modelColumn = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1191026), false);
        if (modelColumn != null)
        {
          modelColumn.BeforePrint += new BeforePrintEventHandler(this.ModelColumn_BeforePrint);
        }
        XRTableCell codeColumn = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1190993), false);
        if (codeColumn != null)
        {
          codeColumn.BeforePrint += new BeforePrintEventHandler(this.CodeColumn_BeforePrint);
        }
        XRTableCell pncColumn = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1215680), false);
        if (pncColumn != null)
        {
          pncColumn.BeforePrint += new BeforePrintEventHandler(this.PncColumn_BeforePrint);
        }
        XRTableCell dimensionsHeaderCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1215714), false);
        if (dimensionsHeaderCell != null)
        {
          dimensionsHeaderCell.BeforePrint += new BeforePrintEventHandler(this.DimensionsHeaderCell_BeforePrint);
        }
        XRLabel netTotalWithExtrasLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219612), false);
        if (netTotalWithExtrasLabel != null)
        {
          netTotalWithExtrasLabel.BeforePrint += new BeforePrintEventHandler(this.NetTotalWithExtrasLabel_BeforePrint);
        }
        XRLabel netTotalLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219027), false);
        if (netTotalLabel != null)
        {
          netTotalLabel.BeforePrint += new BeforePrintEventHandler(this.NetTotalLabel_BeforePrint);
        }
        XRLabel marginWithExtrasLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219728), false);
        if (marginWithExtrasLabel != null)
        {
          marginWithExtrasLabel.BeforePrint += new BeforePrintEventHandler(this.MarginWithExtrasLabel_BeforePrint);
        }
        XRLabel discountedMarginLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219098), false);
        if (discountedMarginLabel != null)
        {
          discountedMarginLabel.BeforePrint += new BeforePrintEventHandler(this.DiscountedMarginLabel_BeforePrint);
        }
        XRLabel totalCostWithExtrasLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219416), false);
        if (totalCostWithExtrasLabel != null)
        {
          totalCostWithExtrasLabel.BeforePrint += new BeforePrintEventHandler(this.TotalCostWithExtrasLabel_BeforePrint);
        }
        XRLabel totalCostLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218905), false);
        if (totalCostLabel != null)
        {
          totalCostLabel.BeforePrint += new BeforePrintEventHandler(this.TotalCostLabel_BeforePrint);
        }
        XRLabel listTotalSummaryLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1220348), false);
        if (listTotalSummaryLabel != null)
        {
          listTotalSummaryLabel.BeforePrint += new BeforePrintEventHandler(this.ListTotalSummaryLabel_BeforePrint);
        }
        // This label and the next one share ListTotalLabel_BeforePrint, so both print the same
        // list-price total. Dispose has to remove the handler from both.
        XRLabel listTotalLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219471), false);
        if (listTotalLabel != null)
        {
          listTotalLabel.BeforePrint += new BeforePrintEventHandler(this.ListTotalLabel_BeforePrint);
        }
        XRLabel listTotalAltLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218964), false);
        if (listTotalAltLabel != null)
        {
          listTotalAltLabel.BeforePrint += new BeforePrintEventHandler(this.ListTotalLabel_BeforePrint);
        }
        // Both tables and both rich-text controls below depend on ReportPreferences.Rtf1: the
        // tables hide their first row when it is empty, and the rich texts load it when it is set.
        XRTable textTable1 = (XRTable) this.report.FindControl(StringTable.GetParameterName(1216570), false);
        if (textTable1 != null)
        {
          textTable1.BeforePrint += new BeforePrintEventHandler(this.TextTable1_BeforePrint);
        }
        XRTable textTable2 = (XRTable) this.report.FindControl(StringTable.GetParameterName(1216183), false);
        if (textTable2 != null)
        {
          textTable2.BeforePrint += new BeforePrintEventHandler(this.TextTable2_BeforePrint);
        }
        XRRichText richText1 = (XRRichText) this.report.FindControl(StringTable.GetParameterName(1216245), false);
        if (richText1 != null)
        {
          richText1.BeforePrint += new BeforePrintEventHandler(this.RichText1_BeforePrint);
        }
        XRRichText richText2 = (XRRichText) this.report.FindControl(StringTable.GetParameterName(1190659), false);
        if (richText2 != null)
        {
          richText2.BeforePrint += new BeforePrintEventHandler(this.RichText2_BeforePrint);
        }
        XRLabel offerCodeLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1198588), false);
        if (offerCodeLabel != null)
        {
          offerCodeLabel.BeforePrint += new BeforePrintEventHandler(this.OfferCodeLabel_BeforePrint);
        }
        // The eleven font labels each apply SettingsVendita.Font again at their own print time.
        // Each one has a separate handler only so that it can log under its own key.
        XRLabel fontLabel1 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217132), false);
        if (fontLabel1 != null)
        {
          fontLabel1.BeforePrint += new BeforePrintEventHandler(this.FontLabel1_BeforePrint);
        }
        XRLabel fontLabel2 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218067), false);
        if (fontLabel2 != null)
        {
          fontLabel2.BeforePrint += new BeforePrintEventHandler(this.FontLabel2_BeforePrint);
        }
        XRLabel fontLabel3 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217238), false);
        if (fontLabel3 != null)
        {
          fontLabel3.BeforePrint += new BeforePrintEventHandler(this.FontLabel3_BeforePrint);
        }
        XRLabel fontLabel4 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218135), false);
        if (fontLabel4 != null)
        {
          fontLabel4.BeforePrint += new BeforePrintEventHandler(this.FontLabel4_BeforePrint);
        }
        XRLabel fontLabel5 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217434), false);
        if (fontLabel5 != null)
        {
          fontLabel5.BeforePrint += new BeforePrintEventHandler(this.FontLabel5_BeforePrint);
        }
        XRLabel fontLabel6 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218360), false);
        if (fontLabel6 != null)
        {
          fontLabel6.BeforePrint += new BeforePrintEventHandler(this.FontLabel6_BeforePrint);
        }
        XRLabel fontLabel7 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217614), false);
        if (fontLabel7 != null)
        {
          fontLabel7.BeforePrint += new BeforePrintEventHandler(this.FontLabel7_BeforePrint);
        }
        XRLabel fontLabel8 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218610), false);
        if (fontLabel8 != null)
        {
          fontLabel8.BeforePrint += new BeforePrintEventHandler(this.FontLabel8_BeforePrint);
        }
        XRLabel fontLabel9 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217745), false);
        if (fontLabel9 != null)
        {
          fontLabel9.BeforePrint += new BeforePrintEventHandler(this.FontLabel9_BeforePrint);
        }
        XRLabel fontLabel10 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218805), false);
        if (fontLabel10 != null)
        {
          fontLabel10.BeforePrint += new BeforePrintEventHandler(this.FontLabel10_BeforePrint);
        }
        XRLabel fontLabel11 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217910), false);
        if (fontLabel11 != null)
        {
          fontLabel11.BeforePrint += new BeforePrintEventHandler(this.FontLabel11_BeforePrint);
        }
        // Both date labels print the offer's DataModifica. They use the same formatting rules.
        XRLabel dateLabel1 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1191424), false);
        if (dateLabel1 != null)
        {
          dateLabel1.BeforePrint += new BeforePrintEventHandler(this.DateLabel1_BeforePrint);
        }
        XRLabel dateLabel2 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1216888), false);
        if (dateLabel2 != null)
        {
          dateLabel2.BeforePrint += new BeforePrintEventHandler(this.DateLabel2_BeforePrint);
        }
      }
      catch (Exception ex)
      {
        // Logging here ends the constructor early. Handlers attached before the failure stay
        // attached and are still removed by Dispose.
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221674), "", ex, 1, true);
      }
    }

    /// <summary>
    /// Gives callers the bound report. After Dispose it returns null.
    /// </summary>
    public RptVenditaTestata SalesReport
    {
      get
      {
        return report;
      }
    }

        /// <summary>
        /// Replaces the control's RTF content with ReportPreferences.Rtf1 when that value is
        /// non-empty. When it is null or empty, the content from the designer is printed unchanged.
        /// </summary>
        private void RichText2_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRRichText richText = (XRRichText) sender;
        if (!string.IsNullOrEmpty(this._reportUtils.ReportPreferences.Rtf1))
        {

          richText.Rtf = this._reportUtils.ReportPreferences.Rtf1;
        }

      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1220984), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Follows the same rule as RichText2_BeforePrint: a non-empty Rtf1 overwrites the
        /// control's RTF, and otherwise the control prints as designed.
        /// </summary>
        private void RichText1_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRRichText richText = (XRRichText) sender;
        if (!string.IsNullOrEmpty(this._reportUtils.ReportPreferences.Rtf1))
        {
          richText.Rtf = this._reportUtils.ReportPreferences.Rtf1;
        }

      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1220995), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Applies the sales font from SettingsVendita to this label as it prints. The as-cast
        /// gives null for a sender that is not an XRControl, and SetFont decides what then happens.
        /// </summary>
        private void FontLabel11_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        this._reportUtils.SetFont(sender as XRControl, this._reportUtils.ReportPreferences.SettingsVendita.Font);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221006), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same as FontLabel11_BeforePrint for another label, with its own log key.
        /// </summary>
        private void FontLabel10_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        this._reportUtils.SetFont(sender as XRControl, this._reportUtils.ReportPreferences.SettingsVendita.Font);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221017), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same as FontLabel11_BeforePrint for another label, with its own log key.
        /// </summary>
        private void FontLabel9_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        this._reportUtils.SetFont(sender as XRControl, this._reportUtils.ReportPreferences.SettingsVendita.Font);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221028), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same as FontLabel11_BeforePrint for another label, with its own log key.
        /// </summary>
        private void FontLabel8_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        this._reportUtils.SetFont(sender as XRControl, this._reportUtils.ReportPreferences.SettingsVendita.Font);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221039), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same as FontLabel11_BeforePrint for another label, with its own log key.
        /// </summary>
        private void FontLabel7_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        this._reportUtils.SetFont(sender as XRControl, this._reportUtils.ReportPreferences.SettingsVendita.Font);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221050), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same as FontLabel11_BeforePrint for another label, with its own log key.
        /// </summary>
        private void FontLabel6_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        this._reportUtils.SetFont(sender as XRControl, this._reportUtils.ReportPreferences.SettingsVendita.Font);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221061), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same as FontLabel11_BeforePrint for another label, with its own log key.
        /// </summary>
        private void FontLabel5_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        this._reportUtils.SetFont(sender as XRControl, this._reportUtils.ReportPreferences.SettingsVendita.Font);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221072), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same as FontLabel11_BeforePrint for another label, with its own log key.
        /// </summary>
        private void FontLabel4_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        this._reportUtils.SetFont(sender as XRControl, this._reportUtils.ReportPreferences.SettingsVendita.Font);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221083), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same as FontLabel11_BeforePrint for another label, with its own log key.
        /// </summary>
        private void FontLabel3_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        this._reportUtils.SetFont(sender as XRControl, this._reportUtils.ReportPreferences.SettingsVendita.Font);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221094), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same as FontLabel11_BeforePrint for another label, with its own log key.
        /// </summary>
        private void FontLabel2_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        this._reportUtils.SetFont(sender as XRControl, this._reportUtils.ReportPreferences.SettingsVendita.Font);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221105), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same as FontLabel11_BeforePrint for another label, with its own log key.
        /// </summary>
        private void FontLabel1_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        this._reportUtils.SetFont(sender as XRControl, this._reportUtils.ReportPreferences.SettingsVendita.Font);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221116), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Builds the offer code text as code, a separator, then the revision. Which code is used
        /// depends on OfferCodeField in SettingsVendita. When the current row has no Offerta, the
        /// label keeps its designer text.
        /// </summary>
        private void OfferCodeLabel_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRLabel label = (XRLabel) sender;
        // GetCurrentRow returns the row now printing. The direct cast throws if the report is
        // bound to anything other than RptOffertaDataSource; the catch then logs it and the label
        // text stays as it was.
        RptOffertaDataSource dataSource = (RptOffertaDataSource) label.Report.GetCurrentRow();
        if (dataSource.Offerta != null)
        {
          string revision;
          // A revision below 10 gets a fixed prefix from StringTable, so 3 prints as that prefix
          // followed by 3, while 12 prints as 12. Negative values are also below 10 and get the
          // prefix. A missing revision uses a fixed fallback string instead.
          if (dataSource.Offerta.RevSequenza.HasValue)
          {
            revision = dataSource.Offerta.RevSequenza.Value < 10 ? StringTable.GetParameterName(27727) + dataSource.Offerta.RevSequenza.ToString() : dataSource.Offerta.RevSequenza.ToString();
          }
          else
          {
            revision = StringTable.GetParameterName(1191751);
          }

          // With CodiceECrmId, the CRM id is appended after a second separator only when it is
          // non-empty. For example, Codice plus separator plus revision, with the CRM part left
          // off when CrmId is null.
          if (this._reportUtils.ReportPreferences.SettingsVendita.OfferCodeField == Utils.CodeFieldName.CodiceECrmId)
          {
            string crmId = dataSource.Offerta.CrmId;
            label.Text = dataSource.Offerta.Codice + StringTable.GetParameterName(927094) + revision + (!string.IsNullOrEmpty(crmId) ? StringTable.GetParameterName(1191756) + crmId : "");
          }
          else
          {
            // CrmId mode prints only the CRM id, and every other mode prints Codice. A null value
            // concatenates as an empty string, leaving only the separator and the revision.
            string code = this._reportUtils.ReportPreferences.SettingsVendita.OfferCodeField == Utils.CodeFieldName.CrmId ? dataSource.Offerta.CrmId : dataSource.Offerta.Codice;
            label.Text = code + StringTable.GetParameterName(927094) + revision;
          }
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221127), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Hides the whole subreport when HasSupplierSummary is off. Otherwise it builds an
        /// RptVenditaFornitori over the offer's supplier rows, applies any stored layout override,
        /// attaches that report's own binder, and installs it as the source.
        /// </summary>
        private void SupplierSubreport_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRSubreport subreport = (XRSubreport) sender;
        if (!this._reportUtils.ReportPreferences.SettingsVendita.HasSupplierSummary)
        {
          subreport.Visible = false;
        }
        else
        {
          // ListaFornitoriReport is called on every print of this control, so the list reflects
          // the offer as it is at that moment.
          List<OffertaRiga> suppliers = ((RptOffertaDataSource) subreport.Report.GetCurrentRow()).Offerta.ListaFornitoriReport();
          if (suppliers.Count > 0)
          {
            RptVenditaFornitori supplierReport = new RptVenditaFornitori()
            {
              DataSource = suppliers
            };
            // The layout override is applied before the binder is created, so the binder finds
            // controls in the overridden layout.
            this._reportUtils.OverrideReportLayout(StringTable.GetParameterName(1221138), (XtraReport) supplierReport);
            // The binder instance is not kept in a field here; it is created for its effect on
            // supplierReport.
            new SalesSupplierReportBinder(supplierReport, this._reportUtils);
            subreport.ReportSource = (XtraReport) supplierReport;
          }
          else
          {
            // An empty supplier list clears ReportSource. The subreport stays visible but prints
            // no content.
            subreport.ReportSource = (XtraReport) null;
          }
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221187), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Setting Cancel skips this page break when the supplier summary is off, so it does not
        /// start a new page for a section that is hidden.
        /// </summary>
        private void SupplierPageBreak_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRPageBreak pageBreak = (XRPageBreak) sender;
        if (!this._reportUtils.ReportPreferences.SettingsVendita.HasSupplierSummary)
        {
          e.Cancel = true;
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221187), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Builds an RptVenditaCostiAggiuntivi over the offer's CostiAggiuntivi, or clears
        /// ReportSource when there are none.
        /// </summary>
        private void ExtraCostsSubreport_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRSubreport subreport = (XRSubreport) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) subreport.Report.GetCurrentRow();
        List<CostoAggiuntivo> extraCosts = new List<CostoAggiuntivo>();
        // The new list created just above is replaced by a reference to the offer's own list, so
        // the child report reads the offer's list directly.
        extraCosts = dataSource.Offerta.CostiAggiuntivi;
        // A null CostiAggiuntivi throws here. The catch logs it and leaves ReportSource as it was
        // before this print.
        if (dataSource.Offerta.CostiAggiuntivi.Count > 0)
        {
          RptVenditaCostiAggiuntivi extraCostsReport = new RptVenditaCostiAggiuntivi()
          {
            DataSource = extraCosts
          };
          this._reportUtils.OverrideReportLayout(StringTable.GetParameterName(1221198), (XtraReport) extraCostsReport);
          // The cost binder's instance is discarded after construction, as with the other
          // child-report binders.
          new SalesCostReportBinder(extraCostsReport, this._reportUtils);
          subreport.ReportSource = (XtraReport) extraCostsReport;
        }
        else
        {
          subreport.ReportSource = (XtraReport) null;
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221259), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Prints the margin percent computed on the discounted total with extra costs included. A
        /// NaN result leaves the label's existing text in place.
        /// </summary>
        private void MarginWithExtrasLabel_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRLabel label = (XRLabel) sender;
        double margin = this.CalculateMarginPercent(label, true, true);
        if (!double.IsNaN(margin))
        {
          label.Text = this._reportUtils.FormatDec(margin, false);
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221270), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Prints the margin percent on the discounted total without extra costs. A NaN result
        /// leaves the existing text.
        /// </summary>
        private void DiscountedMarginLabel_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRLabel label = (XRLabel) sender;
        double margin = this.CalculateMarginPercent(label, true, false);
        if (!double.IsNaN(margin))
        {
          label.Text = this._reportUtils.FormatDec(margin, false);
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221270), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Prints the total cost plus the sum of every extra cost's Costo, with null entries
        /// counting as zero. For example, a cost of 600 with extras of 40 and null prints 640.
        /// </summary>
        private void TotalCostWithExtrasLabel_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRLabel label = (XRLabel) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) label.Report.GetCurrentRow();
        label.Text = this._reportUtils.FormatDec(dataSource.Offerta.GetTotaleImportoCosto() + this.SumExtraCosts(dataSource), false).ToString();
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221281), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Prints the offer's total cost alone, without extra costs.
        /// </summary>
        private void TotalCostLabel_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRLabel label = (XRLabel) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) label.Report.GetCurrentRow();
        label.Text = this._reportUtils.FormatDec(dataSource.Offerta.GetTotaleImportoCosto(), false).ToString();
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221281), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Prints the list-price total. It is attached to two labels, so both show the same figure.
        /// </summary>
        private void ListTotalLabel_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRLabel label = (XRLabel) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) label.Report.GetCurrentRow();
        label.Text = this._reportUtils.FormatDec(dataSource.Offerta.GetTotaleImportoListino(), false).ToString();
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221281), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same computation as ListTotalLabel_BeforePrint, attached to the summary label.
        /// </summary>
        private void ListTotalSummaryLabel_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRLabel label = (XRLabel) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) label.Report.GetCurrentRow();
        label.Text = this._reportUtils.FormatDec(dataSource.Offerta.GetTotaleImportoListino(), false).ToString();
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221281), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Sets the header to the localized Dimensions text plus the unit symbol of the default
        /// measure unit, formatted through a StringTable pattern. When the default list is null or
        /// empty, the header keeps its designer text.
        /// </summary>
        private void DimensionsHeaderCell_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTableCell cell = (XRTableCell) sender;
        ReportUtilities reportUtilities = new ReportUtilities(this._reportUtils, null);
        List<ConfigurazioneUnitaMisuraItem> defaultUnits = reportUtilities.RetrieveUnitaMisuraDefault();
        if (defaultUnits != null && defaultUnits.Count > 0)
        {
          // If no default entry has the looked-up key, FirstOrDefault returns null and reading
          // Valore throws; the catch keeps the designer text. The ?. on ReportPreferences passes a
          // null tenant name instead of throwing at that point.
          UnitaMisura unitaMisuraFromId = reportUtilities.GetUnitaMisuraFromId(Enumerable.FirstOrDefault(defaultUnits, item => item.Chiave == StringTable.GetParameterName(3499)).Valore, this._reportUtils.ReportPreferences?.TenantName);
          // An id that resolves to no unit gives an empty symbol, so the header still prints with
          // an empty unit part.
          string sigla = unitaMisuraFromId != null ? unitaMisuraFromId.Sigla : "";
          cell.Text = iQuoteResource.RPT_Dimensions + string.Format(StringTable.GetParameterName(1140366), sigla);
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221292), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Shows or collapses the PNC column according to HasPnc.
        /// </summary>
        private void PncColumn_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTableCell cell = (XRTableCell) sender;
        if (!this._reportUtils.ReportPreferences.SettingsVendita.HasPnc)
        {
          // The width is set to zero, not only hidden, so the collapsed column takes no horizontal
          // space in its row.
          cell.WidthF = 0.0f;
        }
        // When the flag is true the cell becomes visible, but its width is not restored. It keeps
        // whatever width it has at that moment.
        cell.Visible = this._reportUtils.ReportPreferences.SettingsVendita.HasPnc;
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221303), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same rule as PncColumn_BeforePrint, driven by HasCodice.
        /// </summary>
        private void CodeColumn_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTableCell cell = (XRTableCell) sender;
        if (!this._reportUtils.ReportPreferences.SettingsVendita.HasCodice)
        {
          cell.WidthF = 0.0f;
        }
        cell.Visible = this._reportUtils.ReportPreferences.SettingsVendita.HasCodice;
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221314), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same rule as PncColumn_BeforePrint, driven by HasModello.
        /// </summary>
        private void ModelColumn_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTableCell cell = (XRTableCell) sender;
        if (!this._reportUtils.ReportPreferences.SettingsVendita.HasModello)
        {
          cell.WidthF = 0.0f;
        }
        cell.Visible = this._reportUtils.ReportPreferences.SettingsVendita.HasModello;
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221325), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Hides the table's first row when Rtf1 is null or empty. This pairs with the rich-text
        /// handlers, which fill content only when Rtf1 is set.
        /// </summary>
        private void TextTable2_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTable table = (XRTable) sender;
        if (string.IsNullOrEmpty(this._reportUtils.ReportPreferences.Rtf1))
        {
          // Only row zero is affected. A table with no rows throws on Rows[0], and the catch logs
          // it.
          table.Rows[0].Visible = false;
        }

      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221336), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same rule as TextTable2_BeforePrint, for the other text table.
        /// </summary>
        private void TextTable1_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTable table = (XRTable) sender;
        if (string.IsNullOrEmpty(this._reportUtils.ReportPreferences.Rtf1))
        {
          table.Rows[0].Visible = false;
        }

      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221347), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Prints the same total cost as TotalCostLabel_BeforePrint, into the table cell.
        /// </summary>
        private void TotalCostCell_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTableCell cell = (XRTableCell) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) cell.Report.GetCurrentRow();
        cell.Text = this._reportUtils.FormatDec(dataSource.Offerta.GetTotaleImportoCosto(), false).ToString();
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221358), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Prints the margin percent on the undiscounted sales total with no extra costs. A NaN
        /// result leaves the cell text unchanged.
        /// </summary>
        private void MarginCell_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTableCell cell = (XRTableCell) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) cell.Report.GetCurrentRow();
        double margin = this.CalculateMarginPercent(cell, false);
        if (!double.IsNaN(margin))
        {
          cell.Text = this._reportUtils.FormatDec(margin, false).ToString();
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221369), "", ex, 1, true);
      }
    }

    /// <summary>
    /// Returns (1 - cost/sales) * 100 for the control's current offer row. For sales it uses the
    /// discounted total when useDiscountedTotal is set, and the plain sales total otherwise.
    /// includeExtraCosts adds the extra-cost sale and cost sums taken from Offerta to each side.
    /// Example: cost 600 and sales 800 give 25. Adding extras of 200 sale and 100 cost gives 1 -
    /// 700/1000 = 30. Any exception is logged and returns 0.
    /// </summary>
    public double CalculateMarginPercent(XRControl control, bool useDiscountedTotal = false, bool includeExtraCosts = false)
    {
      try
      {
        RptOffertaDataSource dataSource = (RptOffertaDataSource) control.Report.GetCurrentRow();
        double cost = dataSource.Offerta.GetTotaleImportoCosto();
        double sales;

        if (useDiscountedTotal)
        {
          sales = dataSource.Offerta.GetTotaleScontato();
        }
        else
        {
          sales = dataSource.Offerta.GetTotaleImportoVendita();
        }
        if (includeExtraCosts)
        {
          sales += dataSource.Offerta.GetSommaVenditaCostiAggiuntivi();
          cost += dataSource.Offerta.GetSommaCostoCostiAggiuntivi();
        }
        // Zero sales with zero cost gives 0/0 = NaN, which the callers test for. Zero sales with
        // nonzero cost gives an infinity, which is not NaN and reaches FormatDec.
        return (1.0 - cost / sales) * 100.0;
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221380), "", ex, 1, true);
        return 0.0;
      }
    }

        /// <summary>
        /// Prints the net total including the sale value of extra costs.
        /// </summary>
        private void NetTotalWithExtrasLabel_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRLabel label = (XRLabel) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) label.Report.GetCurrentRow();
        double extraSales = this.SumExtraSales(dataSource);
        // Net = sales + extra sales - sales/100 * total discount percent - cash discount, with a
        // null cash discount counting as zero. The percentage discount applies only to product
        // sales, not to the extras. Example: sales 1000, extras 50, discount 10 and cash 20 give
        // 1000 + 50 - 100 - 20 = 930.
        double d = dataSource.Offerta.GetTotaleImportoVendita() + extraSales - dataSource.Offerta.GetTotaleImportoVendita()/100*dataSource.Offerta.GetScontoTotale() - dataSource.Offerta.ScontoCassa.GetValueOrDefault();
        label.Text = this._reportUtils.FormatDec(d, false).ToString();
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221391), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Prints the net total without extras, using the same formula as
        /// NetTotalWithExtrasLabel_BeforePrint.
        /// </summary>
        private void NetTotalLabel_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRLabel label = (XRLabel) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) label.Report.GetCurrentRow();
        // Example: sales 1000, discount 10 and cash 20 give 1000 - 100 - 20 = 880.
        double d = dataSource.Offerta.GetTotaleImportoVendita() - dataSource.Offerta.GetTotaleImportoVendita() / 100 * dataSource.Offerta.GetScontoTotale() - dataSource.Offerta.ScontoCassa.GetValueOrDefault();
        label.Text = this._reportUtils.FormatDec(d, false).ToString();
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221391), "", ex, 1, true);
      }
    }



    /// <summary>
    /// Sums Vendita over the offer's extra costs, treating null values as zero. An empty list gives
    /// 0. A null list or offer throws, is logged, and also returns 0, so callers cannot tell that
    /// case from "no extras".
    /// </summary>
    public double SumExtraSales(RptOffertaDataSource dataSource)
    {
      try
      {
        double val = 0.0;
        foreach (CostoAggiuntivo costoAggiuntivo in dataSource.Offerta.CostiAggiuntivi)
          val += costoAggiuntivo.Vendita.GetValueOrDefault();
        return val;
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221402), "", ex, 1, true);
        return 0.0;
      }
    }

    /// <summary>
    /// Sums Costo over the offer's extra costs, under the same null and error rules as
    /// SumExtraSales.
    /// </summary>
    public double SumExtraCosts(RptOffertaDataSource dataSource)
    {
      try
      {
        double val = 0.0;
        foreach (CostoAggiuntivo costoAggiuntivo in dataSource.Offerta.CostiAggiuntivi)
          val += costoAggiuntivo.Costo.GetValueOrDefault();
        return val;
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221413), "", ex, 1, true);
        return 0.0;
      }
    }

        /// <summary>
        /// Formats the cash discount ScontoCassa through FormatDec and inserts it into a
        /// StringTable format string.
        /// </summary>
        private void CashDiscountCell_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTableCell cell = (XRTableCell) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) cell.Report.GetCurrentRow();
        cell.Text = string.Format(StringTable.GetParameterName(1196787), this._reportUtils.FormatDec(dataSource.Offerta.ScontoCassa, false));
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221424), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Prints the discount amount as sales / 100 * total discount percent; for example, 1000
        /// and 10 give 100.
        /// </summary>
        private void DiscountAmountCell_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTableCell cell = (XRTableCell) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) cell.Report.GetCurrentRow();
        // The formatted amount is appended to a StringTable prefix, and the joined text is then
        // passed to string.Format as its format string.
        cell.Text = string.Format(StringTable.GetParameterName(1196888) + this._reportUtils.FormatDec(dataSource.Offerta.GetTotaleImportoVendita() / 100.0 * dataSource.Offerta.GetScontoTotale(), false));
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221435), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Adds the total discount percent, formatted with a StringTable pattern, to the cell.
        /// </summary>
        private void DiscountPercentCell_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTableCell cell = (XRTableCell) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) cell.Report.GetCurrentRow();
        // The value is appended to whatever text the cell holds at that moment, so the designer
        // caption stays in front of the number.
        cell.Text = cell.Text + string.Format(StringTable.GetParameterName(1196934), dataSource.Offerta.GetScontoTotale());
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221446), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Prints the offer's undiscounted sales total.
        /// </summary>
        private void TotalSalesCell_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRTableCell cell = (XRTableCell) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) cell.Report.GetCurrentRow();
        cell.Text = this._reportUtils.FormatDec(dataSource.Offerta.GetTotaleImportoVendita(), false);
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221457), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Builds a price-list child report over Offerta.Listini, applies the layout override and
        /// PriceListFormatter, and sets it as the source. Unlike the supplier, extra-cost and
        /// sub-row handlers, it has no branch that clears ReportSource for an empty list.
        /// </summary>
        private void PriceListSubreport_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRSubreport subreport = (XRSubreport) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) subreport.Report.GetCurrentRow();
        RptVenditaListini priceListReport = new RptVenditaListini()
        {
          DataSource = dataSource.Offerta.Listini
        };
        this._reportUtils.OverrideReportLayout(StringTable.GetParameterName(1221468), (XtraReport) priceListReport);
        new PriceListFormatter(priceListReport, this._reportUtils);
        subreport.ReportSource = (XtraReport) priceListReport;
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221513), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Builds a sub-row child report only when the offer has children, and clears ReportSource
        /// otherwise.
        /// </summary>
        private void SubRowsSubreport_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRSubreport subreport = (XRSubreport) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) subreport.Report.GetCurrentRow();
        // A null Childrens is checked before Count, so an offer without a children list simply
        // prints no sub-rows.
        if (dataSource.Offerta.Childrens != null && dataSource.Offerta.Childrens.Count > 0)
        {
          RptVenditaSubRighe subRowsReport = new RptVenditaSubRighe()
          {
            DataSource = this.GroupRowsByZone(dataSource.Offerta)
          };
          this._reportUtils.OverrideReportLayout(StringTable.GetParameterName(1215478), (XtraReport) subRowsReport);
          new SalesSubRowsFormatter(subRowsReport, this._reportUtils);
          subreport.ReportSource = (XtraReport) subRowsReport;
        }
        else
        {
          subreport.ReportSource = (XtraReport) null;
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221524), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Builds the zone-totals child report from the same grouping as the sub-rows, without
        /// checking for children first. A null Childrens makes GroupRowsByZone return null, and
        /// that null becomes the DataSource.
        /// </summary>
        private void ZoneTotalsSubreport_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRSubreport subreport = (XRSubreport) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) subreport.Report.GetCurrentRow();
        RptVenditaTotaliZone zoneTotalsReport = new RptVenditaTotaliZone()
        {
          DataSource = this.GroupRowsByZone(dataSource.Offerta)
        };
        this._reportUtils.OverrideReportLayout(StringTable.GetParameterName(1221535), (XtraReport) zoneTotalsReport);
        new SalesTotalsReportBinder(zoneTotalsReport, this._reportUtils);
        subreport.ReportSource = (XtraReport) zoneTotalsReport;
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221586), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Splits the offer's direct children into area rows and other rows, and returns the area
        /// rows in their original order. Every non-area row is moved under one synthetic area row
        /// captioned with the empty-zone resource. That row is appended last, and only if it
        /// received rows. Example: [Z1 area, r1, Z2 area, r2] becomes [Z1, Z2, synthetic holding r1
        /// and r2]. Rows nested inside areas are not inspected.
        /// </summary>
        private List<OffertaRiga> GroupRowsByZone(OffertaTestata offer)
    {
      try
      {
        List<OffertaRiga> offertaRigaList = new List<OffertaRiga>();
        // The synthetic row refers back to the offer. Its offer id is set only when offer is
        // non-null, but a null offer still fails in the loop below, and the catch returns null.
        OffertaRiga offertaRiga = new OffertaRiga()
        {
          DescrizBreve = iQuoteResource.WIN_EmptyZone,
          Tipo = new RowType?(RowType.Area),
          Childrens = new List<OffertaRiga>(),
          RifIdOfferta = offer,
          RifIdOfferta_Id = offer != null ? new Guid?(offer.Id) : new Guid?()
        };
        OffertaRiga childRiga = offertaRiga;
        foreach (OffertaRiga children in offer.Childrens)
        {
          // The split uses TipoRigaGenerico, while the synthetic row is given its type through
          // Tipo.
          if (children.TipoRigaGenerico == RowType.Area)
          {
            offertaRigaList.Add(children);
          }
          else
          {

            // The child rows are added by reference to the synthetic row's list; they are not
            // copied.
            childRiga.Childrens.Add(children);
          }
        }

        // Without this check, an offer made only of area rows would gain an empty synthetic area.
        if (childRiga.Childrens.Count != 0)
          offertaRigaList.Add(childRiga);
        return offertaRigaList;
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221597), "", ex, 1, true);
        return null;
      }
    }

        /// <summary>
        /// Parses the line color and the title background color from the hex strings in
        /// SettingsVendita (for example "#336699"), then styles every control in every band. A
        /// string that FromHtml cannot parse throws before any control is styled, and the catch
        /// logs it.
        /// </summary>
        private void Report_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        Color lineColor = ColorTranslator.FromHtml(this._reportUtils.ReportPreferences.SettingsVendita.ColoreLineaHex);
        Color titleBackColor = ColorTranslator.FromHtml(this._reportUtils.ReportPreferences.SettingsVendita.ColoreSfondoTitoliHex);
        // The sender is cast to RptVenditaTestata, so this handler only works when attached to the
        // report itself.
        foreach (Band band in ((RptVenditaTestata) sender).Bands)
        {
          foreach (SubBand subBand in band.SubBands)
          {
            // Controls in sub-bands are styled before the band's own controls. ApplyStyle is not
            // called on the band object itself.
            foreach (XRControl control in subBand.Controls)
              this.ApplyStyle(control, lineColor, titleBackColor);
          }
          foreach (XRControl control in band)
            this.ApplyStyle(control, lineColor, titleBackColor);
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221608), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Applies the sales font, then localizes texts and applies colors to one control,
        /// recursing into panels.
        /// </summary>
        private void ApplyStyle(XRControl control, Color lineColor, Color titleBackColor)
    {
      try
      {
        this._reportUtils.SetFont(control, this._reportUtils.ReportPreferences.SettingsVendita.Font);
        // The GetType comparison matches exactly XRTable, so a subclass of XRTable takes the
        // non-table branch.
        if (control.GetType() == typeof (XRTable))
        {
          foreach (XRTableRow row in (XRTable) control)
          {
            foreach (XRTableCell cell in row)
            {
              // A cell whose Tag string is non-empty takes its Text from the iQuoteResource
              // resources in _reportUtils.Culture, using the Tag as the key. A null Tag throws on
              // ToString. The catch then skips the rest of this control, including its colors and
              // any remaining cells.
              if (!string.IsNullOrEmpty(cell.Tag.ToString()))
                cell.Text = iQuoteResource.ResourceManager.GetString(cell.Tag.ToString(), this._reportUtils.Culture);
              // One named cell is shown only when HasCostMargin is set. Its visibility is reset on
              // every report print.
              if (cell.Name == StringTable.GetParameterName(1215821))
                cell.Visible = this._reportUtils.ReportPreferences.SettingsVendita.HasCostMargin;
              foreach (XRControl child in cell)
              {
                // Controls placed inside a cell are localized by the same Tag rule, but they do
                // not get their own font or colors here.
                if (!string.IsNullOrEmpty(child.Tag.ToString()))
                  child.Text = iQuoteResource.ResourceManager.GetString(child.Tag.ToString(), this._reportUtils.Culture);
              }
            }
          }
        }
        else
        {
                    // Non-table controls follow the same Tag-to-resource rule on the control
                    // itself.
                    if (!string.IsNullOrEmpty(control.Tag.ToString()))
                        control.Text = iQuoteResource.ResourceManager.GetString(control.Tag.ToString(), this._reportUtils.Culture);
        }
        // Colors are applied after the texts and before recursion, so each nested panel child is
        // colored in its own call.
        this.ApplyColors(control, lineColor, titleBackColor);
        // Only controls whose type is exactly XRPanel are descended into. Tables handle their
        // cells above, and other containers are not walked.
        if (control.GetType() == typeof (XRPanel))
        {
          foreach (XRControl child in control.Controls)
            this.ApplyStyle(child, lineColor, titleBackColor);
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221619), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Matches the control's Name against fixed StringTable names. One named control gets the
        /// line color as both its fore and back color. Three get the line color as their fore color
        /// only. Two get the title background color. Controls with other names keep their colors.
        /// </summary>
        private void ApplyColors(XRControl control, Color lineColor, Color titleBackColor)
    {
      try
      {
        // This visibility rule follows SettingsOfferta rather than SettingsVendita. It runs before
        // the color chain and independently of it.
        if (control.Name == StringTable.GetParameterName(1199942))
          control.Visible = this._reportUtils.ReportPreferences.SettingsOfferta.HasInterruzionePaginaZone;
        string name = control.Name;
        if (name == StringTable.GetParameterName(1210542))
        {
          control.ForeColor = lineColor;
          control.BackColor = lineColor;
        }
        else if (name == StringTable.GetParameterName(1220873) || name == StringTable.GetParameterName(1219786) || name == StringTable.GetParameterName(1219767))
        {
          control.ForeColor = lineColor;
        }
        else if (name == StringTable.GetParameterName(1216714) || name == StringTable.GetParameterName(1216359))
        {
          control.BackColor = titleBackColor;
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221630), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Prints DataModifica. When HasForceDDMMYYYYDateFormat is set, a fixed StringTable format
        /// is used and a missing date sets the text to null. Otherwise a date prints with the short
        /// date pattern of the offer language's culture, and a missing date leaves the text
        /// unchanged.
        /// </summary>
        private void DateLabel1_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRLabel label = (XRLabel) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) label.Report.GetCurrentRow();
        if (this._reportUtils.ReportPreferences.SettingsVendita.HasForceDDMMYYYYDateFormat)
        {
          label.Text = dataSource.Offerta.DataModifica.HasValue ? string.Format(StringTable.GetParameterName(929396), dataSource.Offerta.DataModifica) : null;
        }
        else
        {
          DateTime dateTime;
          if (dataSource.Offerta.DataModifica.HasValue)
          {
            DateTime? dataModifica = dataSource.Offerta.DataModifica;
            dateTime = dataModifica.HasValue ? dataModifica.GetValueOrDefault() : DateTime.Now;
            System.Globalization.CultureInfo cultureInfo = null;
            try
            {
              // A null RifLanguage, or an LCID that .NET does not know, throws here. The bare
              // catch then falls back to LCID 1033, used as the default culture here.
              cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(dataSource.Offerta.RifLanguage.Lcid ?? 1033);
            }
            catch
            {
              cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(1033);
            }
            // Only the pattern comes from the offer culture. ToString without a provider fills in
            // the date separator and any month names from the current thread culture.
            if (cultureInfo != null && cultureInfo.DateTimeFormat != null && cultureInfo.DateTimeFormat.ShortDatePattern != null)
              label.Text = dateTime.ToString(cultureInfo.DateTimeFormat.ShortDatePattern);
            else
              label.Text = dataSource.Offerta.DataModifica.HasValue ? string.Format(StringTable.GetParameterName(929396), dataSource.Offerta.DataModifica) : null;
          }
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221641), "", ex, 1, true);
      }
    }

        /// <summary>
        /// Same rules as DateLabel1_BeforePrint for the second date label, with its own log key.
        /// </summary>
        private void DateLabel2_BeforePrint(object sender, CancelEventArgs e)
    {
      try
      {
        XRLabel label = (XRLabel) sender;
        RptOffertaDataSource dataSource = (RptOffertaDataSource) label.Report.GetCurrentRow();
        if (this._reportUtils.ReportPreferences.SettingsVendita.HasForceDDMMYYYYDateFormat)
        {
          label.Text = dataSource.Offerta.DataModifica.HasValue ? string.Format(StringTable.GetParameterName(929396), dataSource.Offerta.DataModifica) : null;
        }
        else
        {
          DateTime dateTime;
          if (dataSource.Offerta.DataModifica.HasValue)
          {
            DateTime? dataModifica = dataSource.Offerta.DataModifica;
            dateTime = dataModifica.HasValue ? dataModifica.GetValueOrDefault() : DateTime.Now;
            System.Globalization.CultureInfo cultureInfo = null;
            try
            {
              cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(dataSource.Offerta.RifLanguage.Lcid ?? 1033);
            }
            catch
            {
              cultureInfo = System.Globalization.CultureInfo.GetCultureInfo(1033);
            }
            if (cultureInfo != null && cultureInfo.DateTimeFormat != null && cultureInfo.DateTimeFormat.ShortDatePattern != null)
              label.Text = dateTime.ToString(cultureInfo.DateTimeFormat.ShortDatePattern);
            else
              label.Text = dataSource.Offerta.DataModifica.HasValue ? string.Format(StringTable.GetParameterName(929396), dataSource.Offerta.DataModifica) : null;
          }
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221652), "", ex, 1, true);
      }
    }

    /// <summary>
    /// Removes every handler the constructor added, looking the controls up again by the same
    /// names. Removing a newly created delegate works because delegates compare equal by target and
    /// method. The report is then disposed and the field cleared. The direct casts behave as in the
    /// constructor, so a type mismatch stops the removals, skips the disposal and leaves the field
    /// set.
    /// </summary>
    public void Dispose()
    {
      try
      {
        if (this.report != null)
        {
          // The report-level handler is removed first, so no band styling runs against a report
          // that is being torn down.
          this.report.BeforePrint -= new BeforePrintEventHandler(this.Report_BeforePrint);
          XRSubreport priceListSubreport = (XRSubreport) this.report.FindControl(StringTable.GetParameterName(1220933), false);
          if (priceListSubreport != null)
          {
            priceListSubreport.BeforePrint -= new BeforePrintEventHandler(this.PriceListSubreport_BeforePrint);
          }
          XRSubreport subRowsSubreport = (XRSubreport) this.report.FindControl(StringTable.GetParameterName(1214207), false);
          if (subRowsSubreport != null)
          {
            subRowsSubreport.BeforePrint -= new BeforePrintEventHandler(this.SubRowsSubreport_BeforePrint);
          }
          XRSubreport zoneTotalsSubreport = (XRSubreport) this.report.FindControl(StringTable.GetParameterName(1220890), false);
          if (zoneTotalsSubreport != null)
          {
            zoneTotalsSubreport.BeforePrint -= new BeforePrintEventHandler(this.ZoneTotalsSubreport_BeforePrint);
          }
          XRSubreport extraCostsSubreport = (XRSubreport) this.report.FindControl(StringTable.GetParameterName(1196302), false);
          if (extraCostsSubreport != null)
          {
            extraCostsSubreport.BeforePrint -= new BeforePrintEventHandler(this.ExtraCostsSubreport_BeforePrint);
          }
          XRSubreport supplierSubreport = (XRSubreport) this.report.FindControl(StringTable.GetParameterName(1219188), false);
          if (supplierSubreport != null)
          {
            supplierSubreport.BeforePrint -= new BeforePrintEventHandler(this.SupplierSubreport_BeforePrint);
          }
          XRPageBreak supplierPageBreak = (XRPageBreak) this.report.FindControl(StringTable.GetParameterName(1219161), false);
          if (supplierPageBreak != null)
          {
            supplierPageBreak.BeforePrint -= new BeforePrintEventHandler(this.SupplierPageBreak_BeforePrint);
          }
          XRTableCell totalSalesCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1214065), false);
          if (totalSalesCell != null)
          {
            totalSalesCell.BeforePrint -= new BeforePrintEventHandler(this.TotalSalesCell_BeforePrint);
          }
          XRTableCell discountPercentCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1220385), false);
          if (discountPercentCell != null)
          {
            discountPercentCell.BeforePrint -= new BeforePrintEventHandler(this.DiscountPercentCell_BeforePrint);
          }
          XRTableCell discountAmountCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1220552), false);
          if (discountAmountCell != null)
          {
            discountAmountCell.BeforePrint -= new BeforePrintEventHandler(this.DiscountAmountCell_BeforePrint);
          }
          XRTableCell cashDiscountCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1220797), false);
          if (cashDiscountCell != null)
          {
            cashDiscountCell.BeforePrint -= new BeforePrintEventHandler(this.CashDiscountCell_BeforePrint);
          }
          XRTableCell marginCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1214450), false);
          if (marginCell != null)
          {
            marginCell.BeforePrint -= new BeforePrintEventHandler(this.MarginCell_BeforePrint);
          }
          XRTableCell totalCostCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1220305), false);
          if (totalCostCell != null)
          {
            totalCostCell.BeforePrint -= new BeforePrintEventHandler(this.TotalCostCell_BeforePrint);
          }
          XRTableCell modelColumn = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1191026), false);
          if (modelColumn != null)
          {
            modelColumn.BeforePrint -= new BeforePrintEventHandler(this.ModelColumn_BeforePrint);
          }
          XRTableCell codeColumn = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1190993), false);
          if (codeColumn != null)
          {
            codeColumn.BeforePrint -= new BeforePrintEventHandler(this.CodeColumn_BeforePrint);
          }
          XRTableCell pncColumn = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1215680), false);
          if (pncColumn != null)
          {
            pncColumn.BeforePrint -= new BeforePrintEventHandler(this.PncColumn_BeforePrint);
          }
          XRTableCell dimensionsHeaderCell = (XRTableCell) this.report.FindControl(StringTable.GetParameterName(1215714), false);
          if (dimensionsHeaderCell != null)
          {
            dimensionsHeaderCell.BeforePrint -= new BeforePrintEventHandler(this.DimensionsHeaderCell_BeforePrint);
          }
          XRLabel netTotalWithExtrasLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219612), false);
          if (netTotalWithExtrasLabel != null)
          {
            netTotalWithExtrasLabel.BeforePrint -= new BeforePrintEventHandler(this.NetTotalWithExtrasLabel_BeforePrint);
          }
          XRLabel netTotalLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219027), false);
          if (netTotalLabel != null)
          {
            netTotalLabel.BeforePrint -= new BeforePrintEventHandler(this.NetTotalLabel_BeforePrint);
          }
          XRLabel marginWithExtrasLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219728), false);
          if (marginWithExtrasLabel != null)
          {
            marginWithExtrasLabel.BeforePrint -= new BeforePrintEventHandler(this.MarginWithExtrasLabel_BeforePrint);
          }
          XRLabel discountedMarginLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219098), false);
          if (discountedMarginLabel != null)
          {
            discountedMarginLabel.BeforePrint -= new BeforePrintEventHandler(this.DiscountedMarginLabel_BeforePrint);
          }
          XRLabel totalCostWithExtrasLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219416), false);
          if (totalCostWithExtrasLabel != null)
          {
            totalCostWithExtrasLabel.BeforePrint -= new BeforePrintEventHandler(this.TotalCostWithExtrasLabel_BeforePrint);
          }
          XRLabel totalCostLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218905), false);
          if (totalCostLabel != null)
          {
            totalCostLabel.BeforePrint -= new BeforePrintEventHandler(this.TotalCostLabel_BeforePrint);
          }
          XRLabel listTotalSummaryLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1220348), false);
          if (listTotalSummaryLabel != null)
          {
            listTotalSummaryLabel.BeforePrint -= new BeforePrintEventHandler(this.ListTotalSummaryLabel_BeforePrint);
          }
          XRLabel listTotalLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1219471), false);
          if (listTotalLabel != null)
          {
            listTotalLabel.BeforePrint -= new BeforePrintEventHandler(this.ListTotalLabel_BeforePrint);
          }
          // The shared list-total handler has to be removed from this second label as well,
          // matching its double subscription in the constructor.
          XRLabel listTotalAltLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218964), false);
          if (listTotalAltLabel != null)
          {
            listTotalAltLabel.BeforePrint -= new BeforePrintEventHandler(this.ListTotalLabel_BeforePrint);
          }

          XRTable textTable1 = (XRTable) this.report.FindControl(StringTable.GetParameterName(1216570), false);
          if (textTable1 != null)
          {
            textTable1.BeforePrint -= new BeforePrintEventHandler(this.TextTable1_BeforePrint);
          }
          XRTable textTable2 = (XRTable) this.report.FindControl(StringTable.GetParameterName(1216183), false);
          if (textTable2 != null)
          {
            textTable2.BeforePrint -= new BeforePrintEventHandler(this.TextTable2_BeforePrint);
          }
          XRRichText richText1 = (XRRichText) this.report.FindControl(StringTable.GetParameterName(1216245), false);
          if (richText1 != null)
          {
            richText1.BeforePrint -= new BeforePrintEventHandler(this.RichText1_BeforePrint);
          }
          XRRichText richText2 = (XRRichText) this.report.FindControl(StringTable.GetParameterName(1190659), false);
          if (richText2 != null)
          {
            richText2.BeforePrint -= new BeforePrintEventHandler(this.RichText2_BeforePrint);
          }
          XRLabel offerCodeLabel = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1198588), false);
          if (offerCodeLabel != null)
          {
            offerCodeLabel.BeforePrint -= new BeforePrintEventHandler(this.OfferCodeLabel_BeforePrint);
          }
          XRLabel fontLabel1 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217132), false);
          if (fontLabel1 != null)
          {
            fontLabel1.BeforePrint -= new BeforePrintEventHandler(this.FontLabel1_BeforePrint);
          }
          XRLabel fontLabel2 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218067), false);
          if (fontLabel2 != null)
          {
            fontLabel2.BeforePrint -= new BeforePrintEventHandler(this.FontLabel2_BeforePrint);
          }
          XRLabel fontLabel3 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217238), false);
          if (fontLabel3 != null)
          {
            fontLabel3.BeforePrint -= new BeforePrintEventHandler(this.FontLabel3_BeforePrint);
          }
          XRLabel fontLabel4 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218135), false);
          if (fontLabel4 != null)
          {
            fontLabel4.BeforePrint -= new BeforePrintEventHandler(this.FontLabel4_BeforePrint);
          }
          XRLabel fontLabel5 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217434), false);
          if (fontLabel5 != null)
          {
            fontLabel5.BeforePrint -= new BeforePrintEventHandler(this.FontLabel5_BeforePrint);
          }
          XRLabel fontLabel6 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218360), false);
          if (fontLabel6 != null)
          {
            fontLabel6.BeforePrint -= new BeforePrintEventHandler(this.FontLabel6_BeforePrint);
          }
          XRLabel fontLabel7 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217614), false);
          if (fontLabel7 != null)
          {
            fontLabel7.BeforePrint -= new BeforePrintEventHandler(this.FontLabel7_BeforePrint);
          }
          XRLabel fontLabel8 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218610), false);
          if (fontLabel8 != null)
          {
            fontLabel8.BeforePrint -= new BeforePrintEventHandler(this.FontLabel8_BeforePrint);
          }
          XRLabel fontLabel9 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217745), false);
          if (fontLabel9 != null)
          {
            fontLabel9.BeforePrint -= new BeforePrintEventHandler(this.FontLabel9_BeforePrint);
          }
          XRLabel fontLabel10 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1218805), false);
          if (fontLabel10 != null)
          {
            fontLabel10.BeforePrint -= new BeforePrintEventHandler(this.FontLabel10_BeforePrint);
          }
          XRLabel fontLabel11 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1217910), false);
          if (fontLabel11 != null)
          {
            fontLabel11.BeforePrint -= new BeforePrintEventHandler(this.FontLabel11_BeforePrint);
          }
          XRLabel dateLabel1 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1191424), false);
          if (dateLabel1 != null)
          {
            dateLabel1.BeforePrint -= new BeforePrintEventHandler(this.DateLabel1_BeforePrint);
          }
          XRLabel dateLabel2 = (XRLabel) this.report.FindControl(StringTable.GetParameterName(1216888), false);
          if (dateLabel2 != null)
          {
            dateLabel2.BeforePrint -= new BeforePrintEventHandler(this.DateLabel2_BeforePrint);
          }
          // The binder owns the report, so the report is disposed here.
          this.report.Dispose();
          // Clearing the field makes the SalesReport property return null.
          this.report = (RptVenditaTestata) null;
        }
      }
      catch (Exception ex)
      {
        new WriteLog().WriteToLog(StringTable.GetParameterName(1221663), "", ex, 1, true);
      }
    }

  }
}
