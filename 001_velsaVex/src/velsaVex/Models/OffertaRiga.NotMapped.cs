using DevExpress.Xpo;
using iQuoteSQLiteManager;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Web;
using System.IO;
using System.Drawing;
using Newtonsoft.Json;

namespace velsaVex.Models
{
    /// <summary>
    /// <summary>
    /// Rappresenta una riga di un'offerta, che può essere un articolo, una zona o una nota.
    /// Contiene informazioni dettagliate su prezzi, sconti, quantità, unità di misura e stato della riga.
    /// </summary>
    /// </summary>
    public partial class OffertaRiga : CheckoutEnabledTable
    {
        #region Non mapped

        #region Internal use

        /// <summary>
        /// <summary>
        /// Totale refrigerante di tutti i figli e di questo articolo, considerando i kw e la qnt
        /// </summary>
        /// </summary>
        public double GetTotaleRefrigeranteWithChildrens()
        {
            // Unlike the "All" variants below, this total also skips existing rows.
            double totale = 0;
            if (this.IsAlternativoOrOpzionale == false)
                if (this.IsEsistente == false)
                    if (this.IsZonaOrNotaOrConfigurazione == false)
                        totale += UC_KwRefrigerante.GetValueOrDefault() * QuantitaEx.GetValueOrDefault();
            if (Childrens != null)
            {
                // Children are visited even when this row is excluded, so an optional parent still
                // contributes the children that are not themselves excluded.
                foreach (OffertaRiga it in Childrens)
                {
                    totale += it.GetTotaleRefrigeranteWithChildrens();
                }
            }
            return totale;
        }

        /// <summary>
        /// <summary>
        /// Totale peso di tutti i figli e di questo articolo, considerando il peso e la qnt
        /// </summary>
        /// </summary>
        public double GetTotalePesoWithChildrensAll()
        {
            double totale = 0;
            if (this.IsAlternativoOrOpzionale == false)
                if (this.IsZonaOrNotaOrConfigurazione == false)
                {
                    // Uses the converted weight, so the total is in the offer's active weight
                    // unit. Weight 12.5 with QuantitaEx 4 adds 50.
                    totale += UC_Peso.GetValueOrDefault() * QuantitaEx.GetValueOrDefault();
                }
            if (Childrens != null)
            {
                foreach (OffertaRiga it in Childrens)
                {
                    totale += it.GetTotalePesoWithChildrensAll();
                }
            }

            return totale;
        }

        /// <summary>
        /// <summary>
        /// Totale peso imballo di tutti i figli e di questo articolo
        /// </summary>
        /// </summary>
        public double GetTotalePesoImballoWithChildrensAll()
        {
            double totale = 0;
            if (this.IsAlternativoOrOpzionale == false)
                if (this.IsZonaOrNotaOrConfigurazione == false)
                {
                    totale += UC_PesoImballo.GetValueOrDefault() * QuantitaEx.GetValueOrDefault();
                }
            if (Childrens != null)
            {
                foreach (OffertaRiga it in Childrens)
                {
                    totale += it.GetTotalePesoImballoWithChildrensAll();
                }
            }

            return totale;
        }

        /// <summary>
        /// <summary>
        /// Totale KW elettricità di tutti i figli e di questo articolo
        /// </summary>
        /// </summary>
        public double GetTotaleKwElettricoWithChildrensAll()
        {
            double totale = 0;
            if (this.IsAlternativoOrOpzionale == false)
                if (this.IsZonaOrNotaOrConfigurazione == false)
                {
                    totale += UC_KwElettrico.GetValueOrDefault() * QuantitaEx.GetValueOrDefault();
                }
            if (Childrens != null)
            {
                foreach (OffertaRiga it in Childrens)
                {
                    totale += it.GetTotaleKwElettricoWithChildrensAll();
                }
            }

            return totale;
        }

        /// <summary>
        /// <summary>
        /// Totale Volume di tutti i figli e di questo articolo
        /// </summary>
        /// </summary>
        public double GetTotaleVolumeWithChildrensAll()
        {
            double totale = 0;
            if (this.IsAlternativoOrOpzionale == false)
                if (this.IsZonaOrNotaOrConfigurazione == false)
                {
                    totale += UC_VolumeImballo.GetValueOrDefault() * QuantitaEx.GetValueOrDefault();
                }
            if (Childrens != null)
            {
                foreach (OffertaRiga it in Childrens)
                {
                    totale += it.GetTotaleVolumeWithChildrensAll();
                }
            }

            return totale;
        }

        /// <summary>
        /// <summary>
        /// Totale KW gas di tutti i figli e di questo articolo
        /// </summary>
        /// </summary>
        public double GetTotaleGasWithChildrensAll()
        {
           
               double  totale = 0;
            if (this.IsAlternativoOrOpzionale == false && this.IsZonaOrNotaOrConfigurazione == false)
            
             totale += UC_KwGas.GetValueOrDefault() * QuantitaEx.GetValueOrDefault();
             
            if (Childrens != null)
            {
                foreach (OffertaRiga it in Childrens)
                {
                    totale += it.GetTotaleGasWithChildrensAll();
                }
            }

           

                return totale;
            
        }

        /// <summary>
        /// <summary>
        /// Totale KW a vapore di tutti i figli e di questo articolo
        /// </summary>
        /// </summary>
        public double GetTotaleVaporeWithChildrensAll()
        {
            double totale = 0;
            if (this.IsAlternativoOrOpzionale == false)
                if (this.IsZonaOrNotaOrConfigurazione == false)
                {
                    totale += UC_KwVapore.GetValueOrDefault() * QuantitaEx.GetValueOrDefault();
                }
            if (Childrens != null)
            {
                foreach (OffertaRiga it in Childrens)
                {
                    totale += it.GetTotaleVaporeWithChildrensAll();
                }
            }

            return totale;
        }

        /// <summary>
        /// <summary>
        /// Totale KW a refrigerante di tutti i figli e di questo articolo
        /// </summary>
        /// </summary>
        public double GetTotaleRefrigeranteWithChildrensAll()
        {
            double totale = 0;
            if (this.IsAlternativoOrOpzionale == false)
                if (this.IsZonaOrNotaOrConfigurazione == false)
                {
                    totale += UC_KwRefrigerante.GetValueOrDefault() * QuantitaEx.GetValueOrDefault();
                }
            if (Childrens != null)
            {
                foreach (OffertaRiga it in Childrens)
                {
                    totale += it.GetTotaleRefrigeranteWithChildrensAll();
                }
            }

            return totale;
        }
        /// <summary>
        /// <summary>
        /// Filetechnics da usare calcolato
        /// </summary>
        /// </summary>
        [NotMapped]
        public string FiletechnicsToUse
        {
            get
            {
                // The temporary file wins over the override, and the override wins over the base
                // file. Empty strings are skipped the same way as null.
                if (string.IsNullOrEmpty(FiletechnicsTemporary) == false) return FiletechnicsTemporary;
                if (string.IsNullOrEmpty(FiletechnicsOverride) == false) return FiletechnicsOverride;
                return Filetechnics;
            }
        }

        /// <summary>
        /// <summary>
        /// Definisce se usare il file techmnics come default per la stampa di catalogo
        /// </summary>
        /// </summary>
        [NotMapped]
        public bool UseFileTechnicsForCataloguePrint
        {
            get
            {
                return useFileTechnicsForCataloguePrint;
            }
            set
            {
                useFileTechnicsForCataloguePrint = value;
            }
        }

        #endregion

        #region Backend

        /// <summary>
        /// <summary>
        /// Definisce se forzare la generazione di un file tecnics da parte delle Api (concurrency)
        /// </summary>
        /// </summary>
        [NotMapped]
        public bool GenerateFileTechnics
        {
            get
            {
                return generateFileTechnics;
            }
            set
            {
                generateFileTechnics = value;
            }
        }

        /// <summary>
        /// <summary>
        /// Pagina di stampa della riga
        /// </summary>
        /// </summary>
        [NotMapped]
        public int Page { get => pageValue; set => pageValue = value; }

        /// <summary>
        /// <summary>
        /// Restituisce l'importo totale della riga comprensivo di quelli dei figli (accessori) purchè non opzionali, alternativi o esistenti.
        /// </summary>
        /// </summary>
        [NotMapped]
        public Nullable<double> ImportoTotaleConAccessori
        {
            get
            {
                if (IsArticoloOrScaffale)
                {
                    var processedChildrensTotal = (Nullable<double>)0;
                    if (Childrens != null)
                    {
                        if (Childrens.Count > 0)
                        {
                            foreach (var it in Childrens)
                            {
                                if (it.IsAccessorio)
                                {
                                    // Only accessory children count, and only when they are not
                                    // optional, alternative or existing. Children are read one
                                    // level deep through their own ImportoTotale.
                                    if (it.IsAlternativoOrOpzionale == false)
                                        if (it.IsEsistente == false)
                                            processedChildrensTotal += it.ImportoTotale.GetValueOrDefault();
                                }
                            }
                        }
                    }
                    // A null ImportoTotale on an article or shelf counts as 0. Zone and
                    // configuration rows return their own value, which may be null, and all other
                    // row types return null.
                    return ImportoTotale.GetValueOrDefault() + processedChildrensTotal;
                }
                if (IsZonaOrConfigurazione)
                {
                    return ImportoTotale;
                }
                return null;
            }
        }

        /// <summary>
        /// <summary>
        /// Restituisce l'importo unitario della riga comprensivo di quelli dei figli (accessori).
        /// </summary>
        /// </summary>
        [NotMapped]
        public Nullable<double> ImportoUnitarioConAccessori
        {
            get
            {
                if (IsArticoloOrScaffale)
                {
                    var processedChildrensTotal = (Nullable<double>)0;
                    if (Childrens != null)
                    {
                        if (Childrens.Count > 0)
                        {
                            foreach (var it in Childrens)
                            {
                                if (it.IsAccessorio)
                                {
                                    // Unlike the total above, every accessory counts here whatever
                                    // its optional, alternative or existing state. A missing
                                    // Quantita or BaseQuantity counts as 1. With own price 100 and
                                    // an accessory at 10, quantity 2 and base 3: 100 + 60 = 160.
                                    processedChildrensTotal += (it.ImportoUnitario.GetValueOrDefault() * it.Quantita.GetValueOrDefault(1)) * it.BaseQuantity.GetValueOrDefault(1);
                                }
                            }
                        }
                    }
                    return ImportoUnitario.GetValueOrDefault() + processedChildrensTotal;
                }
                if (IsZonaOrConfigurazione)
                {
                    return ImportoUnitario;
                }
                return null;
            }
        }

        /// <summary>
        /// <summary>
        /// Restituisce il nome del fornitore dell'articolo.
        /// </summary>
        /// </summary>
        [NotMapped]
        public string Fornitore
        {
            get
            {
                if (RifFornitore != null)
                {
                    // A line with no supplier gives null.
                    return RifFornitore.Ragionesociale;
                }
                return null;
            }
        }

        /// <summary>
        /// <summary>
        /// Restituisce il prezzo di listino calcolato facendo il prezzo di listino scontato sui 3 campi (Sconto1, Sconto2, Sconto3)<para>
        /// </para>Nel caso in cui ci siano delle maggiorazioni, queste sono applicare dopo aver effettuato lo sconto.
        /// <para>Idealmente il risultato dovrebbe essere equivalente o vicino a quello di ImportoListino se quest'ultimo è classificato come un listino scontato e non come un prezzo maggiorato ex post;<para>
        /// </para>quest'ultima informazione è nascosta nel database SQLite del catalogo e non resa disponibile nel pannello.</para>
        /// </summary>
        /// </summary>
        [NotMapped]
        public Nullable<double> ImportoListinoConMaggiorazioni
        {
            get
            {
                // Undoes the three cascaded discounts in turn by dividing the unit price by each
                // remaining fraction. With ImportoUnitario 72 and discounts 20, 10 and 0: 72/0.8 =
                // 90, 90/0.9 = 100, 100/1 = 100. A null ImportoUnitario gives null, and a discount
                // of exactly 100 makes a divisor zero.
                var A = (ImportoUnitario / (1 - (Sconto1.GetValueOrDefault() / 100f)));
                var B = (A / (1 - (Sconto2.GetValueOrDefault() / 100f)));
                // The third discount is applied as a divisor on the last step rather than in the
                // same pattern as A and B, but the arithmetic is equivalent.
                var C = (1 - (Sconto3.GetValueOrDefault() / 100f));
                return (B / C);
            }
        }

        /// <summary>
        /// <summary>
        /// Restituisce la percentuale di sconto sul prezzo di listino.<para>
        /// Questo valore non è ottenuto dai campi Sconto1, Sconto2 e Sconto3, in quanto non necessariamente significativo:<para>
        /// </para>se questi tre campi sono pari ad esempio a 20%, 5% e 3% non significa che in realtà il listino sia scontato del 28% del prezzo lordo.</para>
        /// <para>Questo campo viene calcolato mettendo a rapporto ImportoUnitario con ImportoListinoConMaggiorazioni; una valore 0 indica che non vi è sconto per questo prodotto, </para>
        /// <para>mentre un valore superiore a 0 indica la percentuale di sconto.</para>
        /// </summary>
        /// </summary>
        [NotMapped]
        public Nullable<double> ScontoTotale
        {
            get
            {
                var A = ImportoListinoConMaggiorazioni;
                if (A != null)
                {
                    var B = 1;
                    // Because ImportoListinoConMaggiorazioni is itself derived from
                    // ImportoUnitario, the price cancels out and this depends only on the three
                    // discounts: 1 - (1-s1)(1-s2)(1-s3). With 20, 5 and 3 that is 1 -
                    // 0.8*0.95*0.97 = 26.28%, not 28%.
                    var C = ImportoUnitario.GetValueOrDefault() / ImportoListinoConMaggiorazioni;
                    A = B - C;
                    var D = 100;
                    return A * D;
                }
                // Reached only when ImportoUnitario is null, since the list price above is null
                // exactly then. A missing price therefore reads as no discount, not as an unknown
                // one.
                return 0;
            }
        }

        /// <summary>
        /// <summary>
        /// La percentuale di sconto sull'ImportoListino
        /// </summary>
        /// </summary>
        [NotMapped]
        public Nullable<double> ScontoTotaleConMaggiorazioni
        {
            get
            {
                var A = this.ImportoListino;
                if (A != null)
                {
                    var B = 1;
                    // Measured against the stored ImportoListino rather than the one rebuilt from
                    // the discounts. With listino 120 and unit price 90: (1 - 0.75) * 100 = 25.
                    var C = ImportoUnitario.GetValueOrDefault() / ImportoListino;
                    A = B - C;
                    var D = 100;
                    return A * D;
                }
                // A null ImportoListino reads as no discount.
                return 0;
            }
        }

        /// <summary>
        /// <summary>
        /// Restituisce la valuta dell'offerta.
        /// </summary>
        /// </summary>
        [NotMapped]
        public Valuta Valuta
        {
            get
            { 
                if (RifIdOfferta != null)
                {
                    // A line with no offer has no currency.
                    return RifIdOfferta.Valuta;
                }
                return null;
            }
        }

        /// <summary>
        /// <summary>
        /// Calcola il margine di acquisto per la riga, confrontando i totali di costo e prezzo.<para>
        /// </para>Utilizza i totali degli importi associati.
        /// </summary>
        /// </summary>
        [NotMapped]
        public Nullable<double> MargineAcquisto
        {

            get
            {
                // Area rows measure margin on their total amount, while every other row measures
                // it on the list price. Both return null for a zero or missing base, so the
                // division never runs on zero. With cost 60 and base 80: (1 - 0.75) * 100 = 25.
                if (TipoRigaGenerico == RowType.Area)
                {
                    if (ImportoTotale == null || ImportoTotale == 0)
                    {
                        return null;
                    }
                    return (1 - (TotaleCosto.GetValueOrDefault() / ImportoTotale.GetValueOrDefault())) * 100D;
                }
                else
                {
                    if (ImportoListino == null || ImportoListino == 0)
                    {
                        return null;
                    }
                    return (1 - (TotaleCosto / ImportoListino)) * 100D;
                }
            }
        }

        /// <summary>
        /// <summary>
        /// Aggiunge un tipo di riga al Modello
        /// </summary>
        /// </summary>
        public void LoadAggiunteRiga(AggiunteTipoRiga aggiunteTipoRiga)
        {
            if (aggiunteTipoRiga != null)
            {
                if (aggiunteTipoRiga.Attivo)
                {
                    if (aggiunteTipoRiga.TipiRighe != null)
                    {
                        if (aggiunteTipoRiga.TipiRighe.Count > 0)
                        {
                            //cambio del modello 
                            #region Cambio Modello

                            if (string.IsNullOrEmpty(this.Modello))
                            {
                                // An empty or null model is copied as is, so no prefix or suffix
                                // is ever added to it.
                                modelloConAggiunteText = this.Modello;
                            }
                            else
                            {
                                // The first symbol whose RowType string equals the row type's name
                                // wins. If none matches, the label keeps whatever value it already
                                // had.
                                SimboloTipoRiga SimboloType = aggiunteTipoRiga.TipiRighe.FirstOrDefault(X => X.TipoRiga.ToString() == this.TipoRigaGenerico.ToString());
                                if (SimboloType != null)
                                {
                                    string tmpModello = this.Modello;
                                    // Prefix and suffix are joined with a single space each.
                                    // Prefix "P", model "AB12" and suffix "S" give "P AB12 S".
                                    if (!string.IsNullOrEmpty(SimboloType.Prefisso)) { tmpModello = string.Format("{0} {1}", SimboloType.Prefisso, tmpModello); }
                                    if (!string.IsNullOrEmpty(SimboloType.Suffisso)) { tmpModello = string.Format("{0} {1}", tmpModello, SimboloType.Suffisso); }
                                    modelloConAggiunteText = tmpModello;

                                }

                            }


                            #endregion

                            //cambio del codice
                            #region Cambio Codice

                            if (string.IsNullOrEmpty(this.Codice))
                            {
                                codiceConAggiunte = this.Codice;
                            }
                            else
                            {
                                SimboloTipoRiga SimboloType = aggiunteTipoRiga.TipiRighe.FirstOrDefault(X => X.TipoRiga.ToString() == this.TipoRigaGenerico.ToString());
                                if (SimboloType != null)
                                {
                                    string tmpModello = this.Codice;
                                    if (!string.IsNullOrEmpty(SimboloType.Prefisso)) { tmpModello = string.Format("{0} {1}", SimboloType.Prefisso, tmpModello); }
                                    if (!string.IsNullOrEmpty(SimboloType.Suffisso)) { tmpModello = string.Format("{0} {1}", tmpModello, SimboloType.Suffisso); }
                                    codiceConAggiunte = tmpModello;
                                }

                            }

                            #endregion
                        }
                        else
                        {
                            // With an empty row-type list, an inactive configuration or no
                            // configuration at all, both labels fall back to the plain model and
                            // code.
                            modelloConAggiunteText = this.Modello;
                            codiceConAggiunte = this.Codice;
                        }



                    }
                    else
                    {
                        modelloConAggiunteText = this.Modello;
                        codiceConAggiunte = this.Codice;
                    }

                }
                else
                {
                    modelloConAggiunteText = this.Modello;
                    codiceConAggiunte = this.Codice;
                }
            }
            else
            {
                modelloConAggiunteText = this.Modello;
                codiceConAggiunte = this.Codice;
            }
        }

        /// <summary>
        /// <summary>
        /// Restituisce il modello della riga dell'offerta con appesa l'aggiunta definita nelle aggiunte modello della Libreria.
        /// </summary>
        /// </summary>
        [NotMapped]
        public string ModelloConAggiunte
        {
            get
            {
                // Holds only what LoadAggiunteRiga last wrote; it is not recalculated here.
                return this.modelloConAggiunteText;
            }

        }

        /// <summary>
        /// <summary>
        /// Restituisce il codice prodotto con appesa l'aggiunta definita nelle aggiunte modello del catalogo.
        /// </summary>
        /// </summary>
        [NotMapped]
        public string CodiceConAggiunte
        {
            get
            {
                return this.codiceConAggiunte;
            }

        }

        /// <summary>
        /// <summary>
        /// Percorso della foto associata alla riga dell'offerta.
        /// </summary>
        /// </summary>
        [NotMapped]
        public string RptPhotoPath { get => immagineNomeText; set => immagineNomeText = value; }

        /// <summary>
        /// <summary>
        /// Immagine associata alla riga dell'offerta in un pdf.
        /// </summary>
        /// </summary>
        [NotMapped]
        public Image Picture { get => immagineValue; set => immagineValue = value; }

        /// <summary>
        /// <summary>
        /// Hash del file PDF associato alla riga.
        /// </summary>
        /// </summary>
        [NotMapped]
        public string FilePdfByteHash { get => filePdfByteHash; set => filePdfByteHash = value; }

        /// <summary>
        /// <summary>
        /// File PDF in formato byte associato alla riga.
        /// </summary>
        /// </summary>
        [NotMapped]
        public byte[] FilePdfByte { get => filePdfByte; set => filePdfByte = value; }

        /// <summary>
        /// <summary>
        /// Verifica se un file tecnico vada nascosto 
        /// </summary>
        /// </summary>
        public bool IsReportHidden(bool showExisting, bool showOptional, bool showAlternative, bool showAddingCost, bool showNote, bool checkOnlyChildrens = false)
        {

            // The row starts hidden when any active filter matches one of its flags, or always
            // when checkOnlyChildrens is set.
            bool isHidden = checkOnlyChildrens ||
                (showExisting == false && this.IsEsistente == true) ||
                (showOptional == false && this.IsOpzionale == true) ||
                (showAlternative == false && this.IsAlternativo == true) ||
                (showAddingCost == false && this.IsCostoAggiuntivo == true) ||
                (showNote == false && this.IsNota == true);
            // A visible row is returned at once without looking at children. A hidden row with no
            // children stays hidden.
            if (isHidden == false || Childrens == null || Childrens.Count == 0)
                return isHidden;
            foreach (var child in Childrens)
            {
                // A hidden parent becomes visible as soon as one non-area, non-configuration child
                // reports itself not hidden. Area and configuration children never rescue the
                // parent.
                if (child.TipoRigaGenerico != RowType.Area && child.TipoRigaGenerico != RowType.Configuration && IsRowIncluded(child) == false)
                {
                    return false;
                }
            }

            return true;

            bool IsRowIncluded(OffertaRiga row)
            {
                // Children are always checked with checkOnlyChildrens false, so they are judged
                // only on their own flags and on their own descendants.
                return row.IsReportHidden(showExisting, showOptional, showAlternative, showAddingCost, showNote, false);
            }
        }

        /// <summary>
        /// <summary>
        /// Calcola l'importo totale dei costi della riga considerando figlie e quantità.
        /// </summary>
        /// </summary>
        public void CalcolaImportiAcquistoTotale()
        {
            double totale = 0;
            if (IsZonaOrConfigurazione)
            {

                if (this.IsAlternativoOrOpzionale == false)
                    if (this.IsEsistente == false)
                        if (this.IsZonaOrNotaOrConfigurazione == false)
                        {
                            // The zone's own cost is multiplied by QuantitaExBase here, and the
                            // combined total is multiplied by QuantitaExBase again further down.
                            totale += this.ImportoAcquisto.GetValueOrDefault() * QuantitaExBase.GetValueOrDefault(1);
                        }
                if (Childrens != null)
                {
                    foreach (OffertaRiga it in Childrens)
                    {
                        totale += it.GetTotaleImportoCostoWithChildrens();
                    }
                }
            }
            else
            {
                // For ordinary rows this is the unit cost. Quantity is applied only when
                // totaleCostoValue is computed below.
                totale = this.ImportoAcquisto.GetValueOrDefault();
            }

            if (RifIdOfferta != null)
            {
                // Snaps to the offer's rounding step, half away from zero. With a step of 0.05:
                // 12.34/0.05 = 246.8, which rounds to 247 and gives 12.35.
                totale = Math.Round(totale / RifIdOfferta.ArrotondaDecimaliNormalized, 0, MidpointRounding.AwayFromZero) * RifIdOfferta.ArrotondaDecimaliNormalized;
            }

            // Alternative, optional and existing rows always cost 0, whatever their purchase
            // price.
            if (this.IsAlternativoOrOpzionale || this.IsEsistente)
                this.totaleCostoValue = 0;
            else
                this.totaleCostoValue = totale * QuantitaExBase.GetValueOrDefault(1);

            if (RifIdOfferta != null)
            {
                // Rounded again because multiplying by the quantity can move the value off the
                // rounding step.
                this.totaleCostoValue = Math.Round(totaleCostoValue.GetValueOrDefault() / RifIdOfferta.ArrotondaDecimaliNormalized, 0, MidpointRounding.AwayFromZero) * RifIdOfferta.ArrotondaDecimaliNormalized;
            }
        }

        /// <summary>
        /// <summary>
        /// Restituisce il totale costo calcolato della riga.
        /// </summary>
        /// </summary>
        [NotMapped]
        public Nullable<double> TotaleCosto
        {
            get
            {
                // Every read recomputes the cost and overwrites totaleCostoValue, so this getter has a
                // side effect on the stored value.
                CalcolaImportiAcquistoTotale();
                return totaleCostoValue;
            }

        }

        /// <summary>
        /// <summary>
        /// Indica se la riga è una sostituzione.
        /// </summary>
        /// </summary>
        [NotMapped]
        public bool IsReplacement
        {
            get
            {
                return isReplacement;
            }
            set
            {
                isReplacement = value;
            }
        }

        /// <summary>
        /// <summary>
        /// Restituisce il nome del brand direttamente dall'articolo e non dalla sua copia, in quanto non contenuto nella copia a seconda dello stile di brandNameStyle
        /// </summary>
        /// </summary>
        /// <param name="brandNameStyle">
        /// <para>0: Null</para>
        /// 1:Brand.Parent + " " + Brand.Label
        /// 2:Brand.Parent
        /// 3:Brand.Label
        /// Default: Null
        /// </param>        
        public string GetBrandNameForPrint(int brandNameStyle)
        {
            // Reads the brand from the referenced article, so a line with no article or no brand
            // gets null whatever the style.
            if (this.RifArticolo == null || this.RifArticolo.RifBrand == null)
                return null;
            switch (brandNameStyle)
            {
                case 0: return null;
                case 1:
                    {
                        // The parent is shown only when its label differs from the brand's own
                        // label, using an ordinal, case-sensitive comparison, so identical names
                        // are not printed twice.
                        if (this.RifArticolo.RifBrand.Parent?.Label != null)
                            if (this.RifArticolo.RifBrand.Parent.Label.Equals(this.RifArticolo.RifBrand.Label) == false)
                                return $"{this.RifArticolo.RifBrand.Parent.Label} / {this.RifArticolo.RifBrand.Label}";
                        return this.RifArticolo.RifBrand.Label;
                    }
                case 2:
                    {
                        // Falls back to the brand's own label when there is no parent or the
                        // parent has no label.
                        return this.RifArticolo.RifBrand.Parent?.Label ?? this.RifArticolo.RifBrand.Label;
                    }
                case 3:
                    {
                        return this.RifArticolo.RifBrand.Label;
                    }
            }
            // Any style outside 0–3 prints no brand.
            return null;
        }
        /// <summary>
        /// <summary>
        /// Idealmente restituisce le dimensioni	dell'articolo (concatenando colonne Altezza X Profondita X Larghezza)
        /// </summary>
        /// </summary>
        [NotMapped]
        public string Dimensioni
        {
            get
            {
                return dimensioniText;
            }
            set
            {
                dimensioniText = value;
            }
        }

        /// <summary>
        /// <summary>
        /// Il peso dell'articolo convertito nell'unità di conversione attiva sull'offerta in caso di accesso in getter invece imposta il valore in setter traducendolo
        /// dall'unità di misura di conversione alla unità di misura nativa del campo.
        /// </summary>
        /// </summary>
        [NotMapped]
        public Nullable<double> UC_Peso
        {
            set
            {
                var result = value;
                UnitaMisura um = U_Peso;
                // A missing conversion unit means a ratio of 1, so values pass through unchanged.
                double rapport = um == null ? 1D : um.RapportoUnita;
                if (result != null)
                {
                    // The setter divides by the ratio and the getter multiplies by it, so the two
                    // are inverses. With a ratio of 1000, a stored Peso of 2.5 reads as 2500, and
                    // writing 2500 stores 2.5.
                    this.Peso = result.GetValueOrDefault() / rapport;
                }
                else
                {
                    this.Peso = null;
                }
            }
            get
            {
                double? res = this.Peso;
                UnitaMisura um = U_Peso;
                double rap = um == null ? 1D : um.RapportoUnita;
                if (res != null)
                {
                    return res.GetValueOrDefault() * rap;
                }
                return null;
            }
        }

        /// <summary>
        /// <summary>
        /// L'unità di misura di conversione del peso attiva sull'offerta.
        /// </summary>
        /// </summary>
        [NotMapped]
        public UnitaMisura U_Peso
        {
            get
            {
                string conversionKey = StringsResource.Peso;
                // When the line has no offer, null is passed as the unit configuration.
                return UnitaMisura.GetUnitConversion(conversionKey, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
            }
        }

        /// <summary>
        /// <summary>
        /// Il volume dell'articolo convertito nell'unità di conversione attiva sull'offerta in caso di accesso in getter invece imposta il valore in setter traducendolo
        /// dall'unità di misura di conversione alla unità di misura nativa del campo.
        /// </summary>
        /// </summary>
        [NotMapped]
        public Nullable<double> UC_Volume
        {
            set
            {
                var result = value;
                UnitaMisura um = U_Volume;
                double rapport = um == null ? 1D : um.RapportoUnita;
                if (result != null)
                {
                    this.Volume = result.GetValueOrDefault() / rapport;
                }
                else
                {
                    this.Volume = null;
                }
            }
            get
            {
                double? res = this.Volume;
                UnitaMisura um = U_Volume;
                double rap = um == null ? 1D : um.RapportoUnita;
                if (res != null)
                {
                    return res.GetValueOrDefault() * rap;
                }
                return null;
            }
        }

        /// <summary>
        /// <summary>
        /// L'unità di misura di conversione del volume attiva sull'offerta.
        /// </summary>
        /// </summary>
        [NotMapped]
        public UnitaMisura U_Volume
        {
            get
            {
                string conversionKey = StringsResource.VolumeImballo;
                return UnitaMisura.GetUnitConversion(conversionKey, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
            }
        }

        /// <summary>
        /// <summary>
        /// Il larghezza dell'articolo convertita nell'unità di conversione attiva sull'offerta in caso di accesso in getter invece imposta il valore in setter traducendolo
        /// dall'unità di misura di conversione alla unità di misura nativa del campo.
        /// </summary>
        /// </summary>
        [NotMapped]
        public Nullable<double> UC_Larghezza
        {
            set
            {
                var result = value;
                UnitaMisura um = U_Larghezza;
                double rapport = um == null ? 1D : um.RapportoUnita;
                if (result != null)
                {
                    this.Larghezza = result.GetValueOrDefault() / rapport;
                }
                else
                {
                    this.Larghezza = null;
                }
            }
            get
            {
                double? res = this.Larghezza;
                UnitaMisura um = U_Larghezza;
                double rap = um == null ? 1D : um.RapportoUnita;
                if (res != null)
                {
                    return res.GetValueOrDefault() * rap;
                }
                return null;
            }
        }

        /// <summary>
        /// <summary>
        /// L'unità di misura di conversione della larghezza attiva sull'offerta.
        /// </summary>
        /// </summary>
        [NotMapped]
        public UnitaMisura U_Larghezza
        {
            get
            {
                string conversionKey = StringsResource.LarghezzaProfonditaAltezza;
                return UnitaMisura.GetUnitConversion(conversionKey, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);
            }
        }

        #endregion

        #endregion
    }
}
