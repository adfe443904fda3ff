namespace velsaVex.Controllers
{
    /// <summary>
    /// Folder, under the library path, of the exchange files the back office exports and imports
    /// (DataExchangeBaseController.BuildFilePath writes them under LibPath\db).
    /// </summary>
    public static class ExportBackofficeController
    {
        public const string ExportFolder = "db";
    }
}
