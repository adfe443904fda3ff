/*
 * Deletes stored records either for a set of property instances or for a whole price list, chosen
 * by the IsListino flag. In the first case it walks the given instances once, building quoted,
 * comma-separated id lists for the instances, their article connections, and any string attribute
 * values with their localized descriptions, and advances the thread's main progress for each item.
 * It then runs up to four delete statements on the supplied connection in a fixed order.
 */
using velsaVex.Controllers;
using velsaVex.Models;
using Microsoft.CSharp;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Http;

namespace velsaVex.DataExchange
{
    public partial class DataExchangeBaseController : ApiController
    {
        internal void DeleteElements(List<ProprietaIstanzaAllacciamentoArticolo> piaal, Guid idListino, bool IsListino, dynamic conn,
             Guid? ThreadId = null, double? increment = null)
        {
            // When IsListino is false, idListino is not used; when it is true, piaal is not read.
            if (IsListino == false)
            {
                string ids = "";
                string idacs = "";
                string idvls = "";
                string idAllacciamenti = "";
                foreach (var p in piaal)
                {
                    ids += "'" + p.Id.ToString() + "',";
                    // Checking the accumulated string means a connection shared by several
                    // instances is added only once.
                    if (!idAllacciamenti.Contains(p.AllacciamentoArticolo.Id.ToString()))
                        idAllacciamenti += "'" + p.AllacciamentoArticolo.Id.ToString() + "',";
                    if (p.StrValue != null)
                    {
                        idacs += "'" + p.StrValue.Id.ToString() + "',";
                        foreach (var d in p.StrValue.Descrizioni)
                        {
                            if (d != null)
                                idvls += "'" + d.Id.ToString() + "',";
                        }
                    }
                    // Progress advances by increment, or by 1 when it is null, once per instance;
                    // for example, 4 instances with increment 2.5 add 10.
                    var tr = ThreadManagerController.IncrementMainProgress(ThreadId, increment ?? 1);
                }


                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = "";
                // TrimEnd drops the trailing comma, so "'a','b'," becomes "'a','b'".
                string query = ids.TrimEnd(new char[] { ',' });
                cmd.CommandText = $"delete fm from ProprietaIstanzaAllacciamentoArticolo as fm WHERE fm.Id in ({query});";
                int res = cmd.ExecuteNonQuery();

                query = idAllacciamenti.TrimEnd(new char[] { ',' });
                cmd.CommandText = $"delete fm from AllacciamentoArticolo as fm WHERE fm.Id in ({query});";
                cmd.ExecuteNonQuery();

                query = idvls.TrimEnd(new char[] { ',' });
                // Descriptions and string attributes are deleted only when at least one id was
                // collected, while the first two deletes always run.
                if (!string.IsNullOrEmpty(query))
                {
                    cmd.CommandText = $"delete fm from ValoreLocalizzatoDescrizione as fm WHERE fm.Id in ({query});";
                    cmd.ExecuteNonQuery();
                }

                query = idacs.TrimEnd(new char[] { ',' });
                if (!string.IsNullOrEmpty(query))
                {
                    cmd.CommandText = $"delete fm from AttributoConfigurazioneStr as fm WHERE fm.Id in ({query});";
                    res = cmd.ExecuteNonQuery();
                }


            }
            else
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = "";
                // Removes the single listino row whose id matches idListino.
                cmd.CommandText = $"delete listino where id='{idListino}'";
                int res = cmd.ExecuteNonQuery();
            }
        }
    }
}
