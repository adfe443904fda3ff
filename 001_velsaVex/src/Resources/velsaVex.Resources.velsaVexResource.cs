namespace velsaVex.Resources {
    /// <summary>
    /// Callers inside namespace velsaVex name the resource class as velsaVex.Resources.velsaVexResource;
    /// this name reaches the static members of Resources.velsaVexResource.
    /// </summary>
    internal class velsaVexResource : global::Resources.velsaVexResource {
    }
}
