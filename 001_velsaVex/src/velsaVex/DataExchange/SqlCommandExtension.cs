/*
 * Turns a SqlCommand into one readable string made of its command text followed by each
 * parameter's name and value, and swallows any exception so the caller still gets whatever text
 * was built.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using velsaVex.DataExchange;
using velsaVex.Models;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Web.UI;
using System.Web;
using Azure.Storage.Blobs;
using Azure;
using Azure.Storage.Blobs.Models;
using System.Net.Http.Headers;
using DevExpress.XtraReports.UI;
using System.Security.Policy;
using DevExpress.XtraPrinting;
using System.Net.Http.Formatting;
using DocumentFormat.OpenXml;
using System.Data.Common;
using System.Windows.Forms;
using DevExpress.Web;
using System.Windows.Forms.VisualStyles;

namespace velsaVex.DataExchange
{
    public static class SqlCommandExtension
    {
        public static string ToDebugString(this SqlCommand cmd)
        {
            StringBuilder builder = new StringBuilder();

			// If reading the command fails, the builder keeps whatever was appended before the
			// failure.
			try
			{

				builder.Append(string.Format("SQL Query: {0}", cmd.CommandText));

				// Append the list of parameters
				foreach (SqlParameter param in cmd.Parameters)
				{
					// A failure on one parameter skips only that parameter, and the rest are still
					// appended with no separator between them.
					try
					{
						builder.Append(string.Format("Parameter Name: {0}, Value: {1}", param.ParameterName, param.Value));
					}
					catch { }
				}
			}
            catch 
            { }


            return builder.ToString();
        }
    }

}
