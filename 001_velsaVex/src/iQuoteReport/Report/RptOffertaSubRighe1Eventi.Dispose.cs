/*
 * Detaches this object's BeforePrint handlers from the report held in rpt, then disposes that
 * report. For each control name, Dispose looks the control up in the report's control tree and, if
 * it is found, removes the handler that belongs to it; names that are not present are skipped.
 * Several handlers are shared by many controls, such as HideIfZoneOrNote_BeforePrint,
 * RowTech_BeforePrint and CancelIfEsistente, so each removal affects only the event of the control
 * it was found on. After a successful run, rpt is null and later calls do nothing. Any exception
 * is written to the log instead of being thrown to the caller.
 */
using System;
using System.Web;
using Newtonsoft.Json;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Utils;
using iQuoteReport.Structure;

namespace iQuoteReport.Report {
    internal partial class RptOffertaSubRighe1Eventi : RptBaseEventi, IDisposable {
        #region Dispose
        /// <summary>
        /// All teardown steps sit in one try block. An exception from any lookup, cast or removal
        /// skips every step after it, including rpt.Dispose and the reset of rpt to null. A later
        /// call then runs the whole sequence again from the start.
        /// </summary>
        public void Dispose() {
            try {
                // This null check makes repeated calls harmless, because a run that finishes sets
                // rpt to null at the end.
                if (rpt != null) {
                    // The method group here converts to the same delegate as new
                    // BeforePrintEventHandler(Rpt_BeforePrint). Removing a handler that was never
                    // subscribed leaves the event unchanged, so this line works whether or not the
                    // report-level handler was attached.
                    rpt.BeforePrint -= Rpt_BeforePrint;

                    // Passing false as the second argument makes the name match case-sensitive. A
                    // missing control comes back as null and is caught by the check on the next
                    // line. If the name belongs to a control of another type, the explicit cast
                    // throws InvalidCastException, which goes to the catch block and stops every
                    // removal that follows.
                    XRSubreport subreport1 = (XRSubreport)rpt.FindControl("xrSubreport1", false);
                    // A freshly built delegate still removes the earlier subscription, because
                    // delegates compare equal when they have the same target object and method.
                    // This lets every line below build a new instance instead of keeping the one
                    // that was added.
                    if (subreport1 != null) subreport1.BeforePrint -= new BeforePrintEventHandler(this.XrSubreport1_BeforePrint);

                    // Bands are found through the same lookup as ordinary controls. Each band has
                    // its own handler, so there is no sharing to track here.
                    SubBand subBandMain = (SubBand)rpt.FindControl("SubBandMain", false);
                    if (subBandMain != null) subBandMain.BeforePrint -= new BeforePrintEventHandler(this.SubBandMain_BeforePrint);

                    // The Detail band's handler is detached separately from the controls inside
                    // the band. Removing a handler from a container does not remove handlers from
                    // its child controls.
                    DetailBand detail = (DetailBand)rpt.FindControl("Detail", false);
                    if (detail != null) detail.BeforePrint -= new BeforePrintEventHandler(this.Detail_BeforePrint);

                    // From here on the labels and picture box of the product row are detached one
                    // at a time, each with the handler named in its own line.
                    XRLabel labelDescrizioneTipo = (XRLabel)rpt.FindControl("LabelDescrizioneTipo", false);
                    if (labelDescrizioneTipo != null) labelDescrizioneTipo.BeforePrint -= new BeforePrintEventHandler(this.LabelDescrizioneTipo_BeforePrint);
                    XRPictureBox pictureBoxImmProdotto = (XRPictureBox)rpt.FindControl("PictureBoxImmProdotto", false);
                    // HideIfZoneOrNote_BeforePrint is attached to many controls in this report.
                    // Removing it from the picture box leaves the other subscriptions in place
                    // until their own lines run further down.
                    if (pictureBoxImmProdotto != null) pictureBoxImmProdotto.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);
                    XRLabel labelPosizione = (XRLabel)rpt.FindControl("LabelPosizione", false);
                    if (labelPosizione != null) labelPosizione.BeforePrint -= new BeforePrintEventHandler(this.LabelPosizione_BeforePrint);
                    XRLabel labelModello = (XRLabel)rpt.FindControl("LabelModello", false);
                    if (labelModello != null) labelModello.BeforePrint -= new BeforePrintEventHandler(this.LabelModello_BeforePrint);
                    XRLabel labelDescrizioneBreve = (XRLabel)rpt.FindControl("LabelDescrizioneBreve", false);
                    if (labelDescrizioneBreve != null) labelDescrizioneBreve.BeforePrint -= new BeforePrintEventHandler(this.LabelDescrizioneBreve_BeforePrint);
                    XRLabel labelImportoUnitario = (XRLabel)rpt.FindControl("LabelImportoUnitario", false);
                    // ImportoUnitario_BeforePrint is also removed later from CellImportoUnitario.
                    // Both removals are needed, because each control holds its own subscription.
                    if (labelImportoUnitario != null) labelImportoUnitario.BeforePrint -= new BeforePrintEventHandler(this.ImportoUnitario_BeforePrint);
                    XRLabel labelImportoTotale = (XRLabel)rpt.FindControl("LabelImportoTotale", false);
                    // ImportoTotale_BeforePrint is likewise shared with CellImportoTotale further
                    // down.
                    if (labelImportoTotale != null) labelImportoTotale.BeforePrint -= new BeforePrintEventHandler(this.ImportoTotale_BeforePrint);

                    // The PDF subreport and the sub-band that holds it have separate handlers. If
                    // one of them is absent, only its own line is skipped.
                    XRSubreport subreportPdfDocument = (XRSubreport)rpt.FindControl("SubreportPdfDocument", false);
                    if (subreportPdfDocument != null) subreportPdfDocument.BeforePrint -= new BeforePrintEventHandler(this.SubreportPdfDocument_BeforePrint);
                    SubBand subBandFilePDF = (SubBand)rpt.FindControl("SubBandFilePDF", false);
                    if (subBandFilePDF != null) subBandFilePDF.BeforePrint -= new BeforePrintEventHandler(this.SubBandFilePDF_BeforePrint);

                    // nuovo incluso
                    XRSubreport subreportAccessoriInclusi = (XRSubreport)rpt.FindControl("xrSubreportAccessoriInclusi", false);
                    // The lookup uses the control name with its xr prefix, which differs from the
                    // local variable name. Renaming the control in the layout would make this
                    // lookup return null, and the handler would stay attached.
                    if (subreportAccessoriInclusi != null) subreportAccessoriInclusi.BeforePrint -= new BeforePrintEventHandler(this.SubreportAccessoriInclusi_BeforePrint);

                    // The table and its cells are looked up on their own. A cell found here is not
                    // reached through the table, because FindControl searches the whole tree by
                    // name.
                    XRTable tableInformazioniProdotto = (XRTable)rpt.FindControl("TableInformazioniProdotto", false);
                    if (tableInformazioniProdotto != null) tableInformazioniProdotto.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);
                    XRTableCell cellaDescrizioneCompleta = (XRTableCell)rpt.FindControl("CellaDescrizioneCompleta", false);
                    if (cellaDescrizioneCompleta != null) cellaDescrizioneCompleta.BeforePrint -= new BeforePrintEventHandler(this.CellaDescrizioneCompleta_BeforePrint);

                    // Each information row is followed by its label and value cells. The row has a
                    // handler of its own, while most of the cells share
                    // HideIfZoneOrNote_BeforePrint.
                    XRTableRow riga2Informazioni = (XRTableRow)rpt.FindControl("Riga2Informazioni", false);
                    if (riga2Informazioni != null) riga2Informazioni.BeforePrint -= new BeforePrintEventHandler(this.Riga2Informazioni_BeforePrint);
                    XRTableCell cellaSupplierEtichetta = (XRTableCell)rpt.FindControl("CellaSupplierEtichetta", false);
                    if (cellaSupplierEtichetta != null) cellaSupplierEtichetta.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);
                    XRTableCell cellaSupplier = (XRTableCell)rpt.FindControl("CellaSupplier", false);
                    if (cellaSupplier != null) cellaSupplier.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);

                    XRTableRow riga2BisInformazioni = (XRTableRow)rpt.FindControl("Riga2BisInformazioni", false);
                    if (riga2BisInformazioni != null) riga2BisInformazioni.BeforePrint -= new BeforePrintEventHandler(this.Riga2BisInformazioni_BeforePrint);
                    XRTableCell cellaBrandEtichetta = (XRTableCell)rpt.FindControl("CellaBrandEtichetta", false);
                    if (cellaBrandEtichetta != null) cellaBrandEtichetta.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);
                    XRTableCell cellaBrand = (XRTableCell)rpt.FindControl("CellaBrand", false);
                    // CellaBrand has a dedicated handler, unlike the brand label cell before it.
                    if (cellaBrand != null) cellaBrand.BeforePrint -= new BeforePrintEventHandler(this.CellaBrand_BeforePrint);




                    // The code, alias, price-list and discount cells below all use the shared hide
                    // handler. Each one needs its own removal line.
                    XRTableCell cellaCodiceEtichetta = (XRTableCell)rpt.FindControl("CellaCodiceEtichetta", false);
                    if (cellaCodiceEtichetta != null) cellaCodiceEtichetta.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);
                    XRTableCell cellaCodice = (XRTableCell)rpt.FindControl("CellaCodice", false);
                    if (cellaCodice != null) cellaCodice.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);
                    XRTableCell cellaPncAliasEtichetta = (XRTableCell)rpt.FindControl("CellaPncAliasEtichetta", false);
                    if (cellaPncAliasEtichetta != null) cellaPncAliasEtichetta.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);
                    XRTableCell cellaPncAlias = (XRTableCell)rpt.FindControl("CellaPncAlias", false);
                    if (cellaPncAlias != null) cellaPncAlias.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);

                    XRTableRow riga4Informazioni = (XRTableRow)rpt.FindControl("Riga4Informazioni", false);
                    // CancelIfEsistente is attached to both Riga4Informazioni and
                    // Riga5Informazioni, so it is removed once per row.
                    if (riga4Informazioni != null) riga4Informazioni.BeforePrint -= new BeforePrintEventHandler(this.CancelIfEsistente);
                    XRTableCell cellaPriceListEtichetta = (XRTableCell)rpt.FindControl("CellaPriceListEtichetta", false);
                    if (cellaPriceListEtichetta != null) cellaPriceListEtichetta.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);
                    XRTableCell cellaPriceList = (XRTableCell)rpt.FindControl("CellaPriceList", false);
                    if (cellaPriceList != null) cellaPriceList.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);

                    XRTableRow riga5Informazioni = (XRTableRow)rpt.FindControl("Riga5Informazioni", false);
                    if (riga5Informazioni != null) riga5Informazioni.BeforePrint -= new BeforePrintEventHandler(this.CancelIfEsistente);
                    XRTableCell cellaDiscountEtichetta = (XRTableCell)rpt.FindControl("CellaDiscountEtichetta", false);
                    if (cellaDiscountEtichetta != null) cellaDiscountEtichetta.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);
                    XRTableCell cellaDiscount = (XRTableCell)rpt.FindControl("CellaDiscount", false);
                    if (cellaDiscount != null) cellaDiscount.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);

                    // The technical-data band, its table and its panel each carry a separate
                    // handler, and they are detached in that order.
                    SubBand subBandDatiTecnici = (SubBand)rpt.FindControl("SubBandDatiTecnici", false);
                    if (subBandDatiTecnici != null) subBandDatiTecnici.BeforePrint -= new BeforePrintEventHandler(this.SubBandDatiTecnici_BeforePrint);
                    XRTable tableDatiTecnici = (XRTable)rpt.FindControl("TableDatiTecnici", false);
                    if (tableDatiTecnici != null) tableDatiTecnici.BeforePrint -= new BeforePrintEventHandler(this.TableDatiTecnici_BeforePrint);
                    XRPanel panelTecnicalFeatures = (XRPanel)rpt.FindControl("PanelTecnicalFeatures", false);
                    if (panelTecnicalFeatures != null) panelTecnicalFeatures.BeforePrint -= new BeforePrintEventHandler(this.PanelTecnicalFeatures_BeforePrint);

                    // The end-of-article band and the spacer label inside it are handled like the
                    // band and label pairs above.
                    SubBand subBandEndArticolo = (SubBand)rpt.FindControl("SubBandEndArticolo", false);
                    if (subBandEndArticolo != null) subBandEndArticolo.BeforePrint -= new BeforePrintEventHandler(this.SubBandEndArticolo_BeforePrint);
                    XRLabel labelFineArticoloSpazio = (XRLabel)rpt.FindControl("LabelFineArticoloSpazio", false);
                    if (labelFineArticoloSpazio != null) labelFineArticoloSpazio.BeforePrint -= new BeforePrintEventHandler(this.LabelFineArticoloSpazio_BeforePrint);


                    // This group detaches the position-total band together with its discount
                    // labels, total labels, panel, page break and lines.
                    SubBand subBandTotalePosizione = (SubBand)rpt.FindControl("SubBandTotalePosizione", false);
                    if (subBandTotalePosizione != null) subBandTotalePosizione.BeforePrint -= new BeforePrintEventHandler(this.SubBandTotalePosizione_BeforePrint);
                    XRLabel labelTestoScontoArea = (XRLabel)rpt.FindControl("xrLabelTestoScontoArea", false);
                    if (labelTestoScontoArea != null) labelTestoScontoArea.BeforePrint -= new BeforePrintEventHandler(this.LabelTestoScontoArea_BeforePrint);
                    XRLabel labelScontoZona = (XRLabel)rpt.FindControl("xrLabelScontoZona", false);
                    if (labelScontoZona != null) labelScontoZona.BeforePrint -= new BeforePrintEventHandler(this.LabelScontoZona_BeforePrint);
                    XRLabel labelTotalePosizione = (XRLabel)rpt.FindControl("LabelTotalePosizione", false);
                    if (labelTotalePosizione != null) labelTotalePosizione.BeforePrint -= new BeforePrintEventHandler(this.LabelTotalePosizione_BeforePrint);
                    XRLabel testoTotalePosizione = (XRLabel)rpt.FindControl("TestoTotalePosizione", false);
                    if (testoTotalePosizione != null) testoTotalePosizione.BeforePrint -= new BeforePrintEventHandler(this.TestoTotalePosizione_BeforePrint);
                    XRPanel panelTotalePosizione = (XRPanel)rpt.FindControl("PanelTotalePosizione", false);
                    if (panelTotalePosizione != null) panelTotalePosizione.BeforePrint -= new BeforePrintEventHandler(this.PanelTotalePosizione_BeforePrint);
                    // The lookup name and the handler name are taken exactly as the layout and the
                    // class define them. The removal depends on the handler matching the one that
                    // was attached.
                    XRPageBreak pageBreakTotaleZona = (XRPageBreak)rpt.FindControl("PageBreakTotaleZona", false);
                    if (pageBreakTotaleZona != null) pageBreakTotaleZona.BeforePrint -= new BeforePrintEventHandler(this.PageBreakTotaleZone_BeforePrint);
                    XRLine line7 = (XRLine)rpt.FindControl("xrLine7", false);
                    // xrLine7 and xrLine8 use two different handlers, HideIfNoChildren_BeforePrint
                    // and HideIfNoChildrenOrZona_BeforePrint. Each removal must name the handler
                    // that was actually attached to that line.
                    if (line7 != null) line7.BeforePrint -= new BeforePrintEventHandler(this.HideIfNoChildren_BeforePrint);
                    XRLine line8 = (XRLine)rpt.FindControl("xrLine8", false);
                    if (line8 != null) line8.BeforePrint -= new BeforePrintEventHandler(this.HideIfNoChildrenOrZona_BeforePrint);
                    XRLine line11 = (XRLine)rpt.FindControl("xrLine11", false);
                    if (line11 != null) line11.BeforePrint -= new BeforePrintEventHandler(this.XrLine11_BeforePrint);

                    // The type-description cell and the model cells follow the same pattern: a
                    // dedicated handler for the description and the shared hide handler for the
                    // label and value cells.
                    XRTableCell cellaDescrizioneTipo = (XRTableCell)rpt.FindControl("CellaDescrizioneTipo", false);
                    if (cellaDescrizioneTipo != null) cellaDescrizioneTipo.BeforePrint -= new BeforePrintEventHandler(this.CellaDescrizioneTipo_BeforePrint);
                    XRTableCell cellaModelloEtichetta = (XRTableCell)rpt.FindControl("CellaModelloEtichetta", false);
                    if (cellaModelloEtichetta != null) cellaModelloEtichetta.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);
                    XRTableCell cellaModello = (XRTableCell)rpt.FindControl("CellaModello", false);
                    if (cellaModello != null) cellaModello.BeforePrint -= new BeforePrintEventHandler(this.HideIfZoneOrNote_BeforePrint);

                    // CellImportoUnitarioTotaleEtichetta_BeforePrint serves both the unit and
                    // total label controls, so it is removed twice, once from each label.
                    XRLabel cellImportoUnitarioEtichetta = (XRLabel)rpt.FindControl("CellImportoUnitarioEtichetta", false);
                    if (cellImportoUnitarioEtichetta != null) cellImportoUnitarioEtichetta.BeforePrint -= new BeforePrintEventHandler(this.CellImportoUnitarioTotaleEtichetta_BeforePrint);
                    XRLabel cellImportoTotaleEtichetta = (XRLabel)rpt.FindControl("CellImportoTotaleEtichetta", false);
                    if (cellImportoTotaleEtichetta != null) cellImportoTotaleEtichetta.BeforePrint -= new BeforePrintEventHandler(this.CellImportoUnitarioTotaleEtichetta_BeforePrint);
                    // These labels reuse the unit and total amount handlers already removed from
                    // LabelImportoUnitario and LabelImportoTotale.
                    XRLabel cellImportoUnitario = (XRLabel)rpt.FindControl("CellImportoUnitario", false);
                    if (cellImportoUnitario != null) cellImportoUnitario.BeforePrint -= new BeforePrintEventHandler(this.ImportoUnitario_BeforePrint);
                    XRLabel cellImportoTotale = (XRLabel)rpt.FindControl("CellImportoTotale", false);
                    if (cellImportoTotale != null) cellImportoTotale.BeforePrint -= new BeforePrintEventHandler(this.ImportoTotale_BeforePrint);

                    // TableMaster2 and TestoTotalePosizione2 have their own handlers, separate
                    // from TestoTotalePosizione and the other tables.
                    XRTable tableMaster2 = (XRTable)rpt.FindControl("TableMaster2", false);
                    if (tableMaster2 != null) tableMaster2.BeforePrint -= new BeforePrintEventHandler(this.TableMaster2_BeforePrint);
                    XRLabel testoTotalePosizione2 = (XRLabel)rpt.FindControl("TestoTotalePosizione2", false);
                    if (testoTotalePosizione2 != null) testoTotalePosizione2.BeforePrint -= new BeforePrintEventHandler(this.TestoTotalePosizione2_BeforePrint);

                    // The description and brand rows have separate handlers, so each row is
                    // detached on its own.
                    XRTableRow rowDesc = (XRTableRow)rpt.FindControl("RowDesc", false);
                    if (rowDesc != null) rowDesc.BeforePrint -= new BeforePrintEventHandler(this.RowDesc_BeforePrint);
                    XRTableRow rowBrand = (XRTableRow)rpt.FindControl("RowBrand", false);
                    if (rowBrand != null) rowBrand.BeforePrint -= new BeforePrintEventHandler(this.RowBrand_BeforePrint);

                    // RowTech_BeforePrint is shared by the three technical rows. A row missing
                    // from the layout skips only its own removal.
                    XRTableRow rowTech1 = (XRTableRow)rpt.FindControl("RowTech1", false);
                    if (rowTech1 != null) rowTech1.BeforePrint -= new BeforePrintEventHandler(this.RowTech_BeforePrint);
                    XRTableRow rowTech2 = (XRTableRow)rpt.FindControl("RowTech2", false);
                    if (rowTech2 != null) rowTech2.BeforePrint -= new BeforePrintEventHandler(this.RowTech_BeforePrint);
                    XRTableRow rowTech3 = (XRTableRow)rpt.FindControl("RowTech3", false);
                    if (rowTech3 != null) rowTech3.BeforePrint -= new BeforePrintEventHandler(this.RowTech_BeforePrint);

                    // The two price rows use different handlers, RowPrice1_BeforePrint and
                    // RowPrice2_BeforePrint, and are not interchangeable.
                    XRTableRow rowPrice1 = (XRTableRow)rpt.FindControl("RowPrice1", false);
                    if (rowPrice1 != null) rowPrice1.BeforePrint -= new BeforePrintEventHandler(this.RowPrice1_BeforePrint);
                    XRTableRow rowPrice2 = (XRTableRow)rpt.FindControl("RowPrice2", false);
                    if (rowPrice2 != null) rowPrice2.BeforePrint -= new BeforePrintEventHandler(this.RowPrice2_BeforePrint);

                    XRTableRow rowDescTipo = (XRTableRow)rpt.FindControl("RowDescTipo", false);
                    if (rowDescTipo != null) rowDescTipo.BeforePrint -= new BeforePrintEventHandler(this.RowDescTipo_BeforePrint);

                    // The end-of-item and totals lines are the last controls detached before the
                    // report itself is disposed.
                    XRLine lineEndItem = (XRLine)rpt.FindControl("xrLineEndItem", false);
                    if (lineEndItem != null) lineEndItem.BeforePrint -= new BeforePrintEventHandler(this.XrLineEndItem_BeforePrint);
                    XRLine lineTotals = (XRLine)rpt.FindControl("xrLineTotals", false);
                    if (lineTotals != null) lineTotals.BeforePrint -= new BeforePrintEventHandler(this.XrLineTotals_BeforePrint);

                    // Dispose runs only after every lookup, so all FindControl calls work on a
                    // control tree that has not yet been disposed. Setting rpt to null afterwards
                    // is what turns any later call into a no-op.
                    rpt.Dispose();
                    rpt = null;
                }
            }
            catch (Exception ana) {
                // The exception is logged and not rethrown, so a caller, including one inside a
                // using block, sees Dispose return normally even when teardown stopped partway.
                // The log arguments are passed exactly as written.
                WriteLog writeLog = new WriteLog();
                writeLog.WriteToLog("04657", "", ana, 1, true);
            }
        }
        #endregion
    }
}
