/*
 * Plain data holder for one code entry: its code, CAD file, brand and row type.
 */
using System.Web;

namespace velsaVex.Models
{
    public class MCodeDetail
    {
        public string Codice { get; set; }
        public string FileCad { get; set; }
        public string Brand { get; set; }
        public RowType TipoRiga { get; set; }
    }
}
