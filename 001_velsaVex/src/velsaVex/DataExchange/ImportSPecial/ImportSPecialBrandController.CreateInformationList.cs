/*
 * Turns a table of tags into localized information records. Each row with some description text
 * becomes an Informazione of type Tag, one ValoreLocalizzato built from its English column, and
 * one ValoreLocalizzatoDescrizione per language code. The pairs of tag number and new Id are
 * written to a tab-separated text file before anything reaches the database. The three lists are
 * then saved over one SqlConnection in a fixed order: values, then descriptions, then
 * informations. For each list, PreparaCommand builds a pair of commands that NewAggiornaDatabase
 * reuses for every item.
 */
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace velsaVex.DataExchange.ImportSPecial
{
    partial class ImportSPecialBrandController
    {

        /// <summary>
        /// Crea una Lista di Informazioni 
        /// </summary>
        /// <param name="Tags"></param>
        internal void CreateInformationList(DataTable Tags)
        {
            
            // Maps each Description column suffix to the language codes that receive its text. The
            // _ENG text goes to three codes, so a row with all six columns filled yields 1 value
            // and 3+5 = 8 descriptions.
            Dictionary<string, List<string>> Langs = new Dictionary<string, List<string>>()
            {
                {"_ENG", new List<string>(){"EN","en-US", "en-GB" } },
                {"_ITA", new List<string>(){"it-IT" } },
                {"_DEU", new List<string>(){"de-DE" } },
                {"_FRA", new List<string>(){"fr-FR" } },
                {"_ESP", new List<string>(){"es-ES" } },
                {"_RUS_", new List<string>(){"ru-RU" } }
            };

            List<string> RelationsTxt = new List<string>(); //Lista per scrivere le relazioni Tag - Informazioni

            #region Alimenta Dati
           
            // In this method the context is used only to look up Lingua rows by short code.
            IQuoteContext context = new IQuoteContext(false);

            List<Informazione> Elenco = new List<Informazione>();
            List<ValoreLocalizzato> ElencoVL = new List<ValoreLocalizzato>();
            List<ValoreLocalizzatoDescrizione> ElencoVLDescr = new List<ValoreLocalizzatoDescrizione>();

            foreach (DataRow dr in Tags.Rows)
            {
                string TagNumber = dr.Field<string>("TagNumber");
                // Rows whose description columns are all blank add nothing, not even a line in the
                // relations file.
                if (IsEmptyTag(dr, Langs))
                    continue;

                Informazione NewItem = new Informazione() { Id = Guid.NewGuid(), Type = TipoInformazione.Tag };

                // Reset for each row, so a description never links to a previous tag's value.
                ValoreLocalizzato NewItemVL = null;

                foreach (KeyValuePair<string, List<string>> kvp in Langs)
                {
                    string ColumnName = "", Descrizione;
                    try
                    {
                        // This read is a probe: a missing Description column throws, and that
                        // language is skipped for this row only.
                        ColumnName = dr.Field<string>(string.Format("Description{0}", kvp.Key));
                    }
                    catch
                    {
                        continue;
                    }
                    Descrizione = dr.Field<string>(string.Format("Description{0}", kvp.Key));

                    foreach (string langCode in kvp.Value)
                    {
                        #region ValoreLocalizzato
                        // Only the plain EN code creates the value. Every other code, en-US and
                        // en-GB included, only adds a description whose Valore is the value held
                        // at that moment.
                        if (langCode.Equals("EN"))
                        {
                            NewItemVL = new ValoreLocalizzato()
                            {
                                Id = Guid.NewGuid(),
                                DescrizioneBase = Descrizione
                            };
                            NewItem.Descrizione = NewItemVL;
                            ElencoVL.Add(NewItemVL);
                        }
                       
                        #endregion
                        #region ValoreLocalizzatoDescrizione
                        // FirstOrDefault leaves Lingua null when no language has this short code,
                        // and the description is still created and saved.
                        Lingua L = context.Lingue.FirstOrDefault(a => a.DescrizioneBreve.Equals(langCode));
                        ValoreLocalizzatoDescrizione ValoreLocalizzatoDesc = new ValoreLocalizzatoDescrizione()
                        {
                            Id = Guid.NewGuid(),
                            Descrizione = Descrizione,
                            Lingua = L,
                            Valore = NewItemVL
                        };

                        ElencoVLDescr.Add(ValoreLocalizzatoDesc);
                        #endregion
                    }
                }

                Elenco.Add(NewItem);
                // One line per kept row: a TagNumber T01 gives T01, a tab, then the new
                // Informazione Guid.
                string RelationRow = string.Concat(TagNumber, "\t", NewItem.Id);
                RelationsTxt.Add(RelationRow);
            }
            #region write file.txt

            // WriteAllLines replaces any existing file. The file is written before the database
            // update, so it lists the Ids even if a later save throws.
            System.IO.File.WriteAllLines(IQuoteContext.Disk + @"\Dati\Tags.txt", RelationsTxt);                       

            #endregion
            #endregion

            #region Aggiorna Database Informazioni
            SqlConnection cn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["IQuoteContext"].ConnectionString);
            try
            {
            cn.Open();

            // PreparaCommand gets the first item only as a sample of the type. If no value was
            // built, ElementAt(0) throws and nothing is saved.
            dynamic DatiComando = PreparaCommand(ElencoVL.ElementAt(0), cn, true); //Il comando simula il metodo NewAggiornaDatabase
            dynamic DatiCommandElimina = PreparaCommand(ElencoVL.ElementAt(0), cn, false); //Il comando simula il metodo NewAggiornaDatabase

            foreach (ValoreLocalizzato VL in ElencoVL)
            {
                try
                {
                    if (!NewAggiornaDatabase(VL, true, DatiComando, DatiCommandElimina, null))
                        throw new Exception("Errore aggiornamento tabella ValoreLocalizzato");
                }
                catch (Exception)
                {
                    // The first failed save (logged by NewAggiornaDatabase) stops the import and
                    // is passed to the caller. The later lists are not written, and nothing is
                    // rolled back.
                    throw;
                }
            }
            // Each command pair is built from one list's item type, so it is disposed before the
            // pair for the next type is prepared.
            DatiComando.Dispose();
            DatiCommandElimina.Dispose();

            #region Aggiorna ValoreLocalizzatoDescrizione
            // Descriptions follow values and informations come last, since each later object holds
            // a reference to one saved earlier.
            DatiComando = PreparaCommand(ElencoVLDescr.ElementAt(0), cn, true);
            DatiCommandElimina = PreparaCommand(ElencoVLDescr.ElementAt(0), cn, false);
            foreach (ValoreLocalizzatoDescrizione VLD in ElencoVLDescr)
            {
                try
                {
                    if (!NewAggiornaDatabase(VLD, true, DatiComando, DatiCommandElimina, null))
                        throw new Exception("Errore aggiornamento tabella ValoreLocalizzatoDescrizione");
                }
                catch (Exception)
                {
                    throw;
                }
            }
            #endregion
            DatiComando.Dispose();
            DatiCommandElimina.Dispose();
            DatiComando = PreparaCommand(Elenco.ElementAt(0), cn, true);
            DatiCommandElimina = PreparaCommand(Elenco.ElementAt(0), cn, false);

            foreach (Informazione I in Elenco)
            {
                try
                {
                    if (!NewAggiornaDatabase(I, true, DatiComando, DatiCommandElimina, null))
                        throw new Exception("Errore aggiornamento tabella Informazione");
                }
                catch (Exception)
                {
                    throw;
                }
            }
            DatiComando.Dispose();
            DatiCommandElimina.Dispose();
            }
            finally
            {
                // The connection is disposed whether the saves complete or one of them throws.
                cn.Dispose();
            }
            #endregion
        }

        #region Methods
        /// <summary>
        /// Returns true only when every Description column is null or whitespace. A missing column
        /// throws, which is logged with ErrorID 5182. The method then returns the result for the
        /// columns already checked, so the row is kept if an earlier column has text and skipped
        /// otherwise.
        /// </summary>
        private bool IsEmptyTag(DataRow dr, Dictionary<string, List<string>> Langs)
        {
            bool res = true;
            try
            {
                foreach (KeyValuePair<string, List<string>> kvp in Langs)
                {
                    res &= string.IsNullOrWhiteSpace(dr.Field<string>(string.Format("Description{0}", kvp.Key)));
                }
            }
            catch (Exception e)
            {
                new DataExchangeWriteLog() { ProcessName = $"IsEmptyTag", ErrorID = 5182, ErrorMessage = e.Message }.WriteToLog();
            }
            return res;
        }
        #endregion
    }
}
