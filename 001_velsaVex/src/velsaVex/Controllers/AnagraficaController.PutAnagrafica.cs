/*
 * Handles a PUT that updates an Anagrafica record and brings its three child collections (Banche,
 * Indirizzi, Contatti) in line with the request body. It checks the route id and model state,
 * resolves the Workgroup and Tenant references from the database, and loads the stored record with
 * its children, limited to the current tenant. Scalar values are copied onto the stored entity. In
 * each collection, stored items whose Id matches an incoming item are updated field by field,
 * stored items with no match are deleted, and incoming items with no stored match are added. It
 * returns 204 on success, 400 or 404 on rejected input, and 500 with code 2952 on any exception.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;


namespace velsaVex.Controllers
{
	public partial class AnagraficaController : ControllerBase<Anagrafica>
	{
		public IHttpActionResult PutAnagrafica(Guid id, Anagrafica record)
		{
			try
			{
				if (id != record.Id)
				{
					return BadRequest();
				}

				if (!ModelState.IsValid)
				{
					return BadRequest(ModelState);
				}

				if (record.Workgroup != null)
				{
					// If no workgroup has this Id, FirstOrDefault yields null and the next line
					// throws, which the outer catch turns into a 500.
					record.Workgroup = db.Workgroups.FirstOrDefault(x => x.Id == record.Workgroup.Id);
					record.Workgroup_Id = record.Workgroup.Id;
				}
				else if (record.Workgroup_Id != null)
				{
					record.Workgroup = db.Workgroups.FirstOrDefault(x => x.Id == record.Workgroup_Id);
					record.Workgroup_Id = record.Workgroup.Id;
				}

				var currentTenantId = db.CurrentTenant.Id;

				// A client may name only its own tenant; any other tenant id is rejected before
				// the database is touched.
				if (record.Tenant != null && record.Tenant.Id != currentTenantId)
				{
					return BadRequest();
				}

				if (record.Tenant != null)
				{
					record.Tenant = db.Tenants.FirstOrDefault(x => x.Id == record.Tenant.Id);
				}
				else
				{
					// When no tenant is sent, the record is assigned to the current tenant.
					record.Tenant = db.Tenants.FirstOrDefault(x => x.Id == db.CurrentTenant.Id);
				}

				record.Tenant_Id = record.Tenant.Id;

				// A record built from the request body is normally not tracked by the context, so
				// its entry starts out Detached.
				var updated = db.Entry(record);

				if (updated.State == EntityState.Detached)
				{
					if (updated.State == EntityState.Detached)
					{
						// Loads the stored record with its children and their country references.
						// The record must belong to the current tenant directly or through its
						// workgroup, so another tenant's id gives 404.
						var original = db.Anagrafiche
							.Include(x => x.Banche.Select(y => y.RifCountry))
							.Include(x => x.Contatti)
							.Include(x => x.Indirizzi.Select(y => y.RifCountry))
							.Where(x => x.Id == id && (x.Tenant_Id == currentTenantId || x.Workgroup.Tenant.Id == currentTenantId));

						if (original.Count() > 0)
						{
							updated = db.Entry(original.First());
						}
						else
						{
							return NotFound();
						}
					}
				}

				// SetValues copies only scalar properties. The child collections on the stored
				// entity are left alone and are reconciled below.
				updated.CurrentValues.SetValues(record);

				// Banche
				var bankInsert = new List<AnagraficaBanca>();
				var bankDelete = new List<AnagraficaBanca>();
				foreach (var item in updated.Entity.Banche)
				{
					// If the request sends no Banche collection, every stored bank is skipped and
					// kept. An empty list, by contrast, matches nothing and deletes them all.
					if (item == null || record.Banche == null) continue;

					// Items are matched by Id. For example, with stored {A,B} and incoming {B,C},
					// B is updated, A is deleted and C is inserted.
					var entryItems = record.Banche.Where(x => x.Id == item.Id);

					if (entryItems.Count() > 0)
					{
						var entryItem = entryItems.First();
						item.Abi = entryItem.Abi;
						item.Annotazioni = entryItem.Annotazioni;
						item.Cab = entryItem.Cab;
						item.Cap = entryItem.Cap;
						item.Cin = entryItem.Cin;
						item.Conto = entryItem.Conto;
						item.Filiale = entryItem.Filiale;
						item.Iban = entryItem.Iban;
						item.Indirizzo = entryItem.Indirizzo;
						item.Intestazione = entryItem.Intestazione;
						item.Localita = entryItem.Localita;
						if (entryItem.RifCountry != null)
						{
							// The country is fetched from the context so the tracked Country
							// entity is referenced instead of the client's copy.
							item.RifCountry = db.Countries.FirstOrDefault(x => x.Id == entryItem.RifCountry.Id);
						}
						else
						{
							item.RifCountry = null;
						}
						item.Provincia = entryItem.Provincia;
						item.Sigla = entryItem.Sigla;
						item.Swift = entryItem.Swift;
					}
					else
					{
						bankDelete.Add(item);
					}
				}

				if (record.Banche != null)
				{
					foreach (var entryItem in record.Banche)
					{
						if (entryItem == null) continue;

						// An incoming bank whose Id is not among the stored ones is treated as
						// new.
						if (updated.Entity.Banche.Where(x => x.Id == entryItem.Id).Count() == 0)
						{
							if (entryItem.RifCountry != null)
							{
								entryItem.RifCountry = db.Countries.FirstOrDefault(x => x.Id == entryItem.RifCountry.Id);
							}
							else
							{
								entryItem.RifCountry = null;
							}
							bankInsert.Add(entryItem);
						}
					}
				}

				// Inserts and deletes are applied only after the loops, because changing a
				// collection while a foreach enumerates it throws.
				foreach (var item in bankInsert)
				{
					// The back-reference sent by the client is cleared; adding the item to the
					// stored entity's collection sets the parent link.
					item.Anagrafica = null;
					updated.Entity.Banche.Add(item);
				}

				foreach (var item in bankDelete)
				{
					// The item is also removed from the set so it is marked for deletion, not just
					// detached from the parent.
					updated.Entity.Banche.Remove(item);
					db.Set<AnagraficaBanca>().Remove(item);
				}

				// Indirizzi
				var indInsert = new List<AnagraficaIndirizzo>();
				var indDelete = new List<AnagraficaIndirizzo>();
				foreach (var item in updated.Entity.Indirizzi)
				{
					if (item == null || record.Indirizzi == null) continue;

					var entryItems = record.Indirizzi.Where(x => x.Id == item.Id);

					if (entryItems.Count() > 0)
					{
						var entryItem = entryItems.First();
						item.Annotazioni = entryItem.Annotazioni;
						item.Cap = entryItem.Cap;
						item.Indirizzo = entryItem.Indirizzo;
						item.Intestazione = entryItem.Intestazione;
						item.Localita = entryItem.Localita;
						if (entryItem.RifCountry != null)
						{
							item.RifCountry = db.Countries.FirstOrDefault(x => x.Id == entryItem.RifCountry.Id);
						}
						else
						{
							item.RifCountry = null;
						}
						item.Nominativo = entryItem.Nominativo;
						item.Provincia = entryItem.Provincia;
						item.Sigla = entryItem.Sigla;
						item.Type = entryItem.Type;
					}
					else
					{
						indDelete.Add(item);
					}
				}

				if (record.Indirizzi != null)
				{
					foreach (var entryItem in record.Indirizzi)
					{
						if (entryItem == null) continue;

						if (updated.Entity.Indirizzi.Where(x => x.Id == entryItem.Id).Count() == 0)
						{
							if (entryItem.RifCountry != null)
							{
								entryItem.RifCountry = db.Countries.FirstOrDefault(x => x.Id == entryItem.RifCountry.Id);
							}
							else
							{
								entryItem.RifCountry = null;
							}
							indInsert.Add(entryItem);
						}
					}
				}

				foreach (var item in indInsert)
				{
					item.Anagrafica = null;
					updated.Entity.Indirizzi.Add(item);
				}

				foreach (var item in indDelete)
				{
					updated.Entity.Indirizzi.Remove(item);
					db.Set<AnagraficaIndirizzo>().Remove(item);
				}

				// Contatti
				var contInsert = new List<AnagraficaContatto>();
				var contDelete = new List<AnagraficaContatto>();
				foreach (var item in updated.Entity.Contatti)
				{
					if (item == null || record.Contatti == null) continue;

					var entryItems = record.Contatti.Where(x => x.Id == item.Id);

					if (entryItems.Count() > 0)
					{
						var entryItem = entryItems.First();
						item.Annotazioni = entryItem.Annotazioni;
						item.Cellulare = entryItem.Cellulare;
						item.Email = entryItem.Email;
						item.Nominativo = entryItem.Nominativo;
						item.Telefax = entryItem.Telefax;
						item.Telefono = entryItem.Telefono;
					}
					else
					{
						contDelete.Add(item);
					}
				}

				if (record.Contatti != null)
				{
					foreach (var entryItem in record.Contatti)
					{
						if (entryItem == null) continue;

						if (updated.Entity.Contatti.Where(x => x.Id == entryItem.Id).Count() == 0)
						{
							// Unlike banks and addresses, contacts have no country to resolve, so
							// they are added as sent.
							contInsert.Add(entryItem);
						}
					}
				}

				foreach (var item in contInsert)
				{
					item.Anagrafica = null;
					updated.Entity.Contatti.Add(item);
				}

				foreach (var item in contDelete)
				{
					updated.Entity.Contatti.Remove(item);
					db.Set<AnagraficaContatto>().Remove(item);
				}

				if (record.OffertaTestataTemplate != null)
				{
					// Only the template's id is kept, taken from the nested object when one is
					// sent. The navigation property is then cleared.
					record.OffertaTestataTemplate_Id = record.OffertaTestataTemplate.Id;
				}
				record.OffertaTestataTemplate = null;

				// Set separately because the stored entity, not the request object, is what gets
				// saved.
				updated.Entity.OffertaTestataTemplate_Id = record.OffertaTestataTemplate_Id;

				// The whole stored entity is flagged as modified, so all its scalar columns are
				// written.
				updated.State = EntityState.Modified;

				try
				{
					db.SaveChanges();
				}
				catch (DbUpdateConcurrencyException)
				{
					// A concurrency conflict becomes 404 if the row is gone. Otherwise the
					// exception is rethrown and reaches the outer catch, giving a 500.
					if (!RecordExists(id))
					{
						return NotFound();
					}
					else
					{
						throw;
					}
				}

				return StatusCode(System.Net.HttpStatusCode.NoContent);

			}
			catch (Exception ex)
			{
				// Every unhandled error is logged under code 2952, and that same number is sent
				// back as the response body.
				DataExchangeWriteLog werrore = new DataExchangeWriteLog() { ErrorID = 2952, ErrorMessage = ex.Message };
				werrore.Write();
				return Content(HttpStatusCode.InternalServerError, 2952);
			}
		}
	}
}
