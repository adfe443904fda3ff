/*
 * Rewrites GUID identifiers inside the lists of a data exchange payload so they point at the
 * current tenant, and unpacks a brand's zipped library into folders, uploading them to cloud media
 * on a cloud server. ImportWithRemappedIds builds one mapping table. It seeds the table with three
 * fixed source GUIDs that point at the current tenant, a chosen workgroup and a chosen user. It
 * then adds a fresh GUID for each OwnerID found. Finally it rewrites matching Guid or Guid?
 * properties on items of lists whose element type has an OwnerID property. Both methods swallow
 * exceptions: the first returns false, the second writes log entry 3012.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Web.Http;
using System.Web.UI.WebControls;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Helper;
using velsaVex.Models;

namespace velsaVex.Controllers
{
    public partial class BrandController : ControllerBase<Brand>
    {


        /// <summary>
        /// Items are changed in place on DEX and nothing is persisted here. Returns false on any
        /// exception, including when no workgroup or user is found, because w.Id or u.Value then
        /// throws.
        /// </summary>
        private bool ImportWithRemappedIds(DataExchange.DataExchange DEX, List<string> ValuesPropertyNames)
        {
            try
            {
                // Maps each source id to its target id. Both passes share it, so a reference to an
                // owner from another list resolves to the same new id.
                Dictionary<Guid, Guid> guidMapping = new Dictionary<Guid, Guid>();

                // Workgroup preference within the current tenant is "SPM Default" first, then
                // "GROUP ALL", both matched case-insensitively.
                Workgroup  w = db.Workgroups.FirstOrDefault(x =>
                    x.Tenant_Id == db.CurrentTenant.Id && x.Descrizione.Equals("SPM Default", StringComparison.OrdinalIgnoreCase));

                if (w == null)
                {
                    w = db.Workgroups.FirstOrDefault(x =>
                        x.Tenant_Id == db.CurrentTenant.Id && x.Descrizione.Equals("GROUP ALL", StringComparison.OrdinalIgnoreCase));
                }

                // User preference is a user holding the "-FULL-ASSIGN-" permission, else any user
                // with a permission row in the tenant.
                Guid? u = db.PermessiUtenti.FirstOrDefault(x =>
                    x.Tenant_Id == db.CurrentTenant.Id && x.Permesso.Codice.Equals("-FULL-ASSIGN-", StringComparison.OrdinalIgnoreCase))?.Utente_Id;

                if (!u.HasValue)
                {
                    u = db.PermessiUtenti.FirstOrDefault(x =>
                        x.Tenant_Id == db.CurrentTenant.Id)?.Utente_Id;
                }

                // These keys are added before the OwnerID pass, so an OwnerID equal to one of them
                // maps to the tenant, workgroup or user id instead of a new GUID.
                guidMapping.Add(Guid.Parse("9f52712c-86fd-430b-b86c-c7d9e6ad9384"), db.CurrentTenant.Id);
                guidMapping.Add(Guid.Parse("62ae7a90-efb9-44ff-ba97-50e3b7e1bb32"), w.Id);
                guidMapping.Add(Guid.Parse("85ed64f1-c610-464a-bc74-1f88c5497134"), u.Value);

                Type valueType = DEX.GetType();
                List<(IList List, Type ListItemType)> ownerPropertyLists = new List<(IList, Type)>();
                foreach (var propertyName in ValuesPropertyNames)
                {
                    // Names are looked up as public fields of the DEX instance, not properties.
                    // Unknown names and null values are skipped.
                    var propInfo = valueType.GetField(propertyName);
                    if (propInfo == null)
                        continue;

                    var value = propInfo.GetValue(DEX);
                    if (value == null)
                        continue;
                    if (value is IList list)
                    {
                        var listType = list.GetType();
                        // Only non-empty List<T> instances are collected; arrays and other IList
                        // types are ignored.
                        if (listType.IsGenericType && listType.GetGenericTypeDefinition() == typeof(List<>))
                        {
                            if (list is { Count: > 0 })
                            {
                                var itemType = listType.GetGenericArguments()[0];
                                ownerPropertyLists.Add((list, itemType));
                            }
                        }
                    }

                }



                // First pass gives each distinct OwnerID across all collected lists one new GUID.
                // The cast throws if OwnerID is not a non-null Guid, which makes the method return
                // false.
                foreach (var (list, listItemType) in ownerPropertyLists)
                {
                    var listItemProperty = listItemType.GetProperty("OwnerID");
                    if (listItemProperty == null)
                        continue;

                    foreach (var item in list)
                    {
                        var id = (Guid)listItemProperty.GetValue(item);

                        if (!guidMapping.ContainsKey(id))
                        {
                            guidMapping.Add(id, Guid.NewGuid());
                        }
                    }
                }

                // This pass must come after the first, so the table holds every owner before any
                // other reference is rewritten.
                foreach (var (list, listItemType) in ownerPropertyLists)
                {
                    var ownerProperty = listItemType.GetProperty("OwnerID");
                    if (ownerProperty == null)
                        continue;


                    // Any writable Guid or Guid? property qualifies whatever its name, so
                    // references to other items are remapped as well as OwnerID.
                    var guidProperties = listItemType.GetProperties()
                        .Where(p => p.CanWrite && (p.PropertyType == typeof(Guid) || p.PropertyType == typeof(Guid?)))
                        .ToList();

                    foreach (var item in list)
                    {
                        Guid currentId = (Guid)ownerProperty.GetValue(item);

                        ownerProperty.SetValue(item, guidMapping[currentId]);

                        foreach (var prop in guidProperties)
                        {
                            var value = prop.GetValue(item) as Guid?;
                            if (value == null)
                                continue;

                            // For example, if item A has OwnerID X mapped to Y and item B has a
                            // property holding X, that property on B becomes Y. Values not in the
                            // table stay unchanged.
                            if (guidMapping.TryGetValue(value.Value, out var newId))
                            {
                                // The value is boxed as Guid or Guid? to match the property type
                                // before SetValue.
                                prop.SetValue(item, prop.PropertyType == typeof(Guid) ? newId : (Guid?)newId);
                            }
                        }
                    }
                }


                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns at once when Brand is null.
        /// </summary>
        internal void UnpackBrandLibrary(Brand Brand, string SourceLibPath, string LibraryToImportPath)
        {
            try
            {
                if (Brand == null)
                {
                    return;
                }

                bool isDranedexCloud = false;

                string SourceTempLib = DAL.IQuoteContext.LibPath;

                // On the cloud server, extraction goes to a new GUID-named folder under
                // IQuoteTenants, which is deleted after upload. Otherwise files are extracted
                // under LibPath and left there.
                if (DAL.IQuoteContext.TipoServer == TipoServer.DranedexCloudServer)
                {
                    SourceTempLib = Path.Combine(DAL.IQuoteContext.LibPath, "IQuoteTenants", Guid.NewGuid().ToString());
                    isDranedexCloud = true;
                }

                // All four targets resolve to the same path under Brand.LibraryFolder; ZipUtils
                // receives them as separate arguments.
                string SrcTechnicsFolder = string.Format(@"{0}\{1}", SourceTempLib, Brand.LibraryFolder);
                string SrcLibFolder = string.Format(@"{0}\{1}", SourceTempLib, Brand.LibraryFolder);
                string SrcRevitFamilyDocument = string.Format(@"{0}\{1}", SourceTempLib, Brand.LibraryFolder);
                string SrcIconsFolder = string.Format(@"{0}\{1}", SourceTempLib, Brand.LibraryFolder);

                Directory.CreateDirectory(SrcTechnicsFolder);
                Directory.CreateDirectory(SrcLibFolder);
                Directory.CreateDirectory(SrcRevitFamilyDocument);
                Directory.CreateDirectory(SrcIconsFolder);

                ZipUtils.ExtractZipFile(SourceLibPath, LibraryToImportPath, SrcTechnicsFolder, SrcLibFolder, SrcRevitFamilyDocument, SrcIconsFolder);

                if (isDranedexCloud)
                {
                    // One FileInformations instance is reused for all four uploads. Only
                    // FileCategory changes between them, and FileName stays the brand's library
                    // folder.
                    FileInformations fileInformation = new FileInformations() { FileName = Brand.LibraryFolder };
                    fileInformation.FileCategory = FileCategory.Pictures;

                    using (MediaController Controller = new MediaController())
                    {
                        // The tenant description is read with null-conditionals, so a missing db
                        // or tenant passes null.
                        Controller.UploadFileFromStreamOnCloudMedia(SrcIconsFolder,
                            fileInformation, db?.CurrentTenant?.Descrizione);
                    }

                    fileInformation.FileCategory = FileCategory.CadBlocks;

                    using (MediaController Controller = new MediaController())
                    {
                        Controller.UploadFileFromStreamOnCloudMedia(SrcLibFolder,
                            fileInformation, db?.CurrentTenant?.Descrizione);
                    }

                    fileInformation.FileCategory = FileCategory.RevitFamilies;

                    using (MediaController Controller = new MediaController())
                    {
                        Controller.UploadFileFromStreamOnCloudMedia(SrcRevitFamilyDocument,
                            fileInformation,
                            db?.CurrentTenant?.Descrizione);
                    }

                    fileInformation.FileCategory = FileCategory.Technics;

                    using (MediaController Controller = new MediaController())
                    {
                            Controller.UploadFileFromStreamOnCloudMedia(SrcTechnicsFolder, fileInformation,
                                db?.CurrentTenant?.Descrizione);
                    }

                    // A failure to delete the temporary folder is ignored, so it does not reach
                    // the error log below.
                    try
                    {
                        Directory.Delete(SourceTempLib, true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during extraction or upload is logged with code 3012 and the
                // exception message, and not rethrown, so the caller gets no signal.
                DataExchangeWriteLog Log = new DataExchange.DataExchangeWriteLog
                {
                    ErrorID = 3012,
                    ErrorMessage = ex.Message
                };

                Log.WriteEventInLog();
            }
        }


    }
}
