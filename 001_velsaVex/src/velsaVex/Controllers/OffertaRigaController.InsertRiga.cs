/*
 * Copies one offer row, either into another offer or under another row, then copies the rows below
 * it and returns the header of the offer that now holds the copy. It first loads the LoginUser
 * whose Id equals idPadre and works out a target offer (offAttuale), either from
 * idOffertaDestinazione or from the offer of the row idPadreInSeconda. offAttuale is set only when
 * that offer differs from the source row's offer. After the copy is saved, SpostaRiga places it,
 * or the copy is linked as the tail of the top-level chain. CloneOfferRigaTree then copies the
 * subtree, and the listino references are reloaded from the context. Every new row, or a
 * placeholder on failure, is appended to the caller's listaNuoveRighe.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using System.Net.Http;
using System.Security.Cryptography;
using System.Data;
using Newtonsoft.Json;
using System.Data.Entity;
using velsaVex.Models;
using System.Xml.Serialization;
using System.Web;
using System.Web.Configuration;
using System.Linq;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using velsaVex.Helper;
using velsaVex.DataExchange;
using velsaVex.Enums;

namespace velsaVex.Controllers
{ 
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {        
        /// <summary>
        /// Returns the offer header of the new row with its Righe reloaded, or null when
        /// rigaDaClonare is null or any step throws. listaNuoveRighe is passed by ref and is also
        /// filled by CloneOfferRigaTree, so on return it holds what both methods added.
        /// </summary>
        private OffertaTestata InsertRiga(Guid idPadre, OffertaRiga rigaDaClonare, Guid? idPadreInSeconda, Guid? idOffertaDestinazione, int posizioneInSeconda, bool aggiungiPosizioniValore, string codicePadreCloning, List<TenantValuta> serializableListTenantvaluta, ref List<OffertaRiga> listaNuoveRighe, bool aggiungiArticoloADesc)
        {
            // These are declared outside the try so the catch block can build its placeholder from
            // the source row's code and position. They stay empty strings if the failure happens
            // before they are copied, for example in the user lookup.
            String codice = "";
            String posizionePrefisso = "";
            String posizioneValore = "";
            String posizioneSuffisso = "";


            try
            {
                // If no LoginUser has this Id, user is null and the audit id fields set below
                // become null through the ?. operator.
                LoginUser user = db.LoginUsers.Include(t => t.Permessi).Where(x => x.Id.Equals(idPadre)).FirstOrDefault();
                // A null source returns null without adding anything to listaNuoveRighe, unlike
                // the failure path, which adds a placeholder.
                if (rigaDaClonare == null)
                {
                    return null;
                }

                codice = rigaDaClonare.Codice;
                posizionePrefisso = rigaDaClonare.PosizionePrefisso;
                posizioneValore = rigaDaClonare.PosizioneValore;
                posizioneSuffisso = rigaDaClonare.PosizioneSuffisso;

                OffertaTestata offAttuale = null;
                if (idPadreInSeconda == null)
                {
                    // Example: the source row is in offer A. If the destination is B, B is loaded
                    // with its rows, language and attachments. If it is A, offAttuale stays null
                    // and the cross-offer block below is skipped. A source with no offer loads any
                    // non-null destination.
                    if (idOffertaDestinazione != null && (rigaDaClonare.RifIdOfferta == null || idOffertaDestinazione != rigaDaClonare.RifIdOfferta.Id))
                    {
                        offAttuale = db.OfferteTestata.
                                            Include(x => x.Righe).
                                            Include(x => x.RifLanguage).
                                            Include(x => x.Allegati).
                                            Where(x => x.Id == idOffertaDestinazione).FirstOrDefault();
                    }
                }
                else
                {
                    // In this branch idPadreInSeconda is a row id, and that row's offer becomes
                    // the candidate destination.
                    OffertaRiga parentTable = db.OfferteRighe.
                                                    Include(x => x.RifIdOfferta.RifLanguage).
                                                    Include(x => x.RifIdOfferta.Allegati).
                                                    Include(x => x.Parent).
                                                    Include(x => x.Next).
                                                    Where(x => x.Id == idPadreInSeconda).FirstOrDefault();
                    if (parentTable != null && parentTable.RifIdOfferta != null)
                    {
                        // All rows of the parent's offer are loaded with Parent and Next, so the
                        // chain is in the context before the new row is placed among them.
                        parentTable.RifIdOfferta.Righe = db.OfferteRighe
                                        .Include(x => x.Parent)
                                        .Include(x => x.Next)
                                        .Where(z => z.RifIdOfferta != null && z.RifIdOfferta.Id == parentTable.RifIdOfferta.Id)
                                        .ToList();
                    }
                    if (parentTable != null && parentTable.RifIdOfferta.Id != rigaDaClonare.RifIdOfferta?.Id)
                    {
                        offAttuale = parentTable.RifIdOfferta;
                    }
                }



                // offAttuale is null when the copy stays in the source offer.
                OffertaRiga nuovaTable = rigaDaClonare.Clone(offAttuale, false);

                if (idPadreInSeconda == null)
                {
                    // FileDwgProgetto is overwritten only for a top-level insert with a non-empty
                    // codicePadreCloning; a row placed under a parent keeps the value from Clone.
                    if (!String.IsNullOrEmpty(codicePadreCloning))
                    {
                        nuovaTable.FileDwgProgetto = codicePadreCloning;
                    }
                }


                // Creation and modification are both stamped with the same user and the current
                // local time.
                nuovaTable.DataCreazione = System.DateTime.Now;
                nuovaTable.RifUtenteCreazione = user;
                nuovaTable.RifUtenteCreazione_Id = nuovaTable.RifUtenteCreazione?.Id;
                nuovaTable.DataModifica = System.DateTime.Now;
                nuovaTable.RifUtenteModifica = user;
                nuovaTable.RifUtenteModifica_Id = nuovaTable.RifUtenteModifica?.Id;

                if (offAttuale != null)
                {
                    // The source row's Parent and Next point into the source offer, so they are
                    // cleared before the row joins another offer.
                    nuovaTable.Next = null;
                    nuovaTable.Next_Id = nuovaTable.Next?.Id;
                    nuovaTable.Parent = null;
                    nuovaTable.Parent_Id = nuovaTable.Parent?.Id;

                    // Runs after the links are cleared and before any price recalculation that
                    // reads the listino data.
                    this.SyncListinoReferences(nuovaTable);

                    List<OffertaRiga> listaRighe = new List<OffertaRiga>();
                    listaRighe.Add(nuovaTable);

                    if (aggiungiPosizioniValore)
                    {
                        new OffertaTestataController(db.CurrentTenant?.Descrizione);
                        if (nuovaTable.RifArticolo != null & aggiungiArticoloADesc)
                        {
                            CopyArticleDataToOfferRow(nuovaTable, idPadre);
                        }
                        // null is passed as the last argument here.
                        RecalculatePrices(serializableListTenantvaluta, nuovaTable, idPadre, null);

                        if (offAttuale != null)
                        {
                            if (offAttuale.RifLanguage == null)
                            {
                                // carica la lingua dell'offerta nel contesto
                                db.OfferteTestata.Include(t => t.RifLanguage).Where(t => t.Id == offAttuale.Id).FirstOrDefault();
                            }
                        }
                        if (nuovaTable.RifIdListino != null)
                        {
                            // Each listino is replaced by the instance tracked by this context,
                            // matched by Id. It becomes null if no listino with that Id exists.
                            nuovaTable.RifIdListino = db.Listini.Where(t => t.Id == nuovaTable.RifIdListino.Id).FirstOrDefault();
                            nuovaTable.RifIdListino_Id = nuovaTable.RifIdListino?.Id;
                        }
                        if (nuovaTable.RifIdListinoCosto != null)
                        {
                            nuovaTable.RifIdListinoCosto = db.Listini.Where(t => t.Id == nuovaTable.RifIdListinoCosto.Id).FirstOrDefault();
                            nuovaTable.RifIdListinoCosto_Id = nuovaTable.RifIdListinoCosto?.Id;
                        }

                        // The position is reset: prefix and suffix are cleared, and the value
                        // takes db.PosizioneDefaultArticolo.
                        nuovaTable.PosizionePrefisso = null;
                        nuovaTable.PosizioneSuffisso = null;
                        nuovaTable.PosizioneValore = db.PosizioneDefaultArticolo;
                    }

                    // The same reset applies whenever the new row's offer has Preferito status,
                    // even when aggiungiPosizioniValore is false.
                    if (nuovaTable.RifIdOfferta.Status == Stato.Preferito) {
                        //lascio tutti gli elementi vuoti 
                        nuovaTable.PosizionePrefisso = null;
                        nuovaTable.PosizioneSuffisso = null;
                        nuovaTable.PosizioneValore = db.PosizioneDefaultArticolo;
                    }

                    // Only the new row is passed here; its descendants are handled later by
                    // CloneOfferRigaTree.
                    SyncDescriptions(listaRighe, offAttuale.RifLanguage.Id, aggiungiArticoloADesc);
                }

                db.OfferteRighe.Add(nuovaTable);
                // The row is saved before SpostaRiga, so it exists in the store when it is moved.
                db.SaveChanges();
                //spostamento riga
                if (idPadreInSeconda != null)
                {
                    // The copy is placed under row idPadreInSeconda at posizioneInSeconda.
                    nuovaTable = nuovaTable.SpostaRiga(idPadreInSeconda, posizioneInSeconda, false);
                }
                else
                {
                    // Here idPadreInSeconda is null, so the row is placed at top level.
                    nuovaTable = nuovaTable.SpostaRiga(idPadreInSeconda, posizioneInSeconda, false);
                    // This looks for the current tail of the top-level chain in the same offer: a
                    // non-deleted root row with no Next, other than the new row. Example: with
                    // roots R1→R2, R2 is found and R2.Next becomes the new row.
                    OffertaRiga rigaInsecondoFiglio = db.OfferteRighe.Where(z => z.RifIdOfferta != null
                                                                        && z.RifIdOfferta.Id == nuovaTable.RifIdOfferta.Id
                                                                        && z.Next == null
                                                                        && z.Status != Stato.Cancellato
                                                                        && z.Parent == null
                                                                        && z.Id != nuovaTable.Id)
                                                                        .FirstOrDefault();

                    if (rigaInsecondoFiglio == null)
                    {
                            // If no live tail exists, a deleted root tail is used instead. If
                            // neither exists, the new row stays unlinked.
                            rigaInsecondoFiglio = db.OfferteRighe.Where(z => z.RifIdOfferta != null
                                                                            && z.RifIdOfferta.Id == nuovaTable.RifIdOfferta.Id
                                                                            && z.Status == Stato.Cancellato
                                                                            && z.Next == null
                                                                            && z.Parent == null
                                                                            && z.Id != nuovaTable.Id)
                                                                           .FirstOrDefault();

                    }
                    if (rigaInsecondoFiglio != null)
                    {
                        rigaInsecondoFiglio.Next = nuovaTable;
                        rigaInsecondoFiglio.Next_Id = rigaInsecondoFiglio.Next?.Id;
                    }

                }


                // Added after placement, so the list holds the instance SpostaRiga returned.
                listaNuoveRighe.Add(nuovaTable);

                db.SaveChanges();

                OffertaTestata retTesta = null;
                // The header passed to CloneOfferRigaTree is loaded only when positions are reset;
                // otherwise null is passed.
                if (aggiungiPosizioniValore)
                {
                    retTesta = db.OfferteTestata.
                                                    Include(x => x.Valuta).
                                                    Include(x => x.RifLanguage).
                                                    Where(x => x.Id == idOffertaDestinazione).FirstOrDefault();
                }
                // Copies the rows below the source row, reading the source through its Id, under
                // the new row, and appends them to listaNuoveRighe.
                CloneOfferRigaTree(rigaDaClonare.Id, nuovaTable, ref listaNuoveRighe, serializableListTenantvaluta, aggiungiPosizioniValore, retTesta, aggiungiArticoloADesc);

                if (aggiungiPosizioniValore && listaNuoveRighe != null)
                {
                    if (listaNuoveRighe.Count > 0)
                    {
                        // This loop covers every entry in the list, including rows that were
                        // already in it on entry. Placeholders have no listino, so they are
                        // skipped by both checks.
                        foreach (OffertaRiga currentRow in listaNuoveRighe)
                        {
                            if (currentRow.RifIdListino != null)
                            {
                                currentRow.RifIdListino = db.Listini.Where(t => t.Id == currentRow.RifIdListino.Id).FirstOrDefault();
                                currentRow.RifIdListino_Id = currentRow.RifIdListino?.Id;
                            }
                            if (currentRow.RifIdListinoCosto != null)
                            {
                                currentRow.RifIdListinoCosto = db.Listini.Where(t => t.Id == currentRow.RifIdListinoCosto.Id).FirstOrDefault();
                                currentRow.RifIdListinoCosto_Id = currentRow.RifIdListinoCosto?.Id;
                            }
                        }
                    }
                }

                db.SaveChanges();

                // The new row's offer is returned, with Righe replaced by a fresh query that
                // includes Parent and Next.
                OffertaTestata retDom = nuovaTable.RifIdOfferta;

                retDom.Righe = db.OfferteRighe.Include(x => x.Parent)
                                                        .Include(x => x.Next)
                                                        .Where(z => z.RifIdOfferta != null && z.RifIdOfferta.Id == nuovaTable.RifIdOfferta.Id)
                                                       .ToList();

                return retDom;
            }
            catch (Exception exc)
            {
                DataExchangeWriteLog dw = new DataExchangeWriteLog();
                // The failure is logged with error id 5429 at VeryHigh level.
                dw.ErrorID = 5429;
                dw.ErrorMessage = exc.Message;
                dw.LivelloLogMessaggio = LivelloLog.VeryHigh;
                dw.WriteLogPlus();

                // The placeholder has an empty Guid as Id and the source row's code and position,
                // marking the failed copy in listaNuoveRighe. The method still returns null.
                OffertaRiga placeholder = new OffertaRiga();
                placeholder.Id = Guid.Empty;
                placeholder.Codice = codice;
                placeholder.PosizionePrefisso = posizionePrefisso;
                placeholder.PosizioneValore = posizioneValore;
                placeholder.PosizioneSuffisso = posizioneSuffisso;

                listaNuoveRighe.Add(placeholder);
                return null;
            }

        }
    }
}
