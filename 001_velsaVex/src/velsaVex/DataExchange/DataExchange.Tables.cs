using System.Data;

namespace velsaVex.DataExchange
{
    public partial class DataExchange
    {
        /// <summary>
        /// The first table of an XML data file, named after its element, detached so it can be
        /// added to another DataSet.
        /// </summary>
        public DataTable GetDatatable(string fileName)
        {
            var ds = new DataSet();
            ds.ReadXml(fileName);
            DataTable table = ds.Tables[0];
            ds.Tables.Remove(table);
            return table;
        }
    }
}
