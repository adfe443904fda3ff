/*
 * Adds computed, unmapped properties and copy logic to an offer row. The properties map the row's
 * Tipo to a general kind and to yes/no tests through RowTypeExtensions, build file paths from the
 * linked article's library folder, derive quantities and margin percentages, and find the
 * enclosing area by walking up Parent. Clone starts from a shallow memberwise copy and gives it a
 * new Id, its source references, an optional destination header and its own child lists, each
 * pointing back at the copy. Two private methods set a project drawing file on a row and push it
 * down to the matching rows of the same offer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Linq;

namespace velsaVex.Models
{
	public partial class OffertaRiga : CheckoutEnabledTable
	{
		/// <summary>
		/// Folds every special, optional, alternative, existing and adding-cost variant into its
		/// base kind; for example Shelf_Optional_Special gives Shelf. Any other value comes back
		/// unchanged, and a null Tipo gives Unknown.
		/// </summary>
		[NotMapped]
		public RowType TipoRigaGenerico
		{
			get
			{
				RowType? tipo = this?.Tipo;
				if (tipo.HasValue)
				{
					switch (tipo.GetValueOrDefault())
					{
						case RowType.Accessory_Special:
						case RowType.Accessory_Optional:
						case RowType.Accessory_Alternative:
						case RowType.Accessory_Existing:
						case RowType.Accessory_Optional_Special:
						case RowType.Accessory_Alternative_Special:
						case RowType.Accessory_AddingCost:
							return RowType.Accessory;
						case RowType.Item_Existing:
						case RowType.Item_Alternative:
						case RowType.Item_Alternative_Special:
						case RowType.Item_Optional:
						case RowType.Item_Optional_Special:
						case RowType.Item_Special:
							return RowType.Item;
						case RowType.Shelf_Special:
						case RowType.Shelf_Optional:
						case RowType.Shelf_Alternative:
						case RowType.Shelf_Existing:
						case RowType.Shelf_Optional_Special:
						case RowType.Shelf_Alternative_Special:
							return RowType.Shelf;
					}
				}
				return this?.Tipo ?? RowType.Unknown;
			}
		}

		[NotMapped]
		public bool IsZonaOrNotaOrConfigurazione
		{
			get
			{
				RowType? tipo = Tipo;
				RowType rowType = RowType.Area;
				// For a null Tipo, GetValueOrDefault yields the enum's default value, so the
				// HasValue test keeps a null Tipo from matching. The result is true only for Area,
				// Note or Configuration.
				if (!(tipo.GetValueOrDefault() == rowType & tipo.HasValue))
				{
					tipo = Tipo;
					rowType = RowType.Note;
					if (!(tipo.GetValueOrDefault() == rowType & tipo.HasValue))
					{
						tipo = Tipo;
						rowType = RowType.Configuration;
						return tipo.GetValueOrDefault() == rowType & tipo.HasValue;
					}
				}
				return true;
			}
		}

		[NotMapped]
		public bool IsZonaOrConfigurazione
		{
			get
			{
				RowType? tipo = Tipo;
				RowType rowType = RowType.Area;
				if (!(tipo.GetValueOrDefault() == rowType & tipo.HasValue))
				{
					tipo = Tipo;
					rowType = RowType.Configuration;
					return tipo.GetValueOrDefault() == rowType & tipo.HasValue;
				}
				return true;
			}
		}

		[NotMapped]
		public bool IsZonaOrNota
		{
			get
			{
				RowType? tipo = Tipo;
				RowType rowType = RowType.Area;
				if (!(tipo.GetValueOrDefault() == rowType & tipo.HasValue))
				{
					tipo = Tipo;
					rowType = RowType.Note;
					return tipo.GetValueOrDefault() == rowType & tipo.HasValue;
				}
				return true;
			}
		}

		[NotMapped]
		public bool IsZonaAlternativa
		{
			get
			{
				RowType? tipo = Tipo;
				RowType rowType = RowType.Area;
				if (!(tipo.GetValueOrDefault() == rowType & tipo.HasValue))
				{
					return false;
				}
				// Applies only to Area rows. All is true for an empty child list, while a null
				// list gives false.
				return Childrens?.All(PropertyFilters.Instance.IsAlternativeOrZone) ?? false;
			}
		}

		[NotMapped]
		public bool IsArticoloOrScaffale
		{
			get
			{
				// The RowTypeExtensions helpers return nullable bools, and GetValueOrDefault
				// treats a null result as false.
				if (!RowTypeExtensions.IsArticle(Tipo).GetValueOrDefault())
				{
					return RowTypeExtensions.IsShelf(Tipo).GetValueOrDefault();
				}
				return true;
			}
		}

		[NotMapped]
		public bool IsEsistente => RowTypeExtensions.IsExisting(Tipo).GetValueOrDefault();

		[NotMapped]
		public bool IsCostoAggiuntivo => RowTypeExtensions.IsAddingCost(Tipo).GetValueOrDefault();

        [NotMapped]
        public bool IsNota => Tipo == RowType.Note;

        [NotMapped]
		public bool IsAlternativoOrOpzionale
		{
			get
			{
				if (!RowTypeExtensions.IsAlternative(Tipo).GetValueOrDefault())
				{
					return RowTypeExtensions.IsOptional(Tipo).GetValueOrDefault();
				}
				return true;
			}
		}

		[NotMapped]
		public bool IsAlternativo => RowTypeExtensions.IsAlternative(Tipo).GetValueOrDefault();

		[NotMapped]
		public bool IsOpzionale => RowTypeExtensions.IsOptional(Tipo).GetValueOrDefault();

		[NotMapped]
		public bool IsArticoloOrAccessorio
		{
			get
			{
				if (!IsArticolo)
				{
					return IsAccessorio;
				}
				return true;
			}
		}

		[NotMapped]
		public bool IsAccessorio => RowTypeExtensions.IsAccessory(Tipo).GetValueOrDefault();

		[NotMapped]
		public bool IsSpeciale => RowTypeExtensions.IsSpecial(Tipo).GetValueOrDefault();

		[NotMapped]
		public bool IsArticolo => RowTypeExtensions.IsArticle(Tipo).GetValueOrDefault();

		[NotMapped]
		public string FilephotoWithPath
		{
			get
			{
				if (RifArticolo != null)
				{
					// No separator is inserted, so the folder value must already end with one. The
					// property is empty when no article is linked.
					return string.Format("{0}{1}", RifArticolo.LibraryFolder, Filephoto);
				}
				return "";
			}
		}

		[NotMapped]
		public string FiletechnicsWithPath
		{
			get
			{
				// The offer's language short description is used, falling back to "IT".
				// GetFileName drops any directory part, so folder "lib/", language "EN" and
				// "a/b.pdf" give "lib/EN/b.pdf".
				string text = "IT";
				if (RifIdOfferta != null && RifIdOfferta.RifLanguage != null)
				{
					text = RifIdOfferta.RifLanguage.DescrizioneBreve;
				}
				if (RifArticolo != null)
				{
					return string.Format("{0}{1}/{2}", RifArticolo.LibraryFolder, text, Path.GetFileName(Filetechnics));
				}
				return "";
			}
		}

		[NotMapped]
		public int? QuantitaEx
		{
			get
			{
				// Non-accessory rows return Quantita as is. An accessory is scaled by its parent's
				// quantity, so 2 per parent, a parent of 3 and 1 extra give 7. A null parent
				// quantity makes the result null.
				if (!IsAccessorio)
				{
					return Quantita;
				}
				if (!Quantita.HasValue || Parent == null)
				{
					return null;
				}
				return Quantita * Parent.Quantita + QuantitaAggiuntivaAccessori.GetValueOrDefault();
			}
		}

		/// <summary>
		/// A null QuantitaEx counts as 0 and BaseQuantity defaults to 1, so 7 with a base of 0.5
		/// gives 3.5.
		/// </summary>
		[NotMapped]
		public double? QuantitaExBase => QuantitaEx.GetValueOrDefault() * (BaseQuantity ?? 1.0);

		[NotMapped]
		public double? MargineVendita
		{
			get
			{
				// Areas and configurations divide cost by ImportoTotale, and other rows divide it
				// by ImportoUnitario. A zero or null divisor gives null. Cost 60 against 80 gives
				// (1 - 0.75) * 100 = 25.
				if (!IsZonaOrConfigurazione)
				{
					if (ImportoUnitario.GetValueOrDefault() == 0.0)
					{
						return null;
					}
					return (1.0 - TotaleCosto.GetValueOrDefault() / ImportoUnitario.Value) * 100.0;
				}
				if (ImportoTotale.GetValueOrDefault() == 0.0)
				{
					return null;
				}
				return (1.0 - TotaleCosto.GetValueOrDefault() / ImportoTotale.Value) * 100.0;
			}
		}

		[NotMapped]
		public double? MargineReportVal
		{
			get
			{
				double? importoTotale = ImportoTotale;
				double? totaleCosto = TotaleCosto;
				// This is an absolute difference with nulls counted as 0, so it is never null.
				return importoTotale.GetValueOrDefault() - totaleCosto.GetValueOrDefault();
			}
		}

		[NotMapped]
		public double? MargineReport
		{
			get
			{
				double? importoTotale = ImportoTotale;
				// Uses the same percentage as the area branch of MargineVendita, but for every row
				// kind.
				if (importoTotale.GetValueOrDefault() != 0.0 && importoTotale.HasValue)
				{
					return (1.0 - TotaleCosto.GetValueOrDefault() / ImportoTotale.Value) * 100.0;
				}
				return null;
			}
		}

		[NotMapped]
		public OffertaRiga ZonaAppartenenza
		{
			get
			{
				// Climbs from the parent, not from the row itself, and returns the first Area
				// found, or null. A row that names itself as its own parent ends the walk with
				// null instead of looping.
				OffertaRiga offertaRiga = Parent;
				while (offertaRiga != null && offertaRiga.Tipo != RowType.Area)
				{
					Guid id = offertaRiga.Id;
					Guid? id2 = offertaRiga.Parent?.Id;
					if (id != id2)
					{
						offertaRiga = offertaRiga.Parent;
						continue;
					}
					offertaRiga = null;
				}
				return offertaRiga;
			}
		}

		public OffertaRiga Clone(OffertaTestata DestinationOffertaTestata = null, bool CloneCadHandle = true)
		{
			OffertaRiga offertaRiga = new OffertaRiga();
			// The copy is shallow, so each reference is shared with the source until it is
			// replaced below.
			offertaRiga = (OffertaRiga)MemberwiseClone();
			// The source ids are read before Id is overwritten, and SourceRow would otherwise
			// record the new id.
			offertaRiga.SourceOffer = RifIdOfferta?.Id;
			offertaRiga.SourceRow = Id;
			offertaRiga.Id = Guid.NewGuid();
			if (DestinationOffertaTestata != null)
			{
				offertaRiga.RifIdOfferta = DestinationOffertaTestata;
				offertaRiga.RifIdOfferta_Id = offertaRiga.RifIdOfferta?.Id;
			}
			// Parsed locations are kept only when the copy's offer has status Preferito.
			if (offertaRiga.RifIdOfferta != null && offertaRiga.RifIdOfferta.Status != Stato.Preferito)
			{
				offertaRiga.LocationsParse = null;
			}
			// When the destination has a main project attachment, the copy takes the file name of
			// its primary one.
			if (DestinationOffertaTestata?.Allegati != null && DestinationOffertaTestata.Allegati.Count(PropertyFilters.Instance.IsMainProjectAttachment) > 0)
			{
				offertaRiga.FileDwgProgetto = DestinationOffertaTestata.Allegati.FirstOrDefault(PropertyFilters.Instance.IsPrimaryProjectAttachment).Filename;
			}
			if (DestinationOffertaTestata?.Allegati != null && DestinationOffertaTestata.Allegati.Count(PropertyFilters.Instance.IsRevitMainProjectAttachment) > 0)
			{
				offertaRiga.FileRvtProgetto = DestinationOffertaTestata.Allegati.FirstOrDefault(PropertyFilters.Instance.IsRevitPrimaryAttachment).Filename;
			}
			if (Allacciamenti != null)
			{
				offertaRiga.Allacciamenti = new List<AllacciamentoRigaOfferta>();
				foreach (AllacciamentoRigaOfferta item in Allacciamenti.ToList())
				{
					// Each connection is cloned and pointed at the copy, so the two rows share no
					// connection objects.
					AllacciamentoRigaOfferta allacciamentoRigaOfferta = item.Clone(CloneCadHandle);
					allacciamentoRigaOfferta.RigaOfferta = offertaRiga;
					offertaRiga.Allacciamenti.Add(allacciamentoRigaOfferta);
				}
			}
			if (CadHandles != null)
			{
				offertaRiga.CadHandles = new List<CadHandleRigaOfferta>();
				// When CloneCadHandle is false, the copy gets an empty list instead of sharing the
				// source's handles.
				if (CloneCadHandle)
				{
					foreach (CadHandleRigaOfferta cadHandle in CadHandles.ToList())
					{
						CadHandleRigaOfferta cadHandleRigaOfferta = cadHandle.Clone();
						cadHandleRigaOfferta.RigaOfferta = offertaRiga;
						offertaRiga.CadHandles.Add(cadHandleRigaOfferta);
					}
				}
			}
			if (Proprieta != null)
			{
				offertaRiga.Proprieta = new List<ProprietaIstanzaRigaOfferta>();
				foreach (ProprietaIstanzaRigaOfferta proprietaRiga in Proprieta.ToList())
				{
					ProprietaIstanzaRigaOfferta proprietaIstanzaRigaOfferta = proprietaRiga.Clone();
					proprietaIstanzaRigaOfferta.RigaOfferta = offertaRiga;
					offertaRiga.Proprieta.Add(proprietaIstanzaRigaOfferta);
				}
			}
			if (RifScaffaleIstanza != null)
			{
				// This sorts the source's shelf elements in place before they are cloned.
				RifScaffaleIstanza.OrdinaElementiPerNext();
				offertaRiga.RifScaffaleIstanza = RifScaffaleIstanza.Clone();
			}
			if (RifLinguaDescrizioneBreve != null)
			{
				// Language and unit references are shared, not cloned, and each _Id is set to
				// match its reference.
				offertaRiga.RifLinguaDescrizioneBreve = RifLinguaDescrizioneBreve;
				Lingua rifLinguaDescrizioneBreve = offertaRiga.RifLinguaDescrizioneBreve;
				offertaRiga.RifLinguaDescrizioneBreve_Id = ((rifLinguaDescrizioneBreve != null) ? new Guid?(rifLinguaDescrizioneBreve.Id) : null);
			}
			if (RifLinguaDescrizioneCompleta != null)
			{
				offertaRiga.RifLinguaDescrizioneCompleta = RifLinguaDescrizioneCompleta;
				Lingua rifLinguaDescrizioneCompleta = offertaRiga.RifLinguaDescrizioneCompleta;
				offertaRiga.RifLinguaDescrizioneCompleta_Id = ((rifLinguaDescrizioneCompleta != null) ? new Guid?(rifLinguaDescrizioneCompleta.Id) : null);
			}
			if (BaseUnit != null)
			{
				offertaRiga.BaseUnit = BaseUnit;
				UnitaMisura baseUnit = offertaRiga.BaseUnit;
				offertaRiga.BaseUnit_Id = ((baseUnit != null) ? new Guid?(baseUnit.Id) : null);
			}
			return offertaRiga;
		}

		private void PropagateDwgFile(string selectedFilePath)
		{
			// The equality check stops the recursion at rows that already hold the value. The
			// query snapshot lets the loop run while child rows change. RifIdOfferta must be set.
			if (FileDwgProgetto == selectedFilePath)
			{
				return;
			}
			FileDwgProgetto = selectedFilePath;
			foreach (OffertaRiga child in RifIdOfferta.Righe.Where(IsChildOfThis).ToList())
			{
				child.PropagateDwgFile(selectedFilePath);
			}
		}

		private void PropagateRvtFile(string selectedFilePath)
		{
			if (FileRvtProgetto == selectedFilePath)
			{
				return;
			}
			FileRvtProgetto = selectedFilePath;
			// Unlike PropagateDwgFile, this one filters with IsDirectChildOfThis, so each level
			// hands the file on to its own direct children.
			foreach (OffertaRiga child in RifIdOfferta.Righe.Where(IsDirectChildOfThis).ToList())
			{
				child.PropagateRvtFile(selectedFilePath);
			}
		}
	}
}
