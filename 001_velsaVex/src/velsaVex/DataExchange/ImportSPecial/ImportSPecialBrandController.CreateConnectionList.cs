/*
 * Builds each product's connection records from an imported product sheet and writes one CAD layer
 * file per product. CreateConnectionList picks the connection columns and finds each row's
 * article. For every filled column it calls ImportConnectionDataDaltavan for the Sollelio brand or
 * ImportConnectionData for the others. Both helpers resolve a connection type, create or update
 * the article-connection link with its properties, and hand the link back through a ref parameter.
 * Stored links the row no longer produces are then marked Cancellato. Failures are logged and
 * counted in a warnings counter shared by ref, which turns the final result into 2.
 */
using velsaVex.DAL;
using velsaVex.Models;
using iQuoteResources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web;

namespace velsaVex.DataExchange.ImportSPecial
{
    partial class ImportSPecialBrandController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 0 when every row and connection imports without a warning, and 2 otherwise,
        /// including when brand or db is null. A failure inside one product row is logged and
        /// counted, and the loop goes on with the next row. A failure before the loop ends the
        /// whole run with 2, for example a duplicate code in either ToDictionary call.
        /// </summary>
        public int CreateConnectionList(DataTable products, DataTable connections, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            // Both are dereferenced below, so the run stops here. The start, error and end
            // messages are written once with ThreadID and once without.
            if (brand == null || db == null)
            {
                new DataExchangeWriteLog(ThreadID) { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******" ,
                    parameters = string.Concat(new object[]{(brand?.Descrizione == null ? "NULL" : brand.Descrizione)}) }
                    .WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ProcessName = "CreateConnectionTable", ErrorID = 4308, ErrorMessage = $"Brand is null: {(brand == null).ToString()}" + $"IQuoteContext is null{(db == null).ToString()}" }
                    .WriteToLog();
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }
                    .WriteToLog();

                // WRITE ON LOG
                new DataExchangeWriteLog() { ErrorID = 2000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** START ******",
                    parameters = string.Concat(new object[]{(brand?.Descrizione == null ? "NULL" : brand.Descrizione)}) }
                    .WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "CreateConnectionTable", ErrorID = 4308, ErrorMessage = $"Brand is null: {(brand == null).ToString()}" + $"IQuoteContext is null{(db == null).ToString()}" }
                    .WriteToLog();
                new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }
                    .WriteToLog();
                // 2 is the same code the normal path returns when warnings were counted.
                return 2;
            }
            // Incremented here and inside the helpers through ref. Any value above zero is folded
            // into 2 on return.
            int warnings = 0;
            try
            {
                string parentCode = "";
                if (brand.Parent != null)
                    parentCode = brand.Parent.Descrizione;
                new DataExchangeWriteLog().WriteNewSession($"[{System.DateTime.UtcNow}] ***** START ***** CreaateConnectionTable Params: {"products"}, {brand.Descrizione}");
                LoadTipiAllacciamento(db);
                LoadAllacciamenti(db);
                // This brand's articles are read without tracking and keyed by Codice. A code that
                // appears twice makes ToDictionary throw, which sends the run to the outer catch.
                IDictionary<string, Articolo> oldArticoli = db.Articoli.Where(a => a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice, a => a);
                // All connections, not only this brand's, keyed by Codice so the helpers can
                // resolve a type code such as ELE3 without another query.
                IDictionary<string, Allacciamento> oldAllacci = db.Allacciamenti.AsNoTracking().ToDictionary(a => a.Codice, a => a);
                List<string> Columns = new List<string>();
                // The Sollelio sheet has fixed column names. Other brands get every column whose
                // name contains an upper-case "X", e.g. "Ele1_X", "Gas_X" or "DrainExhaust1_PosX".
                // Each such column stands for one connection of the product.
                if (brand.Descrizione.Equals("Sollelio"))
                {
                    // Each of these five names must exist as a column in products, because Field
                    // throws for an unknown column and the row then fails as a warning.
                    Columns.Add("Electrical");
                    Columns.Add("Gas");
                    Columns.Add("Cold_Water");
                    Columns.Add("Soft_Cold_Water");
                    Columns.Add("Drain");
                }
                else
                {
                    foreach (DataColumn col in products.Columns)
                    {
                        // Contains is case-sensitive, so a lower-case x does not select a column.
                        // The matching _Y or _PosY column is read later by the helper rather than
                        // selected here.
                        if (col.ColumnName.Contains("X"))
                        {
                            Columns.Add(col.ColumnName);
                            Columns = Columns.Distinct().ToList();

                        }
                    }
                }
                foreach (DataRow product in products.Rows)
                {
                    try
                    {
                        // One tab-separated file per product: this header, then one line for each
                        // connection that ImportConnectionData resolves.
                        List<string> LAYOUTS = new List<string>();
                        LAYOUTS.Add("Dwg\tLayer\tDeltaX\tDeltaY\tDeltaZ");
                        // Codes longer than 50 characters are cut before lookup, so a 60-character
                        // code is matched by its first 50 characters only.
                        var file = (product.Field<string>("Code").Length > 50 ? product.Field<string>("Code").Substring(0, 50) : product.Field<string>("Code"));
                        // de.Articolo.Lista is searched before the database copy in oldArticoli.
                        // Only when neither holds the code does the row throw and count as a
                        // warning.
                        Articolo ArtPadre = de.Articolo.Lista.Where(a => a.Codice.Equals(file)).FirstOrDefault();
                        if (ArtPadre == null)
                        {
                            oldArticoli.TryGetValue(file, out ArtPadre);
                            if (ArtPadre == null)
                                throw new Exception($"Error find article with Codice = '{file}' AND RifBrand_Id = '{brand.Id}'");
                        }
                        // Collects every link the row's columns produce, whether new, changed or
                        // unchanged. The removal pass below treats any stored link missing from it
                        // as deleted.
                        List<AllacciamentoArticolo> AllArticoli = new List<AllacciamentoArticolo>();
                        foreach (var col in Columns)
                        {
                            // A null or empty cell means the product has no such connection, so no
                            // link is produced for that column.
                            if (!String.IsNullOrEmpty(product.Field<string>(col)))
                            {
                                AllacciamentoArticolo allArt = null;
                                // This test ignores case, while the column choice above needs an
                                // exact match. The two branches only agree when the brand name is
                                // spelled exactly "Sollelio".
                                if (brand.Descrizione.Equals("Sollelio", StringComparison.OrdinalIgnoreCase))
                                {
                                    ImportConnectionDataDaltavan(product, col, oldAllacci, ArtPadre, brand, db, ref warnings, ref allArt);
                                    if (allArt != null)
                                        AllArticoli.Add(allArt);

                                }
                                else
                                {
                                    // res is null when the helper found no connection type or
                                    // caught an exception, so only resolved connections add a
                                    // layer line.
                                    string res = ImportConnectionData(product, col, oldAllacci, ArtPadre, brand, db, ref warnings, ref allArt);
                                    if (allArt != null)
                                        AllArticoli.Add(allArt);
                                    if (!string.IsNullOrEmpty(res))
                                    {
                                        LAYOUTS.Add(res);
                                    }
                                }
                            }
                           

                        }
                        // The header is always the first line, so a count above 1 means at least
                        // one connection produced a layer line. The Sollelio branch never adds
                        // lines, so no file is written for that brand.
                        if (LAYOUTS.Count > 1)
                        {
                            // CreateDirectory does nothing when the folder already exists, so
                            // repeated runs simply overwrite the .txt file.
                            Directory.CreateDirectory(Path.Combine(IQuoteContext.LibPath, "CadBlocks", brand.LibraryFolder));
                            // The file takes the article's drawing name, so Filedwg "Oven.dwg"
                            // gives "Oven.txt". A row that yields no layer lines leaves any
                            // earlier file in place.
                            File.WriteAllLines(Path.Combine(IQuoteContext.LibPath, "CadBlocks", brand.LibraryFolder, Path.GetFileNameWithoutExtension(ArtPadre.Filedwg) + ".txt"), LAYOUTS);
                        }

                        // Every stored link of this article, read without tracking, to be compared
                        // with what this row produced.
                        var delete = db.AllacciamentoArticolo.Include(b => b.Articolo).Include(b => b.Allacciamento).Where(a => a.Articolo.Id.Equals(ArtPadre.Id)).AsNoTracking().ToList();

                        foreach (var allArt in delete)
                        {
                            // Matching is by article Id and connection Id. A stored Gas link, for
                            // example, is marked Cancellato with the next version if the Gas cell
                            // is now empty or its helper call failed, and it is then added to
                            // de.AllacciamentoArticolo.Lista.
                            if (!AllArticoli.Any(a => a.Articolo.Id == allArt.Articolo.Id && a.Allacciamento.Id == allArt.Allacciamento.Id))
                            {
                                allArt.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                allArt.Stato = Stato.Cancellato;
                                de.AllacciamentoArticolo.Lista.Add(allArt);
                            }
                        }

                    }

                    catch (Exception ex)
                    {
                        // The row's error goes to the thread log only when a ThreadID is given,
                        // and always to the general log. The whole row counts as one warning.
                        if (ThreadID != null)
                            new DataExchangeWriteLog(ThreadID) { ProcessName = "Import products connections", ErrorID = 5163, ErrorMessage = $"{ex.Message}" }.WriteToLog();
                        new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5163, ErrorMessage = $"{ex.Message}" }.WriteToLog();
                        warnings++;
                    }
                }

            }
            catch (Exception ex)
            {
                // Reached only by failures outside the per-row try, such as the column scan or the
                // initial loads.
                if (ThreadID != null)
                    new DataExchangeWriteLog(ThreadID) { ProcessName = "Import products connections", ErrorID = 5180, ErrorMessage = ex.Message }.WriteToLog();
                new DataExchangeWriteLog() { ProcessName = "Import products connections", ErrorID = 5180, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
            }
            if (ThreadID != null)
                new DataExchangeWriteLog(ThreadID) { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }
                    .WriteToLog();
            new DataExchangeWriteLog() { ErrorID = 20000, ProcessName = "CreateConnectionTable", ErrorMessage = "****** END ******" }
                .WriteToLog();
            // The number of warnings is not reported: any warning yields 2, and none yields 0.
            return warnings > 0 ? 2 : warnings;

        }

        /// <summary>
        /// Resolves one sheet column of a product to a connection type, reads its X and Y offsets,
        /// and creates or updates the article-connection link, returning it through allArt. The
        /// return value is the layout line for the caller's file. It is null when the connection
        /// record is not found, or when an exception is caught, which is logged and adds one to
        /// warnings.
        /// </summary>
        private string ImportConnectionData(System.Data.DataRow product, string colonna, IDictionary<string, Allacciamento> AllaccioDB,
                                    Articolo ArtPadre, Brand brand, IQuoteContext db, ref int warnings, ref AllacciamentoArticolo allArt)
        {
            try
            {

                string layout = "";
                AllacciamentoArticolo localAllArt = null;
                string IQTipo = "";
                // The text before the first underscore, so "Ele2_X" gives "Ele2". It only chooses
                // the branch; the two other branches split at the last underscore instead.
                string tipo = colonna.Split('_')[0];
                string colonnaErrori = "";
                double deltaX;
                double deltaY;
                // Tested first, so any prefix containing "Ele" takes the electrical path.
                if (tipo.Contains("Ele"))
                {
                    IQTipo = "ELE1";
                    deltaX = StringToDouble(product.Field<string>($"{tipo}_X"));
                    deltaY = StringToDouble(product.Field<string>($"{tipo}_Y"));
                    // The characters after "Ele" number the connection, so "Ele2" reads
                    // "Electrical2_Phase" and, if that is empty, "Electrical2_Volt".
                    string numero = tipo.Substring(3);
                    colonnaErrori = $"Electrical{numero}_Phase";
                    string fase = product.Field<string>(colonnaErrori);
                    // Phase takes precedence over voltage. Phase text containing 3 gives ELE3, and
                    // only when phase is empty does a voltage of exactly "380" give ELE3.
                    // Everything else stays ELE1.
                    if (String.IsNullOrEmpty(fase))
                    {

                        colonnaErrori = $"Electrical{numero}_Volt";
                        string volt = product.Field<string>(colonnaErrori);
                        if (volt.Equals("380"))
                            IQTipo = "ELE3";
                    }
                    else if (fase.Contains("3"))
                        IQTipo = "ELE3";
                    // Strips the last suffix to leave "Electrical2", the prefix passed on to
                    // GetListaProprietaAllacciamento.
                    int idxColonna = colonnaErrori.LastIndexOf("_");
                    colonnaErrori = colonnaErrori.Substring(0, idxColonna);

                }
                else if (tipo.Contains("DrainExhaust"))
                {
                    // Drain and exhaust columns use _PosX and _PosY. For example,
                    // "DrainExhaust1_PosX" gives the prefix "DrainExhaust1", and its Y offset is
                    // read from "DrainExhaust1_PosY".
                    int lastidx = colonna.LastIndexOf("_");
                    colonnaErrori = colonna.Substring(0, lastidx);
                    deltaX = StringToDouble(product.Field<string>($"{colonnaErrori}_PosX"));
                    deltaY = StringToDouble(product.Field<string>($"{colonnaErrori}_PosY"));
                    IQTipo = GetTipoFromString(colonnaErrori);
                    // An unknown prefix throws. The catch below logs it, counts a warning and
                    // returns null.
                    if ((string.IsNullOrEmpty(IQTipo)))
                    {
                        throw new Exception("Nessun allacciamento trovato");
                    }
                }
                else
                {
                    // Splitting at the last underscore keeps multi-part names whole, so
                    // "Cold_Water_X" gives "Cold_Water" and reads "Cold_Water_X" and
                    // "Cold_Water_Y".
                    int lastidx = colonna.LastIndexOf("_");
                    colonnaErrori = colonna.Substring(0, lastidx);
                    deltaX = StringToDouble(product.Field<string>($"{colonnaErrori}_X"));
                    deltaY = StringToDouble(product.Field<string>($"{colonnaErrori}_Y"));
                    IQTipo = GetTipoFromString(colonnaErrori);
                    if ((string.IsNullOrEmpty(IQTipo)))
                    {
                        throw new Exception("Nessun allacciamento trovato");
                    }
                }
                double z = 0;
                // z is filled through ref and is used only in the layout line. An empty list skips
                // creating or updating any link.
                List<ProprietaIstanzaAllacciamentoArticolo> prop = GetListaProprietaAllacciamento(product, IQTipo, colonnaErrori, ref warnings, ref z);


                if (prop.Count > 0)
                {
                    // de.Allacciamento.Lista is searched before the dictionary. If neither holds
                    // the code, the method returns null without counting a warning.
                    Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice.Equals(IQTipo)).FirstOrDefault();
                    if (All == null)
                    {
                        AllaccioDB.TryGetValue(IQTipo, out All);
                        if (All == null)
                            return null;
                    }

                    // Loaded with its properties and their descriptions, so
                    // GetModificaProprietaAllacciamentoArticolo can compare them with prop.
                    // AsNoTracking means db does not track the changes made to it below.
                    localAllArt = db.AllacciamentoArticolo.Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni)).Include(a => a.Allacciamento).Include(b => b.Articolo).Where(b => b.Articolo.Id == ArtPadre.Id && b.Allacciamento.Id == All.Id).AsNoTracking().FirstOrDefault();
                    if (localAllArt == null)
                    {
                        localAllArt = new AllacciamentoArticolo
                        {
                            Allacciamento = All,
                            Articolo = ArtPadre,
                            Id = Guid.NewGuid()
                        };
                        // Each new property is linked to the new record, given the next version
                        // and added to the list on its own, as the link itself is below.
                        foreach (var proprieta in prop)
                        {
                            proprieta.AllacciamentoArticolo = localAllArt;
                            proprieta.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprieta);
                        }
                        localAllArt.Proprieta = prop;
                        localAllArt.DeltaX = deltaX;
                        localAllArt.DeltaY = deltaY;
                        localAllArt.LastUpdateVersion = brand.LastUpdateVersion + 1;
                        de.AllacciamentoArticolo.Lista.Add(localAllArt);
                        allArt = localAllArt;

                    }
                    else
                    {
                        // Despite its name, equals is true when something changed. That covers a
                        // property difference reported by the call, a non-active state, or a new X
                        // or Y offset.
                        bool equals = GetModificaProprietaAllacciamentoArticolo(localAllArt, prop, ref warnings, brand);
                        equals |= localAllArt.Stato != Stato.Attivo;
                        localAllArt.Stato = Stato.Attivo;
                        equals |= localAllArt.DeltaX != deltaX;
                        localAllArt.DeltaX = deltaX;
                        equals |= localAllArt.DeltaY != deltaY;
                        localAllArt.DeltaY = deltaY;
                        if (equals)
                        {
                            // Only changed records get the next version and are queued, so
                            // unchanged ones stay out of the exchange list. Both go back to the
                            // caller's AllArticoli, so neither is taken for a removed connection.
                            localAllArt.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.AllacciamentoArticolo.Lista.Add(localAllArt);
                        }
                        allArt = localAllArt;
                    }
                }
                // For example, a link to "Oven.dwg" on layer L with offsets 120 and 40 and a z of
                // 300 gives "Oven.dwg\tL\t120\t40\t300", which matches the header's columns. A
                // null offset prints 0, and numbers use the current culture's format.
                layout = $"{localAllArt.Articolo.Filedwg}\t{localAllArt.Allacciamento.Layer}\t{localAllArt.DeltaX ?? 0}\t{localAllArt.DeltaY ?? 0}\t{z.ToString()}";
                return layout;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = $"Import products connections: {colonna}", ErrorID = 5671, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
                return null;
            }
        }

        /// <summary>
        /// Sollelio variant of ImportConnectionData. The column name is the whole prefix, no
        /// offsets are read and no layout line is built, so the link is reported only through
        /// allArt. Errors are logged under the same ErrorID and counted in warnings.
        /// </summary>
        private void ImportConnectionDataDaltavan(System.Data.DataRow product, string colonna, IDictionary<string, Allacciamento> AllaccioDB,
                                    Articolo ArtPadre, Brand brand, IQuoteContext db, ref int warnings, ref AllacciamentoArticolo allArt)
        {
            try
            {

                string layout = "";
                AllacciamentoArticolo localAllArt = null;
                string IQTipo = "";
                string colonnaErrori = "";
                // Catches the fixed "Electrical" column. Phase and voltage choose between ELE1 and
                // ELE3 by the same rules as ImportConnectionData.
                if (colonna.Contains("Electrical"))
                {
                    IQTipo = "ELE1";
                    // Sollelio sheets have a single electrical connection, so the column names
                    // carry no number.
                    colonnaErrori = "Electrical_Phase";
                    string fase = product.Field<string>(colonnaErrori);
                    if (String.IsNullOrEmpty(fase))
                    {

                        colonnaErrori = $"Electrical_Volt";
                        string volt = product.Field<string>(colonnaErrori);
                        if (volt.Equals("380"))
                            IQTipo = "ELE3";
                    }
                    else if (fase.Contains("3"))
                        IQTipo = "ELE3";
                    // Leaves "Electrical" as the prefix passed on to
                    // GetListaProprietaAllacciamento.
                    int idxColonna = colonnaErrori.LastIndexOf("_");
                    colonnaErrori = colonnaErrori.Substring(0, idxColonna);

                }
                else
                {
                    // The Sollelio column is the prefix itself, e.g. "Gas" reads "Gas_Height".
                    colonnaErrori = colonna;
                    // Gas, Cold_Water, Soft_Cold_Water and Drain arrive here as whole names. Any
                    // of them that GetTipoFromString maps to an empty result throws and counts as
                    // a warning.
                    IQTipo = GetTipoFromString(colonnaErrori);
                    if ((string.IsNullOrEmpty(IQTipo)))
                    {
                        throw new Exception("Nessun allacciamento trovato");
                    }
                }

                double z = 0;
                List<ProprietaIstanzaAllacciamentoArticolo> prop = GetListaProprietaAllacciamento(product, IQTipo, colonnaErrori, ref warnings, ref z);


                if (prop.Count > 0)
                {
                    // If the code is found in neither place, the method returns without setting
                    // allArt and without counting a warning, so a stored link for this column is
                    // later marked Cancellato.
                    Allacciamento All = de.Allacciamento.Lista.Where(a => a.Codice.Equals(IQTipo)).FirstOrDefault();
                    if (All == null)
                    {
                        AllaccioDB.TryGetValue(IQTipo, out All);
                        if (All == null)
                            return;
                    }

                    // This local differs from the ref parameter allArt only by letter case. allArt
                    // is assigned only in the branches below.
                    var allart = db.AllacciamentoArticolo.Include(r => r.Proprieta.Select(a => a.Proprieta.Descrizioni)).Include(a => a.Allacciamento).Include(b => b.Articolo).Where(b => b.Articolo.Id == ArtPadre.Id && b.Allacciamento.Id == All.Id).AsNoTracking().FirstOrDefault();
                    bool equals = false;
                    if (allart == null)
                    {
                        // Unlike the other brands, new Sollelio records get no DeltaX/DeltaY, and
                        // updates leave the stored offsets untouched.
                        localAllArt = new AllacciamentoArticolo
                        {
                            Allacciamento = All,
                            Articolo = ArtPadre,
                            Id = Guid.NewGuid()
                        };
                        foreach (var proprieta in prop)
                        {
                            proprieta.AllacciamentoArticolo = localAllArt;
                            proprieta.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.ProprietaIstanzaAllacciamentoArticolo.Lista.Add(proprieta);
                        }
                        localAllArt.Proprieta = prop;
                        localAllArt.LastUpdateVersion = brand.LastUpdateVersion + 1;
                        de.AllacciamentoArticolo.Lista.Add(localAllArt);
                        allArt = localAllArt;

                    }
                    else
                    {
                        // As in ImportConnectionData, true means something changed. Here only
                        // properties and state are compared, because offsets are not read.
                        equals = GetModificaProprietaAllacciamentoArticolo(allart, prop, ref warnings, brand);
                        equals |= allart.Stato != Stato.Attivo;
                        allart.Stato = Stato.Attivo;
                        if (equals)
                        {
                            allart.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.AllacciamentoArticolo.Lista.Add(allart);
                        }
                        // Returned whether it changed or not, so the caller keeps it out of the
                        // removal pass.
                        allArt = allart;
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ProcessName = $"Import products connections: {colonna}", ErrorID = 5671, ErrorMessage = ex.Message }.WriteToLog();
                warnings++;
            }
        }
    }
}
