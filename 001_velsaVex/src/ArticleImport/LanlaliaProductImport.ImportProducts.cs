/*
 * Imports one brand's products from an export payload by staging article and supplier records in
 * the CurrentExchange lists; nothing is saved through Context here. The brand's existing articles
 * are loaded once into a dictionary keyed by code. Each product's SKU, cut to 50 characters, is
 * matched against it: unknown codes become new articles, and known ones are overwritten field by
 * field and staged only if a compared field changed. Afterwards, brand articles whose code is
 * absent from the payload are marked deleted and staged. The method returns 0 on success or abort
 * and 1 if any product failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;

namespace ArticleImport
{
    using velsaVex;
    using velsaVex.DAL;
    using velsaVex.DataExchange;
    using velsaVex.DataExchange.Lanlalia;
    using velsaVex.Controllers;
    using velsaVex.Models;
    using System.Data.Entity;

    internal partial class LanlaliaProductImport : DataExchangeBaseController
    {
        /// <summary>
        /// The abort flag is read once, before the loop; a request arriving while products are
        /// being processed does not stop this method.
        /// </summary>
        internal Int32 ImportProducts(ExportData LanlaliaData, IQuoteContext Context, Brand CurrentBrand, Guid? ThreadId)
        {
            ThreadManagerController.LogThreadError(ThreadId, Translations.ImportElementItemsFrom + CurrentBrand.Descrizione + Translations.InProgress);
            
            if (ThreadManagerController.IsAborted(ThreadId))
            {
                if (ThreadId.HasValue)
                {
                    // With a thread id the message also goes to that thread's log, and the general
                    // log below is written in every case.
                    new DataExchangeWriteLog(ThreadId, null, true) { ErrorID = 2000, ProcessName = Translations.ImportElements, ErrorMessage = Translations.AbortionRequested, parameters = CurrentBrand.Descrizione }.WriteToFile();
                }
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = Translations.ImportElements, ErrorMessage = Translations.AbortionRequested, parameters = CurrentBrand.Descrizione }.WriteToFile();

                return 0;
            }

            Int32 ResultErrors = 0;

            // AsNoTracking returns detached entities, so edits to them reach the output only by
            // being added to CurrentExchange.Articolo.Lista. If two articles of the brand share a
            // code, ToDictionary throws outside the per-product try, and the whole method fails
            // before any product is read.
            IDictionary<string, Articolo> CodiciArticoli = Context.Articoli.Where(x => x.RifBrand_Id == CurrentBrand.Id && x.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(x => x.Codice, x => x);

            Int32 Index = 0;

            // Each line of the word list file is split at '#' and only the text before the first
            // '#' is compared, exactly and case-sensitively, with the brand description; for
            // example a line "Foo#notes" matches brand "Foo".
            Boolean CategoriaProblematica = File.ReadAllLines(wordListPath).Select(x => x.Split('#')).ToList().Select(x => x[0]).Contains(CurrentBrand.Descrizione);

            foreach (ExportDataProduct DtaArticoloLanlalia in LanlaliaData.ProductList)
            {
                try
                {
                    // The supplier is looked up by name first among the staged suppliers, then
                    // among stored suppliers of type Fornitore, and is created only if both fail.
                    // After the first product the staged list already holds it, so later
                    // iterations stop at the first lookup.
                    Anagrafica Fornitore = CurrentExchange.Anagrafica.Lista.Where(x => x.Ragionesociale == LanlaliaData.NomeFornitore).FirstOrDefault();
                    if (Fornitore == null)
                    {
                        Fornitore = Context.Anagrafiche.Where(x => x.Type == TipoAnagrafica.Fornitore && x.Ragionesociale == LanlaliaData.NomeFornitore).FirstOrDefault();
                        if (Fornitore == null)
                        {
                            Fornitore = new Anagrafica()
                            {
                                Ragionesociale = LanlaliaData.NomeFornitore,
                                Id = Guid.NewGuid(),
                                Type = TipoAnagrafica.Fornitore
                            };
                        }
                        // Checking the staged list by name before adding keeps one staged supplier
                        // per name.
                        if (CurrentExchange.Anagrafica.Lista.Where(x => x.Ragionesociale == Fornitore.Ragionesociale).FirstOrDefault() == null)
                        {
                            CurrentExchange.Anagrafica.Lista.Add(Fornitore);
                        }
                    }

                    // Index is used as RowNumber in the error log. Products with an empty SKU are
                    // counted too, because the increment comes before the skip.
                    Index++;

                    Boolean IsDirty = false;
                    // Chiave articolo su iQuote
                    string CodIQuote = GetValueString(DtaArticoloLanlalia.General.sku);
                    // Codes are cut to the same 50 characters as the final deletion check. Two
                    // SKUs that differ only after character 50 therefore map to the same article.
                    if (CodIQuote.Length > 50)
                        CodIQuote = CodIQuote.Substring(0, 50);
                    // An empty SKU creates or updates nothing.
                    if (CodIQuote == "")
                        continue;

                    if (!CodiciArticoli.TryGetValue(CodIQuote, out Articolo DaAggiornare))
                    {
                        // Non ho trovato l'articolo nella lista degli articoli esistenti su iQuote, 
                        // quindi lo aggiungo
                        DaAggiornare = new Articolo();
                        DaAggiornare.Id = Guid.NewGuid();
                        DaAggiornare.RifBrand_Id = CurrentBrand.Id;
                        DaAggiornare.RefRevisione = null;
                        DaAggiornare.Codice = CodIQuote;
                        var modello = GetValueString(DtaArticoloLanlalia.General.model);
                        DaAggiornare.Modello = modello.Length > 50 ? modello.Substring(0, 50) : modello;
                        // The article is active only when status is true and out_of_production is
                        // false; any other combination gives Cessato.
                        DaAggiornare.Status = GetValueBoolean(DtaArticoloLanlalia.Status.status) && !GetValueBoolean(DtaArticoloLanlalia.Status.out_of_production)
                                            ? Stato.Attivo
                                            : Stato.Cessato;
                        DaAggiornare.Dataupdate = DateTime.UtcNow;
                        DaAggiornare.Type = TipoArticolo.Articolo;
                        DaAggiornare.Larghezza = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.width);
                        DaAggiornare.Profondita = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.depth);
                        DaAggiornare.Altezza = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.height);
                        DaAggiornare.Peso = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.weight);
                        DaAggiornare.Volume = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.volume);
                        // Source power values are divided by 1000, so a ct_potenza_gas of 3500 is
                        // stored as 3.5; the update branch compares and stores the same scaled
                        // value.
                        DaAggiornare.KwGas = (double?)((double)GetValueNumber(DtaArticoloLanlalia.Gas.ct_potenza_gas) / 1000);
                        DaAggiornare.KwElettrico = (double?)((double)GetValueNumber(DtaArticoloLanlalia.Elettric.ct_potenza) / 1000);
                        DaAggiornare.KwVapore = (double?)0;
                        DaAggiornare.LarghezzaImballo = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_width);
                        DaAggiornare.ProfonditaImballo = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_depth);
                        DaAggiornare.AltezzaImballo = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_height);
                        DaAggiornare.PesoImballo = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_weight);
                        DaAggiornare.VolumeImballo = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_volume);
                        DaAggiornare.CodPnc = GetValueString(DtaArticoloLanlalia.General.codice_kipro);
                        DaAggiornare.KwRefrigerante = (double?)0;
                        // New articles keep the image string whole, while updates store only
                        // Path.GetFileName of it. A new article saved with "img/a.jpg" is
                        // therefore compared with "a.jpg" on its next import, counts as changed
                        // and gets "a.jpg".
                        DaAggiornare.Filephoto = GetValueString(DtaArticoloLanlalia.General.image);

                        if (CategoriaProblematica)
                        {
                            // For brands listed in the word file, the first two characters of the
                            // code are dropped ("XY1234" becomes "1234"). The database is then
                            // searched, across all brands, for an article with that code and the
                            // same model, ignoring case, and its Filedwg is copied. A code shorter
                            // than two characters makes Substring throw, and the product is
                            // counted as an error.
                            string CodiceSuffisso = CodIQuote.Substring(2);
                            Articolo ArticoloDwg = Context.Articoli.AsNoTracking().Where(x => x.Codice.Equals(CodiceSuffisso, StringComparison.OrdinalIgnoreCase) && x.Modello.Equals(DaAggiornare.Modello, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                            if (ArticoloDwg != null)
                            {
                                DaAggiornare.Filedwg = ArticoloDwg.Filedwg;
                            }
                        }

                        DaAggiornare.FileRfa = "";
                        DaAggiornare.RifFornitore_Id = Fornitore?.Id;
                        DaAggiornare.LastUpdateVersion = CurrentBrand.LastUpdateVersion;
                        // New articles are always staged, whatever their field values.
                        CurrentExchange.Articolo.Lista.Add(DaAggiornare);
                    }
                    else
                    {
                        IsDirty |= !DaAggiornare.Codice.Equals(CodIQuote);
                        DaAggiornare.Codice = CodIQuote;
                        var modello = GetValueString(DtaArticoloLanlalia.General.model);
                        modello = modello.Length > 50 ? modello.Substring(0, 50) : modello;
                        // A stored Modello, CodPnc or Filephoto of null makes its Equals call
                        // throw. The catch below then logs the product and counts it as an error.
                        IsDirty |= !DaAggiornare.Modello.Equals(modello);
                        DaAggiornare.Modello = modello;
                        Stato StatoArt = GetValueBoolean(DtaArticoloLanlalia.Status.status) && !GetValueBoolean(DtaArticoloLanlalia.Status.out_of_production)
                                            ? Stato.Attivo
                                            : Stato.Cessato;
                        IsDirty |= (!DaAggiornare.Status.Equals(StatoArt));
                        DaAggiornare.Status = StatoArt;
                        // Dataupdate and Type are set on every match but never mark the article
                        // dirty, so they reach the output only when another field changed.
                        DaAggiornare.Dataupdate = DateTime.UtcNow;
                        DaAggiornare.Type = TipoArticolo.Articolo;

                        // The double? comparison treats two nulls as equal and null against a
                        // number as different. Numbers must match exactly, with no tolerance.
                        IsDirty |= (DaAggiornare.Larghezza != (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.width));
                        DaAggiornare.Larghezza = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.width);

                        IsDirty |= (DaAggiornare.Profondita != (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.depth));
                        DaAggiornare.Profondita = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.depth);

                        IsDirty |= (DaAggiornare.Altezza != (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.height));
                        DaAggiornare.Altezza = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.height);

                        IsDirty |= (DaAggiornare.Peso != (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.weight));
                        DaAggiornare.Peso = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.weight);

                        IsDirty |= (DaAggiornare.Volume != (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.volume));
                        DaAggiornare.Volume = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.volume);

                        IsDirty |= (DaAggiornare.KwGas != (double?)((double)GetValueNumber(DtaArticoloLanlalia.Gas.ct_potenza_gas) / 1000));
                        DaAggiornare.KwGas = (double?)((double)GetValueNumber(DtaArticoloLanlalia.Gas.ct_potenza_gas) / 1000);

                        IsDirty |= (DaAggiornare.KwElettrico != (double?)((double)GetValueNumber(DtaArticoloLanlalia.Elettric.ct_potenza) / 1000));
                        DaAggiornare.KwElettrico = (double?)((double)GetValueNumber(DtaArticoloLanlalia.Elettric.ct_potenza) / 1000);

                        DaAggiornare.KwVapore = (double?)0;

                        IsDirty |= (DaAggiornare.LarghezzaImballo != (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_width));
                        DaAggiornare.LarghezzaImballo = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_width);

                        IsDirty |= (DaAggiornare.ProfonditaImballo != (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_depth));
                        DaAggiornare.ProfonditaImballo = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_depth);

                        IsDirty |= (DaAggiornare.AltezzaImballo != (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_height));
                        DaAggiornare.AltezzaImballo = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_height);

                        IsDirty |= (DaAggiornare.PesoImballo != (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_weight));
                        DaAggiornare.PesoImballo = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_weight);

                        IsDirty |= (DaAggiornare.VolumeImballo != (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_volume));
                        DaAggiornare.VolumeImballo = (double?)GetValueNumber(DtaArticoloLanlalia.Dimensions.pack_volume);

                        IsDirty |= (!DaAggiornare.CodPnc.Equals(GetValueString(DtaArticoloLanlalia.General.codice_kipro)));
                        DaAggiornare.CodPnc = GetValueString(DtaArticoloLanlalia.General.codice_kipro);

                        DaAggiornare.KwRefrigerante = (double?)0;

                        IsDirty |= (!DaAggiornare.Filephoto.Equals(Path.GetFileName(GetValueString(DtaArticoloLanlalia.General.image))));
                        DaAggiornare.Filephoto = Path.GetFileName(GetValueString(DtaArticoloLanlalia.General.image));

                        if (CategoriaProblematica)
                        {
                            string CodiceSuffisso = CodIQuote.Substring(2);
                            // Here too the database is queried once per product. A Filedwg that
                            // differs only in letter case does not mark the article dirty, but the
                            // found value is still copied.
                            Articolo ArticoloDwg = Context.Articoli.AsNoTracking().Where(x => x.Codice.Equals(CodiceSuffisso, StringComparison.OrdinalIgnoreCase) && x.Modello.Equals(DaAggiornare.Modello, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                            if (ArticoloDwg != null)
                            {
                                // A stored Filedwg of null is compared like any other value.
                                IsDirty |= (!string.Equals(DaAggiornare.Filedwg, ArticoloDwg.Filedwg, StringComparison.OrdinalIgnoreCase));
                                DaAggiornare.Filedwg = ArticoloDwg.Filedwg;
                            }
                        }

                        IsDirty |= (DaAggiornare.RifFornitore_Id != Fornitore?.Id);
                        DaAggiornare.RifFornitore_Id = Fornitore?.Id;
                        // Matched articles with no compared change are not staged, so their
                        // in-memory edits go nowhere.
                        if (IsDirty)
                        {
                            DaAggiornare.LastUpdateVersion = CurrentBrand.LastUpdateVersion;
                            CurrentExchange.Articolo.Lista.Add(DaAggiornare);
                        }
                    }
                }
                catch (Exception Err)
                {
                    // A failure is logged with the current Index and counted, and the loop goes on
                    // with the next product.
                    if (ThreadId.HasValue)
                    {
                        new DataExchangeWriteLog(ThreadId, null, true) { ProcessName = Translations.LanlaliaImportDataGeneric, ErrorID = 4337, RowNumber = Index, ErrorMessage = Err.Message }.WriteToFile();
                    }
                    new DataExchangeWriteLog() { ProcessName = Translations.LanlaliaImportDataGeneric, ErrorID = 4337, RowNumber = Index, ErrorMessage = Err.Message }.WriteToFile();
                    ResultErrors++;
                }
            }

            // Built from the SKUs cut to 50 characters, the same way article codes are cut above.
            var Elementi = new HashSet<string>(LanlaliaData.ProductList.Select(x => GetValueString(x.General.sku)).Select(x => x.Length > 50 ? x.Substring(0, 50) : x));

            // Controllo se ci sono articoli cancellati
            foreach (var ArtEsistente in CodiciArticoli)
            {
                // The set holds every SKU in the payload, including those of products that failed
                // above, so a failing product never causes its article to be marked deleted.
                // Articles already marked Cancellato are marked and staged again on each run while
                // they stay absent.
                if(!Elementi.Contains(ArtEsistente.Key))
                {
                    ArtEsistente.Value.Status = Stato.Cancellato;
                    // The deleted article is stamped with the brand's current update version, the
                    // same stamp changed and new articles receive.
                    ArtEsistente.Value.LastUpdateVersion = CurrentBrand.LastUpdateVersion;
                    CurrentExchange.Articolo.Lista.Add(ArtEsistente.Value);
                }
            }

            if (ThreadId.HasValue)
            {
                new DataExchangeWriteLog(ThreadId, null, true) { ErrorID = 2000, ProcessName = Translations.ImportElements, ErrorMessage = Translations.LanlaliaOperationComplete }.WriteToFile();
            }
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = Translations.ImportElements, ErrorMessage = Translations.LanlaliaOperationComplete }.WriteToFile();

            // Callers get a flag rather than a count: seven failed products still return 1.
            if (ResultErrors != 0)
                return 1;
            return ResultErrors;
        }
    }
}
