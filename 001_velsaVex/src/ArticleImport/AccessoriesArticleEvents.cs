/*
 * Styles an accessories-article report just before it prints. The constructor subscribes to the
 * report's BeforePrint event. The handler reads the line and title colours from the article
 * settings and walks each band, its sub-bands and their controls. ApplyStyle sets the configured
 * font, swaps in a localized label when a control's Tag is non-empty, and descends into table
 * cells and panel children. It passes each control to ApplyControlSettings, which handles
 * visibility, optional autoscaling and border colour for one looked-up control name. Dispose
 * detaches the handler and disposes the report, and exceptions at every step are logged rather
 * than rethrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace ArticleImport
{
	internal class AccessoriesArticleEvents : iQuoteReport.Report.RptBaseEventi, IDisposable
	{
		/// <summary>
		/// Owned by this instance: Dispose disposes it and sets it to null.
		/// </summary>
		private iQuoteReport.Report.RptArticoloAccessori _report;

		public AccessoriesArticleEvents(iQuoteReport.Report.RptArticoloAccessori report, iQuoteReport.Structure.Utils reportUtils)
			: base(reportUtils)
		{
			try
			{
				_report = report;
				_report.BeforePrint += Report_BeforePrint;
			}
			catch (Exception ex)
			{
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1189345), "", ex, 1, true);
			}
		}

		/// <summary>
		/// Returns null after Dispose.
		/// </summary>
		public iQuoteReport.Report.RptArticoloAccessori ArticleReport => _report;

		public void Dispose()
		{
			try
			{
				if (_report != null)
				{
					// Detaching the handler before disposal leaves the disposed report holding no
					// reference to this instance, and the null check makes a second Dispose call
					// do nothing.
					_report.BeforePrint -= Report_BeforePrint;
					((Component)_report).Dispose();
					_report = null;
				}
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
				// If either hex string cannot be parsed, FromHtml throws and the catch skips
				// styling for the whole report.
				Color lineColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsArticolo.ColoreLineaHex);
				Color titleBackColor = ColorTranslator.FromHtml(_reportUtils.ReportPreferences.SettingsArticolo.ColoreSfondoTitoliHex);
				// Within each band, sub-band controls are styled before the band's own controls.
				foreach (DevExpress.XtraReports.UI.Band band in ((iQuoteReport.Report.RptArticoloAccessori)sender).Bands)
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
				_reportUtils.SetFont(control, _reportUtils.ReportPreferences.SettingsArticolo.Font);
				// This is an exact type match, so a subclass of XRTable takes the non-table branch
				// and its cells are not visited.
				if (control.GetType() == typeof(DevExpress.XtraReports.UI.XRTable))
				{
					foreach (DevExpress.XtraReports.UI.XRTableRow row in (DevExpress.XtraReports.UI.XRTable)control)
					{
						foreach (DevExpress.XtraReports.UI.XRTableCell cell in row)
						{
							ApplyControlSettings(cell, lineColor, titleBackColor);
							// A non-empty Tag is treated as a label key, and its localized text
							// for the current culture replaces the designed text.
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

				// The table or control itself also goes through ApplyControlSettings, after its
				// cells have been handled.
				ApplyControlSettings(control, lineColor, titleBackColor);
				// Panels recurse through ApplyStyle, so nested controls get the font and labels at
				// any depth, whereas tables reach only one level below their cells.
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
				if (control.Name == StringTable.GetParameterName(1188989))
				{
					control.Visible = _reportUtils.ReportPreferences.SettingsArticolo.HasCodice;
				}
				// Autoscaling and the line colour apply only to the control with this name.
				if (control.Name == StringTable.GetParameterName(1188989))
				{
					if (_reportUtils.ReportPreferences.SettingsArticolo.AutoscaleEnabled)
					{
						AutoscaleControlText(control);
					}
					control.BorderColor = lineColor;
				}
			}
			catch (Exception ex)
			{
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1189323), "", ex, 1, true);
			}
		}

		/// <summary>
		/// Shrinks the font 0.1 at a time until the measured text fits the control width. For
		/// example, text measuring 105 at size 10 in a width of 100 steps through 9.9, 9.8 and so
		/// on until its measure is at most 100.
		/// </summary>
		protected override void AutoscaleControlText(DevExpress.XtraReports.UI.XRControl control)
		{
			try
			{
				float width = control.SizeF.Width;
				float heightF = control.HeightF;
				// Turning off wrapping keeps the text on one line, so a single width measurement
				// decides whether it fits.
				control.WordWrap = false;
				while (MeasureTextWidthPixels(((DevExpress.XtraReports.UI.XtraReport)control.Report.Report).ReportUnit, control.Text, (Font)control.Font) > width)
				{
					control.Font = new DevExpress.Drawing.DXFont(control.Font.Name, control.Font.Size - 0.1f, control.Font.Style);
				}
				// Restores the height recorded before the font changes.
				control.HeightF = heightF;
			}
			catch (Exception ex)
			{
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1189334), "", ex, 1, true);
			}
		}
	}
}
