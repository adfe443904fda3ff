using System;
using System.IO;
using System.Web.Http;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class MediaController : ApiController
    {
        /// <summary>
        /// Deletes the tenant's file and the file alternativa (the same attachment under its
        /// offer's own folder); true when neither exists afterwards.
        /// </summary>
        [NonAction]
        public bool DeleteFile(FileInformations file, FileInformations alternativa, string tenantName)
        {
            try
            {
                bool cancellati = true;
                foreach (string name in new[] { FullFileName(file, tenantName), FullFileName(alternativa, tenantName) })
                {
                    if (File.Exists(name))
                    {
                        File.Delete(name);
                    }
                    cancellati = cancellati && !File.Exists(name);
                }
                return cancellati;
            }
            catch (Exception ex)
            {
                return Logged(ex, 7104);
            }
        }
    }
}
