/*
 * Restores a DataExchange instance from a zip archive that may be password protected, choosing
 * between a whole-archive read and a per-entry read. ReadXmlPartial first extracts every entry to
 * the system temp folder and reports half a unit of progress. It then counts the entries accepted
 * by the EndsWithIgnoreCase predicate. If exactly one entry matches, it hands the original archive
 * to ReadXml. For any other count, it loads one entry per predicate through LoadFromFile and
 * copies the paired properties from each result onto this instance. A second half unit of progress
 * and the deletion of every extracted file follow in both branches.
 */
using DevExpress.XtraReports.UI;
using velsaVex.Controllers;
using velsaVex.Helper;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchange
    {
        /// <summary>
        /// Fills this instance in place rather than returning a new object. fileName is the archive
        /// path, and password goes to the extraction. In the single-match branch, password,
        /// protetto and threadId are also passed to ReadXml; the per-entry branch does not use
        /// protetto. threadId is optional: when it is null no progress is reported, and the rest of
        /// the method runs the same way.
        /// </summary>
        public void ReadXmlPartial(string fileName, bool protetto = false, string password = "", Guid? threadId = null)
        {
            // Entries are extracted under the current user's temporary folder, as returned by
            // Path.GetTempPath, so that LoadFromFile can open them as ordinary files.
            string tempPath = Path.GetTempPath();
            // The returned list holds the extracted files as names that LoadFromFile and
            // File.Delete both accept as paths. It is used three times below: to count predicate
            // matches, to pick one file per property group, and to drive the final deletion loop.
            // The two trailing true arguments are handled inside ZipUtils; this method relies only
            // on the list it returns.
            List<string> zipFiles = ZipUtils.ExtractAllNames(fileName, password, tempPath, true, true);
            // Progress is split into 0.5 here and 0.5 after the branch, so a caller tracking this
            // thread sees a total increment of 1.0 per call. For example, a main bar at 3.0 reads
            // 3.5 after extraction and 4.0 once loading finishes.
            if (threadId != null)
            {
                ThreadManagerController.IncrementMainProgress(threadId, 0.5);
            }
            // The count decides the route. With exactly one entry accepted by EndsWithIgnoreCase,
            // the archive is read whole. With zero, two or more matches, for example an archive
            // holding only per-table entries, the method falls to the else branch. Count walks the
            // whole list, so every extracted entry is tested.
            if (zipFiles.Count(DelegateCache.Instance.EndsWithIgnoreCase) == 1)
            {
                // ReadXml receives the original archive path, not the matching extracted entry, so
                // the temp copies made above go unused in this branch. They are still deleted by
                // the loop at the end.
                this.ReadXml(fileName, protetto, password, threadId);
            }
            else
            {
                // FirstOrDefault returns the first extracted name accepted by the predicate, or
                // null when no entry matches. That value goes straight to LoadFromFile with no
                // check here, so the handling of a missing entry is left to LoadFromFile. When
                // several entries match, only the first in list order is read.
                DataExchange exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsMarkerA));
                // Type, Brand and Brands all come from the same loaded exchange, so these three
                // properties are taken from one entry rather than three.
                this.Type = exchange.Type;
                this.Brand = exchange.Brand;
                this.Brands = exchange.Brands;
                // From here on, each step reuses the exchange variable. A fresh object is loaded
                // for the next predicate, and only the one property paired with that predicate is
                // copied onto this instance. Everything else in the loaded object is dropped when
                // the variable is reassigned. No step reads a value set by an earlier step, so the
                // steps depend on each other only through the shared file list.
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsMarkerB));
                this.AdminMessage = exchange.AdminMessage;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsMarkerC));
                this.Aggiornamenti = exchange.Aggiornamenti;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsMarkerD));
                this.Allacciamento = exchange.Allacciamento;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsMarkerE));
                this.AllacciamentoArticolo = exchange.AllacciamentoArticolo;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsMarkerF));
                this.AllacciamentoConfigurazione = exchange.AllacciamentoConfigurazione;
                // The predicate names switch from the Marker series to a numbered Term series, but
                // the pattern stays the same: one predicate, one entry, one property.
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm01));
                this.AllacciamentoConfigurazioneDettaglio = exchange.AllacciamentoConfigurazioneDettaglio;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm02));
                this.AllacciamentoDescrizione = exchange.AllacciamentoDescrizione;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm03));
                this.AllacciamentoRigaOfferta = exchange.AllacciamentoRigaOfferta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm04));
                this.AllacciamentoSimbolo = exchange.AllacciamentoSimbolo;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm05));
                this.AllacciamentoSimboloVisibility = exchange.AllacciamentoSimboloVisibility;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm06));
                this.Allegato = exchange.Allegato;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm07));
                this.Anagrafica = exchange.Anagrafica;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm08));
                this.AnagraficaBanca = exchange.AnagraficaBanca;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm09));
                this.AnagraficaContatto = exchange.AnagraficaContatto;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm10));
                this.AnagraficaIndirizzo = exchange.AnagraficaIndirizzo;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm11));
                this.Articolo = exchange.Articolo;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm12));
                this.ArticoloBlocco = exchange.ArticoloBlocco;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm13));
                this.ArticoloDescrizione = exchange.ArticoloDescrizione;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm14));
                this.ArticoloDescrizioneOverridden = exchange.ArticoloDescrizioneOverridden;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm15));
                this.ArticoloLegameAccessorio = exchange.ArticoloLegameAccessorio;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm16));
                this.ArticoloTag = exchange.ArticoloTag;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm17));
                this.BrandManagement = exchange.BrandManagement;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm18));
                this.CadHandleAllacciamento = exchange.CadHandleAllacciamento;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm19));
                this.CadHandleRigaOfferta = exchange.CadHandleRigaOfferta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm20));
                this.Checkout = exchange.Checkout;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm21));
                this.ConfigurazioneUnitaMisura = exchange.ConfigurazioneUnitaMisura;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm22));
                this.CostoAggiuntivo = exchange.CostoAggiuntivo;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm23));
                this.Country = exchange.Country;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm24));
                this.CountryManagement = exchange.CountryManagement;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm25));
                this.EulaHistory = exchange.EulaHistory;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm26));
                this.FileHashTable = exchange.FileHashTable;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm27));
                this.Grandezza = exchange.Grandezza;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm28));
                this.Informazione = exchange.Informazione;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm29));
                this.InformazioneVisibility = exchange.InformazioneVisibility;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm30));
                this.Job = exchange.Job;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm31));
                this.JobParameter = exchange.JobParameter;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm32));
                this.JobType = exchange.JobType;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm33));
                this.LicenseGroup = exchange.LicenseGroup;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm34));
                this.LicenseUser = exchange.LicenseUser;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm35));
                this.Lingua = exchange.Lingua;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm36));
                this.Listino = exchange.Listino;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm37));
                this.ListinoDescrizione = exchange.ListinoDescrizione;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm38));
                this.ListinoManagement = exchange.ListinoManagement;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm39));
                this.ListinoOfferta = exchange.ListinoOfferta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm40));
                this.Log = exchange.Log;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm41));
                this.LogAccesso = exchange.LogAccesso;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm42));
                this.LogBrandManagerOperation = exchange.LogBrandManagerOperation;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm43));
                this.LoginStatistic = exchange.LoginStatistic;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm44));
                this.LoginUser = exchange.LoginUser;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm45));
                this.LoginUserPreferenzeReport = exchange.LoginUserPreferenzeReport;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm46));
                this.Navigazione = exchange.Navigazione;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm47));
                this.NavigazioneTestata = exchange.NavigazioneTestata;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm48));
                this.OffertaRiga = exchange.OffertaRiga;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm49));
                this.OffertaTestata = exchange.OffertaTestata;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm50));
                this.Permesso = exchange.Permesso;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm51));
                this.PermessoRuolo = exchange.PermessoRuolo;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm52));
                this.PermessoUtente = exchange.PermessoUtente;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm53));
                this.PermessoUtenteOfferta = exchange.PermessoUtenteOfferta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm54));
                this.PreferenzeLegendaAllacciamenti = exchange.PreferenzeLegendaAllacciamenti;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm55));
                this.PreferenzeReport = exchange.PreferenzeReport;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm56));
                this.PreferenzeUtente = exchange.PreferenzeUtente;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm57));
                this.PrezzoListino = exchange.PrezzoListino;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm58));
                this.Proprieta = exchange.Proprieta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm59));
                this.ProprietaAllacciamento = exchange.ProprietaAllacciamento;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm60));
                this.ProprietaAnagrafica = exchange.ProprietaAnagrafica;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm61));
                this.ProprietaArticolo = exchange.ProprietaArticolo;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm62));
                this.ProprietaDescrizione = exchange.ProprietaDescrizione;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm63));
                this.ProprietaIstanzaAllacciamentoArticolo = exchange.ProprietaIstanzaAllacciamentoArticolo;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm64));
                this.ProprietaIstanzaAllacciamentoConfigurazioneDettaglio = exchange.ProprietaIstanzaAllacciamentoConfigurazioneDettaglio;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm65));
                this.ProprietaIstanzaAllacciamentoRigaOfferta = exchange.ProprietaIstanzaAllacciamentoRigaOfferta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm66));
                this.ProprietaIstanzaAnagrafica = exchange.ProprietaIstanzaAnagrafica;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm67));
                this.ProprietaIstanzaArticolo = exchange.ProprietaIstanzaArticolo;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm68));
                this.ProprietaIstanzaRigaOfferta = exchange.ProprietaIstanzaRigaOfferta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm69));
                this.ProprietaIstanzaTestataOfferta = exchange.ProprietaIstanzaTestataOfferta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm70));
                this.ProprietaRevit = exchange.ProprietaRevit;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm71));
                this.ProprietaRigaOfferta = exchange.ProprietaRigaOfferta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm72));
                this.ProprietaTestataOfferta = exchange.ProprietaTestataOfferta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm73));
                this.ProprietaTipoAllacciamento = exchange.ProprietaTipoAllacciamento;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm74));
                this.QuoteUser = exchange.QuoteUser;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm75));
                this.RichiestaBrand = exchange.RichiestaBrand;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm76));
                this.RigaCheckout = exchange.RigaCheckout;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm77));
                this.Ruolo = exchange.Ruolo;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm78));
                this.Scaffale = exchange.Scaffale;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm79));
                this.ScaffaleIstanza = exchange.ScaffaleIstanza;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm80));
                this.ScaffaleIstanzaDettaglio = exchange.ScaffaleIstanzaDettaglio;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm81));
                this.StatisticBrand = exchange.StatisticBrand;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm82));
                this.StatisticGeneral = exchange.StatisticGeneral;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm83));
                this.StatisticItem = exchange.StatisticItem;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm84));
                this.SupportTicket = exchange.SupportTicket;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm85));
                this.SupportTicketDetail = exchange.SupportTicketDetail;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm86));
                this.SweepProfile = exchange.SweepProfile;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm87));
                this.Tenant = exchange.Tenant;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm88));
                this.TenantListino = exchange.TenantListino;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm89));
                this.TenantValuta = exchange.TenantValuta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm90));
                this.TipoAllacciamento = exchange.TipoAllacciamento;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm91));
                this.TipoAllacciamentoDescrizione = exchange.TipoAllacciamentoDescrizione;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm92));
                this.UnitaMisura = exchange.UnitaMisura;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm93));
                this.UserAnagraficaWorkgroup = exchange.UserAnagraficaWorkgroup;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm94));
                this.ValoreAmmissibileProprieta = exchange.ValoreAmmissibileProprieta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm95));
                this.ValoreLocalizzato = exchange.ValoreLocalizzato;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTerm96));
                this.ValoreLocalizzatoDescrizione = exchange.ValoreLocalizzatoDescrizione;
                // The last four steps use the TokenOne to TokenFour predicates, in the same
                // one-entry-per-property pattern.
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTokenOne));
                this.Valuta = exchange.Valuta;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTokenTwo));
                this.Workgroup = exchange.Workgroup;
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTokenThree));
                this.WorkgroupTenantListino = exchange.WorkgroupTenantListino;
                // This is the last property copied in the else branch. Once it is done, control
                // rejoins the single-match route at the second progress report.
                exchange = LoadFromFile(zipFiles.FirstOrDefault(DelegateCache.Instance.ContainsTokenFour));
                this.WorkgroupUtente = exchange.WorkgroupUtente;
            }

            // This is reached after either branch, so a caller sees the second half of the
            // progress whichever route was taken. An exception thrown while extracting, reading or
            // loading leaves this report and the cleanup below unreached.
            if (threadId != null)
            {
                ThreadManagerController.IncrementMainProgress(threadId, 0.5);
            }

            // Every extracted entry is removed from the temp folder, including those no predicate
            // picked. In the single-match branch all of them are removed, since ReadXml was given
            // the archive rather than these copies. The loop runs only when the code above returns
            // normally.
            foreach (var file in zipFiles)
            {
                // rimuovo il file temporaneo
                File.Delete(file);
            }
        }
    }
}
