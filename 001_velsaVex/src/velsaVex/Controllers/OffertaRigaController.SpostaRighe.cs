/*
 * Moves a list of offer rows, posted as ids, to a new position next to a reference row or onto
 * another offer header, one row at a time. For each row it loads the row with its header's rows
 * and related data, and detaches it from its old chain when the header changes. It drops CAD
 * handles when the drawing files, the row type or an accessory's parent differ, then calls
 * SpostaRiga to reposition it. After saving it renumbers the header, relinks the original header's
 * chain, moves configuration chains and resyncs the headers through OffertaTestataController. The
 * moved rows are returned in input order.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Http;
using System.Net;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Collections.Generic;
using System.Security.Cryptography;
using velsaVex.Models;
using System.Web.Http.Description;
using velsaVex.DataExchange;
using Azure.Core;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// The route carries the user, the optional reference row and header, and a
        /// BeforeAfterChild code that is passed unchanged to SpostaRiga; the body lists the ids of
        /// the rows to move.
        /// </summary>
        [HttpPost]
        [Route("api/OffertaRiga/SpostaRighe/{UserId}/{RifOffertaRigaId}/{RifOffertaTestataId}/{BeforeAfterChild}")]
        [ResponseType(typeof(List<OffertaRiga>))]
        public IHttpActionResult SpostaRihe([FromBody] List<Guid> OffertaRigheId, Guid UserId, Guid? RifOffertaRigaId
                                                   , Guid? RifOffertaTestataId
                                                   , int BeforeAfterChild)
        {
            try
            {
                // Utente is null for an unknown UserId; it is still stored as the modifier below,
                // and RifUtenteModifica_Id then becomes null.
                LoginUser? Utente = db.LoginUsers.Include(item => item.Permessi).Where(item => item.Id.Equals(UserId)).FirstOrDefault();

                List <OffertaRiga>? lstResult = new List<OffertaRiga>();

                // se è null rifOffertaId tutte le righe sono relative alla testata dell'oggetto in moficia !!

                foreach (Guid RigaDaSpostare in OffertaRigheId)
                { 

                    // The includes bring in every row of the owning header together with its
                    // Parent and Next, so the chain and hierarchy can be walked in memory by
                    // SpostaRiga and by the renumbering.
                    OffertaRiga? RigaOfferta = db.OfferteRighe.Include(item => item.RifIdOfferta.Righe.Select(riga => riga.Parent))
                                                              .Include(item => item.RifIdOfferta.Righe.Select(riga => riga.Next))
                                                              .Include(item => item.RifIdOfferta.Allegati)
                                                              .Include(item => item.RifIdOfferta.RifLanguage)
                                                              .Include(item => item.RifArticolo)
                                                              .Include(item => item.RifIdListino)
                                                              .Include(item => item.RifIdListinoCosto)
                                                              .Include(item => item.CadHandles)
                                                              .Include(item => item.Allacciamenti.Select(all => all.CadHandles))
                                                              .Where(item => item.Id == RigaDaSpostare)
                                                              .FirstOrDefault();

                    if (RigaOfferta == null)
                    {

                        // Returns at the first missing id; rows handled earlier in the loop have
                        // already been saved by SaveChanges and stay saved.
                        return NotFound();
                    }
                    else
                    {
                        // These flags decide which CAD handle sets RemoveCadHandles discards; a
                        // change of header sets both.
                        bool ModificatoDwg = false;
                        bool ModificatoRvt = false;
                        OffertaTestata? TeOff = null;
                        OffertaTestata? TestataOriginale = null;
                        // Keeps the row's old successor so that the original header's chain can be
                        // reattached after the row leaves it.
                        Guid? NextIdOriginale = null;

                        OffertaRiga? RifParent = null;

                        // Captured before any change, so that a move out of a configuration can
                        // still be detected after SpostaRiga has changed Parent.
                        RifParent = RigaOfferta.Parent;

                        // Without a reference row, the header only changes when
                        // RifOffertaTestataId is given and differs from the current one; otherwise
                        // the row stays on its header and only goes through SpostaRiga.
                        if (RifOffertaRigaId == null)
                        {
                            // se è valorizzato la testata e diversa dalla tetata di partenza devo spostare la riga sulla testata !!
                            if (RifOffertaTestataId != null)
                            {
                                if (RifOffertaTestataId != RigaOfferta.RifIdOfferta.Id)
                                {
                                    // The target header is loaded with its rows and language so
                                    // that the later repositioning and renumbering can see them.
                                    TeOff = db.OfferteTestata.Include(item => item.Righe)
                                                             .Include(item => item.RifLanguage)
                                                             .Where(item => item.Id == RifOffertaTestataId)
                                                             .FirstOrDefault();

                                    TestataOriginale = RigaOfferta.RifIdOfferta;

                                    RigaOfferta.RifIdOfferta = TeOff;
                                    RigaOfferta.RifIdOfferta_Id = TeOff?.Id;

                                    RigaOfferta.RifIdOfferta.Id = TeOff.Id;

                                    // Called only after the row points at the new header.
                                    SyncListinoReferences(RigaOfferta);

                                    // The old Next must be read before it is cleared; Next and
                                    // Parent are reset so that the row enters the new header
                                    // unattached, and the key fields follow the now-null
                                    // navigations.
                                    NextIdOriginale = RigaOfferta.Next?.Id;
                                    RigaOfferta.Next = null;
                                    RigaOfferta.Next_Id = RigaOfferta.Next?.Id;

                                    RigaOfferta.Parent = null;
                                    RigaOfferta.Parent_Id = RigaOfferta.Parent?.Id;


                                    ModificatoDwg = true;
                                    ModificatoRvt = true;

                                }
                            }
                        }
                        else
                        {
                            // With a reference row, the target header is the reference row's own
                            // header, loaded with all its rows.
                            OffertaRiga? ToInsert = db.OfferteRighe.Include(item => item.RifIdOfferta.Righe)
                                                                   .Include(item => item.RifIdOfferta.RifLanguage)
                                                                   .Where(item => item.Id == RifOffertaRigaId).FirstOrDefault();

                            if (ToInsert != null)
                            {

                                // Only a different header triggers detaching; the same header
                                // means an in-place move with no forced CAD reset.
                                if (ToInsert.RifIdOfferta.Id != RigaOfferta.RifIdOfferta.Id)
                                {
                                    TeOff = ToInsert.RifIdOfferta;
                                    TestataOriginale = RigaOfferta.RifIdOfferta;
                                    RigaOfferta.RifIdOfferta = TeOff;
             
                                    RigaOfferta.RifIdOfferta_Id = TeOff?.Id;
                                    RigaOfferta.RifIdOfferta.Id = TeOff.Id;
                                    SyncListinoReferences(RigaOfferta);

                                    NextIdOriginale = RigaOfferta.Next?.Id;
                                    RigaOfferta.Next = null;
                                    RigaOfferta.Next_Id = RigaOfferta.Next?.Id;

                                    RigaOfferta.Parent = null;
                                    RigaOfferta.Parent_Id = RigaOfferta.Parent?.Id;

                                    ModificatoDwg = true;
                                    ModificatoRvt = true;

                                }
                            }

                        }

                        // Recupero i dati della riga di inserimento 
                        OffertaRiga? oriInsert = db.OfferteRighe.Where(item => item.Id == RifOffertaRigaId).FirstOrDefault();


                        if (RifOffertaRigaId != null)
                        {
                            // For example, a row file "A.dwg" and a reference "a.DWG" compare
                            // equal ignoring case, so the DWG handles are kept; a row with no DWG
                            // file never forces removal here.
                            if (!String.IsNullOrEmpty(RigaOfferta.FileDwgProgetto))
                            {
                                if (!RigaOfferta.FileDwgProgetto.Equals(oriInsert.FileDwgProgetto, StringComparison.OrdinalIgnoreCase))
                                {
                                    ModificatoDwg = true;
                                }
                            }
                        }
                        if (RifOffertaRigaId != null)
                        {
                            if (!String.IsNullOrEmpty(RigaOfferta.FileRvtProgetto))
                            {
                                if (!RigaOfferta.FileRvtProgetto.Equals(oriInsert.FileRvtProgetto, StringComparison.OrdinalIgnoreCase))
                                {
                                    ModificatoRvt = true;
                                }
                            }
                        }

                        if (ModificatoDwg || ModificatoRvt)
                        {
                            RemoveCadHandles(RigaOfferta, ModificatoDwg, ModificatoRvt);
                        }

                        // The type is captured before and after SpostaRiga; if it differs, both
                        // handle sets are removed.
                        RowType? Tipoincomig = RigaOfferta.Tipo;

                        OffertaRiga? RifPadreAccessorio = null;
                        // Only accessories that have a parent are tracked; if the parent id
                        // differs after the move, all handles are removed, but an accessory left
                        // with no parent does not trigger this.
                        if (RigaOfferta.IsAccessorio && RigaOfferta.Parent != null)
                        {
                            RifPadreAccessorio = RigaOfferta.Parent;
                        }

                        // SpostaRiga returns the row that is used from here on; the false argument
                        // is passed as is.
                        RigaOfferta = RigaOfferta.SpostaRiga(RifOffertaRigaId, BeforeAfterChild,false);
                        RowType? Tipooutcomig = RigaOfferta.Tipo;

                        // è cambiato il padre di un accessorio o cambiato il tipo di elemento............
                        if ((Tipooutcomig != Tipoincomig) || ((RifPadreAccessorio != null) && (RigaOfferta.Parent!=null) && (RigaOfferta.Parent.Id != RifPadreAccessorio.Id)))
                        {
                            RemoveCadHandles(RigaOfferta, true, true);
                        }

                        RigaOfferta.RifUtenteModifica = Utente;
                        RigaOfferta.RifUtenteModifica_Id = RigaOfferta.RifUtenteModifica?.Id;
                        RigaOfferta.DataModifica = DateTime.Now;
                        // The first save stores the move and any header change before child rows
                        // are updated and numbers are recomputed.
                        int result = db.SaveChanges();

                        if (TeOff != null)
                        {
                            // Child rows are updated only when the row changed header.
                            UpdateChildRows(RigaOfferta);
                        }

                        int Indice = 0;
                        // The stored start values are turned into counters one lower: an
                        // AutoNumStartFrom of 10 gives StartFrom 9, and a missing value gives 0.
                        int StartFrom = RigaOfferta.RifIdOfferta.AutoNumStartFrom.HasValue ? RigaOfferta.RifIdOfferta.AutoNumStartFrom.Value - 1 : 0;
                        int StartFromZona = RigaOfferta.RifIdOfferta.AutoNumZonaStartFrom.HasValue ? RigaOfferta.RifIdOfferta.AutoNumZonaStartFrom.Value - 1 : 0;

                        // OrdinaNumeroRiga takes the counters by reference and renumbers the rows
                        // of the destination header.
                        RigaOfferta.RifIdOfferta.OrdinaNumeroRiga(ref Indice, ref StartFrom, ref StartFromZona, null, StartFromZona);

                        result = db.SaveChanges();


                        // Built for the current tenant's description and used for both header
                        // syncs in this iteration.
                        OffertaTestataController offTestataController = new OffertaTestataController(db.CurrentTenant?.Descrizione);

                        if (TestataOriginale != null)
                        {

                            // Finds the row on the original header whose Next still points at the
                            // moved row, which is its predecessor in the old chain.
                            OffertaRiga? rigaConfigurator = db.OfferteRighe.Where(a => a.Next != null && a.Next.Id == RigaOfferta.Id
                                                                   && a.RifIdOfferta != null
                                                                   && a.RifIdOfferta.Id == TestataOriginale.Id)
                                                                   .FirstOrDefault();
                            //Riattacho la catena della riga originale
                            if (rigaConfigurator != null)
                            {

                                // The predecessor is linked to the moved row's old successor,
                                // closing the gap; with no old successor it becomes the end of the
                                // chain. For example, A→R→B becomes A→B.
                                if (NextIdOriginale != null)
                                {

                                    //mettimi il primo delle lista precedente
                                    rigaConfigurator.Next = db.OfferteRighe.Where(item => item.Id == NextIdOriginale).FirstOrDefault();
                                }
                                else
                                {
                                    rigaConfigurator.Next = null;
                                }
                                rigaConfigurator.Next_Id = rigaConfigurator.Next?.Id;

                                result = db.SaveChanges();
                            }


                            //Aggiorno il conto delle righe dell'originale

                            offTestataController.SyncOfferte(TestataOriginale.Id, true, true);
                        }


                        if (RifParent != null)
                        {
                            // When the row came out of a configuration, SpostaCatena gets the
                            // configuration row id, the starting header (the original one if the
                            // header changed, otherwise the current one) and the full id list.
                            if (RifParent.Tipo == RowType.Configuration)
                            {
                                Guid RifRigaInsert = RifParent.Id;
                                Guid TestataPartenza = (TestataOriginale is null) ? RigaOfferta.RifIdOfferta.Id : TestataOriginale.Id;

                                SpostaCatena(RifRigaInsert, TestataPartenza, OffertaRigheId);

                                // A failure saving the chain move is logged and not rethrown, so
                                // the row is still returned as moved.
                                try
                                {
                                    db.SaveChanges();
                                }
                                catch (Exception ex)
                                {
                                    DataExchangeWriteLog lg = new DataExchangeWriteLog()
                                    {
                                        ErrorID = 5750,
                                        ErrorMessage = ex.Message
                                    };

                                    lg.WriteToEventLog();
                                }

                            }

                        }



                        // The destination header is synced with the first flag false, unlike the
                        // original header above.
                        offTestataController.SyncOfferte(RigaOfferta.RifIdOfferta.Id, false, true);

                    offTestataController = null; 

                        // The row added is the one returned by SpostaRiga.
                        lstResult.Add(RigaOfferta);



                    }

                }

                return Ok<List<OffertaRiga>>(lstResult);

            }
            catch (Exception ex)
            {

                // Any exception ends the request with status 500 and body 3105; rows saved before
                // it stay saved.
                DataExchangeWriteLog lg = new DataExchangeWriteLog()
                {
                    ErrorID = 3105,  // 'Sposta'								      
                    ErrorMessage = ex.Message
                };
                lg.WriteToEventLog();
                return Content(HttpStatusCode.InternalServerError, 3105);
            }
        }


    }
}
