/*
 * Copies edited values from a caller-supplied list of offer rows onto the stored rows of their
 * parent offer, then saves and re-syncs that offer. Each source row is paired with two flags taken
 * from parallel lists. The parent offer id comes from the first row, and that offer is loaded with
 * its rows and related entities. Every stored row whose Id matches a source row gets the source's
 * scalar fields and references, which are re-read through the same context. After a single
 * SaveChanges, OffertaTestataController.SyncOfferte runs, and any exception is logged with code
 * 3118 and turned into a null result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;

using velsaVex.DataExchange;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class OffertaRigaController : ControllerBase<OffertaRiga>
    {
        /// <summary>
        /// calcola and escludi are read by the same index as toclone, so each needs at least
        /// toclone.Count entries. Only the first row decides which offer is loaded. Source rows
        /// from another offer are skipped because no stored row matches their Id. Returns toclone
        /// itself on success, and null for empty input, a missing offer id or any exception.
        /// </summary>
        private ObservableCollection<OffertaRiga> UpdateOfferRows(ObservableCollection<OffertaRiga> toclone, List<bool> calcola, List<bool> escludi)
        {
            // Every failure lands in the catch below, including index errors from short flag lists
            // and a null root when no offer has the resolved id. The caller sees only null.
            try
            {
                ObservableCollection<OffertaRiga> Righe;

                // Null or empty input returns null before any database access, so nothing is saved
                // or synced.
                if (toclone == null || toclone.Count == 0)
                {
                    Righe = null;
                }
                else
                {
                    // Item1 is the source row, Item2 its calcola flag and Item3 its escludi flag.
                    // The two flags are later passed to RemoveCadHandles.
                    List<Tuple<OffertaRiga, bool, bool>> righeSorgente = new List<Tuple<OffertaRiga, bool, bool>>();
                    // The loop indexes calcola and escludi by position. A shorter list throws
                    // ArgumentOutOfRangeException, which the catch turns into a null return.
                    for ( int i = 0; i < toclone.Count(); i++)
                    {
                        righeSorgente.Add(new Tuple<OffertaRiga, bool, bool>(toclone[i], calcola[i], escludi[i]));
                    }
                    // The navigation's Id is read first, and a non-empty scalar key overrides it.
                    // Example: with RifIdOfferta.Id = A and RifIdOfferta_Id = Guid.Empty, rootId
                    // is A. With RifIdOfferta_Id = B, rootId is B.
                    Guid? rootId = null;
                    if (toclone[0].RifIdOfferta != null)
                        rootId = toclone[0].RifIdOfferta.Id;
                    if (toclone[0].RifIdOfferta_Id != null && toclone[0].RifIdOfferta_Id != Guid.Empty)
                        rootId = toclone[0].RifIdOfferta_Id;
                    // Without a usable offer id nothing is loaded, changed or saved.
                    if (rootId == null || rootId == Guid.Empty)
                    {
                        Righe = null;
                        return Righe;
                    }
                    // Loads the offer with its rows' price lists, supplier, CAD handles (including
                    // those under Allacciamenti) and both description languages, so the reference
                    // checks below compare loaded navigations. BaseUnit and RifScaffaleIstanza are
                    // not in this Include list.
                    OffertaTestata root =
                        db.OfferteTestata.Include(m => m.Righe.Select(mm => mm.RifIdListino))
                                  .Include(m => m.Righe.Select(mm => mm.RifIdListinoCosto))
                                  .Include(m => m.Righe.Select(mm => mm.RifFornitore))
                                  .Include(m => m.Righe.Select(mm => mm.CadHandles))
                                  .Include(m => m.Righe.Select(mm => mm.Allacciamenti.Select(ms => ms.CadHandles)))
                                  .Include(m => m.Righe.Select(mm => mm.RifLinguaDescrizioneBreve))
                                  .Include(m => m.Righe.Select(mm => mm.RifLinguaDescrizioneCompleta))
                                 .Where(p => p.Id == rootId).FirstOrDefault();

                    // Iterates the stored rows, not the input. A stored row with no matching
                    // source row is left unchanged.
                    for (int i = 0; i < root.Righe.Count(); i++)
                    {
                        // copio riga
                        OffertaRiga newRiga = root.Righe[i];
                        // Matches on Id with a linear search over all source rows. If the input
                        // holds the same Id twice, the first one wins.
                        var lookup = righeSorgente.Where(k => k.Item1.Id == root.Righe[i].Id).FirstOrDefault();
                        if (lookup?.Item1 != null)
                        {
                            OffertaRiga sorgente = lookup.Item1;

                            // Assignments go onto the entity tracked by db, so the single
                            // SaveChanges below writes them.
                            newRiga.Altezza = sorgente.Altezza;
                            newRiga.AltezzaImballo = sorgente.AltezzaImballo;
                            newRiga.Codice = sorgente.Codice;
                            newRiga.CodPnc = sorgente.CodPnc;
                            newRiga.Filedwg = sorgente.Filedwg;
                            newRiga.FileRfa = sorgente.FileRfa;
                            newRiga.FileRfaConfiguration = sorgente.FileRfaConfiguration;
                            newRiga.Filephoto = sorgente.Filephoto;
                            newRiga.FileDwgProgetto = sorgente.FileDwgProgetto;
                            newRiga.FileRvtProgetto = sorgente.FileRvtProgetto;
                            newRiga.KwElettrico = sorgente.KwElettrico;
                            newRiga.KwGas = sorgente.KwGas;
                            newRiga.KwRefrigerante = sorgente.KwRefrigerante;
                            newRiga.KwVapore = sorgente.KwVapore;
                            newRiga.Larghezza = sorgente.Larghezza;
                            newRiga.LarghezzaImballo = sorgente.LarghezzaImballo;
                            newRiga.Modello = sorgente.Modello;
                            newRiga.Peso = sorgente.Peso;
                            newRiga.PesoImballo = sorgente.PesoImballo;
                            newRiga.Profondita = sorgente.Profondita;
                            newRiga.ProfonditaImballo = sorgente.ProfonditaImballo;
                            newRiga.Volume = sorgente.Volume;
                            newRiga.VolumeImballo = sorgente.VolumeImballo;

                            // Pricing, discounts, quantities and surcharges are copied as stored
                            // values; none of them is recalculated here. BaseUnit_Id is copied now
                            // and may be overwritten by the unit block that follows.
                            newRiga.DescrizBreve = sorgente.DescrizBreve;
                            newRiga.DescrizCompleta = sorgente.DescrizCompleta;
                            newRiga.Filetechnics = sorgente.Filetechnics;
                            newRiga.FiletechnicsOverride = sorgente.FiletechnicsOverride;
                            newRiga.ImportoAcquisto = sorgente.ImportoAcquisto;
                            newRiga.ImportoListino = sorgente.ImportoListino;
                            newRiga.ImportoTotale = sorgente.ImportoTotale;
                            newRiga.ImportoUnitario = sorgente.ImportoUnitario;
                            newRiga.CalcType = sorgente.CalcType;
                            newRiga.Sconto1 = sorgente.Sconto1;
                            newRiga.Sconto2 = sorgente.Sconto2;
                            newRiga.Sconto3 = sorgente.Sconto3;
                            newRiga.Quantita = sorgente.Quantita;
                            newRiga.BaseQuantity = sorgente.BaseQuantity;
                            newRiga.BaseUnit_Id = sorgente.BaseUnit_Id;
                            newRiga.Maggiorazione1 = sorgente.Maggiorazione1;
                            newRiga.Maggiorazione2 = sorgente.Maggiorazione2;
                            newRiga.Maggiorazione3 = sorgente.Maggiorazione3;
                            newRiga.MaggiorazioneArticoloSpeciale = sorgente.MaggiorazioneArticoloSpeciale;
                            newRiga.CaloreLatente = sorgente.CaloreLatente;
                            newRiga.CaloreSensibile = sorgente.CaloreSensibile;
                            // 20190408: sostituzioni riferimenti a tabelle esterne con gli ID equivalenti
                            if (newRiga.BaseUnit != null || sorgente.BaseUnit != null)
                            {
                                // Acts only when exactly one side has a unit or the two Ids
                                // differ. When both point to the same unit Id, nothing is
                                // reassigned.
                                if (newRiga.BaseUnit == null || sorgente.BaseUnit == null || newRiga.BaseUnit.Id != sorgente.BaseUnit.Id)
                                {
                                    if (sorgente.BaseUnit == null)
                                    {
                                        // Unlike the blocks below, a missing source navigation
                                        // does not clear the unit when BaseUnit_Id is set; the
                                        // unit is instead loaded by that key.
                                        newRiga.BaseUnit = sorgente.BaseUnit_Id == null ? null : db.UnitaMisura.Where(p => p.Id == sorgente.BaseUnit_Id).FirstOrDefault();
                                    }
                                    else
                                    {
                                        // The unit is re-read from db rather than taking the
                                        // source's object, so the row points to an entity tracked
                                        // by this context.
                                        newRiga.BaseUnit = db.UnitaMisura.Where(p => p.Id == sorgente.BaseUnit.Id).FirstOrDefault();
                                    }
                                }
                            }
                            // Unlike the blocks below, the unit key is realigned with the
                            // navigation whenever one is present. Otherwise the BaseUnit_Id
                            // copied earlier is kept.
                            if (newRiga.BaseUnit != null)
                                newRiga.BaseUnit_Id = newRiga.BaseUnit.Id;

                            // Same pattern for the sales price list: a null source clears it,
                            // otherwise the list is re-read by Id, and the foreign key follows the
                            // navigation. Example: stored list X, source list Y gives RifIdListino
                            // = Y from db.Listini and RifIdListino_Id = Y. Equal Ids leave both
                            // untouched.
                            if (newRiga.RifIdListino != null || sorgente.RifIdListino != null)
                            {
                                if (newRiga.RifIdListino == null || sorgente.RifIdListino == null || newRiga.RifIdListino.Id != sorgente.RifIdListino.Id)
                                {
                                    if (sorgente.RifIdListino == null)
                                    {
                                        newRiga.RifIdListino = null;
                                    }
                                    else
                                    {
                                        newRiga.RifIdListino = db.Listini.Where(p => p.Id == sorgente.RifIdListino.Id).FirstOrDefault();
                                    }
                                    // The key is updated only inside the mismatch branch, so when
                                    // the navigations already match, an out-of-step
                                    // RifIdListino_Id is not changed here.
                                    newRiga.RifIdListino_Id = newRiga.RifIdListino?.Id;
                                }
                            }

                            // Cost price list, handled like RifIdListino and also resolved through
                            // db.Listini.
                            if (newRiga.RifIdListinoCosto != null || sorgente.RifIdListinoCosto != null)
                            {
                                if (newRiga.RifIdListinoCosto == null || sorgente.RifIdListinoCosto == null || newRiga.RifIdListinoCosto.Id != sorgente.RifIdListinoCosto.Id)
                                {
                                    if (sorgente.RifIdListinoCosto == null)
                                    {
                                        newRiga.RifIdListinoCosto = null;
                                    }
                                    else
                                    {
                                        newRiga.RifIdListinoCosto = db.Listini.Where(p => p.Id == sorgente.RifIdListinoCosto.Id).FirstOrDefault();
                                    }
                                    newRiga.RifIdListinoCosto_Id = newRiga.RifIdListinoCosto?.Id;
                                }
                            }

                            // Supplier reference, resolved through db.Anagrafiche.
                            if (newRiga.RifFornitore != null || sorgente.RifFornitore != null)
                            {
                                if (newRiga.RifFornitore == null || sorgente.RifFornitore == null || newRiga.RifFornitore.Id != sorgente.RifFornitore.Id)
                                {
                                    if (sorgente.RifFornitore == null)
                                    {
                                        newRiga.RifFornitore = null;
                                    }
                                    else
                                    {
                                        newRiga.RifFornitore = db.Anagrafiche.Where(p => p.Id == sorgente.RifFornitore.Id).FirstOrDefault();
                                    }
                                    newRiga.RifFornitore_Id = newRiga.RifFornitore?.Id;
                                }
                            }

                            // Shelf instance reference, resolved through db.ScaffaliIstanze. This
                            // navigation is not in the eager load above.
                            if (newRiga.RifScaffaleIstanza != null || sorgente.RifScaffaleIstanza != null)
                            {
                                if (newRiga.RifScaffaleIstanza == null || sorgente.RifScaffaleIstanza == null || newRiga.RifScaffaleIstanza.Id != sorgente.RifScaffaleIstanza.Id)
                                {
                                    if (sorgente.RifScaffaleIstanza == null)
                                    {
                                        newRiga.RifScaffaleIstanza = null;
                                    }
                                    else
                                    {
                                        newRiga.RifScaffaleIstanza = db.ScaffaliIstanze.Where(p => p.Id == sorgente.RifScaffaleIstanza.Id).FirstOrDefault();
                                    }
                                    newRiga.RifScaffaleIstanza_Id = newRiga.RifScaffaleIstanza?.Id;
                                }
                            }

                            // Short-description language, resolved through db.Lingue.
                            if (newRiga.RifLinguaDescrizioneBreve != null || sorgente.RifLinguaDescrizioneBreve != null)
                            {
                                if (newRiga.RifLinguaDescrizioneBreve == null || sorgente.RifLinguaDescrizioneBreve == null || newRiga.RifLinguaDescrizioneBreve.Id != sorgente.RifLinguaDescrizioneBreve.Id)
                                {
                                    if (sorgente.RifLinguaDescrizioneBreve == null)
                                    {
                                        newRiga.RifLinguaDescrizioneBreve = null;
                                    }
                                    else
                                    {
                                        newRiga.RifLinguaDescrizioneBreve = db.Lingue.Where(p => p.Id == sorgente.RifLinguaDescrizioneBreve.Id).FirstOrDefault();
                                    }
                                    newRiga.RifLinguaDescrizioneBreve_Id  = newRiga.RifLinguaDescrizioneBreve?.Id;
                                }
                            }

                            // Full-description language, resolved the same way as the short one.
                            if (newRiga.RifLinguaDescrizioneCompleta != null || sorgente.RifLinguaDescrizioneCompleta != null)
                            {
                                if (newRiga.RifLinguaDescrizioneCompleta == null || sorgente.RifLinguaDescrizioneCompleta == null || newRiga.RifLinguaDescrizioneCompleta.Id != sorgente.RifLinguaDescrizioneCompleta.Id)
                                {
                                    if (sorgente.RifLinguaDescrizioneCompleta == null)
                                    {
                                        newRiga.RifLinguaDescrizioneCompleta = null;
                                    }
                                    else
                                    {
                                        newRiga.RifLinguaDescrizioneCompleta = db.Lingue.Where(p => p.Id == sorgente.RifLinguaDescrizioneCompleta.Id).FirstOrDefault();
                                    }
                                    newRiga.RifLinguaDescrizioneCompleta_Id = newRiga.RifLinguaDescrizioneCompleta?.Id;
                                }
                            }

                            // RemoveCadHandles runs only when at least one flag is set, and it
                            // receives both flags. It runs after the references are updated and
                            // before saving.
                            if (lookup.Item2 || lookup.Item3)
                            {
                                RemoveCadHandles(newRiga, lookup.Item2, lookup.Item3);
                            }

                        }

                    } // end for copia

                    // One SaveChanges covers every updated row, so changes are written together
                    // only after all rows are processed.
                    db.SaveChanges();

                    // The sync controller is built from the tenant description of this context's
                    // current tenant. If there is no tenant, it gets null.
                    OffertaTestataController tstCtrl = new OffertaTestataController(db.CurrentTenant?.Descrizione);

                    // Runs on the offer loaded above, after the row changes are saved.
                    tstCtrl.SyncOfferte(root.Id, false, true);

                    // Returns the caller's own collection, not the updated tracked entities.
                    Righe = toclone;
                }

                return Righe;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, under the fixed code 3118. To the caller,
                // the null return cannot be told apart from the empty-input or missing-id cases.
                DataExchangeWriteLog writeLog = new DataExchangeWriteLog() { ErrorID = 3118, ErrorMessage = ex.Message };
                writeLog.Write();
                return null;
            }
        }
    }
}
