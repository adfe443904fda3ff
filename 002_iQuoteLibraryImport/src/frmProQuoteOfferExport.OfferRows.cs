/*
 * Builds a tree of offer rows from a DataTable of exported quote lines, walking down from the
 * top-level rows through complex lines and accessories. GetRigheRec picks the rows for one level
 * and maps each one through SetValuesOnRigaOfferta. It then attaches the article, supplier, price
 * lists and paired connections to the row, appends it to a shared list, and recurses for complex
 * and accessory rows. The row counter is passed by ref, so numbering runs depth-first across the
 * whole tree. ParseRowType turns the one-letter type code into a RowType.
 */
using EmbeddedResources;
using velsaVex.Enums;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace iQuoteLibraryImport
{
    public partial class frmProQuoteOfferExport : Form
    {
        /// <summary>
        /// Recursively adds offer rows to ListaRighe, parents before their children.
        /// rifRootAccessorio picks which rows form the current level. numeroriga is shared through
        /// every level, so if it starts at 1, a top row gets 1, its two children get 2 and 3, and
        /// the next top row gets 4. A row that is skipped never recurses, so its whole subtree is
        /// left out.
        /// </summary>
        public void GetRigheRec(velsaVex.Models.OffertaTestata ot, DataTable dt, velsaVex.Models.OffertaRiga Parent, long rifRootAccessorio, string LayoutId, string LayoutGruppo, List<velsaVex.Models.OffertaRiga> ListaRighe, ref int numeroriga, long idOffer)
        {
            // Stays empty when the table has no rows, so nothing is added and no recursion
            // happens.
            List<DataRow> listRipts = new List<DataRow>();

            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    // The branch depends only on LayoutId and LayoutGruppo both being null, not on
                    // the depth of the call. Recursive calls pass the layout values read from the
                    // current row.
                    if (LayoutId == null && LayoutGruppo == null)
                    {
                        // For the top level, takes rows with neither a complex-line reference nor
                        // an accessory reference, in position order.
                        listRipts = dt.AsEnumerable().Where(x => x.IsNull($"{KeyMapping.idriferimentoRigaComplessa}") && x.IsNull($"{KeyMapping.idriferimento_accessorio}")).OrderBy(x => x[$"{KeyMapping.posizione_riga}"]).ToList();
                        // Appends the rows whose accessory reference equals idOffer, after the
                        // free rows. Each of the two groups is sorted only within itself.
                        var listRiptsOfferta = dt.AsEnumerable().Where(x => !x.IsNull($"{KeyMapping.idriferimento_accessorio}") && x.Field<long>($"{KeyMapping.idriferimento_accessorio}") == idOffer).OrderBy(x => x[$"{KeyMapping.posizione_riga}"]).ToList();
                        // Appending keeps the free rows first, so their numbers come before those
                        // of the offer-level accessories.
                        listRipts.AddRange(listRiptsOfferta);
                    }
                    else if (rifRootAccessorio == -1)
                        listRipts = dt.AsEnumerable().Where(x => !x.IsNull($"{KeyMapping.idriferimento_accessorio}") && x.Field<long>($"{KeyMapping.codice}") == rifRootAccessorio).OrderBy(x => x[$"{KeyMapping.posizione_riga}"]).ToList();
                    else
                        listRipts = dt.AsEnumerable().Where(x => !x.IsNull($"{KeyMapping.idriferimentoRigaComplessa}") && x.Field<long>($"{KeyMapping.idriferimentoRigaComplessa}") == rifRootAccessorio).OrderBy(x => x[$"{KeyMapping.posizione_riga}"]).ToList();
                    // Ends this level when no rows match. This also ends the recursion at leaf
                    // rows.
                    if (listRipts == null || listRipts != null && listRipts.Count() == 0)
                    {
                        return;
                    }

                    // Goes through the rows in position order. Each kept row is numbered and fully
                    // expanded before the next one, which gives the depth-first numbering.
                    foreach (var rt in listRipts)
                    {
                        // Rows whose state parses as Rinominato are skipped together with anything
                        // below them.
                        if (ParseStato(rt[$"{KeyMapping.stato}"]) != Stato.Rinominato)
                        {
                            // When SetValuesOnRigaOfferta returns false, the row is dropped and
                            // numeroriga does not advance, so the numbering has no gaps.
                            var offRow = new velsaVex.Models.OffertaRiga();
                            //imposto i valori della riga dell'offerta di iQuote.
                            if (SetValuesOnRigaOfferta(offRow, rt))
                            {
                                //imposto la testata
                                offRow.RifIdOfferta = ot;
                                // The number is taken before the increment, so this row gets the
                                // current value and its first child gets the next one.
                                offRow.NumeroRiga = numeroriga;
                                //imposto il padre
                                offRow.Parent = Parent;
                                // Parent is null when the caller gives no parent, and then
                                // Parent_Id is null as well.
                                offRow.Parent_Id = offRow.Parent?.Id;
                                // Incrementing here, before recursing, keeps the numbers unique
                                // across all levels because the counter is passed by ref.
                                numeroriga++;
                                //imposto il layout
                                LayoutId = ToNullableString(rt[$"{KeyMapping.desrccLayout}"]);
                                LayoutGruppo = ToNullableString(rt[$"{KeyMapping.desrccGruppo}"]);
                                //imposto l'articolo
                                offRow.RifArticolo = LoadArticle(rt);
                                // The Id stays null when LoadArticle returns null.
                                offRow.RifArticolo_Id = offRow.RifArticolo?.Id;
                                //prendo gli allacciamenti iQuote a partire dagli allacciamenti su pq
                                var allaccesProQuote = ParseExportRows(rt.Field<string>($"{KeyMapping.Allacciamenti}"));
                                offRow.Allacciamenti = new List<AllacciamentoRigaOfferta>();
                                foreach (var allacc in allaccesProQuote)
                                {
                                    // Wraps the connection that matches the exported OfferId. The
                                    // same object is shared by the inner and outer links below.
                                    var allaccRigaOffIQuote = new
                                    {
                                        Allacciamento = GetIQAllacciamentoFromPQRifId(ListAllacciamento, allacc.OfferId)
                                    };
                                    // Fills the connection type's property list with the property
                                    // definitions whose connection type has the same Id. This
                                    // changes the connection object looked up from
                                    // ListAllacciamento.
                                    allaccRigaOffIQuote.Allacciamento.Type.Proprieta =
                                        ListProprietaTipoAllacciamento
                                            .Where(x => x.TipoAllacciamento.Id == allaccRigaOffIQuote.Allacciamento.Type.Id)
                                            .ToList();
                                    // One Guid is shared by the inner and outer link made from the
                                    // same connection, so the two can be matched as a pair.
                                    Guid currentGuid = Guid.NewGuid();
                                    //secondo e terzo allacciamento
                                    AllacciamentoRigaOfferta allaccInterno = new AllacciamentoRigaOfferta()
                                    {
                                        Allacciamento = allaccRigaOffIQuote.Allacciamento,
                                        RigaOfferta = offRow,
                                        InternoEsterno = InternoEsterno.Interno,
                                        IdGruppo = currentGuid
                                    };
                                    // Each exported connection therefore adds two links to the
                                    // row: one Interno and one Esterno.
                                    AllacciamentoRigaOfferta allaccEsterno = new AllacciamentoRigaOfferta()
                                    {
                                        Allacciamento = allaccRigaOffIQuote.Allacciamento,
                                        RigaOfferta = offRow,
                                        InternoEsterno = InternoEsterno.Esterno,
                                        IdGruppo = currentGuid
                                    };

                                    //imposto le proprietà per ogni allaccio istanziando un oggetto di tipo AllacciamentoRigaOfferta
                                    var proprietaRelativeAllDaOggettoPq = new List<ProprietaIstanzaAllacciamentoRigaOfferta>();
                                    // Called once for each side, so the inner and outer links each
                                    // get their own list of property instances, built from the
                                    // same exported entry.
                                    proprietaRelativeAllDaOggettoPq = CreateLinkPropertyInstances(allaccRigaOffIQuote.Allacciamento, allacc, allaccInterno);
                                    allaccInterno.Proprieta = proprietaRelativeAllDaOggettoPq;
                                    proprietaRelativeAllDaOggettoPq = CreateLinkPropertyInstances(allaccRigaOffIQuote.Allacciamento, allacc, allaccEsterno);
                                    allaccEsterno.Proprieta = proprietaRelativeAllDaOggettoPq;
                                    offRow.Allacciamenti.Add(allaccInterno);
                                    offRow.Allacciamenti.Add(allaccEsterno);
                                }
                                // Price lists are assigned after the connections and before the
                                // supplier. offRow is passed by ref together with the offer
                                // header.
                                AssignListini(ref offRow, ot);

                                //imposto fornitore
                                offRow.RifFornitore = LoadCustomerRecord(rt.Field<long>($"{KeyMapping.fornitore_rif}"));
                                offRow.RifFornitore_Id = offRow.RifFornitore?.Id;
                                // Adding before recursing puts each parent ahead of its children
                                // in ListaRighe.
                                ListaRighe.Add(offRow);
                                // Both complex lines and accessories pass their own codice down.
                                // Unless that value is -1, the next level selects the rows whose
                                // complex-line reference equals it.
                                if (offRow.Tipo == RowType.RigaComplessa)
                                {
                                    // A complex line passes its own codice, so the rows listed under
                                    // it are those whose complex-line reference equals that codice.
                                    GetRigheRec(ot, dt, offRow, rt.Field<long>($"{KeyMapping.codice}"), LayoutId, LayoutGruppo, ListaRighe, ref numeroriga, idOffer);
                                }
                                else if (offRow.Tipo == RowType.Accessory)
                                {
                                    GetRigheRec(ot, dt, offRow, rt.Field<long>($"{KeyMapping.codice}"), LayoutId, LayoutGruppo, ListaRighe, ref numeroriga, idOffer);
                                }

                            }
                        }

                    };
                };
            }
        }

        /// <summary>
        /// Copies the columns of one exported row onto an offer row. Any exception, including the
        /// quantity check, is logged with the row's offer_id, and the method returns false so the
        /// caller skips the row.
        /// </summary>
        public bool SetValuesOnRigaOfferta(velsaVex.Models.OffertaRiga or, DataRow datarow)
        {
            try
            {
                // The type is set first because it decides which columns are read. An unknown
                // letter gives null, and that row follows the full item path below.
                or.Tipo = ParseRowType(datarow[$"{KeyMapping.tipo}"]);
                or.Status = Stato.Ripristinato;
                // A missing creation date or last-change date falls back to the current time.
                or.DataCreazione = ParseNullableDate(datarow[$"{KeyMapping.data_riga}"]) ?? DateTime.Now;
                or.DataModifica = ParseNullableDate(datarow[$"{KeyMapping.data_ultima}"]) ?? DateTime.Now;
                // A complex line reads only a short description and a position value, and returns
                // early, so the resets at the end of the try block run only for other row types.
                if (or.Tipo == RowType.RigaComplessa)
                {
                    or.DescrizBreve = ToNullableString(datarow[$"{KeyMapping.collega_sequenza}"]);
                    or.PosizioneValore = ToNullableString(datarow[$"{KeyMapping.posizione_valore}"]);
                    return true;
                }
                else
                {
                    or.DescrizBreve = ToNullableString(datarow[$"{KeyMapping.testo_en}"]);
                    or.PosizioneValore = ToNullableString(datarow[$"{KeyMapping.posizione_valore}"]);
                    or.Codice = ToNullableString(datarow[$"{KeyMapping.prdcle}"]);
                    or.Modello = ToNullableString(datarow[$"{KeyMapping.prdtyp}"]);
                    or.DescrizCompleta = ToNullableString(datarow[$"{KeyMapping.testo_completo}"]);
                    or.ImportoAcquisto = ToNullableDouble(datarow[$"{KeyMapping.price_cost_en}"]);
                    or.ImportoListino = ToNullableDouble(datarow[$"{KeyMapping.price_sale_en}"]);
                    or.MaggiorazioneArticoloSpeciale = null;
                    or.CalcType = CalculationType.Standard;
                    // The three discounts come from positions 0, 1 and 2 of the same column. The
                    // three markups below follow the same pattern.
                    or.Sconto1 = GetSemicolonField(datarow[$"{KeyMapping.pricarDiscounts}"], 0);
                    or.Sconto2 = GetSemicolonField(datarow[$"{KeyMapping.pricarDiscounts}"], 1);
                    or.Sconto3 = GetSemicolonField(datarow[$"{KeyMapping.pricarDiscounts}"], 2);
                    or.Maggiorazione1 = GetSemicolonField(datarow[$"{KeyMapping.OpenMarkUpAmount}"], 0);
                    or.Maggiorazione2 = GetSemicolonField(datarow[$"{KeyMapping.OpenMarkUpAmount}"], 1);
                    or.Maggiorazione3 = GetSemicolonField(datarow[$"{KeyMapping.OpenMarkUpAmount}"], 2);
                    or.ImportoUnitario = ToNullableDouble(datarow[$"{KeyMapping.unitnetsalepri}"]);
                    or.Quantita = ToNullableInt32(datarow[$"{KeyMapping.quantity}"]);
                    // A missing, zero or negative quantity throws, so the row and its whole
                    // subtree are left out of the tree.
                    if (or.Quantita == null || or.Quantita <= 0)
                        throw new Exception("Quantità non valida per la riga precedete alla riga_sap");
                    or.ImportoTotale = ToNullableDouble(datarow[$"{KeyMapping.linpri}"]);
                    or.Peso = ToNullableDouble(datarow[$"{KeyMapping.peso_en}"]);
                    or.Volume = ToNullableDouble(datarow[$"{KeyMapping.volume_en}"]);
                    or.Larghezza = ToNullableDouble(datarow[$"{KeyMapping.larghezza}"]);
                    or.Altezza = ToNullableDouble(datarow[$"{KeyMapping.altezza}"]);
                    or.Profondita = ToNullableDouble(datarow[$"{KeyMapping.profondita}"]);
                    or.KwGas = ToNullableDouble(datarow[$"{KeyMapping.KWGAS}"]);
                    or.KwElettrico = ToNullableDouble(datarow[$"{KeyMapping.KWEL}"]);
                    or.KwVapore = ToNullableDouble(datarow[$"{KeyMapping.KWST}"]);
                    or.KwRefrigerante = ToNullableDouble(datarow[$"{KeyMapping.KWERF}"]);
                    // Path.GetFileName removes any directory part and keeps only the file name. A
                    // null value stays null.
                    or.Filephoto = Path.GetFileName(ToNullableString(datarow[$"{KeyMapping.Nome_Local_Stampa}"]));
                    or.Filedwg = Path.GetFileName(ToNullableString(datarow[$"{KeyMapping.nomeimm_d}"]));
                    or.FileRfa = null;
                    or.Filetechnics = Path.GetFileName(ToNullableString(datarow[$"{KeyMapping.nomeimm_s}"]));
                    or.Annotazioni = ToNullableString(datarow[$"{KeyMapping.text_added}"]);
                    or.Missingdata = ToNullableBoolean(datarow[$"{KeyMapping.datamanca}"]);
                    or.PesoImballo = ToNullableDouble(datarow[$"{KeyMapping.IMBPESO}"]);
                    or.VolumeImballo = ToNullableDouble(datarow[$"{KeyMapping.IMBVOLUME}"]);
                    // The packaging column holds width at position 0, depth at position 1 and
                    // height at position 2, so the order in which the positions are read here is
                    // not sequential.
                    or.LarghezzaImballo = ToNullableDouble(GetSemicolonField(datarow[$"{KeyMapping.IMBLARGHEZZA}"], 0));
                    or.AltezzaImballo = ToNullableDouble(GetSemicolonField(datarow[$"{KeyMapping.IMBLARGHEZZA}"], 2));
                    or.ProfonditaImballo = ToNullableDouble(GetSemicolonField(datarow[$"{KeyMapping.IMBLARGHEZZA}"], 1));
                    or.CodPnc = ToNullableString(datarow[$"{KeyMapping.linunq}"]);
                }
                or.ArchivedCheckout = null;
                or.CurrentCheckout = null;
                or.Next = null;
                // Next is set to null just above, so Next_Id is always null here.
                or.Next_Id = or.Next?.Id;

            }
            catch (Exception ex)
            {
                // The message names the exported offer_id so the failing row can be found in the
                // log.
                var msgError = string.Format("Errore nel recupero asfor {0} - dettaglio {1}", datarow[$"{KeyMapping.offer_id}"], ex.Message);
                ImportValidator.AppendLog(logSource, msgError, false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps the one-letter row code to a RowType, ignoring case. DBNull or a letter not listed
        /// gives null.
        /// </summary>
        private RowType? ParseRowType(object value)
        {
            if (value == DBNull.Value)
                return null;
            switch (value.ToString().ToUpper())
            {
                case "A":
                    return RowType.Modello;
                case "B":
                    return RowType.Item;
                case "C":
                    return RowType.Testo;
                case "D":
                    return RowType.Titolo;
                case "E":
                    return RowType.Sottotitolo;
                // F, G and N all map to Accessory, so rows with any of these three codes recurse
                // like accessories in GetRigheRec.
                case "F":
                    return RowType.Accessory;
                case "G":
                    return RowType.Accessory;
                case "H":
                    return RowType.Note;
                case "I":
                    return RowType.Separatore;
                case "L":
                    return RowType.Sconto;
                case "M":
                    return RowType.Maggiorazione;
                case "N":
                    return RowType.Accessory;
                case "O":
                    return RowType.Opzione;
                case "P":
                    return RowType.Spesa;
                case "Q":
                    return RowType.Trasporto;
                case "S":
                    return RowType.Servizio;
                case "T":
                    return RowType.Totale;
                // Z is the only code that makes a complex line, the type that
                // SetValuesOnRigaOfferta handles with its short path.
                case "Z":
                    return RowType.RigaComplessa;
            }
            return null;
        }
    }
}
