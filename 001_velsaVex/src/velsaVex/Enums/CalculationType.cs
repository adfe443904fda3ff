namespace velsaVex.Enums
{
    public enum CalculationType
    {
        /// <summary>
        /// Each member pairs a price calculation direction with a price list kind; values follow
        /// declaration order from 0.
        /// </summary>
        SellPricelist_Standard,    //Markup for product with type priceCalculationStandard and selly price list.
        CostPricelist_Standard,    //Markup for product with type priceCalculationStandard and cost price list.
        SellPricelist_Inverse,     //Markup for product with type priceCalculationInverse and selly price list.
        CostPricelist_Inverse,     //Markup for product with type priceCalculationInverse and cost price list.
        Sconti,                    //Discounts and mark-ups of an offer's price list (offer export).
        Standard = SellPricelist_Standard
    }
}
