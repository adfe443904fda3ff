/*
 * Builds the property instances of an article for one connection code from an imported data row,
 * then reconciles them with the instances already held on that article.
 * GetArticlePropertyInstances resolves the connection in CurrentExchange, walks the properties
 * linked to it and reads a value from the row for the five recognised internal names.
 * SyncArticlePropertyInstances takes that list and, matching by Proprieta_Id, updates,
 * reactivates, cancels or adds instances. Every changed or new instance is stamped with the
 * brand's LastUpdateVersion and queued in
 * CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista, and the boolean result tells the
 * caller whether anything was queued.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ArticleImport
{
    internal partial class ArticleDescriptionImporter : DataExchangeBaseController
    {
        private List<ProprietaIstanzaAllacciamentoArticolo> GetArticlePropertyInstances(DataRow Record, string CodiceAllacciamento)
        {
            // An unknown connection code yields null rather than an empty list, so callers can
            // tell "no such connection" apart from "connection with no properties".
            var Allacciamento = CurrentExchange.Allacciamento.Lista.Where(w => w.CodiceAllacciamento == CodiceAllacciamento).FirstOrDefault<velsaVex.Models.Allacciamento>();

            if (Allacciamento == null)
            {
                return null;
            }

            List<ProprietaIstanzaAllacciamentoArticolo> Proprieta = new List<ProprietaIstanzaAllacciamentoArticolo>();

            try
            {
                var PropTipoAllacciamentoList = CurrentExchange.ProprietaTipoAllacciamento.Lista.Where(w => w.AllacciamentoId == Allacciamento.Id);
                // Where never returns null, so the Count check is what skips connections with no
                // linked property types.
                if (PropTipoAllacciamentoList != null && PropTipoAllacciamentoList.Count() > 0)
                {
                    foreach (ProprietaTipoAllacciamento PropTipo in PropTipoAllacciamentoList.ToList())
                    {
                        var CurrPrp = CurrentExchange.Proprieta.Lista.FirstOrDefault(f => f.Id == PropTipo.Proprieta_Id);
                        if (CurrPrp == null)
                        {
                            // This exception is caught below, which logs it and returns only the
                            // instances gathered before the missing property was reached.
                            throw new Exception(string.Format("Proprieta nel DB non trovata con ID '{0}'", PropTipo.Proprieta_Id));
                        }
                        if (CurrPrp.InternalName != "")
                        {
                            double? dbHeight = null;
                            // Only the Id of this localized value is kept, as StrValue_Id;
                            // DblValue is filled only for THICKNESS.
                            ValoreLocalizzato? vlLengthHeight = null;

                            switch (CurrPrp.InternalName.ToUpper())
                            {
                                case "LENGTH":
                                    // For a recognised name under any other connection code, both
                                    // values stay null and an empty instance is still added; the
                                    // sync step ignores such instances when they would be new.
                                    if (CodiceAllacciamento == "H50A" || CodiceAllacciamento == "H50P" || CodiceAllacciamento == "H30A" || CodiceAllacciamento == "H30P")
                                    {
                                        vlLengthHeight = CreateValoreLocalizzato(Record.Field<string>("Misura Altezza"));
                                    }
                                    break;
                                case "WIDTH":
                                    if (CodiceAllacciamento == "H50A" || CodiceAllacciamento == "H50P" || CodiceAllacciamento == "H30A" || CodiceAllacciamento == "H30P")
                                    {
                                        vlLengthHeight = CreateValoreLocalizzato(Record.Field<string>("Misura Lunghezza"));
                                    }
                                    break;
                                case "HEIGHT":
                                    if (CodiceAllacciamento == "H50A" || CodiceAllacciamento == "H50P" || CodiceAllacciamento == "H30A" || CodiceAllacciamento == "H30P")
                                    {
                                        vlLengthHeight = CreateValoreLocalizzato(Record.Field<string>("Misura Larghezza"));
                                    }
                                    break;
                                case "THICKNESS":
                                    if (CodiceAllacciamento == "H50A" || CodiceAllacciamento == "H50P" || CodiceAllacciamento == "H30A" || CodiceAllacciamento == "H30P")
                                    {
                                        // The row value is divided by 1000, so a "Misura Spessore"
                                        // of 18 is stored as 0.018.
                                        dbHeight = ParseDouble(Record.Field<string>("Misura Spessore")) / 1000; /* sempre in metri */
                                    }
                                    break;
                                case "COLOR":
                                    if (CodiceAllacciamento == "H50A" || CodiceAllacciamento == "H50P" || CodiceAllacciamento == "H30A" || CodiceAllacciamento == "H30P")
                                    {
                                        vlLengthHeight = CreateValoreLocalizzato(Record.Field<string>("Colore Base"));
                                    }
                                    break;
                                default:
                                    // Properties with other internal names are skipped entirely
                                    // and get no instance.
                                    continue;
                            }

                            // Each call creates fresh Ids, so the sync step matches instances by
                            // Proprieta_Id and never by Id.
                            Proprieta.Add(new ProprietaIstanzaAllacciamentoArticolo()
                            {
                                ValueType = CurrPrp.ValueType,
                                DblValue = dbHeight,
                                IntValue = null,
                                DateValue = null,
                                Proprieta_Id = CurrPrp.Id,
                                StrValue_Id = vlLengthHeight?.Id,
                                AllacciamentoArticolo_Id = null,
                                Id = System.Guid.NewGuid()
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the row's product code under error 6032, and the list
                // built so far is still returned.
                DataExchangeWriteLog DExWLog = new DataExchangeWriteLog() { ProcessName = "Articoli:", ErrorID = 6032, RowNumber = 0, ErrorMessage = ex.Message + " CodiceProdotto " + Record.Field<string>("Codice") };
                DExWLog.WriteLogEntry();
            }

            return Proprieta;
        }

        /// <summary>
        /// Reconciles in two passes: existing instances are updated or cancelled against the
        /// incoming list, then incoming instances with no existing counterpart are added. Returns
        /// true if at least one instance was queued.
        /// </summary>
        private bool SyncArticlePropertyInstances(AllacciamentoArticolo CurrAllArtxCompare, List<ProprietaIstanzaAllacciamentoArticolo> ProprietaList, Brand brand)
        {
            var ProprietaArticoloInCode = CurrAllArtxCompare.Proprieta;
            bool isModified = false;
            bool anyModified = false;

            //salvo solo se ci sono modifiche con le proprieta dell'articolo attuale
            foreach (var currArtProprieta in ProprietaArticoloInCode)
            {
                // An existing instance whose property is still present in the incoming list is
                // updated in place; otherwise it is marked cancelled below.
                if (ProprietaList.Select(s => s.Proprieta_Id).Contains(currArtProprieta.Proprieta_Id))
                {
                    foreach (var curArtProp in from curArtProp in ProprietaList
                                               where currArtProprieta.Proprieta_Id == curArtProp.Proprieta_Id
                                               select curArtProp)
                    {
                        // The flag is reset for each matching incoming instance, so one instance's
                        // change never leaks into the next.
                        isModified = false;

                        isModified = isModified || currArtProprieta.ValueType != curArtProp.ValueType;
                        currArtProprieta.ValueType = curArtProp.ValueType;

                        // After the type is copied, only the value field belonging to the new type
                        // is compared and copied; the other value fields are left untouched.
                        if (currArtProprieta.ValueType == ValueTypes.TypeDouble)
                        {
                            isModified = isModified || currArtProprieta.DblValue != curArtProp.DblValue;
                            currArtProprieta.DblValue = curArtProp.DblValue;
                        }
                        else if (currArtProprieta.ValueType == ValueTypes.TypeInt)
                        {
                            isModified = isModified || currArtProprieta.IntValue != curArtProp.IntValue;
                            currArtProprieta.IntValue = curArtProp.IntValue;
                        }
                        else if (currArtProprieta.ValueType == ValueTypes.TypeDate)
                        {
                            isModified = isModified || currArtProprieta.DateValue != curArtProp.DateValue;
                            currArtProprieta.DateValue = curArtProp.DateValue;
                        }
                        else if (currArtProprieta.ValueType == ValueTypes.TypeValueLocalizzato)
                        {
                            // Counts as changed when the old id is set and differs, or when it was
                            // null and the new one is set; null to null counts as unchanged.
                            isModified = isModified || (currArtProprieta.StrValue_Id != null && currArtProprieta.StrValue_Id != curArtProp.StrValue_Id) || (currArtProprieta.StrValue_Id == null && curArtProp.StrValue_Id != null);
                            currArtProprieta.StrValue_Id = curArtProp.StrValue_Id;
                        }

                        // A matched instance is always made active again, so one previously
                        // cancelled is reported as modified even if its values are unchanged.
                        isModified = isModified || currArtProprieta.Status != Stato.Attivo;
                        currArtProprieta.Status = Stato.Attivo;

                        isModified = isModified || currArtProprieta.Proprieta_Id != curArtProp.Proprieta_Id;
                        currArtProprieta.Proprieta_Id = curArtProp.Proprieta_Id;

                        if (isModified == true)
                        {
                            // Only changed instances get the brand's version and are queued for
                            // saving.
                            currArtProprieta.LastUpdateVersion = brand.LastUpdateVersion;
                            anyModified = true;

                            CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(currArtProprieta);
                        }
                    }
                }
                else
                {
                    // An existing instance with no incoming counterpart is cancelled and queued
                    // only if it was not already cancelled.
                    isModified = currArtProprieta.Status != Stato.Cancellato;
                    currArtProprieta.Status = Stato.Cancellato;
                    currArtProprieta.LastUpdateVersion = brand.LastUpdateVersion;
                    if (isModified == true)
                    {
                        anyModified = true;
                        CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(currArtProprieta);
                    }
                }
            }

            foreach (var prop in ProprietaList)
            {
                // This pass covers only properties the article did not have before.
                if (!ProprietaArticoloInCode.Select(s => s.Proprieta_Id).Contains(prop.Proprieta_Id))
                {
                    // A new instance is skipped when the field for its value type is null, for
                    // example a TypeDouble instance with no DblValue.
                    if (!((prop.ValueType == ValueTypes.TypeValueLocalizzato && prop.StrValue_Id == null) ||
                    (prop.ValueType == ValueTypes.TypeDouble && prop.DblValue == null) ||
                    (prop.ValueType == ValueTypes.TypeInt && prop.IntValue == null) ||
                    (prop.ValueType == ValueTypes.TypeDate && prop.DateValue == null)))
                    {
                        anyModified = true;
                        prop.LastUpdateVersion = brand.LastUpdateVersion;

                        CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(prop);
                    }
                }
            }

            // False means nothing was queued for this article in either pass.
            return anyModified;
        }
    }
}
