/*
 * Checks that a zipped JSON export can be turned into a DataExchange object before anything else
 * uses it. TestDeserializzazioneFile extracts the JSON to a temporary file and deserializes it
 * under strict settings on a separate thread. It then counts null rows and compares the number of
 * rows with the number of "OffertaRiga" occurrences in the raw text. It writes a log entry for
 * every problem found and returns the object only when no check fails. BuildRowErrorMessage
 * re-reads the parsed JObject to describe where a null row sits and which reference it could not
 * resolve.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using velsaVex.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace velsaVex.DataExchange
{
    public partial class DataExchange
    {
        // test serializzazione file
        // siccome è sconsigliato l'uso di dynamic, facciamo un test di deseralizzazione molto strict
        // in pratica se contiene un solo elemento "undefined" vuol dire che al metodo è stato passato un file errato
        // es. elemento errato, campo errato nel json
        // il problema che questo metodo copre è dove il json sembra valido, ma allo scambio recupera i dati sbagliati.
        // es. passiamo file molto lungo pieno a zeri o caratteri casuali. Il metodo di scambio recupera i tag e i valori giusti
        // ma nelle posizioni sbagliate, così non ho un errore di sistema in qualche punto del codice, ma ho creato dati sbagliati
        // nel database
        public static DataExchange TestDeserializzazioneFile(string fileName, string password = "")
        {
            // Declared outside the try so the finally block can delete the extracted file on every
            // exit path, including the early returns and exceptions.
            string tempFilePath = null;

            try
            {

                // Extracts the JSON from the zip into the system temp folder and returns its path;
                // a null, empty or non-existent path is treated as a missing file.
                tempFilePath = ZipUtils.DecomprimiJsonDaFileZIP(fileName, password, Path.GetTempPath());
                if (string.IsNullOrEmpty(tempFilePath) || !File.Exists(tempFilePath))
                {
                    new DataExchangeWriteLog { ProcessName = "TestDeserializzazioneFile", ErrorID = 9999, ErrorMessage = "File non trovato: " + fileName }.WriteLog();
                    return null;
                }
                else
                {
                    // leggiamo il testo del file
                    string fileContent = File.ReadAllText(tempFilePath);

                    // numero di occorrenze del tag delle righe nel file
                    int intLines = System.Text.RegularExpressions.Regex.Matches(fileContent, "OffertaRiga").Count;

                    // A parse failure is swallowed and leaves this null, so deserialization still
                    // runs, but BuildRowErrorMessage will then only report "<root null>".
                    JObject jsonReadFile = null;
                    try
                    {
                        jsonReadFile = JObject.Parse(fileContent);
                    }
                    catch { }

                    // errori deseralizzazione
                    List<string> errorLogs = new List<string>();

                    // Passed to the serializer as its reference resolver, and later queried with
                    // FindLogEntries to show which references were recorded for a given id.
                    ReferenceLookup referenceLookup = new ReferenceLookup();
                    // MissingMemberHandling.Error turns any JSON property without a matching
                    // member into an error. The Error callback marks an error as handled only when
                    // the current object is a JObject; other errors stay unhandled, leave
                    // DeserializeObject and are stored in threadError.
                    JsonSerializerSettings jsonSerializer = new JsonSerializerSettings
                    {
                        // questo codice va a verificare se ci sono campi non dichiarati nell'oggetto
                        MissingMemberHandling = MissingMemberHandling.Error,
                        ReferenceResolverProvider = () => referenceLookup,
                        Error = (sender, args) =>
                        {
                            if (args.CurrentObject is JObject jobj)
                            {
                                // Each missing field falls back to "N/A", so the message can
                                // always be built even when the object has no row id, barcode or
                                // description.
                                string idRiga = jobj["ID_Riga"]?.ToString() ?? "N/A";
                                string barcodice = jobj["Barcode"]?.ToString() ?? "N/A";
                                string descrizione = jobj["Descrizione"]?.ToString() ?? "N/A";

                                string msg = $"JSON editing failed: IDRiga={idRiga}, Barcode={barcodice}, Desc={descrizione}";
                                errorLogs.Add(msg);
                                args.ErrorContext.Handled = true; // impedisce crash
                            }
                        }
                    };

                    // Both variables are written inside the thread and read only after Join, which
                    // waits for the thread to end before they are inspected.
                    DataExchange deserializedMyObj = null;
                    Exception threadError = null;

                    // The thread is created with a maximum stack size of 10,000,000 bytes, and
                    // Start followed by Join keeps the method synchronous for the caller.
                    System.Threading.Thread thread = new System.Threading.Thread(() =>
                    {
                        try
                        {
                            deserializedMyObj = Newtonsoft.Json.JsonConvert.DeserializeObject<DataExchange>(fileContent, jsonSerializer);
                        }
                        catch (Exception ex)
                        {
                            threadError = ex;  // salva l’eccezione nel thread
                        }
                    }, 10000000);

                    thread.Start();
                    thread.Join();

                    // ora loggo ogni errore
                    foreach (var err in errorLogs)
                    {
                        new DataExchangeWriteLog
                        {
                            ProcessName = "TestDeserializzazioneFile",
                            ErrorID = 9999,
                            ErrorMessage = "Error in file :" + fileName + " - " + err
                        }.WriteLog();
                    }

                    // Se c’è stato un errore, gestiscilo
                    if (threadError != null)
                    {
                        new DataExchangeWriteLog
                        {
                            ProcessName = "TestDeserializzazioneFile",
                            ErrorID = 9999,
                            ErrorMessage = "Thread exception during deserialization : " + fileName + " - " + threadError.Message
                        }.WriteLog();

                        return null;
                    }

                    // Deserializing JSON whose literal is null yields null without any exception,
                    // so a null result is logged and rejected on its own.
                    if (deserializedMyObj == null)
                    {
                        new DataExchangeWriteLog { ProcessName = "TestDeserializzazioneFile", ErrorID = 9999, ErrorMessage = "Content of the file for deserialization error :" + fileName }.WriteLog();
                        return null;
                    }

                    // A missing container is replaced by an empty list, so the counts below return
                    // zero instead of throwing.
                    var listRighe = deserializedMyObj.OffertaRiga?.Lista ?? new List<Models.OffertaRiga>();
                    var testate = deserializedMyObj.OffertaTestata?.Lista ?? new List<Models.OffertaTestata>();

                    // Numero di elementi nulli a livello OffertaRiga
                    int offertaRigaNulls = listRighe.Count(r => r == null);

                    // Scansione interna delle righe Testate → Righe
                    int testateRigaNulls = 0;
                    int totalRigheTestate = 0;

                    // Rows nested inside each testata are scanned as well. A testata whose Righe
                    // is null is skipped and adds nothing to the total, while each null row is
                    // logged with its testata and row index.
                    for (int ti = 0; ti < testate.Count; ti++)
                    {
                        var righe = testate[ti].Righe;
                        if (righe == null)
                            continue;

                        totalRigheTestate += righe.Count;

                        for (int ri = 0; ri < righe.Count; ri++)
                        {
                            if (righe[ri] == null)
                            {
                                testateRigaNulls++;

                                // ti and ri are indexes into the deserialized lists;
                                // BuildRowErrorMessage uses them to find the matching position in
                                // the raw JSON.
                                string path = BuildRowErrorMessage(jsonReadFile, ti, ri, referenceLookup);

                                new DataExchangeWriteLog
                                {
                                    ProcessName = "TestDeserializzazioneFile",
                                    ErrorID = 9999,
                                    RowNumber = ri,
                                    ErrorMessage =
                                        $"Riga NULL dentro Testata[{ti}].Righe[{ri}] nel file {fileName}. " +
                                        $"Percorso JSON stimato: {path}"
                                }.WriteLog();
                            }
                        }
                    }

                    // Ora nel log includiamo PER FORZA il conteggio delle righe Testate
                    int totalRighe = Math.Max(listRighe.Count, totalRigheTestate);
                    // The total counts rows in whichever layout holds more. For example, an empty
                    // OffertaRiga list and two testate with 3 and 4 rows give Math.Max(0, 7) = 7.
                    var trDES = new DataExchangeWriteLog
                    {
                        ProcessName = "TestDeserializzazioneFile",
                        ErrorID = 9999,
                        ErrorMessage =
                            $"File {fileName} letto. Offerte deserializzate: {intLines}, righe totali (contenitore OffertaRiga + Testate): {totalRighe}. " +
                            $"NULL in OffertaRiga.Lista: {offertaRigaNulls}. NULL dentro Testate.Righe: {testateRigaNulls}. " +
                            $"Errori json: {errorLogs.Count}"
                    };
                    trDES.WriteLog();

                    // Condizioni di errore: vanno bene per entrambe le strutture
                    //    errorLogs.Count > 0   mapping JSON sbagliato
                    //    offertaRigaNulls > 0  contenitore principale ha buchi
                    //    testateRigaNulls > 0  righe dentro le testate ha buchi
                    //    intLines > 0 && totalRighe != intLines  
                    if (errorLogs.Count > 0 ||
                        offertaRigaNulls > 0 ||
                        testateRigaNulls > 0 ||
                        (intLines > 0 && totalRighe != intLines))
                    {
                        // Any one of the four conditions rejects the file. For example, 8
                        // "OffertaRiga" matches in the text against 7 deserialized rows fails,
                        // even when no JSON error or null row was found.
                        return null;
                    }


                    return deserializedMyObj;
                }

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ProcessName = "TestDeserializzazioneFile", ErrorID = 9999, ErrorMessage = "Error during deserialization of the file:" + fileName + " - " + ex.Message }.WriteLog();
                return null;
            }
            finally
            {
                // 3. Pulisci sempre
                if (!string.IsNullOrEmpty(tempFilePath) && File.Exists(tempFilePath))
                {
                    // Runs after every return or catch, so the extracted JSON never stays in the
                    // temp folder once it has been found.
                    File.Delete(tempFilePath);
                }
            }
        }

        // individuiamo l'elemento errato nel file json
        static string BuildReferenceErrorMessage(JObject root, string idTac)
        {
            // Only an id made entirely of digits is accepted: it is used as a position in the
            // first "Lista" array. "12" becomes index 12, while "A12" returns an empty string.
            if (root == null || string.IsNullOrEmpty(idTac))
                return "";

            const string digitsPattern = @"^([0-9]+)$";
            var match = System.Text.RegularExpressions.Regex.Match(idTac, digitsPattern);
            if (!match.Success) return "";
            int idTacDigits = int.Parse(match.Groups[1].Value);

            // ToUpper makes the name match case-insensitive, and FirstOrDefault takes the first
            // matching property in document order.
            var listaProp = root.Descendants()
                                 .OfType<JProperty>()
                                 .FirstOrDefault(p => p.Name.ToUpper() == "LISTA");

            // A missing property, a value that is not an array, or an index past its end all
            // produce the same out-of-range message.
            if (!(listaProp?.Value is JArray listaArray) || idTacDigits >= listaArray.Count)
                return $"Index {idTacDigits} fuori range nella lista";

            var item = listaArray[idTacDigits] as JObject;

            // When the item at that position carries IDTUN, the report describes the object whose
            // IDTAC equals that value. For example, item 3 with IDTUN "12" leads to the object
            // with IDTAC "12".
            var idTacProp = item?.Property("IDTUN");

            if (idTacProp != null)
            {
                var idTacValue = idTacProp.Value.ToString();

                item = root.Descendants()
                        .OfType<JObject>()
                        .FirstOrDefault(t => t["IDTAC"]?.ToString() == idTacValue);
            }

            if (item == null)
            {
                return $"Nessun JObject nell'indice {idTacDigits}";
            }

            var idtun = item["IDTUN"]?.ToString();
            var idtacs = item["IDTAC"]?.ToString();
            var descrizione = item["Descrizione"]?.ToString();

            // Missing fields are printed as empty values.
            return $"Riga {idTacDigits}: IDTUN={idtun}, IDTAC={idtacs}, Descrizione={descrizione}";
        }

        static string BuildRowErrorMessage(JObject root, int testataIndex, int rigaIndex, ReferenceLookup referenceLookup)
        {
            // root is null when the file text could not be parsed as a JObject.
            if (root == null)
                return "<root null>";

            // 1. Troviamo le liste "Righe" delle Testate nel JSON
            var righeProps = root.Descendants()
                .OfType<JProperty>()
                .Where(p => p.Name.Equals("Righe", System.StringComparison.OrdinalIgnoreCase) && p.Value is JArray)
                .ToList();

            // 2. Controllo indice Testata 
            if (testataIndex >= righeProps.Count)
                return $"<Testata index {testataIndex} fuori range (count={righeProps.Count})>";

            // The n-th "Righe" array in document order, matched case-insensitively, stands for
            // testata n; the result is only as reliable as that correspondence.
            var righeArray = (JArray)righeProps[testataIndex].Value;

            // 3. Controllo indice della riga
            if (rigaIndex >= righeArray.Count)
                return $"<Riga index {rigaIndex} fuori range (count={righeArray.Count})>";

            // An element that is not an object makes rigaObj null, and the null-conditional chain
            // then reports a row with neither IDTUN nor IDTAC.
            var rigaObj = righeArray[rigaIndex] as JObject;
            var refProp = rigaObj?.Property("IDTUN");

            // A row without IDTUN has nothing to resolve, so the message only shows its own IDTAC
            // when one is present.
            if (refProp == null)
            {
                var idProp = rigaObj?.Property("IDTAC");
                if (idProp == null)
                    return "<Riga senza riferimento e senza IDTAC>";

                return $"<Riga IDTAC={idProp.Value} senza riferimento>";
            }

            // 4. Cerchiamo l'oggetto a cui la riga fa riferimento
            var refId = refProp.Value.ToString();
            // The target is the first object anywhere in the document whose IDTAC text equals the
            // row's IDTUN.
            var target = root.Descendants()
                .OfType<JObject>()
                .FirstOrDefault(t => t["IDTAC"]?.ToString() == refId);

            var paths = target != null
                ? "Path oggetto: " + target.Path + ", path riga: " + rigaObj.Path + ". "
                : "";

            // Lists what the resolver recorded for this id during deserialization, so the log
            // shows whether the reference was ever registered.
            var known = referenceLookup == null
                ? ""
                : "Riferimenti registrati per " + refId + ": [" + string.Join(", ", referenceLookup.FindLogEntries(refId)) + "]. ";

            if (target == null)
                return "Riferimento " + refId + " non trovato nel file. " + known;

            // 5. Il riferimento compare prima dell'oggetto?
            IJsonLineInfo rigaInfo = rigaObj;
            // Positions are compared only when both tokens carry line info; otherwise the
            // reference is not treated as appearing before its target.
            IJsonLineInfo targetInfo = target;
            bool referenceBeforeTarget =
                rigaInfo != null && targetInfo != null && rigaInfo.HasLineInfo() && targetInfo.HasLineInfo()
                    ? rigaInfo.LinePosition < targetInfo.LinePosition
                    : false;

            // 6. Se il riferimento non è stato registrato, elenchiamo i contenitori dell'oggetto
            var parents = "";
            // Containers are listed only when the resolver holds no non-empty entry for the id.
            if (referenceLookup != null)
            {
                if (!referenceLookup.FindLogEntries(refId).Any(s => !string.IsNullOrEmpty(s)))
                {
                    var parentIds = new List<string>();
                    JToken parent = target.Parent;
                    int depth = 0;
                    // depth grows only when an ancestor has an IDTAC, so the walk stops at the
                    // root or after 8 such ancestors, whichever comes first.
                    for (; parent != null && depth < 8; parent = parent.Parent)
                    {
                        if (parent is JObject parentObj)
                        {
                            var parentId = parentObj.Property("IDTAC");
                            if (parentId != null)
                            {
                                parentIds.Add(parentId.Value.ToString());
                                depth++;
                            }
                        }
                    }

                    // For example, ancestors with IDTAC "5" and then "2" and a refId of "9" give
                    // "Contenitori: 5 -> 9 / 2 -> 9."
                    var chain = parentIds.Select(id => id + " -> " + refId);
                    parents = "Contenitori: " + string.Join(" / ", chain) + ".";
                }
            }

            // Both endings append the same paths, recorded references and container chain; they
            // differ only in whether the reference was seen before its target.
            if (!referenceBeforeTarget)
                return "Riferimento " + refId + " non risolto. " + paths + known + parents;

            return "Riferimento " + refId + " usato prima della definizione dell'oggetto " + refId + ". " + paths + known + parents;
        }
    }
}
