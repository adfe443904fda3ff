/*
 * Event handlers fill and shape per-row parts of a DevExpress quote-rows sub-report just before
 * each part prints. Every handler casts sender to its control type, reads the data row
 * (OffertaRiga) through the control's Report.GetCurrentRow(), and then shows or hides the control,
 * cancels its printing, or sets its text, font or geometry from that row and from the offer
 * settings in _reportUtils.prt.SettingsOfferta. The technical-data handler also reads the
 * logged-in user's number-format preferences from a new IQuoteContext on every call. Each handler
 * catches any exception and logs it with WriteLog, so a failure leaves that control as far as it
 * got and printing goes on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.XtraReports.UI;
using velsaVex.DAL;
using velsaVex.Helper;
using velsaVex.Models;
using iQuoteReport.Structure;

namespace iQuoteReport.Report
{
    internal partial class RptOffertaSubRighe1Eventi : RptBaseEventi, IDisposable
    {
        /// <summary>
        /// Runs for every printed row. The table rows sit at fixed indices: 0 dimensions, 1
        /// weights, 2 volume, 3 power supply, 4 to 7 electric, gas, steam and refrigerant. Cell 0
        /// of each row is the caption and cell 1 the value. The visibility checks run first, then
        /// sections A to D in order, and later steps may overwrite what earlier ones set.
        /// </summary>
        private void TableDatiTecnici_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                var tavolaXR = (XRTable)sender;
                // The cast throws if the current row is not an OffertaRiga; the catch below then
                // logs it and the table is left unchanged.
                var offertaRiga = (OffertaRiga)tavolaXR.Report.GetCurrentRow();

                // Zone, note and configuration rows leave here before any row visibility or text
                // is touched.
                if (offertaRiga == null || offertaRiga.IsZonaOrNotaOrConfigurazione || tavolaXR == null || tavolaXR.Rows == null)
                    return; // <- non nascondere nulla se non ci sono dati validi

                // --- Righe base (nascondi se non ci sono dati)
                if (tavolaXR?.Rows[0]?.Cells[1]?.Text == "xx")
                    tavolaXR.Rows[0].Visible = false;             // Dimensioni/peso
                else
                    tavolaXR.Rows[0].Visible = true;             // Dimensioni/peso

                // These checks use the raw properties, while section C formats the UC_ values into
                // the same rows. Both branches assign Visible, so the result never depends on what
                // an earlier call left on the same control.
                if (offertaRiga.VolumeImballo == null || offertaRiga.VolumeImballo == 0)
                    tavolaXR.Rows[2].Visible = false;             // Volume
                else
                    tavolaXR.Rows[2].Visible = true;             // Volume

                if (string.IsNullOrEmpty(offertaRiga.PowerSupplyForReport))
                    tavolaXR.Rows[3].Visible = false;             // Alimentazione
                else
                    tavolaXR.Rows[3].Visible = true;             // Alimentazione

                if (offertaRiga.KwElettrico == null || offertaRiga.KwElettrico == 0)
                    tavolaXR.Rows[4].Visible = false;             // kW El
                else
                    tavolaXR.Rows[4].Visible = true;             // kW El

                if (offertaRiga.KwGas == null || offertaRiga.KwGas == 0)
                    tavolaXR.Rows[5].Visible = false;             // kW Gas
                else
                    tavolaXR.Rows[5].Visible = true;             // kW Gas

                if (offertaRiga.KwVapore == null || offertaRiga.KwVapore == 0)
                    tavolaXR.Rows[6].Visible = false;             // Consumo vapore
                else
                    tavolaXR.Rows[6].Visible = true;             // Consumo vapore

                if (offertaRiga.KwRefrigerante == null || offertaRiga.KwRefrigerante == 0)
                    tavolaXR.Rows[7].Visible = false;             // kW Refrigerante
                else
                    tavolaXR.Rows[7].Visible = true;             // kW Refrigerante

                // ========== (A) UNITA' DI MISURA E PREFERENZE ==========
                int preferencesFractionPrecision = 16;
                int preferencesDecimalNumber = 2;

                // Each lookup takes a key and the offer's unit configuration, passing null when
                // the row has no RifIdOfferta. The results are used only to build captions. Where
                // a unit is null or has an empty Sigla, the caption set in the designer stays.
                UnitaMisura unitLarghezza = UnitaMisura.GetUnitConversion("#Larghezza", offertaRiga.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                UnitaMisura unitPeso = UnitaMisura.GetUnitConversion("#Peso", offertaRiga.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                UnitaMisura unitPesoImballo = UnitaMisura.GetUnitConversion("#PesoImballo", offertaRiga.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                UnitaMisura unitVolumeImballo = UnitaMisura.GetUnitConversion("#VolumeImballo", offertaRiga.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                UnitaMisura unitPotenzaElettrica = UnitaMisura.GetUnitConversion("#PotenzaElettrica", offertaRiga.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                UnitaMisura unitPotenzaGas = UnitaMisura.GetUnitConversion("#PotenzaGas", offertaRiga.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                UnitaMisura unitConsumoVapore = UnitaMisura.GetUnitConversion("#ConsumoVapore", offertaRiga.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
                UnitaMisura unitPotenzaRefrigerante = UnitaMisura.GetUnitConversion("#PotenzaRefrigerante", offertaRiga.RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

                // Carica preferenze per frazioni/decimali
                LoginUser user = _reportUtils.prt.LoginUser;
                // These defaults hold when the user has no matching preference row or its Valore
                // does not parse as an int.
                preferencesFractionPrecision = 16; // valori di default
                preferencesDecimalNumber = 2;

                // A new context is created on each call, so the preference query runs once per
                // printed row.
                var context = new IQuoteContext(false, 300, _reportUtils.prt.TenantName, null);
                // Takes the first preference whose key matches without regard to case and that
                // belongs to the logged-in user. Valore is null when no such entry exists. A null
                // user throws here, the catch logs it, and the rows keep the visibility already
                // set above.
                string fractionPrecisionValue = context.PreferenzeUtenti.FirstOrDefault(a => a.Chiave.Equals("FractionPrecision", StringComparison.OrdinalIgnoreCase) && a.Utente != null && a.Utente.Id == user.Id)?.Valore;
                string decimalNumberValue = context.PreferenzeUtenti.FirstOrDefault(a => a.Chiave.Equals("DecimalNumberUM", StringComparison.OrdinalIgnoreCase) && a.Utente != null && a.Utente.Id == user.Id)?.Valore;

                // TryParse fails on null or non-numeric text and keeps the default. A stored "8"
                // gives a fraction precision of 8.
                if (int.TryParse(fractionPrecisionValue, out int parsedFractionPrecision))
                    preferencesFractionPrecision = parsedFractionPrecision;
                if (int.TryParse(decimalNumberValue, out int parsedDecimalNumber))
                    preferencesDecimalNumber = parsedDecimalNumber;

                // --- testo unico "L x P x A"
                if (offertaRiga.UC_Altezza == null && offertaRiga.UC_Larghezza == null && offertaRiga.UC_Profondita == null)
                    tavolaXR.Rows[0].Visible = false;
                else
                {
                    // ShowAsFraction wins over UseDecimalNumber. Every branch formats a null
                    // dimension as 0, so one empty dimension does not stop the others from
                    // printing.
                    string l = offertaRiga.U_Larghezza.ShowAsFraction
                        ? offertaRiga.UC_Larghezza.GetValueOrDefault().ToFractions(preferencesFractionPrecision)
                        : offertaRiga.U_Larghezza.UseDecimalNumber
                            ? Math.Round(offertaRiga.UC_Larghezza.GetValueOrDefault(), preferencesDecimalNumber, MidpointRounding.AwayFromZero).ToString()
                            : offertaRiga.UC_Larghezza.GetValueOrDefault().ToString();

                    string p = offertaRiga.U_Profondita.ShowAsFraction
                        ? offertaRiga.UC_Profondita.GetValueOrDefault().ToFractions(preferencesFractionPrecision)
                        : offertaRiga.U_Profondita.UseDecimalNumber
                            ? Math.Round(offertaRiga.UC_Profondita.GetValueOrDefault(), preferencesDecimalNumber, MidpointRounding.AwayFromZero).ToString()
                            : offertaRiga.UC_Profondita.GetValueOrDefault().ToString();

                    string a = offertaRiga.U_Altezza.ShowAsFraction
                        ? offertaRiga.UC_Altezza.GetValueOrDefault().ToFractions(preferencesFractionPrecision)
                        : offertaRiga.U_Altezza.UseDecimalNumber
                            ? Math.Round(offertaRiga.UC_Altezza.GetValueOrDefault(), preferencesDecimalNumber, MidpointRounding.AwayFromZero).ToString()
                            : offertaRiga.UC_Altezza.GetValueOrDefault().ToString();

                    // The text is stored back on the row object. Example with decimals on and 2
                    // decimal places: width 0.125, depth 700, height null gives "0.13x700x0",
                    // because AwayFromZero rounds 0.125 up and a null height prints as 0. ToString
                    // uses the current culture.
                    offertaRiga.Dimensioni = string.Format("{0}x{1}x{2}", l, p, a);
                }

                // titolo "Dimensioni (sigla)"
                if (unitLarghezza != null && !string.IsNullOrEmpty(unitLarghezza.Sigla))
                    tavolaXR.Rows[0].Cells[0].Text = _reportUtils.GetEtichetta("RPT_Dimensions", _reportUtils.Culture) + " (" + unitLarghezza.Sigla + ")";

                tavolaXR.Rows[0].Cells[1].Text = offertaRiga.Dimensioni;
                // Row 0's final visibility is decided here and overrides both the "xx" check and
                // the all-null check above. When all three dimensions are null, Dimensioni is not
                // rebuilt, so whatever value the row already carried decides.
                tavolaXR.Rows[0].Visible = !string.IsNullOrEmpty(offertaRiga.Dimensioni);

                // ========== (B) PESO E PESO LORDO ==========
                double? pesoE = offertaRiga.UC_PesoImballo;
                // pesoE is the gross (packed) weight and pesoD the net weight. Row 1 shows either
                // one alone or both joined with a slash.
                double? pesoD = offertaRiga.UC_Peso;

                if (pesoE == null && pesoD == null)
                {
                    tavolaXR.Rows[1].Visible = false;
                }
                else
                {
                    // Example: net 120 and gross 135 in kg give the caption "<net label>
                    // (kg)/<gross label> (kg)" and the value "120/135". With only gross present,
                    // the caption is the gross label alone and the value is "135".
                    string labelPeso = "";
                    string valorePeso = "";

                    // Peso Netto
                    if (pesoD != null)
                    {
                        labelPeso += _reportUtils.GetEtichetta("RPT_NetWeight", _reportUtils.Culture) + (unitPeso != null ? " (" + unitPeso.Sigla + ")" : "");
                        valorePeso += offertaRiga.U_Peso?.UseDecimalNumber == true
                            ? Math.Round(offertaRiga.UC_Peso.GetValueOrDefault(), preferencesDecimalNumber, MidpointRounding.AwayFromZero).ToString()
                            : offertaRiga.UC_Peso.GetValueOrDefault().ToString();
                    }

                    // Peso Lordo
                    if (pesoE != null)
                    {
                        string labelPesoImballo =
                            _reportUtils.GetEtichetta("RPT_GrossWeight", _reportUtils.Culture) + (unitPesoImballo != null ? " (" + unitPesoImballo.Sigla + ")" : "");

                        // An empty labelPeso means no net part was written, so the gross part goes
                        // in without a leading slash.
                        if (string.IsNullOrEmpty(labelPeso))
                        {
                            labelPeso = labelPesoImballo;
                            valorePeso += offertaRiga.U_PesoImballo?.UseDecimalNumber == true
                                ? Math.Round(offertaRiga.UC_PesoImballo.GetValueOrDefault(), preferencesDecimalNumber, MidpointRounding.AwayFromZero).ToString()
                                : offertaRiga.UC_PesoImballo.GetValueOrDefault().ToString();
                        }
                        else
                        {
                            labelPeso += "/" + labelPesoImballo;
                            valorePeso += "/" + (offertaRiga.U_PesoImballo?.UseDecimalNumber == true
                                ? Math.Round(offertaRiga.UC_PesoImballo.GetValueOrDefault(), preferencesDecimalNumber, MidpointRounding.AwayFromZero).ToString()
                                : offertaRiga.UC_PesoImballo.GetValueOrDefault().ToString());
                        }
                    }

                    tavolaXR.Rows[1].Cells[0].Text = labelPeso;
                    tavolaXR.Rows[1].Cells[1].Text = valorePeso;
                    tavolaXR.Rows[1].Visible = true;
                }

                // ========== (C) ALTRI CAMPI NUMERICI ==========
                if (offertaRiga.UC_VolumeImballo != null && offertaRiga.UC_VolumeImballo != 0)
                {
                    // Text is written only for a non-null, non-zero converted value. Otherwise
                    // cell 1 keeps its previous text, and the row's visibility still comes from
                    // the raw-property check at the top. The same pattern applies to rows 4 to 7
                    // below.
                    tavolaXR.Rows[2].Cells[1].Text = offertaRiga.U_VolumeImballo.UseDecimalNumber
                        ? Math.Round(offertaRiga.UC_VolumeImballo.GetValueOrDefault(), preferencesDecimalNumber, MidpointRounding.AwayFromZero).ToString()
                        : offertaRiga.UC_VolumeImballo.GetValueOrDefault().ToString();
                }

                if (offertaRiga.UC_KwElettrico != null && offertaRiga.UC_KwElettrico != 0)
                {
                    tavolaXR.Rows[4].Cells[1].Text = offertaRiga.U_KwElettrico.UseDecimalNumber
                        ? Math.Round(offertaRiga.UC_KwElettrico.GetValueOrDefault(), preferencesDecimalNumber, MidpointRounding.AwayFromZero).ToString()
                        : offertaRiga.UC_KwElettrico.GetValueOrDefault().ToString();
                }

                if (offertaRiga.UC_KwGas != null && offertaRiga.UC_KwGas != 0)
                {
                    tavolaXR.Rows[5].Cells[1].Text = offertaRiga.U_KwGas.UseDecimalNumber
                        ? Math.Round(offertaRiga.UC_KwGas.GetValueOrDefault(), preferencesDecimalNumber, MidpointRounding.AwayFromZero).ToString()
                        : offertaRiga.UC_KwGas.GetValueOrDefault().ToString();
                }

                if (offertaRiga.UC_KwVapore != null && offertaRiga.UC_KwVapore != 0)
                {
                    tavolaXR.Rows[6].Cells[1].Text = offertaRiga.U_KwVapore.UseDecimalNumber
                        ? Math.Round(offertaRiga.UC_KwVapore.GetValueOrDefault(), preferencesDecimalNumber, MidpointRounding.AwayFromZero).ToString()
                        : offertaRiga.UC_KwVapore.GetValueOrDefault().ToString();
                }

                if (offertaRiga.UC_KwRefrigerante != null && offertaRiga.UC_KwRefrigerante != 0)
                {
                    tavolaXR.Rows[7].Cells[1].Text = offertaRiga.U_KwRefrigerante.UseDecimalNumber
                        ? Math.Round(offertaRiga.UC_KwRefrigerante.GetValueOrDefault(), preferencesDecimalNumber, MidpointRounding.AwayFromZero).ToString()
                        : offertaRiga.UC_KwRefrigerante.GetValueOrDefault().ToString();
                }

                // ========== (D) EVENTUALI TESTI UdM aggiuntive ==========
                if (unitVolumeImballo != null && !string.IsNullOrEmpty(unitVolumeImballo.Sigla))
                    tavolaXR.Rows[2].Cells[0].Text = _reportUtils.GetEtichetta("RPT_Volume", _reportUtils.Culture) + " (" + unitVolumeImballo.Sigla + ")";

                // The power supply caption is assigned in both branches, so it is reset on every
                // print. It uses the row's own measures string, not a unit lookup, and a different
                // label key when that string is empty.
                if (!string.IsNullOrEmpty(offertaRiga.PowerSupplyForReportMeasures))
                    tavolaXR.Rows[3].Cells[0].Text = _reportUtils.GetEtichetta("RPT_PowerSupply2", _reportUtils.Culture) + " (" + offertaRiga.PowerSupplyForReportMeasures + ")";
                else
                    tavolaXR.Rows[3].Cells[0].Text = _reportUtils.GetEtichetta("RPT_PowerSupply", _reportUtils.Culture);

                // As with volume, the captions for rows 4 to 7 change only when a unit with a
                // non-empty Sigla is found. Otherwise the last caption assigned stays.
                if (unitPotenzaElettrica != null && !string.IsNullOrEmpty(unitPotenzaElettrica.Sigla))
                    tavolaXR.Rows[4].Cells[0].Text = _reportUtils.GetEtichetta("RPT_ElectricPower", _reportUtils.Culture) + " (" + unitPotenzaElettrica.Sigla + ")";

                if (unitPotenzaGas != null && !string.IsNullOrEmpty(unitPotenzaGas.Sigla))
                    tavolaXR.Rows[5].Cells[0].Text = _reportUtils.GetEtichetta("RPT_GasPower", _reportUtils.Culture) + " (" + unitPotenzaGas.Sigla + ")";

                if (unitConsumoVapore != null && !string.IsNullOrEmpty(unitConsumoVapore.Sigla))
                    tavolaXR.Rows[6].Cells[0].Text = _reportUtils.GetEtichetta("WIN_OffertaRiga_KwVapore", _reportUtils.Culture) + " (" + unitConsumoVapore.Sigla + ")";

                if (unitPotenzaRefrigerante != null && !string.IsNullOrEmpty(unitPotenzaRefrigerante.Sigla))
                    tavolaXR.Rows[7].Cells[0].Text = _reportUtils.GetEtichetta("WIN_KwRefrigerant", _reportUtils.Culture) + " (" + unitPotenzaRefrigerante.Sigla + ")";
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the report keeps printing this row with
                // the table in whatever state it reached.
                new WriteLog().WriteToLog("04631", "", ex, 1, true);
            }
        }


        /// <summary>
        /// Sets whether the spacer label under an item may shrink. Leaf articles (no children),
        /// shelves and notes keep the label's full height; every other row lets it shrink.
        /// </summary>
        private void LabelFineArticoloSpazio_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel)sender;
                var offertaRiga = (OffertaRiga)label.Report.GetCurrentRow();

                // A null Childrens counts the same as an empty list, so such an article is treated
                // as a leaf.
                if ((offertaRiga.IsArticolo && (offertaRiga.Childrens == null || offertaRiga.Childrens.Count == 0)) || offertaRiga.TipoRigaGenerico == RowType.Shelf || offertaRiga.TipoRigaGenerico == RowType.Note)
                    label.CanShrink = false;
                else
                    label.CanShrink = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04632", "", ex, 1, true);
            }
        }

        /// <summary>
        /// Suppresses this line for articles that have children, for shelves and notes, and for any
        /// row that IsReportHidden reports as hidden under the current offer settings. Leaf
        /// articles and other visible rows print it.
        /// </summary>
        private void XrLine11_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLine label = (XRLine)sender;
                OffertaRiga offertaRiga = (OffertaRiga)label.Report.GetCurrentRow();

                // The five flags are read fresh on each print and passed to IsReportHidden by
                // position in this order, with false as the last argument, so their order must
                // match its parameters.
                bool hasArticoliInOrdine = _reportUtils.prt.SettingsOfferta.HasArticoliEsistenti;
                bool hasArticoliOpzionaliInOrdine = _reportUtils.prt.SettingsOfferta.HasArticoliOpzionali;
                bool hasArticoliAlternativiInOrdine = _reportUtils.prt.SettingsOfferta.HasArticoliAlternativi;
                bool hasCostiAggiuntiviInOrdine = _reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi;
                bool hasNoteInOrdine = _reportUtils.prt.SettingsOfferta.HasNote;

                if ((offertaRiga.IsArticolo && offertaRiga.Childrens != null && offertaRiga.Childrens.Count > 0) || offertaRiga.TipoRigaGenerico == RowType.Shelf || offertaRiga.TipoRigaGenerico == RowType.Note || offertaRiga.IsReportHidden(hasArticoliInOrdine, hasArticoliOpzionaliInOrdine, hasArticoliAlternativiInOrdine, hasCostiAggiuntiviInOrdine, hasNoteInOrdine, false))
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04633", "", ex, 1, true);
            }
        }

        //18/11/22 Condizione aggiunta del controllo in base all'attuale ancoraggio
        private void XrLineTotals_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLine sample = (XRLine)sender;
                OffertaRiga offertaRiga = (OffertaRiga)sample.Report.GetCurrentRow();

                if (offertaRiga.TipoRigaGenerico == RowType.Area)
                {
                    sample.WidthF = 725.95F;
                    sample.LeftF = 0;
                }
                else
                {
                    sample.WidthF = 275F;
                    sample.LeftF = 450;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04633", "", ex, 1, true);
            }
        }

        //12/12/22 Evitare di stampare linee separatrici tra accessori
        private void XrLineEndItem_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLine sample = (XRLine)sender;
                OffertaRiga offertaRiga = (OffertaRiga)sample.Report.GetCurrentRow();
                // When the position-total setting is off, this handler never cancels the line, and
                // it prints for every row.
                if (_reportUtils.prt.SettingsOfferta.HasTotalePrezzoPosizione)
                {
                    // Accessories and articles or shelves each have their own separator setting.
                    // The check below can still cancel the line even when these settings allow it.
                    if ((offertaRiga.IsAccessorio && !_reportUtils.prt.SettingsOfferta.HasItemSeparatorLinesAcc) || (offertaRiga.IsArticoloOrScaffale && !_reportUtils.prt.SettingsOfferta.HasItemSeparatorLines))
                        e.Cancel = true;

                    //13/09/24 Evitare di stampare la separatrice dell'articolo per l'ultimo accessorio
                    if (((offertaRiga.IsArticolo && (offertaRiga.Childrens == null || offertaRiga.Childrens.Count == 0)) || offertaRiga.IsAccessorio) && offertaRiga.Parent != null && offertaRiga.Parent.Childrens.LastOrDefault()?.Id == offertaRiga.Id)
                        e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04633", "", ex, 1, true);
            }
        }

        //20/12/22 Font posizione sotto stesso Font della Qta
        //17/01/23 Autoscale se abilitato
        private void LabelPosizione_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel)sender;
                OffertaRiga offertaRiga = (OffertaRiga)label.Report.GetCurrentRow();
                // The offer font is applied first, so the size and bold state read next come from
                // it and not from the designer font.
                _reportUtils.SetFont(sender as XRControl, _reportUtils.prt.SettingsOfferta.Font);
                int labelHeight = label.Font.Height;

                float sizeFont = label.Font.Size;
                FontStyle style = FontStyle.Regular;

                // Only bold carries over; any italic or underline from the applied font is dropped
                // when the new Font is built.
                if (label.Font.Bold)
                    style = FontStyle.Bold;
                else
                    style = FontStyle.Regular;


                // Area rows always print the position at 12 points in bold, whatever the settings
                // font size.
                if (offertaRiga.Tipo.GetValueOrDefault() == RowType.Area)
                {
                    sizeFont = 12;
                    style = FontStyle.Bold;
                }
                // SettingsOfferta.Font is used here as the family name, with the size and style
                // worked out above.
                Font labelFont = new Font(_reportUtils.prt.SettingsOfferta.Font, sizeFont, style);

                label.Font = (DXFont)labelFont;

                // Autoscale runs after the final font is set, so scaling starts from that font.
                if (_reportUtils.prt.SettingsOfferta.AutoscaleEnabled)
                    AutoscaleControlText((XRControl)sender);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04634", "", ex, 1, true);
            }
        }
        //17/01/23 Autoscale se abilitato
        private void LabelModello_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRLabel label = (XRLabel)sender;
                OffertaRiga offertaRiga = (OffertaRiga)label.Report.GetCurrentRow();


                // This label changes only when autoscale is enabled. Otherwise the designer layout
                // is left as it is.
                if (_reportUtils.prt.SettingsOfferta.AutoscaleEnabled)
                    AutoscaleControlText((XRControl)sender);
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04635", "", ex, 1, true);
            }
        }

        //02/07/24 NUOVO   ART. 881
        private void ImportoTotale_BeforePrint(object sender, CancelEventArgs e)
        {
            try
            {
                XRControl control = (XRControl)sender;
                OffertaRiga offertaRiga = (OffertaRiga)control.Report.GetCurrentRow();

                // Existing rows and offers without article-price rights print no amount at all.
                if (offertaRiga.IsEsistente || !_reportUtils.prt.SettingsOfferta.HasPrezziArticoloWithRights)
                {
                    e.Cancel = true;
                    return;
                }

                double importoCostiaggiuntivi = 0;

                // When extra costs are not listed as their own rows, the ImportoTotale of cost
                // children is added to the parent's amount. Example: a row of 1000 with cost
                // children of 50 and 30 prints 1080.
                if (offertaRiga.Childrens?.Count > 0 && !_reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi)
                {
                    importoCostiaggiuntivi = offertaRiga.Childrens.Where(c => c.IsCostoAggiuntivo).Sum(c => c.ImportoTotale) ?? 0;
                }

                // The added amount is 0 whenever extra costs print separately, so the repeated
                // ternary changes nothing in that case. This branch shows the row's own amount.
                if (_reportUtils.prt.SettingsOfferta.HasImportiPropriWithRights)
                {
                    control.Text = _reportUtils.FormatDec(offertaRiga.ImportoTotale + (!_reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi ? importoCostiaggiuntivi : 0), false);
                }
                else
                {
                    // Without own-amount rights, accessory amounts are hidden and the parent shows
                    // ImportoTotaleConAccessori, the total that includes its accessories.
                    if (offertaRiga.IsAccessorio)
                    {
                        e.Cancel = true;
                        return;
                    }

                    control.Text = _reportUtils.FormatDec(offertaRiga.ImportoTotaleConAccessori + (!_reportUtils.prt.SettingsOfferta.HasCostiAggiuntivi ? importoCostiaggiuntivi : 0), false);
                }
            }
            catch (Exception ex)
            {
                new WriteLog().WriteToLog("04636", "", ex, 1, true);
            }
        }
    }
}
