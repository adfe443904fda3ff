/*
 * Saves a whole set of model collections as one JSON document inside a zip archive and loads such
 * an archive back into the same object. The object holds one DataExchangeElement per model type,
 * and the parameterless constructor creates each one empty. WriteXml serializes the entire
 * instance with Json.NET on a large-stack worker thread into a temporary file. It then zips that
 * file either to disk or into a returned MemoryStream, with a '#'-joined archive comment. ReadXml
 * goes the other way: it extracts the JSON from the zip, deserializes it into a fresh instance and
 * hands that to CopyFrom, reporting progress in two steps of 0.5 and logging failures before
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using velsaVex.Controllers;
using velsaVex.Helper;
using Newtonsoft.Json;

namespace velsaVex.DataExchange
{
    public partial class DataExchange
    {
        /// <summary>
        /// Assigned only by the DataExchange(DataExchangeType) constructor; the parameterless
        /// constructor leaves it at the enum's default value.
        /// </summary>
        public DataExchangeType Type;
        /// <summary>
        /// Not assigned anywhere here, so it stays null unless a caller sets it or deserialization
        /// fills it.
        /// </summary>
        public Models.Brand Brand;

        /// <summary>
        /// Created empty by the constructor and serialized with the rest of the object, so any
        /// entries added before WriteXml travel inside the exported JSON.
        /// </summary>
        public Dictionary<Int64, Guid> tmpPqLingue;

        /// <summary>
        /// Each field below holds the exported records of one model type; together they form the
        /// body of the JSON document that WriteXml produces and ReadXml parses.
        /// </summary>
        public DataExchangeElement<Models.AdminMessage> AdminMessage;
        public DataExchangeElement<Models.Aggiornamenti> Aggiornamenti;
        public DataExchangeElement<Models.Allacciamento> Allacciamento;
        public DataExchangeElement<Models.AllacciamentoArticolo> AllacciamentoArticolo;
        public DataExchangeElement<Models.AllacciamentoConfigurazione> AllacciamentoConfigurazione;
        public DataExchangeElement<Models.AllacciamentoConfigurazioneDettaglio> AllacciamentoConfigurazioneDettaglio;
        public DataExchangeElement<Models.AllacciamentoDescrizione> AllacciamentoDescrizione;
        public DataExchangeElement<Models.AllacciamentoRigaOfferta> AllacciamentoRigaOfferta;
        public DataExchangeElement<Models.AllacciamentoSimbolo> AllacciamentoSimbolo;
        public DataExchangeElement<Models.AllacciamentoSimboloVisibility> AllacciamentoSimboloVisibility;
        public DataExchangeElement<Models.Allegato> Allegato;
        public DataExchangeElement<Models.Anagrafica> Anagrafica;
        public DataExchangeElement<Models.AnagraficaBanca> AnagraficaBanca;
        public DataExchangeElement<Models.AnagraficaContatto> AnagraficaContatto;
        public DataExchangeElement<Models.AnagraficaIndirizzo> AnagraficaIndirizzo;
        public DataExchangeElement<Models.Articolo> Articolo;
        public DataExchangeElement<Models.ArticoloBlocco> ArticoloBlocco;
        public DataExchangeElement<Models.ArticoloDescrizione> ArticoloDescrizione;
        public DataExchangeElement<Models.ArticoloDescrizioneOverridden> ArticoloDescrizioneOverridden;
        public DataExchangeElement<Models.ArticoloLegameAccessorio> ArticoloLegameAccessorio;
        public DataExchangeElement<Models.ArticoloTag> ArticoloTag;
        public DataExchangeElement<Models.Brand> Brands;
        public DataExchangeElement<Models.BrandManagement> BrandManagement;
        public DataExchangeElement<Models.CadHandleAllacciamento> CadHandleAllacciamento;
        public DataExchangeElement<Models.CadHandleRigaOfferta> CadHandleRigaOfferta;
        public DataExchangeElement<Models.Checkout> Checkout;
        public DataExchangeElement<Models.ConfigurazioneUnitaMisura> ConfigurazioneUnitaMisura;
        public DataExchangeElement<Models.CostoAggiuntivo> CostoAggiuntivo;
        public DataExchangeElement<Models.Country> Country;
        public DataExchangeElement<Models.CountryManagement> CountryManagement;
        public DataExchangeElement<Models.EulaHistory> EulaHistory;
        public DataExchangeElement<Models.FileHashTable> FileHashTable;
        public DataExchangeElement<Models.Grandezza> Grandezza;
        public DataExchangeElement<Models.Informazione> Informazione;
        public DataExchangeElement<Models.InformazioneVisibility> InformazioneVisibility;
        public DataExchangeElement<Models.Job> Job;
        public DataExchangeElement<Models.JobParameter> JobParameter;
        public DataExchangeElement<Models.JobType> JobType;
        public DataExchangeElement<Models.LicenseGroup> LicenseGroup;
        public DataExchangeElement<Models.LicenseUser> LicenseUser;
        public DataExchangeElement<Models.Lingua> Lingua;
        public DataExchangeElement<Models.Listino> Listino;
        public DataExchangeElement<Models.ListinoDescrizione> ListinoDescrizione;
        public DataExchangeElement<Models.ListinoManagement> ListinoManagement;
        public DataExchangeElement<Models.ListinoOfferta> ListinoOfferta;
        public DataExchangeElement<Models.Log> Log;
        public DataExchangeElement<Models.LogAccesso> LogAccesso;
        public DataExchangeElement<Models.LogBrandManagerOperation> LogBrandManagerOperation;
        public DataExchangeElement<Models.LoginStatistic> LoginStatistic;
        public DataExchangeElement<Models.LoginUser> LoginUser;
        public DataExchangeElement<Models.LoginUserPreferenzeReport> LoginUserPreferenzeReport;
        public DataExchangeElement<Models.Navigazione> Navigazione;
        public DataExchangeElement<Models.NavigazioneTestata> NavigazioneTestata;
        public DataExchangeElement<Models.OffertaRiga> OffertaRiga;
        public DataExchangeElement<Models.OffertaTestata> OffertaTestata;
        public DataExchangeElement<Models.Permesso> Permesso;
        public DataExchangeElement<Models.PermessoRuolo> PermessoRuolo;
        public DataExchangeElement<Models.PermessoUtente> PermessoUtente;
        public DataExchangeElement<Models.PermessoUtenteOfferta> PermessoUtenteOfferta;
        public DataExchangeElement<Models.PreferenzeLegendaAllacciamenti> PreferenzeLegendaAllacciamenti;
        public DataExchangeElement<Models.PreferenzeReport> PreferenzeReport;
        public DataExchangeElement<Models.PreferenzeUtente> PreferenzeUtente;
        public DataExchangeElement<Models.PrezzoListino> PrezzoListino;
        public DataExchangeElement<Models.Proprieta> Proprieta;
        public DataExchangeElement<Models.ProprietaAllacciamento> ProprietaAllacciamento;
        public DataExchangeElement<Models.ProprietaAnagrafica> ProprietaAnagrafica;
        public DataExchangeElement<Models.ProprietaArticolo> ProprietaArticolo;
        public DataExchangeElement<Models.ProprietaDescrizione> ProprietaDescrizione;
        public DataExchangeElement<Models.ProprietaIstanzaAllacciamentoArticolo> ProprietaIstanzaAllacciamentoArticolo;
        public DataExchangeElement<Models.ProprietaIstanzaAllacciamentoConfigurazioneDettaglio> ProprietaIstanzaAllacciamentoConfigurazioneDettaglio;
        public DataExchangeElement<Models.ProprietaIstanzaAllacciamentoRigaOfferta> ProprietaIstanzaAllacciamentoRigaOfferta;
        public DataExchangeElement<Models.ProprietaIstanzaAnagrafica> ProprietaIstanzaAnagrafica;
        public DataExchangeElement<Models.ProprietaIstanzaArticolo> ProprietaIstanzaArticolo;
        public DataExchangeElement<Models.ProprietaIstanzaRigaOfferta> ProprietaIstanzaRigaOfferta;
        public DataExchangeElement<Models.ProprietaIstanzaTestataOfferta> ProprietaIstanzaTestataOfferta;
        public DataExchangeElement<Models.ProprietaRevit> ProprietaRevit;
        public DataExchangeElement<Models.ProprietaRigaOfferta> ProprietaRigaOfferta;
        public DataExchangeElement<Models.ProprietaTestataOfferta> ProprietaTestataOfferta;
        public DataExchangeElement<Models.ProprietaTipoAllacciamento> ProprietaTipoAllacciamento;
        public DataExchangeElement<Models.QuoteUser> QuoteUser;
        public DataExchangeElement<Models.RichiestaBrand> RichiestaBrand;
        public DataExchangeElement<Models.RigaCheckout> RigaCheckout;
        public DataExchangeElement<Models.Ruolo> Ruolo;
        public DataExchangeElement<Models.Scaffale> Scaffale;
        public DataExchangeElement<Models.ScaffaleIstanza> ScaffaleIstanza;
        public DataExchangeElement<Models.ScaffaleIstanzaDettaglio> ScaffaleIstanzaDettaglio;
        public DataExchangeElement<Models.StatisticBrand> StatisticBrand;
        public DataExchangeElement<Models.StatisticGeneral> StatisticGeneral;
        public DataExchangeElement<Models.StatisticItem> StatisticItem;
        /// <summary>
        /// A second element of the same model type as StatisticItem, kept and serialized as a
        /// separate member, so the two collections do not share content.
        /// </summary>
        public DataExchangeElement<Models.StatisticItem> StatisticItems;
        public DataExchangeElement<Models.SupportTicket> SupportTicket;
        public DataExchangeElement<Models.SupportTicketDetail> SupportTicketDetail;
        public DataExchangeElement<Models.SweepProfile> SweepProfile;
        public DataExchangeElement<Models.Tenant> Tenant;
        public DataExchangeElement<Models.TenantListino> TenantListino;
        public DataExchangeElement<Models.TenantValuta> TenantValuta;
        public DataExchangeElement<Models.TipoAllacciamento> TipoAllacciamento;
        public DataExchangeElement<Models.TipoAllacciamentoDescrizione> TipoAllacciamentoDescrizione;
        public DataExchangeElement<Models.UnitaMisura> UnitaMisura;
        public DataExchangeElement<Models.UserAnagraficaWorkgroup> UserAnagraficaWorkgroup;
        public DataExchangeElement<Models.ValoreAmmissibileProprieta> ValoreAmmissibileProprieta;
        public DataExchangeElement<Models.ValoreLocalizzato> ValoreLocalizzato;
        public DataExchangeElement<Models.ValoreLocalizzatoDescrizione> ValoreLocalizzatoDescrizione;
        public DataExchangeElement<Models.Valuta> Valuta;
        public DataExchangeElement<Models.Workgroup> Workgroup;
        public DataExchangeElement<Models.WorkgroupTenantListino> WorkgroupTenantListino;
        public DataExchangeElement<Models.WorkgroupUtente> WorkgroupUtente;

        /// <summary>
        /// Creates every element up front, so no element field is null after construction; ReadXml
        /// depends on this because Json.NET fills a new instance built through this constructor.
        /// </summary>
        public DataExchange()
        {
            // The dictionary must exist before serialization; a null member would be dropped from
            // the JSON by the NullValueHandling.Ignore setting in WriteXml.
            tmpPqLingue = new Dictionary<Int64, Guid>();
            AdminMessage = new DataExchangeElement<Models.AdminMessage>();
            Allacciamento = new DataExchangeElement<Models.Allacciamento>();
            AllacciamentoArticolo = new DataExchangeElement<Models.AllacciamentoArticolo>();
            AllacciamentoConfigurazione = new DataExchangeElement<Models.AllacciamentoConfigurazione>();
            AllacciamentoConfigurazioneDettaglio = new DataExchangeElement<Models.AllacciamentoConfigurazioneDettaglio>();
            AllacciamentoDescrizione = new DataExchangeElement<Models.AllacciamentoDescrizione>();
            AllacciamentoRigaOfferta = new DataExchangeElement<Models.AllacciamentoRigaOfferta>();
            AllacciamentoSimbolo = new DataExchangeElement<Models.AllacciamentoSimbolo>();
            AllacciamentoSimboloVisibility = new DataExchangeElement<Models.AllacciamentoSimboloVisibility>();
            Allegato = new DataExchangeElement<Models.Allegato>();
            Anagrafica = new DataExchangeElement<Models.Anagrafica>();
            AnagraficaIndirizzo = new DataExchangeElement<Models.AnagraficaIndirizzo>();
            AnagraficaContatto = new DataExchangeElement<Models.AnagraficaContatto>();
            AnagraficaBanca = new DataExchangeElement<Models.AnagraficaBanca>();
            Articolo = new DataExchangeElement<Models.Articolo>();
            ArticoloBlocco = new DataExchangeElement<Models.ArticoloBlocco>();
            ArticoloDescrizione = new DataExchangeElement<Models.ArticoloDescrizione>();
            ArticoloDescrizioneOverridden = new DataExchangeElement<Models.ArticoloDescrizioneOverridden>();
            ArticoloLegameAccessorio = new DataExchangeElement<Models.ArticoloLegameAccessorio>();
            ArticoloTag = new DataExchangeElement<Models.ArticoloTag>();
            Brands = new DataExchangeElement<Models.Brand>();
            BrandManagement = new DataExchangeElement<Models.BrandManagement>();
            CadHandleAllacciamento = new DataExchangeElement<Models.CadHandleAllacciamento>();
            CadHandleRigaOfferta = new DataExchangeElement<Models.CadHandleRigaOfferta>();
            Checkout = new DataExchangeElement<Models.Checkout>();
            ConfigurazioneUnitaMisura = new DataExchangeElement<Models.ConfigurazioneUnitaMisura>();
            CostoAggiuntivo = new DataExchangeElement<Models.CostoAggiuntivo>();
            

            // The assignment order in this constructor has no effect on behaviour; each element is
            // independent, and Aggiornamenti and StatisticItems are simply created last.
            Country = new DataExchangeElement<Models.Country>();
            CountryManagement = new DataExchangeElement<Models.CountryManagement>();
            EulaHistory = new DataExchangeElement<Models.EulaHistory>();
            FileHashTable = new DataExchangeElement<Models.FileHashTable>();
            Grandezza = new DataExchangeElement<Models.Grandezza>();
            Informazione = new DataExchangeElement<Models.Informazione>();
            InformazioneVisibility = new DataExchangeElement<Models.InformazioneVisibility>();
            Job = new DataExchangeElement<Models.Job>();
            JobParameter = new DataExchangeElement<Models.JobParameter>();
            JobType = new DataExchangeElement<Models.JobType>();
            LicenseGroup = new DataExchangeElement<Models.LicenseGroup>();
            LicenseUser = new DataExchangeElement<Models.LicenseUser>();
            Lingua = new DataExchangeElement<Models.Lingua>();
            Listino = new DataExchangeElement<Models.Listino>();
            ListinoDescrizione = new DataExchangeElement<Models.ListinoDescrizione>();
            ListinoManagement = new DataExchangeElement<Models.ListinoManagement>();
            ListinoOfferta = new DataExchangeElement<Models.ListinoOfferta>();
            Log = new DataExchangeElement<Models.Log>();
            LogAccesso = new DataExchangeElement<Models.LogAccesso>();
            LogBrandManagerOperation = new DataExchangeElement<Models.LogBrandManagerOperation>();
            LoginStatistic = new DataExchangeElement<Models.LoginStatistic>();
            LoginUser = new DataExchangeElement<Models.LoginUser>();
            LoginUserPreferenzeReport = new DataExchangeElement<Models.LoginUserPreferenzeReport>();
            Navigazione = new DataExchangeElement<Models.Navigazione>();
            NavigazioneTestata = new DataExchangeElement<Models.NavigazioneTestata>();
            OffertaRiga = new DataExchangeElement<Models.OffertaRiga>();
            OffertaTestata = new DataExchangeElement<Models.OffertaTestata>();
            Permesso = new DataExchangeElement<Models.Permesso>();
            PermessoRuolo = new DataExchangeElement<Models.PermessoRuolo>();
            PermessoUtente = new DataExchangeElement<Models.PermessoUtente>();
            PermessoUtenteOfferta = new DataExchangeElement<Models.PermessoUtenteOfferta>();
            PreferenzeLegendaAllacciamenti = new DataExchangeElement<Models.PreferenzeLegendaAllacciamenti>();
            PreferenzeReport = new DataExchangeElement<Models.PreferenzeReport>();
            PreferenzeUtente = new DataExchangeElement<Models.PreferenzeUtente>();
            PrezzoListino = new DataExchangeElement<Models.PrezzoListino>();
            Proprieta = new DataExchangeElement<Models.Proprieta>();
            ProprietaAllacciamento = new DataExchangeElement<Models.ProprietaAllacciamento>();
            ProprietaAnagrafica = new DataExchangeElement<Models.ProprietaAnagrafica>();
            ProprietaArticolo = new DataExchangeElement<Models.ProprietaArticolo>();
            ProprietaDescrizione = new DataExchangeElement<Models.ProprietaDescrizione>();
            ProprietaIstanzaAllacciamentoArticolo = new DataExchangeElement<Models.ProprietaIstanzaAllacciamentoArticolo>();
            ProprietaIstanzaAllacciamentoConfigurazioneDettaglio = new DataExchangeElement<Models.ProprietaIstanzaAllacciamentoConfigurazioneDettaglio>();
            ProprietaIstanzaAllacciamentoRigaOfferta = new DataExchangeElement<Models.ProprietaIstanzaAllacciamentoRigaOfferta>();
            ProprietaIstanzaAnagrafica = new DataExchangeElement<Models.ProprietaIstanzaAnagrafica>();
            ProprietaIstanzaArticolo = new DataExchangeElement<Models.ProprietaIstanzaArticolo>();
            ProprietaIstanzaRigaOfferta = new DataExchangeElement<Models.ProprietaIstanzaRigaOfferta>();
            ProprietaIstanzaTestataOfferta = new DataExchangeElement<Models.ProprietaIstanzaTestataOfferta>();
            ProprietaRevit = new DataExchangeElement<Models.ProprietaRevit>();
            ProprietaRigaOfferta = new DataExchangeElement<Models.ProprietaRigaOfferta>();
            ProprietaTestataOfferta = new DataExchangeElement<Models.ProprietaTestataOfferta>();
            ProprietaTipoAllacciamento = new DataExchangeElement<Models.ProprietaTipoAllacciamento>();
            QuoteUser = new DataExchangeElement<Models.QuoteUser>();
            RichiestaBrand = new DataExchangeElement<Models.RichiestaBrand>();
            RigaCheckout = new DataExchangeElement<Models.RigaCheckout>();
            Ruolo = new DataExchangeElement<Models.Ruolo>();
            Scaffale = new DataExchangeElement<Models.Scaffale>();
            ScaffaleIstanza = new DataExchangeElement<Models.ScaffaleIstanza>();
            ScaffaleIstanzaDettaglio = new DataExchangeElement<Models.ScaffaleIstanzaDettaglio>();
            StatisticBrand = new DataExchangeElement<Models.StatisticBrand>();
            StatisticGeneral = new DataExchangeElement<Models.StatisticGeneral>();
            StatisticItem = new DataExchangeElement<Models.StatisticItem>();
            SupportTicket = new DataExchangeElement<Models.SupportTicket>();
            SupportTicketDetail = new DataExchangeElement<Models.SupportTicketDetail>();
            SweepProfile = new DataExchangeElement<Models.SweepProfile>();
            Tenant = new DataExchangeElement<Models.Tenant>();
            TenantListino = new DataExchangeElement<Models.TenantListino>();
            TenantValuta = new DataExchangeElement<Models.TenantValuta>();
            TipoAllacciamento = new DataExchangeElement<Models.TipoAllacciamento>();
            TipoAllacciamentoDescrizione = new DataExchangeElement<Models.TipoAllacciamentoDescrizione>();
            UnitaMisura = new DataExchangeElement<Models.UnitaMisura>();
            UserAnagraficaWorkgroup = new DataExchangeElement<Models.UserAnagraficaWorkgroup>();
            ValoreAmmissibileProprieta = new DataExchangeElement<Models.ValoreAmmissibileProprieta>();
            ValoreLocalizzato = new DataExchangeElement<Models.ValoreLocalizzato>();
            ValoreLocalizzatoDescrizione = new DataExchangeElement<Models.ValoreLocalizzatoDescrizione>();
            Valuta = new DataExchangeElement<Models.Valuta>();
            Workgroup = new DataExchangeElement<Models.Workgroup>();
            WorkgroupTenantListino = new DataExchangeElement<Models.WorkgroupTenantListino>();
            WorkgroupUtente = new DataExchangeElement<Models.WorkgroupUtente>();
            // Created after the others but declared near the top; field order, not assignment
            // order, decides where Json.NET writes the member.
            Aggiornamenti = new DataExchangeElement<Models.Aggiornamenti>();
            StatisticItems = new DataExchangeElement<Models.StatisticItem>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so all elements are created before Type
        /// is recorded.
        /// </summary>
        public DataExchange(DataExchangeType deType) : this()
        {
            Type = deType;
        }
      
        /// <summary>
        /// Returns a MemoryStream only when inMemory is true; on the disk path the archive is
        /// written to a file and the method returns null. The password is used only when
        /// proteggiConPassword is true, and a null password is passed to the zip helper otherwise.
        /// </summary>
        public MemoryStream WriteXml(string fileNameJson, bool proteggiConPassword = false, string password = "", string fileNameZip = "", string nomeListino = "", string brandName = null, Guid? idBrand = null, bool inMemory = false, string tenant = null)
        {
            MemoryStream msZip = null;
            // Path.GetTempFileName creates an empty file and returns its path; the JSON is written
            // there first and then compressed from that file.
            string tmpfile1 = Path.GetTempFileName();

            // File.CreateText overwrites the empty temp file; the writer is disposed, and the data
            // flushed, at the end of this block, before the zip step reads the file.
            using (var sw = File.CreateText(tmpfile1))
            {
                var serializer = new JsonSerializer();
                // Reference loops are skipped rather than raising an error, so back-pointers
                // between related models do not stop the export.
                serializer.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                // Objects get $id markers and repeated instances are written as $ref, so an object
                // shared by several collections is stored once and comes back as one instance on
                // read.
                serializer.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
                // Null members are left out of the JSON; on read they keep whatever the
                // constructor set, which for the element fields is an empty element.
                serializer.NullValueHandling = NullValueHandling.Ignore;

                // The worker thread cannot throw to this thread, so its exception is parked here
                // and examined after Join.
                Exception exSerialize = null;
                // The second argument sets the new thread's maximum stack size to 10,000,000
                // bytes, giving the recursive serializer room to walk deeply nested object graphs.
                Thread backgroundThread = new Thread(
                    new ThreadStart(() =>
                    {
                        try
                        {
                            serializer.Serialize(sw, this);
                        }
                        catch (Exception ex)
                        {
                            exSerialize = ex;
                        }
                    }), 10000000);
                // Join right after Start makes the call synchronous: the method waits until
                // serialization has finished or failed before going on.
                backgroundThread.Start();
                backgroundThread.Join();

                // The captured exception is rethrown on the calling thread, wrapped with the same
                // message and kept as the inner exception so its stack trace survives.
                if (exSerialize != null)
                {
                    throw new Exception(exSerialize.Message, exSerialize);
                }
            }

            // The archive comment starts with the assembly version and the fixed value 130, and
            // each optional part present below is appended after a '#'. For example, with
            // nomeListino "L", no brand name, no idBrand and tenant "T", the comment becomes
            // "<version>#130#L#T".
            string comment = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version + "#" + 130;

            // Checked against the empty string, which is the parameter's default, so the
            // price-list part is added only when a caller supplies one.
            if (nomeListino != "")
            {
                comment = comment + "#" + nomeListino;
            }

            if (!string.IsNullOrEmpty(brandName))
            {
                comment = comment + "#" + brandName;
            }

            // A supplied Guid is added in its default hyphenated text form.
            if (idBrand != null)
            {
                comment = comment + "#" + idBrand.ToString();
            }

            if (!string.IsNullOrEmpty(tenant))
            {
                comment = comment + "#" + tenant;
            }

            // The entry inside the zip is named after the file part of fileNameJson, e.g.
            // "data.json" for "C:\out\data.json", even when the archive itself takes its name from
            // fileNameZip.
            string innerFileName = Path.GetFileName(fileNameJson);

            // The disk path writes the archive straight to a file; the else branch builds it in
            // memory for the caller.
            if (!inMemory)
            {
                // Without fileNameZip the archive is written to the fileNameJson path itself, so
                // that path ends up holding zip bytes rather than plain JSON.
                string myfile = fileNameJson;
                if (!fileNameZip.Equals(""))
                {
                    // The directory of fileNameJson and fileNameZip are joined with no separator
                    // added, e.g. "C:\out\data.json" with "\pkg.zip" gives "C:\out\pkg.zip".
                    myfile = string.Format("{0}{1}", Path.GetDirectoryName(fileNameJson), fileNameZip);
                }

                // An archive already present at the target is copied to a backup name and then
                // removed, so the new zip is always created fresh.
                if (System.IO.File.Exists(myfile))
                {
                    try
                    {
                        // The backup name is the target path plus the format's literal text and
                        // ".zip". Copy failures, such as a backup file of that name already
                        // existing, are ignored, and the delete below still runs.
                        System.IO.File.Copy(myfile, string.Format("{0}_{1}.zip", myfile, "yyyyMMddHHmmss"));
                    } catch
                    {

                    }
                    System.IO.File.Delete(myfile);
                }

                // Compresses the temp JSON file into the archive at myfile under innerFileName,
                // attaching the comment built above.
                bool resultZip = ZipUtils.CreateZipFromFile(myfile, proteggiConPassword ? password : null, tmpfile1, innerFileName, null, comment);
            }
            else
            {
                // scrivo su memory stream
                try
                {
                    // The stream is created before the zip call, so if zipping fails the caller
                    // still receives this stream object rather than null.
                    msZip = new MemoryStream();
                    bool resultZip = ZipUtils.CreateZipToStream(msZip, proteggiConPassword ? password : null, tmpfile1, innerFileName, null, comment);
                }
                catch (Exception exWriteInZip)
                {
                    // Failures while zipping into memory are only logged with ErrorID -1 and not
                    // rethrown.
                    new DataExchangeWriteLog
                    {
                        ProcessName = "FileNameSaveZip Exception",
                        ErrorID = -1,
                        ErrorMessage = exWriteInZip.Message
                    }.WriteLogEntry();
                }
            }

            // The temp JSON file is removed once it has been compressed, on both the disk and the
            // in-memory paths.
            File.Delete(tmpfile1);

            return msZip;
        }

        /// <summary>
        /// Replaces this instance's content with the data read from a zip made by WriteXml. The
        /// password is always passed to extraction, whatever the value of protetto.
        /// </summary>
        public void ReadXml(string fileName, bool protetto = false, string password = "", Guid? threadId = null)
        {
            // Starts as the system temp folder, which is handed to the extractor as the
            // destination directory.
            string tmpfile1 = System.IO.Path.GetTempPath();

            // The returned value replaces the folder path and is opened below as the extracted
            // JSON file.
            tmpfile1 = ZipUtils.ExtractFirstMatch(fileName, password, tmpfile1);

            // The first half of this read's progress is reported once extraction has finished,
            // before parsing starts.
            bool nonCancellato = ThreadManagerController.IncrementMainProgress(threadId, 0.5);

            Exception ExWrite = null;

            // The reader stays open until CopyFrom has run, and is closed when this block ends,
            // before the temp file is deleted.
            using (var sw = File.OpenText(tmpfile1))
            {
                var serializer = new JsonSerializer();
                serializer.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                serializer.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
                serializer.NullValueHandling = NullValueHandling.Ignore;
                // A null MaxDepth removes Json.NET's nesting limit, matching the deep graphs that
                // the large worker stack is meant to handle.
                serializer.MaxDepth = null;

                // Parsing goes into a separate instance, so this object is touched only after
                // parsing succeeds and yields a non-null result.
                DataExchange result = null;

                // Same pattern as in WriteXml: a 10,000,000-byte stack for the recursive
                // deserializer, and the exception captured for the calling thread.
                Thread backgroundThread = new Thread(
                    new ThreadStart(() =>
                    {
                        try
                        {
                            result = (DataExchange)serializer.Deserialize(sw, typeof(DataExchange));
                        }
                        catch (Exception ex)
                        {
                            ExWrite = ex;
                        }
                    }), 10000000);

                backgroundThread.Start();
                backgroundThread.Join();
                
                // A parse error is logged with its full text, stack included, and then rethrown
                // with the file name and the short message, wrapping the original exception.
                if (ExWrite != null)
                {
                    new DataExchangeWriteLog(threadId, null, true)
                    { 
                        ProcessName = "ReadXml " + Path.GetFileName(fileName),
                        ErrorMessage = ExWrite.ToString()
                    }.WriteLogEntry();

                    throw new Exception(String.Format("Errore durante l'elaborazione del file {0}: {1}", Path.GetFileName(fileName), ExWrite.Message), ExWrite);
                }

                // Json.NET returns null instead of throwing when the input holds no JSON value,
                // for example an empty extracted file; this case is logged and reported as an
                // error of its own.
                if (result == null)
                {
                    Exception ex = new Exception(String.Format("Errore nell'elaborazione del file {0} verifica la presenza di contenuto nel file", Path.GetFileName(fileName)));

                    new DataExchangeWriteLog(threadId, null, true)
                    {
                        ProcessName = "ReadXml " + Path.GetFileName(fileName),
                        ErrorMessage = ex.ToString()
                    }.WriteLogEntry();

                    throw ex;
                }

                // Reached only after a successful, non-null parse, so a failed read leaves this
                // instance's existing content in place.
                CopyFrom(result);
            }

            // The second half of the progress is reported once the parsed data has been handed to
            // CopyFrom.
            nonCancellato = ThreadManagerController.IncrementMainProgress(threadId, 0.5);
            // Deletes the extracted file; this is reached only on success, since each error path
            // above throws first.
            File.Delete(tmpfile1);
        }
    }
}
