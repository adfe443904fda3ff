using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    /// <summary>
    /// No members of its own; all comes from ProprietaTabellaBase.
    /// </summary>
    public class ProprietaRigaOfferta : ProprietaTabellaBase
    {
        // permette di configurare le proprietà di una riga dell'offerta
    }
}
