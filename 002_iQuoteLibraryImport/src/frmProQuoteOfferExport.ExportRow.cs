/*
 * Defines a private value type that groups one quote and offer record's identifiers, amounts and
 * descriptive text fields.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System.ComponentModel;
using System.Windows.Forms;

namespace iQuoteLibraryImport
{
	public partial class frmProQuoteOfferExport : System.Windows.Forms.Form
	{
		/// <summary>
		/// As a struct, each assignment copies every field, and an unset instance holds zeros and
		/// null strings.
		/// </summary>
		private struct ExportRow
		{
			public long QuoteId;
			public long OfferId;
			public double Amount;
			public string CustomerName;
			public string CustomerCode;
			public string Description;
			public string Currency;
			public double Discount;
			public string Notes;
			public string Status;
			public string Reference;
			public string Salesperson;
			public string Territory;
			public string Channel;
			public long ExpiryTicks;
		}
	}
}
