/*
 * Describes a job as a persisted entity: its type, creator, creation time, priority, execution
 * date, return code, status, parent and parameter rows. ForeignKey attributes tie each nullable
 * Guid column to its navigation property. Two members are not mapped: a progress value and a text
 * rendering of the parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using velsaVex.Enums;

namespace velsaVex.Models
{
    public class Job : TabellaBase
    {   
        public Job()
        {

        }


        [ForeignKey("JobType")]
        public Guid? JobType_Id
        {
            get;
            set;
        }
        public virtual JobType JobType
        {
            get;
            set;
        }

        public DateTime DataCreazione
        {
            get;
            set;
        }

        [ForeignKey("RifUtenteCreazione")]
        public Guid? RifUtenteCreazione_Id
        {
            get;
            set;
        }
        public virtual LoginUser RifUtenteCreazione
        {
            get;
            set;
        }

        public int? Priority
        {
            get;
            set;
        }

        public DateTime? ExecutionDate
        {
            get;
            set;
        }

        public int? ReturnCode
        {
            get;
            set;
        }
        public JobStatus? JobStatus
        {
            get;
            set;
        }

        /// <summary>
        /// Matches this collection to the Job navigation on JobParameter, so each parameter row
        /// points back to its owning job.
        /// </summary>
        [InverseProperty("Job")]
        public List<JobParameter> Parameters
        {
            get;
            set;
        }

        /// <summary>
        /// Kept only in memory and not stored.
        /// </summary>
        [NotMapped]
        public double? ThreadProgress
        {
            get;
            set;
        }

        [NotMapped]
        public string ParametersString
        {
            // Builds the text from the parameter values alone, without their names. Parameters
            // must be non-null, since it is enumerated directly.
            get
            {
                string str = "";
                foreach (JobParameter parameter in Parameters)
                {
                    // Only double, int and string values are written. Parameters of any other
                    // ValueType are skipped. A missing double or int shows as 0.
                    if(parameter.ValueType == ValueTypes.TypeDouble)
                        str = str + ", " + parameter.DblValue.GetValueOrDefault();
                    if (parameter.ValueType == ValueTypes.TypeInt)
                        str = str + ", " + parameter.IntValue.GetValueOrDefault();
                    if (parameter.ValueType == ValueTypes.TypeString)
                        str = str + ", " + parameter.StrValue;
                }
                // Each value was added with a leading ", ", so the text starts with one extra
                // separator. For example, a double of 1.5 and an int of 3 give ", 1.5, 3", which
                // becomes "1.5, 3". With no parameters the result is "".
                str = str.TrimStart(',').TrimStart(' ');
                return str;
            }
        }

        public Job Parent { get; set; }

        public bool? Requeued { get; set; }

    }
}
