using System;
using System.Data.Entity;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    /// <summary>Members the WebForms pages call on the registries.</summary>
    public partial class AnagraficaController : ControllerBase<Anagrafica>
    {
        /// <summary>The registry with this id, with its addresses, or null.</summary>
        internal Anagrafica FindAnagraficaById(Guid id)
        {
            return db.Anagrafiche.Include(a => a.Indirizzi).FirstOrDefault(a => a.Id == id);
        }
    }
}
