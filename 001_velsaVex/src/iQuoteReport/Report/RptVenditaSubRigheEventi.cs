namespace iQuoteReport.Report;

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.XtraReports.UI;
using iQuoteReport.Structure;
using iQuoteResources;
using System.Collections.Generic;
using velsaVex.Helper;
using iQuoteSQLiteManager;
using velsaVex.Models;

/// <summary>
/// Event layer for one RptVenditaSubRighe instance; inherits _reportUtils and the measuring and
/// autoscale hooks from RptBaseEventi, overriding the latter two below.
/// </summary>
internal class RptVenditaSubRigheEventi : RptBaseEventi, IDisposable
{
    /// <summary>
    /// The report whose controls carry this instance's handlers; set once in the constructor and
    /// cleared by Dispose, after which Rpt returns null.
    /// </summary>
    private RptVenditaSubRighe? rpt;

    public RptVenditaSubRighe? Rpt
    {
        get { return this.rpt; }
    }

    /// <summary>
    /// Subscribes handlers by control name. FindControl returns null when the name is absent, and
    /// the pattern match then skips that subscription, so the layout decides which behaviours are
    /// active.
    /// </summary>
    public RptVenditaSubRigheEventi(RptVenditaSubRighe rpt, Utils reportUtils) : base(reportUtils)
    {
        try
        {
            this.rpt = rpt;
            // The report-level handler is attached first; it styles every control before any
            // per-control handler runs for the rows.
            rpt.BeforePrint += Rpt_BeforePrint;

            if (rpt.FindControl("SubBandSubRighe", false) is Band SubBandSubRighe)
                SubBandSubRighe.BeforePrint += SubBandSubRighe_BeforePrint;
            if (rpt.FindControl("SubBandTotaleArea", false) is Band SubBandTotaleArea)
                SubBandTotaleArea.BeforePrint += SubBandTotaleArea_BeforePrint;
            if (rpt.FindControl("SubBandTotalePosizione", false) is Band SubBandTotalePosizione)
                SubBandTotalePosizione.BeforePrint += SubBandTotalePosizione_BeforePrint;
            if (rpt.FindControl("SubreportSubrighe", false) is XRSubreport SubreportSubrighe)
                SubreportSubrighe.BeforePrint += SubreportSubrighe_BeforePrint;

            if (rpt.FindControl("TableZona", false) is XRTable TableZona)
                TableZona.BeforePrint += TableZona_BeforePrint;
            if (rpt.FindControl("TableDatiRigaOfferta", false) is XRTable TableDatiRigaOfferta)
                TableDatiRigaOfferta.BeforePrint += TableDatiRigaOfferta_BeforePrint;
            
            if (rpt.FindControl("CellaLabelTotaleArea", false) is XRTableCell CellaLabelTotaleArea)
                CellaLabelTotaleArea.BeforePrint += CellaLabelTotaleArea_BeforePrint;
            if (rpt.FindControl("CellaLabelTotaleMargine", false) is XRTableCell CellaLabelTotaleMargine)
                CellaLabelTotaleMargine.BeforePrint += CellaLabelTotaleMargine_BeforePrint;
            if (rpt.FindControl("CellaLabelTotalePosizione", false) is XRTableCell CellaLabelTotalePosizione)
                CellaLabelTotalePosizione.BeforePrint += CellaLabelTotalePosizione_BeforePrint;
            if (rpt.FindControl("CellaLabelTotaleMarginePosizione", false) is XRTableCell
                CellaLabelTotaleMarginePosizione)
                CellaLabelTotaleMarginePosizione.BeforePrint += CellaLabelTotaleMarginePosizione_BeforePrint;

            if (rpt.FindControl("CellaLabelDescrizione", false) is XRTableCell CellaLabelDescrizione)
                CellaLabelDescrizione.BeforePrint += CellaLabelDescrizione_BeforePrint;

            if (rpt.FindControl("CellaDescrizioneZona", false) is XRTableCell CellaDescrizioneZona)
                CellaDescrizioneZona.BeforePrint += CellaDescrizioneZona_BeforePrint;

            if (rpt.FindControl("CellaLabelMarchio", false) is XRTableCell CellaLabelMarchio)
                CellaLabelMarchio.BeforePrint += CellaLabelMarchio_BeforePrint;

            if (rpt.FindControl("CellaLabelModello", false) is XRTableCell CellaLabelModello)
                CellaLabelModello.BeforePrint += CellaLabelModello_BeforePrint;

            if (rpt.FindControl("CellaLabelCodice", false) is XRTableCell CellaLabelCodice)
                CellaLabelCodice.BeforePrint += CellaLabelCodice_BeforePrint;

            if (rpt.FindControl("CellaLabelPnc", false) is XRTableCell CellaLabelPnc)
                CellaLabelPnc.BeforePrint += CellaLabelPnc_BeforePrint;

            if (rpt.FindControl("CellaLabelDimensioni", false) is XRTableCell CellaLabelDimensioni)
                CellaLabelDimensioni.BeforePrint += CellaLabelDimensioni_BeforePrint;

            if (rpt.FindControl("CellaLabelCostoUnitario", false) is XRTableCell CellaLabelCostoUnitario)
                CellaLabelCostoUnitario.BeforePrint += CellaLabelCostoUnitario_BeforePrint;

            if (rpt.FindControl("CellaLabelListinoUnitario", false) is XRTableCell CellaLabelListinoUnitario)
                CellaLabelListinoUnitario.BeforePrint += CellaLabelListinoUnitario_BeforePrint;

            if (rpt.FindControl("CellaLabelScontiRicarichi", false) is XRTableCell CellaLabelScontiRicarichi)
                CellaLabelScontiRicarichi.BeforePrint += CellaLabelScontiRicarichi_BeforePrint;

            if (rpt.FindControl("CellaLabelPrezzoNettoUnita", false) is XRTableCell CellaLabelPrezzoNettoUnita)
                CellaLabelPrezzoNettoUnita.BeforePrint += CellaLabelPrezzoNettoUnita_BeforePrint;

            if (rpt.FindControl("CellaLabelPrezzoNettoTotale", false) is XRTableCell CellaLabelPrezzoNettoTotale)
                CellaLabelPrezzoNettoTotale.BeforePrint += CellaLabelPrezzoNettoTotale_BeforePrint;

            if (rpt.FindControl("CellaLabelMargine", false) is XRTableCell CellaLabelMargine)
                CellaLabelMargine.BeforePrint += CellaLabelMargine_BeforePrint;

            if (rpt.FindControl("CellaLabelMargineAcquisto", false) is XRTableCell CellaLabelMargineAcquisto)
                CellaLabelMargineAcquisto.BeforePrint += CellaLabelMargineAcquisto_BeforePrint;
            
            if (rpt.FindControl("LabelTipoRiga", false) is XRLabel LabelTipoRiga)
                LabelTipoRiga.BeforePrint += LabelTipoRiga_BeforePrint;
        }
        catch (Exception ex)
        {
            // An exception here stops the remaining subscriptions, so controls after the failing
            // lookup keep their designer behaviour while earlier ones stay wired.
            new WriteLog().WriteToLog("04695", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Builds the "width x depth x height" text for the current row and stores it both on the cell
    /// and back on the row's Dimensioni property.
    /// </summary>
    private void CellaLabelDimensioni_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            // Long-text policy shared by most cells: Resize shrinks the font until the text fits
            // the cell width, Truncate turns off word wrap so the text stays on one line, and any
            // other value leaves the cell as designed.
            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }

            // The current row must be an OffertaRiga; any other data source item makes the cast
            // throw, and the catch below only logs it.
            OffertaRiga riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            // Passed to ToFractions for dimensions whose unit asks for fractional display.
            int numeriDopoLaVirgola = 16;

            // Decimal places kept when a unit uses decimal numbers.
            int decimali = 2;

            // Each dimension is formatted by its own unit: fraction text if ShowAsFraction,
            // otherwise rounded to 2 places away from zero if UseDecimalNumber, otherwise the raw
            // double. A null dimension prints as 0. For example 0.125 with UseDecimalNumber
            // becomes 0.13, and widths 80, 60.5, 90 without fractions give "80x60.5x90", with the
            // decimal separator following the current culture.
            riga.Dimensioni =
                $"{(riga.U_Larghezza.ShowAsFraction ? riga.UC_Larghezza.GetValueOrDefault().ToFractions(numeriDopoLaVirgola) : (riga.U_Larghezza.UseDecimalNumber ? Math.Round(riga.UC_Larghezza.GetValueOrDefault(), decimali, MidpointRounding.AwayFromZero).ToString() : riga.UC_Larghezza.GetValueOrDefault().ToString()))}" +
                $"x{(riga.U_Profondita.ShowAsFraction ? riga.UC_Profondita.GetValueOrDefault().ToFractions(numeriDopoLaVirgola) : (riga.U_Profondita.UseDecimalNumber ? Math.Round(riga.UC_Profondita.GetValueOrDefault(), decimali, MidpointRounding.AwayFromZero).ToString() : riga.UC_Profondita.GetValueOrDefault().ToString()))}" +
                $"x{(riga.U_Altezza.ShowAsFraction ? riga.UC_Altezza.GetValueOrDefault().ToFractions(numeriDopoLaVirgola) : (riga.U_Altezza.UseDecimalNumber ? Math.Round(riga.UC_Altezza.GetValueOrDefault(), decimali, MidpointRounding.AwayFromZero).ToString() : riga.UC_Altezza.GetValueOrDefault().ToString()))}";

            cell.Text = riga.Dimensioni;
        } catch (Exception ex)
        {
            new WriteLog().WriteToLog("05748", "", ex, 1, true);
        }
    }
    /// <summary>
    /// Shows a short coloured badge for the row kind: blue for accessories, red for items, silver
    /// for notes and shelves; plain items and zone or configuration rows get no badge at all.
    /// </summary>
    private void LabelTipoRiga_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRLabel label = (XRLabel)sender;

            OffertaRiga riga = (OffertaRiga)label.Report.GetCurrentRow()!;

            // Cancelling BeforePrint suppresses the label for this row only.
            if (riga.Tipo.GetValueOrDefault() == RowType.Item || riga.IsZonaOrConfigurazione)
            {
                e.Cancel = true;
                return;
            }

            // The type checks are independent ifs rather than else-ifs, so a later matching block
            // overwrites colour and text set by an earlier one; an accessory type without a
            // matching case keeps the blue colour but whatever text the label already had.
            if (riga.IsAccessorio)
            {
                label.BackColor = Color.DodgerBlue;
                if (riga.Tipo.GetValueOrDefault() == RowType.Accessory_Existing)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsExisting", this._reportUtils.Culture);
                if (riga.Tipo.GetValueOrDefault() == RowType.Accessory_Alternative)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsAlternative", this._reportUtils.Culture);
                if (riga.Tipo.GetValueOrDefault() == RowType.Accessory_Alternative_Special)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsSpecialAlternative", this._reportUtils.Culture);
                if (riga.Tipo.GetValueOrDefault() == RowType.Accessory_Optional)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsOptional", this._reportUtils.Culture);
                if (riga.Tipo.GetValueOrDefault() == RowType.Accessory_Optional_Special)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsSpecialOptional", this._reportUtils.Culture);
                if (riga.Tipo.GetValueOrDefault() == RowType.Accessory_Special)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsSpecial", this._reportUtils.Culture);
                if (riga.Tipo.GetValueOrDefault() == RowType.Accessory_AddingCost)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsAddingCost", this._reportUtils.Culture);
            }

            // Same mapping for item variants, which use the same localized initials as accessories
            // and differ only in colour; there is no AddingCost case here.
            if (riga.IsArticolo)
            {
                label.BackColor = Color.Red;
                if (riga.Tipo.GetValueOrDefault() == RowType.Item_Existing)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsExisting", this._reportUtils.Culture);
                if (riga.Tipo.GetValueOrDefault() == RowType.Item_Alternative)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsAlternative", this._reportUtils.Culture);
                if (riga.Tipo.GetValueOrDefault() == RowType.Item_Alternative_Special)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsSpecialAlternative", this._reportUtils.Culture);
                if (riga.Tipo.GetValueOrDefault() == RowType.Item_Optional)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsOptional", this._reportUtils.Culture);
                if (riga.Tipo.GetValueOrDefault() == RowType.Item_Optional_Special)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsSpecialOptional", this._reportUtils.Culture);
                if (riga.Tipo.GetValueOrDefault() == RowType.Item_Special)
                    label.Text = this._reportUtils.GetEtichetta("RPT_InitialsSpecial", this._reportUtils.Culture);
            }

            // Notes and shelves are recognised through TipoRigaGenerico rather than Tipo, and they
            // share the silver background.
            if (riga.TipoRigaGenerico == RowType.Note)
            {
                label.BackColor = Color.Silver;
                label.Text = this._reportUtils.GetEtichetta("RPT_InitialsNotes", this._reportUtils.Culture);
            }

            if (riga.TipoRigaGenerico == RowType.Shelf)
            {
                label.BackColor = Color.Silver;
                label.Text = this._reportUtils.GetEtichetta("RPT_InitialsShelf", this._reportUtils.Culture);
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04696", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Shrinks the control's font in 0.1-point steps until the measured text width is no larger
    /// than the control's own width. For example, a text measuring 120 units in a cell 100 units
    /// wide at 10 pt keeps shrinking until it fits, possibly near 8.3 pt. Every pass builds a new
    /// DXFont with the same name and style.
    /// </summary>
    protected override void AutoscaleControlText(XRControl control)
    {
        try
        {
            // Holds the control's width, in report units, as the limit the text must fit inside.
            float maxHeight = control.SizeF.Width;

            // The unit comes from the root report, so the measurement is expressed in the same
            // units as SizeF. If measuring fails, MeasureTextWidthPixels returns 0, which ends the
            // loop.
            while (this.MeasureTextWidthPixels(((XtraReport)control.Report.Report).ReportUnit, control.Text, (Font)control.Font) > maxHeight)
            {
                control.Font = new DXFont(control.Font.Name, control.Font.Size - 0.1f, control.Font.Style);
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04697", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Measures a string's width on a screen-based Graphics and converts it to report units: tenths
    /// of a millimetre, or hundredths of an inch for any other unit. For example, a text 1.2 inches
    /// wide returns 120.
    /// </summary>
    protected override float MeasureTextWidthPixels(ReportUnit unit, string text, Font font)
    {
        try
        {
            // A Graphics for the desktop window handle serves only as a measuring surface; nothing
            // is drawn on it.
            Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);

            // Despite its name, this holds the scale factor from the Graphics page unit to the
            // report unit: 10 or 100.
            int oneInch = 0;

            // Tenths of a millimetre: the text is measured in millimetres and multiplied by 10. Any
            // other unit: it is measured in inches and multiplied by 100.
            if (unit == ReportUnit.TenthsOfAMillimeter)
            {
                graphics.PageUnit = GraphicsUnit.Millimeter;
                oneInch = 10;
            }
            else
            {
                graphics.PageUnit = GraphicsUnit.Inch;
                oneInch = 100;
            }
            
            SizeF textSizeF = graphics.MeasureString(text, font);

            // The Graphics is released before returning because a new one is created on every
            // call, and AutoscaleControlText may call this many times per cell.
            graphics.Dispose();

            return textSizeF.Width * oneInch;
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04698", "", ex, 1, true);
            // Returning 0 on failure makes any caller's shrink loop see the text as fitting.
            return 0;
        }
    }

    /// <summary>
    /// Prints the row's total discount including markups with its sign flipped; for example, a
    /// stored value of 15 prints as -15. The text is set before autoscaling, so Resize measures the
    /// final value.
    /// </summary>
    private void CellaLabelScontiRicarichi_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            OffertaRiga riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            double valore = riga.ScontoTotaleConMaggiorazioni.GetValueOrDefault();

            // A NaN total is shown as 0 rather than as NaN text.
            if (double.IsNaN(valore))
                valore = 0;

            valore = valore * -1;

            cell.Text = string.Format("{0}", this._reportUtils.FormatDec(valore));

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04699", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Applies only the long-text policy; the cell's text comes from the layout's own binding.
    /// </summary>
    private void CellaLabelMarchio_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04700", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Uppercasing happens before the long-text policy, so Resize measures the text as it will
    /// actually print.
    /// </summary>
    private void CellaLabelDescrizione_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            if(this._reportUtils.prt.SettingsVendita.UseUpperCaseDesc)
                cell.Text = cell.Text?.ToUpper();

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04701", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Uppercases the zone description when configured, without any long-text handling. This
    /// handler uses the same log code as the description handler.
    /// </summary>
    private void CellaDescrizioneZona_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            if(this._reportUtils.prt.SettingsVendita.UseUpperCaseDesc)
                cell.Text = cell.Text?.ToUpper();
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04701", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Shows the row's sales margin through FormatDec, then applies the long-text policy to the new
    /// text.
    /// </summary>
    private void CellaLabelMargine_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            var riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            cell.Text = this._reportUtils.FormatDec(riga.MargineVendita);

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04702", "", ex, 1, true);
        }
    }
    /// <summary>
    /// Shows the purchase margin. Whether the cell is visible at all is decided in AnalizeControl
    /// through HasCostMargin.
    /// </summary>
    private void CellaLabelMargineAcquisto_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            var riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            cell.Text = this._reportUtils.FormatDec(riga.MargineAcquisto);

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04702", "", ex, 1, true);
        }
    }

    /// <summary>
    /// In this and the next three price handlers, the long-text policy runs before the row's value
    /// is written into the cell.
    /// </summary>
    private void CellaLabelPrezzoNettoTotale_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }

            var riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            cell.Text = this._reportUtils.FormatDec(riga.ImportoTotale);
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04703", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Shows the row's unit amount.
    /// </summary>
    private void CellaLabelPrezzoNettoUnita_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }

            var riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            cell.Text = this._reportUtils.FormatDec(riga.ImportoUnitario);
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04704", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Shows the list amount, passing true as FormatDec's second argument, as the cost handler
    /// below also does.
    /// </summary>
    private void CellaLabelListinoUnitario_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }

            var riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            cell.Text = this._reportUtils.FormatDec(riga.ImportoListino, true);
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04705", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Shows the purchase amount.
    /// </summary>
    private void CellaLabelCostoUnitario_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }

            var riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            cell.Text = this._reportUtils.FormatDec(riga.ImportoAcquisto, true);
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04706", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Shows the code column only when HasCodice is set.
    /// </summary>
    private void CellaLabelCodice_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }

            if (!this._reportUtils.prt.SettingsVendita.HasCodice)
            {
                // Zeroing the width as well as hiding the cell keeps the hidden column from
                // leaving an empty gap in the row.
                cell.WidthF = 0;
            }
            cell.Visible = this._reportUtils.prt.SettingsVendita.HasCodice;
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04707", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Same show or hide-and-collapse rule as the code cell, driven by HasModello.
    /// </summary>
    private void CellaLabelModello_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }

            if (!this._reportUtils.prt.SettingsVendita.HasModello)
                cell.WidthF = 0;

            cell.Visible = this._reportUtils.prt.SettingsVendita.HasModello;
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04708", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Same show or hide-and-collapse rule, driven by HasPnc.
    /// </summary>
    private void CellaLabelPnc_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            switch (this._reportUtils.prt.SettingsVendita.GestioneTestiLunghi)
            {
                case Utils.LongTextStyle.Resize:
                    AutoscaleControlText(cell);
                    break;
                case Utils.LongTextStyle.Truncate:
                    cell.WordWrap = false;
                    break;
                default:
                    break;
            }

            if (!this._reportUtils.prt.SettingsVendita.HasPnc)
                cell.WidthF = 0;

            cell.Visible = this._reportUtils.prt.SettingsVendita.HasPnc;
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04709", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Margin percentage over the row together with its children: (1 - cost / sale) * 100. For
    /// example, sale 200 and cost 150 give 25.
    /// </summary>
    private void CellaLabelTotaleMargine_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            var riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            double totalePrezzoVendita = riga.GetTotaleImportoVenditaWithChildrens(true);

            double totalePrezzoAcquisto = riga.GetTotaleImportoCostoWithChildrens();

            // With a zero sale total the cell keeps its previous text instead of showing an
            // infinite or NaN percentage.
            if (totalePrezzoVendita != 0)
                cell.Text = this._reportUtils.FormatDec((1 - totalePrezzoAcquisto / totalePrezzoVendita) * 100);
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04710", "", ex, 1, true);
        }
    }
    /// <summary>
    /// Same percentage, computed over the parent row and all of its children, so every child of one
    /// parent shows the position total.
    /// </summary>
    private void CellaLabelTotaleMarginePosizione_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            var riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            // A row without a parent yields 0 for both totals, so the zero check below leaves the
            // cell untouched.
            double totalePrezzoVendita = riga.Parent?.GetTotaleImportoVenditaWithChildrens(true)??0;

            double totalePrezzoAcquisto = riga.Parent?.GetTotaleImportoCostoWithChildrens() ?? 0;

            if (totalePrezzoVendita != 0)
                cell.Text = this._reportUtils.FormatDec((1 - totalePrezzoAcquisto / totalePrezzoVendita) * 100);
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04710", "", ex, 1, true);
        }
    }
    /// <summary>
    /// Averages MargineAcquisto over the direct children of an Area row, ignoring null and zero
    /// values. For example, children with 10, null, 0 and 20 give 15. Any other row type, an Area
    /// without children, or children without usable values return 0, as do errors.
    /// </summary>
    public double GetMediaMargine(OffertaRiga Riga)
    {
        try
        {
            double tot = 0;
            int numElementi = 0;

            if (Riga.TipoRigaGenerico == RowType.Area && Riga.Childrens.Count != 0)
            {
                foreach (OffertaRiga item in Riga.Childrens)
                {
                    if (item.MargineAcquisto != 0 && item.MargineAcquisto != null)
                    {
                        tot += item.MargineAcquisto ?? 0;
                        numElementi += 1;
                    }
                }

                if (numElementi != 0)
                    return tot / numElementi;
            }

            return 0;
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04711", "", ex, 1, true);
            return 0;
        }
    }

    /// <summary>
    /// Shows the sale total of the row including its children.
    /// </summary>
    private void CellaLabelTotaleArea_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            var riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            cell.Text = this._reportUtils.FormatDec(riga.GetTotaleImportoVenditaWithChildrens(true)).ToString();
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04712", "", ex, 1, true);
        }
    }
    /// <summary>
    /// Shows the parent's sale total including all its children, or 0 when the row has no parent.
    /// </summary>
    private void CellaLabelTotalePosizione_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            XRTableCell cell = (XRTableCell)sender;

            var riga = (OffertaRiga)cell.Report.GetCurrentRow()!;

            cell.Text = this._reportUtils.FormatDec(riga.Parent?.GetTotaleImportoVenditaWithChildrens(true)?? 0).ToString();
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04712", "", ex, 1, true);
        }
    }

    /// <summary>
    /// The area-total sub-band prints only for zone or configuration rows.
    /// </summary>
    private void SubBandTotaleArea_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            var subBand = (Band)sender;

            var riga = (OffertaRiga)subBand.Report.GetCurrentRow()!;

            if (!riga.IsZonaOrConfigurazione)
            {
                e.Cancel = true;
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04713", "", ex, 1, true);
        }
    }
    /// <summary>
    /// The position-total sub-band prints only when HasTotalPosition is enabled, the row is an
    /// accessory or additional cost, and it is the last child of its parent by Id, so the total
    /// appears once, after the position's final accessory.
    /// </summary>
    private void SubBandTotalePosizione_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            var subBand = (Band)sender;

            var riga = (OffertaRiga)subBand.Report.GetCurrentRow()!;

            // For a row without a parent, the Id comparison against null is true, so the band is
            // cancelled.
            if (!this._reportUtils.prt.SettingsVendita.HasTotalPosition || (!riga.IsAccessorio && !riga.IsCostoAggiuntivo) ||
                (riga.Parent?.Childrens?.Last()?.Id != riga.Id))
            {
                e.Cancel = true;
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04713", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Suppresses the sub-band that hosts the nested subreport when the row has no children,
    /// whether Childrens is null or empty.
    /// </summary>
    private void SubBandSubRighe_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            var subBand = (Band)sender;

            var riga = (OffertaRiga)subBand.Report.GetCurrentRow()!;

            if (riga.Childrens == null || riga.Childrens.Count == 0)
            {
                e.Cancel = true;
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04714", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Hides the first table row, which holds the data columns, for zone or configuration rows; the
    /// table assumes it has at least one row.
    /// </summary>
    private void TableDatiRigaOfferta_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            var table = (XRTable)sender;

            var riga = (OffertaRiga)table.Report.GetCurrentRow()!;

            table.Rows[0].Visible = !riga.IsZonaOrConfigurazione;
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04715", "", ex, 1, true);
        }
    }

    /// <summary>
    /// The zone header row is shown only for Area rows, so zone headers and data rows never appear
    /// together on the same line.
    /// </summary>
    private void TableZona_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            var table = (XRTable)sender;

            var riga = (OffertaRiga)table.Report.GetCurrentRow()!;

            table.Rows[0].Visible = riga.TipoRigaGenerico == RowType.Area;
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04716", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Recursion point: each row with children gets a new RptVenditaSubRighe bound to those
    /// children, so the nesting goes as deep as the data and ends at rows whose child list is null
    /// or empty.
    /// </summary>
    private void SubreportSubrighe_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            var subReport = (XRSubreport)sender;

            var riga = (OffertaRiga)subReport.Report.GetCurrentRow()!;

            if (riga.Childrens != null && riga.Childrens.Count > 0)
            {
                RptVenditaSubRighe rpt = new RptVenditaSubRighe
                {
                    DataSource = riga.Childrens,
                };

                // The layout override runs before the event object is created, because the
                // constructor binds handlers to whatever controls the report holds at that moment.
                this._reportUtils.OverrideReportLayout("RPTVENDITASUBRIGHE.REPX", rpt);

                // rptEventi is not stored anywhere; it stays reachable through the delegates it
                // adds to the new report's events.
                RptVenditaSubRigheEventi rptEventi = new RptVenditaSubRigheEventi(rpt, this._reportUtils);
                subReport.ReportSource = rpt;
            }
            else
            {
                // Clearing the source keeps a report built for an earlier row from printing again
                // for a row with no children.
                subReport.ReportSource = null;
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04717", "", ex, 1, true);
        }
    }

    private void Rpt_BeforePrint(object sender, CancelEventArgs e)
    {
        try
        {
            // Both colours are parsed from HTML-style hex settings; a value FromHtml cannot parse
            // throws, and all styling for this pass is then skipped and logged.
            var Colore = ColorTranslator.FromHtml(this._reportUtils.prt.SettingsVendita.ColoreLineaHex);

            var ColoreSfondo = ColorTranslator.FromHtml(this._reportUtils.prt.SettingsVendita.ColoreSfondoTitoliHex);

            RptVenditaSubRighe report = (RptVenditaSubRighe)sender;

            // Sub-band controls are processed before the band's own controls; both go through the
            // same recursive AnalizeControl.
            foreach (Band band in report.Bands)
            {
                foreach (SubBand subBand in band.SubBands)
                {
                    foreach (XRControl control in subBand.Controls)
                    {
                        this.AnalizeControl(control, Colore, ColoreSfondo);
                    }
                }

                foreach (XRControl bandControl in band)
                {
                    this.AnalizeControl(bandControl, Colore, ColoreSfondo);
                }
            }


        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04718", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Recursive styling pass: sets the configured font on every control, replaces the text of any
    /// control whose Tag is non-empty with the resource string of that name in the report culture,
    /// applies the colour rules, and descends into tables, cells and panels.
    /// </summary>
    private void AnalizeControl(XRControl control, Color Colore, Color ColoreSfondo)
    {
        try
        {
            this._reportUtils.SetFont(control, this._reportUtils.prt.SettingsVendita.Font);

            // Exact type comparisons mean that subclasses of XRTable or XRPanel are treated as
            // plain controls and their children are not visited.
            if (control.GetType() == typeof(XRTable))
            {
                var table = (XRTable)control;

                foreach (XRTableRow row in table)
                {
                    foreach (XRTableCell cell in row)
                    {
                        // The recursive call already handles the cell's font, Tag text and
                        // colours; the lines after it add table-specific rules on top.
                        this.AnalizeControl(cell, Colore, ColoreSfondo);
                        if (!string.IsNullOrEmpty(cell.Tag?.ToString()))
                            cell.Text = iQuoteResource.ResourceManager.GetString(cell.Tag.ToString()!,
                                this._reportUtils.Culture);
                        
                        // The purchase-margin column is shown or hidden here, once per layout
                        // pass, rather than per row.
                        if(cell.Name == "CellaLabelMargineAcquisto")
                            cell.Visible = this._reportUtils.prt.SettingsVendita.HasCostMargin;
                        
                        foreach (XRControl subControl in cell)
                        {
                            if (!string.IsNullOrEmpty(subControl.Tag?.ToString()))
                                subControl.Text = iQuoteResource.ResourceManager.GetString(subControl.Tag.ToString()!,
                                    this._reportUtils.Culture);

                            this.AnalizeControl(subControl, Colore, ColoreSfondo);
                        }
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(control.Tag?.ToString()))
                    control.Text = iQuoteResource.ResourceManager.GetString(control.Tag.ToString()!,
                        this._reportUtils.Culture);
            }

            // Colour rules are applied after localization and before panel children are visited.
            this.SetVisibleState(control, Colore, ColoreSfondo);

            if (control.GetType() == typeof(XRPanel))
            {
                var panel = (XRPanel)control;

                foreach (XRControl PanelControl in panel.Controls)
                {
                    this.AnalizeControl(PanelControl, Colore, ColoreSfondo);
                }
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04719", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Applies colours by control name: the header line takes the line colour for both foreground
    /// and background, the zone number cell only for its border, and the spacer and zone
    /// description cells take the background colour with a line-coloured border. Any other name is
    /// left unchanged.
    /// </summary>
    private void SetVisibleState(XRControl ctr, Color Colore, Color ColoreSfondo)
    {
        try
        {
            switch (ctr.Name)
            {
                case "LineaBluHeader":
                    ctr.ForeColor = Colore;
                    ctr.BackColor = Colore;
                    break;
                case "CellaNumeroZona":
                    ctr.BorderColor = Colore;
                    break;
                case "CellaVuotaSpazio":
                case "CellaDescrizioneZona":
                    ctr.BackColor = ColoreSfondo;
                    ctr.BorderColor = Colore;
                    break;
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04720", "", ex, 1, true);
        }
    }

    /// <summary>
    /// Detaches handlers from the controls that can still be found, then disposes the report.
    /// Nulling the field makes a second Dispose call do nothing.
    /// </summary>
    public void Dispose()
    {
        try
        {
            if (this.rpt != null)
            {
                this.rpt.BeforePrint -= this.Rpt_BeforePrint;

                if (rpt.FindControl("SubBandSubRighe", false) is Band SubBandSubRighe)
                    SubBandSubRighe.BeforePrint -= SubBandSubRighe_BeforePrint;
                if (rpt.FindControl("SubBandTotaleArea", false) is Band SubBandTotaleArea)
                    SubBandTotaleArea.BeforePrint -= SubBandTotaleArea_BeforePrint;
                if (rpt.FindControl("SubBandTotalePosizione", false) is Band SubBandTotalePosizione)
                    SubBandTotalePosizione.BeforePrint -= SubBandTotalePosizione_BeforePrint;
                if (rpt.FindControl("SubreportSubrighe", false) is XRSubreport SubreportSubrighe)
                    SubreportSubrighe.BeforePrint -= SubreportSubrighe_BeforePrint;
                
                if (rpt.FindControl("TableZona", false) is XRTable TableZona)
                    TableZona.BeforePrint -= TableZona_BeforePrint;
                if (rpt.FindControl("TableDatiRigaOfferta", false) is XRTable TableDatiRigaOfferta)
                    TableDatiRigaOfferta.BeforePrint -= TableDatiRigaOfferta_BeforePrint;

                if (rpt.FindControl("CellaLabelTotaleArea", false) is XRTableCell CellaLabelTotaleArea)
                    CellaLabelTotaleArea.BeforePrint -= CellaLabelTotaleArea_BeforePrint;
                if (rpt.FindControl("CellaLabelTotaleMargine", false) is XRTableCell CellaLabelTotaleMargine)
                    CellaLabelTotaleMargine.BeforePrint -= CellaLabelTotaleMargine_BeforePrint;
                if (rpt.FindControl("CellaLabelTotalePosizione", false) is XRTableCell CellaLabelTotalePosizione)
                    CellaLabelTotalePosizione.BeforePrint -= CellaLabelTotalePosizione_BeforePrint;
                if (rpt.FindControl("CellaLabelTotaleMarginePosizione", false) is XRTableCell CellaLabelTotaleMarginePosizione)
                    CellaLabelTotaleMarginePosizione.BeforePrint -= CellaLabelTotaleMarginePosizione_BeforePrint;

                if (rpt.FindControl("CellaLabelDescrizione", false) is XRTableCell CellaLabelDescrizione)
                    CellaLabelDescrizione.BeforePrint -= CellaLabelDescrizione_BeforePrint;

                if (rpt.FindControl("CellaDescrizioneZona", false) is XRTableCell CellaDescrizioneZona)
                    CellaDescrizioneZona.BeforePrint -= CellaDescrizioneZona_BeforePrint;

                if (rpt.FindControl("CellaLabelMarchio", false) is XRTableCell CellaLabelMarchio)
                    CellaLabelMarchio.BeforePrint -= CellaLabelMarchio_BeforePrint;

                if (rpt.FindControl("CellaLabelModello", false) is XRTableCell CellaLabelModello)
                    CellaLabelModello.BeforePrint -= CellaLabelModello_BeforePrint;

                if (rpt.FindControl("CellaLabelCodice", false) is XRTableCell CellaLabelCodice)
                    CellaLabelCodice.BeforePrint -= CellaLabelCodice_BeforePrint;

                if (rpt.FindControl("CellaLabelPnc", false) is XRTableCell CellaLabelPnc)
                    CellaLabelPnc.BeforePrint -= CellaLabelPnc_BeforePrint;

                if (rpt.FindControl("CellaLabelCostoUnitario", false) is XRTableCell CellaLabelCostoUnitario)
                    CellaLabelCostoUnitario.BeforePrint -= CellaLabelCostoUnitario_BeforePrint;

                if (rpt.FindControl("CellaLabelListinoUnitario", false) is XRTableCell CellaLabelListinoUnitario)
                    CellaLabelListinoUnitario.BeforePrint -= CellaLabelListinoUnitario_BeforePrint;

                if (rpt.FindControl("CellaLabelScontiRicarichi", false) is XRTableCell CellaLabelScontiRicarichi)
                    CellaLabelScontiRicarichi.BeforePrint -= CellaLabelScontiRicarichi_BeforePrint;

                if (rpt.FindControl("CellaLabelPrezzoNettoUnita", false) is XRTableCell CellaLabelPrezzoNettoUnita)
                    CellaLabelPrezzoNettoUnita.BeforePrint -= CellaLabelPrezzoNettoUnita_BeforePrint;

                if (rpt.FindControl("CellaLabelPrezzoNettoTotale", false) is XRTableCell CellaLabelPrezzoNettoTotale)
                    CellaLabelPrezzoNettoTotale.BeforePrint -= CellaLabelPrezzoNettoTotale_BeforePrint;

                if (rpt.FindControl("CellaLabelMargine", false) is XRTableCell CellaLabelMargine)
                    CellaLabelMargine.BeforePrint -= CellaLabelMargine_BeforePrint;

                if (rpt.FindControl("LabelTipoRiga", false) is XRLabel LabelTipoRiga)
                    LabelTipoRiga.BeforePrint -= LabelTipoRiga_BeforePrint;

                // The report is disposed here, so callers must not use Rpt after disposing this
                // object.
                this.rpt.Dispose();
                this.rpt = null;
            }
        }
        catch (Exception ex)
        {
            new WriteLog().WriteToLog("04721", "", ex, 1, true);
        }
    }
}
