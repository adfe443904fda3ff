/*
 * Plain data holder pairing a file name, a TipoFileAggiornamento value and a username, each read
 * and written through its own property.
 */
namespace velsaVex.DataExchange
{
	public class FileAggiornamentoAutomatico
	{
		private string nomeFile;

		private TipoFileAggiornamento tipo;

		private string username;

		public string NomeFile
		{
			get
			{
				return this.nomeFile;
			}
			// The setter stores the value exactly as given, so null or empty names pass through.
			set
			{
				this.nomeFile = value;
			}
		}

		public TipoFileAggiornamento Tipo
		{
			get
			{
				return this.tipo;
			}
			set
			{
				this.tipo = value;
			}
		}

		public string Username
		{
			get
			{
				return this.username;
			}
			set
			{
				this.username = value;
			}
		}
	}
}
