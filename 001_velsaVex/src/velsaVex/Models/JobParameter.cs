/*
 * One parameter of a Job, with an optional Order and InternalName, a ValueTypes tag, and separate
 * nullable string, double and integer value fields.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class JobParameter : TabellaBase
    {
        [ForeignKey("Job")]
        public Guid? Job_Id { get; set; }
        public virtual Job Job { get; set; }

        public int? Order { get; set; }
        public string InternalName { get; set; }

        public ValueTypes ValueType { get; set; }

        public string StrValue { get; set; }
        public double? DblValue { get; set; }
        public int? IntValue { get; set; }
        
    }
}
