/*
 * Code-behind for an offer page's grids: it loads an offer header from the query string or
 * session, checks read permission, and fills the grid's code, description, currency and language.
 * The Init handler runs that loading first, because the price columns' display format uses the
 * `valuta` currency value it sets. The language chosen there goes into
 * `Session["LinguaCorrente"]`, which the binding helpers further down read to pick translated
 * property descriptions and values. Session also carries the default language list, the offer Id
 * and the grid data sources between requests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Results;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using DevExpress.Web;

namespace velsaVex.Frontend
{
    public partial class Offer : Page
    {
        /// <summary>
        /// Returns true only when both the user Id and back-office user type are in session and the
        /// controller grants permission for this offer; a missing session value gives false without
        /// calling the controller.
        /// </summary>
        public bool CheckReadPermission(OffertaTestata ot)
        {
            if (Session["UtenteId"] != null)
            {
                if (Session["BackOfficeUserType"] != null)
                { 
                    OffertaTestataController offertaTestataController = new OffertaTestataController();
                    // The session user Id is unboxed with a direct cast, so it must have been
                    // stored as a Guid.
                    bool isPermitted = offertaTestataController.HasOfferPermission(ot, (Guid)Session["UtenteId"], Session["BackOfficeUserType"].ToString());
                    return isPermitted;
                }
            }
            return false;
        }

        public void SetCodiceDescrizioneValutaLanguageFromOffertaTestataId(Guid OffertaTestataId)
        {
            // The default language list is loaded once per session and reused; later language
            // fallbacks here and in GetPropDescInLingua read this cached list in its stored order.
            if (Session["Lingue"] == null)
            {
                List<Lingua> lingue = null;
                LinguaController lc = new LinguaController(GetQuoteContext());
                lingue = lc.GetDefaultLanguages();
                Session["Lingue"] = lingue;
            }

            OffertaTestataController oc = new OffertaTestataController(GetQuoteContext());
            IHttpActionResult response = oc.GetOfferta(OffertaTestataId);

            OffertaTestata ot;
            // Only an OK result whose content is not null changes anything; any other result
            // leaves the labels, `valuta` and session values as they were.
            if (response is OkNegotiatedContentResult<OffertaTestata>)
            {
                OkNegotiatedContentResult<OffertaTestata> answer = (OkNegotiatedContentResult<OffertaTestata>)response;
                if (answer.Content != null)
                {
                    ot = answer.Content;
                    // The offer Id is stored in session even when permission is denied below.
                    Session["OffertaTestataGuid"] = ot.Id;
                    bool isOK = CheckReadPermission(ot);
                    // Without permission the grid is hidden and the permission message is shown,
                    // but currency and language are still set so later Init steps can run.
                    if (!isOK)
                    {
                        ASPxGridView1.Visible = false;
                        PermissionText.Visible = true;
                        PermissionTextMargin.Visible = true;
                    }
                    if (ot.Valuta != null)
                    {
                        valuta = ot.Valuta.Sigla;
                    }

                    Lingua lingua = null;
                    if (Session["Lingue"] != null)
                    {
                        lingua = ((List<Lingua>)Session["Lingue"]).FirstOrDefault();
                    }

                    // Language fallback order is the offer's own language short name, then the
                    // first cached default language, then the Italian constant; the session key
                    // receives a short name string, not a Guid.
                    if (ot.RifLanguage != null)
                    {
                        Session["OffertaLanguageGuid"] = ot.RifLanguage.DescrizioneBreve;
                    }
                    else
                    {
                        if (lingua != null)
                        {
                            if (lingua != null)
                            {
                                Session["OffertaLanguageGuid"] = lingua.DescrizioneBreve;
                            }
                        }
                        else
                        {
                            Session["OffertaLanguageGuid"] = Localization.ItIT;
                        }
                    }

                    // Code and description labels are filled only for permitted users, so a denied
                    // user sees no offer identity.
                    if (isOK)
                    {
                        CodiceOfferta.Text = ot.Codice;
                        DescrizioneOfferta.Text = ot.Descrizione;
                    }
                }
            }
        }

        /// <summary>
        /// Converts the language's LCID to a culture name and writes it into the offer's language
        /// short description; for example LCID 1033 gives "en-US".
        /// </summary>
        public bool TrySetLingua(Lingua Lingua, OffertaTestata ot)
        {
            try
            {
                if (Lingua != null)
                {
                    if (Lingua.Lcid.HasValue)
                    {
                        string s = Lingua.Lcid.ToString();
                        var name = new CultureInfo((int)Lingua.Lcid).Name;
                        if (name != null)
                        {
                            ot.RifLanguage.DescrizioneBreve = name;
                        }
                        // Returns true whenever an LCID is present, even if no name was written.
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        public void ErrorRedirect()
        { 
            // The error page URL is built from the "iQuoteServicesURL" app setting;
            // Response.Redirect with one argument ends the current response by default.
            Response.Redirect(ConfigurationManager.AppSettings["iQuoteServicesURL"] + "/Error.aspx");
        }

        /// <summary>
        /// Decides which offer to load from the "Command" query value, then sets the currency
        /// format of the three price columns and the current language used by the binding helpers.
        /// </summary>
        protected void ASPxGridView1_Init(object sender, EventArgs e)
        {
            if (Request.QueryString["Command"] != null)
            {
                if (Request.QueryString["Command"] == "ModifyOfferta")
                {
                    if (Request.QueryString["iQuoteOfferta"] != null)
                    {
                        Guid offertaTestataGuid = Guid.Empty;

                        try
                        {
                            // A malformed "iQuoteOfferta" value throws FormatException and sends
                            // the user to the error page.
                            offertaTestataGuid = new Guid(Request.QueryString["iQuoteOfferta"]);
                        }
                        catch(FormatException ex)
                        {
                            offertaTestataGuid = Guid.Empty;
                            ErrorRedirect();
                        }
                        SetCodiceDescrizioneValutaLanguageFromOffertaTestataId(offertaTestataGuid);
                    }
                }
            }

            if (Request.QueryString["Command"] != null)
            {
                if (Request.QueryString["Command"] == "ModifyRiga")
                {
                    if (ObjectDataSource2 != null)
                    {
                        // For "ModifyRiga" the offer is found through the row whose Id equals the
                        // session value "iQuoteRigaId", searched in the second data source's
                        // selected rows, which must be a List of OffertaRiga.
                        OffertaRiga riga = ((List<OffertaRiga>)ObjectDataSource2.Select()).Where(rec => rec.Id == ((Guid?)Session["iQuoteRigaId"])).FirstOrDefault();
                        if (riga != null)
                        {
                            SetCodiceDescrizioneValutaLanguageFromOffertaTestataId(riga.RifIdOfferta.Id);
                        }
                        else
                        {
                            ErrorRedirect();
                        }
                    }
                    else
                    {
                        ErrorRedirect();
                    }
                }
            }

            if (Request.QueryString["Command"] != null)
            {
                // Any Command other than the two handled values goes to the error page; with no
                // Command at all the method skips loading and goes straight to column formatting.
                if ((Request.QueryString["Command"] != "ModifyRiga") && (Request.QueryString["Command"] != "ModifyOfferta"))
                {
                    ErrorRedirect();
                }
            }

            //settaggio del DisplayFormat dinamico a seconda della valuta visualizzata
            GridViewDataTextColumn colPrezzo1 = null;
            GridViewDataTextColumn colPrezzo2 = null;
            GridViewDataTextColumn colPrezzo3 = null;

            // Locates the columns by field name; each price column is cast to a text column so its
            // edit properties can be reached.
            foreach (var column in ASPxGridView1.Columns)
            {
                if (column is GridViewDataColumn)
                {
                    if (((GridViewDataColumn)column).FieldName != null)
                        if (((GridViewDataColumn)column).FieldName.ToString() == "DPrezzoCorr")
                            colPrezzo1 = (GridViewDataTextColumn)column;

                    if (((GridViewDataColumn)column).FieldName != null)
                        if (((GridViewDataColumn)column).FieldName.ToString() == "DPrezzo")
                            colPrezzo2 = (GridViewDataTextColumn)column;
                    
                    if (((GridViewDataColumn)column).FieldName != null)
                        if (((GridViewDataColumn)column).FieldName.ToString() == "DPrezScont")
                            colPrezzo3 = (GridViewDataTextColumn)column;
                }
            }

            // The format puts the offer currency sign, a space, then the pattern from
            // VisibilitaDecimaliConverter, so `valuta` must already be set by the loading steps
            // above.
            colPrezzo1.PropertiesTextEdit.DisplayFormatString = valuta + " " + this.VisibilitaDecimaliConverter(0, true) + "";
            colPrezzo2.PropertiesTextEdit.DisplayFormatString = valuta + " " + this.VisibilitaDecimaliConverter(0, true) + "";
            colPrezzo3.PropertiesTextEdit.DisplayFormatString = valuta + " " + this.VisibilitaDecimaliConverter(0, true) + "";

            try
            {
                // A missing "iQuoteOfferta" value makes the Guid constructor throw, and the empty
                // catch then leaves `Session["LinguaCorrente"]` unchanged, as happens for
                // "ModifyRiga" requests.
                Guid offertaTestataGuid = new Guid(Request.QueryString["iQuoteOfferta"]);
                if (offertaTestataGuid != Guid.Empty)
                {
                    OffertaTestataController offertaTestataController = new OffertaTestataController();
                    IHttpActionResult response = offertaTestataController.GetOfferta(offertaTestataGuid);
                    
                    if (response is OkNegotiatedContentResult<OffertaTestata>)
                    {
                        OkNegotiatedContentResult<OffertaTestata> answer = (OkNegotiatedContentResult<OffertaTestata>)response;
                        // Null-conditional access stores null when the offer or its language is
                        // missing, which switches off the language lookups in GetPropDescInLingua
                        // and GetValoreProprieta.
                        Session["LinguaCorrente"] = answer?.Content?.RifLanguage?.Id;
                    }
                }
            }
            catch
            { 
            
            }
        }


        /// <summary>
        /// Binds the connection grid to the grouped list held in `Session["DataSourceGridAllacci"]`
        /// each time the grid initialises.
        /// </summary>
        protected void GridAllacci_Init(object sender, EventArgs e)
        {
            ((ASPxGridView)sender).DataSource = (List<AllacciamentoGrouped>)Session["DataSourceGridAllacci"];
            ((ASPxGridView)sender).DataBind();
        }

        /// <summary>
        /// Maps offer rows to Accessorio items for the accessories grid and stores them in session;
        /// an empty input stores an empty list.
        /// </summary>
        public void FillGridAccessoriDatasource(List<OffertaRiga> ListaAccessori)
        {
            var LAccessori = new List<Accessorio>();
            foreach (var item in ListaAccessori)
            {

                var accessorio = new Accessorio()
                {
                    Id = item.Id,
                    Quantita = item.Quantita,
                    QuantitaPredefinita = 0,
                    CodPnc = item.CodPnc,
                    Modello = item.Modello,
                    DescBreve = item.DescrizBreve,
                    ImportoListino = item.ImportoListino,
                    ImportoListinoCosto = item.ImportoAcquisto
                };

                LAccessori.Add(accessorio);

            }
            Session["DataSourceAccessori"] = LAccessori;
        }

        /// <summary>
        /// Asks the controller for the offer with its rows, passing the parent row Id as the last
        /// argument, and returns the rows; it returns null when the result is not OK or has no
        /// content.
        /// </summary>
        public List<OffertaRiga> GetRigaChildrens(Guid OffertaTestataId, Guid OffertaRigaId)
        {
            var res = new OffertaTestataController(dataContext).GetOffertaTestataWithRighe(OffertaTestataId, null, false, null, "", true, false, OffertaRigaId);
            if (res is OkNegotiatedContentResult<OffertaTestata>)
            {
                OkNegotiatedContentResult<OffertaTestata> answer = (OkNegotiatedContentResult<OffertaTestata>)res;
                if (answer.Content != null)
                {
                    return answer.Content.Righe;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the custom value as text when no Informazione is bound, otherwise its
        /// description in the language stored under `Session["LinguaGuid"]`, or an empty string
        /// when none is found.
        /// </summary>
        public string GetInformazioneValore(object info, object valoreCustom)
        {
            if (info == null)
            {
                return valoreCustom?.ToString() ?? "";
            }

            return (ValoreLocalizzatoDescrizioneController.FindDescrizione(((Informazione)info).Descrizione.Id, (Guid?)Session["LinguaGuid"], false, true, GetQuoteContext())?.Descrizione) ?? "";
        }

        /// <summary>
        /// Same lookup as GetInformazioneValore, using the same session language key and fallbacks.
        /// </summary>
        public string GetInformazioneValore1(object info, object valoreCustom)
        {
            if (info == null)
            {
                return valoreCustom?.ToString() ?? "";
            }
            return (ValoreLocalizzatoDescrizioneController.FindDescrizione(((Informazione)info).Descrizione.Id, (Guid?)Session["LinguaGuid"], false, true, GetQuoteContext())?.Descrizione) ?? "";
        }

        /// <summary>
        /// Picks a property description for the current language, loading the descriptions by
        /// property Id when the bound list is null.
        /// </summary>
        public string GetPropDescInLingua(object listDescrizioni, object ProprietaId)
        {
            if (listDescrizioni == null)
            {
                if (ProprietaId != null)
                {
                    listDescrizioni = new ProprietaDescrizioneController(GetQuoteContext()).GetByProprietaWithLingua((Guid)ProprietaId);
                }
            }

            //controllo idioma
            if (listDescrizioni != null && listDescrizioni is List<ProprietaDescrizione>)
            {
                ProprietaDescrizione pd = null;

                List<ProprietaDescrizione> li = (List<ProprietaDescrizione>)listDescrizioni;
                // With no current language in session the method returns an empty string, even if
                // descriptions exist.
                if (Session["LinguaCorrente"] != null)
                {
                    pd = li.Where(rec => rec.Lingua.Id == (Guid)Session["LinguaCorrente"]).FirstOrDefault();

                    if (pd != null && !string.IsNullOrEmpty(pd.Descrizione))
                    {
                        return pd.Descrizione;
                    }
                    else
                    {
                        if (Session["Lingue"] != null)
                        {
                            foreach (Lingua lng in (List<Lingua>)Session["Lingue"])
                            {
                                pd = li.Where(rec => rec.Lingua.Id == lng.Id).FirstOrDefault();
                                if (pd != null)
                                {
                                    if (!string.IsNullOrEmpty(pd.Descrizione))
                                    {
                                        return pd.Descrizione;
                                    }
                                }
                            }
                        }

                        //se sono qui c'è un problema di traduzioni sul db
                        if (li != null)
                        {
                            if (li.Count > 0)
                            {
                                // Last resort returns the first description in the list, even if
                                // its text is empty.
                                return li.FirstOrDefault().Descrizione;
                            }
                        }
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Formats a property value from whichever slot matches its ValueTypes; any slot that is
        /// null or of another type gives an empty string.
        /// </summary>
        public string GetValoreProprieta(object Type, object DoubleValue, object DateValue, object StrValue, object IntValue)
        {
            if (Type != null)
            {
                if (Type is ValueTypes)
                {
                    switch ((ValueTypes)Type)
                    {
                        case ValueTypes.TypeDouble:
                            if (DoubleValue != null && DoubleValue is double?)
                            {
                                // Double and int values use ToString with the current thread
                                // culture, so decimal separators follow the request culture.
                                return DoubleValue.ToString();
                            }
                            else
                            {
                                return "";
                            }

                        case ValueTypes.TypeDate:
                            if (DateValue != null && DateValue is DateTime?)
                            {
                                var dt = (DateTime)DateValue;
                                // Dates always use day/month/four-digit year with slashes,
                                // whatever the culture.
                                return dt.ToString("dd/MM/yyyy");
                            }
                            else
                            {
                                return "";
                            }

                        case ValueTypes.TypeInt:
                            if (IntValue != null && IntValue is int?)
                            {
                                return IntValue.ToString();
                            }
                            else
                            {
                                return "";
                            }

                        case ValueTypes.TypeString:
                            if (StrValue != null && StrValue is ValoreLocalizzato)
                            {
                                ValoreLocalizzato vl = (ValoreLocalizzato)StrValue;
                                ValoreLocalizzatoDescrizione vld = null;

                                // When a localized value has no descriptions loaded, the
                                // description for the current language is fetched and stored on
                                // the object itself, so later bindings of the same object reuse
                                // it.
                                if (vl.Descrizioni == null || vl.Descrizioni.Count <= 0)
                                {
                                    if (Session["LinguaCorrente"] != null)
                                    {
                                        vl.Descrizioni = new List<ValoreLocalizzatoDescrizione>() {
                                            new ValoreLocalizzatoDescrizioneController(GetQuoteContext()).FindDescrizione(vl.Id, (Guid?)Session["LinguaCorrente"], false) };
                                    }
                                }

                                if (vl.Descrizioni != null)
                                {
                                    if (Session["LinguaCorrente"] != null)
                                    {
                                        vld = vl.Descrizioni.Where(rec => rec.Lingua.Id == (Guid)Session["LinguaCorrente"]).FirstOrDefault();
                                        if (vld != null)
                                        {
                                            return vld.Descrizione;
                                        }
                                    }
                                }
                                // When no description matches the current language, the base
                                // description is returned.
                                return vl.DescrizioneBase;
                            }
                            else
                            {
                                return "";
                            }
                    }
                }
            }
            return "";
        }
    }
}
