/*
 * Maps section labels to property-name lists and reads import values out of DataRows. The
 * constructor fills languageColumns once per controller instance. ReadDescription picks or builds
 * a column name from the description type and returns that column's text. ParseNumberOrZero turns
 * price text into a double and falls back to 0 instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.DataExchange.Lapis;
using iQuoteResources;

namespace ArticleImport
{
    partial class ArticleImportController3 : DataExchangeBaseController
    {
        /// <summary>
        /// Each label key maps to the property names grouped under it, keyed by exact string match.
        /// </summary>
        Dictionary<String, List<String>> languageColumns = new Dictionary<String, List<String>>();

        internal ArticleImportController3()
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so every label added here
            // must be distinct.
            languageColumns.Add("QONFIGURAZIONE PRODOTTO INC.", new List<string>() { PropertyNames.altezzaMax, PropertyNames.base_, PropertyNames.profCamera });
            languageColumns.Add("", new List<string>() { PropertyNames.logicID });
            languageColumns.Add("QONFIGURAZIONE PRODOTTO INC. AVANZATO", new List<string>() { PropertyNames.disponibilitaArrotondamenti });
            languageColumns.Add("QONFIGURAZIONE PRODOTTO INC. EXTRA A PARETE", new List<string>() { PropertyNames.coloreCornice });
        }

        /// <summary>
        /// Returns null for SchedaTecnica and whenever a looked-up cell is null outside the cases
        /// that coalesce to empty.
        /// </summary>
        private string ReadDescription(TipoDescrizione tipoDescrizione, DataRow rigaTabella, string nomeColonnaPrincipale, string nomeColonnaDescrizioneNavigazione = null)
        {
            string valoreInformazione = null;

            switch (tipoDescrizione)
            {
                case TipoDescrizione.DescrizioneBreve:
                    {
                        // Field looks up the main column and throws if the row has no such
                        // column; a null value reads as empty.
                        valoreInformazione = rigaTabella.Field<string>(nomeColonnaPrincipale) ?? "";

                    }
                    break;
                case TipoDescrizione.DescrizioneLunga:
                    {
                        // The intro and web-store column names come from format strings filled
                        // with the main column name, so all three cells share that name as a base.
                        String descrizioneLunga = rigaTabella.Field<string>(nomeColonnaPrincipale) ?? "";
                        String descrizIntroduttiva = rigaTabella.Field<string>(string.Format(StringTable.GetParameterName(1052051), nomeColonnaPrincipale));
                        String descrizWebStore = rigaTabella.Field<string>(string.Format(StringTable.GetParameterName(1052086), nomeColonnaPrincipale));
                        // Non-empty parts join with "<br/>", so "A", "", "C" gives "A<br/>C",
                        // while an empty main text with intro "B" gives "<br/>B".
                        String descrLunga = "";
                        if (!String.IsNullOrEmpty(descrizioneLunga))
                        {
                            descrLunga += descrizioneLunga;
                        }
                        if (!String.IsNullOrEmpty(descrizIntroduttiva))
                        {
                            descrLunga += "<br/>" + descrizIntroduttiva;
                        }
                        if (!String.IsNullOrEmpty(descrizWebStore))
                        {
                            descrLunga += "<br/>" + descrizWebStore;
                        }
                        valoreInformazione = descrLunga;
                    }
                    break;
                case TipoDescrizione.Navigazione:
                    {
                        // The two wiring-diagram image properties name their own column directly;
                        // any other navigation name is combined with the main column name through
                        // a format string.
                        if (nomeColonnaDescrizioneNavigazione == PropertyNames.codImmagineSchemaElettrico || nomeColonnaDescrizioneNavigazione == PropertyNames.descrImmagineSchemaElettrico)
                        {
                            valoreInformazione = rigaTabella.Field<string>(nomeColonnaDescrizioneNavigazione);
                        }
                        else
                        {
                            valoreInformazione = rigaTabella.Field<string>(string.Format(StringTable.GetParameterName(929802), nomeColonnaDescrizioneNavigazione, nomeColonnaPrincipale));
                        }

                    }
                    break;
                case TipoDescrizione.SchedaTecnica:
                    // No column is read here, so the result stays null.
                    break;
                default:
                    // Unlike the short description, a null cell is returned as null, not "".
                    valoreInformazione = rigaTabella.Field<string>(nomeColonnaPrincipale);
                    break;

            }

            return valoreInformazione;
        }

        internal double ParseNumberOrZero(String valorePrezzo, String nomeColonnaPrezzo)
        {
            try
            {
                // Every minus sign is dropped, not only a leading one, so "-12.5" parses as 12.5
                // and "1-2" as 12.
                if (valorePrezzo.Contains("-"))
                {
                    valorePrezzo = valorePrezzo.Replace("-", "");
                }
                // double.Parse uses the current culture, so the decimal and group separators
                // depend on the thread's settings.
                return double.Parse(valorePrezzo);
            }
            catch (Exception)
            {
                // Null input, empty text and unparsable or overflowing text all reach this branch
                // and read as 0.
                return 0;
            }                     
        }     
    }
}
