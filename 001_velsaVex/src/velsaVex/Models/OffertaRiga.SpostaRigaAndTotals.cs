/*
 * Moves an offer row to a new place in its offer's singly linked row chain and recalculates its
 * prices, discounts and totals. SpostaRiga first unlinks the row from its predecessor. It then
 * picks a new parent and an anchor row, links the row in after that anchor, and switches the row
 * between item and accessory types to fit the new parent. Every move ends in
 * CalcolaImportiUnitarioTotale, which the price helpers also share. The recursive total methods
 * walk Childrens, so LoadChildrens must have filled each level first.
 */
using System;
using System.Linq;
using ArticleImport;
using velsaVex.Enums;

namespace velsaVex.Models
{
    public partial class OffertaRiga : CheckoutEnabledTable
    {
        // ===================
        // === Custom Code ===
        // ===================
        #region Methods

        public OffertaRiga SpostaRiga(Guid? OffertaRigaId, int BeforeAfterChild, bool ifNullRif_MoveAtBottom)
        {
            // Calcolo nuovo Parent
            OffertaRiga Row_Parent = null;
            // Anchor row: this row is linked in directly after it, so Row_Next.Next becomes this.
            // When it stays null, this row instead goes in front of Row_FirstArticle, or ends the
            // chain if that is null too.
            OffertaRiga Row_Next = null;
            // Set only when there is no anchor. This row's Next then points to it, which makes
            // this row precede it.
            OffertaRiga Row_FirstArticle = null;
            
            // Rows whose Next is this row, which means the row's current predecessor in the chain.
            // The list is reused further down as the source of Row_Pre.
            var a_SelRow = RifIdOfferta.Righe.Where(x => x.Next == this).ToList();
            // Calcolo nuovo Next (se avevo un prossimo, mi metto in mezzo)
            if (a_SelRow != null)
                if (a_SelRow.Count() > 0)
                {
                    // Unlink this row by bridging its predecessor to its old successor. For
                    // A→this→B, A.Next becomes B. The Id is kept in step with the reference.
                    var l_SelRow = a_SelRow.First();
                    l_SelRow.Next = this.Next;
                    l_SelRow.Next_Id = l_SelRow.Next?.Id;
                }
            
            // Three modes. A target row is given; no target but move-to-bottom is requested; or
            // neither, which moves the row one step relative to its current neighbours.
            if (OffertaRigaId.HasValue)
            {
                // The target is looked up only among this offer's rows, so an Id from another
                // offer gives an empty result and a null return.
                var l_PreSelRow = RifIdOfferta.Righe.Where(x => x.Id == OffertaRigaId);
                if (l_PreSelRow != null)
                    if (l_PreSelRow.Count() > 0)
                    {
                        // DWG/RVT files are taken from the target before the same-offer check
                        // below, so they are propagated even when the move is then refused.
                        var PreSelRow = l_PreSelRow.First();

                        // prendiamo i riferimenti in caso di articoli di default
                        PropagateDwgFile(PreSelRow.FileDwgProgetto);
                        PropagateRvtFile(PreSelRow.FileRvtProgetto);

                        // le righe devono appartenere alla stessa offerta (furbacchioni)
                        if (PreSelRow.RifIdOfferta.Id == this.RifIdOfferta.Id)
                        {
                            // valutazione se la riga selezionata e' di tipo zona e la riga che sto spostando se un articolo
                            // in questo caso mi devo posizionare al primo articolo dello zona che ho trovato

                            // mi salvo la zona se la riga e' contenuta in una zona
                            if (PreSelRow.Tipo != RowType.Area && Tipo == RowType.Area)
                            {
                                // Climb the Parent chain to the enclosing zone. If the climb
                                // reaches the top without finding one, PreSelRow ends up null.
                                while (PreSelRow != null && PreSelRow.Tipo != RowType.Area)
                                    PreSelRow = PreSelRow.Parent;
                                 
                                // controllo se sono in zona
                                if (PreSelRow != null)
                                {
                                    // A zone dropped on a row inside a zone is parented to that
                                    // zone and linked after its last row. With no enclosing zone,
                                    // both parent and anchor stay null, and the check after the
                                    // switch falls back to getFirstArticle with a null Id.
                                    Row_Parent = PreSelRow;
                                    Row_Next = RifIdOfferta.getLastRow(PreSelRow.Id, true);
                                }
                            }
                            else
                            {
                                // A non-zone row dropped on a zone, in before/after mode, is
                                // parented to the zone's own parent rather than nested inside the
                                // zone. Mode 2 goes to the switch so it can nest.
                                if (PreSelRow.Tipo == RowType.Area && Tipo != RowType.Area && BeforeAfterChild != 2)
                                {
                                    // aggancio prima della zona
                                    if (PreSelRow.Tipo == RowType.Area)
                                        PreSelRow = PreSelRow.Parent;

                                    // PreSelRow may be null here when the zone is top level, so
                                    // the parent becomes null and getLastRow receives a null Id.
                                    Row_Parent = PreSelRow;
                                    Row_Next = RifIdOfferta.getLastRow(PreSelRow?.Id, true);
                                }
                                else
                                {
                                    // decidiamo dove inserire l'articolo
                                    switch (BeforeAfterChild)
                                    {
                                        // Before the target: take the target's parent and anchor
                                        // on the row preceding it. A zone passes true so the
                                        // lookup follows zone rows.
                                        case 0:     // mettiamoci prima della riga
                                            Row_Parent = PreSelRow.Parent;

                                            if (Tipo == RowType.Area)
                                                Row_Next = RifIdOfferta.getPreviousRow(PreSelRow.Id, true);
                                            else
                                                Row_Next = RifIdOfferta.getPreviousRow(PreSelRow.Id);

                                            // No preceding row means the target is first, so this
                                            // row becomes the head with Next pointing at the
                                            // target.
                                            if (Row_Next == null)
                                                Row_FirstArticle = PreSelRow;
                                            break;

                                        // After the target: the target itself is the anchor, so
                                        // target.Next becomes this row.
                                        case 1:     // mettiamoci dopo la riga
                                            Row_Parent = PreSelRow.Parent;
                                            Row_Next = PreSelRow;
                                            break;

                                        // Nest inside the target as its last child. The DWG/RVT
                                        // propagation is repeated here for the nesting case.
                                        case 2:     // mettiamoci dentro la riga alla fine
                                            Row_Parent = PreSelRow;
                                            // fileDWG/RVT                                                
                                            PropagateDwgFile(PreSelRow.FileDwgProgetto);
                                            PropagateRvtFile(PreSelRow.FileRvtProgetto);

                                            // Zones and configurations accept any child as-is. The
                                            // break leaves the switch, skipping the
                                            // item-to-accessory conversion below.
                                            if (PreSelRow.IsZonaOrConfigurazione)
                                            {
                                                if (Tipo == RowType.Area)
                                                    Row_Next = RifIdOfferta.getLastRow(PreSelRow.Id, true);
                                                else
                                                    Row_Next = RifIdOfferta.getLastRow(PreSelRow.Id);
                                                // Only item and shelf types (plain, alternative,
                                                // existing, optional and their special variants) can
                                                // hold children. For any other target the method
                                                // returns null before touching Parent or Next.
                                                break;
                                            }
                                            else if (!(PreSelRow.Tipo == RowType.Item || PreSelRow.Tipo == RowType.Item_Alternative || PreSelRow.Tipo == RowType.Item_Alternative_Special ||
                                                PreSelRow.Tipo == RowType.Item_Existing || PreSelRow.Tipo == RowType.Item_Optional || PreSelRow.Tipo == RowType.Item_Optional_Special ||
                                                PreSelRow.Tipo == RowType.Item_Special || PreSelRow.Tipo == RowType.Shelf || PreSelRow.Tipo == RowType.Shelf_Alternative || 
                                                PreSelRow.Tipo == RowType.Shelf_Alternative_Special || PreSelRow.Tipo == RowType.Shelf_Existing || PreSelRow.Tipo == RowType.Shelf_Optional || 
                                                PreSelRow.Tipo == RowType.Shelf_Optional_Special || PreSelRow.Tipo == RowType.Shelf_Special))
                                                return null;

                                            // cambiamo il tipo in base alla presenza di un articolo o di un accessorio
                                            if (Tipo == RowType.Item)
                                                Tipo = RowType.Accessory;
                                            else if (Tipo == RowType.Item_Alternative)
                                                Tipo = RowType.Accessory_Alternative;
                                            else if (Tipo == RowType.Item_Alternative_Special)
                                                Tipo = RowType.Accessory_Alternative_Special;
                                            else if (Tipo == RowType.Item_Existing)
                                                Tipo = RowType.Accessory_Existing;
                                            else if (Tipo == RowType.Item_Optional)
                                                Tipo = RowType.Accessory_Optional;
                                            else if (Tipo == RowType.Item_Optional_Special)
                                                Tipo = RowType.Accessory_Optional_Special;
                                            else if (Tipo == RowType.Item_Special)
                                                Tipo = RowType.Accessory_Special;
                                            
                                            // An item nested under an article or shelf has just
                                            // been turned into the matching accessory type, and is
                                            // linked after the target's last child.
                                            Row_Next = RifIdOfferta.getLastRow(PreSelRow.Id);

                                            //Prendo gli sconti dell'articolo genitore (solo se previsto) e ricalcolo i prezzi (dal prezzo listino di conseguenza)
                                            if (PreSelRow.IsArticoloOrScaffale)
                                            {
                                                // Discounts and markups are copied from the parent
                                                // only when ExpandDiscounts is set and true, then
                                                // prices are recalculated from them. Null or false
                                                // leaves this row's own discounts.
                                                if (PreSelRow.ExpandDiscounts.HasValue)
                                                {
                                                    if (PreSelRow.ExpandDiscounts.Value)
                                                    {
                                                        CalcType = PreSelRow.CalcType;
                                                        Sconto1 = PreSelRow.Sconto1;
                                                        Sconto2 = PreSelRow.Sconto2;
                                                        Sconto3 = PreSelRow.Sconto3;
                                                        Maggiorazione1 = PreSelRow.Maggiorazione1;
                                                        Maggiorazione2 = PreSelRow.Maggiorazione2;
                                                        Maggiorazione3 = PreSelRow.Maggiorazione3;
                                                        CalcolaImportiUnitarioTotale(RifIdOfferta?.ArrotondaDecimaliNormalized);
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                }
                            }

                            // una zona senza riga precedente va prima del primo articolo
                            if (Tipo == RowType.Area && Row_Next == null && Row_FirstArticle == null)
                                Row_FirstArticle = RifIdOfferta.getFirstArticle(PreSelRow?.Id);
                        }
                        else
                            // le righe devono appartenere alla stessa offerta (furbacchioni)
                            return null;
                    }
                    else
                        // errore e non faccio spostare un cazzo!!!
                        return null;
               }
               else if (ifNullRif_MoveAtBottom)
               {
                    // valutazione se la riga selezionata e' di tipo zona e la riga che sto spostando se un articolo
                    // in questo caso mi devo posizionare al primo articolo dello zona che ho trovato
                    if (Tipo == RowType.Area)
                    {
                        // mi posiziono in fondo a tutte le zone
                        Row_Next = RifIdOfferta.getLastRow(null, true);
                        // Comparing with Id covers a zone that is already the last zone. Linking
                        // it after itself is avoided by sending it in front of the first article
                        // instead.
                        if (Row_Next != null)
                            if (Row_Next.Id == Id)
                            {
                                Row_Next = null;
                                Row_FirstArticle = RifIdOfferta.getFirstArticle();
                            }
                    }
                    else
                        Row_Next = RifIdOfferta.getLastRow();
               }
               else
               {
                    // gestiamo il nextId della riga precedente
                    OffertaRiga Row_Pre = null;
                    var lPre_Pre = a_SelRow;
                    if (lPre_Pre != null)
                        if (lPre_Pre.Count() > 0)
                            Row_Pre = lPre_Pre.First();
                        
                    // Any mode other than 0 or 1 leaves both parent and anchor null.
                    switch (BeforeAfterChild)
                    {
                        // Move up one place: anchor on the row before the current predecessor, so
                        // this row lands just ahead of it. For X→P→this→B the result is
                        // X→this→P→B.
                        case 0:    // mettiamoci prima della riga
                            // Already first in the chain: returned without any change.
                            if (Row_Pre == null)
                                return this;

                            Row_Parent = Parent;

                            if (Tipo == RowType.Area)
                                Row_Next = RifIdOfferta.getPreviousRow(Row_Pre.Id, true);
                            else
                                Row_Next = RifIdOfferta.getPreviousRow(Row_Pre.Id);

                            // The predecessor was the head, so this row becomes the new head in
                            // front of it.
                            if (Row_Next == null)
                                Row_FirstArticle = Row_Pre;
                            break;

                        // Move down one place: anchor on the old successor. For P→this→B→C the
                        // result is P→B→this→C.
                        case 1:    // mettiamoci dopo la riga
                            // Already last: the method returns before Parent or Next are
                            // reassigned.
                            if (Next == null)
                                return this;

                            // Step moves keep the current parent.
                            Row_Parent = Parent;
                            Row_Next = Next;
                            break;
                    }

                    // sistemiamo le righe precedenti a se stessa
                    if (Row_Pre != null)
                    {
                        // Bridges the predecessor to the old successor, using Next before it is
                        // reassigned below.
                        Row_Pre.Next = Next;
                        Row_Pre.Next_Id = Row_Pre.Next?.Id;
                    }
               }

            // Applied in every mode that reaches here. A null Row_Parent makes the row top level.
            Parent = Row_Parent;
            Parent_Id = Row_Parent?.Id;

            // nuovo parent
            if (Row_Next != null)
            {
                // When the anchor is this row itself, no relinking is done.
                if (Id != Row_Next.Id)
                {
                    // Order matters: the anchor's old successor must be read into Next before the
                    // anchor is pointed at this row, or it would be lost.
                    Next = Row_Next.Next;
                    Next_Id = Next?.Id;
                    if (Next != null)
                        Next.Next_Id = Next.Next?.Id;
                    // The anchor now points at this row, completing anchor→this→old successor.
                    Row_Next.Next = this;
                    Row_Next.Next_Id = Row_Next.Next?.Id;
                }
            }
            else
            {
                // No anchor: this row precedes Row_FirstArticle. If that is also null, the row
                // ends with no successor.
                Next = Row_FirstArticle;
                Next_Id = Next?.Id;
                if (Next != null)
                    Next.Next_Id = Next.Next?.Id;
            }

            // ricontrollo i tipi
            if (Parent == null || (Parent != null && Parent.IsZonaOrConfigurazione))
                if (Tipo != null)
                    if (IsAccessorio)
                        switch (Tipo)
                        {
                            // Under no parent or under a zone/configuration, an accessory becomes
                            // a standalone item of the matching kind. Accessory_AddingCost has no
                            // item counterpart and becomes a plain Item.
                            case RowType.Accessory:
                                Tipo = RowType.Item;
                                break;
                            case RowType.Accessory_Alternative:
                                Tipo = RowType.Item_Alternative;
                                break;
                            case RowType.Accessory_Alternative_Special:
                                Tipo = RowType.Item_Alternative_Special;
                                break;
                            case RowType.Accessory_Existing:
                                Tipo = RowType.Item_Existing;
                                break;
                            case RowType.Accessory_Optional:
                                Tipo = RowType.Item_Optional;
                                break;
                            case RowType.Accessory_Optional_Special:
                                Tipo = RowType.Item_Optional_Special;
                                break;
                            case RowType.Accessory_Special:
                                Tipo = RowType.Item_Special;
                                break;
                            case RowType.Accessory_AddingCost:
                                Tipo = RowType.Item;
                                break;
                        }
            if (Parent != null)
                if (Parent.IsArticolo)
                    if (IsArticolo)
                        if (Tipo != null)
                            switch (Tipo)
                            {
                                // Under an article parent, item types become the matching
                                // accessory types. This mirrors the conversion done for mode 2 but
                                // also covers before/after moves into an article's children.
                                case RowType.Item:
                                    Tipo = RowType.Accessory;
                                    break;
                                case RowType.Item_Alternative:
                                    Tipo = RowType.Accessory_Alternative;
                                    break;
                                case RowType.Item_Alternative_Special:
                                    Tipo = RowType.Accessory_Alternative_Special;
                                    break;
                                case RowType.Item_Existing:
                                    Tipo = RowType.Accessory_Existing;
                                    break;
                                case RowType.Item_Optional:
                                    Tipo = RowType.Accessory_Optional;
                                    break;
                                case RowType.Item_Optional_Special:
                                    Tipo = RowType.Accessory_Optional_Special;
                                    break;
                                case RowType.Item_Special:
                                    Tipo = RowType.Accessory_Special;
                                    break;
                            }
            
            // Runs on every successful move, so totals follow any discount copy or type change. An
            // alternative or optional type zeroes the total.
            CalcolaImportiUnitarioTotale(RifIdOfferta?.ArrotondaDecimaliNormalized);
            return this;


        }
        /// <summary>
        /// Unit price is base price × special markup × discounts and markups, then rounded to a
        /// multiple of the step. The total is the unit price × QuantitaExBase, rounded the same
        /// way, except for excluded row kinds. Passing a step of 0.05 rounds to five cents.
        /// </summary>
        public void CalcolaImportiUnitarioTotale(double? ArrotondaDecimali)
        {
            // Refactoring per la nuova logica (CalculationType)

            // toglie il primo livello di leggerezza!!!
            ArrotondaDecimali = CustomerLogger.IsEmptyValue(ArrotondaDecimali) ? 0.01D : ArrotondaDecimali;

            // mi prendo il listino
            // il costo si calcola solo se il listino e' a costo
            if (CalcType == CalculationType.CostPricelist_Inverse || CalcType == CalculationType.CostPricelist_Standard)
                ImportoUnitario = ImportoAcquisto;
            else
                ImportoUnitario = ImportoListino;

            // il moltiplicatore agisce come maggiorazione
            ImportoUnitario = (ImportoUnitario ?? 0) + (ImportoUnitario ?? 0) * (MaggiorazioneArticoloSpeciale ?? 0) / 100;

            // gestione del costo o del prezzo
            if (CalcType == CalculationType.CostPricelist_Standard || CalcType == CalculationType.SellPricelist_Standard)
            {
                // Standard mode applies percentages forward. Base 100, Sconto1 10, Maggiorazione1
                // 20 gives 100 × 0.9 × 1.2 = 108.
                ImportoUnitario *= (1 - (Sconto1 ?? 0) / 100);
                ImportoUnitario *= (1 - (Sconto2 ?? 0) / 100);
                ImportoUnitario *= (1 - (Sconto3 ?? 0) / 100);
                ImportoUnitario *= (1 + (Maggiorazione1 ?? 0) / 100);
                ImportoUnitario *= (1 + (Maggiorazione2 ?? 0) / 100);
                ImportoUnitario *= (1 + (Maggiorazione3 ?? 0) / 100);
            }
            else
            {
                // Every other CalcType, including the inverse ones, divides instead. Base 100 with
                // Sconto1 10 gives 100 / 1.1 ≈ 90.91, and with Maggiorazione1 20 gives 100 / 0.8 =
                // 125.
                ImportoUnitario /= (1 + (Sconto1 ?? 0) / 100);
                ImportoUnitario /= (1 + (Sconto2 ?? 0) / 100);
                ImportoUnitario /= (1 + (Sconto3 ?? 0) / 100);
                ImportoUnitario /= (1 - (Maggiorazione1 ?? 0) / 100);
                ImportoUnitario /= (1 - (Maggiorazione2 ?? 0) / 100);
                ImportoUnitario /= (1 - (Maggiorazione3 ?? 0) / 100);
            }

            // arrotondamento
            ImportoUnitario += (Arrotondamento ?? 0);
            // Rounds to the nearest multiple of the step, with halves away from zero. 108.237 with
            // step 0.01 → 10823.7 → 10824 → 108.24; with step 0.5, 108.3 → 216.6 → 217 → 108.5.
            ImportoUnitario = Math.Round((double)(ImportoUnitario / (ArrotondaDecimali ?? 0.01)), 0, MidpointRounding.AwayFromZero) * (ArrotondaDecimali ?? 0.01);
            
            // il totale non considera alternative e opzionali poiche' non sono incluse nel calcolo
            // le righe esistenti non hanno prezzo, quindi non sono da considerare
            if (IsAlternativoOrOpzionale || IsEsistente)
                ImportoTotale = 0;
            else
                ImportoTotale = ImportoUnitario * (QuantitaExBase ?? 1);

            // A null QuantitaExBase counts as 1 above. The total is rounded with the same step as
            // the unit price.
            ImportoTotale = Math.Round((double)(ImportoTotale / (ArrotondaDecimali ?? 0.01)), 0, MidpointRounding.AwayFromZero) * (ArrotondaDecimali ?? 0.01);
        }
        /// <summary>
        /// Derives one price from the other using the price list's margin percentage. It acts only
        /// when exactly one of the cost or sell price-list references is set, and changes nothing
        /// when the margin or source amount is null or zero.
        /// </summary>
        public void GetMargineAcquisto(ListinoOfferta Listino = null)
        {
            // Without an explicit list, the first of the offer's price lists accepted by
            // MatchesPriceLists is used. If none matches, nothing is changed.
            Listino = Listino ?? RifIdOfferta.Listini.FirstOrDefault(MatchesPriceLists);
            if (RifIdListinoCosto != null && RifIdListino == null)
            {
                if (ImportoAcquisto != null && ImportoAcquisto != 0 && Listino != null)
                {
                    if (Listino.Margine != null && Listino.Margine != 0)
                    {
                        // Cost-only row: list price = cost / (1 − margin/100). Cost 80 with margin
                        // 20 gives 80 / 0.8 = 100.
                        double? MargineSuListino = 1 - (Listino.Margine / 100);
                        double? ServerPrezzoListino = ImportoAcquisto / MargineSuListino;
                        this.ImportoListino = ServerPrezzoListino;
                        return;
                    }
                }
            }
            // Sell-only row: cost = list − list × margin/100. List 100 with margin 20 gives 80,
            // the inverse of the case above.
            if (RifIdListino != null && RifIdListinoCosto == null)
            {
                if (ImportoListino != null && ImportoListino != 0 && Listino != null)
                {
                    if (Listino.Margine != null && Listino.Margine != 0)
                    {
                        double ServerPrezzoListino = (double)ImportoListino;
                        double? PrezzoMargine = ImportoListino * Listino.Margine / 100;
                        this.ImportoAcquisto = ServerPrezzoListino - (double)PrezzoMargine;
                    }
                }
            }
        }
        // Ottiene il totale degli importi, render ricorsivo sui 2 livelli di dettaglio
        public double GetTotaleImportoVenditaWithChildrens(bool SetIfZonaConfigurazione = true, bool isZonaAlternativa = false)
        {
            // Sums sale totals over this row and its loaded descendants. Zones and configurations
            // also store the sum as their own list price when asked.
            double importoTotale = 0;

            // With the alternative-zone flag, an alternative item or alternative zone counts as
            // unit price × QuantitaExBase even though its own ImportoTotale is 0. A null quantity
            // makes this contribution 0.
            if (isZonaAlternativa && (Tipo == RowType.Item_Alternative || IsZonaAlternativa))
                importoTotale += ((ImportoUnitario ?? 0) * QuantitaExBase) ?? 0;
            else if (!IsAlternativoOrOpzionale && !IsEsistente && !IsZonaOrNotaOrConfigurazione)
                importoTotale += ImportoTotale ?? 0;

            // Children are called with default arguments, so the alternative flag is not passed
            // down and nested zones always write back their own sums. Descent stops at any row
            // whose Childrens was not loaded.
            if (Childrens != null)
                foreach (var row in Childrens)
                {
                    importoTotale += row.GetTotaleImportoVenditaWithChildrens();
                }

            // Both operands are bool, so & evaluates both sides without changing the result.
            if (IsZonaOrConfigurazione & SetIfZonaConfigurazione)
            {
                // The children's sum becomes the zone's list price. Recalculation then applies the
                // zone's own discounts, markups and rounding, and zeroes the total for an
                // alternative or optional zone.
                ImportoListino = importoTotale;
                CalcolaImportiUnitarioTotale(0);
                // The returned value is the zone's recalculated total, not the raw sum.
                return ImportoTotale ?? 0;
            }
            else
                return importoTotale;
        }
        // Ottiene il totale degli importi costo, render ricorsivo sui 2 livelli di dettaglio
        public double GetTotaleImportoCostoWithChildrens()
        {
            // Cost counterpart of the sale total. Here a null QuantitaExBase counts as 0, not 1,
            // and zones/configurations always store the sum in ImportoAcquisto.
            double importoTotale = 0;

            if (!IsAlternativoOrOpzionale && !IsEsistente && !IsZonaOrNotaOrConfigurazione)
                importoTotale += (ImportoAcquisto ?? 0) * (QuantitaExBase ?? 0);

            if (Childrens != null)
                foreach (var row in Childrens)
                {
                    importoTotale += row.GetTotaleImportoCostoWithChildrens();
                }

            // Written unconditionally, so a zone with no counted children gets a cost of 0.
            if (IsZonaOrConfigurazione)
            {
                ImportoAcquisto = importoTotale;
            }
            return importoTotale;
        }
        // Ottiene il totale degli importi listino, render ricorsivo sui 2 livelli di dettaglio
        public double GetTotaleImportoListinoWithChildrens()
        {
            // Same filter and quantity rule as the cost total, but nothing is written back to any
            // row.
            double importoTotale = 0;

            if (!IsAlternativoOrOpzionale && !IsEsistente && !IsZonaOrNotaOrConfigurazione)
                importoTotale += (ImportoListino ?? 0) * (QuantitaExBase ?? 0);

            if (Childrens != null)
                foreach (var row in Childrens)
                {
                    importoTotale += row.GetTotaleImportoListinoWithChildrens();
                }

            return importoTotale;
        }
        // Ottiene il totale degli Peso, render ricorsivo sui 2 livelli di dettaglio
        public double GetTotalePesoWithChildrens()
        {
            // Weight, power and volume totals multiply by Quantita rather than QuantitaExBase,
            // with null counting as 0.
            double importoTotale = 0;

            if (!IsAlternativoOrOpzionale && !IsEsistente && !IsZonaOrNotaOrConfigurazione)
                importoTotale += (UC_Peso ?? 0) * (Quantita ?? 0);

            if (Childrens != null)
                foreach (var row in Childrens)
                {
                    importoTotale += row.GetTotalePesoWithChildrens();
                }

            return importoTotale;
        }
        // Ottiene il totale dei totale kw elettriche, render ricorsivo sui 2 livelli di dettaglio
        public double GetTotaleKwElettricoWithChildrens()
        {
            // Same rules as the weight total, using UC_KwElettrico.
            double importoTotale = 0;

            if (!IsAlternativoOrOpzionale && !IsEsistente && !IsZonaOrNotaOrConfigurazione)
                importoTotale += (UC_KwElettrico ?? 0) * (Quantita ?? 0);

            if (Childrens != null)
                foreach (var row in Childrens)
                {
                    importoTotale += row.GetTotaleKwElettricoWithChildrens();
                }

            return importoTotale;
        }
        // Ottiene il totale dei volume, render ricorsivo sui 2 livelli di dettaglio
        public double GetTotaleVolumeWithChildrens()
        {
            // Same rules as the weight total, using UC_VolumeImballo.
            double importoTotale = 0;

            if (!IsAlternativoOrOpzionale && !IsEsistente && !IsZonaOrNotaOrConfigurazione)
                importoTotale += (UC_VolumeImballo ?? 0) * (Quantita ?? 0);

            if (Childrens != null)
                foreach (var row in Childrens)
                {
                    importoTotale += row.GetTotaleVolumeWithChildrens();
                }

            return importoTotale;
        }
        // Ottiene il totale degli importi di vendita dei figli articoli associati all'articolo corrente, non esegue la query ricorsiva
        public double? GetTotaleWithAccessori()
        {
            // Only one level deep: direct children whose type is exactly Accessory are added.
            // Variants such as Accessory_Optional are skipped.
            double importoTotale = 0;

            if (Childrens != null)
                foreach (var row in Childrens)
                {
                    if (row.Tipo == RowType.Accessory)
                        importoTotale += row.ImportoTotale ?? 0;
                }

            // Adding a null ImportoTotale gives a null result, whatever the accessories sum to.
            return importoTotale + this.ImportoTotale;
        }
        /// <summary>
        /// Fills Childrens for this row only. Callers of the recursive totals must load each
        /// descendant as well.
        /// </summary>
        public void LoadChildrens()
        {
            // Without an offer or its rows, Childrens is set to null so the total methods treat
            // the row as a leaf.
            if (RifIdOfferta == null || RifIdOfferta.Righe == null)
            {
                Childrens = null;
                return;
            }

            // Loads direct children only, ordered by NumeroRiga rather than by the Next chain.
            var lista = RifIdOfferta.Righe.Where(x => x.Parent != null && x.Parent.Id == Id).OrderBy(x => x.NumeroRiga).AsQueryable();
            // Matching by Parent.Id rather than Parent_Id means rows whose Parent reference is
            // unset are not found.
            Childrens = lista.ToList();
        }
        #endregion
    }
}
