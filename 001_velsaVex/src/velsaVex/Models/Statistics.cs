/*
 * Wraps a list of offer statistics, created empty so a new instance never starts with a null list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace velsaVex.Models
{
    public class Statistics
    {
        public Statistics()
        {
            OfferStatistics = new List<OfferStatistics>();
         }

        public List<OfferStatistics> OfferStatistics { get; set; }
    }
}
