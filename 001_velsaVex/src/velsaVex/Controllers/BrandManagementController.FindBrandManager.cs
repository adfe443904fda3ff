/*
 * Finds the login user who manages a brand, going through the parent brand when there is one, and
 * returns null when the brand or a matching manager is missing.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Security.Policy;
using System.Web;
using System.Web.Http;
using velsaVex.Enums;
using velsaVex.Models;

namespace velsaVex.Controllers
{
	public partial class BrandManagementController : ControllerBase<BrandManagement>
	{
		private LoginUser FindBrandManager(Guid BrandId)
		{
			// Parent is loaded with the brand so the branch below can test it and read its Id.
			var brand = this.db.Brands.Include(x => x.Parent).Where(x => x.Id == BrandId).FirstOrDefault();
			if (brand == null)
				return null;
			if (brand.Parent != null)
			{
				var m = this.db.BrandManagements.Include(x => x.RifManager).Where(x => x.RifBrand != null && x.RifBrand.Id == brand.Parent.Id).FirstOrDefault();
				if (m != null)
				{
					if (m.RifManager != null)
						return m.RifManager;
				}
			}
			else
			{					
				// For a top-level brand, only a manager of type BrandManagerAdministrator counts;
				// other managers on the brand are skipped.
				var m = this.db.BrandManagements.Include(x => x.RifManager).Where(x => x.RifBrand != null && x.RifBrand.Id == brand.Id && x.RifManager != null && x.RifManager.Tipo == TipoUser.BrandManagerAdministrator).FirstOrDefault();
				if (m != null)
				{
					if (m.RifManager != null)
						return m.RifManager;
				}
			};
			return null;

		}

	}

}
