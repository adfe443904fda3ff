/*
 * Holds a job's status as settable properties: batch, record, retry and timing counters, plus
 * identity, state and timestamps. It has no logic, so unset numbers default to zero and unset
 * dates to DateTime.MinValue.
 */
using System;

namespace velsaVex.DataExchange
{
    public class JobStatus
    {
        public int apexProcessingTime { get; set; }
        public int apiActiveProcessingTime { get; set; }
        public float apiVersion { get; set; }
        /// <summary>
        /// Typed as object, like externalIdFieldName, so it can hold any value or null.
        /// </summary>
        public object assignmentRuleId { get; set; }
        public string concurrencyMode { get; set; }
        public string contentType { get; set; }
        public string createdById { get; set; }
        public DateTime createdDate { get; set; }
        public object externalIdFieldName { get; set; }
        public bool fastPathEnabled { get; set; }
        public string id { get; set; }
        public int numberBatchesCompleted { get; set; }
        public int numberBatchesFailed { get; set; }
        public int numberBatchesInProgress { get; set; }
        public int numberBatchesQueued { get; set; }
        public int numberBatchesTotal { get; set; }
        public int numberRecordsFailed { get; set; }
        public int numberRecordsProcessed { get; set; }
        public int numberRetries { get; set; }
        /// <summary>
        /// Carries an underscore because object is a C# keyword and cannot be a bare identifier.
        /// </summary>
        public string _object { get; set; }
        public string operation { get; set; }
        public string state { get; set; }
        public DateTime systemModstamp { get; set; }
        public int totalProcessingTime { get; set; }
    }

}
