using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class BrandController : ControllerBase<Brand>
    {
        /// <summary>An article of the catalogue, not a section of the navigation (the exchange holds both).</summary>
        private static bool IsArticleItem(Articolo articolo) => articolo.Type == TipoArticolo.Articolo;

        /// <summary>A description of an article of the catalogue.</summary>
        private static bool IsArticleDescriptionOfArticle(ArticoloDescrizione descrizione) => descrizione.RifArticolo?.Type == TipoArticolo.Articolo;

        /// <summary>A description of a section of the navigation.</summary>
        private static bool IsSectionDescription(ArticoloDescrizione descrizione) => descrizione.RifArticolo?.Type == TipoArticolo.Sezione;

        /// <summary>
        /// Puts the brand's price lists chosen for the export into the exchange, with their prices,
        /// moving the thread's progress by share over the lists. False, after logging, when it fails.
        /// </summary>
        internal bool FillDataSetListino(Guid BrandId, DataExchange.DataExchange exchange, List<Guid> listini, Guid ThreadId, double share)
        {
            try
            {
                var lists = db.Listini.AsNoTracking().Include(l => l.Valuta)
                    .Where(l => l.RifIdBrand_Id == BrandId && listini.Contains(l.Id) && l.Status != Stato.Cancellato).ToList();
                foreach (var listino in lists)
                {
                    exchange.Listino.Lista.Add(listino);
                    exchange.PrezzoListino.Lista.AddRange(db.PrezziListini.AsNoTracking()
                        .Where(p => p.Listino_Id == listino.Id && p.Status != Stato.Cancellato).ToList());
                    ThreadManagerController.IncrementMainProgress(ThreadId, share / lists.Count);
                }
                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 6076, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Writes the records of a brand exchange read from its file into the tenant's tables: each
        /// one added, or its stored row overwritten when its id exists. False, after logging, when it fails.
        /// </summary>
        private bool ImportToTable(string tenantName, DataExchange.DataExchange exchange, string fileName, string password, Guid threadId, Guid workgroupId, string operation)
        {
            try
            {
                using (var context = new IQuoteContext(false, 0, tenantName, threadId))
                {
                    foreach (var field in typeof(DataExchange.DataExchange).GetFields())
                    {
                        if (!field.FieldType.IsGenericType || field.FieldType.GetGenericTypeDefinition() != typeof(DataExchangeElement<>))
                            continue;
                        var element = field.GetValue(exchange);
                        var lista = element == null ? null : (IList)field.FieldType.GetField("Lista").GetValue(element);
                        if (lista == null)
                            continue;
                        DbSet set = context.Set(field.FieldType.GetGenericArguments()[0]);
                        foreach (TabellaBase item in lista)
                        {
                            var stored = set.Find(item.Id);
                            if (stored == null)
                                set.Add(item);
                            else
                                context.Entry(stored).CurrentValues.SetValues(item);
                        }
                    }
                    context.SaveChanges();
                }
                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog(threadId) { ErrorID = 3010, ProcessName = operation + " " + fileName, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }
    }
}
