/*
 * Entity tying an AllacciamentoSimbolo to a Workgroup and a Tenant through nullable foreign keys,
 * plus a helper that loads those rows for a set of ids and groups them per AllacciamentoSimbolo.
 */
using velsaVex.DAL;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace velsaVex.Models
{
	public class AllacciamentoSimboloVisibility : TabellaBase
	{
		[ForeignKey("AllacciamentoSimbolo")]
		public Guid? AllacciamentoSimbolo_Id { get; set; }

		public virtual AllacciamentoSimbolo AllacciamentoSimbolo { get; set; }

		[ForeignKey("Workgroup")]
		public Guid? Workgroup_Id { get; set; }

		public virtual Workgroup Workgroup { get; set; }

		[ForeignKey("Tenant")]
		public Guid? Tenant_Id { get; set; }

		public virtual Tenant Tenant { get; set; }

		internal static IEnumerable<IGrouping<Guid?, AllacciamentoSimboloVisibility>> GroupByAllacciamentoSimbolo(List<Guid> ids, DAL.IQuoteContext context, bool asNoTracking = true)
		{
			// Rows with a null AllacciamentoSimbolo_Id are filtered out before the ids check, so
			// the Guid cast never meets null; Tenant and Workgroup are eager-loaded.
			var query = context.AllacciamentiSimboliVisibility
				.Include(i => i.Tenant)
				.Include(i => i.Workgroup)
				.Where(a => a.AllacciamentoSimbolo_Id != null && ids.Contains((Guid)a.AllacciamentoSimbolo_Id));

			// With the default true, the returned entities are untracked, so changes made to them
			// are not saved through this context.
			if (asNoTracking)
				query = query.AsNoTracking();

			// Grouping runs in memory after ToList; ids with no rows yield no group.
			return query
				.ToList()
				.GroupBy(f => f.AllacciamentoSimbolo_Id);
		}
	}
}
