/*
 * Reads the "Allacciamenti" tables of a DataSet and feeds each row's parsed PortaDescrizioni
 * sections to ImportArticoloLink for the current brand. ImportBrandArticles first checks that a
 * brand and a context are present. It then calls TryImportConnectionTypes and LoadAllacciamenti
 * and caches the brand's articles and the existing Allacciamenti by key. For each row it resolves
 * the article named in CodiceListino, calls ParseSpecifications, and passes each resulting section
 * on with a shared failure counter. A failing row is logged and counted, and the loop moves on to
 * the next row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using velsaVex.Models;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using velsaVex.DAL;
using velsaVex.DataExchange;

namespace ArticleImport
{
    internal partial class AllacciamentoArticoloImporter : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 2 when the preconditions fail or when any failure was counted. Otherwise it
        /// returns retvalue unchanged, which is 0 unless ImportArticoloLink lowers it through the
        /// ref parameter.
        /// </summary>
        internal int ImportBrandArticles(DataSet ds, IQuoteContext db, Guid? ResultID)
        {
            // Both CurrentExchange.Brand and db are used throughout the body, so the method stops
            // here without touching the DataSet.
            if (CurrentExchange.Brand == null || db == null)
            {
                // Salvo l'errore dentro la tabella degli Errori della Classe
                new DataExchangeWriteLog(ResultID, null, true)
                {
                    ErrorID = 2000,
                    ProcessName = "IMPORT - ALLACCIAMENTI",
                    ErrorMessage = "Errore durante l'import delle tabelle di allacciamento.",
                    parameters = CurrentExchange.Brand?.Descrizione ?? @"Brand non specificato"
                }.WriteLogEntry();

                // Salvo l'errore sulla tabella ImportResult
                new DataExchangeWriteLog(ResultID, null, true)
                {
                    ProcessName = "IMPORT - ALLACCIAMENTI",
                    ErrorID = 4308,
                    ErrorMessage = "Import non eseguito. Questa funzionalità richiede un backoffice aggiornato alla versione " +
                                   " V12.2" +
                                   ". Aggiornarlo e riprovare." +
                                   @" [de.Brand==null: " + (CurrentExchange.Brand == null) + "], " +
                                   @" [db==null: " + (db == null).ToString() + "]."
                }.WriteLogEntry();

                new DataExchangeWriteLog(ResultID, null, true)
                {
                    ErrorID = 20000,
                    ProcessName = "IMPORT - ALLACCIAMENTI",
                    ErrorMessage = "Nessun errore rilevato."
                }.WriteLogEntry();

                // Salvo l'errore dentro la tabella degli Errori della Classe
                new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = "IMPORT - ALLACCIAMENTI",
                    ErrorMessage = "Errore durante l'import delle tabelle di allacciamento.",
                    parameters = CurrentExchange.Brand?.Descrizione ?? @"Brand non specificato"
                }.WriteLogEntry();

                // Salvo l'errore sulla tabella ImportResult
                new DataExchangeWriteLog()
                {
                    ProcessName = "IMPORT - ALLACCIAMENTI",
                    ErrorID = 4308,
                    ErrorMessage = "Import non eseguito. Questa funzionalità richiede un backoffice aggiornato alla versione " +
                                   " V12.2" +
                                   ". Aggiornarlo e riprovare." +
                                   @" [de.Brand==null: " + (CurrentExchange.Brand == null) + "], " +
                                   @" [db==null: " + (db == null).ToString() + "]."
                }.WriteLogEntry();

                new DataExchangeWriteLog()
                {
                    ErrorID = 20000,
                    ProcessName = "IMPORT - ALLACCIAMENTI",
                    ErrorMessage = "Nessun errore rilevato."
                }.WriteLogEntry();

                // This is the same code the method returns at the end when one or more rows
                // failed, so callers cannot tell the two cases apart by the return value.
                return 2;
            }
            // Counts failures across the whole run. Each failed row adds 1, a failure outside the
            // row loop adds 1, and ImportArticoloLink also receives it by ref.
            int retvalue = 0;
            try
            {
                new DataExchangeWriteLog().WriteMessage(string.Format("[{0}] Inizio import file \"{1}\" del brand {2}", DateTime.UtcNow, "Allacciamenti.txt", CurrentExchange.Brand.Descrizione));

                if (CurrentExchange.Brand == null)
                {
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "IMPORT - ALLACCIAMENTI",
                        RowNumber = -1,
                        ErrorMessage = string.Format("Brand non trovato con codice [{0}]", CurrentExchange.Brand.Descrizione)
                    }.WriteLogEntry();

                    new DataExchangeWriteLog().WriteMessage(string.Format("[{0}] Fine import file con errori.", DateTime.UtcNow));
                }
                else
                {
                    bool allacciamentiExists = TryImportConnectionTypes(db);

                    LoadAllacciamenti(db);

                    // Carico in memoria i Listini in DB
                    var Listini = db.Articoli.Where(x => x.RifBrand_Id == CurrentExchange.Brand.Id && x.Type == 0)
                        .AsNoTracking().ToDictionary(k => k.Descrizione.ToUpper(), v => v);

                    // Carico in memoria gli Allacciamenti già esistenti
                    var allacciamenti = db.Allacciamenti.AsNoTracking().ToDictionary(k => k.Codice, v => v);

                    // Only tables whose name matches "Allacciamenti" ignoring case are processed;
                    // any other table in the DataSet is skipped.
                    foreach (DataTable dt in ds.Tables)
                    {
                        if (dt.TableName.Equals("Allacciamenti", StringComparison.InvariantCultureIgnoreCase))
                        {
                            foreach (System.Data.DataRow importRow in dt.Rows)
                            {
                                // This per-row try lets one bad row be logged with code 5163 and
                                // counted while the remaining rows are still processed.
                                try
                                {
                                    var codiceA = importRow.Field<string>("CodiceListino");
                                    // The article is looked up first in
                                    // CurrentExchange.Articolo.Lista, comparing trimmed
                                    // Descrizione to the code ignoring case. Only if that fails
                                    // does the lookup fall back to the database snapshot in
                                    // Listini.
                                    var comp = CurrentExchange.Articolo.Lista.Where(x => string.Equals(x.Descrizione?.Trim(), codiceA, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                                    if (comp == null)
                                    {
                                        // Listini keys are the upper-cased, untrimmed Descrizione
                                        // values, so padding that the first lookup tolerates does
                                        // not match here. A null CodiceListino throws at ToUpper
                                        // and counts as a failed row.
                                        Listini.TryGetValue(codiceA.ToUpper(), out comp);

                                        if (comp == null)
                                        {
                                            // Throwing sends the row to the catch below, where it
                                            // is logged and counted; no link is written for it.
                                            throw new Exception(String.Format("Il componente [{0}] non è presente in archivio per il brand [{1}], impossibile importare l'allacciamento del componente.", codiceA, CurrentExchange.Brand.Id));
                                        }
                                    }

                                    // Controllo che ci siano degli allacciamenti
                                    if (!string.IsNullOrEmpty(importRow.Field<string>("PortaDescrizioni")))
                                    {
                                        // Each key is a marker such as "Input1=" and maps to that
                                        // section's property pairs. A row whose text contains no
                                        // known marker yields an empty dictionary, so nothing is
                                        // imported for it.
                                        Dictionary<string, Dictionary<string, string>> allacciamentiColonne = ParseSpecifications(importRow);

                                        foreach (KeyValuePair<string, Dictionary<string, string>> allacciamentoColonna in allacciamentiColonne)
                                        {
                                            ImportArticoloLink(allacciamentoColonna.Value, allacciamentoColonna.Key, allacciamenti, comp, db, ref retvalue);
                                        }
                                    }
                                }
                                catch (Exception ez)
                                {
                                    if (ResultID != null) new DataExchangeWriteLog(ResultID, null, true) { ProcessName = "ALLACCIAMENTI - ERROR", ErrorID = 5163, ErrorMessage = ez.Message }.WriteLogEntry();
                                    new DataExchangeWriteLog() { ProcessName = "ALLACCIAMENTI - ERROR", ErrorID = 5163, ErrorMessage = ez.Message }.WriteLogEntry();
                                    retvalue += 1;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ez)
            {
                // Reached by failures outside the row loop, for example a duplicate upper-cased
                // Descrizione or Codice when the dictionaries are built. That abandons every row
                // and adds a single failure.
                if (ResultID != null) new DataExchangeWriteLog(ResultID, null, true) { ProcessName = "ALLACCIAMENTI - ERROR", ErrorID = 5180, ErrorMessage = ez.Message }.WriteLogEntry();
                new DataExchangeWriteLog() { ProcessName = "ALLACCIAMENTI - ERROR", ErrorID = 5180, ErrorMessage = ez.Message }.WriteLogEntry();
                retvalue += 1;
            }

            // The 20000 entry is written whatever retvalue holds.
            if (ResultID != null) new DataExchangeWriteLog(ResultID, null, true) { ErrorID = 20000, ProcessName = "IMPORT - ALLACCIAMENTI", ErrorMessage = "Nessun errore rilevato." }.WriteLogEntry();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "IMPORT - ALLACCIAMENTI", ErrorMessage = "Nessun errore rilevato." }.WriteLogEntry();

            // A positive count becomes 2. For example, three failed rows give retvalue 3, and the
            // method returns 2.
            return retvalue <= 0 ? retvalue : 2;
        }

        /// <summary>
        /// Returns an empty dictionary if anything outside the per-property try throws, after
        /// logging both the raw text and the message under code 5231.
        /// </summary>
        internal Dictionary<string, Dictionary<string, string>> ParseSpecifications(DataRow importRow)
        {
            Dictionary<string, Dictionary<string, string>> content = new Dictionary<string, Dictionary<string, string>>();

            try
            {
                // Markers include the trailing "=", and the output dictionary uses them unchanged
                // as its keys.
                string[] columnNamesPortaDescrizioni = { "Input1=",
                                                     "Input2=",
                                                     "Input3=",
                                                     "Input4=",
                                                     "Output=",
                                                     "Regolazione1=",
                                                     "Regolazione2=",
                                                     "Regolazione3=",
                                                     "Alimentazione1=",
                                                     "Alimentazione2="
                                                   };

                string PortaDescrizioni = importRow.Field<string>("PortaDescrizioni");

               foreach (string columnName in columnNamesPortaDescrizioni)
                {
                    // Only the first occurrence of each marker is used; later repeats of the same
                    // marker stay inside the preceding section's text.
                    int firstIndex = PortaDescrizioni.IndexOf(columnName);

                    // lastIndex == firstIndex means "no following marker found yet". The loop
                    // below sets it to the nearest other marker that starts at or after
                    // firstIndex.
                    int lastIndex = firstIndex;
                    string columnData = "";

                    //se non trova la colonna allora non processa
                    if (firstIndex != -1)
                    {
                        //Scorro la lista dei nomi per cercare la prossima colonna
                        foreach (string c in columnNamesPortaDescrizioni)
                        {
                            if (c != columnName)
                            {
                                //calcolo l'indice della prima occorrenza di un nome di colonna oltre a quello che sto analizzando
                                int nextColumnIndex = PortaDescrizioni.IndexOf(c, firstIndex);

                                //se trova la successiva colonna
                                if (nextColumnIndex != -1)
                                {
                                    // The first marker found is taken as the bound, and any later
                                    // one replaces it only if it starts closer. For "Input1=a=1
                                    // Output=b=2 Input2=c=3" the section for Input1 therefore ends
                                    // at "Output=", not at "Input2=".
                                    if(lastIndex == firstIndex)
                                    {
                                        lastIndex = nextColumnIndex;
                                    }
                                    else if (nextColumnIndex > firstIndex && nextColumnIndex < lastIndex)
                                    {
                                        lastIndex = nextColumnIndex;
                                    }                                        
                                }
                            }
                        }
                        if (lastIndex != firstIndex)
                        {
                            // The segment runs from this marker up to the next marker, and Replace
                            // strips the marker text. For example, "Input1=Info=F50,Tipo=A
                            // Output=..." gives "Info=F50,Tipo=A ".
                            columnData = PortaDescrizioni.Substring(firstIndex, lastIndex - firstIndex).Replace(columnName, "");
                        }
                        else if (lastIndex == firstIndex)
                        {
                            // With no marker after it, the section runs to the end of the string.
                            columnData = PortaDescrizioni.Substring(firstIndex).Replace(columnName, "");
                        }

                        Dictionary<string, string> colonna = new Dictionary<string, string>();
                        // Pieces without "=" are ignored. When a piece has several "=", only the
                        // first two parts are kept.
                        foreach (string properties in columnData.Split(','))
                        {
                            try
                            {
                                // This is the string overload of Contains, called with a char
                                // through the LINQ extension on string's characters.
                                if (properties.Contains('='))
                                {
                                    string[] property = properties.Split('=');

                                    if (property[0].Trim(' ').Equals("Info", StringComparison.OrdinalIgnoreCase))
                                    {
                                        //modifica per il forza che può essere registrata sottoforma di F50, oppure come 50 e in questi due casi provoca un errore nel db, impostando una colonna come numerica quando non lo è

                                        string[] split = property[1].Split(' ');
                                        // Only the first space-separated token of an Info value is
                                        // kept, so "F50 N" becomes "F50".
                                        if (split.Length > 0)
                                        {
                                            property[1] = split[0];
                                        }

                                        // An "F" value is multiplied by 10: "F50" parses to 50 and
                                        // is stored as "500". When parsing fails, dF is 0 and the
                                        // value becomes "0".
                                        if (property[1].StartsWith("F"))
                                        {
                                            double dF;
                                            bool successF = Double.TryParse(property[1].Replace("F", ""), out dF);

                                            dF = 10 * dF;

                                            property[1] = dF.ToString();
                                        }
                                        else if (property[1].StartsWith("D"))
                                        {
                                            double dF;
                                            // A "D" value only loses its letter, so "D12" is
                                            // stored as "12". Both branches format with the
                                            // current culture.
                                            Double.TryParse(property[1].Replace("D", ""), out dF);

                                            property[1] = dF.ToString();
                                        }
                                    }

                                    // The key loses only leading spaces and the value loses
                                    // leading and trailing spaces. A repeated key makes Add throw,
                                    // and the catch skips it, so the first value wins.
                                    colonna.Add(property[0].TrimStart(' '), property[1].TrimStart(' ').TrimEnd(' '));
                                }
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                        // A marker whose section holds no valid pairs is still added, with an
                        // empty dictionary.
                        content.Add(columnName, colonna);

                    }
                }

            }
            catch (Exception ez)
            {
                new DataExchangeWriteLog() { ProcessName = "ALLACCIAMENTI - ERROR multiple", ErrorID = 5231, ErrorMessage = importRow.Field<string>("PortaDescrizioni") }.WriteLogEntry();
                new DataExchangeWriteLog() { ProcessName = "ALLACCIAMENTI - ERROR multiple", ErrorID = 5231, ErrorMessage = ez.Message }.WriteLogEntry();


                // The partial result is discarded, so the caller sees the whole row as having no
                // sections rather than a half-parsed one.
                content = new Dictionary<string, Dictionary<string, string>>();
            }

            return content;

        }
    }
}
