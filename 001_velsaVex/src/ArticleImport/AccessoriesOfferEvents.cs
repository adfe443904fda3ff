/*
 * Styles the included-accessories offer report before it prints, the same way the article variant
 * does but using the offer settings. The constructor also finds three named labels and gives each
 * one its own BeforePrint handler, which autoscales that label's text when the offer settings
 * enable it. Report_BeforePrint walks bands, sub-bands, tables and panels through ApplyStyle,
 * which applies the font and localized labels. ApplyStyle then calls ApplyControlSettings, which
 * handles visibility for one name and autoscaling and border colour for two names. Dispose repeats
 * the label lookups to detach every handler before disposing the report, and errors are logged and
 * swallowed.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace ArticleImport
{
	internal class AccessoriesOfferEvents : iQuoteReport.Report.RptBaseEventi, IDisposable
	{
		private iQuoteReport.Report.RptOffertaAccessoriInclusi _report;

		public AccessoriesOfferEvents(iQuoteReport.Report.RptOffertaAccessoriInclusi report, iQuoteReport.Structure.Utils reportUtils)
			: base(reportUtils)
		{
			try
			{
				_report = report;
				_report.BeforePrint += Report_BeforePrint;
				// A direct cast is used, so a control found under this name that is not an XRLabel
				// throws. The catch then logs the error, and any labels after it are left without
				// handlers.
				DevExpress.XtraReports.UI.XRLabel firstLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1188749), false);
				// The label is optional: if the layout lacks it, the label is simply not hooked.
				if (firstLabel != null)
				{
					firstLabel.BeforePrint += Label_BeforePrint;
				}
				DevExpress.XtraReports.UI.XRLabel secondLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1188845), false);
				if (secondLabel != null)
				{
					secondLabel.BeforePrint += Label_BeforePrint;
				}
				DevExpress.XtraReports.UI.XRLabel thirdLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1188663), false);
				if (thirdLabel != null)
				{
					thirdLabel.BeforePrint += Label_BeforePrint;
				}
			}
			catch (Exception ex)
			{
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1189345), "", ex, 1, true);
			}
		}

		public iQuoteReport.Report.RptOffertaAccessoriInclusi OfferReport => _report;

		/// <summary>
		/// Runs separately for each hooked label each time it prints, independent of the
		/// report-level styling pass.
		/// </summary>
		private void Label_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				// The discarded cast fails, and is logged, when the sender is not an XRLabel, so
				// autoscaling is skipped for that sender.
				_ = (DevExpress.XtraReports.UI.XRLabel)sender;
				if (_reportUtils.ReportPreferences.SettingsOfferta.AutoscaleEnabled)
				{
					AutoscaleControlText((DevExpress.XtraReports.UI.XRControl)sender);
				}
			}
			catch (Exception ex)
			{
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1189356), "", ex, 1, true);
			}
		}

		public void Dispose()
		{
			try
			{
				// An early return makes repeated calls harmless once the report has been released.
				if (_report == null)
				{
					return;
				}
				_report.BeforePrint -= Report_BeforePrint;
				// The same three names as in the constructor are looked up again, so every handler
				// attached there is detached here.
				DevExpress.XtraReports.UI.XRLabel firstLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1188749), false);
				if (firstLabel != null)
				{
					firstLabel.BeforePrint -= Label_BeforePrint;
				}
				DevExpress.XtraReports.UI.XRLabel secondLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1188845), false);
				if (secondLabel != null)
				{
					secondLabel.BeforePrint -= Label_BeforePrint;
				}
				DevExpress.XtraReports.UI.XRLabel thirdLabel = (DevExpress.XtraReports.UI.XRLabel)_report.FindControl(StringTable.GetParameterName(1188663), false);
				if (thirdLabel != null)
				{
					thirdLabel.BeforePrint -= Label_BeforePrint;
				}
				((Component)_report).Dispose();
				_report = null;
			}
			catch (Exception ex)
			{
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1189290), "", ex, 1, true);
			}
		}

		private void Report_BeforePrint(object sender, CancelEventArgs e)
		{
			try
			{
				Color lineColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreLineaHex);
				Color titleBackColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsOfferta.ColoreSfondoTitoliHex);
				foreach (DevExpress.XtraReports.UI.Band band in ((iQuoteReport.Report.RptOffertaAccessoriInclusi)sender).Bands)
				{
					foreach (DevExpress.XtraReports.UI.SubBand subBand in band.SubBands)
					{
						foreach (DevExpress.XtraReports.UI.XRControl control in subBand.Controls)
						{
							ApplyStyle(control, lineColor, titleBackColor);
						}
					}
					foreach (DevExpress.XtraReports.UI.XRControl control in (System.Collections.IEnumerable)band)
					{
						ApplyStyle(control, lineColor, titleBackColor);
					}
				}
			}
			catch (Exception ex)
			{
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1189301), "", ex, 1, true);
			}
		}

		private void ApplyStyle(DevExpress.XtraReports.UI.XRControl control, Color lineColor, Color titleBackColor)
		{
			try
			{
				_reportUtils.SetFont(control, _reportUtils.ReportPreferences.SettingsOfferta.Font);
				if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable))
				{
					foreach (DevExpress.XtraReports.UI.XRTableRow row in (DevExpress.XtraReports.UI.XRTable)control)
					{
						foreach (DevExpress.XtraReports.UI.XRTableCell cell in row)
						{
							ApplyControlSettings(cell, lineColor, titleBackColor);
							if (!string.IsNullOrEmpty(cell.Tag.ToString()))
							{
								cell.Text = _reportUtils.GetEtichetta(cell.Tag.ToString(), _reportUtils.Culture);
							}
							foreach (DevExpress.XtraReports.UI.XRControl child in cell)
							{
								ApplyControlSettings(child, lineColor, titleBackColor);
								if (!string.IsNullOrEmpty(child.Tag.ToString()))
								{
									child.Text = _reportUtils.GetEtichetta(child.Tag.ToString(), _reportUtils.Culture);
								}
							}
						}
					}
				}
				else if (!string.IsNullOrEmpty(control.Tag.ToString()))
				{
					control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
				}

				ApplyControlSettings(control, lineColor, titleBackColor);
				if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel))
				{
					foreach (DevExpress.XtraReports.UI.XRControl child in ((DevExpress.XtraReports.UI.XRPanel)control).Controls)
					{
						ApplyStyle(child, lineColor, titleBackColor);
					}
				}
			}
			catch (Exception ex)
			{
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1189312), "", ex, 1, true);
			}
		}

		private void ApplyControlSettings(DevExpress.XtraReports.UI.XRControl control, Color lineColor, Color titleBackColor)
		{
			try
			{
				// Only this first name has its visibility tied to the settings; the second name
				// below only gets autoscaling and a border colour.
				if (control.Name == StringTable.GetParameterName(1188989))
				{
					control.Visible = _reportUtils.ReportPreferences.SettingsOfferta.HasCodice;
				}
				string name = control.Name;
				// Controls matching neither name leave here untouched.
				if (name != StringTable.GetParameterName(1188989) && name != StringTable.GetParameterName(1188940))
				{
					return;
				}
				if (_reportUtils.ReportPreferences.SettingsOfferta.AutoscaleEnabled)
				{
					AutoscaleControlText(control);
				}
				control.BorderColor = lineColor;
			}
			catch (Exception ex)
			{
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1189323), "", ex, 1, true);
			}
		}

		/// <summary>
		/// Uses the same 0.1-step font shrink as the article variant, measured in the owning
		/// report's units against the control's width.
		/// </summary>
		protected override void AutoscaleControlText(DevExpress.XtraReports.UI.XRControl control)
		{
			try
			{
				float width = control.SizeF.Width;
				float heightF = control.HeightF;
				control.WordWrap = false;
				while (MeasureTextWidthPixels(((DevExpress.XtraReports.UI.XtraReport)control.Report.Report).ReportUnit, control.Text, (Font)control.Font) > width)
				{
					control.Font = new DevExpress.Drawing.DXFont(control.Font.Name, control.Font.Size - 0.1f, control.Font.Style);
				}
				control.HeightF = heightF;
			}
			catch (Exception ex)
			{
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1189334), "", ex, 1, true);
			}
		}
	}
}
