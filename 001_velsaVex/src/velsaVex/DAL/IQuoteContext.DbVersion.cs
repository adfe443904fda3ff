/*
 * Gives the schema version as a static property; each read creates a new IQuoteDbVersioning,
 * returns its Version and disposes it.
 */
namespace velsaVex.DAL
{
    public partial class IQuoteContext
    {
        /// <summary>
        /// Versione dello schema letta da IQuoteDbVersioning.
        /// </summary>
        public static long DbVersion
        {
            get
            {
                using (IQuoteDbVersioning versioning = new IQuoteDbVersioning())
                {
                    // Returning inside the using still disposes the versioning object once Version
                    // has been read.
                    return versioning.Version;
                }
            }
        }
    }
}
