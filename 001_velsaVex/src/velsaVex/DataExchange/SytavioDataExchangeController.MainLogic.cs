/*
 * Imports the base articles of one brand for a data exchange job. It checks its inputs and logs
 * start and end messages both to the job and to the log without a job. It then loads the brand's
 * navigation header and its existing type-0 articles, and hands all rows, sorted by level, to
 * cycleOnRows. The header is queued on the shared CurrentExchange state rather than saved through
 * ctx.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteResources;

namespace velsaVex.DataExchange
{
    public partial class SytavioDataExchangeController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns MandatoryParameters when brand or ctx is null. Otherwise it returns 1 if
        /// cycleOnRows left the row counter non-zero, and 0 if it did not.
        /// </summary>
        internal int ImportArticles(DataTable datiBase, DataTable centriRicambi, Brand brand, IQuoteContext ctx, Guid? jobId )
        {

            // The four entries below pair a start and an end message for the job log and for the
            // log without a job. Here brand may be null, so its description is read with ?. and
            // replaced by "NULL".
            if (brand == null || ctx == null)
            {
                new DataExchangeWriteLog(jobId)
                {
                    ErrorID = (int)iQuoteResources.DataExchangeJobError.GenericError,
                    ErrorMessage = iQuoteResources.Messaggi.AvanzamentoImportDatiBase,
                    ProcessName = DataExchangeType.CategoryCentroRicambio.ToString(),
                    parameters = (brand?.Descrizione == null ? "NULL" : brand.Descrizione) + ";; is NULL ?" + (brand == null) + ";; context is NULL ?" + (ctx == null)
                }.save();
                new DataExchangeWriteLog(jobId)
                {
                    ErrorID = (int)iQuoteResources.DataExchangeJobError.GenericError,
                    ProcessName = DataExchangeType.CategoryCentroRicambio.ToString(),
                    ErrorMessage = iQuoteResources.Messaggi.AvanzamentoImportDatiBaseTerminato
                }.save();
                new DataExchangeWriteLog()
                {
                    ErrorID = (int)iQuoteResources.DataExchangeJobError.GenericError,
                    ProcessName = DataExchangeType.CategoryCentroRicambio.ToString(),
                    ErrorMessage = iQuoteResources.Messaggi.AvanzamentoImportDatiBase,
                    parameters = (brand?.Descrizione == null ? "NULL" : brand.Descrizione) + ";; is NULL ?" + (brand == null) + ";; context is NULL ?" + (ctx == null)
                }.save();
                new DataExchangeWriteLog()
                {
                    ErrorID = (int)iQuoteResources.DataExchangeJobError.GenericError,
                    ProcessName = DataExchangeType.CategoryCentroRicambio.ToString(),
                    ErrorMessage = iQuoteResources.Messaggi.AvanzamentoImportDatiBaseTerminato
                }.save();
                return (int)iQuoteResources.DataExchangeJobError.MandatoryParameters;
            }

            velsaVex.Controllers.ThreadManagerController.LogThreadError(jobId, DataExchangeType.CategoryCentroRicambio.ToString());

            var canCont = velsaVex.Controllers.ThreadManagerController.VerificaJobInCorsoCancellato(jobId);

            // The job-scoped start entry is written only when a job id exists, while the entry
            // below is written in every case. Past the guard brand is non-null, so Descrizione is
            // read directly.
            if (jobId != null)
            {
                new DataExchangeWriteLog(jobId)
                {
                    ErrorID = (int)iQuoteResources.DataExchangeJobError.GenericError,
                    ProcessName = DataExchangeType.CategoryCentroRicambio.ToString(),
                    ErrorMessage = iQuoteResources.Messaggi.AvanzamentoImportDatiBase,
                    parameters = brand.Descrizione + ";; is NULL ?" + (brand == null) + ";; context is NULL ?" + (ctx == null)
                }.save();
            }
            new DataExchangeWriteLog()
            {
                ErrorID = (int)iQuoteResources.DataExchangeJobError.GenericError,
                ProcessName = DataExchangeType.CategoryCentroRicambio.ToString(),
                ErrorMessage = iQuoteResources.Messaggi.AvanzamentoImportDatiBase,
                parameters = brand.Descrizione + ";; is NULL ?" + (brand == null) + ";; context is NULL ?" + (ctx == null)

            }.save();

            #region navigazione

            // AsNoTracking means the header found here is not tracked by ctx, so the change to
            // LastUpdateVersion below does not mark it modified in this context.
            var navigazioneTestata = ctx.NavigazioniTestate.Where(x => x.Brand_Id == brand.Id).AsNoTracking().FirstOrDefault();
            if (navigazioneTestata == null)
            {
                // A brand without a header gets a new one with a fresh Guid.
                navigazioneTestata = new Models.NavigazioneTestata()
                {
                    Id = Guid.NewGuid(),
                    Brand_Id = brand.Id,
                    LastUpdateVersion = brand.LastUpdateVersion,
                };
            }
            // Applied to both found and new headers, so the queued header carries the brand's
            // current version.
            navigazioneTestata.LastUpdateVersion = brand.LastUpdateVersion;
            CurrentExchange.NavigazioneTestata.Lista.Add(navigazioneTestata);

            //caricamento di tutti gli articoli perchè devo attribuire lo stesso dei fogli category
            var listaArticoli = ctx.Articoli.Where(x => x.RifBrand_Id == brand.Id && (x.Type == 0)).AsNoTracking().Distinct().ToDictionary(x => x.CodiceArticolo, x => x);
            // A null filter selects every row, sorted ascending by the Level column.
            var rows = datiBase.Select(null, "Level");
            // Counts the distinct values of the Part_Number flag, so the result is 0, 1 or 2
            // whatever the number of rows. For example, rows holding both true and false give 2.
            var numeroIterazioni = rows.Select(x => x.Field<bool>("Part_Number") == true).Distinct().Count();

            // The integer division happens before widening to double, so 2 gives 50 and 1 gives
            // 100. The 0 case is guarded to avoid dividing by zero.
            double percentualeAvanzamento = numeroIterazioni == 0 ? 0 : 100 / numeroIterazioni;
            var numeroRigaInCorso = 0;

            // Starts at level 1 with null for the two following arguments. numeroRigaInCorso is
            // passed by ref, so its final value decides the return code.
            cycleOnRows(CurrentExchange, rows, centriRicambi, navigazioneTestata, listaArticoli, brand.LastUpdateVersion.GetValueOrDefault(),
                ctx, 1, null, null, ref numeroRigaInCorso, jobId, percentualeAvanzamento);

            #endregion navigazione
            // The end entries mirror the start entries: the job entry is written only with a job
            // id, the general entry always.
            if (jobId != null)
            {

                new DataExchangeWriteLog(jobId)
                {
                    ErrorID = (int)iQuoteResources.DataExchangeJobError.GenericError,
                    ProcessName = DataExchangeType.CategoryCentroRicambio.ToString(),
                    ErrorMessage = iQuoteResources.Messaggi.AvanzamentoImportDatiBaseTerminato
                }.save();
            }
            new DataExchangeWriteLog()
            {
                ErrorID = (int)iQuoteResources.DataExchangeJobError.GenericError,
                ProcessName = DataExchangeType.CategoryCentroRicambio.ToString(),
                ErrorMessage = iQuoteResources.Messaggi.AvanzamentoImportDatiBaseTerminato

            }.save();
            // Maps any non-zero counter to 1, and a zero counter to 0.
            if (numeroRigaInCorso != 0) { return 1; } else return numeroRigaInCorso;
        }
    }
}
