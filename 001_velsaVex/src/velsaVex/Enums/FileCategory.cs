/*
 * Lists sixteen file categories, numbered 0 to 15.
 */
namespace velsaVex.Enums
{
    public enum FileCategory
    {
        Technics,
        Pictures,
        CadBlocks,
        RevitFamilies,
        Attachments,
        Synchro,
        HelpDeskFiles,
        Versioni_Software,
        Db,
        Configurators,
        Connections,
        Logs,
        Local,
        /// <summary>
        /// Undefined has value 13, so a default-initialised FileCategory reads as Technics, not
        /// Undefined.
        /// </summary>
        Undefined,
        ProjectAttachments,
        Statistic
    }
}
