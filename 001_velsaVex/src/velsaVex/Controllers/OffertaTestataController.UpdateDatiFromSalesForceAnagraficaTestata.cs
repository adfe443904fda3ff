/*
 * Refreshes a local customer record and its first address from a remote account service, keyed by
 * a key account code, and reports whether anything was saved. The method first checks
 * configuration and a flag bit before calling the client. It then compares each field with the
 * same emptiness-aware rule, copies differing values onto the tracked entities and accumulates a
 * change flag. Only when that flag is set does it call SaveChanges once for all edits. Any failure
 * is logged with an error number and turns the result into false.
 */
using velsaVex.Clients;
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteResources;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Runtime.Remoting.Contexts;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using System.Xml.Xsl;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Returns true only when at least one field differed and SaveChanges succeeded. It returns
        /// false when configuration is missing, when the flag bit is clear, when no data comes
        /// back, when nothing differs, or when any error occurs.
        /// </summary>
        async Task<bool> UpdateDatiFromSalesForceAnagraficaTestata(string KeyAccountCode)
        {
            bool toReturnSave = false;
            SalesForceData sFData = null;
            try
            {
                // This call is awaited inside the outer try, so an exception here is logged as
                // 5421. Below, its result is used only for its lowest bit.
                int jobId = await new LicenseGroupController(db.CurrentTenant?.Descrizione).GetAddIn();

                // Without group credentials no client can be built, so the method returns false
                // before any remote call.
                if (string.IsNullOrEmpty(db.GroupUser))
                {
                    return toReturnSave;
                }

                // The endpoint comes from the application settings; a missing or empty value ends
                // the method with false.
                string URLSales = System.Configuration.ConfigurationManager.AppSettings[Base.LIC_WEB_API_URL_LEGGI_DATI_ANAGRAFICA_ATTIVI_ALTRE_VALUTE_NAME_APP_SETTING];
                if (string.IsNullOrEmpty(URLSales))
                {
                    return toReturnSave;
                }

                // The account argument passed to the client is always an empty string here.
                string salesForceAccount = "";
                SalesForceClient salesForceClient = new SalesForceClient(db.GroupUser, db.GroupPassword, URLSales, $"{salesForceAccount}");
                // Both conditions must hold. For example, jobId 5 (binary 101) passes the bit
                // test, while 4 (binary 100) does not and leaves sFData null.
                if ((jobId & 0x1) == 1 && !string.IsNullOrEmpty(KeyAccountCode))
                {
                    sFData = await salesForceClient.GetAccountActiveForProspect(KeyAccountCode);
                }

                // A null here covers both a skipped call and a client that returned nothing; in
                // either case the database is not touched.
                if (sFData != null)
                {

                    // This is the first customer whose KeyAccountCode matches exactly. It is
                    // tracked by the context, so the assignments below are what SaveChanges later
                    // persists.
                    var originalItem = db.Anagrafiche.FirstOrDefault(x => x.KeyAccountCode.Equals(KeyAccountCode));
                    //controllo aggiornamento Anagrafica

                    bool mod;

                    // The condition before ? holds when both values are empty or both are
                    // non-empty; the result is then true only if both are non-empty and differ. If
                    // exactly one side is empty, the result is true. For example, "Rossi" against
                    // "" copies "" and clears the field. null against "" is no change, and "Acme"
                    // against "acme" is a change because Equals is case-sensitive.
                    mod = (!string.IsNullOrEmpty(originalItem.Ragionesociale) || string.IsNullOrEmpty(sFData.anagrafica.Ragionesociale)) &&
                        (string.IsNullOrEmpty(originalItem.Ragionesociale) || !string.IsNullOrEmpty(sFData.anagrafica.Ragionesociale))
                        ? (!string.IsNullOrEmpty(originalItem.Ragionesociale) && !string.IsNullOrEmpty(sFData.anagrafica.Ragionesociale)) &&
                        !originalItem.Ragionesociale.Equals(sFData.anagrafica.Ragionesociale)
                        : true;

                    // The flag is combined with OR, so a later unchanged field cannot hide an
                    // earlier change.
                    toReturnSave = toReturnSave || mod;
                    if (mod)
                        originalItem.Ragionesociale = sFData.anagrafica.Ragionesociale;



                    // The same rule is repeated for every remaining text field. Changing the rule
                    // means editing each copy.
                    mod = (!string.IsNullOrEmpty(originalItem.Email) || string.IsNullOrEmpty(sFData.anagrafica.Email)) &&
                        (string.IsNullOrEmpty(originalItem.Email) || !string.IsNullOrEmpty(sFData.anagrafica.Email))
                        ? (!string.IsNullOrEmpty(originalItem.Email) && !string.IsNullOrEmpty(sFData.anagrafica.Email)) &&
                        !originalItem.Email.Equals(sFData.anagrafica.Email)
                        : true;

                    toReturnSave = toReturnSave || mod;
                    if (mod)
                        originalItem.Email = sFData.anagrafica.Email;

                    mod = (!string.IsNullOrEmpty(originalItem.Website) || string.IsNullOrEmpty(sFData.anagrafica.Website)) &&
                        (string.IsNullOrEmpty(originalItem.Website) || !string.IsNullOrEmpty(sFData.anagrafica.Website))
                        ? (!string.IsNullOrEmpty(originalItem.Website) && !string.IsNullOrEmpty(sFData.anagrafica.Website)) &&
                        !originalItem.Website.Equals(sFData.anagrafica.Website)
                        : true;

                    toReturnSave = toReturnSave || mod;
                    if (mod)
                        originalItem.Website = sFData.anagrafica.Website;

                    mod = (!string.IsNullOrEmpty(originalItem.Telefono) || string.IsNullOrEmpty(sFData.anagrafica.Telefono)) &&
                        (string.IsNullOrEmpty(originalItem.Telefono) || !string.IsNullOrEmpty(sFData.anagrafica.Telefono))
                        ? (!string.IsNullOrEmpty(originalItem.Telefono) && !string.IsNullOrEmpty(sFData.anagrafica.Telefono)) &&
                        !originalItem.Telefono.Equals(sFData.anagrafica.Telefono)
                        : true;
                    toReturnSave = toReturnSave || mod;
                    if (mod)
                        originalItem.Telefono = sFData.anagrafica.Telefono; 


                    // Include loads RifCountry eagerly so the country comparison below can read
                    // the current ISO3166 code. Only the first address linked to the customer is
                    // synchronized.
                    AnagraficaIndirizzo originalItemIndirizzoMain = 
                        db.AnagraficheIndirizzi.Include(x => x.RifCountry)
                        .FirstOrDefault(x => x.Anagrafica != null && x.Anagrafica.Id == originalItem.Id);

                    // When the customer has no address, all address fields are skipped, but
                    // customer-level changes can still be saved.
                    if (originalItemIndirizzoMain != null)
                    {

                    // Address values are taken from sFData.anagraficaIndirizzo and use the same
                    // emptiness rule as the customer fields.
                    mod = (!string.IsNullOrEmpty(originalItemIndirizzoMain.Indirizzo) || string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Indirizzo)) &&
                        (string.IsNullOrEmpty(originalItemIndirizzoMain.Indirizzo) || !string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Indirizzo))
                        ? (!string.IsNullOrEmpty(originalItemIndirizzoMain.Indirizzo) && !string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Indirizzo)) &&
                        !originalItemIndirizzoMain.Indirizzo.Equals(sFData.anagraficaIndirizzo.Indirizzo)
                        : true;
                    toReturnSave = toReturnSave || mod;
                    if (mod)
                        originalItemIndirizzoMain.Indirizzo = sFData.anagraficaIndirizzo.Indirizzo;

                    mod = (!string.IsNullOrEmpty(originalItemIndirizzoMain.Localita) || string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Localita)) &&
                        (string.IsNullOrEmpty(originalItemIndirizzoMain.Localita) || !string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Localita))
                        ? (!string.IsNullOrEmpty(originalItemIndirizzoMain.Localita) && !string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Localita)) &&
                        !originalItemIndirizzoMain.Localita.Equals(sFData.anagraficaIndirizzo.Localita)
                        : true;
                    toReturnSave = toReturnSave || mod;
                    if (mod)
                        originalItemIndirizzoMain.Localita = sFData.anagraficaIndirizzo.Localita;

                    mod = (!string.IsNullOrEmpty(originalItemIndirizzoMain.Sigla) || string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Sigla)) &&
                        (string.IsNullOrEmpty(originalItemIndirizzoMain.Sigla) || !string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Sigla))
                        ? (!string.IsNullOrEmpty(originalItemIndirizzoMain.Sigla) && !string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Sigla)) &&
                        !originalItemIndirizzoMain.Sigla.Equals(sFData.anagraficaIndirizzo.Sigla)
                        : true;
                    toReturnSave = toReturnSave || mod;
                    if (mod)
                        originalItemIndirizzoMain.Sigla = sFData.anagraficaIndirizzo.Sigla;

                    mod = (!string.IsNullOrEmpty(originalItemIndirizzoMain.Cap) || string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Cap)) &&
                        (string.IsNullOrEmpty(originalItemIndirizzoMain.Cap) || !string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Cap))
                        ? (!string.IsNullOrEmpty(originalItemIndirizzoMain.Cap) && !string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Cap)) &&
                        !originalItemIndirizzoMain.Cap.Equals(sFData.anagraficaIndirizzo.Cap)
                        : true;
                    toReturnSave = toReturnSave || mod;
                    if (mod)
                        originalItemIndirizzoMain.Cap = sFData.anagraficaIndirizzo.Cap;

                    mod = (!string.IsNullOrEmpty(originalItemIndirizzoMain.Provincia) || string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Provincia)) &&
                        (string.IsNullOrEmpty(originalItemIndirizzoMain.Provincia) || !string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Provincia))
                        ? (!string.IsNullOrEmpty(originalItemIndirizzoMain.Provincia) && !string.IsNullOrEmpty(sFData.anagraficaIndirizzo.Provincia)) &&
                        !originalItemIndirizzoMain.Provincia.Equals(sFData.anagraficaIndirizzo.Provincia)
                        : true;
                    toReturnSave = toReturnSave || mod;
                    if (mod)
                        originalItemIndirizzoMain.Provincia = sFData.anagraficaIndirizzo.Provincia;






                    // Same shape as the text rule, but it tests null instead of empty and compares
                    // ISO3166 codes ignoring case, so "ita" against "ITA" counts as no change.
                    mod = (originalItemIndirizzoMain.RifCountry != null || sFData.anagraficaIndirizzo.RifCountry == null) &&
                        (originalItemIndirizzoMain.RifCountry == null || sFData.anagraficaIndirizzo.RifCountry != null)
                        ? originalItemIndirizzoMain.RifCountry != null && sFData.anagraficaIndirizzo.RifCountry != null &&
                        !originalItemIndirizzoMain.RifCountry.ISO3166.Equals(sFData.anagraficaIndirizzo.RifCountry.ISO3166, StringComparison.OrdinalIgnoreCase)
                        : true;

                    toReturnSave = toReturnSave || mod;
                    // The country is looked up again in db.Countries by code instead of reusing
                    // the object from the remote data, so the reference points at an existing row.
                    // If no row matches, FirstOrDefault yields null and the country is cleared.
                    if (mod)
                        originalItemIndirizzoMain.RifCountry = sFData.anagraficaIndirizzo.RifCountry == null
                            ? null
                            : db.Countries.FirstOrDefault(x => x.ISO3166.Equals(sFData.anagraficaIndirizzo.RifCountry.ISO3166, StringComparison.OrdinalIgnoreCase));
                    }


                    // When nothing differed, no save happens and the method returns false.
                    if (toReturnSave)
                    {
                        try
                        {
                            // One call persists every edit made to both the customer and its
                            // address; the returned count is not used further.
                            int recordesUpdateNumber = db.SaveChanges();
                        }
                        catch(Exception rootException)
                        {
                            // Save failures get error 5419, distinct from the 5421 used by the
                            // outer handler. The tracked entities keep their assigned values even
                            // though false is returned.
                            new DataExchangeWriteLog() { ErrorID = 5419, ErrorMessage = rootException.Message }.WriteError();
                            toReturnSave = false;
                        }  
                        
                    }
                }
            }
            catch (Exception rootException)
            {
                // This handler catches everything raised before saving: the GetAddIn call, the
                // remote request, the queries and the field comparisons.
                new DataExchangeWriteLog() { ErrorID = 5421, ErrorMessage = rootException.Message }.WriteError();
                toReturnSave = false;
            }
            return toReturnSave;
        }
    }
}
