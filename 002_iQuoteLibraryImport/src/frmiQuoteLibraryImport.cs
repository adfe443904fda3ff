/*
 * Builds the import form: the constructor makes the window fixed-size, loads six catalogs from
 * XML, creates four empty public lists and passes them with four of the catalogs to
 * ImportValidator.MapImportedEntities, then creates the SQL access object.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using velsaVex.Models;

namespace iQuoteLibraryImport
{
	public partial class frmiQuoteLibraryImport : Form
	{
		AxSql SqlAccess;
		LingueList Languages;
		ValuteList Currencies;
		AllacciamentoList Connections;
		TipiAllacciamentoList ConnectionTypes;
		ProprietaList Properties;
		ProprietaTipoAllacciamentoList ConnectionTypeProperties;

		public List<TipoAllacciamento> ListTipoAllacciamento;
		public List<ProprietaTipoAllacciamento> ListProprietaTipoAllacciamento;
		public List<Allacciamento> ListAllacciamento;
		public List<Proprieta> ListProprieta;

		private IContainer components;

		public frmiQuoteLibraryImport()
		{
			InitializeComponent();
			// A fixed single border with no maximize box keeps the form at its designed size.
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;

			Languages = LingueList.FromXmlAuto();
			Currencies = ValuteList.FromXmlAuto();
			Connections = AllacciamentoList.FromXmlAuto();
			ConnectionTypes = TipiAllacciamentoList.FromXmlAuto();
			Properties = ProprietaList.FromXmlAuto();
			ConnectionTypeProperties = ProprietaTipoAllacciamentoList.FromXmlAuto();

			ListTipoAllacciamento = new List<TipoAllacciamento>();
			ListProprieta = new List<Proprieta>();
			ListAllacciamento = new List<Allacciamento>();
			ListProprietaTipoAllacciamento = new List<ProprietaTipoAllacciamento>();

			// The four lists must be created above before this call, since it receives them
			// together with the loaded catalogs.
			EmbeddedResources.ImportValidator.MapImportedEntities(ListTipoAllacciamento, ListProprieta, ListAllacciamento, ListProprietaTipoAllacciamento, Connections, ConnectionTypes, Properties, ConnectionTypeProperties);
			SqlAccess = new AxSql(null);
		}

	}
}
