/*
 * Gathers dashboard figures for a workgroup once, at construction: its offers, a value read from
 * IQuoteDbVersioning, and login statistics. Each source is a controller or DB object that is
 * disposed right after use. The offer figures are recomputed from the loaded list on each property
 * read.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using velsaVex.Controllers;
using System.Transactions;
using System;
using System.Linq;
using velsaVex.DAL;

namespace velsaVex.Models
{
    public class SystemInformation
    {
        public SystemInformation(Guid? workgroupId)
        {
            using (var offerController = new OffertaTestataController())
            {

                WorkgroupController w = new WorkgroupController();
                this.Offerte = offerController.GetOfferteByWorkgroup(workgroupId);
            }


            using (IQuoteDbVersioning dbA = new IQuoteDbVersioning())
            {
                DatabaseDimension = dbA.ReadStoredValue();
            }

            using (var c = new LoginStatisticController())
            {
                var result = c.GetAccessStatistics(workgroupId);

                // The statistics come back as a tuple read by position. Item1 goes to current
                // users, Item2 to daily connected users and Item3 to daily accesses.
                AccessiGiornalieri = result.Item3; ;
                UtentiCollegatiAttuali = result.Item1;
                UtentiGiornalieriCollegati = result.Item2;
            }

        }

        public List<OffertaTestaStatistics> Offerte { get; private set; }

        public string DatabaseDimension { get; private set; }
        public int UtentiCollegatiAttuali { get; private set; }
        public int UtentiGiornalieriCollegati { get; private set; }
        public int AccessiGiornalieri { get; private set; }

        public string ServerName
        {
            get
            {
                return Environment.MachineName;
            }
        }


        public int OfferNumber
        {
            get
            {
                // Counts distinct Codice values, so several versions of one offer count once. For
                // example, A v1, A v2 and B v1 give 2.
                return Offerte?.GroupBy(x => x.Codice).Count() ?? 0;
            }
        }
        public int OfferMaxVersion
        {
            get
            {
                // Max over nullable ints skips nulls and returns null for an empty list, which ??
                // turns into 0. A null Offerte also gives 0.
                return Offerte?.Max(x => x.Versione) ?? 0;
            }
        }
        public double OfferAverageVersion

        {
            get
            {
                // Averages each code's highest version: A v1, A v2 and B v1 give (2+1)/2 = 1.5. An
                // empty or null list gives 0.
                return Offerte?.GroupBy(x => x.Codice).Select(x => x.Max(y => y.Versione)).Average() ?? 0;
            }
        }


    }

    public class OffertaTestaStatistics
    {
        public Guid Id { get; set; }
        public string Codice { get; set; }
        public Nullable<int> Versione { get; set; }
        public string WorkgroupName { get; set; }
        public Guid? WorkgroupId { get; set; }

    }
}
