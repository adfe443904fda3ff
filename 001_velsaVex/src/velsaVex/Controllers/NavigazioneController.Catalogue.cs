using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class NavigazioneController : ControllerBase<Navigazione>
    {
        /// <summary>The values of the current request (headers, query string, credentials).</summary>
        private static Dictionary<string, string> GetCurrentContext() => ReadAuthHeaders();

        /// <summary>The tree a favourite is duplicated into: the one whose Id the request names.</summary>
        private NavigazioneTestata RadiceNavigazioneTemplate(string idRadice)
        {
            Guid id = Guid.Parse(idRadice);
            return db.NavigazioniTestate.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Relinks the Next chain of the level under padre (the top level when null) and of every
        /// level below it: the siblings keep their order, read back from the tail, and those the
        /// chain does not reach follow it. Nothing is saved here.
        /// </summary>
        private void PostSort(List<Navigazione> nodes, Navigazione padre)
        {
            var livello = nodes.Where(x => x.Parent?.Id == padre?.Id).ToList();
            var catena = new List<Navigazione>();
            var nodo = livello.FirstOrDefault(x => x.Next == null || !livello.Any(s => s.Id == x.Next.Id));
            while (nodo != null && !catena.Contains(nodo))
            {
                catena.Insert(0, nodo);
                nodo = livello.FirstOrDefault(x => x.Next != null && x.Next.Id == nodo.Id);
            }
            catena.AddRange(livello.Except(catena));
            for (int i = 0; i < catena.Count; i++)
                catena[i].Next = i + 1 < catena.Count ? catena[i + 1] : null;
            foreach (var figlio in livello)
                PostSort(nodes, figlio);
        }
    }
}
