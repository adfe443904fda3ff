/*
 * Deletes an article's connection configurations, either whole or only the detail rows for one
 * connection type. The four entry points hand an article id, and optionally a connection id, to
 * DeleteConfigurazioni. DeleteConfigurazioni loads the article's configurations through
 * QueryConfigurazioni, scoped by the user's log name and the workgroup description. Every method
 * catches any exception and writes a log entry with its own error ID instead of rethrowing, so
 * callers never see a failure.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web.Http;

namespace velsaVex.Controllers
{
    public partial class AllacciamentoConfigurazioneController : ControllerBase<AllacciamentoConfigurazione>
    {

        #region [ DeleteForArticoli ]

        /// <summary>
        /// Because DeleteConfigurazioni logs its own errors, a failure for one pair does not stop
        /// the loop from handling the next pair.
        /// </summary>
        internal void DeleteForArticoli(List<AllacciamentoArticolo> Allacciamenti, LoginUser LoggedUser, Workgroup Workgroup)
        {
            try
            {
                foreach (AllacciamentoArticolo item in Allacciamenti)
                {
                    DeleteConfigurazioni(item.Articolo.Id, item.Allacciamento.Id, LoggedUser, Workgroup);
                }
            }
            catch (Exception err) { DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 5287, ErrorMessage = err.Message }; log.WriteLogEntry(); }
        }

        #endregion [ DeleteForArticoli ]

        #region [ DeleteForArticolo ]

        internal void DeleteForArticolo(Guid articoloId, LoginUser LoggedUser, Workgroup Workgroup)
        {
            try
            {
                // A null connection id makes DeleteConfigurazioni delete every configuration of
                // the article whole, not just some detail rows.
                DeleteConfigurazioni(articoloId, null, LoggedUser, Workgroup);
            }
            catch (Exception err) { DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 5354, ErrorMessage = err.Message }; log.WriteLogEntry(); }
        }

        #endregion [ DeleteForArticolo ]

        #region [ ManageAllacciamentoConfigurazione  ]

        internal void ManageAllacciamentoConfigurazione(Guid articoloId, Guid TipoAllacciamentoId, LoginUser LoggedUser, Workgroup Workgroup)
        {
            try
            {
                DeleteConfigurazioni(articoloId, TipoAllacciamentoId, LoggedUser, Workgroup);
            }
            catch (Exception err) { DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 5357, ErrorMessage = err.Message }; log.WriteLogEntry(); }
        }

        #endregion [ ManageAllacciamentoConfigurazione  ]

        #region [ ManageAllacciamentoConfigurazione  ]

        /// <summary>
        /// The connection id comes from the stored AllacciamentoArticolo found by the passed
        /// object's Id, not from the passed object's own Allacciamento.
        /// </summary>
        internal void ManageAllacciamentoConfigurazione(Guid articoloId, AllacciamentoArticolo allacciamento, LoginUser LoggedUser, Workgroup Workgroup)
        {
            try
            {
                Guid? allacciamentoId = db.AllacciamentoArticolo.Include(a => a.Allacciamento).FirstOrDefault(a => a.Id == allacciamento.Id)?.Allacciamento?.Id;
                // The null check matters: if no stored row or linked connection is found and null
                // were passed on, every configuration of the article would be deleted instead of
                // none.
                if (allacciamentoId != null) DeleteConfigurazioni(articoloId, allacciamentoId, LoggedUser, Workgroup);
            }
            catch (Exception err) { DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 5686, ErrorMessage = err.Message }; log.WriteLogEntry(); }
        }

        #endregion [ ManageAllacciamentoConfigurazione  ]

        #region [ DeleteConfigurazioni ]

        /// <summary>
        /// With a connection id, deletes only the detail rows for that connection, and deletes the
        /// whole configuration only when those rows were all of its details.
        /// </summary>
        internal void DeleteConfigurazioni(Guid articoloId, Guid? TipoAllacciamentoId, LoginUser LoggedUser, Workgroup Workgroup)
        {
            try
            {
                List<AllacciamentoConfigurazione> AllacciamentoConfigurazioneList = QueryConfigurazioni(articoloId, LoggedUser?.LogName, Workgroup?.Descrizione).ToList();
                // Keeps only configurations that have at least one detail for the given
                // connection.
                if (TipoAllacciamentoId != null) AllacciamentoConfigurazioneList = AllacciamentoConfigurazioneList.Where(x => x.Dettaglio.Any(c => c.Allacciamento.Id == (Guid)TipoAllacciamentoId)).ToList();
                // With no connection id, each configuration is deleted whole and the method
                // returns before the per-detail cleanup.
                if (TipoAllacciamentoId == null) { foreach (AllacciamentoConfigurazione AllacciamentoConfigurazione in AllacciamentoConfigurazioneList) DeleteAllacciamentoConfigurazione(AllacciamentoConfigurazione.Id); return; }

                // The helper controllers are built for the same tenant as this controller's
                // context, so their deletes hit the same tenant data.
                AllacciamentoConfigurazioneDettaglioController AllacciamentoConfigurazioneDettaglioController = new AllacciamentoConfigurazioneDettaglioController(db.CurrentTenant?.Descrizione);
                ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController = new ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController(db.CurrentTenant?.Descrizione);
                ValoreLocalizzatoController ValoreLocalizzatoController = new ValoreLocalizzatoController(db.CurrentTenant?.Descrizione);
                foreach (AllacciamentoConfigurazione AllacciamentoConfigurazione in AllacciamentoConfigurazioneList)
                {
                    int AllacciamentoConfigurazioneCheckCount = AllacciamentoConfigurazione.Dettaglio.Count();
                    bool TuttiStatiChecked = false;
                    List<AllacciamentoConfigurazioneDettaglio> AllacciamentoConfigurazioneDettaglioList = AllacciamentoConfigurazione.Dettaglio.Where(c => c.Allacciamento.Id == TipoAllacciamentoId).ToList();
                    // For example, a configuration with 3 details, 2 of them for this connection,
                    // gives false: those 2 are removed and the configuration stays. If all 3
                    // match, it gives true and the configuration itself is deleted after its
                    // details.
                    TuttiStatiChecked = (AllacciamentoConfigurazioneCheckCount == AllacciamentoConfigurazioneDettaglioList.Count);

                    foreach (AllacciamentoConfigurazioneDettaglio Dettaglio in AllacciamentoConfigurazioneDettaglioList)
                    {
                        foreach (ProprietaIstanzaAllacciamentoConfigurazioneDettaglio Proprieta in Dettaglio.Proprieta)
                        {
                            ProprietaIstanzaAllacciamentoConfigurazioneDettaglioController.DeleteRecord(Proprieta.Id);
                            // String-typed properties also own a localized value record, so that
                            // record is deleted along with the property.
                            if (Proprieta.ValueType == ValueTypes.TypeString) ValoreLocalizzatoController.DeleteRecord(Proprieta.StrValue.Id);
                        }

                        // The detail is deleted only after its properties and their localized
                        // values have been deleted.
                        AllacciamentoConfigurazioneDettaglioController.DeleteRecord(Dettaglio.Id);
                    }
                    if (TuttiStatiChecked) DeleteAllacciamentoConfigurazione(AllacciamentoConfigurazione.Id);
                }
            }
            catch (Exception err) { DataExchange.DataExchangeWriteLog log = new DataExchange.DataExchangeWriteLog() { ErrorID = 5358, ErrorMessage = err.Message }; log.WriteLogEntry(); }
        }

        #endregion [ DeleteConfigurazioni ]
    }
}
