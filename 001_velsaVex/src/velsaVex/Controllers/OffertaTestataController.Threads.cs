using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Thread CreazioneRigheDaCodiciArticoloInternal (route CreazioneRigheDaCodiciArticolo): one
        /// row of quantity 1 for each article code of ListaRighe, as child of the section SezioneId
        /// (at the bottom of the offer without it), made as ImportArticleCodes and
        /// CreazioneRigheDaCodiciArticoloInternalNew make them: from the offer's first price list
        /// that prices the code, else from the article of that list's brand, else a row holding
        /// only the code (Missingdata). ConnectionString names the tenant whose currencies price
        /// the rows. The thread ends with the codes no article matched, or null on failure.
        /// </summary>
        internal void CreazioneRigheDaCodiciArticoloInternal(Guid? ThreadId, string ConnectionString, List<string> ListaRighe, Guid OffertaTestataId, Guid UserId, string FileDwg, Guid? SezioneId)
        {
            try
            {
                if (SezioneId == Guid.Empty)
                    SezioneId = null;
                int ChildState = SezioneId != null ? 2 : 0;
                List<string> notFoundCodes = new List<string>();

                ListinoOfferta listinoOfferta = db.ListiniOfferte.Include(x => x.Listino.RifIdBrand).Include(x => x.ListinoCosto.RifIdBrand)
                    .Where(x => x.Offerta.Id == OffertaTestataId).OrderBy(x => x.Sort).FirstOrDefault();
                List<TenantValuta> valute = db.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Descrizione == ConnectionString).ToList();

                foreach (string codice in ListaRighe)
                {
                    if (HasListinoArticolo(codice, listinoOfferta, db))
                    {
                        BuildOfferRow(valute, OffertaTestataId, UserId, listinoOfferta.Id, codice, FileDwg, SezioneId, ChildState, 1, UserId, RowType.Item);
                    }
                    else
                    {
                        Guid idArticolo = FindArticoloId(codice, listinoOfferta?.Listino?.RifIdBrand ?? listinoOfferta?.ListinoCosto?.RifIdBrand, db);
                        if (idArticolo != Guid.Empty)
                        {
                            var rows = new List<OffertaRiga> { new OffertaRiga { Tipo = RowType.Item, RifArticolo = new Articolo { Id = idArticolo }, Quantita = 1 } };
                            BuildOfferRow(valute, OffertaTestataId, null, UserId, rows, SezioneId, ChildState, FileDwg, false);
                        }
                        else
                        {
                            OffertaRiga row = CreateOffertaRiga(OffertaTestataId, UserId, RowType.Item, SezioneId, ChildState, FileDwg, false);
                            row.Codice = codice;
                            row.Quantita = 1;
                            row.Missingdata = true;
                            db.SaveChanges();
                            notFoundCodes.Add(codice);
                        }
                    }
                    ThreadManagerController.IncrementMainProgress(ThreadId, 99d / ListaRighe.Count);
                }

                SyncOfferte(OffertaTestataId, false, true);
                ThreadManagerController.CompleteThread(ThreadId, notFoundCodes);
            }
            catch (ThreadAbortException)
            {
                new DataExchangeWriteLog() { ErrorID = 5284, ErrorMessage = String.Format("Thread terminato manualmente: {0}", ThreadManagerController.ThreadInfo.ThreadMethods.CreazioneRigheDaCodiciArticoloInternal.ToString()) }.WriteLogEntry();
                ThreadManagerController.CompleteThread(ThreadId, null);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 4946, ErrorMessage = ex.Message }.WriteLogEntry();
                ThreadManagerController.CompleteThread(ThreadId, null);
            }
        }
    }
}
