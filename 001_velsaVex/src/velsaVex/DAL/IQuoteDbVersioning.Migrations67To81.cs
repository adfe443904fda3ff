/*
 * Numbered database migration steps, MigrateFromVersion_67 through MigrateFromVersion_81, each
 * returning true on success and false on failure. Most steps run a fixed sequence of SQL
 * statements through RunCommand and stop at the first one that reports false, so statements that
 * already ran stay applied. The SQL is either inline text passed through H.HC or text fetched from
 * ResourceStrings.StringTable by number. Step 67 also renames data folders on disk, steps 74 and
 * 75 call OffertaTestataController.SyncOfferte, and step 79 posts a log record before clearing the
 * offer cache. Each step catches any exception, logs it with an ErrorID through
 * DataExchangeWriteLog, and returns false.
 */
using ArticleImport;
using DocumentFormat.OpenXml.Spreadsheet;
using velsaVex.Clients;
using velsaVex.Controllers;
using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Web;

namespace velsaVex.DAL
{
    public partial class IQuoteDbVersioning : IDisposable
    {
        /// <summary>
        /// Adds text columns to the agent reserve, agent request and offer header tables, then adds
        /// a "P_" prefix to every subfolder under four data folders. A false return from any ALTER
        /// ends the step before the folders are touched. An exception from the file system also
        /// ends it, and folders already renamed by then stay renamed.
        /// </summary>
        private bool MigrateFromVersion_67()
        {
            try
            {
                //SEGNALAZIONI
                if (!RunCommand(H.HC("ALTER TABLE [dbo].[AgentReserve] ADD [DetText] [nvarchar](max) null"), CommandType.Text)) return false;
                // Each ADD is its own RunCommand call so that a failure can be tied to one column.
                // Running the step again after a partial run fails on the first column that
                // already exists, because SQL Server rejects adding a duplicate column.
                if (!RunCommand(H.HC("ALTER TABLE [dbo].[AgentReserve] ADD [OfferDescription] [nvarchar](max) null"), CommandType.Text)) return false;
                if (!RunCommand(H.HC("ALTER TABLE [dbo].[AgentRequest] ADD [DetText] [nvarchar](max) null"), CommandType.Text)) return false;

                // DisableSync is added as a nullable bit, so existing offer header rows get NULL
                // rather than a default value.
                if (!RunCommand(H.HC("ALTER TABLE [dbo].[OffertaTestata] ADD [DisableSync] [bit] null;"), CommandType.Text)) return false;
                //PRICING NORMATIVE
                string strPath = @"CostantiBackoffice.DefaultDirData";
                // ORDER BY DateFrom with TOP 1 picks the validity period that starts earliest, and
                // only that row's Path is used as the base folder for all four renames.
                DataTable ptab = QueryTable(H.HC("SELECT TOP 1 [Path] FROM ValidityPeriodForPriceBook ORDER BY DateFrom"));
                // With a null table or no rows, strPath keeps its initial literal value. If the
                // row exists but Path is DBNull, Field<string> returns null and Path.Combine then
                // throws; the catch below turns that into a false return.
                if (ptab != null)
                {
                    if (ptab.Rows.Count > 0)
                    {
                        strPath = ptab.Rows[0].Field<string>("Path");
                    }
                }
                //Mi sposto nelle cartelle period
                string strDir = Path.Combine(strPath, "AR_400");
                // These three folders and the AR_400 folder above get identical treatment in the
                // four blocks below: only their direct children are renamed, never deeper levels.
                string strDirOfferRoles = Path.Combine(strPath, "OfferRolesChange");
                string strDirPeriods = Path.Combine(strPath, "Periods");
                string strOfferVars = Path.Combine(strPath, "OfferVariables");
                // A missing folder is skipped silently, so an installation without one of these
                // folders still migrates.
                if (Directory.Exists(strDir))
                {
                    // Enumera tutte le directory nella directory corrente
                    string[] directories = Directory.GetDirectories(strDir, "*", SearchOption.TopDirectoryOnly);

                    // Itera attraverso ciascuna directory
                    foreach (string dir in directories)
                    {
                        DirectoryInfo oDir = new DirectoryInfo(dir);
                        // The prefix check ignores case, so a folder named "p_Spring" is left
                        // alone, while "Spring" becomes "P_Spring". This check also makes a rerun
                        // rename only the folders that are still missing the prefix.
                        if (!(oDir.Name.StartsWith("P_", StringComparison.OrdinalIgnoreCase)))
                        {
                            //Rinomino
                            string newDirName = Path.Combine(oDir.Parent.FullName, "P_" + oDir.Name);
                            // Directory.Move throws an IOException when the target already exists.
                            // For example, if both "Spring" and "P_Spring" exist, the step ends in
                            // the catch after any earlier renames are done.
                            Directory.Move(dir, newDirName);
                        }
                    }

                }
                if (Directory.Exists(strDirOfferRoles))
                {
                    // Enumera tutte le directory nella directory corrente
                    string[] directories = Directory.GetDirectories(strDirOfferRoles, "*", SearchOption.TopDirectoryOnly);

                    // Itera attraverso ciascuna directory
                    foreach (string dir in directories)
                    {
                        DirectoryInfo oDir = new DirectoryInfo(dir);
                        if (!(oDir.Name.StartsWith("P_", StringComparison.OrdinalIgnoreCase)))
                        {
                            //Rinomino
                            string newDirName = Path.Combine(oDir.Parent.FullName, "P_" + oDir.Name);
                            Directory.Move(dir, newDirName);
                        }
                    }

                }
                if (Directory.Exists(strDirPeriods))
                {
                    // Enumera tutte le directory nella directory corrente
                    string[] directories = Directory.GetDirectories(strDirPeriods, "*", SearchOption.TopDirectoryOnly);

                    // Itera attraverso ciascuna directory
                    foreach (string dir in directories)
                    {
                        DirectoryInfo oDir = new DirectoryInfo(dir);
                        if (!(oDir.Name.StartsWith("P_", StringComparison.OrdinalIgnoreCase)))
                        {
                            //Rinomino
                            string newDirName = Path.Combine(oDir.Parent.FullName, "P_" + oDir.Name);
                            Directory.Move(dir, newDirName);
                        }
                    }

                }
                if (Directory.Exists(strOfferVars))
                {
                    // Enumera tutte le directory nella directory corrente
                    string[] directories = Directory.GetDirectories(strOfferVars, "*", SearchOption.TopDirectoryOnly);

                    // Itera attraverso ciascuna directory
                    foreach (string dir in directories)
                    {
                        DirectoryInfo oDir = new DirectoryInfo(dir);
                        if (!(oDir.Name.StartsWith("P_", StringComparison.OrdinalIgnoreCase)))
                        {
                            //Rinomino
                            string newDirName = Path.Combine(oDir.Parent.FullName, "P_" + oDir.Name);
                            Directory.Move(dir, newDirName);
                        }
                    }

                }
                
                // True is returned even when none of the four folders exist, because the renames
                // are optional.
                return true;

               
            }
            catch (Exception objEx)
            {
                // ErrorID 4294 is shared with step 68, so the message text is what tells their log
                // entries apart.
                new DataExchangeWriteLog()
                {
                    ErrorID = 4294,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Adds CodiceFiliale to the validity periods and copies ExpressID into it, then runs four
        /// statements from the resource table in order.
        /// </summary>
        private bool MigrateFromVersion_68()
        {
            try
            {
                // The column is added in its own RunCommand call, before the UPDATE that writes to
                // it. SQL Server would reject a batch that references a column the same batch
                // creates.
                if (!RunCommand(H.HC("ALTER TABLE [dbo].[ValidityPeriodForPriceBook] ADD [CodiceFiliale] nvarchar(100) null"), CommandType.Text)) return false;
                // The UPDATE has no WHERE clause, so every existing row gets its CodiceFiliale
                // overwritten with that row's ExpressID, including rows where ExpressID is NULL.
                if (!RunCommand(H.HC("UPDATE [dbo].[ValidityPeriodForPriceBook]  SET CodiceFiliale=ExpressID"), CommandType.Text)) return false;
                // The four statements from the resource table run strictly in this order. The
                // first one that fails stops the rest.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(253244), CommandType.Text)) return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(253592), CommandType.Text)) return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(253792), CommandType.Text)) return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(254144), CommandType.Text)) return false;
                return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 4294,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Registers one page-mode row with MODEID 1010 and DEFAULTMODE 1.
        /// </summary>
        private bool MigrateFromVersion_69()
        {
            try
            {

                // The INSERT has no existence check. Whether a second run fails depends on the
                // keys defined on IXNEZO_ES_PAGE_MODES.
                if (!RunCommand(H.HC($"INSERT INTO IXNEZO_ES_PAGE_MODES (MODEID, MODEKEY, DEFAULTMODE) VALUES (1010, 'MANAGER_IQUOTECIP_DASHBOARD', 1)"), CommandType.Text)) return false;


                return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 4921,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Adds the nullable BlockHistory flag to the validity periods. Existing rows get NULL.
        /// </summary>
        private bool MigrateFromVersion_70()
        {
            try
            {
                //G3-24
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[ValidityPeriodForPriceBook] ADD BlockHistory bit Null"), CommandType.Text)) return false;

                return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 4922,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Adds two group columns to internal users, then makes PelrizaUserId unique.
        /// </summary>
        private bool MigrateFromVersion_71()
        {
            try
            {
                // The two group columns are added before the constraint, so a failing constraint
                // still leaves these columns in place.
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD GroupForOfferInProgress varchar(100) null"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD GroupForOfferComplete varchar(100) null"), CommandType.Text)) return false;
                // The constraint cannot be created if existing rows share a PelrizaUserId,
                // including more than one NULL, since a SQL Server UNIQUE constraint allows a
                // single NULL. Either way the step returns false.
                if (!RunCommand(H.HC($"ALTER TABLE IXNEZO_ES_INTERNAL_USERS ADD CONSTRAINT IX_PelrizaUserId UNIQUE NONCLUSTERED (PelrizaUserId)"), CommandType.Text)) return false;
                return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 4922,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Adds the IsParked flag to offer headers and seven nullable Show* display flags to
        /// internal users.
        /// </summary>
        private bool MigrateFromVersion_72()
        {
            try
            {
                // All eight columns are nullable bits, so no existing row needs a value and the
                // ALTERs do not rewrite data.
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaTestata] ADD [IsParked] bit null;"), CommandType.Text)) return false;
                //Configurazioni portafogliatore
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD ShowWallet bit null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD ShowOfferPackage bit null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD ShowAgents bit null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD ShowOfferName bit null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD ShowOfferLabel bit null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD ShowGlobalProjectAmount bit null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD ShowLastOfferDate bit null;"), CommandType.Text)) return false;

                return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 4922,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Adds five free-text note columns to offer headers, then runs one statement from the
        /// resource table once all five exist.
        /// </summary>
        private bool MigrateFromVersion_73()
        {
            try
            {
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaTestata] ADD [PlatformNote] nvarchar(max) null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaTestata] ADD [SchemeNote] nvarchar(max) null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaTestata] ADD [RelationshipsNote] nvarchar(max) null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaTestata] ADD [InsertionPhaseNote] nvarchar(max) null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaTestata] ADD [OfferPackageNote] nvarchar(max) null;"), CommandType.Text)) return false;
                // This statement runs last, once every note column is in place.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(261730), CommandType.Text)) return false;


                return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 4922,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Performs no schema change; the step only runs SyncOfferte over the offers. The step
        /// fails only if that call throws, because nothing here checks a result from it.
        /// </summary>
        private bool MigrateFromVersion_74()
        {
            try
            {
                // The nested using statements dispose the controller first and the context after
                // it, so the controller never outlives the context it was built on.
                using (IQuoteContext objContext = new IQuoteContext(false))
                using (OffertaTestataController objController = new OffertaTestataController(objContext))
                {
                    // The arguments are passed as literals, null followed by two false flags. Any
                    // exception from the call reaches the outer catch and is logged with ErrorID
                    // 4982.
                    objController.SyncOfferte(null, false, false);


                }

                return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 4982,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Adds ordering, visibility, editing and menu columns to the offer variable and price
        /// tables, runs a resource statement, and calls SyncOfferte. It then fills
        /// VisibleOnWorkingPeriod on prices and runs three more resource statements.
        /// </summary>
        private bool MigrateFromVersion_75()
        {
            try
            {
                // VisibleOnWorkingPeriod is added to both OffertaVariabili and OffertaPrezzi, but
                // the backfill further down covers only OffertaPrezzi.
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [VisibleOnWorkingPeriod] bit null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaPrezzi] ADD [VisibleOnWorkingPeriod] bit null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaPrezzi] ADD [SortIndex] int null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaPrezzi] ADD [SubSortIndex] int null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaPrezzi] ADD [ResultVisibility] int null;"), CommandType.Text)) return false;

                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [SortIndex] int null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [SubSortIndex] int null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [Visible] bit null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [Editable] bit null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [MenuKey] varchar(20) null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [MenuTitle] varchar(20) null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [MenuLinkToTabs] varchar(max) null;"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [MenuLinkToActions] varchar(max) null;"), CommandType.Text)) return false;
                // This resource statement runs after all eleven columns exist and before
                // SyncOfferte, so the sync sees both the new columns and whatever this statement
                // changed.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(265481), CommandType.Text)) return false;

				
				//Ricalcolo cache offerte
				using (IQuoteContext objContext = new IQuoteContext(false))
				using (OffertaTestataController objController = new OffertaTestataController(objContext))
				{
					// The sync here runs the same call as step 74, this time against the schema
					// with the new columns. An exception from it goes to the outer catch with
					// ErrorID 4985.
					objController.SyncOfferte(null, false, false);


				}
				// Only rows still NULL get 1, so a price row that already holds 0 or 1 keeps its
				// value, whichever step wrote it.
				if (!RunCommand(H.HC($"UPDATE [dbo].[OffertaPrezzi] SET VisibleOnWorkingPeriod=1 WHERE VisibleOnWorkingPeriod IS NULL"), CommandType.Text)) return false;
				// The result of this statement and of the one two lines below is ignored, so their
				// failure does not stop the step. The statement between them still stops the step
				// when it fails.
				RunCommand(ResourceStrings.StringTable.GetParameterName(265862), CommandType.Text);
				if (!RunCommand(ResourceStrings.StringTable.GetParameterName(266232), CommandType.Text)) return false;
				RunCommand(ResourceStrings.StringTable.GetParameterName(266490), CommandType.Text);
                
                



                return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 4985,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Changes the type and length of two ExportConditioningInfo columns, then replaces a
        /// ConfID of '-' with NULL.
        /// </summary>
        private bool MigrateFromVersion_76()
        {
            try
            {
                // Both columns become nullable varchar. Shortening a column fails in SQL Server if
                // existing data would be truncated, and that failure returns false here.
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[ExportConditioningInfo]  ALTER COLUMN [Description] varchar(200) null"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[ExportConditioningInfo]  ALTER COLUMN [InfoText] varchar(1000) null"), CommandType.Text)) return false;

                // Rows whose ConfID is NULL give NULL for ConfID + '' and so never match. SQL
                // Server pads strings when comparing, so '- ' matches as well as '-'. The result
                // is ignored, so this cleanup cannot make the step fail.
                RunCommand(H.HC($"UPDATE [dbo].[ExportConditioningInfo] SET ConfID = NULL WHERE ConfID + '' = '-'"), CommandType.Text);                
                return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 5035,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Adds three role and section columns to internal users. Every result is ignored, so the
        /// step returns true even if, for example, the columns already exist.
        /// </summary>
        private bool MigrateFromVersion_77()
        {
            try
            {
                // Each ALTER runs on its own call, so a failure on one does not keep the other two
                // from being tried.
                RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD [RoleValue] varchar(20) null"), CommandType.Text);
                RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD [RoleDescription] varchar(50) null"), CommandType.Text);
                RunCommand(H.HC($"ALTER TABLE [dbo].[IXNEZO_ES_INTERNAL_USERS] ADD [Section] varchar(50) null"), CommandType.Text);
                return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 5052,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Adds a menu tab title and four menu image columns to offer variables, then runs one
        /// statement from the resource table.
        /// </summary>
        private bool MigrateFromVersion_78()
        {
            try
            {
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [MenuTabTitle] nvarchar(100) null"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [MenuImgTab0] varchar(1000) null"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [MenuImgTab1] varchar(1000) null"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [MenuImgTab2] varchar(1000) null"), CommandType.Text)) return false;
                if (!RunCommand(H.HC($"ALTER TABLE [dbo].[OffertaVariabili] ADD [MenuImgTab3] varchar(1000) null"), CommandType.Text)) return false;
                // This statement runs after all five columns have been added.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(270032), CommandType.Text)) return false;

                return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 5060,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Reads one payment-method value and sends it in a log record, then empties Cache_Offers,
        /// drops ExportConditioningInfo, and runs two statements from the resource table.
        /// </summary>
        private bool MigrateFromVersion_79()
        {
            try
            {
                // This inner try makes the payment-method read and the log send optional: its
                // exceptions are logged with ErrorID 5079 and the step continues with the cleanup.
                try
                {
                    using (IQuoteContext objContext = new IQuoteContext(false))
                    {
                        // The inner query takes the first product by PRODUCT_ORDERIDX that has an
                        // offer link, and turns missing payment methods into 0 with ISNULL. The
                        // CASE prefers the life value when it is 1 to 4, then the non-life value:
                        // life 2 and non-life 3 gives 2, and life 0 and non-life 3 gives 3. If
                        // neither value is in range, the CASE gives NULL. With no rows at all,
                        // FirstOrDefault gives 0.
                        int currentPaymentMethod = objContext.Database.SqlQuery<int>(H.HC($"Select TOP 1 CAST(CASE WHEN LifePaymentType IN (1,2,3,4) THEN LifePaymentType WHEN NonLifePaymentType IN(1, 2, 3, 4) THEN NonLifePaymentType END As int) As paymentMethod From (SELECT TOP 1 ISNULL(TO1.PaymentMethod, 0) As LifePaymentType,ISNULL(TO2.PaymentMethod, 0) As NonLifePaymentType FROM CONF_PRODUCTS as CP LEFT JOIN OffertaPolizze As OP ON OP.ProductID=CP.PRODUCT_ID AND OP.PolizzaID IS NULL AND OP.OffertaID = '|CODOFFERTA|' LEFT JOIN OffertaTestata As TO1 ON TO1.Id=OP.OffertaLifeID LEFT JOIN OffertaTestata As TO2 On TO2.Id=OP.OffertaNonLifeID WHERE OP.OffertaLifeID IS NOT NULL OR OP.OffertaNonLifeID IS NOT NULL Order By CP.PRODUCT_ORDERIDX")).FirstOrDefault();
                        velsaVex.Models.Log mypLog = new velsaVex.Models.Log();
                        mypLog.LogType = velsaVex.Models.TipoLog.PrezziDuplicati;
                        mypLog.LogElement = new velsaVex.Models.LogElement();
                        mypLog.LogElement.IntValue = currentPaymentMethod;
                        // BoolValue records whether a payment method in range was found. A value
                        // of 0 from the empty-result case gives false, and 1 to 4 gives true.
                        if (currentPaymentMethod > 0)
                        {
                            mypLog.LogElement.BoolValue = true;
                        }
                        else
                        {
                            mypLog.LogElement.BoolValue = false;
                        }
                        // The log record is sent only when the context has a group user, using the
                        // group credentials. Otherwise the computed value is discarded.
                        if (!string.IsNullOrEmpty(objContext.GroupUser))
                        {
                            velsaVex.Clients.GenericClient objClient = new velsaVex.Clients.GenericClient(objContext.GroupUser, objContext.GroupPassword);
                            // WriteLogError returns a task that is kept in a local variable. The
                            // method goes on without waiting for it, so errors from the send never
                            // reach the catch below.
                            var objLogTask = objClient.WriteLogError(mypLog);
                        }
                    }
                }
                catch (Exception objEx)
                {
                    // A failure here is only logged. Execution falls through to the cache cleanup
                    // and schema changes that follow.
                    new DataExchangeWriteLog()
                    {
                        ErrorID = 5079,
                        ErrorMessage = objEx.Message
                    }.WriteLogEntry();
                }
                //Pulizia della cache delle offerte
                RunCommand(H.HC($"DELETE FROM Cache_Offers WHERE 1=1"), CommandType.Text);
                //fine pulizia della cache delle offerte
                if (!RunCommand(H.HC($"drop table if exists [dbo].[ExportConditioningInfo]"), CommandType.Text)) return false;
                // These two statements run after ExportConditioningInfo is dropped, in this order.
                // The first failure returns false.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(272227), CommandType.Text)) return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(272328), CommandType.Text)) return false;
				return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 5077,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Runs six statements from the resource table in order and stops at the first one that
        /// reports false. Statements that already succeeded stay applied.
        /// </summary>
        private bool MigrateFromVersion_80()
        {
            try
            {
                // The order of these six calls is the order in which the statements reach the
                // database.
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(272423), CommandType.Text)) return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(273871), CommandType.Text)) return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(274025), CommandType.Text)) return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(274353), CommandType.Text)) return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(274535), CommandType.Text)) return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(274883), CommandType.Text)) return false;
				return true;
            }
            catch (Exception objEx)
            {
                new DataExchangeWriteLog()
                {
                    ErrorID = 5090,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
        /// <summary>
        /// Runs two statements from the resource table in order, stopping at the first failure.
        /// </summary>
        private bool MigrateFromVersion_81()
        {
            try
            {
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(275075), CommandType.Text)) return false;
                if (!RunCommand(ResourceStrings.StringTable.GetParameterName(275231), CommandType.Text)) return false;
                return true;
            }
            catch (Exception objEx)
            {
                // ErrorID 5090 is the same as in step 80, so the log message text is what tells
                // the two steps apart.
                new DataExchangeWriteLog()
                {
                    ErrorID = 5090,
                    ErrorMessage = objEx.Message
                }.WriteLogEntry();
                return false;

            }

        }
    }
}
