/*
 * Chooses a drawing file for an offer line by nearest height, width and depth, and copies one
 * offer line's fields onto another. AssignDrawingFile reads the article's block rows from the
 * context without tracking and turns each one into a drawing string. It then narrows those strings
 * through three nested groupings, each time keeping the group whose numeric key is closest to one
 * of the line's dimensions. CopyRowFields copies data, prices, discounts and dimensions from a
 * source line, re-reading the supplier and base unit through the same context so the target points
 * at its entities. Both methods catch every exception, write it to the error log with a fixed code
 * and return, which can leave the line unchanged or only partly updated.
 */
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace velsaVex.Controllers
{
    public partial class OffertaTestataController : ControllerBase<OffertaTestata>
    {
        /// <summary>
        /// Sets Filedwg on the line to one of its article's drawing strings; when the article has
        /// no block rows, Filedwg is left as it was.
        /// </summary>
        private void AssignDrawingFile(OffertaRiga articoloCorrente)
        {
            try
            {
                DbSet<ArticoloBlocco> rows = db.ArticoliBlocchi;
                // AsNoTracking is enough here because only strings are read from these rows and
                // nothing in them is changed.
                var tmpArticoliDrawTip = rows.AsNoTracking().Where(x => x.Articolo.Id == articoloCorrente.RifArticolo.Id).ToList();
                if (tmpArticoliDrawTip != null)
                {

                    // An empty list would make ElementAt(0) below throw; this guard leaves Filedwg
                    // unchanged instead.
                    if (tmpArticoliDrawTip.Count > 0)
                    {
                        // GroupBy is deferred, so every Count and ElementAt in the loops groups
                        // the list again; groups come in the order each key first appears, and
                        // that order decides ties below.
                        IEnumerable<IGrouping<string, string>> selectedGroups = tmpArticoliDrawTip.Select(GetFiledwg).GroupBy(ExtractLastCodeSegment);

                        int minPositionPerDiffH;
                        double diffPerH = 0.0;
                        minPositionPerDiffH = 0;

                        // Nearest-key search: the first group seeds the best difference, and a
                        // later group replaces it only when strictly closer, so ties go to the
                        // earlier group. Example: Altezza 850 with keys "800", "900", "850" gives
                        // differences 50, 50 and 0 and picks index 2; with only "800" and "900",
                        // both differences are 50 and index 0 stays.
                        for (int i = 0; i < selectedGroups.Count(); i++)
                        {
                            var y = selectedGroups.ElementAt(i);
                            double keyPerCalcH = 0.0;
                            // A key that does not parse leaves keyPerCalcH at 0, so that group
                            // competes as height 0; a null Altezza is likewise measured as 0.
                            bool success = double.TryParse(y.Key, out keyPerCalcH);
                            double currentDiffPerH = Math.Abs((articoloCorrente.Altezza ?? 0) - keyPerCalcH);
                            if (i == 0)
                            {
                                diffPerH = currentDiffPerH;
                            }
                            if (currentDiffPerH < diffPerH)
                            {
                                diffPerH = currentDiffPerH;
                                minPositionPerDiffH = i;
                            }
                        }
                        //prendo il gruppo chiave/ filedwg e poi prendo tutti gli elementi ordinandoli per larghezza distance
                        var groupPerHData = selectedGroups.ElementAt(minPositionPerDiffH).GroupBy(ExtractSegmentFromEnd3);
                        // The chosen height group is split again by the key from
                        // ExtractSegmentFromEnd3, and the same strictly-closer search runs against
                        // Larghezza, with null read as 0.
                        int minPositionPerDiffW;
                        minPositionPerDiffW = 0;
                        double diffPerW = 0.0;
                        double keyPerCalcW = 0.0;
                        for (int i = 0; i < groupPerHData.Count(); i++)
                        {
                            var y = groupPerHData.ElementAt(i);
                            // As with height, a key that fails to parse counts as 0; keyPerCalcW
                            // is declared outside the loop, but TryParse overwrites it on every
                            // pass.
                            bool success = double.TryParse(y.Key, out keyPerCalcW);
                            double currentDiffPerW = Math.Abs((articoloCorrente.Larghezza ?? 0) - keyPerCalcW);
                            if (i == 0)
                            {
                                diffPerW = currentDiffPerW;
                            }
                            if (currentDiffPerW < diffPerW)
                            {
                                diffPerW = currentDiffPerW;
                                minPositionPerDiffW = i;
                            }
                        }

                        // Third level: the chosen width group is split by ExtractSegmentFromEnd2
                        // and matched against Profondita in the same way.
                        var groupPerWData = groupPerHData.ElementAt(minPositionPerDiffW).GroupBy(ExtractSegmentFromEnd2);
                        int minPositionPerDiffP;
                        minPositionPerDiffP = 0;
                        double diffPerP = 0.0;
                        double keyPerCalcP = 0.0;
                        for (int i = 0; i < groupPerWData.Count(); i++)
                        {
                            var m = groupPerWData.ElementAt(i);
                            bool success = double.TryParse(m.Key, out keyPerCalcP);
                            double currentDiffPerP = Math.Abs((articoloCorrente.Profondita ?? 0) - keyPerCalcP);
                            if (i == 0)
                            {
                                diffPerP = currentDiffPerP;
                            }
                            if (currentDiffPerP < diffPerP)
                            {
                                diffPerP = currentDiffPerP;
                                minPositionPerDiffP = i;
                            }
                        }

                        var groupPerPData = groupPerWData.ElementAt(minPositionPerDiffP);
                        // Every string in the final group shares the three chosen keys, and the
                        // first one in list order is taken.
                        articoloCorrente.Filedwg = groupPerPData.ElementAt(0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the database read, is only logged with code 5345; Filedwg
                // keeps its previous value and the caller is not told.
                int newErrId = new DataExchangeWriteLog { ErrorID = 5345, ErrorMessage = ex.Message }.WriteErrorLog();
            }
        }
        /// <summary>
        /// Copies a source line onto a target line field by field; the target's own row type, offer
        /// link and special flag decide whether the position, note and special-request fields are
        /// copied.
        /// </summary>
        private void CopyRowFields(OffertaRiga targetArticoloClone, OffertaRiga NORM_articoloCloneValue)
        {
            try
            {
                targetArticoloClone.CodPnc = NORM_articoloCloneValue.CodPnc;
                targetArticoloClone.DescrizBreve = NORM_articoloCloneValue.DescrizBreve;
                targetArticoloClone.Codice = NORM_articoloCloneValue.Codice;
                targetArticoloClone.Modello = NORM_articoloCloneValue.Modello;
                targetArticoloClone.DescrizCompleta = NORM_articoloCloneValue.DescrizCompleta;
                if (NORM_articoloCloneValue.RifFornitore != null)
                {
                    DbSet<Anagrafica> rows = db.Anagrafiche;
                    // The supplier is looked up by Id through the context so the target refers to
                    // the context's entity rather than the source's instance; if none is found,
                    // the source's object is used as is.
                    Anagrafica fornitore = rows.FirstOrDefault(x => x.Id == NORM_articoloCloneValue.RifFornitore.Id);
                    if (fornitore != null)
                    {
                        targetArticoloClone.RifFornitore = fornitore;
                    }
                    else
                    {
                        targetArticoloClone.RifFornitore = NORM_articoloCloneValue.RifFornitore;
                    }

                }
                else
                {
                    targetArticoloClone.RifFornitore = null;
                }
                // The foreign key is set from the chosen reference so the two stay in step, and it
                // becomes null when there is no supplier.
                targetArticoloClone.RifFornitore_Id = targetArticoloClone.RifFornitore?.Id;
                targetArticoloClone.Altezza = NORM_articoloCloneValue.Altezza;
                targetArticoloClone.Larghezza = NORM_articoloCloneValue.Larghezza;
                targetArticoloClone.Profondita = NORM_articoloCloneValue.Profondita;
                targetArticoloClone.Peso = NORM_articoloCloneValue.Peso;
                targetArticoloClone.AltezzaImballo = NORM_articoloCloneValue.AltezzaImballo;
                targetArticoloClone.LarghezzaImballo = NORM_articoloCloneValue.LarghezzaImballo;
                targetArticoloClone.ProfonditaImballo = NORM_articoloCloneValue.ProfonditaImballo;
                targetArticoloClone.PesoImballo = NORM_articoloCloneValue.PesoImballo;
                targetArticoloClone.VolumeImballo = NORM_articoloCloneValue.VolumeImballo;

                targetArticoloClone.KwElettrico = NORM_articoloCloneValue.KwElettrico;
                targetArticoloClone.KwGas = NORM_articoloCloneValue.KwGas;
                targetArticoloClone.KwRefrigerante = NORM_articoloCloneValue.KwRefrigerante;
                targetArticoloClone.KwVapore = NORM_articoloCloneValue.KwVapore;
                targetArticoloClone.CaloreLatente = NORM_articoloCloneValue.CaloreLatente;
                targetArticoloClone.CaloreSensibile = NORM_articoloCloneValue.CaloreSensibile;
                // A null property list on the source makes the target's list null too; otherwise
                // each property is copied with Clone.
                targetArticoloClone.Proprieta = NORM_articoloCloneValue.Proprieta?.Select(p => p.Clone()).ToList();
                if (targetArticoloClone.Proprieta != null)
                    if (targetArticoloClone.Proprieta.Count > 0)
                    {
                        foreach (var proprietaIstanzaRigaOfferta in targetArticoloClone.Proprieta)
                        {
                            // Each property is a clone with a new key, so re-pointing its
                            // RigaOfferta gives the target line its own copy and the source line
                            // keeps its properties.
                            proprietaIstanzaRigaOfferta.RigaOfferta = targetArticoloClone;
                        }
                    }
                targetArticoloClone.ImportoAcquisto = NORM_articoloCloneValue.ImportoAcquisto;
                targetArticoloClone.ImportoUnitario = NORM_articoloCloneValue.ImportoUnitario;
                targetArticoloClone.Arrotondamento = NORM_articoloCloneValue.Arrotondamento;
                targetArticoloClone.ImportoListino = NORM_articoloCloneValue.ImportoListino;
                targetArticoloClone.ImportoTotale = NORM_articoloCloneValue.ImportoTotale;
                targetArticoloClone.CalcType = NORM_articoloCloneValue.CalcType;
                targetArticoloClone.Sconto1 = NORM_articoloCloneValue.Sconto1;
                targetArticoloClone.Sconto2 = NORM_articoloCloneValue.Sconto2;
                targetArticoloClone.Sconto3 = NORM_articoloCloneValue.Sconto3;
                targetArticoloClone.Maggiorazione1 = NORM_articoloCloneValue.Maggiorazione1;
                targetArticoloClone.Maggiorazione2 = NORM_articoloCloneValue.Maggiorazione2;
                targetArticoloClone.Maggiorazione3 = NORM_articoloCloneValue.Maggiorazione3;
                targetArticoloClone.MaggiorazioneArticoloSpeciale = NORM_articoloCloneValue.MaggiorazioneArticoloSpeciale;
                targetArticoloClone.Quantita = NORM_articoloCloneValue.Quantita;
                targetArticoloClone.BaseQuantity = NORM_articoloCloneValue.BaseQuantity;

                if (NORM_articoloCloneValue.BaseUnit != null)
                {
                    DbSet<UnitaMisura> rows = db.UnitaMisura;
                    // Same lookup rule as for the supplier: the context's entity by Id, else the
                    // source's object, else null.
                    UnitaMisura primaryUnit = rows.FirstOrDefault(x => x.Id == NORM_articoloCloneValue.BaseUnit.Id);
                    if (primaryUnit != null)
                    {
                        targetArticoloClone.BaseUnit = primaryUnit;
                    }
                    else
                    {
                        targetArticoloClone.BaseUnit = NORM_articoloCloneValue.BaseUnit;
                    }
                }
                else
                {
                    targetArticoloClone.BaseUnit = null;
                }
                targetArticoloClone.BaseUnit_Id = targetArticoloClone.BaseUnit?.Id;

                // Position value, prefix and suffix are copied only in three cases: the target is
                // a configuration row, or an area row whose offer has zone auto-numbering off, or
                // a row that is neither zone nor configuration whose offer has line auto-numbering
                // off. A null setting counts as Spento, and a null offer skips the copy for area
                // and other rows.
                if ((targetArticoloClone.TipoRigaGenerico == RowType.Configuration || (targetArticoloClone.TipoRigaGenerico == RowType.Area && targetArticoloClone.RifIdOfferta != null &&
                            (targetArticoloClone.RifIdOfferta.AutoNumZone ?? AutoNum.Spento) == AutoNum.Spento)) ||
                            (!targetArticoloClone.IsZonaOrConfigurazione && targetArticoloClone.RifIdOfferta != null && (targetArticoloClone.RifIdOfferta.AutoNum ?? AutoNum.Spento) == AutoNum.Spento))
                {
                    targetArticoloClone.PosizioneValore = NORM_articoloCloneValue.PosizioneValore;
                    targetArticoloClone.PosizionePrefisso = NORM_articoloCloneValue.PosizionePrefisso;
                    targetArticoloClone.PosizioneSuffisso = NORM_articoloCloneValue.PosizioneSuffisso;
                }

                // A null Tipo on the source leaves the target's Tipo untouched.
                if (NORM_articoloCloneValue.Tipo != null)
                    targetArticoloClone.Tipo = NORM_articoloCloneValue.Tipo;

                // Notes and the special request code are copied only when the target, not the
                // source, is marked special.
                if (targetArticoloClone.IsSpeciale)
                {
                    targetArticoloClone.Annotazioni = NORM_articoloCloneValue.Annotazioni;
                    targetArticoloClone.CodiceRichiestaSpeciale = NORM_articoloCloneValue.CodiceRichiestaSpeciale;
                }
                targetArticoloClone.ExpandDiscounts = NORM_articoloCloneValue.ExpandDiscounts;
            }
            catch (Exception ex)
            {
                // Fields assigned before a failure stay on the target, so an exception here can
                // leave a partial copy; it is only logged with code 3178.
                int newErrId = new DataExchangeWriteLog { ErrorID = 3178, ErrorMessage = ex.Message }.WriteErrorLog();
            }
        }
    }
}
