/*
 * Builds a brand's navigation tree for the exchange from the exported product list. It reuses or
 * creates the brand's NavigazioneTestata header, then loads the brand's articles into a lookup.
 * Products are grouped by product type and then by a second-level type, which become root branches
 * and child branches. Each product becomes a leaf attached to the deepest branch its keys allow.
 * FindOrAddBranch reuses a branch already present in CurrentExchange when the description
 * predicate and the navigation predicate both find a match, and otherwise creates a new one
 * through AddRamo.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using velsaVex.Controllers;
using velsaVex.DAL;
using velsaVex.DataExchange;
using velsaVex.DataExchange.Lanlalia;
using velsaVex.Models;

namespace ArticleImport
{
	internal partial class LanlaliaProductImport : DataExchangeBaseController
	{
		/// <summary>
		/// ExportState carries the brand and this importer so that its grouping and ordering
		/// delegates can use them. The result is 0 or 1, as decided at the end.
		/// </summary>
		internal int ExportLanlalia(ExportData exportData, IQuoteContext context, Brand brand, Guid? threadId)
		{
			ExportState state = new ExportState();
			state.Brand = brand;
			state.Importer = this;
			ThreadManagerController.SetStatus(threadId, StringTable.GetParameterName(1016979));
			ThreadManagerController.UpdateMainProgress(threadId, 0d);
			// When a thread id is given, the start entry is written twice: once tied to that
			// thread and once through the parameterless logger.
			if (threadId.HasValue)
			{
				new DataExchangeWriteLog(threadId, (string)null, true)
				{
					ErrorID = 2000,
					ProcessName = StringTable.GetParameterName(1016833),
					ErrorMessage = StringTable.GetParameterName(968555),
					parameters = state.Brand.Descrizione
				}.WriteLogEntry();
			}
			new DataExchangeWriteLog()
			{
				ErrorID = 2000,
				ProcessName = StringTable.GetParameterName(1016833),
				ErrorMessage = StringTable.GetParameterName(968555),
				parameters = state.Brand.Descrizione
			}.WriteLogEntry();

			// An existing header is read without tracking, so changing LastUpdateVersion below
			// does not alter the context's tracked entities. The header only travels through
			// CurrentExchange.
			NavigazioneTestata header = context.NavigazioniTestate
				.Where(x => x.Brand_Id == state.Brand.Id)
				.AsNoTracking()
				.FirstOrDefault();
			if (header == null)
			{
				header = new NavigazioneTestata()
				{
					Id = Guid.NewGuid(),
					Brand_Id = state.Brand.Id,
					LastUpdateVersion = state.Brand.LastUpdateVersion
				};
			}
			// Applies to both branches of the null check, so a reused header always carries the
			// brand's current LastUpdateVersion.
			header.LastUpdateVersion = state.Brand.LastUpdateVersion;
			CurrentExchange.NavigazioneTestata.Lista.Add(header);
			int counter = 0;

			// Only Type 0 articles of this brand are loaded. ToDictionary throws if two of them
			// produce the same key.
			IDictionary<string, Articolo> articles = context.Articoli
				.Where(a => a.RifBrand_Id == state.Brand.Id && (int)a.Type == 0)
				.Distinct()
				.AsNoTracking()
				.ToDictionary<Articolo, string, Articolo>(DelegateCache.Instance.GetArticoloCodeSecond, DelegateCache.Instance.GetArticoloSelfSecond);

			// Groups are sorted descending by key. The empty-key and non-empty-key passes below
			// each filter this same ordering.
			IOrderedEnumerable<IGrouping<string, ExportDataProduct>> typeGroups = exportData.ProductList
				.GroupBy<ExportDataProduct, string>(state.GetProductType)
				.OrderByDescending<IGrouping<string, ExportDataProduct>, string>(DelegateCache.Instance.GetGroupKey);

			// Products with an empty type key are not left at the root. They all go under one root
			// branch named by a string-table entry.
			foreach (IGrouping<string, ExportDataProduct> group in typeGroups.Where(DelegateCache.Instance.IsEmptyGroupKey))
			{
				Navigazione branch = FindOrAddBranch(StringTable.GetParameterName(1044580), null, header, state.Brand, context, ref counter, threadId);
				List<ExportDataProduct> products = group.Select<ExportDataProduct, ExportDataProduct>(DelegateCache.Instance.GetProductSelf).ToList();
				foreach (ExportDataProduct product in products.OrderByDescending<ExportDataProduct, string>(state.GetSku))
				{
					AddFoglia(product, branch, articles, header, threadId, ref counter);
				}
			}

			// Each non-empty type becomes a root branch (parent null). Its products are then split
			// again by the second-level type.
			foreach (IGrouping<string, ExportDataProduct> typeGroup in typeGroups.Where(DelegateCache.Instance.IsNonEmptyGroupKey))
			{
				Navigazione typeBranch = FindOrAddBranch(typeGroup.Key, null, header, state.Brand, context, ref counter, threadId);
				IOrderedEnumerable<IGrouping<string, ExportDataProduct>> subGroups = typeGroup
					.GroupBy<ExportDataProduct, string>(state.GetProductTypeLev2)
					.OrderByDescending<IGrouping<string, ExportDataProduct>, string>(DelegateCache.Instance.GetGroupKeyAlt);

				// Products with an empty second-level key hang directly under the type branch,
				// with no sub-branch.
				foreach (IGrouping<string, ExportDataProduct> subGroup in subGroups.Where(DelegateCache.Instance.IsEmptyGroupKeyAlt))
				{
					List<ExportDataProduct> products = subGroup.Select<ExportDataProduct, ExportDataProduct>(DelegateCache.Instance.GetProductSelfAlt).ToList();
					foreach (ExportDataProduct product in products.OrderByDescending<ExportDataProduct, string>(state.GetSkuB))
					{
						AddFoglia(product, typeBranch, articles, header, threadId, ref counter);
					}
				}

				// Each non-empty second-level key gets its own branch whose parent is the type
				// branch.
				foreach (IGrouping<string, ExportDataProduct> subGroup in subGroups.Where(DelegateCache.Instance.IsNonEmptyGroupKeyAlt))
				{
					Navigazione subBranch = FindOrAddBranch(subGroup.Key, typeBranch, header, state.Brand, context, ref counter, threadId);
					List<ExportDataProduct> products = subGroup.Select<ExportDataProduct, ExportDataProduct>(DelegateCache.Instance.GetProductSelfThird).ToList();
					foreach (ExportDataProduct product in products.OrderByDescending<ExportDataProduct, string>(state.GetSkuC))
					{
						AddFoglia(product, subBranch, articles, header, threadId, ref counter);
					}
				}
			}

			if (threadId.HasValue)
			{
				new DataExchangeWriteLog(threadId, (string)null, true)
				{
					ErrorID = 20000,
					ProcessName = StringTable.GetParameterName(1016833),
					ErrorMessage = StringTable.GetParameterName(968594)
				}.WriteLogEntry();
			}
			new DataExchangeWriteLog()
			{
				ErrorID = 20000,
				ProcessName = StringTable.GetParameterName(1016833),
				ErrorMessage = StringTable.GetParameterName(968594)
			}.WriteLogEntry();
			// The counter is shared by reference across every FindOrAddBranch and AddFoglia call.
			// Only whether it ended non-zero is reported: for example, 7 returns 1 and 0 returns
			// 0.
			if (counter != 0)
			{
				return 1;
			}
			return counter;
		}

		/// <summary>
		/// BranchState bundles the description, parent and owner that the MatchesDescription and
		/// MatchesNavigation predicates read.
		/// </summary>
		private Navigazione FindOrAddBranch(string description, Navigazione parent, NavigazioneTestata header, Brand brand, IQuoteContext context, ref int counter, Guid? threadId)
		{
			BranchState state = new BranchState();
			state.Description = description;
			state.Owner = this;
			state.Navigation = parent;
			Navigazione branch = null;
			// If no ArticoloDescrizione entry matches, a new branch is created without searching
			// the navigation list at all.
			if (CurrentExchange.ArticoloDescrizione.Lista.Count(state.MatchesDescription) == 0)
			{
				branch = AddRamo(state.Description, state.Navigation, header, brand, context, ref counter, threadId);
			}
			else
			{
				// A description match alone is not enough. A matching Navigazione must also exist,
				// otherwise a new branch is added.
				Navigazione existing = CurrentExchange.Navigazione.Lista.FirstOrDefault(state.MatchesNavigation);
				if (existing == null)
				{
					branch = AddRamo(state.Description, state.Navigation, header, brand, context, ref counter, threadId);
				}
				else
				{
					branch = existing;
				}
			}
			return branch;
		}
	}
}
