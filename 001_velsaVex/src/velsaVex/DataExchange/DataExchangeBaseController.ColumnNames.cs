/*
 * Builds the column-name tables a data-exchange controller works with: one array for import, one
 * for export, and a dictionary that maps two table names to their own column lists. Each name is
 * fetched at runtime from ArticleImport.StringTable.GetParameterName by a numeric key, so none of
 * the text itself appears here. Instance field initializers run first, in the order they are
 * written, and only then does the constructor body fill ColumnNamesByTable. Every new controller
 * instance therefore repeats every lookup. A queue of FileAggiornamento items and a log file name
 * are also held per instance, and this file only initializes them.
 */
using velsaVex.DAL;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {

        /// <summary>
        /// Public and writable, so anything holding the controller can assign it directly. Nothing
        /// in this file reads or changes it after the initializer.
        /// </summary>
        public string LogFileName = "";
        /// <summary>
        /// A Queue hands items back first-in, first-out, in the order they were enqueued. It is
        /// created non-null and empty with each controller instance, so pending items never carry
        /// over from one instance to the next. Nothing in this file enqueues into it or dequeues
        /// from it.
        /// </summary>
        private Queue<FileAggiornamento> PendingUpdateFiles = new Queue<FileAggiornamento>();
        
        /// <summary>
        /// Filled entry by entry, with one GetParameterName call per key, in the order written.
        /// That order is the order of the array's elements. If any lookup throws, the exception
        /// escapes the constructor and no controller is created. The field is private but not
        /// readonly, and arrays are mutable, so other members of the class could replace the array
        /// or overwrite single entries after construction. The integers are only lookup keys: what
        /// each resolves to comes from the string table, and neither the key values nor their gaps
        /// mean anything to this class.
        /// </summary>
        private string[] ImportColumnNames  = new string[]
        {
            ArticleImport.StringTable.GetParameterName(990889),
            ArticleImport.StringTable.GetParameterName(990900),
            ArticleImport.StringTable.GetParameterName(991221),
            ArticleImport.StringTable.GetParameterName(991527),
            ArticleImport.StringTable.GetParameterName(991540),
            ArticleImport.StringTable.GetParameterName(992151),
            ArticleImport.StringTable.GetParameterName(991566),
            ArticleImport.StringTable.GetParameterName(991961),
            ArticleImport.StringTable.GetParameterName(990988),
            ArticleImport.StringTable.GetParameterName(991553),
            ArticleImport.StringTable.GetParameterName(991904),
            ArticleImport.StringTable.GetParameterName(991120),
            ArticleImport.StringTable.GetParameterName(991510),
            ArticleImport.StringTable.GetParameterName(1008167),
            ArticleImport.StringTable.GetParameterName(990955),
            ArticleImport.StringTable.GetParameterName(965159),
            ArticleImport.StringTable.GetParameterName(990966),
            ArticleImport.StringTable.GetParameterName(991942),
            ArticleImport.StringTable.GetParameterName(992227),
            ArticleImport.StringTable.GetParameterName(991098),
            ArticleImport.StringTable.GetParameterName(990911),
            ArticleImport.StringTable.GetParameterName(992332),
            ArticleImport.StringTable.GetParameterName(986206),
            ArticleImport.StringTable.GetParameterName(992787),
            ArticleImport.StringTable.GetParameterName(991980),
            ArticleImport.StringTable.GetParameterName(992457),
            ArticleImport.StringTable.GetParameterName(991272),
            ArticleImport.StringTable.GetParameterName(992478),
            ArticleImport.StringTable.GetParameterName(993237),
            ArticleImport.StringTable.GetParameterName(991459),
            ArticleImport.StringTable.GetParameterName(991592),
            ArticleImport.StringTable.GetParameterName(992712),
            ArticleImport.StringTable.GetParameterName(992499),
            ArticleImport.StringTable.GetParameterName(993242),
            ArticleImport.StringTable.GetParameterName(991255),
            ArticleImport.StringTable.GetParameterName(991579),
            ArticleImport.StringTable.GetParameterName(992943),
            ArticleImport.StringTable.GetParameterName(992562),
            ArticleImport.StringTable.GetParameterName(991631),
            ArticleImport.StringTable.GetParameterName(991605),
            ArticleImport.StringTable.GetParameterName(992862),
            ArticleImport.StringTable.GetParameterName(991131),
            ArticleImport.StringTable.GetParameterName(991618),
            ArticleImport.StringTable.GetParameterName(992592),
            ArticleImport.StringTable.GetParameterName(991142),
            ArticleImport.StringTable.GetParameterName(992970),
            ArticleImport.StringTable.GetParameterName(991289),
            ArticleImport.StringTable.GetParameterName(992880),
            ArticleImport.StringTable.GetParameterName(992541),
            ArticleImport.StringTable.GetParameterName(992757),
            ArticleImport.StringTable.GetParameterName(991644),
            ArticleImport.StringTable.GetParameterName(991408),
            ArticleImport.StringTable.GetParameterName(991999),
            ArticleImport.StringTable.GetParameterName(991087),
            ArticleImport.StringTable.GetParameterName(991657),
            ArticleImport.StringTable.GetParameterName(990999),
            ArticleImport.StringTable.GetParameterName(991109),
            ArticleImport.StringTable.GetParameterName(991670),
            ArticleImport.StringTable.GetParameterName(993024),
            ArticleImport.StringTable.GetParameterName(992607),
            ArticleImport.StringTable.GetParameterName(991683),
            ArticleImport.StringTable.GetParameterName(991306),
            ArticleImport.StringTable.GetParameterName(992622),
            ArticleImport.StringTable.GetParameterName(992170),
            ArticleImport.StringTable.GetParameterName(991193),
            ArticleImport.StringTable.GetParameterName(992802),
            ArticleImport.StringTable.GetParameterName(992637),
            ArticleImport.StringTable.GetParameterName(992871),
            ArticleImport.StringTable.GetParameterName(992889),
            ArticleImport.StringTable.GetParameterName(991032),
            ArticleImport.StringTable.GetParameterName(991696),
            ArticleImport.StringTable.GetParameterName(992262),
            ArticleImport.StringTable.GetParameterName(991709),
            ArticleImport.StringTable.GetParameterName(991043),
            ArticleImport.StringTable.GetParameterName(992189),
            ArticleImport.StringTable.GetParameterName(1008184),
            ArticleImport.StringTable.GetParameterName(991153),
            ArticleImport.StringTable.GetParameterName(991722),
            ArticleImport.StringTable.GetParameterName(991323),
            ArticleImport.StringTable.GetParameterName(992898),
            ArticleImport.StringTable.GetParameterName(992979),
            ArticleImport.StringTable.GetParameterName(992682),
            ArticleImport.StringTable.GetParameterName(991852),
            ArticleImport.StringTable.GetParameterName(992652),
            ArticleImport.StringTable.GetParameterName(992056),
            ArticleImport.StringTable.GetParameterName(992297),
            ArticleImport.StringTable.GetParameterName(991476),
            ArticleImport.StringTable.GetParameterName(992357),
            ArticleImport.StringTable.GetParameterName(991865),
            ArticleImport.StringTable.GetParameterName(992208),
            ArticleImport.StringTable.GetParameterName(993214),
            ArticleImport.StringTable.GetParameterName(992916),
            ArticleImport.StringTable.GetParameterName(991761),
            ArticleImport.StringTable.GetParameterName(992934),
            ArticleImport.StringTable.GetParameterName(991735),
            ArticleImport.StringTable.GetParameterName(991748),
            ArticleImport.StringTable.GetParameterName(992925),
            ArticleImport.StringTable.GetParameterName(1008203),
            ArticleImport.StringTable.GetParameterName(991878),
            ArticleImport.StringTable.GetParameterName(991164),
            ArticleImport.StringTable.GetParameterName(991826),
            ArticleImport.StringTable.GetParameterName(991200),
            ArticleImport.StringTable.GetParameterName(991340),
            ArticleImport.StringTable.GetParameterName(992075),
            ArticleImport.StringTable.GetParameterName(993141),
            ArticleImport.StringTable.GetParameterName(992697),
            ArticleImport.StringTable.GetParameterName(993063),
            ArticleImport.StringTable.GetParameterName(991839),
            ArticleImport.StringTable.GetParameterName(991207),
            ArticleImport.StringTable.GetParameterName(992817),
            ArticleImport.StringTable.GetParameterName(991493),
            ArticleImport.StringTable.GetParameterName(992988),
            ArticleImport.StringTable.GetParameterName(992037),
            ArticleImport.StringTable.GetParameterName(992961),
            ArticleImport.StringTable.GetParameterName(993273),
            ArticleImport.StringTable.GetParameterName(992727),
            ArticleImport.StringTable.GetParameterName(991891),
            ArticleImport.StringTable.GetParameterName(992997),
            ArticleImport.StringTable.GetParameterName(991374),
            ArticleImport.StringTable.GetParameterName(991065),
            ArticleImport.StringTable.GetParameterName(990922),
            ArticleImport.StringTable.GetParameterName(992832),
            ArticleImport.StringTable.GetParameterName(992520),
            ArticleImport.StringTable.GetParameterName(991357),
            ArticleImport.StringTable.GetParameterName(993102),
            ArticleImport.StringTable.GetParameterName(992577),
            ArticleImport.StringTable.GetParameterName(992382),
            ArticleImport.StringTable.GetParameterName(991774),
            ArticleImport.StringTable.GetParameterName(993168),
            ArticleImport.StringTable.GetParameterName(991175),
            ArticleImport.StringTable.GetParameterName(992742),
            ArticleImport.StringTable.GetParameterName(993015),
            ArticleImport.StringTable.GetParameterName(991800),
            ArticleImport.StringTable.GetParameterName(991787),
            ArticleImport.StringTable.GetParameterName(992432),
            ArticleImport.StringTable.GetParameterName(991076),
            ArticleImport.StringTable.GetParameterName(992847),
            ArticleImport.StringTable.GetParameterName(990933),
            ArticleImport.StringTable.GetParameterName(991010),
            ArticleImport.StringTable.GetParameterName(992094),
            ArticleImport.StringTable.GetParameterName(324202),
            ArticleImport.StringTable.GetParameterName(992952),
            ArticleImport.StringTable.GetParameterName(992113),
            ArticleImport.StringTable.GetParameterName(993191),
            ArticleImport.StringTable.GetParameterName(991021),
            ArticleImport.StringTable.GetParameterName(991391),
            ArticleImport.StringTable.GetParameterName(991425),
            ArticleImport.StringTable.GetParameterName(992132),
            ArticleImport.StringTable.GetParameterName(991442),
            ArticleImport.StringTable.GetParameterName(991214),
            ArticleImport.StringTable.GetParameterName(993006),
            ArticleImport.StringTable.GetParameterName(992907),
            ArticleImport.StringTable.GetParameterName(990944),
            ArticleImport.StringTable.GetParameterName(991813),
            ArticleImport.StringTable.GetParameterName(992407),
            ArticleImport.StringTable.GetParameterName(992772)
};


        /// <summary>
        /// Built the same way as ImportColumnNames, with one lookup per key in the written order,
        /// but from its own separate key list. Its length and order are independent of the import
        /// array, and nothing here pairs an export position with an import position. It is also
        /// resolved anew for each controller instance. Like the import array, it is private but not
        /// readonly, so its contents can be changed later by other members of the class.
        /// </summary>
        private string[] ExportColumnNames = new string[]{
            ArticleImport.StringTable.GetParameterName(1008216),
            ArticleImport.StringTable.GetParameterName(954437),
            ArticleImport.StringTable.GetParameterName(959258),
            ArticleImport.StringTable.GetParameterName(1008229),
            ArticleImport.StringTable.GetParameterName(1008278),
            ArticleImport.StringTable.GetParameterName(1008299),
            ArticleImport.StringTable.GetParameterName(952560),
            ArticleImport.StringTable.GetParameterName(1008338),
            ArticleImport.StringTable.GetParameterName(922369),
            ArticleImport.StringTable.GetParameterName(5761),
            ArticleImport.StringTable.GetParameterName(1008371),
            ArticleImport.StringTable.GetParameterName(1008388),
            ArticleImport.StringTable.GetParameterName(1008409),
            ArticleImport.StringTable.GetParameterName(1008440),
            ArticleImport.StringTable.GetParameterName(920181),
            ArticleImport.StringTable.GetParameterName(1008499),
            ArticleImport.StringTable.GetParameterName(920339),
            ArticleImport.StringTable.GetParameterName(1008548),
            ArticleImport.StringTable.GetParameterName(1008597),
            ArticleImport.StringTable.GetParameterName(1008644),
            ArticleImport.StringTable.GetParameterName(920429),
            ArticleImport.StringTable.GetParameterName(1008703),
            ArticleImport.StringTable.GetParameterName(920261),
            ArticleImport.StringTable.GetParameterName(1008760),
            ArticleImport.StringTable.GetParameterName(1008811),
            ArticleImport.StringTable.GetParameterName(1008868),
            ArticleImport.StringTable.GetParameterName(1008927),
            ArticleImport.StringTable.GetParameterName(1008984),
            ArticleImport.StringTable.GetParameterName(1009043),
            ArticleImport.StringTable.GetParameterName(1009100),
            ArticleImport.StringTable.GetParameterName(1009159),
            ArticleImport.StringTable.GetParameterName(1009216),
            ArticleImport.StringTable.GetParameterName(1009275),
            ArticleImport.StringTable.GetParameterName(1009318),
            ArticleImport.StringTable.GetParameterName(1009359),
            ArticleImport.StringTable.GetParameterName(920619),
            ArticleImport.StringTable.GetParameterName(1009410),
            ArticleImport.StringTable.GetParameterName(920748),
            ArticleImport.StringTable.GetParameterName(920805),
            ArticleImport.StringTable.GetParameterName(1009467),
            ArticleImport.StringTable.GetParameterName(1009520),
            ArticleImport.StringTable.GetParameterName(977936),
            ArticleImport.StringTable.GetParameterName(1009569),
            ArticleImport.StringTable.GetParameterName(955377),
            ArticleImport.StringTable.GetParameterName(1009618),
            ArticleImport.StringTable.GetParameterName(952331),
            ArticleImport.StringTable.GetParameterName(938213),
            ArticleImport.StringTable.GetParameterName(1009649),
            ArticleImport.StringTable.GetParameterName(1009674),
            ArticleImport.StringTable.GetParameterName(1009693),
            ArticleImport.StringTable.GetParameterName(1009702),
            ArticleImport.StringTable.GetParameterName(1009717),
            ArticleImport.StringTable.GetParameterName(1009760),
            ArticleImport.StringTable.GetParameterName(1009789),
            ArticleImport.StringTable.GetParameterName(1009802),
            ArticleImport.StringTable.GetParameterName(957654),
            ArticleImport.StringTable.GetParameterName(958620),
            ArticleImport.StringTable.GetParameterName(1009819),
            ArticleImport.StringTable.GetParameterName(1009854),
            ArticleImport.StringTable.GetParameterName(1009879),
            ArticleImport.StringTable.GetParameterName(1009902),
            ArticleImport.StringTable.GetParameterName(1009925),
            ArticleImport.StringTable.GetParameterName(920527),
            ArticleImport.StringTable.GetParameterName(1009936),
            ArticleImport.StringTable.GetParameterName(945647),
            ArticleImport.StringTable.GetParameterName(1009953),
            ArticleImport.StringTable.GetParameterName(953757),
            ArticleImport.StringTable.GetParameterName(1009980),
            ArticleImport.StringTable.GetParameterName(916750),
            ArticleImport.StringTable.GetParameterName(1009985),
            ArticleImport.StringTable.GetParameterName(1010016),
            ArticleImport.StringTable.GetParameterName(1010045),
            ArticleImport.StringTable.GetParameterName(1010058),
            ArticleImport.StringTable.GetParameterName(26334)
        };

        /// <summary>
        /// The body runs only after all the field initializers above have finished. By then
        /// ImportColumnNames, ExportColumnNames, PendingUpdateFiles and LogFileName already hold
        /// their starting values. The body then builds the table-to-columns map from scratch, so
        /// each instance ends construction with exactly the two entries added below.
        /// </summary>
        public DataExchangeBaseController()
        {
            new IQuoteContext(false, 300, null, default(Guid?));
            // A fresh dictionary is assigned before either Add call, so the two Adds cannot
            // collide with entries left from earlier work. The key type is string with the default
            // comparer, which compares ordinally and is case-sensitive. A lookup must therefore
            // match the resolved table name exactly, including letter case, to find its list.
            ColumnNamesByTable = new Dictionary<string, List<string>>();

            // Eight names for the first table. The first six keys (1010077 through 1010304) are
            // the same keys, in the same order, as the whole list built for the second table
            // below. The last two (1010323 and 993689) belong to this table only. Each list keeps
            // the order written here, so anything that enumerates a table's columns sees them in
            // this sequence.
            List<string> columns = new List<string>()
            {
                ArticleImport.StringTable.GetParameterName(1010077),
                ArticleImport.StringTable.GetParameterName(1010126),
                ArticleImport.StringTable.GetParameterName(1010175),
                ArticleImport.StringTable.GetParameterName(1010232),
                ArticleImport.StringTable.GetParameterName(1010283),
                ArticleImport.StringTable.GetParameterName(1010304),
                ArticleImport.StringTable.GetParameterName(1010323),
                ArticleImport.StringTable.GetParameterName(993689)
            };
            // Dictionary.Add throws ArgumentException when the key is already present. The two
            // table keys, resolved from 988498 and 1010346, must therefore produce different
            // strings, or construction fails at the second Add. The dictionary stores a reference
            // to this list, not a copy.
            ColumnNamesByTable.Add(ArticleImport.StringTable.GetParameterName(988498), columns);

            // The local variable is pointed at a brand-new List rather than cleared and refilled.
            // Because the dictionary holds a reference to the first list, clearing that list would
            // also empty the entry just stored under the first table name.
            columns = new List<string>()
            {
                ArticleImport.StringTable.GetParameterName(1010077),
                ArticleImport.StringTable.GetParameterName(1010126),
                ArticleImport.StringTable.GetParameterName(1010175),
                ArticleImport.StringTable.GetParameterName(1010232),
                ArticleImport.StringTable.GetParameterName(1010283),
                ArticleImport.StringTable.GetParameterName(1010304)
            };
            // The second table gets the six shared names only. A lookup for any table name other
            // than these two resolved keys finds nothing: the dictionary indexer would throw
            // KeyNotFoundException, while TryGetValue returns false.
            ColumnNamesByTable.Add(ArticleImport.StringTable.GetParameterName(1010346), columns);
        }
    }
}
