using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using velsaVex.DAL;
using velsaVex.Models;

namespace velsaVex.DataExchange
{
    /// <summary>
    /// Members the Sytavio pipeline (RunBrandExchange, DataExchangeBaseController.RunBrandExchange) calls that no
    /// piece holds. Names of columns, files and messages whose values the code never shows hold
    /// their own name.
    /// </summary>
    public partial class SytavioDataExchangeController
    {
        /// <summary>The columns of the listing table ImportArticles2 reads.</summary>
        internal static class Campi
        {
            internal const string ART_CODART = nameof(ART_CODART);
            internal const string ART_LINEA = nameof(ART_LINEA);
            internal const string ART_STATUS = nameof(ART_STATUS);
            internal const string ART_FREQUENZA_6X = nameof(ART_FREQUENZA_6X);
            internal const string ART_LARGHEZZA = nameof(ART_LARGHEZZA);
            internal const string ART_PROFONDITA = nameof(ART_PROFONDITA);
            internal const string ART_ALTEZZA = nameof(ART_ALTEZZA);
            internal const string ART_PESONETTO = nameof(ART_PESONETTO);
            internal const string ART_KWLT = nameof(ART_KWLT);
            internal const string ART_KWHORE = nameof(ART_KWHORE);
            internal const string ART_KWVAPORE = nameof(ART_KWVAPORE);
            internal const string ART_LARGHEZZA_IMB = nameof(ART_LARGHEZZA_IMB);
            internal const string ART_PROFONDITA_IMB = nameof(ART_PROFONDITA_IMB);
            internal const string ART_ALTEZZA_IMB = nameof(ART_ALTEZZA_IMB);
            internal const string ART_PESOLORDO_IMB = nameof(ART_PESOLORDO_IMB);
            internal const string ART_VOLUME_IMB = nameof(ART_VOLUME_IMB);
            internal const string ART_EANINTERNATIONALTRADEITEMCODEVALUE = nameof(ART_EANINTERNATIONALTRADEITEMCODEVALUE);
            internal const string ART_PAESEORIGINE = nameof(ART_PAESEORIGINE);
            internal const string ART_TIPOPRODUZIONE = nameof(ART_TIPOPRODUZIONE);
        }

        internal const string KEYMOD_KEY = nameof(KEYMOD_KEY);
        internal const string KEYCOD_KEY = nameof(KEYCOD_KEY);
        internal const string KEY_ENDCOD = nameof(KEY_ENDCOD);
        internal const string FILE_PDF = nameof(FILE_PDF);
        internal const string FILE_DWG = nameof(FILE_DWG);
        private readonly string stProcessWithType = nameof(stProcessWithType);

        internal static class DataExchangeConstants
        {
            internal const string TipoArticoloSartoria = nameof(TipoArticoloSartoria);
            internal const string Brand = nameof(Brand);
            internal const string ErroreRowPartenza = nameof(ErroreRowPartenza);
            internal const string ErroreInsertBrand = nameof(ErroreInsertBrand);
        }

        /// <summary>Results of the import steps, as ImportArticles2 documents them.</summary>
        internal enum ImportResult { Positive = 0, Partial = 1, Error = 2 }

        internal enum DataExchangeError { BrandCouldNotBeFound, UpdateAllacciamentiRow }

        /// <summary>Frequency of each article code (upper case), filled by ImportArticles2 and read by ImportRowProprieta.</summary>
        private Dictionary<string, string> CodiceFrequenza = new Dictionary<string, string>();

        internal ValoreLocalizzato ValoreLocalizzato(string defaultValue) => CreateValoreLocalizzato(defaultValue);

        private bool IsAutoDetectChangesEnabled(IQuoteContext context) => context.Configuration.AutoDetectChangesEnabled;
        private void DisableAutoDetectChanges(IQuoteContext context) => context.Configuration.AutoDetectChangesEnabled = false;

        /// <summary>The key of an article's description in a language, as the link keys of ImportBrandArticles ("{0}-{1}").</summary>
        private string BuildDescriptionKey(Guid? articolo, Guid? lingua) => string.Format("{0}-{1}", articolo, lingua);

        /// <summary>The staging table of the exchange, when the archive holds none (BuildStagingTable).</summary>
        internal void PrepareBrand(DataSet ds) => BuildStagingTable(ds);

        /// <summary>The six detail tables, built with their default rows (BuildExchangeTables) for the brands whose archive holds none.</summary>
        internal void SetDefaultPhrases(DataSet ds, bool withFooter) => BuildExchangeTables(ds, withFooter);

        /// <summary>The navigation of the spare-parts rows (ImportArticles): the tree BuildNavigationTree builds.</summary>
        private void cycleOnRows(DataExchange dataImport, DataRow[] rows, DataTable centriRicambi, NavigazioneTestata testata, IDictionary<string, Articolo> articoli,
            int version, IQuoteContext ctx, int livello, Navigazione parent, Navigazione peer, ref int righe, Guid? jobId, double percentuale)
            => BuildNavigationTree(dataImport, rows, centriRicambi, testata, articoli, version, ctx, livello, parent, peer, ref righe, jobId, percentuale);

        /// <summary>
        /// The article node of a spare-parts row (its Codice) under the tree node, after the node
        /// before it. When the row's article is not among the brand's, no node is made and the
        /// previous one is returned.
        /// </summary>
        private Navigazione CreateNavigation(DataRow row, NavigazioneTestata testata, Navigazione parent, Navigazione previous, IDictionary<string, Articolo> articoli, int version, Guid? threadId)
        {
            string codice = row.Field<string>("Codice");
            if (string.IsNullOrEmpty(codice) || !articoli.TryGetValue(codice, out Articolo articolo))
                return previous;
            var nodo = new Navigazione { Id = Guid.NewGuid(), RadiceNavigazione_Id = testata?.Id, Articolo_Id = articolo.Id, Parent_Id = parent?.Id };
            if (previous != null)
                previous.Next_Id = nodo.Id;
            CurrentExchange.Navigazione.Lista.Add(nodo);
            return nodo;
        }

        /// <summary>One row of a tree level and the rows below it: those sharing its group (Gruppo1, Gruppo2) or line (Linea).</summary>
        private sealed class RowHolder
        {
            public DataRow ReferenceRow;

            private bool Same(DataRow row, string column) => row.Field<string>(column) == ReferenceRow.Field<string>(column);
            internal bool RowHasSameCodeAndNameValue(DataRow row) => Same(row, "Gruppo1") && Same(row, "Gruppo2");
            internal bool RowHasSameNameAndDescriptionValue(DataRow row) => Same(row, "Gruppo2") && Same(row, "Linea");
            internal bool RowHasSameDescriptionValue(DataRow row) => Same(row, "Linea");
        }

        /// <summary>The place of a new tree node: a node with the same parent and next node already exists in the exchange.</summary>
        private sealed class NavigationLinkState
        {
            public Navigazione ParentNavigation;
            public Navigazione NextNavigation;

            internal bool IsSameLink(Navigazione n) => n.Parent_Id == ParentNavigation?.Id && n.Next_Id == NextNavigation?.Id;
        }

        /// <summary>
        /// The articles' descriptions from the footer table: per row the article code, the
        /// language (its short code), the short and the complete description, in the order of the
        /// table's columns (BuildExchangeTables); the header table lists the languages of the file
        /// (first column). Descriptions of the brand's articles in other languages are cancelled.
        /// Returns 0, 1 when rows failed (logged), 2 without brand or context.
        /// </summary>
        internal int ImportSytavioData(DataTable descrizioni, DataTable lingueFile, Brand brand, IQuoteContext ctx, Guid? threadId)
        {
            if (brand == null || ctx == null || descrizioni == null)
                return (int)ImportResult.Error;
            var lingue = ctx.Lingue.AsNoTracking().ToList();
            var articoli = GroupToDictionaryWithLog(ctx.Articoli.Where(a => a.RifBrand_Id == brand.Id && a.Type == TipoArticolo.Articolo).AsNoTracking().ToList(), a => a.Codice.ToUpper(), threadId, "Articoli");
            foreach (var a in CurrentExchange.Articolo.Lista.Where(a => a.Type == TipoArticolo.Articolo))
                articoli[a.Codice.ToUpper()] = a;
            var ids = articoli.Values.Select(a => (Guid?)a.Id).ToList();
            var esistenti = ctx.ArticoliDescrizione.AsNoTracking().Where(d => ids.Contains(d.RifArticolo_Id)).ToList();
            var updated = new HashSet<string>();
            int errori = 0, riga = 1;
            foreach (DataRow row in descrizioni.Rows)
            {
                riga++;
                try
                {
                    if (!articoli.TryGetValue((row[0] as string ?? "").ToUpper(), out Articolo art))
                        continue;
                    Lingua lingua = lingue.FirstOrDefault(l => string.Equals(l.DescrizioneBreve, row[1] as string, StringComparison.OrdinalIgnoreCase))
                        ?? throw new Exception(row[1] + " ?");
                    var desc = esistenti.FirstOrDefault(d => d.RifArticolo_Id == art.Id && d.RifLanguage_Id == lingua.Id)
                        ?? CreateArtDesc(art, lingua.Id, null, brand.LastUpdateVersion ?? 0, ctx);
                    desc.DescrizBreve = row[2] as string;
                    desc.DescrizCompleta = descrizioni.Columns.Count > 3 ? row[3] as string : null;
                    desc.Status = Stato.Attivo;
                    desc.LastUpdateVersion = brand.LastUpdateVersion;
                    CurrentExchange.ArticoloDescrizione.Lista.Add(desc);
                    updated.Add(BuildDescriptionKey(art.Id, lingua.Id));
                }
                catch (Exception ex)
                {
                    errori++;
                    new DataExchangeWriteLog(threadId) { ProcessName = "SytavioDataExchange <ImportSytavioData>", ErrorID = 4338, RowNumber = riga, ErrorMessage = ex.Message }.WriteLogEntry();
                }
            }
            if (lingueFile != null && lingueFile.Columns.Count > 0)
            {
                var codici = lingueFile.Rows.Cast<DataRow>().Select(r => r[0] as string).ToList();
                var supportate = lingue.Where(l => codici.Contains(l.DescrizioneBreve, StringComparer.OrdinalIgnoreCase)).Select(l => l.Id).ToList();
                var perArticolo = esistenti.ToLookup(d => d.RifArticolo_Id ?? Guid.Empty);
                foreach (var art in articoli.Values)
                    CancelUnmatchedArticleLanguages(perArticolo, art.Id, supportate, brand, updated, d => d.Status != Stato.Cancellato);
            }
            return errori == 0 ? (int)ImportResult.Positive : (int)ImportResult.Partial;
        }
    }

    /// <summary>Number conversion of the spare-parts rows: the number in the text, or none when it holds no number.</summary>
    internal static class VA
    {
        internal static class Outils
        {
            internal static double? DoubleToDouble(string value) =>
                double.TryParse((value ?? "").Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : null;
        }
    }
}

namespace iQuoteResources
{
    /// <summary>Codes and texts of the spare-parts navigation import (SytavioDataExchangeController.ImportArticles).</summary>
    internal enum DataExchangeJobError { GenericError = 1, MandatoryParameters = 2 }

    internal static class Messaggi
    {
        internal const string AvanzamentoImportDatiBase = nameof(AvanzamentoImportDatiBase);
        internal const string AvanzamentoImportDatiBaseTerminato = nameof(AvanzamentoImportDatiBaseTerminato);
    }
}
