using System.IO;
using System.Threading;
using velsaVex.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.Models;

namespace velsaVex.BLL
{
    public partial class OfferteTestataBLL
    {
        public List<LoginUser> GetLoginUsers(bool includeWorkgroups, bool includeLastAccessInfo)
        {
            LoginController lc = new LoginController();

            var users = lc.RetrieveLoginUsers(includeWorkgroups, includeLastAccessInfo);
            if (users != null)
            {
                // The user with Guid.Empty as its id is the system user and is kept out of the
                // returned list.
                var systemUser = users.Where(item => item.Id == Guid.Empty).FirstOrDefault();
                if (systemUser != null)
                {
                    bool foundUser = users.Remove(systemUser);
                }
            }
            return users;
        }

        /// <summary>
        /// Defaults to no workgroups but includes last-access information.
        /// </summary>
        public List<LoginUser> GetLoginUsers()
        {
            return GetLoginUsers(false, true);
        }
    

        public SystemInformation GetSystemInformation(Guid? WorkgroupId)
        {
            try
            {
                return new SystemInformation(WorkgroupId);
            }
            catch (Exception ex)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ProcessName = "General.GetSystemInformation",
                    ErrorMessage = ex.Message,
                    LivelloLogMessaggio = Enums.LivelloLog.VeryHigh
                }.WriteLogEntry();

                return null;
            }
        }

        public string GetSystemInformation2(string tenantName, Guid? WorkgroupId, CancellationToken token)
        {
            long size = 0;

            try
            {
                List<OffertaTestaStatistics> offers;
                using (OffertaTestataController offer_ctr = new OffertaTestataController(tenantName))
                {
                    WorkgroupController workgroupController = new WorkgroupController(tenantName);

                    offers = offer_ctr.GetOfferteByWorkgroup(WorkgroupId);

                    DirectoryInfo di = new DirectoryInfo(GetPrivateAttachmentPath(tenantName));

                    // If the attachment root does not exist, size stays 0 and the result is "0 B".
                    if (di.Exists)
                    {
                        foreach (var offer in offers)
                        {
                            // The offer Guid is used as the search pattern, so this matches only a
                            // direct subfolder named exactly after the offer.
                            var aa = di.EnumerateDirectories(offer.Id.ToString()).FirstOrDefault();

                            if (aa != null)
                            {
                                // AllDirectories also counts files in nested subfolders of the
                                // offer folder.
                                size += aa.EnumerateFiles("*", SearchOption.AllDirectories).Sum(
                                    delegate (FileInfo file)
                                    {
                                        return file.Length;
                                    }
                                );
                            }

                            // Cancellation is checked only after each offer's folder is summed.
                            // The caller gets the literal "cancelled" instead of a size, so it
                            // must test for that string before showing the result.
                            if (token.IsCancellationRequested)
                                return "cancelled";
                        }
                    }
                }


                var Suffix = new[] { " B", " KB", " MB", " GB", " TB" };
                var SuffixIndex = 0;
                var devicesize = (decimal)size;

                // Math.Round on a decimal rounds halves to even, so a value moves up a unit once
                // it reaches just over half of 1024. For example, 513 B gives 513 / 1024 = 0.501,
                // which rounds to 1 and shows as "0.5 KB", while 512 B gives 0.5, which rounds to
                // 0 and stays "512 B".
                while (Math.Round(devicesize / 1024) >= 1)
                {
                    devicesize = devicesize / 1024;
                    SuffixIndex++;
                }

                // Prints at most one decimal digit. For example, 1536 bytes becomes 1.5 with
                // suffix index 1, giving "1.5 KB".
                return string.Format("{0:0.#}{1}", devicesize, Suffix[SuffixIndex]);
            }
            catch (Exception ex)
            {
                new velsaVex.DataExchange.DataExchangeWriteLog()
                {
                    ProcessName = "General.GetSystemInformation",
                    ErrorMessage = ex.Message,
                    LivelloLogMessaggio = Enums.LivelloLog.VeryHigh
                }.WriteLogEntry();
            }

            // Reached only after an exception has been logged, so callers get null rather than a
            // size string.
            return null;
        }

    public string RetrieveBrandLogoPath(Brand brand)
    {
      if (brand == null)
        return null;

      try
      {
        // Collapses doubled backslashes. Both "\\\\" and @"\\" are two backslash characters, so
        // four in a row become one after two passes (e.g. "C:\\\\Logos" → "C:\Logos"). A null
        // LibraryFolder formats to "", so this returns an empty string, not null.
        return string.Format("{0}", brand.LibraryFolder).Replace("\\\\", "\\").Replace(@"\\", "\\").Replace("\\\\", "\\");
      }
      catch { return null; }
    }

    public string RetrieveBrandLogoPathForRequests(Brand brand)
    {
      if (brand == null)
        return null;

      try
      {
        // A null LibraryFolder formats to an empty string, which is then mapped to null;
        // RetrieveBrandLogoPath returns "" in that case instead.
        string destinationPath = string.Format("{0}", brand.LibraryFolder);

        if (!string.IsNullOrEmpty(destinationPath))
          return destinationPath;
        else
          return null;
      }
      catch { return null; }
    }
}
}
