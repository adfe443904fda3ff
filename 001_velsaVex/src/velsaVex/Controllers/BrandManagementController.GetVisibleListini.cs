/*
 * Works out which price lists a brand-manager user may see, based on that user's type, and finds a
 * brand the user manages. GetVisibleListini loads the user through a LoginController built for the
 * current tenant, then takes one of three paths: administrators get lists on their brands or child
 * brands, Apice users get every list, and plain brand managers get the lists assigned to them
 * through ListiniManagements. Any other user type gets null instead of a list. The lists it
 * returns are loaded with AsNoTracking, so the context does not track them.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using velsaVex.Models;
using velsaVex.Enums;
using Newtonsoft.Json;


namespace velsaVex.Controllers
{
    public partial class BrandManagementController : ControllerBase<BrandManagement>
    {
        internal List<Listino> GetVisibleListini(Guid UserManager_Id)
        {
            List<Listino> resultListini = new List<Listino>();
            string TenantDes;
            // With no current tenant, the LoginController is built with a null description.
            if (db.CurrentTenant == null)
            {
                TenantDes = null;
            }
            else
            {
                TenantDes = db.CurrentTenant.Descrizione;
            }
            LoginController _loginController = new LoginController(TenantDes);
            LoginUser lUser = _loginController.FindLoginUserById(UserManager_Id);
            bool Admin = false;
            bool Apice = false;
            // Tipo is nullable, so a missing type compares as the enum's default value in these
            // first two checks.
            if (lUser.Tipo.GetValueOrDefault() == TipoUser.BrandManagerAdministrator)
            {
                Admin = true;
            }
            else if (lUser.Tipo.GetValueOrDefault() == TipoUser.BrandManagerApice)
            {
                Apice = true;
            }
            else if (lUser.Tipo != TipoUser.BrandManager)
            {
                return null;
            }
            if (Admin == true)
            {
                //PRENDO BRAND DEL MANAGER E BRAND FIGLI
                var listBrans = db.BrandManagements.Include(b => b.RifBrand).Where(M => M.RifManager.Id == UserManager_Id).AsNoTracking().ToList();
                List<Guid> ListBrandIds = new List<Guid>();
                foreach (var Manager in listBrans)
                {
                    if (Manager.RifBrand != null)
                    {
                        // A SystemGroup brand is kept as is, while any other brand is replaced by
                        // its direct children, or kept itself when it has none.
                        if (Manager.RifBrand.Tipo.GetValueOrDefault() == TipoBrand.SystemGroup)
                        {
                            ListBrandIds.Add(Manager.RifBrand.Id);
                        }
                        else
                        {
                            // This runs one query per managed brand; for example, brand A with
                            // children B and C adds B and C but not A.
                            List<Guid> ListId = db.Brands.Where(B => B.Parent != null && B.Parent.Id == Manager.RifBrand.Id).Select(B => B.Id).ToList();
                            if (ListId.Count > 0)
                            {
                                ListBrandIds.AddRange(ListId);
                            }
                            else
                            {
                                ListBrandIds.Add(Manager.RifBrand.Id);
                            }
                        }
                    }
                }
                //cerco solo listini su tali brand
                resultListini = db.Listini.Include(l => l.RifIdBrand).Where(l=>l.RifIdBrand != null && (ListBrandIds.Contains(l.RifIdBrand.Id) || (l.RifIdBrand.Parent != null && ListBrandIds.Contains(l.RifIdBrand.Parent.Id))) && l.Status != Stato.Cancellato && (int)l.TipoListino != (int)TipoListino.Variazione).AsNoTracking().ToList();
            }
            else if (Apice == true)
            {
                //cerco tutti i listini
                resultListini = db.Listini.Include(l => l.RifIdBrand).AsNoTracking().ToList();
            }
            else
            {
                //PRENDO BRAND DEL MANAGER E LISTINI RIFERITI AD ESSE
                //ottengo listini dei brand dove l'utente che ha eseguito la login è manager
                //passo dalla lista configurazioni perchè listino non ha la lista degli utenti
                var listini = db.ListiniManagements.Include(m => m.RifListino.RifIdBrand).Where(M => M.RifManager.Id == UserManager_Id).AsNoTracking().ToList().Select(k => k.RifListino).ToList();
                // Only the lists are kept from the management rows; each brand is loaded through
                // the Include.
                if (listini != null && listini.Count > 0)
                {
                    resultListini.AddRange(listini);
                }
            }
            return resultListini;
        }

        /// <summary>
        /// Returns the brand of the first matching management row, in no set order, or null if
        /// there is none.
        /// </summary>
        internal Brand FindManagedBrand(Guid UserManger_ID)
        {
            var brandManagement = db.BrandManagements.Where(B => B.RifBrand != null && B.RifManager != null && B.RifManager.Id == UserManger_ID).FirstOrDefault();
            if (brandManagement != null && brandManagement.RifBrand != null)
            {
                return brandManagement.RifBrand;
            }

            return null;
        }
    }
}
