using System;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Controllers;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : System.Web.Http.ApiController
    {
        /// <summary>
        /// Fills CurrentExchange with one brand's catalogue snapshot, reporting progress to the job
        /// tracker identified by threadId. An error is logged and rethrown, so the caller does not
        /// go on with a half-filled exchange; the end log entry is written after a full load.
        /// </summary>
        private void populateDataExchangeTemporaryContent(string NomeBrand, Guid? threadId, IQuoteContext context)
        {
            // This lookup ignores case like the one below and sits outside the try block; an
            // unknown brand name leaves brandId empty and the step below that reads the brand fails.
            var brand = context.Brands.Where(x => x.Descrizione.ToUpper() == NomeBrand.ToUpper()).FirstOrDefault();
            Guid brandId = brand != null ? brand.Id : Guid.Empty;
            ThreadManagerController.Progress(threadId, 0d);
            try
            {
                // Like the lookup above, this one ignores case; it also loads the parent brand.
                var selectedBrand = context.Brands.Include(x => x.Parent).Where(x => x.Descrizione.ToUpper() == NomeBrand.ToUpper()).AsNoTracking().FirstOrDefault();
                if (selectedBrand.Parent != null)
                {
                    // The parent goes first in the list so it precedes the child that refers to
                    // it.
                    CurrentExchange.Brands.Lista.Insert(0, selectedBrand.Parent);
                    // The child keeps only the parent's Id, so the parent's full data appears
                    // once, as its own list entry.
                    selectedBrand.Parent = new Brand() { Id = selectedBrand.Parent.Id };
                }
                CurrentExchange.Brands.Lista.Add(selectedBrand);
                ThreadManagerController.Progress(threadId, 4.8);
                CurrentExchange.Lingua.Lista = context.Lingue.AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 9.6);
                // Articles of every type are kept here, while the supplier and description queries
                // below keep only type 0.
                CurrentExchange.Articolo.Lista = context.Articoli.Include(x => x.RifBrand).Include(x => x.RifFornitore).Where(x => x.RifBrand.Id == brandId && x.Status != Models.Stato.Cancellato).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 14.4);
                // Distinct makes each supplier appear once even when it supplies many articles of
                // the brand.
                foreach (var fornitore in context.Articoli.Where(x => x.Type == TipoArticolo.Articolo && x.Status != Models.Stato.Cancellato && x.RifBrand.Id == brandId && x.RifFornitore != null).Select(x => x.RifFornitore).Distinct().ToList())
                    CurrentExchange.Anagrafica.Lista.Add(fornitore);
                ThreadManagerController.Progress(threadId, 19.2);
                CurrentExchange.ArticoloDescrizione.Lista = context.ArticoliDescrizione.Include(x => x.RifArticolo.RifBrand).Include(x => x.RifLanguage).Where(x => x.RifArticolo.RifBrand.Id == brandId && x.RifArticolo.Type == TipoArticolo.Articolo && x.RifArticolo.Status != Models.Stato.Cancellato && x.Status != Models.Stato.Cancellato).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 24d);
                CurrentExchange.ArticoloLegameAccessorio.Lista = context.ArticoliLegamiAccessori.Include(x => x.RifAccessorio).Include(x => x.RifArticolo.RifBrand).Where(x => x.RifArticolo.RifBrand.Id == brandId && x.Status != Models.Stato.Cancellato && x.RifAccessorio.Status != Models.Stato.Cancellato && x.RifArticolo.Status != Models.Stato.Cancellato).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 28.8);
                CurrentExchange.TipoAllacciamento.Lista = context.TipiAllacciamenti.AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 33.6);
                CurrentExchange.TipoAllacciamentoDescrizione.Lista = context.TipiAllacciamentiDescrizioni.Include(x => x.RifLanguage).Include(x => x.RifTipoAllacciamento).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 38.4);
                CurrentExchange.Allacciamento.Lista = context.Allacciamenti.Include(x => x.Type).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 43.2);
                CurrentExchange.AllacciamentoDescrizione.Lista = context.AllacciamentiDescrizione.Include(x => x.RifId).Include(x => x.RifLanguage).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 48d);
                CurrentExchange.AllacciamentoSimbolo.Lista = context.AllacciamentiSimbolo.Include(x => x.RifId).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 52.8);
                CurrentExchange.Grandezza.Lista = context.Grandezze.AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 57.6);
                CurrentExchange.UnitaMisura.Lista = context.UnitaMisura.AsNoTracking().Include(x => x.Grandezza).ToList();
                ThreadManagerController.Progress(threadId, 62.4);
                // Contains("") puts no real condition on the text, though rows whose
                // DescrizioneBase is null may be left out by the SQL it produces.
                CurrentExchange.ValoreLocalizzato.Lista = context.ValoriLocalizzati.Where(x => x.DescrizioneBase.Contains("")).AsNoTracking().ToList();
                CurrentExchange.ValoreLocalizzatoDescrizione.Lista = context.ValoriLocalizzatiDescrizioni.Include(x => x.Lingua).Include(x => x.Valore).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 67.2);
                CurrentExchange.Proprieta.Lista = context.Proprieta.Include(x => x.Descrizioni).Include(x => x.Um).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 72d);
                CurrentExchange.ProprietaDescrizione.Lista = context.ProprietaDescrizioni.Include(x => x.Proprieta).Include(x => x.Lingua).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 76.8);
                CurrentExchange.ValoreAmmissibileProprieta.Lista = context.ValoriAmmissibiliProprieta.Include(x => x.Proprieta).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 81.6);
                CurrentExchange.ProprietaTipoAllacciamento.Lista = context.ProprietaTipiAllacciamenti.Include(x => x.Proprieta).Include(x => x.TipoAllacciamento).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 86.4);
                CurrentExchange.AllacciamentoArticolo.Lista = context.AllacciamentoArticolo.Include(x => x.Allacciamento).Include(x => x.Articolo).Where(x => x.Articolo.RifBrand.Id == brandId && x.Stato != Models.Stato.Cancellato && x.Articolo.Status != Models.Stato.Cancellato).AsNoTracking().ToList();
                ThreadManagerController.Progress(threadId, 91.2);
                CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista = context.ProprietaIstanzeAllacciamentiArticoli.Include(x => x.AllacciamentoArticolo.Articolo).Include(x => x.AllacciamentoArticolo.Allacciamento).Include(x => x.Proprieta).Include(x => x.StrValue.Descrizioni).Where(x => x.AllacciamentoArticolo.Articolo.RifBrand.Id == brandId && x.Status != Models.Stato.Cancellato && x.AllacciamentoArticolo.Stato != Models.Stato.Cancellato && x.AllacciamentoArticolo.Articolo.Status != Models.Stato.Cancellato).AsNoTracking().ToList();
                // Each localized value used by a property instance is added to the list loaded
                // above unless it is already there.
                foreach (var istanza in CurrentExchange.ProprietaIstanzaAllacciamentoArticolo.Lista)
                {
                    if (istanza.StrValue != null && !CurrentExchange.ValoreLocalizzato.Lista.Any(v => v.Id == istanza.StrValue.Id))
                    {
                        // This query runs once per instance whose StrValue is not yet listed. It is
                        // tracked, unlike the other loads, and nothing is added if no row matches.
                        var valore = context.ValoriLocalizzati.FirstOrDefault(x => x.Id == istanza.StrValue.Id);
                        if (valore != null)
                            CurrentExchange.ValoreLocalizzato.Lista.Add(valore);
                    }
                }
                // Progress steps go up by 4.8, so the last step reaches 100.8, past 100.
                ThreadManagerController.Progress(threadId, 100.8);
                ThreadManagerController.Complete(threadId, "DataExchange end.");
            }
            catch (Exception exception)
            {
                // The exception message is logged and the error goes on to the caller, which fails
                // the job; the progress stays at the last step reached.
                new DataExchangeWriteLog() { ProcessName = ArticleImport.StringTable.GetParameterName(1000725), RowNumber = -1, ErrorMessage = exception.Message }.SerializeDataExchangeWriteLog();
                throw;
            }
            new DataExchangeWriteLog() { ProcessName = ArticleImport.StringTable.GetParameterName(1000725), RowNumber = -1, ErrorMessage = "DataExchange end." }.SerializeDataExchangeWriteLog();
        }
    }
}
