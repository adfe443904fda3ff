/*
 * Fills in and styles the footer of an offer report built with DevExpress XtraReports. The
 * constructor finds named labels, tables, sub-bands and subreports in the report and attaches a
 * BeforePrint handler to each one it finds. Each handler reads the offer from the report's current
 * row (RptOffertaDataSource) and the flags in _reportUtils.prt.SettingsOfferta, then writes
 * totals, discounts, VAT, technical sums or closing text, or hides the element. The report-level
 * handler walks every band to apply the font, line colours and localized captions taken from
 * control tags. The zone-totals and extra-cost subreports are built while printing. Dispose
 * detaches the same handler set and disposes the report, and every handler catches and logs its
 * own exceptions under a numeric code.
 */
using velsaVex.Models;
using iQuoteReport.Structure;
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing;
using System.Linq;

using DevExpress.XtraReports.UI;


namespace iQuoteReport.Report
{
	/// <summary>
	/// Holds the event wiring for one RptOffertaFooter instance; the shared helper object
	/// _reportUtils comes from the base class and supplies settings, labels, fonts and number
	/// formatting.
	/// </summary>
	class RptOffertaFooterEventi : RptBaseEventi, IDisposable
	{
		private bool first_pHeader;

		/// <summary>
		/// Footer report whose controls are hooked here; assigned in the constructor and set to
		/// null by Dispose once the report is disposed.
		/// </summary>
		private RptOffertaFooter rpt;
		/// <summary>
		/// Read-only access to the hooked report; it returns null after Dispose has run.
		/// </summary>
		public RptOffertaFooter Rpt
		{
			get { return rpt; }
		}

		/// <summary>
		/// Subscriptions made here must match those removed in Dispose one for one, otherwise
		/// handlers stay attached to a report that is being disposed.
		/// </summary>
		public RptOffertaFooterEventi(RptOffertaFooter rpt, iQuoteReport.Structure.Utils reportUtils) : base(reportUtils)
		{
			// All subscriptions share one try block, so an exception (for example a failed cast)
			// stops wiring at that point and is only logged; handlers after it are not attached.
			try
			{
				first_pHeader = true;
				this.rpt = rpt;
				// The report-level handler runs before the band controls print and applies
				// colours, fonts and tag-based captions to every control.
				rpt.BeforePrint += new BeforePrintEventHandler(Rpt_BeforePrint);

				// FindControl is called with case-sensitive matching; a name that is absent from
				// the layout (for example after OverrideReportLayout) returns null and that
				// handler is simply skipped. A control with this name but a different type makes
				// the cast throw.
				XRLabel label_LabelTotaleProdotti = (XRLabel)rpt.FindControl("LabelTotaleProdotti", false);      
				if (label_LabelTotaleProdotti != null) label_LabelTotaleProdotti.BeforePrint += new BeforePrintEventHandler(LabelTotaleProdotti_BeforePrint);

				XRLabel label_LabelScontoPercentuale = (XRLabel)rpt.FindControl("LabelScontoPercentuale", false);
				if (label_LabelScontoPercentuale != null) label_LabelScontoPercentuale.BeforePrint += new BeforePrintEventHandler(LabelScontoPercentuale_BeforePrint);
				XRLabel label_LabelTotaleScontato = (XRLabel)rpt.FindControl("LabelTotaleScontato", false);
				if (label_LabelTotaleScontato != null) label_LabelTotaleScontato.BeforePrint += new BeforePrintEventHandler(LabelTotaleScontato_BeforePrint);
				XRLabel label_LabelImportoDaScontare = (XRLabel)rpt.FindControl("LabelImportoDaScontare", false);
				if (label_LabelImportoDaScontare != null) label_LabelImportoDaScontare.BeforePrint += new BeforePrintEventHandler(LabelImportoDaScontare_BeforePrint);
				XRLabel label_LabelTotale = (XRLabel)rpt.FindControl("LabelTotale", false);
				if (label_LabelTotale != null) label_LabelTotale.BeforePrint += new BeforePrintEventHandler(LabelTotale_BeforePrint);

				XRLabel label_TestoIva = (XRLabel)rpt.FindControl("TestoIva", false);
				if (label_TestoIva != null) label_TestoIva.BeforePrint += new BeforePrintEventHandler(TestoIva_BeforePrint);
				XRLabel label_LabelValoreIvaAggiunto = (XRLabel)rpt.FindControl("LabelValoreIvaAggiunto", false);
				if (label_LabelValoreIvaAggiunto != null) label_LabelValoreIvaAggiunto.BeforePrint += new BeforePrintEventHandler(LabelValoreIvaAggiunto_BeforePrint);
				XRLabel label_LabelTotaleIvaInclusa = (XRLabel)rpt.FindControl("LabelTotaleIvaInclusa", false);
				if (label_LabelTotaleIvaInclusa != null) label_LabelTotaleIvaInclusa.BeforePrint += new BeforePrintEventHandler(LabelTotaleIvaInclusa_BeforePrint);

				XRLabel label_LabelScontoValore = (XRLabel)rpt.FindControl("LabelScontoValore", false);
				if (label_LabelScontoValore != null) label_LabelScontoValore.BeforePrint += new BeforePrintEventHandler(LabelScontoValore_BeforePrint);

				// The closing text control is a rich-text control, so it is cast to XRRichText
				// rather than XRLabel.
				XRRichText label_RTTestoChiusura = (XRRichText)rpt.FindControl("RTTestoChiusura", false);
				if (label_RTTestoChiusura != null) label_RTTestoChiusura.BeforePrint += new BeforePrintEventHandler(RTTestoChiusura_BeforePrint);

				XRLabel label_LabelRiepilogoTecnico = (XRLabel)rpt.FindControl("LabelRiepilogoTecnico", false);
				if (label_LabelRiepilogoTecnico != null) label_LabelRiepilogoTecnico.BeforePrint += new BeforePrintEventHandler(LabelRiepilogoTecnico_BeforePrint);

				XRLabel label_TestoTotaleProdotti = (XRLabel)rpt.FindControl("TestoTotaleProdotti", false);
				if (label_TestoTotaleProdotti != null) label_TestoTotaleProdotti.BeforePrint += new BeforePrintEventHandler(TestoTotaleProdotti_BeforePrint);
				XRLabel label_TestoTotale = (XRLabel)rpt.FindControl("TestoTotale", false);
				if (label_TestoTotale != null) label_TestoTotale.BeforePrint += new BeforePrintEventHandler(TestoTotale_BeforePrint);
				XRLabel label_TestoTotaleIvaInclusa = (XRLabel)rpt.FindControl("TestoTotaleIvaInclusa", false);
				if (label_TestoTotaleIvaInclusa != null) label_TestoTotaleIvaInclusa.BeforePrint += new BeforePrintEventHandler(TestoTotaleIvaInclusa_BeforePrint);
				XRLabel label_TestoScontoValore = (XRLabel)rpt.FindControl("TestoScontoValore", false);
				if (label_TestoScontoValore != null) label_TestoScontoValore.BeforePrint += new BeforePrintEventHandler(TestoScontoValore_BeforePrint);
				XRLabel label_TestoTotaleScontato = (XRLabel)rpt.FindControl("TestoTotaleScontato", false);
				if (label_TestoTotaleScontato != null) label_TestoTotaleScontato.BeforePrint += new BeforePrintEventHandler(TestoTotaleScontato_BeforePrint);

				// Table handlers toggle individual rows, so the designer layout must keep the row
				// indexes those handlers use.
				XRTable table_TableIva = (XRTable)rpt.FindControl("TableIva", false);
				if (table_TableIva != null) table_TableIva.BeforePrint += new BeforePrintEventHandler(TableIva_BeforePrint);
				XRTable table_TableSconti = (XRTable)rpt.FindControl("TableSconti", false);
				if (table_TableSconti != null) table_TableSconti.BeforePrint += new BeforePrintEventHandler(TableSconti_BeforePrint);
				XRTable table_TableRiepilogoTecnico = (XRTable)rpt.FindControl("TableRiepilogoTecnico", false);
				if (table_TableRiepilogoTecnico != null) table_TableRiepilogoTecnico.BeforePrint += new BeforePrintEventHandler(TableRiepilogoTecnico_BeforePrint);
				XRTable table_TableDatiTecnici = (XRTable)rpt.FindControl("TableDatiTecnici", false);
				if (table_TableDatiTecnici != null) table_TableDatiTecnici.BeforePrint += new BeforePrintEventHandler(TableDatiTecnici_BeforePrint);

				// Sub-band handlers decide whether a whole block of the footer is printed, mostly
				// by cancelling the band's print.
				SubBand subBandIva = (SubBand)rpt.FindControl("SubBandIva", false);
				if (subBandIva != null) subBandIva.BeforePrint += new BeforePrintEventHandler(SubBandIva_BeforePrint);
				SubBand subBandClosingText = (SubBand)rpt.FindControl("SubBandClosingText", false);
				if (subBandClosingText != null) subBandClosingText.BeforePrint += new BeforePrintEventHandler(SubBandClosingText_BeforePrint);
				SubBand subBandRiepilogoTecnico = (SubBand)rpt.FindControl("SubBandRiepilogoTecnico", false);
				if (subBandRiepilogoTecnico != null) subBandRiepilogoTecnico.BeforePrint += new BeforePrintEventHandler(SubBandRiepilogoTecnico_BeforePrint);
				SubBand subBandRiepilogoZone = (SubBand)rpt.FindControl("SubBandRiepilogoZone", false);
				if (subBandRiepilogoZone != null) subBandRiepilogoZone.BeforePrint += new BeforePrintEventHandler(SubBandRiepilogoZone_BeforePrint);
				SubBand subBandSconti = (SubBand)rpt.FindControl("SubBandSconti", false);
				if (subBandSconti != null) subBandSconti.BeforePrint += new BeforePrintEventHandler(SubBandSconti_BeforePrint);

				// The subreport handlers assign a freshly built ReportSource on each print, or
				// clear it.
				XRSubreport subreportTotaliZone = (XRSubreport)rpt.FindControl("SubreportTotaliZone", false);
				if (subreportTotaliZone != null) subreportTotaliZone.BeforePrint += new BeforePrintEventHandler(SubreportTotaliZone_BeforePrint);
				XRSubreport subreportCostoAggiuntivo = (XRSubreport)rpt.FindControl("SubreportCostiAggiuntivi", false);
				if (subreportCostoAggiuntivo != null) subreportCostoAggiuntivo.BeforePrint += new BeforePrintEventHandler(SubreportCostiAggiuntivi_BeforePrint);
			}
			catch (Exception ex)
			{
				// Errors are written to the log with code 04536 and swallowed, so the caller still
				// receives a constructed object.
				new WriteLog().WriteToLog("04536", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Prints the closing-text band only when the setting allows closing text and the text is
		/// present; e.g. HasTestoChiusura true with an empty TestoChiusura still cancels the band.
		/// </summary>
		private void SubBandClosingText_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				// e.Cancel is assigned on every call, so a band cancelled for one offer is printed
				// again for the next offer if the condition holds.
				e.Cancel = !(_reportUtils.prt.SettingsOfferta.HasTestoChiusura && !string.IsNullOrEmpty(_reportUtils.prt.TestoChiusura));
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04549", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Loads the configured closing text into the rich-text control, using the same two
		/// conditions as the band handler above.
		/// </summary>
		private void RTTestoChiusura_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRRichText richText = sender as XRRichText;
				// When the condition fails, the control keeps whatever Rtf it already holds; the
				// band handler normally suppresses it in that case anyway.
				if (_reportUtils.prt.SettingsOfferta.HasTestoChiusura && !string.IsNullOrEmpty(_reportUtils.prt.TestoChiusura))
				{
					// Rtf is assigned before ReplaceRtfTags, so tag replacement works on the
					// configured text for this offer.
					richText.Rtf = _reportUtils.prt.TestoChiusura;

                    // The current row of the report is the data-source wrapper, and the offer it
                    // carries provides the values for the tags.
                    velsaVex.Models.OffertaTestata offerta = ((RptOffertaDataSource)richText.Report.GetCurrentRow()).Offerta;
					ReplaceRtfTags(richText, offerta);
				}
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04537", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Only applies the font configured for the offer to this caption; the caption text stays
		/// as designed.
		/// </summary>
		private void TestoTotaleIvaInclusa_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04538", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Applies the configured offer font to the discounted-total caption.
		/// </summary>
		private void TestoTotaleScontato_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04539", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Keeps the designer caption unless the offer has additional costs, in which case it swaps
		/// in the localized caption for a total that includes them.
		/// </summary>
		private void TestoTotale_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRLabel label = (XRLabel) sender;
				var item = ((RptOffertaDataSource) label.Report.GetCurrentRow());
				// The label is resolved in the offer's own language; when its Lcid is null,
				// culture 1033 is used, e.g. Lcid 1040 gives that culture and null gives 1033.
				if(item.Offerta.CostiAggiuntivi.Count > 0)
					((sender as XRLabel)).Text = _reportUtils.GetEtichetta("RPT_TotalePriceIncludingAdditionalCosts", System.Globalization.CultureInfo.GetCultureInfo(item.Offerta.RifLanguage.Lcid ?? 1033));
				// The font is applied in both cases, after any caption change.
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04540", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Applies the configured offer font to the product-total caption.
		/// </summary>
		private void TestoTotaleProdotti_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04541", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Applies the configured offer font to the technical-summary label; its colours are set
		/// separately by SetVisibleState.
		/// </summary>
		private void LabelRiepilogoTecnico_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04542", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Builds the zone-totals subreport from the offer's area rows, or clears it when the offer
		/// has no child rows.
		/// </summary>
		private void SubreportTotaliZone_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRSubreport sub = (XRSubreport)sender;
				var currRow = ((RptOffertaDataSource)sub.Report.GetCurrentRow());
				// A null or empty Childrens list sets ReportSource to null so no zone totals
				// print.
				if (currRow.Offerta.Childrens != null && currRow.Offerta.Childrens.Count > 0)
				{
					// Filled by GetOnlyZone; it becomes the data source of the child report.
					List<OffertaRiga> subSource = new List<OffertaRiga>();
					// onlyFirstLevel is true when IncludeSubArea is false, so only top-level areas
					// are listed; when GetOnlyZone returns false the old ReportSource is left
					// unchanged.
					if (GetOnlyZone(currRow.Offerta.Childrens, _reportUtils.prt.SettingsOfferta.IncludeSubArea == false, subSource, true))
					{
						// A new subreport instance is created on each print, so data from an
						// earlier offer is not reused.
						RptOffertaTotaliZone pReport = new RptOffertaTotaliZone() { DataSource = subSource };
						// The layout is overridden before the event object is created, so the
						// controls found by RptOffertaTotaliZoneEventi are the overridden ones.
						_reportUtils.OverrideReportLayout("RPTOFFERTATOTALIZONE.REPX", pReport);
						// Creating the event object attaches its handlers to pReport; the local
						// reference itself is not needed afterwards.
						RptOffertaTotaliZoneEventi eventi = new RptOffertaTotaliZoneEventi(pReport, _reportUtils);
						sub.ReportSource = pReport;
					}
				}
				else
				{
					sub.ReportSource = null;
				}
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04543", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Builds the additional-costs subreport from the offer's CostiAggiuntivi list when the
		/// setting allows it and the list is not empty.
		/// </summary>
		private void SubreportCostiAggiuntivi_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRSubreport sub = (XRSubreport)sender;
                var currRow = ((RptOffertaDataSource)sub.Report.GetCurrentRow());
                // The list is passed to the subreport as it is, not copied.
                List<CostoAggiuntivo> subSource = currRow.Offerta.CostiAggiuntivi;

                // Both conditions are required, e.g. three costs with the flag off still clear the
                // subreport.
                if (_reportUtils.prt.SettingsOfferta.HasCostiAggiuntiviWithRights && currRow.Offerta.CostiAggiuntivi.Count > 0)
                {
                    RptOffertaCostiAggiuntivi pReport = new RptOffertaCostiAggiuntivi() { DataSource = subSource };

                    // Layout is overridden before the event object hooks its controls, the same
                    // order as the zone subreport.
                    _reportUtils.OverrideReportLayout("RPTOFFERTACOSTIAGGIUNTIVI.REPX", pReport);
                    RptOffertaCostiAggiuntiviEventi eventi = new RptOffertaCostiAggiuntiviEventi(pReport, _reportUtils);
                    sub.ReportSource = pReport;
                }
                else
                {
                    // A null ReportSource leaves the subreport slot empty for this offer.
                    sub.ReportSource = null;
                }
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04544", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Fills the technical-data table: row 0 shows net and/or gross weight, rows 1 to 5 show
		/// volume, electrical power, gas, steam and refrigerant, and rows whose total is null or
		/// zero are hidden.
		/// </summary>
		private void TableDatiTecnici_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRTable table = (XRTable)sender;
				var currRow = ((RptOffertaDataSource)table.Report.GetCurrentRow());

				// Totals are nullable and start at 0; with lifted addition, if any item returns
				// null the running total becomes null and stays null, e.g. 2.5 + null + 1 gives
				// null and the row is hidden.
				double? pPesoTotale = 0;
				double? pPesoImballoTotale = 0;
				double? pVolume = 0;
				double? pElettrico = 0;
				double? pGas = 0;
				double? pVapore = 0;
				double? pRefrigerante = 0;

				// Each loop sums over the top-level rows only; the WithChildrens methods are
				// expected to add in nested rows.
				foreach (var item in currRow.Offerta.Childrens)
				{
					pPesoTotale = (pPesoTotale + item.GetTotalePesoWithChildrens());
				}
				foreach (var item in currRow.Offerta.Childrens)
				{
					pPesoImballoTotale = (pPesoImballoTotale + item.GetTotalePesoImballoWithChildrens());
				}
				foreach (var item in currRow.Offerta.Childrens)
				{
					pVolume = (pVolume + item.GetTotaleVolumeWithChildrens());
				}
				foreach (var item in currRow.Offerta.Childrens)
				{
					pElettrico = (pElettrico + item.GetTotaleKwElettricoWithChildrens());
				}
				foreach (var item in currRow.Offerta.Childrens)
				{
					pGas = (pGas + item.GetTotaleGasWithChildrens());
				}
				foreach (var item in currRow.Offerta.Childrens)
				{
					pVapore = (pVapore + item.GetTotaleVaporeWithChildrens());
				}
				foreach (var item in currRow.Offerta.Childrens)
				{
					pRefrigerante = (pRefrigerante + item.GetTotaleRefrigeranteWithChildrens());
				}
				// Rows 1 to 5 are made visible first because the same table prints again for later
				// offers and may have been hidden before.
				if (table != null)
				{
					// A null or zero total hides the row, and no value is written into it.
					((XRControl)table.Rows[1]).Visible = true;
					((XRControl)table.Rows[2]).Visible = true;
					((XRControl)table.Rows[3]).Visible = true;
					((XRControl)table.Rows[4]).Visible = true;
					((XRControl)table.Rows[5]).Visible = true;
					// Row/cell order is fixed: column 0 holds the caption and column 1 the
					// formatted value.
					if (pVolume == null || pVolume == 0) ((XRControl)table.Rows[1]).Visible = false; else ((XRControl)table.Rows[1].Cells[1]).Text = _reportUtils.FormatDec(pVolume, false);
					if (pElettrico == null || pElettrico == 0) ((XRControl)table.Rows[2]).Visible = false; else ((XRControl)table.Rows[2].Cells[1]).Text = _reportUtils.FormatDec(pElettrico, false);
					if (pGas == null || pGas == 0) ((XRControl)table.Rows[3]).Visible = false; else ((XRControl)table.Rows[3].Cells[1]).Text = _reportUtils.FormatDec(pGas, false);
					if (pVapore == null || pVapore == 0) ((XRControl)table.Rows[4]).Visible = false; else ((XRControl)table.Rows[4].Cells[1]).Text = _reportUtils.FormatDec(pVapore, false);
					if (pRefrigerante == null || pRefrigerante == 0) ((XRControl)table.Rows[5]).Visible = false; else ((XRControl)table.Rows[5].Cells[1]).Text = _reportUtils.FormatDec(pRefrigerante, false);

					// Unit conversions are looked up per measure in the offer's unit
					// configuration; a null result means no unit suffix is added.
					UnitaMisura csPeso = UnitaMisura.GetUnitConversion("#Peso", currRow.Offerta.ConfigurazioneUnitaMisuraItems);
					UnitaMisura csPesoImballo = UnitaMisura.GetUnitConversion("#PesoImballo", currRow.Offerta.ConfigurazioneUnitaMisuraItems);
					UnitaMisura csVolumeImballo = UnitaMisura.GetUnitConversion("#VolumeImballo", currRow.Offerta.ConfigurazioneUnitaMisuraItems);
					UnitaMisura csPotenzaElettrica = UnitaMisura.GetUnitConversion("#PotenzaElettrica", currRow.Offerta.ConfigurazioneUnitaMisuraItems);
					UnitaMisura csPotenzaGas = UnitaMisura.GetUnitConversion("#PotenzaGas", currRow.Offerta.ConfigurazioneUnitaMisuraItems);
					UnitaMisura csConsumoVapore = UnitaMisura.GetUnitConversion("#ConsumoVapore", currRow.Offerta.ConfigurazioneUnitaMisuraItems);

					UnitaMisura csPotenzaRefrigerante = UnitaMisura.GetUnitConversion("#PotenzaRefrigerante", currRow.Offerta.ConfigurazioneUnitaMisuraItems);

					((XRControl)table.Rows[1].Cells[0]).Text = _reportUtils.GetEtichetta("RPT_TotalVolumes", _reportUtils.Culture);
					((XRControl)table.Rows[2].Cells[0]).Text = _reportUtils.GetEtichetta("RPT_TotalPowerSupply", _reportUtils.Culture);
					((XRControl)table.Rows[3].Cells[0]).Text = _reportUtils.GetEtichetta("RPT_GasTotals", _reportUtils.Culture);
					((XRControl)table.Rows[4].Cells[0]).Text = _reportUtils.GetEtichetta("RPT_TotalSteam", _reportUtils.Culture);
					((XRControl)table.Rows[5].Cells[0]).Text = _reportUtils.GetEtichetta("RPT_RefrigerantTotals", _reportUtils.Culture);

					// Appends the unit symbol in brackets to each caption, e.g. a volume caption
					// becomes the caption followed by " (" + Sigla + ")".
					if (csVolumeImballo != null) { ((XRControl)table.Rows[1].Cells[0]).Text += string.Format(" ({0})", csVolumeImballo.Sigla); }
					if (csPotenzaElettrica != null) { ((XRControl)table.Rows[2].Cells[0]).Text += string.Format(" ({0})", csPotenzaElettrica.Sigla); }
					if (csPotenzaGas != null) { ((XRControl)table.Rows[3].Cells[0]).Text += string.Format(" ({0})", csPotenzaGas.Sigla); }
					if (csConsumoVapore != null) { ((XRControl)table.Rows[4].Cells[0]).Text += string.Format(" ({0})", csConsumoVapore.Sigla); }

					if (csPotenzaRefrigerante != null) { ((XRControl)table.Rows[5].Cells[0]).Text += string.Format(" ({0})", csPotenzaRefrigerante.Sigla); }

					// Row 0 is hidden only when both net and gross weight are null or zero.
					if ((pPesoTotale == null || pPesoTotale == 0) && (pPesoImballoTotale == null || pPesoImballoTotale == 0))
						((XRControl)table.Rows[0]).Visible = false;
					else
					{

						string PesoString = "";
						string PesoEncodeString = "";

						// Net weight goes first when it is non-zero; its value is formatted with
						// FormatDec's second argument set to true, unlike rows 1 to 5.
						if (pPesoTotale != null && pPesoTotale != 0)
						{
							PesoString += _reportUtils.GetEtichetta("RPT_TotalNetWeight", _reportUtils.Culture) + (csPeso != null ? " (" + csPeso.Sigla + ")" : "");
							PesoEncodeString += _reportUtils.FormatDec(pPesoTotale, true);
						}
						// Gross weight either stands alone or is joined to net weight with a slash
						// in both caption and value, e.g. net 120 and gross 135 give "net/gross"
						// captions and "120/135" as formatted values.
						if (pPesoImballoTotale != null && pPesoImballoTotale != 0)
						{
							string PesoImballoString = _reportUtils.GetEtichetta("RPT_TotalGrossWeight", _reportUtils.Culture) + (csPesoImballo != null ? " (" + csPesoImballo.Sigla + ")" : "");
							// An empty PesoString means net weight was zero or null, so gross
							// weight replaces rather than appends.
							if (string.IsNullOrEmpty(PesoString))
							{
								PesoString = PesoImballoString;
								PesoEncodeString = _reportUtils.FormatDec(pPesoImballoTotale, true);
							}
							else
							{
								PesoString = PesoString + "/" + PesoImballoString;
								PesoEncodeString = PesoEncodeString + "/" + _reportUtils.FormatDec(pPesoImballoTotale, true);
							}
						}

						((XRControl)table.Rows[0].Cells[0]).Text = PesoString;
						((XRControl)table.Rows[0].Cells[1]).Text = PesoEncodeString;
						((XRControl)table.Rows[0]).Visible = true; // solo se pPesoTotale o pPesoImballoTotale sono != 0  
					}

				}



				// Applies the offer font to every cell of every row, including rows hidden above.
				foreach (var row in table.Rows)
				{
					foreach (var item in row.Cells)
					{
						_reportUtils.SetFont(item, _reportUtils.prt.SettingsOfferta.Font);
					}
				}

			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04545", "", ex, 1, true);
			}
		}

        /// <summary>
        /// Detaches every handler the constructor attached, then disposes the report; after the
        /// first call rpt is null, so later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // The null check makes repeated calls harmless once rpt has been cleared.
                if (rpt != null)
                {
                    // Removing with a new delegate works because delegates compare equal when
                    // target and method match.
                    rpt.BeforePrint -= new BeforePrintEventHandler(Rpt_BeforePrint);

                    // Controls are found again by the same names and case-sensitive matching as in
                    // the constructor; any that are missing are skipped.
                    XRLabel label_LabelTotaleProdotti = (XRLabel)rpt.FindControl("LabelTotaleProdotti", false);
                    if (label_LabelTotaleProdotti != null) label_LabelTotaleProdotti.BeforePrint -= new BeforePrintEventHandler(LabelTotaleProdotti_BeforePrint);

                    XRLabel label_LabelScontoPercentuale = (XRLabel)rpt.FindControl("LabelScontoPercentuale", false);
                    if (label_LabelScontoPercentuale != null) label_LabelScontoPercentuale.BeforePrint -= new BeforePrintEventHandler(LabelScontoPercentuale_BeforePrint);
                    XRLabel label_LabelTotaleScontato = (XRLabel)rpt.FindControl("LabelTotaleScontato", false);
                    if (label_LabelTotaleScontato != null) label_LabelTotaleScontato.BeforePrint -= new BeforePrintEventHandler(LabelTotaleScontato_BeforePrint);
                    XRLabel label_LabelImportoDaScontare = (XRLabel)rpt.FindControl("LabelImportoDaScontare", false);
                    if (label_LabelImportoDaScontare != null) label_LabelImportoDaScontare.BeforePrint -= new BeforePrintEventHandler(LabelImportoDaScontare_BeforePrint);
                    XRLabel label_LabelTotale = (XRLabel)rpt.FindControl("LabelTotale", false);
                    if (label_LabelTotale != null) label_LabelTotale.BeforePrint -= new BeforePrintEventHandler(LabelTotale_BeforePrint);

                    XRLabel label_TestoIva = (XRLabel)rpt.FindControl("TestoIva", false);
                    if (label_TestoIva != null) label_TestoIva.BeforePrint -= new BeforePrintEventHandler(TestoIva_BeforePrint);
                    XRLabel label_LabelValoreIvaAggiunto = (XRLabel)rpt.FindControl("LabelValoreIvaAggiunto", false);
                    if (label_LabelValoreIvaAggiunto != null) label_LabelValoreIvaAggiunto.BeforePrint -= new BeforePrintEventHandler(LabelValoreIvaAggiunto_BeforePrint);
                    XRLabel label_LabelTotaleIvaInclusa = (XRLabel)rpt.FindControl("LabelTotaleIvaInclusa", false);
                    if (label_LabelTotaleIvaInclusa != null) label_LabelTotaleIvaInclusa.BeforePrint -= new BeforePrintEventHandler(LabelTotaleIvaInclusa_BeforePrint);

                    XRLabel label_LabelScontoValore = (XRLabel)rpt.FindControl("LabelScontoValore", false);
                    if (label_LabelScontoValore != null) label_LabelScontoValore.BeforePrint -= new BeforePrintEventHandler(LabelScontoValore_BeforePrint);

                    XRRichText label_RTTestoChiusura = (XRRichText)rpt.FindControl("RTTestoChiusura", false);
                    if (label_RTTestoChiusura != null) label_RTTestoChiusura.BeforePrint -= new BeforePrintEventHandler(RTTestoChiusura_BeforePrint);

                    XRLabel label_LabelTestoTotaleVolumi = (XRLabel)rpt.FindControl("LabelTestoTotaleVolumi", false);

                    XRLabel label_LabelRiepilogoTecnico = (XRLabel)rpt.FindControl("LabelRiepilogoTecnico", false);
                    if (label_LabelRiepilogoTecnico != null) label_LabelRiepilogoTecnico.BeforePrint -= new BeforePrintEventHandler(LabelRiepilogoTecnico_BeforePrint);

                    XRLabel label_TestoTotaleProdotti = (XRLabel)rpt.FindControl("TestoTotaleProdotti", false);
                    if (label_TestoTotaleProdotti != null) label_TestoTotaleProdotti.BeforePrint -= new BeforePrintEventHandler(TestoTotaleProdotti_BeforePrint);
                    XRLabel label_TestoTotale = (XRLabel)rpt.FindControl("TestoTotale", false);
                    if (label_TestoTotale != null) label_TestoTotale.BeforePrint -= new BeforePrintEventHandler(TestoTotale_BeforePrint);
                    XRLabel label_TestoTotaleIvaInclusa = (XRLabel)rpt.FindControl("TestoTotaleIvaInclusa", false);
                    if (label_TestoTotaleIvaInclusa != null) label_TestoTotaleIvaInclusa.BeforePrint -= new BeforePrintEventHandler(TestoTotaleIvaInclusa_BeforePrint);
                    XRLabel label_TestoScontoValore = (XRLabel)rpt.FindControl("TestoScontoValore", false);
                    if (label_TestoScontoValore != null) label_TestoScontoValore.BeforePrint -= new BeforePrintEventHandler(TestoScontoValore_BeforePrint);
                    XRLabel label_TestoTotaleScontato = (XRLabel)rpt.FindControl("TestoTotaleScontato", false);
                    if (label_TestoTotaleScontato != null) label_TestoTotaleScontato.BeforePrint -= new BeforePrintEventHandler(TestoTotaleScontato_BeforePrint);

                    XRTable table_TableIva = (XRTable)rpt.FindControl("TableIva", false);
                    if (table_TableIva != null) table_TableIva.BeforePrint -= new BeforePrintEventHandler(TableIva_BeforePrint);
                    XRTable table_TableSconti = (XRTable)rpt.FindControl("TableSconti", false);
                    if (table_TableSconti != null) table_TableSconti.BeforePrint -= new BeforePrintEventHandler(TableSconti_BeforePrint);
                    XRTable table_TableRiepilogoTecnico = (XRTable)rpt.FindControl("TableRiepilogoTecnico", false);
                    if (table_TableRiepilogoTecnico != null) table_TableRiepilogoTecnico.BeforePrint -= new BeforePrintEventHandler(TableRiepilogoTecnico_BeforePrint);
                    XRTable table_TableDatiTecnici = (XRTable)rpt.FindControl("TableDatiTecnici", false);
                    if (table_TableDatiTecnici != null) table_TableDatiTecnici.BeforePrint -= new BeforePrintEventHandler(TableDatiTecnici_BeforePrint);

                    SubBand subBandIva = (SubBand)rpt.FindControl("SubBandIva", false);
                    if (subBandIva != null) subBandIva.BeforePrint -= new BeforePrintEventHandler(SubBandIva_BeforePrint);
                    SubBand subBandClosingText = (SubBand)rpt.FindControl("SubBandClosingText", false);
                    if (subBandClosingText != null) subBandClosingText.BeforePrint -= new BeforePrintEventHandler(SubBandClosingText_BeforePrint);
                    SubBand subBandRiepilogoTecnico = (SubBand)rpt.FindControl("SubBandRiepilogoTecnico", false);
                    if (subBandRiepilogoTecnico != null) subBandRiepilogoTecnico.BeforePrint -= new BeforePrintEventHandler(SubBandRiepilogoTecnico_BeforePrint);
                    SubBand subBandRiepilogoZone = (SubBand)rpt.FindControl("SubBandRiepilogoZone", false);
                    if (subBandRiepilogoZone != null) subBandRiepilogoZone.BeforePrint -= new BeforePrintEventHandler(SubBandRiepilogoZone_BeforePrint);
                    SubBand subBandSconti = (SubBand)rpt.FindControl("SubBandSconti", false);
                    if (subBandSconti != null) subBandSconti.BeforePrint -= new BeforePrintEventHandler(SubBandSconti_BeforePrint);

                    XRSubreport subreportTotaliZone = (XRSubreport)rpt.FindControl("SubreportTotaliZone", false);
                    if (subreportTotaliZone != null) subreportTotaliZone.BeforePrint -= new BeforePrintEventHandler(SubreportTotaliZone_BeforePrint);
                    XRSubreport subreportCostoAggiuntivo = (XRSubreport)rpt.FindControl("SubreportCostiAggiuntivi", false);
                    if (subreportCostoAggiuntivo != null) subreportCostoAggiuntivo.BeforePrint -= new BeforePrintEventHandler(SubreportCostiAggiuntivi_BeforePrint);


                    // Infine eseguiamo il Dispose del componente
                    rpt.Dispose();
                    rpt = null; // Buona pratica per evitare riferimenti a oggetti ormai deallocati
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04546", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Applies the configured offer font to the cash-discount caption.
        /// </summary>
        private void TestoScontoValore_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04547", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Shows the zone-totals band according to HasTotaliZoneWithRights; it toggles Visible
		/// rather than cancelling the print.
		/// </summary>
		private void SubBandRiepilogoZone_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				SubBand band = (SubBand)sender;
				// Visible is assigned on every print, so a band hidden for one offer can reappear
				// for the next.
				band.Visible = _reportUtils.prt.SettingsOfferta.HasTotaliZoneWithRights;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04548", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Prints the discounts band only when the total may be shown, according to
		/// HasTotaleWithRights.
		/// </summary>
		private void SubBandSconti_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				e.Cancel = !_reportUtils.prt.SettingsOfferta.HasTotaleWithRights;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04549", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Prints the VAT band only when HasTotaleIvato is set; TableIva then decides row by row.
		/// </summary>
		private void SubBandIva_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				e.Cancel = !_reportUtils.prt.SettingsOfferta.HasTotaleIvato;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04549", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Prints the technical-summary band only when HasTotaleTecnico is set.
		/// </summary>
		private void SubBandRiepilogoTecnico_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				e.Cancel = !_reportUtils.prt.SettingsOfferta.HasTotaleTecnico;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04549", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Row 0 of the technical-summary table follows HasTotaleTecnico, and is hidden as well
		/// when all seven totals are null or zero.
		/// </summary>
		private void TableRiepilogoTecnico_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRTable table = (XRTable)sender;
				((XRControl)table.Rows[0]).Visible = _reportUtils.prt.SettingsOfferta.HasTotaleTecnico;
				// The totals are computed only when the row is visible, which avoids walking the
				// offer rows when the setting is off.
				if (((XRControl)table.Rows[0]).Visible)
				{
					var currRow = ((RptOffertaDataSource)table.Report.GetCurrentRow());
					// Seven slots, in order: gross weight, volume, electrical, gas, steam,
					// refrigerant, net weight; each starts at 0.
					List<double?> Data = new List<double?>();
					Data.Add(0);
					Data.Add(0);
					Data.Add(0);
					Data.Add(0);
					Data.Add(0);
					Data.Add(0);
					Data.Add(0);

					// Same nullable summing as in TableDatiTecnici: one null item total turns that
					// slot into null.
					foreach (var item in currRow.Offerta.Childrens)
					{
						Data[0] = Data[0] + item.GetTotalePesoImballoWithChildrens();
					}

					foreach (var item in currRow.Offerta.Childrens)
					{
						Data[1] = (Data[1] + item.GetTotaleVolumeWithChildrens());
					}
					foreach (var item in currRow.Offerta.Childrens)
					{
						Data[2] = (Data[2] + item.GetTotaleKwElettricoWithChildrens());
					}
					foreach (var item in currRow.Offerta.Childrens)
					{
						Data[3] = (Data[3] + item.GetTotaleGasWithChildrens());
					}
					foreach (var item in currRow.Offerta.Childrens)
					{
						Data[4] = (Data[4] + item.GetTotaleVaporeWithChildrens());
					}
					foreach (var item in currRow.Offerta.Childrens)
					{
						Data[5] = (Data[5] + item.GetTotaleRefrigeranteWithChildrens());
					}
					foreach (var item in currRow.Offerta.Childrens)
					{
						Data[6] = (Data[6] + item.GetTotalePesoWithChildrens());
					}

					// Null slots count as empty, e.g. {0, null, 0, 0, 0, 0, 0} has no non-zero
					// entry and hides the row, while a net weight of 5 alone keeps it shown.
					if (Data.Where(d => d != null && d != 0).Any() == false)
						((XRControl)table.Rows[0]).Visible = false;
				}
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04550", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Shows the cash discount as a negative amount, e.g. ScontoCassa 50 prints "- " followed
		/// by the formatted 50.
		/// </summary>
		private void LabelScontoValore_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRLabel label = (XRLabel)sender;
				var currRow = ((RptOffertaDataSource)label.Report.GetCurrentRow());
				((XRControl)label).Text = string.Format("- {0}", _reportUtils.FormatDec(currRow.Offerta.ScontoCassa, false));

				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04555", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Hides discount rows that would show zero: row 0 for the percentage discount, row 1 for
		/// the cash discount, row 2 when both are zero.
		/// </summary>
		private void TableSconti_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRTable table = (XRTable)sender;
				var currRow = ((RptOffertaDataSource)table.Report.GetCurrentRow());
				// The rows are only ever hidden here, never made visible again; their visibility
				// otherwise comes from the layout.
				if (currRow.Offerta.GetScontoTotale() == 0)
					((XRControl)table.Rows[0]).Visible = false;
				// A null ScontoCassa is treated as 0.
				if ((currRow.Offerta.ScontoCassa ?? 0) == 0)
					((XRControl)table.Rows[1]).Visible = false;
				// Row 2 needs both discounts to be zero, e.g. 10% and no cash discount keeps it
				// shown.
				if (currRow.Offerta.GetScontoTotale() == 0 && (currRow.Offerta.ScontoCassa ?? 0) == 0)
					((XRControl)table.Rows[2]).Visible = false;

			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04556", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Hides both VAT rows when the rate is null or 0; otherwise both follow
		/// HasTotaleIvatoWithRights.
		/// </summary>
		private void TableIva_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRTable table = (XRTable)sender;
				var currRow = ((RptOffertaDataSource)table.Report.GetCurrentRow());
				// A null rate counts as 0, so both rows are hidden.
				if ((currRow.Offerta.AliquotaIva ?? 0) == 0)
				{
					((XRControl)table.Rows[0]).Visible = false;
					((XRControl)table.Rows[1]).Visible = false;
				}
				else
				{
					((XRControl)table.Rows[0]).Visible = _reportUtils.prt.SettingsOfferta.HasTotaleIvatoWithRights;
					((XRControl)table.Rows[1]).Visible = _reportUtils.prt.SettingsOfferta.HasTotaleIvatoWithRights;
				}

			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04557", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Prints the total with VAT as total without VAT plus VAT, e.g. 1000 + 220 prints the
		/// formatted 1220; HasIvaArrotondata is passed on to GetIva.
		/// </summary>
		private void LabelTotaleIvaInclusa_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRLabel label = (XRLabel)sender;
				var currRow = ((RptOffertaDataSource)label.Report.GetCurrentRow());

				((XRControl)label).Text = _reportUtils.FormatDec(currRow.Offerta.GetTotaleSenzaIva() + currRow.Offerta.GetIva(_reportUtils.prt.SettingsOfferta.HasIvaArrotondata), false);
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04558", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Prints the VAT amount alone, computed with the same rounding flag as the VAT-inclusive
		/// total so the two stay consistent.
		/// </summary>
		private void LabelValoreIvaAggiunto_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRLabel label = (XRLabel)sender;
				var currRow = ((RptOffertaDataSource)label.Report.GetCurrentRow());

				((XRControl)label).Text = _reportUtils.FormatDec(currRow.Offerta.GetIva(_reportUtils.prt.SettingsOfferta.HasIvaArrotondata), false);
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04559", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Appends the VAT rate to whatever text the label holds at that moment, e.g. "VAT " with
		/// rate 22 becomes "VAT (22%)"; a null rate prints 0.
		/// </summary>
		private void TestoIva_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRLabel label = (XRLabel)sender;
				var currRow = ((RptOffertaDataSource)label.Report.GetCurrentRow());

				((XRControl)label).Text += string.Format("({0}%)", currRow.Offerta.AliquotaIva ?? 0);
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04560", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Prints the offer total without VAT using GetTotaleSenzaIva.
		/// </summary>
		private void LabelTotale_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRLabel label = (XRLabel)sender;
				var currRow = ((RptOffertaDataSource)label.Report.GetCurrentRow());

				((XRControl)label).Text = _reportUtils.FormatDec(currRow.Offerta.GetTotaleSenzaIva(), false);
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04561", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Prints the percentage discount amount as a negative value: sales total / 100 * total
		/// discount, e.g. 1500 / 100 * 10 = 150 prints "- 150" formatted.
		/// </summary>
		private void LabelImportoDaScontare_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRLabel label = (XRLabel)sender;
				var currRow = ((RptOffertaDataSource)label.Report.GetCurrentRow());

				((XRControl)label).Text = string.Format("- " + _reportUtils.FormatDec(currRow.Offerta.GetTotaleImportoVendita() / 100 * currRow.Offerta.GetScontoTotale(), false));
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04562", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Prints the discounted total using GetTotaleScontato.
		/// </summary>
		private void LabelTotaleScontato_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRLabel label = (XRLabel)sender;
				var currRow = ((RptOffertaDataSource)label.Report.GetCurrentRow());

				((XRControl)label).Text = string.Format(_reportUtils.FormatDec(currRow.Offerta.GetTotaleScontato(), false));
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04563", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Appends the discount percentages to the caption text.
		/// </summary>
		private void LabelScontoPercentuale_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRLabel label = (XRLabel)sender;
				var currRow = ((RptOffertaDataSource)label.Report.GetCurrentRow());

				// With combined discounts only the total is shown, e.g. " (10 %)"; otherwise the
				// three single discounts are shown, e.g. " (5%, 3%, 2%)".
				if (_reportUtils.prt.SettingsOfferta.HasScontiUnitiWithRights)
					((XRControl)label).Text += string.Format(" ({0} %)", currRow.Offerta.GetScontoTotale());
				else
					((XRControl)label).Text += string.Format(" ({0}%, {1}%, {2}%)", currRow.Offerta.Scontovendita1, currRow.Offerta.Scontovendita2, currRow.Offerta.Scontovendita3);
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04564", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Prints the sales total of the products using GetTotaleImportoVendita.
		/// </summary>
		private void LabelTotaleProdotti_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				XRLabel label = (XRLabel)sender;
				var currRow = ((RptOffertaDataSource)label.Report.GetCurrentRow());

				((XRControl)label).Text = _reportUtils.FormatDec(currRow.Offerta.GetTotaleImportoVendita(), false);
				_reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04565", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Styles the whole footer before it prints: line and title-background colours from the hex
		/// settings, fonts, and captions localized from control tags.
		/// </summary>
		private void Rpt_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				// ColorTranslator.FromHtml throws on a string it cannot parse; the exception is
				// logged and no control in the report is styled.
				Color pLineColor = ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreLineaHex);
				Color pBackGroundTitleColor = ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreSfondoTitoliHex);

				RptOffertaFooter rep = (RptOffertaFooter)sender;
				// For each band, its sub-band controls are processed before the band's own
				// controls.
				foreach (Band b in rep.Bands)
				{
					foreach (SubBand sub in b.SubBands)
					{
						foreach (XRControl control in sub.Controls)
						{
							AnalizeControl(control, pLineColor, pBackGroundTitleColor);
						}
					}
					// Enumerating a band yields its direct controls; nested ones are reached
					// through the recursion in AnalizeControl.
					foreach (XRControl control in b)
					{
						AnalizeControl(control, pLineColor, pBackGroundTitleColor);
					}
				}
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04566", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Applies the font to one control and, for tables, to each cell and each control inside a
		/// cell; it replaces text from the Tag label key and recurses into panels.
		/// </summary>
		private void AnalizeControl(XRControl control, Color Colore, Color ColoreSfondo)
		{
			try
			{
				// The font is set on the control itself before any child is handled.
				_reportUtils.SetFont(control, _reportUtils.prt.SettingsOfferta.Font);

				// The exact-type comparison means subclasses of XRTable or XRPanel are not handled
				// here as tables or panels.
				if (control.GetType() == typeof(XRTable))
				{
					XRTable table = (XRTable)control;
					foreach (XRTableRow row in table)
					{
						foreach (XRTableCell cell in row)
						{
							SetVisibleState(cell, Colore, ColoreSfondo);
							// A non-empty Tag is treated as a label key, and the localized label
							// replaces the cell text; a null Tag makes ToString throw, and the
							// catch below logs it and ends processing of that control.
							if (!string.IsNullOrEmpty(cell.Tag.ToString()))
								cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
							// Controls placed inside a cell get the same colour and tag treatment
							// as the cell.
							foreach (XRControl item in cell)
							{
								SetVisibleState(item, Colore, ColoreSfondo);
								if (!string.IsNullOrEmpty(item.Tag.ToString()))
									item.Text = _reportUtils.GetEtichetta(item.Tag.ToString(), _reportUtils.Culture);
							}
						}
					}
				}
				else
				{
					// Controls that are not tables use their own Tag in the same way.
					if (!string.IsNullOrEmpty(control.Tag.ToString()))
						control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
				}
				// The table or control itself is coloured after its contents.
				SetVisibleState(control, Colore, ColoreSfondo);

				// Panels are walked recursively, so controls nested at any depth inside panels are
				// processed.
				if (control.GetType() == typeof(XRPanel))
				{
					XRPanel sub = (XRPanel)control;
					foreach (XRControl item in sub.Controls)
					{
						AnalizeControl(item, Colore, ColoreSfondo);
					}
				}

			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04567", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Despite its name, this changes colours only, chosen by control name; names not listed
		/// are left untouched.
		/// </summary>
		private void SetVisibleState(XRControl ctr, Color Colore, Color ColoreSfondo)
		{
			try
			{
				// Matching uses exact control names from the layout, so renaming a control in the
				// designer removes its colouring.
				switch (ctr.Name)
				{
					// Line controls take the line colour as their foreground colour.
					case "xrLine1":
					case "xrLine2":
					case "xrLine3":
					case "xrLine4":
					case "xrLine5":
					case "xrLine6":
					case "xrLine7":
					case "xrLine8":
					case "xrLine9":
					case "xrLine10":
					case "xrLine11":
					case "LineaHeader1":
					case "LineaHeader2":
						ctr.ForeColor = Colore;
						break;
					// Section title labels get the title background colour and the line colour as
					// their border colour.
					case "LabelRiepilogoTecnico":
					case "TestoRiepilogoZone":
					case "LabelValuta1":
					case "TestoRiepilogoProdotti":
					case "LabelValuta2":
						ctr.BackColor = ColoreSfondo;
						ctr.BorderColor = Colore;
						break;
					// The total caption and value only get the line colour as their border colour.
					case "TestoTotale":
					case "LabelTotale":
						ctr.BorderColor = Colore;
						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04568", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Collects area rows from the offer tree into the zone list and, at root level, adds a
		/// placeholder area holding the non-area rows; it returns false only when an exception
		/// occurred.
		/// </summary>
		private bool GetOnlyZone(List<OffertaRiga> childrens, bool onlyFirstLevel, List<OffertaRiga> zone, bool isRoot = false)
		{
			try
			{
				// Empty or null input counts as success with nothing added, which is also how
				// recursion stops at leaf rows.
				if (childrens == null || childrens.Count == 0)
					return true;//non ho righe in zona

				// riga fittizia per contenere i figli non zona
				OffertaRiga emptyZone = new OffertaRiga()
				{
					DescrizBreve = _reportUtils.GetEtichetta("WIN_EmptyZone", _reportUtils.Culture),
					Tipo = RowType.Area,
					Childrens = new List<OffertaRiga>(),
					RifIdOfferta = childrens.First().RifIdOfferta,
					RifIdOfferta_Id = childrens.First()?.RifIdOfferta?.Id
				};

				// Example with onlyFirstLevel false: root [A(area) with children [B(area), p1],
				// p2] gives zone = A, B, placeholder [p2]; rows like p1 go into a placeholder
				// created by the inner call, which is never added.
				foreach (OffertaRiga item in childrens)
				{
					// prendo solo quelle di tipo area
					if (item.TipoRigaGenerico == RowType.Area)
					{
						// Areas are added before their children are visited, so the list is in
						// pre-order, parent before nested areas.
						zone.Add(item);
					}
					else
					{
						// Non-area rows are only moved into the placeholder's Childrens; the
						// original rows are not removed from the tree.
						emptyZone.Childrens.Add(item);
					}

					// The recursive call uses the default isRoot false and ignores its result, so
					// only the root call adds a placeholder and reports failure.
					if (!onlyFirstLevel)
						GetOnlyZone(item.Childrens, onlyFirstLevel, zone);
				}

				// al livello radice, se ci sono righe non zona, aggiungo in coda la zona fittizia che le contiene
				if (isRoot && emptyZone.Childrens.Count != 0)
					zone.Add(emptyZone);
			}
			catch (Exception ex)
			{
				// On failure the caller receives false and leaves the subreport source unchanged.
				new WriteLog().WriteToLog("04569", "", ex, 1, true);
				return false;
			}
			// Reached when the loop completes, whether or not any area rows were found.
			return true;
		}
	}
}
