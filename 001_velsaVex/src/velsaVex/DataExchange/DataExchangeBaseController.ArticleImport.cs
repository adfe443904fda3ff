using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Members of the base class that the ArticleImport importers call: the library copy routines
    /// moved unchanged out of DataExchangeBaseController.13 (which can't build yet), and the key
    /// and value selectors of the connection link import (ArticleImportController4.ImportBrandArticles)
    /// and of the price list import (ArticleDescriptionImporter.ImportPriceLists).
    /// </summary>
    public partial class DataExchangeBaseController
    {
        /// <summary>
        /// All three branches add the same four entries, each mapped to itself, so the result does
        /// not depend on the parent. The Parent null check guards the Descrizione access.
        /// </summary>
        internal Dictionary<string, string> BuildColumnMap(Brand brand)
        {
            var dictionary = new Dictionary<string, string>();

            if (brand.Parent != null)
            {
                if (brand.Parent.Descrizione.Equals("BP", StringComparison.OrdinalIgnoreCase))
                {
                    dictionary.Add("ADMIN", "ADMIN");
                    dictionary.Add("BP", "BP");
                    dictionary.Add("QUALITY1", "QUALITY1");
                    dictionary.Add("Quality One", "Quality One");
                }
                else
                {
                    dictionary.Add("ADMIN", "ADMIN");
                    dictionary.Add("BP", "BP");
                    dictionary.Add("QUALITY1", "QUALITY1");
                    dictionary.Add("Quality One", "Quality One");

                }
            }
            else
            {

                dictionary.Add("ADMIN", "ADMIN");
                dictionary.Add("BP", "BP");
                dictionary.Add("QUALITY1", "QUALITY1");
                dictionary.Add("Quality One", "Quality One");

            }
            return dictionary;
        }

        /// <summary>
        /// Subfolders of the source are flattened: only the file name is kept under the brand
        /// library folder.
        /// </summary>
        internal virtual void CopyLibraryFiles(List<string> listFrom, ref List<string> listTo,
            string BrandPath, Brand brand, ref List<string> filesMd5, Guid? idServer)
        {
            bool ret = true;
            double percentual = (100 / (listFrom.Count == 0 ? 1 : listFrom.Count));
            ThreadManagerController.SetStatus(idServer, "BaseFolder_Files");


            bool updated = false;

            foreach (var item in listFrom)
            {
                string sourceFile = item; // Files to copy.
                string DestinationFile = Path.Combine(IQuoteContext.LibPath, BrandPath, brand.LibraryFolder.Replace('/', '\\'), Path.GetFileName(sourceFile)); // Destination Files.

                //Creazione del folder di destinazione
                DirectoryInfo dirInfo = Directory.CreateDirectory(Path.GetDirectoryName(DestinationFile));

                ThreadManagerController.IncrementMainProgress(idServer, percentual);
                if (File.Exists(DestinationFile))
                {
                    listTo.Add(DestinationFile);

                    // Existing targets are handed to ConvertImageIfChanged, and its result is ORed
                    // into updated.
                    updated |= ConvertImageIfChanged(item, DestinationFile, ref filesMd5, idServer, brand);

                }
                else
                {
                    try
                    {
                        listTo.Add(DestinationFile);
                        filesMd5.Add(DestinationFile);
                        File.Copy(sourceFile, DestinationFile, true); // Copy from one location to another.
                        updated = ret;

                    }
                    catch (Exception ex)
                    {
                        if (idServer != null)
                        {
                            new DataExchangeWriteLog(idServer, null, true)
                            {
                                ProcessName = "Copia file --> " + brand.Descrizione,
                                ErrorID = 4317,
                                ErrorMessage = ex.Message
                            }.WriteLogEntry();

                        }

                        new DataExchangeWriteLog()
                        {
                            ProcessName = "Copia file --> " + brand.Descrizione,
                            ErrorID = 4317,
                            ErrorMessage = ex.Message
                        }.WriteLogEntry();
                    }


                }
            }
        }

        internal bool BothFilesExist(string LocalFile, string ExchangeFile)
        {
            // The single & evaluates both File.Exists calls every time.
            return File.Exists(LocalFile) & File.Exists(ExchangeFile);
        }

        protected internal sealed partial class DelegateCache
        {
            internal static Func<Allacciamento, string> linkKeySelector;
            internal static Func<Allacciamento, Allacciamento> linkSelector;
            internal static Func<AllacciamentoArticolo, bool> brandLinkFilter;
            internal static Func<AllacciamentoArticolo, Guid> linkIdSelector;
            internal static Func<IGrouping<Guid, AllacciamentoArticolo>, Guid> linkGroupKeySelector;
            internal static Func<IGrouping<Guid, AllacciamentoArticolo>, List<AllacciamentoArticolo>> linkGroupSelector;
            internal static Func<AllacciamentoArticolo, Tuple<Guid, Guid>> linkPairKeySelector;
            internal static Func<IGrouping<Tuple<Guid, Guid>, AllacciamentoArticolo>, Tuple<Guid, Guid>> linkPairGroupKeySelector;
            internal static Func<IGrouping<Tuple<Guid, Guid>, AllacciamentoArticolo>, AllacciamentoArticolo> firstLinkSelector;
            internal static Func<DataRow, string> rowCodeSelector;
            internal static Func<IGrouping<string, DataRow>, string> rowGroupKeySelector;
            internal static Func<IGrouping<string, DataRow>, DataRow> firstRowSelector;

            /// <summary>Connection types are keyed by the code a link column names (BricsCAD_Assets).</summary>
            internal string LinkKeyOf(Allacciamento item) => item.BricsCAD_Assets;
            internal Allacciamento LinkOf(Allacciamento item) => item;
            /// <summary>Links of the brand's own articles (type Articolo), as the article lookup takes them.</summary>
            internal bool IsBrandLink(AllacciamentoArticolo link) => link.Articolo != null && link.Articolo.Type == TipoArticolo.Articolo;
            internal Guid LinkArticleIdOf(AllacciamentoArticolo link) => link.Articolo_Id.Value;
            internal Guid LinkGroupKeyOf(IGrouping<Guid, AllacciamentoArticolo> group) => group.Key;
            internal List<AllacciamentoArticolo> LinkGroupToList(IGrouping<Guid, AllacciamentoArticolo> group) => group.ToList();
            /// <summary>An article has at most one link per connection type.</summary>
            internal Tuple<Guid, Guid> LinkPairKeyOf(AllacciamentoArticolo link) => Tuple.Create(link.Articolo_Id.Value, link.Allacciamento_Id.Value);
            internal Tuple<Guid, Guid> LinkPairGroupKeyOf(IGrouping<Tuple<Guid, Guid>, AllacciamentoArticolo> group) => group.Key;
            internal AllacciamentoArticolo FirstLinkOf(IGrouping<Tuple<Guid, Guid>, AllacciamentoArticolo> group) => group.First();
            /// <summary>Rows of the links sheet are keyed by the article code column.</summary>
            internal string RowCodeOf(DataRow row) => row.Field<string>(ResourceStrings.StringTable.GetParameterName(6454));
            internal string RowGroupKeyOf(IGrouping<string, DataRow> group) => group.Key;
            internal DataRow FirstRowOf(IGrouping<string, DataRow> group) => group.First();

            /// <summary>Stored prices of a price list, one per article (ArticleDescriptionImporter.ImportPriceLists).</summary>
            internal Guid GetPriceGroupKey(IGrouping<Guid, PrezzoListino> group) => group.Key;
            internal PrezzoListino SelectGroupPrice(IGrouping<Guid, PrezzoListino> group) => group.First();
            internal Guid GetPriceId(PrezzoListino price) => price.Id;
        }
    }
}
