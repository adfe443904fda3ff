/*
 * Base page for the administration pages that sets the thread culture for each request before the
 * page is built. InitializeCulture switches culture when the request posts a language choice.
 * SetCulture stores the chosen cultures in Session, and later requests reapply those stored
 * values. GetLocalizedString reads strings from the shared resource file in the current UI
 * culture.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Web.UI;

namespace velsaVex.Administration
{
    public class BaseClass : Page
    {
        public BaseClass()
        {
        }

        protected override void InitializeCulture()
        {
            string language = null;
            try
            {
                // Reading the request is guarded; if it fails, language stays null and no new
                // choice is applied.
                language = Request["language"];
            }
            catch (Exception)
            { }
   
            if (language != null)
                if (language.Equals("selectedLanguage"))
                {
                // The language parameter names the form field ("selectedLanguage") whose value is
                // a two-letter code. Any other code leaves the culture unchanged.
                switch (Request.Form[Request["language"]])
                {
                    case "it":
                        SetCulture("it-IT", "it-IT");
                        break;
                    case "en":
                        SetCulture("en-GB", "en-GB");
                        break;
                    case "fr":
                        SetCulture("fr-FR", "fr-FR");
                        break;
                    case "es":
                        SetCulture("es-ES", "es-ES");
                        break;
                    case "pt":
                        SetCulture("pt-PT", "pt-PT");
                        break;
                    default:
                        break;
                }
            }

            // Both stored cultures must be present. This carries the last choice to later
            // requests, and on the request that made the choice it reapplies the values just set.
            if (Session["CurrentUICulture"] != null)
                if (Session["CurrentCulture"] != null)
                {
                    Thread.CurrentThread.CurrentUICulture = (CultureInfo)Session["CurrentUICulture"];
                    Thread.CurrentThread.CurrentCulture = (CultureInfo)Session["CurrentCulture"];
                }
        }

        protected void SetCulture(string name, string locale)
        {
            // The UI culture drives resource lookup, while the culture drives date and number
            // formatting.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
            Thread.CurrentThread.CurrentCulture = new CultureInfo(locale);
            Session["CurrentUICulture"] = Thread.CurrentThread.CurrentUICulture;
            Session["CurrentCulture"] = Thread.CurrentThread.CurrentCulture;
        }

        public string GetLocalizedString(string name)
        {
            // ResourceManager.GetString returns null for an unknown name.
            return Resources.velsaVexResource.ResourceManager.GetString(name);
        }
    }
}
