namespace iQuoteSQLiteManager
{
   using System;
   using System.Collections.Generic;
   using System.Data;
   using System.Data.SQLite;
   using System.Globalization;
   using System.IO;


   /// <summary>
   /// This class is the manager of iQuote SQLite database.
   /// </summary>
   public class iQuoteSQLiteManager : IDisposable
   {
      /// <summary>
      /// This method create the SQLite connection.
      /// </summary>
      /// <param name="SqLiteFile"> The database SQLite file.</param>
      /// <param name="errorMessage">The error message to be returned.</param>
      private SQLiteConnection CreateConnection(string SqLiteFile, out string errorMessage)
      {
         errorMessage = null;
         // The connection is built outside the try so it is returned even when Open fails. The
         // caller must check errorMessage and still dispose it.
         SQLiteConnection sQLiteConnection = new SQLiteConnection(string.Format("Data Source={0}", SqLiteFile));
         try
         {
            sQLiteConnection.Open();
         }
         catch (Exception ex)
         {
            errorMessage = "[5555] " + ex.Message;
         }
         return sQLiteConnection;
      }

      /// <summary>
      /// This method gets the data table
      /// </summary>
      /// <param name="cn">SQLite connection.</param>
      /// <param name="SelectQuery">Query.</param>
      /// <param name="errorMessage">The error message to be returned.</param>
      private DataTable getTable(SQLiteConnection cn, string SelectQuery,out string errorMessage)
      {
         errorMessage = null;
         try
         {
            SQLiteCommand sqlcmd = new SQLiteCommand(SelectQuery, cn);
            SQLiteDataAdapter sda = new SQLiteDataAdapter(sqlcmd);
            var dt = new DataTable();
            // Allows up to 240 seconds per query so that large tables can finish loading.
            sqlcmd.CommandTimeout = 240;
            // Invariant culture keeps sorting and comparisons in the table the same on every
            // machine.
            dt.Locale = CultureInfo.InvariantCulture;
            sda.Fill(dt);
            return dt;

         }
         catch (Exception ex)
         {
            errorMessage = "[5556] " + ex.Message;
            // A null table together with a [5556] message is how callers detect a failed query.
            return null;
         }         

      }


      /// <summary>
      /// This method gets the list with all the tables in the data base.
      /// </summary>
      private List<string> GetTables(SQLiteConnection cn, out string errorMessage)
      {

         errorMessage = null;
         List<string> TableNames = new List<string>();
         string QtablesName = "SELECT name FROM sqlite_master WHERE type = 'table'" +
                             "ORDER BY 1";

         try
         {
            var dt =getTable(cn, QtablesName, out errorMessage);
            // Rethrowing lets the catch below add its own code, so the message reads "[5557]
            // [5556] ...".
            if(!String.IsNullOrEmpty(errorMessage))
               throw new Exception(errorMessage);
            foreach (DataRow row in dt.Rows)
            {
               TableNames.Add(row.ItemArray[0].ToString());
            }

         }
         catch (Exception ex)
         {
            errorMessage = "[5557] " + ex.Message;
         }
         return TableNames;
      }

      /// <summary>
      /// This method load all the tables in a database SQLite.
      /// </summary>
      /// <param name="NameFile">Database name.</param>
      /// <param name="errorMessage">Error message that will be returning in case it occurs. </param>
      public DataSet LoadAllTables(string NameFile, out string errorMessage)
      {
         errorMessage = null;
         try
         {
            // The data set is named after the file without its folder or extension. For example,
            // "C:\data\quotes.db" gives "quotes".
            var ds = new DataSet(Path.GetFileNameWithoutExtension(NameFile));

            using (var cn = CreateConnection(NameFile, out errorMessage))
            {
               if (!String.IsNullOrEmpty(errorMessage))
                  throw new Exception(errorMessage);
               List<string> TableNames = GetTables(cn, out errorMessage);
               if (!String.IsNullOrEmpty(errorMessage))
                  throw new Exception(errorMessage);
               // sqlite_sequence is SQLite's internal table of AUTOINCREMENT counters, not user
               // data.
               TableNames.Remove("sqlite_sequence");

               foreach (var item in TableNames)
               {
                  // Embedded double quotes are doubled so the name stays one identifier. For
                  // example, my"t becomes "my""t".
                  DataTable dt = (getTable(cn, "select * from \"" + item.Replace("\"", "\"\"") + "\"",out errorMessage)) ?? throw new Exception(errorMessage);
                  // Each table keeps its database name so callers can look it up in ds.Tables.
                  dt.TableName = item;
                  ds.Tables.Add(dt);
               }
               cn.Close();
            }

            return ds;
         }
         catch(Exception ex)
         {
            // Any failure drops the partly filled data set and returns null with the [5558]
            // message.
            errorMessage = "[5558] " + ex.Message;
            return null;
         }
         
      }

      public void Dispose()
      {
        
      }
   }
}
