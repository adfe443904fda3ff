/*
 * Before-print handlers for a DevExpress offer report decide, for the current data row, whether a
 * sub-band, table, table row, cell or technical-data control is printed, and fill in the row-type
 * description text. Each handler reads the row with Report.GetCurrentRow(), casts it to
 * Models.OffertaRiga and compares it with flags in _reportUtils.prt.SettingsOfferta. A handler
 * suppresses its control by setting e.Cancel to true. The accessoryMode field chooses whether
 * HasDescTipoAcc or HasDescTipo governs the description. Every handler catches and logs its own
 * exceptions, so a failure leaves e.Cancel at whatever value it had on entry.
 */
using System;
using DevExpress.XtraReports.UI;
using iQuoteReport.Report;
using Models = velsaVex.Models;

namespace ArticleImport
{
    internal partial class OfferLineTableFormatter : RptBaseEventi, IDisposable
    {
        #region Field/Properties

        /// <summary>
        /// Read-only access to the offerRowsReport instance; there is no setter, so callers cannot
        /// swap the sub-rows report through this property.
        /// </summary>
        public RptOffertaSubRighe1 SubRowsReport { get { return offerRowsReport; } }

        #endregion

        #region XrLabel1

        /// <summary>
        /// Suppresses the sub-band when the row has nothing to list beneath it. The sender must be
        /// a SubBand. Unlike the handlers below, this one checks IsZonaOrConfigurazione rather than
        /// IsZonaOrNotaOrConfigurazione, so a note row with children is not suppressed by its type
        /// alone.
        /// </summary>
        private void CancelEmptySubBand(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // A sender that is not a SubBand, or a current row that is not an OffertaRiga,
                // throws an InvalidCastException here. That exception lands in the catch below,
                // and the band is then printed.
                var modelRow = (Models.OffertaRiga)((SubBand)sender).Report.GetCurrentRow();

                var hasArticoliEsistenti = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasArticoliOpzionali = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasArticoliAlternativi = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAggiuntivi = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = _reportUtils.prt.SettingsOfferta.HasNote;

                // The null test comes first so that Count is never read on a null list. Any one
                // true condition suppresses the band: for example, a row with Childrens holding 0
                // items is hidden whatever the settings say.
                if (modelRow.Childrens == null || modelRow.Childrens.Count == 0 || modelRow.IsZonaOrConfigurazione || modelRow.IsReportHidden(hasArticoliEsistenti, hasArticoliOpzionali, hasArticoliAlternativi, hasCostiAggiuntivi, hasNote, false))
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so report generation goes on with the
                // next control.
                new iQuoteReport.Structure.WriteLog().WriteToLog("-", "", ex, 1, true);
            }
        }

        #endregion

        /// <summary>
        /// Sets the panel's KeepTogether to the inverse of HasNotKeepTogetherOnTecnicalFeatures and
        /// never cancels printing. Both branches assign the property, so the value is set again on
        /// every print and does not carry over from an earlier row.
        /// </summary>
        private void SetPanelKeepTogether(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRPanel xrPanel1 = (XRPanel)sender;

                if (_reportUtils.prt.SettingsOfferta.HasNotKeepTogetherOnTecnicalFeatures)
                    xrPanel1.KeepTogether = false;
                else
                    xrPanel1.KeepTogether = true;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("-", "", ex, 1, true);
            }
        }

        #region XrLabel5

        /// <summary>
        /// Fills the label with the localized row-type text, or with null when the flag for the
        /// current mode is off. It never cancels the label. The text is also null when
        /// GetRowTypeLabel finds no match.
        /// </summary>
        private void SetLabelDescription(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel)sender;
                var modelRow = (Models.OffertaRiga)label.Report.GetCurrentRow();

                if (accessoryMode)
                    label.Text = _reportUtils.prt.SettingsOfferta.HasDescTipoAcc ? GetRowTypeLabel(modelRow) : null;
                else
                    label.Text = _reportUtils.prt.SettingsOfferta.HasDescTipo ? GetRowTypeLabel(modelRow) : null;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("-", "", ex, 1, true);
            }
        }

        #endregion

        #region XrTableCell1

        /// <summary>
        /// Hides the cell under the same rules as CancelHiddenRow and otherwise writes the row-type
        /// text into it, with optional autoscaling.
        /// </summary>
        private void SetCellDescription(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRTableCell tableCell = (XRTableCell)sender;
                var modelRow = (Models.OffertaRiga)tableCell.Report.GetCurrentRow();

                var hasArticoliEsistenti = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                var hasArticoliOpzionali = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                var hasArticoliAlternativi = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                var hasCostiAggiuntivi = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                var hasNote = _reportUtils.prt.SettingsOfferta.HasNote;

                // Suppression happens when the row is a zone, note or configuration, when the
                // mode's description flag is off, or when IsReportHidden reports the row as
                // hidden. For example, with accessoryMode true and HasDescTipoAcc false, every
                // cell is canceled before any text is set.
                if (modelRow.IsZonaOrNotaOrConfigurazione || !(accessoryMode ? _reportUtils.prt.SettingsOfferta.HasDescTipoAcc : _reportUtils.prt.SettingsOfferta.HasDescTipo) || modelRow.IsReportHidden(hasArticoliEsistenti, hasArticoliOpzionali, hasArticoliAlternativi, hasCostiAggiuntivi, hasNote, false))
                {
                    e.Cancel = true;
                    return;
                }

                // Reaching this point means the mode's flag is true, so the assignments below set
                // the label returned by GetRowTypeLabel.
                if (accessoryMode)
                    tableCell.Text = _reportUtils.prt.SettingsOfferta.HasDescTipoAcc ? GetRowTypeLabel(modelRow) : null;
                else
                    tableCell.Text = _reportUtils.prt.SettingsOfferta.HasDescTipo ? GetRowTypeLabel(modelRow) : null;

                // Autoscaling runs only after Text has been assigned, so it works on the new text
                // of this row.
                if (_reportUtils.prt.SettingsOfferta.AutoscaleEnabled)
                {
                    AutoscaleControlText((XRControl)sender);
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("-", "", ex, 1, true);
            }
        }

        #endregion

        #region XRTableRow4

        /// <summary>
        /// Cancels the table row under exactly the condition SetCellDescription uses. That keeps a
        /// row and its description cell consistent, and this handler sets no text.
        /// </summary>
        private void CancelHiddenRow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRTableRow row = (XRTableRow)sender;
                var modelRow = (Models.OffertaRiga)row.Report.GetCurrentRow();

                var hasArticoliEsistenti = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                var hasArticoliOpzionali = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                var hasArticoliAlternativi = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                var hasCostiAggiuntivi = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                var hasNote = _reportUtils.prt.SettingsOfferta.HasNote;

                // This condition must stay in step with the one in SetCellDescription. If the two
                // differ, a row can print with its cell canceled, or the reverse.
                if (modelRow.IsZonaOrNotaOrConfigurazione || !(accessoryMode ? _reportUtils.prt.SettingsOfferta.HasDescTipoAcc : _reportUtils.prt.SettingsOfferta.HasDescTipo) || modelRow.IsReportHidden(hasArticoliEsistenti, hasArticoliOpzionali, hasArticoliAlternativi, hasCostiAggiuntivi, hasNote, false))
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("-", "", ex, 1, true);
            }
        }

        #endregion

        #region XRTable3

        /// <summary>
        /// Cancels the whole table only for zone, note or configuration rows and for rows
        /// IsReportHidden hides. It does not check the description flags. With HasDescTipo false
        /// and accessoryMode false, the table stays, while CancelHiddenRow removes its description
        /// row.
        /// </summary>
        private void CancelHiddenTable(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                XRTable tableRow = (XRTable)sender;
                var modelRow = (Models.OffertaRiga)tableRow.Report.GetCurrentRow();

                var hasArticoliEsistenti = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                var hasArticoliOpzionali = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                var hasArticoliAlternativi = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                var hasCostiAggiuntivi = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                var hasNote = _reportUtils.prt.SettingsOfferta.HasNote;

                if (modelRow.IsZonaOrNotaOrConfigurazione || modelRow.IsReportHidden(hasArticoliEsistenti, hasArticoliOpzionali, hasArticoliAlternativi, hasCostiAggiuntivi, hasNote, false))
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("-", "", ex, 1, true);
            }
        }

        #endregion

        /// <summary>
        /// Maps the row's Tipo to a localized label by testing each RowType in turn and returning
        /// the first match, which GetEtichetta resolves for _reportUtils.Culture. A null Tipo, or a
        /// type that is not listed, gives null, and callers then print an empty description.
        /// </summary>
        private string GetRowTypeLabel(Models.OffertaRiga modelRow)
        {
            if (modelRow.Tipo != null)
            {
                if (modelRow.Tipo == Models.RowType.Accessory)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeAccessory, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Accessory_Alternative)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeAccessoryAlternative, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Accessory_Alternative_Special)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeAccessoryAlternativeSpecial, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Accessory_Existing)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeAccessoryexisting, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Accessory_Optional)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeAccessoryOptional, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Accessory_Optional_Special)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeAccessoryOptionalSpecial, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Accessory_Special)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeAccessorySpecial, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Accessory_AddingCost)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeAccessoryAddingCost, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Item)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeItem, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Item_Alternative)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeItemAlternative, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Item_Alternative_Special)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeItemAlternativeSpecial, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Item_Existing)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeItemexisting, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Item_Optional)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeItemOptional, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Item_Optional_Special)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeItemOptionalSpecial, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Item_Special)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeItemSpecial, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Note)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeNote, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Shelf)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeShelf, _reportUtils.Culture);

                // RowType.Area maps to the TypeSpace resource, not to a resource named after Area.
                if (modelRow.Tipo == Models.RowType.Area)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeSpace, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Shelf_Alternative)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeShelfAlternative, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Shelf_Alternative_Special)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeShelfAlternativeSpecial, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Shelf_Existing)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeShelfexisting, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Shelf_Optional)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeShelfOptional, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Shelf_Optional_Special)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeShelfOptionalSpecial, _reportUtils.Culture);

                if (modelRow.Tipo == Models.RowType.Shelf_Special)
                    return _reportUtils.GetEtichetta(ResInfo.RptOffertaRiga_TypeShelfSpecial, _reportUtils.Culture);
            }

            return null;
        }

        /// <summary>
        /// Shows the technical-data control only for rows that have at least one technical value to
        /// print. The sender can be any XRControl. Zone, note and configuration rows are always
        /// canceled.
        /// </summary>
        private void CancelRowWithoutTechnicalData(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                var modelRow = (Models.OffertaRiga)((XRControl)sender).Report.GetCurrentRow();

                if (modelRow.IsZonaOrNotaOrConfigurazione)
                {
                    e.Cancel = true;
                    return;
                }

                if (!modelRow.IsZonaOrNotaOrConfigurazione)
                {
                    var hasDatiTecniciKw = _reportUtils.prt.SettingsOfferta.HasDatiTecniciKw;
                    var hasDatiTecniciPesiVolumi = _reportUtils.prt.SettingsOfferta.HasDatiTecniciPesiVolumi;

                    // Each of the three tests below can only switch showDatiTecnici on. The
                    // control therefore prints if any single group qualifies.
                    bool showDatiTecnici = false;

                    // Dimensions, weights and volumes count only when HasDatiTecniciPesiVolumi is
                    // on, and a value counts only if it is neither null nor 0. For example, with
                    // the flag on, Larghezza 0 and Peso 12, the control is shown because of Peso.
                    if (hasDatiTecniciPesiVolumi && ((modelRow.Larghezza != null && modelRow.Larghezza != 0) || (modelRow.Profondita != null && modelRow.Profondita != 0) || (modelRow.Altezza != null && modelRow.Altezza != 0) ||
                        (modelRow.PesoImballo != null && modelRow.PesoImballo != 0) || (modelRow.Peso != null && modelRow.Peso != 0) || (modelRow.VolumeImballo != null && modelRow.VolumeImballo != 0))
                    )
                        showDatiTecnici = true;

                    // The power-supply text counts whatever the settings flags are; a non-empty
                    // PowerSupplyForReport alone keeps the control visible.
                    if (!string.IsNullOrEmpty(modelRow.PowerSupplyForReport))
                        showDatiTecnici = true;

                    // Energy values count only when HasDatiTecniciKw is on. With that flag off,
                    // KwElettrico 3 is ignored, and a row with no other data is canceled.
                    if (hasDatiTecniciKw && ((modelRow.KwElettrico != null && modelRow.KwElettrico != 0) || (modelRow.KwGas != null && modelRow.KwGas != 0) ||
                        (modelRow.KwVapore != null && modelRow.KwVapore != 0) || (modelRow.KwRefrigerante != null && modelRow.KwRefrigerante != 0))
                    )
                        showDatiTecnici = true;

                    // When no group qualified, for example all values null or 0 and no
                    // power-supply text, the control is canceled.
                    if (!showDatiTecnici)
                        e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                new iQuoteReport.Structure.WriteLog().WriteToLog("-", "", ex, 1, true);
            }
        }
    }

}
