/*
 * Turns one imported data row into property-value records for an article connection, then merges
 * them into that connection's stored property set. BuildPropertyInstances finds the connection
 * type by name. It takes cabinet values from split code fields or from a parsed width column, and
 * returns new records that have no owner yet. SyncPropertyInstances matches those records with
 * AA.Proprieta by Proprieta_Id, soft-deleting vanished ones, updating or reviving matched ones and
 * adding new ones. Every changed or added record is stamped with the brand's LastUpdateVersion and
 * appended to CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista. SyncPropertyInstances
 * enumerates its list argument, so a null result from the first method must not be passed to it.
 */
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Xml.Serialization;

namespace velsaVex.DataExchange.Ixmelix
{
    public partial class IxmelixDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns null when no connection type is named AttType, when the code/value split
        /// fails for a BR type, or when building the instances fails. Otherwise it returns one
        /// instance per handled property, with
        /// AllacciamentoArticolo_Id left null for SyncPropertyInstances to set.
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> BuildPropertyInstances(DataRow row, string AttType, string imgfield)
        {
            // Look up the connection type whose Nome equals AttType; if several share the name,
            // the first match wins.
            Allacciamento allacciamento = CurrentExchange.Allacciamento.Lista.FirstOrDefault(a => a.Nome == AttType);
            if (allacciamento == null)
                return null;

            List<ProprietaIstanzaAllacciamentoArticolo> retval = new List<ProprietaIstanzaAllacciamentoArticolo>();

            // vals stays null for every non-BR type, including the BC types, so their module,
            // finishing, hand and colour cases later yield a null lv.
            string[] vals = null;

            if (AttType == Consts.Tipo_Pianoforte_BR || AttType == Consts.Tipo_Forte_BR)
            {
                // For BR types the execution specification and finish columns are split into
                // parts; below, vals indexes 0 to 3 are read as colour, hand, module and
                // finishing.
                vals = SplitCodeAndValue(row.Field<string>("Specifiche_Esecuzione"), row.Field<string>("Finitura"));
                if (vals == null)
                    return null;
            }


            try
            {
                // Only property types linked to this connection type are considered. Where is
                // lazy, so Count and ToList each run the filter over the whole list.
                var proprietaTipoSet = CurrentExchange.ProprietaTipoAllacciamento.Lista.Where(p => p.Allacciamento_Id == allacciamento.Id);
                if (proprietaTipoSet != null && proprietaTipoSet.Count() > 0)
                {
                    foreach (var proprietaTipo in proprietaTipoSet.ToList())
                    {
                        Proprieta proprieta = CurrentExchange.Proprieta.Lista.FirstOrDefault(p => p.Id == proprietaTipo.Proprieta_Id);
                        // A linked property id with no Proprieta record throws here; the catch
                        // below turns it into a log entry and a null result for the whole row.
                        if (proprieta == null)
                            throw new Exception(string.Format(Resources.Resources.WeirdCondition, proprietaTipo.Proprieta_Id));

                        // Properties with an empty internal name have no mapping and produce no
                        // instance.
                        if (proprieta.InternalName == "")
                            continue;

                        double? dblVal = null;
                        ValoreLocalizzato lv = null;

                        // Upper-casing the internal name makes the match case-insensitive. Each
                        // named case adds an instance even when its type condition fails; in that
                        // case its value simply stays null.
                        switch (proprieta.InternalName.ToUpper())
                        {
                            case "CABINET_MODULE":
                                if (AttType == Consts.Tipo_Pianoforte_BR || AttType == Consts.Tipo_Forte_BR || AttType == Consts.Tipo_Pianoforte_BC || AttType == Consts.Tipo_Forte_BC)
                                    lv = vals != null ? CreateValoreLocalizzato(vals[2]) : null;
                                break;
                            case "CABINET_FINISHING":
                                if (AttType == Consts.Tipo_Pianoforte_BR || AttType == Consts.Tipo_Forte_BR || AttType == Consts.Tipo_Pianoforte_BC || AttType == Consts.Tipo_Forte_BC)
                                    lv = vals != null ? CreateValoreLocalizzato(vals[3]) : null;
                                break;
                            case "CABINET_HAND":
                                if (AttType == Consts.Tipo_Pianoforte_BR || AttType == Consts.Tipo_Forte_BR || AttType == Consts.Tipo_Pianoforte_BC || AttType == Consts.Tipo_Forte_BC)
                                    lv = vals != null ? CreateValoreLocalizzato(vals[1]) : null;
                                break;
                            case "CABINET_COLOUR":
                                if (AttType == Consts.Tipo_Pianoforte_BR || AttType == Consts.Tipo_Forte_BR || AttType == Consts.Tipo_Pianoforte_BC || AttType == Consts.Tipo_Forte_BC)
                                    lv = vals != null ? CreateValoreLocalizzato(vals[0]) : null;
                                break;
                            case "CABINET_WIDTH":
                                // Width comes from the Larghezza column for the four cabinet
                                // types, or from the column named by imgfield for the type name
                                // read from the string table. NormalizeItemCode runs before
                                // ParseDouble in both cases.
                                if (AttType == Consts.Tipo_Pianoforte_BR || AttType == Consts.Tipo_Forte_BR || AttType == Consts.Tipo_Pianoforte_BC || AttType == Consts.Tipo_Forte_BC)
                                    dblVal = ParseDouble(NormalizeItemCode(row.Field<string>("Larghezza")));
                                else if (AttType == ArticleImport.StringTable.GetParameterName(929288))
                                    dblVal = ParseDouble(NormalizeItemCode(row.Field<string>(imgfield)));
                                break;
                            // continue rather than break skips the Add below, so properties
                            // without a named case leave no record.
                            default:
                                continue;
                        }

                        // Each instance gets a new Guid. IntValue and DateValue are always null
                        // here, so only double and string-reference values come from this method.
                        retval.Add(
                            new ProprietaIstanzaAllacciamentoArticolo()
                            {
                                ValueType = proprieta.ValueType,
                                DblValue = dblVal,
                                IntValue = null,
                                DateValue = null,
                                Proprieta_Id = proprieta.Id,
                                StrValue_Id = lv == null ? null : (Guid?)lv.Id,
                                AllacciamentoArticolo_Id = null,
                                Id = Guid.NewGuid()
                            });
                    }
                    
                }

            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown. No partial list is returned, so sync
                // does not treat the missing properties as removed.
                new DataExchangeWriteLog()
                {
                    ProcessName = Resources.Resources.ProprietaAllacciamentoArticolo,
                    ErrorID = (int)ErroriAllineamento.AttByFamigliaNonCorretto,
                    RowNumber = 0,
                    ErrorMessage = ex.Message + "; DataInput[" + row.Field<string>("Codice")
                }.WriteLogEntry();
                return null;

            }
            // The list can be empty when the connection type has no linked properties or none of
            // them is mapped.
            return retval;
        }

        /// <summary>
        /// Confronto le proprietà e le sovrascrivo solo se ci sono modifiche
        /// </summary>
        private bool SyncPropertyInstances(AllacciamentoArticolo AA, List<ProprietaIstanzaAllacciamentoArticolo> proprietaIstanza)
        {
            bool modified = false;
            // oldList is AA.Proprieta itself, so the status and value changes below edit the
            // stored records in place.
            List<ProprietaIstanzaAllacciamentoArticolo> oldList = AA.Proprieta;

            // soft delete delle proprietà cancellate
            foreach (var oldProp in oldList)
            {
                // Old records are matched to new ones only by Proprieta_Id. An old record with no
                // counterpart is marked Cancellato and queued, even if it was already Cancellato,
                // and this always sets modified.
                if (!proprietaIstanza.Select(a => a.Proprieta_Id).Contains(oldProp.Proprieta_Id))
                {
                    oldProp.Status = Stato.Cancellato;
                    modified |= true;
                    oldProp.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                    CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(oldProp);
                    continue;
                }

                foreach (var newProp in proprietaIstanza)
                {
                    Guid? ag = oldProp.Proprieta_Id;
                    if (!ag.Equals(newProp.Proprieta_Id))
                        continue;
                    // modified is saved and reset so that it measures only this pair. The saved
                    // value is ORed back after the pair, so the method still reports any earlier
                    // change.
                    bool modifiedBefore = modified;
                    modified = false;
                    // A changed ValueType counts as a change; the value compared next is then
                    // chosen by the new type.
                    modified |= oldProp.ValueType != newProp.ValueType;
                    oldProp.ValueType = newProp.ValueType;
                    if (oldProp.ValueType == ValueTypes.TypeDouble)
                    {
                        double? dblAA = oldProp.DblValue;
                        double? dbl2 = newProp.DblValue;
                        // Two nullable doubles are equal only when both are null or both hold the
                        // same number. For example, old 120.0 and new null give 120 vs 0, a
                        // change. Old null and new 0 give 0 vs 0 but a different HasValue, so that
                        // is also a change.
                        modified |= !(dblAA.GetValueOrDefault() == dbl2.GetValueOrDefault() & dblAA.HasValue == dbl2.HasValue);
                        oldProp.DblValue = newProp.DblValue;
                    }
                    else if (oldProp.ValueType == ValueTypes.TypeInt)
                    {
                        int? intAA = oldProp.IntValue;
                        int? int2 = newProp.IntValue;
                        modified |= !(intAA.GetValueOrDefault() == int2.GetValueOrDefault() & intAA.HasValue == int2.HasValue);
                        oldProp.IntValue = newProp.IntValue;
                    }
                    else if (oldProp.ValueType == ValueTypes.TypeDate)
                    {
                        DateTime? dtmAA = oldProp.DateValue;
                        DateTime? dtm2 = newProp.DateValue;
                        // Dates follow the same rule, written as: a differing HasValue, or both
                        // set with different values.
                        modified |= dtmAA.HasValue != dtm2.HasValue || dtmAA.HasValue && dtmAA.GetValueOrDefault() != dtm2.GetValueOrDefault();
                        oldProp.DateValue = newProp.DateValue;
                    }
                    else if (oldProp.ValueType == ValueTypes.TypeString)
                    {
                        // A null old StrValue_Id counts as a change only if the new one is set;
                        // otherwise Guid? equality decides.
                        modified |= oldProp.StrValue_Id == null ? newProp.StrValue_Id != null : !oldProp.StrValue_Id.Equals(newProp.StrValue_Id);
                        oldProp.StrValue_Id = newProp.StrValue_Id;
                    }
                    Guid? ag2 = oldProp.Proprieta_Id;
                    Guid? ag3 = newProp.Proprieta_Id;
                    modified |= ag2.HasValue != ag3.HasValue || ag2.HasValue && ag2.GetValueOrDefault() != ag3.GetValueOrDefault();
                    oldProp.Proprieta_Id = newProp.Proprieta_Id;
                    // A matched record that was soft-deleted counts as changed, so it is
                    // reactivated below even when its values are identical.
                    modified |= oldProp.Status == Stato.Cancellato;
                    if (modified)
                    {
                        // Only changed pairs are set Attivo, stamped and queued. If
                        // proprietaIstanza holds the same Proprieta_Id twice, both entries are
                        // applied in turn and the last one's values remain.
                        oldProp.Status = Stato.Attivo;
                        oldProp.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                        CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(oldProp);
                    }
                    modified |= modifiedBefore;
                }
            }

            foreach (var newProp in proprietaIstanza)
            {
                // newPair is 1 when an old record shares this Proprieta_Id and 0 otherwise; the
                // matched ones were already handled in the first loop.
                int newPair = oldList.Select(a => a.Proprieta_Id).Contains(newProp.Proprieta_Id) ? 1 : 0;

                //se la proprietà è nuova
                if (newPair == 0)
                {
                    // A new property whose value for its own type is null is not added, so an
                    // empty value never creates a record. Value types other than the four listed
                    // are always added.
                    if ((newProp.ValueType == ValueTypes.TypeString && newProp.StrValue_Id == null) ||
                        (newProp.ValueType == ValueTypes.TypeDouble && newProp.DblValue == null) ||
                        (newProp.ValueType == ValueTypes.TypeInt && newProp.IntValue == null) ||
                        (newProp.ValueType == ValueTypes.TypeDate && newProp.DateValue == null)
                        )
                        continue;
                    modified = true;
                    // This is the only place the owner is set, replacing the null that
                    // BuildPropertyInstances leaves.
                    newProp.AllacciamentoArticolo_Id = AA.Id;
                    newProp.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                    CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(newProp);
                }
            }

            // True when any property was deleted, revived, changed or added.
            return modified;
        }
    }
}
