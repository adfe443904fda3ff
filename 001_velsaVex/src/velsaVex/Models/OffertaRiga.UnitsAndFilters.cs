/*
 * Adds unit-converted views of an offer row's physical and packaging measures, plus private
 * predicates for filtering rows. Each UC_ property multiplies the stored value by the
 * RapportoUnita of the unit its U_ property looks up in the parent offer's unit configuration, and
 * its setter divides by the same factor, so the mapped field keeps the unconverted value. Units
 * are looked up again on every access, so a change to RifIdOfferta's configuration shows through
 * at once. The other members compare this row's Id, price lists and Tipo against other objects,
 * and IsRowIncluded walks a row tree and tests each row against a set of flags.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace velsaVex.Models
{
    public partial class OffertaRiga : CheckoutEnabledTable
    {
        #region Proprietà Secondarie

        [NotMapped]
        public double? UC_Altezza
        {
            // Example: with Altezza 2 and a factor of 100, the getter returns 200, and setting 150
            // stores 1.5. With no offer or no matching unit, the factor falls back to 1. A null
            // Altezza stays null both ways.
            get => Altezza * (U_Altezza?.RapportoUnita ?? 1);
            set => Altezza = value / (U_Altezza?.RapportoUnita ?? 1);
        }

        [NotMapped]
        public UnitaMisura U_Altezza =>
            UnitaMisura.GetUnitConversion(StringsResource.LarghezzaProfonditaAltezza, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

        [NotMapped]
        public double? UC_Profondita
        {
            get => Profondita * (U_Profondita?.RapportoUnita ?? 1);
            set => Profondita = value / (U_Profondita?.RapportoUnita ?? 1);
        }

        /// <summary>
        /// Depth uses a different key from height and width, so it can convert with a different
        /// factor even within the same offer.
        /// </summary>
        [NotMapped]
        public UnitaMisura U_Profondita =>
            UnitaMisura.GetUnitConversion(StringsResource.LarghezzaProfondita, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

        [NotMapped]
        public double? UC_KwGas
        {
            // All four power properties look up the same Potenza key, so they always convert with
            // the same factor.
            get => KwGas * (U_KwGas?.RapportoUnita ?? 1);
            set => KwGas = value / (U_KwGas?.RapportoUnita ?? 1);
        }

        [NotMapped]
        public UnitaMisura U_KwGas =>
            UnitaMisura.GetUnitConversion(StringsResource.Potenza, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

        [NotMapped]
        public double? UC_KwElettrico
        {
            get => KwElettrico * (U_KwElettrico?.RapportoUnita ?? 1);
            set => KwElettrico = value / (U_KwElettrico?.RapportoUnita ?? 1);
        }

        [NotMapped]
        public UnitaMisura U_KwElettrico =>
            UnitaMisura.GetUnitConversion(StringsResource.Potenza, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

        [NotMapped]
        public double? UC_KwVapore
        {
            get => KwVapore * (U_KwVapore?.RapportoUnita ?? 1);
            set => KwVapore = value / (U_KwVapore?.RapportoUnita ?? 1);
        }

        [NotMapped]
        public UnitaMisura U_KwVapore =>
            UnitaMisura.GetUnitConversion(StringsResource.Potenza, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

        [NotMapped]
        public double? UC_KwRefrigerante
        {
            get => KwRefrigerante * (U_KwRefrigerante?.RapportoUnita ?? 1);
            set => KwRefrigerante = value / (U_KwRefrigerante?.RapportoUnita ?? 1);
        }

        [NotMapped]
        public UnitaMisura U_KwRefrigerante =>
            UnitaMisura.GetUnitConversion(StringsResource.Potenza, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

        #endregion Proprietà Secondarie

        #region Proprietà in Imballo

        [NotMapped]
        public double? UC_PesoImballo
        {
            get => PesoImballo * (U_PesoImballo?.RapportoUnita ?? 1);
            set => PesoImballo = value / (U_PesoImballo?.RapportoUnita ?? 1);
        }

        [NotMapped]
        public UnitaMisura U_PesoImballo =>
            UnitaMisura.GetUnitConversion(StringsResource.Peso, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

        [NotMapped]
        public double? UC_VolumeImballo
        {
            get => VolumeImballo * (U_VolumeImballo?.RapportoUnita ?? 1);
            set => VolumeImballo = value / (U_VolumeImballo?.RapportoUnita ?? 1);
        }

        /// <summary>
        /// Packaging volume has its own key, separate from the length keys used for the packaging
        /// sides.
        /// </summary>
        [NotMapped]
        public UnitaMisura U_VolumeImballo =>
            UnitaMisura.GetUnitConversion(StringsResource.VolumeImballo, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

        [NotMapped]
        public double? UC_LarghezzaImballo
        {
            get => LarghezzaImballo * (U_LarghezzaImballo?.RapportoUnita ?? 1);
            set => LarghezzaImballo = value / (U_LarghezzaImballo?.RapportoUnita ?? 1);
        }

        [NotMapped]
        public UnitaMisura U_LarghezzaImballo =>
            UnitaMisura.GetUnitConversion(StringsResource.LarghezzaProfonditaAltezza, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

        [NotMapped]
        public double? UC_AltezzaImballo
        {
            get => AltezzaImballo * (U_AltezzaImballo?.RapportoUnita ?? 1);
            set => AltezzaImballo = value / (U_AltezzaImballo?.RapportoUnita ?? 1);
        }

        [NotMapped]
        public UnitaMisura U_AltezzaImballo =>
            UnitaMisura.GetUnitConversion(StringsResource.LarghezzaProfonditaAltezza, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

        [NotMapped]
        public double? UC_ProfonditaImballo
        {
            get => ProfonditaImballo * (U_ProfonditaImballo?.RapportoUnita ?? 1);
            set => ProfonditaImballo = value / (U_ProfonditaImballo?.RapportoUnita ?? 1);
        }

        /// <summary>
        /// As with the unpacked row, packaging depth uses the width-depth key and not the key used
        /// for packaging width and height.
        /// </summary>
        [NotMapped]
        public UnitaMisura U_ProfonditaImballo =>
            UnitaMisura.GetUnitConversion(StringsResource.LarghezzaProfondita, RifIdOfferta?.ConfigurazioneUnitaMisuraItems);

        #endregion Proprietà in Imballo

        #region IsChildOfThis

        /// <summary>
        /// Returns true only when the row's immediate parent has this row's Id. Ids are compared
        /// rather than references, so a separately loaded copy of this row still counts. A null
        /// argument is dereferenced, not checked.
        /// </summary>
        private bool IsChildOfThis(OffertaRiga offertaRiga)
        {
            if (offertaRiga.Parent != null)
            {
                return offertaRiga.Parent.Id == Id;
            }

            return false;
        }
        #endregion

        #region IsDirectChildOfThis

        /// <summary>
        /// Uses the same test as IsChildOfThis, so it also checks only the immediate parent and no
        /// deeper ancestors.
        /// </summary>
        private bool IsDirectChildOfThis(OffertaRiga offertaRiga)
        {
            if (offertaRiga.Parent != null)
            {
                return offertaRiga.Parent.Id == Id;
            }

            return false;
        }

        #endregion

        #region Check ListinoPrezzo

        /// <summary>
        /// Matches when either the sale list or the cost list has the same Id as this row's. If
        /// either side of a pair is null, that pair cannot match, but the other pair is still
        /// tested.
        /// </summary>
        private bool MatchesPriceLists(ListinoOfferta listinoOfferta)
        {
            if ((listinoOfferta.Listino != null && RifIdListino != null && listinoOfferta.Listino.Id == RifIdListino.Id) ||
                (listinoOfferta.ListinoCosto != null && RifIdListinoCosto != null && listinoOfferta.ListinoCosto.Id == RifIdListinoCosto.Id))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Check Childrens

        /// <summary>
        /// Uses the same parent-Id test as IsChildOfThis, but returns false for a null row instead
        /// of dereferencing it.
        /// </summary>
        private bool IsNullSafeChildOfThis(OffertaRiga offertaRiga)
        {
            if (offertaRiga != null)
            {
                if (offertaRiga.Parent != null)
                {
                    return offertaRiga.Parent.Id == Id;
                }
            }
            return false;
        }

        #endregion

        #region Simboli

        /// <summary>
        /// True only when the symbol applies to the model field, alone or together with the code
        /// field, and its row type equals this row's Tipo.
        /// </summary>
        private bool MatchesModelSymbol(SimboloTipoRiga simboloTipoRiga)
        {
            if (simboloTipoRiga.CampoApplicato == CampoApplicato.Modello || simboloTipoRiga.CampoApplicato == CampoApplicato.Entrambi)
            {
                return simboloTipoRiga.TipoRiga == Tipo;
            }

            return false;
        }

        /// <summary>
        /// Mirrors MatchesModelSymbol, but for symbols applied to the code field or to both fields.
        /// </summary>
        private bool MatchesDefaultSymbol(SimboloTipoRiga simboloTipoRiga)
        {
            if (simboloTipoRiga.CampoApplicato == CampoApplicato.Codice || simboloTipoRiga.CampoApplicato == CampoApplicato.Entrambi)
            {
                return simboloTipoRiga.TipoRiga == Tipo;
            }

            return false;
        }

        #endregion

        #region Has Childrens

        /// <summary>
        /// Recursive. A null row, and any Area or Configuration row, counts as included no matter
        /// what the flags are. Any other row must have at least one of its kinds (existing,
        /// optional, alternative, additional cost, note) enabled by the matching flag. Example: an
        /// optional row with FlagTwo false and no other matching kind returns false, whatever its
        /// children are. condition is passed by ref but is only read.
        /// </summary>
        private static bool IsRowIncluded(OffertaRiga offertaRiga, ref RowFlags condition)
        {
            if (offertaRiga == null)
            {
                return true;
            }
            if (offertaRiga.TipoRigaGenerico == RowType.Area || offertaRiga.TipoRigaGenerico == RowType.Configuration)
            {
                return true;
            }
            if (!((offertaRiga.IsEsistente && condition.FlagOne) || (offertaRiga.IsOpzionale && condition.FlagTwo) ||
                  (offertaRiga.IsAlternativo && condition.FlagThree) ||
                  (offertaRiga.IsCostoAggiuntivo && condition.FlagFour) ||
                  (offertaRiga.IsNota && condition.FlagFive)))
            {
                return false;
            }

            if ((offertaRiga.Childrens is null) || (offertaRiga.Childrens.Count <= 0))
            {
                return true;
            }

            // Area and Configuration children are skipped, so their own subtrees are never tested.
            // The first excluded descendant ends the loop and excludes this row.
            foreach (OffertaRiga child in offertaRiga.Childrens)
            {
                if (child.TipoRigaGenerico != RowType.Area && child.TipoRigaGenerico != RowType.Configuration)
                {
                    if (!IsRowIncluded(child, ref condition))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion
    }
}
