namespace velsaVex.DataExchange
{
    /// <summary>
    /// Rappresenta un file JSON esportato da un DB in commercio (LibrettoNext)
    /// che contiene dati archivio (categorie merceologiche/settori) destinati
    /// al server di deploy
    /// </summary>
    public class ArchivioComune
    {
        /// <summary>
        /// The name identifies the file; the hash lets the same name with changed content be told
        /// apart.
        /// </summary>
        private string __NomeFile;
        public string NomeFile { get { return __NomeFile; } set { __NomeFile = value; } }

        private string __Hash;
        public string Hash { get { return __Hash; } set { __Hash = value; } }
    }

}
