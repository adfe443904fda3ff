/*
 * Report event handlers that decide, for the offer row currently being printed, whether each
 * detail band, sub band, table row, cell or label appears, and how the short-description label is
 * styled. Each handler reads the current row through the sender's Report.GetCurrentRow(), checks
 * it against flags in _reportUtils.prt.SettingsOfferta, and cancels the event to suppress the
 * control. Several handlers switch between two sets of flags using the accessoryMode field. Any
 * exception is written to WriteLog and leaves e.Cancel unchanged, so the control still prints
 * unless the handler had already cancelled it.
 */
namespace ArticleImport {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using velsaVex.Models;
	using iQuoteReport.Report;
	using iQuoteReport.Structure;

	internal partial class OfferLineTableFormatter : RptBaseEventi, IDisposable {

		/// <summary>
		/// Shows or collapses a panel inside offerRowsReport; the sub band found by name is set to
		/// zero height in both cases.
		/// </summary>
		private void ToggleSubreportPanel(DevExpress.XtraReports.UI.XRPanel panel, bool visible) {
			if (visible) {
				panel.Visible = true;
			}
			else {
				// When hiding, the panel is moved to the origin with zero height, and the page
				// break is placed directly under the subreport so it does not keep the collapsed
				// panel's old gap.
				panel.Visible = false;
				panel.LocationF = new System.Drawing.PointF(0.0f, 0.0f);
				panel.SizeF = new System.Drawing.SizeF(panel.WidthF, 0.0f);
				DevExpress.XtraReports.UI.XRSubreport subreport = (DevExpress.XtraReports.UI.XRSubreport)offerRowsReport.FindControl(StringTable.GetParameterName(1199981), false);
				((DevExpress.XtraReports.UI.XRPageBreak)offerRowsReport.FindControl(StringTable.GetParameterName(1199942), false)).LocationF = new PointF(0.0f, subreport.LocationF.Y + subreport.HeightF);
			}

			((DevExpress.XtraReports.UI.SubBand)offerRowsReport.FindControl(StringTable.GetParameterName(1199543), false)).HeightF = 0.0f;
		}

		/// <summary>
		/// Never cancels; it only copies the keep-together setting onto the sending sub band and
		/// collapses its design height to zero.
		/// </summary>
		private void ApplyKeepTogether(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				DevExpress.XtraReports.UI.SubBand band = (DevExpress.XtraReports.UI.SubBand)sender;
				band.KeepTogether = _reportUtils.prt.SettingsOfferta.HasKeepTogether;
				band.HeightF = 0.0f;
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203111), "", ex, 1, true);
			}
		}

		/// <summary>
		/// The row's own IsReportHidden decides visibility from the five include flags, with false
		/// as the last argument; this handler only ever sets Cancel to true, never back to false.
		/// </summary>
		private void CancelHiddenDetailRow(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.DetailBand)sender).Report.GetCurrentRow();
				bool includeExisting = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
				bool includeOptional = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
				bool includeAlternative = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
				bool includeAdditionalCosts = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
				bool includeNotes = _reportUtils.prt.SettingsOfferta.HasNote;
				if (row.IsReportHidden(includeExisting, includeOptional, includeAlternative, includeAdditionalCosts, includeNotes, false)) {
					e.Cancel = true;
				}
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203111), "", ex, 1, true);
			}
		}

		/// <summary>
		/// Suppresses the sender for rows marked IsEsistente and lets it print for all others.
		/// </summary>
		private void CancelExistingRow(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.XRControl)sender).Report.GetCurrentRow();
				e.Cancel = row.IsEsistente;
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203122), "", ex, 1, true);
			}
		}

		/// <summary>
		/// Restyles the short-description label for each row before deciding whether it prints.
		/// </summary>
		private void FormatLabelFont(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				DevExpress.XtraReports.UI.XRLabel label = (DevExpress.XtraReports.UI.XRLabel)sender;
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.XRControl)label).Report.GetCurrentRow();
				// SetFont applies the configured font first, so the size read back below comes
				// from the label after that call.
				_reportUtils.SetFont(sender as DevExpress.XtraReports.UI.XRControl, _reportUtils.prt.SettingsOfferta.Font);
				float fontSize = ((DevExpress.XtraReports.UI.XRControl)label).Font.Size;
				// Only bold is carried over from the current font; any other style such as italic
				// is replaced by Regular.
				System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
				if (((DevExpress.XtraReports.UI.XRControl)label).Font.Bold) {
					fontStyle = System.Drawing.FontStyle.Bold;
				}

				// Area rows are forced to 12 pt; a 9 pt bold label on an Area row becomes 12 pt
				// bold, while other rows keep 9 pt.
				if (row.Tipo.GetValueOrDefault() == RowType.Area) {
					fontSize = 12f;
				}

				System.Drawing.Font font = new System.Drawing.Font(_reportUtils.prt.SettingsOfferta.Font, fontSize, fontStyle);
				((DevExpress.XtraReports.UI.XRControl)label).Font = (DevExpress.Drawing.DXFont)font;

				// Area rows always print; other rows are cancelled when the short description is
				// switched off for the current mode (the Acc flag in accessory mode, the plain
				// flag otherwise).
				if (row.Tipo.GetValueOrDefault() != RowType.Area) {
					if (accessoryMode && !_reportUtils.prt.SettingsOfferta.HasDescrizBreveAcc || !accessoryMode && !_reportUtils.prt.SettingsOfferta.HasDescrizBreve) {
						e.Cancel = true;
						return;
					}
				}

				// Upper-casing only runs when the label was not cancelled above; a null Text stays
				// null.
				if (_reportUtils.prt.SettingsOfferta.UseUpperCaseForShortDesc) {
					((DevExpress.XtraReports.UI.XRControl)label).Text = ((DevExpress.XtraReports.UI.XRControl)label).Text?.ToUpper();
				}
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203133), "", ex, 1, true);
			}
		}

		/// <summary>
		/// A cell prints only for rows that are not zone or configuration, have a non-empty
		/// DescrizCompleta, and are either not Note rows or have notes enabled.
		/// </summary>
		private void CancelUnsuitableCell(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.XRTableCell)sender).Report.GetCurrentRow();
				bool show;
				if (!row.IsZonaOrConfigurazione) {
					show = !string.IsNullOrEmpty(row.DescrizCompleta);
					if (show) {
						show = _reportUtils.prt.SettingsOfferta.HasNote || row.TipoRigaGenerico != RowType.Note;
					}
				}
				else {
					show = false;
				}

				if (!show) {
					e.Cancel = true;
				}
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203144), "", ex, 1, true);
			}
		}

		/// <summary>
		/// The row is hidden when Fornitore is null or empty.
		/// </summary>
		private void CancelRowWithoutSupplier(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.XRTableRow)sender).Report.GetCurrentRow();
				e.Cancel = string.IsNullOrEmpty(row.Fornitore);
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203155), "", ex, 1, true);
			}
		}

		/// <summary>
		/// The brand text is built by the row with the configured BrandFieldStyle; an empty result
		/// hides the row.
		/// </summary>
		private void CancelRowWithoutBrand(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.XRTableRow)sender).Report.GetCurrentRow();
				e.Cancel = string.IsNullOrEmpty(row.GetBrandNameForPrint((int)_reportUtils.prt.SettingsOfferta.BrandFieldStyle));
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203155), "", ex, 1, true);
			}
		}

		/// <summary>
		/// Same visibility rule as CancelUnsuitableCell, written as a single expression for a table
		/// row.
		/// </summary>
		private void CancelRowByNoteRule(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.XRTableRow)sender).Report.GetCurrentRow();
				e.Cancel = row.IsZonaOrConfigurazione || (string.IsNullOrEmpty(row.DescrizCompleta) || (!_reportUtils.prt.SettingsOfferta.HasNote && row.TipoRigaGenerico == RowType.Note));
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203155), "", ex, 1, true);
			}
		}

		/// <summary>
		/// Cancels only when both supplier and brand are empty; either one alone keeps the row.
		/// </summary>
		private void CancelRowWithoutSupplierOrBrand(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.XRTableRow)sender).Report.GetCurrentRow();
				e.Cancel = string.IsNullOrEmpty(row.Fornitore) && (string.IsNullOrEmpty(row.GetBrandNameForPrint((int)_reportUtils.prt.SettingsOfferta.BrandFieldStyle)));
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203155), "", ex, 1, true);
			}
		}

		/// <summary>
		/// Technical data is hidden for zone, note and configuration rows, and otherwise follows
		/// the technical-data flag of the current mode.
		/// </summary>
		private void CancelTechnicalDataRow(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.XRTableRow)sender).Report.GetCurrentRow();

				if (accessoryMode) {
					e.Cancel = !_reportUtils.prt.SettingsOfferta.HasDatiTecniciAcc || row.IsZonaOrNotaOrConfigurazione;
				}
				else {
					e.Cancel = !_reportUtils.prt.SettingsOfferta.HasDatiTecnici || row.IsZonaOrNotaOrConfigurazione;
				}
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203155), "", ex, 1, true);
			}
		}

		/// <summary>
		/// Zone, note, configuration and existing-item rows never show prices.
		/// </summary>
		private void CancelPriceRow(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.XRTableRow)sender).Report.GetCurrentRow();
				if (row.IsZonaOrNotaOrConfigurazione || row.Tipo.GetValueOrDefault() == RowType.Item_Existing) {
					e.Cancel = true;
				}
				else if (_reportUtils.prt.SettingsOfferta.IncludeIncreaseInPriceList) {
					// A null discount counts as 0. With a zero discount the row prints only if the
					// price right for the current mode is granted; a discount of 5 prints
					// regardless of that right.
					if (row.ScontoTotale.GetValueOrDefault() == 0.0) {
						if (accessoryMode ? !_reportUtils.prt.SettingsOfferta.HasPrezzoVenditaAccWithRights : !_reportUtils.prt.SettingsOfferta.HasPrezzoVenditaWithRights) {
							e.Cancel = true;
							return;
						}
					}
					e.Cancel = false;
				}
				else {
					if (row.ScontoTotaleConMaggiorazioni.GetValueOrDefault() == 0.0) {
						if (accessoryMode ? !_reportUtils.prt.SettingsOfferta.HasPrezzoVenditaAccWithRights : !_reportUtils.prt.SettingsOfferta.HasPrezzoVenditaWithRights) {
							e.Cancel = true;
							return;
						}
					}
					e.Cancel = false;
				}
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203155), "", ex, 1, true);
			}
		}

		/// <summary>
		/// Cancels rows for which IsZonaOrNotaOrConfigurazione is true and explicitly clears Cancel
		/// for all others.
		/// </summary>
		private void CancelZoneOrConfigRow(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.XRTableRow)sender).Report.GetCurrentRow();
				if (row.IsZonaOrNotaOrConfigurazione) {
					e.Cancel = true;
				}
				else {
					e.Cancel = false;
				}
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1203155), "", ex, 1, true);
			}
		}

		/// <summary>
		/// The sub band prints only for rows with at least one child, of a type other than
		/// Configuration, and not hidden by IsReportHidden with false as its last argument.
		/// </summary>
		private void CancelChildlessSubBand(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				OffertaRiga row = (OffertaRiga)((DevExpress.XtraReports.UI.SubBand)sender).Report.GetCurrentRow();
				bool includeArtEsist = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
				bool includeArtOpz = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
				bool includeArtAltern = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
				bool includeCostiAggiunt = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
				bool includeNote = _reportUtils.prt.SettingsOfferta.HasNote;
				// Area rows must additionally pass IsReportHidden with true as the last argument;
				// other types skip that second check through the short-circuit.
				bool show = (row.Childrens != null) && (row.Childrens.Count != 0) && (row.TipoRigaGenerico != RowType.Configuration)
					&& (row.TipoRigaGenerico != RowType.Area || !row.IsReportHidden(includeArtEsist, includeArtOpz, includeArtAltern, includeCostiAggiunt, includeNote, true))
					&& !row.IsReportHidden(includeArtEsist, includeArtOpz, includeArtAltern, includeCostiAggiunt, includeNote, false);
				if (!show) {
					e.Cancel = true;
				}
			}
			catch (Exception ex) {
				new WriteLog().WriteToLog(StringTable.GetParameterName(1201682), "", ex, 1, true);
			}
		}
	}
}
