/*
 * Turns one row of a commercial offer into a new library article for a chosen brand, exposed as an
 * HTTP GET endpoint. The offer row is loaded together with its connections, their properties and
 * localized texts, its supplier and the offer's language. Dimensions, power ratings and file
 * references are copied onto a new Articolo, internal connections and their typed property values
 * are cloned, and one description in the offer's language is added when there is any text. After
 * PostArticolo receives the article, each price list of the brand gets a price row, and four
 * helpers link the offer row to the new article.
 */
using velsaVex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;

namespace velsaVex.Controllers
{
    public partial class ArticoloController : ControllerBase<Articolo>
    {
        /// <summary>
        /// OffertaRigaId, BrandId and Codice all come from the URL path; Codice is replaced by its
        /// DecodeCodiceArticolo result, so only the decoded form is used from here on.
        /// </summary>
        [HttpGet]
        [Route("api/articolo/AddOffertaRigaAsArticoloInLibreria/{OffertaRigaId}/{BrandId}/{Codice}")]
        public Guid AddOffertaRigaAsArticoloInLibreria(
        Guid OffertaRigaId,
        Guid BrandId,
        string Codice)
        {
            // Normalizza il codice articolo in input
            Codice = DecodeCodiceArticolo(Codice, true);


            // Each Include loads a navigation that the copy below reads: connections, their
            // property definitions and localized descriptions, row-level properties, the supplier
            // and the offer's language, all fetched with the row.
            var rigaOfferta = db.OfferteRighe
            .Include(row => row.Allacciamenti.Select(all => all.Allacciamento))
            .Include(row => row.Allacciamenti.Select(all => all.Proprieta.Select(prop => prop.Proprieta)))
            .Include(row => row.Allacciamenti.Select(all => all.Proprieta.Select(prop => prop.StrValue.Descrizioni)))
            .Include(row => row.Proprieta.Select(prop => prop.Proprieta))
            .Include(row => row.Proprieta.Select(prop => prop.StrValue.Descrizioni))
            .Include(row => row.RifFornitore)
            .Include(row => row.RifIdOfferta.RifLanguage)
            .Where(row => row.Id == OffertaRigaId)
            .FirstOrDefault();

            var brand = db.Brands.Where(br => br.Id == BrandId).FirstOrDefault();

            // A missing row or brand ends the call before anything is built or posted, and
            // Guid.Empty tells the caller that nothing was created.
            if (rigaOfferta == null || brand == null)
                return Guid.Empty;

            var record = new Articolo();

            record.RifBrand = brand;
            record.RifBrand_Id = brand.Id;
            record.RifFornitore = rigaOfferta.RifFornitore;
            // The supplier key stays null when the offer row has no supplier, because of the
            // null-conditional access.
            record.RifFornitore_Id = rigaOfferta.RifFornitore?.Id;
            // Keeps the row's own spelling when it matches the decoded code ignoring case; for
            // example, row code "AB12x" and decoded "ab12X" give "AB12x", while a different or
            // blank row code gives the decoded value.
            record.Codice = !string.IsNullOrWhiteSpace(rigaOfferta.Codice) && rigaOfferta.Codice.Equals(Codice, StringComparison.OrdinalIgnoreCase) ? rigaOfferta.Codice : Codice;
            record.Modello = rigaOfferta.Modello;
            record.CodPnc = rigaOfferta.CodPnc;
            record.Type = TipoArticolo.Articolo;
            record.Peso = rigaOfferta.Peso;
            record.Volume = rigaOfferta.Volume;
            record.Larghezza = rigaOfferta.Larghezza;
            record.Altezza = rigaOfferta.Altezza;
            record.Profondita = rigaOfferta.Profondita;
            record.KwGas = rigaOfferta.KwGas;
            record.KwElettrico = rigaOfferta.KwElettrico;
            record.KwVapore = rigaOfferta.KwVapore;
            record.KwRefrigerante = rigaOfferta.KwRefrigerante;
            record.PesoImballo = rigaOfferta.PesoImballo;
            record.VolumeImballo = rigaOfferta.VolumeImballo;
            record.LarghezzaImballo = rigaOfferta.LarghezzaImballo;
            record.AltezzaImballo = rigaOfferta.AltezzaImballo;
            record.ProfonditaImballo = rigaOfferta.ProfonditaImballo;
            record.Filedwg = rigaOfferta.Filedwg;

            record.FileRfa = rigaOfferta.FileRfa;
            record.FileRfaConfiguration = rigaOfferta.FileRfaConfiguration;

            record.Filephoto = rigaOfferta.Filephoto;
            record.CaloreLatente = rigaOfferta.CaloreLatente;
            record.CaloreSensibile = rigaOfferta.CaloreSensibile;

            // The article starts with an empty property list; only properties attached to
            // connections are copied below.
            List<ProprietaIstanzaArticolo> proprietaIstanza = new List<ProprietaIstanzaArticolo>(); // Nuova istanza della lista
            record.Proprieta = proprietaIstanza;

            var allacciamenti = new List<AllacciamentoArticolo>();

            if (rigaOfferta.Allacciamenti != null)
            {
                foreach (AllacciamentoRigaOfferta allacciamento in rigaOfferta.Allacciamenti)
                {
                    // Only connections not marked Esterno are cloned, so external connections of
                    // the offer row do not appear on the article.
                    if (allacciamento.InternoEsterno != InternoEsterno.Esterno)
                    {
                        // Each clone gets a new Id and a back-reference to the new article but
                        // points to the same Allacciamento definition as the offer connection, so
                        // only the link row is new.
                        AllacciamentoArticolo al = new AllacciamentoArticolo
                        {
                            Id = Guid.NewGuid(),
                            Allacciamento = allacciamento.Allacciamento,
                            Articolo = record
                        };

                        // When a connection has no property collection, the clone's Proprieta is
                        // not assigned here.
                        if (allacciamento.Proprieta != null)
                        {
                            var proprietaIstanzaAl = new List<ProprietaIstanzaAllacciamentoArticolo>(); // Nuova istanza della lista

                            foreach (var prop in allacciamento.Proprieta)
                            {
                                ProprietaIstanzaAllacciamentoArticolo newProp = null;

                                // String properties are kept only when StrValue exists; the
                                // localized value is rebuilt as a new ValoreLocalizzato with a
                                // copy of each description, so the article does not share text
                                // rows with the offer.
                                if (prop.ValueType == ValueTypes.TypeString && prop.StrValue != null)
                                {
                                    newProp = new ProprietaIstanzaAllacciamentoArticolo
                                    {
                                        Id = Guid.NewGuid(),
                                        AllacciamentoArticolo = al,
                                        Proprieta = prop.Proprieta,
                                        DateValue = prop.DateValue,
                                        DblValue = prop.DblValue,
                                        IntValue = prop.IntValue,
                                        ValueType = prop.ValueType
                                    };

                                    ValoreLocalizzato newStrValue = new ValoreLocalizzato
                                    {
                                        DescrizioneBase = prop.StrValue.DescrizioneBase
                                    };

                                    if (prop.StrValue.Descrizioni != null)
                                    {
                                        foreach (ValoreLocalizzatoDescrizione desc in prop.StrValue.Descrizioni)
                                        {
                                            newStrValue.Descrizioni.Add(new ValoreLocalizzatoDescrizione
                                            {
                                                Descrizione = desc.Descrizione,
                                                Lingua = desc.Lingua,
                                                Valore = desc.Valore
                                            });
                                        }
                                    }

                                    newProp.StrValue = newStrValue;
                                }
                                else if ((prop.ValueType == ValueTypes.TypeDate && prop.DateValue != null)
                                || (prop.ValueType == ValueTypes.TypeDouble && prop.DblValue != null)
                                || (prop.ValueType == ValueTypes.TypeInt && prop.IntValue != null))
                                {
                                    // Date, double and int properties are kept only when the field
                                    // matching their ValueType has a value; for example, a
                                    // TypeDouble property with DblValue null matches neither
                                    // branch and is dropped, as is any other ValueType.
                                    newProp = new ProprietaIstanzaAllacciamentoArticolo
                                    {
                                        Id = Guid.NewGuid(),
                                        AllacciamentoArticolo = al,
                                        Proprieta = prop.Proprieta,
                                        DateValue = prop.DateValue,
                                        DblValue = prop.DblValue,
                                        IntValue = prop.IntValue,
                                        ValueType = prop.ValueType
                                    };
                                }

                                // newProp is still null for dropped properties, so the cloned list
                                // holds only properties with a usable value.
                                if (newProp != null)
                                    proprietaIstanzaAl.Add(newProp);
                            }

                            al.Proprieta = proprietaIstanzaAl;
                        }

                        allacciamenti.Add(al);
                    }
                }
            }

            record.Allacciamenti = allacciamenti;

            // A description is created only if at least one of the three texts is non-empty; a
            // whitespace-only text still counts, since IsNullOrEmpty is used.
            if (!string.IsNullOrEmpty(rigaOfferta.DescrizBreve) || !string.IsNullOrEmpty(rigaOfferta.DescrizCompleta) || !string.IsNullOrEmpty(rigaOfferta.Filetechnics))
            {

                ArticoloDescrizione descr = new ArticoloDescrizione();
                descr.RifArticolo = record;
                descr.RifArticolo_Id = record.Id;
                // The language comes from the offer header loaded through RifIdOfferta, not from
                // the row.
                descr.RifLanguage = rigaOfferta.RifIdOfferta.RifLanguage;
                descr.RifLanguage_Id = rigaOfferta.RifIdOfferta.RifLanguage.Id;
                descr.DescrizBreve = rigaOfferta.DescrizBreve;
                descr.DescrizCompleta = rigaOfferta.DescrizCompleta;
                descr.Filetechnics = rigaOfferta.Filetechnics;

                record.Descrizioni = new List<ArticoloDescrizione> { descr };
            }

            // PostArticolo gets Guid.Empty as its id argument; the record's Id is then read for
            // the price lookups, the four helper calls and the return value.
            PostArticolo(Guid.Empty, record);

            //Dopo aver inserito l'articolo, si inseriscono i prezzi per tutti i listini del brand selezionato
            var listini = db.Listini.Where(lis => lis.RifIdBrand.Id == brand.Id).ToList();
            // The price controller is built with the current tenant's Descrizione, which is null
            // when there is no current tenant.
            var prezzoCtrl = new PrezzoListinoController(db.CurrentTenant?.Descrizione);

            // The brand's price lists were read once with ToList, so this loop and the next filter
            // the same in-memory list; each cost list gets the offer row's purchase amount.
            foreach (var item in listini.Where(lis => lis.TipoListino == TipoListino.Costo))
            {
                PrezzoListino listino = new PrezzoListino();
                listino.Articolo = record;
                if (item.TipoListino == TipoListino.Costo)
                    listino.Prezzo = rigaOfferta.ImportoAcquisto;
                else
                    listino.Prezzo = rigaOfferta.ImportoListino;
                listino.Listino = item;

                prezzoCtrl.PostPrezzoListino(Guid.Empty, listino);
            }

            // Non-cost lists get a 0.0 price only when no price row yet exists for this article
            // and list, so an existing pair is not duplicated.
            foreach (var item in listini.Where(lis => lis.TipoListino != TipoListino.Costo))
            {
                //Verifico se non ci sono già prezzi
                if (!db.PrezziListini.Any(pl => pl.Articolo_Id == record.Id && pl.Listino_Id == item.Id))
                {
                    PrezzoListino listino = new PrezzoListino();
                    listino.Articolo = record;
                    // Zero is the starting price here; the offer row's amounts are not used for
                    // these lists.
                    listino.Prezzo = 0.0;
                    listino.Listino = item;

                    prezzoCtrl.PostPrezzoListino(Guid.Empty, listino);
                }
            }

            //Dopo aver inserito l'articolo, si aggiorna la relazione tra articolo in libreria e articolo in offerta
            AddArticoloPerLibreria(rigaOfferta, record);

            //Dopo aver inserito l'articolo, si aggiornano le relazioni tra gli articoli in lisitno e gi articoli in offerta
            GestioneArticoliListiniPerArticoloInOfferta(rigaOfferta, record);

            //Dopo aver inserito l'articolo, si aggiorna la relazione tra distinte e gli articoli in offerta
            GestioneArticoliDistinte(rigaOfferta, record);

            //Dopo aver inserito l'articolo, si aggiorna la relazione tra kit e gli articoli in offerta
            GestioneArticoliKit(rigaOfferta, record);

            // Reached only after posting, pricing and the four link updates, so a non-empty Id is
            // returned only once all of these steps have run.
            return record.Id;
        }
    }
}
