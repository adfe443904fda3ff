/*
 * Turns imported data rows into description and navigation records and adds them to the exchange's
 * in-memory lists. ImportDescription builds one short description per article and language, and
 * skips empty text. ImportNavigation builds a chain of sibling navigation nodes under one header
 * and parent. Both methods catch any exception, write a log entry and increase the caller's
 * errorCount instead of rethrowing.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace ArticleImport
{
    internal partial class ArticleDescriptionImporter : DataExchangeBaseController
    {
        private void ImportDescription(DataRow row, Articolo currentRowArticle, Int32 colIndex, Int32 language, ref Int32 errorCount)
        {
            try
            {
                /// Recupero il Guid di riferimento
                Lingua currentLanguage = CurrentExchange.Lingua.Lista.FirstOrDefault(IsShortDescriptionMatch);
                // The column is picked by language number; for example, language 2 reads column
                // "DESCRIZ2".
                string fieldName = $"DESCRIZ{language}";
                /// Classe descrizione
                ArticoloDescrizione la = new ArticoloDescrizione
                {
                    DescrizBreve = row.Field<string>(fieldName),
                    Status = currentRowArticle.Status,
                    Dataupdate = DateTime.UtcNow,
                    RifLanguage_Id = currentLanguage.Id,
                    RifArticolo_Id = currentRowArticle.Id,
                    Id = Guid.NewGuid()
                };
                // Copies the article's status and update version, so the description stays in step
                // with its article.
                la.LastUpdateVersion = currentRowArticle.LastUpdateVersion;
                // A null or empty description is built but never added, so no record exists for
                // that language.
                if (!string.IsNullOrEmpty(la.DescrizBreve)) CurrentExchange.ArticoloDescrizione.Lista.Add(la);
            }
            catch (Exception err)
            {
                DataExchangeWriteLog logData = new DataExchangeWriteLog
                {
                    ProcessName = "Insert Descrizione Articolo",
                    ErrorMessage = err.Message,
                    ErrorID = 0x142F,
                };
                logData.WriteLogEntry();
                errorCount = errorCount + 1;
            }
        }
        private Navigazione ImportNavigation(List<DataRow> dataRows, IDictionary<String, Articolo> INdictArticoli, velsaVex.DataExchange.DataExchange de, Navigazione parentNav, int numOfChild, NavigazioneTestata navigazione, ref Int32 errorCount)
        {
            Navigazione prevChild = null;
            try
            {
                foreach (DataRow dr in dataRows)
                {
                    // Keys longer than 50 characters are cut to their first 50, so the dictionary
                    // lookup uses the same form.
                    string code = dr.Field<string>("L6C607612AUTOKEY").Length > 50 ? dr.Field<string>("L6C607612AUTOKEY").Substring(0, 50) : dr.Field<string>("L6C607612AUTOKEY");
                    Articolo current = null;
                    // When no article matches, current stays null and the node gets a null
                    // Articolo_Id.
                    INdictArticoli.TryGetValue(code, out current);
                    // Next_Id points to the node made just before, so for rows A, B, C: A has
                    // none, B points to A, C points to B.
                    Navigazione navTmp = new Navigazione
                    {
                        Id = Guid.NewGuid(),                
                        RadiceNavigazione_Id = navigazione.Id,
                        Articolo_Id = current?.Id,
                        Parent_Id = parentNav?.Id,
                        Next_Id = prevChild?.Id
                    };
                    prevChild = navTmp;
                    de.Navigazione.Lista.Add(prevChild);
                }
            }
            catch (Exception err)
            {
                var logData = new DataExchangeWriteLog
                {
                    ProcessName = "InsertNavigazione",
                    RowNumber = -1,
                    ErrorMessage = err.Message,
                    ErrorID = 0x1430,
                };
                logData.WriteLogEntry();
                errorCount = errorCount + 1;
            }
            // Returns the last node added, which is the head of the chain, or null when no rows
            // were processed; after an exception, nodes already added stay in the list.
            return prevChild;
        }
    }
}
