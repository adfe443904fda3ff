/*
 * Reports whether a data row has a non-empty string in any column whose name contains a given
 * field name, after some field names are first swapped for a paired name looked up from the string
 * table.
 */
using System;
using System.Data;
using System.Linq;
using velsaVex.DataExchange;

namespace ArticleImport
{
    internal partial class ArticleAccessoryImporter : DataExchangeBaseController
    {
        private bool CheckFieldTecnicaExists(string fd, DataRow dr)
        {
            bool ret = false;
            // The name is checked against fixed looked-up names; on the first match it takes its
            // paired name, otherwise it stays unchanged.
            if (fd == StringTable.GetParameterName(929196))
                fd = StringTable.GetParameterName(975827);
            else if (fd == StringTable.GetParameterName(917301))
                fd = StringTable.GetParameterName(975854);
            else if (fd == StringTable.GetParameterName(929233))
                fd = StringTable.GetParameterName(975875);
            else if (fd == StringTable.GetParameterName(929247))
                fd = StringTable.GetParameterName(975888);
            else if (fd == StringTable.GetParameterName(929256))
                fd = StringTable.GetParameterName(975911);
            else if (fd == StringTable.GetParameterName(929288))
                fd = StringTable.GetParameterName(975936);
            else if (fd == StringTable.GetParameterName(929295))
                fd = StringTable.GetParameterName(975945);
            else if (fd == StringTable.GetParameterName(929359))
                fd = StringTable.GetParameterName(975966);
            else if (fd == StringTable.GetParameterName(929370))
                fd = StringTable.GetParameterName(975979);

            foreach (DataColumn item in dr.Table.Columns)
            {
                string columnName = item.ColumnName;
                // Matching is by substring, so several columns can qualify.
                if (!columnName.Contains(fd))
                    continue;

                // Null and empty strings both count as no value.
                if (dr.Field<string>(columnName) != null && dr.Field<string>(columnName) != "")
                {
                    ret = true;
                }
            }

            // False when no column name matches or every matching column is empty.
            return ret;
        }
    }
}
