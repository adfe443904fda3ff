using velsaVex.Controllers;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    /// <summary>
    /// Data Access Object (DAO) controller for 
    /// the <see cref="PreferenzeLegendaAllacciamenti"/> entity.
    /// </summary>
    /// <remarks>
    /// This controller handles read, create and update operations for <see cref="PreferenzeLegendaAllacciamenti"/>
    /// records, including a specialized method for retrieving the records of a workgroup and user.
    /// </remarks>
    public class PreferenzeLegendaAllacciamentiController : ControllerBase<PreferenzeLegendaAllacciamenti>
	{
		#region constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="PreferenzeLegendaAllacciamentiController"/> class 
		/// using the default tenant.
		/// </summary>
		public PreferenzeLegendaAllacciamentiController() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferenzeLegendaAllacciamentiController"/> class
        /// with the specified tenant name.
        /// </summary>
        /// <param name="tenantName">The tenant to be used for the DAO operations.</param>
        public PreferenzeLegendaAllacciamentiController(string tenantName) : base(tenantName) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="PreferenzeLegendaAllacciamentiController"/> class 
        /// with the specified database context.
        /// </summary>
        /// <param name="db">The database context to be used.</param>
        public PreferenzeLegendaAllacciamentiController(velsaVex.DAL.IQuoteContext db) : base(db) { }
		#endregion

		/// <summary>
		/// Gets the list of <see cref="PreferenzeLegendaAllacciamenti"/> records with included navigation properties.
		/// </summary>
		/// <returns>An <see cref="IQueryable{PreferenzeLegendaAllacciamenti}"/> containing the records, or <c>null</c> on error.</returns>
		public override IQueryable<PreferenzeLegendaAllacciamenti> GetRecords()
		{
			try
			{
				// Include only builds the query; it runs when the caller enumerates it, so
				// database errors at that point are not caught here.
				return db.PreferenzeLegendeAllacciamenti.Include(preferenzelegendaallacciamenti => preferenzelegendaallacciamenti.Nome.Descrizioni.Select(v => v.Lingua));
			}
			catch (Exception ex)
			{
				DataExchangeWriteLog log = new DataExchangeWriteLog
				{
					ErrorID = 3346,
					ErrorMessage = ex.Message
				};
				log.WriteLogEntry();

				// Callers get null instead of an exception and must check for it.
				return null;
			}
		}

		/// <summary>
		/// Creates a new <see cref="PreferenzeLegendaAllacciamenti"/> record.
		/// </summary>
		/// <param name="id">The unique identifier of the record.</param>
		/// <param name="record">The record to be created.</param>
		/// <returns>The created record or an error response.</returns>
		public IHttpActionResult PostPreferenzeLegendaAllacciamenti(Guid id, [FromBody] PreferenzeLegendaAllacciamenti record)
		{
			try
			{
				if (record != null)
				{
					#region set properties
					if (record.LoginUser != null)
					{
						record.LoginUser.Permessi = null;
						// Swaps the client-sent user for the tracked row so Add does not insert a
						// new LoginUser; an unknown Id leaves LoginUser null.
						record.LoginUser = db.LoginUsers.FirstOrDefault(x => x.Id == record.LoginUser.Id);
					}
					if (record.Workgroup != null)
					{
						// Same lookup for the workgroup, so Add links the stored row rather than
						// inserting a copy.
						record.Workgroup = db.Workgroups.FirstOrDefault(x => x.Id == record.Workgroup.Id);
					}
					if (record.Nome != null)
					{
						if (record.Nome.Descrizioni != null)
						{
							foreach (ValoreLocalizzatoDescrizione vStringa in record.Nome.Descrizioni)
							{
								if (vStringa.Lingua != null)
								{
									vStringa.Lingua = db.Lingue.FirstOrDefault(x => x.Id == vStringa.Lingua.Id);
									vStringa.Lingua_Id = vStringa.Lingua.Id;
								}
							}
						}
					}
					// The tenant always comes from the context; any tenant sent by the client is
					// overwritten.
					record.Tenant = db.CurrentTenant;
					#endregion
					db.PreferenzeLegendeAllacciamenti.Add(record);
					try
					{
						db.SaveChanges();
					}
					catch (DbUpdateException)
					{
						// A save failure becomes 409 only when a row with this Id already exists;
						// otherwise it is rethrown and ends as 500 with code 3347.
						if (RecordExists(record.Id))
						{
							return Conflict();
						}
						else
						{
							throw;
						}
					}
					return CreatedAtRoute(iQuoteResources.Messages.routePreferenzeLegendaAllacciamenti, new { Id = record.Id }, record);
				}
				else
				{
					// A missing body is answered with 409, not 400.
					return Conflict();
				}
			}
			catch (Exception ex)
			{
				DataExchangeWriteLog log = new DataExchangeWriteLog
				{
					ErrorID = 3347,
					ErrorMessage = ex.Message
				};
				log.WriteLogEntry();

				// The response body carries the same error code as the log entry, so the two can
				// be matched.
				return Content(HttpStatusCode.InternalServerError, 3347);
			}
		}

		/// <summary>
		/// Updates an existing <see cref="PreferenzeLegendaAllacciamenti"/> record.
		/// </summary>
		/// <param name="id">The unique identifier of the record.</param>
		/// <param name="record">The updated record data.</param>
		/// <returns>
		/// An HTTP status code representing the result of the update operation.  
		/// - <see cref="StatusCodeResult"/> (204 No Content) on success.  
		/// - <see cref="HttpStatusCode.InternalServerError"/> (500) on failure.
		/// </returns>
		public IHttpActionResult PutPreferenzeLegendaAllacciamenti(Guid id, [FromBody] PreferenzeLegendaAllacciamenti record)
		{
			try
			{
				#region update record
				DbEntityEntry<PreferenzeLegendaAllacciamenti> entry = db.Entry(record);
				// For a detached record, id is used to load the stored row, and from here on entry
				// points to that row. Record values are then copied onto it by hand.
				if (entry.State == EntityState.Detached)
				{
					PreferenzeLegendaAllacciamenti databaseEntry = db.PreferenzeLegendeAllacciamenti.Include(preferenzelegendaallacciamenti => preferenzelegendaallacciamenti.LoginUser).Include(preferenzelegendaallacciamenti => preferenzelegendaallacciamenti.Nome.Descrizioni).Include(preferenzelegendaallacciamenti => preferenzelegendaallacciamenti.Workgroup).Include(preferenzelegendaallacciamenti => preferenzelegendaallacciamenti.Tenant).Where(preferenzelegendaallacciamenti => preferenzelegendaallacciamenti.Id == id).AsEnumerable().FirstOrDefault();
					// A missing row gives 404 before any field is touched.
					if (databaseEntry is null) return NotFound();
					entry = db.Entry(databaseEntry);
				}
				// The tenant cannot be changed through Put; the later tenant block re-reads the
				// stored one.
				record.Tenant = entry.Entity.Tenant;
				if (record.Nome != null)
				{
					if (entry.Entity.Nome != null)
					{
						entry.Entity.Nome.DescrizioneBase = record.Nome.DescrizioneBase;
						// Changes are collected first because editing Descrizioni while
						// enumerating it would throw InvalidOperationException.
						List<ValoreLocalizzatoDescrizione> descrizioniToAdd = new List<ValoreLocalizzatoDescrizione>();
						List<ValoreLocalizzatoDescrizione> descrizioniToRemove = new List<ValoreLocalizzatoDescrizione>();
						foreach (ValoreLocalizzatoDescrizione valoreLocalizzato in entry.Entity.Nome.Descrizioni)
						{
							if (valoreLocalizzato != null)
							{
								if (record.Nome.Descrizioni != null)
								{
									// Descrizioni are matched by Id. A stored one absent from the
									// request, or every stored one when the request list is null,
									// is removed.
									IEnumerable<ValoreLocalizzatoDescrizione> descrizioniFound = record.Nome.Descrizioni.Where(x => x.Id == valoreLocalizzato.Id);
									if (descrizioniFound.Count() > 0)
									{
										ValoreLocalizzatoDescrizione vDescrizioneItem = descrizioniFound.First();
										valoreLocalizzato.Descrizione = vDescrizioneItem.Descrizione;
										// The owner is re-read using Nome.Id, so each kept
										// Descrizione stays attached to the stored Nome.
										valoreLocalizzato.Valore = db.ValoriLocalizzati.FirstOrDefault(x => x.Id == entry.Entity.Nome.Id);
										valoreLocalizzato.Valore_Id = valoreLocalizzato.Valore.Id;
										if (vDescrizioneItem.Lingua != null)
										{
											valoreLocalizzato.Lingua = db.Lingue.FirstOrDefault(x => x.Id == vDescrizioneItem.Lingua.Id);
											valoreLocalizzato.Lingua_Id = valoreLocalizzato.Lingua.Id;
										}
										else
										{
											valoreLocalizzato.Lingua = null;
										}
									}
									else
									{
										descrizioniToRemove.Add(valoreLocalizzato);
									}
								}
								else
								{
									descrizioniToRemove.Add(valoreLocalizzato);
								}
							}
						}
						if (record.Nome.Descrizioni != null)
						{
							foreach (ValoreLocalizzatoDescrizione valoreLocalizzato in record.Nome.Descrizioni)
							{
								if (valoreLocalizzato != null)
								{
									// Request items whose Id is not stored yet are added and
									// pointed at the stored Nome.
									if (entry.Entity.Nome.Descrizioni.Where(x => x.Id == valoreLocalizzato.Id).Count() == 0)
									{
										valoreLocalizzato.Valore = entry.Entity.Nome;
										valoreLocalizzato.Valore_Id = valoreLocalizzato.Valore.Id;
										if (valoreLocalizzato.Lingua != null)
										{
											valoreLocalizzato.Lingua = db.Lingue.FirstOrDefault(x => x.Id == valoreLocalizzato.Lingua.Id);
											valoreLocalizzato.Lingua_Id = valoreLocalizzato.Lingua?.Id;
										}
										descrizioniToAdd.Add(valoreLocalizzato);
									}
								}
							}
						}
						foreach (ValoreLocalizzatoDescrizione descrizioneToAdd in descrizioniToAdd)
						{
							entry.Entity.Nome.Descrizioni.Add(descrizioneToAdd);
						}
						// Removals run after additions and only touch items from the stored
						// collection.
						foreach (ValoreLocalizzatoDescrizione descrizioneToRemove in descrizioniToRemove)
						{
							entry.Entity.Nome.Descrizioni.Remove(descrizioneToRemove);
						}
					}
					else
					{
						// With no stored Nome, the request Nome is attached as sent, and its
						// Lingua references are not resolved.
						entry.Entity.Nome = record.Nome;
					}
				}
				else
				{
					// Sending Nome as null unlinks it from the record.
					entry.Entity.Nome = null;
				}
				if (record.LoginUser != null)
				{
					// An Id with no matching user also ends as null, which unlinks it.
					entry.Entity.LoginUser = db.LoginUsers.FirstOrDefault(x => x.Id == record.LoginUser.Id);
				}
				else
				{
					entry.Entity.LoginUser = null;
				}
				if (record.Workgroup != null)
				{
					entry.Entity.Workgroup = db.Workgroups.FirstOrDefault(x => x.Id == record.Workgroup.Id);
				}
				else
				{
					entry.Entity.Workgroup = null;
				}
				if (record.Workgroup != null)
				{
					Workgroup vWorkgroup = db.Workgroups.FirstOrDefault(x => x.Id == record.Workgroup.Id);
					record.Workgroup = vWorkgroup;
				}
				if (record.Tenant != null)
				{
					Tenant vTenant = db.Tenants.FirstOrDefault(x => x.Id == record.Tenant.Id);
					entry.Entity.Tenant = vTenant;
					entry.Entity.Tenant_Id = vTenant.Id;
				}
				entry.Entity.XmlParse = record.XmlParse;
				// Marking the whole entity Modified writes every scalar column, not only those
				// that changed.
				entry.State = EntityState.Modified;
				try
				{
					db.SaveChanges();
				}
				catch (DbUpdateConcurrencyException)
				{
					// If the row was deleted meanwhile, a null result is returned. Any other
					// concurrency failure is rethrown and ends as 500 with code 3348.
					if (!RecordExists(id))
					{
						return null;
					}
					else
					{
						throw;
					}
				}
				#endregion
				return StatusCode(HttpStatusCode.NoContent);
			}
			catch (Exception ex)
			{
				DataExchangeWriteLog log = new DataExchangeWriteLog
				{
					ErrorID = 3348,
					ErrorMessage = ex.Message
				};
				log.WriteLogEntry();

				return Content(HttpStatusCode.InternalServerError, 3348);
			}
		}

		/// <summary>
		/// Checks whether a record with the specified <paramref name="id"/> exists in the database.
		/// </summary>
		/// <param name="id">The unique identifier to check.</param>
		/// <returns><c>true</c> if the record exists; otherwise, <c>false</c>.</returns>
		protected override bool RecordExists(Guid id)
		{
			try
			{
				return db.Set<PreferenzeLegendaAllacciamenti>().Count(x => x.Id == id) > 0;
			}
			catch (Exception ex)
			{
				DataExchangeWriteLog log = new DataExchangeWriteLog
				{
					ErrorID = 3349,
					ErrorMessage = ex.Message
				};
				log.WriteLogEntry();

				// Errors read as "not found", so in Post a failing check rethrows instead of
				// returning 409.
				return false;
			}
		}

		/// <summary>
		/// Retrieves the <see cref="PreferenzeLegendaAllacciamenti"/> records associated with the specified login user and/or workgroup.
		/// </summary>
		/// <param name="LoginUserId">The unique identifier of the login user, or <see cref="Guid.Empty"/> to ignore this filter.</param>
		/// <param name="WorkgroupId">The unique identifier of the workgroup, or <see cref="Guid.Empty"/> to ignore this filter.</param>
		/// <returns>
		/// A list of <see cref="PreferenzeLegendaAllacciamenti"/> records matching the specified criteria,
		/// or <c>null</c> if both <paramref name="LoginUserId"/> and <paramref name="WorkgroupId"/> 
		/// are empty and cannot be used for filtering.
		/// </returns>
		[Route("api/PreferenzeLegendaAllacciamenti/RetrievePreferenzeLegendaAllacciamentiForWorkgroupAndUser/{LoginUserId}/{WorkgroupId}")]
		[HttpGet]
		public List<PreferenzeLegendaAllacciamenti> RetrievePreferenzeLegendaAllacciamentiForWorkgroupAndUser(Guid LoginUserId, Guid WorkgroupId)
		{
			// Null is returned only when both Ids are empty. With one empty Id the query still
			// runs.
			if (LoginUserId == Guid.Empty)
			{
				if (WorkgroupId == Guid.Empty)
				{
					return null;
				}
			}
			// Within the current tenant, this returns rows of the given workgroup, rows of the
			// given user, and rows tied to neither. A row needs only one of these to match. Errors
			// are not caught here.
			return db.PreferenzeLegendeAllacciamenti.Include(preferenzelegendaallacciamenti => preferenzelegendaallacciamenti.Nome.Descrizioni.Select(v => v.Lingua))
				.Include(preferenzelegendaallacciamenti => preferenzelegendaallacciamenti.Workgroup)
				.Include(preferenzelegendaallacciamenti => preferenzelegendaallacciamenti.LoginUser)
				.Where(preferenzelegendaallacciamenti => preferenzelegendaallacciamenti.Tenant != null &&
					preferenzelegendaallacciamenti.Tenant.Id == db.CurrentTenant.Id &&
				((preferenzelegendaallacciamenti.Workgroup != null && preferenzelegendaallacciamenti.Workgroup.Id == WorkgroupId) ||
				(preferenzelegendaallacciamenti.Workgroup == null && preferenzelegendaallacciamenti.LoginUser == null) ||
				(preferenzelegendaallacciamenti.LoginUser != null && preferenzelegendaallacciamenti.LoginUser.Id == LoginUserId))
			).ToList();
		}
	}
}
