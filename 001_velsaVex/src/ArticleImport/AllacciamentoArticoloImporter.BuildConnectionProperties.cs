/*
 * Builds the list of property instances to attach to an article's connection, using a dictionary
 * of imported field values and a connection code. The code is resolved against the current
 * exchange's connection list, and the property types matching that connection are walked in order.
 * For each type it finds the property definition, picks a numeric or localized value from the
 * dictionary according to the property's upper-cased internal name and sometimes the connection
 * code, and appends a new instance. Errors inside the loop are logged, counted in errorCount and
 * end the loop, and the list built so far is returned.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Web.Http;
using velsaVex;
using velsaVex.DataExchange;
using velsaVex.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArticleImport
{
    internal partial class AllacciamentoArticoloImporter : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Returns instances for the properties that match; errorCount is incremented at most once
        /// per call, and only for failures raised inside the try block.
        /// </summary>
        private System.Collections.Generic.List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> BuildConnectionProperties(System.Collections.Generic.Dictionary<string, string> properties, string connectionCode, ref int errorCount)
        {
            // The context carries the code into MatchesConnection and, through the found
            // connection, into MatchesPropertyType, so Code and Connection must be set before
            // those predicates run.
            AllacciamentoArticoloImporter.ConnectionContext context;
            context = new AllacciamentoArticoloImporter.ConnectionContext();
            context.Code = connectionCode;
            // Takes the first connection in list order that satisfies MatchesConnection; later
            // matches are ignored.
            context.Connection = System.Linq.Enumerable.FirstOrDefault<velsaVex.Models.Allacciamento>(System.Linq.Enumerable.Where<velsaVex.Models.Allacciamento>(CurrentExchange.Allacciamento.Lista, new System.Func<velsaVex.Models.Allacciamento, bool>(context.MatchesConnection)));

            // An unknown code throws before the try block, so the exception reaches the caller
            // directly: nothing is logged here and errorCount is unchanged.
            if (context.Connection == null)
            {
                throw new System.Exception(string.Format(StringTable.GetParameterName(971416), context.Code));
            }

            System.Collections.Generic.List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> result;
            result = new System.Collections.Generic.List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo>();

            try
            {
                // Lazily filtered; Count and ToList each run the predicate over the full list
                // again.
                System.Collections.Generic.IEnumerable<velsaVex.Models.ProprietaTipoAllacciamento> propertyTypes;
                propertyTypes = System.Linq.Enumerable.Where<velsaVex.Models.ProprietaTipoAllacciamento>(CurrentExchange.ProprietaTipoAllacciamento.Lista, new System.Func<velsaVex.Models.ProprietaTipoAllacciamento, bool>(context.MatchesPropertyType));

                // If no property type matches, the method returns an empty list without logging or
                // counting an error.
                if (propertyTypes != null && System.Linq.Enumerable.Count<velsaVex.Models.ProprietaTipoAllacciamento>(propertyTypes) > 0)
                {
                    foreach (var propertyType in System.Linq.Enumerable.ToList(propertyTypes))
                    {
                        // A fresh context per type lets MatchesProperty compare against this type
                        // alone.
                        AllacciamentoArticoloImporter.PropertyContext propertyContext = new AllacciamentoArticoloImporter.PropertyContext();
                        propertyContext.PropertyType = propertyType;
                        velsaVex.Models.Proprieta property;
                        property = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(CurrentExchange.Proprieta.Lista, new System.Func<velsaVex.Models.Proprieta, bool>(propertyContext.MatchesProperty)));
                        // A missing definition throws into the catch below, which ends the loop.
                        // For example, with three types where the second has no definition, the
                        // first instance stays in the result, errorCount rises by one and the
                        // third is never processed.
                        if (property == null)
                        {
                            throw new System.Exception(string.Format(
                                StringTable.GetParameterName(971499),
                                propertyContext.PropertyType.Proprieta.Id));
                        }

                        // A property with an empty internal name gets no instance and is skipped
                        // silently.
                        if (!(property.InternalName == ""))
                        {
                            System.Nullable<double> doubleValue;
                            doubleValue = default(System.Nullable<double>);
                            velsaVex.Models.ValoreLocalizzato localizedValue = null;

                            string name;
                            // Upper-casing the name first means the comparisons below see the same
                            // value whatever the case of InternalName.
                            name = property.InternalName.ToUpper();

                            // Each branch reads its value only if the dictionary contains the key.
                            // If the key is absent, the instance is still added with both values
                            // null.
                            if (name == StringTable.GetParameterName(971631))
                            {
                                if (properties.ContainsKey(StringTable.GetParameterName(1047084)))
                                {
                                    localizedValue = CreateValoreLocalizzato(properties[StringTable.GetParameterName(1047084)]);
                                }
                            }
                            else if (name == StringTable.GetParameterName(971711))
                            {
                                // This localized value is used only for two specific connection
                                // codes. For any other code, the property is still added, but
                                // without a value.
                                if ((
                                        (context.Code == StringTable.GetParameterName(929247))
                                        || (context.Code == StringTable.GetParameterName(929265))
                                    ) && properties.ContainsKey(StringTable.GetParameterName(1026654)))
                                {
                                    localizedValue = CreateValoreLocalizzato(properties[StringTable.GetParameterName(1026654)]);
                                }
                            }
                            else if (name == StringTable.GetParameterName(971698))
                            {
                                if (properties.ContainsKey(StringTable.GetParameterName(1045154)))
                                {
                                    // A field that fails to parse throws and is caught below,
                                    // stopping the remaining properties.
                                    doubleValue = new System.Nullable<double>(ParseNumber(properties[StringTable.GetParameterName(1045154)]));
                                }
                            }
                            else if (name == StringTable.GetParameterName(971752))
                            {
                                // The numeric source depends on the connection code: two codes
                                // read one key, a third code reads another, and any other code
                                // leaves DblValue null.
                                if ((
                                        (context.Code == StringTable.GetParameterName(929247))
                                        || (context.Code == StringTable.GetParameterName(929265))
                                    ) && properties.ContainsKey(StringTable.GetParameterName(966473)))
                                {
                                    doubleValue = new System.Nullable<double>(ParseNumber(properties[StringTable.GetParameterName(966473)]));
                                }
                                else if ((context.Code == StringTable.GetParameterName(929288)) &&
                                         properties.ContainsKey(StringTable.GetParameterName(1047091)))
                                {
                                    doubleValue = new System.Nullable<double>(ParseNumber(properties[StringTable.GetParameterName(1047091)]));
                                }
                            }
                            else if (name == StringTable.GetParameterName(971881))
                            {
                                if (properties.ContainsKey(StringTable.GetParameterName(1047076)))
                                {
                                    localizedValue = CreateValoreLocalizzato(properties[StringTable.GetParameterName(1047076)]);
                                }
                            }
                            else if (!(name == StringTable.GetParameterName(971562)
                                       || name == StringTable.GetParameterName(971585)
                                       || name == StringTable.GetParameterName(971608)
                                       || name == StringTable.GetParameterName(971685)
                                       || name == StringTable.GetParameterName(971730)
                                       || name == StringTable.GetParameterName(971741)
                                       || name == StringTable.GetParameterName(971788)
                                       || name == StringTable.GetParameterName(971821)
                                       || name == StringTable.GetParameterName(971648)
                                       || name == StringTable.GetParameterName(971763)
                                       || name == StringTable.GetParameterName(971854)
                                       || name == StringTable.GetParameterName(968844)))
                            {
                                continue;
                            }


                            System.Collections.Generic.List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> list = result;
                            // ValueType is copied from the definition. Only DblValue or
                            // StrValue_Id can carry data; IntValue and DateValue are always null.
                            velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo instance = new velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo()
                            {
                                ValueType = property.ValueType,
                                DblValue = doubleValue,
                                IntValue = null,
                                DateValue = null
                            };
                            instance.Proprieta_Id = new System.Nullable<System.Guid>(property.Id);
                            velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo target = instance;

                            System.Nullable<System.Guid> strValueId;

                            // StrValue_Id refers to the localized value through its Id and is left
                            // null when no localized value was chosen.
                            if (localizedValue == null)
                            {

                                System.Nullable<System.Guid> emptyId;
                                emptyId = default(System.Nullable<System.Guid>);
                                strValueId = emptyId;
                            }
                            else
                            {
                                strValueId = new System.Nullable<System.Guid>(localizedValue.Id);
                            }
                            target.StrValue_Id = strValueId;
                            // The link to the owning connection is left null; nothing in this
                            // method sets it.
                            instance.AllacciamentoArticolo = null;
                            // Each instance gets a freshly generated Id at the point it is added.
                            instance.Id = System.Guid.NewGuid();
                            list.Add(instance);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The log entry records only the exception message and row 0, so it does not
                // identify which property or row failed.
                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ProcessName = StringTable.GetParameterName(973521),
                    RowNumber = 0,
                    ErrorMessage = ex.Message
                }.Write();

                // Incremented once per call, however many properties remained unprocessed.
                errorCount++;
            }

            // On failure, the result still holds every instance added before the exception, so
            // callers should check errorCount rather than an empty list.
            return result;
        }
    }
}
