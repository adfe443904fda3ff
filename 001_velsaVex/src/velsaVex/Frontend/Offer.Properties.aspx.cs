/*
 * Code-behind for the Offer page that turns offer property values into display form and keeps
 * per-user state in Session across requests. ConvertProprietaValueUnits rescales a numeric value
 * from its unit Um to its unit UmFinale. SetCustomProprietaAllacciamento fills a
 * CustomProprietaAllacciamento with a localized name, a formatted value and the unit Sigla. The
 * grid handlers bind from lists held in Session. The nested property grids depend on the GroupId
 * that GridAllacci_DetailRowExpandedChanged stores in Session["PGGrouped"]. The language chosen in
 * the combo is applied in InitializeCulture and saved in Session, where later requests,
 * ComboboxLingua_Load and the description lookups read it, until logout clears the Session.
 */
using DevExpress.Web;
using DevExpress.XtraReports.UI;
using velsaVex.Models;
using iQuoteSQLiteManager;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using velsaVex.Controllers;
using iQuoteResources;
using System.Globalization;
using System.Web.Hosting;
using System.Web.UI.HtmlControls;
using System.Threading;
using System.Xml.Linq;
using velsaVex.DAL;
using System.Web.Http;
using System.Net.Http;
using Azure.Core;
using DocumentFormat.OpenXml.Wordprocessing;
using static velsaVex.Frontend.Offer;


namespace velsaVex.Frontend
{
    public partial class Offer : System.Web.UI.Page
    {
        /// <summary>
        /// Rescales the value in place as value / Um.RapportoUnita * UmFinale.RapportoUnita. For
        /// example, IntValue 2500 with Um.RapportoUnita 1000 and UmFinale.RapportoUnita 1 gives
        /// 2.5, and Convert.ToInt32 rounds half to even, giving 2. The int and double branches are
        /// exclusive because ValueType matches only one of them.
        /// </summary>
        private void ConvertProprietaValueUnits(Models.ProprietaIstanzaRigaOfferta p)
        {
            // Returns unchanged when the property or either unit is missing, so both ratios exist
            // for the arithmetic below.
            if (p == null || p.Proprieta == null || p.Proprieta?.Um == null || p.Proprieta.Um == null || p.Proprieta.UmFinale == null)
            {
                return;
            }
              // The int is parsed back from its own string under the current thread culture. Any
              // exception, such as an Int32 overflow from Convert.ToInt32, is caught before the
              // assignment, so IntValue keeps its old value.
              if (p.ValueType == ValueTypes.TypeInt)
              {
                  try
                  {
                      double? doubleValue = null;

                      // A null or empty value ends the method with nothing changed.
                      if (p.IntValue == null || p.IntValue == null || p.IntValue.ToString() == string.Empty)
                          return;

                      doubleValue = double.Parse(p.IntValue.ToString());

                      if (doubleValue != null)
                      {
                          doubleValue = doubleValue / p.Proprieta.Um.RapportoUnita;
                          doubleValue = doubleValue * p.Proprieta.UmFinale.RapportoUnita;

                          p.IntValue = Convert.ToInt32(doubleValue);
                      }
                  }
                  catch (Exception)
                  {

                  }
              }


              // Same formula as the int branch, but the result is stored without rounding. For
              // example, 2500 / 1000 * 1 stays 2.5.
              if (p.ValueType == ValueTypes.TypeDouble)
              {
                  double? doubleValue = null;

                  try
                  {
                      if (p.DblValue == null || p.DblValue == null || p.DblValue.ToString() == string.Empty)
                          return;

                      // The string round trip uses the current thread culture for both formatting
                      // and parsing. A failure returns with DblValue unchanged.
                      doubleValue = double.Parse(p.DblValue.ToString());

                      if (doubleValue != null)
                      {
                          doubleValue = doubleValue / p.Proprieta.Um.RapportoUnita;
                          doubleValue = doubleValue * p.Proprieta.UmFinale.RapportoUnita;

                          p.DblValue = doubleValue;
                      }
                  }
                  catch (Exception)
                  {
                      return;
                  }
              }
        }

        /// <summary>
        /// Fills cpa from piar and does nothing when piar is null. Nome comes from the property's
        /// descriptions, and Valore is formatted according to ValueType. SiglaUnitaMisura is set
        /// only for a non-empty value whose property has both units. Any field a branch does not
        /// assign keeps whatever cpa already held.
        /// </summary>
        public void SetCustomProprietaAllacciamento(Models.ProprietaIstanzaAllacciamentoRigaOfferta piar, CustomProprietaAllacciamento cpa)
        {

            if (piar != null)
            {
                if (piar.Proprieta != null)
                {
                    // Replaces piar.Proprieta.Descrizioni with a fresh list from the controller,
                    // so the caller's object is changed too.
                    ProprietaDescrizioneController pdc = new ProprietaDescrizioneController(GetQuoteContext());
                    piar.Proprieta.Descrizioni = pdc.GetByProprietaWithLingua(piar.Proprieta.Id);
                    if (piar.Proprieta.Descrizioni != null)
                    {
                        if (piar.Proprieta.Descrizioni.Count > 0)
                        {
                            // When Session holds no culture, Nome is not assigned at all, even
                            // though descriptions exist.
                            if (Session["Env.Lingua"] != null)
                            {
                                
                                // A description matches only when its Lingua has the same LCID as
                                // the session UI culture and is also marked ValoreDefault. For
                                // example, it-IT (LCID 1040) matches a Lingua with Lcid 1040 only
                                // if that Lingua has ValoreDefault true.
                                ProprietaDescrizione descrizioneProprieta = piar.Proprieta.Descrizioni.Where(d => d.Lingua.Lcid == ((System.Globalization.CultureInfo)Session["Env.Lingua"]).LCID && d.Lingua.ValoreDefault == true).FirstOrDefault();
                                if (descrizioneProprieta != null)
                                {
                                    cpa.Nome = descrizioneProprieta.Descrizione;
                                }
                                else
                                {
                                    // Count > 0 was checked above, so FirstOrDefault returns an
                                    // element here.
                                    descrizioneProprieta = piar.Proprieta.Descrizioni.FirstOrDefault();
                                    cpa.Nome = descrizioneProprieta.Descrizione;
                                }
                            }
                        }
                        else
                        {
                            cpa.Nome = "";
                        }
                    }
                    else
                    {
                        cpa.Nome = "";
                    }
                }

                // ValueType chooses which typed field is shown. A null field gives an empty
                // string, and any other ValueType leaves Valore untouched.
                switch (piar.ValueType)
                {
                    case ValueTypes.TypeDouble:
                        // ToString uses the current thread culture, which InitializeCulture set
                        // from Session. For example, 3.5 becomes "3,5" under it-IT and "3.5" under
                        // en-US.
                        if (piar.DblValue != null)
                        {
                            if (piar.DblValue != null)
                                cpa.Valore = piar.DblValue.ToString();
                        }
                        else
                        {
                            cpa.Valore = "";
                        }
                        break;
                    case ValueTypes.TypeDate:
                        if (piar.DateValue != null)
                        {
                            // Uses a fixed day-month-year pattern with hyphens rather than the
                            // culture's short date pattern.
                            if (piar.DateValue != null)
                                cpa.Valore = piar.DateValue.Value.ToString("dd-MM-yyyy");
                        }
                        else
                        {
                            cpa.Valore = "";
                        }
                        break;
                    case ValueTypes.TypeInt:
                        if (piar.IntValue != null)
                        {
                            if (piar.IntValue != null)
                                cpa.Valore = piar.IntValue.ToString();
                        }
                        else
                        {
                            cpa.Valore = "";
                        }
                        break;
                    // Lookup order for strings: the session-language description (same rule as
                    // Nome), then DescrizioneBase, then the first description, then an empty
                    // string. Without a session culture the first step is skipped.
                    case ValueTypes.TypeString:
                        if (piar.StrValue != null)
                        {
                            ValoreLocalizzatoDescrizione vtd = null;
                            if (piar.StrValue.Descrizioni != null)
                            {
                                if (Session["Env.Lingua"] != null)
                                {
                                    vtd = piar.StrValue.Descrizioni.Where(d => d.Lingua.Lcid == ((System.Globalization.CultureInfo)Session["Env.Lingua"]).LCID && d.Lingua.ValoreDefault == true).FirstOrDefault();
                                    if (vtd != null)
                                    {
                                        cpa.Valore = vtd.Descrizione;
                                    }
                                    else
                                    {
                                        if (piar.StrValue.DescrizioneBase != null)
                                            cpa.Valore = piar.StrValue.DescrizioneBase;
                                        else
                                        {
                                            vtd = piar.StrValue.Descrizioni.FirstOrDefault();
                                            if (vtd != null)
                                                cpa.Valore = vtd.Descrizione;
                                            else
                                                cpa.Valore = "";
                                        }
                                    }
                                }
                                else
                                {
                                    if (piar.StrValue.DescrizioneBase != null)
                                        cpa.Valore = piar.StrValue.DescrizioneBase;
                                    else
                                    {
                                        vtd = piar.StrValue.Descrizioni.FirstOrDefault();
                                        if (vtd != null)
                                            cpa.Valore = vtd.Descrizione;
                                        else
                                            cpa.Valore = "";
                                    }
                                }
                            }
                            else
                            {
                                // With no description list, DescrizioneBase is used as is, so
                                // Valore can end up null here.
                                cpa.Valore = piar.StrValue.DescrizioneBase;
                            }
                        }
                        else
                        {
                            cpa.Valore = "";
                        }
                        break;
                    default: break;
                }
                // The symbol shown is the one for UmFinale, the unit ConvertProprietaValueUnits
                // converts to. A null or empty Valore gets no symbol.
                if (piar.Proprieta != null)
                {
                    if (piar.Proprieta.UmFinale != null)
                    {
                        if (piar.Proprieta.Um != null)
                        {
                            if (!string.IsNullOrEmpty(cpa.Valore))
                                cpa.SiglaUnitaMisura = piar.Proprieta.UmFinale.Sigla;
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Binds the external properties of the group whose GroupId is stored in
        /// Session["PGGrouped"]. It needs Session["RigaGrouped"] to hold the grouped list. Only
        /// DataSource is set here; binding is left to the grid.
        /// </summary>
        protected void GridProprietaEsterne_Init(object sender, EventArgs e)
        {
            if (Session["PGGrouped"] != null)
            {
                AllacciamentoGrouped p = ((List<AllacciamentoGrouped>)Session["RigaGrouped"]).Where(d => d.GroupId == (Guid)Session["PGGrouped"]).FirstOrDefault();
                if (p != null)
                {
                    ((DevExpress.Web.ASPxGridView)sender).DataSource = p.EsternoProprieta;
                }
            }
        }



        /// <summary>
        /// Remembers only the most recently expanded row's GroupId, so both nested grid Init
        /// handlers pick that group. Collapsing a row leaves the stored id as it is.
        /// </summary>
        protected void GridAllacci_DetailRowExpandedChanged(object sender, DevExpress.Web.ASPxGridViewDetailRowEventArgs e)
        {
            if (e.Expanded)
            {
                var grid = (sender as ASPxGridView);
                AllacciamentoGrouped row = (AllacciamentoGrouped)grid.GetRow(e.VisibleIndex);
                Session["PGGrouped"] = row.GroupId;
            }
        }

        /// <summary>
        /// Same lookup as GridProprietaEsterne_Init, but binds the group's internal properties.
        /// </summary>
        protected void GridProprietaInterne_Init(object sender, EventArgs e)
        {
            if (Session["PGGrouped"] != null)
            {
                AllacciamentoGrouped p = ((List<AllacciamentoGrouped>)Session["RigaGrouped"]).Where(d => d.GroupId == (Guid)Session["PGGrouped"]).FirstOrDefault();
                if (p != null)
                {
                    ((DevExpress.Web.ASPxGridView)sender).DataSource = p.InternoProprieta;
                }
            }
        }

        /// <summary>
        /// Tab indexes are positional. Tabs 1 and 3 are hidden while AllaccioAttivo is true, and
        /// tab 2 is shown only when EditableProp is true. The guard checks only EditableProp, so
        /// Session["AllaccioAttivo"] must be set whenever EditableProp is.
        /// </summary>
        protected void RigaPageControl_Load(object sender, EventArgs e)
        {
            if (Session["EditableProp"] != null)
            {
                ((DevExpress.Web.ASPxPageControl)sender).TabPages[1].Visible = !(bool)Session["AllaccioAttivo"];
                ((DevExpress.Web.ASPxPageControl)sender).TabPages[2].Visible = (bool)Session["EditableProp"];
                ((DevExpress.Web.ASPxPageControl)sender).TabPages[3].Visible = (!(bool)Session["AllaccioAttivo"]);
            }
        }

        /// <summary>
        /// Binds the accessory list from Session immediately; without that entry the grid is left
        /// unbound.
        /// </summary>
        protected void GridAccessori_Init(object sender, EventArgs e)
        {
            if (Session["Accessori"] != null)
            {
                ((DevExpress.Web.ASPxGridView)sender).DataSource = (List<Accessorio>)Session["Accessori"];
                ((DevExpress.Web.ASPxGridView)sender).DataBind();
            }
        }

        /// <summary>
        /// Binds the property instances from Session immediately, in the same way as
        /// GridAccessori_Init.
        /// </summary>
        protected void GridProprieta_Init(object sender, EventArgs e)
        {
            if (Session["ProprietaIstanze"] != null)
            {
                ((DevExpress.Web.ASPxGridView)sender).DataSource = (List<Models.ProprietaIstanzaRigaOfferta>)Session["ProprietaIstanze"];
                ((DevExpress.Web.ASPxGridView)sender).DataBind();
            }
        }

        /// <summary>
        /// Routes to the virtual Dispose(bool), which holds no cleanup here, and then suppresses
        /// finalization.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {

        }

        /// <summary>
        /// Runs before controls load their posted values, so the combo's new value is read from the
        /// raw form field named by __EVENTTARGET. Only the six listed culture names are applied;
        /// any other value is ignored.
        /// </summary>
        protected override void InitializeCulture()
        {
            if (Request["__EVENTTARGET"] != null)
            {
                if (Request["__EVENTTARGET"].Equals("ctl00$MainNavBar$ComboboxLingua"))
                {
                    string val = Request.Form[Request["__EVENTTARGET"]];
                    switch (val)
                    {
                        case "it-IT":
                            SetCulture("it-IT", "it-IT");
                            break;
                        case "en-US":
                            SetCulture("en-US", "en-US");
                            break;
                        case "es-ES":
                            SetCulture("es-ES", "es-ES");
                            break;
                        case "fr-FR":
                            SetCulture("fr-FR", "fr-FR");
                            break;
                        case "de-DE":
                            SetCulture("de-DE", "de-DE");
                            break;
                        case "zh-CN":
                            SetCulture("zh-CN", "zh-CN");
                            break;
                    }
                }
            }

            // Reapplies the cultures stored in Session, including ones SetCulture has just saved,
            // so every request uses the user's language. Both Session keys must be present for
            // this to happen.
            if (Session["Env.Lingua"] != null)
            {
                if (Session["Env.Lingua2"] != null)
                {
                    Thread.CurrentThread.CurrentUICulture = (CultureInfo)Session["Env.Lingua"];
                    Thread.CurrentThread.CurrentCulture = (CultureInfo)Session["Env.Lingua2"];
                }
            }

        }

        /// <summary>
        /// Sets the UI culture (resources) and the formatting culture (numbers, dates) separately
        /// and stores both for later requests. The callers here always pass the same name for both.
        /// </summary>
        protected void SetCulture(string name, string locale)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
            Thread.CurrentThread.CurrentCulture = new CultureInfo(locale);

            Session["Env.Lingua"] = Thread.CurrentThread.CurrentUICulture;
            Session["Env.Lingua2"] = Thread.CurrentThread.CurrentCulture;
        }

        protected void ComboboxLingua_Load(object sender, EventArgs e)
        {
            foreach (DevExpress.Web.ListEditItem item in ((DevExpress.Web.ASPxComboBox)ComboboxLingua).Items)
            { 
                // Builds each flag image path from the ImagesPathConfigKey setting, a backslash,
                // and the item value. For example, item "de-DE" gives
                // "<setting>\lingua_de-DE.png".
                item.ImageUrl = ConfigurationManager.AppSettings["ImagesPathConfigKey"] + @"\lingua_" + item.Value?.ToString() + @".png";
            }

            // Selection is by index and assumes the items are ordered en-US, it-IT, zh-CN, es-ES,
            // fr-FR, de-DE. Reordering the items means changing these numbers. A culture name not
            // listed leaves the selection unchanged.
            if (Session["Env.Lingua2"] != null)
            {
                if (((CultureInfo)Session["Env.Lingua2"]).Name == "en-US")
                {
                    ComboboxLingua.SelectedIndex = 0;
                }
                if (((CultureInfo)Session["Env.Lingua2"]).Name == "it-IT")
                {
                    ComboboxLingua.SelectedIndex = 1;
                }

                if (((CultureInfo)Session["Env.Lingua2"]).Name == "zh-CN")
                {
                    ComboboxLingua.SelectedIndex = 2;
                }

                if (((CultureInfo)Session["Env.Lingua2"]).Name == "es-ES")
                {
                    ComboboxLingua.SelectedIndex = 3;
                }

                if (((CultureInfo)Session["Env.Lingua2"]).Name == "fr-FR")
                {
                    ComboboxLingua.SelectedIndex = 4;
                }

                if (((CultureInfo)Session["Env.Lingua2"]).Name == "de-DE")
                {
                    ComboboxLingua.SelectedIndex = 5;
                }
            }
            else
            {
                // With no saved culture, the thread's current culture chooses the item instead.
                if (Thread.CurrentThread.CurrentCulture.Name == "en-US")
                {
                    ComboboxLingua.SelectedIndex = 0;
                }
                if (Thread.CurrentThread.CurrentCulture.Name == "it-IT")
                {
                    ComboboxLingua.SelectedIndex = 1;
                }

                if (Thread.CurrentThread.CurrentCulture.Name == "zh-CN")
                {
                    ComboboxLingua.SelectedIndex = 2;
                }

                if (Thread.CurrentThread.CurrentCulture.Name == "es-ES")
                {
                    ComboboxLingua.SelectedIndex = 3;
                }

                if (Thread.CurrentThread.CurrentCulture.Name == "fr-FR")
                {
                    ComboboxLingua.SelectedIndex = 4;
                }

                if (Thread.CurrentThread.CurrentCulture.Name == "de-DE")
                {
                    ComboboxLingua.SelectedIndex = 5;
                }
            }
        }

        protected void RefreshOfferRows_Click(object sender, EventArgs e)
        {
            // ObjectDataSource2 ties its cached data to the cache entry named by
            // CacheKeyDependency. Removing and reinserting that entry invalidates the cached rows.
            Cache.Remove(ObjectDataSource2.CacheKeyDependency);
            Cache[ObjectDataSource2.CacheKeyDependency] = DateTime.Now;

            // Redirects to the same URL so a fresh request rebinds from the data source rather
            // than from cached or posted state. Response.Redirect also ends the current response.
            Response.Redirect(HttpContext.Current.Request.Url.AbsoluteUri);
        }

        /// <summary>
        /// Clears the page's Session keys one by one, then clears and abandons the whole Session.
        /// Abandon takes effect at the end of the request, while RemoveAll empties the items at
        /// once.
        /// </summary>
        protected void ButtonLogout_Click1(object sender, EventArgs e)
        {           
            Session["Interfaccia"] = null;
            Session["Catalogo"] = null;
            Session["Preventivo"] = null;
            Session["Rows"] = null;
            Session["Catalogo"] = null;
            Session["ApplicazioneSezioneProcesso"] = null;
            Session["BackupOrdine"] = null;
            Session["Customer"] = null;
            Session["parametriFormula"] = null;
            Session["DataOfferta"] = null;
            Session["ZonaFiera"] = null;
            Session["Env.Lingua"] = null;
            Session["Env.Lingua2"] = null;
            Session["Azione"] = null;
            Session["UrlCompleto"] = null;
            Session["Catalogo"] = null;
            Session["WebSiteUrl"] = null;
            Session["Env.Lingua"] = null;
            Session["RigaGrouped"] = null;
            Session["Accessori"] = null;
            Session["Env.Lingua"] = null;
            Session["ProprietaIstanze"] = null;
            Session["EditableProp"] = null;
            Session["AllaccioAttivo"] = null;
            Session["PGGrouped"] = null;
            Session["UserType"] = null;
            Session["FieldsDisable"] = null;
            Session["VersioneRapporto"] = null;
            Session["VersioneAllegati"] = null;
            Session["PartNumberReale"] = null;
            Session["MrpRowTemp"] = null;
            Session["IdentificativoUnivoco"] = null;
            Session["DescrizioneCliente"] = null;

            this.Context.Session.Abandon();
            Session.RemoveAll();
            Session.Abandon();


            // The login URL is built from the ImagesPathConfigKey setting joined with a backslash,
            // the same base that ComboboxLingua_Load uses for the flag images.
            Response.Redirect(string.Format(@"{0}\login.aspx", System.Configuration.ConfigurationManager.AppSettings["ImagesPathConfigKey"]));
        }
    }
}
