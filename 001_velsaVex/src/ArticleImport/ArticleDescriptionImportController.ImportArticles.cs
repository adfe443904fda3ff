/*
 * Imports one brand's article rows from a DataTable into the pending exchange lists and returns an
 * outcome code. It first settles a supplier record with a fixed name, looking in the pending
 * supplier list, then in the database, and making a new one otherwise. Stored articles of the
 * brand are loaded into a dictionary keyed by code. Each row then either builds a new article or
 * updates the stored one, which is queued only when a compared field changed. Afterwards, stored
 * articles whose code is in no row are marked cancelled and queued. Failures are logged and
 * counted, and any failure makes the result 2.
 */
using velsaVex;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;


namespace ArticleImport
{
    internal partial class ArticleDescriptionImportController : DataExchangeBaseController
    {
        internal int ImportArticles(DataTable dt, IQuoteContext db, Brand brand, Guid? idProcess)
        {
            bool isUpdate = true;

            int nErr = 0;
            try
            {
                ThreadManagerController.LogThreadError(idProcess, $"{MessageBase.GetWord(112360)} {brand.Descrizione} {MessageBase.GetWord(112255)}");
                // The cancellation check runs once here, before any work; the row loops below do
                // not check again.
                ThreadManagerController.IsTaskCancelled(idProcess, 0);
                if (idProcess.HasValue)
                    new DataExchangeWriteLog(idProcess)
                    {
                        // Each log entry in this method is written twice: once tied to the process
                        // when an id is given, and once more without it.
                        ErrorID = 2000,
                        ProcessName = "Read Filenames",
                        ErrorMessage = $"{MessageBase.GetWord(112360)} {brand.Descrizione} {MessageBase.GetWord(112255)}",
                        parameters = brand.Descrizione
                    }
                    .InsertError();
              
                new DataExchangeWriteLog()
                {
                    ErrorID = 2000,
                    ProcessName = "Read Filenames",
                    ErrorMessage = $"{MessageBase.GetWord(112360)} {brand.Descrizione} {MessageBase.GetWord(112255)}",
                    parameters = brand.Descrizione
                }
                .InsertError();

                // With an empty table, Rows[0] throws, so the outer catch logs it and the method
                // returns 2 before any row is read.
                DataRow x = dt.Rows[0];

                Anagrafica a;
                var sRagioneSociale = "Sytavio Professional SpA";
                
                // Lookup order is pending list, then database, then a new record with a fresh
                // Guid, so repeated imports reuse one supplier.
                a = CurrentExchange.Anagrafica.Lista.FirstOrDefault(m => m.Type==TipoAnagrafica.Fornitore && m.Ragionesociale == sRagioneSociale);
                if (a==null)
                {
                    a = db.Anagrafiche.FirstOrDefault(m => m.Type == TipoAnagrafica.Fornitore && m.Ragionesociale == sRagioneSociale);
                    if (a == null)
                    {
                        a = new Anagrafica
                        {
                            Ragionesociale = sRagioneSociale,
                            Id = Guid.NewGuid(),
                            Type = TipoAnagrafica.Fornitore
                        };
                    }
                    // The supplier, whether found in the database or newly made, is added to the
                    // pending list only if no matching entry is there yet, so it is queued at most
                    // once.
                    if (CurrentExchange.Anagrafica.Lista.FirstOrDefault(m => m.Type == TipoAnagrafica.Fornitore && m.Ragionesociale == sRagioneSociale)==null)
                    {
                       CurrentExchange.Anagrafica.Lista.Add(a);
                    }
                }
                

                // The stored articles are loaded without tracking, so edits to them reach the
                // exchange only through the pending list. ToDictionary throws if two stored
                // articles share a code, which aborts the import through the outer catch.
                Dictionary<string, Articolo> dicArticolo = db.Articoli.AsNoTracking().Where(m => m.RifBrand_Id == brand.Id && m.Type == TipoArticolo.Articolo).ToDictionary(m => m.Codice, m => m);
                int row = 0;
                foreach(DataRow r in dt.Rows)
                {
                    try
                    {
                        // The counter rises before any skip, so the row numbers in error logs
                        // count every table row starting at 1.
                        row++;
                        bool haveChanged = false;
                        string keyCode = r.Field<string>("codice");
                        // Only an exact empty string is skipped. A null code throws at TrimEnd and
                        // is logged as a row error.
                        if (keyCode == "") continue;
                        keyCode = keyCode.TrimEnd(' ');
                        // A code already queued is skipped. A duplicate code later in the table is
                        // therefore skipped only when its first row queued the article.
                        if (CurrentExchange.Articolo.Lista.Any(m => m.Codice == keyCode)) continue;
                        if (!dicArticolo.TryGetValue(keyCode, out Articolo b))
                        {
                            // A new article is always queued below, with no change check.
                            b = new Articolo() { Id = Guid.NewGuid(), RifBrand_Id = brand.Id, RefRevisione = null, RifFornitore_Id = null };
                            b.Codice = keyCode;
                            string s = r.Field<string>("modello");
                            b.Modello = s;
                            b.Status = Stato.Attivo;
                            b.Dataupdate = DateTime.UtcNow;

                            b.Type = TipoArticolo.Articolo;

                            b.Larghezza = ToDouble(r.Field<string>("modWidth"), "modWidth");
                            // Depth falls back to modHeig only when modDepth is literally "0.0".
                            // Example: modDepth "0.0" and modHeig "70" give 70, while "0" is
                            // converted as zero.
                            b.Profondita = r.Field<string>("modDepth") != "0.0" ? ToDouble(r.Field<string>("modDepth"), "modDepth") : ToDouble(r.Field<string>("modHeig"), "modHeig");
                            // Height uses the same rule: modLegHeight is used only when
                            // modHeightBase is the text "0.0".
                            b.Altezza = r.Field<string>("modHeightBase") != "0.0" ? ToDouble(r.Field<string>("modHeightBase"), "modHeightBase") : ToDouble(r.Field<string>("modLegHeight"), "modLegHeight");
                            b.Peso = ToDouble(r.Field<string>("modNetWeight"));
                            b.Volume = ToDouble(r.Field<string>("modNetVolume"));
                            b.KwGas = 0;
                            b.KwElettrico = 0;
                            b.KwVapore = 0;
                            b.LarghezzaImballo = 0;
                            b.ProfonditaImballo = 0;
                            b.AltezzaImballo = 0;
                            b.PesoImballo = 0;
                            b.VolumeImballo = 0;
                            b.CodPnc = keyCode;

                            b.KwRefrigerante = 0;

                            // A path that contains a backslash is cut to its file name, so
                            // "C:\img\a.jpg" is stored as "a.jpg". An empty path is stored as
                            // null.
                            b.Filephoto = string.IsNullOrEmpty(r.Field<string>("modPicturePath")) ? null : r.Field<string>("modPicturePath");
                            if (!string.IsNullOrEmpty(b.Filephoto))
                                b.Filephoto = b.Filephoto.Contains(@"\") ? Path.GetFileName(b.Filephoto) : b.Filephoto;

                            var v = "";




                            // The drawing file name comes from the code alone: code "X12" gives
                            // "X12.DWG".
                            v = keyCode + ".DWG";


                            b.Filedwg = v;
                            b.FileRfa = null;
                            b.RifFornitore_Id = a?.Id;
                            b.TipoAccessorio = null;
                            // Each written article carries the brand's version plus one, which
                            // marks it as part of this update.
                            b.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            CurrentExchange.Articolo.Lista.Add(b);
                        }
                        else
                        {
                            string s =r.Field<string>("modello");
                            // Modello, Dataupdate and Type are always written. Only Modello is
                            // compared.
                            haveChanged |= b.Modello != s;
                            b.Modello = s;
                            b.Dataupdate = DateTime.UtcNow;

                            b.Type = TipoArticolo.Articolo;

                            // Each compared field sets haveChanged, and the article is queued only
                            // if at least one of them differs. Dataupdate is overwritten but never
                            // compared.
                            haveChanged |= b.Larghezza != ToDouble(r.Field<string>("modWidth"), "modWidth");
                            b.Larghezza = ToDouble(r.Field<string>("modWidth"), "modWidth");
                            double prof= r.Field<string>("modDepth") != "0.0" ? ToDouble(r.Field<string>("modDepth"), "modDepth") : ToDouble(r.Field<string>("modHeig"), "modHeig");
                            haveChanged |= b.Profondita!= prof;
                            b.Profondita = prof;
                            double alt = r.Field<string>("modHeightBase") != "0.0" ? ToDouble(r.Field<string>("modHeightBase"), "modHeightBase") : ToDouble(r.Field<string>("modLegHeight"), "modLegHeight");
                            haveChanged |= b.Altezza!=alt ;
                            b.Altezza = alt;
                            // Weight and volume are converted twice, once for the comparison and
                            // once for the assignment, and both must give the same value.
                            haveChanged |= b.Peso != ToDouble(r.Field<string>("modNetWeight"));
                            b.Peso = ToDouble(r.Field<string>("modNetWeight"));
                            haveChanged |= b.Volume != ToDouble(r.Field<string>("modNetVolume"));
                            b.Volume = ToDouble(r.Field<string>("modNetVolume"));


                            haveChanged |= b.CodPnc != keyCode;
                            b.CodPnc = keyCode;

                            string ph= string.IsNullOrEmpty(r.Field<string>("modPicturePath")) ? null : r.Field<string>("modPicturePath");
                            // An empty picture path keeps the stored photo and does not count as a
                            // change.
                            if (!string.IsNullOrEmpty(ph))
                            {
                                ph = ph.Contains(@"\") ? Path.GetFileName(ph) : ph;
                                haveChanged |= b.Filephoto != ph;
                                b.Filephoto = ph;
                            }

                            var v = "";




                            v = keyCode + ".DWG";

                            haveChanged |= b.Filedwg != v;
                            b.Filedwg = v;
                            // The supplier id and version are set without comparison, so a
                            // supplier change alone does not queue the article.
                            b.RifFornitore_Id = a?.Id;
                            b.LastUpdateVersion = brand.LastUpdateVersion + 1;

                            // An unchanged article is not queued, so the version set above is not
                            // saved for it.
                            if (haveChanged)
                            {
                                CurrentExchange.Articolo.Lista.Add(b);
                            }
                        }
                    }
                    catch(Exception er)
                    {
                        // A failing row is logged with its row number and counted, and the loop
                        // goes on with the next row.
                        if (idProcess.HasValue)
                            new DataExchangeWriteLog(idProcess)
                            {
                                ProcessName = "Read Filenames",
                                ErrorID = 5377,
                                RowNumber = row,
                                ErrorMessage = er.Message
                            }
                            .InsertError();
                        new DataExchangeWriteLog()
                        {
                            ProcessName = "Read Filenames",
                            ErrorID = 5377,
                            RowNumber = row,
                            ErrorMessage = er.Message
                        }
                        .InsertError();
                        nErr++;
                    }
                    
                }

                try
                {


                    // isUpdate is always true here, so any matching row counts as found.
                    bool isFound = false;
                    // Runs over every stored article and scans the whole table for each one, so
                    // time grows as articles times rows. Table codes are trimmed of trailing
                    // spaces here, as in the import loop.
                    foreach (var k in dicArticolo)
                    {
                        isFound = false;
                        foreach (DataRow r in dt.Rows)
                        {
                            // A null code stays null and never equals a stored code.
                            string s = r.Field<string>("codice")?.TrimEnd(' ');
                            if (k.Key.Equals(s))
                                isFound |= isUpdate;

                        }
                        if (!isFound)
                        {
                            // Stored articles whose code is in no row are marked cancelled with
                            // the new version and queued. They were never matched in the import
                            // loop, so they were not queued there.
                            k.Value.Status = Stato.Cancellato;
                            k.Value.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            CurrentExchange.Articolo.Lista.Add(k.Value);
                        }
                    }
                }
                catch (Exception er)
                {
                    // A failure in the cancellation pass is logged without a row number and adds
                    // one error.
                    if (idProcess.HasValue)
                        new DataExchangeWriteLog(idProcess)
                        {
                            ProcessName = "Read Filenames",
                            ErrorID = 5177,
                            ErrorMessage = er.Message
                        }
                        .InsertError();
                    new DataExchangeWriteLog()
                    {
                        ProcessName = "Read Filenames",
                        ErrorID = 5177,
                        ErrorMessage = er.Message
                    }
                    .InsertError();
                    nErr++;
                }
            }
            catch (Exception er)
            {
                // Failures outside the per-row handling land here, for example an empty table or
                // duplicate stored codes. Work done before the failure stays in the pending lists.
                if (idProcess.HasValue)
                    new DataExchangeWriteLog(idProcess)
                    {
                        ProcessName = "Read Filenames",
                        ErrorID = 5378,
                        ErrorMessage = er.Message
                    }
                    .InsertError();
                new DataExchangeWriteLog()
                {
                    ProcessName = "Read Filenames",
                    ErrorID = 5378,
                    ErrorMessage = er.Message
                }
                .InsertError();
                nErr++;
            }

            // The closing entry is written on every path, including after errors.
            if (idProcess.HasValue)
                new DataExchangeWriteLog(idProcess)
                {
                    ErrorID = 20000,
                    ProcessName = "Read Filenames",
                    ErrorMessage = MessageBase.GetWord(112378)
                }
                .InsertError();
            new DataExchangeWriteLog()
            {
                ErrorID = 20000,
                ProcessName = "Read Filenames",
                ErrorMessage = MessageBase.GetWord(112378)
            }
            .InsertError();
            // The caller gets 0 when nothing failed and 2 otherwise; the error count itself is not
            // returned.
            if (!(nErr > 0))
                return nErr;
            return 2;
        }
    }
}
