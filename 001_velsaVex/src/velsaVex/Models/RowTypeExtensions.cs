namespace velsaVex.Models
{
    /// <summary>
    /// RowType names combine a base kind (Accessory, Item, Shelf) with Existing, Alternative,
    /// Optional, Special or AddingCost. Each Of/Remove maps only the listed combinations and
    /// returns any other value unchanged. The caller cannot tell from the result whether a change
    /// happened. Every nullable overload maps null to null.
    /// </summary>
    public static class RowTypeExtensions
    {
        /// <summary>
        /// metodo di estensione per aggiungere "Special" a un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType SpecialOf(this RowType rowType)
        {
            // The Alternative and Optional flags are kept, e.g. Item_Optional becomes
            // Item_Optional_Special. Existing, AddingCost and non-product kinds come back
            // unchanged.
            switch (rowType)
            {
                case RowType.Accessory:
                    return RowType.Accessory_Special;
                case RowType.Accessory_Alternative:
                    return RowType.Accessory_Alternative_Special;
                case RowType.Accessory_Optional:
                    return RowType.Accessory_Optional_Special;
                case RowType.Item:
                    return RowType.Item_Special;
                case RowType.Item_Alternative:
                    return RowType.Item_Alternative_Special;
                case RowType.Item_Optional:
                    return RowType.Item_Optional_Special;
                case RowType.Shelf:
                    return RowType.Shelf_Special;
                case RowType.Shelf_Alternative:
                    return RowType.Shelf_Alternative_Special;
                case RowType.Shelf_Optional:
                    return RowType.Shelf_Optional_Special;
                default:
                    return rowType;
            }
        }

        /// <summary>
        /// metodo di estensione per rimuovere "Special" da un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType SpecialRemove(this RowType rowType)
        {
            // This is the exact inverse of SpecialOf for the nine listed pairs, so SpecialOf
            // followed by SpecialRemove restores those kinds.
            switch (rowType)
            {
                case RowType.Accessory_Special:
                    return RowType.Accessory;
                case RowType.Accessory_Alternative_Special:
                    return RowType.Accessory_Alternative;
                case RowType.Accessory_Optional_Special:
                    return RowType.Accessory_Optional;
                case RowType.Item_Special:
                    return RowType.Item;
                case RowType.Item_Alternative_Special:
                    return RowType.Item_Alternative;
                case RowType.Item_Optional_Special:
                    return RowType.Item_Optional;
                case RowType.Shelf_Special:
                    return RowType.Shelf;
                case RowType.Shelf_Alternative_Special:
                    return RowType.Shelf_Alternative;
                case RowType.Shelf_Optional_Special:
                    return RowType.Shelf_Optional;
                default:
                    return rowType;
            }
        }

        /// <summary>
        /// metodo di estensione per aggiungere "Special" a un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType? SpecialOf(this RowType? rowType)
        {
            // A null input gives null rather than a default kind, so a missing row type stays
            // missing through the conversion.
            if (!rowType.HasValue)
                return null;
            return rowType.Value.SpecialOf();
        }

        /// <summary>
        /// metodo di estensione per rimuovere "Special" da un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType? SpecialRemove(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.SpecialRemove();
        }

        /// <summary>
        /// metodo di estensione per verificare se un RowType è "Special"
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool IsSpecial(this RowType rowType)
        {
            // All three base kinds count here, including the Shelf variants.
            switch (rowType)
            {
                case RowType.Accessory_Special:
                case RowType.Accessory_Alternative_Special:
                case RowType.Accessory_Optional_Special:
                case RowType.Item_Special:
                case RowType.Item_Alternative_Special:
                case RowType.Item_Optional_Special:
                case RowType.Shelf_Special:
                case RowType.Shelf_Alternative_Special:
                case RowType.Shelf_Optional_Special:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// metodo di estensione per verificare se un RowType è "Special"
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool? IsSpecial(this RowType? rowType)
        {
            // A null input gives null, not false. Callers using it in a condition must decide how
            // a missing kind counts.
            if (!rowType.HasValue)
                return null;
            return rowType.Value.IsSpecial();
        }





        /// <summary>
        /// metodo di estensione per aggiungere "Existing" a un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType ExistingOf(this RowType rowType)
        {
            // Only the plain base kinds gain Existing. A row that is already Special, Alternative
            // or Optional is returned as it is, because no combined Existing kind is mapped.
            switch (rowType)
            {
                case RowType.Accessory:
                    return RowType.Accessory_Existing;
                case RowType.Item:
                    return RowType.Item_Existing;
                case RowType.Shelf:
                    return RowType.Shelf_Existing;
                default:
                    return rowType;
            }
        }

        /// <summary>
        /// metodo di estensione per rimuovere "Existing" da un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType ExistingRemove(this RowType rowType)
        {
            // Only the three plain Existing kinds are mapped back. Every other value, including
            // Special ones, passes through.
            switch (rowType)
            {
                case RowType.Accessory_Existing:
                    return RowType.Accessory;
                case RowType.Item_Existing:
                    return RowType.Item;
                case RowType.Shelf_Existing:
                    return RowType.Shelf;
                default:
                    return rowType;
            }
        }

        /// <summary>
        /// metodo di estensione per aggiungere "Existing" a un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType? ExistingOf(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.ExistingOf();
        }

        /// <summary>
        /// metodo di estensione per rimuovere "Existing" da un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType? ExistingRemove(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.ExistingRemove();
        }

        /// <summary>
        /// metodo di estensione per verificare se un RowType è "Existing"
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool IsExisting(this RowType rowType)
        {
            switch (rowType)
            {
                case RowType.Accessory_Existing:
                case RowType.Item_Existing:
                case RowType.Shelf_Existing:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Accessory_AddingCost is the only kind that answers true. There is no Of/Remove pair for
        /// this flag.
        /// </summary>
        public static bool IsAddingCost(this RowType rowType)
        {
            switch (rowType)
            {
                case RowType.Accessory_AddingCost:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// metodo di estensione per verificare se un RowType è "Existing"
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool? IsExisting(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.IsExisting();
        }
        public static bool? IsAddingCost(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.IsAddingCost();
        }





        /// <summary>
        /// metodo di estensione per aggiungere "Alternative" a un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType AlternativeOf(this RowType rowType)
        {
            // The Special flag is kept, e.g. Item_Special becomes Item_Alternative_Special.
            // Optional and Existing rows are not listed, so Item_Optional stays Item_Optional and
            // Alternative never combines with Optional.
            switch (rowType)
            {
                case RowType.Accessory:
                    return RowType.Accessory_Alternative;
                case RowType.Accessory_Special:
                    return RowType.Accessory_Alternative_Special;
                case RowType.Item:
                    return RowType.Item_Alternative;
                case RowType.Item_Special:
                    return RowType.Item_Alternative_Special;
                case RowType.Shelf:
                    return RowType.Shelf_Alternative;
                case RowType.Shelf_Special:
                    return RowType.Shelf_Alternative_Special;
                default:
                    return rowType;
            }
        }

        /// <summary>
        /// metodo di estensione per rimuovere "Alternative" da un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType AlternativeRemove(this RowType rowType)
        {
            // Only Alternative is removed and Special survives, e.g. Item_Alternative_Special
            // becomes Item_Special.
            switch (rowType)
            {
                case RowType.Accessory_Alternative:
                    return RowType.Accessory;
                case RowType.Accessory_Alternative_Special:
                    return RowType.Accessory_Special;
                case RowType.Item_Alternative:
                    return RowType.Item;
                case RowType.Item_Alternative_Special:
                    return RowType.Item_Special;
                case RowType.Shelf_Alternative:
                    return RowType.Shelf;
                case RowType.Shelf_Alternative_Special:
                    return RowType.Shelf_Special;
                default:
                    return rowType;
            }
        }

        /// <summary>
        /// metodo di estensione per aggiungere "Alternative" a un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType? AlternativeOf(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.AlternativeOf();
        }

        /// <summary>
        /// metodo di estensione per rimuovere "Alternative" da un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType? AlternativeRemove(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.AlternativeRemove();
        }

        /// <summary>
        /// metodo di estensione per verificare se un RowType è "Alternative"
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool IsAlternative(this RowType rowType)
        {
            switch (rowType)
            {
                case RowType.Accessory_Alternative:
                case RowType.Accessory_Alternative_Special:
                case RowType.Item_Alternative:
                case RowType.Item_Alternative_Special:
                case RowType.Shelf_Alternative:
                case RowType.Shelf_Alternative_Special:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// metodo di estensione per verificare se un RowType è "Alternative"
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool? IsAlternative(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.IsAlternative();
        }





        /// <summary>
        /// metodo di estensione per aggiungere "Optional" a un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType OptionalOf(this RowType rowType)
        {
            // The Special flag is kept, e.g. Shelf_Special becomes Shelf_Optional_Special.
            // Alternative and Existing rows are returned unchanged.
            switch (rowType)
            {
                case RowType.Accessory:
                    return RowType.Accessory_Optional;
                case RowType.Accessory_Special:
                    return RowType.Accessory_Optional_Special;
                case RowType.Item:
                    return RowType.Item_Optional;
                case RowType.Item_Special:
                    return RowType.Item_Optional_Special;
                case RowType.Shelf:
                    return RowType.Shelf_Optional;
                case RowType.Shelf_Special:
                    return RowType.Shelf_Optional_Special;
                default:
                    return rowType;
            }
        }

        /// <summary>
        /// metodo di estensione per rimuovere "Optional" da un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType OptionalRemove(this RowType rowType)
        {
            // Only Optional is removed and Special survives, e.g. Accessory_Optional_Special
            // becomes Accessory_Special.
            switch (rowType)
            {
                case RowType.Accessory_Optional:
                    return RowType.Accessory;
                case RowType.Accessory_Optional_Special:
                    return RowType.Accessory_Special;
                case RowType.Item_Optional:
                    return RowType.Item;
                case RowType.Item_Optional_Special:
                    return RowType.Item_Special;
                case RowType.Shelf_Optional:
                    return RowType.Shelf;
                case RowType.Shelf_Optional_Special:
                    return RowType.Shelf_Special;
                default:
                    return rowType;
            }
        }

        /// <summary>
        /// metodo di estensione per rimuovere "Optional" da un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType? OptionalRemove(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.OptionalRemove();
        }

        /// <summary>
        /// metodo di estensione per aggiungere "Optional" a un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowType? OptionalOf(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.OptionalOf();
        }

        /// <summary>
        /// metodo di estensione per verificare se un RowType è "Optional"
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool IsOptional(this RowType rowType)
        {
            switch (rowType)
            {
                case RowType.Accessory_Optional:
                case RowType.Accessory_Optional_Special:
                case RowType.Item_Optional:
                case RowType.Item_Optional_Special:
                case RowType.Shelf_Optional:
                case RowType.Shelf_Optional_Special:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// metodo di estensione per verificare se un RowType è "Optional"
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool? IsOptional(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.IsOptional();
        }




        /// <summary>
        /// metodo di estensione per verificare se un RowType è un articolo
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool IsArticle(this RowType rowType)
        {
            // Every Item variant counts, including Existing and Special ones.
            switch (rowType)
            {
                case RowType.Item:
                case RowType.Item_Existing:
                case RowType.Item_Alternative:
                case RowType.Item_Optional:
                case RowType.Item_Special:
                case RowType.Item_Alternative_Special:
                case RowType.Item_Optional_Special:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// metodo di estensione per verificare se un RowType è un articolo
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool? IsArticle(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.IsArticle();
        }




        /// <summary>
        /// metodo di estensione per verificare se un RowType è un accessorio
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool IsAccessory(this RowType rowType)
        {
            // Unlike the Item and Shelf checks, this also covers Accessory_AddingCost.
            switch (rowType)
            {
                case RowType.Accessory:
                case RowType.Accessory_Existing:
                case RowType.Accessory_Alternative:
                case RowType.Accessory_Optional:
                case RowType.Accessory_Special:
                case RowType.Accessory_Alternative_Special:
                case RowType.Accessory_Optional_Special:
                case RowType.Accessory_AddingCost:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// metodo di estensione per verificare se un RowType è un accessorio
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool? IsAccessory(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.IsAccessory();
        }



        /// <summary>
        /// metodo di estensione per verificare se un RowType è uno scaffale
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool IsShelf(this RowType rowType)
        {
            switch (rowType)
            {
                case RowType.Shelf:
                case RowType.Shelf_Existing:
                case RowType.Shelf_Alternative:
                case RowType.Shelf_Optional:
                case RowType.Shelf_Special:
                case RowType.Shelf_Alternative_Special:
                case RowType.Shelf_Optional_Special:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// metodo di estensione per verificare se un RowType è uno scaffale
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static bool? IsShelf(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.IsShelf();
        }



        /// <summary>
        /// metodo di estensione per ottenere il tipo semplificato di riga
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowTypeLight SimplifyTipoRiga(this RowType rowType)
        {
            // The Special flag is dropped from the result, e.g. Item_Special gives Normal and
            // Shelf_Optional_Special gives Optional.
            switch (rowType)
            {
                case RowType.Note:
                case RowType.Area:
                case RowType.Configuration:
                case RowType.Unknown:
                    return RowTypeLight.Other;
                case RowType.Accessory_Alternative:
                case RowType.Accessory_Alternative_Special:
                case RowType.Item_Alternative:
                case RowType.Item_Alternative_Special:
                case RowType.Shelf_Alternative:
                case RowType.Shelf_Alternative_Special:
                    return RowTypeLight.Alternative;
                case RowType.Accessory_Existing:
                case RowType.Item_Existing:
                case RowType.Shelf_Existing:
                    return RowTypeLight.Existing;
                case RowType.Accessory_Optional:
                case RowType.Accessory_Optional_Special:
                case RowType.Item_Optional:
                case RowType.Item_Optional_Special:
                case RowType.Shelf_Optional:
                case RowType.Shelf_Optional_Special:
                    return RowTypeLight.Optional;
                case RowType.Accessory_AddingCost:
                    return RowTypeLight.AddingCost;
            }
            // Plain and Special base kinds reach this point, and so does any RowType value not
            // listed above.
            return RowTypeLight.Normal;
        }
        /// <summary>
        /// metodo di estensione per ottenere il tipo semplificato di riga
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <returns></returns>
        public static RowTypeLight? SimplifyTipoRiga(this RowType? rowType)
        {
            if (!rowType.HasValue)
                return null;
            return rowType.Value.SimplifyTipoRiga();
        }




        /// <summary>
        /// metodo di estensione per aggiungere un RowTypeLight a un RowType
        /// </summary>
        /// <param name="rowType">tipologia riga</param>
        /// <param name="toAdd">tipo semplificato da aggiungere</param>
        /// <param name="special">aggiungi o rimuovi anche "Special"</param>
        /// <returns></returns>
        public static RowType Add(this RowType rowType, RowTypeLight toAdd, bool special)
        {
            // Each branch converts the original rowType, not res. Since toAdd holds one value, at
            // most one flag is added. Normal, Other and AddingCost leave the kind as it is before
            // the Special step.
            RowType res = rowType;
            if (toAdd == RowTypeLight.Alternative)
                res = rowType.AlternativeOf();
            if (toAdd == RowTypeLight.Existing)
                res = rowType.ExistingOf();
            if (toAdd == RowTypeLight.Optional)
                res = rowType.OptionalOf();
            // The Special step always runs, after the conversion, so special=false strips Special
            // as well. Example: Item_Special with Alternative and false gives
            // Item_Alternative_Special, then Item_Alternative. Item with Existing and true stays
            // Item_Existing, because no Existing Special kind is mapped.
            if (special)
                res = res.SpecialOf();
            else
                res = res.SpecialRemove();
            return res;
        }
    }
}
