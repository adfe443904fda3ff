/*
 * Supplies the data behind printed quotes: the list of print templates a user can pick, a fully
 * prepared quote ready for rendering, and small lookups of localized texts and quote dates.
 * RetrievePrintTemplate merges the templates stored for a user and workgroup with two built-in
 * models: Classic, built from default RptOffertaSettings, and Compact, built by GetCompactModel
 * from a report layout embedded in the assembly. GetOffertaConRigheNew loads a quote through
 * OffertaTestataController. Then, inside one IQuoteContext, it swaps each referenced Informazione
 * for one whose descriptions hold only the quote's language, and it attaches photos to the quote's
 * rows. GetInformazioni, GetInformazioneValore and GetDataOfferta each create their own
 * IQuoteContext, and ReadFully is a standalone stream helper.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.Enums;
using iQuoteReport;
using static iQuoteReport.Structure.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Web.Http;
using System.Web.UI.WebControls;

namespace velsaVex.BLL
{
    /// <summary>
    /// DataObject from System.ComponentModel marks the class so design-time data source tools can
    /// list it; the class has no instance fields, so every instance behaves the same.
    /// </summary>
    [DataObject]
    public class PrintTemplateBLL
    {

        /// <summary>
        /// Same text as the Codice given to the built-in Classic template in RetrievePrintTemplate.
        /// </summary>
        public const string IQUOTECLASSICMODEL = "Classic";
        public const string IQUOTECOMPACTMODEL = "Compact";
        /// <summary>
        /// Same value that GetCompactModel parses into the Compact template's Id, so the built-in
        /// Compact entry always carries this Guid and can be recognised by it.
        /// </summary>
        public const string IQUOTECOMPACTGUID = "804D64B1-68F3-46D3-9E5E-C72CF651A954";
        public PrintTemplateBLL() { }

        /// <summary>
        /// Recupera i report configurati per l'utente e aggiunge il modello predefinito
        /// </summary>
        /// <param name="UserId">Id utente</param>
        /// <returns></returns>
        public List<PreferenzeReport> RetrievePrintTemplate(Guid UserId, Guid WorkgroupId, int TemplateType)
        {
            // Loads the templates saved for this workgroup and user. The returned list is then
            // changed in place by the two inserts below, so it must be a mutable list.
            PreferenzeReportController PreferenzeReportController = new PreferenzeReportController();
            // TemplateType is cast straight to TipoReport, so an int with no matching enum member
            // is passed on as that bare numeric value.
            List<PreferenzeReport> LstPreferenzeReport = PreferenzeReportController.RetrievePreferenzeReport(WorkgroupId, UserId, (TipoReport)TemplateType);

            //Crea il modello Predefinito di iQuote

            RptOffertaSettings iQuoteClassicReportOfferte = new RptOffertaSettings();
            // The Classic model has no ReportFile, only the XML of a default RptOffertaSettings.
            // It is typed Offerta whatever TemplateType was requested.
            PreferenzeReport DefaultReport = new PreferenzeReport
            {
                Codice = "Classic",
                XmlParse = iQuoteClassicReportOfferte.WriteXmlDb(),
                TipoReport = TipoReport.Offerta
            };
            // Inserting at 0 and then at 1 keeps Classic first and Compact second. Stored
            // templates shift to start at index 2; for example, three stored templates end up at
            // indexes 2, 3 and 4 of a five-item list.
            LstPreferenzeReport.Insert(0, DefaultReport);
            LstPreferenzeReport.Insert(1, GetCompactModel());

            // Restituisce la lista con il modello predefinito inserito in testa all'elenco
            return LstPreferenzeReport;
        }
        /// <summary>
        /// Builds the Compact template from scratch on every call. It reads the embedded report
        /// layout and pairs it with settings that override two colours and the page-break flag. It
        /// also sets a fixed Id, so each call yields an equivalent new object with the same
        /// identity. Being static, it works without a PrintTemplateBLL instance.
        /// </summary>
        public static PreferenzeReport GetCompactModel()
        {
            // Ottieni l'assembly corrente
            Assembly assembly = Assembly.GetExecutingAssembly();

            // Nome completo della risorsa incorporata
            string resourceName = "velsaVex.BLL.RPO.Compact.rpx";

            // Assigned inside the using blocks. Any failure while reading the resource throws out
            // of the method, so by the time the object initializer below runs, the file is always
            // set.
            ByteArrayFile rpxTemplateFile;
            // Recupero risorsa incorporata come stream
            using (Stream resourceStream = assembly.GetManifestResourceStream(resourceName))
            {

                // Copying into a MemoryStream and calling ToArray yields an array sized exactly to
                // the resource, whatever its length. Both streams are disposed by the using blocks
                // before the array is used.
                using (var ms = new MemoryStream())
                {
                    resourceStream.CopyTo(ms);
                    byte[] bytes = ms.ToArray();
                    // The name is fixed to "Compact.rpx" and becomes ReportFileName below,
                    // independent of the manifest resource name.
                    rpxTemplateFile = new ByteArrayFile
                    {
                        Body = bytes,
                        Name = "Compact.rpx"
                    };
                }
            }
            // Starts from default settings and changes three values only; everything else keeps
            // the same RptOffertaSettings defaults the Classic model serializes.
            RptOffertaSettings iQuoteCompactReportOfferte = new RptOffertaSettings();
            // Both colour strings are read from StringTable entries looked up by numeric id, so
            // the Compact colours follow that table's content rather than literals written here.
            iQuoteCompactReportOfferte.ColoreSfondoTitoliHex = ArticleImport.StringTable.GetParameterName(1169224);
            iQuoteCompactReportOfferte.ColoreLineaHex = ArticleImport.StringTable.GetParameterName(1169243);
            // The page-break flag is switched off for Compact only; Classic keeps whatever value
            // RptOffertaSettings starts with.
            iQuoteCompactReportOfferte.HasInterruzionePaginaPosizione = false;
            // Unlike Classic, this entry carries both the layout bytes with their file name and
            // the settings XML.
            PreferenzeReport CompactReport = new PreferenzeReport
            {
                Codice = "CompactModel",
                ReportFile = rpxTemplateFile?.Body,
                ReportFileName = rpxTemplateFile?.Name,
                XmlParse = iQuoteCompactReportOfferte.WriteXmlDb(),
                TipoReport = TipoReport.Offerta,
                Id = Guid.Parse("804D64B1-68F3-46D3-9E5E-C72CF651A954")
            };

            return CompactReport;
        }

        /// <summary>
        /// Returns the quote identified by OffertaTestataId, as seen by User, with its descriptive
        /// texts resolved for the quote's language and row photos attached. It returns null when no
        /// quote content comes back. All lookups share one IQuoteContext that is disposed when the
        /// using block ends, so the caller receives entities whose context is already closed.
        /// </summary>
        public OffertaTestata GetOffertaConRigheNew(Guid OffertaTestataId, Guid User, string tenantName)
        {

            #region  RigaOfferta ciclo su righe - 

            OffertaTestata offerta = null;

            using (IQuoteContext context = new IQuoteContext())
            {
                // The tenant is matched by description, ignoring case. Its currency rows, loaded
                // with Valuta included, are then passed to GetOffertaTestata as the selection
                // argument.
                Tenant theTenant = context.Tenants.FirstOrDefault(x => x.Descrizione.Equals(tenantName, StringComparison.OrdinalIgnoreCase));

                //recupera l'offerta richiesta 
                List<TenantValuta> selection = context.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Id == theTenant.Id).ToList();

                // IQuoteContext.UnitaMisuraProgramma is static and shared by every caller. It is
                // filled only by the first call that finds it null and is reused afterwards. The
                // controller is disposed right after, whether or not it was used.
                UnitaMisuraController unitamisuraController = new UnitaMisuraController();
                if (IQuoteContext.UnitaMisuraProgramma == null)
                    IQuoteContext.UnitaMisuraProgramma = unitamisuraController.GetAll();
                unitamisuraController.Dispose();

                offerta = null;

                // The controller answers with an IHttpActionResult, so the quote can be taken only
                // from an OkNegotiatedContentResult of OffertaTestata; any other result type
                // leaves offerta null.
                IHttpActionResult result = new OffertaTestataController().GetOffertaTestata(OffertaTestataId, User, false, null, String.Empty, false, true, selection);
                if (result is System.Web.Http.Results.OkNegotiatedContentResult<velsaVex.Models.OffertaTestata>)
                {
                    var okResult = (System.Web.Http.Results.OkNegotiatedContentResult<velsaVex.Models.OffertaTestata>)result;
                    // A success result whose content is null is handled the same as any other
                    // failure.
                    if (okResult.Content != null)
                    {
                        offerta = okResult.Content;

                    }
                }
                // Leaving here skips all enrichment; the using block still disposes the context.
                if (offerta == null)
                    return null;
                //Trovo le informazioni per ogni costo aggiuntivo inserito in offerta
                foreach (CostoAggiuntivo ctAgg in offerta.CostiAggiuntivi)
                {
                    // Each extra cost that has a linked Informazione gets it replaced by the
                    // entity loaded from this context with Descrizione included. Its localized
                    // texts are then narrowed to the quote's language. Costs without a linked
                    // Informazione are left as they are.
                    if (ctAgg.Descrizione_Informazione != null)
                    {
                        ctAgg.Descrizione_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == ctAgg.Descrizione_Informazione.Id);

                        // FindDescrizione gets the description's Id and the quote's language Id,
                        // with the same two flags as every other call here, so all texts in this
                        // method are resolved by one rule.
                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(ctAgg.Descrizione_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            // Replacing Descrizioni with a one-item list leaves the report with
                            // only the text in the quote's language. When nothing is found, the
                            // collection keeps whatever it held after loading.
                            ctAgg.Descrizione_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                #region Trova le info dell'offerta
                // Every block in this region applies the same rule to one quote field. The linked
                // Informazione is reloaded and narrowed to the quote's language only when the
                // free-text field is null or empty and an Informazione is linked. When the text is
                // filled in, the linked Informazione stays exactly as GetOffertaTestata returned
                // it.
                if (string.IsNullOrEmpty(offerta.DefAlimentazione))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefAlimentazione_Informazione != null)
                    {
                        offerta.DefAlimentazione_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefAlimentazione_Informazione.Id);

                        // offerta.RifLanguage.Id is the language used for every lookup in this
                        // method, so each field is resolved in the same language as the quote.
                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefAlimentazione_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefAlimentazione_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }
                // Same rule as above, applied to the commercial-terms field and its linked
                // Informazione.
                if (string.IsNullOrEmpty(offerta.DefCommerciale))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefCommerciale_Informazione != null)
                    {
                        offerta.DefCommerciale_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefCommerciale_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefCommerciale_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefCommerciale_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }
                // Same rule, applied to the delivery field; each block is independent, so any mix
                // of typed and linked fields can appear on one quote.
                if (string.IsNullOrEmpty(offerta.DefConsegna))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefConsegna_Informazione != null)
                    {
                        offerta.DefConsegna_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefConsegna_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefConsegna_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefConsegna_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefConsulente))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefConsulente_Informazione != null)
                    {
                        offerta.DefConsulente_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefConsulente_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefConsulente_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefConsulente_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefGaranzia))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefGaranzia_Informazione != null)
                    {
                        offerta.DefGaranzia_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefGaranzia_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefGaranzia_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefGaranzia_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefImballo))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefImballo_Informazione != null)
                    {
                        offerta.DefImballo_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefImballo_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefImballo_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefImballo_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefInstallazione))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefInstallazione_Informazione != null)
                    {
                        offerta.DefInstallazione_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefInstallazione_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefInstallazione_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefInstallazione_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefLavoroRichiesto))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefLavoroRichiesto_Informazione != null)
                    {
                        offerta.DefLavoroRichiesto_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefLavoroRichiesto_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefLavoroRichiesto_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefLavoroRichiesto_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefOneriBancari))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefOneriBancari_Informazione != null)
                    {
                        offerta.DefOneriBancari_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefOneriBancari_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefOneriBancari_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefOneriBancari_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefOperatore))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefOperatore_Informazione != null)
                    {
                        offerta.DefOperatore_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefOperatore_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefOperatore_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefOperatore_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefPagamento))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefPagamento_Informazione != null)
                    {
                        offerta.DefPagamento_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefPagamento_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPagamento_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefPagamento_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                // Custom fields 1 to 4 come in pairs: a label (..._Etichetta with
                // ..._InfoEtichetta) and a value (DefPersonalizzN with ..._Informazione). The two
                // are resolved independently, so a typed label can sit beside a value taken from
                // an Informazione, and the other way round.
                if (string.IsNullOrEmpty(offerta.DefPersonalizz1_Etichetta))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefPersonalizz1_InfoEtichetta != null)
                    {
                        offerta.DefPersonalizz1_InfoEtichetta = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefPersonalizz1_InfoEtichetta.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz1_InfoEtichetta.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefPersonalizz1_InfoEtichetta.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefPersonalizz1))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefPersonalizz1_Informazione != null)
                    {
                        offerta.DefPersonalizz1_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefPersonalizz1_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz1_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefPersonalizz1_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                // Second custom field, label first and then value, in the same order as the first.
                if (string.IsNullOrEmpty(offerta.DefPersonalizz2_Etichetta))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefPersonalizz2_InfoEtichetta != null)
                    {
                        offerta.DefPersonalizz2_InfoEtichetta = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefPersonalizz2_InfoEtichetta.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz2_InfoEtichetta.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefPersonalizz2_InfoEtichetta.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefPersonalizz2))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefPersonalizz2_Informazione != null)
                    {
                        offerta.DefPersonalizz2_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefPersonalizz2_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz2_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefPersonalizz2_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefPersonalizz3_Etichetta))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefPersonalizz3_InfoEtichetta != null)
                    {
                        offerta.DefPersonalizz3_InfoEtichetta = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefPersonalizz3_InfoEtichetta.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz3_InfoEtichetta.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefPersonalizz3_InfoEtichetta.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefPersonalizz3))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefPersonalizz3_Informazione != null)
                    {
                        offerta.DefPersonalizz3_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefPersonalizz3_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz3_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefPersonalizz3_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefPersonalizz4_Etichetta))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefPersonalizz4_InfoEtichetta != null)
                    {
                        offerta.DefPersonalizz4_InfoEtichetta = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefPersonalizz4_InfoEtichetta.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz4_InfoEtichetta.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefPersonalizz4_InfoEtichetta.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefPersonalizz4))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefPersonalizz4_Informazione != null)
                    {
                        offerta.DefPersonalizz4_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefPersonalizz4_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPersonalizz4_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefPersonalizz4_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefPorto))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefPorto_Informazione != null)
                    {
                        offerta.DefPorto_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefPorto_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefPorto_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefPorto_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefResa))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefResa_Informazione != null)
                    {
                        offerta.DefResa_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefResa_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefResa_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefResa_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefRicambistica))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefRicambistica_Informazione != null)
                    {
                        offerta.DefRicambistica_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefRicambistica_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefRicambistica_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefRicambistica_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefSupervisione))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefSupervisione_Informazione != null)
                    {
                        offerta.DefSupervisione_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefSupervisione_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefSupervisione_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefSupervisione_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefTipoPrezzo))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefTipoPrezzo_Informazione != null)
                    {
                        offerta.DefTipoPrezzo_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefTipoPrezzo_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefTipoPrezzo_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefTipoPrezzo_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.DefTrasporto))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.DefTrasporto_Informazione != null)
                    {
                        offerta.DefTrasporto_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.DefTrasporto_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.DefTrasporto_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.DefTrasporto_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                if (string.IsNullOrEmpty(offerta.Defvalidita))
                {
                    //Se non ho inserito la descrizione documentale allora prendo quella dell'informazione associata
                    if (offerta.Defvalidita_Informazione != null)
                    {
                        offerta.Defvalidita_Informazione = context.Informazioni.Include(x => x.Descrizione).FirstOrDefault(x => x.Id == offerta.Defvalidita_Informazione.Id);

                        ValoreLocalizzatoDescrizione descrtemp = ValoreLocalizzatoDescrizioneController.FindDescrizione(offerta.Defvalidita_Informazione.Descrizione.Id, offerta.RifLanguage.Id, false, true, context);
                        if (descrtemp != null)
                        {
                            offerta.Defvalidita_Informazione.Descrizione.Descrizioni = new List<ValoreLocalizzatoDescrizione> { descrtemp };
                        }
                    }
                }

                #endregion


                #region ciclo sulle righe offerta

                OffertaRigaController offertarigacontroller = new OffertaRigaController();

                // Row pass: each row gets its additions loaded, a back reference to the quote and,
                // when its article has a photo, a photo path and possibly an Image.
                foreach (OffertaRiga riga in offerta.Righe)
                {

                    // LoadAggiunteRiga receives the whole AggiunteTipoRiga set of this context; it
                    // runs while the context is still open.
                    riga.LoadAggiunteRiga(context.AggiunteTipoRiga);

                    riga.RifIdOfferta = offerta;
                    // RifIdOfferta was set to the non-null offerta on the previous line, so
                    // RifIdOfferta_Id always ends up equal to offerta.Id.
                    riga.RifIdOfferta_Id = (riga.RifIdOfferta == null) ? null : offerta.Id;



                    #region Inserimento dell' immagine tra i dati della riga da stampare


                    // All three parts must be present; if any is missing, RptPhotoPath and Picture
                    // are left unchanged for that row.
                    if (riga.RifArticolo != null && riga.RifArticolo.LibraryFolder != null && riga.RifArticolo.Filephoto != null)
                    {
                        // Folder and photo name are joined with Path.Combine, so folder "A" and
                        // file "b.jpg" give "A\b.jpg". If Filephoto is itself a rooted path,
                        // Path.Combine returns it alone. TrimTenantPath for the Pictures category
                        // is then applied to the joined path.
                        var theFileInformations = new FileInformations { FileName = FileCategory.Pictures.TrimTenantPath(System.IO.Path.Combine(riga.RifArticolo.LibraryFolder, riga.RifArticolo.Filephoto)), FileCategory = Enums.FileCategory.Pictures };

                        // A MediaController is created and disposed for each row that has a photo.
                        using (var theControllerMedia = new MediaController())
                        {
                            riga.RptPhotoPath = theControllerMedia.GetFileUrl(theFileInformations, null, 300);
                        }
                        // Any failure while loading the picture is swallowed, so one unreadable or
                        // invalid image does not stop the remaining rows. Image.FromFile reports a
                        // file that is not a valid image with an OutOfMemoryException, which is
                        // caught here as well.
                        try
                        {
                            // File.Exists returns false for anything that is not an existing local
                            // file, including a URL or null. In that case Picture stays unset,
                            // while RptPhotoPath keeps the value GetFileUrl returned.
                            if (System.IO.File.Exists(riga.RptPhotoPath))
                            {
                                // Image.FromFile keeps the file open for as long as the returned
                                // Image lives.
                                riga.Picture = System.Drawing.Image.FromFile(riga.RptPhotoPath);

                            }
                        }
                        catch (Exception)
                        {
                            //Trap dell'errore                                 
                        }
                    }
                    #endregion Inserimento dell' immagine tra i dati della riga da stampare

                }
                #endregion ciclo sulle righe offerta
            }
            #endregion RigaOfferta ciclo su righe - 
            // Null only when GetOffertaTestata gave no usable content; otherwise the same quote
            // object, enriched in place.
            return offerta;
        }

        /// <summary>
        /// Reads from the stream's current position to its end and returns every byte read. The
        /// stream is neither rewound nor disposed; both stay with the caller.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            // Read may return fewer bytes than asked, so only the count actually read is written.
            // A 40,000-byte stream whose reads fill the 16,384-byte buffer takes 16,384, 16,384
            // and 7,232 bytes, and the next read of 0 ends the loop.
            byte[] buffer = new byte[16 * 1024];
            using (var ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                // ToArray copies exactly the bytes written, so the result is never padded to the
                // buffer size; an empty stream gives an empty array.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Recupera le descrizioni nella lingua scelta, a partire dai campi immessi direttamente in Offerta, o dai campi nelle Informazioni selezionate
        /// </summary>
        /// <param name="IdInfo"></param>
        /// <param name="Lingua"></param>
        public List<ValoreLocalizzato> GetInformazioni(List<Guid> IdInfo, Guid Lingua)
        {
            // Returns one ValoreLocalizzato per input Guid, in input order. Duplicate Guids
            // produce duplicate entries, and an empty IdInfo gives an empty list.
            var valoreLocalizzato = new List<ValoreLocalizzato>();
            foreach (Guid info in IdInfo)
            {
                // The same Guid serves as the new object's Id and as the key passed to
                // FindDescrizione.
                var vloc = new ValoreLocalizzato()
                {
                    Id = info
                };
                // A new IQuoteContext is created for each id. The result is added as returned,
                // with no null test, so each Descrizioni list always holds exactly one element.
                ValoreLocalizzatoDescrizione descr = ValoreLocalizzatoDescrizioneController.FindDescrizione(info, Lingua, false, true, new IQuoteContext());
                vloc.Descrizioni = new List<ValoreLocalizzatoDescrizione>();
                vloc.Descrizioni.Add(descr);
                valoreLocalizzato.Add(vloc);
            }
            return valoreLocalizzato;
        }

        /// <summary>
        /// Recupera le descrizioni nella lingua scelta, a partire dai campi immessi direttamente in Offerta, o dai campi nelle Informazioni selezionate
        /// </summary>
        public string GetInformazioneValore(Guid? info, string valoreCustom, Guid Lingua)
        {
            // With no Informazione id, valoreCustom is returned as is, or an empty string when it
            // is null. With an id, valoreCustom is ignored and the description found for that id
            // and language is returned, or an empty string when none is found.
            if (info == null)
                return valoreCustom?.ToString() ?? ""; // inserito direttamente in offerta
            else // ho scelto da informazione
                return ValoreLocalizzatoDescrizioneController.FindDescrizione(info ?? Guid.Empty, Lingua, false, true, new IQuoteContext())?.Descrizione ?? "";
        }

        /// <summary>
        /// Returns one date of a quote as a short date string: DataOfferta when datarichiesta
        /// equals DataRichiesta.Offerta, and Datamodifica for any other value.
        /// </summary>
        public string GetDataOfferta(int datarichiesta, Guid OffertaId)
        {
            IQuoteContext theContext = new IQuoteContext();
            string query = "";
            if (datarichiesta == (int)DataRichiesta.Offerta)
                query = "SELECT DataOfferta FROM OffertaTestata WHERE id = {0}";
            else
                query = "SELECT Datamodifica FROM OffertaTestata WHERE id = {0}";
            // Entity Framework's SqlQuery turns the {0} placeholder into a parameter holding
            // OffertaId rather than pasting it into the text. With no matching row, FirstOrDefault
            // yields default(DateTime), which is then formatted like any other date.
            var data = theContext.Database.SqlQuery<DateTime>(query, OffertaId).FirstOrDefault();
            // ToShortDateString follows the culture of the current thread, so the day and month
            // order of the result depends on the request's culture.
            return data.ToShortDateString();
        }
    }
}
