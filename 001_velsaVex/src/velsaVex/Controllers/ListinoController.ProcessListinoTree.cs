/*
 * Rebuilds the price-list hierarchy under one Listino by running raw SQL on the IQUOTE connection,
 * then recursing into its child price lists. For a listino with a parent, it first deletes rows
 * whose Parent_Id is that listino. Unless simulating, it then either stores the normalised formula
 * and a linking row (no tree id given) or evaluates the formula against one matching article (tree
 * id given). The EF context db reads the entities, while separate SqlConnections perform the SQL
 * statements. Any exception is logged and becomes a false result, which also stops the recursion.
 */
using System;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.Models;
using velsaVex.DataExchange;
using System.Configuration;
using System.Data;

namespace velsaVex.Controllers
{
    public partial class ListinoController : ControllerBase<Listino>
    {
        internal bool ProcessListinoTree(Guid listinoId, bool allowRebateActive = true, bool isSimulate = false,  Guid? listinoTreeId = null)
        {
            try
            {
                // FirstOrDefault returns null for an unknown id, so the Parent check below throws,
                // the catch logs it, and the method returns false; Parent is included so its Id is
                // available for the insert.
                Listino listino = db.Listini
                            .Include(l => l.Parent) 
                            .FirstOrDefault(l => l.Id == listinoId);

                // A listino without a parent skips all SQL work and only recurses into its
                // children.
                if (listino.Parent != null)
                {
                    if (listinoTreeId == null)
                    {
                        // This default applies when no formula is stored; a stored
                        // "@Articolo.Prezzo * 1.1" becomes "Articolo.Prezzo * 1.1", an expression
                        // over Articoli columns.
                        string formula = "Articolo.Prezzo";

                        if (!String.IsNullOrEmpty(listino.Formula))
                        {
                            formula = listino.Formula.Replace("@Articolo.", "Articolo.");
                        }

                        using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["IQUOTE"].ConnectionString))
                        {
                            connection.Open();

                            // This delete runs even when isSimulate is true.
                            SqlCommand command = new SqlCommand(
                                string.Format("DELETE FROM [dbo].[Listini] " +
                                "WHERE [Parent_Id] = '{0}'",
                                    listinoId.ToString()), connection);

                            command.CommandTimeout = 240;
                            command.CommandType = CommandType.Text;
                            command.Parameters.Clear();

                            command.ExecuteNonQuery();

                            if (isSimulate == false)
                            {
                                // Both statements run in one batch; single quotes in the formula
                                // are doubled so that O'x is written as O''x inside the string
                                // literal.
                                SqlCommand commandParent = new SqlCommand(
                                string.Format("BEGIN " +
                                    "UPDATE [dbo].[Listini] SET [Formula] = '{0}' WHERE [Id] = '{1}' \n" +
                                    "INSERT INTO [dbo].[Listini] ([Id],[DataMod],[Deleted],[Parent_Id]) VALUES ('{1}','20600101 00:00:00',0,'{2}')" +
                                    "END",
                                    formula.Replace("'", "''"), listinoId.ToString(), listino.Parent.Id.ToString()), connection);

                                commandParent.CommandTimeout = 240;
                                commandParent.CommandType = CommandType.Text;
                                commandParent.Parameters.Clear();

                                commandParent.ExecuteNonQuery();
                            }

                            connection.Close();
                        }
                    }
                    else
                    {
                        // If no PrezzoListino has that id, reading Articolo_Id below throws, and
                        // the catch returns false.
                        PrezzoListino listinoPrezzo = db.PrezziListini
                                .FirstOrDefault(l => (Guid?)l.Id == listinoTreeId);

                        string formula = "Articolo.Prezzo";

                        if (!String.IsNullOrEmpty(listino.Formula))
                        {
                            formula = listino.Formula.Replace("@Articolo.", "Articolo.");
                        }

                        using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["IQUOTE"].ConnectionString))
                        {
                            connection.Open();

                            string cmdText = String.Format("DELETE FROM [dbo].[Listini] WHERE [Parent_Id] = '{0}'", listinoId.ToString(), listinoPrezzo.Articolo_Id.ToString());

                            SqlCommand command = new SqlCommand(cmdText, connection);

                            command.CommandTimeout = 240;
                            command.CommandType = CommandType.Text;
                            command.Parameters.Clear();

                            command.ExecuteNonQuery();
                            
                            if (isSimulate == false)
                            {
                                // The formula text becomes the selected expression, so it must be
                                // valid SQL over Articoli. Only articles that are not deleted, not
                                // models and not decodes, whose state has EliminaListini = 0 and
                                // whose Tree_Id equals the listino id, are considered.
                                string cmdText2 = String.Format("SELECT TOP 1 {0} AS PrezzoUnitario FROM Articoli JOIN StatiArticoli AS Stati ON Articoli.StatoArticolo_Id = Stati.Id AND Stati.EliminaListini = 0 WHERE Articoli.Tree_Id = '{1}' AND Articoli.Deleted = 0 AND Articoli.IsModello = 0 AND Articoli.IsDecode = 0",
                                        formula, listinoId.ToString(), listinoTreeId);

                                SqlCommand command2 = new SqlCommand(cmdText2, connection);

                                command2.CommandTimeout = 240;
                                command2.CommandType = CommandType.Text;
                                command2.Parameters.Clear();

                                object prezzoUnitarioResult = command2.ExecuteScalar();

                                // ExecuteScalar gives null when no row matches and DBNull when the
                                // expression evaluates to NULL; both are skipped before
                                // conversion.
                                if (prezzoUnitarioResult != null && prezzoUnitarioResult != DBNull.Value)
                                {
                                    decimal prezzoUnitario = Convert.ToDecimal(prezzoUnitarioResult);
                                }
                            }

                            connection.Close();
                        }
                    }
                }

                // With allowRebateActive false, only this listino is processed.
                if (allowRebateActive)
                {
                    //Leggo i listini figlio con parent uguale a quello appena inserito
                    foreach (var item in db.Listini.Where(x => (x.Parent != null && x.Parent.Id == listino.Id)).ToList())
                    {
                        // Children are handled depth-first with the same flags and tree id; the
                        // first failing child returns false at once, so its later siblings are not
                        // processed.
                        if (!ProcessListinoTree(item.Id, allowRebateActive, isSimulate, listinoTreeId))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The logged text carries the listino id and the exception message.
                new DataExchangeWriteLog() { ErrorID = 5882, ErrorMessage = string.Format("[ListinoController.UpdateAncestorsPrices]Error on Listino id {0} (ErrorRes:{1})", listinoId, ex.Message) }.WriteMessage();
                return false;
            }

            // Reached only when this listino and every descendant visited completed without an
            // exception.
            return true;
        }
    }
}
