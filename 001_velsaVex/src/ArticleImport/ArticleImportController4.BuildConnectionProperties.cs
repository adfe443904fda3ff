/*
 * Builds the list of property instances for one article connection by reading typed columns from
 * one or two data rows and mapping each raw text to an allowed value of the default-value
 * property. BuildConnectionProperties looks up the connection type by its code, walks the
 * properties linked to that type, and picks which column to read with a switch on each property's
 * internal name. GetRowStringField supplies the raw text, preferring the first row, and two local
 * lambdas turn it into either a localized value reference or a number. Lookup failures for a
 * single property leave that property out of the result, while logged errors raise the caller's
 * error counter. The caller's nTotnRighe is also overwritten as a side effect of the water
 * temperature property.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleImportController4 : DataExchangeBaseController
    {
        /// <summary>
        /// Returns the named column from the first row that has it, so drPArt wins over drArt
        /// whenever both define the column.
        /// </summary>
        private string GetRowStringField(DataRow drPArt, DataRow drArt, string campo)
        {
            if (drPArt != null)
            {
                // Once drPArt has the column, its value is returned even when null; drArt is not
                // consulted as a fallback for a null cell.
                if ((drPArt.Table.Columns.Contains(campo)))
                    return drPArt.Field<string>(campo);
            }
            if (drArt != null)
            {
                if ((drArt.Table.Columns.Contains(campo)))
                    return drArt.Field<string>(campo);
            }
            // Null here means neither row carries the column, which later makes the lambdas throw
            // on ToUpper and yields no property.
            return null;
        }

        /// <summary>
        /// The two ref counters belong to the caller: nRighe2 counts logged errors and nTotnRighe
        /// receives the water temperature value, or 0 when none matches.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> BuildConnectionProperties(DataRow currentDataRow, DataRow currentDataRowC, string CodiceExtendedAllacciamento, string CodiceExtendedAllacciamentoArticolo, ref int nRighe2, ref double nTotnRighe)
        {

            // An unknown connection code is thrown before the try block, so it reaches the caller
            // instead of being logged.
            var tipoAllacciamento = CurrentExchange.Allacciamento.Lista.Where(x => x.Codice == CodiceExtendedAllacciamento).FirstOrDefault();
            if (tipoAllacciamento == null)
            {
                throw new Exception($"Non è stata trovata la tipologia Allacciamento {CodiceExtendedAllacciamento}");
            }

            // Collects one entry per property whose value could be resolved; properties without a
            // match add nothing.
            var ret = new List<ProprietaIstanzaAllacciamentoArticolo>();

            Func<string, ValoreLocalizzato> trovaValoreLocalizzatoStr = (internalValue) =>
            {
                // A value equal to "DISTRIBUTORI" in any letter case is treated as no value, so
                // the property is skipped.
                if (internalValue.ToUpper() == "DISTRIBUTORI")
                    return null;

                // Picks the first allowed value of the default-value property that has any
                // translation equal to the input, in any language. If texts are duplicated, the list order
                // decides which one is returned.
                return CurrentExchange.ValoreAmmissibileProprieta.Lista.Where(x => x.Proprieta_Id == PropertyIds.DatiTecnici.ValoreProprietaPredefinito && x.StrValue != null && x.StrValue.Descrizioni.Any(y => y.Descrizione == internalValue)).Select(x => x.StrValue).FirstOrDefault();
            };
            // Numeric variant: it finds the same allowed value as the text lambda but parses its
            // base description instead of returning the value.
            Func<string, double?> trovaValoreLocalizzatoDbl = (internalValue) =>
            {
                if (internalValue.ToUpper() == "DISTRIBUTORI")
                    return null;

                // When nothing matches, valLoc is null and the next line throws; each case catches
                // that and maps it to a null number.
                var valLoc = CurrentExchange.ValoreAmmissibileProprieta.Lista.Where(x => x.Proprieta_Id == PropertyIds.DatiTecnici.ValoreProprietaPredefinito && x.StrValue != null && x.StrValue.Descrizioni.Any(y => y.Descrizione == internalValue)).Select(x => x.StrValue).FirstOrDefault();
                // Dots become commas before parsing with the current culture, e.g. "12.5" becomes
                // "12,5", which reads as 12.5 where the comma is the decimal separator.
                return Convert.ToDouble(valLoc.DescrizioneBase.Replace(".", ","));
            };

            try
            {
                // Only properties linked to this connection type are processed, in the order they
                // appear in the list.
                var matchingRows = CurrentExchange.ProprietaTipoAllacciamento.Lista.Where(x => x.Allacciamento_Id == tipoAllacciamento.Id);

                if (matchingRows != null && matchingRows.Count() > 0)
                {
                    foreach (var pta in matchingRows.ToList())
                    {
                        // A property id with no matching property aborts the whole loop through
                        // the outer catch, so entries gathered so far are returned.
                        var pr = CurrentExchange.Proprieta.Lista.Where(x => x.Id == pta.Proprieta_Id).FirstOrDefault();

                        if (pr == null)
                        {
                            throw new Exception($"Non è stata trovata la proprietà Articolo Id {pta.Proprieta_Id}");
                        }

                        // An empty internal name skips the property, while a null one throws on
                        // ToUpper and is logged by the inner catch.
                        if (pr.InternalName != "")
                        {

                            // Reset for every property so a value from the previous iteration
                            // never leaks into this one.
                            double? pDbl = null;
                            ValoreLocalizzato pStr = null;
                            try
                            {

                                // Each case builds the column name from the article connection
                                // prefix plus a fixed suffix, e.g. prefix "X" and ALETTATURA read
                                // column "XAlettatura".
                                switch (pr.InternalName.ToUpper())
                                {
                                    case "ALETTATURA":
                                        try
                                        {
                                            pStr = trovaValoreLocalizzatoStr(GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}Alettatura"));
                                        }
                                        catch
                                        {
                                            // Every case catches its own lookup failure, so a
                                            // missing column or unmatched text leaves the value
                                            // null without logging.
                                            pStr = null;
                                        }
                                        break;
                                    case "CANALIZZABILE":
                                        try
                                        {
                                            pStr = trovaValoreLocalizzatoStr(GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}Canalizzabile"));
                                        }
                                        catch
                                        {
                                            pStr = null;
                                        }
                                        break;
                                    case "TIPOFRIGO":
                                        try
                                        {
                                            pStr = trovaValoreLocalizzatoStr(GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}TipoFrigo"));
                                        }
                                        catch
                                        {
                                            pStr = null;
                                        }
                                        break;
                                    case "TEMPERATURAACQUA":
                                        try
                                        {
                                            // This property reads the column with suffix
                                            // "TemperaturaAcqua". The
                                            // matched number also overwrites the caller's
                                            // nTotnRighe, and it becomes 0 when nothing matches.
                                            pDbl = trovaValoreLocalizzatoDbl(GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}TemperaturaAcqua"));
                                        }
                                        catch
                                        {
                                            pDbl = null;
                                        }
                                        nTotnRighe = pDbl ?? 0;
                                        break;

                                    // This case and the two after it follow the same numeric
                                    // pattern as the water temperature but leave the counters
                                    // untouched.
                                    case "ADISTANZASUGGESTIONE":
                                        try
                                        {
                                            pDbl = trovaValoreLocalizzatoDbl(GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}ADistanzaSuggestione"));
                                        }
                                        catch
                                        {
                                            pDbl = null;
                                        }
                                        break;
                                    case "MIASUGGESTIONE":
                                        try
                                        {
                                            pDbl = trovaValoreLocalizzatoDbl(GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}MIASuggestione"));
                                        }
                                        catch
                                        {
                                            pDbl = null;
                                        }
                                        break;
                                    case "NUMEROVENTOLE":
                                        try
                                        {
                                            pDbl = trovaValoreLocalizzatoDbl(GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}NumeroVentole"));
                                        }
                                        catch
                                        {
                                            pDbl = null;
                                        }
                                        break;
                                    case "CAPACITAKG12H":
                                        // Capacity is read differently by connection type; for
                                        // types not listed here, pStr stays null and no entry is
                                        // added.
                                        if (CodiceExtendedAllacciamento == AllacciamentoCodes.FRIGORIFERO || CodiceExtendedAllacciamento == AllacciamentoCodes.CELLA)
                                        {
                                            // This column is expected to carry a value like
                                            // "CAPACITA12_40", whose prefix is cut off before
                                            // parsing.
                                            var capacita = GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}Capacita12");
                                            try
                                            {
                                                // For "CAPACITA12_40" the substring is "40", giving
                                                // the text "40 Kg 12hr" to look up; a shorter or
                                                // non-numeric value throws and yields null.
                                                pStr = trovaValoreLocalizzatoStr(Convert.ToDouble(capacita.Substring("CAPACITA12_".Length)) + " Kg 12hr");
                                            }
                                            catch
                                            {
                                                pStr = null;
                                            }
                                        }
                                        else if (CodiceExtendedAllacciamento == AllacciamentoCodes.APPARECCHIATURE_PER_GELATERIA)
                                        {
                                            try
                                            {
                                                // Here the column already holds the bare number, so
                                                // only the " Kg 12hr" suffix is appended; a null
                                                // cell gives " Kg 12hr", which is then looked up as
                                                // is.
                                                pStr = trovaValoreLocalizzatoStr($"{GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}CapacitaKg12H")} Kg 12hr");
                                            }
                                            catch
                                            {
                                                pStr = null;
                                            }
                                        }
                                        break;
                                    case "TIPOALIMENTAZIONE":
                                        // Power supply type is resolved only for the two
                                        // refrigeration connection codes.
                                        if (CodiceExtendedAllacciamento == AllacciamentoCodes.FRIGORIFERO || CodiceExtendedAllacciamento == AllacciamentoCodes.CELLA)
                                        {
                                            try
                                            {
                                                pStr = trovaValoreLocalizzatoStr($"{GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}TipoAlimentazione")}");
                                            }
                                            catch
                                            {
                                                pStr = null;
                                            }
                                        }
                                        break;
                                    case "REFRIGERAZIONE":
                                        // Refrigeration is a numeric property and applies only to
                                        // ice cream equipment connections.
                                        if (CodiceExtendedAllacciamento == AllacciamentoCodes.APPARECCHIATURE_PER_GELATERIA)
                                        {
                                            try
                                            {
                                                pDbl = trovaValoreLocalizzatoDbl(GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}Refrigerazione"));
                                            }
                                            catch
                                            {
                                                pDbl = null;
                                            }
                                        }
                                        break;
                                    case "TIPORADIOLOGICO":
                                        // This property is resolved only for bedpan washer
                                        // connections.
                                        if (CodiceExtendedAllacciamento == AllacciamentoCodes.LAVAPADELLE)
                                        {
                                            try
                                            {
                                                pStr = trovaValoreLocalizzatoStr($"{GetRowStringField(currentDataRow, currentDataRowC, $"{CodiceExtendedAllacciamentoArticolo}TipoRadiologico")}");
                                            }
                                            catch
                                            {
                                                pStr = null;
                                            }
                                        }
                                        break;

                                    // Properties with any other internal name produce no value and
                                    // so no entry.
                                    default:
                                        pStr = null;
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Reached only when something outside the per-case catches throws,
                                // such as a null internal name; the error is logged with row
                                // number 0.
                                new DataExchangeWriteLog { ProcessName = "CaricaPropertyIstanzeAllacciamento", RowNumber = 0, ErrorMessage = ex.Message }.Save();
                                nRighe2++;
                            }
                            // A property is added when either value is set; the text value
                            // supplies only its id, and the number is stored directly.
                            if (pDbl != null || pStr != null)
                            {
                                // Each entry gets a fresh id, and its article connection id is
                                // left null here.
                                ret.Add(new ProprietaIstanzaAllacciamentoArticolo
                                {
                                    ValueType = pr.ValueType,
                                    DblValue = pDbl,
                                    IntValue = null,
                                    DateValue = null,
                                    Proprieta_Id = pr.Id,
                                    StrValue_Id = pStr?.Id,
                                    AllacciamentoArticolo_Id = null,
                                    Id = Guid.NewGuid()
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logs failures from the property loop itself, such as an unknown property id; the
                // loop stops there, and the partial list is still returned.
                new DataExchangeWriteLog { ProcessName = "CaricaPropertyIstanzeAllacciamento", RowNumber = 0, ErrorMessage = e.Message }.Save();
                nRighe2++;
            }

            return ret;
        }
    }
}
