/*
 * Controls how an RptOffertaTOS report looks and what it shows at print time. The constructor
 * looks up controls by name and attaches BeforePrint handlers, and Dispose looks the same controls
 * up again to detach those handlers. When the report starts printing, Rpt_BeforePrint walks every
 * band and sub-band and passes each control to AnalizeControl. That method applies the configured
 * font, turns tagged texts into localized labels, recolours title controls and sets the page break
 * through SetVisibleState, going down into panels. Per-control handlers then read the current
 * RptOffertaDataSource row and the offer settings to fill condition cells, hide empty rows of the
 * conditions table, or cancel printing of the conditions label, table and page break. Each handler
 * and helper catches and logs its own exceptions under a distinct code, so a failing step does not
 * stop the rest of the report.
 */
using System;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using iQuoteReport.Structure;
using System.Web;


namespace iQuoteReport.Report
{
	/// <summary>
	/// Binds one report instance to its print-time handlers; implementing IDisposable lets the
	/// owner detach every handler through Dispose once the report is no longer needed.
	/// </summary>
	internal class RptOffertaTOSEventi : RptBaseEventi, IDisposable
	{
		#region [PUBLISHER]

		/// <summary>
		/// The report whose events are wired; it is set once in the constructor and read again by
		/// Dispose to find the same controls.
		/// </summary>
		private RptOffertaTOS rpt;

		/// <summary>
		/// Exposes the wrapped report read-only, so callers cannot swap it for one whose handlers
		/// were never attached.
		/// </summary>
		public RptOffertaTOS Rpt
		{
			get { return rpt; }
		}

		#endregion


		/// <summary>
		/// Attaches the report-level handler first, then one handler for each named control found
		/// in the report; a name that is not found yields null, and that control is simply left
		/// without a handler.
		/// </summary>
		public RptOffertaTOSEventi(RptOffertaTOS report, Utils reportUtils)
			: base(reportUtils)
		{
			try
			{
				rpt = report;
				rpt.BeforePrint += Rpt_BeforePrint;

				// If a control with this name exists but is not an XRLabel, the cast throws, the
				// catch below logs it, and no subscription after this point is made.
				const string strLabelComdVendita = "LabelCondizioniDiVendita";
				DevExpress.XtraReports.UI.XRLabel labelComdVendita = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl(strLabelComdVendita, false);
				if (labelComdVendita != null) labelComdVendita.BeforePrint += LabelCondizioniDiVendita_BeforePrint;

				const string strTableComdVendita = "TableCondizioniVendita";
				DevExpress.XtraReports.UI.XRTable tableComdVendita = (DevExpress.XtraReports.UI.XRTable)rpt.FindControl(strTableComdVendita, false);
				if (tableComdVendita != null) tableComdVendita.BeforePrint += TableCondizioniVendita_BeforePrint;

				// Each condition cell gets its own handler, and this list must match the one in
				// Dispose; a handler added here but not removed there stays attached to the report
				// after disposal.
				DevExpress.XtraReports.UI.XRTableCell cellaDefOneriBancari = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefOneriBancari", false);
				if (cellaDefOneriBancari != null) cellaDefOneriBancari.BeforePrint += CellaDefOneriBancari_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefSupervisione = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefSupervisione", false);
				if (cellaDefSupervisione != null) cellaDefSupervisione.BeforePrint += CellaDefSupervisione_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefRicambistica = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefRicambistica", false);
				if (cellaDefRicambistica != null) cellaDefRicambistica.BeforePrint += CellaDefRicambistica_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefAlimentazione = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefAlimentazione", false);
				if (cellaDefAlimentazione != null) cellaDefAlimentazione.BeforePrint += CellaDefAlimentazione_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefTrasporto = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefTrasporto", false);
				if (cellaDefTrasporto != null) cellaDefTrasporto.BeforePrint += CellaDefTrasporto_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefImballo = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefImballo", false);
				if (cellaDefImballo != null) cellaDefImballo.BeforePrint += CellaDefImballo_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefPagamento = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefPagamento", false);
				if (cellaDefPagamento != null) cellaDefPagamento.BeforePrint += CellaDefPagamento_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefGaranzia = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefGaranzia", false);
				if (cellaDefGaranzia != null) cellaDefGaranzia.BeforePrint += CellaDefGaranzia_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefConsegna = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefConsegna", false);
				if (cellaDefConsegna != null) cellaDefConsegna.BeforePrint += CellaDefConsegna_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefTipoPrezzo = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefTipoPrezzo", false);
				if (cellaDefTipoPrezzo != null) cellaDefTipoPrezzo.BeforePrint += CellaDefTipoPrezzo_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefInstallazione = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefInstallazione", false);
				if (cellaDefInstallazione != null) cellaDefInstallazione.BeforePrint += CellaDefInstallazione_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefPersonalizz1 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefPersonalizz1", false);
				if (cellaDefPersonalizz1 != null) cellaDefPersonalizz1.BeforePrint += CellaDefPersonalizz1_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefPersonalizz2 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefPersonalizz2", false);
				if (cellaDefPersonalizz2 != null) cellaDefPersonalizz2.BeforePrint += CellaDefPersonalizz2_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefPersonalizz3 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefPersonalizz3", false);
				if (cellaDefPersonalizz3 != null) cellaDefPersonalizz3.BeforePrint += CellaDefPersonalizz3_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefPersonalizz4 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefPersonalizz4", false);
				if (cellaDefPersonalizz4 != null) cellaDefPersonalizz4.BeforePrint += CellaDefPersonalizz4_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaDefvalidita = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefvalidita", false);
				if (cellaDefvalidita != null) cellaDefvalidita.BeforePrint += CellaDefvalidita_BeforePrint;
				// Each CellaTestoCondN cell is wired to the handler that fills the label for
				// custom condition N from the DefPersonalizzN_Etichetta fields, so CellaTestoCond1
				// reads DefPersonalizz1_Etichetta.
				DevExpress.XtraReports.UI.XRTableCell cellaTestoCond1 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoCond1", false);
				if (cellaTestoCond1 != null) cellaTestoCond1.BeforePrint += CellaTestoCond1_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaTestoCond2 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoCond2", false);
				if (cellaTestoCond2 != null) cellaTestoCond2.BeforePrint += CellaTestoCond2_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaTestoCond3 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoCond3", false);
				if (cellaTestoCond3 != null) cellaTestoCond3.BeforePrint += CellaTestoCond3_BeforePrint;
				DevExpress.XtraReports.UI.XRTableCell cellaTestoCond4 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoCond4", false);
				if (cellaTestoCond4 != null) cellaTestoCond4.BeforePrint += CellaTestoCond4_BeforePrint;

				// The page break gets a BeforePrint handler here, and SetVisibleState also sets
				// its Visible flag, so both paths decide whether it appears.
				const string strNameAfter = "xrPageBreakAfterCondition";
				DevExpress.XtraReports.UI.XRPageBreak pageBreakAfter = (DevExpress.XtraReports.UI.XRPageBreak)rpt.FindControl(strNameAfter, false);
				if (pageBreakAfter != null) pageBreakAfter.BeforePrint += xrPageBreakAfterCondition_BeforePrint;
			}
			catch (Exception ex)
			{
				// The failure is logged and swallowed, so the object is still created, but only
				// with the handlers attached before the exception.
				new WriteLog().WriteToLog("04570", "", ex, 1, true);
			}
		}

		#region [CONDIZIONI DI VENDITA]

		/// <summary>
		/// Stops the conditions heading from printing when the settings turn sales conditions off;
		/// when the flag is true, e.Cancel is left as the report set it.
		/// </summary>
		private void LabelCondizioniDiVendita_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				if (_reportUtils.prt.SettingsOfferta.HasCondizioniVendita == false) e.Cancel = true;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04573", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Picks the validity text: a non-empty Defvalidita wins, otherwise the localized
		/// description of Defvalidita_Informazione is used; with neither, the cell keeps the text
		/// it already had. For example, Defvalidita "" with an Informazione described as "30 days"
		/// prints "30 days".
		/// </summary>
		private void CellaDefvalidita_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				// Every cell handler expects the report's current row to be an
				// RptOffertaDataSource; any other row type fails this cast and is only logged,
				// leaving the cell unchanged.
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (!string.IsNullOrEmpty(_ds.Offerta.Defvalidita)) _cell.Text = _ds.Offerta.Defvalidita;
				else if (_ds.Offerta.Defvalidita_Informazione != null) _cell.Text = _ds.Offerta.Defvalidita_Informazione.DescrizioneLocalizzata;

			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04581", "", ex, 1, true);
			}
		}
		/// <summary>
		/// Sets the label of the fourth custom condition row with the same precedence as the
		/// validity cell: explicit DefPersonalizz4_Etichetta text first, then the localized
		/// description from DefPersonalizz4_InfoEtichetta.
		/// </summary>
		private void CellaTestoCond4_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (!string.IsNullOrEmpty(_ds.Offerta.DefPersonalizz4_Etichetta)) _cell.Text = _ds.Offerta.DefPersonalizz4_Etichetta;
				else if (_ds.Offerta.DefPersonalizz4_InfoEtichetta != null) _cell.Text = _ds.Offerta.DefPersonalizz4_InfoEtichetta.DescrizioneLocalizzata;

			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04582", "", ex, 1, true);
			}
		}
		/// <summary>
		/// Same label rule for the third custom condition, using DefPersonalizz3_Etichetta and
		/// DefPersonalizz3_InfoEtichetta.
		/// </summary>
		private void CellaTestoCond3_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (!string.IsNullOrEmpty(_ds.Offerta.DefPersonalizz3_Etichetta)) _cell.Text = _ds.Offerta.DefPersonalizz3_Etichetta;
				else if (_ds.Offerta.DefPersonalizz3_InfoEtichetta != null) _cell.Text = _ds.Offerta.DefPersonalizz3_InfoEtichetta.DescrizioneLocalizzata;

			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04583", "", ex, 1, true);
			}
		}
		/// <summary>
		/// Same label rule for the second custom condition, using the DefPersonalizz2 label fields.
		/// </summary>
		private void CellaTestoCond2_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (!string.IsNullOrEmpty(_ds.Offerta.DefPersonalizz2_Etichetta)) _cell.Text = _ds.Offerta.DefPersonalizz2_Etichetta;
				else if (_ds.Offerta.DefPersonalizz2_InfoEtichetta != null) _cell.Text = _ds.Offerta.DefPersonalizz2_InfoEtichetta.DescrizioneLocalizzata;

			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04584", "", ex, 1, true);
			}
		}
		/// <summary>
		/// Same label rule for the first custom condition, using the DefPersonalizz1 label fields.
		/// </summary>
		private void CellaTestoCond1_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (!string.IsNullOrEmpty(_ds.Offerta.DefPersonalizz1_Etichetta)) _cell.Text = _ds.Offerta.DefPersonalizz1_Etichetta;
				else if (_ds.Offerta.DefPersonalizz1_InfoEtichetta != null) _cell.Text = _ds.Offerta.DefPersonalizz1_InfoEtichetta.DescrizioneLocalizzata;

			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04585", "", ex, 1, true);
			}
		}
		/// <summary>
		/// Unlike the validity cell, this handler never writes DefPagamento itself. It changes the
		/// cell only when DefPagamento is null or empty and an Informazione is present; otherwise
		/// the cell keeps its existing text.
		/// </summary>
		private void CellaDefPagamento_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefPagamento) && _ds.Offerta.DefPagamento_Informazione != null) _cell.Text = _ds.Offerta.DefPagamento_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04586", "", ex, 1, true);
			}
		}
		/// <summary>
		/// Same fallback-only rule as the payment cell: the localized DefPersonalizz4_Informazione
		/// description replaces the cell text only when DefPersonalizz4 is null or empty.
		/// </summary>
		private void CellaDefPersonalizz4_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefPersonalizz4) && _ds.Offerta.DefPersonalizz4_Informazione != null) _cell.Text = _ds.Offerta.DefPersonalizz4_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04587", "", ex, 1, true);
			}
		}
		private void CellaDefPersonalizz3_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefPersonalizz3) && _ds.Offerta.DefPersonalizz3_Informazione != null) _cell.Text = _ds.Offerta.DefPersonalizz3_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04588", "", ex, 1, true);
			}
		}
		private void CellaDefPersonalizz2_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefPersonalizz2) && _ds.Offerta.DefPersonalizz2_Informazione != null) _cell.Text = _ds.Offerta.DefPersonalizz2_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04589", "", ex, 1, true);
			}
		}
		private void CellaDefPersonalizz1_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefPersonalizz1) && _ds.Offerta.DefPersonalizz1_Informazione != null) _cell.Text = _ds.Offerta.DefPersonalizz1_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04590", "", ex, 1, true);
			}
		}
		/// <summary>
		/// Fallback-only rule for the installation value; a non-empty DefInstallazione leaves the
		/// cell untouched.
		/// </summary>
		private void CellaDefInstallazione_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefInstallazione) && _ds.Offerta.DefInstallazione_Informazione != null) _cell.Text = _ds.Offerta.DefInstallazione_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04591", "", ex, 1, true);
			}
		}
		/// <summary>
		/// Fallback-only rule for the price type; with DefTipoPrezzo empty and no Informazione,
		/// nothing is written, and the table handler hides row 12 in that same case.
		/// </summary>
		private void CellaDefTipoPrezzo_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefTipoPrezzo) && _ds.Offerta.DefTipoPrezzo_Informazione != null) _cell.Text = _ds.Offerta.DefTipoPrezzo_Informazione.DescrizioneLocalizzata;

			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04592", "", ex, 1, true);
			}
		}
		private void CellaDefConsegna_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefConsegna) && _ds.Offerta.DefConsegna_Informazione != null) _cell.Text = _ds.Offerta.DefConsegna_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04593", "", ex, 1, true);
			}
		}
		private void CellaDefGaranzia_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefGaranzia) && _ds.Offerta.DefGaranzia_Informazione != null) _cell.Text = _ds.Offerta.DefGaranzia_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04594", "", ex, 1, true);
			}
		}
		private void CellaDefImballo_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefImballo) && _ds.Offerta.DefImballo_Informazione != null) _cell.Text = _ds.Offerta.DefImballo_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04595", "", ex, 1, true);
			}
		}
		private void CellaDefTrasporto_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefTrasporto) && _ds.Offerta.DefTrasporto_Informazione != null) _cell.Text = _ds.Offerta.DefTrasporto_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04596", "", ex, 1, true);
			}
		}
		private void CellaDefAlimentazione_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefAlimentazione) && _ds.Offerta.DefAlimentazione_Informazione != null) _cell.Text = _ds.Offerta.DefAlimentazione_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04597", "", ex, 1, true);
			}
		}
		private void CellaDefRicambistica_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefRicambistica) && _ds.Offerta.DefRicambistica_Informazione != null) _cell.Text = _ds.Offerta.DefRicambistica_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04598", "", ex, 1, true);
			}
		}
		private void CellaDefSupervisione_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefSupervisione) && _ds.Offerta.DefSupervisione_Informazione != null) _cell.Text = _ds.Offerta.DefSupervisione_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04599", "", ex, 1, true);
			}
		}
		/// <summary>
		/// Fallback-only rule for bank charges, the value shown in row 3 of the conditions table.
		/// </summary>
		private void CellaDefOneriBancari_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTableCell _cell = (DevExpress.XtraReports.UI.XRTableCell)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_cell.Report.GetCurrentRow();
				if (string.IsNullOrEmpty(_ds.Offerta.DefOneriBancari) && _ds.Offerta.DefOneriBancari_Informazione != null) _cell.Text = _ds.Offerta.DefOneriBancari_Informazione.DescrizioneLocalizzata;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04600", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Cancels the page break whenever HasPageBreakAfterCondition is false, on top of the
		/// Visible value SetVisibleState sets during the report's BeforePrint.
		/// </summary>
		private void xrPageBreakAfterCondition_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				if (_reportUtils.prt.SettingsOfferta.HasPageBreakAfterCondition == false) e.Cancel = true;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04574", "", ex, 1, true);
			}
		}
		/// <summary>
		/// Hides rows of the conditions table by fixed position, so the layout must keep this
		/// order: 0 title, 1 validity, 2 currency, then rows 3 to 17 for bank charges, supervision,
		/// spare parts, power supply, transport, packing, payment, warranty, delivery, price type,
		/// installation and custom 1 to 4.
		/// </summary>
		private void TableCondizioniVendita_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				DevExpress.XtraReports.UI.XRTable _Table = (DevExpress.XtraReports.UI.XRTable)sender;
				RptOffertaDataSource _ds = (RptOffertaDataSource)_Table.Report.GetCurrentRow();
				// Row 0 is hidden when the offer has no Descrizione or the settings disable the
				// title.
				if ((_ds.Offerta.Descrizione == null || _ds.Offerta.Descrizione == "") || _reportUtils.prt.SettingsOfferta.HasTitle == false) _Table.Rows[0].Visible = false;
				// Each nested if works as an AND: a row is hidden only when its text is null or
				// empty and its Informazione is also null, which is the case where the matching
				// cell handler has nothing to show.
				if (_ds.Offerta.Defvalidita == null || _ds.Offerta.Defvalidita == "") if (_ds.Offerta.Defvalidita_Informazione == null) _Table.Rows[1].Visible = false;
				// The currency row is hidden when there is no Valuta, or when its Sigla is null or
				// empty.
				if (_ds.Offerta.Valuta == null) _Table.Rows[2].Visible = false;
				else if (_ds.Offerta.Valuta.Sigla == null || _ds.Offerta.Valuta.Sigla == "") _Table.Rows[2].Visible = false;
				// For example, DefOneriBancari "" with DefOneriBancari_Informazione set keeps row
				// 3 visible, and CellaDefOneriBancari then shows the Informazione description.
				if (_ds.Offerta.DefOneriBancari == null || _ds.Offerta.DefOneriBancari == "") if (_ds.Offerta.DefOneriBancari_Informazione == null) _Table.Rows[3].Visible = false;
				if (_ds.Offerta.DefSupervisione == null || _ds.Offerta.DefSupervisione == "") if (_ds.Offerta.DefSupervisione_Informazione == null) _Table.Rows[4].Visible = false;
				if (_ds.Offerta.DefRicambistica == null || _ds.Offerta.DefRicambistica == "") if (_ds.Offerta.DefRicambistica_Informazione == null) _Table.Rows[5].Visible = false;
				if (_ds.Offerta.DefAlimentazione == null || _ds.Offerta.DefAlimentazione == "") if (_ds.Offerta.DefAlimentazione_Informazione == null) _Table.Rows[6].Visible = false;
				if (_ds.Offerta.DefTrasporto == null || _ds.Offerta.DefTrasporto == "") if (_ds.Offerta.DefTrasporto_Informazione == null) _Table.Rows[7].Visible = false;
				if (_ds.Offerta.DefImballo == null || _ds.Offerta.DefImballo == "") if (_ds.Offerta.DefImballo_Informazione == null) _Table.Rows[8].Visible = false;
				if (_ds.Offerta.DefPagamento == null || _ds.Offerta.DefPagamento == "") if (_ds.Offerta.DefPagamento_Informazione == null) _Table.Rows[9].Visible = false;
				if (_ds.Offerta.DefGaranzia == null || _ds.Offerta.DefGaranzia == "") if (_ds.Offerta.DefGaranzia_Informazione == null) _Table.Rows[10].Visible = false;
				if (_ds.Offerta.DefConsegna == null || _ds.Offerta.DefConsegna == "") if (_ds.Offerta.DefConsegna_Informazione == null) _Table.Rows[11].Visible = false;
				if (_ds.Offerta.DefTipoPrezzo == null || _ds.Offerta.DefTipoPrezzo == "") if (_ds.Offerta.DefTipoPrezzo_Informazione == null) _Table.Rows[12].Visible = false;
				if (_ds.Offerta.DefInstallazione == null || _ds.Offerta.DefInstallazione == "") if (_ds.Offerta.DefInstallazione_Informazione == null) _Table.Rows[13].Visible = false;
				if (_ds.Offerta.DefPersonalizz1 == null || _ds.Offerta.DefPersonalizz1 == "") if (_ds.Offerta.DefPersonalizz1_Informazione == null) _Table.Rows[14].Visible = false;
				if (_ds.Offerta.DefPersonalizz2 == null || _ds.Offerta.DefPersonalizz2 == "") if (_ds.Offerta.DefPersonalizz2_Informazione == null) _Table.Rows[15].Visible = false;
				if (_ds.Offerta.DefPersonalizz3 == null || _ds.Offerta.DefPersonalizz3 == "") if (_ds.Offerta.DefPersonalizz3_Informazione == null) _Table.Rows[16].Visible = false;
				// This handler only ever sets Visible to false; nothing here sets a row back to
				// visible.
				if (_ds.Offerta.DefPersonalizz4 == null || _ds.Offerta.DefPersonalizz4 == "") if (_ds.Offerta.DefPersonalizz4_Informazione == null) _Table.Rows[17].Visible = false;
				// This check runs after every row update. If an earlier line throws, for example
				// because the table has fewer than 18 rows, the catch is reached first and the
				// cancel decision is never made.
				if (_reportUtils.prt.SettingsOfferta.HasCondizioniVendita == false) e.Cancel = true;
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04601", "", ex, 1, true);
			}
		}
		#endregion


		/// <summary>
		/// Parses the two configured colours once for the whole pass, then sends every control of
		/// every band to AnalizeControl. Because this runs in the report's BeforePrint, the texts
		/// set here are starting values that the cell handlers can replace later.
		/// </summary>
		private void Rpt_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				// ColorTranslator.FromHtml accepts forms such as "#RRGGBB" or a colour name; an
				// unparsable setting throws here, so no control gets its font, label or colours
				// for this print.
				System.Drawing.Color Colore = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreLineaHex);
				System.Drawing.Color ColoreSfondo = System.Drawing.ColorTranslator.FromHtml(_reportUtils.prt.SettingsOfferta.ColoreSfondoTitoliHex);

				RptOffertaTOS _rpt = (RptOffertaTOS)sender;

				// Controls in sub-bands are visited before the band's own controls.
				foreach (Band _band in _rpt.Bands)
				{

					foreach (SubBand _Subb in _band.SubBands)
					{
						foreach (DevExpress.XtraReports.UI.XRControl _control in _Subb.Controls)
						{
							AnalizeControl(_control, Colore, ColoreSfondo);
						}
					}

					// Enumerating a Band directly yields its own controls; sub-band controls are
					// not among them, which is why the loop above handles them separately.
					foreach (DevExpress.XtraReports.UI.XRControl _control in _band)
					{
						AnalizeControl(_control, Colore, ColoreSfondo);
					}
				}
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04610", "", ex, 1, true);
			}
		}


		/// <summary>
		/// Applies font, localized text and colours to one control and, for panels, to everything
		/// inside them; failures are logged per control, so one bad control does not stop its
		/// siblings in the caller's loop.
		/// </summary>
		private void AnalizeControl(DevExpress.XtraReports.UI.XRControl control, System.Drawing.Color Colore, System.Drawing.Color ColoreSfondo)
		{
			try
			{
				// The font is applied to every visited control before any type test, including
				// tables and panels themselves.
				_reportUtils.SetFont(control, _reportUtils.prt.SettingsOfferta.Font);

				// The exact type comparison means a class derived from XRTable goes to the else
				// branch and is handled as a plain control, without the per-cell pass.
				if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable))
				{
					DevExpress.XtraReports.UI.XRTable xrTable = (DevExpress.XtraReports.UI.XRTable)control;

					foreach (DevExpress.XtraReports.UI.XRTableRow _RowTable in xrTable)
					{
						foreach (DevExpress.XtraReports.UI.XRTableCell _CellTable in _RowTable)
						{
							// Every cell must carry a non-null Tag. A null Tag throws on ToString,
							// and the catch then ends processing of the whole control, skipping
							// the remaining cells, SetVisibleState and panel recursion.
							if (!string.IsNullOrEmpty((_CellTable.Tag).ToString()))
							{
								// RPT_PowerSupply is the only tag whose looked-up label is
								// upper-cased; the empty check keeps ToUpper from being called on
								// a null result.
								if ((_CellTable.Tag).ToString() == "RPT_PowerSupply") { 
								_CellTable.Text = _reportUtils.GetEtichetta((_CellTable.Tag).ToString(), _reportUtils.Culture);
									if(!string.IsNullOrEmpty(_CellTable.Text))
										_CellTable.Text = _CellTable.Text.ToUpper();
								}
								else _CellTable.Text = _reportUtils.GetEtichetta((_CellTable.Tag).ToString(), _reportUtils.Culture);
							}

							// Controls nested in a cell get only their tagged text; they are not
							// passed to SetFont, SetVisibleState or this method.
							foreach (DevExpress.XtraReports.UI.XRControl innerControl in _CellTable)
							{
								if (!string.IsNullOrEmpty((innerControl.Tag).ToString()))
									innerControl.Text = _reportUtils.GetEtichetta((innerControl.Tag).ToString(), _reportUtils.Culture);
							}
						}
					}
				}
				else
				{
					// Any control other than a table gets its text from the label lookup when its
					// Tag converts to a non-empty string, and the same non-null Tag requirement
					// applies.
					if (!string.IsNullOrEmpty((control.Tag).ToString()))
						control.Text = _reportUtils.GetEtichetta((control.Tag).ToString(), _reportUtils.Culture);
				}

				// Called for every control that got this far, whatever its type; SetVisibleState
				// only changes the names it lists.
				SetVisibleState(control, Colore, ColoreSfondo);

				// Only exact XRPanel instances are descended into; each child goes through these
				// same steps, so panels nested in panels are handled at any depth.
				if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel))
				{
					DevExpress.XtraReports.UI.XRPanel panel = (DevExpress.XtraReports.UI.XRPanel)control;

					foreach (DevExpress.XtraReports.UI.XRControl _control in panel.Controls)
					{
						AnalizeControl(_control, Colore, ColoreSfondo);
					}
				}
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04611", "", ex, 1, true);
			}
		}

		/// <summary>
		/// Matches controls by Name, so renaming any listed control in the layout drops it from
		/// this styling without any error.
		/// </summary>
		private void SetVisibleState(DevExpress.XtraReports.UI.XRControl ctr, System.Drawing.Color Colore, System.Drawing.Color ColoreSfondo)
		{
			try
			{
				switch (ctr.Name)
				{
					// These heading and footer controls take the configured title background
					// colour, with the line colour as their border.
					case "LabelCondizioniDiVendita":
					case "TestoOfferta":
					case "LabelCodiceOfferta":
					case "xrLabel1":
					case "TestoPagina":
					case "PageInfoPagineFooter":
						ctr.BackColor = ColoreSfondo;
						ctr.BorderColor = Colore;
						break;

					// The page break is hidden when the subject, opening text, customer and date
					// sections are all off; otherwise its visibility follows
					// HasPageBreakAfterCondition. For example, HasSubject true, the other three
					// false and HasPageBreakAfterCondition false gives Visible = false.
					case "xrPageBreakAfterCondition":

						if (_reportUtils.prt.SettingsOfferta.HasSubject == false && _reportUtils.prt.SettingsOfferta.HasTestoApertura == false && _reportUtils.prt.SettingsOfferta.HasCliente == false && _reportUtils.prt.SettingsOfferta.HasData == false)
							ctr.Visible = false;
						else
							ctr.Visible = _reportUtils.prt.SettingsOfferta.HasPageBreakAfterCondition;
						break;

				}
			}
			catch (Exception ex)
			{
				new WriteLog().WriteToLog("04612", "", ex, 1, true);
			}

		}

		/// <summary>
		/// Removes the handlers attached in the constructor, looking each control up by name again.
		/// The rpt reference is kept, and removing a handler that is not attached has no effect, so
		/// a second call only repeats the lookups.
		/// </summary>
		public void Dispose()
		{
			try
			{
				if (rpt != null)
				{
					// The report-level handler is removed first, in the same order the constructor
					// attached it.
					rpt.BeforePrint -= Rpt_BeforePrint;
					const string strLabelComdVendita = "LabelCondizioniDiVendita";
					// The same direct casts as in the constructor apply: a control of the wrong
					// type under this name throws, and the catch stops every removal after it.
					DevExpress.XtraReports.UI.XRLabel labelComdVendita = (DevExpress.XtraReports.UI.XRLabel)rpt.FindControl(strLabelComdVendita, false);
					if (labelComdVendita != null) labelComdVendita.BeforePrint -= LabelCondizioniDiVendita_BeforePrint;

					const string strTableComdVendita = "TableCondizioniVendita";
					DevExpress.XtraReports.UI.XRTable tableComdVendita = (DevExpress.XtraReports.UI.XRTable)rpt.FindControl(strTableComdVendita, false);
					if (tableComdVendita != null) tableComdVendita.BeforePrint -= TableCondizioniVendita_BeforePrint;

					DevExpress.XtraReports.UI.XRTableCell cellaDefOneriBancari = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefOneriBancari", false);
					if (cellaDefOneriBancari != null) cellaDefOneriBancari.BeforePrint -= CellaDefOneriBancari_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefSupervisione = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefSupervisione", false);
					if (cellaDefSupervisione != null) cellaDefSupervisione.BeforePrint -= CellaDefSupervisione_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefRicambistica = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefRicambistica", false);
					if (cellaDefRicambistica != null) cellaDefRicambistica.BeforePrint -= CellaDefRicambistica_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefAlimentazione = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefAlimentazione", false);
					if (cellaDefAlimentazione != null) cellaDefAlimentazione.BeforePrint -= CellaDefAlimentazione_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefTrasporto = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefTrasporto", false);
					if (cellaDefTrasporto != null) cellaDefTrasporto.BeforePrint -= CellaDefTrasporto_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefImballo = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefImballo", false);
					if (cellaDefImballo != null) cellaDefImballo.BeforePrint -= CellaDefImballo_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefPagamento = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefPagamento", false);
					if (cellaDefPagamento != null) cellaDefPagamento.BeforePrint -= CellaDefPagamento_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefGaranzia = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefGaranzia", false);
					if (cellaDefGaranzia != null) cellaDefGaranzia.BeforePrint -= CellaDefGaranzia_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefConsegna = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefConsegna", false);
					if (cellaDefConsegna != null) cellaDefConsegna.BeforePrint -= CellaDefConsegna_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefTipoPrezzo = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefTipoPrezzo", false);
					if (cellaDefTipoPrezzo != null) cellaDefTipoPrezzo.BeforePrint -= CellaDefTipoPrezzo_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefInstallazione = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefInstallazione", false);
					if (cellaDefInstallazione != null) cellaDefInstallazione.BeforePrint -= CellaDefInstallazione_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefPersonalizz1 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefPersonalizz1", false);
					if (cellaDefPersonalizz1 != null) cellaDefPersonalizz1.BeforePrint -= CellaDefPersonalizz1_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefPersonalizz2 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefPersonalizz2", false);
					if (cellaDefPersonalizz2 != null) cellaDefPersonalizz2.BeforePrint -= CellaDefPersonalizz2_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefPersonalizz3 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefPersonalizz3", false);
					if (cellaDefPersonalizz3 != null) cellaDefPersonalizz3.BeforePrint -= CellaDefPersonalizz3_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefPersonalizz4 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefPersonalizz4", false);
					if (cellaDefPersonalizz4 != null) cellaDefPersonalizz4.BeforePrint -= CellaDefPersonalizz4_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaDefvalidita = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaDefvalidita", false);
					if (cellaDefvalidita != null) cellaDefvalidita.BeforePrint -= CellaDefvalidita_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaTestoCond1 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoCond1", false);
					if (cellaTestoCond1 != null) cellaTestoCond1.BeforePrint -= CellaTestoCond1_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaTestoCond2 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoCond2", false);
					if (cellaTestoCond2 != null) cellaTestoCond2.BeforePrint -= CellaTestoCond2_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaTestoCond3 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoCond3", false);
					if (cellaTestoCond3 != null) cellaTestoCond3.BeforePrint -= CellaTestoCond3_BeforePrint;
					DevExpress.XtraReports.UI.XRTableCell cellaTestoCond4 = (DevExpress.XtraReports.UI.XRTableCell)rpt.FindControl("CellaTestoCond4", false);
					if (cellaTestoCond4 != null) cellaTestoCond4.BeforePrint -= CellaTestoCond4_BeforePrint;

					const string strNameAfter = "xrPageBreakAfterCondition";
					// Detaching the page break handler closes the list that mirrors the
					// constructor; anything added to the constructor's list needs its removal
					// added here too.
					DevExpress.XtraReports.UI.XRPageBreak pageBreakAfter = (DevExpress.XtraReports.UI.XRPageBreak)rpt.FindControl(strNameAfter, false);
					if (pageBreakAfter != null) pageBreakAfter.BeforePrint -= xrPageBreakAfterCondition_BeforePrint;
				}
			}
			catch (Exception ex)
			{
				// Logged and swallowed so disposal never throws to the caller, even when only some
				// handlers were detached.
				new WriteLog().WriteToLog("04613", "", ex, 1, true);
			}
		}
	}
}
