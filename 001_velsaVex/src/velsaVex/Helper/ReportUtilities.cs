/*
 * Helper routines that feed the report layer. They collect localized labels, build a table that
 * maps configuration keys to unit-of-measure ids, and look up a single unit. They also build
 * either an offer report or a users report. Each routine that returns data creates its own
 * controller for the given tenant. The offer report uses the Utils instance passed to the
 * constructor, so that instance must already carry ReportPreferences. Most methods swallow
 * exceptions and return null instead.
 */
using velsaVex.Controllers;
using velsaVex.Models;
using iQuoteReport.Report;
using iQuoteReport.Structure;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using static iQuoteReport.Structure.OffertaReport;

namespace velsaVex.Helper
{
    public class ReportUtilities
    {
        private OffertaTestata OfferDAta;
        Utils Utils;

        public ReportUtilities(Utils reportUtils, OffertaTestata ot = null)
        {
            OfferDAta = ot;
            Utils = reportUtils;
        }

        /// <summary>
        /// Labels for the report body come first, followed by the legend labels. A controller
        /// result of any type other than an OK list is skipped silently, so this can return an
        /// empty or partial list. Null is returned only when an exception is thrown.
        /// </summary>
        public List<ValoreLocalizzato> RetrieveLabelReport(string tenantName)
        {
            try
            {
                List<ValoreLocalizzato> resultEts = new List<ValoreLocalizzato>();
                ValoreLocalizzatoController controller = new ValoreLocalizzatoController(tenantName);
                var resReport = controller.RetrieveEtichetteForReport();
                
                if(resReport is System.Web.Http.Results.OkNegotiatedContentResult<List<ValoreLocalizzato>> )
                {
                    var model = (System.Web.Http.Results.OkNegotiatedContentResult<List<ValoreLocalizzato>>)resReport;
                    resultEts.AddRange(model.Content);
                }

                var resForLegend = controller.RetrieveEtichetteForLegend();
                if (resForLegend is System.Web.Http.Results.OkNegotiatedContentResult<List<ValoreLocalizzato>>)
                {
                    var model = (System.Web.Http.Results.OkNegotiatedContentResult<List<ValoreLocalizzato>>)resForLegend;
                    resultEts.AddRange(model.Content);
                }
                return resultEts;
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// The list starts with fixed keys mapped to hard-coded unit ids; several keys share the
        /// same id. After that, one entry is added for each property record that has a unit, keyed
        /// by the property id as a string.
        /// </summary>
        public List<ConfigurazioneUnitaMisuraItem> RetrieveUnitaMisuraDefault()
        {
            List<ConfigurazioneUnitaMisuraItem> unitamisura = new List<ConfigurazioneUnitaMisuraItem>();
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "fabbMaterila", Valore = Guid.Parse("a65ba14c-eab1-4f05-87ff-c7063ee8c029") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "fabbLavoro", Valore = Guid.Parse("a65ba14c-eab1-4f05-87ff-c7063ee8c029") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "fabbolavorazione", Valore = Guid.Parse("a65ba14c-eab1-4f05-87ff-c7063ee8c029") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "fabbMateriale", Valore = Guid.Parse("a65ba14c-eab1-4f05-87ff-c7063ee8c029") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "professioneLavoro", Valore = Guid.Parse("a65ba14c-eab1-4f05-87ff-c7063ee8c029") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "professioneservizio", Valore = Guid.Parse("a65ba14c-eab1-4f05-87ff-c7063ee8c029") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "colore-materialepreverniciato", Valore = Guid.Parse("a59df07d-0ac4-4daf-8c22-993a4d8d253b") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "colore-componentestampati", Valore = Guid.Parse("a59df07d-0ac4-4daf-8c22-993a4d8d253b") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "materialeSupplementare-componenteStampato", Valore = Guid.Parse("a07028a7-98d4-4f84-8f17-053e29da6e09") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "materialeSupplementare-marcatura", Valore = Guid.Parse("a07028a7-98d4-4f84-8f17-053e29da6e09") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "materialeSupplementare-Imballo", Valore = Guid.Parse("38019da0-91d4-4a59-87a6-90a587f728a3") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "materialeSupplementare-ImballoFinale", Valore = Guid.Parse("38019da0-91d4-4a59-87a6-90a587f728a3") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "materialeSupplementare-accessorioProdotto", Valore = Guid.Parse("38019da0-91d4-4a59-87a6-90a587f728a3") });
            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = "materialeSupplementare-extra", Valore = Guid.Parse("b664e521-333a-4ac6-822c-98add0df2f5d") });

            // If Utils or its ReportPreferences is null, the controller is created with a null
            // tenant name.
            var prop = new ProprietaController(Utils?.ReportPreferences?.TenantName).GetRecords().ToArray();
            if (prop != null)
            {
                if (prop.Count() > 0)
                {
                    foreach (var i in prop)
                    {
                        if (i.Um != null)
                        {
                            unitamisura.Add(new ConfigurazioneUnitaMisuraItem { Chiave = i.Id.ToString(), Valore = i.Um.Id });
                        }
                    }
                }
            }


            return unitamisura;
        }


        /// <summary>
        /// Returns the first unit whose Id equals idMisura. A null idMisura matches no record. A
        /// missing record or any exception both give null.
        /// </summary>
        public UnitaMisura GetUnitaMisuraFromId(Guid? idMisura, string tenantName)
        {
            try
            {
                UnitaMisuraController unitaMisuraCtrl = new UnitaMisuraController(tenantName);
                return unitaMisuraCtrl.GetRecords().FirstOrDefault(f => f.Id == idMisura);
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// A report is built only when the type is Offerta; every other report type returns null.
        /// Data is always loaded with the language code "it". The date is written to the shared
        /// Utils object, not to the report object.
        /// </summary>
        public RptOffertaTestata CreateReportWeb(PreferenzeReport PreferenzeReport, OffertaTestata ot, bool showPrices, bool showCosts, bool showMargins, DateTime printDate)
        {
            try
            {
                RptOffertaTestata xtraReport = null;
                if (PreferenzeReport.TipoReport == TipoReport.Offerta)
                {
                    OffertaReport oReport = new OffertaReport(Utils);
                    oReport.LoadDataSource(ot, "it", PreferenzeReport, showPrices, showCosts, showMargins);
                    Utils.OffertaReportChoosenDateTime = printDate;

                    // The font comes from Utils.ReportPreferences, not from the PreferenzeReport
                    // argument. A null font becomes an empty string.
                    oReport.Report.ExportOptions.Pdf.NeverEmbeddedFonts = Utils.ReportPreferences.SettingsOfferta.Font ?? "";
                    xtraReport = oReport.Report;
                }

                return xtraReport;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Loads the given users into a new users report and returns its report object. Any
        /// failure, including a null list if LoadDataSource rejects it, yields null.
        /// </summary>
        public RptUsers CreateReportWebUsers(List<LoginUser> users)
        {
            try
            {
                UsersReport uReport = new UsersReport();
                uReport.LoadDataSource(users);
                return uReport.Report;
            }
            catch { }
            return null;
        }


    }
}
