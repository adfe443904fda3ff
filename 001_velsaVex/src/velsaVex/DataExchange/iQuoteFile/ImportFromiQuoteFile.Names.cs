/*
 * Gathers, as constants, the column titles, log texts, table labels and folder names that the
 * iQuote file import reads. The article and navigation column titles are aliases of
 * ImportFromiQuoteFile's header constants, so both names always hold the same text. The log
 * process names, table label, listino texts and folder names are each their constant's own name
 * through nameof. The navigation log messages are literal texts. CleanNumericData hands a cell
 * value straight to ParseDoubleOrLog. An IndexOf extension gives the position of the first item
 * that matches a predicate.
 */
using System;
using System.Collections.Generic;

namespace velsaVex.DataExchange.iQuoteFile
{
    /// <summary>
    /// Column titles of the articles sheet of an iQuote file, under the names the article import
    /// reads them by: the headings of the export (ImportFromiQuoteFile_Test).
    /// </summary>
    internal static class Glossario
    {
        /// <summary>
        /// Each entry is a compile-time alias of an ImportFromiQuoteFile header constant, so
        /// changing a header's text changes the title here without any edit to this class.
        /// </summary>
        internal const string Colonna_Articolo = ImportFromiQuoteFile.CodeHeader;
        internal const string Colonna_Descrizione = ImportFromiQuoteFile.ModelHeader;
        internal const string Colonna_AgencyCode = ImportFromiQuoteFile.PncCodeHeader;
        internal const string Colonna_Peso = ImportFromiQuoteFile.WeightHeader;
        internal const string Colonna_Larghezza = ImportFromiQuoteFile.WidthHeader;
        internal const string Colonna_Altezza = ImportFromiQuoteFile.HeightHeader;
        internal const string Colonna_Profondità = ImportFromiQuoteFile.DepthHeader;
        internal const string Colonna_KwGas = ImportFromiQuoteFile.GasPowerHeader;
        internal const string Colonna_KwElettrico = ImportFromiQuoteFile.ElectricPowerHeader;
        internal const string Colonna_KwVapore = ImportFromiQuoteFile.SteamPowerHeader;
        internal const string Colonna_KWRefrigerante = ImportFromiQuoteFile.RefrigerantPowerHeader;
        internal const string Colonna_PESO_IMBALLO = ImportFromiQuoteFile.PackageWeightHeader;
        internal const string Colonna_LARGHEZZA_IMBALLO = ImportFromiQuoteFile.PackageWidthHeader;
        internal const string Colonna_ALTEZZA_IMBALLO = ImportFromiQuoteFile.PackageHeightHeader;
        internal const string Colonna_PROFONDITA_IMBALLO = ImportFromiQuoteFile.PackageDepthHeader;
        internal const string Colonna_VOLUME_IMBALLO = ImportFromiQuoteFile.PackageVolumeHeader;
        internal const string Colonna_Produttore = ImportFromiQuoteFile.SupplierHeader;
        internal const string Colonna_PhotoNameFile = ImportFromiQuoteFile.PhotoHeader;
        internal const string Colonna_DWGNameFile = ImportFromiQuoteFile.DwgHeader;
        internal const string Colonna_RFANameFile = ImportFromiQuoteFile.RfaHeader;
        internal const string Colonna_RFAFilterType = ImportFromiQuoteFile.FamilyTypeHeader;
        internal const string Colonna_ID_Tipologia = ImportFromiQuoteFile.ItemSubtypeHeader;
    }

    /// <summary>Column titles of the navigation sheet (ImportNavigation).</summary>
    internal static class iQuoteFileColumns
    {
        internal const string ID = ImportFromiQuoteFile.NavigationCodeHeader;
        internal const string IDParent = ImportFromiQuoteFile.ParentNavigationHeader;
        internal const string Next_ID = ImportFromiQuoteFile.NextNavigationHeader;
        /// <summary>
        /// Codice reads the fifth item code heading, not the article code heading that
        /// Colonna_Articolo uses.
        /// </summary>
        internal const string Codice = ImportFromiQuoteFile.ItemCodeFifthHeader;
        /// <summary>
        /// Order is the one title here that is not taken from ImportFromiQuoteFile; its text is
        /// just "Order".
        /// </summary>
        internal const string Order = nameof(Order);
    }

    /// <summary>Process names and texts of the iQuote file import's log entries.</summary>
    internal static class GlossarioApp
    {
        /// <summary>
        /// nameof makes each text equal to the constant's name, so renaming a constant also changes
        /// the text that is logged.
        /// </summary>
        internal const string EXT_ControllerImportNuovoiQuote = nameof(EXT_ControllerImportNuovoiQuote);
        internal const string EXT_EccezioneImportBrand = nameof(EXT_EccezioneImportBrand);
        internal const string EXT_FileiQuote = nameof(EXT_FileiQuote);
        internal const string EXT_FineImportazioneBrand = nameof(EXT_FineImportazioneBrand);
        internal const string EXT_ImportFileDiProduzione = nameof(EXT_ImportFileDiProduzione);
        internal const string EXT_ImportFileDiProduzioneReport = nameof(EXT_ImportFileDiProduzioneReport);
        internal const string EXT_ImportazioneInCorso = nameof(EXT_ImportazioneInCorso);
        internal const string EXT_InizioImportazioneBrand = nameof(EXT_InizioImportazioneBrand);
        internal const string EXT_ParseImport = nameof(EXT_ParseImport);
    }

    /// <summary>Log texts of the navigation import, as its comments give them.</summary>
    internal static class clsWebMessages
    {
        /// <summary>
        /// Unlike the nameof groups, these are literal texts, so renaming a constant leaves the
        /// logged message unchanged.
        /// </summary>
        internal const string e_WM001 = "Gestione navigazione";
        internal const string e_WM003 = "Uscita per validita oggetti - parametri x stampa";
        internal const string e_WM005 = "Uscita per validita oggetti";
        internal const string e_WM026 = "iQuote management";
        internal const string e_WM030 = "iQuote services";
    }

    /// <summary>Tables an import logs about; s_TableLabel gives each its label.</summary>
    internal enum tipoTabella
    {
        /// <summary>
        /// The only member, with value 0, so its label is entry 0 of s_TableLabel.
        /// </summary>
        TabAcqNavigazione,
    }

    internal static class TabellaBaseBizLogic
    {
        /// <summary>
        /// Entry positions follow the enum's member values:
        /// s_TableLabel[(int)tipoTabella.TabAcqNavigazione] is s_TableLabel[0], the text
        /// "TabAcqNavigazione". A new enum member needs its label at the matching position, or
        /// indexing by it goes out of range.
        /// </summary>
        internal static readonly string[] s_TableLabel = { nameof(tipoTabella.TabAcqNavigazione) };
    }

    /// <summary>Results of an import step; Error is the 2 the importers return on failure.</summary>
    internal enum eStato
    {
        /// <summary>
        /// The value is set to 2 explicitly, so casting an importer's int result of 2 gives Error.
        /// Any other number has no named member.
        /// </summary>
        Error = 2,
    }

    internal static class DxReaderGlobal
    {
        internal const string asynctp_DoingListino = nameof(asynctp_DoingListino);
        internal const string asynctp_DoingListino_DoneMsg = nameof(asynctp_DoingListino_DoneMsg);
    }

    /// <summary>Folder names of a brand library that the library file import treats apart.</summary>
    internal static class CommonValues
    {
        /// <summary>
        /// Each folder name is the constant's own name, e.g. ARCHIVED holds "ARCHIVED".
        /// </summary>
        internal const string ARCHIVED = nameof(ARCHIVED);
        internal const string BACKUP = nameof(BACKUP);
        internal const string COMMERCIALS = nameof(COMMERCIALS);
        internal const string CONTROLLO_SOLIDWORKS = nameof(CONTROLLO_SOLIDWORKS);
        internal const string IMGPROJECTS = nameof(IMGPROJECTS);
        internal const string INFO_FOLDER_NAME = nameof(INFO_FOLDER_NAME);
        internal const string LOCALPUBLIC = nameof(LOCALPUBLIC);
        internal const string PUBLIC_DOCS = nameof(PUBLIC_DOCS);
    }

    public partial class ImportFromiQuoteFile
    {
        internal const string CONTROLLO_DXF = nameof(CONTROLLO_DXF);
        /// <summary>
        /// Refers to CommonValues, so the import class and the folder list share one text for this
        /// folder.
        /// </summary>
        internal const string CONTROLLO_SOLIDWORKS = CommonValues.CONTROLLO_SOLIDWORKS;
        internal const string BRAND_LEADER_PARTNER = nameof(BRAND_LEADER_PARTNER);

        /// <summary>A value of a column of the articles sheet as a number; blank or unreadable text gives 0 and is logged.</summary>
        internal double CleanNumericData(string value, string codice, string colonna, Guid? idProcess) => ParseDoubleOrLog(value, codice, colonna, idProcess);
    }

    /// <summary>
    /// Adds IndexOf with a predicate to any sequence, including those that have no position-based
    /// lookup of their own.
    /// </summary>
    internal static class ImportFromiQuoteFileExtensions
    {
        /// <summary>Position of the first item that matches, or -1.</summary>
        internal static int IndexOf<T>(this IEnumerable<T> items, Func<T, bool> match)
        {
            // Counts positions from 0 as items are enumerated.
            int i = 0;
            foreach (T item in items)
            {
                // Stops at the first match and enumerates no further. For "a", "b", "b" with match
                // x == "b", the result is 1.
                if (match(item)) return i;
                i++;
            }
            // An empty sequence or one without a match gives -1. A null sequence throws when the
            // foreach starts.
            return -1;
        }
    }
}
