/*
 * Holds string constants whose value is their own identifier text, one for each kind of report
 * row. Accessory, Item and Shelf each have a base tag with Alternative, Optional, Special and
 * existing variants, while Note and Space have one tag each. Callers pass the value, so renaming a
 * constant without changing its literal keeps the old tag.
 */
namespace ArticleImport
{
    /// <summary>Tags of the report labels (looked up through Utils.GetEtichetta); each tag is its own name.</summary>
    static class ResInfo
    {
        /// <summary>
        /// Accessory is the only group with an AddingCost tag, which gives it eight entries against
        /// seven each for Item and Shelf.
        /// </summary>
        public const string RptOffertaRiga_TypeAccessory = "RptOffertaRiga_TypeAccessory";
        public const string RptOffertaRiga_TypeAccessoryAddingCost = "RptOffertaRiga_TypeAccessoryAddingCost";
        public const string RptOffertaRiga_TypeAccessoryAlternative = "RptOffertaRiga_TypeAccessoryAlternative";
        public const string RptOffertaRiga_TypeAccessoryAlternativeSpecial = "RptOffertaRiga_TypeAccessoryAlternativeSpecial";
        public const string RptOffertaRiga_TypeAccessoryOptional = "RptOffertaRiga_TypeAccessoryOptional";
        public const string RptOffertaRiga_TypeAccessoryOptionalSpecial = "RptOffertaRiga_TypeAccessoryOptionalSpecial";
        public const string RptOffertaRiga_TypeAccessorySpecial = "RptOffertaRiga_TypeAccessorySpecial";
        /// <summary>
        /// The lowercase 'existing' is part of the tag text in all three groups; writing 'Existing'
        /// would give a different tag.
        /// </summary>
        public const string RptOffertaRiga_TypeAccessoryexisting = "RptOffertaRiga_TypeAccessoryexisting";
        /// <summary>
        /// Item repeats the Accessory variants in the same alphabetical order, minus AddingCost.
        /// </summary>
        public const string RptOffertaRiga_TypeItem = "RptOffertaRiga_TypeItem";
        public const string RptOffertaRiga_TypeItemAlternative = "RptOffertaRiga_TypeItemAlternative";
        public const string RptOffertaRiga_TypeItemAlternativeSpecial = "RptOffertaRiga_TypeItemAlternativeSpecial";
        public const string RptOffertaRiga_TypeItemOptional = "RptOffertaRiga_TypeItemOptional";
        public const string RptOffertaRiga_TypeItemOptionalSpecial = "RptOffertaRiga_TypeItemOptionalSpecial";
        public const string RptOffertaRiga_TypeItemSpecial = "RptOffertaRiga_TypeItemSpecial";
        public const string RptOffertaRiga_TypeItemexisting = "RptOffertaRiga_TypeItemexisting";
        /// <summary>
        /// Note and Space stand alone, with none of the Alternative, Optional or Special variants.
        /// </summary>
        public const string RptOffertaRiga_TypeNote = "RptOffertaRiga_TypeNote";
        public const string RptOffertaRiga_TypeShelf = "RptOffertaRiga_TypeShelf";
        public const string RptOffertaRiga_TypeShelfAlternative = "RptOffertaRiga_TypeShelfAlternative";
        public const string RptOffertaRiga_TypeShelfAlternativeSpecial = "RptOffertaRiga_TypeShelfAlternativeSpecial";
        public const string RptOffertaRiga_TypeShelfOptional = "RptOffertaRiga_TypeShelfOptional";
        public const string RptOffertaRiga_TypeShelfOptionalSpecial = "RptOffertaRiga_TypeShelfOptionalSpecial";
        public const string RptOffertaRiga_TypeShelfSpecial = "RptOffertaRiga_TypeShelfSpecial";
        public const string RptOffertaRiga_TypeShelfexisting = "RptOffertaRiga_TypeShelfexisting";
        public const string RptOffertaRiga_TypeSpace = "RptOffertaRiga_TypeSpace";
    }
}
