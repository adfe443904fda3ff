/*
 * Holds the export form's small UI helpers and the nested predicate and state classes it passes
 * around during an export. The helpers only flip Enabled on the input controls and export button,
 * or Visible on the progress bar. Each nested class keeps the value to compare in a public field,
 * and its instance methods test a model object or DataRow against that field or against a string
 * fetched with StringResources.GetString by numeric id. That field has to be assigned before the
 * method is used as a predicate, because the method reads it on every call.
 */
using System;
using System.Data;
using System.Windows.Forms;

using EmbeddedResources;

using velsaVex.Models;

namespace iQuoteLibraryImport
{
    public partial class frmProQuoteOfferExport : Form
    {
        /// <summary>
        /// The Disable/Enable and Show/Hide helpers come in pairs on the same controls; they change
        /// only Enabled or Visible and leave the text and check state the controls hold untouched.
        /// </summary>
        private void DisableSelectAll()
        {
            SelectAllCheckBox.Enabled = false;
        }

        private void DisableExportButton()
        {
            exportButton.Enabled = false;
        }

        /// <summary>
        /// Only visibility changes here; the bar's Maximum and Value are set through ExportState,
        /// so showing the bar does not reset its progress.
        /// </summary>
        private void ShowProgressBar()
        {
            exportProgressBar.Visible = true;
        }

        private void EnableClientNameTextBox()
        {
            ClientNameTextBox.Enabled = true;
        }

        private void EnableOfferNameTextBox()
        {
            OfferNameTextBox.Enabled = true;
        }

        private void EnableQuoteCodeTextBox()
        {
            QuoteCodeTextBox.Enabled = true;
        }

        private void EnableIncludeOptions()
        {
            IncludeOptionsCheckBox.Enabled = true;
        }

        private void EnableSelectAll()
        {
            SelectAllCheckBox.Enabled = true;
        }

        private void EnableExportButton()
        {
            exportButton.Enabled = true;
        }

        private void HideProgressBar()
        {
            exportProgressBar.Visible = false;
        }

        /// <summary>
        /// Groups equality and column-read predicates that take no per-call state; each compares
        /// against a resource string looked up on every call, so nothing is stored besides the
        /// static delegate slots.
        /// </summary>
        [Serializable]
        private sealed class FilterCache
        {
            /// <summary>
            /// Each CodeFilter field has the same signature as the MatchesCode methods below, Func
            /// of Allacciamento to bool, so any of those methods can be stored in one.
            /// </summary>
            public static Func<Allacciamento, bool> CodeFilterOne;
            public static Func<Allacciamento, bool> CodeFilterTwo;
            public static Func<Allacciamento, bool> CodeFilterThree;
            public static Func<Allacciamento, bool> CodeFilterFour;
            public static Func<Allacciamento, bool> CodeFilterFive;
            public static Func<Allacciamento, bool> CodeFilterSix;
            public static Func<Allacciamento, bool> CodeFilterSeven;
            public static Func<Allacciamento, bool> CodeFilterEight;
            public static Func<Allacciamento, bool> CodeFilterNine;
            public static Func<Allacciamento, bool> CodeFilterTen;
            public static Func<Allacciamento, bool> CodeFilterEleven;
            public static Func<Allacciamento, bool> CodeFilterTwelve;
            public static Func<Allacciamento, bool> CodeFilterThirteen;
            public static Func<Allacciamento, bool> CodeFilterFourteen;
            public static Func<Allacciamento, bool> CodeFilterFifteen;
            public static Func<Allacciamento, bool> CodeFilterSixteen;
            public static Func<Allacciamento, bool> CodeFilterSeventeen;
            public static Func<Allacciamento, bool> CodeFilterEighteen;
            public static Func<Allacciamento, bool> CodeFilterNineteen;
            public static Func<Allacciamento, bool> CodeFilterTwenty;
            public static Func<Allacciamento, bool> CodeFilterTwentyOne;
            public static Func<Allacciamento, bool> CodeFilterTwentyTwo;
            public static Func<Allacciamento, bool> CodeFilterTwentyThree;
            public static Func<Allacciamento, bool> CodeFilterTwentyFour;
            public static Func<Allacciamento, bool> CodeFilterTwentyFive;
            /// <summary>
            /// RowFilter matches the signature of MatchesRowName, and the four RowLongKey fields
            /// match the ReadLongColumn methods, which turn a DataRow into a long key.
            /// </summary>
            public static Func<DataRow, bool> RowFilter;
            public static Func<DataRow, long> RowLongKeyOne;
            public static Func<DataRow, long> RowLongKeyTwo;
            public static Func<DataRow, long> RowLongKeyThree;
            public static Func<DataRow, long> RowLongKeyFour;

            /// <summary>
            /// Created once when the type initializes; the instance methods read no instance
            /// fields, so every call through this object gives the same result as through any other
            /// instance.
            /// </summary>
            public static readonly FilterCache Instance = new FilterCache();

            /// <summary>
            /// Compares with string ==, which is ordinal and case-sensitive; a null Codice gives
            /// false unless the resource lookup also yields null, and a null connection throws
            /// NullReferenceException.
            /// </summary>
            internal bool MatchesCodeOne(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41275);
            }

            internal bool MatchesCodeTwo(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41280);
            }

            internal bool MatchesCodeThree(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41287);
            }

            internal bool MatchesCodeFour(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41292);
            }

            internal bool MatchesCodeFive(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41299);
            }

            internal bool MatchesCodeSix(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41308);
            }

            internal bool MatchesCodeSeven(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41315);
            }

            internal bool MatchesCodeEight(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41324);
            }

            internal bool MatchesCodeNine(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41333);
            }

            internal bool MatchesCodeTen(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41342);
            }

            internal bool MatchesCodeEleven(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41349);
            }

            internal bool MatchesCodeTwelve(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41356);
            }

            internal bool MatchesCodeThirteen(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41365);
            }

            internal bool MatchesCodeFourteen(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41372);
            }

            internal bool MatchesCodeFifteen(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41381);
            }

            internal bool MatchesCodeSixteen(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41392);
            }

            internal bool MatchesCodeSeventeen(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41401);
            }

            internal bool MatchesCodeEighteen(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41406);
            }

            internal bool MatchesCodeNineteen(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41413);
            }

            internal bool MatchesCodeTwenty(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41420);
            }

            internal bool MatchesCodeTwentyOne(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41429);
            }

            internal bool MatchesCodeTwentyTwo(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41440);
            }

            internal bool MatchesCodeTwentyThree(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41449);
            }

            internal bool MatchesCodeTwentyFour(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41458);
            }

            internal bool MatchesCodeTwentyFive(Allacciamento connection)
            {
                return connection.Codice == StringResources.GetString(41465);
            }

            /// <summary>
            /// Field&lt;string&gt; returns null for a DBNull cell, so such a row does not match; a
            /// table without the looked-up column makes the row indexer throw ArgumentException.
            /// </summary>
            internal bool MatchesRowName(DataRow row)
            {
                return row.Field<string>(StringResources.GetString(41472)) == StringResources.GetString(41481);
            }

            /// <summary>
            /// All four ReadLongColumn methods look up the same resource id and so read the same
            /// column; Field&lt;long&gt; throws InvalidCastException when that cell is DBNull.
            /// </summary>
            internal long ReadLongColumnOne(DataRow row)
            {
                return row.Field<long>(StringResources.GetString(41484));
            }

            internal long ReadLongColumnTwo(DataRow row)
            {
                return row.Field<long>(StringResources.GetString(41484));
            }

            internal long ReadLongColumnThree(DataRow row)
            {
                return row.Field<long>(StringResources.GetString(41484));
            }

            internal long ReadLongColumnFour(DataRow row)
            {
                return row.Field<long>(StringResources.GetString(41484));
            }
        }

        /// <summary>
        /// LanguageId must be assigned before MatchesLanguageId is used; as a long field it starts
        /// at 0, so an unset filter matches languages whose IdLinguaPq is 0.
        /// </summary>
        private sealed class LanguageIdFilter
        {
            public long LanguageId;

            internal bool MatchesLanguageId(LingueListLingua language)
            {
                return language.IdLinguaPq == LanguageId;
            }
        }

        private sealed class CompanyNameFilter
        {
            public string CompanyName;

            /// <summary>
            /// A null or empty Ragionesociale returns false before Equals is called, which avoids a
            /// NullReferenceException; the comparison ignores case, so "ACME" matches "acme", and a
            /// null CompanyName never matches.
            /// </summary>
            internal bool MatchesCompanyName(Anagrafica customer)
            {
                if (!string.IsNullOrEmpty(customer.Ragionesociale))
                {
                    return customer.Ragionesociale.Equals(CompanyName, StringComparison.OrdinalIgnoreCase);
                }
                return false;
            }
        }

        /// <summary>
        /// Carries the owning form and the table being exported so its methods can drive the
        /// owner's progress bar; Owner and Table must both be set before any method runs.
        /// </summary>
        private sealed class ExportState
        {
            public frmProQuoteOfferExport Owner;
            public DataTable Table;
            public Action ProgressStepOne;
            public Action ProgressStepTwo;
            public Action ProgressStepThree;
            public Action ProgressStepFour;
            public Action ProgressStepFive;
            public Action ProgressStepSix;

            /// <summary>
            /// One step more than the row count, so each row can take one step and one step is left
            /// over; with 10 rows Maximum becomes 11.
            /// </summary>
            internal void SetProgressMaximum()
            {
                Owner.exportProgressBar.Maximum = Table.Rows.Count + 1;
            }

            /// <summary>
            /// Value is set back to 0, the ProgressBar default Minimum, so a second export starts
            /// the bar from empty.
            /// </summary>
            internal void ResetProgressValue()
            {
                Owner.exportProgressBar.Value = 0;
            }

            /// <summary>
            /// Refresh repaints the bar at once instead of waiting for the message loop, so
            /// progress shows even while the UI thread is busy exporting rows.
            /// </summary>
            internal void RefreshProgressOne()
            {
                Owner.exportProgressBar.Refresh();
            }

            /// <summary>
            /// With 10 rows the Maximum is 11, so eleven increments reach the end; a twelfth would
            /// push Value above Maximum and ProgressBar throws ArgumentOutOfRangeException.
            /// </summary>
            internal void IncrementProgress()
            {
                Owner.exportProgressBar.Value += 1;
            }

            internal void RefreshProgressTwo()
            {
                Owner.exportProgressBar.Refresh();
            }

            internal void RefreshProgressThree()
            {
                Owner.exportProgressBar.Refresh();
            }

            internal void RefreshProgressFour()
            {
                Owner.exportProgressBar.Refresh();
            }

            internal void RefreshProgressFive()
            {
                Owner.exportProgressBar.Refresh();
            }

            internal void RefreshProgressSix()
            {
                Owner.exportProgressBar.Refresh();
            }
        }

        /// <summary>
        /// Holds the expected id, source and target names and type id that the row predicates below
        /// compare against; all four fields must be set before those predicates are used.
        /// </summary>
        private sealed class RigaFilterContext
        {
            public long ExpectedRowId;
            public string SourceName;
            public string TargetName;
            public long ExpectedTypeId;

            /// <summary>
            /// The &amp;&amp; chain stops at the first failing test, so the two long columns are
            /// read only for rows that already pass the string tests; a DBNull in a string column
            /// compares unequal to "", and a DBNull in either long column throws
            /// InvalidCastException.
            /// </summary>
            internal bool MatchesPendingRow(DataRow row)
            {
                return row.Field<string>(StringResources.GetString(41472)) != StringResources.GetString(41481)
                    && row.Field<string>(StringResources.GetString(5591)) == ""
                    && row.Field<string>(StringResources.GetString(5574)) == ""
                    && row.Field<long>(StringResources.GetString(41505)) == -1L
                    && row.Field<long>(StringResources.GetString(41544)) == ExpectedRowId;
            }

            internal bool MatchesNamedRow(DataRow row)
            {
                string rowKind = row.Field<string>(StringResources.GetString(41472));
                // A row whose kind equals any of these eight resource strings is excluded before
                // the name columns are read, so those rows never match even when their names
                // would.
                if (rowKind == StringResources.GetString(41481)
                    || rowKind == StringResources.GetString(8613)
                    || rowKind == StringResources.GetString(41569)
                    || rowKind == StringResources.GetString(41572)
                    || rowKind == StringResources.GetString(41575)
                    || rowKind == StringResources.GetString(41578)
                    || rowKind == StringResources.GetString(41581)
                    || rowKind == StringResources.GetString(41584))
                {
                    return false;
                }

                // The same replacement is applied to both SourceName and TargetName before
                // comparing, but not to the row's own columns; a null SourceName or TargetName
                // throws NullReferenceException here.
                string oldValue = StringResources.GetString(41604);
                string newValue = StringResources.GetString(41607);
                return row.Field<string>(StringResources.GetString(41587)) == SourceName.Replace(oldValue, newValue)
                    && row.Field<string>(StringResources.GetString(41612)) == TargetName.Replace(oldValue, newValue);
            }

            /// <summary>
            /// Reads the column with Field&lt;long&gt;, so a DBNull cell throws
            /// InvalidCastException instead of returning false.
            /// </summary>
            internal bool MatchesTypeId(DataRow row)
            {
                return row.Field<long>(StringResources.GetString(41637)) == ExpectedTypeId;
            }
        }

        /// <summary>
        /// TargetConnection and its Type must be non-null, since every call dereferences
        /// TargetConnection.Type.Id; properties match when their TipoAllacciamento has the same Id.
        /// </summary>
        private sealed class AllacciamentoBuilder
        {
            public Allacciamento TargetConnection;

            internal bool MatchesConnectionType(ProprietaTipoAllacciamento property)
            {
                return property.TipoAllacciamento.Id == TargetConnection.Type.Id;
            }
        }

        private sealed class BrandFilter
        {
            public string Brand;

            /// <summary>
            /// An offer with a null or empty Brand never matches; otherwise the match ignores case,
            /// so "Acme" equals "ACME".
            /// </summary>
            internal bool MatchesBrand(ListinoOfferta offer)
            {
                if (!string.IsNullOrEmpty(offer.Brand))
                {
                    return offer.Brand.Equals(Brand, StringComparison.OrdinalIgnoreCase);
                }
                return false;
            }
        }

        private sealed class CurrencyCodeFilter
        {
            public string Sigla;

            /// <summary>
            /// Follows the same rule as BrandFilter: an empty or null Sigla on the currency gives
            /// false, and otherwise "eur" matches "EUR".
            /// </summary>
            internal bool MatchesCurrencyCode(ValuteListValuta currency)
            {
                if (!string.IsNullOrEmpty(currency.Sigla))
                {
                    return currency.Sigla.Equals(Sigla, StringComparison.OrdinalIgnoreCase);
                }
                return false;
            }
        }
    }
}
