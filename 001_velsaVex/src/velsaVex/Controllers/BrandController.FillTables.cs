/*
 * Turns brand data into rows for export tables and finds which selected price-list rows belong to
 * a brand. FindMatchingListinoIndexes reads the brand's price-list descriptions from the database
 * without tracking and matches the caller's selected names against them. Each Fill method appends
 * one new row to the given DataTable for each item in the list. The Fill methods read no database
 * state and can be called in any order, but each table must already have the columns they write.
 */
#region Using Directives

using velsaVex.DataExchange;
using velsaVex.Models;
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

#endregion

namespace velsaVex.Controllers
{
    public partial class BrandController : ControllerBase<Brand>
    {
        #region Methods

        /// <summary>
        /// Returns positions in caRowSelected, not database ids. If a query or comparison throws,
        /// error 5783 is logged and the positions gathered so far are returned, so the result may
        /// be empty or partial.
        /// </summary>
        private List<int> FindMatchingListinoIndexes(List<string> caRowSelected, bool StatusReleasing, Guid idBrand)
        {
            List<int> RigheSelezionate = new List<int>();
            try
            {
                List<string> lstModelli = new List<string>();
                // The two filters split the brand's price lists: when StatusReleasing is false,
                // only those with LastUpdateVersion null or negative count; when it is true, only
                // those with a value of zero or more.
                if (StatusReleasing == false)
                {
                    lstModelli = db.Listini.AsNoTracking().Where(x => x.RifIdBrand.Id == idBrand && (x.LastUpdateVersion == null || x.LastUpdateVersion < 0))
                                                .Select(x => x.Descrizione).ToList();
                }
                else
                {
                    lstModelli = db.Listini.AsNoTracking().Where(x => x.RifIdBrand.Id == idBrand && (x.LastUpdateVersion != null && x.LastUpdateVersion >= 0))
                                                        .Select(x => x.Descrizione).ToList();
                }

                for (int index = 0; index < caRowSelected.Count; ++index)
                {
                    // Each selected name is matched with CaseInsensitiveComparer, and a name can
                    // add its index at most once.
                    if (lstModelli.Contains(caRowSelected[index], new CaseInsensitiveComparer())) RigheSelezionate.Add(index);
                }
                // Puts the indexes in descending order, so matches at 1 and 4 come back as [4, 1].
                RigheSelezionate.Reverse();
            }
            catch (Exception ex)
            {
                DataExchangeWriteLog objLog = new DataExchangeWriteLog { ErrorID = 5783, ErrorMessage = ex.Message };
                objLog.WriteLogEntry();
            }
            return RigheSelezionate;
        }

        /// <summary>
        /// The indexer throws if dtb lacks any of the named columns, and rows added before the
        /// failing item stay in the table.
        /// </summary>
        internal void FillArticoloTable(DataTable dtb, List<Articolo> selezionati)
        {
            foreach (Articolo val in selezionati)
            {
                DataRow val2 = dtb.NewRow();
                val2["Codice"] = val.Codice;
                val2["Modello"] = val.Modello;
                val2["CodPnc"] = val.CodPnc;
                val2["Larghezza"] = val.Larghezza;
                val2["Profondita"] = val.Profondita;
                val2["Altezza"] = val.Altezza;
                val2["Peso"] = val.Peso;
                val2["LarghezzaImballo"] = val.LarghezzaImballo;
                val2["ProfonditaImballo"] = val.ProfonditaImballo;
                val2["AltezzaImballo"] = val.AltezzaImballo;
                val2["PesoImballo"] = val.PesoImballo;
                val2["Volume"] = val.Volume;
                val2["VolumeImballo"] = val.VolumeImballo;
                val2["KwGas"] = val.KwGas;
                val2["KwElettrico"] = val.KwElettrico;
                val2["KwRefrigerante"] = val.KwRefrigerante;
                val2["KwVapore"] = val.KwVapore;
                val2["Foto"] = val.Filephoto;
                val2["File2D"] = val.Filedwg;
                val2["File3D"] = val.FileRfa;
                // FileDatasheet is always written as an empty string, both here and in the block
                // table.
                val2["FileDatasheet"] = "";
                val2["ArticoloTipo"] = (int)val.SubType;
                // IdBrand receives the brand's Label, not its Id.
                val2["IdBrand"] = val.RifBrand.Label;
                // Only the Revisionato state maps to STR_READY; every other state maps to
                // STR_NOT_READY.
                val2["Status"] = ((val.Status == Stato.Revisionato) ? iQuoteResources.Res.STR_READY : iQuoteResources.Res.STR_NOT_READY);
                // An article that has no replacement gets null here.
                val2["ArticoloSostituito"] = val.ReplacedBy?.Codice;
                dtb.Rows.Add(val2);
            }
        }

        internal void FillArticoloDescrizioneTable(DataTable dtb, List<ArticoloDescrizione> selezionati)
        {
            foreach (ArticoloDescrizione val in selezionati)
            {
                DataRow val2 = dtb.NewRow();
                val2["Codice"] = val.RifArticolo.Codice;
                val2["DescrizBreve"] = val.DescrizBreve;
                val2["DescrizCompleta"] = val.DescrizCompleta;
                val2["FileDescrAggiuntiva"] = val.Filetechnics;
                // The language column holds the language's short description, not a key.
                val2["DescrizLingua"] = val.RifLanguage.DescrizioneBreve;
                dtb.Rows.Add(val2);
            }
        }

        internal void FillArticoloBloccoTable(DataTable dtb, List<ArticoloBlocco> selezionati)
        {
            foreach (ArticoloBlocco val in selezionati)
            {
                DataRow val2 = dtb.NewRow();
                val2["Codice"] = val.Articolo.Codice;
                val2["FileDWG"] = val.Filedwg;
                val2["FileRFA"] = val.FileRfa;
                val2["FileDatasheet"] = "";
                dtb.Rows.Add(val2);
            }
        }

        internal void FillArticoloAccessorioTable(DataTable dtb, List<ArticoloLegameAccessorio> selezionati)
        {
            foreach (ArticoloLegameAccessorio val in selezionati)
            {
                DataRow val2 = dtb.NewRow();
                val2["Codice"] = val.RifArticolo.Codice;
                val2["Accessorio"] = val.RifAccessorio.Codice;
                val2["Quantita"] = val.Quantita;
                val2["DeltaX"] = val.DeltaX;
                val2["DeltaY"] = val.DeltaY;
                val2["DeltaZ"] = val.DeltaZ;
                val2["Rotazione"] = val.Rotazione;
                val2["Base"] = val.Base;
                // The cast to int? keeps a missing accessory type as no value rather than turning
                // it into a number.
                val2["TipoAccessorio"] = (int?)val.TipoAccessorio;
                dtb.Rows.Add(val2);
            }
        }
        #endregion
    }
}
