/*
 * Holds two string properties, NomeBrandPadre and NomeBrand, each a plain get/set over its own
 * backing field with no checks, so both stay null until assigned.
 */
namespace velsaVex.DataExchange
{
    public class BrandRidotto
    {
        /// <summary>
        /// The empty constructor leaves both fields null.
        /// </summary>
        public BrandRidotto()
        {
        }

        private string nomeBrandPadre;
        public string NomeBrandPadre
        {
            get
            {
                return nomeBrandPadre;
            }
            set
            {
                nomeBrandPadre = value;
            }
        }

        private string nomeBrand;
        public string NomeBrand
        {
            get
            {
                return nomeBrand;
            }
            set
            {
                nomeBrand = value;
            }
        }
    }
}
