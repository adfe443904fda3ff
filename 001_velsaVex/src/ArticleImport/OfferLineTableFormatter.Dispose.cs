/*
 * Detaches this formatter from its offer-rows report, then releases the report. For each named
 * control that had one of the formatter's BeforePrint handlers, it looks the control up in the
 * report and removes that handler. It then disposes the report and clears the field. Each control
 * name comes from StringTable by numeric id, and each lookup is cast to the type expected under
 * that name, so a missing control is skipped while a control of another type throws. The report's
 * own handler goes first, then the controls in a fixed sequence. Any exception ends the teardown
 * at that point and is logged instead of thrown.
 */
namespace ArticleImport
{
    using System;
    using DevExpress.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraReports;
    using DevExpress.XtraReports.UI;

    internal partial class OfferLineTableFormatter : iQuoteReport.Report.RptBaseEventi, IDisposable
    {
        #region IDisposable Members

        /// <summary>
        /// Releases the report held in offerRowsReport. After a run that completes, the field is
        /// null, so a second call does nothing. After a run that failed partway, the field still
        /// holds the report, so a later call repeats the whole sequence from the start. The method
        /// never lets an exception reach its caller, because every failure is logged and swallowed.
        /// </summary>
        public void Dispose()
        {
            // The single try covers the whole sequence. One failing lookup or cast therefore stops
            // every later removal and also skips the Dispose and null assignment at the end,
            // leaving the report alive and still referenced.
            try
            {
                // A null field means either no report was assigned or an earlier call finished the
                // teardown. In both cases there is nothing to detach, and the method returns
                // without logging anything.
                if (this.offerRowsReport != null)
                {
                    // Removing a freshly created delegate works because delegates compare equal
                    // when they wrap the same method on the same instance. If this handler was
                    // never attached, the removal leaves the event unchanged and raises no error.
                    this.offerRowsReport.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(ApplyTableColors);

                    // FindControl receives false for case-insensitive matching, so the name from
                    // StringTable must match the control's Name exactly. An absent control comes
                    // back null, and casting null yields null, so the check below skips it. A
                    // control of a different type stored under this name makes the cast throw
                    // instead.
                    DevExpress.XtraReports.UI.XRSubreport subreport = (DevExpress.XtraReports.UI.XRSubreport)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199981), false);
                    // Every control has its own null check, so a report layout that lacks some of
                    // these controls still gets all the others detached rather than stopping at
                    // the first gap.
                    if (subreport != null)
                        subreport.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(LoadSubreport);

                    // Bands are found through the same FindControl call as labels, cells and
                    // tables; only the cast differs. The cast type and the handler must stay
                    // paired with this name if the layout changes.
                    DevExpress.XtraReports.UI.SubBand keepTogetherBand = (DevExpress.XtraReports.UI.SubBand)this.offerRowsReport.FindControl(StringTable.GetParameterName(1198801), false);
                    if (keepTogetherBand != null)
                        keepTogetherBand.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(ApplyKeepTogether);

                    // The detail band is cast to DetailBand, not SubBand. A layout that stored a
                    // different band type under this name would make the cast fail and abort the
                    // rest of the teardown.
                    DevExpress.XtraReports.UI.DetailBand detailBand = (DevExpress.XtraReports.UI.DetailBand)this.offerRowsReport.FindControl(StringTable.GetParameterName(1186003), false);
                    if (detailBand != null)
                        detailBand.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelHiddenDetailRow);

                    DevExpress.XtraReports.UI.XRLabel descriptionLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1198841), false);
                    if (descriptionLabel != null)
                        descriptionLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetLabelDescription);

                    // OnControlBeforePrint is shared by this picture box and by many of the tables
                    // and cells below. Each control has its own BeforePrint event, so the handler
                    // has to be removed from every one of them separately.
                    DevExpress.XtraReports.UI.XRPictureBox pictureBox = (DevExpress.XtraReports.UI.XRPictureBox)this.offerRowsReport.FindControl(StringTable.GetParameterName(1201543), false);
                    if (pictureBox != null)
                        pictureBox.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    DevExpress.XtraReports.UI.XRLabel fontLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199109), false);
                    if (fontLabel != null)
                        fontLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(ApplyLabelFont);

                    // The autoscale label and the font labels on either side each carry a
                    // different handler. Removing one leaves the others subscribed until their own
                    // lookup runs.
                    DevExpress.XtraReports.UI.XRLabel autoscaleLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199084), false);
                    if (autoscaleLabel != null)
                        autoscaleLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(AutoscaleLabelText);

                    DevExpress.XtraReports.UI.XRLabel formattedFontLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199041), false);
                    if (formattedFontLabel != null)
                        formattedFontLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(FormatLabelFont);

                    // SetUnitPriceText and SetTotalPriceText are also detached from a second pair
                    // of labels further down under other names. Each label keeps its own
                    // subscription, and therefore its own delegate pointing at this formatter.
                    DevExpress.XtraReports.UI.XRLabel unitPriceLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199194), false);
                    if (unitPriceLabel != null)
                        unitPriceLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetUnitPriceText);

                    DevExpress.XtraReports.UI.XRLabel totalPriceLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199235), false);
                    if (totalPriceLabel != null)
                        totalPriceLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetTotalPriceText);

                    // This subreport uses its own loader handler, separate from LoadSubreport,
                    // which was removed at the top. Removing one loader does not affect the other.
                    DevExpress.XtraReports.UI.XRSubreport notePdfSubreport = (DevExpress.XtraReports.UI.XRSubreport)this.offerRowsReport.FindControl(StringTable.GetParameterName(1201641), false);
                    if (notePdfSubreport != null)
                        notePdfSubreport.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(LoadNotePdfSubreport);

                    // The note band and the note subreport above are two distinct controls found
                    // under two names, so each needs its own removal even though both deal with
                    // notes.
                    DevExpress.XtraReports.UI.SubBand noteBand = (DevExpress.XtraReports.UI.SubBand)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199272), false);
                    if (noteBand != null)
                        noteBand.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(HideNonPdfNoteBand);

                    // The third subreport, like the other two, is matched by name and cast to
                    // XRSubreport. A wrong type here throws before any of the table controls below
                    // are reached.
                    DevExpress.XtraReports.UI.XRSubreport accessoriSubreport = (DevExpress.XtraReports.UI.XRSubreport)this.offerRowsReport.FindControl(StringTable.GetParameterName(1201586), false);
                    if (accessoriSubreport != null)
                        accessoriSubreport.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(LoadAccessoriSubreport);

                    // From here on, most tables and cells share OnControlBeforePrint. Only rows
                    // and cells with a specific Cancel, Set or Format handler differ, and each
                    // cast must match the type the layout holds under that name.
                    DevExpress.XtraReports.UI.XRTable offerTable = (DevExpress.XtraReports.UI.XRTable)this.offerRowsReport.FindControl(StringTable.GetParameterName(1201467), false);
                    if (offerTable != null)
                        offerTable.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    // Handlers that cancel printing are detached in the same way as the formatting
                    // ones. This method only removes them and never runs any of their logic.
                    DevExpress.XtraReports.UI.XRTableCell unsuitableCell = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1201383), false);
                    if (unsuitableCell != null)
                        unsuitableCell.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelUnsuitableCell);

                    // The supplier row and the brand row below have separate cancel handlers. A
                    // later row, found under its own name, carries a combined supplier-or-brand
                    // handler as well.
                    DevExpress.XtraReports.UI.XRTableRow supplierRow = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1201317), false);
                    if (supplierRow != null)
                        supplierRow.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelRowWithoutSupplier);

                    // The numbered cells simply share the common handler. Their names come only
                    // from StringTable ids, so a renamed cell in the layout will just be skipped
                    // because its lookup returns null.
                    DevExpress.XtraReports.UI.XRTableCell cell1 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1201220), false);
                    if (cell1 != null)
                        cell1.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    DevExpress.XtraReports.UI.XRTableCell cell2 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1201193), false);
                    if (cell2 != null)
                        cell2.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    DevExpress.XtraReports.UI.XRTableRow brandRow = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1201152), false);
                    if (brandRow != null)
                        brandRow.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelRowWithoutBrand);

                    DevExpress.XtraReports.UI.XRTableCell cell3 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1201071), false);
                    if (cell3 != null)
                        cell3.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    // The brand name cell carries its own text handler rather than the shared one,
                    // so it is paired with SetBrandNameText here.
                    DevExpress.XtraReports.UI.XRTableCell brandNameCell = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1201050), false);
                    if (brandNameCell != null)
                        brandNameCell.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetBrandNameText);

                    DevExpress.XtraReports.UI.XRTableCell cell4 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1200938), false);
                    if (cell4 != null)
                        cell4.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    DevExpress.XtraReports.UI.XRTableCell cell5 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1200915), false);
                    if (cell5 != null)
                        cell5.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    DevExpress.XtraReports.UI.XRTableCell cell6 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1200816), false);
                    if (cell6 != null)
                        cell6.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    DevExpress.XtraReports.UI.XRTableCell cell7 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1200789), false);
                    if (cell7 != null)
                        cell7.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    // CancelExistingRow was attached to two rows. It is removed here and again
                    // further down under a second name. Taking it off one row leaves the other
                    // subscription in place until that second lookup runs.
                    DevExpress.XtraReports.UI.XRTableRow existingRow = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1200741), false);
                    if (existingRow != null)
                        existingRow.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelExistingRow);

                    DevExpress.XtraReports.UI.XRTableCell cell8 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1200636), false);
                    if (cell8 != null)
                        cell8.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    DevExpress.XtraReports.UI.XRTableCell cell9 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1200607), false);
                    if (cell9 != null)
                        cell9.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    DevExpress.XtraReports.UI.XRTableRow existingRow2 = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1200572), false);
                    if (existingRow2 != null)
                        existingRow2.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelExistingRow);

                    DevExpress.XtraReports.UI.XRTableCell cell10 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1200449), false);
                    if (cell10 != null)
                        cell10.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    DevExpress.XtraReports.UI.XRTableCell cell11 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1200422), false);
                    if (cell11 != null)
                        cell11.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    // The technical data band has a cancel handler of its own. It is a separate
                    // control from the three technical data rows detached near the end, which
                    // share CancelTechnicalDataRow.
                    DevExpress.XtraReports.UI.SubBand technicalDataBand = (DevExpress.XtraReports.UI.SubBand)this.offerRowsReport.FindControl(StringTable.GetParameterName(1186299), false);
                    if (technicalDataBand != null)
                        technicalDataBand.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelRowWithoutTechnicalData);

                    // The offer row table carries OnBeforePrintOfferRow, while the formatted offer
                    // table further down carries FormatOfferRow. These are two different tables
                    // found under two different names.
                    DevExpress.XtraReports.UI.XRTable offerRowTable = (DevExpress.XtraReports.UI.XRTable)this.offerRowsReport.FindControl(StringTable.GetParameterName(1186525), false);
                    if (offerRowTable != null)
                        offerRowTable.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnBeforePrintOfferRow);

                    // The keep-together panel is a separate control from the keep-together band
                    // near the top. Each has its own handler and its own name.
                    DevExpress.XtraReports.UI.XRPanel keepTogetherPanel = (DevExpress.XtraReports.UI.XRPanel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1186336), false);
                    if (keepTogetherPanel != null)
                        keepTogetherPanel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetPanelKeepTogether);

                    // The empty and childless sub-bands each have a cancel handler, and the shrink
                    // label between them has a SetLabelCanShrink handler. All three are looked up
                    // separately.
                    DevExpress.XtraReports.UI.SubBand emptySubBand = (DevExpress.XtraReports.UI.SubBand)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199459), false);
                    if (emptySubBand != null)
                        emptySubBand.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelEmptySubBand);

                    DevExpress.XtraReports.UI.XRLabel shrinkLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199496), false);
                    if (shrinkLabel != null)
                        shrinkLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetLabelCanShrink);

                    DevExpress.XtraReports.UI.SubBand childlessSubBand = (DevExpress.XtraReports.UI.SubBand)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199543), false);
                    if (childlessSubBand != null)
                        childlessSubBand.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelChildlessSubBand);

                    // The discount, area discount, row total and area labels each map to a
                    // distinct text handler, so none of these removals can be merged with the
                    // others.
                    DevExpress.XtraReports.UI.XRLabel discountLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199685), false);
                    if (discountLabel != null)
                        discountLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetDiscountLabelText);

                    DevExpress.XtraReports.UI.XRLabel areaDiscountLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199629), false);
                    if (areaDiscountLabel != null)
                        areaDiscountLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetAreaDiscountText);

                    DevExpress.XtraReports.UI.XRLabel rowTotalLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199901), false);
                    if (rowTotalLabel != null)
                        rowTotalLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetRowTotalText);

                    DevExpress.XtraReports.UI.XRLabel areaLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199788), false);
                    if (areaLabel != null)
                        areaLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetAreaLabelText);

                    // The total panel is cast to XRPanel. Like every other lookup, a failed cast
                    // here stops the teardown and leaves the report undisposed.
                    DevExpress.XtraReports.UI.XRPanel totalPanel = (DevExpress.XtraReports.UI.XRPanel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199588), false);
                    if (totalPanel != null)
                        totalPanel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(ApplyPanelTotalVisibility);

                    // The page break control is cast to XRPageBreak before its rule handler is
                    // removed. A missing page break is skipped without error.
                    DevExpress.XtraReports.UI.XRPageBreak pageBreak = (DevExpress.XtraReports.UI.XRPageBreak)this.offerRowsReport.FindControl(StringTable.GetParameterName(1199942), false);
                    if (pageBreak != null)
                        pageBreak.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(ApplyPageBreakRule);

                    // These three lines each carry a different row-group hiding handler, so each
                    // name must stay paired with its own handler if either changes.
                    DevExpress.XtraReports.UI.XRLine groupLine = (DevExpress.XtraReports.UI.XRLine)this.offerRowsReport.FindControl(StringTable.GetParameterName(1197205), false);
                    if (groupLine != null)
                        groupLine.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(HideEmptyRowGroup);

                    DevExpress.XtraReports.UI.XRLine zoneGroupLine = (DevExpress.XtraReports.UI.XRLine)this.offerRowsReport.FindControl(StringTable.GetParameterName(1197220), false);
                    if (zoneGroupLine != null)
                        zoneGroupLine.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(HideEmptyRowGroupUnlessZone);

                    DevExpress.XtraReports.UI.XRLine hiddenRowsLine = (DevExpress.XtraReports.UI.XRLine)this.offerRowsReport.FindControl(StringTable.GetParameterName(1197267), false);
                    if (hiddenRowsLine != null)
                        hiddenRowsLine.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(HideHiddenRows);

                    // The description cell uses SetCellDescription, which is distinct from
                    // SetLabelDescription, removed from the description label near the top.
                    DevExpress.XtraReports.UI.XRTableCell descriptionCell = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203732), false);
                    if (descriptionCell != null)
                        descriptionCell.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetCellDescription);

                    DevExpress.XtraReports.UI.XRTableCell cell12 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203570), false);
                    if (cell12 != null)
                        cell12.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    DevExpress.XtraReports.UI.XRTableCell cell13 = (DevExpress.XtraReports.UI.XRTableCell)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203613), false);
                    if (cell13 != null)
                        cell13.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(OnControlBeforePrint);

                    // HideNonAccessoryPrices was attached to both accessory labels, so it is
                    // removed twice under two different names, once for each label.
                    DevExpress.XtraReports.UI.XRLabel accessoryPriceLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203773), false);
                    if (accessoryPriceLabel != null)
                        accessoryPriceLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(HideNonAccessoryPrices);

                    DevExpress.XtraReports.UI.XRLabel accessoryTotalLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203830), false);
                    if (accessoryTotalLabel != null)
                        accessoryTotalLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(HideNonAccessoryPrices);

                    // This is the second unit and total price pair, matching the first pair above.
                    // Each pair needs its own lookup because the names differ.
                    DevExpress.XtraReports.UI.XRLabel unitPriceLabel2 = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203883), false);
                    if (unitPriceLabel2 != null)
                        unitPriceLabel2.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetUnitPriceText);

                    DevExpress.XtraReports.UI.XRLabel totalPriceLabel2 = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203922), false);
                    if (totalPriceLabel2 != null)
                        totalPriceLabel2.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetTotalPriceText);

                    // The formatted offer table and the row title label that follows each carry a
                    // single specific handler, removed in the same lookup, cast and check pattern.
                    DevExpress.XtraReports.UI.XRTable formattedOfferTable = (DevExpress.XtraReports.UI.XRTable)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203957), false);
                    if (formattedOfferTable != null)
                        formattedOfferTable.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(FormatOfferRow);

                    DevExpress.XtraReports.UI.XRLabel rowTitleLabel = (DevExpress.XtraReports.UI.XRLabel)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203982), false);
                    if (rowTitleLabel != null)
                        rowTitleLabel.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetRowTitleText);

                    DevExpress.XtraReports.UI.XRTableRow noteRuleRow = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203422), false);
                    if (noteRuleRow != null)
                        noteRuleRow.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelRowByNoteRule);

                    DevExpress.XtraReports.UI.XRTableRow supplierOrBrandRow = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203496), false);
                    if (supplierOrBrandRow != null)
                        supplierOrBrandRow.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelRowWithoutSupplierOrBrand);

                    // CancelTechnicalDataRow was attached to three rows. All three names are
                    // looked up, so no row keeps a delegate pointing back at this formatter.
                    DevExpress.XtraReports.UI.XRTableRow technicalDataRow1 = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203513), false);
                    if (technicalDataRow1 != null)
                        technicalDataRow1.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelTechnicalDataRow);

                    DevExpress.XtraReports.UI.XRTableRow technicalDataRow2 = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1202812), false);
                    if (technicalDataRow2 != null)
                        technicalDataRow2.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelTechnicalDataRow);

                    DevExpress.XtraReports.UI.XRTableRow technicalDataRow3 = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203530), false);
                    if (technicalDataRow3 != null)
                        technicalDataRow3.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelTechnicalDataRow);

                    DevExpress.XtraReports.UI.XRTableRow priceRow = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203458), false);
                    if (priceRow != null)
                        priceRow.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelPriceRow);

                    // The zone-or-config row and the hidden row each have their own cancel
                    // handler. The hidden row handler is separate from CancelHiddenDetailRow,
                    // which was removed from the detail band.
                    DevExpress.XtraReports.UI.XRTableRow zoneOrConfigRow = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1204025), false);
                    if (zoneOrConfigRow != null)
                        zoneOrConfigRow.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelZoneOrConfigRow);

                    DevExpress.XtraReports.UI.XRTableRow hiddenRow = (DevExpress.XtraReports.UI.XRTableRow)this.offerRowsReport.FindControl(StringTable.GetParameterName(1204044), false);
                    if (hiddenRow != null)
                        hiddenRow.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(CancelHiddenRow);

                    // The last two lines carry the separator-hiding and width-setting handlers.
                    // After these, no handler of this formatter is looked up any further.
                    DevExpress.XtraReports.UI.XRLine separatorLine = (DevExpress.XtraReports.UI.XRLine)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203638), false);
                    if (separatorLine != null)
                        separatorLine.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(HideSeparatorLines);

                    DevExpress.XtraReports.UI.XRLine rowTypeLine = (DevExpress.XtraReports.UI.XRLine)this.offerRowsReport.FindControl(StringTable.GetParameterName(1203665), false);
                    if (rowTypeLine != null)
                        rowTypeLine.BeforePrint -= new DevExpress.XtraReports.UI.BeforePrintEventHandler(SetLineWidthByRowType);

                    // The report is disposed only after every lookup, because each FindControl
                    // call above runs against this report. Placing this call earlier would mean
                    // the remaining lookups run on a report that has already been released.
                    this.offerRowsReport.Dispose();
                    // Clearing the field is what makes a repeat call skip the block. This line is
                    // reached only when every lookup, cast and removal above succeeded.
                    this.offerRowsReport = null;
                }
            }
            catch (Exception caughtException)
            {
                // A log writer is created just for this entry. The exception goes no further, so
                // the caller gets no sign of the failure apart from the log record.
                iQuoteReport.Structure.WriteLog oWriteLog = new iQuoteReport.Structure.WriteLog();
                // The message text comes from the same StringTable lookup used for the control
                // names, and the caught exception object is passed with it so the log keeps the
                // failure details.
                oWriteLog.WriteToLog(StringTable.GetParameterName(1204067), "", caughtException, 1, true);
            }
        }

        #endregion

    }
}
