/*
 * Imports one brand's article list from a DataTable read from an iQuote file into the shared
 * CurrentExchange lists, without saving anything itself. The supplier named in the first row is
 * resolved from the in-memory registry, then from the database, and is otherwise created; every
 * article processed is linked to it. Each row's code, trimmed and cut to 50 characters, either
 * builds a new article or is compared field by field with the stored one, which is queued only if
 * something differs. Stored articles of the brand whose code appears in no row are queued as
 * cancelled. Progress and errors go to DataExchangeWriteLog, and the method returns 0 with no
 * errors or 2 otherwise.
 */
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;
using Newtonsoft.Json;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Schema;

namespace velsaVex.DataExchange.iQuoteFile
{
    /// <summary>
    /// Controller di import da file iQuote
    /// </summary> 
    public partial class ImportFromiQuoteFile : DataExchangeBaseController
    {
        /// <summary>
        /// Importa gli articoli del brand dalla tabella del file.
        /// </summary> 
        internal Int32 ImportBrandArticles(DataTable data, IQuoteContext db, Guid? idProcess)
        {
            // Every failure caught in this method adds one here, whether it comes from a single
            // row or from the whole import. Any non-zero count makes the method return 2.
            Int32 errorCount = 0;
            // Counts every row the loop reaches, including rows later skipped for a blank or
            // repeated code. It feeds the final report and serves as the row number in per-row
            // error logs.
            Int32 elaboratiCount = 0;
            // The three missing-file counters grow once for each imported or compared row whose
            // photo, DWG or RFA column is empty. Their totals appear in the final report.
            Int32 imgMancantiCount = 0;
            Int32 dwgMancantiCount = 0;
            Int32 rfaMancantiCount = 0;
            try
            {
                ThreadManagerController.LogThreadError(idProcess, $"{GlossarioApp.EXT_ImportazioneInCorso}{this.CurrentExchange.Brand.Descrizione}{GlossarioApp.EXT_FileiQuote}");
                var expec001a = ThreadManagerController.verificaEccezioneProcesso(idProcess);

                // The start of the import is logged here under the process id, with the brand
                // label as parameter.
                var newLog = new DataExchangeWriteLog(idProcess){ProcessName= GlossarioApp.EXT_ControllerImportNuovoiQuote, ErrorMessage = GlossarioApp.EXT_InizioImportazioneBrand, parameters = CurrentExchange.Brand.Label};
                newLog.writeMessage();
                // The same start event is written again with error id 2000 through the
                // three-argument constructor, but only when a process id exists. The write just
                // after it has no process and always runs.
                if (idProcess != null)
                {
                    new DataExchangeWriteLog(idProcess, null, true){ProcessName = GlossarioApp.EXT_ControllerImportNuovoiQuote, parameters = CurrentExchange.Brand.Descrizione, ErrorID = 2000, ErrorMessage = GlossarioApp.EXT_InizioImportazioneBrand}.writeMessage();
                }
                new DataExchangeWriteLog(){ProcessName = GlossarioApp.EXT_ControllerImportNuovoiQuote, parameters = CurrentExchange.Brand.Descrizione, ErrorID = 2000, ErrorMessage = GlossarioApp.EXT_InizioImportazioneBrand}.writeMessage();
                // 1. Lookup/creo FORNITORE del BRAND
                var firstRow = data.Rows[0];
                // Only the first row's producer is read, so every article in the table is linked
                // to this one supplier. An empty table makes Rows[0] throw, which lands in the
                // outer catch and yields 2.
                string nomeFornitore = firstRow.Field<string>(Glossario.Colonna_Produttore);

                // The in-memory registry list is searched first, so a supplier already placed
                // there in the same exchange is reused without a database query.
                var fornitore = CurrentExchange.Anagrafica.Lista
                                     .FirstOrDefault(a => a.Type.Equals(TipoAnagrafica.Fornitore) && a.Ragionesociale.Equals(nomeFornitore));
                if (fornitore == null)
                {
                    // On a miss, the database is searched by supplier type and exact business
                    // name. The enum is cast to int on both sides of the query.
                    fornitore = db.Anagrafiche
                                .FirstOrDefault(a =>
                                (int)a.Type == (int)TipoAnagrafica.Fornitore
                                && a.Ragionesociale == nomeFornitore);

                    if (fornitore == null)
                    {
                        // A supplier found nowhere gets a fresh Guid here. Its Id is what every
                        // article below references.
                        fornitore = new Anagrafica()
                        {
                            Ragionesociale = nomeFornitore,
                            Id = Guid.NewGuid(),
                            Type = TipoAnagrafica.Fornitore,
                        };
                    }

                    var check4add = CurrentExchange.Anagrafica.Lista.FirstOrDefault(a => a.Type.Equals(TipoAnagrafica.Fornitore) && a.Ragionesociale.Equals(nomeFornitore));

                    // The supplier is added to the shared registry list unless one with the same
                    // type and name is already there. Later lookups in this exchange then find it
                    // in memory.
                    if (check4add == null)
                    {
                        CurrentExchange.Anagrafica.Lista.Add(fornitore);
                    }
                }

                // 2. Lookup/creo ARTICOLI per key = Codice + BrandId

                ///Creo Dictionary di controllo
                var existing = db.Articoli
                                .Where(a => a.RifBrand_Id == CurrentExchange.Brand.Id && a.Type == (int)TipoArticolo.Articolo
                                )
                                .AsNoTracking()
                                .ToDictionary(a => a.Codice, a => a);
                ///fine.
                if (data != null && data.Rows != null) 
                {
                    // Row numbers in messages start at 2, so the first data row is reported as row
                    // 2. Every path through the loop body advances the number by one, including
                    // skips and the catch.
                    int rowNumber = 2;
                    foreach (DataRow row in data.Rows)
                    {
                        try
                        {
                            // verifica se la riga è valida
                            
                            elaboratiCount++;
                            // This flag is reset for each row. In the update branch it turns true
                            // at the first field whose new value differs from the stored one, and
                            // it decides whether the article is queued.
                            bool addArticolo = false;
                            // The null-conditional Trim keeps a missing code as null, which the
                            // blank check below rejects.
                            string codArticolo = row.Field<string>(Glossario.Colonna_Articolo)?.Trim();
                          
                            // A row with a blank code is logged three ways and skipped. It still
                            // counts in elaboratiCount but not in errorCount.
                            if (string.IsNullOrWhiteSpace(codArticolo))
                            {
                                var wrongRowMessage = $"Riga {(rowNumber)}: {Glossario.Colonna_Articolo} non valido '{codArticolo}'. La riga non verrà importata.";
                                new DataExchangeWriteLog(idProcess){ProcessName = GlossarioApp.EXT_ControllerImportNuovoiQuote, ErrorMessage = wrongRowMessage}.writeMessage();
                                new DataExchangeWriteLog() { ErrorID = 5453, ErrorMessage = wrongRowMessage, ProcessName = GlossarioApp.EXT_ParseImport }.writeMessage();
                                // This third write, with error id 5453, happens only when a
                                // process id exists.
                                if (idProcess != null)
                                {
                                    new DataExchangeWriteLog(idProcess, null, true) { ErrorID = 5453, ErrorMessage = wrongRowMessage, ProcessName = GlossarioApp.EXT_ParseImport }.writeMessage();
                                }

                                rowNumber++;
                                continue;
                            }

                            // Codes are cut to 50 characters, and trailing spaces are removed
                            // again because the cut can end on a space. For example, a
                            // 52-character code whose 50th character is a space becomes 49
                            // characters. The deletion step later normalizes codes the same way,
                            // so both sides match.
                            var codArticoloMax50 = codArticolo.Length > 50 ? codArticolo.Substring(0, 50) : codArticolo;
                            codArticoloMax50 = codArticoloMax50.TrimEnd(' ');

                            // Any article with this code already in the shared list causes the row
                            // to be skipped, whatever its brand and whether it came from an
                            // earlier row or was added before this call. With duplicate rows, only
                            // the first one is imported.
                            if (CurrentExchange.Articolo.Lista.Any(a => a.Codice == codArticoloMax50))
                            {
                                var alreadyAddedMessage = $"Riga {rowNumber}: articolo {codArticolo} già importato. La riga non verrà importata.";

                                new DataExchangeWriteLog(idProcess){ProcessName = GlossarioApp.EXT_ControllerImportNuovoiQuote, ErrorMessage = alreadyAddedMessage}.writeMessage();

                                rowNumber++;
                                continue;
                            }

                            // existing holds this brand's stored articles of type Articolo, keyed
                            // by code and read with AsNoTracking. A miss builds a new article
                            // here, and a hit goes to the comparison branch further down.
                            if (!existing.TryGetValue(codArticoloMax50, out var art))
                            {
                                // RifFornitore_Id starts null and is set to the supplier's Id
                                // before the article is added to the list.
                                art = new Articolo
                                {
                                    Id = Guid.NewGuid(),
                                    RifBrand_Id = CurrentExchange.Brand.Id,
                                    RefRevisione_Id = null,          //sempre null
                                    RifFornitore_Id = null,              // placeholder
                                };
                                art.Codice = codArticoloMax50;

                                // Descrizione e Modello
                                var descrizione = row.Field<string>(Glossario.Colonna_Descrizione);
                               
                                // Modello takes the description, cut to 50 characters, or an empty
                                // string when the description is null or empty.
                                art.Modello = string.IsNullOrEmpty(descrizione) ? ""
                                : descrizione.Length > 50 ? descrizione.Substring(0, 50) : descrizione;

                                // Stato = Attivo
                                art.Status = Stato.Attivo;
                                // The update stamp uses UTC.
                                art.Dataupdate = DateTime.UtcNow;
                                art.Type = TipoArticolo.Articolo;

                             
                                // Each numeric column is converted by CleanNumericData, which also
                                // receives the article code, the column name and the process id.
                                art.Larghezza = CleanNumericData(row.Field<string>(Glossario.Colonna_Larghezza), codArticoloMax50, Glossario.Colonna_Larghezza, idProcess);
                                art.Profondita = CleanNumericData(row.Field<string>(Glossario.Colonna_Profondità), codArticoloMax50, Glossario.Colonna_Profondità, idProcess);
                                art.Altezza = CleanNumericData(row.Field<string>(Glossario.Colonna_Altezza), codArticoloMax50, Glossario.Colonna_Altezza, idProcess);
                                art.Peso = CleanNumericData(row.Field<string>(Glossario.Colonna_Peso), codArticoloMax50, Glossario.Colonna_Peso, idProcess);

                           
                                // New articles always start with Volume 0. The update branch never
                                // assigns Volume.
                                art.Volume = 0.0;
                                art.KwGas = CleanNumericData(row.Field<string>(Glossario.Colonna_KwGas), codArticoloMax50, Glossario.Colonna_KwGas, idProcess);
                                // Electrical power may list several values separated by '/', and
                                // the largest converted value is kept. If CleanNumericData returns
                                // 3 and 5.5 for "3/5.5", then 5.5 is stored. The running maximum
                                // starts at 0, so parts that all convert below zero give 0.
                                var kWElettrico = 0.0;

                                if (!string.IsNullOrEmpty(row.Field<string>(Glossario.Colonna_KwElettrico)))
                                {

                                    if (row.Field<string>(Glossario.Colonna_KwElettrico).Contains('/'))
                                    {
                                        var kws = row.Field<string>(Glossario.Colonna_KwElettrico).Split('/');

                                        foreach (var _kw in kws)
                                        {
                                            var kwElettrico = CleanNumericData(_kw, codArticoloMax50, Glossario.Colonna_KwElettrico, idProcess);
                                            if (kwElettrico > kWElettrico)
                                            {
                                                kWElettrico = kwElettrico;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        kWElettrico = CleanNumericData(row.Field<string>(Glossario.Colonna_KwElettrico), codArticoloMax50, Glossario.Colonna_KwElettrico, idProcess);
                                    }


                                    // KwElettrico is assigned only inside this block. A null or
                                    // empty column leaves the new article's default in place.
                                    art.KwElettrico = kWElettrico;
                                }

                                // Steam and refrigerant power and the five packaging measures are
                                // converted the same way as the dimensions above.
                                art.KwVapore = CleanNumericData(row.Field<string>(Glossario.Colonna_KwVapore), codArticoloMax50, Glossario.Colonna_KwVapore, idProcess);
                                art.KwRefrigerante = CleanNumericData(row.Field<string>(Glossario.Colonna_KWRefrigerante), codArticoloMax50, Glossario.Colonna_KWRefrigerante, idProcess);
                                art.LarghezzaImballo = CleanNumericData(row.Field<string>(Glossario.Colonna_LARGHEZZA_IMBALLO), codArticoloMax50, Glossario.Colonna_LARGHEZZA_IMBALLO, idProcess);
                                art.ProfonditaImballo = CleanNumericData(row.Field<string>(Glossario.Colonna_PROFONDITA_IMBALLO), codArticoloMax50, Glossario.Colonna_PROFONDITA_IMBALLO, idProcess);
                                art.AltezzaImballo = CleanNumericData(row.Field<string>(Glossario.Colonna_ALTEZZA_IMBALLO), codArticoloMax50, Glossario.Colonna_ALTEZZA_IMBALLO, idProcess);
                                art.PesoImballo = CleanNumericData(row.Field<string>(Glossario.Colonna_PESO_IMBALLO), codArticoloMax50, Glossario.Colonna_PESO_IMBALLO, idProcess);
                                art.VolumeImballo = CleanNumericData(row.Field<string>(Glossario.Colonna_VOLUME_IMBALLO), codArticoloMax50, Glossario.Colonna_VOLUME_IMBALLO, idProcess);

                                
                                // The agency code is stored only when present, cut to 25
                                // characters.
                                var codPnc = row.Field<string>(Glossario.Colonna_AgencyCode);
                                if (!string.IsNullOrEmpty(codPnc))
                                {
                                    art.CodPnc = codPnc.Length > 25 ? codPnc.Substring(0, 25) : codPnc;
                                }


                                // For the photo, DWG and RFA columns, only the file name is kept.
                                // For example, Path.GetFileName turns "dir/a.jpg" into "a.jpg". An
                                // empty value stores null and counts as a missing file.
                                var photo = row.Field<string>(Glossario.Colonna_PhotoNameFile);
                                if (string.IsNullOrEmpty(photo))
                                {
                                    art.Filephoto = null;
                                    imgMancantiCount++;
                                }
                                else
                                {
                                    photo = Path.GetFileName(photo);
                                    art.Filephoto = photo;
                                }

                                var dwg = row.Field<string>(Glossario.Colonna_DWGNameFile);
                                if (string.IsNullOrEmpty(dwg))
                                {
                                    art.Filedwg = null;
                                    dwgMancantiCount++;
                                }
                                else
                                {
                                    dwg = Path.GetFileName(dwg);
                                    art.Filedwg = dwg;
                                }

                                var RFA = row.Field<string>(Glossario.Colonna_RFANameFile);
                                if (string.IsNullOrEmpty(RFA))
                                {
                                    art.FileRfa = null;
                                    rfaMancantiCount++;
                                }
                                else
                                {
                                    RFA = Path.GetFileName(RFA);
                                    art.FileRfa = RFA;
                                }
                                // The RFA filter column is optional in the table. When present and
                                // non-empty, it becomes a FileRfaConfiguration with that type
                                // name. When present but empty, nothing is assigned, and when
                                // absent the configuration is set to null.
                                if (row.Table.Columns.Contains(Glossario.Colonna_RFAFilterType))
                                {
                                    string filterRfaTypeName = row.Field<string>(Glossario.Colonna_RFAFilterType);
                                    if (!string.IsNullOrEmpty(filterRfaTypeName))
                                    {
                                        var filter = new FileRfaConfiguration()
                                        {
                                            TypeName = filterRfaTypeName
                                        };
                                        {
                                            art.FileRfaConfigurationObject = filter;
                                        }
                                    }
                                }
                                else
                                {
                                    art.FileRfaConfigurationObject = null;
                                } 

                                //Assegno il fornitore e la tipologia
                                art.RifFornitore_Id = fornitore.Id;

                                // An empty type column defaults to "1". A non-numeric value makes
                                // int.Parse throw, the row catch logs it, and the new article is
                                // never added, because adding it is the last step.
                                var tipologia = row.Field<string>(Glossario.Colonna_ID_Tipologia);
                                if (string.IsNullOrEmpty(tipologia))
                                {
                                    tipologia = "1";
                                }

                                var tipologiaNumero = int.Parse(tipologia);

                                // The parsed number is cast straight to SottotipoArticolo.
                                art.SubType = (SottotipoArticolo)tipologiaNumero;

                                art.TipoAccessorio = null;

                                // LastUpdateVersion copies the brand's version, the same stamp
                                // given below to updated and cancelled articles.
                                art.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;

                                // The new article joins the shared list. Any later row with the
                                // same code is then skipped by the duplicate check.
                                CurrentExchange.Articolo.Lista.Add(art);
                            }
                            else
                            {

                                // In the update branch, each value is computed from the row and
                                // compared with the stored one while addArticolo is still false,
                                // then assigned. The comparison must come before the assignment.
                                // Modello, Dataupdate, Type, the supplier and LastUpdateVersion
                                // are assigned without comparison, so a change to them alone does
                                // not queue the article.
                                var descrizione = row.Field<string>(Glossario.Colonna_Descrizione);

                                var descrizioneString = string.IsNullOrEmpty(descrizione) ? "" : descrizione.Length > 50 ? descrizione.Substring(0, 50) : descrizione;
                                art.Modello = descrizioneString;

                                // The stored status is saved before it is forced to Attivo. A
                                // stored article that was not active, such as one cancelled by an
                                // earlier import, therefore counts as changed.
                                var statoBackup = art.Status;

                                art.Status = Stato.Attivo;
                                if (addArticolo == false)
                                {
                                    if (art.Status != statoBackup)
                                    {
                                        addArticolo = true;
                                    }
                                }

                                art.Dataupdate = DateTime.UtcNow;
                                art.Type = TipoArticolo.Articolo;

                                // Each numeric field is compared by direct inequality between the
                                // stored value and the value converted from the row.
                                var larghezza = CleanNumericData(row.Field<string>(Glossario.Colonna_Larghezza), codArticoloMax50, Glossario.Colonna_Larghezza, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.Larghezza != larghezza)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.Larghezza = larghezza;

                                var profondità = CleanNumericData(row.Field<string>(Glossario.Colonna_Profondità), codArticoloMax50, Glossario.Colonna_Profondità, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.Profondita != profondità)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.Profondita = profondità;
                                var altezza = CleanNumericData(row.Field<string>(Glossario.Colonna_Altezza), codArticoloMax50, Glossario.Colonna_Altezza, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.Altezza != altezza)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.Altezza = altezza;
                                var peso = CleanNumericData(row.Field<string>(Glossario.Colonna_Peso), codArticoloMax50, Glossario.Colonna_Peso, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.Peso != peso)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.Peso = peso;

                                var kWGas = CleanNumericData(row.Field<string>(Glossario.Colonna_KwGas), codArticoloMax50, Glossario.Colonna_KwGas, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.KwGas != kWGas)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.KwGas = kWGas;
                                
                                var kWElettrico = 0.0;

                                // Here a null, empty or whitespace-only column leaves KwElettrico
                                // unchanged and out of the comparison. Otherwise, the largest
                                // '/'-separated value is compared and stored as in the new-article
                                // branch.
                                if (!string.IsNullOrWhiteSpace(row.Field<string>(Glossario.Colonna_KwElettrico)))
                                {

                                    if (row.Field<string>(Glossario.Colonna_KwElettrico).Contains('/'))
                                    {
                                        var kws = row.Field<string>(Glossario.Colonna_KwElettrico).Split('/');

                                        foreach (var _kw in kws)
                                        {
                                            var _kwElettrico = CleanNumericData(_kw, codArticoloMax50, Glossario.Colonna_KwElettrico, idProcess);
                                            if (kWElettrico < _kwElettrico)
                                            {
                                                kWElettrico = _kwElettrico;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        kWElettrico = CleanNumericData(row.Field<string>(Glossario.Colonna_KwElettrico), codArticoloMax50, Glossario.Colonna_KwElettrico, idProcess);
                                    }
                                  
                                    if (addArticolo == false)
                                    {
                                        if (art.KwElettrico != kWElettrico)
                                        {
                                            addArticolo = true;
                                        }
                                    }
                                    art.KwElettrico = kWElettrico;
                                }

                                var kWVapore = CleanNumericData(row.Field<string>(Glossario.Colonna_KwVapore), codArticoloMax50, Glossario.Colonna_KwVapore, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.KwVapore != kWVapore)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.KwVapore = kWVapore;

                                var kWRefrigerante = CleanNumericData(row.Field<string>(Glossario.Colonna_KWRefrigerante), codArticoloMax50, Glossario.Colonna_KWRefrigerante, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.KwRefrigerante != kWRefrigerante)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.KwRefrigerante = kWRefrigerante;

                                var larghezzaImballo = CleanNumericData(row.Field<string>(Glossario.Colonna_LARGHEZZA_IMBALLO), codArticoloMax50, Glossario.Colonna_LARGHEZZA_IMBALLO, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.LarghezzaImballo != larghezzaImballo)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.LarghezzaImballo = larghezzaImballo;
                                var profonditaImballo = CleanNumericData(row.Field<string>(Glossario.Colonna_PROFONDITA_IMBALLO), codArticoloMax50, Glossario.Colonna_PROFONDITA_IMBALLO, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.ProfonditaImballo != profonditaImballo)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.ProfonditaImballo = profonditaImballo;
                                var altezzaImballo = CleanNumericData(row.Field<string>(Glossario.Colonna_ALTEZZA_IMBALLO), codArticoloMax50, Glossario.Colonna_ALTEZZA_IMBALLO, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.AltezzaImballo != altezzaImballo)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.AltezzaImballo = altezzaImballo;

                                var pesoImballo = CleanNumericData(row.Field<string>(Glossario.Colonna_PESO_IMBALLO), codArticoloMax50, Glossario.Colonna_PESO_IMBALLO, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.PesoImballo != pesoImballo)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.PesoImballo = pesoImballo;
                                var volumeImballo = CleanNumericData(row.Field<string>(Glossario.Colonna_VOLUME_IMBALLO), codArticoloMax50, Glossario.Colonna_VOLUME_IMBALLO, idProcess);
                                if (addArticolo == false)
                                {
                                    if (art.VolumeImballo != volumeImballo)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.VolumeImballo = volumeImballo;

                                // The agency code is cut to 25 characters when present. A null or
                                // empty value is compared and stored exactly as it comes from the
                                // row.
                                var codPnc = row.Field<string>(Glossario.Colonna_AgencyCode);
                                if (!string.IsNullOrEmpty(codPnc))
                                {
                                    codPnc = codPnc.Length > 25 ? codPnc.Substring(0, 25) : codPnc;
                                }
                                if (addArticolo == false)
                                {
                                    if (art.CodPnc != codPnc)
                                    {
                                        addArticolo = true;
                                    }
                                }

                                art.CodPnc = codPnc;

                                // Empty file names become null before the comparison, so an empty
                                // cell matches a stored null. Otherwise, only the file-name part
                                // is compared and stored.
                                var photo = row.Field<string>(Glossario.Colonna_PhotoNameFile);
                                if (string.IsNullOrEmpty(photo))
                                {
                                    photo = null;
                                    imgMancantiCount++;
                                }
                                else
                                {
                                    photo = Path.GetFileName(photo);

                                }
                                if (addArticolo == false)
                                {
                                    if (art.Filephoto != photo)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.Filephoto = photo;
                                var dwg = row.Field<string>(Glossario.Colonna_DWGNameFile);
                                if (string.IsNullOrEmpty(dwg))
                                {
                                    dwg = null;
                                    dwgMancantiCount++;
                                }
                                else
                                {
                                    dwg = Path.GetFileName(dwg);
                                }
                                if (addArticolo == false)
                                {
                                    if (art.Filedwg != dwg)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.Filedwg = dwg;

                                var RFA = row.Field<string>(Glossario.Colonna_RFANameFile);
                                if (string.IsNullOrEmpty(RFA))
                                {
                                    RFA = null;
                                    rfaMancantiCount++;
                                }
                                else
                                {
                                    RFA = Path.GetFileName(RFA);

                                }
                                if (addArticolo == false)
                                {
                                    if (art.FileRfa != RFA)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.FileRfa = RFA;

                                // When the filter column exists, a new configuration is always
                                // built, even for an empty value. The article counts as changed
                                // when the stored and new type names differ. When the column is
                                // absent, a stored configuration counts as a change and is
                                // cleared.
                                if (row.Table.Columns.Contains(Glossario.Colonna_RFAFilterType))
                                {
                                    var filter = new FileRfaConfiguration()
                                    {
                                        TypeName = row.Field<string>(Glossario.Colonna_RFAFilterType)
                                    };
                                    if (addArticolo == false)
                                    {
                                        if (art.FileRfaConfigurationObject?.TypeName != filter?.TypeName)
                                        {
                                            addArticolo = true;
                                        }
                                    }
                                    art.FileRfaConfigurationObject = filter;

                                }
                                else
                                {
                                    if (addArticolo == false)
                                    {
                                        if (art.FileRfaConfigurationObject != null)
                                        {
                                            addArticolo = true;
                                        }
                                    }
                                    art.FileRfaConfigurationObject = null;
                                }

                                // A stored accessory type counts as a change, because the field is
                                // always reset to null.
                                if (addArticolo == false)
                                {
                                    if (art.TipoAccessorio != null)
                                    {
                                        addArticolo = true;
                                    }
                                }
                                art.TipoAccessorio = null;

                                var tipologia = row.Field<string>(Glossario.Colonna_ID_Tipologia);
                                if (string.IsNullOrEmpty(tipologia))
                                {
                                    tipologia = "1";
                                }

                                // An unparsable type value throws here. Fields already overwritten
                                // above stay changed on this untracked object, but the object is
                                // not added to the list.
                                var tipologiaNumero = int.Parse(tipologia);
                                if (addArticolo == false)
                                {
                                    if ((int)art.SubType != tipologiaNumero)
                                    {
                                        addArticolo = true;
                                    }
                                }

                                art.SubType = (SottotipoArticolo)tipologiaNumero;

                               
                                //Assegno il fornitore e la tipologia
                                art.RifFornitore_Id = fornitore.Id;
                              

                                art.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                                // Only changed articles are queued. An identical stored article is
                                // left out of the shared list.
                                if (addArticolo == true)
                                {
                                    CurrentExchange.Articolo.Lista.Add(art);
                                }
                                
                            }
                            rowNumber++;
                        }
                        catch (Exception ex)
                        {
                            // Row-level failures are logged and counted, and the loop carries on
                            // with the next row. The logged row number is elaboratiCount. A DBNull
                            // code gives an empty string from ToString and selects the shorter
                            // message.
                            rowNumber++;
                            var codArticolo = row[Glossario.Colonna_Articolo]?.ToString();
                            var logMsg = string.IsNullOrEmpty(codArticolo)
                                ? $"Errore parziale nelle Riga {elaboratiCount}: {ex.Message}"
                                : $"Errore parziale nella riga Riga {elaboratiCount} per la riga di importazione di Articoli [Articolo: {codArticolo}]: {ex.Message}";
                            new DataExchangeWriteLog(idProcess){ProcessName = GlossarioApp.EXT_ImportFileDiProduzione, ErrorMessage = logMsg}.writeMessage();
                            if (idProcess != null)
                            {
                                // The detailed write with error id 5478 and the row number happens
                                // only when a process id exists.
                                new DataExchangeWriteLog(idProcess, null, true) { ProcessName = GlossarioApp.EXT_ImportFileDiProduzione, ErrorID = 5478, RowNumber = elaboratiCount, ErrorMessage = ex.Message }.writeMessage();
                            }
                            new DataExchangeWriteLog() { ProcessName = GlossarioApp.EXT_ImportFileDiProduzione, ErrorID = 5478, RowNumber = elaboratiCount, ErrorMessage = ex.Message }.writeMessage();
                            // Each failing row adds one to errorCount, so a single bad row is
                            // enough for a return of 2.
                            errorCount++;
                        }
                    }
                }

                // 3. Per ogni articolo a DB che NON è nella lista nuova, lo marca come cancellato

                var codiciNuovi = new HashSet<string>(
                    data.Rows.Cast<DataRow>()
                             .Select(r => r.Field<string>(Glossario.Colonna_Articolo)?.Trim())
                             .Where(c => !string.IsNullOrWhiteSpace(c))
                             .Select(c => (c.Length > 50 ? c.Substring(0, 50) : c).TrimEnd(' ')),
                    StringComparer.Ordinal);

                // Codes from every non-blank row protect their stored articles from cancellation,
                // including rows skipped as duplicates and rows that failed. The set compares
                // ordinally. A stored article whose code appears in no row is marked Cancellato,
                // stamped with the brand version and queued.
                foreach (var kv in existing)
                {
                    if (!codiciNuovi.Contains(kv.Key))
                    {
                        // non è nel nuovo file
                        kv.Value.Status = Stato.Cancellato;
                        kv.Value.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                        // Cancelled articles join the same shared list as new and changed ones.
                        // Only their status sets them apart.
                        CurrentExchange.Articolo.Lista.Add(kv.Value);
                    }
                }

                //imporat report
                var reportMessage = String.Format(GlossarioApp.EXT_ImportFileDiProduzioneReport, elaboratiCount, imgMancantiCount, dwgMancantiCount, rfaMancantiCount);
                // The report combines the rows processed with the three missing-file counts.
                new DataExchangeWriteLog(idProcess){ProcessName = GlossarioApp.EXT_ControllerImportNuovoiQuote, ErrorMessage = reportMessage}.writeMessage();
            }
            catch (Exception ex)
            {
                // Any failure outside a single row ends the import here. Examples are an empty
                // table, two stored articles sharing a code (which makes ToDictionary throw), or a
                // failing supplier lookup. Rows not yet reached are not processed, and if the
                // failure comes before the deletion step, no cancellations are queued.
                new DataExchangeWriteLog(idProcess) {ProcessName = GlossarioApp.EXT_ImportFileDiProduzione, ErrorMessage = $"{GlossarioApp.EXT_EccezioneImportBrand}{CurrentExchange.Brand?.Descrizione}: {ex.Message}"}.writeMessage();
                if (idProcess != null)
                {
                    // The write with error id 5479 happens only when a process id exists.
                    new DataExchangeWriteLog(idProcess, null, true) { ProcessName = GlossarioApp.EXT_ImportFileDiProduzione, ErrorID = 5479, ErrorMessage = ex.Message }.writeMessage();
                }
                new DataExchangeWriteLog() { ProcessName = GlossarioApp.EXT_ImportFileDiProduzione, ErrorID = 5479, ErrorMessage = ex.Message }.writeMessage();
                errorCount++;
            }
            // The end of the import is logged on every path, after success or after the outer
            // catch.
            new DataExchangeWriteLog(idProcess){ProcessName = GlossarioApp.EXT_ControllerImportNuovoiQuote, ErrorMessage = $"{GlossarioApp.EXT_FineImportazioneBrand}", parameters = CurrentExchange.Brand.Label}.writeMessage();
            if (idProcess != null)
            {
                // The end event with error id 20000 goes through the three-argument constructor
                // only when a process id exists, and is then written once more without a process.
                new DataExchangeWriteLog(idProcess, null, true){ErrorID = 20000, ProcessName = GlossarioApp.EXT_ControllerImportNuovoiQuote, ErrorMessage = $"{GlossarioApp.EXT_FineImportazioneBrand}"}.writeMessage();
            }
            new DataExchangeWriteLog(){ ErrorID = 20000, ProcessName = GlossarioApp.EXT_ControllerImportNuovoiQuote, ErrorMessage = $"{GlossarioApp.EXT_FineImportazioneBrand}" }.writeMessage();

            // The caller gets only 0 for a clean import or 2 for any error. The counts themselves
            // are reported only through the log.
            return errorCount == 0 ? 0 : 2;
        }
    }
}
