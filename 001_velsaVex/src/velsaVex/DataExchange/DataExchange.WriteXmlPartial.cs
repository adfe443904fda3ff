/*
 * Exports the in-memory data set as one archive by splitting it into per-table raw files and
 * packing them together. WriteXmlPartial builds, for each collection held by this instance, a
 * throwaway DataExchange of the same Type that carries only that collection. It then calls that
 * copy's two-argument WriteXmlPartial overload, which returns the path of the file it wrote. The
 * collected paths are zipped with a password and a description into a target path derived from the
 * arguments, after any file already there is backed up and deleted. Finally the folder holding the
 * raw files is removed, so those files exist only between the per-table writes and the zip call.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Helper;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace velsaVex.DataExchange
{
    public partial class DataExchange
    {

        #region Internal Utilities

        #region Workgroup

        /// <summary>
        /// Writes every table of this instance into one password-zipped archive. fileNameJson
        /// supplies the target folder and, when fileNameZip is empty, the full archive path.
        /// nomeListino, brandName, idBrand and tenant only extend the description text stored with
        /// the archive. idThread is forwarded as text to each per-table write; a null idThread
        /// becomes an empty string, because Nullable&lt;Guid&gt;.ToString returns "" when it has no
        /// value. Each collection is read as it stands at the moment its line runs.
        /// </summary>
        public void WriteXmlPartial(string fileNameJson,
            bool proteggiConPassword = false, string password = "", string fileNameZip = "", string nomeListino = "", string brandName = null, Guid? idBrand = null, string tenant = null, Guid? idThread = null)
        {
            // Paths of the raw per-table files, in the order they were written. The list is the
            // input to the zip step, and its first entry tells the cleanup step which folder to
            // remove.
            List<string> fileJsonGrezzi = new List<string>();

            // Every line below follows the same pattern. A new DataExchange with the same Type is
            // given only one collection, so its overload writes a file holding just that table,
            // under the name looked up in the string table, and returns the file's path. The calls
            // run one after another with no try around them. A throw from any of them therefore
            // leaves the method before the zip is built, and the raw files written before it stay
            // on disk.
            fileJsonGrezzi.Add(new DataExchange(Type) { AdminMessage = AdminMessage }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(980543), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Aggiornamenti = Aggiornamenti }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(980576), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Allacciamento = Allacciamento }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(980611), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { AllacciamentoArticolo = AllacciamentoArticolo }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(980646), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { AllacciamentoConfigurazione = AllacciamentoConfigurazione }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(980697), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { AllacciamentoConfigurazioneDettaglio = AllacciamentoConfigurazioneDettaglio }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(980760), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { AllacciamentoDescrizione = AllacciamentoDescrizione }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(980841), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { AllacciamentoRigaOfferta = AllacciamentoRigaOfferta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(980898), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { AllacciamentoSimbolo = AllacciamentoSimbolo }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(980955), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { AllacciamentoSimboloVisibility = AllacciamentoSimboloVisibility }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981004), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Allegato = Allegato }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981073), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Anagrafica = Anagrafica }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981098), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { AnagraficaBanca = AnagraficaBanca }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981127), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { AnagraficaContatto = AnagraficaContatto }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981166), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { AnagraficaIndirizzo = AnagraficaIndirizzo }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981211), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Articolo = Articolo }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981258), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ArticoloBlocco = ArticoloBlocco }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981283), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ArticoloDescrizione = ArticoloDescrizione }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981320), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ArticoloDescrizioneOverridden = ArticoloDescrizioneOverridden }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981367), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ArticoloLegameAccessorio = ArticoloLegameAccessorio }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981434), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ArticoloTag = ArticoloTag }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981491), idThread.ToString()));
            // This entry sets two collections, Brand and Brands, on the same instance, so both are
            // handed to a single per-table write instead of one each.
            fileJsonGrezzi.Add(new DataExchange(Type) { Brand = Brand, Brands = Brands }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981522), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { BrandManagement = BrandManagement }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981543), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { CadHandleAllacciamento = CadHandleAllacciamento }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981582), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { CadHandleRigaOfferta = CadHandleRigaOfferta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981635), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Checkout = Checkout }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981684), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ConfigurazioneUnitaMisura = ConfigurazioneUnitaMisura }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981709), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { CostoAggiuntivo = CostoAggiuntivo }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981768), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Country = Country }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981807), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { CountryManagement = CountryManagement }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981830), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { EulaHistory = EulaHistory }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981873), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { FileHashTable = FileHashTable }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981904), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Grandezza = Grandezza }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981939), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Informazione = Informazione }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981966), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { InformazioneVisibility = InformazioneVisibility }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(981999), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Job = Job }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982052), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { JobParameter = JobParameter }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982067), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { JobType = JobType }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982100), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { LicenseGroup = LicenseGroup }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982123), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { LicenseUser = LicenseUser }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982156), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Lingua = Lingua }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982187), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Listino = Listino }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982208), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ListinoDescrizione = ListinoDescrizione }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982231), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ListinoManagement = ListinoManagement }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982276), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ListinoOfferta = ListinoOfferta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982319), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Log = Log }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982356), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { LogAccesso = LogAccesso }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982371), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { LogBrandManagerOperation = LogBrandManagerOperation }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982400), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { LoginStatistic = LoginStatistic }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982457), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { LoginUser = LoginUser }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982494), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { LoginUserPreferenzeReport = LoginUserPreferenzeReport }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982521), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Navigazione = Navigazione }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982580), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { NavigazioneTestata = NavigazioneTestata }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982611), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { OffertaRiga = OffertaRiga }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982656), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { OffertaTestata = OffertaTestata }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982687), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Permesso = Permesso }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982724), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { PermessoRuolo = PermessoRuolo }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982749), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { PermessoUtente = PermessoUtente }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982784), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { PermessoUtenteOfferta = PermessoUtenteOfferta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982821), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { PreferenzeLegendaAllacciamenti = PreferenzeLegendaAllacciamenti }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982872), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { PreferenzeReport = PreferenzeReport }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982941), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { PreferenzeUtente = PreferenzeUtente }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(982982), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { PrezzoListino = PrezzoListino }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983023), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Proprieta = Proprieta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983058), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaAllacciamento = ProprietaAllacciamento }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983085), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaAnagrafica = ProprietaAnagrafica }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983138), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaArticolo = ProprietaArticolo }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983185), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaDescrizione = ProprietaDescrizione }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983228), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaIstanzaAllacciamentoArticolo = ProprietaIstanzaAllacciamentoArticolo }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983277), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaIstanzaAllacciamentoConfigurazioneDettaglio = ProprietaIstanzaAllacciamentoConfigurazioneDettaglio }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983360), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaIstanzaAllacciamentoRigaOfferta = ProprietaIstanzaAllacciamentoRigaOfferta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983473), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaIstanzaAnagrafica = ProprietaIstanzaAnagrafica }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983562), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaIstanzaArticolo = ProprietaIstanzaArticolo }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983623), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaIstanzaRigaOfferta = ProprietaIstanzaRigaOfferta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983680), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaIstanzaTestataOfferta = ProprietaIstanzaTestataOfferta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983743), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaRevit = ProprietaRevit }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983812), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaRigaOfferta = ProprietaRigaOfferta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983849), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaTestataOfferta = ProprietaTestataOfferta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983898), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ProprietaTipoAllacciamento = ProprietaTipoAllacciamento }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(983953), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { QuoteUser = QuoteUser }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984014), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { RichiestaBrand = RichiestaBrand }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984041), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { RigaCheckout = RigaCheckout }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984078), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Ruolo = Ruolo }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984111), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Scaffale = Scaffale }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984130), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ScaffaleIstanza = ScaffaleIstanza }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984155), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ScaffaleIstanzaDettaglio = ScaffaleIstanzaDettaglio }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984194), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { StatisticBrand = StatisticBrand }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984251), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { StatisticGeneral = StatisticGeneral }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984288), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { StatisticItem = StatisticItem }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984329), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { SupportTicket = SupportTicket }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984364), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { SupportTicketDetail = SupportTicketDetail }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984399), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { SweepProfile = SweepProfile }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984446), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Tenant = Tenant }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984479), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { TenantListino = TenantListino }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984500), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { TenantValuta = TenantValuta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984535), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { TipoAllacciamento = TipoAllacciamento }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984568), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { TipoAllacciamentoDescrizione = TipoAllacciamentoDescrizione }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984611), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { UnitaMisura = UnitaMisura }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984676), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { UserAnagraficaWorkgroup = UserAnagraficaWorkgroup }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984707), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ValoreAmmissibileProprieta = ValoreAmmissibileProprieta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984762), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ValoreLocalizzato = ValoreLocalizzato }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984823), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { ValoreLocalizzatoDescrizione = ValoreLocalizzatoDescrizione }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984866), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Valuta = Valuta }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984931), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { Workgroup = Workgroup }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984952), idThread.ToString()));
            fileJsonGrezzi.Add(new DataExchange(Type) { WorkgroupTenantListino = WorkgroupTenantListino }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(984979), idThread.ToString()));
            // Last of the 106 per-table writes. The list now holds one path per table, in this
            // order, which is the order passed to the zip step.
            fileJsonGrezzi.Add(new DataExchange(Type) { WorkgroupUtente = WorkgroupUtente }.WriteXmlPartial(ResourceStrings.StringTable.GetParameterName(985032), idThread.ToString()));

            // Target archive path. By default the archive is written at fileNameJson itself, so
            // fileNameJson serves as a location and a name rather than as a JSON file produced by
            // this method.
            string nomeFileDaCopiare = fileNameJson;
            // A non-empty fileNameZip moves the archive next to fileNameJson under a new name,
            // formatted from fileNameJson's folder and fileNameZip. For example, with fileNameJson
            // inside folder D and fileNameZip "export", the format receives D and "export".
            // fileNameZip must not be null, since Equals is called on it; the default empty string
            // keeps the first path.
            if (!fileNameZip.Equals(""))
                nomeFileDaCopiare = string.Format(ResourceStrings.StringTable.GetParameterName(926043), Path.GetDirectoryName(fileNameJson), fileNameZip);
            // An archive already at the target path is copied aside and removed first, so the zip
            // step always starts with no file at that path.
            if (System.IO.File.Exists(nomeFileDaCopiare))
            {
                // The backup name is formatted from the full target path plus a suffix from the
                // string table. A failed copy is ignored, for example when a backup of that name
                // already exists and File.Copy refuses to overwrite it. The method then goes on
                // without a backup, and the delete below still removes the old archive.
                try
                {
                    System.IO.File.Copy(nomeFileDaCopiare, string.Format(ResourceStrings.StringTable.GetParameterName(976189), nomeFileDaCopiare, ResourceStrings.StringTable.GetParameterName(976204)));
                }
                catch { }
                // This delete sits outside the try. If the old archive cannot be deleted, for
                // instance because it is locked or read-only, the exception leaves the method
                // before any zip is made, and the raw files stay on disk.
                System.IO.File.Delete(nomeFileDaCopiare);
            }

            // Description text stored with the archive. The integer literal 130 is appended as its
            // decimal text by string concatenation, so every description begins with the
            // string-table prefix followed by "130".
            string FileDescription = ResourceStrings.StringTable.GetParameterName(976036) + 130;
            // nomeListino is compared with "" rather than checked with IsNullOrEmpty. A null value
            // therefore passes the test and adds only the separator, because null concatenates as
            // empty text.
            if (nomeListino != "")
                FileDescription += ResourceStrings.StringTable.GetParameterName(976059) + nomeListino;
            // The optional parts are appended in a fixed order: list name, brand name, brand id,
            // tenant, each with its own string-table separator. For example, with only brandName
            // and tenant given, the result is prefix, "130", brand separator, brand name, tenant
            // separator, tenant.
            if (!string.IsNullOrEmpty(brandName))
            {
                string idBrandStr = FileDescription + ResourceStrings.StringTable.GetParameterName(976098) + brandName;
                FileDescription = idBrandStr;
            }
            // idBrand is appended through Guid formatting, which gives the default 36-character
            // hyphenated form of the Guid.
            if (idBrand != null)
            {
                FileDescription += ResourceStrings.StringTable.GetParameterName(976129) + idBrand;
            }
            // An empty or null tenant adds nothing, so the description ends with whichever earlier
            // part was last appended.
            if (!string.IsNullOrEmpty(tenant))
            {
                string tenantStr = FileDescription + ResourceStrings.StringTable.GetParameterName(976156) + tenant;
                FileDescription = tenantStr;
            }
            // Packs all raw files, in list order, into the target path with the given password and
            // the description built above. The two boolean flags are passed as fixed values, and
            // their meaning lies inside ZipUtils. This call runs only after the old archive has
            // been removed and every per-table file has been written.
            var result = ZipUtils.ZipCryptedFiles(nomeFileDaCopiare, password, fileJsonGrezzi, FileDescription, false, true);

            // Removes the raw files. Every error here is swallowed, so a failed cleanup never
            // turns a finished archive into a thrown exception for the caller.
            try
            {
                // The whole folder of the first raw file is deleted recursively. This relies on
                // all raw files having been written to that same folder, and anything else stored
                // in that folder is removed too.
                System.IO.Directory.Delete(Path.GetDirectoryName(fileJsonGrezzi.FirstOrDefault()), true);

                // The per-file delete runs only when the recursive delete returned without error
                // but the folder is still reported as present. A throw from the recursive delete
                // jumps straight to the catch and skips this step.
                if (System.IO.Directory.Exists(Path.GetDirectoryName(fileJsonGrezzi.FirstOrDefault())))
                    foreach (string p in fileJsonGrezzi)
                        System.IO.File.Delete(p);
            }
            catch (Exception) { }
        }

        #endregion

        #endregion
    }
}
