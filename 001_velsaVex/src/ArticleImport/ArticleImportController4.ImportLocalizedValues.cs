/*
 * Turns each row of a DataTable into a tag record (Informazione) with one localized value and one
 * description per language. It writes a tag-to-id mapping file and then saves the records to SQL
 * Server. The fileGroups map gives, for each column suffix, the language codes whose description
 * is read from the DescTipo_Cell_ column with that suffix. Saving runs in a fixed order: localized
 * values, then their descriptions, then the Informazione records. Each kind goes through one
 * command built from the first item of its list, and the first failed save throws and stops
 * everything after it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class ArticleImportController4 : DataExchangeBaseController
    {
        /// <summary>
        /// Builds all records in memory first and touches the database only after the mapping file
        /// has been written, so a save failure leaves the file already updated.
        /// </summary>
        internal void ImportLocalizedValues(DataTable dt)
        {
            List<string> lstIdInfo = new List<string>();
            IQuoteContext aIQuoteDbContext = new IQuoteContext();
            List<Informazione> lstInformazione = new List<Informazione>();
            List<ValoreLocalizzato> lstValoreLocalizzato = new List<ValoreLocalizzato>();
            List<ValoreLocalizzatoDescrizione> lstValoreLocalizzatoDescrizione =
                new List<ValoreLocalizzatoDescrizione>();

            foreach (DataRow dr in dt.Rows)
            {
                var tag = dr.Field<string>(StringTable.GetParameterName(1038734));
                // A row whose description cells are all blank, null or whitespace gives no record
                // and no mapping line.
                if (AllLanguagesEmpty(dr, fileGroups))
                {
                    continue;
                }

                Informazione informazione = new Informazione
                {
                    Id = Guid.NewGuid(),
                    Type = TipoInformazione.Tag,
                };

                // Reset for each row. Each description links to the value current when it is
                // built, so entries built in a row before the matching language is reached have a
                // null Valore.
                ValoreLocalizzato valoreLocalizzato = null;
                foreach (var varLongDescription in fileGroups)
                {
                    // I campi extra possono non essere presenti
                    try
                    {
                        // Field throws when the column does not exist, so this read only tests for
                        // the column, and a group without one is skipped for this row.
                        var tipologia = dr.Field<string>($"DescTipo_Cell_{varLongDescription.Key}");
                    }
                    catch
                    {
                        continue;
                    }
                    var description = dr.Field<string>($"DescTipo_Cell_{varLongDescription.Key}");

                    foreach (var lang in varLongDescription.Value)
                    {
                        var localC = new
                        {
                            Lan = lang
                        };

                        // Only the language equal to this parameter creates a ValoreLocalizzato,
                        // with the group's description as its base text. A later group in the same
                        // row that also matches replaces it as the Informazione's Descrizione, and
                        // both stay in the list to be saved.
                        if (localC.Lan.Equals(StringTable.GetParameterName(929709)))
                        {
                            valoreLocalizzato = new ValoreLocalizzato
                            {
                                Id = Guid.NewGuid(),
                                DescrizioneBase = description,
                            };
                            informazione.Descrizione = valoreLocalizzato;
                            lstValoreLocalizzato.Add(valoreLocalizzato);
                        }

                        // The language is looked up by its short description once per language per
                        // row. FirstOrDefault gives null when no language matches, and the
                        // description is then kept with a null Lingua.
                        var lingua = aIQuoteDbContext.Lingue.FirstOrDefault(x => x.DescrizioneBreve.Equals(localC.Lan));

                        var valoreLocalizzatoDescrizione = new ValoreLocalizzatoDescrizione
                        {
                            Id = Guid.NewGuid(),
                            Descrizione = description,
                            Lingua = lingua,
                            Valore = valoreLocalizzato
                        };

                        lstValoreLocalizzatoDescrizione.Add(valoreLocalizzatoDescrizione);
                    }
                }

                lstInformazione.Add(informazione);

                // Each mapping line is the row's tag, a separator taken from StringTable, and the
                // new Guid, so the file holds one line per imported row.
                string idInfo = tag + StringTable.GetParameterName(930428) + informazione.Id;
                lstIdInfo.Add(idInfo);
            }

            // Update Mapping file
            File.WriteAllLines(IQuoteContext.Disk + StringTable.GetParameterName(1037011), lstIdInfo);

            SqlConnection aConnection = new SqlConnection(ConfigurationManager.ConnectionStrings[StringTable.GetParameterName(916065)].ConnectionString);
            aConnection.Open();
            // ElementAt(0) throws when the list is empty, for example when every row was skipped.
            // The command built with true is the one passed to UpdateDatabase for every item of
            // the list.
            SqlCommand aSqlCommand = BuildSqlCommand(lstValoreLocalizzato.ElementAt(0), aConnection, true);
            SqlCommand aSqlCommandPre = BuildSqlCommand(lstValoreLocalizzato.ElementAt(0), aConnection, false);
            foreach (var aValoreLocalizzato in lstValoreLocalizzato)
            {
                try
                {
                    if (!UpdateDatabase(aValoreLocalizzato, aSqlCommand))
                    {
                        throw new Exception("Update fallito");
                    }
                }
                catch (Exception e)
                {
                    // The first failure stops all remaining saves and is passed to the caller.
                    throw;
                }
            }
            aSqlCommand.Dispose();
            aSqlCommandPre.Dispose();

            // Same pattern for the descriptions, which are saved after all localized values.
            aSqlCommand = BuildSqlCommand(lstValoreLocalizzatoDescrizione.ElementAt(0), aConnection, true);
            aSqlCommandPre = BuildSqlCommand(lstValoreLocalizzatoDescrizione.ElementAt(0), aConnection, false);
            foreach (var aValoreLocalizzatoDescrizione in lstValoreLocalizzatoDescrizione)
            {
                try
                {
                    if (!UpdateDatabase(aValoreLocalizzatoDescrizione, aSqlCommand))
                    {
                        throw new Exception("Update fallito");
                    }
                }
                catch (Exception e)
                {
                    throw;
                }
            }
            aSqlCommand.Dispose();
            aSqlCommandPre.Dispose();

            // The Informazione records are saved last, one per imported row.
            aSqlCommand = BuildSqlCommand(lstInformazione.ElementAt(0), aConnection, true);
            aSqlCommandPre = BuildSqlCommand(lstInformazione.ElementAt(0), aConnection, false);
            foreach (var aInformazione in lstInformazione)
            {
                try
                {
                    if (!UpdateDatabase(aInformazione, aSqlCommand))
                    {
                        throw new Exception("Update fallito");
                    }
                }
                catch (Exception e)
                {
                    throw;
                }
            }
            aSqlCommand.Dispose();
            aSqlCommandPre.Dispose();
            aConnection.Close();
        }

        /// <summary>
        /// ANDs the blank test over every group's column. For example, with two groups where one
        /// cell is blank and the other holds text, it returns false, and an empty map returns true.
        /// A missing column throws; the error is logged with id 5182 and the result built so far is
        /// returned, which is true when every cell read before the failure was blank.
        /// </summary>
        private bool AllLanguagesEmpty(DataRow row, Dictionary<string, List<string>> map)
        {
            bool titleRow = true;
            try
            {
                foreach (var kvp in map)
                {
                    titleRow &= string.IsNullOrWhiteSpace(row.Field<string>($"DescTipo_Cell_{kvp.Key}"));
                }
            }
            catch (Exception e)
            {
                var f = new DataExchangeWriteLog
                {
                    ProcessName = "AdjustInfoPack",
                    ErrorID = 5182,
                    ErrorMessage = e.Message,
                };
                f.WriteLogEntry();
            }
            return titleRow;
        }

    }
}
