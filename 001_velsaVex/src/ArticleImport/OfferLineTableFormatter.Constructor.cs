/*
 * Attaches this formatter's BeforePrint handlers to an offer-rows report and to the bands,
 * sub-bands, tables, rows, cells, labels, panels, lines, a page break, a picture box and nested
 * subreports inside it, so each handler runs as its control is about to print. Each control is
 * found by a name that StringTable.GetParameterName returns for a numeric key. A handler is
 * attached only when that name resolves to a control. Several controls share one handler, so those
 * handlers have to tell the printing control apart by the sender argument. The report is stored in
 * the offerRowsReport field only after every subscription succeeds, and accessoryMode is stored
 * last even if wiring failed.
 */
using System;
using iQuoteReport.Structure;
using System.Data.SqlClient;
using DevExpress.XtraReports.UI;
using iQuoteResources;

namespace ArticleImport
{
    partial class OfferLineTableFormatter : iQuoteReport.Report.RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Runs base(utils) first, then does all event wiring in one pass. accessoryMode defaults
        /// to false, so callers that omit it get the non-accessory behaviour of whichever handlers
        /// read that field. The report is not copied: every subscription goes onto the instance
        /// passed in.
        /// </summary>
        public OfferLineTableFormatter(iQuoteReport.Report.RptOffertaSubRighe1 offerRowsReport, Utils utils,
            bool accessoryMode = false)
            : base(utils)
        {

            // Any exception in this block ends all later wiring. An example is an
            // InvalidCastException from a direct cast when a found control has a different type
            // than the one expected. Handlers attached before the failing line stay attached, and
            // the exception is logged and swallowed instead of reaching the caller.
            try
            {
                #region -- Eventi BeforePrint sui controlli della Detail --
                #region -- Eventi BeforePrint su controlli figli dei controlli della Detail --

                // Attached to the report object itself rather than to a control inside it, so it
                // runs at report level instead of once per band or row. After this line the report
                // holds a delegate to this formatter, which keeps the formatter alive for as long
                // as the report is reachable.
                offerRowsReport.BeforePrint += new BeforePrintEventHandler(ApplyTableColors);


                // Every lookup below uses the same pattern: a numeric key goes through
                // StringTable.GetParameterName to get a control name, then FindControl is called
                // with ignoreCase false, so the name must match the layout's casing exactly. A
                // missing control gives null, and casting null succeeds.
                var subreport = (XRSubreport)offerRowsReport.FindControl(StringTable.GetParameterName(1199981), false);
                // A null result means the layout has no control of that name, and its handler is
                // simply not attached. Layouts that leave out some controls can therefore still be
                // wired without error.
                if (subreport != null)
                {
                    #region -- Eventi --
                    // The subreport's BeforePrint fires before its contents are produced, which
                    // gives LoadSubreport a chance to prepare or replace what the subreport shows
                    // each time it prints.
                    subreport.BeforePrint += new BeforePrintEventHandler(LoadSubreport);

                    #endregion
                }
                // The found control must be a SubBand. A sub-band prints with its parent band, so
                // ApplyKeepTogether can run for each occurrence of that band rather than once per
                // report.
                var keepTogetherBand = (SubBand)offerRowsReport.FindControl(StringTable.GetParameterName(1198801), false);
                if (keepTogetherBand != null)
                {
                    #region -- Eventi --
                    keepTogetherBand.BeforePrint += new BeforePrintEventHandler(ApplyKeepTogether);

                    #endregion
                }
                // In DevExpress a detail band prints once per data record, so
                // CancelHiddenDetailRow runs for every offer row and can act on each row
                // separately.
                var detailBand = (DetailBand)offerRowsReport.FindControl(StringTable.GetParameterName(1186003), false);
                if (detailBand != null)
                {
                    #region -- Eventi --
                    detailBand.BeforePrint += new BeforePrintEventHandler(CancelHiddenDetailRow);

                    #endregion
                }
                // Text-related handlers on labels run just before each label is rendered, so any
                // text or font they set applies only to the current record's output.
                var descriptionLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1198841), false);
                if (descriptionLabel != null)
                {
                    #region -- Eventi --
                    descriptionLabel.BeforePrint += new BeforePrintEventHandler(SetLabelDescription);

                    #endregion
                }
                // OnControlBeforePrint is shared by 15 controls in this constructor: this picture
                // box, one table and thirteen table cells. It receives the printing control as
                // sender and has to handle every one of those control types.
                var pictureBox = (XRPictureBox)offerRowsReport.FindControl(StringTable.GetParameterName(1201543), false);
                if (pictureBox != null)
                {
                    #region -- Eventi --
                    pictureBox.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                // ApplyLabelFont, AutoscaleLabelText and FormatLabelFont each go on a different
                // label. The three are separate handlers, not one shared handler.
                var fontLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1199109), false);
                if (fontLabel != null)
                {
                    #region -- Eventi --
                    fontLabel.BeforePrint += new BeforePrintEventHandler(ApplyLabelFont);

                    #endregion
                }
                var autoscaleLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1199084), false);
                if (autoscaleLabel != null)
                {
                    #region -- Eventi --
                    autoscaleLabel.BeforePrint += new BeforePrintEventHandler(AutoscaleLabelText);

                    #endregion
                }
                var offerDescriptionLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1199041), false);
                if (offerDescriptionLabel != null)
                {
                    #region -- Eventi --
                    offerDescriptionLabel.BeforePrint += new BeforePrintEventHandler(FormatLabelFont);

                    #endregion
                }
                // SetUnitPriceText is attached here and again to a second price label further
                // down. The handler must produce correct text for both labels, using the sender or
                // the accessoryMode field to tell them apart.
                var unitPriceLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1199194), false);
                if (unitPriceLabel != null)
                {
                    #region -- Eventi --
                    unitPriceLabel.BeforePrint += new BeforePrintEventHandler(SetUnitPriceText);

                    #endregion
                }
                // SetTotalPriceText is also shared with a second label below. A change to its
                // logic affects both total columns at once.
                var totalPriceLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1199235), false);
                if (totalPriceLabel != null)
                {
                    #region -- Eventi --
                    totalPriceLabel.BeforePrint += new BeforePrintEventHandler(SetTotalPriceText);

                    #endregion
                }
                // A second nested subreport has its own loader, LoadNotePdfSubreport, separate
                // from LoadSubreport above. Each subreport placement is prepared independently.
                var notePdfSubreport = (XRSubreport)offerRowsReport.FindControl(StringTable.GetParameterName(1201641), false);
                if (notePdfSubreport != null)
                {
                    #region -- Eventi --
                    notePdfSubreport.BeforePrint += new BeforePrintEventHandler(LoadNotePdfSubreport);

                    #endregion
                }
                // HideNonPdfNoteBand runs on a sub-band, so whatever it decides applies to the
                // whole sub-band and every control inside it for that print pass.
                var noteBand = (SubBand)offerRowsReport.FindControl(StringTable.GetParameterName(1199272), false);
                if (noteBand != null)
                {
                    #region -- Eventi --
                    noteBand.BeforePrint += new BeforePrintEventHandler(HideNonPdfNoteBand);

                    #endregion
                }
                // A third subreport, loaded through LoadAccessoriSubreport. Together with the
                // accessoryMode flag stored at the end of the constructor, it is one of the places
                // where accessory output is wired in.
                var accessorySubreport = (XRSubreport)offerRowsReport.FindControl(StringTable.GetParameterName(1201586), false);
                if (accessorySubreport != null)
                {
                    #region -- Eventi --
                    accessorySubreport.BeforePrint += new BeforePrintEventHandler(LoadAccessoriSubreport);

                    #endregion
                }
                // This table is one of the controls routed to the shared OnControlBeforePrint
                // handler, not to a table-specific handler.
                var detailTable = (XRTable)offerRowsReport.FindControl(StringTable.GetParameterName(1201467), false);
                if (detailTable != null)
                {
                    #region -- Eventi --
                    detailTable.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                // A cell-level handler named CancelUnsuitableCell. Its decision affects only this
                // one cell, not the row around it.
                var checkedCell = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1201383), false);
                if (checkedCell != null)
                {
                    #region -- Eventi --
                    checkedCell.BeforePrint += new BeforePrintEventHandler(CancelUnsuitableCell);

                    #endregion
                }
                // Row-level handlers such as CancelRowWithoutSupplier are attached to XRTableRow
                // objects. Each one can act on a single row of a table while the rest of the table
                // prints.
                var supplierRow = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1201317), false);
                if (supplierRow != null)
                {
                    #region -- Eventi --
                    supplierRow.BeforePrint += new BeforePrintEventHandler(CancelRowWithoutSupplier);

                    #endregion
                }
                // The numbered cell variables below all share OnControlBeforePrint. They differ
                // only in the control name looked up, so adding another cell of this kind needs
                // just one more lookup block.
                var cell1 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1201220), false);
                if (cell1 != null)
                {
                    #region -- Eventi --
                    cell1.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                var cell2 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1201193), false);
                if (cell2 != null)
                {
                    #region -- Eventi --
                    cell2.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                // CancelRowWithoutBrand is a separate handler from the supplier-row handler above,
                // even though the two rows are wired the same way.
                var brandRow = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1201152), false);
                if (brandRow != null)
                {
                    #region -- Eventi --
                    brandRow.BeforePrint += new BeforePrintEventHandler(CancelRowWithoutBrand);

                    #endregion
                }
                var cell3 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1201071), false);
                if (cell3 != null)
                {
                    #region -- Eventi --
                    cell3.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                // SetBrandNameText sits between cells that use the shared handler. It is the one
                // cell in this run with its own text handler.
                var brandNameCell = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1201050), false);
                if (brandNameCell != null)
                {
                    #region -- Eventi --
                    brandNameCell.BeforePrint += new BeforePrintEventHandler(SetBrandNameText);

                    #endregion
                }
                var cell4 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1200938), false);
                if (cell4 != null)
                {
                    #region -- Eventi --
                    cell4.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                var cell5 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1200915), false);
                if (cell5 != null)
                {
                    #region -- Eventi --
                    cell5.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                var cell6 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1200816), false);
                if (cell6 != null)
                {
                    #region -- Eventi --
                    cell6.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                var cell7 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1200789), false);
                if (cell7 != null)
                {
                    #region -- Eventi --
                    cell7.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                // CancelExistingRow is attached to this row and to a second row below. Both rows
                // follow the same rule, applied independently as each one prints.
                var existingRow1 = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1200741), false);
                if (existingRow1 != null)
                {
                    #region -- Eventi --
                    existingRow1.BeforePrint += new BeforePrintEventHandler(CancelExistingRow);

                    #endregion
                }
                var cell8 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1200636), false);
                if (cell8 != null)
                {
                    #region -- Eventi --
                    cell8.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                var cell9 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1200607), false);
                if (cell9 != null)
                {
                    #region -- Eventi --
                    cell9.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                // This second row shares CancelExistingRow with the row above.
                var existingRow2 = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1200572), false);
                if (existingRow2 != null)
                {
                    #region -- Eventi --
                    existingRow2.BeforePrint += new BeforePrintEventHandler(CancelExistingRow);

                    #endregion
                }
                var cell10 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1200449), false);
                if (cell10 != null)
                {
                    #region -- Eventi --
                    cell10.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                var cell11 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1200422), false);
                if (cell11 != null)
                {
                    #region -- Eventi --
                    cell11.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                // The found control is cast to SubBand. The layout must therefore hold a sub-band
                // under this name, or the cast throws and wiring stops here.
                var pageHeaderBand = (SubBand)offerRowsReport.FindControl(StringTable.GetParameterName(1186299), false);
                if (pageHeaderBand != null)
                {
                    #region -- Eventi --
                    pageHeaderBand.BeforePrint += new BeforePrintEventHandler(CancelRowWithoutTechnicalData);

                    #endregion
                }
                // OnBeforePrintOfferRow, FormatOfferRow and CancelHiddenTable each go on a
                // different table. Each runs when its own table prints, not once for all three.
                var offerRowTable = (XRTable)offerRowsReport.FindControl(StringTable.GetParameterName(1186525), false);
                if (offerRowTable != null)
                {
                    #region -- Eventi --
                    offerRowTable.BeforePrint += new BeforePrintEventHandler(OnBeforePrintOfferRow);

                    #endregion
                }

                // An XRPanel groups child controls. SetPanelKeepTogether acts on the panel as a
                // whole, so its setting covers everything placed inside it.
                var keepTogetherPanel = (XRPanel)offerRowsReport.FindControl(StringTable.GetParameterName(1186336), false);
                if (keepTogetherPanel != null)
                {
                    #region -- Eventi --
                    keepTogetherPanel.BeforePrint += new BeforePrintEventHandler(SetPanelKeepTogether);

                    #endregion
                }

                // CancelEmptySubBand and CancelChildlessSubBand are two different handlers on two
                // different sub-bands. Each sub-band is judged separately when its parent band
                // prints.
                var emptySubBand = (SubBand)offerRowsReport.FindControl(StringTable.GetParameterName(1199459), false);
                if (emptySubBand != null)
                {
                    #region -- Eventi --
                    emptySubBand.BeforePrint += new BeforePrintEventHandler(CancelEmptySubBand);

                    #endregion
                }
                // SetLabelCanShrink is attached between the two sub-band handlers. It runs only
                // when this label prints, so any shrink setting it makes comes into play after the
                // handler has run for that label.
                var canShrinkLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1199496), false);
                if (canShrinkLabel != null)
                {
                    #region -- Eventi --
                    canShrinkLabel.BeforePrint += new BeforePrintEventHandler(SetLabelCanShrink);

                    #endregion
                }
                var childlessSubBand = (SubBand)offerRowsReport.FindControl(StringTable.GetParameterName(1199543), false);
                if (childlessSubBand != null)
                {
                    #region -- Eventi --
                    childlessSubBand.BeforePrint += new BeforePrintEventHandler(CancelChildlessSubBand);

                    #endregion
                }
                // The discount, area-discount, row-total and area labels each get their own text
                // handler. None of these handlers is shared.
                var discountLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1199685), false);
                if (discountLabel != null)
                {
                    #region -- Eventi --
                    discountLabel.BeforePrint += new BeforePrintEventHandler(SetDiscountLabelText);

                    #endregion
                }
                var areaDiscountLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1199629), false);
                if (areaDiscountLabel != null)
                {
                    #region -- Eventi --
                    areaDiscountLabel.BeforePrint += new BeforePrintEventHandler(SetAreaDiscountText);

                    #endregion
                }
                var rowTotalLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1199901), false);
                if (rowTotalLabel != null)
                {
                    #region -- Eventi --
                    rowTotalLabel.BeforePrint += new BeforePrintEventHandler(SetRowTotalText);

                    #endregion
                }
                var areaLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1199788), false);
                if (areaLabel != null)
                {
                    #region -- Eventi --
                    areaLabel.BeforePrint += new BeforePrintEventHandler(SetAreaLabelText);

                    #endregion
                }
                // ApplyPanelTotalVisibility acts on a panel. Hiding the panel also hides every
                // control inside it for that print pass.
                var totalPanel = (XRPanel)offerRowsReport.FindControl(StringTable.GetParameterName(1199588), false);
                if (totalPanel != null)
                {
                    #region -- Eventi --
                    totalPanel.BeforePrint += new BeforePrintEventHandler(ApplyPanelTotalVisibility);

                    #endregion
                }
                // The found control must be an XRPageBreak. ApplyPageBreakRule runs before the
                // break is placed, which gives it a chance to influence whether a new page starts
                // at this point.
                var pageBreak = (XRPageBreak)offerRowsReport.FindControl(StringTable.GetParameterName(1199942), false);
                if (pageBreak != null)
                {
                    #region -- Eventi --
                    pageBreak.BeforePrint += new BeforePrintEventHandler(ApplyPageBreakRule);

                    #endregion
                }
                // Three XRLine controls each get a different handler: HideEmptyRowGroup,
                // HideEmptyRowGroupUnlessZone and HideHiddenRows. The lines are found separately,
                // so a layout may contain any of them or none.
                var groupLine = (XRLine)offerRowsReport.FindControl(StringTable.GetParameterName(1197205), false);
                if (groupLine != null)
                {
                    #region -- Eventi --
                    groupLine.BeforePrint += new BeforePrintEventHandler(HideEmptyRowGroup);

                    #endregion
                }
                var zoneGroupLine = (XRLine)offerRowsReport.FindControl(StringTable.GetParameterName(1197220), false);
                if (zoneGroupLine != null)
                {
                    #region -- Eventi --
                    zoneGroupLine.BeforePrint += new BeforePrintEventHandler(HideEmptyRowGroupUnlessZone);

                    #endregion
                }
                var hiddenRowsLine = (XRLine)offerRowsReport.FindControl(StringTable.GetParameterName(1197267), false);
                if (hiddenRowsLine != null)
                {
                    #region -- Eventi --
                    hiddenRowsLine.BeforePrint += new BeforePrintEventHandler(HideHiddenRows);

                    #endregion
                }
                // SetCellDescription writes to a table cell. It is a separate handler from
                // SetLabelDescription, which is attached to a label earlier.
                var descriptionCell = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1203732), false);
                if (descriptionCell != null)
                {
                    #region -- Eventi --
                    descriptionCell.BeforePrint += new BeforePrintEventHandler(SetCellDescription);

                    #endregion
                }
                var cell12 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1203570), false);
                if (cell12 != null)
                {
                    #region -- Eventi --
                    cell12.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                var cell13 = (XRTableCell)offerRowsReport.FindControl(StringTable.GetParameterName(1203613), false);
                if (cell13 != null)
                {
                    #region -- Eventi --
                    cell13.BeforePrint += new BeforePrintEventHandler(OnControlBeforePrint);

                    #endregion
                }
                // HideNonAccessoryPrices is shared by this label and the next one. The same rule
                // applies to both, each as it prints.
                var accessoryPriceLabel1 = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1203773), false);
                if (accessoryPriceLabel1 != null)
                {
                    #region -- Eventi --
                    accessoryPriceLabel1.BeforePrint += new BeforePrintEventHandler(HideNonAccessoryPrices);

                    #endregion
                }
                var accessoryPriceLabel2 = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1203830), false);
                if (accessoryPriceLabel2 != null)
                {
                    #region -- Eventi --
                    accessoryPriceLabel2.BeforePrint += new BeforePrintEventHandler(HideNonAccessoryPrices);

                    #endregion
                }

                // This label reuses SetUnitPriceText from the first price label. Any unit-price
                // formatting change therefore shows up in both places.
                var accessoryUnitPriceLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1203883), false);
                if (accessoryUnitPriceLabel != null)
                {
                    #region -- Eventi --
                    accessoryUnitPriceLabel.BeforePrint += new BeforePrintEventHandler(SetUnitPriceText);

                    #endregion
                }

                // This label reuses SetTotalPriceText in the same way as the unit-price label
                // above.
                var accessoryTotalPriceLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1203922), false);
                if (accessoryTotalPriceLabel != null)
                {
                    #region -- Eventi --
                    accessoryTotalPriceLabel.BeforePrint += new BeforePrintEventHandler(SetTotalPriceText);

                    #endregion
                }

                var formattedTable = (XRTable)offerRowsReport.FindControl(StringTable.GetParameterName(1203957), false);
                if (formattedTable != null)
                {
                    #region -- Eventi --
                    formattedTable.BeforePrint += new BeforePrintEventHandler(FormatOfferRow);

                    #endregion
                }
                var hiddenTable = (XRTable)offerRowsReport.FindControl(StringTable.GetParameterName(1204078), false);
                if (hiddenTable != null)
                {
                    #region -- Eventi --
                    hiddenTable.BeforePrint += new BeforePrintEventHandler(CancelHiddenTable);

                    #endregion
                }
                // SetRowTitleText is attached to a label that is separate from the description and
                // price labels above.
                var rowTitleLabel = (XRLabel)offerRowsReport.FindControl(StringTable.GetParameterName(1203982), false);
                if (rowTitleLabel != null)
                {
                    #region -- Eventi --
                    rowTitleLabel.BeforePrint += new BeforePrintEventHandler(SetRowTitleText);

                    #endregion
                }
                // CancelRowByNoteRule and CancelRowWithoutSupplierOrBrand are two row handlers
                // that are each used once in this constructor.
                var noteRuleRow = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1203422), false);
                if (noteRuleRow != null)
                {
                    #region -- Eventi --
                    noteRuleRow.BeforePrint += new BeforePrintEventHandler(CancelRowByNoteRule);

                    #endregion
                }
                var supplierOrBrandRow = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1203496), false);
                if (supplierOrBrandRow != null)
                {
                    #region -- Eventi --
                    supplierOrBrandRow.BeforePrint += new BeforePrintEventHandler(CancelRowWithoutSupplierOrBrand);

                    #endregion
                }
                // CancelTechnicalDataRow is attached to three rows, here and in the next two
                // blocks. Each row is tested on its own when it prints.
                var technicalDataRow1 = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1203513), false);
                if (technicalDataRow1 != null)
                {
                    #region -- Eventi --
                    technicalDataRow1.BeforePrint += new BeforePrintEventHandler(CancelTechnicalDataRow);

                    #endregion
                }
                var technicalDataRow2 = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1202812), false);
                if (technicalDataRow2 != null)
                {
                    #region -- Eventi --
                    technicalDataRow2.BeforePrint += new BeforePrintEventHandler(CancelTechnicalDataRow);

                    #endregion
                }
                var technicalDataRow3 = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1203530), false);
                if (technicalDataRow3 != null)
                {
                    #region -- Eventi --
                    technicalDataRow3.BeforePrint += new BeforePrintEventHandler(CancelTechnicalDataRow);

                    #endregion
                }
                // CancelPriceRow, CancelZoneOrConfigRow and CancelHiddenRow are each attached to a
                // single row.
                var priceRow = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1203458), false);
                if (priceRow != null)
                {
                    #region -- Eventi --
                    priceRow.BeforePrint += new BeforePrintEventHandler(CancelPriceRow);

                    #endregion
                }
                var zoneOrConfigRow = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1204025), false);
                if (zoneOrConfigRow != null)
                {
                    #region -- Eventi --
                    zoneOrConfigRow.BeforePrint += new BeforePrintEventHandler(CancelZoneOrConfigRow);

                    #endregion
                }
                var hiddenRow = (XRTableRow)offerRowsReport.FindControl(StringTable.GetParameterName(1204044), false);
                if (hiddenRow != null)
                {
                    #region -- Eventi --
                    hiddenRow.BeforePrint += new BeforePrintEventHandler(CancelHiddenRow);

                    #endregion
                }
                // The last two lines get different handlers: HideSeparatorLines on one, and
                // SetLineWidthByRowType on the other.
                var separatorLine = (XRLine)offerRowsReport.FindControl(StringTable.GetParameterName(1203638), false);
                if (separatorLine != null)
                {
                    #region -- Eventi --
                    separatorLine.BeforePrint += new BeforePrintEventHandler(HideSeparatorLines);

                    #endregion
                }
                var rowTypeLine = (XRLine)offerRowsReport.FindControl(StringTable.GetParameterName(1203665), false);
                if (rowTypeLine != null)
                {
                    #region -- Eventi --
                    rowTypeLine.BeforePrint += new BeforePrintEventHandler(SetLineWidthByRowType);

                    #endregion
                }
                #endregion
                #endregion

                // Stored only after every lookup and subscription has completed. If anything above
                // throws, this assignment is skipped, while the handlers that were already
                // attached stay in place.
                this.offerRowsReport = offerRowsReport;
            }
            catch (Exception ex)
            {
                // The exception goes to the log through WriteLog and is not rethrown. Construction
                // finishes normally, and the caller gets no sign that wiring stopped partway.
                new WriteLog().WriteToLog(StringTable.GetParameterName(1204105), "", ex, 1, true);
            }

            // Assigned outside the try block, so the flag is set whether or not wiring failed.
            // Handlers that read accessoryMode see the caller's value as soon as the constructor
            // returns.
            this.accessoryMode = accessoryMode;
        }
    }

}
