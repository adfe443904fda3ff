/*
 * Wires print-time behaviour onto the RptOffertaSubRighe1 quote-lines report by finding its bands,
 * tables, rows, cells, labels, lines and subreports by name and attaching BeforePrint handlers to
 * them. The constructor does all the wiring once; after that the reporting engine drives the
 * class, raising each handler as the matching element is about to print for the current data row.
 * Many controls share one handler, such as HideIfZoneOrNote_BeforePrint, so one rule governs every
 * element it is attached to. Two handlers are defined here: one cancels the end-of-article sub
 * band for rows without children or hidden rows, and the other sets the keep-together flag of the
 * technical-features panel. Every lookup and handler runs inside try/catch blocks that log a
 * numeric code and continue, so a failure never stops report generation.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Models;
using iQuoteReport.Structure;
using System;
using System.ComponentModel;

namespace iQuoteReport.Report
{
    internal partial class RptOffertaSubRighe1Eventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Set only as the last step of the constructor's try block, so it stays null if any lookup
        /// or subscription throws first.
        /// </summary>
        private RptOffertaSubRighe1 rpt;
        /// <summary>
        /// Set after the try/catch, so it always holds the constructor argument, even when wiring
        /// the handlers failed.
        /// </summary>
        private bool _isSubReportAccessories = false;

        /// <summary>
        /// Returns null when the constructor hit an exception before assigning rpt, so callers
        /// should not assume a wired report.
        /// </summary>
        public RptOffertaSubRighe1 Rpt => rpt;

        /// <summary>
        /// The report utilities go to the base class, where the handlers read them as _reportUtils,
        /// for example _reportUtils.prt.SettingsOfferta. isSubReportAccessories defaults to false
        /// for the main line listing.
        /// </summary>
        public RptOffertaSubRighe1Eventi(RptOffertaSubRighe1 rpt, Structure.Utils reportUtils, bool isSubReportAccessories = false) : base(reportUtils)
        {
            try
            {
                // The report-level handler is attached first. It runs before any band or control
                // handler registered below.
                rpt.BeforePrint += Rpt_BeforePrint;
                // Every lookup below follows the same pattern: FindControl by exact name with
                // ignoreCase false, a direct cast, and a null check. A control missing from the
                // layout is skipped silently. A control of a different type throws
                // InvalidCastException, which jumps to the catch and leaves every later
                // subscription unattached.
                XRSubreport subreport1 = (XRSubreport)rpt.FindControl("xrSubreport1", false);
                if (subreport1 != null) subreport1.BeforePrint += XrSubreport1_BeforePrint;
                SubBand subBandMain = (SubBand)rpt.FindControl("SubBandMain", false);
                if (subBandMain != null) subBandMain.BeforePrint += SubBandMain_BeforePrint;
                DetailBand detail = (DetailBand)rpt.FindControl("Detail", false);
                if (detail != null) detail.BeforePrint += Detail_BeforePrint;
                XRLabel labelDescrizioneTipo = (XRLabel)rpt.FindControl("LabelDescrizioneTipo", false);
                if (labelDescrizioneTipo != null) labelDescrizioneTipo.BeforePrint += LabelDescrizioneTipo_BeforePrint;

                XRPictureBox pictureBoxImmProdotto = (XRPictureBox)rpt.FindControl("PictureBoxImmProdotto", false);
                // HideIfZoneOrNote_BeforePrint is shared by this picture box, the information
                // table and many label and value cells below, so all of them follow one visibility
                // rule.
                if (pictureBoxImmProdotto != null) pictureBoxImmProdotto.BeforePrint += HideIfZoneOrNote_BeforePrint;

                XRLabel labelPosizione = (XRLabel)rpt.FindControl("LabelPosizione", false);
                if (labelPosizione != null) labelPosizione.BeforePrint += LabelPosizione_BeforePrint;
                XRLabel labelModello = (XRLabel)rpt.FindControl("LabelModello", false);
                if (labelModello != null) labelModello.BeforePrint += LabelModello_BeforePrint;
                XRLabel labelDescrizioneBreve = (XRLabel)rpt.FindControl("LabelDescrizioneBreve", false);
                if (labelDescrizioneBreve != null) labelDescrizioneBreve.BeforePrint += LabelDescrizioneBreve_BeforePrint;
                XRLabel labelImportoUnitario = (XRLabel)rpt.FindControl("LabelImportoUnitario", false);
                // ImportoUnitario_BeforePrint is also attached to CellImportoUnitario further
                // down, so the two price layouts show unit amounts by the same rule.
                if (labelImportoUnitario != null) labelImportoUnitario.BeforePrint += ImportoUnitario_BeforePrint;
                XRLabel labelImportoTotale = (XRLabel)rpt.FindControl("LabelImportoTotale", false);
                // ImportoTotale_BeforePrint is likewise reused for CellImportoTotale in the
                // table-based layout.
                if (labelImportoTotale != null) labelImportoTotale.BeforePrint += ImportoTotale_BeforePrint;

                XRSubreport subreportPdfDocument = (XRSubreport)rpt.FindControl("SubreportPdfDocument", false);
                if (subreportPdfDocument != null) subreportPdfDocument.BeforePrint += SubreportPdfDocument_BeforePrint;
                SubBand subBandFilePDF = (SubBand)rpt.FindControl("SubBandFilePDF", false);
                if (subBandFilePDF != null) subBandFilePDF.BeforePrint += SubBandFilePDF_BeforePrint;
                XRSubreport subreportAccessoriInclusi = (XRSubreport)rpt.FindControl("xrSubreportAccessoriInclusi", false);
                if (subreportAccessoriInclusi != null) subreportAccessoriInclusi.BeforePrint += SubreportAccessoriInclusi_BeforePrint;

                XRTable tableInformazioniProdotto = (XRTable)rpt.FindControl("TableInformazioniProdotto", false);
                if (tableInformazioniProdotto != null) tableInformazioniProdotto.BeforePrint += HideIfZoneOrNote_BeforePrint;
                XRTableCell cellaDescrizioneCompleta = (XRTableCell)rpt.FindControl("CellaDescrizioneCompleta", false);
                if (cellaDescrizioneCompleta != null) cellaDescrizioneCompleta.BeforePrint += CellaDescrizioneCompleta_BeforePrint;

                XRTableRow riga2Informazioni = (XRTableRow)rpt.FindControl("Riga2Informazioni", false);
                if (riga2Informazioni != null) riga2Informazioni.BeforePrint += Riga2Informazioni_BeforePrint;
                XRTableCell cellaSupplierEtichetta = (XRTableCell)rpt.FindControl("CellaSupplierEtichetta", false);
                if (cellaSupplierEtichetta != null) cellaSupplierEtichetta.BeforePrint += HideIfZoneOrNote_BeforePrint;
                XRTableCell cellaSupplier = (XRTableCell)rpt.FindControl("CellaSupplier", false);
                if (cellaSupplier != null) cellaSupplier.BeforePrint += HideIfZoneOrNote_BeforePrint;

                XRTableRow riga2BisInformazioni = (XRTableRow)rpt.FindControl("Riga2BisInformazioni", false);
                if (riga2BisInformazioni != null) riga2BisInformazioni.BeforePrint += Riga2BisInformazioni_BeforePrint;
                XRTableCell cellaBrandEtichetta = (XRTableCell)rpt.FindControl("CellaBrandEtichetta", false);
                if (cellaBrandEtichetta != null) cellaBrandEtichetta.BeforePrint += HideIfZoneOrNote_BeforePrint;
                XRTableCell cellaBrand = (XRTableCell)rpt.FindControl("CellaBrand", false);
                if (cellaBrand != null) cellaBrand.BeforePrint += CellaBrand_BeforePrint;
                XRTableCell cellaCodiceEtichetta = (XRTableCell)rpt.FindControl("CellaCodiceEtichetta", false);
                if (cellaCodiceEtichetta != null) cellaCodiceEtichetta.BeforePrint += HideIfZoneOrNote_BeforePrint;
                XRTableCell cellaCodice = (XRTableCell)rpt.FindControl("CellaCodice", false);
                if (cellaCodice != null) cellaCodice.BeforePrint += HideIfZoneOrNote_BeforePrint;

                XRTableCell cellaPncAliasEtichetta = (XRTableCell)rpt.FindControl("CellaPncAliasEtichetta", false);
                if (cellaPncAliasEtichetta != null) cellaPncAliasEtichetta.BeforePrint += HideIfZoneOrNote_BeforePrint;
                XRTableCell cellaPncAlias = (XRTableCell)rpt.FindControl("CellaPncAlias", false);
                if (cellaPncAlias != null) cellaPncAlias.BeforePrint += HideIfZoneOrNote_BeforePrint;
                
                XRTableRow riga4Informazioni = (XRTableRow)rpt.FindControl("Riga4Informazioni", false);
                // CancelIfEsistente is attached to both Riga4Informazioni and Riga5Informazioni,
                // the rows holding the price-list and discount cells, so one condition suppresses
                // both rows together.
                if (riga4Informazioni != null) riga4Informazioni.BeforePrint += CancelIfEsistente;
                XRTableCell cellaPriceListEtichetta = (XRTableCell)rpt.FindControl("CellaPriceListEtichetta", false);
                if (cellaPriceListEtichetta != null) cellaPriceListEtichetta.BeforePrint += HideIfZoneOrNote_BeforePrint;
                XRTableCell cellaPriceList = (XRTableCell)rpt.FindControl("CellaPriceList", false);
                if (cellaPriceList != null) cellaPriceList.BeforePrint += HideIfZoneOrNote_BeforePrint;

                XRTableRow riga5Informazioni = (XRTableRow)rpt.FindControl("Riga5Informazioni", false);
                if (riga5Informazioni != null) riga5Informazioni.BeforePrint += CancelIfEsistente;
                XRTableCell cellaDiscountEtichetta = (XRTableCell)rpt.FindControl("CellaDiscountEtichetta", false);
                if (cellaDiscountEtichetta != null) cellaDiscountEtichetta.BeforePrint += HideIfZoneOrNote_BeforePrint;
                XRTableCell cellaDiscount = (XRTableCell)rpt.FindControl("CellaDiscount", false);
                if (cellaDiscount != null) cellaDiscount.BeforePrint += HideIfZoneOrNote_BeforePrint;

                SubBand subBandDatiTecnici = (SubBand)rpt.FindControl("SubBandDatiTecnici", false);
                if (subBandDatiTecnici != null) subBandDatiTecnici.BeforePrint += SubBandDatiTecnici_BeforePrint;
                XRTable tableDatiTecnici = (XRTable)rpt.FindControl("TableDatiTecnici", false);
                if (tableDatiTecnici != null) tableDatiTecnici.BeforePrint += TableDatiTecnici_BeforePrint;
                
                XRPanel panelTecnicalFeatures = (XRPanel)rpt.FindControl("PanelTecnicalFeatures", false);
                if (panelTecnicalFeatures != null) panelTecnicalFeatures.BeforePrint += PanelTecnicalFeatures_BeforePrint;
                
                SubBand subBandEndArticolo = (SubBand)rpt.FindControl("SubBandEndArticolo", false);
                if (subBandEndArticolo != null) subBandEndArticolo.BeforePrint += SubBandEndArticolo_BeforePrint;
                XRLabel labelFineArticoloSpazio = (XRLabel)rpt.FindControl("LabelFineArticoloSpazio", false);
                if (labelFineArticoloSpazio != null) labelFineArticoloSpazio.BeforePrint += LabelFineArticoloSpazio_BeforePrint;

                //Totali
                SubBand subBandTotalePosizione = (SubBand)rpt.FindControl("SubBandTotalePosizione", false);
                // The totals section is wired as a group: the sub band, the area discount text and
                // value, the position total label and text, its panel and the page break.
                if (subBandTotalePosizione != null) subBandTotalePosizione.BeforePrint += SubBandTotalePosizione_BeforePrint;
                XRLabel labelTestoScontoArea = (XRLabel)rpt.FindControl("xrLabelTestoScontoArea", false);
                if (labelTestoScontoArea != null) labelTestoScontoArea.BeforePrint += LabelTestoScontoArea_BeforePrint;
                XRLabel labelScontoZona = (XRLabel)rpt.FindControl("xrLabelScontoZona", false);
                if (labelScontoZona != null) labelScontoZona.BeforePrint += LabelScontoZona_BeforePrint;
                XRLabel labelTotalePosizione = (XRLabel)rpt.FindControl("LabelTotalePosizione", false);
                if (labelTotalePosizione != null) labelTotalePosizione.BeforePrint += LabelTotalePosizione_BeforePrint;
                XRLabel testoTotalePosizione = (XRLabel)rpt.FindControl("TestoTotalePosizione", false);
                if (testoTotalePosizione != null) testoTotalePosizione.BeforePrint += TestoTotalePosizione_BeforePrint;
                XRPanel panelTotalePosizione = (XRPanel)rpt.FindControl("PanelTotalePosizione", false);
                if (panelTotalePosizione != null) panelTotalePosizione.BeforePrint += PanelTotalePosizione_BeforePrint;
                XRPageBreak pageBreakTotaleZona = (XRPageBreak)rpt.FindControl("PageBreakTotaleZona", false);
                // The control is looked up as PageBreakTotaleZona, while its handler is named
                // PageBreakTotaleZone_BeforePrint.
                if (pageBreakTotaleZona != null) pageBreakTotaleZona.BeforePrint += PageBreakTotaleZone_BeforePrint;

                XRLine line7 = (XRLine)rpt.FindControl("xrLine7", false);
                // xrLine7 and xrLine8 use different handlers. Only xrLine8 also takes the zone
                // condition into account.
                if (line7 != null) line7.BeforePrint += HideIfNoChildren_BeforePrint;
                XRLine line8 = (XRLine)rpt.FindControl("xrLine8", false);
                if (line8 != null) line8.BeforePrint += HideIfNoChildrenOrZona_BeforePrint;
                XRLine line11 = (XRLine)rpt.FindControl("xrLine11", false);
                if (line11 != null) line11.BeforePrint += XrLine11_BeforePrint;

                //Tabella per DatiTecnici
                XRTableCell cellaDescrizioneTipo = (XRTableCell)rpt.FindControl("CellaDescrizioneTipo", false);
                if (cellaDescrizioneTipo != null) cellaDescrizioneTipo.BeforePrint += CellaDescrizioneTipo_BeforePrint;

                XRTableCell cellaModelloEtichetta = (XRTableCell)rpt.FindControl("CellaModelloEtichetta", false);
                if (cellaModelloEtichetta != null) cellaModelloEtichetta.BeforePrint += HideIfZoneOrNote_BeforePrint;
                XRTableCell cellaModello = (XRTableCell)rpt.FindControl("CellaModello", false);
                if (cellaModello != null) cellaModello.BeforePrint += HideIfZoneOrNote_BeforePrint;
                
                XRLabel cellImportoUnitarioEtichetta = (XRLabel)rpt.FindControl("CellImportoUnitarioEtichetta", false);
                // One handler serves both the unit and the total amount captions, so the two
                // captions always appear or hide together.
                if (cellImportoUnitarioEtichetta != null) cellImportoUnitarioEtichetta.BeforePrint += CellImportoUnitarioTotaleEtichetta_BeforePrint;
                XRLabel cellImportoTotaleEtichetta = (XRLabel)rpt.FindControl("CellImportoTotaleEtichetta", false);
                if (cellImportoTotaleEtichetta != null) cellImportoTotaleEtichetta.BeforePrint += CellImportoUnitarioTotaleEtichetta_BeforePrint;
                XRLabel cellImportoUnitario = (XRLabel)rpt.FindControl("CellImportoUnitario", false);
                if (cellImportoUnitario != null) cellImportoUnitario.BeforePrint += ImportoUnitario_BeforePrint;
                XRLabel cellImportoTotale = (XRLabel)rpt.FindControl("CellImportoTotale", false);
                if (cellImportoTotale != null) cellImportoTotale.BeforePrint += ImportoTotale_BeforePrint;

                XRTable tableMaster2 = (XRTable)rpt.FindControl("TableMaster2", false);
                if (tableMaster2 != null) tableMaster2.BeforePrint += TableMaster2_BeforePrint;
                XRTable tableLeftSide = (XRTable)rpt.FindControl("TableLeftSide", false);
                if (tableLeftSide != null) tableLeftSide.BeforePrint += TableLeftSide_BeforePrint;
                XRLabel testoTotalePosizione2 = (XRLabel)rpt.FindControl("TestoTotalePosizione2", false);
                if (testoTotalePosizione2 != null) testoTotalePosizione2.BeforePrint += TestoTotalePosizione2_BeforePrint;

                //Layout principale alternativo
                XRTableRow rowDesc = (XRTableRow)rpt.FindControl("RowDesc", false);
                if (rowDesc != null) rowDesc.BeforePrint += RowDesc_BeforePrint;
                XRTableRow rowBrand = (XRTableRow)rpt.FindControl("RowBrand", false);
                if (rowBrand != null) rowBrand.BeforePrint += RowBrand_BeforePrint;
                XRTableRow rowTech1 = (XRTableRow)rpt.FindControl("RowTech1", false);
                // RowTech_BeforePrint is shared by RowTech1, RowTech2 and RowTech3, so the three
                // technical rows of the alternative layout follow one rule.
                if (rowTech1 != null) rowTech1.BeforePrint += RowTech_BeforePrint;
                XRTableRow rowTech2 = (XRTableRow)rpt.FindControl("RowTech2", false);
                if (rowTech2 != null) rowTech2.BeforePrint += RowTech_BeforePrint;
                XRTableRow rowTech3 = (XRTableRow)rpt.FindControl("RowTech3", false);
                if (rowTech3 != null) rowTech3.BeforePrint += RowTech_BeforePrint;
                XRTableRow rowPrice1 = (XRTableRow)rpt.FindControl("RowPrice1", false);
                if (rowPrice1 != null) rowPrice1.BeforePrint += RowPrice1_BeforePrint;
                XRTableRow rowPrice2 = (XRTableRow)rpt.FindControl("RowPrice2", false);
                if (rowPrice2 != null) rowPrice2.BeforePrint += RowPrice2_BeforePrint;

                //Layout dei Tipi
                XRTableRow rowDescTipo = (XRTableRow)rpt.FindControl("RowDescTipo", false);
                if (rowDescTipo != null) rowDescTipo.BeforePrint += RowDescTipo_BeforePrint;

                //Line
                XRLine lineEndItem = (XRLine)rpt.FindControl("xrLineEndItem", false);
                if (lineEndItem != null) lineEndItem.BeforePrint += XrLineEndItem_BeforePrint;
                XRLine lineTotals = (XRLine)rpt.FindControl("xrLineTotals", false);
                if (lineTotals != null) lineTotals.BeforePrint += XrLineTotals_BeforePrint;

                // The report is stored only after every subscription succeeded. A failure above
                // leaves Rpt null, while the handlers attached before the failure stay attached.
                this.rpt = rpt;
            }
            catch (Exception ex)
            {
                // Code 04627 identifies a constructor failure in the log. The exception is
                // swallowed, so the report is still built with whatever handlers were attached.
                new WriteLog().WriteToLog("04627", "", ex);
            }

            _isSubReportAccessories = isSubReportAccessories;
        }

        /// <summary>
        /// Cancels the end-of-article sub band for rows that have no children, are a zone or
        /// configuration row, or are hidden by the quote settings. Example: a row with
        /// Childrens.Count 0 is cancelled at once, while a non-zone row with 2 children prints only
        /// if IsReportHidden returns false.
        /// </summary>
        private void SubBandEndArticolo_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                SubBand currentSubBand = (SubBand)sender;
                // The current row comes from the report that owns the band and must be an
                // OffertaRiga. Any other type throws, and the catch below leaves the band
                // printing.
                OffertaRiga currentRow = (OffertaRiga)currentSubBand.Report.GetCurrentRow();

                // The five SettingsOfferta flags are read on every call, so a change to the
                // settings affects the next printed row. They are passed to IsReportHidden in this
                // order, followed by false.
                bool hasExistentArticoli = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasOptionalArticoli = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasAlternativeArticoli = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAggiuntivi = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = _reportUtils.prt.SettingsOfferta.HasNote;

                // The null test comes first and || short-circuits, so Count is never read on a
                // null Childrens list, and IsReportHidden is evaluated only when the first group
                // is false.
                if ((currentRow.Childrens == null || currentRow.Childrens.Count == 0 || currentRow.IsZonaOrConfigurazione) ||
                    currentRow.IsReportHidden(hasExistentArticoli, hasOptionalArticoli, hasAlternativeArticoli, hasCostiAggiuntivi, hasNote, false))
                {
                    // Cancelling skips this sub band for the current row only. Later rows are
                    // judged again when the event fires for them.
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                // Code 04648 marks a failure in this handler. e.Cancel is left as it was, so the
                // band prints.
                new WriteLog().WriteToLog("04648", "", ex);
            }
        }

        /// <summary>
        /// Sets the keep-together behaviour of the technical-features panel from the quote settings
        /// each time it prints.
        /// </summary>
        private void PanelTecnicalFeatures_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRPanel currentPanel = (XRPanel)sender;

                // Both branches assign KeepTogether, so the panel always ends up as the inverse of
                // HasNotKeepTogetherOnTecnicalFeatures. For example, a flag of true gives
                // KeepTogether false, and the panel's content may then split across pages.
                if (_reportUtils.prt.SettingsOfferta.HasNotKeepTogetherOnTecnicalFeatures)
                    currentPanel.KeepTogether = false;
                else
                    currentPanel.KeepTogether = true;
            }
            catch (Exception ex)
            {
                // Code 04628 marks a failure here. The panel then keeps whatever KeepTogether
                // value it already had.
                new WriteLog().WriteToLog("04628", "", ex);
            }
        }
    }
}
