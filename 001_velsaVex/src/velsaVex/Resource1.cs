/*
 * Exposes the application's named resources as static read-only properties of one class: a bitmap,
 * a byte array and a set of strings that cover job bodies, id lists, conditional formats, a
 * unit-of-measure template and numbered versioning scripts. Every property is expression-bodied
 * with no backing field and returns null on each read. The class therefore holds no shared state
 * and needs no order of calls, and every reader has to cope with null on its own.
 */
namespace velsaVex
{
    /// <summary>
    /// Resources of the web application named by its code. Their contents (the migration SQL scripts of
    /// IQuoteDbVersioning and the conditional formats and ids they use, the zipped id list, the Salesforce
    /// job bodies, the unit-of-measure template, the lock icon) are not among these sources: each member
    /// reads back null. A script or job body that is null makes its command fail and the caller's own error
    /// path reports it; a new unit-of-measure configuration starts with no items; a locked user prints no icon.
    /// </summary>
    public static class Resource1
    {
        /// <summary>
        /// Typed as System.Drawing.Bitmap, so drawing code that receives it gets a null reference
        /// rather than an empty image and has to test for null before using it.
        /// </summary>
        public static System.Drawing.Bitmap Locked => null;
        public static string UMConfigurationTemplate => null;
        /// <summary>
        /// Both job bodies return null alike, so no path can obtain one of them while lacking the
        /// other.
        /// </summary>
        public static string create_job => null;
        public static string close_job => null;
        /// <summary>
        /// This is the only byte-array member, and it yields null rather than an empty array, so
        /// reading Length or wrapping it in a stream throws NullReferenceException unless the
        /// caller checks first.
        /// </summary>
        public static byte[] AllacciamentiAzure => null;
        /// <summary>
        /// These id strings are null, not empty, so string.IsNullOrEmpty catches them, but a direct
        /// Length, Trim or Split call on them throws NullReferenceException.
        /// </summary>
        public static string IdInformazioniSistema => null;
        public static string IdValoreLocalizzatoDescrizioneDaEliminare => null;
        /// <summary>
        /// The two format texts are separate members, so either one can change without touching the
        /// other; both read null.
        /// </summary>
        public static string OfferConditionalFormats => null;
        public static string OfferListConditionalFormats => null;
        /// <summary>
        /// The plain numbered series runs from 13 to 102, but not every number has a member, so a
        /// lookup that builds a property name from a number cannot assume the name exists.
        /// </summary>
        public static string IQVersioning_Metadata13 => null;
        public static string IQVersioning_Metadata14 => null;
        public static string IQVersioning_Metadata15 => null;
        public static string IQVersioning_Metadata16 => null;
        public static string IQVersioning_Metadata17 => null;
        public static string IQVersioning_Metadata18 => null;
        public static string IQVersioning_Metadata19 => null;
        public static string IQVersioning_Metadata20 => null;
        public static string IQVersioning_Metadata21 => null;
        public static string IQVersioning_Metadata22 => null;
        /// <summary>
        /// No member numbered 23 exists, so the sequence jumps from 22 to 24 here.
        /// </summary>
        public static string IQVersioning_Metadata24 => null;
        public static string IQVersioning_Metadata25 => null;
        public static string IQVersioning_Metadata26 => null;
        public static string IQVersioning_Metadata27 => null;
        public static string IQVersioning_Metadata28 => null;
        public static string IQVersioning_Metadata29 => null;
        public static string IQVersioning_Metadata30 => null;
        public static string IQVersioning_Metadata31 => null;
        public static string IQVersioning_Metadata32 => null;
        public static string IQVersioning_Metadata33 => null;
        public static string IQVersioning_Metadata34 => null;
        public static string IQVersioning_Metadata35 => null;
        public static string IQVersioning_Metadata36 => null;
        public static string IQVersioning_Metadata37 => null;
        public static string IQVersioning_Metadata38 => null;
        public static string IQVersioning_Metadata39 => null;
        public static string IQVersioning_Metadata40 => null;
        public static string IQVersioning_Metadata41 => null;
        public static string IQVersioning_Metadata42 => null;
        public static string IQVersioning_Metadata43 => null;
        public static string IQVersioning_Metadata44 => null;
        public static string IQVersioning_Metadata45 => null;
        public static string IQVersioning_Metadata46 => null;
        public static string IQVersioning_Metadata47 => null;
        public static string IQVersioning_Metadata48 => null;
        /// <summary>
        /// Numbers 49 to 51 have no member, so the sequence jumps from 48 to 52 here.
        /// </summary>
        public static string IQVersioning_Metadata52 => null;
        public static string IQVersioning_Metadata53 => null;
        public static string IQVersioning_Metadata54 => null;
        public static string IQVersioning_Metadata55 => null;
        public static string IQVersioning_Metadata56 => null;
        public static string IQVersioning_Metadata57 => null;
        public static string IQVersioning_Metadata58 => null;
        public static string IQVersioning_Metadata59 => null;
        public static string IQVersioning_Metadata60 => null;
        public static string IQVersioning_Metadata61 => null;
        public static string IQVersioning_Metadata62 => null;
        public static string IQVersioning_Metadata63 => null;
        public static string IQVersioning_Metadata64 => null;
        public static string IQVersioning_Metadata65 => null;
        public static string IQVersioning_Metadata66 => null;
        public static string IQVersioning_Metadata67 => null;
        public static string IQVersioning_Metadata68 => null;
        public static string IQVersioning_Metadata69 => null;
        public static string IQVersioning_Metadata70 => null;
        public static string IQVersioning_Metadata71 => null;
        public static string IQVersioning_Metadata72 => null;
        public static string IQVersioning_Metadata73 => null;
        public static string IQVersioning_Metadata74 => null;
        public static string IQVersioning_Metadata75 => null;
        public static string IQVersioning_Metadata76 => null;
        public static string IQVersioning_Metadata77 => null;
        public static string IQVersioning_Metadata78 => null;
        public static string IQVersioning_Metadata79 => null;
        public static string IQVersioning_Metadata80 => null;
        public static string IQVersioning_Metadata81 => null;
        public static string IQVersioning_Metadata82 => null;
        public static string IQVersioning_Metadata83 => null;
        public static string IQVersioning_Metadata84 => null;
        public static string IQVersioning_Metadata85 => null;
        public static string IQVersioning_Metadata86 => null;
        public static string IQVersioning_Metadata87 => null;
        public static string IQVersioning_Metadata88 => null;
        public static string IQVersioning_Metadata89 => null;
        public static string IQVersioning_Metadata90 => null;
        public static string IQVersioning_Metadata91 => null;
        public static string IQVersioning_Metadata92 => null;
        public static string IQVersioning_Metadata93 => null;
        public static string IQVersioning_Metadata94 => null;
        public static string IQVersioning_Metadata95 => null;
        public static string IQVersioning_Metadata96 => null;
        public static string IQVersioning_Metadata97 => null;
        public static string IQVersioning_Metadata98 => null;
        public static string IQVersioning_Metadata99 => null;
        /// <summary>
        /// Numbers past 99 carry no zero padding, so sorting the names as text puts
        /// IQVersioning_Metadata100 before IQVersioning_Metadata13, because '0' sorts before '3' at
        /// the first differing character.
        /// </summary>
        public static string IQVersioning_Metadata100 => null;
        public static string IQVersioning_Metadata101 => null;
        public static string IQVersioning_Metadata102 => null;
        /// <summary>
        /// This Module series is zero-padded from 01 to 05 and stands apart from the plain numbers
        /// above, so within it text order and numeric order agree.
        /// </summary>
        public static string IQVersioning_MetadataModule01 => null;
        public static string IQVersioning_MetadataModule02 => null;
        public static string IQVersioning_MetadataModule03 => null;
        public static string IQVersioning_MetadataModule04 => null;
        public static string IQVersioning_MetadataModule05 => null;
        /// <summary>
        /// The Pref series runs from 08 to 12 with zero padding, so 08 and 09 sort ahead of 10 even
        /// when compared as text.
        /// </summary>
        public static string IQVersioning_MetadataPref08 => null;
        public static string IQVersioning_MetadataPref09 => null;
        public static string IQVersioning_MetadataPref10 => null;
        public static string IQVersioning_MetadataPref11 => null;
        public static string IQVersioning_MetadataPref12 => null;
    }
}
