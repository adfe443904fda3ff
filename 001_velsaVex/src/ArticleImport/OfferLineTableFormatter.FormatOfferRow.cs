/*
 * Fills in and lays out a report table of technical data for each offer line as the report prints
 * it. The handler reads the report's current OffertaRiga and, for rows that are not zone, note or
 * configuration lines, shows or hides pairs of cells in one named table row. Visibility depends on
 * which values are present. It then writes dimension, weight, volume and power texts, using unit
 * symbols from the offer's unit configuration and number formats from the logged-in user's
 * preferences. Report-level settings can then hide whole groups of cells. Last, it sizes every
 * cell from its final visibility and text. Any exception is logged and swallowed, so the table
 * still prints with whatever state was set before the failure.
 */
#pragma warning disable 1591 // Suppress "missing XML commentary" warning

using System;
using System.Linq;
using velsaVex.Helper;

namespace ArticleImport {
	internal partial class OfferLineTableFormatter : iQuoteReport.Report.RptBaseEventi, System.IDisposable {
		/// <summary>
		/// Event handler with CancelEventArgs for a report table. The sender must be an XRTable and
		/// the report's current row an OffertaRiga. If either cast fails, the exception goes to the
		/// catch at the end. The argument e is never read or changed, so the table is never
		/// cancelled from here.
		/// </summary>
		private void FormatOfferRow(object sender, System.ComponentModel.CancelEventArgs e) {
			// The whole body sits in one try block, so a failure at any step stops the remaining
			// steps for this row only; it does not stop the print run.
			try {
				DevExpress.XtraReports.UI.XRTable table = ((DevExpress.XtraReports.UI.XRTable)(sender));

				// GetCurrentRow returns the data object of the record being printed. A null row
				// skips all formatting, and the table then shows whatever cell state it already
				// had.
				velsaVex.Models.OffertaRiga offerLine = ((velsaVex.Models.OffertaRiga)(((DevExpress.XtraReports.UI.XRControl)(table)).Report.GetCurrentRow()));
				if ((offerLine != null)) {
					// DATI TECNICI
					if ((!offerLine.IsZonaOrNotaOrConfigurazione && (null != table))) {
						if ((null != table.Rows)) {
							// These locals are filled in step by step below. The unit symbols and
							// format settings must all be ready before any text is built.
							int fractionDenominator, decimalDigits;
							velsaVex.Models.UnitaMisura dimensionUnit, weightUnit, packageWeightUnit, packageVolumeUnit, electricPowerUnit, gasPowerUnit, steamPowerUnit, refrigerantPowerUnit;
							velsaVex.DAL.IQuoteContext context;
							string fractionPreference;
							// Cells 4 and 5 of the named row show only when VolumeImballo has a
							// value other than zero. A null VolumeImballo compares unequal to 0,
							// so the HasValue test is what hides the null case. The text of cell 5
							// is set further down, based on UC_VolumeImballo.
							if ((((offerLine.VolumeImballo == 0)
										|| !offerLine.VolumeImballo.HasValue) 
										|| !offerLine.VolumeImballo.HasValue)) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[4])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[5])).Visible = false;
							}
							else {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[4])).Visible = true;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[5])).Visible = true;
							}
							// Cells 6 and 7 show only when PowerSupplyForReport is neither null
							// nor empty. This method changes only their visibility and width,
							// never their text.
							if ((string.IsNullOrEmpty(offerLine.PowerSupplyForReport))) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[6])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[7])).Visible = false;
							}
							else {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[6])).Visible = true;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[7])).Visible = true;
							}
							// Cells 8 and 9 follow KwElettrico: they are hidden when it is null or
							// 0 and shown otherwise. Later lines may still hide them through the
							// power-data setting.
							if (((((offerLine.KwElettrico == 0) || !offerLine.KwElettrico.HasValue) || !offerLine.KwElettrico.HasValue) 
										|| !offerLine.KwElettrico.HasValue)) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[8])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[9])).Visible = false;
							}
							else {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[8])).Visible = true;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[9])).Visible = true;
							}
							// Cells 10 and 11 follow KwGas under the same rule: hidden when it is
							// null or 0, shown otherwise.
							if (((((offerLine.KwGas == 0) || !offerLine.KwGas.HasValue) || !offerLine.KwGas.HasValue) 
										|| !offerLine.KwGas.HasValue)) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[10])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[11])).Visible = false;
							}
							else {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[10])).Visible = true;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[11])).Visible = true;
							}
							// Cells 12 and 13 follow KwVapore: hidden when it is null or 0, shown
							// otherwise.
							if (((((offerLine.KwVapore == 0) || !offerLine.KwVapore.HasValue) || !offerLine.KwVapore.HasValue) 
										|| !offerLine.KwVapore.HasValue)) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[12])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[13])).Visible = false;
							}
							else {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[12])).Visible = true;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[13])).Visible = true;
							}
							// Cells 14 and 15 follow KwRefrigerante: hidden when it is null or 0,
							// shown otherwise.
							if (((((offerLine.KwRefrigerante == 0) || !offerLine.KwRefrigerante.HasValue) || !offerLine.KwRefrigerante.HasValue) 
										|| !offerLine.KwRefrigerante.HasValue)) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[14])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[15])).Visible = false;
							}
							else {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[14])).Visible = true;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[15])).Visible = true;
							}
							// Start values for the fraction denominator and the rounding digits. A
							// user preference overrides them only when it parses as an int.
							fractionDenominator = 16;
							decimalDigits = 2;
							// Each unit is looked up from the offer's unit configuration. When
							// RifIdOfferta is null, a null collection is passed. A missing weight
							// or package weight unit leaves its symbol empty. Any other lookup
							// that returns null makes the later Sigla access throw, and the catch
							// below logs it and skips the rest of this row's formatting.
							dimensionUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3576), offerLine.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
							// The weight and package-weight units are later read through ?. and so
							// tolerate null. Every other unit here is read with a plain .Sigla.
							weightUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3632), offerLine.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
							packageWeightUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3643), offerLine.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
							packageVolumeUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(4261), offerLine.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
							electricPowerUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3668), offerLine.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
							gasPowerUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3703), offerLine.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
							steamPowerUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3547), offerLine.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
							refrigerantPowerUnit = velsaVex.Models.UnitaMisura.GetUnitConversion(StringTable.GetParameterName(3726), offerLine.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

							// The id of the logged-in user selects which preference records apply
							// below.
							var loginUser = _reportUtils.prt.LoginUser;
							// The defaults are set again just before the preference lookup, so 16
							// and 2 are the values in force when no preference parses.
							fractionDenominator = 16;
							decimalDigits = 2;

							// A new data context is opened for each printed row, and it is used
							// only for the two preference queries that follow.
							context = new velsaVex.DAL.IQuoteContext(false, 300, null, null);

							// Takes the Valore of the first preference whose key matches
							// StringTable entry 1202829, ignoring case, and whose user is the
							// logged-in one. With no match the result is null.
							fractionPreference = context.PreferenzeUtenti.Where(c =>
											c.Chiave.Equals(StringTable.GetParameterName(1202829), StringComparison.OrdinalIgnoreCase)
												&& c.Utente != null && c.Utente.Id == loginUser.Id)
										.FirstOrDefault()?.Valore;

							// The same lookup with key 1202864 gives the number of decimal digits
							// used by every Math.Round call below.
							string decimalsPreference = context.PreferenzeUtenti.Where(c =>
											c.Chiave.Equals(StringTable.GetParameterName(1202864), StringComparison.OrdinalIgnoreCase)
												&& c.Utente != null && c.Utente.Id == loginUser.Id)
										.FirstOrDefault()?.Valore;

							// One variable receives both parses. A failed TryParse sets it to 0
							// but assigns nothing, so a missing or non-numeric value such as "abc"
							// keeps the default, while "32" sets the denominator to 32.
							int parsedPreference;
							if (int.TryParse(fractionPreference, out parsedPreference)) {
								fractionDenominator = parsedPreference;
							}
							// A parsed negative value or one above 15 would make Math.Round throw;
							// the catch would then log it and skip the rest of this row.
							if (int.TryParse(decimalsPreference, out parsedPreference)) {
								decimalDigits = parsedPreference;
							}

							// Row 0 of the table is hidden only when all three of UC_Altezza,
							// UC_Larghezza and UC_Profondita are null. If even one has a value,
							// the row shows and the missing ones print as 0.
							if (((null == offerLine.UC_Altezza) 
										&& (null == offerLine.UC_Larghezza) 
										&& (null == offerLine.UC_Profondita))) {
								((DevExpress.XtraReports.UI.XRControl)(table.Rows[0])).Visible = false;
							}
							else {
								((DevExpress.XtraReports.UI.XRControl)(table.Rows[0])).Visible = true;
								// The format string comes from StringTable entry 1202895 and
								// receives four arguments: UC_Larghezza, UC_Profondita, UC_Altezza
								// and the dimension unit symbol, in that order.
								string dimensionsFormat = StringTable.GetParameterName(1202895);
								// The index order must match the placeholders of the format
								// string; swapping entries swaps the printed dimensions.
								object[] dimensionValues = new object[4];
								// A null dimension becomes 0 through GetValueOrDefault, with
								// fractions on or off. Numbers go through ToString
								// with the current culture, so the decimal separator depends on
								// the thread's culture. AwayFromZero rounding turns 1.125 at 2
								// digits into 1.13, not 1.12.
								dimensionValues[0] = ((!offerLine.U_Larghezza.ShowAsFraction) ? ((!offerLine.U_Larghezza.UseDecimalNumber) ? offerLine.UC_Larghezza.GetValueOrDefault().ToString() : System.Math.Round(offerLine.UC_Larghezza.GetValueOrDefault(), decimalDigits, System.MidpointRounding.AwayFromZero).ToString()) : offerLine.UC_Larghezza.GetValueOrDefault().ToFractions(fractionDenominator));
								// For each dimension, ShowAsFraction is checked first and wins
								// over UseDecimalNumber. U_Profondita is read without a null
								// check, so a null here throws into the catch and leaves
								// Dimensioni unchanged.
								dimensionValues[1] = ((!offerLine.U_Profondita.ShowAsFraction) ? ((!offerLine.U_Profondita.UseDecimalNumber) ? offerLine.UC_Profondita.GetValueOrDefault().ToString() : System.Math.Round(offerLine.UC_Profondita.GetValueOrDefault(), decimalDigits, System.MidpointRounding.AwayFromZero).ToString()) : offerLine.UC_Profondita.GetValueOrDefault().ToFractions(fractionDenominator));
								// With UseDecimalNumber on and 2 digits, a UC_Altezza of 80.456
								// prints as 80.46. With it off, the full value prints through a
								// plain ToString.
								dimensionValues[2] = ((!offerLine.U_Altezza.ShowAsFraction) ? ((!offerLine.U_Altezza.UseDecimalNumber) ? offerLine.UC_Altezza.GetValueOrDefault().ToString() : System.Math.Round(offerLine.UC_Altezza.GetValueOrDefault(), decimalDigits, System.MidpointRounding.AwayFromZero).ToString()) : offerLine.UC_Altezza.GetValueOrDefault().ToFractions(fractionDenominator));
								// A null dimensionUnit throws here, before Dimensioni is written.
								dimensionValues[3] = dimensionUnit.Sigla ?? string.Empty;
								// The result is stored back on the offer line itself, so
								// Dimensioni stays changed on the data object after printing. When
								// the dimensions are all null, Dimensioni keeps whatever value it
								// already had.
								offerLine.Dimensioni = string.Format(dimensionsFormat, dimensionValues);
							}

							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[1])).Text = offerLine.Dimensioni;
							// Cell 1 has just received Dimensioni. Both cells of the pair are
							// hidden when that text is null or empty, and shown otherwise.
							if ((string.IsNullOrEmpty(offerLine.Dimensioni))) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[0])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[1])).Visible = false;
							}
							else {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[0])).Visible = true;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[1])).Visible = true;
							}
							// Cells 2 and 3 are hidden only when both UC_PesoImballo and UC_Peso
							// are null. If either has a value, the pair shows with the text built
							// below.
							if (((null == offerLine.UC_PesoImballo) 
										&& (null == offerLine.UC_Peso))) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[2])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[3])).Visible = false;
							}
							else {
								// Built from up to two parts: the UC_Peso value with its unit,
								// then the UC_PesoImballo value with its unit, joined by
								// StringTable entry 921167.
								string weightText = "";
								// U_Peso?.UseDecimalNumber != true treats a null U_Peso the same
								// as false and prints the unrounded value.
								if ((null != offerLine.UC_Peso)) {
									weightText += ((offerLine.U_Peso?.UseDecimalNumber != true) ? offerLine.UC_Peso.GetValueOrDefault().ToString() : System.Math.Round(offerLine.UC_Peso.GetValueOrDefault(), decimalDigits, System.MidpointRounding.AwayFromZero).ToString());
									// StringTable entry 944013 goes between each number and its
									// unit symbol. A missing weight unit leaves the symbol empty
									// but keeps that separator.
									weightText += StringTable.GetParameterName(944013) + (weightUnit?.Sigla ?? string.Empty);
								}
								// The package weight is appended after the plain weight when both
								// exist; otherwise it stands alone.
								if ((null != offerLine.UC_PesoImballo)) {
									// weightText can only be empty here when UC_Peso was null,
									// because a non-null UC_Peso always adds a non-empty number
									// string. No leading joiner is then wanted.
									if ((string.IsNullOrEmpty(weightText))) {
										weightText += ((offerLine.U_PesoImballo?.UseDecimalNumber != true) ? offerLine.UC_PesoImballo.GetValueOrDefault().ToString() : System.Math.Round(offerLine.UC_PesoImballo.GetValueOrDefault(), decimalDigits, System.MidpointRounding.AwayFromZero).ToString());
										weightText += StringTable.GetParameterName(944013) + (packageWeightUnit?.Sigla ?? string.Empty);
									}
									else {
										// Worked case with rounding off: UC_Peso 10 and
										// UC_PesoImballo 12 give "10", separator, weight symbol,
										// joiner, "12", separator, package weight symbol.
										weightText += StringTable.GetParameterName(921167) + ((offerLine.U_PesoImballo?.UseDecimalNumber != true) ? offerLine.UC_PesoImballo.GetValueOrDefault().ToString() : System.Math.Round(offerLine.UC_PesoImballo.GetValueOrDefault(), decimalDigits, System.MidpointRounding.AwayFromZero).ToString());
										weightText += StringTable.GetParameterName(944013) + (packageWeightUnit?.Sigla ?? string.Empty);
									}
								}
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[3])).Text = weightText;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[2])).Visible = true;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[3])).Visible = true;
							}
							// The volume text is written to cell 5 only for a non-null, non-zero
							// UC_VolumeImballo. Otherwise the cell keeps the text it had, and only
							// the visibility set earlier decides whether it shows. U_VolumeImballo
							// and packageVolumeUnit are read without null checks, so a null in
							// either throws into the catch.
							if ((offerLine.UC_VolumeImballo.HasValue 
										&& (offerLine.UC_VolumeImballo != 0))) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[5])).Text = ((!offerLine.U_VolumeImballo.UseDecimalNumber) ? offerLine.UC_VolumeImballo.GetValueOrDefault().ToString() : System.Math.Round(offerLine.UC_VolumeImballo.GetValueOrDefault(), decimalDigits, System.MidpointRounding.AwayFromZero).ToString()) 
										+ StringTable.GetParameterName(944013) + (packageVolumeUnit.Sigla ?? string.Empty);
							}
							// The electric power text goes to cell 9 under the same non-null,
							// non-zero rule. The value is rounded when U_KwElettrico uses decimal
							// numbers and is followed by the separator and unit symbol.
							if ((offerLine.UC_KwElettrico.HasValue 
										&& (offerLine.UC_KwElettrico != 0))) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[9])).Text = ((!offerLine.U_KwElettrico.UseDecimalNumber) ? offerLine.UC_KwElettrico.GetValueOrDefault().ToString() : System.Math.Round(offerLine.UC_KwElettrico.GetValueOrDefault(), decimalDigits, System.MidpointRounding.AwayFromZero).ToString()) 
										+ StringTable.GetParameterName(944013) + (electricPowerUnit.Sigla ?? string.Empty);
							}
							// The gas power text goes to cell 11 under the same rule, using
							// U_KwGas and the gas power unit.
							if ((offerLine.UC_KwGas.HasValue 
										&& (offerLine.UC_KwGas != 0))) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[11])).Text = ((!offerLine.U_KwGas.UseDecimalNumber) ? offerLine.UC_KwGas.GetValueOrDefault().ToString() : System.Math.Round(offerLine.UC_KwGas.GetValueOrDefault(), decimalDigits, System.MidpointRounding.AwayFromZero).ToString()) 
										+ StringTable.GetParameterName(944013) + (gasPowerUnit.Sigla ?? string.Empty);
							}
							// The steam power text goes to cell 13 under the same rule, using
							// U_KwVapore and the steam power unit.
							if ((offerLine.UC_KwVapore.HasValue 
										&& (offerLine.UC_KwVapore != 0))) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[13])).Text = ((!offerLine.U_KwVapore.UseDecimalNumber) ? offerLine.UC_KwVapore.GetValueOrDefault().ToString() : System.Math.Round(offerLine.UC_KwVapore.GetValueOrDefault(), decimalDigits, System.MidpointRounding.AwayFromZero).ToString()) 
										+ StringTable.GetParameterName(944013) + (steamPowerUnit.Sigla ?? string.Empty);
							}
							// The refrigerant power text goes to cell 15 under the same rule,
							// using U_KwRefrigerante and the refrigerant power unit.
							if ((offerLine.UC_KwRefrigerante.HasValue 
										&& (offerLine.UC_KwRefrigerante != 0))) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[15])).Text = ((!offerLine.U_KwRefrigerante.UseDecimalNumber) ? offerLine.UC_KwRefrigerante.GetValueOrDefault().ToString() : System.Math.Round(offerLine.UC_KwRefrigerante.GetValueOrDefault(), decimalDigits, System.MidpointRounding.AwayFromZero).ToString()) 
										+ StringTable.GetParameterName(944013) + (refrigerantPowerUnit.Sigla ?? string.Empty);
							}
							// This setting is checked after all the per-value visibility choices.
							// When it is off, it hides cells 0 to 5 no matter what the data holds.
							// Moving it earlier would let those choices show the cells again.
							// Cells 6 and 7 are not affected by it.
							if ((!_reportUtils.prt.SettingsOfferta.HasDatiTecniciPesiVolumi)) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[0])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[1])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[2])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[3])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[4])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[5])).Visible = false;
							}
							// When this setting is off, cells 8 to 15 are all hidden, again after
							// the per-value checks so that the setting wins.
							if ((!_reportUtils.prt.SettingsOfferta.HasDatiTecniciKw)) {
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[8])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[9])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[10])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[11])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[12])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[13])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[14])).Visible = false;
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[15])).Visible = false;
							}
							// Widths must be computed only after every visibility decision above,
							// because each width reads Visible. Cell 0 is 16 wide and cells 2, 4,
							// 6, 8, 10, 12 and 14 are 25 wide. Each odd cell is as wide as its own
							// text needs, measured with a default brick style in the report's
							// ReportUnit. Any hidden cell gets width 0. Example: a hidden cell 3
							// gets 0 however long its text is.
							table.BeginInit();
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[0])).WidthF = (float)(((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[0])).Visible ? 16 : 0);
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[1])).WidthF = ((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[1])).Visible ? DevExpress.XtraReports.UI.BestSizeEstimator.GetBoundsToFitText(
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[1])).Text?.ToString() ?? string.Empty, DevExpress.XtraPrinting.BrickStyle.CreateDefault(), ((DevExpress.XtraReports.UI.XtraReport)(((DevExpress.XtraReports.UI.XRControl)(table)).Report)).ReportUnit).Width : 0;
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[2])).WidthF = (float)(((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[2])).Visible ? 25 : 0);
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[3])).WidthF = ((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[3])).Visible ? DevExpress.XtraReports.UI.BestSizeEstimator.GetBoundsToFitText(
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[3])).Text?.ToString() ?? string.Empty, DevExpress.XtraPrinting.BrickStyle.CreateDefault(), ((DevExpress.XtraReports.UI.XtraReport)(((DevExpress.XtraReports.UI.XRControl)(table)).Report)).ReportUnit).Width : 0;
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[4])).WidthF = (float)(((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[4])).Visible ? 25 : 0);
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[5])).WidthF = ((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[5])).Visible ? DevExpress.XtraReports.UI.BestSizeEstimator.GetBoundsToFitText(
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[5])).Text?.ToString() ?? string.Empty, DevExpress.XtraPrinting.BrickStyle.CreateDefault(), ((DevExpress.XtraReports.UI.XtraReport)(((DevExpress.XtraReports.UI.XRControl)(table)).Report)).ReportUnit).Width : 0;
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[6])).WidthF = (float)(((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[6])).Visible ? 25 : 0);
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[7])).WidthF = ((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[7])).Visible ? DevExpress.XtraReports.UI.BestSizeEstimator.GetBoundsToFitText(
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[7])).Text?.ToString() ?? string.Empty, DevExpress.XtraPrinting.BrickStyle.CreateDefault(), ((DevExpress.XtraReports.UI.XtraReport)(((DevExpress.XtraReports.UI.XRControl)(table)).Report)).ReportUnit).Width : 0;
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[8])).WidthF = (float)(((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[8])).Visible ? 25 : 0);
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[9])).WidthF = ((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[9])).Visible ? DevExpress.XtraReports.UI.BestSizeEstimator.GetBoundsToFitText(
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[9])).Text?.ToString() ?? string.Empty, DevExpress.XtraPrinting.BrickStyle.CreateDefault(), ((DevExpress.XtraReports.UI.XtraReport)(((DevExpress.XtraReports.UI.XRControl)(table)).Report)).ReportUnit).Width : 0;
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[10])).WidthF = (float)(((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[10])).Visible ? 25 : 0);
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[11])).WidthF = ((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[11])).Visible ? DevExpress.XtraReports.UI.BestSizeEstimator.GetBoundsToFitText(
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[11])).Text?.ToString() ?? string.Empty, DevExpress.XtraPrinting.BrickStyle.CreateDefault(), ((DevExpress.XtraReports.UI.XtraReport)(((DevExpress.XtraReports.UI.XRControl)(table)).Report)).ReportUnit).Width : 0;
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[12])).WidthF = (float)(((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[12])).Visible ? 25 : 0);
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[13])).WidthF = ((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[13])).Visible ? DevExpress.XtraReports.UI.BestSizeEstimator.GetBoundsToFitText(
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[13])).Text?.ToString() ?? string.Empty, DevExpress.XtraPrinting.BrickStyle.CreateDefault(), ((DevExpress.XtraReports.UI.XtraReport)(((DevExpress.XtraReports.UI.XRControl)(table)).Report)).ReportUnit).Width : 0;
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[14])).WidthF = (float)(((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[14])).Visible ? 25 : 0);
							((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[15])).WidthF = ((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[15])).Visible ? DevExpress.XtraReports.UI.BestSizeEstimator.GetBoundsToFitText(
								((DevExpress.XtraReports.UI.XRControl)(((DevExpress.XtraReports.UI.XRTableRow)(((DevExpress.XtraReports.UI.XRControlCollection)(table.Rows))[StringTable.GetParameterName(1202812)])).Cells[15])).Text?.ToString() ?? string.Empty, DevExpress.XtraPrinting.BrickStyle.CreateDefault(), ((DevExpress.XtraReports.UI.XtraReport)(((DevExpress.XtraReports.UI.XRControl)(table)).Report)).ReportUnit).Width : 0;
							// Closes the BeginInit bracket above, so the table applies all sixteen
							// width changes together.
							table.EndInit();
						}
					}
				}
			}
			catch (System.Exception ex) {
				// Logs the exception under StringTable entry 1189228 and does not rethrow. Cells
				// changed before the failure keep their new state, and the table is still printed.
				new iQuoteReport.Structure.WriteLog().WriteToLog(StringTable.GetParameterName(1189228), "", ex, 1, true);
			}
		}
	}
}

#pragma warning restore 1591
