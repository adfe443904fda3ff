namespace velsaVex.Enums
{
    /// <summary>
    ///       
    /// The default load option to an entity is to load everything.. Normally every operation is performed within the context of a workgroup, 
    /// and normally it is the case that i.e. when loading a navigation definition or an article, there is really no purpose in loading all workgroups linked to it; likewise, 
    /// since the data exchange context is explicitly indicated when doing the export, there is limited value in loading the settings for alternative languages: 
    /// the localized descriptions will just go to waste (unless a UI data context is passed to the export service of course). However, there may be times when we wish to 
    /// load all workgroups or load the localized descriptions - the smart thing would of course be to default to the lazy option and only load on demand, unfortunately when doing
    /// the initial load, the context is closed and lazy load is not honored.
    /// </summary>
    public enum LoadOptions
    {
        /// <summary>
        /// Only loads the object and no child objects
        /// </summary>
        None = 0,
        /// <summary>
        /// Flags are powers of two and combine, e.g. Lingua | Workgroup = 5 loads both; None = 0
        /// loads only the object itself.
        /// </summary>
        Lingua = 1,
        Tenant = 2,
        Workgroup = 4,
        AllacciamentoDescrizione = 8,
        AllacciamentoSimbolo = 16,
        AllacciamentoType = 32,
        /// <summary>Everything (the default load option): all the flags above.</summary>
        Full = Lingua | Tenant | Workgroup | AllacciamentoDescrizione | AllacciamentoSimbolo | AllacciamentoType
    }
}
