/*
 * Reconciles the stored property instances of an article link with an incoming list keyed by
 * Proprieta_Id, and queues each affected row in
 * CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista. Stored rows missing from the input
 * are marked deleted, matched rows take the incoming values, and unmatched incoming rows are
 * attached to the link as new rows. For example, stored ids {1, 2} and incoming ids {2, 3} mark 1
 * as Cancellato, refresh 2 and add 3. The returned flag tells the caller whether anything was
 * deleted, changed or added.
 */
namespace ArticleImport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Http;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.Script.Serialization;
    using iQuoteResources;
    using velsaVex.DataExchange;
    using velsaVex.Models;
    using System.Net.Http;

    internal partial class ArticleAccessoryImporter : DataExchangeBaseController
    {
        /// <summary>
        /// Stored entries of link.Proprieta are modified directly, and any incoming item that gets
        /// added has its AllacciamentoArticolo_Id and LastUpdateVersion overwritten.
        /// </summary>
        private bool SyncLinkProperties(AllacciamentoArticolo link, List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> properties)
        {
            // Always true, so any deletion makes the method report a change.
            bool changeFlag = true;
            // Importo Proprietà Istanza Allacciamento
            List<velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo> existingProperties = link.Proprieta;
            // Accumulates across every property and both phases and is never reset.
            bool changed = false;

            // 1) Update exist properties
            foreach (velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo existing in existingProperties)
            {
                // 1.1) Delete properties no longer supplied
                if (!properties.Select(property => property.Proprieta_Id).Contains(existing.Proprieta_Id))
                {
                    existing.Status = Stato.Cancellato;
                    changed |= changeFlag;

                    // Deleted rows stay in the list and are queued with a bumped version, so the
                    // deletion is sent as a status change rather than a removal.
                    existing.LastUpdateVersion = existing.LastUpdateVersion + 1;
                    CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(existing);
                }
                else
                {
                    // If the input holds the same Proprieta_Id more than once, the stored row is
                    // compared and may be queued once per occurrence.
                    foreach (velsaVex.Models.ProprietaIstanzaAllacciamentoArticolo incoming in properties)
                    {
                        if ((existing.Proprieta_Id == incoming.Proprieta_Id))
                        {
                            // 1.2) Update property values
                            changed |= !(existing.ValueType == incoming.ValueType);
                            existing.ValueType = incoming.ValueType;

                            changed |= !(existing.DblValue == incoming.DblValue);
                            existing.DblValue = incoming.DblValue;

                            changed |= !(existing.IntValue == incoming.IntValue);
                            existing.IntValue = incoming.IntValue;

                            changed |= !(existing.DateValue == incoming.DateValue);
                            existing.DateValue = incoming.DateValue;

                            changed |= !(existing.Proprieta_Id == incoming.Proprieta_Id);
                            existing.Proprieta_Id = incoming.Proprieta_Id;

                            changed |= !(existing.StrValue_Id == incoming.StrValue_Id);
                            existing.StrValue_Id = incoming.StrValue_Id;

                            // Because changed is never reset, once it is true each later matched
                            // row is also version-bumped and queued.
                            if (changed)
                            {
                                existing.LastUpdateVersion = existing.LastUpdateVersion + 1;
                                CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(existing);
                            }
                        }
                    }
                }
            }

            // 2) New properties
            foreach (var item in properties)
            {
                // 2.1) new properties
                if (!existingProperties.Select(property => property.Proprieta_Id).Contains(item.Proprieta_Id))
                {
                    // A new row whose value for its declared type is null is skipped; value types
                    // other than these four pass straight through.
                    if ((item.ValueType == ValueTypes.TypeString
                         && item.StrValue_Id == null))
                        continue;

                    if ((item.ValueType == ValueTypes.TypeDouble
                         && item.DblValue == null))
                        continue;

                    if ((item.ValueType == ValueTypes.TypeInt
                         && item.IntValue == null))
                        continue;

                    if ((item.ValueType == ValueTypes.TypeDate
                         && item.DateValue == null))
                        continue;

                    changed = true;
                    item.AllacciamentoArticolo_Id = link.Id;
                    // New rows take the brand's current version rather than a +1 increment.
                    item.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                    CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(item);
                }
            }

            // True when any row was deleted, updated or added; false only when no stored row was
            // missing from the input, no matched value differed and no new row was kept.
            return changed;
        }
    }
}
