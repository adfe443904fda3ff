/*
 * Saves an Anagrafica record received by POST together with its addresses, contacts and banks. The
 * child collections are first taken off the record, the workgroup and tenant are reloaded from the
 * context, and the template header is reduced to its foreign key before the record goes to
 * _PostRecord. Afterwards the children are put back pointing at the parent, each address country
 * is reloaded from the context, and a second SaveChanges writes them. Any exception is logged with
 * code 2950 and answered as 500 Internal Server Error carrying 2950.
 */
namespace velsaVex.Controllers
{
    using velsaVex.DAL;
    using velsaVex.Models;
    using System;
    using System.Data;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Web;
    using System.Web.Http;
    using raw = velsaVex.DataExchange;

    public partial class AnagraficaController : ControllerBase<Anagrafica>
    {
        /// <summary>
        /// Gestisce la Post del record
        /// </summary>
        /// <param name="id">id del record da modificare</param>
        /// <param name="record">Record da modificare</param>
        /// <returns>Valore di ritorno dell'operazione sesguita (Ok, Error)</returns>
        // POST: api/Anagrafica
        public IHttpActionResult PostAnagrafica(Guid id, Anagrafica record)
        {
            // Do it
            try
            {
                //**********************************************
                // Gestisco tutte le eventuali tabelle collegate
                //**********************************************
                // Indirizzi
                var indirizzi = (record != null) ? record.Indirizzi : null;
                // The list is kept in a local and cleared on the record so that _PostRecord works
                // on the parent row alone; it is reattached after that call.
                if ((record != null) && (record.Indirizzi != null))
                    record.Indirizzi = null;

                // Contatti
                var contatti = (record != null) ? record.Contatti : null;
                // Same detach as for the addresses, restored from the local list further down.
                if ((record != null) && (record.Contatti != null))
                    record.Contatti = null;

                // Banche
                var banche = (record != null) ? record.Banche : null;
                // Same detach for the bank rows.
                if ((record != null) && (record.Banche != null))
                {
                    banche = record.Banche;
                    record.Banche = null;
                }

                // Gestisco il tenant
                if (record.Workgroup != null)
                {
                    // The workgroup sent by the client is swapped for the instance the context
                    // loads by Id. If no row matches, FirstOrDefault gives null and reading its Id
                    // throws, ending in the 2950 response. A null record also throws at the branch
                    // test above and ends the same way.
                    record.Workgroup = db.Workgroups.Where(x => x.Id == record.Workgroup.Id).FirstOrDefault();
                    record.Workgroup_Id = record.Workgroup.Id;
                }
                else if (record.Workgroup_Id != null)
                {
                    // When only the foreign key is sent, the workgroup is loaded by that key, with
                    // the same throw if it is missing.
                    record.Workgroup = db.Workgroups.Where(x => x.Id == record.Workgroup_Id).FirstOrDefault();
                    record.Workgroup_Id = record.Workgroup.Id;
                }
                // Both branches load the row of db.CurrentTenant, so any tenant sent by the client
                // is replaced by the context's current tenant.
                if (record.Tenant != null)
                {
                    record.Tenant = db.Tenants.Where(x => x.Id == db.CurrentTenant.Id).FirstOrDefault();
                }
                else
                {
                    record.Tenant = db.Tenants.Where(x => x.Id == db.CurrentTenant.Id).FirstOrDefault();
                }
                // If no tenant row matches the current tenant Id, Tenant is null and this line
                // throws.
                record.Tenant_Id = record.Tenant.Id;
                if (record.OffertaTestataTemplate != null)
                {
                    // ATTENZIONE: Getisco l'ID della testata se c'è!
                    record.OffertaTestataTemplate_Id = record.OffertaTestataTemplate.Id;
                }
                // The navigation is cleared in every case, so only OffertaTestataTemplate_Id
                // reaches the save; when no template object was sent, the Id that came with the
                // record is kept.
                record.OffertaTestataTemplate = null;

                // This result is what the method returns, unless the child save below turns into
                // NotFound.
                var r = _PostRecord(record);

                //non so perché ma se viene istanziata una riga di country (o qualsiasi altra tabella collegata) viene
                //aggiunta con tanto di ID anche se ID è [Computed][Key] e questo comporta la manaca scrittura a DB
                //inoltre va messo a null altrimenti l'associazione non funziona
                if (record != null)
                {
                    // Missing or empty lists are skipped, leaving the navigation null as set
                    // above.
                    if (indirizzi != null) if (indirizzi.Count() > 0)
                        {
                            // Each address gets both the navigation and the foreign key, using
                            // record.Id as it stands after _PostRecord.
                            record.Indirizzi = indirizzi;
                            foreach (AnagraficaIndirizzo a in record.Indirizzi)
                            {
                                a.Anagrafica = record;
                                a.Anagrafica_Id = record.Id;
                                if (a.RifCountry != null)
                                {
                                    // The country is swapped for the tracked instance; a missing
                                    // country gives null here and the next line throws.
                                    a.RifCountry = db.Countries.Where(x => x.Id == a.RifCountry.Id).FirstOrDefault();
                                    a.RifCountry_Id = a.RifCountry.Id;
                                }
                            }
                        }
                    if (contatti != null) if (contatti.Count() > 0)
                        {
                            record.Contatti = contatti;
                            foreach (AnagraficaContatto a in record.Contatti)
                            {
                                a.Anagrafica = record;
                                a.Anagrafica_Id = record.Id;
                            }
                        }
                    if (banche != null) if (banche.Count() > 0)
                        {
                            record.Banche = banche;
                            foreach (AnagraficaBanca b in record.Banche)
                            {
                                b.Anagrafica = record;
                                b.Anagrafica_Id = record.Id;
                            }
                        }

                    try
                    {
                        // Writes the reattached children and any other changes pending in the
                        // context.
                        db.SaveChanges();
                    }
                    catch (DbUpdateConcurrencyException)
                    {
                        // On a concurrency conflict, a parent that no longer exists gives 404;
                        // otherwise the exception is rethrown and reaches the outer catch.
                        if (!RecordExists(record.Id)) return NotFound();
                        else throw;
                    }
                }

                return r;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, under the same code 2950 that is sent
                // back.
                raw.DataExchangeWriteLog raw = new raw.DataExchangeWriteLog() { ErrorID = 2950, ErrorMessage = ex.Message };
                raw.AddLog();

                return Content(HttpStatusCode.InternalServerError, 2950);
            }
        }
    }
}
