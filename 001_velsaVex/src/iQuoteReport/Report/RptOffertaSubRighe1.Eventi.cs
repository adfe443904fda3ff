/*
 * These BeforePrint handlers run per offer row (OffertaRiga) in a DevExpress sub-report and decide
 * whether each control prints and what type label it shows. Each handler casts its sender, takes
 * the current row from the owning report with GetCurrentRow, and reads flags from
 * _reportUtils.prt.SettingsOfferta. A handler hides its control by setting e.Cancel. The
 * _isSubReportAccessories field chooses which type-description flag applies: HasDescTipoAcc for
 * the accessory sub-report, HasDescTipo otherwise. GetTipoLabel turns a row type into a localized
 * label through GetEtichetta with the report culture, and every handler logs its exceptions
 * instead of letting them escape.
 */
namespace iQuoteReport.Report
{
    using System;
    using System.ComponentModel;

    using velsaVex.Models;

    using iQuoteReport.Structure;

    using DevExpress.XtraReports.UI;

    internal partial class RptOffertaSubRighe1Eventi : RptBaseEventi, IDisposable
    {
        #region EVENTS
        /// <summary>
        /// Gestisce l'azione di stampa delle label descrizione tipo
        /// </summary>
        private void LabelDescrizioneTipo_BeforePrint(Object sender, CancelEventArgs e)
        {
            // When an exception is caught, e.Cancel stays untouched, so the label still prints
            // with whatever text it already had.
            try
            {
                // The cast is direct, so this handler must be wired only to XRLabel controls; any
                // other sender throws and ends up in the catch.
                XRLabel label = (XRLabel)sender;

                OffertaRiga riga = (OffertaRiga)label.Report.GetCurrentRow();

                // Unlike the cell handler, this one never cancels: when the relevant flag is off
                // it sets the text to null, so the label prints empty. It also runs for zone, note
                // and configuration rows, because it has no row-type guard.
                if (this._isSubReportAccessories)
                    label.Text = this._reportUtils.prt.SettingsOfferta.HasDescTipoAcc ? this.GetTipoLabel(riga) : null;
                else
                    label.Text = this._reportUtils.prt.SettingsOfferta.HasDescTipo ? this.GetTipoLabel(riga) : null;
            }
            catch (Exception ex)
            {
                // The log code "04629" is the same in all four handlers of the EVENTS region.
                new WriteLog().WriteToLog("04629", String.Empty, ex, 1, true);
            }
        }

        /// <summary>
        /// Gestisce l'azione di stampa delle celle descrizione tipo
        /// </summary>
        private void CellaDescrizioneTipo_BeforePrint(Object sender, CancelEventArgs e)
        {
            try
            {
                XRTableCell cell = (XRTableCell)sender;

                OffertaRiga riga = (OffertaRiga)cell.Report.GetCurrentRow();

                // These five flags, plus a fixed false, go positionally into IsReportHidden, so
                // their order must match that method's parameters.
                bool hasArticoliEsistenti = this._reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasArticoliOpzionali = this._reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasArticoliAlternativi = this._reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAggiuntivi = this._reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = this._reportUtils.prt.SettingsOfferta.HasNote;

                // The cell is suppressed for any of three reasons: the row is a zone, note or
                // configuration; the type-description flag for this sub-report is off; or
                // IsReportHidden filters the row under the current settings. For example, with
                // _isSubReportAccessories true and HasDescTipoAcc false, every cell is cancelled
                // whatever the row.
                if (riga.IsZonaOrNotaOrConfigurazione ||
                    (this._isSubReportAccessories ? !this._reportUtils.prt.SettingsOfferta.HasDescTipoAcc : !this._reportUtils.prt.SettingsOfferta.HasDescTipo) ||
                    riga.IsReportHidden(hasArticoliEsistenti, hasArticoliOpzionali, hasArticoliAlternativi, hasCostiAggiuntivi, hasNote, false))
                {
                    // The return skips both the text assignment and the autoscaling for a
                    // cancelled cell.
                    e.Cancel = true;
                    return;
                }

                // Once past the guard, the chosen flag is known to be true, so the text always
                // comes from GetTipoLabel. That text is still null for a type GetTipoLabel does
                // not list.
                if (this._isSubReportAccessories)
                    cell.Text = this._reportUtils.prt.SettingsOfferta.HasDescTipoAcc ? this.GetTipoLabel(riga) : null;
                else
                    cell.Text = this._reportUtils.prt.SettingsOfferta.HasDescTipo ? this.GetTipoLabel(riga) : null;

                // Autoscaling runs only when the offer settings enable it, and only after the text
                // has been assigned.
                if (this._reportUtils.prt.SettingsOfferta.AutoscaleEnabled)
                    AutoscaleControlText((XRControl)sender);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04629", String.Empty, ex, 1, true);
            }
        }

        /// <summary>
        /// Gestisce l'azione di stampa della riga descrizione tipo
        /// </summary>
        private void RowDescTipo_BeforePrint(Object sender, CancelEventArgs e)
        {
            try
            {
                // This row handler repeats the cell's three-way guard but sets no text, so the
                // whole row disappears under exactly the conditions that cancel the cell. Keep the
                // two guards identical when changing either one.
                XRTableRow row = (XRTableRow)sender;

                OffertaRiga riga = (OffertaRiga)row.Report.GetCurrentRow();

                bool hasArticoliEsistenti = this._reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasArticoliOpzionali = this._reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasArticoliAlternativi = this._reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAggiuntivi = this._reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = this._reportUtils.prt.SettingsOfferta.HasNote;

                if (riga.IsZonaOrNotaOrConfigurazione ||
                    (this._isSubReportAccessories ? !this._reportUtils.prt.SettingsOfferta.HasDescTipoAcc : !this._reportUtils.prt.SettingsOfferta.HasDescTipo) ||
                    riga.IsReportHidden(hasArticoliEsistenti, hasArticoliOpzionali, hasArticoliAlternativi, hasCostiAggiuntivi, hasNote, false))
                {
                    e.Cancel = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04629", String.Empty, ex, 1, true);
            }
        }

        /// <summary>
        /// Gestisce l'azione di stampa di una tabella
        /// </summary>
        private void TableLeftSide_BeforePrint(Object sender, CancelEventArgs e)
        {
            try
            {
                XRTable table = (XRTable)sender;

                OffertaRiga riga = (OffertaRiga)table.Report.GetCurrentRow();

                bool hasArticoliEsistenti = this._reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasArticoliOpzionali = this._reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasArticoliAlternativi = this._reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAggiuntivi = this._reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNote = this._reportUtils.prt.SettingsOfferta.HasNote;

                // Unlike the row and the cell, the table ignores HasDescTipo and HasDescTipoAcc.
                // It stays visible with the type description turned off, as long as the row is not
                // a zone, note or configuration and is not hidden by IsReportHidden.
                if (riga.IsZonaOrNotaOrConfigurazione || riga.IsReportHidden(hasArticoliEsistenti, hasArticoliOpzionali, hasArticoliAlternativi, hasCostiAggiuntivi, hasNote, false))
                {
                    e.Cancel = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04629", String.Empty, ex, 1, true);
            }
        }

        #endregion

        #region FUNCTIONS

        /// <summary>
        /// Restituisce l'etichetta di tipologia riga
        /// </summary>
        private string GetTipoLabel(OffertaRiga riga)
        {
            // A row with no type returns null, which the callers assign as empty text.
            if (riga.Tipo != null)
            {
                // The comparisons run top to bottom and the first match returns the label for its
                // key in _reportUtils.Culture. Any type not listed here falls through to the final
                // null.
                if (riga.Tipo == RowType.Accessory)
                    return this._reportUtils.GetEtichetta("RPT_Accessory", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Accessory_Alternative)
                    return this._reportUtils.GetEtichetta("RPT_AccessorioAlternativo", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Accessory_Alternative_Special)
                    return this._reportUtils.GetEtichetta("RPT_AccessorioAlternativoSpeciale", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Accessory_Existing)
                    return this._reportUtils.GetEtichetta("RPT_AccessorioEsistente", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Accessory_Optional)
                    return this._reportUtils.GetEtichetta("RPT_AccessorioOpzionale", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Accessory_Optional_Special)
                    return this._reportUtils.GetEtichetta("RPT_AccessorioOpzionaleSpeciale", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Accessory_Special)
                    return this._reportUtils.GetEtichetta("RPT_AccessorioSpeciale", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Accessory_AddingCost)
                    return this._reportUtils.GetEtichetta("RPT_AccessorioCostoAggiuntivo", this._reportUtils.Culture);
                // A plain Item uses a key with a different prefix from the other article types, so
                // a search for the RPT_ keys will not find it.
                if (riga.Tipo == RowType.Item)
                    return this._reportUtils.GetEtichetta("WIN_Toolbar_Articolo", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Item_Alternative)
                    return this._reportUtils.GetEtichetta("RPT_ArticoloAlternativo", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Item_Alternative_Special)
                    return this._reportUtils.GetEtichetta("RPT_ArticoloAlternativoSpeciale", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Item_Existing)
                    return this._reportUtils.GetEtichetta("RPT_ArticoloEsistente", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Item_Optional)
                    return this._reportUtils.GetEtichetta("RPT_ArticoloOpzionale", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Item_Optional_Special)
                    return this._reportUtils.GetEtichetta("RPT_ArticoloOpzionaleSpeciale", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Item_Special)
                    return this._reportUtils.GetEtichetta("RPT_ArticoloSpeciale", this._reportUtils.Culture);
                // Note and Area are handled here even though the cell handler cancels those rows
                // first. They can still reach this method through LabelDescrizioneTipo, which has
                // no row-type guard.
                if (riga.Tipo == RowType.Note)
                    return this._reportUtils.GetEtichetta("VM_TipoRigaOffertaView_Nota", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Shelf)
                    return this._reportUtils.GetEtichetta("RPT_Shelf", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Area)
                    return this._reportUtils.GetEtichetta("CAD_Zone", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Shelf_Alternative)
                    return this._reportUtils.GetEtichetta("RPT_ScaffaleAlternativo", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Shelf_Alternative_Special)
                    return this._reportUtils.GetEtichetta("RPT_ScaffaleAlternativoSpeciale", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Shelf_Existing)
                    return this._reportUtils.GetEtichetta("RPT_ScaffaleEsistente", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Shelf_Optional)
                    return this._reportUtils.GetEtichetta("RPT_ScaffaleOpzionale", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Shelf_Optional_Special)
                    return this._reportUtils.GetEtichetta("RPT_ScaffaleOpzionaleSpeciale", this._reportUtils.Culture);
                if (riga.Tipo == RowType.Shelf_Special)
                    return this._reportUtils.GetEtichetta("RPT_ScaffaleSpeciale", this._reportUtils.Culture);
            }

            // Returned both for a null Tipo and for an unmatched type, so callers cannot tell the
            // two cases apart.
            return null;
        }

        /// <summary>
        /// Gestisce l'azione di stampa della subbandadatitecnici
        /// </summary>
        private void SubBandDatiTecnici_BeforePrint(Object sender, CancelEventArgs e)
        {
            try
            {
                // Casting to the XRControl base lets this handler be attached to any control kind,
                // such as a sub-band, since it only needs Report.
                XRControl subband = (XRControl)sender;

                OffertaRiga riga = (OffertaRiga)subband.Report.GetCurrentRow();

                // Zone, note and configuration rows never show the technical-data sub-band.
                if (riga.IsZonaOrNotaOrConfigurazione)
                {
                    e.Cancel = true;
                    return;
                }
                else if (!riga.IsZonaOrNotaOrConfigurazione)
                {
                    // hasData starts false and each of the following checks can only raise it,
                    // never clear it.
                    bool hasData = false;

                    // A dimension counts only when it is both non-null and non-zero, so null and 0
                    // mean the same thing. For example, Larghezza 0, Profondita null and Altezza
                    // 850 set hasData to true because of Altezza alone.
                    if ((riga.Larghezza != null && riga.Larghezza != 0) || (riga.Profondita != null && riga.Profondita != 0) || (riga.Altezza != null && riga.Altezza != 0)) hasData = true;
                    if ((riga.PesoImballo != null && riga.PesoImballo != 0) || (riga.Peso != null && riga.Peso != 0) || (riga.VolumeImballo != null && riga.VolumeImballo != 0)) hasData = true;
                    // The power supply counts when its report text is non-empty; an empty string
                    // counts as absent, just like null.
                    if (!String.IsNullOrEmpty(riga.PowerSupplyForReport)) hasData = true;
                    // The four energy values follow the same rule: any single non-null, non-zero
                    // value is enough.
                    if ((riga.KwElettrico != null && riga.KwElettrico != 0) || (riga.KwGas != null && riga.KwGas != 0) || (riga.KwVapore != null && riga.KwVapore != 0) || (riga.KwRefrigerante != null && riga.KwRefrigerante != 0)) hasData = true;

                    // The sub-band is cancelled only when all eleven checked values are missing.
                    // The row prints if even one is present.
                    if (!hasData) e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                // This handler logs with "04630", unlike the "04629" used by the handlers in the
                // EVENTS region.
                new WriteLog().WriteToLog("04630", String.Empty, ex, 1, true);
            }
        }

        #endregion
    }
}
