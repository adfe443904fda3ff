/*
 * Exports a price list to an exchange file, starts a background import of one, and narrows price
 * or article lists to a requested width and depth. ExportList and ImportListinoIQL are HTTP
 * endpoints on the shared db context. On any exception, each member returns an empty value (an
 * empty string, an empty list or Guid.Empty) instead of throwing; the filters and the import also
 * write a log entry.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Linq.Expressions;
using System.Web;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.DataExchange;
using DevExpress.Xpo;

namespace velsaVex.Controllers
{
    public partial class ListinoController : ControllerBase<Listino>
    {
        [HttpPost]
        [Route("api/Listino/ExportList")]
        public string ExportList([FromBody] List<Guid> Listini)
        {
            try
            {
                DataExchange.DataExchange exchange = new DataExchange.DataExchange(DataExchange.DataExchangeType.PriceList);
                // Only the first id is exported. An empty list gives Guid.Empty, no Listino is
                // found, and the null access below sends control to the catch, which returns "".
                Guid g = Listini.FirstOrDefault();
                // AsNoTracking loads the list with its related data for reading only, so the
                // export changes nothing in the context.
                Listino listino = db.Listini.Include(x => x.Valuta).Include(x => x.RifIdBrand).Include(x => x.Albero).AsNoTracking().Include(x=>x.Parent).FirstOrDefault(x => x.Id.Equals(g));
                exchange.Listino.Lista.Add(listino);
                // Strips the characters <, > and : so the description can be used as a file name.
                string d = listino.Descrizione.Replace("<", "").Replace(">", "").Replace(":", "");
                string path = $@"{IQuoteContext.LibPath}\{d}.iqlp";
                // Builds a pipe-separated descriptor with the target path first; WriteXml receives
                // this string, not a bare path.
                string file = string.Format("{0}|Listino Unico iQuote x64||2019||020||{1}", path, d);
                exchange.WriteXml(file);
                // Returns only the file name, not the folder under LibPath.
                return Path.GetFileName(path);
            }
            catch (Exception f)
            {
                return "";
            }
        }

        private List<PrezzoListino> FilterPriceList(List<PrezzoListino> listPrezzi, FiltroDimensioni obj)
        {
            try
            {
                if (listPrezzi is null) return new List<PrezzoListino>();

                // Keeps only prices whose article is at least as wide and as deep as requested. A
                // price with a null Articolo throws here, so the whole call logs and returns an
                // empty list.
                listPrezzi.RemoveAll(x => x.Articolo.Larghezza < obj.Larghezza || obj.Larghezza > x.Articolo.Larghezza + obj.TolleranzaLarghezza || x.Articolo.Profondita < obj.Profondita || obj.Profondita > x.Articolo.Profondita + obj.TolleranzaProfondita);

                foreach (var item in listPrezzi)
                {
                    if (item.Articolo != null)
                    {
                        // Custom articles are resized in place to the size plus tolerance. For
                        // example, with Larghezza 80 and TolleranzaLarghezza 5, the width becomes
                        // 85.
                        if ((item.Articolo.SubType & SottotipoArticolo.Custom) == SottotipoArticolo.Custom)
                        {
                            item.Articolo.Larghezza = obj.Larghezza + obj.TolleranzaLarghezza;
                            item.Articolo.Profondita = obj.Profondita + obj.TolleranzaProfondita;
                        }
                    }
                }

                return listPrezzi;
            }
            catch (Exception e)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 3250, ErrorMessage = e.Message }.WriteLogEntry();
            }
            return new List<PrezzoListino>();
        }

        private List<Articolo> FilterArticles(List<Articolo> listArticoli, FiltroDimensioni obj)
        {
            try
            {
                if (listArticoli is null)
                {
                    return new List<Articolo>();
                }

                // Removes every article narrower or shallower than requested; no tolerance applies
                // here.
                listArticoli.RemoveAll(x => x.Larghezza < obj.Larghezza || obj.Larghezza > x.Larghezza || x.Profondita < obj.Profondita || obj.Profondita > x.Profondita);

                foreach (var item in listArticoli)
                {
                    if (item != null)
                    {
                        if ((item.SubType & SottotipoArticolo.Custom) == SottotipoArticolo.Custom)
                        {
                            // Custom articles take the requested size exactly, and the shared
                            // article objects are changed in place.
                            item.Larghezza = obj.Larghezza;
                            item.Profondita = obj.Profondita;
                        }
                    }
                }

                return listArticoli;
            }
            catch (Exception e)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 3250, ErrorMessage = e.Message }.WriteLogEntry();
            }
            return new List<Articolo>();
        }        

        [Route("api/Listino/ImportListinoIQL/{BrandId}/{Filename}")]
        [HttpGet]
        public Guid ImportListinoIQL(Guid BrandId, string Filename)
        {
            try
            {
                Dictionary<string, string> dict = ReadAuthHeaders();

                // A missing "type" key throws KeyNotFoundException, so the request returns
                // Guid.Empty.
                string type = dict["type"];

                // The workgroup is matched by description, ignoring case, within the current
                // tenant only. If none matches, reading .Id on null throws.
                Guid workgroup = db.Workgroups.FirstOrDefault(x =>
                    x.Descrizione.Equals(type, StringComparison.OrdinalIgnoreCase) &&
                    x.Tenant.Id == this.db.CurrentTenant.Id
                    ).Id;

                Filename = TranslateNullTokens(Filename, true);

                // These values are passed by position, in this order, to the background method
                // named below.
                object[] param = new object[3] { BrandId, Filename, workgroup };

                // Returns the Guid from StartBackgroundMethod right away instead of waiting for
                // the import to finish.
                return new ThreadManagerController(db.CurrentTenant?.Descrizione).StartBackgroundMethod(db.CurrentTenant?.Descrizione, Controllers.ThreadManagerController.ThreadInfo.ThreadMethods.InternalImportaListinoIQL.ToString(), this, param);
            }
            catch (Exception ex)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog() { ErrorID = 5781, ErrorMessage = ex.Message }.WriteLogEntry();
                return Guid.Empty;
            }
        }
    }
}
