/*
 * Brings a SQL Server database up to a fixed schema version by running numbered migration steps in
 * order. The constructor opens one connection from the iQCentralDB connection string and keeps it
 * in a field that every other member checks. When that field is null, the queries and migrations
 * return 0, null or false without touching the database. The stored version is a number in the
 * LibPath column of ThirdPartyInventoryHeader. UpgradeToCurrentVersion reads it, finds the private
 * MigrateFromVersion_N method for that number by reflection, runs it, writes N+1, reads the
 * version again and repeats until it reaches CurrentDbVersion; disposing the object releases the
 * shared connection.
 */
using velsaVex.DataExchange;
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Reflection;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {

        /// <summary>
        /// Target of the upgrade loop, which keeps migrating while the stored version differs from
        /// this value. A stored version above it never matches, so the loop asks reflection for a
        /// migration method named after that higher number and returns false when none is found.
        /// </summary>
        public const Int64 CurrentDbVersion = 130;
        /// <summary>
        /// The single connection used by every member. It is null when the connection string is
        /// missing, when opening failed or when construction threw, and each method then returns
        /// its empty result instead of querying.
        /// </summary>
        SqlConnection connection = null;

        /// <summary>
        /// Sets up the shared connection and, as a side effect, copies a value from the header
        /// table into the static IQuoteContext.DefaultLibPath. Construction never throws: every
        /// failure is written to the log and leaves the object usable, with or without a
        /// connection.
        /// </summary>
        public IQuoteDbVersioning()
        {
            try
            {
                // With no iQCentralDB entry in the configuration, the constructor returns with
                // connection still null, so Version reports 0 and UpgradeToCurrentVersion returns
                // false.
                var csInfo = ConfigurationManager.ConnectionStrings["iQCentralDB"];
                if (csInfo == null)
                {
                    return;
                }

                connection = new SqlConnection(csInfo.ConnectionString);
                // EnsureConnectionOpen logs its own failure and returns false, and clearing the
                // field here makes every later call take its no-connection branch.
                if (!EnsureConnectionOpen(connection))
                {
                    connection = null;
                }

                if (connection != null)
                {
                    try
                    {
                        // On a database that has not been migrated yet, the table does not exist,
                        // QueryTable logs the error and returns null, and nothing is copied.
                        var dt = QueryTable("SELECT * FROM [dbo].[ThirdPartyInventoryHeader]");
                        if (dt != null)
                        {
                            // Only the first row is read; an empty table leaves
                            // IQuoteContext.DefaultLibPath unchanged.
                            if (dt.Rows.Count > 0)
                            {
                                IQuoteContext.DefaultLibPath = dt.Rows[0].Field<string>("LibPath");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while reading the header is logged and ends construction
                        // early, but the connection stays open, so Version and the upgrade still
                        // work.
                        new DataExchangeWriteLog { ErrorID = 5664, ErrorMessage = ex.Message }.WriteLogEntry();
                        return;
                    }

                }
            }
            catch (Exception ex1)
            {
                // Any other failure, for example a malformed connection string, clears the
                // connection so the object behaves as if none were configured.
                new DataExchangeWriteLog { ErrorID = 3601, ErrorMessage = ex1.Message }.WriteLogEntry();
                connection = null;
            }
        }

        /// <summary>
        /// Releases the shared connection. Exceptions during disposal are logged rather than
        /// thrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (connection != null)
                {
                    connection.Dispose();
                    // Clearing the field makes a second Dispose call do nothing and makes later
                    // calls on this object return their no-connection results.
                    connection = null;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3602, ErrorMessage = ex.Message }.WriteLogEntry();
                return;
            }
        }

        /// <summary>
        /// Reads the schema version stored in the LibPath column of the first header row. It
        /// returns 0 when there is no connection, when the table is missing or empty, or when the
        /// value is not a whole number, so any of these states makes the upgrade start from
        /// MigrateFromVersion_0.
        /// </summary>
        public Int64 Version
        {
            get
            {
                if (connection == null)
                {
                    return 0;
                }

                // The table is queried on every read and nothing is cached, which lets the upgrade
                // loop see the value SetVersionRecord has just written.
                var dt = QueryTable("SELECT * FROM [dbo].[ThirdPartyInventoryHeader]");
                if ((dt == null) || (dt.Rows.Count == 0))
                {
                    return 0;
                }

                // A NULL column arrives as DBNull, which converts to an empty string and so parses
                // to 0 below.
                string Vers = Convert.ToString(dt.Rows[0]["LibPath"], CultureInfo.InvariantCulture);
                Int64 result = 0;
                // TryParse leaves result at 0 when it fails. For example, "12" gives 12, and an
                // empty or non-numeric text gives 0.
                Int64.TryParse(Vers, out result);
                return result;
            }
        }

        /// <summary>
        /// Runs migrations one version at a time until the stored version equals CurrentDbVersion.
        /// It returns true when that target is reached, including at once when the database is
        /// already current. It returns false when there is no connection, when no method matches
        /// the stored version, when a migration reports failure, or when anything throws. The
        /// version is advanced only after its migration returns true, so a failed step leaves the
        /// stored version where it was.
        /// </summary>
        internal bool UpgradeToCurrentVersion()
        {
            try
            {
                if (connection == null)
                {
                    return false;
                }

                Int64 ver = Version;
                while (ver != CurrentDbVersion)
                {
                    // The method name is built from the stored version. For example, a stored 5
                    // gives "MigrateFromVersion_5", and after it succeeds the loop writes 6 and
                    // looks up "MigrateFromVersion_6".
                    string name = string.Format("MigrateFromVersion_{0}", ver);
                    // Instance plus NonPublic matches the private migration methods below. A
                    // migration declared public or static would not be found by this lookup.
                    var method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);

                    if (method == null)
                    {
                        // A missing step stops the whole upgrade, so each version between the
                        // stored one and CurrentDbVersion needs its own method.
                        return false;
                    }

                    // Each migration returns bool. An exception thrown inside the invoked method
                    // reaches the catch below wrapped in a TargetInvocationException, so the
                    // message logged is the wrapper's.
                    var res = (bool)method.Invoke(this, null);
                    if (!res)
                    {
                        return false;
                    }
                    // Writes the next version number (ver + 1). The loop then reads the version
                    // back from the database instead of incrementing ver itself, so it always
                    // continues from whatever value is actually stored.
                    res = SetVersionRecord(ver + 1);
                    ver = Version;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3603, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the server for SERVERPROPERTY('MachineName') and returns the first column of the
        /// first row as text. It returns null when there is no connection, when the query returns
        /// no rows, or when the query fails.
        /// </summary>
        internal string ReadStoredValue()
        {
            try
            {
                if (connection == null)
                {
                    return null;
                }

                // Same 240-second timeout as RunCommand and QueryTable; the query text takes no
                // parameters.
                var cmd = new SqlCommand("select SERVERPROPERTY('MachineName')", connection)
                {
                    CommandTimeout = 240,
                    CommandType = CommandType.Text
                };
                cmd.Parameters.Clear();
                var r = cmd.ExecuteReader();
                if (r.HasRows)
                {
                    r.Read();
                    return r[0].ToString();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3603, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// Stores newVers as the schema version. It updates the existing header rows, or inserts
        /// one row when the table is empty or cannot be read, and returns whether the command
        /// succeeded.
        /// </summary>
        private bool SetVersionRecord(Int64 newVers)
        {
            try
            {
                if (connection == null)
                {
                    return false;
                }

                var dt = QueryTable("SELECT * FROM [dbo].[ThirdPartyInventoryHeader]");
                bool retRes = false;
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    // The UPDATE has no WHERE clause, so every header row receives the value.
                    // newVers is an Int64 formatted into the SQL as a numeric literal; for
                    // example, 6 produces "UPDATE ... SET [LibPath] = 6".
                    retRes = RunCommand(String.Format("UPDATE [dbo].[ThirdPartyInventoryHeader] SET [LibPath] = {0}", newVers));
                }
                else
                {
                    // This branch covers the state right after MigrateFromVersion_2, which empties
                    // the table. The next write therefore inserts a single row holding 3.
                    retRes = RunCommand(String.Format("INSERT INTO [dbo].[ThirdPartyInventoryHeader] ([LibPath]) VALUES ({0})", newVers));
                }
                return retRes;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3604, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Leaves the given connection open. It returns true on success, or logs the exception and
        /// returns false.
        /// </summary>
        private bool EnsureConnectionOpen(SqlConnection connection)
        {
            try
            {
                // A closed connection is simply opened. An open connection, or one in any other
                // state such as Connecting or Broken, is closed first and then opened again.
                switch (connection.State)
                {
                    case ConnectionState.Closed:
                        {
                            connection.Open();
                        }
                        break;
                    case ConnectionState.Open:
                        {
                            connection.Close();
                            connection.Open();
                        }
                        break;
                    default:
                        {
                            connection.Close();
                            connection.Open();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3605, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Executes one T-SQL batch with a 240-second timeout and no parameters, and returns true
        /// when ExecuteNonQuery completes. Any exception, including SQL errors raised out of the
        /// batch or a missing connection, is logged and reported as false. Errors caught by a T-SQL
        /// TRY/CATCH inside the batch never reach this method, so such a batch counts as a success.
        /// </summary>
        private bool RunCommand(string sql, CommandType commandType = CommandType.Text)
        {
            try
            {
                var cmd = new SqlCommand(sql, connection)
                {
                    CommandTimeout = 240,
                    CommandType = commandType
                };
                cmd.Parameters.Clear();
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3606, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs a query and returns its result set as a DataTable. It returns null, after logging,
        /// when the query fails, for example because the table does not exist yet. An existing but
        /// empty table comes back as a DataTable with zero rows, which callers treat differently
        /// from null.
        /// </summary>
        private DataTable QueryTable(string sql)
        {
            DataTable dt = null;
            try
            {
                var da = new SqlDataAdapter(new SqlCommand(sql, connection) { CommandTimeout = 240 });
                // The invariant locale keeps the DataTable's string comparisons and sorting
                // independent of the machine's regional settings.
                dt = new DataTable
                {
                    Locale = System.Globalization.CultureInfo.InvariantCulture
                };
                // Fill loads every row the query returns; callers here only look at the first row.
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3607, ErrorMessage = ex.Message }.WriteLogEntry();
                return null;
            }
            return dt;
        }

        /// <summary>
        /// First migration, for a database that has no stored version. It creates the header table
        /// and three child tables that reference the header's Id with cascading delete and update.
        /// The header must be created first because each child's foreign key names it. Each CREATE
        /// stops the step on failure, so tables already created stay in place while the version
        /// stays at 0.
        /// </summary>
        bool MigrateFromVersion_0()
        {
            try
            {
                if (connection == null)
                {
                    return false;
                }

                // LibPath starts out as NVARCHAR(40). SetVersionRecord(1) therefore stores the
                // text "1", which Version parses back as the number 1.
                var cmdStr =
    @"
CREATE TABLE [dbo].[ThirdPartyInventoryHeader] (
    [Id]                      INT         IDENTITY (1, 1) NOT NULL,
    [LibPath]                 NVARCHAR (40)  NULL
  ) ON [PRIMARY];
";

                if (!RunCommand(cmdStr))
                {
                    return false;
                }

                // The child tables keep every value as NVARCHAR text, numeric-looking fields such
                // as YearBuilt and Limit included.
                cmdStr =
    @"
CREATE TABLE [dbo].[ThirdPartyInventoryDetail] (
    [HeaderID]            INT            NOT NULL,
    [Address]             NVARCHAR (80)  NULL,
    [Coverage]            NVARCHAR (10)  NULL,
    [Limit]               NVARCHAR (10)  NULL,
    [Deductible]          NVARCHAR (10)  NULL,
    [SubLimit]            NVARCHAR (80)  NULL,
    [TypeofConstruction]  NVARCHAR (80)  NULL,
    [YearBuilt]           NVARCHAR (10)  NULL,
    [NumberOfStories]     NVARCHAR (10)  NULL,
    [SquareFootage]       NVARCHAR (10)  NULL,
    [TypeofRoof]          NVARCHAR (80)  NULL,
    [RoofYear]            NVARCHAR (10)  NULL,
    [RoofCondition]       NVARCHAR (80)  NULL,
    [NumofResidence011]   NVARCHAR (10)  NULL,
    [NumofResidence1255]  NVARCHAR (10)  NULL,
    [NumofResidence55]    NVARCHAR (10)  NULL,
    [NumofRTA011]         NVARCHAR (10)  NULL,
    [NumofRTA1255]        NVARCHAR (10)  NULL,
    [NumofRTA55]          NVARCHAR (10)  NULL,
    [ClosestFireStation]  NVARCHAR (80)  NULL,
    [FireProtectionClass] NVARCHAR (20)  NULL,
    [TypeofAlarm]         NVARCHAR (20)  NULL,
    [YearUpdated]         NVARCHAR (10)  NULL,
    [Limit1]              NVARCHAR (80)  NULL,
    [Deductible1]         NVARCHAR (10)  NULL,
    [Limit2]              NVARCHAR (80)  NULL,
    [Deductible2]         NVARCHAR (10)  NULL,
    [Limit3]              NVARCHAR (80)  NULL,
    [Deductible3]         NVARCHAR (10)  NULL,
    [Limit4]              NVARCHAR (80)  NULL,
    [Deductible4]         NVARCHAR (10)  NULL,
    [Limit5]              NVARCHAR (80)  NULL,
    [Deductible5]         NVARCHAR (10)  NULL,
    [Limit6]              NVARCHAR (80)  NULL,
    [Deductible6]         NVARCHAR (10)  NULL,
    [Limit7]              NVARCHAR (80)  NULL,
    [Deductible7]         NVARCHAR (10)  NULL,
    [Limit8]              NVARCHAR (80)  NULL,
    [Deductible8]         NVARCHAR (10)  NULL,
    [Limit9]              NVARCHAR (80)  NULL,
    [Deductible9]         NVARCHAR (10)  NULL,
    [Limit10]             NVARCHAR (80)  NULL,
    [Deductible10]        NVARCHAR (10)  NULL,
    [Limit11]             NVARCHAR (80)  NULL,
    [Deductible11]        NVARCHAR (10)  NULL,
    CONSTRAINT [FK_ThirdPartyInventoryDetail_ThirdPartyInventoryHeader] FOREIGN KEY ([HeaderID]) REFERENCES [dbo].[ThirdPartyInventoryHeader]([Id]) ON DELETE CASCADE ON UPDATE CASCADE
  ) ON [PRIMARY];
";
                if (!RunCommand(cmdStr))
                {
                    return false;
                }

                cmdStr =
    @"
CREATE TABLE [dbo].[ThirdPartyInventoryUnderlyingExposures] (
    [HeaderID]            INT            NOT NULL,
    [Address]             NVARCHAR (80)  NULL,
    [NumberofUnits]       NVARCHAR (10)  NULL,
    [TypeofCareCenter]    NVARCHAR (80)  NULL,
    [ClosestFireStation]  NVARCHAR (80)  NULL,
    [FireProtectionClass] NVARCHAR (20)  NULL,
    [TypeofBuilding]      NVARCHAR (80)  NULL,
    [TypeofRoof]          NVARCHAR (80)  NULL,
    [NumberOfStories]     NVARCHAR (10)  NULL,
    [YearBuilt]           NVARCHAR (10)  NULL,
    [YearLastOverhaulled] NVARCHAR (10)  NULL,
    [TypeofAlarm]         NVARCHAR (20)  NULL,
    [Sprinkled]           NVARCHAR (20)  NULL,
    [Coverage]            NVARCHAR (80)  NULL,
    [Limit]               NVARCHAR (10)  NULL,
    [Deductible]          NVARCHAR (10)  NULL,
    [Limit1]              NVARCHAR (80)  NULL,
    [Deductible1]         NVARCHAR (10)  NULL,
    [Limit2]              NVARCHAR (80)  NULL,
    [Deductible2]         NVARCHAR (10)  NULL,
    [Limit3]              NVARCHAR (80)  NULL,
    [Deductible3]         NVARCHAR (10)  NULL,
    [Limit4]              NVARCHAR (80)  NULL,
    [Deductible4]         NVARCHAR (10)  NULL,
    [Limit5]              NVARCHAR (80)  NULL,
    [Deductible5]         NVARCHAR (10)  NULL,
    [Limit6]              NVARCHAR (80)  NULL,
    [Deductible6]         NVARCHAR (10)  NULL,
    CONSTRAINT [FK_ThirdPartyInventoryUnderlyingExposures_ThirdPartyInventoryHeader] FOREIGN KEY ([HeaderID]) REFERENCES [dbo].[ThirdPartyInventoryHeader]([Id]) ON DELETE CASCADE ON UPDATE CASCADE
  ) ON [PRIMARY];
";

                if (!RunCommand(cmdStr))
                {
                    return false;
                }

                cmdStr =
    @"
CREATE TABLE [dbo].[ThirdPartyInventoryAutoForm] (
    [HeaderID]            INT            NOT NULL,
    [Class]               NVARCHAR (40)  NULL,
    [DeductibleCollision] NVARCHAR (20)  NULL,
    [DeductibleComp]      NVARCHAR (20)  NULL,
    CONSTRAINT [FK_ThirdPartyInventoryAutoForm_ThirdPartyInventoryHeader] FOREIGN KEY ([HeaderID]) REFERENCES [dbo].[ThirdPartyInventoryHeader]([Id]) ON DELETE CASCADE ON UPDATE CASCADE
  ) ON [PRIMARY];
";
                // The last child table; returning true after it lets the loop write version 1.
                if (!RunCommand(cmdStr))
                {
                    return false;
                }

                return true;

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3608, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }
        /// <summary>
        /// Adds the umbrella coverage child table, tied to the header by the same cascading foreign
        /// key, and lets the loop write version 2.
        /// </summary>
        bool MigrateFromVersion_1()
        {
            try
            {
                if (connection == null)
                {
                    return false;
                }

                string cmdStr =
@"
CREATE TABLE [dbo].[ThirdPartyInventoryUmbrellaCoverage] (
    [HeaderID]            INT            NOT NULL,
    [AdditionalsInsuredManagers]  NVARCHAR (80)  NULL,
    [Deductible]          NVARCHAR (10)  NULL,
    [Limit]               NVARCHAR (10)  NULL,
    [Region]              NVARCHAR (80)  NULL,
    [CoverageDescription] NVARCHAR (80)  NULL,
    CONSTRAINT [FK_ThirdPartyInventoryUmbrellaCoverage_ThirdPartyInventoryHeader] FOREIGN KEY ([HeaderID]) REFERENCES [dbo].[ThirdPartyInventoryHeader]([Id]) ON DELETE CASCADE ON UPDATE CASCADE
  ) ON [PRIMARY];
";
                if (!RunCommand(cmdStr))
                {
                    return false;
                }

                return true;

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3609, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Turns LibPath into a numeric column. The column is first changed to nullable BIGINT;
        /// this works on the stored text "2" because it converts to a number. All header rows are
        /// then deleted, which cascades to the child tables through their foreign keys. With the
        /// table empty, the column can be made NOT NULL without any row failing the check.
        /// </summary>
        bool MigrateFromVersion_2()
        {
            try
            {
                if (connection == null)
                {
                    return false;
                }

                string cmdStr =
@"
ALTER TABLE [dbo].[ThirdPartyInventoryHeader]
ALTER COLUMN [LibPath] bigint null
";
                if (!RunCommand(cmdStr))
                {
                    return false;
                }

                cmdStr =
@"
DELETE FROM [dbo].[ThirdPartyInventoryHeader]
";
                if (!RunCommand(cmdStr))
                {
                    return false;
                }

                cmdStr =
@"
ALTER TABLE [dbo].[ThirdPartyInventoryHeader]
ALTER COLUMN [LibPath] BIGINT NOT NULL
";
                if (!RunCommand(cmdStr))
                {
                    return false;
                }

                // COL_LENGTH returns NULL only when the column is absent, so the identity Id is
                // added only to a header table that lacks it, and a table created by
                // MigrateFromVersion_0 is left alone.
                cmdStr =
@"
IF COL_LENGTH('dbo.ThirdPartyInventoryHeader', 'Id') IS NULL
ALTER TABLE [dbo].[ThirdPartyInventoryHeader]
ADD [Id] Int NOT NULL IDENTITY
";
                if (!RunCommand(cmdStr))
                {
                    return false;
                }

                // The table is empty at this point, so the SetVersionRecord(3) call that follows
                // takes its INSERT branch.
                return true;

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3610, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }
        /// <summary>
        /// Makes no schema change and returns true, so the loop only advances the stored version
        /// from 3 to 4.
        /// </summary>
        bool MigrateFromVersion_3()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3611, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Empties the iQCore_DbVersionTracking table. TRUNCATE fails if that table does not exist,
        /// and the step then returns false and the version stays at 4.
        /// </summary>
        bool MigrateFromVersion_4()
        {
            try
            {
                if (connection == null)
                {
                    return false;
                }

                string cmdStr =
@"
truncate table [dbo].[iQCore_DbVersionTracking]
";
                if (!RunCommand(cmdStr))
                {
                    return false;
                }

                return true;

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3612, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Creates the iQGI_GeneralInformation table, with a nonclustered primary key on quoteId
        /// and named default constraints on most columns, and then creates its indexes one by one.
        /// The table must exist before any index is created on it. The first failure stops the
        /// step, leaving the objects created so far and the version at 5.
        /// </summary>
        bool MigrateFromVersion_5()
        {
            try
            {
                if (connection == null)
                {
                    return false;
                }

                string cmdStr;

                cmdStr =
@"
CREATE TABLE [dbo].[iQGI_GeneralInformation] (
    [quoteId]               INT             NOT NULL,
    [referenceId]           VARCHAR (50)    NOT NULL,
    [referenceType]         TINYINT         NOT NULL,
    [referenceVersion]      TINYINT         CONSTRAINT [DF_iQGI_GeneralInformation_referenceVersion] DEFAULT (N'') NOT NULL,
    [trackerInformations]   NVARCHAR (MAX)  CONSTRAINT [DF_iQGI_GeneralInformation_trackerInformations] DEFAULT (N'') NOT NULL,
    [insuredSearch]         NVARCHAR (MAX)  CONSTRAINT [DF_iQGI_GeneralInformation_insuredSearch] DEFAULT (N'') NOT NULL,
    [qualificationSearch]   NVARCHAR (MAX)  CONSTRAINT [DF_iQGI_GeneralInformation_applicationSearch] DEFAULT (N'') NOT NULL,
    [workflowStepCode]      NVARCHAR (10)   CONSTRAINT [DF_iQGI_GeneralInformation_workflowStepCode] DEFAULT (N'') NOT NULL,
    [quoteNumber]           VARCHAR (50)    NOT NULL,
    [policyNumber]          VARCHAR (50)    CONSTRAINT [DF_iQGI_GeneralInformation_policyNumber] DEFAULT (N'') NOT NULL,
    [creationDateTime]      DATETIME        NULL,
    [lastSaveDateTime]      DATETIME        NULL,
    [organizationCode]      NVARCHAR (10)   CONSTRAINT [DF_iQGI_GeneralInformation_organizationCode] DEFAULT (N'') NOT NULL,
    [agentCode]             NVARCHAR (5)    CONSTRAINT [DF_iQGI_GeneralInformation_agentCode] DEFAULT (N'') NOT NULL,
    [isPersonalLines]       BIT             CONSTRAINT [DF_iQGI_GeneralInformation_isPersonalLines] DEFAULT ((0)) NOT NULL,
    [isCommercialLines]     BIT             CONSTRAINT [DF_iQGI_GeneralInformation_isCommercialLines] DEFAULT ((0)) NOT NULL,
    [isEmployeeBenefits]    BIT             CONSTRAINT [DF_iQGI_GeneralInformation_isEmployeeBenefits] DEFAULT ((0)) NOT NULL,
    [isMortgageReferral]    BIT             CONSTRAINT [DF_iQGI_GeneralInformation_isMortgageReferral] DEFAULT ((0)) NOT NULL,
    [qualificationCriteria] NVARCHAR (MAX)  CONSTRAINT [DF_iQGI_GeneralInformation_qualificationCriteria] DEFAULT (N'') NOT NULL,
    [qualificationDetail]   NVARCHAR (MAX)  CONSTRAINT [DF_iQGI_GeneralInformation_qualificationDetail] DEFAULT (N'') NOT NULL,
    [fileAsName]            NVARCHAR (150)  CONSTRAINT [DF_iQGI_GeneralInformation_fileAsName] DEFAULT (N'') NOT NULL,
    [insuredLastName]       NVARCHAR (50)   CONSTRAINT [DF_iQGI_GeneralInformation_insuredLastName] DEFAULT (N'') NOT NULL,
    [insuredFirstName]      NVARCHAR (50)   CONSTRAINT [DF_iQGI_GeneralInformation_insuredFirstName] DEFAULT (N'') NOT NULL,
    [insuredBusinessName]   NVARCHAR (150)  CONSTRAINT [DF_iQGI_GeneralInformation_insuredBusinessName] DEFAULT (N'') NOT NULL,
    [locationAddress]       NVARCHAR (50)   CONSTRAINT [DF_iQGI_GeneralInformation_locationAddress] DEFAULT (N'') NOT NULL,
    [locationCity]          NVARCHAR (27)   CONSTRAINT [DF_iQGI_GeneralInformation_locationCity] DEFAULT (N'') NOT NULL,
    [locationState]         NVARCHAR (2)    CONSTRAINT [DF_iQGI_GeneralInformation_locationState] DEFAULT (N'') NOT NULL,
    [locationZip]           NVARCHAR (5)    CONSTRAINT [DF_iQGI_GeneralInformation_locationZip] DEFAULT (N'') NOT NULL,
    [locationZipPlus4]      NVARCHAR (5)    CONSTRAINT [DF_iQGI_GeneralInformation_locationZipPlus4] DEFAULT (N'') NOT NULL,
    [phoneNumber]           NVARCHAR (30)   CONSTRAINT [DF_iQGI_GeneralInformation_phoneNumber] DEFAULT (N'') NOT NULL,
    [emailAddress]          NVARCHAR (50)   CONSTRAINT [DF_iQGI_GeneralInformation_emailAddress] DEFAULT (N'') NOT NULL,
    [lobs]                  NVARCHAR (20)   CONSTRAINT [DF_iQGI_GeneralInformation_lobs] DEFAULT (N'') NOT NULL,
    [styleId]               NVARCHAR (50)   CONSTRAINT [DF_iQGI_GeneralInformation_styleId] DEFAULT (N'') NOT NULL,
    [postalCodeAddons]      NVARCHAR (MAX)  CONSTRAINT [DF_iQGI_GeneralInformation_postalCodeAddons] DEFAULT (N'') NOT NULL,
    CONSTRAINT [PK_iQGI_GeneralInformation] PRIMARY KEY NONCLUSTERED ([quoteId] ASC)
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];
";
                // Most NOT NULL columns get an empty-string or zero default, so inserts may omit
                // them. referenceVersion is a TINYINT with a default of N'', which the server
                // converts to 0.
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                // Several of the following indexes share leading columns, for example referenceId
                // with referenceVersion, and each is created under its own name.
                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_ReferenceIdVersion]
    ON [dbo].[iQGI_GeneralInformation]([referenceId] ASC, [referenceVersion] ASC, [quoteId] DESC);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_referenceId]
    ON [dbo].[iQGI_GeneralInformation]([referenceId] ASC, [referenceVersion] ASC);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_1]
    ON [dbo].[iQGI_GeneralInformation]([creationDateTime] ASC, [lastSaveDateTime] ASC);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_referenceId_referenceVersion_creationDateTime_lastSaveDateTime]
    ON [dbo].[iQGI_GeneralInformation]([referenceId] ASC, [referenceVersion] ASC, [creationDateTime] ASC, [lastSaveDateTime] ASC);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_organizationCode]
    ON [dbo].[iQGI_GeneralInformation]([organizationCode] ASC);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_3]
    ON [dbo].[iQGI_GeneralInformation]([organizationCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_organizationCode_isPersonalLines_isCommercialLines]
    ON [dbo].[iQGI_GeneralInformation]([organizationCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC, [isEmployeeBenefits] ASC);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_organizationCode_isPersonalLines_isCommercialLines_isEmployeeBenefits_isMortgageReferral]
    ON [dbo].[iQGI_GeneralInformation]([organizationCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC, [isEmployeeBenefits] ASC, [isMortgageReferral] ASC);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_quoteNumber]
    ON [dbo].[iQGI_GeneralInformation]([quoteNumber] ASC);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_policyNumber]
    ON [dbo].[iQGI_GeneralInformation]([policyNumber] ASC);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_agentCode]
    ON [dbo].[iQGI_GeneralInformation]([agentCode] ASC);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                // Reached only when the table and all indexes were created, which lets the loop
                // write version 6.
                return true;

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3613, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Adds two nonclustered search indexes on iQGI_GeneralInformation whose INCLUDE lists also
        /// store non-key columns such as quoteId and workflowStepCode in the index. A failure on
        /// either one stops the step.
        /// </summary>
        bool MigrateFromVersion_6()
        {
            try
            {
                if (connection == null)
                {
                    return false;
                }

                string cmdStr;

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_Search_7]
    ON [dbo].[iQGI_GeneralInformation]([organizationCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC, [isEmployeeBenefits] ASC, [isMortgageReferral] ASC)
    INCLUDE([quoteId], [creationDateTime], [lastSaveDateTime], [workflowStepCode]);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_Search_16]
    ON [dbo].[iQGI_GeneralInformation]([creationDateTime] ASC, [lastSaveDateTime] ASC, [organizationCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC, [isEmployeeBenefits] ASC, [isMortgageReferral] ASC)
    INCLUDE([quoteId], [referenceId], [referenceType], [referenceVersion], [quoteNumber], [policyNumber], [workflowStepCode], [insuredBusinessName]);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                return true;

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3614, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Adds one more search index, keyed on the date columns, organization, agent and the
        /// line-of-business flags, with an INCLUDE list of non-key columns.
        /// </summary>
        bool MigrateFromVersion_7()
        {
            try
            {
                if (connection == null)
                {
                    return false;
                }

                string cmdStr;

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_Search_29]
    ON [dbo].[iQGI_GeneralInformation]([creationDateTime] ASC, [lastSaveDateTime] ASC, [organizationCode] ASC, [agentCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC, [isEmployeeBenefits] ASC, [isMortgageReferral] ASC)
    INCLUDE([quoteId], [referenceId], [referenceType], [referenceVersion], [insuredBusinessName], [workflowStepCode]);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                return true;

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3615, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Adds six search indexes in sequence. Each has its own name even where two share the same
        /// key and INCLUDE columns, and the first failure stops the step.
        /// </summary>
        bool MigrateFromVersion_8()
        {
            try
            {
                if (connection == null)
                {
                    return false;
                }

                string cmdStr;

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_Search_19]
    ON [dbo].[iQGI_GeneralInformation]([agentCode] ASC, [creationDateTime] ASC, [lastSaveDateTime] ASC, [organizationCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC, [isEmployeeBenefits] ASC, [isMortgageReferral] ASC)
    INCLUDE([quoteId], [referenceId], [referenceType], [referenceVersion], [insuredBusinessName]);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_Search_21]
    ON [dbo].[iQGI_GeneralInformation]([creationDateTime] ASC, [lastSaveDateTime] ASC, [organizationCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC, [isEmployeeBenefits] ASC, [isMortgageReferral] ASC)
    INCLUDE([quoteId], [referenceId], [referenceType], [referenceVersion], [insuredBusinessName], [workflowStepCode]);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_Search_24]
    ON [dbo].[iQGI_GeneralInformation]([creationDateTime] ASC, [lastSaveDateTime] ASC, [organizationCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC, [isEmployeeBenefits] ASC, [isMortgageReferral] ASC)
    INCLUDE([quoteId], [referenceId], [referenceType], [referenceVersion], [insuredBusinessName], [workflowStepCode]);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_Search_25]
    ON [dbo].[iQGI_GeneralInformation]([creationDateTime] ASC, [lastSaveDateTime] ASC, [organizationCode] ASC, [agentCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC, [isEmployeeBenefits] ASC, [isMortgageReferral] ASC)
    INCLUDE([quoteId], [referenceId], [referenceType], [referenceVersion], [insuredBusinessName], [workflowStepCode]);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_Search_31]
    ON [dbo].[iQGI_GeneralInformation]([creationDateTime] ASC, [lastSaveDateTime] ASC, [organizationCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC, [isEmployeeBenefits] ASC, [isMortgageReferral] ASC)
    INCLUDE([quoteId], [referenceId], [referenceType], [referenceVersion], [insuredBusinessName], [workflowStepCode]);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                // This index leads with locationState and locationCity ahead of the date,
                // organization and flag columns.
                cmdStr =
@"
CREATE NONCLUSTERED INDEX [IX_iQGI_GeneralInformation_Search_32]
    ON [dbo].[iQGI_GeneralInformation]([locationState] ASC, [locationCity] ASC, [creationDateTime] ASC, [lastSaveDateTime] ASC, [organizationCode] ASC, [agentCode] ASC, [isPersonalLines] ASC, [isCommercialLines] ASC, [isEmployeeBenefits] ASC, [isMortgageReferral] ASC)
    INCLUDE([quoteId], [referenceId], [referenceType], [referenceVersion], [insuredBusinessName], [workflowStepCode]);
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                return true;

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3616, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Drops one auto-created statistics object. The TRY/CATCH in the batch swallows the error
        /// when that object does not exist. RunCommand's result is not checked, so the step returns
        /// true whenever no .NET exception escapes.
        /// </summary>
        bool MigrateFromVersion_9()
        {
            if (connection == null)
            {
                return false;
            }

            string cmdStr;

            try
            {
                cmdStr =
@"
begin try
    drop statistics [dbo].iQGI_GeneralInformation._WA_Sys_00000014_7B5B524B;
end try
begin catch
end catch;
";
                RunCommand(cmdStr, CommandType.Text);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3617, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drops four search indexes. Each DROP sits in its own TRY/CATCH, so a missing index does
        /// not prevent the others from being dropped, and the step returns true regardless of
        /// RunCommand's result.
        /// </summary>
        bool MigrateFromVersion_10()
        {
            if (connection == null)
            {
                return false;
            }

            string cmdStr;

            try
            {
                cmdStr =
        @"
begin try
drop index [IX_iQGI_GeneralInformation_Search_11]
    ON [dbo].[iQGI_GeneralInformation];
end try
begin catch
end catch;

begin try
drop index [IX_iQGI_GeneralInformation_Search_1]
    ON [dbo].[iQGI_GeneralInformation];
end try
begin catch
end catch;

begin try
drop index [IX_iQGI_GeneralInformation_Search_2]
    ON [dbo].[iQGI_GeneralInformation];
end try
begin catch
end catch;

begin try
drop index [IX_iQGI_GeneralInformation_Search_17]
    ON [dbo].[iQGI_GeneralInformation];
end try
begin catch
end catch;
";
                RunCommand(cmdStr, CommandType.Text);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3618, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drops the QuoteInfo table and sets lock escalation to DISABLE on three tables. Each
        /// statement is a separate batch with its own TRY/CATCH, so a missing table is skipped.
        /// RunCommand results are ignored, so the step always returns true once it gets past the
        /// connection check.
        /// </summary>
        bool MigrateFromVersion_11()
        {
            if (connection == null)
            {
                return false;
            }

            string cmdStr;

            try
            {
                cmdStr =
        @"
begin try
    drop table dbo.[QuoteInfo];
end try
begin catch
end catch;
";
                RunCommand(cmdStr, CommandType.Text);

                cmdStr =
        @"
begin try
    alter table [dbo].[ZipCode]
    SET
    (
        lock_escalation = disable
    );
end try
begin catch
end catch;
";
                RunCommand(cmdStr, CommandType.Text);

                cmdStr =
        @"
begin try
    ALTER TABLE [dbo].[iQEndors_EndorsementsDetail]
    SET
    (
        lock_escalation = disable
    );
end try
begin catch
end catch;
";
                RunCommand(cmdStr, CommandType.Text);

                cmdStr =
        @"
begin try
    ALTER TABLE [dbo].[iQEndors_EndorsementsHeader]
    SET
    (
        lock_escalation = disable
    );
end try
begin catch
end catch;
";
                RunCommand(cmdStr, CommandType.Text);

            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3619, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets lock escalation to DISABLE on iQGI_GeneralInformation, with any server error
        /// swallowed by the batch's TRY/CATCH.
        /// </summary>
        bool MigrateFromVersion_12()
        {
            if (connection == null)
            {
                return false;
            }

            try
            {
                string cmdStr =
   @"
begin try
    ALTER TABLE [dbo].[iQGI_GeneralInformation]
    SET
    (
        lock_escalation = disable
    );
end try
begin catch
end catch;
";
                RunCommand(cmdStr, CommandType.Text);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3620, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets lock escalation on ZipCode back to TABLE, the SQL Server default, after
        /// MigrateFromVersion_11 disabled it.
        /// </summary>
        bool MigrateFromVersion_13()
        {
            if (connection == null)
            {
                return false;
            }
            try
            {
                string cmdStr =
   @"
begin try
    ALTER TABLE [dbo].[ZipCode]
    SET
    (
        lock_escalation = table
    );
end try
begin catch
end catch;
";
                RunCommand(cmdStr, CommandType.Text);
                RunCommand(cmdStr, CommandType.Text);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3621, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns off the MatrixControl row whose Description matches the given text. Zero matching
        /// rows is not an error, and RunCommand's result is not checked.
        /// </summary>
        bool MigrateFromVersion_14()
        {
            if (connection == null)
            {
                return false;
            }

            try
            {
                string cmdStr =
@"
update [dbo].[MatrixControl] set Enabled = 0 where Description = 'SI_FarmOwnersMSProductMapping' ;
";
                RunCommand(cmdStr, CommandType.Text);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3622, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes DMVDriver rows whose licenseGuid has no matching row in license; the LEFT JOIN
        /// leaves l.licenseGuid NULL exactly for those orphaned rows. A failure is caught inside
        /// the batch and written to AccessLogHistory as a SYSTEM ApplyMigration entry. RunCommand
        /// therefore returns false only if that logging insert itself fails.
        /// </summary>
        bool MigrateFromVersion_15()
        {
            if (connection == null)
            {
                return false;
            }

            try
            {
                string cmdStr =
                    @"
begin try
    delete from dbo.[DMVDriver] 
    where id in
    (select d.id from 
     dbo.[DMVDriver] d
     left join dbo.license l
     on d.licenseGuid = l.licenseGuid
     where 
     l.licenseGuid is null
     );
end try
begin catch
  declare @ErrorMessage  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
  insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
  values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage,'iQuote','');
end catch;
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3623, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes DMVVehicle rows without a matching license, using the same LEFT JOIN test and
        /// the same AccessLogHistory logging as the driver cleanup before it.
        /// </summary>
        bool MigrateFromVersion_16()
        {
            if (connection == null)
            {
                return false;
            }

            try
            {
                string cmdStr =
                    @"
begin try
    delete from dbo.[DMVVehicle] 
    where id in
    (select v.id from 
     dbo.[DMVVehicle] v
     left join dbo.license l
     on v.licenseGuid = l.licenseGuid
     where 
     l.licenseGuid is null
     );
end try
begin catch
  declare @ErrorMessage  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
  insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
  values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage,'iQuote','');
end catch;
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3624, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds unique indexes on licenseGuid with vehicleIndex and with driverIndex. If existing
        /// duplicates make a CREATE fail, the batch's CATCH logs the error to AccessLogHistory and
        /// the step still succeeds. Each batch is sent separately, so the second index is attempted
        /// even when the first one fails.
        /// </summary>
        bool MigrateFromVersion_17()
        {
            if (connection == null)
            {
                return false;
            }

            try
            {
                string cmdStr =
                    @"
begin try
    CREATE UNIQUE NONCLUSTERED INDEX [IX_DMVVehicle_LicenseIdVehicleIndex]
        ON [dbo].[DMVVehicle]([licenseGuid] ASC, [vehicleIndex] ASC);
end try
begin catch
  declare @ErrorMessage  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
  insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
  values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage,'iQuote','');
end catch;
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
                    @"
begin try
    CREATE UNIQUE NONCLUSTERED INDEX [IX_DMVDriver_LicenseIdDriverIndex]
        ON [dbo].[DMVDriver]([licenseGuid] ASC, [driverIndex] ASC);
end try
begin catch
  declare @ErrorMessage1  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
  insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
  values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage1,'iQuote','');
end catch;
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3625, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts MatrixControl rows 60 and 63 inside one TRY block. If the first insert fails,
        /// for example because Id 60 already exists, control jumps to the CATCH and the second
        /// insert is skipped, with only the first error logged.
        /// </summary>
        bool MigrateFromVersion_18()
        {
            if (connection == null)
            {
                return false;
            }

            try
            {
                string cmdStr =
                    @"
begin try
  INSERT INTO [dbo].[MatrixControl] ([Id], [Description], [Enabled], [Updated]) VALUES (60, N'SIL Personal Auto', 1, 1)
  INSERT INTO [dbo].[MatrixControl] ([Id], [Description], [Enabled], [Updated]) VALUES (63, N'SI_EmployeeDishonesty_ProductControlMatrix', 1, 1);
end try
begin catch
  declare @ErrorMessage  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
  insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
  values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage,'iQuote','');
end catch;
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3626, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts MatrixControl rows 64 to 68, each in its own TRY/CATCH, so one failed insert
        /// does not skip the rest. Row 68 is inserted with Enabled set to 0.
        /// </summary>
        bool MigrateFromVersion_19()
        {
            if (connection == null)
            {
                return false;
            }

            try
            {
                // All five blocks are one batch, and T-SQL does not allow the same variable to be
                // declared twice in a batch, hence the numbered @ErrorMessage names.
                string cmdStr =
                    @"
        begin try
          INSERT INTO [dbo].[MatrixControl] ([Id], [Description], [Enabled], [Updated]) VALUES (64, N'SIL Direct California', 1, 1)
        end try
        begin catch
          declare @ErrorMessage  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
          insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
          values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage,'iQuote','');
        end catch;

        begin try
          INSERT INTO [dbo].[MatrixControl] ([Id], [Description], [Enabled], [Updated]) VALUES (65, N'SIL Commercial Lines', 1, 1)
        end try
        begin catch
          declare @ErrorMessage1  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
          insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
          values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage1,'iQuote','');
        end catch;

        begin try
          INSERT INTO [dbo].[MatrixControl] ([Id], [Description], [Enabled], [Updated]) VALUES (66, N'SIL Workers Comp Small Guys', 1, 1)
        end try
        begin catch
          declare @ErrorMessage2  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
          insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
          values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage2,'iQuote','');
        end catch;

        begin try
            INSERT INTO [dbo].[MatrixControl] ([Id], [Description], [Enabled], [Updated]) VALUES (67, N'SIL Management and Professional Liability', 1, 1)
        end try
        begin catch
          declare @ErrorMessage3  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
          insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
          values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage3,'iQuote','');
        end catch;

        begin try
            INSERT INTO [dbo].[MatrixControl] ([Id], [Description], [Enabled], [Updated]) VALUES (68, N'SIL Insurance Only Home', 0, 1)
        end try
        begin catch
          declare @ErrorMessage4  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
          insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
          values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage4,'iQuote','');
        end catch;
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3627, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts MatrixControl rows 70 to 73 and renames row 60, one batch per statement. The
        /// first four batches log their own errors to AccessLogHistory.
        /// </summary>
        bool MigrateFromVersion_20()
        {
            if (connection == null)
            {
                return false;
            }

            try
            {
                string cmdStr =
                    @"
        begin try
          INSERT INTO [dbo].[MatrixControl] ([Id], [Description], [Enabled], [Updated]) VALUES (70, N'Hartford ARCO GL CA PPD', 1, 1)
        end try
        begin catch
          declare @ErrorMessage  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
          insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
          values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage,'iQuote','');
        end catch;
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
                    @"
        begin try
            INSERT INTO [dbo].[MatrixControl] ([Id], [Description], [Enabled], [Updated]) VALUES (71, N'Hartford ARCO GL TX PPD', 1, 1)
        end try
        begin catch
          declare @ErrorMessage1  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
          insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
          values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage1,'iQuote','');
        end catch;
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                // This UPDATE targets row 60, inserted by MigrateFromVersion_18; if that row is
                // absent, it matches nothing and raises no error.
                cmdStr =
                    @"
        begin try
            update [dbo].[MatrixControl] set [Description] = N'Haps Employee Benefit' where [Id] = 60;
        end try
        begin catch
          declare @ErrorMessage2  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
          insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
          values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage2,'iQuote','');
        end catch;
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                cmdStr =
                    @"
        begin try
          INSERT INTO [dbo].[MatrixControl] ([Id], [Description], [Enabled], [Updated]) VALUES (72, N'Charter Tribal Casino', 1, 1)
        end try
        begin catch
          declare @ErrorMessage3  NVARCHAR(4000) = (select cast(error_number() as nvarchar(10)) + '; ' + error_message());
          insert into dbo.AccessLogHistory (Username, ActionCreationDate, Action, Success, ADPass, OrgCode, iSupport, ErrorMessage,SystemCode,UserPassword)
          values('SYSTEM',getdate(),'ApplyMigration',0,0,'iQuote',0,@ErrorMessage3,'iQuote','');
        end catch;
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }

                // This insert has no TRY/CATCH, so any server error, such as an existing Id 73,
                // reaches RunCommand. The step then returns false and the stored version stays at
                // 20, although the earlier inserts and the rename remain applied.
                cmdStr =
                    @"
        INSERT INTO [dbo].[MatrixControl] ([Id], [Description], [Enabled], [Updated]) VALUES (73, N'SIL Property and Casualty Renewal (PPR)', 1, 1)
        
";
                if (!RunCommand(cmdStr, CommandType.Text))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog { ErrorID = 3628, ErrorMessage = ex.Message }.WriteLogEntry();
                return false;
            }
            return true;
        }
    }
}
