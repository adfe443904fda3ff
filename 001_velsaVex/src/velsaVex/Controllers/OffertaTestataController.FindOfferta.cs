/*
 * Loads one offer header by id through Entity Framework eager loading and returns null when it is
 * missing or when any exception occurs. If the offer's customer is temporary, the query runs again
 * with that customer's details included. Unless the call is for a clone, the offer rows are loaded
 * by a separate query. CAD handles and connection records are then fetched and grouped by id, and
 * attached to the matching rows in memory. When loadSubItem is set, the caller receives the result
 * of Clone(true) instead of the loaded entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Data.Entity;
using System.Net.Http;
using velsaVex.Models;
using Newtonsoft.Json.Linq;
using velsaVex.DataExchange;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        internal OffertaTestata FindOfferta(Guid id, bool loadSubItem, bool cloned = false)
        {
            // carica dal DB e ritorna l'entità richiesta
            try
            {

                IQueryable<OffertaTestata> itm;
                itm = db.OfferteTestata
                    .Include(p => p.CostiAggiuntivi)
                    .Include(p => p.Listini)
                    .Include(p => p.Proprieta)
                    .Include(p => p.Proprieta.Select(vl => vl.StrValue))
                    .Include(p => p.Proprieta.Select(vl => vl.StrValue.Descrizioni))
                    .Include(p => p.PermessiUtente)
                    .Include(p => p.PermessiUtente)
                    .Include(p => p.Allegati)
                    .Include(p => p.Allegati.Select(pp => pp.Parent))
                    .Include(p => p.Allegati.Select(pp => pp.OffertaAllegatoFolder));
                if (loadSubItem)
                {
                    itm = itm.Include(p => p.AnaCliente)
                        .Include(p => p.AnaClienteIndirizzo);
                }
                itm = itm.Where(x => x.Id == id);
                // Count and First each run the filtered query against the database, so a missing
                // id costs one round trip and a found one costs two.
                if (itm.Count() == 0)
                {
                    return null;
                }
                var buffer = itm.First();
                if (buffer == null)
                {
                    return null;
                }
                // The heavier include set for banks, contacts, addresses and properties is added
                // only when the customer record has type Temporaneo. The query is then run again
                // and buffer is replaced with its first result.
                var checkAnagrafica = db.Anagrafiche.Any(aa => aa.Id == buffer.AnaCliente_Id && aa.Type == TipoAnagrafica.Temporaneo);
                if (checkAnagrafica)
                {
                    itm = itm
                  .Include(p => p.AnaCliente)
                  .Include(p => p.AnaCliente.Banche)
                  .Include(p => p.AnaCliente.Contatti)
                  .Include(p => p.AnaCliente.Indirizzi.Select(c => c.RifCountry))
                  .Include(p => p.AnaCliente.Proprieta)
                  .Include(p => p.AnaClienteIndirizzo.RifCountry);
                    buffer = itm.First();
                }
                if (!cloned)
                {

                    // Only the row ids are read here, and the queries below filter with Contains
                    // on this list.
                    var myData = db.OfferteRighe
                    .Where(e => e.RifIdOfferta != null && e.RifIdOfferta.Id == id).Select(e => e.Id).ToList();

                    var myDataend = db.OfferteRighe
                           .Include(e => e.Next)
                           .Include(e => e.Proprieta)
                           .Include(e => e.Proprieta.Select(vl => vl.StrValue))
                           .Include(e => e.Proprieta.Select(vl => vl.StrValue.Descrizioni))
                           .Include(p => p.RifIdOfferta)
                           .Include(e => e.RifScaffaleIstanza)
                           .Include(e => e.RifScaffaleIstanza.Elementi.Select(ee => ee.Next))
                           .Where(x => myData.Contains(x.Id));
                    // Righe is assigned only when at least one row matches the offer, so an offer
                    // with no rows keeps its Righe collection as it was loaded.
                    if (myDataend != null)
                    {
                        if (myDataend.Count() > 0)
                        {
                            buffer.Righe = myDataend.ToList();
                        }
                    }
                    var righeData = db.AllacciamentiRigheOfferte
                               .Include(e => e.Proprieta)
                               .Include(e => e.Proprieta.Select(vl => vl.StrValue))
                               .Include(e => e.Proprieta.Select(vl => vl.StrValue.Descrizioni))
                               .Where(e => myData.Contains(e.RigaOfferta.Id)).ToList();
                    var myDataAl = righeData.Select(e => e.Id).ToList();



                    // Each connection's CAD handles are grouped by connection id and assigned as a
                    // whole list to the matching connection. Connections with no handles keep
                    // their current CadHandles.
                    var checkRigaDataAl = db.CadHandlesAllacciamento.Where(e => myDataAl.Contains(e.AllacciamentoRigaOfferta.Id))
                        .GroupBy(e => e.AllacciamentoRigaOfferta.Id).ToList();


                    righeData.ForEach(e =>
                    {
                        var ch = checkRigaDataAl.FirstOrDefault(g => g.Key == e.Id);
                        if (ch != null)
                        {
                            e.CadHandles = ch.ToList();
                        }

                    });

                    


                    // This groups the connections already in memory by their row id. The grouping
                    // is used in the loop below to append connections to each row.
                    var connectionsByRow = righeData.GroupBy(g => g.RigaOfferta.Id);





                    var checkRigaData = db.CadHandlesRigaOfferta
                        .Where(e => myData.Contains(e.RigaOfferta.Id))
                        .GroupBy(e => e.RigaOfferta.Id).ToList();

                    // Calling ToList runs the row query again. The additions reach the objects in
                    // buffer.Righe only because the context hands back the same tracked instances
                    // for the same keys.
                    myDataend.ToList().ForEach(e =>
                    {
                        var ch = checkRigaData.FirstOrDefault(g => g.Key == e.Id);
                        if (ch != null)
                        {
                            // Handles are appended to the row's existing CadHandles rather than
                            // replacing them.
                            e.CadHandles.AddRange(ch.ToList());
                        }

                        var rowConnections = connectionsByRow.FirstOrDefault(g => g.Key == e.Id);
                        if (rowConnections != null)
                        {
                            e.AllacciamentiRigaOfferta.AddRange(rowConnections.ToList());
                        }

                    });
                }
                var t = buffer;
                if (loadSubItem)
                {
                    t = t.Clone(true);
                    // A cloned copy is returned with empty attachment and permission lists, so it
                    // carries none of the source offer's attachments or user permissions.
                    if (cloned) {
                        t.Allegati = new List<Allegato>();
                        t.PermessiUtente = new List<PermessoUtenteOfferta>();
                    }
                }
                return t;
            }

            catch (Exception e)
            {
                // Every exception is logged with code 3145 and its message only, then null is
                // returned, so callers cannot tell a failed load from an id that does not exist.
                DataExchangeWriteLog dw = new DataExchangeWriteLog();
                dw.ErrorID = 3145;
                dw.ErrorMessage = e.Message;
                dw.WriteLogTask();
                return null;
            }
        }
    }
}
