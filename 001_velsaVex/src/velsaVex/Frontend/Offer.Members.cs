using System;
using System.Globalization;
using velsaVex.Models;

namespace velsaVex.Frontend
{
    public partial class Offer : System.Web.UI.Page
    {
        /// <summary>
        /// True for a connection's description in the language of the site's culture
        /// (Session["CurrentCultureSite"], a culture or its name).
        /// </summary>
        private bool IsLinkInSessionLanguage(AllacciamentoDescrizione descrizione)
        {
            CultureInfo cultura = Session["CurrentCultureSite"] as CultureInfo ?? new CultureInfo(Session["CurrentCultureSite"].ToString());
            return descrizione.RifLanguage != null && descrizione.RifLanguage.Lcid == cultura.LCID;
        }
    }

    /// <summary>Session keys and grid columns of the offer page; the logged user is the one DIM/Login.aspx stores.</summary>
    public static class Globalization
    {
        public const string LoginUserLoggato = Constant.LOGINUSER;
        /// <summary>The logged user's id (a Guid).</summary>
        public const string GuidUtenteLoggato = "LoggedUserWorkOnId";
        public const string LoginSessionKey = GuidUtenteLoggato;
        public const string UnitCost = "UnitCost";
        public const string LabelColumnUnitPrice = "LabelColumnUnitPrice";
    }

    public static class SessionKey
    {
        public const string PreferenzaReportSelezionato = "PreferenzaReportSelezionato";
    }

    public static class PermessiUtenti
    {
        /// <summary>Session key of the workgroup whose permissions the offer pages read (as MainPage reads it).</summary>
        public const string Pubblica_Layout_Report_Web_Guid = "ec633fc9-bce1-4574-87fd-75a2fdf520a5";
    }

    public static class Localization
    {
        public const string ItIT = "ItIT";
    }

    /// <summary>Codes of the permissions the offer page checks (Permesso.Codice).</summary>
    public enum EnumPermessi
    {
        PermessoOfferteVisualizzaSoloAZonaPropria
    }
}
