/*
 * Plain data models for offer statistics. OfferStatistics holds totals, per-brand figures and a
 * list of checkout sessions, and derives margin, version count and total checkout time from them.
 * StatisticHistory turns a checkout list into XML and back with XmlSerializer, so the list can be
 * kept as one string. ObjQuery carries a query text with an optional tag filter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace velsaVex.Models
{
	public class OfferStatistics
	{

        /// <summary>
        /// Both lists start empty, so callers can add items without a null check.
        /// </summary>
        public OfferStatistics()
        {
            OfferCheckouts = new List<StatisticCheckout>();
            OfferBrandStatistics = new List<StatisticForBrand>();
        }

        public string OfferCode { get; set; }

        public bool IsOfferCheckoutsCertified { get; set; }

        public List<StatisticCheckout> OfferCheckouts { get; set; }
        public List<StatisticForBrand> OfferBrandStatistics { get; set; }

        public int RevisionCount { get; set; }
		public int ItemsCount { get; set; }
		public int RowsCount { get; set; }

		public string CurrencyName { get; set; }
		public double TotalSell { get; set; }
		public double TotalCost { get; set; }
		public double TotalMargin
		{
			get { return TotalSell - TotalCost; }
		}
		/// <summary>
		/// Margin is a fraction, not a percent: a sell of 200 and a cost of 150 give 50 / 200 =
		/// 0.25. A TotalSell of zero gives NaN or infinity, because double division does not throw.
		/// </summary>
		public double MarginPercentage
		{
			get
			{
				return TotalMargin / TotalSell;
			}
		}
		public int VersionCount
		{
			get { return this.OfferCheckouts?.Count() ?? 0; }
		}
		/// <summary>
		/// Sums the duration of every session. Sessions that are still open count up to the current
		/// time, so the value changes between reads.
		/// </summary>
		public TimeSpan TotalTimeCheckout
		{
			get
			{
				TimeSpan total = new TimeSpan(0);
                foreach (var item in this.OfferCheckouts)
                {
					total = total.Add(item.TimeCheckout);
				}
				return total;
			}
		}
	}

	public class StatisticCheckout
	{
		public StatisticCheckout()
		{
		}
		public int VersionNumber { get; set; }
		public TimeSpan TimeCheckout
		{
			get
			{
				// A session with no check-in yet is measured up to now. Checked out at 09:00 and
				// read at 10:30, it gives 1.5 hours.
				DateTime checkInOrNow = CheckInDate ?? DateTime.Now;
				return checkInOrNow.Subtract(CheckOutDate);
			}
		}
		public string UserLogName { get; set; }

		public DateTime? CheckInDate { get; set; }
		public DateTime CheckOutDate { get; set; }
	}

	public class StatisticForBrand
	{
        public StatisticForBrand()
        {

        }

		public string BrandName { get; set; }
		public double TotalSell { get; set; }
		public double TotalCost { get; set; }

		public double TotalMargin
		{
			get { return TotalSell - TotalCost; }
		}
		public double MarginPercentage
		{
			get
			{
				return TotalMargin / TotalSell;
			}
		}
		public string CurrencyName { get; set; }
	}

	public class StatisticHistory
	{
        public StatisticHistory()
        {
			History = new List<StatisticCheckout>();
		}
		/// <summary>
		/// Null or empty input gives an empty list. Otherwise XmlSerializer builds a separate
		/// instance through the parameterless constructor, and only its History is copied here.
		/// </summary>
		public StatisticHistory(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				History = new List<StatisticCheckout>();
				return;
			}
			XmlSerializer serializer = new XmlSerializer(typeof(StatisticHistory));
			using (StringReader reader = new StringReader(xml))
			{
				StatisticHistory deserialized = (StatisticHistory)serializer.Deserialize(reader);
				History = deserialized.History;
			}
		}
		public List<StatisticCheckout> History { get; set; }
		/// <summary>
		/// The output has the shape that the string constructor reads back.
		/// </summary>
		public string Serialize()
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(StatisticHistory));
			StringWriter stringWriter = new StringWriter();
			try
			{
				xmlSerializer.Serialize(stringWriter, this);
                return stringWriter.ToString();
			}
			finally
			{
				if (stringWriter != null)
				{
					((IDisposable)stringWriter).Dispose();
				}
			}
		}
	}

	public class ObjQuery
	{
        public ObjQuery()
        {
            
        }

		public string Query { get; set; }
		public List<Guid> TagList { get; set; }
		public bool FilterOnTag { get; set; }
	}
}
