using System.Collections.Generic;
using velsaVex.Models;

namespace iQuoteReport.Structure
{
    /// <summary>
    /// Print-time copy of a PreferenzeReport: the settings of its report type read from XmlParse, the
    /// layout and agreement files, tenant and user. The texts stay null unless set, so the report keeps
    /// its designed content.
    /// </summary>
    public class PreferenzeReportTemp
    {
        public PreferenzeReportTemp(PreferenzeReport preferenze, TipoReport tipoReport, ReportExtendedData reportExtendedData = null)
        {
            ReportExtendedData = reportExtendedData ?? new ReportExtendedData();
            TenantName = preferenze.Tenant?.Descrizione;
            LoginUser = preferenze.LoginUser;
            // Only the settings of the requested report type are read; the others keep their defaults.
            switch (tipoReport)
            {
                case TipoReport.Offerta: SettingsOfferta.ReadXmlDb(preferenze.XmlParse); break;
                case TipoReport.AnalisiVendita: SettingsVendita.ReadXmlDb(preferenze.XmlParse); break;
                case TipoReport.Catalogo: SettingsCatalogo.ReadXmlDb(preferenze.XmlParse); break;
                case TipoReport.Articolo: SettingsArticolo.ReadXmlDb(preferenze.XmlParse); break;
            }
            if (preferenze.ReportFile != null)
                ReportFile.Add(new Utils.ByteArrayFile { Name = preferenze.ReportFileName ?? "", Body = preferenze.ReportFile });
            if (preferenze.AgreementFile != null)
                AgreementFile = new Utils.ByteArrayFile { Name = preferenze.AgreementFileName, Body = preferenze.AgreementFile };
        }

        public RptOffertaSettings SettingsOfferta { get; set; } = new RptOffertaSettings();
        public RptVenditaSettings SettingsVendita { get; set; } = new RptVenditaSettings();
        public RptCatalogoSettings SettingsCatalogo { get; set; } = new RptCatalogoSettings();
        public RptArticoloSettings SettingsArticolo { get; set; } = new RptArticoloSettings();
        public ReportExtendedData ReportExtendedData { get; set; }
        public string TenantName { get; set; }
        public LoginUser LoginUser { get; set; }
        public List<Utils.ByteArrayFile> ReportFile { get; set; } = new List<Utils.ByteArrayFile>();
        public Utils.ByteArrayFile AgreementFile { get; set; }
        public string Rtf1 { get; set; }
        public string Rtf2 { get; set; }
        public string TestoApertura { get; set; }
        public string TestoChiusura { get; set; }
    }
}
