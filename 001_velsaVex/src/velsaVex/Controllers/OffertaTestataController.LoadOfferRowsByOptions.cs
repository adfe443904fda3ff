/*
 * Loads the rows of an offer into a caller-supplied list. It builds one Entity Framework query
 * with eager-loaded related data and filters it by offer, by parent row and, when a CAD file is
 * given, by that file's name. When a parent row is given and recursion is on, the method calls
 * itself for each child row, so the whole subtree below the parent ends up in the list. Errors are
 * logged and not rethrown, so the caller keeps whatever rows were added before the failure.
 */
using velsaVex.DataExchange;
using velsaVex.Helper;
using velsaVex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web.Http;
using Newtonsoft.Json;
using System.Web.Http.Results;
using System.Web.UI.WebControls;
using System.Security.Policy;
using System.Web.UI;
using iQuoteResources;
using System.Data;
using System.Data.Entity;

namespace velsaVex.Controllers
{
	public partial class OffertaTestataController : ControllerBase<Models.OffertaTestata>
	{

		#region QUERY

		/// <summary>
		/// Appends rows to result and never clears it, so the caller owns the list and any rows
		/// already in it stay there. isChild is true only on recursive calls. On those calls it
		/// stops the query from returning the parent row a second time.
		/// </summary>
		internal void LoadOfferRows(GetRowOptions option, ref List<OffertaRiga> result, bool isChild = false)
		{
			try
			{
				// The fixed Includes load related data for every row. The If calls add includes
				// only when their condition holds. For connections (Allacciamenti), one set of
				// includes is used when no CadFile is given and a different set when one is given.
				// The two sets never apply together.
				var rows_query = db.OfferteRighe
															.Include(r => r.RifArticolo.RifBrand.Parent)
															.Include(r => r.RifIdOfferta.Listini)
															.Include(r => r.RifIdOfferta.Valuta)
															.Include(r => r.RifFornitore)
															.Include(r => r.Parent)
															.Include(r => r.RifIdListino.Valuta)
															.Include(r => r.RifIdListinoCosto.Valuta)
															.Include(r => r.RifLinguaDescrizioneBreve)
															.Include(r => r.RifLinguaDescrizioneCompleta)
															.Include(r => r.DescrizBreve_Informazione.Descrizione.Descrizioni.Select(d => d.Lingua))
															.If(option.Rows_Includes.Next, DelegateCache.Instance.IncludeNextLine)

															.If(option.Rows_Includes.Allacciamenti && string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeConnectionPropertyDescriptions)
															.If(option.Rows_Includes.Allacciamenti && string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeConnectionPropertyUnits)
															.If(option.Rows_Includes.Allacciamenti && string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeConnectionValues)
															.If(option.Rows_Includes.Allacciamenti && string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentoDescrizioni)
															.If(option.Rows_Includes.Allacciamenti && string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentoTypes)
															.If(option.Rows_Includes.Allacciamenti && string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeCadHandles2)

															.If(option.Rows_Includes.Allacciamenti && !string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentoLanguages)
															.If(option.Rows_Includes.Allacciamenti && !string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentoTypesDirect)
															.If(option.Rows_Includes.Allacciamenti && !string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentoSymbols)
															.If(option.Rows_Includes.Allacciamenti && !string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentoTableValues)
															.If(option.Rows_Includes.Allacciamenti && !string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentoLanguages2)
															.If(option.Rows_Includes.Allacciamenti && !string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentoNestedValues)
															.If(option.Rows_Includes.Allacciamenti && !string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentoValueLanguages)
															.If(option.Rows_Includes.Allacciamenti && !string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentiGrandezze)
															.If(option.Rows_Includes.Allacciamenti && !string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentiCadHandles)
															.If(option.Rows_Includes.Allacciamenti && !string.IsNullOrEmpty(option.CadFile), DelegateCache.Instance.IncludeAllacciamentiRigaOfferta)


															.If(option.Rows_Includes.LoadCadHandles, DelegateCache.Instance.IncludeCadHandles);


				// Unless row tracking is asked for, the loaded entities are not attached to the
				// context. Changes made to them would then not be picked up by a later save
				// through this context.
				if (!option.WithRowTracking) { rows_query = rows_query.AsNoTracking(); }

				if (string.IsNullOrEmpty(option.CadFile))
				{
					// With no parent and recursion on, this returns every non-cancelled row of the
					// offer at every depth in a single query. The recursion step further down
					// needs a RowParentId, so it does not run in this case.
					if (!option.RowParentId.HasValue && option.Recursive)
					{
						rows_query = rows_query.Where(a => a.RifIdOfferta != null && a.RifIdOfferta.Id == option.OfferId && a.Status != Models.Stato.Cancellato);
					}
					else if (!option.RowParentId.HasValue && !option.Recursive)
					{
						// Without recursion, only top-level rows are returned: those with no
						// parent that are not of the Area type.
						rows_query = rows_query.Where(a => a.RifIdOfferta.Id == option.OfferId && a.Parent == null && a.Tipo != RowType.Area && a.Status != Models.Stato.Cancellato);
					}
					else
					{
						// The parent row itself is matched by Id alone, so its Status is not
						// checked. Its direct children are matched only if they are not cancelled.
						rows_query = rows_query.Where(r => (!isChild && r.Id == option.RowParentId) || (r.Parent.Id == option.RowParentId && r.Status != Models.Stato.Cancellato));
					}
				}
				else if (!option.RowParentId.HasValue)
				{
					if (option.Recursive)
					{
						rows_query.Include(rr => rr.RifScaffaleIstanza);

						// TipoCad decides which project-file column is compared with CadFile. The
						// comparison ignores case.
						if (option.TipoCad == TipoCad.Dwg)
						{
							rows_query = rows_query.Where(a => a.RifIdOfferta != null && a.RifIdOfferta.Id == option.OfferId && a.Status != Models.Stato.Cancellato && a.FileDwgProgetto.Equals(option.CadFile, StringComparison.OrdinalIgnoreCase));
						}
						else
						{
							rows_query = rows_query.Where(a => a.RifIdOfferta != null && a.RifIdOfferta.Id == option.OfferId && a.Status != Models.Stato.Cancellato && a.FileRvtProgetto.Equals(option.CadFile, StringComparison.OrdinalIgnoreCase));
						}
					}
					else
					{
						rows_query.Include(rr => rr.RifScaffaleIstanza);

						var rows_query_filtered = rows_query.Where(a =>
							a.RifIdOfferta.Id == option.OfferId &&
							a.Parent == null && a.Tipo != RowType.Area && a.Status != Models.Stato.Cancellato);

						rows_query_filtered = (option.TipoCad == TipoCad.Dwg)
							? rows_query_filtered.Where(a => a.FileDwgProgetto.Equals(option.CadFile, StringComparison.OrdinalIgnoreCase))
							: rows_query_filtered.Where(a => a.FileRvtProgetto.Equals(option.CadFile, StringComparison.OrdinalIgnoreCase));

						rows_query = rows_query_filtered;
					}
				}
				else
				{
					rows_query.Include(rr => rr.RifScaffaleIstanza);

					// This works like the parent filter used when no CadFile is given. The
					// difference is that children must also belong to CadFile, while the parent
					// row itself is still matched by Id alone.
					rows_query = (option.TipoCad == TipoCad.Dwg)
						? rows_query.Where(a =>
							(!isChild && a.Id == option.RowParentId) ||
							(a.Parent.Id == option.RowParentId && a.Status != Models.Stato.Cancellato && a.FileDwgProgetto.Equals(option.CadFile, StringComparison.OrdinalIgnoreCase))
						)
						: rows_query.Where(a =>
							(!isChild && a.Id == option.RowParentId) ||
							(a.Parent.Id == option.RowParentId && a.Status != Models.Stato.Cancellato && a.FileRvtProgetto.Equals(option.CadFile, StringComparison.OrdinalIgnoreCase))
						);
				}


				var rows_list = rows_query.ToList();
				rows_query = null;

				if (rows_list != null && rows_list.Count > 0)
				{
					result.AddRange(rows_list);

					// Only a call with a parent and recursion on goes down the tree. Each child
					// found becomes the parent of the next query.
					if (option.RowParentId.HasValue && option.Recursive)
					{
						foreach (var t in rows_list)
						{
							// On the first call, the parent row is part of rows_list. Skipping it
							// avoids querying its children again and again without end. Example:
							// parent 10 with children 11 and 12. The first call adds 10, 11 and
							// 12, then recurses only for 11 and 12.
							if (t.Id != option.RowParentId)
							{
								// The child's options are built from the current ones, with only
								// RowParentId replaced. Passing true for isChild keeps row t from
								// being added again.
								var t_option = new GetRowOptions(option);
								t_option.RowParentId = t.Id;
								LoadOfferRows(t_option, ref result, true);
							}
						}
					}

					rows_list = null;
				}

			}
			catch (Exception ex)
			{
				// The exception is logged with a fixed error ID and then swallowed. A failing
				// nested call does not stop its caller from going on with the remaining siblings.
				new DataExchangeWriteLog()
				{
					ErrorID = 3152,
					ErrorMessage = ex.Message
				}.WriteLog();
			}
		}
		#endregion
	}
}
