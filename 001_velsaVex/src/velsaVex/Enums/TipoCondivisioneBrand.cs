namespace velsaVex.Enums
{
    public enum TipoCondivisioneBrand
    {
        /// <summary>
        /// Free is 0, so brands share freely unless UnderRequest is set.
        /// </summary>
        Free,
        UnderRequest
    }
}
