/*
 * Two holders carry a connection code with its connection, and a property type, so their methods
 * can serve as match predicates over Allacciamento, ProprietaTipoAllacciamento and Proprieta
 * records.
 */
using velsaVex.Models;

namespace ArticleImport
{
    internal partial class AllacciamentoArticoloImporter
    {
        /// <summary>The connection type (by code) whose properties BuildConnectionProperties fills.</summary>
        private sealed class ConnectionContext
        {
            public string Code;
            public Allacciamento Connection;

            internal bool MatchesConnection(Allacciamento allacciamento) => allacciamento.Codice == Code;

            /// <summary>
            /// Connection must be assigned before this is called; while it is null the call throws.
            /// </summary>
            internal bool MatchesPropertyType(ProprietaTipoAllacciamento tipo) => tipo.Allacciamento_Id == Connection.Id;
        }

        private sealed class PropertyContext
        {
            public ProprietaTipoAllacciamento PropertyType;

            /// <summary>
            /// PropertyType must be set first.
            /// </summary>
            internal bool MatchesProperty(Proprieta proprieta) => proprieta.Id == PropertyType.Proprieta_Id;
        }
    }
}
