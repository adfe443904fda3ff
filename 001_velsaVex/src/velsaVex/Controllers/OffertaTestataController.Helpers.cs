using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        private sealed partial class DelegateCache
        {
            /// <summary>Attachment filter of HasNoMatchingAttachments, stored on first use.</summary>
            public static Func<Allegato, bool> AllegatoFilter;
        }

        /// <summary>
        /// Ratio of two currency units; 0 when the divisor is 0, which callers treat as no
        /// conversion.
        /// </summary>
        private static double Dividi(double dividendo, double divisore)
        {
            return divisore == 0 ? 0 : dividendo / divisore;
        }

        /// <summary>
        /// Id of the English language (LCID 1033), the fallback for descriptions missing in the
        /// offer's language; null when there is none.
        /// </summary>
        private Guid? RifLanguageEN
        {
            get { return db.Lingue.Where(l => l.Lcid == 1033).Select(l => (Guid?)l.Id).FirstOrDefault(); }
        }

        /// <summary>
        /// Appends the row and then, depth first, its loaded Childrens to Out.
        /// </summary>
        private void ScorriRigaConFigli(List<OffertaRiga> Out, OffertaRiga Riga)
        {
            Out.Add(Riga);
            foreach (OffertaRiga figlio in Riga.Childrens ?? new List<OffertaRiga>())
            {
                ScorriRigaConFigli(Out, figlio);
            }
        }
    }
}
