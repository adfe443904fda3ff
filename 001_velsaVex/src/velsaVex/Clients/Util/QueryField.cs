/*
 * Plain data holders that describe a query field and carry a query with its arguments and
 * includes.
 */
using velsaVex.Models;
using System;
using System.Web;

namespace velsaVex.Clients.Util
{
    /// <summary>
    /// Each property only reads or writes its backing field, with no validation.
    /// </summary>
    public class QueryField
    {
        private string field;
        private Type fieldType;
        private Proprieta proprieta;
        public QueryField()
        {
        }

        public string FieldName
        {
            get { return field; }
            set { field = value; }
        }

        public Type FieldType
        {
            get { return fieldType; }
            set { fieldType = value; }
        }

        public Proprieta Proprieta
        {
            get { return proprieta; }
            set { proprieta = value; }
        }
    }

    /// <summary>
    /// Public fields that stay null until a caller assigns them.
    /// </summary>
    public class QueryParam
    {
        public String queryString;
        public Object[] parms;
        public string[] includes;
    }
}
