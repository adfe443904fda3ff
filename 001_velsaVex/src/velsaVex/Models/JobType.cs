using System.ComponentModel.DataAnnotations;

namespace velsaVex.Models
{
    public class JobType : TabellaBase
    {
        public JobType()
        {
        }

        [MaxLength(255)]
        public string JobName { get; set; }
        /// <summary>
        /// Nullable, so null is a third state apart from false.
        /// </summary>
        public bool? Hidden { get; set; }
    }
}
