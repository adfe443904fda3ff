/*
 * Maintains a tree of Navigazione entries stored through db, where Parent links a node to its
 * parent, Next chains siblings in order and RadiceNavigazione ties each node to a
 * NavigazioneTestata header. AssignTestataToChildren walks down from a node and copies its header
 * onto every descendant. BuildNavigationChain rewires the Next pointers of each sibling group into
 * one chain. GetOrCreateNavigazione finds or creates the entry for an offer and its header, then
 * saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Newtonsoft.Json;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class NavigazioneController : ControllerBase<Navigazione>
    {
        /// <summary>
        /// Depth-first and tracked-only: the header and children are read from db, but nothing is
        /// saved here, so the caller must call SaveChanges for the new RadiceNavigazione values to
        /// persist.
        /// </summary>
        private void AssignTestataToChildren(Navigazione Padre)
        {
            var menuSenzaPadre = db.Navigazioni.Where(x => x.Parent != null && x.Parent.Id == Padre.Id).ToList();
            if (menuSenzaPadre != null)
            {
                if (menuSenzaPadre.Count > 0)
                {
                    // One header lookup serves the whole sibling group; if Padre's header id is
                    // not found in NavigazioniTestate, the children and their subtrees are left
                    // unchanged.
                    var radice = db.NavigazioniTestate.FirstOrDefault(x => x.Id == Padre.RadiceNavigazione.Id);
                    if (radice != null)
                    {
                        foreach (var item in menuSenzaPadre)
                        {
                            item.RadiceNavigazione = radice;
                            // Recursion happens only for children that have their own children, so
                            // leaves cost no extra call.
                            if (db.Navigazioni.Where(x => x.Parent != null && x.Parent.Id == item.Id).Count() > 0)
                            {
                                AssignTestataToChildren(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works on the in-memory source list and recurses into every sibling that has children, so
        /// every subtree under Padre is chained.
        /// </summary>
        private void BuildNavigationChain(List<Navigazione> source, Navigazione Padre)
        {
            var CloneSource = source.Where(x =>
                                                        x.Parent != null &&
                                                        x.Parent.Id == Padre.Id).ToList();
            if (CloneSource.Count == 0)
            {
                return;
            }

            var menu = new List<Navigazione>();
            var result = new List<Navigazione>();

            // The tail is the sibling whose Next is null or holds an empty id; the chain is then
            // built backwards from it.
            var ss = CloneSource.FirstOrDefault(x =>
                                                            x.Next == null ||
                                                            x.Next.Id == Guid.Empty);

            // If there is no tail, the siblings point in a cycle; the last one is made the tail by
            // clearing its Next. CloneSource is non-empty here, so LastOrDefault returns a
            // sibling.
            if (ss == null)
            {
                ss = CloneSource.LastOrDefault();
                ss.Next = null;
            }
            menu.Add(ss);
            result.Insert(0, ss);

            if (ss != null)
            {
                menu.Add(ss);
                result.Insert(0, ss);
                if (source.Count(x => x.Parent != null && x.Parent.Id == ss.Id) > 0)
                {
                    BuildNavigationChain(source, ss);
                }
            }

            // Walks back through predecessors, each time picking the sibling whose Next is the
            // current node and prepending it. Example: A→B, B→C, C→null gives C, then B, then A.
            do
            {
                ss = CloneSource.FirstOrDefault(x =>
                                                                x.Next != null &&
                                                                x.Next.Id == ss.Id);
                if (ss != null)
                {
                    ss.Next = result.FirstOrDefault();
                    menu.Add(ss);
                    result.Insert(0, ss);
                    if (source.Count(x => x.Parent != null && x.Parent.Id == ss.Id) > 0)
                    {
                        BuildNavigationChain(source, ss);
                    }
                }
            } while (ss != null);

            // Siblings the backward walk never reached, such as D pointing outside the group, are
            // appended after the chain's last element. With the example above, C.Next becomes D
            // and D.Next becomes null.
            CloneSource.RemoveAll(x => menu.Where(y => y.Id == x.Id).Count() > 0);
            if (CloneSource.Count > 0)
            {
                foreach (var item in CloneSource)
                {
                    item.Next = null;
                    result.LastOrDefault().Next = item;
                    if (source.Count(x =>
                                                    x.Parent != null &&
                                                    x.Parent.Id == item.Id) > 0)
                    {
                        BuildNavigationChain(source, item);
                    }
                    result.Add(item);
                }
            }
        }


        internal Navigazione GetOrCreateNavigazione(Guid Tenant_Id, Guid? Workgroup_Id, Guid? UserId, Guid OffertaTestata_Id, Guid? Navigazione_Id)
        {
            try
            {
                var Navigazione = new Navigazione();
                // The offer id selects the entry; an existing entry with a Navigazione_Id is only
                // reparented and returned at once, skipping the header steps below.
                Navigazione = db.Navigazioni.FirstOrDefault(x => x.OffertaTestata != null && x.OffertaTestata.Id == OffertaTestata_Id);
                if (Navigazione != null)
                {
                    if (Navigazione_Id.HasValue)
                    {
                        Navigazione.Parent = db.Navigazioni.FirstOrDefault(x => x.Id == Navigazione_Id.Value);
                        db.SaveChanges();
                        return Navigazione;
                    }
                }

                // The header is matched on tenant, workgroup and user together; if none matches, a
                // new one is created for that combination.
                var testata = db.NavigazioniTestate.FirstOrDefault(x =>
                                                                                    x.Tenant_Id != null &&
                                                                                    x.Tenant_Id == Tenant_Id &&
                                                                                    x.Workgroup_Id == Workgroup_Id &&
                                                                                    x.LoginUser_Id == UserId);

                if (testata == null)
                {
                    testata = new NavigazioneTestata()
                    {
                        Tenant_Id = Tenant_Id,
                        Workgroup_Id = Workgroup_Id,
                        LoginUser_Id = UserId
                    };

                    db.NavigazioniTestate.Add(testata);
                }

                if (Navigazione == null)
                {
                    Navigazione = new Navigazione()
                    {
                        RadiceNavigazione = testata,
                        RadiceNavigazione_Id = testata.Id,
                        Parent = null,
                        Next = null,
                        OffertaTestata_Id = OffertaTestata_Id,
                        Articolo = null,
                        Hidden = false
                    };
                    db.Navigazioni.Add(Navigazione);
                }
                else
                {
                    // An existing entry reached here keeps its Parent and Next and only has its
                    // header id set.
                    Navigazione.RadiceNavigazione_Id = testata.Id;

                }

                db.SaveChanges();
                return Navigazione;

            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
