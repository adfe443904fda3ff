using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace velsaVex.Models
{
    public class ScaffaleIstanza : TabellaBase
    {
        // Costruttore
        public ScaffaleIstanza() : base() { }

        [ForeignKey("RifBrand")] 
        public Guid? RifBrand_Id { get; set; }
        public virtual Brand RifBrand { get; set; }

        public double? Profondita { get; set; }
        public Guid GraphicId { get; set; }

        [InverseProperty("RifScaffaleIstanza")]
        public List<ScaffaleIstanzaDettaglio> Elementi { get; set; }

		/// <summary>
		/// Sorts Elementi along the Next chain. The one element without Next goes last, and each
		/// pass puts the element that points at the current one in front of it. For A→B→C with
		/// C.Next null, the result is [A, B, C]. Items are removed from the old list as they are
		/// placed. When no element or several have no Next, Elementi stays as it is.
		/// </summary>
		public void OrdinaElementiPerNext()
		{
            if (Elementi == null || (Elementi != null && Elementi.Count == 0))
                return;

            List<ScaffaleIstanzaDettaglio> list = new List<ScaffaleIstanzaDettaglio>();

            var appo = Elementi.Where(e => e.Next == null);
            if (appo.Count() == 1)
            {
                var RifElemento = appo.FirstOrDefault();
                list.Insert(0, RifElemento);
                Elementi.Remove(RifElemento);

                while (Elementi.Count > 0)
                {
                    var appoPrev = Elementi.Where(e => e.Next.Id == RifElemento.Id).FirstOrDefault();
                    list.Insert(0,appoPrev);
                    RifElemento = appoPrev;
                
                    Elementi.Remove(appoPrev);
                };

                Elementi = list;
            }
		}

        /// <summary>
        /// Shallow copy with a new Id. Brand stays shared, and Elementi is replaced by fresh clones
        /// that point back to the copy.
        /// </summary>
        public ScaffaleIstanza Clone()
        {
            var clone = (ScaffaleIstanza)this.MemberwiseClone();
            clone.Id = Guid.NewGuid();

            var neededClones = new List<ScaffaleIstanzaDettaglio>();
            foreach (var item in this.Elementi)
            {
                var currentClone = item.Clone();
                currentClone.RifScaffaleIstanza = clone;

                neededClones.Add(currentClone);
            }


            // Links each clone to the one after it in list order, and the last one to null. Call
            // OrdinaElementiPerNext first to keep the original chain.
            ScaffaleIstanzaDettaglio prev = null;
            foreach (var element in neededClones.ToList<ScaffaleIstanzaDettaglio>().AsEnumerable().Reverse())
            {
                if (element != null)
                    element.Next = prev;

                prev = element;
            }

            clone.Elementi = neededClones;
            
            return clone;
        }
    }
}
