/*
 * Holds an admin message with a display window, and works out from the local clock whether the
 * message is currently shown.
 */
using System;
using System.ComponentModel.DataAnnotations;
using velsaVex.Models;

namespace velsaVex.Models
{
    public class AdminMessage : TabellaBase
    {
        public AdminMessage()
        {
            Id = Guid.NewGuid();
        }

        [MaxLength(100)]
        public string Title { get; set; }

        [MaxLength]
        public string DetailMessage { get; set; }

        public DateTime DateTimeFrom { get; set; }

        public DateTime DateTimeTo { get; set; }

        public Stato? Status { get; set; }

        public bool IsSystem { get; set; }

        public bool IsActive
        {
            get
            {
                var now = DateTime.Now;
                // A null Status is compared as the enum's default value.
                if (Status.GetValueOrDefault() == Stato.Cancellato) return false;
                if (now < DateTimeFrom) return false;
                // Both ends of the window are inclusive, and DateTime.Now is local time, so the
                // stored bounds are compared as local times.
                return now <= DateTimeTo;
            }
        }
    }
}
