using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public partial class Listino
    {
        /// <summary>
        /// The brands whose articles the price list applies to: its brand and that brand's
        /// sub-brands (Foglie), as loaded; empty when it has no brand.
        /// </summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public List<Brand> BrandsApplicabili
        {
            get
            {
                List<Brand> brands = new List<Brand>();
                if (RifIdBrand != null)
                {
                    brands.Add(RifIdBrand);
                    brands.AddRange(RifIdBrand.Foglie ?? new List<Brand>());
                }
                return brands;
            }
        }
    }
}
