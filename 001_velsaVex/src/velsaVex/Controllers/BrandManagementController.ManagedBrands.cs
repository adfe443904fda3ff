/*
 * Queries brand-manager assignments through the controller's shared db context and turns them into
 * brand lists. GetManagedBrands keeps a manager's assigned brands that have a Listini row whose
 * Status is not Cancellato, replacing brands under a SystemGroup parent with that parent.
 * GetBrandsForUser chooses a lookup by the user's Tipo, and GetAvailableBrands lists unassigned
 * top-level brands. Most methods log failures with a fixed ErrorID and return null, so callers
 * must check for null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.Entity;
using velsaVex.Models;
using velsaVex.DataExchange;
using System.Net.Http;

namespace velsaVex.Controllers
{
	public partial class BrandManagementController : ControllerBase<BrandManagement>
	{
		internal List<Brand> GetManagedBrands(Guid managerId)
		{
			try
			{
				List<BrandManagement> VectorResult = db.BrandManagements.Include(p => p.RifBrand.Parent).Where(p => p.RifBrand != null && p.RifManager != null && p.RifManager.Id == managerId).ToList();


				List<BrandManagement> VectorReturn = new List<BrandManagement>();
				if (VectorResult != null)
				{
					if (VectorResult.Count > 0)
					{
						foreach (BrandManagement myObj in VectorResult)
						{
							if (myObj.RifBrand != null)
							{
								// A brand qualifies only if at least one Listini row points to it
								// with a Status other than Cancellato; this runs one query per
								// assignment.
								if (db.Listini.Where(p => p.RifIdBrand != null && p.RifIdBrand.Id == myObj.RifBrand.Id && p.Status != velsaVex.Models.Stato.Cancellato).Any())
								{

									if (myObj.RifBrand.Parent != null)
									{
										// A null Tipo counts as the enum's default value here.
										if (myObj.RifBrand.Parent.Tipo.GetValueOrDefault() != TipoBrand.SystemGroup)
										{
											VectorReturn.Add(myObj);

											continue;
										}
									}

									// Reached when the brand has no parent or its parent is a
									// SystemGroup: a SystemGroup parent is added once instead of the
									// assignment. With no parent the assignment itself is added.
									if (myObj.RifBrand.Parent == null)
									{
										VectorReturn.Add(myObj);
									}
									else if (!VectorReturn.Where(p => p.RifBrand == myObj.RifBrand.Parent).Any())
									{
										VectorReturn.Add(new BrandManagement { RifBrand = myObj.RifBrand.Parent });
									}
								}
							}
						}
					}
				}




				// The result is null, never an empty list, when no assignment qualifies.
				if (VectorReturn != null)
				{
					if (VectorReturn.Count > 0)
					{
						return VectorReturn.Select(p => p.RifBrand).ToList();
					}
				}
				return null;


			}
			catch (Exception e)
			{
				// Any exception is logged as ErrorID 3019 and returns null, which callers cannot
				// tell apart from having no brands.
				DataExchangeWriteLog myLog = new DataExchangeWriteLog { ErrorID = 3019, ErrorMessage = e.Message };
				myLog.WriteLogNoTransaction();

				return null;
			}
		}
		internal List<Brand> GetBrandsForUser(Guid userId)
		{
			try
			{
				//QUI VERIFICO SE E' BRANDMANAGER
				LoginUser myLogin = db.LoginUsers
					.Where(p => p.Id == userId)
					.FirstOrDefault();


				if (myLogin == null)
				{
					return null;
				}

				// Only these two manager types get brands; any other Tipo, including null, falls
				// through to null.
				if (myLogin.Tipo.GetValueOrDefault() == velsaVex.Enums.TipoUser.BrandManagerApice)
				{
					return GetBrandsForApiceManager();
				}
				else if (myLogin.Tipo.GetValueOrDefault() == velsaVex.Enums.TipoUser.BrandManagerAdministrator)
				{
					return GetBrandsForManager(myLogin.Id);
				}

				return null;
			}
			catch (Exception e)
			{
				DataExchangeWriteLog myLog = new DataExchangeWriteLog { ErrorID = 4908, ErrorMessage = e.Message };
				myLog.WriteLogNoTransaction();

				return null;
			}

		}

		internal List<BrandManagement> GetBrandManagementsByManager(Guid managerId)
		{
			try
			{
				// AsNoTracking returns detached entities, so edits to them are not saved by this
				// context's SaveChanges.
				return db.BrandManagements
					.AsNoTracking()
					.Include(p => p.RifBrand.Parent)
					.Where(p => p.RifManager != null && p.RifManager.Id == managerId)

					.ToList();
			}
			catch (Exception e)
			{
				DataExchangeWriteLog myLog = new DataExchangeWriteLog { ErrorID = 3020, ErrorMessage = e.Message };
				myLog.WriteLogNoTransaction();

				return null;
			}
		}

		internal BrandManagement GetBrandManagement(Guid managementId)
		{
			try
			{
				//PROVO CON LINQ PURO
				return db.BrandManagements
					.Include(p => p.RifBrand.Parent)
					.Include(p => p.RifManager)
					.Where(p => p.Id == managementId)
					.FirstOrDefault();
			}
			catch (Exception e)
			{
				DataExchangeWriteLog myLog = new DataExchangeWriteLog { ErrorID = 3021, ErrorMessage = e.Message };
				myLog.WriteLogNoTransaction();

				return null;
			}
		}

		internal List<Brand> GetAvailableBrands()
		{
			// Keeps only root brands (no Parent) whose Label is non-empty.
			List<Brand> VectorResult = db.Brands
					.Where(p => p.Parent == null && p.Label != null && !p.Label.Equals("", StringComparison.OrdinalIgnoreCase)).ToList();

			if (VectorResult != null)
			{
				if (VectorResult.Count > 0)
				{
					List<Brand> VectorReturn = new List<Brand>();

					foreach (Brand myObj in VectorResult)
					{
						if (myObj.Tipo.GetValueOrDefault() != TipoBrand.Invisible)
						{
							// Drops any brand already referenced by a BrandManagement row, with
							// one query per brand.
							if (!db.BrandManagements
									.Where(p => p.RifBrand != null && p.RifBrand.Id == myObj.Id)
									.Any())
							{
								VectorReturn.Add(myObj);
							}
						}
					}
					// Returns an empty list if every candidate was filtered out, but null if no
					// root brand matched at all; exceptions are not caught here.
					return VectorReturn;
				}
			}


			return null;
		}

	}

}
