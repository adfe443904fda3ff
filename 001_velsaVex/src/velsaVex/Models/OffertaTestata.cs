/*
 * Holds the header of an offer, mapped with Entity Framework, together with the logic that works
 * on its loaded rows. Totals and discounts are worked out from the root rows on each call; these
 * methods do not store them. Numbering walks the sibling chain (Next) depth first and writes
 * NumeroRiga and the position fields of each row. The chain helpers find a level's first article,
 * its last row and a row's predecessor. Clone and LoadChildrens rebuild row graphs. Every row
 * method reads only what is loaded in Righe, using the navigation when it is loaded and the
 * foreign key otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace velsaVex.Models
{
    /// <summary>
    /// Testata dell'offerta: dati generali, cliente, listini, condizioni (Def*) e righe.
    /// </summary>
    public partial class OffertaTestata : CheckoutEnabledTable
    {
        public OffertaTestata() : base()
        {
        }

        #region properties

        public Stato? Status { get; set; }
        public string Codice { get; set; }
        public string Descrizione { get; set; }
        public string Oggetto { get; set; }
        public string Annotazioni { get; set; }
        /// <summary>Favourite locations as XML, as on OffertaRiga.</summary>
        public string LocationsParse { get; set; }
        public int? RevSequenza { get; set; }
        public int? VersionNumber { get; set; }
        public DateTime DataCreazione { get; set; }
        public DateTime? DataModifica { get; set; }
        public DateTime? DataLimite { get; set; }
        public string CrmId { get; set; }
        /// <summary>Id comune a tutte le versioni della stessa offerta.</summary>
        public Guid? MasterId { get; set; }
        public string Filedwg { get; set; }
        /// <summary>Offerta importata da ProQuote.</summary>
        public bool FromPQ { get; set; }
        public string Destinazione { get; set; }
        public string DestCountryIsoCode { get; set; }
        public byte? CadTypeOperation { get; set; }
        public string TestoApertura { get; set; }
        public string TestoChiusura { get; set; }

        /// <summary>
        /// Each reference is a nullable key plus its navigation. ForeignKey on the key names the
        /// navigation, so Entity Framework maps both to one column, and the key can be set without
        /// loading the related record.
        /// </summary>
        [ForeignKey("RifUtenteCreazione")]
        public Guid? RifUtenteCreazione_Id { get; set; }
        public virtual LoginUser RifUtenteCreazione { get; set; }
        [ForeignKey("RifUtenteModifica")]
        public Guid? RifUtenteModifica_Id { get; set; }
        public virtual LoginUser RifUtenteModifica { get; set; }

        [ForeignKey("RifLanguage")]
        public Guid? RifLanguage_Id { get; set; }
        public virtual Lingua RifLanguage { get; set; }

        [ForeignKey("Valuta")]
        public Guid? Valuta_Id { get; set; }
        public virtual Valuta Valuta { get; set; }
        public double? ValutaCambio { get; set; }

        /// <summary>
        /// Not stored. It is null when no currency is set or when Valuta is not loaded.
        /// </summary>
        [NotMapped]
        public string SiglaValuta
        {
            get { return Valuta?.Sigla; }
        }

        [ForeignKey("RifCountry")]
        public Guid? RifCountry_Id { get; set; }
        public virtual Country RifCountry { get; set; }

        [ForeignKey("CountryFrom")]
        public Guid? CountryFrom_Id { get; set; }
        public virtual Country CountryFrom { get; set; }

        [ForeignKey("AnaCliente")]
        public Guid? AnaCliente_Id { get; set; }
        public virtual Anagrafica AnaCliente { get; set; }
        [ForeignKey("AnaClienteIndirizzo")]
        public Guid? AnaClienteIndirizzo_Id { get; set; }
        public virtual AnagraficaIndirizzo AnaClienteIndirizzo { get; set; }

        [ForeignKey("Workgroup")]
        public Guid? Workgroup_Id { get; set; }
        public virtual Workgroup Workgroup { get; set; }

        [ForeignKey("RifConfigurazioneUnitaMisura")]
        public Guid? RifConfigurazioneUnitaMisura_Id { get; set; }
        public virtual ConfigurazioneUnitaMisura RifConfigurazioneUnitaMisura { get; set; }

        public StatoOfferta? StatoOfferta { get; set; }
        public string StatoOffertaDescr { get; set; }
        [ForeignKey("StatoOffertaDescr_Informazione")]
        public Guid? StatoOffertaDescr_Informazione_Id { get; set; }
        public virtual Informazione StatoOffertaDescr_Informazione { get; set; }

        /// <summary>
        /// Each Def condition has a free text field and an optional link to an Informazione record,
        /// both kept on the header; nothing in this class keeps the two in step.
        /// </summary>
        public string DefAlimentazione { get; set; }
        [ForeignKey("DefAlimentazione_Informazione")]
        public Guid? DefAlimentazione_Informazione_Id { get; set; }
        public virtual Informazione DefAlimentazione_Informazione { get; set; }
        public string DefCommerciale { get; set; }
        [ForeignKey("DefCommerciale_Informazione")]
        public Guid? DefCommerciale_Informazione_Id { get; set; }
        public virtual Informazione DefCommerciale_Informazione { get; set; }
        public string DefConsegna { get; set; }
        [ForeignKey("DefConsegna_Informazione")]
        public Guid? DefConsegna_Informazione_Id { get; set; }
        public virtual Informazione DefConsegna_Informazione { get; set; }
        public string DefConsulente { get; set; }
        [ForeignKey("DefConsulente_Informazione")]
        public Guid? DefConsulente_Informazione_Id { get; set; }
        public virtual Informazione DefConsulente_Informazione { get; set; }
        public string DefGaranzia { get; set; }
        [ForeignKey("DefGaranzia_Informazione")]
        public Guid? DefGaranzia_Informazione_Id { get; set; }
        public virtual Informazione DefGaranzia_Informazione { get; set; }
        public string DefImballo { get; set; }
        [ForeignKey("DefImballo_Informazione")]
        public Guid? DefImballo_Informazione_Id { get; set; }
        public virtual Informazione DefImballo_Informazione { get; set; }
        public string DefInstallazione { get; set; }
        [ForeignKey("DefInstallazione_Informazione")]
        public Guid? DefInstallazione_Informazione_Id { get; set; }
        public virtual Informazione DefInstallazione_Informazione { get; set; }
        public string DefLavoroRichiesto { get; set; }
        [ForeignKey("DefLavoroRichiesto_Informazione")]
        public Guid? DefLavoroRichiesto_Informazione_Id { get; set; }
        public virtual Informazione DefLavoroRichiesto_Informazione { get; set; }
        public string DefOneriBancari { get; set; }
        [ForeignKey("DefOneriBancari_Informazione")]
        public Guid? DefOneriBancari_Informazione_Id { get; set; }
        public virtual Informazione DefOneriBancari_Informazione { get; set; }
        public string DefOperatore { get; set; }
        [ForeignKey("DefOperatore_Informazione")]
        public Guid? DefOperatore_Informazione_Id { get; set; }
        public virtual Informazione DefOperatore_Informazione { get; set; }
        public string DefPagamento { get; set; }
        [ForeignKey("DefPagamento_Informazione")]
        public Guid? DefPagamento_Informazione_Id { get; set; }
        public virtual Informazione DefPagamento_Informazione { get; set; }
        public string DefPorto { get; set; }
        [ForeignKey("DefPorto_Informazione")]
        public Guid? DefPorto_Informazione_Id { get; set; }
        public virtual Informazione DefPorto_Informazione { get; set; }
        public string DefResa { get; set; }
        [ForeignKey("DefResa_Informazione")]
        public Guid? DefResa_Informazione_Id { get; set; }
        public virtual Informazione DefResa_Informazione { get; set; }
        public string DefRicambistica { get; set; }
        [ForeignKey("DefRicambistica_Informazione")]
        public Guid? DefRicambistica_Informazione_Id { get; set; }
        public virtual Informazione DefRicambistica_Informazione { get; set; }
        public string DefSupervisione { get; set; }
        [ForeignKey("DefSupervisione_Informazione")]
        public Guid? DefSupervisione_Informazione_Id { get; set; }
        public virtual Informazione DefSupervisione_Informazione { get; set; }
        public string DefTipoPrezzo { get; set; }
        [ForeignKey("DefTipoPrezzo_Informazione")]
        public Guid? DefTipoPrezzo_Informazione_Id { get; set; }
        public virtual Informazione DefTipoPrezzo_Informazione { get; set; }
        public string DefTrasporto { get; set; }
        [ForeignKey("DefTrasporto_Informazione")]
        public Guid? DefTrasporto_Informazione_Id { get; set; }
        public virtual Informazione DefTrasporto_Informazione { get; set; }
        public string Defvalidita { get; set; }
        [ForeignKey("Defvalidita_Informazione")]
        public Guid? Defvalidita_Informazione_Id { get; set; }
        public virtual Informazione Defvalidita_Informazione { get; set; }
        public string DefPersonalizz1 { get; set; }
        [ForeignKey("DefPersonalizz1_Informazione")]
        public Guid? DefPersonalizz1_Informazione_Id { get; set; }
        public virtual Informazione DefPersonalizz1_Informazione { get; set; }
        public string DefPersonalizz2 { get; set; }
        [ForeignKey("DefPersonalizz2_Informazione")]
        public Guid? DefPersonalizz2_Informazione_Id { get; set; }
        public virtual Informazione DefPersonalizz2_Informazione { get; set; }
        public string DefPersonalizz3 { get; set; }
        [ForeignKey("DefPersonalizz3_Informazione")]
        public Guid? DefPersonalizz3_Informazione_Id { get; set; }
        public virtual Informazione DefPersonalizz3_Informazione { get; set; }
        public string DefPersonalizz4 { get; set; }
        [ForeignKey("DefPersonalizz4_Informazione")]
        public Guid? DefPersonalizz4_Informazione_Id { get; set; }
        public virtual Informazione DefPersonalizz4_Informazione { get; set; }
        public string DefTipoCliente1 { get; set; }
        [ForeignKey("DefTipoCliente1_Informazione")]
        public Guid? DefTipoCliente1_Informazione_Id { get; set; }
        public virtual Informazione DefTipoCliente1_Informazione { get; set; }
        public string DefTipoCliente2 { get; set; }
        [ForeignKey("DefTipoCliente2_Informazione")]
        public Guid? DefTipoCliente2_Informazione_Id { get; set; }
        public virtual Informazione DefTipoCliente2_Informazione { get; set; }
        /// <summary>
        /// The labels of the four custom conditions follow the same text-plus-Informazione pattern,
        /// with InfoEtichetta as the navigation.
        /// </summary>
        public string DefPersonalizz1_Etichetta { get; set; }
        [ForeignKey("DefPersonalizz1_InfoEtichetta")]
        public Guid? DefPersonalizz1_InfoEtichetta_Id { get; set; }
        public virtual Informazione DefPersonalizz1_InfoEtichetta { get; set; }
        public string DefPersonalizz2_Etichetta { get; set; }
        [ForeignKey("DefPersonalizz2_InfoEtichetta")]
        public Guid? DefPersonalizz2_InfoEtichetta_Id { get; set; }
        public virtual Informazione DefPersonalizz2_InfoEtichetta { get; set; }
        public string DefPersonalizz3_Etichetta { get; set; }
        [ForeignKey("DefPersonalizz3_InfoEtichetta")]
        public Guid? DefPersonalizz3_InfoEtichetta_Id { get; set; }
        public virtual Informazione DefPersonalizz3_InfoEtichetta { get; set; }
        public string DefPersonalizz4_Etichetta { get; set; }
        [ForeignKey("DefPersonalizz4_InfoEtichetta")]
        public Guid? DefPersonalizz4_InfoEtichetta_Id { get; set; }
        public virtual Informazione DefPersonalizz4_InfoEtichetta { get; set; }

        /// <summary>Numerazione automatica delle righe (articoli).</summary>
        public AutoNum? AutoNum { get; set; }
        /// <summary>
        /// AutoNumStartFrom and AutoNumZonaStartFrom count as 1 when unset.
        /// OrdinaRighePerNumeroRiga starts each counter one below them, so the first number given
        /// is the start value itself.
        /// </summary>
        public int? AutoNumStartFrom { get; set; }
        public string AutoNumPrefisso { get; set; }
        public string AutoNumSeparatore { get; set; }
        public string AutoNumSuffisso { get; set; }
        public int? AutoNumStyle { get; set; }
        /// <summary>Numerazione automatica delle zone.</summary>
        public AutoNum? AutoNumZone { get; set; }
        public int? AutoNumZonaStartFrom { get; set; }
        public string AutoNumPrefissoZona { get; set; }
        public string AutoNumSeparatoreZona { get; set; }
        public string AutoNumSuffissoZona { get; set; }
        public int? AutoNumZonaStyle { get; set; }
        public bool AutoNumAccessori { get; set; }
        public int AutoNumAccStyle { get; set; }

        /// <summary>Totali memorizzati (vendita, costo, listino), aggiornati dai totali delle righe.</summary>
        public double? Importo { get; set; }
        public double? ImportoCosto { get; set; }
        public double? ImportoListino { get; set; }

        /// <summary>Sconti di testata in percentuale, applicati in cascata.</summary>
        public double? Scontovendita1 { get; set; }
        public double? Scontovendita2 { get; set; }
        public double? Scontovendita3 { get; set; }
        public double? Maggiorazione { get; set; }
        /// <summary>
        /// ScontoCassa is an amount, not a percentage: GetTotaleSenzaIva subtracts it after the
        /// percentage discounts.
        /// </summary>
        public double? ScontoCassa { get; set; }
        /// <summary>
        /// AliquotaIva is a percentage (22 means 22%); when unset it counts as 0, which gives no
        /// VAT.
        /// </summary>
        public double? AliquotaIva { get; set; }

        /// <summary>Passo di arrotondamento degli importi (0.01 = centesimi).</summary>
        public double? ArrotondaDecimali { get; set; }
        public byte? VisibilitaDecimali { get; set; }

        /// <summary>
        /// Passo di arrotondamento; vuoto o zero valgono 0.01.
        /// </summary>
        [NotMapped]
        public double ArrotondaDecimaliNormalized
        {
            // A negative step is returned as it is; only null and exactly zero are replaced by
            // 0.01.
            get { return (ArrotondaDecimali ?? 0) == 0 ? 0.01D : ArrotondaDecimali.Value; }
        }

        /// <summary>
        /// Voci della configurazione unità di misura dell'offerta.
        /// </summary>
        [NotMapped]
        public List<ConfigurazioneUnitaMisuraItem> ConfigurazioneUnitaMisuraItems
        {
            // Null, not an empty list, when the configuration is unset or not loaded.
            get { return RifConfigurazioneUnitaMisura?.Items; }
        }

        /// <summary>
        /// InverseProperty pairs this list with OffertaRiga.RifIdOfferta, so a row's header
        /// reference and this collection are one relationship.
        /// </summary>
        [InverseProperty("RifIdOfferta")]
        public virtual List<OffertaRiga> Righe { get; set; }

        /// <summary>
        /// Righe di primo livello, riempite da LoadChildrens (ognuna con i propri figli).
        /// </summary>
        [NotMapped]
        public List<OffertaRiga> Childrens { get; set; }
        /// <summary>
        /// The other child lists are paired the same way as Righe: each name is the reference on
        /// the child type that points back to this header.
        /// </summary>
        [InverseProperty("Offerta")]
        public virtual List<ListinoOfferta> Listini { get; set; }
        [InverseProperty("Offerta")]
        public virtual List<CostoAggiuntivo> CostiAggiuntivi { get; set; }
        [InverseProperty("Offerta")]
        public virtual List<Allegato> Allegati { get; set; }
        [InverseProperty("TestataOfferta")]
        public virtual List<ProprietaIstanzaTestataOfferta> Proprieta { get; set; }
        [InverseProperty("Offerta")]
        public virtual List<PermessoUtenteOfferta> PermessiUtente { get; set; }

        #endregion properties

        #region totals

        /// <summary>
        /// Righe di primo livello: quelle senza Parent; ognuna somma i propri figli caricati.
        /// </summary>
        IEnumerable<OffertaRiga> RigheRadice
        {
            // A row counts as root only when both its key and its navigation are null. A row whose
            // parent is set in either is left out, so a child is never summed twice.
            get { return (Righe ?? new List<OffertaRiga>()).Where(r => r.Parent_Id == null && r.Parent == null); }
        }

        /// <summary>
        /// Totale di vendita: somma dei totali delle righe di primo livello con i loro figli.
        /// </summary>
        public double GetTotaleImportoVendita()
        {
            // Computed on each call from the loaded rows. Importo is neither read nor written
            // here, so the stored total and this value can differ.
            return RigheRadice.Sum(r => r.GetTotaleImportoVenditaWithChildrens());
        }

        public double GetTotaleImportoCosto()
        {
            return RigheRadice.Sum(r => r.GetTotaleImportoCostoWithChildrens());
        }

        public double GetTotaleImportoListino()
        {
            return RigheRadice.Sum(r => r.GetTotaleImportoListinoWithChildrens());
        }

        /// <summary>
        /// Sconto percentuale complessivo dei tre sconti di testata in cascata:
        /// 1 - (1-s1)(1-s2)(1-s3). Con 10 e 5: 14.5.
        /// </summary>
        public double GetScontoTotale()
        {
            // Null discounts count as 0. A discount of 100 makes the residual 0 and the total
            // discount 100, whatever the other two are.
            double residuo = (1 - Scontovendita1.GetValueOrDefault() / 100)
                * (1 - Scontovendita2.GetValueOrDefault() / 100)
                * (1 - Scontovendita3.GetValueOrDefault() / 100);
            return (1 - residuo) * 100;
        }

        /// <summary>
        /// Totale di vendita al netto dei tre sconti di testata.
        /// </summary>
        public double GetTotaleScontato()
        {
            // Example: sales of 1000 with discounts 10 and 5 give 1000 - 1000 / 100 * 14.5 = 855.
            double vendita = GetTotaleImportoVendita();
            return vendita - vendita / 100 * GetScontoTotale();
        }

        /// <summary>
        /// Imponibile: totale scontato meno lo sconto cassa (importo).
        /// </summary>
        public double GetTotaleSenzaIva()
        {
            // Continuing the example, a cash discount of 5 gives 850. The result goes negative
            // when the cash discount is larger than the discounted total.
            return GetTotaleScontato() - ScontoCassa.GetValueOrDefault();
        }

        /// <summary>
        /// Iva sull'imponibile con AliquotaIva; se arrotondata, al passo ArrotondaDecimaliNormalized.
        /// </summary>
        public double GetIva(bool arrotondata)
        {
            // Continuing the example, 850 with AliquotaIva 22 gives 187.
            double iva = GetTotaleSenzaIva() * AliquotaIva.GetValueOrDefault() / 100;
            if (arrotondata)
            {
                // Divides by the step, rounds to a whole count with halves going away from zero,
                // then multiplies back. For example, 187.03 with step 0.05 is 3740.6 steps, which
                // rounds to 3741 and gives 187.05. The result is a double, so its last digits can
                // differ from the exact decimal.
                iva = Math.Round(iva / ArrotondaDecimaliNormalized, 0, MidpointRounding.AwayFromZero) * ArrotondaDecimaliNormalized;
            }
            return iva;
        }

        public double GetSommaVenditaCostiAggiuntivi()
        {
            // A null Vendita counts as 0. Neither additional-cost sum enters
            // GetTotaleImportoVendita or GetTotaleScontato.
            return (CostiAggiuntivi ?? new List<CostoAggiuntivo>()).Sum(c => c.Vendita.GetValueOrDefault());
        }

        public double GetSommaCostoCostiAggiuntivi()
        {
            return (CostiAggiuntivi ?? new List<CostoAggiuntivo>()).Sum(c => c.Costo.GetValueOrDefault());
        }

        /// <summary>
        /// Una riga per fornitore (la prima in ordine di numero riga) fra le righe che ne hanno uno.
        /// </summary>
        public List<OffertaRiga> ListaFornitoriReport()
        {
            // OrderBy puts rows with no NumeroRiga first. GroupBy keeps the order in which each
            // supplier first appears, so the list follows each supplier's first row, and First
            // takes that row.
            return (Righe ?? new List<OffertaRiga>()).Where(r => r.RifFornitore != null)
                .OrderBy(r => r.NumeroRiga).GroupBy(r => r.RifFornitore.Id).Select(g => g.First()).ToList();
        }

        /// <summary>
        /// Rinumera le righe dal livello parentId in giù (vedi OrdinaNumeroRiga) partendo dai
        /// valori iniziali della testata, poi ordina Righe per NumeroRiga.
        /// </summary>
        public void OrdinaRighePerNumeroRiga(Guid? parentId)
        {
            // numeroRiga restarts at 0 even when parentId is a lower level, so the rows under it
            // are numbered 1, 2, ... regardless of the rows outside it.
            int numeroRiga = 0;
            // Each counter starts one below its start value because it is incremented before use:
            // AutoNumStartFrom 10 gives the first article 10.
            int numeroArticolo = AutoNumStartFrom.GetValueOrDefault(1) - 1;
            int numeroZona = AutoNumZonaStartFrom.GetValueOrDefault(1) - 1;
            // The zone counter's start value is also passed as zonaStart, the value that per-zone
            // numbering restarts sub-zones from.
            OrdinaNumeroRiga(ref numeroRiga, ref numeroArticolo, ref numeroZona, parentId, numeroZona);
            if (Righe != null)
            {
                // Rows without NumeroRiga go last, because false sorts before true. Righe is
                // replaced by a new list rather than sorted in place.
                Righe = Righe.OrderBy(r => r.NumeroRiga == null).ThenBy(r => r.NumeroRiga).ToList();
            }
        }

        /// <summary>
        /// Righe del livello parentId nell'ordine della catena Next (la prima ha Next vuoto).
        /// Le righe fuori catena seguono in fondo.
        /// </summary>
        List<OffertaRiga> RigheInOrdine(Guid? parentId)
        {
            List<OffertaRiga> fratelli = Fratelli(parentId).ToList();
            List<OffertaRiga> ordinate = new List<OffertaRiga>();
            // The chain's first row has a null Next, or a Next outside this level. Example: A
            // (Next null), B (Next A), C (Next B) give A, B, C. If several rows qualify, the first
            // in Righe starts the chain and the others go to the tail.
            OffertaRiga corrente = fratelli.FirstOrDefault(r => IdNext(r) == null || !fratelli.Any(x => x.Id == IdNext(r)));
            // Stops at the end of the chain, or when the next row found is already listed, which
            // ends a loop in the chain. If every row points to a sibling, no start is found and
            // all the rows go to the tail.
            while (corrente != null && !ordinate.Contains(corrente))
            {
                ordinate.Add(corrente);
                // When two rows name the same predecessor, FirstOrDefault follows the first one in
                // Righe; the other is left for the tail.
                corrente = fratelli.FirstOrDefault(r => IdNext(r) == ordinate.Last().Id);
            }
            // Rows the chain does not reach are sorted by their old NumeroRiga (null first), so
            // they still get numbers, after the chained rows.
            ordinate.AddRange(fratelli.Where(r => !ordinate.Contains(r)).OrderBy(r => r.NumeroRiga));
            return ordinate;
        }

        /// <summary>
        /// Numera in profondità le righe sotto parentId: numeroRiga progressivo su tutte le righe;
        /// con AutoNumZone attiva le zone ricevono numeroZona in PosizioneValore, con AutoNum attiva
        /// gli articoli ricevono numeroArticolo. Con numerazione per zona (valori negativi) il
        /// contatore articoli riparte in ogni zona da AutoNumStartFrom e il contatore delle
        /// sottozone da zonaStart; con prefisso zona la posizione è preceduta da quella della
        /// zona e dal separatore.
        /// </summary>
        public void OrdinaNumeroRiga(ref int numeroRiga, ref int numeroArticolo, ref int numeroZona, Guid? parentId, int zonaStart)
        {
            // The parent is looked up once per level for ImpostaPosizione's zone prefix. It
            // already has its position, because each row is positioned before its children are
            // visited.
            OffertaRiga padre = parentId == null ? null : (Righe ?? new List<OffertaRiga>()).FirstOrDefault(r => r.Id == parentId);
            foreach (OffertaRiga riga in RigheInOrdine(parentId))
            {
                // numeroRiga is one counter through the whole depth-first walk: zone Z holding
                // articles a1 and a2, then zone Z2 holding a3, gives Z 1, a1 2, a2 3, Z2 4, a3 5.
                numeroRiga++;
                riga.NumeroRiga = numeroRiga;
                if (riga.Tipo == RowType.Area)
                {
                    // The zone gets its number before its contents are walked, so its children see
                    // its final position.
                    if ((AutoNumZone ?? Models.AutoNum.Spento) != Models.AutoNum.Spento)
                    {
                        numeroZona++;
                        ImpostaPosizione(riga, numeroZona, AutoNumPrefissoZona, AutoNumSuffissoZona, AutoNumZone.Value, AutoNumSeparatoreZona, padre);
                    }
                    // The outer counters are saved so per-zone numbering can restart inside the
                    // zone and carry on outside it. With per-zone article numbering from 1, a1 is
                    // 1 and a2 is 2 in Z, and a3 is 1 in Z2; with total numbering, a3 is 3.
                    int articoliFuori = numeroArticolo;
                    int zoneFuori = numeroZona;
                    if ((int)(AutoNum ?? Models.AutoNum.Spento) < 0)
                    {
                        numeroArticolo = AutoNumStartFrom.GetValueOrDefault(1) - 1;
                    }
                    // Per-zone zone numbering restarts sub-zones from zonaStart, so with zonaStart
                    // 0 the sub-zones of each zone are 1, 2, ... After the zone, the counter goes
                    // back to the value it had including this zone.
                    if ((int)(AutoNumZone ?? Models.AutoNum.Spento) < 0)
                    {
                        numeroZona = zonaStart;
                    }
                    // The counters are passed by ref, so with total numbering the numbers given
                    // inside the zone carry on after it.
                    OrdinaNumeroRiga(ref numeroRiga, ref numeroArticolo, ref numeroZona, riga.Id, zonaStart);
                    if ((int)(AutoNum ?? Models.AutoNum.Spento) < 0)
                    {
                        numeroArticolo = articoliFuori;
                    }
                    if ((int)(AutoNumZone ?? Models.AutoNum.Spento) < 0)
                    {
                        numeroZona = zoneFuori;
                    }
                }
                else
                {
                    // Only article rows get a position number here; every row gets a NumeroRiga.
                    // The children of any non-zone row are walked with the same counters, so
                    // nested rows continue the article sequence.
                    if (riga.IsArticolo && (AutoNum ?? Models.AutoNum.Spento) != Models.AutoNum.Spento)
                    {
                        numeroArticolo++;
                        // AutoNum has a value here, because null was mapped to Spento and ruled
                        // out by the check above.
                        ImpostaPosizione(riga, numeroArticolo, AutoNumPrefisso, AutoNumSuffisso, AutoNum.Value, AutoNumSeparatore, padre);
                    }
                    OrdinaNumeroRiga(ref numeroRiga, ref numeroArticolo, ref numeroZona, riga.Id, zonaStart);
                }
            }
        }

        static void ImpostaPosizione(OffertaRiga riga, int numero, string prefisso, string suffisso, AutoNum tipo, string separatore, OffertaRiga padre)
        {
            // Only the two prefix-zone modes use the parent, and only when the parent is a zone,
            // so a row nested under an article gets the plain prefix. Example: a parent zone with
            // Posizione "2", separator "." and prefix "" gives prefix "2." and value "3" for the
            // third article.
            bool prefissoZona = tipo == Models.AutoNum.Totale_PrefissoZona || tipo == Models.AutoNum.PerZona_PrefissoZona;
            riga.PosizionePrefisso = prefissoZona && padre != null && padre.Tipo == RowType.Area ? padre.Posizione + separatore + prefisso : prefisso;
            riga.PosizioneValore = numero.ToString();
            riga.PosizioneSuffisso = suffisso;
        }

        #region row chain

        // Le righe di uno stesso livello formano una catena: Next punta alla riga che precede.

        IEnumerable<OffertaRiga> Fratelli(Guid? parentId)
        {
            // Uses the Parent navigation when it is loaded, otherwise Parent_Id. A parentId of
            // null selects the root rows.
            return (Righe ?? new List<OffertaRiga>()).Where(r => (r.Parent != null ? r.Parent.Id : r.Parent_Id) == parentId);
        }

        static Guid? IdNext(OffertaRiga riga)
        {
            // The same choice for Next: the loaded navigation first, then the key.
            return riga.Next != null ? riga.Next.Id : riga.Next_Id;
        }

        /// <summary>
        /// Ultima riga del livello sotto parentId (quella che nessun'altra ha come Next); con
        /// soloZone considera solo le zone.
        /// </summary>
        public OffertaRiga getLastRow(Guid? parentId = null, bool soloZone = false)
        {
            // With soloZone, both the candidates and the rows that may point to them are zones
            // only, so the last zone is found even when an article follows it.
            List<OffertaRiga> righe = Fratelli(parentId).Where(r => !soloZone || r.Tipo == RowType.Area).ToList();
            // Null on an empty level. If the chain is broken, the first unreferenced row in Righe
            // is returned.
            return righe.FirstOrDefault(r => !righe.Any(x => IdNext(x) == r.Id));
        }

        /// <summary>
        /// Riga che precede la riga id (il suo Next); con soloZone la zona precedente.
        /// </summary>
        public OffertaRiga getPreviousRow(Guid id, bool soloZone = false)
        {
            OffertaRiga riga = (Righe ?? new List<OffertaRiga>()).FirstOrDefault(r => r.Id == id);
            // Null when id is not in Righe, or when the row is the first of its chain.
            OffertaRiga precedente = riga == null ? null : Righe.FirstOrDefault(r => r.Id == IdNext(riga));
            // With soloZone, walks back over non-zone rows until it reaches a zone or the start of
            // the chain.
            while (soloZone && precedente != null && precedente.Tipo != RowType.Area)
            {
                precedente = Righe.FirstOrDefault(r => r.Id == IdNext(precedente));
            }
            return precedente;
        }

        /// <summary>
        /// Primo articolo (riga non zona) del livello sotto parentId: le zone vengono prima.
        /// </summary>
        public OffertaRiga getFirstArticle(Guid? parentId = null)
        {
            List<OffertaRiga> fratelli = Fratelli(parentId).ToList();
            // An article qualifies when it is first in the chain (a level with no zones) or when
            // it follows a zone, which makes it the row right after the last zone. Null when the
            // level has no articles.
            return fratelli.FirstOrDefault(r => r.Tipo != RowType.Area
                && (IdNext(r) == null || fratelli.Any(x => x.Id == IdNext(r) && x.Tipo == RowType.Area)));
        }

        #endregion row chain

        /// <summary>
        /// Carica i figli diretti di ogni riga (vedi OffertaRiga.LoadChildrens) e in Childrens le
        /// righe di primo livello, ordinate come i figli (per NumeroRiga).
        /// </summary>
        public void LoadChildrens()
        {
            // A null Righe leaves Childrens null rather than empty.
            if (Righe == null)
            {
                Childrens = null;
                return;
            }
            foreach (OffertaRiga riga in Righe)
            {
                // Every row loads its children, not only the roots, so the whole tree is linked.
                riga.LoadChildrens();
            }
            // Sorted by NumeroRiga, not by the Next chain, so stale numbers give a stale order
            // until OrdinaRighePerNumeroRiga runs.
            Childrens = RigheRadice.OrderBy(r => r.NumeroRiga).ToList();
        }

        /// <summary>
        /// Copia con un nuovo Id e copie dei costi aggiuntivi; con cloneRighe anche le righe
        /// (OffertaRiga.Clone) con Parent e Next rimappati sulle copie. Le altre liste restano
        /// condivise con l'originale.
        /// </summary>
        public OffertaTestata Clone(bool cloneRighe)
        {
            // MemberwiseClone copies fields only: references such as AnaCliente, Listini and
            // Allegati point to the same objects as in the original.
            OffertaTestata copia = (OffertaTestata)MemberwiseClone();
            copia.Id = Guid.NewGuid();
            // Each cost is cloned and pointed at the copy; a null CostiAggiuntivi stays null on
            // the copy.
            copia.CostiAggiuntivi = CostiAggiuntivi?.Select(c =>
            {
                CostoAggiuntivo costo = c.Clone();
                costo.Offerta = copia;
                return costo;
            }).ToList();
            if (cloneRighe && Righe != null)
            {
                // Maps each original row to its clone; if the same row object is listed twice,
                // ToDictionary throws.
                Dictionary<OffertaRiga, OffertaRiga> copie = Righe.ToDictionary(r => r, r => r.Clone(copia, true));
                foreach (KeyValuePair<OffertaRiga, OffertaRiga> coppia in copie)
                {
                    OffertaRiga collegata;
                    // Parent and Next are remapped only when the navigation is loaded and its
                    // target is in Righe; otherwise the clone keeps what OffertaRiga.Clone set.
                    if (coppia.Key.Parent != null && copie.TryGetValue(coppia.Key.Parent, out collegata))
                    {
                        coppia.Value.Parent = collegata;
                        coppia.Value.Parent_Id = collegata.Id;
                    }
                    if (coppia.Key.Next != null && copie.TryGetValue(coppia.Key.Next, out collegata))
                    {
                        coppia.Value.Next = collegata;
                        coppia.Value.Next_Id = collegata.Id;
                    }
                }
                // Without cloneRighe, or when Righe is null, the copy shares the original's Righe
                // list.
                copia.Righe = copie.Values.ToList();
            }
            return copia;
        }

        /// <summary>
        /// Toglie il Parent alle righe che indicano se stesse come Parent.
        /// </summary>
        public void RemoveAutoreferenceParent()
        {
            if (Righe != null)
            {
                // A row that is its own parent is neither a root nor reachable from one, so
                // totals, Childrens and numbering all skip it. Both the key and the navigation are
                // cleared, since the helpers read either one; the row then counts as root.
                foreach (OffertaRiga riga in Righe.Where(r => r.Parent_Id == r.Id || r.Parent == r))
                {
                    riga.Parent = null;
                    riga.Parent_Id = null;
                }
            }
        }

        #endregion totals
    }
}
