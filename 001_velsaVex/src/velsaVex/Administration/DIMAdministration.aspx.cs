/*
 * Points the page's Frame element at one of several administration pages, chosen by the "type"
 * query-string value. It passes the workgroup and session taken from the CURRENT_WORKGROUP user
 * preference. The frame src is set only when the type is known and the preference has a non-empty
 * value.
 */
using ArticleImport;
using velsaVex.Controllers;
using velsaVex.Models;
using System;

namespace velsaVex.Administration
{
    public partial class DIMAdministration : BaseClass
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            // Stays empty for a missing or unknown type, which later skips setting the frame.
            string filterExpression = "";

            if (Request.QueryString["type"] == "DIM")
            {
                filterExpression = "Dispositivi.aspx?";
            }

            if (Request.QueryString["type"] == "SERVER")
            {
                filterExpression = "Servers.aspx?";
            }

            if (Request.QueryString["type"] == "ADMIN")
            {
                filterExpression = "Administration.aspx?";
            }

            if (Request.QueryString["type"] == "GESTIONE_UTENTI")
            {
                filterExpression = "Users.aspx?";
            }

            if (Request.QueryString["type"] == "INTEGRAZIONE")
            {
                filterExpression = "Integration.aspx?";
            }

            PreferenzeUtenteController preferenzeUtenteController = new PreferenzeUtenteController();

            PreferenzeUtente preferenzeUtente = preferenzeUtenteController.GetPreferenzaByChiave("CURRENT_WORKGROUP");

            if (preferenzeUtente != null)
            {
                if (!string.IsNullOrEmpty(preferenzeUtente.Valore))
                {
                    if (!string.IsNullOrEmpty(filterExpression))
                    {

                        // The preference value is split on ';': the second part, passed through
                        // CustomerLogger.SanitizeFileName, becomes session_id.
                        string ticket = CustomerLogger.SanitizeFileName(preferenzeUtente.Valore.Split(';')[1]);

                        // The first part becomes IdWorkGroup. For example, type=SERVER with value
                        // "abc;xyz" gives "Servers.aspx?IdWorkGroup=abc&session_id=" followed by
                        // the sanitized "xyz".
                        Frame.Attributes["src"] = filterExpression + string.Format("IdWorkGroup={0}&session_id={1}", preferenzeUtente.Valore.Split(';')[0], ticket);

                        Frame.Attributes["scrolling"] = "no";
                    }
                }
            }
        }
    }
}
