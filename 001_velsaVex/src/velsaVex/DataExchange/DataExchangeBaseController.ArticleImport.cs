using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Members of the base class that the ArticleImport importers call: the key
    /// and value selectors of the connection link import (ArticleImportController4.ImportBrandArticles)
    /// and of the price list import (ArticleDescriptionImporter.ImportPriceLists).
    /// Temp: the library's download folder (LibPath\Temp, as the KCAD import names it).
    /// </summary>
    public partial class DataExchangeBaseController
    {
        internal const string Temp = "Temp";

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

            /// <summary>
            /// Rows of an asset sheet grouped by article code (ArticleImportController4.CopyGroupedAssets):
            /// each code with a row is handled once, with all the rows that share it.
            /// </summary>
            internal string ReadRowName(DataRow row) => row.Field<string>(ResourceStrings.StringTable.GetParameterName(6454));
            internal string GetRowKey(IGrouping<string, DataRow> group) => group.Key;
            internal List<DataRow> ToRowList(IGrouping<string, DataRow> group) => group.ToList();
            internal bool IsRowType(DataRow row) => !string.IsNullOrEmpty(ReadRowName(row));
            internal string ReadRowDescription(DataRow row) => ReadRowName(row);
        }
    }
}
