/*
 * Deletes one offer row together with everything hanging off it, inside the partial
 * OffertaRigaController class. The method first removes child rows by calling itself for each,
 * then marks for removal the row's connection links with their properties, localized descriptions
 * and CAD handles, the row's own CAD handles, and its instance properties with their descriptions.
 * One SaveChanges call on the shared db context then commits the row and these dependents. For a
 * shelf row, the linked shelf instance is deleted afterwards through a separate
 * ScaffaleIstanzaController. Any exception is logged under error 3111, and the method returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
public partial class OffertaRigaController : ControllerBase<Models.OffertaRiga>
    {
        /// <summary>
        /// Returns true when the row is deleted or was already missing, and false when a child
        /// deletion or any step throws. Because each recursive call runs its own SaveChanges, a
        /// child subtree that was deleted before a later failure stays deleted.
        /// </summary>
        internal bool DeleteRowCascade(Guid idRigaOfferta)
            {
            //definizioni variabili
            bool esito;
            OffertaRiga rigaOfferta;
            List<OffertaRiga> righeChild;
            List<AllacciamentoRigaOfferta> allacciamentiRigaOfferta;
            List<CadHandleRigaOfferta> cadHandlesRigaOfferta;
            List<ProprietaIstanzaRigaOfferta> proprietaIstanzeRigaOfferta;
            Guid idScaffaleIstanza;


            int returnValue = -1;

            //inizializzazioni variabili
            esito = false;
            // Guid.Empty works as the "no shelf instance to delete" marker that is checked after
            // saving.
            idScaffaleIstanza = Guid.Empty;

            //logica routine
            try
                {
                // il metodo verifica se esistono elementi relativi all'istanza di scaffale
                DoControlIdIstanzaScaffaleDaEliminare(idRigaOfferta);

                //recupero riga offerta da eliminare
                rigaOfferta = db.OfferteRighe
                                    .Where(x => x.Id == idRigaOfferta)
                                    .Include(x => x.RifScaffaleIstanza)
                                    .FirstOrDefault();

                // A row that no longer exists counts as already deleted, so callers such as the
                // recursive loop below keep going.
                if (rigaOfferta == null)
                    {
                    return true;
                    }

                //cerco eventuali righe child
                righeChild = db.OfferteRighe.Where(x => x.Parent != null && x.Parent.Id == idRigaOfferta).ToList();
                if (righeChild != null)
                    {
                    foreach (var rigaChild in righeChild)
                        {
                        // The recursion is depth first: a grandchild is saved as deleted before
                        // its child, and the child before this row. A false result stops at once,
                        // before anything belonging to this row has been removed in this call.
                        if (!DeleteRowCascade(rigaChild.Id))
                            {
                            return false;
                            }
                        }
                    }

                //cerco gli allacciamenti
                allacciamentiRigaOfferta = (from a in db.AllacciamentiRigheOfferte
                                            .Include(x => x.CadHandles)
                                            .Include(x => x.Proprieta.Select(y => y.StrValue.Descrizioni))
                                            where a.RigaOfferta != null && a.RigaOfferta.Id == idRigaOfferta
                                            select a).ToList();
                if (allacciamentiRigaOfferta != null && allacciamentiRigaOfferta.Count > 0)
                    {
                    foreach (var allacciamentoRigaOfferta in allacciamentiRigaOfferta)
                        {
                        //elimino eventuale strvalue con descrizioni
                        if (allacciamentoRigaOfferta.Proprieta != null)
                            {
                            // The collection is copied with ToList, since removing an entity from
                            // the context also removes it from the navigation collection being
                            // iterated.
                            foreach (var prop in allacciamentoRigaOfferta.Proprieta.ToList())
                                {
                                if (prop.StrValue != null)
                                    {
                                    if (prop.StrValue.Descrizioni != null)
                                        {
                                        foreach (var item in prop.StrValue.Descrizioni.ToList())
                                            {
                                            // Descriptions are removed before the property that
                                            // reaches them, so every dependent in the graph is
                                            // marked in the context before the save.
                                            db.Set<ValoreLocalizzatoDescrizione>().Remove(item);
                                            }
                                        }
                                    }
                                db.Set<ProprietaIstanzaAllacciamentoRigaOfferta>().Remove(prop);
                                }
                            }

                        //elimino eventuale cadhandle
                        if (allacciamentoRigaOfferta.CadHandles != null)
                            {
                            foreach (var cadHandleAllacciamento in allacciamentoRigaOfferta.CadHandles.ToList())
                                {
                                db.Set<CadHandleAllacciamento>().Remove(cadHandleAllacciamento);
                                }
                            }
                        // The link is removed only after its properties and CAD handles have been
                        // marked, which keeps all of them in the same SaveChanges batch.
                        db.Set<AllacciamentoRigaOfferta>().Remove(allacciamentoRigaOfferta);
                        }
                    }

                //recupero cadhandles
                cadHandlesRigaOfferta = db.CadHandlesRigaOfferta.Where(x => x.RigaOfferta != null && x.RigaOfferta.Id == idRigaOfferta).ToList();
                if (cadHandlesRigaOfferta != null)
                    {
                    if (cadHandlesRigaOfferta.Count() > 0)
                        {
                        foreach (var cadHandleRigaOfferta in cadHandlesRigaOfferta.ToList())
                            {
                            db.Set<CadHandleRigaOfferta>().Remove(cadHandleRigaOfferta);
                            }
                        }
                    }

                //elimino PropietaRigaOfferta
                proprietaIstanzeRigaOfferta = db.ProprietaIstanzeRigheOfferte
                                                .Include(x => x.StrValue.Descrizioni)
                                                .Where(x => x.RigaOfferta != null && x.RigaOfferta.Id == idRigaOfferta).ToList();
                
                if (proprietaIstanzeRigaOfferta != null)
                    {
                    if (proprietaIstanzeRigaOfferta.Count() > 0)
                        {
                        foreach (var item in proprietaIstanzeRigaOfferta.ToList())
                            {
                            if (item.StrValue != null)
                                {
                                if (item.StrValue.Descrizioni != null)
                                    {
                                    foreach (var i in item.StrValue.Descrizioni.ToList())
                                        {
                                        db.Set<ValoreLocalizzatoDescrizione>().Remove(i);
                                        }
                                    }
                                }
                            // The instance property is removed after its localized descriptions,
                            // the same order used for the connection link properties above.
                            db.Set<ProprietaIstanzaRigaOfferta>().Remove(item);
                            }
                        }
                    }
    
                //recupero eventuale id scaffale istanza da eliminare 
                if (rigaOfferta.TipoRigaGenerico == RowType.Shelf)
                    {
                    if (rigaOfferta.RifScaffaleIstanza != null)
                        {
                        idScaffaleIstanza = rigaOfferta.RifScaffaleIstanza.Id;
                        }
                    }

                //se tutto ok elimino la riga offerta
                if (rigaOfferta != null)
                    {
                    db.Set<OffertaRiga>().Remove(rigaOfferta);
                    }
                // All removals marked above, from links and handles to properties, descriptions
                // and the row itself, are committed here in one call.
                returnValue = db.SaveChanges();

                //se esiste l'id di scaffaleistanza allora si eliminano tutti i riferimenti all'istanza, quindi
                //anche i riferimenti ai moduli
                if (idScaffaleIstanza != Guid.Empty)
                    {
                    // The instance is deleted through a separate controller built from the current
                    // tenant's description, and only after the row that references it has been
                    // saved as deleted.
                    ScaffaleIstanzaController scaffaleIstanzaController = new ScaffaleIstanzaController(db.CurrentTenant?.Descrizione);
                    scaffaleIstanzaController.DeleteWithDetails(idScaffaleIstanza);
                    }

                esito = true;
                }
            catch (Exception ex)
                {
                //scrive log
                DataExchangeWriteLog dataExchangeWriteLogger = new DataExchangeWriteLog()
                    {
                    ErrorID = 3111,
                    ErrorMessage = ex.Message
                    };
                // The outer message is always logged; the inner exception's message follows as a
                // second entry with the same error id, when it exists.
                dataExchangeWriteLogger.DoWriteLog();
                if (ex.InnerException != null)
                    {
                    dataExchangeWriteLogger = new DataExchangeWriteLog()
                        {
                        ErrorID = 3111,
                        ErrorMessage = ex.InnerException.Message
                        };
                    dataExchangeWriteLogger.DoWriteLog();
                    }
                // Any failure, whether in a query, the save or the shelf instance deletion, is
                // reported to the caller as false rather than thrown.
                esito = false;
                }
            return esito;
            }
        }
    }
