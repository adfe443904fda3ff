using System;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class ValoreLocalizzatoDescrizioneController
    {
        /// <summary>
        /// The form MainPage calls on a controller: GetValoreLocalizzatoDescrizioneFromTenant.
        /// </summary>
        internal ValoreLocalizzatoDescrizione FindDescrizione(Guid valoreId, Guid? linguaId, bool tracking)
        {
            return GetValoreLocalizzatoDescrizioneFromTenant(valoreId, linguaId, tracking);
        }
    }
}
