/*
 * Carries the criteria for an offer query for one user: visibility and template flags, an optional
 * update date, paging, sort field and direction, chosen fields, filter text and custom property
 * ids. It also carries the results back to the caller through OutOffers and OutTotalResults.
 */
using System;
using System.Collections.Generic;

namespace velsaVex.Models
{
    public class OfferFilter        
    {
        public OfferFilter()
        {

        }

        public Guid UserId { get; set; }
        public bool ShowHiddenOffers { get; set; } = false;
        public DateTime? LastUpdateDate { get; set; } = null;
        public bool ShowOnlyClosed { get; set; } = false;
        public bool ShowTemplates { get; set; } = false;
        public bool ShowCurrentCheckouts { get; set; } = false;

        public int Skip { get; set; } = 0;
        public bool GetAllResults { get; set; } = false;
        public string Sort { get; set; } = null;
        public bool SortAscending { get; set; } = false;

        public List<string> FieldList { get; set; } = null;
        public string Filter { get; set; } = null;

        /// <summary>
        /// Unlike the criteria above, these have no initializer, so OutOffers starts as null until
        /// a query fills it.
        /// </summary>
        public List<OffertaTestata> OutOffers { get; set; }
        public int OutTotalResults { get; set; }

        public string FilterQuery { get; set; } = null;

        public List<Guid> CustomPropertyIds { get; set; } = null;
    }
}
