/*
 * Orders and converts jobs into serializable copies, builds application or licence labels,
 * deduplicates price lists by description, lists a ticket's attachment files with readable sizes,
 * and passes price-list and admin-message lookups on to controllers. Also declares small
 * property-bag types nested in the business class. The methods share no state and can be called in
 * any order. Only the attachment lookup uses another method here: it gets its root folder from the
 * private-attachment-path getter, which opens and disposes a context on each call.
 */
using DevExpress.XtraReports.Parameters;

using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.Enums;
using velsaVex.Handlers;
using velsaVex.Models;


using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Diagnostics.PerformanceData;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Xml.Serialization;

using static velsaVex.BLL.OfferteTestataBLL;

namespace velsaVex.BLL
{
    public partial class OfferteTestataBLL
    {

        /// <summary>
        /// Plain pair of a display text and an integer value.
        /// </summary>
        public class CalcType
        {
            private string _description;

            private int _value;

            public CalcType()
            {
            }

            public string Description { get => _description; set => _description = value; }

            public int Value { get => _value; set => _value = value; }
        }

        /// <summary>
        /// Property bag for a description text in a given language and of a given description type,
        /// tied to another object through RifOggettoId.
        /// </summary>
        public class DescriptionWithRifOggettoId
        {
            private Guid itemId;
            private Lingua language;
            private string description;
            private Guid rifObjectId;
            private TipoDescrizione descriptionType;

            public DescriptionWithRifOggettoId()
            {
            }

            public Guid Id { get => itemId; set => itemId = value; }
            public Lingua Lingua { get => language; set => language = value; }
            public string Descrizione { get => description; set => description = value; }
            public Guid RifOggettoId { get => rifObjectId; set => rifObjectId = value; }
            public TipoDescrizione Type { get => descriptionType; set => descriptionType = value; }
        }

        public partial class AllacciamentoSimboloFile
        {
            private Guid itemId;
            private Lingua language;
            private string symbolName;
            private string symbolPath;
            private string symbolCode;
            private TipoLivello levelType;

            public AllacciamentoSimboloFile()
            {
            }

            public Guid Id { get => itemId; set => itemId = value; }
        }

        /// <summary>
        /// Returns jobs in display order: in-progress first (source order), then waiting by
        /// ascending Priority and then oldest DataCreazione, then terminated by oldest
        /// DataCreazione, then jobs with no status. A job whose status is set but is none of these
        /// three is left out. Example: waiting jobs with priorities 2 and 1 come out as 1, 2.
        /// Returns null when Jobs is null or when nothing is selected.
        /// </summary>
        public List<JobSerializable> OrderJobs(IQueryable<Job> Jobs)
        {
            if (Jobs != null)
            {
                // Each Where runs its own query against the IQueryable, so the source is
                // enumerated once per status group.
                List<Job> JobsStarted = Jobs.Where(s => s.JobStatus != null && s.JobStatus == JobStatus.InProgress).ToList();
                List<Job> JobsWait = Jobs.Where(s => s.JobStatus != null && s.JobStatus == JobStatus.Wait).ToList();
                if (JobsWait != null)
                {
                    if (JobsWait.Count > 0)
                    {
                        JobsWait = JobsWait.OrderBy(s => s.Priority).ThenBy(s => s.DataCreazione).ToList();
                    }
                }
                List<Job> JobTerminator = Jobs.Where(s => s.JobStatus != null && s.JobStatus == JobStatus.Terminate).ToList();
                if (JobTerminator != null)
                {
                    if (JobTerminator.Count > 0)
                    {
                        JobTerminator = JobTerminator.OrderBy(s => s.DataCreazione).ToList();
                    }
                }
                List<Job> JobNoStatus = Jobs.Where(s => s.JobStatus == null).ToList();
                List<Job> result = new List<Job>();
                if (JobsStarted != null)
                {
                    if (JobsStarted.Count > 0)
                    {
                        result.AddRange(JobsStarted);
                    }
                }
                if (JobsWait != null)
                {
                    if (JobsWait.Count > 0)
                    {
                        result.AddRange(JobsWait);
                    }
                }
                if (JobTerminator != null && JobTerminator.Count > 0)
                {
                    result.AddRange(JobTerminator);
                }
                if (JobNoStatus != null)
                {
                    if (JobNoStatus.Count > 0)
                    {
                        result.AddRange(JobNoStatus);
                    }
                }
                // Stays null rather than an empty list when no job was selected, so callers must
                // check for null.
                List<JobSerializable> jobsSerializable = null;
                if (result != null)
                {
                    if (result.Count > 0)
                    {
                        jobsSerializable = new List<JobSerializable>();
                        foreach (Job job in result)
                        {
                            // Creator id and name come out null when the job has no creating user.
                            JobSerializable jobSerializable = new JobSerializable()
                            {
                                Id = job.Id,
                                RifUtenteCreazioneId = job.RifUtenteCreazione?.Id,
                                RifUtenteCreazioneNomeCognome = job.RifUtenteCreazione?.CognomeNome,
                                DataCreazione = job.DataCreazione,
                                ExecutionDate = job.ExecutionDate,
                                JobStatus = job.JobStatus,
                                Priority = job.Priority,
                                ReturnCode = job.ReturnCode,
                                Requeued = job.Requeued,
                                ThreadProgress = job.ThreadProgress
                            };
                            // JobType is left unset when the job has none; a null Hidden flag
                            // becomes false.
                            if (job.JobType != null)
                            {
                                jobSerializable.JobType = new JobTypeSerializable()
                                {
                                    JobName = job.JobType.JobName,
                                    Hidden = job.JobType.Hidden.GetValueOrDefault()
                                };
                            }
                            // Parameters stay null, not empty, for a job without parameters;
                            // otherwise every parameter is copied in the collection's own order.
                            List<JobParameterSerializable> jobParameterSerializableList = null;
                            if (job.Parameters != null && job.Parameters.Count > 0)
                            {
                                jobParameterSerializableList = new List<JobParameterSerializable>();
                                foreach (JobParameter jobParameter in job.Parameters)
                                {
                                    JobParameterSerializable jsp = new JobParameterSerializable()
                                    {
                                        DblValue = jobParameter.DblValue,
                                        InternalName = jobParameter.InternalName,
                                        IntValue = jobParameter.IntValue,
                                        Order = jobParameter.Order,
                                        StrValue = jobParameter.StrValue,
                                        ValueType = jobParameter.ValueType,
                                    };
                                    jobParameterSerializableList.Add(jsp);
                                }
                            }
                            jobSerializable.Parameters = jobParameterSerializableList;
                            jobSerializable.ParametersString = job.ParametersString;
                            jobsSerializable.Add(jobSerializable);
                        }
                    }
                }

                return jobsSerializable;
            }
            return null;
        }

        /// <summary>
        /// Returns null when both inputs are null. When IsGroup is false only TipoApplicazione is
        /// used, read as a set of flags. When it is true only TipoLicenza2 is used, mapped to an
        /// Italian label for "it-IT" and an English one otherwise.
        /// </summary>
        public string GetTipoApplicazioneOrTipoLicenza(TipoSoftware? TipoApplicazione, TipoLicenza? TipoLicenza2, bool IsGroup, string CurrentCulture)
        {
            if ((TipoApplicazione == null) && (TipoLicenza2 == null))
            {
                return null;
            }
            if (!IsGroup)
            {
                TipoSoftware? tipoApplicazione = TipoApplicazione;
                string tipoApplicazioneString = "";
                // With IsGroup false and TipoApplicazione null, the loop is skipped and an empty
                // string is returned, not null.
                if (tipoApplicazione != null)
                {
                    // Each enum value whose bits are all present adds its label, in the order
                    // Enum.GetValues yields them (ascending underlying value). Example: a value
                    // holding Win and Revit gives both labels joined by ", ".
                    foreach (TipoSoftware tipo in Enum.GetValues(typeof(TipoSoftware)))
                    {
                        if (((tipoApplicazione & tipo) == tipo))
                        {
                            string appoString = "";
                            if (tipo == TipoSoftware.Cad_App)
                            {
                                // Both branches of each culture check give the same text, so these
                                // labels do not depend on CurrentCulture.
                                appoString = CurrentCulture == "it-IT" ? "Cad-App" : "Cad-App";
                            }
                            if (tipo == TipoSoftware.Cad_OEM)
                            {
                                appoString = CurrentCulture == "it-IT" ? "Cad-OEM" : "Cad-OEM";
                            }
                            if (tipo == TipoSoftware.Win)
                            {
                                appoString = CurrentCulture == "it-IT" ? "Windows" : "Windows";
                            }
                            if (tipo == TipoSoftware.Revit)
                            {
                                appoString = CurrentCulture == "it-IT" ? "Revit" : "Revit";
                            }
                            if (tipo == TipoSoftware.iQuoteCloud)
                            {
                                appoString = CurrentCulture == "it-IT" ? "Cloud" : "Cloud";
                            }
                            tipoApplicazioneString += appoString + ", ";
                        }
                    }
                }
                // Drops the separator left after the last label.
                if (tipoApplicazioneString.EndsWith(", "))
                {
                    tipoApplicazioneString = tipoApplicazioneString.Remove(tipoApplicazioneString.Length - 2);
                }
                return tipoApplicazioneString;
            }
            else
            {
                switch (TipoLicenza2)
                {
                    case TipoLicenza.Property:
                        return CurrentCulture != "it-IT" ? "Service Pack" : "Servizio di Manutenzione";
                    case TipoLicenza.Property_w_Maintainance:
                        return CurrentCulture != "it-IT" ? "Service Pack + Spare software" : "Servizio di Manutenzione + Spare software";
                    // Rent and Developer share the same support-service label; any other licence
                    // type, including null, gives null.
                    case TipoLicenza.Rent:
                    case TipoLicenza.Developer:
                        return CurrentCulture != "it-IT" ? "Support service" : "Servizio di supporto";
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Keeps the first entry for each distinct Listino.Descrizione, in order of first
        /// appearance. Entries with no Listino or no description are dropped. Example: descriptions
        /// A, B, A give A (the first), B. The kept input objects are changed in place, not copied.
        /// A null PriceLists throws, and so does a null MainBrand once any entry is kept.
        /// </summary>
        public List<ListinoWithGrantRevoke> GroupPriceListsForSystemGroupBrand(List<ListinoWithGrantRevoke> PriceLists, Brand MainBrand)
        {
            List<ListinoWithGrantRevoke> PriceListsGrouped = new List<ListinoWithGrantRevoke>();
            foreach (ListinoWithGrantRevoke listinoWithGrantRevoke in PriceLists)
            {
                if (listinoWithGrantRevoke.Listino != null)
                {
                    if (listinoWithGrantRevoke.Listino.Descrizione != null)
                    {
                        // Linear scan of the entries already kept, so the whole pass grows
                        // quadratically with the list size.
                        if (PriceListsGrouped.Where(l => l.Listino.Descrizione == listinoWithGrantRevoke.Listino.Descrizione).Any() == false)
                        {
                            // Every kept price list is relabelled with the main brand's label and
                            // flagged as grouped.
                            listinoWithGrantRevoke.Listino.RifDescrizioneBrand = MainBrand.Label;
                            listinoWithGrantRevoke.IsGrouped = true;
                            PriceListsGrouped.Add(listinoWithGrantRevoke);
                        }
                    }
                }
            }

            return PriceListsGrouped;
        }

        public string GetPrivateAttachmentPath(string tenantName = null)
        {
            // A new context is created for this one read and disposed on return; a null tenantName
            // is passed through as is.
            using (IQuoteContext iqcontext = new IQuoteContext(tenantName: tenantName))
            {
                return iqcontext.PrivateAttachmentPath;
            }
        }

        /// <summary>
        /// Lists every file under the ticket's folder in the private attachment root, subfolders
        /// included, as a description with size and a ticketId/fileName link. Returns null for an
        /// empty id, a missing folder or a folder with no files.
        /// </summary>
        public List<Attachment> GetAttachmentsForTicket(Guid TicketId)
        {
            if (TicketId == Guid.Empty)
                return null;
            // Calls the path getter without a tenant name, so the root comes from a context built
            // with tenantName null; the path is joined with backslashes.
            var path = string.Format(@"{0}\{1}\", GetPrivateAttachmentPath(), TicketId);
            if (Directory.Exists(path))
            {
                var attachmentsFile = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
                if (attachmentsFile != null)
                {
                    if (attachmentsFile.Count() > 0)
                    {
                        List<Attachment> attachments = new List<Attachment>();
                        foreach (var attachmentFile in attachmentsFile)
                        {
                            // A file whose size cannot be read is skipped silently, so the list
                            // may be shorter than the file count.
                            try
                            {
                                string description = "";
                                double fileLengthBytes = new FileInfo(attachmentFile).Length;
                                // Sizes above 1,048,576 bytes are shown in Mb with two decimals;
                                // example: 1,572,864 bytes gives "1.5 Mb". A file of exactly
                                // 1,048,576 bytes falls to the Kb branch and shows "1024 Kb".
                                if (fileLengthBytes > (1024 * 1024))
                                {
                                    description = string.Format("{0} ({1} Mb)", Path.GetFileName(attachmentFile), Math.Round(fileLengthBytes / (1024 * 1024.0), 2));
                                }
                                else
                                {
                                    // Kb values are rounded to whole numbers; example: 3,000 bytes
                                    // is 2.93 Kb and shows as "3 Kb".
                                    description = string.Format("{0} ({1} Kb)", Path.GetFileName(attachmentFile), Math.Round(fileLengthBytes / 1024.0), 2);
                                }
                                Attachment att = new Attachment
                                {
                                    Description = description,
                                    Link = string.Format("{0}/{1}", TicketId, Path.GetFileName(attachmentFile))
                                };
                                attachments.Add(att);
                            }
                            catch
                            {
                                //niet
                            }
                        }
                        return attachments;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Asks a fresh BrandManagementController for the price lists visible to the given user and
        /// maps each to its light wrapper form.
        /// </summary>
        public List<ListinoWrapper> GetPricelistsByBrandManger(Guid UserIdDIM)
        {
            
            BrandManagementController brandController = new BrandManagementController();
            List<Listino> visibleListini = brandController.GetVisibleListini(UserIdDIM);
            return visibleListini.Select(l => l.ToListinoWrapperLight()).ToList();

        }

        /// <summary>
        /// Creates a fresh AdminMessageController and returns its visible messages unchanged.
        /// </summary>
        public List<AdminMessage> GetAdminMessages()
        {
            AdminMessageController adminMessageController = new AdminMessageController();
            return adminMessageController.GetVisibleMessages();
        }
    }
}
