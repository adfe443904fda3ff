/*
 * A ProprietaTabellaBase subtype that adds only an empty constructor, so all of its property and
 * value columns come from the base.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class ProprietaAnagrafica : ProprietaTabellaBase
    {
        #region Constructors

        /// <summary>
        /// Costruttore
        /// </summary>
        public ProprietaAnagrafica()
        {
        }

        #endregion
    }
}
