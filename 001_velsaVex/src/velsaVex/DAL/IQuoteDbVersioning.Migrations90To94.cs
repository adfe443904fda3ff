/*
 * Runs the database schema and data migration steps that follow version 90, as private methods of
 * the partial versioning class, each one reporting success as a bool. Each step sends T-SQL
 * batches through RunCommand in a fixed order and stops with false as soon as a batch reports
 * failure. The version 90 and 93 steps also open an IQuoteContext to read data that decides which
 * further work runs. An exception in any step is written to the DataExchange log with a
 * step-specific ErrorID. In the version 94 step that still returns true; in the other steps it
 * returns false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Helper;

namespace velsaVex.DAL {
    public partial class IQuoteDbVersioning: IDisposable {
        /// <summary>
        /// Adds the acGuid column to iQuote.Accounts and copies its distinct values into the
        /// scratch table dbo.IQUOTE_SCRIPT_IDENTITY. It then compares those values with the GUID
        /// list held in a zipped resource and runs a conditional update for each value that the
        /// list lacks. Finally it drops acGuid again. Returns false if either of the first two
        /// batches fails, or after logging ErrorID 5316 on an exception.
        /// </summary>
        private bool MigrateFromVersion_90()
        {
            Boolean retval;
            String sql;

            try
            {
                // The sys.columns guard makes the batch safe to rerun, and NOT NULL DEFAULT
                // NEWID() gives every existing row its own fresh value when the column is added.
                sql = @"IF NOT EXISTS ( SELECT
                                            1
                                        FROM
                                            sys.columns
                                        WHERE
                                            Name = N'acGuid'
                                            AND Object_ID = Object_ID(N'iQuote.Accounts') ) BEGIN ALTER TABLE
                                                                                            [iQuote].[Accounts]
                                                                                        ADD
                                                                                            [acGuid] UNIQUEIDENTIFIER NOT NULL DEFAULT NEWID() END   ";
                if (RunCommand(sql, CommandType.Text))
                {

                    {
                        // The TRY/CATCH rolls back and swallows any error from the table creation,
                        // for example when the table already exists, so the batch itself does not
                        // fail. The guarded CREATE INDEX after the catch then adds the unique
                        // index if the table exists without it. DISTINCT keeps the insert from
                        // holding duplicates that would make the unique index fail.
                        sql = @"BEGIN try BEGIN TRANSACTION --PRINT 'ok'
CREATE TABLE dbo.IQUOTE_SCRIPT_IDENTITY(
	IDENTITY_VALUE uniqueidentifier null
)

INSERT INTO dbo.IQUOTE_SCRIPT_IDENTITY (IDENTITY_VALUE)  select distinct acGuid from iquote.Accounts 

Create UNIQUE index IDENTITY_VALUE_IDX on dbo.IQUOTE_SCRIPT_IDENTITY (IDENTITY_VALUE)  



COMMIT TRANSACTION END try BEGIN catch IF @@TRANCOUNT > 0 BEGIN ROLLBACK TRANSACTION
END END catch --checkcollist

IF OBJECT_ID(N'dbo.IQUOTE_SCRIPT_IDENTITY') IS NOT NULL AND NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IDENTITY_VALUE_IDX' AND object_id = OBJECT_ID(N'dbo.IQUOTE_SCRIPT_IDENTITY'))
CREATE UNIQUE INDEX IDENTITY_VALUE_IDX on dbo.IQUOTE_SCRIPT_IDENTITY (IDENTITY_VALUE)
";
                        // The reconciliation below runs only after the scratch table is in place;
                        // if this batch fails, the method returns false and acGuid is kept.
                        if (RunCommand(sql, CommandType.Text))
                        {
                            using (IQuoteContext ctx = new IQuoteContext(false, 300, null, null))
                            {
                                // Each line of the resource must parse as a GUID, otherwise
                                // Guid.Parse throws and the catch returns false. ToDictionary also
                                // throws if the same GUID appears on two lines. ToUpper only
                                // changes the text case and does not change the parsed value.
                                var lines = ZipUtils.ReadLinesFromZipBytes(Resource1.AllacciamentiAzure);
                                // The unique index on IDENTITY_VALUE keeps this ToDictionary free
                                // of duplicate keys.
                                var newids = ctx.Database.SqlQuery<Guid>("select IDENTITY_VALUE from dbo.IQUOTE_SCRIPT_IDENTITY")
                                .ToDictionary(x => x);
                                var oldids = lines
                                .Select(x => Guid.Parse(x.ToUpper())).ToDictionary(x => x);

                                // Keeps the values present in the scratch table but absent from
                                // the resource list, e.g. table {A, B, C} and resource {A, C} give
                                // [B].
                                var orphanids = (from dest in newids
                                                 where oldids.ContainsKey(dest.Key) == false
                                                 select (dest.Key)).ToList();

                                // The connection is reached through dynamic and opened by hand, so
                                // that the raw SqlCommand below can run on the context's
                                // connection.
                                dynamic connection = ctx.Database.Connection;
                                connection.Open();
                                // One command is built and prepared once, and only its parameter
                                // value changes inside the loop.
                                dynamic cmd1 = new SqlCommand { Connection = connection, CommandText = "" };
                                // The block runs only when no partner row has this identity and
                                // the client flag is 'N'. If the CLPRT subquery finds no row, the
                                // comparison yields NULL and the block is skipped. If the subquery
                                // finds more than one row, the batch raises an error, which ends
                                // in the catch below. Inside the block the scratch value is
                                // regenerated with NEWID() before it is written back to the
                                // Accounts rows holding the old identity.
                                string updateSql = @"if not exists (select 1 from PARTNER.v_Partners where CIDEN =@oldIdentity) 
                                and (select iquote_indirect_cliente from PARTNER.CLPRT where cliprt_guid =@oldIdentity) = 'N'
                                begin
                                select CIDEN into #partners from PARTNER.v_Partners where CIDEN  = @oldIdentity 
	                                update dbo.IQUOTE_SCRIPT_IDENTITY set IDENTITY_VALUE = NEWID()  where IDENTITY_VALUE = @oldIdentity
	                                update line set line.acGuid = ids.IDENTITY_VALUE from iQuote.Accounts line inner join dbo.IQUOTE_SCRIPT_IDENTITY ids on 
	                                line.acGuid = @oldIdentity
                                 end";
                                // A fixed-size UniqueIdentifier type is declared because Prepare
                                // needs an explicit type for each parameter.
                                var pguid = new SqlParameter("@oldIdentity", System.Data.SqlDbType.UniqueIdentifier);
                                cmd1.Parameters.Add(pguid);
                                cmd1.CommandText = updateSql;
                                cmd1.Prepare();
                                // Runs one round trip per orphan value, so an empty list means no
                                // updates are made.
                                foreach (var old in orphanids)
                                {
                                    cmd1.Parameters[0].Value = old;
                                    cmd1.ExecuteNonQuery();
                                }
                            }

                            // The column is dropped only if it still exists and the scratch table
                            // holds at least one row, so an empty scratch table leaves acGuid in
                            // place.
                            sql = @"IF EXISTS ( SELECT
                                                1
                                            FROM
                                                sys.columns
                                            WHERE
                                                Name = N'acGuid'
                                                AND Object_ID = Object_ID(N'iQuote.Accounts') ) AND EXISTS ( SELECT
                                                                                                                    1
                                                                                                                FROM
                                                                                                                    dbo.IQUOTE_SCRIPT_IDENTITY ) BEGIN ALTER TABLE
                                                                                                                                                    [iQuote].[Accounts] DROP COLUMN acGuid END ";

                            // The result of RunCommand is ignored here, so a failed drop still
                            // lets the method return true.
                            RunCommand(sql, CommandType.Text);

                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else {
                    return false;
                }
                retval = true;
            }
            catch (Exception ex)
            {
                new DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 5316,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return false;
            }
            return retval;
        }
        /// <summary>
        /// Fills guid_riferimento, sets vendita_acquisto to 'A' and clears data_salvataggio on
        /// favourites rows for one fixed brand GUID, all in a single transaction. The first update
        /// handles 32-character user IDs by matching 'BO_CC_' plus the userid to avsCliente in
        /// Accounts. The second update matches 'BO_CF_' plus the userid to a login and takes abGuid
        /// from the linked address book entry. ISNULL keeps any value that is already set.
        /// </summary>
        private bool MigrateFromVersion_91()
        {
            String sql;

            try
            {

                sql = @"
declare @flag bit = 0
declare @location varchar(500) ='NN'
begin try
begin transaction
set @location = 'select account'

update vdi set 
vendita_acquisto = 'A',
guid_riferimento=isnull(guid_riferimento, acGuid),
data_salvataggio = ''
from CONFIG.preferiti_definizione vdi
left join iQuote.Accounts  on
CONCAT('BO_CC_',vdi.userid) = avsCliente
where vdi.defaultBrandGuid =  '946FF3CE-D199-4019-A818-03165F36AB88'
and vendita_acquisto  =  'A'
AND len(vdi.userid)= 32


set @location = 'select users'
update vdi set 
vendita_acquisto = 'A',
guid_riferimento=isnull(guid_riferimento,AddressBook.abGuid),
data_salvataggio = ''
from CONFIG.preferiti_definizione vdi
left join Users.Logins on
CONCAT('BO_CF_',vdi.userid) = Logins.lgID 
left join iQuote.AddressBook on LoginID = lgGuid
WHERE vdi.defaultBrandGuid = '946FF3CE-D199-4019-A818-03165F36AB88'
and vendita_acquisto = 'A'


set @location = 'updat commit'
  commit transaction
end try

begin catch

IF @@TRANCOUNT > 0
    ROLLBACK TRANSACTION;

set @flag =1
print @location;
end catch 
";
                // The SQL CATCH rolls back and only prints @location, so an error inside the
                // transaction does not fail the batch. Only a failure that RunCommand reports
                // leads to false here.
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                return true;
            }

            catch (Exception ex)

            {
                new DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 5405,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return false;
            }
        }
        /// <summary>
        /// Remaps one price adjustment code, then creates seven nonclustered indexes one after
        /// another and stops at the first batch that fails. The CREATE INDEX statements have no
        /// existence guards, and SQL Server rejects an index whose name already exists on the same
        /// table, so a rerun would fail at the first index.
        /// </summary>
        private bool MigrateFromVersion_92()
        {
            String sql;

            try
            {

                sql = @"update ALLACCESS.priceadjustment set pa_using_code ='POINT_NET_PRICE' where code = 'POINT_BUY'
-- caught user value not existing
";
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = @"

CREATE NONCLUSTERED INDEX IX_WC_RICARICADEFAULT ON [WebCredit].[RicaricaDetail]
(
	[RicaricaDefaultGuid] ASC
)
INCLUDE([RicaricaDetailGuid],[RicaricaCreditGuid]) 
";
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = @"

CREATE NONCLUSTERED INDEX IX_ORDERITEMDETAIL ON [iQuote].[OrderItemDetail]
(
	[LocationOrderGuid] ASC
)
INCLUDE([LocationGuid]) 
";
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                sql = @"

CREATE NONCLUSTERED INDEX IX_ORDERITEMGUID ON [iQuote].[OrderItemDetail]
(
	[OrderItemGuid] ASC
)
INCLUDE([LocationDetailGuid],[LocationGuid]) 
";
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                // The name ix_guid_deleted is reused on Accounts, AddressBook and Preventivi,
                // which is allowed because index names only need to be unique within a table.
                sql = @"
CREATE NONCLUSTERED INDEX [ix_guid_deleted] ON [iQuote].[Accounts]
(
	[avsGuid] ASC,
	[avsDeleted] ASC
)
INCLUDE([avsID],[avsSchedaCliente],[avsCliente])
";
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                // The WHERE clause makes this a filtered index that covers only rows with
                // abDeleted = 'N'.
                sql = @"
CREATE NONCLUSTERED INDEX [ix_guid_deleted] ON [iQuote].[AddressBook]
(
	[abGuid] ASC,
	[abDeleted] ASC
)
INCLUDE([abAccountGuid],[abID],[abInIndirizzo],[abSchedaPrincipale],[abAddressType],[abRagioneSociale],[abCognome],[abNome])
WHERE ([abDeleted]='N')
";
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }

                // This is also a filtered index, limited to rows with prvDeleted = 'N'.
                sql = @"
CREATE NONCLUSTERED INDEX [ix_guid_deleted] ON [iQuote].[Preventivi]
(
	[prvGuid] ASC,
	[prvDeleted] ASC
)
INCLUDE([prvCustomerGuid])
WHERE ([prvDeleted]='N')
";
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }
                sql = @"
CREATE NONCLUSTERED INDEX [IX_DEALERSTHREE] ON [iQuote].[Dealers]
(
	[IdDealer] ASC,
	[LinkedTo2Guid] ASC,
	[LinkedTo3Guid] ASC
)
INCLUDE([AccountGuid]) 
";
                if (!RunCommand(sql, CommandType.Text))
                {
                    return false;
                }
            }

                catch (Exception ex)

                {
                    new DataExchange.DataExchangeWriteLog
                    {
                        ErrorID = 5316,
                        ErrorMessage = ex.Message
                    }.WriteLogEntry();
                    return false;
                }

                return true;
        }

        /// <summary>
        /// Runs a batch that holds only a header comment, then creates the AccessPointNotification
        /// table and fixes one dashboard entry's URL. After that it renames a brand code in Brands,
        /// BrandsModelsVersions and Models, unless a brand with the target description already
        /// exists. Each step runs only if the one before it succeeded.
        /// </summary>
        private bool MigrateFromVersion_93()
        {
            String sql;

            try
            {
                sql = @"
/*
20250407001128
17855fda-2e2f-45fd-9b04-7279c3f1badf
Allow users to have multiple PLC Access points on the account
Milestone: 10 update 3x
Version: 9
Depends on: 94c506dd-cd1b-dfeb-4b51-b5874eefbc28
*/ 
";
                if (RunCommand(sql, CommandType.Text))
                {
                    // There is no existence guard on this table, so it is created once and a rerun
                    // of this batch fails.
                    sql = @"
Create Table [Iquote].[AccessPointNotification]
    (
      [Iquote].[AccessPointNotification].[apnGuid]                     UNIQUEIDENTIFIER  NOT NULL ,
      [Iquote].[AccessPointNotification].[apNotificationType]             varchar(32)        NOT NULL ,
      [Iquote].[AccessPointNotification].[apdLocUserID]             varchar(128)       NOT NULL ,
      [Iquote].[AccessPointNotification].[apDaysBeforeEvent]             DateTime          NULL 


    ) ON [PRIMARY];
                    ";
                    if (RunCommand(sql, CommandType.Text))
                    {
                        // The WHERE clause matches the exact old JSON text and the code
                        // 'serieswhite'. The two texts differ only by the /Endpoints segment in
                        // _data, so once a row is updated it no longer matches and the statement
                        // does nothing on a rerun. The doubled quotes in the verbatim string
                        // become single double-quote characters in the SQL.
                        sql = @"
Update data.DashboardElements set urlJSON = '{
	""description"": ""Lista No&Lista aggiornata di tutte le versioni"",
	""view"": {
		""_data"": ""Apps/iQuotePanel/API/Authenticated/V2/Endpoints/Dasboard/trackingNoListino.api"",
		""_group"": ""iQuote.GuidIndirizzi"",
		""_options"": {
			""label"": {
				""content"": ""Associazioni Permessi""
			},
			""type"": ""route""
		}
	}
}' WHERE [urlJSON] = '{
	""description"": ""Lista No&Lista aggiornata di tutte le versioni"",
	""view"": {
		""_data"": ""Apps/iQuotePanel/API/Authenticated/V2/Dasboard/trackingNoListino.api"",
		""_group"": ""iQuote.GuidIndirizzi"",
		""_options"": {
			""label"": {
				""content"": ""Associazioni Permessi""
			},
			""type"": ""route""
		}
	}
}' and codice = 'serieswhite';
";
                        if (RunCommand(sql, CommandType.Text))
                        {
                            bool brandUpdateRequired = true;
                            using (IQuoteContext ctx = new IQuoteContext(false, 300, null, null))
                            {
                                // The description is compared case-insensitively. Finding a
                                // matching brand means the rename has already been applied, so the
                                // step ends with true without running any update.
                                if (ctx.Brands.Any(x => x.Descrizione.Equals("FERRARI SPORT & VISION", StringComparison.OrdinalIgnoreCase)))
                                {
                                    brandUpdateRequired = false;
                                }
                            }
                            if (brandUpdateRequired)
                            {
                                // Brands is renamed first, and then the two tables that refer to
                                // the old code. Any of these updates that fails returns false and
                                // leaves the later ones unrun.
                                sql = @"Update Iquote.Brands set 
        BrandCode = 'FERRARI_SV', Descrizione = 'FERRARI SPORT & VISION' 
	where BrandCode = 'FERRARI_LUX'";
                                if (RunCommand(sql, CommandType.Text))
                                {
                                    sql = @"Update Iquote.BrandsModelsVersions set 
        BrandModelCode = 'FERRARI_SV' 
	where BrandModelCode = 'FERRARI_LUX'
";
                                    if (RunCommand(sql, CommandType.Text))
                                    {
                                        sql = @"Update Iquote.Models set 
        ModelBrandCode = 'FERRARI_SV' 
	where ModelBrandCode = 'FERRARI_LUX'
";
                                        if (RunCommand(sql, CommandType.Text))
                                            return true;
                                        else
                                            return false;
                                    }
                                    else
                                        return false;
                                }
                                else
                                    return false;
                            }
                            else
                                return true;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)

            {
                new DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 5516,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return false;
            }
        }
        /// <summary>
        /// Runs a batch that holds only a header comment and ignores its result. The method returns
        /// true in every case, even after logging ErrorID 5405 when an exception occurs.
        /// </summary>
        private bool MigrateFromVersion_94()
        {
            String sql;

            try
            {
                sql = @"
/*
20250627094810
38ac6bf4-c86b-4765-a86b-6e1b69c5b482
Corrette viste per allineamento SAP
Milestone: 10 update 3x
Version: 3
Depends on: 17855fda-2e2f-45fd-9b04-7279c3f1badf
*/ 
";
                RunCommand(sql, CommandType.Text);
                return true;
            }
            catch (Exception ex)

            {
                new DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 5405,
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
                return true;
            }
        }
    }
}
