/*
 * Turns an XML string of risk records into a list of ColumnBinding values, one for each child of
 * the document's first node. Each record's child elements are matched by lowercased name against
 * names fetched from ResourceStrings.StringTable. The element's text is then copied into the
 * matching field, and numeric fields fall back to a fixed value when parsing fails. After its
 * elements are read, a record whose RiskNo is between 1 and 25 gets a RiskName from the same
 * string table. Every record is then appended in document order.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using System.Xml;

namespace velsaVex.DataExchange
{
	public partial class ProQuoteDataExchangeController : ApiController
	{
		/// <summary>
		/// Returns an empty list for an empty string. Any other text must be well-formed XML, or
		/// LoadXml throws, and that exception is not caught here.
		/// </summary>
		private List<ColumnBinding> ParseRecords(string xml)
		{
			List<ColumnBinding> marineRisks = new List<ColumnBinding>();
			if (xml == "")
			{
				return marineRisks;
			}
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, external resources such as DTDs or entity files referenced by the
			// input are not fetched while loading.
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(xml);
			// Each child of the document's first node is treated as one record.
			foreach (XmlElement childNode in xmlDocument.ChildNodes[0].ChildNodes)
			{
				ColumnBinding rapidMarineRisk = default(ColumnBinding);
				foreach (XmlNode childNode2 in childNode)
				{
					// Element names are lowercased before they are compared with the string-table
					// names. Elements that match none are ignored, and if an element repeats, the
					// last one read sets the field.
					string nodeName = childNode2.Name.ToLower();
					if (nodeName == ResourceStrings.StringTable.GetParameterName(1022963))
					{
						// Text is trimmed first, so " 42 " gives 42. Empty or non-numeric text
						// such as "12abc", or a value outside the Int64 range, throws and is
						// replaced by -1.
						try
						{
							rapidMarineRisk.Id = Convert.ToInt64(childNode2.InnerText.Trim());
						}
						catch (Exception)
						{
							rapidMarineRisk.Id = -1L;
						}
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1022970))
					{
						try
						{
							rapidMarineRisk.RiskNo = Convert.ToInt64(childNode2.InnerText.Trim());
						}
						catch (Exception)
						{
							rapidMarineRisk.RiskNo = -1L;
						}
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1022981))
					{
						try
						{
							rapidMarineRisk.TotalDutyFees = Convert.ToDouble(childNode2.InnerText.Trim());
						}
						catch (Exception)
						{
							rapidMarineRisk.TotalDutyFees = 0.0;
						}
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1023011))
					{
						// Text fields are stored trimmed, with no further checks on their content.
						rapidMarineRisk.CargoMarks = childNode2.InnerText.Trim();
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1023103))
					{
						rapidMarineRisk.Currency = childNode2.InnerText.Trim();
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1023120))
					{
						rapidMarineRisk.CargoOwners = childNode2.InnerText.Trim();
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1022996))
					{
						try
						{
							// Premium uses the same culture-dependent parse and 0.0 fallback as
							// TotalDutyFees.
							rapidMarineRisk.Premium = Convert.ToDouble(childNode2.InnerText.Trim());
						}
						catch (Exception)
						{
							rapidMarineRisk.Premium = 0.0;
						}
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1023154))
					{
						rapidMarineRisk.OriginalInvoiceRef = childNode2.InnerText.Trim();
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1023192))
					{
						rapidMarineRisk.OriginalPolicyNo = childNode2.InnerText.Trim();
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1023173))
					{
						rapidMarineRisk.PackageType = childNode2.InnerText.Trim();
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1023034))
					{
						rapidMarineRisk.ShipType = childNode2.InnerText.Trim();
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1023213))
					{
						rapidMarineRisk.Origin = childNode2.InnerText.Trim();
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1023057))
					{
						rapidMarineRisk.Destination = childNode2.InnerText.Trim();
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1023137))
					{
						rapidMarineRisk.Markup = childNode2.InnerText.Trim();
					}
					else if (nodeName == ResourceStrings.StringTable.GetParameterName(1023080))
					{
						// Uses the same -1 fallback as Id and RiskNo when the text is not a valid
						// Int64.
						try
						{
							rapidMarineRisk.DutyCalculationMode = Convert.ToInt64(childNode2.InnerText.Trim());
						}
						catch (Exception)
						{
							rapidMarineRisk.DutyCalculationMode = -1L;
						}
					}
				}
				// Only RiskNo values 1 through 25 name the risk. Any other value, including the -1
				// left by a failed parse, leaves RiskName untouched.
				switch (rapidMarineRisk.RiskNo)
				{
				case 1L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929295);
					break;
				case 2L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929221);
					break;
				case 3L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(917301);
					break;
				case 4L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929214);
					break;
				case 5L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929187);
					break;
				case 6L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929196);
					break;
				case 7L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929247);
					break;
				case 8L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929256);
					break;
				case 9L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929265);
					break;
				case 10L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929288);
					break;
				case 11L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929327);
					break;
				case 12L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929309);
					break;
				case 13L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929334);
					break;
				case 14L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929318);
					break;
				case 15L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929359);
					break;
				case 16L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929370);
					break;
				case 17L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929228);
					break;
				case 18L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929233);
					break;
				case 19L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929240);
					break;
				case 20L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929300);
					break;
				case 21L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929203);
					break;
				case 22L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929341);
					break;
				case 23L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929350);
					break;
				case 24L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(929274);
					break;
				case 25L:
					rapidMarineRisk.RiskName = ResourceStrings.StringTable.GetParameterName(965895);
					break;
				}
				// Records are added even when some fields failed to parse, so callers receive -1
				// or 0.0 markers in those fields rather than an error.
				marineRisks.Add(rapidMarineRisk);
			}
			return marineRisks;
		}
	}
}
