/*
 * Migrates the stored data from version 108 to version 109, the version number kept in SysProps.
 * Over one opened connection it queries LongTextStore and reads a Guid and a text from the
 * returned rows. If the text lacks a fixed migration marker, it prefixes the marker and writes the
 * text back, using an insert when no row was read. It then records version 109 through RunCommand,
 * and returns false on any exception or when RunCommand fails.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Data.Common;
using System.Linq;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {

        bool MigrateFromVersion_108()
        {
            try
            {
                using (var db = new IQuoteContext(false, 300, null, null))
                {
                    dynamic con = db.Database.Connection;
                    con.Open();

                    SqlCommand cmd = new SqlCommand { Connection = (SqlConnection)con };
                    cmd.CommandText = "";

                    // From here on the command is used through this dynamic alias, which refers to
                    // the same object as cmd.
                    dynamic result = cmd;
                    string cmd_text = @"DELETE FROM [dbo].[LongTextStore] WHERE LongTextStoreTableName = N'ServiceOrders' AND  LongTextStoreName=CONVERT(NVARCHAR,(SELECT Id FROM [dbo].[ServiceOrders] WHERE @ServiceOrder_StartDate >= StartDate AND @ServiceOrder_StartDate <= ISNULL(EndDate, DateAdd(day,1,StartDate))));";
                    result.CommandText = cmd_text;
                    string Message = "";
                    // Guid.Empty stands for "no row read" and selects the insert branch further
                    // down.
                    Guid guid = Guid.Empty;
                    dynamic reader = result.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Only the last row's values remain after the loop: the Guid from
                            // column 0 and the text from column 2.
                            guid = reader.GetGuid(0);
                            Message = reader.GetString(2);
                        }
                    }
                    reader.Close();

                    // The marker check stops a rerun from adding the prefix twice. For example,
                    // "abc" becomes the marker followed directly by "abc", with no separator
                    // between them.
                    if (!Message.Contains("Message migrated from previous version of iQuote"))
                    {
                        Message = "Message migrated from previous version of iQuote" + Message;
                        if (guid == Guid.Empty)
                        {
                            cmd_text = @"
                    INSERT INTO [dbo].[LongTextStore]
                           ([Guid]
                           ,[LongTextStoreTableName]
                           ,[LongTextStoreName]
                           ,[LongText])
                     VALUES
                           (@Guid
                           , N'ServiceOrders'
                           ,CONVERT(NVARCHAR,@Guid)
                           ,@Message)";
                            // The new Guid fills both the Guid column and, converted to text,
                            // LongTextStoreName.
                            guid = Guid.NewGuid();
                        }
                        else
                        {
                            cmd_text = "Updated History";
                        }
                        SqlParameter guid_parameter = new SqlParameter("@Guid", SqlDbType.UniqueIdentifier);
                        SqlParameter parameter = new SqlParameter("@Message", SqlDbType.NVarChar);
                        result.Parameters.Add(guid_parameter);
                        result.Parameters.Add(parameter);
                        result.CommandText = cmd_text;
                        // Indexes 0 and 1 follow the order of the Add calls: @Guid first, then
                        // @Message.
                        result.Parameters[0].Value = guid;
                        result.Parameters[1].Value = Message;
                        result.ExecuteNonQuery();
                    }
                }

                // This step is reached only if the work above threw no exception.
                if (!RunCommand("Update [dbo].[SysProps] SET [Int1]='109'", CommandType.Text))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                // Every failure reaches the caller as false, and the exception detail is dropped.
                return false;
            }
        }

    }
}
