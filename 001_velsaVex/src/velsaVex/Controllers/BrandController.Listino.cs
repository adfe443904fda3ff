using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class BrandController : ControllerBase<Brand>
    {
        /// <summary>
        /// Thread of ImportaListino: the file, under the library folder, is a workbook laid out as
        /// the brand's Excel export writes its lists (AddListinoRows, AddPrezzoListinoRows): sheet
        /// "Listini" (Descrizione, TipoListino, DataValidita, Valuta, Class) and sheet
        /// "PrezziListini" (ListinoDescrizione, Articolo, Prezzo). Each list is stored through
        /// ListinoController.ImportaListinoLetto; AggiornaEsistenti lets the file's values replace
        /// those of lists and prices already there. The type column tells only "Ufficiale" from
        /// "Custom", which stands for every other type, so it is not read: a new list is a price list. The
        /// thread ends with true, or false after a failure logged as 5781.
        /// </summary>
        internal void InternalImportaListino(Guid? ThreadId, bool AggiornaEsistenti, Guid BrandId, string Filename, Guid WorkGroupID)
        {
            try
            {
                DataSet ds = new ReadExcelFiles().ReadSpreadsheet(Path.Combine(IQuoteContext.LibPath, Filename));
                List<DataRow> prezzi = ds.Tables["PrezziListini"].Rows.Cast<DataRow>().ToList();
                var listini = new ListinoController(db);
                foreach (DataRow riga in ds.Tables["Listini"].Rows)
                {
                    var letto = new Listino
                    {
                        Descrizione = riga.Field<string>("Descrizione"),
                        DataValidita = string.IsNullOrWhiteSpace(riga.Field<string>("DataValidita")) ? null : Convert.ToDateTime(riga.Field<string>("DataValidita")),
                        Class = riga.Field<string>("Class"),
                    };
                    listini.ImportaListinoLetto(BrandId, letto, riga.Field<string>("Valuta"),
                        prezzi.Where(p => p.Field<string>("ListinoDescrizione") == letto.Descrizione)
                              .Select(p => new KeyValuePair<string, double?>(p.Field<string>("Articolo"), string.IsNullOrWhiteSpace(p.Field<string>("Prezzo")) ? null : Convert.ToDouble(p.Field<string>("Prezzo")))),
                        AggiornaEsistenti, WorkGroupID);
                }
                ThreadManagerController.CompleteThread(ThreadId, true);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 5781, ErrorMessage = ex.Message }.WriteLogEntry();
                ThreadManagerController.CompleteThread(ThreadId, false);
            }
        }
    }
}
