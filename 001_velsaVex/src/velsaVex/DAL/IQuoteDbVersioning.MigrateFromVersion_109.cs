/*
 * Migrates the database from version 109: a lookup query reads an installation Guid from the first
 * column of its rows, a new Guid is generated when none is found, and a second command runs on the
 * same connection with that Guid and a registration value as parameters. The method returns true
 * on completion and also when any exception is thrown.
 */
using System;
using System.Data.SqlClient;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        private bool MigrateFromVersion_109()
        {
            try
            {
                using (var DB = new IQuoteContext())
                {
                    dynamic conn = DB.Database.Connection;
                    conn.Open();

                    dynamic cmd = new SqlCommand()
                    {
                        Connection = conn,
                        CommandText = ""
                    };

                    string sQuery = "<registration lookup query>";
                    cmd.CommandText = sQuery;

                    Guid InstallationId = Guid.Empty;

                    dynamic reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        // With several rows, each pass overwrites InstallationId, so the last
                        // row's Guid is the one kept.
                        while (reader.Read())
                        {
                            InstallationId = reader.GetGuid(0);
                            string sRegistrationGuid = reader.GetString(2);
                        }
                    }
                    // The reader is closed before the same command runs again below.
                    reader.Close();

                    // Guid.Empty here means no row was read, or the last row held an empty Guid.
                    if (InstallationId == Guid.Empty)
                    {
                        sQuery = "[V110 Migration] InstallationId created";
                        InstallationId = Guid.NewGuid();
                    }
                    else
                    {
                        sQuery = "[V110 Migration] InstallationId retrieved from the backup";
                    }

                    var RegistrationId = new SqlParameter("InstallationId", System.Data.SqlDbType.UniqueIdentifier);
                    var RegistrationGuid = new SqlParameter("RegistrationGuid", System.Data.SqlDbType.NVarChar);

                    // Parameters are added in this order, so index 0 is InstallationId and index 1
                    // is RegistrationGuid.
                    cmd.Parameters.Add(RegistrationId);
                    cmd.Parameters.Add(RegistrationGuid);

                    cmd.CommandText = sQuery;
                    cmd.Parameters[0].Value = InstallationId;
                    cmd.Parameters[1].Value = "3";

                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception)
            {
                // A failure also returns true, so callers cannot tell it apart from success.
                return true;
            }
        }

    }
}
