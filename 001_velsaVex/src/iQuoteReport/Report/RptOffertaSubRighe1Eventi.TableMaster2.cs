/*
 * Fills in and lays out the technical-data row of a DevExpress table once for each offer line
 * printed. It handles only real product lines: zone, note and configuration lines leave the table
 * as it was. For each line it does three things in order. First it shows or hides label/value cell
 * pairs in "RowTech2", one pair per value the line may or may not have. Then it builds the value
 * texts for dimensions, weight, volume and powers, using the offer's unit-of-measure settings and
 * the user's number-format preferences. Last it sizes every cell from the visibility and text just
 * set, so moving steps around would size cells from stale state.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using velsaVex.Helper;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;

namespace iQuoteReport.Report
{
    partial class RptOffertaSubRighe1Eventi : RptBaseEventi, IDisposable
    {
        #region TableMaster2

        /// <summary>
        /// BeforePrint handler, raised once per printed record before the table is rendered; any
        /// exception is logged and swallowed so the report keeps printing.
        /// </summary>
        private void TableMaster2_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                // The sender is the table itself, and the current record is read from its owning
                // report.
                XRTable _TableMaster2 = ((XRTable)sender);
                // A current record that is not an OffertaRiga throws here; the catch below logs it
                // and skips the row.
                OffertaRiga _row = (OffertaRiga)_TableMaster2.Report.GetCurrentRow();
                // Zone, note and configuration lines carry no technical data, so the whole block
                // is skipped and the cells keep whatever state the previous record left.
                if ((_row != null) && (!_row.IsZonaOrNotaOrConfigurazione) && (_TableMaster2 != null) && (_TableMaster2.Rows != null))
                {
                    #region Technical data visibility

                    // "RowTech2" holds label/value cells in pairs: each even index is a label and
                    // the next odd index is its value. Here volume controls cells 4-5, power
                    // supply 6-7, electric 8-9, gas 10-11, steam 12-13 and refrigerant 14-15.
                    if(_row.VolumeImballo == null || _row.VolumeImballo == 0)
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[4].Visible = false;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[5].Visible = false;
                    }
                    else
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[4].Visible = true;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[5].Visible = true;
                    }
                    // The power-supply pair is shown whenever the report string has any text; its
                    // value text is not assigned in this handler.
                    if (string.IsNullOrEmpty(_row.PowerSupplyForReport))
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[6].Visible = false;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[7].Visible = false;
                    }
                    else
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[6].Visible = true;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[7].Visible = true;
                    }
                    // Zero counts as missing, so a line with 0 electric power hides the pair
                    // rather than printing "0".
                    if (_row.KwElettrico == null || _row.KwElettrico == 0)
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[8].Visible = false;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[9].Visible = false;
                    }
                    else
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[8].Visible = true;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[9].Visible = true;
                    }
                    // Gas power follows the same null-or-zero rule, here for cells 10-11.
                    if (_row.KwGas == null || _row.KwGas == 0)
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[10].Visible = false;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[11].Visible = false;
                    }
                    else
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[10].Visible = true;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[11].Visible = true;
                    }
                    // Steam consumption follows the same rule for cells 12-13.
                    if (_row.KwVapore == null || _row.KwVapore == 0)
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[12].Visible = false;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[13].Visible = false;
                    }
                    else
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[12].Visible = true;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[13].Visible = true;
                    }
                    // Refrigerant power follows the same rule for cells 14-15; all visibility here
                    // is decided from the raw fields, not the converted UC_ values used for the
                    // texts below.
                    if (_row.KwRefrigerante == null || _row.KwRefrigerante == 0)
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[14].Visible = false;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[15].Visible = false;
                    }
                    else
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[14].Visible = true;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[15].Visible = true;
                    }

                    #endregion

                    #region for other Reports

                    // Defaults, used when the user has no stored preference or it does not parse:
                    // 16 for fraction precision and 2 decimal places.
                    int FractionPrecision = 16;
                    int DecimalNumberUM = 2;

                    // Each unit lookup is keyed by a tag plus the offer's unit configuration; only
                    // the Sigla of each result is used, as the unit suffix after a value.
                    UnitaMisura U_UmLarghezza = UnitaMisura.GetUnitConversion("#Larghezza", _row.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                    UnitaMisura U_UmPeso = UnitaMisura.GetUnitConversion("#Peso", _row.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                    UnitaMisura U_UmPesoImballo = UnitaMisura.GetUnitConversion("#PesoImballo", _row.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                    UnitaMisura U_UmVolumeImballo = UnitaMisura.GetUnitConversion("#VolumeImballo", _row.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                    UnitaMisura U_UmKwElettrico = UnitaMisura.GetUnitConversion("#PotenzaElettrica", _row.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                    UnitaMisura U_UmKwGas = UnitaMisura.GetUnitConversion("#PotenzaGas", _row.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                    UnitaMisura U_UmKwVapore = UnitaMisura.GetUnitConversion("#ConsumoVapore", _row.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                    UnitaMisura U_UmKwRefrigerante = UnitaMisura.GetUnitConversion("#PotenzaRefrigerante", _row.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

                    #region Preferenze Utente
                    // User preferences override the defaults above for the logged-in user of this
                    // print.
                    LoginUser User = _reportUtils.prt.LoginUser;
                    {
                        FractionPrecision = 16;
                        DecimalNumberUM = 2;
                        #region FractionPrecision
                        // A new context is created on each call, so both preferences are queried
                        // from the database for every printed line.
                        velsaVex.DAL.IQuoteContext context = new velsaVex.DAL.IQuoteContext();
                        // Keys match case-insensitively and must belong to this user. A missing
                        // entry yields null, TryParse then fails, and the default stays in place.
                        string _FractionPrecision = context.PreferenzeUtenti.FirstOrDefault(a => a.Chiave.Equals("FractionPrecision", StringComparison.OrdinalIgnoreCase) && a.Utente != null && a.Utente.Id == User.Id)?.Valore;
                        string _DecimalNumberUM = context.PreferenzeUtenti.FirstOrDefault(a => a.Chiave.Equals("DecimalNumberUM", StringComparison.OrdinalIgnoreCase) && a.Utente != null && a.Utente.Id == User.Id)?.Valore;
                        if (int.TryParse(_FractionPrecision, out int _parsedFractionPrecision))
                            FractionPrecision = _parsedFractionPrecision;
                        if (int.TryParse(_DecimalNumberUM, out int _parsedDecimalNumberUM))
                            DecimalNumberUM = _parsedDecimalNumberUM;
                        #endregion
                    }
                    #endregion

                    ((XRTableRow)_TableMaster2.Rows[0]).Visible = true;
                    // Row 0 is hidden only when all three dimensions are null. Otherwise
                    // Dimensioni is rebuilt as width x depth x height followed by the width unit.
                    // Each value is printed as a fraction, rounded to DecimalNumberUM places
                    // (AwayFromZero, so 12.125 at 2 places gives 12.13), or printed raw. A missing
                    // single dimension prints as 0, for example "60x0x85 mm".
                    if ((_row.UC_Altezza == null) && (_row.UC_Larghezza == null) && (_row.UC_Profondita == null))
                        ((XRTableRow)_TableMaster2.Rows[0]).Visible = false;
                    else
                        _row.Dimensioni = string.Format("{0}x{1}x{2} {3}",
                                (!_row.U_Larghezza.ShowAsFraction ? (!_row.U_Larghezza.UseDecimalNumber ? _row.UC_Larghezza.GetValueOrDefault().ToString() : Math.Round(_row.UC_Larghezza.GetValueOrDefault(), DecimalNumberUM, MidpointRounding.AwayFromZero).ToString()) : _row.UC_Larghezza.GetValueOrDefault().ToFractions(FractionPrecision)),
                                (!_row.U_Profondita.ShowAsFraction ? (!_row.U_Profondita.UseDecimalNumber ? _row.UC_Profondita.GetValueOrDefault().ToString() : Math.Round(_row.UC_Profondita.GetValueOrDefault(), DecimalNumberUM, MidpointRounding.AwayFromZero).ToString()) : _row.UC_Profondita.GetValueOrDefault().ToFractions(FractionPrecision)),
                                (!_row.U_Altezza.ShowAsFraction ? (!_row.U_Altezza.UseDecimalNumber ? _row.UC_Altezza.GetValueOrDefault().ToString() : Math.Round(_row.UC_Altezza.GetValueOrDefault(), DecimalNumberUM, MidpointRounding.AwayFromZero).ToString()) : _row.UC_Altezza.GetValueOrDefault().ToFractions(FractionPrecision)),
                                U_UmLarghezza.Sigla ?? ""
                            );
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[1].Text = _row.Dimensioni;
                    // When all dimensions are null, Dimensioni is not rebuilt above, so this pair
                    // follows whatever value the line already holds.
                    if (string.IsNullOrEmpty(_row.Dimensioni))
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[0].Visible = false;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[1].Visible = false;
                    }
                    else
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[0].Visible = true;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[1].Visible = true;
                    }

                    // The weight pair is hidden only when both net and packed weight are null.
                    if ((_row.UC_PesoImballo == null) && (_row.UC_Peso == null))
                    {
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[2].Visible = false;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[3].Visible = false;
                    }
                    else
                    {
                        // Produces "net unit", "packed unit", or "net unit/packed unit" when both
                        // exist, e.g. "80 kg/95 kg"; each part carries its own unit suffix.
                        string _txt = "";
                        if (_row.UC_Peso != null)
                        {
                            // A null U_Peso counts as not using decimals, so the raw value is
                            // printed unrounded.
                            _txt += (_row.U_Peso?.UseDecimalNumber != true ? _row.UC_Peso.GetValueOrDefault().ToString() : Math.Round(_row.UC_Peso.GetValueOrDefault(), DecimalNumberUM, MidpointRounding.AwayFromZero).ToString());
                            _txt += " " + (U_UmPeso?.Sigla ?? "");
                        }
                        if (_row.UC_PesoImballo != null)
                        {
                            // An empty text here means no net weight was written, so the packed
                            // weight is printed without the leading slash.
                            if (string.IsNullOrEmpty(_txt))
                            {
                                _txt += (_row.U_PesoImballo?.UseDecimalNumber != true ? _row.UC_PesoImballo.GetValueOrDefault().ToString() : Math.Round(_row.UC_PesoImballo.GetValueOrDefault(), DecimalNumberUM, MidpointRounding.AwayFromZero).ToString());
                                _txt += " " + (U_UmPesoImballo?.Sigla ?? "");
                            }
                            else
                            {
                                // The slash joins packed weight to net weight; the separator stays
                                // inside the text so the fitted width below includes it.
                                _txt += "/" + (_row.U_PesoImballo?.UseDecimalNumber != true ? _row.UC_PesoImballo.GetValueOrDefault().ToString() : Math.Round(_row.UC_PesoImballo.GetValueOrDefault(), DecimalNumberUM, MidpointRounding.AwayFromZero).ToString());
                                _txt += " " + (U_UmPesoImballo?.Sigla ?? "");
                            }
                        }
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[3].Text = _txt;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[2].Visible = true;
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[3].Visible = true;
                    }

                    // Value text is written only for a non-zero converted value. Otherwise the
                    // cell keeps its previous text, which matters only if the raw field made the
                    // pair visible above.
                    if ((_row.UC_VolumeImballo != null) && (_row.UC_VolumeImballo != 0))
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[5].Text = (!_row.U_VolumeImballo.UseDecimalNumber ? _row.UC_VolumeImballo.GetValueOrDefault().ToString() : Math.Round(_row.UC_VolumeImballo.GetValueOrDefault(), DecimalNumberUM, MidpointRounding.AwayFromZero).ToString()) + " " + (U_UmVolumeImballo.Sigla ?? "");

                    // Electric power text goes into the value cell of the 8-9 pair, rounded as for
                    // the other values when UseDecimalNumber is set.
                    if ((_row.UC_KwElettrico != null) && (_row.UC_KwElettrico != 0))
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[9].Text = (!_row.U_KwElettrico.UseDecimalNumber ? _row.UC_KwElettrico.GetValueOrDefault().ToString() : Math.Round(_row.UC_KwElettrico.GetValueOrDefault(), DecimalNumberUM, MidpointRounding.AwayFromZero).ToString()) + " " + (U_UmKwElettrico.Sigla ?? "");

                    // Gas power text goes into cell 11, following the same rules.
                    if ((_row.UC_KwGas != null) && (_row.UC_KwGas != 0))
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[11].Text = (!_row.U_KwGas.UseDecimalNumber ? _row.UC_KwGas.GetValueOrDefault().ToString() : Math.Round(_row.UC_KwGas.GetValueOrDefault(), DecimalNumberUM, MidpointRounding.AwayFromZero).ToString()) + " " + (U_UmKwGas.Sigla ?? "");

                    // Steam consumption text goes into cell 13, following the same rules.
                    if ((_row.UC_KwVapore != null) && (_row.UC_KwVapore != 0))
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[13].Text = (!_row.U_KwVapore.UseDecimalNumber ? _row.UC_KwVapore.GetValueOrDefault().ToString() : Math.Round(_row.UC_KwVapore.GetValueOrDefault(), DecimalNumberUM, MidpointRounding.AwayFromZero).ToString()) + " " + (U_UmKwVapore.Sigla ?? "");

                    // Refrigerant power text goes into cell 15, following the same rules.
                    if ((_row.UC_KwRefrigerante != null) && (_row.UC_KwRefrigerante != 0))
                        ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[15].Text = (!_row.U_KwRefrigerante.UseDecimalNumber ? _row.UC_KwRefrigerante.GetValueOrDefault().ToString() : Math.Round(_row.UC_KwRefrigerante.GetValueOrDefault(), DecimalNumberUM, MidpointRounding.AwayFromZero).ToString()) + " " + (U_UmKwRefrigerante.Sigla ?? "");
                    #endregion

                    // BeginInit/EndInit bracket the width changes so the table lays its cells out
                    // once, with all new widths applied together. Hidden cells get width 0, so
                    // visible pairs close up with no gaps. Visible labels get a fixed 16
                    // (dimensions) or 25. Visible values get the width needed to fit their current
                    // text in the default brick style, measured in the report's unit. Widths
                    // therefore depend on the Visible and Text values set earlier in this handler.
                    _TableMaster2.BeginInit();

                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[0].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[0].Visible ? 16 : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[1].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[1].Visible ? BestSizeEstimator.GetBoundsToFitText(((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[1].Text?.ToString() ?? "", BrickStyle.CreateDefault(), ((XtraReport)_TableMaster2.Report).ReportUnit).Width : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[2].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[2].Visible ? 25 : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[3].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[3].Visible ? BestSizeEstimator.GetBoundsToFitText(((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[3].Text?.ToString() ?? "", BrickStyle.CreateDefault(), ((XtraReport)_TableMaster2.Report).ReportUnit).Width : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[4].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[4].Visible ? 25 : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[5].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[5].Visible ? BestSizeEstimator.GetBoundsToFitText(((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[5].Text?.ToString() ?? "", BrickStyle.CreateDefault(), ((XtraReport)_TableMaster2.Report).ReportUnit).Width : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[6].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[6].Visible ? 25 : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[7].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[7].Visible ? BestSizeEstimator.GetBoundsToFitText(((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[7].Text?.ToString() ?? "", BrickStyle.CreateDefault(), ((XtraReport)_TableMaster2.Report).ReportUnit).Width : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[8].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[8].Visible ? 25 : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[9].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[9].Visible ? BestSizeEstimator.GetBoundsToFitText(((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[9].Text?.ToString() ?? "", BrickStyle.CreateDefault(), ((XtraReport)_TableMaster2.Report).ReportUnit).Width : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[10].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[10].Visible ? 25 : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[11].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[11].Visible ? BestSizeEstimator.GetBoundsToFitText(((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[11].Text?.ToString() ?? "", BrickStyle.CreateDefault(), ((XtraReport)_TableMaster2.Report).ReportUnit).Width : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[12].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[12].Visible ? 25 : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[13].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[13].Visible ? BestSizeEstimator.GetBoundsToFitText(((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[13].Text?.ToString() ?? "", BrickStyle.CreateDefault(), ((XtraReport)_TableMaster2.Report).ReportUnit).Width : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[14].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[14].Visible ? 25 : 0;
                    ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[15].WidthF = ((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[15].Visible ? BestSizeEstimator.GetBoundsToFitText(((XRTableRow)_TableMaster2.Rows["RowTech2"]).Cells[15].Text?.ToString() ?? "", BrickStyle.CreateDefault(), ((XtraReport)_TableMaster2.Report).ReportUnit).Width : 0;

                    // Layout is recalculated here with the widths set above.
                    _TableMaster2.EndInit();
                }
            }
            catch (Exception ex)
            {
                // The error code identifies this handler in the log; the table keeps whatever
                // partial visibility, text and width changes were made before the failure.
                new Structure.WriteLog().WriteToLog("04631", "", ex, 1, true);
            }
        }
        #endregion
    }
}
