/*
 * Imports product articles for the current exchange's brand from a DataSet into
 * CurrentExchange.Articolo.Lista. It first loads the brand's stored product articles, untracked
 * and keyed by code, and resolves one supplier whose name is the upper-cased brand description. It
 * then walks every row of every table except one skipped by name. Unknown codes become new
 * articles, and known codes are compared field by field and queued only when something differs. A
 * failing row is logged and counted, and the loop moves on to the next row.
 */
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace ArticleImport
{
    internal partial class AllacciamentoArticoloImporter : DataExchangeBaseController
    {
        /// <summary>
        /// Nothing is saved to cnIQ here; results only reach the exchange lists. Returns 0 when
        /// nothing failed and 2 when one or more failures were logged, so the caller never sees the
        /// count.
        /// </summary>
        internal int ImportArticles(DataSet ds, IQuoteContext cnIQ)
        {
            // Counts every logged failure, both per row and outer.
            int iRet = 0;
            try
            {
                #region DIVIDER
                // AsNoTracking leaves the loaded articles detached, so edits in the update branch
                // reach storage only through Lista. ToDictionary throws if two product articles of
                // the brand share a code, which lands in the outer catch and ends the import.
                DbSet<Articolo> colArticolo = cnIQ.Articoli;
                Dictionary<String, Articolo> articoli = colArticolo
                    .AsNoTracking()
                    .Where(x => x.RifBrand_Id == CurrentExchange.Brand.Id && x.Type == TipoArticolo.Prodotto)
                    .ToDictionary(x => x.Codice, x => x);

                // ToUpper uses the current culture; the result is the supplier name matched
                // exactly below.
                String strSuffix = CurrentExchange.Brand.Descrizione.ToUpper();

                Anagrafica Fornitore = cnIQ.Anagrafiche
                .Where(x => x.Type == TipoAnagrafica.Fornitore && x.Ragionesociale == strSuffix)
                .FirstOrDefault();

                if (Fornitore == null)
                {
                    // The new supplier exists only in memory with a fresh Guid; it is not added to
                    // cnIQ.
                    Fornitore = new Anagrafica
                    {
                        Ragionesociale = strSuffix,
                        Id = Guid.NewGuid(),
                        Type = TipoAnagrafica.Fornitore
                    };
                }

                // se non presente lo aggiungo in lista
                var fornitoreInLista = CurrentExchange.Anagrafica.Lista.Where(x => x.Ragionesociale == Fornitore.Ragionesociale).FirstOrDefault();
                // A supplier of the same name already in the exchange list wins over the one just
                // found or built, so every article in the run points at that one Id.
                if (fornitoreInLista == null)
                {
                    CurrentExchange.Anagrafica.Lista.Add(Fornitore);
                }
                else
                {
                    Fornitore = fornitoreInLista;
                }

                #endregion


                // Table order decides which row wins when a code repeats, because the first queued
                // code blocks later ones.
                foreach (DataTable dt in ds.Tables)
                {
                    if (dt.TableName.Equals(StringTable.GetParameterName(1046437), StringComparison.OrdinalIgnoreCase))
                        continue;

                    // Each row has its own try, so a bad row only increments iRet.
                    foreach (DataRow dr in dt.Rows)
                    {
                        try
                        {
                            #region ARTICOLI
                            String Codice = dr.Field<String>("code");

                            // Only an empty string is skipped. A null code gets past this check,
                            // then the dictionary lookup throws on the null key and the row is
                            // logged.
                            if (Codice == "")
                                continue;

                            // A linear scan of the exchange list. Any article already queued with
                            // this exact code, from any table, makes the row a no-op.
                            if (CurrentExchange.Articolo.Lista.Where(x => x.Codice == Codice).Any())
                            {
                                continue;
                            }

                            Articolo articolo = null;
                            // Tries the exact code, then its upper-cased form. For example, row
                            // "ab12" finds stored "AB12", but row "AB12" does not find stored
                            // "ab12".
                            if (!articoli.TryGetValue(Codice, out articolo))
                                articoli.TryGetValue(Codice.ToUpper(), out articolo);
                            if (articolo == null)
                            {
                                // The supplier is fixed at creation from the resolved Fornitore.
                                articolo = new Articolo
                                {
                                    Id = Guid.NewGuid(),
                                    RifBrand_Id = CurrentExchange.Brand.Id,
                                    RifFornitore_Id = Fornitore.Id
                                };
                                articolo.Codice = Codice;

                                // For an unknown code, a row whose status column matches this
                                // value is dropped before anything is queued. For a known code,
                                // the same value marks it Cancellato instead.
                                if (dr.Field<String>(StringTable.GetParameterName(1046456)).Equals(StringTable.GetParameterName(1046487), StringComparison.OrdinalIgnoreCase))
                                    continue;

                                articolo.Modello = dr.Field<String>(StringTable.GetParameterName(1046496));

                                String fileDwg = dr.Field<String>(StringTable.GetParameterName(1046511));
                                // Dwg uses IsNullOrWhiteSpace while photo uses IsNullOrEmpty. A
                                // blank value leaves the field unset.
                                if (!String.IsNullOrWhiteSpace(fileDwg))
                                {
                                    // If the name contains either marker, its last three
                                    // characters are cut before formatting. For example, a
                                    // ten-character name keeps its first seven characters.
                                    articolo.Filedwg = String.Format(StringTable.GetParameterName(1018232),
                                        fileDwg.Contains(StringTable.GetParameterName(1046518)) ? fileDwg.Substring(0, fileDwg.Length - 3)
                                        : fileDwg.Contains(StringTable.GetParameterName(1046525)) ? fileDwg.Substring(0, fileDwg.Length - 3)
                                        : fileDwg);
                                }

                                String filePhoto = dr.Field<String>(StringTable.GetParameterName(1046532));
                                if (!String.IsNullOrEmpty(filePhoto))
                                {
                                    articolo.Filephoto = String.Format(StringTable.GetParameterName(1046543), filePhoto);
                                }

                                // Indexing throws KeyNotFoundException if ParseDimensions omits
                                // any of the three keys, and the row is then logged.
                                Dictionary<String, Double> dimensioni = ParseDimensions(dr.Field<String>(StringTable.GetParameterName(1046558)));
                                articolo.Altezza = dimensioni[StringTable.GetParameterName(1045160)];
                                articolo.Larghezza = dimensioni[StringTable.GetParameterName(1045157)];
                                articolo.Profondita = dimensioni[StringTable.GetParameterName(1024789)];
                                articolo.Peso = ParseWeight(dr.Field<String>(StringTable.GetParameterName(1046579)));
                                // New articles are always stamped with the brand's version and
                                // queued.
                                articolo.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                                CurrentExchange.Articolo.Lista.Add(articolo);
                            }
                            else
                            {
                                // Accumulated with |=, so any single differing field marks the
                                // article as changed.
                                bool modificato = false;
                                // The code is overwritten but not compared. A case-only change of
                                // code, such as "ab12" matched via "AB12", does not by itself
                                // queue the article.
                                articolo.Codice = Codice;

                                modificato |= articolo.Modello != dr.Field<String>(StringTable.GetParameterName(1046496));
                                articolo.Modello = dr.Field<String>(StringTable.GetParameterName(1046496));

                                // Status follows the row on every import, so a row that loses the
                                // marker reactivates a Cancellato article.
                                if (dr.Field<String>(StringTable.GetParameterName(1046456)).Equals(StringTable.GetParameterName(1046487), StringComparison.OrdinalIgnoreCase))
                                {
                                    modificato |= articolo.Status != Stato.Cancellato;
                                    articolo.Status = Stato.Cancellato;
                                }
                                else
                                {
                                    modificato |= articolo.Status != Stato.Attivo;
                                    articolo.Status = Stato.Attivo;
                                }

                                String fileDwg = dr.Field<String>(StringTable.GetParameterName(1046511));
                                // A blank dwg in the row keeps the stored value and does not count
                                // as a change. The photo branch works the same way.
                                if (!String.IsNullOrWhiteSpace(fileDwg))
                                {
                                    String nuovoFileDwg = String.Format(StringTable.GetParameterName(1018232),
                                        fileDwg.Contains(StringTable.GetParameterName(1046518)) ? fileDwg.Substring(0, fileDwg.Length - 3)
                                        : fileDwg.Contains(StringTable.GetParameterName(1046525)) ? fileDwg.Substring(0, fileDwg.Length - 3)
                                        : fileDwg);
                                    modificato |= articolo.Filedwg != nuovoFileDwg;
                                    articolo.Filedwg = nuovoFileDwg;
                                }

                                String filePhoto = dr.Field<String>(StringTable.GetParameterName(1046532));
                                if (!String.IsNullOrEmpty(filePhoto))
                                {
                                    String nuovoFilePhoto = String.Format(StringTable.GetParameterName(1046543), filePhoto);
                                    modificato |= articolo.Filephoto != nuovoFilePhoto;
                                    articolo.Filephoto = nuovoFilePhoto;
                                }

                                Dictionary<String, Double> dimensioni = ParseDimensions(dr.Field<String>(StringTable.GetParameterName(1046558)));

                                // Doubles are compared exactly, so 10.0 against 10.0000001 counts
                                // as a change.
                                modificato |= articolo.Altezza != dimensioni[StringTable.GetParameterName(1045160)];
                                articolo.Altezza = dimensioni[StringTable.GetParameterName(1045160)];

                                modificato |= articolo.Larghezza != dimensioni[StringTable.GetParameterName(1045157)];
                                articolo.Larghezza = dimensioni[StringTable.GetParameterName(1045157)];

                                modificato |= articolo.Profondita != dimensioni[StringTable.GetParameterName(1024789)];
                                articolo.Profondita = dimensioni[StringTable.GetParameterName(1024789)];

                                Double peso = ParseWeight(dr.Field<String>(StringTable.GetParameterName(1046579)));
                                modificato |= articolo.Peso != peso;
                                articolo.Peso = peso;

                                // Moving an article to this run's supplier alone is enough to
                                // queue it.
                                modificato |= articolo.RifFornitore_Id != Fornitore.Id;
                                articolo.RifFornitore_Id = Fornitore.Id;

                                // Unchanged articles are neither stamped nor queued, so their
                                // LastUpdateVersion stays as it was.
                                if (modificato)
                                {
                                    articolo.LastUpdateVersion = CurrentExchange.Brand.LastUpdateVersion;
                                    CurrentExchange.Articolo.Lista.Add(articolo);
                                }
                            }

                            #endregion
                        }
                        catch (Exception ex)
                        {
                            new DataExchangeWriteLog()
                            {
                                // The process name joins a fixed prefix, the table name and the
                                // row code. ErrorID 5238 separates row failures from the outer
                                // 5237.
                                ProcessName = StringTable.GetParameterName(1046598) + dt.TableName + dr.Field<String>("code"),
                                ErrorID = 5238,
                                ErrorMessage = ex.Message,
                            }.VerboseToLogfile();
                            iRet++;
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // Reached when loading articles or the supplier fails, or on errors outside a
                // row's try. Anything queued before the failure stays in the exchange lists.
                new DataExchangeWriteLog()
                {
                    ProcessName = StringTable.GetParameterName(1046598) + CurrentExchange.Brand.Descrizione,
                    ErrorID = 5237,
                    ErrorMessage = ex.Message,
                }.VerboseToLogfile();
                iRet++;
            }

            // Collapses any nonzero count to 2.
            return iRet == 0 ? iRet : 2;

        }

    }
}
