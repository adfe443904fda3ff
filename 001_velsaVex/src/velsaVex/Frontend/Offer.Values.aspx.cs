/*
 * Formats offer grid values and prepares the grid's layout when it loads. Row-type values become
 * localized category labels, doubles get the page's currency prefix, and numeric values can be
 * rescaled into a measurement unit read from an XML configuration kept in session. On load, the
 * user's workgroup permissions decide whether a saved client layout is restored from the layouts
 * data source. Every path through Load then sets column visibility from the page's Show flags.
 */
using velsaVex.Controllers;
using velsaVex.Helper;
using velsaVex.Models;
using velsaVex.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;

using DevExpress.Web;
using System.Windows.Forms;

namespace velsaVex.Frontend
{
    public partial class Offer : System.Web.UI.Page
    {

        /// <summary>
        /// Groups every RowType into one of four localized labels: normal, optional, alternative or
        /// existing. Null, a non-RowType value, or an enum member not listed below all give an
        /// empty string.
        /// </summary>
        public String GetTipo(object Tipo)
        {
            if (Tipo == null) return "";

            if (Tipo is RowType)
            {
                switch ((RowType)Tipo)
                {
                    // Plain, Special, Configuration and AddingCost rows all count as normal.
                    case RowType.Accessory:
                    case RowType.Accessory_Special:
                    case RowType.Shelf:
                    case RowType.Item:
                    case RowType.Item_Special:
                    case RowType.Shelf_Special:
                    case RowType.Configuration:
                    case RowType.Accessory_AddingCost:
                        return velsaVexResource.Normal;
                    case RowType.Accessory_Optional:
                    case RowType.Accessory_Optional_Special:
                    case RowType.Item_Optional:
                    case RowType.Item_Optional_Special:
                    case RowType.Shelf_Optional:
                    case RowType.Shelf_Optional_Special:
                        return velsaVexResource.Optional;
                    case RowType.Accessory_Alternative:
                    case RowType.Item_Alternative:
                    case RowType.Item_Alternative_Special:
                    case RowType.Accessory_Alternative_Special:
                    case RowType.Shelf_Alternative:
                    case RowType.Shelf_Alternative_Special:
                        return velsaVexResource.Alternative;
                    case RowType.Item_Existing:
                    case RowType.Accessory_Existing:
                    case RowType.Shelf_Existing:
                        return velsaVexResource.Existent;
                    // Any RowType member not named in a case above falls here.
                    default:
                        return "";
                }
            }
            else
            {
                return "";
            }



        }

        /// <summary>
        /// Only a double gets the currency prefix, and its decimals go through
        /// VisibilitaDecimaliConverter; ints, decimals and any other type come back as plain
        /// ToString even when a currency is set. Null gives an empty string.
        /// </summary>
        public String AggiungiValuta(object numero)
        {
            if (numero == null) return "";

            if (valuta == null)
            {
                return numero.ToString();
            }
            else
            {
                if (numero is double)
                {
                    return String.Format("{0} {1}", valuta, VisibilitaDecimaliConverter((double)numero,false));
                }
                else
                {
                    return numero.ToString();
                }
            }
        }

        /// <summary>
        /// Null-safe ToString; null gives an empty string.
        /// </summary>
        public String GetValore(object stringa)
        {
            if (stringa == null) return "";
            return stringa.ToString();
        }

        /// <summary>
        /// Returns the converted text only when every step succeeds: the value parses as a double,
        /// the session holds a ConfigurazioneUnitaMisura, TipoValore is given, and
        /// GetUnitConversion resolves a unit. If any step fails, the input's own text is returned
        /// unchanged.
        /// </summary>
        public String GetValoreConverted(object ValoreDaConvertire, object TipoValore)
        {

            if (ValoreDaConvertire == null) return "";
            double? Valore;

            Valore = null;

            try
            {
                // double.Parse uses the current thread culture, so the decimal separator accepted
                // depends on the request culture; a failed parse only leaves Valore null.
                Valore = double.Parse(ValoreDaConvertire.ToString());
            }
            catch
            {
                Valore = null;
            }

            if (Valore != null)
            {

                if (Session[UserPropertyValues.configurazione_unita_di_misura] != null)
                {
                    if (Session[UserPropertyValues.configurazione_unita_di_misura] is ConfigurazioneUnitaMisura)
                    {
                        List<ConfigurazioneUnitaMisuraItem> ConfigurazioniUnitaMisura = null;
                        try
                        {
                            // The configuration is stored as an XML string in Valore and is
                            // deserialized again on every call. If deserialization fails, the list
                            // stays null and is still passed to GetUnitConversion.
                            ConfigurazioniUnitaMisura = ConfigurazioneUnitaMisura.DeserializeXml<List<ConfigurazioneUnitaMisuraItem>>(((ConfigurazioneUnitaMisura)Session[UserPropertyValues.configurazione_unita_di_misura]).Valore, typeof(List<ConfigurazioneUnitaMisuraItem>));
                        }
                        catch
                        {

                        }

                        if (TipoValore != null)
                        {
                            UnitaMisura MisuraFinale = UnitaMisura.GetUnitConversion(TipoValore.ToString(), ConfigurazioniUnitaMisura);

                            if (MisuraFinale != null)
                            {
                                return SetConvertedValue(Valore, MisuraFinale);
                            }
                        }

                    }
                }
            }


            // Fallback for unparsable values and unresolved units.
            if (ValoreDaConvertire == null) return "";
            else return ValoreDaConvertire.ToString();
        }

        /// <summary>
        /// Multiplies the value by RapportoUnita and appends Sigla. For example, 2.5 with
        /// RapportoUnita 10 and Sigla "mm" gives "25 mm". With ShowAsFraction, the product is first
        /// rendered by ToFractions. A null value returns null rather than an empty string.
        /// </summary>
        public String SetConvertedValue(double? valore, UnitaMisura MisuraFinale)
        {
            double? ConvertedValue = null;

            try
            {

                if (valore == null) return null;

                // The value is turned into text and parsed again; a parse failure, like any other
                // exception here, returns the unconverted value's text.
                ConvertedValue = double.Parse(valore.ToString());

                if (ConvertedValue != null)
                {

                    switch (MisuraFinale.ShowAsFraction)
                    {
                        case false:
                            ConvertedValue = ConvertedValue * MisuraFinale.RapportoUnita;
                            return ((String.Format("{0} {1}", ConvertedValue, MisuraFinale.Sigla)));
                        case true:
                            ConvertedValue = ConvertedValue * MisuraFinale.RapportoUnita;
                            return ((String.Format("{0} {1}", ConvertedValue.Value.ToFractions(), MisuraFinale.Sigla)));
                    }

                }

            }
            catch (Exception ex)
            {


                return valore.ToString();
            }

            return valore.ToString();

        }

        /// <summary>
        /// Returns a new empty list on each call.
        /// </summary>
        public List<ConfigurazioneUnitaMisuraItem> GetConfigurazioniUnitaMisuraDefault()
        {
            return new List<ConfigurazioneUnitaMisuraItem>();
        }

        #region GridView


        /// <summary>
        /// Clears IsZona as each grid row is created.
        /// </summary>
        protected void ASPxGridView1_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
        {
            IsZona = false;
        }

        /// <summary>
        /// Runs on every request. Users holding the own-zone-only permission skip layout restoring.
        /// For other users, the layout whose id is stored in session is loaded. If no id is stored
        /// yet, the user's default layout (or the first one) is loaded, and an id is saved to
        /// session for later requests.
        /// </summary>
        protected void ASPxGridView1_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {
                for (int i = 0; i < ASPxGridView1.VisibleRowCount; i++)
                {
                    // A row whose level equals GroupCount is a data row, not a group header.
                    if (ASPxGridView1.GetRowLevel(i) == ASPxGridView1.GroupCount)
                    {
                        // obtaining an ID for each row, representing the last level, currently displayed on the page. 
                        Object rowId = ASPxGridView1.GetRowValues(i, ASPxGridView1.KeyFieldName);
                    }
                }
            }





            if (Session[UserPropertyValues.ID_Utente] != null)
            {
                if (Session[UserPropertyValues.ID_Utente] is Guid)
                {
                    PermessoUtenteController controller = new PermessoUtenteController();

                    // IDFather is cast directly, so it must also be a Guid in session whenever
                    // ID_Utente is.
                    var list = controller.GetUserWorkgroupPermessi((Guid)Session[UserPropertyValues.ID_Utente], (Guid)Session[UserPropertyValues.IDFather]);

                    if (list != null)
                    {
                        if (list.Count > 0)
                        {
                            // Permission names are matched against the enum member's name text.
                            if (list.Where(x => x.Nome == EnumPermessi.PermessoOfferteVisualizzaSoloAZonaPropria.ToString()).Any())
                            {
                                // Column visibility is applied here before the early return, so
                                // this path also ends with it.
                                ApplyColumnVisibility();
                                return;
                            }
                        }

                    }


                    // The data source's Select result is cast directly to a list of
                    // PreferenzeReport.
                    List<PreferenzeReport> layouts = (List<PreferenzeReport>)this.LayoutsDataSource.Select();

                    if (layouts != null)
                    {
                        if (Session[UserPropertyValues.PredefinedUserClientLayout] != null)
                        {

                            var layout = layouts.FirstOrDefault(x => x.Id == (Guid)Session[UserPropertyValues.PredefinedUserClientLayout]);
                            if (layout != null)
                            {
                                try
                                {
                                    // An invalid layout XML is ignored and the grid keeps its
                                    // current layout.
                                    this.ASPxGridView1.LoadClientLayout(layout.XmlParse);
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                    if (layouts != null && layouts.Count > 0)
                    {
                        if (Session[UserPropertyValues.PredefinedUserClientLayout] == null)
                        {
                            LoginUserPreferenzeReportController myController = new LoginUserPreferenzeReportController();
                            var defaultList = myController.QueryByUserAndType((Guid)Session[UserPropertyValues.ID_Utente],TipoReport.WebClientOfferLayout);
                            // First is safe here because Count was checked above.
                            PreferenzeReport predefined = layouts.First();

                            if (defaultList.Count > 0)
                            {
                                // If the stored default points to no listed layout, predefined
                                // becomes null. The XmlParse access below then throws inside the
                                // try and is swallowed, so no layout is loaded.
                                predefined = layouts.FirstOrDefault(x => x.Id == defaultList.First().R_PreferenzeReport);
                            }


                            try
                            {
                                this.ASPxGridView1.LoadClientLayout(predefined.XmlParse);
                            }
                            catch
                            {

                            }

                            // The id saved to session comes from the combobox's selected position,
                            // not from predefined. SelectedIndex must therefore be a valid index
                            // into layouts; once the id is stored, later loads take the branch
                            // above.
                            var layout = layouts.ElementAt(ComboboxLayouts.SelectedIndex);

                            Session[UserPropertyValues.PredefinedUserClientLayout] = layout.Id;
                        }
                    }


                }

            }
            // Reached when the user id is missing or not a Guid, and after layout loading.
            ApplyColumnVisibility();

          }

        /// <summary>
        /// ShowPairColumns and ShowSixColumns decide whether their columns appear in the
        /// customization form. Columns are only ever hidden here when a flag is false; a true flag
        /// leaves visibility to the loaded layout.
        /// </summary>
        private void ApplyColumnVisibility()
        {
            ASPxGridView1.Columns["RiferimentoZonaAgente"].ShowInCustomizationForm = ShowPairColumns;
            ASPxGridView1.Columns["txt_emailagente"].ShowInCustomizationForm = ShowPairColumns;

            // Riferimento's customization entry follows ShowPairColumns, while its visibility
            // below follows ShowSingleColumn.
            ASPxGridView1.Columns["Riferimento"].ShowInCustomizationForm = ShowPairColumns;
            ASPxGridView1.Columns["R_Agente"].ShowInCustomizationForm = ShowSixColumns;
            ASPxGridView1.Columns["RifAgente"].ShowInCustomizationForm = ShowSixColumns;
            ASPxGridView1.Columns["NomeAgenteCommerciale"].ShowInCustomizationForm = ShowSixColumns;
            ASPxGridView1.Columns["CognomeAgenteCommerciale"].ShowInCustomizationForm = ShowSixColumns;
            ASPxGridView1.Columns["RipresAgente"].ShowInCustomizationForm = ShowSixColumns;

            if (!ShowPairColumns)
            {
                ASPxGridView1.Columns["RiferimentoZonaAgente"].Visible = ShowPairColumns;
                ASPxGridView1.Columns["txt_emailagente"].Visible = ShowPairColumns;
            }

            if (!ShowSingleColumn)
            {
                ASPxGridView1.Columns["Riferimento"].Visible = ShowSingleColumn;
            }

            if (!ShowSixColumns)
            {
                ASPxGridView1.Columns["R_Agente"].Visible = ShowSixColumns;
                ASPxGridView1.Columns["RifAgente"].Visible = ShowSixColumns;
                ASPxGridView1.Columns["NomeAgenteCommerciale"].Visible = ShowSixColumns;
                ASPxGridView1.Columns["CognomeAgenteCommerciale"].Visible = ShowSixColumns;
                ASPxGridView1.Columns["RipresAgente"].Visible = ShowSixColumns;
            }
        }


        #endregion
    }
}
