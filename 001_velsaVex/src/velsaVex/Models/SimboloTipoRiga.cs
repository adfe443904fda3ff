/*
 * Plain class pairing a row type and an applied field with a prefix string and a suffix string.
 */
namespace velsaVex.Models
{
    public class SimboloTipoRiga
    {
        public SimboloTipoRiga()
        {

        }

        public RowType TipoRiga { get; set; }
        public CampoApplicato CampoApplicato { get; set; }
        public string Prefisso { get; set; }
        public string Suffisso { get; set; }
    }
}
