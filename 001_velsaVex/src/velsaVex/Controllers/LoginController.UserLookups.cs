/*
 * Looks up login users by role, by credentials or by parent account. Each method runs its query in
 * a try block. On any exception it writes a log entry with a fixed ErrorID and the exception
 * message, then returns null, so callers must tell null (failure) apart from an empty list or a
 * missing user. GetBrandManagerAdministrators also calls a BrandManagementController, built for
 * the current tenant, to fill in each manager's brand label.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Linq.Expressions;
using System.Web.Http;
using System.Data.Entity.Core.Objects;
using velsaVex.DataExchange;
using velsaVex.Enums;
using velsaVex.Models;
using System.Web.Http.Filters;
using System.Web;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
namespace velsaVex.Controllers
{
	public partial class LoginController : ControllerBase<LoginUser>
	{
		// Traccia: 4909
		internal List<LoginUser> GetBrandManagerAdministrators()
		{
			try
			{
				// Include("Parent") loads each user's Parent in the same query, so the returned
				// users carry it.
				var result = db.LoginUsers.Include("Parent").Where(x => x.Tipo == TipoUser.BrandManagerAdministrator).ToList();
				if (result != null)
				{
					if (result.Count > 0)
					{
						// The controller gets the tenant's Descrizione, or null when
						// db.CurrentTenant is null, and is disposed once the loop ends.
						using (BrandManagementController controller = new BrandManagementController(db.CurrentTenant?.Descrizione))
						{
							foreach (var item in result)
							{

								var assignActions = controller.GetBrandManagementsByManager(item.Id);
								if(assignActions != null)
								{
									// The label is set only when the manager has exactly one
									// assignment. With zero, or with two or more,
									// BrandManagerReferencedBrand keeps whatever value it was
									// loaded with.
									if(assignActions.Count == 1)
									{
										if(assignActions.FirstOrDefault().RifBrand != null)
										{
											item.BrandManagerReferencedBrand = assignActions.FirstOrDefault().RifBrand.Label;
										}																												
									}
								}
							}
						}						
					}
				}
				return result;
			}
			catch (Exception ex)
			{
				var d = new DataExchangeWriteLog()
				{
					ErrorID = 4909,
					ErrorMessage = ex.Message
				};
				d.WriteLogEntry();
				return null;
			}
		}

		// Traccia: 3289
		internal List<LoginUser> GetCustomersWithoutLicenses()
		{
			try
			{				
				// Customers are read into memory first, and licensed ones are then removed from
				// this list rather than filtered in the query.
				List<LoginUser> result = db.LoginUsers.Where(x => x.Tipo == TipoUser.Customer).ToList();
				List<LicenseGroup> licenses = db.LicensesGroups.Include("RifUser").Where(x => x.RifUser != null).ToList();
				if (licenses != null)
				{
					if (licenses.Count > 0)
					{
						if (result != null)
						{
							if (result.Count > 0)
							{
								foreach (var item in licenses)
								{
									LoginUser remove = null;
									// Each license group removes at most one customer. For
									// example, with customers A, B and C and two groups both for
									// A, the first group removes A, the second finds nothing, and
									// B and C are returned.
									remove = result.Where(x => x.Id == item.RifUser.Id).FirstOrDefault();
									if (remove != null)
									{
										result.Remove(remove);
									}
								}
							}
						}
					}
				}
				return result;
			}
			catch (Exception ex)
			{
				var d = new DataExchangeWriteLog()
				{
					ErrorID = 3289,
					ErrorMessage = ex.Message
				};
				d.WriteLogEntry();
				return null;
			}
		}

		// Traccia: 3290
		internal LoginUser FindBrandManagerApice()
		{
			try
			{
				// There is no ordering, so if several BrandManagerApice users exist, this code
				// does not fix which one comes back. It returns null when there are none.
				return db.LoginUsers.Where(x => x.Tipo == TipoUser.BrandManagerApice).FirstOrDefault();
			}
			catch (Exception ex)
			{
				var d = new DataExchangeWriteLog()
				{
					ErrorID = 3290,
					ErrorMessage = ex.Message
				};
				d.WriteLogEntry();
				return null;
			}
		}

		// Traccia: 3293
		internal LoginUser FindByCredentials(string logName, string password)
		{
			LoginUser result;
			try
			{
				// A missing logName or password returns null without querying, the same result as
				// no match or an exception.
				if (string.IsNullOrEmpty(logName) || string.IsNullOrEmpty(password))
				{
					result = null;
				}
				else
				{
					// Both LogName and Password must match exactly, and the first matching row is
					// returned.
					result = (from x in db.LoginUsers
								  where x.LogName == logName && x.Password == password
								  select x).FirstOrDefault<LoginUser>();
				}
			}
			catch (Exception ex)
			{
				DataExchangeWriteLog dataExchangeWriteLog = new DataExchangeWriteLog
				{
					ErrorID = 3293,
					ErrorMessage = ex.Message
				};
				dataExchangeWriteLog.WriteLogEntry();
				result = null;
			}
			return result;
		}

		// Traccia: 3294
		internal List<LoginUser> GetCustomerAndSupportUsers()
		{
			try
			{
				return (from x in db.LoginUsers
						where x.Tipo == TipoUser.Customer || x.Tipo == TipoUser.SuperUser || x.Tipo == TipoUser.TicketUser || x.Tipo == TipoUser.CustomerAdministrator
						select x).ToList<LoginUser>();
			}
			catch (Exception ex)
			{
				var d = new DataExchangeWriteLog()
				{
					ErrorID = 3294,
					ErrorMessage = ex.Message
				};
				d.WriteLogEntry();
				return null;
			}
		}

		// Traccia: 3295
		internal LoginUser FindSuperUser()
		{
			try
			{
				// As with FindBrandManagerApice, the first SuperUser found is returned, in no set
				// order.
				return (from x in db.LoginUsers
						where x.Tipo == TipoUser.SuperUser
						select x).FirstOrDefault<LoginUser>();
			}
			catch (Exception ex)
			{
				var d = new DataExchangeWriteLog()
				{
					ErrorID = 3295,
					ErrorMessage = ex.Message
				};
				d.WriteLogEntry();
				return null;
			}
		}

		// Traccia: 3296
		internal List<LoginUser> GetUsersByParentId(Guid id)
		{
			try
			{
				// Only TicketUser children are returned, and only when their parent is a Customer
				// or CustomerAdministrator. A parent of any other type yields an empty list.
				return db.LoginUsers.Include("Parent").Where(x => x.Parent !=null && x.Parent.Id == id && (x.Parent.Tipo == TipoUser.Customer || x.Parent.Tipo == TipoUser.CustomerAdministrator) && (x.Tipo == TipoUser.TicketUser)).ToList();
			}
			catch (Exception ex)
			{
				var d = new DataExchangeWriteLog()
				{
					ErrorID = 3296,
					ErrorMessage = ex.Message
				};
				d.WriteLogEntry();
				return null;
			}
		}
	}
}
