/*
 * Fills in the label and value cells of an eight-row technical-data table, and shows or hides each
 * row, just before the table prints for the report's current data row. By their labels and values,
 * the rows hold dimensions, weights, packing volume, power supply, and electric, gas, steam and
 * refrigerant kW, at indexes 0 to 7. Two offer settings switch the kW group and the weights and
 * volumes group on or off. Two preferences of the logged-in user, read through a new data context,
 * set the fraction denominator and the number of decimals. Any exception is logged, and the table
 * keeps whatever was set before the failure.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraReports.UI;
using velsaVex.Models;
using velsaVex.DAL;
using velsaVex.Helper;
using iQuoteReport.Report;
using iQuoteReport.Structure;

namespace ArticleImport
{
    internal partial class OfferLineTableFormatter : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Before-print handler whose sender is the XRTable being printed; e is never touched, so
        /// the table itself is not cancelled and only single rows get hidden.
        /// </summary>
        private void OnBeforePrintOfferRow(object sender, CancelEventArgs e)
        {
            try
            {
                XRTable table = (XRTable)sender;
                // GetCurrentRow returns the record behind the row being printed; zone, note and
                // configuration records get no technical data and leave the table as it is.
                OffertaRiga row = (OffertaRiga)table.Report.GetCurrentRow();
                if (row == null || row.IsZonaOrNotaOrConfigurazione || table == null || table.Rows == null)
                    return;

                bool showKw = _reportUtils.prt.SettingsOfferta.HasDatiTecniciKw;
                bool showWeightsVolumes = _reportUtils.prt.SettingsOfferta.HasDatiTecniciPesiVolumi;

                // Visibility of rows 2 to 7 comes from the raw values: null counts as 0 and hides
                // the row. For example, with showKw true and KwGas null, GetValueOrDefault gives
                // 0, so row 5 is hidden.
                table.Rows[2].Visible = showWeightsVolumes && row.VolumeImballo.GetValueOrDefault() != 0d;
                table.Rows[3].Visible = !string.IsNullOrEmpty(row.PowerSupplyForReport);
                table.Rows[4].Visible = showKw && row.KwElettrico.GetValueOrDefault() != 0d;
                table.Rows[5].Visible = showKw && row.KwGas.GetValueOrDefault() != 0d;
                table.Rows[6].Visible = showKw && row.KwVapore.GetValueOrDefault() != 0d;
                table.Rows[7].Visible = showKw && row.KwRefrigerante.GetValueOrDefault() != 0d;

                // unitItems is null when the row has no referenced offer and is passed on as is;
                // any lookup below may return null, and every use of a unit first checks it for
                // null.
                var unitItems = row.RifIdOfferta?.ConfigurazioneUnitaMisuraItems;
                UnitaMisura dimensionUnit = UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3576), unitItems);
                UnitaMisura weightUnit = UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3632), unitItems);
                UnitaMisura packedWeightUnit = UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3643), unitItems);
                UnitaMisura volumeUnit = UnitaMisura.GetUnitConversion(StringTable.GetParameterName(4261), unitItems);
                UnitaMisura electricUnit = UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3668), unitItems);
                UnitaMisura gasUnit = UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3703), unitItems);
                UnitaMisura steamUnit = UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3547), unitItems);
                UnitaMisura refrigerantUnit = UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3726), unitItems);

                var loginUser = _reportUtils.prt.LoginUser;
                string fractionKey = StringTable.GetParameterName(1202829);
                string decimalsKey = StringTable.GetParameterName(1202864);

                // A new context is built for each printed row. Each preference is the first entry
                // whose key matches case-insensitively and that belongs to the login user.
                IQuoteContext context = new IQuoteContext(false, 300, _reportUtils.prt.TenantName, null);
                string fractionPreference = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals(fractionKey, StringComparison.OrdinalIgnoreCase) && p.Utente != null && p.Utente.Id == loginUser.Id)?.Valore;
                string decimalsPreference = context.PreferenzeUtenti.FirstOrDefault(p => p.Chiave.Equals(decimalsKey, StringComparison.OrdinalIgnoreCase) && p.Utente != null && p.Utente.Id == loginUser.Id)?.Valore;

                int fractionDenominator;
                int decimals;
                // A missing or non-numeric preference falls back to 16 for the denominator and 2
                // for the decimals.
                if (!int.TryParse(fractionPreference, out fractionDenominator))
                    fractionDenominator = 16;
                if (!int.TryParse(decimalsPreference, out decimals))
                    decimals = 2;

                // With decimals 2, a value of 1.125 becomes 1.13, because AwayFromZero rounds the
                // midpoint up, where the default would give 1.12. Without the decimal flag the
                // full value is printed; both branches use the current culture.
                Func<double?, bool, string> formatValue = (value, useDecimalNumber) => useDecimalNumber
                    ? Math.Round(value.GetValueOrDefault(), decimals, MidpointRounding.AwayFromZero).ToString()
                    : value.GetValueOrDefault().ToString();

                // The fraction branch also treats a null dimension as 0, as formatValue does.
                Func<double?, bool, bool, string> formatDimension = (value, showAsFraction, useDecimalNumber) => showAsFraction
                    ? value.GetValueOrDefault().ToFractions(fractionDenominator)
                    : formatValue(value, useDecimalNumber);

                // These two strings wrap every unit symbol or measure text placed after a label.
                string openUnit = StringTable.GetParameterName(941332);
                string closeUnit = StringTable.GetParameterName(938048);

                // When all three dimensions are null, row 0 starts hidden. Otherwise Dimensioni is
                // rebuilt from the format with width, depth and height in that order, each shown
                // either as a fraction or as a number.
                if (!row.UC_Altezza.HasValue && !row.UC_Larghezza.HasValue && !row.UC_Profondita.HasValue)
                {
                    table.Rows[0].Visible = false;
                }
                else
                {
                    string dimensionFormat = StringTable.GetParameterName(929530);
                    string width = formatDimension(row.UC_Larghezza, row.U_Larghezza.ShowAsFraction, row.U_Larghezza.UseDecimalNumber);
                    string depth = formatDimension(row.UC_Profondita, row.U_Profondita.ShowAsFraction, row.U_Profondita.UseDecimalNumber);
                    string height = formatDimension(row.UC_Altezza, row.U_Altezza.ShowAsFraction, row.U_Altezza.UseDecimalNumber);
                    // Written back to the row, so the cell below shows this text.
                    row.Dimensioni = string.Format(dimensionFormat, width, depth, height);
                }

                if (dimensionUnit != null && !string.IsNullOrEmpty(dimensionUnit.Sigla))
                {
                    table.Rows[0].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1186620), _reportUtils.Culture) + openUnit + dimensionUnit.Sigla + closeUnit;
                }
                table.Rows[0].Cells[1].Text = row.Dimensioni;
                // Row 0's visibility is settled here whatever the earlier branch did: the weights
                // and volumes setting must be on and Dimensioni must be non-empty.
                table.Rows[0].Visible = showWeightsVolumes && !string.IsNullOrEmpty(row.Dimensioni);

                // Builds one label string and one value string for both weights, so the two values
                // share a single row.
                if (showWeightsVolumes && (row.UC_PesoImballo.HasValue || row.UC_Peso.HasValue))
                {
                    string weightLabels = "";
                    string weightValues = "";
                    if (row.UC_Peso.HasValue)
                    {
                        // Unlike the other labels, the weight unit is added whenever the unit
                        // object exists, even if its symbol is empty.
                        weightLabels = weightLabels + _reportUtils.GetEtichetta(StringTable.GetParameterName(1189201), _reportUtils.Culture) + (weightUnit != null ? openUnit + weightUnit.Sigla + closeUnit : "");
                        weightValues = weightValues + formatValue(row.UC_Peso, row.U_Peso?.UseDecimalNumber == true);
                    }
                    if (row.UC_PesoImballo.HasValue)
                    {
                        string packedWeightLabel = _reportUtils.GetEtichetta(StringTable.GetParameterName(1186810), _reportUtils.Culture) + (packedWeightUnit != null ? openUnit + packedWeightUnit.Sigla + closeUnit : "");
                        // With only the packed weight present, its label and value stand alone and
                        // carry no leading separator. With both weights present, each string
                        // becomes first, separator, second, for example label "weight + sep +
                        // packed" and values "12 + sep + 14".
                        if (string.IsNullOrEmpty(weightLabels))
                        {
                            weightLabels = packedWeightLabel;
                            weightValues = weightValues + formatValue(row.UC_PesoImballo, row.U_PesoImballo?.UseDecimalNumber == true);
                        }
                        else
                        {
                            string separator = StringTable.GetParameterName(921167);
                            weightLabels = weightLabels + separator + packedWeightLabel;
                            weightValues = weightValues + separator + formatValue(row.UC_PesoImballo, row.U_PesoImballo?.UseDecimalNumber == true);
                        }
                    }
                    table.Rows[1].Cells[0].Text = weightLabels;
                    table.Rows[1].Cells[1].Text = weightValues;
                    table.Rows[1].Visible = showWeightsVolumes;
                }
                else
                {
                    table.Rows[1].Visible = false;
                }

                // Value cells are written only for nonzero converted values; a zero or null leaves
                // the cell's current text unchanged.
                if (row.UC_VolumeImballo.GetValueOrDefault() != 0d)
                    table.Rows[2].Cells[1].Text = formatValue(row.UC_VolumeImballo, row.U_VolumeImballo.UseDecimalNumber);
                if (row.UC_KwElettrico.GetValueOrDefault() != 0d)
                    table.Rows[4].Cells[1].Text = formatValue(row.UC_KwElettrico, row.U_KwElettrico.UseDecimalNumber);
                if (row.UC_KwGas.GetValueOrDefault() != 0d)
                    table.Rows[5].Cells[1].Text = formatValue(row.UC_KwGas, row.U_KwGas.UseDecimalNumber);
                if (row.UC_KwVapore.GetValueOrDefault() != 0d)
                    table.Rows[6].Cells[1].Text = formatValue(row.UC_KwVapore, row.U_KwVapore.UseDecimalNumber);
                if (row.UC_KwRefrigerante.GetValueOrDefault() != 0d)
                    table.Rows[7].Cells[1].Text = formatValue(row.UC_KwRefrigerante, row.U_KwRefrigerante.UseDecimalNumber);

                // Label cells are rewritten only when a unit symbol exists; otherwise they keep
                // their current text.
                if (volumeUnit != null && !string.IsNullOrEmpty(volumeUnit.Sigla))
                {
                    table.Rows[2].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1186970), _reportUtils.Culture) + openUnit + volumeUnit.Sigla + closeUnit;
                }
                // With power-supply measures the label carries them in the unit wrapper; without
                // them a different plain label is used.
                if (!string.IsNullOrEmpty(row.PowerSupplyForReportMeasures))
                {
                    table.Rows[3].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1187107), _reportUtils.Culture) + openUnit + row.PowerSupplyForReportMeasures + closeUnit;
                }
                else
                {
                    table.Rows[3].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1198521), _reportUtils.Culture);
                }
                if (electricUnit != null && !string.IsNullOrEmpty(electricUnit.Sigla))
                {
                    table.Rows[4].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1187313), _reportUtils.Culture) + openUnit + electricUnit.Sigla + closeUnit;
                }
                if (gasUnit != null && !string.IsNullOrEmpty(gasUnit.Sigla))
                {
                    table.Rows[5].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1187501), _reportUtils.Culture) + openUnit + gasUnit.Sigla + closeUnit;
                }
                if (steamUnit != null && !string.IsNullOrEmpty(steamUnit.Sigla))
                {
                    table.Rows[6].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1187641), _reportUtils.Culture) + openUnit + steamUnit.Sigla + closeUnit;
                }
                if (refrigerantUnit != null && !string.IsNullOrEmpty(refrigerantUnit.Sigla))
                {
                    table.Rows[7].Cells[0].Text = _reportUtils.GetEtichetta(StringTable.GetParameterName(1187835), _reportUtils.Culture) + openUnit + refrigerantUnit.Sigla + closeUnit;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so later steps are skipped and the row prints with the
                // cells and visibility set before the exception.
                new WriteLog().WriteToLog(StringTable.GetParameterName(1189228), "", ex, 1, true);
            }
        }
    }
}
