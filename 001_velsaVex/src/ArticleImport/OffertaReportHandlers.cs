/*
 * Customizes how an RptOffertaTOS report prints by reacting to DevExpress XtraReports BeforePrint
 * events on the report and on controls found by name. The constructor subscribes the handlers, and
 * the report calls them while it prints. Dispose removes the same subscriptions so the report
 * stops calling into this object. Cell text comes from the report's current row, cast to
 * RptOffertaDataSource. Row visibility and cancellation follow both that row and the
 * SettingsOfferta preferences read through _reportUtils. A report-wide pass sets fonts, tag-driven
 * localized labels and colors on controls, recursing into panels. Every method catches and logs
 * its own exceptions, so a failing handler does not stop the print.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;
using iQuoteReport.Structure;
using iQuoteReport.Report;
using System.Drawing.Printing;
using iQuoteResources;
using Newtonsoft.Json;

namespace ArticleImport {
	/// <summary>
	/// Holds no state of its own beyond the report reference; settings, fonts and label lookups
	/// come through _reportUtils, inherited from RptBaseEventi. It implements IDisposable only to
	/// detach its event handlers, so after Dispose the report no longer calls this instance's
	/// methods.
	/// </summary>
	internal class OffertaReportHandlers : RptBaseEventi, IDisposable {
		
		#region Private properties
		
		/// <summary>
		/// The report whose events this object handles. It is set once in the constructor and read
		/// by Dispose to find the same controls again for unsubscribing.
		/// </summary>
		RptOffertaTOS _RptBase;
		
		#endregion
		
		
		/// <summary>
		/// Returns the same report instance that was passed to the constructor.
		/// </summary>
		public RptOffertaTOS Report {
			get {
				return this._RptBase;
			}
		}
		/// <summary>
		/// Wires every handler in one pass. Controls are looked up by name through
		/// StringTable.GetParameterName, with FindControl's second argument false, so the name
		/// match is case-sensitive. A name that is not found yields null and that subscription is
		/// skipped, so a layout lacking a control still prints. Any entry added here needs the
		/// matching removal in Dispose.
		/// </summary>
		public OffertaReportHandlers(RptOffertaTOS rptLoad, Utils rptUtils) : 
				base(rptUtils) {
			// Everything sits in one try block. If a control with a looked-up name has a different
			// type, its cast throws and the catch logs it. All subscriptions after that point are
			// then left out, while earlier ones stay attached.
			try {
                this._RptBase = rptLoad;
				// The report-level handler applies fonts, labels and colors across all bands; see
				// Report_BeforePrint.
				_RptBase.BeforePrint += new BeforePrintEventHandler(Report_BeforePrint);
				// The same name is matched again in SetSettangleFonApplicationFormat, which gives
				// this label the title background and border colors.
				XRLabel pageBreakLabel = (XRLabel)_RptBase.FindControl(StringTable.GetParameterName(1209092), false);
				if (pageBreakLabel != null) {
					pageBreakLabel.BeforePrint += new BeforePrintEventHandler(CondizioniVenditaLabel_BeforePrint);
				}
				
				// ConditionsTable_BeforePrint hides rows of this table by fixed index 0 to 17, so
				// the table's row order must stay in step with that method.
				XRTable table = ((XRTable)(_RptBase.FindControl(StringTable.GetParameterName(1205780), false)));
				
				if ((table != null)) {
					table.BeforePrint += new BeforePrintEventHandler(ConditionsTable_BeforePrint);
				}
				
				// Each value cell from here on gets a handler that writes the localized
				// description only when the matching Def text on the current row is empty. The
				// same pattern repeats for each condition name.
				XRTableCell oneriBancariCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1206554), false)));
				
				if ((oneriBancariCell != null)) {
					oneriBancariCell.BeforePrint += new BeforePrintEventHandler(OneriBancariCell_BeforePrint);
				}
				
				XRTableCell supervisioneCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1206776), false)));
				
				if ((supervisioneCell != null)) {
					supervisioneCell.BeforePrint += new BeforePrintEventHandler(SupervisioneCell_BeforePrint);
				}
				
				XRTableCell ricambisticaCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1206966), false)));
				
				if ((ricambisticaCell != null)) {
					ricambisticaCell.BeforePrint += new BeforePrintEventHandler(RicambisticaCell_BeforePrint);
				}
				
				XRTableCell alimentazioneCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1207169), false)));
				
				if ((alimentazioneCell != null)) {
					alimentazioneCell.BeforePrint += new BeforePrintEventHandler(AlimentazioneCell_BeforePrint);
				}
				
				XRTableCell trasportoCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1207371), false)));
				
				if ((trasportoCell != null)) {
					trasportoCell.BeforePrint += new BeforePrintEventHandler(TrasportoCell_BeforePrint);
				}
				
				XRTableCell imballoCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1207539), false)));
				
				if ((imballoCell != null)) {
					imballoCell.BeforePrint += new BeforePrintEventHandler(ImballoCell_BeforePrint);
				}
				
				XRTableCell pagamentoCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1207719), false)));
				
				if ((pagamentoCell != null)) {
					pagamentoCell.BeforePrint += new BeforePrintEventHandler(PagamentoCell_BeforePrint);
				}
				
				XRTableCell garanziaCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1207897), false)));
				
				if ((garanziaCell != null)) {
					garanziaCell.BeforePrint += new BeforePrintEventHandler(GaranziaCell_BeforePrint);
				}
				
				XRTableCell consegnaCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1208073), false)));
				
				if ((consegnaCell != null)) {
					consegnaCell.BeforePrint += new BeforePrintEventHandler(ConsegnaCell_BeforePrint);
				}
				
				XRTableCell tipoPrezzoCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1208269), false)));
				
				if ((tipoPrezzoCell != null)) {
					tipoPrezzoCell.BeforePrint += new BeforePrintEventHandler(TipoPrezzoCell_BeforePrint);
				}
				
				XRTableCell installazioneCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1208497), false)));
				
				if ((installazioneCell != null)) {
					installazioneCell.BeforePrint += new BeforePrintEventHandler(InstallazioneCell_BeforePrint);
				}
				
				XRTableCell personalizz1Cell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1208637), false)));
				
				if ((personalizz1Cell != null)) {
					personalizz1Cell.BeforePrint += new BeforePrintEventHandler(Personalizz1Cell_BeforePrint);
				}
				
				XRTableCell personalizz2Cell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1208775), false)));
				
				if ((personalizz2Cell != null)) {
					personalizz2Cell.BeforePrint += new BeforePrintEventHandler(Personalizz2Cell_BeforePrint);
				}
				
				XRTableCell personalizz3Cell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1208913), false)));
				
				if ((personalizz3Cell != null)) {
					personalizz3Cell.BeforePrint += new BeforePrintEventHandler(Personalizz3Cell_BeforePrint);
				}
				
				XRTableCell personalizz4Cell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1209051), false)));
				
				if ((personalizz4Cell != null)) {
					personalizz4Cell.BeforePrint += new BeforePrintEventHandler(Personalizz4Cell_BeforePrint);
				}
				
				// Unlike the value cells above, the validity cell handler also writes the Def text
				// itself when it is present.
				XRTableCell validitaCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1206213), false)));
				
				if ((validitaCell != null)) {
					validitaCell.BeforePrint += new BeforePrintEventHandler(ValiditaCell_BeforePrint);
				}
				
				// The four label cells use the same write-or-fallback rule as the validity cell,
				// reading the _Etichetta text and the _InfoEtichetta object.
				XRTableCell personalizz1LabelCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1208559), false)));
				
				if ((personalizz1LabelCell != null)) {
					personalizz1LabelCell.BeforePrint += new BeforePrintEventHandler(Personalizz1LabelCell_BeforePrint);
				}
				
				XRTableCell personalizz2LabelCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1208697), false)));
				
				if ((personalizz2LabelCell != null)) {
					personalizz2LabelCell.BeforePrint += new BeforePrintEventHandler(Personalizz2LabelCell_BeforePrint);
				}
				
				XRTableCell personalizz3LabelCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1208835), false)));
				
				if ((personalizz3LabelCell != null)) {
					personalizz3LabelCell.BeforePrint += new BeforePrintEventHandler(Personalizz3LabelCell_BeforePrint);
				}
				
				XRTableCell personalizz4LabelCell = ((XRTableCell)(this._RptBase.FindControl(StringTable.GetParameterName(1208973), false)));
				
				if ((personalizz4LabelCell != null)) {
					personalizz4LabelCell.BeforePrint += new BeforePrintEventHandler(Personalizz4LabelCell_BeforePrint);
				}
				
				// This page break is also handled by name in SetSettangleFonApplicationFormat,
				// which sets its Visible flag, while PageBreak_BeforePrint cancels it when
				// HasPageBreakAfterCondition is false.
				XRPageBreak pageBreak = ((XRPageBreak)(this._RptBase.FindControl(StringTable.GetParameterName(1205729), false)));
				
				if ((pageBreak != null)) {
					pageBreak.BeforePrint += new BeforePrintEventHandler(PageBreak_BeforePrint);
				}
                } catch (System.Exception ex) {


                // Logs the exception and returns normally, so the constructed object may have only
                // part of its handlers attached.
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1198709), "", ex, 1, true);
			}
		}
		
		#region Event Handlers
		
		/// <summary>
		/// Cancels printing of the label when HasCondizioniVendita is false; setting e.Cancel stops
		/// only this control.
		/// </summary>
		private void CondizioniVenditaLabel_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            
			try {
				
				// Only the setting is read; the current data row plays no part, so the label
				// behaves the same on every row.
				if (!this._reportUtils.ReportPreferences.SettingsOfferta.HasCondizioniVendita) {
					e.Cancel = true;
				}
            } catch (System.Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209215), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Fills the cell from the report's current data row. Non-empty Defvalidita text wins;
		/// otherwise the DescrizioneLocalizzata of Defvalidita_Informazione is used; when both are
		/// absent the cell keeps the text it already had. For example, Defvalidita "30 giorni"
		/// prints that text, while Defvalidita "" with an Informazione object prints its localized
		/// description.
		/// </summary>
		private void ValiditaCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				// GetCurrentRow returns the object for the row being printed. The cast expects
				// RptOffertaDataSource items; any other type throws and is logged by the catch
				// below.
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				// IsNullOrEmpty treats null and "" alike, so an empty Defvalidita falls through to
				// the localized description.
				if (!string.IsNullOrEmpty(rowB.Offerta.Defvalidita)) {
					table.Text = rowB.Offerta.Defvalidita;
				}
				else if ((rowB.Offerta.Defvalidita_Informazione != null)) {
					table.Text = rowB.Offerta.Defvalidita_Informazione.DescrizioneLocalizzata;
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209226), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Applies the ValiditaCell_BeforePrint rule to the fourth custom label:
		/// DefPersonalizz4_Etichetta when non-empty, else the DescrizioneLocalizzata of
		/// DefPersonalizz4_InfoEtichetta, else the cell is left unchanged.
		/// </summary>
		private void Personalizz4LabelCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (!string.IsNullOrEmpty(rowB.Offerta.DefPersonalizz4_Etichetta)) {
					
					table.Text = rowB.Offerta.DefPersonalizz4_Etichetta;
				}
				else if ((rowB.Offerta.DefPersonalizz4_InfoEtichetta != null)) {
					table.Text = rowB.Offerta.DefPersonalizz4_InfoEtichetta.DescrizioneLocalizzata;
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209237), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Applies the same rule to the third custom label, using DefPersonalizz3_Etichetta and
		/// DefPersonalizz3_InfoEtichetta.
		/// </summary>
		private void Personalizz3LabelCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (!string.IsNullOrEmpty(rowB.Offerta.DefPersonalizz3_Etichetta)) {
					
					table.Text = rowB.Offerta.DefPersonalizz3_Etichetta;
				}
				else if ((rowB.Offerta.DefPersonalizz3_InfoEtichetta != null)) {
					table.Text = rowB.Offerta.DefPersonalizz3_InfoEtichetta.DescrizioneLocalizzata;
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209248), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Applies the same rule to the second custom label, using DefPersonalizz2_Etichetta and
		/// DefPersonalizz2_InfoEtichetta.
		/// </summary>
		private void Personalizz2LabelCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (!string.IsNullOrEmpty(rowB.Offerta.DefPersonalizz2_Etichetta)) {
					
					table.Text = rowB.Offerta.DefPersonalizz2_Etichetta;
				}
				else if ((rowB.Offerta.DefPersonalizz2_InfoEtichetta != null)) {
					table.Text = rowB.Offerta.DefPersonalizz2_InfoEtichetta.DescrizioneLocalizzata;
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209259), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Applies the same rule to the first custom label, using DefPersonalizz1_Etichetta and
		/// DefPersonalizz1_InfoEtichetta.
		/// </summary>
		private void Personalizz1LabelCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (!string.IsNullOrEmpty(rowB.Offerta.DefPersonalizz1_Etichetta)) {
					table.Text = rowB.Offerta.DefPersonalizz1_Etichetta;
				}
				else if ((rowB.Offerta.DefPersonalizz1_InfoEtichetta != null)) {
					
					table.Text = rowB.Offerta.DefPersonalizz1_InfoEtichetta.DescrizioneLocalizzata;
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209270), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Writes into the DefPagamento cell only when DefPagamento is null or empty, taking
		/// DescrizioneLocalizzata from DefPagamento_Informazione. When DefPagamento has text, this
		/// handler leaves the cell untouched. The same shape is used by every value-cell handler
		/// down to OneriBancariCell_BeforePrint.
		/// </summary>
		private void PagamentoCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				// An empty string counts as missing, matching the test that
				// ConditionsTable_BeforePrint uses to hide row 9.
				if (string.IsNullOrEmpty(rowB.Offerta.DefPagamento)) {
					
					// With neither the text nor the Informazione object present, nothing is
					// written; for the same data ConditionsTable_BeforePrint hides row 9 of the
					// conditions table.
					if ((rowB.Offerta.DefPagamento_Informazione != null)) {
						table.Text = rowB.Offerta.DefPagamento_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209281), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefPersonalizz4 and
		/// DefPersonalizz4_Informazione.
		/// </summary>
		private void Personalizz4Cell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefPersonalizz4)) {
					
					if ((rowB.Offerta.DefPersonalizz4_Informazione != null)) {
						table.Text = rowB.Offerta.DefPersonalizz4_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209292), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefPersonalizz3 and
		/// DefPersonalizz3_Informazione.
		/// </summary>
		private void Personalizz3Cell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefPersonalizz3)) {
					
					if ((rowB.Offerta.DefPersonalizz3_Informazione != null)) {
						table.Text = rowB.Offerta.DefPersonalizz3_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209303), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefPersonalizz2 and
		/// DefPersonalizz2_Informazione.
		/// </summary>
		private void Personalizz2Cell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefPersonalizz2)) {
					
					if ((rowB.Offerta.DefPersonalizz2_Informazione != null)) {
						table.Text = rowB.Offerta.DefPersonalizz2_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209314), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefPersonalizz1 and
		/// DefPersonalizz1_Informazione.
		/// </summary>
		private void Personalizz1Cell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefPersonalizz1)) {
					
					if ((rowB.Offerta.DefPersonalizz1_Informazione != null)) {
						table.Text = rowB.Offerta.DefPersonalizz1_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209325), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefInstallazione and
		/// DefInstallazione_Informazione.
		/// </summary>
		private void InstallazioneCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefInstallazione)) {
					
					if ((rowB.Offerta.DefInstallazione_Informazione != null)) {
						table.Text = rowB.Offerta.DefInstallazione_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209336), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefTipoPrezzo and DefTipoPrezzo_Informazione.
		/// </summary>
		private void TipoPrezzoCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefTipoPrezzo)) {
					
					if ((rowB.Offerta.DefTipoPrezzo_Informazione != null)) {
						table.Text = rowB.Offerta.DefTipoPrezzo_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209347), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefConsegna and DefConsegna_Informazione.
		/// </summary>
		private void ConsegnaCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefConsegna)) {
					
					if ((rowB.Offerta.DefConsegna_Informazione != null)) {
						table.Text = rowB.Offerta.DefConsegna_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209358), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefGaranzia and DefGaranzia_Informazione.
		/// </summary>
		private void GaranziaCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefGaranzia)) {
					
					if ((rowB.Offerta.DefGaranzia_Informazione != null)) {
						table.Text = rowB.Offerta.DefGaranzia_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209369), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefImballo and DefImballo_Informazione.
		/// </summary>
		private void ImballoCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefImballo)) {
					
					if ((rowB.Offerta.DefImballo_Informazione != null)) {
						table.Text = rowB.Offerta.DefImballo_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209380), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefTrasporto and DefTrasporto_Informazione.
		/// </summary>
		private void TrasportoCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefTrasporto)) {
					
					if ((rowB.Offerta.DefTrasporto_Informazione != null)) {
						table.Text = rowB.Offerta.DefTrasporto_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209391), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefAlimentazione and
		/// DefAlimentazione_Informazione.
		/// </summary>
		private void AlimentazioneCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefAlimentazione)) {
					
					if ((rowB.Offerta.DefAlimentazione_Informazione != null)) {
						table.Text = rowB.Offerta.DefAlimentazione_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209402), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefRicambistica and
		/// DefRicambistica_Informazione.
		/// </summary>
		private void RicambisticaCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefRicambistica)) {
					
					if ((rowB.Offerta.DefRicambistica_Informazione != null)) {
						table.Text = rowB.Offerta.DefRicambistica_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209413), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefSupervisione and
		/// DefSupervisione_Informazione.
		/// </summary>
		private void SupervisioneCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefSupervisione)) {
					
					if ((rowB.Offerta.DefSupervisione_Informazione != null)) {
						table.Text = rowB.Offerta.DefSupervisione_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209424), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Same rule as PagamentoCell_BeforePrint for DefOneriBancari and
		/// DefOneriBancari_Informazione.
		/// </summary>
		private void OneriBancariCell_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			
			try {
				XRTableCell table = ((XRTableCell)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(table.Report.GetCurrentRow()));
				
				if (string.IsNullOrEmpty(rowB.Offerta.DefOneriBancari)) {
					
					if ((rowB.Offerta.DefOneriBancari_Informazione != null)) {
						table.Text = rowB.Offerta.DefOneriBancari_Informazione.DescrizioneLocalizzata;
					}
				}
				
				} catch (Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209435), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Cancels the page break unless HasPageBreakAfterCondition is true. It reads only
		/// settings, so the outcome is the same for every data row.
		/// </summary>
		private void PageBreak_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
            
			try {
				
				// This is the same setting that, in SetSettangleFonApplicationFormat, sets the
				// break's Visible flag when any of the heading options is on.
				if ((!this._reportUtils.ReportPreferences.SettingsOfferta.HasPageBreakAfterCondition)) {
					e.Cancel = true;
				}
            } catch (System.Exception ex) {
				
				
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1198374), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Decides which rows of the conditions table print for the current data row. Each
		/// condition row is hidden only when its Def text is null or empty and its _Informazione
		/// object is null, which is exactly when the cell handlers above have nothing to write. For
		/// instance, DefTrasporto "" with DefTrasporto_Informazione set keeps row 7 visible, and
		/// TrasportoCell_BeforePrint fills it. Rows are addressed by index, so inserting or
		/// reordering table rows in the layout changes which condition each test hides.
		/// </summary>
		private void ConditionsTable_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				// Despite its name, rowBand holds the table itself, which is the sender of this
				// event.
				XRTable rowBand = ((XRTable)(sender));
				
				iQuoteReport.Structure.RptOffertaDataSource rowB= ((iQuoteReport.Structure.RptOffertaDataSource)(rowBand.Report.GetCurrentRow()));
				
                //title
                if ((((rowB.Offerta.Descrizione != null) 
							&& (rowB.Offerta.Descrizione != ""))
							&& (this._reportUtils.ReportPreferences.SettingsOfferta.HasTitle)) == false) {
					// Row 0 prints only when Descrizione is non-empty and HasTitle is true; if
					// either check fails, the row is hidden.
					rowBand.Rows[0].Visible = false;
                }
				
				//validità
				if (((rowB.Offerta.Defvalidita == null) || (rowB.Offerta.Defvalidita == ""))) {
					// Both checks must fail before the row hides; the same nested test repeats for
					// every condition row below.
					if ((rowB.Offerta.Defvalidita_Informazione == null)) {
						rowBand.Rows[1].Visible = false;
					}
				}

				//valuta
				if (((rowB.Offerta.Valuta == null) || (rowB.Offerta.Valuta.Sigla == null) || (rowB.Offerta.Valuta.Sigla == ""))) {
					// Row 2 tests only Valuta.Sigla and has no _Informazione fallback, so a Valuta
					// object with a null or empty Sigla still hides the row.
					rowBand.Rows[2].Visible = false;
				}
				
				//oneri bancari
				if (((rowB.Offerta.DefOneriBancari == null) || (rowB.Offerta.DefOneriBancari == ""))) {
					if ((rowB.Offerta.DefOneriBancari_Informazione == null)) {
						rowBand.Rows[3].Visible = false;
					}
				}

				//supervisione
				if (((rowB.Offerta.DefSupervisione == null) || (rowB.Offerta.DefSupervisione == ""))) {
					if ((rowB.Offerta.DefSupervisione_Informazione == null)) {
						rowBand.Rows[4].Visible = false;
					}
				}
				
				//ricambistica
				if (((rowB.Offerta.DefRicambistica == null) || (rowB.Offerta.DefRicambistica == ""))) {
					if ((rowB.Offerta.DefRicambistica_Informazione == null)) {
						rowBand.Rows[5].Visible = false;
					}
				}
				
				//alimentazione elettrica
				if (((rowB.Offerta.DefAlimentazione == null) || (rowB.Offerta.DefAlimentazione == ""))) {
					if ((rowB.Offerta.DefAlimentazione_Informazione == null)) {
						rowBand.Rows[6].Visible = false;
					}
				}
				
				//trasporto
				if (((rowB.Offerta.DefTrasporto == null) || (rowB.Offerta.DefTrasporto == ""))) {
					if ((rowB.Offerta.DefTrasporto_Informazione == null)) {
						rowBand.Rows[7].Visible = false;
					}
				}
				
				//imballo
				if (((rowB.Offerta.DefImballo == null) || (rowB.Offerta.DefImballo == ""))) {
					if ((rowB.Offerta.DefImballo_Informazione == null)) {
						rowBand.Rows[8].Visible = false;
					}
				}
				
				//pagamento
				if (((rowB.Offerta.DefPagamento == null) || (rowB.Offerta.DefPagamento == ""))) {
					if ((rowB.Offerta.DefPagamento_Informazione == null)) {
						rowBand.Rows[9].Visible = false;
					}
				}
				
				//garanzia
				if (((rowB.Offerta.DefGaranzia == null) || (rowB.Offerta.DefGaranzia == ""))) {
					if ((rowB.Offerta.DefGaranzia_Informazione == null)) {
						rowBand.Rows[10].Visible = false;
					}
				}
				
				//consegna
				if (((rowB.Offerta.DefConsegna == null) || (rowB.Offerta.DefConsegna == ""))) {
					if ((rowB.Offerta.DefConsegna_Informazione == null)) {
						rowBand.Rows[11].Visible = false;
					}
				}
				
				//tipo prezzo
				if (((rowB.Offerta.DefTipoPrezzo == null) || (rowB.Offerta.DefTipoPrezzo == ""))) {
					if ((rowB.Offerta.DefTipoPrezzo_Informazione == null)) {
						rowBand.Rows[12].Visible = false;
					}
				}
				
				//installazione
				if (((rowB.Offerta.DefInstallazione == null) || (rowB.Offerta.DefInstallazione == ""))) {
					if ((rowB.Offerta.DefInstallazione_Informazione == null)) {
						rowBand.Rows[13].Visible = false;
					}
				}
				
				//personalizzato 1
				if (((rowB.Offerta.DefPersonalizz1 == null) || (rowB.Offerta.DefPersonalizz1 == ""))) {
					if ((rowB.Offerta.DefPersonalizz1_Informazione == null)) {
						rowBand.Rows[14].Visible = false;
					}
				}
				
				//personalizzato 2
				if (((rowB.Offerta.DefPersonalizz2 == null) || (rowB.Offerta.DefPersonalizz2 == ""))) {
					if ((rowB.Offerta.DefPersonalizz2_Informazione == null)) {
						rowBand.Rows[15].Visible = false;
					}
				}
				
				//personalizzato 3
				if (((rowB.Offerta.DefPersonalizz3 == null) || (rowB.Offerta.DefPersonalizz3 == ""))) {
					if ((rowB.Offerta.DefPersonalizz3_Informazione == null)) {
						rowBand.Rows[16].Visible = false;
					}
				}
				
				//personalizzato 4
				if (((rowB.Offerta.DefPersonalizz4 == null) || (rowB.Offerta.DefPersonalizz4 == ""))) {
					if ((rowB.Offerta.DefPersonalizz4_Informazione == null)) {
						rowBand.Rows[17].Visible = false;
					}
				}
				
				//condizioni di vendita
				if ((this._reportUtils.ReportPreferences.SettingsOfferta.HasCondizioniVendita == false)) {
					// Checked last, after the row flags are set. When HasCondizioniVendita is
					// false the whole table is cancelled, just as
					// CondizioniVenditaLabel_BeforePrint cancels its label, so one setting
					// suppresses both.
					e.Cancel = true;
				}

				} catch (Exception ex) {               
				// An exception partway through leaves the rows already processed hidden and skips
				// the remaining tests, including this cancel.
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1209446), "", ex, 1, true);
            }
        }
		
		/// <summary>
		/// Runs when the report raises BeforePrint. It converts the two hex settings with
		/// ColorTranslator.FromHtml, so "#FF0000" becomes red. An unparsable string throws before
		/// any control is touched, and the catch then skips all formatting. It then passes the
		/// controls of each band's sub-bands, and the band's own controls, to
		/// SetFonApplicationFormatRecursively.
		/// </summary>
		private void Report_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				
				System.Drawing.Color colorBorder = ColorTranslator.FromHtml(this._reportUtils.ReportPreferences.SettingsOfferta.ColoreLineaHex);
				System.Drawing.Color colorBackground = ColorTranslator.FromHtml(this._reportUtils.ReportPreferences.SettingsOfferta.ColoreSfondoTitoliHex);
				
				// The sender is cast to RptOffertaTOS, so this handler is meant only for a report
				// of that type, which is how the constructor attaches it.
				foreach (Band bandB in ((RptOffertaTOS)(sender)).Bands) {
					
					foreach (SubBand subBandB in bandB.SubBands) {
						
						foreach (XRControl control in subBandB.Controls) {
                            SetFonApplicationFormatRecursively(control, colorBorder, colorBackground);
                        }
					}
					
					// Enumerating the band yields its direct controls only; deeper controls are
					// reached through the panel recursion and the table cell walk.
					foreach (XRControl control in bandB) {
                        SetFonApplicationFormatRecursively(control, colorBorder, colorBackground);
                    }
				}
				} catch (Exception eUn) {
				// In practice this catch sees failures from color parsing, the sender cast or
				// enumeration. Per-control failures are caught inside
				// SetFonApplicationFormatRecursively instead.
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1198510), "", eUn, 1, true);
			}
		}

        /// <summary>
        /// Applies the SettingsOfferta font, replaces texts of tagged controls with labels from
        /// _reportUtils.GetEtichetta for _reportUtils.Culture, then applies name-based colors and
        /// visibility. Type checks use GetType() equality, so only exact XRTable and XRPanel
        /// instances take the table and panel branches, and a subclass is treated as a plain
        /// control. Each call has its own catch, so a failure on one control is logged and the
        /// caller's loop moves on to the next.
        /// </summary>
        private void SetFonApplicationFormatRecursively(DevExpress.XtraReports.UI.XRControl ctrl, System.Drawing.Color colorBorder, System.Drawing.Color colorBackground) {
            try {

                // The font is set on every control passed in, tables and panels included, before
                // the type check. Whether it reaches cells depends on SetFont.
                _reportUtils.SetFont(ctrl, _reportUtils.ReportPreferences.SettingsOfferta.Font);
                
                if ((ctrl.GetType() == typeof(DevExpress.XtraReports.UI.XRTable))) {
					
					foreach (XRTableRow t in ((XRTable)(ctrl))) {
						
						foreach (XRTableCell tC in t) {
							
							// A cell with a non-empty Tag gets its text from the label lookup
							// keyed by that Tag; a cell with an empty Tag keeps its designed text.
							if ((!string.IsNullOrEmpty(tC.Tag.ToString()) == true)) {
                                // One specific tag has its label upper-cased. ToUpper without
                                // arguments uses the current culture, and the empty check skips
                                // the call when the lookup returns nothing.
                                if (tC.Tag.ToString() == StringTable.GetParameterName(1198521)) {
                                    tC.Text = _reportUtils.GetEtichetta(tC.Tag.ToString(), _reportUtils.Culture);

                                    if (!string.IsNullOrEmpty(tC.Text)) {
                                        tC.Text = tC.Text.ToUpper();
                                    }
                                } else {
                                    tC.Text = _reportUtils.GetEtichetta(tC.Tag.ToString(), _reportUtils.Culture);
                                }
                            }

                            // Controls placed inside a cell only have their tagged text replaced.
                            // They get no font or colors and are not recursed into.
                            foreach (XRControl control in tC) {
								if ((string.IsNullOrEmpty(control.Tag.ToString()) == false)) {
									control.Text = _reportUtils.GetEtichetta(control.Tag.ToString(), _reportUtils.Culture);
								}
							}
						}
					}

                } else {
					
					// Non-table controls follow the same Tag rule. Panels get their own text set
					// here before their children are visited below.
					if (!string.IsNullOrEmpty(ctrl.Tag.ToString()) == true) {
						ctrl.Text = _reportUtils.GetEtichetta(ctrl.Tag.ToString(), _reportUtils.Culture);
					}
                }

                // Name-based colors and page-break visibility are applied to every control passed
                // in, tables included, after the text pass.
                SetSettangleFonApplicationFormat(ctrl, colorBorder, colorBackground);
				
				// Recursion descends only into panels, so panels nested at any depth are handled.
				// Each child receives the full font, label and color treatment.
				if ((ctrl.GetType() == typeof(DevExpress.XtraReports.UI.XRPanel))) {
					
					foreach (XRControl control in ((XRPanel)(ctrl)).Controls) {
                        SetFonApplicationFormatRecursively(control, colorBorder, colorBackground);
                    }
                }
				} catch (System.Exception ex) {
				
				
				// Only the rest of this control's steps are skipped; sibling controls are still
				// processed by the caller's loop.
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1198552), "", ex, 1, true);
			}
		}
		
		/// <summary>
		/// Chooses formatting by control name rather than type. Six names receive the background
		/// setting on BackColor and the line setting on BorderColor; the first is the label the
		/// constructor also hooks. The page-break name gets its Visible flag, and any other name is
		/// left alone.
		/// </summary>
		private void SetSettangleFonApplicationFormat(XRControl control, System.Drawing.Color colorBorder, System.Drawing.Color colorBackground) {
			try {
				
				string strControlName = control.Name;

				
				if (strControlName == StringTable.GetParameterName(1209092)
					|| strControlName == StringTable.GetParameterName(1198563)
					|| strControlName == StringTable.GetParameterName(1191595)
					|| strControlName == StringTable.GetParameterName(1188326)
					|| strControlName == StringTable.GetParameterName(1198664)
					|| strControlName == StringTable.GetParameterName(1209457)) {
                        control.BackColor = colorBackground;
                        control.BorderColor = colorBorder;
                } else if (strControlName == StringTable.GetParameterName(1205729)) {
                        // When none of HasSubject, HasTestoApertura, HasCliente and HasData is
                        // true, the break is hidden regardless of HasPageBreakAfterCondition;
                        // otherwise that setting alone decides. For example, HasCliente true with
                        // HasPageBreakAfterCondition false gives Visible false.
                        if (!_reportUtils.ReportPreferences.SettingsOfferta.HasSubject && !_reportUtils.ReportPreferences.SettingsOfferta.HasTestoApertura && !_reportUtils.ReportPreferences.SettingsOfferta.HasCliente && !_reportUtils.ReportPreferences.SettingsOfferta.HasData) {
                            control.Visible = false;
                        } else {
                            control.Visible = _reportUtils.ReportPreferences.SettingsOfferta.HasPageBreakAfterCondition;
                        }
                }
            } catch (System.Exception ex) {


                // Logged and swallowed, so SetFonApplicationFormatRecursively continues with the
                // panel check for this control.
                new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1198687), "", ex, 1, true);
            }
        }
		
		#endregion
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose() {
			try {
				// There is nothing to detach when no report was stored. Controls are found again
				// by the same names as in the constructor, so a control renamed or removed since
				// construction is skipped and its handler stays attached.
				if ((this._RptBase != null)) {
					
					// Removing through a new delegate works because delegate equality compares
					// target and method, which matches the delegate added in the constructor.
					this._RptBase.BeforePrint -= new BeforePrintEventHandler(Report_BeforePrint);
					
					XRLabel pageBreakLabel = (XRLabel)_RptBase.FindControl(StringTable.GetParameterName(1209092), false);
					if (pageBreakLabel != null) {
						pageBreakLabel.BeforePrint -= new BeforePrintEventHandler(CondizioniVenditaLabel_BeforePrint);
					}
					
					XRTable table = ((XRTable)(_RptBase.FindControl(StringTable.GetParameterName(1205780), false)));
					if ((table != null)) {
						table.BeforePrint -= new BeforePrintEventHandler(ConditionsTable_BeforePrint);
					}
					
					XRTableCell oneriBancariCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1206554), false)));
					if ((oneriBancariCell != null)) {
						oneriBancariCell.BeforePrint -= new BeforePrintEventHandler(OneriBancariCell_BeforePrint);
					}

					XRTableCell supervisioneCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1206776), false)));
					if ((supervisioneCell != null)) {
						supervisioneCell.BeforePrint -= new BeforePrintEventHandler(SupervisioneCell_BeforePrint);
					}
					
					XRTableCell ricambisticaCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1206966), false)));
					if ((ricambisticaCell != null)) {
						ricambisticaCell.BeforePrint -= new BeforePrintEventHandler(RicambisticaCell_BeforePrint);
					}
					
					XRTableCell alimentazioneCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1207169), false)));
					if ((alimentazioneCell != null)) {
						alimentazioneCell.BeforePrint -= new BeforePrintEventHandler(AlimentazioneCell_BeforePrint);
					}

					XRTableCell trasportoCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1207371), false)));
					if ((trasportoCell != null)) {
						trasportoCell.BeforePrint -= new BeforePrintEventHandler(TrasportoCell_BeforePrint);
					}

					XRTableCell imballoCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1207539), false)));
					if ((imballoCell != null)) {
						imballoCell.BeforePrint -= new BeforePrintEventHandler(ImballoCell_BeforePrint);
					}
					
					XRTableCell pagamentoCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1207719), false)));
					if ((pagamentoCell != null)) {
						pagamentoCell.BeforePrint -= new BeforePrintEventHandler(PagamentoCell_BeforePrint);
					}
					
					XRTableCell garanziaCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1207897), false)));
					if ((garanziaCell != null)) {
						garanziaCell.BeforePrint -= new BeforePrintEventHandler(GaranziaCell_BeforePrint);
					}
					
					XRTableCell consegnaCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1208073), false)));
					if ((consegnaCell != null)) {
						consegnaCell.BeforePrint -= new BeforePrintEventHandler(ConsegnaCell_BeforePrint);
					}
					
					XRTableCell tipoPrezzoCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1208269), false)));
					if ((tipoPrezzoCell != null)) {
						tipoPrezzoCell.BeforePrint -= new BeforePrintEventHandler(TipoPrezzoCell_BeforePrint);
					}
					
					XRTableCell installazioneCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1208497), false)));
					if ((installazioneCell != null)) {
						installazioneCell.BeforePrint -= new BeforePrintEventHandler(InstallazioneCell_BeforePrint);
					}
					
					XRTableCell personalizz1Cell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1208637), false)));
					if ((personalizz1Cell != null)) {
						personalizz1Cell.BeforePrint -= new BeforePrintEventHandler(Personalizz1Cell_BeforePrint);
					}
					
					XRTableCell personalizz2Cell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1208775), false)));
					if ((personalizz2Cell != null)) {
						personalizz2Cell.BeforePrint -= new BeforePrintEventHandler(Personalizz2Cell_BeforePrint);
					}
					
					XRTableCell personalizz3Cell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1208913), false)));
					if ((personalizz3Cell != null)) {
						personalizz3Cell.BeforePrint -= new BeforePrintEventHandler(Personalizz3Cell_BeforePrint);
					}
					
					XRTableCell personalizz4Cell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1209051), false)));
					if ((personalizz4Cell != null)) {
						personalizz4Cell.BeforePrint -= new BeforePrintEventHandler(Personalizz4Cell_BeforePrint);
					}
					
					XRTableCell validitaCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1206213), false)));
					if ((validitaCell != null)) {
						validitaCell.BeforePrint -= new BeforePrintEventHandler(ValiditaCell_BeforePrint);
					}
					
					XRTableCell personalizz1LabelCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1208559), false)));
					if ((personalizz1LabelCell != null)) {
						personalizz1LabelCell.BeforePrint -= new BeforePrintEventHandler(Personalizz1LabelCell_BeforePrint);
					}
					
					XRTableCell personalizz2LabelCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1208697), false)));
					if ((personalizz2LabelCell != null)) {
						personalizz2LabelCell.BeforePrint -= new BeforePrintEventHandler(Personalizz2LabelCell_BeforePrint);
					}
					
					XRTableCell personalizz3LabelCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1208835), false)));
					if ((personalizz3LabelCell != null)) {
						personalizz3LabelCell.BeforePrint -= new BeforePrintEventHandler(Personalizz3LabelCell_BeforePrint);
					}
					
					XRTableCell personalizz4LabelCell = ((XRTableCell)(_RptBase.FindControl(StringTable.GetParameterName(1208973), false)));
					if ((personalizz4LabelCell != null)) {
						personalizz4LabelCell.BeforePrint -= new BeforePrintEventHandler(Personalizz4LabelCell_BeforePrint);
					}
					
					// This last removal mirrors the last subscription; keep both lists matching in
					// names and handlers.
					XRPageBreak pageBreak = ((XRPageBreak)(_RptBase.FindControl(StringTable.GetParameterName(1205729), false)));
					if ((pageBreak != null)) {
						pageBreak.BeforePrint -= new BeforePrintEventHandler(PageBreak_BeforePrint);
					}
				}
				} catch (System.Exception ex) {
				
				
				// As in the constructor, a failed cast stops the remaining removals, and the
				// exception is only logged.
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1198698), "", ex, 1, true);
			}
		}
	}
}
