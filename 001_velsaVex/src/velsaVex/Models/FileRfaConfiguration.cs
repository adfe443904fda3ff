/*
 * Holds a type name with a list of named parameters and does no validation or conversion of its
 * own.
 */
using System.Collections.Generic;

namespace velsaVex.Models
{
    public class FileRfaConfiguration
    {
        public FileRfaConfiguration()
        {

        }

        public string TypeName { get; set; }
        public List<FileRfaConfigurationParameter> Parameters { get; set; }
    }
    public class FileRfaConfigurationParameter
    {
        public FileRfaConfigurationParameter()
        {
        }

        public string Name { get; set; }
        /// <summary>
        /// Typed as object, so a reader must cast or check the runtime type itself.
        /// </summary>
        public object Value { get; set; }
    }
}
