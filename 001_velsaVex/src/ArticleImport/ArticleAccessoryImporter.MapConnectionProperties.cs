/*
 * Builds the property values of one connection on an imported article by reading columns from a
 * source DataRow. The field name picks a connection definition from CurrentExchange, and the
 * properties linked to that connection are walked one by one. For each property, a fixed pairing
 * of its upper-cased internal name with the field name chooses the source column. It also chooses
 * whether that column's text becomes a localized value or a number. Properties that match no
 * branch are dropped, and errors inside the mapping loop go to the data exchange log instead of
 * reaching the caller.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;

#endregion

namespace ArticleImport
{
    internal partial class ArticleAccessoryImporter : DataExchangeBaseController
    {
        #region private methods

        /// <summary>
        /// Returns a new list each call, and the list may be empty. The fieldName must equal the
        /// InternalName of an entry in CurrentExchange.Allacciamento.Lista, or the method throws
        /// before any mapping starts.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> MapConnectionProperties(DataRow reader, string fieldName)
        {
            // Lookup is by exact string equality on InternalName; if several entries share the
            // name, FirstOrDefault takes the first in list order.
            var cAllacciamento = CurrentExchange.Allacciamento.Lista.Where(s => s.InternalName == fieldName).FirstOrDefault();
            // This throw sits outside the try block, so an unknown field name reaches the caller
            // instead of being logged.
            if (cAllacciamento == null) throw new Exception(string.Format(Resources.DataExchange.ProprietaUnknown, fieldName));
            // Created before the try so that the catch can fall through to the return. A failure
            // part-way through the loop therefore returns the items added before the failing
            // property, not an empty list.
            var lstPrtIst = new List<ProprietaIstanzaAllacciamentoArticolo>();

            // Any exception thrown from here on, including a missing column in reader.Field or a
            // failed conversion, is caught below. The method then returns normally.
            try
            {
                // Mapping runs only when IsEmptyDataRow returns true for this field and row; when
                // it returns false, the empty list is returned.
                var b = IsEmptyDataRow(fieldName, reader);

                // The nested checks below only guard the loop; no else branch adds anything, so
                // every path that skips them returns an empty list.
                if(b)
                {
                    // The Where query is lazy. It is evaluated by Count() and again by ToList(),
                    // so both see the list contents at that moment.
                    var proprietaAllac = CurrentExchange.ProprietaTipoAllacciamento.Lista.Where(p => p.IdAllacciamento == cAllacciamento.Id);
                    if (proprietaAllac != null)
                    {
                        if (proprietaAllac.Count() > 0)
                        {
                            // ToList takes a snapshot of the matching connection-type properties,
                            // so the loop iterates over a fixed set.
                            foreach (var pa in proprietaAllac.ToList())
                            {
                                // Each connection-type entry refers to a property by id, and the
                                // full property definition is fetched from the exchange's property
                                // list. A dangling id raises an exception that the catch block
                                // logs, which ends the loop early.
                                var proprieta = CurrentExchange.Proprieta.Lista.Where(p => p.Id == pa.IdProprieta).FirstOrDefault();
                                if (proprieta == null) throw new Exception(string.Format(Resources.DataExchange.ProprietaIdInvalido, pa.Proprieta.Id));
                                // Properties with an empty internal name are skipped and produce
                                // no instance.
                                if (proprieta.InternalName == "") continue;
                                // At most one of these two values is set per property. dblValue is
                                // set by the numeric branches and valLoc by the localized-text
                                // branches; the other stays null in the created instance.
                                double? dblValue = null;
                                ValoreLocalizzato valLoc = null;
                                // Upper-casing makes the property name match regardless of its
                                // stored case. The == comparisons below are still exact, ordinal
                                // matches against the StringTable names.
                                var internalName = proprieta.InternalName.ToUpper();

                                // Each branch is one property internal name, and its inner chain
                                // maps field names to source columns. When the property matches
                                // but the field name matches none of the inner cases, no value is
                                // read. The property is still added below with both values null.
                                if (internalName == StringTable.GetParameterName(971585))
                                {
                                    if (fieldName == StringTable.GetParameterName(929196))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(971896)));
                                    else if (fieldName == StringTable.GetParameterName(929288))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(971945)));
                                    else if (fieldName == StringTable.GetParameterName(929370))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(971976)));
                                }
                                else if (internalName == StringTable.GetParameterName(971631))
                                {
                                    // Text is read with DataRow.Field<string>, which yields null
                                    // for a DBNull cell and throws if the named column is absent
                                    // from the row's table. The string is then turned into a
                                    // localized value.
                                    if (fieldName == StringTable.GetParameterName(929196))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972023)));
                                    else if (fieldName == StringTable.GetParameterName(917301))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972066)));
                                    else if (fieldName == StringTable.GetParameterName(929233))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972105)));
                                    else if (fieldName == StringTable.GetParameterName(929288))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972134)));
                                    else if (fieldName == StringTable.GetParameterName(929295))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972159)));
                                    else if (fieldName == StringTable.GetParameterName(929359))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972196)));
                                    else if (fieldName == StringTable.GetParameterName(929370))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972225)));
                                }
                                else if (internalName == StringTable.GetParameterName(971648))
                                {
                                    // Only two field names are handled for this property. Any
                                    // other connection leaves valLoc null here but still adds the
                                    // property.
                                    if (fieldName == StringTable.GetParameterName(929247))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972266)));
                                    else if (fieldName == StringTable.GetParameterName(929256))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972301)));
                                }
                                else if (internalName == StringTable.GetParameterName(971685))
                                {
                                    if (fieldName == StringTable.GetParameterName(929247))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972338)));
                                    else if (fieldName == StringTable.GetParameterName(929256))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972359)));
                                    else if (fieldName == StringTable.GetParameterName(929288))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972382)));
                                }
                                else if (internalName == StringTable.GetParameterName(971711))
                                {
                                    if (fieldName == StringTable.GetParameterName(929247))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972403)));
                                    else if (fieldName == StringTable.GetParameterName(929256))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(972444)));
                                }
                                else if (internalName == StringTable.GetParameterName(971730))
                                {
                                    // Numeric branches pass the column text through ToNumber and
                                    // store the result, cast to double, in DblValue. Worked case:
                                    // if the property matches the 971698 name and fieldName
                                    // matches the 929288 name, the column named by 972722 is read
                                    // into DblValue, and StrValue stays null.
                                    if (fieldName == StringTable.GetParameterName(917301))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972487)));
                                    else if (fieldName == StringTable.GetParameterName(929295))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972520)));
                                }
                                else if (internalName == StringTable.GetParameterName(971698))
                                {
                                    // This property has a column for nine different field names,
                                    // the widest mapping in the method. Each field name reads its
                                    // own distinct column.
                                    if (fieldName == StringTable.GetParameterName(929196))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972551)));
                                    else if (fieldName == StringTable.GetParameterName(917301))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972590)));
                                    else if (fieldName == StringTable.GetParameterName(929233))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972625)));
                                    else if (fieldName == StringTable.GetParameterName(929247))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972650)));
                                    else if (fieldName == StringTable.GetParameterName(929256))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972685)));
                                    else if (fieldName == StringTable.GetParameterName(929288))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972722)));
                                    else if (fieldName == StringTable.GetParameterName(929295))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972743)));
                                    else if (fieldName == StringTable.GetParameterName(929359))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972776)));
                                    else if (fieldName == StringTable.GetParameterName(929370))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972801)));
                                }
                                else if (internalName == StringTable.GetParameterName(971763))
                                {
                                    // Two connections carry this numeric property; for every other
                                    // field name it is added without a value.
                                    if (fieldName == StringTable.GetParameterName(929288))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972838)));
                                    else if (fieldName == StringTable.GetParameterName(929359))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972871)));
                                }
                                else if (internalName == StringTable.GetParameterName(971788))
                                {
                                    if (fieldName == StringTable.GetParameterName(929288))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972908)));
                                    else if (fieldName == StringTable.GetParameterName(929359))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972941)));
                                }
                                else if (internalName == StringTable.GetParameterName(971821))
                                {
                                    // Four field names map to their own numeric columns for this
                                    // property.
                                    if (fieldName == StringTable.GetParameterName(917301))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(972978)));
                                    else if (fieldName == StringTable.GetParameterName(929288))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(973017)));
                                    else if (fieldName == StringTable.GetParameterName(929295))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(973058)));
                                    else if (fieldName == StringTable.GetParameterName(929359))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(973095)));
                                }
                                else if (internalName == StringTable.GetParameterName(971741))
                                {
                                    // Another localized-text property, read only for the same two
                                    // field names used by several branches above.
                                    if (fieldName == StringTable.GetParameterName(929247))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(973140)));
                                    else if (fieldName == StringTable.GetParameterName(929256))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(973173)));
                                }
                                else if (internalName == StringTable.GetParameterName(971752))
                                {
                                    // Several numeric columns feed this property, chosen by the
                                    // field name as in the other branches.
                                    if (fieldName == StringTable.GetParameterName(929247))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(970324)));
                                    if (fieldName == StringTable.GetParameterName(929256))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(973208)));
                                    else if (fieldName == StringTable.GetParameterName(929288))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(970305)));
                                    else if (fieldName == StringTable.GetParameterName(929359))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(973243)));
                                }
                                else if (internalName == StringTable.GetParameterName(971854))
                                {
                                    if (fieldName == StringTable.GetParameterName(929288))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(973266)));
                                    else if (fieldName == StringTable.GetParameterName(929359))
                                        dblValue = (double)ToNumber(reader.Field<string>(StringTable.GetParameterName(973307)));
                                }
                                else if (internalName == StringTable.GetParameterName(971608))
                                {
                                    // Localized text for this property comes from two columns,
                                    // chosen by which of two field names is being imported.
                                    if (fieldName == StringTable.GetParameterName(917301))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(973352)));
                                    else if (fieldName == StringTable.GetParameterName(929295))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(973397)));
                                }
                                else if (internalName == StringTable.GetParameterName(968844))
                                {
                                    // A single field name supplies a value for this property.
                                    // Other connections add it with both values null.
                                    if (fieldName == StringTable.GetParameterName(929288))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(973440)));
                                }
                                else if (internalName == StringTable.GetParameterName(971881))
                                {
                                    // Localized text read for two field names, mirroring the
                                    // branch at the 971741 name.
                                    if (fieldName == StringTable.GetParameterName(929247))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(973457)));
                                    else if (fieldName == StringTable.GetParameterName(929256))
                                        valLoc = ToLocalizedValue(reader.Field<string>(StringTable.GetParameterName(973488)));
                                }
                                else if (internalName != StringTable.GetParameterName(971562))
                                {
                                    // A property whose name matches none of the branches above is
                                    // skipped, except the one named by 971562. That property falls
                                    // through and is added with both values null.
                                    continue;
                                }

                                // Each instance gets a fresh Guid and a reference to the property
                                // definition. IntValue, DateValue and AllacciamentoArticolo are
                                // always left null by this method. ValueType is copied from the
                                // property definition rather than derived from which value was
                                // filled.
                                lstPrtIst.Add(new ProprietaIstanzaAllacciamentoArticolo
                                {
                                    ValueType = proprieta.ValueType,
                                    DblValue = dblValue,
                                    IntValue = null,
                                    DateValue = null,
                                    Proprieta = proprieta,
                                    StrValue = valLoc,
                                    AllacciamentoArticolo = null,
                                    Id = Guid.NewGuid()
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The log entry carries only the exception message and a fixed row number of 0.
                // The failing row and property cannot be identified from it.
                var log = new DataExchangeWriteLog
                {
                    ProcessName = Resources.DataExchangeAziende.LogGetAziendaFromDataRow,
                    RowNumber = 0,
                    ErrorMessage = e.Message
                };
                // Logging replaces rethrowing, so callers cannot tell a failed mapping from one
                // that produced fewer properties.
                log.LogWrite();
            }

            // Holds every property instance added before the loop finished or an exception stopped
            // it.
            return lstPrtIst;

        }
        #endregion

    }
}
