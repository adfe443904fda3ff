/*
 * Inserts a new node into a configurator navigation tree. Nodes on one level form a singly linked
 * list through Next and share the same Parent, and top-level nodes have no Parent. The node's
 * content is built first. It is either a favourite offer, with its checkout row, a temporary
 * customer record and the price lists sent in the body, or a new section article. The node is then
 * linked before, after or under a reference node, or appended to the top level when no reference
 * is given, and every failure path ends with null.
 */
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Description;




namespace velsaVex.Controllers
{
    public partial class NavigazioneController : ControllerBase<Navigazione>
    {
        /// <summary>
        /// Inserito un nuovo elemento nella navigazione del configuratore: se si sta inserendo nella radice del 
        /// configuratore o si sta inserendo per aggiungere una sezione, IsOffertaTestata è false,
        /// in questo caso ElementName contiene il codice della nuova sezione aggiunta, se si sta inserendo
        /// un nuovo preferito IsOffertaTestata = true e ElementName contiene la descrizione
        /// </summary>
        /// <param name="RifNavigazioneTestataId">GUID del Codice navigazione</param>
        /// <param name="RifNavigazioneId">GUID della radice della navigazione</param>
        /// <param name="BeforeAfterChild">Se si sta aggiungendo a livello 0: 0=before, 1=after, 2 = child</param>
        /// <param name="ElementName">Nuovo Codice della sezione o descrizione del preferito</param>
        /// <param name="IsOffertaTestata">false per aggiungere una sezione, true per aggiungere un preferito</param>
        /// <param name="UtenteId">GUID dell'utente</param>
        /// <param name="LinguaId">GUID della lingua</param>
        /// <returns></returns>
        [HttpPost]
        [Route("api/Navigazione/InsertNewNavigazioneForPreferiti/{RifNavigazioneTestataId}/{RifNavigazioneId}/{BeforeAfterChild}/{ElementName}/{IsOffertaTestata}/{UtenteId}/{LinguaId}")]
        // api/Navigazione/InsertNewNavigazioneForPreferiti/1/1/0/nuovo1/1/1/1
        public Navigazione InsertNewNavigazioneForPreferiti(
                                                           [FromBody] List<List<Guid>> Listini,
                                                           Guid RifNavigazioneTestataId, 
                                                           Guid RifNavigazioneId, int BeforeAfterChild, 
                                                           string ElementName, bool IsOffertaTestata,
                                                           Guid UtenteId, Guid LinguaId)
        {
            // Any exception thrown below is logged in the catch block and becomes a null result
            // instead of an error response.
            try
            {
                // Ricavo la radice alla quale associare la nuova navigazione
                NavigazioneTestata navigazioneTestata = db.NavigazioniTestate
                                                          .FirstOrDefault(x => x.Id == RifNavigazioneTestataId);
                Navigazione navigazione = new Navigazione();
                // imposto la radice del nuovo nodo della navigazione
                navigazione.RadiceNavigazione = navigazioneTestata;
                // creo il contenuto del nuovo nodo della navigazione
                if (IsOffertaTestata == true)
                {
                    // A favourite is stored as an offer header in the Preferito state, with
                    // ElementName as its description and the requested language.
                    OffertaTestata offertatestata = new OffertaTestata()
                    {
                        Status = Stato.Preferito,
                        Descrizione = ElementName,
                        RifLanguage = db.Lingue.FirstOrDefault(x => x.Id == LinguaId)
                    };
                    // The foreign key is copied from the loaded language, so a LinguaId with no
                    // matching row leaves RifLanguage null and this line throws into the catch.
                    offertatestata.RifLanguage_Id = offertatestata.RifLanguage.Id;
                    // A checkout dated now and marked active is opened for the user. A checkout
                    // row keyed on the offer Id for the OffertaTestata table is attached as the
                    // offer's current checkout.
                    Checkout checkout = new Checkout()
                    {
                        Data = DateTime.Now,
                        Descrizione = "",
                        Stato = Stato.Attivo,
                        Utente = db.LoginUsers.FirstOrDefault(x => x.Id == UtenteId)
                    };
                    db.Checkouts.Add(checkout);
                    RigaCheckout riga_checkout = new RigaCheckout()
                    {
                        CheckoutId = checkout,
                        Chiave = offertatestata.Id,
                        Tabella = "OffertaTestata"
                    };
                    db.RigheCheckout.Add(riga_checkout);
                    offertatestata.CurrentCheckout = riga_checkout;
                    // Saving first stores the checkout and its row, so the foreign key copied next
                    // refers to a stored row.
                    db.SaveChanges();
                    offertatestata.CurrentCheckout_Id = riga_checkout.Id;

                     
                    // Each favourite gets its own temporary customer record with no workgroup and
                    // one principal address. It is posted through an AnagraficaController built
                    // with the current tenant's description, or null when there is no tenant, and
                    // the offer then takes the Ids of the customer and of that address.
                    Anagrafica anagrafica = new Anagrafica
                    {
                        Type = TipoAnagrafica.Temporaneo,
                        Workgroup = null
                    };
                    AnagraficaIndirizzo anaindirizzo = new AnagraficaIndirizzo
                    {
                        Anagrafica = anagrafica,
                        Type = TipoIndirizzo.Principale
                    };
                    anagrafica.Indirizzi = new List<AnagraficaIndirizzo>();
                    anagrafica.Indirizzi.Add(anaindirizzo);
                    AnagraficaController anagraficaController = new AnagraficaController(db.CurrentTenant?.Descrizione);
                    anagraficaController.PostAnagrafica(Guid.Empty, anagrafica);
                    offertatestata.AnaCliente_Id = anagrafica.Id;
                    offertatestata.AnaClienteIndirizzo_Id = anaindirizzo.Id;

                    // Both controllers are given this controller's own db context.
                    OffertaTestataController offertaTestataController = new OffertaTestataController(db);
                    ListinoOffertaController listinoOffertaController = new ListinoOffertaController(db);

                    offertaTestataController.PostOffertaTestata(offertatestata.Id, offertatestata);

                    // An empty Id after PostOffertaTestata is taken as a failed post. The method
                    // stops with null before any price list or node is added.
                    if (offertatestata.Id == Guid.Empty)
                    {
                        return null;
                    }

                    db.SaveChanges();

                    // inserisco i listini nell'offerta
                    List<ListinoOfferta> listini = new List<ListinoOfferta>();
                    if (Listini != null)
                    {
                        // Each inner list of the body becomes one ListinoOfferta linking the offer
                        // to at most one sale list and one cost list. Ids with no matching Listino
                        // row are skipped, and when several Ids of the same type are given the
                        // last one wins. For example, [cost A, sale B, cost C] gives ListinoCosto
                        // = C and Listino = B, and an inner list with no match still produces a
                        // row with both links null.
                        foreach (var listinoIteration in Listini)
                        {
                            ListinoOfferta listino = new ListinoOfferta();
                            foreach (var l in listinoIteration)
                            {
                                var l_curr = db.Listini.FirstOrDefault(x => x.Id == l);
                                if (l_curr != null)
                                {
                                    if (l_curr.TipoListino == TipoListino.Costo)
                                    {
                                        listino.ListinoCosto = l_curr;
                                    }
                                    if (l_curr.TipoListino == TipoListino.Vendita)
                                    {
                                        listino.Listino = l_curr;
                                    }
                                }
                            }
                            listino.Offerta = offertatestata;
                            listino.Offerta_Id = offertatestata.Id;
                            // The foreign keys are copied from the navigation properties, so a
                            // missing sale or cost list leaves its key null.
                            listino.Listino_Id = listino.Listino?.Id;
                            listino.ListinoCosto_Id = listino.ListinoCosto?.Id;
                            listinoOffertaController.PostListinoOfferta(listino.Id, listino);
                            listini.Add(listino);
                        }
                    }
                    // A null body leaves the offer with an empty price-list collection.
                    offertatestata.Listini = listini;

                    offertatestata.PermessiUtente = new List<PermessoUtenteOfferta>();
                    db.SaveChanges();

                    // The saved offer becomes the node's content, but the node itself is not saved
                    // yet.
                    navigazione.OffertaTestata = offertatestata;
                }
                else
                {
                    // In the section case only a new article of type Sezione, coded ElementName,
                    // is attached, and nothing is saved at this point.
                    Articolo articolo = new Articolo();
                    articolo.Codice = ElementName;
                    articolo.Type = TipoArticolo.Sezione;
                    navigazione.Articolo = articolo;
                }

                // Inserisco il nuovo nodo nella navigazione, se è il primo elemento della navigazione
                // non c'è niente da collegare
                if (RifNavigazioneId == Guid.Empty)
                {
                    // E' il primo nodo della navigazione
                    Navigazione curr = db.Navigazioni
                        .Include(a => a.Articolo)
                        .Include(n => n.Next)
                        .Include(o => o.OffertaTestata)
                        .Include(n => n.Parent)
                        .Include(n => n.RadiceNavigazione)
                        .AsNoTracking().Where(x =>
                            x.RadiceNavigazione != null &&
                            x.RadiceNavigazione.Id == navigazioneTestata.Id &&
                            x.Next == null &&
                            x.Parent == null)
                        .FirstOrDefault();

                    // At top level the new node is appended after the current last node, the one
                    // of this root with neither Next nor Parent. That node was read with
                    // AsNoTracking, so its new Next link is written only through PutNavigazione,
                    // and only after the insert got a non-empty Id.
                    if (curr != null)
                    {
                        // c'è già un elemento nella tabella
                        PostNavigazione(navigazione.Id, navigazione);
                        curr.Next = navigazione;
                        if (navigazione.Id != Guid.Empty)
                        {
                            PutNavigazione(curr.Id, curr);
                            return navigazione;
                        }
                        return null;
                    }
                    else
                    {
                        // e' il primo elemento della tabella
                        PostNavigazione(navigazione.Id, navigazione);
                        // With no top-level node yet, the new node simply becomes the first one
                        // and needs no link.
                        return navigazione;
                    }
                }
                // Inserisco il nuovo nodo della navigazione dove indicato
                else
                {
                    // Se e' già presente ricavo, recupero i dati
                    Navigazione curr = db.Navigazioni
                        .Include(a => a.Articolo)
                        .Include(n => n.Next)
                        .Include(o => o.OffertaTestata)
                        .Include(n => n.Parent)
                        .Include(n => n.RadiceNavigazione)
                        .Where(n => 
                            n.RadiceNavigazione != null &&
                            n.RadiceNavigazione.Id == navigazioneTestata.Id &&
                            n.Id  == RifNavigazioneId)  
                        .FirstOrDefault();

                    // The reference node must belong to the same root; otherwise nothing is
                    // inserted.
                    if (curr == null) 
                        return null;

                    // prima di tutto quali sono le radici dei nodi vicini
                    // osservo i nodi in mezzo

                    // before prima di... curr sarà il successivo
                    if (BeforeAfterChild == 0)
                    {
                        // Before: the new node takes the reference node's parent and points to it,
                        // and the node that pointed to the reference node, if any, now points to
                        // the new one. For example, A -> B -> C with B as reference becomes A -> N
                        // -> B -> C. If B was first in its list, N becomes the new first node and
                        // no other node is updated.
                        navigazione.Parent = curr.Parent;
                        navigazione.Next = curr;

                        Navigazione prev = db.Navigazioni
                        .Include(a => a.Articolo)
                        .Include(n => n.Next)
                        .Include(o => o.OffertaTestata)
                        .Include(n => n.Parent)
                        .Include(n => n.RadiceNavigazione)
                        .Where(n =>
                            n.RadiceNavigazione != null &&
                            n.RadiceNavigazione.Id == navigazioneTestata.Id &&
                            n.Next != null &&
                            n.Next.Id == curr.Id
                            ) 
                        .FirstOrDefault();

                        if (prev != null)
                        {
                            prev.Next = navigazione;
                        }

                        PostNavigazione(navigazione.Id, navigazione);

                        // The predecessor is written back only after the insert got a non-empty
                        // Id.
                        if (navigazione.Id != Guid.Empty)
                        {
                            if(prev != null)
                            {
                                PutNavigazione(prev.Id, prev);
                            }
                            
                            return navigazione;
                        }
                        return null;
                    }
                    else
                    {
                        if (BeforeAfterChild == 1)
                        {
                            // After: the new node takes over the reference node's old Next and the
                            // reference node points to the new one. So A -> B -> C with B as
                            // reference becomes A -> B -> N -> C, and appending after the last
                            // node gives the new node a null Next.
                            navigazione.Parent = curr.Parent;
                            navigazione.Next = curr.Next;
                            curr.Next = navigazione;
                            PostNavigazione(navigazione.Id, navigazione);
                            if (navigazione.Id != Guid.Empty)
                            {
                                PutNavigazione(curr.Id, curr);
                                return navigazione;
                            }
                            return null;
                        }
                        else
                        {
                            if (BeforeAfterChild == 2)
                            {
                                // Child: the new node goes at the end of the reference node's
                                // children, after the child with no Next. With no children yet it
                                // becomes the only child, and no other node changes.
                                navigazione.Parent = curr;

                                Navigazione prev = db.Navigazioni
                                .Include(a => a.Articolo)
                                .Include(n => n.Next)
                                .Include(o => o.OffertaTestata)
                                .Include(n => n.Parent)
                                .Include(n => n.RadiceNavigazione)
                                .Where(n =>
                                    n.RadiceNavigazione != null &&
                                    n.RadiceNavigazione.Id == navigazioneTestata.Id &&
                                    n.Next == null &&
                                    n.Parent != null &&
                                    n.Parent.Id == curr.Id &&
                                    n.Next == null
                                    )
                                .FirstOrDefault();

                                if (prev != null)
                                {
                                    prev.Next = navigazione;
                                }

                                PostNavigazione(navigazione.Id, navigazione);
                                if (navigazione.Id != Guid.Empty)
                                {
                                    if (prev != null)
                                    {
                                        PutNavigazione(prev.Id, prev);
                                    }

                                    return navigazione;
                                }
                                return null;
                            }
                            else
                            {
                                // A BeforeAfterChild other than 0, 1 or 2 inserts no node and
                                // returns null, although in the favourite case the offer, checkout
                                // and customer record have already been saved.
                                return null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Scrittura su tabella
                velsaVex.DataExchange.DataExchangeWriteLog curr_log = new velsaVex.DataExchange.DataExchangeWriteLog();
                // The error is written to the log with the fixed ErrorID 3905 and the exception
                // message, and the caller only sees null.
                curr_log.ErrorID = 3905;
                curr_log.ErrorMessage = ex.Message;
                curr_log.DataExchangeWriteLogData();
                return null;
            }
        }
    }
}
