/*
 * Deletes a navigation header and the data hanging off it through HTTP GET routes.
 * DeleteNavigazioneTestata first removes the price lists attached to the tree. It then loads the
 * tree's nodes as one untracked snapshot and hands them to NavigazioneController to delete the
 * node tree. After that it removes the brand's price lists, the articles, the header record and
 * the brand. IsLinkedToOffer reports whether any offer row points at one of the tree's price
 * lists. Helper controllers are built per call with the current tenant description, and the
 * private helpers log their failures under numeric error IDs instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class NavigazioneTestataController : ControllerBase<Models.NavigazioneTestata>
    {
        [HttpGet]
        [Route("api/NavigazioneTestata/DeleteNavigazioneTestata/{Id}")]
        public IHttpActionResult DeleteNavigazioneTestata(Guid Id)
        {
            try
            {
                try
                {
                    // DetachListini logs and swallows its own errors, so the deletion goes on even
                    // when detaching a price list fails.
                    DetachListini(Id);
                    // Next, Parent and Articolo are loaded eagerly with AsNoTracking, so the tree
                    // walk can follow node links on a detached snapshot.
                    List<Models.Navigazione> vecchiaNavigazione = db.Navigazioni.Include(x => x.Next).Include(x => x.Parent).Include(x => x.Articolo).AsNoTracking().Where(x => x.RadiceNavigazione.Id == Id).ToList();
                    NavigazioneController navigazioneController = new NavigazioneController(db.CurrentTenant?.Descrizione);
                    // FindMatch with a null second argument picks the node that
                    // DeleteNavigazioneTree starts from, and both calls work on the same snapshot.
                    Models.Navigazione firstNodes = navigazioneController.FindMatch(vecchiaNavigazione, null);
                    navigazioneController.DeleteNavigazioneTree(vecchiaNavigazione, null, firstNodes);
                    var entityToDelete = db.NavigazioniTestate.Include(x => x.Brand.Listini).AsNoTracking().Where(x => x.Id == Id).FirstOrDefault();
                    // The null chain covers a header that is missing or has no brand or no price
                    // lists, and in those cases the loop is skipped.
                    if (entityToDelete != null && entityToDelete.Brand != null && entityToDelete.Brand.Listini != null && entityToDelete.Brand.Listini.Count > 0)
                    {
                        ListinoController ListinoController = new ListinoController(db.CurrentTenant?.Descrizione);
                        foreach (Models.Listino listino in entityToDelete.Brand.Listini)
                        {
                            ListinoController.DeleteListino2(listino);
                        }
                    }
                    DeleteArticoliOfNavigazione(Id);
                    DeleteRecord(Id);
                    BrandController BrandController = new BrandController(db.CurrentTenant?.Descrizione);
                    // The brand is removed only after the header record that referenced it, and
                    // only when the header had one.
                    if (entityToDelete.Brand != null)
                    {
                        BrandController.DeleteRecord(entityToDelete.Brand.Id);
                    }
                }
                catch (Exception ex)
                {
                    // Failures inside the inner block return a 500 carrying the exception, so the
                    // outer handler, which logs code 3320, only sees errors raised outside it.
                    return InternalServerError(ex);
                }
                return Ok(true);
            }
            catch (Exception exp)
            {
                velsaVex.DataExchange.DataExchangeWriteLog DataExchangeWriteLog = new velsaVex.DataExchange.DataExchangeWriteLog { ErrorID = 3320, ErrorMessage = exp.Message };
                DataExchangeWriteLog.InsertLogRecord();
                return Content(HttpStatusCode.InternalServerError, 3320);
            }
        }

        [HttpGet]
        [Route("api/NavigazioneTestata/IsLinkedToOffer/{Id}")]
        public Boolean IsLinkedToOffer(Guid Id)
        {
            // Collects the IDs of every price list whose tree is this one, and the Any query
            // matches an offer whether the ID sits in its sale or its cost list. If no lists are
            // found, Contains matches nothing and the result is false.
            List<Guid> listId = db.Listini.Where(x => x.Albero.Id == Id).Select(x => x.Id).ToList();
            //---- Verifica se non ci siano offerte collegate
            return db.ListiniOfferte.Any(x =>
                        (x.Listino != null && listId.Contains(x.Listino.Id))
                     || (x.ListinoCosto != null && listId.Contains(x.ListinoCosto.Id))
            );
        }

        /// <summary>
        /// Recursive removal: it finds idPadre in the given list, loads that node's children from
        /// the database and recurses into each child. It then deletes the node, plus its article
        /// when that article is a section, and moves on along the Next chain.
        /// </summary>
        private void DeleteChildNodes(List<Models.Navigazione> vecchiaNavigazione, Guid? idPadre, Guid? idAlbero)
        {
            try
            {
                var node = vecchiaNavigazione.Where(x => x.Id == idPadre).FirstOrDefault();

                var lstNodi = db.Navigazioni.Include(x => x.Articolo)
                                .Where(x => x.Parent != null && x.Parent.Id == node.Id)
                                .ToList();

                if (lstNodi != null)
                {
                    if (lstNodi.Count > 0)
                    {
                        foreach (var figlio in lstNodi)
                        {
                            // Each child is passed as a one-item list, so the Next check below
                            // can't leave that list, and only the child's subtree is walked. Its
                            // siblings are still reached because every child comes from this
                            // query.
                            DeleteChildNodes(new List<Models.Navigazione> { figlio }, figlio.Id, node.Id);
                        }
                    }
                }

                if (node != null)
                {
                    this.DeleteRecord(node.Id);
                    if (node.Articolo != null)
                    {
                        if (node.Articolo.Type == Models.TipoArticolo.Sezione)
                        {
                            this.DeleteRecord(node.Articolo.Id);
                        }
                    }

                    // The self-reference and membership checks stop the Next chain at a self-loop
                    // or at a node outside the given list.
                    if (node.Next != null && node.Next.Id != node.Id && vecchiaNavigazione.Any(x => x.Id == node.Next.Id))
                    {
                        DeleteChildNodes(vecchiaNavigazione, node.Next.Id, idAlbero);
                    }
                }
            }
            catch (Exception exp)
            {
                velsaVex.DataExchange.DataExchangeWriteLog DataExchangeWriteLog = new velsaVex.DataExchange.DataExchangeWriteLog { ErrorID = 3321, ErrorMessage = exp.Message };
                DataExchangeWriteLog.InsertLogRecord();
            }
        }

        private void DetachListini(Guid Id)
        {
            try
            {
                //-- Rimuove prima l'albero del catalogo 
                ListinoController ListinoController = new ListinoController(db.CurrentTenant?.Descrizione);
                // Each untracked price list on this tree goes to DeleteListino2, and any failure
                // is logged with code 3322.
                List<Listino> lstListini = db.Listini.AsNoTracking().Where(x => x.Albero.Id == Id).ToList();
                foreach (Models.Listino listino in lstListini)
                {
                    ListinoController.DeleteListino2(listino);
                }
            }
            catch (Exception exp)
            {
                velsaVex.DataExchange.DataExchangeWriteLog DataExchangeWriteLog = new velsaVex.DataExchange.DataExchangeWriteLog { ErrorID = 3322, ErrorMessage = exp.Message };
                DataExchangeWriteLog.InsertLogRecord();
            }
        }
    }
}
