/*
 * Serves admin messages over Web API on top of the generic ControllerBase, with soft deletion by
 * default. CanSoftDelete returns the negation of the public IsHardDelete field, and SoftDelete
 * keeps the row but sets its Status to Stato.Cancellato, which the read methods then filter out.
 * Each endpoint catches its own exceptions, writes a DataExchangeWriteLog entry with a fixed
 * ErrorID, and usually returns HTTP 500 carrying that same ID. GetActiveMessages first copies
 * messages from AdminMessageClient into the local database when the server is not ApiceServer. It
 * then returns the unexpired messages, plus generated warnings about database size and database
 * version.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;
using System.Web.Http;
using velsaVex.Clients;
using velsaVex.DataExchange;
using System.Threading.Tasks;
using velsaVex.Enums;



namespace velsaVex.Controllers
{
    public class AdminMessageController : ControllerBase<AdminMessage>
    {
        public AdminMessageController()
        {
        }

        public AdminMessageController(string tenantName) : base(tenantName)
        {
        }

        public AdminMessageController(DAL.IQuoteContext db) : base(db)
        {
        }

        /// <summary>
        /// Defaults to false, so deletes are soft unless a caller sets this field before the base
        /// class asks CanSoftDelete.
        /// </summary>
        public bool IsHardDelete;
        public override bool CanSoftDelete()
        {
            try
            {
                return !IsHardDelete;
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog()
                {
                    ErrorID = 3097,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                return false;
            }
        }

        /// <summary>
        /// Returns 404 when no record has the id; otherwise only the Status changes and is saved,
        /// and the updated record is returned.
        /// </summary>
        protected override IHttpActionResult SoftDelete(Guid id)
        {
            try
            {
                var record = db.AdminMessages.FirstOrDefault(x => x.Id == id);
                if (record == null) return NotFound();
                record.Status = Stato.Cancellato;
                db.SaveChanges();
            return Ok(record);
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog log = new DataExchangeWriteLog()
                {
                    ErrorID = 3098,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                return Content(System.Net.HttpStatusCode.InternalServerError, 3098);
            }
        }

        /// <summary>
        /// Returns every row, cancelled and system ones included, with no filtering; on an
        /// exception it logs and returns null, so callers must handle a null query.
        /// </summary>
        public override IQueryable<AdminMessage> GetRecords()
        {
            try
            {
                return db.AdminMessages.AsQueryable();
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog()
                {
                    ErrorID = 2929,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                return null;
            }
        }

        /// <summary>
        /// The id argument is not used; only the record reaches the base _PostRecord.
        /// </summary>
        public IHttpActionResult PostAdminMessage(Guid id, AdminMessage record)
        {
            try
            {
                return _PostRecord(record);
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog()
                {
                    ErrorID = 2930,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                return Content(System.Net.HttpStatusCode.InternalServerError, 2930);
            }
        }

        /// <summary>
        /// Passes both id and record to the base _PutRecord, which decides how they are matched.
        /// </summary>
        public IHttpActionResult PutAdminMessage(Guid id, AdminMessage record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                var log = new DataExchangeWriteLog()
                {
                    ErrorID = 2931,
                    ErrorMessage = ex.Message
                };
                log.WriteLogEntry();
                return Content(System.Net.HttpStatusCode.InternalServerError, 2931);
            }
        }

        /// <summary>
        /// On servers other than ApiceServer, system messages are hidden as well as cancelled ones;
        /// on ApiceServer only cancelled ones are hidden. No date range is applied here.
        /// </summary>
        internal List<AdminMessage> GetVisibleMessages()
        {
            if (DAL.IQuoteContext.TipoServer != TipoServer.ApiceServer)
            {
                return db.AdminMessages.Where(x => !x.IsSystem && x.Status != Stato.Cancellato).ToList();
            }
            return db.AdminMessages.Where(x => x.Status != Stato.Cancellato).ToList();
        }

        /// <summary>
        /// Receives the single row read from the sysfiles query in GetActiveMessages.
        /// </summary>
        private class DatabaseSizeInfo
        {
            public decimal Size { get; set; }
            public int MajorVersion { get; set; }
        }

        [HttpGet]
        [Route("api/AdminMessage/GetActiveMessages")]
        public async Task<List<AdminMessage>> GetActiveMessages()
        {
            try
            {
                // Stays null on ApiceServer, so the copy step below is skipped there.
                List<AdminMessage> lst=null;
                if (DAL.IQuoteContext.TipoServer != TipoServer.ApiceServer)
                {
                    lst = await new AdminMessageClient(this.db.GroupUser, this.db.GroupPassword).GetActiveMessage();
                }
                if (lst != null)
                {
                    // Local ids are read once into memory and each remote message is checked
                    // against that list; for example, with 3 remote messages of which 1 is already
                    // local, the procedure runs twice.
                    var ids = db.AdminMessages.Select(x => x.Id).ToList();
                    foreach (var m in lst)
                    {
                        if (!ids.Contains(m.Id))
                        {
                            // Sends each field of the remote message as a typed input parameter,
                            // with Status passed as its integer enum value.
                            db.Database.ExecuteSqlCommand("EXEC [dbo].[CancellaMessaggioAdmin] @Id,@Titolo,@Dettaglio,@Dal,@Al,@IsSystem,@Stato",
                                new System.Data.SqlClient.SqlParameter() { ParameterName = "@Id", SqlValue = m.Id, SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input },
                                new System.Data.SqlClient.SqlParameter() { ParameterName = "@Titolo", SqlValue = m.Title, SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input },
                                new System.Data.SqlClient.SqlParameter() { ParameterName = "@Dettaglio", SqlValue = m.DetailMessage, SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input },
                                new System.Data.SqlClient.SqlParameter() { ParameterName = "@Dal", SqlValue = m.DateTimeFrom, SqlDbType = System.Data.SqlDbType.DateTime, Direction = System.Data.ParameterDirection.Input },
                                new System.Data.SqlClient.SqlParameter() { ParameterName = "@Al", SqlValue = m.DateTimeTo, SqlDbType = System.Data.SqlDbType.DateTime, Direction = System.Data.ParameterDirection.Input },
                                new System.Data.SqlClient.SqlParameter() { ParameterName = "@IsSystem", SqlValue = m.IsSystem, SqlDbType = System.Data.SqlDbType.Bit, Direction = System.Data.ParameterDirection.Input },
                                new System.Data.SqlClient.SqlParameter() { ParameterName = "@Stato", SqlValue = m.Status, SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input }
                            );
                        }
                    }
                }

                // Keeps messages whose DateTimeTo is now or later and that are not cancelled.
                // DateTimeFrom is not checked, so messages that start in the future are included,
                // and system messages are kept on every server type.
                var messages = db.AdminMessages.Where(x => x.DateTimeTo >= DateTime.Now && x.Status!=Stato.Cancellato).ToList();
                // Controllo stato replica

                try
                {
                    // sysfiles reports size in 8 KB pages, so dividing by 128.0 gives MB, and
                    // groupid 1 limits the sum to the primary filegroup; for example, 1,280,000
                    // pages gives 10000 MB.
                    var sql = "SELECT SUM(size)/128.0 SizeMB,MAX(f.[version]) MajorVersion FROM dbo.sysfiles f  WHERE f.groupid=1";
                    var fileInfo = db.Database.SqlQuery<DatabaseSizeInfo>(sql).FirstOrDefault();
                    if (fileInfo != null)
                    {
                        // The limit is 50 GB when MajorVersion is at least 17, otherwise 10 GB,
                        // held in MB. The warning fires above 90% of it, so above 9 GB or 45 GB.
                        double maxFileSize=(fileInfo.MajorVersion >= 17?50:10)*1024.0;
                        // For example, 9500 MB with MajorVersion 15 gives a 10240 MB limit and a
                        // 9216 MB threshold, so the warning is added.
                        if ((double)fileInfo.Size > maxFileSize * 0.9)
                        {
                            // This message is built in memory only and never saved; MinValue and
                            // MaxValue make it cover every date, and no Id is set.
                            messages.Add(new AdminMessage()
                            {
                                DateTimeFrom = DateTime.MinValue,
                                DateTimeTo = DateTime.MaxValue,
                                IsSystem = true,
                                Status = Stato.Attivo,
                                Title = "Spazio libero replica",
                                DetailMessage = $"Dimensione attuale del database: {fileInfo.Size:0.00} MB. E' necessario ridurre i dati presenti nel database per non superare il limite fissato di {maxFileSize:0} MB."
                            });
                        }
                    }
                }
                catch (Exception)
                {
                }
                // A failure of the size query is swallowed, so this version warning is still
                // evaluated; it is added whenever DbVersion is anything other than 130.
                if (DAL.IQuoteContext.DbVersion != 130L)
                {
                    messages.Add(new AdminMessage()
                    {
                        DateTimeFrom = DateTime.MinValue,
                        DateTimeTo = DateTime.MaxValue,
                        IsSystem = true,
                        Status = Stato.Attivo,
                        Title = "Versione Database obsoleta",
                        DetailMessage = $"La versione del database ({DAL.IQuoteContext.DbVersion}) non è quella attesa ({130L}). Questa situazione è prevista se è in corso un aggiornamento del software."
                    });
                 }
                // The generated warnings come after the stored messages in the returned list.
                return messages;
            }
            catch (Exception ex)
            {
                // Errors from the copy step or the main query are logged with a ProcessName, and
                // then an empty list is returned instead of an error status.
                new DataExchangeWriteLog()
                {
                    ErrorID = 5943,
                    ProcessName = "AdminMessageController-GetActiveMessages",
                    ErrorMessage = ex.Message
                }.WriteLogEntry();
            }

            return new List<AdminMessage>();
        }
    }
}
