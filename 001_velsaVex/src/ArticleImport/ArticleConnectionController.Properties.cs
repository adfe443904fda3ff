/*
 * Turns one imported row into property instances for an Allacciamento, then reconciles them with
 * the instances already attached to an article link. BuildPropertyInstances looks up the
 * Allacciamento by code and walks the property definitions of its TipoAllacciamento. It fills each
 * value from either the split line values or a DataRow column, depending on the key.
 * SyncPropertyInstances matches that list against articleLink.Proprieta by Proprieta_Id: absent
 * ones are marked Cancellato, matching ones are updated in place and unseen ones are appended.
 * Changed instances get the brand's LastUpdateVersion and are added to
 * CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using velsaVex.Models;

namespace ArticleImport
{
    partial class ArticleConnectionController : velsaVex.DataExchange.DataExchangeBaseController
    {
        /// <summary>
        /// Returns null when no Allacciamento has this code, or when one of the two keys checked
        /// below has no line values. Otherwise it returns a list, which may be empty or only partly
        /// filled if an exception was logged partway through.
        /// </summary>
        private List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> BuildPropertyInstances(DataRow row, string allacciamentoKey, string[] lineValues)
        {
            // Looks up by Codice; if several share the code, the first one wins.
            Allacciamento link = CurrentExchange.Allacciamento.Lista.FirstOrDefault(x => x.Codice == allacciamentoKey);

            if (link == null)
                return null;

            List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> properties = new List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo>();

            // For these two keys the line values are required, so a missing array ends the build
            // with null before any property is looked at.
            if (allacciamentoKey == "AZZ0100730" || allacciamentoKey == "AZZ0100890")
            {
                if (lineValues == null) 
                    return null;
            }

            try
            {

                // These are the property definitions attached to the link's TipoAllacciamento;
                // each yields at most one instance.
                var typeProperties = CurrentExchange.ProprietaTipoAllacciamento.Lista.Where(x => x.TipoAllacciamento_Id == link.TipoAllacciamento_Id);

                if (typeProperties != null)
                {
                    if (typeProperties.Count() > 0)
                    {
                        foreach (ProprietaTipoAllacciamento typeProperty in typeProperties.ToList())
                        {
                            // An unknown Proprieta_Id throws, and the catch below logs it.
                            // Instances added before that point stay in the returned list.
                            Proprieta proprieta = CurrentExchange.Proprieta.Lista.FirstOrDefault(x => x.Id == typeProperty.Proprieta_Id);

                            if (proprieta == null)
                                throw new Exception(String.Format("Non è stata trovata la proprietà con ID = {0}", typeProperty.Proprieta_Id));

                            if (proprieta.InternalName != "")
                            {
                                //------------- lo faccio perchè ad ogni giro lo devo resettare.
                                double? doubleValue = null;
                                ValoreLocalizzato localizedValue = null;

                                // Matching ignores case because of ToUpper. For the four
                                // line-value keys, lineValues = {a, b, c, d} gives LINE.MAX = a,
                                // LINE.TYP3 = b, LINE.TYP = c and LINE.TYP2 = d, each wrapped in a
                                // ValoreLocalizzato.
                                switch (proprieta.InternalName.ToUpper())
                                {
                                    case "LINE.TYP": 
                                        if (allacciamentoKey == "AZZ0100730" || allacciamentoKey == "AZZ0100821" || allacciamentoKey == "AZZ0100830" || allacciamentoKey == "AZZ0100890")
                                            localizedValue = CreateValoreLocalizzato(lineValues[2]);
                                        break;

                                    case "LINE.TYP2":
                                        if (allacciamentoKey == "AZZ0100730" || allacciamentoKey == "AZZ0100821" || allacciamentoKey == "AZZ0100830" || allacciamentoKey == "AZZ0100890")
                                            localizedValue = CreateValoreLocalizzato(lineValues[3]);
                                        break;

                                    case "LINE.TYP3":
                                        if (allacciamentoKey == "AZZ0100730" || allacciamentoKey == "AZZ0100821" || allacciamentoKey == "AZZ0100830" || allacciamentoKey == "AZZ0100890")
                                            localizedValue = CreateValoreLocalizzato(lineValues[1]);
                                        break;

                                    // The only numeric property: read from the Referenza column
                                    // for the four line-value keys and from Minimo for AZZ0100930.
                                    // For any other key the value stays null, but the instance is
                                    // still added.
                                    case "LINE.REF":
                                        if (allacciamentoKey == "AZZ0100730" || allacciamentoKey == "AZZ0100821" || allacciamentoKey == "AZZ0100830" || allacciamentoKey == "AZZ0100890")
                                            doubleValue = ParseDouble(row.Field<string>(@"Referenza"));
                                        else if (allacciamentoKey == "AZZ0100930")
                                            doubleValue = ParseDouble(row.Field<string>("Minimo"));
                                        break;

                                    case "LINE.MAX":
                                        if (allacciamentoKey == "AZZ0100730" || allacciamentoKey == "AZZ0100821" || allacciamentoKey == "AZZ0100830" || allacciamentoKey == "AZZ0100890")
                                            localizedValue = CreateValoreLocalizzato(lineValues[0]);
                                        break;

                                    // Any other internal name skips the Add below, so only these
                                    // five names ever produce instances.
                                    default:
                                        continue;
                                }

                                // Each instance gets a fresh Guid and no AllacciamentoArticolo_Id.
                                // StrValue_Id is the Id of the created ValoreLocalizzato, or null.
                                // Instances with no value are kept here; SyncPropertyInstances
                                // drops new ones whose typed value is null.
                                properties.Add(new velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo()
                                {
                                    ValueType = proprieta.ValueType,
                                    DblValue = doubleValue,
                                    IntValue = null,
                                    DateValue = null,
                                    Proprieta_Id = proprieta.Id,
                                    StrValue_Id = localizedValue?.Id,
                                    AllacciamentoArticolo_Id = null,
                                    Id = Guid.NewGuid()
                                });
                            }
                        }


                    }
                }


            }
            catch (Exception exc)
            {
                // Errors do not propagate to the caller: they are logged with code 6032 and the
                // row's Capital field, and the method still returns what it had built.
                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ProcessName = "sys.importvisuallinks",
                    ErrorID = 6032,
                    RowNumber = 0,
                    ErrorMessage = exc.Message + " - " + row.Field<string>("Capital")
                }.WriteLogEntry();
            }


            return properties;

        }
        /// <summary>
        /// Pairs are found by Proprieta_Id and existing entries are modified in place. The return
        /// value is the final state of the changed flag as the two passes below leave it.
        /// </summary>
        private bool SyncPropertyInstances(AllacciamentoArticolo articleLink, List<ProprietaIstanzaAllacciamentoArticolo> newProperties, velsaVex.Models.Brand brand)
        {
            List<ProprietaIstanzaAllacciamentoArticolo> existing = articleLink.Proprieta;
            bool changed = false;

            foreach (var proprieta in existing)
            {
                // When an existing instance's property is no longer in the new list, it is
                // soft-deleted. It is set to Cancellato and stamped with the brand version even if
                // it was already cancelled.
                if (!newProperties.Select(p => p.Proprieta_Id).Contains(proprieta.Proprieta_Id))
                {
                    changed = changed || (proprieta.Status != Stato.Cancellato);
                    proprieta.Status = Stato.Cancellato;
                    proprieta.LastUpdateVersion = brand.LastUpdateVersion;
                    if (changed)
                    {
                        CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprieta);
                    }
                }
                else foreach (var proprietaDaAggiornare in newProperties)
                    {
                        if (proprieta.Proprieta_Id.Equals(proprietaDaAggiornare.Proprieta_Id))
                        {
                            // The flag starts over for each matched pair, so the check below
                            // reflects only this pair's differences.
                            changed = false;
                            changed = changed || proprieta.ValueType != proprietaDaAggiornare.ValueType;
                            proprieta.ValueType = proprietaDaAggiornare.ValueType;
                            // Only the value field for the new ValueType is compared and copied;
                            // the other value fields keep their old contents.
                            if (proprieta.ValueType == ValueTypes.TypeDouble)
                            {
                                changed = changed || (proprieta.DblValue != proprietaDaAggiornare.DblValue);
                                proprieta.DblValue = proprietaDaAggiornare.DblValue;
                            }
                            else if (proprieta.ValueType == ValueTypes.TypeInt)
                            {
                                changed = changed || (proprieta.IntValue != proprietaDaAggiornare.IntValue);
                                proprieta.IntValue = proprietaDaAggiornare.IntValue;
                            }
                            else if (proprieta.ValueType == ValueTypes.TypeDate)
                            {
                                changed = changed || (proprieta.DateValue != proprietaDaAggiornare.DateValue);
                                proprieta.DateValue = proprietaDaAggiornare.DateValue;
                            }
                            else if (proprieta.ValueType == ValueTypes.TypeFixedList)
                            {
                                // Null-safe comparison: it counts as a change when exactly one
                                // side is null, or when both are set and differ.
                                changed = changed || ((proprieta.StrValue_Id != null) ?
                                    !proprieta.StrValue_Id.Equals(proprietaDaAggiornare.StrValue_Id) :
                                    (proprietaDaAggiornare.StrValue_Id != null));
                                proprieta.StrValue_Id = proprietaDaAggiornare.StrValue_Id;
                            }
                            // A previously cancelled instance is reactivated, and that counts as a
                            // change.
                            changed = changed || (proprieta.Status != Stato.Attivo);
                            proprieta.Status = Stato.Attivo;
                            changed = changed || ((proprieta.Proprieta_Id != null) ?
                                    !proprieta.Proprieta_Id.Equals(proprietaDaAggiornare.Proprieta_Id) :
                                    (proprietaDaAggiornare.Proprieta_Id != null));
                            proprieta.Proprieta_Id = proprietaDaAggiornare.Proprieta_Id;
                            // The version is stamped and the instance queued only when something
                            // differed, so an unchanged instance is not queued again.
                            if (changed)
                            {
                                proprieta.LastUpdateVersion = brand.LastUpdateVersion;
                                CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprieta);
                            }
                        }
                    }
            }

            // Second pass: appends new instances whose Proprieta_Id is not already among the
            // existing ones.
            foreach (var proprietaDaAggiornare in newProperties)
            {
                if (!existing.Select(p => p.Proprieta_Id).Contains(proprietaDaAggiornare.Proprieta_Id))
                {
                    // A new instance with no value in the field for its ValueType is skipped. For
                    // example, a TypeDouble instance with a null DblValue is never appended.
                    if ((proprietaDaAggiornare.ValueType == ValueTypes.TypeFixedList && proprietaDaAggiornare.StrValue_Id == null)
                        || (proprietaDaAggiornare.ValueType == ValueTypes.TypeDouble && proprietaDaAggiornare.DblValue == null)
                        || (proprietaDaAggiornare.ValueType == ValueTypes.TypeInt && proprietaDaAggiornare.IntValue == null)
                        || (proprietaDaAggiornare.ValueType == ValueTypes.TypeDate && proprietaDaAggiornare.DateValue == null))
                        continue;
                    // Each appended instance sets the flag to true, so any addition makes the
                    // method report a change.
                    changed = true;
                    if (changed)
                    {
                        proprietaDaAggiornare.LastUpdateVersion = brand.LastUpdateVersion;
                        CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaDaAggiornare);
                    }
                }
            }

            return changed;
        }
    }
}
