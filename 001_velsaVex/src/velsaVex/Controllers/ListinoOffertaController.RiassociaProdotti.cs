/*
 * Updates a set of offer price lists and then re-prices every row of their offer against them,
 * without changing the stored rows. Each incoming entry that already exists is saved through
 * PutListinoOfferta. The offer id is taken from the first entry, and all of that offer's rows are
 * loaded. Each row becomes a detached copy: the sale and cost prices are resolved from the price
 * list that fits the article's brand, the list header's discounts and markups are applied, and the
 * totals are recalculated. Copies of rows that are not cancelled are returned.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;
using System.Net;

namespace velsaVex.Controllers
{
    public partial class ListinoOffertaController : ControllerBase<ListinoOfferta>
    {
        /// <summary>
        /// Questo metodo è obsoleto, pertanto non più utilizzabile.
        /// </summary>
        [ActionName("GetPriceListsUpdatedRow")]
        [Obsolete("This method is no longer in use, use CheckRowsToUpdate")]
        public IHttpActionResult RiassociaProdotti([FromBody]ListinoOfferta[] Listini)
        {
            // Every step below, including the saves and the database queries, runs inside this
            // try, so any exception ends in the single error response at the bottom.
            try
            {
                // Assigned only inside the else branch. Each later query filters on it.
                Guid OffertaId;
                // controllo parametro in ingresso
                if (Listini == null || Listini.Count() == 0)
                    return null;
                else
                {
                    // Incoming entries that have no matching row in ListiniOfferte are not saved,
                    // but they still take part in the brand matching further down.
                    foreach (ListinoOfferta ListinoOff in Listini)
                    {
                        // This lookup is only an existence check. The incoming object, not the
                        // loaded one, is what gets passed to PutListinoOfferta.
                        ListinoOfferta Listino = db.ListiniOfferte.FirstOrDefault(l => l.Id == ListinoOff.Id);
                        if (Listino != null)
                        {
                            PutListinoOfferta(ListinoOff.Id,ListinoOff);
                        }                             
                    }
                    // Only the first entry decides which offer's rows are re-priced. The Offerta
                    // of the other entries is never read.
                    OffertaId = Listini[0].Offerta.Id;
                }
                // elenco righe offerte
                List<OffertaRiga> ListRighe = db.OfferteRighe.Include(r => r.RifArticolo.RifBrand)
                                                             .Include(r => r.RifIdOfferta.Listini.Select(l => l.Listino))
                                                             .Include(r => r.RifIdOfferta.Listini.Select(l => l.ListinoCosto))
                                                             .Include(r => r.RifIdListino)
                                                             .Include(r => r.RifIdListinoCosto).Where(r => r.RifIdOfferta.Id == OffertaId).ToList();

                // ricavo lista valute piu piccoli possibili per il tenant
                List<TenantValuta> Valute;
                // With no current tenant, an empty currency list is passed to ApplyTenantValues
                // for every row.
                if (db.CurrentTenant == null)
                    Valute =  new List<TenantValuta>();
                else
                    Valute = db.TenantsValute.Include(v => v.Valuta).Where(v => v.Tenant.Id == db.CurrentTenant.Id).ToList();

                // Holds the recalculated copies. The rows loaded from db are only read, so their
                // tracked values stay unchanged here.
                List<OffertaRiga> ListAggiornata = new List<OffertaRiga>();
                foreach (OffertaRiga Riga in ListRighe)
                {
                    // creo copia della riga 
                    OffertaRiga copia = new OffertaRiga() {
                                                        ImportoAcquisto = Riga.ImportoAcquisto,
                                                        ImportoListino = Riga.ImportoListino,
                                                        ImportoTotale = Riga.ImportoTotale,
                                                        ImportoUnitario = Riga.ImportoUnitario,
                                                        CalcType = Riga.CalcType,
                                                        Sconto1 = Riga.Sconto1,
                                                        Sconto2 = Riga.Sconto2,
                                                        Sconto3 = Riga.Sconto3,
                                                        Quantita = Riga.Quantita,
                                                        QuantitaAggiuntivaAccessori = Riga.QuantitaAggiuntivaAccessori,
                                                        BaseQuantity = Riga.BaseQuantity,
                                                        BaseUnit = Riga.BaseUnit,
                                                        BaseUnit_Id = Riga.BaseUnit_Id,
                                                        Maggiorazione1 = Riga.Maggiorazione1,
                                                        Maggiorazione2 = Riga.Maggiorazione2,
                                                        Maggiorazione3 = Riga.Maggiorazione3,
                                                        MaggiorazioneArticoloSpeciale = Riga.MaggiorazioneArticoloSpeciale,
                                                        RifIdListino = Riga.RifIdListino,
                                                        RifIdListino_Id = Riga.RifIdListino_Id,
                                                        RifIdListinoCosto = Riga.RifIdListinoCosto,
                                                        RifIdListinoCosto_Id = Riga.RifIdListinoCosto_Id,
                                                        RifArticolo = Riga.RifArticolo,
                                                        RifArticolo_Id = Riga.RifArticolo_Id,
                                                        RifIdOfferta = Riga.RifIdOfferta,
                                                        RifIdOfferta_Id = Riga.RifIdOfferta_Id,
                                                        NumeroRiga =Riga.NumeroRiga,
                                                       };
                    // riporto a 0 importoListino se null per calcolo successivo
                    if (Riga.ImportoListino == null || Riga.ImportoListino == 0)
                        copia.ImportoListino = 0;
                    // cerco i listini a testata applicabili anche per il marchio dell'articolo
                    ListinoOfferta Lista = null;
                    // Picks the first entry, in array order, whose Listino lists the article's
                    // brand among BrandsApplicabili. Rows without an article or brand get no
                    // match.
                    if (Riga.RifArticolo != null)
                        Lista = Listini.Where(l => l.Listino != null && Riga.RifArticolo.RifBrand != null && l.Listino.BrandsApplicabili.Select(b=> b.Id).Contains(Riga.RifArticolo.RifBrand.Id)).FirstOrDefault();

                    // Fallback when no brand matches. This is possible because the earlier check
                    // guarantees at least one entry.
                    if (Lista == null)
                        Lista = Listini.First();

                    // converto valori valuta
                    using (ValutaController ValC = new ValutaController(db.CurrentTenant?.Descrizione))
                    {
                        // The currencies of the chosen sale and cost lists are passed to
                        // ApplyTenantValues, along with the tenant currencies, before the
                        // conversion calls that receive Lista. A new ValutaController is created
                        // and disposed for every row.
                        if (Lista.Listino != null)
                            ValC.ApplyTenantValues(new System.Collections.Generic.List<Models.Valuta>() { Lista.Listino.Valuta }, Valute);
                        if (Lista.ListinoCosto != null)
                            ValC.ApplyTenantValues(new System.Collections.Generic.List<Models.Valuta>() { Lista.ListinoCosto.Valuta }, Valute);
                    }

                    // The query is deferred. It only runs at the FirstOrDefault calls below, so
                    // each row triggers its own lookup against the database.
                    IQueryable<Models.PrezzoListino> Prezzi = null;
                    if (Lista.Listino != null)
                        Prezzi = db.PrezziListini.Include(p => p.Articolo)
                                                               .Where(p => p.Listino.Id == Lista.Listino.Id);
                    else
                        Prezzi = null;

                    IQueryable<Models.PrezzoListino> PrezziCosto = null;
                    if (Lista.ListinoCosto != null)
                        PrezziCosto = db.PrezziListini.Include(p => p.Articolo)
                                                               .Where(p => p.Listino.Id == Lista.ListinoCosto.Id);
                    else
                        PrezziCosto = null;

                    // The row has no sale list yet, so a price found for the article in
                    // Lista.Listino always replaces the row's own amount.
                    if (Riga.RifIdListino == null)
                    {
                        // The starting value is the row's ImportoListino, with null read as 0,
                        // converted with the flag false. The cost branches use true.
                        double Prezzo = ConvertToListinoCurrency(Lista, Riga.ImportoListino.GetValueOrDefault(), false);
                        Models.PrezzoListino PrezzoArticolo = null;
                        if (Prezzi != null)
                        {
                            if (Riga.RifArticolo != null)
                                PrezzoArticolo = Prezzi.FirstOrDefault(r => r.Articolo.Id == Riga.RifArticolo.Id);
                            if (PrezzoArticolo != null)
                                Prezzo = PrezzoArticolo.Prezzo.GetValueOrDefault();
                        }
                        
                        // Example: the row has ImportoListino null, and the article is priced 12.5
                        // in the list. Prezzo becomes 12.5, is converted back, and the copy is
                        // linked to Lista.Listino. With no matching price, the row's own amount
                        // survives and the link is cleared.
                        copia.ImportoListino = ConvertFromListinoCurrency(Lista, Prezzo, false);
                        if (PrezzoArticolo != null)
                            copia.RifIdListino = Lista.Listino;
                        else
                            copia.RifIdListino = null;
                    }
                    else
                    {
                        // The row already has a sale list. The list price is taken only when that
                        // list differs from the chosen one.
                        double Prezzo = ConvertToListinoCurrency(Lista, Riga.ImportoListino.GetValueOrDefault(), false);
                        Models.PrezzoListino PrezzoArticolo = null;
                        if (Prezzi != null && Riga.RifArticolo != null)
                        {
                            PrezzoArticolo = Prezzi.FirstOrDefault(r => r.Articolo.Id == Riga.RifArticolo.Id);
                            // If the row already points at the chosen list, its existing amount is
                            // kept even when the article has a price there. The link is still set
                            // below whenever a price entry exists.
                            if (Riga.RifIdListino.Id != Lista.Listino.Id)
                            {
                                if (PrezzoArticolo != null)
                                    Prezzo = PrezzoArticolo.Prezzo.GetValueOrDefault();
                            }
                        }
                        
                        // As in the other branch, the copy points at Lista.Listino only when a
                        // price entry for the article was found. Otherwise its sale list is null.
                        copia.ImportoListino = ConvertFromListinoCurrency(Lista, Prezzo, false);
                        if (PrezzoArticolo != null)
                            copia.RifIdListino = Lista.Listino;
                        else
                            copia.RifIdListino = null;
                    }
                    // Keeps the foreign-key id in step with the navigation property that was just
                    // set or cleared.
                    copia.RifIdListino_Id = copia.RifIdListino?.Id;

                    // Mirrors the sale-price logic for the purchase price, using the cost list and
                    // ImportoAcquisto.
                    if (Riga.RifIdListinoCosto == null)
                    {
                        // The flag true marks these conversions as cost-side.
                        double Prezzo = ConvertToListinoCurrency(Lista, Riga.ImportoAcquisto.GetValueOrDefault(), true);
                        Models.PrezzoListino PrezzoArticoloCosto = null;
                        if (PrezziCosto != null )
                        {
                            if (Riga.RifArticolo != null)
                                PrezzoArticoloCosto = PrezziCosto.FirstOrDefault(r => r.Articolo.Id == Riga.RifArticolo.Id);
                            if (PrezzoArticoloCosto != null)
                                Prezzo = PrezzoArticoloCosto.Prezzo.GetValueOrDefault();
                        }
                        // An article priced in the cost list overrides the row's purchase amount.
                        // In that case the copy is also linked to the cost list.
                        copia.ImportoAcquisto = ConvertFromListinoCurrency(Lista, Prezzo, true);
                        if (PrezzoArticoloCosto != null)
                            copia.RifIdListinoCosto = Lista.ListinoCosto;
                        else
                            copia.RifIdListinoCosto = null;
                    }
                    else
                    {
                        // The row already has a cost list, so the cost-list price is applied only
                        // when that list differs from Lista.ListinoCosto.
                        double Prezzo = ConvertToListinoCurrency(Lista, Riga.ImportoAcquisto.GetValueOrDefault(), true);
                        Models.PrezzoListino PrezzoArticoloCosto = null;
                        if (PrezziCosto != null)
                        {
                            if (Riga.RifArticolo != null)
                            {
                                PrezzoArticoloCosto = PrezziCosto.FirstOrDefault(r => r.Articolo.Id == Riga.RifArticolo.Id);
                                // A matching cost list keeps the row's purchase amount. The link
                                // still follows whether a price entry was found.
                                if (Riga.RifIdListinoCosto.Id != Lista.ListinoCosto.Id)
                                {
                                    if (PrezzoArticoloCosto != null)
                                        Prezzo = PrezzoArticoloCosto.Prezzo.GetValueOrDefault();
                                }
                            }
                        }
                        copia.ImportoAcquisto = ConvertFromListinoCurrency(Lista, Prezzo, true);
                        if (PrezzoArticoloCosto != null)
                            copia.RifIdListinoCosto = Lista.ListinoCosto;
                        else
                            copia.RifIdListinoCosto = null;
                    }
                    // Keeps the cost foreign-key id in step with the navigation property.
                    copia.RifIdListinoCosto_Id = copia.RifIdListinoCosto?.Id;
                    // The header values of the chosen list overwrite the calculation type,
                    // discounts and markups copied from the row in the initializer above.
                    copia.CalcType = Lista.CalcType;
                    copia.Sconto1 = Lista.Sconto1;
                    copia.Sconto2 = Lista.Sconto2;
                    copia.Sconto3 = Lista.Sconto3;
                    copia.Maggiorazione1 = Lista.Maggiorazione1;
                    copia.Maggiorazione2 = Lista.Maggiorazione2;
                    copia.Maggiorazione3 = Lista.Maggiorazione3;

                    // This runs only after both prices and all discounts and markups are set,
                    // because the margin and totals are computed from them.
                    copia.GetMargineAcquisto(Lista);
                    // Unit and total amounts are rounded using the offer's
                    // ArrotondaDecimaliNormalized setting.
                    copia.CalcolaImportiUnitarioTotale(copia.RifIdOfferta.ArrotondaDecimaliNormalized);

                    // Cancelled rows are still recalculated but left out of the result. A null
                    // Status is read as the enum's default value.
                    if (Riga.Status.GetValueOrDefault() != Stato.Cancellato)
                        ListAggiornata.Add(copia);
                }
                // Answers 201 through the route "GetRigaOffertaUpdatedRow" with no route values.
                // The copies are returned without being added to db in this method.
                return CreatedAtRoute("GetRigaOffertaUpdatedRow", null, ListAggiornata);
            }
            catch (Exception e)
            {
                // Any failure is logged under code
                // 3264 and returned as a 500 with that same code as the body.
                DataExchangeWriteLog Log = new DataExchangeWriteLog() { ErrorID = 3264, ErrorMessage = e.Message };
                // The log entry is written before the response is built, so the error is recorded
                // even though the caller only receives the code.
                Log.SetDataExchangeWriteLog();
                return Content(HttpStatusCode.InternalServerError, 3264);
            }
        }
    }
}
