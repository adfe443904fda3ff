using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Linq;
using System.Net;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.DAL;
using velsaVex.Models;
using velsaVex.DataExchange;
using System.IO;
using System.IO.Compression;
using DevExpress.Web;
using Azure.Storage.Blobs;
using Azure.Storage;
using Newtonsoft.Json;

namespace velsaVex.Controllers
{
	public partial class OffertaTestataController : ControllerBase<OffertaTestata>
	{
		/// <summary>
		/// Returns an Offer and all the Detail of the Offer in it's Children.
		/// To be used in Extension
		/// </summary>
		/// <param name="OffertaTestataId">Id of the Offer you want to obtain</param>
		/// <param name="UserId">Id of the User tho obtain the Children of the Offer</param>
		/// <param name="OffertaTestataRefId">Id of the reference Offer, or an empty Guid for none</param>
		[Route("api/OffertaTestata/GetOffertaConRighe/{OffertaTestataId}/{UserId}/{OffertaTestataRefId}")]
		[HttpGet]
		[ResponseType(typeof(OffertaTestata))]
		public IHttpActionResult GetOffertaConRighe(Guid OffertaTestataId, Guid UserId, Guid OffertaTestataRefId)
		{
			try
			{
				List<TenantValuta> tenantsValute = db.CurrentTenant == null ? new List<TenantValuta>() : db.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Id == db.CurrentTenant.Id).ToList();
				Guid? verRefID = null;
				if(OffertaTestataRefId != Guid.Empty)
				{
					verRefID = OffertaTestataRefId;
				}
				return GetOffertaTestata(OffertaTestataId, UserId, false, null, "", true, false, tenantsValute, verRefID);
			}
			catch(Exception e)
			{
				DataExchangeWriteLog retValue = new DataExchangeWriteLog() { ErrorID = 3150, ErrorMessage = e.Message };
				retValue.SaveErrorInLogCtx();
				return Content(HttpStatusCode.InternalServerError, 3150);
			}
		}

		/// <summary>
		/// Returns an Offer and all the Detail of the Offer in it's Children.
		/// To be used in Extension
		/// </summary>
		/// <param name="OffertaTestataId">Id of the Offer you want to obtain</param>
		/// <param name="UserId">Id of the User tho obtain the Children of the Offer</param>
		[Route("api/OffertaTestata/GetOffertaConRigheEAllacciamenti/{OffertaTestataId}/{UserId}")]
		[HttpGet]
		[ResponseType(typeof(OffertaTestata))]
		public IHttpActionResult GetOffertaConRigheEAllacciamenti(Guid OffertaTestataId, Guid UserId)
		{
			try
			{
				List<TenantValuta> tenantsValute = db.CurrentTenant == null ? new List<TenantValuta>() : db.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Id == db.CurrentTenant.Id).ToList();
				return GetOffertaTestata(OffertaTestataId, UserId, false, null, "", true, true, tenantsValute, null);
			}
			catch(Exception e)
			{
				DataExchangeWriteLog retValue = new DataExchangeWriteLog() { ErrorID = 3151, ErrorMessage = e.Message };
				retValue.SaveErrorInLogCtx();
				return Content(HttpStatusCode.InternalServerError, 3151);
			}
		}

		[Route("api/OffertaTestata/GetOfferWithDetails/{UserId}")]
		[HttpPost]
		[ResponseType(typeof(OffertaTestata))]
		public IHttpActionResult GetOfferWithDetails([FromBody] GetOfferOptions options, Guid UserId)
		{
			try
			{
				List<TenantValuta> tenantsValute = db.CurrentTenant == null ? new List<TenantValuta>() : db.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Id == db.CurrentTenant.Id).ToList();
				OffertaTestata retValue = LoadOfferHeader(UserId, tenantsValute, options);
				if(retValue != null)
					return Ok(retValue);
				else
					return Content(HttpStatusCode.InternalServerError, 5855);
			}
			catch(Exception e)
			{
				DataExchangeWriteLog retValue = new DataExchangeWriteLog() { ErrorID = 5856, ErrorMessage = e.Message };
				retValue.SaveErrorInLogCtx();
				return Content(HttpStatusCode.InternalServerError, 5856);
			}
		}

		/// <summary>
		/// Returns an Offer and all the Detail of the Offer in it's Children.
		/// To be used in Extension quando usciamo da una Zona
		/// </summary>
		/// <param name="OffertaTestataId">Id of the Offer you want to obtain</param>
		/// <param name="UserId">Id of the User tho obtain the Children of the Offer</param>
		/// <param name="ZonaId">Id of the initial Zona on which the user is now</param>
		[Route("api/OffertaTestata/GetOffertaUnicaZona/{OffertaTestataId}/{UserId}/{ZonaId}")]
		[HttpGet]
		[ResponseType(typeof(OffertaTestata))]
		public IHttpActionResult GetOffertaUnicaZona(Guid OffertaTestataId, Guid UserId, Guid ZonaId)
		{
			try
			{
				List<TenantValuta> tenantsValute = db.CurrentTenant == null ? new List<TenantValuta>() : db.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Id == db.CurrentTenant.Id).ToList();
				return GetOffertaTestata(OffertaTestataId, UserId, false, ZonaId, "", true, false, tenantsValute, null);
			}
			catch(Exception e)
			{
				DataExchangeWriteLog retValue = new DataExchangeWriteLog() { ErrorID = 3153, ErrorMessage = e.Message };
				retValue.SaveErrorInLogCtx();
				return Content(HttpStatusCode.InternalServerError, 3153);
			}
		}

		/// <summary>
		/// Returns an Offer and all the Detail of the Offer in it's Children.
		/// To be used in Extension quando usciamo da una riga
		/// </summary>
		/// <param name="OffertaTestataId">Id of the Offer you want to obtain</param>
		/// <param name="UserId">Id of the User tho obtain the Children of the Offer</param>
		/// <param name="FileDwg">DWG File used by initial Riga lookup process</param>
		/// <param name="RigaId">Id of the Riga</param>
		[Route("api/OffertaTestata/GetOffertaUnicaRiga/{OffertaTestataId}/{UserId}/{FileDwg}/{RigaId}")]
		[HttpGet]
		[ResponseType(typeof(OffertaTestata))]
		public IHttpActionResult GetOffertaUnicaRiga(Guid OffertaTestataId, Guid UserId, string FileDwg, Guid RigaId)
		{
			try
			{
				List<TenantValuta> tenantsValute = db.CurrentTenant == null ? new List<TenantValuta>() : db.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Id == db.CurrentTenant.Id).ToList();
				FileDwg = TranslateNullTokens(FileDwg, true);
				return GetOffertaTestata(OffertaTestataId, UserId, false, RigaId, FileDwg, true, true, tenantsValute, null);
			}
			catch(Exception e)
			{
				DataExchangeWriteLog retValue = new DataExchangeWriteLog() { ErrorID = 3154, ErrorMessage = e.Message };
				retValue.SaveErrorInLogCtx();
				return Content(HttpStatusCode.InternalServerError, 3154);
			}
		}

		/// <summary>
		/// Returns an Offer and all the Detail of the Offer in it's Children.
		/// To be used in Extension
		/// </summary>
		/// <param name="OffertaTestataId">Id of the Offer you want to obtain</param>
		/// <param name="UserId">Id of the User tho obtain the Children of the Offer</param>
		[Route("api/OffertaTestata/GetOffertaConZone/{OffertaTestataId}/{UserId}")]
		[HttpGet]
		[ResponseType(typeof(OffertaTestata))]
		public IHttpActionResult GetOffertaConZone(Guid OffertaTestataId, Guid UserId)
		{
			try
			{
				List<TenantValuta> tenantsValute = db.CurrentTenant == null ? new List<TenantValuta>() : db.TenantsValute.Include(x => x.Valuta).Where(x => x.Tenant.Id == db.CurrentTenant.Id).ToList();
				return GetOffertaTestata(OffertaTestataId, UserId, true, null, "", true, false, tenantsValute, null);
			}
			catch(Exception e)
			{
				DataExchangeWriteLog retValue = new DataExchangeWriteLog() { ErrorID = 3155, ErrorMessage = e.Message };
				retValue.SaveErrorInLogCtx();
				return Content(HttpStatusCode.InternalServerError, 3155);
			}
		}
	}
}
