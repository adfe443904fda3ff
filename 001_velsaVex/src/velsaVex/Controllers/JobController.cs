using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Web.Http;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using static velsaVex.BLL.OfferteTestataBLL;
using JobStatus = velsaVex.Enums.JobStatus;

namespace velsaVex.Controllers
{
    /// <summary>
    /// JobController - the queue of background jobs: one job runs at a time, the next waiting one
    /// (highest Priority, then oldest) starts when the running one ends. A job runs the
    /// DataExchangeBaseController method named by its JobType, with the job id and then its
    /// parameters (by Order) as arguments, in a ThreadManager thread whose id is the job id.
    /// </summary>
    public class JobController : ControllerBase<Job>
    {
        #region Constructor

        private readonly string logName;

        public JobController() : base() { }

        public JobController(String tenantName) : base(tenantName) { }

        public JobController(IQuoteContext db, string logName) : base(db ?? new IQuoteContext())
        {
            this.logName = logName;
        }

        #endregion

        #region API Actions Override

        public IHttpActionResult PutJob(Guid id, Job record)
        {
            try
            {
                return _PutRecord(id, record);
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7341, ErrorMessage = ex.Message }.WriteLogEntry();
                return Content(HttpStatusCode.InternalServerError, 7341);
            }
        }

        #endregion

        #region Queue

        /// <summary>
        /// The jobs of the queue with type, parameters and creator: all the unfinished ones, and
        /// the finished ones of the last day, of the last ten days or all of them.
        /// </summary>
        internal IQueryable<Job> GetJobQueue(TerminatedJobs terminatedJobs)
        {
            DateTime from = terminatedJobs == TerminatedJobs.LastDay ? DateTime.Now.AddDays(-1)
                : terminatedJobs == TerminatedJobs.Last10Days ? DateTime.Now.AddDays(-10) : DateTime.MinValue;
            return db.Jobs.Include(j => j.JobType).Include(j => j.Parameters).Include(j => j.RifUtenteCreazione)
                .Where(j => j.JobStatus != JobStatus.Terminate || (j.ExecutionDate ?? j.DataCreazione) >= from)
                .OrderByDescending(j => j.Priority).ThenBy(j => j.DataCreazione);
        }

        internal Job RetrieveJobById(Guid id)
        {
            return db.Jobs.Include(j => j.JobType).Include(j => j.Parameters).Include(j => j.RifUtenteCreazione).FirstOrDefault(j => j.Id == id);
        }

        /// <summary>
        /// Queues a job of the type jobName (created, hidden or not, when missing) with the
        /// parameters in this order, created by this controller's user.
        /// </summary>
        internal Job AddNewJob(string jobName, List<object> parameters, bool hidden)
        {
            JobType type = db.Set<JobType>().FirstOrDefault(t => t.JobName == jobName) ?? new JobType { JobName = jobName, Hidden = hidden };
            Job job = new Job
            {
                JobType = type,
                DataCreazione = DateTime.Now,
                JobStatus = JobStatus.Wait,
                RifUtenteCreazione = logName == null ? null : db.LoginUsers.FirstOrDefault(u => u.LogName == logName),
                Parameters = new List<JobParameter>()
            };
            int order = 0;
            foreach (object value in parameters ?? new List<object>())
            {
                var parameter = new JobParameter { Order = order++ };
                if (value is int || value is bool)
                {
                    parameter.ValueType = value is bool ? ValueTypes.TypeBool : ValueTypes.TypeInt;
                    parameter.IntValue = Convert.ToInt32(value);
                }
                else if (value is double || value is float || value is decimal)
                {
                    parameter.ValueType = ValueTypes.TypeDouble;
                    parameter.DblValue = Convert.ToDouble(value);
                }
                else if (value is DateTime)
                {
                    parameter.ValueType = ValueTypes.TypeDate;
                    parameter.StrValue = ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
                }
                else
                {
                    parameter.ValueType = ValueTypes.TypeString;
                    parameter.StrValue = value?.ToString();
                }
                job.Parameters.Add(parameter);
            }
            db.Jobs.Add(job);
            db.SaveChanges();
            return job;
        }

        /// <summary>
        /// Puts the job back in the queue as waiting, then starts the queue.
        /// </summary>
        internal void RequeueJobInternal(Guid id)
        {
            Job job = db.Jobs.FirstOrDefault(j => j.Id == id);
            if (job == null)
            {
                return;
            }
            job.JobStatus = JobStatus.Wait;
            job.Requeued = true;
            job.ReturnCode = null;
            job.ExecutionDate = null;
            db.SaveChanges();
            ProcessJobQueue();
        }

        /// <summary>
        /// Deletes a job that is not running, with its parameters; false when it is missing or
        /// running.
        /// </summary>
        internal bool DeleteJobInternal(Guid id)
        {
            Job job = db.Jobs.Include(j => j.Parameters).FirstOrDefault(j => j.Id == id);
            if (job == null || job.JobStatus == JobStatus.InProgress)
            {
                return false;
            }
            db.Set<JobParameter>().RemoveRange(job.Parameters ?? new List<JobParameter>());
            db.Jobs.Remove(job);
            db.SaveChanges();
            return true;
        }

        /// <summary>
        /// Starts the next waiting job when no job is running.
        /// </summary>
        internal static void ProcessJobQueue()
        {
            try
            {
                using (IQuoteContext context = new IQuoteContext())
                {
                    if (context.Jobs.Any(j => j.JobStatus == JobStatus.InProgress))
                    {
                        return;
                    }
                    Job job = context.Jobs.Include(j => j.JobType).Include(j => j.Parameters)
                        .Where(j => j.JobStatus == JobStatus.Wait)
                        .OrderByDescending(j => j.Priority).ThenBy(j => j.DataCreazione).FirstOrDefault();
                    if (job == null)
                    {
                        return;
                    }
                    job.JobStatus = JobStatus.InProgress;
                    job.ExecutionDate = DateTime.Now;
                    context.SaveChanges();

                    var arguments = new List<object> { (Guid?)job.Id };
                    arguments.AddRange((job.Parameters ?? new List<JobParameter>()).OrderBy(p => p.Order).Select(ParameterValue));
                    using (var threads = new ThreadManagerController(context))
                    {
                        threads.StartBackgroundMethodWithId(context.CurrentTenant?.Descrizione, job.JobType?.JobName, new DataExchangeBaseController(), job.Id, arguments.ToArray());
                        threads.db = null;
                    }
                }
            }
            catch (Exception ex)
            {
                new DataExchangeWriteLog() { ErrorID = 7342, ErrorMessage = ex.Message }.WriteLogEntry();
            }
        }

        private static object ParameterValue(JobParameter parameter)
        {
            switch (parameter.ValueType)
            {
                case ValueTypes.TypeInt:
                    return parameter.IntValue;
                case ValueTypes.TypeBool:
                    return parameter.IntValue.GetValueOrDefault() != 0;
                case ValueTypes.TypeDouble:
                    return parameter.DblValue;
                case ValueTypes.TypeDate:
                    return DateTime.Parse(parameter.StrValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                default:
                    return parameter.StrValue;
            }
        }

        #endregion
    }
}
