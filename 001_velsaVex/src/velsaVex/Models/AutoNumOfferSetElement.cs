namespace velsaVex.Models
{
    /// <summary>
    /// Settings for one auto-numbering type. AutoNumType and StartFrom are nullable, so either can
    /// be left unset.
    /// </summary>
    public class AutoNumOfferSetElement
    {
        /// <summary>
        /// AutoNum type
        /// </summary>
        public AutoNum? AutoNumType { get; set; }

        /// <summary>
        /// prefisso
        /// </summary>
        public string Prefisso { get; set; }

        /// <summary>
        /// suffisso
        /// </summary>
        public string Suffisso { get; set; }

        /// <summary>
        /// separatore
        /// </summary>
        public string Separatore { get; set; }

        /// <summary>
        /// valore progressivo iniziale
        /// </summary>
        public int? StartFrom { get; set; }

        /// <summary>
        /// Stile di numerazzione EAutoNumEnumerationStyle
        /// </summary>
        public int EnumerationStyle { get; set; }
    }
}
