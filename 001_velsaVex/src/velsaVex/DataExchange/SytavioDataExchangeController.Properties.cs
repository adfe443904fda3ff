/*
 * Turns one imported data row into a list of property values for a connection type, and reconciles
 * such a list with the property instances already stored on an AllacciamentoArticolo.
 * ImportRowProprieta picks the connection type from the row's "Comandi" column. It then walks the
 * properties linked to that type in CurrentExchange and reads each supported property's value from
 * a row column chosen by the command. SyncProprietaIstanze cancels stored instances the new list
 * lacks, updates those it has and inserts new ones, queuing each changed or new instance in
 * CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista stamped with the brand row's
 * LastUpdateVersion. Its boolean result tells whether anything was queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using iQuoteResources;
using System.ComponentModel.Design;
using velsaVex.Models;
using System.Data;
using System.Linq.Expressions;
using DocumentFormat.OpenXml.Wordprocessing;
using Newtonsoft.Json;
using System.ComponentModel.Design.Serialization;
using System.Data.Entity;
using System.Net.Http;
using System.Web.UI;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Xml.Serialization;
using System.Net.Http.Headers;

namespace velsaVex.DataExchange
{
    public partial class SytavioDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns null when the row's command names no known connection type, and otherwise a
        /// list, possibly empty, of new unsaved instances with fresh Ids and no
        /// AllacciamentoArticolo_Id. The row itself is modified: a blank, "A" or "TD" command is
        /// rewritten to "NO".
        /// </summary>
        private List<ProprietaIstanzaAllacciamentoArticolo> ImportRowProprieta(DataRow row)
        {
            // Upper-casing puts "a" and "td" into the same default as "A" and "TD"; an empty cell
            // gives length 0.
            string comandiRiga = row["Comandi"].ToString().ToUpper();

            if (comandiRiga.Length==0 || comandiRiga=="A" || comandiRiga == "TD")
            {
                // Writing back into the row makes every later read of "Comandi" see "NO", so these
                // rows are treated like explicit "NO" rows, for example by the POTENZA_NOM_MIN
                // check.
                row["Comandi"] = "NO";  
            }

            // The match runs against the upper-cased command, and so do the per-property checks
            // below.
            var tipologiaAllacciamento = this.CurrentExchange.Allacciamento.Lista.Where(x => x.Nome == row["Comandi"].ToString().ToUpper()).FirstOrDefault();

            // Unknown commands give null rather than an empty list, so callers can tell "no such
            // type" apart from "type without supported properties".
            if (tipologiaAllacciamento == null)
            {

                return null;
            }

            var listaProprieta = new List<ProprietaIstanzaAllacciamentoArticolo>();
            // Any exception inside, such as a link to a missing property or a failing lookup or
            // conversion, is logged below, and the entries gathered before the failure are still
            // returned.
            try
            {
                // A lazy query over the link list; both Count() and ToList() run it.
                var proprietaTipologia = this.CurrentExchange.ProprietaTipoAllacciamento.Lista.Where(x => x.Allacciamento_Id == tipologiaAllacciamento.Id);

                if (proprietaTipologia != null && proprietaTipologia.Count() > 0)

                {
                    // This is captured after the "NO" rewrite and upper-cased, so it agrees with the
                    // command used for the match.
                    string comandi = row["Comandi"].ToString().ToUpper();

                    foreach (var proprietaTipo in proprietaTipologia.ToList())
                    {

                        var proprieta = this.CurrentExchange.Proprieta.Lista.Where(x => x.Id == proprietaTipo.Proprieta_Id).FirstOrDefault();

                        // A link pointing to an unknown property aborts the rest of the row
                        // through the catch rather than skipping just that link.
                        if (proprieta == null)
                        {
                            throw new Exception(String.Format("la proprieta [{0}] non trovata", proprietaTipo.Proprieta_Id));
                        }

                        // An empty internal name is skipped before the switch.
                        if (proprieta.InternalName=="")
                        {
                            continue;
                        }

                        // At most one of these is set per property: valore feeds DblValue, while
                        // valoreLocalizzato supplies the id stored in StrValue_Id.
                        double? valore = null;

                        ValoreLocalizzato valoreLocalizzato = null;


                        switch (proprieta.InternalName.ToUpper())
                        {
                            // Thermostat properties read nothing from the row but still reach the
                            // Add, producing an entry whose value fields are all null.
                            case "TERMOSTATO_AMB":
                            case "TERMOSTATO_ACQUA_INGRESSO":
                            case "TERMOSTATO_ACQUA_USCITA":
                            case "TERMOSTATO_AMB_1":
                            case "TERMOSTATO_AMB_2":
                            case "TERMOSTATO_TRCLIMA":
                                break;
                            // When the command matches none of the branches, valoreLocalizzato
                            // stays null and the entry is still added with no value; the same
                            // holds for the other cases below.
                            case "TENSIONE_MORSETTI":
                                {
                                    if (comandi == ArticleImport.StringTable.GetParameterName(929295))
                                    {
                                        valoreLocalizzato = ValoreLocalizzato(row[ArticleImport.StringTable.GetParameterName(1015645)].ToString());
                                    }
                                    else if (comandi == ArticleImport.StringTable.GetParameterName(917301))
                                    {
                                        valoreLocalizzato = ValoreLocalizzato(row[ArticleImport.StringTable.GetParameterName(1015620)].ToString());
                                    }
                                    else if (comandi == ArticleImport.StringTable.GetParameterName(929288))
                                    {
                                        valoreLocalizzato = ValoreLocalizzato(row[ArticleImport.StringTable.GetParameterName(1015565)].ToString());
                                    }
                                    else if (comandi == ArticleImport.StringTable.GetParameterName(929228) || comandi == ArticleImport.StringTable.GetParameterName(929233) || comandi == ArticleImport.StringTable.GetParameterName(929240))
                                    {
                                        valoreLocalizzato = ValoreLocalizzato(row[ArticleImport.StringTable.GetParameterName(1015668)].ToString());
                                    }
                                    else if (comandi == "C")
                                    {
                                        valoreLocalizzato = ValoreLocalizzato(row[ArticleImport.StringTable.GetParameterName(1015687)].ToString());
                                    }
                                    break;
                                }
                            case "POTENZA_NOM_PARZ":
                                {
                                    if (comandi == "C")
                                    {
                                        valoreLocalizzato = ValoreLocalizzato(row[ArticleImport.StringTable.GetParameterName(1016062)].ToString());
                                    }

                                    break;
                                }
                            case "POTENZA_NOM_MIN":
                                {

                                    if (comandi == "NO" || comandi == "MO" || comandi == "MO+2 COPPIE" || comandi == ArticleImport.StringTable.GetParameterName(929274))
                                    {
                                        // The value is not taken straight from the row: the
                                        // WCMODEL cell is used as a key into CodiceFrequenza and
                                        // the mapped text is stored.
                                        valoreLocalizzato = ValoreLocalizzato(CodiceFrequenza[row["WCMODEL"].ToString()]);
                                    }

                                    break;
                                }
                            case "POTENZA_NOM_MAX_GRIL":
                                {

                                    if (comandi == "C")
                                    {
                                        valoreLocalizzato = ValoreLocalizzato(row["POTENZA_NOM_MAX_GRIL"].ToString());
                                    }

                                    break;
                                }
                            // This is the only case that fills the numeric DblValue; the column
                            // read depends on the command.
                            case "TENSIONE_NOM_MAX":
                                {
                                    if (comandi == "NO" || comandi == "MO" || comandi == "MO+2 COPPIE" || comandi == ArticleImport.StringTable.GetParameterName(929274))
                                    {
                                        valore = VA.Outils.DoubleToDouble(row["VOLTAGE"].ToString());
                                    }
                                    else if (comandi == "C" || comandi == ArticleImport.StringTable.GetParameterName(929288))
                                    {
                                        valore = VA.Outils.DoubleToDouble(row["NOMINAL_CONSUMPTION_MIN"].ToString());
                                    }
                                    break;
                                }
                            case "CORRENTE_MAX":
                                {
                                    if (comandi == "NO" || comandi == "MO" || comandi == "MO+2 COPPIE" || comandi == ArticleImport.StringTable.GetParameterName(929274))
                                    {
                                        valoreLocalizzato = ValoreLocalizzato(row["WATTAGE"].ToString());
                                    }
                                    break;
                                }
                            // Properties outside the listed names are left out of the result
                            // entirely.
                            default:
                                continue;
                        }

                        // Each entry gets a new Guid and no AllacciamentoArticolo_Id; IntValue and
                        // DateValue are always null from this import.
                        listaProprieta.Add(new ProprietaIstanzaAllacciamentoArticolo()
                        {
                            ValueType = proprieta.ValueType,
                            DblValue = valore,
                            IntValue = null,
                            DateValue = null,
                            Proprieta_Id = proprieta.Id,
                            StrValue_Id = valoreLocalizzato == null ? null : valoreLocalizzato.Id,
                            AllacciamentoArticolo_Id = null,
                            Id = Guid.NewGuid()
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // The log carries the row's WCMODEL so the failing row can be found, since
                // RowNumber is fixed at 0.
                new DataExchangeWriteLog
                {
                    ProcessName = "Proprieta Allacciamento",
                    ErrorID = 4342,
                    RowNumber = 0,
                    ErrorMessage = ex.Message + " - " + row["WCMODEL"].ToString()
                }.WriteLog();
            }
            // Reached both on success and after a logged failure, so a non-null result does not
            // prove every property was processed.
            return listaProprieta;
        }

        /// <summary>
        /// Matches by Proprieta_Id. Example: stored {P1, P2} and new {P2, P3 with a value} give P1
        /// cancelled, P2 updated if it differs and P3 inserted, and the result is true.
        /// </summary>
        private bool SyncProprietaIstanze(AllacciamentoArticolo allacciamentoArticoloBD, List<ProprietaIstanzaAllacciamentoArticolo> listaProprieta, Brand brandRow)
        {
            // The article's stored property instances; these objects are changed in place.
            var brand = allacciamentoArticoloBD.Proprieta;
            bool value = false;
            foreach (var proprietaArticolo in brand)
            {

                // A stored instance whose property is absent from the new list.
                if (!listaProprieta.Select(x => x.Proprieta_Id).Contains(proprietaArticolo.Proprieta_Id))
                {
                    // Only a move from another status to Cancellato counts as a change; an
                    // instance already cancelled adds nothing to the flag.
                    value |= proprietaArticolo.Status != Stato.Cancellato;
                    proprietaArticolo.Status = Stato.Cancellato;
                    proprietaArticolo.LastUpdateVersion = brandRow.LastUpdateVersion;
                    // The test reads the running flag, so after any earlier change in this call an
                    // already-cancelled instance is queued as well.
                    if (value)
                    {
                        this.CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaArticolo);
                    }
                }
                else
                {
                    // Every new entry with the same Proprieta_Id is applied in turn; with
                    // duplicates the last one's values remain and the instance can be queued more
                    // than once.
                    foreach (var proprietaListaNuova in listaProprieta)                         
                    {
                        if (proprietaArticolo.Proprieta_Id == proprietaListaNuova.Proprieta_Id)

                        {
                            // Each matched property resets `value` for its own check; the earlier
                            // state is restored afterwards.
                            bool valorePrecedente = value;
                            value = false;
                            
                            // ValueType is copied first, so the branches below compare and copy
                            // only the value slot of the new type; the other slots keep their old
                            // contents.
                            value |= proprietaArticolo.ValueType != proprietaListaNuova.ValueType;
                            proprietaArticolo.ValueType = proprietaListaNuova.ValueType;

                            if (proprietaArticolo.ValueType == ValueTypes.TypeDouble)
                            {

                                value |= proprietaArticolo.DblValue != proprietaListaNuova.DblValue;
                                proprietaArticolo.DblValue = proprietaListaNuova.DblValue;
                            }
                            else if (proprietaArticolo.ValueType == ValueTypes.TypeInt)
                            {
                                value |= proprietaArticolo.IntValue != proprietaListaNuova.IntValue;
                                proprietaArticolo.IntValue = proprietaListaNuova.IntValue;
                            }

                            else if (proprietaArticolo.ValueType == ValueTypes.TypeDate)
                            {
                                value |= proprietaArticolo.DateValue != proprietaListaNuova.DateValue;
                                proprietaArticolo.DateValue = proprietaListaNuova.DateValue;
                            }
                            else if (proprietaArticolo.ValueType == ValueTypes.TypeStr)
                            {
                                // When the stored id is null, Equals cannot be called on it, so
                                // the change is just whether the new id is non-null; null against
                                // null counts as unchanged.
                                value |= proprietaArticolo.StrValue_Id != null ? !proprietaArticolo.StrValue_Id.Equals(proprietaListaNuova.StrValue_Id) :
                                    proprietaListaNuova.StrValue_Id!=null;
                                    proprietaArticolo.StrValue_Id = proprietaListaNuova.StrValue_Id;
                            }

                            // A matched instance is reactivated, so one cancelled by an earlier
                            // sync that appears again counts as changed.
                            value |= proprietaArticolo.Status != Stato.Attivo;
                            proprietaArticolo.Status = Stato.Attivo;

                            value |= proprietaArticolo.Proprieta_Id != proprietaListaNuova.Proprieta_Id;
                            proprietaArticolo.Proprieta_Id = proprietaListaNuova.Proprieta_Id;



                            // Queued only when this match changed something; unchanged instances
                            // keep their LastUpdateVersion.
                            if (value)
                            {
                                proprietaArticolo.LastUpdateVersion = brandRow.LastUpdateVersion;
                                this.CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaArticolo);
                            }
                            // Restores the accumulated flag so an unchanged match does not clear a
                            // change found earlier.
                            value |= valorePrecedente;
                        }
                    }
                }
            }

            // Inserts new entries whose property has no stored instance yet.
            foreach (var proprietaNuovaLista in listaProprieta)
            {
                if (!brand.Select(x => x.Proprieta_Id).Contains(proprietaNuovaLista.Proprieta_Id))
                {
                    // Entries whose value for their own type is null, such as thermostat entries
                    // or those from unmatched commands, are not inserted, while a matched stored
                    // instance is still overwritten with nulls by the update above.
                    if ((proprietaNuovaLista.ValueType == ValueTypes.TypeStr && proprietaNuovaLista.StrValue_Id == null) ||
                   (proprietaNuovaLista.ValueType == ValueTypes.TypeDouble && proprietaNuovaLista.DblValue == null) ||
                   (proprietaNuovaLista.ValueType == ValueTypes.TypeInt && proprietaNuovaLista.IntValue == null) ||
                   (proprietaNuovaLista.ValueType == ValueTypes.TypeDate && proprietaNuovaLista.DateValue == null)
                   )
                    {
                        continue;
                    }

                    // Any insertion makes the method return true; the new object itself is queued.
                    value = true;
                    
                    if (value)
                    {
                        proprietaNuovaLista.LastUpdateVersion = brandRow.LastUpdateVersion;
                        this.CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprietaNuovaLista);
                    }
                }
            }
            // True when at least one instance was queued for saving during this call.
            return value;

        }

    }
    

}
