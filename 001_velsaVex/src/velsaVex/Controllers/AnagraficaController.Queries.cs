/*
 * Read-only Entity Framework queries run on the controller's db context over addresses, registry
 * records and workgroup links. Each query is wrapped so that any exception is logged with its own
 * numeric error ID and replaced by a fallback value. List queries fall back to null and boolean
 * checks fall back to false, so a caller cannot tell a failed query from a negative answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net.Http;
using System.Web.Http;
using System.Data.Entity;
using velsaVex.Models;
using System.Data.Entity.Core.Objects;
using velsaVex.DataExchange;
using System.Net.Http.Headers;
using System.Web.UI;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http.Formatting;

namespace velsaVex.Controllers
{
    public partial class AnagraficaController : ControllerBase<Anagrafica>
    {
        /// <summary>
        /// Returns every address that has a parent record set. The parent's full address collection
        /// and the country reference are loaded eagerly in the same query.
        /// </summary>
        internal List<AnagraficaIndirizzo> GetAddressesWithDetails()
        {
            try
            {
                return db.AnagraficheIndirizzi
                                        .Include(c => c.Anagrafica.Indirizzi)
                                        .Include(c => c.RifCountry)
                                        .Where(c => c.Anagrafica != null)
                                        .ToList();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                myLog.ErrorID = 2955;
                myLog.ErrorMessage = ex.Message;
                myLog.WriteMessageToLog();

                return null;
            }
        }

        internal bool HasWorkgroupAccess(Guid AnagraficaId)
        {
            try
            {
                var anagraficaUser = db.UsersAnagraficaWorkgroup
                                        .Where(c => c.RifAnagrafica != null && c.RifAnagrafica.Id == AnagraficaId)
                                        .FirstOrDefault();

                // True when at least one workgroup link points to this record; FirstOrDefault
                // needs only the first match.
                return anagraficaUser != null ? true : false;
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                myLog.ErrorID = 2956;
                myLog.ErrorMessage = ex.Message;
                myLog.WriteMessageToLog();

                return false;
            }
        }

        internal List<Anagrafica> GetWorkgroupAnagrafiche()
        {
            try
            {
                // This is left as an unexecuted query, so the Contains below becomes a subquery
                // inside the single SQL statement instead of a separate round trip.
                var WorkgroupAnagraficaIds = db.UsersAnagraficaWorkgroup
                                        .Where(c => c.RifAnagrafica != null)
                                        .Select(r => r.RifAnagrafica.Id);

                // Records whose key account code equals the string form of an empty Guid are
                // excluded. The explicit null test keeps records with no code, whatever way null
                // comparison is translated to SQL.
                var ExcludedKeyAccountCode = Guid.Empty.ToString();
                // Returns customer-type records that have a non-empty business name and no
                // workgroup link, with their addresses and each address's country loaded.
                return db.Anagrafiche
                                        .Include(c => c.Indirizzi.Select(tipo => tipo.RifCountry))
                                        .Where(c => c.Type == TipoAnagrafica.Cliente
                                                    && !String.IsNullOrEmpty(c.Ragionesociale)
                                                    && (c.KeyAccountCode == null || c.KeyAccountCode != ExcludedKeyAccountCode)
                                                    && !(WorkgroupAnagraficaIds.Contains(c.Id))
                                                )
                                        .ToList();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                myLog.ErrorID = 2958;
                myLog.ErrorMessage = ex.Message;
                myLog.WriteMessageToLog();

                return null;
            }
        }

        internal bool AnagraficaExists(Guid AnagraficaId)
        {
            try
            {
                // Any is translated to an existence check, so no row is materialized.
                return db.Anagrafiche
                                    .Where(c => c.Id == AnagraficaId)
                                    .Any();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog myLog = new DataExchangeWriteLog();
                myLog.ErrorID = 2957;
                myLog.ErrorMessage = ex.Message;
                myLog.WriteMessageToLog();

                return false;
            }
        }
    }
}
