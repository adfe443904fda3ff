using System.ComponentModel.DataAnnotations;

namespace velsaVex.Models
{
    public class JobType : TabellaBase
    {
        public JobType()
        {
        }

        /// <summary>Name of the job that stops the server (queued after a change of languages).</summary>
        public const string TYPE_TERMINATE = "TYPE_TERMINATE";

        [MaxLength(255)]
        public string JobName { get; set; }
        /// <summary>
        /// Nullable, so null is a third state apart from false.
        /// </summary>
        public bool? Hidden { get; set; }
    }
}
