/*
 * Reconciles an article's CAD block files and its tags with the rows of an imported product table,
 * putting new, reactivated and deleted records into the shared `de` lists. InsertArticoloBlocco
 * matches rows by article code and identifies each block by the article id plus its DWG and Revit
 * file names. It marks any existing block that no row mentions as deleted. CreateArticleTagList
 * reads a tab-separated tag map from disk, looks up each row's article among pending articles and
 * then in the database, and runs the same add, reactivate or delete pass for tags. Both methods
 * catch every exception, log it and return an error value instead of throwing.
 */
using DocumentFormat.OpenXml.Office2013.Excel;
using velsaVex.DAL;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.NetworkInformation;
using System.Web.UI.WebControls;

namespace velsaVex.DataExchange.ImportSPecial
{
    partial class ImportSPecialBrandController : DataExchangeBaseController
    {
        /// <summary>
        /// Returns 0 on success and 1 if an exception was caught; blocks added to `de` before the
        /// failure stay there.
        /// </summary>
        private int InsertArticoloBlocco(DataTable products, Articolo articolo, Brand brand, IQuoteContext db, Guid? ThreadID)
        {
            int ct = 0;
            try
            {
                // Keys already handled in this pass; it stops duplicate rows from adding the same
                // block twice and drives the deletion loop below.
                List<string> ElencoCodBlocchi = new List<string>();

                // Apostrophes are doubled so the code stays valid inside the filter literal, e.g.
                // AB'1 becomes 'AB''1'.
                DataRow[] quote_InsertSPE_Rows = products.Select(String.Format("Code = '{0}'", articolo.Codice.Replace("'", "''")));


                // Once the article check is simplified, this keeps every non-deleted block,
                // whatever the article's status. The key format must match the one built for each
                // row. A null file name becomes an empty string. Two live blocks with the same
                // files would make ToDictionary throw, and that counts as one error.
                var artblk = db.ArticoliBlocchi

                    .Include(b => b.Articolo)
                    .Where(a => a.Articolo.Id == articolo.Id && ((a.Articolo.Status == Stato.Cancellato && a.Status != Stato.Cancellato) || (a.Articolo.Status != Stato.Cancellato && a.Status != Stato.Cancellato)))
                    .AsNoTracking().ToDictionary(a => $"{a.Articolo.Id}-{(a.Filedwg ?? "")}-{(a.FileRfa ?? "")}", a => a);
                foreach (DataRow row in quote_InsertSPE_Rows)
                {
                    string? filedwg = row.Field<string>("DWG");
                    // The Revit column is optional; when it is missing the key simply ends with a
                    // dash.
                    string? filerfa = products.Columns.Contains("RevitItem") ? row.Field<string>("RevitItem") : "";
                    // A row with neither file is skipped, so it does not keep an existing block
                    // alive.
                    if (string.IsNullOrWhiteSpace(filedwg) && string.IsNullOrWhiteSpace(filerfa))
                    {
                        continue;
                    }


                    // For example, DWG "A.dwg" with no Revit file gives "{Id}-A.dwg-"; null and
                    // empty names give the same key.
                    var cod = $@"{articolo.Id}-{(filedwg ?? "")}-{(filerfa ?? "")}";

                    // The new version is the brand's LastUpdateVersion plus one, with null treated
                    // as 0.
                    if (!artblk.ContainsKey(cod) && !ElencoCodBlocchi.Contains(cod))
                    {
                        ArticoloBlocco blocco = new ArticoloBlocco
                        {
                            Id = Guid.NewGuid(),
                            Articolo = articolo,
                            Filedwg = filedwg,
                            FileRfa = filerfa,
                            Status = Stato.Attivo,
                            LastUpdateVersion = (brand.LastUpdateVersion ?? 0) + 1
                        };
                        ElencoCodBlocchi.Add(cod);
                        de.ArticoloBlocco.Lista.Add(blocco);
                    }
                    else if (artblk.ContainsKey(cod) && !ElencoCodBlocchi.Contains(cod))
                    {
                        ElencoCodBlocchi.Add(cod);
                        var blocco = artblk[cod];
                        if (blocco != null)
                        {
                            blocco.Status = Stato.Attivo;
                            blocco.LastUpdateVersion = (brand.LastUpdateVersion ?? 0) + 1;
                            de.ArticoloBlocco.Lista.Add(blocco);
                        }
                    }

                }


                // Any loaded block that no row referenced in this pass is marked deleted.
                foreach (var key in artblk.Keys)
                {
                    if (!ElencoCodBlocchi.Contains(key))
                    {
                        var a = artblk[key];
                        a.Status = Stato.Cancellato;
                        a.LastUpdateVersion = (brand.LastUpdateVersion ?? 0) + 1;
                        de.ArticoloBlocco.Lista.Add(a);
                    }
                }



            }
            catch (Exception ex)
            {
                if (ThreadID.HasValue) new DataExchangeWriteLog(ThreadID, null)
                {
                    ProcessName = $"Create Article Table: Adding/Editing Product: {articolo.Codice}",
                    ErrorID = 5177,
                    ErrorMessage = $"{ex.Message}"
                }.WriteToLog();
                new DataExchangeWriteLog()
                {
                    ProcessName = $"Create Article Table: Adding/Editing Product",
                    ErrorID = 5177,
                    ErrorMessage = $"{ex.Message}"
                }.WriteToLog();
                // ct can only be 0 or 1, because the first exception ends the method.
                ct++;
            }
            return ct;
        }

        /// <summary>
        /// Returns 0 when there is no Tags column or on success, and 2 if an exception was caught.
        /// </summary>
        internal int CreateArticleTagList(DataTable products, IQuoteContext db, Brand brand, Guid? ThreadID)
        {
            if (!products.Columns.Contains("Tags")) return 0;
            int Err = 0;
            try
            {


                // Each line must be "name<TAB>guid". A line without a tab, a bad Guid or a
                // repeated name throws and ends the whole method.
                string[] allLines = File.ReadAllLines(IQuoteContext.Disk + "\\Dati\\Tags.txt");

                var tags = allLines.Select(line => line.Split('\t')).ToDictionary(g => g[0], g => Guid.Parse(g[1]));

                // This brand's Articolo-type articles, keyed by code; a repeated code would throw.
                var articoli = db.Articoli.Include(a => a.RifBrand).Include(a => a.RifFornitore).Where(a => a.RifBrand != null && a.RifBrand.Id == brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToDictionary(a => a.Codice, a => a);



                foreach (DataRow row in products.Rows)
                {

                    // The code is cut to 50 characters before lookup; a null Code throws and is
                    // caught below.
                    string codice = row.Field<string>("Code").Length > 50 ? row.Field<string>("Code").Substring(0, 50) : row.Field<string>("Code");
                    if (codice == "") continue;

                    if (string.IsNullOrEmpty(row.Field<string>("Tags"))) { continue; }



                    // Articles pending in this import are used before the database copies.
                    Articolo? articolo = de.Articolo.Lista.FirstOrDefault(a => a.Codice == codice);
                    if (articolo == null)
                        articoli.TryGetValue(codice, out articolo);
                    if (articolo == null) { continue; }

                    // Tags are separated by ';'. Empty entries and repeats are dropped, so
                    // "a;;b;a" becomes a, b.
                    List<string> tagsper = row.Field<string>("Tags").Split(';').ToList();
                    tagsper.RemoveAll(a => string.IsNullOrEmpty(a));
                    tagsper = tagsper.Distinct().ToList();
                    // Loads all of the article's tags, deleted ones included, with one query per
                    // row.
                    List<ArticoloTag> tarticolo = db.ArticoliTag.Include(t => t.InformazioneTag).Include(t => t.Articolo).Where(a => a.Articolo.Id == articolo.Id).ToList();
                    List<string> newtag = new List<string>();
                    foreach (var tag in tagsper)
                    {
                        // A name not in the map is ignored. A tag whose Informazione is not in
                        // de.Informazione.Lista is also skipped and not counted as seen.
                        if (!tags.ContainsKey(tag)) continue;
                        var info = de.Informazione.Lista.FirstOrDefault(a => a.Id == tags[tag]);
                        ArticoloTag? artt = info == null ? null : tarticolo.FirstOrDefault(a => a.InformazioneTag.Id == info.Id);
                        if (artt == null && info!=null)
                        {
                            // The version uses lifted nullable arithmetic, so a null brand version
                            // gives a null LastUpdateVersion here.
                            artt = new ArticoloTag
                            {
                                Id = Guid.NewGuid(), // È necessario avere un nuovo Id
                                Articolo = articolo,
                                InformazioneTag = info,
                                Status = Stato.Attivo,
                                LastUpdateVersion = brand.LastUpdateVersion + 1 // Aggiorna la versione come necessario
                            };
                            newtag.Add(tag);
                            de.ArticoloTag.Lista.Add(artt);
                        }
                        else if (artt != null)
                        {
                            newtag.Add(tag);
                            // An active tag is only recorded as seen; it is not queued again.
                            if (artt.Status == Stato.Cancellato)
                            {
                                artt.Status = Stato.Attivo;
                                artt.LastUpdateVersion = brand.LastUpdateVersion + 1;
                                de.ArticoloTag.Lista.Add(artt);
                            }
                        }

                       
                    }

                    //cancellazione
                    foreach (var artt in tarticolo)
                    {
                        // Reverse lookup by Guid. If the tag's Informazione id is not in the map,
                        // the default pair comes back and the tag is left unchanged.
                        var res = tags.FirstOrDefault(a => a.Value == artt.InformazioneTag.Id); 
                        if (res.Equals(default(KeyValuePair<string, Guid>)))
                        {
                                                       
                        }
                        else if (!newtag.Contains(res.Key))
                        {
                            // Tags neither added nor found still listed in this pass are marked
                            // deleted.
                            artt.Status = Stato.Cancellato;
                            artt.LastUpdateVersion = brand.LastUpdateVersion + 1;
                            de.ArticoloTag.Lista.Add(artt);
                        }


                    }

                }





            }
            catch (Exception ex)
            {
                if (ThreadID.HasValue) new DataExchangeWriteLog(ThreadID, null)
                {
                    ProcessName = $"CreateArticleTagList",
                    ErrorID = 5157,
                    ErrorMessage = $"{ex.Message}"
                }.WriteToLog();
                new DataExchangeWriteLog()
                {
                    ProcessName = $"CreateArticleTagList",
                    ErrorID = 5157,
                    ErrorMessage = $"{ex.Message}"
                }.WriteToLog();
                Err++;
            }

            // Success returns 0.
            return (Err > 0 ? 2 : Err);
        }


    }
}
