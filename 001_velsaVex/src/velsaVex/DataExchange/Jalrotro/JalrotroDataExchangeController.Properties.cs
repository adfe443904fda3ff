/*
 * Turns one imported data row into article property values for a link type, then merges those
 * values into the properties already stored on an article link. BuildLinkedPropertyInstances finds
 * the property definitions attached to the link type in CachedData and maps four internal names to
 * columns of the row. SyncArticlePropertyInstances takes a list of that shape and compares it with
 * the link's current properties by Proprieta_Id. It marks missing ones deleted, updates changed
 * ones and adds new non-empty ones. Every touched instance is stamped with the brand's
 * LastUpdateVersion and appended to the cached ProprietaIstanzaAllacciamentoArticolo list, and the
 * method reports whether anything changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;

using velsaVex.Models;
using iQuoteResources;

namespace velsaVex.DataExchange.Jalrotro
{
    //
    // Jalrotro Data exchange
    //
    public partial class JalrotroDataExchangeController : DataExchangeBaseController
    {

        //***************************************************
        // Proprietà articolo e allacciamento
        //***************************************************
        private List<ProprietaIstanzaAllacciamentoArticolo> BuildLinkedPropertyInstances(DataRow dr, string tipoexpot)
        {
            // The link type is matched on Codice; an unknown code throws from outside the try
            // block, so it reaches the caller instead of being logged.
            var allacciamento = CachedData.Allacciamento.Lista.Where(p => p.Codice == tipoexpot).FirstOrDefault();
            if (allacciamento == null) throw new Exception(String.Format(MultiLanguage.Get("iQBOJalrotro01"), dr.Field<string>("COD_COLLEZIONE")));

            List<ProprietaIstanzaAllacciamentoArticolo> ret = new List<ProprietaIstanzaAllacciamentoArticolo>();
            // Any failure from here on is logged with error 5489 and the article code, and the
            // instances built before the failure are still returned.
            try
            {
                //----------------------------------
                // Proprietà tipologia allacciamento
                //----------------------------------
                var proprietatipo = CachedData.ProprietaTipoAllacciamento.Lista.Where(p => p.Allacciamento.Id == allacciamento.Id);
                if (proprietatipo != null)
                {
                    if (proprietatipo.Count() > 0)
                    {
                        foreach (ProprietaTipoAllacciamento item in proprietatipo.ToList())
                        {
                            // A missing definition throws here, and the catch below turns it into
                            // a log entry that ends the loop.
                            var proprieta = CachedData.Proprieta.Lista.Where(p => p.Id == item.Proprieta.Id).FirstOrDefault();
                            if (proprieta == null) throw new Exception(String.Format(MultiLanguage.Get("iQBOJalrotro02"), item.Proprieta.Id));

                            if (proprieta.InternalName != "")
                            {
                                // At most one of these two values is filled for a property; the
                                // other stays null in the created instance.
                                double? dblval = null;
                                ValoreLocalizzato strval = null;
                                switch (proprieta.InternalName.ToUpper())
                                {
                                    case "LARGHEZZA":
                                        // For other link types the width stays null, but an
                                        // instance is still added with an empty double value.
                                        if (tipoexpot == "COLLEZIONE_ARTICOLO")
                                            dblval = ParseDouble(dr.Field<string>("LARGHEZZA"));
                                        break;
                                    case "ALTEZZA":
                                        if (tipoexpot == "COLLEZIONE_ARTICOLO")
                                            strval = CreateValoreLocalizzato(dr.Field<string>("ALTEZZA"));
                                        else
                                            strval = CreateValoreLocalizzato(dr.Field<string>("ALTEZZA"));
                                        break;
                                    case "LUNGHEZZA":
                                        // Outside COLLEZIONE_ARTICOLO the length is read from the
                                        // SPESSORE column instead.
                                        if (tipoexpot == "COLLEZIONE_ARTICOLO")
                                            dblval = ParseDouble(dr.Field<string>("LUNGHEZZA"));
                                        else
                                            dblval = ParseDouble(dr.Field<string>("SPESSORE"));
                                        break;
                                    case "CODICE":
                                        strval = CreateValoreLocalizzato(dr.Field<string>("COD_ARTICOLO"));
                                        break;
                                    default:
                                        // Inside the switch, continue moves to the next
                                        // definition, so properties whose name isn't mapped
                                        // produce no instance.
                                        continue;
                                }

                                // The link reference is left null here;
                                // SyncArticlePropertyInstances sets AllacciamentoArticolo_Id only
                                // for instances it actually adds.
                                ret.Add(new ProprietaIstanzaAllacciamentoArticolo()
                                {
                                    ValueType = proprieta.ValueType,
                                    DblValue = dblval,
                                    IntValue = null,
                                    DateValue = null,
                                    Proprieta_Id = proprieta.Id,
                                    StrValue_Id = strval?.Id,
                                    AllacciamentoArticolo = null,
                                    Id = Guid.NewGuid()
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog()
                {
                    ProcessName = "Lettura proprietà da Jalrotro",
                    ErrorID = 5489,
                    RowNumber = 0,
                    ErrorMessage = ex.Message + " articolo:" + dr.Field<string>("COD_ARTICOLO")
                }.WriteLogEntry();
            }
            return ret;
        }

        //-------------------------------------
        // Registra le proprietà dell'articolo
        //-------------------------------------
        private bool SyncArticlePropertyInstances(AllacciamentoArticolo aa, List<ProprietaIstanzaAllacciamentoArticolo> lstnuovearticolo)
        {
            bool valoremodificato = true;
            var lstproprietavecchie = aa.Proprieta;
            bool modificata = false;
            //Modifiche alle proprietà
            foreach (ProprietaIstanzaAllacciamentoArticolo pia in lstproprietavecchie)
            {
                // An existing property whose id is absent from the new list is marked deleted and
                // queued for saving.
                if (!lstnuovearticolo.Select(p => p.Proprieta_Id).Contains(pia.Proprieta_Id))
                {
                    //Cancella
                    pia.Status = Stato.Cancellato;
                    modificata |= valoremodificato;
                    pia.LastUpdateVersion = CachedData.Brand.LastUpdateVersion; CachedData.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(pia);
                }
                else
                {
                    foreach (ProprietaIstanzaAllacciamentoArticolo pianuovo in lstnuovearticolo)
                    {
                        if (pia.Proprieta_Id == pianuovo.Proprieta_Id)
                        {
                            // The running flag is set aside so that this property's own changes
                            // decide whether it is queued. For example, with an earlier change
                            // (saved true) and no change here, the property isn't re-queued, and
                            // the flag becomes true again afterwards.
                            bool modificataPrecedente = modificata;
                            modificata = false;
                            //Aggiorna
                            modificata |= (pia.ValueType != pianuovo.ValueType);
                            pia.ValueType = pianuovo.ValueType;

                            // Only the value field that matches the current value type is compared
                            // and copied; the other fields keep what they held.
                            if (pia.ValueType == ValueTypes.TypeDouble)
                            {
                                modificata |= (pia.DblValue != pianuovo.DblValue);
                                pia.DblValue = pianuovo.DblValue;
                            }
                            else if (pia.ValueType == ValueTypes.TypeInt)
                            {
                                modificata |= (pia.IntValue != pianuovo.IntValue);
                                pia.IntValue = pianuovo.IntValue;
                            }
                            else if (pia.ValueType == ValueTypes.TypeDate)
                            {
                                modificata |= (pia.DateValue != pianuovo.DateValue);
                                pia.DateValue = pianuovo.DateValue;
                            }
                            else if (pia.ValueType == ValueTypes.TypeString)
                            {
                                modificata |= (pia.StrValue_Id != pianuovo.StrValue_Id);
                                pia.StrValue_Id = pianuovo.StrValue_Id;
                            }
                            modificata |= (pia.Proprieta_Id != pianuovo.Proprieta_Id);
                            pia.Proprieta_Id = pianuovo.Proprieta_Id;

                            // Only changed properties are reactivated and stamped, so unchanged
                            // ones keep their status and version.
                            if (modificata)
                            {
                                pia.Status = Stato.Attivo;
                                pia.LastUpdateVersion = CachedData.Brand.LastUpdateVersion; CachedData.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(pia);
                            }
                            modificata |= modificataPrecedente;
                        }
                    }
                }
            }

            //Nuove proprietà
            foreach (ProprietaIstanzaAllacciamentoArticolo pianuovo in lstnuovearticolo)
            {
                // A property id that isn't stored yet is added only when the value for its type is
                // present. For example, a double property with a null DblValue is skipped and
                // doesn't set the changed flag.
                if (!lstproprietavecchie.Select(p => p.Proprieta_Id).Contains(pianuovo.Proprieta_Id))
                {
                    //Aggiunge
                    if (pianuovo.ValueType == ValueTypes.TypeString && pianuovo.StrValue_Id == null) continue;
                    if (pianuovo.ValueType == ValueTypes.TypeDouble && pianuovo.DblValue == null) continue;
                    if (pianuovo.ValueType == ValueTypes.TypeInt && pianuovo.IntValue == null) continue;
                    if (pianuovo.ValueType == ValueTypes.TypeDate && pianuovo.DateValue == null) continue;
                    modificata = true;
                    // The new instance is tied to this link before it is queued in the cache list.
                    pianuovo.AllacciamentoArticolo_Id = aa.Id;
                    pianuovo.LastUpdateVersion = CachedData.Brand.LastUpdateVersion; CachedData.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(pianuovo);
                }
            }
            // The result is true if any property was deleted, updated or added.
            return modificata;
        }
    }
}
