/*
 * Turns one imported quote-file row into property instances for a connection article, then merges
 * those instances into the article's existing ones. BuildArticleProperties finds the active
 * connection whose CodiceAllacciamento equals the row's SN and walks the active properties linked
 * to that connection's type. It reads each mapped column through ColumnMap and creates one
 * unlinked instance per mapped property. SyncArticleProperties takes that list for one article: it
 * cancels, updates or adds instances, stamps each touched one with the brand's LastUpdateVersion
 * and appends it to the cached instance list.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using velsaVex.Models;

namespace velsaVex.DataExchange.iQuoteFile
{
    public partial class ImportFromiQuoteFile : DataExchangeBaseController
    {
        private List<ProprietaIstanzaAllacciamentoArticolo> BuildArticleProperties(DataRow row, Guid? dataExchangeWriteLog_Id)
        {
            
            // An empty, AGGIUNGI or MODIFICA operation is rewritten to DACONFRONTARE, so every
            // later read of the column sees the new value; a null Operazione is treated as empty.
            if ((row.Field<string>("Operazione") ?? "").ToUpper().Length == 0 || row.Field<string>("Operazione").ToUpper() == "AGGIUNGI" || row.Field<string>("Operazione").ToUpper() == "MODIFICA")
            {
                row["Operazione"] = "DACONFRONTARE";
            }

            // Only active connections are searched, so an SN that matches only inactive ones
            // counts as unregistered.
            Allacciamento AA = CachedData.Allacciamento.Lista.FirstOrDefault(a => a.Status == Stato.Attivo && a.CodiceAllacciamento == row.Field<string>("SN"));
            if (AA == null)
            {
                var log = new DataExchangeWriteLog(dataExchangeWriteLog_Id)
                {

                    ProcessName = "ImportaDaiQuoteFile",
                    ErrorMessage = "Allacciamento non censito: " + row.Field<string>("Operazione") + " per SN: " + row.Field<string>("SN") + ".",
                };
                log.Write();

                // This throw is outside the try below, so it reaches the caller instead of being
                // logged and swallowed.
                throw new Exception(string.Format("Allacciamento non censito: {0}", row.Field<string>("Operazione")));
            }

            var A = new List<ProprietaIstanzaAllacciamentoArticolo>();
            try
            {
                // The query is deferred, so Any() and the foreach each enumerate the cached list
                // again.
                var Ps = CachedData.ProprietaTipoAllacciamento.Lista
               .Where(p => p.Status == Stato.Attivo && p.TipoAllacciamento_Id == AA.TipoAllacciamento_Id);

                if (Ps.Any())
                {
                    // Holds the rewritten operation, for example DACONFRONTARE, and appears only
                    // in log messages.
                    var Valore = row.Field<string>("Operazione").ToUpper();

                    foreach (var P in Ps)
                    {
                        var PA = CachedData.Proprieta.Lista.FirstOrDefault(pa => pa.Status == Stato.Attivo && pa.Id == P.Proprieta_Id);
                        if (PA == null)
                        {
                            new DataExchangeWriteLog(dataExchangeWriteLog_Id)
                            {
                                ProcessName = "ImportaDaiQuoteFile",
                                ErrorMessage = string.Format("Non trovo la Proprieta: {0} per l'allacciamento {1} , SN: {2}", P.Proprieta_Id, Valore, row.Field<string>("SN"))
                            }.Write();

                            // Caught by the handler at the end, so the method returns only the
                            // instances built before the missing property.
                            throw new Exception(string.Format("Non trovo la Proprieta: {0}", P.Proprieta_Id));
                        }
                        // A property with an empty InternalName is logged and skipped without
                        // aborting the row.
                        if (PA.InternalName == "")
                        {
                            var log = new DataExchangeWriteLog(dataExchangeWriteLog_Id)
                            {

                                ProcessName = "ImportaDaiQuoteFile",
                                ErrorMessage = "InternalName non impostato per la Proprieta: " + Valore + " per l'allacciamento " + row.Field<string>("SN") + ".",
                            };
                            log.Write();
                        }
                        else
                        {


                            double? valoreDouble = null;
                            ValoreLocalizzato valoreLocalizzato = null;

                            // Properties whose InternalName has no ColumnMap entry are skipped
                            // without a log entry.
                            if (ColumnMap.TryGetValue(PA.InternalName, out var map))
                            {
                                var codice = row.Field<string>("SN");
                                // A missing column gives a null raw value, which is still passed
                                // to the import helpers.
                                var raw = row.Table.Columns.Contains(map.Item1) ? row.Field<string>(map.Item1) : null;

                                // The map's flag, not PA.ValueType, decides whether the value is
                                // stored as a double or as a localized string reference.
                                if (map.Item2)
                                {
                                    valoreDouble = ImportaProprietaDouble(raw, codice, map.Item1, dataExchangeWriteLog_Id);
                                }
                                else
                                {

                                    valoreLocalizzato = ImportaProprietaLocalizzata(raw, codice, map.Item1, dataExchangeWriteLog_Id);


                                }


                                // Exactly one of DblValue or StrValue_Id can be set, and the
                                // article link stays null until SyncArticleProperties attaches it.
                                A.Add(new ProprietaIstanzaAllacciamentoArticolo()
                                {
                                    ValueType = PA.ValueType,
                                    DblValue = valoreDouble,
                                    IntValue = null,
                                    DateValue = null,
                                    Proprieta_Id = PA.Id,
                                    StrValue_Id = valoreLocalizzato?.Id,
                                    AllacciamentoArticolo_Id = null,
                                    Id = Guid.NewGuid()
                                });



                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // Any failure inside the loop is logged twice, once against the run's log id and
                // once as a standalone entry, and the partial list is still returned.
                new DataExchangeWriteLog(dataExchangeWriteLog_Id)
                {
                    ProcessName = "88888888888"
                    + row.Field<string>("Operazione")
                    + "o" + row.Field<string>("SN"),
                    ErrorMessage = ex.Message
                }.Write();

                new DataExchangeWriteLog
                {
                    ProcessName = "dataTableStrutturaIqfile",
                    ErrorID = 5489,
                    RowNumber = 0,
                    ErrorMessage = ex.Message + " " + row.Field<string>("SN"),
                }.Write();



            }




            return A;

        }


        /// <summary>
        /// Returns true when at least one instance was cancelled, changed or added. Example: the
        /// article has X with DblValue 1.0 and Y, and prop holds X with 2.0 and Z with a string id.
        /// Y becomes Cancellato, X takes 2.0, Z is linked to ai.Id, and the result is true.
        /// </summary>
        private bool SyncArticleProperties(AllacciamentoArticolo ai, List<ProprietaIstanzaAllacciamentoArticolo> prop)
        {

            // Covers every cached property, not just active ones. ToDictionary throws if an Id is
            // duplicated.
            var propertyDict = CachedData.Proprieta.Lista
        .ToDictionary(p => p.Id, p => p.InternalName);

            var Ps = ai.Proprieta;
            bool aggiornato = false;

                /* cancella prop non più presenti */
                var propDict = prop.ToDictionary(
    p => propertyDict[p.Proprieta_Id.Value],
    p => p,
    StringComparer.Ordinal);

                var presentIds = new HashSet<Guid>(
                                     prop.Select(p => p.Proprieta_Id.Value));

                foreach (var SP in Ps)
                {
                    // An existing instance whose property is absent from the incoming list is
                    // cancelled and queued like an update.
                    if (!presentIds.Contains(SP.Proprieta_Id.Value))
                    {
                        SP.Status = Stato.Cancellato;
                        aggiornato = true;
                        SP.LastUpdateVersion = CachedData.Brand.LastUpdateVersion;
                        CachedData.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(SP);
                    }
                    else
                    {
                        if (propertyDict.TryGetValue(SP.Proprieta_Id.Value, out var nomeProprieta) &&
                        propDict.TryGetValue(nomeProprieta, out var riferimento))
                        {
                            var differente = false;

                            differente |= !SP.ValueType.Equals(riferimento.ValueType);
                            // ValueType is overwritten before the branch, so the incoming type
                            // decides which value field is compared and copied.
                            SP.ValueType = riferimento.ValueType;  

                            if (SP.ValueType == ValueTypes.TypeDouble)
                            {
                                
                                differente = differente || SP.DblValue != riferimento.DblValue;
                                SP.DblValue = riferimento.DblValue;
                            }
                            else if (SP.ValueType == ValueTypes.TypeInt)
                            {
                                
                                differente = differente || SP.IntValue != riferimento.IntValue;
                                SP.IntValue = riferimento.IntValue;
                            }
                            else if (SP.ValueType == ValueTypes.TypeDate)
                            {
                               
                                differente = differente || SP.DateValue != riferimento.DateValue;
                                SP.DateValue = riferimento.DateValue;
                            }
                            else if (SP.ValueType == ValueTypes.TypeString)
                            {
                                
                                differente = differente || SP.StrValue_Id != riferimento.StrValue_Id;
                                SP.StrValue_Id = riferimento.StrValue_Id;
                            }
                            
                            // The ids can differ only when two properties share an InternalName,
                            // so matching by name found a different property.
                            differente = differente || SP.Proprieta_Id != riferimento.Proprieta_Id;
                            SP.Proprieta_Id = riferimento.Proprieta_Id;

                            if (differente)
                            {
                                aggiornato = true;
                                // A changed instance is set back to Attivo, which also reactivates
                                // one that was cancelled earlier.
                                SP.Status = Stato.Attivo;
                                SP.LastUpdateVersion = CachedData.Brand.LastUpdateVersion;
                                CachedData.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(SP);
                            }
                        }

                    }
                }




            // Built from every existing instance, cancelled ones included, so an incoming property
            // that already has any instance is never added twice.
            var existingIds = new HashSet<Guid>(
                 Ps.Select(p => p.Proprieta_Id.Value));
             foreach (var nuovaIstanza in prop)
             {
                 if (!existingIds.Contains(nuovaIstanza.Proprieta_Id.Value))
                 {
                     // A new instance is kept only when the value field matching its ValueType is
                     // non-null. For example, a TypeDouble instance filled through the
                     // localized-string path has DblValue null and is dropped.
                     if (nuovaIstanza.ValueType == ValueTypes.TypeDouble && nuovaIstanza.DblValue != null ||
                     nuovaIstanza.ValueType == ValueTypes.TypeInt && nuovaIstanza.IntValue != null ||
                     nuovaIstanza.ValueType == ValueTypes.TypeDate && nuovaIstanza.DateValue != null ||
                     nuovaIstanza.ValueType == ValueTypes.TypeString && nuovaIstanza.StrValue_Id != null)
                     {
                     aggiornato = true;
                     nuovaIstanza.AllacciamentoArticolo_Id = ai.Id;
                     nuovaIstanza.LastUpdateVersion = CachedData.Brand.LastUpdateVersion;
                     CachedData.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(nuovaIstanza);
                     }
                 }
             }


            return aggiornato;
        }




    }
}
