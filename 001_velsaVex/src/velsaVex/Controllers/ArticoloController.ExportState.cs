/*
 * Streams the articles returned by a stored procedure to an output stream as one compact JSON
 * array, and holds small helpers that match rows and accessory links to Articolo objects.
 * WriteStreamContent is the entry point: it calls WriteArticoloJson, logs any error that escapes
 * it and then closes the stream. WriteArticoloJson runs the procedure on the owner's connection,
 * resolves the column positions once, and writes one JSON object per result row; a row that fails
 * is logged and the loop goes on to the next one. ArticoloRowLoader numbers DataRows as it reads
 * them and copies descriptions and prices onto Articolo instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Http;
using velsaVex.DataExchange;
using velsaVex.Models;
using ArticleImport;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace velsaVex.Controllers
{

    public partial class ArticoloController : ControllerBase<Articolo>
    {

        private sealed partial class ExportState
        {
            internal void WriteArticoloJson(Stream stream)
            {
                // The owner's Entity Framework connection is cast to SqlConnection and opened only
                // when it is closed, so a connection that is already open is reused as it is.
                SqlConnection conn = (SqlConnection)Context.Owner.db.Database.Connection;
                if (conn.State == ConnectionState.Closed)
                    conn.Open();

                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "Sp_EstrazioneArticoliGrezza";
                    // With no timeout set on the context, the command waits up to 300 seconds.
                    cmd.CommandTimeout = Context.Owner.db.Database.CommandTimeout ?? 300;

                    cmd.Parameters.Add(new SqlParameter("@IdListino",       SqlDbType.UniqueIdentifier) { Value = Context.ParentId });
                    cmd.Parameters.Add(new SqlParameter("@IdVersioneCorrente", SqlDbType.UniqueIdentifier) { Value = LookupId });
                    // ArticoloIdTable is sent as a table-valued parameter of the SQL type
                    // dbo.ArticoloDescrizioneType.
                    cmd.Parameters.Add(
                        new SqlParameter("@IdDescrizioniRichieste", SqlDbType.Structured)
                        {
                            TypeName = "dbo.ArticoloDescrizioneType",
                            Value = ArticoloIdTable
                        });

                    ReaderHolder holder;
                    // With CommandBehavior.CloseConnection, disposing the reader also closes the
                    // connection, even one that was already open before this method ran.
                    holder.Reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    try
                    {
                        var reader = holder.Reader;
                        // leaveOpen keeps the caller's stream open when the writer is disposed,
                        // because WriteStreamContent closes the stream itself. The buffer is 16384
                        // characters.
                        using (StreamWriter sw = new StreamWriter(stream, Encoding.UTF8, 16384, leaveOpen: true))
                        using (JsonTextWriter jw = new JsonTextWriter(sw))
                        {
                            jw.Formatting = Formatting.None;

                            // Column positions are looked up once, before any row is read, and
                            // each row reuses them.
                            int iCod = GetColumnOrdinal("Codice", ref holder);
                            int iId = GetColumnOrdinal("Id", ref holder);
                            int iDesB = GetColumnOrdinal("DescrizBreve", ref holder);
                            int iIdLin = GetColumnOrdinal("IdLingua", ref holder);
                            int iTesto = GetColumnOrdinal("DescrizioneComposta", ref holder);
                            int iInfC = GetColumnOrdinal("TorbenixCode", ref holder);
                            int iPrevC = GetColumnOrdinal("PreviousCodice", ref holder);
                            int iDesC = GetColumnOrdinal("DescrizCompleta", ref holder);
                            int iLun = GetColumnOrdinal("LunghezzaMax", ref holder);
                            int iLarg = GetColumnOrdinal("LarghezzaMax", ref holder);
                            int iAlt = GetColumnOrdinal("AltezzaMax", ref holder);
                            int iPrezzoC = GetColumnOrdinal("PrezzoCosto", ref holder);
                            int iPrezzoV = GetColumnOrdinal("PrezzoVendita", ref holder);
                            GetColumnOrdinal("Cubatura", ref holder);
                            GetColumnOrdinal("GestioneArticolo_Tipo", ref holder);
                            GetColumnOrdinal("IdArticolo", ref holder);
                            GetColumnOrdinal("IdDescrizione", ref holder);
                            int iOrd = GetColumnOrdinal("Ordine", ref holder);
                            int iIdCat = GetColumnOrdinal("IdCategoriaArticolo", ref holder);

                            // The opening bracket is flushed through both writers, so the stream
                            // receives it before the first row is read.
                            jw.WriteStartArray();
                            jw.Flush();
                            sw.Flush();

                            while (reader.Read())
                            {
                                // objectStarted records whether this row's object was opened, so
                                // the catch block knows whether it has an object to end.
                                bool objectStarted = false;
                                try
                                {
                                    jw.WriteStartObject();
                                    objectStarted = true;

                                    // Each property is written only when its column is not DBNull,
                                    // so a null column is left out of the object rather than
                                    // written as null. GetInt32, GetDouble and GetGuid throw when
                                    // the column's provider type does not match, and such a row
                                    // falls into the catch block below.
                                    if (!reader.IsDBNull(iId)) { jw.WritePropertyName("Id"); jw.WriteValue(reader.GetGuid(iId)); }
                                    if (!reader.IsDBNull(iCod)) { jw.WritePropertyName("Codice"); jw.WriteValue(reader.GetString(iCod)); }
                                    if (!reader.IsDBNull(iInfC)) { jw.WritePropertyName("TorbenixCode"); jw.WriteValue(reader.GetInt32(iInfC)); }
                                    if (!reader.IsDBNull(iPrevC)) { jw.WritePropertyName("PreviousCodice"); jw.WriteValue(reader.GetString(iPrevC)); }
                                    if (!reader.IsDBNull(iDesC)) { jw.WritePropertyName("DescrizCompleta"); jw.WriteValue(reader.GetString(iDesC)); }
                                    if (!reader.IsDBNull(iLun)) { jw.WritePropertyName("LunghezzaMax"); jw.WriteValue(reader.GetDouble(iLun)); }
                                    if (!reader.IsDBNull(iLarg)) { jw.WritePropertyName("LarghezzaMax"); jw.WriteValue(reader.GetDouble(iLarg)); }
                                    if (!reader.IsDBNull(iAlt)) { jw.WritePropertyName("AltezzaMax"); jw.WriteValue(reader.GetDouble(iAlt)); }
                                    if (!reader.IsDBNull(iPrezzoC)) { jw.WritePropertyName("PrezzoCosto"); jw.WriteValue(reader.GetDouble(iPrezzoC)); }
                                    if (!reader.IsDBNull(iPrezzoV)) { jw.WritePropertyName("PrezzoVendita"); jw.WriteValue(reader.GetDouble(iPrezzoV)); }
                                    if (!reader.IsDBNull(iOrd)) { jw.WritePropertyName("Ordine"); jw.WriteValue(reader.GetInt32(iOrd)); }
                                    if (!reader.IsDBNull(iIdCat)) { jw.WritePropertyName("IdCategoriaArticolo"); jw.WriteValue(reader.GetGuid(iIdCat)); }

                                    // The short text, the language id and the composed text are
                                    // read into locals because the description block below needs
                                    // all three together.
                                    string tA = null;
                                    if (!reader.IsDBNull(iDesB)) tA = reader.GetString(iDesB);

                                    Guid? idA = null;
                                    if (!reader.IsDBNull(iIdLin)) idA = reader.GetGuid(iIdLin);

                                    string textC = null;
                                    if (!reader.IsDBNull(iTesto)) textC = reader.GetString(iTesto);

                                    // A description is written only when the row's language id is
                                    // in LinguaById; with an unknown or null language the article
                                    // has no Descrizioni, even if it has text.
                                    if (idA.HasValue && LinguaById.ContainsKey(idA.Value))
                                    {
                                        jw.WritePropertyName("Descrizioni");
                                        jw.WriteStartArray();

                                        jw.WriteStartObject();
                                        jw.WritePropertyName("DescrizBreve");
                                        // Composed text that is not blank takes precedence. For
                                        // example, textC "  " with tA "Vite M6" writes "Vite M6",
                                        // while textC "Vite M6 zincata" writes the composed text.
                                        // When both are null, null is written.
                                        jw.WriteValue(string.IsNullOrWhiteSpace(textC) ? tA : textC);

                                        // Lingua is written as a nested object that carries only
                                        // the language Id.
                                        jw.WritePropertyName("Lingua");
                                        jw.WriteStartObject();
                                        jw.WritePropertyName("Id");
                                        jw.WriteValue(idA.Value);
                                        jw.WriteEndObject();

                                        // The DescrizCompleta array, with its single
                                        // DescrizioneComposta entry, appears only when the
                                        // composed text has non-whitespace content.
                                        if (!string.IsNullOrWhiteSpace(textC))
                                        {
                                            jw.WritePropertyName("DescrizCompleta");
                                            jw.WriteStartArray();
                                            jw.WriteStartObject();
                                            jw.WritePropertyName("DescrizioneComposta");
                                            jw.WriteValue(textC);
                                            jw.WriteEndObject();
                                            jw.WriteEndArray();
                                        }

                                        jw.WriteEndObject();
                                        jw.WriteEndArray();
                                    }

                                    jw.WriteEndObject();
                                    objectStarted = false;
                                }
                                catch (Exception ex)
                                {
                                    // The error is logged and the loop moves on to the next row.
                                    // Any properties this row had already written stay in the
                                    // output.
                                    new DataExchangeWriteLog() {  ProcessName = "ELABORA + INTERROGA / DOCUMENT / ARTICOLI", ErrorMessage = "Errore lettura articolo: " + ex.Message }.WriteLogEntry();
                                    if (objectStarted)
                                    {
                                        try { jw.WriteEndObject(); } catch { }
                                        objectStarted = false;
                                    }
                                }
                            }

                            // The closing bracket is written only when the read loop ends without
                            // an exception. An error from reader.Read itself skips it and goes to
                            // WriteStreamContent's handler.
                            jw.WriteEndArray();
                            jw.Flush();
                            sw.Flush();
                        }
                    }
                    finally
                    {
                        // Disposing the reader here also closes the connection, because of
                        // CloseConnection.
                        if (holder.Reader != null)
                            holder.Reader.Dispose();
                    }
                }
            }

            /// <summary>
            /// The method has the shape of an Action&lt;Stream, HttpContent, TransportContext&gt;
            /// callback. The content and context arguments are not used.
            /// </summary>
            internal void WriteStreamContent(Stream stream, HttpContent content, TransportContext context)
            {
                try
                {
                    WriteArticoloJson(stream);
                }
                catch (Exception ex)
                {
                    // An exception that reaches this handler is only logged. Output already
                    // flushed to the stream stays there as it is.
                    new DataExchangeWriteLog() {  ProcessName = "ELABORA + INTERROGA / DOCUMENT / ARTICOLI", ErrorMessage = "Errore di esportazione: " + ex.Message }.WriteLogEntry();
                }
                finally
                {
                    // The stream is always closed, even after an error, and any exception thrown
                    // by Close is swallowed.
                    try { stream.Close(); } catch { }
                }
            }
        }

        /// <summary>
        /// Holds the rows read from a DataTable, in the form ArticleRow&lt;Id, cost, sale price,
        /// short text, full text, index&gt;, together with an id-to-index map that the caller
        /// fills.
        /// </summary>
        private sealed class ArticoloRowLoader
        {
            /// <summary>
            /// A running counter: each ReadRow call takes its current value and then increments it.
            /// </summary>
            public int RowIndex;
            public List<Guid> ArticoloIds;
            public Dictionary<Guid, int> IndexById;
            public List<ArticleRow<Guid, double?, double?, string, string, int>> Rows;

            internal ArticleRow<Guid, double?, double?, string, string, int> ReadRow(DataRow row)
            {
                Guid id = row.Field<Guid>("Id");
                double? prezzoCosto = row.Field<double?>("PrezzoCosto");
                double? prezzoVendita = row.Field<double?>("PrezzoVendita");
                string descrizBreve = row.Field<string>("DescrizBreve");
                string descrizCompleta = row.Field<string>("DescrizCompleta");
                // Post-increment: starting from 0, the first row gets index 0, the second gets 1,
                // and so on.
                int index = RowIndex++;
                return new ArticleRow<Guid, double?, double?, string, string, int>(id, prezzoCosto, prezzoVendita, descrizBreve, descrizCompleta, index);
            }

            internal int GetIndex(Articolo articolo)
            {
                // The Dictionary indexer throws KeyNotFoundException when the article's Id is not
                // in IndexById.
                return IndexById[articolo.Id];
            }

            internal void ApplyRow(Articolo articolo)
            {
                // When several rows share the article's Id, only the first one is used.
                var desc = Rows.FirstOrDefault(c => c.Id == articolo.Id);
                // Any existing Descrizioni are replaced with a single-entry list built from the
                // row's short and full text.
                articolo.Descrizioni = new List<ArticoloDescrizione>(){ new ArticoloDescrizione(){ DescrizBreve = desc.DescrizBreve, DescrizCompleta = desc.DescrizCompleta } };
                articolo.PrezzoCosto = desc.PrezzoCosto;
                articolo.PrezzoVendita = desc.PrezzoVendita;
            }
        }

        private sealed class AccessorioLinkScope
        {
            public ArticoloLegameAccessorio Link;

            /// <summary>
            /// Returns true only when the accessory has a reference and that reference's Id equals
            /// the PreviousId of this link's accessory. With a null reference it returns false
            /// without reading Link.
            /// </summary>
            internal bool MatchesAccessorio(ArticoloLegameAccessorio accessorio)
            {
                if (accessorio.RifAccessorio != null)
                {
                    return accessorio.RifAccessorio.Id == Link.RifAccessorio.PreviousId;
                }
                return false;
            }
        }

        private sealed partial class DescriptionFilterScope
        {
            public ArticoloDescrizione Descrizione;
        }
    }
}
