/*
 * Holds one SQL Server connection for an import tool and reports progress on an optional progress
 * bar. Connect_ProQuote builds a connection string from resource fragments and opens it. execQuery
 * and getTable then run commands on that stored connection, so a connection must be made before
 * either is used. Failures come back as a message string, where empty means success, or as a null
 * table; they are not thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using EmbeddedResources;

namespace iQuoteLibraryImport
{
    public class AxSql
    {
        /// <summary>
        /// A null bar turns both progress helpers into no-ops.
        /// </summary>
        public AxSql(ProgressBar Pb = null)
        {
            this.progressBar = Pb;
        }

        /// <summary>
        /// The range is 0 to count-1, so count increments fill the bar; count 50 gives Maximum 49.
        /// For zero or negative counts the previous Maximum is kept and only Value is reset.
        /// </summary>
        private void InitProgress(int count)
        {
            if (this.progressBar != null)
            {
                this.progressBar.Minimum = 0;
                if (count > 0)
                {
                    this.progressBar.Maximum = count - 1;
                }
                this.progressBar.Value = 0;
                this.progressBar.Refresh();
                // DoEvents lets the form repaint and handle input while a long loop runs on the UI
                // thread.
                Application.DoEvents();
            }
        }

        private void StepProgress()
        {
            if (this.progressBar != null)
            {
                this.progressBar.Increment(1);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Splits the text on ';' and converts the indexed part, so "12;7;3" at index 1 gives 7.
        /// DBNull, an index past the last part, or non-numeric text all give 0.
        /// </summary>
        private static int GetSplitInt(object value, int index)
        {
            try
            {
                if (value == DBNull.Value)
                {
                    return 0;
                }
                return Convert.ToInt32(value.ToString().Split(new char[]
                {
                    ';'
                })[index]);
            }
            catch (Exception ex)
            {
            }
            return 0;
        }

        /// <summary>
        /// Reads characters 0-3 as year, 4-5 as month and 6-7 as day. DBNull, text shorter than
        /// eight characters, or an impossible date returns DBNull instead of throwing.
        /// </summary>
        private static object ParseDate(object value)
        {
            try
            {
                if (value == DBNull.Value)
                {
                    return DBNull.Value;
                }
                return new DateTime(Convert.ToInt32(value.ToString().Substring(0, 4)), Convert.ToInt32(value.ToString().Substring(4, 2)), Convert.ToInt32(value.ToString().Substring(6, 2)));
            }
            catch (Exception ex)
            {
            }
            return DBNull.Value;
        }

        /// <summary>
        /// Any earlier connection is closed first, so only one is ever held. An empty username
        /// selects the first prefix, and no credentials are appended in that case. The result is
        /// OpenConnection's message.
        /// </summary>
        public string Connect_ProQuote(string serverPQ, string dbasePQ, string username = null, string password = null)
        {
            if (this.connection != null)
            {
                this.CloseConnection(this.connection);
            }
            this.connection = null;
            string connectionString = "";
            if (string.IsNullOrEmpty(username))
            {
                connectionString = StringResources.GetString(317) + serverPQ + StringResources.GetString(392) + dbasePQ;
            }
            else
            {
                connectionString = StringResources.GetString(465) + serverPQ + StringResources.GetString(392) + dbasePQ + StringResources.GetString(542) + username + StringResources.GetString(561) + password;
            }
            this.connection = new SqlConnection(connectionString);
            return this.OpenConnection(this.connection);
        }

        /// <summary>
        /// Closes any state other than Closed, and returns the exception message or an empty
        /// string.
        /// </summary>
        private string CloseConnection(SqlConnection sqlConnection)
        {
            try
            {
                ConnectionState state = sqlConnection.State;
                if (state != ConnectionState.Closed)
                {
                    if (state == ConnectionState.Open)
                    {
                        sqlConnection.Close();
                    }
                    else
                    {
                        sqlConnection.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        /// <summary>
        /// A connection that is not Closed is closed and reopened, so it always ends freshly
        /// opened.
        /// </summary>
        private string OpenConnection(SqlConnection sqlConnection)
        {
            try
            {
                ConnectionState state = sqlConnection.State;
                if (state != ConnectionState.Closed)
                {
                    if (state != ConnectionState.Open)
                    {
                        sqlConnection.Close();
                        sqlConnection.Open();
                    }
                    else
                    {
                        sqlConnection.Close();
                        sqlConnection.Open();
                    }
                }
                else
                {
                    sqlConnection.Open();
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        /// <summary>
        /// Binds the command to the stored connection with a 240-second timeout. A statement that
        /// affects zero rows is reported as a failure, with the command text appended to the
        /// message.
        /// </summary>
        public string execQuery(SqlCommand cmd)
        {
            SqlConnection sqlConnection = this.connection;
            cmd.Connection = sqlConnection;
            cmd.CommandTimeout = 240;
            cmd.CommandType = CommandType.Text;
            try
            {
                int rowsAffected = cmd.ExecuteNonQuery();
                if (rowsAffected == 0)
                {
                    return StringResources.GetString(582) + cmd.CommandText;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        /// <summary>
        /// Fill opens and closes a closed connection itself. Any error, including a missing
        /// connection, returns null; a query that matches nothing returns an empty table.
        /// </summary>
        public DataTable getTable(string SelectQuery)
        {
            DataTable result = null;
            SqlConnection connection = this.connection;
            try
            {
                SqlCommand selectCommand = new SqlCommand(SelectQuery, connection);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(selectCommand);
                DataTable dataTable = new DataTable();
                selectCommand.CommandTimeout = 240;
                dataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
                dataAdapter.Fill(dataTable);
                result = dataTable;
            }
            catch
            {
                return null;
            }
            return result;
        }

        private ProgressBar progressBar;

        private SqlConnection connection;
    }
}
