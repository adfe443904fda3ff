/*
 * Fills report DataTables for a brand from lists of model objects. Each Add...Rows method takes a
 * table whose columns the caller has already defined and appends rows to it. Values are copied
 * from codes, descriptions, property values and prices into columns with fixed names. The methods
 * share no state: they only read their lists and change the table passed in. Every column named
 * here must already exist in that table, or the DataRow indexer throws. A nested comparer compares
 * strings ordinally, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class BrandController : ControllerBase<Brand>
    {

        /// <summary>
        /// Costruzione del DataTable con i dati da proporre nel report (Allacciamenti e Articoli)
        /// </summary>
        /// <param name="table"></param>
        /// <param name="listAllacciamentoArticolo"></param>
        /// <param name="allaciamentoProprieta"></param>
        internal void AddAllacciamentoArticoloRows(DataTable table, List<AllacciamentoArticolo> listAllacciamentoArticolo,
            List<ProprietaIstanzaAllacciamentoArticolo> allaciamentoProprieta)
        {
            // Each link between an article and a connection yields exactly one row, even when none
            // of its properties match. Property columns that are not set keep the column's default
            // value.
            foreach (var articoloAllacciamento in listAllacciamentoArticolo)
            {
                #region Articolo

                var recordRow = table.NewRow();
                // The article code and the connection code are both read without null checks, so
                // every link needs both navigation properties loaded.
                recordRow["IdSupplier"] = articoloAllacciamento.Articolo.Codice;
                recordRow["Allacciamento.IdSupplier"] = articoloAllacciamento.Allacciamento.Codice;

                // Only properties that have a loaded Proprieta and belong to this link are used.
                // The whole property list is rescanned for each link, so the cost grows with links
                // times properties. If two properties share an InternalName, the later one in the
                // list overwrites the earlier.
                foreach (var proprietaColonna in allaciamentoProprieta.Where(x => x.Proprieta != null && x.AllacciamentoArticolo_Id == articoloAllacciamento.Id))
                {
                    // A recognised InternalName is written as text into the column of the same
                    // name. Names not listed here are ignored. A null Value gives null through the
                    // ?. operator.
                    switch (proprietaColonna.Proprieta.InternalName)
                    {
                        case "Action":
                            recordRow["Action"] = proprietaColonna.Value?.ToString();
                            break;
                        case "Class":
                            recordRow["Class"] = proprietaColonna.Value?.ToString();
                            break;
                        case "FrameColor":
                            recordRow["FrameColor"] = proprietaColonna.Value?.ToString();
                            break;
                        case "Health":
                            recordRow["Health"] = proprietaColonna.Value?.ToString();
                            break;
                        case "MaxArticlesNumber":
                            recordRow["MaxArticlesNumber"] = proprietaColonna.Value?.ToString();
                            break;
                        case "MaxQuantity":
                            recordRow["MaxQuantity"] = proprietaColonna.Value?.ToString();
                            break;
                        case "MinArticlesNumber":
                            recordRow["MinArticlesNumber"] = proprietaColonna.Value?.ToString();
                            break;
                        case "Note":
                            recordRow["Note"] = proprietaColonna.Value?.ToString();
                            break;
                        case "Rif_Listino":
                            recordRow["Rif_Listino"] = proprietaColonna.Value?.ToString();
                            break;
                        case "Rif_Lordo":
                            recordRow["Rif_Lordo"] = proprietaColonna.Value?.ToString();
                            break;
                        case "Rif_Netto":
                            recordRow["Rif_Netto"] = proprietaColonna.Value?.ToString();
                            break;
                        case "Type":
                            recordRow["Type"] = proprietaColonna.Value?.ToString();
                            break;
                        case "WireColor":
                            recordRow["WireColor"] = proprietaColonna.Value?.ToString();
                            break;
                    }

                }

                // NewRow only builds a detached row with the table's schema; the row is not part
                // of the table until it is added here.
                table.Rows.Add(recordRow);

                #endregion
            }
        }

        /// <summary>
        /// Costruzione del DataTable con i dati da proporre nel report (Navigazioni e descrizioni articolo)
        /// </summary>
        /// <param name="table"></param>
        /// <param name="listNavigazione"></param>
        /// <param name="descrizioni"></param>
        internal void AddNavigazioneDescrizioneRows(DataTable table, List<Navigazione> listNavigazione, List<ArticoloDescrizione> descrizioni)
        {
            foreach (var navigazione in listNavigazione)
            {
                #region Articolo

                // Rows are produced per description, not per navigation entry. A navigation with
                // no matching description adds nothing, and one with descriptions in three
                // languages adds three rows. A match needs both the brand of the navigation's root
                // and the article id.
                foreach (var item in descrizioni.Where(x => x.RifArticolo.RifBrand_Id == navigazione.RadiceNavigazione?.Brand_Id && x.RifArticolo.Id == navigazione.Articolo_Id))
                {
                    var recordRow = table.NewRow();
                    // The navigation's own IdSupplier goes into the column named Brand.IdSupplier.
                    recordRow["Brand.IdSupplier"] = navigazione.IdSupplier;
                    recordRow["DescrizBreve"] = item.DescrizBreve;
                    // Each row records which language the short description belongs to, taken from
                    // the description's language.
                    recordRow["RifLanguage.DescrizioneBreve"] = item.RifLanguage.DescrizioneBreve;
                    table.Rows.Add(recordRow);
                }

                #endregion
            }
        }

        /// <summary>
        /// Costruzione del DataTable con i dati da proporre nel report (Navigazioni)
        /// </summary>
        /// <param name="table"></param>
        /// <param name="listNavigazione"></param>
        internal void AddNavigazioneRows(DataTable table, List<Navigazione> listNavigazione)
        {
            // Each navigation entry yields exactly one row.
            foreach (var navigazione in listNavigazione)
            {
                #region Articolo

                var recordRow = table.NewRow();
                recordRow["Brand.IdSupplier"] = navigazione.IdSupplier;

                // The parent's IdSupplier comes from the entry in listNavigazione whose Id equals
                // Parent_Id, not from the Parent object itself. An entry without a Parent leaves
                // the column at its default.
                if (navigazione.Parent != null)
                {
                    var parent = listNavigazione.FirstOrDefault(x => x.Id == navigazione.Parent_Id);
                    recordRow["Parent"] = parent.IdSupplier;
                }

                // The article code is written only when the linked article's Type is
                // TipoArticolo.Articolo. For any other type, or when there is no article, the
                // value is null.
                recordRow["Articolo"] = navigazione.Articolo?.Type == TipoArticolo.Articolo ? navigazione.Articolo?.Codice : null;


                table.Rows.Add(recordRow);

                #endregion
            }
        }
        /// <summary>
        /// Costruzione del DataTable con i dati da proporre nel report (Prezzi di listino)
        /// </summary>
        /// <param name="table"></param>
        /// <param name="listPrezzoListino"></param>
        internal void AddPrezzoListinoRows(DataTable table, List<PrezzoListino> listPrezzoListino)
        {
            // Each price entry yields one row holding the price list's description, the article
            // code and the price.
            foreach (var prezzoListino in listPrezzoListino)
            {
                #region Articolo

                var recordRow = table.NewRow();
                recordRow["ListinoDescrizione"] = prezzoListino.Listino.Descrizione;
                recordRow["Articolo"] = prezzoListino.Articolo.Codice;
                // The price is stored as its own value rather than converted to text.
                recordRow["Prezzo"] = prezzoListino.Prezzo;

                table.Rows.Add(recordRow);

                #endregion
            }
        }
        /// <summary>
        /// Costruzione del DataTable con i dati da proporre nel report (Listini)
        /// </summary>
        /// <param name="table"></param>
        /// <param name="listini"></param>
        internal void AddListinoRows(DataTable table, List<Listino> listini)
        {
            // Each price list yields exactly one row.
            foreach (var listino in listini)
            {
                #region Articolo

                var recordRow = table.NewRow();
                recordRow["Descrizione"] = listino.Descrizione;
                // Any TipoListino other than Ufficiale is written as "Custom".
                recordRow["TipoListino"] = (listino.TipoListino == TipoListino.Ufficiale) ? "Ufficiale" : "Custom";
                recordRow["DataValidita"] = listino.DataValidita;
                // The currency is reported by its Sigla, read from Valuta without a null check.
                recordRow["Valuta"] = listino.Valuta.Sigla;
                recordRow["Class"] = listino.Class;
                table.Rows.Add(recordRow);

                #endregion
            }
        }

        #region ALTRO


        /// <summary>
        /// Ordinal, case-insensitive string equality. GetHashCode uses the same ordinal ignore-case
        /// rule, so strings that are equal here also hash alike: "ABC" and "abc" compare equal and
        /// give the same hash. A null string hashes to 0.
        /// </summary>
        internal class CaseInsensitiveComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y) => x.Equals(y, StringComparison.OrdinalIgnoreCase);

            public int GetHashCode(string obj)
            {
                return obj == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj);
            }
        }

        #endregion
    }

}
