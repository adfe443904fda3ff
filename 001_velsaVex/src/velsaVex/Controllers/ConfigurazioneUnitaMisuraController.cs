/*
 * Serves unit-of-measure configuration records over Web API and supplies helper queries about them
 * to other server code. It builds on a base controller that provides db and overrides its
 * GetRecords and RecordExists. Reads show shared records, which have no tenant, together with the
 * current tenant's records. Post and Put swap the posted tenant for the stored one before saving.
 * Most methods catch errors, write them to the DataExchange log under a numeric code, and then
 * return null, false or a 500 response that carries that code.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Description;
using System.Net;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using velsaVex.Resources;

namespace velsaVex.Controllers
{
    public class ConfigurazioneUnitaMisuraController : ControllerBase<ConfigurazioneUnitaMisura>
    {
		public ConfigurazioneUnitaMisuraController() : base()
		{		
		}
		
        public ConfigurazioneUnitaMisuraController(String tenantName) : base(tenantName)
        {
		}

        public ConfigurazioneUnitaMisuraController(IQuoteContext db) : base(db)
		{
		}

        public override IQueryable<ConfigurazioneUnitaMisura> GetRecords()
        {
            try
            {
                // A record with a null Tenant is shared by every tenant; any other record shows
                // only when its tenant matches db.CurrentTenant. The catch covers only building
                // the query, so errors raised while a caller enumerates it surface at that caller;
                // on a caught error it logs 3040 and returns null, not an empty query.
                return db.ConfigurazioniUnitaMisura.Where(record => record.Tenant == null || (record.Tenant != null && record.Tenant.Id == db.CurrentTenant.Id)).AsQueryable();
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dataExchangeWriteLog = new()
                {
                    ErrorID = 3040,
                    ErrorMessage = ex.Message,
                };
                dataExchangeWriteLog.WriteLogEntry();
            }

            return null;
        }

        public IHttpActionResult PostConfigurazioneUnitaMisura(Guid id, ConfigurazioneUnitaMisura record)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                if (record.Tenant != null)
                {
                    // This swaps the posted tenant object for the tracked row from db.Tenants, so
                    // EF links to an existing tenant rather than inserting one. An unknown tenant
                    // Id makes FirstOrDefault return null, and the next line then throws, which
                    // ends in the 3041 response.
                    record.Tenant = db.Tenants.FirstOrDefault(el => el.Id == record.Tenant.Id);
                    record.Tenant_Id = record.Tenant.Id;
                }

                // Attaching the record and then marking it Added makes EF insert it as sent,
                // keeping the Id the client supplied.
                db.Set<ConfigurazioneUnitaMisura>().Attach(record);
                db.Entry(record).State = EntityState.Added;

                try
                {
                    db.SaveChanges();
                }
                catch (DbUpdateException)
                {
                    // A failed save becomes 409 Conflict only when a row with this Id already
                    // exists. Any other failure is rethrown to the outer catch, which logs 3041
                    // and answers 500.
                    if (RecordExists(record.Id))
                    {
                        return Conflict();
                    }
                    else
                    {
                        throw;
                    }
                }

                return CreatedAtRoute("DefaultApi", new { id = record.Id }, record);
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dataExchangeWriteLog = new()
                {
                    ErrorID = 3041,
                    ErrorMessage = ex.Message,
                };
                dataExchangeWriteLog.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3041);
            }
        }

        public IHttpActionResult PutConfigurazioneUnitaMisura(Guid id, ConfigurazioneUnitaMisura record)
        {
            try
            {
                // The Id in the route must equal the Id in the body; a mismatch returns 400 before
                // anything is touched.
                if (id != record.Id)
                {
                    return BadRequest();
                }

                if (!ModelState.IsValid)
                {
                    return BadRequest(ModelState);
                }

                var entry = db.Entry(record);

                if (entry.State == EntityState.Detached)
                {
                    // This finds only records owned by the current tenant, so a shared record with
                    // a null Tenant cannot be updated here and returns 404.
                    var currentEntry = db.ConfigurazioniUnitaMisura.Where(e => e.Id == record.Id && e.Tenant != null && e.Tenant.Id == db.CurrentTenant.Id);
                    if (currentEntry.Count() > 0)
                    {
                        entry = db.Entry(currentEntry.First());
                    }
                    else
                    {
                        return NotFound();
                    }
                }

                // SetValues copies the posted scalar values onto the tracked entity, and the
                // Modified state then writes every property back.
                entry.CurrentValues.SetValues(record);
                entry.State = EntityState.Modified;

                if (record.Tenant != null)
                {
                    entry.Entity.Tenant = db.Tenants.FirstOrDefault(el => el.Id == record.Tenant.Id);
                    entry.Entity.Tenant_Id = entry.Entity.Tenant.Id;
                }

                try
                {
                    db.SaveChanges();
                }
                catch (Exception)
                {
                    throw;
                }

                return StatusCode(HttpStatusCode.NoContent);
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dataExchangeWriteLog = new()
                {
                    ErrorID = 3042,
                    ErrorMessage = ex.Message,
                };
                dataExchangeWriteLog.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 3042);

            }
        }

        protected override bool RecordExists(Guid id)
        {
            try
            {
                // Matching runs on Id alone, across all tenants. If the query fails, the method
                // logs 3043 and returns false, so Post rethrows instead of answering Conflict.
                return db.Set<ConfigurazioneUnitaMisura>().Count(e => e.Id == id) > 0;
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dataExchangeWriteLog = new()
                {
                    ErrorID = 3043,
                    ErrorMessage = ex.Message,
                };
                dataExchangeWriteLog.WriteLogEntry();
                return false;
            }
        }

        internal List<ConfigurazioneUnitaMisura> GetSortedRecords()
        {
            try
            {
                // The tenant filter runs in the database, but the sort by Descrizione runs in
                // memory on the loaded list. On error the method logs 3044 and returns null.
                List<ConfigurazioneUnitaMisura> records = db.ConfigurazioniUnitaMisura.Where(record => record.Tenant == null || (record.Tenant != null && record.Tenant.Id == db.CurrentTenant.Id)).ToList();
                if (records != null)
                {
                    records = [.. records.OrderBy(a => a.Descrizione)];
                }

                return records;
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dataExchangeWriteLog = new()
                {
                    ErrorID = 3044,
                    ErrorMessage = ex.Message,
                };
                dataExchangeWriteLog.WriteLogEntry();
            }

            return null;
        }

        internal ConfigurazioneUnitaMisura FindFirstRecord()
        {
            try
            {
                // The default record's Id is parsed from a CommonData constant; a malformed value
                // throws FormatException, which is logged as 3045 and returns null. The lookup
                // applies no tenant filter.
                Guid unitaMisuraPredefinita = new(CommonData.RecordPredefinitoConfUnitaMisura);
                return db.ConfigurazioniUnitaMisura.FirstOrDefault(e => e.Id == unitaMisuraPredefinita);
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dataExchangeWriteLog = new()
                {
                    ErrorID = 3045,
                    ErrorMessage = ex.Message,
                };
                dataExchangeWriteLog.WriteLogEntry();
                return null;
            }
        }

        internal ConfigurazioneUnitaMisura FindById(Guid Id)
        {
            try
            {
                // Like FindFirstRecord, this applies no tenant filter and logs under 3045 on
                // error, so log entries from the two methods look the same.
                return db.ConfigurazioniUnitaMisura.FirstOrDefault(e => e.Id == Id);
            }
            catch (Exception ex)
            {
                DataExchange.DataExchangeWriteLog dataExchangeWriteLog = new()
                {
                    ErrorID = 3045,
                    ErrorMessage = ex.Message,
                };
                dataExchangeWriteLog.WriteLogEntry();
                return null;
            }
        }

        internal string GetLocalizedText(string search, System.Globalization.CultureInfo culture)
        {
            // Keys that start with ResUnitaMisura_ are looked up in the resource file for the
            // culture. Any other key must be the Guid text of a Proprieta row; otherwise new Guid
            // throws, and nothing here catches it.
            if (search.StartsWith("ResUnitaMisura_"))
            {
                return velsaVexResource.ResourceManager.GetString(search, culture);
            }

            LinguaController linguaController = new(db.CurrentTenant?.Descrizione);

            // currentLanguage is null when no Lingua matches the culture's LCID, and the code then
            // goes straight to the default-language fallback.
            Lingua currentLanguage = linguaController.GetLinguaByLcid(culture.LCID);

            var proprieta = db.Proprieta.Include(mbox => mbox.Descrizioni.Select(a => a.Lingua)).AsNoTracking().FirstOrDefault(el => el.Id == new Guid(search))?.Descrizioni;
            if (proprieta == null)
            {
                return null;
            }
            ProprietaDescrizione proprietaDescrizione = currentLanguage == null ? null : proprieta.FirstOrDefault(propieta => propieta.Lingua.Id == currentLanguage.Id);

            // The fallback order is the culture's language, then IQuoteContext.LangDefault, then
            // null when neither has a description.
            if (proprietaDescrizione == null)
            {
                proprietaDescrizione = proprieta.FirstOrDefault(propieta => propieta.Lingua.Id == IQuoteContext.LangDefault.Id);
            }
            return proprietaDescrizione?.Descrizione;
        }

        internal string GetUnitDescription(Guid Id)
        {
            // If no unit has this Id, FirstOrDefault returns null and reading Descrizione throws
            // NullReferenceException.
            return db.UnitaMisura.AsNoTracking().FirstOrDefault(e => e.Id == Id).Descrizione;
        }

        internal bool CountReferences(Guid Id)
        {
            // Preference values are stored as text and compared to the Id string while ignoring
            // case. The method returns true when any preference or offer header refers to the
            // record, meaning the record is in use.
            Int32 countPreferences = db.PreferenzeUtenti.Where(el => el.Valore.Equals(Id.ToString(), StringComparison.OrdinalIgnoreCase)).AsNoTracking().Count();
            Int32 countOffertaTestata = db.OfferteTestata.Where(el => el.RifConfigurazioneUnitaMisura != null && el.RifConfigurazioneUnitaMisura.Id == Id).AsNoTracking().Count();

            return countPreferences + countOffertaTestata > 0;
        }

        internal Boolean UpdateRelatedRows(Guid Id, Guid IdNew)
        {
            try
            {
                // @p0 and @p1 bind by position, so IdNew is the new value and Id is the old one.
                // Each command commits on its own: if the second one fails, the offer headers stay
                // re-pointed while false is returned without logging.
                db.Database.ExecuteSqlCommand($"UPDATE dbo.OfferteTestata SET RifConfigurazioneUnitaMisura_Id = @p0 WHERE RifConfigurazioneUnitaMisura_Id = @p1", IdNew, Id);
                db.Database.ExecuteSqlCommand($"UPDATE dbo.PreferenzeUtente SET Descrizione = @p0 WHERE IDTIPOPREFERENZAUTENTE = 1 AND Descrizione = @p1", IdNew, Id);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
