/*
 * Handles the expansion of a detail row in the offer grid. It loads the row's child rows, property
 * values and connections, and converts their numeric property values into the units chosen by the
 * offer's unit configuration. It then publishes the results to the detail templates through
 * Session keys. For each property, the unit conversion matches the property's unit type against an
 * XML list of configuration items to pick a final unit, then divides the value by the source
 * unit's ratio and multiplies it by the final unit's ratio. Connections are grouped by group id
 * into internal and external sides, each labelled with a description in the session language where
 * one exists.
 */
using DevExpress.Web;
using velsaVex;
using velsaVex.Controllers;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace velsaVex.Frontend
{
    public partial class Offer : System.Web.UI.Page
    {
        /// <summary>
        /// Work happens only when a row opens; collapsing does nothing, so the Session values from
        /// the last expanded row stay until another row is expanded.
        /// </summary>
        protected void ASPxGridView1_DetailRowExpandedChanged(object sender, DevExpress.Web.ASPxGridViewDetailRowEventArgs e)
        {
            if (e.Expanded)
            {
                // These keys are cleared first because the grouped key is set again only when the
                // row has at least one connection, so a row without connections leaves it null
                // instead of showing the previous row's groups.
                Session["variant"] = null;
                Session["AllacciamentiDescrizioneGrouped"] = null;                
                var row = (OffertaRiga)ASPxGridView1.GetRow(e.VisibleIndex);                
                if (row!=null && row.RifIdOfferta_Id!=null)
                {   
                    // This block loads children only when the collection exists but is empty, and
                    // the next block covers a null collection, so together any row with an offer
                    // id and no children gets them fetched; a row that already holds children
                    // keeps them.
                    if(row.Childrens!=null)
                        if(row.Childrens.Count==0)
                            row.Childrens = GetRigaChildrens(row.RifIdOfferta_Id.Value, row.Id);
                }
                if (row != null && row.RifIdOfferta_Id != null)
                {
                    if (row.Childrens == null)
                        row.Childrens = GetRigaChildrens(row.RifIdOfferta_Id.Value, row.Id);
                }
                if (row != null)
                {
                    if (row.Childrens != null)
                    {
                        if (row.Childrens.Count > 0)
                        {
                            // The accessory grid's data source is refilled only when there is at
                            // least one child; otherwise it is left as it was.
                            FillGridAccessoriDatasource(row.Childrens);
                        }
                    }
                }
                
                // Properties are read by the row's Id and the unit configuration by the row's
                // offer id; the configuration goes into Session even when it is null.
                var c = new ProprietaIstanzaRigaOffertaController(GetQuoteContext()).GetRowsForOffer(row.Id);                
                OffertaTestataController oftc = new OffertaTestataController(GetQuoteContext());
                var configurazione= oftc.GetConfigurazioneUnitaMisura(row.RifIdOfferta_Id.Value);
                Session["ConfigurazioneOfferta"] = configurazione;
                if (c != null)
                {
                    if(c.Count > 0 && configurazione != null)
                    {
                        // Conversion runs before the list is put into Session["variant2"], so the
                        // stored property values are already in the final units.
                        ConvertiMisureProprieta(c, configurazione);
                    }
                }
                Session["variant2"] = c;
                // The seven item row types set the connection flag to true; any other row type
                // sets it to false.
                if (row.Tipo == RowType.Item ||
                    row.Tipo == RowType.Item_Alternative || 
                    row.Tipo == RowType.Item_Alternative_Special ||
                    row.Tipo == RowType.Item_Existing ||
                    row.Tipo == RowType.Item_Optional ||
                    row.Tipo == RowType.Item_Optional_Special ||
                    row.Tipo == RowType.Item_Special)
                {
                    Session["variantAllacciamenti"]= true;
                }
                else
                {
                    Session["variantAllacciamenti"] = false;
                }
                Session["variantAllacciamentiIsZona"] = row.IsZonaOrConfigurazione;
                // Connections are read with the row's Id used as the group id.
                row.Allacciamenti = new AllacciamentoRigaOffertaController(GetQuoteContext()).GetByGruppoId(row.Id);
                if (configurazione != null && row.Allacciamenti != null)
                {
                    // Each connection's properties are converted in place before the grouping
                    // below reads them, so the grouped entries are built from converted values.
                    foreach(var a in row.Allacciamenti)
                    {
                        if(a.Proprieta!=null)
                            if(a.Proprieta.Count>0)
                                ConvertiMisureProprietaAllacciamento(a.Proprieta, configurazione);
                    }
                }

                if (row.Allacciamenti != null)
                {
                    if (row.Allacciamenti.Count > 0)
                    {
                        // One AllacciamentoGrouped is built per distinct IdGruppo: the first
                        // connection seen for a group creates it and resolves its description, and
                        // later connections with the same IdGruppo only set or replace a side.
                        // Example: (G1, internal, props A), (G1, external, props B), (G2,
                        // internal, no props) give G1 with both flags set, internal list from A
                        // and external list from B, and G2 with HasInterno and an empty internal
                        // list.
                        List<AllacciamentoGrouped> listAllacciamentoGrouped = new List<AllacciamentoGrouped>();
                        List<CustomProprietaAllacciamento> ProprieteAllacciamento = new List<CustomProprietaAllacciamento>();
                        AllacciamentoGrouped elem= null;
                        AllacciamentoDescrizione ifFound = null;
                        string nameAllacciamento = null;
                        bool HasInterno; bool HasEsterno;

                        foreach (var a in row.Allacciamenti)
                        {
                            // The flags are reset for every connection but are read only on the
                            // branch that creates a new group.
                            HasInterno = false; HasEsterno= false;
                        
                            elem = listAllacciamentoGrouped.
                                    Where(r=> r.GroupId == a.IdGruppo).
                                    FirstOrDefault();

                            if (elem == null)
                            {
                                nameAllacciamento = null;
                                // A fresh list is created here so that a group whose first
                                // connection has no properties gets an empty list rather than the
                                // previous group's list.
                                ProprieteAllacciamento = new List<CustomProprietaAllacciamento>();
                                // The enum value 0 marks the internal side and Esterno the
                                // external one; a connection with any other value sets neither
                                // flag, so its properties are built but attached to neither side.
                                if(a.InternoEsterno== 0) HasInterno = true;
                                if(a.InternoEsterno == InternoEsterno.Esterno) HasEsterno = true;
                                if(a.Allacciamento!=null)
                                    if(a.Allacciamento.Descrizioni!=null)
                                        if(a.Allacciamento.Descrizioni.Count>0)
                                        {
                                            // The description is resolved only when a site culture
                                            // is in Session; otherwise Descrizione stays null. The
                                            // lookup order is: the description accepted by
                                            // IsLinkInSessionLanguage, then the primary language's
                                            // description, then the first description.
                                            if(Session["CurrentCultureSite"]!=null) 
                                            { 
                                                ifFound= a.Allacciamento.Descrizioni.
                                                            Where(IsLinkInSessionLanguage).
                                                            FirstOrDefault();
                                                if(ifFound!=null)
                                                {
                                                    nameAllacciamento = ifFound.Descrizione;
                                                }
                                                else
                                                {
                                                    //cultura primaria
                                                    List<Lingua> languages = null;

                                                    // The language list is used only when the Session
                                                    // value really is a List<Lingua>, and its first
                                                    // entry counts as the primary language.
                                                    if (Session["Lingue"] != null)
                                                    {
                                                        if(Session["Lingue"] is List<Lingua>)
                                                        {
                                                            languages = (List<Lingua>)Session["Lingue"];
                                                        }                                                            
                                                    }
                                                    Guid primaryLanguage = Guid.Empty;
                                                    if (languages!=null)
                                                        if(languages.Count>0) primaryLanguage = languages.FirstOrDefault()?.Id ?? Guid.Empty ;

                                                    if (primaryLanguage!=Guid.Empty)
                                                    {
                                                        ifFound= a.Allacciamento.Descrizioni.
                                                            Where(r => r.IdLingua==primaryLanguage).
                                                            FirstOrDefault();
                                                    }
                                                    if(ifFound==null)
                                                    {
                                                        // Descrizioni has at least one element here, so the
                                                        // empty string is used only when that first element
                                                        // is itself null.
                                                        ifFound = a.Allacciamento.Descrizioni.FirstOrDefault();
                                                        if(ifFound!=null)
                                                        {
                                                            nameAllacciamento = ifFound.Descrizione;
                                                        }
                                                        else
                                                        {
                                                            nameAllacciamento = "";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        nameAllacciamento = ifFound.Descrizione;
                                                    }
                                                }
                                            }                                        
                                        }
                                if(a.Proprieta!=null)
                                    if(a.Proprieta.Count>0)
                                    {
                                        ProprieteAllacciamento = new List<CustomProprietaAllacciamento>();
                                        CustomProprietaAllacciamento proprietaAllacciamentoRigaOfferta;

                                        foreach (var p in a.Proprieta)
                                        {
                                            proprietaAllacciamentoRigaOfferta = new CustomProprietaAllacciamento();
                                            SetCustomProprietaAllacciamento(p, proprietaAllacciamentoRigaOfferta);
                                            ProprieteAllacciamento.Add(proprietaAllacciamentoRigaOfferta);
                                        }
                                    }
                                // On a group's first connection, the same list instance is
                                // assigned to whichever side its flag selects.
                                AllacciamentoGrouped ag = new AllacciamentoGrouped();
                                    ag.Descrizione = nameAllacciamento;
                                    ag.GroupId = a.IdGruppo;
                                    ag.HasEsterno = HasEsterno;
                                    ag.HasInterno = HasInterno;
                                    if (HasInterno)
                                        ag.InternoProprieta = ProprieteAllacciamento;
                                    if (HasEsterno)
                                        ag.EsternoProprieta = ProprieteAllacciamento;
                                    listAllacciamentoGrouped.Add(ag);
                            }
                            else
                            {
                                
                                // For an existing group, a side's list is replaced only when the
                                // new connection has properties, so an earlier list survives a
                                // later connection without properties; the side's flag is set
                                // either way.
                                if (a.InternoEsterno == 0)
                                {
                                    if (a.Proprieta != null)
                                        if (a.Proprieta.Count > 0)
                                        {
                                            ProprieteAllacciamento = new List<CustomProprietaAllacciamento>();
                                            CustomProprietaAllacciamento proprietaAllacciamentoRigaOfferta;

                                            foreach (var p in a.Proprieta)
                                            {
                                                proprietaAllacciamentoRigaOfferta = new CustomProprietaAllacciamento();
                                                SetCustomProprietaAllacciamento(p, proprietaAllacciamentoRigaOfferta);
                                                ProprieteAllacciamento.Add(proprietaAllacciamentoRigaOfferta);
                                            }
                                            elem.InternoProprieta = ProprieteAllacciamento;
                                        }                                        
                                    elem.HasInterno = true;
                                }
                                if (a.InternoEsterno == InternoEsterno.Esterno)
                                {
                                    if (a.Proprieta != null)
                                        if (a.Proprieta.Count > 0)
                                        {
                                            ProprieteAllacciamento = new List<CustomProprietaAllacciamento>();
                                            CustomProprietaAllacciamento proprietaAllacciamentoRigaOfferta;

                                            foreach (var p in a.Proprieta)
                                            {
                                                proprietaAllacciamentoRigaOfferta = new CustomProprietaAllacciamento();
                                                SetCustomProprietaAllacciamento(p, proprietaAllacciamentoRigaOfferta);
                                                ProprieteAllacciamento.Add(proprietaAllacciamentoRigaOfferta);
                                            }
                                            elem.EsternoProprieta = ProprieteAllacciamento;
                                        }                                        
                                    elem.HasEsterno = true;
                                }                                
                            }                           
                        }
                        // The grouped list is published only for rows with at least one
                        // connection.
                        if (listAllacciamentoGrouped != null)
                            Session["AllacciamentiDescrizioneGrouped"] = listAllacciamentoGrouped;
                    }
                }
            }
        }
        /// <summary>
        /// Converts connection property values in place and returns nothing. Each property's
        /// IdTipologiaUnitaMisura is matched against a configuration item Id, and that item's
        /// Valore is the id of the unit to convert into.
        /// </summary>
        public void ConvertiMisureProprietaAllacciamento(List<ProprietaIstanzaAllacciamentoRigaOfferta> ProprietaIstanzaAllacciamentOffertaRiga, ConfigurazioneUnitaMisura Configurazione)
        {
            // controllo se è vuoto no Config unitàmisura
            if (Configurazione == null || (Configurazione != null && String.IsNullOrEmpty(Configurazione.Valore)))
                return;
            List<ConfigurazioneUnitaMisuraItem> ConfigList = null;
            // Malformed XML is swallowed, which leaves ConfigList null so that no value is
            // converted and no error reaches the page.
            try
            {
                ConfigList = ConfigurazioneUnitaMisura.DeserializeXml<List<ConfigurazioneUnitaMisuraItem>>(Configurazione.Valore, typeof(List<ConfigurazioneUnitaMisuraItem>));
            }
            catch
            {
            }
            if (ConfigList != null)
            { 
                if(ConfigList.Count > 0)
                {
                    // One unit controller serves every lookup in the loop, with one GetById call
                    // per property that has a matching configuration item.
                    UnitaMisuraController umc = new UnitaMisuraController();
                    foreach (var proprietaConAlacc in ProprietaIstanzaAllacciamentOffertaRiga)
                    { 
                        if(proprietaConAlacc.Proprieta!=null)
                        {
                            // When several items share an Id, the first one wins; no match, or a
                            // Valore of Guid.Empty, leaves any existing UmFinale unchanged.
                            var UmIdFinale = ConfigList.FirstOrDefault(r=>r.Id==proprietaConAlacc.Proprieta.IdTipologiaUnitaMisura);
                            if(UmIdFinale!=null)
                            {
                                if(UmIdFinale.Valore!=Guid.Empty)
                                    proprietaConAlacc.Proprieta.UmFinale = umc.GetById(UmIdFinale.Valore);
                            }
                        }    
                        // Conversion needs both a source unit and a final unit, and only int and
                        // double values are converted; other value types are left untouched.
                        if(proprietaConAlacc.Proprieta?.Um!=null)
                            if(proprietaConAlacc.Proprieta.UmFinale!=null)
                                if(proprietaConAlacc.ValueType == ValueTypes.TypeDouble || proprietaConAlacc.ValueType == ValueTypes.TypeInt)
                                    ConvertAllacciamentoValue(proprietaConAlacc);
                    }
                }
            }
        }

        /// <summary>
        /// Computes value / Um.RapportoUnita * UmFinale.RapportoUnita in double precision and
        /// writes it back into the same field. It returns early without change when the property or
        /// either unit is missing.
        /// </summary>
        private void ConvertAllacciamentoValue(ProprietaIstanzaAllacciamentoRigaOfferta proprietaConAlacc)
        {
           
            if(proprietaConAlacc == null || proprietaConAlacc.Proprieta==null || (proprietaConAlacc.Proprieta != null && (proprietaConAlacc.Proprieta.Um == null || proprietaConAlacc.Proprieta.UmFinale == null)))
                return;
            if(proprietaConAlacc.ValueType == ValueTypes.TypeInt)
            {
                double? newValue = null;
                try
                {
                    // A null value, or one that formats to an empty string, is left as it is.
                    if(proprietaConAlacc.IntValue==null || proprietaConAlacc.IntValue.ToString()=="")
                        return;
                    // The value is formatted and parsed back with the current culture, so the
                    // round trip uses the same number format both ways.
                    newValue = double.Parse(proprietaConAlacc.IntValue.ToString());
                    if(newValue!=null)
                    {
                        newValue = newValue / proprietaConAlacc.Proprieta.Um.RapportoUnita;
                        newValue = newValue * proprietaConAlacc.Proprieta.UmFinale.RapportoUnita;

                        // Convert.ToInt32 rounds to the nearest integer with ties to even: 2500
                        // with ratios 1000 to 1 gives 2.5 and is stored as 2, while 3500 gives 3.5
                        // and is stored as 4. A parse or overflow exception is caught, so IntValue
                        // keeps its old value.
                        proprietaConAlacc.IntValue = Convert.ToInt32(newValue);
                    }
                    
                }
                catch(Exception ex)
                { 
                    
                }
            }
            if(proprietaConAlacc.ValueType == ValueTypes.TypeDouble)
            {
                double? newValue = null;
                try
                {
                    if(proprietaConAlacc.DblValue==null || proprietaConAlacc.DblValue.ToString()=="")
                        return;
                    // The double path keeps the fraction, so 2500 with ratios 1000 to 1 is stored
                    // as 2.5.
                    newValue = double.Parse(proprietaConAlacc.DblValue.ToString());
                    if(newValue!=null)
                    {
                        newValue = newValue / proprietaConAlacc.Proprieta.Um.RapportoUnita;
                        newValue = newValue * proprietaConAlacc.Proprieta.UmFinale.RapportoUnita;

                        proprietaConAlacc.DblValue = newValue;
                    } 
                }
                catch(Exception ex)
                { 
                    // On a parse failure, DblValue keeps its previous value.
                    return;
                }
            }
            return;
        }

        /// <summary>
        /// Uses the same matching as the connection version, but for the offer row's own
        /// properties, and passes each convertible int or double property to
        /// ConvertProprietaValueUnits.
        /// </summary>
        public void ConvertiMisureProprieta(List<ProprietaIstanzaRigaOfferta> ProprietaOffertaRiga, ConfigurazioneUnitaMisura Configurazione)
        {
            // controllo se è vuoto no Config unitàmisura
            if (Configurazione == null || (Configurazione != null && String.IsNullOrEmpty(Configurazione.Valore)))
                return;
            List<ConfigurazioneUnitaMisuraItem> ConfigList =null;
            try
            {
                ConfigList= ConfigurazioneUnitaMisura.DeserializeXml<List<ConfigurazioneUnitaMisuraItem>>(Configurazione.Valore, typeof(List<ConfigurazioneUnitaMisuraItem>));
            }
            catch
            {
            }
            if (ConfigList != null)
            { 
                if(ConfigList.Count > 0)
                {
                    UnitaMisuraController umc = new UnitaMisuraController();
                    // The list is iterated without a null check; the expand handler calls this
                    // only with a non-empty list.
                    foreach (var proprieta in ProprietaOffertaRiga)
                    { 
                        if(proprieta.Proprieta!=null)
                        {
                            var UmIdFinale = ConfigList.FirstOrDefault(r=>r.Id==proprieta.Proprieta.IdTipologiaUnitaMisura);
                            if(UmIdFinale!=null)
                            {
                                if(UmIdFinale.Valore!=Guid.Empty)
                                    proprieta.Proprieta.UmFinale = umc.GetById(UmIdFinale.Valore);
                            }
                        }    
                        // As with connections, both units must be set and the value must be an int
                        // or a double before the value is handed on for conversion.
                        if(proprieta.Proprieta?.Um!=null)
                            if(proprieta.Proprieta.UmFinale!=null)
                                if(proprieta.ValueType == ValueTypes.TypeDouble || proprieta.ValueType == ValueTypes.TypeInt)
                                    ConvertProprietaValueUnits(proprieta);
                    }
                }
            }
        }
    }
}
