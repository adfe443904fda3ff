/*
 * Defines the stored model of a support ticket and its messages. SupportTicket owns a list of
 * SupportTicketDetail rows, linked through the single foreign key RifSupportTicket_Id. Both
 * classes record the creating user and date and, once edited, the modifying user and date. Their
 * UltimaModificaData properties, and the detail's UltimaModificaUtente, derive the latest change
 * from those pairs and fall back to the creation values while no modification is recorded.
 */
using iQuoteResources;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace velsaVex.Models
{
    public class SupportTicketDetail : TabellaBase
    {
        public SupportTicketDetail() : base() {}

        /// <summary>
        /// Nullable, so a message row may exist without a parent ticket; the attribute ties this
        /// column to the RifSupportTicket navigation.
        /// </summary>
        [ForeignKey("RifSupportTicket")]
        public Guid? RifSupportTicket_Id { get; set; }
        public virtual SupportTicket RifSupportTicket { get; set; }

        /// <summary>
        /// MaxLength with no length lets the message text use the provider's largest string column.
        /// </summary>
        [MaxLength]
        public string Content { get; set; }
        
        public DateTime DataCreazione { get; set; }
        /// <summary>
        /// Two relationships point at LoginUser, so each foreign key is named explicitly to keep
        /// creator and modifier apart.
        /// </summary>
        [ForeignKey("RifUtenteCreazione")]
        public Guid? RifUtenteCreazione_Id { get; set; }
        public virtual LoginUser RifUtenteCreazione { get; set; }

        public DateTime? DataModifica { get; set; }
        [ForeignKey("RifUtenteModifica")]
        public Guid? RifUtenteModifica_Id { get; set; }
        public virtual LoginUser RifUtenteModifica { get; set; }



        [NotMapped]
        public bool CanEditInDIM { get; set; }
        [NotMapped]
        public DateTime UltimaModificaData { 
            // Returns DataModifica once it is set; while it is null, the creation date stands in.
            get { return DataModifica == null ? DataCreazione : DataModifica ?? DateTime.Now; } 
        }
        [NotMapped]
        public LoginUser UltimaModificaUtente {
            // Falls back to the creator when no modifying user is loaded, so a message that was
            // never edited reports its author.
            get { return RifUtenteModifica != null ? RifUtenteModifica : RifUtenteCreazione; }
        }
        [NotMapped]
        public string AttachmentLink { get; set; }
        [NotMapped]
        public string PhoneCallString { get; set; }
        [NotMapped]
        public int Type { get; set; }

        /// <summary>Kind of the message's attachment: "PhoneCall" for a call of the phone system, whose Content holds new=;start=;end=.</summary>
        public string TicketDetailsTypeAttachment { get; set; }

        /// <summary>The name the ticket pages sort the messages by.</summary>
        [NotMapped]
        public DateTime InsertDate => DataCreazione;

        
    }

    public class SupportTicket : TabellaBase
    {
        public SupportTicket()
            : base()
        { }

        public int PhoneTicket { get; set; }

        [MaxLength(255)]
        public string Subject{ get; set; }
        public TicketState? Stato { get; set; }
        public TicketType? Tipo { get; set; }
        public TicketProduct? Product { get; set; }
        public TicketPriority? Priority { get; set; }
        [MaxLength(255)]
        public string PriorityMessage { get; set; }

        public DateTime DataCreazione { get; set; }
        /// <summary>The name callers use for DataCreazione.</summary>
        [NotMapped, Newtonsoft.Json.JsonIgnore]
        public DateTime Data { get => DataCreazione; set => DataCreazione = value; }
        [ForeignKey("RifUtenteCreazione")]
        public Guid? RifUtenteCreazione_Id { get; set; }
        public virtual LoginUser RifUtenteCreazione { get; set; }

        public DateTime? DataModifica { get; set; }
        [ForeignKey("RifUtenteModifica")]
        public Guid? RifUtenteModifica_Id { get; set; }
        public virtual LoginUser RifUtenteModifica { get; set; }

        /// <summary>
        /// Pairs this list with SupportTicketDetail.RifSupportTicket, so RifSupportTicket_Id is the
        /// only key joining messages to their ticket.
        /// </summary>
        [InverseProperty("RifSupportTicket")]
        public List<SupportTicketDetail> SupportTicketDetails { get; set; }


        [NotMapped]
        public DateTime UltimaModificaData
        {
            get { return DataModifica == null ? DataCreazione : DataModifica ?? DateTime.Now; }
        }
    }
}
