/*
 * Adds two things to an offer row: a deep similarity test and values used by reports. Similar
 * compares scalar fields, treating nulls as 0 (or 1 for quantity), and compares references by Id.
 * It then pairs up the connection lists, the property lists and, if asked, the child rows by
 * sorting both sides the same way and comparing item by item. It recurses into children. The
 * report properties pick one voltage connection and read two of its properties. The
 * Get…WithChildrens methods add up per-unit values times QuantitaEx over the whole child tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace velsaVex.Models
{
	public partial class OffertaRiga : CheckoutEnabledTable
	{
		/// <summary>
		/// Uses `ret &amp;&amp; ...` on every check, so the first mismatch skips all later
		/// comparisons, including the costly collection walks. CompareQuantity adds the quantity
		/// fields to the test. IncludeAccessories adds the child rows, compared recursively.
		/// </summary>
		public bool Similar(OffertaRiga CompareItem, bool CompareQuantity = false, bool IncludeAccessories = false)
		{
			if (CompareItem == null) return false;

			bool ret = true;

			ret = ret && Status == CompareItem.Status;
			ret = ret && RifIdOfferta_Id == CompareItem.RifIdOfferta_Id;
			ret = ret && Tipo == CompareItem.Tipo;
			ret = ret && Codice == CompareItem.Codice;
			ret = ret && Modello == CompareItem.Modello;
			ret = ret && DescrizBreve == CompareItem.DescrizBreve;
			ret = ret && DescrizCompleta == CompareItem.DescrizCompleta;
			// Coalescing to 0 makes a null amount equal to an explicit 0. For example,
			// ImportoAcquisto null on one row and 0 on the other still matches.
			ret = ret && (ImportoAcquisto ?? 0) == (CompareItem.ImportoAcquisto ?? 0);
			ret = ret && (ImportoListino ?? 0) == (CompareItem.ImportoListino ?? 0);
			ret = ret && CalcType == CompareItem.CalcType;
			ret = ret && (Sconto1 ?? 0) == (CompareItem.Sconto1 ?? 0);
			ret = ret && (Sconto2 ?? 0) == (CompareItem.Sconto2 ?? 0);
			ret = ret && (Sconto3 ?? 0) == (CompareItem.Sconto3 ?? 0);
			ret = ret && (Maggiorazione1 ?? 0) == (CompareItem.Maggiorazione1 ?? 0);
			ret = ret && (Maggiorazione2 ?? 0) == (CompareItem.Maggiorazione2 ?? 0);
			ret = ret && (Maggiorazione3 ?? 0) == (CompareItem.Maggiorazione3 ?? 0);
			ret = ret && (ImportoUnitario ?? 0) == (CompareItem.ImportoUnitario ?? 0);
			ret = ret && (Arrotondamento ?? 0) == (CompareItem.Arrotondamento ?? 0);
			ret = ret && (BaseQuantity ?? 0) == (CompareItem.BaseQuantity ?? 0);
			// Compared by Id through `?.`, so two rows that both lack a BaseUnit count as equal.
			ret = ret && BaseUnit?.Id == CompareItem.BaseUnit?.Id;

			if (CompareQuantity)
			{
				// A null quantity is read as 1, so null and 1 match, while null and 0 do not.
				ret = ret && (Quantita ?? 1) == (CompareItem.Quantita ?? 1);
				ret = ret && (QuantitaAggiuntivaAccessori ?? 0) == (CompareItem.QuantitaAggiuntivaAccessori ?? 0);
			}

			ret = ret && (Peso ?? 0) == (CompareItem.Peso ?? 0);
			ret = ret && (Volume ?? 0) == (CompareItem.Volume ?? 0);
			ret = ret && (Larghezza ?? 0) == (CompareItem.Larghezza ?? 0);
			ret = ret && (Altezza ?? 0) == (CompareItem.Altezza ?? 0);
			ret = ret && (Profondita ?? 0) == (CompareItem.Profondita ?? 0);
			ret = ret && (KwGas ?? 0) == (CompareItem.KwGas ?? 0);
			ret = ret && (KwElettrico ?? 0) == (CompareItem.KwElettrico ?? 0);
			ret = ret && (KwVapore ?? 0) == (CompareItem.KwVapore ?? 0);
			ret = ret && (KwRefrigerante ?? 0) == (CompareItem.KwRefrigerante ?? 0);
			ret = ret && Filephoto == CompareItem.Filephoto;
			ret = ret && OverridenCadBlock == CompareItem.OverridenCadBlock;
			ret = ret && OverridenRevitBlock == CompareItem.OverridenRevitBlock;
			ret = ret && FileDwgProgetto == CompareItem.FileDwgProgetto;
			ret = ret && FileRvtProgetto == CompareItem.FileRvtProgetto;
			ret = ret && Filetechnics == CompareItem.Filetechnics;
			ret = ret && FiletechnicsOverride == CompareItem.FiletechnicsOverride;
			ret = ret && Annotazioni == CompareItem.Annotazioni;
			ret = ret && CodiceRichiestaSpeciale == CompareItem.CodiceRichiestaSpeciale;
			ret = ret && Infoimporto == CompareItem.Infoimporto;
			ret = ret && (MaggiorazioneArticoloSpeciale ?? 0) == (CompareItem.MaggiorazioneArticoloSpeciale ?? 0);
			ret = ret && (PesoImballo ?? 0) == (CompareItem.PesoImballo ?? 0);
			ret = ret && (VolumeImballo ?? 0) == (CompareItem.VolumeImballo ?? 0);
			ret = ret && (LarghezzaImballo ?? 0) == (CompareItem.LarghezzaImballo ?? 0);
			ret = ret && (AltezzaImballo ?? 0) == (CompareItem.AltezzaImballo ?? 0);
			ret = ret && (ProfonditaImballo ?? 0) == (CompareItem.ProfonditaImballo ?? 0);
			ret = ret && CodPnc == CompareItem.CodPnc;
			ret = ret && (CaloreLatente ?? 0) == (CompareItem.CaloreLatente ?? 0);
			ret = ret && (CaloreSensibile ?? 0) == (CompareItem.CaloreSensibile ?? 0);
			// Related entities are compared by Id rather than by reference, so separately loaded
			// copies of the same record still match.
			ret = ret && RifIdOfferta?.Id == CompareItem.RifIdOfferta?.Id;
			ret = ret && RifArticolo?.Id == CompareItem.RifArticolo?.Id;
			ret = ret && RifFornitore?.Id == CompareItem.RifFornitore?.Id;
			ret = ret && DescrizBreve_Informazione?.Id == CompareItem.DescrizBreve_Informazione?.Id;
			ret = ret && RifIdListino?.Id == CompareItem.RifIdListino?.Id;
			ret = ret && RifIdListinoCosto?.Id == CompareItem.RifIdListinoCosto?.Id;

			// Parent is compared only when both rows are IsArticolo. In every other combination
			// the parent is ignored.
			if (IsArticolo)
			{
				if (CompareItem.IsArticolo)
				{
					ret = ret && Parent?.Id == CompareItem.Parent?.Id;
				}
			}

			if (ret)
			{
				// Checked only if at least one side has connections. Two null or empty lists pass.
				// A null list against a non-empty one fails in the outer else branch.
				if (Allacciamenti != null && Allacciamenti.Any() == true ||
					CompareItem.Allacciamenti != null && CompareItem.Allacciamenti.Any() == true)
				{
					if (Allacciamenti != null && CompareItem.Allacciamenti != null)
					{
						if (Allacciamenti.Count() == CompareItem.Allacciamenti.Count())
						{
							// Both lists are sorted by InternoEsterno and then by connection code,
							// so storage order does not matter. Items are then compared by
							// position, one against one.
							var MyAllacciamenti = Allacciamenti.OrderBy(p => p.InternoEsterno).ThenBy(p => p.Allacciamento?.Codice).ToList();
							var CompareAllacciamenti = CompareItem.Allacciamenti.OrderBy(p => p.InternoEsterno).ThenBy(p => p.Allacciamento?.Codice).ToList();

							if (MyAllacciamenti.Count() == CompareAllacciamenti.Count())
							{
								int i = 0;
								foreach (var current in MyAllacciamenti)
								{
									if (!current.Similar(CompareAllacciamenti[i]))
									{
										ret = false;
										break;
									}

									i++;
								}
							}
							else
							{
								ret = false;
							}
						}
						else
						{
							ret = false;
						}
					}
					else
					{
						ret = false;
					}
				}
			}


			if (ret)
			{
				// This test fires whenever either list is non-null, even if it is empty. So a null
				// Proprieta against an empty list makes the rows differ, which is stricter than
				// the connection check.
				if (Proprieta != null || CompareItem.Proprieta != null)
				{
					if (Proprieta != null && CompareItem.Proprieta != null)
					{
						if (Proprieta.Count() == CompareItem.Proprieta.Count())
						{
							// Ordering by Id lets the items be compared by position. Items with
							// equal Ids keep their original relative order.
							var MyProperties = Proprieta.OrderBy(p => p.Id).ToList();
							var CompareProperties = CompareItem.Proprieta.OrderBy(p => p.Id).ToList();

							if (MyProperties.Count() == CompareProperties.Count())
							{
								int i = 0;
								foreach (var current in MyProperties)
								{
									if (!current.Similar(CompareProperties[i]))
									{
										ret = false;
										break;
									}

									i++;
								}
							}
							else
							{
								ret = false;
							}
						}
						else
						{
							ret = false;
						}
					}
					else
					{
						ret = false;
					}
				}
			}

			// Runs only when IncludeAccessories is set. Each child is compared with quantities and
			// its own children, so the whole subtree must match.
			if (ret && IncludeAccessories)
			{
				if (Childrens != null && Childrens.Count() > 0)
				{
					// A null child list on CompareItem counts as zero children. It can only match
					// when this row has none either, which is handled in the else branch.
					if (Childrens.Count() == (CompareItem.Childrens?.Count() ?? 0))
					{
						// Children are paired by Codice order. OrderBy is stable, so rows with the
						// same Codice keep their original relative order.
						var MyChildrens = Childrens.OrderBy(p => p.Codice).ToList();
						var CompareChildrens = CompareItem.Childrens.OrderBy(p => p.Codice).ToList();

						int i = 0;
						foreach (var current in MyChildrens)
						{
							if (!current.Similar(CompareChildrens[i], true, true))
							{
								ret = false;
								break;
							}

							i++;
						}
					}
					else
					{
						ret = false;
					}
				}
				else
				{
					//se questo oggetto non ha bambini e l'altro oggetto ne ha, in quel caso devono essere diversi
					if ((CompareItem.Childrens?.Count() ?? 0) > 0)
					{
						ret = false;
					}
				}
			}

			return ret;
		}



		/// <summary>
		/// Builds "first ~ second" from two properties of the selected power-supply connection,
		/// found by InternalName. For example, values "A" and "B" give "A ~ B". If only the first
		/// exists, the result is "A". If only the second exists, concatenating onto null gives " ~
		/// B". The result is null when there is no such connection or it has no property list.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public string PowerSupplyForReport
		{
			get
			{
				if (this.AllacciamentoWithPowerSupply != null)
				{
					if (this.AllacciamentoWithPowerSupply.Proprieta != null)
					{
						var current1 = this.AllacciamentoWithPowerSupply.Proprieta.Where(p => p.Proprieta.InternalName == "0370566").FirstOrDefault();
						var current2 = this.AllacciamentoWithPowerSupply.Proprieta.Where(p => p.Proprieta.InternalName == "0370568").FirstOrDefault();

						string codV = current1?.Value?.ToString();

						if (current2 != null)
						{
							if (current2.Value != null)
							{
								// The separator and second value are added only when the second
								// value's text is non-empty.
								if (string.IsNullOrEmpty(current2.Value.ToString()) == false)
								{
									codV += " ~ " + current2?.Value?.ToString();
								}
							}
						}

						return codV;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Mirrors PowerSupplyForReport, but uses each property's unit Sigla instead of its value.
		/// It starts from an empty string, so it returns "" rather than null when neither property
		/// has a unit.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public string PowerSupplyForReportMeasures
		{
			get
			{
				if (this.AllacciamentoWithPowerSupply != null)
				{
					if (this.AllacciamentoWithPowerSupply.Proprieta != null)
					{
						var current1 = this.AllacciamentoWithPowerSupply.Proprieta.Where(p => p.Proprieta.InternalName == "0370566").FirstOrDefault();
						var current2 = this.AllacciamentoWithPowerSupply.Proprieta.Where(p => p.Proprieta.InternalName == "0370568").FirstOrDefault();

						string codV = "";

						if (current1 != null)
						{
							if (current1.Proprieta != null)
							{
								if (current1.Proprieta.Um != null)
								{
									codV = current1.Proprieta.Um.Sigla;
								}
							}
						}

						if (current2 != null)
						{
							if (current2.Proprieta != null)
							{
								if (current2.Proprieta.Um != null)
								{
									codV += " ~ " + current2.Proprieta.Um.Sigla;
								}
							}
						}

						return codV;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Returns the first connection whose type code matches the voltage type and whose own code
		/// is one of the three listed codes, or null if none does. Both report properties above
		/// depend on this choice.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public AllacciamentoRigaOfferta AllacciamentoWithPowerSupply
		{
			get
			{
				if (this.Allacciamenti != null)
				{
					var VoltageAllacciamenti = this.Allacciamenti.Where(p => p.Allacciamento.Type.Codice == "0370567").ToList();
					if (VoltageAllacciamenti != null)
					{
						if (VoltageAllacciamenti.Count > 0)
						{
							var currentAll = VoltageAllacciamenti.Where(p => p.Allacciamento.Codice == "620001" || p.Allacciamento.Codice == "620002" || p.Allacciamento.Codice == "620004").FirstOrDefault();
							if (currentAll != null)
							{
								return currentAll;
							}
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// NotMapped keeps Entity Framework from mapping this to a column. The value lives only in
		/// the backing field filetechnicsTemporaryText for the object's lifetime.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public string FiletechnicsTemporary
		{
			get
			{
				return filetechnicsTemporaryText;
			}

			set
			{
				filetechnicsTemporaryText = value;
			}
		}

		/// <summary>
		/// FiletechnicsOverride takes priority, for example "x.pdf" gives "/data/imgs/x.pdf".
		/// Otherwise Filetechnics is placed under the article's LibraryFolder, but only when both
		/// RifArticolo and its RifBrand are set. Otherwise the result is null.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public string FiletechnicsRelativePath
		{
			get
			{
				if (string.IsNullOrEmpty(FiletechnicsOverride) == false)
				{
					return "/data/imgs/" + FiletechnicsOverride;
				}
				else if (string.IsNullOrEmpty(Filetechnics) == false && this.RifArticolo != null && this.RifArticolo.RifBrand != null)
				{
					return "/data/imgs/articoli/products/" + RifArticolo.LibraryFolder + "/" + Filetechnics;
				}

				return null;
			}
		}
		/// <summary>
		/// Walks up the Parent chain and returns the Posizione of the nearest ancestor whose type
		/// is Area. The row itself is never checked. Returns null if the top is reached with no
		/// Area.
		/// </summary>
		public string GetPosizioneZona()
		{
			if (this.Parent == null) return null;

			if (this.Parent.TipoRigaGenerico == RowType.Area)
			{
				return Parent.Posizione;
			}
			else
			{
				return Parent.GetPosizioneZona();
			}
		}

		/// <summary>
		/// Per-row weight is the packaging weight times QuantitaEx, with nulls read as 0. For
		/// example, 2.5 × 4 gives 10. Rows that are alternative or optional, existing, or
		/// zone/note/configuration contribute 0 themselves.
		/// </summary>
		public double GetTotalePesoImballoWithChildrens()
		{
			double totale = 0;

			if (IsAlternativoOrOpzionale == false)
			{
				if (IsEsistente == false)
				{
					if (IsZonaOrNotaOrConfigurazione == false)
					{
						totale = UC_PesoImballo.GetValueOrDefault() * QuantitaEx.GetValueOrDefault();
					}
				}
			}


			// Children are added even when this row was excluded, so an excluded parent's
			// descendants still count.
			if (this.Childrens != null)
			{
				foreach (var current in this.Childrens)
				{
					totale += current.GetTotalePesoImballoWithChildrens();
				}
			}

			return totale;
		}

		/// <summary>
		/// Same recursion and exclusions as the packaging weight total, applied to UC_KwGas.
		/// </summary>
		public double GetTotaleGasWithChildrens()
		{
			double totale = 0;

			if (IsAlternativoOrOpzionale == false)
			{
				if (IsEsistente == false)
				{
					if (IsZonaOrNotaOrConfigurazione == false)
					{
						totale = UC_KwGas.GetValueOrDefault() * QuantitaEx.GetValueOrDefault();
					}
				}
			}


			if (this.Childrens != null)
			{
				foreach (var current in this.Childrens)
				{
					totale += current.GetTotaleGasWithChildrens();
				}
			}

			return totale;
		}

		/// <summary>
		/// Same recursion and exclusions as the packaging weight total, applied to UC_KwVapore.
		/// </summary>
		public double GetTotaleVaporeWithChildrens()
		{
			double totale = 0;

			if (IsAlternativoOrOpzionale == false)
			{
				if (IsEsistente == false)
				{
					if (IsZonaOrNotaOrConfigurazione == false)
					{
						totale = (UC_KwVapore.GetValueOrDefault()) * QuantitaEx.GetValueOrDefault();
					}
				}
			}


			if (this.Childrens != null)
			{
				foreach (var current in this.Childrens)
				{
					totale += current.GetTotaleVaporeWithChildrens();
				}
			}

			return totale;
		}
	}
}
