/*
 * Data holder pairing Brand and Sign strings under a Guid identifier.
 */
using System;

namespace velsaVex.DataExchange
{
    public class BrandSign
    {
        public Guid Id { get; set; }
        public string Brand { get; set; }
        public string Sign { get; set; }
    }
}
