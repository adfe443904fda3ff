/*
 * Keeps the navigation tree in order, where each node has a Parent and siblings form a singly
 * linked chain through Next. ClearNextLink unlinks a node from its chain and saves the change.
 * FindMatch finds the head of a sibling chain. AppendChain and PickRoot flatten a list of nodes
 * depth-first, following the chains, while CollectTree walks loaded Foglie and Next references.
 * LoadHeader loads the navigation header for the current tenant, or creates one.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    public partial class NavigazioneController : ControllerBase<Navigazione>
    {
        #region private Methods        
        /// <summary>
        /// Link the node that points to the given node to the given node's next
        /// </summary>
        /// <param name="navigazione"></param>
        private void ClearNextLink(Navigazione navigazione)
        {
            try
            {
                // The predecessor is the node whose Next is the given node; only the first match
                // is relinked.
                var navigazioneItem = db.Navigazioni.Where(n => n.Next.Id == navigazione.Id).FirstOrDefault();
                Guid? idNext = navigazione.Next?.Id;
                Navigazione navigazioneNext = null;
                // If the given node has no Next, the predecessor's Next becomes null and it turns
                // into the tail; for A→B→C, passing B leaves A→C.
                if (navigazione.Next != null)
                    navigazioneNext = db.Navigazioni.Where(n => n.Id == idNext).FirstOrDefault();
                if (navigazioneItem != null)
                {
                    navigazioneItem.Next = navigazioneNext;
                }
                // Changes are saved even when no predecessor was found.
                db.SaveChanges();
            }
            catch (Exception ex)
            {
                // Failures are logged under 3311 and swallowed, so the caller cannot tell the
                // relink failed.
                DataExchange.DataExchangeWriteLog exLog = new DataExchange.DataExchangeWriteLog();
                exLog.ErrorID = 3311;
                exLog.ErrorMessage = ex.Message;
                exLog.WriteLogEntry();
            }
        }

        /// <summary>
        /// Get first Nav in list to process
        /// </summary>
        /// <param name="value"></param>
        /// <param name="idNav"></param>
        /// <returns></returns>
        internal Navigazione FindMatch(List<Navigazione> value, Guid? idNav)
        {
            try
            {
                // A null idNav selects nodes with no Parent, so this also finds the head of the
                // top level.
                var items = value.Where(itm => itm.Parent?.Id == idNav).ToList();
                Navigazione first = null;
                // The head is the sibling that no other sibling points to; with A→B, B→C and
                // C.Next null, A is returned. If every sibling has a predecessor, the loop ends
                // and returns the predecessor found for the last sibling checked.
                foreach (var data in items)
                {
                    //Check whether another item points to the current one
                    first = items.Where(itm => itm.Next?.Id == data.Id).FirstOrDefault();
                    if (first == null)
                    {
                        first = data;
                        break;
                    }
                }
                return first;
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog exLog = new DataExchange.DataExchangeWriteLog();
                exLog.ErrorID = 3312;
                exLog.ErrorMessage = ex.Message;
                exLog.WriteLogEntry();
                // Errors are logged under 3312 and reported as no head found.
                return null;
            }
        }

        /// <summary>
        /// try to reorder
        /// </summary>
        /// <param name="nav"></param>
        /// <param name="processedItem"></param>
        /// <param name="listSource"></param>
        private void AppendChain(Navigazione nav,List<Navigazione> processedItem, List<Navigazione> listSource)
        {
            // Counts the children reached by walking the chain, so the check further down can tell
            // whether any were skipped.
            int count = 0;
            if (nav != null)
            {

                var ltSource = listSource.Where(x => x.Parent?.Id == nav.Id).ToList();
                var nextItem = PickRoot(ltSource);
                //First is always the item whose Next is null
                if (nextItem != null)
                {
                    while (nextItem != null)
                    {
                        count++;
                        processedItem.Add(nextItem);
                        if (listSource.Any(x => x.Parent?.Id == nextItem.Id))
                            AppendChain(nextItem, processedItem, listSource);

                        //Get next;
                        nextItem = ltSource.FirstOrDefault(x => x.Next?.Id == nextItem.Id);
                        if(nextItem != null)
                        {
                            //1 - steep -- verifica se nella lista processed item è stato già aggiunto .. 
                            if (processedItem.Any(x => x.Id == nextItem.Id))
                            {
                                nextItem = null;
                            }
                        }
                    }
                }

                //Add item missing!     
                if(count != ltSource.Count)
                {
                    // Also drops children that were added elsewhere in the tree, so no node is
                    // added twice.
                    ltSource.RemoveAll(x => processedItem.Any(i => i.Id == x.Id));
                    foreach (var data in ltSource)
                    {
                        processedItem.Add(data);
                        if (listSource.Any(x => x.Parent?.Id == data.Id))
                            AppendChain(data, processedItem, listSource);
                    }
                }
            }
        }

        /// <summary>
        /// Pick the node to start the chain from
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        private Navigazione PickRoot(List<Navigazione> nodes)
        {
            if (nodes.Count() == 0)
                return null;
            if (nodes.Count() == 1)
                return nodes.First();
            // Prefers the node that has no Next, the tail of the chain. When none has a null Next,
            // the first node of the list is used.
            var root = nodes.FirstOrDefault(x => x.Next == null);
            if (root != null)
                return root;
            return nodes.First();
        }


        /// <summary>
        /// Reorder navigazione table
        /// </summary>
        /// <param name="navigazione"></param>
        /// <param name="retValue"></param>
        internal void CollectTree(Navigazione navigazione, List<Navigazione> retValue)
        {
            if (navigazione != null)
            {
                // Pre-order: the node itself, then the subtree of its first child, then its
                // following siblings through Next.
                retValue.Add(navigazione);                
                if (navigazione.Foglie != null)
                {
                    // Only the first matching leaf is followed; the other children are reached
                    // through that leaf's Next chain.
                    var foglia = navigazione.Foglie.Where(x=> x.Parent.Id == navigazione.Id).FirstOrDefault();
                    CollectTree(foglia, retValue);
                }                
                CollectTree(navigazione.Next, retValue);
            }
        }


        /// <summary>
        /// Get Navigazione Testata
        /// </summary>
        /// <param name="login_user"></param>
        /// <param name="workgroup"></param>
        /// <returns></returns>
        NavigazioneTestata LoadHeader(string login_user=null,string workgroup = null)
        {
            Workgroup workgrp = null;
            // The workgroup name is matched case-insensitively within the current tenant; an
            // unknown name returns null and no header is created.
            if(workgroup != null)
            {
                workgrp = db.Workgroups.FirstOrDefault(itm => itm.Tenant.Id == db.CurrentTenant.Id && itm.Descrizione.Equals(workgroup,StringComparison.OrdinalIgnoreCase));
                if (workgrp == null)
                {
                    return null;
                }
            }
            var result = new NavigazioneTestata();
            // An existing header is chosen only by current tenant and a null Brand; login_user and
            // workgroup do not filter it and are used only when a new header is created.
            result = db.NavigazioniTestate
                        .Include(itm => itm.LoginUser)
                        .Include(itm => itm.Workgroup)
                        .Include(itm => itm.Tenant)
                        .Where(itm => itm.Brand == null && itm.Tenant != null && itm.Tenant.Id == db.CurrentTenant.Id)
                        .ToList()
                        .FirstOrDefault(itm => itm.Tenant != null && itm.Tenant.Id == db.CurrentTenant.Id);

            if (result == null)
            {
                // The user is looked up by LogName, ignoring case; an unknown name leaves
                // LoginUser null.
                var newValue = new NavigazioneTestata()
                {
                    LoginUser = login_user != null ? db.LoginUsers.FirstOrDefault(login => login.LogName.Equals(login_user, StringComparison.OrdinalIgnoreCase)) : null,
                    Workgroup = workgrp,
                    Tenant = db.CurrentTenant
                };
                
                result = db.NavigazioniTestate.Add(newValue);
                try
                {
                    db.SaveChanges();
                }
                catch (Exception)
                {
                    // If saving the new header fails, the method returns null instead of the
                    // unsaved entity.
                    result = null;                    
                }
            }
            return result;
        }

        #endregion
    }
}
